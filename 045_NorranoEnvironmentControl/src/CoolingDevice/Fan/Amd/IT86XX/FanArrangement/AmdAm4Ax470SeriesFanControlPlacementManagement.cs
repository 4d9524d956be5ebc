/*
 * Decides, for one set of motherboard identifiers, which Super IO chips to initialise and which
 * fan-control placements to report. Each placement ties a control slot and tachometer input to a
 * chip model, a title, a control mode and a temperature input. The constructor runs CheckSupport
 * once and, only for a listed identifier, stores the identifier and copies counts from the group
 * description; IsSupported then gates both public overrides. GetInitializeFlag maps the identifier
 * to three chip-initialisation flags, and Get maps it to one or two protected Init helpers that
 * clear and refill the caller's list. The same fifteen identifiers appear in all three switches,
 * so a board added to one switch needs matching cases in the other two.
 */
using System;
using System.Collections.Generic;
using System.Management;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    #region Description : 【↑】
    /// <summary>
    /// A.M.D. AM4系列平台（搭配X470芯片組）的風扇控制配置管理類別
    /// </summary>
    #endregion
    internal class AmdAm4Ax470SeriesFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
    {
        #region Description : 【↑】
        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="healthNumber">健康碼識別</param>
        #endregion
        #region Code
        public AmdAm4Ax470SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            // Filled through the out parameter of ToDescription further down, and the counts below
            // are read from whatever that call returns. For an unsupported identifier the early
            // return skips all of this, so this constructor leaves GroupNumber, HealthNumber and
            // the three counts unassigned.
            MotherboardGroupIdentificationBasicDescription description = null;
            // 檢查是否屬於此類別的支援主機板
            IsSupported = CheckSupport(healthNumber);
            // 是否為此類別的支援主機板
            if (!IsSupported) { return; }
            // 主機板群組識別
            GroupNumber = (UInt64)healthNumber;
            // 健康碼
            HealthNumber = healthNumber;
            // 取得主機板群組說明
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out description);
            // 風扇控制個數
            FanControlCount = description.FanControlCount;
            // 風扇轉速偵測個數
            FanTachometerInputCount = description.FanControlCount;
            // 溫度輸入端個數
            TemperatureInputCount = description.TemperatureInputCount;
        }
        #endregion

        #region Description : 【→→】
        /// <summary>
        /// 取得特定位置是否被初始化旗標
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">初使化第一顆Super IO晶片旗標</param>
        /// <param name="pbInitH2RamFlag">初使化資料暫存區旗標</param>
        /// <param name="pbInitSecondSuperIOFlag">初使化第二顆Super IO晶片旗標</param>
        #endregion
        #region Code
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            // 初使化第一顆Super IO晶片旗標
            pbInitFirstSuperIOFlag = false;
            // 初使化資料暫存區旗標
            pbInitH2RamFlag = false;
            // 初使化第二顆Super IO晶片旗標
            pbInitSecondSuperIOFlag = false;
            // 是否為此類別的支援主機板
            if (!IsSupported) { return; }
            // 健康碼
            switch (HealthNumber)
            {
                // Six identifiers that set both the first Super IO flag and the H2Ram flag. Three
                // of them (the 693h, 68Ch_2gT_257 and 01h cases) are also the ones for which Get
                // appends IT8792 placements. The other three (the 215/CPUOPT60, 68ch and GA_05h
                // cases) get single-chip lists from Get.
                case AmdMotherboardGroupIdentification.E0A0_B0_BA_C0_E0_E15h__4gt_360__222__690__4gt_321__5gt_388__6gt_455__7ft_518__3gT_273__1ft_90__693h:
                case AmdMotherboardGroupIdentification.E0A0_B0_BA_C0_E0_E15h__4gt_360__222__690__4gt_321__5gt_388__6gt_455__ft_519__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__68Ch_2gT_257:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__215__361h__3gT_273__1gT_91__3ft_269__CPUOPT60:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68ch__3gT_273__6gt_480__ft_543__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68Abh__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__GA_05h:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68Abh__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__01h:
                {
                    // 初使化第一顆Super IO晶片旗標
                    pbInitFirstSuperIOFlag = true;
                    // 初使化資料暫存區旗標
                    pbInitH2RamFlag = true;
                    // 初使化第二顆Super IO晶片旗標
                    pbInitSecondSuperIOFlag = false;
                }
                break;
                // Nine identifiers that set only the first Super IO flag. This set and the six
                // above together match the fifteen accepted by CheckSupport exactly, so a
                // supported board never needs the default branch.
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__3gT_273__1gT_91__3ft_269__CPUOPT60:
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__3gT_273__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__ft_544__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__ft_544__1gT_91__3ft_269__37799h__16_740:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__215__361h__3gT_273__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269__CPUOPT60:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__5gt_427__6gt_494__68cH__3gT_273__6gt_480__ft_543__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269__37799h__16_740:
                {
                    // 初使化第一顆Super IO晶片旗標
                    pbInitFirstSuperIOFlag = true;
                    // 初使化資料暫存區旗標
                    pbInitH2RamFlag = false;
                    // 初使化第二顆Super IO晶片旗標
                    pbInitSecondSuperIOFlag = false;
                }
                break;
                // Gives the same flags as the nine-identifier group. An identifier added to
                // CheckSupport but not to this switch therefore still initialises the first chip
                // and nothing else.
                default:
                {
                    // 初使化第一顆Super IO晶片旗標
                    pbInitFirstSuperIOFlag = true;
                    // 初使化資料暫存區旗標
                    pbInitH2RamFlag = false;
                    // 初使化第二顆Super IO晶片旗標
                    pbInitSecondSuperIOFlag = false;
                }
                // Every branch, the default included, leaves pbInitSecondSuperIOFlag false,
                // including identifiers whose Get list contains IT8792 entries.
                break;
            }
        }
        #endregion

        #region Description : 【→→】
        /// <summary>
        /// 取得風扇控制配置集合
        /// </summary>
        /// <param name="pTargetFanControlPlacements">風扇控制配置集合</param>
        #endregion
        #region Code
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // IT8686型號
            ChipModels superIoModel = ChipModels.IT8686E;
            // IT8792型號
            ChipModels it8792Model = ChipModels.IT8792;
            // 系統風扇1功能類型
            FanHeaderFunctionTypes systemFan1FunctionType = FanHeaderFunctionTypes.FAN_HEADER_FUNCTION_TYPE_SYSTEM;
            // 輸出結果集合為空
            if (pTargetFanControlPlacements == null){ return; }
            // 輸出結果集合有資料
            if (pTargetFanControlPlacements.Count > 0) { pTargetFanControlPlacements.Clear(); }
            // 是否為此類別的支援主機板
            if (!IsSupported) { return; }
            // 健康碼
            switch (HealthNumber)
            {
                // Three identifiers that report eight placements. Init5FanControl4IT86xx clears
                // the list and adds five IT8686E entries with Index 0 to 4. Init3FanControl4IT879x
                // then appends three IT8792 entries whose Index restarts at 0, so Index 0, 1 and 2
                // each appear twice and only ChipModel tells those pairs apart. The order of the
                // two calls matters: the IT879x helper adds nothing to an empty list, and an
                // IT86xx helper called second would clear the appended entries.
                case AmdMotherboardGroupIdentification.E0A0_B0_BA_C0_E0_E15h__4gt_360__222__690__4gt_321__5gt_388__6gt_455__7ft_518__3gT_273__1ft_90__693h:
                // The appended IT8792 entries are System 5 Pump and System 6 Pump on temperature
                // input 2 and System 4 on temperature input 8, all in manual mode. That helper
                // returns early for a null list or ChipModels.Unknown and, unlike the IT86xx
                // helpers, never clears the list.
                case AmdMotherboardGroupIdentification.E0A0_B0_BA_C0_E0_E15h__4gt_360__222__690__4gt_321__5gt_388__6gt_455__ft_519__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__68Ch_2gT_257:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68Abh__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__01h:
                {
                    // 第一顆Super IO
                    Init5FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements, true, systemFan1FunctionType);
                    // 第二顆Super IO
                    Init3FanControl4IT879x(it8792Model, ref pTargetFanControlPlacements);
                }
                break;
                // Two identifiers that use the two-slot layout on the IT8686E. Index 0 is CPU in
                // Auto mode on temperature input 2, and Index 1 is System 1 in manual mode on
                // temperature input 0.
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__3gT_273__1gT_91__3ft_269__CPUOPT60:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__215__361h__3gT_273__1gT_91__3ft_269__CPUOPT60:
                {
                    // Like every IT86xx helper, Init2FanControl4IT86xx returns for
                    // ChipModels.Unknown or a null list and otherwise clears before adding. The
                    // list therefore ends with exactly two entries, whatever it held before.
                    Init2FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements);
                }
                break;
                // Same five IT8686E placements as the first group but with no second-chip call, so
                // the list ends with five entries, Index and tachometer index 0 to 4.
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__ft_544__1gT_91__3ft_269__37799h__16_740:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68Abh__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__GA_05h:
                {
                    // The SYSTEM header type sends the switch inside Init5FanControl4IT86xx to its
                    // default branch, so System 1 keeps temperature input 0. CPU OPT at Index 4
                    // reads temperature input 2 like the CPU slot but runs in manual mode, while
                    // CPU is the only slot in Auto mode.
                    Init5FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements, true, systemFan1FunctionType);
                }
                break;
                // Four placements: CPU at Index 0 in Auto mode on temperature input 2, then System
                // 1 to System 3 at Index 1 to 3 in manual mode on temperature input 0.
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__ft_544__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68ch__3gT_273__6gt_480__ft_543__1gT_91__3ft_269:
                {
                    // The list is cleared inside the helper, so the result holds these four
                    // entries only.
                    Init4FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements);
                }
                break;
                // Three placements from Init3FanControl4IT86xx: CPU at Index 0, System 1 and
                // System 2 at Index 1 and 2. The tachometer index equals Index in each entry.
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__3gT_273__1gT_91__3ft_269:
                {
                    Init3FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements);
                }
                break;
                // From here on, each case overwrites superIoModel with ChipModels.IT8689E before
                // calling a helper. The helpers copy that value into every placement's ChipModel,
                // so the slot layout stays the same and only the chip model changes. This
                // identifier gets the two-slot layout.
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269__CPUOPT60:
                {
                    // IT8689型號
                    superIoModel = ChipModels.IT8689E;
                    // Yields CPU and System 1 at Index 0 and 1, both tagged IT8689E.
                    Init2FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements);
                }
                break;
                // Both identifiers get the three-slot layout on the IT8689E.
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__215__361h__3gT_273__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269:
                {
                    // IT8689型號
                    superIoModel = ChipModels.IT8689E;
                    // Yields CPU, System 1 and System 2 at Index 0 to 2, all tagged IT8689E.
                    Init3FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements);
                }
                break;
                // The four-slot layout on the IT8689E.
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__5gt_427__6gt_494__68cH__3gT_273__6gt_480__ft_543__3ft_269:
                {
                    // IT8689型號
                    superIoModel = ChipModels.IT8689E;
                    Init4FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements);
                }
                break;
                // The five-slot layout on the IT8689E, with no IT8792 entries because
                // Init3FanControl4IT879x is not called here.
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269__37799h__16_740:
                {
                    // IT8689型號
                    superIoModel = ChipModels.IT8689E;
                    // The SYSTEM type again keeps System 1 on temperature input 0 with its default
                    // title.
                    Init5FanControl4IT86xx(superIoModel, ref pTargetFanControlPlacements, true, systemFan1FunctionType);
                }
                // There is no default branch, so an identifier outside these cases leaves the list
                // empty after the earlier Clear. Every identifier accepted by CheckSupport has a
                // case here. A null list returns before anything is done, and an unsupported board
                // returns with the list already cleared.
                break;
            }
        }
        #endregion

        #region Description : 【↑→】
        /// <summary>
        /// 初始化有5顆風扇控制個數
        /// </summary>
        /// <param name="superIoModel">Super IO晶片型號</param>
        /// <param name="pFanControlPlacements">主機板所使用的風扇控制類別集合</param>
        /// <param name="bIT8792Exist">IT8792是否存在旗標</param>
        /// <param name="newSystemFan1FunctionType">系統風扇1功能類型</param>
        #endregion
        #region Code
        protected void Init5FanControl4IT86xx(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, bool bIT8792Exist, FanHeaderFunctionTypes newSystemFan1FunctionType)
        {
            // 控制配置
            FanControlPlacement fanControlPlacement = null;
            // 控制配置系統1
            FanControlPlacement fanControlPlacementSystem1 = null;
            // 控制配置系統2
            FanControlPlacement fanControlPlacementSystem2 = null;
            // 控制配置系統3
            FanControlPlacement fanControlPlacementSystem3 = null;
            // CPUOPT
            FanControlPlacement fanControlPlacementCPUOPT = null;
            // IT8686型號
            ChipModels chipModel = ChipModels.IT8686E;
            // Super IO晶片型號未設定
            if (superIoModel == ChipModels.Unknown) { return; }
            // 主機板所使用的風扇控制類別集合
            if (pFanControlPlacements == null) { return; }
            // 主機板所使用的風扇控制類別集合有資料
            if (pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }

            // Super IO晶片型號
            chipModel = superIoModel;
            ///// 控制配置(FAN3)
            fanControlPlacement = new FanControlPlacement
            {
                // 配置區索引
                Index = 0,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 0,
                // 標題
                Title = "CPU",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 自動控制模式
                Mode = FanSpeedControlModes.Auto,
                // CPU溫度
                TemperatureInputIndex = 2
            };
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(fanControlPlacement);
            ///// 控制配置(FAN5)
            fanControlPlacementSystem1 = new FanControlPlacement
            {
                // 配置區索引
                Index = 1,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 1,
                // 標題
                Title = "System 1",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            };
            // Only the System 1 slot depends on the header type. CPU, System 2, System 3 and CPU
            // OPT keep the values from their initialisers whatever type is passed.
            switch (newSystemFan1FunctionType)
            {
                // 標頭功能類型充電（系統代號 04h）
                case FanHeaderFunctionTypes.FAN_HEADER_FUNCTION_TYPE_CHARGE:
                {
                    // With the charge type the slot is retitled and its temperature source moves
                    // from input 0 to input 4. No call in this class passes this type, because Get
                    // always passes FAN_HEADER_FUNCTION_TYPE_SYSTEM.
                    fanControlPlacementSystem1.Title = "System 1/VRM";
                    fanControlPlacementSystem1.TemperatureInputIndex = 4;
                }
                break;
                default:
                {
                    // Repeats the title from the initialiser, so for any type other than charge
                    // the slot keeps Title System 1 and temperature input 0.
                    fanControlPlacementSystem1.Title = "System 1";
                }
                break;
            }
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(fanControlPlacementSystem1);
            ///// 控制配置(FAN6)
            fanControlPlacementSystem2 = new FanControlPlacement
            {
                // 配置區索引
                Index = 2,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 2,
                // 標題
                Title = "System 2",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            };
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(fanControlPlacementSystem2);
            ///// 控制配置(FAN7)
            fanControlPlacementSystem3 = new FanControlPlacement
            {
                // 配置區索引
                Index = 3,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 3,
                // 標題
                Title = "System 3",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            };
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(fanControlPlacementSystem3);
            ///// 控制配置(FAN5 + CPU Hybrid)
            fanControlPlacementCPUOPT = new FanControlPlacement
            {
                // 配置區索引
                Index = 4,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 4,
                // 標題
                Title = "CPU OPT",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // CPU溫度
                TemperatureInputIndex = 2
            };
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(fanControlPlacementCPUOPT);
        }
        #endregion

        #region Description : 【↑→】
        /// <summary>
        /// 初始化有4顆風扇控制個數
        /// </summary>
        /// <param name="superIoModel">Super IO晶片型號</param>
        /// <param name="pFanControlPlacements">主機板所使用的風扇控制類別集合</param>
        #endregion
        #region Code
        protected void Init4FanControl4IT86xx(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            // IT8686型號
            ChipModels chipModel = ChipModels.IT8686E;
            // Super IO晶片型號未設定
            if (superIoModel == ChipModels.Unknown) { return; }
            // 主機板所使用的風扇控制類別集合
            if (pFanControlPlacements == null) { return; }
            // 主機板所使用的風扇控制類別集合有資料
            if (pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }

            // Super IO晶片型號
            chipModel = superIoModel;
            ///// 控制配置(FAN3)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 0,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 0,
                // 標題
                Title = "CPU",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 自動控制模式
                Mode = FanSpeedControlModes.Auto,
                // CPU溫度
                TemperatureInputIndex = 2
            });
            ///// 控制配置(FAN5)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 1,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 1,
                // 標題
                Title = "System 1",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            });
            ///// 控制配置(FAN6)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 2,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 2,
                // 標題
                Title = "System 2",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            });
            ///// 控制配置(FAN7)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 3,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 3,
                // 標題
                Title = "System 3",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            });
        }
        #endregion

        #region Description : 【↑→】
        /// <summary>
        /// 初始化有3顆風扇控制個數
        /// </summary>
        /// <param name="superIoModel">Super IO晶片型號</param>
        /// <param name="pFanControlPlacements">主機板所使用的風扇控制類別集合</param>
        #endregion
        #region Code
        protected void Init3FanControl4IT86xx(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            // IT8686型號
            ChipModels chipModel = ChipModels.IT8686E;
            // Super IO晶片型號未設定
            if (superIoModel == ChipModels.Unknown) { return; }
            // 主機板所使用的風扇控制類別集合
            if (pFanControlPlacements == null) { return; }
            // 主機板所使用的風扇控制類別集合有資料
            if (pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }

            // Super IO晶片型號
            chipModel = superIoModel;
            ///// 控制配置(FAN3)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 0,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 0,
                // 標題
                Title = "CPU",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 自動控制模式
                Mode = FanSpeedControlModes.Auto,
                // CPU溫度
                TemperatureInputIndex = 2
            });
            ///// 控制配置(FAN4)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 1,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 1,
                // 標題
                Title = "System 1",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            });
            ///// 控制配置(FAN5)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 2,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 2,
                // 標題
                Title = "System 2",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            });
        }
        #endregion

        #region Description : 【↑→】
        /// <summary>
        /// 初始化有2顆風扇控制個數
        /// </summary>
        /// <param name="superIoModel">Super IO晶片型號</param>
        /// <param name="pFanControlPlacements">主機板所使用的風扇控制類別集合</param>
        #endregion
        #region Code
        protected void Init2FanControl4IT86xx(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            // IT8686型號
            ChipModels chipModel = ChipModels.IT8686E;
            // Super IO晶片型號未設定
            if (superIoModel == ChipModels.Unknown) { return; }
            // 主機板所使用的風扇控制類別集合
            if (pFanControlPlacements == null) { return; }
            // 主機板所使用的風扇控制類別集合有資料
            if (pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }

            // Super IO晶片型號
            chipModel = superIoModel;
            ///// 控制配置(FAN3)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 0,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 0,
                // 標題
                Title = "CPU",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 自動控制模式
                Mode = FanSpeedControlModes.Auto,
                // CPU溫度
                TemperatureInputIndex = 2
            });
            ///// 控制配置(FAN5)
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 1,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 1,
                // 標題
                Title = "System 1",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 0
            });
        }
        #endregion

        #region Description : 【↑→】
        /// <summary>
        /// 初始化Super IO晶片IT879x的風扇控制個數
        /// </summary>
        /// <param name="superIoModel">Super IO晶片型號</param>
        /// <param name="pFanControlPlacements">主機板所使用的風扇控制類別集合</param>
        #endregion
        #region Code
        protected void Init3FanControl4IT879x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            // IT8792型號
            ChipModels chipModel = ChipModels.IT8792;
            // Super IO晶片型號未設定
            if (superIoModel == ChipModels.Unknown) { return; }
            // 主機板所使用的風扇控制類別集合
            if (pFanControlPlacements == null) { return; }
            // 主機板所使用的風扇控制類別集合沒有資料
            if (pFanControlPlacements.Count == 0) { return; }

            // Super IO晶片型號
            chipModel = superIoModel;
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 0,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 0,
                // 標題
                Title = "System 5 Pump",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 2,
            });
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 1,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 1,
                // 標題
                Title = "System 6 Pump",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 2,
            });
            // 將指定的元素加入集合。
            pFanControlPlacements.Add(new FanControlPlacement
            {
                // 配置區索引
                Index = 2,
                // 風扇轉速偵測輸入點索引
                FanTachometerInputIndex = 2,
                // 標題
                Title = "System 4",
                // Super IO晶片型號
                ChipModel = chipModel,
                // 手動控制模式
                Mode = FanSpeedControlModes.FAN_SPEED_CONTROL_MANUAL,
                // 系統溫度
                TemperatureInputIndex = 8,
            });
        }
        #endregion

        #region Description : 【↓】
        /// <summary>
        /// 檢查是否屬於此類別的支援主機板
        /// </summary>
        /// <param name="healthNumber">健康碼識別</param>
        /// <returns>true : 是，false : 否</returns>
        #endregion
        #region Code
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            // Starts false so any identifier not listed below reports unsupported.
            bool bSupported = false;
            // Exactly fifteen identifiers are accepted. The constructor stores this result in
            // IsSupported, which both public overrides check first. An identifier missing here
            // therefore yields an empty placement list and three false flags even if the other two
            // switches list it.
            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__3gT_273__1gT_91__3ft_269__CPUOPT60:
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__3gT_273__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__ft_544__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__ft_544__1gT_91__3ft_269__37799h__16_740:
                case AmdMotherboardGroupIdentification.E0A0_B0_BA_C0_E0_E15h__4gt_360__222__690__4gt_321__5gt_388__6gt_455__7ft_518__3gT_273__1ft_90__693h:
                case AmdMotherboardGroupIdentification.E0A0_B0_BA_C0_E0_E15h__4gt_360__222__690__4gt_321__5gt_388__6gt_455__ft_519__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__68Ch_2gT_257:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__215__361h__3gT_273__1gT_91__3ft_269__CPUOPT60:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__215__361h__3gT_273__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68ch__3gT_273__6gt_480__ft_543__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68Abh__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__GA_05h:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__222__690__68Abh__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__01h:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269__CPUOPT60:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E0_E15h__4gt_360__5gt_427__6gt_494__68cH__3gT_273__6gt_480__ft_543__3ft_269:
                case AmdMotherboardGroupIdentification.E0A0_B0_C0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269__37799h__16_740:
                {
                    bSupported = true;
                }
                break;
                default:
                {
                    // Same value as the initial one; every unlisted identifier ends here.
                    bSupported = false;
                }
                break;
            }
            return bSupported;
        }
        #endregion
    }
}
