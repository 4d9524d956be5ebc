/*
 * Builds the list of fan control placements for a fixed set of motherboard group ids. Each
 * placement ties together a fan index, a tachometer input, a temperature input, a title and a chip
 * model. The constructor decides support and input counts from the id, GetInitializeFlag tells the
 * caller which hardware paths to initialize, and Get picks builder methods for each id. Every
 * builder replaces each placement's Mode with a value read from BIOS through
 * RetrieveBiosFanControlConfigs, which finds an H2RAM multi-curve object on first use and caches
 * the BIOS lists in fields shared by all builders. IT8688 builders clear the list and IT8792
 * builders append to it, so the order of calls in Get matters.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

using FanHeaderFunctionTypes = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanHeaderFunctionTypes;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// Derives from the Intel base placement class and fills the properties it exposes, such as
    /// IsSupported, GroupNumber, HealthNumber and the input counts, for ids that CheckSupport
    /// accepts.
    /// </summary>
    internal class Intel490SeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        /// <summary>
        /// Holds the object found through IT8XXXFinder on the first BIOS lookup. It stays null
        /// until a lookup sets it; once set, every later call reuses it.
        /// </summary>
        private ITH2RamSmartFanMultiCurveFanStop m_smartFanMultiCurveLowTemperatureTriggerManager;
        /// <summary>
        /// Cached BIOS fan control mode values, indexed by physical fan control index. They are
        /// filled on the first successful read and shared by every placement builder.
        /// </summary>
        private List<int> m_biosFanControlModeList;
        /// <summary>
        /// Cached BIOS stop-enable flags, indexed the same way as the mode list and filled by the
        /// same read.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;
        //@ Ctors. -----------------------------------------------------------------------------------
        public Intel490SeriesFanControlPlacementManagement() : this(MotherboardGroupIdentification.INVALID)
        {


        }

        /// <summary>
        /// When CheckSupport rejects the id, the constructor returns right after setting
        /// IsSupported. GroupNumber, HealthNumber and all counts then keep their defaults, and the
        /// public methods below check IsSupported before using them.
        /// </summary>
        public Intel490SeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            IsSupported = CheckSupport(healthNumber);

            if (IsSupported == false)
            {
                return;
            }
            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
            MotherboardGroupIdentificationBasicDescription pHealthNumberBasicDescription = null;
            // The parser fills a basic description from the numeric group id, and the counts below
            // are copied from that description.
            MotherboardGroupBasicParser.ToDescription(GroupNumber , out pHealthNumberBasicDescription);
            FanControlCount = pHealthNumberBasicDescription.FanControlCount;
            FanTachometerInputCount = pHealthNumberBasicDescription.FanControlCount;
            TemperatureInputCount = pHealthNumberBasicDescription.TemperatureInputCount;
        }

        /// <summary>
        /// Tells the caller which chips to initialize before it uses the placements. All three
        /// flags start false and stay false for an unsupported instance. For the ids listed here,
        /// the first Super I/O flag is set in every branch and the second Super I/O flag is never
        /// set. Only the first group of seven ids also requests H2RAM.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            if (IsSupported == false)
            {
                return;
            }
            MotherboardGroupIdentification healthNumber = HealthNumber;
            // Example: 0x6306090B falls in the first group, so it requests both the first Super
            // I/O and H2RAM. 0x60020407 falls in the second group and requests only the first
            // Super I/O.
            switch ((ulong)healthNumber)
            {
                case 0x6008090B:
                case 0x6108090A:
                case 0x6208090B:
                case 0x6306090B:
                case 0x6308090B:
                case 0x6406090B:
                case 0x6508090B:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;
                // This group does not assign the second Super I/O flag, so it keeps the false
                // value set at method entry.
                case 0x60020407:
                case 0x60030407:
                case 0x60040407:
                case 0x60040607:
                case 0x60050607:
                case 0x61020407:
                case 0x61050607:
                case 0x63030607:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    break;
                // Any id not listed above requests only the first Super I/O, the same as the
                // second group.
                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        //@ Methods ----------------------------------------------------------------------------------
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // Default chip passed to the two-fan builder. Only the 0x61020407 case replaces it.
            ChipModels bSuperIoModel = ChipModels.IT8688E;
            if (pTargetFanControlPlacements == null)
            {
                return;
            }
            // The list is emptied before the support check, so an unsupported instance hands back
            // an empty list rather than stale entries. A null list is left alone and nothing is
            // done.
            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }
            if (IsSupported == false)
            {
                return;
            }
            MotherboardGroupIdentification healthNumber = HealthNumber;
            // Every id that CheckSupport accepts has a case here, so a supported instance always
            // gets at least two placements.
            switch ((ulong)healthNumber)
            {
                case 0x60020407:
                    Init2FanControl4IT868x(bSuperIoModel, ref pTargetFanControlPlacements);
                    break;
                case 0x60030407:
                    Init3FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SystemFan);
                    break;
                case 0x60040407:
                case 0x60040607:
                    Init4FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SystemFan);
                    break;
                case 0x60050607:
                    // 0x60050607 passes CPU_OPT as the fifth header's function, so that header is
                    // titled CPU OPT.
                    Init5FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SystemFan, FanHeaderFunctionTypes.SystemFan, FanHeaderFunctionTypes.CPU_OPT);
                    break;
                case 0x6008090B:
                case 0x6108090A:
                case 0x6208090B:
                case 0x6308090B:
                case 0x6508090B:
                    // The IT8688 builder clears the list and adds five placements, then the IT8792
                    // builder appends three more. Reversing the two calls would leave only the
                    // five IT8688 entries, because the IT8792 builder returns on an empty list and
                    // the IT8688 builder clears. Result: 8 entries, Index 0 to 4 on IT8688E and
                    // Index 0 to 2 on IT8792E.
                    Init5FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SystemFan, FanHeaderFunctionTypes.SystemFan, FanHeaderFunctionTypes.CPU_OPT);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements);
                    break;
                case 0x61020407:
                    // Uses the same two-fan layout as 0x60020407 but tags both placements IT8689E,
                    // which changes the chip model used in the BIOS physical-index lookup.
                    bSuperIoModel = ChipModels.IT8689E;
                    Init2FanControl4IT868x(bSuperIoModel, ref pTargetFanControlPlacements);
                    break;
                case 0x61050607:
                    // Passing SystemFan as the CPU OPT function gives the fifth header the System
                    // 4 title instead of CPU OPT.
                    Init5FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SystemFan, FanHeaderFunctionTypes.SystemFan, FanHeaderFunctionTypes.SystemFan);
                    break;
                case 0x63030607:
                    // PWR_FAN makes the builder title the third placement System2A2B.
                    Init3FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.PWR_FAN);
                    break;
                case 0x6306090B:
                case 0x6406090B:
                    // Same append order as above: three IT8688 entries, then three IT8792 entries,
                    // six in total.
                    Init3FanControl4IT8688W480(ref pTargetFanControlPlacements);
                    Init3FanControl4IT8792W480(ref pTargetFanControlPlacements);
                    break;
            }
        }

        /// <summary>
        /// Clears the list and adds five IT8688E placements with Index and tachometer input 0 to 4.
        /// CPU and CPU OPT use temperature input 2, and the system headers use input 0. The Mode
        /// values in the initializers are replaced right after each one by the mode read from BIOS.
        /// </summary>
        protected void Init5FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan2FunctionType, FanHeaderFunctionTypes newSystemFan3FunctionType, FanHeaderFunctionTypes newCpuOptFunctionType)
        {
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.FullSpeed;
            bool bStopEnable = false;
            FanControlPlacement pTargetFanControlPlacement = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;
            FanControlPlacement pTargetFanControlPlacement3 = null;
            FanControlPlacement pTargetFanControlPlacement4 = null;
            FanControlPlacement pTargetFanControlPlacement5 = null;
            ChipModels bSuperIoModel = ChipModels.IT8688E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            pTargetFanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = ("CPU"),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.ManualControlProgram,
                TemperatureInputIndex = 2
            };
            // RetrieveBiosFanControlConfigs always assigns its out mode and falls back to
            // FullSpeed when the lookup fails, so the ManualControlProgram set above does not
            // survive the next line.
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement.ChipModel, pTargetFanControlPlacement.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement);
            pTargetFanControlPlacement2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System1)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement2.ChipModel, pTargetFanControlPlacement2.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement2.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement2);
            pTargetFanControlPlacement3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System2)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement3.ChipModel, pTargetFanControlPlacement3.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement3.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement3);
            // The literal title set here is always replaced by one of the two branches below.
            pTargetFanControlPlacement4 = new FanControlPlacement
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                Title = "System 3 Pump",
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            // The condition is true for every value except SystemFan_Pump, so the title is System3
            // unless SystemFan_Pump is passed. Every caller in Get passes SystemFan here, so this
            // header is titled System 3 in all of them.
            if (newSystemFan3FunctionType == FanHeaderFunctionTypes.SystemFan || newSystemFan3FunctionType != FanHeaderFunctionTypes.SystemFan_Pump)
            {
                pTargetFanControlPlacement4.Title = (IntelFanNameGenerator.ToTitle(FanPositions.System3));
            }
            else
            {
                pTargetFanControlPlacement4.Title = (IntelFanNameGenerator.ToTitle(FanPositions.System3Pump));
            }
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement4.ChipModel, pTargetFanControlPlacement4.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement4.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement4);
            // The CPU OPT header reads temperature input 2, the same input as the CPU fan at index
            // 0.
            pTargetFanControlPlacement5 = new FanControlPlacement
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = "CPU OPT",
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 2
            };
            // The title is CPUOPT for any value except SystemFan, which gives System4 instead.
            if (newCpuOptFunctionType != FanHeaderFunctionTypes.SystemFan)
            {
                pTargetFanControlPlacement5.Title = (IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT));
            }
            else
            {
                pTargetFanControlPlacement5.Title = (IntelFanNameGenerator.ToTitle(FanPositions.System4));
            }
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement5.ChipModel, pTargetFanControlPlacement5.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement5.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement5);
        }

        /// <summary>
        /// Clears the list and builds the same first four placements as the five-fan builder,
        /// without the CPU OPT header at index 4.
        /// </summary>
        protected void Init4FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan3FunctionType)
        {
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.FullSpeed;
            bool bStopEnable = false;
            FanControlPlacement pTargetFanControlPlacement = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;
            FanControlPlacement pTargetFanControlPlacement3 = null;
            FanControlPlacement pTargetFanControlPlacement4 = null;
            ChipModels bSuperIoModel = ChipModels.IT8688E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            pTargetFanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = ("CPU"),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.ManualControlProgram,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement.ChipModel, pTargetFanControlPlacement.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement);
            pTargetFanControlPlacement2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System1)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement2.ChipModel, pTargetFanControlPlacement2.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement2.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement2);
            pTargetFanControlPlacement3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System2)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement3.ChipModel, pTargetFanControlPlacement3.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement3.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement3);
            pTargetFanControlPlacement4 = new FanControlPlacement
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                Title = "System 3 Pump",
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            // Same rule as in the five-fan builder: System3 unless SystemFan_Pump is passed.
            if (newSystemFan3FunctionType == FanHeaderFunctionTypes.SystemFan || newSystemFan3FunctionType != FanHeaderFunctionTypes.SystemFan_Pump)
            {
                pTargetFanControlPlacement4.Title = (IntelFanNameGenerator.ToTitle(FanPositions.System3));
            }
            else
            {
                pTargetFanControlPlacement4.Title = (IntelFanNameGenerator.ToTitle(FanPositions.System3Pump));
            }
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement4.ChipModel, pTargetFanControlPlacement4.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement4.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement4);
        }

        /// <summary>
        /// Clears the list and adds three IT8688E placements: CPU, System1, and a header at index 2
        /// whose title depends on newPwm3FunctionType.
        /// </summary>
        protected void Init3FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newPwm3FunctionType)
        {
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.FullSpeed;
            bool bStopEnable = false;
            FanControlPlacement pTargetFanControlPlacement = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;
            FanControlPlacement pTargetFanControlPlacement3 = null;
            ChipModels bSuperIoModel = ChipModels.IT8688E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            pTargetFanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = ("CPU"),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.ManualControlProgram,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement.ChipModel, pTargetFanControlPlacement.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement);
            pTargetFanControlPlacement2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System1)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement2.ChipModel, pTargetFanControlPlacement2.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement2.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement2);
            pTargetFanControlPlacement3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System2)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            // True for every value except PWR_FAN, which keeps the System2 title; only PWR_FAN
            // switches it to System2A2B. Example: 0x60030407 passes SystemFan and gets System2,
            // while 0x63030607 passes PWR_FAN and gets System2A2B.
            if (newPwm3FunctionType == FanHeaderFunctionTypes.SystemFan || newPwm3FunctionType != FanHeaderFunctionTypes.PWR_FAN)
            {
                pTargetFanControlPlacement3.Title = (IntelFanNameGenerator.ToTitle(FanPositions.System2));
            }
            else
            {
                pTargetFanControlPlacement3.Title = (IntelFanNameGenerator.ToTitle(FanPositions.System2A2B));
            }
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement3.ChipModel, pTargetFanControlPlacement3.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement3.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement3);
        }

        /// <summary>
        /// Clears the list and adds three IT8688E placements. Index 2 is the CPU OPT header on
        /// temperature input 2 rather than a system fan. Get always follows this call with the
        /// IT8792 W480 builder.
        /// </summary>
        protected void Init3FanControl4IT8688W480(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.FullSpeed;
            bool bStopEnable = false;
            FanControlPlacement pTargetFanControlPlacement = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;
            FanControlPlacement pTargetFanControlPlacement3 = null;
            ChipModels bSuperIoModel = ChipModels.IT8688E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            pTargetFanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = ("CPU"),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.ManualControlProgram,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement.ChipModel, pTargetFanControlPlacement.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement);
            pTargetFanControlPlacement2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System1)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement2.ChipModel, pTargetFanControlPlacement2.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement2.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement2);
            pTargetFanControlPlacement3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.CPUOPT)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement3.ChipModel, pTargetFanControlPlacement3.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement3.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement3);
        }

        /// <summary>
        /// Clears the list and adds two placements, CPU and System1, both on the chip chosen below.
        /// </summary>
        protected void Init2FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.FullSpeed;
            bool bStopEnable = false;
            FanControlPlacement pTargetFanControlPlacement = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;
            ChipModels chipModel = ChipModels.IT8688E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }
            // IT8688E is kept when the argument is Unknown or already IT8688E. Any other model
            // replaces it, for example IT8689E from the 0x61020407 case.
            if (superIoModel != ChipModels.Unknown && superIoModel != chipModel)
            {
                chipModel = superIoModel;
            }
            pTargetFanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = ("CPU"),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.ManualControlProgram,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement.ChipModel, pTargetFanControlPlacement.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement);
            pTargetFanControlPlacement2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System1)),
                ChipModel = chipModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement2.ChipModel, pTargetFanControlPlacement2.Index, out fanSpeedControlMode, out bStopEnable);
            pTargetFanControlPlacement2.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement2);
        }

        /// <summary>
        /// Appends three IT8792E placements to a list that already holds another chip's placements.
        /// Indexes restart at 0 because ChipModel tells the two chips apart in the BIOS
        /// physical-index lookup.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanControlPlacement fanControlPlacement = null;
            FanControlPlacement fanControlPlacement2 = null;
            FanControlPlacement fanControlPlacement3 = null;
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.FullSpeed;
            bool bStopEnable = false;
            ChipModels bSuperIoModel = ChipModels.IT8792E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            // Returns without adding anything when the list is empty, so this builder only extends
            // a list an IT8688 builder has already filled.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            fanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System6Pump)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0x2
            };
            RetrieveBiosFanControlConfigs(fanControlPlacement.ChipModel, fanControlPlacement.Index, out fanSpeedControlMode, out bStopEnable);
            fanControlPlacement.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(fanControlPlacement);

            fanControlPlacement2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System5Pump)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0x2
            };
            RetrieveBiosFanControlConfigs(fanControlPlacement2.ChipModel, fanControlPlacement2.Index, out fanSpeedControlMode, out bStopEnable);
            fanControlPlacement2.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(fanControlPlacement2);

            // Unlike the two pump headers above, this header uses temperature input 0x8.
            fanControlPlacement3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System4)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0x8
            };
            RetrieveBiosFanControlConfigs(fanControlPlacement3.ChipModel, fanControlPlacement3.Index, out fanSpeedControlMode, out bStopEnable);
            fanControlPlacement3.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(fanControlPlacement3);
        }

        /// <summary>
        /// Same structure and guards as the other IT8792 builder, but the titles are System3Pump,
        /// System4Pump and System2.
        /// </summary>
        protected void Init3FanControl4IT8792W480(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanControlPlacement fanControlPlacement = null;
            FanControlPlacement fanControlPlacement2 = null;
            FanControlPlacement fanControlPlacement3 = null;
            FanSpeedControlModes fanSpeedControlMode = FanSpeedControlModes.FullSpeed;
            bool bStopEnable = false;
            ChipModels bSuperIoModel = ChipModels.IT8792E;
            if (pFanControlPlacements == null)
            {
                return;
            }
            // Same empty-list guard: this builder must run after an IT8688 builder has filled the
            // list.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            fanControlPlacement = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System3Pump)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0x2
            };
            RetrieveBiosFanControlConfigs(fanControlPlacement.ChipModel, fanControlPlacement.Index, out fanSpeedControlMode, out bStopEnable);
            fanControlPlacement.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(fanControlPlacement);

            fanControlPlacement2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System4Pump)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0x2
            };
            RetrieveBiosFanControlConfigs(fanControlPlacement2.ChipModel, fanControlPlacement2.Index, out fanSpeedControlMode, out bStopEnable);
            fanControlPlacement2.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(fanControlPlacement2);

            fanControlPlacement3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = (IntelFanNameGenerator.ToTitle(FanPositions.System2)),
                ChipModel = bSuperIoModel,
                Mode = FanSpeedControlModes.FullSpeed,
                TemperatureInputIndex = 0x8
            };
            RetrieveBiosFanControlConfigs(fanControlPlacement3.ChipModel, fanControlPlacement3.Index, out fanSpeedControlMode, out bStopEnable);
            fanControlPlacement3.Mode = fanSpeedControlMode;
            pFanControlPlacements.Add(fanControlPlacement3);
        }

        /// <summary>
        /// Gate used by the constructor. The same fifteen ids appear in Get, and any other id
        /// yields false.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool result = false;
            switch ((ulong)healthNumber)
            {
                case 0x60020407:
                case 0x60030407:
                case 0x60040407:
                case 0x60040607:
                case 0x60050607:
                case 0x6008090B:
                case 0x61020407:
                case 0x61050607:
                case 0x6108090A:
                case 0x6208090B:
                case 0x63030607:
                case 0x6306090B:
                case 0x6308090B:
                case 0x6406090B:
                case 0x6508090B:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sets up the multi-curve object on first use. It returns true at once when the field is
        /// already set. Otherwise it creates an H2OFFLINE finder; a null finder returns false, and
        /// an exception from creation or Find is caught and reported as false.
        /// </summary>
        private bool InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
        {
            bool result = false;
            IT8XXXFinder it8XXXFinder = null;
            if (m_smartFanMultiCurveLowTemperatureTriggerManager != null)
            {
                result = true;
            }
            else
            {
                try
                {
                    it8XXXFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.H2OFFLINE);
                    if (it8XXXFinder == null)
                    {
                        return result;
                    }
                    // Find writes the shared field through its out parameter. The method returns
                    // true without checking that field; a null object is rejected later in the
                    // list reader, and the next call tries the finder again.
                    it8XXXFinder.Find(out m_smartFanMultiCurveLowTemperatureTriggerManager);
                    result = true;
                }
                catch
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up the BIOS mode and stop flag for one per-chip fan control index. The out values
        /// start as FullSpeed and false. The method returns false only when the multi-curve object
        /// cannot be set up. When the lists are empty or the index has no mapping, it returns true
        /// and leaves the defaults in place.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool bRet = false;
            int physicalIndex = 0;
            pCurrentMode = FanSpeedControlModes.FullSpeed;
            pCurrentStopEnable = false;
            bRet = InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();
            if (bRet == false)
            {
                return bRet;
            }
            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<int>();
            }
            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<bool>();
            }
            // BIOS lists are read only while the cached mode list is empty, so after one
            // successful read every later placement reuses the cache. A failed read clears the
            // mode list, so the next call tries again.
            if (m_biosFanControlModeList.Count == 0)
            {
                if (false == RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList))
                {
                    m_biosFanControlModeList.Clear();
                }
            }
            if (m_biosFanControlModeList.Count == 0)
            {
                return bRet;
            }
            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return bRet;
            }
            // FanStopValueConverter maps the chip model and per-chip index to a position in the
            // BIOS lists. A result of -1 means there is no mapping, and the defaults are kept.
            physicalIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (physicalIndex == -1)
            {
                return bRet;
            }
            // Each list is bounds-checked on its own, so a short list keeps its default while the
            // other value may still be set. Example: physical index 3 with a three-entry mode list
            // keeps FullSpeed.
            if (physicalIndex < m_biosFanControlModeList.Count)
            {
                // FanControlModeConvertor turns the raw BIOS integer into a FanSpeedControlModes
                // value.
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[physicalIndex]);
            }
            if (physicalIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[physicalIndex];
            }
            bRet = true;
            return bRet;
        }

        /// <summary>
        /// Clears both lists and refills them from the multi-curve object. It returns false when
        /// either list is null, when the object is null or reports no support, or when a read
        /// fails. The mode list is read first, and the stop-enable flags are read only if that read
        /// succeeds.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            bool bRet = false;
            if (pCurrentBiosFanControlModeList == null)
            {
                return bRet;
            }
            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }
            if (pCurrentBiosFanControlStopEnableList == null)
            {
                return bRet;
            }
            if (pCurrentBiosFanControlStopEnableList.Count > 0)
            {
                pCurrentBiosFanControlStopEnableList.Clear();
            }
            if (m_smartFanMultiCurveLowTemperatureTriggerManager == null)
            {
                return bRet;
            }
            if (m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported == false)
            {
                return bRet;
            }
            bRet = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);
            if (bRet == false)
            {
                return bRet;
            }
            bRet = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);
            return bRet;
        }
    }
}
