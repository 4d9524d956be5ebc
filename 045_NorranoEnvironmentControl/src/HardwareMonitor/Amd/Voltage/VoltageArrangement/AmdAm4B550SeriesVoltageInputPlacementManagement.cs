/*
 * Describes which Super I/O voltage channels a fixed set of ten AMD AM4 board identifiers expose,
 * and how readings from the second chip are scaled. The constructor records whether the board is
 * supported, how many inputs each chip contributes and whether a second chip (IT8792E) is present.
 * Get later rebuilds the full placement list for the caller, with first-chip entries before
 * second-chip ones. ToVoltageGain sends raw readings either to the inherited first-chip conversion
 * or to the local second-chip conversion, so one instance answers both layout queries and reading
 * conversions for the board it was built with.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement
{
    using System;
    using System.Collections.Generic;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;

    using Math = System.Math;

    /// <summary>
    /// The AMD Am4 b550 series motherboard voltage input placement management
    /// </summary>
    internal class AmdAm4B550SeriesVoltageInputPlacementManagement : AmdBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Initializes a new instance of the AmdAm4B550SeriesVoltageInputPlacementManagement class.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        public AmdAm4B550SeriesVoltageInputPlacementManagement(
            AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription basicDescription = null;
            List<VoltageInputPlacement> voltageInputPlacements = null;
            // The constructor only counts entries, so it builds the first-chip list with IT8688E
            // for every board; the chip model a board actually uses is chosen in Get.
            ChipModels superIoModel = ChipModels.IT8688E;

            // An unsupported identifier stops here, leaving the group number, counts and
            // second-chip flag at their defaults; Get and ToVoltageGain then produce empty
            // results.
            this.IsSupported = this.CheckSupport(healthNumber);

            if (!this.IsSupported)
            {
                return;
            }

            // The identifier is kept twice: as the raw ulong group number that the parser decodes,
            // and as the enum that every later switch tests.
            this.GroupNumber = (ulong)healthNumber;
            this.HealthNumber = healthNumber;

            // The description is read on the next line, so the parser must return a non-null
            // description for any identifier that CheckSupport accepts.
            MotherboardGroupBasicParser.ToDescription(this.GroupNumber, out basicDescription);

            this.VoltageInputCount = basicDescription.VoltageInputCount;

            // In case the AMD processor has second Super I/O (ITE 879X).
            this.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(this.HealthNumber);

            // This scratch list is only used to measure how many entries each chip contributes; it
            // is not kept after the constructor ends.
            voltageInputPlacements = new List<VoltageInputPlacement>();
            
            this.InitVoltageInput4IT868x(superIoModel, ref voltageInputPlacements);

            // The count is seven, because InitVoltageInput4IT868x adds seven entries to any
            // non-null list.
            this.FirstSuperIOVoltageInputCount = voltageInputPlacements.Count;

            if (this.IsSecondSuperIOExist)
            {
                // Cleared so the next count covers only the second chip; without this,
                // SecondSuperIOVoltageInputCount would be 11 instead of 4.
                voltageInputPlacements.Clear();

                this.InitVoltageInput4IT879X(ref voltageInputPlacements);

                this.SecondSuperIOVoltageInputCount = voltageInputPlacements.Count;
            }
        }

        /// <summary>
        /// Gets collection of voltage input placement for this motherboard.
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">The source voltage input placements.</param>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            // This is the default first-chip model, used for H1031, H1020, H1016 and H1017; the
            // other six boards switch it to IT8689E.
            ChipModels superIoModel = ChipModels.IT8688E;

            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            // The list is emptied before the support check, so an unsupported instance hands back
            // an empty list rather than the caller's old contents.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (!this.IsSupported)
            {
                return;
            }

            // Each supported board gets the seven first-chip entries. H1031 and H1020, the two
            // boards flagged as having a second chip, also get the four IT8792E entries appended,
            // giving eleven entries with the first chip first.
            switch (this.HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1026:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1027:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1028:
                    superIoModel = ChipModels.IT8689E;
                    this.InitVoltageInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
                    break;
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1031:
                    this.InitVoltageInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
                    this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    break;

                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1020:
                    this.InitVoltageInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
                    this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    break;

                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1016:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1017:
                    this.InitVoltageInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
                    break;

                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1042:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1043:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1044:
                    superIoModel = ChipModels.IT8689E;
                    this.InitVoltageInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
                    break;

                default:

                    break;
            }
        }

        /// <summary>
        /// Convert the source voltage value to the reasonable voltage value.
        /// </summary>
        /// <param name="bFirstSuperIO">The super I/O is the first(true) or second(false) one.</param>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The reasonable values.</param>
        /// <returns>If execution is successful, return true. Otherwise, return false.</returns>
        public override bool ToVoltageGain(
            bool bFirstSuperIO,
            List<float> sourceValues,
            ref List<float> destinationValues)
        {
            bool result = false;

            // The output is cleared before the source and support checks, so whenever one of those
            // checks returns false, destinationValues is left empty.
            if (destinationValues == null)
            {
                return result;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return result;
            }

            if (!this.IsSupported)
            {
                return result;
            }

            // The flag picks the conversion. The first-chip one is inherited; the second-chip one
            // below handles only H1031 and H1020 and returns false for every other board.
            if (bFirstSuperIO)
            {
                result = this.ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                result = this.ToVoltageGain4SecondSuperIO(sourceValues, ref destinationValues);
            }

            return result;
        }

        /// <summary>
        /// Checks whether system board group id is supported.
        /// </summary>
        /// <param name="healthNumber">The specific health number which system board group id has.</param>
        /// <returns>If it is in supported list of this class, it returns true. Otherwise, it returns false.</returns>
        private bool CheckSupport(
            AmdMotherboardGroupIdentification healthNumber)
        {
            bool result = false;

            // Accepts exactly the ten identifiers that Get's switch handles; any other value, None
            // included, yields false.
            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1026:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1027:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1028:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1031:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1020:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1016:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1017:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1042:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1043:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1044:

                    result = true;
                    break;

                default:

                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Flags the two boards whose Get output includes the second chip. The constructor uses
        /// this flag to decide whether to count second-chip inputs, and ToVoltageGain4SecondSuperIO
        /// converts readings only for these same two boards.
        /// </summary>
        private bool CheckSupportStatus4SecondController(AmdMotherboardGroupIdentification healthid)
        {
            bool result = false;
            // None is answered before the switch; the default case would give the same false.
            if (healthid == AmdMotherboardGroupIdentification.None)
            {
                return result;
            }

            switch (healthid)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1031:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1020:
                    result = true;
                    break;

                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Initialize the voltage input placements for the first Super I/O (ITE 868x).
        /// </summary>
        /// <param name="superIoModel">The first super I/O model.</param>
        /// <param name="pVoltageInputPlacements">The voltage input placement for this motherboard.</param>
        private void InitVoltageInput4IT868x(
            ChipModels superIoModel, 
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // The model defaults to IT8688E, and the passed model replaces it unless it is Unknown
            // or already IT8688E. For example, IT8689E yields IT8689E entries, while Unknown
            // yields IT8688E entries.
            ChipModels superIoModel2 = ChipModels.IT8688E;
            // A null list gets no entries and causes no exception.
            if (pVoltageInputPlacements == null)
            {
                return;
            }

            if (superIoModel != ChipModels.Unknown && superIoModel != superIoModel2)
            {
                superIoModel2 = superIoModel;
            }

            // Entries are appended, not replaced, so callers clear the list first. Index is the
            // channel number on the chip and runs from 0 to 6 in order.
            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 0,
                Title = "CPU Vcore",
                ChipModel = superIoModel2
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 1,
                Title = "+3.3V",
                ChipModel = superIoModel2
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 2,
                Title = "+12V",
                ChipModel = superIoModel2
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 3,
                Title = "+5V",
                ChipModel = superIoModel2
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 4,
                Title = "CPU VCORE SOC",
                ChipModel = superIoModel2
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 5,
                Title = "CPU VDDP",
                ChipModel = superIoModel2
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 6,
                Title = "DRAM CH(A/B)",
                ChipModel = superIoModel2
            });
        }

        /// <summary>
        /// Initialize the voltage input placements for the second super I/O model.
        /// </summary>
        /// <param name="pVoltageInputPlacements">The voltage input placement for this motherboard.</param>
        private void InitVoltageInput4IT879X(
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // There is no null check here. Both callers pass a list already known to be non-null:
            // the constructor's new list, or Get's checked argument.
            ChipModels superIoModel = ChipModels.IT8792E;

            // These entries follow any first-chip entries. The Index values are 0, 1, 3 and 4, so
            // channel 2 of this chip gets no placement.
            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 0,
                Title = "DDRVTT CH(A/B)",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 1,
                Title = "Chipset Core",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 3,
                Title = "CPU VDD18",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 4,
                Title = "PM_2V5",
                ChipModel = superIoModel
            });
        }

        /// <summary>
        /// Convert the source voltage value to the reasonable voltage value.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The reasonable values.</param>
        /// <returns>If execution is successful, return true. Otherwise, return false.</returns>
        private bool ToVoltageGain4SecondSuperIO(
            List<float> sourceValues,
            ref List<float> destinationValues)
        {
            bool result = false;
            // This multiplier is applied only to the reading at position 5 of sourceValues.
            float gainFactor = 1.649f;
            float sourceValue = 0;
            float fNewResult = 0;
            float fNewValue = 0;
            if (destinationValues == null)
            {
                return result;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return result;
            }

            // Boards other than H1031 and H1020 match no case, so result stays false and
            // destinationValues stays empty.
            switch (this.HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1031:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1020:
                {
                    // Each source position gives at most one output, in order. Positions 0 and 3
                    // are dropped, so six readings give four values, taken from positions 1, 2, 4
                    // and 5.
                    for (int idx = 0; idx < sourceValues.Count; idx++)
                    {
                        switch (idx)
                        {
                            case 0:
                            case 3:
                                continue;

                            default:
                                fNewValue = 0;
                                fNewResult = 0;
                                sourceValue = sourceValues[idx];
                                // A reading of zero or less is neither scaled nor rounded; it is
                                // stored as 0, so the output still holds a slot for that position.
                                if (sourceValue > 0)
                                {
                                    // Example: a reading of 1.2 at position 5 becomes 1.2 × 1.649
                                    // = 1.9788. At any other kept position, the reading passes
                                    // through unchanged.
                                    if (idx == 5)
                                    {
                                        fNewResult = sourceValue * gainFactor;
                                    }
                                    else
                                    {
                                        fNewResult = sourceValue;
                                    }

                                    // The value is rounded to five decimal places, with ties away
                                    // from zero, through the double overload, then narrowed back
                                    // to float; for example, 0.123456789 becomes 0.12346.
                                    fNewValue = Convert.ToSingle(Math.Round(fNewResult, 5, MidpointRounding.AwayFromZero));
                                }
                                destinationValues.Add(fNewValue);
                                break;
                        }
                    }

                    // True means the board is handled, even if every kept reading was non-positive
                    // and stored as 0.
                    result = true;
                    break;
                }
            }

            return result;
        }
    }
}
