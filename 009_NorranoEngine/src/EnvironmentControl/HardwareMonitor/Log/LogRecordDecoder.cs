using System;
using System.IO;
using System.Globalization;

using Norrano.Maths;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Presents a class used to decode the record log file that created by LogRecord class.
    /// </summary>
    public class LogRecordDecoder : LogFile
    {
        #region Public members of LogRecordDecoder
        /// <summary>
        /// LogRecord's constructor.
        /// </summary>
        public LogRecordDecoder()
        {
        }

        /// <summary>
        /// Get all of HM values from the specified record file by the string of the pickDateTime.
        /// </summary>
        /// <param name="pickDateTime">The string value that indicates the date.</param>
        /// <param name="pHardwareMonitoredDatas">The method returns all of result HM Values by reference.</param>
        public virtual void GetHardwareMonitorDatas( string pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            // If the date string cannot be parsed, the collection passed in is left untouched
            // rather than cleared.
            bool result = false;
            int defaultYear = 0, defaultMonth = 0, defaultDay = 0;

            // Convert the string to Year, Month and Day.
            result = this.TranslateToYearMonthDay( pickDateTime, out defaultYear, out defaultMonth, out defaultDay );
            if( result == false )
            {
                return;
            }
            
            // Get the specified date.
            DateTime date = new DateTime( defaultYear, defaultMonth, defaultDay );
            
            // Retrieve HM values from the specified record.
            this.RetrieveHardwareMonitorDatas( date, ref pHardwareMonitoredDatas );

        }

        /// <summary>
        /// Get all of HM values from the specified record file by the DateTime of the pickDateTime.
        /// </summary>
        /// <param name="pickDateTime">The DateTime value that indicates the date.</param>
        /// <param name="pHardwareMonitoredDatas">The method returns all of result HM Values by reference.</param>
        public virtual void GetHardwareMonitorDatas( DateTime pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            // Retrieve HM values from the specified record.
            this.RetrieveHardwareMonitorDatas( pickDateTime, ref pHardwareMonitoredDatas );

        }
        #endregion

        #region Protected members of LogRecordDecoder
        /// <summary>
        /// Split the string by means of ',' sign and then store the Types into the HardwareMonitoredDatas.
        /// </summary>
        /// <param name="lineText">Specified string.</param>
        /// <param name="pHardwareMonitoredDatas">Returns HardwareMonitoredDataCollection of the result by reference.</param>
        /// <note> This method is for analyzing the First Line in the record which represents the Sensor Types.
        /// </note>
        protected void SplitString4Type( string lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            if( lineText.Length == 0 )
            {
                return;
            }

            if( pHardwareMonitoredDatas == null )
            {
                return;
            }

            // Rebuilding from the Type row resets the collection, so this row sets the column
            // count for every later row.
            if( pHardwareMonitoredDatas.Count > 0 )
            {
                // Clear up the old data.
                pHardwareMonitoredDatas.Clear();
            }

            string[] splitStrings = lineText.Split( new char[] { ',' } );

            foreach( string varString in splitStrings )
            {
                // Blank cells, including the empty first cell above Time, are skipped, so index 0
                // of the collection is the first sensor column.
                if( varString.Trim() == "" )
                {
                    continue;
                }

                Console.WriteLine( varString );
                // An unknown token maps to the default enum value, so each non-blank cell still
                // adds one entry and column alignment is kept.
                SensorTypes sensorType = new SensorTypes();
                sensorType = this.TranslateToSensorType( varString );

                pHardwareMonitoredDatas.Add( new HardwareMonitoredData() { Type = sensorType } );
            }
        }

        /// <summary>
        /// Split the string by means of ',' sign and then store the Units into the HardwareMonitoredDatas.
        /// </summary>
        /// <param name="lineText">Specified string.</param>
        /// <param name="pHardwareMonitoredDatas">Returns HardwareMonitoredDataCollection of the result by reference.</param>
        /// <note> This method is for analyzing the Second Line in the record which represents the Units. </note>
        protected void SplitString4Unit( string lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            bool first = true;
            int count = 0;
            
            if( lineText.Length == 0 )
            {
                return;
            }

            if( pHardwareMonitoredDatas == null )
            {
                return;
            }

            if( pHardwareMonitoredDatas.Count == 0 )
            {
                return;
            }

            string[] splitStrings = lineText.Split( new char[] { ',' } );

            foreach( string varString in splitStrings )
            {

                // Only the first blank cell, the one under the Time column, is skipped; later
                // blank units are kept so the columns stay aligned.
                if( varString.Trim() == "" && first != false)
                {
                    first = false;
                    continue;
                }

                if( count >= pHardwareMonitoredDatas.Count )
                {
                    break;
                }
                Console.WriteLine("SplitString4Unit: unit = {0}",varString);
                pHardwareMonitoredDatas[count].Unit = varString;
                count++;
            }

            return;
        }

        /// <summary>
        /// Split the string by means of ',' sign and then store the Titles into the HardwareMonitoredDatas.
        /// </summary>
        /// <param name="lineText">Specified string.</param>
        /// <param name="pHardwareMonitoredDatas">Returns HardwareMonitoredDataCollection of the result by reference.</param>
        /// <note> This method is for analyzing the Fourth Line in the record which represents the Titles. </note>
        protected void SplitString4Title( string lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            int count = 0;
            if( lineText.Length == 0 )
            {
                return;
            }

            if( pHardwareMonitoredDatas == null )
            {
                return;
            }

            if( pHardwareMonitoredDatas.Count == 0 )
            {
                return;
            }

            string[] splitStrings = lineText.Split( new char[] { ',' } );
            string title;

            foreach( string varString in splitStrings )
            {
                // The literal Time cell is skipped along with blanks, so count lines up with the
                // sensor columns.
                if( varString.Trim() == "" ||
                    varString.Trim() == "Time" )
                {
                    continue;
                }

                if( count >= pHardwareMonitoredDatas.Count )
                {
                    break;
                }

                // All quote characters are removed; for example "CPU Clock" with its quotes
                // becomes CPU Clock.
                title = varString.Replace("\"",string.Empty).Trim();

                pHardwareMonitoredDatas[count].Title = title;

                count++;
            }

            return;
        }

        /// <summary>
        /// Split the string by means of ',' sign.
        /// </summary>
        /// <param name="lineText">Specified string.</param>
        /// <param name="pTitleSourceDatas">The header datas (type, unit, device UUID and title) of the record.</param>
        /// <param name="pHardwareMonitoredDatas">Returns HardwareMonitoredDataCollection of the result by reference.</param>
        /// <note> This method is for analyzing the lines after the header lines, And adding the result into the HardwareMonitoredDatas </note>
        protected void SplitString4Data( string lineText, ref HardwareMonitoredDataCollection pTitleSourceDatas, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            bool first = true;
            int count = 0;
            
            if( lineText.Length == 0 )
            {
                return;
            }

            if( pTitleSourceDatas == null )
            {
                return;
            }

            if( pTitleSourceDatas.Count == 0 )
            {
                return;
            }

            if( pHardwareMonitoredDatas == null )
            {
                return;
            }

            try
            {
                // Every cell after the first parsed one is read as a value, so a blank or
                // unparsable time cell would shift the columns.
                DateTime dateTime = DateTime.Now;
                string[] splitStrings = lineText.Split( new char[] { ',' } );

                foreach( string varString in splitStrings )
                {
                    // Blank value cells add no entry but are still counted, so later values
                    // stay in their own sensor columns.
                    if( varString.Trim() == "" )
                    {
                        if( !first )
                        {
                            count++;
                        }
                        continue;
                    }

                    if( count >= pTitleSourceDatas.Count )
                    {
                        break;
                    }

                    if( first )
                    {
                        string format = @"G";
                        // "G" with invariant culture matches the writer, for example 01/02/2024
                        // 13:05:07; a mismatch throws, and the caller then clears all results.
                        dateTime = DateTime.ParseExact( varString, format, CultureInfo.InvariantCulture );
                        first = false;
                        continue;
                    }

                    HardwareMonitoredData md = new HardwareMonitoredData();
                    md.Title = pTitleSourceDatas[count].Title;
                    md.Type = pTitleSourceDatas[count].Type;
                    md.DeviceUUID = pTitleSourceDatas[count].DeviceUUID;
                    // Each value row adds one entry per sensor, so the result holds rows times
                    // sensors items in file order.
                    md.Value = BasicMath.ToSingle( varString, false );
                    md.Unit = pTitleSourceDatas[count].Unit;
                    md.DetectionTime = dateTime;

                    pHardwareMonitoredDatas.Add( md );

                    count++;

                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Translates to sensore type by analyzing the specified string.
        /// </summary>
        /// <param name="textToken">the specified string which represents the type.</param>
        /// <returns>returns Sensor Type value indicating the result.</returns>
        protected SensorTypes TranslateToSensorType( string textToken )
        {
            SensorTypes sensorType = new SensorTypes();

            // Empty input returns the default enum value, the same as an unrecognized name.
            if( textToken.Length == 0 )
            {
                return sensorType;
            }

            // The match ignores case against the enum names, so "power" and "POWER" both map to
            // Power.
            if( string.Compare( textToken, SensorTypes.Clock.ToString(), true ) == 0 )
            {
                sensorType = SensorTypes.Clock;
            }
            else if( string.Compare( textToken, SensorTypes.Power.ToString(), true ) == 0 )
            {
                sensorType = SensorTypes.Power;
            }
            else if( string.Compare( textToken, SensorTypes.Temperature.ToString(), true ) == 0 )
            {
                sensorType = SensorTypes.Temperature;
            }
            else if( string.Compare( textToken, SensorTypes.Voltage.ToString(), true ) == 0 )
            {
                sensorType = SensorTypes.Voltage;
            }

            return sensorType;
        }


        #endregion


        private void SplitString4DeviceUUID(string lineText, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
          bool first = true;
          int count = 0;
          if (lineText.Length == 0)
          {
            return;
          }

          if (pHardwareMonitoredDatas == null)
          {
            return;
          }

          if (pHardwareMonitoredDatas.Count == 0)
          {
            return;
          }

          string[] splitStrings = lineText.Split(new char[] { ',' });

          foreach (string varString in splitStrings)
          {

            if (varString.Trim() == "" && first != false)
            {
              first = false;
              continue;
            }
           
            if (count >= pHardwareMonitoredDatas.Count)
            {
              break;
            }
            Console.WriteLine("SplitString4Unit: DeviceUUID = {0}", varString );
            // A DeviceUUID that is not numeric, or is out of UInt16 range, throws; the caller then
            // discards the whole file.
            pHardwareMonitoredDatas[count].DeviceUUID = Convert.ToUInt16(varString);
            count++;
          }

          return;
        }
        /// <summary>
        /// Retrieves the hardware monitor values by the specified 'pickDateTime'.
        /// </summary>
        /// <param name="pickDateTime">the specified detect date.</param>
        /// <param name="pHardwareMonitoredDatas">returns the result.</param>
        private void RetrieveHardwareMonitorDatas( DateTime pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            if( pHardwareMonitoredDatas == null )
            {
                return;
            }

            if( pHardwareMonitoredDatas.Count > 0 )
            {
                // Clear up the old data.
                pHardwareMonitoredDatas.Clear();
            }

            // The writer and this reader both build the file name with RetrieveFileName, so a
            // day's file is found again only if that naming stays the same.
            string fileName = LogFile.RetrieveFileName( pickDateTime );

            if( fileName.Length == 0 )
            {
                return;
            }

            if( !System.IO.File.Exists( fileName ) )
            {
                return;
            }

            try
            {
                string lineText;
                int countIndex = 0;
                HardwareMonitoredDataCollection sourceDatas = new HardwareMonitoredDataCollection();

                using( StreamReader reader = new StreamReader( fileName ) )
                {
                    do
                    {
                        lineText = reader.ReadLine();

                        // Empty lines are skipped without moving the header index, so blank lines
                        // inside the header do not shift rows. The continue also reaches the while
                        // test, which ends the loop at end of file.
                        if( string.IsNullOrEmpty( lineText ) )
                        {
                            continue;
                        }
                      
                        if( countIndex == 0 )
                        {
                            // Process the First Line by calling the "SplitString4Type" method.
                            this.SplitString4Type( lineText, ref sourceDatas );
                            countIndex++;
                        }
                        else if( countIndex == 1 )
                        {
                            // Process the Second Line by calling the "SplitString4Unit" method.
                            this.SplitString4Unit( lineText, ref sourceDatas );
                            countIndex++;
                        }
                        else if (countIndex == 2)
                        {
                          // Process the Third Line by calling the "SplitString4DeviceUUID" method.
                          this.SplitString4DeviceUUID(lineText, ref sourceDatas);
                          countIndex++;
                        }
                        else if( countIndex == 3 )
                        {
                            // Process the Fourth Line by calling the "SplitString4Title" method.
                            this.SplitString4Title( lineText, ref sourceDatas );
                            countIndex++;
                        }
                        else
                        {
                            // Process the rest Lines by calling the "SplitString4Data" method.
                            this.SplitString4Data( lineText, ref sourceDatas, ref pHardwareMonitoredDatas );
                        }

                    } while( lineText != null );
                }
            }
            catch
            {
                // Any failure while parsing discards rows already read, so the caller gets either
                // the whole day or nothing.
                if( pHardwareMonitoredDatas.Count > 0 )
                {
                    // Clear up the old data.
                    pHardwareMonitoredDatas.Clear();
                }
            }

        }

        /// <summary>
        /// Retrieves the hardware monitor values by the specified 'pickDateTime'.
        /// </summary>
        /// <param name="pickDateTime">the specified detect date.</param>
        /// <param name="pHardwareMonitoredDatas">returns the result.</param>
        private void RetrieveHardwareMonitorDatasOrg( DateTime pickDateTime, ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            // This reader expects the older three-row header with no DeviceUUID row.
            if( pHardwareMonitoredDatas == null )
            {
                return;
            }

            if( pHardwareMonitoredDatas.Count > 0 )
            {
                // Clear up the old data.
                pHardwareMonitoredDatas.Clear();
            }

            string fileName = LogFile.RetrieveFileName( pickDateTime );

            if( fileName.Length == 0 )
            {
                return;
            }

            if( !System.IO.File.Exists( fileName ) )
            {
                return;
            }

            try
            {
                string lineText;
                int countIndex = 0;
                HardwareMonitoredDataCollection sourceDatas = new HardwareMonitoredDataCollection();

                using( StreamReader reader = new StreamReader( fileName ) )
                {
                    do
                    {
                        lineText = reader.ReadLine();

                        if( string.IsNullOrEmpty( lineText ) )
                        {
                            continue;
                        }

                        if( countIndex == 0 )
                        {
                            // Process the First Line by calling the "SplitString4Type" method.
                            this.SplitString4Type( lineText, ref sourceDatas );
                            countIndex++;
                        }
                        else if( countIndex == 1 )
                        {
                            // Process the Second Line by calling the "SplitString4Unit" method.
                            this.SplitString4Unit( lineText, ref sourceDatas );
                            countIndex++;
                        }
                        else if( countIndex == 2 )
                        {
                            // Process the Third Line by calling the "SplitString4Title" method.
                            this.SplitString4Title( lineText, ref sourceDatas );
                            countIndex++;
                        }
                        else
                        {
                            // Process the rest Lines by calling the "SplitString4Data" method.
                            this.SplitString4Data( lineText, ref sourceDatas, ref pHardwareMonitoredDatas );
                        }

                    } while( lineText != null );
                }
            }
            catch
            {
                if( pHardwareMonitoredDatas.Count > 0 )
                {
                    // Clear up the old data.
                    pHardwareMonitoredDatas.Clear();
                }
            }

        }
    }
}
