using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace RunApps.Tests
{
    // Runs the built RunApps.exe under Mono as its users do, with launch commands stored
    // in the current user's registry under a key of the tests' own.
    public class LauncherTests : IDisposable
    {
        const string sRoot = @"SOFTWARE\SELVILINApplicationManager\";
        string sKey = "RunAppsTests" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(sRoot + sKey, false);
        }

        void Store(string sPos, string sLaunchPath, string sLaunchParms)
        {
            // Closing the key writes it out, so the launcher's own process sees it.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(sRoot + sKey + @"\Items\" + sPos))
            {
                key.SetValue("LaunchPath", sLaunchPath);
                key.SetValue("LaunchParms", sLaunchParms);
            }
        }

        // Runs the launcher with a command line, and returns what it and the program it
        // started wrote: the started program inherits standard output, so this reads to its end.
        static string Run(string sArguments)
        {
            string sExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RunApps.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + sExe + "\" " + sArguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                string sOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return sOutput;
            }
        }

        [Fact]
        public void StoredCommandStartsWithItsParameters()
        {
            Store("1", "/bin/echo", "one two  three");
            Store("2", "/bin/echo", "second");
            Assert.Equal("one two three\n", Run("-pos=1 -key=" + sKey));
            Assert.Equal("second\n", Run("-pos=2 -key=" + sKey));
        }

        [Fact]
        public void CommandThatCannotStartOpensManager()
        {
            Store("1", "/no/such/program", "");
            Assert.Equal("-pos=1\n-pw=32\n-ph=32\n-dg=0\n-key=" + sKey + "\n", Run("-pos=1 -key=" + sKey));
        }

        [Fact]
        public void NoStoredCommandStartsManagerWithDefaults()
        {
            string sPos = Guid.NewGuid().ToString("N");
            Assert.Equal("-pos=" + sPos + "\n-pw=32\n-ph=32\n-dg=0\n-key=Today\n", Run("-pos=" + sPos));
        }

        [Fact]
        public void ManagerGetsLastDuplicateWithoutUnknownsAndKeyIntact()
        {
            // The key holds a space, double quotes and a trailing backslash.
            string sOutput = Run(@"-pos=1 -pos=" + sKey + @" -pw=10 -unknown -dg=4 ""-key=My \""odd\"" c:\dir\\""");
            Assert.Equal("-pos=" + sKey + "\n-pw=10\n-ph=32\n-dg=4\n-key=My \"odd\" c:\\dir\\\n", sOutput);
        }
    }
}
