/*
 * Builds the list of fan-control placements for a fixed set of mainboard group identifiers: title,
 * chip model, tachometer input, temperature input and speed mode for each header. The constructor
 * accepts an identifier only if CheckSupport lists it, and each later public call checks
 * IsSupported first. Get picks a layout per identifier and calls one of the IT868x builders, which
 * clear the list and fill the first chip's headers; two identifiers then call the IT8792 builder,
 * which appends three more headers. Only that builder reads BIOS fan modes, through a lazily
 * created H2RAM multi-curve object whose results are cached in two lists. GetInitializeFlag
 * requests H2RAM initialization for exactly those two identifiers.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    /// <summary>
    ///  AMD AM4 B550 series
    /// </summary>
    internal class AmdAm4B550SeriesFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
    {
        /// <summary>
        /// Created on first use by InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject and
        /// then reused, so at most one finder is created per instance.
        /// </summary>
        private IT8XXXFinder m_superioFinder = null;
        /// <summary>
        /// Filled by the finder's Find call. Once it is set, the init method returns true at once
        /// and the finder is no longer consulted.
        /// </summary>
        private ITH2RamSmartFanMultiCurveFanStop m_smartFanMultiCurveLowTemperatureTriggerManager = null;

        /// <summary>
        /// Raw BIOS mode values, indexed by physical fan-control index. They are read once and
        /// reused by every RetrieveBiosFanControlConfigs call; an empty list means the values were
        /// not read yet or the read failed, and it triggers another read.
        /// </summary>
        private List<int> m_biosFanControlModeList = null;
        /// <summary>
        /// Stop-enable flags in the same physical index order as the mode list, filled by the same
        /// read.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList = null;

        /// <summary>
        /// An unsupported identifier returns at once, so GroupNumber, HealthNumber and the counts
        /// keep their defaults and the public methods later return without output. For a supported
        /// identifier, the counts come from the description that MotherboardGroupBasicParser
        /// produces for the numeric group value.
        /// </summary>
        public AmdAm4B550SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription rInformation = null;

            IsSupported = CheckSupport(healthNumber);
            if (IsSupported == false)
            {
                return;
            }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;

            // GroupNumber must be assigned before this call, because the parser works from the
            // numeric form of the identifier, not from HealthNumber.
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out rInformation);

            FanControlCount = rInformation.FanControlCount;
            // The tachometer-input count is set from the same FanControlCount value as the control
            // count.
            FanTachometerInputCount = rInformation.FanControlCount;
            TemperatureInputCount = rInformation.TemperatureInputCount;            
        }
        
        /// <summary>
        /// Reports which chips the caller must initialize before placements are used. All three
        /// flags start false, so an unsupported instance asks for nothing.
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

            // Get adds IT8792 headers only for these two identifiers, and those headers read BIOS
            // modes through the H2RAM object, so H2RAM initialization is requested only here.
            // Every other supported identifier needs only the first Super I/O chip.
            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.B450MA_UD4H_NGK_DMXKXCXNEa1909FW:
                case AmdMotherboardGroupIdentification.B550_I_SELTEVIA_PRO_AX_NGK_DMXkXdXNu1906FW:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;
                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        /// <summary>
        /// Replaces the contents of the caller's list with the placements for HealthNumber. A null
        /// list is left alone. A non-null list is cleared before the support check, so an
        /// unsupported instance, or an identifier without a case, yields an empty list.
        /// </summary>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // Defaults shared by all cases: chip IT8688E and System1 for every first-chip header.
            // Each case overrides only the values that differ before passing them to a builder.
            ChipModels sFirstSuperIoModel = ChipModels.IT8688E;
            FanHeaderFunctionTypes nFirst1FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes nFirst2FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes nFirst3FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes nFirst4FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes nFirst5FunctionType = FanHeaderFunctionTypes.System1;
            FanHeaderFunctionTypes nFirst6FunctionType = FanHeaderFunctionTypes.System1;
            // These are read only by the IT8792 case. Neither value matches System5Pump3Pin, so
            // those headers keep their default pump titles.
            FanHeaderFunctionTypes nSecond1FunctionType = FanHeaderFunctionTypes.System2Pump3Pin;
            FanHeaderFunctionTypes nSecond2FunctionType = FanHeaderFunctionTypes.System2Pump3Pin;

            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            // Any non-null list is cleared here, and the IT868x builders clear it again, so
            // entries from an earlier call never remain.
            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            if (IsSupported == false)
            {
                return;
            }

            // Each of the ten identifiers accepted by CheckSupport has a case here; the default
            // branch leaves the list empty.
            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.B550_I_SELTEVIA_PRO_AX_NGK_DMXKXCXNEa1909FW:
                    // Yields three entries on IT8688E: CPU, System 1 and System 2.
                    Init3FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType);
                    break;
                case AmdMotherboardGroupIdentification.B550M_GAMING_A_NGK_DMXKXCXNEa1909FW:
                    Init5FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType, nFirst3FunctionType, nFirst4FunctionType);
                    break;
                // RESERVED lands in Init6's System 2 switch, which treats it like any non-PCH
                // value. nFirst5 stays System1, so the sixth header is added and the result is six
                // entries on IT8689E.
                case AmdMotherboardGroupIdentification.A520M_H_2_NGK_DMXKXCXNc1909FW:
                    sFirstSuperIoModel = ChipModels.IT8689E;
                    nFirst2FunctionType = FanHeaderFunctionTypes.RESERVED;
                    Init6FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType, nFirst3FunctionType, nFirst4FunctionType, nFirst5FunctionType);
                    break;
                case AmdMotherboardGroupIdentification.B550M_DS3H_AC_NGK_DMXKXCXNkw1912FW:
                    sFirstSuperIoModel = ChipModels.IT8689E;
                    Init6FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType, nFirst3FunctionType, nFirst4FunctionType, nFirst5FunctionType);
                    break;
                case AmdMotherboardGroupIdentification.B450MA_UD4H_NGK_DMXKXCXNEa1909FW:
                case AmdMotherboardGroupIdentification.B550_I_SELTEVIA_PRO_AX_NGK_DMXkXdXNu1906FW:
                    // The IT868x builder must run first: it clears the list, and
                    // Init3FanControl4IT8792 returns without adding anything when the list is
                    // empty. Together they give eight entries, five on IT8688E and three on
                    // IT8792.
                    Init5FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType, nFirst3FunctionType, nFirst4FunctionType);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, nFirst6FunctionType, nSecond1FunctionType, nSecond2FunctionType);
                    break;
                case AmdMotherboardGroupIdentification.A520M_H_2_NGK_DMXKXCXNc1907FW:
                    sFirstSuperIoModel = ChipModels.IT8689E;
                    nFirst2FunctionType = FanHeaderFunctionTypes.RESERVED;
                    // Here RESERVED is the third header's type in Init3FanControl4IT868x, which
                    // skips that header, so only CPU and System 1 are added.
                    Init3FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType);
                    break;
                case AmdMotherboardGroupIdentification.A520I_AC_NGK_DMXkXdXNuLw1906FW:
                    sFirstSuperIoModel = ChipModels.IT8689E;
                    Init3FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType);
                    break;
                case AmdMotherboardGroupIdentification.B450MA_UD4H_NGK_DMXKXCXNEa1907FW:
                    sFirstSuperIoModel = ChipModels.IT8689E;
                    // Passed as Init4's third-header type, this makes the third entry a System 2
                    // pump header with temperature input 5. The other header types stay System1,
                    // giving four entries.
                    nFirst2FunctionType = FanHeaderFunctionTypes.System2Pump3Pin;

                    Init4FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType, nFirst3FunctionType);
                    break;
                case AmdMotherboardGroupIdentification.B550M_DS3H_AC_NGK_DMXKXCXNkw1907FW:
                    sFirstSuperIoModel = ChipModels.IT8689E;
                    Init5FanControl4IT868x(sFirstSuperIoModel, ref pTargetFanControlPlacements, nFirst1FunctionType, nFirst2FunctionType, nFirst3FunctionType, nFirst4FunctionType);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fills the list with five or six placements for an IT868x-family chip after clearing it.
        /// The header types change only titles and temperature inputs: MOS on the second header
        /// switches it to temperature input 4, and PCH on the third or fourth header switches it to
        /// input 5. RESERVED as the last type drops the sixth header.
        /// </summary>
        protected void Init6FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan1FunctionType, FanHeaderFunctionTypes newSystemFan2FunctionType, FanHeaderFunctionTypes newSystemFan3FunctionType, FanHeaderFunctionTypes newCpuOptFunctionType, FanHeaderFunctionTypes newSystemFan4FunctionType)
        {
            FanControlPlacement rFanControl1 = null;
            FanControlPlacement rFanControl2 = null;
            FanControlPlacement rFanControl3 = null;
            FanControlPlacement rFanControl4 = null;
            FanControlPlacement rFanControl5 = null;
            FanControlPlacement rFanControl6 = null;
            ChipModels sChipModel = ChipModels.IT8688E;

            if (pFanControlPlacements == null)
            {
                return;
            }

            // Clearing makes this builder the start of the layout, which is why IT8792 headers
            // must be appended after it.
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // Unknown and IT8688E both keep IT8688E, and any other model replaces it, so the same
            // builder serves IT8688E and IT8689E boards.
            if ((superIoModel != ChipModels.Unknown) && (superIoModel != sChipModel))
            {
                sChipModel = superIoModel;
            }

            // The CPU header is the only one set to SmartFan4, and it reads temperature input 2;
            // every other header here starts in ManualMode.
            rFanControl1 = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.CPU),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.SmartFan4,
                TemperatureInputIndex = 2
            };
            pFanControlPlacements.Add(rFanControl1);

            // Title is left unset here and filled by the switch below, because it depends on the
            // header type.
            rFanControl2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            };

            // Only MOS changes this header. For example, MOS gives the MOS title and temperature
            // input 4, while System1 or any other value gives System 1 with input 0.
            switch (newSystemFan1FunctionType)
            {
                case FanHeaderFunctionTypes.MOS:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                    rFanControl2.TemperatureInputIndex = 4;
                    break;
                default:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
                    break;
            }
            pFanControlPlacements.Add(rFanControl2);

            rFanControl3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System2),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            };

            switch (newSystemFan2FunctionType)
            {
                case FanHeaderFunctionTypes.PCH:
                    rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                    rFanControl3.TemperatureInputIndex = 5;
                    break;
                default:
                    rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
                    break;
            }
            pFanControlPlacements.Add(rFanControl3);

            
            // The fourth header mirrors the third: PCH moves it to temperature input 5, and
            // anything else names it System 3.
            rFanControl4 = new FanControlPlacement
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            };

            switch (newSystemFan3FunctionType)
            {
                case FanHeaderFunctionTypes.PCH:
                    rFanControl4.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                    rFanControl4.TemperatureInputIndex = 5;
                    break;
                default:
                    rFanControl4.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3);
                    break;
            }
            pFanControlPlacements.Add(rFanControl4);

            // CPU OPT shares temperature input 2 with the CPU header but stays in ManualMode.
            rFanControl5 = new FanControlPlacement
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 2
            };
            pFanControlPlacements.Add(rFanControl5);

            // The sixth header's title is the literal "System 4", not a generated title; its
            // index, tachometer input and temperature input are 5, 5 and 2.
            switch (newSystemFan4FunctionType)
            {
                case FanHeaderFunctionTypes.RESERVED:
                    break;
                default:
                    rFanControl6 = new FanControlPlacement
                    {
                        Index = 5,
                        FanTachometerInputIndex = 5,
                        Title = "System 4",
                        ChipModel = sChipModel,
                        Mode = FanSpeedControlModes.ManualMode,
                        TemperatureInputIndex = 2
                    };
                    pFanControlPlacements.Add(rFanControl6);
                    break;
            }
        }
        /// <summary>
        /// Same layout as Init6FanControl4IT868x without the sixth header. A non-null list always
        /// ends with exactly five entries: CPU, System 1 or MOS, System 2 or PCH, System 3 or PCH,
        /// and CPU OPT.
        /// </summary>
        protected void Init5FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan1FunctionType, FanHeaderFunctionTypes newSystemFan2FunctionType, FanHeaderFunctionTypes newSystemFan3FunctionType, FanHeaderFunctionTypes newCpuOptFunctionType)
        {
            FanControlPlacement rFanControl1 = null;
            FanControlPlacement rFanControl2 = null;
            FanControlPlacement rFanControl3 = null;
            FanControlPlacement rFanControl4 = null;
            FanControlPlacement rFanControl5 = null;
            ChipModels sChipModel = ChipModels.IT8688E;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            
            if ((superIoModel != ChipModels.Unknown) && (superIoModel != sChipModel))
            {
                sChipModel = superIoModel;
            }

            rFanControl1 = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.CPU),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.SmartFan4,
                TemperatureInputIndex = 2
            };
            pFanControlPlacements.Add(rFanControl1);

            rFanControl2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            };

            switch (newSystemFan1FunctionType)
            {
                case FanHeaderFunctionTypes.MOS:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                    rFanControl2.TemperatureInputIndex = 4;
                    break;
                default:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
                    break;
            }
            pFanControlPlacements.Add(rFanControl2);

            rFanControl3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System2),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            };

            switch (newSystemFan2FunctionType)
            {
                case FanHeaderFunctionTypes.PCH:
                    rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                    rFanControl3.TemperatureInputIndex = 5;
                    break;
                default:
                    rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
                    break;
            }
            pFanControlPlacements.Add(rFanControl3);

            rFanControl4 = new FanControlPlacement
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            };

            switch (newSystemFan3FunctionType)
            {
                case FanHeaderFunctionTypes.PCH:
                    rFanControl4.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                    rFanControl4.TemperatureInputIndex = 5;
                    break;
                default:
                    rFanControl4.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3);
                    break;
            }
            pFanControlPlacements.Add(rFanControl4);

            rFanControl5 = new FanControlPlacement
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 2
            };
            pFanControlPlacements.Add(rFanControl5);
        }
        /// <summary>
        /// Builds two to four placements. CPU and System 1 or MOS are always added, while the third
        /// and fourth headers are each skipped when their type is RESERVED. The fourth header uses
        /// index and tachometer input 4, which matches the CPU OPT position in the five- and
        /// six-header layouts.
        /// </summary>
        protected void Init4FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newPwm2FunctionType, FanHeaderFunctionTypes newPwm3FunctionType, FanHeaderFunctionTypes newPwm4FunctionType)
        {
            FanControlPlacement rFanControl1 = null;
            FanControlPlacement rFanControl2 = null;
            FanControlPlacement rFanControl3 = null;
            FanControlPlacement rFanControl4 = null;
            ChipModels sChipModel = ChipModels.IT8688E;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            if ((superIoModel != ChipModels.Unknown) && (superIoModel != sChipModel))
            {
                sChipModel = superIoModel;
            }

            rFanControl1 = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.CPU),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.SmartFan4,
                TemperatureInputIndex = 2
            };
            pFanControlPlacements.Add(rFanControl1);

            rFanControl2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            };

            switch (newPwm2FunctionType)
            {
                case FanHeaderFunctionTypes.MOS:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                    rFanControl2.TemperatureInputIndex = 4;
                    break;
                default:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
                    break;
            }
            pFanControlPlacements.Add(rFanControl2);

            if (newPwm3FunctionType != FanHeaderFunctionTypes.RESERVED)
            {
                rFanControl3 = new FanControlPlacement
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System2),
                    ChipModel = sChipModel,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 0
                };

                // The pump type uses temperature input 5, the same as PCH; any other non-RESERVED
                // value keeps System 2 with input 0.
                switch (newPwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.PCH:
                        rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                        rFanControl3.TemperatureInputIndex = 5;
                        break;
                    case FanHeaderFunctionTypes.System2Pump3Pin:
                        rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2Pump);
                        rFanControl3.TemperatureInputIndex = 5;
                        break;
                    default:
                        rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                }
                pFanControlPlacements.Add(rFanControl3);
            }

            if (newPwm4FunctionType != FanHeaderFunctionTypes.RESERVED)
            {
                rFanControl4 = new FanControlPlacement
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT),
                    ChipModel = sChipModel,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 2
                };

                // A PCH type here sets temperature input 0, while the PCH cases on other headers
                // use 5. Other values keep CPU OPT with input 2.
                switch (newPwm4FunctionType)
                {
                    case FanHeaderFunctionTypes.PCH:
                        rFanControl4.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                        rFanControl4.TemperatureInputIndex = 0;
                        break;
                    default:
                        rFanControl4.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        break;
                }
                pFanControlPlacements.Add(rFanControl4);
            }
        }
        /// <summary>
        /// Smallest IT868x layout: CPU and System 1 or MOS, plus System 2 or PCH unless the third
        /// type is RESERVED. The list therefore ends with two or three entries.
        /// </summary>
        protected void Init3FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newPwm2FunctionType, FanHeaderFunctionTypes newPwm3FunctionType)
        {
            FanControlPlacement rFanControl1 = null;
            FanControlPlacement rFanControl2 = null;
            FanControlPlacement rFanControl3 = null;
            ChipModels sChipModel = ChipModels.IT8688E;

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            if ((superIoModel != ChipModels.Unknown) && (superIoModel != sChipModel))
            {
                sChipModel = superIoModel;
            }

            rFanControl1 = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.CPU),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.SmartFan4,
                TemperatureInputIndex = 2
            };
            pFanControlPlacements.Add(rFanControl1);

            rFanControl2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            };

            switch (newPwm2FunctionType)
            {
                case FanHeaderFunctionTypes.MOS:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                    rFanControl2.TemperatureInputIndex = 4;
                    break;
                default:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
                    break;
            }
            pFanControlPlacements.Add(rFanControl2);

            if (newPwm3FunctionType != FanHeaderFunctionTypes.RESERVED)
            {
                rFanControl3 = new FanControlPlacement
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System2),
                    ChipModel = sChipModel,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 0
                };

                switch (newPwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.PCH:
                        rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                        rFanControl3.TemperatureInputIndex = 5;
                        break;
                    default:
                        rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                }
                pFanControlPlacements.Add(rFanControl3);
            }
        }
        /// <summary>
        /// Appends three IT8792 placements after an IT868x builder has filled the list. Their
        /// indices 0 to 2 repeat those of the first chip's entries, so only ChipModel distinguishes
        /// them. Unlike in the IT868x builders, each entry's Mode comes from the BIOS settings read
        /// through the H2RAM object, falling back to ManualMode.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan4FunctionType, FanHeaderFunctionTypes newSystemFan5FunctionType, FanHeaderFunctionTypes newSystemFan6FunctionType)
        {
            FanControlPlacement rFanControl1 = null;
            FanControlPlacement rFanControl2 = null;
            FanControlPlacement rFanControl3 = null;
            FanSpeedControlModes sCurrentMode = FanSpeedControlModes.ManualMode;
            bool bCurrentStopEnable = false;
            ChipModels sChipModel = ChipModels.IT8792;

            if (pFanControlPlacements == null)
            {
                return;
            }

            // An empty list means no first-chip layout was built, so nothing is appended; this
            // method never clears the list.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            // The first IT8792 header is driven by the sixth type argument, the second by the
            // fifth and the third by the fourth, so the arguments run in reverse of the entry
            // order.
            rFanControl1 = new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 2
            };

            // Only System5Pump3Pin changes the title, to System5PumpA. Get passes System2Pump3Pin
            // here, so the default System 5 pump title stays.
            switch (newSystemFan6FunctionType)
            {
                case FanHeaderFunctionTypes.System5Pump3Pin:
                    rFanControl1.Title = AmdFanNameGenerator.ToTitle(FanPositions.System5PumpA);
                    break;
                default:
                    break;
            }

            // The boolean result is not checked. When no BIOS data is available, the output mode
            // is ManualMode, so the placement keeps that mode.
            RetrieveBiosFanControlConfigs(rFanControl1.ChipModel, rFanControl1.Index, out sCurrentMode, out bCurrentStopEnable);
            rFanControl1.Mode = sCurrentMode;
            pFanControlPlacements.Add(rFanControl1);

            rFanControl2 = new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 2
            };

            switch (newSystemFan5FunctionType)
            {
                case FanHeaderFunctionTypes.System5Pump3Pin:
                    rFanControl2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System6PumpA);
                    break;
                default:
                    break;
            }

            RetrieveBiosFanControlConfigs(rFanControl2.ChipModel, rFanControl2.Index, out sCurrentMode, out bCurrentStopEnable);
            rFanControl2.Mode = sCurrentMode;
            pFanControlPlacements.Add(rFanControl2);

            // The third IT8792 header defaults to System 4 with temperature input 8; a MOS type
            // switches it to the MOS title with input 4.
            rFanControl3 = new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = sChipModel,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 8
            };

            switch (newSystemFan4FunctionType)
            {
                case FanHeaderFunctionTypes.MOS:
                    rFanControl3.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                    rFanControl3.TemperatureInputIndex = 4;
                    break;
                default:
                    break;
            }

            RetrieveBiosFanControlConfigs(rFanControl3.ChipModel, rFanControl3.Index, out sCurrentMode, out bCurrentStopEnable);
            rFanControl3.Mode = sCurrentMode;
            pFanControlPlacements.Add(rFanControl3);
        }

        /// <summary>
        /// Returns true when the multi-curve field is already set, or after a Find call that does
        /// not throw. A thrown exception is swallowed and reported as false.
        /// </summary>
        private bool InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
        {
            bool bResult = false;

            // When the field is non-null, the finder is skipped entirely and no hardware search is
            // repeated.
            if (m_smartFanMultiCurveLowTemperatureTriggerManager != null)
            {
                bResult = true;
                return bResult;
            }

            if (m_superioFinder == null)
            {
                m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Version1);
            }

            try
            {
                // If Find returns without throwing but leaves the field null, this still reports
                // true. The list reader then returns false at its own null check.
                m_superioFinder.Find(out m_smartFanMultiCurveLowTemperatureTriggerManager);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Gets the BIOS mode and stop flag for one fan control, identified by chip model and
        /// logical index. It returns false only when the H2RAM object could not be obtained. After
        /// that, missing BIOS data or an unmapped index return true with the defaults in place, and
        /// in-range indices return true with converted values.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel, int targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out bool pCurrentStopEnable)
        {
            bool bResult = false;
            int nPhysicalIndex = 0;

            // Defaults are set before any exit, so the out parameters are always assigned and a
            // failed lookup yields ManualMode with stop disabled.
            pCurrentMode = FanSpeedControlModes.ManualMode;
            pCurrentStopEnable = false;

            bResult = InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();
            if (bResult == false)
            {
                return bResult;
            }

            // The lists are created on demand and kept on the instance, so BIOS values persist
            // across calls.
            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<int>();
            }

            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<bool>();
            }

            // The lists are read only while the mode list is empty; on failure the mode list is
            // cleared so a later call retries. For example, with a good read, the first of the
            // three IT8792 headers triggers the read and the next two reuse the cached lists.
            if (m_biosFanControlModeList.Count == 0)
            {
                if (false == RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList))
                {
                    m_biosFanControlModeList.Clear();
                }
            }

            // Either list being empty here means there is no usable BIOS data, so the defaults are
            // returned.
            if (m_biosFanControlModeList.Count == 0)
            {
                return bResult;
            }

            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return bResult;
            }

            // Maps the chip's logical index to its slot in the BIOS lists; -1 means this pair has
            // no mapping.
            nPhysicalIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (nPhysicalIndex == -1)
            {
                return bResult;
            }

            // Each list is bounds-checked on its own, so a mode can be returned even when the stop
            // list is shorter, and the reverse.
            if (nPhysicalIndex < m_biosFanControlModeList.Count)
            {
                // The raw integer is converted to a FanSpeedControlModes value by
                // FanControlModeConvertor.
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[nPhysicalIndex]);
            }

            if (nPhysicalIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[nPhysicalIndex];
            }

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Refills both lists from the multi-curve object: it reads the modes and, only if that
        /// succeeds, the stop-enable flags. A null mode list returns false before anything is
        /// cleared. A null stop list, a missing object, or an object whose IsSupported is false
        /// returns false after the lists reached so far are cleared.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList, ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            bool bResult = false;

            if (pCurrentBiosFanControlModeList == null)
            {
                return bResult;
            }

            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (pCurrentBiosFanControlStopEnableList == null)
            {
                return bResult;
            }

            if (pCurrentBiosFanControlStopEnableList.Count > 0)
            {
                pCurrentBiosFanControlStopEnableList.Clear();
            }

            if (m_smartFanMultiCurveLowTemperatureTriggerManager == null)
            {
                return bResult;
            }

            if (m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported == false)
            {
                return bResult;
            }

            bResult = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);
            if (bResult == false)
            {
                return bResult;
            }

            // The result is that of the flag read, so a good mode read followed by a failed flag
            // read still returns false, and the caller then clears the mode list.
            bResult = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);

            return bResult;
        }

        /// <summary>
        /// Lists the ten identifiers this class handles. The constructor stores the result in
        /// IsSupported, which gates both public methods.
        /// </summary>
        bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bResult = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.B550_I_SELTEVIA_PRO_AX_NGK_DMXKXCXNEa1909FW:
                case AmdMotherboardGroupIdentification.B550M_GAMING_A_NGK_DMXKXCXNEa1909FW:
                case AmdMotherboardGroupIdentification.A520M_H_2_NGK_DMXKXCXNc1909FW:
                case AmdMotherboardGroupIdentification.B550M_DS3H_AC_NGK_DMXKXCXNkw1912FW:
                case AmdMotherboardGroupIdentification.B450MA_UD4H_NGK_DMXKXCXNEa1909FW:
                case AmdMotherboardGroupIdentification.A520M_H_2_NGK_DMXKXCXNc1907FW:
                case AmdMotherboardGroupIdentification.A520I_AC_NGK_DMXkXdXNuLw1906FW:
                case AmdMotherboardGroupIdentification.B450MA_UD4H_NGK_DMXKXCXNEa1907FW:
                case AmdMotherboardGroupIdentification.B550M_DS3H_AC_NGK_DMXKXCXNkw1907FW:
                case AmdMotherboardGroupIdentification.B550_I_SELTEVIA_PRO_AX_NGK_DMXkXdXNu1906FW:
                    bResult = true;
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }
    }
}
