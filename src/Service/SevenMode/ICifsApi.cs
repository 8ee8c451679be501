/*
 * Declares CIFS calls: create password and group files, join a domain or a workgroup, add a share,
 * read status and config, and stop or start the service. Both join calls default the security
 * style to ntfs.
 */
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.Cifs733;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface ICifsApi
    {
        void CreatePasswordFile();
        void CreateGroupFile();
        void SetupActiveDirectory(string serverName, string domainName, string loginUser, string loginPassword, SecurityStyle security = SecurityStyle.ntfs);
        void SetupWorkgroup(string serverName, string workgroupName, SecurityStyle security = SecurityStyle.ntfs);
        void AddShare(string shareName, string sharePath);

        string GetStatus();

        CifsListConfigResult GetConfig();

        void Stop();
        void Start();
	}
}
