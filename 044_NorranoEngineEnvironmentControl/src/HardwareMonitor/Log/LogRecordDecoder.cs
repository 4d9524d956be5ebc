/*
 * Rebuilds one day's logged sensor readings from the CSV file the logger writes.
 * RetrieveHardwareMonitorDatas reads the file line by line. The first four non-blank lines are
 * header rows, parsed in order into a template collection that holds each column's type, unit,
 * device id and title. SplitString4Data splits each later line into one reading per filled value
 * cell. It copies the template entry at that cell's position and stamps the row's parsed time. Any
 * exception while reading discards what was gathered, leaving the caller's collection empty.
 */
using System;
using System.IO;
using System.Globalization;
using System.IO.Ports;
using Norrano.Maths;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class LogRecordDecoder : LogFile
    {
        #region Constructor

        public LogRecordDecoder()
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// The base class splits the text into year, month and day. If that fails, the method
        /// returns without clearing the caller's collection; the DateTime overload's path clears it
        /// first.
        /// </summary>
        public virtual void GetHardwareMonitorDatas(string pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            DateTime parsedDateTime;
            int iYear = 0, iMonth = 0, iDay = 0;

            if (!TranslateToYearMonthDay(pickDateTime, out iYear, out iMonth, out iDay))
                return;

            // If the parts do not form a valid date, this constructor throws
            // ArgumentOutOfRangeException.
            parsedDateTime = new DateTime(iYear, iMonth, iDay);
            RetrieveHardwareMonitorDatas(parsedDateTime, ref pHardwareMonitoredDatas);
        }

        public virtual void GetHardwareMonitorDatas(DateTime pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            RetrieveHardwareMonitorDatas(pickDateTime, ref pHardwareMonitoredDatas);
        }

        /// <summary>
        /// Starts the template: it clears it, then adds one entry per non-blank cell. The header's
        /// empty leading time cell is dropped, so entry 0 is the first sensor column.
        /// </summary>
        protected void SplitString4Type(string lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            if (pHardwareMonitoredDatas == null)
                return;

            if (pHardwareMonitoredDatas.Count > 0)
                pHardwareMonitoredDatas.Clear();

            if (string.IsNullOrEmpty(lineText)
                || string.IsNullOrWhiteSpace(lineText))
                return;

            foreach (string textType in lineText.Split(','))
            {
                // Names that match no enum member become SensorTypes.None rather than being
                // dropped, keeping the column count.
                if (textType.Trim() == "")
                    continue;

                Console.WriteLine(textType);

                SensorTypes sensorType = SensorTypes.None;
                sensorType = TranslateToSensorType(textType);

                pHardwareMonitoredDatas.Add(new HardwareMonitoredData() { Type = sensorType });
            }
        }

        /// <summary>
        /// Fills Unit by position. Only the first blank cell, the leading time cell, is skipped;
        /// later blank cells are stored as empty units, so the units after them do not shift left.
        /// Cells past the template's count are ignored, and a short row leaves the remaining units
        /// unchanged.
        /// </summary>
        protected void SplitString4Unit(string lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool bCanProcess = true;
            int index = 0;

            if (string.IsNullOrEmpty(lineText)
                || string.IsNullOrWhiteSpace(lineText))
                return;

            if (pHardwareMonitoredDatas == null)
                return;

            if (pHardwareMonitoredDatas.Count == 0)
                return;

            foreach (string textToken in lineText.Split(','))
            {
                if (textToken.Trim() == "" && bCanProcess)
                {
                    bCanProcess = false;
                    continue;
                }

                if (index >= pHardwareMonitoredDatas.Count)
                    break;

                Console.WriteLine("SplitString4Unit: unit = {0}", textToken);

                pHardwareMonitoredDatas[index].Unit = textToken;
                index++;
            }
        }

        /// <summary>
        /// Fills Title by position after removing double quotes. Every blank cell and the "Time"
        /// cell are skipped without advancing the index, unlike in the unit row.
        /// </summary>
        protected void SplitString4Title(string lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            int index = 0;

            if (string.IsNullOrEmpty(lineText)
                || string.IsNullOrWhiteSpace(lineText))
                return;

            if (pHardwareMonitoredDatas == null)
                return;

            if (pHardwareMonitoredDatas.Count == 0)
                return;

            foreach (string textToken in lineText.Split(','))
            {
                if (textToken.Trim() == "" || textToken.Trim() == "Time")
                    continue;

                if (index >= pHardwareMonitoredDatas.Count)
                    break;

                string strTitle = textToken.Replace("\"", string.Empty).Trim();
                pHardwareMonitoredDatas[index].Title = strTitle;
                index++;
            }
        }

        /// <summary>
        /// Turns one data row into readings. The first non-blank cell must parse with invariant
        /// "G", the format the logger writes, or the loop stops and the row adds nothing. Blank
        /// cells before that time cell do not advance the column. For example, with a two-entry
        /// template, "&lt;time&gt;,,2.5" yields one reading for entry 1 with value 2.5; a further
        /// value cell would be past the template and is dropped.
        /// </summary>
        protected void SplitString4Data(string lineText, ref HardwareMonitoredDataCollection pTitleSourceDatas, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool bFirstElement = true;
            int index = 0;
            DateTime lastUpdatedTime = DateTime.Now;
            string dataTimeFormat = "G";

            if (string.IsNullOrEmpty(lineText)
                || string.IsNullOrWhiteSpace(lineText))
                return;

            if (pTitleSourceDatas == null)
                return;

            if (pTitleSourceDatas.Count == 0)
                return;

            if (pHardwareMonitoredDatas == null)
                return;

            foreach (string textToken in lineText.Split(','))
            {
                // A blank value cell adds no reading but is still counted, so later values
                // stay in their own sensor columns.
                if (textToken.Trim() == "")
                {
                    if (!bFirstElement)
                        index++;
                    continue;
                }

                if (index >= pTitleSourceDatas.Count)
                    break;

                if (bFirstElement)
                {
                    if (!DateTime.TryParseExact(textToken, dataTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastUpdatedTime))
                        break;

                    bFirstElement = false;
                    continue;
                }

                HardwareMonitoredData hardwareMonitoredData = new HardwareMonitoredData();
                hardwareMonitoredData.Title = pTitleSourceDatas[index].Title;
                hardwareMonitoredData.Type = pTitleSourceDatas[index].Type;
                hardwareMonitoredData.DeviceUUID = pTitleSourceDatas[index].DeviceUUID;
                // Each reading gets its own Title, Type, DeviceUUID and Unit assigned from the
                // template entry. The value text goes through BasicMath.ToSingle.
                hardwareMonitoredData.Value = BasicMath.ToSingle(textToken, false);
                hardwareMonitoredData.Unit = pTitleSourceDatas[index].Unit;
                hardwareMonitoredData.DetectionTime = lastUpdatedTime;
 
                pHardwareMonitoredDatas.Add(hardwareMonitoredData);

                index++;
            }
        }

        /// <summary>
        /// Compares the text with each enum member's name, ignoring case and using the invariant
        /// culture; the first match wins. Blank or unmatched text gives SensorTypes.None, and the
        /// text is not trimmed, so a padded name does not match.
        /// </summary>
        protected SensorTypes TranslateToSensorType(string textToken)
        {
            SensorTypes sensorType = SensorTypes.None;

            if (string.IsNullOrEmpty(textToken)
                || string.IsNullOrWhiteSpace(textToken))
                return sensorType;

            foreach (SensorTypes currentSensorType in Enum.GetValues(typeof(SensorTypes)))
            {
                if (string.Compare(textToken, currentSensorType.ToString(), true, CultureInfo.InvariantCulture) == 0)
                {
                    sensorType = currentSensorType;
                    break;
                }
            }

            return sensorType;
        }

        /// !!!Careful!!!
        /// This method is not just copy of SplitString4Unit!
        /// We need to return unit following microcode design ==> DeviceUUID ==> Title but not Title ==> DeviceUUID 
        private void SplitString4DeviceUUID(string lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool bCanProcess = true;
            int index = 0;

            if (string.IsNullOrEmpty(lineText)
                || string.IsNullOrWhiteSpace(lineText))
                return;

            if (pHardwareMonitoredDatas == null)
                return;

            if (pHardwareMonitoredDatas.Count == 0)
                return;

            foreach (string textToken in lineText.Split(','))
            {
                if (textToken.Trim() == "" && bCanProcess)
                {
                    bCanProcess = false;
                    continue;
                }

                if (index >= pHardwareMonitoredDatas.Count)
                    break;

                Console.WriteLine("SplitString4Unit: DeviceUUID = {0}", textToken);

                // Every cell after the first blank one must be a whole number from 0 to 65535.
                // Anything else, including a later blank cell, makes Convert.ToUInt16 throw, and
                // the caller's catch then empties the whole result.
                pHardwareMonitoredDatas[index].DeviceUUID = Convert.ToUInt16(textToken);
                index++;
            }
        }

        /// <summary>
        /// The collection is cleared before any file check, so a day with no log file returns it
        /// empty.
        /// </summary>
        private void RetrieveHardwareMonitorDatas(DateTime pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            string fileName;

            if (pHardwareMonitoredDatas == null)
                return;

            if (pHardwareMonitoredDatas.Count > 0)
                pHardwareMonitoredDatas.Clear();

            fileName = LogFile.RetrieveFileName(pickDateTime);

            if (string.IsNullOrEmpty(fileName)
                || string.IsNullOrWhiteSpace(fileName))
                return;

            if (!File.Exists(fileName))
                return;

            try
            {
                string line;
                int lineIndex = 0;
                HardwareMonitoredDataCollection titleSourceDatas = new HardwareMonitoredDataCollection();
                using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName))
                {
                    while (true)
                    {
                        // Peek returns -1 at the end of the stream, which ends the loop before
                        // ReadLine would return null.
                        if (reader.Peek() == -1)
                            break;

                        line = reader.ReadLine();

                        // Skipped blank lines do not advance lineIndex, so header stages count
                        // non-blank lines only.
                        if (string.IsNullOrEmpty(line)
                            || string.IsNullOrWhiteSpace(line))
                            continue;

                        // Types must come first because only SplitString4Type creates template
                        // entries. The unit, id and title steps only fill entries that exist, and
                        // they do nothing on an empty template.
                        if (lineIndex == 0)
                        {
                            SplitString4Type(line, ref titleSourceDatas);
                            lineIndex++;
                        }
                        else if (lineIndex == 1)
                        {
                            SplitString4Unit(line, ref titleSourceDatas);
                            lineIndex++;
                        }
                        else if (lineIndex == 2)
                        {
                            SplitString4DeviceUUID(line, ref titleSourceDatas);
                            lineIndex++;
                        }
                        else if (lineIndex == 3)
                        {
                            SplitString4Title(line, ref titleSourceDatas);
                            lineIndex++;
                        }
                        else
                        {
                            // Every line after the four header rows is data; readings from all
                            // rows accumulate in the caller's collection.
                            SplitString4Data(line, ref titleSourceDatas, ref pHardwareMonitoredDatas);
                        } 
                    }
                }
            }
            catch (Exception )
            {
                // An exception in any row also discards the readings from rows already read.
                if (pHardwareMonitoredDatas.Count > 0)
                    pHardwareMonitoredDatas.Clear();
            }
        }

        // !!!Careful!!! KEEP ORIGINAL CODE!!! This is wrong!!! There is issue on DeviceUUID!!!
        private void RetrieveHardwareMonitorDatasOrg(DateTime pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            string fileName;

            if (pHardwareMonitoredDatas == null)
                return;

            if (pHardwareMonitoredDatas.Count > 0)
                pHardwareMonitoredDatas.Clear();

            fileName = LogFile.RetrieveFileName(pickDateTime);

            if (string.IsNullOrEmpty(fileName)
                || string.IsNullOrWhiteSpace(fileName))
                return;

            if (!File.Exists(fileName))
                return;

            try
            {
                string line;
                int lineIndex = 0;
                HardwareMonitoredDataCollection titleSourceDatas = new HardwareMonitoredDataCollection();
                using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName))
                {
                    do
                    {
                        line = reader.ReadLine();

                        if (string.IsNullOrEmpty(line)
                            || string.IsNullOrWhiteSpace(line))
                            continue;

                        if (lineIndex == 0)
                        {
                            SplitString4Type(line, ref titleSourceDatas);
                            lineIndex++;
                        }
                        else if (lineIndex == 1)
                        {
                            SplitString4Unit(line, ref titleSourceDatas);
                            lineIndex++;
                        }
                        else if (lineIndex == 2)
                        {
                            SplitString4Title(line, ref titleSourceDatas);
                            lineIndex++;
                        }
                        else
                        {
                            SplitString4Data(line, ref titleSourceDatas, ref pHardwareMonitoredDatas);
                        } 
                    }
                    while (line != null);
                }
            }
            catch
            {
                if (pHardwareMonitoredDatas.Count > 0)
                    pHardwareMonitoredDatas.Clear();
            }
        }

        #endregion Methods
       }
}
