/*
 * Supplies fixed voltage warning ranges for another board profile and reports how many voltage
 * entries it exposes. The constructor sets five counts once, with only voltage nonzero. A list
 * request clears the caller's list, walks IntelCoffeeLakeVoltageTypes in value order, and keeps
 * each non-null entry that the per-rail switch builds. A single request casts the caller's numeric
 * id to the enum and runs the same switch. Every call builds new objects, so nothing returned is
 * shared between callers.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake
{
    /// <summary>
    /// The only state is the five counts, and the ranges are constants in a switch, so repeated
    /// calls on one instance always return equal data.
    /// </summary>
    internal class IntelCoffeeLakeSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// VoltageCount is counted from the enum's declared names, not from the switch cases. A
        /// name with no case raises this count but adds nothing to the list Get returns.
        /// </summary>
        public IntelCoffeeLakeSensorWarningRange()
        {
            int namesCount = 0;
            namesCount = Enum.GetNames(typeof(IntelCoffeeLakeVoltageTypes)).Length;

            //Warning
            VoltageCount = namesCount;
            // Zero for every other sensor kind, matching Get, which builds entries only for
            // SensorTypes.Voltage.
            FrequencyCount = 0;
            TemperatureCount = 0;
            FanCount = 0;
            PowerConsumptionCount = 0;
        }
        #region Properties
        /// <summary>
        /// Protected setters limit changes to this class or a subclass. Nothing here writes the
        /// counts after the constructor.
        /// </summary>
        public int VoltageCount { get; protected set; }
        public int FrequencyCount { get; protected set; }
        public int TemperatureCount { get; protected set; }
        public int FanCount { get; protected set; }
        public int PowerConsumptionCount { get; protected set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Refills the caller's list with the ranges of every rail of the requested sensor type. A
        /// null list or SensorTypes.None leaves everything untouched. Any other non-voltage type
        /// ends with an empty list, because the clear runs before the type check.
        /// </summary>
        public void Get(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // The None test runs before the null test, so a None request with a null list returns
            // without touching anything.
            if (sensorType == SensorTypes.None) { return; }
            if (pWarningRangeParameters == null) { return; }

            // Clear Before Parameters
            if (pWarningRangeParameters.Count > 0)
            {
                // The list is emptied in place, so every holder of that reference sees the old
                // entries gone even when no new ones follow.
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // Retrived Voltage Sensor Warning Range Data
                RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }
        /// <summary>
        /// Looks up one rail by its numeric id. The out value is set to null first, so the caller
        /// gets null for SensorTypes.None, a non-voltage type, or an id with no case.
        /// </summary>
        public void Get(Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            // Returns with the null set just above, and a non-voltage type reaches the same result
            // by skipping the branch below.
            if (sensorType == SensorTypes.None) { return; }
            if (sensorType == SensorTypes.Voltage)
            {
                // Any ushort is accepted by the cast. A number matching no case goes to default,
                // and the caller gets null rather than an exception.
                IntelCoffeeLakeVoltageTypes voltageType = (IntelCoffeeLakeVoltageTypes)deviceUUID;
                // Retrived Voltage Sensor Warning Range Data
                RetriveVoltageRange(voltageType, out pWarningRangeParameter);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Clears again so this overload does not rely on the caller's clear. Members whose switch
        /// result is null are skipped, so the list can hold fewer entries than VoltageCount.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // Voltage Types
            IntelCoffeeLakeVoltageTypes[] voltageTypes = (IntelCoffeeLakeVoltageTypes[])Enum.GetValues(typeof(IntelCoffeeLakeVoltageTypes));

            // Loope for Getting Voltage Informations
            foreach (IntelCoffeeLakeVoltageTypes voltageType in voltageTypes)
            {
                // Enum.GetValues yields members sorted by underlying value, and entries are
                // appended in that order rather than the order of the cases below.
                WarningRangeParameter warningRangeParameter;

                RetriveVoltageRange(voltageType, out warningRangeParameter);

                // Skipping nulls keeps members without a case out of the caller's list instead of
                // adding empty slots.
                if (warningRangeParameter != null)
                {
                    pWarningRangeParameters.Add(warningRangeParameter);
                }
            }
        }
        /// <summary>
        /// Creates a fresh parameter per call. ValueRange holds BaseValue, MaximumValue and
        /// Increment 100, and SelectionRange holds LowerValue and UpperValue. Every case keeps
        /// Lower and Upper inside Base and Maximum, and both Precision values are 1000.
        /// </summary>
        private void RetriveVoltageRange(IntelCoffeeLakeVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Initial
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelCoffeeLakeVoltageTypes.CPU_VCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // Convert.ToUInt16 reads the enum's underlying number and throws
                        // OverflowException when it is outside 0 to 65535. This is the same number
                        // the single Get casts back from deviceUUID.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.CPU_VCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        // LowerValue equals BaseValue here, so the selection starts at the bottom
                        // of the range: 0 to 1800 covers 18 of the 30 increments from 0 to 3000.
                        pWarningRangeParameter.SelectionRange.LowerValue = 0;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.Positive3);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 2000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 4000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.Positive12);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Base 10000 to maximum 14000 gives 40 increments of 100. The selection
                        // from 10200 to 13800 leaves 2 increments free at each end.
                        pWarningRangeParameter.ValueRange.BaseValue = 10000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 14000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.Positive5);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Base 3000 and maximum 6000 give 30 increments. The selection from 4500
                        // to 5500 is 10 increments wide and centred at 5000.
                        pWarningRangeParameter.ValueRange.BaseValue = 3000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.CPU_VCCGT:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        // The numbers are the same as CPU_VCore, but in a separate case, so
                        // changing one leaves the other as it is.
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.CPU_VCCGT);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 0;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.CPU_VCCSA:
                    {

                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.CPU_VCCSA);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The outer range is 0 to 3000, and the selection from 800 to 1500 covers
                        // 7 increments of 100.
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.VDDQ:
                    {

                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.VDDQ);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The narrowest selection in this table: 1200 to 1500 is only 3
                        // increments, inside a range of 1000 to 3000.
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.CPU_VCCIO:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.CPU_VCCIO);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Identical to CPU_VCCSA, but kept as its own case, so edits do not carry
                        // across.
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.DDRVTT:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.DDRVTT);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // BaseValue 100 gives (3000 - 100) / 100 = 29 increments. The selection
                        // from 400 to 1000 sits near the bottom of that range.
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 400;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1000;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.PCHCore:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.PCHCore);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // The outer range matches DDRVTT, 100 to 3000, but the selection moves up
                        // to 800 to 1300, which is 5 increments.
                        pWarningRangeParameter.ValueRange.BaseValue = 100;
                        pWarningRangeParameter.ValueRange.MaximumValue = 3000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 800;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1300;
                    }
                    break;
                case IntelCoffeeLakeVoltageTypes.DDRVPP:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCoffeeLakeVoltageTypes.DDRVPP);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;
                        pWarningRangeParameter.ValueRange.Precision = 1000;
                        pWarningRangeParameter.ValueRange.Increment = 100;
                        // Base 1000 to maximum 5000 is 40 increments. The selection from 2000 to
                        // 3000 covers the 10 increments after the first 10.
                        pWarningRangeParameter.ValueRange.BaseValue = 1000;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000;
                        pWarningRangeParameter.SelectionRange.Precision = 1000;
                        pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000;
                    }
                    break;
                // Reached by members without a case and by numbers cast from ids that match no
                // member. The out value stays null from the assignment at the top.
                default:
                    {
                    }
                    break;
            }
        }
        #endregion
    }
}
