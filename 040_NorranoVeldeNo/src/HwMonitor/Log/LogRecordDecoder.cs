/*
 * Reads one day's CSV log back into a flat collection of HardwareMonitoredData items.
 * RetrieveHardwareMonitorDatas walks the file line by line, and the first three non-empty lines
 * fill a column template in titleSourceDatas with types, then units, then titles. SplitString4Data
 * turns each later line into one item per value and copies that column's type, unit and title and
 * the row's time onto it. Rows follow one another in the output, so two rows of three columns give
 * six items. An exception while reading empties the output, so no partial day is returned.
 */
using Norrano.VeldeNo.Common;
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.HwMonitor.Log
{
    public class LogRecordDecoder : LogFile
    {
        public LogRecordDecoder()
        {
        }
        /// <summary>
        /// The text is split on '-'. If it does not give three integers, the method returns without
        /// touching the collection, so earlier contents remain. Integers that form no valid date
        /// make the DateTime constructor throw, and nothing here catches it.
        /// </summary>
        public void GetHardwareMonitorDatas(String pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool isValid = false;

            int year = 0;
            int month = 0;
            int day = 0;
            isValid = this.TranslateToYearMonthDay(pickDateTime, out year, out month, out day);
            if (isValid == false) { return; }

            DateTime readDate = new DateTime(year, month, day);
            RetrieveHardwareMonitorDatas(readDate, ref pHardwareMonitoredDatas);
        }
        public void GetHardwareMonitorDatas(DateTime pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            RetrieveHardwareMonitorDatas(pickDateTime, ref pHardwareMonitoredDatas);
        }


        private void RetrieveHardwareMonitorDatas(DateTime pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            // A null collection is left alone. Otherwise it is cleared first, so a missing file
            // gives an empty result and not stale items.
            if (pHardwareMonitoredDatas == null) { return; }
            if (pHardwareMonitoredDatas.Count > 0) { pHardwareMonitoredDatas.Clear(); }

            String filePath = LogFile.RetrieveFileName(pickDateTime);
            if (filePath.Length == 0) { return; }

            if (!File.Exists(filePath)) { return; }

            try
            {
                // Open the file to read from.
                String lineText;
                // Counts the non-empty lines read so far. Values 0 to 2 mark the three header
                // rows, and 3 or more marks data rows. Blank lines do not advance it.
                int lineReadTimes = 0;
                // Column template: SplitString4Type creates one item per column, and the unit and
                // title rows then fill those items in by index.
                HardwareMonitoredDataCollection titleSourceDatas = new HardwareMonitoredDataCollection();

                using (StreamReader sr = new StreamReader(filePath))
                {
                    do
                    {
                        lineText = sr.ReadLine();
                        // In a do-while, continue jumps to the loop condition, so a null at end of
                        // file ends the loop here, and blank lines are skipped.
                        if (String.IsNullOrEmpty(lineText)) { continue; }

                        if (lineReadTimes == 0)
                        {
                            SplitString4Type(lineText, ref titleSourceDatas);

                            lineReadTimes++;
                            continue;
                        }
                        if (lineReadTimes == 1)
                        {
                            SplitString4Unit(lineText, ref titleSourceDatas);

                            lineReadTimes++;
                            continue;
                        }

                        if (lineReadTimes == 2)
                        {
                            SplitString4Title(lineText, ref titleSourceDatas);

                            lineReadTimes++;
                            continue;
                        }

                        SplitString4Data(lineText, ref titleSourceDatas, ref pHardwareMonitoredDatas);
                    } while (lineText != null);
                }
            }
            catch (Exception e)
            {
                // This also catches errors that SplitString4Data rethrows, such as a time cell
                // ParseExact cannot read. Clearing the output means callers get nothing and not
                // part of the day.
                Console.WriteLine("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, e.Message);

                if (pHardwareMonitoredDatas.Count > 0) { pHardwareMonitoredDatas.Clear(); }
            }
        }
        private void SplitString4Type(String lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            if (lineText.Length == 0) { return; }

            if (pHardwareMonitoredDatas == null) { return; }
            // Clearing restarts the template, so the type row decides how many columns the later
            // rows can fill.
            if (pHardwareMonitoredDatas.Count > 0) { pHardwareMonitoredDatas.Clear(); }

            String[] tokens = lineText.Split(',');
            SENSOR_TYPE sensorType;
            foreach (String token in tokens)
            {
                String textToken = token;
                // Blank cells are skipped, including the leading one above the time column, so
                // exactly one item is made per named type.
                if ((textToken.Trim() == "")) { continue; }

                Console.WriteLine(textToken);

                sensorType = SENSOR_TYPE.None;
                // Text that matches none of the checked type names becomes SENSOR_TYPE.None.
                sensorType = TranslateToSensorType(textToken);

                pHardwareMonitoredDatas.Add(new HardwareMonitoredData { Type = sensorType });
            }
        }
        private void SplitString4Unit(String lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool isTimeField = true;
            int measuredValueIndex = 0;
            if (lineText.Length == 0) { return; }

            if (pHardwareMonitoredDatas == null) { return; }
            if (pHardwareMonitoredDatas.Count == 0) { return; }

            String[] tokens = lineText.Split(',');
            foreach (String token in tokens)
            {
                String textToken = token;
                // Only the first blank token is taken as the empty cell above the time column.
                // After it, every token is assigned to the next column, blank or not, so
                // ",V,C,RPM" gives columns 0 to 2 the units V, C and RPM.
                if ((textToken.Trim() == "") && (isTimeField != false))
                {
                    isTimeField = false; 
                    continue;
                }

                // Cells beyond the columns made from the type row are ignored.
                if (measuredValueIndex >= pHardwareMonitoredDatas.Count){return;}

                Console.WriteLine("SplitString4Unit: unit = {0}", textToken);

                pHardwareMonitoredDatas[measuredValueIndex].Unit = textToken;

                measuredValueIndex++;
            }

            return;
        }
        private void SplitString4Title(String lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            int measuredValueIndex = 0;
            if (lineText.Length == 0) { return; }

            if (pHardwareMonitoredDatas == null) { return; }
            if (pHardwareMonitoredDatas.Count == 0) { return; }

            
            String[] tokens = lineText.Split(',');
            foreach (String token in tokens)
            {
                String textToken = token;
                // Blank cells and the "Time" header are skipped, so titles are matched to columns
                // by the order of the remaining cells.
                if ((textToken.Trim() == "")) { continue; }
                if ((textToken.Trim() == "Time")) { continue; }

                if (measuredValueIndex >= pHardwareMonitoredDatas.Count) { return; }

                String line = textToken.Replace("\"", String.Empty).Trim();
                pHardwareMonitoredDatas[measuredValueIndex].Title = line;

                measuredValueIndex++;
            }
            return;
        }
        private void SplitString4Data(String lineText, ref HardwareMonitoredDataCollection pTitleSourceDatas, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            bool isTimeField = true;
            int measuredValueIndex = 0;
            if (lineText.Length == 0) {return;}

            if (pTitleSourceDatas == null) { return; }
            if (pTitleSourceDatas.Count == 0) { return; }
            if (pHardwareMonitoredDatas == null) { return; }

            
            
            try
            {
                DateTime detectionTime = DateTime.Now;
                String[] tokens = lineText.Split(',');
                foreach (String token in tokens)
                {
                    // A blank cell before the time cell is simply skipped. After it, a blank still
                    // moves the column index on, so an empty value adds no item but keeps later
                    // values under their own columns.
                    if ((token.Trim() == "")) { if (!isTimeField) { measuredValueIndex++; } continue; }

                    // Stops at the number of template columns, and any cells past that are
                    // dropped.
                    if (measuredValueIndex >= pTitleSourceDatas.Count) { break; }

                    if (isTimeField)
                    {
                        const string format = "G";
                        // The first non-blank cell is the row time, read with the same invariant
                        // "G" format LogRecord writes. A failed parse throws and reaches the
                        // caller's catch.
                        detectionTime = DateTime.ParseExact(token, format, System.Globalization.CultureInfo.InvariantCulture);
                        isTimeField = false;
                        continue;
                    }

                    HardwareMonitoredData hardwareMonitoredData = new HardwareMonitoredData();

                    hardwareMonitoredData.Title = pTitleSourceDatas[measuredValueIndex].Title;
                    hardwareMonitoredData.Type = pTitleSourceDatas[measuredValueIndex].Type;
                    hardwareMonitoredData.Value = ConvertBaseDataType.ToSingle(token, false);
                    hardwareMonitoredData.Unit = pTitleSourceDatas[measuredValueIndex].Unit;
                    // Every item built from the same row shares this time.
                    hardwareMonitoredData.DetectionTime = detectionTime;

                    pHardwareMonitoredDatas.Add(hardwareMonitoredData);

                    measuredValueIndex++;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The comparisons ignore case and check four enum names. Any other non-empty text returns
        /// None.
        /// </summary>
        private SENSOR_TYPE TranslateToSensorType(String textToken)
        {
            SENSOR_TYPE sensorType = SENSOR_TYPE.None;

            if (textToken.Length == 0) {return sensorType;}

            if (String.Compare(textToken, SENSOR_TYPE.Voltage.ToString(), true) == 0)
            {
                sensorType = SENSOR_TYPE.Voltage;
            }
            if (String.Compare(textToken, SENSOR_TYPE.Temperature.ToString(), true) == 0)
            {
                sensorType = SENSOR_TYPE.Temperature;
            }
            if (String.Compare(textToken, SENSOR_TYPE.Frequency.ToString(), true) == 0)
            {
                sensorType = SENSOR_TYPE.Frequency;
            }
            if (String.Compare(textToken, SENSOR_TYPE.Fan.ToString(), true) == 0)
            {
                sensorType = SENSOR_TYPE.Fan;
            }
           
            
            return sensorType;
        }
    }
}
