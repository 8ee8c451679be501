/*
 * Starts the iSCSI service and reports whether it is available.
 */
namespace DataONTAP.SystemSetup.Service.SevenMode
{
	public interface IiscsiApi
	{
        void Start();
        bool IsAvailable();
	}
}
