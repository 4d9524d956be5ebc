/*
 * Builds, for each supported Intel mainboard group, the ordered list of temperature-input slots
 * that can be chosen as a fan-control source. Each slot carries its sensor chip model, a slot
 * Index and a display title. The constructor checks the group against a fixed support list and
 * stores it only when it is supported. Get then clears the caller's list and picks a per-board
 * layout. The first-chip helpers clear the list and write slots numbered from 0 to 5, while the
 * second-chip helper appends slots 6 to 8 without clearing, so it must run second. Slots whose
 * type is None are left out, so a list position need not equal its Index.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

using UInt64 = System.UInt64;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// Per-board slot layouts for the Intel 600/700-series groups in this file, built on the shared
    /// Intel base layout type; the protected helpers are virtual so a derived layout can replace
    /// one chip's slots.
    /// </summary>
    internal class Intel890SeriesTemperatureInputPlacementManagement
                                : IntelBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// Only a group accepted by CheckSupport is stored; for any other group the object still
        /// exists but reports IsSupported false and yields an empty list from Get.
        /// </summary>
        public Intel890SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {   //constructor
            // IsSupported is set first because Get tests it before reading HealthNumber.
            this.IsSupported = this.CheckSupport(healthNumber);
            if (!this.IsSupported)
            {
                // Leaves GroupNumber and HealthNumber as they were, so they must not be trusted
                // when IsSupported is false.
                return;
            }

            //检测主板
            this.GroupNumber = (UInt64)healthNumber;
            // Get switches on this value, so it is the field that selects the layout; GroupNumber
            // just above is the same enum value widened to an unsigned 64-bit number.
            this.HealthNumber = healthNumber;
        }

        //--------------------------------------------
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // Defaults for the first chip's variable slots (Index 1, 3, 4, 5); None means the slot
            // is omitted unless a board case below sets it.
            TemperatureInputTypes temperatureIn2Type = TemperatureInputTypes.None;
            TemperatureInputTypes temperatureIn4Type = TemperatureInputTypes.None;
            TemperatureInputTypes temperatureIn5Type = TemperatureInputTypes.None;
            TemperatureInputTypes temperatureIn6Type = TemperatureInputTypes.None;
            // Defaults for the second chip's slots 6, 7 and 8, used unchanged by the first board
            // group below; other cases override only the ones that differ.
            TemperatureInputTypes temperatureIn7Type = TemperatureInputTypes.PCIEX4;
            TemperatureInputTypes temperatureIn8Type = TemperatureInputTypes.EC_TEMP2;
            TemperatureInputTypes temperatureIn9Type = TemperatureInputTypes.System2;

            // A null list is left untouched and nothing is built; the caller sees no change.
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }
            else if (pTargetTemperatureInputPlacements.Count > 0)
            {   //首先清除队伍中的元素(在仅有的还算Y的情况下)
                // Clearing here means an unsupported board returns an empty list rather than the
                // previous contents.
                pTargetTemperatureInputPlacements.Clear();
            }

            //检测型号
            if (!this.IsSupported)
            {
                // Unsupported boards stop here with the list already emptied.
                return;
            }

            // Every group accepted by CheckSupport has a case here, so adding a board means
            // editing both switches together.
            switch (this.HealthNumber)
            {
                // These four boards get all nine slots: 0 to 5 on the first chip, then 6 (PCIEX4),
                // 7 (EC_TEMP2) and 8 (System2) on the second.
                case MotherboardGroupIdentification.Z690Gen4:
                case MotherboardGroupIdentification.Z790_UD_AC:
                case MotherboardGroupIdentification.Z790_Eagle_AX:
                case MotherboardGroupIdentification.B760M_DS3H_AX:
                    temperatureIn4Type = TemperatureInputTypes.PCIEX16;
                    temperatureIn6Type = TemperatureInputTypes.EC_TEMP1;
                    // Must run first: it clears the list before writing slots 0 to 5.
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn4Type, temperatureIn6Type);

                    // Appends to what the previous call built; swapping the two calls would wipe
                    // these three slots.
                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn7Type, temperatureIn8Type, temperatureIn9Type);
                    break;

                // Uses the three-argument overload so slot 4 can be named from its own type rather
                // than the fixed VRMMOS title.
                case MotherboardGroupIdentification.Z790_Seltevia_Master_X:
                    temperatureIn4Type = TemperatureInputTypes.PCIEX16;
                    temperatureIn5Type = TemperatureInputTypes.VRMMOS;
                    temperatureIn6Type = TemperatureInputTypes.EC_TEMP1;
                    // Setting slot 6 to None drops it, so this board gets eight entries: Index 0
                    // to 5, then 7 and 8, with list position 6 holding Index 7.
                    temperatureIn7Type = TemperatureInputTypes.None;
                    temperatureIn9Type = TemperatureInputTypes.VRMMOS2;
                    // Overload resolution picks the three-argument IT8689 helper here because
                    // temperatureIn5Type is passed.
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn4Type, temperatureIn5Type, temperatureIn6Type);

                    // Slot 9's type is now VRMMOS2, so the last entry's title comes from that type
                    // instead of System2.
                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn7Type, temperatureIn8Type, temperatureIn9Type);
                    break;

                // Same nine-slot shape as the first group, differing only in slot 6, which becomes
                // PCIEX8.
                case MotherboardGroupIdentification.Z790_Seltevia_Master:
                case MotherboardGroupIdentification.Z790_Seltevia_Elite_X:
                    temperatureIn4Type = TemperatureInputTypes.PCIEX16;
                    temperatureIn6Type = TemperatureInputTypes.EC_TEMP1;
                    temperatureIn7Type = TemperatureInputTypes.PCIEX8;
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn4Type, temperatureIn6Type);

                    this.Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn7Type, temperatureIn8Type, temperatureIn9Type);
                    break;

                // These boards use only the first chip: six entries, Index 0 to 5, with slot 5
                // titled from System2.
                case MotherboardGroupIdentification.B660SelteviaElite:
                case MotherboardGroupIdentification.Z690SelteviaElite:
                case MotherboardGroupIdentification.Z690SelteviaMaster:
                case MotherboardGroupIdentification.Z690SelteviaXtreme:
                case MotherboardGroupIdentification.Z690Vision_D:
                case MotherboardGroupIdentification.Z690AeroD:
                    temperatureIn4Type = TemperatureInputTypes.PCIEX16;
                    temperatureIn6Type = TemperatureInputTypes.System2;
                    // No second-chip call follows, so slots 6 to 8 never appear for these boards.
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn4Type, temperatureIn6Type);
                    break;
                // The one board whose layout puts the variable slot at Index 1 instead of 3; here
                // slot 1 is VRMMOS and slot 4 is PCH, the reverse of the other layouts.
                case MotherboardGroupIdentification.Z690AviveX:
                    temperatureIn2Type = TemperatureInputTypes.VRMMOS;
                    temperatureIn5Type = TemperatureInputTypes.PCH;
                    temperatureIn6Type = TemperatureInputTypes.System2;
                    // Three-argument overload: both slot 4 and slot 5 are set from the types
                    // passed here.
                    this.Init6TemperatureInput2IT8689(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn2Type, temperatureIn5Type, temperatureIn6Type);
                    break;

                // Same slot shape as the IT8689 six-slot layout, but every entry is tagged with
                // the IT8698E_GX chip model.
                case MotherboardGroupIdentification.B760_D3K:
                    temperatureIn4Type = TemperatureInputTypes.PCIEX16;
                    temperatureIn6Type = TemperatureInputTypes.System2;
                    this.Init6TemperatureInput4IT8698(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn4Type, temperatureIn6Type);
                    break;

                // No types are set for these boards, so slots 3 and 5 stay None and are skipped,
                // leaving four entries: Index 0, 1, 2 and 4.
                case MotherboardGroupIdentification.Z790_D:
                case MotherboardGroupIdentification.Z790_DECO:
                case MotherboardGroupIdentification.Z790_AERO_G:
                    // Passes the untouched None defaults rather than calling a separate four-slot
                    // helper.
                    this.Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements,
                                                        temperatureIn4Type, temperatureIn6Type);
                    break;

                // Reached only for a group outside the list above; the list stays empty.
                default:
                    break;
            }
        }

        //--------------------------------------------
        protected virtual void Init6TemperatureInput4IT8698(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
                TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement item4 = null;
            TemperatureInputPlacement item6 = null;
            // Every entry this helper adds is tagged with this chip model; that tag is the only
            // thing separating it from the matching IT8689 layout.
            ChipModels model = ChipModels.IT8698E_GX;

            // Clears again even though Get already did, so the helper also gives a fresh list when
            // called on its own.
            if (pTemperatureInputPlacements.Count > 0)
            {   //首先清除队伍中的元素(在仅有的还算Y的情况下)
                pTemperatureInputPlacements.Clear();
            }

            // Slots 0, 1 and 2 are always present with fixed literal titles rather than titles
            // from the name generator.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 0,
                Title = "System 1",
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 1,
                Title = "PCH",
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 2,
                Title = "CPU",
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn4Type != TemperatureInputTypes.None)
            {
                // Slot 3 is created only when a type was given, so None removes it from the list
                // entirely.
                item4 = new TemperatureInputPlacement()
                {
                    Index = 3,
                    ChipModel = model,
                };

                // Only PCIEX16_1 gets its own title; any other non-None type falls through to the
                // PCIEX16 title.
                switch (temperatureIn4Type)
                {
                    case TemperatureInputTypes.PCIEX16_1:
                        item4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                        break;

                    // For example, passing PCIEX8 here still yields the PCIEX16 title, because
                    // default shares this branch.
                    case TemperatureInputTypes.PCIEX16:
                    default:
                        item4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                        break;
                }//switch (temperatureIn4Type)

                pTemperatureInputPlacements.Add(item4);
            }//if (temperatureIn4Type != TemperatureInputTypes.None)

            // Slot 4 is unconditional and always titled VRMMOS in this layout.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                // Slot 5 follows the same rule: absent for None, otherwise created and titled
                // below.
                item6 = new TemperatureInputPlacement()
                {
                    Index = 5,
                    ChipModel = model,
                };

                // System2 keeps its own title; every other type, including PCH, is titled
                // EC_TEMP1.
                switch (temperatureIn6Type)
                {
                    case TemperatureInputTypes.System2:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                        break;

                    case TemperatureInputTypes.EC_TEMP1:
                    default:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }//switch (temperatureIn6Type)

                pTemperatureInputPlacements.Add(item6);
            }//if (temperatureIn6Type != TemperatureInputTypes.None)
        }

        /// <summary>
        /// Six-slot first-chip layout where slot 1 is the variable one and slot 3 is a fixed "X16"
        /// entry; both slot 4 and slot 5 come from the types passed in.
        /// </summary>
        protected virtual void Init6TemperatureInput2IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
                TemperatureInputTypes temperatureIn2Type, TemperatureInputTypes temperatureIn5Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement item2 = null;
            TemperatureInputPlacement item5 = null;
            TemperatureInputPlacement item6 = null;
            // Entries are tagged IT8689E_ZX, the same chip as the four-variant helpers below.
            ChipModels model = ChipModels.IT8689E_ZX;

            if (pTemperatureInputPlacements.Count > 0)
            {   //首先清除队伍中的元素(在仅有的还算Y的情况下)
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 0,
                Title = "System 1",
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn2Type != TemperatureInputTypes.None)
            {
                // Slot 1 is omitted when its type is None, which shifts every later entry one list
                // position ahead of its Index.
                item2 = new TemperatureInputPlacement()
                {
                    Index = 1,
                    ChipModel = model,
                };

                // VRMMOS keeps its title; any other type is titled PCH.
                switch (temperatureIn2Type)
                {
                    case TemperatureInputTypes.VRMMOS:
                        item2.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS);
                        break;

                    case TemperatureInputTypes.PCH:
                    default:
                        item2.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH);
                        break;
                }//switch (temperatureIn2Type)

                pTemperatureInputPlacements.Add(item2);
            }//if (temperatureIn2Type != TemperatureInputTypes.None)

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 2,
                Title = "CPU",
                ChipModel = model,
            });

            // Slot 3 is fixed here and uses a literal title instead of the generator.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 3,
                Title = "X16",
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn5Type != TemperatureInputTypes.None)
            {
                // Slot 4 is optional in this layout, unlike the two-argument overload where it is
                // always VRMMOS.
                item5 = new TemperatureInputPlacement()
                {
                    Index = 4,
                    ChipModel = model,
                };

                // The fallback is the reverse of slot 1's: PCH keeps its title and every other
                // type becomes VRMMOS.
                switch (temperatureIn5Type)
                {
                    case TemperatureInputTypes.PCH:
                        item5.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH);
                        break;

                    // For example, passing EC_TEMP1 for slot 4 still yields the VRMMOS title.
                    case TemperatureInputTypes.VRMMOS:
                    default:
                        item5.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS);
                        break;
                }//switch (temperatureIn5Type)

                pTemperatureInputPlacements.Add(item5);
            }//if (temperatureIn5Type != TemperatureInputTypes.None)

            //-------------------
            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                // Slot 5 is omitted for None, like the other optional slots.
                item6 = new TemperatureInputPlacement()
                {
                    Index = 5,
                    ChipModel = model,
                };

                // Unlike the four-variant helpers, this switch also accepts PCH for slot 5;
                // anything else besides System2 and PCH is titled EC_TEMP1.
                switch (temperatureIn6Type)
                {
                    case TemperatureInputTypes.System2:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                        break;

                    case TemperatureInputTypes.PCH:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH);
                        break;

                    case TemperatureInputTypes.EC_TEMP1:
                    default:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }//switch (temperatureIn6Type)

                pTemperatureInputPlacements.Add(item6);
            }//if (temperatureIn6Type != TemperatureInputTypes.None)
        }

        //--------------------------------------------
        protected virtual void Init6TemperatureInput2IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
                TemperatureInputTypes temperatureIn2Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement item2 = null;
            TemperatureInputPlacement item6 = null;
            // Two-argument form of the slot-1 layout: slot 1 and slot 5 vary, while slots 0, 2, 3
            // and 4 are fixed.
            ChipModels model = ChipModels.IT8689E_ZX;;

            // Clears before building, so whatever the list held is replaced.
            if (pTemperatureInputPlacements.Count > 0)
            {   //首先清除队伍中的元素(在仅有的还算Y的情况下)
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 0,
                Title = "System 1",
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn2Type != TemperatureInputTypes.None)
            {
                item2 = new TemperatureInputPlacement()
                {
                    Index = 1,
                    ChipModel = model,
                };

                switch (temperatureIn2Type)
                {
                    case TemperatureInputTypes.VRMMOS:
                        item2.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS);
                        break;

                    case TemperatureInputTypes.PCH:
                    default:
                        item2.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH);
                        break;
                }//switch (temperatureIn2Type)

                pTemperatureInputPlacements.Add(item2);
            }//if (temperatureIn2Type != TemperatureInputTypes.None)

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 2,
                Title = "CPU",
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 3,
                Title = "X16",
                ChipModel = model,
            });

            // Slot 4 is not a parameter here; it is always present and titled VRMMOS.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                item6 = new TemperatureInputPlacement()
                {
                    Index = 5,
                    ChipModel = model,
                };

                // Same three-way title choice as the three-argument overload: System2, PCH, or
                // EC_TEMP1 for everything else.
                switch (temperatureIn6Type)
                {
                    case TemperatureInputTypes.System2:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                        break;

                    case TemperatureInputTypes.PCH:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH);
                        break;

                    case TemperatureInputTypes.EC_TEMP1:
                    default:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }//switch (temperatureIn6Type)

                pTemperatureInputPlacements.Add(item6);
            }//if (temperatureIn6Type != TemperatureInputTypes.None)
        }

        //--------------------------------------------
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
                TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            TemperatureInputPlacement item4 = null;
            TemperatureInputPlacement item6 = null;
            ChipModels model = ChipModels.IT8689E_ZX;;

            if (pTemperatureInputPlacements.Count > 0)
            {   //首先清除队伍中的元素(在仅有的还算Y的情况下)
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 0,
                Title = "System 1",
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 1,
                Title = "PCH",
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 2,
                Title = "CPU",
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn4Type != TemperatureInputTypes.None)
            {
                item4 = new TemperatureInputPlacement()
                {
                    Index = 3,
                    ChipModel = model,
                };

                switch (temperatureIn4Type)
                {
                    case TemperatureInputTypes.PCIEX16_1:
                        item4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                        break;

                    case TemperatureInputTypes.PCIEX16:
                    default:
                        item4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                        break;
                }//switch (temperatureIn4Type)

                pTemperatureInputPlacements.Add(item4);
            }//if (temperatureIn4Type != TemperatureInputTypes.None)

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                item6 = new TemperatureInputPlacement()
                {
                    Index = 5,
                    ChipModel = model,
                };

                switch (temperatureIn6Type)
                {
                    case TemperatureInputTypes.System2:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                        break;

                    case TemperatureInputTypes.EC_TEMP1:
                    default:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }//switch (temperatureIn6Type)

                pTemperatureInputPlacements.Add(item6);
            }//if (temperatureIn6Type != TemperatureInputTypes.None)
        }

        /// <summary>
        /// Six-slot first-chip layout like the two-argument version, but slot 4 becomes optional
        /// and is named from its own type instead of always VRMMOS.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
                TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn5Type, TemperatureInputTypes temperatureIn6Type)
        {   //IT8689E

            TemperatureInputPlacement item4 = null;
            TemperatureInputPlacement item5 = null;
            TemperatureInputPlacement item6 = null;
            ChipModels model = ChipModels.IT8689E_ZX;

            if (pTemperatureInputPlacements.Count > 0)
            {   //首先清除队伍中的元素(在仅有的还算Y的情况下)
                pTemperatureInputPlacements.Clear();
            }

            // Slots 0 to 2 are fixed, exactly as in the two-argument form.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 0,
                Title = "System 1",
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 1,
                Title = "PCH",
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 2,
                Title = "CPU",
                ChipModel = model,
            });

            //-------------------
            if (temperatureIn4Type != TemperatureInputTypes.None)
            {
                // Slot 3 follows the PCIEX16_1 or PCIEX16 rule.
                item4 = new TemperatureInputPlacement()
                {
                    Index = 3,
                    ChipModel = model,
                };

                switch (temperatureIn4Type)
                {
                    case TemperatureInputTypes.PCIEX16_1:
                        item4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                        break;

                    case TemperatureInputTypes.PCIEX16:
                    default:
                        item4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                        break;
                }//switch (temperatureIn4Type)

                pTemperatureInputPlacements.Add(item4);
            }//if (temperatureIn4Type != TemperatureInputTypes.None)

            //-------------------
            if (temperatureIn5Type != TemperatureInputTypes.None)
            {
                // Slot 4 is dropped when its type is None.
                item5 = new TemperatureInputPlacement()
                {
                    Index = 4,
                    ChipModel = model,
                };

                // VRMMOS keeps its own title; any other type, VRMMOS2 included, is titled
                // EC_TEMP1.
                switch (temperatureIn5Type)
                {
                    case TemperatureInputTypes.VRMMOS:
                        item5.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS);
                        break;

                    // For example, passing PCH for slot 4 yields the EC_TEMP1 title, not PCH.
                    case TemperatureInputTypes.EC_TEMP1:
                    default:
                        item5.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }//switch (temperatureIn5Type)

                pTemperatureInputPlacements.Add(item5);
            }//if (temperatureIn5Type != TemperatureInputTypes.None)

            //-------------------
            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                // Slot 5 is optional and titled System2 or EC_TEMP1, as in the two-argument form.
                item6 = new TemperatureInputPlacement()
                {
                    Index = 5,
                    ChipModel = model,
                };

                switch (temperatureIn6Type)
                {
                    case TemperatureInputTypes.System2:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                        break;

                    case TemperatureInputTypes.EC_TEMP1:
                    default:
                        item6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }//switch (temperatureIn6Type)

                pTemperatureInputPlacements.Add(item6);
            }//if (temperatureIn6Type != TemperatureInputTypes.None)
        }

        /// <summary>
        /// Fixed four-slot first-chip layout with no parameters; all titles come from the name
        /// generator rather than literals.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            ChipModels model = ChipModels.IT8689E_ZX;;

            // Clears first, so the result is exactly these four entries.
            if (pTemperatureInputPlacements.Count > 0)
            {   //首先清除队伍中的元素(在仅有的还算Y的情况下)
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 0,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1),
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 1,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = model,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 2,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = model,
            });

            // Index jumps from 2 to 4: slot 3 and slot 5 are never present, which matches what the
            // six-slot helper yields when both optional types are None.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement()
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = model,
            });
        }

        //--------------------------------------------
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements,
                TemperatureInputTypes temperatureIn7Type, TemperatureInputTypes temperatureIn8Type, TemperatureInputTypes temperatureIn9Type)
        {
            TemperatureInputPlacement item7 = null;
            TemperatureInputPlacement item8 = null;
            TemperatureInputPlacement item9 = null;
            // Second-chip slots are tagged IT8792E_EX, so a consumer can tell which chip to read
            // each Index from.
            ChipModels model = ChipModels.IT8792E_EX;

            // Checks null itself because, unlike the first-chip helpers, it never calls Count or
            // Clear and may be called directly.
            if (pTemperatureInputPlacements == null)
            {
                return;
            }

            //--------------------
            item7 = new TemperatureInputPlacement();
            // Second-chip indexes start at 6 so they never collide with the first chip's 0 to 5 in
            // the same list.
            item7.Index = 6;
            item7.ChipModel = model;
            item7.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn7Type);
            //记住：如果当前温度输入类型是无效的，即无温度输入，不加入温度输入选择容器
            if (temperatureIn7Type!=TemperatureInputTypes.None)
            {
                pTemperatureInputPlacements.Add(item7);
            }

            // Slot 7 is appended without a None check, so it is always present.
            item8 = new TemperatureInputPlacement();
            item8.Index = 7;
            item8.ChipModel = model;
            item8.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn8Type);
            // Whatever title ToTitle returns for the given type is used as is.
            pTemperatureInputPlacements.Add(item8);

            // Slot 8 is also appended unconditionally; a board that wanted it dropped would need a
            // None check here like slot 6.
            item9 = new TemperatureInputPlacement();
            item9.Index = 8;
            item9.ChipModel = model;
            item9.Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn9Type);
            pTemperatureInputPlacements.Add(item9);
        }

        //--------------------------------------------
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            // Starts false so any group not listed below is rejected.
            bool result = false;

            // This list and the cases in Get must match; a group accepted here but missing there
            // would yield an empty list.
            switch (healthNumber)
            {
                case MotherboardGroupIdentification.Z690Gen4:

                case MotherboardGroupIdentification.Z690Vision_D:
                case MotherboardGroupIdentification.Z690AeroD:

                case MotherboardGroupIdentification.B660SelteviaElite:
                case MotherboardGroupIdentification.Z690SelteviaElite:
                case MotherboardGroupIdentification.Z690SelteviaMaster:
                case MotherboardGroupIdentification.Z690SelteviaXtreme:
                case MotherboardGroupIdentification.Z690AviveX:

                case MotherboardGroupIdentification.Z790_Seltevia_Elite_X:
                case MotherboardGroupIdentification.Z790_Seltevia_Master:
                case MotherboardGroupIdentification.Z790_Seltevia_Master_X:
                case MotherboardGroupIdentification.Z790_UD_AC:
                case MotherboardGroupIdentification.Z790_Eagle_AX:
                case MotherboardGroupIdentification.B760M_DS3H_AX:

                    result = true;
                    break;

                // A second group that is also accepted; the split into two groups does not change
                // the result.
                case MotherboardGroupIdentification.B760_D3K:
                case MotherboardGroupIdentification.Z790_D:
                case MotherboardGroupIdentification.Z790_DECO:
                case MotherboardGroupIdentification.Z790_AERO_G:

                    result = true;
                    break;

                // Every group not named above is unsupported.
                default:
                    result = false;
                    break;
            }//switch

            return result;
        }
    }
}
