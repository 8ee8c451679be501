

/*
 * Reports whether failover is enabled and turns it on; there is no call to turn it off.
 */
namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IFailoverService
    {
        bool IsFailoverEnabled();
        void EnableFailover();
    }
}
