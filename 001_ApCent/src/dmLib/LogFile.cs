using System;
using System.IO;

namespace dmLib
{
    /// <summary>
    /// Appends time-stamped lines to the program's log file (mLogFile). Writing never throws: a
    /// log that can't be written is skipped.
    /// </summary>
    public class LogFile
    {
        private readonly object sync = new object();

        public LogFile(string name)
        {
            mLogFile = Path.Combine(Path.GetTempPath(), name + ".log");
        }

        public string mLogFile { get; set; }

        public void wrLog(string msg)
        {
            wrLog(msg, false);
        }

        /// <summary>bDebug also echoes the line to the debug output.</summary>
        public void wrLog(string msg, bool bDebug)
        {
            string line = string.Format("[{0:yyyy/MM/dd HH:mm:ss}] {1}", DateTime.Now, msg);
            if (bDebug)
            {
                System.Diagnostics.Debug.WriteLine(line);
            }
            lock (sync)
            {
                try
                {
                    File.AppendAllText(mLogFile, line + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
