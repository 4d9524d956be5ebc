using System;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Application interface of fan calibration.
    /// </summary>
    public interface IFanCalibrate
    {
        /// <summary>
        /// Set the PWM duty used while calibrating the specified fan control.
        /// </summary>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="pwmPercentage">PWM duty in percentage.</param>
        void SetCalibrationPwm(int fanCtrlIndex, byte pwmPercentage);

        /// <summary>
        /// Reset the calibration PWM settings.
        /// </summary>
        void ResetCalibrationPwm();

        /// <summary>
        /// Set the specified fan control to fixed mode with the given PWM duty.
        /// </summary>
        /// <param name="fanCtrlIndex">Assign which fan control want to configure. Starter is 0.</param>
        /// <param name="pwmPercentage">PWM duty in percentage.</param>
        void SetFanSpeedFixedMode(int fanCtrlIndex, byte pwmPercentage);

        /// <summary>
        /// Convert a PWM duty cycle to percentage.
        /// </summary>
        /// <param name="dutyCycle">PWM duty cycle.</param>
        /// <param name="dutyCyclePercetage">Returned percentage.</param>
        void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage);

        /// <summary>
        /// Convert a percentage to PWM duty cycle.
        /// </summary>
        /// <param name="dutyCyclePercetage">Percentage.</param>
        /// <param name="dutyCycle">Returned PWM duty cycle.</param>
        void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle);

        /// <summary>
        /// Enable or disable calibration status.
        /// </summary>
        /// <param name="bEnable">True to enable.</param>
        void EnableCalibrateStatus(bool bEnable);

        /// <summary>
        /// Check whether calibration status is enabled.
        /// </summary>
        /// <returns>Return True if enabled, otherwise return False.</returns>
        bool IsEnableCalibrateStatus();
    }
}
