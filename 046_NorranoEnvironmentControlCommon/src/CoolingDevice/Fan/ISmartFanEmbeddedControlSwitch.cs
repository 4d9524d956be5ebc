/*
 * Declares an on/off switch for embedded smart fan control with a status query, and reports
 * firmware and smart fan versions as major and minor numbers plus a group number.
 */
using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region ISmartFanEmbeddedControlSwitch

    /// <summary>
    /// ISmartFanEmbeddedControlSwitch interface
    /// </summary>
    public interface ISmartFanEmbeddedControlSwitch
    {
        bool Enable(bool bEnable);
        bool IsEnable();

        void GetFirmwareVersion(out int majorVersion, out int minorVersion);

        void GetSmartFanVersion(out int majorVersion, out int minorVersion);

        void GetGroupNumber(out UInt64 pGroupNumber);
    }

    #endregion
}
