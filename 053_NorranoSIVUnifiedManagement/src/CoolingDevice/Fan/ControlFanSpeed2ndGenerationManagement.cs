using Norrano.Diagnostics;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Engine.EnvironmentControl.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.Depositary;
using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;
using SmartFanMultiCurveConfigProfileModulator = Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary.SmartFanMultiCurveConfigProfileModulator;
using Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.HighAmperage;
using Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.VRM;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// Intel 8-th and 9-th palladium MB series (Z370, H370, B360, and so on..) will support the second generation of SmartFan control config.
    /// </summary>
    public class ControlFanSpeed2ndGenerationManagement : ControlFanSpeedManagementBase
    {
        #region Property fileds

        /// <summary>
        /// Indicate the smart fan configs of influent profiles of man-made whether to differ with IBIOS, which implement configurations of fan.
        /// </summary>
        private SmartFanMultiCurveConfigProfileManagement m_fanConfigProfileManager = null;

        /// <summary>
        /// The smart fan control config manager
        /// </summary>
        private SmartGuardianFanControlModule m_fanControlManager = null;

        /// <summary>
        /// Retrieved the SMART fan config
        /// </summary>
        private List<SmartFanMultiCurveConfig> m_smartFanConfigs = null;

        /// <summary>
        /// The SMART fan config status manager
        /// </summary>
        private SmartFanConfigStatus2ndGenerationManagement m_smartFanConfigStatusManager = null;

        /// <summary>
        /// The auto FAN STOP mode manager
        /// </summary>
        private ControlAutoFanStop2ndGenerationManagement m_autoFanStopManager = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlFanSpeed2ndGenerationManagement"/> class.
        /// </summary>
        public ControlFanSpeed2ndGenerationManagement()
            : base()
        {
            // The instance reports unsupported, with zero headers, until Initialize succeeds and
            // InitObjects publishes the real header count.
            this.FanControlCount = 0;
            this.IsSupported = false;
            this.SmartFanControlGeneration = (FanControlGenerations.Second);
            this.CustomProfileSource = CreateCustomProfileSourceTypes.SuperIO;
            this.IsDisposed = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize the current control instance.
        /// </summary>
        /// <returns>
        /// Return true, if the initialization is successful; otherwise, return false.
        /// </returns>
        /// <remarks>
        /// The method must be called in the beginning of snapshot; it is special for initial fan configs.
        /// </remarks>
        public bool Initialize()
        {
            HardwareMonitoredDataCollection hardwareMonitoredDatas = new HardwareMonitoredDataCollection();

            // The parameterless overload uses an empty monitored-data collection. Any
            // software-operated header then finds no sensor reading and keeps its register values.
            return this.Initialize(hardwareMonitoredDatas);
        }

        /// <summary>
        /// Initialize the current control instance.
        /// </summary>
        /// <param name="hardwareMonitoredDatas">The hardware monitored datas of current SMB (Mother-board)</param>
        /// <param name="bWrite2NVRAM">if set to <c>true</c> [b write2 nvram].</param>
        /// <param name="bForceCreateNewProfiles">if set to <c>true</c> [b force create new profiles].</param>
        /// <returns>
        /// Return true, if the initialization is successful; otherwise, return false.
        /// </returns>
        /// <remarks>
        /// The method must be called in the beginning of snapshot; it is special for initial fan configs.
        /// </remarks>
        public bool Initialize(HardwareMonitoredDataCollection hardwareMonitoredDatas, bool bWrite2NVRAM, bool bForceCreateNewProfiles)
        {
            bool bResult = false;
            bool bForceCreateProfiles = false;

            #region Multiple thread lock

            // The lock object is created lazily by every entry point, so Initialize, Setup, the
            // comparison and the profile-change handler all serialise on the same object once it
            // exists.
            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new Object();
            }
            //objLock is just a new object( e.g. Object objLock = new Object();)
            lock (this.m_smartFanLock)
            {
                #endregion

                try
                {
                    bResult = this.InitObjects();

                    if (bResult == false)
                    {
                        return bResult;
                    }

                    if (this.m_fanConfigProfileManager == null)
                    {
                        return bResult;
                    }

                    // Enable the embedded control switch for smartfan
                    SmartFanEmbeddedControlSwitchModule embeddedControlSwitch = new SmartFanEmbeddedControlSwitchModule();
                    // The embedded control switch is enabled before any profile is created or
                    // applied, on every Initialize.
                    embeddedControlSwitch.Enable(true);

                    // Initialize the manager of AUTO(Zero) FAN STOP mode.
                    this.InitAutoFanStopManagementObject();

                    // A forced rebuild deletes the stored curve profiles but leaves the
                    // calibration data in place, unlike the path below. The auto fan-stop profile
                    // is created with overwrite, so it is rebuilt along with the curves.
                    if (bForceCreateNewProfiles)
                    {
                        SmartFanMultiCurveConfigProfileManagement.DeleteAll();

                        this.CreateCustomProfilesFromSIO();
                        bForceCreateProfiles = true;
                        this.CreateAutoFanStopModeProfile(true);
                    }
                    else
                    {
                        // Profiles are rebuilt from the controller when none are stored, or when
                        // HardwareAid reports that the hardware state under the root folder has
                        // changed. This path also deletes the fan calibration data, so calibration
                        // is never kept against profiles that were regenerated.
                        if (this.m_fanConfigProfileManager.IsExist() == false
                            || HardwareAid.IsDifferentState(SIVUnifiedText.Instance.RootFolder) == true)
                        {
                            // Delete all associated profiles
                            FanCalibrateDataManagement.DeleteAll();
                            SmartFanMultiCurveConfigProfileManagement.DeleteAll();
                            this.CreateCustomProfilesFromSIO();

                            bForceCreateProfiles = true;
                            this.CreateAutoFanStopModeProfile(true);// Create the profile firstly
                        }// Try to create all only one times. avoiding the failure of snapshot tool.
                        else
                        {
                            // Existing profiles are kept here, so the auto fan-stop profile is
                            // only created if it is missing; an existing one is not overwritten.
                            this.CreateAutoFanStopModeProfile(false);// Create the profile firstly
                        }
                    }

                    // Redress the custom configurations of profiles of HIGH AMPERAGE FAN.
                    this.VerifySmartFanMultiCurveConfigs4HighAmperageFanHeader();

                    // Redress the custom configurations of profiles of VRM MOS HEATSINK FAN.
                    if (bForceCreateProfiles)
                    {
                        this.VerifySmartFanMultiCurveConfigs4VrmMos(this.m_fanControlManager.GroupNumber);
                    }

                    if (this.m_smartFanConfigs == null)
                    {
                        this.m_smartFanConfigs = new List<SmartFanMultiCurveConfig>();
                    }

                    // Profiles are reloaded only after both fix-ups, because those steps may have
                    // rewritten stored profiles. Reading earlier would leave stale curves in
                    // memory.
                    this.RetrieveSmartFanConfigs(ref this.m_smartFanConfigs);

                    // The handler is attached only when at least one header config was loaded. The
                    // handler indexes m_smartFanConfigs per header, so an empty list must never
                    // reach it.
                    if (this.m_smartFanConfigs.Count > 0
                        && this.m_fanConfigProfileManager != null)
                    {
                        this.m_fanConfigProfileManager.ProfilesChanged += new EventHandler(this.FanConfigProfileManager_ProfilesChanged);
                    }

                    // To prepare the fan status manager object.
                    if (this.m_smartFanConfigStatusManager == null)
                    {
                        this.m_smartFanConfigStatusManager = new SmartFanConfigStatus2ndGenerationManagement();
                    }

                    // Initialize status manager object with configured FANs.
                    this.m_smartFanConfigStatusManager.Initialize(this.m_smartFanConfigs);

                    // Should setup fan without any calibration period.
                    if (bForceCreateProfiles == false)
                    {
                        this.SetupAllSmartFanConfigsToControlRegister(hardwareMonitoredDatas, this.m_smartFanConfigs, true, bWrite2NVRAM);

                        this.SetupAutoFanStopMode();
                    }

                    // The calibration status object is created disabled, so Setup applies curves
                    // right after Initialize. It is only created once, and later calls keep its
                    // current state.
                    if (this.m_fanControlCalibrationStatus == null)// The calibration status manager is independent.
                    {
                        this.m_fanControlCalibrationStatus = new SmartGuardianFanControlCalibrationStatus();
                        this.m_fanControlCalibrationStatus.Enable(false);
                    }

                    bResult = true;
                }
                catch
                {
                    bResult = false;
                }
                finally
                {
                    // IsSupported is set from the outcome on every exit, including the early
                    // returns and exceptions. Setup, GetTitle and IsAnySoftwareOperationMode stay
                    // inert after a failed Initialize.
                    this.IsSupported = bResult;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Determines whether this instance of profiles are same with those on BIOS.
        /// </summary>
        /// <returns>
        /// true if the profiles are same with BIOS; otherwise, false .
        /// </returns>
        /// <remarks>
        /// According to the solution of 2nd generation, all the fan configs has been implemented in BIOS.
        /// </remarks>
        public bool IsProfileSameWithBios()
        {
            List<SmartFanMultiCurveConfig> pDifferentConfigs = new List<SmartFanMultiCurveConfig>();

            return this.IsProfileSameWithBios(ref pDifferentConfigs);
        }

        /// <summary>
        /// Determines whether this instance of profiles are same with those on BIOS.
        /// </summary>
        /// <param name="pDifferentConfigs">The different configurations source.</param>
        /// <returns>
        ///  true if the profiles are same with BIOS; otherwise, false .
        /// </returns>
        /// <remarks>
        /// According to the solution of 2nd generation, all the fan configs has been implemented in BIOS.
        /// </remarks>
        public bool IsProfileSameWithBios(ref List<SmartFanMultiCurveConfig> pDifferentConfigs)
        {
            // Any condition that prevents a comparison counts as "same": missing objects, no
            // stored profiles, a changed hardware state, empty reads, a count mismatch or an
            // exception. Callers therefore never act on a difference that was not actually
            // measured.
            bool bResult = true;
            List<SmartFanMultiCurveConfig> sifCurrentSmartFanMultiCurveConfig4BIOS = null, sifPreviousSmartFanMultiCurveConfig4Profiles = null;
            int nCount = 0;

            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new Object();
            }

            // With a null list there is nowhere to report differences, so the method answers
            // "same" without reading the hardware.
            if (pDifferentConfigs == null)
            {
                return bResult;
            }

            if (pDifferentConfigs.Count > 0)
            {
                pDifferentConfigs.Clear();
            }

            //objLock is just a new object( e.g. Object objLock = new Object();)
            lock (this.m_smartFanLock)
            {
                try
                {
                    bResult = true;

                    if (this.InitObjects() == false)
                    {
                        return bResult;
                    }

                    if (this.m_fanConfigProfileManager == null)
                    {
                        return bResult;
                    }

                    if (this.m_fanConfigProfileManager.IsExist() == false)
                    {
                        return bResult;
                    }

                    if (HardwareAid.IsDifferentState(SIVUnifiedText.Instance.RootFolder) == true)
                    {
                        return bResult;
                    }

                    // To get the FAN configurations of Super IO from BIOS (BIOS 2.0 support)
                    sifCurrentSmartFanMultiCurveConfig4BIOS = new List<SmartFanMultiCurveConfig>();

                    this.RetrieveCustomProfilesFromSIO(ref sifCurrentSmartFanMultiCurveConfig4BIOS);

                    if (sifCurrentSmartFanMultiCurveConfig4BIOS.Count == 0)
                    {
                        return bResult;
                    }

                    // To get the current FAN profiles of 2nd generatoin.
                    sifPreviousSmartFanMultiCurveConfig4Profiles = new List<SmartFanMultiCurveConfig>();

                    this.RetrieveSmartFanConfigs(ref sifPreviousSmartFanMultiCurveConfig4Profiles);

                    if (sifPreviousSmartFanMultiCurveConfig4Profiles.Count == 0)
                    {
                        return bResult;
                    }

                    // Configs are compared by position, so both lists must describe the same
                    // headers in the same order. A different count means the positions cannot be
                    // paired and is treated as no usable difference.
                    if (sifCurrentSmartFanMultiCurveConfig4BIOS.Count != sifPreviousSmartFanMultiCurveConfig4Profiles.Count)
                    {
                        return bResult;
                    }

                    // From here the result is decided only by the per-header comparison below.
                    bResult = false;
                    nCount = sifPreviousSmartFanMultiCurveConfig4Profiles.Count;

                    for (int i = 0; i < nCount; i++)
                    {
                        SmartFanMultiCurveConfig sifBios = sifCurrentSmartFanMultiCurveConfig4BIOS[i];
                        SmartFanMultiCurveConfig sifProfile = sifPreviousSmartFanMultiCurveConfig4Profiles[i];

                        // The title is compared case-insensitively with the invariant culture.
                        // Each header is added at most once: the first differing field records the
                        // BIOS config and skips the remaining checks.
                        if (string.Compare(sifBios.Title, sifProfile.Title, true, CultureInfo.InvariantCulture) != 0)
                        {
                            pDifferentConfigs.Add(sifBios);
                            continue;
                        }

                        if (sifBios.SoftwareOperationMode != sifProfile.SoftwareOperationMode)
                        {
                            pDifferentConfigs.Add(sifBios);
                            continue;
                        }

                        if (sifBios.TemperatureInputSelection != sifProfile.TemperatureInputSelection)
                        {
                            pDifferentConfigs.Add(sifBios);
                            continue;
                        }

                        switch (sifProfile.Mode)
                        {
                            case FanConfigMode.SmartFanMode:
                                if (sifBios.SmartModeConfig.Equals(sifProfile.SmartModeConfig) == false)
                                {
                                    pDifferentConfigs.Add(sifBios);
                                }

                                break;
                            case FanConfigMode.RpmFixedMode:
                                if (sifBios.SmartModeConfig.Equals(sifProfile.FixedModeConfig) == false)
                                {
                                    pDifferentConfigs.Add(sifBios);
                                }

                                break;
                            default:
                                break;
                        }
                    }

                    // Only the BIOS-side configs are collected, so a caller can see what the
                    // firmware currently holds for each differing header. For example, 4 headers
                    // with 1 mismatch give false and a list of one.
                    bResult = (pDifferentConfigs.Count == 0);
                }
                catch
                {
                    bResult = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Initialize the current control instance.
        /// </summary>
        /// <param name="hardwareMonitoredDatas">The hardware monitored datas of current SMB (Mother-board)</param>
        /// <returns>
        /// Return true, if the initialization is successful; otherwise, return false.
        /// </returns>
        /// <remarks>
        /// The method must be called in the beginning of snapshot; it is special for initial fan configs.
        /// </remarks>
        public override bool Initialize(HardwareMonitoredDataCollection hardwareMonitoredDatas)
        {
            // This uses the defaults: no NVRAM write and no forced rebuild.
            return this.Initialize(hardwareMonitoredDatas, false, false);
        }

        /// <summary>
        /// Resets the current instance with its initial status.
        /// </summary>
        /// <remarks>
        /// This method must be called in the beginning of snapshot; it is special for initial fan configs.
        /// </remarks>
        public override void Reset()
        {
            // Only the per-header status records are reset. Stored profiles and controller
            // registers are left as they are.
            if (this.m_smartFanConfigStatusManager != null)
            {
                this.m_smartFanConfigStatusManager.Reset();
            }
        }

        /// <summary>
        /// Determines whether is any software operation mode.
        /// </summary>
        /// <returns>
        /// Return true, if there is any software operation mode; otherwise, return false.
        /// </returns>
        public override bool IsAnySoftwareOperationMode()
        {
            // This returns true as soon as one header is under software operation. That is the
            // condition for Setup to drive any curve from live temperatures.
            bool bResult = false;

            if (this.IsSupported == false)
            {
                return bResult;
            }

            if (this.m_smartFanConfigs == null)
            {
                return bResult;
            }

            if (this.m_smartFanConfigs.Count == 0)
            {
                return bResult;
            }

            foreach (SmartFanMultiCurveConfig sifConfig in this.m_smartFanConfigs)
            {
                if (sifConfig.SoftwareOperationMode)
                {
                    bResult = true;
                    break;
                }
                else
                {
                    bResult = false;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Setups all fans.
        /// </summary>
        /// <param name="hardwareMonitoredDatas">The hardware monitored datas of current SMB (Mother-board)</param>
        public override void Setup(HardwareMonitoredDataCollection hardwareMonitoredDatas)
        {
            if (this.IsSupported == false)
            {
                return;
            }

            // When every header is run by the controller firmware, the registers already follow
            // their curves, so Setup has nothing to do.
            if (this.IsAnySoftwareOperationMode() == false)
            {
                return;
            }

            #region Multiple thread lock

            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new Object();
            }
            //objLock is just a new object( e.g. Object objLock = new Object();)
            lock (this.m_smartFanLock)
            {
                #endregion

                if (this.m_fanControlCalibrationStatus == null)
                {
                    this.m_fanControlCalibrationStatus = new SmartGuardianFanControlCalibrationStatus();
                }

                // While calibration is enabled the registers are left alone, so the calibration
                // run is not overwritten by curve updates.
                if (this.m_fanControlCalibrationStatus.IsEnable() == false)
                {
                    // Setup the fan configuration, ignoring rpm-fixed mode.
                    this.SetupSmartFanConfigsToControlRegister(hardwareMonitoredDatas, this.m_smartFanConfigs);
                }
            }
        }

        /// <summary>
        /// Determines whether WRITE2NVRAM is supported or not.
        /// </summary>
        /// <returns>
        /// Return true, if the WRITE2NVRAM is supported; otherwise, return false.
        /// </returns>
        /// <remarks>
        /// even though SMART fan is not supported, SIV might invoke this method.
        /// </remarks>
        public override bool IsWrite2NVRAMSupported()
        {
            bool bResult = false;

            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new Object();
            }
            //objLock is just a new object( e.g. Object objLock = new Object();)
            lock (this.m_smartFanLock)
            {
                // InitObjects runs here because this method may be called before, or without, a
                // successful Initialize.
                if (this.InitObjects() == false)
                {
                    return bResult;
                }

                if (this.m_fanControlManager == null)
                {
                    return bResult;
                }

                // Whether Write2NVRAM function supported or not
                bResult = this.m_fanControlManager.IsWrite2NVRAMSupported();

                if (bResult == false)
                {
                    return bResult;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Gets all the fan control tables.
        /// </summary>
        /// <param name="pCurrentFanControlTitleTable">The fan control tables.</param>
        /// <returns>
        /// Return true, if size of the fan control control tables is greater than 0; otherwise, return false.
        /// </returns>
        public override bool GetTitle(ref List<string> pCurrentFanControlTitleTable)
        {
            bool bResult = false;
            int nCount = 0;

            if (this.IsSupported == false)
            {
                return bResult;
            }

            if (this.m_fanControlManager == null)
            {
                return bResult;
            }

            if (this.m_fanControlManager.IsSupported == false)
            {
                return bResult;
            }

            // The titles come straight from the controller, in header order, so index i in the
            // output matches controller header i.
            nCount = this.m_fanControlManager.FanControlCount;

            if (nCount == 0)
            {
                return bResult;
            }

            try
            {
                for (int i = 0; i < nCount; i++)
                {
                    string strTitle;

                    this.m_fanControlManager.GetFanControlTitle(i, out strTitle);

                    // Titles are appended without clearing the caller's list, so a non-empty input
                    // list keeps its earlier entries and is counted in the result.
                    pCurrentFanControlTitleTable.Add(strTitle);
                }

                bResult = (pCurrentFanControlTitleTable.Count > 0);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Gets the debug log in run-time
        /// </summary>
        /// <param name="pNewDebugText">New debug text.</param>
        public override void GetLog(out string pNewDebugText)
        {
            int nCount = 0;
            SmartFanConfigStatus sifStatus = null;

            // Each header becomes one line of Title::SlopeIndex::start-temperature values,
            // separated by CRLF. For example, two headers give two lines.
            pNewDebugText = string.Empty;

            nCount = this.m_smartFanConfigs.Count;

            for (int i = 0; i < nCount; i++)
            {
                // Headers without a status record are left out of the text.
                this.m_smartFanConfigStatusManager.GetRecord(i, out sifStatus);

                if (sifStatus != null)
                {
                    if (i == 0)
                    {
                        pNewDebugText = string.Format("{0}::{1}::{2}\r\n", sifStatus.Title, sifStatus.SlopeIndex, sifStatus.FanStartTemperatureLimitValues);
                    }
                    else
                    {
                        pNewDebugText = pNewDebugText + string.Format("{0}::{1}::{2}\r\n", sifStatus.Title, sifStatus.SlopeIndex, sifStatus.FanStartTemperatureLimitValues);
                    }
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Release all of resources which cause memory leakage.
        /// </summary>
        /// <param name="disposing">
        /// If the value is true, the method is invoked from Dispose(), the DOT NET framework to manage the dispose call;
        /// otherwise, this method is invoked by the finalize.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (this.IsDisposed == false)
            {
                if (disposing == true)
                {
                    if (this.m_fanControlManager != null)
                    {
                        this.m_fanControlManager.Dispose();
                        this.m_fanControlManager = null;
                    }

                    if (this.m_fanConfigProfileManager != null)
                    {
                        this.m_fanConfigProfileManager.Dispose();
                        this.m_fanConfigProfileManager = null;
                    }

                    if (this.m_smartFanConfigs != null)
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

        #region Private Methods

        /// <summary>
        /// Initializes the objects.
        /// </summary>
        /// <returns>
        /// Return true, if initialization of objects are successful; otherwise, return false.
        /// </returns>
        private bool InitObjects()
        {
            // The profile manager is created only when the controller reports support, so a false
            // result here means either no controller support or a construction failure.
            bool bResult = false;
            int nCount = 0;

            try
            {
                if (this.m_fanControlManager == null)
                {
                    this.m_fanControlManager = new SmartGuardianFanControlModule();
                }

                nCount = this.m_fanControlManager.FanControlCount;

                // The header count is published on every call, even when support is missing, so
                // FanControlCount reflects the controller and not only successful runs.
                this.FanControlCount = nCount;

                if (this.m_fanControlManager.IsSupported
                    && this.m_fanConfigProfileManager == null)
                {
                    this.m_fanConfigProfileManager = new SmartFanMultiCurveConfigProfileManagement(nCount);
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
        /// Called when PROFILES changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void FanConfigProfileManager_ProfilesChanged(object sender, EventArgs e)
        {
            int nFanHeaders = 0;
            int nSlopeIndex = 0;

            if (this.m_fanControlManager == null)
            {
                return;
            }

            if (this.m_fanConfigProfileManager == null)
            {
                return;
            }

            if (this.m_smartFanConfigs == null
                || this.m_smartFanConfigs.Count == 0)
            {
                return;
            }

            #region Multiple thread lock

            if (this.m_smartFanLock == null)
            {
                this.m_smartFanLock = new Object();
            }

            //objLock is just a new object( e.g. Object objLock = new Object();)
            lock (this.m_smartFanLock)
            {
                #endregion

                // Any failure while reloading is swallowed, so an exception never escapes into the
                // code that raised ProfilesChanged.
                try
                {
                    nFanHeaders = this.m_fanControlManager.FanControlCount;

                    SmartFanMultiCurveConfig sifTempConfig4Binary = null;

                    // The loop runs over the controller's header count and indexes
                    // m_smartFanConfigs directly. The in-memory list must hold at least
                    // FanControlCount entries, as RetrieveSmartFanConfigs produces.
                    for (int i = 0; i < nFanHeaders; i++)
                    {
                        sifTempConfig4Binary = this.m_smartFanConfigs[i];

                        if (sifTempConfig4Binary != null)
                        {
                            SmartFanMultiCurveConfig sifBuffer = new SmartFanMultiCurveConfig();

                            // Each header is re-read from the changed profile store, and a clone
                            // is saved, so the status record does not share the buffer object.
                            this.m_fanConfigProfileManager.Read(i, ref sifBuffer);

                            sifTempConfig4Binary = sifBuffer.Clone() as SmartFanMultiCurveConfig;

                            nSlopeIndex = this.m_smartFanConfigStatusManager.GetSlopeIndex(i);
                            // Saving -1 as the slope index makes the next Setup compare see a
                            // change for any non-negative segment, so the new curve is written on
                            // the next tick.
                            nSlopeIndex = -1;

                            this.m_smartFanConfigStatusManager.Save(i, nSlopeIndex, sifTempConfig4Binary);
                        }
                    }

                    return;
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Setups all SMART(CUSTOM1~3 and RPM fixed) fan configs.
        /// </summary>
        /// <param name="hardwareMonitoredDatas">The hardware monitored datas.</param>
        /// <param name="smartFanConfigs">The SMART fan configs.</param>
        /// <param name="bIgnoreFanStop">if set to <c>true</c> [b ignore fan stop].</param>
        /// <param name="bWrite2NVRAM">if set to <c>true</c> [b write2 nvram].</param>
        private void SetupAllSmartFanConfigsToControlRegister(HardwareMonitoredDataCollection hardwareMonitoredDatas, List<SmartFanMultiCurveConfig> smartFanConfigs, bool bIgnoreFanStop = true, bool bWrite2NVRAM = false)
        {
            string strTitle = string.Empty;

            int nHardwareMonitoringItem = 0,
                nSmartModeSlopeInputIndex = 0;

            if (this.m_fanControlManager == null)
            {
                return;
            }

            if (smartFanConfigs.Count == 0)
            {
                return;
            }

            // The temperature input selection is written for every header before its mode is
            // applied, including RPM-fixed headers, so the controller reads the selected sensor.
            for (int i = 0; i < smartFanConfigs.Count; i++)
            {
                this.m_fanControlManager.SetTemperatureInputSelection(i, smartFanConfigs[i].TemperatureInputSelection);

                FanConfigMode eMode = smartFanConfigs[i].Mode;
                switch (eMode)
                {
                    case FanConfigMode.SmartFanMode:
                        {
                            if (smartFanConfigs[i].SoftwareOperationMode == false)
                            {
                                this.m_fanControlManager.Set(i, smartFanConfigs[i].SmartModeConfig);

                                if (this.m_smartFanConfigStatusManager != null)
                                {
                                    this.m_smartFanConfigStatusManager.Save(i, nSmartModeSlopeInputIndex, smartFanConfigs[i]);
                                }
                            }
                            else
                            {
                                this.RetrieveTemperatureTitle(smartFanConfigs[i].TemperatureInputSelection, out strTitle);

                                nHardwareMonitoringItem = HardwareMonitoredDataConvertor.IndexOf(strTitle, hardwareMonitoredDatas);

                                // If the selected sensor is not in the monitored data, or the
                                // reading falls outside every curve segment (a negative index),
                                // the header is left unchanged.
                                if (nHardwareMonitoringItem >= 0)
                                {

                                    nSmartModeSlopeInputIndex = SmartFanControlConfigConverter.IndexOf(Convert.ToSingle(hardwareMonitoredDatas[nHardwareMonitoringItem].Value), smartFanConfigs[i].SmartModeConfig);

                                    if (nSmartModeSlopeInputIndex >= 0)
                                    {
                                        this.m_fanControlManager.Set(i, nSmartModeSlopeInputIndex, smartFanConfigs[i].SmartModeConfig);

                                        if (this.m_smartFanConfigStatusManager != null)
                                        {
                                            this.m_smartFanConfigStatusManager.Save(i, nSmartModeSlopeInputIndex, smartFanConfigs[i]);
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    case FanConfigMode.RpmFixedMode:
                        {
                            this.m_fanControlManager.Set(i, smartFanConfigs[i].FixedModeConfig);
                        }

                        break;
                    default:
                        break;
                }
            }

            // NVRAM is written once after all headers are set, not per header. Nothing is written
            // when the list is empty, because the method returns early in that case.
            if (smartFanConfigs.Count > 0)
            {
                if (bWrite2NVRAM == true)
                {
                    this.m_fanControlManager.Write2NVRAM();
                }
            }
        }

        /// <summary>
        /// Setups the SMART fan configs.
        /// </summary>
        /// <param name="hardwareMonitoredDatas">The hardware monitored datas.</param>
        /// <param name="smartFanConfigs">The SMART fan configs.</param>
        /// <param name="bIgnoreRpmFixedMode">if set to <c>true</c> [b ignore RPM fixed mode].</param>
        private void SetupSmartFanConfigsToControlRegister(HardwareMonitoredDataCollection hardwareMonitoredDatas, List<SmartFanMultiCurveConfig> smartFanConfigs, bool bIgnoreRpmFixedMode = true)
        {
            // nLastSlopeInputIndex holds the segment last written for a header, so the registers
            // are touched only when the temperature crosses into another curve segment.
            string strTitle = string.Empty;

            int nHardwareMonitoringItem = 0,
                nSmartModeSlopeInputIndex = 0,
                nLastSlopeInputIndex = 0;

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
                FanConfigMode eMode = smartFanConfigs[i].Mode;
                switch (eMode)
                {
                    case FanConfigMode.SmartFanMode:
                        {
                            if (smartFanConfigs[i].SoftwareOperationMode == false)
                            {
                                this.m_fanControlManager.Set(i, smartFanConfigs[i].SmartModeConfig);

                                this.m_smartFanConfigStatusManager.Save(i, nSmartModeSlopeInputIndex, smartFanConfigs[i]);
                            }
                            else
                            {
                                // The temperature title is looked up by the header's input
                                // selection and then matched by name in the monitored data. If the
                                // name is not found, the header keeps its current setting for this
                                // round.
                                this.RetrieveTemperatureTitle(smartFanConfigs[i].TemperatureInputSelection, out strTitle);

                                nHardwareMonitoringItem = HardwareMonitoredDataConvertor.IndexOf(strTitle, hardwareMonitoredDatas);

                                if (nHardwareMonitoringItem >= 0)
                                {

                                    nLastSlopeInputIndex = this.m_smartFanConfigStatusManager.GetSlopeIndex(i);

                                    nSmartModeSlopeInputIndex = SmartFanControlConfigConverter.IndexOf(Convert.ToSingle(hardwareMonitoredDatas[nHardwareMonitoringItem].Value), smartFanConfigs[i].SmartModeConfig);

                                    // The registers are rewritten only when the segment changes.
                                    // For example, with the last saved index 2 and a reading that
                                    // still falls in segment 2, nothing is written; a reading that
                                    // moves into segment 3 writes and saves 3.
                                    if (nSmartModeSlopeInputIndex != nLastSlopeInputIndex)
                                    {
                                        this.m_fanControlManager.Set(i, nSmartModeSlopeInputIndex, smartFanConfigs[i].SmartModeConfig);

                                        this.m_smartFanConfigStatusManager.Save(i, nSmartModeSlopeInputIndex, smartFanConfigs[i]);
                                    }
                                }
                            }
                        }

                        break;
                    case FanConfigMode.RpmFixedMode:
                        {
                            // RPM-fixed headers do not depend on temperature, so the periodic
                            // Setup skips them by default. Re-setting them every tick would only
                            // repeat the same value.
                            if (bIgnoreRpmFixedMode == false)
                            {
                                this.m_fanControlManager.Set(i, smartFanConfigs[i].FixedModeConfig);
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Creates the custom profiles from SIO.
        /// </summary>
        /// <returns>
        /// Return true, if the creation is successful; otherwise, return false.
        /// </returns>
        private bool CreateCustomProfilesFromSIO()
        {
            bool bResult = false;
            List<SmartFanMultiCurveConfig> sifCurrentSmartFanMultiCurveConfig4BIOS = null;
            ulong nGroup = 0;
            FanConfigMode eMode = FanConfigMode.SmartFanMode;

            if (this.m_fanConfigProfileManager == null)
            {
                return bResult;
            }


            try
            {
                sifCurrentSmartFanMultiCurveConfig4BIOS = new List<SmartFanMultiCurveConfig>();

                this.RetrieveCustomProfilesFromSIO(ref sifCurrentSmartFanMultiCurveConfig4BIOS);

                if (sifCurrentSmartFanMultiCurveConfig4BIOS.Count == 0)
                {
                    return bResult;
                }

                if (this.m_fanControlManager != null)
                {
                    nGroup = this.m_fanControlManager.GroupNumber;
                }

                for (int i = 0; i < sifCurrentSmartFanMultiCurveConfig4BIOS.Count; i++)
                {
                    eMode = FanConfigMode.SmartFanMode;

                    // The mode selection for the controller's group and header can override the
                    // mode read from the controller. Only a non-smart result replaces the
                    // generated mode.
                    FanConfigModeSelection.GetFanConfigMode(nGroup, i, out eMode);

                    if (eMode != FanConfigMode.SmartFanMode)
                    {
                        sifCurrentSmartFanMultiCurveConfig4BIOS[i].Mode = eMode;
                    }

                    // Profiles are written by header index, so index i in the store always matches
                    // controller header i.
                    this.m_fanConfigProfileManager.Write(i, sifCurrentSmartFanMultiCurveConfig4BIOS[i]);
                }

                // Success is judged by whether the store now holds profiles, not by each
                // individual write.
                bResult = this.m_fanConfigProfileManager.IsExist();
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// This builds profiles from the controller state, like CreateCustomProfilesFromSIO, but
        /// swaps any extreme-zero curve for the balanced curve before each profile is written.
        /// </summary>
        private bool CreateAndAdjustCustomProfilesFromSIO()
        {
            bool bResult = false;
            List<SmartFanMultiCurveConfig> sifCurrentSmartFanMultiCurveConfig4BIOS = null;
            SmartFanControlConfig sifPureConfig = null, sifCPUPragmaticConfig = null, sifSystemPragmaticConfig = null;

            if (this.m_fanConfigProfileManager == null)
            {
                return bResult;
            }


            try
            {
                sifCurrentSmartFanMultiCurveConfig4BIOS = new List<SmartFanMultiCurveConfig>();

                this.RetrieveCustomProfilesFromSIO(ref sifCurrentSmartFanMultiCurveConfig4BIOS);

                if (sifCurrentSmartFanMultiCurveConfig4BIOS.Count == 0)
                {
                    return bResult;
                }

                SmartFanMultiCurveConfigProfileModulator sifModulator4MultiCurveSmartSetProfile = new SmartFanMultiCurveConfigProfileModulator();

                // The extreme-zero profile is used only as a pattern to detect. Headers whose BIOS
                // curve equals it get the balanced CPU or system curve instead.
                sifModulator4MultiCurveSmartSetProfile.GetExtremeZeroProfile(true, out sifPureConfig);
                sifModulator4MultiCurveSmartSetProfile.GetProfile(SmartFanLevels.Standard, true, out sifCPUPragmaticConfig);
                sifModulator4MultiCurveSmartSetProfile.GetProfile(SmartFanLevels.Standard, false, out sifSystemPragmaticConfig);

                for (int i = 0; i < sifCurrentSmartFanMultiCurveConfig4BIOS.Count; i++)
                {
                    if (sifCurrentSmartFanMultiCurveConfig4BIOS[i].SmartModeConfig.Equals(sifPureConfig, true))
                    {
                        SmartFanControlConfig sifConfig = sifCurrentSmartFanMultiCurveConfig4BIOS[i].SmartModeConfig;

                        // A title is treated as a CPU header only when it starts with "CPU",
                        // ignoring case. Any other title, such as one that merely contains CPU
                        // later on, gets the system curve.
                        if (sifCurrentSmartFanMultiCurveConfig4BIOS[i].Title.IndexOf("CPU", StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            SmartFanControlConfigConverter.Copy(sifCPUPragmaticConfig, sifCurrentSmartFanMultiCurveConfig4BIOS[i].TemperatureInputSelection, ref sifConfig);
                        }
                        else
                        {
                            SmartFanControlConfigConverter.Copy(sifSystemPragmaticConfig, sifCurrentSmartFanMultiCurveConfig4BIOS[i].TemperatureInputSelection, ref sifConfig);
                        }
                    }

                    this.m_fanConfigProfileManager.Write(i, sifCurrentSmartFanMultiCurveConfig4BIOS[i]);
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
        /// Creates the custom profiles from SIO.
        /// </summary>
        /// <returns>
        /// Return true, if the creation is successful; otherwise, return false.
        /// </returns>
        private bool CreateCustomProfilesFromSIOOrg()
        {
            bool bResult = false;
            SmartFanControlConfig sifPureRpmFixedModeConfig = null;
            bool bSoftwareOperationMode = false;
            FanSpeedControlModes eSelectedMode = FanSpeedControlModes.FixedSpeedMode;
            int nTemperatureInputSelection = 0;
            string strTitle = string.Empty;

            if (this.m_fanConfigProfileManager == null)
            {
                return bResult;
            }

            if (this.m_fanControlManager == null)
            {
                return bResult;
            }

            if (this.m_fanControlManager.FanControlCount == 0)
            {
                return bResult;
            }

            try
            {
                SmartFanMultiCurveConfigProfileModulator sifMultiCurveConfigModulator = new SmartFanMultiCurveConfigProfileModulator();

                sifMultiCurveConfigModulator.GetRPMFixedModeProfile(out sifPureRpmFixedModeConfig);

                for (int i = 0; i < this.m_fanControlManager.FanControlCount; i++)
                {
                    SmartFanControlConfig sifSmartModeConfig = new SmartFanControlConfig();

                    bSoftwareOperationMode = false;
                    eSelectedMode = FanSpeedControlModes.FixedSpeedMode;
                    nTemperatureInputSelection = 0;
                    strTitle = string.Empty;

                    bSoftwareOperationMode = this.m_fanControlManager.IsSoftwareOperationMode(i);
                    this.m_fanControlManager.GetFanSpeedControlMode(i, out eSelectedMode);
                    this.m_fanControlManager.GetTemperatureInputSelection(i, out nTemperatureInputSelection);
                    this.m_fanControlManager.GetFanControlTitle(i, out strTitle);
                    this.m_fanControlManager.Get(i, ref sifSmartModeConfig);

                    // Each profile is created from the controller's own mode, input, title and
                    // curve, plus the pure RPM-fixed curve as the fixed-mode config.
                    this.m_fanConfigProfileManager.Create(i, bSoftwareOperationMode, strTitle, eSelectedMode, nTemperatureInputSelection, sifSmartModeConfig, sifPureRpmFixedModeConfig);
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
        /// Creates the custom profiles.
        /// </summary>
        /// <returns>
        /// Return true, if the creation is successful; otherwise, return false.
        /// </returns>
        private bool CreateCustomProfiles()
        {
            bool bResult = false;
            SmartFanControlConfig sifCPUCustom = null, sifSystemCustom = null, sifPureRpmFixedModeConfig = null;
            bool bSoftwareOperationMode = false;
            FanSpeedControlModes eSelectedMode = FanSpeedControlModes.FixedSpeedMode;
            int nTemperatureInputSelection = 0;
            string strTitle = string.Empty;
            bool bIsCPU = false;

            SmartFanLevels eAchievering = SmartFanLevels.Standard;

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
                // The custom level chooses which CPU and system curves from the modulator are
                // applied to every header.
                RetrieveSmartFanCustomLevel(out eAchievering);

                SmartFanMultiCurveConfigProfileModulator sifMultiCurveConfigModulator = new SmartFanMultiCurveConfigProfileModulator();

                sifMultiCurveConfigModulator.GetProfile(eAchievering, true, out sifCPUCustom);
                sifMultiCurveConfigModulator.GetProfile(eAchievering, false, out sifSystemCustom);

                sifMultiCurveConfigModulator.GetRPMFixedModeProfile(out sifPureRpmFixedModeConfig);

                for (int i = 0; i < this.m_fanControlManager.FanControlCount; i++)
                {
                    bSoftwareOperationMode = false;
                    eSelectedMode = FanSpeedControlModes.FixedSpeedMode;
                    nTemperatureInputSelection = 0;
                    strTitle = string.Empty;


                    bSoftwareOperationMode = this.m_fanControlManager.IsSoftwareOperationMode(i);
                    this.m_fanControlManager.GetFanSpeedControlMode(i, out eSelectedMode);
                    this.m_fanControlManager.GetTemperatureInputSelection(i, out nTemperatureInputSelection);
                    this.m_fanControlManager.GetFanControlTitle(i, out strTitle);

                    bIsCPU = false;

                    if (string.IsNullOrEmpty(strTitle) == false
                        && string.IsNullOrWhiteSpace(strTitle) == false)
                    {
                        // This prefix test is ordinal and case-sensitive, so "cpu fan" is treated
                        // as a system header here. CreateAndAdjustCustomProfilesFromSIO ignores
                        // case instead.
                        bIsCPU = (strTitle.IndexOf("CPU") == 0);
                    }

                    // CPU headers get the CPU custom curve and all other headers get the system
                    // curve. Both use the same pure RPM-fixed config.
                    if (bIsCPU)
                    {
                        this.m_fanConfigProfileManager.Create(i, bSoftwareOperationMode, strTitle, eSelectedMode, nTemperatureInputSelection, sifCPUCustom, sifPureRpmFixedModeConfig);
                    }
                    else
                    {
                        this.m_fanConfigProfileManager.Create(i, bSoftwareOperationMode, strTitle, eSelectedMode, nTemperatureInputSelection, sifSystemCustom, sifPureRpmFixedModeConfig);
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
        /// Retrieves the custom profiles from SIO.
        /// </summary>
        /// <param name="pCurrentSmartFanMultiCurveConfig4BIOS">The current SMART fan multi curve configuration for BIOS.</param>
        /// <returns>
        /// Return true, if the retrieving is successful; otherwise, return false.
        /// </returns>
        private bool RetrieveCustomProfilesFromSIO(ref List<SmartFanMultiCurveConfig> pCurrentSmartFanMultiCurveConfig4BIOS)
        {
            bool bResult = false;
            SmartFanControlConfig sifPureRpmFixedModeConfig = null;
            bool bSoftwareOperationMode = false;
            FanSpeedControlModes eSelectedMode = FanSpeedControlModes.FixedSpeedMode;
            int nTemperatureInputSelection = 0;
            string strTitle = string.Empty;

            FanConfigMode eManualModied = FanConfigMode.SmartFanMode;

            if (this.m_fanControlManager == null)
            {
                return bResult;
            }

            if (this.m_fanControlManager.FanControlCount == 0)
            {
                return bResult;
            }

            // The caller's list is cleared before filling, so it only ever holds the current
            // controller state.
            if (pCurrentSmartFanMultiCurveConfig4BIOS.Count > 0)
            {
                pCurrentSmartFanMultiCurveConfig4BIOS.Clear();
            }

            try
            {
                SmartFanMultiCurveConfigProfileModulator sifMultiCurveConfigModulator = new SmartFanMultiCurveConfigProfileModulator();

                sifMultiCurveConfigModulator.GetRPMFixedModeProfile(out sifPureRpmFixedModeConfig);

                for (int i = 0; i < this.m_fanControlManager.FanControlCount; i++)
                {
                    SmartFanMultiCurveConfig sifBuffer = null;

                    SmartFanControlConfig sifSmartModeConfig = new SmartFanControlConfig();

                    bSoftwareOperationMode = false;
                    eSelectedMode = FanSpeedControlModes.FixedSpeedMode;
                    nTemperatureInputSelection = 0;
                    strTitle = string.Empty;

                    bSoftwareOperationMode = this.m_fanControlManager.IsSoftwareOperationMode(i);
                    this.m_fanControlManager.GetFanSpeedControlMode(i, out eSelectedMode);
                    this.m_fanControlManager.GetTemperatureInputSelection(i, out nTemperatureInputSelection);
                    this.m_fanControlManager.GetFanControlTitle(i, out strTitle);
                    this.m_fanControlManager.Get(i, ref sifSmartModeConfig);

                    eManualModied = FanConfigMode.SmartFanMode;

                    // The manual-modified mode is always passed as smart mode here, so the
                    // generated configs reflect the controller alone. Mode overrides are applied
                    // later by the caller.
                    SmartFanMultiCurveConfigProfileManagement.Generate(i, bSoftwareOperationMode, strTitle, eSelectedMode, eManualModied, nTemperatureInputSelection, sifSmartModeConfig, sifPureRpmFixedModeConfig, out sifBuffer);

                    // A header that produces no config is skipped, so the list can be shorter than
                    // the header count. IsProfileSameWithBios treats such a length mismatch as
                    // "same".
                    if (sifBuffer != null)
                    {
                        pCurrentSmartFanMultiCurveConfig4BIOS.Add(sifBuffer);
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
        /// Retrieves the SMART fan configs.
        /// </summary>
        /// <param name="pSmartFanConfigs">The SMART fan configs.</param>
        private void RetrieveSmartFanConfigs(ref List<SmartFanMultiCurveConfig> pSmartFanConfigs)
        {
            if (pSmartFanConfigs == null)
            {
                return;
            }

            if (pSmartFanConfigs.Count > 0)
            {
                pSmartFanConfigs.Clear();
            }

            if (this.m_fanControlManager == null
                || this.m_fanControlManager.FanControlCount == 0)
            {
                return;
            }

            // The profile manager is created here if it is missing, so this method can run even
            // when InitObjects did not create one.
            if (this.m_fanConfigProfileManager == null)
            {
                this.m_fanConfigProfileManager = new SmartFanMultiCurveConfigProfileManagement(this.m_fanControlManager.FanControlCount);
            }

            try
            {
                for (int i = 0; i < this.m_fanControlManager.FanControlCount; i++)
                {
                    SmartFanMultiCurveConfig sifBuffer = new SmartFanMultiCurveConfig();

                    this.m_fanConfigProfileManager.Read(i, ref sifBuffer);

                    pSmartFanConfigs.Add(sifBuffer);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Retrieves the temperature title.
        /// </summary>
        /// <param name="temperatureInputIndex">Index of the temperature input.</param>
        /// <param name="pTitle">The p title.</param>
        private void RetrieveTemperatureTitle(int temperatureInputIndex, out string pTitle)
        {
            // "CPU" is only the starting value. Every path below replaces it with the cached or
            // controller-reported title.
            string strTempName = "CPU";

            pTitle = "CPU";

            // Temperature input titles are cached by input index, so the controller is asked at
            // most once per index for the life of this instance.
            if (this.m_temperatureTitleTable == null)
            {
                this.m_temperatureTitleTable = new Dictionary<int, string>();

                this.m_fanControlManager.GetTemperatureInputTitle(temperatureInputIndex, out strTempName);

                this.m_temperatureTitleTable.Add(temperatureInputIndex, strTempName);

                pTitle = strTempName;

                return;
            }

            if (this.m_temperatureTitleTable.TryGetValue(temperatureInputIndex, out pTitle))
            {
                return;
            }

            this.m_fanControlManager.GetTemperatureInputTitle(temperatureInputIndex, out strTempName);

            this.m_temperatureTitleTable.Add(temperatureInputIndex, strTempName);

            pTitle = strTempName;
        }

        /// <summary>
        /// Initializes the automatic FAN stop management object.
        /// </summary>
        /// <returns>
        /// Return true, if the initialization is successful; otherwise, return false.
        /// </returns>
        private bool InitAutoFanStopManagementObject()
        {
            bool bResult = false;

            // An existing manager is reused, so repeated Initialize calls do not replace the auto
            // fan-stop state.
            bResult = this.m_autoFanStopManager != null;

            if (bResult)
            {
                return bResult;
            }

            try
            {
                this.m_autoFanStopManager = new ControlAutoFanStop2ndGenerationManagement();

                bResult = true;
            }
            catch
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Creates the automatic FAN stop mode profile.
        /// </summary>
        /// <returns>
        /// Return true, if the creation is successful; otherwise, false
        /// </returns>
        private bool CreateAutoFanStopModeProfile(bool bOverwrite)
        {
            bool bResult = false;

            if (this.m_autoFanStopManager == null)
            {
                return bResult;
            }

            // When the board has no auto fan-stop support, no profile is created and the result is
            // false.
            if (this.m_autoFanStopManager.IsSupported == false)
            {
                return bResult;
            }

            // With bOverwrite set, an existing fan-stop profile is replaced; without it, an
            // existing one is kept.
            bResult = this.m_autoFanStopManager.Create(bOverwrite);

            return bResult;
        }

        /// <summary>
        /// Setups the automatic FAN stop mode.
        /// </summary>
        /// <returns>
        /// Return true, if the setting up is successful; otherwise, return false
        /// </returns>
        private bool SetupAutoFanStopMode()
        {
            bool bResult = false;

            if (this.m_autoFanStopManager == null)
            {
                return bResult;
            }

            if (this.m_autoFanStopManager.IsSupported == false)
            {
                return bResult;
            }

            // Setup applies an existing fan-stop profile. A missing one is created without
            // overwrite, so a profile that appears in between is not replaced.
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
        /// Redirect the SMART fan configs for the high amperage fan headers.
        /// </summary>
        /// <returns>
        /// Return true, if the writing profile is successful; otherwise, return false.
        /// </returns>
        private bool VerifySmartFanMultiCurveConfigs4HighAmperageFanHeader()
        {
            bool bResult = true;
            List<SmartFanMultiCurveConfig> sifSmartConfig = null;
            SmartFanMultiCurveConfig sifTempConfig = null;
            ControlHighAmperageFanHeader2ndGenerationManagement sifFanMaster = null;
            SmartFanLevels eAchievering = SmartFanLevels.Standard;
            bool bIsWritten = false;

            sifFanMaster = new ControlHighAmperageFanHeader2ndGenerationManagement();

            // Nothing is changed unless the board has high-amperage headers and the feature is
            // enabled.
            if (sifFanMaster.IsSupported == false)
            {
                return bResult;
            }

            if (sifFanMaster.IsEnable() == false)
            {
                return bResult;
            }

            sifSmartConfig = new List<SmartFanMultiCurveConfig>();

            this.RetrieveSmartFanConfigs(ref sifSmartConfig);

            if (sifSmartConfig.Count == 0)
            {
                return bResult;
            }

            RetrieveSmartFanCustomLevel(out eAchievering);

            for (int i = 0; i < sifSmartConfig.Count; i++)
            {
                // Only stored configs that do not qualify for a high-amperage header are rewritten
                // with the custom-level curve. Headers that already qualify keep their current
                // curve.
                if (sifFanMaster.IsQualify(sifSmartConfig[i]) == false)
                {
                    sifTempConfig = sifSmartConfig[i];

                    if (sifTempConfig != null)
                    {
                        sifFanMaster.WriteProfile(i, eAchievering, ref sifTempConfig, out bIsWritten);
                    }
                }
            }

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Redress the SMART fan configs for mos heatsink id in VRM mos fan header.
        /// </summary>
        /// <param name="sourceGroupNumber">The SOURCE group number.</param>
        /// <returns>
        /// Return true, if the writing profile is successful; otherwise, return false.
        /// </returns>
        private bool VerifySmartFanMultiCurveConfigs4VrmMos(ulong sourceGroupNumber)
        {
            bool bResult = true;
            List<SmartFanMultiCurveConfig> sifSmartConfig = null;
            SmartFanMultiCurveConfig sifTempConfig = null;
            ControlVrmMosFanHeader2ndGenerationManagement sifFanMaster = null;
            SmartFanLevels eAchievering = SmartFanLevels.Standard;
            bool bIsWritten = false;

            sifFanMaster = new ControlVrmMosFanHeader2ndGenerationManagement();

            // Boards whose group has no VRM MOS header are left untouched, and this still counts
            // as success.
            if (sifFanMaster.IsExist(sourceGroupNumber) == false)
            {
                bResult = true;
                return bResult;
            }

            sifSmartConfig = new List<SmartFanMultiCurveConfig>();

            this.RetrieveSmartFanConfigs(ref sifSmartConfig);

            if (sifSmartConfig.Count == 0)
            {
                return bResult;
            }

            RetrieveSmartFanCustomLevel(out eAchievering);

            for (int i = 0; i < sifSmartConfig.Count; i++)
            {
                // Headers are matched by title within the given group. Only the first matching
                // header is rewritten, because the loop stops after it.
                if (sifFanMaster.IsFanControlTitle(sourceGroupNumber, sifSmartConfig[i].Title) == true)
                {
                    sifTempConfig = sifSmartConfig[i];

                    if (sifTempConfig != null)
                    {
                        // The group number is passed on so the VRM curve is written for the
                        // controller group that was read at Initialize.
                        sifFanMaster.WriteProfile(sourceGroupNumber, i, eAchievering, ref sifTempConfig, out bIsWritten);

                        break;
                    }
                }
            }

            bResult = true;

            return bResult;
        }
        #endregion
    }
}
