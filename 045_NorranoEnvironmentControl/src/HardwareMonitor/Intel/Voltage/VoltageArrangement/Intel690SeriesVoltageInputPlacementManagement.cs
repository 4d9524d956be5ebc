/*
 * Describes, for twenty Intel 690-series motherboard groups, which voltage inputs of one or two
 * Super I/O chips carry which rails, and converts their raw readings into displayed voltages. The
 * constructor checks the group against the supported set, resolves the processor code name and
 * records how many inputs each chip contributes. Get rebuilds the ordered placement list for the
 * group: first-chip entries (IT8689E, indices 0 to 5 plus an optional 6), then second-chip entries
 * (IT8695, indices 1, 2, 4 and 5 when present). ToVoltageGain maps either chip's reading list onto
 * values in placement order, scaling first-chip inputs 1 to 3 and dropping inputs that have no
 * placement. RetrieveDDRVoltageInput is the shared table for the optional inputs, so placements,
 * counts and skip lists all follow from it.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement {
    using EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
    using EnvironmentControl.LowPinCount.ITE;
    using EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
    using Norrano.Processor;
    using Norrano.Processor.Intel;
    using System;
    using System.Collections.Generic;
    using GET = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel.MotherboardGroupIdentification;

    /// <summary>
    /// Every public path checks IsSupported first, so an unsupported group yields empty lists and
    /// false results. State set in the constructor, HealthNumber above all, is read later by Get
    /// and ToVoltageGain.
    /// </summary>
    internal class Intel690SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement {

        /// <summary>
        /// Aliases for the twenty supported group ids, used as case labels. The same set appears in
        /// CheckSupport, and each of them has a case in Get.
        /// </summary>
        private const GET                                   Group80020406       = GET.MGID_80020406;
        private const GET                                   Group80020407       = GET.MGID_80020407;
        private const GET                                   Group80030406       = GET.MGID_80030406;
        private const GET                                   Group80030407       = GET.MGID_80030407;
        private const GET                                   Group80040606       = GET.MGID_80040606;
        private const GET                                   Group80040607       = GET.MGID_80040607;
        private const GET                                   Group80050606       = GET.MGID_80050606;
        private const GET                                   Group80050607       = GET.MGID_80050607;
        private const GET                                   Group80060606       = GET.MGID_80060606;
        private const GET                                   Group80060607       = GET.MGID_80060607;
        private const GET                                   Group8008090A       = GET.MGID_8008090A;
        private const GET                                   Group8008090B       = GET.MGID_8008090B;
        private const GET                                   Group800A0909       = GET.MGID_800A0909;
        private const GET                                   Group800A090A       = GET.MGID_800A090A;
        private const GET                                   Group81030407       = GET.MGID_81030407;
        private const GET                                   Group81040606       = GET.MGID_81040606;
        private const GET                                   Group81040607       = GET.MGID_81040607;
        private const GET                                   Group81050607       = GET.MGID_81050607;
        private const GET                                   Group8108090A       = GET.MGID_8108090A;
        private const GET                                   Group810A090A       = GET.MGID_810A090A;

        /// <summary>
        /// Chip model stamped on every second-chip placement; first-chip placements get IT8689E,
        /// set locally in the IT868X builders.
        /// </summary>
        private const ChipModels                            SecondChipModel     = ChipModels.IT8695;

        /// <summary>
        /// Lazily built skip list for first-chip readings. Null means not built yet; once built it
        /// is reused on every later call, so it relies on HealthNumber staying as the constructor
        /// set it.
        /// </summary>
        private List<int>                                   m_skipIndex1stSIOTable;

        /// <summary>
        /// Passing the default code name makes the main constructor detect the code name and socket
        /// from the running processor.
        /// </summary>
        public Intel690SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber)
            : this(healthNumber, default(IntelCodeNames)) {
        }

        /// <summary>
        /// For an unsupported group the constructor returns right after setting IsSupported,
        /// leaving GroupNumber, HealthNumber, the code name and both input counts at their
        /// defaults.
        /// </summary>
        public Intel690SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName) {
            MotherboardGroupIdentificationDescription   mgiDescription   = null;
            List<VoltageInputPlacement>                 voltGainOrderX  = null;
            ProcessorVendors                            privderVendor   = ProcessorVendors.Intel;
            uint                                        processorLyout  = 0;
            IntelCodeNames                              codeName        = default(IntelCodeNames);
            IntelSocketTypes                            socketType      = default(IntelSocketTypes);
            VoltageInputTypes                           voltageInput6   = VoltageInputTypes.None;
            VoltageInputTypes                           voltageInput1   = VoltageInputTypes.None;

            m_skipIndex1stSIOTable  = null;
            IsSupported             = CheckSupport(healthNumber);
            if (!IsSupported)
                return;

            // GroupNumber holds the same id widened to ulong for the description lookup below.
            GroupNumber             = (ulong)healthNumber;
            HealthNumber            = healthNumber;
            // A default code name means none was given: the vendor and processor layout are read
            // from the processor and parsed into code name and socket. Otherwise only the socket
            // is derived from the given name.
            if (processorCodeName == default(IntelCodeNames)) {
                ProcessorInterpretor.GetManuature(out privderVendor, out processorLyout);
                IntelCPUParser.ToCodeName(processorLyout, out codeName, out socketType);
            }
            else {
                codeName                = processorCodeName;
                IntelCPUParser.ToSocketType(processorCodeName, out socketType);
            }
            ProcessorCodeName           = codeName;

            // The description is found by group, code name and socket; only its VoltageInputCount
            // is kept.
            MotherboardGroupParser                      .GetDescription(GroupNumber, codeName, socketType, out mgiDescription);
            VoltageInputCount                           = mgiDescription.VoltageInputCount;
            // True only for the six groups whose ids end in 0909, 090A or 090B; the second-chip
            // count below is set only for them.
            IsSecondSuperIOExist                        = CheckSupportStatus4SecondController(healthNumber);

            // Yields the optional first-chip input 6 and second-chip input 1 for this group; None
            // means that input gets no placement.
            RetrieveDDRVoltageInput(healthNumber, out voltageInput6, out voltageInput1);

            voltGainOrderX                              = new List<VoltageInputPlacement>();
            // The list is built only to be counted: 6 entries, or 7 when input 6 is set. For
            // example, a group ending in 0407 gets DRAM_Channel_AB at index 6, so its first count
            // is 7.
            InitVoltageInput4IT868X(ref voltGainOrderX, voltageInput6);
            FirstSuperIOVoltageInputCount               = voltGainOrderX.Count;
            if (IsSecondSuperIOExist) {
                // Cleared because Init4VoltageInput4IT879X appends instead of clearing. The three
                // fixed inputs are never None, so the second count is 3 when input 1 is None and 4
                // otherwise.
                voltGainOrderX.Clear();
                Init4VoltageInput4IT879X(ref voltGainOrderX, voltageInput1, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VCCSA, VoltageInputTypes.PCH_1d8);
                SecondSuperIOVoltageInputCount          = voltGainOrderX.Count;
            }
        }

        /// <summary>
        /// Fills the caller's list with this group's placements in reading order, first-chip
        /// entries and then second-chip entries. A null list is left alone; a non-null list is
        /// always cleared first, so an unsupported group gets it back empty.
        /// </summary>
        public override void Get(ref List<VoltageInputPlacement> pTargetVoltageInputPlacements) {
            GET                                         healthNumber        = default(GET);
            VoltageInputTypes                           voltageInput_1st6   = VoltageInputTypes.None;
            VoltageInputTypes                           voltageInput_2nd1   = VoltageInputTypes.None;

            if (pTargetVoltageInputPlacements == null)
                return;
            if (pTargetVoltageInputPlacements.Count > 0)
                pTargetVoltageInputPlacements.Clear();
            if (!IsSupported)
                return;

            // The stored id is one of the supported groups at this point, and each of them has a
            // case below.
            healthNumber                                = HealthNumber;
            switch (healthNumber) {
            // No DDR input on either chip here: 6 first-chip entries (0 to 5) plus second-chip
            // entries at 2, 4 and 5, nine in all.
            case Group800A0909                          :
                InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements, VoltageInputTypes.None);
                Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements, VoltageInputTypes.None, VoltageInputTypes.PCH_0d82, VoltageInputTypes.CPU_VCCSA, VoltageInputTypes.PCH_1d8);
                break;
            // Second-chip input 1 is CPU_VDD2 for these groups, or DDRVTT_Channel_AB for 8008090B,
            // which alone also gets DRAM_Channel_AB at first-chip index 6. So 8008090B yields 7 +
            // 4 = 11 entries and the other four yield 6 + 4 = 10.
            case Group8008090A                          :
            case Group8008090B                          :
            case Group800A090A                          :
            case Group8108090A                          :
            case Group810A090A                          :
                RetrieveDDRVoltageInput(healthNumber, out voltageInput_1st6, out voltageInput_2nd1);

                // Must run before the second-chip call, because it clears the list while
                // Init4VoltageInput4IT879X only appends.
                InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements, voltageInput_1st6);
                Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements, voltageInput_2nd1, VoltageInputTypes.PCH_0d82, VoltageInputTypes.CPU_VCCSA, VoltageInputTypes.PCH_1d8);
                break;
            // Single-chip groups with DRAM_Channel_AB at index 6, seven entries each. The constant
            // matches what RetrieveDDRVoltageInput returns for every one of these groups.
            case Group80020407                          :
            case Group80030407                          :
            case Group80040607                          :
            case Group80050607                          :
            case Group80060607                          :
            case Group81030407                          :
            case Group81040607                          :
            case Group81050607                          :
                InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements, VoltageInputTypes.DRAM_Channel_AB);
                break;
            // Single-chip groups: RetrieveDDRVoltageInput gives None for input 6 for each of them,
            // so each yields entries 0 to 5 only.
            case Group80020406                          :
            case Group80030406                          :
            case Group80040606                          :
            case Group80050606                          :
            case Group80060606                          :
            case Group81040606                          :
                RetrieveDDRVoltageInput(healthNumber, out voltageInput_1st6, out voltageInput_2nd1);

                InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements, voltageInput_1st6);
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Converts one chip's raw readings into the values shown for its placements. It returns
        /// false with an empty destination when the source is empty or the group is unsupported,
        /// and false with the destination untouched when that is null. Otherwise it returns the
        /// result of the chip-specific conversion.
        /// </summary>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues) {
            bool    bReturn         = false;

            if (destinationValues == null)
                return bReturn;
            if (destinationValues.Count > 0)
                destinationValues.Clear();
            if (sourceValues.Count == 0)
                return bReturn;
            if (!IsSupported)
                return bReturn;

            if (bFirstSuperIO) {
                // Built on the first first-chip call: it holds index 6 when the group has no input
                // 6, and is empty otherwise.
                if (m_skipIndex1stSIOTable == null) {
                    m_skipIndex1stSIOTable          = new List<int>();
                    RetrieveSkipIndex4FirstSuperIO(HealthNumber, ref m_skipIndex1stSIOTable);
                }
                // An empty skip list goes to the two-argument overload; otherwise the overload
                // below drops the skipped readings.
                if (m_skipIndex1stSIOTable.Count == 0)
                    bReturn                         = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
                else
                    bReturn                         = ToVoltageGain4FirstSuperIO(sourceValues, m_skipIndex1stSIOTable, ref destinationValues);
            }
            else
                bReturn                             = ToVoltageGain4SecondSuperIO(HealthNumber, sourceValues, ref destinationValues);
            return bReturn;
        }

        /// <summary>
        /// Scales first-chip readings by input index: index 1 times 1.649, index 2 times 6, index 3
        /// times 2.5, all others unchanged, then rounds to five decimals with midpoints away from
        /// zero. Skipped indices add no entry, so later readings move up one slot. For example,
        /// readings 1.2, 2.0 and 2.1 at indices 1 to 3 give 1.9788, 12 and 5.25. Any exception in
        /// the loop returns false, possibly after some values were already added.
        /// </summary>
        protected bool ToVoltageGain4FirstSuperIO(List<float> sourceValues, List<int> sourceSkipVoltageInputTable, ref List<float> destinationValues) {
            bool    bReturn     = false;
            float   gain1       = 1.649f;
            float   gain2       = 6;
            float   gain3       = 2.5f;
            float   value       = 0;
            float   valueX      = 0;
            float   result      = 0;
            int     iCount      = 0;

            if (destinationValues == null)
                return bReturn;
            if (destinationValues.Count > 0)
                destinationValues.Clear();
            if (sourceValues.Count == 0)
                return bReturn;

            iCount                  = sourceValues.Count;
            try {
                for (int i = 0; i < iCount; i++) {
                    // Linear search; the table built by RetrieveSkipIndex4FirstSuperIO holds at
                    // most index 6.
                    if (sourceSkipVoltageInputTable.Count > 0 && sourceSkipVoltageInputTable.IndexOf(i) >= 0)
                        continue;
                        
                    result              = 0;
                    valueX              = 0;
                    value               = sourceValues[i];
                    // Readings of zero or less stay 0 and are still added, keeping one output per
                    // unskipped input.
                    if (value > 0) {
                        // Indices 1 to 3 are the inputs titled Positive3, Positive12 and Positive5
                        // in InitVoltageInput4IT868X, and only they are scaled.
                        switch (i) {
                        case 1:
                            valueX      = value * gain1;
                            break;
                        case 2:
                            valueX      = value * gain2;
                            break;
                        case 3:
                            valueX      = value * gain3;
                            break;
                        default:
                            valueX      = value;
                            break;
                        }
                        if (valueX > 0)
                            result      = Convert.ToSingle(Math.Round(valueX, 5, MidpointRounding.AwayFromZero));
                    }
                    destinationValues.Add(result);
                }
                // Reached only when every reading was converted without an exception.
                bReturn             = true;
            }
            catch {
                bReturn             = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Accepts exactly the twenty groups declared above; any other id, the default included, is
        /// unsupported.
        /// </summary>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber) {
            bool    bReturn     = false;

            switch (healthNumber) {
            case Group80020406                          :
            case Group80020407                          :
            case Group80030406                          :
            case Group80030407                          :
            case Group80040606                          :
            case Group80040607                          :
            case Group80050606                          :
            case Group80050607                          :
            case Group80060606                          :
            case Group80060607                          :
            case Group8008090A                          :
            case Group8008090B                          :
            case Group800A0909                          :
            case Group800A090A                          :
            case Group81030407                          :
            case Group81040606                          :
            case Group81040607                          :
            case Group81050607                          :
            case Group8108090A                          :
            case Group810A090A                          :
                bReturn                 = true;
                break;
            default:
                bReturn                 = false;
                break;
            }
            return bReturn;
        }

        /// <summary>
        /// The default id is rejected before the switch. Only the six groups ending in 0909, 090A
        /// or 090B have a second chip.
        /// </summary>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid) {
            bool        bReturn = false;

            if (healthid == default(MotherboardGroupIdentification))
                return bReturn;

            switch (healthid) {
            case Group8008090A:
            case Group8008090B:
            case Group800A0909:
            case Group800A090A:
            case Group8108090A:
            case Group810A090A:
                bReturn             = true;
                break;
            default:
                bReturn             = false;
                break;
            }
            return bReturn;
        }

        /// <summary>
        /// Clears the list, then adds IT8689E placements 0 to 5 with fixed titles (CPU_VCore,
        /// Positive3, Positive12, Positive5, CPU_VAXG, CPU_VCCIN_AUX), plus index 6 titled from
        /// voltageInput6 unless that is None. Because of the clear, it must run before anything
        /// that appends second-chip entries. A null list is ignored.
        /// </summary>
        private void InitVoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements, VoltageInputTypes voltageInput6) {
            VoltageInputPlacement       vip0        = null;
            VoltageInputPlacement       vip1        = null;
            VoltageInputPlacement       vip2        = null;
            VoltageInputPlacement       vip3        = null;
            VoltageInputPlacement       vip4        = null;
            VoltageInputPlacement       vip5        = null;
            VoltageInputPlacement       vip6        = null;
            ChipModels                  chipModel   = ChipModels.IT8689E;
                
            if (pVoltageInputPlacements == null)
                return;
            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            vip0                    = new VoltageInputPlacement();
            vip0.Index              = 0;
            vip0.ChipModel          = chipModel;
            vip0.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(vip0);

            vip1                    = new VoltageInputPlacement();
            vip1.Index              = 1;
            vip1.ChipModel          = chipModel;
            vip1.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(vip1);
                
            vip2                    = new VoltageInputPlacement();
            vip2.Index              = 2;
            vip2.ChipModel          = chipModel;
            vip2.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(vip2);
                
            vip3                    = new VoltageInputPlacement();
            vip3.Index              = 3;
            vip3.ChipModel          = chipModel;
            vip3.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pVoltageInputPlacements.Add(vip3);
                
            vip4                    = new VoltageInputPlacement();
            vip4.Index              = 4;
            vip4.ChipModel          = chipModel;
            vip4.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VAXG);
            pVoltageInputPlacements.Add(vip4);
                
            vip5                    = new VoltageInputPlacement();
            vip5.Index              = 5;
            vip5.ChipModel          = chipModel;
            vip5.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCIN_AUX);
            pVoltageInputPlacements.Add(vip5);

            if (voltageInput6 != VoltageInputTypes.None) {
                vip6                    = new VoltageInputPlacement();
                vip6.Index              = 6;
                vip6.ChipModel          = chipModel;
                vip6.Title              = IntelVoltageInNameGenerator.ToTitle(voltageInput6);
                pVoltageInputPlacements.Add(vip6);
            }
        }

        /// <summary>
        /// Clears the list and adds five IT8689E placements: indices 0 to 3 with the same titles as
        /// InitVoltageInput4IT868X, plus index 6 titled DRAM_Channel_AB. Indices 4 and 5 are left
        /// out.
        /// </summary>
        private void Init5VoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements) {
            VoltageInputPlacement       vip0        = null;
            VoltageInputPlacement       vip1        = null;
            VoltageInputPlacement       vip2        = null;
            VoltageInputPlacement       vip3        = null;
            VoltageInputPlacement       vip6        = null;
            ChipModels                  chipModel   = ChipModels.IT8689E;

            if (pVoltageInputPlacements == null)
                return;
            if (pVoltageInputPlacements.Count > 0)
                pVoltageInputPlacements.Clear();

            vip0                    = new VoltageInputPlacement();
            vip0.Index              = 0;
            vip0.ChipModel          = chipModel;
            vip0.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(vip0);

            vip1                    = new VoltageInputPlacement();
            vip1.Index              = 1;
            vip1.ChipModel          = chipModel;
            vip1.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(vip1);
                
            vip2                    = new VoltageInputPlacement();
            vip2.Index              = 2;
            vip2.ChipModel          = chipModel;
            vip2.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(vip2);
                
            vip3                    = new VoltageInputPlacement();
            vip3.Index              = 3;
            vip3.ChipModel          = chipModel;
            vip3.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pVoltageInputPlacements.Add(vip3);

            vip6                    = new VoltageInputPlacement();
            vip6.Index              = 6;
            vip6.ChipModel          = chipModel;
            vip6.Title              = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB);
            pVoltageInputPlacements.Add(vip6);
        }

        /// <summary>
        /// Appends IT8695 placements without clearing, at the fixed indices 1, 2, 4 and 5, each
        /// only when its type is not None. Indices 0 and 3 never get a placement, which matches the
        /// readings ToVoltageGain4SecondSuperIO drops. A null list is ignored.
        /// </summary>
        private void Init4VoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements, VoltageInputTypes voltageInput1, VoltageInputTypes voltageInput2, VoltageInputTypes voltageInput4, VoltageInputTypes voltageInput5) {
            VoltageInputPlacement   vip1        = null;
            VoltageInputPlacement   vip2        = null;
            VoltageInputPlacement   vip4        = null;
            VoltageInputPlacement   vip5        = null;
            ChipModels              chipModel   = SecondChipModel;

            if (pVoltageInputPlacements == null)
                return;

            if (voltageInput1 != VoltageInputTypes.None) {
                vip1                    = new VoltageInputPlacement();
                vip1.Index              = 1;
                vip1.ChipModel          = chipModel;
                vip1.Title              = IntelVoltageInNameGenerator.ToTitle(voltageInput1);
                pVoltageInputPlacements.Add(vip1);
            }

            if (voltageInput2 != VoltageInputTypes.None) {
                vip2                    = new VoltageInputPlacement();
                vip2.Index              = 2;
                vip2.ChipModel          = chipModel;
                vip2.Title              = IntelVoltageInNameGenerator.ToTitle(voltageInput2);
                pVoltageInputPlacements.Add(vip2);
            }

            if (voltageInput4 != VoltageInputTypes.None) {
                vip4                    = new VoltageInputPlacement();
                vip4.Index              = 4;
                vip4.ChipModel          = chipModel;
                vip4.Title              = IntelVoltageInNameGenerator.ToTitle(voltageInput4);
                pVoltageInputPlacements.Add(vip4);
            }

            if (voltageInput5 != VoltageInputTypes.None) {
                vip5                    = new VoltageInputPlacement();
                vip5.Index              = 5;
                vip5.ChipModel          = chipModel;
                vip5.Title              = IntelVoltageInNameGenerator.ToTitle(voltageInput5);
                pVoltageInputPlacements.Add(vip5);
            }
        }

        /// <summary>
        /// Passes second-chip readings through without gain, rounded to five decimals away from
        /// zero, with readings of zero or less set to 0. Indices 0 and 3 are always dropped, index
        /// 1 is dropped for 800A0909, and readings past index 5 are kept. For example, six readings
        /// r0 to r5 give r1, r2, r4, r5, or r2, r4, r5 for 800A0909. Groups without a second chip
        /// return false with an empty destination.
        /// </summary>
        private bool ToVoltageGain4SecondSuperIO(MotherboardGroupIdentification sourceHealthNumber, List<float> sourceValues, ref List<float> destinationValues) {
            bool    bReturn         = false;
            float   value           = 0;
            float   result          = 0;

            if (destinationValues == null)
                return bReturn;
            if (destinationValues.Count > 0)
                destinationValues.Clear();
            if (sourceValues.Count == 0)
                return bReturn;

            switch (sourceHealthNumber) {
            case Group8008090A:
            case Group8008090B:
            case Group800A0909:
            case Group800A090A:
            case Group8108090A:
            case Group810A090A:
                for (int iii = 0; iii < sourceValues.Count; iii++) {
                    switch (iii) {
                    case 0:
                        continue;
                    case 1:
                        // 800A0909 has no second-chip input 1, because RetrieveDDRVoltageInput
                        // leaves it None for that group.
                        if (sourceHealthNumber == Group800A0909)
                            continue;
                        break;
                    case 3:
                        continue;
                    default:
                        break;
                    }

                    result                  = 0;
                    value                   = 0;
                    value                   = sourceValues[iii];
                    if (value > 0)
                        result              = Convert.ToSingle(Math.Round(value, 5, MidpointRounding.AwayFromZero));
                    destinationValues.Add(result);
                }
                bReturn                     = true;
                break;
            default:
                break;
            }
            return bReturn;
        }

        /// <summary>
        /// Maps a group to its optional DDR-related inputs, first-chip input 6 and second-chip
        /// input 1, which callers use for placements, counts and the skip list. Both start as None.
        /// Groups not named in any case, such as 800A0909, 80020406 and 81040606, keep None for
        /// both.
        /// </summary>
        private void RetrieveDDRVoltageInput(MotherboardGroupIdentification healthid, out VoltageInputTypes it8689VoltageInput6, out VoltageInputTypes it87952VoltageInput1) {
            it8689VoltageInput6             = VoltageInputTypes.None;
            it87952VoltageInput1            = VoltageInputTypes.None;
            switch (healthid) {
            // Input 6 absent and CPU_VDD2 on second-chip input 1. For the two single-chip groups
            // here, the second value is not used: Get reads only input 6 for them, and the
            // constructor counts second-chip inputs only when a second chip exists.
            case Group80050606                          :
            case Group80060606                          :
            case Group8008090A                          :
            case Group800A090A                          :
            case Group8108090A                          :
            case Group810A090A                          :
                it8689VoltageInput6         = VoltageInputTypes.None;
                it87952VoltageInput1        = VoltageInputTypes.CPU_VDD2;
                break;
            // The only group that sets both inputs.
            case Group8008090B                          :
                it87952VoltageInput1        = VoltageInputTypes.DDRVTT_Channel_AB;
                it8689VoltageInput6         = VoltageInputTypes.DRAM_Channel_AB;
                break;
            // Single-chip groups with DRAM_Channel_AB at first-chip index 6.
            case Group80020407                          :
            case Group80030407                          :
            case Group80040607                          :
            case Group80050607                          :
            case Group80060607                          :
            case Group81030407                          :
            case Group81040607                          :
            case Group81050607                          :
                it8689VoltageInput6         = VoltageInputTypes.DRAM_Channel_AB;
                it87952VoltageInput1        = VoltageInputTypes.None;
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Fills the caller's table with the first-chip input indices whose readings have no
        /// placement, which is index 6 when the group has no input 6. A null table is ignored, an
        /// existing one is cleared first, and the default id leaves it empty.
        /// </summary>
        private void RetrieveSkipIndex4FirstSuperIO(MotherboardGroupIdentification healthid, ref List<int> skipIndexTable) {
            VoltageInputTypes       voltageInput6   = VoltageInputTypes.None;
            VoltageInputTypes       voltageInput1   = VoltageInputTypes.None;

            if (skipIndexTable == null)
                return;
            if (skipIndexTable.Count > 0)
                skipIndexTable.Clear();
            if (healthid == default(MotherboardGroupIdentification))
                return;

            RetrieveDDRVoltageInput(healthid, out voltageInput6, out voltageInput1);
            if (voltageInput6 == VoltageInputTypes.None)
                skipIndexTable.Add(6);
        }
    }
}
