/*
 * Maps a board group id from one AM5 family to the labelled voltage inputs of its hardware monitor
 * chips, and scales raw readings from those chips into final voltages. The constructor checks
 * support, reads the input count from the group description and works out how many inputs each
 * controller contributes. Get then builds a placement list (index, title and chip model) for the
 * stored HealthNumber. ToVoltageGain sends a reading list to the first- or second-controller
 * scaling routine. The placement indexes chosen for each controller line up with the raw positions
 * those routines keep or skip.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement
{
    /// <summary>
    /// AM5 AX670 series, Voltage Input Placement
    /// </summary>
    internal class AmdAm5Ax670SeriesVoltageInputPlacementManagement
        : AmdBaseVoltageInputPlacementManagement
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdAm5Ax670SeriesVoltageInputPlacementManagement"/> class.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        public AmdAm5Ax670SeriesVoltageInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            List<VoltageInputPlacement> placements;

            // An unsupported id returns right away, so GroupNumber, HealthNumber and both
            // per-controller counts keep their defaults, and every public method later checks
            // IsSupported before doing any work.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            {
                return;
            }

            // GroupNumber holds the same id widened to an unsigned 64-bit value, which is the form
            // the group description parser takes.
            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;

            MotherboardGroupIdentificationBasicDescription groupDescriptionData = null;
            // The description is used only for its VoltageInputCount; the parser fills it through
            // the out parameter.
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out groupDescriptionData);
            VoltageInputCount = groupDescriptionData.VoltageInputCount;

            // Only six of the supported ids report a second controller; for the rest
            // SecondSuperIOVoltageInputCount is never set here.
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(HealthNumber);

            // This list exists only so the per-controller counts can be derived; Get later builds
            // a fresh list of its own for callers.
            placements = new List<VoltageInputPlacement>();

            // The two ids tested here use the variant that can add a seventh input at index 6, so
            // their first controller reports seven entries instead of six.
            if (healthNumber == AmdMotherboardGroupIdentification.AM5_AX670_MASTER_DDR4_924 ||
                healthNumber == AmdMotherboardGroupIdentification.AM5_AX670_ELITE_AX_DDR4_924)
            {
                VoltageInputTypes voltageInput6 = VoltageInputTypes.CPU_VDDIO_MEM;
                InitVoltageInput4IT868X(ChipModels.IT8696E, voltageInput6,
                    ref placements);
            }
            else
            {
                // Every other supported id gets the fixed six-entry layout, indexes 0 to 5.
                InitVoltageInput4IT868x(ChipModels.IT8689E, ref placements);
            }

            // Taken before any second-controller entries are appended, so it holds 6, or 7 for the
            // two ids above.
            FirstSuperIOVoltageInputCount = placements.Count;

            if (IsSecondSuperIOExist)
            {
                // Get places two second-controller inputs for every id that has one, and the same
                // list is appended to, so only the entries added here are counted.
                Init2VoltageInput4IT879x(ChipModels.IT8791E, ref placements);
                // For example 6 first-controller entries plus 2 appended gives a Count of 8, and 8
                // - 6 = 2.
                SecondSuperIOVoltageInputCount = placements.Count - FirstSuperIOVoltageInputCount;
            }
        }

        #endregion Constructor

        #region Public

        /// <summary>
        /// Gets the specified target temperature input placements.
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">The target temperature input placements.</param>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            ChipModels secondSuperIOModel = ChipModels.IT8689E;
            ChipModels thirdSuperIOModel = ChipModels.IT8791E;
            VoltageInputTypes voltageInput6 = VoltageInputTypes.CPU_VDDIO_MEM;

            // A null list is ignored silently, since there is nothing to fill.
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }
            // Any earlier contents are dropped, so the list always holds only this board's
            // placements, and it stays empty for an unsupported board.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            // Clearing happens before this check, so an unsupported instance hands back an empty
            // list rather than an untouched one.
            if (!IsSupported)
            {
                return;
            }

            // Every id that CheckSupport accepts has its own case below, each adding
            // first-controller entries and, for the ids with a second controller, two more entries
            // after them.
            switch (HealthNumber)
            {
                // These three ids get the six standard first-controller inputs followed by the two
                // second-controller inputs at indexes 2 and 4.
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSMASTER_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSELITEAX_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSPROAX_DDR4:
                    {
                        InitVoltageInput4IT868x(secondSuperIOModel, ref pTargetTemperatureInputPlacements);
                        Init2VoltageInput4IT879x(thirdSuperIOModel, ref pTargetTemperatureInputPlacements);
                        break;
                    }
                // Same layout as the case above; only the first controller's chip model differs.
                case AmdMotherboardGroupIdentification.AM5_AX670_EASY_PLUS_DDR5:
                    {
                        secondSuperIOModel = ChipModels.IT8696E;
                        InitVoltageInput4IT868x(secondSuperIOModel, ref pTargetTemperatureInputPlacements);
                        Init2VoltageInput4IT879x(thirdSuperIOModel, ref pTargetTemperatureInputPlacements);
                        break;
                    }
                // These ids use the alternate title sets: index 0 is labelled as Vcore0 and index
                // 5 as Vcore1, and the second controller's two inputs get their own titles and
                // chip model.
                case AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_DDR5:
                case AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_REV2_DDR5:
                    {
                        thirdSuperIOModel = ChipModels.IT8688Trx50;
                        InitVoltageInput4IT868xTrx50(secondSuperIOModel, ref pTargetTemperatureInputPlacements);
                        Init2VoltageInput4IT879xTrx50(thirdSuperIOModel, ref pTargetTemperatureInputPlacements);
                    }
                    break;
                // Seven first-controller entries, the seventh being the memory I/O input at index
                // 6; no second-controller entries are added for these ids.
                case AmdMotherboardGroupIdentification.AM5_AX670_MASTER_DDR4_924:
                case AmdMotherboardGroupIdentification.AM5_AX670_ELITE_AX_DDR4_924:
                    {
                        secondSuperIOModel = ChipModels.IT8696E;
                        InitVoltageInput4IT868X(secondSuperIOModel, voltageInput6,
                            ref pTargetTemperatureInputPlacements);
                    }
                    break;
                // Six standard first-controller entries only, tagged with a different chip model
                // than the group below.
                case AmdMotherboardGroupIdentification.AM5_AX670_EASY_AX_DDR5:
                    {
                        secondSuperIOModel = ChipModels.IT8696E;
                        InitVoltageInput4IT868x(secondSuperIOModel, ref pTargetTemperatureInputPlacements);
                    }
                    break;
                // The plainest group: six standard first-controller entries with the default chip
                // model and no second controller.
                case AmdMotherboardGroupIdentification.AM5_AX670_UD_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_MASTER_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUS_XTREME_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_PRO_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_ELITE_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_EASY_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_ELITE_AX_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_PRO_RS_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_UD_AX_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_GAMING_X_AX_DDR5:
                    {
                        InitVoltageInput4IT868x(secondSuperIOModel, ref pTargetTemperatureInputPlacements);
                    }
                    break;
                // Only reached for an id CheckSupport rejects, in which case the list stays empty.
                default:
                    break;
            }
        }

        /// <summary>
        /// To the voltage gain.
        /// </summary>
        /// <param name="bFirstSuperIO">Is the first superio controller?.</param>
        /// <param name="sourceValues">The source voltages.</param>
        /// <param name="destinationValues">The destination vltages.</param>
        /// <returns>
        /// true if successful
        /// </returns>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<Single> sourceValues, ref List<Single> destinationValues)
        {
            // Returns false without writing anything when the destination is null, when the source
            // is empty or when the board is unsupported; otherwise returns what the chosen scaling
            // routine reports.
            bool isSucessful = false;

            if (destinationValues == null)
            {
                return isSucessful;
            }
            // The destination is cleared before the source is checked, so an empty source leaves
            // an empty destination and a false result.
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }
            if (sourceValues.Count == 0)
            {
                return isSucessful;
            }

            if (!IsSupported)
            {
                return isSucessful;
            }

            // The caller picks the controller; the first-controller routine takes no id because
            // its scaling is the same for every board in this family.
            if (bFirstSuperIO)
            {
                isSucessful = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                // The second-controller routine needs the id because which raw positions it keeps
                // depends on the board.
                isSucessful = ToVoltageGain4SecondSuperIO(HealthNumber, sourceValues, ref destinationValues);
            }

            return isSucessful;
        }

        #endregion Public

        #region Protected
        /// <summary>
        /// Initializes the temperature input 4it8688.
        /// </summary>
        /// <param name="targetSuperIoModel">The target super io model.</param>
        /// <param name="pVoltageInputPlacements">The p voltage input placements.</param>
        protected virtual void InitVoltageInput4IT868x(ChipModels targetSuperIoModel,
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // Entries are appended, not replaced, so the caller decides whether the list starts
            // empty; Get clears it first, the constructor starts from a new list.
            ChipModels superIOModel = targetSuperIoModel;

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 0, Title = "CPU Vcore", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "+3.3V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "+12V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 3, Title = "+5V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VCORE SOC", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "CPU VCORE MISC", ChipModel = superIOModel });
        }

        /// <summary>
        /// Initializes the temperature input 4it8688.
        /// </summary>
        /// <param name="targetSuperIoModel">The target super io model.</param>
        /// <param name="pVoltageInputPlacements">The p voltage input placements.</param>
        protected virtual void InitVoltageInput4IT868X(ChipModels targetSuperIoModel,
            VoltageInputTypes voltageInput6, ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            ChipModels superIOModel = targetSuperIoModel;
            VoltageInputPlacement placement6 = null;

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 0, Title = "CPU Vcore", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "+3.3V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "+12V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 3, Title = "+5V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VCORE SOC", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "CPU VCORE MISC", ChipModel = superIOModel });

            // None means no seventh input, so passing None gives the same six entries as the
            // method above.
            if (voltageInput6 != VoltageInputTypes.None)
            {
                placement6 = new VoltageInputPlacement();
                placement6.Index = 6;
                // Unlike the fixed titles above, the seventh title comes from the name generator
                // for the given input type.
                placement6.Title = AmdVoltageInNameGenerator.ToTitle(voltageInput6);
                placement6.ChipModel = superIOModel;

                pVoltageInputPlacements.Add(placement6);
            }
        }

        /// <summary>
        /// Initializes the temperature input 4it879x.
        /// </summary>
        /// <param name="targetSuperIoModel">The target super io model.</param>
        /// <param name="pVoltageInputPlacements">The p voltage input placements.</param>
        protected void Init3VoltageInput4IT879x(ChipModels targetSuperIoModel,
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            ChipModels superIOModel = targetSuperIoModel;

            // Three entries at indexes 2, 4 and 5, leaving positions 0, 1 and 3 of this controller
            // unlabelled.
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "PM VCC18", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VDD 18", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "PM VDD1V", ChipModel = superIOModel });
        }

        /// <summary>
        /// Initializes the temperature input 4it879x.
        /// </summary>
        /// <param name="targetSuperIoModel">The target super io model.</param>
        /// <param name="pVoltageInputPlacements">The p voltage input placements.</param>
        protected void Init2VoltageInput4IT879x(ChipModels targetSuperIoModel,
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            ChipModels superIOModel = targetSuperIoModel;

            // Only indexes 2 and 4 are placed; these are among the raw positions the
            // second-controller scaling routine keeps, while 0, 1 and 3 are skipped there.
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "VDD11 SIO", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VDD 18", ChipModel = superIOModel });
        }

        /// <summary>
        /// Toes the voltage gain4 first super io.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns>
        /// true if successful
        /// </returns>
        protected override bool ToVoltageGain4FirstSuperIO(List<Single> sourceValues, ref List<Single> destinationValues)
        {
            bool isSucessful = false;

            // Only raw positions 1, 2 and 3 are multiplied; every other position passes through
            // unscaled.
            Single VinMultiplier_VCC33 = (Single)1.6490f;
            Single VinMultiplier_12V = (Single)6.0000f;
            Single VinMultiplier_5V = (Single)2.5000f;

            Single R_V = 0.0f;
            Single Voltage = 0.0f;
            Single fDividerVcc = 0.0f;
            Int32 nmaxCount = 0;

            if (destinationValues == null)
            {
                return isSucessful;
            }
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }
            if (sourceValues.Count == 0)
            {
                return isSucessful;
            }

            // One output is added per source value except position 7, so 9 source values produce 8
            // outputs and every value after position 6 shifts down by one place.
            nmaxCount = sourceValues.Count;

            try
            {
                for (int i = 0; i < nmaxCount; i++)
                {
                    // Position 7 is left out entirely rather than written as zero.
                    if (i == 7) continue;

                    Voltage = 0.0f;
                    fDividerVcc = 0.0f;

                    R_V = sourceValues[i];
                    // A zero or negative raw reading yields 0 in the output, keeping the output
                    // aligned with the kept positions.
                    if (R_V > 0.0f)
                    {
                        // Example: a raw 2.0 at position 2 gives 2.0 * 6 = 12.0, a raw 0.5 at
                        // position 1 gives 0.8245, and a raw 1.2 at position 0 stays 1.2.
                        switch (i)
                        {
                            case 1:
                                {
                                    fDividerVcc = R_V * VinMultiplier_VCC33;
                                }
                                break;
                            case 2:
                                {
                                    fDividerVcc = R_V * VinMultiplier_12V;
                                }
                                break;
                            case 3:
                                {
                                    fDividerVcc = R_V * VinMultiplier_5V;
                                }
                                break;
                            default:
                                {
                                    fDividerVcc = R_V;
                                }
                                break;
                        }

                        if (fDividerVcc > 0.0f)
                        {
                            // Rounds to five decimal places with halves away from zero, then
                            // narrows back to Single.
                            Voltage = (Single)Math.Round(fDividerVcc, 5, MidpointRounding.AwayFromZero);
                        }
                    }

                    // Added even when it is 0, so output positions stay fixed relative to the kept
                    // source positions.
                    destinationValues.Add(Voltage);
                }

                isSucessful = true;
            }
            catch
            {
                // Any exception ends the loop with a false result; values already added stay in
                // the destination list.
                isSucessful = false;
            }

            return isSucessful;
        }

        #endregion Protected

        #region Private

        /// <summary>
        /// Checks the support.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <returns>true if successful</returns>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bStatus = false;

            // Both case groups return true; between them they accept nineteen ids, and anything
            // else, UNDEFINED included, is unsupported.
            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.AM5_AX670_UD_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_MASTER_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUS_XTREME_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_PRO_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_ELITE_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_EASY_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_ELITE_AX_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_PRO_RS_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_UD_AX_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_GAMING_X_AX_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_EASY_AX_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSMASTER_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSELITEAX_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSPROAX_DDR4:
                    {
                        bStatus = true;
                    }
                    break;
                case AmdMotherboardGroupIdentification.AM5_AX670_EASY_PLUS_DDR5:
                case AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_DDR5:
                case AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_REV2_DDR5:
                case AmdMotherboardGroupIdentification.AM5_AX670_MASTER_DDR4_924:
                case AmdMotherboardGroupIdentification.AM5_AX670_ELITE_AX_DDR4_924:
                    {
                        bStatus = true;
                    }
                    break;
                default:
                    {
                        bStatus = false;
                    }
                    break;
            }

            return bStatus;
        }

        /// <summary>
        /// Checks the support status4 second controller.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        /// <returns></returns>
        private bool CheckSupportStatus4SecondController(AmdMotherboardGroupIdentification healthid)
        {
            bool bStatus = false;

            // UNDEFINED is tested up front, though the default branch below would also return
            // false for it.
            if (healthid == AmdMotherboardGroupIdentification.UNDEFINED)
            {
                return bStatus;
            }

            // These six ids are the same set that Get gives second-controller placements and that
            // the second-controller scaling routine accepts.
            switch (healthid)
            {
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSMASTER_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSELITEAX_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSPROAX_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_EASY_PLUS_DDR5:
                case AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_DDR5:
                case AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_REV2_DDR5:
                    {
                        bStatus = true;
                    }
                    break;
                default:
                    {
                        bStatus = false;
                    }
                    break;
            }

            return bStatus;
        }

        /// <summary>
        /// To the voltage gain4 second super io.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns></returns>
        private bool ToVoltageGain4SecondSuperIO(AmdMotherboardGroupIdentification healthid,
            List<Single> sourceValues, ref List<Single> destinationValues)
        {
            bool isSucessful = false;
            Single R_V = 0.0f;
            Single Voltage = 0.0f;

            if (destinationValues == null)
            {
                return isSucessful;
            }
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }
            if (sourceValues.Count == 0)
            {
                return isSucessful;
            }

            // Only the six second-controller ids are scaled; any other id returns false with the
            // destination already cleared.
            switch (healthid)
            {
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSMASTER_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSELITEAX_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_AORUSPROAX_DDR4:
                case AmdMotherboardGroupIdentification.AM5_AX670_EASY_PLUS_DDR5:
                case AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_DDR5:
                case AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_REV2_DDR5:
                    {
                        for (int i = 0; i < sourceValues.Count; i++)
                        {
                            // Positions 0, 1 and 3 are dropped, so for 6 source values positions
                            // 2, 4 and 5 give 3 outputs.
                            if (i == 0 || i == 1 || i == 3)
                            {
                                continue;
                            }

                            // For this one id position 5 is dropped too, so 6 source values give
                            // only 2 outputs (positions 2 and 4); the revision-two id keeps
                            // position 5.
                            if ((healthid == AmdMotherboardGroupIdentification.AM5X670E_UD_AORUS_XTREME_DDR5) && (i == 5))
                            {
                                continue;
                            }

                            Voltage = 0.0f;

                            R_V = sourceValues[i];
                            if (R_V > 0.0f)
                            {
                                // No scaling on this controller: positive readings are only
                                // rounded to five decimals, and zero or negative readings become
                                // 0.
                                Voltage = (Single)Math.Round(R_V, 5, MidpointRounding.AwayFromZero);
                            }

                            destinationValues.Add(Voltage);
                        }

                        isSucessful = true;
                    }
                    break;
                default:
                    {
                        // Also reached when the id has no second controller, which ToVoltageGain
                        // cannot rule out because it passes HealthNumber straight through.
                        isSucessful = false;
                    }
                    break;
            }

            return isSucessful;
        }

        /// <summary>
        /// Initializes the temperature input 4IT868xTrx50.
        /// </summary>
        /// <param name="targetSuperIoModel">The target super io model.</param>
        /// <param name="pVoltageInputPlacements">The p voltage input placements.</param>
        protected virtual void InitVoltageInput4IT868xTrx50(ChipModels targetSuperIoModel,
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            ChipModels superIOModel = targetSuperIoModel;

            // Same indexes as the standard six-entry layout; only the titles at indexes 0 and 5
            // differ, marking two separate core rails.
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 0, Title = "CPU Vcore0", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "+3.3V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "+12V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 3, Title = "+5V", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VCORE SOC", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "CPU Vcore1", ChipModel = superIOModel });
        }

        /// <summary>
        /// Initializes the temperature input 4it879x.
        /// </summary>
        /// <param name="targetSuperIoModel">The target super io model.</param>
        /// <param name="pVoltageInputPlacements">The p voltage input placements.</param>
        protected void Init2VoltageInput4IT879xTrx50(ChipModels targetSuperIoModel,
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            ChipModels superIOModel = targetSuperIoModel;

            // Same indexes 2 and 4 as the standard second-controller layout, with different
            // titles, so the counts and the positions kept during scaling stay the same.
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "CPU VDD11 S3", ChipModel = superIOModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VDD18 S5", ChipModel = superIOModel });
        }
        #endregion Private
    }
}
