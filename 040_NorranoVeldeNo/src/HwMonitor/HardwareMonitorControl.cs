/*
 * Wraps one hardware-monitor backend, picked in Initialize, and keeps the system alert profile as
 * an XML file in a hidden Profile folder under the working directory. The constructor works out
 * the profile path and creates the folder if needed. Initialize must run before any call that
 * reads sensors, because the backend field stays null until then. Loading reads the profile when
 * it exists; when it is missing, a default profile is built from a fresh sensor snapshot, written
 * to disk and returned. Saving writes the caller's lists back but skips the write when the fan or
 * temperature list is empty. Most methods log the exception message with their own name to the
 * console and rethrow it.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.Collections.Generic;
using System.IO;

using Norrano.EasyFunctions;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.SystemManagement;
using Norrano.SystemManagement;

namespace Norrano.VeldeNo.HwMonitor
{
    /// <summary>
    /// Callers build one instance, call Initialize, and then use the sensor, XML and alert profile
    /// methods. The alert methods come in pairs: the two-list forms handle fan and temperature
    /// only, and the four-list forms also carry frequency and voltage.
    /// </summary>
    public class HardwareMonitorControl
    {
        #region [ Private Constant Variables Area ]

        /// <summary>
        /// The folder name and the two file-name parts below are joined by RetrieveProfileFilePath
        /// into Profile/SystemAlertConfig.xml under the working directory.
        /// </summary>
        const string STR_PROFILE_FOLDER_NAME = "Profile";
        const string STR_SYSTEMALERT_PROFILE_EXTENSION_NAME = "xml";
        const string STR_SYSTEMALERT_PROFILE_PREFIX_NAME = "SystemAlertConfig";

        /// <summary>
        /// Cycle detection value used when no profile file exists and when a default profile is
        /// generated or regenerated.
        /// </summary>
        const int VAL_MAX_CYCLE_DETECTION = 3;
        
        /// <summary>
        /// Fan defaults written into each new fan entry: limit 1500, allowed range 600 to 10000,
        /// adjusted in steps of 100.
        /// </summary>
        const int VAL_FAN_DEFAULT_LIMIT = 1500;
        const int VAL_FAN_DEFAULT_STEP = 100;
        const int VAL_FAN_MAX_LIMIT = 10000;
        const int VAL_FAN_MIN_LIMIT = 600;

        /// <summary>
        /// Temperature defaults written into each new temperature entry: limit 40, allowed range 0
        /// to 100, adjusted in steps of 1.
        /// </summary>
        const int VAL_TEMPERATURE_DEFAULT_LIMIT = 40;
        const int VAL_TEMPERATURE_DEFAULT_STEP = 1;
        const int VAL_TEMPERATURE_MAX_LIMIT = 100;
        const int VAL_TEMPERATURE_MIN_LIMIT = 0;

        #endregion
 
        /// <summary>
        /// Stays null until Initialize runs, so any sensor read or default-profile build before
        /// that throws a NullReferenceException. Each Initialize call replaces it with a new
        /// backend.
        /// </summary>
        private HardwareMonitor m_hwMonitorMgr;

        /// <summary>
        /// Holds None from construction until Initialize runs. Afterwards it names the backend
        /// actually in use, not the value the caller asked for.
        /// </summary>
        public HW_MONITOR_SOURCE_TYPE SourceType { get; protected set; }
        /// <summary>
        /// Set by the constructor but writable, and every alert profile read and write takes its
        /// value at call time. An empty string makes File.Exists return false, and the
        /// default-profile builder then throws ArgumentException.
        /// </summary>
        public string SystemAlertConfigFilePath { get; set; }

        /// <summary>
        /// Building an instance has a side effect: the hidden Profile folder is created if it does
        /// not exist. No sensor backend exists yet at this point.
        /// </summary>
        public HardwareMonitorControl()
        {
            string profileFilePath = string.Empty;

            RetrieveProfileFilePath(out profileFilePath);

            SystemAlertConfigFilePath = profileFilePath;

            SourceType = HW_MONITOR_SOURCE_TYPE.None;
        }

        /// <summary>
        /// Turns multi-language on and passes no fan manager to the full overload.
        /// </summary>
        public void Initialize(HW_MONITOR_SOURCE_TYPE sourceType)
        {
            try
            {
                Initialize(sourceType, true, null);
            }
            catch (Exception ex)
            {
                // GetCurrentMethod().Name logs the name of the enclosing method. A bare throw
                // rethrows the same exception with its stack trace, so callers still see the
                // failure.
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same as the single-argument form, but the caller picks the multi-language setting. No
        /// fan manager is passed.
        /// </summary>
        public void Initialize(HW_MONITOR_SOURCE_TYPE sourceType, bool bEnableMultiLanguage)
        {
            try
            {
                Initialize(sourceType, bEnableMultiLanguage, null);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Only HwRegister selects the register backend, and only that backend gets the fan
        /// manager. Every other value, None included, selects the SMI backend, drops the fan
        /// manager argument and records SMI as the source type.
        /// </summary>
        public void Initialize(HW_MONITOR_SOURCE_TYPE sourceType, bool bEnableMultiLanguage, Fan.FanControl oFanManager)
        {
            try
            {
                if (sourceType == HW_MONITOR_SOURCE_TYPE.HwRegister)
                {
                    m_hwMonitorMgr = new HardwareMonitorHwRegister(bEnableMultiLanguage, oFanManager);

                    SourceType = sourceType;
                }
                else
                {
                    m_hwMonitorMgr = new HardwareMonitorSmi(bEnableMultiLanguage);

                    SourceType = HW_MONITOR_SOURCE_TYPE.SMI;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Passes the request for a single sensor type to the backend. How the caller's collection
        /// is filled or replaced is up to that backend.
        /// </summary>
        public void GetCurrentMonitoredData(SENSOR_TYPE sensorType, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            try
            {
                m_hwMonitorMgr.GetCurrentMonitoredData(sensorType, ref pHwMonitoredDatas);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Asks for frequency readings as well, using the two-argument overload.
        /// </summary>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            try
            {
                GetCurrentMonitoredData(ref pHwMonitoredDatas, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The flag goes to the backend unchanged and controls whether frequency readings are
        /// collected.
        /// </summary>
        public void GetCurrentMonitoredData(ref HardwareMonitoredDataCollection pHwMonitoredDatas, bool bFrequencyDatas)
        {
            try
            {
                m_hwMonitorMgr.GetCurrentMonitoredData(ref pHwMonitoredDatas, bFrequencyDatas);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The file object is created before the try block, so an exception from its constructor
        /// reaches the caller without being logged.
        /// </summary>
        public void SaveXML(string xmlFilePath, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            HardwareMonitoredDataFile xmlFile = new HardwareMonitoredDataFile(xmlFilePath);
            try
            {
                xmlFile.Write(ref pHwMonitoredDatas);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Fills the caller's collection from the given XML file. As in SaveXML, a failure while
        /// building the file object is not logged.
        /// </summary>
        public void LoadXML(string xmlFilePath, ref HardwareMonitoredDataCollection pHwMonitoredDatas)
        {
            HardwareMonitoredDataFile xmlFile = new HardwareMonitoredDataFile(xmlFilePath);
            try
            {
                xmlFile.Read(ref pHwMonitoredDatas);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Uses a file object with no path and returns the collection's XML as a string; nothing is
        /// written to disk.
        /// </summary>
        public void ConvertToXmlFormat(ref HardwareMonitoredDataCollection sourceDatas, out string xmlDataBuffer)
        {
            try
            {
                HardwareMonitoredDataFile xmlFile = new HardwareMonitoredDataFile();
                xmlFile.ConvertToXmlFormat(ref sourceDatas, out xmlDataBuffer);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Takes one fresh sensor snapshot and copies each live reading into CurrentLimitValue of
        /// every fan or temperature config whose DeviceUUID and sensor type match. This replaces
        /// the stored limits with current readings. Configs with no match keep their value. If two
        /// readings share a UUID and type, the later one in the collection wins. Frequency and
        /// voltage configs are not touched.
        /// </summary>
        public void RenewSensorDataInAlertConfig(ref List<SystemAlertDataConfig> pFanAlertConfigs, 
                                                 ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            HardwareMonitoredDataCollection hwMonitoredCurrentDataCollection = new HardwareMonitoredDataCollection();
            try
            {
                // A single snapshot is reused for both loops, so fan and temperature values come
                // from the same read.
                m_hwMonitorMgr.GetCurrentMonitoredData(ref hwMonitoredCurrentDataCollection);

                foreach (SystemAlertDataConfig config in pFanAlertConfigs)
                {
                    foreach (HardwareMonitoredData item in hwMonitoredCurrentDataCollection)
                    {
                        if ((item.Type == SENSOR_TYPE.Fan) && (config.DeviceUUID == item.DeviceUUID))
                        {
                            config.CurrentLimitValue = item.Value;
                        }
                    }
                }

                foreach (SystemAlertDataConfig config in pTemperatureAlertConfigs)
                {
                    foreach (HardwareMonitoredData item in hwMonitoredCurrentDataCollection)
                    {
                        if ((item.Type == SENSOR_TYPE.Temperature) && (config.DeviceUUID == item.DeviceUUID))
                        {
                            config.CurrentLimitValue = item.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Saves only the fan and temperature lists with the given cycle value. A negative value is
        /// stored as 0.
        /// </summary>
        public void SaveAlertConfig(int cycleDetectionTime,
                                    ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                    ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                UpdateAlertConfigFile(cycleDetectionTime, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Saves all four lists. The lower-level writer returns without writing when the fan or
        /// temperature list is empty.
        /// </summary>
        public void SaveAlertConfig(int cycleDetectionTime,
                                    ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
                                    ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                    ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                    ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                UpdateAlertConfigFile(cycleDetectionTime, 
                                      ref pFrequencyAlertConfigs, 
                                      ref pVoltageAlertConfigs, 
                                      ref pFanAlertConfigs, 
                                      ref pTemperatureAlertConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns 3 when no profile file exists. Otherwise it returns the stored value, or 3 again
        /// if the file could not be parsed and was rebuilt.
        /// </summary>
        public void GetCycleDetectionTime(ref int cycleDetectionTime)
        {
            try
            {
                RetrieveCycleDetectionTime(ref cycleDetectionTime);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Replaces the contents of both lists with the profile from disk. If the file is missing,
        /// it fills them with defaults from the current sensors and also writes that default file.
        /// </summary>
        public void LoadAlertConfig(ref int cycleDetectionTime,
                                    ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                    ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                RetrieveAlertConfigFromFile(ref cycleDetectionTime, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Behaves the same as LoadAlertConfig: it reads an existing profile and builds defaults
        /// only when the file is missing.
        /// </summary>
        public void LoadAlertDefaultConfig(ref int cycleDetectionTime,
                                           ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                           ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                RetrieveAlertConfigFromFile(ref cycleDetectionTime, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Four-list form of LoadAlertConfig. A missing file is regenerated with entries for all
        /// four sensor types.
        /// </summary>
        public void LoadAlertConfig(ref int cycleDetectionTime, 
                                    ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, 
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
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        #region [ Private Functions Area ]

        /// <summary>
        /// The value starts at 3 and is overwritten only when the file exists.
        /// ReadCycleDetectionTimeFromFile first sets it to 0 and then reads the stored value, or
        /// gets 3 back if it rebuilds a malformed file.
        /// </summary>
        private void RetrieveCycleDetectionTime(ref int cycleDetectionTime)
        {
            string alertConfigFilePath = string.Empty;

            try
            {
                cycleDetectionTime = VAL_MAX_CYCLE_DETECTION;
                alertConfigFilePath = this.SystemAlertConfigFilePath;

                if (File.Exists(alertConfigFilePath))
                {
                    ReadCycleDetectionTimeFromFile(alertConfigFilePath, ref cycleDetectionTime);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// When the file exists, only the fan and temperature lists are read. When it does not, a
        /// full default profile is created. The frequency and voltage entries go into local lists:
        /// they are written to the file but never returned to the caller.
        /// </summary>
        private void RetrieveAlertConfigFromFile(ref int cycleDetection,
                                                 ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                                 ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            string alertConfigFilePath = string.Empty;

            try
            {
                alertConfigFilePath = this.SystemAlertConfigFilePath;

                if (File.Exists(alertConfigFilePath))
                {
                    ReadAlertProbeConfigFromFile(alertConfigFilePath, ref cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                }
                else
                {
                    List<SystemAlertDataConfig> oFrequencyAlertConfig = new List<SystemAlertDataConfig>();
                    List<SystemAlertDataConfig> oVoltageAlertConfig = new List<SystemAlertDataConfig>();

                    CreateDefaultAlertProbeConfigFile(alertConfigFilePath,
                                                      ref cycleDetection,
                                                      ref oFrequencyAlertConfig,
                                                      ref oVoltageAlertConfig,
                                                      ref pFanAlertConfigs,
                                                      ref pTemperatureAlertConfigs);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same choice between reading the file and building defaults as the two-list form, except
        /// that all four caller lists receive the result.
        /// </summary>
        private void RetrieveAlertConfigFromFile(ref int cycleDetection,
                                                 ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
                                                 ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                                 ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                                 ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            string alertConfigFilePath = string.Empty;

            try
            {
                alertConfigFilePath = this.SystemAlertConfigFilePath;

                if (File.Exists(alertConfigFilePath))
                {
                    ReadAlertProbeConfigFromFile(alertConfigFilePath,
                                                 ref cycleDetection,
                                                 ref pFrequencyAlertConfigs,
                                                 ref pVoltageAlertConfigs,
                                                 ref pFanAlertConfigs,
                                                 ref pTemperatureAlertConfigs);
                }
                else
                {
                    CreateDefaultAlertProbeConfigFile(alertConfigFilePath,
                                                      ref cycleDetection,
                                                      ref pFrequencyAlertConfigs,
                                                      ref pVoltageAlertConfigs,
                                                      ref pFanAlertConfigs,
                                                      ref pTemperatureAlertConfigs);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Clears the four lists and sets the cycle value to 3 before touching the disk. The lists
        /// are cleared outside the try block, so they stay empty if anything later fails. It then
        /// deletes any existing profile, takes a sensor snapshot and creates one entry per reading
        /// of the four handled types. Readings of any other type are skipped because the switch has
        /// no default branch. All list arguments must be non-null, and Initialize must have run.
        /// </summary>
        private void CreateDefaultAlertProbeConfigFile(string xmlFilePath,
                                                       ref int cycleDection,
                                                       ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
                                                       ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                                       ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                                       ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            // An empty path is rejected before any list is cleared or any file is deleted.
            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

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
                SystemAlertDataConfigFile systemAlertDataFile = new SystemAlertDataConfigFile(xmlFilePath);
                HardwareMonitoredDataCollection hwMonitoredDataCollection = new HardwareMonitoredDataCollection();

                cycleDection = VAL_MAX_CYCLE_DETECTION;

                // Any old file is removed before the new profile is written, so stale entries
                // cannot survive.
                if (systemAlertDataFile.Exists)
                {
                    systemAlertDataFile.Delete();
                }

                m_hwMonitorMgr.GetCurrentMonitoredData(ref hwMonitoredDataCollection);

                foreach (HardwareMonitoredData item in hwMonitoredDataCollection)
                {
                    SystemAlertDataConfig oSystemAlertConfig = new SystemAlertDataConfig();

                    // These fields come straight from the reading. CurrentLimitValue is then
                    // overwritten in each of the four handled cases below.
                    oSystemAlertConfig.Title = item.Title;
                    oSystemAlertConfig.DeviceUUID = item.DeviceUUID;
                    oSystemAlertConfig.CurrentLimitValue = item.Value;
                    oSystemAlertConfig.Unit = item.Unit;
                    oSystemAlertConfig.DisplayItem = true;
                    oSystemAlertConfig.Type = item.Type;

                    switch (item.Type)
                    {
                        // Frequency and voltage entries are display-only: read-only, limit 0 and
                        // an all-zero range, so there is nothing for a user to adjust.
                        case SENSOR_TYPE.Frequency:
                            oSystemAlertConfig.EnableAudio = false;
                            oSystemAlertConfig.CurrentLimitValue = 0;
                            oSystemAlertConfig.ReadOnly = true;
                            oSystemAlertConfig.LimitValueRange.MaximumValue = 0;
                            oSystemAlertConfig.LimitValueRange.BaseValue = 0;
                            oSystemAlertConfig.LimitValueRange.Increment = 0;
                            oSystemAlertConfig.LimitValueRange.Precision = 0;
                            pFrequencyAlertConfigs.Add(oSystemAlertConfig);
                            break;
                        case SENSOR_TYPE.Voltage:
                            oSystemAlertConfig.EnableAudio = false;
                            oSystemAlertConfig.CurrentLimitValue = 0;
                            oSystemAlertConfig.ReadOnly = true;
                            oSystemAlertConfig.LimitValueRange.MaximumValue = 0;
                            oSystemAlertConfig.LimitValueRange.BaseValue = 0;
                            oSystemAlertConfig.LimitValueRange.Increment = 0;
                            oSystemAlertConfig.LimitValueRange.Precision = 0;
                            pVoltageAlertConfigs.Add(oSystemAlertConfig);
                            break;
                        // Fan entries can be edited, start at the 1500 limit and carry the 600 to
                        // 10000 range with step 100 and precision 1.
                        case SENSOR_TYPE.Fan:
                            oSystemAlertConfig.EnableAudio = false;
                            oSystemAlertConfig.CurrentLimitValue = VAL_FAN_DEFAULT_LIMIT;
                            oSystemAlertConfig.ReadOnly = false;
                            oSystemAlertConfig.LimitValueRange.MaximumValue = VAL_FAN_MAX_LIMIT;
                            oSystemAlertConfig.LimitValueRange.BaseValue = VAL_FAN_MIN_LIMIT;
                            oSystemAlertConfig.LimitValueRange.Increment = VAL_FAN_DEFAULT_STEP;
                            oSystemAlertConfig.LimitValueRange.Precision = 1;
                            pFanAlertConfigs.Add(oSystemAlertConfig);
                            break;
                        // Temperature entries can be edited, start at the 40 limit and carry the 0
                        // to 100 range with step 1 and precision 1.
                        case SENSOR_TYPE.Temperature:
                            oSystemAlertConfig.EnableAudio = false;
                            oSystemAlertConfig.CurrentLimitValue = VAL_TEMPERATURE_DEFAULT_LIMIT;
                            oSystemAlertConfig.ReadOnly = false;
                            oSystemAlertConfig.LimitValueRange.MaximumValue = VAL_TEMPERATURE_MAX_LIMIT;
                            oSystemAlertConfig.LimitValueRange.BaseValue = VAL_TEMPERATURE_MIN_LIMIT;
                            oSystemAlertConfig.LimitValueRange.Increment = VAL_TEMPERATURE_DEFAULT_STEP;
                            oSystemAlertConfig.LimitValueRange.Precision = 1;
                            pTemperatureAlertConfigs.Add(oSystemAlertConfig);
                            break;
                    }
                }

                {
                    // One counter runs across all four lists in the order frequency, voltage,
                    // temperature, fan. Temperature comes before fan here, unlike in the parameter
                    // order. For example, 2 frequency, 3 voltage, 4 temperature and 2 fan entries
                    // get numbers 0–1, 2–4, 5–8 and 9–10.
                    int iSeqNum = 0;

                    foreach (SystemAlertDataConfig config in pFrequencyAlertConfigs)
                    {
                        config.SequenceNumber = iSeqNum++;
                    }

                    foreach (SystemAlertDataConfig config in pVoltageAlertConfigs)
                    {
                        config.SequenceNumber = iSeqNum++;
                    }

                    foreach (SystemAlertDataConfig config in pTemperatureAlertConfigs)
                    {
                        config.SequenceNumber = iSeqNum++;
                    }

                    foreach (SystemAlertDataConfig config in pFanAlertConfigs)
                    {
                        config.SequenceNumber = iSeqNum++;
                    }

                    // All four lists are written even when some are empty. The same list objects
                    // are also what the caller receives.
                    systemAlertDataFile.Write(cycleDection, 
                                              ref pFrequencyAlertConfigs, 
                                              ref pVoltageAlertConfigs, 
                                              ref pFanAlertConfigs, 
                                              ref pTemperatureAlertConfigs);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The value is reset to 0 first, and an empty path or missing file throws. A malformed
        /// file raises XmlException. That case is handled without rethrowing: the file is deleted
        /// and rebuilt with defaults, and the caller gets 3 back through the ref. Other exceptions
        /// are logged and rethrown.
        /// </summary>
        private void ReadCycleDetectionTimeFromFile(string xmlFilePath,
                                                    ref int cycleDetectionTime)
        {
            cycleDetectionTime = 0;

            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

            SystemAlertDataConfigFile systemAlertDataFile = new SystemAlertDataConfigFile(xmlFilePath);

            if (!systemAlertDataFile.Exists)
            {
                throw new FileNotFoundException();
            }

            try
            {
                systemAlertDataFile.Read(ref cycleDetectionTime);
            }
            catch (System.Xml.XmlException ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);

                // The rebuild needs the sensor backend, so Initialize must have run. An exception
                // thrown while rebuilding leaves this catch block and reaches the caller.
                if (systemAlertDataFile.Exists)
                {
                    // These lists only hold the regenerated entries while the new file is written.
                    // Only the cycle value goes back to the caller.
                    List<SystemAlertDataConfig> oFanAlertConfig = new List<SystemAlertDataConfig>();
                    List<SystemAlertDataConfig> oTemperatureAlertConfig = new List<SystemAlertDataConfig>();
                    List<SystemAlertDataConfig> oFrequencyAlertConfig = new List<SystemAlertDataConfig>();
                    List<SystemAlertDataConfig> oVoltageAlertConfig = new List<SystemAlertDataConfig>();
                    
                    systemAlertDataFile.Delete();

                    CreateDefaultAlertProbeConfigFile(xmlFilePath, ref cycleDetectionTime, 
                                                      ref oFrequencyAlertConfig, ref oVoltageAlertConfig, 
                                                      ref oFanAlertConfig, ref oTemperatureAlertConfig);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Clears the caller's fan and temperature lists before reading. If the read fails, they
        /// are left empty or partly filled.
        /// </summary>
        private void ReadAlertProbeConfigFromFile(string xmlFilePath,
                                                  ref int cycleDetectionTime,
                                                  ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                                  ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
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
                SystemAlertDataConfigFile systemAlertDataFile = new SystemAlertDataConfigFile(xmlFilePath);

                // Guards against the file disappearing after the caller's File.Exists check.
                if (!systemAlertDataFile.Exists)
                {
                    throw new FileNotFoundException();
                }

                systemAlertDataFile.Read(ref cycleDetectionTime,
                                         ref pFanAlertConfigs,
                                         ref pTemperatureAlertConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Same as the two-list reader, but all four lists are cleared before the read and then
        /// filled from the file.
        /// </summary>
        private void ReadAlertProbeConfigFromFile(string xmlFilePath,
                                                  ref int cycleDetectionTime,
                                                  ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
                                                  ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                                  ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                                  ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            if (xmlFilePath.Length == 0)
            {
                throw new ArgumentException();
            }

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
                SystemAlertDataConfigFile systemAlertDataFile = new SystemAlertDataConfigFile(xmlFilePath);

                if (!systemAlertDataFile.Exists)
                {
                    throw new FileNotFoundException();
                }

                systemAlertDataFile.Read(ref cycleDetectionTime,
                                         ref pFrequencyAlertConfigs, 
                                         ref pVoltageAlertConfigs, 
                                         ref pFanAlertConfigs, 
                                         ref pTemperatureAlertConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// The cycle value is passed by value, so clamping changes only what is written. For
        /// example, -5 is stored as 0. If either list is empty, for example 3 fan entries and 0
        /// temperature entries, the method returns without writing anything and without an error.
        /// </summary>
        private void UpdateAlertConfigFile(int cycleDetection,
                                           ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                           ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            string alertConfigFilePath = string.Empty;

            if (cycleDetection < 0)
            {
                cycleDetection = 0;
            }

            if (!((pFanAlertConfigs.Count > 0) && (pTemperatureAlertConfigs.Count > 0)))
            {
                return;
            }

            try
            {
                // The existing file is overwritten through the writer with the caller's entries.
                // Sequence numbers are written as the caller left them.
                alertConfigFilePath = this.SystemAlertConfigFilePath;
                SystemAlertDataConfigFile systemAlertDataFile = new SystemAlertDataConfigFile(alertConfigFilePath);

                systemAlertDataFile.Write(cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Four-list save. It applies the same clamping and the same empty-list early return as the
        /// two-list form.
        /// </summary>
        private void UpdateAlertConfigFile(int cycleDetection,
                                           ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
                                           ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
                                           ref List<SystemAlertDataConfig> pFanAlertConfigs,
                                           ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            string alertConfigFilePath = string.Empty;

            // A negative cycle value is stored as 0. Because of how the value is passed, the
            // caller's own variable does not change.
            if (cycleDetection < 0)
            {
                cycleDetection = 0;
            }
            
            // The fan and temperature lists must be non-empty for anything to be written. The
            // frequency and voltage lists may be empty, as on a system without such sensors.
            if (!((pFanAlertConfigs.Count > 0) &&
                  (pTemperatureAlertConfigs.Count > 0)))
            {
                return;
            }
            
            try
            {
                alertConfigFilePath = this.SystemAlertConfigFilePath;
                SystemAlertDataConfigFile systemAlertDataFile = new SystemAlertDataConfigFile(alertConfigFilePath);

                // Frequency and voltage lists are written exactly as given, including when they
                // are empty.
                systemAlertDataFile.Write(cycleDetection,
                                          ref pFrequencyAlertConfigs, 
                                          ref pVoltageAlertConfigs, 
                                          ref pFanAlertConfigs, 
                                          ref pTemperatureAlertConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds the full path as working directory, then Profile, then SystemAlertConfig.xml.
        /// Only the folder is created here; the file itself is created later, when a load finds it
        /// missing.
        /// </summary>
        private void RetrieveProfileFilePath(out string pProfileFilePath)
        {
            string workingDirectory = string.Empty;
            string profilePath = string.Empty;
            string profileFilePath = string.Empty;

            pProfileFilePath = string.Empty;

            workingDirectory = WorkingDirectory.GetCurrentDirectory(true);

            profilePath = Path.Combine(workingDirectory, STR_PROFILE_FOLDER_NAME);

            if (!Directory.Exists(profilePath))
            {
                DirectoryInfo dirInfo = Directory.CreateDirectory(profilePath);
                // Setting the attributes to Hidden and Directory replaces any other attributes the
                // new folder was created with.
                dirInfo.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
                Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(profilePath));
            }

            profileFilePath = string.Format(@"{0}.{1}", STR_SYSTEMALERT_PROFILE_PREFIX_NAME, STR_SYSTEMALERT_PROFILE_EXTENSION_NAME);
            
            pProfileFilePath = Path.Combine(profilePath, profileFilePath);
        }

        /// <summary>
        /// Returns the same Profile folder path as RetrieveProfileFilePath without checking for the
        /// folder or creating it.
        /// </summary>
        private void RetrieveProfileDirectoryPath(out string pProfilePath)
        {
            string workingDirectory = string.Empty;

            pProfilePath = string.Empty;

            workingDirectory = WorkingDirectory.GetCurrentDirectory(true);

            pProfilePath = Path.Combine(workingDirectory, STR_PROFILE_FOLDER_NAME);
        }

        #endregion
    }
}
