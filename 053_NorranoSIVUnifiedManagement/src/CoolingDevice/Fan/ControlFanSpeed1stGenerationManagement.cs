/*
 * Drives first-generation smart fan control by keeping one SmartFanConfig per fan control and
 * writing each one's speed sections to the fan hardware through FanControlModule. Initialize
 * creates the hardware module and the profile store, and builds default profiles when none exist
 * or HardwareAid reports a different state. It then loads one config per fan control, with list
 * index i always paired with fan control i, subscribes to profile changes and does a first full
 * pass that writes every matching config to the registers. Setup is meant to be called afterward
 * with fresh sensor readings; it returns early until Initialize has set IsSupported. For
 * software-monitored fans it re-picks the slope section that matches the current temperature and
 * writes only when that section changes. Initialize, Setup and the ProfilesChanged handler all run
 * their shared-state work under m_smartFanLock, and the slope index saved in the status manager
 * links one Setup call to the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Norrano.Diagnostics;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.Depositary;
using Norrano.SIV.Profile.Preferences;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// ControlFanSpeed1stGenerationManagement
    /// </summary>
    public class ControlFanSpeed1stGenerationManagement : ControlFanSpeedManagementBase, IDisposable
    {

        #region " Field "

        /// <summary>
        /// Stores the config profile manager.
        /// </summary>
        private SmartFanConfigProfileManagement m_fanConfigProfileManager;

        /// <summary>
        /// Stores the fan control manager.
        /// </summary>
        private FanControlModule m_fanControlManager;

        /// <summary>
        /// Stores the smart fan configs.
        /// </summary>
        private List<SmartFanConfig> m_smartFanConfigs;

        /// <summary>
        /// Stores the fan config status
        /// </summary>
        private SmartFanConfigStatus1stGenerationManagement m_smartFanConfigStatusManager;

        #endregion

        #region " Constructor "

        /// <summary>
        /// "ControlFanSpeed1stGenerationManagement", the default constructor.
        /// </summary>
        public ControlFanSpeed1stGenerationManagement()
            : base()
        {
            // The constructor sets defaults only and touches no hardware. FanControlCount stays 0
            // and IsSupported stays false until Initialize runs, and the generation and
            // profile-source values are fixed for this class. In this class, FanControlCount is
            // later set by InitObjects, IsSupported by Initialize and IsDisposed by Dispose.
            FanControlCount = 0;
            IsSupported = false;
            SmartFanControlGeneration = FanControlGenerations.First;
            CustomProfileSource = CreateCustomProfileSourceTypes.SuperIO;
            IsDisposed = false;
        }

        #endregion

        #region " Method (Public) "

        /// <summary>
        /// Initialize smart fan control environment.
        /// </summary>
        /// <param name="hardwareMonitoredDatas"><see cref="Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection"/></param>
        /// <returns>If true then success, otherwise failure.</returns>
        /// <seealso cref="Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.ControlFanSpeed1stGenerationManagement.Setup"/>
        public override bool Initialize(HardwareMonitoredDataCollection hardwareMonitoredDatas)
        {
            Boolean bResult = false;
            String strErrorMsg = String.Empty;

            // The lock object is created on first use because Initialize, Setup and the
            // profile-change handler all need the same instance before they enter their guarded
            // sections.
            if (m_smartFanLock == null)
            {
                m_smartFanLock = new Object();
            }

            lock (m_smartFanLock)
            {
                try
                {
                    // InitObjects returns true only when a profile manager exists, which needs a
                    // fan module that reports IsSupported. An early return here or below exits
                    // before the IsSupported assignment at the end, so IsSupported keeps its
                    // previous value, which is false on a new instance.
                    bResult = InitObjects();
                    if (!bResult)
                        return bResult;

                    if (m_fanConfigProfileManager == null)
                        return bResult;

                    // The embedded-control switch module is enabled before any profile is read or
                    // any register is written in the steps that follow.
                    SmartFanEmbeddedControlSwitchModule securityModule = new SmartFanEmbeddedControlSwitchModule();
                    securityModule.Enable(true);

                    // Default profiles are rebuilt when no stored profile exists or when
                    // HardwareAid.IsDifferentState reports a change for the root folder. The
                    // result of CreateCustomProfiles is not checked, so loading goes on even when
                    // creation failed.
                    if (!m_fanConfigProfileManager.IsExist() || HardwareAid.IsDifferentState(SIVUnifiedText.Instance.RootFolder))
                    {
                        CreateCustomProfiles();
                    }

                    // The list object is created once and refilled in place.
                    // RetrieveSmartFanConfigs clears it and adds one config per fan control in
                    // index order, so later code can use the same index i for the list, the status
                    // manager and FanControlModule.
                    if (m_smartFanConfigs == null)
                        m_smartFanConfigs = new List<SmartFanConfig>();
                    RetrieveSmartFanConfigs(ref m_smartFanConfigs);
                    BackupIte87XXFanConfigs();

                    // The handler is attached only when at least one config was loaded, because
                    // the handler itself does nothing for an empty list. Each successful call of
                    // this branch adds one more subscription.
                    if (m_smartFanConfigs.Count > 0)
                    {
                        m_fanConfigProfileManager.ProfilesChanged += new EventHandler(this.FanConfigProfileManager_ProfilesChanged);
                    }

                    // The status manager is created once but re-initialized with the freshly
                    // loaded configs on every call. The full register pass that follows saves its
                    // chosen slope index per fan, and Setup later reads that index back to skip
                    // rewrites.
                    if (m_smartFanConfigStatusManager == null)
                    {
                        m_smartFanConfigStatusManager = new SmartFanConfigStatus1stGenerationManagement();
                    }
                    m_smartFanConfigStatusManager.Initialize(m_smartFanConfigs);

                    // Reset all smart fan configs.
                    SetupAllSmartFanConfigsToControlRegister(hardwareMonitoredDatas, ref m_smartFanConfigs, true);
                    // The calibration status is created here, and disabled, only when it does not
                    // exist yet. Setup writes registers only while it reports not enabled, so this
                    // keeps the first Setup calls active.
                    if (m_fanControlCalibrationStatus == null)
                    {
                        m_fanControlCalibrationStatus = new SmartGuardianFanControlCalibrationStatus();
                        m_fanControlCalibrationStatus.Enable(false);
                    }

                    // Reaching this line means every step, including the first full register pass,
                    // ran without throwing. Any exception, including one rethrown from the
                    // register passes, falls to the catch, which reports failure and clears
                    // IsSupported.
                    bResult = true;
                }
                catch
                {
                    bResult = false;
                }
                IsSupported = bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Reset smart fan config status object.
        /// </summary>
        public override void Reset()
        {
            // Only the per-fan status records are reset; the loaded configs and the hardware
            // registers stay as they are. After a reset, the next Setup pass compares against
            // whatever slope index the status manager now returns.
            if (m_smartFanConfigStatusManager != null)
                m_smartFanConfigStatusManager.Reset();
        }

        /// <summary>
        /// Checks any fan is set to software control mode.
        /// </summary>
        /// <returns></returns>
        public override bool IsAnySoftwareOperationMode()
        {

            // The result is false when Initialize has not succeeded or when no configs are loaded.
            // Otherwise it is true as soon as one config has SwHardwareMonitor set. With three
            // configs flagged false, true and false, the loop stops at the second and returns
            // true.
            Boolean bIsAnySoftwareOperationMode = false;

            if (!IsSupported)
                return bIsAnySoftwareOperationMode; // Not support.

            if (m_smartFanConfigs == null)
                return bIsAnySoftwareOperationMode; // not config.

            if (m_smartFanConfigs.Count == 0)
                return bIsAnySoftwareOperationMode; // not config.

            foreach (SmartFanConfig fanConfig in m_smartFanConfigs)
            {
                if (fanConfig.SwHardwareMonitor)
                {
                    bIsAnySoftwareOperationMode = true;
                    break;
                }
                else
                {
                    bIsAnySoftwareOperationMode = false;
                }
            }
            return bIsAnySoftwareOperationMode;
        }

        /// <summary>
        /// Sets up all smart fan configs to control register.
        /// </summary>
        /// <param name="hardwareMonitoredDatas"><see cref="Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection"/></param>
        /// <seealso cref="Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.ControlFanSpeed1stGenerationManagement.Initialize"/>
        public override void Setup(HardwareMonitoredDataCollection hardwareMonitoredDatas)
        {
            // Setup only re-evaluates software-monitored configs, so it returns at once unless
            // Initialize succeeded and at least one config has SwHardwareMonitor set.
            if (!IsSupported)
            {
                return;
            }
            if (!IsAnySoftwareOperationMode())
            {
                return;
            }

            if (m_smartFanLock == null)
            {
                m_smartFanLock = new Object();
            }

            lock (m_smartFanLock)
            {
                // A calibration status created on this path is not explicitly disabled, unlike the
                // one created in Initialize. Setup relies only on what IsEnable reports.
                if (m_fanControlCalibrationStatus == null)
                    m_fanControlCalibrationStatus = new SmartGuardianFanControlCalibrationStatus();

                // While calibration is enabled, no register is written. Passing true as
                // bIgnoreFanStop lets fans that report stopped be updated as well.
                if (!m_fanControlCalibrationStatus.IsEnable())
                {
                    // Reset all smart fan configs.
                    SetupSmartFanConfigsToControlRegister(hardwareMonitoredDatas, m_smartFanConfigs, true);
                }
            }
        }

        /// <summary>
        /// Used to check IT chipset supports Write2NVRAM.
        /// True: Support.
        /// False: Not support.
        /// </summary>
        /// <returns></returns>
        public override Boolean IsWrite2NVRAMSupported()
        {
            // This generation reports no Write2NVRAM support under any conditions.
            return false;
        }

        /// <summary>
        /// Retrieve fan title that be used to display on UI layer.
        /// </summary>
        /// <param name="pCurrentFanControlTitleTable"></param>
        /// <returns></returns>
        public override Boolean GetTitle(ref List<String> pCurrentFanControlTitleTable)
        {
            // Names are appended to the caller's list, and existing entries are kept. With N fan
            // controls, N names are added in index order. An exception part-way through leaves the
            // names added so far in the list and returns false.
            Boolean bIsSucceeded = false;

            Int32 nFanControlCount = 0;
            if (!IsSupported)
                return bIsSucceeded;
            if (m_fanControlManager == null)
                return bIsSucceeded;
            if (!m_fanControlManager.IsSupported)
                return bIsSucceeded;

            nFanControlCount = m_fanControlManager.FanControlCount;
            if (nFanControlCount == 0)
                return bIsSucceeded;

            try
            {
                for (int i = 0; i < nFanControlCount; i++)
                {
                    string titleOfFanControl;
                    m_fanControlManager.GetFanControlDisplayName(i, out titleOfFanControl);
                    pCurrentFanControlTitleTable.Add(titleOfFanControl);
                }
                bIsSucceeded = (pCurrentFanControlTitleTable.Count > 0);
            }
            catch
            {
                bIsSucceeded = false;
            }
            return bIsSucceeded;
        }

        /// <summary>
        /// Retrieve log format for debug mode use.
        /// </summary>
        /// <param name="pNewDebugText"></param>
        public override void GetLog(out string pNewDebugText)
        {
            // The text starts with a "Calibration = True" or "Calibration = False" line when a
            // calibration status exists. It then has one
            // "Title::SlopeIndex::FanStartTemperatureLimitValues" line per fan that has a status
            // record. Fans whose record is null are skipped. The result stays empty when
            // FanControlCount is 0 or no status manager exists.
            Int32 nFanControlCount = 0;
            pNewDebugText = String.Empty;

            nFanControlCount = FanControlCount;
            if (nFanControlCount == 0)
                return;

            if (m_smartFanConfigStatusManager == null)
                return;

            if (m_fanControlCalibrationStatus != null)
                pNewDebugText = String.Format("Calibration = {0}\r\n", m_fanControlCalibrationStatus.IsEnable().ToString());

            for (int i = 0; i < nFanControlCount; i++)
            {
                SmartFanConfigStatus pFanConfigStatus = null;

                m_smartFanConfigStatusManager.GetRecord(i, out pFanConfigStatus);

                if (pFanConfigStatus != null)
                    if (m_fanControlCalibrationStatus != null)
                    {
                        // With a calibration status present, every record line is appended after
                        // the calibration line.
                        pNewDebugText = pNewDebugText + String.Format("{0}::{1}::{2}\r\n", pFanConfigStatus.Title, pFanConfigStatus.SlopeIndex, pFanConfigStatus.FanStartTemperatureLimitValues);
                    }
                    else
                    {
                        // Without a calibration status, the text is still empty at index 0, so
                        // assigning or appending there gives the same result. Later fans append,
                        // so two fans give two lines.
                        if (i == 0)
                            pNewDebugText = String.Format("{0}::{1}::{2}\r\n", pFanConfigStatus.Title, pFanConfigStatus.SlopeIndex, pFanConfigStatus.FanStartTemperatureLimitValues);
                        else
                            pNewDebugText = pNewDebugText + String.Format("{0}::{1}::{2}\r\n", pFanConfigStatus.Title, pFanConfigStatus.SlopeIndex, pFanConfigStatus.FanStartTemperatureLimitValues);
                    }
            }
        }

        #endregion

        #region " Method (Protected) "

        /// <summary>
        /// Release resource.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only when disposing is true. The hardware module and
            // profile manager are disposed and set to null, and the config list is emptied but
            // kept. IsDisposed is set even when disposing is false, so a later Dispose(true) skips
            // the release block.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (m_fanControlManager != null)
                    {
                        m_fanControlManager.Dispose();
                        m_fanControlManager = null;
                    }

                    if (m_fanConfigProfileManager != null)
                    {
                        m_fanConfigProfileManager.Dispose();
                        m_fanConfigProfileManager = null;
                    }

                    if (m_smartFanConfigs != null)
                        m_smartFanConfigs.Clear();
                }
            }
            IsDisposed = true;
        }

        #endregion

        #region " Method (NonPublic) "

        /// <summary>
        /// Initialize all objects and check if device has any smart fan configured.
        /// </summary>
        /// <returns></returns>
        private Boolean InitObjects()
        {
            // An existing fan module is reused, and FanControlCount is copied from it on every
            // call. A profile manager sized to that count is created only when the module reports
            // IsSupported. The result is true when a profile manager exists, including one from an
            // earlier call, and false on any exception.
            Boolean bInitObjects = false;

            try
            {
                if (m_fanControlManager == null)
                    m_fanControlManager = new FanControlModule();
                FanControlCount = m_fanControlManager.FanControlCount;

                if (m_fanControlManager.IsSupported && m_fanConfigProfileManager == null)
                    m_fanConfigProfileManager = new SmartFanConfigProfileManagement(m_fanControlManager.FanControlCount);

                bInitObjects = m_fanConfigProfileManager != null;
            }
            catch
            {
                bInitObjects = false;
            }
            return bInitObjects;
        }

        /// <summary>
        /// Event handle for FanConfigManager.ProfilesChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FanConfigProfileManager_ProfilesChanged(object sender, EventArgs e)
        {
            // The handler reloads each fan's stored profile into a fresh SmartFanConfig and passes
            // it to CloneData.Copy together with the entry already in the list. The list entry is
            // then saved to the status manager. The list entries themselves are not replaced, and
            // no register is written here; registers change on the next Setup pass.
            Int32 nSection = 0;
            Int32 nFanCount = 0;

            if (m_fanControlManager == null)
                return;
            if (m_fanConfigProfileManager == null)
                return;
            if (m_smartFanConfigs == null || m_smartFanConfigs.Count == 0)
                return;

            if (m_smartFanLock == null)
            {
                m_smartFanLock = new Object();
            }

            lock (m_smartFanLock)
            {
                try
                {
                    // The loop runs to the hardware's FanControlCount and indexes the list
                    // directly. If the list is shorter, the index throws, the catch logs it as a
                    // warning, and the remaining fans are not refreshed.
                    nFanCount = m_fanControlManager.FanControlCount;
                    for (int i = 0; i < nFanCount; i++)
                    {
                        SmartFanConfig pSmartFanConfig = m_smartFanConfigs[i];

                        if (pSmartFanConfig != null)
                        {
                            SmartFanConfig pNewSmartFanConfig = new SmartFanConfig();
                            m_fanConfigProfileManager.Read(i, ref pNewSmartFanConfig);
                            CloneData.Copy(pSmartFanConfig, pNewSmartFanConfig);
                            // Save receives section -1 here, while the register-writing paths pass
                            // the slope index they chose from the temperature.
                            nSection = -1;
                            m_smartFanConfigStatusManager.Save(i, nSection, pSmartFanConfig);
                        }
                    }
                }
                catch (Exception err)
                {
                    DebugConsole.WriteLine(err, EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// Sets up all smart fan configs to control register.
        /// </summary>
        /// <param name="hardwareMonitoredDatas"><see cref="Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection"/></param>
        /// <param name="smartFanConfigs"><see cref="System.Collections.Generic.List`1"/> of <see cref="Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanConfig"/></param>
        /// <param name="bIgnoreFanStop"></param>
        private void SetupAllSmartFanConfigsToControlRegister(HardwareMonitoredDataCollection hardwareMonitoredDatas, ref List<SmartFanConfig> smartFanConfigs, Boolean bIgnoreFanStop)
        {
            // The passes run one temperature input at a time in this order: CPUOpt, CPU,
            // Enviroment, SYSTEM, CPUPump, ThermalCruise0, ThermalCruise1. An input runs only when
            // some reading carries its title, so configs tied to an input with no reading are not
            // written. Exceptions are rethrown to Initialize.
            if (smartFanConfigs.Count == 0)
                return;
            if (hardwareMonitoredDatas.Count == 0)
                return;

            try
            {
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.CPUOpt, hardwareMonitoredDatas))
                    SetupAllSmartFanConfigsToControlRegister(FanTemperatureInput.CPUOpt, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.CPU, hardwareMonitoredDatas))
                    SetupAllSmartFanConfigsToControlRegister(FanTemperatureInput.CPU, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.Enviroment, hardwareMonitoredDatas))
                    SetupAllSmartFanConfigsToControlRegister(FanTemperatureInput.Enviroment, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.SYSTEM, hardwareMonitoredDatas))
                    SetupAllSmartFanConfigsToControlRegister(FanTemperatureInput.SYSTEM, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.CPUPump, hardwareMonitoredDatas))
                    SetupAllSmartFanConfigsToControlRegister(FanTemperatureInput.CPUPump, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.ThermalCruise0, hardwareMonitoredDatas))
                    SetupAllSmartFanConfigsToControlRegister(FanTemperatureInput.ThermalCruise0, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.ThermalCruise1, hardwareMonitoredDatas))
                    SetupAllSmartFanConfigsToControlRegister(FanTemperatureInput.ThermalCruise1, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets up all smart fan configs to control register.
        /// </summary>
        /// <param name="temperatureSelection"><see cref="Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanTemperatureInput"/></param>
        /// <param name="smartFanConfigs"><see cref="System.Collections.Generic.List`1"/> of <see cref="Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanConfig"/></param>
        /// <param name="hardwareMonitoredDatas"><see cref="Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection"/></param>
        /// <param name="bIgnoreFanStop"></param>
        /// <exception cref="System.Exception"></exception>
        private void SetupAllSmartFanConfigsToControlRegister(FanTemperatureInput temperatureSelection, ref List<SmartFanConfig> smartFanConfigs, ref HardwareMonitoredDataCollection hardwareMonitoredDatas, Boolean bIgnoreFanStop)
        {
            // Each config whose TemperatureInput matches the pass and that has smart sections is
            // handled in turn. Its control mode is synced first. Then either its fixed-mode value
            // is written, or one smart section is written based on the current temperature. Fixed
            // mode is handled even for stopped fans, while the smart path needs bIgnoreFanStop or
            // a running fan.
            Int32 nIndex = 0;
            String strTitleOfFanTemperatureInput = String.Empty;
            Boolean bFound = false;
            Int32 nSection = 0;
            SmartGuardianFanConfig fixedModeConfig = null;
            SmartGuardianFanConfig fixedModeConfig4Check = null;
            SmartGuardianFanConfigCollection smartModeConfigCollection = null;
            Boolean bIsCPUOPTAlwaysFullSpeed = false;

            if (temperatureSelection == FanTemperatureInput.Unknown)
                return;
            if (smartFanConfigs.Count == 0)
                return;
            if (hardwareMonitoredDatas.Count == 0)
                return;

            try
            {
                // The AppClientRequest is created lazily, so this pass also works when
                // CreateCustomProfiles did not run during Initialize.
                if (m_appClientRequestManager == null)
                {
                    m_appClientRequestManager = new AppClientRequest();
                }

                bIsCPUOPTAlwaysFullSpeed = m_appClientRequestManager.IsEnable4CPUOPTFanAlwaysFullSpeed();

                // The title of the temperature input is the key used later to find the matching
                // temperature reading.
                strTitleOfFanTemperatureInput = FanTemperatureInputConvertor.ToTitle(temperatureSelection);

                for (int i = 0; i < smartFanConfigs.Count; i++)
                {
                    bFound = false;

                    SmartFanConfig fanConfig = smartFanConfigs[i];

                    // Set new configuration to register.
                    if (fanConfig != null)
                    {
                        // Skipping configs tied to other inputs means each config is written only
                        // once, in the pass for its own input, even though all seven passes walk
                        // the whole list.
                        if (fanConfig.TemperatureInput != temperatureSelection)
                            continue;
                        if (fanConfig.SmartModeConfig.Count == 0)
                            continue;

                        // Force control mode to writeable if that original one is read only.
                        if (m_fanControlManager.IsFanSpeedControlModeChangeable(i))
                        {
                            // The hardware mode is read and overwritten only when it differs from
                            // the config, and only on fan controls that report their mode as
                            // changeable. Other fans keep their hardware mode.
                            FanSpeedControlModes fanCtrlMode = FanSpeedControlModes.Auto;
                            m_fanControlManager.GetFanSpeedControlMode(i, out fanCtrlMode);
                            if (fanConfig.ControlMode != fanCtrlMode)
                                m_fanControlManager.SetFanSpeedControlMode(i, fanConfig.ControlMode);
                        }

                        // Forces set fan speed to max.
                        if (fanConfig.Mode == FanConfigMode.RpmFixedMode)
                        {
                            // The fixed value currently in the hardware is read back and compared
                            // with the config. It is written only when the two differ, with
                            // extended temperature turned off first, and the status is then
                            // recorded as section 0. An equal value causes no write and no status
                            // save.
                            fixedModeConfig = fanConfig.FixedModeConfig;
                            fixedModeConfig4Check = new SmartGuardianFanConfig();
                            m_fanControlManager.GetProtectValue(i, ref fixedModeConfig4Check);

                            if (!CompareData.CompareDataConfig(fixedModeConfig, fixedModeConfig4Check))
                            {
                                if (m_fanControlManager.UsingExtendedTemperature)
                                    m_fanControlManager.UsingExtendedTemperature = false;
                                m_fanControlManager.SetProtectValue(i, ref fixedModeConfig);
                                m_smartFanConfigStatusManager.Save(i, 0, fanConfig);
                            }
                        }
                        else if ((bIgnoreFanStop) || !m_fanControlManager.IsFanStop(i))
                        {
                            // This smart path is taken for non-fixed configs when bIgnoreFanStop
                            // is true or the fan is not reported as stopped. Initialize always
                            // passes true.
                            smartModeConfigCollection = fanConfig.SmartModeConfig;

                            nIndex = 0;
                            // The lookup needs a Temperature-type reading with the input's title.
                            // When it returns -1 the fan is skipped and nothing is written for it.
                            // This is narrower than CheckExist4FanTemperatureInput, which matches
                            // the title on any sensor type.
                            nIndex = FindData.IndexOf(SensorTypes.Temperature, strTitleOfFanTemperatureInput, ref hardwareMonitoredDatas);
                            if (nIndex != -1)
                            {
                                HardwareMonitoredData temperatureData = hardwareMonitoredDatas[nIndex];

                                // For a hardware-monitored config, section 0 is passed with the
                                // whole collection and the status is recorded at 0, without
                                // looking at the temperature.
                                if (!fanConfig.SwHardwareMonitor)
                                {
                                    nSection = 0;
                                    m_fanControlManager.SetProtectValue(i, nSection, ref smartModeConfigCollection);
                                    m_smartFanConfigStatusManager.Save(i, nSection, fanConfig);
                                }
                                else
                                {
                                    bFound = false;

                                    nSection = 0;
                                    // The scan starts at the highest section and stops at the
                                    // first one whose fan-start limit is strictly below the
                                    // current temperature. With start limits 40, 55 and 70 and a
                                    // reading of 60, section 2 fails and section 1 is chosen. A
                                    // reading of exactly 40 matches none of them and falls through
                                    // to the special case.
                                    nSection = fanConfig.SmartModeConfig.Count - 1;

                                    while (nSection >= 0)
                                    {
                                        if (temperatureData.Value > fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanStart)
                                        {
                                            // Extended temperature is switched on just before a
                                            // software-chosen section is written. The finally
                                            // block switches it back off after the pass.
                                            if (!m_fanControlManager.UsingExtendedTemperature)
                                                m_fanControlManager.UsingExtendedTemperature = true;
                                            m_fanControlManager.SetProtectValue(i, nSection, ref smartModeConfigCollection);
                                            Console.WriteLine("FanCtrlIndex = {0}, slope = {1} (temp {2} > {3})", i, nSection, temperatureData.Value, fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanStart);
                                            m_smartFanConfigStatusManager.Save(i, nSection, fanConfig);
                                            bFound = true;
                                            break;
                                        }
                                        nSection--;
                                    }

                                    // Special : 1st.
                                    if (!bFound)
                                    {
                                        // This fallback runs when no section's start limit is
                                        // below the temperature. Section 0 is written only when
                                        // the reading lies between its fan-off and fan-start
                                        // limits, both inclusive. With off 30 and start 40, a
                                        // reading of 35 writes section 0, while a reading of 25
                                        // writes nothing and saves no status.
                                        nSection = 0;
                                        if ((temperatureData.Value >= fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanOff) && (temperatureData.Value <= fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanStart))
                                        {
                                            if (!m_fanControlManager.UsingExtendedTemperature)
                                                m_fanControlManager.UsingExtendedTemperature = true;
                                            m_fanControlManager.SetProtectValue(i, 0, ref smartModeConfigCollection);
                                            Console.WriteLine("FanCtrlIndex = {0}, slope = {1} (temp {2} > {3})", i, nSection, temperatureData.Value, fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanStart);
                                            m_smartFanConfigStatusManager.Save(i, nSection, fanConfig);
                                            bFound = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The flag is cleared when each pass ends, whether it finished or threw, so the
                // next pass and other callers start with extended temperature off.
                if (m_fanControlManager.UsingExtendedTemperature)
                    m_fanControlManager.UsingExtendedTemperature = false;
            }
        }

        /// <summary>
        /// Sets up smart fan configs to control register.
        /// </summary>
        /// <param name="hardwareMonitoredDatas"><see cref="Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection"/></param>
        /// <param name="smartFanConfigs"><see cref="System.Collections.Generic.List`1"/> of <see cref="Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanConfig"/></param>
        /// <param name="bIgnoreFanStop"></param>
        private void SetupSmartFanConfigsToControlRegister(HardwareMonitoredDataCollection hardwareMonitoredDatas, List<SmartFanConfig> smartFanConfigs, Boolean bIgnoreFanStop)
        {
            // The dispatch is the same as in the full pass, but in a different input order:
            // SYSTEM, Enviroment, CPU, CPUOpt, CPUPump, ThermalCruise0, ThermalCruise1. Only
            // inputs that have a reading with a matching title are processed.
            if (smartFanConfigs.Count == 0)
                return;
            if (hardwareMonitoredDatas.Count == 0)
                return;

            try
            {
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.SYSTEM, hardwareMonitoredDatas))
                    SetupSmartFanConfigsToControlRegister(FanTemperatureInput.SYSTEM, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.Enviroment, hardwareMonitoredDatas))
                    SetupSmartFanConfigsToControlRegister(FanTemperatureInput.Enviroment, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.CPU, hardwareMonitoredDatas))
                    SetupSmartFanConfigsToControlRegister(FanTemperatureInput.CPU, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.CPUOpt, hardwareMonitoredDatas))
                    SetupSmartFanConfigsToControlRegister(FanTemperatureInput.CPUOpt, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.CPUPump, hardwareMonitoredDatas))
                    SetupSmartFanConfigsToControlRegister(FanTemperatureInput.CPUPump, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.ThermalCruise0, hardwareMonitoredDatas))
                    SetupSmartFanConfigsToControlRegister(FanTemperatureInput.ThermalCruise0, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
                if (CheckExist4FanTemperatureInput(FanTemperatureInput.ThermalCruise1, hardwareMonitoredDatas))
                    SetupSmartFanConfigsToControlRegister(FanTemperatureInput.ThermalCruise1, ref smartFanConfigs, ref hardwareMonitoredDatas, bIgnoreFanStop);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets up smart fan configs to control register.
        /// </summary>
        /// <param name="temperatureSelection"><see cref="Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanTemperatureInput"/></param>
        /// <param name="smartFanConfigs"><see cref="System.Collections.Generic.List`1"/> of <see cref="Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanConfig"/></param>
        /// <param name="hardwareMonitoredDatas"><see cref="Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitoredDataCollection"/></param>
        /// <param name="bIgnoreFanStop"></param>
        private void SetupSmartFanConfigsToControlRegister(FanTemperatureInput temperatureSelection, ref List<SmartFanConfig> smartFanConfigs, ref HardwareMonitoredDataCollection hardwareMonitoredDatas, Boolean bIgnoreFanStop)
        {
            // Only software-monitored, non-fixed configs with smart sections are handled. Unlike
            // the full pass, this pass never changes the control mode. It also writes nothing when
            // the hardware already holds the configured sections or when the temperature still
            // maps to the slope index last saved for that fan.
            Int32 nIndex = 0;
            Int32 nCurrentIndex = 0;
            String strTitleOfFanTemperatureInput = String.Empty;
            Boolean bFound = false;
            Int32 nSection = 0;
            Boolean bIsCPUOPTAlwaysFullSpeed = false;

            if (temperatureSelection == FanTemperatureInput.Unknown)
                return;
            if (smartFanConfigs.Count == 0)
                return;
            if (hardwareMonitoredDatas.Count == 0)
                return;

            try
            {
                if (m_appClientRequestManager == null)
                {
                    m_appClientRequestManager = new AppClientRequest();
                }

                bIsCPUOPTAlwaysFullSpeed = m_appClientRequestManager.IsEnable4CPUOPTFanAlwaysFullSpeed();

                strTitleOfFanTemperatureInput = FanTemperatureInputConvertor.ToTitle(temperatureSelection);

                for (int i = 0; i < smartFanConfigs.Count; i++)
                {
                    SmartFanConfig fanConfig = smartFanConfigs[i];

                    // Set new configuration to register.
                    if (fanConfig != null)
                    {
                        if (fanConfig.TemperatureInput != temperatureSelection)
                            continue;
                        if (fanConfig.SmartModeConfig.Count == 0)
                            continue;
                        if (!fanConfig.SwHardwareMonitor)
                            continue;
                        if (fanConfig.Mode == FanConfigMode.RpmFixedMode)
                            continue;

                        // The title match ignores case and uses the invariant culture. When the
                        // full-speed flag is on, a fan named CPU OPT is left at the values written
                        // during Initialize.
                        if ((bIsCPUOPTAlwaysFullSpeed) && 
                            (String.Compare(fanConfig.Title, "CPU OPT", true, CultureInfo.InvariantCulture) == 0))
                            continue;

                        if ((bIgnoreFanStop) || !m_fanControlManager.IsFanStop(i))
                        {
                            SmartGuardianFanConfigCollection smartModeConfigCollection = fanConfig.SmartModeConfig;
                            SmartGuardianFanConfigCollection originalCollection = new SmartGuardianFanConfigCollection();
                            // The sections currently in the hardware are read back. If they equal
                            // the configured collection, the fan is skipped entirely and no
                            // temperature lookup happens.
                            m_fanControlManager.GetProtectValue(i, ref originalCollection);

                            if (!CompareData.CompareDataConfig(smartModeConfigCollection, originalCollection))
                            {
                                if (m_smartFanConfigStatusManager != null)
                                {
                                    // The slope index last saved for this fan, during Initialize
                                    // or an earlier Setup, is the baseline for deciding whether a
                                    // write is needed.
                                    nCurrentIndex = m_smartFanConfigStatusManager.GetSlopeIndex(i);
                                }

                                nIndex = 0;
                                nIndex = FindData.IndexOf(SensorTypes.Temperature, strTitleOfFanTemperatureInput, ref hardwareMonitoredDatas);
                                if (nIndex != -1)
                                {
                                    HardwareMonitoredData temperatureData = hardwareMonitoredDatas[nIndex];

                                    bFound = false;

                                    nSection = 0;
                                    nSection = fanConfig.SmartModeConfig.Count - 1;

                                    while (nSection >= 0)
                                    {
                                        bFound = false;

                                        if (temperatureData.Value > fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanStart)
                                        {
                                            // When the chosen section equals the saved index, no
                                            // write happens. bFound stays false, so the fallback
                                            // below is still checked, and it writes only if the
                                            // reading also lies in section 0's off-to-start range.
                                            // With saved index 1, start limits 40, 55 and 70 and a
                                            // reading of 60 nothing is written, while a reading of
                                            // 72 writes and saves section 2.
                                            if (nSection == nCurrentIndex) // PWM is the same, so no need change register.
                                                break;

                                            if (!m_fanControlManager.UsingExtendedTemperature)
                                                m_fanControlManager.UsingExtendedTemperature = true;

                                            m_fanControlManager.SetProtectValue(i, nSection, ref smartModeConfigCollection);
                                            Console.WriteLine("FanCtrlIndex = {0}, slope = {1} (temp {2} > {3})", i, nSection, temperatureData.Value, fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanStart);
                                            if (m_smartFanConfigStatusManager != null)
                                            {
                                                m_smartFanConfigStatusManager.Save(i, nSection, fanConfig);
                                            }
                                            bFound = true;
                                            break;
                                        }
                                        nSection--;
                                    }

                                    // Special : 1st.
                                    if (!bFound)
                                    {
                                        nSection = 0;
                                        // As in the full pass, section 0 is written only when the
                                        // reading is between its fan-off and fan-start limits,
                                        // both inclusive. A reading below fan-off leaves the
                                        // hardware and the saved index unchanged.
                                        if ((temperatureData.Value >= fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanOff) && (temperatureData.Value <= fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanStart))
                                        {
                                            if (!m_fanControlManager.UsingExtendedTemperature)
                                                m_fanControlManager.UsingExtendedTemperature = true;

                                            m_fanControlManager.SetProtectValue(i, 0, ref smartModeConfigCollection);
                                            Console.WriteLine("FanCtrlIndex = {0}, slope = {1} (temp {2} > {3})", i, nSection, temperatureData.Value, fanConfig.SmartModeConfig[nSection].TemperatureLimitValueOfFanStart);
                                            if (m_smartFanConfigStatusManager != null)
                                            {
                                                m_smartFanConfigStatusManager.Save(i, nSection, fanConfig);
                                            }
                                            bFound = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The flag is cleared at the end of each pass, even after an exception, so no pass
                // leaves extended temperature switched on.
                if (m_fanControlManager.UsingExtendedTemperature)
                    m_fanControlManager.UsingExtendedTemperature = false;
            }
        }

        /// <summary>
        /// Checks if the temperature is available in target collection.
        /// </summary>
        /// <param name="targetFanTemperatureInput"><see cref="Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanTemperatureInput"/></param>
        /// <param name="targetHardwareMonitoredDatas"><see cref="Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes"/></param>
        /// <returns>If true then exists, otherwise not exists.</returns>
        private bool CheckExist4FanTemperatureInput(FanTemperatureInput targetFanTemperatureInput, HardwareMonitoredDataCollection targetHardwareMonitoredDatas)
        {
            // The input counts as present when any reading's title matches the input's title,
            // ignoring case with the invariant culture, whatever the sensor type. Readings with
            // blank titles are ignored. The result is false for Unknown, a null or empty
            // collection, or an input whose title is blank.
            Boolean bExists = false;

            String titleOfFanTemperatureInput = String.Empty;

            if (targetFanTemperatureInput == FanTemperatureInput.Unknown)
                return bExists;
            if (targetHardwareMonitoredDatas == null)
                return bExists;
            if (targetHardwareMonitoredDatas.Count == 0)
                return bExists;

            titleOfFanTemperatureInput = FanTemperatureInputConvertor.ToTitle(targetFanTemperatureInput);
            if (String.IsNullOrEmpty(titleOfFanTemperatureInput) || String.IsNullOrWhiteSpace(titleOfFanTemperatureInput))
                return bExists;

            foreach (HardwareMonitoredData data in targetHardwareMonitoredDatas)
            {
                if (!String.IsNullOrEmpty(data.Title) && !String.IsNullOrWhiteSpace(data.Title))
                    if (String.Compare(data.Title, titleOfFanTemperatureInput, true, CultureInfo.InvariantCulture) == 0)
                    {
                        bExists = true;
                        break;
                    }
            }

            return bExists;
        }

        /// <summary>
        /// Creates custom profiles.
        /// </summary>
        /// <returns></returns>
        private bool CreateCustomProfiles()
        {
            Boolean bExecutionResult = false;
            if (m_appClientRequestManager == null)
            {
                m_appClientRequestManager = new AppClientRequest();
            }

            // The full-speed flag is read from a new AppClientRequest, which stays in the field
            // for the later register passes. The flag decides whether the CPU OPT fan gets its own
            // profile.
            m_appClientRequestManager = new AppClientRequest();
            if (!m_appClientRequestManager.IsEnable4CPUOPTFanAlwaysFullSpeed())
            {
                bExecutionResult = CreateCustomProfiles4Default();
            }
            else
            {
                bExecutionResult = CreateCustomProfiles4DefaultAndOptFullSpeed();
            }

            return bExecutionResult;
        }

        /// <summary>
        /// Creates custom profiles.
        /// </summary>
        /// <returns></returns>
        private bool CreateCustomProfiles4Default()
        {
            // One speed curve is built from the custom level and shared by all fans. Each fan's
            // profile also takes the hardware's current software-monitor need, control mode,
            // temperature input and display name. The result reports whether the profile store
            // exists afterward, and any exception returns false.
            Boolean bExecutionResult = false;

            SmartGuardianFanConfigCollection smartFanConfig = null;

            Boolean bRequireSoftwareMonitor = false;
            FanSpeedControlModes controlMode = FanSpeedControlModes.Auto;
            FanTemperatureInput fanTemperatureInput = FanTemperatureInput.Unknown;
            String titleOfFanControl = String.Empty;

            SmartFanLevels smartFanLevel = SmartFanLevels.Standard;

            if (m_fanControlManager == null)
                return bExecutionResult;

            if (m_fanConfigProfileManager == null)
                return bExecutionResult;

            try
            {
                RetrieveSmartFanCustomLevel(out smartFanLevel);
                SmartFanConfigProfileModulator profileModulator = new SmartFanConfigProfileModulator();
                smartFanConfig = new SmartGuardianFanConfigCollection();
                profileModulator.GetProfile(smartFanLevel, ref smartFanConfig);

                // The loop follows the hardware's FanControlCount, so the profile index i matches
                // the index RetrieveSmartFanConfigs later reads back.
                for (int i = 0; i < m_fanControlManager.FanControlCount; i++)
                {
                    bRequireSoftwareMonitor = false;
                    bRequireSoftwareMonitor = m_fanControlManager.IsRequireSoftwareMonitor(i);
                    m_fanControlManager.GetFanSpeedControlMode(i, out controlMode);
                    m_fanControlManager.GetTemperatureInputSelection(i , ref fanTemperatureInput);
                    m_fanControlManager.GetFanControlDisplayName(i, out titleOfFanControl);

                    m_fanConfigProfileManager.CreateNew(i, bRequireSoftwareMonitor, titleOfFanControl, controlMode, fanTemperatureInput, ref smartFanConfig);
                }

                bExecutionResult = m_fanConfigProfileManager.IsExist();
            }
            catch
            {
                bExecutionResult = false;
            }
            return bExecutionResult;
        }

        /// <summary>
        /// Creates custom profiles.
        /// </summary>
        /// <returns></returns>
        private bool CreateCustomProfiles4DefaultAndOptFullSpeed()
        {
            // This works like the default builder, except that a fan whose display name is CPU
            // OPT, ignoring case, gets the Extreme-level curve, while every other fan gets the
            // custom-level curve.
            Boolean bExecutionResult = false;

            SmartGuardianFanConfigCollection smartFanConfig = null;
            SmartGuardianFanConfigCollection smartFanConfig4CPUOPTFullSpeed = null;

            Boolean bRequireSoftwareMonitor = false;
            FanSpeedControlModes controlMode = FanSpeedControlModes.Auto;
            FanTemperatureInput fanTemperatureInput = FanTemperatureInput.Unknown;
            String titleOfFanControl = String.Empty;

            SmartFanLevels smartFanLevel = SmartFanLevels.Standard;

            if (m_fanControlManager == null)
                return bExecutionResult;

            if (m_fanConfigProfileManager == null)
                return bExecutionResult;

            try
            {
                RetrieveSmartFanCustomLevel(out smartFanLevel);
                SmartFanConfigProfileModulator profileModulator = new SmartFanConfigProfileModulator();
                smartFanConfig = new SmartGuardianFanConfigCollection();
                profileModulator.GetProfile(smartFanLevel, ref smartFanConfig);

                smartFanConfig4CPUOPTFullSpeed = new SmartGuardianFanConfigCollection();
                // The Extreme curve is fetched once before the loop and reused for the one
                // matching fan.
                profileModulator.GetProfile(SmartFanLevels.Extreme, ref smartFanConfig4CPUOPTFullSpeed);


                for (Int32 i = 0; i < m_fanControlManager.FanControlCount; i++)
                {
                    bRequireSoftwareMonitor = false;
                    bRequireSoftwareMonitor = m_fanControlManager.IsRequireSoftwareMonitor(i);
                    m_fanControlManager.GetFanSpeedControlMode(i, out controlMode);
                    m_fanControlManager.GetTemperatureInputSelection(i, ref fanTemperatureInput);
                    m_fanControlManager.GetFanControlDisplayName(i, out titleOfFanControl);

                    if (String.Compare(titleOfFanControl, "CPU OPT", true, CultureInfo.InvariantCulture) == 0)
                        m_fanConfigProfileManager.CreateNew(i, bRequireSoftwareMonitor, titleOfFanControl, controlMode, fanTemperatureInput, ref smartFanConfig4CPUOPTFullSpeed);
                    else
                        m_fanConfigProfileManager.CreateNew(i, bRequireSoftwareMonitor, titleOfFanControl, controlMode, fanTemperatureInput, ref smartFanConfig);
                }
                bExecutionResult = m_fanConfigProfileManager.IsExist();
            }
            catch
            {
                bExecutionResult = false;
            }
            return bExecutionResult;
        }

        /// <summary>
        /// Loads smart fan configuration of users choice.
        /// </summary>
        /// <param name="pSmartFanConfigs"><see cref="System.Collections.Generic.List`1"/> of <see cref="Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartFanConfig"/></param>
        private void RetrieveSmartFanConfigs(ref List<SmartFanConfig> pSmartFanConfigs)
        {
            // When there is no fan module or it has no fan controls, the method returns without
            // touching the list. It never clears existing entries in that case.
            if (m_fanControlManager == null)
                return;
            if (m_fanControlManager.FanControlCount == 0)
                return;

            // A profile manager is created here when none exists, sized to the hardware's fan
            // control count, so reading can proceed.
            if (m_fanConfigProfileManager == null)
                m_fanConfigProfileManager = new SmartFanConfigProfileManagement(m_fanControlManager.FanControlCount);

            // Clearing first means the list always holds exactly one entry per fan control read in
            // this call, at the same index as the fan control.
            if (pSmartFanConfigs.Count > 0)
                pSmartFanConfigs.Clear();

            try
            {
                for (Int32 i = 0; i < m_fanControlManager.FanControlCount; i++)
                {
                    SmartFanConfig config = new SmartFanConfig();
                    m_fanConfigProfileManager.Read(i, ref config);
                    pSmartFanConfigs.Add(config);
                }
            }
            catch (Exception err)
            {
                // On an exception, the configs read before the failure stay in the list, and the
                // error is only logged, so callers see a shorter list rather than an exception.
                DebugConsole.WriteLine(err, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Backup IT87XX fan configs.
        /// </summary>
        private void BackupIte87XXFanConfigs()
        {
        }

        /// <summary>
        /// Restore IT87XX fan configs.
        /// </summary>
        private void RestoreIte87XXFanConfigs()
        {
        }

        #endregion

    }
}
