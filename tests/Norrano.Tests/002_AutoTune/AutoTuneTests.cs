using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Norrano.StressTest.SettingRecords;
using Xunit;

namespace Norrano.Tests.AutoTune
{
    [Collection("VeldeNo machine state")]
    public class AutoTuneTests
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(ProcessorSettingRecord).Assembly.Location);

        static string DataDir([CallerFilePath] string source = "")
        {
            return Path.GetDirectoryName(source);
        }

        static Process Start(string file, string arguments, Action<ProcessStartInfo> setup)
        {
            ProcessStartInfo start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            setup(start);
            return Process.Start(start);
        }

        [Fact]
        public void TheWindowOpensAndRunsTheStressTestWhoseOverheatResetsTheRecord()
        {
            ProcessorSettingRecord record = new ProcessorSettingRecord();
            record.EnableVoltageResetFlag(true);
            record.EnableRunFlag(true);

            // An X server of its own (it writes the display number it took), and AutoTune on a board
            // whose processor runs at 95 C.
            using (Process x = Start("Xvfb", "-displayfd 1 -nolisten tcp", s => { }))
            {
                string display = ":" + x.StandardOutput.ReadLine();
                try
                {
                    // Mono 6.8 sometimes ends the whole runtime (an assertion on ThreadAbortException) when
                    // the overheat aborts worker threads that are still starting; such a run is started
                    // again, twice at most.
                    for (int attempt = 0; ; attempt++)
                    {
                        using (Process autoTune = Start("mono", "\"" + Path.Combine(Bin, "AutoTune.exe") + "\"", s =>
                        {
                            s.EnvironmentVariables["DISPLAY"] = display;
                            s.EnvironmentVariables["MONO_IOMAP"] = "all";
                            s.EnvironmentVariables["NORRANO_BOARD"] = Path.Combine(DataDir(), "hot-board.ini");
                        }))
                        {
                            try
                            {
                                for (int i = 0; i < 300 && record.IsEnableRunFlag() && !autoTune.HasExited; i++)
                                {
                                    Thread.Sleep(100);
                                }

                                if (autoTune.HasExited && attempt < 2)
                                {
                                    continue;
                                }

                                Assert.False(autoTune.HasExited);
                                // Reset clears the run flag, then writes the ratio: let it finish.
                                Thread.Sleep(1000);
                                Assert.False(record.IsEnableRunFlag());
                                Assert.True(record.IsEnableVoltageResetFlag());
                                return;
                            }
                            finally
                            {
                                if (!autoTune.HasExited)
                                {
                                    autoTune.Kill();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    x.Kill();
                    Directory.Delete(Path.Combine(Bin, "AutoTune"), true);
                }
            }
        }
    }
}
