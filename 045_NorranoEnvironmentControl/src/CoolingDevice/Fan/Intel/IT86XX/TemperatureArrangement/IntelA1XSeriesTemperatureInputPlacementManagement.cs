/*
 * Builds the temperature input placement list for two motherboard group identifiers. The
 * constructor records support, and Get clears the caller's list and, for a supported board, fills
 * it. Both identifiers take the same nine-entry layout: a six-input helper tagged IT8686E clears
 * the list and adds Index 0 to 5, then a helper tagged IT8792 appends Index 6 to 8. Layout choices
 * are passed to the helpers as booleans rather than as input types, and titles are written as
 * string literals. The four- and two-input helpers follow the same clear-then-append rules.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// The temperature input placement management class for Intel's A1X series platform motherboards
    /// </summary>
    internal class IntelA1XSeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        ///  The temperature input placement management constructor
        /// </summary>
        public IntelA1XSeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // Support is decided once, here. Both identifier fields are assigned only when it is
            // true, and Get checks IsSupported before it reads HealthNumber.
            this.IsSupported = this.CheckSupport(healthNumber);

            if (this.IsSupported == false)
            {
                return;
            }


            // GroupNumber holds the identifier's numeric value widened to UInt64.
            this.GroupNumber = (UInt64)healthNumber;
            this.HealthNumber = healthNumber;
        }



        /// <summary>
        /// Get the temperature input placement
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">Will be returned temperature input placements</param>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // A null list is ignored without any error or result.
            if(pTargetTemperatureInputPlacements == null)
            {
                return;
            }


            // Clearing before the support check means an unsupported board yields an empty list
            // rather than the caller's old entries.
            if(pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (this.IsSupported == false)
            {
                return;
            }

            switch (this.HealthNumber)
            {
                // Trace: bSystemTemperature2 = false titles Index 5 "EC_TEMP1", bPCIEX16One = true
                // titles Index 3 "PCIEX16_1", and the IT8792 call with true titles Index 6
                // "PCIEX16_2". The result is nine entries, Index 0 to 8. The six-input call must
                // come first because it clears the list.
                case MotherboardGroupIdentification.MGID_2308090B:
                    this.Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, true);
                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, true);
                    break;

                // These calls are identical to the previous case, so both identifiers produce the
                // same nine entries.
                case MotherboardGroupIdentification.MGID_2408090B:
                    this.Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, true);
                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, true);
                    break;

               
            }
            
        }



        
        /// <summary>
        /// Initialize 6 Temperature Inputs for IT8686E - EFIFS - Flexible Fan Speed IO Chip
        /// </summary>
        /// <param name="pTemperatureInputPlacements">Will be returned temperature input placements</param>
        /// <param name="bSystemTemperature2">True for the 6th temperature input is System Temperature 2; otherwise EC Temp1</param>
        /// <param name="bPCIEX16One">True for PCIEX16_1; otherwise PCIEX16</param>
        protected virtual void Init6TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,bool bSystemTemperature2,bool bPCIEX16One)
        {
            // Clearing makes this helper the start of any layout; anything added before it is
            // lost.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }


            // Entries are added in ascending Index order, so list position equals Index for this
            // helper.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "PCH",
                ChipModel = ChipModels.IT8686E
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E
            });

            // The booleans arrive in the order bSystemTemperature2, then bPCIEX16One, the reverse
            // of the order in which their entries are added. The call (false, true) titles Index 3
            // "PCIEX16_1" and leaves Index 5 as "EC_TEMP1".
            if (bPCIEX16One == false)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 3,
                    Title = "PCIEX16",
                    ChipModel = ChipModels.IT8686E
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 3,
                    Title = "PCIEX16_1",
                    ChipModel = ChipModels.IT8686E
                });
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = "VRM MOS",
                ChipModel = ChipModels.IT8686E
            });

            // Index 5 is "System 2" only when the first boolean is true; false gives "EC_TEMP1".
            if (bSystemTemperature2 == true)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 5,
                    Title = "System 2",
                    ChipModel = ChipModels.IT8686E
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 5,
                    Title = "EC_TEMP1",
                    ChipModel = ChipModels.IT8686E
                });
            }
        }




        /// <summary>
        /// Initialize 4 Temperature Inputs for IT8686E - EFIFS - Flexible Fan Speed IO Chip
        /// </summary>
        /// <param name="pTemperatureInputPlacements">Will be returned temperature input placements</param>
        protected virtual void Init4TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            // This helper also clears first and adds four entries, the first titled "System"
            // rather than "System 1".
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }


            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System",
                ChipModel = ChipModels.IT8686E
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "PCH",
                ChipModel = ChipModels.IT8686E
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E
            });

            // Index 3 is not added, so this entry sits at list position 3 while carrying Index 4.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = "VRM MOS",
                ChipModel = ChipModels.IT8686E
            });
        }




        /// <summary>
        /// Initialize 3 Temperature Inputs for IT8792 chip
        /// </summary>
        /// <param name="pTemperatureInputPlacements">Will be returned temperature input placements</param>
        /// <param name="bPCIEX16Two">True for PCIEX16_2; otherwise PCIEX8</param>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bPCIEX16Two)
        {
            // A null list is skipped. Existing entries are kept, and the IT8792 entries are
            // appended after them, so Index 6 to 8 follow a six-input helper's Index 0 to 5.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            // false gives "PCIEX8" and true gives "PCIEX16_2"; Get passes true for both
            // identifiers.
            if (bPCIEX16Two == false)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 6,
                    Title = "PCIEX8",
                    ChipModel = ChipModels.IT8792
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 6,
                    Title = "PCIEX16_2",
                    ChipModel = ChipModels.IT8792
                });
            }

            // Index 7 and Index 8 take fixed literal titles.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 7,
                Title = "EC_TEMP2",
                ChipModel = ChipModels.IT8792
            });


            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 8,
                Title = "System 2",
                ChipModel = ChipModels.IT8792
            });
        }



        /// <summary>
        /// Initialize 2 Temperature Inputs for IT8792 chip
        /// </summary>
        /// <param name="pTemperatureInputPlacements">Will be returned temperature input placements</param>
        /// <param name="bPCIEX16Two">True for PCIEX16_2; otherwise PCIEX8</param>
        protected virtual void Init2TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bPCIEX16Two)
        {
            // Like the three-input helper, this one appends without clearing.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            if (bPCIEX16Two == false)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 6,
                    Title = "PCIEX8",
                    ChipModel = ChipModels.IT8792
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 6,
                    Title = "PCIEX16_2",
                    ChipModel = ChipModels.IT8792
                });
            }


            // Only Index 6 and Index 8 are added, so Index 7 has no entry and list position
            // differs from Index for this entry.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 8,
                Title = "System 2",
                ChipModel = ChipModels.IT8792
            });
        }



        /// <summary>
        /// Check support or not
        /// </summary>
        /// <param name="healthNumber">The mainboard health number</param>
        /// <returns>Returns true if temperature control is supported, otherwise returns false </returns>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean bResult = false;

            // Exactly these two identifiers are accepted, matching the two cases in Get; every
            // other value returns false.
            if (healthNumber == MotherboardGroupIdentification.MGID_2308090B ||
                healthNumber == MotherboardGroupIdentification.MGID_2408090B)
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }



    }
}
