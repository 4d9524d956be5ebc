/*
 * Holds a fixed table of voltage warning ranges keyed by IntelCometLakeVoltageTypes and exposes it
 * through the two ISensorWarningRange Get methods. The list Get walks every enum value through the
 * private per-member lookup and collects the non-null results. The single Get turns a numeric id
 * into an enum member and runs that same lookup. Frequency, temperature, fan and power are
 * reported as zero counts and never produce entries. Nothing changes after construction, so calls
 * can come in any order.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake
{
    /// <summary>
    /// The parameters are built fresh on each call from constants in the switch below; no sensor
    /// readings are involved.
    /// </summary>
    internal class IntelCometLakeSensorWarningRange : ISensorWarningRange
    {
        public IntelCometLakeSensorWarningRange()
        {
            // Voltage
            int count = 0;
            // The count comes from the enum's names, not from the cases in the switch. It equals
            // the number of entries the list Get returns only while each enum member has a case
            // there.
            count = Enum.GetNames(typeof(IntelCometLakeVoltageTypes)).Length;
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

        /// <summary>
        /// Assigned only in the constructor; the protected setter leaves room for a derived class
        /// to change it.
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

        /// <summary>
        /// Works on the caller's list and never replaces it. A None type or a null list returns at
        /// once without touching anything. Every other type empties the list, and only Voltage
        /// refills it.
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

            // The clear runs before the Voltage check, so asking for Temperature, for example,
            // hands back an empty list even if the caller passed one already filled.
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
        /// Starts from null so that a None type, another non-voltage type or an unknown id all end
        /// with the out value null rather than unassigned.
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
                // Any ushort casts to the enum without an error. For example, an id equal to the
                // numeric value of PCHCore selects that case, and the returned DeviceUUID is that
                // same number again through Convert.ToUInt16. An id with no case gives null.
                IntelCometLakeVoltageTypes voltageType = (IntelCometLakeVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }

        /// <summary>
        /// The order follows Enum.GetValues, which sorts by underlying value, so reordering the
        /// switch cases does not change the list order.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A second clear, so this method also starts from an empty list when called directly
            // rather than from Get.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            IntelCometLakeVoltageTypes[] voltageTypes = (IntelCometLakeVoltageTypes[])Enum.GetValues(typeof(IntelCometLakeVoltageTypes));

            foreach (IntelCometLakeVoltageTypes voltageType in voltageTypes)
            {
                WarningRangeParameter warningRangeParameter;
                this.RetriveVoltageRange(voltageType, out warningRangeParameter);

                // Null means the member has no case, and such members are left out of the list.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }

        /// <summary>
        /// Each case creates a parameter, stamps it with the member's numeric id, selects mode
        /// Both, and gives a ValueRange span and a SelectionRange window inside that span, both at
        /// Precision 1000. ValueRange and SelectionRange are set member by member, so a new
        /// WarningRangeParameter has to hold them already. Without a default case, an unknown
        /// member keeps the null assigned at the start.
        /// </summary>
        private void RetriveVoltageRange(IntelCometLakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                // The span 0 to 3000 holds 30 steps of Increment 100, and the window 0 to 1800
                // starts on the base.
                case IntelCometLakeVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.CPU_VCore);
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

                // 2000 to 4000 is 20 increments, and the window 2900 to 3900 ends 100 short of the
                // maximum.
                case IntelCometLakeVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.Positive3);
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

                // The largest values here: 10000 to 14000 is 40 increments, and the window 10200
                // to 13800 is 200 in from both ends.
                case IntelCometLakeVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.Positive12);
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

                // 3000 to 6000 is 30 increments, and the window 4500 to 5500 is 1000 wide.
                case IntelCometLakeVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.Positive5);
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

                // CPU_VAXG repeats the CPU_VCore numbers exactly, but as a separate object, so one
                // can be edited without the other.
                case IntelCometLakeVoltageTypes.CPU_VAXG:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.CPU_VAXG);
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

                // The window 800 to 1500 inside 0 to 3000 is shared by value with CPU_VCCIO below.
                case IntelCometLakeVoltageTypes.CPU_VCCSA:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.CPU_VCCSA);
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

                // A base of 1000 and a maximum of 3000 give 20 increments, and the window 1200 to
                // 1500 is 300 wide.
                case IntelCometLakeVoltageTypes.DDR:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.DDR);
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

                case IntelCometLakeVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.CPU_VCCIO);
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

                // Base 100 makes the span 2900, or 29 increments of 100. The window 400 to 1000
                // has the lowest lower bound of the nonzero windows here.
                case IntelCometLakeVoltageTypes.DDRVTT:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.DDRVTT);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 400;             // Minimum device range
                        pWarningRangeParameter.SelectionRange.UpperValue = 1000;            // Maximum device range
                    }
                    break;

                // Same base of 100 as DDRVTT, with the window moved up to 800 to 1300.
                case IntelCometLakeVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.PCHCore);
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

                // 1000 to 5000 is 40 increments, and the window 2000 to 3000 is 1000 wide. This is
                // the last case, so members past it in the enum without their own case return
                // null.
                case IntelCometLakeVoltageTypes.DDRVPP:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeVoltageTypes.DDRVPP);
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
