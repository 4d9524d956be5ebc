/*
 * Maps a board identifier from the B550 group to the ordered list of temperature inputs the fan
 * code reads. Each entry pairs a sensor index with a title from AmdTemperatureInNameGenerator and
 * the chip that holds it. The constructor checks support and stores the identifier. Get clears the
 * caller's list, chooses per board the on-board chip model and the input kinds for the variable
 * slots, then calls the builders. The six- and five-input builders clear the list and write
 * on-board chip entries within indices 0 to 5, while the three-input builder appends IT8792E
 * entries at 6 to 8 and so must come last.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// Follows the same support and fill pattern as the X570 manager, but each on-board builder
    /// here takes the chip model as an argument, so one layout serves both IT8688_256 and
    /// IT8689_128 boards.
    /// </summary>
    internal class AmdAm4B550SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// GroupNumber and HealthNumber are assigned only after CheckSupport accepts the
        /// identifier; Get reads HealthNumber only once IsSupported is true, so an unsupported
        /// instance never uses them.
        /// </summary>
        public AmdAm4B550SeriesTemperatureInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            IsSupported = CheckSupport(healthNumber);
            if (IsSupported == false)
            {
                return;
            }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
        }

        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // These defaults are shared by the cases below, and each case overrides only what
            // differs. A case that sets nothing uses IT8688_256, EC_TEMP1 at index 1, PCIEX16 at
            // index 3, PCIEX4 at index 6 and EC_TEMP2 at index 7.
            ChipModels superIoModel = ChipModels.IT8688_256;
            TemperatureInputTypes tmpTemperatureIn2Type = TemperatureInputTypes.EC_TEMP1;
            TemperatureInputTypes tmpTemperatureIn4Type = TemperatureInputTypes.PCIEX16;
            TemperatureInputTypes tmpTemperatureIn1Type = TemperatureInputTypes.PCIEX4;
            TemperatureInputTypes tmpTemperatureIn2TypeForA4B550MV2 = TemperatureInputTypes.EC_TEMP2;

            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            // Previous contents are dropped before the support check, so an unsupported board or
            // an unmatched case hands back an empty list.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (IsSupported == false)
            {
                return;
            }

            switch (HealthNumber)
            {
                // These two boards get nine entries: IT8688_256 indices 0-5 titled System1,
                // EC_TEMP1, CPU, PCIEX16, VRMMOS and PCH, then IT8792E indices 6-8 titled PCIEX4,
                // EC_TEMP2 and System2. The six-input call must come first because it clears the
                // list.
                case AmdMotherboardGroupIdentification.B550_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.B550_VISION_D:
                    Init6TemperatureInput4IT868x(
                        superIoModel,
                        ref pTargetTemperatureInputPlacements,
                        tmpTemperatureIn2Type,
                        tmpTemperatureIn4Type);
                    Init3TemperatureInput4IT8792(
                        ref pTargetTemperatureInputPlacements,
                        tmpTemperatureIn1Type,
                        tmpTemperatureIn2TypeForA4B550MV2);
                    break;

                case AmdMotherboardGroupIdentification.B550_GAMING_X_V2:
                    // Only index 1 changes from the defaults, giving six IT8688_256 entries with
                    // System2 in place of EC_TEMP1; the PCIEX16 assignment repeats the default.
                    tmpTemperatureIn2Type = TemperatureInputTypes.System2;
                    tmpTemperatureIn4Type = TemperatureInputTypes.PCIEX16;
                    Init6TemperatureInput4IT868x(
                        superIoModel,
                        ref pTargetTemperatureInputPlacements,
                        tmpTemperatureIn2Type,
                        tmpTemperatureIn4Type);
                    break;

                // Five IT8688_256 entries at indices 0, 1, 2, 4 and 5, with index 1 titled VSOCMOS
                // and no index 3.
                case AmdMotherboardGroupIdentification.B550M_VISION_D_P:
                    Init5TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
                    break;

                case AmdMotherboardGroupIdentification.B550_GAMING_X_V1:
                case AmdMotherboardGroupIdentification.B550_AORUS_ELITE_AX:
                case AmdMotherboardGroupIdentification.B550M_DS3H:
                case AmdMotherboardGroupIdentification.B550M_S2H:
                    // Same five-entry layout as the case above, but every entry carries
                    // IT8689_128.
                    superIoModel = ChipModels.IT8689_128;
                    Init5TemperatureInput4IT868x(superIoModel, ref pTargetTemperatureInputPlacements);
                    break;

                case AmdMotherboardGroupIdentification.B550I_AORUS_PRO_AX_V2:
                case AmdMotherboardGroupIdentification.B550I_AORUS_PRO_AX:
                    // Six entries on IT8689_128 with System2 at index 1 and PCIEX16 at index 3,
                    // and no IT8792E entries.
                    superIoModel = ChipModels.IT8689_128;
                    tmpTemperatureIn2Type = TemperatureInputTypes.System2;
                    tmpTemperatureIn4Type = TemperatureInputTypes.PCIEX16;
                    Init6TemperatureInput4IT868x(
                        superIoModel,
                        ref pTargetTemperatureInputPlacements,
                        tmpTemperatureIn2Type,
                        tmpTemperatureIn4Type);
                    break;

                // Not reached for supported boards, since CheckSupport accepts exactly the ten
                // identifiers handled above; an identifier added there without a case here would
                // return an empty list.
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds six entries at indices 0 to 5, so Index equals list position. It requires a
        /// non-null list, which Get checks before calling.
        /// </summary>
        protected void Init6TemperatureInput4IT868x(
            ChipModels superIoModel,
            ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            TemperatureInputTypes temperatureIn2Type,
            TemperatureInputTypes temperatureIn4Type)
        {
            TemperatureInputPlacement tmpTemperatureInputPlacement = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement1 = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement2 = null;
            TemperatureInputPlacement tmpPCIEX16TemperatureInputPlacement = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement4 = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement5 = null;

            const ChipModels IT8688_CHIP = ChipModels.IT8688_256;
            ChipModels tmpChipModel = IT8688_CHIP;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            // A zero model falls back to IT8688_256, and passing IT8688_256 leaves it unchanged;
            // any other value replaces it. For example, IT8689_128 puts IT8689_128 on all six
            // entries.
            if (superIoModel != 0
                    && superIoModel != tmpChipModel)
            {
                tmpChipModel = superIoModel;
            }

            tmpTemperatureInputPlacement = new TemperatureInputPlacement
            {
                Index = 0,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement);

            tmpTemperatureInputPlacement1 = new TemperatureInputPlacement
            {
                Index = 1,
                ChipModel = tmpChipModel
            };

            // System2 titles index 1 System2; EC_TEMP1 and every other value give EC_TEMP1.
            switch (temperatureIn2Type)
            {
                case TemperatureInputTypes.System2:
                    tmpTemperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    break;

                case TemperatureInputTypes.EC_TEMP1:
                default:
                    tmpTemperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;
            }

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement1);

            tmpTemperatureInputPlacement2 = new TemperatureInputPlacement
            {
                Index = 2,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement2);

            tmpPCIEX16TemperatureInputPlacement = new TemperatureInputPlacement
            {
                Index = 3,
                ChipModel = tmpChipModel
            };

            // The pair of tests amounts to checking for PCIEX16_1 alone. Any other value,
            // including the PCIEX16 that Get passes in each of its calls, titles index 3 PCIEX16.
            if (temperatureIn4Type != TemperatureInputTypes.PCIEX16
                    && temperatureIn4Type == TemperatureInputTypes.PCIEX16_1)
            {
                tmpPCIEX16TemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
            }
            else
            {
                tmpPCIEX16TemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
            }

            pTemperatureInputPlacements.Add(tmpPCIEX16TemperatureInputPlacement);

            tmpTemperatureInputPlacement4 = new TemperatureInputPlacement
            {
                Index = 4,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement4);

            tmpTemperatureInputPlacement5 = new TemperatureInputPlacement
            {
                Index = 5,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement5);
        }

        /// <summary>
        /// Builds five entries at indices 0, 1, 2, 4 and 5, so from the fourth element on Index is
        /// one more than list position (position 3 holds Index 4). Index 0 is titled System and
        /// index 1 VSOCMOS, and unlike the six-input layout there is no PCIEX16 slot.
        /// </summary>
        protected void Init5TemperatureInput4IT868x(
            ChipModels superIoModel,
            ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            TemperatureInputPlacement tmpTemperatureInputPlacement = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement1 = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement2 = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement4 = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement5;

            const ChipModels IT8688_CHIP = ChipModels.IT8688_256;
            ChipModels tmpChipModel = IT8688_CHIP;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            // Same fallback as the six-input builder: zero or IT8688_256 gives IT8688_256, and any
            // other model is used as passed.
            if (superIoModel != 0
                    && superIoModel != tmpChipModel)
            {
                tmpChipModel = superIoModel;
            }

            tmpTemperatureInputPlacement = new TemperatureInputPlacement
            {
                Index = 0,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement);

            tmpTemperatureInputPlacement1 = new TemperatureInputPlacement
            {
                Index = 1,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VSOCMOS),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement1);

            tmpTemperatureInputPlacement2 = new TemperatureInputPlacement
            {
                Index = 2,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement2);

            tmpTemperatureInputPlacement4 = new TemperatureInputPlacement
            {
                Index = 4,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement4);

            tmpTemperatureInputPlacement5 = new TemperatureInputPlacement
            {
                Index = 5,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = tmpChipModel
            };

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement5);
        }

        /// <summary>
        /// Appends three IT8792E entries at indices 6, 7 and 8 without clearing, so it extends a
        /// list the six-input builder has just filled to nine entries. A null list is returned from
        /// untouched.
        /// </summary>
        protected void Init3TemperatureInput4IT8792(
            ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            TemperatureInputTypes temperatureIn1Type,
            TemperatureInputTypes temperatureIn2Type)
        {
            TemperatureInputPlacement tmpTemperatureInputPlacement = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement1 = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement2 = null;

            const ChipModels EXTERNAL_DIGITAL_CHIP = ChipModels.IT8792E;

            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            tmpTemperatureInputPlacement = new TemperatureInputPlacement();

            tmpTemperatureInputPlacement.Index = 6;
            tmpTemperatureInputPlacement.ChipModel = EXTERNAL_DIGITAL_CHIP;
            // Index 6 takes PCIEX16_2 or PCIEX4 as given, while PCIEX8 and any other value give
            // PCIEX8; Get passes PCIEX4.
            switch (temperatureIn1Type)
            {
                case TemperatureInputTypes.PCIEX16_2:
                    tmpTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_2);
                    break;

                case TemperatureInputTypes.PCIEX4:
                    tmpTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX4);
                    break;

                case TemperatureInputTypes.PCIEX8:
                default:
                    tmpTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX8);
                    break;
            }

            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement);

            tmpTemperatureInputPlacement1 = new TemperatureInputPlacement();

            tmpTemperatureInputPlacement1.Index = 7;
            tmpTemperatureInputPlacement1.ChipModel = EXTERNAL_DIGITAL_CHIP;
            // Index 7 is titled EC_TEMP1 only when asked; everything else, including the EC_TEMP2
            // that Get passes, gives EC_TEMP2.
            switch (temperatureIn2Type)
            {
                case TemperatureInputTypes.EC_TEMP1:
                    tmpTemperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;

                case TemperatureInputTypes.EC_TEMP2:
                default:
                    tmpTemperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP2);
                    break;
            }
            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement1);

            tmpTemperatureInputPlacement2 = new TemperatureInputPlacement();

            tmpTemperatureInputPlacement2.Index = 8;
            tmpTemperatureInputPlacement2.ChipModel = EXTERNAL_DIGITAL_CHIP;
            // Index 8 is titled System2 regardless of the arguments.
            tmpTemperatureInputPlacement2.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement2);
        }

        /// <summary>
        /// Accepts ten B550-group identifiers, the same set the switch in Get handles; all others,
        /// including unknown enum values, leave the instance unsupported.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool result = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.B550I_AORUS_PRO_AX:
                case AmdMotherboardGroupIdentification.B550_AORUS_ELITE_AX:
                case AmdMotherboardGroupIdentification.B550_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.B550_VISION_D:
                case AmdMotherboardGroupIdentification.B550_GAMING_X_V2:
                case AmdMotherboardGroupIdentification.B550M_VISION_D_P:
                case AmdMotherboardGroupIdentification.B550_GAMING_X_V1:
                case AmdMotherboardGroupIdentification.B550I_AORUS_PRO_AX_V2:
                case AmdMotherboardGroupIdentification.B550M_DS3H:
                case AmdMotherboardGroupIdentification.B550M_S2H:
                    result = true;
                    break;

                default:
                    result = false;
                    break;
            }

            return result;
        }
    }
}
