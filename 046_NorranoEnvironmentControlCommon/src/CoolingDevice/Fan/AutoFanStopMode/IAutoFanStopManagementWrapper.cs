using System;


namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode
{
     /// <summary>
    /// IAutoFanStopManagementWrapper interface
    /// </summary>
    public interface IAutoFanStopManagementWrapper : IAutoFanStopManagement
    {
        #region Event Handler

        /// <summary>
        /// Changed event, used for _SettingData_Changed event handler.
        /// </summary>
        event EventHandler Changed;

        /// <summary>
        /// PollingTimeChanged event, used for _SettingData_PollingTimeChanged event handler.
        /// </summary>
        event EventHandler PollingTimeChanged;


        #endregion
    }
}
