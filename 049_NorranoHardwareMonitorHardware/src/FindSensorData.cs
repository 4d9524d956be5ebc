/*
 * Returns the position in a list of the largest entry, by the type's own ordering, among entries
 * whose Value is above zero, or -1 when the list is empty or no Value is positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.HardwareMonitor.Hardware
{
	public static class FindSensorData
	{
		public static int IndexOfMax(List<TemperatureSensorData> sourceData)
		{
			int result = -1;

			TemperatureSensorData maxTemperatureSensorData = null;

			if (sourceData.Count == 0)
			{
				return result;
			}

			// LINQ Max over an empty sequence of a reference type yields null, so a list with no
			// positive Value ends at -1 here.
			maxTemperatureSensorData = sourceData.Where(f => f.Value > 0).Max();

			if (maxTemperatureSensorData == null)
			{
				return result;
			}

			result = sourceData.IndexOf(maxTemperatureSensorData);

			return result;
		}
	}
}
