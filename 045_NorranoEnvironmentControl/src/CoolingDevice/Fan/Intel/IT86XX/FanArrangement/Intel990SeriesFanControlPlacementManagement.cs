#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
#endregion

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// This class builds the fan-header list for the 990 board groups. It can combine headers from
    /// up to three monitoring chips and reports which chips must be initialized for the detected
    /// group.
    /// </summary>
    internal class Intel990SeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        #region Constants

        /// <summary>
        /// These are the group identification values this layout knows about. Each one selects a
        /// fan-header arrangement in Get and a set of initialization flags.
        /// </summary>
        private const ulong Motherboard990Group_B0030607 = 0xB0030607;
        private const ulong Motherboard990Group_B0040607 = 0xB0040607;
        private const ulong Motherboard990Group_B0060607 = 0xB0060607;
        private const ulong Motherboard990Group_B008090B = 0xB008090B;
        private const ulong Motherboard990Group_B00A090B = 0xB00A090B;
        private const ulong Motherboard990Group_B00B090B = 0xB00B090B;
        private const ulong Motherboard990Group_B1040607 = 0xB1040607;
        private const ulong Motherboard990Group_B108090B = 0xB108090B;
        #endregion

        #region Fields

        /// <summary>
        /// This caches the BIOS fan-mode values by physical channel index. It is filled on first
        /// use and then reused.
        /// </summary>
        private List<int> m_biosFanControlModeList;
        /// <summary>
        /// This caches the BIOS stop-at-low-temperature option by physical channel index, in
        /// parallel with the mode cache.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;
        #endregion

        #region Constructors

        /// <summary>
        /// A constructor.
        /// </summary>
        public Intel990SeriesFanControlPlacementManagement() : this(0)
        {
        }

        /// <summary>
        /// A constructor.
        /// </summary>
        public Intel990SeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // Support has to be decided first. On an unsupported group the constructor returns
            // early, leaving GroupNumber, HealthNumber and the counts at their defaults.
            IsSupported = this.CheckSupport(healthNumber);

            if (!this.IsSupported)
            {
                return;
            }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
            // The fan and temperature counts come from the group's basic description, so they
            // depend on GroupNumber being set on the line before.
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out MotherboardGroupIdentificationBasicDescription groupDescription);
            FanControlCount = groupDescription.FanControlCount;
            FanTachometerInputCount = groupDescription.FanControlCount;
            TemperatureInputCount = groupDescription.TemperatureInputCount;
        }
        #endregion

        #region Extern functions

        /// <summary>
        /// Get the initialization flag by whether to set the hardware controler in control of the fan speed or to initialize the hardware controler.
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">A pointer refers to the flag value of whether the system board first SuperIO needing to be initialized. True is need to; otherwise, false.</param>
        /// <param name="pbInitH2RamFlag">A pointer refers to the flag value of whether the SuperIO H2RAM needing to be initialized. True is need to; otherwise, false.</param>
        /// <param name="pbInitSecondSuperIOFlag">A pointer refers to the flag value of whether the system board second SuperIO needing to be initialized. True is need to; otherwise, false.</param>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            bool bInitH2Ram57xx = false;
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            // An unsupported board reports that nothing needs to be initialized. The IT57xx H2RAM
            // flag is read but cannot be returned through this overload.
            if (IsSupported == false)
            {
                return;
            }

            RetrieveInitializeFlag(
                out pbInitFirstSuperIOFlag,
                out pbInitH2RamFlag,
                out pbInitSecondSuperIOFlag,
                out bInitH2Ram57xx);
        }

        /// <summary>
        /// Get the initialization flag by whether to set the hardware controler in control of the fan speed or to initialize the hardware controler.
        /// </summary>
        /// <param name="pInitializeFlags">A pointer refers to the flags value used to initialize the Hardware Device Unit by its controler.</param>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            // This overload has no IsSupported check, so an unsupported board still gets the
            // first-SuperIO flag from the default branch of RetrieveInitializeFlag.
            bool bInitFirstSuperIOFlag = false;
            bool bInitH2RamFlag = false;
            bool bInitSecondSuperIOFlag = false;
            bool bInitH2Ram57xxFlag = false;
            pInitializeFlags = EnvironmentControlInitializeFlags.None;

            RetrieveInitializeFlag(
            out bInitFirstSuperIOFlag,
            out bInitH2RamFlag,
            out bInitSecondSuperIOFlag,
            out bInitH2Ram57xxFlag);

            // This is a plain assignment, not an OR, and it works only because this check runs
            // first, while the value is still None. Any flag set before it would be overwritten.
            if (bInitFirstSuperIOFlag == true)
            {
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

            // This is the only overload that passes the IT57xx H2RAM requirement on to the caller.
            if (bInitH2Ram57xxFlag == true)
            {
                pInitializeFlags = pInitializeFlags | EnvironmentControlInitializeFlags.H2RamIT57xx;
            }
        }

        /// <summary>
        /// Get the fan control hardware configs.
        /// </summary>
        /// <param name="pTargetFanControlPlacements">A pointer to the fan control hardware configs retrieving back.</param>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwmFan5FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwmFan6FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwmFan7FunctionType = FanHeaderFunctionTypes.System;
            // This override is decided before the null and support checks. It only takes effect on
            // the B00A090B path, where it removes the third IT57xx header.
            if (((ulong)HealthNumber) == Motherboard990Group_B00A090B)
            {
                pwmFan7FunctionType = FanHeaderFunctionTypes.Disabled;
            }

            // With a null list nothing is built and nothing is cleared; the caller gets null back
            // through the ref.
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            // The list is cleared before the support check, so a caller on an unsupported board
            // gets an empty list back, not its old contents.
            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            // When IsSupported is false, GroupNumber, HealthNumber and the counts were never set
            // by the constructor, so no layout is produced.
            if (IsSupported == false)
            {
                return;
            }

            // Each group value picks a fixed header layout. The pwm variables set at the top of
            // the method are the defaults that a case can change before it passes them on. A group
            // that matches no case leaves the list empty.
            switch ((ulong)HealthNumber)
            {
                case Motherboard990Group_B0030607:
                    // Two Init3FanControl4IT8696 overloads accept this call. C# prefers the one
                    // that needs no default argument filled in, so the two-parameter overload
                    // runs: PWM2 becomes the pump header, PWM5 stays a system header, and PWM3,
                    // PWM4 and PWM6 are dropped.
                    this.Init3FanControl4IT8696(ref pTargetFanControlPlacements, true);
                    break;
                case Motherboard990Group_B0040607:
                    // On this group PWM3 is shown as a pump header, and PWM4 and PWM6 are hidden.
                    // PWM2 and PWM5 keep their defaults of System and CPUOPT.
                    pwm3FunctionType = FanHeaderFunctionTypes.Pump;
                    pwm4FunctionType = FanHeaderFunctionTypes.Disabled;
                    pwm6FunctionType = FanHeaderFunctionTypes.Disabled;
                    Init6FanControl4IT8696(
                        ref pTargetFanControlPlacements,
                        pwm2FunctionType,
                        pwm3FunctionType,
                        pwm4FunctionType,
                        pwm5FunctionType,
                        pwm6FunctionType);
                    break;
                case Motherboard990Group_B0060607:
                    // Only PWM6 changes here: it becomes the "System 4 Pump" header on temperature
                    // input 8, and the other channels keep the defaults from the top of the
                    // method.
                    pwm6FunctionType = FanHeaderFunctionTypes.Pump;
                    Init6FanControl4IT8696(
                        ref pTargetFanControlPlacements,
                        pwm2FunctionType,
                        pwm3FunctionType,
                        pwm4FunctionType,
                        pwm5FunctionType,
                        pwm6FunctionType);
                    break;
                case Motherboard990Group_B008090B:
                case Motherboard990Group_B108090B:
                    this.Init5FanControl4IT8696(
                        ref pTargetFanControlPlacements,
                        pwm2FunctionType,
                        pwm3FunctionType,
                        pwm4FunctionType,
                        pwm5FunctionType);
                    // Passing false appends the three IT8792 headers after the IT8696 entries.
                    // Their Index values restart at 0, so only ChipModel tells them apart from the
                    // first chip's headers with the same index.
                    this.Init3FanControl4IT8792(
                        ref pTargetFanControlPlacements,
                        false);
                    break;
                case Motherboard990Group_B00A090B:
                case Motherboard990Group_B00B090B:
                    // The IT8696 layout must come first because it always clears the list. The
                    // IT8792 and IT57xx calls after it pass false, so they append behind it.
                    // Putting either of them first would lose their entries.
                    this.Init5FanControl4IT8696(
                        ref pTargetFanControlPlacements,
                        pwm2FunctionType,
                        pwm3FunctionType,
                        pwm4FunctionType,
                        pwm5FunctionType);
                    this.Init3FanControl4IT8792(
                        ref pTargetFanControlPlacements,
                        false);
                    // Passing false appends behind the IT8696 and IT8792 entries. For B00A090B,
                    // pwmFan7FunctionType was set to Disabled above, so only two IT57xx headers
                    // are added and the DDR header is left out.
                    this.Init3FanControl4IT57xx(
                        ref pTargetFanControlPlacements,
                        false,
                        pwmFan5FunctionType,
                        pwmFan6FunctionType,
                        pwmFan7FunctionType);
                    break;
                case Motherboard990Group_B1040607:
                    // PWM3 is set to System again here, the same value as its default. It is
                    // written out so this case reads next to the B0040607 case, which differs only
                    // in PWM3 being a pump.
                    pwm3FunctionType = FanHeaderFunctionTypes.System;
                    pwm4FunctionType = FanHeaderFunctionTypes.Disabled;
                    pwm6FunctionType = FanHeaderFunctionTypes.Disabled;
                    Init6FanControl4IT8696(
                        ref pTargetFanControlPlacements,
                        pwm2FunctionType,
                        pwm3FunctionType,
                        pwm4FunctionType,
                        pwm5FunctionType,
                        pwm6FunctionType);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Initialize the fan control placing layout by five items of IT8696 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="pwm2FunctionType">The value of FAN2OUT_SEL(F2h.B0h.D0[6:4]) register combined with FAN2PUMP_SIDE(F2h.FCh.D0[6]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm3FunctionType">The value of FAN3OUT_SEL(F2h.B0h.D0[7]) register combined with FAN3PUMP_SIDE(F2h.FCh.D0[7]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm4FunctionType">The value of FAN4OUT_SEL(F2h.B0h.D1[0]) register combined with FAN4PUMP_SIDE(F2h.FDh.D0[0]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm5FunctionType">The value of FAN5OUT_SEL(F2h.B0h.D1[1]) register combined with FAN5PUMP_SIDE(F2h.FDh.D0[1]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        protected void Init5FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType)
        {
            // The five-channel layout is the six-channel one with PWM6 forced to Disabled. It
            // therefore clears the list too, and it yields at most five entries: CPU plus PWM2 to
            // PWM5.
            Init6FanControl4IT8696(
                ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                FanHeaderFunctionTypes.Disabled);
        }

        /// <summary>
        /// Initialize the fan control placing layout by four items of IT8696 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="bFAN1PUMP">If is true, PWM3 is for a pump; otherwise, it is for system fan</param>
        protected void Init4FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, bool bFAN1PUMP = false)
        {
            // The four-channel variant keeps PWM2 and PWM3 and shows PWM5 as CPU OPT. bFAN1PUMP
            // changes only the PWM3 title, to the pump variant.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Disabled;

            if (bFAN1PUMP == true)
            {
                pwm3FunctionType = FanHeaderFunctionTypes.Pump;
            }

            Init6FanControl4IT8696(
                ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Initialize the fan control placing layout by three items of IT8696 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="bFAN1PUMP">If is true, PWM2 is for CPU1 pump; otherwise, it is for system fan</param>
        protected void Init3FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, bool bFAN1PUMP = false)
        {
            // Unlike the overload below, PWM5 here is a system header, titled System4, and not CPU
            // OPT.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Disabled;

            if (bFAN1PUMP == true)
            {
                pwm2FunctionType = FanHeaderFunctionTypes.Pump;
            }

            Init6FanControl4IT8696(
                ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Initialize the fan control placing layout by three items of IT8696 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="bFAN1PUMP">If is true, PWM2 is for CPU1 pump; otherwise, it is for system fan</param>
        protected void Init3FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, bool bFAN1PUMP = false, bool bFAN1_SYSTEM = false)
        {
            // If both flags are true, bFAN1_SYSTEM wins because it is checked last, and PWM2 takes
            // the CPUOPT function, which gives it the plain "System" title.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Disabled;

            if (bFAN1PUMP == true)
            {
                pwm2FunctionType = FanHeaderFunctionTypes.Pump;
            }

            if (bFAN1_SYSTEM == true)
            {
                pwm2FunctionType = FanHeaderFunctionTypes.CPUOPT;
            }

            Init6FanControl4IT8696(
                ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Initialize the fan control placing layout by two items of IT8696 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="bFAN1PUMP">If is true, PWM2 is for CPU1 pump; otherwise, it is for system fan</param>
        protected void Init2FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, bool bFAN1PUMP = false)
        {
            // The two-channel layout is CPU plus PWM2. PWM2 defaults to CPUOPT, which gives it the
            // plain "System" title, and becomes the System1 pump header when bFAN1PUMP is true.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.CPUOPT;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Disabled;

            if (bFAN1PUMP == true)
            {
                pwm2FunctionType = FanHeaderFunctionTypes.Pump;
            }

            Init6FanControl4IT8696(
                ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Initialize the fan control placing layout by one item of IT8696 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        protected void Init1FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements)
        {
            // Every optional channel is Disabled, so the result holds only the CPU header.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Disabled;

            Init6FanControl4IT8696(
                ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Initialize the fan control placing layout by six items of IT8696 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="pwm2FunctionType">The value of FAN2OUT_SEL(F2h.B0h.D0[6:4]) register combined with FAN2PUMP_SIDE(F2h.FCh.D0[6]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm3FunctionType">The value of FAN3OUT_SEL(F2h.B0h.D0[7]) register combined with FAN3PUMP_SIDE(F2h.FCh.D0[7]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm4FunctionType">The value of FAN4OUT_SEL(F2h.B0h.D1[0]) register combined with FAN4PUMP_SIDE(F2h.FDh.D0[0]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm5FunctionType">The value of FAN5OUT_SEL(F2h.B0h.D1[1]) register combined with FAN5PUMP_SIDE(F2h.FDh.D0[1]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm6FunctionType">The value of FAN6OUT_SEL(F2h.B0h.D1[2]) register combined with FAN6PUMP_SIDE(F2h.FDh.D0[2]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        protected void Init6FanControl4IT8696(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType, FanHeaderFunctionTypes pwm6FunctionType)
        {
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.PWM;
            bool pCurrentStopEnable = false;
            FanControlPlacement fanControlPlacement = null;
            FanControlPlacement fanControlPlacement2 = null;
            FanControlPlacement fanControlPlacement3 = null;
            FanControlPlacement fanControlPlacement4 = null;
            FanControlPlacement fanControlPlacement5 = null;
            FanControlPlacement fanControlPlacement6 = null;
            ChipModels targetChipModel = ChipModels.IT8698E;
            // A null list is left untouched and no entries are built.
            if (pFanControlPlacements == null)
            {
                return;
            }

            // This method always replaces the list, so it must run before any method that appends
            // to the list.
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // The CPU header is always present, whatever the other channels are set to. Its DC
            // mode here is only a starting value: line 442 replaces it with the retrieved mode,
            // which stays PWM when retrieval fails.
            fanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Voltage,
                TemperatureInputIndex = 2
            };
            // The pCurrentStopEnable value read here is never stored in the placement. Only the
            // mode is copied back.
            RetrieveBiosFanControlConfigs(
        fanControlPlacement.ChipModel,
        fanControlPlacement.Index,
        out pCurrentMode,
        out pCurrentStopEnable);
            fanControlPlacement.Mode = pCurrentMode;
            pFanControlPlacements.Add(fanControlPlacement);

            // Every optional channel follows the same pattern. Disabled leaves it out of the list,
            // and any other value picks a title from FanPositions. Because of this, list positions
            // do not match Index when an earlier channel is disabled. For example, with PWM3 and
            // PWM4 disabled, PWM5 (Index 4) sits at position 2.
            if (pwm2FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement2 = new FanControlPlacement
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 0
                };

                // CPUOPT on this channel maps to the plain System title, not the CPU OPT title.
                // Any value that is not listed falls back to System1.
                switch (pwm2FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump:
                        fanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1Pump);
                        break;
                    case FanHeaderFunctionTypes.CPUOPT:
                        fanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement2.ChipModel,
                    fanControlPlacement2.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement2.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement2);
            }

            if (pwm3FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement3 = new FanControlPlacement
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 0
                };

                // CustomAndGPU1 gives the split "2A/2B" title. CPUOPT has no case of its own, so
                // it falls into the System2 default.
                switch (pwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.CustomAndGPU1:
                        fanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2A2B);
                        break;
                    case FanHeaderFunctionTypes.Pump:
                        fanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2Pump);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement3.ChipModel,
                    fanControlPlacement3.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement3.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement3);
            }

            if (pwm4FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                // The literal "System 3 Pump" is only an initial value; the switch below always
                // overwrites Title.
                fanControlPlacement4 = new FanControlPlacement
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 0
                };

                switch (pwm4FunctionType)
                {
                    case FanHeaderFunctionTypes.CustomAndGPU1:
                        fanControlPlacement4.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3A3B);
                        break;
                    case FanHeaderFunctionTypes.Pump:
                        fanControlPlacement4.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3Pump);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement4.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement4.ChipModel,
                    fanControlPlacement4.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement4.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement4);
            }

            if (pwm5FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                // The literal "CPU OPT" is always replaced by the switch below. Passing System
                // renames this channel to System4, while any other value that is not Disabled
                // keeps the CPU OPT title.
                fanControlPlacement5 = new FanControlPlacement
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 2
                };

                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.System:
                        fanControlPlacement5.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                    case FanHeaderFunctionTypes.CPUOPT:
                    default:
                        fanControlPlacement5.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement5.ChipModel,
                    fanControlPlacement5.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement5.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement5);
            }

            if (pwm6FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                // This channel reads temperature input 8, while the IT8698 variant reads input 2.
                // The literal title is always replaced by the switch.
                fanControlPlacement6 = new FanControlPlacement
                {
                    Index = 5,
                    FanTachometerInputIndex = 5,
                    Title = "System 4",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 8
                };

                // There is no explicit System case here. System and every other value that is not
                // Disabled, Pump or CPUOPT give the System4 title.
                switch (pwm6FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump:
                        fanControlPlacement6.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4Pump);
                        break;
                    case FanHeaderFunctionTypes.CPUOPT:
                        fanControlPlacement6.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                    default:
                        fanControlPlacement6.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement6.ChipModel,
                    fanControlPlacement6.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement6.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement6);
            }
        }

        /// <summary>
        /// Initialize the fan control placing layout by four items of IT8698 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        protected void Init4FanControl4IT8698(ref List<FanControlPlacement> pFanControlPlacements)
        {
            // PWM3 is shown as a pump, PWM4 and PWM5 are hidden, and PWM6 is shown with the CPU
            // OPT title.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Pump;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Disabled;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.CPUOPT;

            Init6FanControl4IT8698(
                ref pFanControlPlacements,
                pwm2FunctionType,
                pwm3FunctionType,
                pwm4FunctionType,
                pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Initialize the fan control placing layout by six items of IT8698 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="pwm2FunctionType">The value of FAN2OUT_SEL(F2h.B0h.D0[6:4]) register combined with FAN2PUMP_SIDE(F2h.FCh.D0[6]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm3FunctionType">The value of FAN3OUT_SEL(F2h.B0h.D0[7]) register combined with FAN3PUMP_SIDE(F2h.FCh.D0[7]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm4FunctionType">The value of FAN4OUT_SEL(F2h.B0h.D1[0]) register combined with FAN4PUMP_SIDE(F2h.FDh.D0[0]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm5FunctionType">The value of FAN5OUT_SEL(F2h.B0h.D1[1]) register combined with FAN5PUMP_SIDE(F2h.FDh.D0[1]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        /// <param name="pwm6FunctionType">The value of FAN6OUT_SEL(F2h.B0h.D1[2]) register combined with FAN6PUMP_SIDE(F2h.FDh.D0[2]) register in Super I/O's Logical Device 02h (ITE test mode).</param>
        protected void Init6FanControl4IT8698(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType, FanHeaderFunctionTypes pwm6FunctionType)
        {
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.PWM;
            bool pCurrentStopEnable = false;
            FanControlPlacement fanControlPlacement = null;
            FanControlPlacement fanControlPlacement2 = null;
            FanControlPlacement fanControlPlacement3 = null;
            FanControlPlacement fanControlPlacement4 = null;
            FanControlPlacement fanControlPlacement5 = null;
            FanControlPlacement fanControlPlacement6 = null;
            ChipModels targetChipModel = ChipModels.IT8698E;
            if (pFanControlPlacements == null)
            {
                return;
            }

            // Like the IT8696 six-channel method, this always replaces the list contents, so it
            // has to run before any method that appends to it.
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // The CPU header is always added. Its DC mode is replaced by the retrieved mode, which
            // falls back to PWM.
            fanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Voltage,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(
        fanControlPlacement.ChipModel,
        fanControlPlacement.Index,
        out pCurrentMode,
        out pCurrentStopEnable);
            fanControlPlacement.Mode = pCurrentMode;
            pFanControlPlacements.Add(fanControlPlacement);

            if (pwm2FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement2 = new FanControlPlacement
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 0
                };

                switch (pwm2FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump:
                        fanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1Pump);
                        break;
                    case FanHeaderFunctionTypes.CPUOPT:
                        fanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement2.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement2.ChipModel,
                    fanControlPlacement2.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement2.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement2);
            }

            if (pwm3FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement3 = new FanControlPlacement
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 0
                };

                switch (pwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.CustomAndGPU1:
                        fanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2A2B);
                        break;
                    case FanHeaderFunctionTypes.Pump:
                        fanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2Pump);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement3.ChipModel,
                    fanControlPlacement3.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement3.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement3);
            }

            if (pwm4FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement4 = new FanControlPlacement
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 0
                };

                switch (pwm4FunctionType)
                {
                    case FanHeaderFunctionTypes.CustomAndGPU1:
                        fanControlPlacement4.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3A3B);
                        break;
                    case FanHeaderFunctionTypes.Pump:
                        fanControlPlacement4.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3Pump);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement4.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement4.ChipModel,
                    fanControlPlacement4.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement4.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement4);
            }

            if (pwm5FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement5 = new FanControlPlacement
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 2
                };

                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.System:
                        fanControlPlacement5.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                    case FanHeaderFunctionTypes.CPUOPT:
                    default:
                        fanControlPlacement5.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement5.ChipModel,
                    fanControlPlacement5.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement5.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement5);
            }

            if (pwm6FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                // This matches the IT8696 layout except that this header reads temperature input
                // 2.
                fanControlPlacement6 = new FanControlPlacement
                {
                    Index = 5,
                    FanTachometerInputIndex = 5,
                    Title = "System 4",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 2
                };

                switch (pwm6FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump:
                        fanControlPlacement6.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4Pump);
                        break;
                    case FanHeaderFunctionTypes.CPUOPT:
                        fanControlPlacement6.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement6.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement6.ChipModel,
                    fanControlPlacement6.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement6.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement6);
            }
        }

        /// <summary>
        /// Initialize the fan control placing layout by three items of IT8792 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="bClearOutputList">If is true, the output list will be clear; otherwise, the new items will be appended to it.</param>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            FanControlPlacement fanControlPlacement = null, fanControlPlacement2 = null, fanControlPlacement3 = null;
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.PWM;
            bool pCurrentStopEnable = false;
            ChipModels targetChipModel = ChipModels.IT8695;
            if (pFanControlPlacements == null)
            {
                return;
            }

            // The list is cleared only when the caller asks for it. With false, the three headers
            // are appended, which lets this chip's headers follow another chip's layout.
            if ((bClearOutputList == true)
                && (pFanControlPlacements.Count > 0))
            {
                pFanControlPlacements.Clear();
            }

            // All three headers are always added, titled System5 Pump, System6 Pump and System 4.
            // Index 0 to 2 is used both as the control channel and as the tachometer input.
            fanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.PWM,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(
                fanControlPlacement.ChipModel,
                fanControlPlacement.Index,
                out pCurrentMode,
                out pCurrentStopEnable);
            fanControlPlacement.Mode = pCurrentMode;
            pFanControlPlacements.Add(fanControlPlacement);

            fanControlPlacement2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.PWM,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(
                fanControlPlacement2.ChipModel,
                fanControlPlacement2.Index,
                out pCurrentMode,
                out pCurrentStopEnable);
            fanControlPlacement2.Mode = pCurrentMode;
            pFanControlPlacements.Add(fanControlPlacement2);

            fanControlPlacement3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.PWM,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(
                fanControlPlacement3.ChipModel,
                fanControlPlacement3.Index,
                out pCurrentMode,
                out pCurrentStopEnable);
            fanControlPlacement3.Mode = pCurrentMode;
            pFanControlPlacements.Add(fanControlPlacement3);
        }

        /// <summary>
        /// Initialize the fan control placing layout by one item of IT8792 fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="bClearOutputList">If is true, the output list will be clear; otherwise, the new items will be appended to it.</param>
        protected void Init1FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            FanControlPlacement fanControlPlacement = null;
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.PWM;
            bool pCurrentStopEnable = false;
            ChipModels targetChipModel = ChipModels.IT8695;
            if (pFanControlPlacements == null)
            {
                return;
            }

            // Same rule as the three-header variant: the list is cleared only on request,
            // otherwise the entry is appended.
            if ((bClearOutputList == true)
                && (pFanControlPlacements.Count > 0))
            {
                pFanControlPlacements.Clear();
            }

            // The single header uses Index 2, the same channel that the three-header layout titles
            // System 4, not index 0.
            fanControlPlacement = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.PWM,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(
                fanControlPlacement.ChipModel,
                fanControlPlacement.Index,
                out pCurrentMode,
                out pCurrentStopEnable);
            fanControlPlacement.Mode = pCurrentMode;
            pFanControlPlacements.Add(fanControlPlacement);
        }

        /// <summary>
        /// Initialize the fan control placing layout by three items of IT57xx fan control device type which initializing new instances of FanControlPlacement list.
        /// </summary>
        /// <param name="pFanControlPlacements">A ponter refers to the output FanControlPlacement list.</param>
        /// <param name="bClearOutputList">If is true, the output list will be clear; otherwise, the new items will be appended to it.</param>
        protected void Init3FanControl4IT57xx(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList, FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType)
        {
            FanControlPlacement fanControlPlacement = null, fanControlPlacement3 = null, fanControlPlacement2 = null;
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.PWM;
            bool pCurrentStopEnable = false;
            ChipModels targetChipModel = ChipModels.IT57xx;
            if (pFanControlPlacements == null)
            {
                return;
            }

            // The list is cleared only on request; Get passes false so these headers follow the
            // other chips.
            if ((bClearOutputList == true)
                && (pFanControlPlacements.Count > 0))
            {
                pFanControlPlacements.Clear();
            }

            // When this value is CPUOPT the first header is titled VRM1; otherwise it is titled
            // System7 Pump.
            if (pwm1FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement = new FanControlPlacement
                {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 2
                };

                switch (pwm1FunctionType)
                {
                    case FanHeaderFunctionTypes.CPUOPT:
                        fanControlPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.VRM1);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement.Title = IntelFanNameGenerator.ToTitle(FanPositions.System7Pump);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement.ChipModel,
                    fanControlPlacement.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement);
            }

            // The title of this second header is chosen from pwm1FunctionType, so it follows the
            // first header's function. pwm2FunctionType only decides whether the header appears.
            if (pwm2FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement3 = new FanControlPlacement
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 2
                };

                switch (pwm1FunctionType)
                {
                    case FanHeaderFunctionTypes.CPUOPT:
                        fanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.VRM2);
                        break;
                    case FanHeaderFunctionTypes.System:
                    default:
                        fanControlPlacement3.Title = IntelFanNameGenerator.ToTitle(FanPositions.System8Pump);
                        break;
                }

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement3.ChipModel,
                    fanControlPlacement3.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement3.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement3);
            }

            // The third header always carries the DDR title when it is present; pwm3FunctionType
            // only decides whether it appears.
            if (pwm3FunctionType != FanHeaderFunctionTypes.Disabled)
            {
                fanControlPlacement2 = new FanControlPlacement
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    Title = IntelFanNameGenerator.ToTitle(FanPositions.DDR),
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.PWM,
                    TemperatureInputIndex = 2
                };

                RetrieveBiosFanControlConfigs(
                    fanControlPlacement2.ChipModel,
                    fanControlPlacement2.Index,
                    out pCurrentMode,
                    out pCurrentStopEnable);
                fanControlPlacement2.Mode = pCurrentMode;
                pFanControlPlacements.Add(fanControlPlacement2);
            }
        }

        /// <summary>
        /// Retrieve the initialization configs by device driver gotten from the WMI get method and BIOS's EasyAPI gotten from the EasyAPI Wrapper.
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">A pointer refers to the flag value of whether the system board first SuperIO needing to be initialized. True is need to; otherwise, false.</param>
        /// <param name="pbInitH2RamFlag">A pointer refers to the flag value of whether the SuperIO H2RAM needing to be initialized. True is need to; otherwise, false.</param>
        /// <param name="pbInitSecondSuperIOFlag">A pointer refers to the flag value of whether the system board second SuperIO needing to be initialized. True is need to; otherwise, false.</param>
        /// <param name="pbInitH2RamIT57xxFlag">A pointer refers to the flag value of whether the IT57xx H2RAM needing to be initialized. True is need to; otherwise, false.</param>
        private void RetrieveInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag, out bool pbInitH2RamIT57xxFlag)
        {
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            pbInitH2RamIT57xxFlag = false;
            // The flags are set per board group. Every group starts up the first SuperIO. Groups
            // 008090B and 108090B also need the IT87xx H2RAM, and groups 00A090B and 00B090B also
            // need the IT57xx H2RAM. No group shown here asks for the second SuperIO.
            switch ((ulong)HealthNumber)
            {
                case Motherboard990Group_B0030607:
                case Motherboard990Group_B0060607:
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = false;
                        break;
                    }
                case Motherboard990Group_B00A090B:
                case Motherboard990Group_B00B090B:
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = true;
                        pbInitSecondSuperIOFlag = false;
                        pbInitH2RamIT57xxFlag = true;
                        break;
                    }
                case Motherboard990Group_B008090B:
                case Motherboard990Group_B108090B:
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = true;
                        pbInitSecondSuperIOFlag = false;
                        break;
                    }
                // Groups without a case, including B1040607, get the minimal setup: first SuperIO
                // only.
                default:
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = false;
                        pbInitSecondSuperIOFlag = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Check the support status of the main board by inputted group number.
        /// </summary>
        /// <param name="healthNumber">The group number which indicate the products of the mainboard series.</param>
        /// <returns>If is true, it is match to the main board; otherwise, it is not match.</returns>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool isSupported = false;
            // Only these six group values give a supported instance. Get and
            // RetrieveInitializeFlag also contain cases for B0040607 and B1040607, but those cases
            // are reached only on instances this check accepted.
            switch ((ulong)healthNumber)
            {
                case Motherboard990Group_B0030607:
                case Motherboard990Group_B0060607:
                case Motherboard990Group_B008090B:
                case Motherboard990Group_B00A090B:
                case Motherboard990Group_B00B090B:
                case Motherboard990Group_B108090B:
                    {
                        isSupported = true;
                        break;
                    }
                default:
                    {
                        isSupported = false;
                        break;
                    }
            }

            return isSupported;
        }

        /// <summary>
        /// Check and initialize the H2RAM SmartFan's low-temperature trigger for fan control with some initial work.
        /// </summary>
        /// <returns>If is true, the objects initialize successful; otherwise, it fails to initial.</returns>
        private bool InitITH2RamSmartFanLowTemperatureTriggerObject()
        {
            return false;
        }

        /// <summary>
        /// Retrieve the fan control configs by working mode and running mode.
        /// </summary>
        /// <param name="targetChipModel">The System I/O chipset model identification for locating the fan header managing object inside system assciated by the WMI device driver.</param>
        /// <param name="targetFanControlIndex">The header indexing which managing by the target chip.</param>
        /// <param name="pCurrentMode">A pointer refers to the fan speed control mode, including default, PWM and DC.</param>
        /// <param name="pCurrentStopEnable">A pointer refers to the option value of whether to allow the fan to stop by low temperature.</param>
        /// <returns>If is true, it retrieves the configs successfully; otherwise, failing to resive it.</returns>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool isSucceed = false;
            int iFanControlPhysicalIndex = 0;
            pCurrentMode = FanSpeedControlModes.PWM;
            pCurrentStopEnable = false;
            // When this setup step reports failure, the method returns false with the defaults it
            // has already set: PWM mode and stop disabled.
            isSucceed = this.InitITH2RamSmartFanLowTemperatureTriggerObject();
            if (isSucceed == false)
            {
                return isSucceed;
            }

            // Both caches are created lazily and kept for the life of the instance, so every
            // header asked for in one Get call shares one read.
            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<int>();
            }

            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<bool>();
            }

            // For fan speed control mode, only one fan control mode switch for all channel.
            if (m_biosFanControlModeList.Count == 0)
            {
                this.RetrieveBiosFanControlConfigs(
                    ref m_biosFanControlModeList,
                    ref m_biosFanControlStopEnableList);
            }

            if (m_biosFanControlModeList.Count == 0)
            {
                return isSucceed;
            }

            // A mode list without matching stop-enable values counts as a failed retrieval, even
            // when the mode list is filled.
            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return isSucceed;
            }

            iFanControlPhysicalIndex = FanStopValueConverter.GetFanControlPhysicalIndex(
                targetChipModel,
                targetFanControlIndex);
            // A result of -1 means the chip and index pair has no physical channel, so the
            // defaults are kept.
            if (iFanControlPhysicalIndex == -1)
            {
                return isSucceed;
            }

            // Each list is bounds-checked separately. If the physical index is past the end of one
            // list, that output keeps its default, and the call still returns true.
            if (iFanControlPhysicalIndex < m_biosFanControlModeList.Count)
            {
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[iFanControlPhysicalIndex]);
            }

            if (iFanControlPhysicalIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[iFanControlPhysicalIndex];
            }

            isSucceed = true;
            return isSucceed;
        }

        /// <summary>
        /// Retrieve the fan control configs by working mode and running mode.
        /// </summary>
        /// <param name="pCurrentBiosFanControlModeList">A pointer refers to a list of integer values which indicate the fan control mode.</param>
        /// <param name="pCurrentBiosFanControlStopEnableList">A pointer refers to a list of boolean values which indicate the option of whether to allow the fan to stop by low temperature.</param>
        /// <returns>If is true, it retrieves the configs successfully; otherwise, failing to resive it.</returns>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            return false;
        }
        #endregion
    }
}
