/*
 * Keeps the settings of a timed history recording (start time, interval, duration, computed stop
 * time, Status, TimeConsuming and a log file path) as values under one subkey of
 * HKEY_LOCAL_MACHINE, and can notify one listener when the stored interval changes. Construction
 * resolves and creates the subkeys, then seeds any missing value with zero or an empty string.
 * Initial and WriteConfig overwrite the whole set, Clear resets it, and ReadConfig and
 * ReadRemainTime turn it back into a remaining time by adding the duration in hours to the stored
 * start. Subscribing to IntervalChanged starts a registry watcher on the Interval value; removing
 * the last handler or calling Dispose stops it.
 */
using System;
using System.Linq;
using System.Management;
using Microsoft.Win32;

using Norrano.WinRegistry;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class LogRecordTimeRange : IDisposable
    {
        #region Constants
        /// <summary>
        /// Product name used by the parameterless constructor when it resolves the subkey paths.
        /// </summary>
        const string REG_SUBKEY_DEFAULT_PROJECT = "ThermalConsole";

        /// <summary>
        /// Folder name passed with the product name to RegistryNorranoKeyPath.Get; the value-name
        /// constants below are the entries kept under the resulting subkey.
        /// </summary>
        const string REG_SUBKEY_FOLDER = "HistoryRecord";
        const string REG_NAME_RECORD_STATUS = "Status";
        const string REG_NAME_RECORD_INTERVAL = "Interval";
        const string REG_NAME_RECORD_DURATION = "Duration";
        const string REG_NAME_RECORD_STARTTIME = "StartTime";
        const string REG_NAME_RECORD_STOPTIME = "StopTime";
        const string REG_NAME_RECORD_TIME_CONSUMING = "TimeConsuming";
        const string REG_NAME_RECORD_FILEPATH = "FilePath";
        #endregion

        /// <summary>
        /// Performs every registry read and write; it is created in InitObjects, and several
        /// methods return early without doing anything when it is null.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager = null;
        /// <summary>
        /// Watcher for the Interval value; it is created on the first successful IntervalChanged
        /// subscription and afterwards only stopped and restarted, never recreated.
        /// </summary>
        private RegistryValueChange m_registryValueChangeMgr = null;

        #region Public Members
        public LogRecordTimeRange()
            : this(REG_SUBKEY_DEFAULT_PROJECT)
        {
        }

        /// <summary>
        /// InitObjects sets BaseKey and Subkey and creates the keys, so it must run before
        /// InitRegistryKeys, which returns without seeding anything while Subkey is empty; an
        /// exception from either propagates out of the constructor.
        /// </summary>
        public LogRecordTimeRange(string productName)
        {
            InitObjects(productName);
            InitRegistryKeys();
		}

		/// <summary>
		/// Runs only when Dispose was not called; Dispose(false) skips TerminateEventNotification,
		/// so the finalizer stops nothing.
		/// </summary>
		~LogRecordTimeRange()
		{
			Dispose(false);
		}
        #endregion

        #region Public Properties

        /// <summary>
        /// Product name of registry subkey
        /// </summary>
        public string ProductName { get; protected set; }
        #endregion

        #region Protected Members


        /// <summary>
        /// The ProductName is for product 
        /// </summary>
        /// <param name="productName"></param>
        private void InitObjects(string productName)
        {
            // The catch only rethrows, so any failure while creating the keys reaches the
            // constructor's caller unchanged.
            try
            {
                // RegisteryKeyHandle
                if (this.m_registryKeyManager == null)
                    this.m_registryKeyManager = new RegistryKeyHandle();

                // 所屬專案名稱
                this.ProductName = productName;

                // Base Key
                this.BaseKey = RegistryHive.LocalMachine;

                string cpuPath;
                string gpuPath;
                string subKey;
                // Resolves three paths from the product and folder names; only subKey is kept on
                // the object, while cpuPath and gpuPath are just created if missing.
                Norrano.WinRegistry.RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out cpuPath, out gpuPath, out subKey);
                this.Subkey = subKey;

                // Each path is checked before it is created, so constructing again over existing
                // keys changes nothing.
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, cpuPath))
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, cpuPath);

                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, gpuPath))
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, gpuPath);


                // Check the subkey
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, subKey))
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, subKey);

            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Called by the RegistryValueChange watcher when the Interval value changes; it re-reads
        /// the value from the registry instead of using the event arguments and forwards the
        /// watcher's sender unchanged.
        /// </summary>
        private void LogRecordTimeRange_RegistryValueChanged(object sender, RegistryValueChangedEventArgs e)
        {
            int newInterval = 0;

            // Get the new interval
            if (this.m_intervalChanged == null)
                return;

            LogRecordIntervalEventArgs logEventArgs = new LogRecordIntervalEventArgs();

            // ReadInterval leaves 0 when the manager is null, and it throws OverflowException if
            // the stored dword exceeds int.MaxValue; nothing here catches that exception.
            ReadInterval(ref newInterval);

            // The previous interval is not kept anywhere, so OldValue is always reported as 0.
            logEventArgs.OldValue = 0;
            logEventArgs.NewValue = newInterval;
            this.m_intervalChanged(sender, logEventArgs);
        }

        /// <summary>
        /// Seeds defaults without overwriting: each of the seven values is written only when its
        /// name is missing, dwords as 0 and strings as empty, so settings left by an earlier run
        /// survive construction.
        /// </summary>
        private void InitRegistryKeys()
        {
            if (this.m_registryKeyManager == null)
                return;

            // Sanity Check
            if (string.IsNullOrEmpty(this.Subkey))
                return;

            try
            {
                // Check the subkey
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);

                // Check the Status
                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_RECORD_STATUS))
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STATUS, 0);

                // Check the Interval
                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_RECORD_INTERVAL))
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_INTERVAL, 0);

                // Check the Duration
                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_RECORD_DURATION))
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_DURATION, 0);

                // Check the TimeConsuming
                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_RECORD_TIME_CONSUMING))
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_TIME_CONSUMING, 0);

                // Check the StartTime
                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_RECORD_STARTTIME))
                    this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STARTTIME, string.Empty);

                // Check the StopTime
                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_RECORD_STOPTIME))
                    this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STOPTIME, string.Empty);

                // Check the FilePath
                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_RECORD_FILEPATH))
                    this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_FILEPATH, string.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Initialize the registry key
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="recordInterval"></param>
        /// <param name="recordDuration"></param>
        /// <param name="logFilePath"></param>
        private void InitRegistryKeys(DateTime startTime, int recordInterval, int recordDuration, string logFilePath)
        {
            uint data = 0;
            string strData = string.Empty;
            DateTime stopTime = DateTime.Now;

            if (this.m_registryKeyManager == null)
                return;

            // Sanity Check
            if (string.IsNullOrEmpty(this.Subkey))
                return;

            // Unlike the seeding overload, this one overwrites every value: Status and
            // TimeConsuming return to 0 and FilePath takes logFilePath, which both public callers
            // pass as empty. Convert.ToUInt32 throws OverflowException for a negative interval or
            // duration; the catch rethrows it, and any values written before that point stay
            // written.
            try
            {
                // Set the status as 0
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STATUS, 0);

                // Set the Time Consuming as 0 
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_TIME_CONSUMING, 0);

                // Set the file path 
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_FILEPATH, logFilePath);

                // Set the Interval
                data = Convert.ToUInt32(recordInterval);
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_INTERVAL, data);

                // Set the Duration
                data = Convert.ToUInt32(recordDuration);
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_DURATION, data);

                // Set the StartTime
                strData = startTime.ToString();
                // DateTime.ToString() uses the current culture, and the readers parse the text
                // back with DateTime.Parse under the current culture, so a culture change between
                // writing and reading makes the parse fail and the remaining time read as zero.
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STARTTIME, strData);

                // Calculate the stop time
                stopTime = startTime + TimeSpan.FromHours(recordDuration);

                // Set the StopTime
                strData = stopTime.ToString();
                // StopTime is the start plus the duration in hours; a start of 08:00 with a
                // duration of 24 gives 08:00 the next day. The readers in this class recompute the
                // end from StartTime and Duration rather than reading this value.
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STOPTIME, strData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// RetrieveConfig data from registry
        /// </summary>
        /// <param name="pStartTime"></param>
        /// <param name="pRecordInterval"></param>
        /// <param name="pRecordDuration"></param>
        private void RetrieveConfig(out DateTime pStartTime, out int pRecordInterval, out int pRecordDuration)
        {
            // return value
            pStartTime = DateTime.Now;
            pRecordInterval = 0;
            pRecordDuration = 0;
        }

        /// <summary>
        /// Reports whether the Interval value exists, returning false when the subkey is missing or
        /// the check throws; BeginEventNotification uses it so that it never watches a value that
        /// is absent.
        /// </summary>
        private bool RegCheckIntervalExist()
        {
            bool isExist = false;

            try
            {
                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                    return isExist;

                isExist = this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_NAME_RECORD_INTERVAL);
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }
        #endregion Implementation

        #region IDisposable Members

        /// <summary>
        /// Accepts one handler at a time: an add while a handler is already attached is silently
        /// ignored. The first add starts or restarts the Interval watcher, and a failure there is
        /// not reported to the subscriber.
        /// </summary>
        public event IntervalChangedEventHandler IntervalChanged
		{
			add
			{
                if (m_intervalChanged != null && m_intervalChanged.GetInvocationList().Length > 0)
					return;
				this.m_intervalChanged += value;

				this.BeginEventNotification();

			}
			remove
			{
                if (m_intervalChanged == null)
					return;

                if (m_intervalChanged.GetInvocationList().Length == 0)
					return;

				// Remove the one; notification stops only when no handler is left, so removing a
				// delegate that was never added leaves the current listener notified.
				this.m_intervalChanged -= value;
				// Removing the last delegate leaves the field null rather than holding an empty
				// list, so null is the test for stopping the watcher.
				if (this.m_intervalChanged == null)
					TerminateEventNotification();
			}
        }

        /// <summary>
        /// Backing delegate for IntervalChanged; the accessors above ignore any add while it
        /// already holds a handler.
        /// </summary>
        private event IntervalChangedEventHandler m_intervalChanged = null;


        /// <summary>
        /// Get the Base key which is HKLM
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Get the subkey
        /// </summary>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Initial interval time range controller
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="recordInterval"></param>
        /// <param name="recordDuration"></param>
        public void Initial(DateTime startTime, int recordInterval, int recordDuration)
        {
            // Same effect as WriteConfig: all values are rewritten and FilePath is cleared.
            InitRegistryKeys(startTime,
                             recordInterval,
                             recordDuration,
                             string.Empty);
        }

        /// <summary>
        /// Clear the time range controller data in registry db
        /// </summary>
        public void Clear()
        {
            // Only the manager is checked here, not Subkey. All seven values are overwritten with
            // the same zero and empty defaults that construction seeds, and any exception
            // propagates to the caller.
            if (this.m_registryKeyManager == null)
                return;

            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STATUS, 0);
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_TIME_CONSUMING, 0);
            this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_FILEPATH, string.Empty);
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_INTERVAL, 0);
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_DURATION, 0);
            this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STARTTIME, string.Empty);
            this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STOPTIME, string.Empty);
        }

        /// <summary>
        /// Read the interval
        /// </summary>
        /// <param name="pCurrentRecordInterval"></param>
        public void ReadInterval(ref int pCurrentRecordInterval)
        {
            // The out value is zeroed first, so a missing manager yields 0 instead of an
            // exception.
            uint data = 0;

            pCurrentRecordInterval = 0;

            if (this.m_registryKeyManager == null)
                return;

            // Read the Interval
            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_INTERVAL, out data);
            pCurrentRecordInterval = Convert.ToInt32(data);
        }

        /// <summary>
        /// Write the interval 
        /// </summary>
        /// <param name="newRecordInterval"></param>
        public void WriteInterval(int newRecordInterval)
        {
            // There is no null check on the manager, and a negative interval throws
            // OverflowException in Convert.ToUInt32 before anything is written. This is the value
            // that the watcher set up in BeginEventNotification monitors.
            uint data = 0;

            // Set the Interval
            data = Convert.ToUInt32(newRecordInterval);
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_INTERVAL, data);
        }


        /// <summary>
        /// Read the config for UI use, If not have GetData() or GetData is not complete then will have 
        /// remain time zero.
        /// </summary>
        /// <param name="pStartTime"></param>
        /// <param name="pRecordInterval"></param>
        /// <param name="pRecordDuration"></param>
        /// <param name="pRemainTime"></param>
        /// <returns></returns>
        public void ReadConfig(out DateTime pStartTime, out int pRecordInterval, out int pRecordDuration ,out TimeSpan pRemainTime)
        {
            // These defaults are what callers receive on every early return: an empty StartTime, a
            // zero Interval, a zero Duration, or a recording already past its end.
            pStartTime = DateTime.Now;
            pRecordInterval = 0;
            pRecordDuration = 0;
            pRemainTime = TimeSpan.Zero;

            string startTimeStr = string.Empty;
            uint data = 0;

            try
            {
                // Check the StartTime
                this.m_registryKeyManager.ReadStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STARTTIME, out startTimeStr);
                if (string.IsNullOrEmpty(startTimeStr))
                    return;

                DateTime objStartTime = DateTime.Parse(startTimeStr);
                data = 0;

                // Check the Interval
                this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_INTERVAL, out data);
                if (data == 0)
                    return;

                int recordInterval = Convert.ToInt32(data);
                data = 0;

                // Check the recordDuration
                this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_DURATION, out data);
                if (data == 0)
                    return;

                int recordDuration = Convert.ToInt32(data);

                // Calculate the expire time
                DateTime endTime = objStartTime + TimeSpan.FromHours(recordDuration);

                // For example, a start of 10:00 with Duration 2 ends at 12:00. Read at 11:30, the
                // outputs are that start, the interval, 2 and a remaining 00:30; read at 12:30,
                // every output keeps its default.
                if (DateTime.Now > endTime)
                    return;

                // Calculate the remain time
                pRemainTime = endTime - DateTime.Now;

                // Set the start time
                pStartTime = objStartTime;

                // Set the interval
                pRecordInterval = recordInterval;

                // Set the duration
                pRecordDuration = recordDuration;
            }
            catch
            {
                // A parse failure or an overflow lands here; because the other outputs are
                // assigned only after every check passes, they still hold their defaults.
                pRemainTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Write the time range config into registry
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="recordInterval"></param>
        /// <param name="recordDuration"></param>
        public void WriteConfig(DateTime startTime, int recordInterval, int recordDuration)
        {
            // Rewrites all values, so Status and TimeConsuming return to 0 and FilePath becomes
            // empty even if a path had been stored.
            this.InitRegistryKeys(startTime,
                                  recordInterval,
                                  recordDuration,
                                  string.Empty);
        }

        /// <summary>
        /// ReadConfig data from registry db
        /// </summary>
        /// <param name="pRemainTime"></param>
        public void ReadRemainTime(out TimeSpan pRemainTime)
        {
            // Same computation as ReadConfig but without requiring a non-zero Interval, so a
            // recording with Interval 0 still reports its remaining time here while ReadConfig
            // reports zero.
            string startTimeStr = string.Empty;
            uint data = 0;
            
            pRemainTime = TimeSpan.Zero;

            try
            {
                // Check the StartTime
                this.m_registryKeyManager.ReadStringValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_STARTTIME, out startTimeStr);
                if (string.IsNullOrEmpty(startTimeStr))
                    return;

                DateTime startTime = DateTime.Parse(startTimeStr);
                data = 0;

                // Check the recordDuration
                this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_NAME_RECORD_DURATION, out data);
                if (data == 0)
                    return;

                // Calculate the expire time
                DateTime endTime = startTime + TimeSpan.FromHours(data);

                // DateTime.Now is read once for this check and again for the subtraction, so the
                // remaining time is measured slightly after the expiry test.
                if (DateTime.Now > endTime)
                    return;

                // Calculate the remain time
                pRemainTime = endTime - DateTime.Now;
            }
            catch
            {
                pRemainTime = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// IDisposable member, generic cleanup method
        /// </summary>
        public void Dispose()
        {
            // Stops the watcher but keeps both the watcher instance and the subscribed handler;
            // because a handler is still attached, later adds to IntervalChanged are ignored.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Actually does the cleanup for the class
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                TerminateEventNotification();
        }

        /// <summary>
        /// Returns true when the watcher is running; the add accessor ignores the result.
        /// </summary>
        private bool BeginEventNotification()
        {
            bool bRetVal = false;

            // An existing watcher is restarted rather than recreated, which is the path taken when
            // a subscription follows the removal of the last handler.
            if (this.m_registryValueChangeMgr != null)
            {
                this.m_registryValueChangeMgr.Start();
                bRetVal = true;
                return bRetVal;
            }

            // Without an Interval value nothing is watched, and no retry happens until the next
            // subscription that reaches this point.
            if (!RegCheckIntervalExist())
                return bRetVal; 

            try
            {
                // Each backslash in the subkey is doubled before the path goes to
                // RegistryValueChange; the hive is fixed to HKEY_LOCAL_MACHINE, which matches the
                // BaseKey set in InitObjects.
                string monitorSubKey = this.Subkey.Replace(@"\", @"\\");

                this.m_registryValueChangeMgr = new RegistryValueChange(Microsoft.Win32.Registry.LocalMachine, monitorSubKey, REG_NAME_RECORD_INTERVAL);
                this.m_registryValueChangeMgr.RegistryValueChanged += new EventHandler<RegistryValueChangedEventArgs>(LogRecordTimeRange_RegistryValueChanged);
                this.m_registryValueChangeMgr.Start();
                bRetVal = true;
            }
            catch
            {
                // Any failure while creating or starting the watcher is swallowed and reported
                // only through the false return.
                bRetVal = false;
            }

            // Return value
            return bRetVal; 
        }

        /// <summary>
        /// Stops the watcher without disposing it or unhooking its handler, leaving
        /// m_registryValueChangeMgr for BeginEventNotification to restart.
        /// </summary>
        private void TerminateEventNotification()
        {
            // For call back event
            if (this.m_registryValueChangeMgr != null)
            {
                this.m_registryValueChangeMgr.Stop();
            }
        }
        #endregion
    }
}
