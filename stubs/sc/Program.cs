// Stand-in for Windows' sc.exe (these machines have no Service Control Manager). It keeps each
// service where Windows keeps it, HKLM\SYSTEM\CurrentControlSet\Services\<name> (ImagePath,
// DisplayName, Start), with its state in the value State, and answers as sc.exe does. It runs
// no service program: start and stop only change the state.
using System;
using Microsoft.Win32;

namespace ServiceControl
{
    static class Program
    {
        private const int Stopped = 1;
        private const int Running = 4;

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: sc.exe create|config|start|stop|query|delete <service name> [option= value ...]");
                return 1;
            }

            string keyPath = @"SYSTEM\CurrentControlSet\Services\" + args[1];
            RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, true);
            string command = args[0].ToLowerInvariant();

            if (command == "create")
            {
                if (key != null)
                {
                    return Fail("CreateService", 1073, "The specified service already exists.");
                }
                key = Registry.LocalMachine.CreateSubKey(keyPath);
                key.SetValue("Start", 3);
                key.SetValue("State", Stopped);
                SetOptions(key, args);
                key.Close();
                Console.WriteLine("[SC] CreateService SUCCESS");
                return 0;
            }
            if (key == null)
            {
                return Fail("OpenService", 1060, "The specified service does not exist as an installed service.");
            }

            int state = (int)key.GetValue("State", Stopped);
            switch (command)
            {
                case "config":
                    SetOptions(key, args);
                    Console.WriteLine("[SC] ChangeServiceConfig SUCCESS");
                    break;
                case "start":
                    if (state == Running)
                    {
                        return Fail("StartService", 1056, "An instance of the service is already running.");
                    }
                    key.SetValue("State", Running);
                    PrintState(args[1], Running);
                    break;
                case "stop":
                    if (state == Stopped)
                    {
                        return Fail("ControlService", 1062, "The service has not been started.");
                    }
                    key.SetValue("State", Stopped);
                    PrintState(args[1], Stopped);
                    break;
                case "query":
                    PrintState(args[1], state);
                    break;
                case "delete":
                    key.Close();
                    // The key is removed at once, even while State is RUNNING. Windows' sc.exe
                    // marks a running service for deletion and removes it only after it stops.
                    Registry.LocalMachine.DeleteSubKeyTree(keyPath);
                    Console.WriteLine("[SC] DeleteService SUCCESS");
                    return 0;
                default:
                    Console.WriteLine("Unknown command: " + args[0]);
                    return 1;
            }
            key.Close();
            return 0;
        }

        /// <summary>
        /// Reads the "option= value" pairs that follow the service name.
        /// </summary>
        private static void SetOptions(RegistryKey key, string[] args)
        {
            for (int i = 2; i + 1 < args.Length; i += 2)
            {
                switch (args[i].ToLowerInvariant())
                {
                    case "binpath=":
                        key.SetValue("ImagePath", args[i + 1]);
                        break;
                    case "displayname=":
                        key.SetValue("DisplayName", args[i + 1]);
                        break;
                    case "start=":
                        key.SetValue("Start", Array.IndexOf(new[] { "boot", "system", "auto", "demand", "disabled" }, args[i + 1].ToLowerInvariant()));
                        break;
                }
            }
        }

        /// <summary>
        /// Prints only the name and the state. Windows' sc.exe query also prints TYPE,
        /// WIN32_EXIT_CODE, CHECKPOINT and other fields.
        /// </summary>
        private static void PrintState(string serviceName, int state)
        {
            Console.WriteLine();
            Console.WriteLine("SERVICE_NAME: " + serviceName);
            Console.WriteLine("        STATE              : " + state + "  " + (state == Running ? "RUNNING" : "STOPPED"));
        }

        private static int Fail(string call, int code, string message)
        {
            Console.WriteLine("[SC] " + call + " FAILED " + code + ":");
            Console.WriteLine();
            Console.WriteLine(message);
            return code;
        }
    }
}
