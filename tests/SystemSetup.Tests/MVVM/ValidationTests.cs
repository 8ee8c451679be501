/*
 * Drives the validation rules of NetworkForm and NodeRow through their error text. Each test
 * starts from NetworkForm.Valid, changes one or two values, calls Activate so the maps are built
 * and errors are reported, then reads the message of one property. ValidSetHasNoErrors sets the
 * baseline that each listed property and each node name is error-free when nothing is changed.
 */
using System.Net;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.MVVM
{
    public class ValidationTests
    {
        /// <summary>
        /// Properties checked for an empty error on the valid form; TextFirstNameServer,
        /// TextSecondNameServer and EnableWindows are not in the list.
        /// </summary>
        private static readonly string[] Properties =
        {
            "ClusterName", "IpAddress", "NetworkMask", "Gateway", "FirstNameServer", "SecondNameServer",
            "Password", "AgainPassword", "ShareAs", "SizeWindows",
        };

        [Fact]
        public void ValidSetHasNoErrors()
        {
            var form = NetworkForm.Valid().Activate();

            foreach (var name in Properties)
            {
                Assert.Equal("", form.ErrorOf(name));
            }
            foreach (var node in form.NodeItems)
            {
                Assert.True(node.IsValid("NodeName"));
            }
        }

        [Fact]
        public void FormNotYetShownReportsNoErrors()
        {
            var form = NetworkForm.Valid();
            form.ClusterName = null;
            // The maps are rebuilt without WasActivated, so the missing required name is not yet
            // reported.
            form.UpdateValidationProperties();

            Assert.Equal("", form.ErrorOf("ClusterName"));
        }

        [Fact]
        public void RequiredValueMissing()
        {
            var form = NetworkForm.Valid();
            form.ClusterName = null;

            Assert.Equal("Cluster name is required", form.Activate().ErrorOf("ClusterName"));
        }

        [Fact]
        public void KeywordIsRejected()
        {
            var form = NetworkForm.Valid();
            // Mixed case still matches the keyword localhost.
            form.ClusterName = "LocalHost";

            Assert.Equal("Cluster name cannot contain the following keywords: cluster, local, localhost, vserver.",
                         form.Activate().ErrorOf("ClusterName"));
        }

        [Fact]
        public void NodeNameEqualToClusterNameIsNotUnique()
        {
            var form = NetworkForm.Valid();
            // The second row's name clashes with the cluster name; the error is read from the row
            // and lists the cluster field first.
            form.NodeItems[1].NodeName = "cl1";
            form.Activate();

            var error = ((System.ComponentModel.IDataErrorInfo)form.NodeItems[1])["NodeName"];
            Assert.Equal("The following values are not unique: Cluster name, Cluster node 2 name", error);
        }

        [Fact]
        public void NetworkMaskMustBeContiguous()
        {
            var form = NetworkForm.Valid();
            // Not contiguous: a zero octet sits between set octets.
            form.NetworkMask = IPAddress.Parse("255.0.255.0");

            Assert.Equal("Network mask IP address is incorrect", form.Activate().ErrorOf("NetworkMask"));
        }

        [Fact]
        public void DuplicateAddressIsNotUnique()
        {
            var form = NetworkForm.Valid();
            // The gateway repeats the cluster address; the message names both holders, the cluster
            // field first.
            form.Gateway = IPAddress.Parse("127.0.10.10");

            Assert.Equal("The following values are not unique: Cluster IP address, Cluster Gateway IP address",
                         form.Activate().ErrorOf("Gateway"));
        }

        [Fact]
        public void RelaxedGroupAllowsGatewayAsDnsServer()
        {
            var form = NetworkForm.Valid();
            // The first DNS server equals the gateway, but they share relaxed group 1, so neither
            // reports a duplicate.
            form.FirstNameServer = IPAddress.Parse("127.0.10.1");
            form.Activate();

            Assert.Equal("", form.ErrorOf("FirstNameServer"));
            Assert.Equal("", form.ErrorOf("Gateway"));
        }

        [Fact]
        public void RelaxedGroupDoesNotCoverOtherPairs()
        {
            var form = NetworkForm.Valid();
            // The second DNS server copies the first; their groups 1 and 2 differ, so the
            // duplicate stands.
            form.SecondNameServer = IPAddress.Parse("127.0.10.2");

            Assert.Equal("The following values are not unique: Preferred DNS server, Alternate DNS server",
                         form.Activate().ErrorOf("SecondNameServer"));
        }

        [Fact]
        public void NodeAddressOnAnotherSubnet()
        {
            var form = NetworkForm.Valid();
            form.NodeItems[0].IpAddress = IPAddress.Parse("127.0.20.11");
            form.Activate();

            Assert.Equal("Not all IP addresses are on the same subnet as Cluster IP address (Cluster node 1 IP address)",
                         form.ErrorOf("IpAddress"));
        }

        [Fact]
        public void PasswordsMustMatch()
        {
            var form = NetworkForm.Valid();
            form.AgainPassword = "secret124";

            Assert.Equal("Passwords must match", form.Activate().ErrorOf("AgainPassword"));
        }

        [Fact]
        public void PasswordNeedsLettersAndNumbers()
        {
            var form = NetworkForm.Valid();
            // Twelve letters and no digit fail the Password rule even though the two fields match.
            form.Password = form.AgainPassword = "secretsecret";

            Assert.Equal("Password must have both letters and numbers and must contain at least 8 characters",
                         form.Activate().ErrorOf("Password"));
        }

        [Fact]
        public void OneDnsServerIsRequired()
        {
            var form = NetworkForm.Valid();
            // The second server is already null in the valid set, so clearing the first leaves no
            // DNS server.
            form.FirstNameServer = null;

            Assert.Equal("At least one DNS server address is required", form.Activate().ErrorOf("FirstNameServer"));
        }

        [Fact]
        public void TextOfAnAddressThatDoesNotParseIsRequired()
        {
            var form = NetworkForm.Valid();
            form.FirstNameServer = null;
            form.SecondNameServer = null;
            // Text is present but the parsed address is null, so RequiredIfNot reports the field
            // as required instead of the one-server message.
            form.TextSecondNameServer = "127.0.10";

            Assert.Equal("Alternate DNS server is required", form.Activate().ErrorOf("SecondNameServer"));
        }

        [Fact]
        public void ControlledByOffSuppressesTheRules()
        {
            var form = NetworkForm.Valid();
            // 1024 bytes would be under 20MB, but with the control off no rule runs.
            form.EnableWindows = false;
            form.SizeWindows = 1024;

            Assert.Equal("", form.Activate().ErrorOf("SizeWindows"));
        }

        [Fact]
        public void SizeOutOfRange()
        {
            var form = NetworkForm.Valid();
            // 10 MiB, below the 20MB floor.
            form.SizeWindows = 10L << 20;

            Assert.Equal("Windows share size must be between 20MB and 16TB", form.Activate().ErrorOf("SizeWindows"));
        }

        [Fact]
        public void RequiredIfControllingValueIsSet()
        {
            var form = NetworkForm.Valid();
            // ShareAs is still share1, so RequiredIf treats a zero size as missing.
            form.SizeWindows = 0;

            Assert.Equal("Windows share size is required", form.Activate().ErrorOf("SizeWindows"));
        }
    }
}
