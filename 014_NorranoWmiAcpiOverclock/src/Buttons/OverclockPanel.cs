/*
 * Wraps a firmware overclock panel reached through WMI. The constructor looks up an instance name
 * and a capability word, marks the panel supported only when bit 17 is set, and then subscribes to
 * the firmware's panel button event class. Each arriving event carries a number in its ULong
 * property, which is mapped to a button and raised as one of six .NET events. Enable writes an on
 * or off value to the firmware and RetrieveHardwareID reads an identifier; both report failure by
 * returning false rather than throwing. IsSupported gates both Enable and the event handler, and
 * the watcher setup overwrites it with whether subscription worked.
 */
using System;
using System.Management;

namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public class OverclockPanel : GAS1AcpiMethodBase
    {
        /// <summary>
        /// 0x20000 is 1 shifted left by 17, so a capability of 0x20004 keeps 0x20000 after the AND
        /// and counts as supported, while 0x00004 keeps 0 and does not.
        /// </summary>
        protected const uint VAL_CAPABILITY_MASK = 0x20000;    // bit[17] is setup
        public OverclockPanel()
        {
            uint uiOverClockCapability = 0;
            bool bRetBool = false;
            string strRetString = string.Empty;

            // The success flag is not checked; only the returned name decides whether setup goes
            // on, and a null, empty or blank name stops before the capability is read or a watcher
            // is created.
            RetrieveInstanceName(out bRetBool, out strRetString);
            if (string.IsNullOrEmpty(strRetString) || string.IsNullOrWhiteSpace(strRetString))
            {
                return;
            }

            this.InstanceName = strRetString;

            // The whole capability word is kept on the object, but only bit 17 feeds IsSupported.
            RetrieveCapability(out uiOverClockCapability);
            this.Capability = uiOverClockCapability;
            this.IsSupported = (this.Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK;
            if (!this.IsSupported)  
            {
                return;
            }

            // Subscription is attempted only after the capability check passes; if it fails, the
            // panel becomes unsupported, so Enable returns false and incoming events are ignored.
            if (!InitBiosEventWatcher())
            {
                this.IsSupported = false;
            }
            
        }

        #region defined delegate function

        // when the button on the Overclock Panel is clicked, the BIOS-firmware raises
        // a WMI event, and the corresponding event below is triggered.

        public event EventHandler RatioUpButtonClick;
        public event EventHandler RatioDownButtonClick;
        public event EventHandler BCLKUpButtonClick;
        public event EventHandler BCLKDownButtonClick;
        public event EventHandler BCLKGearUpButtonClick;
        public event EventHandler BCLKGearDownButtonClick;

        #endregion defined delegate function

        #region Public methods

        /// <summary>
        /// Writes 1 for true or 0 for false to the OPBEnable firmware field. It returns false
        /// without writing when unsupported and false when the write throws, so true means only
        /// that the write call returned.
        /// </summary>
        public bool Enable(bool bEnable)
        {
            bool bRetVal = false;
            uint uiEnableStatus = 0;
            if (!this.IsSupported)
            {
                return bRetVal;
            }
            try
            {
                uiEnableStatus = Convert.ToUInt32(bEnable ? 1 : 0);
                this.UpdateDataToBios("OPBEnable", uiEnableStatus);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                bRetVal = false;
            }
            return bRetVal;
        }
        #endregion Public methods

        #region Protected methods
        /// <summary>
        /// Reads the OPBGetHwID firmware field into the out value; on any exception the out value
        /// is forced to 0 and false is returned. Unlike Enable, it does not check IsSupported
        /// first.
        /// </summary>
        protected virtual bool RetrieveHardwareID(out uint pCurrentHardwareID)
        {
            bool bRetVal = false;
            try
            {
                this.RetrieveDataFromBios("OPBGetHwID", out pCurrentHardwareID);
                bRetVal = true;
            }
            catch (Exception ex)
            {
                pCurrentHardwareID = 0;
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Connects to the root\WMI namespace with privileges enabled and starts a watcher that
        /// routes each panel button event to BiosEventWatcher_EventArrived. IsSupported is
        /// overwritten with the outcome, so success sets it to true whatever it held before.
        /// </summary>
        protected bool InitBiosEventWatcher()
        {
            bool bRetVal = false;

            try
            {
                m_biosEventWatcher = new ManagementEventWatcher();

                string strReceivedEventClassName = string.Empty;
                ManagementScope wmiScope = new ManagementScope("root\\WMI");
                wmiScope.Options.EnablePrivileges = true;
                // Connecting before the watcher is built makes an unreachable namespace throw here
                // and land in the catch, so no watcher is started.
                wmiScope.Connect();

                strReceivedEventClassName = "Select * From GSA1_OCPANELBUTTON_Event";

                m_biosEventWatcher = new ManagementEventWatcher(wmiScope, new EventQuery(strReceivedEventClassName));
                m_biosEventWatcher.EventArrived += new EventArrivedEventHandler(BiosEventWatcher_EventArrived);
                m_biosEventWatcher.Options.Timeout = new TimeSpan(0, 0, 5);
                // Start returns at once; events then arrive through the handler until the watcher
                // is stopped.
                m_biosEventWatcher.Start();

                bRetVal = true;
            }
            catch (Exception ex)
            {
                bRetVal = false;
            }

            this.IsSupported = bRetVal;
            return bRetVal;
        }

        /// <summary>
        /// Turns one firmware event into a button event. The ULong value must be below the eleven
        /// names of OverclockButtonTypes, so 0 through 10 pass; it is then read as an
        /// OverclockPanelButtons value. For example, 3 becomes RatioUp and raises
        /// RatioUpButtonClick, while 1 or 8 match no case and raise nothing, and 12 returns early.
        /// </summary>
        protected void BiosEventWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            uint UlongData = 0;
            OverclockPanelButtons overclockPanelBtn = OverclockPanelButtons.None;
            int enumCounts = 0;

            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                enumCounts = Enum.GetNames(typeof(OverclockButtonTypes)).Length;
                
                UlongData = Convert.ToUInt32(e.NewEvent["ULong"]);
                if (UlongData >= enumCounts)
                {
                    return;
                }
                overclockPanelBtn = (OverclockPanelButtons)UlongData;
                switch(overclockPanelBtn)
                {
                    case OverclockPanelButtons.RatioDown:
                        this.OnRatioDownButtonClick();
                        break;
                    case OverclockPanelButtons.RatioUp:
                        this.OnRatioUpButtonClick();
                        break;
                    case OverclockPanelButtons.BCLKDown:
                        this.OnBCLKDownButtonClick();
                        break;
                    case OverclockPanelButtons.BCLKUp:
                        this.OnBCLKUpButtonClick();
                        break;
                    case OverclockPanelButtons.BCLKGearDown:
                        this.OnBCLKGearDownButtonClick();
                        break;
                    case OverclockPanelButtons.BCLKGearUp:
                        this.OnBCLKGearUpButtonClick();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Conversion and subscriber exceptions are written to the console and not rethrown
                // to the watcher.
                Console.WriteLine(ex);
            }
            return;
        }

        /// <summary>
        /// Each On method raises its event with this panel as sender and empty arguments.
        /// </summary>
        protected void OnRatioUpButtonClick()
        {
            // With no handler attached the event is null, and invoking it would throw, so the call
            // is skipped.
            if (RatioUpButtonClick == null)
            {
                return;
            }
            this.RatioUpButtonClick(this, EventArgs.Empty);

            return;
        }

        protected void OnRatioDownButtonClick()
        {
            if (RatioDownButtonClick == null)
            {
                return;
            }
            this.RatioDownButtonClick(this, EventArgs.Empty);

            return;
        }

        protected void OnBCLKUpButtonClick()
        {
            if (BCLKUpButtonClick == null)
            {
                return;
            }
            this.BCLKUpButtonClick(this, EventArgs.Empty);

            return;
        }

        protected void OnBCLKDownButtonClick()
        {
            if (BCLKDownButtonClick == null)
            {
                return;
            }
            this.BCLKDownButtonClick(this, EventArgs.Empty);

            return;
        }

        protected void OnBCLKGearUpButtonClick()
        {
            if (BCLKGearUpButtonClick == null)
            {
                return;
            }
            this.BCLKGearUpButtonClick(this, EventArgs.Empty);

            return;
        }

        protected void OnBCLKGearDownButtonClick()
        {
            if (BCLKGearDownButtonClick == null)
            {
                return;
            }
            this.BCLKGearDownButtonClick(this, EventArgs.Empty);

            return;
        }

        #endregion Protected methods
    }
}
