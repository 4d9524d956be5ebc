/*
 * Handles the GAS1 overclock panel. It subscribes to GSA1_OCPANELBUTTON_Event, turns each ULong
 * code through OverclockPanelButtons into one of six click events, and enables the panel or reads
 * its hardware ID through the OPB BIOS methods. The constructor starts the watcher first; only
 * then does it read the instance name and capability, and capability bit 17 decides IsSupported.
 * Every event is raised with this object as sender and EventArgs.Empty.
 */
using System;
using System.Management;
using System.Runtime.Versioning;

namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public class OverclockPanel : GAS1AcpiMethodBase
    {
        public event EventHandler RatioUpButtonClick;
        public event EventHandler RatioDownButtonClick;
        public event EventHandler BCLKUpButtonClick;
        public event EventHandler BCLKDownButtonClick;
        public event EventHandler BCLKGearUpButtonClick;
        public event EventHandler BCLKGearDownButtonClick;

        /// <summary>
        /// Bit 17 of the capability word, 0x20000; Capability 0x1FFFF leaves the panel unsupported.
        /// </summary>
        protected const uint VAL_CAPABILITY_MASK = 1 << 17;

        public OverclockPanel()
        {
            uint pValue;
            bool pbSucceeded;
            string pszString;

            // A failed watcher start leaves IsSupported false, and Enable then returns false.
            if (!InitBiosEventWatcher())
            {
                return;
            }

            RetrieveInstanceName(out pbSucceeded, out pszString);
            InstanceName = pszString;

            RetrieveCapability(out pValue);
            Capability = pValue;

            IsSupported = (Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK;
        }

        /// <summary>
        /// Writes 1 or 0 to OPBEnable. Returns false when the panel is unsupported or the BIOS call
        /// throws.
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
                UpdateDataToBios("OPBEnable", pTemp);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Wraps the OPBGetHwID BIOS read. Any exception becomes a false result with ID 0.
        /// </summary>
        protected virtual bool RetrieveHardwareID(out uint pCurrentHardwareID)
        {
            bool retVal = false;

            try
            {
                RetrieveDataFromBios("OPBGetHwID", out pCurrentHardwareID);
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
        /// Connects to root\WMI with privileges enabled and starts the panel event watcher with a
        /// 5-second timeout. Whether it started is stored in IsSupported before the constructor
        /// applies bit 17.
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
                strWmiQuery = "Select * From GSA1_OCPANELBUTTON_Event";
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
        /// The bound comes from the 11 names of OverclockButtonTypes, so codes 0 to 10 are cast to
        /// OverclockPanelButtons. Only 2 to 7 match a case; 0, 1 and 8 to 10 raise nothing.
        /// </summary>
        protected void BiosEventWatcher_EventArrived(object sender,
                                                     EventArrivedEventArgs e)
        {
            uint uValue = 0;
            OverclockPanelButtons button = OverclockPanelButtons.None;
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

                // Example: code 6 becomes BCLKGearDown and raises BCLKGearDownButtonClick, and
                // code 4 becomes BCLKDown.
                button = (OverclockPanelButtons)uValue;

                switch (button)
                {
                    case OverclockPanelButtons.RatioDown:
                        OnRatioDownButtonClick();
                        break;

                    case OverclockPanelButtons.RatioUp:
                        OnRatioUpButtonClick();
                        break;

                    case OverclockPanelButtons.BCLKDown:
                        OnBCLKDownButtonClick();
                        break;

                    case OverclockPanelButtons.BCLKUp:
                        OnBCLKUpButtonClick();
                        break;

                    case OverclockPanelButtons.BCLKGearDown:
                        OnBCLKGearDownButtonClick();
                        break;

                    case OverclockPanelButtons.BCLKGearUp:
                        OnBCLKGearUpButtonClick();
                        break;
                }
            }
            catch (Exception exp)
            {
                // Exceptions from parsing or from subscriber handlers are printed, so the watcher
                // keeps delivering events.
                Console.WriteLine(exp);
            }
        }

        /// <summary>
        /// The raisers take no arguments. They always send this object and EventArgs.Empty, and do
        /// nothing when no handler is attached.
        /// </summary>
        protected void OnRatioUpButtonClick()
        {
            if (RatioUpButtonClick == null)
            {
                return;
            }

            RatioUpButtonClick(this, EventArgs.Empty);
        }

        protected void OnRatioDownButtonClick()
        {
            if (RatioDownButtonClick == null)
            {
                return;
            }

            RatioDownButtonClick(this, EventArgs.Empty);
        }

        protected void OnBCLKUpButtonClick()
        {
            if (BCLKUpButtonClick == null)
            {
                return;
            }

            BCLKUpButtonClick(this, EventArgs.Empty);
        }

        protected void OnBCLKDownButtonClick()
        {
            if (BCLKDownButtonClick == null)
            {
                return;
            }

            BCLKDownButtonClick(this, EventArgs.Empty);
        }

        protected void OnBCLKGearUpButtonClick()
        {
            if (BCLKGearUpButtonClick == null)
            {
                return;
            }

            BCLKGearUpButtonClick(this, EventArgs.Empty);
        }

        protected void OnBCLKGearDownButtonClick()
        {
            if (BCLKGearDownButtonClick == null)
            {
                return;
            }

            BCLKGearDownButtonClick(this, EventArgs.Empty);
        }
    }
}
