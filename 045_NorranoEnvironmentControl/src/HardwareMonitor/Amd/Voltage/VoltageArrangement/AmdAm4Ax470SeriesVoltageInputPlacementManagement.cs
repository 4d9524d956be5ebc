/*
 * Describes, for a fixed set of Ax570 motherboard groups, which voltage inputs each ITE Super I/O
 * chip exposes, and turns raw chip readings into displayed voltages. The constructor checks the
 * group against CheckSupport and stores it in HealthNumber and GroupNumber. It then builds a
 * scratch placement list once per chip, only to record FirstSuperIOVoltageInputCount and
 * SecondSuperIOVoltageInputCount. Get rebuilds the placement list on demand from HealthNumber, and
 * ToVoltageGain sends raw readings to the conversion for the first or second chip. IsSupported is
 * set before anything else; when it is false the constructor returns at once, and Get and
 * ToVoltageGain hand back empty lists.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement
{
    /// <summary>
    /// AMD AM4 Ax470 系列 電壓 輸入點 擺置管理器
    /// </summary>
    internal partial class AmdAm4Ax470SeriesVoltageInputPlacementManagement : AmdBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// AMD AM4 Ax470 系列 電壓 輸入點 擺置管理器
        /// </summary>
        /// <param name="healthNumber"></param>
        #region public AmdAm4Ax470SeriesVoltageInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber) : base()
        public AmdAm4Ax470SeriesVoltageInputPlacementManagement(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthNumber) : base()
        {
            Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription motherboardIdDesc = null;
            List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> voltageInputPlacements = null;
            // These starting models are replaced through the out parameters of ToChipModels, so
            // they only serve as initial values.
            LowPinCount.ITE.ChipModels targetSuperIoModel01 = LowPinCount.ITE.ChipModels.IT8686E;
            LowPinCount.ITE.ChipModels targetSuperIoModel02 = LowPinCount.ITE.ChipModels.IT8795E;

            // Support must be decided first, because every later step and every public method
            // reads IsSupported. For an unsupported group the constructor leaves GroupNumber,
            // HealthNumber and the counts untouched.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
                return;

            // GroupNumber is the numeric value of the same enum member. The parser below uses it
            // to look up the group's description.
            GroupNumber = (UInt64)(healthNumber);
            HealthNumber = healthNumber;
            Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(GroupNumber, out motherboardIdDesc);
            // The total input count comes from the group description, not from the placements
            // built here.
            VoltageInputCount = motherboardIdDesc.VoltageInputCount;

            // Only the Taichi and AORUS XTREME groups report a second controller, so only they get
            // a SecondSuperIOVoltageInputCount.
            IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(this.HealthNumber);

            voltageInputPlacements = new List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement>();
            // Picks IT8686E, or IT8689E on the X-Master, Trident X and Aorus Alien groups, plus
            // IT8795E for the second chip. The first chip always receives seven placements.
            ToChipModels(healthNumber, out targetSuperIoModel01, out targetSuperIoModel02);
            this.InitVoltageInput4IT86xx(targetSuperIoModel01, ref voltageInputPlacements);
            // The count is taken right after the first chip's placements are added, so it is 7 for
            // every supported group.
            FirstSuperIOVoltageInputCount = voltageInputPlacements.Count;

            if (this.IsSecondSuperIOExist)
            {
                // The same scratch list is reused. Clearing it keeps the second count from
                // including the seven first-chip entries, so the Taichi group yields 4 rather than
                // 11.
                voltageInputPlacements.Clear();
                this.InitVoltageInput4IT879X(targetSuperIoModel02, ref voltageInputPlacements);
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
            // IT8686E stays the first-chip model unless the X-Master style branch below replaces
            // it. IT8795E is the model used for the second chip.
            LowPinCount.ITE.ChipModels targetSuperIoModel01 = LowPinCount.ITE.ChipModels.IT8686E;
            LowPinCount.ITE.ChipModels targetSuperIoModel02 = LowPinCount.ITE.ChipModels.IT8795E;

            // A null list is left as is; a non-null list is always emptied before the support
            // check, so callers never see stale placements.
            if (pTargetTemperatureInputPlacements == null)
                return;

            if (pTargetTemperatureInputPlacements.Count > 0)
                pTargetTemperatureInputPlacements.Clear();

            if (!IsSupported)
                return;

            // Each of the 15 groups that CheckSupport accepts falls into one of these three
            // branches, so a supported board never gets an empty list.
            switch (HealthNumber)
            { 
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570STRIXFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSIXTREMEFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSProFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSUDFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570CREATORFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TridentZFxByteNotChecked:
                    {
                        this.InitVoltageInput4IT86xx(targetSuperIoModel01, ref pTargetTemperatureInputPlacements);
                    }
                    break;
                
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TaichiFxByteNotChecked:
                // Both chips are listed for these two groups. The seven first-chip entries (Index
                // 0-6) come before the four second-chip entries (Index 0, 1, 3, 4), and only
                // ChipModel tells apart entries that share an Index.
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNotChecked:
                    {
                        this.InitVoltageInput4IT86xx(targetSuperIoModel01, ref pTargetTemperatureInputPlacements);
                        this.InitVoltageInput4IT879X(targetSuperIoModel02, ref pTargetTemperatureInputPlacements);
                    }
                    break;

                // These groups match the ones for which ToChipModels picks IT8689E. The two
                // switches must list the same groups, or the placements from Get would name a
                // different chip than the one the constructor counted.
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked01:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked02:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TridentXFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSALIENFxByteNotChecked:
                    {
                        targetSuperIoModel01 = LowPinCount.ITE.ChipModels.IT8689E;
                        this.InitVoltageInput4IT86xx(targetSuperIoModel01, ref pTargetTemperatureInputPlacements);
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

            // A null destination gives false with nothing cleared. Otherwise the list is emptied
            // first, so every later false result leaves it empty.
            if (destinationValues == null)
                return result;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            // An empty source gives false before support is checked.
            if (sourceValues.Count == 0)
                return result;

            if (!IsSupported)
                return result;

            // The caller chooses the chip. The first-chip path uses the inherited
            // ToVoltageGain4FirstSuperIO, and the second-chip path applies this class's
            // skip-and-scale rules.
            if (bFirstSuperIO)
            {
                result = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                result = ToVoltageGain4SecondSuperIO(sourceValues, ref destinationValues);
            }

            return result;
        }
        #endregion


        /// <summary>
        /// 輸入 健康號碼 以檢查 此次設定相依檔 是否有支援指定的 主機板
        /// </summary>
        /// <param name="healthNumber">健康號碼</param>
        /// <returns>檢查結果</returns>
        /// <summary>
        /// The chip models of a group, as Get places them: the first Super I/O is an IT8686E, or an IT8689E on the
        /// X-Master, Trident X and Aorus Alien groups; the second controller is the IT8795E.
        /// </summary>
        private void ToChipModels(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthNumber,
                                  out LowPinCount.ITE.ChipModels pSuperIoModel01, out LowPinCount.ITE.ChipModels pSuperIoModel02)
        {
            // These defaults hold for every group not listed in the switch, including groups that
            // CheckSupport rejects.
            pSuperIoModel01 = LowPinCount.ITE.ChipModels.IT8686E;
            pSuperIoModel02 = LowPinCount.ITE.ChipModels.IT8795E;

            switch (healthNumber)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked01:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked02:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TridentXFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSALIENFxByteNotChecked:
                    pSuperIoModel01 = LowPinCount.ITE.ChipModels.IT8689E;
                    break;
            }
        }

        #region private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        private bool CheckSupport(Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification healthNumber)
        {
            Boolean result = false; // 檢查結果

            // Lists the 15 Ax570 groups this manager handles. Any other value, including Non,
            // falls to default and returns false.
            switch (healthNumber)
            { 
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570STRIXFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TaichiFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSMasterFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSProFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSIXTREMEFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSUDFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570CREATORFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TridentZFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TridentXFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSALIENFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked01:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570XMASTERFxByteNotChecked02:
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

            // Non is rejected before the switch, although the default branch would also return
            // false for it.
            if (healthid == Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Non)
                return result;

            // The groups listed here must also be in the two-chip branch of Get and of
            // ToVoltageGain4SecondSuperIO. Otherwise the constructor would record a second-chip
            // count that Get and the conversion never produce.
            switch (healthid)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TaichiFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNotChecked:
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
        /// 初始化  IT86x 陣列
        /// </summary>
        /// <param name="superIoModel">指定晶片</param>
        /// <param name="pVoltageInputPlacements">輸出陣列</param>
        #region private void InitVoltageInput4IT86xx(LowPinCount.ITE.ChipModels superIoModel, ref  Collections.Generic.List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pVoltageInputPlacements)
        private void InitVoltageInput4IT86xx(LowPinCount.ITE.ChipModels superIoModel, ref List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pVoltageInputPlacements)
        {
            LowPinCount.ITE.ChipModels targetSuperIoModel = LowPinCount.ITE.ChipModels.IT8686E;

            // An Unknown model adds nothing, which would make FirstSuperIOVoltageInputCount 0.
            // ToChipModels never returns Unknown, so in this class the count is 7.
            if (superIoModel == LowPinCount.ITE.ChipModels.Unknown)
                return;

            if (pVoltageInputPlacements == null)
                return;

            // Every entry added below is tagged with the caller's model, IT8686E or IT8689E, so
            // one list can hold placements from two chips.
            targetSuperIoModel = superIoModel;

            // Index is the chip's input number and runs 0 to 6 without gaps, with one title per
            // input.
            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 0, Title = "CPU Vcore",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 1, Title = "+3.3V",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 2, Title = "+12V",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 3, Title = "+5V",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 4, Title = "CPU VCORE SOC",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 5, Title = "CPU VDDP",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 6, Title = "DRAM CH(A/B)",
                ChipModel = targetSuperIoModel
            });
        }
        #endregion

        /// <summary>
        /// 初始化  IT879X 陣列
        /// </summary>
        /// <param name="superIoModel">指定晶片</param>
        /// <param name="pVoltageInputPlacements">輸出陣列</param>
        #region private void InitVoltageInput4IT879X(LowPinCount.ITE.ChipModels superIoModel, ref Collections.Generic.List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pVoltageInputPlacements)
        private void InitVoltageInput4IT879X(LowPinCount.ITE.ChipModels superIoModel, ref List<LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement> pVoltageInputPlacements)
        {
            // Same guards as the first-chip builder: an Unknown model or a null list adds nothing.
            LowPinCount.ITE.ChipModels targetSuperIoModel = LowPinCount.ITE.ChipModels.IT8795E;

            if (superIoModel == LowPinCount.ITE.ChipModels.Unknown)
                return;

            if (pVoltageInputPlacements == null)
                return;

            targetSuperIoModel = superIoModel;

            // The second chip's indices are 0, 1, 3 and 4; input 2 is not listed. Count is 4,
            // which becomes SecondSuperIOVoltageInputCount.
            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 0, Title = "DDRVTT CH(A/B)",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 1, Title = "Chipset Core",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 3, Title = "CPU VDD18",
                ChipModel = targetSuperIoModel
            });

            pVoltageInputPlacements.Add(new LowPinCount.ITE.Data.VoltageInputs.VoltageInputPlacement()
            {
                Index = 4, Title = "Chipset Core 2.5V",
                ChipModel = targetSuperIoModel
            });
        }
        #endregion


        /// <summary>
        /// 將來源數值轉換 為 第二顆 Super IO 監控輸入點陣列 舊版
        /// </summary>
        /// <param name="sourceValues">來源數值</param>
        /// <param name="destinationValues">目標數值陣列</param>
        /// <returns>轉換結果</returns>
        #region private bool ToVoltageGain4SecondSuperIOOld(Collections.Generic.List<float> sourceValues, ref Collections.Generic.List<float> destinationValues)
        private bool ToVoltageGain4SecondSuperIOOld(List<float> sourceValues, ref List<float> destinationValues)
        {
            Boolean result = false;

            if (destinationValues == null)
                return result;

            // Clears any earlier output before copying, so repeated calls do not pile up values.
            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count == 0)
                return result;

            // Copies every source value unchanged for the Taichi and AORUS XTREME groups. For any
            // other group the destination stays empty.
            switch (HealthNumber)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TaichiFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNotChecked:
                    {
                        for (int i = 0; i < sourceValues.Count; i++)
                        {
                            destinationValues.Add(sourceValues[i]);
                        }
                    }
                    break;
            }
            
            return result;
        }
        #endregion


        /// <summary>
        /// 將來源數值轉換 為 第二顆 Super IO 監控輸入點陣列
        /// </summary>
        /// <param name="sourceValues">來源數值</param>
        /// <param name="destinationValues">目標數值陣列</param>
        /// <returns>轉換結果</returns>
        #region private bool ToVoltageGain4SecondSuperIO(Collections.Generic.List<float> sourceValues, ref Collections.Generic.List<float> destinationValues)
        private bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            Boolean result = false;
            // The scale factor applied to input 5 only, in the second-chip conversion below.
            float channelDivisions = 1.649F;

            float sourceValue = 0;
            float voltageGainValue = 0;
            float destinationValue = 0;

            if (destinationValues == null)
                return result;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count == 0)
                return result;

            // Only the two groups that have a second controller are converted. Any other group
            // returns false with an empty destination.
            switch (HealthNumber)
            {
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570TaichiFxByteNotChecked:
                case Common.Mainboard.GroupNumber.Amd.AmdMotherboardGroupIdentification.Ax570AORUSXTREMEFxByteNotChecked:
                    {
                        for (int i = 0; i < sourceValues.Count; i++)
                        {
                            // Inputs 0 and 3 produce no output at all, so the destination is
                            // shorter than the source and its positions shift. With 7 source
                            // values, the output holds inputs 1, 2, 4, 5 and 6, in that order.
                            switch (i)
                            { 
                                case 0:
                                case 3:
                                    continue;
                            }

                            // Both values are reset on every pass, so a reading that is zero or
                            // negative gives 0 rather than the previous input's value.
                            destinationValue = 0;
                            voltageGainValue = 0;

                            sourceValue = sourceValues[i];

                            if (sourceValue > 0)
                            {
                                // Input 5 is scaled. For example, a raw 0.8 becomes 0.8 × 1.649 =
                                // 1.3192, while every other input is passed through as is.
                                if (i == 5)
                                { 
                                    voltageGainValue = sourceValue * channelDivisions;
                                }
                                else
                                {
                                    voltageGainValue = sourceValue;
                                }
                                // The value is rounded to 5 decimals with midpoints away from
                                // zero. For example, 1.234565 becomes 1.23457, then is converted
                                // back to float.
                                destinationValue = Convert.ToSingle(Math.Round(voltageGainValue, 5, MidpointRounding.AwayFromZero));
                            }

                            // A value is added even when the reading was not positive, so output
                            // length depends only on how many indices were skipped.
                            destinationValues.Add(destinationValue);
                        }
                        // True means the loop ran, not that any reading was positive; all zeros
                        // still return true.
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
