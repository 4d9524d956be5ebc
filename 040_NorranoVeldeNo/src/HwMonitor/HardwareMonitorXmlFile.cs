/*
 * Supplies simulated sensor readings by loading SensorData.xml from the directory returned by
 * WorkingDirectory.GetCurrentDirectory(true), using HardwareMonitoredDataFile. The constructor
 * builds the path, marks the monitor supported and counts fans, voltages and temperatures; these
 * counts stay zero while the file is absent. Every query goes through a private reader that keeps
 * a collection's contents if its first entry is under four seconds old and otherwise reads the
 * file again. After a query returns data, the counts are rebuilt if they are still zero, so a file
 * that appears after start-up is picked up.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.IO;

using Norrano.VeldeNo.SystemManagement;
using Norrano.SystemManagement;

namespace Norrano.VeldeNo.HwMonitor
{
    internal class HardwareMonitorXmlFile : HardwareMonitor
    {
        const string XML_SENSOR_DATA_FILE_NAME = "SensorData.xml";   // The file name of sensor data for Simulated Hardware.

        /// <summary>
        /// Cache used by the per-sensor-type query. The timestamps of its entries decide whether
        /// the file is read again.
        /// </summary>
        private HardwareMonitoredDataCollection m_allDataCollection;

        public HardwareMonitorXmlFile() 
        {
            m_allDataCollection = new HardwareMonitoredDataCollection();

            string szExecutingAssemblyPath = WorkingDirectory.GetCurrentDirectory(true);
            string szSensorDataFileName = XML_SENSOR_DATA_FILE_NAME;

            SensorDataFilePath = Path.Combine(szExecutingAssemblyPath, szSensorDataFileName);

            Supported = true;
            EnableMultiLanguage = true;
            InitMemberVariables();
        }

        public string SensorDataFilePath { get; protected set; }

        /// <summary>
        /// Counts are recomputed only when data came back and FanCount is still zero.
        /// </summary>
        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref pHwMonitoredDataCollection);

                // If Sensor Data is updated after an application is actuated.
                if (pHwMonitoredDataCollection.Count > 0 && FanCount == 0)
                {
                    InitMemberVariables();
                }
            }
            catch
            {
                throw;
            }
        }

        public override void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection, bool bFrequencyDatas)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref pHwMonitoredDataCollection);

                // If Sensor Data is updated after an application is actuated.
                if (pHwMonitoredDataCollection.Count > 0 && FanCount == 0)
                {
                    InitMemberVariables();
                }
            }
            catch
            {
                throw;
            }
        }

        public override void GetCurrentMonitoredData(SENSOR_TYPE sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)
        {
            try
            {
                RetrieveCurrentMonitoredData(ref m_allDataCollection);
                RetrieveCurrentMonitoredData(sensorType, ref m_allDataCollection, ref pHwMonitoredDataCollection);

                // If Sensor Data is updated after an application is actuated.
                if (m_allDataCollection.Count > 0)
                {
                    // Here a zero in any of the three counts triggers a recount, whereas the other
                    // two queries check FanCount only.
                    if (FanCount == 0 || VoltageCount == 0 || TemperatureCount == 0)
                    {
                        InitMemberVariables();
                    }
                }   
            }
            catch
            {
                throw;
            }
        }

        private void InitMemberVariables()
        {
            // Counts are reset first, so they read zero whenever the path is unset or empty or the
            // file does not exist.
            FanCount = 0;
            VoltageCount = 0;
            TemperatureCount = 0;

            if (SensorDataFilePath == null)
            {
                return;
            }

            if (SensorDataFilePath.Length == 0)
            {
                return;
            }

            if (!File.Exists(SensorDataFilePath))
            {
                return;
            }

            // A fresh, empty collection skips the four-second cache check, so counting always
            // reads the file.
            HardwareMonitoredDataCollection allHwMonitorData = new HardwareMonitoredDataCollection();
            HardwareMonitoredDataCollection hwMonitorData = new HardwareMonitoredDataCollection();

            RetrieveCurrentMonitoredData(ref allHwMonitorData);

            RetrieveCurrentMonitoredData(SENSOR_TYPE.Fan, ref allHwMonitorData, ref hwMonitorData);
            FanCount = hwMonitorData.Count;

            RetrieveCurrentMonitoredData(SENSOR_TYPE.Voltage, ref allHwMonitorData, ref hwMonitorData);
            VoltageCount = hwMonitorData.Count;

            RetrieveCurrentMonitoredData(SENSOR_TYPE.Temperature, ref allHwMonitorData, ref hwMonitorData);
            TemperatureCount = hwMonitorData.Count;

        }

        private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)
        {
            // The age of a collection is taken from its first entry only. For example, an entry
            // stamped 2.5 s ago gives 2.5 < 4, so the contents are returned untouched. An entry
            // stamped 4 s or more ago causes the collection to be cleared and refilled.
            DateTime dateTimeNow = DateTime.Now;
            TimeSpan detectionInterval = new TimeSpan();

            // Applying the cache mechanism.
            if (pHwMonitoredDataCollection.Count > 0)
            {
                // Checks the current time if the number of cache data is exists.
                foreach (HardwareMonitoredData cacheData in pHwMonitoredDataCollection)
                {
                    detectionInterval = dateTimeNow - cacheData.DetectionTime;
                    break;
                }

                // Compare the interval between the current time and the time saved in the cache.
                if (detectionInterval.TotalSeconds < 4) // Seconds
                {
                    return;
                }

                pHwMonitoredDataCollection.Clear();
            }

            HardwareMonitoredDataFile hwDataFile;
            try
            {
                // A new HardwareMonitoredDataFile is created for each refresh and reads into the
                // collection, which is empty or has just been cleared. Exceptions from
                // construction or Read reach the caller.
                hwDataFile = new HardwareMonitoredDataFile(SensorDataFilePath);                
                hwDataFile.Read(ref pHwMonitoredDataCollection);
            }                                     
            catch
            {
                throw;
            }
        }  // End of private void RetrieveCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDataCollection)
    }
}
