/*
 * Gives the voltage channel layout for seven AMD AM4 board identifiers built around an IT8686E
 * Super I/O, and scales readings from the IT8792E second chip that one of them (H1012) carries.
 * The constructor fixes support, the per-chip input counts and the second-chip flag. Get refills a
 * caller's list with placements for the stored board. ToVoltageGain routes raw readings either to
 * the inherited first-chip conversion or to the local second-chip conversion. Layout and
 * conversion both depend on the HealthNumber stored by the constructor, so an unsupported instance
 * yields empty lists and false.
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
    /// The AMD Am4 series motherboard voltage input placement management
    /// </summary>
    internal class AmdAm4SeriesVoltageInputPlacementManagement : AmdBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Initializes a new instance of the AmdAm4SeriesVoltageInputPlacementManagement class.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        public AmdAm4SeriesVoltageInputPlacementManagement(
            AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription basicDescription = null;
            List<VoltageInputPlacement> voltageInputPlacements = null;

            // IsSupported is the only property set for an unsupported identifier; Get and
            // ToVoltageGain check it and produce nothing when it is false.
            this.IsSupported = this.CheckSupport(healthNumber);

            if (!this.IsSupported)
            {
                return;
            }

            // The enum value is kept as the ulong group number for the description parser, and as
            // HealthNumber for the switches in Get and in the second-chip conversion.
            this.GroupNumber = (ulong)healthNumber;
            this.HealthNumber = healthNumber;

            MotherboardGroupBasicParser.ToDescription(this.GroupNumber, out basicDescription);

            // The board's total input count comes from the parsed description, independently of
            // the per-chip counts worked out below.
            this.VoltageInputCount = basicDescription.VoltageInputCount;

            // In case the AMD processor has second Super I/O (ITE 879X).
            this.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(this.HealthNumber);

            // This list is filled only to count entries per chip; Get builds the list that is
            // handed to callers.
            voltageInputPlacements = new List<VoltageInputPlacement>();

            this.InitVoltageInput4IT8686(ref voltageInputPlacements);

            // The count is seven, because InitVoltageInput4IT8686 adds a fixed seven entries.
            this.FirstSuperIOVoltageInputCount = voltageInputPlacements.Count;

            if (this.IsSecondSuperIOExist)
            {
                // Emptied so that SecondSuperIOVoltageInputCount is 4, the IT8792E entries alone,
                // rather than 11.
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
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            // Cleared before the support check, so the caller's stale contents are gone even for
            // an unsupported board.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (!this.IsSupported)
            {
                return;
            }

            // Six boards get the seven IT8686E entries. H1012 gets those plus four appended
            // IT8792E entries, eleven in total. The cases are the same seven identifiers that
            // CheckSupport accepts.
            switch (this.HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1009:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1010:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1011:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1013:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1014:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1015:

                    this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    break;

                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1012:

                    this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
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

            // Each early exit returns false. The clearing happens before the source and support
            // checks, so the caller sees an empty destination whenever one of these checks fails.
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

            // True selects the inherited first-chip conversion; false selects the IT8792E
            // conversion, which handles only H1012.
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

            // Seven identifiers, H1009 through H1015, are accepted; any other value, None
            // included, is reported as unsupported.
            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1009:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1010:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1011:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1012:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1013:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1014:
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1015:
                    result = true;
                    break;

                default:

                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only H1012 reports a second chip, and the constructor uses this to decide whether to
        /// fill SecondSuperIOVoltageInputCount.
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
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1012:
                    result = true;
                    break;

                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Initialize the voltage input placements for the boards using ITE8686E Super I/O.
        /// </summary>
        /// <param name="pVoltageInputPlacements">The voltage input placement for this motherboard.</param>
        private void InitVoltageInput4IT8686(
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // The chip model is fixed here; callers cannot choose it.
            ChipModels superIoModel = ChipModels.IT8686E;

            // Entries are appended to the caller's list in channel order 0 to 6. The list must be
            // non-null and cleared beforehand, and both callers meet these conditions.
            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 0,
                Title = "CPU Vcore",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 1,
                Title = "+3.3V",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 2,
                Title = "+12V",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 3,
                Title = "+5V",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 4,
                Title = "CPU VCORE SOC",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 5,
                Title = "CPU VDDP",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 6,
                Title = "DRAM CH(A/B)",
                ChipModel = superIoModel
            });
        }

        /// <summary>
        /// Initialize the voltage input placements for the second super I/O model.
        /// </summary>
        /// <param name="pVoltageInputPlacements">The voltage input placement for this motherboard.</param>
        private void InitVoltageInput4IT879X(
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // In Get's output, entries from here follow the IT8686E ones and are tagged IT8792E.
            ChipModels superIoModel = ChipModels.IT8792E;

            // This board's second chip uses channel indexes 1, 2, 4 and 5; channels 0 and 3 get no
            // placement.
            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 1,
                Title = "DDRVTT CH(A/B)",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 2,
                Title = "Chipset Core",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 4,
                Title = "CPU VDD18",
                ChipModel = superIoModel
            });

            pVoltageInputPlacements.Add(new VoltageInputPlacement
            {
                Index = 5,
                Title = "DDRVPP CH(A/B)",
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
            // This factor is applied only to the reading at source position 5; for example, 1.5 ×
            // 1.649 = 2.4735.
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

            // H1012 is the only case; for any other board, the method returns false and leaves
            // destinationValues empty.
            switch (this.HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_MB7_H1012:
                    {
                        // Positions 0 and 3 are skipped without adding anything, so the output is
                        // shorter than the input; seven readings give five values, from positions
                        // 1, 2, 4, 5 and 6.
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
                                    // A reading of zero or less is added as 0 instead of its own
                                    // value, which keeps one output for each kept position.
                                    if (sourceValue > 0)
                                    {
                                        if (idx == 5)
                                        {
                                            fNewResult = sourceValue * gainFactor;
                                        }
                                        else
                                        {
                                            fNewResult = sourceValue;
                                        }

                                        // The value is rounded to five decimal places with the
                                        // midpoint away from zero, then narrowed back to float;
                                        // for example, 3.123456 becomes 3.12346.
                                        fNewValue = Convert.ToSingle(Math.Round(fNewResult, 5, MidpointRounding.AwayFromZero));
                                    }
                                    destinationValues.Add(fNewValue);
                                    break;
                            }
                        }

                        // Once the loop finishes, the method returns true whatever the readings
                        // were.
                        result = true;
                        break;
                    }
            }

            return result;
        }
    }
}
