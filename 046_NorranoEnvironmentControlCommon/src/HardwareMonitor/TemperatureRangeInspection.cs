/*
 * Flags temperatures colder than −50 ℃ as out of range; there is no upper limit, so 150 is in
 * range and −60 is not.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
	#region ... Using ...

	using Norrano.Globalization.Temperature;

	#endregion ~Using ...

	public class TemperatureRangeInspection
	{
		public static bool IsOutOfRange(double targetCelsius)
		{
			var bRet = false;

			if (targetCelsius < 0)
			{
				bRet = (targetCelsius < -50d);
			}

			return bRet;
		}

		/// <summary>
		/// Converts to Celsius first and applies the same lower limit.
		/// </summary>
		public static bool IsFahrenheitOutOfRange(double targetFahrenheit)
        {
			var convertedCelsius = TemperatureUnitConverter.FahrenheitToCelsius(targetFahrenheit);

			return TemperatureRangeInspection.IsOutOfRange(convertedCelsius);
		}

	}
}
