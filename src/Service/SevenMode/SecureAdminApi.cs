using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class SecureAdminApi : ISecureAdminApi
    {
        private readonly IStorageController _controller;

        public SecureAdminApi(IStorageController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Configures SSH host keys.
        /// </summary>
        public void SetSsh()
        {
            // "-f" and "-q" are passed to the setup command together with the key size arguments
            // 2048, 1920 and 2048: the SSH1 server key stays 128 bits below its host key.
            var args = new[] {"secureadmin", "setup", "-f", "-q", "ssh", "2048", "1920", "2048"};
            _controller.System.InvokeCli(args);
        }

        /// <summary>
        /// Passing true runs "secureadmin enable ssh" and passing false runs "disable". Both go
        /// through the CLI, not a typed API.
        /// </summary>
        public void EnableSsh(bool enable)
        {
            var args = new[] {"secureadmin", enable ? "enable" : "disable", "ssh"};
            _controller.System.InvokeCli(args);
        }
    }
}
