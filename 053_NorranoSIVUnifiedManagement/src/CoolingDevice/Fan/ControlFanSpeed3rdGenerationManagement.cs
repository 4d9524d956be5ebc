/*
 * Manages third-generation smart fan control. Initialize creates the hardware fan controller
 * module and a per-fan profile store, then decides whether to rebuild the stored profiles. A
 * rebuild either reads the curves the Super I/O currently holds or generates them from preset fan
 * levels. It then reads the stored per-fan configs into m_smartFanConfigs and, unless the profiles
 * were just rebuilt from the Super I/O, writes them to the controller registers and sets up auto
 * fan stop. IsSupported comes from the last Initialize result and gates the other public members.
 * The inherited m_smartFanLock serialises Initialize, the BIOS comparison, the profile-change
 * handler and Setup.
 */
using Norrano.SIV.Profile;
using System;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using System.Collections.Generic;
using Norrano.Diagnostics;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.VRM;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// Third-generation fan control manager. Every per-fan list and every controller call here is
    /// indexed by fan control channel, 0 to FanControlCount - 1, so position i in a config list
    /// always refers to the same physical channel.
    /// </summary>
    public class ControlFanSpeed3rdGenerationManagement : ControlFanSpeedManagementBase
    {
        #region fields..

        /// <summary>
        /// Store of per-fan data point configs. It is created by InitObjects, or by
        /// RetrieveSmartFanConfigs if still missing, and is sized to the controller's fan control
        /// count. Initialize fails if it is still null after InitObjects.
        /// </summary>
        private SmartFanDataPointConfigProfileManagement 
                                                m_fanConfigProfileManager = null;

        /// <summary>
        /// Smart Guardian fan control manager
        /// </summary>
        private SmartGuardianFanControlCoordinateSystemModule m_fanControlManager = null;

        /// <summary>
        /// Current fan control profiles(data point setting table with configurations in OS)
        /// </summary>
        private List<SmartFanDataPointConfig> m_smartFanConfigs = null;
        /// <summary>
        /// Holds per-channel status records (title, slope index, fan start temperature limits) that
        /// GetLog prints. Initialize loads it from m_smartFanConfigs, and Save updates it each time
        /// a smart fan mode curve is written to the controller.
        /// </summary>
        private SmartFanConfigStatus3rdGenerationManagement m_smartFanConfigStatusManager = null;
        /// <summary>
        /// Auto fan stop helper created once by InitAutoFanStopManagementObject. Every use checks
        /// it for null and for IsSupported before calling Create or Setup.
        /// </summary>
        private ControlAutoFanStopManagement m_autoFanStopManager = null;

        #endregion

        #region central functions..

        /// <summary>
        /// Only sets defaults: no fan channels, unsupported until Initialize succeeds, third
        /// generation, and the Super I/O as the custom profile source. Hardware and profile objects
        /// are created later, on demand.
        /// </summary>
        public ControlFanSpeed3rdGenerationManagement()
        {
            this.FanControlCount = 0;

            this.IsSupported = false;
            this.SmartFanControlGeneration = FanControlGenerations.Third;
            // CreateCustomProfiles reads this to choose between reading the controller's current
            // curves (SuperIO) and generating curves from presets (APP) when profiles are rebuilt.
            this.CustomProfileSource = CreateCustomProfileSourceTypes.SuperIO;
            this.IsDisposed = false;
        }

        /// <summary>
        /// Passes an empty monitored-data collection to the override, which calls the full
        /// Initialize with bWrite2NVRAM and bForceCreateNewProfiles both false.
        /// </summary>
        public bool Initialize()
        {
            bool result = false;
            Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection noUses = new Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection();
            result = this.Initialize(noUses);
            return result;
        }
        /// <summary>
        /// Full initialization. The order matters: objects first, so that FanControlCount and the
        /// store exist; then profile creation; then reading the stored configs back; and only after
        /// that the status manager and register writes, which both consume m_smartFanConfigs.
        /// </summary>
        public bool Initialize(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection hardwareMonitoredDatas,
            bool bWrite2NVRAM, bool bForceCreateNewProfiles)
        {
            bool bResult = false;
            string noUse = string.Empty;            

            // The lock object is created lazily here and in several other entry points. This null
            // check and assignment run outside any lock.
            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new object();
            }

            lock (this.m_smartFanLock)
            {
                try
                {
                    bool bCreateCustomProfilesFromSIO = false;

                    var customProfileSourceType = this.CustomProfileSource;

                    // InitObjects returns false when the store does not exist, for example when
                    // the controller reports unsupported hardware on the first call. The finally
                    // block still runs on this return, so IsSupported becomes false.
                    bResult = this.InitObjects();
                    if (!bResult)
                    {
                        return bResult;
                    }

					if (m_fanConfigProfileManager == null)
					{
						bResult = false;
						return bResult;
					}

                    // Enables the embedded-controller switch before any profile is touched. The
                    // module instance is not kept after this call.
                    SmartFanEmbeddedControlSwitchModule ecTurn = new SmartFanEmbeddedControlSwitchModule();
                    ecTurn.Enable(true);

                    // The auto fan stop object must exist before CreateCustomProfiles, because
                    // CreateAutoFanStopModeProfile does nothing while it is null.
                    this.InitAutoFanStopManagementObject();

                    // The out flag is true only when the SuperIO source actually rebuilt the
                    // profiles (forced, missing, or hardware state changed). The APP path always
                    // leaves it false.
                    bResult = this.CreateCustomProfiles(customProfileSourceType, bForceCreateNewProfiles, out bCreateCustomProfilesFromSIO);

                    // Re-verify all fan control policies for highAmperageFanHeader
                    VerifySmartFanMultiCurveConfigs4HighAmperageFanHeader();
                    // The VRM MOS check runs only after a Super I/O rebuild and uses the
                    // controller's hardware group number to find the matching header.
                    if (bCreateCustomProfilesFromSIO)
                    {
                        // only verify data when current profile comes from SIO
                        VerifySmartFanMultiCurveConfigs4VrmMos(this.m_fanControlManager.HardwareInfo.GroupNumber);
                    }



                    // The existing list instance is reused. RetrieveSmartFanConfigs clears it and
                    // adds one config per channel from the store, so it ends with FanControlCount
                    // entries unless a store read throws.
                    if (m_smartFanConfigs == null)
                    {
                        m_smartFanConfigs = new List<SmartFanDataPointConfig>();
                    }
                    this.RetrieveSmartFanConfigs(ref m_smartFanConfigs);

                    // Subscribes only when configs were loaded. The handler re-reads stored
                    // profiles into the status manager whenever the store reports a change.
                    if (m_smartFanConfigs.Count > 0 && m_fanConfigProfileManager!=null)
                    {
                        m_fanConfigProfileManager.ProfilesChanged += this.FanConfigProfileManager_ProfilesChanged;
                    }

                    // The status manager is created once and reinitialised with the fresh config
                    // list on every Initialize call.
                    if (m_smartFanConfigStatusManager == null)
                    {
                        m_smartFanConfigStatusManager = new SmartFanConfigStatus3rdGenerationManagement();
                    }
                    m_smartFanConfigStatusManager.Initialize(m_smartFanConfigs);

                    // After a Super I/O rebuild the registers are left as they are. Otherwise
                    // every stored config is written to the controller, and auto fan stop is
                    // applied from its profile or created when none exists.
                    if (!bCreateCustomProfilesFromSIO)
                    {
                        this.SetupAllSmartFanConfigsToControlRegister(hardwareMonitoredDatas, this.m_smartFanConfigs, true, bWrite2NVRAM);

                        this.SetupAutoFanStopMode();
                    }

                    // On the first Initialize the calibration status is created and disabled.
                    // Setup writes registers only while calibration is not enabled.
                    if (m_fanControlCalibrationStatus == null)
                    {
                        m_fanControlCalibrationStatus = new SmartGuardianFanControlCalibrationStatus();
                        m_fanControlCalibrationStatus.Enable(false);
                    }

                    bResult = true;
                }
                catch
                {
                    // Any exception during initialization counts as failure.
                    bResult = false;
                }
                finally
                {
                    // Runs on every exit, including the early returns above, so IsSupported always
                    // matches the value this method returns.
                    this.IsSupported = bResult;
                }
            }

            return bResult;
        }
        /// <summary>
        /// Convenience overload that discards the list of differing configs and returns only the
        /// verdict.
        /// </summary>
        public bool IsProfileSameWithBios()
        {
            List<SmartFanDataPointConfig> differentConfigs = new List<SmartFanDataPointConfig>();

            bool result = this.IsProfileSameWithBios(ref differentConfigs);
            return result;
        }
        /// <summary>
        /// check whether current profile is the same with bios
        /// </summary>
        /// <param name="pDifferentConfigs"></param>
        /// <returns></returns>
        public bool IsProfileSameWithBios(ref List<SmartFanDataPointConfig> pDifferentConfigs)
        {
            // Starts as true ("same"). It stays true whenever no comparison can be made: null
            // list, object setup failure, no stored profile, changed hardware state, either side
            // empty, mismatched counts, or an exception. A channel-by-channel comparison happens
            // only when both sides have the same non-zero count.
            bool bResult = true;

            int totalIndex = 0, index = -1, biosModeIndx = -1;

            List<SmartFanDataPointConfig> smartFanConfigsFromApp = null;
            List<SmartFanDataPointConfig> smartFanConfigsFromSIO = null;

            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new object();
            }

            // A null list makes the method return true without touching the hardware or the store.
            if (pDifferentConfigs == null)
            {
                return bResult;
            }

            // checking     
            if (pDifferentConfigs.Count > 0)
            {
                pDifferentConfigs.Clear();
            }

            lock (this.m_smartFanLock)
            {
                try
                {
                    bResult = true;

                    if (!this.InitObjects())
                    {
                        return bResult;
                    }

					if (m_fanConfigProfileManager == null)
					{
						return bResult;
					}

                    if (!this.m_fanConfigProfileManager.IsExist())
                    {
                        return bResult;
                    }

                    // A changed hardware state counts as "same" here. In that state
                    // CreateCustomProfiles deletes and rebuilds the profiles on the next
                    // Initialize.
                    if (HardwareAid.IsDifferentState(SIVUnifiedText.Instance.RootFolder))
                    {
                        return bResult;
                    }

                    // The Super I/O side is generated fresh from the controller's current curves,
                    // and the app side is read from the profile store. Both are built per channel,
                    // so index i on both sides refers to the same fan.
                    smartFanConfigsFromSIO = new List<SmartFanDataPointConfig>();
                    this.RetrieveCustomProfilesFromSIO(ref smartFanConfigsFromSIO);
                    if (smartFanConfigsFromSIO.Count == 0)
                    {
                        return bResult;
                    }

                    smartFanConfigsFromApp = new List<SmartFanDataPointConfig>();
                    this.RetrieveSmartFanConfigs(ref smartFanConfigsFromApp);
                    if (smartFanConfigsFromApp.Count == 0)
                    {
                        return bResult;
                    }

                    if (smartFanConfigsFromSIO.Count != smartFanConfigsFromApp.Count)
                    {
                        return bResult;
                    }

                    // From here the result is decided only by whether any channel was added to
                    // pDifferentConfigs. Each channel adds at most one entry, the Super I/O
                    // config, because every check either ends in continue or falls through to a
                    // single Add.
                    bResult = false;
                    totalIndex = smartFanConfigsFromApp.Count;
                    #region single level checking

                    for (int i = 0; i < totalIndex; i++)
                    {
                        var biosConfig = smartFanConfigsFromSIO[i];
                        var curConfig = smartFanConfigsFromApp[i];

                        // Titles are compared case-insensitively in the invariant culture. A
                        // mismatch reports the channel and skips its remaining checks.
                        if (string.Compare(biosConfig.Title, curConfig.Title, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                        {
                            pDifferentConfigs.Add(biosConfig);
                            continue;
                        }

                        // A different temperature input source reports the channel without
                        // comparing curves.
                        if (biosConfig.TemperatureInputSelection != curConfig.TemperatureInputSelection)
                        {
                            pDifferentConfigs.Add(biosConfig);
                            continue;
                        }

                        // The mode comes from the stored config. Only the three listed modes are
                        // compared, and any other mode leaves the channel unreported.
                        FanConfigMode fanConfigMode = curConfig.Mode;
                        switch (fanConfigMode)
                        {
                            case FanConfigMode.SmartFanMode:
                            case FanConfigMode.RpmFixedMode:
                            case FanConfigMode.StairStepMode:
                                // biosModeIndx is the position of the mode's settings in the
                                // stored config, and index is the position in the Super I/O
                                // config. If either is negative, for example when the Super I/O
                                // config has no set for a stair-step mode, the channel is not
                                // reported.
                                biosModeIndx = curConfig.IndexOfModeSettings(curConfig.Mode);
                                index = biosConfig.IndexOfModeSettings(curConfig.Mode);
                                if ((index >= 0) && (biosModeIndx >= 0))
                                {
                                    if (!biosConfig.ModeSettings[index].Equals(curConfig.ModeSettings[biosModeIndx]))
                                    {
                                        pDifferentConfigs.Add(biosConfig);
                                    }
                                }
                                break;

                        }
                    }

                    // True only when no channel was added, for example when all titles, inputs and
                    // active-mode curves match.
                    bResult = (pDifferentConfigs.Count == 0);

                    #endregion
                }
                catch
                {
                    // An exception during the comparison counts as "same".
                    bResult = true;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Override used through the base type; it never writes NVRAM and never forces a profile
        /// rebuild.
        /// </summary>
        public override bool Initialize(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection hardwareMonitoredDatas)
        {
            return this.Initialize(hardwareMonitoredDatas, false, false);
        }
        /// <summary>
        /// Only clears the status manager's state. Stored profiles and controller registers are
        /// untouched.
        /// </summary>
        public override void Reset()
        {
            if (this.m_smartFanConfigStatusManager != null)
            {
                this.m_smartFanConfigStatusManager.Reset();
            }
        }
        public override bool IsAnySoftwareOperationMode()
        {
            bool bResult = false;

            // Returns false when initialization did not succeed or no configs are loaded.
            if (!IsSupported)
            {
                return bResult;
            }

            if (this.m_smartFanConfigs == null)
            {
                return bResult;
            }

            int iSize = this.m_smartFanConfigs.Count;
            return bResult;
        }
        /// <summary>
        /// Requires IsSupported and IsAnySoftwareOperationMode. Under the lock it rewrites
        /// controller registers from m_smartFanConfigs unless calibration is active. With the
        /// default argument, RPM-fixed channels are skipped.
        /// </summary>
        public override void Setup(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection hardwareMonitoredDatas)
        {
            if (!IsSupported)
            {
                return;
            }

            if (!this.IsAnySoftwareOperationMode())
            {
                return;
            }

            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new object();
            }

            lock (this.m_smartFanLock)
            {
                // A calibration status created here, rather than in Initialize, is not explicitly
                // disabled. Whatever IsEnable reports decides whether registers are written.
                if (m_fanControlCalibrationStatus == null)
                {
                    m_fanControlCalibrationStatus = new SmartGuardianFanControlCalibrationStatus();
                }                

                if (!m_fanControlCalibrationStatus.IsEnable())
                {
                    // Uses the variant that does not set temperature input selection; only curves
                    // and smart fan status are refreshed.
                    SetupSmartFanConfigsToControlRegister(hardwareMonitoredDatas, this.m_smartFanConfigs, true);
                }
            }
        }
        /// <summary>
        /// This manager reports that it does not support writing to NVRAM.
        /// </summary>
        public override bool IsWrite2NVRAMSupported()
        {
            return false;
        }
        /// <summary>
        /// get current fan control title list
        /// </summary>
        /// <param name="pCurrentFanControlTitleTable"></param>
        /// <returns></returns>
        public override bool GetTitle(ref List<string> pCurrentFanControlTitleTable)
        {
            // Appends one title per channel to the caller's list without clearing it first. True
            // means the list is non-empty afterwards, so entries that were already there also
            // count. A null list throws inside the try and yields false.
            bool bResult = false;
            int fanControlCount = 0;

            if (!this.IsSupported)
            {
                return bResult;
            }

            // FanControlCount is refreshed by InitObjects from the controller's hardware info, so
            // it is 0 until Initialize has run.
            fanControlCount = this.FanControlCount;
            if (fanControlCount == 0)
            {
                return bResult;
            }

            try
            {
                for (int i = 0; i < fanControlCount; i++)
                {
                    string tempDesc;
                    // Asks the controller for the fan sensor title of channel i; the list order
                    // follows channel order.
                    this.m_fanControlManager.GetSensorTitle(SensorTypes.Fan, i, out tempDesc);
                    pCurrentFanControlTitleTable.Add(tempDesc);
                }

                bResult = (pCurrentFanControlTitleTable.Count > 0);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public override void GetLog(out string pNewDebugText)
        {
            // Builds one CRLF-terminated line per channel, in the form
            // "Title::SlopeIndex::FanStartTemperatureLimitValues". The loop follows
            // m_smartFanConfigs.Count and reads the matching status record.
            int size = 0;

            pNewDebugText = string.Empty;
            size = this.m_smartFanConfigs.Count;

            for (int i = 0; i < size; i++)
            {
                SmartFanConfigStatus pStatus = null;

                this.m_smartFanConfigStatusManager.GetRecord(i, out pStatus);
                // Channels without a status record are left out of the text.
                if (pStatus != null)
                {
                    // The first channel's line replaces the empty string and later lines are
                    // appended. If channel 0 has no record, later lines append to the empty
                    // string, which gives the same result.
                    if (i == 0)
                    {
                        pNewDebugText = String.Format("{0}::{1}::{2}\r\n", pStatus.Title, pStatus.SlopeIndex, pStatus.FanStartTemperatureLimitValues);
                    }
                    else
                    {
                        pNewDebugText = pNewDebugText + String.Format("{0}::{1}::{2}\r\n", pStatus.Title, pStatus.SlopeIndex, pStatus.FanStartTemperatureLimitValues);
                    }
                }
            }
        }

        /// <summary>
        /// Dispose Destructure for managed, unmanaged codes
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Runs its cleanup once, guarded by IsDisposed. Managed cleanup happens only when
            // disposing: the controller is disposed and dropped, the store reference is dropped,
            // the config list is emptied but kept, and the auto fan stop manager is disposed.
            // IsDisposed is set even when disposing is false.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // dispose other objects
                    if (m_fanControlManager != null)
                    {
                        this.m_fanControlManager.Dispose();
                        this.m_fanControlManager = null;
                    }

                    if (m_fanConfigProfileManager != null)
                    {
                        this.m_fanConfigProfileManager = null;
                    }

                    if (m_smartFanConfigs != null)
                    {
                        this.m_smartFanConfigs.Clear();
                    }

                    if (this.m_autoFanStopManager != null)
                    {
                        this.m_autoFanStopManager.Dispose();
                    }
                }

                this.IsDisposed = true;
            }
        }

        #endregion

        #region private functions..

        /// <summary>
        /// Creates the controller once but refreshes FanControlCount on every call. The profile
        /// store is created only when the controller reports IsSupported and is sized by its fan
        /// control count. The return value reports whether the store exists, so a store created
        /// earlier still counts as success.
        /// </summary>
        private bool InitObjects()
        {
            bool bResult = false;

            try
            {
                if (this.m_fanControlManager == null)
                {
                    this.m_fanControlManager = new SmartGuardianFanControlCoordinateSystemModule();
                }

                this.FanControlCount = this.m_fanControlManager.HardwareInfo.FanControlCount;

                if (this.m_fanControlManager.IsSupported)
                {
                    if (this.m_fanConfigProfileManager == null)
                    {
                        var totalFanCount = this.m_fanControlManager.HardwareInfo.FanControlCount;
                        this.m_fanConfigProfileManager = new SmartFanDataPointConfigProfileManagement(totalFanCount);
                    }
                }

                bResult = (this.m_fanConfigProfileManager != null);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Runs when the profile store raises ProfilesChanged. It gives up quietly unless the
        /// controller, the store and a non-empty config list all exist.
        /// </summary>
        private void FanConfigProfileManager_ProfilesChanged(object sender, EventArgs e)
        {
            int iSize = 0;

            int slopeIndex = 0;

            if (this.m_fanControlManager == null)
            {
                return;
            }

            if (this.m_fanConfigProfileManager == null)
            {
                return;
            }

            if (this.m_smartFanConfigs == null || this.m_smartFanConfigs.Count == 0)
            {
                return;
            }

            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new object();
            }

            lock (this.m_smartFanLock)
            {
                try
                {
                    // The loop bound is the controller's fan count while the index goes into
                    // m_smartFanConfigs. If the list is shorter, the out-of-range exception is
                    // caught below and ends the loop.
                    iSize = this.m_fanControlManager.HardwareInfo.FanControlCount;
                    for (int i = 0; i < iSize; i++)
                    {
                        SmartFanDataPointConfig config = this.m_smartFanConfigs[i];

                        // Only non-null list entries are processed. For each one, channel i is
                        // re-read from the store into a new object and a clone of it is passed to
                        // the status manager's Save.
                        if (config != null)
                        {
                            SmartFanDataPointConfig smartFanConfig = new SmartFanDataPointConfig();
                            this.m_fanConfigProfileManager.Read(i, ref smartFanConfig);

                            config = smartFanConfig.Clone() as SmartFanDataPointConfig;

                            slopeIndex = this.m_smartFanConfigStatusManager.GetSlopeIndex(i);
                            slopeIndex = -1;
                            this.m_smartFanConfigStatusManager.Save(i, slopeIndex, config);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged as warnings and never reach the store's event raiser.
                    DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Warning);
                }
                finally
                {

                }
            }
        }
        /// <summary>
        /// Writes every config to the controller in list order, where list index i is channel i.
        /// The temperature input source is set for every channel. The active mode's data point set
        /// is written only for smart fan, RPM-fixed and stair-step modes. Only smart fan mode also
        /// records status, with a slope index of 0.
        /// </summary>
        private void SetupAllSmartFanConfigsToControlRegister(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection hardwareMonitoredDatas,
            List<SmartFanDataPointConfig> smartFanConfigs, bool bIgnoreFanStop = true, bool bWrite2NVRAM = false)
        {
            string noUse = String.Empty;
            int iConfigModeIndx = 0, noUseIndx = 0;
            int i;

            if (this.m_fanControlManager == null)
            {
                return;
            }

            // smartFanConfigs must not be null; Count is read without a null check and outside any
            // try block.
            if (smartFanConfigs.Count == 0)
            {
                return;
            }

            for (i = 0; i < smartFanConfigs.Count; i++)
            {
                // The input source is set before the mode switch, so even channels in an unlisted
                // mode get it.
                this.m_fanControlManager.SetTemperatureInputSelection(i, smartFanConfigs[i].TemperatureInputSelection);

                switch (smartFanConfigs[i].Mode)
                {
                    case Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.SmartFanMode:
                        {
                            // IndexOfModeSettings finds the settings for the config's current
                            // mode. A negative result skips the curve write but keeps the input
                            // source already set.
                            iConfigModeIndx = smartFanConfigs[i].IndexOfModeSettings(smartFanConfigs[i].Mode);
                            if (iConfigModeIndx >= 0)
                            {
                                this.m_fanControlManager.Set(i, smartFanConfigs[i].ModeSettings[iConfigModeIndx]);
								
								if (this.m_smartFanConfigStatusManager != null)
									this.m_smartFanConfigStatusManager.Save(i, noUseIndx, smartFanConfigs[i]);
                            }
                        }
                        break;

                    case Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.RpmFixedMode:
                    case Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.StairStepMode:
                        {
                            iConfigModeIndx = smartFanConfigs[i].IndexOfModeSettings(smartFanConfigs[i].Mode);
                            if (iConfigModeIndx >= 0)
                            {
                                this.m_fanControlManager.Set(i, smartFanConfigs[i].ModeSettings[iConfigModeIndx]);
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Same idea as SetupAllSmartFanConfigsToControlRegister but without setting the
        /// temperature input. RPM-fixed channels are skipped when bIgnoreRpmFixedMode is true,
        /// which is the default and the way Setup calls it.
        /// </summary>
        private void SetupSmartFanConfigsToControlRegister(Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection hardwareMonitoredDatas,
            List<SmartFanDataPointConfig> smartFanConfigs, bool bIgnoreRpmFixedMode = true)
        {
            string noUse = String.Empty;
            int iConfigModeIndx = 0, noUseIndx = 0;

            if (this.m_fanControlManager == null)
            {
                return;
            }

            if (smartFanConfigs.Count == 0)
            {
                return;
            }

            for (int i = 0; i < smartFanConfigs.Count; i++)
            {
                switch (smartFanConfigs[i].Mode)
                {
                    case FanConfigMode.RpmFixedMode:
                        {
                            if (bIgnoreRpmFixedMode)
                            {
                                // Inside the for loop this continue moves on to the next channel
                                // and skips the rest of the switch.
                                continue;
                            }
                            else
                            {
                                iConfigModeIndx = smartFanConfigs[i].IndexOfModeSettings(smartFanConfigs[i].Mode);
                                if (iConfigModeIndx >= 0)
                                {
                                    this.m_fanControlManager.Set(i, smartFanConfigs[i].ModeSettings[iConfigModeIndx]);
                                }
                            }
                        }
                        break;

                    case FanConfigMode.SmartFanMode:
                        {
                            iConfigModeIndx = smartFanConfigs[i].IndexOfModeSettings(smartFanConfigs[i].Mode);
                            if (iConfigModeIndx >= 0)
                            {
                                this.m_fanControlManager.Set(i, smartFanConfigs[i].ModeSettings[iConfigModeIndx]);

                                // Like the full setup, only smart fan mode refreshes the status
                                // record; stair-step and RPM-fixed writes leave status unchanged.
                                if (this.m_smartFanConfigStatusManager != null)
                                    this.m_smartFanConfigStatusManager.Save(i, noUseIndx, smartFanConfigs[i]);
                            }
                        }
                        break;

                    case FanConfigMode.StairStepMode:
                        {
                            iConfigModeIndx = smartFanConfigs[i].IndexOfModeSettings(smartFanConfigs[i].Mode);
                            if (iConfigModeIndx >= 0)
                            {
                                this.m_fanControlManager.Set(i, smartFanConfigs[i].ModeSettings[iConfigModeIndx]);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// For each source type there are three outcomes. A forced rebuild deletes all stored
        /// profiles, rebuilds them and overwrites the auto fan stop profile. A missing profile or a
        /// changed hardware state also deletes calibration data before rebuilding. Otherwise the
        /// profiles are kept and the auto fan stop profile is created only if absent. Both known
        /// sources return true whether or not the rebuild succeeded; an unknown source returns
        /// false.
        /// </summary>
        private bool CreateCustomProfiles(CreateCustomProfileSourceTypes customProfileSourceSelection, bool bForceCreateNewProfiles, out bool pbCreateCustomProfilesFromSIO)
        {
            bool bResult = false;

            pbCreateCustomProfilesFromSIO = false;
            switch (customProfileSourceSelection)
            {
                case CreateCustomProfileSourceTypes.SuperIO:
                    {
                        if (bForceCreateNewProfiles)
                        {
                            // The delete must come first so that the Write calls in
                            // CreateCustomProfilesFromSIO rebuild the store from scratch.
                            SmartFanDataPointConfigProfileManagement.DeleteAll();
                            CreateCustomProfilesFromSIO();
                            pbCreateCustomProfilesFromSIO = true;

                            this.CreateAutoFanStopModeProfile(true);
                        }
                        else if ((!this.m_fanConfigProfileManager.IsExist()) || (HardwareAid.IsDifferentState(SIVUnifiedText.Instance.RootFolder)))
                        {
                            // Calibration data is deleted only on this path, never on a forced
                            // rebuild.
                            Norrano.SIV.Profile.CoolingDevice.Fan.Depositary.FanCalibrateDataManagement.DeleteAll();
                            SmartFanDataPointConfigProfileManagement.DeleteAll();

                            CreateCustomProfilesFromSIO();
                            pbCreateCustomProfilesFromSIO = true;

                            this.CreateAutoFanStopModeProfile(true);
                        }
                        else
                        {
                            this.CreateAutoFanStopModeProfile(false);
                        }

                        bResult = true;
                    }
                    break;

                case CreateCustomProfileSourceTypes.APP:
                    {
                        if (bForceCreateNewProfiles)
                        {
                            SmartFanDataPointConfigProfileManagement.DeleteAll();
                            // The APP path builds profiles from preset curves, never sets the out
                            // flag, and so leaves Initialize to write registers itself.
                            CreateCustomProfilesByApp();

                            this.CreateAutoFanStopModeProfile(true);
                        }
                        else if ((!m_fanConfigProfileManager.IsExist()) || (HardwareAid.IsDifferentState(SIVUnifiedText.Instance.RootFolder)))
                        {
                            Norrano.SIV.Profile.CoolingDevice.Fan.Depositary.FanCalibrateDataManagement.DeleteAll();
                            SmartFanDataPointConfigProfileManagement.DeleteAll();

                            CreateCustomProfilesByApp();

                            this.CreateAutoFanStopModeProfile(true);
                        }
                        else
                        {
                            this.CreateAutoFanStopModeProfile(false);
                        }

                        bResult = true;
                    }
                    break;
            }

            return bResult;
        }
        /// <summary>
        /// Rebuilds the store from the controller's current curves. For each channel it asks
        /// FanConfigModeSelection for the mode by group number and channel, replaces the default
        /// SmartFanMode when the answer differs, and writes the config to the store. Returns
        /// whether the store exists afterwards.
        /// </summary>
        private bool CreateCustomProfilesFromSIO()
        {
            bool bResult = false;

            List<SmartFanDataPointConfig> pCurConfigs = null;

            ulong groupNumber = 0;
            FanConfigMode configMode = FanConfigMode.SmartFanMode;

            if (this.m_fanConfigProfileManager == null)
            {
                return bResult;
            }

            try
            {
                pCurConfigs = new List<SmartFanDataPointConfig>();
                this.RetrieveCustomProfilesFromSIO(ref pCurConfigs);
                // RetrieveCustomProfilesFromSIO yields nothing without a controller, so past this
                // check the controller is present and the group number read below is real.
                if (pCurConfigs.Count == 0)
                {
                    return bResult;
                }

                if (this.m_fanControlManager != null)
                {
                    groupNumber = this.m_fanControlManager.HardwareInfo.GroupNumber;
                }

                if (pCurConfigs.Count > 0)
                {
                    // get the fan control mode
                    int size = pCurConfigs.Count;
                    for (int i = 0; i < size; i++)
                    {
                        configMode = FanConfigMode.SmartFanMode;
                        // configMode is reset to SmartFanMode for each channel so that one
                        // channel's answer cannot carry over to the next.
                        FanConfigModeSelection.GetFanConfigMode(groupNumber, i, out configMode);
                        if (configMode != FanConfigMode.SmartFanMode)
                        {
                            pCurConfigs[i].Mode = configMode;
                        }
                        // change profile
                        this.m_fanConfigProfileManager.Write(i, pCurConfigs[i]);
                    }
                }
                bResult = this.m_fanConfigProfileManager.IsExist();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// Reads the Super I/O configs and fetches Performance-level CPU and system presets. Only
        /// configs that contain SmartFanMode settings are written to the store, at their own
        /// channel index.
        /// </summary>
        private bool CreateAndAdjustCustomProfilesFromSIO()
        {
            bool bResult = false;

            List<SmartFanDataPointConfig> addresses = null;
            SmartFanDataPointSet cpuPointSet = null;
            SmartFanDataPointSet sysPointSet = null;
            int modeSettingsIndx = 0;

            if (this.m_fanConfigProfileManager == null)
            {
                return bResult;
            }

            try
            {
                addresses = new List<SmartFanDataPointConfig>();
                this.RetrieveCustomProfilesFromSIO(ref addresses);

                if (addresses.Count == 0)
                {
                    return bResult;
                }

                SmartFanCoordinateSystemProfileModulator modulator = new SmartFanCoordinateSystemProfileModulator();

                modulator.GetProfile(SmartFanLevels.Performance, true, out cpuPointSet);
                modulator.GetProfile(SmartFanLevels.Performance, false, out sysPointSet);

                for (int i = 0; i < addresses.Count; i++)
                {
                    modeSettingsIndx = addresses[i].IndexOfModeSettings(FanConfigMode.SmartFanMode);
                    if (modeSettingsIndx != -1)
                    {
                        if (addresses[i].ModeSettings[modeSettingsIndx].DataPoints.Count == 0)
                        {
                            var tempModeSettings = addresses[i].ModeSettings[modeSettingsIndx];

                            if (addresses[i].Title.IndexOf("CPU", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                var clonedCpuDataPointSet = cpuPointSet.Clone() as SmartFanDataPointSet;
                            }
                            else
                            {
                                var clonedSysDataPointSet = sysPointSet.Clone() as SmartFanDataPointSet;
                            }
                        }

                        this.m_fanConfigProfileManager.Write(i, addresses[i]);
                    }
                }

                bResult = this.m_fanConfigProfileManager.IsExist();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// Generates each channel's profile from presets. The level comes from
        /// RetrieveSmartFanCustomLevel, CPU and system curves come from that level, a stair-step
        /// version is derived from each, and one RPM-fixed set is shared. Every channel gets PWM
        /// control, no fixed RPM, and its current temperature input and title. Returns whether the
        /// store exists afterwards.
        /// </summary>
        private bool CreateCustomProfilesByApp()
        {
            bool bResult = false;

            SmartFanDataPointSet cpuPointSet = null, clippedCpuPointSet = null;
            SmartFanDataPointSet sysPointSet = null, clippedSysPointSet = null;
            SmartFanDataPointSet manualPointSet = null;

            bool bFanRpmFixed = false;
            FanSpeedControlModes controlMode = FanSpeedControlModes.PWM;
            int temperatureInputIndex = 0;
            string title = String.Empty;
            bool bIsCPU = false;

            SmartFanLevels customFanLevelSelection = SmartFanLevels.Standard;

            if (this.m_fanControlManager == null)
            {
                return bResult;
            }

            if (this.m_fanConfigProfileManager == null)
            {
                return bResult;
            }

            try
            {
                // always create one copy for the new device

                this.RetrieveSmartFanCustomLevel(out customFanLevelSelection);

                SmartFanCoordinateSystemProfileModulator modulator = new SmartFanCoordinateSystemProfileModulator();

                modulator.GetProfile(customFanLevelSelection, true, out cpuPointSet);
                modulator.GetProfile(customFanLevelSelection, false, out sysPointSet);

                // The stair-step sets are derived from the level curves fetched above, so the
                // smart fan and stair-step modes of one channel follow the same level.
                modulator.GetStairStepModeProfile(cpuPointSet, out clippedCpuPointSet);
                modulator.GetStairStepModeProfile(sysPointSet, out clippedSysPointSet);

                modulator.GetRPMFixedModeProfile(out manualPointSet);

                for (int i = 0; i < m_fanControlManager.HardwareInfo.FanControlCount; i++)
                {
                    bFanRpmFixed = false;
                    controlMode = FanSpeedControlModes.PWM;
                    temperatureInputIndex = 0;
                    title = String.Empty;
                    m_fanControlManager.GetTemperatureInputSelection(i, out temperatureInputIndex);
                    m_fanControlManager.GetSensorTitle(SensorTypes.Fan, i, out title);

                    bIsCPU = false;
                    // IsNullOrWhiteSpace already covers the IsNullOrEmpty test, so empty or
                    // whitespace-only titles count as non-CPU. IndexOf without a comparison
                    // argument is case-sensitive and culture-sensitive. Example: "CPU_FAN" gives 0
                    // and CPU curves; "SYS CPU" gives 4 and "cpu fan" gives -1, so both get system
                    // curves.
                    if (!String.IsNullOrEmpty(title) && !String.IsNullOrWhiteSpace(title))
                    {
                        bIsCPU = (title.IndexOf("CPU") == 0);
                    }

                    // The order is smart fan curve, stair-step curve, then manual RPM set, for
                    // both CPU and system channels.
                    List<SmartFanDataPointSet> dataPointSets = new List<SmartFanDataPointSet>();
                    if (bIsCPU)
                    {
                        dataPointSets.Add(cpuPointSet);
                        dataPointSets.Add(clippedCpuPointSet);
                        dataPointSets.Add(manualPointSet);


                        m_fanConfigProfileManager.Create(i, bFanRpmFixed, title, controlMode, temperatureInputIndex, dataPointSets);
                    }
                    else
                    {
                        dataPointSets.Add(sysPointSet);
                        dataPointSets.Add(clippedSysPointSet);
                        dataPointSets.Add(manualPointSet);


                        m_fanConfigProfileManager.Create(i, bFanRpmFixed, title, controlMode, temperatureInputIndex, dataPointSets);
                    }
                }

                bResult = this.m_fanConfigProfileManager.IsExist();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Builds one config per channel from the controller's current state, without touching the
        /// store. The mode settings are the channel's current point set, its stair-step derivation
        /// when one is produced, and the shared RPM-fixed set. Each config is generated with
        /// SmartFanMode, PWM and no fixed RPM. Returns true if at least one config was added.
        /// </summary>
        private bool RetrieveCustomProfilesFromSIO(ref List<SmartFanDataPointConfig> pCurrentSmartFanMultiCurveConfig4BIOS)
        {
            bool bResult = false;

            SmartFanCoordinateSystemProfileModulator modulator = null;
            SmartFanDataPointSet normalManualPointSet = null;

            bool bRpmFixed = false;
            FanSpeedControlModes controlMode = FanSpeedControlModes.PWM;
            int temperatureInputIndex = 0;
            string title = string.Empty;
            FanConfigMode mode = FanConfigMode.SmartFanMode;
            List<SmartFanDataPointSet> modeSettingSet = null;
            SmartFanDataPointConfig dataPointConfig = null; //fan setting of each channel

            if (this.m_fanControlManager == null)
            {
                return bResult;
            }

            if (this.m_fanControlManager.HardwareInfo.FanControlCount == 0)
            {
                return bResult;
            }

            // The caller's list is cleared only after the controller checks pass. With no
            // controller or zero fans, previous contents remain and false is returned.
            if (pCurrentSmartFanMultiCurveConfig4BIOS.Count > 0)
            {
                pCurrentSmartFanMultiCurveConfig4BIOS.Clear();
            }

            try
            {
                modeSettingSet = new List<SmartFanDataPointSet>();

                modulator = new SmartFanCoordinateSystemProfileModulator();
                modulator.GetRPMFixedModeProfile(out normalManualPointSet);

                for (int i = 0; i < this.m_fanControlManager.HardwareInfo.FanControlCount; i++)
                {
                    SmartFanDataPointSet pointSet = new SmartFanDataPointSet();

                    bRpmFixed = false;
                    controlMode = FanSpeedControlModes.PWM;
                    temperatureInputIndex = 0;
                    title = String.Empty;

                    m_fanControlManager.GetTemperatureInputSelection(i, out temperatureInputIndex);
                    m_fanControlManager.GetSensorTitle(SensorTypes.Fan, i, out title);

                    // Each channel gets a fresh point set to read into, so one channel's curve
                    // does not leak into the next.
                    m_fanControlManager.Get(i, ref pointSet);

                    if (modeSettingSet.Count > 0)
                    {
                        // modeSettingSet is reused for every channel and emptied at the start of
                        // each pass.
                        modeSettingSet.Clear();
                    }
                    if (pointSet != null)
                    {
                        modeSettingSet.Add(pointSet);

                        SmartFanDataPointSet stairStepPointSet = null;
                        modulator.GetStairStepModeProfile(pointSet, out stairStepPointSet);

                        if (stairStepPointSet != null)
                        {
                            modeSettingSet.Add(stairStepPointSet);
                        }
                    }
                    if (normalManualPointSet != null)
                    {
                        modeSettingSet.Add(normalManualPointSet);
                    }

                    // allocate and assign data to each fan setting based on modeSettingSet
                    if (modeSettingSet.Count > 0)
                    {
                        mode = FanConfigMode.SmartFanMode;
                        // Generate receives the channel index and the assembled mode sets. A null
                        // result leaves that channel out, which shortens the list and shifts later
                        // channels to lower positions.
                        Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary.SmartFanDataPointConfigProfileManagement.Generate(i, bRpmFixed, title, controlMode, mode, temperatureInputIndex, modeSettingSet, out dataPointConfig);

                        if (dataPointConfig != null)
                        {
                            pCurrentSmartFanMultiCurveConfig4BIOS.Add(dataPointConfig);
                        }
                    }
                }

                bResult = (pCurrentSmartFanMultiCurveConfig4BIOS.Count > 0);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// Empties the caller's list, then reads one stored config per channel in channel order.
        /// The store is created here if missing. An exception is logged as an error and leaves the
        /// configs read before it. Callers learn the outcome only from the list's Count.
        /// </summary>
        private void RetrieveSmartFanConfigs(ref List<SmartFanDataPointConfig> pSmartFanConfigs)
        {
            int totalControlConfigCount = 0;
            if (pSmartFanConfigs == null)
            {
                return;
            }

            if (pSmartFanConfigs.Count > 0)
            {
                pSmartFanConfigs.Clear();
            }
            // Without a controller or with zero fans the list stays empty. Initialize then skips
            // the event subscription and writes no registers.
            if (m_fanControlManager == null || m_fanControlManager.HardwareInfo.FanControlCount == 0)
            {
                return;
            }

            totalControlConfigCount = m_fanControlManager.HardwareInfo.FanControlCount;

            if (this.m_fanConfigProfileManager == null)
            {
                this.m_fanConfigProfileManager = new SmartFanDataPointConfigProfileManagement(totalControlConfigCount);
            }

            try
            {
                for (int i = 0; i < totalControlConfigCount; i++)
                {
                    SmartFanDataPointConfig pFanConfig = new SmartFanDataPointConfig();
                    this.m_fanConfigProfileManager.Read(i, ref pFanConfig);
                    pSmartFanConfigs.Add(pFanConfig);
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex, System.Diagnostics.EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// Caches temperature sensor titles by input index in the inherited
        /// m_temperatureTitleTable. Example: the first call with index 2 creates the table, asks
        /// the controller and caches the title; a later call with 2 returns the cached title with
        /// no hardware access. Index 3 then adds a second entry.
        /// </summary>
        private void RetrieveTemperatureTitle(int temperatureInputIndex, out string pTitle)
        {
            string temperatureTitle = "CPU";
            pTitle = "CPU";

            if (this.m_temperatureTitleTable == null)
            {
                this.m_temperatureTitleTable = new Dictionary<int, string>();
                this.m_fanControlManager.GetSensorTitle(SensorTypes.Temperature, temperatureInputIndex, out temperatureTitle);
                this.m_temperatureTitleTable.Add(temperatureInputIndex, temperatureTitle);

                pTitle = temperatureTitle;
                return;
            }

            // On a hit, pTitle already holds the cached title, so the empty branch needs nothing
            // more.
            if (this.m_temperatureTitleTable.TryGetValue(temperatureInputIndex, out pTitle))
            {

            }
            else
            {
                this.m_fanControlManager.GetSensorTitle(SensorTypes.Temperature, temperatureInputIndex, out temperatureTitle);
                this.m_temperatureTitleTable.Add(temperatureInputIndex, temperatureTitle);

                pTitle = temperatureTitle;
            }

            return;
        }

        /// <summary>
        /// Creates the auto fan stop manager only once; later calls return true at once.
        /// </summary>
        private bool InitAutoFanStopManagementObject()
        {
            bool bResult = false;

            bResult = (this.m_autoFanStopManager != null);
            if (bResult)
            {
                return bResult;
            }

            try
            {
                this.m_autoFanStopManager = new ControlAutoFanStopManagement();
                bResult = true;
            }
            catch
            {
                bResult = true;
            }

            return bResult;
        }
        /// <summary>
        /// Returns false when the manager is missing or unsupported. Otherwise it returns what
        /// Create returns, with bOverwrite deciding whether an existing auto fan stop profile is
        /// replaced.
        /// </summary>
        private bool CreateAutoFanStopModeProfile(bool bOverwrite)
        {
            bool bResult = false;

            if (this.m_autoFanStopManager == null)
            {
                return bResult;
            }

            if (!this.m_autoFanStopManager.IsSupported)
            {
                return bResult;
            }

            bResult = this.m_autoFanStopManager.Create(bOverwrite);
            return bResult;
        }
        /// <summary>
        /// Applies the saved auto fan stop profile when one exists. Otherwise it only creates one
        /// without overwriting and does not call Setup afterwards.
        /// </summary>
        private bool SetupAutoFanStopMode()
        {
            bool bResult = false;

            if (this.m_autoFanStopManager == null)
            {
                return bResult;
            }

            if (!this.m_autoFanStopManager.IsSupported)
            {
                return bResult;
            }

            if (this.m_autoFanStopManager.Exist)
            {
                bResult = this.m_autoFanStopManager.Setup();
            }
            else
            {
                bResult = this.m_autoFanStopManager.Create(false);
            }

            return bResult;
        }

        /// <summary>
        /// verify smart fan multi curve configurations for high amperage fan header feature
        /// </summary>
        /// <returns></returns>
        private bool VerifySmartFanMultiCurveConfigs4HighAmperageFanHeader()
        {
            return true;
        }
        /// <summary>
        /// verify smart fan multi curve configurations for VrmMos fan header feature
        /// </summary>
        /// <returns></returns>
        private bool VerifySmartFanMultiCurveConfigs4VrmMos(ulong sourceGroupNumber)
        {
            // Does nothing unless a VRM MOS fan header exists for the given group. Otherwise it
            // reads the stored configs and the custom fan level, then writes a VRM MOS profile for
            // the first channel whose title the VRM manager recognises.
            bool noResult = true;

            List<SmartFanDataPointConfig> pSmartFanConfigs = null;
            SmartFanDataPointConfig pSmartFanConfig = null;
            ControlVrmMosFanHeader3rdGenerationManagement mosManager = null;
            SmartFanLevels interfaceLevel = default(SmartFanLevels);
            bool bSameWithVrmMos = false;

            mosManager = new ControlVrmMosFanHeader3rdGenerationManagement();
            if (!mosManager.IsExist(sourceGroupNumber))
            {
                noResult = true;
                return noResult;
            }

            // retrieve all currently fan strategies
            pSmartFanConfigs = new List<SmartFanDataPointConfig>();
            this.RetrieveSmartFanConfigs(ref pSmartFanConfigs);
            if (pSmartFanConfigs.Count == 0)
            {
                return noResult;
            }

            // The custom fan level is passed to WriteProfile, so the VRM MOS profile follows the
            // same level as the app presets.
            RetrieveSmartFanCustomLevel(out interfaceLevel);

            for (int i = 0; i < pSmartFanConfigs.Count; i++)
            {
                if (mosManager.IsFanControlTitle(sourceGroupNumber, pSmartFanConfigs[i].Title))
                {
                    pSmartFanConfig = pSmartFanConfigs[i];
                    if (pSmartFanConfig != null)
                    {
                        // The loop stops after the first matching channel, so only one channel is
                        // updated even if several titles match.
                        mosManager.WriteProfile(sourceGroupNumber, i, interfaceLevel, ref pSmartFanConfig, out bSameWithVrmMos);

                        break;
                    }
                }
            }

            noResult = true;
            return noResult;
        }        
        #endregion
    }
}
