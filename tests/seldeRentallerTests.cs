/*
 * Checks seldeRentaller's install and uninstall jobs directly against this machine's Run key, then
 * runs the whole InstallUtil host as a child process to check the launch of caltaVel. Each test
 * sets up the Run values it reads before acting.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;
namespace seldeRen.Tests
{
    /// <summary>
    /// The jobs of seldeRentaller, driven as the host drives them, on this machine's registry.
    /// </summary>
    public class seldeRentallerTests
    {
        // Every Windows machine has the Run key; Mono's registry starts without it.
        static RegistryKey Run()
        {
            return Registry.LocalMachine.CreateSubKey(@"software\microsoft\windows\currentversion\run");
        }

        static seldeRentaller Installer(string logicDir, string checkboxA2)
        {
            // The two parameters match the /LogicDir and /CHECKBOXA2 switches that the host copies
            // into Context.Parameters.
            seldeRentaller installer = new seldeRentaller { Context = new InstallContext() };
            installer.Context.Parameters["LogicDir"] = logicDir;
            installer.Context.Parameters["CHECKBOXA2"] = checkboxA2;
            return installer;
        }

        [Fact]
        public void InstallWritesRunValueOnlyWhenChecked()
        {
            // Passing false lets the delete pass when the value is absent, so the test starts
            // clean whatever ran before.
            Run().DeleteValue("caltaVel", false);
            Installer(@"C:\Tools\", "0").Install(new Hashtable());
            Assert.Null(Run().GetValue("caltaVel"));
            Installer(@"C:\Tools\", "1").Install(new Hashtable());
            // The value is LogicDir followed by the file name: C:\Tools\ plus caltaVel.exe.
            Assert.Equal(@"C:\Tools\caltaVel.exe", Run().GetValue("caltaVel"));
        }

        [Fact]
        public void InstallRefusesChineseFolder()
        {
            Run().DeleteValue("caltaVel", false);
            // The throw must come before any write, as the next line checks.
            Assert.Throws<InstallException>(() => Installer(@"C:\工具\", "1").Install(new Hashtable()));
            Assert.Null(Run().GetValue("caltaVel"));
        }

        [Fact]
        public void UninstallDeletesOnlyCaltaVel()
        {
            Run().SetValue("caltaVel", "x");
            Run().SetValue("other", "y");
            Installer(null, null).Uninstall(new Hashtable());
            Assert.Null(Run().GetValue("caltaVel"));
            Assert.Equal("y", Run().GetValue("other"));
            // A second uninstall, with caltaVel already gone, must not throw.
            Installer(null, null).Uninstall(new Hashtable());
            Run().DeleteValue("other");
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("0", false)]
        public void LaunchStartsCaltaVelOnlyWhenChecked(string checkboxA1, bool started)
        {
            // The assembly path comes last, because the host loads args.Last().
            ProcessStartInfo host = new ProcessStartInfo("mono", "app/InstallUtil.exe /LogicDir=x /CHECKBOXA2=0 /CHECKBOXA1=" + checkboxA1 + @" 'app\seldeRen.dll'")
            {
                WorkingDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            // MONO_IOMAP=all lets Mono resolve the backslash paths.
            host.EnvironmentVariables["MONO_IOMAP"] = "all";
            string output = Process.Start(host).StandardOutput.ReadToEnd();
            Assert.Contains("Installed", output);
            // The InlineData rows expect the output line only when CHECKBOXA1 is "1".
            Assert.Equal(started, output.Contains("caltaVel started"));
        }
    }
}
