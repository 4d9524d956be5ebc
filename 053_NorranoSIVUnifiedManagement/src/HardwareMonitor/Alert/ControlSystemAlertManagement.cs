/*
 * Turns live hardware sensor readings into alert messages by comparing them with per-sensor
 * thresholds loaded from a system alert profile. Initialize creates the profile stream, reads the
 * fan, temperature and voltage threshold lists, and subscribes to the stream's change event.
 * CreateProfiles writes a new profile when none exists, and Initialize has to run again afterwards
 * to load it. GetWarning clears the caller's collection and lets the temperature, fan and voltage
 * checks each append alerts, re-sorting by SequenceNumber after each one. When the profile
 * changes, the stream's event rereads it, refreshes the loaded thresholds and ScanTime, then
 * raises Changed.
 */
using System;
using System.Collections.Generic;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile.CoolingDevice.Liquid.FlowIndicator;
using Norrano.Globalization.Temperature;
using Norrano.Diagnostics;

namespace Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert
{
    /// <summary>
    /// The three threshold lists are the state every check reads. Once Initialize has run they stay
    /// non-null, even after Dispose, which only empties them.
    /// </summary>
    public class ControlSystemAlertManagement : IDisposable
    {
        /// <summary>
        /// Reads, creates, deletes and watches the alert profile. It is null before the first
        /// Initialize and after Dispose, and in that case CreateProfiles returns false at once.
        /// </summary>
        private SystemAlertDataConfigSimpleStream m_systemAlertManager;
        /// <summary>
        /// Fan thresholds, filled by ref from the profile read. Each entry is matched to a sensor
        /// reading by DeviceUUID and alerts when the reading falls to or below
        /// SelectionRange.LowerValue.
        /// </summary>
        private List<SystemAlertDataConfig> m_fanAlertProbeConfigs;
        /// <summary>
        /// Temperature thresholds, matched by DeviceUUID. An entry alerts when a reading reaches or
        /// exceeds SelectionRange.UpperValue.
        /// </summary>
        private List<SystemAlertDataConfig> m_temperatureAlertProbeConfigs;
        /// <summary>
        /// Voltage thresholds, matched by DeviceUUID. An entry alerts when a reading leaves the
        /// range between LowerValue and UpperValue, both scaled by Precision.
        /// </summary>
        private List<SystemAlertDataConfig> m_voltageAlertProbeConfigs;
        /// <summary>
        /// Created on first use in HandleSystemAlertDataConfigChanged and held only around the
        /// profile reread there. The check methods and Initialize do not take it.
        /// </summary>
        private object m_systemAlertLock; // [20190730][ADD] Add lock for thread-safe reason.
        
        // [20190730][ADD] Add code for update scan interval dynamically. - Begin {
        public event EventHandler Changed;
        /// <summary>
        /// True only after Initialize has read non-empty fan, temperature and voltage lists. Every
        /// Initialize call resets it to false first.
        /// </summary>
        public bool IsSupported { get; private set; }
        /// <summary>
        /// Seconds taken from the profile's scan interval. It is set by Initialize and by every
        /// profile reread, including to zero when the profile holds zero.
        /// </summary>
        public TimeSpan ScanTime { get; private set; }
        /// <summary>
        /// Chooses between the ℃ and ℉ message forms in the temperature check. The threshold is
        /// compared with the reading as stored either way, and only this class or a subclass can
        /// change it.
        /// </summary>
        public bool CelsiusTemperatureUnitStatus { get; protected set; }
        /// <summary>
        /// Set by Dispose(bool), so a second Dispose does nothing.
        /// </summary>
        public bool IsDisposed { get; protected set; }
        // [20190730][ADD] Add code for update scan interval dynamically. - End }

        // [20191111][ADD] Add the function support for flow indicator. - Begin {
        private FlowIndicatorSupportStatus m_flowIndicatorSupportStatusManager;
        // [20191111][ADD] - End }

        public ControlSystemAlertManagement()
        {
            // [20190730][ADD] Add code for update scan interval dynamically. - Begin {
            this.IsSupported = false;
            // Zero until a profile supplies an interval.
            this.ScanTime = TimeSpan.Zero;
            // Temperature messages default to Celsius.
            this.CelsiusTemperatureUnitStatus = true;
            this.IsDisposed = false;
            // [20190730][ADD] Add code for update scan interval dynamically. - End }
        }
         
        /// <summary>
        /// Convenience overload that hands an empty fan control title table to the flow indicator
        /// set-up.
        /// </summary>
        public bool Initialize()
        {
            List<string> sourceFanControlTitleTable = new List<string>();

            return Initialize(sourceFanControlTitleTable);
        }

        /// <summary>
        /// Loads the alert profile into the three threshold lists and returns true only when all
        /// three come back non-empty. The stream object is created even when this returns false,
        /// which is what lets CreateProfiles run next. Calling it again after CreateProfiles or
        /// after Dispose reloads into the existing lists.
        /// </summary>
        public bool Initialize(List<string> sourceFanControlTitleTable)
        {
            bool bStatus = false;
            int iScanInterval = 0;
            // [20190730][ADD] Add code for update scan interval dynamically. - Begin {
            List<SystemAlertDataConfig> currentVoltageAlertDataConfigs;
            List<SystemAlertDataConfig> currentFanAlertDataConfigs;
            List<SystemAlertDataConfig> currentTemperatureAlertDataConfigs;
            // [20190730][ADD] Add code for update scan interval dynamically. - End }

            this.IsSupported = false;

            // [20190203][ADD] Add initialize code for SystemAlertDataConfigSimpleStream in case Norrano.SIV.UnifiedManagement.SIVManagement.Instance.ControlSystemAlertManagement.Dispose(); is called.
            if (m_fanAlertProbeConfigs == null)
            {
                // Lists are created only when null, so after Dispose, which only clears them, the
                // same list objects are refilled.
                m_fanAlertProbeConfigs = new List<SystemAlertDataConfig>();
            }

            if (m_temperatureAlertProbeConfigs == null)
            {
                m_temperatureAlertProbeConfigs = new List<SystemAlertDataConfig>();
            }

            if (m_voltageAlertProbeConfigs == null)
            {
                m_voltageAlertProbeConfigs = new List<SystemAlertDataConfig>();
            }
            // [END]


            if (m_systemAlertManager == null)
            {
                // Recreated here after Dispose has set it to null.
                m_systemAlertManager = new SystemAlertDataConfigSimpleStream();
            }

            // If there is no profile on disk, or HardwareAid reports a different state for the
            // root folder, this returns false before reading anything. IsSupported stays false and
            // the flow indicator is left untouched.
            if (m_systemAlertManager.IsExist() == false || HardwareAid.IsDifferentState(SIVUnifiedText.Instance.RootFolder))
            {
                return bStatus;
            }

            // Flow indicator set-up runs before the read, so fan alerts can skip flow indicators
            // as soon as thresholds exist. An exception anywhere in this block makes the method
            // return false.
            try
            {
                // [20191020] Init Flow Indicator [Start]
                InitFlowIndicator(sourceFanControlTitleTable);
                // [20191020] [End]

                iScanInterval = 0;

                // [20190730][ADD] Add code for update scan interval dynamically. - Begin {
                currentVoltageAlertDataConfigs = new List<SystemAlertDataConfig>();
                currentFanAlertDataConfigs = new List<SystemAlertDataConfig>();
                currentTemperatureAlertDataConfigs = new List<SystemAlertDataConfig>();

                // The third to fifth ref arguments receive the lists kept on this object. The
                // "current" lists are filled too, but they are dropped when the method returns.
                // HandleSystemAlertDataConfigChanged uses the same argument order.
                m_systemAlertManager.Read(ref iScanInterval, ref currentVoltageAlertDataConfigs, ref m_voltageAlertProbeConfigs, ref m_fanAlertProbeConfigs, ref m_temperatureAlertProbeConfigs, ref currentFanAlertDataConfigs, ref currentTemperatureAlertDataConfigs);
                // [20190730][ADD] Add code for update scan interval dynamically. - End }

                if (m_voltageAlertProbeConfigs.Count == 0 || m_fanAlertProbeConfigs.Count == 0 || m_temperatureAlertProbeConfigs.Count == 0)
                {
                    // A profile missing any one sensor type counts as unsupported. The lists keep
                    // whatever was read, and no change subscription is made.
                    bStatus = false;
                    return bStatus;
                }

                // [20190730][ADD] Add code for update scan interval dynamically. - Begin {
                m_systemAlertManager.Changed += new EventHandler(SystemAlertDataConfig_Changed);
                // The change subscription above comes before this. For example, a profile interval
                // of 3 gives a ScanTime of 3 seconds and IsSupported true.
                this.ScanTime = TimeSpan.FromSeconds(iScanInterval);
                this.IsSupported = true;

                // [20190730][ADD] Add code for update scan interval dynamically. - End }

                bStatus = true;
            }
            catch (Exception)
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Creates the flow indicator status object once, then passes it the fan control titles on
        /// every call.
        /// </summary>
        private void InitFlowIndicator(List<string> sourceFanControlTitleTable)
        {
            if (m_flowIndicatorSupportStatusManager == null)
            {
                m_flowIndicatorSupportStatusManager = new FlowIndicatorSupportStatus();
            }

            m_flowIndicatorSupportStatusManager.Initialize(sourceFanControlTitleTable);
        }

        /// <summary>
        /// True when the given sensor title is known as a flow indicator. Returns false if
        /// InitFlowIndicator has not run yet.
        /// </summary>
        private bool CheckFlowIndicator(string fanControlTitle)
        {
            bool bStatus = false;

            if (m_flowIndicatorSupportStatusManager == null)
            {
                return bStatus;
            }

            bStatus = m_flowIndicatorSupportStatusManager.IsFlowIndicator(fanControlTitle);

            return bStatus;
        }

        /// <summary>
        /// True when any threshold in the fan, voltage or temperature list, checked in that order,
        /// has EnableAudio set. Null or empty lists give false, so this is false before Initialize
        /// and after Dispose.
        /// </summary>
        public bool IsEnableSystemAlert()
        {
            bool bStatus = false;

            try
            {
                if (m_fanAlertProbeConfigs != null)
                {
                    bStatus = CheckEnableAudio(m_fanAlertProbeConfigs);

                    if (bStatus)
                    {
                        return bStatus;
                    }
                }

                if (m_voltageAlertProbeConfigs != null)
                {
                    bStatus = CheckEnableAudio(m_voltageAlertProbeConfigs);

                    if (bStatus)
                    {
                        return bStatus;
                    }
                }

                if (m_temperatureAlertProbeConfigs != null)
                {
                    bStatus = CheckEnableAudio(m_temperatureAlertProbeConfigs);

                    if (bStatus)
                    {
                        return bStatus;
                    }
                }

            }
            catch
            {
                bStatus = false;
            }

            return bStatus;
        }

        // use for multi-motherboardgroup
        public bool CreateProfiles(ulong motherboardGroupNumber, HardwareMonitoredDataCollection targetHardwareMonitoredDatas, bool bForceCreateNewProfile)
        {
            // Returns false in four cases: Initialize has not created the stream, there are no
            // readings, a profile already exists and bForceCreateNewProfile is false, or creation
            // throws.
            bool bStatus = false;
            // Scan interval handed to the new profile by ref. It starts at 3.
            int iScanInterval = 3;
            // [20190730][ADD] Add code for update scan interval dynamically. - Begin {
            List<SystemAlertDataConfig> currentVoltageAlertProbeConfigs;
            List<SystemAlertDataConfig> previousFanAlertProbeConfigs;
            List<SystemAlertDataConfig> previousTemperatureAlertProbeConfigs;
            List<SystemAlertDataConfig> previousVoltageAlertProbeConfigs;
            List<SystemAlertDataConfig> currentFanAlertProbeConfigs;
            List<SystemAlertDataConfig> currentTemperatureAlertProbeConfigs;
            // [20190730][ADD] Add code for update scan interval dynamically. - End }

            if (m_systemAlertManager == null)
            {
                return bStatus;
            }

            if (targetHardwareMonitoredDatas.Count == 0)
            {
                return bStatus;
            }

            try
            {
                // re-verify the exist file. For avoiding other threads may overwrite the file.
                if (m_systemAlertManager.IsExist() && bForceCreateNewProfile == false)
                {
                    // The profile's existence is checked again here because another thread may
                    // have written it since the caller looked.
                    return bStatus;
                }
     
                if (m_systemAlertManager.IsExist())
                {
                    // A forced re-creation removes the existing profile before writing the new
                    // one.
                    m_systemAlertManager.Delete();
                }

                // [20190730][ADD] Add code for update scan interval dynamically. - Begin {
                currentVoltageAlertProbeConfigs = new List<SystemAlertDataConfig>();
                previousFanAlertProbeConfigs = new List<SystemAlertDataConfig>();
                previousTemperatureAlertProbeConfigs = new List<SystemAlertDataConfig>();
                previousVoltageAlertProbeConfigs = new List<SystemAlertDataConfig>();
                currentFanAlertProbeConfigs = new List<SystemAlertDataConfig>();
                currentTemperatureAlertProbeConfigs = new List<SystemAlertDataConfig>();

                // The lists filled here are locals and are discarded. This object's thresholds,
                // ScanTime and IsSupported do not change until Initialize reads the new profile.
                m_systemAlertManager.CreateNew(motherboardGroupNumber, targetHardwareMonitoredDatas, ref iScanInterval, ref currentVoltageAlertProbeConfigs, ref previousVoltageAlertProbeConfigs, ref previousFanAlertProbeConfigs, ref previousTemperatureAlertProbeConfigs, ref currentFanAlertProbeConfigs, ref currentTemperatureAlertProbeConfigs);
                // [20190730][ADD] Add code for update scan interval dynamically. - End }

                bStatus = true;
                
            }
            catch
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Fills pNotifyObjects with the current alerts. A null collection is ignored, and any
        /// previous contents are cleared first. The order of the three calls only affects
        /// appending, because each check re-sorts the whole collection, so the result is ordered by
        /// SequenceNumber across all three sensor types.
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

        // [20190730][ADD] Add code for update scan interval dynamically. - Begin {
        #region Implement Dispose Method For Closing Thread
        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            // Dispose(true) releases the stream and empties the lists. Suppressing finalization
            // then follows the standard dispose pattern.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // The bulk of the clean-up code is implemented in Dispose(bool)
        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag only gates the managed clean-up. IsDisposed is set either way, so
            // a repeated call does nothing.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // free managed resources
                    if (m_systemAlertManager != null)
                    {
                        // Releasing and nulling the stream makes CreateProfiles return false and
                        // forces Initialize to create a new one.
                        m_systemAlertManager.Dispose();
                        m_systemAlertManager = null;
                    }

                    // [20190203][ADD] Add code to clear the list that obtained from m_systemAlertManager.Read(). FIXED NLA-432
                    if (m_fanAlertProbeConfigs != null)
                    {
                        // The lists are emptied, not nulled, so GetWarning and IsEnableSystemAlert
                        // find nothing to report until Initialize refills them.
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
                    // [END]
                }
                this.IsDisposed = true;
            }
        }
        #endregion

        #region Implement Event Method
        /// <summary>
        /// Raises Changed with this object as sender, and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected void OnChanged(EventArgs e)
        {
            if (this.Changed == null)
            {
                return;
            }

            this.Changed(this, e);
        }
        #endregion

        #region Implement Internal Method
        /// <summary>
        /// Attached to the stream's Changed in Initialize. It reloads thresholds first and then
        /// raises this class's Changed, so subscribers reading ScanTime see the new value. Changed
        /// is raised even when the reload returned early or failed.
        /// </summary>
        private void SystemAlertDataConfig_Changed(object sender, EventArgs e)
        {
            // parse the profile (xml) data
            HandleSystemAlertDataConfigChanged(sender, e);

            // invoke the events
            this.OnChanged(e);
        }

        // will call when the profile has been updated by external factors
        private void HandleSystemAlertDataConfigChanged(object sender, EventArgs e)
        {
            // Updates the thresholds already held on this object from a fresh read of the profile.
            // Entries are paired by DeviceUUID. Entries missing from the new read are left as they
            // were, and entries found only in the new read are ignored.
            int iScanInterval = 0;
            int iSearchIndex = 0;
            // The class of SystemAlertDataConfig for UI
            List<SystemAlertDataConfig> currentVoltageAlertDataConfigs = null;
            List<SystemAlertDataConfig> currentFanAlertDataConfigs = null;
            List<SystemAlertDataConfig> currentTemperatureAlertDataConfigs = null;
            // The class of SystemAlertDataConfig for IO
            List<SystemAlertDataConfig> previousVoltageAlertDataConfigs;
            List<SystemAlertDataConfig> previousFanAlertDataConfigs;
            List<SystemAlertDataConfig> previousTemperatureAlertDataConfigs;

            // The following condition will check existing. 
            if (m_fanAlertProbeConfigs == null || m_temperatureAlertProbeConfigs == null || m_voltageAlertProbeConfigs == null)
            {
                // Nothing was loaded, because Initialize failed or Dispose ran, so there is
                // nothing to refresh.
                return;
            }

            // The following condition will check existing. 
            if (m_fanAlertProbeConfigs.Count == 0 || m_temperatureAlertProbeConfigs.Count == 0 || m_voltageAlertProbeConfigs.Count == 0)
            {
                return;
            }

            if (m_systemAlertLock == null)
            {
                m_systemAlertLock = new object();
            }

            // For thread-safe
            lock (m_systemAlertLock)
            {
                try
                {
                    previousVoltageAlertDataConfigs = new List<SystemAlertDataConfig>();
                    previousFanAlertDataConfigs = new List<SystemAlertDataConfig>();
                    previousTemperatureAlertDataConfigs = new List<SystemAlertDataConfig>();
                    currentVoltageAlertDataConfigs = new List<SystemAlertDataConfig>();
                    // The third to fifth ref arguments, which Initialize used for the kept lists,
                    // receive the fresh profile data here. The kept lists themselves are not
                    // replaced.
                    currentFanAlertDataConfigs = new List<SystemAlertDataConfig>();


                    // read the profile data configuration
                    m_systemAlertManager.Read(ref iScanInterval, ref currentVoltageAlertDataConfigs, ref previousVoltageAlertDataConfigs, ref previousFanAlertDataConfigs, ref previousTemperatureAlertDataConfigs, ref currentFanAlertDataConfigs, ref currentTemperatureAlertDataConfigs);

                    // The following condition will check existing. 
                    if (previousVoltageAlertDataConfigs.Count == 0 || previousFanAlertDataConfigs.Count == 0 || previousTemperatureAlertDataConfigs.Count == 0)
                    {
                        // A reread missing any sensor type leaves the old thresholds and ScanTime
                        // untouched.
                        return;
                    }

                    // ScanTime is set before the zero check, so a profile interval of 0 sets
                    // ScanTime to zero and skips the threshold refresh.
                    this.ScanTime = TimeSpan.FromSeconds(iScanInterval);

                    if (iScanInterval == 0)
                    {
                        return;
                    }

                    foreach (SystemAlertDataConfig targetFanControlProbeDataConfig in m_fanAlertProbeConfigs)
                    {
                        // get the exist item config datas
                        iSearchIndex = SystemAlertDataConfig.IndexOf(targetFanControlProbeDataConfig.DeviceUUID, ref previousFanAlertDataConfigs);

                        if (iSearchIndex != -1)
                        {
                            // The freshly read entry goes to Refresh as oldDataConfig, and the
                            // kept threshold as newDataConfig.
                            SystemAlertDataConfig oldDataConfig = previousFanAlertDataConfigs[iSearchIndex];
                            SystemAlertDataConfig newDataConfig = targetFanControlProbeDataConfig;
                            // only refresh these depended variables.
                            SystemAlertControlDataConfig.Refresh(ref newDataConfig, ref oldDataConfig);
                        }
                    }

                    // Same pairing by DeviceUUID for the temperature thresholds.
                    foreach (SystemAlertDataConfig targetFanControlProbeDataConfig in m_temperatureAlertProbeConfigs)
                    {
                        // get the exist item config datas
                        iSearchIndex = SystemAlertDataConfig.IndexOf(targetFanControlProbeDataConfig.DeviceUUID, ref previousTemperatureAlertDataConfigs);

                        if (iSearchIndex != -1)
                        {
                            SystemAlertDataConfig oldDataConfig = previousTemperatureAlertDataConfigs[iSearchIndex];
                            SystemAlertDataConfig newDataConfig = targetFanControlProbeDataConfig;
                            // only refresh these depended variables.
                            SystemAlertControlDataConfig.Refresh(ref newDataConfig, ref oldDataConfig);
                        }
                    }

                    // Same pairing by DeviceUUID for the voltage thresholds.
                    foreach (SystemAlertDataConfig targetFanControlProbeDataConfig in m_voltageAlertProbeConfigs)
                    {
                        // get the exist item config datas
                        iSearchIndex = SystemAlertDataConfig.IndexOf(targetFanControlProbeDataConfig.DeviceUUID, ref previousVoltageAlertDataConfigs);

                        if (iSearchIndex != -1)
                        {
                            SystemAlertDataConfig oldDataConfig = previousVoltageAlertDataConfigs[iSearchIndex];
                            SystemAlertDataConfig newDataConfig = targetFanControlProbeDataConfig;
                            // only refresh these depended variables.
                            SystemAlertControlDataConfig.Refresh(ref newDataConfig, ref oldDataConfig);
                        }
                    }

                    return;
                }
                catch (Exception ex)
                {
                    // Any failure in the read or refresh is logged as a warning and swallowed, and
                    // the event handler still goes on to raise Changed.
                    DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Warning);
                    return;
                }
            }

        }

        /// <summary>
        /// Stops at the first entry with EnableAudio set. An empty list, or an exception while
        /// iterating, gives false.
        /// </summary>
        private bool CheckEnableAudio(List<SystemAlertDataConfig> targetSystemAlertDataConfigs)
        {
            bool bStatus = false;

            try
            {
                // find each target property
                foreach (SystemAlertDataConfig targetDataConfig in targetSystemAlertDataConfigs)
                {
                    if (targetDataConfig.EnableAudio == true)
                    {
                        bStatus = true;
                        break;
                    }
                }
            }
            catch
            {
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Adds one alert for each temperature reading whose threshold has EnableAudio set and
        /// whose value is at or above SelectionRange.UpperValue. For example, with a threshold of
        /// 80, a reading of 80 gives "over 80℃" and a reading of 79.5 gives nothing. Readings with
        /// no threshold of matching DeviceUUID are skipped.
        /// </summary>
        private void CheckTemperatureSystemAlert(HardwareMonitoredDataCollection hardwareMonitoredDatas, ref NotifyObjectCollection pNotifyObjects)
        {
            int iSearchIndex = 0;
            bool bCelsiusStatus = false;
            float fTemperature = 0;
            UInt32 iTemperature = 0;

            if (hardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            if (pNotifyObjects == null)
            {
                return;
            }

            try
            {
                // Temperature unit (Celsius or Fahrenheit) 
                bCelsiusStatus = CelsiusTemperatureUnitStatus;

                // finde each target property
                if (m_temperatureAlertProbeConfigs != null && m_temperatureAlertProbeConfigs.Count > 0)
                {
                    foreach (HardwareMonitoredData hardwareMonitoredData in hardwareMonitoredDatas)
                    {
                        // temperature
                        if (hardwareMonitoredData.Type == SensorTypes.Temperature)
                        {
                            // search index in system alert temperture data configs
                            iSearchIndex = SystemAlertDataConfig.IndexOf(hardwareMonitoredData.DeviceUUID, ref m_temperatureAlertProbeConfigs);

                            if (iSearchIndex != -1)
                            {
                                SystemAlertDataConfig dataConfig = m_temperatureAlertProbeConfigs[iSearchIndex];

                                if (dataConfig.EnableAudio == false)
                                {
                                    continue;
                                }

                                if (hardwareMonitoredData.Value < dataConfig.SelectionRange.UpperValue)
                                {
                                    continue;
                                }

                                NotifyObject obj = new NotifyObject();
                                obj.Title = dataConfig.Title;
                                obj.SequenceNumber = dataConfig.SequenceNumber;
                                // For temperature unit (Celsius or Fahrenheit)
                                if (bCelsiusStatus)
                                {
                                    obj.Message = string.Format("over {0}℃", dataConfig.SelectionRange.UpperValue);
                                }
                                else
                                {
                                    // In Fahrenheit mode only the message text changes. The
                                    // comparison above still used the stored threshold against the
                                    // reading.
                                    fTemperature = Convert.ToSingle(TemperatureUnitConverter.CelsiusToFahrenheit(dataConfig.SelectionRange.UpperValue));

                                    if (fTemperature > 0)
                                    {
                                        // Convert.ToUInt32 rounds a positive result to the nearest
                                        // whole number, with ties going to even, so 98.6 becomes
                                        // 99. A result of 0 or below skips the conversion and
                                        // reuses iTemperature, which starts at 0.
                                        iTemperature = Convert.ToUInt32(fTemperature);
                                    }

                                    fTemperature = iTemperature;

                                    obj.Message = string.Format("over {0}℉", fTemperature);
                                }

                                pNotifyObjects.Add(obj);

                                continue;
                            }
                        }
                    }

                    // Sorts the whole collection, including alerts added before this method ran.
                    // List.Sort is not stable, so alerts with equal SequenceNumber may change
                    // places.
                    if (pNotifyObjects.Count > 0)
                    {
                        // [20181214][ADD] Add sort for pNotifyObjects by SequenceNumber
                        pNotifyObjects.Sort(
                                        delegate(NotifyObject s1, NotifyObject s2)
                                        {
                                            return s1.SequenceNumber.CompareTo(s2.SequenceNumber);
                                        }
                                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. Alerts added before the failure stay in the
                // collection, unsorted by this pass.
                DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// Adds one alert for each fan reading whose threshold has EnableAudio set and whose value
        /// is at or below SelectionRange.LowerValue, unless the reading's Title is a known flow
        /// indicator. For example, with a lower limit of 300, a reading of 0 gives "under 300 RPM"
        /// and a reading of 301 gives nothing.
        /// </summary>
        private void CheckFanSystemAlert(HardwareMonitoredDataCollection hardwareMonitoredDatas, ref NotifyObjectCollection pNotifyObjects)
        {
            int iSearchIndex = 0;

            if (hardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            if (pNotifyObjects == null)
            {
                return;
            }

            try
            {
                // finde each target property
                if (m_fanAlertProbeConfigs != null && m_fanAlertProbeConfigs.Count > 0)
                {
                    foreach (HardwareMonitoredData hardwareMonitoredData in hardwareMonitoredDatas)
                    {
                        // fan
                        if (hardwareMonitoredData.Type == SensorTypes.Fan)
                        {
                            // search index in system alert fan data configs
                            iSearchIndex = SystemAlertDataConfig.IndexOf(hardwareMonitoredData.DeviceUUID, ref m_fanAlertProbeConfigs);

                            if (iSearchIndex != -1)
                            {
                                SystemAlertDataConfig dataConfig = m_fanAlertProbeConfigs[iSearchIndex];

                                if (dataConfig.EnableAudio == false)
                                {
                                    continue;
                                }

                                if (hardwareMonitoredData.Value > dataConfig.SelectionRange.LowerValue)
                                {
                                    continue;
                                }

                                // fix NLA-2218. The flow indicator connection might be incorrect. This means that the value of the flow indicidator might be zero. But is the fan speed is NOT stop. 
                                // So, we must to remove this indicator from the system alert.
                                if (CheckFlowIndicator(hardwareMonitoredData.Title))
                                {
                                    // The flow indicator test uses the reading's Title, while the
                                    // alert shows the threshold's Title.
                                    continue;
                                }

                                NotifyObject obj = new NotifyObject();
                                obj.Title = dataConfig.Title;
                                obj.Message = string.Format("under {0} RPM", dataConfig.SelectionRange.LowerValue);
                                obj.SequenceNumber = dataConfig.SequenceNumber;
                                pNotifyObjects.Add(obj);

                                continue;
                            }
                        }
                    }

                    // As in the temperature check, re-sorts everything collected so far by
                    // SequenceNumber.
                    if (pNotifyObjects.Count > 0)
                    {
                        // [20181214][ADD] Add sort for pNotifyObjects by SequenceNumber
                        pNotifyObjects.Sort(
                                        delegate(NotifyObject s1, NotifyObject s2)
                                        {
                                            return s1.SequenceNumber.CompareTo(s2.SequenceNumber);
                                        }
                                        );
                    }
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// Adds one alert for each voltage reading whose threshold has EnableAudio set and whose
        /// value lies outside the inclusive range between the two bounds. The bounds are first
        /// passed through BasicMath.Division with SelectionRange.Precision.
        /// </summary>
        private void CheckVoltageSystemAlert(HardwareMonitoredDataCollection hardwareMonitoredDatas, ref NotifyObjectCollection pNotifyObjects)
        {
            int iSearchIndex = 0;
            string strMessage = string.Empty;
            float fLowerValue = 0;
            float fUpperValue = 0;

            if (hardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            if (pNotifyObjects == null)
            {
                return;
            }

            try
            {
                // finde each target property
                if (m_voltageAlertProbeConfigs != null && m_voltageAlertProbeConfigs.Count > 0)
                {
                    foreach (HardwareMonitoredData hardwareMonitoredData in hardwareMonitoredDatas)
                    {
                        // voltage
                        if (hardwareMonitoredData.Type == SensorTypes.Voltage)
                        {
                            // search index in system alert voltage data configs
                            iSearchIndex = SystemAlertDataConfig.IndexOf(hardwareMonitoredData.DeviceUUID, ref m_voltageAlertProbeConfigs);

                            if (iSearchIndex != -1)
                            {
                                SystemAlertDataConfig dataConfig = m_voltageAlertProbeConfigs[iSearchIndex];

                                if (dataConfig.EnableAudio == false)
                                {
                                    continue;
                                }

                                //[20190103][MODIFY] Refine Saved System Alert Value when Unit is DC - 2-Item of Voltage System Alert
                                fLowerValue = Maths.BasicMath.Division(dataConfig.SelectionRange.LowerValue, dataConfig.SelectionRange.Precision);
                                fUpperValue = Maths.BasicMath.Division(dataConfig.SelectionRange.UpperValue, dataConfig.SelectionRange.Precision);


                                // For example, with bounds of 1.14 and 1.26, a reading of 1.26 is
                                // inside and skipped. A reading of 1.1 gives "under 1.14 V" and
                                // 1.3 gives "over 1.26 V".
                                if (hardwareMonitoredData.Value >= fLowerValue && hardwareMonitoredData.Value <= fUpperValue)
                                {
                                    continue;
                                }

                                // Outside the range only one message is produced. A reading below
                                // the lower bound reports that bound, and any other reading
                                // reports the upper bound.
                                if (hardwareMonitoredData.Value < fLowerValue)
                                {
                                    strMessage = string.Format("under {0} V", fLowerValue);

                                }
                                else
                                {
                                    strMessage = string.Format("over {0} V", fUpperValue);

                                }

                                NotifyObject obj = new NotifyObject();
                                obj.Title = dataConfig.Title;
                                obj.Message = strMessage;
                                obj.SequenceNumber = dataConfig.SequenceNumber;
                                pNotifyObjects.Add(obj);

                                continue;
                            }
                        }
                    }

                    // This is the last sort, and its order is what GetWarning's caller receives.
                    if (pNotifyObjects.Count > 0)
                    {
                        // [20181214][ADD] Add sort for pNotifyObjects by SequenceNumber
                        pNotifyObjects.Sort(
                                        delegate(NotifyObject s1, NotifyObject s2)
                                        {
                                            return s1.SequenceNumber.CompareTo(s2.SequenceNumber);
                                        }
                                        );
                    }
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Warning);
            }
        }

        private bool CheckFanControl4FlowIndicator()
        {
            bool bStatus = false;

            return bStatus;
        }
        #endregion
        // [20190730][ADD] Add code for update scan interval dynamically. - End }
    }
}
