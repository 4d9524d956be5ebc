/*
 * Picks a backing store for system alert settings, either a registry-backed or a file-backed
 * access object, and sends reads, writes, existence checks and deletion of the alert profile
 * through it. The constructor fixes the profile path under the application data folder and calls
 * Initialize with the registry store. Every later call switches on ProfileSaveType and casts the
 * one shared m_profileCreater to the matching concrete type, so the two must stay in step.
 * CreateNew builds default per-sensor settings from monitored hardware, orders each sensor group
 * and writes them out. Change notifications from the registry store are re-raised through Changed.
 * The Obsolete attribute has its error flag set, so any reference to the class is a compile error.
 */
using Norrano.App.DataPath;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges;
using System;
using System.Collections.Generic;
using System.IO;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    [Serializable]
    [Obsolete("This method is obsolete.", true)]
    public class SystemAlertDataConfigStream : IDisposable
    {
        #region Protected declare
        protected const int VAL_MAX_CYCLE_DETECTION = 3;
        /// <summary>
        /// Fan defaults used by CreateNew: a new fan item gets a lower limit of 1000, on an
        /// adjustable range from 100 to 10000 in steps of 100.
        /// </summary>
        protected const int VAL_FAN_DEFAULT_LIMIT = 1000;
        protected const int VAL_FAN_DEFAULT_STEP = 100;
        protected const int VAL_FAN_MAX_LIMIT = 10000;
        protected const int VAL_FAN_MIN_LIMIT = 100;
        /// <summary>
        /// Temperature defaults used by CreateNew: a new item gets an upper limit of 80, on an
        /// adjustable range from 0 to 100 in steps of 1.
        /// </summary>
        protected const int VAL_TEMPERATURE_DEFAULT_LIMIT = 80;
        protected const int VAL_TEMPERATURE_DEFAULT_STEP = 1;
        protected const int VAL_TEMPERATURE_MAX_LIMIT = 100;
        protected const int VAL_TEMPERATURE_MIN_LIMIT = 0;
        #endregion
        #region Private declare
        private const string STR_DEFAULT_ROOT_FOLDER = "SIV";
        /// <summary>
        /// Folder name under the application data path. The constructor joins it with the prefix
        /// and extension below to build the default profile path.
        /// </summary>
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_SYSTEMALERT_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_SYSTEMALERT_PROFILE_PREFIX_NAME = "SystemAlertConfig";
        #endregion
        #region Private Field
        /// <summary>
        /// The single store object that all profile operations go through. Initialize replaces it,
        /// and its actual type must match ProfileSaveType because every method casts it by that
        /// value.
        /// </summary>
        private SystemAlertDataConfigAccessBase m_profileCreater;
        /// <summary>
        /// Created by the first CreateNew call and reused afterwards, so the motherboard group
        /// number from that first call stays in effect.
        /// </summary>
        private SensorWarningRangeArchivist m_sensorWarningRangeArchivist;
        #endregion

        #region Public Event Handler
        /// <summary>
        /// Raised only when the registry store reports a change. Initialize does not subscribe to
        /// the file store, so nothing is forwarded while ProfileSaveType is File.
        /// </summary>
        public event EventHandler Changed;
        #endregion

        #region Property
        /// <summary>
        /// Starts as Unknown and is set by Initialize. Unknown makes CreateNew return early and
        /// matches no case in the Read and Write switches.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType { get; protected set; }
        public string ProfileFolderName { get; protected set; }
        public string ProfileDirectory { get; set; }
        /// <summary>
        /// Full path of the profile. The file store uses it as is, while the registry store only
        /// receives its file name without the extension.
        /// </summary>
        public string ProfileFilePath { get; set; }
        #endregion

        #region Constructor
        public SystemAlertDataConfigStream()
        {
            AppDataLocation appDataLocation = new AppDataLocation();
            string applicationDataPath;
            // GetPath hands back the application data root through an out parameter.
            appDataLocation.GetPath(out applicationDataPath);

            string strProfileDirectory = Path.Combine(applicationDataPath, STR_PROFILE_FOLDER_NAME);

            ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            ProfileDirectory = strProfileDirectory;
            // Example: with prefix SystemAlertConfig and extension xml the name is
            // SystemAlertConfig.xml. The path becomes the application data path followed by
            // Profile\SystemAlertConfig.xml, and the registry profile name later derived from it
            // is SystemAlertConfig.
            string strFileName = string.Format("{0}.{1}", STR_SYSTEMALERT_PROFILE_PREFIX_NAME, STR_SYSTEMALERT_PROFILE_EXTENSION_NAME);
            ProfileFilePath = Path.Combine(strProfileDirectory, strFileName);
            // Set to Unknown before Initialize so that Initialize's early return, which fires when
            // the type is unchanged, cannot skip creating the first store.
            ProfileSaveType = ProfileSaveTypes.Unknown;
            Initialize(ProfileSaveTypes.WindowsRegistry);
        }
        #endregion

        #region Profile Method
        /// <summary>
        /// Switches the backing store. Calling it with the current type does nothing. Otherwise the
        /// old store is unhooked and disposed before its replacement is created, so only one store
        /// at a time is hooked to the Changed forwarding.
        /// </summary>
        public void Initialize(ProfileSaveTypes saveType)
        {
            if (ProfileSaveType == saveType)
            {
                return;
            }

            if (m_profileCreater != null)
            {
                // Unsubscribe before disposing so that events from the released store no longer
                // reach Changed.
                m_profileCreater.Changed -= SystemAlertDataConfig_Changed;
                m_profileCreater.Dispose();
            }

            try
            {
                // The type is recorded before the store is built. If construction throws, the
                // catch resets it to Unknown so the failed type is not treated as usable.
                ProfileSaveType = saveType;
                switch (saveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        m_profileCreater = new SystemAlertDataConfigRegistry();
                        m_profileCreater.Changed += SystemAlertDataConfig_Changed;
                        break;
                    case ProfileSaveTypes.File:
                        m_profileCreater = new SystemAlertDataConfigFile();
                        break;
                    // Any other value, Unknown included, records the type but creates no new
                    // store.
                    default:
                        break;
                }
            }
            catch
            {
                ProfileSaveType = ProfileSaveTypes.Unknown;
            }
        }

        /// <summary>
        /// Re-raises a store change through Changed, passing the store as sender rather than this
        /// object. Does nothing when no handler is attached.
        /// </summary>
        private void SystemAlertDataConfig_Changed(object sender, EventArgs e)
        {
            if (Changed == null)
            {
                return;
            }
            Changed(sender, e);
        }

        /// <summary>
        /// Delegates to CheckProfileExist, which counts a profile as present only if it can also be
        /// read back without error.
        /// </summary>
        public bool IsExist()
        {
            return CheckProfileExist();
        }

        /// <summary>
        /// Builds default alert settings for each monitored sensor and appends them to the caller's
        /// lists by sensor type. It then assigns display order across the groups and writes all
        /// five lists through the current store. The lists are added to, not cleared, so existing
        /// entries stay and take part in ordering and writing. Returns without writing when the
        /// save type is Unknown, the sensor collection is empty or the store does not match the
        /// type.
        /// </summary>
        public void CreateNew(ulong motherboardGroupNumber, HardwareMonitoredDataCollection targetHardwareMonitoredDatas, ref int cycleDection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            // A local variable despite its field-style name. It holds the current store cast to
            // its concrete type, and stays null if the store does not match ProfileSaveType.
            SystemAlertDataConfigAccessBase m_profileAccessIntermediator = null;
            int sequence = 0;
            int newSequence = 0;

            if (ProfileSaveType == ProfileSaveTypes.Unknown)
            {
                return;
            }

            if (targetHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        m_profileAccessIntermediator = m_profileCreater as SystemAlertDataConfigRegistry;
                        break;
                    case ProfileSaveTypes.File:
                        m_profileAccessIntermediator = m_profileCreater as SystemAlertDataConfigFile;
                        break;
                    default:
                        break;
                }

                if(m_profileAccessIntermediator == null)
                {
                    return;
                }

                if(m_sensorWarningRangeArchivist == null)
                {
                    m_sensorWarningRangeArchivist = new SensorWarningRangeArchivist(motherboardGroupNumber);
                }

                foreach (HardwareMonitoredData hardwareMonitoredData in targetHardwareMonitoredDatas)
                {
                    // Common fields are copied from the sensor, and every new item starts visible.
                    // A sensor whose type has no case below is skipped and never written.
                    SystemAlertDataConfig systemAlertDataConfig = new SystemAlertDataConfig();
                    systemAlertDataConfig.Title = hardwareMonitoredData.Title;
                    systemAlertDataConfig.DeviceUUID = hardwareMonitoredData.DeviceUUID;
                    systemAlertDataConfig.Unit = hardwareMonitoredData.Unit;
                    systemAlertDataConfig.DisplayItem = true;
                    systemAlertDataConfig.Type = hardwareMonitoredData.Type;

                    switch (hardwareMonitoredData.Type)
                    {
                        // Frequency and power items are read-only, have no selection range type
                        // and get a zeroed value range, so they carry no alert threshold.
                        case SensorTypes.Frequency:
                            systemAlertDataConfig.EnableAudio = false;
                            systemAlertDataConfig.ReadOnly = true;
                            systemAlertDataConfig.SelectingRangeType = TuningSelectingRangeTypes.None;
                            systemAlertDataConfig.ValueRange.MaximumValue = 0;
                            systemAlertDataConfig.ValueRange.BaseValue = 0;
                            systemAlertDataConfig.ValueRange.Increment = 0;
                            systemAlertDataConfig.ValueRange.Precision = 0;
                            pFrequencyAlertConfigs.Add(systemAlertDataConfig);
                            break;

                        case SensorTypes.Power:
                            systemAlertDataConfig.EnableAudio = false;
                            systemAlertDataConfig.ReadOnly = true;
                            systemAlertDataConfig.SelectingRangeType = TuningSelectingRangeTypes.None;
                            systemAlertDataConfig.ValueRange.MaximumValue = 0;
                            systemAlertDataConfig.ValueRange.BaseValue = 0;
                            systemAlertDataConfig.ValueRange.Increment = 0;
                            systemAlertDataConfig.ValueRange.Precision = 0;
                            pPowerAlertConfigs.Add(systemAlertDataConfig);
                            break;

                        case SensorTypes.Voltage:
                            systemAlertDataConfig.EnableAudio = false;
                            systemAlertDataConfig.ReadOnly = false;
                            WarningRangeParameter tempParameter;
                            // Voltage limits, selection type and value range come from the
                            // archivist, looked up per sensor type and device UUID.
                            m_sensorWarningRangeArchivist.Get(SensorTypes.Voltage, systemAlertDataConfig.DeviceUUID, out tempParameter);
                            systemAlertDataConfig.SelectionRange.Precision = tempParameter.SelectionRange.Precision;
                            systemAlertDataConfig.SelectionRange.LowerValue = tempParameter.SelectionRange.LowerValue;
                            systemAlertDataConfig.SelectionRange.UpperValue = tempParameter.SelectionRange.UpperValue;
                            systemAlertDataConfig.SelectingRangeType = tempParameter.SelectingRangeType;
                            systemAlertDataConfig.ValueRange.MaximumValue = tempParameter.ValueRange.MaximumValue;
                            systemAlertDataConfig.ValueRange.BaseValue = tempParameter.ValueRange.BaseValue;
                            systemAlertDataConfig.ValueRange.Increment = tempParameter.ValueRange.Increment;
                            systemAlertDataConfig.ValueRange.Precision = tempParameter.ValueRange.Precision;
                            pVoltageAlertConfigs.Add(systemAlertDataConfig);
                            break;

                        case SensorTypes.Fan:
                            systemAlertDataConfig.EnableAudio = false;
                            systemAlertDataConfig.ReadOnly = false;
                            systemAlertDataConfig.SelectionRange.Precision = 1u;
                            // Fan uses a lower-limit selection set to 1000 within a 100 to 10000
                            // range stepped by 100. Only the lower value of the selection range is
                            // set.
                            systemAlertDataConfig.SelectionRange.LowerValue = VAL_FAN_DEFAULT_LIMIT;
                            systemAlertDataConfig.SelectingRangeType = TuningSelectingRangeTypes.LowerLimit;
                            systemAlertDataConfig.ValueRange.MaximumValue = VAL_FAN_MAX_LIMIT;
                            systemAlertDataConfig.ValueRange.BaseValue = VAL_FAN_MIN_LIMIT;
                            systemAlertDataConfig.ValueRange.Increment = VAL_FAN_DEFAULT_STEP;
                            systemAlertDataConfig.ValueRange.Precision = 1;
                            pFanAlertConfigs.Add(systemAlertDataConfig);
                            break;

                        case SensorTypes.Temperature:
                            systemAlertDataConfig.EnableAudio = false;
                            systemAlertDataConfig.SelectionRange.Precision = 1u;
                            // Temperature uses an upper-limit selection set to 80 within a 0 to
                            // 100 range stepped by 1. Only the upper value of the selection range
                            // is set.
                            systemAlertDataConfig.SelectionRange.UpperValue = VAL_TEMPERATURE_DEFAULT_LIMIT;
                            systemAlertDataConfig.SelectingRangeType = TuningSelectingRangeTypes.UpperLimit;
                            systemAlertDataConfig.ReadOnly = false;
                            systemAlertDataConfig.ValueRange.MaximumValue = VAL_TEMPERATURE_MAX_LIMIT;
                            systemAlertDataConfig.ValueRange.BaseValue = VAL_TEMPERATURE_MIN_LIMIT;
                            systemAlertDataConfig.ValueRange.Increment = VAL_TEMPERATURE_DEFAULT_STEP;
                            systemAlertDataConfig.ValueRange.Precision = 1;
                            pTemperatureAlertConfigs.Add(systemAlertDataConfig);
                            break;

                        default:
                            break;
                    }
                }

                // Groups are ordered in a fixed sequence: frequency, temperature, power, voltage,
                // fan. Each continues from the value the previous Rearrange returned. Example: if
                // frequency hands back 4, temperature starts at 4, and whatever temperature
                // returns becomes the start for power.
                sequence = 0;
                newSequence = 0;
                SystemAlertSorter.Rearrange(ref pFrequencyAlertConfigs, sequence, out newSequence);
                sequence = newSequence;

                newSequence = 0;
                SystemAlertSorter.Rearrange(ref pTemperatureAlertConfigs, sequence, out newSequence);
                sequence = newSequence;

                newSequence = 0;
                SystemAlertSorter.Rearrange(ref pPowerAlertConfigs, sequence, out newSequence);
                sequence = newSequence;

                newSequence = 0;
                SystemAlertSorter.Rearrange(ref pVoltageAlertConfigs, sequence, out newSequence);
                sequence = newSequence;

                newSequence = 0;
                // The value returned for the fan group is the last one and is not carried further.
                SystemAlertSorter.Rearrange(ref pFanAlertConfigs, sequence, out newSequence);

                // All five ordered lists are written together with the caller's cycle value.
                m_profileAccessIntermediator.Write(cycleDection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs,
                    ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
            }
            catch
            {
                // Rethrows unchanged, so store and archivist errors reach the caller with their
                // original stack.
                throw;
            }
        }

        /// <summary>
        /// Reads the profile through the current store, passing only the cycle value. Returns
        /// without reading if the path is blank or yields no file name. Does nothing for Unknown,
        /// because the switch has no default.
        /// </summary>
        public void Read(ref int cycleDetection)
        {
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(ProfileFilePath) || string.IsNullOrWhiteSpace(ProfileFilePath))
            {
                return;
            }

            try
            {
                fileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                            m_profileCreater as SystemAlertDataConfigRegistry;
                        // The registry store is addressed by name, which is SystemAlertConfig for
                        // the default path. The name is set before each call.
                        fileAccessIntermediator4WinRegistry.ProfileName = fileName;
                        fileAccessIntermediator4WinRegistry.Read(ref cycleDetection);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile fileAccessIntermediator4File = m_profileCreater as
                            SystemAlertDataConfigFile;
                        // The file store is addressed by the full path. It is set before each
                        // call, so a change to ProfileFilePath takes effect on the next operation.
                        fileAccessIntermediator4File.FilePath = ProfileFilePath;
                        fileAccessIntermediator4File.Read(ref cycleDetection);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same routing as the cycle-only Read, but also passes the fan and temperature lists. What
        /// they hold afterwards is decided by the store's Read.
        /// </summary>
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath))
                {
                    return;
                }

                string fileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                            m_profileCreater as SystemAlertDataConfigRegistry;
                        fileAccessIntermediator4WinRegistry.ProfileName = fileName;
                        fileAccessIntermediator4WinRegistry.Read(ref cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile fileAccessIntermediator4File = m_profileCreater as
                            SystemAlertDataConfigFile;
                        fileAccessIntermediator4File.FilePath = ProfileFilePath;
                        fileAccessIntermediator4File.Read(ref cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same routing, passing the frequency, voltage, fan and temperature lists but not power.
        /// </summary>
        public void Read(ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath))
                {
                    return;
                }

                string fileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                            m_profileCreater as SystemAlertDataConfigRegistry;
                        fileAccessIntermediator4WinRegistry.ProfileName = fileName;
                        fileAccessIntermediator4WinRegistry.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile fileAccessIntermediator4File = m_profileCreater as
                            SystemAlertDataConfigFile;
                        fileAccessIntermediator4File.FilePath = ProfileFilePath;
                        fileAccessIntermediator4File.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Full read of all five sensor groups. The two existence checks call the store's matching
        /// overload directly as their validity test.
        /// </summary>
        public void Read(ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath))
                {
                    return;
                }

                string fileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                            m_profileCreater as SystemAlertDataConfigRegistry;
                        fileAccessIntermediator4WinRegistry.ProfileName = fileName;
                        fileAccessIntermediator4WinRegistry.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs,
                            ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile fileAccessIntermediator4File = m_profileCreater as
                            SystemAlertDataConfigFile;
                        fileAccessIntermediator4File.FilePath = ProfileFilePath;
                        fileAccessIntermediator4File.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs,
                            ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes only the cycle value and the fan and temperature lists through the current store.
        /// The path checks and type switch match the Read overloads, so Unknown or a path without a
        /// file name writes nothing.
        /// </summary>
        public void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath))
                {
                    return;
                }

                string fileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                            m_profileCreater as SystemAlertDataConfigRegistry;
                        fileAccessIntermediator4WinRegistry.ProfileName = fileName;
                        fileAccessIntermediator4WinRegistry.Write(cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile fileAccessIntermediator4File = m_profileCreater as
                            SystemAlertDataConfigFile;
                        fileAccessIntermediator4File.FilePath = ProfileFilePath;
                        fileAccessIntermediator4File.Write(cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the cycle value and four groups; power settings are not passed here.
        /// </summary>
        public void Write(int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath))
                {
                    return;
                }

                string strFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(strFileName))
                {
                    return;
                }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                            m_profileCreater as SystemAlertDataConfigRegistry;
                        fileAccessIntermediator4WinRegistry.ProfileName = strFileName;
                        fileAccessIntermediator4WinRegistry.Write(cycleDetection,
                            ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs,
                            ref pTemperatureAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile fileAccessIntermediator4File = m_profileCreater as
                            SystemAlertDataConfigFile;
                        fileAccessIntermediator4File.FilePath = ProfileFilePath;
                        fileAccessIntermediator4File.Write(cycleDetection,
                            ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs,
                            ref pTemperatureAlertConfigs);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the cycle value and all five groups after the same path and type checks as the
        /// other overloads.
        /// </summary>
        public void Write(int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath))
                {
                    return;
                }

                string strFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(strFileName))
                {
                    return;
                }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                            m_profileCreater as SystemAlertDataConfigRegistry;
                        fileAccessIntermediator4WinRegistry.ProfileName = strFileName;
                        fileAccessIntermediator4WinRegistry.Write(cycleDetection,
                            ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs,
                            ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile fileAccessIntermediator4File = m_profileCreater as
                            SystemAlertDataConfigFile;
                        fileAccessIntermediator4File.FilePath = ProfileFilePath;
                        fileAccessIntermediator4File.Write(cycleDetection, ref pFrequencyAlertConfigs,
                            ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs,
                            ref pPowerAlertConfigs);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes only a profile that IsExist accepts, so a registry entry that reads back with no
        /// items in any group is left in place. Failures during deletion are swallowed by
        /// DeleteFile.
        /// </summary>
        public void Delete()
        {
            if (!IsExist())
            {
                return;
            }

            DeleteFile();
        }

        /// <summary>
        /// Standard dispose pattern: releases the store and tells the garbage collector not to
        /// finalize this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed test keeps a repeated Dispose call from disposing the store twice.
            if (m_profileCreater != null && !m_profileCreater.IsDisposed)
            {
                m_profileCreater.Changed -= SystemAlertDataConfig_Changed;
                m_profileCreater.Dispose();
            }
        }

        /// <summary>
        /// Picks the check for the current store; Unknown or any other type counts as no profile.
        /// </summary>
        private bool CheckProfileExist()
        {
            bool status = false;

            switch (ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    status = CheckProfileExist4WinRegistry();
                    break;

                case ProfileSaveTypes.File:
                    status = CheckProfileExist4FileBase();
                    break;
                default:
                    status = false;
                    break;
            }

            return status;
        }

        /// <summary>
        /// For the file store, a profile exists when the store reports Exists for ProfileFilePath
        /// and a full read into throwaway lists completes. Any exception, including a read failure,
        /// yields false. Unlike the registry check, empty lists still count as existing.
        /// </summary>
        private bool CheckProfileExist4FileBase()
        {
            bool isExist = false;
            int cycleDetection = 0;

            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath))
                {
                    return isExist;
                }

                SystemAlertDataConfigFile fileAccessIntermediator4File =
                    m_profileCreater as SystemAlertDataConfigFile;

                fileAccessIntermediator4File.FilePath = ProfileFilePath;
                // Exists is read after FilePath is set, so it refers to the current path.
                if (!m_profileCreater.Exists)
                {
                    return isExist;
                }

                List<SystemAlertDataConfig> voltageAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> fanAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> temperatureAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> frequencyAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> powerAlertConfigs = new List<SystemAlertDataConfig>();
                fileAccessIntermediator4File.Read(ref cycleDetection, ref frequencyAlertConfigs, ref voltageAlertConfigs,
                    ref fanAlertConfigs, ref temperatureAlertConfigs, ref powerAlertConfigs);

                isExist = true;
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }

        /// <summary>
        /// For the registry store, a profile exists only when the named entry exists, reads without
        /// error and yields at least one item in any of the five groups.
        /// </summary>
        private bool CheckProfileExist4WinRegistry()
        {
            bool isExist = false;
            string fileName;
            int cycleDetection = 0;

            fileName = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath))
                {
                    return isExist;
                }

                SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                    m_profileCreater as SystemAlertDataConfigRegistry;

                fileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    return isExist;
                }
                fileAccessIntermediator4WinRegistry.ProfileName = fileName;
                if (!m_profileCreater.Exists)
                {
                    return isExist;
                }
                
                List<SystemAlertDataConfig> voltageAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> fanAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> temperatureAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> frequencyAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> powerAlertConfigs = new List<SystemAlertDataConfig>();
                fileAccessIntermediator4WinRegistry.Read(ref cycleDetection, ref frequencyAlertConfigs, ref voltageAlertConfigs,
                    ref fanAlertConfigs, ref temperatureAlertConfigs, ref powerAlertConfigs);
                // Example: an entry with only fan items has a fan count above zero, so it counts
                // as existing. One whose five groups are all empty does not.
                if (frequencyAlertConfigs.Count > 0 || voltageAlertConfigs.Count > 0 ||
                        fanAlertConfigs.Count > 0 || temperatureAlertConfigs.Count > 0 || powerAlertConfigs.Count>0)
                {
                    isExist = true;
                }
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }
        /// <summary>
        /// Dispatches to the deletion for the current store and discards any exception, so Delete
        /// never reports a failure. Unknown deletes nothing.
        /// </summary>
        private void DeleteFile()
        {
            try
            {

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        DeleteFile4WinRegistry();
                        break;
                    case ProfileSaveTypes.File:
                        DeleteFile4FileBase();
                        break;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Checks the disk directly with File.Exists rather than asking the store. Returns quietly
        /// when the path is blank or the file is absent.
        /// </summary>
        private void DeleteFile4FileBase()
        {
            if (string.IsNullOrEmpty(ProfileFilePath))
            {
                return;
            }

            if (!File.Exists(ProfileFilePath))
            {
                return;
            }

            try
            {
                File.Delete(ProfileFilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the store's profile name from the path and asks the store to remove it only if the
        /// store reports that it exists.
        /// </summary>
        private void DeleteFile4WinRegistry()
        {
            try
            {
                string strFileName;
                string strFilePath = ProfileFilePath;

                if (string.IsNullOrEmpty(strFilePath))
                {
                    return;
                }

                strFileName = Path.GetFileNameWithoutExtension(strFilePath);
                if (string.IsNullOrEmpty(strFileName))
                {
                    return;
                }

                SystemAlertDataConfigRegistry fileAccessIntermediator4WinRegistry =
                    m_profileCreater as SystemAlertDataConfigRegistry;


                fileAccessIntermediator4WinRegistry.ProfileName = strFileName;
                if (!fileAccessIntermediator4WinRegistry.Exists)
                {
                    return;
                }

                fileAccessIntermediator4WinRegistry.DeleteFile();
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
