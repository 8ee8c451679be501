/*
 * Lists users, reads one user's capabilities and sets passwords through the controller's Invoke;
 * the capability check builds on the single-user lookup.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.Types.Useradmin;
using GaldaLor.Ontapi.Filer.Useradmin;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class UseradminApi : IUseradminApi
    {
        private readonly IStorageController _controller;

        public UseradminApi(IStorageController controller)
        {
            _controller = controller;
        }

        public IList<UseradminUserInfo> GetUsers()
        {
            return _controller.Invoke(new UseradminUserList()).Useradminusers.ToList();
        }

        public UseradminUserInfo GetUser(string username)
        {
            // Asks for the list by name and takes the first entry, or null when none comes back.
            return _controller.Invoke(new UseradminUserList { UserName = username }).Useradminusers.FirstOrDefault();
        }

        /// <summary>
        /// A capability ending in "*" grants every capability that starts with the text before it.
        /// </summary>
        public IList<string> CheckUserCapabilities(string username, IList<string> requestedCapabilities)
        {
            var capabilities = GetUserCapabilities(username);
            // Keeps the requested capabilities that are granted, in their requested order: "api-*"
            // grants "api-volume-list", and "*" alone grants everything because the trimmed prefix
            // is empty.
            return requestedCapabilities
                .Where(requested => capabilities.Any(c => c == requested || (c.EndsWith("*") && requested.StartsWith(c.TrimEnd('*')))))
                .ToList();
        }

        public IList<string> GetUserCapabilities(string username)
        {
            var user = GetUser(username);
            // An unknown user, or one with no capability list, gets an empty list, so every check
            // for that user returns none.
            return (user == null || user.Capabilities == null) ? new List<string>() : user.Capabilities.ToList();
        }

        public void SetPassword(string username, string password)
        {
            _controller.Invoke(new UseradminUserModifyPassword { UserName = username, NewPassword = password });
        }
    }
}
