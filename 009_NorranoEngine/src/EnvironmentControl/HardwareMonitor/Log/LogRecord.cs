using System;
using System.IO;
using System.Text;
using System.Globalization;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Present a basic class that used to process the records of hardware monitor.
    /// </summary>
    public class LogRecord : LogFile
    {
        #region Public members of LogRecord

        /// <summary>
        /// LogRecord's constructor.
        /// </summary>
        public LogRecord()
        {            
            // Initialize the member variables
            this.InitMemberVariables();
            // Create the LogRecord's working directory when it does not exist.
            this.CreateLogDirectory();
        }

        /// <summary>
        /// Get full file path for the record.
        /// </summary>
        public string FileName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Represent the data of the log.
        /// </summary>
        public DateTime Day
        {
            get;
            protected set;
        }

        /// <summary>
        /// detected timestamp of the last logged data.
        /// </summary>
        public DateTime LastLoggedTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// Represent the interval to log the data. It uses TimeSpan(0, 0, 5) by default.
        /// </summary>
        public TimeSpan LoggingInterval
        {
            get;
            set;
        }

        /// <summary>
        /// Log the hardware monitor values to the record.
        /// </summary>
        /// <param name="pHardwareMonitoredDatas">the specified datas.</param>
        public virtual void Log( ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            this.WriteLog( ref pHardwareMonitoredDatas );
        }

        /// <summary>
        /// Check the log file is existed.
        /// </summary>
        /// <returns>if the log file existed, returns TRUE; otherwise, returns FALSE.</returns>
        public bool IsFileExist()
        {
            // Set the default values for return result.
            bool isExisted = false;

            // An empty path counts as no file, which avoids calling File.Exists with an empty
            // string.
            if( this.FileName.Length == 0 )
            {
                return isExisted;
            }
            
            isExisted = File.Exists( this.FileName );

            return isExisted;
        }

        /// <summary>
        /// Delete the log file is existed.
        /// </summary>
        public void DeleteFile()
        {
            if( this.FileName.Length == 0 )
            {
                return;
            }

            if( !File.Exists( this.FileName ) )
            {
                return;
            }

            File.Delete( this.FileName );
        }
        #endregion

        #region Protected members of LogRecord
        /// <summary>
        /// Write the hardware monitor values to the the record.
        /// </summary>
        /// <param name="pHardwareMonitoredDatas">the specified datas.</param>
        protected virtual void WriteLog( ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            // An empty collection writes nothing and leaves Day, FileName and LastLoggedTime
            // unchanged.
            if( pHardwareMonitoredDatas.Count == 0 )
            {
                return;
            }
            DateTime dateTime = DateTime.Now;

            #region for day refresh

            // The file is switched when the date rolls over or when the current file has vanished,
            // so a deleted log gets recreated with headers on the next write.
            if( ( this.Day != dateTime.Date ) || !File.Exists( this.FileName ) )
            {
                this.Day = dateTime.Date;
                this.FileName = LogRecord.RetrieveFileName( this.Day );

                // An existing non-empty file is appended to as is; its headers are never checked
                // against the current sensor list, so a changed sensor set gives data columns that
                // no longer match the headers.
                if( !this.OpenExistingLogFile() )
                {
                    this.CreateNewLogFile( ref pHardwareMonitoredDatas );
                }
            }
            #endregion

            #region wirte the log

            try
            {
                // FileShare.ReadWrite lets the decoder read the file while the recorder keeps
                // appending to it.
                using( StreamWriter writer = new StreamWriter( new FileStream( this.FileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite ) ) )
                {
                    // Write DateTime
                    writer.Write( dateTime.ToString( "G", CultureInfo.InvariantCulture ) );
                    writer.Write( "," );

                    for( int i = 0; i < pHardwareMonitoredDatas.Count; i++ )
                    {
                        // Write datas
                        writer.Write( pHardwareMonitoredDatas[i].Value.ToString( "R", CultureInfo.InvariantCulture ) );

                        if( i < pHardwareMonitoredDatas.Count - 1 )
                        {
                            writer.Write( "," );
                        }
                        else
                        {
                            writer.WriteLine();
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
                // LastLoggedTime is updated even when the write throws, so it marks the last
                // attempt, not the last successful write.
                this.LastLoggedTime = dateTime;
            }

            #endregion
        }

        /// <summary>
        /// Open existing log file that in the working folder.
        /// </summary>
        /// <returns>if the open it successfully, returns TRUE; otherwise, returns FALSE.</returns>
        protected virtual bool OpenExistingLogFile()
        {
            // Set the default values for return result.
            bool isOpened = false;
            
            if( !File.Exists( this.FileName ) )
            {
                return isOpened;
            }
            
            try
            {
                string firstLine;
                using( StreamReader reader = new StreamReader( this.FileName ) )
                {
                    // Only the first line is checked; a file that has only a partial header still
                    // counts as opened and no header gets rewritten.
                    firstLine = reader.ReadLine();
                }

                // Check the log fild is empty or not.
                if( string.IsNullOrEmpty( firstLine ) )
                {
                    // An empty file returns false so the caller overwrites it with a fresh header.
                    return isOpened;
                }

                //if log file is not empty, open the log file is successfully or not.
                isOpened = true;

            }
            catch
            {
                // A file that exists but cannot be read now is kept and appended to, not rewritten.
                isOpened = true;
            }

            return isOpened;
        }

        /// <summary>
        /// Create a new log file that in the working folder.
        /// </summary>
        /// <remarks> Format: 
        /// [Sensor Type]     Power,       Clock
        /// [Unit]      "Wat",      "MHz"
        /// [Device UUID]     UUID,       UUID
        /// [Title]     "Time",      "Power", "Clock"
        /// [DateTime]  Value,      Value
        /// </remarks>
        /// <param name="pHardwareMonitoredDatas">the specified datas.</param>
        protected virtual void CreateNewLogFile( ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            // With no sensors no file is created, so the next write finds no file and tries again.
            if( pHardwareMonitoredDatas.Count == 0 )
            {
                return;
            }
            #region Create a new log file.
            // The file is overwritten (append is false), and these four header rows must stay in
            // the order Type, Unit, DeviceUUID, Title, because the decoder reads lines by
            // position.
            using( StreamWriter writer = new StreamWriter( this.FileName, false, Encoding.UTF8) )
            {
                //Write Type
                writer.Write( "," );
                for( int i = 0; i < pHardwareMonitoredDatas.Count; i++ )
                {
                  writer.Write( pHardwareMonitoredDatas[i].Type.ToString() );

                  if( i < pHardwareMonitoredDatas.Count - 1 )
                  {
                    writer.Write( "," );
                  }
                  else
                  {
                    writer.WriteLine();
                  }
                }

                //Write Unit
                writer.Write( "," );
                for( int i = 0; i < pHardwareMonitoredDatas.Count; i++ )
                {
                  writer.Write( pHardwareMonitoredDatas[i].Unit );

                  if( i < pHardwareMonitoredDatas.Count - 1 )
                  {
                    writer.Write( "," );
                  }
                  else
                  {
                    writer.WriteLine();
                  }
                }

                // Write Device UUID
                writer.Write("," );
                for (int i = 0; i < pHardwareMonitoredDatas.Count; i++)
                {
                  // The decoder reads this value back with Convert.ToUInt16, so it must print as a
                  // plain unsigned number.
                  writer.Write(pHardwareMonitoredDatas[i].DeviceUUID.ToString());

                  if (i < pHardwareMonitoredDatas.Count - 1)
                  {
                    writer.Write(",");
                  }
                  else
                  {
                    writer.WriteLine();
                  }
                }
                //Write Title
                writer.Write( "Time," );
                for( int i = 0; i < pHardwareMonitoredDatas.Count; i++ )
                {
                    // Titles are quoted here and the decoder strips every quote; a title that
                    // contains a comma would still split into two columns.
                    writer.Write( '"' );
                    writer.Write( pHardwareMonitoredDatas[i].Title );
                    writer.Write( '"' );

                    if( i < pHardwareMonitoredDatas.Count - 1 )
                    {
                        writer.Write( "," );
                    }
                    else
                    {
                        writer.WriteLine();
                    }
                }
            }
            #endregion

        }

        /// <summary>
        /// Create a new log file that in the working folder.
        /// </summary>
        /// <remarks> Format: 
        /// [Sensor Type]     Power,       Clock
        /// [Unit]      "Wat",      "MHz"
        /// [Title]     "Time",      "Power", "Clock"
        /// [DateTime]  Value,      Value
        /// </remarks>
        /// <param name="pHardwareMonitoredDatas">the specified datas.</param>
        protected virtual void CreateNewLogFileOrg( ref HardwareMonitoredDataCollection pHardwareMonitoredDatas )
        {
            // This version writes only three header rows and has no DeviceUUID row; the four-line
            // reader does not match its output.
            if( pHardwareMonitoredDatas.Count == 0 )
            {
                return;
            }

            #region Create a new log file.
            using( StreamWriter writer = new StreamWriter( this.FileName, false, Encoding.UTF8 ) )
            {
                //Write Type
                writer.Write( "," );
                for( int i = 0; i < pHardwareMonitoredDatas.Count; i++ )
                {
                    writer.Write( pHardwareMonitoredDatas[i].Type.ToString() );

                    if( i < pHardwareMonitoredDatas.Count - 1 )
                    {
                        writer.Write( "," );
                    }
                    else
                    {
                        writer.WriteLine();
                    }
                }

                //Write Unit
                writer.Write( "," );
                for( int i = 0; i < pHardwareMonitoredDatas.Count; i++ )
                {
                    writer.Write( pHardwareMonitoredDatas[i].Unit.ToString() );

                    if( i < pHardwareMonitoredDatas.Count - 1 )
                    {
                        writer.Write( "," );
                    }
                    else
                    {
                        writer.WriteLine();
                    }
                }

                //Write Title
                writer.Write( "Time," );
                for( int i = 0; i < pHardwareMonitoredDatas.Count; i++ )
                {
                    writer.Write( '"' );
                    writer.Write( pHardwareMonitoredDatas[i].Title );
                    writer.Write( '"' );

                    if( i < pHardwareMonitoredDatas.Count - 1 )
                    {
                        writer.Write( "," );
                    }
                    else
                    {
                        writer.WriteLine();
                    }
                }
            }
            #endregion

        }
        #endregion

        #region Private members of LogRecord
        /// <summary>
        /// Initilize objects for LogRecord.
        /// </summary>
        private void InitObjects()
        {

        }

        /// <summary>
        /// Initilize member variables for LogRecord.
        /// </summary>
        private void InitMemberVariables()
        {
            // Day starts at MinValue so the first WriteLog always sees a new day and resolves the
            // real file name.
            this.Day = DateTime.MinValue;
            this.LastLoggedTime = DateTime.MinValue;
            // 5 seconds is the default interval; nothing in this class reads LoggingInterval.
            this.LoggingInterval = new TimeSpan( 0, 0, 5 );
            this.FileName = LogRecord.RetrieveFileName( this.Day );
        }
        #endregion
    }
}
