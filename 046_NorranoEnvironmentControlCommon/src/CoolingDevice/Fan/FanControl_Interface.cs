/*
 * Declares the general fan control contract and its events. IFanControlEventHandler exposes a
 * plain change event plus calibration-status and speed-mode change events, each with its own
 * delegate type. IFanControl groups counts and a maximum PWM value with smart-guardian protect
 * values, exchanged through a SmartGuardianFanConfigCollection or a single SmartGuardianFanConfig.
 * It also covers speed control mode switching, calibration PWM, and PWM/percentage conversion.
 * Finally it reads fan speeds, temperatures and display names keyed by index.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region IFanControlEventHandler

    public delegate void CalibrateStatusChangedEventHandler(object sender, CalibrateStatusChangedEventArgs e);

    public delegate void FanSpeedControlModeChangedEventHandler(object sender, FanSpeedControlModeChangedEventArgs e);

    /// <summary>
    /// IFanControlEventHandler interface
    /// </summary>
    public interface IFanControlEventHandler
    {
        event EventHandler Changed;

        event CalibrateStatusChangedEventHandler CalibrateStatusChanged;

        event FanSpeedControlModeChangedEventHandler FanSpeedControlModeChanged;

    }

    #endregion
    #region IFanControl

    /// <summary>
    /// IFanControl interface
    /// </summary>
    public interface IFanControl 
    {
        /// <summary>
        /// FanControlCount
        /// </summary>
        int FanControlCount { get; }

        /// <summary>
        /// FanCount
        /// </summary>
        int FanCount { get; }

        /// <summary>
        /// TemperatureCount
        /// </summary>
        int TemperatureCount { get; }

        int MaxPwmValue { get; }


        #region Extended Temperature

        /// <summary>
        /// IsSupported
        /// </summary>
        bool IsSupported { get; }

        /// <summary>
        /// UsingExtendedTemperature
        /// </summary>
        bool UsingExtendedTemperature { get; set; }

        #endregion
        
        uint HealthNumber { get; }



        #region API 4 Smart Guardian Config

        /// <summary>
        /// The four collection overloads of SetProtectValue add an optional slope index and an
        /// optional calibrate-mode flag in every combination. The collection goes by ref, so the
        /// implementation may update or replace the caller's collection.
        /// </summary>
        void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs);

        void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs);

        void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs);

        void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs);

        void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs);

        /// <summary>
        /// These single-config overloads exchange one SmartGuardianFanConfig instead of the whole
        /// collection.
        /// </summary>
        void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig);

        void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig);

        /// <summary>
        /// Takes a current temperature and the collection, and hands back an index into that
        /// collection through the ref parameter rather than a return value.
        /// </summary>
        void GetSlopeIndex(float currentTemperature, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs, ref int pSmartGuardianFanConfigIndex);

        /// <summary>
        /// The percentage is a byte here, as in SetCalibrationPwm below, while
        /// ISmartGuardianFanControl takes an int.
        /// </summary>
        void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage);

        #endregion


        #region API 4 Fan Speed Control Mode

        /// <summary>
        /// Lets a caller test, per header, whether the speed control mode may be switched before
        /// calling SetFanSpeedControlMode.
        /// </summary>
        bool IsFanSpeedControlModeChangeable(int fanControlIndex);

        void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode);

        void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode);

        #endregion

 
        #region API 4 Process Calibration Setting

        void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage);

        void ResetCalibrationPwm();

        #endregion


        #region API 4 Common PWM and Percentage converter

        /// <summary>
        /// The two converters run in opposite directions, raw duty cycle to percentage and
        /// percentage to raw duty cycle, and both return through out parameters.
        /// </summary>
        void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage);

        void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle);

        #endregion


        #region API 4 Enable or Disable Calibration Status

        void EnableCalibrateStatus(bool bEnable);
        bool IsEnableCalibrateStatus();

        #endregion



        #region API 4 Read Fan Speed

        void GetCpuFanSpeed(out Single fanSpeed);
        void GetFanSpeed(int fanIndex, out Single fanSpeed);

        void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out Single fanSpeed);

        #endregion


        #region API 4 Get Display Name

        void GetFanDisplayName(int fanIndex, out String displayName);

        void GetFanControlDisplayName(int fanControlIndex, out String displayName);


        #endregion

        #region API 4 Read Temperature

        void GetTemperature(int temperatureIndex, out Single targetTemperature);

        #endregion


        #region API 4 Read Temperature Input Setting

        /// <summary>
        /// The temperature input comes back as a FanTemperatureInput value through ref, while
        /// ISmartGuardianFanControl reports it as a plain int.
        /// </summary>
        void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection);

        #endregion


        #region API 4 Is Require Software Monitor

        /// <summary>
        /// To see if the target fan control requires driver to send a IO to keep Fan Control Operation working.
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <returns></returns>
        bool IsRequireSoftwareMonitor(int fanControlIndex);

        bool IsFanStop(int fanControlIndex);

        #endregion


        #region API 4 Get Temperature Name

        void GetTemperatureDisplayName(int temperatureIndex, out String pDisplayName);

        /// <summary>
        /// Fills two caller-supplied lists by ref: one of temperatures and one of fan speeds, both
        /// as floats.
        /// </summary>
        void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas);

        #endregion
    }

    #endregion
}
