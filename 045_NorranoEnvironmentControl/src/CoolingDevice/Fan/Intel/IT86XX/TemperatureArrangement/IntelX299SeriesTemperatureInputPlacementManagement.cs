/*
 * Builds the list of temperature input placements (index, title, chip model) for five X299
 * mainboard groups. The constructor decides support once through CheckSupport and remembers the
 * group only when it is supported. Get empties the caller's list and switches on HealthNumber. It
 * first fills six IT8686E inputs, then appends two or three IT8792E inputs. The IT8686 helpers
 * clear the list before adding, so they must run before the IT8792 helpers, which only append.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    class IntelX299SeriesTemperatureInputPlacementManagement:IntelBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// When the group is unsupported, this returns before GroupNumber and HealthNumber are
        /// assigned, so both stay as the base class leaves them.
        /// </summary>
        public IntelX299SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            IsSupported = CheckSupport(healthNumber);
            if(!IsSupported) return;

            // GroupNumber holds the same group as the enum, widened to its numeric UInt64 value.
            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;
        }

        /// <summary>
        /// A null list returns untouched; any other list is emptied first, so an unsupported group
        /// yields an empty list rather than stale entries.
        /// </summary>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            if(null == pTargetTemperatureInputPlacements) return;
            if(pTargetTemperatureInputPlacements.Count > 0)
                pTargetTemperatureInputPlacements.Clear();

            if(!IsSupported) return;

            // Each group that CheckSupport accepts has a case here; a group with no case would
            // leave the list empty.
            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.X299XParent:           // 537200649/0x20050809
                case MotherboardGroupIdentification.X299XOverclockParent:  // 537200651/0x2005080B
                    {
                        // Passing false for bSystemTemperature2 makes index 5 "EC_TEMP1", and true
                        // for bPCIEX16One makes index 3 "PCIEX16_1".
                        Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, true);

                        // Appends index 6 "PCIEX16_2" and index 8 "System 2", giving eight entries
                        // with index 7 skipped, so Index no longer equals list position after
                        // entry 6.
                        Init2TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, true);
                    }
                    break;
                case MotherboardGroupIdentification.X299XDeviceduelChildoneAndChildthree://  537397515/0x2008090B
                case MotherboardGroupIdentification.X299XDeviceduelChildtwoAndChildthree://  554174731/0x2108090B
                case MotherboardGroupIdentification.X299XDeviceduelParentAndChildtwo://      570951947/0x2208090B
                    {
                        // Same six IT8686E entries as the other branch; this call must come first
                        // because it clears the list.
                        Init6TemperatureInput4IT8686(ref pTargetTemperatureInputPlacements, false, true);

                        // Appends indices 6, 7 and 8, giving nine entries whose Index matches list
                        // position 0 to 8.
                        Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements,true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the list, then adds indices 0 to 5 on the IT8686E in order. It does not check for
        /// null; Get screens out a null list before calling it.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bSystemTemperature2, bool bPCIEX16One)
        {
            if (pTemperatureInputPlacements.Count > 0) pTemperatureInputPlacements.Clear();

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "PCH",
                ChipModel = ChipModels.IT8686E,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
            });

            // The flag changes only the title; the entry keeps index 3 either way.
            if (!bPCIEX16One)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 3,
                    Title = "PCIEX16",
                    ChipModel = ChipModels.IT8686E,
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 3,
                    Title = "PCIEX16_1",
                    ChipModel = ChipModels.IT8686E,
                });
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = "VRM MOS",
                ChipModel = ChipModels.IT8686E,
            });

            // The flag chooses between "System 2" and "EC_TEMP1" for index 5; exactly one of them
            // is added.
            if (bSystemTemperature2)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 5,
                    Title = "System 2",
                    ChipModel = ChipModels.IT8686E,
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 5,
                    Title = "EC_TEMP1",
                    ChipModel = ChipModels.IT8686E,
                });
            }
        }

        /// <summary>
        /// Clears the list and adds four IT8686E entries with indices 0, 1, 2 and 4, leaving index
        /// 3 absent.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8686(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            if (pTemperatureInputPlacements.Count > 0) pTemperatureInputPlacements.Clear();

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System",
                ChipModel = ChipModels.IT8686E,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "PCH",
                ChipModel = ChipModels.IT8686E,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
            });

            // Index 4 is stored at list position 3 because index 3 is not added.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = "VRM MOS",
                ChipModel = ChipModels.IT8686E,
            });
        }

        /// <summary>
        /// Appends without clearing, so entries from an earlier IT8686 call stay at the front; a
        /// null list returns with nothing added.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bPCIEX16Two)
        {
            if (null == pTemperatureInputPlacements) return;

            // The flag changes only the title of index 6, either "PCIEX8" or "PCIEX16_2".
            if (!bPCIEX16Two)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 6,
                    Title = "PCIEX8",
                    ChipModel = ChipModels.IT8792E,
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 6,
                    Title = "PCIEX16_2",
                    ChipModel = ChipModels.IT8792E,
                });
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 7,
                Title = "EC_TEMP2",
                ChipModel = ChipModels.IT8792E,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 8,
                Title = "System 2",
                ChipModel = ChipModels.IT8792E,
            });
        }

        /// <summary>
        /// Appends indices 6 and 8 to the IT8792E but leaves out index 7 ("EC_TEMP2"). After six
        /// IT8686E entries, the index 8 entry therefore sits at list position 7.
        /// </summary>
        protected virtual void Init2TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, bool bPCIEX16Two)
        {
            if (null == pTemperatureInputPlacements) return;

            if (!bPCIEX16Two)
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 6,
                    Title = "PCIEX8",
                    ChipModel = ChipModels.IT8792E,
                });
            }
            else
            {
                pTemperatureInputPlacements.Add(new TemperatureInputPlacement
                {
                    Index = 6,
                    Title = "PCIEX16_2",
                    ChipModel = ChipModels.IT8792E,
                });
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 8,
                Title = "System 2",
                ChipModel = ChipModels.IT8792E,
            });
        }

        /// <summary>
        /// Returns true only for the five X299 groups handled in Get and false for any other value.
        /// This list and Get's cases must be changed together, or a group marked supported gets an
        /// empty placement list.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean bSupported = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.X299XParent:           // 537200649/0x20050809
                case MotherboardGroupIdentification.X299XOverclockParent:  // 537200651/0x2005080B
                case MotherboardGroupIdentification.X299XDeviceduelChildoneAndChildthree://  537397515/0x2008090B
                case MotherboardGroupIdentification.X299XDeviceduelChildtwoAndChildthree://  554174731/0x2108090B
                case MotherboardGroupIdentification.X299XDeviceduelParentAndChildtwo://      570951947/0x2208090B
                    bSupported = true;
                    break;
                default:
                    bSupported = false;
                    break;
            }

            return bSupported;
        }
    }
}
