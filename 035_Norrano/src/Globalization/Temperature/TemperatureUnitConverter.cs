using System;


namespace Norrano.Globalization.Temperature
{
    //START class TemperatureUnitConverter
    /// <summary>
    /// TemperatureUnitConverter.cs - This class is to support temperature unit converter
    /// </summary>
    public static class TemperatureUnitConverter
    {
        //START : CONSTANT VARIABLES
        public static string CelsiusUnit
        {
            get
            {
                return "℃";
            }
        }

        public static string FahrenheitUnit
        {
            get
            {
                // These symbols are the single characters U+2103 and U+2109, not a degree sign
                // followed by a letter, so text like "°C" will not match them.
                return "℉";
            }
        }
        //END : CONSTANT VARIABLES

        //START : PUBLIC METHODS

        //START IsCelsiusUnit(string temperatureUnit)
        /// <summary>
        /// This method is to check whether temperatureUnit is Celsius or not
        /// </summary>
        /// <param name="temperatureUnit">string reprsentation data type which is a Temperature Unit</param>
        /// <returns>true : Celsius Unit / false : NOT Celsius Unit</returns>
        public static bool IsCelsiusUnit(string temperatureUnit)
        {
            bool                                isCelcius       = false;

            if (string.IsNullOrEmpty(temperatureUnit) || string.IsNullOrWhiteSpace(temperatureUnit))
            {
                return isCelcius;
            }

            // The comparison is culture-sensitive and case-sensitive, with no trimming, so "℃ "
            // does not count as Celsius.
            isCelcius                           = (string.Compare(temperatureUnit, TemperatureUnitConverter.CelsiusUnit) == 0) ? true : false;

            return isCelcius;
        }
        //END IsCelsiusUnit(string temperatureUnit)

        //START IsFahrenheitUnit(string temperatureUnit)
        /// <summary>
        /// This method is to check whether temperatureUnit is Fahrenheit or not
        /// </summary>
        /// <param name="temperatureUnit">string reprsentation data type which is a Temperature Unit</param>
        /// <returns>true : Fahrenheit Unit / false : NOT Fahrenheit Unit</returns>
        public static bool IsFahrenheitUnit(string temperatureUnit)
        {
            bool                                isFahrenheit    = false;

            if (string.IsNullOrEmpty(temperatureUnit) || string.IsNullOrWhiteSpace(temperatureUnit))
            {
                return isFahrenheit;
            }

            isFahrenheit                        = (string.Compare(temperatureUnit, TemperatureUnitConverter.FahrenheitUnit) == 0) ? true : false;

            return isFahrenheit;
        }
        //END IsFahrenheitUnit(string temperatureUnit)

        //START IsTemperatureUnit(string temperatureUnit)
        /// <summary>
        /// This method is to check whether temperatureUnit is [Celsius or Fahrenheit]
        /// </summary>
        /// <param name="temperatureUnit">string representation data type which is a Temperature Unit</param>
        /// <returns>true : Temperature Unit-[Celsius or Fahrenheit] / false : NOT Temperature Unit</returns>
        public static bool IsTemperatureUnit(string temperatureUnit)
        {
            bool                                isTemperature   = false;

            // Whitespace-only input passes this check but is then rejected by IsCelsiusUnit and
            // IsFahrenheitUnit.
            if (string.IsNullOrEmpty(temperatureUnit))
            {
                return isTemperature;
            }

            isTemperature                       = IsCelsiusUnit(temperatureUnit);
            if (isTemperature)
            {
                return isTemperature;
            }

            isTemperature                       = IsFahrenheitUnit(temperatureUnit);

            return isTemperature;
        }
        //END IsTemperatureUnit(string temperatureUnit)

        //START GetTemperatureUnit(string temperatureUnit)
        /// <summary>
        /// This method is to get TempreatureUnit enum from string representation
        /// </summary>
        /// <param name="temperatureUnit">string representation data type which is a Temperature Unit</param>
        /// <returns>TemperatureUnits-enum Type</returns>
        public static TemperatureUnits GetTemperatureUnit(string temperatureUnit)
        {
            TemperatureUnits                    unit            = TemperatureUnits.Unknown;

            // Unrecognized or empty text maps to Unknown, never to a default unit.
            if (string.IsNullOrEmpty(temperatureUnit))
            {
                return unit;
            }

            if (IsCelsiusUnit(temperatureUnit))
            {
                unit                            = TemperatureUnits.CelsiusUnit;
            }
            else if (IsFahrenheitUnit(temperatureUnit))
            {
                unit                            = TemperatureUnits.FahrenheitUnit;
            }

            return unit;
        }
        //END GetTemperatureUnit(string temperatureUnit)

        //START CelsiusToFahrenheit(double celsius)
        /// <summary>
        /// This method is to get converted Temperature to Fahrenheit
        /// </summary>
        /// <param name="celsius">Celsius to convert.</param>
        /// <returns>converted value in Fahrenheit</returns>
        public static double CelsiusToFahrenheit(double celsius)
        {
            double                              converted       = 0.0000;
            double                              standard        = 32.0000;
            double                              grade           = 1.8000;

            // F = 1.8 × C + 32; for example, 100 °C gives 212 °F and -40 °C gives -40 °F.
            converted                           = grade * celsius + standard;

            return converted;
        }
        //END CelsiusToFahrenheit(double celsius)

        //START FahrenheitToCelsius(double fahrenheit)
        /// <summary>
        /// This method is to get converted Temperature to Celsius
        /// </summary>
        /// <param name="fahrenheit">Fahrenheit to convert.</param>
        /// <returns>converted value in Celsius</returns>
        public static double FahrenheitToCelsius(double fahrenheit)
        {
            double converted        = 0.0000;
            double standard         = 32.000;
            double oddNumber        = 0.0000;

            oddNumber               = fahrenheit - standard;
            // The constant 5.0 / 9.0 is written in floating point, because 5 / 9 in integers would
            // give 0. For example, 212 °F gives 180 × 5/9 = 100 °C.
            converted               = (5.0 / 9.0) * oddNumber;

            return converted;
        }
        //END FahrenheitToCelsius(double fahrenheit)
        //END : PUBLIC METHODS
    }
    //END class TemperatureUnitConverter
}
