/*
 * Builds the temperature input placement list for two motherboard group identifiers. The
 * constructor stores the identifier only when CheckSupport accepts it. Get clears the caller's
 * list, leaves it empty for unsupported boards, and otherwise fills nine entries through two
 * helpers in a required order. The six-input helper tags its entries IT8688E, clears the list and
 * adds Index 0 to 5; the three-input helper, tagged IT8792, appends Index 6 to 8 without clearing.
 * Variable titles are chosen by switching on TemperatureInputTypes values and converted with
 * IntelTemperatureInNameGenerator.ToTitle, and values a switch does not name fall to its default
 * title.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// The temperature input placement management class for Intel's X299 series platform motherboards
    /// </summary>
    internal class IntelX299GSeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        ///  The temperature input placement management constructor
        /// </summary>
        public IntelX299GSeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // Support is checked once, here. Get relies on IsSupported before it reads
            // HealthNumber, which is assigned only when support holds.
            this.IsSupported = this.CheckSupport(healthNumber);

            if (this.IsSupported == false)
            {
                return;
            }


            // GroupNumber keeps the identifier's numeric value widened to UInt64.
            this.GroupNumber = (UInt64)healthNumber;
            this.HealthNumber = healthNumber;
        }



        /// <summary>
        /// Get the temperature input placement
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">Will be returned temperature input placements</param>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // A null list is ignored without any error.
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }


            // Clearing comes before the support check, so an unsupported board yields an empty
            // list, not the caller's old contents.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (this.IsSupported == false)
            {
                return;
            }

            switch (this.HealthNumber)
            {       
                // Trace: PCIEX16 titles Index 3, EC_TEMP1 titles Index 5, and PCIEX16_2 titles
                // Index 6, giving nine entries with Index 0 to 8. The six-input call must come
                // first, because it clears the list and would drop the IT8792 entries.
                case MotherboardGroupIdentification.MGID_5008090A:
                case MotherboardGroupIdentification.MGID_5108090A:
                    this.Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16, TemperatureInputTypes.EC_TEMP1);
                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, TemperatureInputTypes.PCIEX16_2, TemperatureInputTypes.EC_TEMP2, TemperatureInputTypes.System2);
                    break;
            }
        }



        /// <summary>
        /// Initialize 6 Temperature Inputs for the IT8688 chip
        /// </summary>
        /// <param name="pTemperatureInputPlacements">Will be returned temperature input placements</param>
        /// <param name="temperatureIn4Type">The function will record chip's Temperature In4 name to pTemperatureInputPlacements</param>
        /// <param name="temperatureIn6Type">The function will record chip's Temperature In6 name to pTemperatureInputPlacements</param>
        protected virtual void Init6TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement insTemperatureIn4 = null;
            TemperatureInputPlacement insTemperatureIn6 = null;

            #region Step 1 : Check the argument
            // This helper does its own null check, so it returns without change when called
            // directly with a null list.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }
            #endregion


            #region Step 2 : Clear the collection
            // Clearing makes this helper the first step of a layout; anything added before it is
            // lost.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }
            #endregion


            #region Step 3 : Add the temperature in 0
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = ChipModels.IT8688E
            });
            #endregion


            #region Step 4 : Add the temperature in 1
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "PCH",
                ChipModel = ChipModels.IT8688E
            });
            #endregion


            #region Step 5 : Add the temperature in 2
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = ChipModels.IT8688E
            });
            #endregion


            #region Step 6 : Add the temperature in 3
            // Each entry whose title depends on an argument is built and titled before it is
            // added. Every switch path sets Title, so no entry reaches the list untitled.
            insTemperatureIn4 = new TemperatureInputPlacement
            {
                Index = 3,
                ChipModel = ChipModels.IT8688E
            };

            // Only PCIEX16_1 gets its own title. PCIEX16 and any other value get the PCIEX16
            // title.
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
            #endregion


            #region Step 7 : Add the temperature in 4
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = "VRM MOS",
                ChipModel = ChipModels.IT8688E
            });
            #endregion


            #region Step 8 : Add the temperature in 5
            insTemperatureIn6 = new TemperatureInputPlacement
            {
                Index = 5,
                ChipModel = ChipModels.IT8688E
            };

            // System2 gets its own title. EC_TEMP1 and every other value, such as PCIEX8, get the
            // EC_TEMP1 title.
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
            #endregion
        }



        /// <summary>
        /// Initialize 3 Temperature Inputs for IT8792E series chips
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

            #region Step 1 : Check the argument
            // A null list is skipped. There is no clearing, so these entries are appended after
            // the six-input helper's Index 0 to 5.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }
            #endregion





            #region Step 2 : Add the temperature in 6
            insTemperatureIn7 = new TemperatureInputPlacement();
            insTemperatureIn7.Index = 6;
            insTemperatureIn7.ChipModel = ChipModels.IT8792;

            // PCIEX16_2 gets its own title, and any other value falls to PCIEX8. That includes
            // PCIEX4, which the 590 series helper keeps as its own title.
            switch (temperatureIn7Type)
            {
                case TemperatureInputTypes.PCIEX16_2:
                    insTemperatureIn7.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_2);
                    break;

                case TemperatureInputTypes.PCIEX8:
                default:
                    insTemperatureIn7.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX8);
                    break;
            }

            pTemperatureInputPlacements.Add(insTemperatureIn7);
            #endregion




            #region Step 3 : Add the temperature in 7
            // Index 7 and Index 8 take titles from EC_TEMP2 and System2, and neither goes through
            // a switch.
            insTemperatureIn8 = new TemperatureInputPlacement();
            insTemperatureIn8.Index = 7;
            insTemperatureIn8.ChipModel = ChipModels.IT8792;
            insTemperatureIn8.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP2);
            pTemperatureInputPlacements.Add(insTemperatureIn8);
            #endregion




            #region Step 4 : Add the temperature in 8
            insTemperatureIn9 = new TemperatureInputPlacement();
            insTemperatureIn9.Index = 8;
            insTemperatureIn9.ChipModel = ChipModels.IT8792;
            insTemperatureIn9.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
            pTemperatureInputPlacements.Add(insTemperatureIn9);
            #endregion
        }


        /// <summary>
        /// Returns true only for the two identifiers that Get handles. Every other value, including
        /// an enum value with no name, returns false and leaves the instance unsupported.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean bResult = false;


            switch (healthNumber)
            {
                case MotherboardGroupIdentification.MGID_5008090A:
                case MotherboardGroupIdentification.MGID_5108090A:
                    {
                        bResult = true;
                    }
                    break;


                default:
                    {
                        bResult = false;
                    }
                    break;
            }

            return bResult;
        }
    }
}
