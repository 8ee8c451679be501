/*
 * Lowercase flow-control settings; none comes first, so it is the default value.
 */
namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    public enum FlowControl
    {
        none,
        receive,
        send,
        full
    }
}
