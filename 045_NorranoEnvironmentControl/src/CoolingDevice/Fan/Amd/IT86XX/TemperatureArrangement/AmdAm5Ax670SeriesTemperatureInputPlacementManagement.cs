/*
 * Builds the temperature input placement list for AM5 mainboards, pairing each sensor channel
 * index with a display title and the ITE chip that reads it. The constructor records whether the
 * model is one of the nineteen supported ones. Get starts from a default set of chips and titles,
 * overrides a few values per model group, and passes them to two helpers. The six-input helper
 * clears the list and fills indices 0 to 5 on the main chip, skipping any channel whose type is
 * None. The three-input helper appends indices 6 to 8 on a second chip, so it must be called
 * after.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
{
    // 以 AM5 Ax670 系列架構重新整理溫度的通用方法。
    internal class AmdAm5Ax670SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// When CheckSupport rejects the model, GroupNumber and HealthNumber are not assigned here,
        /// and Get returns an empty list.
        /// </summary>
        public AmdAm5Ax670SeriesTemperatureInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            IsSupported = this.CheckSupport(healthNumber);

            if (IsSupported == false)
                return;

            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;
        }

        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // These are the defaults every case starts from: an IT8689E main chip, an IT8791E
            // second chip, and one type per channel 1 to 9. Each case below changes only the
            // values that differ for its models before passing them on.
            ChipModels superIoModel1 = ChipModels.IT8689E;
            ChipModels superIoModel2 = ChipModels.IT8791E;

            TemperatureInputTypes types1 = TemperatureInputTypes.System1;
            TemperatureInputTypes types2 = TemperatureInputTypes.PCH;
            TemperatureInputTypes types3 = TemperatureInputTypes.CPU;
            TemperatureInputTypes types4 = TemperatureInputTypes.PCIEX16;
            TemperatureInputTypes types5 = TemperatureInputTypes.VRMMOS;
            TemperatureInputTypes types6 = TemperatureInputTypes.EC_TEMP1;
            TemperatureInputTypes types7 = TemperatureInputTypes.PCIEX4;
            TemperatureInputTypes types8 = TemperatureInputTypes.EC_TEMP2;
            TemperatureInputTypes types9 = TemperatureInputTypes.System2;

            // A null list is ignored. Otherwise the list is emptied before the support check, so
            // an unsupported model yields an empty list rather than stale entries.
            if (pTargetTemperatureInputPlacements == null)
                return;

            if (pTargetTemperatureInputPlacements.Count > 0)
                pTargetTemperatureInputPlacements.Clear();

            if (IsSupported == false)
                return;

            switch (HealthNumber)
            {
                // These two models use an IT8792 second chip and a PCIEX16_2 title at index 6,
                // giving nine entries: indices 0 to 5 on the IT8689E, then 6 to 8 on the IT8792.
                // The six-input helper runs first because it clears the list.
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_XTREME:
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_XTREME_1:
                    superIoModel2 = ChipModels.IT8792;
                    types7 = TemperatureInputTypes.PCIEX16_2;
                    this.Init6TemperatureInput4IT868x(superIoModel1, ref pTargetTemperatureInputPlacements, types1, types2, types3, types4, types5, types6);
                    this.Init3TemperatureInput4IT879x(superIoModel2, ref pTargetTemperatureInputPlacements, types7, types8, types9);
                    break;
                // Every value here matches the defaults, giving nine entries: IT8689E for indices
                // 0 to 5 and IT8791E for 6 to 8, with PCIEX4 at index 6.
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_MASTER:
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_PRO:
                case AmdMotherboardGroupIdentification.MODEL__B650M_I_SELTEVIA_ELITE_AX:
                    superIoModel2 = ChipModels.IT8791E;
                    this.Init6TemperatureInput4IT868x(superIoModel1, ref pTargetTemperatureInputPlacements, types1, types2, types3, types4, types5, types6);
                    this.Init3TemperatureInput4IT879x(superIoModel2, ref pTargetTemperatureInputPlacements, types7, types8, types9);
                    break;
                // Only the main chip changes, to IT8696E; the second chip stays IT8791E from the
                // defaults.
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_MASTER_1:
                    superIoModel1 = ChipModels.IT8696E;
                    this.Init6TemperatureInput4IT868x(superIoModel1, ref pTargetTemperatureInputPlacements, types1, types2, types3, types4, types5, types6);
                    this.Init3TemperatureInput4IT879x(superIoModel2, ref pTargetTemperatureInputPlacements, types7, types8, types9);
                    break;
                // Single-chip models with no second-chip entries. Index 5 is titled VSOCMOS
                // instead of EC_TEMP1, giving six entries.
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_ELITE_AX:
                case AmdMotherboardGroupIdentification.MODEL__X670_GAMING_X:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_ELITE:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_ELITE_AX_1:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_ELITE_1:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_PRO_X:
                    types6 = TemperatureInputTypes.VSOCMOS;
                    this.Init6TemperatureInput4IT868x(superIoModel1, ref pTargetTemperatureInputPlacements, types1, types2, types3, types4, types5, types6);
                    break;
                // PCIEX16 is set to None, so index 3 is left out. The result is five entries with
                // Index values 0, 1, 2, 4 and 5, the last titled VSOCMOS.
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_STEALTH:

                    types4 = TemperatureInputTypes.None;
                    types6 = TemperatureInputTypes.VSOCMOS;
                    this.Init6TemperatureInput4IT868x(superIoModel1, ref pTargetTemperatureInputPlacements, types1, types2, types3, types4, types5, types6);
                    break;
                // IT8696E main chip with index 5 dropped, giving five entries at indices 0 to 4,
                // with index 3 titled PCIEX16.
                case AmdMotherboardGroupIdentification.MODEL__A620M_SELTEVIA_ELITE:
                case AmdMotherboardGroupIdentification.MODEL__B650_TACHYON:
                case AmdMotherboardGroupIdentification.MODEL__B650_SELTEVIA_PRO_AX:
                    superIoModel1 = ChipModels.IT8696E;
                    types4 = TemperatureInputTypes.PCIEX16;
                    types6 = TemperatureInputTypes.None;
                    this.Init6TemperatureInput4IT868x(superIoModel1, ref pTargetTemperatureInputPlacements, types1, types2, types3, types4, types5, types6);
                    break;
                // IT8689E main chip with index 5 dropped, leaving five entries at indices 0 to 4.
                case AmdMotherboardGroupIdentification.MODEL__B650_EAGLE_AX:
                case AmdMotherboardGroupIdentification.MODEL__B650M_TACHYON_X:
                    superIoModel1 = ChipModels.IT8689E;
                    types6 = TemperatureInputTypes.None;
                    this.Init6TemperatureInput4IT868x(superIoModel1, ref pTargetTemperatureInputPlacements, types1, types2, types3, types4, types5, types6);
                    break;
                // Both index 3 and index 5 are dropped, leaving four entries with Index values 0,
                // 1, 2 and 4, so the VRMMOS entry sits at list position 3.
                case AmdMotherboardGroupIdentification.MODEL__A620M_GAMING_X:
                    types4 = TemperatureInputTypes.None;
                    types6 = TemperatureInputTypes.None;
                    this.Init6TemperatureInput4IT868x(superIoModel1, ref pTargetTemperatureInputPlacements, types1, types2, types3, types4, types5, types6);
                    break;
                default:
                    break;
            }
        }

        #region Define model arrangement, assigned specific value in this class, Method.
        /// <summary>
        /// Clears the list, then adds up to six entries on the given chip. Indices 0, 1 and 2 are
        /// always added, titled System1, PCH and CPU. Indices 3, 4 and 5 are each added only when
        /// their type argument is not None, so list positions after a skipped channel no longer
        /// match Index.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT868x(ChipModels superIoModel, ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn1Type, TemperatureInputTypes temperatureIn2Type, TemperatureInputTypes temperatureIn3Type, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn5Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement anTemperatureInputPlacement;
            TemperatureInputPlacement anTemperatureInputPlacement1Index1;
            TemperatureInputPlacement anTemperatureInputPlacement2Index2;
            TemperatureInputPlacement anTemperatureInputPlacement3Index4;
            TemperatureInputPlacement anTemperatureInputPlacement4Index5;
            TemperatureInputPlacement anTemperatureInputPlacement5Index6;

            TemperatureInputTypes types = TemperatureInputTypes.None;

            // Clearing here is why this helper must be called before the appending three-input
            // helper; otherwise indices 6 to 8 would be lost.
            if (pTemperatureInputPlacements.Count > 0)
                pTemperatureInputPlacements.Clear();

            anTemperatureInputPlacement = new TemperatureInputPlacement() { Index = 0, ChipModel = superIoModel };
            // Both branches give System1, so the index 0 title does not vary with the argument;
            // the same holds for PCH at index 1.
            if (temperatureIn1Type == TemperatureInputTypes.System1)
                types = temperatureIn1Type;
            else
                types = TemperatureInputTypes.System1;
            anTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(types);
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement);

            anTemperatureInputPlacement1Index1 = new TemperatureInputPlacement() { Index = 1, ChipModel = superIoModel };
            if (temperatureIn2Type == TemperatureInputTypes.PCH)
                types = temperatureIn2Type;
            else
                types = TemperatureInputTypes.PCH;
            anTemperatureInputPlacement1Index1.Title = AmdTemperatureInNameGenerator.ToTitle(types);
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement1Index1);

            anTemperatureInputPlacement2Index2 = new TemperatureInputPlacement() { Index = 2, ChipModel = superIoModel };
            types = TemperatureInputTypes.CPU;
            anTemperatureInputPlacement2Index2.Title = AmdTemperatureInNameGenerator.ToTitle(types);
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement2Index2);

            if (temperatureIn4Type != TemperatureInputTypes.None)
            {
                anTemperatureInputPlacement3Index4 = new TemperatureInputPlacement() { Index = 3, ChipModel = superIoModel };
                // PCIEX16 and PCIEX16_1 are kept; any other value that is not None, such as
                // PCIEX4, becomes PCIEX16.
                if (temperatureIn4Type == TemperatureInputTypes.PCIEX16_1 || temperatureIn4Type == TemperatureInputTypes.PCIEX16)
                    types = temperatureIn4Type;
                else
                    types = TemperatureInputTypes.PCIEX16;
                anTemperatureInputPlacement3Index4.Title = AmdTemperatureInNameGenerator.ToTitle(types);
                pTemperatureInputPlacements.Add(anTemperatureInputPlacement3Index4);
            }

            // This type argument only switches the channel on or off; any value other than None
            // gives the VRMMOS title.
            if (temperatureIn5Type != TemperatureInputTypes.None)
            {
                anTemperatureInputPlacement4Index5 = new TemperatureInputPlacement()
                {
                    Index = 4,
                    Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                    ChipModel = superIoModel
                };
                pTemperatureInputPlacements.Add(anTemperatureInputPlacement4Index5);
            }

            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                anTemperatureInputPlacement5Index6 = new TemperatureInputPlacement() { Index = 5, ChipModel = superIoModel };
                // VSOCMOS is kept; any other value that is not None, including the EC_TEMP1
                // default, gives EC_TEMP1.
                if (temperatureIn6Type == TemperatureInputTypes.VSOCMOS)
                    types = temperatureIn6Type;
                else
                    types = TemperatureInputTypes.EC_TEMP1;
                anTemperatureInputPlacement5Index6.Title = AmdTemperatureInNameGenerator.ToTitle(types);
                pTemperatureInputPlacements.Add(anTemperatureInputPlacement5Index6);
            }
        }
        /// <summary>
        /// Appends three entries on the second chip at indices 6, 7 and 8 without clearing, and
        /// returns unchanged on a null list. Indices 7 and 8 are always titled EC_TEMP2 and
        /// System2.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT879x(ChipModels superIoModel, ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn7Type, TemperatureInputTypes temperatureIn8Type, TemperatureInputTypes temperatureIn9Type)
        {
            TemperatureInputPlacement anTemperatureInputPlacement;
            TemperatureInputPlacement anTemperatureInputPlacement7Index8;
            TemperatureInputPlacement anTemperatureInputPlacement8Index9;
            TemperatureInputTypes types = TemperatureInputTypes.None;

            if (pTemperatureInputPlacements == null)
                return;

            anTemperatureInputPlacement = new TemperatureInputPlacement();
            anTemperatureInputPlacement.Index = 6;
            anTemperatureInputPlacement.ChipModel = superIoModel;
            // PCIEX16_2, PCIEX8 and PCIEX4 are kept; any other value falls back to PCIEX4, which
            // is also Get's default.
            if (temperatureIn7Type == TemperatureInputTypes.PCIEX16_2 || temperatureIn7Type == TemperatureInputTypes.PCIEX8 || temperatureIn7Type == TemperatureInputTypes.PCIEX4)
            {
                types = temperatureIn7Type;
            }
            else
            {
                types = TemperatureInputTypes.PCIEX4;
            }
            anTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(types);
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement);

            anTemperatureInputPlacement7Index8 = new TemperatureInputPlacement();
            anTemperatureInputPlacement7Index8.Index = 7;
            anTemperatureInputPlacement7Index8.ChipModel = superIoModel;
            anTemperatureInputPlacement7Index8.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP2);
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement7Index8);

            anTemperatureInputPlacement8Index9 = new TemperatureInputPlacement();
            anTemperatureInputPlacement8Index9.Index = 8;
            anTemperatureInputPlacement8Index9.ChipModel = superIoModel;
            anTemperatureInputPlacement8Index9.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement8Index9);
        }
        #endregion

        // 確認支援的 AM5 Ax670 系列主控板機種。
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            // True for the nineteen models listed, each of which has a matching case in Get. Any
            // other value returns false, so Get produces an empty list.
            Boolean bIsSupported = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_XTREME:
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_MASTER:
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_STEALTH:
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_XTREME_1:
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_MASTER_1:
                case AmdMotherboardGroupIdentification.MODEL__X670E_SELTEVIA_PRO:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_ELITE_AX:
                case AmdMotherboardGroupIdentification.MODEL__X670_GAMING_X:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_ELITE:
                case AmdMotherboardGroupIdentification.MODEL__A620M_SELTEVIA_ELITE:
                case AmdMotherboardGroupIdentification.MODEL__A620M_GAMING_X:
                case AmdMotherboardGroupIdentification.MODEL__B650_EAGLE_AX:
                case AmdMotherboardGroupIdentification.MODEL__B650M_I_SELTEVIA_ELITE_AX:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_ELITE_AX_1:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_ELITE_1:
                case AmdMotherboardGroupIdentification.MODEL__B650_SELTEVIA_PRO_AX:
                case AmdMotherboardGroupIdentification.MODEL__B650M_TACHYON_X:
                case AmdMotherboardGroupIdentification.MODEL__B650_TACHYON:
                case AmdMotherboardGroupIdentification.MODEL__X670_SELTEVIA_PRO_X:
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
