#!/usr/bin/env bash
# Stand-in for IIS's own setup (IIS is a host these machines lack): it records IIS as installed
# where IIS's setup does, HKLM\Software\Microsoft\InetStp, value MajorVersion, in Mono's registry.
csharp -e 'Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\InetStp", "MajorVersion", 10);'
