/*
 * Abstract base for external temperature sources: subclasses set IsSupported and
 * TemperatureInputCount and implement Write, which takes a list of smart-fan temperature input
 * data and returns a bool.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount
{
    public abstract class ExternalDeviceTemperatureBase
    {
        #region Constructor

        protected ExternalDeviceTemperatureBase()
        {
        }

        #endregion

        #region Propery

        public bool IsSupported { get; protected set; }

        public int TemperatureInputCount { get; protected set; }

        #endregion

        public abstract bool Write(List<SmartFanTemperatureInputData> newTemperatureInputDatas);

    }
}
