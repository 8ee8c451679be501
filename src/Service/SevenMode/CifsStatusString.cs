// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public enum CifsStatusString
    {
        /// <summary>
        /// Numbering starts at 1, so the default value, 0, matches no named member.
        /// </summary>
        STARTING = 1,
        STARTED = 2,
        STOPPING = 3,
        STOPPED = 4
    }
}
