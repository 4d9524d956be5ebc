/*
 * Maps a fixed set of AMD AM4 board identifiers to hard-coded fan-header layouts on the ITE
 * IT8686E chip, with three extra IT8792 headers for one board. The constructor decides support
 * through CheckSupport and, only when supported, records the identifier and copies fan and
 * temperature input counts from the parsed group description. GetInitializeFlag and Get both
 * switch on the stored identifier: the first reports which chips to initialise, the second fills a
 * caller's list with FanControlPlacement entries built by the Init helpers. Each IT8686E helper
 * clears the list before adding, while the IT8792 helper appends, so it has to run after an
 * IT8686E layout.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    /// <summary>
    /// In every placement built here, FanTachometerInputIndex equals Index, the title is a display
    /// label, and TemperatureInputIndex selects the temperature input tied to that header; the CPU
    /// header is the only one in Auto mode.
    /// </summary>
    internal class AmdAm4SeriesFanControlPlacementManagement : AmdBaseFanControlPlacementManagement
    {
        #region Constructor

        /// <summary>
        /// When the identifier is not one of the seven that CheckSupport accepts, the constructor
        /// returns straight after setting IsSupported, so GroupNumber, HealthNumber and the counts
        /// keep their defaults and later calls bail out on IsSupported.
        /// </summary>
        public AmdAm4SeriesFanControlPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription description = null;

            // Support has to be settled first because every later step, including the description
            // lookup, is only meaningful for a listed board.
            IsSupported = CheckSupport(healthNumber);

            if (IsSupported == false)
            {
                return;
            }

            // The identifier's enum value doubles as the group number handed to the parser, so the
            // enum values and the parser's group numbers must stay in step.
            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
            // Counts come from the parsed description, not from the Init helpers, so adding or
            // removing a placement below does not change FanControlCount or TemperatureInputCount.
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out description);

            FanControlCount = description.FanControlCount;
            FanTachometerInputCount = description.FanControlCount;
            TemperatureInputCount = description.TemperatureInputCount;
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Reports which chips a caller should initialise; an unsupported instance gets all three
        /// flags false.
        /// </summary>
        public override void GetInitializeFlag(out bool pbInitFirstSuperIOFlag, out bool pbInitH2RamFlag, out bool pbInitSecondSuperIOFlag)
        {
            // Out parameters have to be assigned before the early return, which is why all three
            // start false here.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (IsSupported == false)
            {
                return;
            }

            // For every supported board the first Super I/O flag is set and the second is cleared;
            // the boards differ only in the H2RAM flag.
            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550M_AORUS_ELITE_A02:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550M_AORUS_PRO_A03:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550_GAMING_X_A:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_X570_AORUS_ULTRA_A03:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_X570_AORUS_MASTER_A03:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550_AORUS_PRO_A_V2:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
                // This is the one board whose Get layout adds IT8792 headers, and the only case
                // that sets the H2RAM flag.
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_B550M_AORUS_PRO_AX:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;
                    pbInitSecondSuperIOFlag = false;
                    break;
                // Reached only if IsSupported is true for an identifier outside the listed cases;
                // it gives the same flags as the common group.
                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        /// <summary>
        /// Fills the caller's list with this board's placements; a null list is left alone, and any
        /// existing entries are removed before the support check, so an unsupported instance leaves
        /// the list empty.
        /// </summary>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            if (IsSupported == false)
            {
                return;
            }

            // The seven cases match the set accepted by CheckSupport; with no default branch, an
            // unmatched identifier leaves the list empty.
            switch (HealthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550M_AORUS_ELITE_A02:
                    Init4FanControl4IT8686(ref pTargetFanControlPlacements);
                    break;
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550M_AORUS_PRO_A03:
                    Init3FanControl4IT8686(ref pTargetFanControlPlacements);
                    break;
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550_GAMING_X_A:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_X570_AORUS_ULTRA_A03:
                    Init2FanControl4IT8686(ref pTargetFanControlPlacements);
                    break;
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_X570_AORUS_MASTER_A03:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550_AORUS_PRO_A_V2:
                    Init5FanControl4IT8686(ref pTargetFanControlPlacements, false);
                    break;
                // Order matters here: Init5FanControl4IT8686 clears the list, so running it after
                // the IT8792 helper would wipe those entries, and the IT8792 helper itself does
                // nothing on an empty list. The result is eight entries: IT8686E indices 0 to 4,
                // then IT8792 indices 0 to 2.
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_B550M_AORUS_PRO_AX:
                    Init5FanControl4IT8686(ref pTargetFanControlPlacements, true);
                    // Index restarts at 0 for the second chip, so Index alone is not unique in the
                    // combined list; ChipModel tells the two sets apart.
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements);
                    break;
            }
        }

        #endregion

        #region Protected Method

        /// <summary>
        /// Builds five IT8686E headers. The flag only changes headers 2 and 3: with it set, System
        /// 2 and System 3 use temperature input 0; without it, System 2 uses input 5 and the header
        /// 3 entry is titled System 3 Pump on input 2.
        /// </summary>
        protected void Init5FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements, bool bIT8792Exist)
        {
            if (pFanControlPlacements == null)
            {
                return;
            }

            // Clearing makes this helper replace rather than extend the list, so it must come
            // before any appending helper.
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // CPU header: index 0, Auto mode, temperature input 2, the same first entry every
            // IT8686E helper adds.
            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 2
            });

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            });

            // True only on the call for the B550M AORUS PRO AX board in Get; the other two
            // five-header boards pass false.
            if (bIT8792Exist)
            {
                pFanControlPlacements.Add(new FanControlPlacement()
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    Title = "System 2",
                    ChipModel = ChipModels.IT8686E,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 0
                });

                pFanControlPlacements.Add(new FanControlPlacement()
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3",
                    ChipModel = ChipModels.IT8686E,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 0
                });

                pFanControlPlacements.Add(new FanControlPlacement()
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = ChipModels.IT8686E,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 2
                });
            }
            else
            {
                // Without the second chip, System 2 takes temperature input 5 instead of 0.
                pFanControlPlacements.Add(new FanControlPlacement()
                {
                    Index = 2,
                    FanTachometerInputIndex = 2,
                    Title = "System 2",
                    ChipModel = ChipModels.IT8686E,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 5
                });

                // Header 3 becomes the pump header and follows temperature input 2, like the CPU
                // header.
                pFanControlPlacements.Add(new FanControlPlacement()
                {
                    Index = 3,
                    FanTachometerInputIndex = 3,
                    Title = "System 3 Pump",
                    ChipModel = ChipModels.IT8686E,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 2
                });

                pFanControlPlacements.Add(new FanControlPlacement()
                {
                    Index = 4,
                    FanTachometerInputIndex = 4,
                    Title = "CPU OPT",
                    ChipModel = ChipModels.IT8686E,
                    Mode = FanSpeedControlModes.ManualMode,
                    TemperatureInputIndex = 2
                });
            }
        }

        /// <summary>
        /// Four IT8686E headers for the B550M AORUS ELITE A02 board: CPU on input 2, System 1 and 2
        /// on input 0, and System 3 on input 2.
        /// </summary>
        protected void Init4FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements)
        {
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 2
            });

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            });

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 2",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            });

            // Unlike the five-header layout, System 3 here is not titled as a pump but still uses
            // temperature input 2.
            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                Title = "System 3",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 2
            });
        }

        /// <summary>
        /// Three IT8686E headers: the first three entries of the four-header layout, unchanged.
        /// </summary>
        protected void Init3FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements)
        {
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 2
            });

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            });

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 2",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            });
        }

        /// <summary>
        /// Two IT8686E headers, CPU and System 1, shared by the B550 GAMING X and X570 AORUS ULTRA
        /// boards.
        /// </summary>
        protected void Init2FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements)
        {
            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.Auto,
                TemperatureInputIndex = 2
            });

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 0
            });
        }

        /// <summary>
        /// Appends three IT8792 headers to an existing layout without clearing it, so calling it
        /// twice would duplicate them.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements)
        {
            if (pFanControlPlacements == null)
            {
                return;
            }
                
            // An empty list means no IT8686E layout has been built, and the helper adds nothing in
            // that case.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            // Both pump headers on the second chip follow temperature input 2, the same input as
            // the CPU header on the first chip.
            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "System 5 Pump",
                ChipModel = ChipModels.IT8792,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 2
            });

            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 6 Pump",
                ChipModel = ChipModels.IT8792,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 2
            });

            // System 4 is the only placement here using temperature input 8.
            pFanControlPlacements.Add(new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 4",
                ChipModel = ChipModels.IT8792,
                Mode = FanSpeedControlModes.ManualMode,
                TemperatureInputIndex = 8
            });
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Returns true for exactly seven identifiers and false for any other value, including enum
        /// values outside the declared set.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bResult = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550M_AORUS_ELITE_A02:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550M_AORUS_PRO_A03:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550_GAMING_X_A:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZENPLUS_B550_AORUS_PRO_A_V2:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_X570_AORUS_ULTRA_A03:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_X570_AORUS_MASTER_A03:
                case AmdMotherboardGroupIdentification.AMD_AM4_ZEN3_B550M_AORUS_PRO_AX:
                    bResult = true;
                    break;
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }

        #endregion

    }
}
