/*
 * Supplies voltage warning ranges for an Intel board profile keyed by
 * IntelAlderLakeWithDdr5VoltageTypes. The constructor fixes the per-category counts, taking
 * VoltageCount from the names of IntelAlderLakeNoIt8795VIN1VoltageTypes and setting the rest to 0.
 * The list Get walks every IntelAlderLakeWithDdr5VoltageTypes value through a per-type switch and
 * keeps the non-null results; the single Get casts a device ID to that enum and runs the same
 * switch. Each case returns a new parameter object holding an outer ValueRange and an inner
 * SelectionRange, and no other state is shared between calls.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System;
using System.Collections.Generic;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake
{
    /// <summary>
    /// Only voltage entries exist here; Get returns nothing for frequency, temperature, fan or
    /// power sensor types.
    /// </summary>
    internal class IntelAlderLakeWithDdr5SensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Takes no board information, so the counts are the same for every instance.
        /// </summary>
        public IntelAlderLakeWithDdr5SensorWarningRange()
        {
            int counter = 0;

            // Voltage
            counter = Enum.GetNames(typeof(IntelAlderLakeNoIt8795VIN1VoltageTypes)).Length;
            // The count is taken from the names of IntelAlderLakeNoIt8795VIN1VoltageTypes; the
            // range table below uses IntelAlderLakeWithDdr5VoltageTypes, and neither Get reads
            // VoltageCount.
            VoltageCount = counter;

            // Frequency
            FrequencyCount = 0;

            // Temperature
            TemperatureCount = 0;

            // Fan
            FanCount = 0;

            // Power Consumption
            PowerConsumptionCount = 0;
        }

        #region "Public Properties"
        public int VoltageCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// These four counts stay 0 after construction; only a derived class could change them
        /// through the protected setter.
        /// </summary>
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
        #endregion

        #region "Public Method"
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // SensorTypes.None and a null list both return at once; in the null case the caller's
            // variable stays null.
            if (sensorType == SensorTypes.None) { return; }
            if (pWarningRangeParameters == null) { return; }

            // Existing entries are cleared, so for any non-voltage type the caller gets back an
            // empty list.
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }

            if (sensorType == SensorTypes.Voltage) { RetriveVoltageRange(ref pWarningRangeParameters); }
            else
            {
                // Do Noting
                ;
            }
        }

        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null is the result on every path that does not reach a matching voltage case.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) { return; }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that the ID names a defined member; unmatched IDs hit
                // the switch default and stay null.
                IntelAlderLakeWithDdr5VoltageTypes voltageType = (IntelAlderLakeWithDdr5VoltageTypes)deviceUUID;
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
            else
            {
                // Do Noting
                ;
            }
        }
        #endregion

        #region "Private Method"

        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }
            // GetValues returns members ordered by unsigned value, so the list follows that order,
            // not the order of the cases below.
            IntelAlderLakeWithDdr5VoltageTypes[] voltageTypes = (IntelAlderLakeWithDdr5VoltageTypes[])Enum.GetValues(typeof(IntelAlderLakeWithDdr5VoltageTypes));

            foreach (IntelAlderLakeWithDdr5VoltageTypes itemVoltageType in voltageTypes)
            {
                WarningRangeParameter warningRangeParameter;
                RetriveVoltageRange(itemVoltageType, out warningRangeParameter);
                // Members without a case are skipped, so the list may have fewer entries than the
                // enum has members.
                if (warningRangeParameter != null) { pWarningRangeParameters.Add(warningRangeParameter); }
            }
        }

        private void RetriveVoltageRange(IntelAlderLakeWithDdr5VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelAlderLakeWithDdr5VoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // DeviceUUID is the enum value converted back to ushort, matching the ID
                        // the single Get was called with.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // CPU_VCore spans 0 to 3000 in 30 steps of 100, with the selection 500 to
                        // 2500 leaving 500 at each end.
                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 500U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2500U;
                    }
                    break;

                // Positive3 spans 2000 to 4000, with the selection 2900 to 3900 inside it.
                case IntelAlderLakeWithDdr5VoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900U;
                    }
                    break;

                // Positive12 has its selection of 10200 to 13800 inside 10000 to 14000, 200 from
                // each end.
                case IntelAlderLakeWithDdr5VoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800U;
                    }
                    break;
                // Positive5 spans 3000 to 6000 (30 steps of 100) around the 4500 to 5500
                // selection.
                case IntelAlderLakeWithDdr5VoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 3000U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500U;
                    }
                    break;

                // CPU_VAXG puts the lower selection bound at 0, equal to the outer base, so only
                // the upper bound of 1800 sits inside the span.
                case IntelAlderLakeWithDdr5VoltageTypes.CPU_VAXG:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.CPU_VAXG);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 0U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800U;
                    }
                    break;

                // CPU_VCCIN_AUX keeps the 0 to 3000 span but selects the higher band of 1500 to
                // 2200.
                case IntelAlderLakeWithDdr5VoltageTypes.CPU_VCCIN_AUX:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.CPU_VCCIN_AUX);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1500U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2200U;
                    }
                    break;

                // CPU_VDD2, PCH_0d82V and CPU_1d05V share the selection 700 to 1700 and differ
                // only in outer base, which is 100 for CPU_1d05V and 0 for the other two.
                case IntelAlderLakeWithDdr5VoltageTypes.CPU_VDD2:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.CPU_VDD2);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 700U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1700U;
                    }
                    break;

                case IntelAlderLakeWithDdr5VoltageTypes.PCH_0d82V:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.PCH_0d82V);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 700U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1700U;
                    }
                    break;

                case IntelAlderLakeWithDdr5VoltageTypes.CPU_1d05V:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.CPU_1d05V);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        // A base of 100 gives 29 steps of 100 up to 3000 instead of 30.
                        pWarningRangeParameter.ValueRange.BaseValue = 100U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 700U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1700U;
                    }
                    break;

                // PCH_1d8V spans 1000 to 5000 (40 steps) and shares the 1500 to 2200 selection
                // used by CPU_VCCIN_AUX.
                case IntelAlderLakeWithDdr5VoltageTypes.PCH_1d8V:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeWithDdr5VoltageTypes.PCH_1d8V);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1500U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 2200U;
                    }
                    break;

                // Unhandled members return with the out value still null.
                default:
                    return;
            }
        }
        #endregion
    }
}
