/*
 * Fills two-segment fan curves for standard, silent and turbo behaviour. The first segment runs
 * from temperature 20 to 50 and the second from 50 to 60, both with fan-off limit 0,
 * DeltaTemperature 3 and TargetZoneBoundary 0; only the duty percentages differ between modes.
 * CalculatePwm turns a duty percentage into a PWM value, and CalculateSlope joins each segment's
 * start point to its end point, with the second segment ending at 255. The overloads that take a
 * FanSpeedDataCollection derive the starting duty from measured data through
 * RetrieveMin4DutyPowerPercetageEx, and fall back to fixed percentages when the collection is
 * empty. The class holds no state, so calls can come in any order.
 */
using System;
using System.Linq;

using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    public class FanControlProfileModulator
    {
        /// <summary>
        /// Temperature points for the curves: segment one spans TWO to THREE (20 to 50), segment
        /// two spans THREE to FOUR (50 to 60), and ONE (0) is the fan-off limit.
        /// </summary>
        const int VAL_TEMPERATURE_ONE   = 0;
        const int VAL_TEMPERATURE_TWO   = 20;
        const int VAL_TEMPERATURE_THREE = 50;
        const int VAL_TEMPERATURE_FOUR  = 60;
        const int VAL_TEMPERATURE_FIVE  = 100;

        /// <summary>
        /// Duty percentages. Each START2 value is the first segment's starting duty, and each
        /// START3 value is the duty where the first segment ends and the second begins.
        /// </summary>
        const int VAL_DUTYPOWER_DEFAULT_START2 = 30;
        
        const int VAL_DUTYPOWER_DEFAULT_STANDARD_START2 = 30;
        const int VAL_DUTYPOWER_DEFAULT_STANDARD_START3 = 50;

        const int VAL_DUTYPOWER_DEFAULT_SILENT_START2 = 30;
        const int VAL_DUTYPOWER_DEFAULT_SILENT_START3 = 40;
        
        const int VAL_DUTYPOWER_DEFAULT_TURBO_START2 = 100;
        const int VAL_DUTYPOWER_DEFAULT_TURBO_START3 = 100;

        /// <summary>
        /// Highest PWM value. Every second segment's slope is set so that it reaches this value at
        /// its full-speed temperature.
        /// </summary>
        const int MAX_PWM = 255;

        /// <summary>
        /// Fixed standard curve: 30% is PWM 77 and 50% is PWM 128. Segment one rises at (128 - 77)
        /// / (50 - 20) = 1.7 and segment two at (255 - 128) / (60 - 50) = 12.7.
        /// </summary>
        public void GetStandardModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            //Slope one
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM,
                                               fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START3));
            //Slope two
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_STANDARD_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM,
                                               fanConfigS2.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
        }

        /// <summary>
        /// Uses 30% and 50% when fanSpeedDatas is empty. Otherwise segment one starts at the duty
        /// of the lowest running entry and segment two starts 20 points higher, using the value 20
        /// held in VAL_TEMPERATURE_TWO as a percentage offset.
        /// </summary>
        public void GetStandardModeProfile(ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            int startTemp1 = 0;
            int startTemp2 = 0;

            int startPower1 = 0;
            int startPower2 = 0;

            if (fanSpeedDatas.Count == 0)
            {
               startPower1 = VAL_DUTYPOWER_DEFAULT_START2;
               startPower2 = VAL_DUTYPOWER_DEFAULT_STANDARD_START3;
            }
            else
            {
                // Example: a lowest duty of 25 gives startPower1 25 and startPower2 45, which
                // become PWM 64 and 115. Segment one's slope is then (115 - 64) / 30 = 1.7 and
                // segment two's is (255 - 115) / 10 = 14. If no entry has a positive RPM, this
                // returns 0 and segment one starts at PWM 0.
                startTemp1 = RetrieveMin4DutyPowerPercetageEx(ref fanSpeedDatas);
                startTemp2 = VAL_TEMPERATURE_TWO;

                startPower1 = startTemp1;
                startPower2 = startTemp1 + startTemp2;
            }

            //Slope one
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(startPower1);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM,
                                               fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(startPower2));
            //Slope two
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(startPower2);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM,
                                               fanConfigS2.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
        }

        /// <summary>
        /// Fixed silent curve: 30% is PWM 77 and 40% is PWM 102. Segment one rises at 25 / 30,
        /// rounded to 0.83, and segment two at (255 - 102) / 10 = 15.3.
        /// </summary>
        public void GetSilentModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            //Slope one
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM,
                                               fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START3));
            //Slope two
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_SILENT_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM,
                                               fanConfigS2.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
        }

        /// <summary>
        /// Same scheme as the data-driven standard curve but with a 10-point step: a lowest duty of
        /// 25 gives PWM 64 and 89, with slopes 0.83 and 16.6. An empty collection falls back to 30%
        /// and 40%.
        /// </summary>
        public void GetSilentModeProfile(ref FanSpeedDataCollection fanSpeedDatas, ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            int startTemp1 = 0;
            int startTemp2 = 0;

            int startPower1 = 0;
            int startPower2 = 0;

            if (fanSpeedDatas.Count == 0)
            {
                startPower1 = VAL_DUTYPOWER_DEFAULT_SILENT_START2;
                startPower2 = VAL_DUTYPOWER_DEFAULT_SILENT_START3;
            }
            else
            {
                startTemp1 = RetrieveMin4DutyPowerPercetageEx(ref fanSpeedDatas);
                startTemp2 = 10;

                startPower1 = startTemp1;
                startPower2 = startTemp1 + startTemp2;
            }

            //Slope one
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(startPower1);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM,
                                               fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(startPower2));
            //Slope two
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(startPower2);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM,
                                               fanConfigS2.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
        }

        /// <summary>
        /// Both turbo percentages are 100, so both segments start at PWM 255 and both slopes come
        /// out as 0.
        /// </summary>
        public void GetTurboModeProfile(ref SmartGuardianFanConfig fanConfigS1, ref SmartGuardianFanConfig fanConfigS2)
        {
            //Slope one
            fanConfigS1.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS1.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_TWO;
            fanConfigS1.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_THREE;
            fanConfigS1.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START2);
            fanConfigS1.DeltaTemperature = 3;
            fanConfigS1.TargetZoneBoundary = 0;
            fanConfigS1.Slope = CalculateSlope(fanConfigS1.TemperatureLimitValueOfFanStart, fanConfigS1.StartPWM,
                                               fanConfigS1.TemperatureLimitValueOfFanFullSpeed, CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START3));
            //Slope two
            fanConfigS2.TemperatureLimitValueOfFanOff = VAL_TEMPERATURE_ONE;
            fanConfigS2.TemperatureLimitValueOfFanStart = VAL_TEMPERATURE_THREE;
            fanConfigS2.TemperatureLimitValueOfFanFullSpeed = VAL_TEMPERATURE_FOUR;
            fanConfigS2.StartPWM = CalculatePwm(VAL_DUTYPOWER_DEFAULT_TURBO_START3);
            fanConfigS2.DeltaTemperature = 3;
            fanConfigS2.TargetZoneBoundary = 0;
            fanConfigS2.Slope = CalculateSlope(fanConfigS2.TemperatureLimitValueOfFanStart, fanConfigS2.StartPWM,
                                               fanConfigS2.TemperatureLimitValueOfFanFullSpeed, MAX_PWM);
        }

        /// <summary>
        /// Slope between (x1, y1) and (x2, y2), rounded to two decimals with midpoints away from
        /// zero; 25 / 30 = 0.8333 gives 0.83. If all four inputs are zero, it returns 0 without
        /// dividing.
        /// </summary>
        private float CalculateSlope(float x1, float y1, float x2, float y2)
        {
            float slope_s = 0;
            float value = 0;

            if (x1 == 0 && y1 == 0 && x2 == 0 && y2 == 0) { return value; }

            slope_s = (y2 - y1) / (x2 - x1);
            value = (float)Math.Round(slope_s, 2, MidpointRounding.AwayFromZero);

            return value;
        }

        /// <summary>
        /// Scales a duty percentage as 255 / 100 × percentage and rounds midpoints away from zero:
        /// 30 gives 76.5 → 77, 50 gives 127.5 → 128, and 100 gives 255. The result fits a byte only
        /// for percentages from 0 to 100.
        /// </summary>
        private byte CalculatePwm(int dutyPowerPercetage)
        {
            double pwm_d = 0;

            double x1 = 0;
            double y1 = 0;
            double x2 = 0;

            byte value = 0;

            if(dutyPowerPercetage == 0) { return value; }

            x1 = dutyPowerPercetage;
            y1 = MAX_PWM;
            x2 = 100;
            pwm_d = y1 / x2 * x1;
            value = (byte)Math.Round(pwm_d, 0, MidpointRounding.AwayFromZero);
            return value;
        }

        /// <summary>
        /// Picks a duty percentage from an RPM sweep. From index 3 on, it looks for the first
        /// adjacent pair whose RPM falls by less than 100 (a rise also counts) and takes the entry
        /// just before that pair. For RPMs 2000, 1700, 1400, 1100, 1050, the pair at index 3 falls
        /// by 50, so entry 2's PwmPercetage is returned. An empty collection gives 30, and when no
        /// pair qualifies the last entry is used.
        /// </summary>
        private int RetrieveMin4DutyPowerPercetage(ref FanSpeedDataCollection fanSpeedDatas)
        {
            int percetage = 0;

            int fanSpeedDataCount = 0;
 
            int liberateIndex = 0;

            float difference = 0;

            percetage = 30;
            liberateIndex = 0;

            if(fanSpeedDatas.Count == 0) { return percetage; }
    
            fanSpeedDataCount = fanSpeedDatas.Count;

            for (int index = 0; index < fanSpeedDataCount - 1; index++)
            {
                FanSpeedData Fan1 = fanSpeedDatas[index];
                FanSpeedData Fan2 = fanSpeedDatas[index + 1];

                difference = (Fan1.RPM - Fan2.RPM);

                // Requiring index >= 3 keeps liberateIndex at 2 or more, so the zero test below is
                // true only when the loop found nothing.
                if (difference < 100 && index >= 3)
                {
                    liberateIndex = index - 1;
                    break;
                }
            }

            if(liberateIndex == 0)
            { liberateIndex = fanSpeedDataCount - 1;  }

            // The (int) cast drops any fractional part of PwmPercetage.
            percetage = (int)fanSpeedDatas[liberateIndex].PwmPercetage;

            return percetage;
        }

        /// <summary>
        /// Returns the PwmPercetage of the smallest entry with RPM above 0, by the ordering Min()
        /// gets from FanSpeedData's own comparison. Returns 0 for an empty collection, when no
        /// entry has a positive RPM (Min() then yields null), and on any exception raised while
        /// selecting or converting.
        /// </summary>
        private int RetrieveMin4DutyPowerPercetageEx(ref FanSpeedDataCollection fanSpeedDatas)
        {
            int percetage = 0;

            FanSpeedData minFanSpeedData = null;

            if (fanSpeedDatas.Count == 0) { return percetage; }

            try
            {
                minFanSpeedData = (from f in fanSpeedDatas
                                   where f.RPM > 0
                                   select f).Min();

                if (minFanSpeedData == null) { return percetage; }

                percetage = Convert.ToInt32(minFanSpeedData.PwmPercetage);
            }
            catch
            {
                percetage = 0;
            }

            return percetage;
        }
    }
}
