using System;
using System.Diagnostics;
using System.IO;

namespace Norrano.SystemManagement
{
    /// <summary>
    /// Starts one executable and finds or ends the running processes that carry its name
    /// (the file name without extension).
    /// </summary>
    public class AppProcess
    {
        public string FilePath { get; set; }

        public string Arguments { get; set; }

        public bool Exists
        {
            get { return !string.IsNullOrEmpty(FilePath) && File.Exists(FilePath); }
        }

        public string ProcessName
        {
            get { return Path.GetFileNameWithoutExtension(FilePath ?? string.Empty); }
        }

        public AppProcess()
        {
            FilePath = string.Empty;
            Arguments = string.Empty;
        }

        public AppProcess(string filePath) : this()
        {
            Initialize(filePath);
        }

        public void Initialize(string filePath)
        {
            FilePath = filePath ?? string.Empty;
        }

        public bool Start()
        {
            return Start(false);
        }

        public bool Start(bool bHideWindow)
        {
            return Start(bHideWindow, true, 0);
        }

        /// <summary>
        /// Starts the executable; unless asynchronous, waits up to timeoutMilliseconds and returns
        /// whether it ended in that time.
        /// </summary>
        public bool Start(bool bHideWindow, bool bAsynchronous, int timeoutMilliseconds)
        {
            if (!Exists)
            {
                return false;
            }

            ProcessStartInfo startInfo = new ProcessStartInfo(FilePath, Arguments ?? string.Empty);
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (bHideWindow)
            {
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }

            using (Process process = Process.Start(startInfo))
            {
                if (process == null)
                {
                    return false;
                }

                if (bAsynchronous)
                {
                    return true;
                }

                return process.WaitForExit(timeoutMilliseconds);
            }
        }

        public bool IsProcessExist()
        {
            return IsProcessExist(ProcessName);
        }

        public void Kill()
        {
            Kill(ProcessName);
        }

        public static bool IsProcessExist(string processName)
        {
            if (string.IsNullOrWhiteSpace(processName))
            {
                return false;
            }

            Process[] processes = Process.GetProcessesByName(processName);
            foreach (Process process in processes)
            {
                process.Dispose();
            }

            return processes.Length > 0;
        }

        public static void Kill(string processName)
        {
            if (string.IsNullOrWhiteSpace(processName))
            {
                return;
            }

            foreach (Process process in Process.GetProcessesByName(processName))
            {
                using (process)
                {
                    try
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                    catch (InvalidOperationException)
                    {
                        // The process ended before it could be killed.
                    }
                }
            }
        }
    }
}
