/*
 * Declares a smart fan interface that exchanges whole curves as SmartFanDataPointSet objects per
 * fan control index. Beside the curve, it selects the temperature input by number and applies or
 * clears a calibration PWM. It returns header, tachometer and temperature-input titles through out
 * strings, and fills caller-supplied temperature and fan-speed lists.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem
{
    #region ISmartFanControlCoordinate

    // v4.00.00
    // SmartFan 4.0 的 介面，SmartFan 4.0 是大改版的，所以需谨慎评估。
    public interface ISmartFanControlCoordinate
    {

        #region Common Information

        EnvironmentControllerInfo HardwareInfo { get; }

        #endregion


        #region Smart fan Read & Write

        /// <summary>
        /// The set is passed by ref, so the implementation may fill the given set or hand back a
        /// different instance.
        /// </summary>
        void Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentSmartFanControlConfig);

        void Set(int fanControlIndex, SmartFanDataPointSet newSmartFanControlConfig);

        #endregion

        #region 02.04.Temperature Source Switch

        void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection);

        bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection);

        #endregion

        #region 02.06.Process Calibration Setting

        void SetCalibrationPwm(int fanControlIndex, int pwmPercentage);

        void ResetCalibrationPwm();
        #endregion

        #region 03.GET FAN CONTROL PROTECT VALUE SETTINGS

        void GetFanControlTitle(int fanControlIndex, out String pTitle);

        void GetFanTachometerInputTitle(int fanTachometerIndex, out String pTitle);

        void GetTemperatureInputTitle(int temperatureInputIndex, out String pTitle);


        void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas);

        #endregion

    }

    #endregion
}
