/*
 * Drives the eco/turbo buttons. It subscribes to GSA1_ECOTURBOBUTTON_Event and raises
 * EcoButtonClick, TurboButtonClick or NormalButtonClick, and it enables the buttons and reads or
 * writes the mode through the ETB BIOS methods. The constructor starts the watcher first; only
 * then does it read the instance name and capability, and capability bit 10 decides IsSupported.
 * The public methods return false while IsSupported is false. Mode numbers pass through
 * EcoTurboModeConvertor, where 0 is Normal, 1 is ECO and 2 is Turbo.
 */
using System;
using System.Management;
using System.Runtime.Versioning;

namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public class EcoTurboButtons : GAS1AcpiMethodBase
    {
        public event EventHandler EcoButtonClick;
        public event EventHandler TurboButtonClick;
        public event EventHandler NormalButtonClick;

        /// <summary>
        /// Bit 10 of the capability word: Capability 0x400 marks the buttons as supported, while
        /// 0x3FF does not.
        /// </summary>
        protected const uint VAL_CAPABILITY_MASK = 1 << 10;

        public EcoTurboButtons()
        {
            uint pValue;
            bool pbSucceeded;
            string pszString;

            // A failed watcher start leaves IsSupported false, so every public method below
            // returns false.
            if (!InitBiosEventWatcher())
            {
                return;
            }

            RetrieveInstanceName(out pbSucceeded, out pszString);
            InstanceName = pszString;

            RetrieveCapability(out pValue);
            Capability = pValue;

            // Replaces the true set when the watcher started, so the buttons need both a running
            // watcher and bit 10.
            IsSupported = ((Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK);
        }

        /// <summary>
        /// Writes 1 or 0 to ETBEnable. Returns false when the buttons are unsupported or the BIOS
        /// call throws.
        /// </summary>
        public bool Enable(bool bEnable)
        {
            bool retVal = false;
            uint pTemp = 0;

            if (!IsSupported)
            {
                return retVal;
            }

            try
            {
                pTemp = Convert.ToUInt32(bEnable ? 1 : 0);
                UpdateDataToBios("ETBEnable", pTemp);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// The raw mode goes through ToMode, so a successful read of an unknown value such as 7 is
        /// reported as Normal with a true result.
        /// </summary>
        public bool ReadMode(out EcoTurboModes pCurrentMode)
        {
            bool retVal = false;
            uint pMode = 0;

            pCurrentMode = EcoTurboModes.Normal;

            if (!IsSupported)
            {
                return retVal;
            }

            retVal = RetrieveMode(out pMode);
            if (!retVal)
            {
                return retVal;
            }

            // Only reached after a successful read, so a failed read leaves the out value at
            // Normal with a false result.
            pCurrentMode = EcoTurboModeConvertor.ToMode(pMode);
            return retVal;
        }

        /// <summary>
        /// ToValue always yields 0, 1 or 2, so the range check in UpdateMode passes for any mode
        /// given here.
        /// </summary>
        public bool WriteMode(EcoTurboModes newMode)
        {
            bool retVal = false;
            uint pNewMode = 0;

            if (!IsSupported)
            {
                return retVal;
            }

            pNewMode = EcoTurboModeConvertor.ToValue(newMode);
            retVal = UpdateMode(pNewMode);
            return retVal;
        }

        /// <summary>
        /// Checks IsSupported again because subclasses may call it directly. Any exception from the
        /// ETBGetMode read becomes a false result with mode 0.
        /// </summary>
        protected virtual bool RetrieveMode(out uint pCurrentMode)
        {
            bool retVal = false;

            pCurrentMode = 0;

            if (!IsSupported)
            {
                return retVal;
            }

            try
            {
                RetrieveDataFromBios("ETBGetMode", out pCurrentMode);
                retVal = true;
            }
            catch
            {
                pCurrentMode = 0;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Rejects raw values above 2, the value of Turbo: 3 returns false without any BIOS call.
        /// WriteMode has already checked IsSupported before calling this.
        /// </summary>
        protected virtual bool UpdateMode(uint newMode)
        {
            bool retVal = false;

            if (newMode > 2)
            {
                return retVal;
            }

            try
            {
                UpdateDataToBios("ETBSetMode", newMode);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Wraps the ETBGetHwID BIOS read. Any exception becomes a false result with ID 0.
        /// </summary>
        protected virtual bool RetrieveHardwareID(out uint pCurrentHardwareID)
        {
            bool retVal = false;

            try
            {
                RetrieveDataFromBios("ETBGetHwID", out pCurrentHardwareID);
                retVal = true;
            }
            catch
            {
                pCurrentHardwareID = 0;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Connects to root\WMI with privileges enabled and starts a watcher on the eco/turbo event
        /// with a 5-second timeout. Whether it started is stored in IsSupported.
        /// </summary>
        protected bool InitBiosEventWatcher()
        {
            bool retVal = false;

            try
            {
                //
                // Prepare a BIOS event notification watcher
                //
                m_biosEventWatcher = new ManagementEventWatcher();

                string strWmiQuery;
                ManagementScope serviceMgmtScope;

                serviceMgmtScope = new ManagementScope("root\\WMI");
                serviceMgmtScope.Options.EnablePrivileges = true;
                serviceMgmtScope.Connect();

                //
                // Prepare a WMI BIOS event notification watcher
                //
                strWmiQuery = "Select * From GSA1_ECOTURBOBUTTON_Event";
                m_biosEventWatcher = new ManagementEventWatcher(serviceMgmtScope,
                                                                new EventQuery(strWmiQuery));
                m_biosEventWatcher.EventArrived += BiosEventWatcher_EventArrived;

                m_biosEventWatcher.Options.Timeout = TimeSpan.FromSeconds(5);
                m_biosEventWatcher.Start();

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            IsSupported = retVal;
            return retVal;
        }

        /// <summary>
        /// The bound is taken from the 11 names of OverclockButtonTypes, so codes 0 to 10 pass it.
        /// Of these only 0, 1 and 2 match a case below, so codes 3 to 10 raise nothing.
        /// </summary>
        protected void BiosEventWatcher_EventArrived(object sender,
                                                     EventArrivedEventArgs e)
        {
            uint uValue = 0;
            EcoTurboModes mode = EcoTurboModes.Normal;
            int iCount = 0;

            if (!IsSupported)
            {
                return;
            }

            try
            {
                iCount = Enum.GetNames(typeof(OverclockButtonTypes)).Length;

                uValue = Convert.ToUInt32(e.NewEvent["ULong"]);
                if (uValue >= iCount)
                {
                    return;
                }

                // The cast maps 0 to Normal, 1 to ECO and 2 to Turbo, e.g. code 2 raises
                // TurboButtonClick.
                mode = (EcoTurboModes)uValue;

                switch (mode)
                {
                    case EcoTurboModes.ECO:
                        OnEcoButtonClick(this, EventArgs.Empty);
                        break;

                    case EcoTurboModes.Turbo:
                        OnTurboButtonClick(this, EventArgs.Empty);
                        break;

                    case EcoTurboModes.Normal:
                        OnNormalButtonClick(this, EventArgs.Empty);
                        break;
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp);
            }
        }

        /// <summary>
        /// Each private raiser passes on the sender it receives, which is this object, and does
        /// nothing when no handler is attached.
        /// </summary>
        private void OnEcoButtonClick(object sender,
                                      EventArgs e)
        {
            if (EcoButtonClick == null)
            {
                return;
            }

            EcoButtonClick(sender, e);
        }

        private void OnTurboButtonClick(object sender,
                                        EventArgs e)
        {
            if (TurboButtonClick == null)
            {
                return;
            }

            TurboButtonClick(sender, e);
        }

        private void OnNormalButtonClick(object sender,
                                         EventArgs e)
        {
            if (NormalButtonClick == null)
            {
                return;
            }

            NormalButtonClick(sender, e);
        }
    }
}
