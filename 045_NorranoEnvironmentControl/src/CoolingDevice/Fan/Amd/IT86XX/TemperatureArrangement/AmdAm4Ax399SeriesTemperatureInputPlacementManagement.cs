/*
 * Builds, for three AMD mainboard groups, the list of temperature inputs a fan controller reads,
 * where each entry pairs an input index with a display title and the ITE chip (IT8686E or IT8792E)
 * that supplies it. The constructor records whether the group is supported and stores the group in
 * GroupNumber and HealthNumber only when it is. Get empties the caller's list, then fills it by
 * calling the IT8686E builder, which clears the list and writes indices 0x00 to 0x05. It then
 * calls the IT8792E builder, which appends indices 0x06 to 0x08. Reversing that order would wipe
 * the IT8792E entries.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
{
    internal class AmdAm4Ax399SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// For an unsupported group, this constructor leaves GroupNumber and HealthNumber unset,
        /// and Get then returns an empty list.
        /// </summary>
        public AmdAm4Ax399SeriesTemperatureInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            {
                return;
            }
            // The enum value is widened to ulong for GroupNumber, while HealthNumber keeps the
            // typed value that Get switches on.
            GroupNumber = (ulong) healthNumber;
            HealthNumber = healthNumber;
        }
        /// <summary>
        /// Fills the caller's list in place. A null list is left alone. Earlier contents are
        /// removed before the support check, so an unsupported instance yields an empty list.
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
            if (!IsSupported)
            {
                return;
            }

            // Example: AX399M yields nine entries in order, indices 0x00 to 0x08. These are System
            // 1, Chipset, CPU, PCIEX16, VRM MOS and EC_TEMP1 on IT8686E, then PCIEX8, EC_TEMP2 and
            // System 2 on IT8792E.
            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AX399M:
                {
                    Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, false);
                    Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, false);
                    break;
                }
                // These two groups differ from AX399M only in titles: index 0x03 becomes PCIEX16_1
                // and index 0x06 becomes PCIEX16_2. Index 0x05 stays EC_TEMP1 because the first
                // flag is false in both branches.
                case AmdMotherboardGroupIdentification.AX399:
                case AmdMotherboardGroupIdentification.AX399_GAMING_7:
                {
                    Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, true);
                    Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, true);
                    break;
                }
                // No group reaches here once CheckSupport has passed, since the support set
                // matches the cases above, so the list stays empty.
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the list's contents with six IT8686E entries at indices 0x00 to 0x05. The first
        /// flag picks the title at 0x05: true gives VSOC MOS, false gives EC_TEMP1. The second flag
        /// picks the title at 0x03: true gives PCIEX16_1, false gives PCIEX16. There is no null
        /// check here; Get's own check covers it.
        /// </summary>
        protected void Init6TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            bool bSystemTemperature2, bool bPCIEX16One)
        {
            // Because this builder clears first, it has to run first in any sequence; anything
            // added before it is lost.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x00,
                Title = (@"System 1"),
                ChipModel = ChipModels.IT8686E
            });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x01,
                Title = (@"Chipset"),
                ChipModel = ChipModels.IT8686E
            });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x02,
                Title = (@"CPU"),
                ChipModel = ChipModels.IT8686E
            });
            if (!bPCIEX16One)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 0x03,
                    Title = (@"PCIEX16"),
                    ChipModel = ChipModels.IT8686E
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 0x03,
                    Title = (@"PCIEX16_1"),
                    ChipModel = ChipModels.IT8686E
                });
            }
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x04,
                Title = (@"VRM MOS"),
                ChipModel = ChipModels.IT8686E
            });
            if (bSystemTemperature2)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 0x05,
                    Title = (@"VSOC MOS"),
                    ChipModel = ChipModels.IT8686E
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 0x05,
                    Title = (@"EC_TEMP1"),
                    ChipModel = ChipModels.IT8686E
                });
            }
        }

        protected void Init5TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x00,
                Title = (@"System"),
                ChipModel = ChipModels.IT8686E
            });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x01,
                Title = (@"Chipset"),
                ChipModel = ChipModels.IT8686E
            });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x02,
                Title = (@"CPU"),
                ChipModel = ChipModels.IT8686E
            });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x04,
                Title = (@"VRM MOS"),
                ChipModel = ChipModels.IT8686E
            });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x05,
                Title = (@"VSOC MOS"),
                ChipModel = ChipModels.IT8686E
            });
        }

        /// <summary>
        /// Appends three IT8792E entries at indices 0x06 to 0x08 without clearing. It must
        /// therefore follow the six-entry builder to give a contiguous 0x00 to 0x08 list. The flag
        /// picks the title at 0x06: true gives PCIEX16_2, false gives PCIEX8.
        /// </summary>
        protected void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            bool bPCIEX16Two)
        {
            // Unlike the IT8686E builders, this builder returns quietly on a null list.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }
            if (!bPCIEX16Two)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 0x06,
                    Title = (@"PCIEX8"),
                    ChipModel = ChipModels.IT8792E
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 0x06,
                    Title = (@"PCIEX16_2"),
                    ChipModel = ChipModels.IT8792E
                });
            }
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x07,
                Title = (@"EC_TEMP2"),
                ChipModel = ChipModels.IT8792E
            });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0x08,
                Title = (@"System 2"),
                ChipModel = ChipModels.IT8792E
            });
        }

        /// <summary>
        /// Returns true only for AX399M, AX399 and AX399_GAMING_7, the same groups Get has cases
        /// for. Keeping the two switches in step is what lets a supported instance produce entries.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bResult;
            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.AX399M:
                case AmdMotherboardGroupIdentification.AX399:
                case AmdMotherboardGroupIdentification.AX399_GAMING_7:
                {
                    bResult = true;
                    break;
                }
                default:
                {
                    bResult = false;
                    break;
                }
            }

            return bResult;
        }
    }
}
