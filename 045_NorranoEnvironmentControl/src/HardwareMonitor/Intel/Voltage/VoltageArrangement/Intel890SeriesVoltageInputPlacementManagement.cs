/*
 * Builds the voltage input layout and converts raw readings for a fixed set of motherboard group
 * IDs. Placements for the first Super I/O are tagged ChipModels.IT8689E, and on some boards
 * placements for a second one are tagged ChipModels.IT8695. The constructor checks the ID against
 * the supported set, resolves the processor code name and socket type (detecting them when none is
 * given), reads the voltage input count from the group description, and records how many
 * placements each chip contributes. Get fills a caller's list with titled placements for the
 * board, and ToVoltageGain turns raw readings into scaled, rounded voltages through a per-chip
 * converter. Both produce nothing or false when the board is unsupported, so the IsSupported value
 * set by the constructor gates every later call.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using System;
using System.Collections.Generic;
using Norrano.Processor;
using Norrano.Processor.Intel;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// Overrides Get and ToVoltageGain from IntelBaseVoltageInputPlacementManagement. The inherited
    /// properties IsSupported, GroupNumber, HealthNumber, ProcessorCodeName and the chip counts are
    /// set only in the constructor; no method here changes them afterwards.
    /// </summary>
    internal class Intel890SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Indices of first Super I/O readings to drop during conversion. The constructor sets it
        /// to null, and ToVoltageGain creates an empty list on first use. An empty list sends
        /// conversion to the overload without a skip list, and a non-empty one to the skipping
        /// overload below. Being private, only this class can fill it.
        /// </summary>
        private List<int> m_skipIndex1stSIOTable;

        /// <summary>
        /// Passes IntelCodeNames.Unknown, so the main constructor detects the code name and socket
        /// type itself instead of taking them from the caller.
        /// </summary>
        public Intel890SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber)
            : this(healthNumber, IntelCodeNames.Unknown)
        {

        }

        /// <summary>
        /// Sets state in a fixed order: support check, identity, processor data, the
        /// description-based count, then the per-chip counts. An unsupported ID stops after the
        /// first step, so the later properties keep their defaults and carry no meaning.
        /// </summary>
        public Intel890SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber,
            IntelCodeNames processorCodeName)
        {
            MotherboardGroupIdentificationDescription description = null;
            List<VoltageInputPlacement> voltagePlacements = null;
            ProcessorVendors vendors = ProcessorVendors.Intel;
            uint dwManatureSignature = 0;
            IntelCodeNames codeName = IntelCodeNames.Unknown;
            IntelSocketTypes socketType = IntelSocketTypes.Unknown;

            //Default Execution Flow.
            m_skipIndex1stSIOTable = null;

            //Convert to support information.
            this.IsSupported = this.CheckSupport(healthNumber);

            if (this.IsSupported == false)
            {
                // Returning here leaves IsSupported false, which Get and ToVoltageGain test before
                // doing any work.
                return;
            }

            // GroupNumber holds the enum's numeric value and is the key passed to
            // MotherboardGroupParser.GetDescription below. HealthNumber keeps the enum itself for
            // the switch statements in this class.
            this.GroupNumber = ((ulong)healthNumber);
            this.HealthNumber = healthNumber;

            // With no code name given, both the code name and the socket type come from the
            // signature returned by ProcessorInterpretor.GetManuature and parsed by
            // IntelCPUParser.ToCodeName.
            if (processorCodeName == IntelCodeNames.Unknown)
            {
                ProcessorInterpretor.GetManuature(out vendors, out dwManatureSignature);

                IntelCPUParser.ToCodeName(dwManatureSignature, out codeName, out socketType);
            }
            else
            {
                // A supplied code name is used as is, and only the socket type is derived from it.
                codeName = processorCodeName;
                IntelCPUParser.ToSocketType(processorCodeName, out socketType);
            }

            // Holds whichever name was chosen above, detected or supplied.
            this.ProcessorCodeName = codeName;

            //Get Heatlth Number description.
            MotherboardGroupParser.GetDescription(this.GroupNumber, codeName, socketType, out description);

            // Read straight from the description that GetDescription filled using the group
            // number, code name and socket type resolved above. The description must therefore
            // come back non-null, or this line throws.
            this.VoltageInputCount = description.VoltageInputCount;
            // True for the six Z87 v01xx IDs and MSI_SuperServer_v0201. False for the Z97 IDs and
            // the Z87 v09xx and v1209 IDs.
            this.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(healthNumber);

            // Builds the first chip's placements only to count them. InitVoltageInput4IT868X adds
            // seven entries, so FirstSuperIOVoltageInputCount becomes 7. For
            // MSI_SuperServer_v0201, Get uses the Xeon builder instead, which also adds seven, so
            // the count still agrees.
            voltagePlacements = new List<VoltageInputPlacement>();
            this.InitVoltageInput4IT868X(ref voltagePlacements);
            this.FirstSuperIOVoltageInputCount = voltagePlacements.Count;

            if (this.IsSecondSuperIOExist == true)
            {
                // Init4VoltageInput4IT879X appends without clearing. Without this Clear the second
                // count would be 7 + 4 = 11 instead of 4.
                voltagePlacements.Clear();
                this.Init4VoltageInput4IT879X(ref voltagePlacements);

                // Left at its default on boards without a second chip.
                this.SecondSuperIOVoltageInputCount = voltagePlacements.Count;
            }

        }

        /// <summary>
        /// Fills the caller's list with placements for the stored board and ignores a null list.
        /// The list is cleared before the support check, so an unsupported board yields an empty
        /// list rather than stale entries.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetVoltageInputPlacements)
        {
            MotherboardGroupIdentification sourceHealthNumber = MotherboardGroupIdentification.Unknown;

            if (pTargetVoltageInputPlacements == null)
                return;

            if (pTargetVoltageInputPlacements.Count > 0)
                pTargetVoltageInputPlacements.Clear();

            //Check support or not.
            if (this.IsSupported == false)
                return; //invalid motherboard.

            sourceHealthNumber = this.HealthNumber;

            // Two-chip boards get 11 entries: seven from the first-chip builder followed by four
            // from the second-chip builder. One-chip boards get only the seven.
            switch (sourceHealthNumber)
            {
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0100:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0101:
                case MotherboardGroupIdentification.PL_Z87_DDR3_v0101:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0103:
                case MotherboardGroupIdentification.PL_Z87_DDR3_v0103:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0104:
                    // Order matters because InitVoltageInput4IT868X clears its list before adding;
                    // calling it after the IT879X builder would erase those four entries. The
                    // result is indices 0 to 6 tagged IT8689E, then indices 1 to 4 tagged IT8695.
                    // Index values repeat across the two chips, so ChipModel is needed to tell the
                    // entries apart.
                    this.InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements);
                    this.Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements);

                    break;
                case MotherboardGroupIdentification.PL_Z97_DDR3_v0101:
                case MotherboardGroupIdentification.MSI_Z97_DDR3_v0101:
                case MotherboardGroupIdentification.MSI_Z97_DDR4_v0101:
                case MotherboardGroupIdentification.MSI_Z97_DDR4_v0102:
                case MotherboardGroupIdentification.MSI_Z97_DDR4_v0105:
                case MotherboardGroupIdentification.MSI_Z97_DDR4_v0106:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0901:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0902:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0903:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0907:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v1209:
                    this.InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements);
                    break;
                case MotherboardGroupIdentification.MSI_SuperServer_v0201:
                    // Same clear-then-append order as above, using the Xeon builders, which keep
                    // the same index layout but assign other titles.
                    this.InitXeonVoltageInput4IT868X(ref pTargetVoltageInputPlacements);
                    this.Init4XeonVoltageInput4IT879X(ref pTargetVoltageInputPlacements);

                    break;

                default:
                    break;
            }
            
            return;
        }

        /// <summary>
        /// Converts raw readings for one chip into voltages. A null destination returns false at
        /// once; any other destination is cleared, then false comes back for empty input or an
        /// unsupported board. With bFirstSuperIO false the call goes to the second-chip converter
        /// even on boards without a second chip, where that converter returns false.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool result = false;

            if (destinationValues == null)
                return result;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            // sourceValues must be non-null, because its Count is read directly.
            if (sourceValues.Count == 0)
                return result;

            //Check support platform.
            if (this.IsSupported == false)
                return result;

            if (bFirstSuperIO == true)
            {
                // Creates the table lazily on the first first-chip call, so the Count test below
                // never meets null.
                if (m_skipIndex1stSIOTable == null)
                {
                    m_skipIndex1stSIOTable = new List<int>();
                }
                // An empty table picks the overload without a skip list; a non-empty one drops the
                // listed indices through the overload defined below.
                if (m_skipIndex1stSIOTable.Count == 0)
                    result = this.ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
                else
                    result = this.ToVoltageGain4FirstSuperIO(sourceValues, m_skipIndex1stSIOTable, ref destinationValues);

            }
            else
                result = ToVoltageGain4SecondSuperIO(this.HealthNumber, sourceValues, ref destinationValues);

            return result;
        }

        /// <summary>
        /// Scales each first-chip reading by a gain chosen from its position in sourceValues, then
        /// rounds it to five decimals. Positions listed in sourceSkipVoltageInputTable produce no
        /// output, so the result is shorter than the input and later values move down. For example,
        /// with five inputs and skip list {2}, the destination holds four values and destination[2]
        /// comes from sourceValues[3]. It is protected so derived classes can reuse it.
        /// </summary>
        protected bool ToVoltageGain4FirstSuperIO(List<float> sourceValues, List<int> sourceSkipVoltageInputTable, ref List<float> destinationValues)
        {
            bool result = false;

            // Gains by position: index 1 is multiplied by 1.649, index 2 by 6.0 and index 3 by
            // 2.5. Every other index keeps its raw value.
            float rGain4Positive12V = (float)1649.0f / 1000.0f;
            float rGain4Positive5V = (float)6.0f;
            float rGain4Positive3V = (float)2.5f;

            float rVoltageValue = 0.0f;
            float rResultVoltageValue = 0.0f;
            float rTemporaryValue = 0.0f;
            int iVoltageInputCount = 0;

            if (destinationValues == null)
                return result;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count == 0)
                return result;

            // Fixed before the loop, so the loop runs once per input position, whether that
            // position is skipped or not.
            iVoltageInputCount = sourceValues.Count;

            try
            {
                for (int index = 0; index < iVoltageInputCount; index++)
                {
                    // The Count test lets an empty table skip the IndexOf search. A null table
                    // throws here, inside the try, so the method returns false.
                    if (sourceSkipVoltageInputTable.Count > 0)
                        if (sourceSkipVoltageInputTable.IndexOf(index) >= 0)
                        {
                            continue; //this voltage input is Skip. Go to next round.
                        }

                    // Reset on each pass so a non-positive reading cannot inherit the previous
                    // iteration's value.
                    rResultVoltageValue = 0.0f;
                    rTemporaryValue = 0.0f;

                    rVoltageValue = sourceValues[index];

                    // Zero, negative and NaN readings are not scaled and are stored as 0.0, which
                    // keeps exactly one output per non-skipped input.
                    if (rVoltageValue > 0.0f)
                    {
                        // Examples: a raw 2.0 at index 2 becomes 12.0, 1.32 at index 3 becomes
                        // 3.3, 0.7 at index 1 becomes 1.1543, and 1.2 at index 0 stays 1.2.
                        switch (index)
                        {
                            case 1:
                                rTemporaryValue = (rVoltageValue * rGain4Positive12V);
                                break;
                            case 2:
                                rTemporaryValue = (rVoltageValue * rGain4Positive5V);
                                break;
                            case 3:
                                rTemporaryValue = (rVoltageValue * rGain4Positive3V);
                                break;
                            default:
                                rTemporaryValue = rVoltageValue;
                                break;
                        }

                        if (rTemporaryValue > 0.0f)
                        {
                            // The float widens to double for Math.Round, which rounds to five
                            // decimal places with ties away from zero. Convert.ToSingle then
                            // narrows the result back to float, so the last digits can carry float
                            // representation error.
                            rResultVoltageValue = Convert.ToSingle(Math.Round(rTemporaryValue, 5, MidpointRounding.AwayFromZero));
                        }
                    }

                    // Appended in input order, so the outputs follow the non-skipped source
                    // positions in sequence.
                    destinationValues.Add(rResultVoltageValue);
                }

                // Set only after every position has been handled. An exception at any step falls
                // to the catch and returns false, and destinationValues keeps the values added
                // before the failure.
                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Returns true for exactly 18 IDs: the six Z87 v01xx boards, the eleven Z97 and Z87
        /// v09xx/v1209 boards, and MSI_SuperServer_v0201. Get's cases cover the same three groups,
        /// so a change here must be matched there.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool result = false;
            switch (healthNumber)
            {
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0100:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0101:
                case MotherboardGroupIdentification.PL_Z87_DDR3_v0101:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0103:
                case MotherboardGroupIdentification.PL_Z87_DDR3_v0103:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0104:
                case MotherboardGroupIdentification.PL_Z97_DDR3_v0101:
                case MotherboardGroupIdentification.MSI_Z97_DDR3_v0101:
                case MotherboardGroupIdentification.MSI_Z97_DDR4_v0101:               
                case MotherboardGroupIdentification.MSI_Z97_DDR4_v0102:
                case MotherboardGroupIdentification.MSI_Z97_DDR4_v0105:
                case MotherboardGroupIdentification.MSI_Z97_DDR4_v0106:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0901:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0902:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0903:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0907:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v1209:
                case MotherboardGroupIdentification.MSI_SuperServer_v0201:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Names the seven IDs with a second Super I/O: the six Z87 v01xx boards and
        /// MSI_SuperServer_v0201. The same seven appear in Get's two-chip cases and in
        /// ToVoltageGain4SecondSuperIO, so all three lists must stay in step.
        /// </summary>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            bool result = false;

            // Unknown would also reach the default branch; this check only returns false sooner.
            if (healthid == MotherboardGroupIdentification.Unknown)
                return result;

            switch (healthid)
            {
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0100:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0101:
                case MotherboardGroupIdentification.PL_Z87_DDR3_v0101:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0103:
                case MotherboardGroupIdentification.PL_Z87_DDR3_v0103:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0104:
                case MotherboardGroupIdentification.MSI_SuperServer_v0201:
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Ignores a null list, then clears it and adds seven new IT8689E placements with indices 0
        /// to 6 in order, so each entry's Index equals its list position. Because it clears first,
        /// any caller combining chips must call it before an appending builder.
        /// </summary>
        private void InitVoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement pPlacement = null;
            VoltageInputPlacement pPlacement2 = null;
            VoltageInputPlacement pPlacement3 = null;
            VoltageInputPlacement pPlacement4 = null;
            VoltageInputPlacement pPlacement5 = null;
            VoltageInputPlacement pPlacement6 = null;
            VoltageInputPlacement pPlacement7 = null;
            ChipModels chipModel = ChipModels.IT8689E;

            if (pVoltageInputPlacements == null)
                return;

            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            //0
            pPlacement = new VoltageInputPlacement();
            pPlacement.Index = 0;
            pPlacement.ChipModel = chipModel;
            pPlacement.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(pPlacement);

            //1
            pPlacement2 = new VoltageInputPlacement();
            pPlacement2.Index = 1;
            pPlacement2.ChipModel = chipModel;
            pPlacement2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(pPlacement2);
            //2
            pPlacement3 = new VoltageInputPlacement();
            pPlacement3.Index = 2;
            pPlacement3.ChipModel = chipModel;
            pPlacement3.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(pPlacement3);
            //3
            pPlacement4 = new VoltageInputPlacement();
            pPlacement4.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pPlacement4.Index = 3;
            pPlacement4.ChipModel = chipModel;
            pVoltageInputPlacements.Add(pPlacement4);

            //4
            pPlacement5 = new VoltageInputPlacement();
            pPlacement5.Index = 4;
            pPlacement5.ChipModel = chipModel;
            pPlacement5.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VAXG);
            pVoltageInputPlacements.Add(pPlacement5);

            //5
            pPlacement6 = new VoltageInputPlacement();
            pPlacement6.Index = 5;
            pPlacement6.ChipModel = chipModel;
            pPlacement6.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VNNAON);
            pVoltageInputPlacements.Add(pPlacement6);

            //6 
            pPlacement7 = new VoltageInputPlacement();
            pPlacement7.Index = 6;
            pPlacement7.ChipModel = chipModel;
            pPlacement7.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCSA);
            pVoltageInputPlacements.Add(pPlacement7);
        }

        /// <summary>
        /// Same as InitVoltageInput4IT868X but stops after index 3, giving four IT8689E placements
        /// with the same first four titles.
        /// </summary>
        private void Init4VoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement pPlacement = null;
            VoltageInputPlacement pPlacement2 = null;
            VoltageInputPlacement pPlacement3 = null;
            VoltageInputPlacement pPlacement4 = null;
            ChipModels chipModel = ChipModels.IT8689E;

            if (pVoltageInputPlacements == null)
                return;

            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            //0
            pPlacement = new VoltageInputPlacement();
            pPlacement.Index = 0;
            pPlacement.ChipModel = chipModel;
            pPlacement.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(pPlacement);

            //1
            pPlacement2 = new VoltageInputPlacement();
            pPlacement2.Index = 1;
            pPlacement2.ChipModel = chipModel;
            pPlacement2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(pPlacement2);
            //2
            pPlacement3 = new VoltageInputPlacement();
            pPlacement3.Index = 2;
            pPlacement3.ChipModel = chipModel;
            pPlacement3.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(pPlacement3);
            //3
            pPlacement4 = new VoltageInputPlacement();
            pPlacement4.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pPlacement4.Index = 3;
            pPlacement4.ChipModel = chipModel;
            pVoltageInputPlacements.Add(pPlacement4);
        }

        /// <summary>
        /// Same clearing, chip and index layout as InitVoltageInput4IT868X. Indices 0, 4, 5 and 6
        /// get the VCCIN, VCCVNN, PCH_0d82 and PCH_1d8 titles, while indices 1 to 3 keep Positive3,
        /// Positive12 and Positive5. Get uses it for MSI_SuperServer_v0201.
        /// </summary>
        private void InitXeonVoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement pPlacement = null;
            VoltageInputPlacement pPlacement2 = null;
            VoltageInputPlacement pPlacement3 = null;
            VoltageInputPlacement pPlacement4 = null;
            VoltageInputPlacement pPlacement5 = null;
            VoltageInputPlacement pPlacement6 = null;
            VoltageInputPlacement pPlacement7 = null;
            ChipModels chipModel = ChipModels.IT8689E;

            if (pVoltageInputPlacements == null)
                return;

            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            //0
            pPlacement = new VoltageInputPlacement();
            pPlacement.Index = 0;
            pPlacement.ChipModel = chipModel;
            pPlacement.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCIN);
            pVoltageInputPlacements.Add(pPlacement);

            //1
            pPlacement2 = new VoltageInputPlacement();
            pPlacement2.Index = 1;
            pPlacement2.ChipModel = chipModel;
            pPlacement2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(pPlacement2);
            //2
            pPlacement3 = new VoltageInputPlacement();
            pPlacement3.Index = 2;
            pPlacement3.ChipModel = chipModel;
            pPlacement3.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(pPlacement3);
            //3
            pPlacement4 = new VoltageInputPlacement();
            pPlacement4.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pPlacement4.Index = 3;
            pPlacement4.ChipModel = chipModel;
            pVoltageInputPlacements.Add(pPlacement4);

            //4
            pPlacement5 = new VoltageInputPlacement();
            pPlacement5.Index = 4;
            pPlacement5.ChipModel = chipModel;
            pPlacement5.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCVNN);
            pVoltageInputPlacements.Add(pPlacement5);

            //5
            pPlacement6 = new VoltageInputPlacement();
            pPlacement6.Index = 5;
            pPlacement6.ChipModel = chipModel;
            pPlacement6.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_0d82);
            pVoltageInputPlacements.Add(pPlacement6);

            //6 
            pPlacement7 = new VoltageInputPlacement();
            pPlacement7.Index = 6;
            pPlacement7.ChipModel = chipModel;
            pPlacement7.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_1d8);
            pVoltageInputPlacements.Add(pPlacement7);
        }

        /// <summary>
        /// Clears the list and adds five IT8689E placements with indices 0, 1, 2, 3 and 6. Indices
        /// 4 and 5 are absent, so the last entry sits at list position 4 while its Index is 6;
        /// lookups must go by Index rather than by position.
        /// </summary>
        private void Init5VoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement pPlacement = null;
            VoltageInputPlacement pPlacement2 = null;
            VoltageInputPlacement pPlacement3 = null;
            VoltageInputPlacement pPlacement4 = null;
            VoltageInputPlacement pPlacement5 = null;
            ChipModels chipModel = ChipModels.IT8689E;

            if (pVoltageInputPlacements == null)
                return;

            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            //0
            pPlacement = new VoltageInputPlacement();
            pPlacement.Index = 0;
            pPlacement.ChipModel = chipModel;
            pPlacement.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(pPlacement);

            //1
            pPlacement2 = new VoltageInputPlacement();
            pPlacement2.Index = 1;
            pPlacement2.ChipModel = chipModel;
            pPlacement2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(pPlacement2);
            //2
            pPlacement3 = new VoltageInputPlacement();
            pPlacement3.Index = 2;
            pPlacement3.ChipModel = chipModel;
            pPlacement3.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(pPlacement3);
            //3
            pPlacement4 = new VoltageInputPlacement();
            pPlacement4.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pPlacement4.Index = 3;
            pPlacement4.ChipModel = chipModel;
            pVoltageInputPlacements.Add(pPlacement4);

            //6 
            pPlacement5 = new VoltageInputPlacement();
            pPlacement5.Index = 6;
            pPlacement5.ChipModel = chipModel;
            pPlacement5.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB);
            pVoltageInputPlacements.Add(pPlacement5);

        }

        /// <summary>
        /// Appends four IT8695 placements with indices 1 to 4 and never clears the list, which is
        /// what lets Get place them after the first chip's seven entries. No index 0 entry is made,
        /// and a null list is ignored.
        /// </summary>
        private void Init4VoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement pPlacement = null;
            VoltageInputPlacement pPlacement2 = null;
            VoltageInputPlacement pPlacement3 = null;
            VoltageInputPlacement pPlacement4 = null;
            ChipModels chipModel = ChipModels.IT8695;

            if (pVoltageInputPlacements == null)
                return;

            //1
            pPlacement = new VoltageInputPlacement();
            pPlacement.Index = 1;
            pPlacement.ChipModel = chipModel;
            pPlacement.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VDD2);
            pVoltageInputPlacements.Add(pPlacement);

            //2
            pPlacement2 = new VoltageInputPlacement();
            pPlacement2.Index = 2;
            pPlacement2.ChipModel = chipModel;
            pPlacement2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_0d82);
            pVoltageInputPlacements.Add(pPlacement2);

            //3
            pPlacement3 = new VoltageInputPlacement();
            pPlacement3.Index = 3;
            pPlacement3.ChipModel = chipModel;
            pPlacement3.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCIO);
            pVoltageInputPlacements.Add(pPlacement3);

            //4
            pPlacement4 = new VoltageInputPlacement();
            pPlacement4.Index = 4;
            pPlacement4.ChipModel = chipModel;
            pPlacement4.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.PCH_1d8);
            pVoltageInputPlacements.Add(pPlacement4);

        }

        /// <summary>
        /// Appends like Init4VoltageInput4IT879X with the same indices 1 to 4, but uses the VCCDHV,
        /// VCCINFAON, VCCFAEHV and VCCFAFIVRA titles. Get calls it after
        /// InitXeonVoltageInput4IT868X.
        /// </summary>
        private void Init4XeonVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement pPlacement = null;
            VoltageInputPlacement pPlacement2 = null;
            VoltageInputPlacement pPlacement3 = null;
            VoltageInputPlacement pPlacement4 = null;
            ChipModels chipModel = ChipModels.IT8695;

            if (pVoltageInputPlacements == null)
                return;

            //1
            pPlacement = new VoltageInputPlacement();
            pPlacement.Index = 1;
            pPlacement.ChipModel = chipModel;
            pPlacement.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCDHV);
            pVoltageInputPlacements.Add(pPlacement);

            //2
            pPlacement2 = new VoltageInputPlacement();
            pPlacement2.Index = 2;
            pPlacement2.ChipModel = chipModel;
            pPlacement2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCINFAON);
            pVoltageInputPlacements.Add(pPlacement2);

            //3
            pPlacement3 = new VoltageInputPlacement();
            pPlacement3.Index = 3;
            pPlacement3.ChipModel = chipModel;
            pPlacement3.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCFAEHV);
            pVoltageInputPlacements.Add(pPlacement3);

            //4
            pPlacement4 = new VoltageInputPlacement();
            pPlacement4.Index = 4;
            pPlacement4.ChipModel = chipModel;
            pPlacement4.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.VCCFAFIVRA);
            pVoltageInputPlacements.Add(pPlacement4);

        }

        /// <summary>
        /// Converts second-chip readings without any gain, only for the seven two-chip IDs.
        /// Positions 0 and 3 are dropped and the rest are rounded to five decimals; for six inputs
        /// the output holds four values taken from positions 1, 2, 4 and 5. Any other ID leaves
        /// destinationValues empty and returns false. Unlike the first-chip converter, there is no
        /// try block.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(MotherboardGroupIdentification sourceHealthNumber, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool result = false;
            float rVoltageValue = 0.0f;
            float rResultVoltageValue = 0.0f;

            if (destinationValues == null)
                return result;

            if (destinationValues.Count > 0)
                destinationValues.Clear();

            if (sourceValues.Count == 0)
                return result;

            switch (sourceHealthNumber)
            {
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0100:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0101:
                case MotherboardGroupIdentification.PL_Z87_DDR3_v0101:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0103:
                case MotherboardGroupIdentification.PL_Z87_DDR3_v0103:
                case MotherboardGroupIdentification.MSI_Z87_DDR3_v0104:
                case MotherboardGroupIdentification.MSI_SuperServer_v0201:
                    for (int index = 0; index < sourceValues.Count; index++)
                    {
                        // A continue inside this switch applies to the enclosing for loop, so
                        // positions 0 and 3 add nothing to destinationValues. A break only ends
                        // the switch and falls through to the conversion.
                        switch (index)
                        {
                            case 0:
                                continue; 
                            case 3:
                                continue;
                            default:
                                break;
                        }

                        rResultVoltageValue = 0.0f;
                        rVoltageValue = 0.0f;

                        rVoltageValue = sourceValues[index];

                        // Non-positive and NaN readings become 0.0, so every kept position still
                        // yields one entry.
                        if (rVoltageValue > 0.0f)
                        {
                            // Same rounding as the first-chip converter: 1.0500004 becomes 1.05,
                            // and ties at the fifth decimal round away from zero.
                            rResultVoltageValue = Convert.ToSingle(Math.Round(rVoltageValue, 5, MidpointRounding.AwayFromZero));
                        }

                        destinationValues.Add(rResultVoltageValue);
                    }

                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}
