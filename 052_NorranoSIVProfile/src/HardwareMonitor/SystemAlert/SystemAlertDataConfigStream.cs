/*
 * Builds, reads, writes, probes and deletes the system alert configuration. The configuration is
 * stored either in the Windows registry or in an XML file, through a backend object that
 * Initialize chooses. The constructor derives one profile path under the application data location
 * and selects the registry backend. Each Read and Write overload passes the backend a target
 * derived from ProfileFilePath just before delegating: the full path for the file backend, or the
 * name without its extension for the registry backend. CreateNew builds default alert entries per
 * sensor category from monitored hardware data, orders each category list and writes the lists.
 * Existence checks, Delete and Dispose dispatch on ProfileSaveType, and Changed re-raises
 * notifications from the registry backend.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Norrano.App.DataPath;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    /// <summary>
    /// Marking the type Obsolete with the error flag set to true makes any reference to it from
    /// compiled code a compile-time error. Instances hold one storage backend at a time in
    /// m_profileCreater. Whichever backend is current is disposed when Initialize switches type or
    /// when Dispose runs.
    /// </summary>
    [Obsolete("This method is obsolete.", true), Serializable]
    public class SystemAlertDataConfigStream : IDisposable
    {
        #region Constants.
        /// <summary>
        /// Cycle-detection cap for the alert data.
        /// </summary>
        protected const int VAL_MAX_CYCLE_DETECTION = 3;

        /// <summary>
        /// Fan defaults applied by CreateNew. The adjustable range runs from 100
        /// (VAL_FAN_MIN_LIMIT, used as the base) to 10000 in steps of 100, so the default lower
        /// alert limit of 1000 sits nine steps above the base.
        /// </summary>
        protected const int VAL_FAN_DEFAULT_LIMIT = 1000;
        protected const int VAL_FAN_DEFAULT_STEP = 100;
        protected const int VAL_FAN_MAX_LIMIT = 10000;
        protected const int VAL_FAN_MIN_LIMIT = 100;

        /// <summary>
        /// Temperature defaults applied by CreateNew. The range runs from 0 to 100 in steps of 1,
        /// and the default upper alert limit is 80.
        /// </summary>
        protected const int VAL_TEMPERATURE_DEFAULT_LIMIT = 80;
        protected const int VAL_TEMPERATURE_DEFAULT_STEP = 1;
        protected const int VAL_TEMPERATURE_MAX_LIMIT = 100;
        protected const int VAL_TEMPERATURE_MIN_LIMIT = 0;

        /// <summary>
        /// Name parts for the profile. With these values the constructor produces the file name
        /// "SystemAlertConfig.xml" inside a "Profile" folder, and the registry backend receives
        /// "SystemAlertConfig" as its profile name.
        /// </summary>
        private const string STR_DEFAULT_ROOT_FOLDER = "SIV";
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_SYSTEMALERT_PROFILE_EXTENSION_NAME = "xml";
        private const string STR_SYSTEMALERT_PROFILE_PREFIX_NAME = "SystemAlertConfig";
        #endregion

        #region Fields.
        /// <summary>
        /// The current storage backend, either a registry or a file implementation. Read, Write and
        /// the existence and delete helpers cast it to the concrete type that matches
        /// ProfileSaveType, so the field and ProfileSaveType must change together, as Initialize
        /// does.
        /// </summary>
        private SystemAlertDataConfigAccessBase m_profileCreater;
        /// <summary>
        /// Created lazily by the first CreateNew call using that call's motherboard group number.
        /// Later calls reuse it even if they pass a different number. It supplies the voltage
        /// warning ranges.
        /// </summary>
        private SensorWarningRangeArchivist m_sensorWarningRangeArchivist;
        #endregion

        #region Events.
        /// <summary>
        /// Raised when the registry backend reports a change. The file backend is never subscribed,
        /// so under ProfileSaveTypes.File this event is not raised.
        /// </summary>
        public event EventHandler Changed;
        #endregion

        #region Properties.
        /// <summary>
        /// Set to Unknown when backend creation fails in Initialize. CreateNew returns immediately
        /// in that state, and the existence check reports false.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType
        {
            get;
            protected set;
        }

        public string ProfileFolderName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set only by the constructor within this class. Assigning it later does not update
        /// ProfileFilePath.
        /// </summary>
        public string ProfileDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// The single source for the storage target. Read and Write pass it to the file backend as
        /// is. For the registry backend they strip the folder and extension, so
        /// "C:\X\Profile\SystemAlertConfig.xml" becomes profile name "SystemAlertConfig". An empty
        /// value makes those methods return without doing anything.
        /// </summary>
        public string ProfileFilePath
        {
            get;
            set;
        }
        #endregion

        #region Constructors & Destructor.
        /// <summary>
        /// Computes the default profile location and then selects the registry backend. Callers
        /// that want file storage must call Initialize(ProfileSaveTypes.File) afterwards.
        /// </summary>
        public SystemAlertDataConfigStream()
        {
            string sLocation;
            string sProfileDirectory;
            string sProfileFileName;

            #region Default directory
            // GetPath returns the application data base folder through its out parameter.
            // "Profile" is appended to it to form the profile directory.
            AppDataLocation clsLocation = new AppDataLocation();
            clsLocation.GetPath(out sLocation);

            sProfileDirectory = Path.Combine(sLocation, STR_PROFILE_FOLDER_NAME);
            #endregion

            #region Profile folder and file path
            ProfileFolderName = STR_PROFILE_FOLDER_NAME;
            ProfileDirectory = sProfileDirectory;

            // string.Format joins the prefix and extension with a dot, producing
            // "SystemAlertConfig.xml".
            sProfileFileName = string.Format("{0}.{1}", STR_SYSTEMALERT_PROFILE_PREFIX_NAME, STR_SYSTEMALERT_PROFILE_EXTENSION_NAME);
            ProfileFilePath = Path.Combine(sProfileDirectory, sProfileFileName);
            #endregion

            // Setting Unknown first ensures that the guard in Initialize, which returns when the
            // requested type equals the current one, lets the registry backend be created.
            ProfileSaveType = ProfileSaveTypes.Unknown;
            Initialize(ProfileSaveTypes.WindowsRegistry);
        }
        #endregion

        #region Virtual/Abstract/Interface methods.
        /// <summary>
        /// Replaces the storage backend when the requested type differs from the current one.
        /// Requesting the current type leaves the existing backend and its subscriptions untouched.
        /// </summary>
        public void Initialize(ProfileSaveTypes saveType)
        {
            if (ProfileSaveType == saveType) { return; }

            // Before replacing the old backend, its handler is detached and the backend is
            // disposed, so it cannot keep raising Changed through this object.
            if (m_profileCreater != null)
            {
                m_profileCreater.Changed -= SystemAlertDataConfig_Changed;
                m_profileCreater.Dispose();
            }

            try
            {
                // ProfileSaveType is assigned before the backend is constructed. If construction
                // throws, the catch block below resets it to Unknown.
                ProfileSaveType = saveType;

                switch (saveType)
                {
                    // Only the registry backend is subscribed to Changed.
                    case ProfileSaveTypes.WindowsRegistry:
                        m_profileCreater = new SystemAlertDataConfigRegistry();
                        m_profileCreater.Changed += SystemAlertDataConfig_Changed;
                        break;
                    case ProfileSaveTypes.File:
                        m_profileCreater = new SystemAlertDataConfigFile();
                        break;
                }
            }
            catch
            {
                // Any exception from backend construction is swallowed here. The object stays
                // usable, but in the Unknown state, in which CreateNew does nothing and IsExist
                // returns false.
                ProfileSaveType = ProfileSaveTypes.Unknown;
            }
        }

        /// <summary>
        /// Forwards the backend's notification with the backend as sender, not this object.
        /// </summary>
        private void SystemAlertDataConfig_Changed(object sender, EventArgs e)
        {
            // Returns early when nobody is subscribed, since invoking a null delegate would throw.
            if (Changed == null) { return; }
            Changed(sender, e);
        }
        #endregion

        #region Public methods.
        /// <summary>
        /// True only when the current backend's storage holds a readable profile; the rules differ
        /// by storage type, as described in the helpers below.
        /// </summary>
        public bool IsExist()
        {
            return CheckProfileExist();
        }

        /// <summary>
        /// Builds a default alert entry for each monitored sensor, sorts each category list and
        /// writes all five lists through the current backend. Entries are appended to the lists the
        /// caller supplies, so lists that are not empty keep their old items. Sensors whose type is
        /// not one of the five handled cases get no entry.
        /// </summary>
        public void CreateNew(ulong motherboardGroupNumber, HardwareMonitoredDataCollection targetHardwareMonitoredDatas,
            ref int cycleDection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            SystemAlertDataConfigAccessBase configAccess = null;
            int cycleDetection = 0;
            int rearrangedOrder = 0;

            // Returns silently, without writing anything, when no backend type is set or when
            // there is no sensor data.
            if (ProfileSaveType == ProfileSaveTypes.Unknown) { return; }
            if (targetHardwareMonitoredDatas.Count == 0) { return; }

            try
            {
                // Casting to the concrete type that matches ProfileSaveType yields null if the
                // stored backend is of the other kind. The check that follows then ends the call
                // without writing.
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        configAccess = m_profileCreater as SystemAlertDataConfigRegistry;
                        break;
                    case ProfileSaveTypes.File:
                        configAccess = m_profileCreater as SystemAlertDataConfigFile;
                        break;
                }

                if (configAccess == null) { return; }

                // Created only once per instance. A different motherboardGroupNumber on a later
                // call has no effect.
                if(m_sensorWarningRangeArchivist == null)
                {
                    m_sensorWarningRangeArchivist = new SensorWarningRangeArchivist(motherboardGroupNumber);
                }

                // Create default.
                foreach (HardwareMonitoredData hardwareMonitoredData in targetHardwareMonitoredDatas)
                {
                    // Every entry starts visible and copies title, device identifier, unit and
                    // type from the sensor. The switch then fills in the alert limits for that
                    // category.
                    SystemAlertDataConfig config = new SystemAlertDataConfig();

                    config.Title = hardwareMonitoredData.Title;
                    config.DeviceUUID = hardwareMonitoredData.DeviceUUID;
                    config.Unit = hardwareMonitoredData.Unit;
                    config.DisplayItem = true;
                    config.Type = hardwareMonitoredData.Type;

                    switch (hardwareMonitoredData.Type)
                    {
                        // Frequency and power entries are read-only and carry no selectable range:
                        // range type None and an all-zero value range.
                        case SensorTypes.Frequency:
                            config.EnableAudio = false;
                            config.ReadOnly = true;

                            config.SelectingRangeType = TuningSelectingRangeTypes.None;
                            config.ValueRange.MaximumValue = 0;
                            config.ValueRange.BaseValue = 0;
                            config.ValueRange.Increment = 0;
                            config.ValueRange.Precision = 0;

                            pFrequencyAlertConfigs.Add(config);
                            break;
                        case SensorTypes.Power:
                            config.EnableAudio = false;
                            config.ReadOnly = true;

                            config.SelectingRangeType = TuningSelectingRangeTypes.None;
                            config.ValueRange.MaximumValue = 0;
                            config.ValueRange.BaseValue = 0;
                            config.ValueRange.Increment = 0;
                            config.ValueRange.Precision = 0;

                            pPowerAlertConfigs.Add(config);
                            break;
                        // Voltage is the only category whose limits come from the stored warning
                        // ranges instead of constants. Both the selection range and the value
                        // range are copied field by field.
                        case SensorTypes.Voltage:
                            config.EnableAudio = false;
                            config.ReadOnly = false;

                            // Get from profile.
                            WarningRangeParameter warningRange;
                            // Looks up the warning range by sensor type and device identifier. The
                            // result arrives through the out parameter.
                            m_sensorWarningRangeArchivist.Get(SensorTypes.Voltage, config.DeviceUUID, out warningRange);

                            config.SelectionRange.Precision = warningRange.SelectionRange.Precision;
                            config.SelectionRange.LowerValue = warningRange.SelectionRange.LowerValue;
                            config.SelectionRange.UpperValue = warningRange.SelectionRange.UpperValue;
                            config.SelectingRangeType = warningRange.SelectingRangeType;

                            config.ValueRange.MaximumValue = warningRange.ValueRange.MaximumValue;
                            config.ValueRange.BaseValue = warningRange.ValueRange.BaseValue;
                            config.ValueRange.Increment = warningRange.ValueRange.Increment;
                            config.ValueRange.Precision = warningRange.ValueRange.Precision;

                            pVoltageAlertConfigs.Add(config);
                            break;
                        // Fans alert below a lower limit: the default is 1000, within a range of
                        // 100 to 10000 in steps of 100.
                        case SensorTypes.Fan:
                            config.EnableAudio = false;
                            config.ReadOnly = false;

                            config.SelectionRange.Precision = 1;
                            config.SelectionRange.LowerValue = VAL_FAN_DEFAULT_LIMIT;
                            config.SelectingRangeType = TuningSelectingRangeTypes.LowerLimit;

                            config.ValueRange.MaximumValue = VAL_FAN_MAX_LIMIT;
                            config.ValueRange.BaseValue = VAL_FAN_MIN_LIMIT;
                            config.ValueRange.Increment = VAL_FAN_DEFAULT_STEP;
                            config.ValueRange.Precision = 1;
                            pFanAlertConfigs.Add(config);
                            break;
                        // Temperatures alert above an upper limit: the default is 80, within a
                        // range of 0 to 100 in steps of 1.
                        case SensorTypes.Temperature:
                            config.EnableAudio = false;
                            config.SelectionRange.Precision = 1;
                            config.SelectionRange.UpperValue = VAL_TEMPERATURE_DEFAULT_LIMIT;
                            config.SelectingRangeType = TuningSelectingRangeTypes.UpperLimit;
                            config.ReadOnly = false;

                            config.ValueRange.MaximumValue = VAL_TEMPERATURE_MAX_LIMIT;
                            config.ValueRange.BaseValue = VAL_TEMPERATURE_MIN_LIMIT;
                            config.ValueRange.Increment = VAL_TEMPERATURE_DEFAULT_STEP;
                            config.ValueRange.Precision = 1;
                            pTemperatureAlertConfigs.Add(config);
                            break;
                    }
                }

                // Each category is sorted in turn. The order value one Rearrange call reports
                // through its out parameter becomes the starting value for the next call, in the
                // sequence Frequency, Temperature, Power, Voltage, Fan.
                cycleDetection = 0;
                rearrangedOrder = 0;

                // Frequency.
                SystemAlertSorter.Rearrange(ref pFrequencyAlertConfigs, cycleDetection, out rearrangedOrder);
                cycleDetection = rearrangedOrder;
                rearrangedOrder = 0;

                // Temperature
                SystemAlertSorter.Rearrange(ref pTemperatureAlertConfigs, cycleDetection, out rearrangedOrder);
                cycleDetection = rearrangedOrder;
                rearrangedOrder = 0;

                // Power.
                SystemAlertSorter.Rearrange(ref pPowerAlertConfigs, cycleDetection, out rearrangedOrder);
                cycleDetection = rearrangedOrder;
                rearrangedOrder = 0;

                // Voltage.
                SystemAlertSorter.Rearrange(ref pVoltageAlertConfigs, cycleDetection, out rearrangedOrder);
                cycleDetection = rearrangedOrder;
                rearrangedOrder = 0;

                // Fan.
                SystemAlertSorter.Rearrange(ref pFanAlertConfigs, cycleDetection, out rearrangedOrder);

                // Unlike the Write overloads, this call assigns no ProfileName or FilePath to the
                // backend first, so the backend writes to whatever target it already holds.
                configAccess.Write(cycleDection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Reads only the cycle-detection value from storage. For the registry backend the profile
        /// name is derived from ProfileFilePath; for the file backend the full path is passed. An
        /// unknown save type reads nothing.
        /// </summary>
        public void Read(ref int cycleDetection)
        {
            string sFileName = string.Empty;

            // A null, empty or whitespace-only path ends the call before any storage access.
            if (string.IsNullOrEmpty(ProfileFilePath) || string.IsNullOrWhiteSpace(ProfileFilePath)) { return; }

            try
            {
                // A path that ends in a separator yields an empty file name, which also ends the
                // call.
                sFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(sFileName)) { return; }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;
                        profileCreateSAC_R.ProfileName = sFileName;
                        profileCreateSAC_R.Read(ref cycleDetection);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile profileCreateSAC_F = m_profileCreater as SystemAlertDataConfigFile;
                        profileCreateSAC_F.FilePath = ProfileFilePath;
                        profileCreateSAC_F.Read(ref cycleDetection);
                        break;
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Read 'Fan' and 'Temperature' only.
        /// </summary>
        public void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            // The try and catch rethrow exceptions unchanged, so failures from the backend reach
            // the caller. When ProfileSaveType is Unknown, nothing is read and the lists are left
            // as they were.
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath)) { return; }

                string sFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(sFileName)) { return; }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;
                        profileCreateSAC_R.ProfileName = sFileName;
                        profileCreateSAC_R.Read(ref cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile profileCreateSAC_F = m_profileCreater as SystemAlertDataConfigFile;
                        profileCreateSAC_F.FilePath = ProfileFilePath;
                        profileCreateSAC_F.Read(ref cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Read 'FrequencyAlert', 'VoltageAlert', 'Fan' and 'Temperature'.
        /// </summary>
        public void Read(ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            // Same flow as the other Read overloads, but it fills four category lists and leaves
            // power out.
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath)) { return; }

                string sFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(sFileName)) { return; }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;
                        profileCreateSAC_R.ProfileName = sFileName;
                        profileCreateSAC_R.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile profileCreateSAC_F = m_profileCreater as SystemAlertDataConfigFile;
                        profileCreateSAC_F.FilePath = ProfileFilePath;
                        profileCreateSAC_F.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Read 'FrequencyAlert', 'VoltageAlert', 'Fan', 'Temperature' and 'Power'.
        /// </summary>
        public void Read(ref int cycleDetection,
            ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
            ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs,
            ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
            ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            // Fills all five category lists. This is the same overload the existence checks use to
            // probe storage.
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath)) { return; }

                string sFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(sFileName)) { return; }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;
                        profileCreateSAC_R.ProfileName = sFileName;
                        profileCreateSAC_R.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile profileCreateSAC_F = m_profileCreater as SystemAlertDataConfigFile;
                        profileCreateSAC_F.FilePath = ProfileFilePath;
                        profileCreateSAC_F.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                        break;
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Member of write methods.
        /// </summary>
        public void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            // Persists only the fan and temperature lists together with the cycle-detection value.
            // The target is set on the backend just before the write, in the same way as in the
            // Read overloads.
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath)) { return; }

                string sFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(sFileName)) { return; }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;
                        profileCreateSAC_R.ProfileName = sFileName;
                        profileCreateSAC_R.Write(cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile profileCreateSAC_F = m_profileCreater as SystemAlertDataConfigFile;
                        profileCreateSAC_F.FilePath = ProfileFilePath;
                        profileCreateSAC_F.Write(cycleDetection, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Member of write methods.
        /// </summary>
        public void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            // Persists frequency, voltage, fan and temperature. Power entries already in storage
            // are not passed here.
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath)) { return; }

                string sFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(sFileName)) { return; }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;
                        profileCreateSAC_R.ProfileName = sFileName;
                        profileCreateSAC_R.Write(cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile profileCreateSAC_F = m_profileCreater as SystemAlertDataConfigFile;
                        profileCreateSAC_F.FilePath = ProfileFilePath;
                        profileCreateSAC_F.Write(cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs);
                        break;
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Persists all five categories together with the cycle-detection value.
        /// </summary>
        public void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
            ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs)
        {
            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath)) { return; }

                string sFileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(sFileName)) { return; }

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;
                        profileCreateSAC_R.ProfileName = sFileName;
                        profileCreateSAC_R.Write(cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                        break;
                    case ProfileSaveTypes.File:
                        SystemAlertDataConfigFile profileCreateSAC_F = m_profileCreater as SystemAlertDataConfigFile;
                        profileCreateSAC_F.FilePath = ProfileFilePath;
                        profileCreateSAC_F.Write(cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs);
                        break;
                }
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Deletes only after IsExist confirms a readable profile. A registry profile with no
        /// entries or an unreadable file is therefore left in place.
        /// </summary>
        public void Delete()
        {
            if (IsExist() == false) { return; }

            DeleteFile();
        }
        #endregion

        #region Virtual/Abstract/Interface methods.
        /// <summary>
        /// Suppressing finalization is harmless here because the class declares no finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed guards against disposing a backend twice, for example when Dispose is
            // called repeatedly.
            if (m_profileCreater != null && m_profileCreater.IsDisposed == false)
            {
                m_profileCreater.Changed -= SystemAlertDataConfig_Changed;
                m_profileCreater.Dispose();
            }
        }
        #endregion

        #region Private methods.
        // Check whether the system alert profile has been created in the registry or as a file.
        private bool CheckProfileExist()
        {
            bool bResult = false;

            // Any save type other than registry or file, including Unknown, counts as not
            // existing.
            switch (ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    bResult = CheckProfileExist4WinRegistry();
                    break;
                case ProfileSaveTypes.File:
                    bResult = CheckProfileExist4FileBase();
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// For file storage, the profile exists when the backend reports it exists and a full
        /// five-category read succeeds. An empty but readable profile still counts as existing.
        /// </summary>
        private bool CheckProfileExist4FileBase()
        {
            bool bResult = false;
            int cycleDetection = 0;

            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath)) { return bResult; }

                // FilePath is assigned before Exists is queried, so the check refers to the
                // current ProfileFilePath.
                SystemAlertDataConfigFile profileCreateSAC_F = m_profileCreater as SystemAlertDataConfigFile;
                profileCreateSAC_F.FilePath = ProfileFilePath;

                if (m_profileCreater.Exists == false) { return bResult; }

                List<SystemAlertDataConfig> frequencyAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> voltageAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> fanAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> temperatureAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> powerAlertConfigs = new List<SystemAlertDataConfig>();

                // This read only proves the data can be parsed. The lists are discarded
                // afterwards.
                profileCreateSAC_F.Read(ref cycleDetection, ref frequencyAlertConfigs,
                    ref voltageAlertConfigs,
                    ref fanAlertConfigs, ref temperatureAlertConfigs,
                    ref powerAlertConfigs);

                bResult = true;
            }
            catch
            {
                // Any failure, including a read error on a file that is present, is reported as
                // not existing instead of thrown.
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// For registry storage, the profile exists only when the key is present and at least one
        /// of the five categories read back holds an entry.
        /// </summary>
        private bool CheckProfileExist4WinRegistry()
        {
            bool bResult = false;

            string sProfileName = string.Empty;
            int cycleDetection = 0;

            try
            {
                if (string.IsNullOrEmpty(ProfileFilePath)) { return bResult; }

                SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;

                sProfileName = Path.GetFileNameWithoutExtension(ProfileFilePath);
                if (string.IsNullOrEmpty(sProfileName)) { return bResult; }

                // The profile name is assigned before Exists is queried, so the check refers to
                // the name derived from ProfileFilePath.
                profileCreateSAC_R.ProfileName = sProfileName;

                if (m_profileCreater.Exists == false) { return bResult; }

                List<SystemAlertDataConfig> frequencyAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> voltageAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> fanAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> temperatureAlertConfigs = new List<SystemAlertDataConfig>();
                List<SystemAlertDataConfig> powerAlertConfigs = new List<SystemAlertDataConfig>();

                profileCreateSAC_R.Read(ref cycleDetection, ref frequencyAlertConfigs,
                    ref voltageAlertConfigs,
                    ref fanAlertConfigs, ref temperatureAlertConfigs,
                    ref powerAlertConfigs);

                // Unlike the file check, an existing but empty registry profile counts as absent.
                if (frequencyAlertConfigs.Count > 0 ||
                    voltageAlertConfigs.Count > 0 ||
                    fanAlertConfigs.Count > 0 ||
                    temperatureAlertConfigs.Count > 0 ||
                    powerAlertConfigs.Count > 0)
                {
                    bResult = true;
                }
            }
            catch
            {
                // Read or access errors are reported as not existing instead of thrown.
                bResult = false;
            }

            return bResult;
        }

        private void DeleteFile()
        {
            // Exceptions from either deletion helper are swallowed here, so Delete does not report
            // a failed deletion.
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
            { }
        }

        /// <summary>
        /// Deletes the file directly through System.IO instead of through the backend.
        /// </summary>
        private void DeleteFile4FileBase()
        {
            if (string.IsNullOrEmpty(ProfileFilePath)) { return; }
            // Returning when the file is missing avoids calling File.Delete on a nonexistent path.
            if (File.Exists(ProfileFilePath) == false) { return; }

            try
            {
                File.Delete(ProfileFilePath);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Deletes the registry profile named after ProfileFilePath without its folder or
        /// extension, through the backend.
        /// </summary>
        private void DeleteFile4WinRegistry()
        {
            try
            {
                string sFileName = ProfileFilePath;
                if (string.IsNullOrEmpty(sFileName)) { return; }

                string sProfileName = Path.GetFileNameWithoutExtension(sFileName);
                if (string.IsNullOrEmpty(sProfileName)) { return; }

                SystemAlertDataConfigRegistry profileCreateSAC_R = m_profileCreater as SystemAlertDataConfigRegistry;
                profileCreateSAC_R.ProfileName = sProfileName;

                // The backend's DeleteFile is invoked only when the named profile is present.
                if (profileCreateSAC_R.Exists == false) { return; }

                profileCreateSAC_R.DeleteFile();
            }
            catch
            { throw; }
        }
        #endregion
    }
}
