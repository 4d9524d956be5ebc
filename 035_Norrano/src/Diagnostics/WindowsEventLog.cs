using System.Diagnostics;

namespace Norrano.Diagnostics
{
    /// <summary>
    /// 이벤트로그에 로그 메시지 출력
    /// </summary>
    public class WindowsEventLog
    {
        public string SourceName { get; private set; }
        public string LogName { get; private set; }

        /// <summary>
        /// 생성자
        /// 프로세스 이름을 Source 이름으로  사용, "Application"를 Log 이름으로 사용
        /// </summary>
        public WindowsEventLog()
        {
            // The source is the main module's file name without extension, e.g. "Viewer.exe" gives
            // "Viewer".
            string sourceName = System.IO.Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.ModuleName);
            string logName = "Application";
            InitObjects(sourceName, logName);
        }

        /// <summary>
        /// 생성자
        /// "Application"을 Log 이름으로 사용
        /// </summary>
        /// <param name="sourceName">Source 이름</param>
        public WindowsEventLog(string sourceName)
        {
            string logName = "Application";
            InitObjects(sourceName, logName);
        }

        /// <summary>
        /// 생성자
        /// 지정한 Source 이름과 Log 이름을 사용
        /// </summary>
        /// <param name="sourceName">Source 이름</param>
        /// <param name="logName">Log 이름</param>
        public WindowsEventLog(string sourceName, string logName)
        {
            InitObjects(sourceName, logName);
        }

        /// <summary>
        /// Registering a source needs administrative rights. It happens once per machine, and later
        /// instances reuse the existing source.
        /// </summary>
        private void InitObjects(string sourceName, string logName)
        {
            SourceName = sourceName;
            LogName = logName;

            // If the source already exists under another log, LogName is not applied and entries
            // go to that other log.
            if (!EventLog.SourceExists(SourceName))
            {
                EventLog.CreateEventSource(SourceName, LogName);
            }
        }
        /// <summary>
        /// Uses the Information entry type. Entries land in the log that SourceName is registered
        /// under.
        /// </summary>
        public void Write(string message)
        {
            using (EventLog eventLog = new EventLog())
            {
                eventLog.Source = SourceName;
                eventLog.EnableRaisingEvents = true;
                eventLog.WriteEntry(message);
            }
        }

        public void Write(string message, EventLogEntryType type)
        {
            using (EventLog eventLog = new EventLog())
            {
                eventLog.Source = SourceName;
                eventLog.EnableRaisingEvents = true;
                eventLog.WriteEntry(message, type);
            }
        }
    }
}
