using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class QTreeApi : IQTreeApi
    {
        private IStorageController _controller;

        public QTreeApi(IStorageController controller)
        {
            _controller = controller;
        }

#region IQTreeApi Members

        public void SetVolumeSecurity(string volume, SecurityStyle security)
        {
            // The volume name is put into a "/vol/" path without checking, and the style name is
            // sent in lower case; the CLI calls the multiprotocol style mixed.
            var style = security == SecurityStyle.multiprotocol ? "mixed" : security.ToString().ToLower();
            var args = new[] { "qtree", "security", "/vol/" + volume, style };
            _controller.System.InvokeCli(args);
        }

#endregion
    }
}
