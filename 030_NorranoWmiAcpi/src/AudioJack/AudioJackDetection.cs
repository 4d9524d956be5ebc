/*
 * Watches the root\WMI event GSA1_AUDIOJACK_PlugEvent and raises PlugIn or PlugOut, and reads the
 * jack stage and hardware ID from the BIOS. The constructor starts the watcher first. Only when
 * that succeeds does it read the instance name and capability, and bit 9 of the capability then
 * decides IsSupported. The event handler checks IsSupported, parses the event's ULong code through
 * AudioJackActionsEnumConverter and calls the matching raiser. ReadJackImpedance and IsPlugIn both
 * decode the ADJGetStage word: the low byte is the stage and the next byte is the impedance.
 */
using System;
using System.Management;
using System.Runtime.Versioning;

namespace Norrano.WmiAcpi.AudioJack
{
    public class AudioJackDetection : GAS1AcpiMethodBase
    {
        public event EventHandler PlugIn;
        public event EventHandler PlugOut;

        /// <summary>
        /// Bit 9 of the capability word: Capability 0x200 marks the jack as supported, while 0x1FF
        /// does not.
        /// </summary>
        protected const uint VAL_CAPABILITY_MASK = 1 << 9;

        public AudioJackDetection()
        {
            uint pValue;
            bool pbSucceeded;
            string pszString;

            // If the watcher fails, InitBiosEventWatcher has already set IsSupported to false, and
            // the instance name and capability stay unread.
            if (!InitBiosEventWatcher())
            {
                return;
            }

            RetrieveInstanceName(out pbSucceeded, out pszString);
            InstanceName = pszString;

            RetrieveCapability(out pValue);
            Capability = pValue;
            // Replaces the true set when the watcher started, so events are dispatched only when
            // bit 9 is also set.
            IsSupported = ((Capability & VAL_CAPABILITY_MASK) == VAL_CAPABILITY_MASK);
        }

        /// <summary>
        /// Raises PlugIn with this object as sender, whatever sender was passed in, and does
        /// nothing when no handler is attached.
        /// </summary>
        protected virtual void OnDeviceInserted(object sender, EventArgs e)
        {
            if (PlugIn == null)
            {
                return;
            }

            PlugIn(this, e);
        }

        /// <summary>
        /// The same as OnDeviceInserted, but raises PlugOut.
        /// </summary>
        protected virtual void OnDeviceRemoved(object sender, EventArgs e)
        {
            if (PlugOut == null)
            {
                return;
            }

            PlugOut(this, e);
        }

        /// <summary>
        /// A stage byte below 6 counts as no jack, and the method returns true with impedance 0.
        /// Otherwise bits 8 to 15 give the impedance, e.g. 0x1207 gives stage 7 and impedance 0x12
        /// = 18.
        /// </summary>
        public bool ReadJackImpedance(out uint pCurrentJackImpedance)
        {
            bool retVal = false;
            uint pData = 0;

            pCurrentJackImpedance = 0;

            try
            {
                RetrieveStage(out pData);

                if ((pData & 0x00ff) < 6)
                {
                    retVal = true;
                    return retVal;
                }

                pCurrentJackImpedance = (pData & 0xff00) >> 8;
                retVal = true;
            }
            catch
            {
                pCurrentJackImpedance = 0;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Decodes the stage like ReadJackImpedance, but returns false when the stage read fails. A
        /// stage of 6 or more also sets the plug-in flag: 0x0305 returns true with the flag false
        /// and impedance 0, while 0x0306 returns true, plugged in, with impedance 3.
        /// </summary>
        public bool IsPlugIn(out bool pCurrentPlugInStatus,
                             out uint pCurrentJackImpedance)
        {
            bool retVal = false;
            uint pData = 0;

            pCurrentPlugInStatus = false;
            pCurrentJackImpedance = 0;

            try
            {
                retVal = RetrieveStage(out pData);
                if (!retVal)
                {
                    return retVal;
                }

                if ((pData & 0x00ff) < 6)
                {
                    retVal = true;
                    return retVal;
                }
                
                pCurrentPlugInStatus = true;
                pCurrentJackImpedance = (pData & 0xff00) >> 8;
                retVal = true;
            }
            catch
            {
                pCurrentPlugInStatus = false;
                pCurrentJackImpedance = 0;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Wraps the ADJGetStage BIOS read. Any exception becomes a false result with stage 0.
        /// </summary>
        protected virtual bool RetrieveStage(out uint pCurrentStage)
        {
            bool retVal = false;

            try
            {
                RetrieveDataFromBios("ADJGetStage", out pCurrentStage);
                retVal = true;
            }
            catch
            {
                pCurrentStage = 0;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Wraps the ADJGetHwID BIOS read. Any exception becomes a false result with ID 0.
        /// </summary>
        protected virtual bool RetrieveHardwareID(out uint pCurrentHardwareID)
        {
            bool retVal = false;

            try
            {
                RetrieveDataFromBios("ADJGetHwID", out pCurrentHardwareID);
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
        /// Connects to root\WMI with privileges enabled and subscribes to the plug event with a
        /// 5-second watcher timeout. Any exception while connecting or starting makes the result
        /// false.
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
                strWmiQuery = "Select * From GSA1_AUDIOJACK_PlugEvent";

                m_biosEventWatcher = new ManagementEventWatcher(serviceMgmtScope,
                                                                new EventQuery(strWmiQuery));
                m_biosEventWatcher.EventArrived += AudioJackEventWatcher_EventArrived;
                
                m_biosEventWatcher.Options.Timeout = TimeSpan.FromSeconds(5);
                m_biosEventWatcher.Start();

                retVal = true;
            }
            catch
            {
                retVal = false;
            }

            // IsSupported at this point only says whether the watcher started; the constructor
            // narrows it afterwards with the capability bit.
            IsSupported = retVal;
            return retVal;
        }

        /// <summary>
        /// Called by the watcher for each event. Codes other than 0 and 1 are dropped, and
        /// exceptions are written to the console instead of being thrown back to the watcher.
        /// </summary>
        protected void AudioJackEventWatcher_EventArrived(object sender,
                                                          EventArrivedEventArgs e)
        {
            AudioJackActions action = AudioJackActions.UnPlug;

            if (!IsSupported)
            {
                return;
            }

            try
            {
                // The event's ULong property carries the action code, e.g. 1 raises PlugIn through
                // OnDeviceInserted.
                if (!AudioJackActionsEnumConverter.TryParseEnum(
                        Convert.ToUInt32(e.NewEvent["ULong"]),
                        out action
                   ))
                {
                    return;
                }

                switch (action)
                {
                    case AudioJackActions.UnPlug:
                        OnDeviceRemoved(this, EventArgs.Empty);
                        break;

                    case AudioJackActions.Plug:
                        OnDeviceInserted(this, EventArgs.Empty);
                        break;
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp);
            }
        }
    }
}
