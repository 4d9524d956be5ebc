/*
 * Builds fixed voltage warning ranges for the IntelCometLakeVoltageTypes members that have a case
 * in the switch at the bottom, twelve cases in all, and returns them through the
 * ISensorWarningRange Get methods. The list form of Get clears the caller's list and, for
 * SensorTypes.Voltage only, feeds each enum value in numeric order to the per-type builder,
 * keeping the non-null results. The single form turns a device UUID back into the enum by a plain
 * cast and calls the same builder, so a UUID read from a list entry rebuilds that same entry.
 * Nothing is cached: every call makes new parameter objects, and the only stored state is the
 * counts set once in the constructor.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake
{
    /// <summary>
    /// Answers only for voltage sensors; all other sensor types give an empty list or a null
    /// parameter.
    /// </summary>
    internal class IntelCometLakeSensorWarningRange : ISensorWarningRange
    {
        #region Public constructors

        public IntelCometLakeSensorWarningRange()
        {
            Int32 voltageCount = 0;

            // VoltageCount is the number of enum names, not the number of switch cases, so it
            // matches the list length only while each IntelCometLakeVoltageTypes member has a case
            // below.
            voltageCount = Enum.GetNames(typeof(IntelCometLakeVoltageTypes)).Length;

            VoltageCount = voltageCount;

            // Frequency, temperature, fan and power counts are zero because Get builds no ranges
            // for those sensor types.
            FrequencyCount = 0;

            TemperatureCount = 0;

            FanCount = 0;
            
            PowerConsumptionCount = 0;

        }

        #endregion

        #region Public properties

        /// <summary>
        /// Protected setters, assigned only in the constructor within this class, keep the counts
        /// fixed once the object exists.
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
            // None returns before the list is touched, so a list passed with a None request keeps
            // whatever it held.
            if (sensorType == SensorTypes.None)            
                return;

            // A null list is ignored rather than replaced; the ref parameter never gets a new list
            // assigned here.
            if (pWarningRangeParameters == null)
                return;

            // Clearing happens for every type other than None, so a frequency or fan request
            // returns an empty list instead of stale entries.
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            if (sensorType == SensorTypes.Voltage)
            {
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
           
        }

        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Set first so that every early return, and every UUID without a matching case, leaves
            // the caller with null.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any 16-bit number; an unknown value simply matches no case and
                // the out value stays null.
                IntelCometLakeVoltageTypes voltageType = (IntelCometLakeVoltageTypes)deviceUUID;

                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        #endregion

        #region Private operation

        /// <summary>
        /// Clears again on its own, so entries are only ever appended to an empty list.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
                pWarningRangeParameters.Clear();

            // Enum.GetValues yields the members sorted by underlying value, which sets the order
            // of the returned list.
            foreach (IntelCometLakeVoltageTypes voltageType in Enum.GetValues(typeof(IntelCometLakeVoltageTypes)))
            {
                WarningRangeParameter warningRangeParameter;
                
                RetriveVoltageRange(voltageType, out warningRangeParameter);

                // Null results, from members with no case, are dropped, so the list can hold fewer
                // than VoltageCount entries.
                if (warningRangeParameter != null)
                    pWarningRangeParameters.Add(warningRangeParameter);
            }
        }

        private void RetriveVoltageRange(IntelCometLakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Left null for any voltage type the switch does not handle.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelCometLakeVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        // DeviceUUID holds the enum's numeric value, the same number the
                        // single-item Get casts back to pick this case.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Scale from 0 to 3000 in Increments of 100 gives 30 steps; the band
                        // starts at 0, the base itself, so only its upper limit of 1800 is ever
                        // inside the scale.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 0;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                       
                    }
                    break;

                case IntelCometLakeVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Scale 2000 to 4000 is 20 Increments; the band 2900 to 3900 lies 900
                        // above the base and 100 below the maximum.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                        
                    }
                    break;

                case IntelCometLakeVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Scale 10000 to 14000 is 40 Increments; the band 10200 to 13800 keeps 200
                        // clear of each end.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                      
                    }
                    break;

                case IntelCometLakeVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Scale 3000 to 6000 is 30 Increments, wider than the band 4500 to 5500,
                        // which leaves 1500 below it and 500 above it.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                       

                    }
                    break;

                case IntelCometLakeVoltageTypes.CPU_VAXG:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.CPU_VAXG);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // The same scale and band as CPU_VCore, 0 to 3000 with a band of 0 to
                        // 1800, so changing one does not change the other.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 0;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                        
                    }
                    break;

                case IntelCometLakeVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Scale 0 to 3000 is 30 Increments; the band 800 to 1500 is the same as
                        // CPU_VCCIO's.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                       
                    }
                    break;

                case IntelCometLakeVoltageTypes.DDR:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.DDR);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Scale 1000 to 3000 is 20 Increments; the band 1200 to 1500 spans 300,
                        // three Increments.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                   
                    }
                    break;

                case IntelCometLakeVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Matches CPU_VCCSA in both scale and band, set separately in each case.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                       
                    }
                    break;

                case IntelCometLakeVoltageTypes.DDRVTT:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.DDRVTT);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // A base of 100 makes the span 2900, 29 Increments of 100 up to 3000; the
                        // band 400 to 1000 starts three Increments above the base.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 400;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1000;
                      
                    }
                    break;

                 case IntelCometLakeVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.PCHCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // The same 100 to 3000 scale as DDRVTT, 29 Increments; the band 800 to
                        // 1300 starts seven Increments above the base.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                      
                    }
                    break;

                  case IntelCometLakeVoltageTypes.DDRVPP:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();

                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.DDRVPP);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // Scale 1000 to 5000 is 40 Increments; the band 2000 to 3000 is the middle
                        // quarter of it, 1000 from the base and 2000 from the maximum.
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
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
