/*
 * Keeps the hardware alert settings for frequency, voltage, fan and temperature sensors in one XML
 * profile in a hidden Profile folder under the directory WorkingDirectory reports; the path is
 * fixed in the constructor. Loading reads the file when it exists and otherwise builds defaults
 * from the sensors the hardware monitor reports now and writes them, so the first load also
 * creates the profile. A cycle detection time travels with the lists and defaults to 3. The
 * hardware monitor is created on first use and shared by the default builder and
 * RenewSensorDataInAlertConfig, which refreshes fan and temperature limits from live readings.
 * Most failures are logged to the console with the method name and rethrown; malformed XML met
 * while reading only the cycle time instead causes the profile to be rebuilt.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Norrano.VeldeNo.Preferences;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.HwMonitor;
using Norrano.VeldeNo.SystemManagement;
using Norrano.SystemManagement;

namespace Norrano.VeldeNo.Preferences
{
    public class SystemAlertDataConfigManager
    {
        /// <summary>
        /// Resolving the path also creates the profile folder when it is missing, so constructing
        /// an instance touches the file system; the profile file itself is not created here.
        /// </summary>
        public SystemAlertDataConfigManager()
        {
            string strFilePath = string.Empty;

            RetrieveProfileFilePath(out strFilePath);
            this.SystemAlertConfigFilePath = strFilePath;
        }
        #region properties
        public string SystemAlertConfigFilePath { get; set; }
        #endregion
        #region Public 
        /// <summary>
        /// Matches each fan and temperature config to live readings of the same sensor type by
        /// DeviceUUID and overwrites its CurrentLimitValue with the reading. A config with no match
        /// keeps its old value, a reading with no config is ignored, and when several readings
        /// match, the last one wins. Frequency and voltage configs are not touched, and nothing is
        /// written to the file; SaveAlertConfig does that. Every config is compared with every
        /// reading, so the cost grows with configs times readings.
        /// </summary>
        public void RenewSensorDataInAlertConfig(ref List<SystemAlertDataConfig> pFanAlertConfigs, 
                                                ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            HardwareMonitoredDataCollection tmpCollection = new HardwareMonitoredDataCollection();

            try 
            { 
                if(m_hwMonitorMgr == null)
                    m_hwMonitorMgr = new Norrano.VeldeNo.HwMonitor.HardwareMonitorHwRegister();

                // One snapshot is taken per call and used by both loops, so all refreshed limits
                // come from the same reading.
                m_hwMonitorMgr.GetCurrentMonitoredData(ref tmpCollection);

                //
                // find DeviceUUid and reflash CurrentLimitValue
                //
                foreach(SystemAlertDataConfig item in pFanAlertConfigs)
                {
                    foreach(HardwareMonitoredData monitoredData in tmpCollection)
                    {
                        if(monitoredData.Type == SENSOR_TYPE.Fan && item.DeviceUUID == monitoredData.DeviceUUID)
                        {
                            item.CurrentLimitValue = monitoredData.Value;
                        }
                    }
                }

                foreach(SystemAlertDataConfig item in pTemperatureAlertConfigs)
                {
                    foreach(HardwareMonitoredData monitoredData in tmpCollection)
                    {
                        if(monitoredData.Type == SENSOR_TYPE.Temperature && item.DeviceUUID == monitoredData.DeviceUUID)
                        {
                            item.CurrentLimitValue = monitoredData.Value;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes all four lists and the cycle time to the profile. The write is skipped without
        /// error when the fan or temperature list is empty; see UpdateAlertConfigFile.
        /// </summary>
        public void SaveAlertConfig(int cycleDetectionTime, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
                                                            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                                            ref List<SystemAlertDataConfig> pFanAlertConfigs, 
                                                            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                UpdateAlertConfigFile(cycleDetectionTime, ref pFrequencyAlertConfigs,
                                                          ref pVoltageAlertConfigs,
                                                          ref pFanAlertConfigs,
                                                          ref pTemperatureAlertConfigs);
                
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Yields 3 when no profile file exists; this path reads but does not create the file.
        /// </summary>
        public void GetCycleDetectionTime(ref int cycleDetectionTime)
        {
            try
            {
                this.RetrieveCycleDetectionTime(ref cycleDetectionTime);
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Fills only the fan and temperature lists; the frequency and voltage entries read from
        /// the file are dropped.
        /// </summary>
        public void LoadAlertConfig(ref int cycleDetectionTime, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                LoadAlertDefaultConfig(ref cycleDetectionTime,
                                        ref pFanAlertConfigs,
                                         ref pTemperatureAlertConfigs);
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads the existing profile when there is one and builds and writes defaults only when
        /// the file is missing. The frequency and voltage lists are local and are discarded after
        /// the call.
        /// </summary>
        public void LoadAlertDefaultConfig(ref int cycleDetectionTime, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                List<SystemAlertDataConfig> dataFrequencyItems = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> dataVoltageItems = new List<SystemAlertDataConfig>();

                RetrieveAlertConfigFromFile(ref cycleDetectionTime,
                                            ref dataFrequencyItems,
                                            ref dataVoltageItems,
                                            ref pFanAlertConfigs,
                                            ref pTemperatureAlertConfigs);
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }
        /// <summary>
        /// Fills all four lists; each list passed in is cleared before it is filled, so anything it
        /// held before is lost.
        /// </summary>
        public void LoadAlertConfig(ref int cycleDetectionTime, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, 
                                                                ref List<SystemAlertDataConfig> pVoltageAlertConfigs, 
                                                                ref List<SystemAlertDataConfig> pFanAlertConfigs, 
                                                                ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                RetrieveAlertConfigFromFile(ref cycleDetectionTime, 
                                            ref pFrequencyAlertConfigs, 
                                            ref pVoltageAlertConfigs, 
                                            ref pFanAlertConfigs, 
                                            ref pTemperatureAlertConfigs);
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Regenerates the profile from the current sensors: deleting the file first makes
        /// RetrieveAlertConfigFromFile take its default branch and write a fresh file. The lists
        /// built on the way are local and dropped, so callers must load again to see the new
        /// values. With an empty path the delete is skipped and the default builder throws
        /// ArgumentException.
        /// </summary>
        public void CreateAlertConfig()
        {
            string strFilePath = string.Empty;
            int cycleDetectionTime = 0;

            strFilePath = this.SystemAlertConfigFilePath;
            if(strFilePath.Length > 0)
            {
                if (File.Exists(strFilePath) == true)
                {
                    File.Delete(strFilePath);
                }
            }

            //
            // Get Frequency, Voltage, Fan and Temperature data
            //
            List<SystemAlertDataConfig> dataFrequencyItems = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> dataVoltageItems = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> dataFanItems = new List<SystemAlertDataConfig>();
            List<SystemAlertDataConfig> dataTemperatureItems = new List<SystemAlertDataConfig>();

            RetrieveAlertConfigFromFile(ref cycleDetectionTime, 
                                        ref dataFrequencyItems, 
                                        ref dataVoltageItems, 
                                        ref dataFanItems, 
                                        ref dataTemperatureItems);
        }
        #endregion
        #region Private
        /// <summary>
        /// Starts from the default of 3 so that a missing file still yields a usable value; when
        /// the file exists, the reader overwrites it.
        /// </summary>
        private void RetrieveCycleDetectionTime(ref int cycleDetectionTime)
        {
            string strFilePath = string.Empty;

            try
            {
                cycleDetectionTime = VAL_MAX_CYCLE_DETECTION;

                strFilePath = this.SystemAlertConfigFilePath;

                // check file is exist or not?
                if (File.Exists(strFilePath) == true)
                {
                    this.ReadCycleDetectionTimeFromFile(strFilePath, 
                                                        ref cycleDetectionTime);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }

        }

        /// <summary>
        /// Chooses between reading and creating the file, so after a successful call the profile is
        /// on disk and all four lists hold its contents.
        /// </summary>
        private void RetrieveAlertConfigFromFile(ref int cycleDetection,
                                                ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, 
                                                ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                                ref List<SystemAlertDataConfig> pFanAlertConfigs, 
                                                ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            string strFilePath = string.Empty;
            
            try
            {
                strFilePath = this.SystemAlertConfigFilePath;

                // check file is exist or not?
                if (File.Exists(strFilePath) == true)
                {
                    this.ReadAlertProbeConfigFromFile(strFilePath, 
                                                      ref cycleDetection,
                                                      ref pFrequencyAlertConfigs,
                                                      ref pVoltageAlertConfigs,
                                                      ref pFanAlertConfigs, 
                                                      ref pTemperatureAlertConfigs);
                }
                else
                {
                    this.CreateDefaultAlertProbeConfigFile(strFilePath, 
                                                         ref cycleDetection,
                                                         ref pFrequencyAlertConfigs,
                                                         ref pVoltageAlertConfigs,
                                                         ref pFanAlertConfigs,
                                                         ref pTemperatureAlertConfigs);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds one config per live sensor reading and sorts them into four lists by sensor type,
        /// then writes them with a cycle time of 3, replacing any existing file. Frequency and
        /// voltage entries are read-only with zero limits and ranges. Fan entries start at 1500
        /// within 600 to 10000 in steps of 100, and temperature entries start at 40 within 0 to 100
        /// in steps of 1.
        /// </summary>
        private void CreateDefaultAlertProbeConfigFile(string xmlFilePath,
                                                ref int cycleDection,
                                                ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
                                                ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                                ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                                ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            // Checked before the lists are cleared, so an empty path leaves the caller's lists as
            // they were.
            if (xmlFilePath.Length == 0) { throw new ArgumentException(); }

            // If contain old data, initilize them
            if (pFrequencyAlertConfigs.Count > 0)
            {
                pFrequencyAlertConfigs.Clear();
            }

            if (pVoltageAlertConfigs.Count > 0)
            {
                pVoltageAlertConfigs.Clear();
            }

                if (pFanAlertConfigs.Count > 0)
                {
                    pFanAlertConfigs.Clear();
                }

            if (pTemperatureAlertConfigs.Count > 0)
            {
                pTemperatureAlertConfigs.Clear();
            }

            try
            {
                SystemAlertDataConfigFile dataFile = new SystemAlertDataConfigFile(xmlFilePath);
                Norrano.VeldeNo.HwMonitor.HardwareMonitoredDataCollection tmpCollection = new Norrano.VeldeNo.HwMonitor.HardwareMonitoredDataCollection();

                cycleDection = VAL_MAX_CYCLE_DETECTION;

                // The old file is removed before the sensors are read, so if reading or writing
                // fails there is no profile, and the next load tries to build defaults again.
                if(dataFile.Exists == true)
                {
                    // delete xml file data
                    dataFile.Delete();
                }

                if (m_hwMonitorMgr == null)
                    m_hwMonitorMgr = new Norrano.VeldeNo.HwMonitor.HardwareMonitorHwRegister();

                m_hwMonitorMgr.GetCurrentMonitoredData(ref tmpCollection);

                SystemAlertDataConfig tmpSystemAlertDataConfig;
                // The order of the collection sets the order within each list.
                foreach (Norrano.VeldeNo.HwMonitor.HardwareMonitoredData item in tmpCollection)
                {
                    // Each entry starts with the live reading as its limit, but every listed type
                    // overwrites that; entries of any other sensor type are built and then
                    // discarded.
                    tmpSystemAlertDataConfig = new SystemAlertDataConfig();
                    tmpSystemAlertDataConfig.Title = item.Title;
                    tmpSystemAlertDataConfig.DeviceUUID = item.DeviceUUID;
                    tmpSystemAlertDataConfig.CurrentLimitValue = item.Value;
                    tmpSystemAlertDataConfig.Unit = item.Unit;
                    tmpSystemAlertDataConfig.DisplayItem = true;
                    tmpSystemAlertDataConfig.Type = item.Type;

                    switch (item.Type)
                    {
                        case SENSOR_TYPE.Frequency:
                            tmpSystemAlertDataConfig.EnableAudio = false;
                            tmpSystemAlertDataConfig.CurrentLimitValue = 0.0f;
                            tmpSystemAlertDataConfig.ReadOnly = true;
                            tmpSystemAlertDataConfig.LimitValueRange.MaximumValue = 0;
                            tmpSystemAlertDataConfig.LimitValueRange.BaseValue = 0;
                            tmpSystemAlertDataConfig.LimitValueRange.Increment = 0;
                            tmpSystemAlertDataConfig.LimitValueRange.Precision = 0;
                            pFrequencyAlertConfigs.Add(tmpSystemAlertDataConfig);
                            break;
                        case SENSOR_TYPE.Voltage:
                            tmpSystemAlertDataConfig.EnableAudio = false;
                            tmpSystemAlertDataConfig.CurrentLimitValue = 0.0f;
                            tmpSystemAlertDataConfig.ReadOnly = true;
                            tmpSystemAlertDataConfig.LimitValueRange.MaximumValue = 0;
                            tmpSystemAlertDataConfig.LimitValueRange.BaseValue = 0;
                            tmpSystemAlertDataConfig.LimitValueRange.Increment = 0;
                            tmpSystemAlertDataConfig.LimitValueRange.Precision = 0;
                            pVoltageAlertConfigs.Add(tmpSystemAlertDataConfig);
                            break;
                        case SENSOR_TYPE.Fan:
                            tmpSystemAlertDataConfig.EnableAudio = false;
                            tmpSystemAlertDataConfig.CurrentLimitValue = VAL_FAN_DEFAULT_LIMIT;
                            tmpSystemAlertDataConfig.ReadOnly = false;
                            tmpSystemAlertDataConfig.LimitValueRange.MaximumValue = VAL_FAN_MAX_LIMIT;
                            tmpSystemAlertDataConfig.LimitValueRange.BaseValue = VAL_FAN_MIN_LIMIT;
                            tmpSystemAlertDataConfig.LimitValueRange.Increment = VAL_FAN_DEFAULT_STEP;
                            tmpSystemAlertDataConfig.LimitValueRange.Precision = 1;
                            pFanAlertConfigs.Add(tmpSystemAlertDataConfig);
                            break;
                        case SENSOR_TYPE.Temperature:
                            tmpSystemAlertDataConfig.EnableAudio = false;
                            tmpSystemAlertDataConfig.CurrentLimitValue = VAL_TEMPERATURE_DEFAULT_LIMIT;
                            tmpSystemAlertDataConfig.ReadOnly = false;
                            tmpSystemAlertDataConfig.LimitValueRange.MaximumValue = VAL_TEMPERATURE_MAX_LIMIT;
                            tmpSystemAlertDataConfig.LimitValueRange.BaseValue = VAL_TEMPERATURE_MIN_LIMIT;
                            tmpSystemAlertDataConfig.LimitValueRange.Increment = VAL_TEMPERATURE_DEFAULT_STEP;
                            tmpSystemAlertDataConfig.LimitValueRange.Precision = 1;
                            pTemperatureAlertConfigs.Add(tmpSystemAlertDataConfig);
                            break;
                        default:
                            break;
                    }
                }

                // Sequence numbers run on across the lists in the order frequency, voltage,
                // temperature, fan, which differs from the order in which the lists are passed to
                // Write. For example, 2 frequency, 3 voltage, 4 temperature and 2 fan entries get
                // 0-1, 2-4, 5-8 and 9-10.
                int index = 0;
                foreach (SystemAlertDataConfig item in pFrequencyAlertConfigs)
                {
                    item.SequenceNumber = index++;
                }
                foreach (SystemAlertDataConfig item in pVoltageAlertConfigs)
                {
                    item.SequenceNumber = index++;
                }
                
                foreach (SystemAlertDataConfig item in pTemperatureAlertConfigs)
                {
                    item.SequenceNumber = index++;
                }
                foreach (SystemAlertDataConfig item in pFanAlertConfigs)
                {
                    item.SequenceNumber = index++;
                }

                // Written even when some lists are empty, unlike UpdateAlertConfigFile, which
                // skips writing when the fan or temperature list is empty.
                dataFile.Write(cycleDection, 
                                ref pFrequencyAlertConfigs,
                                ref pVoltageAlertConfigs,
                                ref pFanAlertConfigs,
                                ref pTemperatureAlertConfigs);
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Resets the value to 0 before any check, so a thrown ArgumentException or
        /// FileNotFoundException leaves the caller's variable at 0 rather than at the default of 3.
        /// </summary>
        private void ReadCycleDetectionTimeFromFile(string xmlFilePath, ref int cycleDetectionTime)
        {
            cycleDetectionTime = 0;

            // Parameters must be valid.
            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

            // Target file should be exist.
            SystemAlertDataConfigFile dataFile = new SystemAlertDataConfigFile(xmlFilePath);
            if (dataFile.Exists == false)
            {
                throw new FileNotFoundException();
            }

            try
            {
                dataFile.Read(ref cycleDetectionTime);
            }
            catch(XmlException xmlException)
            {
                // Malformed XML is not passed on: the file is deleted and rebuilt from live
                // sensors, and the rebuild sets the cycle time to 3 through the shared ref. The
                // four lists exist only to satisfy the builder and are then discarded.
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, xmlException.Message);
                // case error, create default config file form user again
                if (dataFile.Exists)
                {
                    //
                    // delete xml file data
                    //
                    dataFile.Delete();
                    List<SystemAlertDataConfig> dataFrequencyAlertConfigs = new List<SystemAlertDataConfig>();
                    List<SystemAlertDataConfig> dataVoltageAlertConfigs = new List<SystemAlertDataConfig>();
                    List<SystemAlertDataConfig> dataFanAlertConfigs = new List<SystemAlertDataConfig>();
                    List<SystemAlertDataConfig> dataTemperatureAlertConfigs = new List<SystemAlertDataConfig>();

                    //
                    // create default alert probe config file
                    //
                    this.CreateDefaultAlertProbeConfigFile(xmlFilePath, 
                                                            ref cycleDetectionTime,
                                                            ref dataFrequencyAlertConfigs,
                                                            ref dataVoltageAlertConfigs,
                                                            ref dataFanAlertConfigs,
                                                            ref dataTemperatureAlertConfigs);
                }
            }
            catch (Exception exception)
            {
                // Other failures from Read are logged and rethrown; a failure inside the rebuild
                // above is not caught by this clause and propagates after the builder's own log
                // line.
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Unlike the cycle-time reader, this passes any exception from Read on after logging,
        /// including malformed XML, and does not rebuild the file.
        /// </summary>
        private void ReadAlertProbeConfigFromFile(string xmlFilePath, 
                                                ref int cycleDetectionTime,
                                                ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, 
                                                ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                                ref List<SystemAlertDataConfig> pFanAlertConfigs, 
                                                ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            // Parameters must be valid.
            if (xmlFilePath.Length == 0) { throw new ArgumentException(); }

            // If contain old data, initilize them
            if (pFrequencyAlertConfigs.Count > 0)
            {
                pFrequencyAlertConfigs.Clear();
            }

            if (pVoltageAlertConfigs.Count > 0)
            {
                pVoltageAlertConfigs.Clear();
            }

            if (pFanAlertConfigs.Count > 0)
            {
                pFanAlertConfigs.Clear();
            }

            if (pTemperatureAlertConfigs.Count > 0)
            {
                pTemperatureAlertConfigs.Clear();
            }

            try
            {
                // Target file should be exist.
                SystemAlertDataConfigFile dataFile = new SystemAlertDataConfigFile(xmlFilePath);
                // RetrieveAlertConfigFromFile checks that the file exists before calling, so this
                // only guards against the file disappearing between that check and this one.
                if (dataFile.Exists == false)
                {
                    throw new FileNotFoundException();
                }

                dataFile.Read(ref cycleDetectionTime,
                                ref pFrequencyAlertConfigs,
                                ref pVoltageAlertConfigs,
                                ref pFanAlertConfigs,
                                ref pTemperatureAlertConfigs);
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        private void UpdateAlertConfigFile(int cycleDetection, 
                                                ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
                                                ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                                ref List<SystemAlertDataConfig> pFanAlertConfigs, 
                                                ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            string strFilePath = string.Empty;

            // A negative cycle time is stored as 0; other values are written as given, with no
            // upper bound.
            if(cycleDetection < 0)
            {
                cycleDetection = 0;
            }

            // Nothing is written, and no error is raised, when the fan or temperature list is
            // empty. The frequency and voltage lists may be empty, as on a system without such
            // sensors.
            if (pFanAlertConfigs.Count == 0 ||
                pTemperatureAlertConfigs.Count == 0)
            {
                return;
            }

            try
            {
                strFilePath = this.SystemAlertConfigFilePath;

                // The caller's lists are written as they are; sequence numbers are not reassigned
                // here, unlike in the default builder.
                SystemAlertDataConfigFile dataFile = new SystemAlertDataConfigFile(strFilePath);
                dataFile.Write(cycleDetection, 
                                ref pFrequencyAlertConfigs,
                                ref pVoltageAlertConfigs,
                                ref pFanAlertConfigs, 
                                ref pTemperatureAlertConfigs);
            }
            catch (Exception exception)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, exception.Message);
                throw;
            }
        }

        /// <summary>
        /// The result is the Profile folder under the directory WorkingDirectory returns, joined by
        /// Path.Combine with SystemAlertConfig.xml. A missing folder is created and marked hidden;
        /// setting Attributes to Directory plus Hidden replaces any other attributes the new folder
        /// had.
        /// </summary>
        private void RetrieveProfileFilePath(out string pProfileFilePath)
        {
            string strInstallPath = string.Empty;
            string strDefaultProfileDir = string.Empty;
            string strFullPath = string.Empty;
            
            pProfileFilePath = string.Empty;

            strInstallPath = WorkingDirectory.GetCurrentDirectory(true);

            strDefaultProfileDir = Path.Combine(strInstallPath, STR_PROFILE_FOLDER_NAME);
            if (Directory.Exists(strDefaultProfileDir) == false)
            {
                DirectoryInfo info = Directory.CreateDirectory(strDefaultProfileDir);
                info.Attributes = FileAttributes.Directory | FileAttributes.Hidden;

                // Display the creation time for the directory.
                Console.WriteLine("The directory was created successfully at {0}.",
                                  Directory.GetCreationTime(strDefaultProfileDir));
            }

            strFullPath = string.Format("{0}.{1}", STR_SYSTEMALERT_PROFILE_PREFIX_NAME,
                                        STR_SYSTEMALERT_PROFILE_EXTENSION_NAME);

            pProfileFilePath = Path.Combine(strDefaultProfileDir, strFullPath);
        }

        /// <summary>
        /// Gives the same folder as RetrieveProfileFilePath but does not create it or add the file
        /// name.
        /// </summary>
        private void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string strInstallPath = string.Empty;

            pProfilePath = string.Empty;

            strInstallPath = WorkingDirectory.GetCurrentDirectory(true);
            pProfilePath = Path.Combine(strInstallPath, STR_PROFILE_FOLDER_NAME);
        }
        #endregion
        #region data
        /// <summary>
        /// Created on first use by RenewSensorDataInAlertConfig or the default builder, then reused
        /// by both for the life of the instance.
        /// </summary>
        private HardwareMonitor m_hwMonitorMgr = null;
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_SYSTEMALERT_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_SYSTEMALERT_PROFILE_PREFIX_NAME = "SystemAlertConfig";

        /// <summary>
        /// Cycle time written into new default profiles and returned by GetCycleDetectionTime when
        /// no profile file exists.
        /// </summary>
        private const int VAL_MAX_CYCLE_DETECTION = 3;

        /// <summary>
        /// Fan defaults in the units of the sensor readings: the starting limit, the step, and the
        /// upper and lower bounds written into LimitValueRange.
        /// </summary>
        private const int VAL_FAN_DEFAULT_LIMIT = 1500;
        private const int VAL_FAN_DEFAULT_STEP = 100;
        private const int VAL_FAN_MAX_LIMIT = 10000;
        private const int VAL_FAN_MIN_LIMIT = 600;

        /// <summary>
        /// Temperature defaults in the units of the sensor readings, used the same way as the fan
        /// values above.
        /// </summary>
        private const int VAL_TEMPERATURE_DEFAULT_LIMIT = 40;
        private const int VAL_TEMPERATURE_DEFAULT_STEP = 1;
        private const int VAL_TEMPERATURE_MAX_LIMIT = 100;
        private const int VAL_TEMPERATURE_MIN_LIMIT = 0;
        #endregion

    }
}
