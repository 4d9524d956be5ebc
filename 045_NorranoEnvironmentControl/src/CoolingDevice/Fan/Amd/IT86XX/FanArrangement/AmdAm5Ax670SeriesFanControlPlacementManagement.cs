/*
 * Builds the list of controllable fan headers for a fixed set of AMD boards and reports which
 * controller chips and access paths (H2Ram or EC I/O port) must be initialized before they are
 * read. The constructor accepts a board ID only if CheckSupport lists it, then caches the group
 * number and the fan and temperature counts from the parsed group description. Get clears the
 * caller's list and dispatches on HealthNumber to Init helpers that must run in a fixed order: the
 * IT868x builder clears the list and adds the CPU header, the IT879x builder refuses an empty
 * list, and the IT570x builders append. Every placement's Mode is then replaced by
 * RetrieveBiosFanControlConfigs, which falls back to SmartOperating when no BIOS data is found.
 * The board lists in CheckSupport, Get and RetrieveInitializeFlag must stay in step.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    /// <summary>
    /// Implements functionality related to the IT86XX fan controller arrangement in miscellaneous AMD AM5 / AX670 series motherboards.
    /// </summary>
    internal class AmdAm5Ax670SeriesFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
    {
        #region Members
        // Private Member.
        private List<int> m_biosFanControlModeList = null;
        /// <summary>
        /// Per-header cache of BIOS stop-enable flags; with the mode list above it is indexed by
        /// the physical index from FanStopValueConverter. Both are created on first use in
        /// RetrieveBiosFanControlConfigs and refilled only while the mode list is empty. They are
        /// shared by every placement this instance builds, across all chips.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList = null;
        #endregion

        #region Constructors, Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AmdAm5Ax670SeriesFanControlPlacementManagement"/> class.
        /// </summary>
        public AmdAm5Ax670SeriesFanControlPlacementManagement()
            : this(default(AmdMotherboardGroupIdentification))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdAm5Ax670SeriesFanControlPlacementManagement"/> class.
        /// </summary>
        /// <param name="healthNumber">
        /// The given number set is used to recognize the characteristics of this motherboard.
        /// </param>
        public AmdAm5Ax670SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            // Receives the parsed description of the group number. Its FanControlCount and
            // TemperatureInputCount set this instance's counts, and the tachometer count reuses
            // FanControlCount.
            MotherboardGroupIdentificationBasicDescription chip = null;

            // Checking the Group Number base on the motherboard ID.
            IsSupported = CheckSupport(healthNumber);

            // Unsupported IDs stop here. GroupNumber, HealthNumber and the three counts then keep
            // the base class values, and Get and the Boolean GetInitializeFlag overload return an
            // empty list or all-false flags.
            if (!(IsSupported))
            {
                return;
            }

            // Groups.
            GroupNumber = (UInt64)healthNumber;

            // Assignment.
            HealthNumber = healthNumber;

            // Parsing.
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out chip);

            // Fan Control.
            FanControlCount = chip.FanControlCount;

            // Fan Tachometer Input.
            FanTachometerInputCount = chip.FanControlCount;

            // Temperature Input.
            TemperatureInputCount = chip.TemperatureInputCount;
        }
        #endregion

        #region Interfaces
        #region Common Platform
        /// <summary>
        /// Gets the initialization flags, which the support chips need to initialize.
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">
        /// <b>true</b> : Need to initialize the all of the 1st support chips, otherwise, <b>false</b>.
        /// </param>
        /// <param name="pbInitH2RamFlag">
        /// <b>true</b> : Retrieve the RPM value through H2Ram, otherwise, <b>false</b>.
        /// </param>
        /// <param name="pbInitSecondSuperIOFlag">
        /// <b>true</b> : Need to initialize the all of the 2nd support chips, otherwise, <b>false</b>.
        /// </param>
        public override void GetInitializeFlag(out Boolean pbInitFirstSuperIOFlag, out Boolean pbInitH2RamFlag, out Boolean pbInitSecondSuperIOFlag)
        {
            // RetrieveInitializeFlag also fills the IT57xx H2Ram flag and both EC I/O port flags.
            // This overload has no out parameter for them, so they are dropped here. Callers that
            // need those access paths must use the EnvironmentControlInitializeFlags overload.
            Boolean bInitEcIoPortIT87xxFlag = false;
            Boolean bInitH2RamIT57xxFlag = false;
            Boolean bInitEcIoPortIT57xxFlag = false;

            // Initial.
            pbInitFirstSuperIOFlag = false;
            // Every out parameter is assigned before the support check, because C# requires each
            // one to be set on all return paths, including the early exit below.
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            // Checking
            if (!IsSupported)
            {
                // An unsupported board reports that no chip needs initializing. Otherwise the
                // three values come from the per-board switch in RetrieveInitializeFlag.
                return;
            }

            // Checking. By default.
            RetrieveInitializeFlag(out pbInitFirstSuperIOFlag, out pbInitH2RamFlag, out pbInitSecondSuperIOFlag, out bInitH2RamIT57xxFlag, out bInitEcIoPortIT87xxFlag, out bInitEcIoPortIT57xxFlag);
        }

        /// <summary>
        /// Gets the initialization flags, which the support chips need to initialize.
        /// </summary>
        /// <param name="pInitializeFlags">
        /// The specific initial flags to indicate the initialization behaviors for the special Ring 0 module.
        /// </param>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            // These six locals take every flag RetrieveInitializeFlag produces. That lets this
            // overload also report the EC I/O port and IT57xx paths that the Boolean overload
            // drops.
            Boolean bInitFirstSuperIOFlag = false;
            Boolean bInitH2RamFlag = false;
            Boolean bInitSecondSuperIOFlag = false;
            Boolean bInitH2RamIT57xxFlag = false;
            Boolean bInitEcIoPortIT87xxFlag = false;
            Boolean bInitEcIoPortIT57xxFlag = false;

            // Initial.
            pInitializeFlags = EnvironmentControlInitializeFlags.None;

            // Checking. By default.
            RetrieveInitializeFlag(out bInitFirstSuperIOFlag, out bInitH2RamFlag, out bInitSecondSuperIOFlag, out bInitH2RamIT57xxFlag, out bInitEcIoPortIT87xxFlag, out bInitEcIoPortIT57xxFlag);

            // 1st Chipset
            if (bInitFirstSuperIOFlag)
            {
                // Plain assignment works here because the value is still None; every later step
                // ORs its bit in. This overload has no IsSupported check, so a HealthNumber
                // outside the board list reaches the default branch of RetrieveInitializeFlag and
                // still yields SuperIOFirst.
                pInitializeFlags = EnvironmentControlInitializeFlags.SuperIOFirst;
            }

            // H2Ram / ECIO
            if (bInitH2RamFlag)
            {
                // H2Ram takes priority on the IT87xx side: if both the H2Ram and the EC I/O port
                // flags were set, only H2RamIT87xx would be added. Example: X670X_G16 gives H2Ram
                // true and ECIO false, so this bit is set and the else branch is skipped.
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT87xx;
            }
            else if (bInitEcIoPortIT87xxFlag)
            {
                // Example: X670 gives H2Ram false and ECIO true, so this adds EcIoPortIT87xx.
                // Together with the IT57xx EC I/O port below, the result is SuperIOFirst |
                // EcIoPortIT87xx | EcIoPortIT57xx.
                pInitializeFlags |= EnvironmentControlInitializeFlags.EcIoPortIT87xx;
            }

            // 2nd Chipset
            if (bInitSecondSuperIOFlag)
            {
                // No branch of RetrieveInitializeFlag sets the second-chip flag true, so this bit
                // stays clear for every board in its switch.
                pInitializeFlags |= EnvironmentControlInitializeFlags.SuperIOSecond;
            }

            // H2Ram / ECIO
            if (bInitH2RamIT57xxFlag)
            {
                // The same priority rule holds on the IT57xx side, where H2Ram wins over the EC
                // I/O port. Example: X670E_XE_WIFI ends with SuperIOFirst | H2RamIT87xx |
                // H2RamIT57xx.
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT57xx;
            }
            else if (bInitEcIoPortIT57xxFlag)
            {
                // Reached only for B650M, X670 and X670X_DS4, the three boards whose flags ask for
                // an IT57xx EC I/O port. Each of them also builds IT570x placements in Get.
                pInitializeFlags |= EnvironmentControlInitializeFlags.EcIoPortIT57xx;
            }
        }

        /// <summary>
        /// Gets system fan control placements information, such as index, support chip ID, support chip name and so on.
        /// </summary>
        /// <param name="pTargetFanControlPlacements">
        /// The detailed fan control placements information for the motherboard.
        /// If the property has a value i.e. not null, the data managed in this object will be replaced with the retrieved values.
        /// </param>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            #region Parameters
            #region Easy Parameters (EPs)
            #region IT879x
            // Default model for the IT879x-side chip. Some cases below swap in IT8798E before
            // calling the helper.
            ChipModels idCtrlIT879x = ChipModels.IT8797E;
            #endregion
            #region IT868x
            // Default first-chip model. The X670X_DS4 and X670E_AORUS_MASTER cases replace it with
            // IT8688E, and several other cases pass IT8688E to a helper directly.
            ChipModels idCtrlIT868x = ChipModels.IT8686E;
            #endregion
            #region IT570x
            // The IT570x-side model is the same for every board that has one.
            ChipModels idCtrlIT570x = ChipModels.IT5722;
            #endregion
            #endregion
            #region Chip (First)
            // Header types for the first chip. They are passed by position, so a local's number
            // does not match the header it configures. Init5FanControl4IT868x takes the PWM3, PWM4
            // and PWM5 types but receives the pwm2, pwm3 and pwm4 locals, which gives FUNC_ENABLE
            // at PWM3 and PWM4 and CPUOPT at PWM5.
            FanHeaderFunctionTypes pwm1FunctionType_IT868x = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm2FunctionType_IT868x = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType_IT868x = FanHeaderFunctionTypes.FUNC_ENABLE;
            // CPUOPT ends up as the PWM5 type in both the five-header and the six-header calls, so
            // that header gets the CPUOPT title.
            FanHeaderFunctionTypes pwm4FunctionType_IT868x = FanHeaderFunctionTypes.CPUOPT;
            // Only the six-header calls pass this value on. There it becomes the PWM6 type, and
            // the builder gives it the System4Pump title.
            FanHeaderFunctionTypes pwm5FunctionType_IT868x = FanHeaderFunctionTypes.FAN_PUMP;
            // Only the X670E_XE_WIFI case passes these three to the IT879x builder. The other
            // cases use the overload that supplies FUNC_ENABLE for all three, which gives the same
            // titles as these defaults.
            FanHeaderFunctionTypes pwm1FunctionType_IT879x = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm2FunctionType_IT879x = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType_IT879x = FanHeaderFunctionTypes.FUNC_ENABLE;
            #endregion
            #region Chip (Second)
            // IT570x header types. PWM3 is read only by the three-header builder used for
            // X670E_XE_WIFI, and the B650M case sets PWM2 to NotUsed.
            FanHeaderFunctionTypes pwm1FunctionType_IT570x = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm2FunctionType_IT570x = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType_IT570x = FanHeaderFunctionTypes.FUNC_ENABLE;
            #endregion
            #endregion

            #region Validate the given parameter.
            // A null list ends the call with nothing reported. The caller must pass an allocated
            // list to receive placements.
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            // Checking.
            if (pTargetFanControlPlacements.Count > 0)
            {
                // Clearn up.
                pTargetFanControlPlacements.Clear();
            }

            // Checking.
            if (!IsSupported)
            {
                // The list has already been cleared, so an unsupported board gets back an empty
                // list and no stale entries.
                return;
            }
            #endregion

            // Each case must call the IT868x builder first: it clears the list and adds the CPU
            // header, the IT879x builder returns without adding anything when the list is empty,
            // and the IT570x builders append because bClearOutputList is false. A board added to
            // CheckSupport needs its own case here, or its list stays empty.
            switch (HealthNumber)
            {
                #region IT868x + IT879x + IT570x
                // Worked result for X670: five IT8686E placements (CPU, System1, System2, System3,
                // CPUOPT), then three IT8797E placements (System5Pump, System6Pump, System4), then
                // two IT5722 placements (System7Pump, System8Pump), ten in total.
                case AmdMotherboardGroupIdentification.X670:
                {
                    // Positional call: the pwm2, pwm3 and pwm4 locals become the helper's PWM3,
                    // PWM4 and PWM5 types. Inside the helper, PWM2 is fixed to FUNC_ENABLE and
                    // PWM6 to NotUsed.
                    Init5FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x);

                    // Initializes the Fan Control.
                    Init3FanControl4IT879x(idCtrlIT879x, ref pTargetFanControlPlacements);

                    // Initializes the Fan Control.
                    Init2FanControl4IT570x(idCtrlIT570x, ref pTargetFanControlPlacements, false, pwm1FunctionType_IT570x, pwm2FunctionType_IT570x);
                }
                break;

                case AmdMotherboardGroupIdentification.B650M:
                {
                    // With the IT570x PWM2 set to NotUsed, only its PWM1 (System7Pump) is
                    // appended, giving nine placements instead of X670's ten.
                    pwm2FunctionType_IT570x = FanHeaderFunctionTypes.NotUsed;

                    Init5FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x);

                    // Initializes the Fan Control.
                    Init3FanControl4IT879x(idCtrlIT879x, ref pTargetFanControlPlacements);

                    // Initializes the Fan Control.
                    Init2FanControl4IT570x(idCtrlIT570x, ref pTargetFanControlPlacements, false, pwm1FunctionType_IT570x, pwm2FunctionType_IT570x);
                }
                break;

                // Same layout and titles as X670, but the first chip is reported as IT8688E. The
                // five-header path has no model-specific mapping, so only ChipModel and the BIOS
                // lookup key change.
                case AmdMotherboardGroupIdentification.X670X_DS4:
                {
                    // Initializes the Chip ID.
                    idCtrlIT868x = ChipModels.IT8688E;

                    Init5FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x);

                    // Initializes the Fan Control.
                    Init3FanControl4IT879x(idCtrlIT879x, ref pTargetFanControlPlacements);

                    // Initializes the Fan Control.
                    Init2FanControl4IT570x(idCtrlIT570x, ref pTargetFanControlPlacements, false, pwm1FunctionType_IT570x, pwm2FunctionType_IT570x);
                }
                break;

                // Same layout as X670, with the IT879x-side chip reported as IT8798E.
                // RetrieveInitializeFlag asks for H2Ram on this board instead of the EC I/O port.
                case AmdMotherboardGroupIdentification.X670X_G16:
                {
                    // Updates the Parameters.
                    idCtrlIT879x = ChipModels.IT8798E;

                    Init5FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x);

                    // Initializes the Fan Control.
                    Init3FanControl4IT879x(idCtrlIT879x, ref pTargetFanControlPlacements);

                    // Initializes the Fan Control.
                    Init2FanControl4IT570x(idCtrlIT570x, ref pTargetFanControlPlacements, false, pwm1FunctionType_IT570x, pwm2FunctionType_IT570x);
                }
                break;

                // Setting the pwm3 types to CPUOPT changes three headers. On the IT868x the value
                // lands in the PWM4 slot and gets the PCH title. On the IT879x, PWM3 becomes MOS
                // with suffix 1. The IT570x gains a third placement, MOS with suffix 2. Total: 5 +
                // 3 + 3 = 11 placements.
                case AmdMotherboardGroupIdentification.X670E_XE_WIFI:
                {
                    // Updates the Parameters.
                    idCtrlIT879x = ChipModels.IT8798E;
                    // Passed as the helper's PWM4 type, where the CPUOPT branch gives the PCH
                    // title rather than CPUOPT.
                    pwm3FunctionType_IT868x = FanHeaderFunctionTypes.CPUOPT;
                    // Reaches the IT879x builder's PWM3 switch, whose CPUOPT branch formats the
                    // MOS title with suffix 1.
                    pwm3FunctionType_IT879x = FanHeaderFunctionTypes.CPUOPT;
                    // Read only by the three-header IT570x builder called below. Its CPUOPT branch
                    // gives MOS with suffix 2; any other value would repeat the System8Pump title.
                    pwm3FunctionType_IT570x = FanHeaderFunctionTypes.CPUOPT;

                    // Initializes the Fan Control.
                    Init5FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x);

                    // Initializes the Fan Control.
                    Init3FanControl4IT879x(idCtrlIT879x, ref pTargetFanControlPlacements, pwm1FunctionType_IT879x, pwm2FunctionType_IT879x, pwm3FunctionType_IT879x);

                    // Initializes the Fan Control.
                    Init3FanControl4IT570x(idCtrlIT570x, ref pTargetFanControlPlacements, false, pwm1FunctionType_IT570x, pwm2FunctionType_IT570x, pwm3FunctionType_IT570x);
                }
                break;
                #endregion

                #region IT868x + IT879x
                // This board gets only the IT868x and IT879x placements, eight in all. Its flags
                // ask for the IT87xx EC I/O port and nothing on the IT57xx side.
                case AmdMotherboardGroupIdentification.X670E_AORUS_XTREME:
                {
                    Init5FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x);

                    // Runs after the IT868x call so the list is not empty; called first, it would
                    // add nothing.
                    Init3FanControl4IT879x(idCtrlIT879x, ref pTargetFanControlPlacements);
                }
                break;
                #endregion

                #region IT868x
                case AmdMotherboardGroupIdentification.B650E_AORUS_MASTER:
                {
                    // The six-header call passes pwm1 through pwm5 as the PWM2 through PWM6 types.
                    // The result is CPU, System1, System2, System3, CPUOPT at PWM5, and
                    // System4Pump at PWM6 from this FAN_PUMP value: six placements.
                    pwm5FunctionType_IT868x = FanHeaderFunctionTypes.FAN_PUMP;

                    Init6FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm1FunctionType_IT868x, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x, pwm5FunctionType_IT868x);
                }
                break;

                // Same six headers as B650E_AORUS_MASTER, reported on an IT8688E. The six-header
                // builder uses the model only as each placement's ChipModel and as the BIOS lookup
                // key, not to choose titles.
                case AmdMotherboardGroupIdentification.X670E_AORUS_MASTER:
                {
                    // Initializes the Chip ID.
                    idCtrlIT868x = ChipModels.IT8688E;

                    pwm5FunctionType_IT868x = FanHeaderFunctionTypes.FAN_PUMP;

                    Init6FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm1FunctionType_IT868x, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x, pwm5FunctionType_IT868x);
                }
                break;

                // Both IDs get the five default headers on IT8686E: CPU, System1, System2, System3
                // and CPUOPT.
                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX:
                case AmdMotherboardGroupIdentification.X670E_AORUS_ULTRA:
                {
                    Init5FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements, pwm2FunctionType_IT868x, pwm3FunctionType_IT868x, pwm4FunctionType_IT868x);
                }
                break;

                case AmdMotherboardGroupIdentification.B650_AORUS_ELITE_AX_Rev100:
                {
                    // On IT8686E the four-header builder keeps PWM2 to PWM4 as system fans: CPU,
                    // System1, System2 and System3.
                    Init4FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements);
                }
                break;

                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX_V2:
                {
                    // Passing IT8688E switches the four-header builder to its other map: CPU,
                    // System1, Fan2Pump at PWM3, no PWM4, and CPUOPT at PWM5.
                    Init4FanControl4IT868x(ChipModels.IT8688E, ref pTargetFanControlPlacements);
                }
                break;

                case AmdMotherboardGroupIdentification.B650E_AERO_G_D4:
                case AmdMotherboardGroupIdentification.B650_GAMING_X_AX_Rev100:
                case AmdMotherboardGroupIdentification.B650_EAGLE_AX_Rev100:
                case AmdMotherboardGroupIdentification.B650_UD_AC_Rev100:
                {
                    // The three-header builder on IT8686E gives CPU, System1 and System2 for all
                    // four IDs.
                    Init3FanControl4IT868x(idCtrlIT868x, ref pTargetFanControlPlacements);
                }
                break;

                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX_V2_Rev110:
                {
                    // With IT8688E the three-header builder gives CPU, System1Pump at PWM2 and
                    // CPUOPT at PWM5. PWM3 is left out.
                    Init3FanControl4IT868x(ChipModels.IT8688E, ref pTargetFanControlPlacements);
                }
                break;

                case AmdMotherboardGroupIdentification.X670E_AORUS_PRO_X:
                {
                    // Result: CPU, System1, System2 and CPUOPT at PWM5. PWM4 and PWM6 are left
                    // out.
                    Init4FanControl4IT868xOpt(idCtrlIT868x, ref pTargetFanControlPlacements);
                }
                break;

                case AmdMotherboardGroupIdentification.X670E_AORUS_TACHYON:
                {
                    // Result: CPU, System1, Fan2Pump at PWM3 and CPUOPT at PWM5, all reported on
                    // an IT8688E.
                    Init4FanControl4IT868xOptWithFan2PUMP(ChipModels.IT8688E, ref pTargetFanControlPlacements);
                }
                break;
                #endregion
            }
        }
        #endregion

        #region IT868x
        /// <summary>
        /// Wraps the six-header builder with PWM2 fixed to FUNC_ENABLE and PWM6 to NotUsed, so it
        /// yields at most five placements. The three parameters are the PWM3, PWM4 and PWM5 types.
        /// A NotUsed value drops that header.
        /// </summary>
        protected void Init5FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm3FunctionType, FanHeaderFunctionTypes pwm4FunctionType, FanHeaderFunctionTypes pwm5FunctionType)
        {
            // Default values.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NotUsed;

            Init6FanControl4IT868x(superIoModel, ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Builds CPU plus PWM2 to PWM4 as system fans. The map changes only when the model equals
        /// IT8688E, so every other model keeps the defaults.
        /// </summary>
        protected void Init4FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            // Default values.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.NotUsed;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NotUsed;

            if (superIoModel == ChipModels.IT8688E)
            {
                // IT8688E map: FAN_PUMP at PWM3 gets the Fan2Pump title, PWM4 is dropped, and PWM5
                // appears with the CPUOPT title, so the count stays at four.
                pwm3FunctionType = FanHeaderFunctionTypes.FAN_PUMP;
                pwm4FunctionType = FanHeaderFunctionTypes.NotUsed;
                pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            }

            Init6FanControl4IT868x(superIoModel, ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Four placements: CPU, System1, System2 and CPUOPT at PWM5. Unlike
        /// Init4FanControl4IT868x, this applies the same map to every chip model.
        /// </summary>
        protected void Init4FanControl4IT868xOpt(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.NotUsed;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NotUsed;

            Init6FanControl4IT868x(superIoModel, ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Same as Init4FanControl4IT868xOpt except that PWM3 is FAN_PUMP, which the six-header
        /// builder gives the Fan2Pump title.
        /// </summary>
        protected void Init4FanControl4IT868xOptWithFan2PUMP(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.FAN_PUMP;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.NotUsed;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NotUsed;

            Init6FanControl4IT868x(superIoModel, ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Three placements for either model. IT8686E gives CPU, System1 and System2; IT8688E gives
        /// CPU, System1Pump at PWM2 and CPUOPT at PWM5.
        /// </summary>
        protected void Init3FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.NotUsed;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.NotUsed;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NotUsed;

            if (superIoModel == ChipModels.IT8688E)
            {
                // FAN_PUMP is the only PWM2 value that passes the builder's pump test, so this
                // header gets the System1Pump title.
                pwm2FunctionType = FanHeaderFunctionTypes.FAN_PUMP;
                pwm3FunctionType = FanHeaderFunctionTypes.NotUsed;
                pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            }

            Init6FanControl4IT868x(superIoModel, ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Two placements: CPU at PWM1 and System1 at PWM2, for any chip model.
        /// </summary>
        protected void Init2FanControl4IT868x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.NotUsed;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.NotUsed;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.NotUsed;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.NotUsed;

            Init6FanControl4IT868x(superIoModel, ref pFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
        }

        /// <summary>
        /// Initializes the FAN control placements for IT868x.
        /// </summary>
        /// <param name="pFanControlPlacements">
        /// Placements in a list of FanControlPlacement.
        /// </param>
        protected void Init6FanControl4IT868x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements,
                                              FanHeaderFunctionTypes pwm2FunctionType,
                                              FanHeaderFunctionTypes pwm3FunctionType,
                                              FanHeaderFunctionTypes pwm4FunctionType,
                                              FanHeaderFunctionTypes pwm5FunctionType,
                                              FanHeaderFunctionTypes pwm6FunctionType)
        {
            #region Constants
            // Shared by every BIOS lookup in this method. Each RetrieveBiosFanControlConfigs call
            // assigns it through out, so a header never inherits the previous header's mode.
            FanSpeedControlModes currentFanControlMode = FanSpeedControlModes.SmartOperating;

            // Receives each lookup's stop-enable value. It is not copied into any placement.
            Boolean emuFanStop = false;
            #endregion

            #region Data structure
            // Placement 1 (PWM1, titled CPU) is built on every call. Headers 2 to 6 are built only
            // when their type is not NotUsed. The Manual mode in placement 1's initializer is
            // replaced by the lookup result, which is SmartOperating when no BIOS data is found.
            FanControlPlacement placement1 = null;
            FanControlPlacement placement2 = null;
            FanControlPlacement placement3 = null;
            FanControlPlacement placement4 = null;
            FanControlPlacement placement5 = null;
            FanControlPlacement placement6 = null;

            ChipModels targetChipModel = ChipModels.Unknown;
            #endregion

            #region Validate the given parameter.
            if (superIoModel == ChipModels.Unknown)
            {
                // An Unknown model returns before the list is cleared, so the list keeps what it
                // held; in Get it has already been emptied.
                return;
            }

            // Checking.
            if (pFanControlPlacements.IsNull())
            {
                // A null list ends the call. Past this check the list is cleared, which is why
                // this builder must run before the IT879x and IT570x builders in Get.
                return;
            }

            // Checking.
            if (pFanControlPlacements.Count > 0)
            {
                // Clearn up.
                pFanControlPlacements.Clear();
            }
            #endregion

            #region Updates the default values.
            // Updates the Chip ID.
            targetChipModel = superIoModel;
            #endregion

            #region Initializes the Placements' content.
            #region Placement #1
            // Updates the default values. PWM1 is reserved for CPU Fan, always.
            placement1 = new FanControlPlacement
            {
                Index = (Int32)FanSpeedControlNumbers.PWM1,
                FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM1,
                Title = "CPU",
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
            };

            // Get BIOS settings.
            RetrieveBiosFanControlConfigs(placement1.ChipModel, placement1.Index, out currentFanControlMode, out emuFanStop);

            // Assignment.
            placement1.Mode = currentFanControlMode;

            // Append to last.
            pFanControlPlacements.Add(placement1);
            #endregion

            #region Placement #2
            // Checking.
            if (pwm2FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM2 is reserved for SYS_FAN1, always.
                placement2 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM2,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM2,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM1,
                };

                // Only FAN_PUMP satisfies both tests and gets the System1Pump title. FUNC_ENABLE,
                // CPUOPT or any other value except NotUsed gets System1.
                if ((pwm2FunctionType != FanHeaderFunctionTypes.FUNC_ENABLE) && (pwm2FunctionType == FanHeaderFunctionTypes.FAN_PUMP))
                {
                    placement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1Pump);
                }
                else
                {
                    placement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
                }

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement2.ChipModel, placement2.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement2.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement2);
            }
            #endregion

            #region Placement #3
            // Checking.
            if (pwm3FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM3 is reserved for SYS_FAN2, always.
                placement3 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM3,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM1,
                };

                // Maps the PWM3 type to a title: FAN_PUMP gives Fan2Pump, CPUOPT gives CPUOPT, and
                // FUNC_ENABLE or any other value gives System2.
                switch (pwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.FAN_PUMP:
                    {
                        placement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.Fan2Pump);
                    }
                    break;

                    case FanHeaderFunctionTypes.FUNC_ENABLE:
                    {
                        placement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
                    }
                    break;

                    case FanHeaderFunctionTypes.CPUOPT:
                    {
                        placement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                    }
                    break;

                    default:
                    {
                        placement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
                    }
                    break;
                }

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement3.ChipModel, placement3.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement3.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement3);
            }
            #endregion

            #region Placement #4
            // Checking.
            if (pwm4FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM4 is reserved for SYS_FAN3, always.
                placement4 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM4,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM4,
                    Title = "System 3 Pump",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM1,
                };

                // Every branch assigns a title, so the literal set in the initializer never
                // survives. CPUOPT on this header is shown as PCH, FAN_PUMP as System3Pump, and
                // anything else as System3.
                switch (pwm4FunctionType)
                {
                    case FanHeaderFunctionTypes.FAN_PUMP:
                    {
                        placement4.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3Pump);
                    }
                    break;

                    case FanHeaderFunctionTypes.FUNC_ENABLE:
                    {
                        placement4.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3);
                    }
                    break;

                    case FanHeaderFunctionTypes.CPUOPT:
                    {
                        placement4.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                    }
                    break;

                    default:
                    {
                        placement4.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3);
                    }
                    break;
                }

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement4.ChipModel, placement4.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement4.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement4);
            }
            #endregion

            #region Placement #5
            // Checking.
            if (pwm5FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM5 is reserved for CPU_OPT, always.
                placement5 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM5,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM5,
                    Title = "CPU OPT",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                };

                // FUNC_ENABLE makes this header a fourth system fan. CPUOPT, FAN_PUMP and any
                // other value get the CPUOPT title, replacing the initializer's literal.
                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.FUNC_ENABLE:
                    {
                        placement5.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
                    }
                    break;

                    case FanHeaderFunctionTypes.CPUOPT:
                    default:
                    {
                        placement5.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                    }
                    break;
                }

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement5.ChipModel, placement5.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement5.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement5);
            }
            #endregion

            #region Placement #6
            // Checking.
            if (pwm6FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM6 is reserved for SYS_FAN4, always.
                placement6 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM6,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM6,
                    Title = "System 4",
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                };

                // As with PWM2, only FAN_PUMP gets the pump title (System4Pump), as
                // B650E_AORUS_MASTER and X670E_AORUS_MASTER pass. Any other value except NotUsed
                // gets System4.
                if ((pwm6FunctionType != FanHeaderFunctionTypes.FUNC_ENABLE) && (pwm6FunctionType == FanHeaderFunctionTypes.FAN_PUMP))
                {
                    placement6.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4Pump);
                }
                else
                {
                    placement6.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
                }

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement6.ChipModel, placement6.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement6.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement6);
            }
            #endregion
            #endregion
        }
        #endregion

        #region IT879x
        /// <summary>
        /// Overload that supplies FUNC_ENABLE for all three headers, which gives PWM3 the System4
        /// title.
        /// </summary>
        protected void Init3FanControl4IT879x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements)
        {
            // Default values.
            FanHeaderFunctionTypes pwm1FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.FUNC_ENABLE;

            Init3FanControl4IT879x(superIoModel, ref pFanControlPlacements, pwm1FunctionType, pwm2FunctionType, pwm3FunctionType);
        }

        /// <summary>
        /// Initializes the FAN control placements for IT879x.
        /// </summary>
        /// <param name="pwm1FunctionType">
        /// The <see cref="FanControlPlacement"/> on index - 0, FAN1.
        /// </param>
        /// <param name="pwm2FunctionType">
        /// The <see cref="FanControlPlacement"/> on index - 1, FAN2.
        /// </param>
        /// <param name="pwm3FunctionType">
        /// The <see cref="FanControlPlacement"/> on index - 2, FAN3.<br/>
        /// <see cref="FanHeaderFunctionTypes.CPUOPT"/> shows it as the MOS fan.
        /// </param>
        protected void Init3FanControl4IT879x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType)
        {
            #region Data structure
            FanControlPlacement placement1 = null;
            FanControlPlacement placement2 = null;
            FanControlPlacement placement3 = null;

            // Reassigned through out by each lookup, so no mode carries from one header to the
            // next. The stop-enable value is received but not stored.
            FanSpeedControlModes currentFanControlMode = FanSpeedControlModes.SmartOperating;
            Boolean emuFanStop = false;

            ChipModels targetChipModel = ChipModels.Unknown;
            #endregion

            #region Validate the given parameter.
            if (superIoModel == ChipModels.Unknown)
            {
                // An Unknown model adds nothing and leaves the list unchanged.
                return;
            }

            // Checking.
            if (pFanControlPlacements.IsNull())
            {
                return;
            }

            // Checking.
            if (pFanControlPlacements.Count == 0)
            {
                // Unlike the IT868x builder, this one never clears the list, and it refuses an
                // empty one. It therefore only appends after the first chip's placements are in
                // place.
                return;
            }
            #endregion

            #region Updates the default values.
            // Updates the Chip ID.
            targetChipModel = superIoModel;
            #endregion

            #region Initializes the Placements' content.
            // Placement #1
            // Updates the default values. PWM1 was reserved for system fan, always.
            placement1 = new FanControlPlacement
            {
                Index = (Int32)FanSpeedControlNumbers.PWM1,
                FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM1,
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.SmartOperating,
                TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
            };

            // PWM1 and PWM2 are always appended with the fixed titles System5Pump and System6Pump.
            // Only PWM3's title depends on a function type.
            placement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.System5Pump);

            // Get BIOS settings.
            RetrieveBiosFanControlConfigs(placement1.ChipModel, placement1.Index, out currentFanControlMode, out emuFanStop);

            // Assignment.
            placement1.Mode = currentFanControlMode;

            // Append to last.
            pFanControlPlacements.Add(placement1);

            // Placement #2
            // Updates the default values. PWM2 was reserved for system fan, always.
            placement2 = new FanControlPlacement
            {
                Index = (Int32)FanSpeedControlNumbers.PWM2,
                FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM2,
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.SmartOperating,
                TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
            };

            // This entry has the same Index as the first chip's PWM2 entry in the list; only
            // ChipModel differs.
            placement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System6Pump);

            // Get BIOS settings.
            RetrieveBiosFanControlConfigs(placement2.ChipModel, placement2.Index, out currentFanControlMode, out emuFanStop);

            // Assignment.
            placement2.Mode = currentFanControlMode;

            // Append to last.
            pFanControlPlacements.Add(placement2);

            // Placement #3
            // Updates the default values. PWM3 is shown as MOS fan when it is set to CPUOPT.
            placement3 = new FanControlPlacement
            {
                Index = (Int32)FanSpeedControlNumbers.PWM3,
                FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                ChipModel = targetChipModel,
                Mode = FanSpeedControlModes.SmartOperating,
                TemperatureInputIndex = 8,
            };

            // CPUOPT gives the MOS title with suffix 1, while the IT570x MOS header uses suffix 2.
            // FUNC_ENABLE and any other value, including NotUsed, give System4. This header has no
            // NotUsed check, so it is always added.
            switch (pwm3FunctionType)
            {
                case FanHeaderFunctionTypes.FUNC_ENABLE:
                {
                    placement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
                }
                break;

                case FanHeaderFunctionTypes.CPUOPT:
                {
                    // string.Format appends a space and 1 to whatever ToTitle returns for MOS.
                    placement3.Title = string.Format("{0} 1", AmdFanNameGenerator.ToTitle(FanPositions.MOS));
                }
                break;

                default:
                {
                    placement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
                }
                break;
            }

            // Get BIOS settings.
            RetrieveBiosFanControlConfigs(placement3.ChipModel, placement3.Index, out currentFanControlMode, out emuFanStop);

            // Assignment.
            placement3.Mode = currentFanControlMode;

            // Append to last.
            pFanControlPlacements.Add(placement3);
            #endregion
        }
        #endregion

        #region IT570x
        /// <summary>
        /// Appends up to two IT570x placements, System7Pump at PWM1 and System8Pump at PWM2. With
        /// bClearOutputList false, as every call in Get passes, the placements of earlier builders
        /// stay in the list. Unlike the IT879x builder, it accepts an empty list.
        /// </summary>
        protected void Init2FanControl4IT570x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, Boolean bClearOutputList, FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType)
        {
            #region Data structure
            FanControlPlacement placement1 = null;
            FanControlPlacement placement2 = null;

            FanSpeedControlModes currentFanControlMode = FanSpeedControlModes.SmartOperating;
            Boolean emuFanStop = false;

            ChipModels targetChipModel = ChipModels.Unknown;
            #endregion

            #region Validate the given parameter.
            if (superIoModel == ChipModels.Unknown)
            {
                // An Unknown model returns before the optional clear, so the list is untouched.
                return;
            }

            // Checking.
            if (pFanControlPlacements.IsNull())
            {
                // A null list adds nothing. When bClearOutputList is true, the existing entries
                // are removed before appending.
                return;
            }

            // Checking.
            if (bClearOutputList == true)
            {
                // Checking.
                if (pFanControlPlacements.Count > 0)
                {
                    // Clearn up.
                    pFanControlPlacements.Clear();
                }
            }
            #endregion

            #region Updates the default values.
            // Updates the Chip ID.
            targetChipModel = superIoModel;
            #endregion

            #region Initializes the Placements' content.
            #region Placement #1
            // NotUsed skips PWM1. Otherwise it gets the System7Pump title and its mode from the
            // BIOS lookup.
            if (pwm1FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM1 is reserved for SYS_FAN5 / PUMP_FAN1, always.
                placement1 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM1,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM1,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System7Pump),
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                };

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement1.ChipModel, placement1.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement1.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement1);
            }
            #endregion

            #region Placement #2
            // B650M passes NotUsed here, so its IT570x adds only the PWM1 entry.
            if (pwm2FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM2 is reserved for SYS_FAN6 / PUMP_FAN2, always.
                placement2 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM2,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM2,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System8Pump),
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                };

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement2.ChipModel, placement2.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement2.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement2);
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Initializes the FAN control placements for IT570x.
        /// </summary>
        /// <param name="pwm1FunctionType">
        /// The <see cref="FanControlPlacement"/> on index - 0, PWM1.<br/>
        /// <see cref="FanHeaderFunctionTypes.NotUsed"/> leaves it out.
        /// </param>
        /// <param name="pwm2FunctionType">
        /// The <see cref="FanControlPlacement"/> on index - 1, PWM2.<br/>
        /// <see cref="FanHeaderFunctionTypes.NotUsed"/> leaves it out.
        /// </param>
        /// <param name="pwm3FunctionType">
        /// The <see cref="FanControlPlacement"/> on index - 2, PWM3.<br/>
        /// <see cref="FanHeaderFunctionTypes.CPUOPT"/> shows it as the MOS fan.
        /// </param>
        protected void Init3FanControl4IT570x(ChipModels superIoModel, ref List<FanControlPlacement> pFanControlPlacements, Boolean bClearOutputList, FanHeaderFunctionTypes pwm1FunctionType, FanHeaderFunctionTypes pwm2FunctionType, FanHeaderFunctionTypes pwm3FunctionType)
        {
            #region Data structure
            FanControlPlacement placement1 = null;
            FanControlPlacement placement2 = null;
            FanControlPlacement placement3 = null;

            // As in the other builders, each lookup overwrites this mode, and the stop-enable
            // value is not kept.
            FanSpeedControlModes currentFanControlMode = FanSpeedControlModes.SmartOperating;
            Boolean emuFanStop = false;

            ChipModels targetChipModel = ChipModels.Unknown;
            #endregion

            #region Validate the given parameter.
            if (superIoModel == ChipModels.Unknown)
            {
                // An Unknown model adds nothing and skips the optional clear.
                return;
            }

            // Checking.
            if (pFanControlPlacements.IsNull())
            {
                // A null list adds nothing. A true bClearOutputList empties the list first; Get
                // passes false so the IT868x and IT879x entries stay.
                return;
            }

            // Checking.
            if (bClearOutputList == true)
            {
                // Checking.
                if (pFanControlPlacements.Count > 0)
                {
                    // Clearn up.
                    pFanControlPlacements.Clear();
                }
            }
            #endregion

            #region Updates the default values.
            // Updates the Chip ID.
            targetChipModel = superIoModel;
            #endregion

            #region Initializes the Placements' content.
            #region Placement #1
            // PWM1 and PWM2 behave as in the two-header variant: System7Pump and System8Pump, each
            // skipped when NotUsed.
            if (pwm1FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM1 is reserved for SYS_FAN5 / PUMP_FAN1, always.
                placement1 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM1,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM1,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                };

                placement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.System7Pump);

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement1.ChipModel, placement1.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement1.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement1);
            }
            #endregion

            #region Placement #2
            if (pwm2FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM2 is reserved for SYS_FAN6 / PUMP_FAN2, always.
                placement2 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM2,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM2,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                };

                placement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System8Pump);

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement2.ChipModel, placement2.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement2.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement2);
            }
            #endregion

            #region Placement #3
            // PWM3 takes its temperature input from the PWM5 number, while the two headers above
            // use PWM3.
            if (pwm3FunctionType != FanHeaderFunctionTypes.NotUsed)
            {
                // Updates the default values. PWM3 is shown as MOS fan when it is set to CPUOPT.
                placement3 = new FanControlPlacement
                {
                    Index = (Int32)FanSpeedControlNumbers.PWM3,
                    FanTachometerInputIndex = (Int32)FanSpeedControlNumbers.PWM3,
                    ChipModel = targetChipModel,
                    Mode = FanSpeedControlModes.SmartOperating,
                    TemperatureInputIndex = (Int32)FanSpeedControlNumbers.PWM5,
                };

                // CPUOPT gives the MOS title with suffix 2. Any other value except NotUsed gives
                // System8Pump, the same title PWM2 has.
                switch (pwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.CPUOPT:
                    {
                        placement3.Title = string.Format("{0} 2", AmdFanNameGenerator.ToTitle(FanPositions.MOS));
                    }
                    break;

                    default:
                    {
                        placement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System8Pump);
                    }
                    break;
                }

                // Get BIOS settings.
                RetrieveBiosFanControlConfigs(placement3.ChipModel, placement3.Index, out currentFanControlMode, out emuFanStop);

                // Assignment.
                placement3.Mode = currentFanControlMode;

                // Append to last.
                pFanControlPlacements.Add(placement3);
            }
            #endregion
            #endregion
        }
        #endregion

        #region Information
        /// <summary>
        /// Maps HealthNumber to six flags, in parameter order: first chip, IT87xx H2Ram, second
        /// chip, IT57xx H2Ram, IT87xx EC I/O port and IT57xx EC I/O port. Every ID accepted by
        /// CheckSupport has an explicit case, and none of them sets the second-chip flag.
        /// </summary>
        private void RetrieveInitializeFlag(out Boolean pbInitFirstSuperIOFlag, out Boolean pbInitH2RamFlag, out Boolean pbInitSecondSuperIOFlag, out Boolean pbInitH2RamIT57xxFlag, out Boolean pbInitEcIoPortFlag, out Boolean pbInitpbInitEcIoPortIT57xxFlag)
        {
            // Default Values.
            pbInitFirstSuperIOFlag = false;
            // All six outputs get defaults first, so every out parameter is set on every path. The
            // default branch relies on this, because it rewrites only three of the six.
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            pbInitH2RamIT57xxFlag = false;
            pbInitEcIoPortFlag = false;
            pbInitpbInitEcIoPortIT57xxFlag = false;

            // Check
            switch (HealthNumber)
            {
                #region First chip only
                // Boards whose Get branch builds IT868x placements only; they need just the first
                // chip.
                case AmdMotherboardGroupIdentification.B650E_AERO_G_D4:
                case AmdMotherboardGroupIdentification.B650_GAMING_X_AX_Rev100:
                case AmdMotherboardGroupIdentification.B650_EAGLE_AX_Rev100:
                case AmdMotherboardGroupIdentification.B650_UD_AC_Rev100:
                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX_V2:
                case AmdMotherboardGroupIdentification.B650_AORUS_ELITE_AX_Rev100:
                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX:
                case AmdMotherboardGroupIdentification.X670E_AORUS_ULTRA:
                case AmdMotherboardGroupIdentification.X670E_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.B650E_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX_V2_Rev110:
                case AmdMotherboardGroupIdentification.X670E_AORUS_PRO_X:
                case AmdMotherboardGroupIdentification.X670E_AORUS_TACHYON:
                {
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;

                    pbInitH2RamIT57xxFlag = false;
                    pbInitEcIoPortFlag = false;
                    pbInitpbInitEcIoPortIT57xxFlag = false;
                }
                break;
                #endregion

                #region First chip + ECIO (IT87xx)
                // Its Get branch adds IT879x placements after the IT868x ones, and this case asks
                // for the IT87xx EC I/O port only.
                case AmdMotherboardGroupIdentification.X670E_AORUS_XTREME:
                {
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;

                    pbInitH2RamIT57xxFlag = false;
                    pbInitEcIoPortFlag = true;
                    pbInitpbInitEcIoPortIT57xxFlag = false;
                }
                break;
                #endregion

                #region First chip + ECIO (IT87xx / IT57xx)
                // Boards that get IT868x, IT879x and IT570x placements in Get. Both EC I/O port
                // flags are set and neither H2Ram flag is.
                case AmdMotherboardGroupIdentification.B650M:
                case AmdMotherboardGroupIdentification.X670:
                case AmdMotherboardGroupIdentification.X670X_DS4:
                {
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;

                    pbInitH2RamIT57xxFlag = false;
                    pbInitEcIoPortFlag = true;
                    pbInitpbInitEcIoPortIT57xxFlag = true;
                }
                break;
                #endregion

                #region First chip + H2Ram (IT87xx / IT57xx)
                // The same three chips as above, but read through H2Ram on both sides. The enum
                // overload then reports H2RamIT87xx and H2RamIT57xx.
                case AmdMotherboardGroupIdentification.X670X_G16:
                case AmdMotherboardGroupIdentification.X670E_XE_WIFI:
                {
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;

                    pbInitH2RamIT57xxFlag = true;
                    pbInitEcIoPortFlag = false;
                    pbInitpbInitEcIoPortIT57xxFlag = false;
                }
                break;
                #endregion

                #region Default
                // Reached only for IDs outside the lists above, which CheckSupport also rejects.
                // It asks for the first chip alone.
                default:
                {
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                }
                break;
                #endregion
            }
        }
        #endregion

        #region Verifications.
        /// <summary>
        /// Checks whether the given motherboard ID is supported by the motherboard class.
        /// </summary>
        /// <param name="healthNumber">
        /// The motherboard ID to check with.
        /// </param>
        /// <returns>
        /// <b>true</b> : The motherboard ID is a supported member, otherwise, returns <b>false</b>.
        /// </returns>
        private Boolean CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            // The result decides IsSupported in the constructor. The same set of IDs must also
            // appear in Get and RetrieveInitializeFlag, or a supported board would build no
            // placements or fall to the default flags.
            Boolean bRetVal = false;

            // Checking.
            switch (healthNumber)
            {
                #region Am5
                // The two regions differ only in grouping; every listed ID sets true.
                case AmdMotherboardGroupIdentification.X670:
                case AmdMotherboardGroupIdentification.B650M:
                {
                    bRetVal = true;
                }
                break;
                #endregion

                #region Ax670
                case AmdMotherboardGroupIdentification.X670X_DS4:
                case AmdMotherboardGroupIdentification.X670X_G16:
                case AmdMotherboardGroupIdentification.B650E_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX:
                case AmdMotherboardGroupIdentification.B650_AORUS_ELITE_AX_Rev100:
                case AmdMotherboardGroupIdentification.B650_GAMING_X_AX_Rev100:
                case AmdMotherboardGroupIdentification.B650_EAGLE_AX_Rev100:
                case AmdMotherboardGroupIdentification.B650_UD_AC_Rev100:
                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX_V2:
                case AmdMotherboardGroupIdentification.B650E_AORUS_ELITE_AX_V2_Rev110:
                case AmdMotherboardGroupIdentification.X670E_AORUS_TACHYON:
                case AmdMotherboardGroupIdentification.X670E_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.X670E_AORUS_XTREME:
                case AmdMotherboardGroupIdentification.X670E_AORUS_ULTRA:
                case AmdMotherboardGroupIdentification.B650E_AERO_G_D4:
                case AmdMotherboardGroupIdentification.X670E_AORUS_PRO_X:
                case AmdMotherboardGroupIdentification.X670E_XE_WIFI:
                {
                    bRetVal = true;
                }
                break;
                #endregion

                #region Default (non-supported).
                // Any other value is unsupported, including the enum default passed by the
                // parameterless constructor, unless that default equals a listed ID.
                default:
                {
                    bRetVal = false;
                }
                break;
                #endregion
            }

            // Output.
            return bRetVal;
        }
        #endregion

        #region Helper functions.
        /// <summary>
        /// Returns false, so RetrieveBiosFanControlConfigs leaves at its first check with
        /// SmartOperating and stop disabled.
        /// </summary>
        private Boolean InitITH2RamSmartFanLowTemperatureTriggerObject()
        {
            return false;
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Gets current Fan Control mode.
        /// </summary>
        /// <param name="targetChipModel">
        /// The target super I/O model.
        /// </param>
        /// <param name="targetFanControlIndex">
        /// The target fan control physical index.
        /// </param>
        /// <param name="pCurrentMode">
        /// The BIOS setting value.
        /// </param>
        /// <param name="pCurrentStopEnable">
        /// When it is <b>true</b>, the fan can be stoped.
        /// </param>
        /// <returns>
        /// <b>true</b>, means the value retrieving is okay, otherwise, returns <b>false</b>.
        /// </returns>
        private Boolean RetrieveBiosFanControlConfigs(ChipModels targetChipModel, Int32 targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out Boolean pCurrentStopEnable)
        {
            #region Constants
            // Retrieve all of the settings for Fan Control.
            Boolean retVal = false;
            #endregion

            #region Data structure
            // Position of this chip and header in the BIOS lists, derived from the chip model and
            // PWM index.
            Int32 indexOfChip = 0;
            #endregion

            // Default values.
            pCurrentMode = FanSpeedControlModes.SmartOperating;
            // Defaults are set before any check, so every early return yields SmartOperating with
            // stop disabled, and the Init builders copy that mode into the placement.
            pCurrentStopEnable = false;

            #region Initializes the IT H2Ram low temperature.
            // The lookup goes on only if this helper reports success. Its false result is returned
            // unchanged, together with the defaults.
            retVal = InitITH2RamSmartFanLowTemperatureTriggerObject();

            // Checking.
            if (!retVal)
            {
                return retVal;
            }
            #endregion

            // Checking.
            if (m_biosFanControlModeList.IsNull())
            {
                // Created on the first lookup that gets this far. Both lists live as long as the
                // instance and are shared by all chips and headers.
                m_biosFanControlModeList = new List<Int32>();
            }

            if (m_biosFanControlStopEnableList.IsNull())
            {
                m_biosFanControlStopEnableList = new List<Boolean>();
            }

            // Checking.
            if (m_biosFanControlModeList.Count == 0)
            {
                // Filled only while the mode list is empty, so a successful fill is reused by
                // later lookups and an empty result is retried on the next call. The overload
                // below returns false and adds nothing.
                RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList);
            }

            // Checking.
            if (m_biosFanControlModeList.Count == 0)
            {
                // An empty mode list or stop list means there is no BIOS data; the defaults stand
                // and false is returned.
                return retVal;
            }

            // Checking.
            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return retVal;
            }

            // Get specified Fan Control Mode.
            indexOfChip = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);

            // Checking.
            if (indexOfChip == -1)
            {
                // -1 means the chip and header pair has no physical index, so the defaults stand.
                return retVal;
            }

            // Checking.
            if (indexOfChip < m_biosFanControlModeList.Count)
            {
                // Each list is bounds-checked on its own, so a mode can be read even when the stop
                // list is shorter, and the other way round. Example: index 3 with five mode codes
                // and two stop flags sets only the mode, converted from its raw code by
                // FanControlModeConvertor.
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[indexOfChip]);
            }

            // Checking.
            if (indexOfChip < m_biosFanControlStopEnableList.Count)
            {
                // Copied as is. The builders in this class receive this value but do not store it
                // in a placement.
                pCurrentStopEnable = m_biosFanControlStopEnableList[indexOfChip];
            }

            // Adjust
            retVal = true;

            // Output.
            return retVal;
        }

        /// <summary>
        /// Gets current Fan Control mode.
        /// </summary>
        /// <param name="pCurrentBiosFanControlModeList">
        /// The BIOS setting values of each PWM.
        /// </param>
        /// <param name="pCurrentBiosFanControlStopEnableList">
        /// The BIOS setting values to indicate whether the PWM can be stoped.
        /// </param>
        /// <returns>
        /// <b>true</b>, means the value retrieving is okay, otherwise, returns <b>false</b>.
        /// </returns>
        private Boolean RetrieveBiosFanControlConfigs(ref List<Int32> pCurrentBiosFanControlModeList, ref List<Boolean> pCurrentBiosFanControlStopEnableList)
        {
            // Returns false and adds nothing to either list, so the caller's count checks fail and
            // the default mode and stop flag stand.
            return false;
        }
        #endregion
    }
}
