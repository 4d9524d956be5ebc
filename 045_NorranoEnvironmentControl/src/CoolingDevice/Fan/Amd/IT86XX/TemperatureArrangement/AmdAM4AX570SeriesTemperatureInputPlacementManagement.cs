/*
 * Maps a board identifier from the X570 group to the list of temperature inputs the fan code
 * reads. Each entry pairs a sensor index with a display title from AmdTemperatureInNameGenerator
 * and the chip that holds it. The constructor decides support once and stores the identifier, and
 * Get then picks the builders for that board. The builders fill one caller-owned list in place.
 * The six-, five- and four-input builders clear it first and write IT8688 entries within indices 0
 * to 5, while the three-input builder appends IT8792E entries at 6 to 8, so it must run after
 * them.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// The supported set is fixed at construction; an instance built for an unsupported board keeps
    /// IsSupported false and yields an empty list from every Get.
    /// </summary>
    internal class AmdAm4Ax570SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// GroupNumber and HealthNumber are assigned only when the board is supported; for any
        /// other identifier they are left unassigned here, and Get stops on IsSupported before it
        /// reads HealthNumber.
        /// </summary>
        public AmdAm4Ax570SeriesTemperatureInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            IsSupported = CheckSupport(healthNumber);
            if (IsSupported == false)
            {
                return;
            }

            // GroupNumber holds the same identifier as a raw ulong, alongside the typed
            // HealthNumber that Get switches on.
            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
        }

        /// <summary>
        /// The list is filled through the reference the caller passed and is never replaced, so the
        /// caller sees the result in the same object. A null list is left alone, and previous
        /// contents are dropped before the support check, so an unsupported board returns an empty
        /// list rather than stale entries.
        /// </summary>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (IsSupported == false)
            {
                return;
            }

            // The five boards in the first group get nine entries: IT8688 indices 0-5 with
            // EC_TEMP1 and PCIEX16, then IT8792E indices 6-8 with PCIEX8 and EC_TEMP2. The Premium
            // board gets six entries with System2 at index 1, and X570M_AORUS_PRO gets four.
            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.X570_S_AORUS_PRO_WIFI:
                case AmdMotherboardGroupIdentification.X570_AORUS_XTREME:
                case AmdMotherboardGroupIdentification.X570_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.X570_AORUS_ULTRA:
                case AmdMotherboardGroupIdentification.X570_AORUS_PRO_WIFI:
                    // Order matters here: Init6TemperatureInput4IT8688 clears the list before
                    // adding, so calling Init3TemperatureInput4IT8792 first would have its three
                    // entries wiped.
                    Init6TemperatureInput4IT8688(
                        ref pTargetTemperatureInputPlacements,
                        TemperatureInputTypes.EC_TEMP1,
                        TemperatureInputTypes.PCIEX16);
                    Init3TemperatureInput4IT8792(
                        ref pTargetTemperatureInputPlacements,
                        TemperatureInputTypes.PCIEX8,
                        TemperatureInputTypes.EC_TEMP2);
                    break;

                case AmdMotherboardGroupIdentification.X570_AORUS_PREMIUM:
                    Init6TemperatureInput4IT8688(
                        ref pTargetTemperatureInputPlacements,
                        TemperatureInputTypes.System2,
                        TemperatureInputTypes.PCIEX16);
                    break;

                case AmdMotherboardGroupIdentification.X570M_AORUS_PRO:
                    Init4TemperatureInput4IT8688(ref pTargetTemperatureInputPlacements);
                    break;
            }
        }

        /// <summary>
        /// Builds six IT8688 entries at indices 0 to 5, so list position equals Index; only indices
        /// 1 and 3 vary with the arguments. The list must be non-null because no null check is made
        /// here.
        /// </summary>
        protected void Init6TemperatureInput4IT8688(
            ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            TemperatureInputTypes temperatureIn2Type,
            TemperatureInputTypes temperatureIn4Type)
        {
            TemperatureInputPlacement tmpTemperatureInputPlacement = null;
            TemperatureInputPlacement tmpPCIEX16TemperatureInputPlacement = null;

            const ChipModels IT8688_CHIP = ChipModels.IT8688_256;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1),
                ChipModel = IT8688_CHIP
            });

            tmpTemperatureInputPlacement = new TemperatureInputPlacement
            {
                Index = 1,
                ChipModel = IT8688_CHIP
            };

            // Any value other than System2 falls to the default branch and titles index 1
            // EC_TEMP1; for example, passing PCIEX16 here gives EC_TEMP1.
            switch (temperatureIn2Type)
            {
                case TemperatureInputTypes.System2:
                    tmpTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    break;

                case TemperatureInputTypes.EC_TEMP1:
                default:
                    tmpTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;
            }
            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement);

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = IT8688_CHIP
            });

            tmpPCIEX16TemperatureInputPlacement = new TemperatureInputPlacement
            {
                Index = 3,
                ChipModel = IT8688_CHIP
            };

            // Taken together, the two tests reduce to temperatureIn4Type == PCIEX16_1. That value
            // titles index 3 PCIEX16_1, and every other value, including the PCIEX16 that Get
            // passes, gives PCIEX16.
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

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = IT8688_CHIP
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 5,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = IT8688_CHIP
            });
        }

        /// <summary>
        /// Builds five IT8688 entries at indices 0, 2, 3, 4 and 5 with no entry for index 1, so
        /// after the first element Index no longer matches list position; for example, position 1
        /// holds Index 2. Index 0 is titled System rather than System1.
        /// </summary>
        protected void Init5TemperatureInput4IT8688(
            ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            const ChipModels IT8688_CHIP = ChipModels.IT8688_256;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System),
                ChipModel = IT8688_CHIP
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = IT8688_CHIP
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 3,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16),
                ChipModel = IT8688_CHIP
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = IT8688_CHIP
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 5,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = IT8688_CHIP
            });
        }

        /// <summary>
        /// Builds four IT8688 entries at indices 0, 2, 4 and 5, skipping 1 and 3. Readers must go
        /// by Index rather than list position, since position 3 holds Index 5. Get uses this layout
        /// for X570M_AORUS_PRO.
        /// </summary>
        protected void Init4TemperatureInput4IT8688(
            ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            const ChipModels IT8688_CHIP = ChipModels.IT8688_256;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System),
                ChipModel = IT8688_CHIP
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = IT8688_CHIP
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = IT8688_CHIP
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 5,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = IT8688_CHIP
            });
        }

        /// <summary>
        /// Appends three IT8792E entries at indices 6, 7 and 8 after whatever the list already
        /// holds, without clearing it. On a list that Init6TemperatureInput4IT8688 just filled,
        /// this yields nine entries whose Index equals position. A null list is returned from
        /// untouched.
        /// </summary>
        protected void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn1Type, TemperatureInputTypes temperatureIn2Type)
        {
            const ChipModels EXTERNAL_DIGITAL_CHIP = ChipModels.IT8792E;

            TemperatureInputPlacement tmpTemperatureInputPlacement = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement1 = null;
            TemperatureInputPlacement tmpTemperatureInputPlacement2 = null;

            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            tmpTemperatureInputPlacement = new TemperatureInputPlacement();

            tmpTemperatureInputPlacement.Index = 6;
            tmpTemperatureInputPlacement.ChipModel = EXTERNAL_DIGITAL_CHIP;
            // Index 6 is titled PCIEX16_2 only when asked for exactly that; PCIEX8 and any other
            // value give PCIEX8.
            switch (temperatureIn1Type)
            {
                case TemperatureInputTypes.PCIEX16_2:
                    tmpTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_2);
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
            // Index 7 is titled EC_TEMP1 only on request; EC_TEMP2, as Get passes, and all other
            // values give EC_TEMP2.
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
            // Index 8 takes no argument and is always titled System2.
            tmpTemperatureInputPlacement2.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
            pTemperatureInputPlacements.Add(tmpTemperatureInputPlacement2);
        }

        /// <summary>
        /// Accepts the seven X570-group identifiers that the switch in Get handles; every other
        /// identifier, including any unknown enum value, is reported unsupported.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool result = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.X570_S_AORUS_PRO_WIFI:
                case AmdMotherboardGroupIdentification.X570_AORUS_XTREME:
                case AmdMotherboardGroupIdentification.X570_AORUS_MASTER:
                case AmdMotherboardGroupIdentification.X570_AORUS_ULTRA:
                case AmdMotherboardGroupIdentification.X570_AORUS_PRO_WIFI:
                case AmdMotherboardGroupIdentification.X570_AORUS_PREMIUM:
                case AmdMotherboardGroupIdentification.X570M_AORUS_PRO:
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
