/*
 * Produces fan-curve profiles as sets of temperature-to-duty points, with duty on a 0-255 scale
 * (percentage times 2.55). GetProfile builds an eight-entry temperature table for the fan usage
 * through RetrieveTemperatureTable. It hands that table to RetrieeCpuProfile for CPU fans or to
 * RetrieeSystemProfile for every other usage, and each pairs every temperature with a duty picked
 * by fan level. Both builders require the table length to equal MaximumSlope plus
 * VAL_HEAD_AND_TAIL_SLOPE, so the table contents and the constructor's MaximumSlope must change
 * together. GetFixedModeProfile separately builds a three-point fixed-mode set from a given duty
 * and full-speed temperature.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary
{
    public class SmartFanCoordinateSystemProfileModulatorEx : ISmartFanCoordinateSystemProfile
    {
        #region Retrieve Fan Speed (PWM / DC) Configurations:
        /// <summary>
        /// Retrieve new fan speed (PWM / DC) configurations of the indication usage and fan level.
        /// </summary>
        /// <param name="fanLevel">The indication fan level.</param>
        /// <param name="fanUsage">The indication usage type.</param>
        /// <param name="pNewSmartFanControlConfig">The new fan speed (PWM / DC) configurations of the indication usage and fan level as output.</param>
        /// <seealso cref="FanUsageTypes"/>
        /// <seealso cref="SmartFanDataPointSet"/>
        /// <seealso cref="SmartFanDataPoint"/>
        /// <seealso cref="FanConfigMode"/>
        /// <returns>All fan speed of the indication usage and fan mode successfully retrieved. Otherwise, one or more setting not applied yet.</returns>
        public virtual bool GetProfile(SmartFanLevels fanLevel, FanUsageTypes fanUsage, out EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            // Stays false on every early exit, so callers get false with a null output whenever no
            // curve could be built.
            bool bRet = false;
            List<double> listTemperatureTable = null;

            pNewSmartFanControlConfig = null;
            listTemperatureTable = new List<double>();
            // The list is created just above and is never null here, so the helper always clears
            // and refills it; a subclass override is what decides its contents.
            RetrieveTemperatureTable(fanUsage, ref listTemperatureTable);
            // With the shown helper the table always holds eight entries, so this exit only fires
            // if an override leaves the list empty.
            if (listTemperatureTable.Count == 0)
            {
                // Fail!
                return bRet;
            }

            // The usage picks both the temperature table built above and which builder reads it,
            // so the two must agree: CPU gets the 75-degree top end, the rest the 60-degree one.
            switch (fanUsage)
            {
                case FanUsageTypes.CPU:
                    bRet = RetrieeCpuProfile(fanLevel, listTemperatureTable, out pNewSmartFanControlConfig);
                    break;
                case FanUsageTypes.System:
                case FanUsageTypes.VRM:
                // Any usage other than CPU, including values not named here, falls through to the
                // system curve.
                default:
                    bRet = RetrieeSystemProfile(fanLevel, listTemperatureTable, out pNewSmartFanControlConfig);
                    break;
            }

            return bRet;
        }
        #endregion

        #region Retrieve Fixed Fan Speed (PWM / DC) Configurations:
        /// <summary>
        /// Retrieve fixed fan speed (PWM / DC) configurations of the indication usage.
        /// </summary>
        /// <param name="pNewSmartFanControlConfig">The fixed fan speed (PWM / DC) configurations of the indication usage.</param>
        /// <seealso cref="FanUsageTypes"/>
        /// <seealso cref="SmartFanDataPointSet"/>
        /// <seealso cref="SmartFanDataPoint"/>
        /// <seealso cref="FanConfigMode"/>
        /// <returns>All fan speed of the indication usage and fan mode successfully retrieved. Otherwise, one or more setting not applied yet.</returns>
        public virtual bool GetFixedModeProfile(out EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            // Uses 70 as both the raw duty (about 27% of 255, not 70%) and the full-speed
            // temperature, giving points (0,70), (20,70), (70,255).
            return GetFixedModeProfile(70, 70, out pNewSmartFanControlConfig);
        }

        /// <summary>
        /// Retrieve fixed fan speed (PWM / DC) configurations of the indication usage and new duty cycle.
        /// </summary>
        /// <param name="newDutyCycle">The new indication duty cycle.</param>
        /// <param name="fullSpeedTemperature">The temperature when the fan speed was changed to 100 percentage PWM as the indication of new duty cycle.</param>
        /// <param name="pNewSmartFanControlConfig">The fixed fan speed (PWM / DC) configurations of the indication usage as output.</param>
        /// <seealso cref="FanUsageTypes"/>
        /// <seealso cref="SmartFanDataPointSet"/>
        /// <seealso cref="SmartFanDataPoint"/>
        /// <seealso cref="FanConfigMode"/>
        /// <returns>All fan speed of the indication usage and fan mode successfully retrieved. Otherwise, one or more setting not applied yet.</returns>
        public virtual bool GetFixedModeProfile(int newDutyCycle, int fullSpeedTemperature, out EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            // Despite the name, this holds a raw 0-255 duty that is written straight into the data
            // points, not a percentage.
            int nPwmPercentage = 0;

            pNewSmartFanControlConfig = null;

            // Clamps the raw value into 0-255: for example -5 becomes 0, 300 becomes 255, and 128
            // passes through unchanged.
            nPwmPercentage = newDutyCycle;
            if (newDutyCycle < 0)
            {
                nPwmPercentage = 0;
            }

            if (newDutyCycle > 255)
            {
                nPwmPercentage = 255;
            }

            // The set is always built and true returned; no input here can fail once clamping is
            // done.
            pNewSmartFanControlConfig = new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet();
            // Unlike the curve builders, this uses RpmFixedMode with DeltaTemperature 1 instead of
            // SmartFanMode.
            pNewSmartFanControlConfig.Mode = EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.RpmFixedMode;
            pNewSmartFanControlConfig.DeltaTemperature = 1;
            // The first two points hold the clamped duty flat at 0 and 20 degrees before the step
            // to full speed.
            pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(0, nPwmPercentage));
            pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(20, nPwmPercentage));
            // The final point jumps to 255 at fullSpeedTemperature; the value is not checked
            // against the earlier 20-degree point.
            pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(fullSpeedTemperature, 255));
            return true;
        }
        #endregion

        #region Protected:
        /// <summary>
        /// Converts a percentage to the 0-255 duty scale, e.g. 25 gives 63.75 and 100 gives 255,
        /// the same conversion behind the literal duties in the curves below.
        /// </summary>
        protected virtual double InnerToPwmValue(double targetPwmPercetage)
        {
            double dRet = 0.0;

            // Zero returns 0.0 directly, which the multiplication would also give, so the result
            // is the same either way.
            if (targetPwmPercetage == 0.0)
            {
                return dRet;
            }

            dRet = targetPwmPercetage * 2.55;
            return dRet;
        }

        /// <summary>
        /// Builds the CPU curve; the table must hold exactly MaximumSlope plus
        /// VAL_HEAD_AND_TAIL_SLOPE entries (8 by default) because the Silent and Standard branches
        /// index positions 0 through 7 directly.
        /// </summary>
        protected virtual bool RetrieeCpuProfile(SmartFanLevels fanLevel, List<double> temperatureTable, out EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            bool bRet = false;
            int nTemperartureTableSize = 0;

            pNewSmartFanControlConfig = null;
            // Unknow is rejected with false and a null output rather than mapped to any curve.
            if (fanLevel == SmartFanLevels.Unknow)
            {
                // Manual mode must be control by user manully.
                return bRet;
            }

            if (temperatureTable == null || temperatureTable.Count == 0)
            {
                return bRet;
            }

            // With MaximumSlope 6 and VAL_HEAD_AND_TAIL_SLOPE 2 this is 8, matching the eight
            // indexed points below; a subclass that changes MaximumSlope without changing the
            // table makes every call return false.
            nTemperartureTableSize = this.MaximumSlope + VAL_HEAD_AND_TAIL_SLOPE;
            if (temperatureTable.Count != nTemperartureTableSize)
            {
                return bRet;
            }

            switch (fanLevel)
            {
                // Extreme pins all eight points at 255; the helper sets DeltaTemperature to 1, and
                // this branch then overrides it to 3 for CPU fans.
                case SmartFanLevels.Extreme:
                    RetrieveProfile4ExtremeMode(temperatureTable, out pNewSmartFanControlConfig);
                    if (pNewSmartFanControlConfig != null)
                    {
                        pNewSmartFanControlConfig.DeltaTemperature = 3;
                    }
                    break;
                // The Silent CPU curve rises slowly from 25% and reaches 100% only at the last
                // table entry.
                case SmartFanLevels.Silent:
                    pNewSmartFanControlConfig = new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet();
                    pNewSmartFanControlConfig.Mode = EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.SmartFanMode;
                    pNewSmartFanControlConfig.DeltaTemperature = 3;
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[0], 63.75));       // 0       #0  25%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[1], 63.75));       // 20      #1  25%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[2], 86.7));        // 30      #2  34%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[3], 107.1));       // 40      #3  42%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[4], 127.5));       // 50      #4  50%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[5], 170.85));      // 60      #5  67%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[6], 211.65));      // 70      #6  83%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[7], 255));         // 75      #7 100%
                    break;
                // Standard, Performance and any unlisted level share one steeper curve, with the
                // same 25% start and 100% end as Silent.
                case SmartFanLevels.Standard:
                case SmartFanLevels.Performance:
                default:
                    pNewSmartFanControlConfig = new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet();
                    pNewSmartFanControlConfig.Mode = EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.SmartFanMode;
                    pNewSmartFanControlConfig.DeltaTemperature = 3;
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[0], 63.75));       // 0       #0  25%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[1], 63.75));       // 20      #1  25%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[2], 107.1));       // 30      #2  42%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[3], 147.9));       // 40      #3  58%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[4], 191.25));      // 50      #4  75%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[5], 211.65));      // 60      #5  83%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[6], 232.05));      // 70      #6  91%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[7], 255));         // 75      #7 100%
                    break;
            }

            // Success means a set exists and holds at least one point; with a valid eight-entry
            // table every branch yields eight points.
            if (pNewSmartFanControlConfig != null)
            {
                bRet = (pNewSmartFanControlConfig.DataPoints.Count > 0);
            }

            return bRet;
        }

        /// <summary>
        /// Same checks and structure as the CPU builder but for system-type fans: DeltaTemperature
        /// is 1 in every branch, and the duties suit the 0-60 degree table.
        /// </summary>
        protected virtual bool RetrieeSystemProfile(SmartFanLevels fanLevel, List<double> temperatureTable, out EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            bool bRet = false;
            int nTemperartureTableSize = 0;

            pNewSmartFanControlConfig = null;
            // As with CPU, Unknow yields false and a null output, so the caller gets no curve to
            // apply.
            if (fanLevel == SmartFanLevels.Unknow)
            {
                // Manual mode must be control by user manully.
                return bRet;
            }

            if (temperatureTable == null || temperatureTable.Count == 0)
            {
                return bRet;
            }

            // The same size rule as the CPU builder, so both depend on RetrieveTemperatureTable
            // producing exactly 8 entries.
            nTemperartureTableSize = this.MaximumSlope + VAL_HEAD_AND_TAIL_SLOPE;
            if (temperatureTable.Count != nTemperartureTableSize)
            {
                return bRet;
            }

            switch (fanLevel)
            {
                // Extreme keeps the helper's DeltaTemperature of 1; the assignment below only
                // restates it.
                case SmartFanLevels.Extreme:
                    RetrieveProfile4ExtremeMode(temperatureTable, out pNewSmartFanControlConfig);
                    if (pNewSmartFanControlConfig != null)
                    {
                        pNewSmartFanControlConfig.DeltaTemperature = 1;
                    }
                    break;
                // The Silent system curve starts at 61.2 (24%) and stays under 50% up to the
                // 50-degree entry, then climbs to 255 at 60.
                case SmartFanLevels.Silent:
                    pNewSmartFanControlConfig = new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet();
                    pNewSmartFanControlConfig.Mode = EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.SmartFanMode;
                    pNewSmartFanControlConfig.DeltaTemperature = 1;
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[0], 61.2));       // 0       #0  24%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[1], 61.2));       // 20      #1  24%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[2], 86.7));        // 30      #2  34%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[3], 107.1));       // 40      #3  42%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[4], 114.75));      // 45      #4  45%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[5], 124.95));      // 50      #5  49%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[6], 188.7));       // 55      #6  74%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[7], 255));         // 60      #7 100%
                    break;
                // Standard, Performance and unlisted levels use the steeper system curve, about
                // 90% duty by the 55-degree entry.
                case SmartFanLevels.Standard:
                case SmartFanLevels.Performance:
                default:
                    pNewSmartFanControlConfig = new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet();
                    pNewSmartFanControlConfig.Mode = EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.SmartFanMode;
                    pNewSmartFanControlConfig.DeltaTemperature = 1;
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[0], 61.2));       // 0       #0  24%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[1], 61.2));       // 20      #1  24%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[2], 109.65));      // 30      #2  43%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[3], 158.1));       // 40      #3  62%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[4], 181.05));      // 45      #4  71%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[5], 206.55));      // 50      #5  81%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[6], 229.5));       // 55      #6  90%
                    pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[7], 255));         // 60      #7 100%
                    break;
            }

            // Returns true only when a populated set was built.
            if (pNewSmartFanControlConfig != null)
            {
                bRet = (pNewSmartFanControlConfig.DataPoints.Count > 0);
            }

            return bRet;
        }

        /// <summary>
        /// Builds a flat full-speed curve with one point per table entry, so its length follows the
        /// table (8 by default) rather than a fixed count.
        /// </summary>
        protected virtual void RetrieveProfile4ExtremeMode(List<double> temperatureTable, out EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            double dFanDutyCycle = 255;     // 100% speed
            int i = 0;
            int nTemperartureTableSize = 0;

            pNewSmartFanControlConfig = null;
            // An empty table leaves the output null, which both callers test before setting
            // DeltaTemperature.
            if (temperatureTable.Count == 0)
            {
                return;
            }

            pNewSmartFanControlConfig = new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPointSet();
            pNewSmartFanControlConfig.Mode = EnvironmentControl.Common.CoolingDevice.Fan.FanConfigMode.SmartFanMode;
            // Set to 1 here as a default; the CPU builder replaces it with 3 afterwards.
            pNewSmartFanControlConfig.DeltaTemperature = 1;

            nTemperartureTableSize = temperatureTable.Count;
            // Every temperature gets the same 255 duty, so the fan runs at full speed whatever the
            // reading.
            for (i = 0; i < nTemperartureTableSize; i++)
            {
                pNewSmartFanControlConfig.DataPoints.Add(new EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem.SmartFanDataPoint(temperatureTable[i], dFanDutyCycle));
            }
        }

        /// <summary>
        /// Fills the caller's list in place with eight ascending temperatures: four shared low
        /// entries, then four that depend on usage.
        /// </summary>
        protected virtual void RetrieveTemperatureTable(FanUsageTypes fanUsage, ref List<double> pTemperatureTable)
        {
            // A null list is left alone; GetProfile never passes one, but an override's caller
            // might.
            if (pTemperatureTable == null)
            {
                return;
            }

            // Clearing first keeps a reused list from growing past eight entries, which would fail
            // the size checks in both builders.
            if (pTemperatureTable.Count > 0)
            {
                pTemperatureTable.Clear();
            }

            // The first four entries (0, 20, 30, 40) are common to every usage.
            pTemperatureTable.Add(0);
            pTemperatureTable.Add(20);
            pTemperatureTable.Add(30);
            pTemperatureTable.Add(40);
            // CPU tables continue 50, 60, 70, 75, so the CPU curves reach full duty at 75 degrees.
            if (fanUsage == FanUsageTypes.CPU)
            {
                pTemperatureTable.Add(50);
                pTemperatureTable.Add(60);
                pTemperatureTable.Add(70);
                pTemperatureTable.Add(75);
            }
            else    // System, VRM, ...etc.:
            {
                // Every other usage continues 45, 50, 55, 60, giving finer steps and full duty at
                // 60 degrees.
                pTemperatureTable.Add(45);
                pTemperatureTable.Add(50);
                pTemperatureTable.Add(55);
                pTemperatureTable.Add(60);
            }
        }
        #endregion

        #region Constructors and Destructor:
        public SmartFanCoordinateSystemProfileModulatorEx()
        {
            // Six plus VAL_HEAD_AND_TAIL_SLOPE gives the eight-entry table length that both curve
            // builders require.
            this.MaximumSlope = 6;
        }
        #endregion

        #region Variables, Properties and Indexers:
        /// <summary>
        /// Added to MaximumSlope to get the required table length: the two slope entries beyond
        /// MaximumSlope.
        /// </summary>
        protected const int VAL_HEAD_AND_TAIL_SLOPE = 2;

        /// <summary>
        /// Only this class or subclasses can set it, and the size checks in both builders read it
        /// at call time.
        /// </summary>
        public int MaximumSlope { get; protected set; }
        #endregion
    }
}
