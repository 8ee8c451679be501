// Stands in for a storage controller (a device): one head as the network sees it. Subclasses hold the
// state of a cluster-mode node or a 7-mode system and apply each request to it.
using System.Collections.Generic;

namespace Stubs.Simulator
{
    public abstract class SimSystem
    {
        protected SimSystem()
        {
            Addresses = new List<string>();
            Licenses = new List<string>();
            Version = "8.1.2";
            Password = "";
            Online = true;
            HttpsEnabled = true;
            FactoryFresh = true;
        }

        /// <summary>First = management address.</summary>
        public List<string> Addresses { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string SystemId { get; set; }
        public string Version { get; set; }
        public string PartnerName { get; set; }
        public string PartnerSystemId { get; set; }
        public string ClusterName { get; set; }
        public bool IsClusterMode { get; set; }
        public bool FactoryFresh { get; set; }
        public string UserName { get; set; }
        /// <summary>"" while factory fresh.</summary>
        public string Password { get; set; }
        /// <summary>False: nothing answers (powered off, rebooting).</summary>
        public bool Online { get; set; }
        /// <summary>False: calls over HTTPS find nothing listening (HTTP still answers).</summary>
        public bool HttpsEnabled { get; set; }
        /// <summary>Licences already installed (package names).</summary>
        public List<string> Licenses { get; set; }

        /// <summary>Applies the request to the state and answers from it, or throws the errno exception.</summary>
        public abstract object Handle(object request, string vserver);

        public override string ToString()
        {
            return Name;
        }
    }
}
