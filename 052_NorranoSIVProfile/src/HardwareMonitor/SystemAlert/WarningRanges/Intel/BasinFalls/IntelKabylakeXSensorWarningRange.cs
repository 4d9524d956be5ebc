/*
 * Supplies fixed voltage warning ranges for the sensors declared in IntelKabylakeXVoltageTypes
 * through the ISensorWarningRange interface. The constructor records how many names that enum
 * declares and reports zero sensors of every other kind. A caller either asks for a whole list by
 * sensor type, which walks every enum value and keeps the entries that have a case, or asks for
 * one entry by its numeric device id. Both paths end in the same switch of constants, and each
 * call builds new entries, so the class holds no state beyond the five counts.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    /// Only voltage sensors have ranges here, and the switch handles eight members; every other
    /// sensor type gets an empty list or a null entry from the two Get overloads.
    /// </summary>
    class IntelKabylakeXSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Nothing else in this class assigns the counts, so they keep the values set here.
        /// </summary>
        public IntelKabylakeXSensorWarningRange()
        {
            int enumCount = 0;

            // VoltageCount counts declared names, not switch cases; if the enum declares a name
            // with no case below, the list from Get holds fewer entries than VoltageCount.
            enumCount = Enum.GetNames(typeof(IntelKabylakeXVoltageTypes)).Length;
            VoltageCount = enumCount;

            // Zero agrees with Get, which produces nothing for frequency, temperature, fan or
            // power sensor types.
            FrequencyCount = 0;
            TemperatureCount = 0;
            FanCount = 0;
            PowerConsumptionCount = 0;
        }

        /// <summary>
        /// [Get/Protected-Set] 電壓感測器數量
        /// </summary>
        public int VoltageCount { get; protected set; }

        /// <summary>
        /// [Get/Protected-Set] 頻率感測器數量
        /// </summary>
        public int FrequencyCount { get; protected set; }

        /// <summary>
        /// [Get/Protected-Set] 溫度感測器數量
        /// </summary>
        public int TemperatureCount { get; protected set; }

        /// <summary>
        /// [Get/Protected-Set] 風扇感測器數量
        /// </summary>
        public int FanCount { get; protected set; }

        /// <summary>
        /// [Get/Protected-Set] 耗電感測器數量
        /// </summary>
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// [Method] 取得指定類型的的警告範圍設置資料
        /// </summary>
        /// <param name="sensorType">硬體感應器類型</param>
        /// <param name="pWarningRangeParameters">警告範圍設置資料清單</param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A None request returns before the list is touched, so whatever the caller's list
            // already held stays in place.
            if (sensorType == SensorTypes.None)
                return;

            // A null list is ignored rather than replaced, because the list is only filled in
            // place and never reassigned.
            if (pWarningRangeParameters == null)
                return;
            // Clearing here means any sensor type other than None ends with no stale entries from
            // an earlier call.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            // Only voltage requests fill the list; a Fan request, for example, returns with the
            // list cleared and empty.
            if (sensorType == SensorTypes.Voltage)
                RetriveVoltageRange(ref pWarningRangeParameters);
        }

        /// <summary>
        /// [Method] 取得指定類型及裝置 UUID 的警告範圍設置資料
        /// </summary>
        /// <param name="sensorType">硬體感應器類型</param>
        /// <param name="deviceUUID">硬體裝置 UUID</param>
        /// <param name="pWarningRangeParameter">警告範圍設置資料</param>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Starting at null makes every early return, every non-voltage type and every id
            // without a case hand the caller null.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that the number names a declared member; an undeclared
                // id reaches the switch, matches no case and comes back null.
                IntelKabylakeXVoltageTypes voltageType = (IntelKabylakeXVoltageTypes)deviceUUID;
                // Ids round-trip: a DeviceUUID read from a list entry, passed back here with
                // SensorTypes.Voltage, selects the same case and yields the same values.
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// [Method] 取得電壓警告範圍設置資料清單
        /// </summary>
        /// <param name="pWarningRangeParameters">電壓警告範圍設置資料清單</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // The public Get has already cleared the list, so this clear only matters when the
            // helper is reached with a list that still holds entries.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            // Enum.GetValues returns the members sorted by their underlying values, so entries
            // come out in ascending DeviceUUID order, not in the order of the switch cases.
            IntelKabylakeXVoltageTypes[] voltageTypes = (IntelKabylakeXVoltageTypes[])Enum.GetValues(
                typeof(IntelKabylakeXVoltageTypes));

            foreach (IntelKabylakeXVoltageTypes voltageType in voltageTypes)
            {
                WarningRangeParameter pWarningRangeParameter = null;
                // This is the same single-entry lookup the UUID Get uses, so both overloads give
                // equal values for a given member.
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
                // Members without a case come back null and are skipped, leaving one entry per
                // handled member.
                if (pWarningRangeParameter != null)
                    pWarningRangeParameters.Add(pWarningRangeParameter);
            }
        }

        /// <summary>
        /// [Method] 取得電壓警告範圍設置資料清單
        /// </summary>
        /// <param name="voltageType">電壓裝置類型</param>
        /// <param name="pWarningRangeParameter">電壓警告範圍設置資料</param>
        private void RetriveVoltageRange(IntelKabylakeXVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            // Every case fills the same fields and differs only in its numbers. In each case
            // BaseValue ≤ LowerValue < UpperValue ≤ MaximumValue holds, and every bound lies a
            // whole number of 100-wide increments above BaseValue, so stepping from BaseValue by
            // Increment reaches both selection bounds exactly.
            switch (voltageType)
            {
                case IntelKabylakeXVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        // Convert.ToUInt16 takes the member's underlying number, the same number
                        // the UUID Get casts back to this enum.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        // From BaseValue 0 to MaximumValue 3000 in steps of 100 gives 31
                        // positions.
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        // The selection 500 to 1800 sits 5 and 18 steps above the base, well
                        // inside the value range.
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    }
                    break;
                case IntelKabylakeXVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        // Positive3 spans 2000 to 4000, 21 positions of 100.
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        // Its selection starts 9 steps up and stops one step short of the maximum.
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;
                case IntelKabylakeXVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        // Positive12 has the highest values here: 10000 to 14000 is 41 positions.
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        // The selection 10200 to 13800 leaves two steps of room at each end of the
                        // value range.
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;
                case IntelKabylakeXVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        // The selection 4500 to 5500 is 15 steps above the base of 3000 and 5
                        // steps below the maximum of 6000.
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;
                case IntelKabylakeXVoltageTypes.DRAMChannelAB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.DRAMChannelAB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        // DRAMChannelAB and CPU_VCCSA share the value range 500 to 3000 but differ
                        // in their selections.
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        // 1000 to 2000 is 5 steps above the base and 10 below the maximum.
                        pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    }
                    break;
                case IntelKabylakeXVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        // CPU_VCCSA shares the selection 800 to 1400 with CPU_VCCIO, though its
                        // value range starts at 500 rather than 100.
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
                case IntelKabylakeXVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.PCHCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        // PCHCore has the narrowest value range of these cases, 500 to 2000, which
                        // is 16 positions.
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        // The selection 800 to 1300 is 3 steps above the base and 7 below the
                        // maximum.
                        pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                    }
                    break;
                case IntelKabylakeXVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXVoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // CPU_VCCIO is the only case whose BaseValue is 100.
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        // The selection 800 to 1400 lies 7 and 13 steps above that base, leaving 6
                        // steps below the maximum of 2000.
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
            }
        }
    }
}
