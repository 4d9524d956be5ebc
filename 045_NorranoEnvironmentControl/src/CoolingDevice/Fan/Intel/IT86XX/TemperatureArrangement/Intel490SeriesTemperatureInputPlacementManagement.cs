/*
 * Builds the temperature input list for 490-series motherboard groups, where each entry pairs an
 * input Index with a Title and the ITE chip it sits on. The constructor stores the CheckSupport
 * result in IsSupported and keeps the group only when it is supported. Get empties the caller's
 * list and picks a layout by HealthNumber. The choices are six IT8688E inputs plus three appended
 * IT8792E inputs, six IT8688E inputs alone, or four inputs on an IT8688E or IT8689E. Most titles
 * come from IntelTemperatureInNameGenerator.ToTitle, chosen through the TemperatureInputTypes
 * values that Get passes to the helpers.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    #region Class
    internal class Intel490SeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        #region Public Constructor
        public Intel490SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // Support is fixed at construction. For an unsupported group, GroupNumber and
            // HealthNumber are not assigned and Get returns an empty list.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported)
            { return; }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
        }
        #endregion
        #region Public Method
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // Init IT868X Model is 0x8688.
            ChipModels iT86xxModel = ChipModels.IT8688E;

            // A null list is left as it is; nothing is created through the ref parameter.
            if (pTargetTemperatureInputPlacements == null)
            { return; }

            // Clearing comes before the support check, so an unsupported instance leaves the
            // caller's list empty rather than holding old entries.
            if (pTargetTemperatureInputPlacements.Count > 0)
            { pTargetTemperatureInputPlacements.Clear(); }

            if (!IsSupported)
            { return; }

            // Each value CheckSupport accepts has a case here; default leaves the list empty.
            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.BM21_641_0_7EBR:
                case MotherboardGroupIdentification.BM21_641_0_7EBA:
                case MotherboardGroupIdentification.AM21_642_0_7D9R:
                case MotherboardGroupIdentification.AM21_642_0_7DSC:
                case MotherboardGroupIdentification.AM21_649_0_7DS1:
                case MotherboardGroupIdentification.AM21_649_0_7EBT:
                case MotherboardGroupIdentification.AM21_644_0_7DSR:
                    // PCIEX16 reaches the default branch inside, which gives Index 3 the PCIEX16
                    // title, and EC_TEMP1 selects the EC_TEMP1 title for Index 5.
                    Init6TemperatureInput4IT8688(ref pTargetTemperatureInputPlacements,
                                                 TemperatureInputTypes.PCIEX16,
                                                 TemperatureInputTypes.EC_TEMP1);
                    // This call must follow the Init6 call, which clears the list; it only appends
                    // Index 6 to 8 on the IT8792E, giving nine entries in all.
                    Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements,
                                                 TemperatureInputTypes.PCIEX8,
                                                 TemperatureInputTypes.EC_TEMP2,
                                                 TemperatureInputTypes.System2);
                    break;
                case MotherboardGroupIdentification.AM21_642_0_7DSB:
                case MotherboardGroupIdentification.AM21_649_0_7Y41:
                case MotherboardGroupIdentification.AM21_642_0_7ABA:
                case MotherboardGroupIdentification.AM21_649_0_7ABA:
                    // Adds six IT8688E entries, with Index 5 titled from System2; no second chip
                    // is added.
                    Init6TemperatureInput4IT8688(ref pTargetTemperatureInputPlacements,
                                                 TemperatureInputTypes.PCIEX16,
                                                 TemperatureInputTypes.System2);
                    break;
                case MotherboardGroupIdentification.AM21_641_0_7ABUBAG:
                case MotherboardGroupIdentification.AM21_641_0_7Z1UBAG:
                case MotherboardGroupIdentification.AM21_641_0_7ABUXCB:
                    // iT86xxModel is still IT8688E at this point, so all four entries keep that
                    // chip.
                    Init4TemperatureInput4IT868x(iT86xxModel, ref pTargetTemperatureInputPlacements);
                    break;
                case MotherboardGroupIdentification.AM21_641_0_7EBZ:
                    // This group alone switches the chip to IT8689E before the four-input layout.
                    // Init4TemperatureInput4IT868x keeps any model that is neither IT8688E nor the
                    // enum's zero value, so the switch takes effect.
                    iT86xxModel = ChipModels.IT8689E;
                    Init4TemperatureInput4IT868x(iT86xxModel, ref pTargetTemperatureInputPlacements);
                    break;
                default:
                    { break; }
            }
        }
        #endregion
        #region Protected Method
        /// <summary>
        /// Clears the list and adds six IT8688E entries, Index 0 to 5 in list order. Only two
        /// values change a title. PCIEX16_1 for temperatureIn4Type gives Index 3 the PCIEX16_1
        /// title, and any other value gives PCIEX16. System2 for temperatureIn6Type gives Index 5
        /// the System2 title, and any other value gives EC_TEMP1. Count is read without a null
        /// check, so callers must pass a list; Get checks it first.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8688(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
                                                            TemperatureInputTypes temperatureIn4Type,
                                                            TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement temperatureIn4 = null;
            TemperatureInputPlacement temperatureIn6 = null;
            ChipModels sioModel = ChipModels.IT8688E;

            if (pTemperatureInputPlacements.Count > 0)
            { pTemperatureInputPlacements.Clear(); }
            
            // The first three titles are literal strings, while the later entries take theirs from
            // IntelTemperatureInNameGenerator.ToTitle.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 0, Title = "System 1", ChipModel = sioModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 1, Title = "PCH", ChipModel = sioModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 2, Title = "CPU", ChipModel = sioModel });

            temperatureIn4 = new TemperatureInputPlacement() { Index = 3, ChipModel = sioModel };
            switch (temperatureIn4Type)
            {
                case TemperatureInputTypes.PCIEX16_1:
                    temperatureIn4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                    break;
                default:
                    temperatureIn4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                    break;
            }
            pTemperatureInputPlacements.Add(temperatureIn4);

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 4, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS), ChipModel = sioModel });

            temperatureIn6 = new TemperatureInputPlacement { Index = 5, ChipModel = sioModel };
            switch (temperatureIn6Type)
            {
                case TemperatureInputTypes.System2:
                    temperatureIn6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    break;
                case TemperatureInputTypes.EC_TEMP1:
                default:
                    temperatureIn6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;
            }
            pTemperatureInputPlacements.Add(temperatureIn6);
        }

        /// <summary>Init 4 Temperature Input.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT868x(ChipModels superIoModel,
                                                            ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            // The model starts as IT8688E, and the check below replaces it only when superIoModel
            // is some other non-zero model. Passing either IT8688E or default(ChipModels)
            // therefore gives IT8688E entries. For example, Get passes IT8689E for
            // AM21_641_0_7EBZ, so all four entries carry IT8689E.
            ChipModels iT868xModel = ChipModels.IT8688E;

            // Check Parameters
            if (pTemperatureInputPlacements == null)
            { return; }

            // Clear
            if (pTemperatureInputPlacements.Count > 0)
            { pTemperatureInputPlacements.Clear(); }

            // If ChipModule is 0x8688E, 0x0000 or not(huge.number)
            if ((superIoModel != default(ChipModels)) && (superIoModel != iT868xModel))
            {
                // Every entry added below uses this one model.
                iT868xModel = superIoModel;
            }

            // Init
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 0, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1), ChipModel = iT868xModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 1, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH), ChipModel = iT868xModel });
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 2, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU), ChipModel = iT868xModel });
            // Index 3 is skipped, so this fourth entry sits at list position 3 while carrying
            // Index 4.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement { Index = 4, Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS), ChipModel = iT868xModel });
        }

        /// <summary>
        /// Appends three IT8792E entries, Index 6 to 8, after whatever the list already holds,
        /// without clearing it. Get calls it after Init6TemperatureInput4IT8688, so the final list
        /// runs from Index 0 to 8. For Index 6, PCIEX16_2 for temperatureIn7Type gives the
        /// PCIEX16_2 title, and any other value gives PCIEX8.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
                                                            TemperatureInputTypes temperatureIn7Type,
                                                            TemperatureInputTypes temperatureIn8Type,
                                                            TemperatureInputTypes temperatureIn9Type)
        {
            TemperatureInputPlacement temperatureIn7 = null;
            TemperatureInputPlacement temperatureIn8 = null;
            TemperatureInputPlacement temperatureIn9 = null;
            ChipModels iT8792Model = ChipModels.IT8792E;

            // A null list makes this method add nothing and raise no error.
            if (pTemperatureInputPlacements == null)
            { return; }

            // Init Data
            temperatureIn7 = new TemperatureInputPlacement();
            temperatureIn7.Index = 6;
            temperatureIn7.ChipModel = iT8792Model;
            switch (temperatureIn7Type)
            {
                case TemperatureInputTypes.PCIEX16_2:
                    temperatureIn7.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_2);
                    break;
                default:
                    temperatureIn7.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX8);
                    break;
            }
            pTemperatureInputPlacements.Add(temperatureIn7);

            temperatureIn8 = new TemperatureInputPlacement();
            temperatureIn8.Index = 7;
            temperatureIn8.ChipModel = iT8792Model;
            // Index 7 takes the EC_TEMP2 title on the IT8792E, and Index 8 below takes System2.
            temperatureIn8.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP2);
            pTemperatureInputPlacements.Add(temperatureIn8);

            temperatureIn9 = new TemperatureInputPlacement();
            temperatureIn9.Index = 8;
            temperatureIn9.ChipModel = iT8792Model;
            temperatureIn9.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
            pTemperatureInputPlacements.Add(temperatureIn9);
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Lists the 15 groups this class lays out. Keep it in step with the cases in Get: a value
        /// accepted here but absent there yields an empty list, and a value handled there but
        /// absent here is never reached.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool result = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.BM21_641_0_7EBR:
                case MotherboardGroupIdentification.BM21_641_0_7EBA:

                case MotherboardGroupIdentification.AM21_642_0_7D9R:
                case MotherboardGroupIdentification.AM21_642_0_7DSC:

                case MotherboardGroupIdentification.AM21_649_0_7DS1:
                case MotherboardGroupIdentification.AM21_649_0_7EBT:

                case MotherboardGroupIdentification.AM21_642_0_7DSB:
                case MotherboardGroupIdentification.AM21_649_0_7Y41:

                case MotherboardGroupIdentification.AM21_642_0_7ABA:
                case MotherboardGroupIdentification.AM21_649_0_7ABA:

                case MotherboardGroupIdentification.AM21_641_0_7ABUBAG:
                case MotherboardGroupIdentification.AM21_641_0_7Z1UBAG:
                case MotherboardGroupIdentification.AM21_641_0_7ABUXCB:
                case MotherboardGroupIdentification.AM21_641_0_7EBZ:
                case MotherboardGroupIdentification.AM21_644_0_7DSR:
                    { result = true; break; }
                default:
                    { result = false; break; }
            }

            return result;
        }
        #endregion
    }
    #endregion
}
