/*
 * Declares a way to feed outside temperatures into smart fan control: a support flag, the number
 * of temperature inputs, and a write of a list of SmartFanTemperatureInputData.
 */
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region ISmartFanExternalDeviceTemperature

    /// <summary>
    /// ISmartFanExternalDeviceTemperature interface
    /// </summary>
    public interface ISmartFanExternalDeviceTemperature
    {
        /// <summary>
        /// IsSupported
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// TemperatureCount
        /// </summary>
        int TemperatureInputCount { get; }

        bool Write(List<SmartFanTemperatureInputData> newTemperatureInputDatas);
    }

    #endregion
}
