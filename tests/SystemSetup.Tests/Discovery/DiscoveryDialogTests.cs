using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataONTAP.SystemSetup.UI;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Discovery
{
    /// <summary>
    /// The WinForms dialogs of the discovery page (needs Xvfb). The page itself derives from the
    /// wizard's page class, whose interface has WPF members, so it does not load under Mono.
    /// </summary>
    [Collection("Discovery")]
    public class DiscoveryDialogTests
    {
        [Fact]
        public void TheReconfigurePromptHandsTheEnteredPasswordToTheCheckAndAnswersYesWhenAccepted()
        {
            var checkedPasswords = new List<string>();
            using (var dialog = new MessageBoxWithLogin(password => { checkedPasswords.Add(password); return true; }))
            {
                dialog.CreateControl();
                Assert.Equal(DialogResult.None, dialog.Result);
                dialog.Controls.OfType<TextBox>().Single().Text = "secret1";

                dialog.DoYes();

                Assert.Equal(new[] { "secret1" }, checkedPasswords.ToArray());
                Assert.Equal(DialogResult.Yes, dialog.Result);
                Assert.Equal("secret1", dialog.GetPassword());
            }
        }
    }
}
