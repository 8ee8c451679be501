/*
 * Supplies two view models that carry the validation attributes of the management network page and
 * its node rows, so the tests can drive the rule engine of ValidatingViewModelBase. NetworkForm
 * holds the cluster-wide fields and a collection of NodeRow children that point back at it through
 * ParentViewModel, which lets rules such as uniqueness and same subnet compare values across the
 * form and its rows. A form reports errors only after Activate has built the validation maps and
 * set WasActivated, and Valid returns a consistent set that each test then breaks in one place.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.Tests.MVVM
{
    /// <summary>
    /// A root view model carrying the rules of the management network and protocols pages (the
    /// page classes themselves hold WPF-typed fields and do not load under Mono), with node rows
    /// as children.
    /// </summary>
    public class NetworkForm : ValidatingViewModelBase
    {
        public NetworkForm()
        {
            NodeItems = new ObservableCollection<NodeRow>();
        }

        public ObservableCollection<NodeRow> NodeItems { get; set; }

        /// <summary>
        /// Keywords rejects the listed words regardless of case, as the LocalHost test shows.
        /// </summary>
        [Keywords("cluster", "local", "localhost", "vserver")]
        [DisplayName("Cluster name")]
        [Required]
        [HostName(0, 44)]
        [UniqueCluster]
        public string ClusterName { get; set; }

        /// <summary>
        /// Each SameSubnet field is checked against the other addresses of the form and its node
        /// rows; the message fills {0} with this field's display name and {1} with the field that
        /// is off the subnet.
        /// </summary>
        [DisplayName("Cluster IP address")]
        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [UniqueIP]
        [Required]
        public IPAddress IpAddress { get; set; }

        [DisplayName("Network mask IP address")]
        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [UniqueIP]
        [Required]
        [NetworkMask]
        public IPAddress NetworkMask { get; set; }

        /// <summary>
        /// Gateway belongs to relaxed groups 1 and 2, so UniqueIP lets it equal either DNS server,
        /// since each shares one of those keys; the two DNS servers share no key and must differ.
        /// </summary>
        [DisplayName("Cluster Gateway IP address")]
        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [Relaxed("1")]
        [UniqueIP]
        [Required]
        [Relaxed("2")]
        public IPAddress Gateway { get; set; }

        /// <summary>
        /// The parsed address is required when TextFirstNameServer holds text, so a typed value
        /// that failed to parse is reported as missing; with both addresses null, the OneIsRequired
        /// group reports that a DNS server is needed.
        /// </summary>
        [DisplayName("Preferred DNS server")]
        [RequiredIfNot("TextFirstNameServer")]
        [Relaxed("1")]
        [UniqueIP]
        [OneIsRequired("OneIsRequired")]
        public IPAddress FirstNameServer { get; set; }

        public string TextFirstNameServer { get; set; }

        [DisplayName("Alternate DNS server")]
        [RequiredIfNot("TextSecondNameServer")]
        [Relaxed("2")]
        [UniqueIP]
        [OneIsRequired("OneIsRequired")]
        public IPAddress SecondNameServer { get; set; }

        public string TextSecondNameServer { get; set; }

        /// <summary>
        /// Both password fields carry PasswordsMatch, so a mismatch shows on AgainPassword as well.
        /// </summary>
        [DisplayName("Password")]
        [PasswordsMatch]
        [Password]
        [Required]
        public string Password { get; set; }

        [DisplayName("Password")]
        [Password]
        [PasswordsMatch]
        [Required]
        public string AgainPassword { get; set; }

        [ControlledBy("EnableWindows")]
        public bool EnableWindows { get; set; }

        /// <summary>
        /// Share fields are checked only while EnableWindows is true, and a set ShareAs makes
        /// SizeWindows required, where zero counts as missing.
        /// </summary>
        [DisplayName("Share name"), Volume(0, 60)]
        [Unique("", "The following values are not unique: {0}")]
        [ControlledBy("EnableWindows"), RequiredIf("ShareAs")]
        public string ShareAs { get; set; }

        /// <summary>
        /// DiskSize takes its bounds as text; 1L &lt;&lt; 30 (1 GiB) passes and 10L &lt;&lt; 20 (10
        /// MiB) falls below 20MB.
        /// </summary>
        [DisplayName("Windows share size"), DiskSize("20MB", "16TB")]
        [ControlledBy("EnableWindows"), RequiredIf("ShareAs")]
        public long SizeWindows { get; set; }

        /// <summary>
        /// Builds the validation maps and marks the form shown, as the page does on activation.
        /// </summary>
        public NetworkForm Activate()
        {
            // The maps must be built before WasActivated is set; a form with maps but no
            // activation reports no errors at all.
            UpdateValidationProperties();
            WasActivated = true;
            return this;
        }

        public string ErrorOf(string propertyName)
        {
            // Reads through the IDataErrorInfo indexer; an empty string means the property has no
            // error.
            return ((IDataErrorInfo)this)[propertyName];
        }

        /// <summary>
        /// A complete, valid management network set with two nodes.
        /// </summary>
        public static NetworkForm Valid()
        {
            var form = new NetworkForm
            {
                ClusterName = "cl1",
                IpAddress = IPAddress.Parse("127.0.10.10"),
                NetworkMask = IPAddress.Parse("255.255.255.0"),
                Gateway = IPAddress.Parse("127.0.10.1"),
                FirstNameServer = IPAddress.Parse("127.0.10.2"),
                Password = "secret123",
                AgainPassword = "secret123",
                EnableWindows = true,
                ShareAs = "share1",
                SizeWindows = 1L << 30,
            };
            // ParentViewModel links each row to the form so cross-field rules see the cluster
            // values alongside the row's own.
            form.NodeItems.Add(new NodeRow(1) { ParentViewModel = form, NodeName = "cl1-01", IpAddress = IPAddress.Parse("127.0.10.11") });
            form.NodeItems.Add(new NodeRow(2) { ParentViewModel = form, NodeName = "cl1-02", IpAddress = IPAddress.Parse("127.0.10.12") });
            return form;
        }
    }

    /// <summary>
    /// A row carrying the rules of the page's NodeItem rows (NodeItem holds a WPF-typed margin
    /// and does not load under Mono either).
    /// </summary>
    public class NodeRow : ValidatingViewModelBase
    {
        /// <summary>
        /// The index fills {0} in the display names, so NodeRow(2) is reported as Cluster node 2
        /// name.
        /// </summary>
        public NodeRow(int index)
            : base(index)
        {
        }

        [DisplayName("Cluster node {0} name")]
        [Required]
        [UniqueCluster]
        [Keywords("cluster", "local", "localhost", "vserver")]
        [HostName(0, 47)]
        public string NodeName { get; set; }

        [DisplayName("Cluster node {0} IP address")]
        [Required]
        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [UniqueIP]
        [IsInUse]
        public IPAddress IpAddress { get; set; }
    }
}
