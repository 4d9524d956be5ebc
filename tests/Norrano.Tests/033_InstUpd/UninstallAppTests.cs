using System;
using System.IO;
using InstUpd;
using Microsoft.Win32;
using Xunit;

namespace Norrano.Tests.InstUpd
{
    /// <summary>These tests write HKLM uninstall records and change the current directory: run alone.</summary>
    [CollectionDefinition("InstUpd process state", DisableParallelization = true)]
    public class InstUpdProcessState { }

    [Collection("InstUpd process state")]
    public class UninstallAppTests
    {
        private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        private static RegistryKey Hklm32()
        {
            return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        }

        /// <summary>An uninstaller that writes the arguments it was given to args.txt beside it.</summary>
        private static string WriteUninstaller(string dir)
        {
            string script = Path.Combine(dir, "setup.sh");
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            return script;
        }

        [Theory]
        [InlineData(" /M{0} /l0x0409", "/M{0} /l0x0409 /uninst")]                    // IS 11: original arguments + /uninst
        [InlineData(" -runfromtemp -l0x0409 -removeonly", "-s -f1{1}/setup.iss")] // IS 2011: -s -f1"<cwd>\\setup.iss" only
        public void Uninstall_runs_the_recorded_uninstaller_silently(string uninstallArgs, string expectedArgs)
        {
            string guid = Guid.NewGuid().ToString("B");
            string dir = Path.Combine(Path.GetTempPath(), "instupd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string oldDir = Directory.GetCurrentDirectory();
            string script = WriteUninstaller(dir);
            using (RegistryKey rec = Hklm32().CreateSubKey(Uninstall + "\\" + guid))
            {
                rec.SetValue("DisplayName", "Test product");
                rec.SetValue("InstallLocation", dir);
                rec.SetValue("UninstallString", script + string.Format(uninstallArgs, guid));
            }
            try
            {
                Directory.SetCurrentDirectory(dir);
                UninstallApp app = new UninstallApp(new AppInfo { ProgramGuid = guid, UpgradeIss = "setup.iss" });
                Assert.True(app.IsInstalled());
                app.Uninstall();
                Assert.Equal(string.Format(expectedArgs, guid, Directory.GetCurrentDirectory()),
                             File.ReadAllText(Path.Combine(dir, "args.txt")).Trim());
            }
            finally
            {
                Directory.SetCurrentDirectory(oldDir);
                // Written out first: Mono deletes the key's folder, which it may not have written yet.
                Hklm32().OpenSubKey(Uninstall + "\\" + guid).Flush();
                Hklm32().DeleteSubKeyTree(Uninstall + "\\" + guid);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Uninstall_without_a_display_name_only_removes_the_leftover_InstallShield_record()
        {
            string guid = Guid.NewGuid().ToString("B");
            string dir = Path.Combine(Path.GetTempPath(), "instupd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string script = WriteUninstaller(dir);
            using (RegistryKey rec = Hklm32().CreateSubKey(Uninstall + "\\InstallShield_" + guid))
            {
                rec.SetValue("InstallLocation", dir);
                rec.SetValue("UninstallString", script + " /M" + guid);
            }
            try
            {
                UninstallApp app = new UninstallApp(new AppInfo { ProgramGuid = guid });
                Assert.True(app.IsInstalled());
                app.Uninstall();
                Assert.Null(Hklm32().OpenSubKey(Uninstall + "\\InstallShield_" + guid));
                Assert.False(File.Exists(Path.Combine(dir, "args.txt")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void A_product_without_a_record_is_not_installed_and_nothing_runs()
        {
            UninstallApp app = new UninstallApp(new AppInfo { ProgramGuid = Guid.NewGuid().ToString() });
            Assert.False(app.IsInstalled());
            app.Uninstall();
            Assert.Throws<ArgumentException>(() => new UninstallApp(null).IsInstalled());
        }
    }
}
