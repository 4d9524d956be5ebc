/*
 * Declares smart fan control per header through SmartFanControlConfig. It reads and writes the
 * curve, switches the speed control mode and temperature source, toggles tachometer closed-loop
 * mode and applies calibration PWM. It also returns titles and live monitor data, reports
 * software-operated headers, and can save settings to NVRAM. Several switches come as a
 * query-then-set pair keyed by fan control index.
 */
using System;
using System.Collections.Generic;

using HWMonitorSource = Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region ISmartGuardianFanControl

    // v01.01.03
    public interface ISmartGuardianFanControl
    {

        #region Common Information

        int FanControlCount { get; }

        int FanTachometerInputCount { get; }

        int TemperatureInputCount { get; }

        // IsSupported
        bool IsSupported { get; }

        // Main Version And Sub Version
        ulong GroupNumber { get; }


        #endregion

        #region 02.FAN CONTROL AND SMART FAN CONTROL

        #region 02.01.Get Smart Fan Control Settings

        /// <summary>
        /// The config is passed by ref, so the implementation may fill the caller's object or
        /// replace it.
        /// </summary>
        void Get(int fanControlIndex, ref SmartFanControlConfig pCurrentSmartFanControlConfig);

        #endregion

        #region 02.02.Set Smart Fan Control Settings

        /// <summary>
        /// The Set overloads add an optional slope index and calibrate-mode flag in every
        /// combination; this plain form takes neither.
        /// </summary>
        void Set(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig);

        void Set(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig);

        void Set(int fanControlIndex, int slopeIndex, SmartFanControlConfig newSmartFanControlConfig);

        void Set(int fanControlIndex, int slopeIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig);

        #endregion

        #region 02.03.Fan Speed Control Mode Switch

        bool IsFanSpeedControlModeChangeable(int fanControlIndex); // Support flag per header.

        void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode);

        /// <summary>
        /// Unlike the void setter in IFanControl, this one returns a bool.
        /// </summary>
        bool SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode);

        #endregion

        #region 02.04.Temperature Source Switch

        bool IsTemperatureInputSelectionChangeable(int fanControlIndex); // Support flag per header.

        void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection);

        /// <summary>
        /// The temperature source is a plain int here, not a FanTemperatureInput value.
        /// </summary>
        bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection);

        #endregion

        #region 02.05.Fan RPM Closed Loop Mode Switch

        bool IsEnableTachometerClosedLoopMode(int fanControlIndex);

        bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable);

        #endregion

        #region 02.06.Process Calibration Setting

        void SetCalibrationPwm(int fanControlIndex, int pwmPercentage);

        void ResetCalibrationPwm();
        #endregion

        #endregion

        #region 03.GET FAN CONTROL PROTECT VALUE SETTINGS

        void GetFanControlTitle(int fanControlIndex, out String pTitle);

        void GetFanTachometerInputTitle(int fanTachometerIndex, out String pTitle);

        void GetTemperatureInputTitle(int temperatureInputIndex, out String pTitle);


        void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas);

        #endregion

        #region 05.QUERY WHETHER THIS BOARD IS USING SOFTWARE AUTO FAN CONTROL MODE OR NOT

        bool IsSoftwareOperationMode(int fanControlIndex);

        #endregion

        #region 06.FAN CONTROL CONFIG WRITE NVRAM

        /// <summary>
        /// IsWrite2NVRAMSupported lets a caller check for NVRAM support before calling this.
        /// </summary>
        bool Write2NVRAM();

        bool IsWrite2NVRAMSupported();

        #endregion
    }

    #endregion
}
