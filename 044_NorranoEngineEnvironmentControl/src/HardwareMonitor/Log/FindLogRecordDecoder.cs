/*
 * Decides whether the log file for a given date has a usable header. It finds the first non-blank
 * line that starts with Time and counts the non-blank lines up to and including it. Find(string)
 * parses the date through the LogFile helper and delegates to Find(DateTime). That overload asks
 * RetrieveRowCount4Header for the count and creates a LogRecordDecoder only when the Time line is
 * the fourth non-blank line. In every other case, including a missing file or a read error, the
 * out decoder is null.
 */
namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using System;
    using System.IO;

    public class FindLogRecordDecoder : LogFile
    {
        /// <summary>
        /// The Time line must be exactly the fourth non-blank line; more or fewer header lines
        /// yield no decoder.
        /// </summary>
        private const int VAL_MAX_HEADER_ROW_COUNT = 4;
        private const string STR_DATETIME_TITLE = "Time";
        public virtual void Find(string pickDateTime, out LogRecordDecoder pLogDecoder)
        {
            int day = 0;
            int month = 0;
            int year = 0;

            DateTime logDateTime;

            pLogDecoder = null;

            // A failed parse leaves pLogDecoder null. If the parsed parts do not form a valid
            // date, new DateTime throws ArgumentOutOfRangeException, which is not caught here.
            if (this.TranslateToYearMonthDay(pickDateTime, out year, out month, out day))
            {
                logDateTime = new DateTime(year, month, day);
                this.Find(logDateTime, out pLogDecoder);
            }
            else
            {
                return;
            }
        }
        public void Find(DateTime logDatTime, out LogRecordDecoder pLogDecoder)
        {
            int rowCountHeader = 0;

            pLogDecoder = null;

            this.RetrieveRowCount4Header(logDatTime, out rowCountHeader);
            // Only the exact count 4 produces a decoder; the 0 returned for every failure case
            // never matches.
            if (rowCountHeader == VAL_MAX_HEADER_ROW_COUNT)
            {
                pLogDecoder = new LogRecordDecoder();
            }
        }
        /// <summary>
        /// Reports the 1-based position of the Time line among non-blank lines. It reports 0 when
        /// the name is empty, the file is missing, no such line exists, Time first appears after
        /// the start of a line, or reading fails. Example: lines A, blank, B, C, then Time give
        /// count 3 and then 4.
        /// </summary>
        void RetrieveRowCount4Header(DateTime pickDateTime, out int pHeaderRowCount)
        {
            string fileName = string.Empty;
            string tmpStr = string.Empty;
            int index = 0;
            int count = 0;

            pHeaderRowCount = 0;

            //-- Full path name of log file
            fileName = LogFile.RetrieveFileName(pickDateTime);
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            if (!File.Exists(fileName))
            {
                return;
            }
            try
            {

                count = 0;
                HardwareMonitoredDataCollection monitoredDatas = new HardwareMonitoredDataCollection();
                using (StreamReader sr = new StreamReader(fileName))
                {
                    while (sr.Peek() != -1)
                    {
                        string tempStr = null;
                        tempStr = sr.ReadLine();                        
                        // Blank and whitespace-only lines are skipped without being counted.
                        if (!string.IsNullOrEmpty(tempStr) && !string.IsNullOrWhiteSpace(tempStr))
                        {
                            tmpStr = tempStr.Trim();
                            if (!string.IsNullOrEmpty(tmpStr) && !string.IsNullOrWhiteSpace(tmpStr))
                            {
                                // Trimming first means leading spaces do not move Time off index
                                // 0; any line that begins with Time, such as Timestamp, also
                                // matches.
                                index = tmpStr.IndexOf(STR_DATETIME_TITLE);
                                if (index < 0)
                                {
                                    count++;
                                    continue;
                                }
                                else if (index > 0)
                                {
                                    // Time found inside a line, rather than at its start, ends the
                                    // search with 0.
                                    pHeaderRowCount = 0;
                                    break;
                                }
                                else
                                {// if (index == 0)
                                    pHeaderRowCount = count + 1;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An I/O error gives 0, so Find creates no decoder.
                pHeaderRowCount = 0;
            }
        }
    }
}
