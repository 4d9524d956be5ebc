/*
 * Forwards the enable switch, firmware and smart fan versions, and group number of one
 * SmartFanEmbeddedControlSwitch, created in the constructor, to remote callers. While the manager
 * is null, each member returns false or sets its outputs to 0. The null lease keeps the remote
 * object alive for as long as the process runs.
 */
using System;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan
{
    [Serializable()]
    public class SmartFanEmbeddedControlSwitchWrapper : MarshalByRefObject, ISmartFanEmbeddedControlSwitch
    {
        #region Member Variables
        SmartFanEmbeddedControlSwitch m_deviceManager = null;
        #endregion //Member Variables

        #region Constructors
        public SmartFanEmbeddedControlSwitchWrapper()
        {
            this.m_deviceManager = new SmartFanEmbeddedControlSwitch();
        }
        #endregion //Constructors

        #region Methods
        public Boolean Enable(Boolean bEnable)
        {
            Boolean bResult = false;

            if (this.m_deviceManager == null)
                return bResult;

            // Returns the manager's own result. A false result therefore means either that the
            // manager reported failure or that no manager exists.
            bResult = this.m_deviceManager.Enable(bEnable);

            return bResult;
        }

        public Boolean IsEnable()
        {
            if (this.m_deviceManager == null)
                return false;

            return this.m_deviceManager.IsEnable();
        }

        public void GetFirmwareVersion(out int majorVersion, out int minorVersion)
        {
            // Both parts are zeroed first, so a missing manager reports version 0.0 instead of
            // leaving the outputs unassigned.
            majorVersion = minorVersion = 0;

            if (this.m_deviceManager == null)
                return;

            this.m_deviceManager.GetFirmwareVersion(out majorVersion, out minorVersion);
        }

        public void GetSmartFanVersion(out int majorVersion, out int minorVersion)
        {
            majorVersion = minorVersion = 0;

            if (this.m_deviceManager == null)
                return;

            this.m_deviceManager.GetSmartFanVersion(out majorVersion, out minorVersion);
        }

        public void GetGroupNumber(out UInt64 pGroupNumber)
        {
            pGroupNumber = 0;

            if (this.m_deviceManager == null)
                return;

            this.m_deviceManager.GetGroupNumber(out pGroupNumber);
        }

        public override object InitializeLifetimeService()
        {
            // Returning null gives an infinite lease, so remote proxies to this object do not
            // expire.
            return null;
        }
        #endregion //Methods
    }
}
