/*
 * Converts between Celsius and Fahrenheit and recognises the Celsius unit string. Results are
 * rounded to two decimals, with halves rounded away from zero.
 */
using System;

namespace Norrano.VeldeNo.Common
{
    public static class TemperatureConvert
    {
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
                return "℉";
            }
        }

        public static bool IsCelsiusUnit(string temperatureUnit)
        {
            // Uses string.Compare's culture-sensitive comparison. A null unit compares unequal, so
            // it gives false.
            return (string.Compare(temperatureUnit, TemperatureConvert.CelsiusUnit) == 0) ? true : false;
        }

        public static double ToFahrenheit(double celsius)
        {
            double temp = 0;
            double convertValue = 0;
            // For example, 36.6 °C gives 65.88 + 32 = 97.88 °F.
            temp = 1.8 * celsius + 32.0;
            convertValue = Math.Round(temp, 2, MidpointRounding.AwayFromZero);
            return convertValue;
        }
        public static double ToCelsius(double fahrenheit)
        {
            double temp = 0;
            double convertValue = 0;
            // For example, 100 °F gives 37.777..., which is stored as 37.78.
            temp = (5.0 / 9.0) * (fahrenheit - 32.0);
            convertValue = Math.Round(temp, 2, MidpointRounding.AwayFromZero);

            return convertValue;
        }
    }
}
