/*
 * Appends timestamped rows of sensor readings to a per-day CSV file, and starts a new file when
 * the date changes. Log hands the collection to WriteLog, which compares today's date with Day. On
 * a new day or a missing file, it derives FileName from the date. It keeps a file whose first line
 * has text, and otherwise writes a four-row header from the same collection. Every call then
 * appends one row holding the time and then one value per sensor, in collection order. Rows carry
 * no column names, so the collection's order must stay the same for a whole day.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Permissions;
using System.Diagnostics;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class LogRecord : LogFile
    {
        #region Constructor

        public LogRecord()
        {
            // Day starts at DateTime.MinValue, so the first WriteLog always sees a date mismatch
            // and picks today's file.
            InitMemberVariables();

            CreateLogDirectory();
        }

        #endregion

        #region Properties
        public string FileName { get; protected set; }
        public DateTime Day { get; protected set; }
        public DateTime LastLoggedTime { get; protected set; }
        /// <summary>
        /// Defaults to five seconds in InitMemberVariables; callers may change it.
        /// </summary>
        public TimeSpan LoggingInterval { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Only forwards to the virtual WriteLog, so subclasses change the writing by overriding
        /// WriteLog.
        /// </summary>
        public virtual void Log(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            WriteLog(ref pHardwareMonitoredDatas);
        }

        /// <summary>
        /// An empty FileName gives false without touching the disk.
        /// </summary>
        public bool IsFileExist()
        {
            bool bRet = false;

            if (FileName.Length == 0)
                return bRet;

            bRet = File.Exists(FileName);

            return bRet;
        }

        /// <summary>
        /// An empty name or an absent file makes this a silent no-op.
        /// </summary>
        public void DeleteFile()
        {
            if (FileName.Length == 0)
                return;

            if (!File.Exists(FileName))
                return;

            File.Delete(FileName);
        }
        #endregion

        #region Internal Methods

        protected virtual void WriteLog(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            // Empty input writes nothing and skips the day check, so Day, FileName and
            // LastLoggedTime keep their old values.
            if (pHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            StreamWriter oFile;
            DateTime currentDateTime;

            currentDateTime = System.DateTime.Now;

            System.Diagnostics.Debug.WriteLine(String.Format("LogRecord: WriteLog:\tcurrentDateTime = {0}, day = {1}, pHardwareMonitoredDatas = {2}", currentDateTime.ToString(), Day.ToString(), pHardwareMonitoredDatas.Count));
            System.Diagnostics.Debug.WriteLine(string.Format("============ pHardwareMonitoredDatas.Count = {0} ==================", pHardwareMonitoredDatas.Count));

            // Besides a new day, this also re-creates today's file if it was deleted since the
            // last call.
            if (Day != currentDateTime.Date || !File.Exists(FileName))
            {
                Day = currentDateTime.Date;
                FileName = LogFile.RetrieveFileName(Day);

                // A missing file, or one with an empty first line, gets a fresh header;
                // CreateNewLogFile truncates the file to write it.
                bool bOpenExisting = OpenExistingLogFile();
                if (!bOpenExisting)
                {
                    CreateNewLogFile(ref pHardwareMonitoredDatas);
                }
            }

            try
            {

                // Append mode creates the file if it is still absent and writes at the end.
                // ReadWrite sharing lets others keep the file open meanwhile, and disposing the
                // StreamWriter closes this stream.
                FileStream stream = new FileStream(this.FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                using (oFile = new StreamWriter(stream))
                {
                    // Invariant "G" writes month/day/year with 24-hour time whatever the machine
                    // culture; it is the same format the decoder parses from the first cell.
                    oFile.Write(currentDateTime.ToString("G", System.Globalization.CultureInfo.InvariantCulture));
                    oFile.Write(",");
                    for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                    {
                        // Round-trip "R" keeps enough digits to parse back the same value.
                        oFile.Write(pHardwareMonitoredDatas[i].Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));

                        if (i < pHardwareMonitoredDatas.Count - 1)
                        {
                            oFile.Write(",");
                        }
                        else
                        {
                            // With the timestamp cell first, a row for n sensors has n+1 cells,
                            // lining up under the header's leading time column.
                            oFile.WriteLine();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {   
                // Runs even when the write throws, so this records the attempt time, not just
                // successful writes.
                LastLoggedTime = currentDateTime;
            }
        }

        /// <summary>
        /// Returns true when the file exists and its first line has text, or when it cannot be read
        /// now (then it is kept and appended to, not overwritten).
        /// </summary>
        protected virtual bool OpenExistingLogFile()
        {
            bool bRet = false;
            string strText = String.Empty;

            if(!File.Exists(FileName))
            {
                return bRet;
            }

            try
            {
                using (StreamReader sr = new StreamReader(FileName))
                {
                    // Only the first line is read; a blank first line counts as empty, and the
                    // file is then overwritten with a new header.
                    strText = sr.ReadLine();
                }
            
                if(string.IsNullOrEmpty(strText))
                    return bRet;

                bRet = true;
            }
            catch
            {
                // A file that exists but cannot be read now is kept and appended to, not rewritten.
                bRet = true;
            }

            return bRet;
        }
        
        /// <summary>
        /// Writes four header rows in this order: types, units, device ids, then quoted titles. The
        /// first three rows start with an empty cell, and the title row starts with "Time", which
        /// sits above the timestamps. For two sensors the rows are ",&lt;type&gt;,&lt;type&gt;",
        /// ",&lt;unit&gt;,&lt;unit&gt;", ",&lt;id&gt;,&lt;id&gt;" and
        /// "Time,\"&lt;title&gt;\",\"&lt;title&gt;\"".
        /// </summary>
        protected virtual void CreateNewLogFile(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            if (pHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            using (StreamWriter oFile = new StreamWriter(FileName, false, System.Text.Encoding.UTF8))
            {
                oFile.Write(",");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    oFile.Write(pHardwareMonitoredDatas[i].Type.ToString());
                    if (i < pHardwareMonitoredDatas.Count - 1)
                    {
                        oFile.Write(",");
                    }
                    else
                    {
                        oFile.WriteLine();
                    }
                }

                oFile.Write(",");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    oFile.Write(pHardwareMonitoredDatas[i].Unit);
                    if (i < pHardwareMonitoredDatas.Count - 1)
                    {
                        oFile.Write(",");
                    }
                    else
                    {
                        oFile.WriteLine();
                    }
                }

                oFile.Write(",");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    // The decoder reads this row back with Convert.ToUInt16.
                    oFile.Write(pHardwareMonitoredDatas[i].DeviceUUID.ToString());
                    if (i < pHardwareMonitoredDatas.Count - 1)
                    {
                        oFile.Write(",");
                    }
                    else
                    {
                        oFile.WriteLine();
                    }
                }

                oFile.Write("Time,");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    // The decoder strips these quotes again when it reads titles.
                    oFile.Write('\"');
                    oFile.Write(pHardwareMonitoredDatas[i].Title);
                    oFile.Write('\"');

                    if (i < pHardwareMonitoredDatas.Count - 1)
                    {
                        oFile.Write(",");
                    }
                    else
                    {
                        oFile.WriteLine();
                    }
                }
            }
        }

        // !!!Careful!!! KEEP ORIGINAL CODE!!! This is wrong!!! There is issue on DeviceUUID!!!
        protected virtual void CreateNewLogFileOrg(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            if (pHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            using (StreamWriter oFile = new StreamWriter(FileName, false, System.Text.Encoding.UTF8))
            {
                oFile.Write(",");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    oFile.Write(pHardwareMonitoredDatas[i].Type.ToString());
                    if (i < pHardwareMonitoredDatas.Count - 1)
                    {
                        oFile.Write(",");
                    }
                    else
                    {
                        oFile.WriteLine();
                    }
                }

                oFile.Write(",");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    oFile.Write(pHardwareMonitoredDatas[i].Unit.ToString());
                    if (i < pHardwareMonitoredDatas.Count - 1)
                    {
                        oFile.Write(",");
                    }
                    else
                    {
                        oFile.WriteLine();
                    }
                }

                oFile.Write("Time,");
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                    oFile.Write('\"');
                    oFile.Write(pHardwareMonitoredDatas[i].Title);
                    oFile.Write('\"');

                    if (i < pHardwareMonitoredDatas.Count - 1)
                    {
                        oFile.Write(",");
                    }
                    else
                    {
                        oFile.WriteLine();
                    }
                }
            }
        }

        #endregion

        #region Internal Member Variables
        void InitObjects()
        {

        }
        void InitMemberVariables()
        {
            Day = DateTime.MinValue;
            LastLoggedTime = DateTime.MinValue;
            LoggingInterval = new TimeSpan(0, 0, 5);
            // This name comes from DateTime.MinValue; WriteLog replaces it on its first call.
            FileName = LogFile.RetrieveFileName(Day);
        }
        #endregion
    }
}
