/*
 * Builds the ordered list of temperature-input placements for a fixed set of eight motherboard
 * group identifiers. Each placement carries an index, a display title and a chip model. The
 * constructor decides support once through CheckSupport and stores the identifier. Get later reads
 * the stored HealthNumber, empties the caller's list and, per board, runs one six-input builder
 * for indices 0–5, followed on some boards by Init3TemperatureInput4IT8792 for indices 6–8. Every
 * builder clears the list before adding, except Init3TemperatureInput4IT8792, which only appends,
 * so it has to run last.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;

using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement
{
    /// <summary>
    /// Support and board identity are settled in the constructor. Get yields an empty list for an
    /// instance built with an unlisted board.
    /// </summary>
    internal class Intel990SeriesTemperatureInputPlacementManagement : IntelBaseTemperatureInputPlacementManagement
    {
        /// <summary>
        /// The board identifier is stored in two forms: cast to ulong as GroupNumber, and unchanged
        /// as HealthNumber, which is what Get switches on.
        /// </summary>
        public Intel990SeriesTemperatureInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            // IsSupported is set before the early return, so it is assigned for every board,
            // listed or not.
            IsSupported = CheckSupport(healthNumber);

            // An unsupported board returns here, so GroupNumber and HealthNumber are not assigned
            // by this constructor and keep whatever values they already held.
            if (!IsSupported)
            {
                return;
            }

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
        }

        /// <summary>
        /// The list is passed by ref, but Get fills the instance it receives rather than replacing
        /// it. Results by board: the two Z590 boards and B660 give nine entries with Index 0–8.
        /// Z790 gives seven entries with Index 0, 1, 2, 4, 6, 7 and 8. The X299X and TRX40 boards
        /// give four entries with Index 0, 1, 2 and 4.
        /// </summary>
        public override void Get(ref List<TemperatureInputPlacement> pTargetTemperatureInputPlacements)
        {
            // Defaults passed to the builders. None for inputs 4 and 6 makes the two-type IT8689
            // builder skip indices 3 and 5. The values for inputs 7, 8 and 9 become the titles of
            // indices 6, 7 and 8.
            TemperatureInputTypes dIn4Type = TemperatureInputTypes.None;
            TemperatureInputTypes dIn6Type = TemperatureInputTypes.None;
            TemperatureInputTypes dIn7Type = TemperatureInputTypes.PCIEX4;
            TemperatureInputTypes dIn8Type = TemperatureInputTypes.EC_TEMP2;
            TemperatureInputTypes dIn9Type = TemperatureInputTypes.System2;

            // Initial check.
            if (pTargetTemperatureInputPlacements is null)
            {
                // A null list is dropped silently instead of raising an error. The first-chip
                // builders below read Count on the list directly, so they depend on this check.
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                // Clearing before the support test means an unsupported board leaves the caller
                // with an empty list rather than with entries from an earlier call.
                pTargetTemperatureInputPlacements.Clear();
            }

            if (!IsSupported)
            {
                // Returning after the clear leaves the list empty but valid.
                return;
            }

            // The eight cases are the same identifiers CheckSupport accepts. The default branch
            // leaves the list empty.
            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.Z590_AORUS_MASTER_CDR:
                case MotherboardGroupIdentification.Z590_AORUS_XTREME_CDR:
                case MotherboardGroupIdentification.B660_AORUS_XTREME_DDR5_CDR:
                    // These three boards title index 6 as PCIEX8 instead of the default PCIEX4.
                    dIn7Type = TemperatureInputTypes.PCIEX8;

                    // The first-chip builder clears the list, so it must come before
                    // Init3TemperatureInput4IT8792, which appends indices 6–8. Running them in the
                    // other order would wipe the second-chip entries.
                    Init6TemperatureInput4IT8698(ref pTargetTemperatureInputPlacements, dIn4Type, dIn6Type);
                    Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, dIn7Type, dIn8Type, dIn9Type);
                    break;
                case MotherboardGroupIdentification.Z790_AORUS_MASTER_CDR:
                    // On this board index 6 is titled PCIEX4.
                    dIn7Type = TemperatureInputTypes.PCIEX4;

                    // With dIn4Type and dIn6Type both None, this two-type overload skips indices 3
                    // and 5. It adds 0, 1, 2 and 4 before Init3TemperatureInput4IT8792 appends 6,
                    // 7 and 8.
                    Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements, dIn4Type, dIn6Type);
                    Init3TemperatureInput4IT8792(ref pTargetTemperatureInputPlacements, dIn7Type, dIn8Type, dIn9Type);
                    break;
                case MotherboardGroupIdentification.X299X_AORUS_DDR4_CDR:
                case MotherboardGroupIdentification.X299X_AORUS_XTREME_DDR4_CDR:
                case MotherboardGroupIdentification.TRX40_AORUS_XTREME_DDR4_CDR:
                case MotherboardGroupIdentification.TRX40_AORUS_PRO_CDR:
                    // Only the first chip is reported for these four boards: four entries with
                    // Index 0, 1, 2 and 4, because both optional inputs are None.
                    Init6TemperatureInput4IT8689(ref pTargetTemperatureInputPlacements, dIn4Type, dIn6Type);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the list, then writes six fixed entries with Index 0 to 5, all tagged IT8698E.
        /// The list must not be null, because Count is read without a check. Get guarantees this.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8698(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            // Variable initial.
            ChipModels dChipModel = ChipModels.IT8698E;

            // Initial check.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            // Entries are added in Index order, so list position and Index match for all six.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "VRM",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 3,
                Title = "PCH",
                ChipModel = dChipModel,
            });

            // Indices 4 and 5 take their titles from the name generator, for PCIEX16_1 and
            // EC_TEMP1.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1),
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 5,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1),
                ChipModel = dChipModel,
            });
        }

        /// <summary>
        /// Get does not call this three-type overload. It clears the list and adds six entries with
        /// Index 0 to 5, tagged IT8698E, with fixed titles.
        /// </summary>
        protected virtual void Init6TemperatureInput2IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn2Type, TemperatureInputTypes temperatureIn5Type, TemperatureInputTypes temperatureIn6Type)
        {
            // Variable initial.
            ChipModels dChipModel = ChipModels.IT8698E;

            // Initial check.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "PCH",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 3,
                Title = "PCH",
                ChipModel = dChipModel,
            });

            // As in the IT8698 builder, indices 4 and 5 use generator titles for PCIEX16_1 and
            // EC_TEMP1.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1),
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 5,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1),
                ChipModel = dChipModel,
            });
        }

        /// <summary>
        /// Get does not call this two-type overload. Indices 0, 2, 3 and 4 are always added. Index
        /// 1 is added only when temperatureIn2Type is not None, and index 5 only when
        /// temperatureIn6Type is not None. Example: (PCH, None) gives five entries with Index 0 to
        /// 4. (None, System2) gives Index 0, 2, 3, 4 and 5, so list position and Index differ once
        /// an input is skipped.
        /// </summary>
        protected virtual void Init6TemperatureInput2IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn2Type, TemperatureInputTypes temperatureIn6Type)
        {
            // Variable initial.
            TemperatureInputPlacement dTemperatureInputPlacementTemp2 = null;
            TemperatureInputPlacement dTemperatureInputPlacementTemp6 = null;
            ChipModels dChipModel = ChipModels.IT8696E;

            // Initial check.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = dChipModel,
            });

            // The entry for index 1 is built only when it will be added, so the local stays null
            // on the None path.
            if (temperatureIn2Type != TemperatureInputTypes.None)
            {
                dTemperatureInputPlacementTemp2 = new TemperatureInputPlacement
                {
                    Index = 1,
                    ChipModel = dChipModel,
                };

                // Only VRMMOS keeps its own title. Any other non-None value, not just PCH, is
                // shown with the PCH title.
                if (temperatureIn2Type == TemperatureInputTypes.VRMMOS)
                {
                    dTemperatureInputPlacementTemp2.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS);
                }
                else
                {
                    dTemperatureInputPlacementTemp2.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH);
                }

                pTemperatureInputPlacements.Add(dTemperatureInputPlacementTemp2);
            }

            // Index 2 is added after the optional index 1, so list order still follows Index.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = dChipModel,
            });

            // Index 3 uses a literal title, while index 4 uses the generator's VRMMOS title.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 3,
                Title = "X16",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = dChipModel,
            });

            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                dTemperatureInputPlacementTemp6 = new TemperatureInputPlacement
                {
                    Index = 5,
                    ChipModel = dChipModel,
                };

                // System2 and PCH map to their own titles. Every other non-None value falls back
                // to the EC_TEMP1 title.
                switch (temperatureIn6Type)
                {
                    case TemperatureInputTypes.System2:
                        dTemperatureInputPlacementTemp6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                        break;
                    case TemperatureInputTypes.PCH:
                        dTemperatureInputPlacementTemp6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH);
                        break;
                    default:
                        dTemperatureInputPlacementTemp6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }

                pTemperatureInputPlacements.Add(dTemperatureInputPlacementTemp6);
            }
        }

        /// <summary>
        /// This is the overload Get uses, because Get passes two type arguments. Indices 0, 1, 2
        /// and 4 are always added, and indices 3 and 5 only for non-None arguments. Index, not list
        /// position, therefore identifies an input: with (None, None) the entry at position 3 has
        /// Index 4.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn6Type)
        {
            // Variable initial.
            TemperatureInputPlacement dTemperatureInputPlacementTemp4 = null;
            TemperatureInputPlacement dTemperatureInputPlacementTemp6 = null;
            ChipModels dChipModel = ChipModels.IT8696E;

            // Initial check.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            // The first three entries use literal titles and are always present.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "PCH",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = dChipModel,
            });

            if (temperatureIn4Type != TemperatureInputTypes.None)
            {
                dTemperatureInputPlacementTemp4 = new TemperatureInputPlacement
                {
                    Index = 3,
                    ChipModel = dChipModel,
                };

                // PCIEX16_1 keeps its own title. Any other non-None value is titled PCIEX16.
                if (temperatureIn4Type == TemperatureInputTypes.PCIEX16_1)
                {
                    dTemperatureInputPlacementTemp4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16_1);
                }
                else
                {
                    dTemperatureInputPlacementTemp4.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCIEX16);
                }

                pTemperatureInputPlacements.Add(dTemperatureInputPlacementTemp4);
            }

            // Index 4 is appended after the optional index 3, so the list stays sorted by Index
            // even when index 3 is absent.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = dChipModel,
            });

            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                dTemperatureInputPlacementTemp6 = new TemperatureInputPlacement
                {
                    Index = 5,
                    ChipModel = dChipModel,
                };

                // Unlike Init6TemperatureInput2IT8689, a PCH argument has no case here. It falls
                // to the EC_TEMP1 title with every other non-System2 value.
                switch (temperatureIn6Type)
                {
                    case TemperatureInputTypes.System2:
                        dTemperatureInputPlacementTemp6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                        break;
                    default:
                        dTemperatureInputPlacementTemp6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }

                pTemperatureInputPlacements.Add(dTemperatureInputPlacementTemp6);
            }
        }

        /// <summary>
        /// Get does not call this three-type overload. Indices 0 to 4 are always added. Index 5 is
        /// added only when temperatureIn6Type is not None, giving five or six entries.
        /// </summary>
        protected virtual void Init6TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn4Type, TemperatureInputTypes temperatureIn5Type, TemperatureInputTypes temperatureIn6Type)
        {
            // Variable initial.
            TemperatureInputPlacement dTemperatureInputPlacementTemp6 = null;
            ChipModels dChipModel = ChipModels.IT8696E;

            // Initial check.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = "System 1",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = "VRM",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = "CPU",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 3,
                Title = "PCH",
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = "",
                ChipModel = dChipModel,
            });

            // Only the last input is optional in this overload. The None check alone decides
            // whether the list ends at Index 4 or Index 5.
            if (temperatureIn6Type != TemperatureInputTypes.None)
            {
                dTemperatureInputPlacementTemp6 = new TemperatureInputPlacement
                {
                    Index = 5,
                    ChipModel = dChipModel,
                };

                // System2 has its own title. Any other non-None value is shown as EC_TEMP1.
                switch (temperatureIn6Type)
                {
                    case TemperatureInputTypes.System2:
                        dTemperatureInputPlacementTemp6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System2);
                        break;
                    default:
                        dTemperatureInputPlacementTemp6.Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.EC_TEMP1);
                        break;
                }

                pTemperatureInputPlacements.Add(dTemperatureInputPlacementTemp6);
            }
        }

        /// <summary>
        /// Get does not call this builder. It clears the list and adds four entries with generator
        /// titles. There is no Index 3, so the Index values run 0, 1, 2, 4 and the fourth list
        /// position holds Index 4.
        /// </summary>
        protected virtual void Init4TemperatureInput4IT8689(ref List<TemperatureInputPlacement> pTemperatureInputPlacements)
        {
            // Variable initial.
            ChipModels dChipModel = ChipModels.IT8696E;

            // Initial check.
            if (pTemperatureInputPlacements.Count > 0)
            {
                pTemperatureInputPlacements.Clear();
            }

            // All four titles here come from IntelTemperatureInNameGenerator, not literals.
            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 0,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.System1),
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 1,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.PCH),
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 2,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.CPU),
                ChipModel = dChipModel,
            });

            pTemperatureInputPlacements.Add(new TemperatureInputPlacement
            {
                Index = 4,
                Title = IntelTemperatureInNameGenerator.ToTitle(TemperatureInputTypes.VRMMOS),
                ChipModel = dChipModel,
            });
        }

        /// <summary>
        /// Appends the second chip's inputs, tagged IT8695, without clearing. It must therefore
        /// follow a first-chip builder that has already filled indices 0 to 5. A null list is
        /// ignored. Each title is whatever ToTitle returns for the type passed in.
        /// </summary>
        protected virtual void Init3TemperatureInput4IT8792(ref List<TemperatureInputPlacement> pTemperatureInputPlacements, TemperatureInputTypes temperatureIn7Type, TemperatureInputTypes temperatureIn8Type, TemperatureInputTypes temperatureIn9Type)
        {
            // Variable initial.
            TemperatureInputPlacement dTemperatureInputPlacementTemp7 = null;
            TemperatureInputPlacement dTemperatureInputPlacementTemp8 = null;
            TemperatureInputPlacement dTemperatureInputPlacementTemp9 = null;
            ChipModels dChipModel = ChipModels.IT8695;

            // Initial check.
            if (pTemperatureInputPlacements is null)
            {
                return;
            }

            // The index-6 entry is always built, and ToTitle is called even for None, but the
            // entry is added only when temperatureIn7Type is not None.
            dTemperatureInputPlacementTemp7 = new TemperatureInputPlacement
            {
                Index = 6,
                ChipModel = dChipModel,
                Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn7Type),
            };

            if (temperatureIn7Type != TemperatureInputTypes.None)
            {
                pTemperatureInputPlacements.Add(dTemperatureInputPlacementTemp7);
            }

            dTemperatureInputPlacementTemp8 = new TemperatureInputPlacement
            {
                Index = 7,
                ChipModel = dChipModel,
                Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn8Type),
            };

            // Indices 7 and 8 are added unconditionally, so this method appends either two or
            // three entries. Get passes EC_TEMP2 and System2 for them, and PCIEX4 or PCIEX8 for
            // index 6, giving three.
            pTemperatureInputPlacements.Add(dTemperatureInputPlacementTemp8);

            dTemperatureInputPlacementTemp9 = new TemperatureInputPlacement
            {
                Index = 8,
                ChipModel = dChipModel,
                Title = IntelTemperatureInNameGenerator.ToTitle(temperatureIn9Type),
            };

            // Index 8 is the last entry, so after Get the list ends at Index 8 for the four boards
            // that use this method.
            pTemperatureInputPlacements.Add(dTemperatureInputPlacementTemp9);
        }

        /// <summary>
        /// Returns true for exactly eight identifiers, the same set Get switches on. Every other
        /// identifier makes the instance unsupported.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool isSupport = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.Z590_AORUS_MASTER_CDR:
                case MotherboardGroupIdentification.Z590_AORUS_XTREME_CDR:
                case MotherboardGroupIdentification.B660_AORUS_XTREME_DDR5_CDR:
                case MotherboardGroupIdentification.X299X_AORUS_DDR4_CDR:
                case MotherboardGroupIdentification.X299X_AORUS_XTREME_DDR4_CDR:
                case MotherboardGroupIdentification.TRX40_AORUS_XTREME_DDR4_CDR:
                case MotherboardGroupIdentification.TRX40_AORUS_PRO_CDR:
                case MotherboardGroupIdentification.Z790_AORUS_MASTER_CDR:
                    // Each listed board falls through to this single assignment.
                    isSupport = true;
                    break;
                default:
                    isSupport = false;
                    break;
            }

            return isSupport;
        }
    }
}
