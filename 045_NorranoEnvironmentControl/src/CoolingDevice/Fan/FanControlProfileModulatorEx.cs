/*
 * Builds three-band smart fan configurations for a chosen fan level. Each band gets fixed
 * temperature edges, a start PWM converted from a duty percentage, and a slope that links its
 * start point to the next band's start. GetProfile is the entry point: it picks a per-mode
 * Retrieve method, which fills three SmartGuardianFanConfig objects, and then appends them in band
 * order. The data-driven overloads derive the duty percentages from measured fan speed data
 * through RetrieveMin4DutyPowerPercetageEx2, and fall back to the per-mode constants when the
 * collection is empty. CalculatePwm and CalculateSlope hold the shared arithmetic, and the class
 * keeps no state beyond its constants.
 */
using System;
using System.Linq;
using Norrano;
using Norrano.EnvironmentControl;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    public class FanControlProfileModulatorEx
    {
        /// <summary>
        /// Temperature edges of the bands: band 1 spans 20 to 40, band 2 spans 40 to 60 and band 3
        /// spans 60 to 80, and every band uses 0 as its fan-off limit.
        /// </summary>
        private const int VAL_TEMPERATURE_ONE = 0;
        private const int VAL_TEMPERATURE_TWO = 20;
        private const int VAL_TEMPERATURE_THREE = 40;
        private const int VAL_TEMPERATURE_FOUR = 60;
        private const int VAL_TEMPERATURE_FIVE = 80;
        private const int VAL_TEMPERATURE_SIX = 100;

#region Test
        /// <summary>
        /// Default duty percentages per mode, where suffixes 2, 3 and 4 feed bands 1, 2 and 3. The
        /// fixed-profile methods and the empty-data branches use them in place of measured data.
        /// </summary>
        private const int VAL_DUTYPOWER_DEFAULT_START2 = 30;
        private const int VAL_DUTYPOWER_DEFAULT_SILENT_START2 = 30;
        private const int VAL_DUTYPOWER_DEFAULT_SILENT_START3 = 36;
        private const int VAL_DUTYPOWER_DEFAULT_SILENT_START4 = 42;
        private const int VAL_DUTYPOWER_DEFAULT_STANDARD_START2 = 30;
        private const int VAL_DUTYPOWER_DEFAULT_STANDARD_START3 = 40;
        private const int VAL_DUTYPOWER_DEFAULT_STANDARD_START4 = 60;
        private const int VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START2 = 30;
        private const int VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START3 = 50;
        private const int VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START4 = 70;
        private const int VAL_DUTYPOWER_DEFAULT_TURBO_START2 = 100;
        private const int VAL_DUTYPOWER_DEFAULT_TURBO_START3 = 100;
        private const int VAL_DUTYPOWER_DEFAULT_TURBO_START4 = 100;
        /// <summary>
        /// Full-scale PWM byte (255): CalculatePwm maps 100 percent onto it, and every band 3 slope
        /// ends at it.
        /// </summary>
        private const int MAX_PWM = 0x000000FF;
#endregion
        /// <summary>
        /// Overload with no measured data. The fresh empty collection makes the data-driven
        /// overloads take their constant defaults, so only the fan level decides the result.
        /// </summary>
        public void GetProfile(SmartFanLevels fanLevel, ref SmartGuardianFanConfigCollection pSmartModeConfig)
        {
            FanSpeedDataCollection fanSpeedDatas = new FanSpeedDataCollection();

            if (pSmartModeConfig.Count > 0)
            {
                pSmartModeConfig.Clear();
            }

            GetProfile(fanLevel, ref fanSpeedDatas, ref pSmartModeConfig);
        }

        /// <summary>
        /// Fills pSmartModeConfig with three configs, band 1 to band 3, for the given level.
        /// Extreme uses the fixed turbo table, while Performance, Silent and Standard read
        /// fanSpeedDatas. Unknow and any unlisted enum value fall through to Standard. Any
        /// exception is swallowed, and because the target was cleared first, the caller then gets
        /// an empty collection.
        /// </summary>
        public void GetProfile(SmartFanLevels fanLevel, ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfigCollection pSmartModeConfig)
        {
            // Clearing first means repeated calls replace the previous profile instead of
            // appending to it.
            if (pSmartModeConfig.Count > 0)
            {
                pSmartModeConfig.Clear();
            }

            SmartGuardianFanConfig fanConfigS1 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig fanConfigS2 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig fanConfigS3 = new SmartGuardianFanConfig();

            try
            {
                switch (fanLevel)
                {
                    case SmartFanLevels.Extreme:
                        RetrieveTurboModeProfile(ref fanConfigS1, ref fanConfigS2, ref fanConfigS3);
                        break;
                    case SmartFanLevels.Performance:
                        RetrievePerformanceModeProfile(ref fanSpeedDatas, ref fanConfigS1, ref fanConfigS2, ref fanConfigS3);
                        break;
                    case SmartFanLevels.Silent:
                        RetrieveSilentModeProfile(ref fanSpeedDatas, ref fanConfigS1, ref fanConfigS2, ref fanConfigS3);
                        break;
                    case SmartFanLevels.Unknow:
                    default:
                        RetrieveStandardModeProfile(ref fanSpeedDatas, ref fanConfigS1, ref fanConfigS2, ref fanConfigS3);
                        break;
                }

                // Order matters, because consumers see band 1 first. These adds run only after the
                // switch has finished, so a failure while computing any band adds nothing.
                pSmartModeConfig.Add(fanConfigS1);
                pSmartModeConfig.Add(fanConfigS2);
                pSmartModeConfig.Add(fanConfigS3);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fixed performance table with no measured data. Start duties of 30, 50 and 70 percent
        /// give start PWMs of 77, 128 and 179. Bands 1 and 2 take their end points from the
        /// standard constants (40 and 60 percent, PWM 102 and 153), so band 1's slope is
        /// (102-77)/(40-20)=1.25 and band 2's is (153-128)/(60-40)=1.25. Band 3 runs to 255:
        /// (255-179)/20=3.8.
        /// </summary>
        protected void RetrievePerformanceModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            #region Guardian Setting1
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM= CalculatePwm(VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM, fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START3));
            #endregion
            #region Guardian Setting2
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM, fanConfigS2.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START4));
            ;
            #endregion
            #region Guardian Setting3
            fanConfigS3.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS3.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_FOUR;
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FIVE;
            fanConfigS3.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START4);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(fanConfigS3.TemperatureLimitValueOfFanStart, fanConfigS3.StartPWM, fanConfigS3.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
            #endregion
        }

        /// <summary>
        /// Performance profile from measured data. Band 1 starts at the duty found by
        /// RetrieveMin4DutyPowerPercetageEx2, and each later band adds 20 points. Example: a
        /// minimum of 35 gives 35, 55 and 75 percent, which is PWM 89, 140 and 191.
        /// </summary>
        protected void RetrievePerformanceModeProfile(ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            int min4_dutyPowerPercetage = 0;
            int interval_percetage = 0;
            int dutyPowerPercetage_s1 = 0;
            int dutyPowerPercetage_s2 = 0;
            int dutyPowerPercetage_s3 = 0;

            // With no measured data, use the performance defaults of 30, 50 and 70 percent.
            if (fanSpeedDatas.Count == 0)
            {
                dutyPowerPercetage_s1 = VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START2;
                dutyPowerPercetage_s2 = VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START3;
                dutyPowerPercetage_s3 = VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START4;
            }
            else
            {
                min4_dutyPowerPercetage = RetrieveMin4DutyPowerPercetageEx2(ref fanSpeedDatas);
                interval_percetage = 20;
                dutyPowerPercetage_s1 = min4_dutyPowerPercetage;
                dutyPowerPercetage_s2 = dutyPowerPercetage_s1 + interval_percetage;

                // Only bands 2 and 3 are clamped to 100; band 1 keeps the derived minimum as
                // returned. Example: a minimum of 90 gives 90, 100 and 100, so bands 2 and 3 both
                // start at 255 and their slopes come out as 0.
                if (dutyPowerPercetage_s2 > 100)
                {
                    dutyPowerPercetage_s2 = 100;
                }

                dutyPowerPercetage_s3 = dutyPowerPercetage_s2 + interval_percetage;

                if (dutyPowerPercetage_s3 > 100)
                {
                    dutyPowerPercetage_s3 = 100;
                }
            }

            #region Guardian Setting1
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(dutyPowerPercetage_s1);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            // Each slope runs from this band's start PWM at its start temperature to the next
            // band's start PWM at this band's full-speed temperature, so the bands join end to end
            // at 40 and 60.
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM, fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(dutyPowerPercetage_s2));
            #endregion
            #region Guardian Setting2
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(dutyPowerPercetage_s2);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM, fanConfigS2.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(dutyPowerPercetage_s3));
            #endregion
            #region Guardian Setting3
            fanConfigS3.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS3.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_FOUR;
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FIVE;
            fanConfigS3.StartPWM = CalculatePwm(dutyPowerPercetage_s3);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            // Band 3 always ends at full scale, 255, at temperature 80.
            fanConfigS3.Slope = CalculateSlope(fanConfigS3.TemperatureLimitValueOfFanStart, fanConfigS3.StartPWM, fanConfigS3.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
            #endregion
        }

        /// <summary>
        /// Fixed standard table: 30, 40 and 60 percent give start PWMs of 77, 102 and 153. The
        /// slopes are (102-77)/20=1.25, (153-102)/20=2.55 and (255-153)/20=5.1, and each band ends
        /// where the next begins.
        /// </summary>
        protected void RetrieveStandardModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            #region Guardian Setting1
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM, fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START3));
            #endregion
            #region Guardian Setting2
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM, fanConfigS2.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START4));
            ;
            #endregion
            #region Guardian Setting3
            fanConfigS3.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS3.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_FOUR;
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FIVE;
            fanConfigS3.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START4);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(fanConfigS3.TemperatureLimitValueOfFanStart, fanConfigS3.StartPWM, fanConfigS3.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
            #endregion
        }

        /// <summary>
        /// Same scheme as the performance overload, but with 10-point steps: a minimum of 35 gives
        /// 35, 45 and 55 percent, which is PWM 89, 115 and 140. Unknow and unlisted levels also
        /// arrive here.
        /// </summary>
        protected void RetrieveStandardModeProfile(ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            int min4_dutyPowerPercetage = 0;
            int interval_percetage = 0;
            int dutyPowerPercetage_s1 = 0;
            int dutyPowerPercetage_s2 = 0;
            int dutyPowerPercetage_s3 = 0;

            // Empty data falls back to 30, 40 and 60 percent, the same values as the fixed
            // standard table.
            if (fanSpeedDatas.Count == 0)
            {
                dutyPowerPercetage_s1 = VAL_DUTYPOWER_DEFAULT_STANDARD_START2;
                dutyPowerPercetage_s2 = VAL_DUTYPOWER_DEFAULT_STANDARD_START3;
                dutyPowerPercetage_s3 = VAL_DUTYPOWER_DEFAULT_STANDARD_START4;
            }
            else
            {
                // RetrieveMin4DutyPowerPercetageEx2 itself returns 30 when it finds no
                // positive-RPM entry or hits an exception, so this branch can still end up at 30,
                // 40 and 50.
                min4_dutyPowerPercetage = RetrieveMin4DutyPowerPercetageEx2(ref fanSpeedDatas);
                interval_percetage = 10;
                dutyPowerPercetage_s1 = min4_dutyPowerPercetage;
                dutyPowerPercetage_s2 = dutyPowerPercetage_s1 + interval_percetage;

                if (dutyPowerPercetage_s2 > 100)
                {
                    dutyPowerPercetage_s2 = 100;
                }

                dutyPowerPercetage_s3 = dutyPowerPercetage_s2 + interval_percetage;

                if (dutyPowerPercetage_s3 > 100)
                {
                    dutyPowerPercetage_s3 = 100;
                }
            }

            #region Guardian Setting1
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(dutyPowerPercetage_s1);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM, fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(dutyPowerPercetage_s2));
            #endregion
            #region Guardian Setting2
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(dutyPowerPercetage_s2);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM, fanConfigS2.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(dutyPowerPercetage_s3));
            #endregion
            #region Guardian Setting3
            fanConfigS3.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS3.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_FOUR;
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FIVE;
            fanConfigS3.StartPWM = CalculatePwm(dutyPowerPercetage_s3);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(fanConfigS3.TemperatureLimitValueOfFanStart, fanConfigS3.StartPWM, fanConfigS3.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
            #endregion
        }

        /// <summary>
        /// Fixed silent table: 30, 36 and 42 percent give start PWMs of 77, 92 and 107. The slopes
        /// are (92-77)/20=0.75, (107-92)/20=0.75 and (255-107)/20=7.4.
        /// </summary>
        protected void RetrieveSilentModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            #region Guardian Setting1
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM= CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM, fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START3));
            #endregion
            #region Guardian Setting2
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM, fanConfigS2.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START4));
            ;
            #endregion
            #region Guardian Setting3
            fanConfigS3.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS3.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_FOUR;
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FIVE;
            fanConfigS3.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START4);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(fanConfigS3.TemperatureLimitValueOfFanStart, fanConfigS3.StartPWM, fanConfigS3.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
            #endregion
        }

        /// <summary>
        /// Silent uses the calibrated minimum plus 6% steps, clamped at 100 like the other
        /// modes.
        /// </summary>
        protected void RetrieveSilentModeProfile(ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            // Example with a measured minimum of 35: the bands get 35, 41 and 47 percent, which is
            // PWM 89, 105 and 120.
            int min4_dutyPowerPercetage = 0;
            int interval_percetage = 0;
            int dutyPowerPercetage_s1 = 0;
            int dutyPowerPercetage_s2 = 0;
            int dutyPowerPercetage_s3 = 0;

            // The empty-data values 30, 36 and 42 match the fixed silent table. Band 1 reads the
            // mode-independent default, which is also 30.
            if (fanSpeedDatas.Count == 0)
            {
                dutyPowerPercetage_s1 = VAL_DUTYPOWER_DEFAULT_START2;
                dutyPowerPercetage_s2 = VAL_DUTYPOWER_DEFAULT_SILENT_START3;
                dutyPowerPercetage_s3 = VAL_DUTYPOWER_DEFAULT_SILENT_START4;
            }
            else
            {
                min4_dutyPowerPercetage = RetrieveMin4DutyPowerPercetageEx2(ref fanSpeedDatas);
                interval_percetage = 6;
                dutyPowerPercetage_s1 = min4_dutyPowerPercetage;
                dutyPowerPercetage_s2 = dutyPowerPercetage_s1 + interval_percetage;

                if (dutyPowerPercetage_s2 > 100)
                {
                    dutyPowerPercetage_s2 = 100;
                }

                dutyPowerPercetage_s3 = dutyPowerPercetage_s2 + interval_percetage;

                if (dutyPowerPercetage_s3 > 100)
                {
                    dutyPowerPercetage_s3 = 100;
                }
            }

            #region Guardian Setting1
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(dutyPowerPercetage_s1);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM, fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(dutyPowerPercetage_s2));
            #endregion
            #region Guardian Setting2
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(dutyPowerPercetage_s2);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM, fanConfigS2.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(dutyPowerPercetage_s3));
            #endregion
            #region Guardian Setting3
            fanConfigS3.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS3.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_FOUR;
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FIVE;
            fanConfigS3.StartPWM = CalculatePwm(dutyPowerPercetage_s3);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(fanConfigS3.TemperatureLimitValueOfFanStart, fanConfigS3.StartPWM, fanConfigS3.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
            #endregion
        }

        /// <summary>
        /// Extreme mode ignores measured data. Every band starts at 100 percent (PWM 255), and
        /// every slope computes to 0 because the start and end PWM are both 255.
        /// </summary>
        protected void RetrieveTurboModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            #region Guardian Setting1
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM, fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START3));
            #endregion
            #region Guardian Setting2
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM, fanConfigS2.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
            ;
            #endregion
            #region Guardian Setting3
            fanConfigS3.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS3.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_FOUR;
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FIVE;
            fanConfigS3.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START4);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM, fanConfigS2.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
            #endregion
        }

        /// <summary>
        /// Rise over run between two points, rounded to two decimals with midpoints away from zero.
        /// For example, (20,77) to (40,102) gives 25/20 = 1.25. The all-zero guard returns 0
        /// instead of computing 0/0, which would be NaN. Because this is float arithmetic, equal x
        /// values otherwise give infinity or NaN and do not throw.
        /// </summary>
        private float CalculateSlope(float x1, float y1, float x2, float y2)
        {
            float value = 0f;
            float result = 0f;

            if (x1 == 0 && y1 == 0 && x2 == 0 && y2 == 0)
            {
                return result;
            }

            value = (y2 - y1) / (x2 - x1);
            result = (float)Math.Round(value, 2, MidpointRounding.AwayFromZero);

            return result;
        }

        /// <summary>
        /// Scales a 0-100 duty percentage to the 0-255 PWM byte as percent x 255 / 100, rounded
        /// half away from zero. Examples: 30 gives 76.5, which rounds to 77; 40 gives 102; 50 gives
        /// 127.5, which rounds to 128; 100 gives 255. Callers clamp bands 2 and 3 to 100, so those
        /// results fit a byte.
        /// </summary>
        private byte CalculatePwm(int dutyPowerPercetage)
        {
            double value = 0;
            double newValue = 0;
            double oldMax = 0;
            double oldMin = 100;
            byte result = 0;

            // Zero returns 0 directly, which is what the formula would also give.
            if (dutyPowerPercetage == 0)
            {
                return result;
            }

            newValue = dutyPowerPercetage;
            oldMax = MAX_PWM;
            value = (oldMax / oldMin) * newValue;
            result = (byte)Math.Round(value, 0, MidpointRounding.AwayFromZero);

            return result;
        }

        /// <summary>
        /// Scans consecutive entries for the first pair, at index 3 or later, whose RPM drops by
        /// less than 100. It then returns the duty percentage of the entry just before that pair's
        /// first element. Example: RPMs 3000, 2600, 2200, 1800, 1750 stop at i = 3 (1800 - 1750 =
        /// 50) and return entry 2's percentage. With no such pair, the last entry is used; an empty
        /// collection gives 30.
        /// </summary>
        private int RetrieveMin4DutyPowerPercetage(ref FanSpeedDataCollection fanSpeedDatas)
        {
            int result = 30;
            int count = 0;
            int resultIndex = 0;
            float value = 0f;

            result = 30;

            if (fanSpeedDatas.Count == 0)
            {
                return result;
            }

            count = fanSpeedDatas.Count;

            for (int i = 0; i < (count - 1); i++)
            {
                FanSpeedData currentValue = fanSpeedDatas[i];
                FanSpeedData nextValue = fanSpeedDatas[i + 1];
                value = currentValue.RPM - nextValue.RPM;

                if (value < 100 && i >= 3)
                {
                    resultIndex = (i - 1);
                    break;
                }
            }

            // resultIndex can only be 0 here when no pair matched, since a match at i >= 3 sets it
            // to at least 2. A single-entry collection also lands here and uses entry 0.
            if (resultIndex == 0)
            {
                resultIndex = (count - 1);
            }

            // The cast truncates a fractional percentage toward zero.
            result = (int)fanSpeedDatas[resultIndex].PwmPercetage;

            return result;
        }

        /// <summary>
        /// Returns the duty percentage of the smallest entry, by FanSpeedData's own ordering, among
        /// the entries with positive RPM. Min over an empty sequence of a reference type yields
        /// null, which maps to 30. A comparison or conversion failure also maps to 30.
        /// </summary>
        private int RetrieveMin4DutyPowerPercetageEx(ref FanSpeedDataCollection fanSpeedDatas)
        {
            int result = 30;
            FanSpeedData queryResult = null;

            if (fanSpeedDatas.Count == 0)
            {
                return result;
            }
            try
            {
                queryResult = fanSpeedDatas.Where<FanSpeedData>(f => f.RPM > 0).Min();
                
                if (queryResult == null)
                {
                    return result;
                }

                // If the percentage is fractional, Convert.ToInt32 rounds halves to even, so 42.5
                // gives 42, unlike the truncating cast in RetrieveMin4DutyPowerPercetage.
                result = Convert.ToInt32(queryResult.PwmPercetage);
            }
            catch
            {
                result = 30;
            }

            return result;
        }

        /// <summary>
        /// Finds the smallest positive-RPM entry as RetrieveMin4DutyPowerPercetageEx does. It then
        /// walks backward toward index 0 until the previous entry's RPM exceeds the current one's
        /// by more than 100, and returns that current entry's duty percentage. Empty data, no
        /// positive-RPM entry, or any exception gives 30.
        /// </summary>
        private int RetrieveMin4DutyPowerPercetageEx2(ref FanSpeedDataCollection fanSpeedDatas)
        {
            int result = 30;
            FanSpeedData queryResult = null;
            int indexStart = 0;
            int FanSpeedDatasStartIndex = 0;
            float value = 0f;

            if (fanSpeedDatas.Count == 0)
            {
                return result;
            }

            try
            {
                queryResult = fanSpeedDatas.Where<FanSpeedData>(f => f.RPM > 0).Min();

                if (queryResult == null)
                {
                    return result;
                }

                // IndexOf locates the entry that Min found, using the collection's equality for
                // FanSpeedData.
                indexStart = fanSpeedDatas.IndexOf(queryResult);

                // Example: RPMs 2000, 1500, 1000, 950, 900 with the minimum at index 4. At i = 4
                // and i = 3 the drops are 50; at i = 2 the drop is 1500 - 1000 = 500 > 100, so
                // index 2's percentage is returned. If no drop exceeds 100, or the minimum is
                // entry 0, FanSpeedDatasStartIndex stays 0 and entry 0 is used.
                for (int i = indexStart; i > 0; i--)
                {
                    int nextValueIndex = 0;

                    nextValueIndex = i - 1;

                    value = fanSpeedDatas[nextValueIndex].RPM - fanSpeedDatas[i].RPM;

                    if (value > 100)
                    {
                        FanSpeedDatasStartIndex = i;
                        break;
                    }
                }

                result = Convert.ToInt32(fanSpeedDatas[FanSpeedDatasStartIndex].PwmPercetage);

            }
            catch
            {
                result = 30;
            }

            return result;
        }
    }
}
