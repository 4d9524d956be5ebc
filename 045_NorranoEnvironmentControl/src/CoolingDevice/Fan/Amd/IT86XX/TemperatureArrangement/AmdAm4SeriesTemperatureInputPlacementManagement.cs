/*
 * Builds the temperature input list for seven AM4 mainboard groups in the AX370 and AB350
 * families, each entry giving an input index, a display title and the ITE chip that supplies it.
 * The constructor decides support and stores the group only when it is supported. Get clears the
 * caller's list and picks one of three layouts by group. The layouts come from builders: the
 * six-entry and five-entry IT8686E builders both clear the list first, while the IT8792E builder
 * appends, so it has to run after one of them.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
{
    internal class AmdAm4SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// For an unsupported group, GroupNumber and HealthNumber stay unset here, and IsSupported
        /// being false makes Get return an empty list.
        /// </summary>
        public AmdAm4SeriesTemperatureInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            {
                return;
            }
            GroupNumber = (ulong) healthNumber;
            HealthNumber = healthNumber;
        }

        /// <summary>
        /// A null list is ignored. Otherwise the list is emptied before the support check, so stale
        /// entries do not survive a call on an unsupported instance.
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

            // There are three layouts: AX370 gets nine entries, 0x00 to 0x08, across IT8686E and
            // IT8792E. The next three groups get six IT8686E entries, and the AB350 groups get
            // five.
            switch (HealthNumber)
            {
                // With both flags false, index 0x03 is PCIEX16 and 0x05 is EC_TEMP1, followed by
                // PCIEX8, EC_TEMP2 and System 2 at 0x06 to 0x08.
                case AmdMotherboardGroupIdentification.AX370:
                {
                    Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, false);
                    Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, false);
                    break;
                }
                // Setting the first flag to true turns index 0x05 into VSOC MOS. With no IT8792E
                // call, the list ends at 0x05 with six entries.
                case AmdMotherboardGroupIdentification.AX370SoftAPU:
                case AmdMotherboardGroupIdentification.AX370_GAMING:
                case AmdMotherboardGroupIdentification.AX370_CH6_ULTRA:
                {
                    Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, true, false);
                    break;
                }
                // Gives five entries at 0x00, 0x01, 0x02, 0x04 and 0x05, with no index 0x03. Index
                // 0x00 is titled System instead of System 1.
                case AmdMotherboardGroupIdentification.AB350M:
                case AmdMotherboardGroupIdentification.AB350MGMH:
                case AmdMotherboardGroupIdentification.AB350MD3HV2:
                {
                    Init5TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements);
                    break;
                }
                // Supported instances do not reach here, because CheckSupport admits only the
                // seven groups above, so the list stays empty.
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the list with six IT8686E entries at 0x00 to 0x05. The first flag sets the
        /// title at 0x05 (true gives VSOC MOS, false gives EC_TEMP1), and the second sets the title
        /// at 0x03 (true gives PCIEX16_1, false gives PCIEX16). There is no null check, so it
        /// relies on Get's check.
        /// </summary>
        protected void Init6TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            bool bSystemTemperature2, bool bPCIEX16One)
        {
            // Clearing here discards anything added earlier, so this builder must come first when
            // combined with the IT8792E builder.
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

        /// <summary>
        /// Replaces the list with five IT8686E entries and skips index 0x03. From the fourth entry
        /// on, list position and Index therefore differ: position 3 holds Index 0x04 and position 4
        /// holds 0x05. Like the six-entry builder, it clears first and has no null check.
        /// </summary>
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
        /// Appends IT8792E entries at 0x06 to 0x08 after whatever the list holds, without clearing.
        /// The flag sets the title at 0x06: true gives PCIEX16_2, false gives PCIEX8. Only the
        /// AX370 case calls it, passing false.
        /// </summary>
        protected void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            bool bPCIEX16Two)
        {
            // Unlike the IT8686E builders, this builder tolerates a null list by returning without
            // change.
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
        /// Returns true for exactly the seven groups that Get lists in its cases and false for
        /// every other value. A group added here without a matching Get case would be supported yet
        /// produce an empty list.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bResult;
            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.AX370:
                case AmdMotherboardGroupIdentification.AX370_GAMING:
                case AmdMotherboardGroupIdentification.AX370SoftAPU:
                case AmdMotherboardGroupIdentification.AX370_CH6_ULTRA:
                case AmdMotherboardGroupIdentification.AB350M:
                case AmdMotherboardGroupIdentification.AB350MGMH:
                case AmdMotherboardGroupIdentification.AB350MD3HV2:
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
