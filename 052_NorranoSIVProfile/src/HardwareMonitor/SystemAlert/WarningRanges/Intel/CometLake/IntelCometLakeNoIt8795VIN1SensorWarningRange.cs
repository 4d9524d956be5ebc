/*
 * Supplies voltage warning-range settings by mapping each member of
 * IntelCometLakeNoIt8795VIN1VoltageTypes to a fixed, hard-coded WarningRangeParameter. Both public
 * Get overloads lead into the private per-type switch. The list overload runs every enum value
 * through it and keeps the non-null results, while the single overload casts a device UUID to the
 * enum and asks for just that entry. Only voltage is populated: the constructor reports zero
 * frequency, temperature, fan and power entries, and any other sensor type yields an empty list or
 * a null parameter. The only state is those counts, so calls can come in any order.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;


namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake
{
    /// <summary>
    /// 實作 <see cref="ISensorWarningRange"/> 介面，代表 Intel Comet Lake 平台且不支援 IT8795 上的 VIN1 Sensor 警告範圍設置值。
    /// </summary>
    internal class IntelCometLakeNoIt8795VIN1SensorWarningRange : ISensorWarningRange
    {
        #region 實作 ISensorWarningRange 的方法及屬性。

        /// <summary>
        /// 建構初始化。
        /// </summary>
        public IntelCometLakeNoIt8795VIN1SensorWarningRange()
        {
            // VoltageCount comes from the number of enum names rather than a literal, so it
            // follows the enum. Adding a member raises the count, but Get only returns an entry
            // for that member once the switch below has a matching case.
            int lvNameCount = 0;


            lvNameCount = Enum.GetNames(typeof(IntelCometLakeNoIt8795VIN1VoltageTypes)).Length;
            this.VoltageCount = lvNameCount;

            // The other counts are fixed at zero because neither Get overload builds ranges for
            // any sensor type other than Voltage.
            this.FrequencyCount = 0;

            this.TemperatureCount = 0;

            this.FanCount = 0;

            this.PowerConsumptionCount = 0;
        }



        #region Public Properties.

        /// <summary>
        /// 設置或取得電壓資訊的個數。
        /// </summary>
        public int VoltageCount { get; protected set; }

        /// <summary>
        /// 設置或取得頻率的警告範圍資訊的個數。
        /// </summary>
        public int FrequencyCount { get; protected set; }

        /// <summary>
        /// 設置或取得溫度資訊的個數。
        /// </summary>
        public int TemperatureCount { get; protected set; }

        /// <summary>
        /// 設置或取得風扇轉速的警告範圍資訊的個數。
        /// </summary>
        public int FanCount { get; protected set; }

        /// <summary>
        /// 設置或取得電源消耗資訊期。
        /// </summary>
        public int PowerConsumptionCount { get; protected set; }

        #endregion


        /// <summary>
        /// 取得指定類型的 Sensor 警告範圍設置值的集合。
        /// </summary>
        /// <param name="sensorType"> 指定硬體監控功能 Sensor 的類型。</param>
        /// <param name="pWarningRangeParameters"> 指定要設置警告範圍清單的參數。</param>
        public void Get(SensorTypes sensorType, ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // SensorTypes.None returns before the list is touched, so the caller's existing
            // entries survive; every other sensor type reaches the Clear below.
            if (sensorType == SensorTypes.None)
                return;

            // A null list is ignored rather than replaced, so the caller's variable stays null and
            // no exception is raised.
            if (pWarningRangeParameters == null)
                return;

            // Clearing first means the list holds only the results of this call; for a non-voltage
            // type such as a fan, the caller ends up with an empty list.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if(sensorType == SensorTypes.Voltage)
            {
                // The list is filled in place, so the caller's own instance receives the entries
                // even though the reference is never reassigned.
                this.RetriveVoltageRange(ref pWarningRangeParameters);
            }
        }


        /// <summary>
        /// 取得指定類型的 Sensor 警告範圍設置值的集合。
        /// </summary>
        /// <param name="sensorType"> 指定硬體監控功能 Sensor 的類型。</param>
        /// <param name="deviceUUID"> 指定裝置的 UUID。</param>
        /// <param name="pWarningRangeParameter"> 指輸出警告範圍設置值的參數參考。</param>
        public void Get(SensorTypes sensorType, UInt16 deviceUUID, out WarningRangeParameter pWarningRangeParameter)
        {
            // Setting the out value to null up front means each early return, and each UUID
            // without a matching case, hands back null.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // The cast does no range check. A UUID equal to no member's numeric value still
                // converts, then matches no case in the switch and leaves the result null instead
                // of throwing.
                IntelCometLakeNoIt8795VIN1VoltageTypes lvVoltageType = (IntelCometLakeNoIt8795VIN1VoltageTypes)deviceUUID;

                this.RetriveVoltageRange(lvVoltageType, out pWarningRangeParameter);
            }
        }

        #endregion


        #region 私有方法區。

        /// <summary>
        /// 取得 Sensor 的電壓警告範圍設置值。
        /// </summary>
        /// <param name="pWarningRangeParameters"> 指定要設置警告範圍清單的參數。</param>
        private void RetriveVoltageRange(ref List<WarningRangeParameter> pWarningRangeParameters)
        {
            // Clearing here keeps this helper from depending on Get having already emptied the
            // list.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }


            // Enum.GetValues returns members sorted by their numeric values, so the list follows
            // the enum's value order, not the order of the cases in the switch below.
            foreach (IntelCometLakeNoIt8795VIN1VoltageTypes lvType in Enum.GetValues(typeof(IntelCometLakeNoIt8795VIN1VoltageTypes)))
            {
                WarningRangeParameter lvWarningParam;


                this.RetriveVoltageRange(lvType, out lvWarningParam);

                // Members with no case come back null and are skipped, so the list can be shorter
                // than VoltageCount. The switch below has ten cases, and the two counts agree only
                // if the enum has no members beyond those.
                if (lvWarningParam != null)
                {
                    pWarningRangeParameters.Add(lvWarningParam);
                }
            }
        }


        /// <summary>
        /// 取得指定電壓類型的 Sensor 警告範圍設置值。
        /// </summary>
        /// <param name="voltageType"> 指定電壓的類型。</param>
        /// <param name="pWarningRangeParameter"> 指輸出警告範圍設置值的參數參考。</param>
        private void RetriveVoltageRange(IntelCometLakeNoIt8795VIN1VoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Starting from null means a voltage type absent from the switch falls through and
            // returns null, which the list helper then filters out.
            pWarningRangeParameter = null;

            // Every case builds a new WarningRangeParameter with the same layout. DeviceUUID is
            // the member's numeric value, and both ranges use Precision 1000. The value span runs
            // from BaseValue to MaximumValue in steps of 100, and the selection bounds lie inside
            // that span. Because each call creates a fresh object, a caller can modify a returned
            // parameter without affecting later calls.
            switch (voltageType)
            {
                case IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCore:
                    #region CPU VCore

                    pWarningRangeParameter = new WarningRangeParameter();
                    // Convert.ToUInt16 on the enum stores its underlying numeric value, the same
                    // number the public Get casts back, so a UUID read from a returned parameter
                    // finds this case again. A member value outside 0..65535 would make Convert
                    // throw OverflowException.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // Worked example: the span 0..3000 with an increment of 100 gives (3000 − 0) /
                    // 100 = 30 increments.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    // The selection 0..1800 starts exactly at BaseValue, covering the lower 1800
                    // of the 3000-wide span.
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.Positive3:
                    #region Positive 3.3 V

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // This span does not start at zero: 2000..4000 is 2000 wide, or 20 increments,
                    // and the selection 2900..3900 inside it is 1000 wide.
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.Positive12:
                    #region Positive 12 V

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // These are the highest values in the class. The span 10000..14000 is 40
                    // increments wide, and the selection 10200..13800 leaves 200 of margin at each
                    // end.
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.Positive5:
                    #region Positive 5 V

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // The span 3000..6000 is 30 increments wide. The selection 4500..5500 sits
                    // 1500 above the base and 500 below the maximum.
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VAXG:
                    #region CPU VAXG

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VAXG);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // CPU_VAXG uses exactly the same numbers as CPU_VCore; the two cases differ
                    // only in the member, and so the DeviceUUID, they write.
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 0;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1800;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA:
                    #region CPU VCCSA

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The selection 800..1500 is 700 wide, seven increments, and starts 800 above
                    // BaseValue; CPU_VCCIO below uses the same bounds.
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.DDR12V:
                    #region DDR 1.2 V

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.DDR12V);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1200;
                    // At 1200..1500, this is the narrowest selection in the class: 300 wide, or
                    // three increments of 100.
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO:
                    #region CPU VCCIO

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1500;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.PCHCore:
                    #region PCH Core

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.PCHCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // This is the only span here starting at 100 rather than at zero or a
                    // thousands value; 100..3000 is 29 increments of 100.
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1300;

                    #endregion
                    break;
                case IntelCometLakeNoIt8795VIN1VoltageTypes.DDRVPP:
                    #region DDR VPP

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelCometLakeNoIt8795VIN1VoltageTypes.DDRVPP);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // The span 1000..5000 is 4000 wide, the same width as the Positive12 span,
                    // while its selection 2000..3000 is 1000 wide.
                    pWarningRangeParameter.ValueRange.BaseValue = 1000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 5000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3000;

                    #endregion
                    // No default branch is needed: any member not named above leaves the result at
                    // the null set at the top of the method.
                    break;
            }
        }

        #endregion
    }
}
