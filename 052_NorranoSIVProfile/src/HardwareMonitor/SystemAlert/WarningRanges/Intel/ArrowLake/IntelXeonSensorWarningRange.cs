/*
 * Supplies fixed voltage warning-range settings for one Xeon board configuration through the
 * ISensorWarningRange interface. The constructor counts the names in the voltage enum and sets
 * every other sensor count to zero. The list form of Get clears the caller's list and fills it by
 * running every enum value through a per-type switch. The single form casts the device id to the
 * same enum and uses the same switch. Each call builds new parameter objects, and non-voltage
 * sensor types produce no entries. Most types step in hundredths of the shared 1000 precision, but
 * some use increments of 50 or 5 for narrow ranges.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System;
using System.Collections.Generic;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.ArrowLake
{

    internal class IntelXeonSensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// Only the voltage count is non-zero, which matches the only sensor type that Get answers.
        /// </summary>
        public IntelXeonSensorWarningRange()
        {
            int typeCount = 0;
            // This counts the enum's declared names, not the switch cases, so an enum member
            // without a case raises VoltageCount but never reaches the list.
            typeCount = Enum.GetNames(typeof(IntelXeonVoltageTypes)).Length;
            this.VoltageCount = typeCount;

            this.FrequencyCount = 0;
            this.TemperatureCount = 0;
            this.FanCount = 0;
            this.PowerConsumptionCount = 0;
        }

        #region ISensorWarningRange Members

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

        public bool bXeon
        {
            get;
            protected set;
        }

        /// <summary>
        /// Fills the caller's existing list in place; the list object itself is reused, not
        /// replaced.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A None request returns before the clear below, so the caller's list keeps its
            // previous contents.
            if (SensorTypes.None == sensorType)
            {
                return;
            }

            // A null list is ignored rather than allocated, so callers must pass a list of their
            // own.
            if (null == pWarningRangeParameters)
            {
                return;
            }

            // Any sensor type other than None is cleared here, so a non-voltage request leaves an
            // empty list, not stale entries.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (SensorTypes.Voltage == sensorType)
            {
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }

        /// <summary>
        /// Looks up one entry by device id, which is treated as the underlying value of the Xeon
        /// voltage enum.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Set before any check so every return path leaves a defined null, as the out
            // parameter requires.
            pWarningRangeParameter = null;

            if (SensorTypes.None == sensorType)
            {
                return;
            }

            if (SensorTypes.Voltage == sensorType)
            {
                // The cast does not validate the id; an id with no matching case leaves the result
                // null.
                IntelXeonVoltageTypes ItemIndex = (IntelXeonVoltageTypes)deviceUUID;
                this.RetriveVoltageRange(ItemIndex, out pWarningRangeParameter);
            }
        }

        #endregion


        /// <summary>
        /// Get the parameters of each support Voltage type and put in to the list
        /// </summary>
        /// <param name="pWarningRangeParameters"></param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Cleared here too, so this method starts from an empty list even when it is called on
            // its own.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // GetValues yields the members sorted by underlying value, so list order follows the
            // enum values rather than the switch order.
            IntelXeonVoltageTypes[] Types = (IntelXeonVoltageTypes[])Enum.GetValues(typeof(IntelXeonVoltageTypes));
            foreach (var Type in Types)
            {
                WarningRangeParameter pParameter = null;
                this.RetriveVoltageRange(Type, out pParameter);
                // Types without a case come back null and are left out, so the list may be shorter
                // than VoltageCount.
                if (null != pParameter)
                {
                    pWarningRangeParameters.Add(pParameter);
                }
            }
        }

        /// <summary>
        /// Retrive the specific parameter acording the IntelXeonVoltageTypes's key
        /// </summary>
        /// <param name="voltageType"></param>
        /// <param name="pWarningRangeParameter"></param>
        private void RetriveVoltageRange(IntelXeonVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // The null default covers any enum value that no case handles.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelXeonVoltageTypes.CPU_VCCIN:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.CPU_VCCIN);
                    // Each case creates a new object and fills the same fields with Both and a
                    // precision of 1000; only the range numbers vary by type.
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 50;
                    pWarningRangeParameter.ValueRange.BaseValue = 1500;
                    // Worked example: an increment of 50 over 1500 to 2000 gives (2000 - 1500) /
                    // 50 = 10 steps, and the selection of 1600 to 1880 lies inside that span.
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1600;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1880;
                    break;

                case IntelXeonVoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2500;
                    // 2500 to 4000 is (4000 - 2500) / 100 = 15 steps, with the selection of 2600
                    // to 3900 inside it.
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2600;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;

                case IntelXeonVoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 11000;
                    // 11000 to 13000 is 20 steps of 100, and the selection of 11200 to 12800 sits
                    // 200 inside each end.
                    pWarningRangeParameter.ValueRange.MaximumValue = 13000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 11200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 12800;
                    break;

                case IntelXeonVoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 4000;
                    // 4000 to 6000 is 20 steps of 100, and the selection of 4500 to 5500 is
                    // centred on 5000.
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;

                case IntelXeonVoltageTypes.CPU_VCCVNN:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.CPU_VCCVNN);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The selection lower bound of 0 equals the warning base, so there is no
                    // margin below it.
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    break;

                case IntelXeonVoltageTypes.PCH_0d82V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.PCH_0d82V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 600;
                    // This is a narrow range: 600 to 1200 is only (1200 - 600) / 100 = 6 steps,
                    // with the selection of 800 to 1100 inside it.
                    pWarningRangeParameter.ValueRange.MaximumValue = 1200;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1100;
                    break;

                case IntelXeonVoltageTypes.PCH_1d8V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.PCH_1d8V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1500;
                    // 1500 to 2200 gives (2200 - 1500) / 100 = 7 steps, and the selection of 1600
                    // to 2100 lies inside it.
                    pWarningRangeParameter.ValueRange.MaximumValue = 2200;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1600;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2100;
                    break;

                case IntelXeonVoltageTypes.VCCDHV:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.VCCDHV);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    // A base of 100 and a maximum of 2000 give (2000 - 100) / 100 = 19 steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;
                    break;

                case IntelXeonVoltageTypes.VCCINFAON:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.VCCINFAON);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    // An increment of 5 fits this tight span: (1180 - 1000) / 5 = 36 steps, and
                    // the selection of 1020 to 1155 lies inside it.
                    pWarningRangeParameter.ValueRange.Increment = 5;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 1180;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1020;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1155;
                    break;

                case IntelXeonVoltageTypes.VCCFAEHV:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.VCCFAEHV);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 5;
                    pWarningRangeParameter.ValueRange.BaseValue = 1730;
                    // With an increment of 5, the span from 1730 to 1900 is (1900 - 1730) / 5 = 34
                    // steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = 1900;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1700;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1890;
                    break;

                case IntelXeonVoltageTypes.VCCFAFIVRA:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelXeonVoltageTypes.VCCFAFIVRA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 5;
                    pWarningRangeParameter.ValueRange.BaseValue = 1700;
                    // 1700 to 1900 in steps of 5 is (1900 - 1700) / 5 = 40 steps, and the
                    // selection of 1710 to 1880 lies inside that span.
                    pWarningRangeParameter.ValueRange.MaximumValue = 1900;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1710;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1880;
                    break;
            }
        }
    }
}
