/*
 * Describes where the voltage inputs sit on two Super I/O chips for a set of AMD board groups, and
 * turns raw second-chip readings into values that line up with those placements. The constructor
 * checks the group against a fixed list. It then builds the placement lists once, only to record
 * how many inputs each chip has, and Get rebuilds the full list for the caller on demand. The same
 * group switch drives the placements in Get, the choices in InitVoltageInput4IT879XMGID4xxxxxxx
 * and the skipped indices in ToVoltageGain4SecondSuperIO. The counts, titles and converted values
 * only match while all three stay in step. The first chip always gets indices 0 to 6, and the
 * second chip never gets index 0 or 3.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement
{
    /// <summary>
    /// Only groups accepted by CheckSupport get any state. For every other group, each public call
    /// returns early with an empty result.
    /// </summary>
    internal class AmdAm4Ax570SeriesVoltageInputPlacementManagement : AmdBaseVoltageInputPlacementManagement
    {
        public AmdAm4Ax570SeriesVoltageInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription motherboardGroupMapping = null;
            List<VoltageInputPlacement> voltageInputs = null;

            // An unsupported group leaves every later property at its default, which is why Get
            // and ToVoltageGain check IsSupported before they switch on HealthNumber.
            IsSupported = CheckSupport(healthNumber);
            if (false == IsSupported)
            {
                return;
            }

            // GroupNumber is the enum's underlying value. It serves as the lookup key for the
            // group description read on the next line.
            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out motherboardGroupMapping);

            // VoltageInputCount comes from the group description and is kept apart from the
            // per-chip counts worked out below.
            VoltageInputCount = motherboardGroupMapping.VoltageInputCount;
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(HealthNumber);

            // This list is scratch space built only to measure the placements; it is dropped when
            // the constructor ends. The first chip always yields seven entries here.
            voltageInputs = new List<VoltageInputPlacement>();
            InitVoltageInput4IT868X(ChipModels.IT8688E, ref voltageInputs);
            FirstSuperIOVoltageInputCount = voltageInputs.Count;

            if (true == IsSecondSuperIOExist)
            {
                // The list is cleared so the second count holds only the second chip's entries.
                // That is four for the four USBC groups that pass all four types, and three for
                // At7b1283, which drops index 1.
                voltageInputs.Clear();
                InitVoltageInput4IT879XMGID4xxxxxxx(healthNumber, ChipModels.IT8792E, ref voltageInputs);
                SecondSuperIOVoltageInputCount = voltageInputs.Count;
            }
        }

        /// <summary>
        /// Fills the caller's list with both chips' placements, first chip first. A null list is
        /// left alone, and a non-null one is cleared before anything else. An unsupported group, or
        /// one matching no case, leaves the list empty.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            ChipModels modelIT8688E = ChipModels.IT8688E;
            ChipModels modelIT8792E = ChipModels.IT8792E;

            if (null == pTargetTemperatureInputPlacements)
            {
                return;
            }
            else if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (false == IsSupported)
            {
                return;
            }

            switch (HealthNumber)
            {
                // These groups have no second chip, so only the seven first-chip entries are
                // added.
                case AmdMotherboardGroupIdentification.Health_G8_XIE0_779F123B:
                case AmdMotherboardGroupIdentification.Health_G8_XIE_Default:
                    {
                        InitVoltageInput4IT868X(modelIT8688E, ref pTargetTemperatureInputPlacements);
                    }
                    break;

                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B127E:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B1283:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_717D11FE:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_7788127E:
                    {
                        InitVoltageInput4IT868X(modelIT8688E, ref pTargetTemperatureInputPlacements);
                        // The second chip's entries are appended after the first chip's seven, at
                        // indices 1, 2, 4 and 5, for eleven entries in all.
                        InitVoltageInput4IT879X(modelIT8792E, ref pTargetTemperatureInputPlacements, VoltageInputTypes.DDRVTT_Channel_AB, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VDD18, VoltageInputTypes.PM_CLDO12);
                    }
                    break;


                case AmdMotherboardGroupIdentification.Health_AMD_USBC_At7b1283:
                    {
                        InitVoltageInput4IT868X(modelIT8688E, ref pTargetTemperatureInputPlacements);
                        // Passing None drops index 1, so this group ends with ten entries.
                        InitVoltageInput4IT879X(modelIT8792E, ref pTargetTemperatureInputPlacements, VoltageInputTypes.None, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VDD18, VoltageInputTypes.PM_CLDO12);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Routes readings to the converter for the chosen chip. destinationValues is cleared
        /// first. The method returns false when destinationValues is null, when sourceValues is
        /// empty or when the group is unsupported. sourceValues must not be null, because its Count
        /// is read before any other check.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bSatisfied = false;

            if (null == destinationValues)
            {
                return bSatisfied;
            }
            else if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (0 == sourceValues.Count)
            {
                return bSatisfied;
            }
            else if (false == IsSupported)
            {
                return bSatisfied;
            }
            else if (true == bFirstSuperIO)
            {
                // ToVoltageGain4FirstSuperIO comes from the base class and receives the
                // already-cleared destination list.
                bSatisfied = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                // For the two G8_XIE groups this returns false with an empty list, because they
                // have no second chip.
                bSatisfied = ToVoltageGain4SecondSuperIO(HealthNumber, sourceValues, ref destinationValues);
            }

            return bSatisfied;
        }

        /// <summary>
        /// Appends the seven first-chip entries at indices 0 through 6, with fixed literal titles.
        /// Nothing is cleared, so a second call on the same list duplicates every entry.
        /// </summary>
        protected void InitVoltageInput4IT868X(ChipModels targetSuperIoModel, ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            ChipModels chipModel = targetSuperIoModel;

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 0, Title = "CPU Vcore", ChipModel = chipModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "+3.3V", ChipModel = chipModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "+12V", ChipModel = chipModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 3, Title = "+5V", ChipModel = chipModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VCORE SOC", ChipModel = chipModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "CPU VDDP", ChipModel = chipModel });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 6, Title = "DRAM CH(A/B)", ChipModel = chipModel });
        }
        /// <summary>
        /// Each argument fills one fixed pin index, in the order 1, 2, 4 and 5, and None skips that
        /// index. Indices 0 and 3 are never added, which matches the readings that
        /// ToVoltageGain4SecondSuperIO drops. Entries are appended without clearing the list.
        /// </summary>
        protected void InitVoltageInput4IT879X(
            ChipModels targetSuperIoModel, 
            ref List<VoltageInputPlacement> pVoltageInputPlacements, 
            VoltageInputTypes voltageInput1, 
            VoltageInputTypes voltageInput2, 
            VoltageInputTypes voltageInput4,
            VoltageInputTypes voltageInput5)
        {
            ChipModels targetSuperIoModel1 = targetSuperIoModel; ;
            VoltageInputPlacement voltageInput = null;

            if (VoltageInputTypes.None != voltageInput1)
            {
                voltageInput = new VoltageInputPlacement();
                voltageInput.Index = 1;
                voltageInput.ChipModel = targetSuperIoModel1;
                voltageInput.Title = AmdVoltageInNameGenerator.ToTitle(voltageInput1);
                pVoltageInputPlacements.Add(voltageInput);
            }

            if (VoltageInputTypes.None != voltageInput2)
            {
                VoltageInputPlacement temp = new VoltageInputPlacement();
                temp.Index = 2;
                temp.ChipModel = targetSuperIoModel1;
                temp.Title = AmdVoltageInNameGenerator.ToTitle(voltageInput2);
                pVoltageInputPlacements.Add(temp);
            }

            if (VoltageInputTypes.None != voltageInput4)
            {
                VoltageInputPlacement temp = new VoltageInputPlacement();
                temp.Index = 4;
                temp.ChipModel = targetSuperIoModel1;
                temp.Title = AmdVoltageInNameGenerator.ToTitle(voltageInput4);
                pVoltageInputPlacements.Add(temp);
            }

            if (VoltageInputTypes.None != voltageInput5)
            {
                VoltageInputPlacement temp = new VoltageInputPlacement();
                temp.Index = 5;
                temp.ChipModel = targetSuperIoModel1;
                temp.Title = AmdVoltageInNameGenerator.ToTitle(voltageInput5);
                pVoltageInputPlacements.Add(temp);
            }
        }
        /// <summary>
        /// Chooses the same second-chip arguments per group that Get passes. The constructor counts
        /// entries through this method, so a change to one must also be made in the other, or
        /// SecondSuperIOVoltageInputCount and Get's list will disagree. Any other group adds
        /// nothing.
        /// </summary>
        protected void InitVoltageInput4IT879XMGID4xxxxxxx(
            AmdMotherboardGroupIdentification healthNumber,
            ChipModels targetSuperIoModel,
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B127E:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B1283:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_717D11FE:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_7788127E:
                    {
                        InitVoltageInput4IT879X(targetSuperIoModel, ref pVoltageInputPlacements, VoltageInputTypes.DDRVTT_Channel_AB, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VDD18, VoltageInputTypes.PM_CLDO12);
                    }
                    break;

                case AmdMotherboardGroupIdentification.Health_AMD_USBC_At7b1283:
                    {
                        InitVoltageInput4IT879X(targetSuperIoModel, ref pVoltageInputPlacements, VoltageInputTypes.None, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VDD18, VoltageInputTypes.PM_CLDO12);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Seven groups are supported: the two G8_XIE groups and the five USBC groups. Every other
        /// value, Unknown included, gives false.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bSatisfied = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.Health_G8_XIE0_779F123B:
                case AmdMotherboardGroupIdentification.Health_G8_XIE_Default:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B127E:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B1283:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_717D11FE:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_7788127E:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_At7b1283:
                    {
                        bSatisfied = true;
                    }
                break;

                default:
                    {
                        bSatisfied = false;
                    }
                    break;
            }

            return bSatisfied;
        }
        /// <summary>
        /// The Unknown check returns the same false that the default branch would give. Only the
        /// five USBC groups report a second chip; the G8_XIE groups pass CheckSupport without one.
        /// </summary>
        private bool CheckSupportStatus4SecondController(AmdMotherboardGroupIdentification healthid)
        {
            bool bSatisfied = false;

            if (AmdMotherboardGroupIdentification.Unknown == healthid)
            {
                return bSatisfied;
            }

            switch (healthid)
            {
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B127E:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B1283:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_717D11FE:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_7788127E:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_At7b1283:
                    {
                        bSatisfied = true;
                    }
                    break;

                default:
                    {
                        bSatisfied = false;
                    }
                    break;
            }
            
            return bSatisfied;
        }

        /// <summary>
        /// Produces one value per second-chip placement, in index order, so the output pairs up
        /// with the placements that Get appended for the second chip.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(AmdMotherboardGroupIdentification healthid, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bSatisfied = false;
            float fVoltageValue = 0.000F;
            float data = 0F;
            if (null == destinationValues)
            {
                return bSatisfied;
            }
            else if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (0 == sourceValues.Count)
            {
                return bSatisfied;
            }

            switch (healthid)
            {
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B127E:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_778B1283:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_717D11FE:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_7788127E:
                case AmdMotherboardGroupIdentification.Health_AMD_USBC_At7b1283:
                    {
                        // Only a reading's position in sourceValues decides whether it is kept.
                        // The readings must therefore arrive in pin order, starting at index 0.
                        for (int i = 0; i < sourceValues.Count; i++)
                        {
                            // Indices 0 and 3 have no placement on this chip, so their readings
                            // are dropped.
                            switch (i)
                            {
                                case 0:
                                case 3:
                                    {
                                        continue;
                                    }
                            }

                            // At7b1283 has no index-1 placement, so that reading is dropped as
                            // well. From six readings this group gets three values, indices 2, 4
                            // and 5, instead of four.
                            if ((1 == i) && (AmdMotherboardGroupIdentification.Health_AMD_USBC_At7b1283 == healthid))
                            {
                                continue;
                            }

                            fVoltageValue = 0.000F;
                            data = sourceValues[i];
                            // A reading of zero or less is stored as 0 rather than skipped, which
                            // keeps the output aligned with the placements. A positive reading is
                            // rounded to five decimals away from zero, e.g. 1.2345678 becomes
                            // 1.23457.
                            if (data > 0)
                            {
                                fVoltageValue = Convert.ToSingle(Math.Round(data, 5, MidpointRounding.AwayFromZero));
                            }
                            destinationValues.Add(fVoltageValue);
                        }

                        // Any listed group reports success even if every reading was skipped. For
                        // example, a single reading at index 0 leaves the list empty but still
                        // returns true.
                        bSatisfied = true;
                    }
                    break;

                // A group with no second chip returns false, with destinationValues already
                // cleared.
                default:
                    {
                        bSatisfied = false;
                    }
                    break;
            }

            return bSatisfied;
        }
    }
}
