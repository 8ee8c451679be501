/*
 * Sets a volume's snapshot reserve as a whole-number percentage.
 */
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface ISnapshotApi
    {
        void SetSnapShotReserve(string volumeName, long percentage);
    }
}
