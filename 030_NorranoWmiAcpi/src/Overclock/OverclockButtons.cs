/*
 * Exposes an overclocking panel's firmware interface over WMI. The constructor subscribes to
 * OCPanel_EventULong events, then reads the instance name, ASL version and capability bits through
 * the base class and derives IsSupport from them. Each public action checks its own capability
 * bits before passing a named method and a uint value to UpdateDataToBios or RetrieveDataFromBios.
 * Incoming event codes become typed events: ratio and base-clock presses carry direction and gear
 * flags in OverclockButtonClickEventArgs, while mode, panel and test codes raise plain events.
 * IsSupport and Capability are set while constructing and read by every later call.
 */
namespace Norrano.WmiAcpi.Overclock {
    using System;
    using System.Management;

    /// <summary>
    /// Carries the direction and gear flags of a button press. The event handler sets both flags
    /// for every ratio and base-clock code.
    /// </summary>
    public class OverclockButtonClickEventArgs : System.EventArgs {
        public bool IncreaseValue { get; set; }
        public bool GearPressed { get; set; }

        public OverclockButtonClickEventArgs() : base() {
        }
    }

    /// <summary>
    /// The member order defines the integer codes read from the event's ULong property, from Test =
    /// 0 to NormalMode = 10. EcoTurboButtons also uses the count of these names as its accepted
    /// range, so reordering or adding members changes how both classes read incoming codes.
    /// </summary>
    public enum OverclockButtonTypes : int {
        Test = 0,
        OCPanel,
        RatioDown,
        RatioUp,
        BclkDownWithGear,
        BclkUpWithGear,
        BclkDown,
        BclkUp,
        EcoMode,
        TurboMode,
        NormalMode
    }
    
    /// <summary>
    /// Handler type used by RatioClick and BaseClockClick.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    public delegate void OverclockButtonClickEventHandler(object sender, OverclockButtonClickEventArgs e);

    
    public class OverclockButtons : OCPanelMethodBase {

        public event EventHandler TestNotified;
        public event EventHandler OCPanelNotified;
        public event OverclockButtonClickEventHandler RatioClick;
        public event OverclockButtonClickEventHandler BaseClockClick;
        public event EventHandler EcoButtonClick;
        public event EventHandler TurboButtonClick;
        public event EventHandler NormalButtonClick;
        
        public OverclockButtons() : base() {
            bool b = false;
            uint pAslVersion = 0;
            uint pCapablity = 0;
            bool isUpdated = false;
            string wmiInstanceName = string.Empty;


            // These defaults stay in place when the watcher fails and the constructor returns
            // early, leaving IsSupport false and Capability 0.
            this.WmiNamespace = @"root\WMI";
            this.InstanceName = string.Empty;
            this.AslVersion = 0;
            this.Capability = 0;
            this.IsSupport = false;
            this.IsDisposed = false;

            b = this.InitBiosEventWatcher();
            if (b == false) {
                return;
            }

            // Support starts out true once the watcher runs. Only a nonzero ASL version lets the
            // capability check below narrow it.
            this.IsSupport = true;

            this.RetrieveInstanceName(out isUpdated, out wmiInstanceName);
            this.InstanceName = wmiInstanceName;

            this.RetrieveAslVersion(out pAslVersion);
            this.AslVersion = pAslVersion;

            this.RetrieveCapability(out pCapablity);
            this.Capability = pCapablity;
            // capability check
            if (pAslVersion > 0) {
                // Any of bits 1, 2, 4, 16 or 32 keeps support, but bit 8 alone does not. For
                // example, capability 8 with ASL version 1 gives false, while with ASL version 0
                // this check is skipped and support stays true.
                this.IsSupport = (this.Capability & 1) == 1 || (this.Capability & 2) == 2 || (this.Capability & 4) == 4 || (this.Capability & 16) == 16 || (this.Capability & 32) == 32;
            }
        }

        /// <summary>
        /// Enable or disable the OC buttons.
        /// </summary>
        /// <param name="bEnable">true to enable, false to disable.</param>
        public void EnableOCButtons(bool bEnable) {
            // Needs IsSupport and capability bit 1. When either is missing, or when the write
            // throws, the method returns silently, so callers get no sign of failure.
            if (this.IsSupport == false) {
                return;
            }

            // Check capability.
            if (this.Capability == 0) {
                return;
            }
            if ((this.Capability & 1) != 1) {
                return;
            }

            uint ucChar = 0;
            try {
                ucChar = Convert.ToUInt32(bEnable ? 1 : 0);
                this.UpdateDataToBios("OCPanel_EnableOcButton", ucChar);
            }
            catch {
            }
        }

        /// <summary>
        /// Enable/Disable the ECO/Turbo function.
        /// </summary>
        /// <param name="bEnable">true to enable, false to disable.</param>
        public bool EnableEcoTurbo(bool bEnable) {
            // Returns true only when the OCPanel_EnableEcoTurbo write completes without an
            // exception.
            bool result = false;
            uint ucChar = 0;
            if (this.IsSupport == false) {
                return result;
            }

            # region Check capability.
            if (this.Capability == 0) {
                return result;
            }
            // The request is rejected only when bits 2, 16 and 32 are all clear. For example,
            // capability 16 alone passes.
            if (((this.Capability & 2) == 0) && ((this.Capability & 16) == 0) && ((this.Capability & 32) == 0)) {
                return result;
            }
            #endregion

            try {
                ucChar = Convert.ToUInt32(bEnable ? 1 : 0);
                this.UpdateDataToBios("OCPanel_EnableEcoTurbo", ucChar);
                result = true;
            }
            catch {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sends a mode through OCPanel_SetEcoTurboMode. It is gated on bit 2 or bit 32 only, so
        /// bit 16 alone is not enough, and IsSupport is never consulted.
        /// </summary>
        public bool TurnOnLedButton(EcoTurboModes newMode) {
            bool result = false;
            uint mode = 0;
            int nCount = 0;

            # region Check capability.
            if (((this.Capability & 2) == 0) && ((this.Capability & 32) == 0)) {
                return result;
            }
            #endregion

            mode = Convert.ToUInt32(newMode);
            nCount = Enum.GetNames(typeof(EcoTurboModes)).Length;

            // EcoTurboModes has three names, so only 0, 1 and 2 are sent. For example,
            // (EcoTurboModes)5 returns false without any call.
            if (mode >= nCount) {
                return false;
            }
            
            try {
                this.UpdateDataToBios("OCPanel_SetEcoTurboMode", mode);
                result = true;
            }
            catch {
                result = false;
            }

            return result;

        }

        /// <summary>
        /// Uses the same bits 2, 16 and 32 as EnableEcoTurbo, and checks neither IsSupport nor the
        /// ASL version.
        /// </summary>
        public bool GetEcoTurboMode(out EcoTurboModes pEcoTurboMode) {
            bool result = false;
            uint mode = 0;
            int nCount = 0;
            pEcoTurboMode = EcoTurboModes.Normal;

            # region Check capability.
            if (((this.Capability & 2) == 0) && ((this.Capability & 16) == 0) && ((this.Capability & 32) == 0)) {
                return result;
            }
            #endregion

            try {
                this.RetrieveDataFromBios("OCPanel_GetEcoTurboMode", out mode);
                nCount = Enum.GetNames(typeof(EcoTurboModes)).Length;
                // A reported value of 3 or more returns false with the out value still Normal,
                // rather than being cast to an undefined mode.
                if (mode >= nCount) {
                    return result;
                }

                pEcoTurboMode = (EcoTurboModes)mode;
                result = true;
            }
            catch {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Enable or disable the EC panel in BIOS side.
        /// </summary>
        public void EnableEcPanel(bool bEnable) {
            // Needs IsSupport and capability bit 4. Failures and exceptions are dropped silently,
            // like in EnableOCButtons.
            if (this.IsSupport == false) {
                return;
            }

            # region Check capability.
            if (this.Capability == 0) {
                return;
            }
            if ((this.Capability & 4) == 0) {
                return;
            }
            #endregion

            uint ucChar = 0;
            try {
                ucChar = Convert.ToUInt32(bEnable ? 1 : 0);
                this.UpdateDataToBios("OCPanel_EnableEcPanel", ucChar);
            }
            catch {
            }
        }

        /// <summary>
        /// Subscribes to OCPanel_EventULong with a five-second watcher timeout, then starts
        /// delivery asynchronously, so handlers run later on WMI callback threads.
        /// </summary>
        protected bool InitBiosEventWatcher() {
            bool result = false;

            try {
                this.m_biosEventWatcher = new ManagementEventWatcher();

                ManagementScope scope = new ManagementScope(@"root\WMI");
                scope.Options.EnablePrivileges = true;
                scope.Connect();

                string strQuery = "Select * From OCPanel_EventULong";
                this.m_biosEventWatcher = new ManagementEventWatcher(scope, new EventQuery(strQuery));
                this.m_biosEventWatcher.EventArrived += new EventArrivedEventHandler(BiosEventWatcher_EventArrived);
                this.m_biosEventWatcher.Options.Timeout = TimeSpan.FromSeconds(5);
                this.m_biosEventWatcher.Start();
                result = true;
                // IsSupport is set in both branches, so calling this again can change support for
                // every later call.
                this.IsSupport = result;
            }
            catch {
                result = false;
                this.IsSupport = result;
            }

            return result;
        }

        protected void BiosEventWatcher_EventArrived(object sender, EventArrivedEventArgs e) {
            uint eventValue = 0;
            OverclockButtonTypes buttonType = OverclockButtonTypes.Test;
            int len = 0;

            if (this.IsSupport == false) {
                return;
            }

            try {
                // With 11 names, codes 0..10 are accepted, and larger codes are dropped before the
                // cast.
                len = Enum.GetNames(typeof(OverclockButtonTypes)).Length;
                eventValue = Convert.ToUInt32(e.NewEvent["ULong"]);

                if (eventValue >= len) {
                    return;
                }

                // Codes 2 and 3 raise RatioClick with GearPressed false. Codes 4 and 5 raise
                // BaseClockClick with GearPressed true, and codes 6 and 7 raise it with
                // GearPressed false. IncreaseValue is true for each Up code. Codes 8, 9 and 10
                // raise the eco, turbo and normal events, code 1 raises OCPanelNotified and code 0
                // raises TestNotified.
                buttonType = (OverclockButtonTypes)eventValue;
                switch (buttonType) {
                    case OverclockButtonTypes.RatioDown:
                        this.OnRatioClick(this, new OverclockButtonClickEventArgs() {GearPressed = false, IncreaseValue = false});
                        break;

                    case OverclockButtonTypes.RatioUp:
                        this.OnRatioClick(this, new OverclockButtonClickEventArgs() { GearPressed = false, IncreaseValue = true });
                        break;

                    case OverclockButtonTypes.BclkDownWithGear:
                        this.OnBaseClockClick(this, new OverclockButtonClickEventArgs() { GearPressed = true, IncreaseValue = false });
                        break;

                    case OverclockButtonTypes.BclkUpWithGear:
                        this.OnBaseClockClick(this, new OverclockButtonClickEventArgs() { GearPressed = true, IncreaseValue = true });
                        break;

                    case OverclockButtonTypes.BclkDown:
                        this.OnBaseClockClick(this, new OverclockButtonClickEventArgs() { GearPressed = false, IncreaseValue = false });
                        break;

                    case OverclockButtonTypes.BclkUp:
                        this.OnBaseClockClick(this, new OverclockButtonClickEventArgs() { GearPressed = false, IncreaseValue = true });
                        break;

                    case OverclockButtonTypes.EcoMode:
                        this.OnEcoButtonClick(this, EventArgs.Empty);
                        break;

                    case OverclockButtonTypes.TurboMode:
                        this.OnTurboButtonClick(this, EventArgs.Empty);
                        break;

                    case OverclockButtonTypes.NormalMode:
                        this.OnNormalButtonClick(this, EventArgs.Empty);
                        break;

                    case OverclockButtonTypes.OCPanel:
                        this.OnOCPanelNotified(this, EventArgs.Empty);
                        break;

                    case OverclockButtonTypes.Test:
                        this.OnTestNotified(this, EventArgs.Empty);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex) {
                 // Exceptions, including ones thrown by subscribers' handlers, are printed here
                 // instead of leaving the WMI callback.
                 Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// These four raisers are virtual, so a subclass can override them. Each one does nothing
        /// when no handler is attached.
        /// </summary>
        protected virtual void OnTestNotified(object sender, EventArgs e) {
            if (this.TestNotified == null) {
                return;
            }

            this.TestNotified(sender, e);
        }

        protected virtual void OnOCPanelNotified(object sender, EventArgs e) {
            if (this.OCPanelNotified == null) {
                return;
            }

            this.OCPanelNotified(sender, e);
        }

        protected virtual void OnRatioClick(object sender, OverclockButtonClickEventArgs e) {
            if (this.RatioClick == null) {
                return;
            }

            this.RatioClick(sender, e);
        }

        protected virtual void OnBaseClockClick(object sender, OverclockButtonClickEventArgs e) {
            if (this.BaseClockClick == null) {
                return;
            }

            this.BaseClockClick(sender, e);
        }

        /// <summary>
        /// Unlike the raisers above, the three mode raisers are private and cannot be overridden.
        /// </summary>
        private void OnEcoButtonClick(object sender, EventArgs e) {
            if (this.EcoButtonClick == null) {
                return;
            }

            this.EcoButtonClick(sender, e);
        }

        private void OnTurboButtonClick(object sender, EventArgs e) {
            if (this.TurboButtonClick == null) {
                return;
            }

            this.TurboButtonClick(sender, e);
        }

        private void OnNormalButtonClick(object sender, EventArgs e) {
            if (this.NormalButtonClick == null) {
                return;
            }

            this.NormalButtonClick(sender, e);
        }

    }

}
