/*
 * Maps a mainboard group identifier for IT8686E-based boards to an ordered list of temperature
 * input placements, each pairing an input index with a display title and the chip that reads it.
 * The constructor decides once whether the identifier is handled and stores it. Get later switches
 * on the stored value and calls one or two builder methods. The six-input and four-input IT8686E
 * builders clear the list first, so they must run before the IT8792 builder, which only appends
 * indices 6 to 8. An unsupported identifier yields an empty list.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    internal class Intel200SeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        public Intel200SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // IsSupported is set first so an unsupported instance still has a defined flag. The
            // early return leaves GroupNumber and HealthNumber at whatever the base class gives
            // them.
            IsSupported = CheckSupport(healthNumber);

            if (!IsSupported)
            {
                return;
            }

            // GroupNumber holds the enum's numeric value widened to UInt64, while HealthNumber
            // keeps the typed enum that the switch in Get uses.
            this.GroupNumber = (UInt64)healthNumber;
            this.HealthNumber = healthNumber;
        }

        /// <summary>
        /// Fills the caller's list in place; the ref is never used to swap in a different list. A
        /// null list is ignored. Earlier entries are removed before the support check, so an
        /// unsupported instance hands back an empty list rather than stale data. Every identifier
        /// accepted by CheckSupport has a case below, so a supported instance always gets at least
        /// four entries.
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
                return;

            switch (this.HealthNumber)
            {
                // Nine entries: IT8686E indices 0 to 5 with the plain PCIEX16 and EC_TEMP1 titles,
                // then IT8792 indices 6 to 8 starting with PCIEX8.
                case MotherboardGroupIdentification.IT8686_PCIEX16:
                case MotherboardGroupIdentification.IT8892_AMD_PCIEX16:
                    {
                        Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, false);
                        Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, false);
                        break;
                    }
                // Six IT8686E entries only. The true flag turns index 5 into System 2 instead of
                // EC_TEMP1, and no IT8792 inputs are added.
                case MotherboardGroupIdentification.IT8686_Pcix16:
                case MotherboardGroupIdentification.IT8686_AMD:
                case MotherboardGroupIdentification.IT8686_AMD_Z590AORUS:
                case MotherboardGroupIdentification.IT8686_Z590:
                    {
                        Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, true, false);
                        break;
                    }
                // Two-slot layout traced: index 3 becomes PCIEX16_1 and index 5 EC_TEMP1. The
                // IT8792 call with true then makes index 6 PCIEX16_2, followed by EC_TEMP2 and
                // System 2 at 7 and 8.
                case MotherboardGroupIdentification.IT8686_Z590AORUS:
                    {
                        Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, true);
                        Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, true);
                        break;
                    }
                // Four entries with indices 0, 1, 2 and 4. Indices 3 and 5 are absent, so list
                // position cannot be treated as the input index.
                case MotherboardGroupIdentification.IT8686_Pcix16_Cpu_a:
                case MotherboardGroupIdentification.IT8686_Pcix16_Cpu_b:
                    {
                        Init4TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements);
                        break;
                    }
            }
        }


        #region [Method of sensor initialization]
        /// <summary>
        /// Builds the six IT8686E inputs 0 to 5 in index order. It dereferences the list without a
        /// null check, relying on the check in Get, and clears it, so it has to be the first
        /// builder called. bPCIEX16One picks the title for index 3 and bSystemTemperature2 picks
        /// the title for index 5.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8686(
            ref List<TemperatureInputPlacement> pTemperatureInputPlacements, 
            Boolean bSystemTemperature2,
            Boolean bPCIEX16One)
        {
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 0, Title = "System 1", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 1, Title = "PCH", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 2, Title = "CPU", ChipModel = ChipModels.IT8686E });

            if (!bPCIEX16One)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 3, Title = "PCIEX16", ChipModel = ChipModels.IT8686E });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 3, Title = "PCIEX16_1", ChipModel = ChipModels.IT8686E });
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 4, Title = "VRM MOS", ChipModel = ChipModels.IT8686E });

            if (bSystemTemperature2)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 5, Title = "System 2", ChipModel = ChipModels.IT8686E });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 5, Title = "EC_TEMP1", ChipModel = ChipModels.IT8686E });
            }
        }

        /// <summary>
        /// Follows the same clearing rule as the six-input builder. The first title is plain System
        /// rather than System 1, and index 3 is skipped so VRM MOS keeps index 4 as in the
        /// six-input layout.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 0, Title = "System", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 1, Title = "PCH", ChipModel = ChipModels.IT8686E });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 2, Title = "CPU", ChipModel = ChipModels.IT8686E });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 4, Title = "VRM MOS", ChipModel = ChipModels.IT8686E });
        }

        /// <summary>
        /// Appends the three IT8792 inputs 6 to 8 after whatever the IT8686E builder left, and
        /// never clears. Called first, it would produce a list starting at index 6. bPCIEX16Two
        /// chooses PCIEX8 or PCIEX16_2 for index 6.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
            Boolean bPCIEX16Two)
        {
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            if (!bPCIEX16Two)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 6, Title = "PCIEX8", ChipModel = ChipModels.IT8792 });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 6, Title = "PCIEX16_2", ChipModel = ChipModels.IT8792 });
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 7, Title = "EC_TEMP2", ChipModel = ChipModels.IT8792 });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 8, Title = "System 2", ChipModel = ChipModels.IT8792 });
        }
        #endregion

        /// <summary>
        /// Accepts exactly the nine identifiers that Get has cases for; every other value falls to
        /// default and reports false. A new layout has to be added both here and in Get; if it is
        /// added only in Get, the constructor rejects the identifier.
        /// </summary>
        private Boolean CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean _bSupported = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.IT8686_PCIEX16:
                case MotherboardGroupIdentification.IT8686_Pcix16:
                case MotherboardGroupIdentification.IT8686_AMD:
                case MotherboardGroupIdentification.IT8686_Pcix16_Cpu_a:
                case MotherboardGroupIdentification.IT8686_Pcix16_Cpu_b:
                case MotherboardGroupIdentification.IT8686_AMD_Z590AORUS:
                case MotherboardGroupIdentification.IT8686_Z590:
                case MotherboardGroupIdentification.IT8686_Z590AORUS:
                case MotherboardGroupIdentification.IT8892_AMD_PCIEX16:
                    {
                        _bSupported = true;
                        break;
                    }
                default:
                    {
                        _bSupported = false;
                        break;
                    }
            }

            return _bSupported;
        }
    }
}
