/*
 * Supplies fixed voltage warning ranges for the IntelHaswellVoltageTypes sensor set. Each handled
 * member becomes a newly built WarningRangeParameter with a value range and a selector range that
 * lies inside it. Get either returns one entry by numeric id or fills a caller's list with all
 * handled entries. Both routes share one private switch, so the per-type numbers live in one
 * place. The only state is the set of counts fixed in the constructor, and each call creates new
 * objects.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel
{

	internal class IntelHaswellSensorRange : ISensorWarningRange
	{

		/// <summary>
		/// Only voltage has ranges here, so every other count is zero. VoltageCount counts all enum
		/// names, including any the switch below does not handle.
		/// </summary>
		public IntelHaswellSensorRange()
		{
			// Devide count by type
			int voltageTotal = 0;
			voltageTotal = Enum.GetNames(typeof(IntelHaswellVoltageTypes)).Length;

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
		/// Returns early, without touching the list, for a None type or a null list. Otherwise the
		/// list is cleared, and only Voltage refills it, so other types end with an empty list.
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
		/// The out value begins as null and is only replaced when a voltage case matches, so
		/// callers must check for null.
		/// </summary>
		public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
		{
			pWarningRangeParameter = null;

			if (sensorType == SensorTypes.None)
				return;

			switch (sensorType)
			{
				case SensorTypes.Voltage:
					// Any ushort is accepted by the cast. An id with no matching case gives a null
					// result rather than an exception.
					IntelHaswellVoltageTypes voltageType = (IntelHaswellVoltageTypes)deviceUUID;
					RetriveVoltageRange(voltageType, out pWarningRangeParameter);
					break;
			}
		}

		#region - private function -

		/// <summary>
		/// Runs each value from Enum.GetValues, in ascending value order, through the single-item
		/// helper and adds only non-null results. A member with no case is left out, so the list
		/// may be shorter than VoltageCount.
		/// </summary>
		private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
		{
			// Repeats the clear from the public Get so the helper still starts from an empty list
			// if called directly.
			if (pWarningRangeParameters.Count > 0)
				pWarningRangeParameters.Clear();

			WarningRangeParameter warningRangeParameter;
			foreach (IntelHaswellVoltageTypes item in Enum.GetValues(typeof(IntelHaswellVoltageTypes)))
			{
				RetriveVoltageRange(item, out warningRangeParameter);

				if (warningRangeParameter != null)
					pWarningRangeParameters.Add(warningRangeParameter);
			}
		}

		/// <summary>
		/// Each case builds a fresh object, sets its id from the enum member and fills both ranges.
		/// Numbers are read against Precision 1000, as the inline comments do, so 1500 is 1.500 V.
		/// </summary>
		private void RetriveVoltageRange(IntelHaswellVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
		{
			pWarningRangeParameter = null;

			switch (voltageType)
			{
				#region - 2-26 Intel Haswell Sensor -

				case IntelHaswellVoltageTypes.CpuVCore:
					pWarningRangeParameter = new WarningRangeParameter();
					// Convert.ToUInt16 uses the member's underlying value and throws
					// OverflowException if it lies outside 0 to 65535.
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVCore);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					// At Precision 1000 the value range is 0.650 V to 3.000 V, and the selector
					// below is 0.650 V to 1.500 V.
					pWarningRangeParameter.ValueRange.BaseValue = 650;
					pWarningRangeParameter.ValueRange.MaximumValue = 3000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 650;
					pWarningRangeParameter.SelectionRange.UpperValue = 1500;
					break;

				case IntelHaswellVoltageTypes.Positive3:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.Positive3);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					pWarningRangeParameter.ValueRange.BaseValue = 2000;      // Voltage adjusting range (2.000 to 4.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 4000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 2900;     // Voltage adjusting range (2.900 to 3.900 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 3900;
					break;

				case IntelHaswellVoltageTypes.Positive12:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.Positive12);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					// From 10.000 V, steps of 0.100 V reach 14.000 V after 40 steps.
					pWarningRangeParameter.ValueRange.BaseValue = 10000;      // Voltage adjusting range (10.000 to 14.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 14000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 10200;    // Voltage adjusting range (10.200 to 13.800 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 13800;
					break;

				case IntelHaswellVoltageTypes.Positive5:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.Positive5);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					pWarningRangeParameter.ValueRange.BaseValue = 4500;      // Voltage adjusting range (4.500 to 5.500 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 5500;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					// The selector equals the value range, so the full 4.500 to 5.500 V span is
					// selectable.
					pWarningRangeParameter.SelectionRange.LowerValue = 4500;    // Voltage adjusting range (4.500 to 5.500 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 5500;
					break;

				case IntelHaswellVoltageTypes.CpuVAXG:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVAXG);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					// The value range runs from 0.400 V to 2.000 V, which is 16 steps of 0.100 V.
					pWarningRangeParameter.ValueRange.BaseValue = 400;      // Voltage adjusting range (0.400 to 2.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 500;     // Voltage adjusting range (0.500 to 1.500 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1500;
					break;

				case IntelHaswellVoltageTypes.CpuVRIN:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVRIN);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					// The value range is 1.600 to 2.000 V, only four 0.100 V steps, and the
					// selector narrows it to 1.770 to 1.870 V.
					pWarningRangeParameter.ValueRange.BaseValue = 1600;      // Voltage adjusting range (1.600 to 2.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 1770;     // VRIN_CPU slope(1.770~1.870 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1870;
					break;

				case IntelHaswellVoltageTypes.DRAM:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.DRAM);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					pWarningRangeParameter.ValueRange.BaseValue = 1000;      // Voltage adjusting range (1.000 to 2.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 1200;     // Voltage adjusting range (1.200 to 1.600 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1600;
					break;

				case IntelHaswellVoltageTypes.CpuVCCIO:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellVoltageTypes.CpuVCCIO);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					// The value range is 1.000 to 2.000 V, and the selector below keeps 1.050 to
					// 1.250 V inside it.
					pWarningRangeParameter.ValueRange.BaseValue = 1000;      // Voltage adjusting range (1.000 to 2.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 1050;     // Voltage adjusting range (1.050~1.250 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1250;
					break;

					#endregion
			}
		}
		#endregion
	}
}
