using System;
using Norrano.EnvironmentControl;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice
{
    /// <summary>
    /// Provides the utility to control Fan switch and Temperature Input
    /// </summary>
    [Serializable]
    public class SmartFanEmbeddedControlSwitchWrapper : MarshalByRefObject, ISmartFanEmbeddedControlSwitch
    {
        private SmartFanEmbeddedControlSwitch m_deviceManager = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SmartFanEmbeddedControlSwitchWrapper()
        {
            // Created in the constructor and never released by this wrapper, so it lives as long
            // as the remoted object.
            m_deviceManager = new SmartFanEmbeddedControlSwitch();
        }

        #region ISmartFanEmbeddedControlSwitch Implementation

        /// <summary>
        /// 開啟或關閉 smartFanEC
        /// 默认设定为开启
        /// </summary>
        /// <param name="bEnable">是否要開啟smartFanEC</param>
        /// <returns>true為設定成功，false為沒有设定成功</returns>
        /// <see cref="ISmartFanEmbeddedControlSwitch.Enable(bool)"/>
        public bool Enable(bool bEnable)
        {
            bool bRet = false;
            // Returns false when there is no manager, the same value as a failed hardware switch,
            // so callers cannot tell the two apart.
            if (m_deviceManager == null) return bRet;
            bRet = m_deviceManager.Enable(bEnable);
            if (!bRet) return bRet;

            return bRet;
        }

        /// <summary>
        /// 判別是否開啟 smartFanEC 狀態
        /// </summary>
        /// <returns>true 是開啟狀態，false 是關閉狀態</returns>
        /// <see cref="ISmartFanEmbeddedControlSwitch.IsEnable()"/>
        public bool IsEnable()
        {
            if (m_deviceManager == null) return false;
            return m_deviceManager.IsEnable();
        }

        /// <summary>
        /// 取得S-CM Firmware version
        /// </summary>
        /// <param name="majorVersion">majorVersion</param>
        /// <param name="minorVersion">minorVersion</param>
        public void GetFirmwareVersion(out int majorVersion, out int minorVersion)
        {
            // Version parts default to 0.0, so a missing manager reads as version zero rather than
            // throwing.
            majorVersion = 0;
            minorVersion = 0;
            if (m_deviceManager == null) return;
            m_deviceManager.GetFirmwareVersion(ref majorVersion, ref minorVersion);
        }

        /// <summary>
        /// 取得SCM Smart Fan version
        /// </summary>
        /// <param name="majorVersion">majorVersion</param>
        /// <param name="minorVersion">minorVersion</param>
        /// <see cref="ISmartFanEmbeddedControlSwitch.GetSmartFanVersion(out int, out int)"/>
        public void GetSmartFanVersion(out int majorVersion, out int minorVersion)
        {
            majorVersion = 0;
            minorVersion = 0;
            if (m_deviceManager == null) return;
            m_deviceManager.GetSmartFanVersion(ref majorVersion, ref minorVersion);
        }

        /// <summary>
        /// 取得SmartFanEC 的GroupNumber
        /// </summary>
        /// <param name="pGroupNumber">pGroupNumber</param>
        /// <see cref="ISmartFanEmbeddedControlSwitch.GetGroupNumber(out ulong)"/>
        public void GetGroupNumber(out ulong pGroupNumber)
        {
            // A group number of zero is returned when no manager exists.
            pGroupNumber = 0;
            if (m_deviceManager == null) return;
            m_deviceManager.GetGroupNumber(ref pGroupNumber);
        }
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Override InitializeLifetimeService(). This function returns null. We are signifying
        /// here that this object has infinite lifetime. If we don't override this function the
        /// remoting service would consider the object to be dead after about 5 minutes of inactivity
        /// and thus making the object susceptible to garbage collection.
        /// </summary>
        /// <returns>Returns a ILease sponsor. Returns null to signify infinitely valid.</returns>
        public override object InitializeLifetimeService()
        {
            // Infinite lease keeps this singleton-style wrapper alive for the lifetime of the
            // host.
            return null;
        }

        #endregion
    }
}
