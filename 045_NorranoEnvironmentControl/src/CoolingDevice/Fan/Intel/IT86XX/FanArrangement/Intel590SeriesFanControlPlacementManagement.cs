/*
 * Builds the fan-header layout for a fixed set of motherboard group identifiers and reports which
 * controller interfaces must be set up before those headers are used. The constructor decides
 * support and sizes the counts once, and Get and both GetInitializeFlag overloads later branch on
 * the stored HealthNumber. Get fills a caller's list with FanControlPlacement entries from up to
 * three chips: an IT8689E first, then optionally an IT8695E and an IT5701. Each placement's Mode
 * is routed through RetrieveBiosFanControlConfigs, which reads lazily cached mode and stop-enable
 * lists held in two fields that every call shares.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// Placement manager for one board family. An instance is bound to a single group identifier at
    /// construction, and every later query depends on that value.
    /// </summary>
    internal class Intel590SeriesFanControlPlacementManagement :
        IntelBaseFanControlPlacementManagement
    {
        /// <summary>
        /// Delegates with group identifier 0, which none of the CheckSupport cases match, so the
        /// instance reports IsSupported false and Get returns an empty list.
        /// </summary>
        public Intel590SeriesFanControlPlacementManagement() : this(0) { }

        /// <summary>
        /// Records the group identifier and the fan, tachometer and temperature counts taken from
        /// the basic description. Get and RetrieveInitializeFlag later switch on HealthNumber.
        /// </summary>
        public Intel590SeriesFanControlPlacementManagement(
            MotherboardGroupIdentification healthNumber)
        {
            // Support is decided first. When it is false the constructor returns at once, and
            // GroupNumber, HealthNumber and the counts keep whatever values the base class gives
            // them.
            base.IsSupported = this.CheckSupport(healthNumber);
            if (!base.IsSupported)
            {
                return;
            }
            base.GroupNumber = (ulong)healthNumber;
            base.HealthNumber = healthNumber;
            // The description is looked up by the numeric group value just stored in GroupNumber.
            // Its FanControlCount and TemperatureInputCount become the base counts.
            MotherboardGroupIdentificationBasicDescription
                motherboardGroupIdentificationBasicDescription = null;
            MotherboardGroupBasicParser
                .ToDescription(base.GroupNumber, out motherboardGroupIdentificationBasicDescription);
            base.FanControlCount = motherboardGroupIdentificationBasicDescription.FanControlCount;
            // The tachometer input count is taken from the description's FanControlCount, so it
            // always equals FanControlCount for this class.
            base.FanTachometerInputCount
                = motherboardGroupIdentificationBasicDescription.FanControlCount;
            base.TemperatureInputCount = motherboardGroupIdentificationBasicDescription
                .TemperatureInputCount;
        }

        /// <summary>
        /// Boolean overload of the initialisation query. For an unsupported board all three outputs
        /// stay false. For a supported board they come from RetrieveInitializeFlag, and the IT57xx
        /// flag is dropped because this signature has no slot for it.
        /// </summary>
        public override void GetInitializeFlag(
            out bool pbInitFirstSuperIOFlag,
            out bool pbInitH2RamFlag,
            out bool pbInitSecondSuperIOFlag)
        {
            // Receives the fourth output of RetrieveInitializeFlag, which this overload does not
            // pass back to its caller.
            bool initH2RamIT57xxFlag = false;
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            if (!base.IsSupported)
            {
                return;
            }
            this.RetrieveInitializeFlag(out pbInitFirstSuperIOFlag, out pbInitH2RamFlag,
                out pbInitSecondSuperIOFlag, out initH2RamIT57xxFlag);
        }

        /// <summary>
        /// Flag-enum overload that merges the four booleans from RetrieveInitializeFlag into one
        /// value. It does not check IsSupported, so an unsupported identifier falls into the
        /// default case and yields SuperIOFirst alone.
        /// </summary>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            bool initFirstSuperIOFlag = false;
            bool initH2RamFlag = false;
            bool initSecondSuperIOFlag = false;
            bool initH2RamIT57xxFlag = false;
            pInitializeFlags = EnvironmentControlInitializeFlags.None;
            this.RetrieveInitializeFlag(out initFirstSuperIOFlag, out initH2RamFlag,
                out initSecondSuperIOFlag, out initH2RamIT57xxFlag);
            if (initFirstSuperIOFlag)
            {
                // Plain assignment is enough here because pInitializeFlags still holds None. Every
                // later flag is OR-ed on so earlier bits are kept.
                pInitializeFlags = EnvironmentControlInitializeFlags.SuperIOFirst;
            }
            if (initH2RamFlag)
            {
                // Example: for 1896483082 all of SuperIOFirst, H2RamIT87xx and H2RamIT57xx end up
                // set, and SuperIOSecond does not.
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT87xx;
            }
            if (initSecondSuperIOFlag)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.SuperIOSecond;
            }
            if (initH2RamIT57xxFlag)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT57xx;
            }
        }

        /// <summary>
        /// Fills pTargetFanControlPlacements with the headers of the bound board. A null list is
        /// ignored. A non-null list is emptied first, so an unsupported board leaves it empty
        /// rather than untouched.
        /// </summary>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            if (pTargetFanControlPlacements == null)
            {
                return;
            }
            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }
            if (!base.IsSupported)
            {
                return;
            }

            // Each identifier picks how many IT8689E headers exist and what the optional ones are
            // for. Some identifiers also add headers from a second or third chip.
            MotherboardGroupIdentification healthNumber = base.HealthNumber;
            switch ((ulong)healthNumber)
            {
                // Only the CPU and System 1 headers exist: Init2 passes Empty for PWM3 to PWM6,
                // which gives 2 entries.
                case 1879180295ul:
                    this.Init2FanControl4IT8689(ref pTargetFanControlPlacements);
                    break;
                case 1879245831ul:
                case 1879246343ul:
                    this.Init3FanControl4IT8689(ref pTargetFanControlPlacements);
                    break;
                case 1879311367ul:
                case 1879311879ul:
                    this.Init4FanControl4IT8689(ref pTargetFanControlPlacements);
                    break;
                // Five IT8689E headers with PWM5 treated as CPU. This gives indexes 0 to 4 titled
                // CPU, System1, System2, System3 and CPUOPT.
                case 1879377415ul:
                    this.Init5FanControl4IT8689(ref pTargetFanControlPlacements,
                        FanHeaderFunctionTypes.System, FanHeaderFunctionTypes.System,
                        FanHeaderFunctionTypes.CPU);
                    break;
                // All six IT8689E headers. PWM6 is passed as PUMP, so index 5 takes the
                // System4Pump title.
                case 1879442951ul:
                    this.Init6FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System,
                        FanHeaderFunctionTypes.System, FanHeaderFunctionTypes.CPU, FanHeaderFunctionTypes.PUMP);
                    break;
                // Same five headers as the case above, except PWM5 is System, so index 4 takes the
                // System4 title instead of CPUOPT.
                case 1912931847ul:
                    this.Init5FanControl4IT8689(ref pTargetFanControlPlacements,
                        FanHeaderFunctionTypes.System, FanHeaderFunctionTypes.System,
                        FanHeaderFunctionTypes.System);
                    break;
                // The IT8689E call must come first because Init6FanControl4IT8689 clears the list.
                // The IT8695E header is then appended with bClearOutputList false, which gives 6
                // entries.
                case 1896220939ul:
                    this.Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System,
                        FanHeaderFunctionTypes.System, FanHeaderFunctionTypes.CPU);
                    this.Init1FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    break;
                // Five IT8689E headers followed by three IT8695E headers, which gives 8 entries in
                // total.
                case 1879574795ul:
                case 1896352011ul:
                case 1913129227ul:
                case 1929906443ul:
                    this.Init5FanControl4IT8689(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.System,
                        FanHeaderFunctionTypes.System, FanHeaderFunctionTypes.CPU);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    break;
                // The largest layout: 5 IT8689E, 3 IT8695E and 2 IT5701 headers, appended in that
                // order for 10 entries. This matches the IT57xx H2RAM flag that
                // RetrieveInitializeFlag sets for these identifiers.
                case 1896483082ul:
                case 1896483083ul:
                case 1913260299ul:
                case 1930037515ul:
                    this.Init5FanControl4IT8689(ref pTargetFanControlPlacements,
                        FanHeaderFunctionTypes.System, FanHeaderFunctionTypes.System,
                        FanHeaderFunctionTypes.CPU);
                    this.Init3FanControl4IT8792(ref pTargetFanControlPlacements, false);
                    this.Init2FanControl4IT5701(ref pTargetFanControlPlacements, false,
                        FanHeaderFunctionTypes.System, FanHeaderFunctionTypes.System);
                    break;
            }
        }

        /// <summary>
        /// Five-header form. It forwards to the six-header builder with PWM6 fixed to Empty, so
        /// index 5 is never added.
        /// </summary>
        protected void Init5FanControl4IT8689(
            ref List<FanControlPlacement> pFanControlPlacements,
            FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType,
            FanHeaderFunctionTypes pwm5FunctionType)
        {
            this.Init6FanControl4IT8689(ref pFanControlPlacements, pwm3FunctionType, pwm4FunctionType,
                pwm5FunctionType, FanHeaderFunctionTypes.Empty);
        }

        /// <summary>
        /// Four-header form: PWM3 and PWM4 are System and PWM5 and PWM6 are Empty, which yields
        /// indexes 0 to 3.
        /// </summary>
        protected void Init4FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm4FunctionType
                = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm5FunctionType
                = FanHeaderFunctionTypes.Empty;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Empty;
            this.Init6FanControl4IT8689(ref pFanControlPlacements, pwm3FunctionType,
                pwm4FunctionType, pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Three-header form: only PWM3 is enabled beyond the two fixed headers, which yields
        /// indexes 0 to 2.
        /// </summary>
        protected void Init3FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm4FunctionType
                = FanHeaderFunctionTypes.Empty;
            FanHeaderFunctionTypes pwm5FunctionType
                = FanHeaderFunctionTypes.Empty;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Empty;
            this.Init6FanControl4IT8689(ref pFanControlPlacements, pwm3FunctionType,
                pwm4FunctionType, pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Two-header form: all optional PWMs are Empty, so only the CPU header (index 0) and the
        /// System 1 header (index 1) are produced.
        /// </summary>
        protected void Init2FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Empty;
            FanHeaderFunctionTypes pwm4FunctionType
                = FanHeaderFunctionTypes.Empty;
            FanHeaderFunctionTypes pwm5FunctionType
                = FanHeaderFunctionTypes.Empty;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Empty;
            this.Init6FanControl4IT8689(ref pFanControlPlacements, pwm3FunctionType,
                pwm4FunctionType, pwm5FunctionType,
                pwm6FunctionType);
        }

        /// <summary>
        /// Core IT8689E builder. Headers 0 and 1 are always added, and headers 2 to 5 are added
        /// only when their function type is not Empty. Entries are appended in index order, so a
        /// list position matches Index as long as every lower header is enabled. A skipped header
        /// shifts later ones down.
        /// </summary>
        protected void Init6FanControl4IT8689(ref List<FanControlPlacement> pFanControlPlacements,
            FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType,
            FanHeaderFunctionTypes pwm5FunctionType, FanHeaderFunctionTypes pwm6FunctionType)
        {
            // pCurrentMode is reused for every header. RetrieveBiosFanControlConfigs resets it to
            // Auto on entry, so no value carries over from one header to the next.
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.Auto;
            bool currentStopEnable = false;
            FanControlPlacement cpuPlacement = null;
            FanControlPlacement system1Placement = null;
            FanControlPlacement system2Placement = null;
            FanControlPlacement system3Placement = null;
            FanControlPlacement cpuOptPlacement = null;
            FanControlPlacement system4Placement = null;
            ChipModels chipModel = ChipModels.IT8689E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            // This builder always clears a non-empty list. Callers that combine several chips must
            // therefore call it before the IT8792 and IT5701 builders, which append.
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            // The CPU header reads temperature input 2 while the system headers read input 0. The
            // Manual mode given here is replaced by the value that RetrieveBiosFanControlConfigs
            // returns on the next lines.
            cpuPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 2
            };
            // The header is keyed by chip model and per-chip index, and the returned mode
            // overwrites the one from the initializer before the entry is added.
            this.RetrieveBiosFanControlConfigs(cpuPlacement.ChipModel,
                cpuPlacement.Index, out pCurrentMode, out currentStopEnable);
            cpuPlacement.Mode = pCurrentMode;
            pFanControlPlacements.Add(cpuPlacement);
            system1Placement = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System1),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 0
            };
            this.RetrieveBiosFanControlConfigs(system1Placement.ChipModel,
                system1Placement.Index, out pCurrentMode, out currentStopEnable);
            system1Placement.Mode = pCurrentMode;
            pFanControlPlacements.Add(system1Placement);
            if (pwm3FunctionType != FanHeaderFunctionTypes.Empty)
            {
                // Unlike the other headers, the title is set after construction. The PWM3 function
                // type only decides whether this header exists, not its name.
                system2Placement = new FanControlPlacement
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.Auto,
                    TemperatureInputIndex = 0
                };
                system2Placement.Title
                    = IntelFanNameGenerator.ToTitle(FanPositions.System2);
                this.RetrieveBiosFanControlConfigs(system2Placement.ChipModel,
                    system2Placement.Index, out pCurrentMode, out currentStopEnable);
                system2Placement.Mode = pCurrentMode;
                pFanControlPlacements.Add(system2Placement);
            }
            if (pwm4FunctionType != FanHeaderFunctionTypes.Empty)
            {
                // The "System 3 Pump" text in the initializer is always replaced by one of the two
                // generated titles below.
                system3Placement = new FanControlPlacement
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.Auto,
                    TemperatureInputIndex = 0
                };
                // Only PUMP selects the pump title. System and any other non-Empty value fall
                // through to the plain System3 title.
                if (pwm4FunctionType != FanHeaderFunctionTypes.System &&
                    pwm4FunctionType == FanHeaderFunctionTypes.PUMP)
                {
                    system3Placement.Title
                        = IntelFanNameGenerator.ToTitle(FanPositions.System3Pump);
                }
                else
                {
                    system3Placement.Title
                        = IntelFanNameGenerator.ToTitle(FanPositions.System3);
                }
                this.RetrieveBiosFanControlConfigs(system3Placement.ChipModel,
                    system3Placement.Index, out pCurrentMode, out currentStopEnable);
                system3Placement.Mode = pCurrentMode;
                pFanControlPlacements.Add(system3Placement);
            }
            if (pwm5FunctionType != FanHeaderFunctionTypes.Empty)
            {
                // Index 4 reads the CPU temperature input (2) whatever title it gets, so a header
                // renamed to System 4 still follows that input.
                cpuOptPlacement = new FanControlPlacement
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.Auto,
                    TemperatureInputIndex = 2
                };
                // Any function type other than System, including PUMP, takes the CPUOPT title.
                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.System:
                        cpuOptPlacement.Title
                            = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                    case FanHeaderFunctionTypes.CPU:
                    default:
                        cpuOptPlacement.Title
                            = IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                }
                this.RetrieveBiosFanControlConfigs(cpuOptPlacement.ChipModel,
                    cpuOptPlacement.Index, out pCurrentMode, out currentStopEnable);
                cpuOptPlacement.Mode = pCurrentMode;
                pFanControlPlacements.Add(cpuOptPlacement);
            }
            if (pwm6FunctionType != FanHeaderFunctionTypes.Empty)
            {
                // As with PWM4, the initializer title is always replaced: PUMP gives System4Pump,
                // and anything else non-Empty gives System4.
                system4Placement = new FanControlPlacement
                {
                    Index = 5,
                    FanTachometerInputIndex = 5,
                    Title = "System 4",
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.Auto,
                    TemperatureInputIndex = 0
                };
                if (pwm6FunctionType != FanHeaderFunctionTypes.System &&
                    pwm6FunctionType == FanHeaderFunctionTypes.PUMP)
                {
                    system4Placement.Title
                        = IntelFanNameGenerator.ToTitle(FanPositions.System4Pump);
                }
                else
                {
                    system4Placement.Title
                        = IntelFanNameGenerator.ToTitle(FanPositions.System4);
                }
                this.RetrieveBiosFanControlConfigs(system4Placement.ChipModel,
                    system4Placement.Index, out pCurrentMode, out currentStopEnable);
                system4Placement.Mode = pCurrentMode;
                pFanControlPlacements.Add(system4Placement);
            }
        }

        /// <summary>
        /// Appends three IT8695E headers at per-chip indexes 0 to 2. The list is cleared only when
        /// bClearOutputList is true, and Get always passes false so these follow the IT8689E
        /// entries.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            FanControlPlacement system5Placement = null;
            FanControlPlacement system6Placement = null;
            FanControlPlacement system4Placement = null;
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.Auto;
            bool currentStopEnable = false;
            ChipModels chipModel = ChipModels.IT8695E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            if (bClearOutputList && pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            // The two pump headers at indexes 0 and 1 read temperature input 2. The System4 header
            // at index 2 reads input 8.
            system5Placement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title
                 = IntelFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 2
            };
            this.RetrieveBiosFanControlConfigs(system5Placement.ChipModel,
                system5Placement.Index, out pCurrentMode, out currentStopEnable);
            system5Placement.Mode = pCurrentMode;
            pFanControlPlacements.Add(system5Placement);
            system6Placement = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title
                 = IntelFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 2
            };
            this.RetrieveBiosFanControlConfigs(system6Placement.ChipModel,
                system6Placement.Index, out pCurrentMode, out currentStopEnable);
            system6Placement.Mode = pCurrentMode;
            pFanControlPlacements.Add(system6Placement);
            // This is the same IT8695E header (index 2, temperature input 8) that
            // Init1FanControl4IT8792 adds alone.
            system4Placement = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 8
            };
            this.RetrieveBiosFanControlConfigs(system4Placement.ChipModel,
                system4Placement.Index, out pCurrentMode, out currentStopEnable);
            system4Placement.Mode = pCurrentMode;
            pFanControlPlacements.Add(system4Placement);
        }

        /// <summary>
        /// Appends only the IT8695E header at per-chip index 2, not index 0. It has the same index,
        /// title and temperature input as the third entry of Init3FanControl4IT8792.
        /// </summary>
        protected void Init1FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList)
        {
            FanControlPlacement system4Placement = null;
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.Auto;
            bool currentStopEnable = false;
            ChipModels chipModel = ChipModels.IT8695E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            if (bClearOutputList && pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            system4Placement = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = IntelFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 8
            };
            this.RetrieveBiosFanControlConfigs(system4Placement.ChipModel,
                system4Placement.Index, out pCurrentMode, out currentStopEnable);
            system4Placement.Mode = pCurrentMode;
            pFanControlPlacements.Add(system4Placement);
        }

        /// <summary>
        /// Appends up to two IT5701 headers at per-chip indexes 0 and 1. Each is added only when
        /// its PWM function type is not Empty, and the type otherwise does not change the pump
        /// titles.
        /// </summary>
        protected void Init2FanControl4IT5701(ref List<FanControlPlacement> pFanControlPlacements, bool bClearOutputList,
            FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType)
        {
            FanControlPlacement system7Placement = null;
            FanControlPlacement system8Placement = null;
            FanSpeedControlModes pCurrentMode = FanSpeedControlModes.Auto;
            bool currentStopEnable = false;
            ChipModels chipModel = ChipModels.IT5701;
            if (pFanControlPlacements == null)
            {
                return;
            }
            if (bClearOutputList && pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            if (pwm1FunctionType != FanHeaderFunctionTypes.Empty)
            {
                // Both IT5701 headers read temperature input 2 and always carry pump titles
                // (System7Pump and System8Pump).
                system7Placement = new FanControlPlacement
                {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    Title
                         = IntelFanNameGenerator.ToTitle(FanPositions.System7Pump),
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.Auto,
                    TemperatureInputIndex = 2
                };
                this.RetrieveBiosFanControlConfigs(system7Placement.ChipModel,
                    system7Placement.Index, out pCurrentMode, out currentStopEnable);
                system7Placement.Mode = pCurrentMode;
                pFanControlPlacements.Add(system7Placement);
            }
            if (pwm2FunctionType != FanHeaderFunctionTypes.Empty)
            {
                system8Placement = new FanControlPlacement
                {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    Title
                         = IntelFanNameGenerator.ToTitle(FanPositions.System8Pump),
                    ChipModel = chipModel,
                    Mode = FanSpeedControlModes.Auto,
                    TemperatureInputIndex = 2
                };
                this.RetrieveBiosFanControlConfigs(system8Placement.ChipModel,
                    system8Placement.Index, out pCurrentMode, out currentStopEnable);
                system8Placement.Mode = pCurrentMode;
                pFanControlPlacements.Add(system8Placement);
            }
        }

        /// <summary>
        /// Maps the bound group identifier to the four interface-initialisation flags. Every
        /// branch, the default included, requests the first Super I/O. The H2RAM flags are set only
        /// for the identifiers whose layouts in Get include IT8695E or IT5701 headers.
        /// </summary>
        private void RetrieveInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag,
            out bool pbInitSecondSuperIOFlag, out bool pbInitH2RamIT57xxFlag)
        {
            // All outputs start false, so a case that assigns only some of them leaves the rest
            // false. For example, the eight IT8689E-only identifiers never touch the second Super
            // I/O or IT57xx flags.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            pbInitH2RamIT57xxFlag = false;
            MotherboardGroupIdentification healthNumber = base.HealthNumber;
            switch ((ulong)healthNumber)
            {
                // These four identifiers are the ones whose layouts include the IT5701 headers, so
                // they alone request the IT57xx H2RAM path as well.
                case 1896483082ul:
                case 1896483083ul:
                case 1913260299ul:
                case 1930037515ul:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    pbInitH2RamIT57xxFlag = true;
                    break;
                // These identifiers add IT8695E headers but no IT5701 ones, so they need the
                // IT87xx H2RAM path without the IT57xx one.
                case 1879574795ul:
                case 1896220939ul:
                case 1896352011ul:
                case 1913129227ul:
                case 1929906443ul:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;
                case 1879180295ul:
                case 1879245831ul:
                case 1879246343ul:
                case 1879311367ul:
                case 1879311879ul:
                case 1879377415ul:
                case 1879442951ul:
                case 1912931847ul:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    break;
                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        /// <summary>
        /// The supported set is 17 identifiers. It is the same set that Get and
        /// RetrieveInitializeFlag handle case by case, so a new board must be added to all three
        /// switches.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool result;
            switch ((ulong)healthNumber)
            {
                case 1879180295ul:
                case 1879245831ul:
                case 1879246343ul:
                case 1879311367ul:
                case 1879311879ul:
                case 1879377415ul:
                case 1879442951ul:
                case 1879574795ul:
                case 1896220939ul:
                case 1896352011ul:
                case 1896483082ul:
                case 1896483083ul:
                case 1912931847ul:
                case 1913129227ul:
                case 1913260299ul:
                case 1929906443ul:
                case 1930037515ul:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        private bool InitITH2RamSmartFanLowTemperatureTriggerObject()
        {
            return false;
        }

        /// <summary>
        /// Finds the BIOS mode and stop-enable setting for one header. The outputs are reset to
        /// Auto and false first, so every early return still hands back defined values. The method
        /// fills the two shared cache lists on first use, maps the chip model and per-chip index to
        /// a physical index, and reads both lists at that position.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex,
    out FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool result = false;
            int fanControlPhysicalIndex = 0;

            pCurrentMode = FanSpeedControlModes.Auto;
            pCurrentStopEnable = false;

            result = this.InitITH2RamSmartFanLowTemperatureTriggerObject();
            if (!result)
                return result;

            // The cache lists are created lazily on first use and then kept by the instance across
            // calls.
            if (m_biosFanControlModeList == null)
                m_biosFanControlModeList = new List<int>();
            if (m_biosFanControlStopEnableList == null)
                m_biosFanControlStopEnableList = new List<bool>();

            // The cache is refilled only while the mode list is empty. Once it holds entries,
            // later headers reuse the same values without reading again.
            if (m_biosFanControlModeList.Count == 0)
            {
                RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList,
                    ref m_biosFanControlStopEnableList);
            }

            if (m_biosFanControlModeList.Count == 0)
                return result;
            if (m_biosFanControlStopEnableList.Count == 0)
                return result;

            // A per-chip index is not a position in the cached lists. The converter translates the
            // pair (for example IT8695E, 2) into the shared physical slot, and -1 means the pair
            // has no slot.
            fanControlPhysicalIndex
             = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel,
                targetFanControlIndex);
            if (fanControlPhysicalIndex == -1)
                return result;

            // Each list is bounds-checked on its own. If one list is shorter, that output keeps
            // its default while the other is still read, and the method still returns true.
            if (fanControlPhysicalIndex < this.m_biosFanControlModeList.Count)
            {
                pCurrentMode = FanControlModeConvertor.To(this.m_biosFanControlModeList[fanControlPhysicalIndex]);
            }
            if (fanControlPhysicalIndex < this.m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable
                 = this.m_biosFanControlStopEnableList[fanControlPhysicalIndex];
            }

            result = true;
            return result;
        }

        /// <summary>
        /// Loader for the two cache lists, passed by reference so it could replace them. The caller
        /// checks both counts afterwards and gives up if either is empty.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList,
            ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// Raw BIOS mode values indexed by physical fan-control slot and converted through
        /// FanControlModeConvertor when read. The instance fills it at most once, while it is
        /// empty, and shares it across all placement builders.
        /// </summary>
        private List<int> m_biosFanControlModeList;

        /// <summary>
        /// Stop-enable flags kept parallel to the mode list and read at the same physical index.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;
    }
}
