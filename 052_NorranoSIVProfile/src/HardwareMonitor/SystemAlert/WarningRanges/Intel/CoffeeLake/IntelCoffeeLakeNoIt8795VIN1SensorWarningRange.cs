/*
 * Supplies fixed voltage warning ranges for a board whose sensors are listed by
 * IntelCoffeeLakeNoIt8795VIN1VoltageTypes, and reports no frequency, temperature, fan or power
 * entries. A caller can ask for every range of a sensor type through the list Get, which empties
 * the caller's list and fills it by walking every enum value. A caller can also ask for one sensor
 * through the single Get, which casts the numeric id back to the enum. Both paths end in the same
 * switch, so a change to a range there reaches both. The only state kept is the five counts set in
 * the constructor.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake
{
    /// <summary>
    /// Ranges come from the hard-coded table below and nothing is read from hardware; every call
    /// builds new WarningRangeParameter objects with the same numbers.
    /// </summary>
    internal class IntelCoffeeLakeNoIt8795VIN1SensorWarningRange : ISensorWarningRange
    {
        public IntelCoffeeLakeNoIt8795VIN1SensorWarningRange()
        {
            // Voltage
            int count = 0;
            // VoltageCount counts enum names, not switch cases. It matches the length of the list
            // that Get fills only while every enum member has a case below. A member added without
            // a case raises the count but adds nothing to the list.
            count = Enum.GetNames(typeof(IntelCoffeeLakeNoIt8795VIN1VoltageTypes)).Length;
            this.VoltageCount = count;

            // FREQ(Clock)
            this.FrequencyCount = 0;

            // Temperature
            this.TemperatureCount = 0;

            // FAN
            this.FanCount = 0;

            // Power
            this.PowerConsumptionCount = 0;
        }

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

        /// <summary>
        /// Replaces the contents of the caller's list in place, and the list object itself is never
        /// reassigned. SensorTypes.None and a null list return early and leave the list untouched;
        /// any other non-voltage type still empties the list.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (pWarningRangeParameters == null)
            {
                return;
            }

            // Clearing here, before the sensor type is checked, makes a Frequency or Fan request
            // come back empty rather than holding entries from an earlier call.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// The out value is set to null first, so an early return, a non-voltage type and an id
        /// with no case all leave the caller with null.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
            {
                return;
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any ushort without checking it against the enum; an id with no
                // matching case falls through the switch and yields null. The switch writes
                // DeviceUUID back with Convert.ToUInt16 of the same member, so a returned
                // parameter carries the id that was asked for.
                IntelCoffeeLakeNoIt8795VIN1VoltageTypes voltageType = (IntelCoffeeLakeNoIt8795VIN1VoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// Entries are added in the order Enum.GetValues returns them, which is ascending by
        /// underlying value, not the order of the cases in the switch.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clears again so the list is empty at the start even when this method is reached
            // without going through Get.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            IntelCoffeeLakeNoIt8795VIN1VoltageTypes[] voltageTypes = (IntelCoffeeLakeNoIt8795VIN1VoltageTypes[])Enum.GetValues(typeof(IntelCoffeeLakeNoIt8795VIN1VoltageTypes));

            foreach (IntelCoffeeLakeNoIt8795VIN1VoltageTypes voltageType in voltageTypes)
            {
                WarningRangeParameter warningRangeParameter;
                this.RetriveVoltageRange(voltageType, out warningRangeParameter);

                // Members without a case come back null and are skipped.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }

        /// <summary>
        /// Every case sets the same fields: the id, selection mode Both, a ValueRange with
        /// BaseValue, MaximumValue and Increment, and a SelectionRange whose bounds lie between
        /// that BaseValue and MaximumValue. Both ranges use Precision 1000, so all their integers
        /// share one scale. ValueRange and SelectionRange are written through rather than assigned,
        /// so a new WarningRangeParameter must already provide them.
        /// </summary>
        private void RetriveVoltageRange(IntelCoffeeLakeNoIt8795VIN1VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // The span from 0 to 3000 is 30 increments of 100. The selection bounds 0 and 1800
                // sit inside it, with the lower bound on the base itself.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 0;               // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;            // Maximum device range
                    }
                    break;

                // This span starts above zero. 2000 to 4000 is 20 increments, and the selection
                // 2900 to 3900 leaves 900 below it and 100 above it.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;               // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;            // Maximum device range
                    }
                    break;

                // 10000 to 14000 is 40 increments of 100, and the selection 10200 to 13800 is set
                // 200 in from each end.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;               // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;            // Maximum device range
                    }
                    break;

                // 3000 to 6000 is 30 increments, and the selection 4500 to 5500 sits 1500 above
                // the base and 500 below the maximum.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;               // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;            // Maximum device range
                    }
                    break;

                // These are the same numbers as CPU_VCore, but each case builds its own object, so
                // editing one leaves the other as it is.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCGT:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCGT);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 0;               // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;            // Maximum device range
                    }
                    break;

                // The selection 800 to 1500 leaves 800 above base 0 and 1500 below maximum 3000.
                // CPU_VCCIO uses the identical numbers.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;             // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;            // Maximum device range
                    }
                    break;

                // The selection 1200 to 1500 is only 300 wide, the narrowest in this table, inside
                // a span of 1000 to 3000.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.VDDQ:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.VDDQ);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;            // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;            // Maximum device range
                    }
                    break;

                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;             // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;            // Maximum device range
                    }
                    break;

                // BaseValue is 100 rather than 0, so the span from 100 to 3000 is 2900, or 29
                // increments of 100.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.PCHCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;             // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 1300;            // Maximum device range
                    }
                    break;

                // 1000 to 5000 is 40 increments, and the selection 2000 to 3000 is 1000 wide.
                // There is no default case, so any other value keeps the null set at the top.
                case IntelCoffeeLakeNoIt8795VIN1VoltageTypes.DDRVPP:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeNoIt8795VIN1VoltageTypes.DDRVPP);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;             // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;            // Maximum device range
                    }
                    break;
            }
        }

    }
}
