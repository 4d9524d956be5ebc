/*
 * Reads and writes an eco/turbo/normal mode through named BIOS calls from GAS1AcpiMethodBase, and
 * turns WMI events from root\WMI into three click events. The constructor gates everything: it
 * needs an instance name, then a capability word with bit 0x0400 set, then a running event
 * watcher; if any step fails, IsSupported is false and Enable, ReadMode and WriteMode return false
 * without touching the BIOS. Mode values pass through EcoTurboModeConvertor, so raw 0, 1 and 2
 * stand for Normal, ECO and Turbo. Click events are raised from the watcher's callback, so
 * subscribers run on whatever thread WMI uses for it.
 */
namespace Norrano.WmiAcpi.Overclock.Buttons {
    using System;
    using System.Management;

    public class EcoTurboButtons : GAS1AcpiMethodBase {

        #region Constants

        // Hardware owns the VALs below, don't change them
        protected const UInt32 VAL_CAPABILITY_MASK = 0x0400;

        #endregion

        public EcoTurboButtons()
            : base() {
            UInt32 capability = 0;
            bool exist = false;
            string instanceName = String.Empty;

            // Get InstanceName
            RetrieveInstanceName(out exist, out instanceName);
            // Whitespace-only names count as missing; on this early return Capability and
            // IsSupported are not assigned here and keep whatever the base constructor left.
            if (String.IsNullOrEmpty(instanceName) || String.IsNullOrWhiteSpace(instanceName)) {
                return;
            }
            InstanceName = instanceName;
            
            // Read capability from BIOS
            RetrieveCapability(out capability);
            Capability = capability;
            // Example: capability 0x0C00 has bit 0x0400 set, so IsSupported becomes true; 0x0800
            // alone fails the test.
            IsSupported = ((Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK);

            // The watcher is started only for supported boards, so no WMI subscription is made
            // otherwise.
            if (!IsSupported) {
                return;
            }

            // Init Wmi Event Watcher
            if (!InitBiosEventWatcher()) {
                IsSupported = false;
            }
        }

        public event EventHandler EcoButtonClick;
        public event EventHandler TurboButtonClick;
        public event EventHandler NormalButtonClick;

        /// <summary>
        /// Writes 1 or 0 through the ETBEnable call; an exception from the BIOS write is reported
        /// as false instead of being thrown.
        /// </summary>
        public bool Enable(bool bEnable) {
            bool bOperationResult = false;
            UInt32 VAL = 0x00;
            if (!IsSupported) {
                return bOperationResult;
            }

            try {
                VAL = Convert.ToUInt32(bEnable ? 1 : 0);
                UpdateDataToBios("ETBEnable", VAL);
                bOperationResult = true;
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// pCurrentMode is Normal on every failure path, so callers must check the return value to
        /// tell a real Normal from a failure; raw values other than 1 and 2 also read as Normal.
        /// </summary>
        public bool ReadMode(out EcoTurboModes pCurrentMode) {
            bool bOperationResult = false;
            UInt32 rawMode = 0;
            pCurrentMode = EcoTurboModes.Normal;

            if (!IsSupported) {
                return bOperationResult;
            }

            bOperationResult = RetrieveMode(out rawMode);
            if (!bOperationResult) {
                return bOperationResult;
            }

            pCurrentMode = EcoTurboModeConvertor.ToMode(rawMode);

            return bOperationResult;
        }

        /// <summary>
        /// ToValue yields only 0, 1 or 2, so UpdateMode's range check never refuses a value coming
        /// from here.
        /// </summary>
        public bool WriteMode(EcoTurboModes newMode) {
            bool bOperationResult = false;
            UInt32 VAL = 0x00;

            if (!IsSupported) {
                return bOperationResult;
            }

            VAL = EcoTurboModeConvertor.ToValue(newMode);
            bOperationResult = UpdateMode(VAL);
            return bOperationResult;
        }

        /// <summary>
        /// Reads the raw mode through ETBGetMode; on an exception the out value is reset to 0,
        /// which ToMode turns into Normal.
        /// </summary>
        protected virtual bool RetrieveMode(out UInt32 pCurrentMode) {
            bool bOperationResult = false;
            pCurrentMode = 0x00;

            if (!IsSupported) {
                return bOperationResult;
            }

            try {
                RetrieveDataFromBios("ETBGetMode", out pCurrentMode);
                bOperationResult = true;
            }
            catch {
                pCurrentMode = 0x00;
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// Accepts only raw values 0 to 2; for example 3 returns false with no BIOS call. It does
        /// not check IsSupported itself; WriteMode checks it before calling.
        /// </summary>
        protected virtual bool UpdateMode(UInt32 newMode) {
            bool bOperationResult = false;
            if (newMode > 2) {
                return bOperationResult;
            }

            try {
                UpdateDataToBios("ETBSetMode", newMode);
                bOperationResult = true;
            }
            catch {
                bOperationResult = false;
            }

            return bOperationResult;
        }

        /// <summary>
        /// Reads through ETBGetHwID without checking IsSupported; the out value is 0 when the call
        /// throws.
        /// </summary>
        protected virtual bool RetrieveHardwareID(out UInt32 pCurrentHardwareID) {
            bool bOperationResult = false;
            try {
                RetrieveDataFromBios("ETBGetHwID", out pCurrentHardwareID);
                bOperationResult = true;
            }
            catch {
                pCurrentHardwareID = 0x00;
                bOperationResult = false;
            }
            return bOperationResult;
        }

        /// <summary>
        /// Connects to root\WMI with privileges enabled and subscribes to
        /// GSA1_ECOTURBOBUTTON_Event, routing each event to BiosEventWatcher_EventArrived. The
        /// outcome is written to IsSupported, so a failed subscription disables the whole object.
        /// </summary>
        protected bool InitBiosEventWatcher() {
            bool bOperationResult = false;
            try {
                m_biosEventWatcher = new ManagementEventWatcher();

                String queryLanguage;

                ManagementScope msc = new ManagementScope("root\\WMI");
                msc.Options.EnablePrivileges = true;
                msc.Connect();

                queryLanguage = "Select * From GSA1_ECOTURBOBUTTON_Event";
                m_biosEventWatcher = new ManagementEventWatcher(msc, new EventQuery(queryLanguage));
                m_biosEventWatcher.EventArrived
                    += new EventArrivedEventHandler(BiosEventWatcher_EventArrived);
                m_biosEventWatcher.Options.Timeout = TimeSpan.FromSeconds(5);
                m_biosEventWatcher.Start();
                bOperationResult = true;
            }
            catch {
                bOperationResult = false;
            }

            IsSupported = bOperationResult;

            return bOperationResult;
        }

        /// <summary>
        /// Reads the ULong property of each event, drops values at or above the number of
        /// OverclockButtonTypes names, casts the rest to EcoTurboModes and raises the matching
        /// click event; a value matching no case is ignored. Exceptions are printed to the console
        /// so they do not escape into the WMI watcher.
        /// </summary>
        protected void BiosEventWatcher_EventArrived(object sender, EventArrivedEventArgs e) {
            UInt32 val = 0;
            EcoTurboModes clickEvent = EcoTurboModes.Normal;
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

                clickEvent = (EcoTurboModes)val;

                switch (clickEvent) {
                    case EcoTurboModes.ECO:
                        OnEcoButtonClick(this, EventArgs.Empty);
                        break;
                    case EcoTurboModes.Turbo:
                        OnTurboButtonClick(this, EventArgs.Empty);
                        break;
                    case EcoTurboModes.Normal:
                        OnNormalButtonClick(this, EventArgs.Empty);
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
