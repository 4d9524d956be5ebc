/*
 * Maps the voltage inputs of four AMD board groups onto two Super I/O chips, and converts raw
 * second-chip readings into scaled values in the same order. Each supported group has both chips.
 * The first chip always gets seven entries at indices 0 to 6. The second chip gets indices 1, 2, 4
 * and 5, with index 4 left out for XEC0_BSD. The constructor builds these lists only to count
 * them, and Get rebuilds them for the caller. ToVoltageGain4SecondSuperIO skips the same indices,
 * so each converted value lines up with one placement, and it scales two of them by a fixed ratio.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement
{
    internal class AmdAm4Ax599SeriesVoltageInputPlacementManagement : AmdBaseVoltageInputPlacementManagement
    {
        public AmdAm4Ax599SeriesVoltageInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription motherboardGroupMapping = null;
            List<VoltageInputPlacement> voltageInputs = null;
            VoltageInputTypes voltageInput = VoltageInputTypes.None;

            // For an unsupported group the constructor stops here, and later calls to Get and
            // ToVoltageGain return empty results.
            IsSupported = CheckSupport(healthNumber);
            if (false == IsSupported)
            {
                return;
            }

            // GroupNumber is the enum's underlying value. It is the key used to look up the group
            // description just below.
            GroupNumber = (UInt64)healthNumber;
            HealthNumber = healthNumber;
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out motherboardGroupMapping);

            VoltageInputCount = motherboardGroupMapping.VoltageInputCount;
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(HealthNumber);

            // This scratch list is only used to count entries per chip and is dropped when the
            // constructor ends.
            voltageInputs = new List<VoltageInputPlacement>();

            // InitVoltageInput4IT8686 clears the list itself and adds seven entries, so
            // FirstSuperIOVoltageInputCount is always 7 here.
            InitVoltageInput4IT8686(ref voltageInputs);
            FirstSuperIOVoltageInputCount = voltageInputs.Count;
            if (true == IsSecondSuperIOExist)
            {
                // XEC0_BSD has no CPU_VDD18 input, so the second chip count leaves out the index-4
                // input for that group, matching Get and the gain conversion.
                voltageInputs.Clear();
                voltageInput = AmdMotherboardGroupIdentification.Health_G8_XEC0_BSD == HealthNumber ? VoltageInputTypes.None : VoltageInputTypes.CPU_VDD18;
                InitVoltageInput4IT879X(voltageInput, ref voltageInputs);
                // The result is 4 for the other three groups and 3 for XEC0_BSD.
                SecondSuperIOVoltageInputCount = voltageInputs.Count;
            }
        }

        /// <summary>
        /// Fills the caller's list with the first chip's seven entries, followed by the second
        /// chip's entries. A null list is left alone. An unsupported group ends with an empty list
        /// after the clear.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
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
                case AmdMotherboardGroupIdentification.Health_G8_XEB0_91003002:
                case AmdMotherboardGroupIdentification.Health_G8_XEA_Default:
                case AmdMotherboardGroupIdentification.Health_G8_XEAA_91006006:
                    {
                        // The first call clears the list again and adds seven entries. The second
                        // call appends four more after them, for eleven in all.
                        InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);

                        InitVoltageInput4IT879X(VoltageInputTypes.CPU_VDD18, ref pTargetTemperatureInputPlacements);
                    }
                    break;

                case AmdMotherboardGroupIdentification.Health_G8_XEC0_BSD:
                    {
                        InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements);

                        // Passing None leaves out index 4, so this group ends with ten entries.
                        InitVoltageInput4IT879X(VoltageInputTypes.None, ref pTargetTemperatureInputPlacements);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Clears destinationValues, then routes the readings to the converter for the chosen chip.
        /// It returns false for a null destination, empty readings or an unsupported group.
        /// sourceValues must not be null, because its Count is read.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool b恒真 = false;

            if (null == destinationValues)
            {
                return b恒真;
            }
            else if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (0 == sourceValues.Count)
            {
                return b恒真;
            }
            else if (false == IsSupported)
            {
                return b恒真;
            }
            else if (true == bFirstSuperIO)
            {
                b恒真 = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                // Every supported group has a second chip, so this path yields values for all four
                // groups.
                b恒真 = ToVoltageGain4SecondSuperIO(HealthNumber, sourceValues, ref destinationValues);
            }

            return b恒真;
        }

        /// <summary>
        /// Exactly four groups are accepted, and any other value gives false.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bSatisfied = false;

            switch (healthNumber)
            {
                case AmdMotherboardGroupIdentification.Health_G8_XEB0_91003002:
                case AmdMotherboardGroupIdentification.Health_G8_XEA_Default:
                case AmdMotherboardGroupIdentification.Health_G8_XEAA_91006006:
                case AmdMotherboardGroupIdentification.Health_G8_XEC0_BSD:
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
        /// All four supported groups also report a second chip, so IsSecondSuperIOExist is true
        /// whenever the constructor gets this far. The Unknown check returns the same false that
        /// the default branch would.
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
                case AmdMotherboardGroupIdentification.Health_G8_XEB0_91003002:
                case AmdMotherboardGroupIdentification.Health_G8_XEA_Default:
                case AmdMotherboardGroupIdentification.Health_G8_XEAA_91006006:
                case AmdMotherboardGroupIdentification.Health_G8_XEC0_BSD:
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
        /// Builds the first chip's seven entries, all tagged IT8688E, with titles from
        /// AmdVoltageInNameGenerator. Unlike the second-chip helper, it clears the list first, so
        /// it must run before any second-chip entries are appended. A null list adds nothing.
        /// </summary>
        private void InitVoltageInput4IT8686(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement voltageInput1 = null;
            VoltageInputPlacement voltageInput2 = null;
            VoltageInputPlacement voltageInput3 = null;
            VoltageInputPlacement voltageInput4 = null;
            VoltageInputPlacement voltageInput5 = null;
            VoltageInputPlacement voltageInput6 = null;
            VoltageInputPlacement voltageInput7 = null;
            ChipModels targetChipModel = ChipModels.IT8688E;

            if (null == pVoltageInputPlacements)
            {
                return;
            }
            else if (pVoltageInputPlacements.Count > 0)
            {
                pVoltageInputPlacements.Clear();
            }

            voltageInput1 = new VoltageInputPlacement();
            voltageInput1.Index = 0;
            voltageInput1.ChipModel = targetChipModel;
            voltageInput1.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(voltageInput1);

            voltageInput2 = new VoltageInputPlacement();
            voltageInput2.Index = 1;
            voltageInput2.ChipModel = targetChipModel;
            voltageInput2.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(voltageInput2);

            voltageInput3 = new VoltageInputPlacement();
            voltageInput3.Index = 2;
            voltageInput3.ChipModel = targetChipModel;
            voltageInput3.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(voltageInput3);

            voltageInput4 = new VoltageInputPlacement();
            voltageInput4.Index = 3;
            voltageInput4.ChipModel = targetChipModel;
            voltageInput4.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pVoltageInputPlacements.Add(voltageInput4);

            voltageInput5 = new VoltageInputPlacement();
            voltageInput5.Index = 4;
            voltageInput5.ChipModel = targetChipModel;
            voltageInput5.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_CD);
            pVoltageInputPlacements.Add(voltageInput5);

            voltageInput6 = new VoltageInputPlacement();
            voltageInput6.Index = 5;
            voltageInput6.ChipModel = targetChipModel;
            voltageInput6.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCoreSoc);
            pVoltageInputPlacements.Add(voltageInput6);

            voltageInput7 = new VoltageInputPlacement();
            voltageInput7.Index = 6;
            voltageInput7.ChipModel = targetChipModel;
            voltageInput7.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB);
            pVoltageInputPlacements.Add(voltageInput7);
        }
        /// <summary>
        /// Appends the second chip's entries without clearing the list. Indices 1, 2 and 5 are
        /// always added, and index 4 is added only when voltageInput4 is CPU_VDD18.
        /// </summary>
        private void InitVoltageInput4IT879X(
            VoltageInputTypes voltageInput4,
            ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement voltageInput1 = null;
            VoltageInputPlacement voltageInput2 = null;
            VoltageInputPlacement voltageInput3 = null;
            VoltageInputPlacement voltageInput5 = null;
            ChipModels targetSuperIoModel = ChipModels.IT8792E;

            if (null == pVoltageInputPlacements)
            {
                return;
            }

            voltageInput1 = new VoltageInputPlacement();
            voltageInput1.Index = 1;
            voltageInput1.ChipModel = targetSuperIoModel;
            voltageInput1.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.DDRVPP_Channel_AB);
            pVoltageInputPlacements.Add(voltageInput1);

            voltageInput2 = new VoltageInputPlacement();
            voltageInput2.Index = 2;
            voltageInput2.ChipModel = targetSuperIoModel;
            voltageInput2.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_Core);
            pVoltageInputPlacements.Add(voltageInput2);

            // Any value other than CPU_VDD18, None included, leaves voltageInput3 null, so no
            // index-4 entry is added.
            switch (voltageInput4)
            {
                case VoltageInputTypes.CPU_VDD18:
                    {
                        voltageInput3 = new VoltageInputPlacement();
                        voltageInput3.Index = 4;
                        voltageInput3.ChipModel = targetSuperIoModel;
                        voltageInput3.Title = AmdVoltageInNameGenerator.ToTitle(voltageInput4);
                    }
                    break;

                default:
                    break;
            }

            if (null != voltageInput3)
            {
                pVoltageInputPlacements.Add(voltageInput3);
            }

            voltageInput5 = new VoltageInputPlacement();
            voltageInput5.Index = 5;
            voltageInput5.ChipModel = targetSuperIoModel;
            voltageInput5.Title = AmdVoltageInNameGenerator.ToTitle(VoltageInputTypes.DDRVPP_Channel_CD);
            pVoltageInputPlacements.Add(voltageInput5);
        }

        /// <summary>
        /// Produces one value per second-chip placement. The result is true only when at least one
        /// value was added, so a group outside the switch, or readings that hold only indices 0 and
        /// 3, give false.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(AmdMotherboardGroupIdentification groupID, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bSatisfied = false;
            float fGainRatio = 1.649f;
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

            switch (groupID)
            {
                case AmdMotherboardGroupIdentification.Health_G8_XEB0_91003002:
                case AmdMotherboardGroupIdentification.Health_G8_XEA_Default:
                case AmdMotherboardGroupIdentification.Health_G8_XEAA_91006006:
                case AmdMotherboardGroupIdentification.Health_G8_XEC0_BSD:
                    {
                        // Only a reading's position in sourceValues decides how it is handled, so
                        // readings must arrive in pin order starting at index 0.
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

                            // XEC0_BSD has no index-4 placement. From six readings this group gets
                            // three values, indices 1, 2 and 5, while the other groups get four.
                            if ((4 == i) && (AmdMotherboardGroupIdentification.Health_G8_XEC0_BSD == groupID))
                            {
                                continue;
                            }

                            fVoltageValue = 0.000F;
                            data = sourceValues[i];
                            // A reading of zero or less is stored as 0 without scaling, which
                            // keeps the output aligned with the placements.
                            if (data > 0)
                            {
                                // Indices 1 and 5 are multiplied by the gain ratio, e.g. 1.2
                                // becomes 1.9788. Every other kept index passes through unchanged.
                                switch (i)
                                {
                                    case 1:
                                    case 5:
                                        {
                                            fVoltageValue = data * fGainRatio;
                                        }
                                        break;

                                    default:
                                        {
                                            fVoltageValue = data;
                                        }
                                        break;
                                }
                                // The scaled value is rounded to five decimals away from zero,
                                // e.g. 1.2345678 becomes 1.23457.
                                fVoltageValue = Convert.ToSingle(Math.Round(fVoltageValue, 5, MidpointRounding.AwayFromZero));
                            }
                            destinationValues.Add(fVoltageValue);
                        }
                    }
                    break;
            }

            // Success depends only on whether any value was added, so every path that reaches this
            // line decides its result here.
            bSatisfied = destinationValues.Count > 0;
            return bSatisfied;
        }
    }
}
