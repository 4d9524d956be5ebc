/*
 * Builds the list of temperature input placements for five AM4 mainboard models. Each entry pairs
 * a sensor channel index with a display title and the ITE chip that reads it. The constructor
 * records whether the given model is supported. Get then clears the caller's list and fills it by
 * dispatching on the model to one or two Init helpers. The IT8689E helpers clear the list before
 * adding entries, but the IT8792 helper only appends, so Get calls it second to add indices 6 to 8
 * after the first chip's 0 to 5. Index is the chip channel position, not the list position, so
 * gaps can occur.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// Get reads the support flag and the model that the constructor sets, so an instance describes
    /// the one model it was built with.
    /// </summary>
    internal class AmdAm4Ax570SeriesRefreshTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// CheckSupport runs first. For any model not handled here, the constructor returns before
        /// GroupNumber and HealthNumber are assigned, and Get later returns an empty list because
        /// IsSupported is false.
        /// </summary>
        public AmdAm4Ax570SeriesRefreshTemperatureInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            IsSupported = this.CheckSupport(healthNumber);

            if (IsSupported == false)
                return;

            // GroupNumber holds the same model value cast to an unsigned 64-bit number, so both
            // fields refer to one model.
            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;
        }

        /// <summary>
        /// Fills the caller's list in place and ignores a null list. Earlier contents are removed
        /// before the support check, so an unsupported model leaves the list empty rather than
        /// stale.
        /// </summary>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
                return;

            if (pTargetTemperatureInputPlacements.Count > 0)
                pTargetTemperatureInputPlacements.Clear();

            if (IsSupported == false)
                return;

            // Every model accepted by CheckSupport has a case here, and the default branch adds
            // nothing.
            switch (HealthNumber)
            {
                // This model uses four channels of the IT8689E and no extension chip, producing
                // entries at indices 0, 2, 4 and 5.
                case AmdMotherboardGroupIdentification.MODEL__B550_SELTEVIA_MASTER:

                    #region [AM4, 4 Temperature Input, IT8689]
                    this.Init4TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements);
                    #endregion
                    break;
                // These three models use all six IT8689E channels, with EC_TEMP1 at index 1 and
                // PCIEX16 at index 3, then append three IT8792 channels for nine entries, indices
                // 0 to 8. The order matters: the six-input helper clears the list, so calling it
                // after the IT8792 helper would erase indices 6 to 8.
                case AmdMotherboardGroupIdentification.MODEL__X570_SELTEVIA_MASTER:
                case AmdMotherboardGroupIdentification.MODEL__X570_SELTEVIA_MASTER_1:
                case AmdMotherboardGroupIdentification.MODEL__X570_SELTEVIA_XTREME:

                    #region [AM4, 6 Temperature Input, IT8689]
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                            TemperatureInputTypes.EC_TEMP1,
                                            TemperatureInputTypes.PCIEX16);
                    #endregion

                    #region [AM4, 3 Temperature Input, IT8792, Extend]
                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements,
                                            TemperatureInputTypes.PCIEX8,
                                            TemperatureInputTypes.EC_TEMP2,
                                            TemperatureInputTypes.System2);
                    #endregion
                    break;
                // Differs from the three models above by titling index 1 as System2 and by having
                // no IT8792 entries, giving six entries.
                case AmdMotherboardGroupIdentification.MODEL__X570_SELTEVIA_XTREME_1:

                    #region [AM4, 6 Temperature Input, IT8689]
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                            TemperatureInputTypes.System2,
                                            TemperatureInputTypes.PCIEX16);
                    #endregion
                    break;
                default:
                    break;
            }
        }
        #region Define model arrangement, assigned specific value in this class, Method.
        /// <summary>
        /// Clears the list and adds six IT8689E entries in index order 0 to 5: System1, a
        /// selectable title at index 1, CPU, a selectable title at index 3, VRMMOS and PCH. For
        /// example, arguments System2 and PCIEX16_1 give titles System1, System2, CPU, PCIEX16_1,
        /// VRMMOS, PCH.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn2Type, TemperatureInputTypes temperatureIn4Type)
        {
            TemperatureInputPlacement anTemperatureInputPlacement = null;
            TemperatureInputPlacement anTemperatureInputPlacement4Index4 = null;
            ChipModels superIoModel = ChipModels.IT8689E;

            // Clearing here lets the helper start from any list, and is why it has to run before
            // the appending IT8792 helper.
            if (pTemperatureInputPlacements.Count > 0)
                pTemperatureInputPlacements.Clear();

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 0,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1),
                ChipModel = superIoModel
            });

            anTemperatureInputPlacement = new TemperatureInputPlacement()
            {
                Index = 1,
                ChipModel = superIoModel
            };
            // Only System2 is honoured as an alternative; EC_TEMP1 and any other value fall
            // through to the EC_TEMP1 title.
            switch (temperatureIn2Type)
            {
                case TemperatureInputTypes.System2:
                    anTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    break;
                case TemperatureInputTypes.EC_TEMP1:
                default:
                    anTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;
            }
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement);

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 2,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = superIoModel
            });

            anTemperatureInputPlacement4Index4 = new TemperatureInputPlacement()
            {
                Index = 3,
                ChipModel = superIoModel
            };
            // PCIEX16 and PCIEX16_1 are used as given; any other value, such as PCIEX8, falls back
            // to the PCIEX16 title.
            switch (temperatureIn4Type)
            {
                case TemperatureInputTypes.PCIEX16:
                    anTemperatureInputPlacement4Index4.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                    break;
                case TemperatureInputTypes.PCIEX16_1:
                    anTemperatureInputPlacement4Index4.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                    break;
                default:
                    anTemperatureInputPlacement4Index4.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                    break;
            }
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement4Index4);

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 4,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = superIoModel
            });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 5,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = superIoModel
            });
        }
        /// <summary>
        /// This six-type form also clears the list but adds only four IT8689E entries, at indices 0
        /// to 3. Index 0 is always System1 and index 2 always CPU. The titles at indices 1 and 3
        /// come from temperatureIn2Type and temperatureIn4Type, with the same fallbacks as the
        /// two-type form.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn1Type, TemperatureInputTypes temperatureIn2Type, TemperatureInputTypes temperatureIn3Type, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn5Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement anTemperatureInputPlacement = null;
            TemperatureInputPlacement anTemperatureInputPlacement1Index1 = null;
            TemperatureInputPlacement anTemperatureInputPlacement2Index2 = null;
            TemperatureInputPlacement anTemperatureInputPlacement3Index4 = null;
            ChipModels superIoModel = ChipModels.IT8689E;

            if (pTemperatureInputPlacements.Count > 0)
                pTemperatureInputPlacements.Clear();

            anTemperatureInputPlacement = new TemperatureInputPlacement() { Index = 0, ChipModel = superIoModel };
            anTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1);
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement);

            anTemperatureInputPlacement1Index1 = new TemperatureInputPlacement() { Index = 1, ChipModel = superIoModel };
            switch (temperatureIn2Type)
            {
                case TemperatureInputTypes.System2:
                    anTemperatureInputPlacement1Index1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    break;
                case TemperatureInputTypes.EC_TEMP1:
                default:
                    anTemperatureInputPlacement1Index1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;
            }
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement1Index1);

            anTemperatureInputPlacement2Index2 = new TemperatureInputPlacement() { Index = 2, Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU), ChipModel = superIoModel };
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement2Index2);

            anTemperatureInputPlacement3Index4 = new TemperatureInputPlacement() { Index = 3, ChipModel = superIoModel };
            switch (temperatureIn4Type)
            {
                case TemperatureInputTypes.PCIEX16:
                    anTemperatureInputPlacement3Index4.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                    break;
                case TemperatureInputTypes.PCIEX16_1:
                    anTemperatureInputPlacement3Index4.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                    break;
                default:
                    anTemperatureInputPlacement3Index4.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                    break;
            }
            pTemperatureInputPlacements.Add(anTemperatureInputPlacement3Index4);
        }
        /// <summary>
        /// Clears the list and adds four IT8689E entries whose Index values skip 1 and 3, so list
        /// position and Index differ: the CPU entry sits at list position 1 but carries Index 2.
        /// Index 0 uses the System title rather than System1.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            /* Initialize super i/o model. */
            ChipModels superIoModel = ChipModels.IT8689E;

            #region Temperature 1: System 1
            if (pTemperatureInputPlacements.Count > 0)
                pTemperatureInputPlacements.Clear();

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 0,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System),
                ChipModel = superIoModel
            });
            #endregion

            #region Temperature 3: CPU
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 2,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = superIoModel
            });
            #endregion

            #region Temperature 5: VRMMOS
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 4,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = superIoModel
            });
            #endregion

            #region Temperature 6: PCH
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 5,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = superIoModel
            });
            #endregion
        }
        /// <summary>
        /// Appends three IT8792 entries at indices 6, 7 and 8 without clearing, so it must run
        /// after a helper has filled indices 0 to 5. Only the index 6 title is selectable; indices
        /// 7 and 8 are always EC_TEMP2 and System2.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn7Type, TemperatureInputTypes temperatureIn8Type, TemperatureInputTypes temperatureIn9Type)
        {
            TemperatureInputPlacement anTemperatureInputPlacement = null;
            TemperatureInputPlacement anTemperatureInputPlacement7Index8 = null;
            TemperatureInputPlacement anTemperatureInputPlacement8Index9 = null;

            ChipModels superIoModel = ChipModels.IT8792;

            // A null list makes the helper return without adding anything; Get has already
            // returned on null before reaching here.
            if (pTemperatureInputPlacements == null)
                return;

            anTemperatureInputPlacement = new TemperatureInputPlacement();
            anTemperatureInputPlacement.Index = 6;
            anTemperatureInputPlacement.ChipModel = superIoModel;
            // PCIEX16_2 is used as given. PCIEX8 and any other value yield the PCIEX8 title, so
            // the PCIEX8 argument passed by Get gives PCIEX8.
            switch (temperatureIn7Type)
            {
                case TemperatureInputTypes.PCIEX16_2:
                    anTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_2);
                    break;
                case TemperatureInputTypes.PCIEX8:
                default:
                    anTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX8);//Temperature 7
                    break;
            }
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

        /// <summary>
        /// Returns true for exactly the five models that Get's switch handles, and false for any
        /// other value, including enum members not listed.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            Boolean bIsSupported = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.MODEL__B550_SELTEVIA_MASTER:
                case AmdMotherboardGroupIdentification.MODEL__X570_SELTEVIA_MASTER:
                case AmdMotherboardGroupIdentification.MODEL__X570_SELTEVIA_MASTER_1:
                case AmdMotherboardGroupIdentification.MODEL__X570_SELTEVIA_XTREME:
                case AmdMotherboardGroupIdentification.MODEL__X570_SELTEVIA_XTREME_1:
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
