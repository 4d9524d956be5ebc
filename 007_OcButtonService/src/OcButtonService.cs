/*
 * Runs a Windows service that turns presses of motherboard eco, turbo and normal buttons and of
 * overclock-panel ratio and base-clock buttons into calls on an engine service's QuickBoost and
 * overclock modules. OnStart checks the motherboard group number and the processor vendor, builds
 * the button and panel managers that fit the ACPI method type, and then attaches to the engine
 * service. If the engine is not running yet, a one-shot timer asks it to start, and the engine's
 * Running event finishes the setup. The engine manager and the control module fields are shared by
 * all handlers, and the handlers re-check engine state before they touch any hardware setting. Any
 * stage that finds the platform unsupported makes the service stop itself.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Configuration.Install;
using OcButtonService.Utilities;
using Norrano.SystemInformation.Mainboard;

namespace OcButtonService
{
    /// <summary>
    /// Hosts the service; its manager fields are filled during OnStart and the engine Running event
    /// and then read by the click and power handlers, so on boards where setup stops early they
    /// stay null.
    /// </summary>
    public class OcButtonService : ServiceBase
    {
        /// <summary>
        /// The constructor registers this event source under STR_LOG_NAME if it is missing, and
        /// eventLog1 writes through it.
        /// </summary>
        private const string STR_SOURCE_NAME = @"OcButtonSource";
        private const string STR_LOG_NAME = @"OcButtonLog";

        /// <summary>
        /// Created in InitVeldeNoEngineServiceAsynchronizeManagementObject; its Running and Stopped
        /// events create and release the two control modules below, and every overclock handler
        /// checks its IsInstall and Status first.
        /// </summary>
        private Norrano.Engine.ServiceProcess.VeldeNoEngineServiceAsynchronizeManagement m_veldeNoEngineManager = null;

        /// <summary>
        /// Ratio and base-clock module, created once in InitEngineObjects while the engine runs and
        /// set back to null by FreeEngineObjects; SetupRatio and SetupBaseClock return early while
        /// it is null.
        /// </summary>
        private Norrano.Engine.VeldeNo.Overclock.OverclockBasicControlModule m_overclockBasicControlManager = null;

        /// <summary>
        /// QuickBoost module with the same lifetime as the basic control module; SetupQuickBoost
        /// and the turbo handler return early while it is null.
        /// </summary>
        private Norrano.Engine.VeldeNo.Overclock.QuickBoostControlModule m_quickBoostControlManager = null;

        /// <summary>
        /// Serializes InitAllObjects so that the OnStart path and the engine Running event do not
        /// build engine objects at the same time; it is created lazily in two places.
        /// </summary>
        private object m_initAllObjectsLock = null;
        /// <summary>
        /// Created in InitEngineObjects together with the control modules.
        /// </summary>
        private object m_overclockLock = null;

        /// <summary>
        /// InitButtonObjects sets this from the ACPI method type: EcoTurboButtonsOCPanelManagement
        /// for Type1, EcoTurboButtonsManagement for Type2, null otherwise; OnStop disposes it.
        /// </summary>
        Norrano.WmiAcpi.Overclock.Management.Buttons.OverclockButtonManagementBase m_overclockButtonManager = null;

        /// <summary>
        /// Created only for ACPI method Type2, which only the Intel path can reach, so on AMD
        /// boards it stays null.
        /// </summary>
        Norrano.WmiAcpi.Overclock.Management.Buttons.OverclockPanelManagement m_overclockPanelManager = null;

        /// <summary>
        /// Never assigned here, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// InitializeComponent creates an instance, and the constructor replaces it with one bound
        /// to the custom source and log.
        /// </summary>
        private System.Diagnostics.EventLog eventLog1;
        
        /// <summary>
        /// Sets service capabilities and then prepares the event log; registering a source needs
        /// administrative rights, and ProjectInstaller installs the service under the LocalSystem
        /// account.
        /// </summary>
        public OcButtonService()
        {
            // Sets ServiceName, which must equal the ServiceName that ProjectInstaller registers.
            InitializeComponent();
            AutoLog = false;
            CanShutdown = true;
            CanPauseAndContinue = false;
            // Without this, OnPowerEvent would not receive the suspend and resume notifications
            // that drive KeepResumeStatus.
            this.CanHandlePowerEvent = true;
            // Starts cleared; only a suspend notification sets it.
            this.KeepResumeStatus = false;
            //
            this.eventLog1 = new System.Diagnostics.EventLog();
            // An event source registration persists on the machine, so only the first start ever
            // reaches CreateEventSource.
            if (!System.Diagnostics.EventLog.SourceExists(STR_SOURCE_NAME))
            {
                System.Diagnostics.EventLog.CreateEventSource(STR_SOURCE_NAME, STR_LOG_NAME);
            }
            // Source and log must match the pair registered above.
            this.eventLog1.Source = STR_SOURCE_NAME;
            this.eventLog1.Log = STR_LOG_NAME;
        }

        /// <summary>
        /// Set on suspend; while it is true, each eco, turbo or normal click handler clears it and
        /// ignores that click, and resume handling also clears it, so at most one such click
        /// between suspend and the end of resume handling is dropped.
        /// </summary>
        public bool KeepResumeStatus
        {
            get;
            protected set;
        }

        #region override methods
        /// <summary>
        /// Each exit sets bStopService, and the finally block calls Stop when it is true, so an
        /// unsupported board, a missing engine or any exception ends the service.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            // Zero is the failure value checked just below.
            UInt64 motherboardGroupNumber = 0UL;

            bool bStopService = false;
            bool bStopForEngine = false;

            try
            {
                //
                // Get motherboard group number
                //
                MotherboardGroupNumber.Instance.GetGroupNumber(out motherboardGroupNumber);
                // A zero group number means the board could not be identified, and the service
                // stops.
                if (motherboardGroupNumber == 0)
                {

                    bStopService = true;
                    //Get mother board group number fail, stop this service. assume that the machine is not VeldeNo series.
                    return;
                }
                // Only the out flag is used; it comes from the vendor-specific check of button and
                // panel support.
                InitServiceObjects(motherboardGroupNumber, out bStopService);
                if (bStopService)
                {
                    return;
                }
                // Its out flag is true when the engine is not installed or the manager could not
                // be created; in those cases no engine events are hooked.
                InitVeldeNoEngineServiceAsynchronizeManagementObject(out bStopForEngine);
                if (bStopForEngine)
                {
                    bStopService = true;
                    return;
                }
                // The manager is assigned before the install check, so this only catches a failed
                // construction.
                if (null == m_veldeNoEngineManager)
                {
                    bStopService = true;
                    return;
                }
                // When the engine is not running, setup is left to VeldeNoEngineService_Running;
                // when it is running, setup happens here at once.
                if (!(m_veldeNoEngineManager.Status == System.ServiceProcess.ServiceControllerStatus.Running))
                {
                    //
                    // Start timer to start VeldeNo Engine service
                    //
                    System.Timers.Timer timer = new System.Timers.Timer(5000); // 5 seconds delay
                    // The timer is local; the handler reaches it through sender and stops it on
                    // the first tick, so the start request is made once.
                    timer.Elapsed += StartEngineTimer_Elapsed;
                    timer.Start();
                }
                else
                {
                    //
                    // Engine is running, start to initialize all objects
                    //
                    InitAllObjects();
                    
                    // Reads the board's current button mode and applies the matching QuickBoost
                    // level at startup.
                    SetupSmartBoost4EcoTurboButton();
                }
                bStopService = false;
                return;

            }
            catch (Exception e)
            {
                bStopService = true;
                this.eventLog1.WriteEntry(e.ToString());
                return;
            }
            finally
            {
                // Stop is requested from inside OnStart, so the control manager sees the service
                // go down right after it starts.
                if (bStopService)
                {
                    this.Stop();
                }
            }
            
        }

        /// <summary>
        /// Only the button manager is disposed; the panel manager, the engine manager and the
        /// control modules are left as they are.
        /// </summary>
        protected override void OnStop()
        {
            if (null != m_overclockButtonManager)
            {
                m_overclockButtonManager.Dispose();
            } 
        }

        /// <summary>
        /// Handles only suspend and resume; all other power states go straight to the base class.
        /// </summary>
        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            switch (powerStatus)
            {
                case PowerBroadcastStatus.Suspend:
                    {
                        // The flag is set first; HandleSuspendOnPowerEvent with false performs no
                        // other work.
                        this.KeepResumeStatus = true;
                        HandleSuspendOnPowerEvent(false);
                    }
                    break;
                case PowerBroadcastStatus.ResumeSuspend:
                    {
                        // Re-enables the hardware and re-applies the button mode after the machine
                        // wakes.
                        HandleSuspendOnPowerEvent(true);
                    }
                    break;
                default:
                    break;
            }
            return base.OnPowerEvent(powerStatus);
        }
        #endregion override methods

        #region Engine Object and operation methods/events
        /// <summary>
        /// Returns true when the check ran without an exception; the out flag tells OnStart whether
        /// to stop. For example, an engine that is not installed gives true with pbStopService
        /// true.
        /// </summary>
        bool InitVeldeNoEngineServiceAsynchronizeManagementObject(out bool pbStopService)
        {
            bool bResult = false;
            // Starts as true so that any path that does not reach the end asks for a stop.
            pbStopService = true;

            try
            {
                // Also created in InitAllObjects; creating it here first lets that method find it
                // already set.
                if (null == m_initAllObjectsLock)
                {
                    m_initAllObjectsLock = new object();
                }
                //
                // Checking VeldeNo Engine status and initialize relative modules
                //
                m_veldeNoEngineManager = new Norrano.Engine.ServiceProcess.VeldeNoEngineServiceAsynchronizeManagement();
                // Without the engine there is nothing to drive, so the service stops and no events
                // are hooked.
                if (false == m_veldeNoEngineManager.IsInstall())
                {
                    pbStopService = true;
                    bResult = true;
                    return bResult;
                }


                // Running builds the control modules and enables the buttons; Stopped frees the
                // modules and stops this service, so the service does not outlive the engine.
                m_veldeNoEngineManager.Running += new EventHandler(VeldeNoEngineService_Running);
                m_veldeNoEngineManager.Stopped += new EventHandler(VeldeNoEngineService_Stopped);

                pbStopService = false;
                bResult = true;

            }
            catch (Exception e)
            {
                pbStopService = true;
                bResult = false;
                this.eventLog1.WriteEntry(e.ToString());
            }
            return bResult;
            
        }
        
        /// <summary>
        /// Builds the engine modules and then enables button and panel hardware under the lock. It
        /// is called from OnStart and from the Running handler, and it rethrows so that each caller
        /// decides what happens: OnStart stops the service, and the Running handler logs and stops.
        /// </summary>
        void InitAllObjects()
        {
            // The lazy creation itself is not under the lock.
            if (null == m_initAllObjectsLock)
            {
                m_initAllObjectsLock = new object();
            }
            try
            {
                lock (m_initAllObjectsLock)
                {
                    // Creates nothing if the engine is not running at this moment, but the enable
                    // calls below still run.
                    InitEngineObjects();

                    EnableEcoTurboButton(true);
                    EnableOverclockPanel(true);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only the resume branch does anything; errors are logged and not rethrown, so
        /// OnPowerEvent still reaches the base class.
        /// </summary>
        void HandleSuspendOnPowerEvent(bool bResumeSuspend)
        {
            try
            {
                if (bResumeSuspend)
                {

                    EnableEcoTurboButton(true);
                    EnableOverclockPanel(true);
                    // Reads the button mode again and pushes its QuickBoost level, the same as at
                    // startup.
                    SetupSmartBoost4EcoTurboButton();

                    // Clears the suspend flag once resume handling is complete, so later clicks
                    // are handled.
                    if (true == this.KeepResumeStatus)
                    {
                        this.KeepResumeStatus = false;
                    }
                }
            }
            catch(Exception e)
            {
                this.eventLog1.WriteEntry(e.ToString());
            }
            return;
        }

        #endregion Engine Object and operation methods/events

        #region Buttons methods/events
        /// <summary>
        /// Sends support checks to the Intel or AMD routine by processor vendor; any other vendor
        /// gives true with a stop request.
        /// </summary>
        bool InitServiceObjects(UInt64 motherboardGroupNumber, out bool pbStopService)
        {
            bool bResult = false;

            Norrano.Processor.ProcessorVendors vendorType = Norrano.Processor.ProcessorVendors.Unknown;
            UInt32 processorSignature;

            pbStopService = false;

            //
            // Checking processor.
            //
            Norrano.Processor.ProcessorInterpretor.GetManuature(out vendorType, out processorSignature);
            switch(vendorType)
            {
                case Norrano.Processor.ProcessorVendors.Intel:
                    {
                        // Intel uses the ACPI method type reported by the board.
                        bResult = InitServiceObjects4IntelPLatform(motherboardGroupNumber, processorSignature, out pbStopService);
                    }
                    break;
                case Norrano.Processor.ProcessorVendors.Amd:
                    {
                        // AMD decides by platform series and OC-panel method rather than by the
                        // reported type.
                        bResult = InitServiceObjects4AmdPLatform(motherboardGroupNumber, processorSignature, out pbStopService);
                    }
                    break;
                default:
                    {
                        // Processor vendor not handled: the call succeeds but asks the service to
                        // stop.
                        bResult = true;
                        pbStopService = true;
                    }
                    break;
            }
            return bResult;
        }
        /// <summary>
        /// Reads the ACPI method type, then tries both the button manager and the panel manager for
        /// it; the service keeps running if either one is supported.
        /// </summary>
        bool InitServiceObjects4IntelPLatform(UInt64 motherboardGroupNumber, UInt32 cpuSignature, out bool pbStopService)
        {
            bool bResult = false;

            Norrano.WmiAcpi.ACPIMethodTypes currentSmartPerformanceVersion = Norrano.WmiAcpi.ACPIMethodTypes.Undefined;

            bool bStopForButtons = false;
            bool bStopForPanel = false;

            pbStopService = false;

            //
            // Check ACPI Method Version
            //
            bResult = Norrano.WmiAcpi.ACPIMethodSelection.GetMethodType(out currentSmartPerformanceVersion);
            // A failed query or an Undefined type stops the service; the return value is the query
            // result, so Undefined with a successful query returns true.
            if (false == bResult || Norrano.WmiAcpi.ACPIMethodTypes.Undefined == currentSmartPerformanceVersion)
            {
                pbStopService = true;
                return bResult;
            }

            // Both are tried even if the first fails; only their stop flags are combined, for
            // example buttons unsupported and panel supported gives no stop.
            InitButtonObjects(currentSmartPerformanceVersion, out bStopForButtons);
            InitOverclockPanelObjects(currentSmartPerformanceVersion, out bStopForPanel);
            // bStopForButtons false means the buttons are usable, so the panel result is ignored; otherwise
            // the panel's flag decides.
            pbStopService = (bStopForButtons == false) ? false : bStopForPanel;

            bResult = true;

            return bResult;
        }
        /// <summary>
        /// Maps the group number to a platform series; only series A and M with the OC-panel ACPI
        /// method get a button manager, and it is always built as Type1. No panel manager is
        /// created on AMD.
        /// </summary>
        bool InitServiceObjects4AmdPLatform(UInt64 motherboardGroupNumber, UInt32 cpuSignature, out bool pbStopService)
        {
            bool bResult = false;

            Norrano.WmiAcpi.ACPIMethodTypes currentSmartPerformanceVersion = Norrano.WmiAcpi.ACPIMethodTypes.Undefined;

            bool bStopForButtons = false;

            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription pDescriptor = null;
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardPlatformSeries platformSeries = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardPlatformSeries.Unknown;

            pbStopService = false;

            // A null descriptor means the group number could not be parsed, so the method returns
            // false with a stop request.
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out pDescriptor);
            

            if (null == pDescriptor)
            {
                pbStopService = true;
                return bResult;
            }
            // Derives the platform series from the descriptor's platform number.
            platformSeries = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupParser.To(pDescriptor.PlatformNumber);

            switch (platformSeries)
            {
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardPlatformSeries.PlatformA:
                    {
                        if(Norrano.WmiAcpi.ACPIMethodSelection.IsOCPanelMethod())
                        {
                            // Fixed to Type1 whatever GetMethodType would report.
                            currentSmartPerformanceVersion = Norrano.WmiAcpi.ACPIMethodTypes.Type1;

                            bResult = InitButtonObjects(currentSmartPerformanceVersion, out bStopForButtons);
                            // The service keeps running only when the Type1 button manager is
                            // supported.
                            pbStopService = bStopForButtons;
                        }
                        else
                        {
                            pbStopService = true;
                        }                            
                    }
                    break;
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardPlatformSeries.PlatformM:
                    {
                        if (Norrano.WmiAcpi.ACPIMethodSelection.IsOCPanelMethod())
                        {
                            currentSmartPerformanceVersion = Norrano.WmiAcpi.ACPIMethodTypes.Type1;

                            bResult = InitButtonObjects(currentSmartPerformanceVersion, out bStopForButtons);
                            pbStopService = bStopForButtons;
                        }
                        else
                        {
                            pbStopService = true;
                        } 
                    }
                    break;
                // Series Y falls through to default: the call succeeds but asks the service to
                // stop.
                case Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardPlatformSeries.PlatformY:

                default:
                    {
                        pbStopService = true;
                        bResult = true;
                    }
                    break;
            }

            return bResult;
        }
        /// <summary>
        /// Builds the button manager for the method type, checks IsSupported, and hooks the eco,
        /// turbo and normal click events; the out flag is false only when a manager exists and is
        /// supported, and callers act on that flag.
        /// </summary>
        bool InitButtonObjects(Norrano.WmiAcpi.ACPIMethodTypes currentACPIMethodType, out bool pbStopService)
        {
            Norrano.WmiAcpi.ACPIMethodTypes currentSmartPerformanceVersion = Norrano.WmiAcpi.ACPIMethodTypes.Undefined;
            bool bResult = false;

            // Starts as true so that unknown types and exceptions request a stop.
            pbStopService = true;

            currentSmartPerformanceVersion = currentACPIMethodType;

            try
            {
                switch (currentSmartPerformanceVersion)
                {
                    case Norrano.WmiAcpi.ACPIMethodTypes.Type1:
                        {
                            m_overclockButtonManager = new Norrano.WmiAcpi.Overclock.Management.Buttons.EcoTurboButtonsOCPanelManagement();
                        }
                        break;
                    case Norrano.WmiAcpi.ACPIMethodTypes.Type2:
                        {
                            m_overclockButtonManager = new Norrano.WmiAcpi.Overclock.Management.Buttons.EcoTurboButtonsManagement();
                            bResult = true;
                        }
                        break;
                    default:
                        {
                            // Any other type leaves no manager, and the method returns with the
                            // stop flag still true.
                            m_overclockButtonManager = null;
                        }
                        break;
                }
                if (null == m_overclockButtonManager)
                {
                    return bResult;
                }
                // An unsupported manager stays assigned, but no click handlers are hooked to it.
                pbStopService = !m_overclockButtonManager.IsSupported;

                if (pbStopService)
                {
                    return bResult;
                }
                // Hooked once per start, because OnStart is the only path here that reaches this
                // method.
                m_overclockButtonManager.EcoButtonClick += new EventHandler(OverclockButtons_EcoButtonClick);
                m_overclockButtonManager.TurboButtonClick += new EventHandler(OverclockButtons_TurboButtonClick);
                m_overclockButtonManager.NormalButtonClick += new EventHandler(OverclockButtons_NormalButtonClick);
            }
            catch
            {
                // A constructor or IsSupported exception is treated as unsupported.
                bResult = false;
                pbStopService = true;
            }
            return bResult;
        }
        
        /// <summary>
        /// Returns false when there is no manager or it is unsupported, otherwise the manager's own
        /// Enable result; callers ignore the value.
        /// </summary>
        bool EnableEcoTurboButton(bool bEnable)
        {
            bool bResult = false;

            if (null == m_overclockButtonManager)
            {
                return bResult;
            }
            if (!m_overclockButtonManager.IsSupported)
            {
                return bResult;
            }

            bResult = m_overclockButtonManager.Enable(bEnable);

            return bResult;
        }

        /// <summary>
        /// Reads the board's button mode, converts it to a QuickBoost level and applies it unless
        /// the level is Undefined, Default or TurboMode; with EcoTurboModesConverter, ECO gives
        /// PowerSaving and Turbo gives PerformanceMode, which are applied, while Normal gives
        /// Default and returns false without a change.
        /// </summary>
        bool SetupSmartBoost4EcoTurboButton(bool bSkipSetupQuickBoost = false)
        {
            bool bResult = false;

            Norrano.WmiAcpi.Overclock.Buttons.EcoTurboModes currentEcoTurboMode = Norrano.WmiAcpi.Overclock.Buttons.EcoTurboModes.Normal;
            Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels newLevel = Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.Undefined;

            if (null == m_overclockButtonManager)
            {
                return bResult;
            }
            if (!m_overclockButtonManager.IsSupported)
            {
                return bResult;
            }
            try
            {
                m_overclockButtonManager.ReadMode(out currentEcoTurboMode);
                newLevel = EcoTurboModesConverter.To(currentEcoTurboMode);
                switch (newLevel)
                {
                    case Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.Undefined:
                    case Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.Default:
                    case Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.TurboMode:
                        return bResult;
                    default:
                        break;
                }
                // A true skip flag reports success without applying the level; every call in this
                // class uses the default false.
                bResult = bSkipSetupQuickBoost;
                if (bResult)
                {
                    return bResult;
                }

                // Fails quietly with false if the engine or QuickBoost module is not ready.
                bResult = SetupQuickBoost(newLevel);
            }
            catch(Exception e)
            {
                this.eventLog1.WriteEntry(e.ToString());
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Writes a fixed entry to the event log and does nothing else.
        /// </summary>
        private void OverclockButtons_TestNotified(object sender, EventArgs e)
        {
            this.eventLog1.WriteEntry(@"OverclockButtons_TestNotified enter");
        }
        /// <summary>
        /// Writes a fixed entry to the event log and does nothing else.
        /// </summary>
        private void OverclockButtons_OCPanelNotified(object sender, EventArgs e)
        {
            this.eventLog1.WriteEntry(@"OverclockButtons_OCPanelNotified enter");

        }
        /// <summary>
        /// Takes the step direction from the event arguments instead of from a fixed panel button.
        /// </summary>
        private void OverclockButtons_RatioClick(object sender, Norrano.WmiAcpi.Overclock.Buttons.OverclockButtonClickEventArgs e)
        {
            SetupRatio(e.IncreaseValue);
        }
        /// <summary>
        /// Passes both the direction and the gear state from the event arguments to SetupBaseClock.
        /// </summary>
        private void OverclockButtons_BaseClockClick(object sender, Norrano.WmiAcpi.Overclock.Buttons.OverclockButtonClickEventArgs e)
        {
            SetupBaseClock(e.IncreaseValue, e.GearPressed);
        }
        /// <summary>
        /// Applies PowerSaving unless this click arrives while the suspend flag is set.
        /// </summary>
        private void OverclockButtons_EcoButtonClick(object sender, EventArgs e)
        {
          // The first click after a suspend only clears the flag and is ignored.
          if (true == this.KeepResumeStatus)
            {
                this.KeepResumeStatus = false;
                return;
            }    //
            // Set QuickBoost PowerSaving level
            //

            Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels newLevel = Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.PowerSaving;

            if (false == SetupQuickBoost(newLevel))
            {
                this.eventLog1.WriteEntry("Setup QuickBoostLevels.PowerSaving is failed");
            }
        }
        /// <summary>
        /// Compares the engine's estimated CPU frequency at Default and at PerformanceMode, and
        /// applies PerformanceMode only when its estimate is strictly higher. For example,
        /// estimates of 4.0 and 4.0 apply Default, while 4.0 and 4.2 apply PerformanceMode.
        /// </summary>
        private void OverclockButtons_TurboButtonClick(object sender, EventArgs e)
        {
          // The first click after a suspend only clears the flag and is ignored.
          if (true == this.KeepResumeStatus)
            {
                this.KeepResumeStatus = false;
                return;
            }            
           //
            // Set QuickBoost level for the turbo button
            //
            float presetTurboModeFrequency = 0.0f;
            float currentTurboModeFrequency = 0.0f;
            //
            // Checking VeldeNo Engine
            //
            if (null == m_veldeNoEngineManager)
            {
                // The same readiness checks as SetupQuickBoost are repeated because the frequency
                // estimates need the QuickBoost module before any level is chosen.
                return;
            }
            if (false == m_veldeNoEngineManager.IsInstall())
            {
                return;
            }
            if (m_veldeNoEngineManager.Status != System.ServiceProcess.ServiceControllerStatus.Running)
            {
                return;
            }
            if (null == m_quickBoostControlManager)
            {
                return;
            }
            if (!m_quickBoostControlManager.IsSupported)
            {
                return;
            }
            try
            {
                // An exception from either estimate is logged, and no level is set.
                m_quickBoostControlManager.GetCpuFrequencyEstermation(Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.Default, out presetTurboModeFrequency);
                m_quickBoostControlManager.GetCpuFrequencyEstermation(Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.PerformanceMode, out currentTurboModeFrequency);
                // Equal estimates count as no gain, so Default is kept.
                if (currentTurboModeFrequency <= presetTurboModeFrequency)
                {
                    // The SetupQuickBoost result is not checked here, unlike in the eco and normal
                    // handlers.
                    SetupQuickBoost(Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.Default);
                }
                else
                {
                    SetupQuickBoost(Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.PerformanceMode);
                }
            }
            catch (Exception err)
            {
                this.eventLog1.WriteEntry(err.ToString());
            }
        }
        /// <summary>
        /// Applies the Default level unless this click arrives while the suspend flag is set.
        /// </summary>
        private void OverclockButtons_NormalButtonClick(object sender, EventArgs e)
        {
          // The first click after a suspend only clears the flag and is ignored.
          if (true == this.KeepResumeStatus)
            {
                this.KeepResumeStatus = false;
                return;
            }            
           //
            // Set QuickBoost default level
            //

            Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels newLevel = Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.Default;
            if (false == SetupQuickBoost(newLevel))
            {
                this.eventLog1.WriteEntry("Setup QuickBoostLevels.Default is failed");
            }
        }

        /// <summary>
        /// Returns false, without throwing, when the engine is missing, not installed or not
        /// running, when the QuickBoost module is missing or unsupported, or when the level is
        /// Undefined. Otherwise it applies the level through the real-time or the normal setter and
        /// returns true if no exception occurs.
        /// </summary>
        bool SetupQuickBoost(Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels newLevel)
        {
            bool bResult = false;

            //
            // Checking VeldeNo Engine
            //
            if (null == m_veldeNoEngineManager)
            {
                return bResult;
            }
            if (false == m_veldeNoEngineManager.IsInstall())
            {
                return bResult;
            }
            if (m_veldeNoEngineManager.Status != System.ServiceProcess.ServiceControllerStatus.Running)
            {
                return bResult;
            }
            if (null == m_quickBoostControlManager)
            {
                return bResult;
            }
            if (!m_quickBoostControlManager.IsSupported)
            {
                return bResult;
            }
            if(Norrano.VeldeNo.Common.Overclock.QuickBoost.QuickBoostLevels.Undefined == newLevel)
            {
                return bResult;
            }

            try
            {
                // The module's RealTimeOverclock property chooses which setter applies the level.
                if (m_quickBoostControlManager.RealTimeOverclock)
                {
                    // Set new level to quickboost.
                    m_quickBoostControlManager.SetLevel_RealTime(newLevel);
                }
                else
                {
                    // Set new level to quickboost.
                    m_quickBoostControlManager.SetLevel(newLevel);
                }
                bResult = true;
            }
            catch(Exception e)
            {
                this.eventLog1.WriteEntry(e.ToString());
                bResult = false;
            }
            return bResult;
        }

        #endregion Buttons methods/events

        #region Buttons with OCPanel methods/events
        /// <summary>
        /// Creates the panel manager only for Type2 and hooks its six buttons; the out flag is
        /// false only when the manager exists and is supported.
        /// </summary>
        bool InitOverclockPanelObjects(Norrano.WmiAcpi.ACPIMethodTypes currentACPIMethodType, out bool pbStopService)
        {
            Norrano.WmiAcpi.ACPIMethodTypes currentSmartPerformanceVersion = Norrano.WmiAcpi.ACPIMethodTypes.Undefined;
            bool bResult = false;

            // Starts as true so that every type except Type2 requests a stop from the panel side.
            pbStopService = true;

            currentSmartPerformanceVersion = currentACPIMethodType;

            try
            {
                switch (currentSmartPerformanceVersion)
                {
                    case Norrano.WmiAcpi.ACPIMethodTypes.Type2:
                        {
                            m_overclockPanelManager = new Norrano.WmiAcpi.Overclock.Management.Buttons.OverclockPanelManagement();
                            bResult = true;
                        }
                        break;
                    default:
                        {
                            m_overclockPanelManager = null;
                        }
                        break;
                }
                if (null == m_overclockPanelManager)
                {
                    return bResult;
                }
                // An unsupported panel stays assigned, but no handlers are hooked to it.
                pbStopService = !m_overclockPanelManager.IsSupported;

                if (pbStopService)
                {
                    return bResult;
                }
                // Ratio buttons step the ratio by one; the BCLK buttons step the base clock by
                // 0.1, and the gear variants by 1.
                m_overclockPanelManager.RatioDownButtonClick += new EventHandler(OverclockPanelManagement_RatioDownButtonClick);
                m_overclockPanelManager.RatioUpButtonClick += new EventHandler(OverclockPanelManagement_RatioUpButtonClick);
                m_overclockPanelManager.BCLKDownButtonClick += new EventHandler(OverclockPanelManagement_BCLKDownButtonClick);
                m_overclockPanelManager.BCLKUpButtonClick += new EventHandler(OverclockPanelManagement_BCLKUpButtonClick);
                m_overclockPanelManager.BCLKGearDownButtonClick += new EventHandler(OverclockPanelManagement_BCLKGearDownButtonClick);
                m_overclockPanelManager.BCLKGearUpButtonClick += new EventHandler(OverclockPanelManagement_BCLKGearUpButtonClick);
            }
            catch
            {
                bResult = false;
                pbStopService = true;
            }
            return bResult;
        }
        /// <summary>
        /// Follows the same pattern as EnableEcoTurboButton; it returns false on AMD boards, where
        /// no panel manager exists.
        /// </summary>
        bool EnableOverclockPanel(bool bEnable)
        {
            bool bResult = false;

            if (null == m_overclockPanelManager)
            {
                return bResult;
            }
            if (!m_overclockPanelManager.IsSupported)
            {
                return bResult;
            }

            bResult = m_overclockPanelManager.Enable(bEnable);

            return bResult;
        }

        private void OverclockPanelManagement_RatioDownButtonClick(object sender, EventArgs e)
        {
            bool bIncreaseValue = false;
            SetupRatio(bIncreaseValue);
        }
        private void OverclockPanelManagement_RatioUpButtonClick(object sender, EventArgs e)
        {
            bool bIncreaseValue = true;
            SetupRatio(bIncreaseValue);
        }
        private void OverclockPanelManagement_BCLKDownButtonClick(object sender, EventArgs e)
        {
            bool bIncreaseValue = false;
            bool bGearPressd = false;
            SetupBaseClock(bIncreaseValue, bGearPressd);
        }
        private void OverclockPanelManagement_BCLKUpButtonClick(object sender, EventArgs e)
        {
            bool bIncreaseValue = true;
            bool bGearPressd = false;
            SetupBaseClock(bIncreaseValue, bGearPressd);
        }
        /// <summary>
        /// The gear variants pass true, which makes SetupBaseClock step by 1 instead of 0.1.
        /// </summary>
        private void OverclockPanelManagement_BCLKGearDownButtonClick(object sender, EventArgs e)
        {
            bool bIncreaseValue = false;
            bool bGearPressd = true;
            SetupBaseClock(bIncreaseValue, bGearPressd);
        }
        private void OverclockPanelManagement_BCLKGearUpButtonClick(object sender, EventArgs e)
        {
            bool bIncreaseValue = true;
            bool bGearPressd = true;            
            SetupBaseClock(bIncreaseValue, bGearPressd);
        }
        #endregion Buttons with OCPanel methods/events

        #region overclock methods/events
        /// <summary>
        /// Creates the control modules only while the engine is installed and running, and keeps
        /// existing ones on repeated calls, so a second Running event does not replace them.
        /// </summary>
        void InitEngineObjects()
        {
            if (null == m_veldeNoEngineManager)
            {
                return;
            }
            //
            // Checking VeldeNo Engine
            //
            if (false == m_veldeNoEngineManager.IsInstall())
            {
                return;
            }
            if (m_veldeNoEngineManager.Status != ServiceControllerStatus.Running)
            {
                return;
            }

            try
            {
                if (null == m_overclockBasicControlManager)
                {
                    m_overclockBasicControlManager = new Norrano.Engine.VeldeNo.Overclock.OverclockBasicControlModule();
                }
                if (null == m_quickBoostControlManager)
                {
                    m_quickBoostControlManager = new Norrano.Engine.VeldeNo.Overclock.QuickBoostControlModule();
                }
                if (null == m_overclockLock)
                {
                    m_overclockLock = new object();
                }
            }
            catch
            {
                // Rethrown to InitAllObjects, whose callers log the error or stop the service.
                throw;
            }
        }

        /// <summary>
        /// Drops the module references without disposing them; until InitEngineObjects runs again,
        /// every overclock handler returns early.
        /// </summary>
        void FreeEngineObjects()
        {
            if(null != m_overclockBasicControlManager)
            {
                m_overclockBasicControlManager = null;
            }
            if (null != m_quickBoostControlManager)
            {
                m_quickBoostControlManager = null;
            }            
        }

        /// <summary>
        /// Runs the deferred setup once the engine is running; any failure is logged and stops this
        /// service.
        /// </summary>
        private void VeldeNoEngineService_Running(object sender, EventArgs e)
        {
            try
            {
                InitAllObjects();
                SetupSmartBoost4EcoTurboButton();
            }
            catch(Exception ex)
            {
                this.eventLog1.WriteEntry(ex.ToString());
                Stop();
            }
            
        }

        /// <summary>
        /// Releases the modules and stops this service, so it also stops whenever the engine stops.
        /// </summary>
        private void VeldeNoEngineService_Stopped(object sender, EventArgs e)
        {
            FreeEngineObjects();
            Stop();
            
        }

        /// <summary>
        /// Asks the engine to start and logs any failure as an Error entry.
        /// </summary>
        void HandleThread4StartVeldeNoEngine()
        {
            try
            {
                if (null != m_veldeNoEngineManager)
                {
                    m_veldeNoEngineManager.Start();
                }
            }
            catch (Exception e)
            {
                this.eventLog1.WriteEntry(e.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Handles the single tick of the delayed-start timer set up in OnStart.
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, and AutoReset is true by
        /// default, so the timer is stopped first to keep it from firing again.
        /// </summary>
        void StartEngineTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer timer = null;
            timer = sender as System.Timers.Timer;

            // Only a Timer sender can be stopped, so any other sender leaves the method before the
            // start request.
            if (null == timer)
            {
                //
                // There is a error happened, so disable all functions.
                //
                return;
            }
            timer.Stop();
            try
            {
                if(null != m_veldeNoEngineManager)
                {
                    // The engine's Running event then triggers setup through
                    // VeldeNoEngineService_Running.
                    m_veldeNoEngineManager.Start();
                }             
            }
            catch (Exception ex)
            {
                this.eventLog1.WriteEntry(ex.ToString(), EventLogEntryType.Error);
            }
        }
 
        /// <summary>
        /// Reads the current ratio and its range, steps by one and clamps to [BaseValue,
        /// MaximumValue] before writing. For example, 40 with a maximum of 45 goes up to 41, while
        /// 45 up gives 46 and is clamped to 45; 38 down with a base of 38 is clamped back to 38.
        /// </summary>
        void SetupRatio(bool bIncreaseValue)
        {
            bool bResult = false;

            UInt32 currentRatio = 0;
            UInt32 newRatio = 0;
            Norrano.VeldeNo.Common.TuningValueRange valueRange = null;
            //
            // Checking VeldeNo Engine
            //
            if (null == m_veldeNoEngineManager)
            {
                return;
            }
            if (false == m_veldeNoEngineManager.IsInstall())
            {
                return;
            }
            if (m_veldeNoEngineManager.Status != System.ServiceProcess.ServiceControllerStatus.Running)
            {
                return;
            }
            if (null == m_overclockBasicControlManager)
            {
                return;
            }
            //
            // VeldeNo Engine is ready, code logic here
            //

            try
            {
                // Allocated before the call because it is passed by ref for the module to fill.
                valueRange = new Norrano.VeldeNo.Common.TuningValueRange();

                m_overclockBasicControlManager.GetProcessorRatio(ref currentRatio, ref valueRange);
                if(bIncreaseValue)
                {
                    newRatio = currentRatio + 1;
                    if(newRatio> valueRange.MaximumValue)
                    {
                        newRatio = valueRange.MaximumValue;
                    }
                }
                else
                {
                    newRatio = currentRatio - 1;
                    if (newRatio < valueRange.BaseValue)
                    {
                        newRatio = valueRange.BaseValue;
                    }
                }
                // The success flag is not checked; only exceptions are logged.
                m_overclockBasicControlManager.SetProcessorRatio(newRatio, out bResult);


                
            }
            catch (Exception e)
            {
                this.eventLog1.WriteEntry(e.ToString());
            }
        }
        /// <summary>
        /// Reads the base clock and its first value range, scales the current, minimum and maximum
        /// values by the range Precision, steps by 0.1 or by 1 with gear, clamps, rounds to two
        /// decimals and writes the result. For example, 100.0 with a maximum of 100.5 and gear up
        /// gives 101.0, which is clamped to 100.5.
        /// </summary>
        void SetupBaseClock(bool bIncreaseValue, bool bGearPressed)
        {
            bool bResult = false;

            float minimumBaseClock = 0.0f;
            float maximumBaseClock = 0.0f;
            float currentBaseClock = 0.0f;
            float fNewValue = 0.0f;
            float fTargetValue = 0.0f;
           
            Norrano.VeldeNo.Common.TuningConfigData currentBaseClockValue = null;
            //
            // Checking VeldeNo Engine
            //
            if (null == m_veldeNoEngineManager)
            {
                return;
            }
            if (false == m_veldeNoEngineManager.IsInstall())
            {
                return;
            }
            if (m_veldeNoEngineManager.Status != System.ServiceProcess.ServiceControllerStatus.Running)
            {
                return;
            }
            if (null == m_overclockBasicControlManager)
            {
                return;
            }
            // A read-only clock setting makes the button press do nothing.
            if(m_overclockBasicControlManager.IsIccReadOnly)
            {
                return;
            }
            //
            // VeldeNo Engine is ready, code logic here
            //

            try
            {

                m_overclockBasicControlManager.GetProcessorBaseClock(out currentBaseClockValue);
                if(null == currentBaseClockValue)
                {
                    return;
                }
                // The step is held as a double but cast back to float when applied; the rounding
                // below absorbs float error, for example 100.09999 becomes 100.1.
                Double offsetValue = 0.1f;
                offsetValue = bGearPressed ? 1f : 0.1f;

                // Returns early when there are no ranges, because every later read uses
                // ValueRanges[0].
                if (0 == currentBaseClockValue.ValueRanges.Count)
                {
                    return;
                }
                currentBaseClock = Norrano.Maths.BasicMath.Division(currentBaseClockValue.CurrentValue, currentBaseClockValue.ValueRanges[0].Precision);
                // A zero current, minimum or maximum is treated as an unusable reading, and
                // nothing is written.
                if (0 == currentBaseClock)
                {
                    return;
                }
                minimumBaseClock = Norrano.Maths.BasicMath.Division(currentBaseClockValue.ValueRanges[0].BaseValue, currentBaseClockValue.ValueRanges[0].Precision);
                if(0 == minimumBaseClock)
                {
                    return;
                }
                maximumBaseClock = Norrano.Maths.BasicMath.Division(currentBaseClockValue.ValueRanges[0].MaximumValue, currentBaseClockValue.ValueRanges[0].Precision);
                if(0 == maximumBaseClock)
                {
                    return;
                }

                // A range with equal minimum and maximum cannot be adjusted.
                if (minimumBaseClock == maximumBaseClock)
                {
                    return;
                }

                if (bIncreaseValue)
                {
                    fNewValue = currentBaseClock + (float)offsetValue;
                    if (fNewValue > maximumBaseClock)
                    {
                        fNewValue = maximumBaseClock;
                    }
                }
                else
                {
                    fNewValue = currentBaseClock - (float)offsetValue;
                    if (fNewValue < minimumBaseClock)
                    {
                        fNewValue = minimumBaseClock;
                    }
                }
                // Rounds to two decimal places with midpoint values away from zero, for example
                // 100.125 gives 100.13.
                fTargetValue = Convert.ToSingle(Math.Round(fNewValue, 2, MidpointRounding.AwayFromZero));
                // The success flag is not checked; only exceptions are logged.
                m_overclockBasicControlManager.SetProcessorBaseClock(fTargetValue, out bResult);
            }
            catch(Exception e)
            {
                this.eventLog1.WriteEntry(e.ToString());
            }
        }
        #endregion overclock methods/events

        #region System.ComponentModel.IContainer Support

        /// <summary>
        /// Disposes the container when disposing is true and it is set, then defers to ServiceBase.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets ServiceName to the name the installer registers; the EventLog created here is
        /// replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.eventLog1 = new System.Diagnostics.EventLog();
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();
            // 
            // OcButtonService
            // 
            this.ServiceName = @"OcButtonService";
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();

        }
        #endregion System.ComponentModel.IContainer Support
    }
}
