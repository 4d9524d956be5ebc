/*
 * Supplies voltage warning ranges for the members of IntelHaswellEVoltageTypes through
 * ISensorWarningRange. A list request walks every enum value, and a single request casts a device
 * UUID to the enum. Both reach one switch that builds each WarningRangeParameter. Voltage is the
 * only sensor type with data, so the four other counts are zero. The instance holds only those
 * counts, so calls do not depend on each other or on their order.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.HaswellE
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class defines and manages the Intel Haswell-E platform sensor range.
    /// </summary>
    internal class IntelHaswellESensorRange : ISensorWarningRange
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public IntelHaswellESensorRange()
        {
            Int32 count = 0;

            // VoltageCount is the number of enum names. The list from Get holds only members that
            // have a switch case, so the two match only while each member is handled.
            count = Enum.GetNames(typeof(IntelHaswellEVoltageTypes)).Length;
            this.VoltageCount = count;

            // Zero here mirrors Get, which returns nothing for frequency, temperature, fan or
            // power consumption.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        #endregion

        #region Properties
        #endregion

        #region Methods

        /// <summary>
        /// Gets the count of Voltage.
        /// </summary>
        public Int32 VoltageCount { get; protected set; }

        /// <summary>
        /// Gets the count of Frequency.
        /// </summary>
        public Int32 FrequencyCount { get; protected set; }

        /// <summary>
        /// Gets the count of Temperature.
        /// </summary>
        public Int32 TemperatureCount { get; protected set; }

        /// <summary>
        /// Gets the count of Fan.
        /// </summary>
        public Int32 FanCount { get; protected set; }

        /// <summary>
        /// Gets the count of power consumption.
        /// </summary>
        public Int32 PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Gets the sensor range.
        /// </summary>
        /// <param name="sensorType">The sensor type.</param>
        /// <param name="pWarningRangeParameters">The pointer to warning range parameter lists.</param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Check the parameter.
            if (sensorType == SensorTypes.None)
            {
                // Returns with the caller's list as it was, including any old entries.
                return;
            }
            if (pWarningRangeParameters == null)
            {
                // Nothing is allocated for a null list, so a caller that passes null receives no
                // results.
                return;
            }

            // Clear.
            if (pWarningRangeParameters.Count > 0)
            {
                // This runs before the type test. Asking for Temperature, for example, therefore
                // hands back an empty list rather than stale data.
                pWarningRangeParameters.Clear();
            }

            // Hanlde target type.
            if (sensorType == SensorTypes.Voltage)
            {
                // Voltage is the one type that fills the list.
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Gets the sensor range.
        /// </summary>
        /// <param name="sensorType">The sensor type.</param>
        /// <param name="deviceUUID">The device UUID.</param>
        /// <param name="pWarningRangeParameter">The pointer to warning range parameter.</param>
        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Assigned first so that every early return, every non-Voltage type and every
            // unhandled member yields null.
            pWarningRangeParameter = null;

            // Check the parameter.
            if (sensorType == SensorTypes.None)
            {
                // None yields null before the UUID is looked at.
                return;
            }

            // Hanlde target type.
            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any UInt16, and a value that matches no case falls through to
                // default, leaving the result null. For example, passing the numeric value of
                // CpuVCCIO returns the 1000 to 2000 range built below, because DeviceUUID there is
                // set from that same value.
                IntelHaswellEVoltageTypes target = (IntelHaswellEVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(target, out pWarningRangeParameter);
            }
        }


        /// <summary> 
        /// Retrives the voltage warning range.
        /// </summary>
        /// <param name="pWarningRangeParameters">The pointer to warning range parameter lists.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Keeps earlier entries out of the list when this method is reached without Get's own
            // clear.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // GetValues sorts members by numeric value, so the list is in UUID order, not the case
            // order below (which begins CpuVCore, DDRVppChannelAB, Positive12).
            IntelHaswellEVoltageTypes[] voltageTypes = (IntelHaswellEVoltageTypes[])Enum.GetValues(typeof(IntelHaswellEVoltageTypes));
            foreach (var voltageType in voltageTypes)
            {
                WarningRangeParameter parameter = null;
                this.RetriveVoltageRange(voltageType, out parameter);

                // A null from an unhandled member is dropped, so the list never carries null
                // entries.
                if (parameter != null)
                {
                    pWarningRangeParameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Retrives the voltage warning range.
        /// </summary>
        /// <param name="voltageType">The voltage type</param>
        /// <param name="pWarningRangeParameter">The pointer to WarningRangeParameter.</param>
        private void RetriveVoltageRange(IntelHaswellEVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // The default case relies on this null.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelHaswellEVoltageTypes.CpuVCore:
                    // A new object is created on each call, so entries handed out are not shared
                    // between calls.
                    pWarningRangeParameter = new WarningRangeParameter();
                    // DeviceUUID carries the member's numeric value, so it round-trips through the
                    // single-item Get.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVCore);
                    // Every case sets Both, uses Precision 1000 on each range, and keeps the
                    // selection within BaseValue to MaximumValue.
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (650);
                    pWarningRangeParameter.ValueRange.MaximumValue = (3000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The base and lower bound are both 650, so the selection starts at the bottom
                    // of a value span of 3000 - 650 = 2350.
                    pWarningRangeParameter.SelectionRange.LowerValue = (650);
                    pWarningRangeParameter.SelectionRange.UpperValue = (1500);
                    break;
                case IntelHaswellEVoltageTypes.DDRVppChannelAB:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DDRVppChannelAB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // For channel AB, (2600 - 2000) / 100 = 6 steps.
                    pWarningRangeParameter.ValueRange.BaseValue = (2000);
                    pWarningRangeParameter.ValueRange.MaximumValue = (2600);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (2400);
                    // The selection of 2400 to 2500 is exactly one step of 100 wide.
                    pWarningRangeParameter.SelectionRange.UpperValue = (2500);
                    break;
                case IntelHaswellEVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // Identical to Positive12 in the Coffee Lake table: 10000 to 14000, with a
                    // selection of 10200 to 13800.
                    pWarningRangeParameter.ValueRange.BaseValue = (10000);
                    pWarningRangeParameter.ValueRange.MaximumValue = (14000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (10200);
                    pWarningRangeParameter.SelectionRange.UpperValue = (13800);
                    break;
                case IntelHaswellEVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (4500);
                    pWarningRangeParameter.ValueRange.MaximumValue = (5500);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The selection equals the whole value range, 4500 to 5500, so no part of the
                    // value range lies outside it.
                    pWarningRangeParameter.SelectionRange.LowerValue = (4500);
                    pWarningRangeParameter.SelectionRange.UpperValue = (5500);
                    break;
                case IntelHaswellEVoltageTypes.PCHCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.PCHCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (500);
                    pWarningRangeParameter.ValueRange.MaximumValue = (2000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The selection of 1050 to 1060 spans only 10, inside a value range 1500 wide
                    // (500 to 2000).
                    pWarningRangeParameter.SelectionRange.LowerValue = (1050);
                    pWarningRangeParameter.SelectionRange.UpperValue = (1060);
                    break;
                case IntelHaswellEVoltageTypes.CpuVCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (1000);
                    // (2000 - 1000) / 100 = 10 steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = (2000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (1050);
                    // The selection of 1050 to 1250 spans 200.
                    pWarningRangeParameter.SelectionRange.UpperValue = (1250);
                    break;
                case IntelHaswellEVoltageTypes.DDRVppChannelCD:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DDRVppChannelCD);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    // The bounds match DDRVppChannelAB, but Increment is 10 here, so (2600 - 2000)
                    // / 10 = 60 steps instead of 6.
                    pWarningRangeParameter.ValueRange.Increment = 10;
                    pWarningRangeParameter.ValueRange.BaseValue = (2000);
                    pWarningRangeParameter.ValueRange.MaximumValue = (2600);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (2400);
                    pWarningRangeParameter.SelectionRange.UpperValue = (2500);
                    break;
                case IntelHaswellEVoltageTypes.CpuVRIN:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.CpuVRIN);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (1600);
                    // (2000 - 1600) / 100 = 4 steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = (2000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (1770);
                    // The selection of 1770 to 1870 spans 100.
                    pWarningRangeParameter.SelectionRange.UpperValue = (1870);
                    break;
                case IntelHaswellEVoltageTypes.PCHIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.PCHIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (1500);
                    // (1600 - 1500) / 100 = 1 step, so the value range holds just its two ends,
                    // 1500 and 1600.
                    pWarningRangeParameter.ValueRange.MaximumValue = (1600);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (1510);
                    // The selection of 1510 to 1590 lies strictly between those two ends.
                    pWarningRangeParameter.SelectionRange.UpperValue = (1590);
                    break;
                case IntelHaswellEVoltageTypes.DRAMChannelAB:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // DRAMChannelAB and DRAMChannelCD carry the same numbers, 1000 to 2000 with a
                    // selection of 1200 to 1600, set separately in each case.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DRAMChannelAB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (1000);
                    pWarningRangeParameter.ValueRange.MaximumValue = (2000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (1200);
                    pWarningRangeParameter.SelectionRange.UpperValue = (1600);
                    break;
                case IntelHaswellEVoltageTypes.DRAMChannelCD:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Same values as channel AB. Changing one case leaves the other as it is.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelHaswellEVoltageTypes.DRAMChannelCD);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (1000);
                    pWarningRangeParameter.ValueRange.MaximumValue = (2000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (1200);
                    pWarningRangeParameter.SelectionRange.UpperValue = (1600);
                    break;
                // Members without a case, and any UUID value outside the enum, return null.
                default:
                    break;
            }
        }
        #endregion
    }
}
