/*
 * Sets a volume's snapshot reserve percentage with one controller request.
 */
using GaldaLor.Ontapi.Filer.Snapshot73;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class SnapshotApi : ISnapshotApi
    {
        private IStorageController _controller;

        public SnapshotApi(IStorageController controller)
        {
            _controller = controller;
        }

        public void SetSnapShotReserve(string volumeName, long percentage)
        {
            // The percentage goes through as given, with no range check here.
            var api = new SnapshotSetReserve()
            {
                Volume = volumeName,
                Percentage = percentage
            };
            _controller.Invoke(api);
        }
    }
}
