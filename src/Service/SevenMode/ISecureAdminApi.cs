/*
 * Configures SSH, and turns it on or off with a flag.
 */
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
	public interface ISecureAdminApi
	{
        void SetSsh();
        void EnableSsh(bool enable);
	}
}
