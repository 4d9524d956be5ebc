using System;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region IHighAmperageFanHeaderManagementWrapper

    /// <summary>
    /// IHighAmperageFanHeaderManagementWrapper interface
    /// </summary>
    public interface IHighAmperageFanHeaderManagementWrapper : IHighAmperageFanHeaderManagement
    {
        #region Event Handler

        /// <summary>
        /// Changed event
        /// </summary>
        event EventHandler Changed;

        #endregion
    }

    #endregion
}
