/*
 * Maps a unit symbol to the sensor type it denotes.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
	#region ... Using ...

	using System.Globalization;

	#endregion ~Using ...

	public static class SensorTypeConvertor
	{
		/// <summary>
		/// Matches case-insensitively under the invariant culture against V, A, W, RPM and the
		/// single character ℃; "v" gives Voltage, while a blank unit, "°C" written as two
		/// characters or any other text gives None.
		/// </summary>
		public static SensorTypes ToType(string targetUnit)
		{
			var relatedType = SensorTypes.None;

			if (string.IsNullOrEmpty(targetUnit) || string.IsNullOrWhiteSpace(targetUnit))
			{
				return relatedType;
			}

			if (string.Compare(targetUnit, "V", true, CultureInfo.InvariantCulture) == 0)
			{
				relatedType = SensorTypes.Voltage;
			}
			else if(string.Compare(targetUnit, "A", true, CultureInfo.InvariantCulture) == 0)
			{
				relatedType = SensorTypes.Current;
			}
			else if (string.Compare(targetUnit, "W", true, CultureInfo.InvariantCulture) == 0)
			{
				relatedType = SensorTypes.Power;
			}
			else if (string.Compare(targetUnit, "RPM", true, CultureInfo.InvariantCulture) == 0)
			{
				relatedType = SensorTypes.Fan;
			}
			else if (string.Compare(targetUnit, "℃", true, CultureInfo.InvariantCulture) == 0)
			{
				relatedType = SensorTypes.Temperature;
			}

			return relatedType;
		}
	}
}
