/*
 * Builds fixed voltage warning ranges, one WarningRangeParameter for each AmdVoltageTypes member
 * that has a case in the switch at the bottom, and hands them out through the two
 * ISensorWarningRange Get methods. The list form of Get clears the caller's list and, for
 * SensorTypes.Voltage only, runs every enum value through the per-type builder and keeps the
 * non-null results. The single form casts a device UUID back to the enum and calls the same
 * builder. Apart from the counts fixed in the constructor no state is kept, so the Get methods can
 * be called in any order and any number of times, and each call returns newly built objects.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Amd
{
    /// <summary>
    /// Only voltage sensors get ranges here; every other sensor type yields an empty list or a null
    /// parameter.
    /// </summary>
    internal class AmdSensorWarningRange : ISensorWarningRange
    {
        #region Public constructors

        public AmdSensorWarningRange()
        {
            Int32 voltageCount = 0;

            // VoltageCount counts enum names, not the switch cases below, so it equals the number
            // of list entries only while every AmdVoltageTypes member has a case.
            voltageCount = Enum.GetNames(typeof(AmdVoltageTypes)).Length;

            VoltageCount = voltageCount;

            // The other counts stay zero, in line with Get, which builds nothing for non-voltage
            // sensor types.
            FrequencyCount = 0;

            TemperatureCount = 0;

            FanCount = 0;
            
            PowerConsumptionCount = 0;

        }

        #endregion

        #region Public properties

        /// <summary>
        /// The setters are protected and in this class only the constructor assigns them, so the
        /// counts do not change after construction.
        /// </summary>
        public Int32 VoltageCount
        {
            get;
            protected set;
        }

        public Int32 FrequencyCount
        {
            get;
            protected set;
        }

        public Int32 TemperatureCount
        {
            get;
            protected set;
        }

        public Int32 FanCount
        {
            get;
            protected set;
        }

        public Int32 PowerConsumptionCount
        {
            get;
            protected set;
        }

        #endregion

        #region Public operation

        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A None request or a null list returns at once and leaves the list untouched; any
            // other type clears the list first, so a non-voltage request comes back as an empty
            // list.
            if (sensorType == SensorTypes.None)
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
            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
           
        }

        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)            
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast checks nothing: a UUID that matches no case below ends with a null out
                // value rather than an exception, so callers must test for null.
                AmdVoltageTypes voltageType = (AmdVoltageTypes)deviceUUID;

                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        #endregion

        #region Private operation

        /// <summary>
        /// Repeats Get's clear, so that entries are only ever appended to an empty list.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            // Enum.GetValues returns the values sorted by their underlying numbers, so the list
            // follows that numeric order, not the order of the switch cases.
            foreach (AmdVoltageTypes voltageType in Enum.GetValues(typeof(AmdVoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter;
                
                RetriveVoltageRange(voltageType, out warningRangeParameter);

                // An enum member without a case comes back null and is skipped here, which is how
                // the list can end up shorter than VoltageCount.
                if (warningRangeParameter != null)
                    pWarningRangeParameters.Add(warningRangeParameter);
            }
        }

        private void RetriveVoltageRange(AmdVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Stays null for any voltage type without a case in the switch.
            pWarningRangeParameter = null;
                        
            switch (voltageType)
            {
                case AmdVoltageTypes.CpuVCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        // DeviceUUID stores the enum's numeric value, the same number the
                        // single-item Get casts back, so a returned UUID can be passed to that Get
                        // to rebuild this entry.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.CpuVCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // The scale runs from BaseValue 0 to MaximumValue 3000, a span of 30
                        // Increments of 100; the selected band of 650 to 1500 lies inside it.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                       
                    }
                    break;

                case AmdVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Span 2000 to 4000 is 20 Increments of 100; the band 2900 to 3900 leaves
                        // 900 below it and 100 above it.
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                        
                    }
                    break;

                case AmdVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Span 10000 to 14000 is 40 Increments; the band 10200 to 13800 stops 200
                        // short of each end.
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                      
                    }
                    break;

                case AmdVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 4500;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5500;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        // Unlike the other cases, the band equals the whole scale of 4500 to 5500,
                        // so it has no margin inside the scale at either end.
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                       

                    }
                    break;

                
                case AmdVoltageTypes.DRAM:
                    {

                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(AmdVoltageTypes.DRAM);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Span 1000 to 2000 is 10 Increments; the band 1200 to 1600 sits 200 above
                        // the base and 400 below the maximum.
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    }
                    break;
            }
        }

        #endregion
    }
}
