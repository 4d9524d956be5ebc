/*
 * Builds the ordered list of temperature input placements (index, title and chip model) for a
 * fixed set of motherboard group identifiers. The constructor runs CheckSupport once and stores
 * the identifier only when it is in the supported set. Get clears the caller's list, leaves it
 * empty for unsupported boards, and otherwise switches on the stored identifier to pick a layout.
 * A layout is built by helpers in a set order: first a six- or four-input helper tagged IT8689E,
 * which clears the list, then, for the larger boards, a three-input helper tagged IT8695 that
 * appends Index 6 to 8. Each of the 17 supported identifiers maps to exactly one case in Get.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// The temperature input placement management class for Intel's 590 series platform motherboards
    /// </summary>
    internal class Intel590SeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        ///  The temperature input placement management constructor
        /// </summary>
        public Intel590SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // Support is decided once, here, and IsSupported is the only member this constructor
            // assigns for every identifier; Get reads it before it touches HealthNumber.
            this.IsSupported = this.CheckSupport(healthNumber);

            // Returning early means GroupNumber and HealthNumber are not assigned by this
            // constructor for an unsupported identifier.
            if (this.IsSupported == false)
            {
                return;
            }


            // GroupNumber keeps the identifier's numeric value widened to UInt64, while
            // HealthNumber keeps the enum itself for the switch in Get.
            this.GroupNumber = (UInt64)healthNumber;
            this.HealthNumber = healthNumber;
        }



        /// <summary>
        /// Get the temperature input placement
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">Will be returned temperature input placements</param>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // A null list is ignored and nothing reports it. The ref parameter is never replaced
            // with a new list here, so the caller keeps its own instance.
            if(pTargetTemperatureInputPlacements == null)
            {
                return;
            }


            // The list is cleared before the support check. A caller that passes a filled list for
            // an unsupported board gets it back empty rather than with stale entries.
            if(pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (this.IsSupported == false)
            {
                return;
            }

            // These case groups must stay in step with CheckSupport. An identifier accepted there
            // but missing here would pass the support check yet leave the list empty without any
            // signal.
            switch (this.HealthNumber)
            {
                // Four-input layout: entries with Index 0, 1, 2 and 4, all tagged IT8689E, and
                // nothing appended after them.
                case MotherboardGroupIdentification.MGID_70020407:
                case MotherboardGroupIdentification.MGID_70030407:
                case MotherboardGroupIdentification.MGID_70040407:
                    {
                        this.Init4TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements);
                    }
                    break;



                // Six-input layout only: Index 3 is titled from PCIEX16 and Index 5 from System2,
                // giving six entries with Index 0 to 5.
                case MotherboardGroupIdentification.MGID_70030607:
                case MotherboardGroupIdentification.MGID_70040607:
                case MotherboardGroupIdentification.MGID_70050607:
                case MotherboardGroupIdentification.MGID_70060607:
                case MotherboardGroupIdentification.MGID_72050607:
                    {
                        this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16, TemperatureInputTypes.System2);
                    }
                    break;



                // Nine entries: the six-input helper clears the list and fills Index 0 to 5, with
                // Index 5 titled from EC_TEMP1, then the three-input helper appends Index 6 to 8,
                // with Index 6 titled from PCIEX4. The order of the two calls matters, because the
                // six-input helper clears the list and would drop entries added before it.
                case MotherboardGroupIdentification.MGID_7008090B:
                case MotherboardGroupIdentification.MGID_7106090B:
                    {
                        this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16, TemperatureInputTypes.EC_TEMP1);
                        this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX4, TemperatureInputTypes.EC_TEMP2, TemperatureInputTypes.System2);
                    }
                    break;



                // Same nine-entry layout as the previous group, except that Index 6 is titled from
                // PCIEX8.
                case MotherboardGroupIdentification.MGID_7108090B:
                case MotherboardGroupIdentification.MGID_710A090A:
                case MotherboardGroupIdentification.MGID_710A090B:
                case MotherboardGroupIdentification.MGID_7208090B:
                case MotherboardGroupIdentification.MGID_720A090B:
                case MotherboardGroupIdentification.MGID_7308090B:
                case MotherboardGroupIdentification.MGID_730A090B:
                    {
                        this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16, TemperatureInputTypes.EC_TEMP1);
                        this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX8, TemperatureInputTypes.EC_TEMP2, TemperatureInputTypes.System2);
                    }
                    break;


            }

        }



        /// <summary>
        /// Initialize 6 Temperature Inputs for IT8689 series chips
        /// </summary>
        /// <param name="pTemperatureInputPlacements">Will be returned temperature input placements</param>
        /// <param name="temperatureIn4Type">The function will record chip's Temperature In4 name to pTemperatureInputPlacements</param>
        /// <param name="temperatureIn6Type">The function will record chip's Temperature In6 name to pTemperatureInputPlacements</param>
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            // The two entries whose titles depend on arguments are built apart from the list. Each
            // is titled by a switch and only then added, so every entry is complete when it enters
            // the list.
            TemperatureInputPlacement insTemperatureIn4 = null;
            TemperatureInputPlacement insTemperatureIn6 = null;
            // Every entry from this helper shares one chip model, so Index 0 to 5 are all tagged
            // IT8689E.
            ChipModels enuTemperatureInChipModel = ChipModels.IT8689E;


            // This helper starts a fresh list. A caller that combines layouts must call it before
            // any helper that appends.
            if(pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }


            // Entries are added in ascending Index order, so list position equals Index for the
            // six entries of this helper.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = enuTemperatureInChipModel
            });


            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "PCH",
                ChipModel = enuTemperatureInChipModel
            });


            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = enuTemperatureInChipModel
            });




            insTemperatureIn4 = new TemperatureInputPlacement
            {
                Index = 3,
                ChipModel = enuTemperatureInChipModel
            };


            // Only PCIEX16_1 keeps its own title. PCIEX16 and any other value, for example PCIEX4,
            // fall to the PCIEX16 title.
            switch (temperatureIn4Type)
            {
                case TemperatureInputTypes.PCIEX16_1:
                    insTemperatureIn4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                    break;


                case TemperatureInputTypes.PCIEX16:
                default:
                    insTemperatureIn4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                    break;
            }


            pTemperatureInputPlacements.Add(insTemperatureIn4);




            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = enuTemperatureInChipModel
            });



            insTemperatureIn6 = new TemperatureInputPlacement
            {
                Index = 5,
                ChipModel = enuTemperatureInChipModel
            };


            // System2 keeps its own title, and every other value gives the EC_TEMP1 title. For
            // example, the 70030607 group passes System2, while the 7008090B group passes
            // EC_TEMP1.
            switch (temperatureIn6Type)
            {
                case TemperatureInputTypes.System2:
                    insTemperatureIn6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    break;


                case TemperatureInputTypes.EC_TEMP1:
                default:
                    insTemperatureIn6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    break;
            }


            pTemperatureInputPlacements.Add(insTemperatureIn6);
        }




        /// <summary>
        /// Initialize 4 Temperature Inputs for IT8689 series chips
        /// </summary>
        /// <param name="pTemperatureInputPlacements">Will be returned temperature input placements</param>
        protected virtual void Init4TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            // All four entries from this helper are tagged IT8689E.
            ChipModels enuTemperatureInChipModel = ChipModels.IT8689E;


            // Like the six-input helper, this one clears the list first, so it can only be the
            // first step of a layout.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }


            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1),
                ChipModel = enuTemperatureInChipModel
            });


            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = enuTemperatureInChipModel
            });


            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = enuTemperatureInChipModel
            });




            // Index jumps from 2 to 4. This entry sits at list position 3 but carries Index 4, so
            // the Index property, not the list position, identifies the input.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = enuTemperatureInChipModel
            });
        }






        /// <summary>
        /// Initialize 3 Temperature Inputs for the IT8695 chip
        /// </summary>
        /// <param name="pTemperatureInputPlacements">Will be returned temperature input placements</param>
        /// <param name="temperatureIn7Type">The function will record chip's Temperature In7 name to pTemperatureInputPlacements</param>
        /// <param name="temperatureIn8Type">The function will record chip's Temperature In8 name to pTemperatureInputPlacements</param>
        /// <param name="temperatureIn9Type">The function will record chip's Temperature In9 name to pTemperatureInputPlacements</param>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn7Type, TemperatureInputTypes temperatureIn8Type, TemperatureInputTypes temperatureIn9Type)
        {
            TemperatureInputPlacement insTemperatureIn7 = null;
            TemperatureInputPlacement insTemperatureIn8 = null;
            TemperatureInputPlacement insTemperatureIn9 = null;
            // The appended entries are tagged IT8695, unlike the IT8689E entries before them, so
            // one list can describe inputs on two chips.
            ChipModels enuTemperatureInChipModel = ChipModels.IT8695;

            // A null list is skipped. This helper neither clears nor replaces existing entries; it
            // only appends after them.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            // Index 6 continues the numbering after the six-input helper's Index 5, giving Index 0
            // to 8 across both chips.
            insTemperatureIn7 = new TemperatureInputPlacement();
            insTemperatureIn7.Index = 6;
            insTemperatureIn7.ChipModel = enuTemperatureInChipModel;

            // PCIEX16_2 and PCIEX4 keep their own labels; every other value is shown as PCIEX8.
            switch (temperatureIn7Type)
            {
                case TemperatureInputTypes.PCIEX16_2:
                    insTemperatureIn7.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_2);
                    break;

                case TemperatureInputTypes.PCIEX4:
                    insTemperatureIn7.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX4);
                    break;

                case TemperatureInputTypes.PCIEX8:
                default:
                    insTemperatureIn7.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX8);
                    break;
            }

            pTemperatureInputPlacements.Add(insTemperatureIn7);



            // Index 7 and Index 8 take their titles from EC_TEMP2 and System2, and neither goes
            // through a switch.
            insTemperatureIn8 = new TemperatureInputPlacement();
            insTemperatureIn8.Index = 7;
            insTemperatureIn8.ChipModel = enuTemperatureInChipModel;
            insTemperatureIn8.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP2);
            pTemperatureInputPlacements.Add(insTemperatureIn8);



            insTemperatureIn9 = new TemperatureInputPlacement();
            insTemperatureIn9.Index = 8;
            insTemperatureIn9.ChipModel = enuTemperatureInChipModel;
            insTemperatureIn9.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
            pTemperatureInputPlacements.Add(insTemperatureIn9);
        }



        /// <summary>
        /// Check support or not
        /// </summary>
        /// <param name="healthNumber">The mainboard health number</param>
        /// <returns>Returns true if temperature control is supported, otherwise returns false </returns>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean bResult = false;
            
            // The 17 identifiers accepted here are the ones Get handles, split there into four
            // layout groups. Any other value, including an enum value with no name, returns false.
            switch(healthNumber)
            {
                case MotherboardGroupIdentification.MGID_70020407:
                case MotherboardGroupIdentification.MGID_70030407:
                case MotherboardGroupIdentification.MGID_70030607:
                case MotherboardGroupIdentification.MGID_70040407:
                case MotherboardGroupIdentification.MGID_70040607:
                case MotherboardGroupIdentification.MGID_70050607:
                case MotherboardGroupIdentification.MGID_70060607:
                case MotherboardGroupIdentification.MGID_7008090B:
                case MotherboardGroupIdentification.MGID_7106090B:
                case MotherboardGroupIdentification.MGID_7108090B:
                case MotherboardGroupIdentification.MGID_710A090A:
                case MotherboardGroupIdentification.MGID_710A090B:
                case MotherboardGroupIdentification.MGID_72050607:
                case MotherboardGroupIdentification.MGID_7208090B:
                case MotherboardGroupIdentification.MGID_720A090B:
                case MotherboardGroupIdentification.MGID_7308090B:
                case MotherboardGroupIdentification.MGID_730A090B:
                    bResult = true;
                    break;

                
                default:
                    bResult = false;
                    break;
            }

            return bResult;
        }



    }
}
