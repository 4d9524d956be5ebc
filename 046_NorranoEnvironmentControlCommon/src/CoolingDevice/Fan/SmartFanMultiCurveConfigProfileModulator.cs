/*
 * Builds SmartFanControlConfig curves, each a base FanConfig plus three FanExtraVectorConfig
 * points with start limits 30, 40 and 50 (92, 94 and 96 for the VRM/MOS curve). The GetProfile
 * overloads chain downward: speed data yields a minimum duty cycle, which may be raised by a
 * caller's default, then a slope is chosen by level and the curve is built. Extreme instead gets a
 * fixed full-PWM profile. Separate entry points produce a VRM/MOS curve, a fixed-RPM curve and an
 * all-zero Extreme variant. FanSpeedDataCollection, the speed-data container passed through these
 * calls, is declared here too.
 */
using Norrano.Maths;
using System;
using System.Linq;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class SmartFanMultiCurveConfigProfileModulator
    {
        #region Properties Definition...

        public int MaximumSlope { get; set; }

        #endregion

        #region Constructor and Destructor Processing Function...

        public SmartFanMultiCurveConfigProfileModulator()
        {
            this.MaximumSlope = 4;
        }

        #endregion

        #region External Request...

        /// <summary>
        /// Passes an empty speed-data collection, so the minimum duty cycle is whatever
        /// FindMinimumDutyCycle reports for no data.
        /// </summary>
        public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bPassed = false;
            FanSpeedDataCollection fanSpeedDatas = null;

            fanSpeedDatas = new FanSpeedDataCollection();
            bPassed = this.GetProfile(fanLevel, bProcessor, fanSpeedDatas, out pNewSmartFanControlConfig);


            return bPassed;
        }

        /// <summary>
        /// Takes the minimum duty cycle straight from the speed data and hands it to the int
        /// overload.
        /// </summary>
        public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bPassed = false;
            int defaultMinimumDutyCycle = 0;

            pNewSmartFanControlConfig = null;

            FanSpeedDataParser.FindMinimumDutyCycle(fanSpeedDatas, true, out defaultMinimumDutyCycle);

            bPassed = this.GetProfile(fanLevel, bProcessor, defaultMinimumDutyCycle, out pNewSmartFanControlConfig);

            return bPassed;
        }

        /// <summary>
        /// Uses the larger of the data's minimum duty cycle and defaultMinimumDutyCycle, and a
        /// negative default means the data's value alone is used. For example, data 40 with default
        /// 51 gives 51, data 60 with default 51 gives 60, and data 40 with default -1 gives 40.
        /// </summary>
        public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, int defaultMinimumDutyCycle, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bPassed = false;
            int tmpMinimumDutyCycle = 0;
            int targetMinimumDutyCycle = 0;

            pNewSmartFanControlConfig = null;

            FanSpeedDataParser.FindMinimumDutyCycle(fanSpeedDatas, true, out tmpMinimumDutyCycle);

            if (defaultMinimumDutyCycle >= 0)
            {
                if (tmpMinimumDutyCycle >= defaultMinimumDutyCycle)
                {
                    targetMinimumDutyCycle = tmpMinimumDutyCycle;
                }
                else
                {
                    targetMinimumDutyCycle = defaultMinimumDutyCycle;
                }
            }
            else
            {
                targetMinimumDutyCycle = tmpMinimumDutyCycle;
            }

            bPassed = this.GetProfile(fanLevel, bProcessor, targetMinimumDutyCycle, out pNewSmartFanControlConfig);

            return bPassed;
        }

        /// <summary>
        /// Returns false on any exception, such as Convert.ToByte overflowing for a duty cycle
        /// outside 0 to 255. Because the out parameter is passed straight through, it may then hold
        /// a partly filled config rather than null.
        /// </summary>
        public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, int targetMinimumDutyCycle, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bPassed = false;
            float tmpSlope = 0;

            pNewSmartFanControlConfig = null;

            try
            {
                this.RetrieveSlope(fanLevel, out tmpSlope);

                if (fanLevel == SmartFanLevels.Extreme)
                {
                    this.RetrieveProfile4ExtremeMode(bProcessor, out pNewSmartFanControlConfig);
                }
                else
                {
                    this.RetrieveProfile(bProcessor, targetMinimumDutyCycle, tmpSlope, out pNewSmartFanControlConfig);
                }

                bPassed = true;
            }
            catch
            {
                bPassed = false;
            }

            return bPassed;
        }

        /// <summary>
        /// Always returns true with a freshly built all-zero profile.
        /// </summary>
        public bool GetExtremeZeroProfile(bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            this.RetrieveProfile4ExtremeModeZero(bProcessor, out pNewSmartFanControlConfig);

            return true;
        }

        public bool GetVrmMosProfile(SmartFanLevels fanLevel, bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanSpeedDataCollection fanSpeedDatas = null;

            fanSpeedDatas = new FanSpeedDataCollection();
            return this.GetVrmMosProfile(fanLevel, bProcessor, fanSpeedDatas, out pNewSmartFanControlConfig);
        }

        /// <summary>
        /// Extreme uses the same fixed full-PWM profile as GetProfile. Other levels decide voltage
        /// mode from the speed data, treating an empty collection as voltage mode. Always returns
        /// true.
        /// </summary>
        public bool GetVrmMosProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bVoltageMode = false;

            pNewSmartFanControlConfig = null;

            if (fanLevel == SmartFanLevels.Extreme)
            {
                this.RetrieveProfile4ExtremeMode(bProcessor, out pNewSmartFanControlConfig);
            }
            else
            {
                if (fanSpeedDatas.Count > 0)
                {
                    bVoltageMode = FanSpeedDataParser.IsVoltageMode(fanSpeedDatas.ToList());
                }
                else
                {
                    bVoltageMode = true;
                }

                this.RetrieveVrmMosProfile(bVoltageMode, out pNewSmartFanControlConfig);
            }

            return true;
        }

        public void GetRPMFixedModeProfile(out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            this.GetRPMFixedModeProfile(70, out pNewSmartFanControlConfig);
        }

        /// <summary>
        /// Clamps the duty cycle into 0 to 255 before it becomes StartPWM; for example, 300 becomes
        /// 255 and -5 becomes 0. The slope stays 0 and the three extra points get start limits but
        /// no slopes.
        /// </summary>
        public void GetRPMFixedModeProfile(int newDutyCycle, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            int fixedMinimumDutyCycle = 0;

            FanExtraVectorConfig extraVectorConfig_1 = null;
            FanExtraVectorConfig extraVectorConfig_2 = null;
            FanExtraVectorConfig extraVectorConfig_3 = null;

            float tmpSlope = 0;

            pNewSmartFanControlConfig = null;

            fixedMinimumDutyCycle = newDutyCycle;

            if (newDutyCycle < 0)
            {
                fixedMinimumDutyCycle = 0;
            }

            if (newDutyCycle > 255)
            {
                fixedMinimumDutyCycle = 255;
            }

            pNewSmartFanControlConfig = new SmartFanControlConfig();

            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 20;

            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = 70;

            pNewSmartFanControlConfig.FanConfig.StartPWM = Convert.ToByte(fixedMinimumDutyCycle);

            pNewSmartFanControlConfig.FanConfig.Slope = tmpSlope;
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;

            extraVectorConfig_1 = new FanExtraVectorConfig();
            extraVectorConfig_1.StartLimit = 30;
            extraVectorConfig_1.RangeSelection = 0;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_1);

            extraVectorConfig_2 = new FanExtraVectorConfig();
            extraVectorConfig_2.StartLimit = 40;
            extraVectorConfig_2.RangeSelection = 0;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_2);

            extraVectorConfig_3 = new FanExtraVectorConfig();
            extraVectorConfig_3.StartLimit = 50;
            extraVectorConfig_3.RangeSelection = 0;
            extraVectorConfig_3.FullLimit = 100;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_3);
        }
        #endregion

        #region External Request...

        /// <summary>
        /// Base curve runs from 20 degrees at StartPWM to full speed at 65 degrees for a processor
        /// fan or 60 otherwise. The points at 30 and 40 reuse curveSlope. The third point's slope
        /// is derived in two steps: the PWM that curveSlope reaches at 50 degrees from (20,
        /// StartPWM) is capped at 255, then a slope is taken from (50, that PWM) to (full-speed
        /// temperature, 255) and rounded to two decimals.
        /// </summary>
        protected void RetrieveProfile(bool bProcessor, int minimumDutyCycle, float curveSlope, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanExtraVectorConfig extraVectorConfig_1 = null;
            FanExtraVectorConfig extraVectorConfig_2 = null;
            FanExtraVectorConfig extraVectorConfig_3 = null;

            float curveSlope_1 = 0;
            float curveSlope_2 = 0;

            pNewSmartFanControlConfig = null;

            pNewSmartFanControlConfig = new SmartFanControlConfig();

            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 20;

            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(bProcessor ? 65 : 60);

            // Convert.ToByte throws for values outside 0 to 255, which GetProfile turns into a
            // false result.
            pNewSmartFanControlConfig.FanConfig.StartPWM = Convert.ToByte(minimumDutyCycle);

            if (pNewSmartFanControlConfig.FanConfig.StartPWM == 0)
            {
                #region Error Occurred ! Overwriting the Startup PWM of fan config with Default value 51

                pNewSmartFanControlConfig.FanConfig.StartPWM = 0x33;

                #endregion
            }

            pNewSmartFanControlConfig.FanConfig.Slope = curveSlope;
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            pNewSmartFanControlConfig.FanConfig.FanSpeed = 0;

            extraVectorConfig_1 = new FanExtraVectorConfig();
            extraVectorConfig_1.StartLimit = 30;
            extraVectorConfig_1.Slope = curveSlope;
            extraVectorConfig_1.RangeSelection = 0;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_1);

            extraVectorConfig_2 = new FanExtraVectorConfig();
            extraVectorConfig_2.StartLimit = 40;
            extraVectorConfig_2.Slope = curveSlope;
            extraVectorConfig_2.RangeSelection = 0;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_2);

            SlopeConvertor.ToPwm(curveSlope, pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart, pNewSmartFanControlConfig.FanConfig.StartPWM, 50, out curveSlope_1);

            // Keeps the starting PWM of the last segment within the byte range, so the segment
            // never starts above the 255 it climbs to.
            if (curveSlope_1 > 255)
            {
                curveSlope_1 = 255;
            }

            extraVectorConfig_3 = new FanExtraVectorConfig();
            extraVectorConfig_3.StartLimit = 50;
            extraVectorConfig_3.RangeSelection = 0;
            extraVectorConfig_3.FullLimit = 100;

            SlopeConvertor.ToSlope(extraVectorConfig_3.StartLimit, curveSlope_1, pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed, 255, out curveSlope_2);

            extraVectorConfig_3.Slope = Convert.ToSingle(Math.Round(curveSlope_2, 2));

            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_3);
        }

        /// <summary>
        /// Runs the fan at StartPWM 255 with zero slope; the extra points carry only start limits,
        /// plus a full limit of 100 on the third.
        /// </summary>
        protected void RetrieveProfile4ExtremeMode(bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanExtraVectorConfig extraVectorConfig_1 = null;
            FanExtraVectorConfig extraVectorConfig_2 = null;
            FanExtraVectorConfig extraVectorConfig_3 = null;

            pNewSmartFanControlConfig = null;

            pNewSmartFanControlConfig = new SmartFanControlConfig();

            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 20;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(bProcessor ? 65 : 60);

            pNewSmartFanControlConfig.FanConfig.StartPWM = 255;

            pNewSmartFanControlConfig.FanConfig.Slope = 0;
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            pNewSmartFanControlConfig.FanConfig.FanSpeed = 0;

            extraVectorConfig_1 = new FanExtraVectorConfig();
            extraVectorConfig_1.StartLimit = 30;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_1);

            extraVectorConfig_2 = new FanExtraVectorConfig();
            extraVectorConfig_2.StartLimit = 40;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_2);

            extraVectorConfig_3 = new FanExtraVectorConfig();
            extraVectorConfig_3.StartLimit = 50;
            extraVectorConfig_3.FullLimit = 100;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_3);
        }

        /// <summary>
        /// Everything is zero except DeltaTemperature 3, and all three extra points are left at
        /// their defaults.
        /// </summary>
        protected void RetrieveProfile4ExtremeModeZero(bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanExtraVectorConfig extraVectorConfig_1 = null;
            FanExtraVectorConfig extraVectorConfig_2 = null;
            FanExtraVectorConfig extraVectorConfig_3 = null;

            pNewSmartFanControlConfig = null;

            pNewSmartFanControlConfig = new SmartFanControlConfig();

            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 0;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = 0;

            pNewSmartFanControlConfig.FanConfig.StartPWM = 0;

            pNewSmartFanControlConfig.FanConfig.Slope = 0;
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            pNewSmartFanControlConfig.FanConfig.FanSpeed = 0;

            extraVectorConfig_1 = new FanExtraVectorConfig();
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_1);

            extraVectorConfig_2 = new FanExtraVectorConfig();
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_2);

            extraVectorConfig_3 = new FanExtraVectorConfig();
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_3);
        }

        /// <summary>
        /// Fixed VRM/MOS curve: off at 88 degrees in voltage mode (0 otherwise), start at 90 with
        /// PWM 179, full speed at 98. One slope from (90, 179) to (98, 255), rounded to two
        /// decimals, is shared by the base and all three points. The points start at 88 + 4 = 92,
        /// 88 + 6 = 94 and 88 + 8 = 96.
        /// </summary>
        protected void RetrieveVrmMosProfile(bool bVoltageMode, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanExtraVectorConfig extraVectorConfig_1 = null;
            FanExtraVectorConfig extraVectorConfig_2 = null;
            FanExtraVectorConfig extraVectorConfig_3 = null;

            float tmpSlope = 0;

            int newMinimumDegCPUOFF_TURN_STOP = 88;
            int newMinimumStart = 179;

            pNewSmartFanControlConfig = null;

            pNewSmartFanControlConfig = new SmartFanControlConfig();

            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = Convert.ToByte(bVoltageMode ? 88 : 0);
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 90;
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = 98;

            pNewSmartFanControlConfig.FanConfig.StartPWM = Convert.ToByte(newMinimumStart);

            SlopeConvertor.ToSlope(90, 179, 98, 255, out tmpSlope);

            pNewSmartFanControlConfig.FanConfig.Slope = Convert.ToSingle(Math.Round(tmpSlope, 2));
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            pNewSmartFanControlConfig.FanConfig.FanSpeed = 0;

            extraVectorConfig_1 = new FanExtraVectorConfig();
            extraVectorConfig_1.StartLimit = newMinimumDegCPUOFF_TURN_STOP + 4;
            extraVectorConfig_1.Slope = Convert.ToSingle(Math.Round(tmpSlope, 2));
            extraVectorConfig_1.RangeSelection = 0;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_1);

            extraVectorConfig_2 = new FanExtraVectorConfig();
            extraVectorConfig_2.StartLimit = newMinimumDegCPUOFF_TURN_STOP + 6;
            extraVectorConfig_2.Slope = Convert.ToSingle(Math.Round(tmpSlope, 2));
            extraVectorConfig_2.RangeSelection = 0;
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_2);

            extraVectorConfig_3 = new FanExtraVectorConfig();
            extraVectorConfig_3.StartLimit = newMinimumDegCPUOFF_TURN_STOP + 8;
            extraVectorConfig_3.RangeSelection = 0;
            extraVectorConfig_3.FullLimit = 100;
            extraVectorConfig_3.Slope = Convert.ToSingle(Math.Round(tmpSlope, 2));
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extraVectorConfig_3);
        }

        #endregion

        #region Internal Function...

        /// <summary>
        /// Performance 4.25, Silent 2.00, and Extreme, Standard, Unknow or any other value 3.50.
        /// </summary>
        private void RetrieveSlope(SmartFanLevels fanLevel, out float pNewSlope)
        {
            switch (fanLevel)
            {
                case SmartFanLevels.Performance:
                    {
                        pNewSlope = (float)4.25;
                        break;
                    }
                case SmartFanLevels.Silent:
                    {
                        pNewSlope = (float)2.00;
                        break;
                    }
                case SmartFanLevels.Extreme:
                    {
                        pNewSlope = (float)3.50;
                        break;
                    }
                case SmartFanLevels.Unknow:
                case SmartFanLevels.Standard:
                default:
                    {
                        pNewSlope = (float)3.50;
                        break;
                    }
            }
        }

        #endregion
    }

    #region Custom Definition...

    /// <summary>
    /// Observable list of FanSpeedData that calibration reads fill in and that the duty-cycle and
    /// voltage-mode parsers consume.
    /// </summary>
    public class FanSpeedDataCollection : System.Collections.ObjectModel.ObservableCollection<FanSpeedData>
    {
        public FanSpeedDataCollection()
            : base()
        {
        }
    }
    #endregion

}
