/*
 * Handles the OC panel method family. It subscribes to OCPanel_EventULong under root\WMI, maps
 * each ULong code through OverclockButtonTypes to one of its events, and sends enable and mode
 * commands through the OCPanel_* BIOS methods. The constructor resets all state and starts the
 * watcher; only then does it read the instance name, ASL version and capability. Capability bits
 * gate each command: bit 0 is the OC buttons, bit 2 the EC panel, and bits 1, 4 and 5 eco-turbo,
 * with the LED needing bit 1 or 5. Ratio and base clock codes arrive with
 * OverclockButtonClickEventArgs that carry gear and direction flags.
 */
using System;
using System.Management;
using System.Runtime.Versioning;

namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public class OverclockButtons : OCPanelMethodBase
    {
        public event EventHandler TestNotified;
        public event EventHandler OCPanelNotified;
        /// <summary>
        /// RatioClick and BaseClockClick get fresh OverclockButtonClickEventArgs on every event;
        /// the other events get EventArgs.Empty.
        /// </summary>
        public event OverclockButtonClickEventHandler RatioClick;
        public event OverclockButtonClickEventHandler BaseClockClick;
        public event EventHandler EcoButtonClick;
        public event EventHandler TurboButtonClick;
        public event EventHandler NormalButtonClick;

        public OverclockButtons()
        {
            uint pValue;
            uint capabilitySettings;
            bool pbSucceeded;
            string pszValue;

            // Defaults are set before the watcher starts, so a failed start leaves an unsupported
            // object with an empty name and zero version and capability.
            WmiNamespace = "root\\WMI";

            InstanceName = string.Empty;
            AslVersion = 0;
            Capability = 0;
            IsSupported = false;
            IsDisposed = false;

            // InitBiosEventWatcher sets IsSupported itself, so returning here keeps it false.
            if (!InitBiosEventWatcher())
            {
                return;
            }

            // Set to true after a successful start; the capability check below may still clear it.
            IsSupported = true;

            RetrieveInstanceName(out pbSucceeded, out pszValue);
            InstanceName = pszValue;

            // pValue holds the ASL version from here on, and the test below uses it.
            RetrieveAslVersion(out pValue);
            AslVersion = pValue;

            RetrieveCapability(out capabilitySettings);
            Capability = capabilitySettings;

            // The capability mask applies only when the ASL version is above 0, so version 0 keeps
            // IsSupported true from the watcher start. With version 1, Capability 0x08 (bit 3
            // only) clears it.
            if (pValue > 0)
            {
                // Bit 0 is OC buttons, bit 2 the EC panel, bit 1/4/5 eco-turbo. Any one of them
                // keeps the panel supported, e.g. Capability 0x04 alone is supported.
                IsSupported = ((Capability & (1 << 0)) == (1 << 0)) ||
                              ((Capability & (1 << 1)) == (1 << 1)) ||
                              ((Capability & (1 << 2)) == (1 << 2)) ||
                              ((Capability & (1 << 4)) == (1 << 4)) ||
                              ((Capability & (1 << 5)) == (1 << 5));
            }
        }

        /// <summary>
        /// Returns nothing. It silently does nothing when the panel is unsupported, Capability is 0
        /// or bit 0 is clear, and it swallows BIOS errors. Example: Capability 0x05 sends the
        /// command, 0x04 does not.
        /// </summary>
        public void EnableOCButtons(bool bEnable)
        {
            uint pTemp = 0;

            if (!IsSupported)
            {
                return;
            }

            if (Capability == 0)
            {
                return;
            }

            if ((Capability & (1 << 0)) != (1 << 0))
            {
                return;
            }

            try
            {
                // The BIOS method takes 1 to enable and 0 to disable.
                pTemp = Convert.ToUInt32(bEnable ? 1 : 0);
                UpdateDataToBios("OCPanel_EnableOcButton", pTemp);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Needs at least one of bits 1, 4 and 5, e.g. Capability 0x10 passes and 0x05 returns
        /// false. Returns true only when the OCPanel_EnableEcoTurbo write did not throw.
        /// </summary>
        public bool EnableEcoTurbo(bool bEnable)
        {
            bool retVal = false;
            uint pTemp = 0;

            if (!IsSupported)
            {
                return retVal;
            }

            if (Capability == 0)
            {
                return retVal;
            }

            //
            // Control bit 1, bit 4 and bit 5
            //
            if (((Capability & (1 << 1)) != (1 << 1)) &&
                ((Capability & (1 << 4)) != (1 << 4)) &&
                ((Capability & (1 << 5)) != (1 << 5)))
            {
                return retVal;
            }

            try
            {
                pTemp = Convert.ToUInt32(bEnable ? 1 : 0);
                UpdateDataToBios("OCPanel_EnableEcoTurbo", pTemp);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Gated only by capability bits 1 and 5, not by IsSupported. Bit 4 alone (0x10) returns
        /// false. The mode must also be below 3, the number of EcoTurboModes names.
        /// </summary>
        public bool TurnOnLedButton(EcoTurboModes newMode)
        {
            bool retVal = false;
            uint pTemp = 0;
            int iCount = 0;

            if (((Capability & (1 << 1)) != (1 << 1)) &&
                ((Capability & (1 << 5)) != (1 << 5)))
            {
                return retVal;
            }

            // Convert.ToUInt32 on the enum gives its numeric value, so an unnamed value such as
            // (EcoTurboModes)3 fails the bound below and nothing is sent.
            pTemp = Convert.ToUInt32(newMode);
            iCount = Enum.GetNames(typeof(EcoTurboModes)).Length;
            if (pTemp >= iCount)
            {
                return retVal;
            }

            try
            {
                UpdateDataToBios("OCPanel_SetEcoTurboMode", pTemp);
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Reads OCPanel_GetEcoTurboMode. A raw value of 3 or more returns false with Normal in the
        /// out parameter, whereas EcoTurboModeConvertor would map it to Normal as a success. Like
        /// TurnOnLedButton, it checks capability bits only.
        /// </summary>
        public bool GetEcoTurboMode(out EcoTurboModes pEcoTurboMode)
        {
            bool retVal = false;
            uint pCurSetting = 0;
            int iCount = 0;

            pEcoTurboMode = EcoTurboModes.Normal;

            //
            // Control bit 1, bit 4 and bit 5
            //
            if (((Capability & (1 << 1)) != (1 << 1)) &&
                ((Capability & (1 << 4)) != (1 << 4)) &&
                ((Capability & (1 << 5)) != (1 << 5)))
            {
                return retVal;
            }

            try
            {
                RetrieveDataFromBios("OCPanel_GetEcoTurboMode", out pCurSetting);
                iCount = Enum.GetNames(typeof(EcoTurboModes)).Length;
                if (pCurSetting >= iCount)
                {
                    return retVal;
                }

                pEcoTurboMode = (EcoTurboModes)pCurSetting;
                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Needs capability bit 2, e.g. Capability 0x04 sends OCPanel_EnableEcPanel and 0x03 does
        /// not. Like EnableOCButtons, it returns nothing and swallows BIOS errors.
        /// </summary>
        public void EnableEcPanel(bool bEnable)
        {
            uint pTemp = 0;

            if (!IsSupported)
            {
                return;
            }

            if (Capability == 0)
            {
                return;
            }

            if ((Capability & (1 << 2)) == 0)
            {
                return;
            }

            try
            {
                pTemp = Convert.ToUInt32(bEnable ? 1 : 0);
                UpdateDataToBios("OCPanel_EnableEcPanel", pTemp);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The raisers are virtual, so subclasses can intercept or add to dispatch. Each passes on
        /// the sender it receives and does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnTestNotified(object sender, EventArgs e)
        {
            if (TestNotified == null)
            {
                return;
            }

            TestNotified(sender, e);
        }

        protected virtual void OnOCPanelNotified(object sender, EventArgs e)
        {
            if (OCPanelNotified == null)
            {
                return;
            }

            OCPanelNotified(sender, e);
        }

        protected virtual void OnRatioClick(object sender, OverclockButtonClickEventArgs e)
        {
            if (RatioClick == null)
            {
                return;
            }

            RatioClick(sender, e);
        }

        protected virtual void OnBaseClockClick(object sender, OverclockButtonClickEventArgs e)
        {
            if (BaseClockClick == null)
            {
                return;
            }

            BaseClockClick(sender, e);
        }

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

        /// <summary>
        /// Sets IsSupported on both paths. The constructor returns at once on failure, and on
        /// success it sets the flag again and may narrow it with the capability bits.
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
                strWmiQuery = "Select * From OCPanel_EventULong";
                m_biosEventWatcher = new ManagementEventWatcher(serviceMgmtScope,
                                                                new EventQuery(strWmiQuery));
                m_biosEventWatcher.EventArrived += BiosEventWatcher_EventArrived;
                // The 5-second timeout is set before Start, so it is in place when the watcher
                // begins listening.
                m_biosEventWatcher.Options.Timeout = TimeSpan.FromSeconds(5);
                m_biosEventWatcher.Start();
                retVal = true;
                IsSupported = retVal;
            }
            catch
            {
                retVal = false;
                IsSupported = retVal;
            }

            return retVal;
        }

        /// <summary>
        /// Codes 0 to 10 map by value to OverclockButtonTypes and 11 or more are dropped. Nothing
        /// is dispatched while IsSupported is false, e.g. after the ASL capability check has
        /// cleared it.
        /// </summary>
        protected void BiosEventWatcher_EventArrived(object sender,
                                                     EventArrivedEventArgs e)
        {
            uint uValue = 0;
            OverclockButtonTypes button = OverclockButtonTypes.Test;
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

                button = (OverclockButtonTypes)uValue;
                switch (button)
                {
                    case OverclockButtonTypes.RatioDown:
                        // Ratio codes 2 and 3 always report GearPressed false; only IncreaseValue
                        // tells down from up.
                        OnRatioClick(this,
                                     new OverclockButtonClickEventArgs
                                     {
                                         GearPressed = false,
                                         IncreaseValue = false,
                                     });
                        break;

                    case OverclockButtonTypes.RatioUp:
                        OnRatioClick(this,
                                     new OverclockButtonClickEventArgs
                                     {
                                         GearPressed = false,
                                         IncreaseValue = true,
                                     });
                        break;

                    // Only the two WithGear codes, 4 and 5, set GearPressed; the plain BclkDown
                    // and BclkUp codes, 6 and 7, report it false.
                    case OverclockButtonTypes.BclkDownWithGear:
                        OnBaseClockClick(this,
                                         new OverclockButtonClickEventArgs
                                         {
                                             GearPressed = true,
                                             IncreaseValue = false,
                                         });
                        break;

                    case OverclockButtonTypes.BclkUpWithGear:
                        OnBaseClockClick(this,
                                         new OverclockButtonClickEventArgs
                                         {
                                             GearPressed = true,
                                             IncreaseValue = true,
                                         });
                        break;

                    case OverclockButtonTypes.BclkDown:
                        OnBaseClockClick(this,
                                         new OverclockButtonClickEventArgs
                                         {
                                             GearPressed = false,
                                             IncreaseValue = false,
                                         });
                        break;

                    case OverclockButtonTypes.BclkUp:
                        OnBaseClockClick(this,
                                         new OverclockButtonClickEventArgs
                                         {
                                             GearPressed = false,
                                             IncreaseValue = true,
                                         });
                        break;

                    // Codes 8, 9 and 10 raise the eco, turbo and normal events with empty args.
                    case OverclockButtonTypes.EcoMode:
                        OnEcoButtonClick(this, EventArgs.Empty);
                        break;

                    case OverclockButtonTypes.TurboMode:
                        OnTurboButtonClick(this, EventArgs.Empty);
                        break;

                    case OverclockButtonTypes.NormalMode:
                        OnNormalButtonClick(this, EventArgs.Empty);
                        break;

                    // Code 1 raises OCPanelNotified and code 0 raises TestNotified.
                    case OverclockButtonTypes.OCPanel:
                        OnOCPanelNotified(this, EventArgs.Empty);
                        break;

                    case OverclockButtonTypes.Test:
                        OnTestNotified(this, EventArgs.Empty);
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
    }
}
