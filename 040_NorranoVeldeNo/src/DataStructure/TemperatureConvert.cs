/*
 * Converts between Celsius and Fahrenheit, rounding each result to two decimals with midpoints
 * away from zero, and supplies both unit signs. Example: ToCelsius(100) gives 68 × 5/9 = 37.777…,
 * returned as 37.78; ToFahrenheit(37.78) gives 100.004, returned as 100.
 */
using System;

namespace Norrano.VeldeNo.DataStructure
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
			return (string.Compare(temperatureUnit, CelsiusUnit) == 0);
		}

		public static double ToFahrenheit(double celsius)
		{
			double fahrenheit = 0;
			double value = 0;

			fahrenheit = (1.8 * celsius) + 32;
			value = Math.Round(fahrenheit, 2, MidpointRounding.AwayFromZero);

			return value;
		}
		public static double ToCelsius(double fahrenheit)
		{
			double celsius = 0;
			double value = 0;

			celsius = (5.0 / 9.0) * (fahrenheit - 32);
			value = Math.Round(celsius, 2, MidpointRounding.AwayFromZero);

			return value;
		}
	}
}
