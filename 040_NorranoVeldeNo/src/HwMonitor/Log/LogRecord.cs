/*
 * Appends one CSV row of monitored hardware values per call to a log file for the current day,
 * spacing rows at least LoggingInterval apart. Log passes the collection to WriteLog. WriteLog
 * skips calls that come too early and moves FileName to today's file when the date changes or the
 * file has gone. If that file has no header, three header rows of sensor types, units and quoted
 * titles are written from the same collection, and then the time and each Value are appended. The
 * header's column order comes from the collection given when the file is created, so later calls
 * must keep items in that order for rows to line up.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Norrano.VeldeNo.HwMonitor.Log
{
    public class LogRecord : LogFile
    {
        #region construction & destruction
        public LogRecord()
        {
            // Day starts at DateTime.MinValue, so the first WriteLog always sees a date change and
            // picks today's file. The directory call finds the folder the base constructor already
            // made.
            this.InitMemberVariables();

            //Create the log subdirectory.
            this.CreateLogDirectory();
        }
        #endregion  //construction & destruction

        #region public properties
        /// <summary>
        /// The full file path to save the log.
        /// </summary>
        public String FileName
        {   
            get;
            protected set;
        }

        /// <summary>
        /// The current date to log.
        /// </summary>
        public DateTime Day
        {
            get;
            protected set;
        }
        /// <summary>
        /// The last date-time of log.
        /// </summary>
        public DateTime LastLoggedTime
        {
            get;
            protected set;
        }
        /// <summary>
        /// Interval of a log operation.
        /// </summary>
        public TimeSpan LoggingInterval
        {
            // WriteLog uses this as the least gap between rows, less half a second of slack.
            // InitMemberVariables sets it to five seconds.
            get;
            set;
        }
        #endregion  //public properties

        #region public methods
        public virtual void Log(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            this.WriteLog(ref pHardwareMonitoredDatas);
        }
        /// <summary>
        /// Check the existence of the current log file.
        /// </summary>
        /// <returns>True : log file is existence;\n False : log file is inexistence.</returns>
        public bool IsFileExist()
        {
            bool isExist = false;

            // Until the first row is written, FileName names the file for DateTime.MinValue, so
            // before then this reports on that file and not on today's.
            if (this.FileName.Length == 0) { return isExist; }

            isExist = File.Exists(FileName);

            return isExist;
        }
        /// <summary>
        /// Delete the current log file.
        /// </summary>
        public void DeleteFile()
        {
            if (this.FileName.Length == 0) { return; }

            if (!File.Exists(this.FileName)) { return; }

            File.Delete(this.FileName);
        }
        #endregion  //public methods


        #region protected methods
        protected void WriteLog(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            // An empty collection writes nothing and leaves LastLoggedTime unchanged, so the next
            // call is not held back by it.
            if (pHardwareMonitoredDatas.Count == 0) { return; }

            DateTime logTime = DateTime.Now;

            //Check sample interval.
            DateTime intervalTime = this.LastLoggedTime + this.LoggingInterval - new TimeSpan(5000000);
            // 5,000,000 ticks is 0.5 s. With the 5 s default and a last row at 10:00:00.000,
            // intervalTime is 10:00:04.500: a call at 10:00:04.600 writes, and one at 10:00:04.400
            // returns without writing.
            if (intervalTime > logTime) { return; }

            //Renew the log file name if the day is not match.
            if ((this.Day != logTime.Date) || !File.Exists(this.FileName))
            {
                // Day holds only the date part, so it changes once per calendar day. The existence
                // check also sends a file deleted during the day through here, so it gets its
                // headers back.
                this.Day = logTime.Date;
                this.FileName = LogFile.RetrieveFileName(this.Day);

                // A file whose first line is not empty is kept and appended to. Otherwise
                // CreateNewLogFile overwrites it with fresh header rows.
                if (!OpenExistingLogFile())
                {
                    CreateNewLogFile(ref pHardwareMonitoredDatas);
                }
            }


            try
            {
                // FileMode.Append creates the file if it is still missing, and FileShare.ReadWrite
                // lets others open it while this row is written.
                using (StreamWriter logWriter = new StreamWriter(new FileStream(this.FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                {
                    // The invariant "G" format keeps the time text the same on every machine
                    // culture, and LogRecordDecoder parses it back with the same format.
                    logWriter.Write(logTime.ToString("G", System.Globalization.CultureInfo.InvariantCulture));
                    logWriter.Write(",");
                    for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                    {
                        // Round-trip "R" formatting keeps enough digits to read back the same
                        // value. The last value ends the row with a line break instead of a comma.
                        logWriter.Write(pHardwareMonitoredDatas[i].Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));

                        if (i < (pHardwareMonitoredDatas.Count - 1))
                        {
                            logWriter.Write(",");
                        }
                        else
                        {
                            logWriter.WriteLine();
                        }
                    }
                }
            }
            finally
            {
                // Set in finally, so a write that throws still counts as the last log time, and
                // the next attempt waits a full interval.
                this.LastLoggedTime = logTime;
            }

            
        }
        #endregion  //protected methods

        #region private methods
        private void InitObjects()
        {
        }
        private void InitMemberVariables()
        {
            this.Day = DateTime.MinValue;
            this.LastLoggedTime = DateTime.MinValue;
            this.LoggingInterval = new TimeSpan(0, 0, 5);
            this.FileName = LogFile.RetrieveFileName(this.Day);
    }

        private bool OpenExistingLogFile()
        {
            bool isOk = false;

            // False, for a missing file or an empty first line, tells WriteLog to write headers.
            // True reuses the existing header without comparing it to the current columns.
            if (!File.Exists(this.FileName)) { return isOk; }

            try
            {
                String headerLine;
                // Open the file to read from.
                using (StreamReader sr = new StreamReader(this.FileName))
                {
                    headerLine = sr.ReadLine();
                } 
                
                if (String.IsNullOrEmpty(headerLine)) { return isOk; }

                isOk = true;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                // A file that exists but cannot be read now is kept and appended to, not rewritten.
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Create a new log file.
        /// </summary>
        /// <param name="pHardwareMonitoredDatas"></param>
        private void CreateNewLogFile(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            if (pHardwareMonitoredDatas.Count == 0) { return; }

            // append: false truncates any existing file, so this runs only when
            // OpenExistingLogFile found no header. Each header row has one cell more than the
            // collection: an empty cell, or "Time", over the timestamp column.
            using (StreamWriter logwriter = new StreamWriter(this.FileName, false, Encoding.UTF8))
            {
                logwriter.Write(",");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    logwriter.Write(pHardwareMonitoredDatas[i].Type.ToString());

                    if (i < (pHardwareMonitoredDatas.Count - 1))
                    {
                        logwriter.Write(",");
                    }
                    else
                    {
                        logwriter.WriteLine();
                    }
                }

                logwriter.Write(",");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    logwriter.Write(pHardwareMonitoredDatas[i].Unit.ToString());

                    if (i < (pHardwareMonitoredDatas.Count - 1))
                    {
                        logwriter.Write(",");
                    }
                    else
                    {
                        logwriter.WriteLine();
                    }
                }

                logwriter.Write("Time,");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    // Titles are wrapped in double quotes, and LogRecordDecoder strips them when
                    // reading them back.
                    logwriter.Write('\"');
                    logwriter.Write(pHardwareMonitoredDatas[i].Title);
                    logwriter.Write('\"');

                    if (i < (pHardwareMonitoredDatas.Count - 1))
                    {
                        logwriter.Write(",");
                    }
                    else
                    {
                        logwriter.WriteLine();
                    }
                }
            }
        }

        #endregion  //private methods
    }
}
