using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace CompleteSetup
{
    public enum OperationalResult
    {
        Success,
        Failure
    }

    public enum ServiceState
    {
        NotFound,
        Unknown,
        Stop,
        Starting,
        Run
    }

    /// <summary>
    /// Installs and controls Windows services through Windows' sc.exe.
    /// </summary>
    public static class WindowsServiceInstaller
    {
        private const int ERROR_SERVICE_DOES_NOT_EXIST = 1060;

        /// <summary>
        /// Maps sc's STATE 1 to Stop, 2 to Starting and 4 to Run; a service that sc doesn't know
        /// is NotFound, anything else Unknown. sc's error 1060 is read from its message: as an
        /// exit code it is cut to its low byte where exit codes are 8 bits wide.
        /// </summary>
        public static ServiceState GetServiceStatus(string serviceName)
        {
            string output = RunSc("query \"" + serviceName + "\"");
            if (output.Contains("FAILED " + ERROR_SERVICE_DOES_NOT_EXIST))
            {
                return ServiceState.NotFound;
            }
            switch (Regex.Match(output, @"STATE\s*:\s*(\d+)").Groups[1].Value)
            {
                case "1":
                    return ServiceState.Stop;
                case "2":
                    return ServiceState.Starting;
                case "4":
                    return ServiceState.Run;
                default:
                    return ServiceState.Unknown;
            }
        }

        public static void StopService(string serviceName)
        {
            RunSc("stop \"" + serviceName + "\"");
        }

        public static void StartService(string serviceName)
        {
            RunSc("start \"" + serviceName + "\"");
        }

        /// <summary>
        /// Creates the service, started automatically with Windows. The program's path is quoted
        /// in its ImagePath.
        /// </summary>
        public static void Install(string serviceName, string displayName, string exePath)
        {
            RunSc("create \"" + serviceName + "\" binPath= \"\\\"" + exePath + "\\\"\" DisplayName= \"" + displayName + "\" start= auto");
        }

        public static void UpdateServicePath(string serviceName, string exePath)
        {
            RunSc("config \"" + serviceName + "\" binPath= \"\\\"" + exePath + "\\\"\"");
        }

        /// <summary>
        /// Deletes the service; sc's message is thrown when it can't.
        /// </summary>
        public static void Uninstall(string serviceName)
        {
            string output = RunSc("delete \"" + serviceName + "\"");
            if (!output.Contains("SUCCESS"))
            {
                throw new Exception(output.Trim());
            }
        }

        /// <summary>
        /// Runs sc.exe and returns what it printed.
        /// </summary>
        private static string RunSc(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("sc.exe", arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.CreateNoWindow = true;
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
