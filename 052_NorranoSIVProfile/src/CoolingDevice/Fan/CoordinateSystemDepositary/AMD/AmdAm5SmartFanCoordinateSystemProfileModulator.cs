/*
 * Builds AMD AM5 smart-fan curves by overriding two hooks of the inherited modulator.
 * RetrieveTemperatureTable fills a caller's list with eight temperatures, and the upper four
 * depend on whether the fan is a CPU fan. RetrieeCpuProfile pairs such a table with fixed Y values
 * chosen by fan level. The profile method rejects any table whose length is not MaximumSlope + 2,
 * so the two methods only fit together when that sum is eight. Extreme is delegated to the
 * inherited RetrieveProfile4ExtremeMode, while Silent and every other level get hard-coded
 * eight-point curves with DeltaTemperature 3.
 */
namespace Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary.AMD
{
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
    using System.Collections.Generic;

    public class AmdAm5SmartFanCoordinateSystemProfileModulator : SmartFanCoordinateSystemProfileModulatorEx
    {
        /// <summary>
        /// Returns true only when a set with at least one point was built; on an Unknow level, or a
        /// null, empty or wrongly sized table, the out set stays null and the result is false.
        /// </summary>
        protected override bool RetrieeCpuProfile(SmartFanLevels fanLevel, List<double> temperatureTable, out SmartFanDataPointSet pNewSmartFanControlConfig)
        {
            bool bRet = false;
            int iPointCount = 0;

            pNewSmartFanControlConfig = null;
            if (fanLevel == SmartFanLevels.Unknow)
            {
                return bRet;
            }
            if (temperatureTable is null || temperatureTable.Count == 0)
            {
                return bRet;
            }

            // For example, MaximumSlope 6 needs 8 entries, which matches the indices 0 to 7 read
            // by the hard-coded curves below.
            iPointCount = this.MaximumSlope + 2;
            if (temperatureTable.Count != iPointCount)
            {
                return bRet;
            }

            switch (fanLevel)
            {
                case SmartFanLevels.Extreme:
                    // The helper assigns the out set itself; DeltaTemperature 3 is stamped on
                    // afterward only if it returned one.
                    this.RetrieveProfile4ExtremeMode(temperatureTable: temperatureTable, pNewSmartFanControlConfig: out pNewSmartFanControlConfig);
                    if (pNewSmartFanControlConfig is object)
                    {
                        pNewSmartFanControlConfig.DeltaTemperature = 3;
                    }
                    break;
                case SmartFanLevels.Silent:
                    // Traced with the CPU table: 0 and 20 both map to 63.75, then 30 maps to 86.7,
                    // and the values rise to 255 at 70.
                    pNewSmartFanControlConfig = new SmartFanDataPointSet { Mode = FanConfigMode.SmartFanMode, DeltaTemperature = 3 };
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[0], 63.75));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[1], 63.75));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[2], 86.7));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[3], 107.1));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[4], 127.5));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[5], 170.85));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[6], 211.65));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[7], 255));
                    break;
                case SmartFanLevels.Standard:
                // Standard, Performance and any unlisted value share one curve that climbs earlier
                // than Silent, for example 130.05 instead of 86.7 at the third point.
                case SmartFanLevels.Performance:
                default:
                    pNewSmartFanControlConfig = new SmartFanDataPointSet { Mode = FanConfigMode.SmartFanMode, DeltaTemperature = 3 };
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[0], 63.75));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[1], 63.75));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[2], 130.05));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[3], 153));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[4], 165.65));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[5], 173.4));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[6], 204));
                    pNewSmartFanControlConfig.DataPoints.Add(new SmartFanDataPoint(temperatureTable[7], 255));
                    break;
            }

            // Only the Extreme path can leave the set null here; the other branches always add
            // eight points and so return true.
            if (pNewSmartFanControlConfig is object)
            {
                bRet = pNewSmartFanControlConfig.DataPoints.Count > 0;
            }
            return bRet;
        }

        /// <summary>
        /// Refills the caller's list in place after clearing old entries; a null list is left
        /// untouched.
        /// </summary>
        protected override void RetrieveTemperatureTable(FanUsageTypes fanUsage, ref List<double> pTemperatureTable)
        {
            if (pTemperatureTable is null)
            {
                return;
            }
            if (pTemperatureTable.Count > 0)
            {
                pTemperatureTable.Clear();
            }

            pTemperatureTable.Add(0);
            pTemperatureTable.Add(20);
            pTemperatureTable.Add(30);
            pTemperatureTable.Add(40);
            // CPU fans end at 70 via 50, 60, 65 and 70; every other usage, including Unknown, ends
            // at 60 via 45, 50, 55 and 60.
            if (fanUsage == FanUsageTypes.CPU)
            {
                pTemperatureTable.Add(50);
                pTemperatureTable.Add(60);
                pTemperatureTable.Add(65);
                pTemperatureTable.Add(70);
            }
            else
            {
                pTemperatureTable.Add(45);
                pTemperatureTable.Add(50);
                pTemperatureTable.Add(55);
                pTemperatureTable.Add(60);
            }
        }
    }
}
