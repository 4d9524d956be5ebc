/*
 * Builds the list of temperature inputs (index, display title and chip model) shown for a fixed
 * set of AMD motherboard identifiers. The constructor records whether the identifier is supported
 * and, only if it is, stores it. Get then clears the caller's list and switches on the stored
 * identifier to call one or two Init helpers, which append entries in a fixed order. Boards that
 * share a layout reach one call site through goto case chains. The IT86xx helpers clear the list
 * before adding, so any IT879x call has to come after them, or its three entries would be wiped.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// AMD_AM4_AXB350_SERIES_ARRANGEMENT
    /// </summary>
    internal class AmdAm4Ax470SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
        /* Methods */

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="healthNumber">motherboard id</param>
        public AmdAm4Ax470SeriesTemperatureInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            // The assignment inside the condition stores IsSupported even when it is false. In
            // that case the constructor returns before GroupNumber and HealthNumber are set, and
            // Get later stops at its IsSupported check.
            if (!(this.IsSupported = CheckSupport(healthNumber)))
            {
                return;
            }

            /* ok */

            // default setting
            this.GroupNumber = (ulong)healthNumber;
            // HealthNumber is the value Get switches on. GroupNumber holds the same identifier
            // widened to ulong.
            this.HealthNumber = healthNumber;
        }

        /// <summary>
        /// overridable
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">target temperature input placements</param>
        /// <remarks>
        /// AMD_AM4_AXB350_SERIES_ARRANGEMENT
        /// </remarks>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // default setting
            // IT8686E
            var TargetIt86XxModel4Arrangement = LowPinCount.ITE.ChipModels.IT8686E;
            // IT8792E
            var TargetIt87XxModel4Arrangement = LowPinCount.ITE.ChipModels.IT8792E;

            // A null list is left as it is and nothing is built. Although the parameter is ref,
            // Get never assigns it a new list.
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            /* ok */

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                // Clearing comes before the support check, so an unsupported board leaves the
                // caller with an empty list rather than stale entries from an earlier call.
                pTargetTemperatureInputPlacements.Clear();
            }

            // The list has already been cleared at this point, so returning here yields an empty
            // result.
            if (!IsSupported)
            {
                return;
            }

            switch (HealthNumber)
            {
                // Uses the helper defaults, which build nine entries. Six are IT8686E entries
                // titled System 1, Chipset, CPU, PCIEX16, VRM MOS and EC_TEMP1. Three are IT8792E
                // entries titled PCIEX8, EC_TEMP2 and System 2. The order matters: the six-input
                // helper clears the list, and the three-input helper appends to it.
                case AmdMotherboardGroupIdentification.AX370_SELTEVIA_GAMING_K5:
                    {
                        // IT8686E
                        this.Init6TemperatureInput4IT86xx(TargetIt86XxModel4Arrangement, ref pTargetTemperatureInputPlacements);
                        // IT8792E
                        this.Init3TemperatureInput4IT879x(TargetIt87XxModel4Arrangement, ref pTargetTemperatureInputPlacements);
                    }
                    break;
                // goto case reuses the X470_SELTEVIA_GAMING_7_WIFI layout, so both identifiers get
                // an identical list.
                case AmdMotherboardGroupIdentification.AX370_SELTEVIA_GAMING5:
                    {
                        // This board shares the layout of X470_SELTEVIA_GAMING_7_WIFI.
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_7_WIFI;
                    }
                // Gives nine entries. The sixth IT8686E entry is titled VSOC MOS instead of
                // EC_TEMP1. The IT8792E entries are titled PCIEX8, EC_TEMP1 and System 2, and the
                // second one keeps the EC_TEMP2 index despite its title.
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_7_WIFI:
                    {
                        // IT8686E
                        this.Init6TemperatureInput4IT86xx(TargetIt86XxModel4Arrangement, ref pTargetTemperatureInputPlacements, true);
                        // IT8792E
                        this.Init3TemperatureInput4IT879x(TargetIt87XxModel4Arrangement, ref pTargetTemperatureInputPlacements, false, false);
                    }
                    break;
                // Shares the WIN10 variant's layout through goto case.
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5_WIFI:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5_WIFI_WIN10;
                    }
                // Builds only the six IT8686E entries, with VSOC MOS as the sixth title. No
                // IT8792E entries are added for these two identifiers.
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5_WIFI_WIN10:
                    {
                        // IT8686E
                        this.Init6TemperatureInput4IT86xx(TargetIt86XxModel4Arrangement, ref pTargetTemperatureInputPlacements, true);
                    }
                    break;
                case AmdMotherboardGroupIdentification.B350M_DS3H_Csys:
                    {
                        // B350M_DS3H_Csys, AMD_AM4_AX370_HD3 and AMD_X470_SELTEVIA_GAMING_3 chain
                        // to the same five-input IT8686E layout.
                        goto case AmdMotherboardGroupIdentification.AMD_AM4_AX370_HD3;
                    }
                case AmdMotherboardGroupIdentification.AMD_AM4_AX370_HD3:
                    {
                        goto case AmdMotherboardGroupIdentification.AMD_X470_SELTEVIA_GAMING_3;
                    }
                // Builds five IT8686E entries, with no PCIEX16 entry, for the three identifiers
                // chained into this case.
                case AmdMotherboardGroupIdentification.AMD_X470_SELTEVIA_GAMING_3:
                    {
                        // IT8686E
                        this.Init5TemperatureInput4IT86xx(TargetIt86XxModel4Arrangement, ref pTargetTemperatureInputPlacements);
                    }
                    break;
                // Shares the AMD_X470_SELTEVIA_K3 layout through goto case.
                case AmdMotherboardGroupIdentification.AMD_AM4_AX370_K3:
                    {
                        goto case AmdMotherboardGroupIdentification.AMD_X470_SELTEVIA_K3;
                    }
                // Builds six IT8686E entries with VSOC MOS as the sixth title, the same list as
                // the GAMING_5_WIFI pair.
                case AmdMotherboardGroupIdentification.AMD_X470_SELTEVIA_K3:
                    {
                        // IT8686E
                        this.Init6TemperatureInput4IT86xx(TargetIt86XxModel4Arrangement, ref pTargetTemperatureInputPlacements, true);
                    }
                    break;
                // Chains through X470_SELTEVIA_GAMING_5 into AMD_AM4_AX370_WIFI, so three
                // identifiers share one layout.
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5;
                    }
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5:
                    {
                        goto case AmdMotherboardGroupIdentification.AMD_AM4_AX370_WIFI;
                    }
                // Passes IT8689E directly instead of the IT8686E local. The entries match the
                // other five-input layout except for the chip model.
                case AmdMotherboardGroupIdentification.AMD_AM4_AX370_WIFI:
                    {
                        // IT8689E
                        this.Init5TemperatureInput4IT86xx(LowPinCount.ITE.ChipModels.IT8689E, ref pTargetTemperatureInputPlacements);
                    }
                    break;
                // Shares the WITHOUT_LCD layout through goto case.
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING_WIN10:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING_WITHOUT_LCD;
                    }
                // Builds six entries with VSOC MOS as the sixth title, all tagged IT8689E.
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING_WITHOUT_LCD:
                    {
                        // IT8689E
                        this.Init6TemperatureInput4IT86xx(LowPinCount.ITE.ChipModels.IT8689E, ref pTargetTemperatureInputPlacements, true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// adds 6 temperature inputs for IT86xx
        /// </summary>
        /// <param name="superIoModel">super io model</param>
        /// <param name="pTemperatureInputPlacements">temperature input placements</param>
        /// <param name="bVsocMosTemperature">true --> VSOC MOS temperature, otherwise --> EC_TEMP1 temperature</param>
        /// <param name="bPCIEX16One">true --> PCIEX16_1 temperature, otherwise --> PCIEX16 temperature</param>
        /// <remarks>
        /// IT86xx
        /// </remarks>
        protected void Init6TemperatureInput4IT86xx(LowPinCount.ITE.ChipModels superIoModel, ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bVsocMosTemperature = false, bool bPCIEX16One = false)
        {
            // The initial IT8686E value is replaced by superIoModel before any entry is created.
            // Every entry therefore carries the model the caller passed.
            var pIt86XxModel = LowPinCount.ITE.ChipModels.IT8686E;

            // An Unknown model returns before the clear, so the list keeps whatever it held.
            if (superIoModel == LowPinCount.ITE.ChipModels.Unknown)
            {
                return;
            }

            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            /* ok */

            if (pTemperatureInputPlacements.Count > 0)
            {
                // Any earlier entries are discarded, so this helper must run before
                // Init3TemperatureInput4IT879x when a board uses both chips.
                pTemperatureInputPlacements.Clear();
            }

            // get the IT86xx model
            pIt86XxModel = superIoModel;

            // system 1
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.System1,
                Title = "System 1",
                ChipModel = pIt86XxModel
            });

            // chipset
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.PCH,
                Title = "Chipset",// PCH
                ChipModel = pIt86XxModel
            });

            // cpu
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.CPU,
                Title = "CPU",
                ChipModel = pIt86XxModel
            });

            // pciex 16
            if (!bPCIEX16One)
            {
                // Both branches use the PCIEX16 index; bPCIEX16One changes only the title. In the
                // shown code no caller passes true, so every list gets "PCIEX16".
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    // definition
                    Index = (int)TemperatureInputTypes.PCIEX16,
                    Title = "PCIEX16",
                    ChipModel = pIt86XxModel
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    // definition
                    Index = (int)TemperatureInputTypes.PCIEX16,
                    Title = "PCIEX16_1",
                    ChipModel = pIt86XxModel
                });
            }

            // vrm mos
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.VRMMOS,
                Title = "VRM MOS",
                ChipModel = pIt86XxModel
            });

            // The sixth entry always has the EC_TEMP1 index, and the flag picks only its title.
            // For example, with bVsocMosTemperature true and bPCIEX16One false, the titles in
            // order are System 1, Chipset, CPU, PCIEX16, VRM MOS and VSOC MOS.
            if (bVsocMosTemperature)
            {
                // vsoc mos
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    // definition
                    Index = (int)TemperatureInputTypes.EC_TEMP1,
                    Title = "VSOC MOS",
                    ChipModel = pIt86XxModel
                });
            }
            else
            {
                // External Temperature-Sensing Input 1
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    // definition
                    Index = (int)TemperatureInputTypes.EC_TEMP1,
                    Title = "EC_TEMP1",
                    ChipModel = pIt86XxModel
                });
            }
        }

        /// <summary>
        /// adds 5 temperature inputs for IT86xx
        /// </summary>
        /// <param name="superIoModel">super io model</param>
        /// <param name="pTemperatureInputPlacements">temperature input placements</param>
        /// <remarks>
        /// IT86xx
        /// </remarks>
        protected void Init5TemperatureInput4IT86xx(LowPinCount.ITE.ChipModels superIoModel, ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            // Builds five entries in the same order as the six-input helper, minus the PCIEX16
            // slot. The first title is "System" rather than "System 1", and the EC_TEMP1 index is
            // always titled VSOC MOS.
            var pIt86XxModel = LowPinCount.ITE.ChipModels.IT8686E;

            // As in the six-input helper, an Unknown model or a null list returns before the list
            // is cleared.
            if (superIoModel == LowPinCount.ITE.ChipModels.Unknown)
            {
                return;
            }

            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            /* ok */

            if (pTemperatureInputPlacements.Count > 0)
            {
                // Clearing here makes this helper the start of the list, so it also must precede
                // any IT879x call.
                pTemperatureInputPlacements.Clear();
            }

            // get the IT86xx model
            pIt86XxModel = superIoModel;

            // system 1
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.System1,
                Title = "System",
                ChipModel = pIt86XxModel
            });

            // chipset
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.PCH,
                Title = "Chipset",// PCH
                ChipModel = pIt86XxModel
            });

            // cpu
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.CPU,
                Title = "CPU",
                ChipModel = pIt86XxModel
            });

            // vrm mos
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.VRMMOS,
                Title = "VRM MOS",
                ChipModel = pIt86XxModel
            });

            // vsoc mos
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.EC_TEMP1,
                Title = "VSOC MOS",
                ChipModel = pIt86XxModel
            });
        }

        /// <summary>
        /// adds 3 temperature inputs for IT87xx
        /// </summary>
        /// <param name="superIoModel">super io model</param>
        /// <param name="pTemperatureInputPlacements">temperature input placements</param>
        /// <param name="bPCIEX16Two">true --> PCIEX16_2 temperature, otherwise --> PCIEX8 temperature</param>
        /// <param name="bEcTemperature2">true --> EC_TEMP2 temperature, otherwise --> EC_TEMP1 temperature</param>
        /// <remarks>
        /// IT8792E
        /// </remarks>
        protected void Init3TemperatureInput4IT879x(LowPinCount.ITE.ChipModels superIoModel, ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bPCIEX16Two = false, bool bEcTemperature2 = true)
        {
            // The initial IT8686E value is replaced by superIoModel before use. The other locals
            // hold the three entries built below.
            var pIt87XxModel = LowPinCount.ITE.ChipModels.IT8686E;
            TemperatureInputPlacement pTemperatureInputPlacement = null;
            TemperatureInputPlacement pTemperatureInputPlacement1 = null;
            TemperatureInputPlacement pTemperatureInputPlacement2 = null;

            // Returns without touching the list for an Unknown model or a null list.
            if (superIoModel == LowPinCount.ITE.ChipModels.Unknown)
            {
                return;
            }

            // Unlike the IT86xx helpers, this helper does not clear the list. It appends after
            // whatever is already there, so for the boards above the list grows from six entries
            // to nine.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            /* ok */

            // get the SIO model
            pIt87XxModel = superIoModel;

            // The index is always PCIEX8, and bPCIEX16Two changes only the title. With the default
            // false, the title is "PCIEX8".
            pTemperatureInputPlacement = new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.PCIEX8,
                ChipModel = pIt87XxModel,
                Title = (!bPCIEX16Two) ? "PCIEX8" : "PCIEX16_2",
            };

            // add!
            pTemperatureInputPlacements.Add(pTemperatureInputPlacement);

            // The index stays EC_TEMP2 either way. Passing false for bEcTemperature2, as
            // X470_SELTEVIA_GAMING_7_WIFI does, produces the title "EC_TEMP1" on an EC_TEMP2 slot.
            pTemperatureInputPlacement1 = new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.EC_TEMP2,
                ChipModel = pIt87XxModel,
                Title = (bEcTemperature2) ? "EC_TEMP2" : "EC_TEMP1",
            };

            // add!
            pTemperatureInputPlacements.Add(pTemperatureInputPlacement1);

            // The third entry is the same for every caller.
            pTemperatureInputPlacement2 = new TemperatureInputPlacement
            {
                // definition
                Index = (int)TemperatureInputTypes.System2,
                ChipModel = pIt87XxModel,
                Title = "System 2",
            };

            // add!
            pTemperatureInputPlacements.Add(pTemperatureInputPlacement2);
        }

        /// <summary>
        /// checks the spcific mothrboard model is supported or not
        /// </summary>
        /// <param name="healthNumber">motherboard id</param>
        /// <returns>true --> support, otherwise --> not support</returns>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            // re is assigned in every branch of the switch before it is returned.
            bool re;

            // The fifteen cases form one goto case chain ending in re = true. Any identifier
            // outside the chain falls to default and yields false. Each identifier accepted here
            // also has its own case in Get.
            switch (healthNumber)
            {
                #region AMD_AM4_AX470_SERIES_ARRANGEMENT

                case AmdMotherboardGroupIdentification.AX370_SELTEVIA_GAMING5:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_7_WIFI;
                    }
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_7_WIFI:
                    {
                        goto case AmdMotherboardGroupIdentification.AX370_SELTEVIA_GAMING_K5;
                    }
                case AmdMotherboardGroupIdentification.AX370_SELTEVIA_GAMING_K5:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5_WIFI;
                    }
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5_WIFI:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5_WIFI_WIN10;
                    }
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5_WIFI_WIN10:
                    {
                        goto case AmdMotherboardGroupIdentification.B350M_DS3H_Csys;
                    }
                case AmdMotherboardGroupIdentification.B350M_DS3H_Csys:
                    {
                        goto case AmdMotherboardGroupIdentification.AMD_AM4_AX370_HD3;
                    }
                case AmdMotherboardGroupIdentification.AMD_AM4_AX370_HD3:
                    {
                        goto case AmdMotherboardGroupIdentification.AMD_X470_SELTEVIA_GAMING_3;
                    }
                case AmdMotherboardGroupIdentification.AMD_X470_SELTEVIA_GAMING_3:
                    {
                        goto case AmdMotherboardGroupIdentification.AMD_AM4_AX370_K3;
                    }
                case AmdMotherboardGroupIdentification.AMD_AM4_AX370_K3:
                    {
                        goto case AmdMotherboardGroupIdentification.AMD_X470_SELTEVIA_K3;
                    }
                case AmdMotherboardGroupIdentification.AMD_X470_SELTEVIA_K3:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING;
                    }
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5;
                    }
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_GAMING_5:
                    {
                        goto case AmdMotherboardGroupIdentification.AMD_AM4_AX370_WIFI;
                    }
                case AmdMotherboardGroupIdentification.AMD_AM4_AX370_WIFI:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING_WIN10;
                    }
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING_WIN10:
                    {
                        goto case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING_WITHOUT_LCD;
                    }
                case AmdMotherboardGroupIdentification.X470_SELTEVIA_ULTRA_GAMING_WITHOUT_LCD:
                    {
                        // Reached by every identifier in the chain, because each goto case leads
                        // down to this case.
                        re = true;
                    }
                    break;
                #endregion

                default:
                    {
                        // Identifiers outside the chain are unsupported. The constructor then
                        // leaves HealthNumber unset, and Get returns an empty list.
                        re = false;
                    }
                    break;
            }

            // ok
            return (re);
        }
    }
}
