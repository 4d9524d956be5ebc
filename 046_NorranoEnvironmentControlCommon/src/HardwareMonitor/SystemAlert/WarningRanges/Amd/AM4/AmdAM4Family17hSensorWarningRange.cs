/*
 * Answers ISensorWarningRange queries with hard-coded voltage warning ranges keyed by
 * AmdAM4Family17hVoltageTypes. Construction decides VoltageCount alone: it uses the enum's name
 * count unless a parsed motherboard group reports a smaller nonzero input count. All other counts
 * stay zero. A voltage request passes either one device UUID or the whole enum through a single
 * switch, which creates a new WarningRangeParameter per matching member. The retrieval methods
 * touch no instance state, so no call order is required.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    using Mainboard.GroupNumber;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Warning ranges for AMD AM4 family 17h processors.
    /// </summary>
    internal class AmdAM4Family17hSensorWarningRange : ISensorWarningRange
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public AmdAM4Family17hSensorWarningRange() 
            : this(0) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AmdAM4Family17hSensorWarningRange(ulong motherboardGroupNumber)
        {
            // count becomes the enum's declared-name count, the ceiling for VoltageCount;
            // description stays null unless the group number is large enough to parse.
            var count = 0;
            MotherboardGroupIdentificationBasicDescription description = null;

            // Only voltage is ever reported here, so the four other sensor counts are pinned at
            // zero.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;

            this.VoltageCount = 0;
            // Because declared names are counted, a new enum member raises this ceiling whether or
            // not the switch below handles it.
            count = Enum.GetNames(typeof(AmdAM4Family17hVoltageTypes)).Length;
            // Values up to 0xFFFF, including the 0 from the parameterless constructor, are not
            // parsed, and the full enum count is used instead.
            if (motherboardGroupNumber > 0xFFFF)
            {
                // Only VoltageInputCount is taken from the parsed description.
                MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out description);
                // Zero, or anything above the enum count, falls back to the enum count. Example:
                // with 11 declared names, a report of 8 keeps 8, while 0 or 15 becomes 11.
                if (description.VoltageInputCount == 0 || description.VoltageInputCount > count)
                {
                    this.VoltageCount = count;
                }
                else
                {
                    this.VoltageCount = description.VoltageInputCount;
                }
            }
            else
            {
                // To fix the problem which is can't get the motherboard group number.
                this.VoltageCount = count;
            }
        }
        #endregion


        #region Interface ISensorWarningRange implementation.
        
        /// <summary>
        /// Gets the voltage count.
        /// </summary>
        public int VoltageCount { get; protected set; }

        /// <summary>
        /// Gets the frequency count.
        /// </summary>
        public int FrequencyCount { get; protected set; }

        /// <summary>
        /// Gets the temperature count.
        /// </summary>
        public int TemperatureCount { get; protected set; }

        /// <summary>
        /// Gets the fan count.
        /// </summary>
        public int FanCount { get; protected set; }

        /// <summary>
        /// Gets the power consumption count.
        /// </summary>
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Gets the warning range of each voltage sensor.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None leaves the caller's list exactly as it was passed in.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // The list is never created here, so a null list gets no results and stays null.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Only process voltage for now.
            if (pWarningRangeParameters.Count > 0)
            {
                // From here on, the list is emptied for any type except None; types other than
                // Voltage therefore come back with an empty list.
                pWarningRangeParameters.Clear();
            }
            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Gets the warning range of a specified sensor.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null is the default result for None, non-voltage types and unmatched UUIDs alike.
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // The ushort is cast straight to the enum with no check that it is a declared
                // member; an unknown value reaches no case and yields null. The DeviceUUID written
                // by each case comes from its own member, so it maps back to the same case here.
                AmdAM4Family17hVoltageTypes uuid = (AmdAM4Family17hVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(uuid, out pWarningRangeParameter);
            }
        }
        #endregion


        #region Retrivers

        /// <summary>
        ///  Get voltage warning ranges.
        /// </summary>
        /// <param name="pWarningRangeParameters">[out] Output voltage warning ranges.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Emptied again so the result holds only the ranges built in this pass.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }
            // Enum.GetValues yields members in ascending underlying-value order, which sets the
            // list order. Null results for members without a case are dropped, so the entry count
            // depends on the switch, not on VoltageCount.
            foreach (AmdAM4Family17hVoltageTypes voltageType in Enum.GetValues(typeof(AmdAM4Family17hVoltageTypes)))
            {
                this.RetriveVoltageRange(voltageType, out WarningRangeParameter tempWarningRangeParameter);
                if (tempWarningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(tempWarningRangeParameter);
                }
            }
        }

        /// <summary>
        ///  Get the warning range of a voltage sensor.
        /// </summary>
        /// <param name="pWarningRangeParameter">[out] Output voltage warning range.</param>
        private void RetriveVoltageRange(AmdAM4Family17hVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Stays null for any enum value that has no case below.
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                // Every case shares Precision 1000, Increment 100 and SelectingRangeType Both. In
                // each case the SelectionRange window lies inside the ValueRange span from
                // BaseValue to MaximumValue. For CPU_VCore the span 0..5000 has 51 steps of 100,
                // with the window 650..1500.
                case AmdAM4Family17hVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // Convert.ToUInt16 reads the member's underlying value and would throw
                        // OverflowException if it lay outside 0..65535.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                // Positive3: the window 2900..3900 is 900 above the 2000 base but just 100 under
                // the 4000 maximum.
                case AmdAM4Family17hVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;
                // Positive12: 10000..14000 holds 41 positions of 100, and the window 10200..13800
                // is inset by 200 at both ends.
                case AmdAM4Family17hVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;
                // Positive5: the window 4500..5500 is symmetric around 5000 within 4000..6000.
                case AmdAM4Family17hVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 4000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;
                // CPU_VCore_SOC carries the same numbers as CPU_VCore, set independently in its
                // own case.
                case AmdAM4Family17hVoltageTypes.CPU_VCore_SOC:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.CPU_VCore_SOC);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                // CPU_VDDP narrows the span to 0..3000 (31 positions) while keeping the 650..1500
                // window.
                case AmdAM4Family17hVoltageTypes.CPU_VDDP:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.CPU_VDDP);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                // DRAM_CH_AB: the span is 400..2000 (17 positions) and the window 500..1500.
                case AmdAM4Family17hVoltageTypes.DRAM_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.DRAM_CH_AB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                // DDRVTT_CH_AB and Chipset_Core share the span 400..5000, which is 47 positions,
                // and the window 500..1500.
                case AmdAM4Family17hVoltageTypes.DDRVTT_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.DDRVTT_CH_AB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                case AmdAM4Family17hVoltageTypes.Chipset_Core:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.Chipset_Core);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                // CPU_VDD18: the window 1000..3000 sits within the full 0..5000 span.
                case AmdAM4Family17hVoltageTypes.CPU_VDD18:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.CPU_VDD18);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    }
                    break;
                // DDRVPP_CH_AB uses the 400..5000 span with a higher window of 2000..3000.
                case AmdAM4Family17hVoltageTypes.DDRVPP_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hVoltageTypes.DDRVPP_CH_AB);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 400;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    }
                    break;
            }
        }
        #endregion
    }
}
