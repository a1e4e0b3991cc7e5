/*
 * Checks that the menu enables its three install buttons when IIS is recorded as installed, and
 * that without it the menu shows one message and disables them.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CompleteSetup.Tests
{
    public class SetupTests
    {
        private static readonly string[] Buttons = { "WebAppBtn", "WebServiceBtn", "SchedulerServiceBtn" };

        [Fact]
        public void MenuOpensWithItsThreeButtonsWhenIisIsInstalled()
        {
            using (new IisRecord(true))
            using (Setup setup = new Setup())
            {
                setup.Show();
                Assert.All(Buttons, name => Assert.True(Ui.Find<Button>(setup, name).Enabled));
            }
        }

        [Fact]
        public void MenuWithoutIisSaysSoAndDisablesItsButtons()
        {
            using (new IisRecord(false))
            using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
            using (Setup setup = new Setup())
            {
                Assert.Contains("Please exit setup and install IIS before installing Lanvalin.", answerer.Messages.Single());
                Assert.All(Buttons, name => Assert.False(Ui.Find<Button>(setup, name).Enabled));
            }
        }
    }
}
