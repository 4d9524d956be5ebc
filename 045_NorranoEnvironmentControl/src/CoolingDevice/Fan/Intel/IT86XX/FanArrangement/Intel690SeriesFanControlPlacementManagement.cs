/*
 * Builds the fan-control layout for a fixed set of boards, each identified by a
 * MotherboardGroupIdentification value, and reports which Super I/O and hardware-to-RAM paths to
 * initialize for that board. The constructor runs CheckSupport first. Only for a listed board does
 * it store the group number and read the fan, tachometer and temperature input counts from the
 * parsed board description. Get clears the caller's list and dispatches on the board to Init
 * helpers that append FanControlPlacement entries: IT8689E entries first, then, on some boards,
 * IT8695 and IT5701 entries. Each placement's Mode then comes from a per-instance cache of BIOS
 * fan settings that all placements share and that is filled on first use. Both GetInitializeFlag
 * overloads draw on the per-board table in RetrieveInitializeFlag.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// 690'Series Chipset設定溫度表格
    /// </summary>
    internal class Intel690SeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        /// <summary>
        /// BIOS智慧風扇控制功能
        /// </summary>
        private List<int> m_biosFanControlModeList;
        /// <summary>
        /// BIOS智慧風扇控制功能
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;
        /// <summary>
        /// 建構式
        /// </summary>
        public Intel690SeriesFanControlPlacementManagement()
            : this(default(MotherboardGroupIdentification))
        {
            // The chained constructor does all the work, so the parameterless form goes through
            // the same CheckSupport path as any other value, here with
            // default(MotherboardGroupIdentification).
            return;
        }
        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="healthNumber">母板建康號碼</param>
        public Intel690SeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // Stays null until ToDescription fills it; the parser is reached only after the
            // support check, so unsupported boards never call it.
            MotherboardGroupIdentificationBasicDescription tGroupNumberDescription = null;

            // Support is decided first because later steps, including Get and the bool overload of
            // GetInitializeFlag, read IsSupported to return early.
            this.IsSupported = CheckSupport(healthNumber);

            // An unsupported board writes only IsSupported; GroupNumber, HealthNumber and the
            // three counts keep whatever values they already hold.
            if (this.IsSupported == false)
            {
                //母板群組編號是不支援
                return;
            }

            // GroupNumber is the enum's numeric value widened to ulong and is what the parser is
            // keyed on, while HealthNumber keeps the enum form that the switches in Get and
            // RetrieveInitializeFlag test.
            this.GroupNumber = (ulong)healthNumber;
            this.HealthNumber = healthNumber;

            //透過母板群組編號轉換為母板群組編號敘述
            MotherboardGroupBasicParser.ToDescription(this.GroupNumber, out tGroupNumberDescription);

            //透過母板群組編號敘述初始化硬體資訊
            this.FanControlCount = tGroupNumberDescription.FanControlCount;
            //這地方使用目標控制風扇數量來初始化
            this.FanTachometerInputCount = tGroupNumberDescription.FanControlCount;
            this.TemperatureInputCount = tGroupNumberDescription.TemperatureInputCount;
            return;
        }
        /// <summary>
        /// 取得此類別目前所對應的母板（透過母板群組編號）
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">初始化第一個SuperIO旗標</param>
        /// <param name="pbInitH2RamFlag">使否初始化Hardware To Ram</param>
        /// <param name="pbInitSecondSuperIOFlag">初始化第二個SuperIO旗標</param>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag,
            out bool pbInitH2RamFlag,
            out bool pbInitSecondSuperIOFlag)
        {
            // Receives the IT57xx hardware-to-RAM flag, which this overload has no output for; it
            // is dropped after the call.
            bool pbInitH2RamIT57xxFlag = false;

            // All outputs are set to false before the support check because out parameters must be
            // assigned on every return path, including the early one.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (this.IsSupported == false)
            {
                return;
            }

            // For a supported board the outputs follow RetrieveInitializeFlag; for example,
            // X11_UD_IT8689 yields first Super I/O true, H2Ram true and second Super I/O false.
            this.RetrieveInitializeFlag(out pbInitFirstSuperIOFlag,
                out pbInitH2RamFlag,
                out pbInitSecondSuperIOFlag,
                out pbInitH2RamIT57xxFlag);
            return;
        }
        /// <summary>
        /// 取得此類別目前所對應的母板（透過母板群組編號）
        /// </summary>
        /// <param name="pInitializeFlags">初始化旗標</param>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            // Unlike the bool overload, this one does not test IsSupported, so it reports the
            // table entry for whatever HealthNumber currently holds; every entry in that table,
            // the default included, asks for the first Super I/O.
            bool bInitFirstSuperIOFlag = false;
            bool bInitH2RamFlag = false;
            bool bInitSecondSuperIOFlag = false;
            bool bInitH2RamIT57xxFlag = false;

            // Starts from None so that the first flag can be set by plain assignment and the
            // others OR-ed in; for the B660_IT8689 group the result is SuperIOFirst | H2RamIT87xx.
            pInitializeFlags = EnvironmentControlInitializeFlags.None;

            this.RetrieveInitializeFlag(out bInitFirstSuperIOFlag,
               out bInitH2RamFlag,
               out bInitSecondSuperIOFlag,
               out bInitH2RamIT57xxFlag);

            if (bInitFirstSuperIOFlag == true)
            {
                // Plain assignment works only because this is the first flag applied and the value
                // is still None; moving this block below another one would wipe the flags set
                // before it.
                pInitializeFlags = EnvironmentControlInitializeFlags.SuperIOFirst;
            }

            if (bInitH2RamFlag == true)
            {
                pInitializeFlags = pInitializeFlags | EnvironmentControlInitializeFlags.H2RamIT87xx;

            }

            if (bInitSecondSuperIOFlag == true)
            {
                pInitializeFlags = pInitializeFlags | EnvironmentControlInitializeFlags.SuperIOSecond;
            }

            // Only the X11_UD, X12_GAMING_DC3 and X11_GAMING_DC3_DC5 boards set this, giving
            // SuperIOFirst | H2RamIT87xx | H2RamIT57xx.
            if (bInitH2RamIT57xxFlag == true)
            {
                pInitializeFlags = pInitializeFlags | EnvironmentControlInitializeFlags.H2RamIT57xx;
            }
            return;
        }
        /// <summary>
        /// 取得LPC(IT87)風扇控制佈局
        /// </summary>
        /// <param name="pTargetFanControlPlacements">目標風扇控制佈局</param>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // A null list is left as it is and no error is raised; the ref parameter is never
            // replaced by a new list.
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            // The list is cleared before the support check, so an unsupported board gets an empty
            // list rather than the caller's previous contents.
            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            if (this.IsSupported == false)
            {
                return;
            }

            // Every case here must also appear in CheckSupport, because unsupported boards never
            // reach this switch; the two switches currently list the same twenty boards.
            switch (this.HealthNumber)
            {
                case MotherboardGroupIdentification.H670_D_DDR4_IT8689:
                case MotherboardGroupIdentification.Z690_D_DDR4_IT8689:
                    // Two-fan layout: the CPU header plus PWM2 as System1, giving placements at
                    // indices 0 and 1.
                    Init2FanControl4IT8689(ref pTargetFanControlPlacements);
                    break;
                case MotherboardGroupIdentification.H610I_2500_DDR4_IT8689:
                    // Three-fan layout without CPU OPT: the CPU header at index 0 and PWM2 and
                    // PWM3 at indices 1 and 2.
                    Init3FanControl4IT8689(ref pTargetFanControlPlacements);
                    break;
                case MotherboardGroupIdentification.B660M_2500_DDR4_IT8689:
                    Init3FanControl4IT8689(ref pTargetFanControlPlacements);
                    break;
                case MotherboardGroupIdentification.B660M_BSERIES_IT8689:
                    // Four-fan default: PWM2 to PWM4 enabled as system fans, giving indices 0 to
                    // 3.
                    Init4FanControl4IT8689(ref pTargetFanControlPlacements);
                    break;
                case MotherboardGroupIdentification.B660M_SSERIES_IT8689:
                    Init4FanControl4IT8689(ref pTargetFanControlPlacements);
                    break;
                case MotherboardGroupIdentification.Z690_UD_IT8689:
                    // The arguments map to PWM2 through PWM5 of the IT8689E, and PWM6 is left
                    // Undefined, so this yields placements 0 to 4 with the CPU title and titles
                    // from FanPositions System1, System2, System3 and CPUOPT.
                    Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.CPUOPT);
                    break;
                case MotherboardGroupIdentification.Z690_UD_DDR4_IT8689:
                    Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.CPUOPT);
                    break;
                case MotherboardGroupIdentification.Z690_UD_AX_IT8689:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_IT8689:
                    // Pump for PWM6 gives placement 5 the System4Pump title, while PWM4 is System1
                    // and so gets System3 rather than System3Pump.
                    Init6FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.CPUOPT, FanHeaderFunctionTypes.Pump);
                    break;
                case MotherboardGroupIdentification.B660_IT8689:
                case MotherboardGroupIdentification.B660_GAMINGX_AX_IT8689:
                case MotherboardGroupIdentification.B660E_XE_AX_IT8689:
                    Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.CPUOPT);
                    // Order matters here. The IT8689 helper always clears the list, so it must run
                    // first. The IT8792 helper is told not to clear and appends three IT8695
                    // placements with indices 0 to 2 after the five IT8689 ones.
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    break;
                case MotherboardGroupIdentification.X11_UD_IT8689:
                case MotherboardGroupIdentification.X12_GAMING_DC3_IT8689:
                case MotherboardGroupIdentification.X11_GAMING_DC3_DC5_IT8689:
                    Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.CPUOPT);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    // Appends two IT5701 placements, indices 0 and 1, after the eight already
                    // present, for ten in all; indices repeat across chips and are told apart by
                    // ChipModel.
                    Init2FanControl4IT5701(ref pTargetFanControlPlacements, false, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System1);
                    break;
                case MotherboardGroupIdentification.H610I_2500_DDR5_IT8689:
                    // With the CPU OPT flag the three-fan helper drops PWM3 and enables PWM5,
                    // giving IT8689E indices 0, 1 and 4 instead of 0, 1 and 2.
                    Init3FanControl4IT8689(ref pTargetFanControlPlacements, true);
                    break;
                case MotherboardGroupIdentification.B660M_SSERIES_PRO_IT8689:
                    // The CPU OPT flag here turns PWM4 off and PWM5 on, so the placements sit at
                    // indices 0, 1, 2 and 4.
                    Init4FanControl4IT8689(ref pTargetFanControlPlacements, true);
                    break;
                case MotherboardGroupIdentification.B660M_SSERIES_PRO_DDR4_IT8689:
                    Init4FanControl4IT8689(ref pTargetFanControlPlacements, true);
                    break;
                case MotherboardGroupIdentification.B660_UD_AC_DDR4_IT8689:
                    // Passing System2A2B for PWM3 is what gives placement 2 the System2A2B title
                    // instead of System2.
                    Init6FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.System2A2B, FanHeaderFunctionTypes.System1, FanHeaderFunctionTypes.CPUOPT, FanHeaderFunctionTypes.Pump);
                    break;
                // Reached only by a value that CheckSupport accepts but this switch does not list;
                // the list then stays empty.
                default:
                    break;
            }

            return;
        }
        /// <summary>
        /// 透過第二版IT8689，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        /// <param name="pwm2FunctionType">PWM2功能類型</param>
        /// <param name="pwm3FunctionType">PWM3功能類型</param>
        /// <param name="pwm4FunctionType">PWM4功能類型</param>
        /// <param name="pwm5FunctionType">PWM5功能類型</param>
        protected void Init5FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements,
            FanHeaderFunctionTypes pwm2FunctionType,
            FanHeaderFunctionTypes pwm3FunctionType,
            FanHeaderFunctionTypes pwm4FunctionType,
            FanHeaderFunctionTypes pwm5FunctionType)
        {
            // Fixes PWM6 to Undefined, so at most five placements come out: the CPU header plus up
            // to four of PWM2 to PWM5.
            Init6FanControl4IT8689(ref pFanControlPlacements,
            pwm2FunctionType,
            pwm3FunctionType,
            pwm4FunctionType,
            pwm5FunctionType, FanHeaderFunctionTypes.Undefined);
            return;
        }
        /// <summary>
        /// 透過第二版IT8689，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        /// <param name="bCPUOPT">是否為CPU_OPT</param>
        protected void Init4FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements, bool bCPUOPT = false)
        {
            // The defaults enable PWM2 to PWM4 as System1, which with the always-present CPU
            // header gives four placements at indices 0 to 3.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Undefined;

            //處理CPU Opt
            if (bCPUOPT == true)
            {
                // The CPU OPT header replaces PWM4 rather than adding a fifth fan, so the count
                // stays at four: indices 0, 1, 2 and 4.
                pwm4FunctionType = FanHeaderFunctionTypes.Undefined;
                pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            }

            Init6FanControl4IT8689(ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
            return;
        }
        /// <summary>
        /// 透過第二版IT8689，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        /// <param name="bCPUOPT">是否為CPU_OPT</param>
        protected void Init3FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements, bool bCPUOPT = false)
        {
            // The defaults give three placements: the CPU header at index 0, and PWM2 and PWM3 at
            // indices 1 and 2.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Undefined;

            //處理CPU Opt
            if (bCPUOPT == true)
            {
                // As in the four-fan helper, CPU OPT swaps out the last system header, so the
                // count stays at three: indices 0, 1 and 4.
                pwm3FunctionType = FanHeaderFunctionTypes.Undefined;
                pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            }

            Init6FanControl4IT8689(ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
            return;
        }
        /// <summary>
        /// 透過第二版IT8689，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        protected void Init2FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            // Only PWM2 is enabled, so the result is the CPU header plus one system fan, at
            // indices 0 and 1.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Undefined;

            Init6FanControl4IT8689(ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
            return;
        }
        /// <summary>
        /// 透過第二版IT8689，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        protected void Init1FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            // With every PWM argument Undefined, the six-fan helper emits only its unconditional
            // CPU placement at index 0.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Undefined;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Undefined;

            Init6FanControl4IT8689(ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
            return;
        }
        /// <summary>
        /// 透過第二版IT8689，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        /// <param name="pwm2FunctionType">PWM2功能類型</param>
        /// <param name="pwm3FunctionType">PWM3功能類型</param>
        /// <param name="pwm4FunctionType">PWM4功能類型</param>
        /// <param name="pwm5FunctionType">PWM5功能類型</param>
        /// <param name="pwm6FunctionType">PWM6功能類型</param>
        protected void Init6FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements,
            FanHeaderFunctionTypes pwm2FunctionType,
            FanHeaderFunctionTypes pwm3FunctionType,
            FanHeaderFunctionTypes pwm4FunctionType,
            FanHeaderFunctionTypes pwm5FunctionType,
            FanHeaderFunctionTypes pwm6FunctionType)
        {
            // Serves as the out target of every BIOS lookup below, so each placement reads it
            // right after its own call, before the next call overwrites it.
            FanSpeedControlModes tCurrentMode = FanSpeedControlModes.Duty;
            bool bCurrentStopEnable = false;

            FanControlPlacement tCPUFanControlPlacement = null;
            FanControlPlacement tSystemFanControlPlacement1 = null;
            FanControlPlacement tSystemFanControlPlacement2 = null;
            FanControlPlacement tSystemFanControlPlacement3 = null;
            FanControlPlacement tSystemFanControlPlacement4 = null;
            FanControlPlacement tSystemFanControlPlacement5 = null;

            // Every placement built here is tagged IT8689E; the BIOS lookup maps this model plus
            // the placement index to a slot in its cached lists.
            ChipModels tChipModel = ChipModels.IT8689E;

            // A null list yields nothing. A non-null list is always cleared here, so any helper
            // that appends entries for a second chip must be called after this one.
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // The CPU header is always emitted, with index and tachometer input 0 and temperature
            // input 2; its Voltage mode is only a starting value.
            tCPUFanControlPlacement = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = tChipModel,
                Mode = FanSpeedControlModes.Voltage,
                TemperatureInputIndex = 2,
            };


            // The looked-up mode replaces the Voltage set above even when the lookup fails,
            // because the out value then defaults to Duty.
            RetrieveBiosFanControlConfigs(tCPUFanControlPlacement.ChipModel,
                tCPUFanControlPlacement.Index,
                out tCurrentMode,
                out bCurrentStopEnable);
            tCPUFanControlPlacement.Mode = tCurrentMode;
            pFanControlPlacements.Add(tCPUFanControlPlacement);

            // Each PWM argument switches its header on or off, and for PWM3 to PWM6 it also picks
            // the title; PWM2 always gets the System1 title whatever non-Undefined value is
            // passed.
            if (pwm2FunctionType != FanHeaderFunctionTypes.Undefined)
            {
                tSystemFanControlPlacement1 = new FanControlPlacement()
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    ChipModel = tChipModel,
                    Mode = FanSpeedControlModes.Duty,
                    TemperatureInputIndex = 0,
                };

                tSystemFanControlPlacement1.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1);


                RetrieveBiosFanControlConfigs(tSystemFanControlPlacement1.ChipModel,
                    tSystemFanControlPlacement1.Index, out tCurrentMode, out bCurrentStopEnable);
                tSystemFanControlPlacement1.Mode = tCurrentMode;
                pFanControlPlacements.Add(tSystemFanControlPlacement1);
            }
            // Index and tachometer input equal the PWM number minus one for each optional header;
            // for example, PWM3 becomes index 2.
            if (pwm3FunctionType != FanHeaderFunctionTypes.Undefined)
            {
                tSystemFanControlPlacement2 = new FanControlPlacement()
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    ChipModel = tChipModel,
                    Mode = FanSpeedControlModes.Duty,
                    TemperatureInputIndex = 0,
                };
                //依功能決定名稱
                switch (pwm3FunctionType)
                {
                    // System1, and any other value except System2A2B, gives the System2 title;
                    // only System2A2B changes it.
                    case FanHeaderFunctionTypes.System1:
                        tSystemFanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                    case FanHeaderFunctionTypes.System2A2B:
                        tSystemFanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2A2B);
                        break;
                    default:
                        tSystemFanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                }

                RetrieveBiosFanControlConfigs(tSystemFanControlPlacement2.ChipModel,
                    tSystemFanControlPlacement2.Index,
                    out tCurrentMode, out bCurrentStopEnable);
                tSystemFanControlPlacement2.Mode = tCurrentMode;
                pFanControlPlacements.Add(tSystemFanControlPlacement2);
            }
            if (pwm4FunctionType != FanHeaderFunctionTypes.Undefined)
            {
                // The literal title set here is always replaced by the switch below, so only the
                // switch decides the visible name.
                tSystemFanControlPlacement3 = new FanControlPlacement()
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",
                    ChipModel = tChipModel,
                    Mode = FanSpeedControlModes.Duty,
                    TemperatureInputIndex = 0,
                };

                //依功能決定名稱
                switch (pwm4FunctionType)
                {
                    // Pump selects the System3Pump title; every other enabled value, System1
                    // included, gets System3.
                    case FanHeaderFunctionTypes.Pump:
                        tSystemFanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3Pump);
                        break;
                    default:
                        tSystemFanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3);
                        break;
                }


                RetrieveBiosFanControlConfigs(tSystemFanControlPlacement3.ChipModel,
                    tSystemFanControlPlacement3.Index,
                    out tCurrentMode,
                    out bCurrentStopEnable);
                tSystemFanControlPlacement3.Mode = tCurrentMode;
                pFanControlPlacements.Add(tSystemFanControlPlacement3);
            }
            if (pwm5FunctionType != FanHeaderFunctionTypes.Undefined)
            {
                // This header reads temperature input 2, like the CPU header, while PWM2 to PWM4
                // read input 0; its literal CPU OPT title is replaced below.
                tSystemFanControlPlacement4 = new FanControlPlacement()
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = tChipModel,
                    Mode = FanSpeedControlModes.Duty,
                    TemperatureInputIndex = 2
                };
                //依功能決定名稱
                switch (pwm5FunctionType)
                {
                    // Only System1 renames it to System4; CPUOPT and any other value keep the
                    // CPUOPT title, which is the case when the three- or four-fan helpers pass
                    // CPUOPT here.
                    case FanHeaderFunctionTypes.System1:
                        tSystemFanControlPlacement4.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                    case FanHeaderFunctionTypes.CPUOPT:
                    default:
                        tSystemFanControlPlacement4.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                }

                RetrieveBiosFanControlConfigs(tSystemFanControlPlacement4.ChipModel,
                    tSystemFanControlPlacement4.Index,
                    out tCurrentMode,
                    out bCurrentStopEnable);
                tSystemFanControlPlacement4.Mode = tCurrentMode;
                pFanControlPlacements.Add(tSystemFanControlPlacement4);
            }
            if (pwm6FunctionType != FanHeaderFunctionTypes.Undefined)
            {
                // PWM6 becomes index 5, and its literal title is replaced by the switch below.
                tSystemFanControlPlacement5 = new FanControlPlacement()
                {
                    Index = 5,
                    FanTachometerInputIndex = 5,
                    Title = "System 4",
                    ChipModel = tChipModel,
                    Mode = FanSpeedControlModes.Duty,
                    TemperatureInputIndex = 2
                };
                //依功能決定名稱
                switch (pwm6FunctionType)
                {
                    // Pump gives System4Pump and anything else gives System4; in Get, only the
                    // Z690_UD_AX boards and B660_UD_AC_DDR4 enable PWM6, and all of them pass
                    // Pump.
                    case FanHeaderFunctionTypes.Pump:
                        tSystemFanControlPlacement5.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4Pump);
                        break;
                    default:
                        tSystemFanControlPlacement5.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                }

                RetrieveBiosFanControlConfigs(tSystemFanControlPlacement5.ChipModel,
                    tSystemFanControlPlacement5.Index,
                    out tCurrentMode,
                    out bCurrentStopEnable);
                tSystemFanControlPlacement5.Mode = tCurrentMode;
                pFanControlPlacements.Add(tSystemFanControlPlacement5);
            }
            return;
        }
        /// <summary>
        /// 透過IT8792，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        /// <param name="bClearOutputList">是否清除輸出列表</param>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            // Appends three placements at indices 0, 1 and 2. Unlike the IT8689 helper it clears
            // the list only when asked, so it can follow the IT8689 entries in the same list.
            FanControlPlacement tSystemFanControlPlacement1 = null;
            FanControlPlacement tSystemFanControlPlacement2 = null;
            FanControlPlacement tSystemFanControlPlacement3 = null;
            FanSpeedControlModes tCurrentMode = FanSpeedControlModes.Duty;
            bool bCurrentStopEnable = false;
            // Every placement here carries ChipModels.IT8695, and that model, together with the
            // index, is what the BIOS lookup receives.
            ChipModels tChipModel = ChipModels.IT8695;

            if (pFanControlPlacements == null)
            {
                return;
            }

            //處理清除輸出列表
            if (bClearOutputList == true)
            {
                // Passing true makes this helper start a fresh list; Get always passes false, so
                // the IT8689 entries written before it survive.
                if (pFanControlPlacements.Count > 0)
                {
                    pFanControlPlacements.Clear();
                }
            }

            // Indices 0 and 1 get titles from System5Pump and System6Pump and both read
            // temperature input 2.
            tSystemFanControlPlacement1 = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = tChipModel,
                Mode = FanSpeedControlModes.Duty,
                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(tSystemFanControlPlacement1.ChipModel,
                tSystemFanControlPlacement1.Index,
                out tCurrentMode,
                out bCurrentStopEnable);
            tSystemFanControlPlacement1.Mode = tCurrentMode;
            pFanControlPlacements.Add(tSystemFanControlPlacement1);


            tSystemFanControlPlacement2 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = tChipModel,
                Mode = FanSpeedControlModes.Duty,
                TemperatureInputIndex = 2,
            };

            RetrieveBiosFanControlConfigs(tSystemFanControlPlacement2.ChipModel,
                tSystemFanControlPlacement2.Index,
                out tCurrentMode, out bCurrentStopEnable);
            tSystemFanControlPlacement2.Mode = tCurrentMode;
            pFanControlPlacements.Add(tSystemFanControlPlacement2);

            // Index 2 gets its title from System4 and reads temperature input 8, unlike the two
            // entries before it.
            tSystemFanControlPlacement3 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = tChipModel,
                Mode = FanSpeedControlModes.Duty,
                TemperatureInputIndex = 8,
            };

            RetrieveBiosFanControlConfigs(tSystemFanControlPlacement3.ChipModel,
                tSystemFanControlPlacement3.Index,
                out tCurrentMode,
                out bCurrentStopEnable);
            tSystemFanControlPlacement3.Mode = tCurrentMode;
            pFanControlPlacements.Add(tSystemFanControlPlacement3);
            return;
        }
        /// <summary>
        /// 透過IT8792，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        /// <param name="bClearOutputList">是否清除輸出列表</param>
        protected void Init1FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            // Builds only the third entry of the three-fan IT8695 layout: the same index 2,
            // System4 title and temperature input 8, so its BIOS lookup uses the same model and
            // index.
            FanControlPlacement tSystemFanControlPlacement1 = null;
            FanSpeedControlModes tCurrentMode = FanSpeedControlModes.Duty;
            bool bCurrentStopEnable = false;
            ChipModels tChipModel = ChipModels.IT8695;

            if (pFanControlPlacements == null)
            {
                return;
            }

            //處理清除輸出列表
            if (bClearOutputList == true)
            {
                if (pFanControlPlacements.Count > 0)
                {
                    pFanControlPlacements.Clear();
                }
            }

            tSystemFanControlPlacement1 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = tChipModel,
                Mode = FanSpeedControlModes.Duty,
                TemperatureInputIndex = 8,
            };

            RetrieveBiosFanControlConfigs(tSystemFanControlPlacement1.ChipModel,
                tSystemFanControlPlacement1.Index,
                out tCurrentMode,
                out bCurrentStopEnable);
            tSystemFanControlPlacement1.Mode = tCurrentMode;
            pFanControlPlacements.Add(tSystemFanControlPlacement1);
            return;
        }
        /// <summary>
        /// 透過IT5701，初始化風扇控制
        /// </summary>
        /// <param name="pFanControlPlacements">風扇控制</param>
        /// <param name="bClearOutputList">是否清除輸出列表</param>
        /// <param name="pwm1FunctionType">PWM1功能類型</param>
        /// <param name="pwm2FunctionType">PWM2功能類型</param>
        protected void Init2FanControl4IT5701(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList,
            FanHeaderFunctionTypes pwm1FunctionType,
            FanHeaderFunctionTypes pwm2FunctionType)
        {
            // Each of the two IT5701 headers is optional. A non-Undefined value only enables it,
            // and the titles are fixed as System7Pump and System8Pump whatever the value.
            FanControlPlacement tExtenderSystemFanControlPlacement1 = null;
            FanControlPlacement tExtenderSystemFanControlPlacement2 = null;
            FanSpeedControlModes tCurrentMode = FanSpeedControlModes.Duty;
            bool bCurrentStopEnable = false;
            ChipModels tChipModel = ChipModels.IT5701;

            if (pFanControlPlacements == null)
            {
                return;
            }

            //處理清除輸出列表
            if (bClearOutputList == true)
            {
                // Get passes false here too, which keeps the IT8689 and IT8695 entries added
                // before this call.
                if (pFanControlPlacements.Count > 0)
                {
                    pFanControlPlacements.Clear();
                }
            }

            // With both headers enabled the helper appends indices 0 and 1, both reading
            // temperature input 2.
            if (pwm1FunctionType != FanHeaderFunctionTypes.Undefined)
            {
                tExtenderSystemFanControlPlacement1 = new FanControlPlacement()
                {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    Title = IntelFanNameGenerator.ToTitle(FanPositions.System7Pump),
                    ChipModel = tChipModel,
                    Mode = FanSpeedControlModes.Duty,
                    TemperatureInputIndex = 2,
                };

                RetrieveBiosFanControlConfigs(tExtenderSystemFanControlPlacement1.ChipModel,
                    tExtenderSystemFanControlPlacement1.Index,
                    out tCurrentMode, out bCurrentStopEnable);
                tExtenderSystemFanControlPlacement1.Mode = tCurrentMode;
                pFanControlPlacements.Add(tExtenderSystemFanControlPlacement1);
            }

            if (pwm2FunctionType != FanHeaderFunctionTypes.Undefined)
            {
                tExtenderSystemFanControlPlacement2 = new FanControlPlacement()
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    Title = IntelFanNameGenerator.ToTitle(FanPositions.System8Pump),
                    ChipModel = tChipModel,
                    Mode = FanSpeedControlModes.Duty,
                    TemperatureInputIndex = 2,
                };

                RetrieveBiosFanControlConfigs(tExtenderSystemFanControlPlacement2.ChipModel,
                    tExtenderSystemFanControlPlacement2.Index,
                    out tCurrentMode, out bCurrentStopEnable);
                tExtenderSystemFanControlPlacement2.Mode = tCurrentMode;
                pFanControlPlacements.Add(tExtenderSystemFanControlPlacement2);
            }
            return;
        }
        /// <summary>
        /// 取得初始化旗標
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">初始化第一個SuperIO旗標</param>
        /// <param name="pbInitH2RamFlag">使否初始化Hardware To Ram</param>
        /// <param name="pbInitSecondSuperIOFlag">初始化第二個SuperIO旗標</param>
        /// <param name="pbInitH2RamIT57xxFlag">使否初始化Hardware To Ram IT57xx</param>
        private void RetrieveInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag,
           out bool pbInitSecondSuperIOFlag, out bool pbInitH2RamIT57xxFlag)
        {
            // Outputs start false, so any flag a branch does not set stays false; no branch sets
            // the second Super I/O flag to true.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            pbInitH2RamIT57xxFlag = false;

            switch (this.HealthNumber)
            {
                // The boards that get IT5701 placements in Get are also the only ones that ask for
                // the IT57xx hardware-to-RAM path.
                case MotherboardGroupIdentification.X11_UD_IT8689:
                case MotherboardGroupIdentification.X12_GAMING_DC3_IT8689:
                case MotherboardGroupIdentification.X11_GAMING_DC3_DC5_IT8689:
                    //設定為初始化
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    pbInitH2RamIT57xxFlag = true;
                    break;
                // These boards get IT8695 placements in Get and ask for the IT87xx hardware-to-RAM
                // path as well as the first Super I/O.
                case MotherboardGroupIdentification.B660_IT8689:
                case MotherboardGroupIdentification.B660_GAMINGX_AX_IT8689:
                case MotherboardGroupIdentification.B660E_XE_AX_IT8689:
                    //設定為初始化
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;
                // These boards end up the same as the default: first Super I/O only, since the
                // flags this branch leaves out were already false.
                case MotherboardGroupIdentification.B660M_SSERIES_IT8689:
                case MotherboardGroupIdentification.Z690_UD_IT8689:
                case MotherboardGroupIdentification.Z690_UD_DDR4_IT8689:
                case MotherboardGroupIdentification.Z690_UD_AX_IT8689:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_IT8689:
                case MotherboardGroupIdentification.B660M_SSERIES_PRO_DDR4_IT8689:
                case MotherboardGroupIdentification.B660_UD_AC_DDR4_IT8689:
                    //設定為初始化
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    break;
                default:
                    //設定為初始化
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
            return;
        }
        /// <summary>
        /// 檢查是否支援
        /// </summary>
        /// <param name="healthNumber">母板健康編號</param>
        /// <returns>true:支援;false:不支援;</returns>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            // Acts as the allow list: a board not named here is unsupported, which empties Get's
            // output and keeps the constructor from reading the board description.
            Boolean bIsSupport = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.H670_D_DDR4_IT8689:
                case MotherboardGroupIdentification.Z690_D_DDR4_IT8689:
                case MotherboardGroupIdentification.H610I_2500_DDR4_IT8689:
                case MotherboardGroupIdentification.B660M_2500_DDR4_IT8689:
                case MotherboardGroupIdentification.B660M_BSERIES_IT8689:
                case MotherboardGroupIdentification.B660M_SSERIES_IT8689:
                case MotherboardGroupIdentification.Z690_UD_IT8689:
                case MotherboardGroupIdentification.Z690_UD_DDR4_IT8689:
                case MotherboardGroupIdentification.Z690_UD_AX_IT8689:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_IT8689:
                case MotherboardGroupIdentification.B660_IT8689:
                case MotherboardGroupIdentification.B660_GAMINGX_AX_IT8689:
                case MotherboardGroupIdentification.X11_UD_IT8689:
                case MotherboardGroupIdentification.X12_GAMING_DC3_IT8689:
                case MotherboardGroupIdentification.H610I_2500_DDR5_IT8689:
                case MotherboardGroupIdentification.B660M_SSERIES_PRO_IT8689:
                case MotherboardGroupIdentification.B660M_SSERIES_PRO_DDR4_IT8689:
                case MotherboardGroupIdentification.B660_UD_AC_DDR4_IT8689:
                case MotherboardGroupIdentification.B660E_XE_AX_IT8689:
                case MotherboardGroupIdentification.X11_GAMING_DC3_DC5_IT8689:
                    bIsSupport = true;
                    break;
                default:
                    bIsSupport = false;
                    break;
            }
            return bIsSupport;
        }
        /// <summary>
        /// 初始化H2Ram Smart風扇低溫觸發物件
        /// </summary>
        /// <returns>
        /// true:成功;false失敗;
        /// </returns>
        private bool InitITH2RamSmartFanLowTemperatureTriggerObject()
        {
            // Its result gates the per-fan BIOS lookup: when it is false, that lookup returns
            // before touching the cached lists, leaving mode Duty and stop disabled.
            Boolean bRetVal = false;
            return bRetVal;
        }
        /// <summary>
        /// 取得目前的BIOS智慧風扇控制
        /// </summary>
        /// <param name="targetChipModel">目標晶片型號</param>
        /// <param name="targetFanControlIndex">目標風扇控制編號</param>
        /// <param name="pCurrentMode">目前的模式</param>
        /// <param name="pCurrentStopEnable">目前的開關風扇停轉</param>
        /// <returns>成功傳回true，反之傳回false</returns>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex,
            out FanSpeedControlModes pCurrentMode,
            out bool pCurrentStopEnable)
        {
            // The outputs are set to Duty and stop disabled first, so every early return hands
            // callers these defaults.
            Boolean bRetVal = false;
            int iTargetIndex = 0;
            pCurrentMode = FanSpeedControlModes.Duty;
            pCurrentStopEnable = false;

            bRetVal = this.InitITH2RamSmartFanLowTemperatureTriggerObject();
            if (bRetVal == false)
            {
                return bRetVal;
            }

            //確認玩下面這塊，清單數量有意義
            if (this.m_biosFanControlModeList == null)
            {
                this.m_biosFanControlModeList = new List<int>();
            }

            if (this.m_biosFanControlStopEnableList == null)
            {
                this.m_biosFanControlStopEnableList = new List<bool>();
            }

            // Filling happens only while the mode list is empty, so later calls reuse the first
            // read; the fill method's return value is not checked, but the counts below are.
            if (this.m_biosFanControlModeList.Count == 0)
            {
                //透過方法取得
                this.RetrieveBiosFanControlConfigs(ref this.m_biosFanControlModeList, ref m_biosFanControlStopEnableList);
            }

            if (this.m_biosFanControlModeList.Count == 0)
            {
                return bRetVal;
            }

            // Both lists must be non-empty; a filled mode list with an empty stop list still
            // counts as failure.
            if (this.m_biosFanControlStopEnableList.Count == 0)
            {
                return bRetVal;
            }

            // Turns the chip model and per-chip index into a slot in the cached lists, so the same
            // index on different chips can map to different slots; -1 means there is no slot.
            iTargetIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (iTargetIndex == -1)
            {
                //找不到沒意義
                return bRetVal;
            }

            // Bounds are checked per list. If the mode list covers the slot but the stop list is
            // shorter, mode is set and stop stays false. The method still returns true when
            // neither list covers the slot.
            if (iTargetIndex < this.m_biosFanControlModeList.Count)
            {
                // FanControlModeConvertor turns the raw BIOS code into a FanSpeedControlModes
                // value.
                pCurrentMode = FanControlModeConvertor.To(this.m_biosFanControlModeList[iTargetIndex]);
            }

            if (iTargetIndex < this.m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = this.m_biosFanControlStopEnableList[iTargetIndex];
            }

            bRetVal = true;
            return bRetVal;
        }
        /// <summary>
        /// 取得目前的BIOS智慧風扇控制
        /// </summary>
        /// <param name="pCurrentBiosFanControlModeList">目前的BIOS智慧風扇控制模式清單</param>
        /// <param name="pCurrentBiosFanControlStopEnableList">目前的BIOS智慧風扇控制開關風扇停轉清單</param>
        /// <returns>成功傳回true，反之傳回false</returns>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<Boolean> pCurrentBiosFanControlStopEnableList)
        {
            // Called only while the mode list is empty. It gets the cache fields by ref, so it may
            // fill or replace them, and its caller judges success by their counts rather than by
            // this return value.
            Boolean bRetVal = false;
            return bRetVal;
        }
    }
}
