/*
 * Writes event messages to a controller's EMS log through a single EmsAutosupportLog request. The
 * four level-specific methods all delegate to SendEmsMessage. That method fills in the application
 * version, the local host name and the fixed event source, and it sets AutoSupport to false on
 * every message.
 */
using System.Net;
using log4net;
using GaldaLor.Ontapi.Filer.Ems;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public class EmsApi : IEmsApi {        
        private IStorageController _controller;

        public const string EmsEventSource = "DataONTAP.SystemSetup";

        public EmsApi(IStorageController controller) {
            _controller = controller;
        }

        public void SendEmsMessage(string category, string description, SystemSetupEmsEvents eventId, EmsLogLevel LogLevel) {
            var emsFilerLog = new EmsAutosupportLog();
            // Version of the assembly that defines the runtime type, so a subclass in another
            // assembly reports its own version.
            emsFilerLog.AppVersion = GetType().Assembly.GetName().Version.ToString();
            emsFilerLog.AutoSupport = false;
            emsFilerLog.Category = category;
            // Host name of the machine running this code, not of the controller.
            emsFilerLog.ComputerName = Dns.GetHostName();
            emsFilerLog.EventDescription = description;
            // The enum values are sent as their underlying integers, so the numbering in
            // SystemSetupEmsEvents and EmsLogLevel is what the controller receives.
            emsFilerLog.EventId = (int)eventId;
            emsFilerLog.EventSource = EmsEventSource;
            emsFilerLog.LogLevel = (int)LogLevel;

            _controller.Invoke<EmsAutosupportLogResult>(emsFilerLog);
        }

        public void SendEmsError(string category, string description, SystemSetupEmsEvents eventId) {
            SendEmsMessage(category, description, eventId, EmsLogLevel.Error);
        }

        public void SendEmsWarning(string category, string description, SystemSetupEmsEvents eventId) {
            SendEmsMessage(category, description, eventId, EmsLogLevel.Warning);
        }

        public void SendEmsNotice(string category, string description, SystemSetupEmsEvents eventId) {
            SendEmsMessage(category, description, eventId, EmsLogLevel.Notice);
        }

        public void SendEmsInfo(string category, string description, SystemSetupEmsEvents eventId) {
            SendEmsMessage(category, description, eventId, EmsLogLevel.Info);
        }
    }
}
