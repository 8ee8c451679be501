/*
 * Sets up file sharing on a storage controller. It writes a fixed passwd file, creates a group
 * file, runs CIFS setup for Active Directory or a workgroup, adds shares, reads status and
 * configuration, and stops or starts the service. The passwd file goes through the controller's
 * ConfigFile writer, while every other method sends one request through Invoke. The two setup
 * methods share the CifsSetup request and differ in AuthType and in whether login credentials are
 * filled.
 */
using System;
using DataONTAP.SystemSetup.Service.SevenMode.ConfigFile;
using GaldaLor.Ontapi.Filer.Cifs733;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class CifsApi : ICifsApi
    {
        /// <summary>
        /// Four colon-separated passwd entries, one per line, each ending in a newline.
        /// </summary>
        const string PASSWD_TEXT = "root:*:0:1::/:\npcuser::65534:65534::/:\nnobody::65535:65535::/:"
                                   + "\nftp::65533:65533:FTP Anonymous:/home/ftp:\n";

        /// <summary>
        /// Built once and shared by every instance.
        /// </summary>
        private static readonly EtcFile passwdFile = new DefaultEtcFile("passwd", PASSWD_TEXT);

        private IStorageController _controller;

        public CifsApi(IStorageController controller)
        {
            _controller = controller;
        }

        public void CreatePasswordFile()
        {
            _controller.ConfigFile.WriteEtcFile(passwdFile);
        }

        public void CreateGroupFile()
        {
            var request = new CifsSetupCreateGroupFile();

            _controller.Invoke(request);
        }

        /// <summary>
        /// The enum name is lowercased for the request, so SecurityStyle.ntfs is sent as "ntfs".
        /// Setup is given two minutes.
        /// </summary>
        public void SetupActiveDirectory(string serverName, string domainName, string loginUser, string loginPassword,
                                         SecurityStyle security = SecurityStyle.ntfs)
        {
            var request = new CifsSetup
                          {
                              AuthType = "ad",
                              SecurityStyle = security.ToString().ToLower(),
                              DomainName = domainName,
                              LoginUser = loginUser,
                              LoginPassword = loginPassword,
                              ServerName = serverName
                          };

            _controller.Invoke(request, TimeSpan.FromMinutes(2));
        }

        public void SetupWorkgroup(string serverName, string workgroupName, SecurityStyle security = SecurityStyle.ntfs)
        {
            // A workgroup reuses the DomainName field for the workgroup name and sends no login
            // user or password.
            var request = new CifsSetup
                          {
                              AuthType = "workgroup",
                              SecurityStyle = security.ToString().ToLower(),
                              DomainName = workgroupName,
                              ServerName = serverName,
                          };

            _controller.Invoke(request, TimeSpan.FromMinutes(2));
        }

        public void AddShare(string shareName, string sharePath)
        {
            var request = new CifsShareAdd
                          {
                              ShareName = shareName,
                              Path = sharePath
                          };

            _controller.Invoke(request);
        }

        public string GetStatus()
        {
            var request = new CifsStatus();

            var response = _controller.Invoke(request);
            // Uppercased, so "running" would be returned as "RUNNING".
            return response.Status.ToUpper();
        }

        public CifsListConfigResult GetConfig()
        {
            var request = new CifsListConfig();

            var response = _controller.Invoke(request);
            return response;
        }

        public void Stop()
        {
            var request = new CifsStop();

            _controller.Invoke(request);
        }

        public void Start()
        {
            var request = new CifsStart();

            _controller.Invoke(request);
        }
    }
}
