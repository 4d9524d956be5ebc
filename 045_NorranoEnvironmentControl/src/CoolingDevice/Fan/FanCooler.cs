using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;
using Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Win32;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan {
    internal abstract class FanCooler {

        /// <summary>
        /// The unknow value of smart fan register value.
        /// </summary>
        protected const byte VAL_REGISTER_DEFAULT_UNKNOW = 0x80;

        protected const int VAL_FIXED_MODE_TEMPERATURE_FULLSPEED = 70;
        /// <summary>
        /// Upper bound for an extended full-speed temperature; keeps the value within a byte when
        /// cast.
        /// </summary>
        protected const int VAL_MAX_TEMPERATURE_FULLSPEED = 0x7f;
        /// <summary>
        /// PWM amount added past full speed when extending the full-speed temperature.
        /// </summary>
        protected const int VAL_DEFAULT_INCREASE_PWM_STEP = 51;

        //IT8790
        protected const int VAL_MAX_IT87XXFINDER_RETRY_TIMES = 6;
        protected const int VAL_MAX_IT87XXFINDER_RETRY_WAITTIME = 1000;
        protected const int VAL_MAX_IT8790FINDER_RETRY_TIMES = 2;

        protected IT8XXXBase m_iteMgr;

        #region IFanCooler

        /// <summary>
        /// The protect value for Fan / Temperature of the fan control index.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="smartGuardianFanConfigs">The protect values of the fan control.</param>
        public abstract void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs);

        /// <summary>
        /// The protect value for Fan / Temperature of the fan control index.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="slopeIndex">The Target Slope Index.</param>
        /// <param name="smartGuardianFanConfigs">The protect values of the fan control.</param>
        public abstract void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs);

        /// <summary>
        /// The protect value for Fan / Temperature of the fan control index.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="bCalibrateMode">Is Calibrate Mode.</param>
        /// <param name="smartGuardianFanConfigs">The protect values of the fan control.</param>
        public abstract void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs);

        /// <summary>
        /// The protect value for Fan / Temperature of the fan control index.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="slopeIndex">The Target Slope Index.</param>
        /// <param name="bCalibrateMode">Is Calibrate Mode.</param>
        /// <param name="smartGuardianFanConfigs">The protect values of the fan control.</param>
        public abstract void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs);

        /// <summary>
        /// Retrieve the protect value limit the fan lower or faster.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="pSmartGuardianFanConfigs">The protect values of the fan control.</param>
        public abstract void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs);

        /// <summary>
        /// The protect value for Fan / Temperature of the fan control index.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="smartGuardianFanConfig">The protect values of the fan control.</param>
        public abstract void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig);

        /// <summary>
        /// Retrieve the protect value limit the fan lower or faster / target temperature zone.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="pSmartGuardianFanConfig">The protect values of the fan control.</param>
        public abstract void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig);

        /// <summary>
        /// Retrieve CPU fan speed.
        /// </summary>
        /// <param name="fanSpeed">CPU Fan speed.</param>
        public abstract void GetCpuFanSpeed(out float fanSpeed);

        /// <summary>
        /// Retrieve Fan speed.
        /// </summary>
        /// <param name="fanIndex">The Fan Index.</param>
        /// <param name="fanSpeed">Fan speed.</param>
        public abstract void GetFanSpeed(int fanIndex, out float fanSpeed);

        /// <summary>
        /// Retrieve Fan speed.
        /// </summary>
        /// <param name="fanIndex">The Fan Index.</param>
        /// <param name="bSwitchFanIndex">True - Switch to support IT8792E crab feature.</param>
        /// <param name="fanSpeed">Fan speed.</param>
        public abstract void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed);

        /// <summary>
        /// Retrieve Fan display name from ASIC.
        /// </summary>
        /// <param name="fanIndex">The Fan Index.</param>
        /// <param name="pDisplayName">The Fan display name.</param>
        public abstract void GetFanDisplayName(int fanIndex, out string pDisplayName);

        /// <summary>
        /// Retrieve Fan Control display name from ASIC.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="pDisplayName">The Fan Control display name.</param>
        public abstract void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName);

        /// <summary>
        /// Set Fan PWM value for calibration.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="pwmPercentage">Fan PWM percetage.</param>
        public abstract void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage);

        /// <summary>
        /// Reset Calibration PWM status.
        /// </summary>
        public abstract void ResetCalibrationPwm();

        /// <summary>
        /// Set Min PWM Values.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="pwmPercentage">Fan PWM percetage.</param>
        public abstract void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage);

        /// <summary>
        /// Is Software Operation Mode
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        public abstract bool IsSoftwareOperationMode(int fanControlIndex);

        /// <summary>
        /// Retrieve temperature.(It may depend on active AP)
        /// </summary>
        /// <param name="temperatureIndex">The Temperature Index.</param>
        /// <param name="targetTemperature">Target temperature.(unit = Celsius)</param>
        public abstract void GetTemperature(int temperatureIndex, out float targetTemperature);

        /// <summary>
        /// Retrieve target Temperature Input Source Selection
        /// </summary>
        /// <param name="fanControlIndex">The Count of the control fan.</param>
        /// <param name="pTemperatureInputSelection">Target Temperature Input Source Selection Info</param>
        public abstract void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection);
        public abstract void GetTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputSelection);

        /// <summary>
        /// Set target temperature input source selection.
        /// </summary>
        /// <param name="fanControlIndex">The Index of the control fan.</param>
        /// <param name="newTemperatureInputSelection">New Temperature input mode.</param>
        public abstract bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection);

        /// <summary>
        /// Retrieve temperature Display Name.(It may depend on active AP)
        /// </summary>
        /// <param name="temperatureIndex">The Temperature Index.</param>
        /// <param name="pDisplayName">temperature Display Name.</param>
        public abstract void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName);

        /// <summary>
        /// Retrieve hardware's Temperature & Fan speed datas.
        /// </summary>
        /// <param name="pTemperatureDatas">Temperature data container.</param>
        /// <param name="pFanSpeedDatas">Fan speed data container.</param>
        public abstract void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas);

        /// <summary>
        /// Is Fan Control working mode changeable
        /// </summary>
        public abstract bool IsFanSpeedControlModeChangeable(int fanControlIndex);

        public abstract void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode);

        public abstract void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode);

        public abstract bool IsEnableTachometerClosedLoopMode(int fanControlIndex);

        public abstract bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable);
        public int FanControlCount { get; protected set; }
        public int FanTachometerInputCount { get; protected set; }
        public int TemperatureInputCount { get; protected set; }
        public int MaxPwmValue { get; protected set; }
        public bool IsSupported { get; protected set; }
        public bool UsingExtendedTemperature { get; set; }
        public int MaxSlopeCount { get; protected set; }

        /// <summary>
        /// Converts a raw duty value to a whole percentage of MaxPwmValue, always rounding down.
        /// Example with MaxPwmValue 255: 128 / 2.55 = 50.19, giving 50.
        /// </summary>
        public void ConvertPwm2Percetage(int dutyCycle, out int dutyCyclePercetage) {
            float maxDutyCycle = 0;
            float dutyCyclePercentageFloat = 0;

            dutyCyclePercetage = 0;
            // Zero returns 0 at once. With MaxPwmValue 0 the divisor would be 0, so only this
            // early return keeps a zero input at 0.
            if (dutyCycle == 0) {
                return;
            }

            maxDutyCycle = MaxPwmValue / (float) 100;
            dutyCyclePercentageFloat = dutyCycle / maxDutyCycle;

            dutyCyclePercetage = (int) Math.Floor(dutyCyclePercentageFloat);
        }

        /// <summary>
        /// Inverse of ConvertPwm2Percetage, also rounding down. Example with MaxPwmValue 255: 50%
        /// gives 50 * 2.55 = 127.5, giving 127. Converting 127 back gives 49, so a round trip can
        /// lose one percent.
        /// </summary>
        public void ConvertPercetage2Pwm(int dutyCyclePercetage, out int dutyCycle) {
            float maxDutyCycle = 0;
            float dutyCycleFloat = 0;

            dutyCycle = 0;
            if (dutyCyclePercetage == 0) {
                return;
            }

            maxDutyCycle = MaxPwmValue / (float) 100;
            dutyCycleFloat = dutyCyclePercetage * maxDutyCycle;

            dutyCycle = (int) Math.Floor(dutyCycleFloat);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Calculate slope.
        /// </summary>
        /// <param name="x1">The temperature value of point 1.</param>
        /// <param name="y1">The pwm value of point 1.</param>
        /// <param name="x2">The temperature value of point 2.</param>
        /// <param name="y2">The pwm value of point 2.</param>
        /// <param name="pSlope">The slope value.</param>
        protected void CalculateSlope(float x1, float y1, float x2, float y2, out float pSlope) {
            // Returns slope 0 for a vertical pair (equal temperatures) as well as for a flat pair
            // (equal PWM). Callers cannot tell these apart, and the zero avoids a division by
            // zero.
            float slope = 0;

            pSlope = 0;
            if (x2 == x1) {
                return;
            }
            if (y2 == y1) {
                return;
            }

            slope = (y2 - y1) / (x2 - x1);
            pSlope = slope;
        }

        /// <summary>
        /// Calculate pwm.
        /// </summary>
        /// <param name="slope">The Slope.</param>
        /// <param name="x1">The temperature value of point 1.</param>
        /// <param name="y1">The pwm value of point 1.</param>
        /// <param name="x2">The temperature value of point 2.</param>
        /// <param name="pY2">The pwm value for temperature if slope is (y2-y1)/(x2-x1) over 255</param>
        protected void CalculatePwm(float slope, float x1, float y1, float x2, out float pY2) {
            // Evaluates the line through (x1, y1) at temperature x2. The result is not clamped to
            // 255; callers clamp or cast it themselves.
            pY2 = 0;

            // A zero slope means a flat segment, so the PWM at any temperature equals the starting
            // PWM.
            if (slope == 0) {
                pY2 = y1;
                return;
            }
            pY2 = slope * (x2 - x1) + y1;
        }

        /// <summary>
        /// Calculate extended temperature.
        /// </summary>
        /// <param name="slope">The Slope.</param>
        /// <param name="x1">The temperature value of fan speed up.</param>
        /// <param name="y1">The pwm value of fan speed up.</param>
        /// <param name="extendedPwmValue">The extended PWM values.</param>
        /// <param name="pX2">The temperature limit value.</param>
        protected void CalculateExtendedTemperature(float slope, float x1, float y1, float extendedPwmValue, out float pX2) {
            // Finds the temperature at which the line from (x1, y1) rises by extendedPwmValue. The
            // target PWM is capped at 255. Example: slope 3, y1 200, step 51 gives 251, so x1 +
            // 17. With y1 230 the target is capped to 255, so x1 + 8.33.
            float seed = 0;

            pX2 = 0;

            // A zero slope would divide by zero; the limit then stays at x1.
            if (slope == 0) {
                pX2 = x1;
                return;
            }

            seed = y1 + extendedPwmValue;
            if (seed > 255) {
                seed = 255;
            }
            pX2 = ((seed - y1) / slope) + x1;
        }

        /// <summary>
        /// Calculate temperature limit of fan start.
        /// </summary>
        /// <param name="slope">The Slope.</param>
        /// <param name="y2">The pwm value for temperature if slope is (y2-y1)/(x2-x1) over 255</param>
        /// <param name="y1">The pwm value of fan speed up.</param>
        /// <param name="x2">The temperature value of full speed.</param>
        /// <param name="pX1">The temperature limit value.</param>
        protected void CalculateTemperatureLimit4FanStart(float slope, float y2, float y1, float x2, out float pX1) {
            // Walks the line back from (x2, y2) to the temperature where PWM equals y1. Example:
            // x2 60, y2 120, y1 60, slope 3 gives 60 - 20 = 40.
            float seed = 0;

            pX1 = 0;

            if (slope == 0) {
                pX1 = x2;
                return;
            }

            // If both PWM values match, the fan already starts at x2, so the temperature stays
            // unchanged.
            if (y2 == y1) {
                pX1 = x2;
                return;
            }

            seed = x2 - (y2 - y1) / slope;
            pX1 = seed;
        }

        /// <summary>
        /// Retrieve protect value for extended temperature.
        /// </summary>
        /// <param name="originalFanConfig">The original saved fan config infos.</param>
        /// <param name="newFanConfig">The protect values to be limit.</param>
        protected void RetrieveProtectValueForExtendedTemperature(ref SmartGuardianFanConfig originalFanConfig, ref SmartGuardianFanConfig newFanConfig) {
            // Moves the full-speed temperature out to where the curve gains
            // VAL_DEFAULT_INCREASE_PWM_STEP more PWM. All other fields are copied unchanged.
            float pwmValue = 0;
            float seed = 0;

            CalculatePwm(originalFanConfig.Slope, originalFanConfig.TemperatureLimitValueOfFanStart, originalFanConfig.StartPWM, originalFanConfig.TemperatureLimitValueOfFanFullSpeed, out pwmValue);
            CalculateExtendedTemperature(originalFanConfig.Slope, originalFanConfig.TemperatureLimitValueOfFanFullSpeed, pwmValue, FanCooler.VAL_DEFAULT_INCREASE_PWM_STEP, out seed);

            // The extended temperature is capped at VAL_MAX_TEMPERATURE_FULLSPEED (127) before the
            // byte cast, so the cast cannot wrap.
            if (seed > FanCooler.VAL_MAX_TEMPERATURE_FULLSPEED) {
                seed = FanCooler.VAL_MAX_TEMPERATURE_FULLSPEED;
            }

            newFanConfig.TemperatureLimitValueOfFanOff = originalFanConfig.TemperatureLimitValueOfFanOff;
            newFanConfig.TemperatureLimitValueOfFanStart = originalFanConfig.TemperatureLimitValueOfFanStart;
            newFanConfig.TemperatureLimitValueOfFanFullSpeed = originalFanConfig.TemperatureLimitValueOfFanFullSpeed;
            newFanConfig.StartPWM = originalFanConfig.StartPWM;
            newFanConfig.Slope = originalFanConfig.Slope;
            newFanConfig.DeltaTemperature = originalFanConfig.DeltaTemperature;
            newFanConfig.TargetZoneBoundary = originalFanConfig.TargetZoneBoundary;
            newFanConfig.FanSpeed = originalFanConfig.FanSpeed;
            // Assigned after the plain copy above on purpose; this overwrites the copied
            // full-speed temperature with the extended one.
            newFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte) seed;
        }

        /// <summary>
        /// Retrieve protect value for extend temperature.
        /// </summary>
        /// <param name="slopeIndex">The Target Slope Index.</param>
        /// <param name="smartGuardianFanConfigs">The Smart Fan Config datas.</param>
        /// <param name="pExtendedSmartGuardianFanConfig">The protect values of the extended temperature.</param>
        protected void RetrieveProtectValueForExtendedTemperature(int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs, ref SmartGuardianFanConfig pExtendedSmartGuardianFanConfig) {
            // Merges a multi-segment curve into one protect config for the chosen slope. It spans
            // from the first segment's StartPWM to the last segment's full-speed temperature. An
            // empty collection or an out-of-range index leaves the output untouched.
            SmartGuardianFanConfig targetSmartGuardianFanConfig = null;
            SmartGuardianFanConfig firstSmartGuardianFanConfig = null;
            SmartGuardianFanConfig lastSmartGuardianFanConfig = null;
            int count = 0;
            float temperatureLimitOfFanStart = 0;

            if (smartGuardianFanConfigs.Count == 0) {
                return;
            }

            if (slopeIndex >= smartGuardianFanConfigs.Count) {
                return;
            }

            // A single segment has nothing to merge, so it is copied as is.
            if (smartGuardianFanConfigs.Count == 1) {
                targetSmartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                //
                //Use target slope os use origanl config. 
                //
                pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = targetSmartGuardianFanConfig.TemperatureLimitValueOfFanOff;
                pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = targetSmartGuardianFanConfig.TemperatureLimitValueOfFanStart;
                pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = targetSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pExtendedSmartGuardianFanConfig.StartPWM = targetSmartGuardianFanConfig.StartPWM;
                pExtendedSmartGuardianFanConfig.Slope = targetSmartGuardianFanConfig.Slope;
                pExtendedSmartGuardianFanConfig.DeltaTemperature = targetSmartGuardianFanConfig.DeltaTemperature;
                pExtendedSmartGuardianFanConfig.TargetZoneBoundary = targetSmartGuardianFanConfig.TargetZoneBoundary;
                pExtendedSmartGuardianFanConfig.FanSpeed = targetSmartGuardianFanConfig.FanSpeed;
                return;
            }

            targetSmartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
            firstSmartGuardianFanConfig = smartGuardianFanConfigs[0];
            count = smartGuardianFanConfigs.Count - 1;
            lastSmartGuardianFanConfig = smartGuardianFanConfigs[count];
            // The first segment already starts at the first StartPWM; only its full-speed
            // temperature is pulled out to the last segment's.
            if (slopeIndex == 0) {
                pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = targetSmartGuardianFanConfig.TemperatureLimitValueOfFanOff;
                pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = targetSmartGuardianFanConfig.TemperatureLimitValueOfFanStart;
                pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = lastSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pExtendedSmartGuardianFanConfig.StartPWM = targetSmartGuardianFanConfig.StartPWM;
                pExtendedSmartGuardianFanConfig.Slope = targetSmartGuardianFanConfig.Slope;
                pExtendedSmartGuardianFanConfig.DeltaTemperature = targetSmartGuardianFanConfig.DeltaTemperature;
                pExtendedSmartGuardianFanConfig.TargetZoneBoundary = targetSmartGuardianFanConfig.TargetZoneBoundary;
                pExtendedSmartGuardianFanConfig.FanSpeed = targetSmartGuardianFanConfig.FanSpeed;
                return;
            }

            //
            //Calculate temperature limit vallue of fan start.
            //
            CalculateTemperatureLimit4FanStart(targetSmartGuardianFanConfig.Slope, targetSmartGuardianFanConfig.StartPWM, firstSmartGuardianFanConfig.StartPWM, targetSmartGuardianFanConfig.TemperatureLimitValueOfFanStart, out temperatureLimitOfFanStart);

            pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = targetSmartGuardianFanConfig.TemperatureLimitValueOfFanOff;
            // Convert.ToByte throws OverflowException when the rounded value is below 0 or above
            // 255, which a steep back-extension can produce.
            pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = Convert.ToByte(Math.Round(temperatureLimitOfFanStart, 0));
            pExtendedSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = lastSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
            pExtendedSmartGuardianFanConfig.StartPWM = firstSmartGuardianFanConfig.StartPWM;
            pExtendedSmartGuardianFanConfig.Slope = targetSmartGuardianFanConfig.Slope;
            pExtendedSmartGuardianFanConfig.DeltaTemperature = targetSmartGuardianFanConfig.DeltaTemperature;
            pExtendedSmartGuardianFanConfig.TargetZoneBoundary = targetSmartGuardianFanConfig.TargetZoneBoundary;
            pExtendedSmartGuardianFanConfig.FanSpeed = targetSmartGuardianFanConfig.FanSpeed;
        }

        /// <summary>
        /// Retrieve protect value.
        /// </summary>
        /// <param name="originalFanConfig">The original saved fan config infos.</param>
        /// <param name="slopeCount">The Slope Count.</param>
        /// <param name="pSmartGuardianFanConfigs">The protect values to be limit.</param>
        protected void RetrieveProtectValue(ref SmartGuardianFanConfig originalFanConfig, int slopeCount, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs) {
            // The output collection is always rebuilt, never appended to.
            if (pSmartGuardianFanConfigs.Count > 0) {
                pSmartGuardianFanConfigs.Clear();
            }

            try {
                switch (slopeCount) {
                    case 2:
                        RetrieveProtectValueFor2Slope(ref originalFanConfig, ref pSmartGuardianFanConfigs);
                        break;
                    case 3:
                        RetrieveProtectValueFor3Slope(ref originalFanConfig, ref pSmartGuardianFanConfigs);
                        break;
                    // Slope counts other than 2 and 3 produce a single segment that copies the
                    // original.
                    default:
                        pSmartGuardianFanConfigs.Add(new SmartGuardianFanConfig {
                            DeltaTemperature = originalFanConfig.DeltaTemperature,
                            FanSpeed = originalFanConfig.FanSpeed,
                            Slope = originalFanConfig.Slope,
                            StartPWM = originalFanConfig.StartPWM,
                            TargetZoneBoundary = originalFanConfig.TargetZoneBoundary,
                            TemperatureLimitValueOfFanFullSpeed = originalFanConfig.TemperatureLimitValueOfFanFullSpeed,
                            TemperatureLimitValueOfFanOff = originalFanConfig.TemperatureLimitValueOfFanOff,
                            TemperatureLimitValueOfFanStart = originalFanConfig.TemperatureLimitValueOfFanStart
                        });
                        break;
                }

            } catch (DllNotFoundException) {
                throw;
            } catch (EntryPointNotFoundException) {
                throw;
            } catch (MethodAccessException) {
                throw;
            } catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Retrieve smart Guardian Fan Config Infos for 2 Slopes.
        /// </summary>
        /// <param name="originalFanConfig">The form datas.</param>
        /// <param name="pSmartGuardianFanConfigs">The Retrieve Smart Guardian Fan Config Infos.</param>
        protected void RetrieveProtectValueFor2Slope(ref SmartGuardianFanConfig originalFanConfig, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs) {
            // Builds two segments: the original ramp, then a flat segment from the full-speed
            // temperature onward. It holds the PWM the ramp reaches there. Example: start 40, full
            // 60, StartPWM 60, slope 3 gives a flat 120 from 60.
            double seed = 0;

            if (pSmartGuardianFanConfigs.Count > 0) {
                pSmartGuardianFanConfigs.Clear();
            }

            // FanSpeed is not copied into either new segment.
            SmartGuardianFanConfig secondSmartGuardianFanConfig = new SmartGuardianFanConfig();
            secondSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = originalFanConfig.TemperatureLimitValueOfFanOff;
            secondSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = originalFanConfig.TemperatureLimitValueOfFanStart;
            secondSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = originalFanConfig.TemperatureLimitValueOfFanFullSpeed;
            secondSmartGuardianFanConfig.StartPWM = originalFanConfig.StartPWM;
            secondSmartGuardianFanConfig.Slope = originalFanConfig.Slope;
            secondSmartGuardianFanConfig.DeltaTemperature = originalFanConfig.DeltaTemperature;
            secondSmartGuardianFanConfig.TargetZoneBoundary = originalFanConfig.TargetZoneBoundary;

            SmartGuardianFanConfig thirdSmartGuardianFanConfig = new SmartGuardianFanConfig();
            thirdSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = originalFanConfig.TemperatureLimitValueOfFanOff;
            thirdSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = originalFanConfig.TemperatureLimitValueOfFanFullSpeed;
            thirdSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = originalFanConfig.TemperatureLimitValueOfFanFullSpeed;
            thirdSmartGuardianFanConfig.Slope = 0;
            thirdSmartGuardianFanConfig.DeltaTemperature = originalFanConfig.DeltaTemperature;
            thirdSmartGuardianFanConfig.TargetZoneBoundary = originalFanConfig.TargetZoneBoundary;
            seed = originalFanConfig.Slope * (originalFanConfig.TemperatureLimitValueOfFanFullSpeed - originalFanConfig.TemperatureLimitValueOfFanStart) +
                        originalFanConfig.StartPWM;
            // A ramp ending above 255 is clamped to 255 before the cast to byte.
            thirdSmartGuardianFanConfig.StartPWM = (byte) Math.Min(255.0, Math.Round(seed));

            pSmartGuardianFanConfigs.Add(secondSmartGuardianFanConfig);
            pSmartGuardianFanConfigs.Add(thirdSmartGuardianFanConfig);
        }

        /// <summary>
        /// Retrieve smart Guardian Fan Config Infos for 3 Slopes.
        /// </summary>
        /// <param name="originalFanConfig">The form datas.</param>
        /// <param name="pSmartGuardianFanConfigs">The Retrieve Smart Guardian Fan Config Infos.</param>
        protected void RetrieveProtectValueFor3Slope(ref SmartGuardianFanConfig originalFanConfig, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs) {
            // Builds three segments. The first is the original ramp, followed by two 4-degree
            // segments above its full-speed temperature. Example: start 40, full 60, StartPWM 60,
            // slope 3 gives PWM 120 at 60. Segment 2 runs 60 to 64 from 120 to 124 (slope 1).
            // Segment 3 runs 64 to 68 from 124 up to 255 (slope 32.75).
            const int EXTENDED_TEMPERATURE_SLOPE = 4;
            int sum = 0;
            float pwm2 = 0;
            float pwm3 = 0;
            float pwm4 = 0;
            float slope = 0;

            if (pSmartGuardianFanConfigs.Count > 0) {
                pSmartGuardianFanConfigs.Clear();
            }

            SmartGuardianFanConfig smartGuardianFanConfig1 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig smartGuardianFanConfig2 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig smartGuardianFanConfig3 = new SmartGuardianFanConfig();

            // An all-zero original yields three empty segments, so the count always stays 3.
            if (originalFanConfig.TemperatureLimitValueOfFanOff == 0
                && originalFanConfig.TemperatureLimitValueOfFanStart == 0
                && originalFanConfig.TemperatureLimitValueOfFanFullSpeed == 0
                && originalFanConfig.StartPWM == 0
                && originalFanConfig.Slope == 0
                && originalFanConfig.DeltaTemperature == 0
                && originalFanConfig.TargetZoneBoundary == 0) {
                pSmartGuardianFanConfigs.Add(smartGuardianFanConfig1);
                pSmartGuardianFanConfigs.Add(smartGuardianFanConfig2);
                pSmartGuardianFanConfigs.Add(smartGuardianFanConfig3);
                return;
            }

            try {
                smartGuardianFanConfig1.TemperatureLimitValueOfFanOff = originalFanConfig.TemperatureLimitValueOfFanOff;
                smartGuardianFanConfig1.TemperatureLimitValueOfFanStart = originalFanConfig.TemperatureLimitValueOfFanStart;
                smartGuardianFanConfig1.TemperatureLimitValueOfFanFullSpeed = originalFanConfig.TemperatureLimitValueOfFanFullSpeed;
                smartGuardianFanConfig1.StartPWM = originalFanConfig.StartPWM;
                smartGuardianFanConfig1.Slope = originalFanConfig.Slope;
                smartGuardianFanConfig1.DeltaTemperature = originalFanConfig.DeltaTemperature;
                smartGuardianFanConfig1.TargetZoneBoundary = originalFanConfig.TargetZoneBoundary;

                // Stored as byte; a full-speed temperature above 251 (or above 247 for segment 3)
                // wraps.
                sum = originalFanConfig.TemperatureLimitValueOfFanFullSpeed + EXTENDED_TEMPERATURE_SLOPE;
                smartGuardianFanConfig2.TemperatureLimitValueOfFanOff = originalFanConfig.TemperatureLimitValueOfFanOff;
                smartGuardianFanConfig2.TemperatureLimitValueOfFanStart = originalFanConfig.TemperatureLimitValueOfFanFullSpeed;
                smartGuardianFanConfig2.TemperatureLimitValueOfFanFullSpeed = (byte) sum;
                smartGuardianFanConfig2.DeltaTemperature = originalFanConfig.DeltaTemperature;
                smartGuardianFanConfig2.TargetZoneBoundary = originalFanConfig.TargetZoneBoundary;
                pwm2 = originalFanConfig.Slope * (originalFanConfig.TemperatureLimitValueOfFanFullSpeed - originalFanConfig.TemperatureLimitValueOfFanStart) +
                            originalFanConfig.StartPWM;
                if (pwm2 > 255) {
                    pwm2 = 255;
                }
                smartGuardianFanConfig2.StartPWM = (byte) Math.Round(pwm2);
                pwm3 = pwm2 + EXTENDED_TEMPERATURE_SLOPE;
                if (pwm3 > 255) {
                    pwm3 = 255;
                }
                CalculateSlope(smartGuardianFanConfig2.TemperatureLimitValueOfFanStart, pwm2, smartGuardianFanConfig2.TemperatureLimitValueOfFanFullSpeed,
                                pwm3, out slope);
                smartGuardianFanConfig2.Slope = slope;

                smartGuardianFanConfig3.TemperatureLimitValueOfFanOff = originalFanConfig.TemperatureLimitValueOfFanOff;
                smartGuardianFanConfig3.TemperatureLimitValueOfFanStart = (byte) sum;
                sum += EXTENDED_TEMPERATURE_SLOPE;
                smartGuardianFanConfig3.TemperatureLimitValueOfFanFullSpeed = (byte) sum;
                smartGuardianFanConfig3.DeltaTemperature = originalFanConfig.DeltaTemperature;
                smartGuardianFanConfig3.TargetZoneBoundary = originalFanConfig.TargetZoneBoundary;
                pwm4 = pwm2 + EXTENDED_TEMPERATURE_SLOPE;
                if (pwm4 > 255) {
                    pwm4 = 255;
                }
                smartGuardianFanConfig3.StartPWM = (byte) Math.Round(pwm4);
                CalculateSlope(smartGuardianFanConfig3.TemperatureLimitValueOfFanStart, smartGuardianFanConfig3.StartPWM, smartGuardianFanConfig3.TemperatureLimitValueOfFanFullSpeed,
                                255, out slope);
                smartGuardianFanConfig3.Slope = slope;

                pSmartGuardianFanConfigs.Add(smartGuardianFanConfig1);
                pSmartGuardianFanConfigs.Add(smartGuardianFanConfig2);
                pSmartGuardianFanConfigs.Add(smartGuardianFanConfig3);

            } catch (DllNotFoundException) {
                throw;
            } catch (EntryPointNotFoundException) {
                throw;
            } catch (MethodAccessException) {
                throw;
            } catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Retrieve Fan & Temperature Input Count via SMI Command.(Some models may does not support SIO's Hardware Monitor)
        /// </summary>
        /// <param name="pFanTachometerCount">Fan Count.</param>
        /// <param name="pTemperatureInputCount">Temperature Sensor Count.</param>
        /// <param name="pVoltageInputCount">Voltage Input Count</param>
        protected void RetrieveFanAndTemperatureCountViaSmiCommand(ref int pFanTachometerCount, ref int pTemperatureInputCount, ref int pVoltageInputCount) {
            // Counts fan, temperature and voltage sensors from one firmware reading. All three are
            // 0 when the interface is not supported.
            HardwareMonitoredDataCollection monitoredDatas = null;
            HardwareMonitorSmi hardwareMonitorSmi = null;
            int fanCount = 0;
            int temperatureCount = 0;
            int voltageCount = 0;

            pFanTachometerCount = 0;
            pTemperatureInputCount = 0;
            pVoltageInputCount = 0;

            monitoredDatas = new HardwareMonitoredDataCollection();
            hardwareMonitorSmi = new HardwareMonitorSmi();
            if (!hardwareMonitorSmi.Supported) {
                return;
            }
            // Each reading entry is counted once by type; entries of other types are ignored.
            hardwareMonitorSmi.GetCurrentMonitoredData(ref monitoredDatas, false);
            foreach (HardwareMonitoredData monitoredData in monitoredDatas) {
                if (monitoredData.Type == SensorTypes.Fan) {
                    fanCount = fanCount + 1;
                }
                if (monitoredData.Type == SensorTypes.Temperature) {
                    temperatureCount = temperatureCount + 1;
                }
                if (monitoredData.Type == SensorTypes.Voltage) {
                    voltageCount = voltageCount + 1;
                }
            }
            pFanTachometerCount = fanCount;
            pTemperatureInputCount = temperatureCount;
            pVoltageInputCount = voltageCount;
        }

        /// <summary>
        /// Retrieve Fan Count via SMI Command.(Some models may does not support SIO's Hardware Monitor)
        /// </summary>
        /// <param name="pFanCount">Fan Count.</param>
        protected void RetrieveFanCountViaSmiCommand(ref int pFanCount) {
            HardwareMonitoredDataCollection monitoredDatas = null;
            HardwareMonitorSmi hardwareMonitorSmi = null;


            // Result is 0 when the firmware interface is not supported.
            pFanCount = 0;
            monitoredDatas = new HardwareMonitoredDataCollection();
            hardwareMonitorSmi = new HardwareMonitorSmi();
            if (hardwareMonitorSmi.Supported) {
                hardwareMonitorSmi.GetCurrentMonitoredData(SensorTypes.Fan, ref monitoredDatas);
                pFanCount = monitoredDatas.Count;
            }
        }

        /// <summary>
        /// Retrieve Temperature Input Count via SMI Command.(Some models may does not support SIO's Hardware Monitor)
        /// </summary>
        /// <param name="pTemperatureInputCount">Temperature Sensor Count.</param>
        protected void RetrieveTemperatureInputCountViaSmiCommand(ref int pTemperatureInputCount) {
            HardwareMonitoredDataCollection monitoredDatas = null;
            HardwareMonitorSmi hardwareMonitorSmi = null;


            // Result is 0 when the firmware interface is not supported.
            pTemperatureInputCount = 0;
            monitoredDatas = new HardwareMonitoredDataCollection();
            hardwareMonitorSmi = new HardwareMonitorSmi();
            if (hardwareMonitorSmi.Supported) {
                hardwareMonitorSmi.GetCurrentMonitoredData(SensorTypes.Temperature, ref monitoredDatas);
                pTemperatureInputCount = monitoredDatas.Count;
            }
        }

        /// <summary>
        /// Enable Fan Control Output.
        /// </summary>
        /// <param name="fanControlIndex">The Fan Control Index.</param>
        /// <param name="bEnable">Enable = true / Disable = false</param>
        protected virtual void EnableFanControlOutputMode(int fanControlIndex, bool bEnable) {
            FanControlOutputModeSelection fanControlOutputModeSelection1 = FanControlOutputModeSelection.BitIsZero;
            FanControlOutputModeSelection fanControlOutputModeSelection2 = FanControlOutputModeSelection.BitIsZero;
            FanControlOutputModeSelection fanControlOutputModeSelection3 = FanControlOutputModeSelection.BitIsZero;

            if (fanControlIndex < 0) {
                return;
            }

            // Only indices 0 to 2 have an output mode bit; any other index is ignored without
            // error.
            if (fanControlIndex > 2) {
                return;
            }

            if (m_iteMgr == null) {
                return;
            }

            // Read-modify-write: all three current selections are read first so that changing one
            // index writes the other two back unchanged.
            RetrieveFanControlOutputModeSelection(out fanControlOutputModeSelection1, out fanControlOutputModeSelection2, out fanControlOutputModeSelection3);

            switch (fanControlIndex) {
                case 0:
                    fanControlOutputModeSelection1 = (bEnable ? FanControlOutputModeSelection.BitIsOne : FanControlOutputModeSelection.BitIsZero);
                    break;
                case 1:
                    fanControlOutputModeSelection2 = (bEnable ? FanControlOutputModeSelection.BitIsOne : FanControlOutputModeSelection.BitIsZero);
                    break;
                case 2:
                    fanControlOutputModeSelection3 = (bEnable ? FanControlOutputModeSelection.BitIsOne : FanControlOutputModeSelection.BitIsZero);
                    break;
            }

            UpdateFanControlOutputModeSelection(fanControlOutputModeSelection1, fanControlOutputModeSelection2, fanControlOutputModeSelection3);
        }

        /// <summary>
        /// Check Fan Control Output Feature Enable Status.
        /// </summary>
        /// <param name="fanControlIndex">The Fan Control Index.</param>
        /// <returns>Enable = true / Disable = false</returns>
        protected virtual bool CheckEnableFanControlOutputMode(int fanControlIndex) {
            bool bOutcome = false;
            FanControlOutputModeSelection fanControlOutputModeSelection1 = FanControlOutputModeSelection.BitIsZero;
            FanControlOutputModeSelection fanControlOutputModeSelection2 = FanControlOutputModeSelection.BitIsZero;
            FanControlOutputModeSelection fanControlOutputModeSelection3 = FanControlOutputModeSelection.BitIsZero;

            if (fanControlIndex < 0) {
                return bOutcome;
            }

            // Indices 0 to 2 are answered from the output mode bits. Higher indices are answered
            // from the smart guardian config of that control.
            if (fanControlIndex > 5) {
                return bOutcome;
            }

            if (m_iteMgr == null) {
                return bOutcome;
            }

            try {
                RetrieveFanControlOutputModeSelection(out fanControlOutputModeSelection1, out fanControlOutputModeSelection2, out fanControlOutputModeSelection3);
                switch (fanControlIndex) {
                    case 0:
                        bOutcome = (fanControlOutputModeSelection1 == FanControlOutputModeSelection.BitIsOne);
                        break;
                    case 1:
                        bOutcome = (fanControlOutputModeSelection2 == FanControlOutputModeSelection.BitIsOne);
                        break;
                    case 2:
                        bOutcome = (fanControlOutputModeSelection3 == FanControlOutputModeSelection.BitIsOne);
                        break;
                    case 3:
                    case 4:
                    case 5:
                        SmartGuardianFanConfig pSmartGuardianFanConfig = new SmartGuardianFanConfig();
                        m_iteMgr.GetFanSmartGuardianConfig(fanControlIndex, ref pSmartGuardianFanConfig);
                        bOutcome = CheckActivated(pSmartGuardianFanConfig);
                        break;
                    default:
                        bOutcome = false;
                        break;
                }
            } catch {
                bOutcome = false;
            }

            return bOutcome;
        }

        /// <summary>
        /// Check if fan active.
        /// </summary>
        /// <param name="targetSmartGuardianFanConfig">The smart guardian setting values.</param>
        /// <returns>true : smart fan active; false : smart fan inactive.</returns>
        protected virtual bool CheckActivated(SmartGuardianFanConfig targetSmartGuardianFanConfig) {
            bool bOutcome = false;

            if (targetSmartGuardianFanConfig == null) {
                return bOutcome;
            }

            bOutcome = true;
            // A control counts as active when any one of FanOff temperature, FanStart temperature,
            // StartPWM or Slope is positive. FullSpeed temperature, DeltaTemperature and
            // TargetZoneBoundary are not checked, so a config with only those set counts as
            // inactive.
            if (targetSmartGuardianFanConfig.TemperatureLimitValueOfFanOff > 0) {
                return bOutcome;
            }

            if (targetSmartGuardianFanConfig.TemperatureLimitValueOfFanStart > 0) {
                return bOutcome;
            }

            if (targetSmartGuardianFanConfig.StartPWM > 0) {
                return bOutcome;
            }

            if (targetSmartGuardianFanConfig.Slope > 0) {
                return bOutcome;
            }

            bOutcome = false;
            return bOutcome;
        }

        /// <summary>
        /// Retrieve Fan Control Output Mode Selection
        /// </summary>
        /// <param name="fanControlOutputMode1">Fan Control 1 Mode Selection.</param>
        /// <param name="fanControlOutputMode2">Fan Control 2 Mode Selection.</param>
        /// <param name="fanControlOutputMode3">Fan Control 3 Mode Selection.</param>
        protected virtual void RetrieveFanControlOutputModeSelection(out FanControlOutputModeSelection fanControlOutputMode1, out FanControlOutputModeSelection fanControlOutputMode2,
                                                                     out FanControlOutputModeSelection fanControlOutputMode3) {
            IT87XXBase iteMgrIT87x = null;
            bool bIsEnhancedC0CB = false;


            // Defaults are BitIsOne rather than BitIsZero, so a missing manager, an unsupported
            // chip or a failed read is reported as "output enabled", not "disabled".
            fanControlOutputMode1 = FanControlOutputModeSelection.BitIsOne;
            fanControlOutputMode2 = FanControlOutputModeSelection.BitIsOne;
            fanControlOutputMode3 = FanControlOutputModeSelection.BitIsOne;

            if (m_iteMgr == null) {
                return;
            }

            // Only these three chip models expose the output mode selection bits; every other
            // model keeps the BitIsOne defaults set above, so callers read all three outputs as
            // enabled.
            switch (m_iteMgr.ChipModel) {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                case ChipModels.IT8728F:
                    bIsEnhancedC0CB = true;
                    break;
                default:
                    bIsEnhancedC0CB = false;
                    break;
            }

            if (!bIsEnhancedC0CB) {
                return;
            }

            iteMgrIT87x = m_iteMgr as IT87XXBase;
            if (iteMgrIT87x == null) {
                return;
            }

            try {
                iteMgrIT87x.GetFanControlOutputModeSelection(out fanControlOutputMode1, out fanControlOutputMode2, out fanControlOutputMode3);
            } catch {
                fanControlOutputMode1 = FanControlOutputModeSelection.BitIsOne;
                fanControlOutputMode2 = FanControlOutputModeSelection.BitIsOne;
                fanControlOutputMode3 = FanControlOutputModeSelection.BitIsOne;
            }
        }

        /// <summary>
        /// Update Fan Control Output Mode Selection
        /// </summary>
        /// <param name="fanControlOutputMode1">Fan Control 1 Mode Selection.</param>
        /// <param name="fanControlOutputMode2">Fan Control 2 Mode Selection.</param>
        /// <param name="fanControlOutputMode3">Fan Control 3 Mode Selection.</param>
        /// <returns>IsSuccess</returns>
        protected virtual bool UpdateFanControlOutputModeSelection(FanControlOutputModeSelection fanControlOutputMode1, FanControlOutputModeSelection fanControlOutputMode2,
                                                                   FanControlOutputModeSelection fanControlOutputMode3) {
            bool bOutcome = false;
            IT87XXBase iteMgrIT87x = null;
            bool bIsEnhancedC0CB = false;

            if (m_iteMgr == null) {
                return bOutcome;
            }

            // Must list the same chip models as RetrieveFanControlOutputModeSelection; otherwise a
            // read-modify-write could read defaults on one chip and write them to another.
            switch (m_iteMgr.ChipModel) {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                case ChipModels.IT8728F:
                    bIsEnhancedC0CB = true;
                    break;
                default:
                    bIsEnhancedC0CB = false;
                    break;
            }

            if (!bIsEnhancedC0CB) {
                return bOutcome;
            }

            iteMgrIT87x = m_iteMgr as IT87XXBase;
            if (iteMgrIT87x == null) {
                return bOutcome;
            }

            try {
                iteMgrIT87x.SetFanControlOutputModeSelection(fanControlOutputMode1, fanControlOutputMode2, fanControlOutputMode3);
                bOutcome = true;
            } catch {
                bOutcome = false;
            }

            return bOutcome;
        }
        #endregion
    }
}
