/*
 * Supplies fixed voltage warning-range settings for one board configuration through the
 * ISensorWarningRange interface. The constructor records how many names the voltage enum declares
 * and reports zero for frequency, temperature, fan and power. A caller can ask for the whole
 * voltage list, which runs every enum value through the per-type switch and keeps the non-null
 * results. A caller can also ask for one entry by device id, which is cast to the enum and looked
 * up in the same switch. Every call builds new parameter objects, and sensor types other than
 * voltage produce no entries.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System;
using System.Collections.Generic;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake
{
    internal class IntelAlderLakeNoIt8795VIN1SensorWarningRange : ISensorWarningRange
    {
        /// <summary>
        /// The counts are fixed when the object is built, and only the voltage count is non-zero,
        /// which matches the only sensor type that Get answers.
        /// </summary>
        public IntelAlderLakeNoIt8795VIN1SensorWarningRange()
        {
            int typeCount = 0;
            // This is the number of names the enum declares, not the number of switch cases, so an
            // enum member without a case still counts here but never appears in the list that Get
            // fills.
            typeCount = Enum.GetNames(typeof(IntelAlderLakeNoIt8795VIN1VoltageTypes)).Length;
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

        /// <summary>
        /// Fills the caller's existing list in place with one entry per voltage type that has a
        /// case; the list object is reused, not replaced.
        /// </summary>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // A None request returns before the clear below, so the caller's list keeps whatever
            // it already held.
            if (SensorTypes.None == sensorType)
            {
                return;
            }

            // A null list is ignored rather than created, so the caller must pass an allocated
            // list to get any results.
            if (null == pWarningRangeParameters)
            {
                return;
            }

            // Any sensor type other than None passes this clear, so asking for frequency or fan
            // data leaves an empty list rather than stale entries.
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
        /// Looks up a single entry by device id, which is treated as the voltage enum's underlying
        /// value.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Assigned first so that every early return leaves a defined null, as an out parameter
            // requires.
            pWarningRangeParameter = null;

            if (SensorTypes.None == sensorType)
            {
                return;
            }

            if (SensorTypes.Voltage == sensorType)
            {
                // The cast does no range check; an id that matches no case falls through the
                // switch and leaves the result null.
                IntelAlderLakeNoIt8795VIN1VoltageTypes ItemIndex = (IntelAlderLakeNoIt8795VIN1VoltageTypes)deviceUUID;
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
            // Cleared here as well, so this method also starts from an empty list when it is
            // reached without going through the public Get.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            // GetValues returns the members sorted by their underlying value, so the list order
            // follows the enum values, not the order of the switch cases.
            IntelAlderLakeNoIt8795VIN1VoltageTypes[] Types = (IntelAlderLakeNoIt8795VIN1VoltageTypes[])Enum.GetValues(typeof(IntelAlderLakeNoIt8795VIN1VoltageTypes));
            foreach (var Type in Types)
            {
                WarningRangeParameter pParameter = null;
                this.RetriveVoltageRange(Type, out pParameter);
                // Types with no case come back null and are skipped, so the list can hold fewer
                // entries than VoltageCount.
                if (null != pParameter)
                {
                    pWarningRangeParameters.Add(pParameter);
                }
            }
        }

        /// <summary>
        /// Retrive the specific parameter acording the IntelAlderLakeNoIt8795VIN1VoltageTypes's key
        /// </summary>
        /// <param name="voltageType"></param>
        /// <param name="pWarningRangeParameter"></param>
        private void RetriveVoltageRange(IntelAlderLakeNoIt8795VIN1VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // The null default stands for any enum value that no case handles.
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case IntelAlderLakeNoIt8795VIN1VoltageTypes.CPU_VCore:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.CPU_VCore);
                    // Each case builds a new object and fills the same fields in the same order
                    // with Both and a precision of 1000; only the range numbers differ between
                    // types.
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // Worked example: the warning range runs from 0 to 3000 in steps of 100, which
                    // is (3000 - 0) / 100 = 30 steps, and the selection range of 500 to 2500 lies
                    // inside it.
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2500;
                    break;
                case IntelAlderLakeNoIt8795VIN1VoltageTypes.Positive3:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    // Unlike CPU_VCore, this range does not start at zero: 2000 to 4000 is (4000 -
                    // 2000) / 100 = 20 steps, and the selection of 2900 to 3900 sits inside it.
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;
                    break;

                case IntelAlderLakeNoIt8795VIN1VoltageTypes.Positive12:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    // 10000 to 14000 gives (14000 - 10000) / 100 = 40 steps, and the selection of
                    // 10200 to 13800 sits 200 inside each end.
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;
                    break;

                case IntelAlderLakeNoIt8795VIN1VoltageTypes.Positive5:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    // 3000 to 6000 is 30 steps of 100, and the selection of 4500 to 5500 is
                    // centred on (4500 + 5500) / 2 = 5000.
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;
                    break;

                case IntelAlderLakeNoIt8795VIN1VoltageTypes.CPU_VAXG:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The selection lower bound of 0 equals the warning base, so it leaves no
                    // margin below that base.
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;
                    break;

                case IntelAlderLakeNoIt8795VIN1VoltageTypes.CPU_VCCIN_AUX:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.CPU_VCCIN_AUX);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // This is the same 0 to 3000 warning range as CPU_VCore and CPU_VAXG; only the
                    // selection bounds of 1500 to 2200 set it apart.
                    pWarningRangeParameter.SelectionRange.LowerValue = 1500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2200;
                    break;

                case IntelAlderLakeNoIt8795VIN1VoltageTypes.PCH_0d82V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.PCH_0d82V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The selection of 700 to 1700 is the same as CPU_1d05V's, while the warning
                    // base here is 0 rather than 100.
                    pWarningRangeParameter.SelectionRange.LowerValue = 700;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1700;
                    break;

                case IntelAlderLakeNoIt8795VIN1VoltageTypes.CPU_1d05V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.CPU_1d05V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    // A base of 100 against a maximum of 3000 gives (3000 - 100) / 100 = 29 steps.
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 700;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1700;
                    break;

                case IntelAlderLakeNoIt8795VIN1VoltageTypes.PCH_1d8V:
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelAlderLakeNoIt8795VIN1VoltageTypes.PCH_1d8V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    //For warning range
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    // 1000 to 5000 is (5000 - 1000) / 100 = 40 steps, and the selection of 1500 to
                    // 2200 matches CPU_VCCIN_AUX's.
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    //For selecting range
                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2200;
                    break;

            }
        }
    }
}
