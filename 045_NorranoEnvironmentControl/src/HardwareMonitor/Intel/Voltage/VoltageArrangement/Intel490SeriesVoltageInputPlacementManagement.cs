/*
 * Describes which voltage inputs of a board's Super I/O chips are read, and how their raw readings
 * become reported voltages, for a fixed set of motherboard groups. The constructor decides support
 * from the board group. It then resolves the processor code name, detecting it from CPUID when
 * none is passed, and uses it to fetch the board description. It also records how many placements
 * each chip contributes. Get builds the placement list for the board: the first chip's seven
 * inputs, followed on dual-chip boards by up to four inputs of an IT8795E. ToVoltageGain converts
 * readings per chip; for the second chip it keeps and scales only the values whose indexes match
 * those placements.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.Processor;
using Norrano.Processor.Intel;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// IsSupported gates every public method: when it is false the constructor stops early, and
    /// both Get and ToVoltageGain return with an empty output.
    /// </summary>
    internal class Intel490SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Passing IntelCodeNames.None makes the main constructor detect the processor from CPUID
        /// instead of using a supplied code name.
        /// </summary>
        public Intel490SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber) : this(healthNumber, IntelCodeNames.None) { }

        public Intel490SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName)
        {
            ProcessorVendors processorVendors = ProcessorVendors.None;
            uint nCPUID = 0;
            MotherboardGroupIdentificationDescription healthDesc = null;
            List<VoltageInputPlacement> firstSuperIOVoltageInputPlacements = null;
            // Second-chip input types for slots 1, 2, 4 and 5. Slot 1 is set to None below for
            // Z590_UD2_AC, so the same call yields three placements instead of four.
            VoltageInputTypes voltageInput1 = VoltageInputTypes.DDRVTT_Channel_AB;
            VoltageInputTypes voltageInput2 = VoltageInputTypes.PCH_Core;
            VoltageInputTypes voltageInput4 = VoltageInputTypes.CPU_VCCIO;
            VoltageInputTypes voltageInput5 = VoltageInputTypes.DDRVPP_Channel_AB;

            // Unsupported boards return here, leaving group, code name and all counts at their
            // defaults.
            IsSupported = CheckSupport(healthNumber);
            if (!IsSupported) return;

            GroupNumber = (ulong)healthNumber;
            HealthNumber = healthNumber;
            // With no code name given, the vendor and CPUID are read and parsed into a code name
            // and socket type. Together with the group, these select the board description.
            if(processorCodeName == IntelCodeNames.None)
            {
                ProcessorInterpretor.GetManuature(out processorVendors, out nCPUID);
                IntelCPUParser.ToCodeName(nCPUID, out IntelCodeNames codeName, out IntelSocketTypes socketType);
                ProcessorCodeName = codeName;
                MotherboardGroupParser.GetDescription(GroupNumber, codeName, socketType, out healthDesc);
            }
            else
            {
                ProcessorCodeName = processorCodeName;
                // A supplied code name only needs its socket type looked up; no CPUID read takes
                // place on this path.
                IntelCPUParser.ToSocketType(processorCodeName, out IntelSocketTypes socketType);
                MotherboardGroupParser.GetDescription(GroupNumber, processorCodeName, socketType, out healthDesc);
            }

            // The input count comes from the board description, not from the placement lists built
            // below.
            VoltageInputCount = healthDesc.VoltageInputCount;
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(healthNumber);

            // The first chip's count is taken from a scratch list. It is seven for every board,
            // because InitVoltageInput4IT868X always adds indexes 0 to 6, so using IT8688E here
            // gives the same count for H570_UD, which Get builds with IT8689E.
            firstSuperIOVoltageInputPlacements = new List<VoltageInputPlacement>();
            InitVoltageInput4IT868X(ChipModels.IT8688E, ref firstSuperIOVoltageInputPlacements);
            FirstSuperIOVoltageInputCount = firstSuperIOVoltageInputPlacements.Count;

            if (IsSecondSuperIOExist)
            {
                // The same list is reused for the second chip. It has to be cleared first because
                // Init4VoltageInput4IT879X appends rather than replaces.
                firstSuperIOVoltageInputPlacements.Clear();

                if ((ulong)healthNumber == (ulong)MotherboardGroupIdentification.Z590_UD2_AC)
                {
                    voltageInput1 = VoltageInputTypes.None;
                    Init4VoltageInput4IT879X(ref firstSuperIOVoltageInputPlacements, voltageInput1, voltageInput2, voltageInput4, voltageInput5);
                }
                else
                {
                    Init4VoltageInput4IT879X(ref firstSuperIOVoltageInputPlacements, voltageInput1, voltageInput2, voltageInput4, voltageInput5);
                }

                // Four placements for the dual-chip boards and three for Z590_UD2_AC; boards
                // without a second chip leave this count at its default.
                SecondSuperIOVoltageInputCount = firstSuperIOVoltageInputPlacements.Count;
            }
        }

        /// <summary>
        /// Rebuilds the caller's list from scratch for the current board. On dual-chip boards the
        /// order matters: InitVoltageInput4IT868X clears the list before adding indexes 0 to 6, so
        /// it must run first, and the IT8795E entries with indexes 1, 2, 4 and 5 are appended after
        /// it. That gives eleven entries, or ten on Z590_UD2_AC. Entries of the two chips share
        /// index values and are told apart by ChipModel.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetVoltageInputPlacements)
        {
            ChipModels firstSuperIO = ChipModels.IT8688E;
            // A null list is left as null; no new list is created for the caller.
            if (pTargetVoltageInputPlacements == null) return;
            if (pTargetVoltageInputPlacements.Count > 0) pTargetVoltageInputPlacements.Clear();

            if (!IsSupported)
            {
                return;
            }

            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.Z590_AORUS_MASTER:
                case MotherboardGroupIdentification.B560M_AORUS_ELITE:
                case MotherboardGroupIdentification.Z590_AORUS_PRO:
                case MotherboardGroupIdentification.Z590_AORUS_XTREME:
                case MotherboardGroupIdentification.Z590_D:
                case MotherboardGroupIdentification.Z590_VISION_G:
                    InitVoltageInput4IT868X(firstSuperIO, ref pTargetVoltageInputPlacements);
                    Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements, VoltageInputTypes.DDRVTT_Channel_AB, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VCCIO, VoltageInputTypes.DDRVPP_Channel_AB);
                    break;
                // Same as the group above but without the slot-1 input on the second chip,
                // matching the index-1 skip in ToVoltageGain4SecondSuperIO.
                case MotherboardGroupIdentification.Z590_UD2_AC:
                    InitVoltageInput4IT868X(firstSuperIO, ref pTargetVoltageInputPlacements);
                    Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements, VoltageInputTypes.None, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VCCIO, VoltageInputTypes.DDRVPP_Channel_AB);
                    break;
                // Single-chip boards get only the seven first-chip placements.
                case MotherboardGroupIdentification.B560M_DS3H:
                case MotherboardGroupIdentification.B560M_DS3H_AC:
                case MotherboardGroupIdentification.Z590_UD2_AC_V2:
                case MotherboardGroupIdentification.H510M_S2H:
                case MotherboardGroupIdentification.B560M_DS3H_V2:
                case MotherboardGroupIdentification.B660M_DS3H:
                case MotherboardGroupIdentification.B660M_AORUS_ELITE_AX_DDR4:
                    InitVoltageInput4IT868X(firstSuperIO, ref pTargetVoltageInputPlacements);
                    break;
                // Only this board uses an IT8689E as its first chip; the seven slots keep the same
                // indexes and titles.
                case MotherboardGroupIdentification.H570_UD:
                    firstSuperIO = ChipModels.IT8689E;
                    InitVoltageInput4IT868X(firstSuperIO, ref pTargetVoltageInputPlacements);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Clears the output, then converts the readings of one chip. It returns false with an
        /// empty output when the source is empty or the board is unsupported. Otherwise it returns
        /// the result of the chip-specific conversion; the first-chip conversion is inherited from
        /// the base class.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {

            bool retval = false;
            if (destinationValues == null) return retval;
            if (destinationValues.Count > 0) destinationValues.Clear();
            if (sourceValues.Count == 0) return retval;

            if (!IsSupported) return retval;

            if (bFirstSuperIO)
            {
                retval = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                retval = ToVoltageGain4SecondSuperIO(sourceValues, ref destinationValues);
            }

            return retval;
        }

        /// <summary>
        /// The supported set of boards. Each one has a case in Get, so every supported board
        /// receives at least the first-chip placements.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool retval = false;
            switch (healthNumber)
            {
                case MotherboardGroupIdentification.B560M_DS3H:
                case MotherboardGroupIdentification.B560M_DS3H_AC:
                case MotherboardGroupIdentification.H570_UD:
                case MotherboardGroupIdentification.Z590_AORUS_MASTER:
                case MotherboardGroupIdentification.Z590_UD2_AC:
                case MotherboardGroupIdentification.H510M_S2H:
                case MotherboardGroupIdentification.B560M_AORUS_ELITE:
                case MotherboardGroupIdentification.B560M_DS3H_V2:
                case MotherboardGroupIdentification.Z590_AORUS_PRO:
                case MotherboardGroupIdentification.Z590_AORUS_XTREME:
                case MotherboardGroupIdentification.Z590_UD2_AC_V2:
                case MotherboardGroupIdentification.Z590_D:
                case MotherboardGroupIdentification.Z590_VISION_G:
                case MotherboardGroupIdentification.B660M_DS3H:
                case MotherboardGroupIdentification.B660M_AORUS_ELITE_AX_DDR4:
                    retval = true;
                    break;
                default:
                    retval = false;
                    break;
            }
            return retval;
        }

        /// <summary>
        /// True only for the seven boards that carry an IT8795E second chip. The same seven boards
        /// appear in Get's two-chip cases and in ToVoltageGain4SecondSuperIO.
        /// </summary>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            bool retval = false;

            if (healthid == MotherboardGroupIdentification.DEFAULT) return retval;

            switch (healthid)
            {
                case MotherboardGroupIdentification.Z590_AORUS_MASTER:
                case MotherboardGroupIdentification.Z590_UD2_AC:
                case MotherboardGroupIdentification.B560M_AORUS_ELITE:
                case MotherboardGroupIdentification.Z590_AORUS_PRO:
                case MotherboardGroupIdentification.Z590_AORUS_XTREME:
                case MotherboardGroupIdentification.Z590_D:
                case MotherboardGroupIdentification.Z590_VISION_G:
                    retval = true;
                    break;
                default:
                    break;
            }

            return retval;
        }

        /// <summary>
        /// Clears the list and adds the seven first-chip inputs at indexes 0 to 6, with titles in a
        /// fixed order. The chip model defaults to IT8688E, ChipModels.Unknown also maps to
        /// IT8688E, and any other model is used as given.
        /// </summary>
        private void InitVoltageInput4IT868X(ChipModels superIoModel, ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement voltageInput00;
            VoltageInputPlacement voltageInput01;
            VoltageInputPlacement voltageInput02;
            VoltageInputPlacement voltageInput03;
            VoltageInputPlacement voltageInput04;
            VoltageInputPlacement voltageInput05;
            VoltageInputPlacement voltageInput06;
            ChipModels chipModel = ChipModels.IT8688E;

            if (pVoltageInputPlacements == null) return;
            if (pVoltageInputPlacements.Count > 0) pVoltageInputPlacements.Clear();

            // For example, passing IT8689E tags all seven entries with IT8689E, while Unknown
            // keeps IT8688E.
            if (superIoModel != ChipModels.Unknown && superIoModel != chipModel)
            {
                chipModel = superIoModel;
            }

            voltageInput00 = new VoltageInputPlacement();
            voltageInput00.Index = 0;
            voltageInput00.ChipModel = chipModel;
            voltageInput00.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(voltageInput00);

            voltageInput01 = new VoltageInputPlacement();
            voltageInput01.Index = 1;
            voltageInput01.ChipModel = chipModel;
            voltageInput01.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(voltageInput01);

            voltageInput02 = new VoltageInputPlacement();
            voltageInput02.Index = 2;
            voltageInput02.ChipModel = chipModel;
            voltageInput02.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(voltageInput02);

            voltageInput03 = new VoltageInputPlacement();
            voltageInput03.Index = 3;
            voltageInput03.ChipModel = chipModel;
            voltageInput03.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pVoltageInputPlacements.Add(voltageInput03);

            voltageInput04 = new VoltageInputPlacement();
            voltageInput04.Index = 4;
            voltageInput04.ChipModel = chipModel;
            voltageInput04.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VAXG);
            pVoltageInputPlacements.Add(voltageInput04);

            voltageInput05 = new VoltageInputPlacement();
            voltageInput05.Index = 5;
            voltageInput05.ChipModel = chipModel;
            voltageInput05.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCSA);
            pVoltageInputPlacements.Add(voltageInput05);

            voltageInput06 = new VoltageInputPlacement();
            voltageInput06.Index = 6;
            voltageInput06.ChipModel = chipModel;
            voltageInput06.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB);
            pVoltageInputPlacements.Add(voltageInput06);
        }

        /// <summary>
        /// Appends, without clearing, one IT8795E placement for each input type that is not None.
        /// The slot indexes 1, 2, 4 and 5 are fixed by parameter position, not by the type passed,
        /// so skipping a type leaves a gap instead of shifting later inputs down.
        /// </summary>
        private void Init4VoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements, VoltageInputTypes voltageInput1, VoltageInputTypes voltageInput2, VoltageInputTypes voltageInput4, VoltageInputTypes voltageInput5)
        {
            VoltageInputPlacement voltageInput01;
            VoltageInputPlacement voltageInput02;
            VoltageInputPlacement voltageInput04;
            VoltageInputPlacement voltageInput05;
            ChipModels chipModel = ChipModels.IT8795E;

            if (pVoltageInputPlacements == null) return;

            if(voltageInput1!= VoltageInputTypes.None)
            {
                voltageInput01 = new VoltageInputPlacement();
                voltageInput01.Index = 1;
                voltageInput01.ChipModel = chipModel;
                voltageInput01.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput1);
                pVoltageInputPlacements.Add(voltageInput01);
            }

            if (voltageInput2 != VoltageInputTypes.None)
            {
                voltageInput02 = new VoltageInputPlacement();
                voltageInput02.Index = 2;
                voltageInput02.ChipModel = chipModel;
                voltageInput02.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput2);
                pVoltageInputPlacements.Add(voltageInput02);
            }

            if (voltageInput4 != VoltageInputTypes.None)
            {
                voltageInput04 = new VoltageInputPlacement();
                voltageInput04.Index = 4;
                voltageInput04.ChipModel = chipModel;
                voltageInput04.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput4);
                pVoltageInputPlacements.Add(voltageInput04);
            }

            if (voltageInput5 != VoltageInputTypes.None)
            {
                voltageInput05 = new VoltageInputPlacement();
                voltageInput05.Index = 5;
                voltageInput05.ChipModel = chipModel;
                voltageInput05.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput5);
                pVoltageInputPlacements.Add(voltageInput05);
            }
        }

        /// <summary>
        /// Keeps only the second-chip readings whose indexes match the placements from
        /// Init4VoltageInput4IT879X. Indexes 0 and 3 are always dropped, and index 1 is also
        /// dropped on Z590_UD2_AC. Index 5 is multiplied by 1.649 and the others pass through
        /// unchanged; each kept value is rounded to five decimals, away from zero. For example,
        /// readings [r0, 1.2, 0.9, r3, 1.05, 1.5] give [1.2, 0.9, 1.05, about 2.4735]. Readings
        /// past index 5 are kept unscaled.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(List<float> sourceValues, ref List<float> destinationValues)
        {
            bool retval = false;
            float fDivider = 1.649f;
            float fVoltage = 0;
            float fGainValue = 0;
            float fRoundValue = 0;

            if (destinationValues == null) return retval;
            if (destinationValues.Count > 0) destinationValues.Clear();
            if (sourceValues.Count == 0) return retval;

            // Boards without a second chip match no case and return false with an empty output.
            switch (HealthNumber)
            {
                case MotherboardGroupIdentification.Z590_AORUS_MASTER:
                case MotherboardGroupIdentification.Z590_UD2_AC:
                case MotherboardGroupIdentification.B560M_AORUS_ELITE:
                case MotherboardGroupIdentification.Z590_AORUS_PRO:
                case MotherboardGroupIdentification.Z590_AORUS_XTREME:
                case MotherboardGroupIdentification.Z590_D:
                case MotherboardGroupIdentification.Z590_VISION_G:
                    for (int intFor = 0; intFor < sourceValues.Count; intFor++)
                    {
                        if (intFor != 0)
                        {
                            if (intFor != 1 || HealthNumber != MotherboardGroupIdentification.Z590_UD2_AC)
                            {
                                if (intFor != 3)
                                {
                                    fRoundValue = 0;
                                    fGainValue = 0;
                                    fVoltage = sourceValues[intFor];
                                    if (intFor == 5)
                                    {
                                        fGainValue = fVoltage * fDivider;
                                    }
                                    else
                                    {
                                        fGainValue = fVoltage;
                                    }

                                    // Zero or negative results are stored as 0 rather than
                                    // dropped, so each kept index still yields exactly one output
                                    // entry.
                                    if (fGainValue > 0)
                                        fRoundValue = Convert.ToSingle(Math.Round((double)fGainValue, 5, MidpointRounding.AwayFromZero));

                                    destinationValues.Add(fRoundValue);
                                }
                            }
                        }
                    }
                    // Returns true even when the loop added nothing, for example when the source
                    // holds only index 0.
                    retval = true;
                    break;
            }
            return retval;
        }
    }
}
