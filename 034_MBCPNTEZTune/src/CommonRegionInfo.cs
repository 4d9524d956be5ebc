/*
 * Chooses the temperature unit from the current culture's region on every read: Celsius for metric
 * regions, Fahrenheit otherwise.
 */
using System.Globalization;
using Norrano.Globalization.Temperature;

namespace MB.CPNT.EZTune
{
    class CommonRegionInfo
    {
        public static TemperatureUnits CurrentTemperatureUnit
        {
            get
            {
                TemperatureUnits result = TemperatureUnits.Celsius;
                // RegionInfo needs a specific culture name, so a neutral culture such as en throws
                // here.
                RegionInfo currentRegion = new RegionInfo(CultureInfo.CurrentCulture.Name);

                if (currentRegion.IsMetric)
                {
                    result = TemperatureUnits.Celsius;
                }
                else
                {
                    result = TemperatureUnits.Fahrenheit;
                }

                return result;
            }
        }
    }
}
