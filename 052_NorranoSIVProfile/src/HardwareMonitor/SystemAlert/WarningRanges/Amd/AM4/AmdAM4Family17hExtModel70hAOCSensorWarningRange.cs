/*
 * Supplies voltage warning thresholds for one board family through ISensorWarningRange, and no
 * ranges for any other sensor kind. The constructor sets VoltageCount once, either from the number
 * of names in the voltage enum or from a smaller count decoded from the motherboard group number.
 * Callers can ask Get for the whole list, which walks the voltage enum and keeps each value the
 * per-type switch recognises. They can also ask Get for one device, which casts the device number
 * to that enum and runs the same switch. Each call builds new WarningRangeParameter objects, so
 * instances keep no state beyond the five counts.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4
{
    /// <summary>
    /// Holds only the five counts; the ranges themselves are rebuilt from literals on every call.
    /// </summary>
    internal class
        AmdAM4Family17hExtModel70hAOCSensorWarningRange :
        ISensorWarningRange
    {
        /// <summary>
        /// Passes group number 0, which is not above 65535, so VoltageCount becomes the full count
        /// of enum names.
        /// </summary>
        public AmdAM4Family17hExtModel70hAOCSensorWarningRange() : this(default(ulong))
        { }

        /// <summary>
        /// VoltageCount starts from the enum's name count, and only a group number above 65535 is
        /// decoded. Its VoltageInputCount is used when it lies between 1 and that name count;
        /// otherwise the name count is kept. For example, with N names, an input count of 0 or N+1
        /// gives N, while an input count of 3 (with N at least 3) gives 3.
        /// </summary>
        public AmdAM4Family17hExtModel70hAOCSensorWarningRange(ulong motherboardGroupNumber)
        {
            int voltageCount = 0;
            MotherboardGroupIdentificationBasicDescription groupDescription = null;
            // The non-voltage counts stay zero, matching Get, which only answers
            // SensorTypes.Voltage.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
            this.VoltageCount = 0;

            // The name count is the ceiling for VoltageCount, whatever the decoded description
            // reports.
            voltageCount = Enum.GetNames(typeof(AmdAM4Family17hExtModel70hAOCVoltageTypes)).Length;
            if (motherboardGroupNumber > 65535)
            {
                // The description decoded from the group number supplies the board's own voltage
                // input count.
                MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out groupDescription);
                // A zero count is taken as not reported and a count above the enum size as out of
                // range. Both fall back to the full name count.
                if (groupDescription.VoltageInputCount == 0 ||
                    groupDescription.VoltageInputCount > voltageCount)
                {
                    this.VoltageCount = voltageCount;
                    return;
                }
                this.VoltageCount = groupDescription.VoltageInputCount;
            }
            else
                this.VoltageCount = voltageCount;
        }

        /// <summary>
        /// Set once by the constructor. It does not limit which ranges Get returns, since the list
        /// path walks every enum value.
        /// </summary>
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Fills the caller's list with all voltage ranges. A None sensor type or a null list
        /// returns with the list untouched. Any other type clears the list first, so a non-voltage
        /// type leaves it empty rather than holding stale entries.
        /// </summary>
        public void
            Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType
                ==
                SensorTypes.None)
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
            if (sensorType
                ==
                SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Returns the range for one device number, or null. The out value is cleared first, so
        /// None and every non-voltage type yield null.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            if (sensorType
                ==
                SensorTypes.None)
            {
                return;
            }

            if (sensorType
                ==
                SensorTypes.Voltage)
            {
                // The cast does no range check, so an unlisted number reaches the switch's default
                // and yields null. Because it keeps the numeric value, a DeviceUUID read from a
                // list entry maps back to the same range here.
                AmdAM4Family17hExtModel70hAOCVoltageTypes voltageType = (AmdAM4Family17hExtModel70hAOCVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Builds the list in Enum.GetValues order, which sorts by the enum's underlying numeric
        /// value, not by declaration order. Enum values with no case come back null and are
        /// skipped.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            WarningRangeParameter warningRangeParameter = null;
            AmdAM4Family17hExtModel70hAOCVoltageTypes[] voltageTypes =
                null;

            // Repeats the clear done in Get, so the list holds only entries built in this pass.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }
            voltageTypes =
                (AmdAM4Family17hExtModel70hAOCVoltageTypes[])
                Enum.GetValues(typeof(AmdAM4Family17hExtModel70hAOCVoltageTypes));
            foreach (var voltageType in voltageTypes)
            {
                RetriveVoltageRange(voltageType, out warningRangeParameter);
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }

        /// <summary>
        /// Maps one voltage type to a new WarningRangeParameter. Every case uses SelectingRangeType
        /// Both, Precision 1000 for both ranges and Increment 100. Cases differ only in the value
        /// range and in the selection window, which in each case lies inside the value range;
        /// values with no case leave the result null.
        /// </summary>
        private void RetriveVoltageRange(
            AmdAM4Family17hExtModel70hAOCVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 takes the enum's numeric value and throws OverflowException
                    // outside 0..65535. The single-device Get casts the same number back.
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The window 2900..3900 sits 900 above the base of 2000 and 100 below the
                    // maximum of 4000.
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The window 10200..13800 leaves 200 on each side of the 10000..14000 value
                    // range.
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 4000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The window 4500..5500 is centred in the 4000..6000 value range, 500 from
                    // each end.
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.CPU_VCore_SOC:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // CPU_VCore_SOC repeats the CPU_VCore settings exactly.
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.CPU_VCore_SOC);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.CPU_VDDP:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // CPU_VDDP has the same 650..1500 window as CPU_VCore, but its value range
                    // stops at 3000.
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.CPU_VDDP);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.DRAM_CH_AB:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.DRAM_CH_AB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // The value range starts at 400 rather than 0, leaving 100 below the 500..1500
                    // window.
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.Chipset_Core:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.Chipset_Core);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.CPU_VDD18:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // CPU_VDD18 keeps the 0..5000 value range but moves the window up to
                    // 1000..3000.
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.CPU_VDD18);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                case
                    AmdAM4Family17hExtModel70hAOCVoltageTypes.Chipset_CLDO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Chipset_CLDO combines the 400..5000 value range of Chipset_Core with the
                    // 1000..3000 window of CPU_VDD18.
                    pWarningRangeParameter.DeviceUUID =
                        System.Convert.ToUInt16(AmdAM4Family17hExtModel70hAOCVoltageTypes.Chipset_CLDO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                // Any other value leaves the out parameter null. The list builder drops it, and
                // the single-device Get returns it as is.
                default:
                    break;
            }
        }
    }
}
