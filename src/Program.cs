using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace CompleteSetup
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both calls must come before any form is created. SetCompatibleTextRenderingDefault
            // throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // With no arguments the normal install menu runs. Any exception escaping Setup,
            // including the one CheckEnvironment rethrows, ends here and the program closes
            // without further message.
            if (args.Length == 0)
            {
                // Normal Install -- Install a web application, web service or scheduling service

                try
                {
                    Application.Run(new Setup());
                }
                catch
                {
                    ; // Program managed to be run withouth a parameter
                }
            }
            else
            {
                String serviceName;

                // We have arguments. We will either be uninstalling a service
                // or finishing the uninstall of one.

                if (args.Length > 1)
                    serviceName = args[1];
                else
                    serviceName = "eWebReportsScheduler";

                // Every argument goes through the switch, so args[1] is matched too. A service
                // name equal to one of these flags would trigger a second action.
                foreach (String arg in args)
                {
                    switch (arg.ToLower())
                    {
                        case "/scheduler":
                            // This argument tells us to remove the scheduling service. It is passed by
                            // the "/uninstallscheduler" case, which copies this application into the Temp
                            // directory and launches it from there. It doesn't pay to remove a service
                            // from itself.

                            try
                            {
                                // Unlike the monitoring case, this one starts a message loop for
                                // the uninstall form.
                                Application.Run(new LanvalinSchedulerUninstall(serviceName));
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Uninstall", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            break;
                        case "/monitoring":
                            // This argument tells us to remove the monitoring service. It is passed by
                            // the "/uninstallmonitoring" case, which copies this application into the Temp
                            // directory and launches it from there. It doesn't pay to remove a service
                            // from itself.

                            try
                            {
                                // No message loop is started here, so only the constructor's own
                                // work runs.
                                new LanvalinMonitoringUninstall(serviceName);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Uninstall", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            break;
                        case "/uninstallscheduler":
                            // Only copy executable back and run it from there if there is indeed
                            // a service to uninstall.

                            Microsoft.Win32.RegistryKey key;
                            // The key is null when no service of this name is registered.
                            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName, true);

                            String path = null;
                            if (key != null)
                            {
                                // ImagePath is usually quoted. For example,
                                // "\"C:\Svc\eWebReportsScheduler.exe\"" becomes "\"C:\Svc\\""
                                // after Replace, and Trim then leaves C:\Svc\, which is the folder
                                // the launcher is copied from.
                                path = key.GetValue("ImagePath").ToString().Replace("eWebReportsScheduler.exe", "");
                                path = path.Trim(new char[] { '\"' });
                                key.Close();
                            }
                            else
                            {
                                MessageBox.Show("Unable to find Lanvalin Scheduler service", "Uninstall Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }

                            // The launcher is expected to sit in the service's folder under its
                            // own assembly name.
                            String appFileName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".exe";
                            try
                            {
                                String tempPath = System.Environment.GetEnvironmentVariable("TEMP") + "\\";
                                // File.Copy without overwrite throws if the target exists, so any
                                // earlier copy is deleted first.
                                if (File.Exists(tempPath + appFileName))
                                    File.Delete(tempPath + appFileName);
                                File.Copy(path + appFileName, tempPath + appFileName);

                                // The flag is lowercased by the switch, so "/Scheduler" in the
                                // relaunched copy matches the "/scheduler" case.
                                Process.Start(tempPath + appFileName, "/Scheduler " + serviceName);
                                // This copy stops here and the temp copy carries on, so the
                                // service is not removed by its own executable.
                                Application.Exit();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Uninstall", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            break;
                        case "/uninstallmonitoring":
                            // Only copy executable back and run it from there if there is indeed
                            // a service to uninstall.

                            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName, true);

                            path = null;
                            if (key != null)
                            {
                                // Same path derivation as the scheduler case, with Monitoring.exe
                                // as the image name.
                                path = key.GetValue("ImagePath").ToString().Replace("Monitoring.exe", "");
                                path = path.Trim(new char[] { '\"' });
                                key.Close();
                            }
                            else
                            {
                                MessageBox.Show("Unable to find Lanvalin Monitoring service", "Uninstall Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }

                            appFileName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".exe";
                            try
                            {
                                String tempPath = System.Environment.GetEnvironmentVariable("TEMP") + "\\";
                                if (File.Exists(tempPath + appFileName))
                                    File.Delete(tempPath + appFileName);
                                File.Copy(path + appFileName, tempPath + appFileName);

                                Process.Start(tempPath + appFileName, "/Monitoring " + serviceName);
                                Application.Exit();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message, "Uninstall Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            break;
                    }
                }

            }
        }


        /// <summary>
        /// Returns true for OK, and false only when the user picks Cancel.
        /// </summary>
        static bool CheckContinue(String msg)
        {
            if (MessageBox.Show(msg + "\n\nContinue anyway?", "Warning", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return false;
            else
                return true;
        }
    }
}
