/*
 * Maps a motherboard group identifier to the voltage inputs read from an IT8686E Super I/O chip
 * and, on some boards, from a second IT879X chip, and rescales readings taken from that second
 * chip. Each class decides once in its constructor whether the identifier is in its list, records
 * the input counts the base class exposes, and rebuilds the placement list on demand in Get.
 * ToVoltageGain sends a batch of raw readings either to the first-chip conversion in the base
 * class or to the second-chip conversion here, which drops two channels and scales one. The two
 * classes share the same placement tables and conversion. They differ in which identifiers they
 * accept, and the 300-series class also resolves a processor code name before it looks up its
 * group description.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.Processor;
using Norrano.Processor.Intel;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// Handles eight _98C_ group identifiers; four of them also carry the IT879X chip.
    /// </summary>
    internal class Intel200SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        // Methods
        public Intel200SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription groupDescription;
            List<VoltageInputPlacement> pTargetTemperatureInputPlacements;
            base.IsSupported = this.CheckSupport(healthNumber);
            if (base.IsSupported)
            {
                // GroupNumber is the enum's numeric value, which is the form
                // MotherboardGroupBasicParser.ToDescription takes.
                base.GroupNumber = (ulong)healthNumber;
                base.HealthNumber = healthNumber;
                MotherboardGroupBasicParser.ToDescription(base.GroupNumber, out groupDescription);
                base.VoltageInputCount = groupDescription.VoltageInputCount;
                // This flag decides whether the IT879X count below is filled in; on single-chip
                // boards SecondSuperIOVoltageInputCount is never assigned here.
                base.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(base.HealthNumber);
                // The scratch list exists only to count entries: the IT8686E table adds 7, so
                // FirstSuperIOVoltageInputCount becomes 7.
                pTargetTemperatureInputPlacements = new List<VoltageInputPlacement>();
                this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                base.FirstSuperIOVoltageInputCount = pTargetTemperatureInputPlacements.Count;
                if (base.IsSecondSuperIOExist)
                {
                    // Clearing before the second fill keeps this count at the IT879X table's 4
                    // entries instead of 11.
                    pTargetTemperatureInputPlacements.Clear();
                    this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    base.SecondSuperIOVoltageInputCount = pTargetTemperatureInputPlacements.Count;
                }
            }
        }

        /// <summary>
        /// Rebuilds the caller's list from scratch on every call rather than caching it; a null
        /// list is ignored without an error.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }
            // The list is emptied before the support check, so an unsupported instance hands back
            // an empty list rather than stale entries.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }
            if (!base.IsSupported)
            {
                return;
            }
            // Dual-chip boards get 11 entries, the 7 IT8686E ones followed by the 4 IT879X ones;
            // single-chip boards get the 7 only. The default branch leaves the list empty, but
            // HealthNumber is only set for identifiers CheckSupport accepted, and all of those
            // appear in one of the two groups.
            switch (base.HealthNumber)
            {
                case MotherboardGroupIdentification._98C_8688_2:
                case MotherboardGroupIdentification._98C_8688_3:
                case MotherboardGroupIdentification._98C_8693_1:
                case MotherboardGroupIdentification._98C_8693_2:
                {
                    this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    break;
                }
                case MotherboardGroupIdentification._98C_8686_2:
                case MotherboardGroupIdentification._98C_8686_3:
                case MotherboardGroupIdentification._98C_8688_1:
                case MotherboardGroupIdentification._98C_8688_4:
                {
                    this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Apart from a null destination, every early false return here leaves destinationValues
        /// empty, because it is cleared before any other check. sourceValues is read without a null
        /// check, so callers must pass a list.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult; 

            bResult = false;
            if (destinationValues == null)
            {
                return bResult;
            }
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }
            if (sourceValues.Count == 0)
            {
                return bResult;
            }
            if (!base.IsSupported)
            {
                return bResult;
            }
            // The flag picks the chip: true goes to ToVoltageGain4FirstSuperIO in the base class,
            // false to the IT879X conversion below, which returns false on boards without that
            // chip.
            if (bFirstSuperIO)
            {
                bResult = this.ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
                return bResult;
            }
            bResult = this.ToVoltageGain4SecondSuperIO(sourceValues, ref destinationValues);
            return bResult;
        }

        /// <summary>
        /// Accepts exactly the eight _98C_ identifiers that Get handles; its result gates the whole
        /// constructor.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bSupported;

            bSupported = false;
            switch (healthNumber)
            {
                case MotherboardGroupIdentification._98C_8686_2:
                case MotherboardGroupIdentification._98C_8686_3:
                case MotherboardGroupIdentification._98C_8688_1:
                case MotherboardGroupIdentification._98C_8688_4:
                case MotherboardGroupIdentification._98C_8688_2:
                case MotherboardGroupIdentification._98C_8688_3:
                case MotherboardGroupIdentification._98C_8693_1:
                case MotherboardGroupIdentification._98C_8693_2:
                {
                    bSupported = true;
                    break;
                }
                default:
                {
                    bSupported = false;
                    break;
                }
            }
            return bSupported;
        }

        /// <summary>
        /// True for the four identifiers whose Get output includes the IT879X table; UNKONWN and
        /// every other value give false.
        /// </summary>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            bool bSupported; 
            bSupported = false;
            if (healthid == MotherboardGroupIdentification.UNKONWN)
            {
                return bSupported;
            }
            switch (healthid)
            {
                case MotherboardGroupIdentification._98C_8688_2:
                case MotherboardGroupIdentification._98C_8688_3:
                case MotherboardGroupIdentification._98C_8693_1:
                case MotherboardGroupIdentification._98C_8693_2:
                {
                    bSupported = true;
                    break;
                }
                default:
                {
                    bSupported = false;
                    break;
                }
            }
            return bSupported;
        }

        /// <summary>
        /// Adds seven placements for IT8686E channels 0 to 6 in channel order. The list is appended
        /// to, not cleared, so Get can follow it with the IT879X table.
        /// </summary>
        private void InitVoltageInput4IT8686(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 0,
                Title = "CPU Vcore",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 1,
                Title = "+3.3V",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 2,
                Title = "+12V",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 3,
                Title = "+5V",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 4,
                Title = "CPU VAXG",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 5,
                Title = "CPU VCCSA",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 6,
                Title = "DRAM CH(A/B)",
                ChipModel = ChipModels.IT8686E
            });
        }

        /// <summary>
        /// Adds four placements for IT879X channels 1, 2, 4 and 5. Channels 0 and 3 are absent,
        /// matching the channels ToVoltageGain4SecondSuperIO drops, so its outputs line up with
        /// these entries in order.
        /// </summary>
        private void InitVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 1,
                Title = "DDRVTT CH(A/B)",
                ChipModel = ChipModels.IT879X
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 2,
                Title = "PCH Core",
                ChipModel = ChipModels.IT879X
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 4,
                Title = "CPU VCCIO",
                ChipModel = ChipModels.IT879X
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 5,
                Title = "DDRVPP CH(A/B)",
                ChipModel = ChipModels.IT879X
            });
        }


        /// <summary>
        /// Turns raw IT879X readings into output values. Channels 0 and 3 are skipped, channel 5 is
        /// multiplied by the gain, and the other channels pass through unchanged; each kept value
        /// is rounded to five decimals. Example: six readings [x, 0.7, 1.1, y, 1.2, 1.0] give [0.7,
        /// 1.1, 1.2, 1.649], one value per IT879X placement.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult;
            int index;
            float gain;
            float sourceValue;
            float gainedValue;
            float roundedValue;

            bResult = false;
            gain = 1.649f;
            sourceValue = 0f;
            gainedValue = 0f;
            roundedValue = 0f;
            if (destinationValues == null)
            {
                return bResult;
            }
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }
            if (sourceValues.Count == 0)
            {
                return bResult;
            }
            // Repeats the dual-chip identifier check, so on single-chip boards the result is false
            // and destinationValues stays empty.
            MotherboardGroupIdentification healthNumber = base.HealthNumber;
            if ((healthNumber == MotherboardGroupIdentification._98C_8688_2) || 
                (healthNumber == MotherboardGroupIdentification._98C_8688_3) ||
                (healthNumber == MotherboardGroupIdentification._98C_8693_1) ||
                (healthNumber == MotherboardGroupIdentification._98C_8693_2))
            {
                bResult = true;
                // The loop covers every source index, so readings past index 5 are passed through
                // unscaled. Fewer than six readings simply produce fewer outputs; for example,
                // three readings yield only channels 1 and 2.
                for (index = 0; index < sourceValues.Count; index++)
                {
                    switch (index)
                    {
                        case 0:
                        case 3:
                        {
                            break;
                        }
                        default:
                        {
                            // Both values are reset on each pass so nothing carries over from the
                            // previous channel.
                            roundedValue = 0f;
                            gainedValue = 0f;
                            sourceValue = sourceValues[index];
                            if (index == 5)
                            {
                                gainedValue = sourceValue * gain;
                            }
                            else
                            {
                                gainedValue = sourceValue;
                            }
                            // Zero or negative results are stored as 0 rather than skipped, so
                            // each kept channel still occupies its slot and the output stays
                            // aligned with the placements.
                            if (gainedValue > 0f)
                            {
                                // Rounding goes through double with midpoints away from zero and
                                // then back to float; for example, a channel-5 reading of 2.0
                                // gives 3.298.
                                roundedValue = Convert.ToSingle(Math.Round((double)gainedValue, 5, MidpointRounding.AwayFromZero));
                            }
                            destinationValues.Add(roundedValue);
                            break;
                        }
                    }
                }
            }
            return bResult;
        }
    }

    /// <summary>
    /// Handles the _302_, _310_ and _309_ group identifiers; only _302_8688_2 and _310_8688_2 carry
    /// the IT879X chip.
    /// </summary>
    internal class Intel300SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        // Methods
        public Intel300SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber) : this(healthNumber, 0)
        {
        }

        /// <summary>
        /// Follows the same sequence as the 200-series constructor, except that the group
        /// description also depends on processor code name and socket type, so VoltageInputCount
        /// can differ between processors on the same board.
        /// </summary>
        public Intel300SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName)
        {
            IntelCodeNames codeName;
            MotherboardGroupIdentificationDescription description; 
            List<VoltageInputPlacement> pTargetTemperatureInputPlacements;
            ProcessorVendors vendor;
            uint processorId;
            IntelSocketTypes socketType;

            vendor = ProcessorVendors.Intel;
            processorId = 0;
            codeName = 0;
            socketType = 0;
            base.IsSupported = this.CheckSupport(healthNumber);
            if (base.IsSupported)
            {
                base.GroupNumber = (ulong)healthNumber;
                base.HealthNumber = healthNumber;
                // With no code name supplied, the processor ID from
                // ProcessorInterpretor.GetManuature is parsed into both code name and socket type;
                // otherwise only the socket type is derived from the given name. Either way,
                // ProcessorCodeName is stored before the description lookup uses the same code
                // name.
                if (processorCodeName == 0)
                {
                    ProcessorInterpretor.GetManuature(out vendor, out processorId);
                    IntelCPUParser.ToCodeName(processorId, out codeName, out socketType);
                }
                else
                {
                    codeName = processorCodeName;
                    IntelCPUParser.ToSocketType(processorCodeName, out socketType);
                }
                base.ProcessorCodeName = codeName;
                // Unlike the 200-series lookup, this description is keyed by the group number
                // together with code name and socket type.
                MotherboardGroupParser.GetDescription(base.GroupNumber, codeName, socketType, out description);
                base.VoltageInputCount = description.VoltageInputCount;
                base.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(base.HealthNumber);
                // Uses the same counting scheme as the 200-series constructor: 7 for the IT8686E,
                // then 4 for the IT879X after the list is cleared.
                pTargetTemperatureInputPlacements = new List<VoltageInputPlacement>();
                this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                base.FirstSuperIOVoltageInputCount = pTargetTemperatureInputPlacements.Count;
                if (base.IsSecondSuperIOExist)
                {
                    pTargetTemperatureInputPlacements.Clear();
                    this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    base.SecondSuperIOVoltageInputCount = pTargetTemperatureInputPlacements.Count;
                }
            }
        }

        /// <summary>
        /// Has the same contract as the 200-series Get: a null list is ignored, the list is emptied
        /// first, the two dual-chip identifiers get 11 entries and the seven single-chip ones get
        /// 7.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }
            if (!base.IsSupported)
            {
                return;
            }
            switch (base.HealthNumber)
            {
                case MotherboardGroupIdentification._302_8688_2:
                case MotherboardGroupIdentification._310_8688_2:
                {
                    this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements);
                    break;
                }
                case MotherboardGroupIdentification._302_8686_2:
                case MotherboardGroupIdentification._302_8686_3:
                case MotherboardGroupIdentification._302_8688_3:
                case MotherboardGroupIdentification._302_8688_4:
                case MotherboardGroupIdentification._310_8688_1:
                case MotherboardGroupIdentification._310_8688_3:
                case MotherboardGroupIdentification._309_8688_1:
                {
                    this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);
                    break;
                }
                default:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Has the same routing and the same empty-on-early-failure behavior as the 200-series
        /// ToVoltageGain.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult; 
            bResult = false;
            if (destinationValues == null)
            {
                return bResult;
            }
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }
            if (sourceValues.Count == 0)
            {
                return bResult;
            }
            if (!base.IsSupported)
            {
                return bResult;
            }
            if (bFirstSuperIO)
            {
                bResult = this.ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
                return bResult;
            }
            bResult = this.ToVoltageGain4SecondSuperIO(sourceValues, ref destinationValues);
            return bResult;
        }

        /// <summary>
        /// Accepts the nine identifiers that Get handles; _309_8688_1 is supported but has a single
        /// chip.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool bSupported;

            bSupported = false;
            switch (healthNumber)
            {
                case MotherboardGroupIdentification._302_8686_2:
                case MotherboardGroupIdentification._302_8686_3:
                case MotherboardGroupIdentification._302_8688_3:
                case MotherboardGroupIdentification._302_8688_4:
                case MotherboardGroupIdentification._310_8688_1:
                case MotherboardGroupIdentification._310_8688_3:
                case MotherboardGroupIdentification._302_8688_2:
                case MotherboardGroupIdentification._310_8688_2:
                case MotherboardGroupIdentification._309_8688_1:
                {
                    bSupported = true;
                    break;
                }
                default:
                {
                    bSupported = false;
                    break;
                }
            }
            return bSupported;
        }

        /// <summary>
        /// True only for _302_8688_2 and _310_8688_2; UNKONWN and every other value give false.
        /// </summary>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            bool bSupported; 

            bSupported = false;
            if (healthid == MotherboardGroupIdentification.UNKONWN)
            {
                return bSupported;
            }
            if ((healthid == MotherboardGroupIdentification._302_8688_2) || (healthid == MotherboardGroupIdentification._310_8688_2))
            {
                bSupported = true;
            }
            else
            {
                bSupported = false;
            }
            return bSupported;
        }

        /// <summary>
        /// Adds the same seven IT8686E placements for channels 0 to 6, appended without clearing so
        /// the IT879X table can follow.
        /// </summary>
        private void InitVoltageInput4IT8686(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 0,
                Title = "CPU Vcore",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 1,
                Title = "+3.3V",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 2,
                Title = "+12V",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 3,
                Title = "+5V",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 4,
                Title = "CPU VAXG",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 5,
                Title = "CPU VCCSA",
                ChipModel = ChipModels.IT8686E
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 6,
                Title = "DRAM CH(A/B)",
                ChipModel = ChipModels.IT8686E
            });
        }

        /// <summary>
        /// Adds the same four IT879X placements at channels 1, 2, 4 and 5, aligned with the
        /// channels the conversion keeps.
        /// </summary>
        private void InitVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {

            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 1,
                Title = "DDRVTT CH(A/B)",
                ChipModel = ChipModels.IT879X
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 2,
                Title = "PCH Core",
                ChipModel = ChipModels.IT879X
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 4,
                Title = "CPU VCCIO",
                ChipModel = ChipModels.IT879X
            });
            pVoltageInputPlacements.Add(new VoltageInputPlacement()
            {
                Index = 5,
                Title = "DDRVPP CH(A/B)",
                ChipModel = ChipModels.IT879X
            });
        }

        /// <summary>
        /// Performs the same conversion as the 200-series version, restricted to the two dual-chip
        /// identifiers: channels 0 and 3 are dropped, channel 5 is scaled by the gain, positive
        /// values are rounded to five decimals and non-positive ones are stored as 0.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult;
            int index;
            float gain;
            float sourceValue;
            float gainedValue;
            float roundedValue;

            bResult = false;
            gain = 1.649f;
            sourceValue = 0f;
            gainedValue = 0f;
            roundedValue = 0f;
            if (destinationValues == null)
            {
                return bResult;
            }
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }
            if (sourceValues.Count == 0)
            {
                return bResult;
            }
            MotherboardGroupIdentification healthNumber = base.HealthNumber;
            if ((healthNumber == MotherboardGroupIdentification._302_8688_2) ||
                (healthNumber == MotherboardGroupIdentification._310_8688_2))
            {
                bResult = true;
                // Every source index is visited, so output length is the source count minus
                // however many of indexes 0 and 3 are present; six readings give four values.
                for (index = 0; index < sourceValues.Count; index++)
                {
                    switch (index)
                    {
                        case 0:
                        case 3:
                        {
                            break;
                        }
                        default:
                        {
                            roundedValue = 0f;
                            gainedValue = 0f;
                            sourceValue = sourceValues[index];
                            if (index == 5)
                            {
                                gainedValue = sourceValue * gain;
                            }
                            else
                            {
                                gainedValue = sourceValue;
                            }
                            // A non-positive reading leaves roundedValue at the 0 set above, and
                            // that 0 is still appended.
                            if (gainedValue > 0f)
                            {
                                roundedValue = Convert.ToSingle(Math.Round((double)gainedValue, 5, MidpointRounding.AwayFromZero));
                            }
                            destinationValues.Add(roundedValue);
                            break;
                        }
                    }
                }
            }
            return bResult;
        }
    }
}
