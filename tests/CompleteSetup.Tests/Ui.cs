using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, the services and the windows of one process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CompleteSetup.Tests
{
    /// <summary>
    /// Drives the installer's windows as a user does, and makes and removes what a test needs.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Runs the message loop until the condition holds, for a minute at most.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddMinutes(1);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "Timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
            Application.DoEvents();
        }

        public static T OpenForm<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Single();
        }

        /// <summary>
        /// A folder that doesn't exist yet.
        /// </summary>
        public static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "CompleteSetupTests", Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// A service registered with sc.exe, whose folder holds its program and a file in bin.
        /// </summary>
        public static string RegisterService(string folder, string exeFileName)
        {
            string serviceName = "Test_" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.Combine(folder, "bin"));
            File.WriteAllText(Path.Combine(folder, exeFileName), "program");
            File.WriteAllText(Path.Combine(folder, "bin", "a.dll"), "library");
            WindowsServiceInstaller.Install(serviceName, serviceName, folder + @"\" + exeFileName);
            WindowsServiceInstaller.StartService(serviceName);
            return serviceName;
        }

        /// <summary>
        /// Removes what a test left of a service; a service that is gone already is left alone.
        /// </summary>
        public static void RemoveService(string serviceName, string folder)
        {
            if (WindowsServiceInstaller.GetServiceStatus(serviceName) != ServiceState.NotFound)
            {
                SetupUtils.RemoveService(serviceName, folder);
            }
        }

        public static bool KeyExists(string path)
        {
            return Registry.LocalMachine.OpenSubKey(path) != null;
        }
    }

    /// <summary>
    /// While it is open, each message box that shows is answered with the next of the answers
    /// (the last one over and over), and its text is added to Messages. The answer reaches the
    /// box through its own thread, which wakes its message loop as a pressed button does.
    /// </summary>
    sealed class MessageAnswerer : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        private readonly DialogResult[] answers;
        private readonly Thread thread;
        private volatile bool stopped;

        public MessageAnswerer(params DialogResult[] answers)
        {
            this.answers = answers;
            thread = new Thread(Answer);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Stops answering before the next test's boxes show.
        /// </summary>
        public void Dispose()
        {
            stopped = true;
            thread.Join();
        }

        private void Answer()
        {
            while (true)
            {
                Thread.Sleep(100);
                if (stopped)
                {
                    return;
                }
                foreach (Form box in OpenMessageBoxes())
                {
                    box.Invoke(new MethodInvoker(delegate
                    {
                        lock (Messages)
                        {
                            Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                            box.DialogResult = answers[Math.Min(Messages.Count, answers.Length) - 1];
                        }
                    }));
                }
            }
        }

        private static Form[] OpenMessageBoxes()
        {
            try
            {
                return Application.OpenForms.Cast<Form>()
                    .Where(f => f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated && f.Visible && f.DialogResult == DialogResult.None).ToArray();
            }
            catch (InvalidOperationException)
            {
                // The list changed while it was read: look again next time.
                return new Form[0];
            }
        }
    }

    /// <summary>
    /// Records IIS as installed or not for a test, and puts back what was there before.
    /// </summary>
    sealed class IisRecord : IDisposable
    {
        // Spelled as Setup spells it: Mono keeps a key in memory under the spelling it was opened by.
        private const string InetStp = @"Software\Microsoft\InetStp\";
        private readonly object saved = Registry.LocalMachine.OpenSubKey(InetStp)?.GetValue("MajorVersion");

        public IisRecord(bool installed)
        {
            Record(installed ? (object)10 : null);
        }

        public void Dispose()
        {
            Record(saved);
        }

        private static void Record(object majorVersion)
        {
            Registry.LocalMachine.DeleteSubKeyTree(InetStp, false);
            if (majorVersion != null)
            {
                Registry.LocalMachine.CreateSubKey(InetStp).SetValue("MajorVersion", majorVersion);
            }
        }
    }
}
