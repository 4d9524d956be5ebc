/*
 * Describes the voltage inputs of five motherboard groups, each served by two Super I/O chips
 * (IT8686E and IT879XE), and converts their raw readings into volts. The constructor accepts only
 * those groups and resolves the processor code name, reading it from the CPU when Unknown is
 * passed. It then counts each chip's inputs by building the same placement lists that Get returns
 * later. Those counts and ProcessorCodeName steer the per-chip conversions: MGID_20090009_09 has
 * its own layout and scaling for both chips, while the other four groups share a generic layout
 * that differs between SkylakeX and KabylakeX. The converters drop or skip raw positions so their
 * outputs can line up with the listed placements; for example, seven first-chip readings on
 * MGID_20090009_09 lose position 4, leaving six values for the six placements Get lists.
 */
using System;
using System.Collections.Generic;
using Norrano.Processor.Intel;
using Norrano.Processor;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.EnvironmentControl.LowPinCount.ITE;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    internal class IntelX299SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntelX299SeriesVoltageInputPlacementManagement" /> class.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        public IntelX299SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber) : this(healthNumber, IntelCodeNames.Unknown) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelX299SeriesVoltageInputPlacementManagement" /> class.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <param name="processorCodeName">The code name of Processor.</param>
        public IntelX299SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName)
        {
            MotherboardGroupIdentificationDescription pGroupDesc = null;
            List<VoltageInputPlacement> pVoltageInputPlacementDescs = null;

            ProcessorVendors nVendorID = ProcessorVendors.Unknown;
            UInt32 nFamilyID = 0;
            IntelCodeNames nProcessorCodeName = IntelCodeNames.Unknown;
            IntelSocketTypes nSocketType = IntelSocketTypes.Unknown;
            Boolean bSkylakeX = false;

            // Unsupported groups stop here, so GroupNumber, HealthNumber, ProcessorCodeName and
            // the input counts keep whatever values the base class gave them.
            this.IsSupported = this.CheckSupport(healthNumber);
            if (!this.IsSupported)
            {
                return;
            }

            // The next is for only supported health number.
            this.GroupNumber = (UInt64)healthNumber;
            this.HealthNumber = healthNumber;

            // Specify CPU model.
            if (processorCodeName.Equals(IntelCodeNames.Unknown) == true)
            {
                // With no code name supplied, the running CPU's family ID is mapped to a code name
                // and a socket type.
                ProcessorInterpretor.GetManuature(out nVendorID, out nFamilyID);
                IntelCPUParser.ToCodeName(nFamilyID, out nProcessorCodeName, out nSocketType);
            }
            else
            {
                // A supplied code name is used as given, and only its socket type is looked up.
                nProcessorCodeName = processorCodeName;
                IntelCPUParser.ToSocketType(processorCodeName, out nSocketType);
            }

            // Get and both converters read ProcessorCodeName later, so it must be set before
            // either of them runs.
            this.ProcessorCodeName = nProcessorCodeName;

            // Only SkylakeX gets the extended layout; KabylakeX and any other or unknown code name
            // are counted with the shorter one.
            bSkylakeX = nProcessorCodeName == IntelCodeNames.SkylakeX;

            // Get the description of current mainboard.
            MotherboardGroupParser.GetDescription(this.GroupNumber, nProcessorCodeName, nSocketType, out pGroupDesc);

            // Get the count of voltage inputs.
            this.VoltageInputCount = pGroupDesc.VoltageInputCount;

            // The result decides whether the second chip's inputs are counted at all.
            this.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController(this.HealthNumber);

            // Initialize voltage inputs of controller for first one.
            pVoltageInputPlacementDescs = new List<VoltageInputPlacement>();
            // The list is filled only to count the first chip's inputs, with the same layout that
            // Get uses for this group.
            if (this.HealthNumber == MotherboardGroupIdentification.MGID_20090009_09)
                this.InitVoltageInput4IT8686MGID20xxxx09(ref pVoltageInputPlacementDescs);
            else
                this.InitVoltageInput4IT8686(ref pVoltageInputPlacementDescs, bSkylakeX);

            // For example, MGID_20090009_09 gives 6, and the other groups give 7 with SkylakeX and
            // 6 otherwise.
            this.FirstSuperIOVoltageInputCount = pVoltageInputPlacementDescs.Count;

            // The second chip's count becomes 3 for MGID_20090009_09, 4 for SkylakeX on the other
            // groups, and 2 otherwise.
            if (this.IsSecondSuperIOExist)
            {
                // The scratch list is reused for the second chip, so it must be emptied first or
                // the count would include the first chip's entries.
                pVoltageInputPlacementDescs.Clear();

                // Initialize voltage inputs of controller for second one.
                if (this.HealthNumber == MotherboardGroupIdentification.MGID_20090009_09)
                    this.InitVoltageInput4IT879XMGID20xxxx09(ref pVoltageInputPlacementDescs);
                else
                    this.InitVoltageInput4IT879X(ref pVoltageInputPlacementDescs, bSkylakeX);

                // The count follows the same layout that Get uses for this group.
                this.SecondSuperIOVoltageInputCount = pVoltageInputPlacementDescs.Count;
            }
        }

        /// <summary>
        /// Gets this instance.
        /// </summary>
        /// <param name="pTargetTemperatureInputPlacements">The target collection of instance of <see cref="VoltageInputPlacement"/>.</param>
        public override void Get(ref List<VoltageInputPlacement> pTargetTemperatureInputPlacements)
        {
            Boolean bSkylakeX = false;

            if (null == pTargetTemperatureInputPlacements)
            {
                return;
            }

            // The list is cleared before the support check, so an unsupported or unrecognised case
            // returns an empty list instead of stale entries.
            if (pTargetTemperatureInputPlacements.Count > 0)
            {
                pTargetTemperatureInputPlacements.Clear();
            }

            if (!this.IsSupported)
            {
                return;
            }

            // MGID_20090009_09 is listed here with its own layout, which the constructor also
            // uses when counting inputs for that group.
            switch (this.HealthNumber)
            {
                // These four groups share one layout whose variant depends on ProcessorCodeName.
                case MotherboardGroupIdentification.MGID_20090109_09:
                case MotherboardGroupIdentification.MGID_20110009_09:
                case MotherboardGroupIdentification.MGID_20110105_09:
                case MotherboardGroupIdentification.MGID_20110205_09:
                    {
                        // Both chips append to the same list, with the first chip's entries ahead
                        // of the second's. Index values repeat across chips (both lists have 2 and
                        // 4), so ChipModel is what tells them apart. SkylakeX yields 7 + 4 = 11
                        // entries and KabylakeX yields 6 + 2 = 8.
                        switch (this.ProcessorCodeName)
                        {
                            case IntelCodeNames.SkylakeX:
                                {
                                    bSkylakeX = true;
                                }
                                break;

                            case IntelCodeNames.KabylakeX:
                                {
                                    bSkylakeX = false;
                                }
                                break;

                            // Any code name other than SkylakeX or KabylakeX, Unknown included,
                            // returns here and leaves the list empty.
                            default:
                                {
                                    return;
                                }
                        }

                        // Initialize voltage inputs of controller for first one.
                        this.InitVoltageInput4IT8686(ref pTargetTemperatureInputPlacements, bSkylakeX);

                        // Initialize voltage inputs of controller for second one.
                        this.InitVoltageInput4IT879X(ref pTargetTemperatureInputPlacements, bSkylakeX);
                    }
                    break;

                // This group ignores the code name and always lists six first-chip entries
                // followed by three second-chip entries.
                case MotherboardGroupIdentification.MGID_20090009_09:
                    {
                        // Initialize voltage inputs of controller for first one.
                        this.InitVoltageInput4IT8686MGID20xxxx09(ref pTargetTemperatureInputPlacements);

                        // Initialize voltage inputs of controller for second one.
                        this.InitVoltageInput4IT879XMGID20xxxx09(ref pTargetTemperatureInputPlacements);
                    }
                    break;
            }
        }

        /// <summary>
        /// Toes the voltage gain.
        /// </summary>
        /// <param name="bFirstSuperIO">if set to <c>true</c> [first super io].</param>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns></returns>
        public override Boolean ToVoltageGain(Boolean bFirstSuperIO, List<Single> sourceValues, ref List<Single> destinationValues)
        {
            Boolean bRet = false;
            Boolean bSkylakeX = false;

            if (null == destinationValues)
            {
                return bRet;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (0 == sourceValues.Count)
            {
                return bRet;
            }

            // Unlike the private converters, this entry point refuses an unsupported instance.
            if (!this.IsSupported)
            {
                return bRet;
            }

            // The first chip's scaling depends only on the group. The second chip also needs to
            // know whether the processor is SkylakeX, and that flag is derived fresh from
            // ProcessorCodeName.
            if (bFirstSuperIO)
            {
                bRet = this.ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
            }
            else
            {
                bSkylakeX = this.ProcessorCodeName == IntelCodeNames.SkylakeX;
                bRet = this.ToVoltageGain4SecondSuperIO(sourceValues, bSkylakeX, ref destinationValues);
            }

            return bRet;
        }

        /// <summary>
        /// Converts to voltage gain for first super-IO.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns>If successful, return true; Otherwise, return false.</returns>
        protected override Boolean ToVoltageGain4FirstSuperIO(List<Single> sourceValues, ref List<Single> destinationValues)
        {
            Boolean bRet = false;

            // MGID_20090009_09 has its own converter, and every other group uses the generic one;
            // no code name is checked at this level.
            switch (this.HealthNumber)
            {
                case MotherboardGroupIdentification.MGID_20090009_09:
                    {
                        // IT8686E
                        bRet = this.ToVoltageGain4MGID20xxxx09FirstSuperIO(sourceValues, ref destinationValues);
                    }
                    break;

                default:
                    {
                        // IT8686E
                        bRet = this.ToVoltageGain4GenericFirstSuperIO(sourceValues, ref destinationValues);
                    }
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Converts to voltage gain for second super-IO.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns>If successful, return true; Otherwise, return false.</returns>
        protected Boolean ToVoltageGain4SecondSuperIO(List<Single> sourceValues, Boolean bSkylakeX, ref List<Single> destinationValues)
        {
            Boolean bRet = false;

            // Only the five supported groups are handled; any other value leaves bRet false and
            // destinationValues as it was.
            switch (this.HealthNumber)
            {
                // MGID_20090009_09=537200649
                case MotherboardGroupIdentification.MGID_20090009_09:
                    {
                        // IT8795E

                        // Zero: VTT
                        // Three: VCC_IO
                        // Remove:Five: VCCGT, It is VMESH not VCCGT in datasheet.

                        bRet = this.ToVoltageGain4MGID20xxxx09SecondSuperIO(sourceValues, bSkylakeX, ref destinationValues);
                    }
                    break;

                case MotherboardGroupIdentification.MGID_20090109_09:
                case MotherboardGroupIdentification.MGID_20110009_09:
                case MotherboardGroupIdentification.MGID_20110105_09:
                case MotherboardGroupIdentification.MGID_20110205_09:
                    {
                        // MGID_20090109_09=537200651
                        // MGID_20110009_09=537397515
                        // MGID_20110105_09=554174731
                        // MGID_20110205_09=570951947
                        // The next is for voltage conversion.
                        // Array Index: Channel Key Index: Voltage (V)
                        // 0x02:3:0 (IT8795E) VTT: 0+(0x92*0.012)=1.104         
                        // 0x02:6:4 (IT8795E) VIOA: 0x29*0.012=0.348
                        // 0x02:7:4 (IT8795E) VIOB: 0x29*0.012=0.348

                        // Zero: VTT
                        // Three: VIOA
                        // Five: VIOB

                        bRet = this.ToVoltageGain4GenericSecondSuperIO(sourceValues, bSkylakeX, ref destinationValues);
                    }
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Checks the support.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <returns></returns>
        private Boolean CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean bRet = false;

            // The same five groups are listed in CheckSupportStatus4SecondController, in Get and
            // in the second-chip dispatch, so adding a group means updating all of them together.
            switch (healthNumber)
            {
                case MotherboardGroupIdentification.MGID_20090009_09:
                case MotherboardGroupIdentification.MGID_20090109_09:
                case MotherboardGroupIdentification.MGID_20110009_09:
                case MotherboardGroupIdentification.MGID_20110105_09:
                case MotherboardGroupIdentification.MGID_20110205_09:
                    {
                        bRet = true;
                    }
                    break;

                default:
                    {
                        bRet = false;
                    }
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Checks the support status4 second controller.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        /// <returns></returns>
        private Boolean CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            Boolean bRet = false;
            if (healthid == MotherboardGroupIdentification.INVALID)
            {
                return bRet;
            }

            // The result is true for exactly the groups CheckSupport accepts, so every supported
            // instance reports a second chip.
            switch (healthid)
            {
                case MotherboardGroupIdentification.MGID_20090009_09:
                case MotherboardGroupIdentification.MGID_20090109_09:
                case MotherboardGroupIdentification.MGID_20110009_09:
                case MotherboardGroupIdentification.MGID_20110105_09:
                case MotherboardGroupIdentification.MGID_20110205_09:
                    {
                        bRet = true;
                    }
                    break;

                default:
                    {
                        bRet = false;
                    }
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Initializes the voltage inputs for controller(IT8686E).
        /// </summary>
        /// <param name="pVoltageInputPlacements">The target container of voltage inputs.</param>
        private void InitVoltageInput4IT8686(ref List<VoltageInputPlacement> pVoltageInputPlacements, Boolean bSkylakeX)
        {
            // Index is the raw reading position on the chip. SkylakeX relabels positions 0 and 4
            // and adds position 6, giving 7 entries against 6 otherwise.
            if (bSkylakeX)
                pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 0, Title = "CPU VRIN", ChipModel = ChipModels.IT8686E });
            else
                pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 0, Title = "CPU Vcore", ChipModel = ChipModels.IT8686E });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "+3.3V", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "+12V", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 3, Title = "+5V", ChipModel = ChipModels.IT8686E });

            if (bSkylakeX)
                pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "DRAM CH(C/D)", ChipModel = ChipModels.IT8686E });
            else
                pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "DRAM CH(A/B)", ChipModel = ChipModels.IT8686E });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "CPU VCCSA", ChipModel = ChipModels.IT8686E });

            if (bSkylakeX)
                pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 6, Title = "DRAM CH(A/B)", ChipModel = ChipModels.IT8686E });
        }

        /// <summary>
        ///  Initializes the voltage inputs for second controller(IT879X).
        /// </summary>
        /// <param name="pVoltageInputPlacements">The target container of voltage inputs.</param>
        private void InitVoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements, Boolean bSkylakeX)
        {
            // SkylakeX lists positions 1, 2, 4 and 5, and any other code name lists only 2 and 4.
            // These match the positions the generic second-chip converter keeps for SkylakeX and
            // KabylakeX.
            if (bSkylakeX)
                pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "Internal CPU Vcore", ChipModel = ChipModels.IT879XE });

            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "PCH Core", ChipModel = ChipModels.IT879XE });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VCCIO", ChipModel = ChipModels.IT879XE });

            if (bSkylakeX)
                pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "CPU MESH", ChipModel = ChipModels.IT879XE });
        }

        /// <summary>
        /// Initializes the voltage inputs for controller(IT8686E).
        /// </summary>
        /// <param name="pVoltageInputPlacements">The target container of voltage inputs.</param>
        private void InitVoltageInput4IT8686MGID20xxxx09(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // Position 4 is left out, which matches the MGID first-chip converter removing element
            // 4 when it receives seven readings.
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 0, Title = "CPU Vcore", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "+3.3V", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "+12V", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 3, Title = "+5V", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 5, Title = "CPU VCCSA", ChipModel = ChipModels.IT8686E });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 6, Title = "DRAM CH(A/B)", ChipModel = ChipModels.IT8686E });
        }

        /// <summary>
        /// Initializes the voltage inputs for second controller(IT879X).
        /// </summary>
        /// <param name="pVoltageInputPlacements">The target container of voltage inputs.</param>
        private void InitVoltageInput4IT879XMGID20xxxx09(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            // Positions 1, 2 and 4 are the ones the MGID second-chip converter keeps, because it
            // skips 0, 3, 5 and 6.
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 1, Title = "DDRVPP CH(A/B)", ChipModel = ChipModels.IT879XE });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 2, Title = "PCH Core", ChipModel = ChipModels.IT879XE });
            pVoltageInputPlacements.Add(new VoltageInputPlacement() { Index = 4, Title = "CPU VCCIO", ChipModel = ChipModels.IT879XE });
        }

        /// <summary>
        /// Toes the voltage gain4 generic first super.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns></returns>
        private Boolean ToVoltageGain4GenericFirstSuperIO(List<Single> sourceValues, ref List<Single> destinationValues)
        {
            Boolean bRet = false;
            const Single TO_VCORE_FACTOR = 1.649f;
            const Single TO_VDIMM_12V_FACTOR = 6.0f;
            const Single TO_VDIMM_5V_FACTOR = 2.5f;

            Single nSrcVal = 0.0f;
            Single fValue = 0.0f;
            Single nDestVal = 0.0f;
            Int32 nSourceCount = 0;

            if (null == destinationValues)
            {
                return bRet;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (0 == sourceValues.Count)
            {
                return bRet;
            }

            // Readings are scaled by list position, so sourceValues must be in chip order starting
            // at position 0.
            nSourceCount = sourceValues.Count;

            try
            {
                for (Int32 nX = 0; nX < nSourceCount; nX++)
                {
                    // Zero
                    nDestVal = 0.0f;
                    // Both values are reset for each reading, so a non-positive input produces 0
                    // and output positions stay aligned with input positions until the removal
                    // below.
                    fValue = 0.0f;

                    nSrcVal = sourceValues[nX];

                    // NaN, zero and negative readings fail this test and are stored as 0.
                    if (nSrcVal > 0.0f)
                    {
                        // Example: 0.75 at position 1 becomes 1.23675, 2.0 at position 2 becomes
                        // 12.0, 2.0 at position 3 becomes 5.0, and other positions pass through
                        // unchanged.
                        switch (nX)
                        {
                            case 1:
                                {
                                    // VCORE
                                    fValue = nSrcVal * TO_VCORE_FACTOR;
                                }
                                break;

                            case 2:
                                {
                                    // +12V
                                    fValue = nSrcVal * TO_VDIMM_12V_FACTOR;
                                }
                                break;

                            case 3:
                                {
                                    // +5V
                                    fValue = nSrcVal * TO_VDIMM_5V_FACTOR;
                                }
                                break;

                            default:
                                {
                                    fValue = nSrcVal;
                                }
                                break;
                        }

                        if (fValue > 0.0f)
                        {
                            // Rounding to five decimals in double, with midpoints away from zero,
                            // strips float noise from the scaled product before it is stored back
                            // as Single.
                            nDestVal = (Single)Convert.ToSingle(Math.Round((Double)fValue, 5, MidpointRounding.AwayFromZero));
                        }
                    }

                    destinationValues.Add(nDestVal);
                }

                // For KabylakeX with seven readings, the last value is dropped. That leaves six
                // values for the six entries InitVoltageInput4IT8686 lists for a non-SkylakeX
                // processor. SkylakeX keeps all seven, and any other reading count stays as
                // converted.
                if (this.ProcessorCodeName == IntelCodeNames.KabylakeX && nSourceCount == 7)
                {
                    // Remove:Five: VCCGT
                    // index= 5 it's CPU_VCCSA, index= 6 IT's CPU_VCCGT
                    destinationValues.RemoveAt(6);
                }

                bRet = true;
            }
            catch
            {
                // Any exception from the loop or the removal is reported as false instead of
                // propagating.
                bRet = false;
            }

            return bRet;
        }


        /// <summary>
        /// Toes the voltage gain4 M G I d20xxxx09 first super.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns></returns>
        private Boolean ToVoltageGain4MGID20xxxx09FirstSuperIO(List<Single> sourceValues, ref List<Single> destinationValues)
        {
            Boolean bRet = false;
            const Single TO_VCORE_FACTOR = 1.649f;
            const Single TO_VDIMM_12V_FACTOR = 6.0f;
            const Single TO_VDIMM_5V_FACTOR = 2.5f;

            Single nSrcVal = 0.0f;
            Single fValue = 0.0f;
            Single nDestVal = 0.0f;
            Int32 nSourceCount = 0;

            if (null == destinationValues)
            {
                return bRet;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (0 == sourceValues.Count)
            {
                return bRet;
            }

            // This uses the same scaling table as the generic converter; only the element removed
            // afterwards differs.
            nSourceCount = sourceValues.Count;

            try
            {
                for (Int32 nX = 0; nX < nSourceCount; nX++)
                {
                    // Zero
                    nDestVal = 0.0f;
                    fValue = 0.0f;

                    nSrcVal = sourceValues[nX];

                    if (nSrcVal > 0.0f)
                    {
                        switch (nX)
                        {
                            // Example: 0.6 at position 1 becomes 0.9894 after scaling and
                            // rounding.
                            case 1:
                                {
                                    // VCORE
                                    fValue = nSrcVal * TO_VCORE_FACTOR;
                                }
                                break;

                            case 2:
                                {
                                    // +12V
                                    fValue = nSrcVal * TO_VDIMM_12V_FACTOR;
                                }
                                break;

                            case 3:
                                {
                                    // +5V
                                    fValue = nSrcVal * TO_VDIMM_5V_FACTOR;
                                }
                                break;

                            default:
                                {
                                    fValue = nSrcVal;
                                }
                                break;
                        }

                        if (fValue > 0.0f)
                        {
                            nDestVal = (Single)Convert.ToSingle(Math.Round((Double)fValue, 5, MidpointRounding.AwayFromZero));
                        }
                    }

                    destinationValues.Add(nDestVal);
                }

                // Seven readings lose position 4, so the six outputs correspond to positions 0, 1,
                // 2, 3, 5 and 6, the same Index values InitVoltageInput4IT8686MGID20xxxx09 lists.
                // Every later value shifts down by one in the list. This happens regardless of the
                // processor code name.
                if (nSourceCount == 7)
                {
                    // Remove:Four: VCCGT
                    // index= 4 it's CPU_VCCSA, index= 6 IT's CPU_VCCGT
                    destinationValues.RemoveAt(4);
                }

                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Toes the voltage gain4 generic second super.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns></returns>
        protected Boolean ToVoltageGain4GenericSecondSuperIO(List<Single> sourceValues, Boolean bSkylakeX, ref List<Single> destinationValues)
        {
            Boolean bRet = false;
            const Single TO_VCORE_FACTOR = 1.649f;

            Single nSourceVal = 0.0f;
            Single fValue = 0.0f;
            Single nDestVal = 0.0f;
            Int32 nSourceCount = 0;

            if (null == destinationValues)
            {
                return bRet;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (0 == sourceValues.Count)
            {
                return bRet;
            }
            // No try/catch is used here because every index stays below nSourceCount and nothing
            // is removed.
            nSourceCount = sourceValues.Count;

            for (Int32 nX = 0; nX < nSourceCount; nX++)
            {
                // Positions 0 and 3 are never reported for these groups, so the output is shorter
                // than the input and follows the order of the surviving positions.
                switch (nX)
                {
                    case 0:
                    case 3:
                        {
                            // VTT
                            continue;
                        }

                    default:
                        break;
                }

                // KabylakeX also drops positions 1 and 5. With six readings, SkylakeX keeps
                // positions 1, 2, 4 and 5 while KabylakeX keeps 2 and 4, matching the entries
                // InitVoltageInput4IT879X lists for each.
                if (this.ProcessorCodeName == IntelCodeNames.KabylakeX)
                {
                    switch (nX)
                    {
                        case 1:
                            {
                                // PCH Core
                                continue;
                            }

                        case 5:
                            {
                                // CPU MESH                            
                                continue;
                            }
                    }
                }

                // Zero
                nDestVal = 0.0f;
                fValue = 0.0f;

                nSourceVal = sourceValues[nX];

                // Because KabylakeX already skipped positions 1 and 5, the 1.649 scaling applies
                // only to other code names, and SkylakeX readings pass through. Example: a
                // non-SkylakeX reading of 0.6 at position 5 becomes 0.9894.
                if (nX == 1 || nX == 5)
                {
                    if (!bSkylakeX)
                    {
                        fValue = nSourceVal * TO_VCORE_FACTOR;
                    }
                    else
                    {
                        fValue = nSourceVal;
                    }
                }
                else
                {
                    fValue = nSourceVal;
                }

                // A non-positive or NaN reading ends as 0 because this test fails, even though no
                // test was made before scaling.
                if (fValue > 0.0f)
                {
                    nDestVal = (Single)Convert.ToSingle(Math.Round((Double)fValue, 5, MidpointRounding.AwayFromZero));
                }

                destinationValues.Add(nDestVal);
            }

            // True is returned even when every position was skipped and destinationValues is
            // empty, for example with a single reading at position 0.
            bRet = true;
            return bRet;
        }

        /// <summary>
        /// Toes the voltage gain4 M G I d20xxxx09 second super.
        /// </summary>
        /// <param name="sourceValues">The source values.</param>
        /// <param name="destinationValues">The destination values.</param>
        /// <returns></returns>
        protected Boolean ToVoltageGain4MGID20xxxx09SecondSuperIO(List<Single> sourceValues, Boolean bSkylakeX, ref List<Single> destinationValues)
        {
            Boolean bRet = false;
            const Single TO_VCORE_FACTOR = 1.649f;

            Single nSourceVal = 0.0f;
            Single fValue = 0.0f;
            Single nDestVal = 0.0f;
            Int32 nSourceCount = 0;

            if (null == destinationValues)
            {
                return bRet;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (0 == sourceValues.Count)
            {
                return bRet;
            }
            nSourceCount = sourceValues.Count;

            for (Int32 nX = 0; nX < nSourceCount; nX++)
            {
                // Positions 0, 3 and 5 are always skipped and position 6 is skipped just below, so
                // only 1, 2, 4 and any position from 7 up produce output. Six or seven readings
                // therefore give three values for the three entries
                // InitVoltageInput4IT879XMGID20xxxx09 lists.
                switch (nX)
                {
                    case 0:         // VTT
                    case 3:         // VIOA
                    case 5:         // VIOB
                        {
                            // V2.00.7000
                            continue;
                        }

                    default:
                        break;
                }

                if (nX == 6)
                {
                    continue;
                }

                // Zero
                nDestVal = 0.0f;
                fValue = 0.0f;

                nSourceVal = sourceValues[nX];

                // Only position 1 is scaled, and only when positive; for example, 0.6 becomes
                // 0.9894 after rounding.
                if (nX == 1)
                {
                    if (nSourceVal > 0.0f)
                    {
                        fValue = nSourceVal * TO_VCORE_FACTOR;
                    }
                }
                else
                {
                    fValue = nSourceVal;
                }

                if (fValue > 0.0f)
                {
                    // Rounding to five decimals in double, with midpoints away from zero, removes
                    // float noise left by the 1.649 multiplication.
                    nDestVal = (Single)Convert.ToSingle(Math.Round((Double)fValue, 5, MidpointRounding.AwayFromZero));
                }

                destinationValues.Add(nDestVal);
            }
            // As in the generic converter, true is returned even if every position was skipped.
            bRet = true;
            return bRet;
        }
    }
}
