/*
 * Provides voltage warning ranges for another board series and reports zero frequency,
 * temperature, fan and power sensors. Construction fixes VoltageCount from the voltage enum's name
 * count, optionally lowered by an input count decoded from a group number above 65535. Both Get
 * overloads feed into one switch that turns a voltage type into a freshly built
 * WarningRangeParameter. The list overload applies that switch to every enum value in numeric
 * order and keeps the non-null results. The single overload applies it to a device number cast to
 * the enum.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM5
{
    /// <summary>
    /// Instances carry only counts, so one can serve repeated Get calls without stale data.
    /// </summary>
    internal class
        AmdAm5Ax870SeriesSensorWarningRange :
        ISensorWarningRange
    {
        /// <summary>
        /// Group number 0 skips decoding, leaving VoltageCount at the enum's name count.
        /// </summary>
        public AmdAm5Ax870SeriesSensorWarningRange() : this(default(ulong))
        { }

        /// <summary>
        /// The decoded input count replaces the name count only when it is between 1 and that
        /// count. For example, if the enum has N names, a decoded count of 0 or N+5 keeps N, and a
        /// decoded count of 4 (N at least 4) sets 4.
        /// </summary>
        public AmdAm5Ax870SeriesSensorWarningRange(ulong motherboardGroupNumber)
        {
            int voltageCount = 0;
            MotherboardGroupIdentificationBasicDescription groupDescription = null;
            // Only voltage ranges exist in this class, so the other four counts are zero.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
            this.VoltageCount = 0;

            // Counting names gives the upper bound that a decoded count may not exceed.
            voltageCount = Enum.GetNames(typeof(AmdAm5Ax870SeriesVoltageTypes)).Length;
            if (motherboardGroupNumber > 65535)
            {
                // Group numbers above 65535 are decoded into a description whose VoltageInputCount
                // is checked next.
                MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out groupDescription);
                // Zero and oversized counts both fall back to the full name count and end the
                // constructor early.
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
        /// Fixed at construction. The list path still returns every enum value that has a case,
        /// regardless of this count.
        /// </summary>
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// With SensorTypes.None or a null list the call returns without touching the list.
        /// Otherwise the list is emptied first, so only Voltage refills it and any other type
        /// leaves it empty.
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
        /// Starts from null, so None, non-voltage types and device numbers with no case all return
        /// null.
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
                // The unchecked cast keeps the number as is, pairing it with the DeviceUUID that
                // each case stores.
                AmdAm5Ax870SeriesVoltageTypes voltageType = (AmdAm5Ax870SeriesVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Entries follow Enum.GetValues, ordered by the enum's numeric value. Values the switch
        /// does not handle produce null and are left out.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            WarningRangeParameter warningRangeParameter = null;
            AmdAm5Ax870SeriesVoltageTypes[] voltageTypes = null;

            // Clears again, so the list ends up holding only the entries added by this loop.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }
            voltageTypes = (AmdAm5Ax870SeriesVoltageTypes[])Enum.GetValues(typeof(AmdAm5Ax870SeriesVoltageTypes));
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
        /// Every case fills a new object with SelectingRangeType Both, Precision 1000 for both
        /// ranges and Increment 100. Only the value range and the selection window change per type,
        /// and each window lies within its value range.
        /// </summary>
        private void RetriveVoltageRange(
            AmdAm5Ax870SeriesVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;
            switch (voltageType)
            {
                case AmdAm5Ax870SeriesVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 stores the enum's numeric value, throwing OverflowException
                    // beyond 65535. The single-device Get casts that value back to the enum.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The window 2900..3900 sits near the top of the 2000..4000 value range, 100
                    // below the maximum.
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The window 10200..13800 leaves 200 between itself and each end of
                    // 10000..14000.
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 4000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The window 4500..5500 is centred in 4000..6000, 500 from each end.
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.CPU_VCore_SOC:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // CPU_VCore_SOC uses the same numbers as CPU_VCore.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.CPU_VCore_SOC);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.CPU_VCore_Misc:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // CPU_VCore_Misc keeps the 650..1500 window but caps its value range at 3000
                    // instead of 5000.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.CPU_VCore_Misc);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 650;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.CPU_VDDIO_MEM:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // CPU_VDDIO_MEM has the narrowest window, 1000..1400, inside a 0..2000 value
                    // range.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.CPU_VDDIO_MEM);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.PM_VCC18:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // PM_VCC18 and CPU_VDD18 share identical settings: 0..5000 with a 1000..3000
                    // window.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.PM_VCC18);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.CPU_VDD18:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.CPU_VDD18);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                case AmdAm5Ax870SeriesVoltageTypes.PM_VDD1V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // PM_VDD1V starts its value range at 400 instead of 0 and keeps the 1000..3000
                    // window.
                    pWarningRangeParameter.DeviceUUID = System.Convert.ToUInt16(AmdAm5Ax870SeriesVoltageTypes.PM_VDD1V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                // Unhandled values keep the null set at the top. The list builder skips them, and
                // the single-device Get passes them on unchanged.
                default:
                    break;
            }
        }
    }
}
