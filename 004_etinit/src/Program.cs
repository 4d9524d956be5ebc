/*
 * Startup launcher that works from the executable's folder, picks at most one overclocking helper
 * to start, then separately starts the hotkey daemon if its preferences enable it. A set
 * voltage-reset flag in the processor setting record takes priority and leads to AutoTune.exe;
 * otherwise etocfile.exe starts only if the app preferences ask for it to run after reboot. Each
 * stage has its own try block, so an exception in the first is printed and the hotkey stage still
 * runs. Stopwatches time each stage and the whole run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Norrano.SystemManagement;
using Norrano.VeldeNo.Common.Preferences;
using Norrano.StressTest.SettingRecords;

namespace etinit
{
    class Program
    {
        static void Main(string[] args)
        {
            Stopwatch mainStopwatch;
            Stopwatch appStopwatch;
            WorkingDirectory dir = null;
            string exePath = string.Empty;
            ProfileHotkeyPreferences hotkeyPref = null;
            ProcessorSettingRecord procSettingRecord = null;
            bool isRunEzOC = false;
            uint currRatio = 0;

            mainStopwatch = Stopwatch.StartNew();
            dir = new WorkingDirectory(false);
            // The helper executables below are located through dir.ExeDirectory.
            dir.Change2ExeDirectory();

            // Only the first argument is checked, case-insensitively, so "-DEBUG" also pauses; the
            // pause lasts until a console line is read, before any process is started.
            if ((args.Count() > 0) && (string.Compare("-debug", args[0], ignoreCase: true) == 0))
            {
                Console.WriteLine("debug, wait for space key");
                Console.ReadLine();
            }

            Console.WriteLine("overclock by profile ...");
            appStopwatch = Stopwatch.StartNew();
            try
            {
                procSettingRecord = new ProcessorSettingRecord();

                if (procSettingRecord.IsEnableVoltageResetFlag())
                {
                    procSettingRecord.ReadRatio(out currRatio);
                    // When the flag is set, a ratio of 8 or below is reset first, while 9 or above
                    // is left alone; AutoTune.exe starts in both cases.
                    if (currRatio <= 8u)
                    {
                        procSettingRecord.Reset();
                    }
                    isRunEzOC = true;
                }

                if (!isRunEzOC)
                {
                    if (new AppPreferences().IsOverclockConfigAlwaysRunAfterReboot())
                    {
                        Console.WriteLine("  run etocfile.exe");
                        AppProcess etocfileProcess = new AppProcess();
                        // Path.Combine given a one-element array returns that element unchanged,
                        // so only the inner Combine builds the path.
                        exePath = System.IO.Path.Combine(new[] { System.IO.Path.Combine(dir.ExeDirectory, "etocfile.exe") });
                        etocfileProcess.Initialize(exePath);
                        etocfileProcess.Start();
                    }
                    else
                    {
                        Console.WriteLine("  no overclock by oc profile");
                    }
                }
                else
                {
                    Console.WriteLine("  run AutoTune.exe");
                    AppProcess autoTuneProcess = new AppProcess();
                    exePath = System.IO.Path.Combine(new[] { System.IO.Path.Combine(dir.ExeDirectory, "AutoTune.exe") });
                    autoTuneProcess.Initialize(exePath);
                    autoTuneProcess.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                appStopwatch.Stop();
                Console.WriteLine($"  Time: {appStopwatch.Elapsed.TotalMilliseconds}ms");
            }

            Console.WriteLine($"Run VeldeNoHotkeyd.exe ...");
            // Restart zeroes the elapsed time, so this stage's timing excludes the overclock
            // stage.
            appStopwatch.Restart();
            try
            {
                // hotkeyPref is assigned nowhere else, so this branch always runs and builds fresh
                // preferences.
                if (hotkeyPref == null)
                {
                    hotkeyPref = new ProfileHotkeyPreferences();
                }
                if (hotkeyPref.IsEnable())
                {
                    AppProcess hotkeyProcess = new AppProcess();
                    exePath = System.IO.Path.Combine(new[] { System.IO.Path.Combine(dir.ExeDirectory, "VeldeNoHotkeyd.exe") });
                    hotkeyProcess.Initialize(exePath);
                    hotkeyProcess.Start();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                appStopwatch.Stop();
                Console.WriteLine($"  Time: {appStopwatch.Elapsed.TotalMilliseconds}ms");
            }

            // The total includes any time spent waiting in the debug pause.
            mainStopwatch.Stop();
            Console.WriteLine($"Main Time: {mainStopwatch.Elapsed.TotalMilliseconds}ms");
        }
    }
}
