using System;
using Norrano.Globalization.Temperature;

namespace Norrano.Utilities
{

    /// <summary>
    /// Miscellaneous number unit conversion routines.
    /// </summary>
    public static class UnitConverter
    {
        /// <summary>
        /// Return a string containing a valid Celsius temperature unit.
        /// </summary>
        public static string CelsiusUnit
        {
            // The unit is the single character ℃, not a degree sign followed by a C.
            get { return "℃"; }
        }

        /// <summary>
        /// Return a string containing a valid Fahrenheit temperature unit.
        /// </summary>
        public static string FahrenheitUnit
        {
            get { return "℉"; }
        }


        #region Define public function IsCelsiusUnit.

        /// <summary>
        /// Verify a given string or substring is a valid Celsius unit string.
        /// </summary>
        /// <param name="temperatureUnit">String to verify.</param>
        /// <returns>Returns TRUE if the given string is a valid Celsius unit.</returns>
        public static bool IsCelsiusUnit(string temperatureUnit)
        {
            // The whole string is compared, so "60℃" or a unit with surrounding spaces does not
            // match. A null argument compares as less than any string and gives false.
            return string.Compare(temperatureUnit, CelsiusUnit) == 0;
        }
        #endregion Define public function IsCelsiusUnit.


        #region Define public function IsFahrenheitUnit.
        /// <summary>
        /// Verify a given string or substring is a valid Fahrenheit unit string.
        /// </summary>
        /// <param name="temperatureUnit">
        /// String to verify.</param>
        /// <returns>Returns TRUE if the given string is a valid Fahrenheit unit.</returns>
        public static bool IsFahrenheitUnit(string temperatureUnit)
        {
            // The same whole-string rule applies as in IsCelsiusUnit.
            return string.Compare(temperatureUnit, FahrenheitUnit) == 0;
        }
        #endregion Define public function IsFahrenheitUnit.

        #region Define public function IsTemperatureUnit.
        /// <summary>
        /// Verify a given string or substring is a valid temperature unit
        /// string (either in Celsius or Fahrenheit unit).
        /// </summary>
        /// <param name="temperatureUnit">
        /// String to verify.</param>
        /// <returns>Returns TRUE if the given string is a valid temperature unit
        /// string.</returns>
        public static bool IsTemperatureUnit(string temperatureUnit)
        {
            bool bReturned = false;

            #region Exception process.
            // Null or empty returns false without calling either comparison.
            if (string.IsNullOrEmpty(temperatureUnit))
            {
                return bReturned;
            }
            #endregion Exception process.


            #region Verify given unit is Celsius unit or NOT.
            bReturned = IsCelsiusUnit(temperatureUnit);
            if (bReturned)
            {
                return bReturned;
            }
            #endregion Verify given unit is Celsius unit or NOT.


            #region Verify given unit is Fahrenheit unit or NOT.
            bReturned = IsFahrenheitUnit(temperatureUnit);
            if (bReturned)
            {
                return bReturned;
            }
            #endregion Verify given unit is Fahrenheit unit or NOT.
            return bReturned;
        }
        #endregion Define public function IsTemperatureUnit.


        #region Define public function GetTemperatureUnit.
        /// <summary>
        /// Return a TemperatureUnits enumeration given a valid temperature unit 
        /// string.
        /// </summary>
        /// <param name="temperatureUnit">String to verify.</param>
        /// <returns>A TemperatureUnits enumeration.</returns>
        public static TemperatureUnits GetTemperatureUnit(string temperatureUnit)
        {
            TemperatureUnits eReturned = TemperatureUnits.Unknown;

            #region Exception process.
            // Null, empty and anything other than exactly one of the two unit strings map to
            // Unknown.
            if (string.IsNullOrEmpty(temperatureUnit))
            {
                return eReturned;
            }
            #endregion Exception process.


            #region Verify given unit is CelsiusUnit or FahrenheitUnit or Not.
            if (IsCelsiusUnit(temperatureUnit))
            {
                eReturned = TemperatureUnits.CelsiusUnit;
                return eReturned;
            }

            if (IsFahrenheitUnit(temperatureUnit))
            {
                eReturned = TemperatureUnits.FahrenheitUnit;
                return eReturned;
            }
            #endregion Verify given unit is CelsiusUnit or FahrenheitUnit or Not.


            return eReturned;
        }
        #endregion Define public function GetTemperatureUnit.

        #region Define public function CelsiusToFahrenheit.
        /// <summary>
        /// Converts degrees Celsius to Fahrenheit.
        /// </summary>
        /// <param name="celsius">Celsius degrees.</param>
        /// <returns>Fahrenheit degrees.</returns>
        public static double CelsiusToFahrenheit(double celsius)
        {
            // 9/5 is 1.8, so 60 gives 140, 0 gives 32, and -40 gives -40.
            return ((9.0d / 5.0d) * celsius) + 32.0d;
        }

        #endregion Define public function CelsiusToFahrenheit.

        #region Define public function FahrenheitToCelsius.
        /// <summary>
        /// Converts degrees Fahrenheit to Celsius.
        /// </summary>
        /// <param name="fahrenheit">Fahrenheit degrees.</param>
        /// <returns>Celsius degrees.</returns>
        public static double FahrenheitToCelsius(double fahrenheit)
        {
            // 212 gives 100 and 32 gives 0. 5.0d / 9.0d is not exact in binary, so converting back
            // and forth may not return the starting value to the last digit.
            return (5.0d / 9.0d) * (fahrenheit - 32.0d);
        }
        #endregion Define public function FahrenheitToCelsius.
    }
}
