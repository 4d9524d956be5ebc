/*
 * Copies temperature readings into two shapes: a smart-fan input with an index and an integer
 * value, and a monitored-data record with a title, device id, value, unit and time. The list
 * overload clears the destination, then converts each reading, using its list position as the
 * index and one shared timestamp.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.HardwareMonitor.Hardware
{
	public static class TemperatureSensorDataConverter
	{
		public static void To(TemperatureSensorData sourceData, int sourceIndexOfH2RAM, ref SmartFanTemperatureInputData destinationData)
		{
			// A null destination leaves nothing to fill, so the call returns without changes.
			if (destinationData == null)
			{
				return;
			}

			destinationData.Index = sourceIndexOfH2RAM;
			destinationData.Value = Convert.ToInt32(sourceData.Value);
		}

		public static void To(List<TemperatureSensorData> sourceData, ref List<HardwareMonitoredData> destinationData)
		{
			// The time is taken once, before the loop, so every record from one call has the same
			// DetectionTime.
			DateTime sourceCreateTime = DateTime.Now;

			if (destinationData == null)
			{
				return;
			}

			// The destination is cleared before the source is checked, so an empty source still
			// leaves the destination empty.
			if (destinationData.Count > 0)
			{
				destinationData.Clear();
			}

			if (sourceData.Count == 0)
			{
				return;
			}

			for (int i = 0; i < sourceData.Count; i++)
			{
				HardwareMonitoredData resultMonitorData = new HardwareMonitoredData();

				TemperatureSensorDataConverter.To(sourceCreateTime, i, sourceData[i], ref resultMonitorData);

				destinationData.Add(resultMonitorData);
			}
		}

		public static void To(DateTime sourceCreateTime, int sourceIndex, TemperatureSensorData sourceData, ref HardwareMonitoredData destinationData)
		{
			if (destinationData == null)
			{
				return;
			}

			destinationData.Title = sourceData.Title;
            destinationData.Type = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature;
			// Each sensor gets its own device id counting up from the GPU_Temperature base, so index 2 gives
			// base plus 2.
			destinationData.DeviceUUID = (ushort)(Convert.ToInt32(HardwareMonitorDeviceUuid4BeginDefinitions.GPU_Temperature) + sourceIndex);
			destinationData.Value = sourceData.Value;
            destinationData.Unit = "℃";
			destinationData.DetectionTime = sourceCreateTime;

			destinationData.DisplayItem = true;
		}
	}
}
