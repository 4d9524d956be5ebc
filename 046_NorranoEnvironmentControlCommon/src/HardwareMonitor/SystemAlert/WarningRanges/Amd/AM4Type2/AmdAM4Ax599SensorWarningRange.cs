/*
 * Supplies fixed warning-range settings for the voltage sensors listed in AmdAM4Ax599VoltageTypes.
 * The reported voltage count can be narrowed by a motherboard group number. The constructor
 * settles VoltageCount once, and both Get overloads then read it. When the count is exactly 10,
 * CPU_VDD18 is hidden from the list and single lookups for it are redirected to DDRVPP_CH_CD. The
 * list form runs every enum value through the per-member switch and keeps the non-null results,
 * while the single form first casts a device id to the enum.
 */
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2
{
    internal class AmdAM4Ax599SensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Group number 0 is not above 65535, so this form always sets VoltageCount to the full
        /// number of enum names.
        /// </summary>
        public AmdAM4Ax599SensorWarningRange()
            : this(0)
        {
        }

        /// <summary>
        /// Sets VoltageCount from the enum size, narrowed by the board description when the group
        /// number is above 65535. Every other count stays zero because only voltage ranges are
        /// built.
        /// </summary>
        public AmdAM4Ax599SensorWarningRange(ulong motherboardGroupNumber)
        {
            int voltageCount = 0;
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription motherboardBasicDescription = null;

            FrequencyCount = 0;
            TemperatureCount = 0;
            FanCount = 0;
            PowerConsumptionCount = 0;
            VoltageCount = 0;

            voltageCount = System.Enum.GetNames(typeof(AmdAM4Ax599VoltageTypes)).Length;
            // Group numbers up to 65535 skip the description and take the full enum count.
            if (motherboardGroupNumber > 65535ul)
            {
                Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardBasicDescription);
                // A description count of zero, or one larger than the enum, falls back to the enum
                // count. Example: with 11 enum names, a count of 10 gives VoltageCount 10, while a
                // count of 0 or 12 gives 11.
                if (motherboardBasicDescription.VoltageInputCount == 0 || motherboardBasicDescription.VoltageInputCount > voltageCount)
                {
                    VoltageCount = voltageCount;
                }
                else
                {
                    VoltageCount = motherboardBasicDescription.VoltageInputCount;
                }
            }
            else
            {
                VoltageCount = voltageCount;
            }
        }

        public int VoltageCount { get; protected set; }

        public int FrequencyCount { get; protected set; }

        public int TemperatureCount { get; protected set; }

        public int FanCount { get; protected set; }

        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// A None type or a null list returns without touching the list, and any other non-voltage
        /// type returns the list cleared and empty.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == SensorTypes.None)
            {
                return;
            }
            if (pWarningRangeParameters == null)
            {
                return;
            }
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // VoltageCount is passed on only for the test against 10; it does not cap how many
                // entries are collected.
                RetriveVoltageRange(VoltageCount, ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Looks up one range from a device id holding an AmdAM4Ax599VoltageTypes value. The out
        /// value starts as null and stays null for None, for non-voltage types and for ids with no
        /// switch case.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
            {
                return;
            }
            if (sensorType == SensorTypes.Voltage)
            {
                AmdAM4Ax599VoltageTypes voltageType = (AmdAM4Ax599VoltageTypes)deviceUUID;
                // With VoltageCount 10, a request for CPU_VDD18 is answered with the DDRVPP_CH_CD
                // entry, so the returned DeviceUUID is the value of DDRVPP_CH_CD rather than the
                // id that was asked for.
                if (VoltageCount == 10 && voltageType == AmdAM4Ax599VoltageTypes.CPU_VDD18)
                {
                    voltageType = AmdAM4Ax599VoltageTypes.DDRVPP_CH_CD;
                }
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Collects an entry for each enum value in ascending value order, skipping CPU_VDD18 only
        /// when the count is exactly 10. Any other count, such as 9 or 11, filters nothing, so the
        /// list length depends on the switch cases and not on voltageInputCount.
        /// </summary>
        private void RetriveVoltageRange(int voltageInputCount, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }
            foreach (AmdAM4Ax599VoltageTypes voltageType in System.Enum.GetValues(typeof(AmdAM4Ax599VoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter = null;

                // A member is kept unless the count is 10 and the member is CPU_VDD18. This
                // matches the redirect in the single Get, so neither path returns a CPU_VDD18
                // entry when the count is 10.
                if (voltageInputCount != 10 || voltageType != AmdAM4Ax599VoltageTypes.CPU_VDD18)
                {
                    RetriveVoltageRange(voltageType, out warningRangeParameter);
                    // Members without a switch case give null and are left out.
                    if (warningRangeParameter != null)
                    {
                        pWarningRangeParameters.Add(warningRangeParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new parameter on each call from constants and stamps DeviceUUID with the
        /// member's own value. Every case uses Precision 1000, Increment 100 and selection type
        /// Both, with the selection bounds inside the value range.
        /// </summary>
        private void RetriveVoltageRange(AmdAM4Ax599VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                case AmdAM4Ax599VoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        // The selection spans 500 to 1800 within a value range of 0 to 3000.
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;

                        break;
                    }
                case AmdAM4Ax599VoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;

                        break;
                    }
                case AmdAM4Ax599VoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;

                        break;
                    }
                case AmdAM4Ax599VoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The value range here is 3000 to 6000. It is wider than the selection of
                        // 4500 to 5500 by 1500 on the low side and 500 on the high side.
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;

                        break;
                    }
                // DRAM_CH_CD and DRAM_CH_AB carry identical bounds, a value range of 400 to 2000
                // with a selection of 500 to 1500, and differ only in DeviceUUID.
                case AmdAM4Ax599VoltageTypes.DRAM_CH_CD:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.DRAM_CH_CD);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                        break;
                    }
                case AmdAM4Ax599VoltageTypes.CPU_VCore_SOC:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.CPU_VCore_SOC);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                        break;
                    }
                case AmdAM4Ax599VoltageTypes.DRAM_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.DRAM_CH_AB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                        break;
                    }
                // The two DDRVPP cases share the same bounds, a value range of 400 to 5000 with a
                // selection of 2000 to 3000. For that reason, redirecting CPU_VDD18 to
                // DDRVPP_CH_CD changes only the DeviceUUID a caller receives.
                case AmdAM4Ax599VoltageTypes.DDRVPP_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.DDRVPP_CH_AB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;

                        break;
                    }
                // Chipset_Core pairs the wide value range of 400 to 5000 with a narrow selection
                // of 500 to 1500.
                case AmdAM4Ax599VoltageTypes.Chipset_Core:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.Chipset_Core);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                        break;
                    }
                // This case is reached only when VoltageCount is not 10, since both Get paths
                // steer around CPU_VDD18 at that count.
                case AmdAM4Ax599VoltageTypes.CPU_VDD18:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.CPU_VDD18);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;

                        break;
                    }
                // This case also answers CPU_VDD18 lookups when VoltageCount is 10.
                case AmdAM4Ax599VoltageTypes.DDRVPP_CH_CD:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.DDRVPP_CH_CD);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;

                        break;
                    }
            }
        }
    }
}
