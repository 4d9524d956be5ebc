/*
 * Supplies voltage warning ranges for a general AMD board profile with no per-board adjustment.
 * The constructor sets VoltageCount to the number of names in AmdVoltageTypes and every other
 * count to 0. The list Get walks every enum value through the per-type switch and keeps the
 * non-null results, while the single Get casts a device ID to the enum and runs the same switch.
 * Each call builds fresh parameter objects, and nothing else is shared between calls.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System;
using System.Collections.Generic;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd
{
    internal class AmdSensorWarningRange : ISensorWarningRange
    {
        #region "Constructor"
        /// <summary>
        /// Takes no board information, so VoltageCount is always the enum's name count, and
        /// frequency, temperature, fan and power stay 0.
        /// </summary>
        public AmdSensorWarningRange()
        {
            int counter = 0;

            // Voltage
            counter = Enum.GetNames(typeof(AmdVoltageTypes)).Length;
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
        #endregion

        #region "Public Properties"
        /// <summary>
        /// VoltageCount is not consulted by the Get methods; the list they produce depends only on
        /// which enum values the switch handles.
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

        #region "Public Method"
        /// <summary>
        /// Get all voltage list
        /// </summary>
        /// <param name="pWarningRangeParameters"></param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == SensorTypes.None) { return; }
            // A null list makes the call a no-op; the ref parameter is never assigned a new list.
            if (pWarningRangeParameters == null) { return; }

            // Earlier entries are discarded, so a non-voltage request returns an empty list rather
            // than the caller's old contents.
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
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) { return; }

            if (sensorType == SensorTypes.Voltage)
            {
                // Any ushort is cast without a defined-member check; an ID with no matching case
                // leaves the out value null, as does any sensor type other than Voltage.
                AmdVoltageTypes voltageType = (AmdVoltageTypes)deviceUUID;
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
            // Enum.GetValues orders members by unsigned value, which sets the order of the
            // resulting list.
            AmdVoltageTypes[] voltageTypes = (AmdVoltageTypes[])Enum.GetValues(typeof(AmdVoltageTypes));

            foreach (AmdVoltageTypes AmdVoltageType in voltageTypes)
            {
                WarningRangeParameter warningRangeParameter;
                RetriveVoltageRange(AmdVoltageType, out warningRangeParameter);
                // Members the switch does not handle produce null and are left out.
                if (warningRangeParameter != null) { pWarningRangeParameters.Add(warningRangeParameter); }
            }
        }

        private void RetriveVoltageRange(AmdVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // CpuVCore here spans 0 to 3000 in steps of 100 (30 steps), with the selection 650
                // to 1500 inside it.
                case AmdVoltageTypes.CpuVCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        /// The amd voltage is using hardware monitor that does scaling and shifting.
                        /// If this program sets the properties, the HardwareMonitor must to disable shifting and scaling functions. 
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.CpuVCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500U;
                    }
                    break;

                // Positive3 spans 2000 to 4000, with the selection 2900 to 3900 inside it.
                case AmdVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.Positive3);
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

                // Positive12 keeps a margin of 200 inside each end: selection 10200 to 13800
                // within 10000 to 14000.
                case AmdVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.Positive12);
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

                // For Positive5 the outer range and the selection are the same 4500 to 5500, so
                // the selection bounds sit on both ends of a span of 10 steps.
                case AmdVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 4500U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5500U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500U;
                    }
                    break;

                // DRAM spans 1000 to 2000 (10 steps of 100), with the selection 1200 to 1600
                // inside it.
                case AmdVoltageTypes.DRAM:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.DRAM);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1600U;
                    }
                    break;

                // Unhandled values return with the out value still null.
                default:
                    return;
            }
        }
        #endregion
    }
}
