/*
 * Tests the web application wizard. Each menu button must install its application into the Default
 * Web Site in the applicationHost.xml store beside the test program. An application already at
 * that path must end the install unsuccessfully with a message, and an empty folder must be
 * refused. The store is deleted before and after each test. Install clicks from the menu button
 * through the wizard and returns the title shown before the last Next closes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Web.Administration;
using Xunit;

namespace CompleteSetup.Tests
{
    public class TaltaVoTests : IDisposable
    {
        /// <summary>
        /// The IIS stand-in's store, beside the program that uses it: each test starts a new one.
        /// </summary>
        private static readonly string Store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "applicationHost.xml");

        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so every test
        /// starts and ends with no store.
        /// </summary>
        public TaltaVoTests()
        {
            File.Delete(Store);
        }

        public void Dispose()
        {
            File.Delete(Store);
        }

        [Theory]
        [InlineData("WebAppBtn", "LanvalinWeb")]
        [InlineData("WebServiceBtn", "LanvalinWebAPI")]
        public void EachMenuButtonInstallsItsApplicationIntoTheDefaultWebSite(string button, string application)
        {
            string folder = Ui.NewFolder();
            using (new IisRecord(true))
            using (Setup setup = new Setup())
            {
                setup.Show();
                Assert.Equal("Installation Complete", Install(setup, button, folder));
                Assert.True(setup.Visible);
            }
            Assert.True(File.Exists(Path.Combine(folder, "web.config")));
            Assert.True(File.Exists(Path.Combine(folder, "bin", application + ".dll")));
            // Only web.config and the bin folder may reach the application's folder.
            Assert.Equal(new[] { "bin", "web.config" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(f => f));
            XElement app = XDocument.Load(Store).Descendants("site").Single(s => (string)s.Attribute("name") == "Default Web Site").Element("application");
            Assert.Equal("/" + application, (string)app.Attribute("path"));
            Assert.Equal(folder, (string)app.Attribute("physicalPath"));
        }

        [Fact]
        public void AnApplicationThatIsThereAlreadyEndsUnsuccessful()
        {
            // Adds the application path that the WebAppBtn wizard will try to add, pointing
            // elsewhere, and commits it to the store before Setup runs.
            ServerManager serverManager = new ServerManager();
            serverManager.Sites["Default Web Site"].Applications.Add("/LanvalinWeb", "/srv/other");
            serverManager.CommitChanges();
            using (new IisRecord(true))
            using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
            using (Setup setup = new Setup())
            {
                setup.Show();
                Assert.Equal("Installation Unsuccessful", Install(setup, "WebAppBtn", Ui.NewFolder()));
                // The single message must name the path that was already taken.
                Assert.Contains("/LanvalinWeb", answerer.Messages.Single());
            }
        }

        [Fact]
        public void InputPageRefusesAnEmptyFolder()
        {
            using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
            using (TaltaVo wizard = new TaltaVo(InstallAppType.LanvalinWeb))
            {
                wizard.Show();
                // With no folder typed, the first Next leaves the welcome page and the second is
                // refused. Unlike the scheduler wizard, only one box shows.
                Ui.Click(wizard, "btnNext");
                Ui.Click(wizard, "btnNext");
                Ui.WaitFor(() => answerer.Messages.Count == 1);
                Assert.Equal("Physical path could not be empty", answerer.Messages[0]);
                Assert.Equal(1, Ui.Find<TabControl>(wizard, "WizardControl1").SelectedIndex);
            }
        }

        /// <summary>
        /// Runs the wizard from the menu's button through its pages, and returns the finish
        /// page's title.
        /// </summary>
        private static string Install(Setup setup, string button, string folder)
        {
            Ui.Click(setup, button);
            TaltaVo wizard = Ui.OpenForm<TaltaVo>();
            Ui.Click(wizard, "btnNext");
            Ui.Find<TextBox>(wizard, "txtFolderPath").Text = folder;
            Ui.Click(wizard, "btnNext");
            // The title is read before the last Next, which must close the wizard so a later
            // Install's OpenForm finds only one.
            string title = Ui.Find<Label>(wizard, "WizardTitle").Text;
            Ui.Click(wizard, "btnNext");
            return title;
        }
    }
}
