/*
 * Lowercase media settings; media_tp comes first, so it is the default value.
 */
namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    public enum MediaType
    {
        media_tp,
        media_tp_fd,
        media_100tx,
        media_100tx_fd,
        media_auto
    }
}
