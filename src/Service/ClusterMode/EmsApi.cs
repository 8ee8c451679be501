namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    using System.Net;

    using EmsLogLevel = DataONTAP.SystemSetup.Service.SevenMode.EmsLogLevel;

    using GaldaLor.Ontapi.Filer.Ems;

    /// <summary>
    /// Builds and sends EMS messages through the controller.
    /// </summary>
    public class EmsApi : IEmsApi
    {
        /// <summary>
        /// Appears as a description in the title area of each EMS message.
        /// </summary>
        public const string EmsEventSource = "DataONTAP.SystemSetup";

        private readonly IClusteredController _controller;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmsApi" /> class.
        /// </summary>
        public EmsApi(IClusteredController controller)
        {
            this._controller = controller;
        }

        /// <summary>
        /// Sends the EMS message.
        /// </summary>
        /// <param name="vserver">The vserver the message is sent on.</param>
        /// <param name="category">Category is included with the message.</param>
        /// <param name="description">The description.</param>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="LogLevel">The log level.</param>
        public void SendEmsMessage(string vserver, string category, string description, SystemSetupEmsEvents eventId, EmsLogLevel LogLevel)
        {
            // AutoSupport is off, so the message is only logged as an event. The application
            // version and host name are taken from this assembly and this machine.
            var ems = new EmsAutosupportLog()
            {
                    AppVersion = GetType().Assembly.GetName().Version.ToString(),
                    AutoSupport = false,
                    Category = category,
                    ComputerName = Dns.GetHostName(),
                    EventDescription = description,
                    EventId = (int)eventId,
                    EventSource = EmsEventSource,
                    LogLevel = (int)LogLevel,
            };

            // A null or empty vserver is replaced by "localhost".
            this._controller.InvokeOnVServer(string.IsNullOrEmpty(vserver) ? "localhost" : vserver, ems);
        }

        public void SendEmsError(string vserver, string category, string description, SystemSetupEmsEvents eventId)
        {
            this.SendEmsMessage(vserver, category, description, eventId, EmsLogLevel.Error);
        }

        public void SendEmsWarning(string vserver, string category, string description, SystemSetupEmsEvents eventId)
        {
            this.SendEmsMessage(vserver, category, description, eventId, EmsLogLevel.Warning);
        }

        public void SendEmsNotice(string vserver, string category, string description, SystemSetupEmsEvents eventId)
        {
            this.SendEmsMessage(vserver, category, description, eventId, EmsLogLevel.Notice);
        }

        public void SendEmsInfo(string vserver, string category, string description, SystemSetupEmsEvents eventId)
        {
            this.SendEmsMessage(vserver, category, description, eventId, EmsLogLevel.Info);
        }
    }
}
