/*
 * Reads a vFiler and assigns a volume to it through the controller's Invoke.
 */
using GaldaLor.Ontapi.Filer.Vfiler;
using DataONTAP.Types.Vfiler;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class VFilerApi : IVFilerApi
    {
        private readonly IStorageController _controller;

        public VFilerApi(IStorageController controller)
        {
            _controller = controller;
        }

        public VfilerInfo GetVFiler(string name)
        {
            // The request names one vFiler, and the first returned entry is taken.
            return _controller.Invoke(new VfilerListInfo { Vfiler = name }).Vfilers[0];
        }

        /// <summary>
        /// The volume is given by name and added as its "/vol/" path.
        /// </summary>
        public void AddStorage(string vfilerName, string volume)
        {
            // E.g. volume "vol1" becomes the path "/vol/vol1".
            _controller.Invoke(new VfilerAddStorage { Vfiler = vfilerName, StoragePath = "/vol/" + volume });
        }
    }
}
