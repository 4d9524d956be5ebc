using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Norrano.Processor;
using Xunit;

namespace Norrano.Tests.EtSetupIcc
{
    public class EtSetupIccTests : IDisposable
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(ProcessorInterpretor).Assembly.Location);
        readonly string board = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(board);
            foreach (string folder in new[] { "IccService10", "IccService11" })
            {
                if (Directory.Exists(Path.Combine(Bin, folder)))
                {
                    Directory.Delete(Path.Combine(Bin, folder), true);
                }
            }
        }

        static string BoardFile([CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), "..", "..", "..", "stubs", "board.ini");
        }

        // The ICC installer, which is not in this repository: a script that leaves a mark when started.
        static void Installer(string folder)
        {
            string path = Path.Combine(Bin, folder, "SetupICCS.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "#!/bin/sh\ntouch \"$(dirname \"$0\")/SetupICCS.started\"\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        static bool Started(string folder)
        {
            string mark = Path.Combine(Bin, folder, "SetupICCS.started");
            for (int i = 0; i < 30 && !File.Exists(mark); i++)
            {
                Thread.Sleep(100);
            }
            return File.Exists(mark);
        }

        // The stand-in board with another LPC bridge (PCI 0:31.0 vendor/device).
        void RunOnChipset(uint lpcId)
        {
            File.WriteAllText(board, File.ReadAllText(BoardFile()).Replace("0x00 = 0xA3058086", "0x00 = 0x" + lpcId.ToString("X8")));
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "etSetupICC.exe") + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetTempPath()
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["NORRANO_BOARD"] = board;
            using (Process program = Process.Start(start))
            {
                Assert.True(program.WaitForExit(30000));
            }
        }

        [Fact]
        public void OnAnX299ChipsetItStartsTheIccService11Installer()
        {
            Installer("IccService10");
            Installer("IccService11");
            RunOnChipset(0xA2D28086);
            Assert.True(Started("IccService11"));
            Assert.False(File.Exists(Path.Combine(Bin, "IccService10", "SetupICCS.started")));
        }

        [Fact]
        public void OnAChipsetOutsideItsListItStartsNothing()
        {
            // Z390: defined beside the others but not in the list (the code name, read through WMI, is
            // unknown under Mono).
            Installer("IccService11");
            RunOnChipset(0xA3058086);
            Assert.False(Started("IccService11"));
        }
    }
}
