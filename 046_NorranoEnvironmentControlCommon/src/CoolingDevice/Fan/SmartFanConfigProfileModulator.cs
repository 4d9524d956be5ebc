using System;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Maths;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    /// <summary>
    /// The smart mode config profile offers this kind of fan level to users for the fan.
    /// </summary>
    public class SmartFanConfigProfileModulator
    {
        /// <summary>
        /// These are the temperature breakpoints shared by every mode. Stage one spans 20 to 40,
        /// stage two spans 40 to 60, and stage three spans 60 to 70. The fan-off limit is always 0.
        /// </summary>
        const int VAL_TEMPERATURE_ONE = 0;

        const int VAL_TEMPERATURE_TWO = 20;

        const int VAL_TEMPERATURE_THREE = 40;

        const int VAL_TEMPERATURE_FOUR = 60;

        const int VAL_TEMPERATURE_FIVE = 70;

        const int VAL_TEMPERATURE_SIX = 100;

        /// <summary>
        /// The default duty percentages reuse temperature constants as numbers. Standard, silent
        /// and performance all start at 40% and then climb by 10, 6 and 20 points respectively,
        /// while turbo holds 100% on every stage.
        /// </summary>
        const int VAL_DUTYPOWER_DEFAULT_START2 = VAL_TEMPERATURE_THREE;

        const int VAL_DUTYPOWER_DEFAULT_SILENT_START2 = VAL_TEMPERATURE_THREE;

        const int VAL_DUTYPOWER_DEFAULT_SILENT_START3 = VAL_TEMPERATURE_THREE + 6;

        const int VAL_DUTYPOWER_DEFAULT_SILENT_START4 = VAL_DUTYPOWER_DEFAULT_SILENT_START3 + 6;

        const int VAL_DUTYPOWER_DEFAULT_STANDARD_START2 = VAL_TEMPERATURE_THREE;

        const int VAL_DUTYPOWER_DEFAULT_STANDARD_START3 = VAL_TEMPERATURE_THREE + 10;

        const int VAL_DUTYPOWER_DEFAULT_STANDARD_START4 = VAL_DUTYPOWER_DEFAULT_STANDARD_START3 + 10;

        const int VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START2 = VAL_TEMPERATURE_THREE;

        const int VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START3 = VAL_TEMPERATURE_THREE + 20;

        const int VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START4 = VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START3 + 20;

        const int VAL_DUTYPOWER_DEFAULT_TURBO_START2 = VAL_TEMPERATURE_SIX;

        const int VAL_DUTYPOWER_DEFAULT_TURBO_START3 = VAL_TEMPERATURE_SIX;

        const int VAL_DUTYPOWER_DEFAULT_TURBO_START4 = VAL_TEMPERATURE_SIX;

        /// <summary>
        /// This is the full-scale PWM value. The third stage of every mode ends its slope here, and
        /// percentages are scaled against it.
        /// </summary>
        const int MAX_PWM = 255;

        /// <summary>
        /// Construct an instance of SmartFanConfigProfileModulator.
        /// </summary>
        public SmartFanConfigProfileModulator()
        {
        }

        /// <summary>
        /// Retrieve the preset fan speed data items from the system configuration item mapped from the specific smart fan level.
        /// </summary>
        /// <param name="fanLevel">Specifies a smart fan level which refer to the SmartFanLevels.</param>
        /// <param name="pSmartModeConfig">Determines whose preset profile for the fan is.</param>
        public void GetProfile(SmartFanLevels fanLevel, ref SmartGuardianFanConfigCollection pSmartModeConfig)
        {
            // The new collection is empty, so the overload below always takes the default duty
            // tables rather than stepping from existing data.
            FanSpeedDataCollection fanSpeedDatas = new FanSpeedDataCollection();
            if (pSmartModeConfig.Count > 0)
            {
                pSmartModeConfig.Clear();
            }
            GetProfile(fanLevel, ref fanSpeedDatas, ref pSmartModeConfig);
        }

        /// <summary>
        /// Retrieve the preset fan speed data items from the system configuration item mapped from the specific smart fan level.
        /// </summary>
        /// <param name="fanLevel">Specifies a smart fan level which refer to the SmartFanLevels.</param>
        /// <param name="fanSpeedDatas">Determines the speed data for the fan which refer to the FanConfigCollection.</param>
        /// <param name="pSmartModeConfig">Determines whose preset profile for the fan is.</param>
        public void GetProfile(SmartFanLevels fanLevel, ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfigCollection pSmartModeConfig)
        {
            // The result collection is emptied first, so it ends with exactly three stages in
            // order S1, S2, S3, or with none if building them throws.
            if (pSmartModeConfig.Count > 0)
            {
                pSmartModeConfig.Clear();
            }
            SmartGuardianFanConfig smartFanData1 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig smartFanData2 = new SmartGuardianFanConfig();
            SmartGuardianFanConfig smartFanData3 = new SmartGuardianFanConfig();
            try
            {
                // Extreme ignores the existing speed data and always uses the turbo defaults.
                // Unknow and any unlisted level fall back to the standard profile.
                switch (fanLevel)
                {
                    case SmartFanLevels.Extreme:
                        RetrieveTurboModeProfile(ref smartFanData1, ref smartFanData2, ref smartFanData3);
                        break;
                    case SmartFanLevels.Performance:
                        RetrievePerformanceModeProfile(ref fanSpeedDatas, ref smartFanData1, ref smartFanData2, ref smartFanData3);
                        break;
                    case SmartFanLevels.Silent:
                        RetrieveSilentModeProfile(ref fanSpeedDatas, ref smartFanData1, ref smartFanData2, ref smartFanData3);
                        break;
                    case SmartFanLevels.Unknow:
                    default:
                        RetrieveStandardModeProfile(ref fanSpeedDatas, ref smartFanData1, ref smartFanData2, ref smartFanData3);
                        break;
                }
                // Items are added only after all three stages are built, so a failure part-way
                // leaves the collection empty rather than partly filled.
                pSmartModeConfig.Add(smartFanData1);
                pSmartModeConfig.Add(smartFanData2);
                pSmartModeConfig.Add(smartFanData3);
            }
            catch { }
        }

        /// <summary>
        /// Retrieve the fan speed data items of the Performance level from the system configuration item.
        /// </summary>
        /// <param name="fanConfigS1">Specifies the first fan speed data item of the fan mapped from the Performance level.</param>
        /// <param name="fanConfigS2">Specifies the second fan speed data item of the fan mapped from the Performance level.</param>
        /// <param name="fanConfigS3">Specifies the third fan speed data item of the fan mapped from the Performance level.</param>
        protected void RetrievePerformanceModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            //Retrieve the preset basic item
            //The basic item for the first speed profile
            fanConfigS1.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            // Each stage starts where the previous one reaches its full-speed temperature, so the
            // three slopes form one continuous curve from 20 to 70.
            fanConfigS1.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_TWO);
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_THREE);
            // The first stage of the default performance table starts from the shared 40% value.
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(
                fanConfigS1.TemperatureLimitValueOfFanStart,
                fanConfigS1.StartPWM,
                fanConfigS1.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START3));
            //The basic item for the second speed profile
            fanConfigS2.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS2.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS2.StartPWM = CalculatePwm(VAL_TEMPERATURE_FOUR);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(
                fanConfigS2.TemperatureLimitValueOfFanStart,
                fanConfigS2.StartPWM,
                fanConfigS2.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(VAL_TEMPERATURE_FOUR));
            //The basic item for the third speed profile
            fanConfigS3.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS3.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FIVE);
            // Stage three starts at the performance ceiling default of 80% and ends at full PWM at
            // 70 degrees.
            fanConfigS3.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START4);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(
                fanConfigS3.TemperatureLimitValueOfFanStart,
                fanConfigS3.StartPWM,
                fanConfigS3.TemperatureLimitValueOfFanFullSpeed,
                MAX_PWM);
        }

        /// <summary>
        /// Retrieve the fan speed data items of the Performance level from the system configuration item.
        /// </summary>
        /// <param name="fanSpeedDatas">Specifies the fan configure data item of the fan which mapped from the left profile.</param>
        /// <param name="fanConfigS1">Specifies the first fan speed data item of the fan mapped from the Performance level.</param>
        /// <param name="fanConfigS2">Specifies the second fan speed data item of the fan mapped from the Performance level.</param>
        /// <param name="fanConfigS3">Specifies the third fan speed data item of the fan mapped from the Performance level.</param>
        protected void RetrievePerformanceModeProfile(ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            // When there is existing speed data, the three stage duties step up from its minimum
            // duty by a fixed amount; otherwise the performance defaults of 40%, 60% and 80% are
            // used.
            int startDutyPowerMin = 0;
            int designer = 0;
            int designerStart2Pct = 0;
            int designerStart3Pct = 0;
            int designerStart4Pct = 0;
            if (fanSpeedDatas.Count == 0)
            {
                designerStart2Pct = VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START2;
                designerStart3Pct = VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START3;
                designerStart4Pct = VAL_DUTYPOWER_DEFAULT_PREFORMANCE_START4;
            }
            else
            {
                //Retrieve the min dutypower setting from left profiles
                startDutyPowerMin = RetrieveMin4DutyPowerPercetage(ref fanSpeedDatas);
                // A minimum of zero would leave the first stage with no starting duty, so it is
                // lifted to 10%. With that floor and the performance step of 20, the duties become
                // 10%, 30% and 50%.
                if (startDutyPowerMin == 0)
                {
                    startDutyPowerMin = 10;
                }
                // The performance step reuses the value of VAL_TEMPERATURE_TWO (20) as a duty
                // increment, not as a temperature. Each stage starts 20 points above the previous
                // one.
                designer = VAL_TEMPERATURE_TWO;
                //Calculate the dutycyle due to designing guide start
                designerStart2Pct = startDutyPowerMin;
                if (designerStart2Pct > 100)
                {
                    designerStart2Pct = 100;
                }
                //Calculate the dutycyle due to designing guide start
                designerStart3Pct = designerStart2Pct + designer;
                // Every stage is capped at 100% so CalculatePwm never receives more than full
                // duty. For example, a minimum of 70 gives 70%, 90% and 100% (110 clamped).
                if (designerStart3Pct > 100)
                {
                    designerStart3Pct = 100;
                }
                //Calculate the dutycyle due to designing guide start
                designerStart4Pct = designerStart3Pct + designer;
                if (designerStart4Pct > 100)
                {
                    designerStart4Pct = 100;
                }
            }

            //Retrieve the preset basic item
            //The basic item for the first speed profile
            fanConfigS1.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS1.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_TWO);
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_THREE);
            // Stage one rises from the base duty at 20 degrees to the second duty at 40 degrees.
            // The second duty is also where stage two begins.
            fanConfigS1.StartPWM = CalculatePwm(designerStart2Pct);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(
                fanConfigS1.TemperatureLimitValueOfFanStart,
                fanConfigS1.StartPWM,
                fanConfigS1.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(designerStart3Pct));
            //The basic item for the second speed profile
            fanConfigS2.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS2.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS2.StartPWM = CalculatePwm(designerStart3Pct);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(
                fanConfigS2.TemperatureLimitValueOfFanStart,
                fanConfigS2.StartPWM,
                fanConfigS2.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(designerStart4Pct));
            //The basic item for the third speed profile
            fanConfigS3.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS3.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FIVE);
            // Stage three starts from the highest stepped duty at 60 degrees and always ends at
            // full PWM at 70 degrees.
            fanConfigS3.StartPWM = CalculatePwm(designerStart4Pct);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(
                fanConfigS3.TemperatureLimitValueOfFanStart,
                fanConfigS3.StartPWM,
                fanConfigS3.TemperatureLimitValueOfFanFullSpeed,
                MAX_PWM);
        }

        /// <summary>
        /// Retrieve the fan speed data items of the Standard level from the system configuration item.
        /// </summary>
        /// <param name="fanConfigS1">Specifies the first fan speed data item of the fan mapped from the Standard level.</param>
        /// <param name="fanConfigS2">Specifies the second fan speed data item of the fan mapped from the Standard level.</param>
        /// <param name="fanConfigS3">Specifies the third fan speed data item of the fan mapped from the Standard level.</param>
        protected void RetrieveStandardModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            //Retrieve the basic elements
            //The basic item for the first speed profile
            fanConfigS1.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            // The standard defaults climb 40%, 50% and 60% across stages one to three before the
            // last stage rises to full PWM.
            fanConfigS1.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_TWO);
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(
                fanConfigS1.TemperatureLimitValueOfFanStart,
                fanConfigS1.StartPWM,
                fanConfigS1.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START3));
            //The basic item for the second speed profile
            fanConfigS2.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS2.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(
                fanConfigS2.TemperatureLimitValueOfFanStart,
                fanConfigS2.StartPWM,
                fanConfigS2.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START4));
            //The basic item for the third speed profile
            fanConfigS3.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS3.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FIVE);
            fanConfigS3.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START4);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(
                fanConfigS3.TemperatureLimitValueOfFanStart,
                fanConfigS3.StartPWM,
                fanConfigS3.TemperatureLimitValueOfFanFullSpeed,
                MAX_PWM);
        }

        /// <summary>
        /// Retrieve the fan speed data items of the Standard level from the system configuration item.
        /// </summary>
        /// <param name="fanSpeedDatas">Specifies the fan configure data item of the fan which mapped from the left profile.</param>
        /// <param name="fanConfigS1">Specifies the first fan speed data item of the fan mapped from the Standard level.</param>
        /// <param name="fanConfigS2">Specifies the second fan speed data item of the fan mapped from the Standard level.</param>
        /// <param name="fanConfigS3">Specifies the third fan speed data item of the fan mapped from the Standard level.</param>
        protected void RetrieveStandardModeProfile(ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            // When there is existing speed data, the stages step up from its minimum duty by 10
            // points; otherwise the standard defaults of 40%, 50% and 60% are used.
            int startDutyPowerMin = 0;
            int designer = 0;
            int designerStart2Pct = 0;
            int designerStart3Pct = 0;
            int designerStart4Pct = 0;
            if (fanSpeedDatas.Count == 0)
            {
                designerStart2Pct = VAL_DUTYPOWER_DEFAULT_START2;
                designerStart3Pct = VAL_DUTYPOWER_DEFAULT_STANDARD_START3;
                designerStart4Pct = VAL_DUTYPOWER_DEFAULT_STANDARD_START4;
            }
            else
            {
                //Retrieve the min dutypower setting from left profiles
                startDutyPowerMin = RetrieveMin4DutyPowerPercetage(ref fanSpeedDatas);
                // A zero minimum is lifted to 10%, giving 10%, 20% and 30% with the standard step.
                if (startDutyPowerMin == 0)
                {
                    startDutyPowerMin = 10;
                }
                designer = 10;
                //Calculate the dutycyle due to designing guide start
                designerStart2Pct = startDutyPowerMin;
                if (designerStart2Pct > 100)
                {
                    designerStart2Pct = 100;
                }
                //Calculate the dutycyle due to designing guide start
                designerStart3Pct = designerStart2Pct + designer;
                // Capping after each addition keeps the stages non-decreasing and within 100%. For
                // example, a minimum of 95 gives 95%, 100% and 100%.
                if (designerStart3Pct > 100)
                {
                    designerStart3Pct = 100;
                }
                //Calculate the dutycyle due to designing guide start
                designerStart4Pct = designerStart3Pct + designer;
                if (designerStart4Pct > 100)
                {
                    designerStart4Pct = 100;
                }
            }
            //Retrieve the preset basic item
            //The basic item for the first speed profile
            fanConfigS1.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS1.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_TWO);
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_THREE);
            // Each stage's start PWM equals the end PWM of the previous stage's slope, which keeps
            // the curve continuous at 40 and 60 degrees.
            fanConfigS1.StartPWM = CalculatePwm(designerStart2Pct);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(
                fanConfigS1.TemperatureLimitValueOfFanStart,
                fanConfigS1.StartPWM,
                fanConfigS1.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(designerStart3Pct));
            //The basic item for the second speed profile
            fanConfigS2.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS2.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS2.StartPWM = CalculatePwm(designerStart3Pct);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(
                fanConfigS2.TemperatureLimitValueOfFanStart,
                fanConfigS2.StartPWM,
                fanConfigS2.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(designerStart4Pct));
            //The basic item for the third speed profile
            fanConfigS3.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS3.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FIVE);
            fanConfigS3.StartPWM = CalculatePwm(designerStart4Pct);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(
                fanConfigS3.TemperatureLimitValueOfFanStart,
                fanConfigS3.StartPWM,
                fanConfigS3.TemperatureLimitValueOfFanFullSpeed,
                MAX_PWM);
        }

        /// <summary>
        /// Retrieve the fan speed data items of the Silent level from the system configuration item.
        /// </summary>
        /// <param name="fanConfigS1">Specifies the first fan speed data item of the fan mapped from the Silent level.</param>
        /// <param name="fanConfigS2">Specifies the second fan speed data item of the fan mapped from the Silent level.</param>
        /// <param name="fanConfigS3">Specifies the third fan speed data item of the fan mapped from the Silent level</param>
        protected void RetrieveSilentModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            //Retrieve the preset elements
            //The basic item for the first speed profile
            fanConfigS1.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            // The silent defaults climb 40%, 46% and 52% across stages one to three before the
            // last stage rises to full PWM.
            fanConfigS1.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_TWO);
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(
                fanConfigS1.TemperatureLimitValueOfFanStart,
                fanConfigS1.StartPWM,
                fanConfigS1.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START3));
            //The basic item for the second speed profile
            fanConfigS2.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS2.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(
                fanConfigS2.TemperatureLimitValueOfFanStart,
                fanConfigS2.StartPWM,
                fanConfigS2.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START4));
            //The basic item for the third speed profile
            fanConfigS3.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS3.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FIVE);
            fanConfigS3.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START4);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(
                fanConfigS3.TemperatureLimitValueOfFanStart,
                fanConfigS3.StartPWM,
                fanConfigS3.TemperatureLimitValueOfFanFullSpeed,
                MAX_PWM);
        }

        /// <summary>
        /// Retrieve the fan speed data items of the Silent level from the system configuration item.
        /// </summary>
        /// <param name="fanSpeedDatas">Specifies the fan configure data item of the fan which mapped from the left profile.</param>
        /// <param name="fanConfigS1">Specifies the first fan speed data item of the fan mapped from the Silent level.</param>
        /// <param name="fanConfigS2">Specifies the second fan speed data item of the fan mapped from the Silent level.</param>
        /// <param name="fanConfigS3">Specifies the third fan speed data item of the fan mapped from the Silent level</param>
        protected void RetrieveSilentModeProfile(ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            // When there is existing speed data, the stages step up from its minimum duty by 6
            // points; otherwise the silent defaults of 40%, 46% and 52% are used.
            int startDutyPowerMin = 0;
            int designer = 0;
            int designerStart2Pct = 0;
            int designerStart3Pct = 0;
            int designerStart4Pct = 0;
            if (fanSpeedDatas.Count == 0)
            {
                designerStart2Pct = VAL_DUTYPOWER_DEFAULT_SILENT_START2;
                designerStart3Pct = VAL_DUTYPOWER_DEFAULT_SILENT_START3;
                designerStart4Pct = VAL_DUTYPOWER_DEFAULT_SILENT_START4;
            }
            else
            {
                //Retrieve the min dutypower setting from left profiles
                startDutyPowerMin = RetrieveMin4DutyPowerPercetage(ref fanSpeedDatas);
                // A zero minimum is lifted to 10%, giving 10%, 16% and 22% with the silent step.
                if (startDutyPowerMin == 0)
                {
                    startDutyPowerMin = 10;
                }
                designer = 6;
                //Calculate the dutycyle due to designing guide start
                designerStart2Pct = startDutyPowerMin;
                if (designerStart2Pct > 100)
                {
                    designerStart2Pct = 100;
                }
                //Calculate the dutycyle due to designing guide start
                designerStart3Pct = designerStart2Pct + designer;
                // Capping keeps each stage at or below 100%. For example, a minimum of 97 gives
                // 97%, 100% and 100%.
                if (designerStart3Pct > 100)
                {
                    designerStart3Pct = 100;
                }
                //Calculate the dutycyle due to designing guide start
                designerStart4Pct = designerStart3Pct + designer;
                if (designerStart4Pct > 100)
                {
                    designerStart4Pct = 100;
                }
            }

            //Retrieve the preset elements
            //The basic item for the first speed profile
            fanConfigS1.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS1.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_TWO);
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS1.StartPWM = CalculatePwm(designerStart2Pct);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(
                fanConfigS1.TemperatureLimitValueOfFanStart,
                fanConfigS1.StartPWM,
                fanConfigS1.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(designerStart3Pct));
            //The basic item for the second speed profile
            fanConfigS2.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS2.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS2.StartPWM = CalculatePwm(designerStart3Pct);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(
                fanConfigS2.TemperatureLimitValueOfFanStart,
                fanConfigS2.StartPWM,
                fanConfigS2.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(designerStart4Pct));
            //The basic item for the third speed profile
            fanConfigS3.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS3.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FIVE);
            fanConfigS3.StartPWM = CalculatePwm(designerStart4Pct);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(
                fanConfigS3.TemperatureLimitValueOfFanStart,
                fanConfigS3.StartPWM,
                fanConfigS3.TemperatureLimitValueOfFanFullSpeed,
                MAX_PWM);
        }

        /// <summary>
        /// Retrieve the fan speed data items of the Extreme level from the system configuration item.
        /// </summary>
        /// <param name="fanConfigS1">Specifies the first fan speed data item of the fan which mapped from the Extreme level.</param>
        /// <param name="fanConfigS2">Specifies the second fan speed data item of the fan which mapped from the Extreme level.</param>
        /// <param name="fanConfigS3">Specifies the third fan speed data item of the fan which mapped from the Extreme level.</param>
        protected void RetrieveTurboModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2, ref SmartGuardianFanConfig fanConfigS3)
        {
            //The basic item for the first speed profile
            fanConfigS1.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS1.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_TWO);
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_THREE);
            // Turbo starts every stage at full duty.
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(
                fanConfigS1.TemperatureLimitValueOfFanStart,
                fanConfigS1.StartPWM,
                fanConfigS1.TemperatureLimitValueOfFanFullSpeed,
                CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START2));
            //The basic item for the second speed profile
            fanConfigS2.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS2.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_THREE);
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START2);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            // Stages two and three end at MAX_PWM.
            fanConfigS2.Slope = CalculateSlope(
                fanConfigS2.TemperatureLimitValueOfFanStart,
                fanConfigS2.StartPWM,
                fanConfigS2.TemperatureLimitValueOfFanFullSpeed,
                MAX_PWM);
            //The basic item for the third speed profile
            fanConfigS3.TemperatureLimitValueOfFanOff = Convert.ToByte(VAL_TEMPERATURE_ONE);
            fanConfigS3.TemperatureLimitValueOfFanStart = Convert.ToByte(VAL_TEMPERATURE_FOUR);
            fanConfigS3.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(VAL_TEMPERATURE_FIVE);
            fanConfigS3.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START2);
            fanConfigS3.DeltaTemperature = 3;
            fanConfigS3.TargetZoneBoundary = 0;
            fanConfigS3.Slope = CalculateSlope(
                fanConfigS2.TemperatureLimitValueOfFanStart,
                fanConfigS2.StartPWM,
                fanConfigS2.TemperatureLimitValueOfFanFullSpeed,
                MAX_PWM);
        }

        /// <summary>
        /// Wraps SlopeConvertor so every stage derives its slope the same way, from the start point
        /// (x1, y1) to the end point (x2, y2). Temperatures are passed as x and PWM values as y.
        /// The first stage of the standard defaults, for example, runs from (20, PWM of 40%) to
        /// (40, PWM of 50%).
        /// </summary>
        private float CalculateSlope(float x1, float y1, float x2, float y2)
        {
            float slope = 0;
            SlopeConvertor.ToSlope(x1, y1, x2, y2, out slope);
            return slope;
        }

        /// <summary>
        /// Turns a duty percentage into a byte PWM value on the 0..MAX_PWM scale. Callers keep
        /// percentages within 0..100 so the result fits the scale. Convert.ToByte throws if the
        /// converter ever returns more than 255.
        /// </summary>
        private byte CalculatePwm(int dutyPowerPercetage)
        {
            return Convert.ToByte(SmartFanDutyCycleConverter.ToPwm(MAX_PWM, dutyPowerPercetage));
        }

        /// <summary>
        /// Returns the lowest duty-cycle percentage found in the existing fan speed data. A result
        /// of 0 is treated by the callers as "nothing usable" and replaced with 10.
        /// </summary>
        private int RetrieveMin4DutyPowerPercetage(ref FanSpeedDataCollection fanSpeedDatas)
        {
            int dutyCyclePercentage = 0;
            FanSpeedDataParser.FindMinimumDutyCyclePercetage(fanSpeedDatas, out dutyCyclePercentage);
            return dutyCyclePercentage;
        }
    }
}
