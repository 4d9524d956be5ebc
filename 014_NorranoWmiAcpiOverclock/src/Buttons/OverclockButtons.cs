/*
 * Drives an overclock panel through OCPanel_* BIOS calls from OCPanelMethodBase and turns
 * OCPanel_EventULong WMI events into ratio, base clock, eco/turbo/normal, panel and test events.
 * The constructor starts the event watcher first; only when that succeeds does it read the
 * instance name, ASL version and capability word, and with a non-zero ASL version the capability
 * bits decide IsSupported. Each operation then checks its own capability bits before calling the
 * BIOS: bit 1 for the OC buttons, bit 4 for the EC panel, bits 2, 16 or 32 for enabling eco/turbo
 * and reading the mode, and bits 2 or 32 for setting it. BIOS exceptions are swallowed and
 * reported as false or ignored.
 */
namespace Norrano.WmiAcpi.Overclock.Buttons {
    using System;
    using System.Management;
    using System.Threading;

    public class OverclockButtons : OCPanelMethodBase {

        /// <summary>
        /// Starts from an empty, unsupported state, so an early return on watcher failure leaves
        /// consistent values. When the ASL version is 0, IsSupported stays true from the watcher's
        /// success whatever Capability holds.
        /// </summary>
        public OverclockButtons() : base() {
            UInt32 aslVersion = 0;
            UInt32 capability = 0;
            bool exist = false;
            string instanceName = String.Empty;

            WmiNamespace = "root\\WMI";
            InstanceName = String.Empty;
            AslVersion = 0;
            Capability = 0;
            IsSupported = false;
            IsDisposed = false;

            // If the watcher cannot start, nothing is read from the BIOS and the object stays
            // unsupported.
            if (!InitBiosEventWatcher()) {
                return;
            }

            IsSupported = true;

            // Get InstanceName
            RetrieveInstanceName(out exist, out instanceName);
            // The instance name is stored as returned, even when empty; the exist flag is not
            // consulted.
            InstanceName = instanceName;

            // Read AslVersion from BIOS
            RetrieveAslVersion(out aslVersion);
            AslVersion = aslVersion;

            // Read Capability from BIOS
            RetrieveCapability(out capability);
            // With a non-zero ASL version, a capability with none of bits 1, 2, 4, 16 or 32 set
            // (for example 0x08) makes the board unsupported.
            Capability = capability;

            // Check whether functions are supported or not
            if (aslVersion > 0) {
                // Example: capability 0x04 (EC panel only) passes this test and keeps the board
                // supported.
                IsSupported = ((Capability & 1u) == 1u)
                           || ((Capability & 4u) == 4u)
                           || ((Capability & 2u) == 2u)
                           || ((Capability & 16u) == 16u)
                           || ((Capability & 32u) == 32u);
            }
        }

        public event EventHandler TestNotified;
        public event EventHandler OCPanelNotified;
        public event OverclockButtonClickEventHandler RatioClick;
        public event OverclockButtonClickEventHandler BaseClockClick;
        public event EventHandler EcoButtonClick;
        public event EventHandler TurboButtonClick;
        public event EventHandler NormalButtonClick;

        /// <summary>
        /// Writes 1 or 0 through OCPanel_EnableOcButton only when capability bit 1 is set; since
        /// nothing is returned, every refusal and every BIOS exception is silent to the caller.
        /// </summary>
        public void EnableOCButtons(bool bEnable) {
            UInt32 val = 0;
            if (!IsSupported) {
                return;
            }

            if (Capability == 0x00) {
                return;
            }

            if ((Capability & 1u) != 1u) {
                return;
            }

            try {
                val = Convert.ToUInt32(bEnable ? 1 : 0);
                UpdateDataToBios("OCPanel_EnableOcButton", val);
            }
            catch {
            }
        }

        /// <summary>
        /// Proceeds when any of bits 2, 16 or 32 is set: for example capability 0x10 passes, while
        /// 0x05 (bits 1 and 4) returns false with no BIOS call.
        /// </summary>
        public bool EnableEcoTurbo(bool bEnable) {
            bool bOperationResult = false;
            UInt32 val = 0;

            if (!IsSupported) {
                return bOperationResult;
            }

            if (Capability == 0x00) {
                return bOperationResult;
            }

            if (((Capability & 2u) != 2u) &&
                ((Capability & 16u) != 16u) &&
                ((Capability & 32u) != 32u)) {
                return bOperationResult;
            }

            try {
                val = Convert.ToUInt32(bEnable ? 1 : 0);
                UpdateDataToBios("OCPanel_EnableEcoTurbo", val);
                bOperationResult = true;
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// Needs bit 2 or 32; unlike EnableEcoTurbo, bit 16 alone is refused, so capability 0x10
        /// returns false. IsSupported is not checked. The mode is sent as its numeric enum value,
        /// not through EcoTurboModeConvertor, and is refused when that value is not below the
        /// number of EcoTurboModes names.
        /// </summary>
        public bool TurnOnLedButton(EcoTurboModes newMode) {
            bool bOperationResult = false;
            UInt32 val = 0;
            int maskMaxValue = 0;

            if (((Capability & 2u) != 2u) &&
                ((Capability & 32u) != 32u)) {
                return bOperationResult;
            }

            val = Convert.ToUInt32(newMode);
            maskMaxValue = Enum.GetNames(typeof(EcoTurboModes)).Length;
            if (val >= maskMaxValue) {
                return bOperationResult;
            }

            try {
                UpdateDataToBios("OCPanel_SetEcoTurboMode", val);
                bOperationResult = true;
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// Gated on the same bits as EnableEcoTurbo, without an IsSupported check. The raw value is
        /// cast straight to EcoTurboModes instead of going through EcoTurboModeConvertor; a value
        /// at or above the number of enum names returns false with the mode left at Normal.
        /// </summary>
        public bool GetEcoTurboMode(out EcoTurboModes pEcoTurboMode) {
            bool bOperationResult = false;
            UInt32 value = 0;
            int maskMaxValue = 0;
            pEcoTurboMode = EcoTurboModes.Normal;

            if (((Capability & 2u) != 2u) &&
                ((Capability & 16u) != 16u) &&
                ((Capability & 32u) != 32u)) {
                return bOperationResult;
            }

            try {
                RetrieveDataFromBios("OCPanel_GetEcoTurboMode", out value);
                maskMaxValue = Enum.GetNames(typeof(EcoTurboModes)).Length;
                if (value >= maskMaxValue) {
                    return bOperationResult;
                }

                pEcoTurboMode = (EcoTurboModes)value;
                bOperationResult = true;
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// Writes 1 or 0 through OCPanel_EnableEcPanel only when capability bit 4 is set; refusals
        /// and exceptions are silent.
        /// </summary>
        public void EnableEcPanel(bool bEnable) {
            UInt32 val = 0;
            if (!IsSupported) {
                return;
            }

            if (Capability == 0x00) {
                return;
            }

            if ((Capability & 4u) != 4u) {
                return;
            }

            try {
                val = Convert.ToUInt32(bEnable ? 1 : 0);
                UpdateDataToBios("OCPanel_EnableEcPanel", val);
            }
            catch {
            }
        }

        /// <summary>
        /// Subscribes to OCPanel_EventULong in root\WMI with privileges enabled and writes the
        /// outcome to IsSupported on both paths. The constructor calls this before any other BIOS
        /// access, so its result alone decides whether the BIOS is queried at all.
        /// </summary>
        protected bool InitBiosEventWatcher() {
            bool bOperationResult = false;
            try {
                m_biosEventWatcher = new ManagementEventWatcher();

                String queryLanguage;

                ManagementScope msc = new ManagementScope("root\\WMI");
                msc.Options.EnablePrivileges = true;
                msc.Connect();

                queryLanguage = "Select * From OCPanel_EventULong";
                m_biosEventWatcher = new ManagementEventWatcher(msc, new EventQuery(queryLanguage));
                m_biosEventWatcher.EventArrived
                    += new EventArrivedEventHandler(BiosEventWatcher_EventArrived);
                m_biosEventWatcher.Options.Timeout = TimeSpan.FromSeconds(5);
                m_biosEventWatcher.Start();
                bOperationResult = true;

                IsSupported = bOperationResult;
            }
            catch {
                bOperationResult = false;
                IsSupported = bOperationResult;
            }

            return bOperationResult;
        }

        /// <summary>
        /// Reads ULong from each event, drops values at or above the number of OverclockButtonTypes
        /// names and casts the rest. Ratio presses raise RatioClick with GearPressed false; base
        /// clock presses raise BaseClockClick, with GearPressed true only for the WithGear values;
        /// IncreaseValue is true for the Up values. Exceptions are printed to the console so they
        /// do not escape into the WMI watcher.
        /// </summary>
        protected void BiosEventWatcher_EventArrived(object sender, EventArrivedEventArgs e) {
            UInt32 val = 0;
            OverclockButtonTypes clickEvent = OverclockButtonTypes.Test;
            int maskMaxValue = 0;

            if (!IsSupported) {
                return;
            }

            try {
                maskMaxValue = Enum.GetNames(typeof(OverclockButtonTypes)).Length;
                val = Convert.ToUInt32(e.NewEvent["ULong"]);
                if (val >= maskMaxValue) {
                    return;
                }

                clickEvent = (OverclockButtonTypes)val;

                switch (clickEvent) {
                    case OverclockButtonTypes.RatioDown:
                        OnRatioClick(this, new OverclockButtonClickEventArgs() { GearPressed = false, IncreaseValue = false });
                        break;
                    case OverclockButtonTypes.RatioUp:
                        OnRatioClick(this, new OverclockButtonClickEventArgs() { GearPressed = false, IncreaseValue = true });
                        break;
                    case OverclockButtonTypes.BclkDownWithGear:
                        OnBaseClockClick(this, new OverclockButtonClickEventArgs() { GearPressed = true, IncreaseValue = false });
                        break;
                    case OverclockButtonTypes.BclkUpWithGear:
                        OnBaseClockClick(this, new OverclockButtonClickEventArgs() { GearPressed = true, IncreaseValue = true });
                        break;
                    case OverclockButtonTypes.BclkDown:
                        OnBaseClockClick(this, new OverclockButtonClickEventArgs() { GearPressed = false, IncreaseValue = false });
                        break;
                    case OverclockButtonTypes.BclkUp:
                        OnBaseClockClick(this, new OverclockButtonClickEventArgs() { GearPressed = false, IncreaseValue = true });
                        break;
                    case OverclockButtonTypes.EcoMode:
                        OnEcoButtonClick(this, EventArgs.Empty);
                        break;
                    case OverclockButtonTypes.TurboMode:
                        OnTurboButtonClick(this, EventArgs.Empty);
                        break;
                    case OverclockButtonTypes.NormalMode:
                        OnNormalButtonClick(this, EventArgs.Empty);
                        break;
                    case OverclockButtonTypes.OCPanel:
                        OnOCPanelNotified(this, EventArgs.Empty);
                        break;
                    case OverclockButtonTypes.Test:
                        OnTestNotified(this, EventArgs.Empty);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex) {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The test, panel, ratio and base clock raisers are virtual, so subclasses can override
        /// them; the eco/turbo/normal raisers below are private.
        /// </summary>
        protected virtual void OnTestNotified(object sender, EventArgs e) {
            if (TestNotified != null) {
                TestNotified(sender, e);
            }
        }

        protected virtual void OnOCPanelNotified(object sender, EventArgs e) {
            if (OCPanelNotified != null) {
                OCPanelNotified(sender, e);
            }
        }

        protected virtual void OnRatioClick(object sender, OverclockButtonClickEventArgs e) {
            if (RatioClick != null) {
                RatioClick(sender, e);
            }
        }

        protected virtual void OnBaseClockClick(object sender, OverclockButtonClickEventArgs e) {
            if (BaseClockClick != null) {
                BaseClockClick(sender, e);
            }
        }

        /// <summary>
        /// Each raiser checks for subscribers first, so an event nobody listens to is skipped.
        /// </summary>
        private void OnEcoButtonClick(object sender, EventArgs e) {
            if (EcoButtonClick != null) {
                EcoButtonClick(sender, e);
            }
        }

        private void OnTurboButtonClick(object sender, EventArgs e) {
            if (TurboButtonClick != null) {
                TurboButtonClick(sender, e);
            }
        }

        private void OnNormalButtonClick(object sender, EventArgs e) {
            if (NormalButtonClick != null) {
                NormalButtonClick(sender, e);
            }
        }
    }

}
