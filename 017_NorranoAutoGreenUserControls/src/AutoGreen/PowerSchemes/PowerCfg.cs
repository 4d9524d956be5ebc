using System;
using System.Diagnostics;
using System.IO;

namespace Norrano.AutoGreen.PowerSchemes
{
    /// <summary>
    /// Settings of the active Windows power scheme, through powercfg.exe.
    /// </summary>
    public class PowerCfg
    {
        private const string STR_POWERCFG_EXE = "powercfg.exe";

        /// <summary>
        /// Whether waking from sleep asks for the password (CONSOLELOCK), on AC and on battery.
        /// Throws when powercfg fails.
        /// </summary>
        public void EnableRequirePasswordOnWakeup(bool bEnable)
        {
            int value = bEnable ? 1 : 0;
            RunPowerCfg(string.Format("/SETACVALUEINDEX SCHEME_CURRENT SUB_NONE CONSOLELOCK {0}", value));
            RunPowerCfg(string.Format("/SETDCVALUEINDEX SCHEME_CURRENT SUB_NONE CONSOLELOCK {0}", value));
            RunPowerCfg("/SETACTIVE SCHEME_CURRENT");
        }

        private static void RunPowerCfg(string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(Environment.SystemDirectory, STR_POWERCFG_EXE), arguments);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;

            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(string.Format("powercfg {0} failed ({1}).", arguments, process.ExitCode));
                }
            }
        }
    }
}
