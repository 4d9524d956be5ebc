namespace Norrano.SolroDor.Fan
{
    // Add doc 2023/08/30
    /// <summary>
    /// Stores common definitions about fan component widget's plot chart.
    /// </summary>
    internal static class FanCoordinateRules
    {
        /// <summary>
        /// The definition decides y-axis range is up to hundred or greater
        /// </summary>
        public const int VAL_YAXIS_MAXIMUM = 100;

        /// <summary>
        /// The definition decides y-axis range is down to ten or less
        /// </summary>
        public const int VAL_YAXIS_MINIMUM = 10;

        /// <summary>
        /// Temperature uint is Fahrenheit while fan platform support the thermal calibration before power is on.
        /// 32℉ is zero temperature on FtoC converter mathematical formula.
        /// </summary>
        public const int VAL_XAXIS_ZERO_FAHRENHEIT_UNIT = 32;

        /// <summary>
        /// Temperature uint is Celsius while fan platform support the thermal calibration before power is on.
        /// 0℃ is zero temperature on CtoF converter mathematical formula.
        /// </summary>
        public const int VAL_XAXIS_ZERO_CELSIUS_UNIT = 0;

        /// <summary>
        /// Temperature unit is Fahrenheit about upper limit is 212℉ after CtoF converter with 100 (upper limit) as argument.
        /// </summary>
        public const int VAL_XAXIS_UPPER_LIMIT_FAHRENHEIT_UNIT = 212;

        /// <summary>
        /// Temperature unit is Celsius about upper limit is 100℃ after FtoC converter with 212℉ as argument.
        /// </summary>
        public const int VAL_XAXIS_UPPER_LIMIT_CELSIUS_UNIT = 100;


        /// <summary>
        /// Temperature unit is Celsius about the absolute upper limit of the x-axis.
        /// </summary>
        public const int VAL_XAXIS_UPPER_ABSOLUTE_LIMIT_CELSIUS_UNIT = 102;

        /// <summary>
        /// Temperature unit is Fahrenheit about each unit is 12℉ apart in this time.
        /// </summary>
        public const int VAL_XAXIS_TEMPERATURE_GAP_FAHRENHEIT_UNIT = 12;

        /// <summary>
        /// Temperature unit is Celsius about each unit is 4℃ apart after FtoC converter with 12℉ as argument.
        /// </summary>
        public const int VAL_XAXIS_TEMPERATURE_GAP_CELSIUS_UNIT = 4;
    }
}
