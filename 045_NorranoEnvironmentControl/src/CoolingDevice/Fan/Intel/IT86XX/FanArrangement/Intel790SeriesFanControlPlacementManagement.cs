/*
 * Builds the list of fan control placements for a fixed set of Z690 mainboard identifications, and
 * reports which Super I/O and H2RAM chip paths must be initialised for that board. The constructor
 * checks the identification against the supported set and records it along with the description
 * counts. Get and both GetInitializeFlag overloads then switch on the stored HealthNumber. Get
 * fills the caller's list by first running an IT8689 builder, which clears the list, and then
 * appending IT8695E and IT5701 entries for boards that have them. Each placement's mode comes from
 * RetrieveBiosFanControlConfigs, which keeps a per-instance cache of BIOS mode and stop-enable
 * lists.
 */
using System.Collections.Generic;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// Placement table for the supported Z690 identifications. The inherited IsSupported,
    /// HealthNumber and count properties carry the state that the constructor sets and that Get and
    /// the flag methods read.
    /// </summary>
    class Intel790SeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        #region Public Function

        /// <summary>
        /// Passes zero, cast to MotherboardGroupIdentification, to the main constructor. The
        /// instance is then supported only if that value equals one of the identifications listed
        /// in CheckSupport.
        /// </summary>
        public Intel790SeriesFanControlPlacementManagement()
            : this(0)
        {
        }

        /// <summary>
        /// Sets the support state and board counts for one identification. Get and
        /// RetrieveInitializeFlag both switch on the HealthNumber stored here.
        /// </summary>
        public Intel790SeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription pCurrentDescription = null;

            // Support is decided before anything else. When it fails, the constructor returns
            // early, so GroupNumber, HealthNumber and the three counts keep whatever values they
            // had, and Get and the three-flag GetInitializeFlag return empty results.
            this.IsSupported = this.CheckSupport(healthNumber);
            if (this.IsSupported == false)
            {
                return;
            }

            // The same identification is kept twice: as a raw ulong, which the description parser
            // below receives, and as the enum that the switches in Get and RetrieveInitializeFlag
            // test.
            this.GroupNumber = (ulong)healthNumber;

            this.HealthNumber = healthNumber;

            // Looks up the board description by the numeric group number. The fan control,
            // tachometer input and temperature input counts are copied from it, with the
            // tachometer count taken from the description's fan control count.
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser.ToDescription(this.GroupNumber, out pCurrentDescription);
            this.FanControlCount = pCurrentDescription.FanControlCount;
            this.FanTachometerInputCount = pCurrentDescription.FanControlCount;
            this.TemperatureInputCount = pCurrentDescription.TemperatureInputCount;
        }

        /// <summary>
        /// Three-flag form. It reports nothing to initialise for an unsupported board. Otherwise it
        /// returns the first Super I/O, IT87xx H2RAM and second Super I/O flags from
        /// RetrieveInitializeFlag and drops the IT57xx H2RAM flag, so callers of this overload
        /// cannot see that path.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            bool bInitH2RamIT57xxFlag = false;

            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (this.IsSupported == false)
            {
                return;
            }

            this.RetrieveInitializeFlag(out pbInitFirstSuperIOFlag, out pbInitH2RamFlag, out pbInitSecondSuperIOFlag, out bInitH2RamIT57xxFlag);
        }

        /// <summary>
        /// Combines the four flags from RetrieveInitializeFlag into one
        /// EnvironmentControlInitializeFlags value. Unlike the three-flag form it does not test
        /// IsSupported, so an unsupported board is still run through RetrieveInitializeFlag with
        /// whatever HealthNumber holds. Example: Z690_UD_AX_DDR4_BIOS_F20A gives SuperIOFirst |
        /// H2RamIT87xx | H2RamIT57xx, while Z690_TACHYON_BIOS_F24 gives SuperIOFirst alone.
        /// </summary>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            bool bInitSuperIOFlag = false;
            bool bInitH2RamIT87xxFlag = false;
            bool bInitH2RamIT57xxFlag = false;
            bool bInitSecondSuperIOFlag = false;

            pInitializeFlags = EnvironmentControlInitializeFlags.None;

            this.RetrieveInitializeFlag(out bInitSuperIOFlag, out bInitH2RamIT87xxFlag, out bInitSecondSuperIOFlag, out bInitH2RamIT57xxFlag);

            if (bInitSuperIOFlag == true)
            {
                // Plain assignment is enough because the value starts at None; each later flag is
                // OR-ed in.
                pInitializeFlags = EnvironmentControlInitializeFlags.SuperIOFirst;
            }

            if (bInitH2RamIT87xxFlag == true)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT87xx;
            }

            if (bInitSecondSuperIOFlag == true)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.SuperIOSecond;
            }

            if (bInitH2RamIT57xxFlag == true)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT57xx;
            }
        }

        /// <summary>
        /// Rebuilds the caller's list with the placements for the stored identification. A null
        /// list is left alone, an existing list is emptied first, and an unsupported board or an
        /// identification with no case leaves it empty. The chosen case decides which chip builders
        /// run and which function type each optional header gets; a header whose type is None is
        /// not added.
        /// </summary>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // Defaults shared by the cases below; a case overrides only the entries that differ.
            // The locals are passed by position, so the value named PWM1 reaches the builder's
            // pwm2 parameter and decides the header at Index 1, PWM2 decides Index 2, and so on.
            // The CPU header at Index 0 is always added.
            FanHeaderFunctionTypes enmFirstSuperIOPWM1Function = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmFirstSuperIOPWM2Function = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmFirstSuperIOPWM3Function = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmFirstSuperIOPWM4Function = FanHeaderFunctionTypes.Pump2;
            FanHeaderFunctionTypes enmFirstSuperIOPWM5Function = FanHeaderFunctionTypes.None;
            // These two reach only the IT5701 builder, where any value other than None adds that
            // header.
            FanHeaderFunctionTypes enmSecondSuperIOPWM1Function = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmSecondSuperIOPWM2Function = FanHeaderFunctionTypes.CPUFAN;

            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            if (this.IsSupported == false)
            {
                return;
            }
            switch (this.HealthNumber)
            {
                // The IT8689 builder must run first in each case because it clears the list; the
                // IT8792 and IT5701 builders get false so that they append. Result here is ten
                // entries: CPU, System1, System2, System3 and CPUOPT on IT8689E with Index 0 to 4,
                // three IT8695E entries with Index 0 to 2, and two IT5701 entries with Index 0 and
                // 1.
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F20A:
                    this.Init5FanControl4IT8689(ref pTargetFanControlPlacements, enmFirstSuperIOPWM1Function, enmFirstSuperIOPWM2Function, enmFirstSuperIOPWM3Function, enmFirstSuperIOPWM4Function);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    this.Init2FanControl4IT5701(ref pTargetFanControlPlacements, false, enmSecondSuperIOPWM1Function, enmSecondSuperIOPWM2Function);
                    break;

                // Same as the case above without the IT5701 step, giving eight entries.
                case MotherboardGroupIdentification.Z690_TACHYON_D4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_BIOS_F21:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_PLUS_BIOS_F20A:
                    this.Init5FanControl4IT8689(ref pTargetFanControlPlacements, enmFirstSuperIOPWM1Function, enmFirstSuperIOPWM2Function, enmFirstSuperIOPWM3Function, enmFirstSuperIOPWM4Function);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    break;

                // Pump1 on PWM5 adds a sixth IT8689E header at Index 5 titled from
                // FanPositions.System4Pump. The six entries are CPU, System1, System2, System3,
                // CPUOPT and System4Pump.
                case MotherboardGroupIdentification.Z690_UD_DDR4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_UD_DDR5_BIOS_F20A:
                    enmFirstSuperIOPWM5Function = FanHeaderFunctionTypes.Pump1;
                    this.Init6FanControl4IT8689(ref pTargetFanControlPlacements, enmFirstSuperIOPWM1Function, enmFirstSuperIOPWM2Function, enmFirstSuperIOPWM3Function, enmFirstSuperIOPWM4Function, enmFirstSuperIOPWM5Function);
                    break;

                // Same as the previous case, except that Pump2 on PWM5 titles Index 5 from
                // FanPositions.Fan4Pump.
                case MotherboardGroupIdentification.Z690_AORUS_MASTER_DDR4_F20:
                case MotherboardGroupIdentification.Z690_AORUS_MASTER_DDR5_F20:
                    enmFirstSuperIOPWM5Function = FanHeaderFunctionTypes.Pump2;
                    this.Init6FanControl4IT8689(ref pTargetFanControlPlacements, enmFirstSuperIOPWM1Function, enmFirstSuperIOPWM2Function, enmFirstSuperIOPWM3Function, enmFirstSuperIOPWM4Function, enmFirstSuperIOPWM5Function);
                    break;

                // SYSFAN2 on PWM2 titles Index 2 from FanPositions.System2A2B, and None on PWM5
                // drops Index 5. That leaves five IT8689E entries: CPU, System1, System2A2B,
                // System3 and CPUOPT.
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F22:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F21:
                    enmFirstSuperIOPWM2Function = FanHeaderFunctionTypes.SYSFAN2;
                    enmFirstSuperIOPWM5Function = FanHeaderFunctionTypes.None;
                    this.Init6FanControl4IT8689(ref pTargetFanControlPlacements, enmFirstSuperIOPWM1Function, enmFirstSuperIOPWM2Function, enmFirstSuperIOPWM3Function, enmFirstSuperIOPWM4Function, enmFirstSuperIOPWM5Function);
                    break;

                // As in the previous case, but Pump2 on PWM3 titles Index 3 from
                // FanPositions.Fan3Pump instead of System3.
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F22:
                    enmFirstSuperIOPWM2Function = FanHeaderFunctionTypes.SYSFAN2;
                    enmFirstSuperIOPWM3Function = FanHeaderFunctionTypes.Pump2;
                    enmFirstSuperIOPWM5Function = FanHeaderFunctionTypes.None;
                    this.Init6FanControl4IT8689(ref pTargetFanControlPlacements, enmFirstSuperIOPWM1Function, enmFirstSuperIOPWM2Function, enmFirstSuperIOPWM3Function, enmFirstSuperIOPWM4Function, enmFirstSuperIOPWM5Function);
                    break;

                // Without the CPU OPT option this yields four entries: CPU, System1, System2 and
                // System3 with Index 0 to 3.
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F25:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F23:
                    this.Init4FanControl4IT8689(ref pTargetFanControlPlacements, false);
                    break;

                // None on PWM3 drops Index 3, while Pump2 on PWM4 keeps Index 4. The four entries
                // are CPU, System1, System2 and CPUOPT with Index 0, 1, 2 and 4, so Index values
                // in the list need not be contiguous.
                case MotherboardGroupIdentification.Z690_UD_DDR4_BIOS_F23:
                    enmFirstSuperIOPWM3Function = FanHeaderFunctionTypes.None;
                    enmFirstSuperIOPWM4Function = FanHeaderFunctionTypes.Pump2;
                    enmFirstSuperIOPWM5Function = FanHeaderFunctionTypes.None;
                    this.Init6FanControl4IT8689(ref pTargetFanControlPlacements, enmFirstSuperIOPWM1Function, enmFirstSuperIOPWM2Function, enmFirstSuperIOPWM3Function, enmFirstSuperIOPWM4Function, enmFirstSuperIOPWM5Function);
                    break;

                // Three entries: CPU, System1 and System2.
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F24:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F22:
                    this.Init3FanControl4IT8689(ref pTargetFanControlPlacements, false);
                    break;

                // With the CPU OPT option Index 2 is dropped and Index 4 added, giving CPU,
                // System1 and CPUOPT with Index 0, 1 and 4.
                case MotherboardGroupIdentification.Z690_TACHYON_D4_PLUS_BIOS_F24:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F24:
                    this.Init3FanControl4IT8689(ref pTargetFanControlPlacements, true);
                    break;

                // An identification that passed CheckSupport but has no case here returns an empty
                // list.
                default:
                    break;
            }
        }

        #endregion

        #region Protected Function

        /// <summary>
        /// Five-header IT8689E layout. It forwards the four function types unchanged to
        /// Init6FanControl4IT8689 and sets the sixth to None, so Index 5 is never added. The list
        /// is cleared inside Init6FanControl4IT8689.
        /// </summary>
        protected void Init5FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements,
                                              FanHeaderFunctionTypes pwm2FunctionType,
                                              FanHeaderFunctionTypes pwm3FunctionType,
                                              FanHeaderFunctionTypes pwm4FunctionType,
                                              FanHeaderFunctionTypes pwm5FunctionType)
        {
            this.Init6FanControl4IT8689(ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, FanHeaderFunctionTypes.None);
        }

        /// <summary>
        /// By default this adds Index 1 to 3 with the CPUFAN type. With bCPUOPT true, Index 3 is
        /// dropped and Index 4 is added as Pump2, which Init6FanControl4IT8689 titles from
        /// FanPositions.CPUOPT. Index 5 is never added.
        /// </summary>
        protected void Init4FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements, bool bCPUOPT = false)
        {
            FanHeaderFunctionTypes enmSystemPump1 = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmSystemPump2 = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmCPUOPT = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmFan4Pump = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan5Pump = FanHeaderFunctionTypes.None;

            if (bCPUOPT)
            {
                enmCPUOPT = FanHeaderFunctionTypes.None;
                enmFan4Pump = FanHeaderFunctionTypes.Pump2;
            }

            this.Init6FanControl4IT8689(ref pFanControlPlacements, enmSystemPump1, enmSystemPump2, enmCPUOPT, enmFan4Pump, enmFan5Pump);
        }

        /// <summary>
        /// With bCPUOPT false the headers are Index 0 to 2 (CPU, System1, System2). With it true,
        /// Index 2 is dropped and Index 4 is added as CPUOPT, still giving three entries.
        /// </summary>
        protected void Init3FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements, bool bCPUOPT = false)
        {
            FanHeaderFunctionTypes enmSystemPump1 = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmSystemPump2 = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmFan3Pump = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan4Pump = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan5Pump = FanHeaderFunctionTypes.None;

            if (bCPUOPT)
            {
                enmSystemPump2 = FanHeaderFunctionTypes.None;
                enmFan4Pump = FanHeaderFunctionTypes.Pump2;
            }

            this.Init6FanControl4IT8689(ref pFanControlPlacements, enmSystemPump1, enmSystemPump2, enmFan3Pump, enmFan4Pump, enmFan5Pump);
        }

        /// <summary>
        /// Only Index 0 and Index 1 (CPU and System1) are added.
        /// </summary>
        protected void Init2FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes enmSystemPump1 = FanHeaderFunctionTypes.CPUFAN;
            FanHeaderFunctionTypes enmSystemPump2 = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan3Pump = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan4Pump = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan5Pump = FanHeaderFunctionTypes.None;

            this.Init6FanControl4IT8689(ref pFanControlPlacements, enmSystemPump1, enmSystemPump2, enmFan3Pump, enmFan4Pump, enmFan5Pump);
        }

        /// <summary>
        /// Every optional type is None, so only the CPU header at Index 0 is added.
        /// </summary>
        protected void Init1FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes enmSystemPump1 = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmSystemPump2 = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan3Pump = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan4Pump = FanHeaderFunctionTypes.None;
            FanHeaderFunctionTypes enmFan5Pump = FanHeaderFunctionTypes.None;

            this.Init6FanControl4IT8689(ref pFanControlPlacements, enmSystemPump1, enmSystemPump2, enmFan3Pump, enmFan4Pump, enmFan5Pump);
        }

        /// <summary>
        /// Builds the IT8689E placements. The list is cleared first, so this must run before any
        /// builder that appends. Index 0 (CPU) is always added. Each of Index 1 to 5 is added only
        /// when its function type is not None, and for Index 2 to 5 the type also picks the title.
        /// Index and FanTachometerInputIndex are equal for every header. Each placement's Mode is
        /// then replaced by the lookup result, whose return value is not checked.
        /// </summary>
        protected void Init6FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements,
                                              FanHeaderFunctionTypes pwm2FunctionType,
                                              FanHeaderFunctionTypes pwm3FunctionType,
                                              FanHeaderFunctionTypes pwm4FunctionType,
                                              FanHeaderFunctionTypes pwm5FunctionType,
                                              FanHeaderFunctionTypes pwm6FunctionType)
        {
            // Shared out targets reused for every header. Each lookup resets them first, so no
            // header inherits the previous header's mode.
            FanSpeedControlModes enmCurrentMode = FanSpeedControlModes.manualMode;
            bool bCurrentStopEnable = false;

            FanControlPlacement pFan1Configuration = null;
            FanControlPlacement pFan2Configuration = null;
            FanControlPlacement pFan3Configuration = null;
            FanControlPlacement pFan4Configuration = null;
            FanControlPlacement pFan5Configuration = null;
            FanControlPlacement pFan6Configuration = null;
            ChipModels enmChipModel = ChipModels.IT8689E;

            // A null list is ignored; any other list ends up holding only this chip's entries.
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // The CPU header reads temperature input 2, as do Index 4 and 5, while Index 1 to 3
            // read input 0.
            pFan1Configuration = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",

                ChipModel = enmChipModel,
                Mode = FanSpeedControlModes.automaticMode1,
                TemperatureInputIndex = 2
            };

            // The automaticMode1 from the initializer is only a starting value. The lookup always
            // writes pCurrentMode, and on its early returns that value is manualMode. Because
            // InitITH2RamSmartFanLowTemperatureTriggerObject returns false as written, every
            // placement here ends in manualMode.
            this.RetrieveBiosFanControlConfigs(pFan1Configuration.ChipModel, pFan1Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

            pFan1Configuration.Mode = enmCurrentMode;

            pFanControlPlacements.Add(pFan1Configuration);

            // Index 1 always gets the System1 title, whatever non-None type is passed.
            if (pwm2FunctionType != FanHeaderFunctionTypes.None)
            {
                pFan2Configuration = new FanControlPlacement()
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,

                    ChipModel = enmChipModel,
                    Mode = FanSpeedControlModes.manualMode,
                    TemperatureInputIndex = 0
                };

                pFan2Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.System1);

                this.RetrieveBiosFanControlConfigs(pFan2Configuration.ChipModel, pFan2Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

                pFan2Configuration.Mode = enmCurrentMode;

                pFanControlPlacements.Add(pFan2Configuration);
            }

            if (pwm3FunctionType != FanHeaderFunctionTypes.None)
            {
                pFan3Configuration = new FanControlPlacement()
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,

                    ChipModel = enmChipModel,
                    Mode = FanSpeedControlModes.manualMode,
                    TemperatureInputIndex = 0
                };

                // Only SYSFAN2 changes the title. Every other non-None type, including the pump
                // types, falls into the default group and yields System2.
                switch (pwm3FunctionType)
                {
                    default:
                    case FanHeaderFunctionTypes.CPUFAN:
                        pFan3Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2);
                        break;

                    case FanHeaderFunctionTypes.SYSFAN2:
                        pFan3Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.System2A2B);
                        break;
                }

                this.RetrieveBiosFanControlConfigs(pFan3Configuration.ChipModel, pFan3Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

                pFan3Configuration.Mode = enmCurrentMode;

                pFanControlPlacements.Add(pFan3Configuration);
            }

            if (pwm4FunctionType != FanHeaderFunctionTypes.None)
            {
                pFan4Configuration = new FanControlPlacement()
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",

                    ChipModel = enmChipModel,
                    Mode = FanSpeedControlModes.manualMode,
                    TemperatureInputIndex = 0
                };

                // The literal title from the initializer is always replaced, because every branch
                // here assigns one. Pump1 gives System3Pump, Pump2 gives Fan3Pump, and any other
                // type gives System3.
                switch (pwm4FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump1:
                        pFan4Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3Pump);
                        break;

                    case FanHeaderFunctionTypes.Pump2:
                        pFan4Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.Fan3Pump);
                        break;

                    default:
                    case FanHeaderFunctionTypes.CPUFAN:
                        pFan4Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.System3);
                        break;
                }

                this.RetrieveBiosFanControlConfigs(pFan4Configuration.ChipModel, pFan4Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

                pFan4Configuration.Mode = enmCurrentMode;

                pFanControlPlacements.Add(pFan4Configuration);
            }

            if (pwm5FunctionType != FanHeaderFunctionTypes.None)
            {
                pFan5Configuration = new FanControlPlacement()
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",

                    ChipModel = enmChipModel,
                    Mode = FanSpeedControlModes.manualMode,
                    TemperatureInputIndex = 2
                };

                // The initializer title is overwritten here. CPUFAN gives System4, and every other
                // type, including Pump1 and SYSFAN2, gives CPUOPT.
                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.CPUFAN:
                        pFan5Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;

                    default:
                    case FanHeaderFunctionTypes.Pump2:
                        pFan5Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                }

                this.RetrieveBiosFanControlConfigs(pFan5Configuration.ChipModel, pFan5Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

                pFan5Configuration.Mode = enmCurrentMode;

                pFanControlPlacements.Add(pFan5Configuration);
            }

            if (pwm6FunctionType != FanHeaderFunctionTypes.None)
            {
                pFan6Configuration = new FanControlPlacement()
                {
                    Index = 5,
                    FanTachometerInputIndex = 5,
                    Title = "System 4",

                    ChipModel = enmChipModel,
                    Mode = FanSpeedControlModes.manualMode,
                    TemperatureInputIndex = 2
                };

                // The initializer title is overwritten here. Pump1 gives System4Pump, Pump2 gives
                // Fan4Pump, and any other type gives System4.
                switch (pwm6FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump1:
                        pFan6Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4Pump);
                        break;

                    case FanHeaderFunctionTypes.Pump2:
                        pFan6Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.Fan4Pump);
                        break;

                    default:
                    case FanHeaderFunctionTypes.CPUFAN:
                        pFan6Configuration.Title = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                }

                this.RetrieveBiosFanControlConfigs(pFan6Configuration.ChipModel, pFan6Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

                pFan6Configuration.Mode = enmCurrentMode;

                pFanControlPlacements.Add(pFan6Configuration);
            }
        }

        /// <summary>
        /// Appends three IT8695E placements, or replaces the list with them when bClearOutputList
        /// is true. Their Index values restart at 0, so the list can hold two entries with the same
        /// Index; ChipModel tells them apart, and the BIOS lookup uses both to find the physical
        /// index. The third entry reads temperature input 8, while the first two read input 2. None
        /// of the three is optional.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            FanControlPlacement pFan7Configuration = null;
            FanControlPlacement pFan8Configuration = null;
            FanControlPlacement pFan4Configuration = null;
            FanSpeedControlModes enmCurrentMode = FanSpeedControlModes.manualMode;
            bool bCurrentStopEnable = false;
            ChipModels enmChipModel = ChipModels.IT8695E;

            if (pFanControlPlacements == null)
            {
                return;
            }

            // Get passes false so that the IT8689E entries already in the list are kept.
            if (bClearOutputList == true)
            {
                if (pFanControlPlacements.Count > 0)
                {
                    pFanControlPlacements.Clear();
                }
            }

            pFan7Configuration = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System5Pump),

                ChipModel = enmChipModel,
                Mode = FanSpeedControlModes.manualMode,
                TemperatureInputIndex = 2
            };

            this.RetrieveBiosFanControlConfigs(pFan7Configuration.ChipModel, pFan7Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

            pFan7Configuration.Mode = enmCurrentMode;

            pFanControlPlacements.Add(pFan7Configuration);

            pFan8Configuration = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System6Pump),

                ChipModel = enmChipModel,
                Mode = FanSpeedControlModes.manualMode,
                TemperatureInputIndex = 2
            };

            this.RetrieveBiosFanControlConfigs(pFan8Configuration.ChipModel, pFan8Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

            pFan8Configuration.Mode = enmCurrentMode;

            pFanControlPlacements.Add(pFan8Configuration);

            pFan4Configuration = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),

                ChipModel = enmChipModel,
                Mode = FanSpeedControlModes.manualMode,
                TemperatureInputIndex = 8
            };

            this.RetrieveBiosFanControlConfigs(pFan4Configuration.ChipModel, pFan4Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

            pFan4Configuration.Mode = enmCurrentMode;

            pFanControlPlacements.Add(pFan4Configuration);
        }

        /// <summary>
        /// Single-entry form of the IT8695E builder. It adds only the Index 2 header titled
        /// System4, with the same temperature input 8 as in Init3FanControl4IT8792.
        /// </summary>
        protected void Init1FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            FanControlPlacement pFan4Configuration = null;
            FanSpeedControlModes enmCurrentMode = FanSpeedControlModes.manualMode;
            bool bCurrentStopEnable = false;
            ChipModels enmChipModel = ChipModels.IT8695E;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (bClearOutputList == true)
            {
                if (pFanControlPlacements.Count > 0)
                {
                    pFanControlPlacements.Clear();
                }
            }

            pFan4Configuration = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),

                ChipModel = enmChipModel,
                Mode = FanSpeedControlModes.manualMode,
                TemperatureInputIndex = 8
            };

            this.RetrieveBiosFanControlConfigs(pFan4Configuration.ChipModel, pFan4Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

            pFan4Configuration.Mode = enmCurrentMode;

            pFanControlPlacements.Add(pFan4Configuration);
        }

        /// <summary>
        /// Appends up to two IT5701 placements at Index 0 and 1, each only when its function type
        /// is not None. Unlike the IT8689E builder, the type does not change the title, which is
        /// always System7Pump or System8Pump. bClearOutputList works as in the IT8695E builders.
        /// </summary>
        protected void Init2FanControl4IT5701(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList, FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType)
        {
            FanControlPlacement pFan7Configuration = null;
            FanControlPlacement pFan8Configuration = null;
            FanSpeedControlModes enmCurrentMode = FanSpeedControlModes.manualMode;
            bool bCurrentStopEnable = false;
            ChipModels enmChipModel = ChipModels.IT5701;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (bClearOutputList == true)
            {
                if (pFanControlPlacements.Count > 0)
                {
                    pFanControlPlacements.Clear();
                }
            }

            if (pwm1FunctionType != FanHeaderFunctionTypes.None)
            {
                pFan7Configuration = new FanControlPlacement()
                {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    Title = IntelFanNameGenerator.ToTitle(FanPositions.System7Pump),

                    ChipModel = enmChipModel,
                    Mode = FanSpeedControlModes.manualMode,
                    TemperatureInputIndex = 2
                };

                this.RetrieveBiosFanControlConfigs(pFan7Configuration.ChipModel, pFan7Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

                pFan7Configuration.Mode = enmCurrentMode;

                pFanControlPlacements.Add(pFan7Configuration);
            }

            if (pwm2FunctionType != FanHeaderFunctionTypes.None)
            {
                pFan8Configuration = new FanControlPlacement()
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    Title = IntelFanNameGenerator.ToTitle(FanPositions.System8Pump),

                    ChipModel = enmChipModel,
                    Mode = FanSpeedControlModes.manualMode,
                    TemperatureInputIndex = 2
                };

                this.RetrieveBiosFanControlConfigs(pFan8Configuration.ChipModel, pFan8Configuration.Index, out enmCurrentMode, out bCurrentStopEnable);

                pFan8Configuration.Mode = enmCurrentMode;

                pFanControlPlacements.Add(pFan8Configuration);
            }
        }
        #endregion Protected Function

        #region Private Function

        /// <summary>
        /// Maps the stored identification to the chip paths that need initialising, in the same
        /// groups as Get. Identifications whose Get case appends IT8695E and IT5701 entries set
        /// both H2RAM flags. Those appending IT8695E only set the IT87xx H2RAM flag. Boards built
        /// from IT8689E alone set only the first Super I/O flag. The second Super I/O flag is false
        /// in every branch.
        /// </summary>
        private void RetrieveInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag, out bool pbInitH2RamIT57xxFlag)
        {
            // All four outputs start false, so a branch only needs to set the ones it turns on.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            pbInitH2RamIT57xxFlag = false;

            switch (this.HealthNumber)
            {
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F20A:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    pbInitH2RamIT57xxFlag = true;
                    break;

                case MotherboardGroupIdentification.Z690_TACHYON_D4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_BIOS_F21:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_PLUS_BIOS_F20A:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;

                case MotherboardGroupIdentification.Z690_UD_DDR4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_UD_DDR5_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_AORUS_MASTER_DDR4_F20:
                case MotherboardGroupIdentification.Z690_AORUS_MASTER_DDR5_F20:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F22:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F21:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F22:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F25:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F23:
                case MotherboardGroupIdentification.Z690_UD_DDR4_BIOS_F23:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F24:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F22:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_PLUS_BIOS_F24:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F24:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    break;

                // Any other identification still asks for the first Super I/O. The flags overload
                // reaches this branch for an unsupported board.
                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        /// <summary>
        /// Returns true only for the twenty identifications listed. The same set appears as cases
        /// in Get and RetrieveInitializeFlag. An identification added here alone would be reported
        /// as supported, while Get would return an empty list and RetrieveInitializeFlag would fall
        /// to its default.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bIsSupported = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_BIOS_F21:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_PLUS_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_UD_DDR4_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_UD_DDR5_BIOS_F20A:
                case MotherboardGroupIdentification.Z690_AORUS_MASTER_DDR4_F20:
                case MotherboardGroupIdentification.Z690_AORUS_MASTER_DDR5_F20:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F22:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F21:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F22:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F25:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F23:
                case MotherboardGroupIdentification.Z690_UD_DDR4_BIOS_F23:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR4_BIOS_F24:
                case MotherboardGroupIdentification.Z690_UD_AX_DDR5_BIOS_F22:
                case MotherboardGroupIdentification.Z690_TACHYON_D4_PLUS_BIOS_F24:
                case MotherboardGroupIdentification.Z690_TACHYON_BIOS_F24:
                    bIsSupported = true;
                    break;

                default:
                    bIsSupported = false;
                    break;
            }

            return bIsSupported;
        }

        /// <summary>
        /// Gate checked before each BIOS lookup. As written it returns false, which makes
        /// RetrieveBiosFanControlConfigs return before touching the cached lists.
        /// </summary>
        private bool InitITH2RamSmartFanLowTemperatureTriggerObject()
        {
            return false;
        }

        /// <summary>
        /// Looks up the BIOS mode and stop-enable setting for one header. The outputs are reset to
        /// manualMode and false first, so callers get those values on every failure path. The
        /// cached lists are filled only while the mode list is empty, so a failed fill is retried
        /// on the next call. Each list is read only when the physical index is within its own
        /// length. Example: physical index 3 with four modes but two stop flags takes the mode from
        /// element 3, keeps stop-enable false, and returns true.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool bIsSuccess = false;
            int nPhysicalIndex = 0;

            pCurrentMode = FanSpeedControlModes.manualMode;
            pCurrentStopEnable = false;
            bIsSuccess = this.InitITH2RamSmartFanLowTemperatureTriggerObject();
            if (bIsSuccess == false)
            {
                return bIsSuccess;
            }

            // The lists are created lazily and then reused for every header of this instance.
            if (this.m_biosFanControlModeList == null)
            {
                this.m_biosFanControlModeList = new List<int>();
            }

            if (this.m_biosFanControlStopEnableList == null)
            {
                this.m_biosFanControlStopEnableList = new List<bool>();
            }

            // A non-empty mode list is treated as already loaded, so the BIOS read happens once
            // per instance.
            if (this.m_biosFanControlModeList.Count == 0)
            {
                this.RetrieveBiosFanControlConfigs(ref this.m_biosFanControlModeList, ref this.m_biosFanControlStopEnableList);
            }

            if (this.m_biosFanControlModeList.Count == 0)
            {
                return bIsSuccess;
            }

            // Both lists must hold data; otherwise the defaults stay and the call reports false.
            if (this.m_biosFanControlStopEnableList.Count == 0)
            {
                return bIsSuccess;
            }

            // -1 means the chip model and index pair has no physical mapping, so the defaults are
            // returned with false.
            nPhysicalIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (nPhysicalIndex == -1)
            {
                return bIsSuccess;
            }

            if (nPhysicalIndex < this.m_biosFanControlModeList.Count)
            {
                pCurrentMode = FanControlModeConvertor.To(this.m_biosFanControlModeList[nPhysicalIndex]);
            }

            if (nPhysicalIndex < this.m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = this.m_biosFanControlStopEnableList[nPhysicalIndex];
            }

            bIsSuccess = true;

            return bIsSuccess;
        }

        /// <summary>
        /// Overload that would fill the caller's lists through ref parameters. As written it adds
        /// nothing and returns false, so the lists stay empty.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            return false;
        }
        #endregion Private Function

        /// <summary>
        /// Raw BIOS mode values indexed by physical fan control index, converted with
        /// FanControlModeConvertor.To when read. Null until the first lookup passes the trigger
        /// gate.
        /// </summary>
        private List<int> m_biosFanControlModeList;
        /// <summary>
        /// Stop-enable flags indexed the same way as the mode list and filled by the same call.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;
    }
}
