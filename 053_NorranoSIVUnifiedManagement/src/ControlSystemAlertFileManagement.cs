/*
 * Loads a system-alert profile of fan, temperature and voltage probe settings from a file, keeps
 * those three lists in memory, and turns live sensor readings into notification entries.
 * Initialize must run first: it creates the profile stream, starts a watcher on the profile's
 * folder and fills the cached lists. CreateProfiles, GetWarning and IsEnableSystemAlert then work
 * on that state. When the watched file changes, the cached entries are refreshed from disk and
 * Changed is raised. Static helpers locate the profile file and, without an instance, tell whether
 * any alert has audio enabled.
 */
#region Using Directives


using System;
using System.Collections.Generic;
using System.IO;

using Norrano.Diagnostics;
using Norrano.SIV.Profile;
using Norrano.Maths;
using Norrano.Globalization.Temperature;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Norrano.SIV.Profile.CoolingDevice.Liquid.FlowIndicator;
#endregion

namespace Norrano.SIV.UnifiedManagement. HardwareMonitor.Alert
{
    public partial class ControlSystemAlertFileManagement : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Profile stream used to check for, read, create and delete the alert file. Only the first
        /// Initialize call creates it, and it stays until Dispose.
        /// </summary>
        private SystemAlertDataConfigSimpleStream m_systemAlertManager = null;
        /// <summary>
        /// Cached per-category probe settings. GetWarning matches sensors against these by
        /// DeviceUUID, and the file-change handler passes their entries to Refresh.
        /// </summary>
        private List<SystemAlertDataConfig> m_fanAlertProbeConfigs = null;
        private List<SystemAlertDataConfig> m_temperatureAlertProbeConfigs = null;
        private List<SystemAlertDataConfig> m_voltageAlertProbeConfigs = null;

        /// <summary>
        /// Created lazily by the file-change handler and used only there, to serialize reloads.
        /// </summary>
        private object m_systemAlertLock = null;

        /// <summary>
        /// When set, fans whose title it reports as a flow indicator are left out of low-speed
        /// alerts. While it is null, no fan is excluded.
        /// </summary>
        private FlowIndicatorSupportStatus m_flowIndicatorSupportStatusManager = null;

        /// <summary>
        /// Watches the profile's folder. There is at most one per instance: InitConfigFileWatch
        /// creates it and FreeConfigFileWatch releases it.
        /// </summary>
        private SIVFileSystemWatcher m_fileSystemWatcher = null;

        #endregion

        #region Constructors And Destructor

        /// <summary>
        /// Defaults are not supported, a zero scan interval, and Celsius for temperature messages
        /// until a subclass changes the unit.
        /// </summary>
        public ControlSystemAlertFileManagement()
            : base()
        {
            IsSupported = false;
            ScanTime = TimeSpan.Zero;
            CelsiusTemperatureUnitStatus = true;
            IsDisposed = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the path with GenerateFilePath. A blank directory therefore checks the bare file
        /// name, which File.Exists resolves against the process's current directory.
        /// </summary>
        public static bool IsFileExist(string workingDirectory)
        {
            string filePath = string.Empty;

            GenerateFilePath(workingDirectory, out filePath);

            return System.IO.File.Exists(filePath);
        }

        /// <summary>
        /// Reads the profile with a throwaway stream and returns true at the first fan, temperature
        /// or voltage entry with audio enabled, checked in that order. A missing file, or any
        /// exception while reading, gives false. The video, notify and debug lists are read but not
        /// checked.
        /// </summary>
        public static bool IsEnable(string workingDirectory)
        {
            // 目的是快速判斷是否要啟用 System Alert 監控

            // 用來檢查是否有啟動 System Alert's Audio

            bool bResult = false;

            // Sets
            string filePath = string.Empty;

            // Get
            SystemAlertDataConfigSimpleStream configSimpleStreamManager = null;
            int interval = 0;
            List<SystemAlertDataConfig> videoAlertProbeConfigs = null;
            List<SystemAlertDataConfig> fanAlertProbeConfigs = null;
            List<SystemAlertDataConfig> temperatureAlertProbeConfigs = null;
            List<SystemAlertDataConfig> voltageAlertProbeConfigs = null;
            List<SystemAlertDataConfig> notifyMessageTriggerProbeConfigs = null;
            List<SystemAlertDataConfig> debugMessageTriggerProbeConfigs = null;

            bool bHasException = false;

            #region // Check File Exist //

            // Generate File Path
            GenerateFilePath(workingDirectory, out filePath);

            if (!File.Exists(filePath))
            {
                return bResult;
            }

            #endregion

            // New Object
            configSimpleStreamManager = new SystemAlertDataConfigSimpleStream(ProfileSaveTypes.File, workingDirectory);

            interval = 0;
            videoAlertProbeConfigs = new List<SystemAlertDataConfig>();
            fanAlertProbeConfigs = new List<SystemAlertDataConfig>();
            temperatureAlertProbeConfigs = new List<SystemAlertDataConfig>();
            voltageAlertProbeConfigs = new List<SystemAlertDataConfig>();
            notifyMessageTriggerProbeConfigs = new List<SystemAlertDataConfig>();
            debugMessageTriggerProbeConfigs = new List<SystemAlertDataConfig>();

            try
            {
                // Any exception here is caught and recorded in the flag, so the method returns
                // false instead of throwing.
                configSimpleStreamManager.Read(ref interval, ref videoAlertProbeConfigs, ref fanAlertProbeConfigs, ref temperatureAlertProbeConfigs, ref voltageAlertProbeConfigs, ref notifyMessageTriggerProbeConfigs, ref debugMessageTriggerProbeConfigs);
            }

            catch (Exception)
            {
                bHasException = true;
            }

            if (bHasException)
            {
                return bResult;
            }

            #region // Fan //

            bResult = CheckEnableAudio(fanAlertProbeConfigs);

            if (bResult)
            {
                return bResult;
            }

            #endregion

            #region // Temperature //

            bResult = CheckEnableAudio(temperatureAlertProbeConfigs);

            if (bResult)
            {
                return bResult;
            }

            #endregion

            #region // Voltage //

            bResult = CheckEnableAudio(voltageAlertProbeConfigs);

            #endregion

            return bResult;
        }

        /// <summary>
        /// Joins the stream's fixed file name to the directory. A null, empty or whitespace-only
        /// directory yields just the file name, so a directory of three spaces gives the bare name
        /// rather than a path.
        /// </summary>
        public static void GenerateFilePath(string workingDirectory, out string xmlFilePath)
        {
            string fileName = string.Empty;

            xmlFilePath = string.Empty;

            fileName = SystemAlertDataConfigSimpleStream.GenerateFileName();

            if (!string.IsNullOrEmpty(workingDirectory) && !string.IsNullOrWhiteSpace(workingDirectory))
            {
                xmlFilePath = Path.Combine(workingDirectory, fileName);
            }

            else
            {
                xmlFilePath = fileName;
            }
        }


        /// <summary>
        /// Raised after a change to the watched profile file has been reloaded into the cached
        /// lists.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Gets if the ComponentControl object is supported to the control the hardware.
        /// </summary>
        public bool IsSupported
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the TimeSpan in seconds to update all sensor's value.
        /// </summary>
        public TimeSpan ScanTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Chooses the unit for temperature alert messages. True prints the stored Celsius
        /// threshold; false converts it to whole Fahrenheit degrees.
        /// </summary>
        public bool CelsiusTemperatureUnitStatus
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set once Dispose(bool) has run, after which further Dispose calls do nothing.
        /// </summary>
        public bool IsDisposed
        {
            get;
            protected set;
        }


        /// <summary>
        /// Use Default Configs
        /// </summary> 
        public bool Initialize()
        {
            // Delegates to the full overload with an empty title table and an empty root
            // directory.
            List<string> sourceFanControlTitleTable = new List<string>();

            return Initialize(sourceFanControlTitleTable, string.Empty);
        }

        /// <summary>
        /// Empties the three cached lists and returns false without reading if the profile file
        /// does not exist. Otherwise it starts the file watcher, reads the profile into the cached
        /// lists and sets ScanTime from the stored interval in seconds. It reports support only
        /// when at least one fan entry was read. Any exception while reading gives false.
        /// </summary>
        public bool Initialize(List<string> sourceFanControlTitleTable, string rootDirectoryPath)
        {
            bool bResult = false;
            int interval = 0;
            List<SystemAlertDataConfig> videoAlertProbeConfigs = null;
            List<SystemAlertDataConfig> notifyMessageTriggerProbeConfigs = null;
            List<SystemAlertDataConfig> debugMessageTriggerProbeConfigs = null;
            ProfileSaveTypes profileSaveType = ProfileSaveTypes.File;

            // Cleared first so that every early return leaves the instance marked unsupported.
            IsSupported = false;

            if (m_fanAlertProbeConfigs == null)
            {
                m_fanAlertProbeConfigs = new List<SystemAlertDataConfig>();
            }

            if (m_fanAlertProbeConfigs.Count > 0)
            {
                m_fanAlertProbeConfigs.Clear();
            }


            if (m_temperatureAlertProbeConfigs == null)
            {
                m_temperatureAlertProbeConfigs = new List<SystemAlertDataConfig>();
            }

            if (m_temperatureAlertProbeConfigs.Count > 0)
            {
                m_temperatureAlertProbeConfigs.Clear();
            }


            if (m_voltageAlertProbeConfigs == null)
            {
                m_voltageAlertProbeConfigs = new List<SystemAlertDataConfig>();
            }

            if (m_voltageAlertProbeConfigs.Count > 0)
            {
                m_voltageAlertProbeConfigs.Clear();
            }


            if (m_systemAlertManager == null)
            {
                // Only the first call creates the stream, so a rootDirectoryPath passed on later
                // calls has no effect.
                m_systemAlertManager = new SystemAlertDataConfigSimpleStream(profileSaveType, rootDirectoryPath);
            }

            if (!m_systemAlertManager.IsExist())
            {
                return bResult;
            }

            try
            {
                // Config File Watch
                InitConfigFileWatch(m_systemAlertManager.ProfileFilePath);

                #region // Read //

                interval = 0;
                videoAlertProbeConfigs = new List<SystemAlertDataConfig>();
                notifyMessageTriggerProbeConfigs = new List<SystemAlertDataConfig>();
                debugMessageTriggerProbeConfigs = new List<SystemAlertDataConfig>();

                // Fills the cached voltage, fan and temperature lists through ref, in that
                // argument order. The video, notify and debug results stay local and are dropped.
                m_systemAlertManager.Read(ref interval, ref videoAlertProbeConfigs, ref m_voltageAlertProbeConfigs, ref m_fanAlertProbeConfigs, ref m_temperatureAlertProbeConfigs, ref notifyMessageTriggerProbeConfigs, ref debugMessageTriggerProbeConfigs);

                #endregion

                // An interval of 3 in the file gives a ScanTime of 3 seconds; 0 leaves it at zero.
                ScanTime = TimeSpan.FromSeconds(interval);

                // 讓目前行為跟原來一樣，只看 Fan 有沒有支援 
                bResult = m_fanAlertProbeConfigs.Count > 0;
            }

            catch (Exception)
            {
                bResult = false;
            }

            // IsSupported mirrors the return value, so a failed read also marks the instance
            // unsupported.
            IsSupported = bResult;

            return bResult;
        }

        /// <summary>
        /// Function only use for initialization.
        /// </summary>
        public bool IsEnableSystemAlert()
        {
            bool bResult = false;

            try
            {
                #region // Fan //

                if (m_fanAlertProbeConfigs != null)
                {
                    bResult = CheckEnableAudio(m_fanAlertProbeConfigs);

                    if (bResult)
                    {
                        return bResult;
                    }
                }

                #endregion

                #region // Voltage //

                if (m_voltageAlertProbeConfigs != null)
                {
                    bResult = CheckEnableAudio(m_voltageAlertProbeConfigs);

                    if (bResult)
                    {
                        return bResult;
                    }
                }

                #endregion

                #region // Temperature //

                if (m_temperatureAlertProbeConfigs != null)
                {
                    bResult = CheckEnableAudio(m_temperatureAlertProbeConfigs);

                    if (bResult)
                    {
                        return bResult;
                    }
                }

                #endregion
            }

            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Writes a fresh profile built from the given sensors. It returns false if Initialize has
        /// not created the stream, if there are no sensors, or if a profile exists and
        /// bForceCreateNewProfile is false. With the flag set, the existing file is deleted first.
        /// Any exception gives false. The lists filled by CreateNew stay local, so the cached lists
        /// keep their current contents.
        /// </summary>
        public bool CreateProfiles(ulong motherboardGroupNumber, HardwareMonitoredDataCollection targetHardwareMonitoredDatas, bool bForceCreateNewProfile)
        {
            bool bResult = false;
            // Starting scan interval in seconds, handed to CreateNew by ref.
            int interval = 3;
            List<SystemAlertDataConfig> videoAlertProbeConfigs = null;
            List<SystemAlertDataConfig> fanAlertProbeConfigs = null;
            List<SystemAlertDataConfig> temperatureAlertProbeConfigs = null;
            List<SystemAlertDataConfig> voltageAlertProbeConfigs = null;
            List<SystemAlertDataConfig> notifyMessageTriggerProbeConfigs = null;
            List<SystemAlertDataConfig> debugMessageTriggerProbeConfigs = null;

            if (m_systemAlertManager == null)
            {
                return bResult;
            }

            if (targetHardwareMonitoredDatas.Count == 0)
            {
                return bResult;
            }

            try
            {
                if (m_systemAlertManager.IsExist() && !bForceCreateNewProfile)
                {
                    return bResult;
                }

                if (m_systemAlertManager.IsExist())
                {
                    m_systemAlertManager.Delete();
                }


                videoAlertProbeConfigs = new List<SystemAlertDataConfig>();
                fanAlertProbeConfigs = new List<SystemAlertDataConfig>();
                temperatureAlertProbeConfigs = new List<SystemAlertDataConfig>();
                voltageAlertProbeConfigs = new List<SystemAlertDataConfig>();
                notifyMessageTriggerProbeConfigs = new List<SystemAlertDataConfig>();
                debugMessageTriggerProbeConfigs = new List<SystemAlertDataConfig>();

                m_systemAlertManager.CreateNew(motherboardGroupNumber, targetHardwareMonitoredDatas, ref interval, ref fanAlertProbeConfigs, ref voltageAlertProbeConfigs, ref temperatureAlertProbeConfigs, ref videoAlertProbeConfigs, ref notifyMessageTriggerProbeConfigs, ref debugMessageTriggerProbeConfigs);

                bResult = true;
            }

            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Empties the caller's collection, then appends temperature, fan and voltage alerts in
        /// that order. Each check re-sorts the whole collection by SequenceNumber after adding, so
        /// the final list is ordered by SequenceNumber across all three categories. A null
        /// collection returns without doing anything. Matching uses the cached lists, so Initialize
        /// must have run.
        /// </summary>
        public void GetWarning(HardwareMonitoredDataCollection targetHardwareMonitoredDatas, ref NotifyObjectCollection pNotifyObjects)
        {
            if (pNotifyObjects == null)
            {
                return;
            }

            if (pNotifyObjects.Count > 0)
            {
                pNotifyObjects.Clear();
            }

            CheckTemperatureSystemAlert(targetHardwareMonitoredDatas, ref pNotifyObjects);

            CheckFanSystemAlert(targetHardwareMonitoredDatas, ref pNotifyObjects);

            CheckVoltageSystemAlert(targetHardwareMonitoredDatas, ref pNotifyObjects);
        }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            // Runs the cleanup once and tells the garbage collector that no finalization is
            // needed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        // The bulk of the clean-up code is implemented in Dispose(Boolean)
        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed check makes repeated calls no-ops. The stream and list contents are
            // released only when disposing is true, while the watcher is freed in either case.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (m_systemAlertManager != null)
                    {
                        m_systemAlertManager.Dispose();
                        // Nulled so that a later CreateProfiles finds no stream and returns false.
                        m_systemAlertManager = null;
                    }


                    if (m_fanAlertProbeConfigs != null)
                    {
                        m_fanAlertProbeConfigs.Clear();
                    }


                    if (m_temperatureAlertProbeConfigs != null)
                    {
                        m_temperatureAlertProbeConfigs.Clear();
                    }


                    if (m_voltageAlertProbeConfigs != null)
                    {
                        m_voltageAlertProbeConfigs.Clear();
                    }
                }

                FreeConfigFileWatch();

                IsDisposed = true;
            }
        }

        #endregion

        #region EventHandler Implementation

        /// <summary>
        /// Raises Changed with this instance as sender. The null check skips the call when there
        /// are no subscribers.
        /// </summary>
        protected void OnChanged(EventArgs e)
        {
            if (this.Changed == null)
            {
                return;
            }

            this.Changed(this, e);
        }

        /// <summary>
        /// Reloads the cached settings before raising Changed, so subscribers see the refreshed
        /// values.
        /// </summary>
        private void SystemAlertDataConfig_Changed(object sender, EventArgs e)
        {
            HandleSystemAlertDataConfigChanged();

            this.OnChanged(e);
        }

        #endregion
    } // ControlSystemAlertFileManagement
}
