/*
 * Builds the fan control placements and the hardware initialization flags for a fixed set of AMD
 * motherboard groups that use ITE chips. The constructor accepts a group only when CheckSupport
 * lists it, then stores its number and the counts parsed from it; Get and GetInitializeFlag later
 * switch on HealthNumber to choose what to report. Get fills the caller's list in a required
 * order: the IT868x builder clears the list and adds the first chip's entries, the IT879x builder
 * appends only to a non-empty list, and the IT570x builders append without clearing. Each
 * placement's Mode comes from RetrieveBiosFanControlConfigs, which caches BIOS mode and stop lists
 * in the two member lists on first use.
 */
using System;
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
    /// The AMD AM5 626 Motherboard Series Hardware Fan Arrangement Management.
    /// </summary>
    /// <seealso cref="AmdBaseFanControlPlacementManagement" />
    internal class AmdAm5Ax870SeriesFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
    {
        #region Member Variables
        /// <summary>
        /// The BIOS fan control mode list member variable.
        /// </summary>
        private List<int> m_biosFanControlModeList;

        /// <summary>
        /// The BIOS fan control stop enable list member variable.
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList;
        #endregion Member Variables

        #region Constructor, Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdAm5Ax870SeriesFanControlPlacementManagement" /> class.
        /// Note that you MUST invoke the 'Construct' method after the constructor invoke.
        /// </summary>
        public AmdAm5Ax870SeriesFanControlPlacementManagement() : this(AmdMotherboardGroupIdentification.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdAm5Ax870SeriesFanControlPlacementManagement" /> class.
        /// Note that you MUST invoke the 'Construct' method after the constructor invoke.
        /// </summary>
        public AmdAm5Ax870SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            // Receives the decoded description of the group number, whose counts become this
            // instance's fan control, tachometer and temperature input counts.
            MotherboardGroupIdentificationBasicDescription parsedGroupResult = null;

            //
            // Check In-Scope-or-Not
            //
            IsSupported = CheckSupport(healthNumber);
            // An unsupported group, including None from the parameterless constructor, leaves
            // GroupNumber, HealthNumber and the counts at their defaults. With IsSupported false,
            // Get returns an emptied list and the bool overload of GetInitializeFlag reports all
            // flags false.
            if (IsSupported == false)
            {
                return;
            }

            // GroupNumber holds the enum's raw value widened to UInt64 for the parser.
            // HealthNumber keeps the enum itself for the switch statements in Get and
            // RetrieveInitializeFlag.
            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;

            //
            // Parse Group Number
            //
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out parsedGroupResult);
            // These counts are assigned only for supported groups, because the early return above
            // skips this block.
            FanControlCount = parsedGroupResult.FanControlCount;
            FanTachometerInputCount = parsedGroupResult.FanControlCount;
            TemperatureInputCount = parsedGroupResult.TemperatureInputCount;
        }
        #endregion Constructor, Destructor

        #region Public Method

        /// <summary>
        /// Gets the initialize flag.
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">The boolean value of Initialize first SuperIO flag.</param>
        /// <param name="pbInitH2RamFlag">The boolean value of Initialize H2RAM flag.</param>
        /// <param name="pbInitSecondSuperIOFlag">The boolean value of Initialize 2nd SuperIO flag.</param>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag,
                                               out bool pbInitH2RamFlag,
                                               out bool pbInitSecondSuperIOFlag)
        {
            // parameter of RetrieveInitializeFlag
            bool bInitH2RamIT57xx;
            // These locals take the three extra outputs of RetrieveInitializeFlag, which this
            // overload does not pass back; only the first super I/O, H2RAM and second super I/O
            // flags reach the caller.
            bool bInitEcIoPort;
            bool bInitEcIoPortIT57xx;

            // The out parameters must be assigned on every path, including the early return below,
            // so all three start false.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            //
            // Check In-Scope-or-Not
            //
            if (IsSupported == false)
            {
                return;
            }

            //
            // Retrieving Code
            //
            RetrieveInitializeFlag(out pbInitFirstSuperIOFlag,
                                   out pbInitH2RamFlag,
                                   out pbInitSecondSuperIOFlag,
                                   out bInitH2RamIT57xx,
                                   out bInitEcIoPort,
                                   out bInitEcIoPortIT57xx);
        }

        /// <summary>
        /// Gets the initialize flag.
        /// </summary>
        /// <param name="pInitializeFlags">The initialize flags.</param>
        public override void GetInitializeFlag(out EnvironmentControlInitializeFlags pInitializeFlags)
        {
            // The six locals mirror the outputs of RetrieveInitializeFlag. Unlike the bool
            // overload, this one calls it without checking IsSupported, so the switch on
            // HealthNumber alone decides the result, and an unmatched value takes that switch's
            // default branch.
            bool bInitFirstSuperIOFlag = false;
            bool bInitH2RamFlag = false;
            bool bInitSecondSuperIOFlag = false;

            bool bInitH2RamIT57xx = false;
            bool bInitEcIoPortIT871x = false;
            bool bInitEcIoPortIT57xx = false;

            // Starts from None and ORs in one bit per true flag, so when every flag is false the
            // caller receives None.
            pInitializeFlags = EnvironmentControlInitializeFlags.None;
            RetrieveInitializeFlag(out bInitFirstSuperIOFlag,
                                   out bInitH2RamFlag,
                                   out bInitSecondSuperIOFlag,
                                   out bInitH2RamIT57xx,
                                   out bInitEcIoPortIT871x,
                                   out bInitEcIoPortIT57xx);
            if (bInitFirstSuperIOFlag)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.SuperIOFirst;
            }

            // The H2RAM path takes precedence: the IT87xx EC I/O port bit is added only when H2RAM
            // is not requested, so this method never sets both bits for the IT87xx side.
            if (bInitH2RamFlag)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT87xx;
            }
            else if (bInitEcIoPortIT871x)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.EcIoPortIT87xx;
            }

            if (bInitSecondSuperIOFlag)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.SuperIOSecond;
            }

            // Same precedence for the IT57xx side. Example:
            // AM5_X870_IT8696x2_IT8797x1_IT5701x1_IT8628x1 yields SuperIOFirst | H2RamIT87xx |
            // SuperIOSecond | H2RamIT57xx, while AM4_A620_IT8689x1_IT8628x2 takes the default
            // branch and yields SuperIOFirst alone.
            if (bInitH2RamIT57xx)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.H2RamIT57xx;
            }
            else if (bInitEcIoPortIT57xx)
            {
                pInitializeFlags |= EnvironmentControlInitializeFlags.EcIoPortIT57xx;
            }
        }

        /// <summary>
        /// Get the FAN arrangement.
        /// </summary>
        /// <param name="pTargetFanControlPlacements">The target fan control placements.</param>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            // IT8696E
            ChipModels current8696eModel = ChipModels.IT8696E;
            // IT8695E
            ChipModels current8695eModel = ChipModels.IT8695E;
            // IT5701E
            ChipModels current5701eModel = ChipModels.IT5701;

            // Used by IT8696 channel #2
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            // Used by IT8696 channel #3
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System;
            // Used by IT8696 channel #4
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.System;
            // Used by IT8696 channel #5
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.PCH;
            // Used by IT8696 channel #6
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Pump;

            // Used by IT57xx channel #1
            FanHeaderFunctionTypes pwm1FunctionType_570x = FanHeaderFunctionTypes.System;
            // Used by IT57xx channel #2
            FanHeaderFunctionTypes pwm2FunctionType_570x = FanHeaderFunctionTypes.System;
            // Used by IT57xx channel #3
            FanHeaderFunctionTypes pwm3FunctionType_570x = FanHeaderFunctionTypes.System;
            // Used by IT57xx channel #4
            FanHeaderFunctionTypes pwm4FunctionType_570x = FanHeaderFunctionTypes.System;

            // A null list is left untouched. A non-null list is emptied before the support check,
            // so an unsupported instance hands back an empty list rather than entries from a
            // previous call.
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            // The list has already been cleared at this point, so returning here leaves it empty.
            if (IsSupported == false)
            {
                return;
            }

            // Each case chains builders in a fixed order. The IT868x builder clears the list and
            // adds the first chip's placements, the IT879x builder returns without adding when the
            // list is empty, and every IT570x builder is called with bClearOutputList false so it
            // appends. Index restarts at 0 for each chip and is paired with ChipModel. A
            // HealthNumber without a case leaves the list empty.
            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5701x1_IT8628x1:
                    // Using the defaults declared above (pwm3 System, pwm4 System, pwm5 PCH), the
                    // IT868x builder adds CPU, System1, System2, System3 and CPUOPT at indexes 0
                    // to 4. The IT879x builder then adds three IT8695E entries at indexes 0 to 2,
                    // and the three-channel IT570x builder adds System7Pump, System8Pump and DDR
                    // on IT5701, giving eleven entries in all.
                    Init5FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    Init3FanControl4IT879x(current8695eModel, ref pTargetFanControlPlacements);
                    Init3FanControl4IT570x(current5701eModel, ref pTargetFanControlPlacements, false, pwm1FunctionType_570x, pwm2FunctionType_570x, pwm3FunctionType_570x);
                    break;

                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5702x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8568x1:
                case AmdMotherboardGroupIdentification.AM5_B850_IT8690x1_IT8538x1_IT5706x1:
                    // The first two chips match the case above. The four-channel IT570x builder
                    // also adds an M2 entry at index 3, giving twelve entries.
                    Init5FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    Init3FanControl4IT879x(current8695eModel, ref pTargetFanControlPlacements);
                    Init4FanControl4IT570x(current5701eModel, ref pTargetFanControlPlacements, false, pwm1FunctionType_570x, pwm2FunctionType_570x, pwm3FunctionType_570x, pwm4FunctionType_570x);
                    break;

                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5792x1:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8627x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT5704x1:
                    // The IT570x builder here takes only two channels, System7Pump and
                    // System8Pump, giving ten entries in all.
                    Init5FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    Init3FanControl4IT879x(current8695eModel, ref pTargetFanControlPlacements);
                    Init2FanControl4IT570x(current5701eModel, ref pTargetFanControlPlacements, false, pwm1FunctionType_570x, pwm2FunctionType_570x);
                    break;

                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8628x1_WithoutOPT:
                case AmdMotherboardGroupIdentification.AM5_B850_IT8690x1_IT8538x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT8569x1:
                    // Only the IT868x and IT879x builders run, giving eight entries: five from the
                    // first chip and three from the second.
                    Init5FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    Init3FanControl4IT879x(current8695eModel, ref pTargetFanControlPlacements);
                    break;

                case AmdMotherboardGroupIdentification.AM5_X870E_IT8696x2_IT8981x2:
                    Init5FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    // This case differs from the one above only in the IT879x variant. That
                    // variant's System4 entry reads temperature input 0 instead of 8.
                    Init3FanControl4IT879x_ForMachine(current8695eModel, ref pTargetFanControlPlacements);
                    break;

                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT5792x1:
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT8628x1_IT5704x1:
                    // Only the first chip is listed, and all five optional channels are used. pwm2
                    // to pwm4 System, pwm5 PCH and pwm6 Pump give CPU, System1, System2, System3,
                    // CPUOPT on tachometer 0 and System4Pump, six entries.
                    Init6FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
                    break;

                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x1_IT5704x2:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8627x1_IT5704x2:
                    // Only the first chip is listed. Init5FanControl4IT868x fixes pwm6 to Unknown,
                    // so the result is five entries, with nothing at index 5.
                    Init5FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType);
                    break;

                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT5702x1:
                    // These assignments change the locals only for this call, because Get declares
                    // them fresh each time. The result is CPU, System1, Fan2Pump at index 2,
                    // nothing at index 3, and CPUOPT at index 4: four entries, the same set
                    // Init4FanControl4IT868x builds.
                    pwm2FunctionType = FanHeaderFunctionTypes.System;
                    pwm3FunctionType = FanHeaderFunctionTypes.Pump;
                    pwm4FunctionType = FanHeaderFunctionTypes.Unknown;
                    pwm5FunctionType = FanHeaderFunctionTypes.PCH;
                    pwm6FunctionType = FanHeaderFunctionTypes.Unknown;
                    Init6FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
                    break;

                // A620M S5X
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT8628x1:
                    // pwm2 PCH titles index 1 with the plain System position. pwm3 PCH titles
                    // index 2 PT and points it at temperature input 4, and with pwm4 Unknown
                    // nothing overrides that input. The values match
                    // Init4FanControl4IT868xOptWithoutFan1, giving four entries.
                    pwm2FunctionType = FanHeaderFunctionTypes.PCH;
                    pwm3FunctionType = FanHeaderFunctionTypes.PCH;
                    pwm4FunctionType = FanHeaderFunctionTypes.Unknown;
                    pwm5FunctionType = FanHeaderFunctionTypes.PCH;
                    pwm6FunctionType = FanHeaderFunctionTypes.Unknown;
                    Init6FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements, pwm2FunctionType, pwm3FunctionType, pwm4FunctionType, pwm5FunctionType, pwm6FunctionType);
                    break;

                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8569x1_IT5704x1:
                    // Init4FanControl4IT868x fixes System, Pump, Unknown, PCH and Unknown
                    // internally, giving CPU, System1, Fan2Pump and CPUOPT.
                    Init4FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements);
                    break;

                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x2:
                    // Gives three entries: CPU, System1, and CPUOPT at index 4, which reads
                    // tachometer input 0.
                    Init3FanControl4IT868x(current8696eModel, ref pTargetFanControlPlacements);
                    break;

                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT5706x1:
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT5704x1:
                    // Gives three entries: CPU, System1 and System2, with no CPUOPT channel.
                    Init3FanControl4IT868xWithoutOPT(current8696eModel, ref pTargetFanControlPlacements);
                    break;
            }
        }
        #endregion Public Method

        #region Protected Method

        /// <summary>
        /// Init5S the fan control4 I t868x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        /// <param name="pwm3FunctionType">Type of the PWM3 function.</param>
        /// <param name="pwm4FunctionType">Type of the PWM4 function.</param>
        /// <param name="pwm5FunctionType">Type of the PWM5 function.</param>
        protected void Init5FanControl4IT868x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements,
                                              FanHeaderFunctionTypes pwm3FunctionType,
                                              FanHeaderFunctionTypes pwm4FunctionType,
                                              FanHeaderFunctionTypes pwm5FunctionType)
        {
            // pwm2 is fixed to System and pwm6 to Unknown, so at most five placements result: CPU
            // at index 0 and indexes 1 to 4. An index is left out only when the caller passes
            // Unknown for it.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Unknown;

            Init6FanControl4IT868x(superIoModel,
                                   ref pFanControlPlacements,
                                   pwm2FunctionType,
                                   pwm3FunctionType,
                                   pwm4FunctionType,
                                   pwm5FunctionType,
                                   pwm6FunctionType);
        }

        /// <summary>
        /// Init4S the fan control4 I t868x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        protected void Init4FanControl4IT868x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements)
        {
            // Traced through Init6FanControl4IT868x: CPU at 0, System1 at 1, Fan2Pump at 2 on
            // temperature input 0, index 3 omitted, and CPUOPT at 4 on tachometer input 0.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Pump;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.PCH;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Unknown;

            Init6FanControl4IT868x(superIoModel,
                                   ref pFanControlPlacements,
                                   pwm2FunctionType,
                                   pwm3FunctionType,
                                   pwm4FunctionType,
                                   pwm5FunctionType,
                                   pwm6FunctionType);
        }

        /// <summary>
        /// Init4S the fan control4 I t868x OPT.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        protected void Init4FanControl4IT868xOpt(ChipModels superIoModel,
                                                 ref List<FanControlPlacement> pFanControlPlacements)
        {
            // Yields CPU, System1 and System2 at indexes 0 to 2, then CPUOPT at index 4. Indexes 3
            // and 5 are omitted because their types are Unknown.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.PCH;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Unknown;

            Init6FanControl4IT868x(superIoModel,
                                   ref pFanControlPlacements,
                                   pwm2FunctionType,
                                   pwm3FunctionType,
                                   pwm4FunctionType,
                                   pwm5FunctionType,
                                   pwm6FunctionType);
        }

        /// <summary>
        /// Init4S the fan control4 I t868x OPT WithoutF an1.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        protected void Init4FanControl4IT868xOptWithoutFan1(ChipModels superIoModel,
                                                            ref List<FanControlPlacement> pFanControlPlacements)
        {
            // PCH at pwm2 gives the plain System title at index 1. PCH at pwm3 gives PT on
            // temperature input 4 at index 2, and PCH at pwm5 gives CPUOPT on tachometer 0, so
            // four entries result.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.PCH;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.PCH;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.PCH;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Unknown;

            Init6FanControl4IT868x(superIoModel,
                                   ref pFanControlPlacements,
                                   pwm2FunctionType,
                                   pwm3FunctionType,
                                   pwm4FunctionType,
                                   pwm5FunctionType,
                                   pwm6FunctionType);
        }

        /// <summary>
        /// Init3S the fan control4 I t868x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        protected void Init3FanControl4IT868x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements)
        {
            // CPUOPT is not a case in the pwm5 switch of Init6FanControl4IT868x, so it takes the
            // default branch: CPUOPT title and tachometer input 0. The list is CPU, System1 and
            // CPUOPT.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.CPUOPT;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Unknown;

            Init6FanControl4IT868x(superIoModel,
                                   ref pFanControlPlacements,
                                   pwm2FunctionType,
                                   pwm3FunctionType,
                                   pwm4FunctionType,
                                   pwm5FunctionType,
                                   pwm6FunctionType);
        }

        /// <summary>
        /// Init3S the fan control4 I t868x without OPT.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        protected void Init3FanControl4IT868xWithoutOPT(ChipModels superIoModel,
                                                        ref List<FanControlPlacement> pFanControlPlacements)
        {
            // Only pwm2 and pwm3 are active, giving CPU, System1 and System2, all with default
            // temperature inputs.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Unknown;

            Init6FanControl4IT868x(superIoModel,
                                   ref pFanControlPlacements,
                                   pwm2FunctionType,
                                   pwm3FunctionType,
                                   pwm4FunctionType,
                                   pwm5FunctionType,
                                   pwm6FunctionType);
        }

        /// <summary>
        /// Init2S the fan control4 I t868x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        protected void Init2FanControl4IT868x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements)
        {
            // Only pwm2 is active, so the list holds CPU at index 0 and System1 at index 1.
            FanHeaderFunctionTypes pwm2FunctionType = FanHeaderFunctionTypes.System;
            FanHeaderFunctionTypes pwm3FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm4FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm5FunctionType = FanHeaderFunctionTypes.Unknown;
            FanHeaderFunctionTypes pwm6FunctionType = FanHeaderFunctionTypes.Unknown;

            Init6FanControl4IT868x(superIoModel,
                                   ref pFanControlPlacements,
                                   pwm2FunctionType,
                                   pwm3FunctionType,
                                   pwm4FunctionType,
                                   pwm5FunctionType,
                                   pwm6FunctionType);
        }

        /// <summary>
        /// Init6S the fan control4 I t868x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        /// <param name="pwm2FunctionType">Type of the PWM2 function.</param>
        /// <param name="pwm3FunctionType">Type of the PWM3 function.</param>
        /// <param name="pwm4FunctionType">Type of the PWM4 function.</param>
        /// <param name="pwm5FunctionType">Type of the PWM5 function.</param>
        /// <param name="pwm6FunctionType">Type of the PWM6 function.</param>
        protected void Init6FanControl4IT868x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements,
                                              FanHeaderFunctionTypes pwm2FunctionType,
                                              FanHeaderFunctionTypes pwm3FunctionType,
                                              FanHeaderFunctionTypes pwm4FunctionType,
                                              FanHeaderFunctionTypes pwm5FunctionType,
                                              FanHeaderFunctionTypes pwm6FunctionType)
        {
            // currentMode receives each retrieved BIOS mode in turn and is copied into the
            // placement just built. bCurrentStopEnable exists only to satisfy the out parameter.
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            FanControlPlacement cpuFanControlPlacement = null;
            FanControlPlacement systemFanControlPlacement1 = null;
            FanControlPlacement systemFanControlPlacement2 = null;
            FanControlPlacement systemFanControlPlacement3 = null;
            FanControlPlacement systemFanControlPlacement4 = null;
            FanControlPlacement systemFanControlPlacement5 = null;
            ChipModels currentModel = ChipModels.Unknown;

            // An Unknown model or a null list adds nothing. Otherwise the list is cleared, which
            // is why Get must call this builder before the other chips' builders.
            if (superIoModel == ChipModels.Unknown)
            {
                return;
            }

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            currentModel = superIoModel;

            // Generic.
            cpuFanControlPlacement = new FanControlPlacement() {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = currentModel,
                Mode = FanSpeedControlModes.Thermal_Cruise,
                TemperatureInputIndex = 2,
            };
            // The CPU entry is added without a condition at index 0, with tachometer 0 and
            // temperature input 2. Its initial Thermal_Cruise mode is replaced here by the
            // retrieved mode, which is Manual whenever the lookup exits early.
            RetrieveBiosFanControlConfigs(cpuFanControlPlacement.ChipModel,
                                          cpuFanControlPlacement.Index,
                                          out currentMode,
                                          out bCurrentStopEnable);
            cpuFanControlPlacement.Mode = currentMode;
            pFanControlPlacements.Add(cpuFanControlPlacement);

            // A channel whose function type is Unknown is skipped entirely. Otherwise Index and
            // FanTachometerInputIndex equal the PWM number minus one, so pwm2 becomes index 1.
            if (pwm2FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemFanControlPlacement1 = new FanControlPlacement() {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0,
                };

                // PCH selects the plain System position title, while System and any other type
                // select System1. TemperatureInputIndex stays 0 in both branches.
                switch (pwm2FunctionType)
                {
                    case FanHeaderFunctionTypes.PCH:
                        systemFanControlPlacement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.System);
                        break;

                    case FanHeaderFunctionTypes.System:
                    default:
                        systemFanControlPlacement1.Title = AmdFanNameGenerator.ToTitle(FanPositions.System1);
                        break;
                }

                // Each channel ends the same way: look up the BIOS mode by chip model and index,
                // overwrite Mode, then append. The list order therefore follows channel order.
                RetrieveBiosFanControlConfigs(systemFanControlPlacement1.ChipModel,
                                              systemFanControlPlacement1.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemFanControlPlacement1.Mode = currentMode;
                pFanControlPlacements.Add(systemFanControlPlacement1);
            }

            // pwm3 becomes index 2, starting on temperature input 0 before the switch below
            // adjusts it.
            if (pwm3FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemFanControlPlacement2 = new FanControlPlacement() {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0,
                };

                // The type picks the title and may move the temperature input. Pump keeps input 0,
                // PCH selects input 4, CPUOPT selects input 2, and System or any other value keeps
                // input 0 with the System2 title.
                switch (pwm3FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump:
                        systemFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.Fan2Pump);
                        break;

                    case FanHeaderFunctionTypes.PCH:
                        // source: URS 5.2.7. Pwm4Path - SYSTEM 3... PCH
                        // Title should have no change in URS 5.3.6.13. AM5_B840_IT8696x1_IT8536x1_IT8628x1 Fan Control Configuration
                        systemFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.PT);
                        systemFanControlPlacement2.TemperatureInputIndex = 4;
                        break;

                    case FanHeaderFunctionTypes.CPUOPT:
                        systemFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        systemFanControlPlacement2.TemperatureInputIndex = 2;
                        break;

                    case FanHeaderFunctionTypes.System:
                    default:
                        systemFanControlPlacement2.Title = AmdFanNameGenerator.ToTitle(FanPositions.System2);
                        break;
                }

                RetrieveBiosFanControlConfigs(systemFanControlPlacement2.ChipModel,
                                              systemFanControlPlacement2.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemFanControlPlacement2.Mode = currentMode;
                pFanControlPlacements.Add(systemFanControlPlacement2);
            }

            // The literal title in the initializer is replaced in every branch of the switch
            // below, the default branch included.
            if (pwm4FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemFanControlPlacement3 = new FanControlPlacement() {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 0,
                };

                switch (pwm4FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump:
                        systemFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3Pump);
                        break;

                    // PCH moves index 3 to temperature input 1 and copies that input onto index 2
                    // when index 2 exists, overriding the 0, 4 or 2 set by the pwm3 switch. This
                    // depends on index 2 being built first. Example: pwm3 PCH with pwm4 PCH leaves
                    // both entries on input 1.
                    case FanHeaderFunctionTypes.PCH:
                        systemFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.PCH);
                        systemFanControlPlacement3.TemperatureInputIndex = 1;
                        if (systemFanControlPlacement2 != null)
                        {
                            systemFanControlPlacement2.TemperatureInputIndex = systemFanControlPlacement3.TemperatureInputIndex;
                        }
                        break;

                    case FanHeaderFunctionTypes.System:
                    default:
                        systemFanControlPlacement3.Title = AmdFanNameGenerator.ToTitle(FanPositions.System3);
                        break;
                }

                RetrieveBiosFanControlConfigs(systemFanControlPlacement3.ChipModel,
                                              systemFanControlPlacement3.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemFanControlPlacement3.Mode = currentMode;
                pFanControlPlacements.Add(systemFanControlPlacement3);
            }

            // pwm5 becomes index 4 on temperature input 2. As with the entries above, the literal
            // title is always replaced by the switch.
            if (pwm5FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemFanControlPlacement4 = new FanControlPlacement() {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                // Only System keeps tachometer index 4 and the System4 title. PCH and every other
                // type take the CPUOPT title and read tachometer input 0, the same input as the
                // CPU entry.
                switch (pwm5FunctionType)
                {
                    case FanHeaderFunctionTypes.System:
                        systemFanControlPlacement4.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
                        break;

                    case FanHeaderFunctionTypes.PCH:
                    default:
                        systemFanControlPlacement4.Title = AmdFanNameGenerator.ToTitle(FanPositions.CPUOPT);
                        systemFanControlPlacement4.FanTachometerInputIndex = 0;
                        break;
                }

                RetrieveBiosFanControlConfigs(systemFanControlPlacement4.ChipModel,
                                              systemFanControlPlacement4.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemFanControlPlacement4.Mode = currentMode;
                pFanControlPlacements.Add(systemFanControlPlacement4);
            }

            // pwm6 becomes index 5 on temperature input 2, and the switch replaces its literal
            // title in every branch.
            if (pwm6FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemFanControlPlacement5 = new FanControlPlacement() {
                    Index = 5,
                    FanTachometerInputIndex = 5,
                    Title = "System 4",
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };

                // Pump selects the System4Pump title, and System or any other type selects
                // System4.
                switch (pwm6FunctionType)
                {
                    case FanHeaderFunctionTypes.Pump:
                        systemFanControlPlacement5.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4Pump);
                        break;

                    case FanHeaderFunctionTypes.System:
                    default:
                        systemFanControlPlacement5.Title = AmdFanNameGenerator.ToTitle(FanPositions.System4);
                        break;
                }

                RetrieveBiosFanControlConfigs(systemFanControlPlacement5.ChipModel,
                                              systemFanControlPlacement5.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemFanControlPlacement5.Mode = currentMode;
                pFanControlPlacements.Add(systemFanControlPlacement5);
            }
        }

        /// <summary>
        /// Init3S the fan control4 I t879x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        protected void Init3FanControl4IT879x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanControlPlacement sys5PumpPlacement = null;
            FanControlPlacement sys6PumpPlacement = null;
            FanControlPlacement sys4FanPlacement = null;
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            ChipModels currentModel = ChipModels.Unknown;

            // A null list or an Unknown model adds nothing, and so does an empty list. This
            // builder therefore only appends after a first-chip builder has filled the list, and
            // it never clears.
            if (superIoModel == ChipModels.Unknown)
            {
                return;
            }

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            currentModel = superIoModel;

            sys5PumpPlacement = new FanControlPlacement() {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = currentModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 2
            };
            // System5Pump sits at index 0 on temperature input 2; RetrieveBiosFanControlConfigs
            // pairs the index with this chip's model to find the BIOS list position.
            RetrieveBiosFanControlConfigs(sys5PumpPlacement.ChipModel,
                                          sys5PumpPlacement.Index,
                                          out currentMode,
                                          out bCurrentStopEnable);
            sys5PumpPlacement.Mode = currentMode;
            pFanControlPlacements.Add(sys5PumpPlacement);

            sys6PumpPlacement = new FanControlPlacement() {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = currentModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 2
            };
            // System6Pump at index 1 also reads temperature input 2.
            RetrieveBiosFanControlConfigs(sys6PumpPlacement.ChipModel,
                                          sys6PumpPlacement.Index,
                                          out currentMode,
                                          out bCurrentStopEnable);
            sys6PumpPlacement.Mode = currentMode;
            pFanControlPlacements.Add(sys6PumpPlacement);

            sys4FanPlacement = new FanControlPlacement() {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = currentModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 8
            };
            // System4 at index 2 reads temperature input 8. That input is the only difference from
            // Init3FanControl4IT879x_ForMachine, which uses 0.
            RetrieveBiosFanControlConfigs(sys4FanPlacement.ChipModel,
                                          sys4FanPlacement.Index,
                                          out currentMode,
                                          out bCurrentStopEnable);
            sys4FanPlacement.Mode = currentMode;
            pFanControlPlacements.Add(sys4FanPlacement);
        }

        /// <summary>
        /// Init3S the fan control4 I t879x_ for machine.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        protected void Init3FanControl4IT879x_ForMachine(ChipModels superIoModel,
                                                        ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanControlPlacement sys5PumpPlacement = null;
            FanControlPlacement sys6PumpPlacement = null;
            FanControlPlacement sys4FanPlacement = null;
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            ChipModels currentModel = ChipModels.Unknown;

            if (superIoModel == ChipModels.Unknown)
            {
                return;
            }

            if (pFanControlPlacements == null)
            {
                return;
            }

            // The guards match Init3FanControl4IT879x: an empty list means no first-chip entries
            // were built, so nothing is appended.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            currentModel = superIoModel;

            sys5PumpPlacement = new FanControlPlacement() {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System5Pump),
                ChipModel = currentModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(sys5PumpPlacement.ChipModel,
                                          sys5PumpPlacement.Index,
                                          out currentMode,
                                          out bCurrentStopEnable);
            sys5PumpPlacement.Mode = currentMode;
            pFanControlPlacements.Add(sys5PumpPlacement);

            sys6PumpPlacement = new FanControlPlacement() {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System6Pump),
                ChipModel = currentModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(sys6PumpPlacement.ChipModel,
                                          sys6PumpPlacement.Index,
                                          out currentMode,
                                          out bCurrentStopEnable);
            sys6PumpPlacement.Mode = currentMode;
            pFanControlPlacements.Add(sys6PumpPlacement);

            sys4FanPlacement = new FanControlPlacement() {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = AmdFanNameGenerator.ToTitle(FanPositions.System4),
                ChipModel = currentModel,
                Mode = FanSpeedControlModes.Manual,
                TemperatureInputIndex = 0
            };
            // This System4 entry at index 2 reads temperature input 0; the other two entries and
            // their inputs match Init3FanControl4IT879x.
            RetrieveBiosFanControlConfigs(sys4FanPlacement.ChipModel,
                                          sys4FanPlacement.Index,
                                          out currentMode,
                                          out bCurrentStopEnable);
            sys4FanPlacement.Mode = currentMode;
            pFanControlPlacements.Add(sys4FanPlacement);
        }

        /// <summary>
        /// Init2S the fan control4 I t570x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        /// <param name="bClearOutputList">The b clear output list.</param>
        /// <param name="pwm1FunctionType">Type of the PWM1 function.</param>
        /// <param name="pwm2FunctionType">Type of the PWM2 function.</param>
        protected void Init2FanControl4IT570x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements,
                                              bool bClearOutputList,
                                              FanHeaderFunctionTypes pwm1FunctionType,
                                              FanHeaderFunctionTypes pwm2FunctionType)
        {
            FanControlPlacement systemPumpFan7Placement = null;
            FanControlPlacement systemPumpFan8Placement = null;
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            ChipModels currentModel = ChipModels.Unknown;

            if (superIoModel == ChipModels.Unknown)
            {
                return;
            }

            if (pFanControlPlacements == null)
            {
                return;
            }

            // With bClearOutputList false, as Get passes, entries are appended after those already
            // present. Unlike the IT879x builder, this one also accepts an empty list and fills
            // it.
            if ((bClearOutputList == true) && (pFanControlPlacements.Count > 0))
            {
                pFanControlPlacements.Clear();
            }

            currentModel = superIoModel;

            // Generic.

            if (pwm1FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                // Only Unknown versus any other value matters for this chip: the function type
                // never changes the title or the inputs. Index 0 is System7Pump on temperature
                // input 2.
                systemPumpFan7Placement = new FanControlPlacement() {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System7Pump),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(systemPumpFan7Placement.ChipModel,
                                              systemPumpFan7Placement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemPumpFan7Placement.Mode = currentMode;
                pFanControlPlacements.Add(systemPumpFan7Placement);
            }

            if (pwm2FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                // Index 1 is System8Pump, also on temperature input 2.
                systemPumpFan8Placement = new FanControlPlacement() {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System8Pump),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(systemPumpFan8Placement.ChipModel,
                                              systemPumpFan8Placement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemPumpFan8Placement.Mode = currentMode;
                pFanControlPlacements.Add(systemPumpFan8Placement);
            }
        }

        /// <summary>
        /// Init3S the fan control4 I t570x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        /// <param name="bClearOutputList">The b clear output list.</param>
        /// <param name="pwm1FunctionType">Type of the PWM1 function.</param>
        /// <param name="pwm2FunctionType">Type of the PWM2 function.</param>
        /// <param name="pwm3FunctionType">Type of the PWM3 function.</param>
        protected void Init3FanControl4IT570x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements,
                                              bool bClearOutputList,
                                              FanHeaderFunctionTypes pwm1FunctionType,
                                              FanHeaderFunctionTypes pwm2FunctionType,
                                              FanHeaderFunctionTypes pwm3FunctionType)
        {
            FanControlPlacement systemPumpFan7Placement = null;
            FanControlPlacement systemPumpFan8Placement = null;
            FanControlPlacement sysDdrPlacement = null;
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            ChipModels currentModel = ChipModels.Unknown;

            if (superIoModel == ChipModels.Unknown)
            {
                return;
            }

            if (pFanControlPlacements == null)
            {
                return;
            }

            // The clearing rule matches Init2FanControl4IT570x, so Get's call appends after the
            // IT868x and IT879x entries.
            if ((bClearOutputList == true) && (pFanControlPlacements.Count > 0))
            {
                pFanControlPlacements.Clear();
            }

            currentModel = superIoModel;

            // Generic.
            if (pwm1FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemPumpFan7Placement = new FanControlPlacement() {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System7Pump),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(systemPumpFan7Placement.ChipModel,
                                              systemPumpFan7Placement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemPumpFan7Placement.Mode = currentMode;
                pFanControlPlacements.Add(systemPumpFan7Placement);
            }

            if (pwm2FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemPumpFan8Placement = new FanControlPlacement() {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System8Pump),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(systemPumpFan8Placement.ChipModel,
                                              systemPumpFan8Placement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemPumpFan8Placement.Mode = currentMode;
                pFanControlPlacements.Add(systemPumpFan8Placement);
            }

            if (pwm3FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                // The third channel adds DDR at index 2, on the same temperature input 2 as the
                // two pump entries.
                sysDdrPlacement = new FanControlPlacement() {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.DDR),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(sysDdrPlacement.ChipModel,
                                              sysDdrPlacement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                sysDdrPlacement.Mode = currentMode;
                pFanControlPlacements.Add(sysDdrPlacement);
            }
        }

        /// <summary>
        /// Init4S the fan control4 I t570x.
        /// </summary>
        /// <param name="superIoModel">The super io model.</param>
        /// <param name="pFanControlPlacements">The p fan control placements.</param>
        /// <param name="bClearOutputList">The b clear output list.</param>
        /// <param name="pwm1FunctionType">Type of the PWM1 function.</param>
        /// <param name="pwm2FunctionType">Type of the PWM2 function.</param>
        /// <param name="pwm3FunctionType">Type of the PWM3 function.</param>
        /// <param name="pwm4FunctionType">Type of the PWM4 function.</param>
        protected void Init4FanControl4IT570x(ChipModels superIoModel,
                                              ref List<FanControlPlacement> pFanControlPlacements,
                                              bool bClearOutputList,
                                              FanHeaderFunctionTypes pwm1FunctionType,
                                              FanHeaderFunctionTypes pwm2FunctionType,
                                              FanHeaderFunctionTypes pwm3FunctionType,
                                              FanHeaderFunctionTypes pwm4FunctionType)
        {
            FanControlPlacement systemPumpFan7Placement = null;
            FanControlPlacement systemPumpFan8Placement = null;
            FanControlPlacement sysDdrPlacement = null;
            FanControlPlacement M2Placement = null;
            FanSpeedControlModes currentMode = FanSpeedControlModes.Manual;
            bool bCurrentStopEnable = false;
            ChipModels currentModel = ChipModels.Unknown;

            if (superIoModel == ChipModels.Unknown)
            {
                return;
            }

            if (pFanControlPlacements == null)
            {
                return;
            }

            // The clearing rule and the first three channels match Init3FanControl4IT570x.
            if ((bClearOutputList == true) && (pFanControlPlacements.Count > 0))
            {
                pFanControlPlacements.Clear();
            }

            currentModel = superIoModel;

            // Generic.
            if (pwm1FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemPumpFan7Placement = new FanControlPlacement() {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System7Pump),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(systemPumpFan7Placement.ChipModel,
                                              systemPumpFan7Placement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemPumpFan7Placement.Mode = currentMode;
                pFanControlPlacements.Add(systemPumpFan7Placement);
            }

            if (pwm2FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                systemPumpFan8Placement = new FanControlPlacement() {
                    Index = 1,
                    FanTachometerInputIndex = 1,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.System8Pump),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(systemPumpFan8Placement.ChipModel,
                                              systemPumpFan8Placement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                systemPumpFan8Placement.Mode = currentMode;
                pFanControlPlacements.Add(systemPumpFan8Placement);
            }

            if (pwm3FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                sysDdrPlacement = new FanControlPlacement() {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.DDR),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(sysDdrPlacement.ChipModel,
                                              sysDdrPlacement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                sysDdrPlacement.Mode = currentMode;
                pFanControlPlacements.Add(sysDdrPlacement);
            }

            if (pwm4FunctionType != FanHeaderFunctionTypes.Unknown)
            {
                // The fourth channel adds M2 at index 3. Passing System for all four channels
                // yields System7Pump, System8Pump, DDR and M2 at indexes 0 to 3, all on
                // temperature input 2.
                M2Placement = new FanControlPlacement() {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = AmdFanNameGenerator.ToTitle(FanPositions.M2),
                    ChipModel = currentModel,
                    Mode = FanSpeedControlModes.Manual,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(M2Placement.ChipModel,
                                              M2Placement.Index,
                                              out currentMode,
                                              out bCurrentStopEnable);
                M2Placement.Mode = currentMode;
                pFanControlPlacements.Add(M2Placement);
            }
        }
        #endregion Protected Method

        #region Private Method

        /// <summary>
        /// Retrieves the initialize flag.
        /// </summary>
        /// <param name="pbInitFirstSuperIOFlag">The boolean value of Initialize first SuperIO flag.</param>
        /// <param name="pbInitH2RamFlag">The boolean value of Initialize H2RAM flag.</param>
        /// <param name="pbInitSecondSuperIOFlag">The boolean value of Initialize 2nd SuperIO flag.</param>
        /// <param name="pbInitH2RamIT57xxFlag">The boolean value of Initialize H2RAM IT57xx flag.</param>
        /// <param name="pbInitEcIoPortFlag">The boolean value of Initialize EC IO Port flag.</param>
        /// <param name="pbInitpbInitEcIoPortIT57xxFlag">The boolean value of Initialize IT57xx EC IO Port flag.</param>
        private void RetrieveInitializeFlag(out bool pbInitFirstSuperIOFlag,
                                            out bool pbInitH2RamFlag,
                                            out bool pbInitSecondSuperIOFlag,
                                            out bool pbInitH2RamIT57xxFlag,
                                            out bool pbInitEcIoPortFlag,
                                            out bool pbInitpbInitEcIoPortIT57xxFlag)
        {
            // All six outputs are cleared first, so a case that does not assign a flag leaves it
            // false.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            pbInitH2RamIT57xxFlag = false;
            pbInitEcIoPortFlag = false;
            pbInitpbInitEcIoPortIT57xxFlag = false;

            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5701x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5702x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8568x1:
                case AmdMotherboardGroupIdentification.AM5_B850_IT8690x1_IT8538x1_IT5706x1:
                    // Check for the SYS FAN1~5 TACH Setting
                    pbInitFirstSuperIOFlag = true;

                    // Don't Check for the TSIx_TEMP flag setting
                    pbInitH2RamFlag = true;

                    // Check the FAN6_1~4_TACH flag
                    pbInitSecondSuperIOFlag = true;

                    // pbInitH2RamIT57xxFlag is set for these four groups and for the next four.
                    // None of the cases in this switch sets either EC I/O port output, so both
                    // stay false.
                    pbInitH2RamIT57xxFlag = true;
                    break;

                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5792x1:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8627x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT5704x1:
                    // Same as the case above except that the second super I/O flag is false.
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    pbInitH2RamIT57xxFlag = true;
                    break;

                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8628x1_WithoutOPT:
                case AmdMotherboardGroupIdentification.AM5_B850_IT8690x1_IT8538x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT8569x1:
                case AmdMotherboardGroupIdentification.AM5_X870E_IT8696x2_IT8981x2:
                    // H2RAM is requested for the IT87xx side only, and both IT57xx outputs stay
                    // false.
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;

                // AM4
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x2:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8627x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8569x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x1_IT5704x2:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8627x1_IT5704x2:

                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT5792x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT5702x1:
                // A620M S5X
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT8628x1_IT5704x1:
                // The listed groups share the default branch. Any other HealthNumber, including
                // the default left by an unsupported construction, also reports only the first
                // super I/O flag.
                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        /// <summary>
        /// Check if input group number is AM5 626
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <returns>It returns true if input group number is AM5 626; otherwise it returns false.</returns>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bResult = false;

            // This switch is the only gate for IsSupported. A group listed here without a case in
            // Get's switch yields an empty placement list, and one missing from
            // RetrieveInitializeFlag takes that switch's default branch.
            switch (healthNumber)
            {
                // AM5
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5701x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8628x1_WithoutOPT:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5702x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT5792x1:
                case AmdMotherboardGroupIdentification.AM5_X870_IT8696x2_IT8797x1_IT8568x1:
                case AmdMotherboardGroupIdentification.AM5_X870E_IT8696x2_IT8981x2:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8627x1_IT5704x1:

                case AmdMotherboardGroupIdentification.AM5_B850_IT8690x1_IT8538x1_IT5706x1:
                case AmdMotherboardGroupIdentification.AM5_B850_IT8690x1_IT8538x1_IT8628x1:

                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT8569x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT5702x1:
                case AmdMotherboardGroupIdentification.AM5_X840_IT8696x1_IT8536x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT5792x1:
                case AmdMotherboardGroupIdentification.AM5_B840_IT8696x1_IT8536x1_IT5706x1:

                // AM4
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x2:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8628x1_IT5704x2:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8569x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8627x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM4_A620_IT8689x1_IT8627x1_IT5704x2:
                // A620M S5X
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT8628x1:
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT5704x1:
                case AmdMotherboardGroupIdentification.AM4_A620M_IT8689x1_IT8628x1_IT5704x1:

                    bResult = true;
                    break;

                default:
                    // None and every unlisted value land here, so the constructor stops after
                    // setting IsSupported.
                    bResult = false;
                    break;
            }

            return bResult;
        }


        /// <summary>
        /// Init the IT H2RAM smart fan low temperature trigger object.
        /// </summary>
        /// <returns>System.Boolean.</returns>
        private bool InitITH2RamSmartFanLowTemperatureTriggerObject()
        {
            return false;
        }


        /// <summary>
        /// Retrieves the BIOS fan control configs.
        /// </summary>
        /// <param name="targetChipModel">The target chip model.</param>
        /// <param name="targetFanControlIndex">Index of the target fan control.</param>
        /// <param name="pCurrentMode">The p current mode.</param>
        /// <param name="pCurrentStopEnable">if set to <c>true</c> [p current stop enable].</param>
        /// <returns>System.Boolean.</returns>
        private bool RetrieveBiosFanControlConfigs(ChipModels targetChipModel,
                                                   int targetFanControlIndex,
                                                   out FanSpeedControlModes pCurrentMode,
                                                   out bool pCurrentStopEnable)
        {
            bool bResult = false;
            int fanControlIndex = 0;

            // The outputs default to Manual and false before any check. Every caller copies
            // pCurrentMode into Mode without testing the return value, so any early exit leaves
            // that placement in Manual mode.
            pCurrentMode = FanSpeedControlModes.Manual;
            pCurrentStopEnable = false;

            // The trigger-object setup gates everything below: when it reports false, the method
            // returns false and keeps the defaults above.
            bResult = InitITH2RamSmartFanLowTemperatureTriggerObject();
            if (bResult == false)
            {
                return bResult;
            }

            // The two member lists are created on first use and shared by every placement this
            // instance builds.
            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<Int32>();
            }

            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<Boolean>();
            }

            // The BIOS lists are fetched only while the mode list is empty. The fill runs once per
            // instance if it yields entries, and it is tried again on each call while it does not.
            if (m_biosFanControlModeList.Count == 0)
            {
                RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList,
                                              ref m_biosFanControlStopEnableList);
            }

            if (m_biosFanControlModeList.Count == 0)
            {
                return bResult;
            }

            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return bResult;
            }

            // Maps the per-chip logical index to a position in the BIOS lists. A result of -1
            // means the chip model and index have no mapping, and the method returns false with
            // the defaults.
            fanControlIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (fanControlIndex == -1)
            {
                return bResult;
            }

            // Each list is bounds-checked on its own, so a short stop-enable list still lets the
            // mode through and vice versa. Once the mapping succeeds, the method returns true even
            // if neither index was in range.
            if (fanControlIndex < m_biosFanControlModeList.Count)
            {
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[fanControlIndex]);
            }

            if (fanControlIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[fanControlIndex];
            }

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Retrieves the BIOS fan control configs.
        /// </summary>
        /// <param name="pCurrentBiosFanControlModeList">The p current BIOS fan control mode list.</param>
        /// <param name="pCurrentBiosFanControlStopEnableList">The p current BIOS fan control stop enable list.</param>
        /// <returns>System.Boolean.</returns>
        private bool RetrieveBiosFanControlConfigs(ref List<Int32> pCurrentBiosFanControlModeList, 
                                                   ref List<Boolean> pCurrentBiosFanControlStopEnableList)
        {
            return false;
        }
        #endregion Private Method
    }
}
