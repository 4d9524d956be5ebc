/*
 * Supplies voltage warning ranges for one motherboard family, with the number of voltage inputs
 * taken from a motherboard group number. The constructor fixes VoltageCount. The two Get overloads
 * then build either the full list or a single entry, both through the RetriveVoltageRange
 * overloads, whose switch holds the fixed ranges. When VoltageCount is 10, CPU_VDD18 is dropped
 * from the list and a single lookup for it returns the DDRVPP_CH_CD range instead. Other sensor
 * types yield nothing, and the other counts stay at 0.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2
{
    internal class AmdAM4Ax599SensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Group number 0 takes the unrecognized branch, so an instance built this way reports
        /// every voltage type.
        /// </summary>
        public AmdAM4Ax599SensorWarningRange()
            : this(0)
        {
        }

        public AmdAM4Ax599SensorWarningRange(ulong motherboardGroupNumber)
        {
            int allAmdAM4Ax599VoltageTypesSize = 0;

            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription motherboardGroupIdentificationBasicDescription = null;

            // Only VoltageCount is derived; the frequency, temperature, fan and power counts stay
            // 0 for this board.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
            this.VoltageCount = 0;

            // The number of names in the enum bounds VoltageCount, and a description count of 0 or
            // above that bound falls back to it.
            allAmdAM4Ax599VoltageTypesSize = System.Enum.GetNames(typeof(AmdAM4Ax599VoltageTypes)).Length;
            if (motherboardGroupNumber > 65535)//非同機種多機版
            {
                Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardGroupIdentificationBasicDescription);
                // The description is dereferenced immediately, so ToDescription must hand back a
                // non-null one for any number taken down this branch.
                if ((motherboardGroupIdentificationBasicDescription.VoltageInputCount == 0) ||
                    (motherboardGroupIdentificationBasicDescription.VoltageInputCount > allAmdAM4Ax599VoltageTypesSize))
                {
                    this.VoltageCount = allAmdAM4Ax599VoltageTypesSize;
                }
                else
                {
                    this.VoltageCount = motherboardGroupIdentificationBasicDescription.VoltageInputCount;
                }
            }
            else//不認得的group_number 就把所有告警都都出來
            {
                this.VoltageCount = allAmdAM4Ax599VoltageTypesSize;
            }
        }

        #region ISensorWarningRange
        public int VoltageCount
        {
            get;
            protected set;
        }
        
        public int FrequencyCount
        {
            get;
            protected set;
        }

        public int TemperatureCount
        {
            get;
            protected set;
        }

        public int FanCount
        {
            get;
            protected set;
        }

        public int PowerConsumptionCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Frequency and a null list return without touching the list, and every other non-voltage
        /// type clears it and returns it empty. For Voltage only a count of exactly 10 changes the
        /// result: any other count, even one below the full size, gives every type the switch
        /// handles.
        /// </summary>
        public void Get(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes sensorType,
            ref System.Collections.Generic.List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Frequency)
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

            if (sensorType == Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(VoltageCount, ref pWarningRangeParameters);
                return;
            }           
        }

        /// <summary>
        /// The UUID is cast straight to the enum, so it must be a value the switch handles; other
        /// values yield a null parameter, as do all non-voltage types.
        /// </summary>
        public void Get(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes sensorType,
            ushort deviceUUID,
            out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            if (sensorType == Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Frequency)
            {
                return;
            }

            if (sensorType == Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Voltage)
            {
                AmdAM4Ax599VoltageTypes voltageType = (AmdAM4Ax599VoltageTypes)deviceUUID;
                // Matches the list build, which leaves CPU_VDD18 out at this count: a query for
                // that UUID gets the DDRVPP_CH_CD range, whose DeviceUUID is DDRVPP_CH_CD and not
                // the one asked for.
                if (this.VoltageCount == 10 && voltageType == AmdAM4Ax599VoltageTypes.CPU_VDD18)
                {
                    voltageType = AmdAM4Ax599VoltageTypes.DDRVPP_CH_CD;
                }
                                
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }
        #endregion

        /// <summary>
        /// Builds one entry per value from Enum.GetValues through the per-type overload; values the
        /// switch does not handle come back null and are skipped, so the list length follows the
        /// switch and not VoltageCount.
        /// </summary>
        private void RetriveVoltageRange(int voltageInputCount, ref System.Collections.Generic.List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            AmdAM4Ax599VoltageTypes[] amdAM4Ax599Voltages = (AmdAM4Ax599VoltageTypes[])System.Enum.GetValues(typeof(AmdAM4Ax599VoltageTypes));
            foreach (AmdAM4Ax599VoltageTypes compareVoltageType in amdAM4Ax599Voltages)
            {
                WarningRangeParameter newWarningRangeParameter = null;
                if (voltageInputCount == 10 && compareVoltageType == AmdAM4Ax599VoltageTypes.CPU_VDD18)
                {
                    continue;//少一個電壓告警
                }

                this.RetriveVoltageRange(compareVoltageType, out newWarningRangeParameter);
                if (newWarningRangeParameter == null)
                {
                    continue;
                }
                pWarningRangeParameters.Add(newWarningRangeParameter);
            }
        }

        /// <summary>
        /// Each case builds a new parameter whose DeviceUUID is the type's own enum value, so the
        /// cast in Get round-trips. In every case the SelectionRange bounds lie inside ValueRange
        /// from BaseValue to MaximumValue, all share Precision 1000 and Increment 100, and
        /// SelectingRangeType is Both.
        /// </summary>
        private void RetriveVoltageRange(AmdAM4Ax599VoltageTypes voltageType,
            out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                case AmdAM4Ax599VoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 throws OverflowException if an enum value falls outside the
                    // ushort range.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    break;
                case AmdAM4Ax599VoltageTypes.Positive3:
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
                case AmdAM4Ax599VoltageTypes.Positive12:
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
                case AmdAM4Ax599VoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAM4Ax599VoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                case AmdAM4Ax599VoltageTypes.DRAM_CH_CD:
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
                case AmdAM4Ax599VoltageTypes.CPU_VCore_SOC:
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
                // Carries the same ranges as DRAM_CH_CD.
                case AmdAM4Ax599VoltageTypes.DRAM_CH_AB:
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
                case AmdAM4Ax599VoltageTypes.DDRVPP_CH_AB:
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
                case AmdAM4Ax599VoltageTypes.Chipset_Core:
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
                // This is the type skipped by the list build and remapped by the single lookup
                // when VoltageCount is 10.
                case AmdAM4Ax599VoltageTypes.CPU_VDD18:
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
                // Same ranges as DDRVPP_CH_AB; this entry is also what a CPU_VDD18 lookup returns
                // when VoltageCount is 10.
                case AmdAM4Ax599VoltageTypes.DDRVPP_CH_CD:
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
                // Unhandled types leave the output null, which the list build skips and the single
                // Get passes back as null.
                default:
                    break;
            }
        }
    }
}
