using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

namespace CompleteSetup
{
    /// <summary>
    /// File and registry steps of the installers and the uninstallers.
    /// </summary>
    public static class SetupUtils
    {
        private const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        private const string LANVALIN_KEY = @"SOFTWARE\Lanvalin\";

        /// <summary>
        /// False when the path holds a character that Windows forbids in a path.
        /// </summary>
        public static bool IsValidPath(string path)
        {
            return path.IndexOfAny(new char[] { '<', '>', '|', '"', '*', '?' }) < 0 && !path.Any(Char.IsControl);
        }

        /// <summary>
        /// Writes the stream to the file, creating its folder.
        /// </summary>
        public static void CopyFilesFromStream(Stream stream, string path)
        {
            CreateParentDirectory(path);
            using (FileStream file = new FileStream(path, FileMode.Create))
            {
                stream.CopyTo(file);
            }
        }

        /// <summary>
        /// Creates the folder that holds the file; the path's parts may stand between backslashes.
        /// </summary>
        internal static void CreateParentDirectory(string path)
        {
            Directory.CreateDirectory(path.Substring(0, path.LastIndexOfAny(new char[] { '\\', '/' }) + 1));
        }

        /// <summary>
        /// Removes what an earlier install left in the folder. The scheduler's settings and what
        /// this install has already written there (the archives, their .tmp and the manifest) stay.
        /// </summary>
        public static void CleanSchedulerInstallDirectory(string installPath)
        {
            string[] keep = { "eWebReportsScheduler.xml", "Monitoring.sqlite", "LanvalinScheduler.gZip", "LanvalinScheduler.gZip.tmp",
                "LanvalinCommon.gZip", "LanvalinCommon.gZip.tmp", "eWebReportsManifest.txt" };
            foreach (string file in Directory.GetFiles(installPath))
            {
                if (!keep.Contains(Path.GetFileName(file), StringComparer.OrdinalIgnoreCase))
                {
                    File.Delete(file);
                }
            }
            foreach (string folder in Directory.GetDirectories(installPath))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Creates the install folder and the sub-folders that the filtered manifest in it names
        /// for the application ("LanvalinScheduler\bin\a.dll" gives "bin").
        /// </summary>
        public static void CreateDirectories(string installPath, string application)
        {
            Directory.CreateDirectory(installPath);
            foreach (string line in File.ReadAllLines(installPath + "eWebReportsManifest.txt"))
            {
                int folderEnd = line.LastIndexOf('\\');
                if (line.StartsWith(application + @"\") && folderEnd > application.Length)
                {
                    Directory.CreateDirectory(installPath + line.Substring(application.Length + 1, folderEnd - application.Length - 1));
                }
            }
        }

        /// <summary>
        /// HKLM\SOFTWARE\Lanvalin\&lt;serviceName&gt; with the service's DisplayName and InstallPath.
        /// </summary>
        public static void AddRegistryKey(string serviceName, string displayName, string installPath)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LANVALIN_KEY + serviceName))
            {
                key.SetValue("DisplayName", displayName);
                key.SetValue("InstallPath", installPath);
            }
        }

        /// <summary>
        /// Copies this program into the install folder under its own name, where Program's
        /// /uninstallscheduler looks for it, and lists the service in Add/Remove Programs with
        /// that copy as its uninstaller.
        /// </summary>
        public static void EntryToAddRemovePrograms(string serviceName, string installPath, string displayName)
        {
            Assembly launcher = Assembly.GetExecutingAssembly();
            string appFileName = launcher.GetName().Name + ".exe";
            File.Copy(launcher.Location, installPath + appFileName, true);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UNINSTALL_KEY + serviceName))
            {
                key.SetValue("DisplayName", displayName);
                key.SetValue("UninstallString", "\"" + installPath + appFileName + "\" /uninstallscheduler " + serviceName);
            }
        }

        /// <summary>
        /// The service's folder, as Program finds it: its ImagePath without the program's name
        /// and the quotes.
        /// </summary>
        public static string GetServiceFolder(string serviceName, string exeFileName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
            {
                return key.GetValue("ImagePath").ToString().Replace(exeFileName, "").Trim('"');
            }
        }

        /// <summary>
        /// Stops the service and waits until it reports Stop, deletes it and its folder, and
        /// removes its HKLM\SOFTWARE\Lanvalin key and its Add/Remove Programs entry.
        /// </summary>
        public static void RemoveService(string serviceName, string installPath)
        {
            WindowsServiceInstaller.StopService(serviceName);
            for (int i = 0; WindowsServiceInstaller.GetServiceStatus(serviceName) != ServiceState.Stop; i++)
            {
                if (i == 120)
                {
                    throw new Exception("Unable to stop the service " + serviceName + " at this time.");
                }
                Thread.Sleep(1000);
            }
            WindowsServiceInstaller.Uninstall(serviceName);
            Directory.Delete(installPath, true);
            Registry.LocalMachine.DeleteSubKeyTree(LANVALIN_KEY + serviceName, false);
            Registry.LocalMachine.DeleteSubKeyTree(UNINSTALL_KEY + serviceName, false);
        }
    }
}
