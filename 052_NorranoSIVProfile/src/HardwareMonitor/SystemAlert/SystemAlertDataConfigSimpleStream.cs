/*
 * Stores a system alert profile, made of per-sensor alert settings plus a cycle detection count,
 * through one of two backends: a registry one or a file one. The constructor works out a profile
 * directory and file path, and Initialize creates the backend for the chosen save type and relays
 * its Changed event. Before each read, write, existence check or delete, the current path (file
 * backend) or the file name without extension (registry backend) is pushed into the shared
 * backend, which is then called. CreateNew builds default alert settings from monitored hardware
 * data, sorts them into six per-sensor lists and saves them.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    using Norrano.App.DataPath;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges;
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Facade over a registry or file backend. ProfileDirectory and ProfileFilePath can be changed
    /// at any time, because every operation re-applies the path to the backend just before calling
    /// it.
    /// </summary>
    [Serializable]
    public class SystemAlertDataConfigSimpleStream : IDisposable
    {
        public const string STR_PROFILE_FOLDER_NAME = "Profile";
        public const string STR_SYSTEMALERT_PROFILE_EXTENSION_NAME = "xml";
        public const string STR_SYSTEMALERT_PROFILE_PREFIX_NAME = "SystemAlertConfig";
        /// <summary>
        /// Default cycle detection count. The Read overloads that take alert lists return it
        /// whenever nothing is read.
        /// </summary>
        protected const int VAL_MAX_CYCLE_DETECTION = 3;
        /// <summary>
        /// Default lower alert limit for fans, 1000, within the range VAL_FAN_MIN_LIMIT (100) to
        /// VAL_FAN_MAX_LIMIT (10000), moved in steps of 100.
        /// </summary>
        protected const int VAL_FAN_DEFAULT_LIMIT = 0x3e8;
        protected const int VAL_FAN_DEFAULT_STEP = 100;
        protected const int VAL_FAN_MAX_LIMIT = 0x2710;
        protected const int VAL_FAN_MIN_LIMIT = 100;
        /// <summary>
        /// Default upper alert limit for temperature, 80, within 0 to 100, moved in steps of 1.
        /// </summary>
        protected const int VAL_TEMPERATURE_DEFAULT_LIMIT = 80;
        protected const int VAL_TEMPERATURE_DEFAULT_STEP = 1;
        protected const int VAL_TEMPERATURE_MAX_LIMIT = 100;
        protected const int VAL_TEMPERATURE_MIN_LIMIT = 0;
        /// <summary>
        /// The single backend for the current save type, replaced and disposed by Initialize. Every
        /// operation casts it to the concrete registry or file type that matches ProfileSaveType.
        /// </summary>
        private SystemAlertDataConfigSimpleAccessBase m_profileCreater = null;
        /// <summary>
        /// Created lazily by ConvertTo on its first call, with that call's motherboard group
        /// number. Later calls reuse the same instance.
        /// </summary>
        private SensorWarningRangeArchivist m_sensorWarningRangeArchivist = null;

        /// <summary>
        /// Raised again with the backend's own sender whenever the backend reports a change.
        /// </summary>
        public event EventHandler Changed = null;

        /// <summary>
        /// Defaults to the registry backend, with the directory taken from AppDataLocation.
        /// </summary>
        public SystemAlertDataConfigSimpleStream() : this(ProfileSaveTypes.WindowsRegistry, string.Empty)
        {
        }

        public SystemAlertDataConfigSimpleStream(ProfileSaveTypes saveProfileTypeSelection, string rootDirectoryPath)
        {
            string profileDirPath = string.Empty;
            string profileFileName = string.Empty;

            // Profile檔放置目錄路徑
            if (string.IsNullOrEmpty(rootDirectoryPath) || string.IsNullOrWhiteSpace(rootDirectoryPath))
            {
                new AppDataLocation().GetPath(out profileDirPath);
            }
            else
            {
                profileDirPath = rootDirectoryPath;
            }

            // Profile檔名稱
            profileFileName = string.Format("{0}.{1}", STR_SYSTEMALERT_PROFILE_PREFIX_NAME, STR_SYSTEMALERT_PROFILE_EXTENSION_NAME);

            this.ProfileDirectory = profileDirPath;
            this.ProfileFilePath = Path.Combine(profileDirPath, profileFileName);
            // Resetting to Unknown first keeps the early return in Initialize from skipping
            // backend creation, unless the requested type is itself Unknown, in which case no
            // backend is made.
            this.ProfileSaveType = ProfileSaveTypes.Unknown;
            this.Initialize(saveProfileTypeSelection);
        }

        /// <summary>
        /// Returns the same prefix.extension name the constructor uses, for callers that need it
        /// without an instance.
        /// </summary>
        public static string GenerateFileName()
        {
            return string.Format("{0}.{1}", STR_SYSTEMALERT_PROFILE_PREFIX_NAME, STR_SYSTEMALERT_PROFILE_EXTENSION_NAME);
        }

        /// <summary>
        /// Unknown means no usable backend. CreateNew then returns early and IsExist reports false.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType
        {
            get;
            protected set;
        }

        public string ProfileDirectory
        {
            get;
            set;
        }

        public string ProfileFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Calling this again with the current type does nothing. A different type unhooks and
        /// disposes the old backend before creating the new one.
        /// </summary>
        public void Initialize(ProfileSaveTypes saveType)
        {
            if (this.ProfileSaveType == saveType)
            {
                return;
            }

            // 清除舊的伴隨
            if (this.m_profileCreater != null)
            {
                // Removing a new delegate works because delegates built on the same target and
                // method compare equal. Without this step the disposed backend would keep a
                // reference to this object.
                this.m_profileCreater.Changed -= new EventHandler(this.SystemAlertDataConfig_Changed);
                this.m_profileCreater.Dispose();
            }

            try
            {
                this.ProfileSaveType = saveType;

                // Only WindowsRegistry and File create a backend. Any other value just records the
                // type.
                switch (saveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        {
                            this.m_profileCreater = new SystemAlertDataConfigSimpleRegistry();
                            this.m_profileCreater.Changed += new EventHandler(this.SystemAlertDataConfig_Changed);
                            break;
                        }
                    case ProfileSaveTypes.File:
                        {
                            this.m_profileCreater = new SystemAlertDataConfigSimpleFile();
                            this.m_profileCreater.Changed += new EventHandler(this.SystemAlertDataConfig_Changed);

                            // 確保Profile目錄存在
                            if (Directory.Exists(this.ProfileDirectory) == false)
                            {
                                Directory.CreateDirectory(this.ProfileDirectory);
                            }

                            break;
                        }
                }
            }
            catch
            {
                this.ProfileSaveType = ProfileSaveTypes.Unknown;
            }
        }

        /// <summary>
        /// Returns true only when the backend reports the profile exists and reading it yields at
        /// least one entry. An empty profile counts as missing.
        /// </summary>
        public bool IsExist()
        {
            bool pExist = false;

            switch (this.ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        pExist = this.CheckProfileExist4WinRegistry();
                        break;
                    }
                case ProfileSaveTypes.File:
                    {
                        pExist = this.CheckProfileExist4FileBase();
                        break;
                    }
                default:
                    {
                        pExist = false;
                        break;
                    }
            }

            return pExist;
        }

        /// <summary>
        /// Creates a profile with default alert settings for every monitored sensor. It fills the
        /// caller's six lists through ConvertTo and writes their combined contents together with
        /// cycleDection. It does nothing if the save type is Unknown or there is no monitored data.
        /// </summary>
        public void CreateNew(ulong motherboardGroupNumber, HardwareMonitoredDataCollection targetHardwareMonitoredDatas, ref int cycleDection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
        {
            SystemAlertDataConfigSimpleAccessBase tmpSAlertCfgInfoOperator = null;
            List<SystemAlertDataConfig> tmpAllSystemAlertConfigs = null;

            if (this.ProfileSaveType == ProfileSaveTypes.Unknown)
            {
                return;
            }

            if (targetHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            // 建立Access
            switch (this.ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        // The registry backend is addressed by the file name without extension,
                        // for example SystemAlertConfig.
                        var pAccess4Registry = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;
                        if (pAccess4Registry != null)
                        {
                            pAccess4Registry.ProfileName = Path.GetFileNameWithoutExtension(this.ProfileFilePath);
                        }
                        tmpSAlertCfgInfoOperator = pAccess4Registry;
                        break;
                    }
                case ProfileSaveTypes.File:
                    {
                        var pAccess4File = this.m_profileCreater as SystemAlertDataConfigSimpleFile;
                        if (pAccess4File != null)
                        {
                            pAccess4File.FilePath = this.ProfileFilePath;
                        }
                        tmpSAlertCfgInfoOperator = pAccess4File;
                        break;
                    }
            }

            // Reached when the backend's runtime type does not match the save type. In that case
            // nothing is converted or written.
            if (tmpSAlertCfgInfoOperator == null)
            {
                return;
            }

            // 轉換
            this.ConvertTo(motherboardGroupNumber, targetHardwareMonitoredDatas, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs, ref pSoundAlertConfigs);

            // 複製
            SystemAlertDataConfigConverter.CopyTo(pFrequencyAlertConfigs, pVoltageAlertConfigs, pFanAlertConfigs, pTemperatureAlertConfigs, pPowerAlertConfigs, pSoundAlertConfigs, out tmpAllSystemAlertConfigs);

            // 寫到設定檔
            tmpSAlertCfgInfoOperator.Write(cycleDection, tmpAllSystemAlertConfigs);
        }

        /// <summary>
        /// Reads only the cycle detection count. Unlike the overloads that take lists, an early
        /// return leaves cycleDetection as the caller passed it.
        /// </summary>
        public void Read(ref int cycleDetection)
        {
            string tmpProfilePath4Registry = string.Empty;

            if (string.IsNullOrEmpty(this.ProfileFilePath) || string.IsNullOrWhiteSpace(this.ProfileFilePath))
            {
                return;
            }

            tmpProfilePath4Registry = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

            if (string.IsNullOrEmpty(tmpProfilePath4Registry))
            {
                return;
            }

            switch (this.ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        var pAccess4Registry = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;
                        pAccess4Registry.ProfileName = tmpProfilePath4Registry;
                        pAccess4Registry.Read(out cycleDetection);
                        break;
                    }
                case ProfileSaveTypes.File:
                    {
                        var pAccess4File = this.m_profileCreater as SystemAlertDataConfigSimpleFile;
                        pAccess4File.FilePath = this.ProfileFilePath;
                        pAccess4File.Read(out cycleDetection);
                        break;
                    }
            }
        }

        /// <summary>
        /// Convenience form for four sensor types. The power and sound results go into local lists
        /// that are dropped.
        /// </summary>
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            List<SystemAlertDataConfig> pPowerAlertConfigs = null;
            List<SystemAlertDataConfig> pSoundAlertConfigs = null;
            this.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs, ref pSoundAlertConfigs);
        }

        /// <summary>
        /// Reads the whole profile and splits it into per-type lists. Each non-null list is cleared
        /// first, so a failed or empty read never leaves stale entries behind.
        /// </summary>
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
        {
            string tmpProfilePath4Registry = string.Empty;
            List<SystemAlertDataConfig> tmpAllSystemAlertDataConfigs = null;

            // Set before any early return, so a missing path still gives the caller 3.
            cycleDetection = VAL_MAX_CYCLE_DETECTION;

            // 初始化
            if (pFrequencyAlertConfigs != null && pFrequencyAlertConfigs.Count > 0)
            {
                pFrequencyAlertConfigs.Clear();
            }

            if (pVoltageAlertConfigs != null && pVoltageAlertConfigs.Count > 0)
            {
                pVoltageAlertConfigs.Clear();
            }

            if (pFanAlertConfigs != null && pFanAlertConfigs.Count > 0)
            {
                pFanAlertConfigs.Clear();
            }

            if (pTemperatureAlertConfigs != null && pTemperatureAlertConfigs.Count > 0)
            {
                pTemperatureAlertConfigs.Clear();
            }

            if (pPowerAlertConfigs != null && pPowerAlertConfigs.Count > 0)
            {
                pPowerAlertConfigs.Clear();
            }

            if (pSoundAlertConfigs != null && pSoundAlertConfigs.Count > 0)
            {
                pSoundAlertConfigs.Clear();
            }


            if (string.IsNullOrEmpty(this.ProfileFilePath) || string.IsNullOrWhiteSpace(this.ProfileFilePath))
            {
                return;
            }

            tmpProfilePath4Registry = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

            if (string.IsNullOrEmpty(tmpProfilePath4Registry) || string.IsNullOrWhiteSpace(tmpProfilePath4Registry))
            {
                return;
            }

            tmpAllSystemAlertDataConfigs = new List<SystemAlertDataConfig>();

            // 讀取
            this.Read(ref cycleDetection, ref tmpAllSystemAlertDataConfigs);

            // 複製
            if (tmpAllSystemAlertDataConfigs.Count == 0)
            {
                return;
            }

            SystemAlertDataConfigConverter.CopyToiIdividual(tmpAllSystemAlertDataConfigs, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs, ref pSoundAlertConfigs);
        }

        /// <summary>
        /// Reads every entry into one list through the backend that matches the save type. The
        /// backend overwrites cycleDetection when a read happens; otherwise it stays at the default
        /// of 3.
        /// </summary>
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs)
        {
            string tmpProfileName4Registry = string.Empty;

            cycleDetection = VAL_MAX_CYCLE_DETECTION;

            // A null list gives nothing to fill, so only the default count is returned.
            if (pAllSystemAlertDataConfigs == null)
            {
                return;
            }

            if (pAllSystemAlertDataConfigs.Count == 0)
            {
                pAllSystemAlertDataConfigs.Clear();
            }

            if (string.IsNullOrEmpty(this.ProfileFilePath) || string.IsNullOrWhiteSpace(this.ProfileFilePath))
            {
                return;
            }

            tmpProfileName4Registry = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

            if (string.IsNullOrEmpty(tmpProfileName4Registry) || string.IsNullOrWhiteSpace(tmpProfileName4Registry))
            {
                return;
            }

            switch (this.ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        var pAccess4Registry = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;
                        pAccess4Registry.ProfileName = tmpProfileName4Registry;
                        pAccess4Registry.Read(out cycleDetection, ref pAllSystemAlertDataConfigs);
                        break;
                    }
                case ProfileSaveTypes.File:
                    {
                        var pAccess4File = this.m_profileCreater as SystemAlertDataConfigSimpleFile;
                        pAccess4File.FilePath = this.ProfileFilePath;
                        pAccess4File.Read(out cycleDetection, ref pAllSystemAlertDataConfigs);
                        break;
                    }
            }
        }

        /// <summary>
        /// Combines the six lists into one and writes it with cycleDetection to the current
        /// backend. It does nothing when the profile path or its name part is empty or whitespace.
        /// </summary>
        public void Write(int cycleDetection, List<SystemAlertDataConfig> pFrequencyAlertConfigs, List<SystemAlertDataConfig> pVoltageAlertConfigs, List<SystemAlertDataConfig> pFanAlertConfigs, List<SystemAlertDataConfig> pTemperatureAlertConfigs, List<SystemAlertDataConfig> pPowerAlertConfigs, List<SystemAlertDataConfig> pSoundAlertConfigs)
        {
            string tmpProfilePath4Registry = string.Empty;
            List<SystemAlertDataConfig> tmpAllSystemAlertConfigs = null;

            if (string.IsNullOrEmpty(this.ProfileFilePath) || string.IsNullOrWhiteSpace(this.ProfileFilePath))
            {
                return;
            }

            tmpProfilePath4Registry = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

            if (string.IsNullOrEmpty(tmpProfilePath4Registry) || string.IsNullOrWhiteSpace(tmpProfilePath4Registry))
            {
                return;
            }

            tmpAllSystemAlertConfigs = new List<SystemAlertDataConfig>();

            SystemAlertDataConfigConverter.CopyTo(pFrequencyAlertConfigs, pVoltageAlertConfigs, pFanAlertConfigs, pTemperatureAlertConfigs, pPowerAlertConfigs, pSoundAlertConfigs, out tmpAllSystemAlertConfigs);

            switch (this.ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        var pAccess4Registry = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;
                        pAccess4Registry.ProfileName = tmpProfilePath4Registry;
                        pAccess4Registry.Write(cycleDetection, tmpAllSystemAlertConfigs);
                        break;
                    }
                case ProfileSaveTypes.File:
                    {
                        var pAccess4File = this.m_profileCreater as SystemAlertDataConfigSimpleFile;
                        pAccess4File.FilePath = this.ProfileFilePath;
                        pAccess4File.Write(cycleDetection, tmpAllSystemAlertConfigs);
                        break;
                    }
            }
        }

        /// <summary>
        /// Deletes only what IsExist confirms, so an empty profile is left untouched.
        /// </summary>
        public void Delete()
        {
            if (this.IsExist() == false)
            {
                return;
            }

            switch (this.ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    {
                        this.DeleteFile4WinRegistry();
                        break;
                    }
                case ProfileSaveTypes.File:
                    {
                        this.DeleteFile4FileBase();
                        break;
                    }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the backend at most once, guarded by its IsDisposed flag, and unhooks the
        /// Changed relay first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if ((this.m_profileCreater != null) && (this.m_profileCreater.IsDisposed == false))
            {
                this.m_profileCreater.Changed -= new EventHandler(this.SystemAlertDataConfig_Changed);
                this.m_profileCreater.Dispose();
            }
        }

        /// <summary>
        /// Builds one alert entry per monitored item and adds it to the list for its sensor type.
        /// Types other than the six handled here are skipped. The first null list ends the method:
        /// lists before it have already been cleared, the later ones are left as they are, and no
        /// entries are added.
        /// </summary>
        private void ConvertTo(ulong motherboardGroupNumber, HardwareMonitoredDataCollection targetHardwareMonitoredDatas, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
        {
            // 初始化
            if (pFrequencyAlertConfigs == null)
            {
                return;
            }

            if (pFrequencyAlertConfigs.Count > 0)
            {
                pFrequencyAlertConfigs.Clear();
            }

            if (pVoltageAlertConfigs == null)
            {
                return;
            }

            if (pVoltageAlertConfigs.Count > 0)
            {
                pVoltageAlertConfigs.Clear();
            }

            if (pFanAlertConfigs == null)
            {
                return;
            }

            if (pFanAlertConfigs.Count > 0)
            {
                pFanAlertConfigs.Clear();
            }

            if (pTemperatureAlertConfigs == null)
            {
                return;
            }

            if (pTemperatureAlertConfigs.Count > 0)
            {
                pTemperatureAlertConfigs.Clear();
            }

            if (pPowerAlertConfigs == null)
            {
                return;
            }

            if (pPowerAlertConfigs.Count > 0)
            {
                pPowerAlertConfigs.Clear();
            }

            if (pSoundAlertConfigs == null)
            {
                return;
            }

            if (pSoundAlertConfigs.Count > 0)
            {
                pSoundAlertConfigs.Clear();
            }

            // Built from the motherboardGroupNumber of the first conversion only. A later call
            // with a different number still uses the first one.
            if (this.m_sensorWarningRangeArchivist == null)
            {
                this.m_sensorWarningRangeArchivist = new SensorWarningRangeArchivist(motherboardGroupNumber);
            }

            foreach (var iCurrentHardwareMonitoredData in targetHardwareMonitoredDatas)
            {
                // Every entry starts visible, with audio off, and copies the sensor's title, UUID,
                // unit and type.
                SystemAlertDataConfig pAlertConfig = new SystemAlertDataConfig();
                pAlertConfig.Title = iCurrentHardwareMonitoredData.Title;
                pAlertConfig.DeviceUUID = iCurrentHardwareMonitoredData.DeviceUUID;
                pAlertConfig.Unit = iCurrentHardwareMonitoredData.Unit;
                pAlertConfig.DisplayItem = true;
                pAlertConfig.Type = iCurrentHardwareMonitoredData.Type;

                switch (iCurrentHardwareMonitoredData.Type)
                {
                    // Frequency, power and sound entries are read-only, have no selectable range
                    // and an all-zero value range, so they are shown but not tuned.
                    case SensorTypes.Frequency:
                        {
                            pAlertConfig.EnableAudio = false;
                            pAlertConfig.ReadOnly = true;
                            pAlertConfig.SelectingRangeType = TuningSelectingRangeTypes.None;
                            pAlertConfig.ValueRange.MaximumValue = 0;
                            pAlertConfig.ValueRange.BaseValue = 0;
                            pAlertConfig.ValueRange.Increment = 0;
                            pAlertConfig.ValueRange.Precision = 0;
                            pFrequencyAlertConfigs.Add(pAlertConfig);
                            break;
                        }
                    case SensorTypes.Power:
                        {
                            pAlertConfig.EnableAudio = false;
                            pAlertConfig.ReadOnly = true;
                            pAlertConfig.SelectingRangeType = TuningSelectingRangeTypes.None;
                            pAlertConfig.ValueRange.MaximumValue = 0;
                            pAlertConfig.ValueRange.BaseValue = 0;
                            pAlertConfig.ValueRange.Increment = 0;
                            pAlertConfig.ValueRange.Precision = 0;
                            pPowerAlertConfigs.Add(pAlertConfig);
                            break;
                        }
                    case SensorTypes.Voltage:
                        {
                            pAlertConfig.EnableAudio = false;
                            pAlertConfig.ReadOnly = false;

                            WarningRangeParameter pCurrentWarningRangeCfg = null;
                            // Voltage limits are not fixed. They come from the archivist's warning
                            // range for this device UUID, and both the selection and value ranges
                            // are copied field by field.
                            this.m_sensorWarningRangeArchivist.Get(SensorTypes.Voltage, pAlertConfig.DeviceUUID, out pCurrentWarningRangeCfg);
                            pAlertConfig.SelectionRange.Precision = pCurrentWarningRangeCfg.SelectionRange.Precision;
                            pAlertConfig.SelectionRange.LowerValue = pCurrentWarningRangeCfg.SelectionRange.LowerValue;
                            pAlertConfig.SelectionRange.UpperValue = pCurrentWarningRangeCfg.SelectionRange.UpperValue;
                            pAlertConfig.SelectingRangeType = pCurrentWarningRangeCfg.SelectingRangeType;
                            pAlertConfig.ValueRange.MaximumValue = pCurrentWarningRangeCfg.ValueRange.MaximumValue;
                            pAlertConfig.ValueRange.BaseValue = pCurrentWarningRangeCfg.ValueRange.BaseValue;
                            pAlertConfig.ValueRange.Increment = pCurrentWarningRangeCfg.ValueRange.Increment;
                            pAlertConfig.ValueRange.Precision = pCurrentWarningRangeCfg.ValueRange.Precision;
                            pVoltageAlertConfigs.Add(pAlertConfig);
                            break;
                        }
                    // Fans alert below a lower limit. The default 1000 sits in a 100 to 10000
                    // range with step 100, which is 99 steps above the base.
                    case SensorTypes.Fan:
                        {
                            pAlertConfig.EnableAudio = false;
                            pAlertConfig.ReadOnly = false;
                            pAlertConfig.SelectionRange.Precision = 1;
                            pAlertConfig.SelectionRange.LowerValue = VAL_FAN_DEFAULT_LIMIT;
                            pAlertConfig.SelectingRangeType = TuningSelectingRangeTypes.LowerLimit;
                            pAlertConfig.ValueRange.MaximumValue = VAL_FAN_MAX_LIMIT;
                            pAlertConfig.ValueRange.BaseValue = VAL_FAN_MIN_LIMIT;
                            pAlertConfig.ValueRange.Increment = VAL_FAN_DEFAULT_STEP;
                            pAlertConfig.ValueRange.Precision = 1;
                            pFanAlertConfigs.Add(pAlertConfig);
                            break;
                        }

                    // Temperatures alert above an upper limit. The default 80 sits in a 0 to 100
                    // range with step 1.
                    case SensorTypes.Temperature:
                        {
                            pAlertConfig.EnableAudio = false;
                            pAlertConfig.SelectionRange.Precision = 1;
                            pAlertConfig.SelectionRange.UpperValue = VAL_TEMPERATURE_DEFAULT_LIMIT;
                            pAlertConfig.SelectingRangeType = TuningSelectingRangeTypes.UpperLimit;
                            pAlertConfig.ReadOnly = false;
                            pAlertConfig.ValueRange.MaximumValue = VAL_TEMPERATURE_MAX_LIMIT;
                            pAlertConfig.ValueRange.BaseValue = VAL_TEMPERATURE_MIN_LIMIT;
                            pAlertConfig.ValueRange.Increment = VAL_TEMPERATURE_DEFAULT_STEP;
                            pAlertConfig.ValueRange.Precision = 1;
                            pTemperatureAlertConfigs.Add(pAlertConfig);
                            break;
                        }
                    case SensorTypes.Sound:
                        {
                            pAlertConfig.EnableAudio = false;
                            pAlertConfig.ReadOnly = true;
                            pAlertConfig.SelectingRangeType = TuningSelectingRangeTypes.None;
                            pAlertConfig.ValueRange.MaximumValue = 0;
                            pAlertConfig.ValueRange.BaseValue = 0;
                            pAlertConfig.ValueRange.Increment = 0;
                            pAlertConfig.ValueRange.Precision = 0;
                            pSoundAlertConfigs.Add(pAlertConfig);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// A file profile counts as present only if the backend reports it exists and a full read
        /// returns entries. Any exception during the check yields false.
        /// </summary>
        private bool CheckProfileExist4FileBase()
        {
            bool bExist = false;

            int iTmpCycleDetection = 0;
            List<SystemAlertDataConfig> pAllSystemAlertDataConfigs = null;
            SystemAlertDataConfigSimpleFile pAccess4File = null;

            try
            {
                if (string.IsNullOrEmpty(this.ProfileFilePath))
                {
                    return bExist;
                }

                pAccess4File = this.m_profileCreater as SystemAlertDataConfigSimpleFile;
                // The path has to be pushed before Exists is queried, because the backend checks
                // whatever path it currently holds.
                pAccess4File.FilePath = this.ProfileFilePath;

                if (this.m_profileCreater.Exists == false)
                {
                    return bExist;
                }

                pAllSystemAlertDataConfigs = new List<SystemAlertDataConfig>();
                pAccess4File.Read(out iTmpCycleDetection, ref pAllSystemAlertDataConfigs);
                bExist = (pAllSystemAlertDataConfigs.Count > 0);
            }
            catch (Exception)
            {
                bExist = false;
            }

            return bExist;
        }

        /// <summary>
        /// Registry counterpart of CheckProfileExist4FileBase. It sets the profile name from the
        /// file name without extension, then requires both Exists and a non-empty read. Any
        /// exception yields false.
        /// </summary>
        private bool CheckProfileExist4WinRegistry()
        {
            bool bExist = false;

            string strTmpProfilePath = string.Empty;
            int iTmpCycleDetection = 0;
            strTmpProfilePath = string.Empty;
            List<SystemAlertDataConfig> pAllSystemAlertDataConfigs = null;
            SystemAlertDataConfigSimpleRegistry pAccess4Registry = null;

            try
            {
                if (string.IsNullOrEmpty(this.ProfileFilePath))
                {
                    return bExist;
                }

                pAccess4Registry = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;
                strTmpProfilePath = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

                if (string.IsNullOrEmpty(strTmpProfilePath))
                {
                    return bExist;
                }
                
                pAccess4Registry.ProfileName = strTmpProfilePath;              

                if (this.m_profileCreater.Exists == false)
                {
                    return bExist;
                }

                pAllSystemAlertDataConfigs = new List<SystemAlertDataConfig>();
                pAccess4Registry.Read(out iTmpCycleDetection, ref pAllSystemAlertDataConfigs);
                bExist = (pAllSystemAlertDataConfigs.Count > 0);   
            }
            catch
            {
                bExist = false;
            }

            return bExist;
        }

        /// <summary>
        /// Removes the profile file directly from disk. A missing file is not an error.
        /// </summary>
        private void DeleteFile4FileBase()
        {
            if (string.IsNullOrEmpty(this.ProfileFilePath))
            {
                return;
            }

            if (File.Exists(this.ProfileFilePath) == false)
            {
                return;
            }

            File.Delete(this.ProfileFilePath);           
        }

        /// <summary>
        /// Points the registry backend at the profile name and asks it to delete that profile, but
        /// only if it reports the profile exists.
        /// </summary>
        private void DeleteFile4WinRegistry()
        {
            string strProfilePath = string.Empty;
            string strTmpProfilePath = string.Empty;
            SystemAlertDataConfigSimpleRegistry pAccess4Registry = null;

            strProfilePath = this.ProfileFilePath;

            if (string.IsNullOrEmpty(strProfilePath) || string.IsNullOrWhiteSpace(strProfilePath))
            {
                return;
            }

            strTmpProfilePath = Path.GetFileNameWithoutExtension(strProfilePath);

            if (string.IsNullOrEmpty(strTmpProfilePath) || string.IsNullOrWhiteSpace(strTmpProfilePath))
            {
                return;
            }

            pAccess4Registry = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;
            pAccess4Registry.ProfileName = strTmpProfilePath;

            if (pAccess4Registry.Exists == false)
            {
                return;
            }

            pAccess4Registry.Delete();
        }

        /// <summary>
        /// Relays the backend's change notification to this object's subscribers. It passes on the
        /// original sender, so handlers receive the backend as sender rather than this object.
        /// </summary>
        private void SystemAlertDataConfig_Changed(object sender, EventArgs e)
        {
            if (this.Changed == null)
            {
                return;
            }

            this.Changed(sender, e);
        }
    }
}
