/*
 * Supplies fixed voltage warning ranges for the sensors listed in
 * AmdAM4Family17hExtModel70hVoltageTypes through ISensorWarningRange. The constructor sets only
 * VoltageCount, capping a motherboard-reported input count at the number of enum names, and leaves
 * every other count at zero. Both public Get methods send voltage requests into one switch, which
 * builds a new WarningRangeParameter on each call. The single Get asks for one device UUID, and
 * the list Get walks every enum value in turn. The Get methods read no instance state, so they do
 * not depend on each other or on the counts.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    using Mainboard.GroupNumber;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Warning ranges for AMD AM4 family 17h extended model 70h processors.
    /// </summary>
    internal class AmdAM4Family17hExtModel70hSensorWarningRange : ISensorWarningRange
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public AmdAM4Family17hExtModel70hSensorWarningRange() 
            : this(0) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public AmdAM4Family17hExtModel70hSensorWarningRange(ulong motherboardGroupNumber)
        {
            // count ends up holding the number of names declared in the voltage enum and serves as
            // the upper bound for VoltageCount; description is filled only when a group number is
            // parsed.
            var count = 0;
            MotherboardGroupIdentificationBasicDescription description = null;

            // Frequency, temperature, fan and power consumption counts are fixed at zero, in line
            // with the Get methods, which build ranges for voltage sensors alone.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;

            this.VoltageCount = 0;
            // The bound counts declared names, so adding a voltage type to the enum raises it even
            // before a switch case exists for that type.
            count = Enum.GetNames(typeof(AmdAM4Family17hExtModel70hVoltageTypes)).Length;
            // Group numbers at or below 0xFFFF skip parsing and fall to the else branch, which
            // reports the full enum count. This includes the 0 passed by the parameterless
            // constructor.
            if (motherboardGroupNumber > 0xFFFF)
            {
                // The parser fills description from the group number; VoltageInputCount is the
                // only field this constructor reads from it.
                MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out description);
                // A reported count of zero, or one larger than the enum, is replaced by the enum
                // count, and a count from 1 to count is kept as reported. Example: if the enum
                // declared 10 names, a reported 7 gives 7, while 0 or 12 gives 10.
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
            // SensorTypes.None returns before the list is touched, so the caller's existing
            // entries survive.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // A null list is left as it is; the ref parameter is never reassigned here, so the
            // caller must supply the list to be filled.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Only process voltage for now.
            if (pWarningRangeParameters.Count > 0)
            {
                // Clearing happens for every type except None, so a type other than None or
                // Voltage hands back an empty list rather than the caller's old entries.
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
            // The out value starts as null, so None, non-voltage types and device UUIDs with no
            // matching switch case all yield null.
            pWarningRangeParameter = null;
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that deviceUUID names a declared member; an undeclared
                // value falls through the switch and stays null. Each built range stores its
                // DeviceUUID from the same member, so passing that DeviceUUID back here returns a
                // range with the same settings.
                AmdAM4Family17hExtModel70hVoltageTypes uuid = (AmdAM4Family17hExtModel70hVoltageTypes)deviceUUID;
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
            // Clears again so the list holds only what this pass adds, whatever state it arrives
            // in.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }
            // Enum.GetValues returns members sorted by underlying value, so the list follows that
            // order, not switch order. Members without a case give null and are skipped, so the
            // list length follows the switch cases and is not limited by VoltageCount.
            foreach (AmdAM4Family17hExtModel70hVoltageTypes voltageType in Enum.GetValues(typeof(AmdAM4Family17hExtModel70hVoltageTypes)))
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
        private void RetriveVoltageRange(AmdAM4Family17hExtModel70hVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null is the result for any member the switch does not list.
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                // Every case uses Precision 1000, Increment 100 and SelectingRangeType Both.
                // ValueRange spans BaseValue to MaximumValue, and the SelectionRange window lies
                // inside that span in each case. Here 0..5000 in steps of 100 gives 51 positions,
                // and the window is 650..1500.
                case AmdAM4Family17hExtModel70hVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // Convert.ToUInt16 takes the member's underlying value; it throws
                        // OverflowException for a value outside 0..65535.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.CPU_VCore);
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
                // Positive3: the window 2900..3900 sits 900 above BaseValue 2000 but only 100
                // below MaximumValue 4000, so it is not centred in the span.
                case AmdAM4Family17hExtModel70hVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.Positive3);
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
                // Positive12: the span 10000..14000 is 40 increments of 100, and the window
                // 10200..13800 leaves 200 at each end.
                case AmdAM4Family17hExtModel70hVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.Positive12);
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
                // Positive5: the window 4500..5500 is centred in 4000..6000, 500 from each end.
                case AmdAM4Family17hExtModel70hVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.Positive5);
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
                // CPU_VCore_SOC repeats the CPU_VCore numbers, but each case sets its own values,
                // so changing one leaves the other unchanged.
                case AmdAM4Family17hExtModel70hVoltageTypes.CPU_VCore_SOC:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.CPU_VCore_SOC);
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
                // CPU_VDDP keeps the 650..1500 window, but its span stops at 3000, which gives 31
                // positions from 0 in steps of 100.
                case AmdAM4Family17hExtModel70hVoltageTypes.CPU_VDDP:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.CPU_VDDP);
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
                // DRAM_CH_AB: the span 400..2000 is 17 positions of 100, with the window
                // 500..1500.
                case AmdAM4Family17hExtModel70hVoltageTypes.DRAM_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.DRAM_CH_AB);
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
                // DDRVTT_CH_AB and Chipset_Core below use the same numbers: a span of 400..5000
                // (47 positions) and a window of 500..1500.
                case AmdAM4Family17hExtModel70hVoltageTypes.DDRVTT_CH_AB:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.DDRVTT_CH_AB);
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
                case AmdAM4Family17hExtModel70hVoltageTypes.Chipset_Core:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.Chipset_Core);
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
                // CPU_VDD18 uses the wide 0..5000 span with the window 1000..3000.
                case AmdAM4Family17hExtModel70hVoltageTypes.CPU_VDD18:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.CPU_VDD18);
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
                // Chipset_CLDO keeps the 400..5000 span but raises the window to 2000..3000.
                case AmdAM4Family17hExtModel70hVoltageTypes.Chipset_CLDO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(
                            AmdAM4Family17hExtModel70hVoltageTypes.Chipset_CLDO);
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
