/*
 * Builds, for each supported motherboard group of one chipset series, the list of temperature
 * input placements: an index on the monitoring chip, a display title and the chip models it
 * applies to. The constructor checks the group once and stores it. Get then clears the caller's
 * list and switches on the stored group to helper methods that fill it. The six-input helper
 * clears the list itself, so on boards with a second chip the three-input helper must run after
 * it, because that helper only appends indices 6 to 8. An unsupported or unmatched group leaves
 * the list empty.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
    using System;
    using System.Collections.Generic;

    internal class Intel790SeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// Support is decided once, here. When the group is not supported the constructor returns
        /// early, so GroupNumber and HealthNumber keep whatever values the base class gives them,
        /// and Get later yields an empty list.
        /// </summary>
        public Intel790SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            IsSupported = CheckSupport(healthNumber);
            if (!(this.IsSupported)) return;
            // The same enum value is also kept, widened to UInt64, as the numeric group number.
            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;
        }

        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // A null list is ignored rather than thrown on. Results go only into the caller's
            // list, so nothing else signals this case.
            if (pTargetTemperatureInputPlacements == null) return;


            // Clearing first means an unsupported or unmatched group yields an empty list instead
            // of entries left over from an earlier call.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (!(IsSupported))
            {
                return;
            }

            // Every group accepted by CheckSupport has a case below. A group added there without a
            // case here would produce an empty list without any error.
            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.Z790AORUSELITE_V1_0:
                case MotherboardGroupIdentification.Z790AORUSELITE_V1_1:
                case MotherboardGroupIdentification.Z790AORUSELITEAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSELITEAX_V1_1:
                    // These boards get four inputs, at indices 0, 1, 2 and 4; index 3 is left out.
                    this.Init4TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements);
                    break;

                case MotherboardGroupIdentification.Z790AORUSXTREME_V1_0:
                case MotherboardGroupIdentification.Z790AORUSXTREME_V1_1:
                case MotherboardGroupIdentification.Z790AORUSXTREMEWB_V1_0:
                case MotherboardGroupIdentification.Z790AORUSXTREMEWB_V1_1:
                case MotherboardGroupIdentification.Z790AORUSXTREMEX_V1_0:
                    // The six-input call clears the list, so it must come before the second-chip
                    // call, which only appends. Swapping them would wipe indices 6 to 8. The
                    // result is nine placements, indexed 0 to 8, with index 6 titled from PCIEX4.
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16, TemperatureInputTypes.EC_TEMP1);
                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX4, TemperatureInputTypes.EC_TEMP2, TemperatureInputTypes.System2);
                    break;

                case MotherboardGroupIdentification.Z790AORUSXTREMEAX_V1_0:
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16, TemperatureInputTypes.EC_TEMP1);
                    // Same layout as the other extreme boards, except that index 6 is titled from
                    // PCIEX8 instead of PCIEX4.
                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX8, TemperatureInputTypes.EC_TEMP2, TemperatureInputTypes.System2);
                    break;
                case MotherboardGroupIdentification.Z790AORUSPRO_V1_0:
                case MotherboardGroupIdentification.Z790AORUSPRO_V1_1:
                case MotherboardGroupIdentification.Z790AORUSULTRA_V1_0:
                case MotherboardGroupIdentification.Z790AORUSULTRA_V1_1:
                case MotherboardGroupIdentification.Z790AORUSMASTER_V1_0:
                case MotherboardGroupIdentification.Z790AORUSMASTER_V1_1:
                case MotherboardGroupIdentification.Z790AORUSPROAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSULTRAAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSMASTERAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSMASTERAX_V1_1:
                    // Six first-chip inputs only, with index 5 titled System2 rather than
                    // EC_TEMP1.
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16, TemperatureInputTypes.System2);
                    break;
            }
        }

        /// <summary>
        /// Resets the list and adds indices 0 to 5 for the first chip. The two type parameters
        /// choose only the titles of indices 3 and 5; every other title is fixed.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement temperatureInput = null;
            TemperatureInputPlacement temperatureInput1 = null;


            // This is the bitwise OR of the two package variants, so each placement is tagged as
            // matching either variant of the chip.
            var chipModel = ChipModels.IT8689EXGX | ChipModels.IT8689IXGX;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            // The first three titles are literal strings, whereas the four-input helper builds the
            // same slots through ToTitle.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 0, Title = "System 1", ChipModel = chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 1, Title = "PCH", ChipModel = chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 2, Title = "CPU", ChipModel = chipModel });

            temperatureInput = new TemperatureInputPlacement() { Index = 3, ChipModel = chipModel };
            // Only PCIEX16_1 gets its own title. Any other value, including the PCIEX16 that Get
            // always passes, falls back to the PCIEX16 title.
            switch (temperatureIn4Type)
            {
                case TemperatureInputTypes.PCIEX16_1:
                    temperatureInput.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                    break;
                default:
                    temperatureInput.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                    break;
            }
            pTemperatureInputPlacements.Add(temperatureInput);
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 4, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS), ChipModel = chipModel });

            temperatureInput1 = new TemperatureInputPlacement() { Index = 5, ChipModel = chipModel };
            // System2 keeps its own title. Every other value, not only EC_TEMP1, is titled
            // EC_TEMP1.
            switch (temperatureIn6Type)
            {
                case TemperatureInputTypes.System2:
                    temperatureInput1.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    break;
               case TemperatureInputTypes.EC_TEMP1:
               default:
                   temperatureInput1.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;
            }
            pTemperatureInputPlacements.Add(temperatureInput1);
        }

        /// <summary>
        /// Resets the list and adds four first-chip inputs with indices 0, 1, 2 and 4, so Index
        /// does not match list position. For example, the VRMMOS entry sits at position 3 but
        /// carries index 4.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            var chipModel = ChipModels.IT8689EXGX | ChipModels.IT8689IXGX;

            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 0, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1), ChipModel = chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 1, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH), ChipModel = chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 2, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU), ChipModel = chipModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement() { Index = 4, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS), ChipModel = chipModel });
        }


        /// <summary>
        /// Appends, without clearing, indices 6, 7 and 8 for the second chip, each titled directly
        /// from its matching parameter with no fallback. It expects the first-chip entries to be in
        /// the list already, so that the full set reads 0 to 8.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn7Type, TemperatureInputTypes temperatureIn8Type, TemperatureInputTypes temperatureIn9Type)
        {

            TemperatureInputPlacement temperatureInput = null;
            TemperatureInputPlacement temperatureInput1 = null;
            TemperatureInputPlacement temperatureInput2 = null;

            var chipModel = ChipModels.IT8792EXGX | ChipModels.IT8792IXGX;

            // Unlike the other helpers, this one accepts a null list and simply adds nothing.
            if (pTemperatureInputPlacements == null) return;

            temperatureInput = new TemperatureInputPlacement();
            temperatureInput.Index = 6;
            temperatureInput.ChipModel = chipModel;
            temperatureInput.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn7Type);
            pTemperatureInputPlacements.Add(temperatureInput);

            temperatureInput1 = new TemperatureInputPlacement();
            temperatureInput1.Index = 7;
            temperatureInput1.ChipModel = chipModel;
            temperatureInput1.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn8Type);
            pTemperatureInputPlacements.Add(temperatureInput1);

            temperatureInput2 = new TemperatureInputPlacement();
            temperatureInput2.Index = 8;
            temperatureInput2.ChipModel = chipModel;
            temperatureInput2.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn9Type);
            pTemperatureInputPlacements.Add(temperatureInput2);
        }

        /// <summary>
        /// Allow-list of the groups this class handles. It covers the same groups as the cases in
        /// Get, and any other value returns false.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bIsSupported = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.Z790AORUSELITE_V1_0:
                case MotherboardGroupIdentification.Z790AORUSELITE_V1_1:
                case MotherboardGroupIdentification.Z790AORUSPRO_V1_0:
                case MotherboardGroupIdentification.Z790AORUSPRO_V1_1:
                case MotherboardGroupIdentification.Z790AORUSULTRA_V1_0:
                case MotherboardGroupIdentification.Z790AORUSULTRA_V1_1:
                case MotherboardGroupIdentification.Z790AORUSMASTER_V1_0:
                case MotherboardGroupIdentification.Z790AORUSMASTER_V1_1:
                case MotherboardGroupIdentification.Z790AORUSXTREME_V1_0:
                case MotherboardGroupIdentification.Z790AORUSXTREME_V1_1:
                case MotherboardGroupIdentification.Z790AORUSXTREMEWB_V1_0:
                case MotherboardGroupIdentification.Z790AORUSXTREMEWB_V1_1:

                case MotherboardGroupIdentification.Z790AORUSELITEAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSELITEAX_V1_1:
                case MotherboardGroupIdentification.Z790AORUSPROAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSULTRAAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSMASTERAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSMASTERAX_V1_1:
                case MotherboardGroupIdentification.Z790AORUSXTREMEAX_V1_0:
                case MotherboardGroupIdentification.Z790AORUSXTREMEX_V1_0:
                    bIsSupported = true;
                    break;

                default:
                    bIsSupported = false;
                    break;
            }

            return bIsSupported;
        }
    }
}
