/*
 * Creates, reads, changes and removes flexible volumes by name through the controller's Invoke;
 * each method maps to one or two controller requests.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataONTAP.Types.Volume;
using GaldaLor.Ontapi.Filer.Volume;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class VolumeApi : IVolumeApi
    {
        private readonly IStorageController _controller;

        public VolumeApi(IStorageController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// The size is in bytes and is sent as a plain number.
        /// </summary>
        public void CreateFlexVolume(string name, string aggrName, long size, string spaceReserve)
        {
            // InvariantCulture keeps the size text free of regional formatting: 1073741824 is sent
            // as "1073741824".
            _controller.Invoke(new VolumeCreate
                               {
                                   Volume = name,
                                   ContainingAggrName = aggrName,
                                   Size = size.ToString(CultureInfo.InvariantCulture),
                                   SpaceReserve = spaceReserve
                               });
        }

        public VolumeInfo GetVolume(string volName)
        {
            // Asks for one volume by name and takes the first entry returned.
            return _controller.Invoke(new VolumeListInfo { Volume = volName }).Volumes[0];
        }

        public void Restrict(string volName)
        {
            _controller.Invoke(new VolumeRestrict { Name = volName });
        }

        public void SetOption(string volName, string optionName, string optionValue)
        {
            // The option name and value are passed through as text unchanged; no check is made
            // here.
            _controller.Invoke(new VolumeSetOption { Volume = volName, OptionName = optionName, OptionValue = optionValue });
        }

        public long GetVolumeSize(string p)
        {
            // p is passed straight to GetVolume as the volume name; a volume that reports no total
            // size counts as 0 bytes.
            return GetVolume(p).SizeTotal ?? 0;
        }

        public string GetRootVolumeName()
        {
            // Returns only the name of the root volume; GetVolume gives its details.
            return _controller.Invoke(new VolumeGetRootName()).Volume;
        }

        /// <summary>
        /// An online volume cannot be destroyed, so it is taken offline first.
        /// </summary>
        public void DestroyVolume(string name)
        {
            // If taking the volume offline throws, the destroy request is never sent.
            _controller.Invoke(new VolumeOffline { Name = name });
            _controller.Invoke(new VolumeDestroy { Name = name });
        }

        public IList<VolumeInfo> GetVolumes()
        {
            return _controller.Invoke(new VolumeListInfo()).Volumes.ToList();
        }

        public void SetVolumeAutoSize(string volume, bool enabled)
        {
            _controller.Invoke(new VolumeAutosizeSet { Volume = volume, IsEnabled = enabled });
        }
    }
}
