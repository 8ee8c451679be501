/*
 * Lists, looks up, creates and renames vservers on a clustered controller. GetVservers fetches the
 * whole list through the controller's Iterator. GetVserver and GetVserverRoot filter that list in
 * memory, so every lookup fetches all vservers again. The listing, lookup and rename methods are
 * virtual, so subclasses can replace them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.Vserver;
using GaldaLor.Ontapi.Filer.C.Vserver810;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class VserverApi : IVserverApi
    {
        private readonly IClusteredController _controller;
        public const string RunningState = "running";

        public VserverApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public virtual IList<VserverInfo> GetVservers()
        {
            return _controller.Iterator.GetItems<VserverGetIter, VserverInfo, VserverGetIterResult>();
        }

        /// <summary>
        /// Defaults to unix security and to the name switch sources file, nis and ldap, in that
        /// order.
        /// </summary>
        public VserverInfo CreateVserver(string name, string rootVolumeName, string rootAggr, string comment)
        {
            return CreateVserver(name, rootVolumeName, rootAggr, "unix", comment, new[] {"file", "nis", "ldap"});
        }

        public VserverInfo CreateVserver(string name, string rootVolumeName, string rootAggr, string securityStyle,
                                         string comment, string[] nameSwitchServers)
        {
            var request = new VserverCreate
                          {
                              VserverName = name,
                              RootVolume = rootVolumeName,
                              RootVolumeAggregate = rootAggr,
                              RootVolumeSecurityStyle = securityStyle,
                              NameServerSwitch = nameSwitchServers,
                              Comment = comment,
                              ReturnRecord = true
                          };

            // Allows five minutes for the create call. ReturnRecord asks for the new vserver's
            // record, which comes back as response.Result.
            var response = _controller.Invoke(request, TimeSpan.FromMinutes(5));
            return response.Result;
        }

        public virtual void RenameVserver(string oldname, string newname)
        {
            var request = new VserverRename {VserverName = oldname, NewName = newname};

            _controller.Invoke(request);
        }

        public virtual string GetVserverRoot(string vserver)
        {
            var info = GetVserver(vserver);
            return info!=null ? info.RootVolume : null;
        }

        public virtual VserverInfo GetVserver(string vserver)
        {
            // Matches the name exactly and case-sensitively, and the first match wins. No match
            // gives null, which GetVserverRoot turns into a null root.
            return GetVservers().FirstOrDefault(vs => vserver==vs.VserverName);
        }
    }
}
