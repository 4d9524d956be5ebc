/*
 * Supplies fixed voltage warning ranges for the sensors declared in
 * IntelKabylakeXUniqueVoltageTypes through the ISensorWarningRange interface. The constructor
 * counts the names that enum declares and reports zero sensors of every other kind. A list request
 * walks every enum value through one switch and keeps the entries that have a case, while a single
 * request casts a numeric device id to the enum and runs the same switch once. The switch handles
 * nine members, among them DDRVppChannelAB, and CPU_VCore starts its value range at 200; each call
 * builds new entries, and only the five counts are kept.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.BasinFalls
{
    /// <summary>
    /// Voltage is the only sensor type with data here; any other type gives an empty list or a null
    /// entry.
    /// </summary>
    class IntelKabylakeXUniqueSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// The counts are set once here, and nothing else in this class changes them.
        /// </summary>
        public IntelKabylakeXUniqueSensorWarningRange()
        {
            int enumCount = 0;

            // GetNames counts declared names, so VoltageCount can exceed the number of list
            // entries if a declared name has no case in the switch below.
            enumCount = Enum.GetNames(typeof(IntelKabylakeXUniqueVoltageTypes)).Length;
            VoltageCount = enumCount;

            // These zeros agree with Get, which fills nothing for frequency, temperature, fan or
            // power requests.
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
            // None leaves the caller's list exactly as it was, entries and all, because this
            // return comes before the clear.
            if (sensorType == SensorTypes.None)
                return;

            // A null list cannot be filled in place, and the method never assigns a new one, so it
            // simply returns.
            if (pWarningRangeParameters == null)
                return;
            // From here on the list is always emptied first, so a non-voltage request leaves it
            // empty rather than holding entries from an earlier call.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            // Any type other than Voltage stops here with the list already cleared.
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
            // Null is the answer for every path that does not reach a matching case, including
            // unknown ids and non-voltage types.
            pWarningRangeParameter = null;

            // None and every non-voltage type leave the null set above.
            if (sensorType == SensorTypes.None)
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // Any ushort converts without a check; a number that names no member matches no
                // case and the result stays null.
                IntelKabylakeXUniqueVoltageTypes voltageType = (IntelKabylakeXUniqueVoltageTypes)deviceUUID;
                // The DeviceUUID stored in each entry is the member's own number, so passing it
                // back here with SensorTypes.Voltage finds the same case again.
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// [Method] 取得電壓警告範圍設置資料清單
        /// </summary>
        /// <param name="pWarningRangeParameters">電壓警告範圍設置資料清單</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Get has cleared the list before calling, so this clear only has an effect if the
            // helper is reached with entries still in the list.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            // Enum.GetValues sorts members by their underlying values, so the list is in ascending
            // DeviceUUID order whatever the order of the cases below.
            IntelKabylakeXUniqueVoltageTypes[] voltageTypes = (IntelKabylakeXUniqueVoltageTypes[])Enum.GetValues(
                typeof(IntelKabylakeXUniqueVoltageTypes));

            foreach (IntelKabylakeXUniqueVoltageTypes voltageType in voltageTypes)
            {
                WarningRangeParameter pWarningRangeParameter = null;
                // The single-entry lookup is shared with the UUID Get, which keeps the list and
                // per-id results equal for each member.
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
                // A null result means the member has no case, and it is left out of the list.
                if (pWarningRangeParameter != null)
                    pWarningRangeParameters.Add(pWarningRangeParameter);
            }
        }

        /// <summary>
        /// [Method] 取得電壓警告範圍設置資料清單
        /// </summary>
        /// <param name="voltageType">電壓裝置類型</param>
        /// <param name="pWarningRangeParameter">電壓警告範圍設置資料</param>
        private void RetriveVoltageRange(IntelKabylakeXUniqueVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            // Nine members have cases. In each, BaseValue ≤ LowerValue < UpperValue ≤
            // MaximumValue, and every bound is a whole number of 100-wide increments above
            // BaseValue, so stepping from BaseValue by Increment reaches both selection bounds
            // exactly.
            switch (voltageType)
            {
                case IntelKabylakeXUniqueVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        // Convert.ToUInt16 on an enum member yields its underlying number, the
                        // value the UUID Get casts back.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // With a base of 200 the value range runs 200 to 3000, 29 positions of
                        // 100.
                        pWarningRangeParameter.ValueRange.BaseValue = 200;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        // The selection 500 to 1800 is then 3 and 16 steps above the base.
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    }
                    break;
                case IntelKabylakeXUniqueVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        // Positive3 covers 2000 to 4000, 21 positions, with the selection 2900 to
                        // 3900 one step below the maximum.
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;
                case IntelKabylakeXUniqueVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        // Positive12 covers 10000 to 14000, 41 positions of 100, the widest range
                        // here.
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        // 10200 and 13800 each sit two steps inside the ends of the value range.
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;
                case IntelKabylakeXUniqueVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        // Positive5 covers 3000 to 6000, 31 positions.
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        // The selection 4500 to 5500 is 15 steps above the base and 5 below the
                        // maximum.
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;
                case IntelKabylakeXUniqueVoltageTypes.DRAMChannelAB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.DRAMChannelAB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        // DRAMChannelAB and CPU_VCCSA share the value range 500 to 3000, 26
                        // positions.
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        // The DRAM selection 1000 to 2000 lies 5 and 15 steps above its base.
                        pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    }
                    break;
                case IntelKabylakeXUniqueVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        // CPU_VCCSA and CPU_VCCIO share the selection 800 to 1400, though their
                        // value ranges start at 500 and 100.
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
                // DDRVppChannelAB is a case only in this class; IntelKabylakeXSensorWarningRange
                // has no such member.
                case IntelKabylakeXUniqueVoltageTypes.DDRVppChannelAB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.DDRVppChannelAB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        // Its value range is 1000 to 4000, 31 positions of 100.
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                        // The selection 2000 to 3000 is 10 steps above the base and 10 below the
                        // maximum, so it sits in the middle of the range.
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    }
                    break;
                case IntelKabylakeXUniqueVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.PCHCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 500;
                        // PCHCore has the narrowest value range here, 500 to 2000, 16 positions.
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        // The selection 800 to 1300 is 3 steps above the base and 7 below the
                        // maximum.
                        pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                    }
                    break;
                case IntelKabylakeXUniqueVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelKabylakeXUniqueVoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        // CPU_VCCIO alone starts at 100; 100 to 2000 is 20 positions.
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        // 800 and 1400 are 7 and 13 steps above that base, leaving 6 steps below
                        // the maximum.
                        pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    }
                    break;
            }
        }
    }
}
