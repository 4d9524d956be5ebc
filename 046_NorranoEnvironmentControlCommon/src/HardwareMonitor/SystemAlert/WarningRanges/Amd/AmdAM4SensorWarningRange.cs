/*
 * Supplies fixed voltage warning ranges for the AM4 sensor set. Each handled AmdAM4VoltageTypes
 * member maps to a newly built WarningRangeParameter that holds a wide value range and a narrower
 * selector range. Callers either ask for one sensor by its numeric id or for the whole voltage
 * list. Both paths end in the same per-type switch, so a case added there shows up in both. The
 * class keeps no state beyond the counts set once in the constructor, and each call builds fresh
 * objects.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd
{

	internal class AmdAM4SensorWarningRange : ISensorWarningRange
	{

		/// <summary>
		/// Only voltage has a table here, so the other counts stay zero. VoltageCount counts every
		/// enum name, whether or not the switch below has a case for it, so it can exceed the
		/// number of entries Get puts in the list.
		/// </summary>
		public AmdAM4SensorWarningRange()
		{
			// Devide count by type
			int voltageTotal = 0;
			voltageTotal = Enum.GetNames(typeof(AmdAM4VoltageTypes)).Length;

			VoltageCount = voltageTotal;

			FrequencyCount = 0;
			TemperatureCount = 0;
			FanCount = 0;
			PowerConsumptionCount = 0;
		}

		public int VoltageCount { get; protected set; }
		public int FrequencyCount { get; protected set; }
		public int TemperatureCount { get; protected set; }
		public int FanCount { get; protected set; }
		public int PowerConsumptionCount { get; protected set; }

		/// <summary>
		/// Fills the caller's list with the voltage ranges. A None type or a null list returns at
		/// once and leaves the list untouched. Any other non-voltage type clears the list and
		/// leaves it empty.
		/// </summary>
		public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
		{
			if (sensorType == SensorTypes.None)
				return;

			if (pWarningRangeParameters == null)
				return;

			if (pWarningRangeParameters.Count > 0)
				pWarningRangeParameters.Clear();


			switch (sensorType)
			{
				case SensorTypes.Voltage:
					RetriveVoltageRange(ref pWarningRangeParameters);
					break;
			}
		}

		/// <summary>
		/// Looks up one range by id. The out value starts as null and stays null for None, for
		/// non-voltage types and for ids that no case below handles.
		/// </summary>
		public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
		{
			pWarningRangeParameter = null;

			if (sensorType == SensorTypes.None)
				return;

			switch (sensorType)
			{
				case SensorTypes.Voltage:
					// The ushort is cast straight to the enum with no check, so an id that names
					// no member falls through the switch and yields null.
					AmdAM4VoltageTypes voltageType = (AmdAM4VoltageTypes)deviceUUID;
					RetriveVoltageRange(voltageType, out pWarningRangeParameter);
					break;
			}
		}

		#region - private function -

		/// <summary>
		/// Walks Enum.GetValues, which returns the members sorted by their underlying values, and
		/// keeps only non-null results. A member without a case is dropped rather than added as a
		/// null entry.
		/// </summary>
		private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
		{
			// The public Get has already cleared the list; clearing here as well keeps this helper
			// correct when it is called on its own.
			if (pWarningRangeParameters.Count > 0)
				pWarningRangeParameters.Clear();

			WarningRangeParameter warningRangeParameter;
			foreach (AmdAM4VoltageTypes item in Enum.GetValues(typeof(AmdAM4VoltageTypes)))
			{
				RetriveVoltageRange(item, out warningRangeParameter);

				if (warningRangeParameter != null)
					pWarningRangeParameters.Add(warningRangeParameter);
			}
		}

		/// <summary>
		/// Every case builds a new object, so a caller can change what it gets without affecting
		/// later calls. Values are integers read against Precision 1000, as the inline comments
		/// read them, so 650 is 0.650 V. In every case here the selector bounds lie inside the
		/// value bounds.
		/// </summary>
		private void RetriveVoltageRange(AmdAM4VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
		{
			pWarningRangeParameter = null;

			switch (voltageType)
			{

				#region - 2-26 AMD AM4 Sensor -

				case AmdAM4VoltageTypes.CpuVCore:
					pWarningRangeParameter = new WarningRangeParameter();
					// Convert.ToUInt16 takes the member's underlying value and throws
					// OverflowException if that value is outside 0 to 65535.
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.CpuVCore);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					// At Precision 1000 the value range runs from 0.650 V to 3.000 V, and the
					// selector below runs from 0.650 V to 1.500 V.
					pWarningRangeParameter.ValueRange.BaseValue = 650;
					pWarningRangeParameter.ValueRange.MaximumValue = 3000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 650;
					pWarningRangeParameter.SelectionRange.UpperValue = 1500;
					break;

				case AmdAM4VoltageTypes.Positive3:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.Positive3);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					pWarningRangeParameter.ValueRange.BaseValue = 2000;      // Voltage adjusting range (2.000 to 4.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 4000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 2900;    // Voltage adjusting range (2.900 to 3.900 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 3900;
					break;

				case AmdAM4VoltageTypes.Positive12:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.Positive12);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					pWarningRangeParameter.ValueRange.BaseValue = 10000;      // Voltage adjusting range ( 10.000 to 14.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 14000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 10200;    // Voltage adjusting range (10.200 to 13.800 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 13800;
					break;

				case AmdAM4VoltageTypes.Positive5:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.Positive5);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					// The selector range equals the value range, 4.500 to 5.500 V, so the selector
					// covers the full span.
					pWarningRangeParameter.ValueRange.BaseValue = 4500;      // Voltage adjusting range (4.500 to 5.500 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 5500;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 4500;    // Voltage adjusting range (4.500 to 5.500 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 5500;
					break;

				case AmdAM4VoltageTypes.DRAM:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.DRAM);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					pWarningRangeParameter.ValueRange.BaseValue = 1000;      // Voltage adjusting range (1.0 to 2.0000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 1200;    // Voltage adjusting range (1.200 to 1.600 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1600;

					break;


				case AmdAM4VoltageTypes.CpuVAXG:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4VoltageTypes.CpuVAXG);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					// From 0.400 V, steps of 0.100 V reach 2.000 V in 16 steps, since (2000 - 400)
					// / 100 = 16.
					pWarningRangeParameter.ValueRange.BaseValue = 400;      // Voltage adjusting range (0.400 to 2.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 500;     // Voltage adjusting range (0.500 to 1.500 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1500;
					break;
					#endregion
			}
		}
		#endregion
	}
}
