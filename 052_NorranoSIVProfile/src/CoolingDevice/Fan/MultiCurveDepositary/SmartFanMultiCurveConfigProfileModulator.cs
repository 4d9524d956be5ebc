using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Maths;
using System;
using System.Linq;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary
{
    /// <summary>
    /// Builds SmartFanControlConfig curves from a level and a processor/system choice: a start
    /// segment (L0, P0, M0) plus three extra vectors at L1..L3, ending at the full-speed
    /// temperature.
    /// </summary>
    public class SmartFanMultiCurveConfigProfileModulator
    {
        #region Constructors

        public SmartFanMultiCurveConfigProfileModulator()
        {
            // MaximumSlope is exposed for callers; none of the curve builders here read it.
            MaximumSlope = 4;
        }

        #endregion

        #region Properties

        public int MaximumSlope { get; set; }

        #endregion
        #region Public Methods

        /// <summary>
        /// Gets the profile.
        /// </summary>
        /// <param name="fanLevel">The fan level.</param>
        /// <param name="bProcessor">if set to <c>true</c> [is CPU].</param>
        /// <param name="pNewSmartFanControlConfig">The p new smart fan control configuration.</param>
        public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            // Probes with an empty speed collection, so the minimum duty cycle comes only from
            // what FindMinimumDutyCycle returns for no data.
            bool bResult = false;
            FanSpeedDataCollection rpmValues = null;

            rpmValues = new FanSpeedDataCollection();
            bResult = GetProfile(fanLevel, bProcessor, rpmValues, out pNewSmartFanControlConfig);

            return bResult;
        }

        /// <summary>
        /// Gets the profile.
        /// </summary>
        /// <param name="fanLevel">The fan level.</param>
        /// <param name="bProcessor">if set to <c>true</c> [b processor].</param>
        /// <param name="fanSpeedDatas">The fan speed datas.</param>
        /// <param name="pNewSmartFanControlConfig">The p new smart fan control configuration.</param>
        public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bResult = false;
            int minimumDutyCycle = 0;

            pNewSmartFanControlConfig = null;

            // The result of FindMinimumDutyCycle is ignored; whatever it leaves in
            // minimumDutyCycle is used as the target.
            FanSpeedDataParser.FindMinimumDutyCycle(fanSpeedDatas, true, out minimumDutyCycle);
            bResult = this.GetProfile(fanLevel, bProcessor, minimumDutyCycle, out pNewSmartFanControlConfig);

            return bResult;
        }

        /// <summary>
        /// A negative defaultMinimumDutyCycle disables the floor; otherwise the larger of the
        /// measured and default minimum wins, e.g. measured 40 and default 60 give 60.
        /// </summary>
        public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, int defaultMinimumDutyCycle, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bResult = false;
            int minimumDutyCycle = 0;
            int newMinimumDutyCycle = 0;

            pNewSmartFanControlConfig = null;

            FanSpeedDataParser.FindMinimumDutyCycle(fanSpeedDatas, true, out minimumDutyCycle);
            if (defaultMinimumDutyCycle >= 0)
            {
                if (minimumDutyCycle >= defaultMinimumDutyCycle)
                    newMinimumDutyCycle = minimumDutyCycle;
                else
                    newMinimumDutyCycle = defaultMinimumDutyCycle;
            }
            else
            {
                newMinimumDutyCycle = minimumDutyCycle;
            }

            bResult = this.GetProfile(fanLevel, bProcessor, newMinimumDutyCycle, out pNewSmartFanControlConfig);

            return bResult;
        }

        /// <summary>
        /// Gets the profile.
        /// </summary>
        /// <param name="fanLevel">The fan level.</param>
        /// <param name="bProcessor">if set to <c>true</c> [b processor].</param>
        /// <param name="targetMinimumDutyCycle">The target minimum duty cycle.</param>
        /// <param name="pNewSmartFanControlConfig">The p new smart fan control configuration.</param>
        public bool GetProfile(SmartFanLevels fanLevel, bool bProcessor, int targetMinimumDutyCycle, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bResult = false;
            float curveSlope = 0.0f;

            // The out value stays null when building throws, and the method then returns false
            // instead of propagating.
            pNewSmartFanControlConfig = null;

            try
            {
                // The slope is looked up before the branch, but the Extreme curve ignores it and
                // pins P0 at 255.
                RetrieveSlope(fanLevel, out curveSlope);
                if (fanLevel == SmartFanLevels.Extreme)
                    RetrieveProfile4ExtremeMode(bProcessor, out pNewSmartFanControlConfig);
                else
                    RetrieveProfile(bProcessor, targetMinimumDutyCycle, curveSlope, out pNewSmartFanControlConfig);
                bResult = true;
            }
            catch (Exception)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Zeroes the profile.
        /// </summary>
        /// <param name="pNewSmartFanControlConfig">The p new smart fan control configuration.</param>
        public bool GetExtremeZeroProfile(bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            this.RetrieveProfile4ExtremeModeZero(bProcessor, out pNewSmartFanControlConfig);
            return true;
        }

        /// <summary>
        /// Without speed data the VRM curve falls back to voltage mode, which raises the fan-off
        /// temperature to 88.
        /// </summary>
        public bool GetVrmMosProfile(SmartFanLevels fanLevel, bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanSpeedDataCollection rpmValues = null;

            rpmValues = new FanSpeedDataCollection();
            
            return this.GetVrmMosProfile(fanLevel, bProcessor, rpmValues, out pNewSmartFanControlConfig);
        }

        public bool GetVrmMosProfile(SmartFanLevels fanLevel, bool bProcessor, FanSpeedDataCollection fanSpeedDatas, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            bool bVoltageMode = false;

            pNewSmartFanControlConfig = null;

            if (fanLevel == SmartFanLevels.Extreme)
                RetrieveProfile4ExtremeMode(bProcessor, out pNewSmartFanControlConfig);
            else
            {
                // Count is checked first because an empty collection gives no evidence for the
                // mode; a null collection would throw here, and this method has no catch.
                if (fanSpeedDatas.Count > 0)
                    bVoltageMode = FanSpeedDataParser.IsVoltageMode(fanSpeedDatas.ToList());
                else
                    bVoltageMode = true;

                this.RetrieveVrmMosProfile(bVoltageMode, out pNewSmartFanControlConfig);
            }

            return true;
        }

        /// <summary>
        /// Gets the RPM fixed mode profile.
        /// </summary>
        /// <param name="pNewSmartFanControlConfig">The p new smart fan control configuration.</param>
        public void GetRPMFixedModeProfile(out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            GetRPMFixedModeProfile(70, out pNewSmartFanControlConfig);
        }

        /// <summary>
        /// Gets the RPM fixed mode profile.
        /// </summary>
        /// <param name="newDutyCycle">The new duty cycle.</param>
        /// <param name="pNewSmartFanControlConfig">The p new smart fan control configuration.</param>
        public void GetRPMFixedModeProfile(int newDutyCycle, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            GetRPMFixedModeProfile(newDutyCycle, 70, out pNewSmartFanControlConfig);
        }

        /// <summary>
        /// Gets the RPM fixed mode profile.
        /// </summary>
        /// <param name="newDutyCycle">The new duty cycle.</param>
        /// <param name="fullSpeedTemperature">The full speed temperature.</param>
        /// <param name="pNewSmartFanControlConfig">The p new smart fan control configuration.</param>
        public void GetRPMFixedModeProfile(int newDutyCycle, int fullSpeedTemperature, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            // Fixed mode uses a zero slope on every segment, so the fan holds the start duty cycle
            // from L0 up to the full-speed temperature.
            int nDutyCycle = 0;
            FanExtraVectorConfig extra1 = null;
            FanExtraVectorConfig extra2 = null;
            FanExtraVectorConfig extra3 = null;
            float fCurveSlope = 0.0f;

            pNewSmartFanControlConfig = null;

            nDutyCycle = newDutyCycle;
            // Both checks test the raw input, so values outside 0..255 are clamped before
            // Convert.ToByte, which would otherwise throw.
            if (newDutyCycle < 0)
                nDutyCycle = 0;
            if (newDutyCycle > 255)
                nDutyCycle = 255;

            pNewSmartFanControlConfig = new SmartFanControlConfig();
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;                      //  This is Q0
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 20;                   //  This is L0(q0)
            // The cast truncates: values above 255 wrap instead of clamping, e.g. 300 becomes 44.
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)fullSpeedTemperature;
            pNewSmartFanControlConfig.FanConfig.StartPWM = Convert.ToByte(nDutyCycle);                  //  This is P0
            pNewSmartFanControlConfig.FanConfig.Slope = fCurveSlope;                                    //  This is M0
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;                                   //  This is D
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            extra1 = new FanExtraVectorConfig();
            extra1.StartLimit = 30; //  This is L1                                                      //  Q1
            extra1.RangeSelection = 0;                                                                  //  Max range 10, 50, 100 (tick/°C)
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra1);
            extra2 = new FanExtraVectorConfig();
            extra2.StartLimit = 40; //  This is L2                                                      //  Q2
            extra2.RangeSelection = 0;                                                                  //  Max range 10, 50, 100 (tick/°C)
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra2);
            extra3 = new FanExtraVectorConfig();
            extra3.StartLimit = 50; //  This is L3                                                      //  Q3
            extra3.RangeSelection = 0;                                                                  //  Max range 10, 50, 100 (tick/°C)
            extra3.FullLimit = 100;                                                                     // This is S3
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra3);
        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Segments L0 to L3 share one slope and L3 gets a steeper slope that reaches 255 at the
        /// full-speed temperature; P0 is a byte duty cycle (0..255).
        /// </summary>
        protected void RetrieveProfile(bool bProcessor, int minimumDutyCycle, float curveSlope, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanExtraVectorConfig extra1 = null;
            FanExtraVectorConfig extra2 = null;
            FanExtraVectorConfig extra3 = null;
            float startPWMofExtra3 = 0.0f;
            float slopeOfExtra3 = 0.0f;

            pNewSmartFanControlConfig = null;

            pNewSmartFanControlConfig = new SmartFanControlConfig();
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;              //  This is Q0
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 20;           //  This is L0(q0)
            // Processor fans reach full speed at 65 degrees and other fans at 60.
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(bProcessor ? 65 : 60);
            // Convert.ToByte throws for a duty cycle outside 0..255; GetProfile catches that and
            // returns false.
            pNewSmartFanControlConfig.FanConfig.StartPWM = Convert.ToByte(minimumDutyCycle);    //  This is P0
            // Zero means no minimum was found, so the start duty falls back to 51.
            if (pNewSmartFanControlConfig.FanConfig.StartPWM == 0)
                pNewSmartFanControlConfig.FanConfig.StartPWM = 51;
            pNewSmartFanControlConfig.FanConfig.Slope = curveSlope;                             //  This is M0
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;                           //  This is D
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            pNewSmartFanControlConfig.FanConfig.FanSpeed = 0;
            extra1 = new FanExtraVectorConfig();
            extra1.StartLimit = 30; //  This is L1                                              //  Q1
            extra1.Slope = curveSlope;                                                          //  This is M1
            extra1.RangeSelection = 0;                                                          //  Max range 10, 50, 100 (tick/°C)
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra1);
            extra2 = new FanExtraVectorConfig();
            extra2.StartLimit = 40; //  This is L2                                              //  Q2
            extra2.Slope = curveSlope;                                                          //  This is M2
            extra2.RangeSelection = 0;                                                          //  Max range 10, 50, 100 (tick/°C)
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra2);
            // The duty at L3 is projected from the adjusted StartPWM, so the 51 fallback carries
            // into it. Example with slope 3.5 and P0 51: 51 + 3.5 * 30 = 156.
            SlopeConvertor.ToPwm(curveSlope,                                                    //  This is M0
                                    pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart, //  This is L0(q0)
                                    pNewSmartFanControlConfig.FanConfig.StartPWM,        //  This is P0
                                    50.0f,                                                      //  This is L3
                                    out startPWMofExtra3);

            // Steep slopes or high minimums can project past the byte range, so the value is
            // capped at 255.
            if (startPWMofExtra3 > 255)
                startPWMofExtra3 = 255;

            extra3 = new FanExtraVectorConfig();
            extra3.StartLimit = 50;                     //  This is L3                      //  Q3
            extra3.RangeSelection = 0;                                                          //  Max range 10, 50, 100 (tick/°C)
            extra3.FullLimit = 100;                                                             // This is S3
            SlopeConvertor.ToSlope(extra3.StartLimit,   //  This is L3
                                     startPWMofExtra3,  //  This is P3
                                     pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed, //  This is Q3
                                     255,                                                       //  This is PWM_MAX
                                     out slopeOfExtra3);
            // The L3 slope is rounded to two decimals, so the drawn curve may miss 255 at the
            // full-speed temperature by a fraction.
            extra3.Slope = Convert.ToSingle(Math.Round(slopeOfExtra3, 2));	                    //  This is M3
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra3);
        }

        /// <summary>
        /// Full-speed curve: P0 is 255 with zero slopes, so the fan runs at maximum at every
        /// temperature.
        /// </summary>
        protected void RetrieveProfile4ExtremeMode(bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanExtraVectorConfig extra1 = null;
            FanExtraVectorConfig extra2 = null;
            FanExtraVectorConfig extra3 = null;

            pNewSmartFanControlConfig = null;

            pNewSmartFanControlConfig = new SmartFanControlConfig();
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;                      //  This is Q0
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 20;                   //  This is L0(q0)
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(bProcessor ? 65 : 60);
            pNewSmartFanControlConfig.FanConfig.StartPWM = 255;                                         //  This is P0
            pNewSmartFanControlConfig.FanConfig.Slope = 0.0f;                                           //  This is M0
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;                                   //  This is D
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            pNewSmartFanControlConfig.FanConfig.FanSpeed = 0;
            extra1 = new FanExtraVectorConfig();
            extra1.StartLimit = 30; //  This is L1                                                      //  Q1
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra1);
            extra2 = new FanExtraVectorConfig();
            extra2.StartLimit = 40; //  This is L2                                                      //  Q2
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra2);
            extra3 = new FanExtraVectorConfig();
            extra3.StartLimit = 50; //  This is L3                                                      //  Q3
            extra3.FullLimit = 100;                                                                     // This is S3
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra3);
        }

        /// <summary>
        /// All limits and duties are zero, and the extra vectors keep their defaults, which gives
        /// an all-zero curve.
        /// </summary>
        protected void RetrieveProfile4ExtremeModeZero(bool bProcessor, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanExtraVectorConfig extra1 = null;
            FanExtraVectorConfig extra2 = null;
            FanExtraVectorConfig extra3 = null;

            pNewSmartFanControlConfig = null;

            pNewSmartFanControlConfig = new SmartFanControlConfig();
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;                      //  This is Q0
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 0;                   //  This is L0(q0)
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = 0;
            pNewSmartFanControlConfig.FanConfig.StartPWM = 0;                                         //  This is P0
            pNewSmartFanControlConfig.FanConfig.Slope = 0.0f;                                           //  This is M0
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;                                   //  This is D
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            pNewSmartFanControlConfig.FanConfig.FanSpeed = 0;
            extra1 = new FanExtraVectorConfig();
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra1);
            extra2 = new FanExtraVectorConfig();
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra2);
            extra3 = new FanExtraVectorConfig();
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra3);
        }

        protected void RetrieveVrmMosProfile(bool bVoltageMode, out SmartFanControlConfig pNewSmartFanControlConfig)
        {
            FanExtraVectorConfig extra1 = null;
            FanExtraVectorConfig extra2 = null;
            FanExtraVectorConfig extra3 = null;
            float curveSlope = 0.0f;
            // 179 of 255 is about 70 percent duty.
            int minimumDutyCycle = 179;                 // we set (179/255 * 100) = 70% duty cycle in VRM source.

            pNewSmartFanControlConfig = null;

            pNewSmartFanControlConfig = new SmartFanControlConfig();
            // In voltage mode the fan-off point sits just below the 90-degree start.
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanOff = Convert.ToByte(bVoltageMode ? 88 : 0);           //  This is Q0
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanStart = 90;               //  This is L0(q0)
            pNewSmartFanControlConfig.FanConfig.TemperatureLimitValueOfFanFullSpeed = 98;
            pNewSmartFanControlConfig.FanConfig.StartPWM = Convert.ToByte(minimumDutyCycle);        //  This is P0

            // One slope from (90, 179) to (98, 255) is shared by all segments, so the VRM curve is
            // a single straight line, about 76 / 8 = 9.5 per degree.
            SlopeConvertor.ToSlope(90,   //  This is LO
                                     minimumDutyCycle,  //  This is P0
                                     98, //  This is Q3
                                     255,   //  This is PWM_MAX
                                     out curveSlope);

            pNewSmartFanControlConfig.FanConfig.Slope = Convert.ToSingle(Math.Round(curveSlope, 2));    //  This is M0
            pNewSmartFanControlConfig.FanConfig.DeltaTemperature = 3;                               //  This is D
            pNewSmartFanControlConfig.FanConfig.TargetZoneBoundary = 0;
            pNewSmartFanControlConfig.FanConfig.FanSpeed = 0;
            extra1 = new FanExtraVectorConfig();
            extra1.StartLimit = 92; //  This is L1                                                      //  Q1
            extra1.Slope = Convert.ToSingle(Math.Round(curveSlope, 2));                             //  This is M1
            extra1.RangeSelection = 0;                                                              //  Max range 10, 50, 100 (tick/°C)
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra1);
            extra2 = new FanExtraVectorConfig();
            extra2.StartLimit = 94; //  This is L2                                                      //  Q2
            extra2.Slope = Convert.ToSingle(Math.Round(curveSlope, 2));                             //  This is M2
            extra2.RangeSelection = 0;                                                              //  Max range 10, 50, 100 (tick/°C)
            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra2);
            extra3 = new FanExtraVectorConfig();
            extra3.StartLimit = 96;                     //  This is L3                      //  Q3
            extra3.RangeSelection = 0;                                                          //  Max range 10, 50, 100 (tick/°C)
            extra3.FullLimit = 100;                                                             // This is S3
            extra3.Slope = Convert.ToSingle(Math.Round(curveSlope, 2));                             //  This is M3

            pNewSmartFanControlConfig.ExtraVectorConfigs.Add(extra3);
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Slopes are duty units per degree over the 20-degree span, e.g. 85 / 20 = 4.25 for
        /// Performance. Extreme and unlisted levels get 3.5 and Silent gets 2.
        /// </summary>
        private void RetrieveSlope(SmartFanLevels fanLevel, out float pNewSlope)
        {
            switch (fanLevel)
            {
                case SmartFanLevels.Performance: pNewSlope = 85 / (float)20; break;
                case SmartFanLevels.Silent: pNewSlope = 2; break;
                case SmartFanLevels.Extreme: pNewSlope = 70 / (float)20; break;
                default: pNewSlope = 70 / (float)20; break;
            }
        }

        #endregion
    }
}
