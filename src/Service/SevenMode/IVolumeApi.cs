/*
 * Declares flexible-volume calls: create one in an aggregate with a size and a space-reserve
 * setting, get one or all, restrict one, set an option, read its size, find the root volume name,
 * destroy one, and toggle autosize.
 */
using log4net;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IVolumeApi
    {
        void CreateFlexVolume(string name, string aggrName, long size, string spaceReserve);
        DataONTAP.Types.Volume.VolumeInfo GetVolume(string volName);
        void Restrict(string volName);
        void SetOption(string volName, string optionName, string optionValue);

        long GetVolumeSize(string p);

        string GetRootVolumeName();

        void DestroyVolume(string name);

        System.Collections.Generic.IList<DataONTAP.Types.Volume.VolumeInfo> GetVolumes();

        void SetVolumeAutoSize(string volume, bool enabled);
    }
}
