/*
 * Supplies voltage warning ranges for one board family. Each handled voltage type maps to a fixed
 * pair of ranges: an outer ValueRange (base, maximum, step) and an inner SelectionRange (lower and
 * upper bound). The constructor only sets the per-category counts, taking VoltageCount from the
 * enum's name count and, for large group numbers, from the parsed board description. The list Get
 * walks every enum value through the per-type switch, while the single Get casts a device ID to
 * the enum and runs the same switch. Nothing is shared between calls beyond the counts, and each
 * call builds new parameter objects.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Amd.AM5
{
    /// <summary>
    /// Only voltages are described here; the other four counts stay 0, and requests for any sensor
    /// type other than Voltage yield nothing.
    /// </summary>
    internal class AmdAm5Ax670SeriesSensorWarningRange : ISensorWarningRange
    {
        #region "Constructor"
        /// <summary>
        /// Passing 0 means the group number is never above ushort.MaxValue, so VoltageCount ends up
        /// as the full number of names in AmdAm5Ax670SeriesVoltageTypes.
        /// </summary>
        public AmdAm5Ax670SeriesSensorWarningRange()
            : this(0UL)
        {

        }

        public AmdAm5Ax670SeriesSensorWarningRange(ulong motherboardGroupNumber)
        {
            // counter becomes the number of enum names and serves both as the default VoltageCount
            // and as the upper bound a parsed board description may not exceed.
            int counter = 0;
            MotherboardGroupIdentificationBasicDescription motherboardGroupIdentificationBasicDescription = null;

            // Frequency
            FrequencyCount = 0;

            // Temperature
            TemperatureCount = 0;

            // Fan
            FanCount = 0;

            // Power Consumption
            PowerConsumptionCount = 0;

            // Voltage
            VoltageCount = 0;
            counter = Enum.GetNames(typeof(AmdAm5Ax670SeriesVoltageTypes)).Length;

            // Group numbers 0 through 65535 skip parsing and take the enum count; only larger
            // values are decoded into a board description.
            if (motherboardGroupNumber > ushort.MaxValue)
            {
                /// Legacy mainboard's sku identification information mapping to the Sensor Server profile 
                MotherboardGroupBasicParser.ToDescription(motherboardGroupNumber, out motherboardGroupIdentificationBasicDescription);

                // Use predefined value if information loss from the default value
                if (motherboardGroupIdentificationBasicDescription.VoltageInputCount == 0 || motherboardGroupIdentificationBasicDescription.VoltageInputCount > counter)
                {
                    // Example: with 9 enum names, a description reporting 0 or 12 inputs gives
                    // VoltageCount 9, while one reporting 6 gives 6.
                    VoltageCount = counter;
                }
                else
                {
                    // Reached only when the description reports between 1 and counter inputs
                    // inclusive, so VoltageCount never exceeds the enum's name count on this path.
                    VoltageCount = motherboardGroupIdentificationBasicDescription.VoltageInputCount;
                }
            }
            else
            {
                VoltageCount = counter;
            }

        }
        #endregion

        #region "Public Properties"
        /// <summary>
        /// Number of voltage inputs as settled by the constructor; the Get methods do not read it,
        /// and the list overload covers every enum value the switch handles.
        /// </summary>
        public int VoltageCount
        {
            get;
            protected set;
        }

        /// <summary>
        /// Frequency, temperature, fan and power counts are set to 0 in the constructor and nothing
        /// here changes them afterwards; only a derived class could, through the protected setter.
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

        /// <summary>
        /// Get all voltage list
        /// </summary>
        /// <param name="pWarningRangeParameters"></param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Check arguments validity
            if (sensorType == SensorTypes.None) { return; }
            // A null list is left null and the call returns silently, since the list is passed by
            // ref but never created here.
            if (pWarningRangeParameters == null) { return; }

            // Any caller entries are dropped first, so on return the list holds only ranges from
            // this class; for non-voltage sensor types it ends up empty.
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }

            if (sensorType == SensorTypes.Voltage) { RetriveVoltageRange(ref pWarningRangeParameters); }
            else
            {
                // Do Noting
                ;
            }
        }

        /// <summary>
        /// Looks up a single range by device ID; the out value stays null for SensorTypes.None, any
        /// non-voltage type, or an ID that matches no handled voltage case.
        /// </summary>
        public void Get(SensorTypes sensorType, ushort deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None) { return; }

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast accepts any ushort without checking that it is a defined member;
                // undefined IDs fall through to the switch default and produce null.
                AmdAm5Ax670SeriesVoltageTypes voltageType = (AmdAm5Ax670SeriesVoltageTypes)deviceUUID;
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

        /// <summary>
        /// Fills the list with one range per enum value that the switch handles, in the order
        /// Enum.GetValues returns them, which is ascending by unsigned value rather than the order
        /// of the switch cases.
        /// </summary>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clears again so this method yields a fresh list even when handed one that still has
            // entries.
            if (pWarningRangeParameters.Count > 0) { pWarningRangeParameters.Clear(); }
            AmdAm5Ax670SeriesVoltageTypes[] voltageTypes = (AmdAm5Ax670SeriesVoltageTypes[])Enum.GetValues(typeof(AmdAm5Ax670SeriesVoltageTypes));

            foreach (AmdAm5Ax670SeriesVoltageTypes itemVoltageType in voltageTypes)
            {
                WarningRangeParameter warningRangeParameter;
                RetriveVoltageRange(itemVoltageType, out warningRangeParameter);
                // Enum members without a case come back null and are skipped, so the list can be
                // shorter than the enum.
                if (warningRangeParameter != null) { pWarningRangeParameters.Add(warningRangeParameter); }
            }
        }

        /// <summary>
        /// Central table of ranges: each case builds a new parameter object, so a caller can change
        /// what it receives without affecting later calls.
        /// </summary>
        private void RetriveVoltageRange(AmdAm5Ax670SeriesVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            pWarningRangeParameter = null;

            switch (voltageType)
            {
                case AmdAm5Ax670SeriesVoltageTypes.CPU_VCore:
                    {
                        // DeviceUUID is the enum converted back to ushort, so a range fetched
                        // through the single Get carries the same ID it was requested with.
                        pWarningRangeParameter = new WarningRangeParameter();

                        /// The amd voltage is using hardware monitor that does scaling and shifting.
                        /// If this program sets the properties, the HardwareMonitor must to disable shifting and scaling functions. 
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        // CPU_VCore spans 0 to 5000 in steps of 100, that is 50 steps, and the
                        // selection bounds 650 and 1500 lie within that span.
                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500U;
                    }
                    break;

                // Positive3 spans 2000 to 4000 (20 steps of 100), with the selection 2900 to 3900
                // inside it, 100 below the maximum.
                case AmdAm5Ax670SeriesVoltageTypes.Positive3:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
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

                // Positive12 spans 10000 to 14000 (40 steps of 100); the selection 10200 to 13800
                // sits 200 inside each end.
                case AmdAm5Ax670SeriesVoltageTypes.Positive12:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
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

                // Positive5 spans 4000 to 6000, with the selection 4500 to 5500 centred in it, 500
                // from each end.
                case AmdAm5Ax670SeriesVoltageTypes.Positive5:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 4000U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 6000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 4500U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 5500U;
                    }
                    break;

                // CPU_VCore_SOC uses exactly the same numbers as CPU_VCore.
                case AmdAm5Ax670SeriesVoltageTypes.CPU_VCore_SOC:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 650U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 1500U;
                    }
                    break;

                // CPU_VCore_Misc keeps the CPU_VCore selection of 650 to 1500 but caps the outer
                // span at 3000 instead of 5000.
                case AmdAm5Ax670SeriesVoltageTypes.CPU_VCore_Misc:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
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

                // PM_VCC18 and CPU_VDD18 share identical ranges: outer 0 to 5000, selection 1000
                // to 3000.
                case AmdAm5Ax670SeriesVoltageTypes.PM_VCC18:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000U;
                    }
                    break;

                case AmdAm5Ax670SeriesVoltageTypes.CPU_VDD18:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 0;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000U;
                    }
                    break;

                // PM_VDD1V differs from the two entries above only in its outer base of 400,
                // giving 46 steps of 100 up to 5000.
                case AmdAm5Ax670SeriesVoltageTypes.PM_VDD1V:
                    {
                        pWarningRangeParameter = new WarningRangeParameter();
                        pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(voltageType);
                        pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                        pWarningRangeParameter.ValueRange.Precision = 1000U;
                        pWarningRangeParameter.ValueRange.Increment = 100U;
                        pWarningRangeParameter.ValueRange.BaseValue = 400U;
                        pWarningRangeParameter.ValueRange.MaximumValue = 5000U;

                        pWarningRangeParameter.SelectionRange.Precision = 1000U;
                        pWarningRangeParameter.SelectionRange.LowerValue = 1000U;
                        pWarningRangeParameter.SelectionRange.UpperValue = 3000U;
                    }
                    break;

                // Values without a case return with the out parameter still null, which the list
                // builder skips and the single Get passes on to its caller.
                default:
                    return;
            }
        }
        #endregion
    }
}
