/*
 * Handles a second set of Ax570 board groups whose placements and conversions differ from the
 * parent manager's. After the parent constructor runs, this constructor repeats the setup with
 * this class's own CheckSupport and CheckSupportStatus4SecondController, so IsSupported,
 * HealthNumber and the counts reflect only the five groups listed here. The first chip is always
 * an IT8688E. The second chip, an IT8795E6, exists only on the AORUS XTREME and Master groups and
 * exposes inputs 2, 4 and 5. Get lists placements from HealthNumber, and ToVoltageGain converts
 * readings per chip. The second-chip conversion keeps exactly the inputs that
 * Init3VoltageInput4IT879X places.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement
{
    /// <summary>
    /// AMD AM4 Ax570 系列重新整理後 電壓 輸入點 擺置管理器
    /// </summary>
    internal class AmdAm4Ax570SeriesRefreshVoltageInputPlacementManagement : AmdAm4Ax570SeriesVoltageInputPlacementManagement
    {
        /// <summary>
        /// AMD AM4 Ax570 系列重新整理後 電壓 輸入點 擺置管理器
        /// </summary>
        /// <param name="healthNumber"></param>
        #region public AmdAm4Ax570SeriesRefreshVoltageInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber) : base(healthNumber)
        public AmdAm4Ax570SeriesRefreshVoltageInputPlacementManagement(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthNumber) : base(healthNumber)
        {
            Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription motherboardIdDesc = null;
            List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> voltageInputPlacements = null;

            // The check calls this class's private CheckSupport, not the parent's. It overwrites
            // whatever the parent constructor set, so the parent's support list plays no part
            // here.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
                return;

            // GroupNumber and HealthNumber are set again, because the parent constructor may have
            // returned early or stored values for its own groups.
            GroupNumber = (UInt64)(healthNumber);
            HealthNumber = healthNumber;
            Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(GroupNumber, out motherboardIdDesc);
            VoltageInputCount = motherboardIdDesc.VoltageInputCount;

            // True only for the AORUS XTREME and both Master groups; the two STRIX groups have one
            // chip.
            IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(this.HealthNumber);

            voltageInputPlacements = new List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement>();

            // The first chip is fixed at IT8688E for every supported group. Its count comes from
            // the inherited builder.
            this.InitVoltageInput4IT868X(LowPinCount.ITE.ChipModels.IT8688E, ref voltageInputPlacements);
            FirstSuperIOVoltageInputCount = voltageInputPlacements.Count;

            if (this.IsSecondSuperIOExist)
            {
                // The scratch list is emptied so the second count is 3, the entries from
                // Init3VoltageInput4IT879X, and does not include the first chip's entries.
                voltageInputPlacements.Clear();
                this.InitVoltageInput4IT879XMGID8xxxxxxx(this.HealthNumber, LowPinCount.ITE.ChipModels.IT8795E6, ref voltageInputPlacements);
                SecondSuperIOVoltageInputCount = voltageInputPlacements.Count;
            }
        }
        #endregion

        /// <summary>
        /// 取得 目標裝置 所支援的電壓輸入點
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">電壓輸入點</param>
        #region public override void Get(Collections.Generic.List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pTargetTemperatureInputPlacements)
        public override void Get(ref List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            // A null list is left alone; otherwise it is cleared before the support check, so
            // unsupported boards get an empty list.
            if (pTargetTemperatureInputPlacements == null)
                return;

            if (pTargetTemperatureInputPlacements.Count > 0)
                pTargetTemperatureInputPlacements.Clear();

            if (!IsSupported)
                return;

            // Each of the five supported groups hits one branch. The STRIX groups list only the
            // first chip; the others list it first, followed by the three second-chip inputs.
            switch (HealthNumber)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570STRIXFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570STRIXFxByteNew01:
                    {
                        this.InitVoltageInput4IT868X(LowPinCount.ITE.ChipModels.IT8688E, ref pTargetTemperatureInputPlacements);
                    }
                    break;

                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNew:
                    {
                        this.InitVoltageInput4IT868X(LowPinCount.ITE.ChipModels.IT8688E, ref pTargetTemperatureInputPlacements);
                        this.Init3VoltageInput4IT879X(LowPinCount.ITE.ChipModels.IT8795E6, ref pTargetTemperatureInputPlacements);
                    }
                    break;

                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew01:
                    {
                        this.InitVoltageInput4IT868X(LowPinCount.ITE.ChipModels.IT8688E, ref pTargetTemperatureInputPlacements);
                        this.Init3VoltageInput4IT879X(LowPinCount.ITE.ChipModels.IT8795E6, ref pTargetTemperatureInputPlacements);
                    }
                    break;

            }
        }
        #endregion


        /// <summary>
        /// 將 指定主機板的 原始電壓 轉換為實體電壓值
        /// </summary>
        /// <param name="bFirstSuperIO">是否為第一顆 Super IO</param>
        /// <param name="sourceValues">來源數值</param>
        /// <param name="destinationValues">目標數值</param>
        /// <returns>轉換結果</returns>
        #region public override bool ToVoltageGain(bool bFirstSuperIO, Collections.Generic.List<float> sourceValues, ref Collections.Generic.List<float> destinationValues)
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            Boolean result = false;

            if (destinationValues == null)
                return result;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count == 0)
                return result;

            // The support check comes after clearing, so an unsupported board still returns an
            // empty destination along with false.
            if (!IsSupported)
                return result;

            if (bFirstSuperIO)
            {
                result = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                // Unlike the parent, the group is passed in explicitly. The second-chip conversion
                // applies no scale factor, only skipping and rounding.
                result = ToVoltageGain4SecondSuperIO(HealthNumber, sourceValues, ref destinationValues);
            }

            return result;
        }
        #endregion


        /// <summary>
        /// 初始化 IT879X 陣列
        /// </summary>
        /// <param name="targetSuperIoModel">指定晶片</param>
        /// <param name="pVoltageInputPlacements">輸出陣列</param>
        #region protected void Init3VoltageInput4IT879X(LowPinCount.ITE.ChipModels targetSuperIoModel, ref Collections.Generic.List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pVoltageInputPlacements)
        protected void Init3VoltageInput4IT879X(LowPinCount.ITE.ChipModels targetSuperIoModel, ref List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pVoltageInputPlacements)
        {
            // No null check is made here: callers must pass a non-null list, which Get and the
            // constructor do.
            LowPinCount.ITE.ChipModels selTargetSuperIoModel = targetSuperIoModel;

            // The second chip's listed inputs are 2, 4 and 5. These are the positions that
            // ToVoltageGain4SecondSuperIO keeps from a 6-value reading.
            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 2,
                Title = "Chipset Core",
                ChipModel = selTargetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 4,
                Title = "CPU VDD18",
                ChipModel = selTargetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 5,
                Title = "PM_CLDO12",
                ChipModel = selTargetSuperIoModel
            });
       }
        #endregion

        /// <summary>
        /// 初始化  IT879X 陣列
        /// </summary>
        /// <param name="targetSuperIoModel">指定晶片</param>
        /// <param name="pVoltageInputPlacements">輸出陣列</param>
        #region protected void InitVoltageInput4IT879XMGID8xxxxxxx(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthNumber, LowPinCount.ITE.ChipModels targetSuperIoModel, ref Collections.Generic.List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pVoltageInputPlacements)
        protected void InitVoltageInput4IT879XMGID8xxxxxxx(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthNumber, LowPinCount.ITE.ChipModels targetSuperIoModel, ref List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pVoltageInputPlacements)
        {
            // Only groups that have a second controller add placements; for any other group the
            // list is left unchanged. The placements are always built for IT8795E6.
            switch (healthNumber)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew01:
                    {
                        this.Init3VoltageInput4IT879X(LowPinCount.ITE.ChipModels.IT8795E6, ref pVoltageInputPlacements);
                    }
                    break;
            }

        }
        #endregion

        /// <summary>
        /// 輸入 健康號碼 以檢查 此次設定相依檔 是否有支援指定的 主機板
        /// </summary>
        /// <param name="healthNumber">健康號碼</param>
        /// <returns>檢查結果</returns>
        #region private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        private bool CheckSupport(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthNumber)
        {
            Boolean result = false; // 檢查結果

            // Exactly these five groups are supported; any other value, including the parent's
            // FxByteNotChecked groups, returns false.
            switch (healthNumber)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570STRIXFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570STRIXFxByteNew01:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew01:
                    {
                        result = true;
                    }
                    break;
                default:
                    {
                        result = false;
                    }
                    break;
            }

            return result;
        }
        #endregion


        /// <summary>
        /// 取得 是否有第二顆 Super IO 控制器
        /// </summary>
        /// <param name="healthid">目前主機板的 GMID 編號</param>
        /// <returns>查詢結果</returns>
        #region private bool CheckSupportStatus4SecondController(AmdMotherboardGroupIdentification healthid)
        private bool CheckSupportStatus4SecondController(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthid)
        {
            Boolean result = false;

            // Non is rejected early, although the switch default would also give false.
            if (healthid == Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Non)
                return result;

            // This list must stay the same as the two-chip groups in Get and in
            // ToVoltageGain4SecondSuperIO. Otherwise the recorded second-chip count would disagree
            // with the placements and values produced.
            switch (healthid)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew01:
                    {
                        result = true;
                    }
                    break;
                default:
                    {
                        result = false;
                    }
                    break;
            }
            return result;
        }
        #endregion


        /// <summary>
        /// 將來源數值轉換 為 第二顆 Super IO 監控輸入點陣列
        /// </summary>
        /// <param name="healthid">目前規模識別碼 Master ID</param>
        /// <param name="sourceValues">來源數值</param>
        /// <param name="destinationValues">目標數值陣列</param>
        /// <returns>轉換結果</returns>
        #region private bool ToVoltageGain4SecondSuperIO(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthid, Collections.Generic.List<float> sourceValues, ref Collections.Generic.List<float> destinationValues)
        private bool ToVoltageGain4SecondSuperIO(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthid, List<float> sourceValues, ref List<float> destinationValues)
        {
            Boolean result = false;

            float sourceValue = 0;
            float destinationValue = 0;

            if (destinationValues == null)
                return result;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count == 0)
                return result;

            // Groups without a second chip return false and leave the destination empty.
            switch (healthid)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNew01:
                    {
                        for (int i = 0; i < sourceValues.Count; i++)
                        {
                            // Inputs 0, 1 and 3 are dropped, so a 6-value reading yields 3
                            // outputs, for inputs 2, 4 and 5, matching the order of the
                            // second-chip placements.
                            switch (i)
                            {
                                case 0:
                                case 1:
                                case 3:
                                    continue;
                            }

                            // The reset keeps a non-positive reading from inheriting the previous
                            // value; it is stored as 0.
                            destinationValue = 0;

                            sourceValue = sourceValues[i];

                            if (sourceValue > 0)
                            {
                                // Values are rounded to 5 decimals with midpoints away from zero.
                                // For example, 1.800004 becomes 1.8 and 1.234565 becomes 1.23457.
                                destinationValue = Convert.ToSingle(Math.Round(sourceValue, 5, MidpointRounding.AwayFromZero));
                            }

                            destinationValues.Add(destinationValue);
                        }
                        // True is returned whenever the group matched, even if every reading was
                        // zero.
                        result = true;
                    }
                    break;
                default:
                    {
                        result = false;
                    }
                    break;
            }

            return result;
        }
        #endregion

    }
}
