/*
 * Builds the fan-header list for one supported motherboard group and reports which controller
 * chips must be initialized first. The constructor checks the group with CheckSupport, stores it
 * in HealthNumber and copies the channel counts. Get then picks a per-board recipe that calls the
 * Init helpers in a fixed order. The IT8696/IT8698 helpers clear the caller's list, so they must
 * run first; the IT8792 and IT57xx helpers then append to it. Each helper asks
 * RetrieveBiosFanControlConfigs for the current mode. That method keeps a BIOS mode list and
 * stop-enable list in fields, shared across all calls on the instance.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// Maps each board group to ordered FanControlPlacement entries. Each entry carries a chip
    /// model, a per-chip channel Index starting at 0, a tachometer input and a temperature input.
    /// Indexes restart at 0 for every chip, so ChipModel and Index are needed together to identify
    /// a header. An instance built for an unsupported group keeps IsSupported false; Get and
    /// GetInitializeFlag(out bool...) then return empty or all-false results.
    /// </summary>
    internal class Intel890SeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        /// <summary>
        /// 儲存目前系統中Fan速度控制模式清單與風扇停轉功能狀態清單。 - 副本
        /// </summary>
        private List<int> m_biosFanControlModeList;

        /// <summary>
        /// 儲存目前系統中Fan速度控制模式清單與風扇停轉功能狀態清單。 - 副本
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;

        /// <summary>
        /// Delegates with _UNKNOWN. CheckSupport has no case for that value, so an instance built
        /// this way reports IsSupported false and skips setting the group and counts.
        /// </summary>
        public Intel890SeriesFanControlPlacementManagement()
            : this(MotherboardGroupIdentification._UNKNOWN)
        {
        }

        /// <summary>
        /// The group is validated before anything else. For a group outside CheckSupport's list the
        /// constructor returns early, so GroupNumber, HealthNumber and the counts keep whatever
        /// values they had before.
        /// </summary>
        public Intel890SeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription groupIdentificationBasicDescription = null;

            // IsSupported is the gate that Get and the bool overload of GetInitializeFlag test
            // before producing any output.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported) { return; } // if

            // The enum value is cast to ulong because MotherboardGroupBasicParser works on that
            // numeric form. The same value is also stored as the enum in HealthNumber, which is
            // the form every switch in this class compares against.
            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;

            // The parser fills a description for the numeric group. The next lines read its fields
            // right away, so this code expects a non-null description for every group that passed
            // CheckSupport.
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out groupIdentificationBasicDescription);
            // Control and temperature counts come from the group description rather than from the
            // Init helpers. They can therefore differ from the number of placements Get later
            // emits for the same board.
            FanControlCount = groupIdentificationBasicDescription.FanControlCount;
            FanTachometerInputCount = groupIdentificationBasicDescription.FanControlCount;
            TemperatureInputCount = groupIdentificationBasicDescription.TemperatureInputCount;
        }

        #region GetInitializeFlag
        /// <summary>
        /// Mainboard是否有Initialize Super IO、IT85XX與IT57XX。
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">輸出IT86XX是否需要Initialize。回傳true表示需要，回傳false表示非需要。</param>
        /// <param name="pbInitH2RamFlag">輸出IT85XX是否需要Initialize。回傳true表示需要，回傳false表示非需要。</param>
        /// <param name="pbInitSecondSuperIOFlag">輸出IT57XX是否需要Initialize。回傳true表示需要，回傳false表示非需要。</param>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            // Receives the H2RAM IT57xx flag from RetrieveInitializeFlag. This overload has no
            // output for that value, so it is discarded; callers who need it must use the
            // EnvironmentControlInitializeFlags overload.
            bool bInitH2RamIT57xxFlag = false;

            // All three outs are assigned before the support check. C# requires out parameters to
            // be set on every path, and an unsupported board must report that nothing needs
            // initializing.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (!IsSupported) { return; } // if

            // Only supported boards reach the per-group table; the shared helper decides the
            // actual values.
            RetrieveInitializeFlag(out pbInitFirstSuperIOFlag, out pbInitH2RamFlag, out pbInitSecondSuperIOFlag, out bInitH2RamIT57xxFlag);
        }

        /// <summary>
        /// Mainboard是否有Initialize Super IO、IT85XX與IT57XX。
        /// </summary>
        /// <param name="pInitializeFlags">輸出IT86XX、IT85XX與IT57XX是否需要Initialize的Bit Compound值。</param>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            bool bInitFirstSuperIOFlag = false;
            bool bInitH2RamFlag = false;
            bool bInitSecondSuperIOFlag = false;
            bool bInitH2RamIT57xxFlag = false;

            // Starts from None so that a board with every flag false yields None.
            pInitializeFlags = EnvironmentControlInitializeFlags.None;

            // This overload has no IsSupported check. The flags come from RetrieveInitializeFlag's
            // switch for whatever HealthNumber holds, and its default branch still sets the first
            // Super IO flag.
            RetrieveInitializeFlag(out bInitFirstSuperIOFlag, out bInitH2RamFlag, out bInitSecondSuperIOFlag, out bInitH2RamIT57xxFlag);

            // Plain assignment is enough here because the value is still None; the later lines OR
            // their bits in. For a B75M_D3H board the result is SuperIOFirst | H2RamIT87xx |
            // H2RamIT57xx.
            if (bInitFirstSuperIOFlag) { pInitializeFlags = EnvironmentControlInitializeFlags.SuperIOFirst; } // if            
            if (bInitH2RamFlag) { pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT87xx; } // if
            if (bInitSecondSuperIOFlag) { pInitializeFlags |= EnvironmentControlInitializeFlags.SuperIOSecond; } // if    
            if (bInitH2RamIT57xxFlag) { pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT57xx; } // if    
        }
        #endregion

        #region Get
        /// <summary>
        /// Replaces the contents of the caller's list with the placements for HealthNumber. The
        /// list is cleared before any work is done. A null list is left alone, and an unsupported
        /// board ends with an empty list. Entries appear in chip order: IT8696 or IT8698 first,
        /// then IT8792, then IT57xx, each starting its own Index at 0.
        /// </summary>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // Default IT8696 roles used by the five-header recipes. PWM1 is always the CPU header,
            // so these start at PWM2, and PWM6 is off unless a case turns it on.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.System_Optional_A;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.None;

            // Default roles for the three IT57xx channels. Any value other than None or
            // System_Optional_A makes those channels appear as pump and DDR headers.
            FanHeaderFunctionTypes pwm1FunctionType57xx = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm2FunctionType57xx = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType57xx = FanHeaderFunctionTypes.System1;

            // Trims the IT57xx roles for the three GA_WCD_AMD groups before the switch. LowCost
            // ends with only channel 0, Comparable with channels 0 and 1, and Asus is set again
            // inside its own case. Other boards keep all three roles, but only the B75M cases use
            // them.
            if (HealthNumber == MotherboardGroupIdentification.GA_WCD_AMD_Comparable || HealthNumber == MotherboardGroupIdentification.GA_WCD_AMD_LowCost || HealthNumber == MotherboardGroupIdentification.GA_WCD_AMD_Asus)
            {
                if (HealthNumber == MotherboardGroupIdentification.GA_WCD_AMD_LowCost)
                    pwm2FunctionType57xx = FanHeaderFunctionTypes.None;
                pwm3FunctionType57xx = FanHeaderFunctionTypes.None;
            }

            // A null list gets nothing, because there is no caller-owned collection to fill.
            if (pTargetFanControlPlacements == null) { return; }
            // Clearing happens before the support check, so an unsupported board leaves the caller
            // with an empty list rather than stale entries.
            if (pTargetFanControlPlacements.Count > 0) { pTargetFanControlPlacements.Clear(); }
            if (!IsSupported) { return; }

            // Every group accepted by CheckSupport has a case here. A group without one would
            // leave the list empty without any error.
            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.B75M_D3H:
                case MotherboardGroupIdentification.B75M_D3H_Rev10:
                case MotherboardGroupIdentification.GA_WCD_AMD_LowCost:
                case MotherboardGroupIdentification.GA_WCD_AMD_Comparable:
                    // Order matters: the IT8696 helper clears the list. The IT8792 and IT57xx
                    // helpers are then called with false so that they append. Calling them in
                    // another order would wipe their entries.
                    Init5FanControl4IT8696(ref pTargetFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    Init3FanControl4IT57xx(ref pTargetFanControlPlacements, false, pwm1FunctionType57xx, pwm2FunctionType57xx, pwm3FunctionType57xx);
                    break;

                case MotherboardGroupIdentification.GA_WCD_AMD_Asus:
                    // Asus marks both VRM channels with System_Optional_A, which gives them VRM
                    // titles, and drops the DDR channel. Only two IT57xx placements follow the
                    // IT8792 ones.
                    pwm1FunctionType57xx = FanHeaderFunctionTypes.System_Optional_A;
                    pwm2FunctionType57xx = FanHeaderFunctionTypes.System_Optional_A;
                    pwm3FunctionType57xx = FanHeaderFunctionTypes.None;
                    Init5FanControl4IT8696(ref pTargetFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    Init3FanControl4IT57xx(ref pTargetFanControlPlacements, false, pwm1FunctionType57xx, pwm2FunctionType57xx, pwm3FunctionType57xx);
                    break;

                // These boards use the IT8696 and IT8792 chips only. No IT57xx entries are
                // produced, even though RetrieveInitializeFlag still asks for the H2RAM on them.
                case MotherboardGroupIdentification.GA_990FXA_D2:
                case MotherboardGroupIdentification.GA_970A_D3P:
                    Init5FanControl4IT8696(ref pTargetFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    break;

                case MotherboardGroupIdentification.GA_E7600M_D3H:
                case MotherboardGroupIdentification.GA_E7600M_D3HP:
                    // The sixth IT8696 channel is switched on only for these two groups. It is
                    // titled as the System 4 pump, giving six IT8696 entries with Index 0 to 5.
                    pwm6FunctionType = FanHeaderFunctionTypes.System4Pump;
                    Init6FanControl4IT8696(ref pTargetFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
                    break;

                case MotherboardGroupIdentification.GA_990FXA_D3H:
                    // Only the PWM4 role changes here, so this board gets CPU, System 1, System 2,
                    // System 3A3B and CPU OPT headers.
                    pwm4FunctionType = FanHeaderFunctionTypes.System3A3B;
                    Init5FanControl4IT8696(ref pTargetFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    break;

                case MotherboardGroupIdentification.GA_990XA_D3_Rev10:
                    // The true argument turns PWM3 into the System 2 pump inside the four-header
                    // recipe.
                    Init4FanControl4IT8696(ref pTargetFanControlPlacements, true);
                    break;

                case MotherboardGroupIdentification.GA_990FXA_D2P:
                    Init4FanControl4IT8698(ref pTargetFanControlPlacements);
                    break;

                case MotherboardGroupIdentification.GA_990XA_D3:
                    // A two-argument call binds to the first Init3FanControl4IT8696 overload. C#
                    // prefers the candidate that needs no default argument filled in, so this
                    // board gets CPU, a System 1 pump, and System 2 with no CPU OPT.
                    Init3FanControl4IT8696(ref pTargetFanControlPlacements, true);
                    break;

                case MotherboardGroupIdentification.GA_990XA_D2:
                    Init3FanControl4IT8696(ref pTargetFanControlPlacements, false);
                    break;

                case MotherboardGroupIdentification.GA_970A_D3:
                    // The three-argument form reaches the second overload. There the last flag
                    // renames PWM2 to the generic System title, and PWM5 is added as CPU OPT.
                    Init3FanControl4IT8696(ref pTargetFanControlPlacements, false, true);
                    break;

                case MotherboardGroupIdentification.GA_990FXA_D3P:
                    Init3FanControl4IT8696(ref pTargetFanControlPlacements, false, true);
                    break;

                case MotherboardGroupIdentification.H77M_D3H:
                    // Two-header recipe with PWM2 titled as the generic System header, because no
                    // pump flag is set.
                    Init2FanControl4IT8696(ref pTargetFanControlPlacements, false);
                    break;

                case MotherboardGroupIdentification.H81M_D3H:
                    // Same two-header recipe, but PWM2 becomes the System 1 pump.
                    Init2FanControl4IT8696(ref pTargetFanControlPlacements, true);
                    break;
            } // switch
        }
        #endregion

        #region Init Search Placement
        /// <summary>
        /// Five-header IT8696 layout expressed as the six-header builder with PWM6 forced to None.
        /// </summary>
        protected void Init5FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType)
        {
            Init6FanControl4IT8696(ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, FanHeaderFunctionTypes.None);
        }

        /// <summary>
        /// Four IT8696 headers: CPU, PWM2, PWM3 and PWM5. PWM4 is None, so there is no Index 3
        /// entry and the list Index values skip from 2 to 4.
        /// </summary>
        protected void Init4FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, bool bFAN1PUMP = false)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.System_Optional_A;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.None;

            // The pump flag affects PWM3 here, not PWM2 as it does in the three- and two-header
            // helpers.
            if (bFAN1PUMP)
            {
                pwm3FunctionType = FanHeaderFunctionTypes.System2Pump;
            } // if

            Init6FanControl4IT8696(ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Three headers: CPU, PWM2 and PWM3. The flag changes only PWM2's title, to the System 1
        /// pump.
        /// </summary>
        protected void Init3FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, bool bFAN1PUMP = false)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.None;

            if (bFAN1PUMP)
            {
                pwm2FunctionType = FanHeaderFunctionTypes.System1Pump;
            } // if

            Init6FanControl4IT8696(ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Three headers again, but with PWM5 instead of PWM3: CPU, PWM2 and CPU OPT.
        /// </summary>
        protected void Init3FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, bool bFAN1PUMP = false, bool bFAN1_SYSTEM = false)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.System_Optional_A;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.None;

            if (bFAN1PUMP)
            {
                pwm2FunctionType = FanHeaderFunctionTypes.System1Pump;
            } // if

            // Checked after the pump flag, so when both flags are true the System_Optional_A role
            // wins and the pump role is lost.
            if (bFAN1_SYSTEM)
            {
                pwm2FunctionType = FanHeaderFunctionTypes.System_Optional_A;
            } // if

            Init6FanControl4IT8696(ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }


        /// <summary>
        /// CPU plus one PWM2 header, titled System or System 1 Pump depending on the flag.
        /// </summary>
        protected void Init2FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, bool bFAN1PUMP = false)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System_Optional_A;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.None;

            if (bFAN1PUMP)
            {
                pwm2FunctionType = FanHeaderFunctionTypes.System1Pump;
            } // if

            Init6FanControl4IT8696(ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Leaves only the CPU header, because the builder always adds PWM1 no matter what roles it
        /// receives.
        /// </summary>
        protected void Init1FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.None;

            Init6FanControl4IT8696(ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Shared IT8696 builder. It clears the list, always adds the CPU header at Index 0, then
        /// adds PWM2 to PWM6 in order for every role not equal to None. Each header's Index equals
        /// its tachometer input, and the role picks the title. Each entry's Mode is replaced by the
        /// BIOS lookup before it is added.
        /// </summary>
        protected void Init6FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType, FanHeaderFunctionTypes pwm6FunctionType)
        {
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;

            FanControlPlacement fanCpuPlacement = null;
            FanControlPlacement fanFanTempPlacement = null;
            FanControlPlacement fanMainFanPlacement = null;
            FanControlPlacement fanThirdFanPlacement = null;
            FanControlPlacement fanCpuOptFanPlacement = null;
            FanControlPlacement fanExtraFanPlacement = null;

            ChipModels targetChipModel = ChipModels.IT8696E;

            // Clearing makes this builder the start of every recipe; anything the caller had in
            // the list is dropped.
            if (pFanControlPlacements == null) { return; }
            if (pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }

            #region CPU_FAN
            // The CPU header has no role parameter, so every IT8696 layout includes it. Its
            // temperature input is 2, while System headers read input 0.
            fanCpuPlacement = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 2
            };

            // The chip model and per-chip Index are the key the BIOS lookup turns into a physical
            // control index. The stop-enable result is read but not stored on the placement.
            RetrieveBiosFanControlConfigs(fanCpuPlacement.ChipModel, fanCpuPlacement.Index, out currentMode, out bCurrentStopEnable);

            // The out value defaults to Manual whenever the lookup stops early, so in that case
            // this replaces the Auto from the initializer.
            fanCpuPlacement.Mode = currentMode;
            pFanControlPlacements.Add(fanCpuPlacement);
            #endregion

            #region FAN2
            if (pwm2FunctionType != FanHeaderFunctionTypes.None)
            {
                fanFanTempPlacement = new FanControlPlacement()
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0
                };

                // The role only picks the title. Any role without its own case, including System1,
                // falls to the System 1 name, and System_Optional_A gives the generic System name.
                switch (pwm2FunctionType)
                {
                    case FanHeaderFunctionTypes.System1Pump:
                        fanFanTempPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1Pump);
                        break;

                    case FanHeaderFunctionTypes.System_Optional_A:
                        fanFanTempPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System);
                        break;

                    case FanHeaderFunctionTypes.System1:
                    default:
                        fanFanTempPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanFanTempPlacement.ChipModel, fanFanTempPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanFanTempPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanFanTempPlacement);
            } // if
            #endregion

            #region FAN3
            if (pwm3FunctionType != FanHeaderFunctionTypes.None)
            {
                fanMainFanPlacement = new FanControlPlacement()
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0
                };

                // System2A2B and System2Pump get their own titles; every other role becomes System
                // 2.
                switch (pwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.System2A2B:
                        fanMainFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2A2B);
                        break;

                    case FanHeaderFunctionTypes.System2Pump:
                        fanMainFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2Pump);
                        break;

                    case FanHeaderFunctionTypes.System1:
                    default:
                        fanMainFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanMainFanPlacement.ChipModel, fanMainFanPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanMainFanPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanMainFanPlacement);
            } // if
            #endregion

            #region FAN4
            if (pwm4FunctionType != FanHeaderFunctionTypes.None)
            {
                // The switch below has a default, so this initializer title is always replaced and
                // never reaches the caller.
                fanThirdFanPlacement = new FanControlPlacement()
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0
                };

                // Only System3A3B and System3Pump have their own titles; every other role, System1
                // included, becomes System 3.
                switch (pwm4FunctionType)
                {
                    case FanHeaderFunctionTypes.System3A3B:
                        fanThirdFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3A3B);
                        break;

                    case FanHeaderFunctionTypes.System3Pump:
                        fanThirdFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3Pump);
                        break;

                    case FanHeaderFunctionTypes.System1:
                    default:
                        fanThirdFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanThirdFanPlacement.ChipModel, fanThirdFanPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanThirdFanPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanThirdFanPlacement);
            } // if
            #endregion

            #region FAN5
            if (pwm5FunctionType != FanHeaderFunctionTypes.None)
            {
                // PWM5 reads temperature input 2 like the CPU header, and its initializer title is
                // always overwritten by the switch below.
                fanCpuOptFanPlacement = new FanControlPlacement()
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                // The recipes pass System_Optional_A for PWM5, which has no case and falls through
                // to the CPU OPT title. Only System4 renames this header.
                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.System4:
                        fanCpuOptFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;

                    case FanHeaderFunctionTypes.System_Optional_C:
                    default:
                        fanCpuOptFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanCpuOptFanPlacement.ChipModel, fanCpuOptFanPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanCpuOptFanPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanCpuOptFanPlacement);
            } // if
            #endregion

            #region FAN6
            if (pwm6FunctionType != FanHeaderFunctionTypes.None)
            {
                // Sixth channel on the same chip, Index 5. In Get it is enabled only for the
                // E7600M groups, where its role is System4Pump.
                fanExtraFanPlacement = new FanControlPlacement()
                {
                    Index = 5,
                    FanTachometerInputIndex = 5,
                    Title = "System 4",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                // System_Optional_C reuses the CPU OPT title, and any other unlisted role becomes
                // System 4.
                switch (pwm6FunctionType)
                {
                    case FanHeaderFunctionTypes.System4Pump:
                        fanExtraFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4Pump);
                        break;

                    case FanHeaderFunctionTypes.System_Optional_C:
                        fanExtraFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;

                    case FanHeaderFunctionTypes.System1:
                    default:
                        fanExtraFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanExtraFanPlacement.ChipModel, fanExtraFanPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanExtraFanPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanExtraFanPlacement);
            } // if
            #endregion
        }

        /// <summary>
        /// Four IT8698 headers: CPU, System 1, a pump on PWM3, and the sixth channel at Index 5.
        /// PWM4 and PWM5 are None, so the Index values jump from 2 to 5.
        /// </summary>
        protected void Init4FanControl4IT8698(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System1Pump;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.None;
            // System_Optional_A has no case in the PWM6 switch, so this header gets the System 4
            // title.
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.System_Optional_A;

            Init6FanControl4IT8698(ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Same build sequence as the IT8696 builder, with every placement tagged as IT8698E. The
        /// chip model changes the physical index the BIOS lookup resolves for the same logical
        /// Index.
        /// </summary>
        protected void Init6FanControl4IT8698(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType, FanHeaderFunctionTypes pwm6FunctionType)
        {
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;

            FanControlPlacement fanCpuPlacement = null;
            FanControlPlacement fanFanTempPlacement = null;
            FanControlPlacement fanMainFanPlacement = null;
            FanControlPlacement fanThirdFanPlacement = null;
            FanControlPlacement fanCpuOptFanPlacement = null;
            FanControlPlacement fanExtraFanPlacement = null;

            ChipModels targetChipModel = ChipModels.IT8698E;

            // Clears the list like the IT8696 builder, so it must also run before any appending
            // helper.
            if (pFanControlPlacements == null) { return; }
            if (pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }

            #region CPU_FAN
            // The CPU header is unconditional here as well, with Index 0 and temperature input 2.
            fanCpuPlacement = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanCpuPlacement.ChipModel, fanCpuPlacement.Index, out currentMode, out bCurrentStopEnable);

            fanCpuPlacement.Mode = currentMode;
            pFanControlPlacements.Add(fanCpuPlacement);
            #endregion

            #region FAN2
            if (pwm2FunctionType != FanHeaderFunctionTypes.None)
            {
                fanFanTempPlacement = new FanControlPlacement()
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0
                };

                // PWM2 title rules match the IT8696 builder.
                switch (pwm2FunctionType)
                {
                    case FanHeaderFunctionTypes.System1Pump:
                        fanFanTempPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1Pump);
                        break;

                    case FanHeaderFunctionTypes.System_Optional_A:
                        fanFanTempPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System);
                        break;

                    case FanHeaderFunctionTypes.System1:
                    default:
                        fanFanTempPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanFanTempPlacement.ChipModel, fanFanTempPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanFanTempPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanFanTempPlacement);
            } // if
            #endregion

            #region FAN3
            if (pwm3FunctionType != FanHeaderFunctionTypes.None)
            {
                fanMainFanPlacement = new FanControlPlacement()
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0
                };

                // The recipe passes System1Pump, which has no case here and falls to the default.
                // The pump channel is therefore titled System 2, not as a pump.
                switch (pwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.System2A2B:
                        fanMainFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2A2B);
                        break;

                    case FanHeaderFunctionTypes.System2Pump:
                        fanMainFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2Pump);
                        break;

                    case FanHeaderFunctionTypes.System1:
                    default:
                        fanMainFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanMainFanPlacement.ChipModel, fanMainFanPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanMainFanPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanMainFanPlacement);
            } // if
            #endregion

            #region FAN4
            if (pwm4FunctionType != FanHeaderFunctionTypes.None)
            {
                fanThirdFanPlacement = new FanControlPlacement()
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0
                };

                // Any role without a case here, System1 included, is titled System 3; the
                // initializer's pump title is always replaced.
                switch (pwm4FunctionType)
                {
                    case FanHeaderFunctionTypes.System3A3B:
                        fanThirdFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3A3B);
                        break;

                    case FanHeaderFunctionTypes.System3Pump:
                        fanThirdFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3Pump);
                        break;

                    case FanHeaderFunctionTypes.System1:
                    default:
                        fanThirdFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanThirdFanPlacement.ChipModel, fanThirdFanPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanThirdFanPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanThirdFanPlacement);
            } // if
            #endregion

            #region FAN5
            if (pwm5FunctionType != FanHeaderFunctionTypes.None)
            {
                fanCpuOptFanPlacement = new FanControlPlacement()
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                // Unlisted roles fall to the CPU OPT title, as on IT8696.
                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.System4:
                        fanCpuOptFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;

                    case FanHeaderFunctionTypes.System_Optional_C:
                    default:
                        fanCpuOptFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanCpuOptFanPlacement.ChipModel, fanCpuOptFanPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanCpuOptFanPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanCpuOptFanPlacement);
            } // if
            #endregion

            #region FAN6
            if (pwm6FunctionType != FanHeaderFunctionTypes.None)
            {
                fanExtraFanPlacement = new FanControlPlacement()
                {
                    Index = 5,
                    FanTachometerInputIndex = 5,
                    Title = "System 4",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                // Sixth IT8698 channel. Its title follows the same role rules as the IT8696 PWM6
                // header.
                switch (pwm6FunctionType)
                {
                    case FanHeaderFunctionTypes.System4Pump:
                        fanExtraFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4Pump);
                        break;

                    case FanHeaderFunctionTypes.System_Optional_C:
                        fanExtraFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;

                    case FanHeaderFunctionTypes.System1:
                    default:
                        fanExtraFanPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                } // switch

                RetrieveBiosFanControlConfigs(fanExtraFanPlacement.ChipModel, fanExtraFanPlacement.Index, out currentMode, out bCurrentStopEnable);

                fanExtraFanPlacement.Mode = currentMode;
                pFanControlPlacements.Add(fanExtraFanPlacement);
            } // if
            #endregion
        }

        /// <summary>
        /// Adds three fixed headers on the second chip: System 5 pump, System 6 pump and System 4,
        /// Index 0 to 2. The flag decides whether the list is cleared first. Get passes false so
        /// that these entries follow the main chip's entries.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            FanControlPlacement fanSystem5PumpPlacement = null;
            FanControlPlacement fanSystem6PumpPlacement = null;
            FanControlPlacement fanSystem4Placement = null;
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            // Every entry here is tagged IT8695. That tag, not this method's name, is what the
            // BIOS lookup uses to find the physical index.
            ChipModels targetChipModel = ChipModels.IT8695;

            if (pFanControlPlacements == null) { return; }
            // Clearing is optional, so this helper can start a list or append to one.
            if (bClearOutputList)
            {
                if (pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }
            } // if

            #region System5 Pump
            // Pump titles come from IntelFanNameGenerator, unlike the main chip's CPU header,
            // which uses a literal title.
            fanSystem5PumpPlacement = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanSystem5PumpPlacement.ChipModel, fanSystem5PumpPlacement.Index, out currentMode, out bCurrentStopEnable);

            fanSystem5PumpPlacement.Mode = currentMode;
            pFanControlPlacements.Add(fanSystem5PumpPlacement);
            #endregion

            #region System6 Pump
            fanSystem6PumpPlacement = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanSystem6PumpPlacement.ChipModel, fanSystem6PumpPlacement.Index, out currentMode, out bCurrentStopEnable);

            fanSystem6PumpPlacement.Mode = currentMode;
            pFanControlPlacements.Add(fanSystem6PumpPlacement);
            #endregion

            #region System4
            // This header reads temperature input 8, while the two pump headers before it read
            // input 2.
            fanSystem4Placement = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 8
            };

            RetrieveBiosFanControlConfigs(fanSystem4Placement.ChipModel, fanSystem4Placement.Index, out currentMode, out bCurrentStopEnable);

            fanSystem4Placement.Mode = currentMode;
            pFanControlPlacements.Add(fanSystem4Placement);
            #endregion
        }

        /// <summary>
        /// Adds only the System 4 header of the second chip. It keeps Index 2 and temperature input
        /// 8, so its identity matches the entry the three-header helper creates.
        /// </summary>
        protected void Init1FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            FanControlPlacement fanSystem4Placement = null;
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            ChipModels targetChipModel = ChipModels.IT8695;

            if (pFanControlPlacements == null) { return; }
            if (bClearOutputList)
            {
                if (pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }
            } // if

            #region System4
            // Index stays 2 rather than 0, so the BIOS lookup resolves to the same physical
            // control as in the three-header layout.
            fanSystem4Placement = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 8
            };

            RetrieveBiosFanControlConfigs(fanSystem4Placement.ChipModel, fanSystem4Placement.Index, out currentMode, out bCurrentStopEnable);

            fanSystem4Placement.Mode = currentMode;
            pFanControlPlacements.Add(fanSystem4Placement);
            #endregion
        }

        /// <summary>
        /// Adds up to three IT5701 entries, each skipped when its role is None. Channels 0 and 1
        /// are titled as VRM or pump headers, and channel 2 is the DDR header. Get passes false for
        /// the flag, so these append after the other chips' entries.
        /// </summary>
        protected void Init3FanControl4IT57xx(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList, 
                                              FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType)
        {
            FanControlPlacement f1 = null;
            FanControlPlacement f2 = null;
            FanControlPlacement f6 = null;
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            ChipModels targetChipModel = ChipModels.IT5701;

            if (pFanControlPlacements == null) { return; }
            // Clears only when asked and when there is something to remove; a null list returns
            // before this.
            if (bClearOutputList && pFanControlPlacements.Count > 0) { pFanControlPlacements.Clear(); }

            #region VRM1/System7
            // Each channel keeps its fixed Index even when an earlier channel is skipped. With
            // LowCost roles, only Index 0 is emitted.
            if (pwm1FunctionType != FanHeaderFunctionTypes.None)
            {
                f1 = new FanControlPlacement()
                {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                // Only System_Optional_A selects the VRM title; System1 and every other non-None
                // role select the System 7 pump title.
                if (pwm1FunctionType == FanHeaderFunctionTypes.System_Optional_A)
                {
                    f1.Title = IntelFanNameGenerator.ToTitle(FanPositions.VRM1);
                }
                else
                {
                    f1.Title = IntelFanNameGenerator.ToTitle(FanPositions.System7Pump);
                } // if

                RetrieveBiosFanControlConfigs(f1.ChipModel, f1.Index, out currentMode, out bCurrentStopEnable);

                f1.Mode = currentMode;
                pFanControlPlacements.Add(f1);
            } // if
            #endregion

            #region VRM2/System8
            if (pwm2FunctionType != FanHeaderFunctionTypes.None)
            {
                f2 = new FanControlPlacement()
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                // The title of channel 1 depends on the PWM1 role, so channels 0 and 1 are both
                // VRM-titled or both pump-titled. For Asus both roles are System_Optional_A,
                // giving VRM1 and VRM2.
                if (pwm1FunctionType == FanHeaderFunctionTypes.System_Optional_A)
                {
                    f2.Title = IntelFanNameGenerator.ToTitle(FanPositions.VRM2);
                }
                else
                {
                    f2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System8Pump);
                } // if

                RetrieveBiosFanControlConfigs(f2.ChipModel, f2.Index, out currentMode, out bCurrentStopEnable);

                f2.Mode = currentMode;
                pFanControlPlacements.Add(f2);
            } // if
            #endregion

            #region DDR
            // The DDR title is fixed, so the PWM3 role only decides whether this channel exists at
            // all.
            if (pwm3FunctionType != FanHeaderFunctionTypes.None)
            {
                f6 = new FanControlPlacement()
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    Title = IntelFanNameGenerator.ToTitle(FanPositions.DDR),
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                RetrieveBiosFanControlConfigs(f6.ChipModel, f6.Index, out currentMode, out bCurrentStopEnable);

                f6.Mode = currentMode;
                pFanControlPlacements.Add(f6);
            } // if
            #endregion
        }
        #endregion

        /// <summary>
        /// Mainboard是否有Initialize Super IO、IT85XX與IT57XX。
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">輸出IT86XX是否需要Initialize。回傳true表示需要，回傳false表示非需要。</param>
        /// <param name="pbInitH2RamFlag">輸出IT85XX是否需要Initialize。回傳true表示需要，回傳false表示非需要。</param>
        /// <param name="pbInitSecondSuperIOFlag">輸出IT57XX是否需要Initialize。回傳true表示需要，回傳false表示非需要。</param>
        /// <param name="pbInitH2RamIT57xxFlag">輸出H2RAM IT57XX是否需要Initialize。回傳true表示需要，回傳false表示非需要。</param>
        private void RetrieveInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag, out bool pbInitH2RamIT57xxFlag)
        {
            // Every group in the table needs the first Super IO, and none sets the second. The
            // first case group also needs the IT87xx H2RAM and IT57xx H2RAM, the second group
            // needs only the IT87xx H2RAM, and the rest need the Super IO alone.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            pbInitH2RamIT57xxFlag = false;

            // The default branch gives the same result as the last explicit group. An unsupported
            // value therefore still reports that the first Super IO needs initializing.
            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.B75M_D3H:
                case MotherboardGroupIdentification.B75M_D3H_Rev10:
                case MotherboardGroupIdentification.GA_WCD_AMD_Asus:
                case MotherboardGroupIdentification.GA_WCD_AMD_LowCost:
                case MotherboardGroupIdentification.GA_WCD_AMD_Comparable:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    pbInitH2RamIT57xxFlag = true;
                    break;

                case MotherboardGroupIdentification.GA_990FXA_D2:
                case MotherboardGroupIdentification.GA_970A_D3P:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;

                case MotherboardGroupIdentification.H77M_D3H:
                case MotherboardGroupIdentification.GA_990XA_D2:
                case MotherboardGroupIdentification.GA_990XA_D3:
                case MotherboardGroupIdentification.GA_990XA_D3_Rev10:
                case MotherboardGroupIdentification.GA_990FXA_D3H:
                case MotherboardGroupIdentification.GA_E7600M_D3H:
                case MotherboardGroupIdentification.H81M_D3H:
                case MotherboardGroupIdentification.GA_970A_D3:
                case MotherboardGroupIdentification.GA_990FXA_D2P:
                case MotherboardGroupIdentification.GA_E7600M_D3HP:
                case MotherboardGroupIdentification.GA_990FXA_D3P:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    break;

                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            } // switch
        }

        /// <summary>
        /// Returns true only for the eighteen groups listed. That list matches the groups Get and
        /// RetrieveInitializeFlag handle explicitly, so a new board must be added to all three
        /// switches.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bResult = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.H77M_D3H:
                case MotherboardGroupIdentification.GA_990XA_D2:
                case MotherboardGroupIdentification.GA_990XA_D3:
                case MotherboardGroupIdentification.GA_990XA_D3_Rev10:
                case MotherboardGroupIdentification.GA_990FXA_D3H:
                case MotherboardGroupIdentification.GA_E7600M_D3H:
                case MotherboardGroupIdentification.GA_990FXA_D2:
                case MotherboardGroupIdentification.GA_WCD_AMD_LowCost:
                case MotherboardGroupIdentification.GA_WCD_AMD_Asus:
                case MotherboardGroupIdentification.GA_WCD_AMD_Comparable:
                case MotherboardGroupIdentification.B75M_D3H:
                case MotherboardGroupIdentification.H81M_D3H:
                case MotherboardGroupIdentification.GA_970A_D3:
                case MotherboardGroupIdentification.GA_990FXA_D2P:
                case MotherboardGroupIdentification.GA_E7600M_D3HP:
                case MotherboardGroupIdentification.GA_970A_D3P:
                case MotherboardGroupIdentification.B75M_D3H_Rev10:
                case MotherboardGroupIdentification.GA_990FXA_D3P:
                    bResult = true;
                    break;

                default:
                    bResult = false;
                    break;
            } // switch

            return bResult;
        }

        /// <summary>
        /// Its result gates the BIOS lookup. A false result makes RetrieveBiosFanControlConfigs
        /// stop before touching the caches.
        /// </summary>
        private bool InitITH2RamSmartFanLowTemperatureTriggerObject()
        {
            return false;
        }

        /// <summary>
        /// Resolves one header's BIOS mode and stop-enable flag. It fills the shared caches once,
        /// maps chip model plus logical Index to a physical index, and reads both lists at that
        /// position. It returns false, leaving Manual and false in the outs, when the trigger check
        /// fails, a cache stays empty, or no mapping exists.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool bResult = false;
            int iTargetFanControlPhysicalIndex = 0;

            // Defaults are set first so that every early return leaves the caller with Manual and
            // stop disabled.
            pCurrentMode = FanSpeedControlModes.Manual;
            pCurrentStopEnable = false;

            bResult = InitITH2RamSmartFanLowTemperatureTriggerObject();
            if (!bResult) { return bResult; } // if

            // Lists are created lazily and live in fields, so all placements built by one Get call
            // share the same BIOS data.
            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<int>();
            } // if

            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<bool>();
            } // if

            // The load runs only while the mode list is empty. A load that returns nothing is
            // retried on the next header, while a successful one is reused.
            if (m_biosFanControlModeList.Count == 0)
            {
                // The overload's return value is ignored; success is judged by the list counts
                // that follow.
                RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList);
            } // if

            if (m_biosFanControlModeList.Count == 0) { return bResult; }
            // Both lists must hold data. A mode list without stop flags is treated the same as no
            // BIOS data.
            if (m_biosFanControlStopEnableList.Count == 0) { return bResult; }

            // Converts the per-chip Index into a position in the BIOS lists; -1 means this chip
            // and channel pair has no mapping.
            iTargetFanControlPhysicalIndex = LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (iTargetFanControlPhysicalIndex == -1) { return bResult; }

            // Each list is bounds-checked on its own. A mode can be read while the stop flag keeps
            // its false default, and the reverse can also happen.
            if (iTargetFanControlPhysicalIndex < m_biosFanControlModeList.Count)
            {
                // The stored integer is turned into a FanSpeedControlModes value by the BIOS
                // convertor before it reaches the placement.
                pCurrentMode = Common.CoolingDevice.Fan.BIOS.FanControlModeConvertor.To(m_biosFanControlModeList[iTargetFanControlPhysicalIndex]);
            } // if

            if (iTargetFanControlPhysicalIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[iTargetFanControlPhysicalIndex];
            } // if

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Loads the raw BIOS lists through its ref parameters. As shown it returns false and
        /// leaves both lists unchanged, so the caller's count checks then end the lookup with
        /// default values.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            bool bResult = false;

            return bResult;
        }
    }
}
