/*
 * Runs the driver installer as a separate Mono process and checks that it writes nothing to
 * standard error, exits with code 0 and installs both drivers in order, each with the same silent
 * arguments.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace Tests
{
    public class SpinDriverInstallTests
    {
        [Fact]
        public void InstallsTheNorrimexDriverThenTheSpinTouchDriver()
        {
            // The executable is looked up in the test assembly's output directory.
            var start = new ProcessStartInfo("mono", "SpinDriverInstall.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var install = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe buffer
                // cannot block the child process while the test waits on it.
                string output = install.StandardOutput.ReadToEnd();
                install.WaitForExit();
                Assert.Equal("", install.StandardError.ReadToEnd());
                Assert.Equal(0, install.ExitCode);
                // The output is compared exactly, including the order of the two drivers and "\n"
                // line endings.
                Assert.Equal("NORRIMEX driver: installing, arguments: /SW /SE\nNORRIMEX driver: installed\n"
                    + "SpinTouch driver: installing, arguments: /SW /SE\nSpinTouch driver: installed\n", output);
            }
        }
    }
}
