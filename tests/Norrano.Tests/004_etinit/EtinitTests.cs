using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Norrano.StressTest.SettingRecords;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.Etinit
{
    [Collection("VeldeNo machine state")]
    public class EtinitTests : IDisposable
    {
        const string VeldeNoKey = @"SOFTWARE\Norrano\VeldeNo";
        static readonly string Bin = Path.GetDirectoryName(typeof(ProcessorSettingRecord).Assembly.Location);
        readonly RegistryKeyHandle registry = new RegistryKeyHandle();

        public EtinitTests()
        {
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
        }

        void Cleanup()
        {
            // Switched off rather than deleted: Mono keeps a handle of each key it opened, and one under a
            // deleted key would lose the next write.
            Enable(VeldeNoKey, "EnableOverclockConfig", 0);
            Enable(VeldeNoKey + @"\HotkeySetting", "Enable", 0);
            if (Directory.Exists(Path.Combine(Bin, "AutoTune")))
            {
                Directory.Delete(Path.Combine(Bin, "AutoTune"), true);
            }
            foreach (string name in new[] { "etocfile", "VeldeNoHotkeyd" })
            {
                File.Delete(Path.Combine(Bin, name + ".exe"));
                File.Delete(Path.Combine(Bin, name + ".started"));
            }
        }

        // A program of the suite that is not in this repository: a script that leaves a mark when started.
        static void Program(string name)
        {
            string path = Path.Combine(Bin, name + ".exe");
            File.WriteAllText(path, "#!/bin/sh\ntouch \"$(dirname \"$0\")/" + name + ".started\"\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        void Enable(string subkey, string name, uint value = 1)
        {
            registry.WriteDwordValue(RegistryHive.LocalMachine, subkey, name, value);
            // Mono keeps registry writes in memory for a few seconds; the program reads the files.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subkey))
            {
                key.Flush();
            }
        }

        static bool Started(string name)
        {
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(Bin, name + ".started")); i++)
            {
                Thread.Sleep(100);
            }
            return File.Exists(Path.Combine(Bin, name + ".started"));
        }

        static string RunEtinit()
        {

            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "etinit.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetTempPath()
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables.Remove("DISPLAY"); // AutoTune.exe, if started, opens no window
            using (Process etinit = Process.Start(start))
            {
                string output = etinit.StandardOutput.ReadToEnd();
                Assert.True(etinit.WaitForExit(30000));
                return output;
            }
        }

        [Fact]
        public void WithTheVoltageResetFlagItResetsARatioOfEightOrLessAndStartsAutoTune()
        {
            ProcessorSettingRecord record = new ProcessorSettingRecord();
            record.EnableVoltageResetFlag(true);
            record.EnableRunFlag(true);

            string output = RunEtinit();
            Assert.Contains("run AutoTune.exe", output);
            Assert.False(record.IsEnableRunFlag());

            // A ratio above 8 is left as it is.
            record.EnableRunFlag(true);
            File.WriteAllText(Path.Combine(Bin, "AutoTune", "ProcessorOverclockConfiguration.xml"),
                "<ProcessorOverclockConfiguration><BaseClock>100</BaseClock><CoreRatio><unsignedInt>45</unsignedInt></CoreRatio><VCore>1.2</VCore></ProcessorOverclockConfiguration>");
            record.ReadRatio(out uint ratio);
            Assert.Equal(45u, ratio);
            Assert.Contains("run AutoTune.exe", RunEtinit());
            Assert.True(record.IsEnableRunFlag());
        }

        [Fact]
        public void WithoutTheFlagTheOverclockConfigRunsAfterRebootOnlyWhenEnabled()
        {
            Program("etocfile");
            Assert.Contains("no overclock by oc profile", RunEtinit());
            Assert.False(File.Exists(Path.Combine(Bin, "etocfile.started")));

            Enable(VeldeNoKey, "EnableOverclockConfig");
            Assert.Contains("run etocfile.exe", RunEtinit());
            Assert.True(Started("etocfile"));
        }

        [Fact]
        public void TheHotkeyDaemonStartsWhenHotkeysAreEnabled()
        {
            Program("VeldeNoHotkeyd");
            RunEtinit();
            Assert.False(Started("VeldeNoHotkeyd"));

            Enable(VeldeNoKey + @"\HotkeySetting", "Enable");
            RunEtinit();
            Assert.True(Started("VeldeNoHotkeyd"));
        }
    }
}
