/*
 * Declares event-management messages without a vserver argument: four calls fix the severity, and
 * SendEmsMessage takes an EmsLogLevel. SystemSetupEmsEvents here resolves to the SevenMode enum.
 */
using GaldaLor.Ontapi;
using log4net;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IEmsApi
    {
        void SendEmsError(string category, string description, SystemSetupEmsEvents eventId);
        void SendEmsWarning(string category, string description, SystemSetupEmsEvents eventId);
        void SendEmsNotice(string category, string description, SystemSetupEmsEvents eventId);
        void SendEmsInfo(string category, string description, SystemSetupEmsEvents eventId);
        void SendEmsMessage(string category, string description, SystemSetupEmsEvents eventId, EmsLogLevel logLevel);
    }
}
