/*
 * Supplies voltage-sensor warning ranges for a board group, with one fixed entry for each
 * AmdAM4Ax399VoltageTypes member that the private switch handles. The constructor sets every count
 * to zero except VoltageCount. VoltageCount comes from the enum size or, for group numbers above
 * 65535, from the group description parsed by MotherboardGroupBasicParser. The list form of Get
 * clears the caller's list and fills it by passing every enum value through the single-sensor
 * builder. The single form casts a device id to the enum and runs the same builder. Only
 * SensorTypes.Voltage yields data; any other type leaves the list empty or the output null.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM4Type2
{
    /// <summary>
    /// Frequency, temperature, fan and power-consumption counts are set to zero here, and only the
    /// voltage branch of each Get returns anything.
    /// </summary>
    internal class AmdAM4Ax399SensorWarningRange : ISensorWarningRange
    {
        #region Public Method

        /// <summary>
        /// .ctor
        /// </summary>
        public AmdAM4Ax399SensorWarningRange()
            : this(0)
        {
        }

        /// <summary>
        ///  .ctor
        /// </summary>
        /// <param name="motherboardGroupNumber"></param>
        public AmdAM4Ax399SensorWarningRange(ulong motherboardGroupNumber)
        {
            int voltageCount = 0;

            MotherboardGroupIdentificationBasicDescription motherboardDescription = null;

            this.FrequencyCount = 0;

            this.TemperatureCount = 0;

            this.FanCount = 0;

            this.PowerConsumptionCount = 0;

            this.VoltageCount = 0;
            // The enum's member count is the upper bound for VoltageCount in both branches below.
            voltageCount = Enum.GetNames(typeof(AmdAM4Ax399VoltageTypes)).Length;


            // Group numbers up to 65535, including the 0 passed by the parameterless constructor,
            // skip parsing and use the full enum count. Larger numbers are parsed into a board
            // description.
            if (motherboardGroupNumber > 65535)
            {
                MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardDescription);

                // A description count of 0, or one larger than the enum size, falls back to the
                // enum size; otherwise the description's count is used. Example: with N enum
                // members, a reported count of 5 gives 5 when N is at least 5, and a reported
                // count of 0 gives N.
                if ((motherboardDescription.VoltageInputCount == 0) || (motherboardDescription.VoltageInputCount > voltageCount))
                {
                    this.VoltageCount = voltageCount;
                }
                else
                {
                    this.VoltageCount = motherboardDescription.VoltageInputCount;
                }

            }
            else
            {
                this.VoltageCount = voltageCount;
            }
        }

        /// <summary>
        /// VoltageCount
        /// </summary>
        public int VoltageCount { get; protected set; }

        /// <summary>
        /// FrequencyCount
        /// </summary>              
        public int FrequencyCount { get; protected set; }

        /// <summary>
        /// TemperatureCount
        /// </summary>
        public int TemperatureCount { get; protected set; }

        /// <summary>
        /// FanCount
        /// </summary>
        public int FanCount { get; protected set; }

        /// <summary>
        /// PowerConsumptionCount
        /// </summary>
        public int PowerConsumptionCount { get; protected set; }

        /// <summary>
        /// Fills the list with the warning ranges of all sensors of the given type
        /// </summary>
        /// <param name="sensorType">Sensor type</param>
        /// <param name="pWarningRangeParameters">Warning range list</param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // None returns before the clear below, so a list passed in with this type keeps its
            // old contents.
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            // A null list is left alone and nothing is built.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Clearing here means that any sensor type other than Voltage hands back an empty
            // list. VoltageCount is not consulted, so the voltage branch still walks every enum
            // value.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            switch (sensorType)
            {
                case SensorTypes.Voltage:
                    RetriveVoltageRange(ref pWarningRangeParameters);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Gets the warning range of one sensor
        /// </summary>
        /// <param name="sensorType">Sensor type</param>
        /// <param name="deviceUUID">Sensor id</param>
        /// <param name="pWarningRangeParameter">Warning range, or null when unknown</param>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // The output starts as null, so the None return and every type or id without a
            // matching case give null.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }

            switch (sensorType)
            {
                case SensorTypes.Voltage:
                    // The id is cast straight to the enum, so it must equal a member's numeric
                    // value. An id that matches no case falls to default and leaves null. The
                    // builder writes the same numeric value back into DeviceUUID.
                    var typeIndex = (AmdAM4Ax399VoltageTypes)deviceUUID;
                    this.RetriveVoltageRange(typeIndex, out pWarningRangeParameter);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Enum.GetValues returns the members sorted by value, so the list is filled in that order.
        /// Members with no case in the builder produce null and are skipped by the null check.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clearing again means this method leaves only voltage entries in the list, even when
            // it is reached without Get's own clear.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            foreach (var typeIndex in (AmdAM4Ax399VoltageTypes[])Enum.GetValues(typeof(AmdAM4Ax399VoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter = null;
                RetriveVoltageRange(typeIndex, out warningRangeParameter);
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }
        #endregion

        /// <summary>
        /// Each case creates a new parameter and sets DeviceUUID to the member's numeric value,
        /// SelectingRangeType to Both, and Precision to 1000 in both ranges. In every case here,
        /// ValueRange uses an Increment of 100, and the SelectionRange bounds lie between
        /// ValueRange's BaseValue and MaximumValue.
        /// </summary>
        private void RetriveVoltageRange(AmdAM4Ax399VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case AmdAM4Ax399VoltageTypes.CPU_VCore:

                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 on an enum converts its underlying numeric value and throws
                    // OverflowException if that value is outside 0 to 65535.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // ValueRange and SelectionRange are written without being created here, so the
                    // WarningRangeParameter constructor must supply both objects.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    break;

                case AmdAM4Ax399VoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // Example: this value range runs from 2000 to 4000 in steps of 100, which is
                    // 20 steps. The selection 2900 to 3900 sits 900 above the base and 100 below
                    // the maximum.
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;

                case AmdAM4Ax399VoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // The widest value range in this switch: 10000 to 14000 is 4000 wide, or 40
                    // steps of 100. The selection keeps a margin of 200 from each end.
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;

                case AmdAM4Ax399VoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // These values match the FiveVSB case exactly, so a change meant for both must
                    // be made in both places.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                case AmdAM4Ax399VoltageTypes.VDDQ_SIO_CD:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.VDDQ_SIO_CD);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // These values match the VDDQ_SIO_AB case, with a selection of 1000 to 2000
                    // inside 500 to 3000.
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    break;
                case AmdAM4Ax399VoltageTypes.CPU_VCore_SOC:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore_SOC);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // The selection 500 to 1500 matches CPU_VCore_SIO, but the maximum here is
                    // 3000 rather than 5000.
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case AmdAM4Ax399VoltageTypes.VDDQ_SIO_AB:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.VDDQ_SIO_AB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;
                    break;
                case AmdAM4Ax399VoltageTypes.CPU_VCore_SIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VCore_SIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // Same base and selection as CPU_VCore_SOC with a higher maximum, so the
                    // selection covers a smaller share of the value range: 1000 of 5000 here
                    // against 1000 of 3000 there.
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    break;
                case AmdAM4Ax399VoltageTypes.DDRVPP_CH_AB:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.DDRVPP_CH_AB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // DDRVPP_CH_AB and DDRVPP_CH_CD use identical settings: a value range of 400
                    // to 5000 with a selection of 2000 to 3000.
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                case AmdAM4Ax399VoltageTypes.PM_1V05:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.PM_1V05);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // The narrowest value range in this switch: 400 to 2000 is 16 steps of 100,
                    // with a selection of 900 to 1400.
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1400;
                    break;
                case AmdAM4Ax399VoltageTypes.FiveVSB:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.FiveVSB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                case AmdAM4Ax399VoltageTypes.CPU_VDD18:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.CPU_VDD18);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // Selection 1000 to 3000 inside 0 to 5000. Its 2000-wide span is the largest
                    // selection among the cases with a base of 0.
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                case AmdAM4Ax399VoltageTypes.DDRVPP_CH_CD:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdAM4Ax399VoltageTypes.DDRVPP_CH_CD);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 400;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    break;
                // Members without a case leave the output null. Get by id then returns null, and
                // the list form leaves them out.
                default:
                    break;
            }
        }
    }
}
