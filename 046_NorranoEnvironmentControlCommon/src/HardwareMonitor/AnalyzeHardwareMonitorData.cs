/*
 * Scans a collection of sensor readings and reports through out flags whether readings of a type
 * are absent or not above zero, either per type or for voltage and temperature together. Each
 * method returns its default flag at once when the collection is empty.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
	#region ... Using ...

	using System;
	using System.Collections.Generic;

	#endregion ~Using ...

	public static class AnalyzeHardwareMonitorData
	{
		/// <summary>
		/// A voltage reading counts as zero when it is not above 0, unless its title contains VAXG
		/// in any case. A temperature counts only when exactly 0, so −5 ℃ is not flagged. Frequency
		/// and fan readings are ignored.
		/// </summary>
		public static void IsAnyZero(ref HardwareMonitoredDataCollection sourceDatas, out bool pbVoltageHasZero, out bool pbTemperatureHasZero)
		{
			pbVoltageHasZero = false;
			pbTemperatureHasZero = false;

			List<bool> temporaryDatas = null;

			if (sourceDatas.Count == 0)
			{
				return;
			}

			temporaryDatas = new List<bool>();

			foreach (var noodle in sourceDatas)
			{
				if (noodle.Type != SensorTypes.Frequency && noodle.Type != SensorTypes.Fan && !(noodle.Value > 0))
				{
					if (noodle.Type == SensorTypes.Voltage)
					{
						if (noodle.Title.IndexOf("VAXG", StringComparison.InvariantCultureIgnoreCase) >= 0)
						{
							continue;
						}

						temporaryDatas.Add(false);
					}
					else if (noodle.Type == SensorTypes.Temperature && noodle.Value == 0)
					{
						pbTemperatureHasZero = true;
					}

					if (pbVoltageHasZero)
					{
						if (pbTemperatureHasZero)
						{
							break;
						}
					}
				}
			}

			// One or more qualifying voltage readings make the voltage flag true.
			pbVoltageHasZero = temporaryDatas.Count > 0;
		}

		/// <summary>
		/// True on the first reading of the type that is not above 0, so negative values count as
		/// zero too.
		/// </summary>
		public static void IsAnyZero(SensorTypes targetType, ref HardwareMonitoredDataCollection sourceDatas, out bool pbValueHasZero)
		{
			pbValueHasZero = false;

			if (sourceDatas.Count == 0)
			{
				return;
			}

			foreach (var noodle in sourceDatas)
			{
				if (noodle.Type == targetType)
				{
					if (!(noodle.Value > 0))
					{
						pbValueHasZero = true;

						return;
					}
				}
			}
		}

		/// <summary>
		/// Stays true for an empty collection and becomes false on the first reading of the type.
		/// </summary>
		public static void IsEmpty(SensorTypes targetType, ref HardwareMonitoredDataCollection sourceDatas, out bool pbEmptyData)
		{
			pbEmptyData = true;

			if (sourceDatas.Count == 0)
			{
				return;
			}

			foreach (var noodle in sourceDatas)
			{
				if (noodle.Type == targetType)
				{
					pbEmptyData = false;

					return;
				}
			}
		}
	}
}
