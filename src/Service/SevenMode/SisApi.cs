/*
 * Sends enable, disable and schedule requests for a path, with one controller call each and no
 * return value.
 */
using GaldaLor.Ontapi.Filer.Sis810;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class SisApi : ISisApi
    {
        private IStorageController _controller;

        public SisApi(IStorageController controller)
        {
            _controller = controller;
        }

        public void EnableSis(string path)
        {
            var api = new SisEnable()
            {
                Path = path
            };
            _controller.Invoke(api);
        }

        public void DisableSis(string path)
        {
            var api = new SisDisable()
            {
                Path = path
            };
            _controller.Invoke(api);
        }

        public void ConfigureSis(string path, string schedule)
        {
            // The schedule text is sent unchanged; its format is not checked here.
            var api = new SisSetConfig()
            {
                Path = path,
                Schedule = schedule
            };
            _controller.Invoke(api);
        }
    }
}
