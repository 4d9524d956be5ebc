/*
 * Converts temperatures between Celsius and Fahrenheit, rounding each result to two decimals, and
 * tests whether a unit string is the Celsius symbol.
 */
using System;
using Norrano.EnvironmentControl.HardwareMonitor;

namespace Norrano.EnvironmentControl.DataStructure
{
    public static class TemperatureConvert
    {
        #region ** Properties **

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

        #endregion

        #region ** Temperature Speical Functions **

        public static bool IsCelsiusUnit( string temperatureUnit )
        {
            // Case-sensitive comparison against the Celsius symbol only; any other spelling,
            // including the Fahrenheit symbol or an empty string, gives false.
            return ( string.Compare( temperatureUnit, CelsiusUnit ) == 0 ) ? true : false;
        }

        public static double ToFahrenheit( double celsius )
        {
            double temp     = 0.0;
            double fahr     = 0.0;

            // F = (1.8 * C) + 32
            temp            = (1.8 * celsius) + 32;
            // Example: 36.6 gives 1.8 * 36.6 + 32 = 97.88; a third decimal of exactly 5 rounds
            // away from zero.
            fahr            = Math.Round( temp, 2, MidpointRounding.AwayFromZero );
            return fahr;
        }

        public static double ToCelsius( double fahrenheit )
        {
            double temp     = 0.0;
            double celsius  = 0.0;

            // C = 5/9 (F - 32)
            temp            = ( 5.0 / 9 ) * ( fahrenheit - 32 );
            // The 5.0 above keeps the division in floating point, where 5 / 9 in integers would be
            // 0; 100 gives 37.777..., stored as 37.78.
            celsius         = Math.Round( temp, 2, MidpointRounding.AwayFromZero );
            return celsius;
        }

        #endregion
    }
}
