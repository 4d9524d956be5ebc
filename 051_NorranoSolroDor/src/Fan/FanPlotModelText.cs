/*
 * Holds fixed plot title strings and builds a two-line tracker format string: a temperature with
 * the unit's sign, then a percentage.
 */
using Norrano.Globalization.Temperature;

namespace Norrano.SolroDor.Fan
{
    class FanPlotModelText
    {
        public static string STR_TITLE_FAN_CONTROL = "Fan Control";
        public static string STR_TITLE_TEMPERATURE = "Temperature";
        public static string STR_TITLE_WORKLOAD = "Workload";
        public static string ToTrackerFormatString(TemperatureUnits targetUnit)
        {
            string strResult = string.Empty;
            // Any unit other than Fahrenheit gets the Celsius sign. Both lines format arguments 2
            // and 4 with one decimal, so 45.26 shows as 45.3.
            if (targetUnit == TemperatureUnits.Fahrenheit)
            {
                strResult = "{2:0.0}℉\n{4:0.0}%";
            }
            else
            {
                strResult = "{2:0.0}℃\n{4:0.0}%";
            }

            return strResult;
        }
    }
}
