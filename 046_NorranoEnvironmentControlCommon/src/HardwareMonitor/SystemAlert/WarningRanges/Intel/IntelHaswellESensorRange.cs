/*
 * Supplies fixed voltage warning ranges for the IntelHaswellEVoltageTypes sensor set, one
 * WarningRangeParameter per handled member, each with a value range and a narrower selector range
 * inside it. Get either fills a list with every handled voltage or returns one entry looked up by
 * numeric id. Both routes go through the same private switch, so a case added or changed there is
 * seen by both. Apart from the counts fixed in the constructor the class holds no state, and each
 * call builds new objects, so callers own what they receive.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel
{

	internal class IntelHaswellESensorRange : ISensorWarningRange
	{

		/// <summary>
		/// Only voltage ranges exist here, so the frequency, temperature, fan and power counts are
		/// zero. VoltageCount is the number of enum names, and it includes any name the switch
		/// below has no case for.
		/// </summary>
		public IntelHaswellESensorRange()
		{
			// Devide count by type
			int voltageTotal = 0;
			voltageTotal = Enum.GetNames(typeof(IntelHaswellEVoltageTypes)).Length;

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
		/// A None type or a null list returns before anything is touched, so the caller's list
		/// keeps its old contents in those cases. Any other type clears the list first, and only
		/// Voltage then refills it.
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
		/// The out value is set to null first, so every path that finds no match, including
		/// non-voltage types, hands back null rather than a stale object.
		/// </summary>
		public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
		{
			pWarningRangeParameter = null;

			if (sensorType == SensorTypes.None)
				return;

			switch (sensorType)
			{
				case SensorTypes.Voltage:
					// The cast accepts any ushort. An id with no matching case leaves the result
					// null instead of failing.
					IntelHaswellEVoltageTypes voltageType = (IntelHaswellEVoltageTypes)deviceUUID;
					RetriveVoltageRange(voltageType, out pWarningRangeParameter);
					break;
			}
		}

		#region - private function -

		/// <summary>
		/// Builds the full list by running every enum value through the single-item helper, in the
		/// ascending value order Enum.GetValues gives. Null results, from members with no case, are
		/// skipped, so the list can be shorter than VoltageCount.
		/// </summary>
		private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
		{
			// Clearing again here keeps the helper safe to call without the public Get having
			// cleared the list first.
			if (pWarningRangeParameters.Count > 0)
				pWarningRangeParameters.Clear();

			WarningRangeParameter warningRangeParameter;
			foreach (IntelHaswellEVoltageTypes item in Enum.GetValues(typeof(IntelHaswellEVoltageTypes)))
			{
				RetriveVoltageRange(item, out warningRangeParameter);

				if (warningRangeParameter != null)
					pWarningRangeParameters.Add(warningRangeParameter);
			}
		}

		/// <summary>
		/// Each case creates its own object, sets the id from the enum member, and fills both
		/// ranges. Numbers are read against Precision 1000, as the inline comments do, so 2400
		/// means 2.400 V. Every selector range here lies inside its value range.
		/// </summary>
		private void RetriveVoltageRange(IntelHaswellEVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
		{
			pWarningRangeParameter = null;

			switch (voltageType)
			{

				#region - 2-26 Intel Haswell-E I  Sensor -

				case IntelHaswellEVoltageTypes.CpuVCore:
					pWarningRangeParameter = new WarningRangeParameter();
					// Convert.ToUInt16 converts the member's underlying value and throws
					// OverflowException if it does not fit in 0 to 65535.
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVCore);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					// With Precision 1000 this is 0.650 V up to 3.000 V. The selector below starts
					// at the same 0.650 V but stops at 1.500 V.
					pWarningRangeParameter.ValueRange.BaseValue = 650;
					pWarningRangeParameter.ValueRange.MaximumValue = 3000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 650;
					pWarningRangeParameter.SelectionRange.UpperValue = 1500;

					break;

				case IntelHaswellEVoltageTypes.DDRVppChannelAB:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DDRVppChannelAB);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					pWarningRangeParameter.ValueRange.BaseValue = 2000;      // Voltage adjusting range (2.000~2.600 V)
					// From 2.000 V in 0.100 V steps, 2.600 V is reached after 6 steps.
					pWarningRangeParameter.ValueRange.MaximumValue = 2600;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 2400;     // Voltage adjusting range (2.400~2.500 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 2500;
					break;

				case IntelHaswellEVoltageTypes.Positive12:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.Positive12);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					pWarningRangeParameter.ValueRange.BaseValue = 10000;      // Voltage adjusting range (10.000 to 14.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 14000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 10200;    // Voltage adjusting range (10.200 to 13.800 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 13800;
					break;

				case IntelHaswellEVoltageTypes.Positive5:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.Positive5);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					pWarningRangeParameter.ValueRange.BaseValue = 4500;      // Voltage adjusting range (4.500 to 5.500 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 5500;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					// The selector equals the value range here, so the whole 4.500 to 5.500 V span
					// is selectable.
					pWarningRangeParameter.SelectionRange.LowerValue = 4500;     // Voltage adjusting range (4.500 to 5.500 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 5500;
					break;

				case IntelHaswellEVoltageTypes.PCHCore:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.PCHCore);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					pWarningRangeParameter.ValueRange.BaseValue = 500;      // Voltage adjusting range (0.500 to 2.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					// The selector spans only 10 units, 1.050 to 1.060 V, inside a value range
					// from 0.500 V to 2.000 V.
					pWarningRangeParameter.SelectionRange.LowerValue = 1050;     // Voltage adjusting range (1.050 to 1.060 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1060;
					break;

				case IntelHaswellEVoltageTypes.CpuVCCIO:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVCCIO);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;       // step is 0.1000V
					pWarningRangeParameter.ValueRange.BaseValue = 1000;      // Voltage adjusting range (1.000 to 2.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 1050;     // Voltage adjusting range (1.050~1.250 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1250;
					break;

				case IntelHaswellEVoltageTypes.DDRVppChannelCD:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DDRVppChannelCD);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;     // Voltage adjusting range (2.000V to 2.600V)
					// Increment is 10 here, which at Precision 1000 is a 0.010 V step. The same
					// 2.000 to 2.600 V span therefore has 60 steps, against 6 for channel AB with
					// Increment 100.
					pWarningRangeParameter.ValueRange.Increment = 10;
					pWarningRangeParameter.ValueRange.BaseValue = 2000;      // Voltage adjusting range (2.000V to 2.600V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2600;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					// The selector bounds match those of channel AB, and each case is written out
					// on its own, so a change to one channel is not carried over to the other.
					pWarningRangeParameter.SelectionRange.LowerValue = 2400;    // DDR-Vpp slope(2.400~2.500 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 2500;
					break;

				case IntelHaswellEVoltageTypes.CpuVRIN:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVRIN);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;      // step is 0.1000V
					pWarningRangeParameter.ValueRange.BaseValue = 1600;      // Voltage adjusting range (1.600 to 2.000 V)
					pWarningRangeParameter.ValueRange.MaximumValue = 2000;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					// With Precision 1000 this selector runs from 1.770 V to 1.870 V, inside the
					// 1.600 to 2.000 V value range.
					pWarningRangeParameter.SelectionRange.LowerValue = 1770;     // VRIN_CPU slope(1.770~1.870 V)
					pWarningRangeParameter.SelectionRange.UpperValue = 1870;
					break;

				case IntelHaswellEVoltageTypes.PCHIO:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.PCHIO);
					pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
					// Value Range
					pWarningRangeParameter.ValueRange.Precision = 1000;
					pWarningRangeParameter.ValueRange.Increment = 100;
					// The value range covers a single 0.100 V step, 1.500 to 1.600 V, and the
					// selector below narrows it to 1.510 to 1.590 V.
					pWarningRangeParameter.ValueRange.BaseValue = 1500;
					pWarningRangeParameter.ValueRange.MaximumValue = 1600;
					// Range for selector
					pWarningRangeParameter.SelectionRange.Precision = 1000;
					pWarningRangeParameter.SelectionRange.LowerValue = 1510;
					pWarningRangeParameter.SelectionRange.UpperValue = 1590;
					break;

				case IntelHaswellEVoltageTypes.DRAMChannelAB:
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DRAMChannelAB);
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

				case IntelHaswellEVoltageTypes.DRAMChannelCD:
					// Channel CD repeats the numbers of channel AB exactly, 1.000 to 2.000 V with
					// a 1.200 to 1.600 V selector, as a separate entry with its own id.
					pWarningRangeParameter = new WarningRangeParameter();
					pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DRAMChannelCD);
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
					#endregion
			}
		}
		#endregion
	}
}
