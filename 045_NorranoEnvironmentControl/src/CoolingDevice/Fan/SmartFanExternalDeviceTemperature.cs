using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Sends external device temperatures, such as the VGA and DDR readings, to the controller
    /// through the H2RAM manager.
    /// </summary>
    public class SmartFanExternalDeviceTemperature
    {
        /// <summary>
        ///  handles RAM and its subItem
        /// </summary>
        private ITH2RamExternalDeviceTemperature m_iteH2RamManager;

        /// <summary>
        /// Initializes a new instance of the SmartFanExternalDeviceTemperature class.
        /// </summary>
        public SmartFanExternalDeviceTemperature()
        {
            IsSupported = false;
            TemperatureInputCount = 0;

            m_iteH2RamManager = new ITH2RamExternalDeviceTemperature();
            // Both values are taken from the manager once, at construction, and are not refreshed
            // later.
            IsSupported = m_iteH2RamManager.IsSupported;
            TemperatureInputCount = m_iteH2RamManager.TemperatureInputCount;
        }

        #region Publis Properties
        
        /// <summary>
        /// check this group number is supported in this library
        /// </summary>
        public bool IsSupported { get; protected set; }

        /// <summary>
        /// Gets the temperature input count.
        /// </summary>
        public int TemperatureInputCount { get; protected set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// This function is to save new configurations into environment control controller's eeprom
        /// </summary>
        /// <param name="newTemperatureInputDatas">the new configurations</param>
        /// <returns>
        /// true means action success, otherwise failed
        /// </returns>
        public bool Write(List<SmartFanTemperatureInputData> newTemperatureInputDatas)
        {
            bool bRtnValue = false;

            // A null list throws here, because the count is read before any other check; an empty
            // list returns false without touching the hardware.
            if (0 == newTemperatureInputDatas.Count)
            {
                return bRtnValue;
            }

            if (false == IsSupported)
            {
                return bRtnValue;
            }

            bRtnValue = m_iteH2RamManager.Write(newTemperatureInputDatas);

            return bRtnValue;
        }

        #endregion

    }
}
