/*
 * Declares user account calls: list users, get one user, list a user's capabilities, check
 * requested capabilities and get back a string list, and set a password.
 */
using System.Collections.Generic;
using DataONTAP.Types.Useradmin;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
	public interface IUseradminApi
	{
		IList<UseradminUserInfo> GetUsers();
		UseradminUserInfo GetUser( string username );
		IList<string> CheckUserCapabilities( string username, IList<string> requestedCapabilities );
		IList<string> GetUserCapabilities( string username );
		void SetPassword( string username, string password );
	}
}
