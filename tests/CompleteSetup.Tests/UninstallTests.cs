/*
 * Tests uninstalling the scheduler and monitoring services and the /uninstallscheduler switch for
 * a service that doesn't exist. The first two register a service with a folder, program and bin
 * file, run the uninstall, and check that the service, folder and registry entries are gone.
 * Cleanup in finally runs either way. The third redirects TEMP to an empty folder and checks that
 * nothing is written there.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CompleteSetup.Tests
{
    public class UninstallTests
    {
        [Fact]
        public void SchedulerUninstallRemovesTheServiceItsFolderAndItsEntries()
        {
            string folder = Ui.NewFolder();
            string serviceName = Ui.RegisterService(folder, "eWebReportsScheduler.exe");
            // Adds the product key and the uninstall entry that AssertRemoved then checks are
            // deleted.
            SetupUtils.AddRegistryKey(serviceName, serviceName, folder + @"\");
            SetupUtils.EntryToAddRemovePrograms(serviceName, folder + @"\", serviceName);
            try
            {
                using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
                using (LanvalinSchedulerUninstall form = new LanvalinSchedulerUninstall(serviceName))
                {
                    form.Show();
                    // The success box is the first message; OK answers it.
                    Ui.Click(form, "btnUninstall");
                    Assert.Equal("Lanvalin Scheduler has been successfully uninstalled.", answerer.Messages[0]);
                }
                AssertRemoved(serviceName, folder);
            }
            finally
            {
                Ui.RemoveService(serviceName, folder);
            }
        }

        [Fact]
        public void MonitoringUninstallRemovesTheServiceAndItsFolderOnceAskedYes()
        {
            string folder = Ui.NewFolder();
            string serviceName = Ui.RegisterService(folder, "Monitoring.exe");
            try
            {
                // Yes answers the confirmation and OK the success box, so the success text is
                // Messages[1].
                using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.Yes, DialogResult.OK))
                {
                    // The form is never shown, so the constructor itself must ask, uninstall and
                    // report before the assertion.
                    new LanvalinMonitoringUninstall(serviceName);
                    Assert.Equal("Lanvalin Monitoring has been successfully uninstalled.", answerer.Messages[1]);
                }
                AssertRemoved(serviceName, folder);
            }
            finally
            {
                Ui.RemoveService(serviceName, folder);
            }
        }

        [Fact]
        public void UninstallOfAServiceThatIsNotThereSaysSoAndStartsNothing()
        {
            string temp = Ui.NewFolder();
            Directory.CreateDirectory(temp);
            string savedTemp = Environment.GetEnvironmentVariable("TEMP");
            // TEMP is restored in finally so later tests and child processes see the original
            // folder.
            Environment.SetEnvironmentVariable("TEMP", temp);
            try
            {
                using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
                {
                    // Runs the setup program's Main in this process with the switch and service
                    // name, as the uninstall entry would.
                    typeof(Setup).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "/uninstallscheduler", "NoSuchService" } });
                    Assert.Equal("Unable to find Lanvalin Scheduler service", answerer.Messages[0]);
                }
                // No file may reach TEMP when the service is missing.
                Assert.Empty(Directory.GetFiles(temp));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TEMP", savedTemp);
            }
        }

        /// <summary>
        /// The service must be gone, its folder deleted, and both its product key and its uninstall
        /// entry removed.
        /// </summary>
        private static void AssertRemoved(string serviceName, string folder)
        {
            Assert.Equal(ServiceState.NotFound, WindowsServiceInstaller.GetServiceStatus(serviceName));
            Assert.False(Directory.Exists(folder));
            Assert.False(Ui.KeyExists(@"SOFTWARE\Lanvalin\" + serviceName));
            Assert.False(Ui.KeyExists(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + serviceName));
        }
    }
}
