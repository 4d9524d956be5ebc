/*
 * Wraps a WMI interface for eco/turbo mode buttons. The constructor first subscribes to the
 * GSA1_ECOTURBOBUTTON_Event WMI event, then reads the instance name and capability through the
 * base class, and sets IsSupport only when capability bit 1024 is present. Callers read or write
 * the current mode, or switch the feature on and off, by passing named methods and uint values to
 * RetrieveDataFromBios and UpdateDataToBios. Incoming WMI events become EcoButtonClick,
 * TurboButtonClick or NormalButtonClick. EcoTurboModeConvertor maps between raw uint values and
 * EcoTurboModes, and any unknown value falls back to Normal.
 */
namespace Norrano.WmiAcpi.Overclock {
    using System;
    using System.Management;

    public class EcoTurboButtons : GAS1AcpiMethodBase {
        /// <summary>
        /// Capability bit 10. The constructor compares the masked value with the mask itself, so a
        /// capability of 0x400 or 0x7FF gives support, while 0x3FF does not.
        /// </summary>
        protected const uint VAL_CAPABILITY_MASK = 1024;

        public event EventHandler EcoButtonClick;
        public event EventHandler TurboButtonClick;
        public event EventHandler NormalButtonClick;

        public EcoTurboButtons() : base() {
            bool b = false;
            uint pCapability = 0;
            bool isUpdated = false;
            string wmiInstanceName = string.Empty;
            
            // The watcher is the first gate. If it fails, IsSupport stays false and the instance
            // name and capability are never queried.
            b = this.InitBiosEventWatcher();
            if (b == false) {
                return;
            }

            this.RetrieveInstanceName(out isUpdated, out wmiInstanceName);
            this.InstanceName = wmiInstanceName;

            this.RetrieveCapability(out pCapability);
            this.Capability = pCapability;

            // This replaces the true value that InitBiosEventWatcher stored, so support needs both
            // a running watcher and the capability bit.
            this.IsSupport = (this.Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK;
        }

        /// <summary>
        /// Returns true only when the write finished without an exception. Any exception is
        /// swallowed and reported as false.
        /// </summary>
        public bool Enable(bool bEnable) {
            bool result = false;
            uint enable = 0;
            if (this.IsSupport == false) {
                return result;
            }

            try {
                // The flag is sent as 1 or 0 in the ETBEnable call.
                enable = Convert.ToByte(bEnable ? 1 : 0);
                this.UpdateDataToBios("ETBEnable", enable);

                result = true;
            }
            catch {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// On any failure the out value stays Normal, so only the return value tells a real Normal
        /// apart from an error.
        /// </summary>
        public bool ReadMode(out EcoTurboModes pCurrentMode) {
            bool result = false;
            uint currentMode = 0;
            pCurrentMode = EcoTurboModes.Normal;

            if (this.IsSupport == false) {
                return result;
            }

            result = this.RetrieveMode(out currentMode);
            if (result == false) {
                return result;
            }

            // The convertor turns a raw value outside 0..2 into Normal, and the call still returns
            // true.
            pCurrentMode = EcoTurboModeConvertor.ToMode(currentMode);
            return result;
        }

        public bool WriteMode(EcoTurboModes newMode) {
            bool result = false;
            uint newModeValue = 0;

            if (this.IsSupport == false) {
                return result;
            }

            // ToValue maps an undefined enum value to 0, so such a call writes Normal instead of
            // being rejected.
            newModeValue = EcoTurboModeConvertor.ToValue(newMode);
            result = this.UpdateMode(newModeValue);
            if (result == false) {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads the raw mode through ETBGetMode. An exception resets the out value to 0 and
        /// returns false.
        /// </summary>
        protected virtual bool RetrieveMode(out uint pCurrentMode) {
            bool result = false;
            pCurrentMode = 0;

            if (this.IsSupport == false) {
                return result;
            }

            try {
                this.RetrieveDataFromBios("ETBGetMode", out pCurrentMode);
                result = true;
            }
            catch {
                pCurrentMode = 0;
                result = false;
            }

            return result;
        }

        protected virtual bool UpdateMode(uint newMode) {
            bool result = false;
            // Values above Turbo (2) are refused before any call. For example, 3 returns false and
            // nothing is written.
            if (newMode > (uint)EcoTurboModes.Turbo) {
                return result;
            }

            try {
                this.UpdateDataToBios("ETBSetMode", newMode);
                result = true;
            }
            catch {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reads ETBGetHwID. Unlike RetrieveMode, it does not check IsSupport first.
        /// </summary>
        protected virtual bool RetrieveHardwareID(out uint pCurrentHardwareID) {
            bool result = false;

            try {
                this.RetrieveDataFromBios("ETBGetHwID", out pCurrentHardwareID);
                result = true;
            }
            catch {
                pCurrentHardwareID = 0;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Stores its outcome in IsSupport, so a failure to connect, subscribe or start leaves
        /// support false.
        /// </summary>
        protected bool InitBiosEventWatcher() {
            bool result = false;

            try {
                this.m_biosEventWatcher = new ManagementEventWatcher();

                ManagementScope scope = new ManagementScope(@"root\WMI");
                scope.Options.EnablePrivileges = true;
                scope.Connect();

                string strQuery = "Select * From GSA1_ECOTURBOBUTTON_Event";
                this.m_biosEventWatcher = new ManagementEventWatcher(scope, new EventQuery(strQuery));
                this.m_biosEventWatcher.EventArrived += new EventArrivedEventHandler(BiosEventWatcher_EventArrived);
                this.m_biosEventWatcher.Options.Timeout = TimeSpan.FromSeconds(5);
                // Start subscribes asynchronously, so EventArrived is raised later from a WMI
                // callback thread, not from inside this call.
                this.m_biosEventWatcher.Start();
                result = true;
            }
            catch {
                result = false;
            }

            this.IsSupport = result;
            return result;
        }

        protected void BiosEventWatcher_EventArrived(object sender, EventArrivedEventArgs e) {
            uint eventValue = 0;
            EcoTurboModes mode = EcoTurboModes.Normal;
            int len = 0;

            if (this.IsSupport == false) {
                return;
            }

            try {
                // The bound comes from OverclockButtonTypes, which has 11 names, so codes 0..10
                // pass. Only 0, 1 and 2 match a case below; codes 3..10 reach the default branch
                // and raise nothing.
                len = Enum.GetNames(typeof(OverclockButtonTypes)).Length;
                // The event's ULong property carries the button code. A missing or non-numeric
                // value throws and is handled by the catch below.
                eventValue = Convert.ToUInt32(e.NewEvent["ULong"]);

                if (eventValue >= len) {
                    return;
                }

                // Code 0 maps to Normal, 1 to ECO and 2 to Turbo.
                mode = (EcoTurboModes)eventValue;

                switch (mode) {
                    case EcoTurboModes.ECO:
                        this.OnEcoButtonClick(this, EventArgs.Empty);
                        break;

                    case EcoTurboModes.Turbo:
                        this.OnTurboButtonClick(this, EventArgs.Empty);
                        break;

                    case EcoTurboModes.Normal:
                        this.OnNormalButtonClick(this, EventArgs.Empty);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex) {
                // Exceptions, including ones thrown by subscribers' handlers, are printed and kept
                // from leaving the WMI callback.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Each raiser invokes its event only when at least one handler is attached. These three
        /// are private, so subclasses cannot override them.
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

    /// <summary>
    /// The numbers 0, 1 and 2 are the raw values sent to and read from the firmware calls through
    /// the convertor.
    /// </summary>
    public enum EcoTurboModes : int {
        Normal = 0,
        ECO,
        Turbo
    }

    public static class EcoTurboModeConvertor {

        /// <summary>
        /// There is no error path. For example, 2 gives Turbo, while 7 gives Normal.
        /// </summary>
        public static EcoTurboModes ToMode(uint sourceModeValue) {
            EcoTurboModes result = EcoTurboModes.Normal;
            uint targetModeValue = sourceModeValue;

            switch (targetModeValue) {
                case (uint)EcoTurboModes.ECO:
                    result = EcoTurboModes.ECO;
                    break;

                case (uint)EcoTurboModes.Turbo:
                    result = EcoTurboModes.Turbo;
                    break;

                case (uint)EcoTurboModes.Normal:
                    result = EcoTurboModes.Normal;
                    break;

                default:
                    result = EcoTurboModes.Normal;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each defined mode maps to its own number. Any other value maps to 0, which is Normal.
        /// </summary>
        public static uint ToValue(EcoTurboModes sourceMode) {
            uint result = 0;
            EcoTurboModes targetMode = sourceMode;

            switch (targetMode) {
                case EcoTurboModes.ECO:
                    result = (uint)EcoTurboModes.ECO;
                    break;

                case EcoTurboModes.Turbo:
                    result = (uint)EcoTurboModes.Turbo;
                    break;

                case EcoTurboModes.Normal:
                    result = (uint)EcoTurboModes.Normal;
                    break;

                default:
                    result = (uint)EcoTurboModes.Normal;
                    break;
            }

            return result;
        }
    }

}
