/*
 * Declares calls that send an event-management message for a vserver, with a category, a
 * description and a SystemSetupEmsEvents id. Four calls fix the severity, and SendEmsMessage takes
 * it as an EmsLogLevel from the SevenMode namespace.
 */
using log4net;
using EmsLogLevel = DataONTAP.SystemSetup.Service.SevenMode.EmsLogLevel;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IEmsApi
    {
        void SendEmsError(string vserver, string category, string description, SystemSetupEmsEvents eventId);
        void SendEmsWarning(string vserver, string category, string description, SystemSetupEmsEvents eventId);
        void SendEmsNotice(string vserver, string category, string description, SystemSetupEmsEvents eventId);
        void SendEmsInfo(string vserver, string category, string description, SystemSetupEmsEvents eventId);
        void SendEmsMessage(string vserver, string category, string description, SystemSetupEmsEvents eventId, EmsLogLevel logLevel);
    }
}
