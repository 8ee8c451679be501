/*
 * Checks the controller's autosupport history through a CLI call for the callhome.invoke.all
 * trigger over http.
 */
using GaldaLor.Ontapi.Filer.System801;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class AutosupportApi : IAutosupportApi
    {
        private readonly IStorageController _controller;

        public AutosupportApi(IStorageController controller)
        {
            _controller = controller;
        }

        public bool CheckTestMessage(string nodeName)
        {
            var request = _controller.System.InvokeCli("autosupport", "history", "show", "-trigger", 
                                                        "callhome.invoke.all", "-destination", "http");

            // Either marker counts as success. The substring checks are case-sensitive, and output
            // with neither marker gives false.
            return request.CliOutput.Contains("sent-successful") || request.CliOutput.Contains("ondemand-ignore");
        }
    }
}
