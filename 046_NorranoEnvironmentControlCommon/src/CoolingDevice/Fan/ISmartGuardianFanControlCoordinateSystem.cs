/*
 * Declares coordinate-style smart fan control. Curves go in and out as SmartFanDataPointSet per
 * fan control index, with temperature source selection, calibration PWM, and live temperature and
 * fan-speed lists. These members share their signatures with ISmartFanControlCoordinate, but this
 * interface adds a support flag. It also names sensors through one title call keyed by sensor type
 * and index.
 */
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using SensorSource = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region ISmartGuardianFanControlCoordinateSystem

    public interface ISmartGuardianFanControlCoordinateSystem
    {

        #region Common Information

        bool IsSupported { get; }

        EnvironmentControllerInfo HardwareInfo { get; }

        #endregion

        #region 02.FAN CONTROL AND SMART FAN CONTROL

        #region 02.01.Get Smart Fan Control Settings

        void Get(int fanControlIndex, ref SmartFanDataPointSet pCurrentSmartFanControlConfig);

        #endregion

        #region 02.02.Set Smart Fan Control Settings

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

        #endregion

        #region 03.GET FAN CONTROL PROTECT VALUE SETTINGS

        /// <summary>
        /// One call covers every sensor kind: the SensorTypes value chooses the family, such as
        /// Temperature or Fan, and sensorIndex chooses the item within it.
        /// </summary>
        void GetSensorTitle(SensorSource sensorType, int sensorIndex, out string pTitle);

        void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas);

        #endregion

    }

    #endregion
}
