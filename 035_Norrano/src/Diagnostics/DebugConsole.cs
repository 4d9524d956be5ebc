/*
 * Sends diagnostic text either to WindowsEventLog or to the console, and formats load-time
 * messages. Every WriteLine overload funnels into the three-argument one with the event-log flag
 * set to true, so text reaches the console only when a caller passes false explicitly.
 */
using System;
using System.Diagnostics;

namespace Norrano.Diagnostics
{
    //START DebugConsole
    public static class DebugConsole
    {

        public static void WriteLine(string debugText)
        {
            WriteLine( debugText, EventLogEntryType.Information, true );
        }

        public static void WriteLine(string debugText, EventLogEntryType logEntryType)
        {
            WriteLine(debugText, logEntryType, true);
        }

        public static void WriteLine(Exception ex, EventLogEntryType logEntryType)
        {
            // ex must not be null, because ex.ToString() would then throw NullReferenceException;
            // the text it gives includes the exception type, message and stack trace.
            WriteLine(ex.ToString(), logEntryType, true);
        }

        public static void WriteLine(string debugText, EventLogEntryType logEntryType, bool bWindowsEventLog)
        {
            if(bWindowsEventLog)
            {
                // A new WindowsEventLog is built on every call, so nothing is kept between writes.
                WindowsEventLog eventLog                                    = new WindowsEventLog();
                eventLog.Write(debugText, logEntryType);
            }

            else
            {
                Console.WriteLine(String.Format("[{0}] {1}", logEntryType.ToString(), debugText));
            }


        }

    }
    // END DebugConsole

    //START DebugTickCount
    public static class DebugTickCount
    {
        public static void Write(string objectName, double totalMilliseconds)
        {
            Console.WriteLine(string.Format("Time to load {0}: {1}ms", objectName, totalMilliseconds));
            return;
        }

        public static string ToString(string objectName, double totalMilliseconds)
        {
            return string.Format("Time to load {0}: {1}ms", objectName, totalMilliseconds);
        }
    }
    //END DebugTickCount
}
