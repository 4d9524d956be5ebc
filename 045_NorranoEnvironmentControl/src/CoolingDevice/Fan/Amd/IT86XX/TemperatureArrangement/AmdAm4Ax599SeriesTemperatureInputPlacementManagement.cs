/*
 * Builds the temperature-input list for four B550 and X570 board identifiers that share one
 * nine-entry layout. Six IT8688E entries come first, followed by three IT8792E entries. As with
 * the other series classes, the constructor records support and stores the identifier only when it
 * is supported. Get clears the caller's list and calls the two helpers in order, because the
 * six-input helper clears the list while the three-input helper appends to it. Titles come from
 * AmdTemperatureInNameGenerator.ToTitle, and each helper's type arguments change only the titles
 * of certain slots, never their indices or chip models.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// AMD_AM4_AXB550_SERIES_ARRANGEMENT
    /// </summary>
    internal class AmdAm4Ax599SeriesTemperatureInputPlacementManagement : AmdBaseTemperatureInputPlacementManagement
    {
        /* Methods */

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="healthNumber">motherboard id</param>
        public AmdAm4Ax599SeriesTemperatureInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            // IsSupported is stored even when false. HealthNumber and GroupNumber are set only for
            // supported identifiers.
            if (!(this.IsSupported = CheckSupport(healthNumber)))
            {
                return;
            }

            /* ok */

            // default setting
            this.GroupNumber = (ulong)healthNumber;
            // Get switches on HealthNumber, and GroupNumber keeps the same value as a ulong.
            this.HealthNumber = healthNumber;
        }

        /// <summary>
        /// overridable
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">target temperature input placements</param>
        /// <remarks>
        /// AMD_AM4_AXB550_SERIES_ARRANGEMENT
        /// </remarks>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // A null list is returned untouched. This check also shields the six-input helper,
            // which reads Count without testing for null.
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            /* check clear */

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                // Clearing before the support check means an unsupported board ends with an empty
                // list.
                pTargetTemperatureInputPlacements.Clear();
            }

            if (!IsSupported)
            {
                return;
            }

            // All four supported identifiers chain through goto case into the
            // B550_SELTEVIA_MASTER_WIN10 case, so they receive an identical list.
            switch (HealthNumber)
            {
                // x570 seltevia master
                case AmdMotherboardGroupIdentification.X570_SELTEVIA_MASTER_WIN8_IT8688:
                    {
                        goto case AmdMotherboardGroupIdentification.X570_SELTEVIA_MASTER_WIN10_IT8688;
                    }
                case AmdMotherboardGroupIdentification.X570_SELTEVIA_MASTER_WIN10_IT8688:
                    {
                        goto case AmdMotherboardGroupIdentification.B550_SELTEVIA_MASTER_WIN8;
                    }

                // b550 seltevia master
                case AmdMotherboardGroupIdentification.B550_SELTEVIA_MASTER_WIN8:
                    {
                        goto case AmdMotherboardGroupIdentification.B550_SELTEVIA_MASTER_WIN10;
                    }
                // Yields nine entries. Their titles come from ToTitle of System1, PCH, CPU,
                // PCIEX16, VRMMOS and EC_TEMP1, all tagged IT8688E. These are followed by ToTitle
                // of PCIEX16_2 on the PCIEX8 index, then EC_TEMP2 and System2, all tagged IT8792E.
                case AmdMotherboardGroupIdentification.B550_SELTEVIA_MASTER_WIN10:
                    {
                        // 6 temperature inputs for IT8688E
                        Init6TemperatureInput4IT8688(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16, TemperatureInputTypes.EC_TEMP1);
                        // 3 temperature inputs for IT8792E
                        Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16_2, TemperatureInputTypes.EC_TEMP2);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// adds 6 temperature inputs for IT8688E model
        /// </summary>
        /// <param name="pTemperatureInputPlacements">temperature input placements</param>
        /// <remarks>
        /// IT8688E
        /// </remarks>
        protected virtual void Init6TemperatureInput4IT8688(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            // The two locals are the slots whose titles depend on the type arguments. The chip
            // model is fixed to IT8688E rather than passed in.
            TemperatureInputPlacement pTemperatureInputPlacement = null;
            TemperatureInputPlacement pTemperatureInputPlacement1 = null;
            var pIT86XXModel = LowPinCount.ITE.ChipModels.IT8688E;

            // The list is emptied first, so this helper always starts the layout and must run
            // before Init3TemperatureInput4IT8792.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            // Temperature Input #0
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.System1,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1),
                ChipModel = pIT86XXModel
            });

            // Temperature Input #1
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.PCH,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = pIT86XXModel
            });

            // Temperature Input #2
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.CPU,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = pIT86XXModel
            });

            // Temperature Input #3
            pTemperatureInputPlacement = new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.PCIEX16
            };

            // IT8688E 4
            switch (temperatureIn4Type)
            {
                // Only PCIEX16_1 changes this title. Any other value, including types unrelated to
                // this slot, falls to the PCIEX16 title, and the index stays PCIEX16 either way.
                case TemperatureInputTypes.PCIEX16_1:
                    {
                        // PCIEX16_1
                        pTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                    }
                    break;
                case TemperatureInputTypes.PCIEX16:
                default:
                    {
                        // PCIEX16
                        pTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                    }
                    break;
            }

            // model
            pTemperatureInputPlacement.ChipModel = pIT86XXModel;

            // add
            pTemperatureInputPlacements.Add(pTemperatureInputPlacement);

            // Temperature Input #4
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.VRMMOS,
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = pIT86XXModel
            });

            // Temperature Input #5
            pTemperatureInputPlacement1 = new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.EC_TEMP1
            };

            // IT8688E #6
            switch (temperatureIn6Type)
            {
                // System2 gives this slot the System2 title, while its index remains EC_TEMP1. Any
                // other value gives the EC_TEMP1 title.
                case TemperatureInputTypes.System2:
                    {
                        // SYSTIN
                        pTemperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                    }
                    break;
                case TemperatureInputTypes.EC_TEMP1:
                default:
                    {
                        // TMPIN1
                        pTemperatureInputPlacement1.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                    }
                    break;
            }

            // model
            pTemperatureInputPlacement1.ChipModel = pIT86XXModel;

            // add
            pTemperatureInputPlacements.Add(pTemperatureInputPlacement1);
        }

        /// <summary>
        /// adds 3 temperature inputs for IT8792E model
        /// </summary>
        /// <param name="pTemperatureInputPlacements">temperature input placements</param>
        /// <remarks>
        /// IT8792E
        /// </remarks>
        protected void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn7Type, TemperatureInputTypes temperatureIn8Type, TemperatureInputTypes temperatureIn9Type = TemperatureInputTypes.System2)
        {
            // The chip model is fixed to IT8792E for all three entries.
            TemperatureInputPlacement pTemperatureInputPlacement = null;
            TemperatureInputPlacement pTemperatureInputPlacement1 = null;
            TemperatureInputPlacement pTemperatureInputPlacement2 = null;
            var pIT87XXModel = LowPinCount.ITE.ChipModels.IT8792E;

            // A null list is left alone. There is no clear, so the three entries are appended
            // after the six IT8688E ones.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            /* ok */

            // Temperature Input #6
            pTemperatureInputPlacement = new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.PCIEX8
            };

            // IT8792E #0
            switch (temperatureIn7Type)
            {
                // PCIEX16_2 selects that title; every other value selects the PCIEX8 title. The
                // index stays PCIEX8 in both cases.
                case TemperatureInputTypes.PCIEX16_2:
                    {
                        // PCIEX16_2
                        pTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_2);
                    }
                    break;
                case TemperatureInputTypes.PCIEX8:
                default:
                    {
                        // PCIEX8
                        pTemperatureInputPlacement.Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX8);
                    }
                    break;
            }

            // model
            pTemperatureInputPlacement.ChipModel = pIT87XXModel;

            // add
            pTemperatureInputPlacements.Add(pTemperatureInputPlacement);

            // Temperature Input #7
            pTemperatureInputPlacement1 = new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.EC_TEMP2,// e.g. TMPIN1
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP2),
                ChipModel = pIT87XXModel
            };

            // add
            pTemperatureInputPlacements.Add(pTemperatureInputPlacement1);

            // Temperature Input #8
            pTemperatureInputPlacement2 = new TemperatureInputPlacement
            {
                Index = (int)TemperatureInputTypes.System2,// e.g. SYSTIN
                Title = AmdTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2),
                ChipModel = pIT87XXModel
            };

            // add
            pTemperatureInputPlacements.Add(pTemperatureInputPlacement2);
        }

        /// <summary>
        /// checks the spcific mothrboard model is supported or not
        /// </summary>
        /// <param name="healthNumber">motherboard id</param>
        /// <returns>true --> support, otherwise --> not support</returns>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            // re is set in both branches before being returned.
            bool re;

            switch (healthNumber)
            {
                #region AMD_AM4_AX599_SERIES_ARRANGEMENT

                // The four identifiers chain down to re = true through goto case. Every other
                // identifier returns false, so Get produces an empty list for it.
                case AmdMotherboardGroupIdentification.X570_SELTEVIA_MASTER_WIN8_IT8688:
                    {
                        goto case AmdMotherboardGroupIdentification.X570_SELTEVIA_MASTER_WIN10_IT8688;
                    }
                case AmdMotherboardGroupIdentification.X570_SELTEVIA_MASTER_WIN10_IT8688:
                    {
                        goto case AmdMotherboardGroupIdentification.B550_SELTEVIA_MASTER_WIN8;
                    }
                case AmdMotherboardGroupIdentification.B550_SELTEVIA_MASTER_WIN8:
                    {
                        goto case AmdMotherboardGroupIdentification.B550_SELTEVIA_MASTER_WIN10;
                    }
                case AmdMotherboardGroupIdentification.B550_SELTEVIA_MASTER_WIN10:
                    {
                        re = true;
                    }
                    break;
                #endregion

                default:
                    {
                        // An unsupported identifier makes the constructor skip storing it, and Get
                        // returns before the switch.
                        re = false;
                    }
                    break;
            }

            // ok
            return (re);
        }
    }
}
