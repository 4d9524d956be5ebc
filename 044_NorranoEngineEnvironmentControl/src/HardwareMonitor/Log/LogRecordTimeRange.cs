/*
 * Keeps the settings of a timed history recording as values under a LocalMachine registry subkey,
 * and reports when the recording interval changes. Construction builds the subkey chain for a
 * product name and adds any missing values with zero or empty defaults. Initial and WriteConfig
 * then overwrite every value. ReadConfig and ReadRemainTime turn the stored start time and the
 * duration in hours into the time left in the recording window. Attaching a handler to
 * IntervalChanged starts a registry watcher on the Interval value; each change is read back from
 * the registry and passed to that handler, and detaching the handler or disposing stops the
 * watcher.
 */
#region Using Directives

using System;
using Microsoft.Win32;
using Norrano.WinRegistry;

#endregion

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Every read and write goes to the single subkey held in Subkey under BaseKey; the instance
    /// keeps no copy of the recorded values, so each read goes back to the registry.
    /// </summary>
    public class LogRecordTimeRange : IDisposable
    {
        #region Constant Declarations
        /// <summary>
        /// Product name used by the parameterless constructor; it is handed to the key path
        /// builder, together with the folder name below, to build the subkey chain.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_PROJECT = "ThermalConsole";
        private const string REG_SUBKEY_FOLDER = "HistoryRecord";
        /// <summary>
        /// Value names stored inside Subkey: three DWORDs (Status, Interval, Duration, plus
        /// TimeConsuming) and three strings (StartTime, StopTime, FilePath).
        /// </summary>
        private const string REG_NAME_RECORD_STATUS = "Status";
        private const string REG_NAME_RECORD_INTERVAL = "Interval";
        private const string REG_NAME_RECORD_DURATION = "Duration";
        private const string REG_NAME_RECORD_STARTTIME = "StartTime";
        private const string REG_NAME_RECORD_STOPTIME = "StopTime";
        private const string REG_NAME_RECORD_TIME_CONSUMING = "TimeConsuming";
        private const string REG_NAME_RECORD_FILEPATH = "FilePath";
        #endregion

        #region Private Members
        /// <summary>
        /// Created once in InitObjects and used for every registry access; some public methods
        /// return early when it is null and others call it directly.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;
        /// <summary>
        /// Created lazily by the first successful BeginEventNotification and then reused: later
        /// subscriptions only call Start on it again, and TerminateEventNotification only calls
        /// Stop.
        /// </summary>
        private RegistryValueChange m_registryValueChangeMgr;
        #endregion

        #region Construction
        public LogRecordTimeRange()
            : this(REG_SUBKEY_DEFAULT_PROJECT)
        {
            
        }

        /// <summary>
        /// The order matters: InitObjects sets BaseKey and Subkey and creates the key chain, and
        /// InitRegistryKeys returns early unless Subkey is already set.
        /// </summary>
        public LogRecordTimeRange(string productName)
        {
            InitObjects(productName);
            InitRegistryKeys();
        }

        #endregion

        #region Destruction
        /// <summary>
        /// Passes false, so Dispose(bool) skips its managed branch and the watcher is not stopped
        /// from the finalizer.
        /// </summary>
        ~LogRecordTimeRange()
        {
            Dispose(false);
        }
        #endregion

        #region Public Properties
        public string ProductName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set to RegistryHive.LocalMachine in InitObjects; the watcher in BeginEventNotification
        /// is also bound to Registry.LocalMachine, so the two must stay in step.
        /// </summary>
        public RegistryHive BaseKey
        {
            get;
            protected set;
        }

        /// <summary>
        /// The folder subkey path returned by RegistryNorranoKeyPath.Get; this unescaped form is
        /// used for all reads and writes.
        /// </summary>
        public string Subkey
        {
            get;
            protected set;
        }
        #endregion

        #region Events
        /// <summary>
        /// Allows one listener at a time: once a delegate is attached, any further add is ignored,
        /// so a second subscriber gets no notifications.
        /// </summary>
        public event IntervalChangedEventHandler IntervalChanged
        {
            add
            {
                if (null != m_intervalChanged && m_intervalChanged.GetInvocationList().Length > 0)
                    return;

                m_intervalChanged += value;
                // The bool result of BeginEventNotification is discarded, so if the watcher cannot
                // be set up the handler stays attached but never fires.
                BeginEventNotification();
            }

            remove
            {
                if (null == m_intervalChanged)
                    return;
                if (m_intervalChanged.GetInvocationList().Length <= 0)
                    return;

                // The handler is removed first; notification stops only when no listener remains,
                // so removing a delegate that was never attached leaves the current listener notified.
                m_intervalChanged -= value;
                // The event becomes null only after its last delegate is removed, which is the
                // point at which the watcher is stopped.
                if (null == m_intervalChanged)
                    TerminateEventNotification();
            }
        }
        /// <summary>
        /// Backing delegate for IntervalChanged, also read by the registry change handler to decide
        /// whether anything should be raised.
        /// </summary>
        private event IntervalChangedEventHandler m_intervalChanged;
        #endregion

        #region Public Methods
        /// <summary>
        /// Same effect as WriteConfig: every value is overwritten, Status and TimeConsuming go back
        /// to 0 and FilePath is emptied.
        /// </summary>
        public void Initial(
            DateTime startTime,
            int recordInterval,
            int recordDuration
            )
        {
            InitRegistryKeys(
                startTime,
                recordInterval,
                recordDuration,
                string.Empty
                );
        }

        /// <summary>
        /// Resets all seven values. Because StartTime becomes empty and Interval and Duration
        /// become 0, later ReadConfig and ReadRemainTime calls return their defaults.
        /// </summary>
        public void Clear()
        {
            if (null == m_registryKeyManager)
                return;

            m_registryKeyManager.WriteDwordValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_STATUS,
                0);
            m_registryKeyManager.WriteDwordValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_TIME_CONSUMING,
                0);
            m_registryKeyManager.WriteStringValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_FILEPATH,
                string.Empty);
            m_registryKeyManager.WriteDwordValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_INTERVAL,
                0);
            m_registryKeyManager.WriteDwordValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_DURATION,
                0);
            m_registryKeyManager.WriteStringValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_STARTTIME,
                string.Empty);
            m_registryKeyManager.WriteStringValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_STOPTIME,
                string.Empty);
        }

        /// <summary>
        /// Sets the caller's variable to 0 first, so it reads 0 when the manager is missing; a
        /// stored DWORD above int.MaxValue makes Convert.ToInt32 throw OverflowException, which
        /// this method does not catch.
        /// </summary>
        public void ReadInterval(ref int pCurrentRecordInterval)
        {
            UInt32 recordInterval = 0;

            // Init.
            pCurrentRecordInterval = 0;

            // Check Resource Leak.
            if (null == m_registryKeyManager)
                return;

            m_registryKeyManager.ReadDwordValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_INTERVAL,
                out recordInterval);
            pCurrentRecordInterval = Convert.ToInt32(recordInterval);
        }

        /// <summary>
        /// The manager is used without a null check here, and a negative argument makes
        /// Convert.ToUInt32 throw OverflowException before anything is written.
        /// </summary>
        public void WriteInterval(int newRecordInterval)
        {
            UInt32 recordInterval = 0;

            recordInterval = Convert.ToUInt32(newRecordInterval);
            m_registryKeyManager.WriteDwordValue(
                BaseKey,
                Subkey,
                REG_NAME_RECORD_INTERVAL,
                recordInterval);
        }

        /// <summary>
        /// All outputs hold defaults (DateTime.Now, 0, 0, TimeSpan.Zero) unless every stored value
        /// is present and the window has not yet ended, so a zero remaining time means no recording
        /// is active.
        /// </summary>
        public void ReadConfig(
            out DateTime pStartTime,
            out int pRecordInterval,
            out int pRecordDuration,
            out TimeSpan pRemainTime
            )
        {
            // 1. Init.
            pStartTime = DateTime.Now;
            pRecordInterval = 0;
            pRecordDuration = 0;
            pRemainTime = TimeSpan.Zero;

            // Local Variable.
            string recordStartTime = string.Empty;
            UInt32 recordSettingValue = 0;
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now;
            int recordInterval = 0;
            int recordDuration = 0;

            // Any failure, such as an unparsable start time or a null manager, is caught and
            // leaves the defaults in place; the real outputs are only assigned after the last
            // check passes.
            try
            {
                m_registryKeyManager.ReadStringValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_STARTTIME,
                    out recordStartTime
                    );
                // An empty StartTime is what Clear and the first-time defaults leave, so it means
                // nothing is configured.
                if (string.IsNullOrEmpty(recordStartTime))
                    return;

                // The text was written by DateTime.ToString in InitRegistryKeys, so reading it
                // back depends on DateTime.Parse accepting that same format.
                startTime = DateTime.Parse(recordStartTime);

                recordSettingValue = 0;
                m_registryKeyManager.ReadDwordValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_INTERVAL,
                    out recordSettingValue
                    );
                // An interval of 0 counts as not configured even when a start time is stored.
                if (0 == recordSettingValue)
                    return;

                recordInterval = Convert.ToInt32(recordSettingValue);

                recordSettingValue = 0;
                m_registryKeyManager.ReadDwordValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_DURATION,
                    out recordSettingValue
                    );
                if (0 == recordSettingValue)
                    return;

                recordDuration = Convert.ToInt32(recordSettingValue);

                // Duration is in hours. For example, a start of 08:00 with a duration of 3 gives
                // an end of 11:00; at 09:30 the remaining time is 1:30, and after 11:00 the method
                // returns with the defaults.
                endTime = startTime + TimeSpan.FromHours(recordDuration);
                if (DateTime.Now > endTime)
                    return;

                // DateTime.Now is read again here rather than reusing the value from the check
                // above, so the result reflects the moment of subtraction.
                pRemainTime = endTime - DateTime.Now;

                // Return Value.
                pStartTime = startTime;
                pRecordInterval = recordInterval;
                pRecordDuration = recordDuration;
            }
            catch
            {
                pRemainTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Overwrites every value, including StopTime, which is derived from the start time plus
        /// the duration.
        /// </summary>
        public void WriteConfig(
            DateTime startTime,
            int recordInterval,
            int recordDuration
            )
        {
            InitRegistryKeys(
                startTime,
                recordInterval,
                recordDuration,
                string.Empty
                );
        }

        /// <summary>
        /// Uses only StartTime and Duration, so unlike ReadConfig it can return a non-zero
        /// remaining time even when Interval is 0.
        /// </summary>
        public void ReadRemainTime(out TimeSpan pRemainTime)
        {
            // Local Variable.
            string recordStartTime = string.Empty;
            UInt32 recordSettingValue = 0;
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now;

            pRemainTime = TimeSpan.Zero;

            try
            {
                m_registryKeyManager.ReadStringValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_STARTTIME,
                    out recordStartTime
                    );
                if (string.IsNullOrEmpty(recordStartTime))
                    return;

                startTime = DateTime.Parse(recordStartTime);
                
                recordSettingValue = 0;
                m_registryKeyManager.ReadDwordValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_DURATION,
                    out recordSettingValue
                    );
                if (0 == recordSettingValue)
                    return;

                // The UInt32 duration converts implicitly to the double expected by
                // TimeSpan.FromHours; with a start of 22:00 and a duration of 4, the window ends
                // at 02:00 the next day.
                endTime = startTime + TimeSpan.FromHours(recordSettingValue);
                if (DateTime.Now > endTime)
                    return;

                pRemainTime = endTime - DateTime.Now;
            }
            catch
            {
                pRemainTime = TimeSpan.Zero;
            }
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // GC.SuppressFinalize stops the finalizer from running later for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Disposing only stops the watcher; the watcher object itself and the registry manager
            // are kept.
            if (disposing)
            {
                // Dispose all managed resources.
                TerminateEventNotification();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sets ProductName and BaseKey, asks RegistryNorranoKeyPath.Get for three subkey paths,
        /// and creates each one that is missing, in the order returned. Any exception propagates to
        /// the constructor.
        /// </summary>
        private void InitObjects(string productName)
        {
            try
            {
                if (null == m_registryKeyManager)
                    m_registryKeyManager = new RegistryKeyHandle();
                
                ProductName = productName;
                BaseKey = RegistryHive.LocalMachine;

                Norrano.WinRegistry.RegistryNorranoKeyPath.Get(
                    productName,
                    REG_SUBKEY_FOLDER,
                    true,
                    out string overclockingSubKey,
                    out string productNameSubKey,
                    out string folderSubKey);
                // Subkey is assigned before the existence checks, so it is set even if creating a
                // key then throws.
                Subkey = folderSubKey;
                if (!m_registryKeyManager.IsSubkeyExist(
                    BaseKey,
                    overclockingSubKey))
                {
                    m_registryKeyManager.CreateSubKey(
                        BaseKey,
                        overclockingSubKey);
                }

                if (!m_registryKeyManager.IsSubkeyExist(
                    BaseKey,
                    productNameSubKey))
                {
                    m_registryKeyManager.CreateSubKey(
                        BaseKey,
                        productNameSubKey);
                }

                if (!m_registryKeyManager.IsSubkeyExist(
                    BaseKey,
                    folderSubKey))
                {
                    m_registryKeyManager.CreateSubKey(
                        BaseKey,
                        folderSubKey);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when the watcher is running. An existing watcher is simply restarted; a new
        /// one is only built when the Interval value already exists.
        /// </summary>
        private bool BeginEventNotification()
        {
            bool success = false;

            // Check WMI Event Manager has already been initialized.
            if (null != m_registryValueChangeMgr)
            {
                // WMI Event Manager exist.
                m_registryValueChangeMgr.Start();

                success = true;
                return success;
            }

            // Check Registry Path is created.
            if (false == RegCheckIntervalExist())
                return success;

            // WMI Event Manager does not exist
            try
            {
                // Each backslash is doubled before the path is given to the watcher; only this
                // copy is escaped, and Subkey itself is unchanged.
                string tempSubkey = Subkey.Replace(@"\", @"\\");

                // Initial Event Watcher and Receive Event Notifications.
                m_registryValueChangeMgr = new RegistryValueChange(
                    Registry.LocalMachine,
                    tempSubkey,
                    REG_NAME_RECORD_INTERVAL);
                m_registryValueChangeMgr.RegistryValueChanged +=
                    new EventHandler<RegistryValueChangedEventArgs>(
                        LogRecordTimeRange_RegistryValueChanged);

                // Start listen for Events.
                m_registryValueChangeMgr.Start();

                // Success.
                success = true;
            }
            catch
            {
                // Creating or starting the watcher failed; m_registryValueChangeMgr may still hold
                // the new instance, and the next call goes straight to Start on it.
                success = false;
            }

            // Reture Value.
            return success;
        }

        /// <summary>
        /// Stops the watcher but keeps the instance, so a later subscription restarts it through
        /// the early branch in BeginEventNotification.
        /// </summary>
        private void TerminateEventNotification()
        {
            if (null == m_registryValueChangeMgr)
                return;

            m_registryValueChangeMgr.Stop();
        }

        /// <summary>
        /// Raised for changes to the Interval value. It reads the current value back from the
        /// registry, instead of taking it from the event arguments, and forwards the watcher's
        /// sender to the listener.
        /// </summary>
        private void LogRecordTimeRange_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            int newInterval = 0;

            if (null == m_intervalChanged)
                return;

            LogRecordIntervalEventArgs sendEventArgs = new LogRecordIntervalEventArgs();

            // Read Changed Value.
            ReadInterval(ref newInterval);

            // Send Data.
            sendEventArgs.OldValue = 0;
            // OldValue is always sent as 0; only NewValue carries data, and it is 0 when the
            // manager is missing.
            sendEventArgs.NewValue = newInterval;

            // Send Event.
            m_intervalChanged(sender, sendEventArgs);
        }

        /// <summary>
        /// Adds only the values that are missing, so settings stored by an earlier instance survive
        /// a new construction; strings default to empty and DWORDs to 0.
        /// </summary>
        private void InitRegistryKeys()
        {
            if (null == m_registryKeyManager)
                return;

            if (string.IsNullOrEmpty(Subkey))
                return;

            try
            {
                if (!m_registryKeyManager.IsSubkeyExist(
                    BaseKey,
                    Subkey))
                {
                    m_registryKeyManager.CreateSubKey(
                        BaseKey,
                        Subkey);
                }

                if (!m_registryKeyManager.IsValueNameExist(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_STATUS))
                {
                    m_registryKeyManager.WriteDwordValue(
                        BaseKey,
                        Subkey,
                        REG_NAME_RECORD_STATUS,
                        0);
                }

                if (!m_registryKeyManager.IsValueNameExist(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_INTERVAL))
                {
                    m_registryKeyManager.WriteDwordValue(
                        BaseKey,
                        Subkey,
                        REG_NAME_RECORD_INTERVAL,
                        0);
                }

                if (!m_registryKeyManager.IsValueNameExist(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_DURATION))
                {
                    m_registryKeyManager.WriteDwordValue(
                        BaseKey,
                        Subkey,
                        REG_NAME_RECORD_DURATION,
                        0);
                }

                if (!m_registryKeyManager.IsValueNameExist(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_TIME_CONSUMING))
                {
                    m_registryKeyManager.WriteDwordValue(
                        BaseKey,
                        Subkey,
                        REG_NAME_RECORD_TIME_CONSUMING,
                        0);
                }

                if (!m_registryKeyManager.IsValueNameExist(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_STARTTIME))
                {
                    m_registryKeyManager.WriteStringValue(
                        BaseKey,
                        Subkey,
                        REG_NAME_RECORD_STARTTIME,
                        string.Empty);
                }

                if (!m_registryKeyManager.IsValueNameExist(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_STOPTIME))
                {
                    m_registryKeyManager.WriteStringValue(
                        BaseKey,
                        Subkey,
                        REG_NAME_RECORD_STOPTIME,
                        string.Empty);
                }

                if (!m_registryKeyManager.IsValueNameExist(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_FILEPATH))
                {
                    m_registryKeyManager.WriteStringValue(
                        BaseKey,
                        Subkey,
                        REG_NAME_RECORD_FILEPATH,
                        string.Empty);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes all seven values unconditionally, in order: Status, TimeConsuming, FilePath,
        /// Interval, Duration, StartTime and StopTime. A negative interval or duration throws at
        /// the conversion, after the first three values have already been written.
        /// </summary>
        private void InitRegistryKeys(
            DateTime startTime,
            int recordInterval,
            int recordDuration,
            string logFilePath)
        {
            UInt32 recordSettingValue = 0;
            string recordStartTime = string.Empty;
            DateTime endTime = DateTime.Now;

            if (null == m_registryKeyManager)
                return;

            if (string.IsNullOrEmpty(Subkey))
                return;

            try
            {
                m_registryKeyManager.WriteDwordValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_STATUS,
                    0);
                m_registryKeyManager.WriteDwordValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_TIME_CONSUMING,
                    0);
                m_registryKeyManager.WriteStringValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_FILEPATH,
                    logFilePath);

                recordSettingValue = Convert.ToUInt32(recordInterval);
                m_registryKeyManager.WriteDwordValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_INTERVAL,
                    recordSettingValue);

                recordSettingValue = Convert.ToUInt32(recordDuration);
                m_registryKeyManager.WriteDwordValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_DURATION,
                    recordSettingValue);

                recordStartTime = startTime.ToString();
                m_registryKeyManager.WriteStringValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_STARTTIME,
                    recordStartTime);

                // StopTime is start plus duration in hours; for example, a start of 10:00 with a
                // duration of 24 gives 10:00 on the following day.
                endTime = startTime + TimeSpan.FromHours(recordDuration);
                recordStartTime = endTime.ToString();
                m_registryKeyManager.WriteStringValue(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_STOPTIME,
                    recordStartTime);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Assigns only the default outputs, DateTime.Now with a zero interval and zero duration,
        /// without reading the registry.
        /// </summary>
        private void RetrieveConfig(
            out DateTime pStartTime,
            out int pRecordInterval,
            out int pRecordDuration
            )
        {
            // Init.
            pStartTime = DateTime.Now;
            pRecordInterval = 0;
            pRecordDuration = 0;
        }

        /// <summary>
        /// Reports whether both Subkey and its Interval value exist; any exception from the
        /// manager, including a null manager, is treated as false.
        /// </summary>
        private bool RegCheckIntervalExist()
        {
            bool isKeyExist = false;

            try
            {
                // Check Registry Subkey.
                if (false == m_registryKeyManager.IsSubkeyExist(
                    BaseKey,
                    Subkey
                    ))
                {
                    // Registry Subkey not exist.
                    return isKeyExist;
                }

                // Check Registry Value.
                isKeyExist = m_registryKeyManager.IsValueNameExist(
                    BaseKey,
                    Subkey,
                    REG_NAME_RECORD_INTERVAL
                    );
            }
            catch
            {
                isKeyExist = false;
            }
            
            return isKeyExist;
        }
        #endregion
    }
}
