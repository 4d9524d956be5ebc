/*
 * Supplies fixed voltage warning ranges for the IntelArrowLakeVoltageTypes sensors through
 * ISensorWarningRange. Both public Get overloads lead into the single-type RetriveVoltageRange
 * switch, which builds a new WarningRangeParameter holding a value span and a selection span for
 * each handled voltage type. The list overload runs every enum value through that switch and keeps
 * the non-null results. No state is shared between calls apart from the counts set in the
 * constructor, and any sensor type other than Voltage yields nothing. The ranges are hard-coded,
 * so changing a limit means editing the matching case.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake;
using System;
using System.Collections.Generic;
using System.Security.Policy;
using System.Management;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.ArrowLake
{
    /// <summary>
    /// Holds no per-call data, only the five counts, so one instance can answer any number of Get
    /// calls, and each call returns newly built parameter objects.
    /// </summary>
    internal class IntelArrowLakeSensorWarningRange : ISensorWarningRange
    {
        #region Constructor
        public IntelArrowLakeSensorWarningRange()
        {
            int maxVoltageCount = 0;

            // VoltageCount is the number of names in IntelArrowLakeVoltageTypes, not the number of
            // switch cases below. A name with no case is counted here but gets no entry from Get,
            // so a list from Get can be shorter than VoltageCount.
            maxVoltageCount = Enum.GetNames(typeof(IntelArrowLakeVoltageTypes)).Length;
            this.VoltageCount = maxVoltageCount;

            // Only voltage ranges are served, so the other four counts stay zero, which matches
            // Get returning nothing for the other sensor types.
            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set once in the constructor; the protected setter limits changes to this class and its
        /// subclasses.
        /// </summary>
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
        #endregion

        #region Public Methods
        /// <summary>
        /// Fills the caller's list in place with one entry per handled voltage type. The ref is
        /// never reassigned, so the caller's own list object receives the entries.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A None request returns before the clear below, so whatever the list already held is
            // left untouched.
            if (sensorType == SensorTypes.None)
            {
                return;
            }
            // A null list is ignored rather than replaced, so the caller gets no new list back.
            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Clearing here means a non-voltage request still comes back as an empty list, so
            // entries from an earlier call never survive.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }
        /// <summary>
        /// Looks up one range by its DeviceUUID, which is the voltage enum's underlying value held
        /// as a ushort.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Set first, so every early return and every unhandled type leaves the caller with
            // null.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }
            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does not check that deviceUUID names a defined enum member; an
                // undefined number reaches the switch default and the result stays null. For
                // example, the DeviceUUID stored for CPU_VCore casts back to CPU_VCore and returns
                // that entry.
                IntelArrowLakeVoltageTypes voltageType = (IntelArrowLakeVoltageTypes)deviceUUID;
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the whole voltage list in the order Enum.GetValues gives, which is sorted by
        /// underlying value.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Cleared again here, so only the entries added by this pass remain.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            foreach (IntelArrowLakeVoltageTypes voltageType in Enum.GetValues(typeof(IntelArrowLakeVoltageTypes)))
            {
                WarningRangeParameter pWarningRangeParameter;

                // Each enum value goes through the single-type switch, so a range appears with the
                // same numbers in the list and in the single lookup.
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
                // Types with no case come back null and are skipped rather than added as empty
                // entries.
                if (pWarningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(pWarningRangeParameter);
                }    
            }  
        }
        /// <summary>
        /// Each case fills a new WarningRangeParameter. ValueRange holds BaseValue, MaximumValue,
        /// Increment and Precision, and SelectionRange holds LowerValue and UpperValue. Every case
        /// uses Precision 1000 on both, and in every case the selection bounds lie within
        /// BaseValue..MaximumValue.
        /// </summary>
        private void RetriveVoltageRange(IntelArrowLakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelArrowLakeVoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 takes the enum's underlying value and throws
                    // OverflowException if it does not fit in a ushort. Get casts this number back
                    // to the enum, so the two conversions must stay in step.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // The span 0 to 3000 is 30 increments of 100, and both selection bounds, 500
                    // and 2500, are multiples of that increment.
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2500;
                    break;
                case IntelArrowLakeVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;
                case IntelArrowLakeVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // This is the widest span in the table, 10000 to 14000 (40 increments of 100),
                    // with the selection kept 200 inside each end at 10200 and 13800.
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;
                case IntelArrowLakeVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;
                case IntelArrowLakeVoltageTypes.CPU_VAXG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The lower selection bound equals BaseValue 0, so the selection starts at the
                    // bottom of the value span.
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    break;
                case IntelArrowLakeVoltageTypes.CPU_VNNAON:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.CPU_VNNAON);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1100;
                    break;
                case IntelArrowLakeVoltageTypes.CPU_VNCCSA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.CPU_VNCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                    break;
                case IntelArrowLakeVoltageTypes.CPU_VDD2:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.CPU_VDD2);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // BaseValue is 100 rather than 0 here, so the span is 1900 wide, or 19
                    // increments of 100.
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;
                case IntelArrowLakeVoltageTypes.PCH_0d82V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.PCH_0d82V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1100;
                    break;
                case IntelArrowLakeVoltageTypes.CPU_VCCIO:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    // This is the only entry with Increment 50. Its selection bounds, 1050 and
                    // 1550, are multiples of 50 but not of 100, so setting the increment back to
                    // 100 would leave them as non-multiples of it.
                    pWarningRangeParameter.ValueRange.Increment = 50;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1050;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1550;
                    break;
                case IntelArrowLakeVoltageTypes.PCH_1d8V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelArrowLakeVoltageTypes.PCH_1d8V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // BaseValue 1000 puts the 1600 to 2100 selection 600 above the bottom of the
                    // 1000 to 3000 value span.
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1600;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2100;
                    break;
                // Enum members without a case, and any undefined number cast in by Get, end here
                // and leave the result null.
                default:
                    break;
            }
        }
        #endregion
    }
}
