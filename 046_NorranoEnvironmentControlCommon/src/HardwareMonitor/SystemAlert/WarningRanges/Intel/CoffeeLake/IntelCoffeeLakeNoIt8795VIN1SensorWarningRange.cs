/*
 * Supplies voltage warning ranges, through ISensorWarningRange, for the sensor layout whose
 * members are listed in IntelCoffeeLakeNoIt8795VIN1VoltageTypes. A caller can ask for every range
 * of a sensor type, which walks all enum values and collects one WarningRangeParameter for each
 * member that has a case. A caller can also ask for one range by device UUID, which casts the UUID
 * to the enum and builds only that entry. Both paths end in the same per-member switch, so that
 * table is the single place the numbers live. Only the Voltage sensor type yields data. The
 * instance keeps no state apart from the counts set in the constructor.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class defines and manages the IntelCoffeeLakeNoIt8795VIN1 sensor range.
    /// </summary>
    internal class IntelCoffeeLakeNoIt8795VIN1SensorWarningRange : ISensorWarningRange
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public IntelCoffeeLakeNoIt8795VIN1SensorWarningRange()
        {
            Int32 count = 0;

            // VoltageCount follows the number of enum member names. The list from Get holds only
            // members that the switch handles, so the two agree only while every member has a
            // case.
            count = Enum.GetNames(typeof(IntelCoffeeLakeNoIt8795VIN1VoltageTypes)).Length;
            this.VoltageCount = count;

            // Only voltage ranges are produced, so the other four counts stay zero. This matches
            // Get, which returns nothing for those sensor types.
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
                // None returns without touching the caller's list, so any old contents stay in it.
                return;
            }
            if (pWarningRangeParameters == null)
            {
                // A null list is ignored, not allocated, so a caller must supply a list to receive
                // results.
                return;
            }

            // Clear.
            if (pWarningRangeParameters.Count > 0)
            {
                // Clearing happens before the type check. As a result, a non-Voltage type such as
                // Fan returns an empty list rather than the caller's stale entries.
                pWarningRangeParameters.Clear();
            }

            // Hanlde target type.
            if (sensorType == SensorTypes.Voltage)
            {
                // Only Voltage fills the list. Every other type except None ends with the empty
                // list left by the step above.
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
            // Null is the result for None, for any non-Voltage type, and for any UUID that has no
            // case below.
            pWarningRangeParameter = null;

            // Check the parameter.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // Hanlde target type.
            if (sensorType == SensorTypes.Voltage)
            {
                // Any UInt16 casts to the enum without a range check, and a value that matches no
                // case falls to default and leaves the result null. For example, a UUID equal to
                // the numeric value of Positive12 returns the +12 V entry, because DeviceUUID
                // below is built from that same numeric value.
                IntelCoffeeLakeNoIt8795VIN1VoltageTypes target = (IntelCoffeeLakeNoIt8795VIN1VoltageTypes)deviceUUID;
                this.RetriveVoltageRange(target, out pWarningRangeParameter);
            }
        }


        /// <summary> 
        /// Retrives the voltage warning range.
        /// </summary>
        /// <param name="pWarningRangeParameters">The pointer to warning range parameter lists.</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Get has already cleared the list on its path, so this clear matters only when the
            // method is reached some other way; it keeps earlier entries out of the result.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Enum.GetValues returns members sorted by numeric value. The list is therefore in
            // UUID order, not in the order of the switch cases.
            IntelCoffeeLakeNoIt8795VIN1VoltageTypes[] voltageTypes = (IntelCoffeeLakeNoIt8795VIN1VoltageTypes[])Enum.GetValues(typeof(IntelCoffeeLakeNoIt8795VIN1VoltageTypes));
            foreach (var voltageType in voltageTypes)
            {
                WarningRangeParameter parameter = null;
                this.RetriveVoltageRange(voltageType, out parameter);

                // A member the switch does not handle comes back null and is skipped, so the list
                // holds one entry per handled member and no null placeholders.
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
        private void RetriveVoltageRange(IntelCoffeeLakeNoIt8795VIN1VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Starting from null is what makes the default case return null.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                #region VCore
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCore:
                    // Each call creates a new object, so a caller can change the entry it gets
                    // without affecting later calls.
                    pWarningRangeParameter = new WarningRangeParameter();
                    // DeviceUUID is the member's numeric value, which is what the single-item Get
                    // casts back, so the two lookups agree.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCore);
                    // Every case sets Both, uses Precision 1000 on both ranges, and keeps
                    // LowerValue and UpperValue inside BaseValue to MaximumValue.
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (0);
                    // (3000 - 0) / 100 = 30 steps of Increment across the value range.
                    pWarningRangeParameter.ValueRange.MaximumValue = (3000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (0);
                    // The lower bound of 0 equals BaseValue, so this selection starts at the
                    // bottom of the value range and stops 1200 short of the top.
                    pWarningRangeParameter.SelectionRange.UpperValue = (1800);
                    break;
                #endregion
                #region +3 V
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (2000);
                    // For +3 V, (4000 - 2000) / 100 = 20 steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = (4000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (2900);
                    // The selection of 2900 to 3900 leaves 900 below it and 100 above it inside
                    // the value range.
                    pWarningRangeParameter.SelectionRange.UpperValue = (3900);
                    break;
                #endregion
                #region +12 V
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (10000);
                    // For +12 V, (14000 - 10000) / 100 = 40 steps. These are the same numbers as
                    // Positive12 in the Haswell-E table, but they are set separately.
                    pWarningRangeParameter.ValueRange.MaximumValue = (14000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (10200);
                    // The selection leaves 200 at each end of the value range.
                    pWarningRangeParameter.SelectionRange.UpperValue = (13800);
                    break;
                #endregion
                #region +5 V
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (3000);
                    // For +5 V, (6000 - 3000) / 100 = 30 steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = (6000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (4500);
                    // The selection of 4500 to 5500 is centred on 5000, with 500 on either side.
                    pWarningRangeParameter.SelectionRange.UpperValue = (5500);
                    break;
                #endregion
                #region Vcc
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCGT:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // CPU_VCCGT repeats the CPU_VCore numbers exactly: 0 to 3000, with a selection
                    // of 0 to 1800. Changing one case does not change the other.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCGT);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (0);
                    pWarningRangeParameter.ValueRange.MaximumValue = (3000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (0);
                    pWarningRangeParameter.SelectionRange.UpperValue = (1800);
                    break;
                #endregion
                #region System Agent
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // CPU_VCCSA and CPU_VCCIO below share the value range 0 to 3000 and the
                    // selection 800 to 1500.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (0);
                    pWarningRangeParameter.ValueRange.MaximumValue = (3000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (800);
                    pWarningRangeParameter.SelectionRange.UpperValue = (1500);
                    break;
                #endregion
                #region VDDQ
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.VDDQ:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.VDDQ);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (1000);
                    // The base is 1000 rather than 0, so (3000 - 1000) / 100 = 20 steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = (3000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (1200);
                    // The selection of 1200 to 1500 spans 300, the narrowest selection in this
                    // table.
                    pWarningRangeParameter.SelectionRange.UpperValue = (1500);
                    break;
                #endregion
                #region VCCIO
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Same values as CPU_VCCSA above, set again here.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (0);
                    pWarningRangeParameter.ValueRange.MaximumValue = (3000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (800);
                    pWarningRangeParameter.SelectionRange.UpperValue = (1500);
                    break;
                #endregion
                #region PCH Core
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.PCHCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.PCHCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (100);
                    // A base of 100 gives (3000 - 100) / 100 = 29 steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = (3000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (800);
                    // The selection of 800 to 1300 spans 500.
                    pWarningRangeParameter.SelectionRange.UpperValue = (1300);
                    break;
                #endregion
                #region DRAM PVP
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.DDRVPP:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.DDRVPP);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Value range.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = (1000);
                    // (5000 - 1000) / 100 = 40 steps, as wide as the +12 V value range.
                    pWarningRangeParameter.ValueRange.MaximumValue = (5000);

                    // Selection range.
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = (2000);
                    // The selection of 2000 to 3000 sits 1000 above the base and 2000 below the
                    // maximum.
                    pWarningRangeParameter.SelectionRange.UpperValue = (3000);

                    break;
                #endregion
                // Unhandled members, and any UUID that matches no member in the single-item Get,
                // leave the result null.
                default:
                    break;
            }
        }
        #endregion
    }
}
