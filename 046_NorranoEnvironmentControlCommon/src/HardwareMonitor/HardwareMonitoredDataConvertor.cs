/*
 * Finds readings by title, optionally filtered by type, and copies readings of one type into a
 * separate list. Searches return the first match's index or −1; copies are new objects, so later
 * edits to either list's items do not reach the other.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
	#region ... Using ...

	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	#endregion ~Using ...

	public static class HardwareMonitoredDataConvertor
	{
		/// <summary>
		/// Returns −1 for a null or empty title or an empty collection; a whitespace-only title is
		/// still searched. Items with null or empty titles are skipped and the rest are compared
		/// case-insensitively, so "cpu" matches "CPU" at its first occurrence.
		/// </summary>
		public static int IndexOf(string targetTitle, HardwareMonitoredDataCollection sourceDatas)
		{
			var relustValue = -1;

			if (string.IsNullOrEmpty(targetTitle) && string.IsNullOrWhiteSpace(targetTitle)) 
			{
				return relustValue;
			}

			if (sourceDatas.Count == 0)
			{
				return relustValue;
			}

			for (var index = 0; index < sourceDatas.Count; index++)
			{
				if (!string.IsNullOrEmpty(sourceDatas[index].Title) || !string.IsNullOrWhiteSpace(sourceDatas[index].Title))
				{
					if (string.Compare(targetTitle, sourceDatas[index].Title, ignoreCase: true, culture: CultureInfo.InvariantCulture) == 0)
					{
						relustValue = index;
						break;
					}
				}
			}

			return relustValue;
		}

		/// <summary>
		/// The same search restricted to items of the given type; SensorTypes.None returns −1 at
		/// once.
		/// </summary>
		public static int IndexOf(SensorTypes targetType, string targetTitle, HardwareMonitoredDataCollection sourceDatas)
		{
			var relustValue = -1;

			if (targetType == SensorTypes.None)
			{
				return relustValue;
			}

			if (string.IsNullOrEmpty(targetTitle) && string.IsNullOrWhiteSpace(targetTitle))
			{
				return relustValue;
			}

			if (sourceDatas.Count == 0)
			{
				return relustValue;
			}

			for (var index = 0; index < sourceDatas.Count; index++)
			{
				if (targetType == sourceDatas[index].Type)
				{
					if (!string.IsNullOrEmpty(sourceDatas[index].Title) || !string.IsNullOrWhiteSpace(sourceDatas[index].Title))
					{
						if (string.Compare(targetTitle, sourceDatas[index].Title, ignoreCase: true, culture: CultureInfo.InvariantCulture) == 0)
						{
							relustValue = index;
							break;
						}
					}
				}
			}

			return relustValue;
		}

		/// <summary>
		/// Takes a list snapshot of the collection and delegates to the list overload.
		/// </summary>
		public static void CopyTo(SensorTypes targetSensorType, HardwareMonitoredDataCollection sourceDatas, ref List<HardwareMonitoredData> destinationDatas)
		{
			CopyTo(targetSensorType, sourceDatas.ToList(), ref destinationDatas);
		}

		/// <summary>
		/// The destination is emptied before the other checks, so an empty source or a None type
		/// still leaves it empty; a null destination returns with nothing done. Example: three
		/// readings, two of them Voltage, with target Voltage yield two new copies in source order.
		/// </summary>
		public static void CopyTo(SensorTypes targetSensorType, List<HardwareMonitoredData> sourceDatas, ref List<HardwareMonitoredData> destinationDatas)
		{
			if (destinationDatas == null)
			{
				return;
			}

			if (destinationDatas.Count > 0)
            {
				destinationDatas.Clear();
            }

			if (sourceDatas.Count == 0)
			{
				return;
			}

			if (targetSensorType == SensorTypes.None)
			{
				return;
			}

			foreach (var noodle in sourceDatas)
			{
				if (noodle.Type == targetSensorType)
				{
					destinationDatas.Add(
						new HardwareMonitoredData
						{
							Type = noodle.Type,
							Title = noodle.Title,
							DeviceUUID = noodle.DeviceUUID,
							Value = noodle.Value,
							Unit = noodle.Unit,
							DetectionTime = noodle.DetectionTime,
							DisplayItem = noodle.DisplayItem
						});
				}
			}
		}
	}
}
