/*
 * Holds the private work behind the alert manager: reloading the profile when its file changes,
 * deciding per sensor whether a temperature, fan or voltage reading crosses its threshold, and
 * watching the profile folder. The watcher calls ConfigFile_FileChanged, which filters for edits
 * to the profile file and hands off to HandleSystemAlertDataConfigChanged before raising Changed.
 * GetWarning calls the three Check*SystemAlert methods in turn. Each looks up a sensor's settings
 * by DeviceUUID in the cached lists, skips entries with audio disabled, and appends a NotifyObject
 * carrying a threshold message.
 */
#region Using Directives


using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Norrano.Diagnostics;
using Norrano.Maths;
using Norrano.Globalization.Temperature;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert;
using Norrano.SIV.Profile.CoolingDevice.Liquid.FlowIndicator;

#endregion


namespace Norrano.SIV.UnifiedManagement.HardwareMonitor.Alert
{
    public partial class ControlSystemAlertFileManagement
    {
        /// <summary>
        /// Rereads the profile into fresh lists. For each cached fan, temperature and voltage
        /// entry, it finds the fresh entry with the same DeviceUUID and passes both to
        /// SystemAlertControlDataConfig.Refresh. It does nothing when any cached list is missing or
        /// empty. It stops early when any freshly read category is empty or the interval is zero;
        /// ScanTime is updated before the interval check. Exceptions are logged as warnings, not
        /// rethrown.
        /// </summary>
        private void HandleSystemAlertDataConfigChanged()
        {
            int interval = 0;
            List<SystemAlertDataConfig> videoAlertProbeConfigs = null;
            List<SystemAlertDataConfig> fanAlertProbeConfigs = null;
            List<SystemAlertDataConfig> temperatureAlertProbeConfigs = null;
            List<SystemAlertDataConfig> voltageAlertProbeConfigs = null;
            int index = -1;
            List<SystemAlertDataConfig> notifyMessageTriggerProbeConfigs = null;
            List<SystemAlertDataConfig> debugMessageTriggerProbeConfigs = null;

            #region // Null Arguments Check //

            if (this.m_fanAlertProbeConfigs == null || this.m_temperatureAlertProbeConfigs == null || this.m_voltageAlertProbeConfigs == null)
            {
                return;
            }

            if (this.m_fanAlertProbeConfigs.Count == 0 || this.m_temperatureAlertProbeConfigs.Count == 0 || this.m_voltageAlertProbeConfigs.Count == 0)
            {
                return;
            }

            #endregion

            if (m_systemAlertLock == null)
            {
                m_systemAlertLock = new object();
            }

            // Serializes reloads so that two change events cannot interleave their reads and
            // refreshes.
            lock (m_systemAlertLock)
            {
                try
                {
                    // Create File 偵測到時候，已經有檔頭，但是內容物還沒有寫入，
                    // 所以先檢查檔案內容是否有寫入，如果有寫入才來程式處理

                    videoAlertProbeConfigs = new List<SystemAlertDataConfig>();
                    fanAlertProbeConfigs = new List<SystemAlertDataConfig>();
                    temperatureAlertProbeConfigs = new List<SystemAlertDataConfig>();
                    voltageAlertProbeConfigs = new List<SystemAlertDataConfig>();
                    notifyMessageTriggerProbeConfigs = new List<SystemAlertDataConfig>();

                    this.m_systemAlertManager.Read(ref interval, ref videoAlertProbeConfigs, ref voltageAlertProbeConfigs, ref fanAlertProbeConfigs, ref temperatureAlertProbeConfigs, ref notifyMessageTriggerProbeConfigs, ref debugMessageTriggerProbeConfigs);

                    // All three categories must be present. If any is empty, the cached entries
                    // are left exactly as they were.
                    if (fanAlertProbeConfigs.Count == 0 || voltageAlertProbeConfigs.Count == 0 || temperatureAlertProbeConfigs.Count == 0)
                    {
                        return;
                    }

                    this.ScanTime = TimeSpan.FromSeconds(interval);

                    if (interval == 0)
                    {
                        return;
                    }

                    #region // Fan //

                    // Cached entries with no fresh match are left untouched, and fresh entries
                    // with no cached match are ignored, so a reload never adds or removes probes.
                    foreach (SystemAlertDataConfig fanControlConfig in this.m_fanAlertProbeConfigs)
                    {
                        index = SystemAlertDataConfig.IndexOf(fanControlConfig.DeviceUUID, ref fanAlertProbeConfigs);

                        if (index != -1)
                        {
                            SystemAlertDataConfig fanAlertConfig = fanAlertProbeConfigs[index];
                            // Copied to a local because a foreach iteration variable cannot be
                            // passed by ref. The cached entry goes first to Refresh and the
                            // freshly read one second.
                            SystemAlertDataConfig autoFanControlConfig = fanControlConfig;
                            SystemAlertControlDataConfig.Refresh(ref autoFanControlConfig, ref fanAlertConfig);
                        }
                    }

                    #endregion

                    #region // Temperature //

                    foreach (SystemAlertDataConfig temperatureAlertConfig in this.m_temperatureAlertProbeConfigs)
                    {
                        index = SystemAlertDataConfig.IndexOf(temperatureAlertConfig.DeviceUUID, ref temperatureAlertProbeConfigs);

                        if (index != -1)
                        {
                            SystemAlertDataConfig autoTemperateAlertConfig = temperatureAlertProbeConfigs[index];
                            SystemAlertDataConfig autoTemperateAlertConfig4 = temperatureAlertConfig;
                            SystemAlertControlDataConfig.Refresh(ref autoTemperateAlertConfig4, ref autoTemperateAlertConfig);
                        }
                    }

                    #endregion

                    #region // Voltage //

                    foreach (SystemAlertDataConfig voltageAlertConfig in this.m_voltageAlertProbeConfigs)
                    {
                        index = SystemAlertDataConfig.IndexOf(voltageAlertConfig.DeviceUUID, ref voltageAlertProbeConfigs);

                        if (index != -1)
                        {
                            SystemAlertDataConfig autoVoltageAlertConfig = voltageAlertProbeConfigs[index];
                            SystemAlertDataConfig autoVoltageAlertConfig4 = voltageAlertConfig;
                            SystemAlertControlDataConfig.Refresh(ref autoVoltageAlertConfig4, ref autoVoltageAlertConfig);
                        }
                    }

                    #endregion
                }

                catch (Exception e)
                {
                    DebugConsole.WriteLine(e, EventLogEntryType.Warning);
                }
            }
        }

        #region // Check System Alert //

        /// <summary>
        /// Returns true at the first entry with EnableAudio set; an empty list gives false.
        /// </summary>
        private static bool CheckEnableAudio(List<SystemAlertDataConfig> targetSystemAlertDataConfigs)
        {
            bool bResult = false;

            foreach (SystemAlertDataConfig targetSystemAlertDataConfig in targetSystemAlertDataConfigs)
            {
                if (targetSystemAlertDataConfig.EnableAudio)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Fires when a temperature reading is at or above the entry's UpperValue. In Celsius mode
        /// the message shows UpperValue as stored. Otherwise it is converted to Fahrenheit and
        /// rounded to a whole number: an UpperValue of 60 gives 140, and 61 gives 141.8, shown as
        /// 142.
        /// </summary>
        private void CheckTemperatureSystemAlert(HardwareMonitoredDataCollection hardwareMonitoredDatas, ref NotifyObjectCollection pNotifyObjects)
        {
            int index = 0;
            bool bCelsiusTemperatureUnit = false;
            float fTargetValue = 0.0f;
            UInt32 targetValue = 0;

            #region // Null Arguments Check //

            if (hardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            if (pNotifyObjects == null)
            {
                return;
            }

            #endregion

            try
            {
                bCelsiusTemperatureUnit = this.CelsiusTemperatureUnitStatus;

                if (this.m_temperatureAlertProbeConfigs != null && this.m_temperatureAlertProbeConfigs.Count > 0)
                {
                    foreach (HardwareMonitoredData targetHardwareMonitoredData in hardwareMonitoredDatas)
                    {
                        if (targetHardwareMonitoredData.Type != SensorTypes.Temperature)
                        {
                            continue;
                        }


                        index = SystemAlertDataConfig.IndexOf(targetHardwareMonitoredData.DeviceUUID, ref this.m_temperatureAlertProbeConfigs);

                        if (index == -1)
                        {
                            continue;
                        }


                        SystemAlertDataConfig targetSystemAlertDataConfig = this.m_temperatureAlertProbeConfigs[index];

                        if (!targetSystemAlertDataConfig.EnableAudio)
                        {
                            continue;
                        }


                        // Only readings below the threshold are skipped, so a reading exactly
                        // equal to UpperValue still alerts.
                        if (targetHardwareMonitoredData.Value < targetSystemAlertDataConfig.SelectionRange.UpperValue)
                        {
                            continue;
                        }


                        NotifyObject  notifyObject = new NotifyObject();

                        notifyObject.Title = targetSystemAlertDataConfig.Title;
                        notifyObject.SequenceNumber = targetSystemAlertDataConfig.SequenceNumber;

                        if (bCelsiusTemperatureUnit)
                        {
                            notifyObject.Message = string.Format("over {0}℃", targetSystemAlertDataConfig.SelectionRange.UpperValue);
                        }

                        else
                        {
                            fTargetValue = Convert.ToSingle(TemperatureUnitConverter.CelsiusToFahrenheit(targetSystemAlertDataConfig.SelectionRange.UpperValue));

                            if (fTargetValue > 0)
                            {
                                targetValue = Convert.ToUInt32(fTargetValue);
                            }

                            fTargetValue = targetValue;
                            notifyObject.Message = string.Format("over {0}℉", fTargetValue);
                        }

                        pNotifyObjects.Add(notifyObject);
                    }


                    // Sorts everything in the collection, including entries added before this
                    // method ran.
                    if (pNotifyObjects.Count > 0)
                    {
                        pNotifyObjects.Sort(
                            delegate(NotifyObject s1, NotifyObject s2)
                            {
                                return s1.SequenceNumber.CompareTo(s2.SequenceNumber);
                            }
                            );
                    }
                }
            }

            catch (Exception e)
            {
                DebugConsole.WriteLine(e, EventLogEntryType.Warning);
            }

            return;
        }

        /// <summary>
        /// Fires when a fan reading is at or below the entry's LowerValue, unless the
        /// flow-indicator check matches the sensor's title. For example, 0 RPM against a limit of
        /// 300 gives "under 300 RPM".
        /// </summary>
        private void CheckFanSystemAlert(HardwareMonitoredDataCollection hardwareMonitoredDatas, ref NotifyObjectCollection pNotifyObjects)
        {
            int index = 0;

            #region // Null Arguments Check //
            if (hardwareMonitoredDatas.Count == 0)
            {
                return;
            }
            if (pNotifyObjects == null)
            {
                return;
            }
            #endregion

            try
            {
                #region // Fan //
                if (this.m_fanAlertProbeConfigs != null && this.m_fanAlertProbeConfigs.Count > 0)
                {
                    foreach (HardwareMonitoredData targetHardwareMonitoredData in hardwareMonitoredDatas)
                    {
                        if (targetHardwareMonitoredData.Type != SensorTypes.Fan)
                        {
                            continue;
                        }

                        index = SystemAlertDataConfig.IndexOf(targetHardwareMonitoredData.DeviceUUID, ref this.m_fanAlertProbeConfigs);

                        if (index == -1)
                        {
                            continue;
                        }

                        SystemAlertDataConfig targetSystemAlertDataConfig = this.m_fanAlertProbeConfigs[index];

                        if (!targetSystemAlertDataConfig.EnableAudio)
                        {
                            continue;
                        }

                        if (targetHardwareMonitoredData.Value > targetSystemAlertDataConfig.SelectionRange.LowerValue)
                        {
                            continue;
                        }

                        // Fans identified as flow indicators by their title are left out of
                        // low-speed alerts.
                        if (CheckFlowIndicator(targetHardwareMonitoredData.Title))
                        {
                            continue;
                        }


                        NotifyObject notifyObject = new NotifyObject();

                        notifyObject.Title = targetSystemAlertDataConfig.Title;
                        notifyObject.Message = string.Format("under {0} RPM", targetSystemAlertDataConfig.SelectionRange.LowerValue);
                        notifyObject.SequenceNumber = targetSystemAlertDataConfig.SequenceNumber;

                        pNotifyObjects.Add(notifyObject);
                    }

                    if (pNotifyObjects.Count > 0)
                    {
                        pNotifyObjects.Sort(
                            delegate(NotifyObject s1, NotifyObject s2)
                            {
                                return s1.SequenceNumber.CompareTo(s2.SequenceNumber);
                            }
                            );
                    }
                }
                #endregion
            }

            catch (Exception e)
            {
                DebugConsole.WriteLine(e, EventLogEntryType.Warning);
            }

            return;
        }

        /// <summary>
        /// Scales LowerValue and UpperValue by Precision through BasicMath.Division and alerts when
        /// the reading falls outside that inclusive range. The message names the bound that was
        /// crossed.
        /// </summary>
        private void CheckVoltageSystemAlert(HardwareMonitoredDataCollection hardwareMonitoredDatas, ref NotifyObjectCollection pNotifyObjects)
        {
            int index = 0;
            string msg = string.Empty;
            float low = 0.0f;
            float high = 0.0f;

            #region // Null Arguments Check //
            if (hardwareMonitoredDatas.Count == 0)
            {
                return;
            }
            if (pNotifyObjects == null)
            {
                return;
            }
            #endregion

            try
            {
                #region // Voltage //
                if (this.m_voltageAlertProbeConfigs != null && this.m_voltageAlertProbeConfigs.Count > 0)
                {
                    foreach (HardwareMonitoredData targetHardwareMonitoredData in hardwareMonitoredDatas)
                    {
                        if (targetHardwareMonitoredData.Type != SensorTypes.Voltage)
                        {
                            continue;
                        }

                        index = SystemAlertDataConfig.IndexOf(targetHardwareMonitoredData.DeviceUUID, ref this.m_voltageAlertProbeConfigs);

                        if (index == -1)
                        {
                            continue;
                        }

                        SystemAlertDataConfig targetSystemAlertDataConfig = this.m_voltageAlertProbeConfigs[index];

                        if (!targetSystemAlertDataConfig.EnableAudio)
                        {
                            continue;
                        }


                        // If Division returns the plain quotient, a LowerValue of 1140 with
                        // Precision 100 gives a bound of 11.4 V.
                        low = BasicMath.Division(targetSystemAlertDataConfig.SelectionRange.LowerValue, targetSystemAlertDataConfig.SelectionRange.Precision);
                        high = BasicMath.Division(targetSystemAlertDataConfig.SelectionRange.UpperValue, targetSystemAlertDataConfig.SelectionRange.Precision);

                        if (targetHardwareMonitoredData.Value >= low && targetHardwareMonitoredData.Value <= high)
                        {
                            continue;
                        }


                        // A reading below low reports "under" the low bound; any other reading
                        // that reached this point lies above high.
                        if (targetHardwareMonitoredData.Value < low)
                        {
                            msg = string.Format("under {0} V", low);
                        }

                        else
                        {
                            msg = string.Format("over {0} V", high);
                        }


                        NotifyObject notifyObject = new NotifyObject();

                        notifyObject.Title = targetSystemAlertDataConfig.Title;
                        notifyObject.Message = msg;
                        notifyObject.SequenceNumber = targetSystemAlertDataConfig.SequenceNumber;

                        pNotifyObjects.Add(notifyObject);
                    }

                    if (pNotifyObjects.Count > 0)
                    {
                        pNotifyObjects.Sort(
                            delegate(NotifyObject s1, NotifyObject s2)
                            {
                                return s1.SequenceNumber.CompareTo(s2.SequenceNumber);
                            }
                            );
                    }
                }
                #endregion
            }

            catch (Exception e)
            {
                DebugConsole.WriteLine(e, EventLogEntryType.Warning);
            }

            return;
        }

        /// <summary>
        /// Creates the status object on first use and reinitializes it with the given fan titles on
        /// every call.
        /// </summary>
        private void InitFlowIndicator(List<string> sourceFanControlTitleTable)
        {
            if (this.m_flowIndicatorSupportStatusManager == null)
            {
                this.m_flowIndicatorSupportStatusManager = new FlowIndicatorSupportStatus();
            }

            this.m_flowIndicatorSupportStatusManager.Initialize(sourceFanControlTitleTable);
        }

        /// <summary>
        /// Returns false when no status object exists, so no fan is excluded until
        /// InitFlowIndicator has run.
        /// </summary>
        private bool CheckFlowIndicator(string fanControlTitle)
        {
            bool bResult = false;

            if (this.m_flowIndicatorSupportStatusManager == null)
            {
                return bResult;
            }

            bResult = this.m_flowIndicatorSupportStatusManager.IsFlowIndicator(fanControlTitle);

            return bResult;
        }

        private bool CheckFanControl4FlowIndicator()
        {
            bool bResult = false;

            return bResult;
        }

        #endregion // Check System Alert //

        #region // File Watcher //

        /// <summary>
        /// Creates one watcher on the profile's folder, filtered to *.xml. It returns quietly if a
        /// watcher already exists, the path is blank, or the folder or file is missing. Because the
        /// filter covers every XML file in the folder, ConfigFile_FileChanged compares names to
        /// pick out the profile. A failure while creating the watcher is swallowed and leaves the
        /// field null, so a later Initialize can try again.
        /// </summary>
        private void InitConfigFileWatch(string targetSystemAlertConfigFilePath)
        {
            string directoryPath = string.Empty;
            string fileName = string.Empty;
            string filter = string.Format("*.{0}", "xml");
            
            #region // Null Arguments Check //

            if (this.m_fileSystemWatcher != null)
            {
                return;
            }

            if (string.IsNullOrEmpty(targetSystemAlertConfigFilePath) || string.IsNullOrWhiteSpace(targetSystemAlertConfigFilePath))
            {
                return;
            }


            directoryPath = Path.GetDirectoryName(targetSystemAlertConfigFilePath);

            if (!Directory.Exists(directoryPath))
            {
                return;
            }


            if (!File.Exists(targetSystemAlertConfigFilePath))
            {
                return;
            }


            fileName = Path.GetFileName(targetSystemAlertConfigFilePath);
            #endregion

            try
            {
                this.m_fileSystemWatcher = new SIVFileSystemWatcher(directoryPath, filter);
                this.m_fileSystemWatcher.FileChanged += new FileSystemEventHandler(this.ConfigFile_FileChanged);
            }

            catch (Exception)
            {
            }
        }

        private void FreeConfigFileWatch()
        {
            if (this.m_fileSystemWatcher != null)
            {
                // A new delegate for the same method and target compares equal to the one added,
                // so this removes the original subscription.
                this.m_fileSystemWatcher.FileChanged -= new FileSystemEventHandler(this.ConfigFile_FileChanged);
                this.m_fileSystemWatcher.Dispose();
                this.m_fileSystemWatcher = null;
            }
        }

        /// <summary>
        /// Handles only Changed events for a file whose name matches the profile's file name,
        /// ignoring case. Created, deleted and renamed events, and other XML files, are dropped. A
        /// match reloads the cached settings and then raises Changed with the watcher's event
        /// arguments.
        /// </summary>
        void ConfigFile_FileChanged(object sender, System.IO.FileSystemEventArgs e)
        {
            string message = string.Format("File: {0} {1}", e.FullPath, e.ChangeType);

            #region // 只監控 Changed //

            // 確保 1 次行為更新 1 次

            if (e.ChangeType != System.IO.WatcherChangeTypes.Changed)
            {
                return;
            }

            string fileName = string.Empty;

            fileName = SystemAlertDataConfigSimpleStream.GenerateFileName();

            // With ignoreCase set to true, string.Compare returns 0 when the two bare file names
            // match regardless of case.
            if (string.Compare(e.Name, fileName, true) == 0)
            {
                HandleSystemAlertDataConfigChanged();

                this.OnChanged(e);
            }
            
            #endregion
        }

        #endregion
    } // ControlSystemAlertFileManagement
}
