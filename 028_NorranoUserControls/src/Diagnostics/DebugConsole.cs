/*
 * Sends debug text either to the Windows event log, through a new WindowsEventLog created on each
 * call, or to the console with an entry-type prefix. Every overload funnels into the four-argument
 * WriteLine. The shorter overloads always choose the event log, and plain text defaults to
 * Information.
 */
using System;
using System.Windows;
using Norrano.Diagnostics;


namespace Norrano.UserControls.Diagnostics
{
    /// <summary>
    /// WriteLine output APIs
    /// Event Log에 option에 따라 Logging 하거나 Console로 출력한다
    /// </summary>
    public static class DebugConsole
    {
        public static void WriteLine(string debugText)
        {
            WriteLine(debugText, System.Diagnostics.EventLogEntryType.Information, true);
        }

        static public void WriteLine(string debugText, System.Diagnostics.EventLogEntryType logEntryType)
        {
            WriteLine(debugText, logEntryType, true);
        }

        static public void WriteLine(Exception ex, System.Diagnostics.EventLogEntryType logEntryType)
        {
            string errMsg = ex.ToString();
            WriteLine(errMsg, logEntryType, true);
        }
        static public void WriteLine(string debugText, System.Diagnostics.EventLogEntryType logEntryType, bool bWindowsEventLog)
        {
            if (bWindowsEventLog == true)
            {
                WindowsEventLog eventLog = new WindowsEventLog();
                eventLog.Write(debugText, logEntryType);
            }
            else
            {
                // The console path prefixes the entry type, so a Warning with "disk full" prints
                // "[Warning] disk full".
                string szText = string.Format("[{0}] {1}", logEntryType.ToString(), debugText);
                Console.WriteLine(szText);
            }
        }

    }
}
