/*
 * Builds, for a fixed set of AMD boards, the list of fan-control placements that describe each PWM
 * header on an ITE Super I/O chip: its index, tachometer input, title, chip model, speed-control
 * mode and temperature input. The constructor decides support from the board identifier and copies
 * counts from the board description, and Get then clears the caller's list and dispatches to a
 * builder that adds two, three or five placements for an IT8688E or IT8689E. A separate builder
 * appends three IT8792E placements whose modes come from BIOS settings read through an H2RAM
 * multi-curve object. That object and the BIOS setting lists are created on first use, kept in
 * fields and reused by later lookups.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    /// <summary>
    /// Placement table for six AMD board identifiers; every public member checks IsSupported first,
    /// so an instance built for any other identifier yields no flags and no placements.
    /// </summary>
    internal class AmdAm4A520SeriesFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
    {
        /// <summary>
        /// Finder used to locate the H2RAM multi-curve object; it is created on the first lookup
        /// and kept for the life of the instance.
        /// </summary>
        private IT8XXXFinder m_superioFinder = null;
        /// <summary>
        /// Cached H2RAM multi-curve object; once set, later lookups skip the finder, and a null
        /// value makes every BIOS read report failure.
        /// </summary>
        private ITH2RamSmartFanMultiCurveFanStop m_smartFanMultiCurveLowTemperatureTriggerManager = null;
        /// <summary>
        /// BIOS fan-control mode codes, one per physical fan-control position, read once and
        /// reused; an empty list means nothing has been read yet, or the last read failed.
        /// </summary>
        private List<int> m_biosFanControlModeList = null;
        /// <summary>
        /// BIOS fan-stop enable flags, indexed by the same physical position as the mode list and
        /// read in the same call.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList = null;

        /// <summary>
        /// Records support and, only for supported boards, the group number and input counts; for
        /// an unsupported identifier these properties keep whatever the base class gives them.
        /// </summary>
        public AmdAm4A520SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            // Filled by ToDescription below.
            MotherboardGroupIdentificationBasicDescription pDescription = null;

            // Must run first, because the description lookup and the property copies below are
            // reached only for the six identifiers CheckSupport accepts.
            IsSupported = CheckSupport(healthNumber);
            if (IsSupported == false)
                return;

            // The identifier's enum value doubles as the numeric group number passed to the
            // description parser.
            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
            // The parser maps the group number to a description carrying the per-board fan and
            // temperature counts read just after.
            MotherboardGroupBasicParser.ToDescription(GroupNumber,
                out pDescription);
            FanControlCount = pDescription.FanControlCount;
            FanTachometerInputCount = pDescription.FanControlCount;
            // These counts describe the board as a whole and are separate from how many placements
            // Get builds for it.
            TemperatureInputCount = pDescription.TemperatureInputCount;
        }

        #region Override

        /// <summary>
        /// Get FanInitializeFlag
        /// </summary>
        /// <remarks>
        /// AMD ONLY.
        /// </remarks>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            // Clear all three outputs first so an unsupported board reports that nothing needs
            // initializing.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            if (IsSupported == false)
                return;

            // Supported boards in this table need only the first Super I/O chip initialized;
            // neither H2RAM nor a second chip is requested here.
            pbInitFirstSuperIOFlag = true;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
        }

        /// <summary>
        /// Get Fan
        /// </summary>
        /// <remarks>
        /// AMD ONLY.
        /// </remarks>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // Default chip for the X570 cases; the A520 cases below replace it with IT8689E before
            // calling a builder.
            ChipModels superIOModel = ChipModels.IT8688E;
            // Every header type starts as System_Fan and nothing in Get changes it, so the
            // builders always take their System-title branch here: titles System1, System2,
            // System3 and temperature input 0.
            FanHeaderFunctionTypes fan2FunctionType = FanHeaderFunctionTypes.System_Fan;
            FanHeaderFunctionTypes fan3FunctionType = FanHeaderFunctionTypes.System_Fan;
            FanHeaderFunctionTypes fan4FunctionType = FanHeaderFunctionTypes.System_Fan;
            FanHeaderFunctionTypes fan5FunctionType = FanHeaderFunctionTypes.System_Fan;

            // A null list cannot be filled, so the call returns without effect.
            if (pTargetFanControlPlacements == null)
                return;
            // Clearing happens before the support check, so an unsupported board leaves the caller
            // with an empty list rather than stale entries.
            if (pTargetFanControlPlacements.Count > 0)
                pTargetFanControlPlacements.Clear();

            if (IsSupported == false)
                return;

            // Each supported board selects a builder by header count and chip model; any other
            // identifier leaves the list empty.
            switch (HealthNumber)
            {
                // Five headers on IT8688E: CPU, System1, System2, System3 and CPU OPT.
                case AmdMotherboardGroupIdentification.X570_3_AORUS_MASTER:
                    Init5FanControl4IT868x(superIOModel,
                        ref pTargetFanControlPlacements,
                        fan2FunctionType,
                        fan3FunctionType,
                        fan4FunctionType,
                        fan5FunctionType
                        );
                    break;
                // Three headers on IT8688E: CPU, System1 and System2.
                case AmdMotherboardGroupIdentification.X570_2_AORUS_PRO:
                    Init3FanControl4IT868x(superIOModel,
                        ref pTargetFanControlPlacements,
                        fan2FunctionType,
                        fan3FunctionType
                        );
                    break;
                // Two headers on IT8688E: CPU and System1.
                case AmdMotherboardGroupIdentification.X570_5_AORUS_ULTRA:
                    Init2FanControl4IT868x(superIOModel,
                        ref pTargetFanControlPlacements,
                        fan2FunctionType
                        );
                    break;
                // Same two-header layout as the X570 ultra case, but on an IT8689E.
                case AmdMotherboardGroupIdentification.A520_1_AORUS_PRO_V1_2_2ND:
                    superIOModel = ChipModels.IT8689E;
                    Init2FanControl4IT868x(superIOModel,
                       ref pTargetFanControlPlacements,
                       fan2FunctionType
                       );
                    break;
                // Example: this identifier yields three IT8689E placements, index 0 CPU in
                // Smart_Fan on temperature input 2, then indexes 1 and 2 titled System1 and
                // System2 in Manual_Control on temperature input 0.
                case AmdMotherboardGroupIdentification.A520M_1_DS3H:
                    superIOModel = ChipModels.IT8689E;
                    Init3FanControl4IT868x(superIOModel,
                        ref pTargetFanControlPlacements,
                        fan2FunctionType,
                        fan3FunctionType
                        );
                    break;
                // Five-header layout on an IT8689E.
                case AmdMotherboardGroupIdentification.A520M_1_AORUS_ELITE_V1_2_2ND:
                    superIOModel = ChipModels.IT8689E;
                    Init5FanControl4IT868x(superIOModel,
                        ref pTargetFanControlPlacements,
                        fan2FunctionType,
                        fan3FunctionType,
                        fan4FunctionType,
                        fan5FunctionType
                        );
                    break;
                // CheckSupport admits only the six identifiers above, so a supported instance
                // never reaches this branch.
                default:
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Replaces the list with five placements for PWM headers 0 to 4, each using the tachometer
        /// input of the same number; header 0 is the CPU fan in Smart_Fan mode and the rest start
        /// in Manual_Control.
        /// </summary>
        protected void Init5FanControl4IT868x(ChipModels superIoModel,
            ref List<FanControlPlacement> pFanControlPlacements,
            FanHeaderFunctionTypes newPwm2FunctionType,
            FanHeaderFunctionTypes newPwm3FunctionType,
            FanHeaderFunctionTypes newPwm4FunctionType,
            FanHeaderFunctionTypes newPwm5FunctionType
            )
        {
            // Any model other than Unknown passed in replaces this default.
            ChipModels currentSuperIOModel = ChipModels.IT8688E;
            FanControlPlacement pTargetFanControlPlacement1 = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;
            FanControlPlacement pTargetFanControlPlacement3 = null;
            FanControlPlacement pTargetFanControlPlacement4 = null;
            FanControlPlacement pTargetFanControlPlacement5 = null;

            // A null list is left alone; otherwise earlier entries are removed so the result holds
            // only these five placements.
            if (pFanControlPlacements == null)
                return;
            if (pFanControlPlacements.Count > 0)
                pFanControlPlacements.Clear();

            // Passing ChipModels.Unknown keeps the IT8688E default, so callers cannot clear the chip
            // model through this parameter.
            if (superIoModel != ChipModels.Unknown)
            {
                if (superIoModel != currentSuperIOModel)
                {
                    currentSuperIOModel = superIoModel;
                }
            }

            // The CPU header follows temperature input 2 and is the only placement given Smart_Fan
            // mode.
            pTargetFanControlPlacement1 = new FanControlPlacement();
            pTargetFanControlPlacement1.Index = 0;
            pTargetFanControlPlacement1.FanTachometerInputIndex = 0;
            pTargetFanControlPlacement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPU);
            pTargetFanControlPlacement1.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement1.Mode = FanSpeedControlModes.Smart_Fan;
            // Temperature input 2 is shared with the CPU OPT header added last.
            pTargetFanControlPlacement1.TemperatureInputIndex = 2;
            pFanControlPlacements.Add(pTargetFanControlPlacement1);

            // Header 1 defaults to the System1 title on temperature input 0 unless its function
            // type selects the MOS title and temperature input 4.
            pTargetFanControlPlacement2 = new FanControlPlacement();
            pTargetFanControlPlacement2.Index = 1;
            pTargetFanControlPlacement2.FanTachometerInputIndex = 1;
            pTargetFanControlPlacement2.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement2.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement2.TemperatureInputIndex = 0;
            // Only MOS_Water_Cooling_Pump switches this header; every other function type falls to
            // the System1 branch.
            if (newPwm2FunctionType != FanHeaderFunctionTypes.System_Fan
                && newPwm2FunctionType == FanHeaderFunctionTypes.MOS_Water_Cooling_Pump)
            {
                pTargetFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                pTargetFanControlPlacement2.TemperatureInputIndex = 4;
            }
            else
            {
                pTargetFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
            }
            pFanControlPlacements.Add(pTargetFanControlPlacement2);

            // Header 2 becomes the PCH fan on temperature input 5 for a MOS_Water_Cooling_Pump
            // type and keeps the System2 title otherwise.
            pTargetFanControlPlacement3 = new FanControlPlacement();
            pTargetFanControlPlacement3.Index = 2;
            pTargetFanControlPlacement3.FanTachometerInputIndex = 2;
            pTargetFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
            pTargetFanControlPlacement3.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement3.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement3.TemperatureInputIndex = 0;
            if (newPwm3FunctionType != FanHeaderFunctionTypes.System_Fan
                && newPwm3FunctionType == FanHeaderFunctionTypes.MOS_Water_Cooling_Pump)
            {
                pTargetFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                pTargetFanControlPlacement3.TemperatureInputIndex = 5;
            }
            else
            {
                pTargetFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
            }
            pFanControlPlacements.Add(pTargetFanControlPlacement3);

            // Header 3 follows the same rule as header 2, with System3 as the fallback title.
            pTargetFanControlPlacement4 = new FanControlPlacement();
            pTargetFanControlPlacement4.Index = 3;
            pTargetFanControlPlacement4.FanTachometerInputIndex = 3;
            pTargetFanControlPlacement4.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement4.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement4.TemperatureInputIndex = 0;
            // A pump type here also maps to the PCH title and temperature input 5, the same as
            // header 2.
            if (newPwm4FunctionType != FanHeaderFunctionTypes.System_Fan
                && newPwm4FunctionType == FanHeaderFunctionTypes.MOS_Water_Cooling_Pump)
            {
                pTargetFanControlPlacement4.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                pTargetFanControlPlacement4.TemperatureInputIndex = 5;
            }
            else
            {
                pTargetFanControlPlacement4.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3);
            }
            pFanControlPlacements.Add(pTargetFanControlPlacement4);

            // The fifth header is titled CPU OPT and reads the CPU temperature input 2, but stays
            // in Manual_Control.
            pTargetFanControlPlacement5 = new FanControlPlacement();
            pTargetFanControlPlacement5.Index = 4;
            pTargetFanControlPlacement5.FanTachometerInputIndex = 4;
            pTargetFanControlPlacement5.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT);
            pTargetFanControlPlacement5.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement5.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement5.TemperatureInputIndex = 2;
            pFanControlPlacements.Add(pTargetFanControlPlacement5);
        }

        /// <summary>
        /// Three-header form of the builder above: the CPU header plus headers 1 and 2, with the
        /// same titles, modes, temperature inputs and function-type rules.
        /// </summary>
        protected void Init3FanControl4IT868x(ChipModels superIoModel,
            ref List<FanControlPlacement> pFanControlPlacements,
            FanHeaderFunctionTypes newPwm2FunctionType,
            FanHeaderFunctionTypes newPwm3FunctionType
            )
        {
            // The IT8688E default holds unless a model other than Unknown is passed.
            ChipModels currentSuperIOModel = ChipModels.IT8688E;
            FanControlPlacement pTargetFanControlPlacement1 = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;
            FanControlPlacement pTargetFanControlPlacement3 = null;

            // A null list is left alone; otherwise it is emptied before the three entries are
            // added.
            if (pFanControlPlacements == null)
                return;
            if (pFanControlPlacements.Count > 0)
                pFanControlPlacements.Clear();

            if (superIoModel != ChipModels.Unknown)
            {
                if (superIoModel != currentSuperIOModel)
                {
                    currentSuperIOModel = superIoModel;
                }
            }

            // The CPU header on temperature input 2 in Smart_Fan mode, the same as in the
            // five-header layout.
            pTargetFanControlPlacement1 = new FanControlPlacement();
            pTargetFanControlPlacement1.Index = 0;
            pTargetFanControlPlacement1.FanTachometerInputIndex = 0;
            pTargetFanControlPlacement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPU);
            pTargetFanControlPlacement1.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement1.Mode = FanSpeedControlModes.Smart_Fan;
            pTargetFanControlPlacement1.TemperatureInputIndex = 2;
            pFanControlPlacements.Add(pTargetFanControlPlacement1);

            pTargetFanControlPlacement2 = new FanControlPlacement();
            pTargetFanControlPlacement2.Index = 1;
            pTargetFanControlPlacement2.FanTachometerInputIndex = 1;
            pTargetFanControlPlacement2.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement2.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement2.TemperatureInputIndex = 0;
            // Only a MOS_Water_Cooling_Pump type moves header 1 to the MOS title and temperature
            // input 4.
            if (newPwm2FunctionType != FanHeaderFunctionTypes.System_Fan
                && newPwm2FunctionType == FanHeaderFunctionTypes.MOS_Water_Cooling_Pump)
            {
                pTargetFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                pTargetFanControlPlacement2.TemperatureInputIndex = 4;
            }
            else
            {
                pTargetFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
            }
            pFanControlPlacements.Add(pTargetFanControlPlacement2);

            pTargetFanControlPlacement3 = new FanControlPlacement();
            pTargetFanControlPlacement3.Index = 2;
            pTargetFanControlPlacement3.FanTachometerInputIndex = 2;
            pTargetFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
            pTargetFanControlPlacement3.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement3.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement3.TemperatureInputIndex = 0;
            // A pump type turns header 2 into the PCH fan on temperature input 5; otherwise the
            // System2 title set just above stays.
            if (newPwm3FunctionType != FanHeaderFunctionTypes.System_Fan
                && newPwm3FunctionType == FanHeaderFunctionTypes.MOS_Water_Cooling_Pump)
            {
                pTargetFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                pTargetFanControlPlacement3.TemperatureInputIndex = 5;
            }
            else
            {
                pTargetFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
            }
            pFanControlPlacements.Add(pTargetFanControlPlacement3);
        }

        /// <summary>
        /// Two-header form: the CPU header plus header 1, whose title and temperature input depend
        /// on the one function type passed in.
        /// </summary>
        protected void Init2FanControl4IT868x(ChipModels superIoModel,
            ref List<FanControlPlacement> pFanControlPlacements,
            FanHeaderFunctionTypes newPwm2FunctionType
            )
        {
            // As in the other IT868x builders, ChipModels.Unknown keeps this IT8688E default.
            ChipModels currentSuperIOModel = ChipModels.IT8688E;
            FanControlPlacement pTargetFanControlPlacement1 = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;

            // A null list is left alone; otherwise it is emptied so exactly two placements result.
            if (pFanControlPlacements == null)
                return;
            if (pFanControlPlacements.Count > 0)
                pFanControlPlacements.Clear();

            if (superIoModel != ChipModels.Unknown)
            {
                if (superIoModel != currentSuperIOModel)
                {
                    currentSuperIOModel = superIoModel;
                }
            }

            // Header 0 is the CPU fan in Smart_Fan mode on temperature input 2.
            pTargetFanControlPlacement1 = new FanControlPlacement();
            pTargetFanControlPlacement1.Index = 0;
            pTargetFanControlPlacement1.FanTachometerInputIndex = 0;
            pTargetFanControlPlacement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPU);
            pTargetFanControlPlacement1.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement1.Mode = FanSpeedControlModes.Smart_Fan;
            pTargetFanControlPlacement1.TemperatureInputIndex = 2;
            pFanControlPlacements.Add(pTargetFanControlPlacement1);

            // Header 1 stays System1 on temperature input 0 unless the type is
            // MOS_Water_Cooling_Pump, which selects the MOS title and input 4.
            pTargetFanControlPlacement2 = new FanControlPlacement();
            pTargetFanControlPlacement2.Index = 1;
            pTargetFanControlPlacement2.FanTachometerInputIndex = 1;
            pTargetFanControlPlacement2.ChipModel = currentSuperIOModel;
            pTargetFanControlPlacement2.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement2.TemperatureInputIndex = 0;
            if (newPwm2FunctionType != FanHeaderFunctionTypes.System_Fan
                && newPwm2FunctionType == FanHeaderFunctionTypes.MOS_Water_Cooling_Pump)
            {
                pTargetFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                pTargetFanControlPlacement2.TemperatureInputIndex = 4;
            }
            else
            {
                pTargetFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
            }
            pFanControlPlacements.Add(pTargetFanControlPlacement2);
        }

        /// <summary>
        /// Appends three IT8792E placements to a list that must already hold entries, and does not
        /// clear it first; each placement's mode is then replaced by the mode the BIOS reports for
        /// that header.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements,
            FanHeaderFunctionTypes newSystemFan4FunctionType,
            FanHeaderFunctionTypes newSystemFan5FunctionType,
            FanHeaderFunctionTypes newSystemFan6FunctionType
            )
        {
            FanControlPlacement pTargetFanControlPlacement1 = null;
            FanControlPlacement pTargetFanControlPlacement2 = null;
            FanControlPlacement pTargetFanControlPlacement3 = null;
            // Receives the BIOS mode for each header in turn; stays Manual_Control when no BIOS
            // value can be found.
            FanSpeedControlModes targetBIOSFanControlMode = FanSpeedControlModes.Manual_Control;
            bool targetBIOSFanControlStopEnable = false;
            // The chip model is fixed here, not passed in as in the IT868x builders.
            ChipModels superIOModel = ChipModels.IT8792E;

            // Nothing is appended when the list is null or empty.
            if (pFanControlPlacements == null)
                return;
            if (pFanControlPlacements.Count == 0)
                return;

            // Header 0 of this chip is titled System5 Pump on temperature input 2.
            pTargetFanControlPlacement1 = new FanControlPlacement();
            pTargetFanControlPlacement1.Index = 0;
            pTargetFanControlPlacement1.FanTachometerInputIndex = 0;
            pTargetFanControlPlacement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.System5Pump);
            pTargetFanControlPlacement1.ChipModel = superIOModel;
            pTargetFanControlPlacement1.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement1.TemperatureInputIndex = 2;

            // A Hybrid_ASIC_Fan type switches this header to the A variant of its pump title.
            if (newSystemFan6FunctionType == FanHeaderFunctionTypes.Hybrid_ASIC_Fan)
                pTargetFanControlPlacement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.System5PumpA);

            // Looks up the BIOS mode by chip model and header index; if the lookup fails, the
            // output stays Manual_Control.
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement1.ChipModel,
                pTargetFanControlPlacement1.Index,
                out targetBIOSFanControlMode,
                out targetBIOSFanControlStopEnable);
            // Overrides the Manual_Control set above with the BIOS value or its default.
            pTargetFanControlPlacement1.Mode = targetBIOSFanControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement1);

            // Header 1 is titled System6 Pump on temperature input 2, with the same
            // Hybrid_ASIC_Fan title switch and BIOS mode override as header 0.
            pTargetFanControlPlacement2 = new FanControlPlacement();
            pTargetFanControlPlacement2.Index = 1;
            pTargetFanControlPlacement2.FanTachometerInputIndex = 1;
            pTargetFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System6Pump);
            pTargetFanControlPlacement2.ChipModel = superIOModel;
            pTargetFanControlPlacement2.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement2.TemperatureInputIndex = 2;

            if (newSystemFan5FunctionType == FanHeaderFunctionTypes.Hybrid_ASIC_Fan)
                pTargetFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System6PumpA);

            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement2.ChipModel,
                pTargetFanControlPlacement2.Index,
                out targetBIOSFanControlMode,
                out targetBIOSFanControlStopEnable);
            pTargetFanControlPlacement2.Mode = targetBIOSFanControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement2);

            // Header 2 is titled System4 on temperature input 8 unless a MOS_Water_Cooling_Pump
            // type selects the MOS title and temperature input 4.
            pTargetFanControlPlacement3 = new FanControlPlacement();
            pTargetFanControlPlacement3.Index = 2;
            pTargetFanControlPlacement3.FanTachometerInputIndex = 2;
            pTargetFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
            pTargetFanControlPlacement3.ChipModel = superIOModel;
            pTargetFanControlPlacement3.Mode = FanSpeedControlModes.Manual_Control;
            pTargetFanControlPlacement3.TemperatureInputIndex = 8;
            if (newSystemFan4FunctionType == FanHeaderFunctionTypes.MOS_Water_Cooling_Pump)
            {
                pTargetFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.MOS);
                pTargetFanControlPlacement3.TemperatureInputIndex = 4;
            }
            // The same BIOS mode lookup decides the final mode of the last header.
            RetrieveBiosFanControlConfigs(pTargetFanControlPlacement3.ChipModel,
                pTargetFanControlPlacement3.Index,
                out targetBIOSFanControlMode,
                out targetBIOSFanControlStopEnable);
            pTargetFanControlPlacement3.Mode = targetBIOSFanControlMode;
            pFanControlPlacements.Add(pTargetFanControlPlacement3);
        }

        /// <summary>
        /// Ensures the cached H2RAM multi-curve object exists, creating the finder on first use;
        /// returns true at once when the object is already cached.
        /// </summary>
        private bool InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
        {
            bool isSuccessful = false;

            if (m_smartFanMultiCurveLowTemperatureTriggerManager != null)
            {
                isSuccessful = true;
                return isSuccessful;
            }

            // The finder is made only once, with the v1 variant, and then reused on retries.
            if (m_superioFinder == null)
                m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.v1);

            // Any exception from the search counts as failure, so the next call tries again
            // because the cached field is still null.
            try
            {
                // When Find returns normally this is treated as success even if it sets the object
                // to null; the list read then returns false for a null object.
                m_superioFinder.Find(out m_smartFanMultiCurveLowTemperatureTriggerManager);
                isSuccessful = true;
            }
            catch
            {
                isSuccessful = false;
            }

            return isSuccessful;
        }

        /// <summary>
        /// Gives the BIOS mode and stop-enable flag for one header, mapping the chip model and
        /// logical index to a physical position in the cached BIOS lists; the outputs keep their
        /// defaults whenever a step finds nothing.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel,
            int targetFanControlIndex,
            out FanSpeedControlModes pCurrentMode,
            out bool pCurrentStopEnable
            )
        {
            bool isSuccessful = false;
            int targetFanControlPhysicalIndex = 0;

            // Defaults reported on every early exit: Manual_Control and stop disabled.
            pCurrentMode = FanSpeedControlModes.Manual_Control;
            pCurrentStopEnable = false;

            // Without the H2RAM object nothing can be read, so this returns false with the
            // defaults.
            isSuccessful = InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();
            if (isSuccessful == false)
                return isSuccessful;

            // Both lists are created on first use and then reused across calls and headers.
            if (m_biosFanControlModeList == null)
                m_biosFanControlModeList = new List<int>();
            if (m_biosFanControlStopEnableList == null)
                m_biosFanControlStopEnableList = new List<bool>();

            // The BIOS is read only while the mode list is empty; a failed read clears it again,
            // so the next call retries instead of using a half-filled list.
            if (m_biosFanControlModeList.Count == 0 && !RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList))
                m_biosFanControlModeList.Clear();

            // From here the H2RAM object was found, so empty lists return true with the default
            // outputs.
            if (m_biosFanControlModeList.Count == 0)
                return isSuccessful;
            if (m_biosFanControlStopEnableList.Count == 0)
                return isSuccessful;

            // Converts the chip model and logical index into a position within the BIOS lists; -1
            // means the pair has no such position.
            targetFanControlPhysicalIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (targetFanControlPhysicalIndex == -1)
                return isSuccessful;
            // Each list is bounds-checked on its own, so a short list leaves only its own output
            // at the default.
            if (targetFanControlPhysicalIndex < m_biosFanControlModeList.Count)
            {
                // Mode codes are stored as raw integers and converted to FanSpeedControlModes only
                // when a header asks for them.
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[targetFanControlPhysicalIndex]);
            }
            if (targetFanControlPhysicalIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[targetFanControlPhysicalIndex];
            }
            // Success here means a physical position was found, even when an index was past the
            // end of a list and its default stayed.
            isSuccessful = true;
            return isSuccessful;
        }

        /// <summary>
        /// Empties both caller lists, then fills them from the H2RAM object; false means a list was
        /// null, the object is missing or unsupported, or a read failed.
        /// </summary>
        private bool RetrieveBiosFanControlConfigs(ref List<int> pCurrentBiosFanControlModeList,
            ref List<bool> pCurrentBiosFanControlStopEnableList)
        {
            bool isSuccessful = false;

            // Each list is cleared before any check on the object, so on failure the caller sees
            // empty lists, apart from the stop list when the mode list was null.
            if (pCurrentBiosFanControlModeList == null)
                return isSuccessful;
            if (pCurrentBiosFanControlModeList.Count > 0)
                pCurrentBiosFanControlModeList.Clear();

            if (pCurrentBiosFanControlStopEnableList == null)
                return isSuccessful;
            if (pCurrentBiosFanControlStopEnableList.Count > 0)
                pCurrentBiosFanControlStopEnableList.Clear();

            // A missing or unsupported H2RAM object gives false with both lists empty.
            if (m_smartFanMultiCurveLowTemperatureTriggerManager == null)
                return isSuccessful;
            if (m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported == false)
                return isSuccessful;

            // The modes are read first; if that fails, the stop flags are not read and the stop
            // list stays empty.
            isSuccessful = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);
            if (isSuccessful == false)
                return isSuccessful;
            // The final result is the outcome of the stop-flag read.
            isSuccessful = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);

            return isSuccessful;
        }

        /// <summary>
        /// Support is a fixed allow-list of six board identifiers; the constructor uses it to gate
        /// all other setup.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool isSupported = false;
            // These six are the same identifiers that Get maps to a builder.
            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.X570_2_AORUS_PRO:
                case AmdMotherboardGroupIdentification.X570_5_AORUS_ULTRA:
                case AmdMotherboardGroupIdentification.X570_3_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.A520_1_AORUS_PRO_V1_2_2ND:
                case AmdMotherboardGroupIdentification.A520M_1_DS3H:
                case AmdMotherboardGroupIdentification.A520M_1_AORUS_ELITE_V1_2_2ND:
                    isSupported = true;
                    break;
                // Any other identifier, including new enum values, is reported as unsupported.
                default:
                    isSupported = false;
                    break;
            }
            return isSupported;
        }
    }

}
