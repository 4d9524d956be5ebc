/*
 * Describes the voltage inputs of a fixed list of AMD board group numbers that use one or two
 * Super I/O chips, and converts raw readings from those chips into volts. The constructor decides
 * whether the group is supported. For a supported group, it records the group number and counts
 * each chip's inputs by building throwaway placement lists. Get rebuilds the placements into the
 * caller's list, choosing one of three layouts by group number, and ToVoltageGain scales a reading
 * list for either chip. Every public method checks IsSupported, so none of them does any work
 * unless the constructor accepted the group.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement
{
    internal class AmdAm5Ax870SeriesVoltageInputPlacementManagement : AmdBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// An unsupported group returns right away, leaving GroupNumber, HealthNumber and all the
        /// counts at their defaults.
        /// </summary>
        public AmdAm5Ax870SeriesVoltageInputPlacementManagement(AmdMotherboardGroupIdentification healthNumber)
        {
            #region Data
            MotherboardGroupIdentificationBasicDescription mbDescription = null;

            List<VoltageInputPlacement> firstSuperIOVoltageInputPlacements = null;
            // These chip models only label the counting lists built below; Get uses its own models
            // for the placements it returns.
            ChipModels firstSuperIOModel = ChipModels.IT8689E;
            VoltageInputTypes sixthVoltageInputType = VoltageInputTypes.CPU_VDDIO_MEM;
            ChipModels secondSuperIOModel = ChipModels.IT8792E;
            #endregion

            #region Step 1: Initial Class Data
            IsSupported = CheckSupport(healthNumber);
            if (IsSupported == false)
            {
                return;
            }

            // GroupNumber and HealthNumber hold the same group value, one as ulong and one as the
            // enum type.
            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;

            // The parsed description supplies the total input count for the board group, separate
            // from the per-chip counts computed below.
            MotherboardGroupBasicParser.ToDescription(GroupNumber, out mbDescription);
            VoltageInputCount = mbDescription.VoltageInputCount;

            // True for exactly the group numbers for which Get adds second-chip placements, so the
            // second count stays 0 for all other groups.
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(HealthNumber);
            #endregion

            #region Step 2: InitVoltageInput4IT879X
            firstSuperIOVoltageInputPlacements = new List<VoltageInputPlacement>();
            // Because this method is virtual, a derived class's override runs here during
            // construction and decides this count; the version shown adds seven entries when the
            // sixth type is not None.
            InitVoltageInput4IT868X(firstSuperIOModel, sixthVoltageInputType, ref firstSuperIOVoltageInputPlacements);
            // Only the count is kept; the list itself is discarded.
            FirstSuperIOVoltageInputCount = firstSuperIOVoltageInputPlacements.Count;

            if (IsSecondSuperIOExist == true)
            {
                List<VoltageInputPlacement> secondSuperIOVoltageInputPlacements = new List<VoltageInputPlacement>();
                // The 0x....0908 group numbers place one second-chip input in Get; the others place three.
                if (((ulong)HealthNumber & 0xFFFF) == 0x0908)
                {
                    Init1VoltageInput4IT879X(secondSuperIOModel, ref secondSuperIOVoltageInputPlacements);
                }
                else
                {
                    Init3VoltageInput4IT879X(secondSuperIOModel, ref secondSuperIOVoltageInputPlacements);
                }
                // A separate list holds the second chip's placements, so this is its count alone.
                SecondSuperIOVoltageInputCount = secondSuperIOVoltageInputPlacements.Count;
            }

            #endregion
        }

        /// <summary>
        /// Fills the caller's list with the supported group's placements: the first chip's inputs
        /// always come first, followed by three, one or no second-chip inputs depending on the
        /// group. A null list is ignored, and an existing list is emptied first, so an unsupported
        /// group leaves it empty. Example: a group ending in 090A yields seven first-chip entries
        /// and then entries at indexes 2, 4 and 5 of the second chip, ten in all.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            #region Data
            ChipModels firstSuperIOModel = ChipModels.IT8696E; // 34454 (0x8696)
            ChipModels secondSuperIOModel = ChipModels.IT87952E; // 34453 (0x8695)
            const VoltageInputTypes VOLTAGE_INPUT_TYPE_6 = VoltageInputTypes.CPU_VDDIO_MEM;
            #endregion

            #region Initial the output target
            if (pTargetTemperatureInputPlacements == null)
            {
                return;
            }

            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }
            #endregion

            if (this.IsSupported == false)
            {
                return;
            }

            // Every group that CheckSupport accepts appears in exactly one of these three case
            // sets, so each supported group gets one of the three layouts.
            switch ((ulong)HealthNumber)
            {
                case 0xA008090A:
                case 0xA00A090A:
                case 0xA00B090A:
                case 0xA00C090A:
                case 0xA108090A:
                case 0xA10A090A:
                case 0xA208090A:
                case 0xA20A090A:
                case 0xA308090A:
                case 0xA408090A:
                    {
                        InitVoltageInput4IT868X(firstSuperIOModel, VOLTAGE_INPUT_TYPE_6, ref pTargetTemperatureInputPlacements);
                        Init3VoltageInput4IT879X(secondSuperIOModel, ref pTargetTemperatureInputPlacements);
                        break;
                    }

                case 0xA0080908:
                case 0xA00A0908:
                case 0xA00C0908:
                case 0xA10C0908:
                case 0xA3080908:
                    {
                        InitVoltageInput4IT868X(firstSuperIOModel, VOLTAGE_INPUT_TYPE_6, ref pTargetTemperatureInputPlacements);
                        Init1VoltageInput4IT879X(secondSuperIOModel, ref pTargetTemperatureInputPlacements);
                        break;
                    }

                // These groups have no second chip, as CheckSupportStatus4SecondController also
                // reports, so only the first chip's inputs are listed.
                case 0xA0030507:
                case 0xA0030607:
                case 0xA0040507:
                case 0xA0040607:
                case 0xA0050507:
                case 0xA0050607:
                case 0xA0060507:
                case 0xA0060607:
                case 0xA1030507:
                case 0xA1040507:
                case 0xA1060507:
                case 0xA2040507:
                    {
                        InitVoltageInput4IT868X(firstSuperIOModel, VOLTAGE_INPUT_TYPE_6, ref pTargetTemperatureInputPlacements);
                        break;
                    }
            }
        }

        /// <summary>
        /// Converts raw readings to volts for the first or the second chip. It returns false with
        /// an emptied destination when the destination is null, the source is empty or the group is
        /// unsupported; otherwise it returns the result of the chip-specific conversion.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult = false;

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

            if (this.IsSupported == false)
            {
                return bResult;
            }

            if (bFirstSuperIO == true)
            {
                bResult = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                // The second-chip conversion also needs the group number, because the group
                // decides whether any values are produced.
                bResult = ToVoltageGain4SecondSuperIO(HealthNumber, sourceValues, ref destinationValues);
            }

            return bResult;
        }

        /// <summary>
        /// Appends the first chip's six fixed inputs at indexes 0 to 5, plus a seventh at index 6
        /// titled from voltageInput6 unless that type is None. It adds to the list without clearing
        /// it, so callers clear the list first when they need a fresh one.
        /// </summary>
        protected virtual void InitVoltageInput4IT868X(ChipModels targetSuperIoModel, VoltageInputTypes voltageInput6, ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            #region Data
            ChipModels currentSuperIoModel = targetSuperIoModel;

            VoltageInputPlacement constVoltageInputPlacement = null;
            #endregion

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 0, Title = "CPU Vcore", ChipModel = currentSuperIoModel });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "+3.3V", ChipModel = currentSuperIoModel });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "+12V", ChipModel = currentSuperIoModel });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 3, Title = "+5V", ChipModel = currentSuperIoModel });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VCORE SOC", ChipModel = currentSuperIoModel });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "CPU VCORE MISC", ChipModel = currentSuperIoModel });

            if (voltageInput6 != VoltageInputTypes.None)
            {
                constVoltageInputPlacement = new VoltageInputPlacement();
                constVoltageInputPlacement.Index = 6;
                constVoltageInputPlacement.Title = AmdVoltageInNameGenerator.ToTitle(voltageInput6);
                constVoltageInputPlacement.ChipModel = currentSuperIoModel;

                pVoltageInputPlacements.Add(constVoltageInputPlacement);
            }
        }

        /// <summary>
        /// Appends the second chip's inputs at indexes 2, 4 and 5, which are the same source
        /// positions that ToVoltageGain4SecondSuperIO keeps from a reading list.
        /// </summary>
        protected void Init3VoltageInput4IT879X(ChipModels targetSuperIoModel, ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            #region Data
            ChipModels currentSuperIoModel = targetSuperIoModel;
            #endregion

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "PM VCC18", ChipModel = currentSuperIoModel });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VDD18", ChipModel = currentSuperIoModel });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "PM VDD1V", ChipModel = currentSuperIoModel });
        }

        protected void Init2VoltageInput4IT879X(ChipModels targetSuperIoModel, ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            #region Data
            ChipModels currentSuperIoModel = targetSuperIoModel;
            #endregion

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "PM VCC18", ChipModel = currentSuperIoModel });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VDD18", ChipModel = currentSuperIoModel });
        }

        /// <summary>
        /// Appends only the second chip's index 2 input.
        /// </summary>
        protected void Init1VoltageInput4IT879X(ChipModels targetSuperIoModel, ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            #region Data
            ChipModels currentSuperIoModel = targetSuperIoModel;
            #endregion

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "PM VCC18", ChipModel = currentSuperIoModel });
        }


        /// <summary>
        /// Turns first-chip readings into volts position by position, so output index i always
        /// matches source index i. Positions 1, 2 and 3 are multiplied by the factors below and all
        /// other positions pass through unchanged. Any reading or product that is not positive
        /// becomes 0, and results are rounded to five decimals.
        /// </summary>
        protected override bool ToVoltageGain4FirstSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult = false;

            const float k12Voltage = 6.0f;
            const float k3_3Voltage = 1.649f;
            const float k5Voltage = 2.5f;

            float originalValue = 0.0f;
            float multipliedValue = 0.0f;
            float destinationValue = 0.0f;

            int numberOfSource = 0;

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

            numberOfSource = sourceValues.Count;

            try
            {
                for (int index = 0; index < numberOfSource; index++)
                {
                    destinationValue = 0.0f;
                    multipliedValue = 0.0f;

                    originalValue = sourceValues[index];
                    // Example: a raw 2.0 at index 2 gives 2.0 * 6.0 = 12.0, a raw 2.0 at index 1
                    // gives 3.298, and a raw -0.1 at any index gives 0.
                    if (originalValue > 0.0f)
                    {
                        switch (index)
                        {
                            case 1: // +3.3V
                                {
                                    multipliedValue = originalValue * k3_3Voltage;
                                    break;
                                }
                            case 2: // +12V
                                {
                                    multipliedValue = originalValue * k12Voltage;
                                    break;
                                }
                            case 3: // +5V
                                {
                                    multipliedValue = originalValue * k5Voltage;
                                    break;
                                }
                            default:
                                {
                                    multipliedValue = originalValue;
                                    break;
                                }
                        }

                        if (multipliedValue > 0.0f)
                        {
                            destinationValue = Convert.ToSingle(Math.Round(multipliedValue, 5, MidpointRounding.AwayFromZero));
                        }
                    }

                    destinationValues.Add(destinationValue);
                }

                bResult = true;
            }
            catch
            {
                // A failure partway through the loop returns false but leaves the values already
                // added in the destination.
                bResult = false;
            }


            return bResult;
        }

        /// <summary>
        /// Lists every group number this class handles; any other value, including 0, makes the
        /// object unsupported.
        /// </summary>
        private bool CheckSupport(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bResult = false;
            switch ((ulong)healthNumber)
            {
                case 0xA0030507:
                case 0xA0030607:
                case 0xA0040507:
                case 0xA0040607:
                case 0xA0050507:
                case 0xA0050607:
                case 0xA0060507:
                case 0xA0060607:
                case 0xA0080908:
                case 0xA008090A:
                case 0xA00A0908:
                case 0xA00A090A:
                case 0xA00B090A:
                case 0xA00C0908:
                case 0xA00C090A:
                case 0xA1030507:
                case 0xA1040507:
                case 0xA1060507:
                case 0xA108090A:
                case 0xA10A090A:
                case 0xA10C0908:
                case 0xA2040507:
                case 0xA208090A:
                case 0xA20A090A:
                case 0xA3080908:
                case 0xA308090A:
                case 0xA408090A:
                    {
                        bResult = true;
                        break;
                    }
            }

            return bResult;
        }

        /// <summary>
        /// Lists the groups that have a second chip: the subset of CheckSupport's numbers that end
        /// in 0908 or 090A.
        /// </summary>
        private bool CheckSupportStatus4SecondController(AmdMotherboardGroupIdentification healthid)
        {
            bool bResult = false;

            if (healthid == 0)
            {
                return bResult;
            }

            switch ((ulong)healthid)
            {
                case 0xA0080908:
                case 0xA008090A:
                case 0xA00A0908:
                case 0xA00A090A:
                case 0xA00B090A:
                case 0xA00C0908:
                case 0xA00C090A:
                case 0xA108090A:
                case 0xA10A090A:
                case 0xA10C0908:
                case 0xA208090A:
                case 0xA20A090A:
                case 0xA3080908:
                case 0xA308090A:
                case 0xA408090A:
                    {
                        bResult = true;
                        break;
                    }
            }

            return bResult;
        }

        /// <summary>
        /// Produces second-chip values by dropping source positions 0, 1 and 3 and copying the rest
        /// with rounding, so output positions do not match source positions: source [a, b, c, d, e,
        /// f] becomes [c, e, f]. Readings that are not positive become 0. A group without a second
        /// chip returns false with an empty destination.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(AmdMotherboardGroupIdentification healthid, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool bResult = false;

            float originalValue = 0.0f;
            float destinationValue = 0.0f;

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

            switch ((ulong)healthid)
            {
                case 0xA0080908:
                case 0xA008090A:
                case 0xA00A0908:
                case 0xA00A090A:
                case 0xA00B090A:
                case 0xA00C0908:
                case 0xA00C090A:
                case 0xA108090A:
                case 0xA10A090A:
                case 0xA10C0908:
                case 0xA208090A:
                case 0xA20A090A:
                case 0xA3080908:
                case 0xA308090A:
                case 0xA408090A:
                    {
                        #region Process second port
                        for (int index = 0; index < sourceValues.Count; index++)
                        {
                            if (index == 0 || index == 1 || index == 3)
                            {
                                continue;
                            }

                            destinationValue = 0.0f;

                            originalValue = sourceValues[index];
                            if (originalValue > 0.0f)
                            {
                                // Readings from this chip are not scaled, only rounded to five
                                // decimals.
                                destinationValue = Convert.ToSingle(Math.Round(originalValue, 5, MidpointRounding.AwayFromZero));
                            }

                            destinationValues.Add(destinationValue);
                        }
                        #endregion
                        bResult = true;
                        break;
                    }
            }

            return bResult;
        }
    }
}
