/*
 * Supplies voltage warning-range settings by mapping each member of IntelSkylakeXVoltageTypes to a
 * hard-coded WarningRangeParameter built in one private switch. The list form of Get runs every
 * enum value through that switch and collects the non-null results. The UUID form converts one
 * device UUID back to the enum and returns that single entry or null. Voltage is the only sensor
 * type handled; all other counts are zero, and other types produce an empty list or null. Apart
 * from those counts there is no state, so call order does not matter.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;


namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.GlacierFalls
{
    /// <summary>
    /// 實作 <see cref="ISensorWarningRange"/> 介面，代表 Intel SkyLake X 平台的 Sensor 警告範圍設置值。
    /// </summary>
    internal class IntelSkylakeXSensorWarningRange : ISensorWarningRange
    {
        #region 實作 ISensorWarningRange 的方法及屬性。

        /// <summary>
        /// 建構初始化。
        /// </summary>
        public IntelSkylakeXSensorWarningRange()
        {
            // The enum's name count sets VoltageCount. A new member therefore raises it at once,
            // but the member only appears in Get's results after a case for it is added to the
            // switch below.
            int lvNameCount = 0;


            lvNameCount = Enum.GetNames(typeof(IntelSkylakeXVoltageTypes)).Length;
            this.VoltageCount = lvNameCount;

            // These stay zero because no code here produces frequency, temperature, fan or power
            // ranges.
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
            // None leaves the caller's list exactly as it was, unlike other non-voltage types,
            // which are cleared below.
            if (sensorType == SensorTypes.None)
                return;

            // With no list to fill there is nothing to return; the method exits quietly instead of
            // allocating one.
            if (pWarningRangeParameters == null)
                return;

            // After this, the list contains only what this call adds, and it is empty for any type
            // other than Voltage.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }

            if (sensorType == SensorTypes.Voltage)
            {
                // Entries are added to the caller's existing list object rather than to a new one.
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
            // Pre-setting null guarantees a defined result on the None path, on non-voltage types
            // and on unmatched UUIDs.
            pWarningRangeParameter = null;

            if (sensorType == SensorTypes.None)
                return;

            if (sensorType == SensorTypes.Voltage)
            {
                // Any UInt16 converts here, even one matching no member; such a value reaches the
                // switch, hits no case and yields null.
                IntelSkylakeXVoltageTypes lvVoltageType = (IntelSkylakeXVoltageTypes)deviceUUID;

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
            // This helper empties the list itself, so its output never mixes with older entries
            // even without Get's Clear.
            if (pWarningRangeParameters.Count > 0)
            {
                pWarningRangeParameters.Clear();
            }


            // Enum.GetValues yields members in ascending numeric order, which fixes the order of
            // the returned list regardless of case order.
            foreach (IntelSkylakeXVoltageTypes lvType in Enum.GetValues(typeof(IntelSkylakeXVoltageTypes)))
            {
                WarningRangeParameter lvWarningParam;


                this.RetriveVoltageRange(lvType, out lvWarningParam);

                // Null results, from members without a case, are dropped. The list then equals
                // VoltageCount only if the enum has exactly the ten members handled below.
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
        private void RetriveVoltageRange(IntelSkylakeXVoltageTypes voltageType, out WarningRangeParameter pWarningRangeParameter)
        {
            // Null is the fallback for any member the switch does not name.
            pWarningRangeParameter = null;

            // Each case creates a fresh parameter whose DeviceUUID is the member's numeric value,
            // with Precision 1000 and Increment 100 on the ranges. In every case the selection
            // LowerValue..UpperValue falls within BaseValue..MaximumValue.
            switch (voltageType)
            {
                case IntelSkylakeXVoltageTypes.CPU_VCore:
                    #region CPU VCore

                    pWarningRangeParameter = new WarningRangeParameter();
                    // The stored UUID is the enum's numeric value, which the public Get casts
                    // straight back, so the round trip lands on this same case; Convert would
                    // throw OverflowException for a value outside 0..65535.
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    // This is the widest CPU span in the class: 0..4000, or (4000 − 0) / 100 = 40
                    // increments.
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // The selection 1000..2700 starts 1000 above BaseValue and stops 1300 below
                    // MaximumValue.
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2700;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.Positive3:
                    #region Positive 3.3 V

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive3);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 2000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 4000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 2900;
                    pWarningRangeParameter.SelectionRange.UpperValue = 3900;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.Positive12:
                    #region Positive 12 V

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive12);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // The span 10000..14000 and selection 10200..13800 leave an equal margin of
                    // 200 at each end.
                    pWarningRangeParameter.ValueRange.BaseValue = 10000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 14000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 10200;
                    pWarningRangeParameter.SelectionRange.UpperValue = 13800;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.Positive5:
                    #region Positive 5 V

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.Positive5);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 3000;
                    pWarningRangeParameter.ValueRange.MaximumValue = 6000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 4500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 5500;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.DRAMChannelCD:
                    #region DDR Channel C/D

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.DRAMChannelCD);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // The span 500..3000 gives 25 increments of 100, with the selection 1000..2000
                    // in its middle part.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.CPU_VCCSA:
                    #region CPU VCCSA

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCCSA);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // This span equals the DRAM channel spans, but the selection is narrower:
                    // 800..1400, six increments.
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1400;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.DRAMChannelAB:
                    #region DDR Channel A / B

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.DRAMChannelAB);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    // DRAMChannelAB repeats the DRAMChannelCD numbers exactly; only the DeviceUUID
                    // differs.
                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 500;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 1000;
                    pWarningRangeParameter.SelectionRange.UpperValue = 2000;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.CPU_Vcore:
                    #region CPU Vcore

                    // CPU_Vcore is a separate member from CPU_VCore above, with its own UUID, a
                    // 0..3000 span and a 500..1700 selection.
                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_Vcore);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 0;
                    pWarningRangeParameter.ValueRange.MaximumValue = 3000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 500;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1700;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.CPU_VCCIO:
                    #region CPU VCCIO

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_VCCIO);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    // The span 100..2000 is (2000 − 100) / 100 = 19 increments; the selection
                    // 800..1400 matches CPU_VCCSA.
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1400;

                    #endregion
                    break;
                case IntelSkylakeXVoltageTypes.CPU_MESH:
                    #region CPU MESH

                    pWarningRangeParameter = new WarningRangeParameter();
                    pWarningRangeParameter.DeviceUUID = Convert.ToUInt16(IntelSkylakeXVoltageTypes.CPU_MESH);
                    pWarningRangeParameter.SelectingRangeType = TuningSelectingRangeTypes.Both;

                    pWarningRangeParameter.ValueRange.Precision = 1000;
                    pWarningRangeParameter.ValueRange.Increment = 100;
                    pWarningRangeParameter.ValueRange.BaseValue = 100;
                    pWarningRangeParameter.ValueRange.MaximumValue = 2000;

                    pWarningRangeParameter.SelectionRange.Precision = 1000;
                    // This case shares the CPU_VCCIO span of 100..2000 and lower bound of 800, but
                    // its upper bound is 1600 instead of 1400.
                    pWarningRangeParameter.SelectionRange.LowerValue = 800;
                    pWarningRangeParameter.SelectionRange.UpperValue = 1600;

                    #endregion
                    // There is no default case: unlisted members return the null assigned at the
                    // method's start.
                    break;
            }
        }

        #endregion
    }
}
