/*
 * Tests the scheduler-service wizard: a full install and reinstall driven from the menu form, the
 * input page's folder checks, the finish text when a manifest-listed file is missing, and GZip
 * unpacking of a hand-built archive. The install test runs the wizard twice with the same folder
 * and name. The first run creates the service and its uninstall entry; the test then starts the
 * service and edits the settings file, and the second run must keep both. Install clicks through
 * the pages in order, waits for the finish page and reads it before closing the wizard.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CompleteSetup.Tests
{
    public class SchedulerSetupTests
    {
        [Fact]
        public void WizardInstallsANewServiceThenUpdatesItKeepingItsSettings()
        {
            string folder = Ui.NewFolder();
            // The folder's last part is a 32-character hex GUID, and its first 8 characters make
            // the name unique per run, e.g. "Test" + "3f2a9c1b".
            string name = "Test" + Path.GetFileName(folder).Substring(0, 8);
            // The wizard must register the service under this prefix plus the typed name; the
            // registry assertions below look it up by this name.
            string serviceName = "eWebReportsScheduler_" + name;
            string serviceKey = @"SYSTEM\CurrentControlSet\Services\" + serviceName;
            // The IIS record lets the menu enable its buttons, and every message box is answered
            // OK; both are undone when the block ends.
            using (new IisRecord(true))
            using (new MessageAnswerer(DialogResult.OK))
            using (Setup setup = new Setup())
            {
                try
                {
                    // As under a debugger: a control touched off its own thread throws.
                    Control.CheckForIllegalCrossThreadCalls = true;
                    // The menu must be visible, because PerformClick does nothing on a button that
                    // cannot be selected.
                    setup.Show();
                    // Only the first line of the finish text is compared; TrimEnd('\r') drops the
                    // CR of a CRLF line break.
                    Assert.Equal("Installation Complete: Since this is the first time the Scheduling Service is installed,",
                        Install(setup, folder, name).Split('\n')[0].TrimEnd('\r'));
                    // The menu stays open after the wizard closes, so the second run can start
                    // from it again.
                    Assert.True(setup.Visible);

                    // Sorting both sides makes the comparison ignore listing order while still
                    // requiring exactly these five files at the root.
                    Assert.Equal(new[] { "Common.dll", "CompleteSetup.exe", "eWebReportsScheduler.exe", "eWebReportsScheduler.xml", "chromium-win64.zip" }.OrderBy(f => f),
                        Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
                    Assert.StartsWith("Placeholder for Common.dll", File.ReadAllText(Path.Combine(folder, "Common.dll")));
                    // Files in the bin and chromium subfolders show that the archives were
                    // unpacked, not only copied.
                    Assert.True(File.Exists(Path.Combine(folder, "bin", "Scheduler.dll")));
                    Assert.True(File.Exists(Path.Combine(folder, "chromium", "chrome.exe")));
                    // The program path is stored in quotes, so a folder with spaces stays one
                    // argument.
                    Assert.Equal("\"" + folder + @"\eWebReportsScheduler.exe" + "\"", Registry.LocalMachine.OpenSubKey(serviceKey).GetValue("ImagePath"));
                    // The uninstall entry calls the setup program with /uninstallscheduler, the
                    // same switch UninstallTests passes to the entry point.
                    Assert.Equal("\"" + folder + @"\CompleteSetup.exe"" /uninstallscheduler " + serviceName,
                        Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + serviceName).GetValue("UninstallString"));

                    // Mono holds the wizard's Description in memory for some seconds before it
                    // writes the key; written now, it can't undo what sc.exe writes next.
                    Registry.LocalMachine.OpenSubKey(serviceKey).Flush();
                    // The service is started between the runs so the test can check that the
                    // second run leaves it running.
                    WindowsServiceInstaller.StartService(serviceName);
                    File.WriteAllText(Path.Combine(folder, "eWebReportsScheduler.xml"), "<edited />");

                    // The same folder and name take the update path, whose finish text differs
                    // from the first run's.
                    Assert.Equal("Installation Complete: Lanvalin Scheduler has been successfully Installed.", Install(setup, folder, name));
                    Assert.Equal("<edited />", File.ReadAllText(Path.Combine(folder, "eWebReportsScheduler.xml")));
                    Assert.Equal(ServiceState.Run, WindowsServiceInstaller.GetServiceStatus(serviceName));
                }
                finally
                {
                    // Reset in finally so a failed assertion doesn't leave the check on for the
                    // later tests in this process.
                    Control.CheckForIllegalCrossThreadCalls = false;
                    // RemoveService skips a service that doesn't exist, so cleanup works however
                    // far the install got.
                    Ui.RemoveService(serviceName, folder);
                }
            }
        }

        /// <summary>
        /// Runs the wizard from the menu's button through its pages, and returns the finish
        /// page's title and text.
        /// </summary>
        private static string Install(Setup setup, string folder, string name)
        {
            Ui.Click(setup, "SchedulerServiceBtn");
            // Single fails if the previous run's wizard is still open, so each run must close its
            // wizard.
            LanvalinSchedulerSetup wizard = Ui.OpenForm<LanvalinSchedulerSetup>();
            Ui.Click(wizard, "btnNext");
            Ui.Find<TextBox>(wizard, "txtFolderPath").Text = folder;
            Ui.Find<TextBox>(wizard, "txtServiceName").Text = name;
            // The folder and name are typed on page 1, which the first Next reached.
            Ui.Click(wizard, "btnNext");
            Ui.Click(wizard, "btnNext");
            // WaitFor keeps the message loop running so the wizard can reach the finish page
            // (index 4) after the clicks return.
            Ui.WaitFor(() => Ui.Find<TabControl>(wizard, "WizardControl1").SelectedIndex == 4);
            // Gives "title: text", e.g. "Installation Complete: Since this is the first time…".
            string finish = Ui.Find<Label>(wizard, "WizardTitle").Text + ": " + Ui.Find<Label>(wizard, "labelFinish").Text;
            // This Next on the finish page must close the wizard, or the next Install's OpenForm
            // finds two.
            Ui.Click(wizard, "btnNext");
            return finish;
        }

        [Theory]
        [InlineData("", "Physical path could not be empty")]
        [InlineData("/tmp/a|b", "Invalid folder; Illegal characters in path.")]
        public void InputPageRefusesAnEmptyFolderOrIllegalCharacters(string folder, string message)
        {
            using (MessageAnswerer answerer = new MessageAnswerer(DialogResult.OK))
            using (LanvalinSchedulerSetup wizard = new LanvalinSchedulerSetup())
            {
                wizard.Show();
                Ui.Click(wizard, "btnNext");
                Ui.Find<TextBox>(wizard, "txtFolderPath").Text = folder;
                Ui.Click(wizard, "btnNext");
                // The folder's message is the second box the wizard shows, so the test waits until
                // two boxes have been answered.
                Ui.WaitFor(() => answerer.Messages.Count == 2);
                Assert.Equal(message, answerer.Messages[1]);
                // Still on page 1: the refusal cancels the move to the next page.
                Assert.Equal(1, Ui.Find<TabControl>(wizard, "WizardControl1").SelectedIndex);
            }
        }

        [Fact]
        public void AListedFileThatIsMissingMakesTheInstallUnsuccessful()
        {
            // The trailing backslash matters because the file names below are appended to the
            // folder directly.
            string folder = Ui.NewFolder() + @"\";
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "eWebReportsManifest.txt", @"LanvalinScheduler\bin\Missing.dll");
            using (LanvalinSchedulerSetup wizard = new LanvalinSchedulerSetup())
            {
                wizard.Show();
                // The listed file doesn't exist, so the check gives "Failure" and writes the
                // reason into the finish label.
                Assert.Equal("Failure", wizard.CheckReqFilesToCopy(folder, "LanvalinScheduler"));
                Assert.StartsWith("Installation was Unsuccessful. Unable to copy file:", Ui.Find<Label>(wizard, "labelFinish").Text);
            }
        }

        [Fact]
        public void GZipUnpacksNamesLengthsAndBytesInOrder()
        {
            string folder = Ui.NewFolder() + @"\";
            Directory.CreateDirectory(folder);
            // The archive layout: an int file count, then for each file a length-prefixed UTF-8
            // name, a long content length and the raw bytes.
            using (BinaryWriter writer = new BinaryWriter(new GZipStream(File.Create(folder + "a.gZip"), CompressionMode.Compress), Encoding.UTF8))
            {
                writer.Write(2);
                // "é" makes the name's prefix a byte count, not a character count: "bin\é.dll" is
                // 9 characters but 10 UTF-8 bytes. The empty second file checks a zero length.
                foreach (string[] file in new[] { new[] { @"bin\é.dll", "first" }, new[] { "b.txt", "" } })
                {
                    writer.Write(file[0]);
                    // Character count equals byte count only because both contents are ASCII
                    // ("first" is 5).
                    writer.Write((long)file[1].Length);
                    writer.Write(Encoding.UTF8.GetBytes(file[1]));
                }
            }

            List<GZippedFile> files = GZip.GetCompressedFiles(folder, folder, "a.gZip", false);
            Assert.Equal(new[] { @"bin\é.dll", "b.txt" }, files.Select(f => f.RelativePath));
            Assert.Equal(new[] { 5L, 0L }, files.Select(f => f.Length));
            // GetCompressedFiles must leave the unpacked bytes in a.gZip.tmp, which the test reads
            // here.
            using (FileStream temp = File.OpenRead(folder + "a.gZip.tmp"))
            {
                // Each call reads exactly Length bytes from the shared stream, so the second file
                // starts where the first ended, and the calls must follow the archive's order.
                GZip.WriteToFile(temp, files[0].Length, folder + files[0].RelativePath, true, false);
                GZip.WriteToFile(temp, files[1].Length, folder + files[1].RelativePath, true, false);
            }
            Assert.Equal("first", File.ReadAllText(Path.Combine(folder, "bin", "é.dll")));
            Assert.Equal("", File.ReadAllText(folder + "b.txt"));
        }
    }
}
