/*
 * Maps the voltage inputs of a set of 790-series motherboard groups onto two monitoring chips and
 * converts their raw readings into displayed voltages. The first super IO is an IT8689E, and some
 * groups also have an IT87952E as the second super IO. The constructor decides support from the
 * group, resolves the processor code name and socket, and counts each chip's placements by
 * building the same lists that Get later returns. Get rebuilds the full placement list for the
 * group, first-chip entries followed by second-chip entries. ToVoltageGain converts one chip's
 * readings per call, scaling the first chip's 3.3 V, 12 V and 5 V pins and dropping pins that have
 * no placement, so each output value lines up with a placement. RetrieveDDRVoltageInput is the one
 * per-group table that both placement and conversion consult for the optional DRAM inputs, which
 * keeps the two in step.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;

using Processor = Norrano.Processor;


namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// Defines 790-series voltage input placement.
    /// </summary>
    class Intel790SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        //
        // fields
        //
        private List<int> m_skipIndex1stSIOTable;


        //
        // methods
        //
        /// <summary>
        /// Initializes a <c>Intel790SeriesVoltageInputPlacementManagement</c> instance.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        public Intel790SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber)
            : this(healthNumber, Processor.Intel.IntelCodeNames.Unknown)
        {
        }

        /// <summary>
        /// Initializes a <c>Intel790SeriesVoltageInputPlacementManagement</c> instance.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <param name="processorCodeName">The processor code name.</param>
        public Intel790SeriesVoltageInputPlacementManagement(MotherboardGroupIdentification healthNumber, Processor.Intel.IntelCodeNames processorCodeName)
        {
            MotherboardGroupIdentificationDescription pValue = null;
            List<VoltageInputPlacement> pVoltageInputs = null;
            Processor.ProcessorVendors vendor = Processor.ProcessorVendors.Intel;
            uint mSignature = 0U;
            Processor.Intel.IntelCodeNames codeName = Processor.Intel.IntelCodeNames.Unknown;
            Processor.Intel.IntelSocketTypes socketType = Processor.Intel.IntelSocketTypes.Unknown;
            VoltageInputTypes ddrVoltageInput = VoltageInputTypes.None;
            VoltageInputTypes ddrVTTVoltageInput = VoltageInputTypes.None;


            // Left null so ToVoltageGain builds the first-chip skip table on its first call and
            // then reuses it for the life of the instance; a later change to HealthNumber would
            // not rebuild it.
            m_skipIndex1stSIOTable = null;

            // Support depends only on the group value: the twenty groups listed in CheckSupport
            // are accepted, and any other value, Unknown included, makes the instance unsupported.
            IsSupported = CheckSupport(healthNumber);

            if (!IsSupported)
            {
                // An unsupported instance returns before GroupNumber, HealthNumber,
                // ProcessorCodeName and the input counts are assigned; Get and ToVoltageGain check
                // IsSupported and return empty results for it.
                return;
            }

            //
            // initial health number
            //
            GroupNumber = (ulong)healthNumber;
            // GroupNumber holds the numeric form used by the parser lookup below, while
            // HealthNumber holds the enum value that every group switch in this class reads.
            HealthNumber = healthNumber;

            // With no code name supplied, both the code name and the socket are derived from the
            // running processor's signature; a supplied code name is used as is, and only its
            // socket type is looked up.
            if (processorCodeName == Processor.Intel.IntelCodeNames.Unknown)
            {
                Processor.ProcessorInterpretor.GetManuature(out vendor, out mSignature);
                // Code name and socket, together with the group, select the description from which
                // the input count is read below.
                Processor.Intel.IntelCPUParser.ToCodeName(mSignature, out codeName, out socketType);
            }
            else
            {
                codeName = processorCodeName;
                Processor.Intel.IntelCPUParser.ToSocketType(processorCodeName, out socketType);
            }//if (processorCodeName)


            // recode
            ProcessorCodeName = codeName;


            //
            // retrieve voltage input count
            //
            MotherboardGroupParser.GetDescription(GroupNumber, codeName, socketType, out pValue);
            // VoltageInputCount comes from the group description, not from the placement lists
            // built below, so it is a separate value from the two per-chip counts.
            VoltageInputCount = pValue.VoltageInputCount;


            //
            // check second super IO existence or not
            //
            IsSecondSuperIOExist = CheckSupportStatus4SecondController(healthNumber);

            // Looks up the first chip's pin 6 DRAM type and the second chip's pin 1 DDR VTT type
            // once and reuses them for both counts; None means the pin is not reported.
            RetrieveDDRVoltageInput(healthNumber, out ddrVoltageInput, out ddrVTTVoltageInput);


            //
            // voltage input placement
            //
            pVoltageInputs = new List<VoltageInputPlacement>();

            // Builds the first chip's list only to count it: six fixed inputs plus pin 6 when the
            // group has a DRAM type, so the count is 6 or 7. For example, Z790_X1926_1863_1507
            // gives 7 and Z790_X1933_1877_1505_1 gives 6.
            InitVoltageInput4IT868X(ref pVoltageInputs, ddrVoltageInput);/*It8689 placement*/
            FirstSuperIOVoltageInputCount = pVoltageInputs.Count;

            // Without a second chip, SecondSuperIOVoltageInputCount is not assigned here.
            if (IsSecondSuperIOExist)
            {
                //
                // second super IO volatge input 
                //
                pVoltageInputs.Clear();
                // The helper appends without clearing, so the Clear above keeps first-chip entries
                // out of this count. Only whether each argument is None affects the count: 4 when
                // a DDR VTT type exists and 3 otherwise, e.g. 3 for Z790_X1934_1860_1505, whose
                // lookup returns None.
                Init4VoltageInput4IT879X(ref pVoltageInputs, ddrVTTVoltageInput, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VCCSA, VoltageInputTypes.PCH_1d8);
                SecondSuperIOVoltageInputCount = pVoltageInputs.Count;
            }//if (IsSecondSuperIOExist)
        }

        /// <summary>
        /// Get voltage input placement of LPC controllers.
        /// </summary>
        /// <param name="pTargetVoltageInputPlacements">This parameter returns list of voltage input placement.</param>
        public override void Get(ref List<VoltageInputPlacement> pTargetVoltageInputPlacements)
        {
            MotherboardGroupIdentification healthNumber = 0;
            VoltageInputTypes ddrVoltageInput = VoltageInputTypes.None;
            VoltageInputTypes ddrVTTVoltageInput = VoltageInputTypes.None;


            // A null list is left alone and nothing is returned through it.
            if (pTargetVoltageInputPlacements == null)
            {
                return;
            }

            // Previous contents are cleared before the support check, so an unsupported instance
            // hands back an empty list rather than the caller's old entries.
            if (pTargetVoltageInputPlacements.Count > 0)
            {
                pTargetVoltageInputPlacements.Clear();
            }

            if (!IsSupported)
            {
                return;
            }

            healthNumber = HealthNumber;
            // Every group that CheckSupport admits appears in exactly one of these four layouts; a
            // group missing here would leave the list empty.
            switch (healthNumber)
            {
                // Groups with both chips that take their optional inputs from the lookup.
                // Z790_X1926_1863_1507 yields 7 first-chip plus 4 second-chip placements; the
                // other four yield 6 plus 4, with CPU_VDD2 on the second chip's pin 1.
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_1:
                case MotherboardGroupIdentification.Z790_X1926_1863_1507:
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_2:
                case MotherboardGroupIdentification.Z790_X1933_1878_1521:
                case MotherboardGroupIdentification.Z790_X1930_1879_1522:
                    #region Z790_X1933_1877_1505_1,Z790_X1926_1863_1507,Z790_X1933_1877_1505_2,Z790_X1933_1878_1521,Z790_X1930_1879_1522
                    RetrieveDDRVoltageInput(healthNumber, out ddrVoltageInput, out ddrVTTVoltageInput);

                    #region It8689
                    InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements, ddrVoltageInput);
                    #endregion

                    #region It87952
                    // Added after the first chip's entries because this helper does not clear the
                    // list. The result therefore holds the IT8689E entries at indexes 0 to 5 or 6,
                    // then the IT87952E entries at 1, 2, 4 and 5.
                    Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements, ddrVTTVoltageInput, VoltageInputTypes.PCH_0d82, VoltageInputTypes.CPU_VCCSA, VoltageInputTypes.PCH_1d8);
                    #endregion
                    #endregion

                    break;

                // First-chip-only groups whose pin 6 is always DRAM channel AB. Passing the type
                // directly matches what RetrieveDDRVoltageInput returns for these groups, so the 7
                // placements agree with the empty skip table used during conversion.
                case MotherboardGroupIdentification.Z790_X2362_1864_1508:
                case MotherboardGroupIdentification.Z790_X2360_1861_1505:
                case MotherboardGroupIdentification.Z790_X2361_1862_1506:
                case MotherboardGroupIdentification.Z790_X2364_1867_1510:
                case MotherboardGroupIdentification.Z790_X2365_1869_1511:
                case MotherboardGroupIdentification.Z790_X2368_1873_1514:
                    #region Z790_X2362_1864_1508,Z790_X2360_1861_1505,Z790_X2361_1862_1506,Z790_X2364_1867_1510,Z790_X2365_1869_1511,Z790_X2368_1873_1514
                    #region It8689
                    InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements, VoltageInputTypes.DRAM_Channel_AB);

                    #endregion

                    #endregion

                    break;

                // First-chip-only groups whose lookup reaches the default and returns None, so
                // they get the six fixed placements and conversion skips index 6.
                case MotherboardGroupIdentification.Z790_X2360_1860_1505:
                case MotherboardGroupIdentification.Z790_X1933_1859_1504:
                case MotherboardGroupIdentification.Z790_X2363_1865_1509:
                case MotherboardGroupIdentification.Z790_X2364_1866_1510:
                case MotherboardGroupIdentification.Z790_X2366_1870_1512:
                case MotherboardGroupIdentification.Z790_X2367_1871_1513:
                case MotherboardGroupIdentification.Z790_X2368_1872_1514:
                case MotherboardGroupIdentification.Z790_X2365_1868_1511:
                    #region Z790_X2360_1860_1505,Z790_X1933_1859_1504,Z790_X2363_1865_1509,Z790_X2364_1866_1510,Z790_X2366_1870_1512,Z790_X2367_1871_1513,Z790_X2368_1872_1514
                    RetrieveDDRVoltageInput(healthNumber, out ddrVoltageInput, out ddrVTTVoltageInput);

                    #region It8689
                    InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements, ddrVoltageInput);
                    #endregion
                    #endregion

                    break;

                // Has the second chip but no DRAM or DDR VTT type. This gives 6 first-chip
                // placements and 3 second-chip ones at pins 2, 4 and 5, matching the second-chip
                // conversion, which also drops pin 1 for this group.
                case MotherboardGroupIdentification.Z790_X1934_1860_1505:
                    #region Z790_X1934_1860_1505
                    #region It8689
                    InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements, VoltageInputTypes.None);

                    #endregion

                    #region It87952
                    Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements, VoltageInputTypes.None, VoltageInputTypes.PCH_0d82, VoltageInputTypes.CPU_VCCSA, VoltageInputTypes.PCH_1d8);

                    #endregion

                    #endregion

                    break;
            }//switch (healthNumber)
        }

        /// <summary>
        /// Convert voltage input to gain.
        /// 
        /// ITE IT8689E+IT87952E:
        ///     Total inputs:
        ///         First SuperIO: 6~7(0~6)
        ///         Second SuperIO: 4(1~5)
        /// </summary>
        /// <param name="bFirstSuperIO">This parameter indicates first or second super IO.</param>
        /// <param name="sourceValues">The source values of voltage input.</param>
        /// <param name="destinationValues">This parameter returns the values after gain.</param>
        /// <returns>This function returns operation status. False indicates no changed.</returns>
        public override bool ToVoltageGain(bool bFirstSuperIO, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool status = false;


            // A null destination returns false without touching anything.
            if (destinationValues == null)
            {
                return status;
            }

            // The destination is cleared before the empty-source and support checks, so those
            // cases return false with an empty list.
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return status;
            }

            if (!IsSupported)
            {
                return status;
            }


            if (bFirstSuperIO)
            {
                #region First
                // The skip table is built on the first first-chip call and kept in the field, so
                // the group lookup runs only once per instance.
                if (m_skipIndex1stSIOTable == null)
                {
                    m_skipIndex1stSIOTable = new List<int>();
                    // Holds only index 6 for groups without a DRAM type on pin 6, and stays empty
                    // otherwise.
                    RetrieveSkipIndex4FirstSuperIO(HealthNumber, ref m_skipIndex1stSIOTable);
                }

                // An empty table selects the two-argument overload, which takes no skip list; a
                // non-empty table filters the listed indexes out of the output.
                if (m_skipIndex1stSIOTable.Count == 0)
                {
                    status = ToVoltageGain4FirstSuperIO(sourceValues, ref destinationValues);
                }
                else
                {
                    status = ToVoltageGain4FirstSuperIO(sourceValues, m_skipIndex1stSIOTable, ref destinationValues);
                }
                #endregion
            }
            else
            {
                #region Second
                // The second chip keeps no cached state; its pin filtering is decided on each call
                // from HealthNumber.
                status = ToVoltageGain4SecondSuperIO(HealthNumber, sourceValues, ref destinationValues);
                #endregion
            }

            return status;
        }


        /// <summary>
        /// Convert first super IO voltage input to gain.
        /// </summary>
        /// <param name="sourceValues">First super IO voltage input.</param>
        /// <param name="sourceSkipVoltageInputTable">This parameter containts indexes will be skipped.</param>
        /// <param name="destinationValues">This parameter returns the HW monitor-defined value iamges.</param>
        /// <returns>This function returns status. False indicates no changed value.</returns>
        protected bool ToVoltageGain4FirstSuperIO(List<float> sourceValues, List<int> sourceSkipVoltageInputTable, ref List<float> destinationValues)
        {
            bool status = false;

            // Multiplier for pin 1 (+3.3V): a raw 2.0 becomes about 3.298.
            float positive3Factor = 1.6490f;
            // Multiplier for pin 2 (+12V): a raw 2.0 becomes 12.0.
            float positive12Factor = 6;
            // Multiplier for pin 3 (+5V): a raw 2.0 becomes 5.0.
            float positive5Factor = 2.5f;

            float sourceValue = 0;
            float destinationValue = 0;
            float destinationValue2 = 0;
            int inputCount = 0;


            if (destinationValues == null)
            {
                return status;
            }

            // Emptied before the empty-source check, so an empty source returns false with an
            // empty destination.
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return status;
            }



            // The loop runs over every reading supplied, so readings past pin 3 that are not
            // skipped pass through unscaled.
            inputCount = sourceValues.Count;
            try
            {
                // Once an index is skipped, output position no longer equals pin number. With
                // seven readings and skip table {6}, the output holds the six values for pins 0 to
                // 5, matching the six first-chip placements.
                for (int i = 0; i < inputCount; i++)
                {
                    if (sourceSkipVoltageInputTable.Count > 0)
                    {
                        // IndexOf is a linear search, which is adequate for the single-entry
                        // tables that RetrieveSkipIndex4FirstSuperIO builds.
                        if (sourceSkipVoltageInputTable.IndexOf(i) >= 0)
                        {
                            continue;
                        }
                    }

                    // Reset on each pass so a zero or negative reading is written as 0 rather than
                    // carrying over the previous pin's value.
                    destinationValue2 = 0;
                    destinationValue = 0;
                    sourceValue = sourceValues[i];
                    // Non-positive readings still take a slot, as 0, so only the skip table
                    // shortens the output.
                    if (sourceValue > 0)
                    {
                        switch (i)
                        {
                            case 1://+3.3V
                                destinationValue = sourceValue * positive3Factor;
                                break;

                            case 2://+12V
                                destinationValue = sourceValue * positive12Factor;
                                break;

                            case 3://+5V
                                destinationValue = sourceValue * positive5Factor;
                                break;

                            // Pins 0, 4, 5, 6 and any beyond pass through without scaling.
                            default:
                                destinationValue = sourceValue;
                                break;
                        }//switch (i)

                        if (destinationValue > 0)
                        {
                            // Rounded in double to five decimals with halves away from zero, then
                            // narrowed back to float.
                            destinationValue2 = System.Convert.ToSingle(System.Math.Round(destinationValue, 5, System.MidpointRounding.AwayFromZero));
                        }
                    }//if (sourceValue > 0)

                    destinationValues.Add(destinationValue2);
                }//for(int i = 0; 

                // Becomes true once every reading has been handled, even if all of them were zero.
                status = true;
            }
            catch
            {
                // Values added before the exception stay in the destination, so a false result can
                // come with a partial list.
                status = false;
            }


            return status;
        }

        /// <summary>
        /// Checks this instance is supported.
        /// </summary>
        /// <returns>This function returns operation status. False indicates unknown error.</returns>
        private bool CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            bool status = false;


            // Adding a group here also needs a case in Get, which otherwise returns an empty list
            // for it. If the group has a second chip or DRAM pins, it also needs entries in the
            // other group switches.
            switch (healthNumber)
            {
                case MotherboardGroupIdentification.Z790_X2360_1860_1505:
                case MotherboardGroupIdentification.Z790_X2362_1864_1508:
                case MotherboardGroupIdentification.Z790_X1933_1859_1504:
                case MotherboardGroupIdentification.Z790_X2360_1861_1505:
                case MotherboardGroupIdentification.Z790_X2363_1865_1509:
                case MotherboardGroupIdentification.Z790_X2361_1862_1506:
                case MotherboardGroupIdentification.Z790_X2364_1866_1510:
                case MotherboardGroupIdentification.Z790_X2364_1867_1510:
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_1:
                case MotherboardGroupIdentification.Z790_X1926_1863_1507:
                case MotherboardGroupIdentification.Z790_X1934_1860_1505:
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_2:

                case MotherboardGroupIdentification.Z790_X2365_1868_1511:
                case MotherboardGroupIdentification.Z790_X2365_1869_1511:
                case MotherboardGroupIdentification.Z790_X2366_1870_1512:
                case MotherboardGroupIdentification.Z790_X2367_1871_1513:
                case MotherboardGroupIdentification.Z790_X2368_1872_1514:
                case MotherboardGroupIdentification.Z790_X2368_1873_1514:
                case MotherboardGroupIdentification.Z790_X1933_1878_1521:
                case MotherboardGroupIdentification.Z790_X1930_1879_1522:
                    #region
                    status = true;
                    #endregion
                    break;

                default:
                    #region
                    status = false;
                    #endregion
                    break;
            }//switch (healthNumber)

            return status;
        }

        /// <summary>
        /// Checks second super IO is supported or not.
        /// </summary>
        /// <param name="healthid">The health identifier.</param>
        /// <returns>This function returns supported or not. True means supported.</returns>
        private bool CheckSupportStatus4SecondController(MotherboardGroupIdentification healthid)
        {
            bool status = false;


            // Unknown returns false early, the same result the default branch would give.
            if (healthid == MotherboardGroupIdentification.Unknown)
            {
                return status;
            }

            // These six groups are the same ones that Get and ToVoltageGain4SecondSuperIO treat as
            // having the IT87952E; the lists must match, or the counts, placements and conversions
            // will disagree.
            switch (healthid)
            {
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_1:
                case MotherboardGroupIdentification.Z790_X1926_1863_1507:
                case MotherboardGroupIdentification.Z790_X1934_1860_1505:
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_2:

                case MotherboardGroupIdentification.Z790_X1933_1878_1521:
                case MotherboardGroupIdentification.Z790_X1930_1879_1522:
                    #region
                    status = true;
                    #endregion
                    break;

                default:
                    #region
                    status = false;
                    #endregion
                    break;
            }//switch (healthNumber)

            return status;
        }


        /// <summary>
        /// Init 6 or 7 voltage inputs of IT8689.
        /// </summary>
        /// <param name="pVoltageInputPlacements">This parameter returns placement list.</param>
        /// <param name="voltageInput6">The voltage input 6.</param>
        private void InitVoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements, VoltageInputTypes voltageInput6)
        {
            VoltageInputPlacement voltageInput1 = null;
            VoltageInputPlacement voltageInput2 = null;
            VoltageInputPlacement voltageInput3 = null;
            VoltageInputPlacement voltageInput4 = null;
            VoltageInputPlacement voltageInput5 = null;
            VoltageInputPlacement voltageInput6Placement = null;
            VoltageInputPlacement voltageInput7 = null;
            ChipModels model = ChipModels.IT8689E;

            // A null list is left alone.
            if (pVoltageInputPlacements == null)
            {
                return;
            }

            // Unlike the second-chip helper, this one clears the list first, so it must run before
            // the second-chip entries when a combined list is built.
            if (pVoltageInputPlacements.Count > 0)
            {
                pVoltageInputPlacements.Clear();
            }

            #region Voltage input
            #region Input 1
            voltageInput1 = new VoltageInputPlacement();
            // Index is the chip pin number that ToVoltageGain4FirstSuperIO also switches on, so
            // placement indexes and scaling indexes must stay in step.
            voltageInput1.Index = 0;
            voltageInput1.ChipModel = model;
            voltageInput1.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(voltageInput1);
            #endregion

            #region Input 2
            voltageInput2 = new VoltageInputPlacement();
            // Pin 1 is the reading that conversion multiplies by 1.6490.
            voltageInput2.Index = 1;
            voltageInput2.ChipModel = model;
            voltageInput2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(voltageInput2);
            #endregion

            #region Input 3
            voltageInput3 = new VoltageInputPlacement();
            voltageInput3.Index = 2;
            voltageInput3.ChipModel = model;
            // Pin 2 is the reading that conversion multiplies by 6.
            voltageInput3.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(voltageInput3);
            #endregion

            #region Input 4
            voltageInput4 = new VoltageInputPlacement();
            voltageInput4.Index = 3;
            voltageInput4.ChipModel = model;
            // Pin 3 is the reading that conversion multiplies by 2.5.
            voltageInput4.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pVoltageInputPlacements.Add(voltageInput4);
            #endregion

            #region Input 5
            voltageInput5 = new VoltageInputPlacement();
            voltageInput5.Index = 4;
            voltageInput5.ChipModel = model;
            voltageInput5.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VAXG);
            pVoltageInputPlacements.Add(voltageInput5);
            #endregion

            #region Input 6
            voltageInput6Placement = new VoltageInputPlacement();
            voltageInput6Placement.Index = 5;
            voltageInput6Placement.ChipModel = model;
            voltageInput6Placement.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCIN_AUX);
            pVoltageInputPlacements.Add(voltageInput6Placement);
            #endregion

            #region Input 7
            /*DRAM Channel AB or None*/
            if (voltageInput6 != VoltageInputTypes.None)
            {
                // Pin 6 is added only when the caller passes a type other than None, and its title
                // comes from that argument, so the group lookup decides what this pin is labelled.
                voltageInput7 = new VoltageInputPlacement();
                voltageInput7.Index = 6;
                voltageInput7.ChipModel = model;
                voltageInput7.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput6);
                pVoltageInputPlacements.Add(voltageInput7);
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Init 5 voltage inputs of IT8689.
        /// </summary>
        /// <param name="pVoltageInputPlacements">This parameter returns placement list.</param>
        private void Init5VoltageInput4IT868X(ref List<VoltageInputPlacement> pVoltageInputPlacements)
        {
            VoltageInputPlacement voltageInput1 = null;
            VoltageInputPlacement voltageInput2 = null;
            VoltageInputPlacement voltageInput3 = null;
            VoltageInputPlacement voltageInput4 = null;
            VoltageInputPlacement voltageInput7 = null;
            ChipModels model = ChipModels.IT8689E;

            if (pVoltageInputPlacements == null)
            {
                return;
            }

            if (pVoltageInputPlacements.Count > 0)
            {
                pVoltageInputPlacements.Clear();
            }

            #region Voltage input
            #region Input 1
            voltageInput1 = new VoltageInputPlacement();
            voltageInput1.Index = 0;
            voltageInput1.ChipModel = model;
            voltageInput1.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore);
            pVoltageInputPlacements.Add(voltageInput1);
            #endregion

            #region Input 2
            voltageInput2 = new VoltageInputPlacement();
            voltageInput2.Index = 1;
            voltageInput2.ChipModel = model;
            voltageInput2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive3);
            pVoltageInputPlacements.Add(voltageInput2);
            #endregion

            #region Input 3
            voltageInput3 = new VoltageInputPlacement();
            voltageInput3.Index = 2;
            voltageInput3.ChipModel = model;
            voltageInput3.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12);
            pVoltageInputPlacements.Add(voltageInput3);
            #endregion

            #region Input 4
            voltageInput4 = new VoltageInputPlacement();
            voltageInput4.Index = 3;
            voltageInput4.ChipModel = model;
            voltageInput4.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5);
            pVoltageInputPlacements.Add(voltageInput4);
            #endregion

            #region Input 7
            voltageInput7 = new VoltageInputPlacement();
            voltageInput7.Index = 6;
            voltageInput7.ChipModel = model;
            voltageInput7.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB);
            pVoltageInputPlacements.Add(voltageInput7);
            #endregion
            #endregion
        }

        /// <summary>
        /// Init 4 voltage inputs of IT879X.
        /// </summary>
        /// <param name="pVoltageInputPlacements">This parameter returns placement list.</param>
        /// <param name="voltageInput1">The voltage input 1.</param>
        /// <param name="voltageInput2">The voltage input 2.</param>
        /// <param name="voltageInput4">The voltage input 4.</param>
        /// <param name="voltageInput5">The voltage input 5.</param>
        private void Init4VoltageInput4IT879X(ref List<VoltageInputPlacement> pVoltageInputPlacements, VoltageInputTypes voltageInput1, VoltageInputTypes voltageInput2, VoltageInputTypes voltageInput4, VoltageInputTypes voltageInput5)
        {
            VoltageInputPlacement voltageInput1_2 = null;
            VoltageInputPlacement voltageInput2_2 = null;
            VoltageInputPlacement voltageInput4_2 = null;
            VoltageInputPlacement voltageInput5_2 = null;
            ChipModels model = ChipModels.IT87952E;


            // A null list is left alone. An existing list is not cleared, so these entries are
            // added after whatever it already holds.
            if (pVoltageInputPlacements == null)
            {
                return;
            }

            #region Voltage input
            #region Input 1
            // Each of pins 1, 2, 4 and 5 is placed only when its type is not None, so this adds 0
            // to 4 entries. Pins 0 and 3 are never placed, matching the second-chip conversion,
            // which discards readings 0 and 3.
            if (voltageInput1 != VoltageInputTypes.None)
            {
                voltageInput1_2 = new VoltageInputPlacement();
                // Index 1 here is the second chip's own pin, so a combined list can contain index
                // 1 twice, told apart by ChipModel.
                voltageInput1_2.Index = 1;
                voltageInput1_2.ChipModel = model;
                voltageInput1_2.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput1);
                pVoltageInputPlacements.Add(voltageInput1_2);
            }
            #endregion

            #region Input 2
            if (voltageInput2 != VoltageInputTypes.None)
            {
                voltageInput2_2 = new VoltageInputPlacement();
                voltageInput2_2.Index = 2;
                voltageInput2_2.ChipModel = model;
                voltageInput2_2.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput2);
                pVoltageInputPlacements.Add(voltageInput2_2);
            }
            #endregion

            #region Input 4
            if (voltageInput4 != VoltageInputTypes.None)
            {
                voltageInput4_2 = new VoltageInputPlacement();
                voltageInput4_2.Index = 4;
                voltageInput4_2.ChipModel = model;
                voltageInput4_2.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput4);
                pVoltageInputPlacements.Add(voltageInput4_2);
            }
            #endregion

            #region Input 5
            if (voltageInput5 != VoltageInputTypes.None)
            {
                voltageInput5_2 = new VoltageInputPlacement();
                voltageInput5_2.Index = 5;
                voltageInput5_2.ChipModel = model;
                voltageInput5_2.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput5);
                pVoltageInputPlacements.Add(voltageInput5_2);
            }
            #endregion
            #endregion
        }


        /// <summary>
        /// Convert second super IO voltage input to gain.
        /// </summary>
        /// <param name="sourceHealthNumber">The health number IO voltage input.</param>
        /// <param name="sourceValues">Second super IO voltage input.</param>
        /// <param name="destinationValues">This parameter returns the HW monitor-defined value iamges.</param>
        /// <returns>This function returns status. False indicates no changed value.</returns>
        private bool ToVoltageGain4SecondSuperIO(MotherboardGroupIdentification sourceHealthNumber, List<float> sourceValues, ref List<float> destinationValues)
        {
            bool status = false;

            float sourceValue = 0;
            float destinationValue = 0;


            if (destinationValues == null)
            {
                return status;
            }

            // Emptied before the group check, so groups without a second chip return false with an
            // empty destination.
            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return status;
            }

            // Only the six second-chip groups are converted; every other group falls to default
            // and leaves status false.
            switch (sourceHealthNumber)
            {
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_1:
                case MotherboardGroupIdentification.Z790_X1926_1863_1507:
                case MotherboardGroupIdentification.Z790_X1934_1860_1505:
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_2:

                case MotherboardGroupIdentification.Z790_X1933_1878_1521:
                case MotherboardGroupIdentification.Z790_X1930_1879_1522:
                    #region Z790_X1933_1877_1505_1,Z790_X1926_1863_1507,Z790_X1934_1860_1505,Z790_X1933_1877_1505_2,Z790_X1933_1878_1521,Z790_X1930_1879_1522
                    // With six readings, the output takes pins 1, 2, 4 and 5 for four values, or
                    // pins 2, 4 and 5 for Z790_X1934_1860_1505. Readings past pin 5 are passed
                    // through as well.
                    for (int i = 0; i < sourceValues.Count; i++)
                    {
                        // Pin 0 has no placement on this chip, so its reading is dropped.
                        if (i == 0)
                        {
                            continue;
                        }

                        if (i == 1)
                        {
                            // Z790_X1934_1860_1505 has no DDR VTT type on pin 1, so its reading is
                            // dropped to match its three placements.
                            if (sourceHealthNumber == MotherboardGroupIdentification.Z790_X1934_1860_1505)
                            {
                                continue;
                            }
                        }//if (i == 1)

                        // Pin 3 has no placement on this chip, so its reading is dropped.
                        if (i == 3)
                        {
                            continue;
                        }

                        // Reset on each pass so a non-positive reading is written as 0.
                        destinationValue = 0;
                        sourceValue = 0;
                        sourceValue = sourceValues[i];
                        if (sourceValue > 0)
                        {
                            // Second-chip readings are not scaled, only rounded to five decimals
                            // with halves away from zero.
                            destinationValue = System.Convert.ToSingle(System.Math.Round(sourceValue, 5, System.MidpointRounding.AwayFromZero));
                        }

                        destinationValues.Add(destinationValue);
                    }//for(int i = 0; 

                    status = true;
                    #endregion
                    break;

                default:
                    break;
            }//switch (sourceHealthNumber)


            // status is true once a board with the second chip has been converted, and stays
            // false for other boards.
            return status;
        }


        /// <summary>
        /// Retrieve DDR voltage input of IT8689 and IT87952.
        /// </summary>
        /// <param name="healthid">The health identifier.</param>
        /// <param name="it8689VoltageInput6">The it 8689 voltage input6.</param>
        /// <param name="it87952VoltageInput1">The it 87952 voltage input1.</param>
        private void RetrieveDDRVoltageInput(MotherboardGroupIdentification healthid, out VoltageInputTypes it8689VoltageInput6, out VoltageInputTypes it87952VoltageInput1)
        {
            // Both outputs start as None, so any group without a case reports neither optional
            // pin.
            it8689VoltageInput6 = VoltageInputTypes.None;
            it87952VoltageInput1 = VoltageInputTypes.None;

            // The default branch covers Z790_X1934_1860_1505 and the eight first-chip-only groups
            // that Get places with six inputs.
            switch (healthid)
            {
                // The only group with both a DRAM type on the first chip and DDR VTT on the
                // second.
                case MotherboardGroupIdentification.Z790_X1926_1863_1507:
                    #region
                    it8689VoltageInput6 = VoltageInputTypes.DRAM_Channel_AB;
                    it87952VoltageInput1 = VoltageInputTypes.DDRVTT_Channel_AB;
                    #endregion
                    break;


                // First-chip-only groups: DRAM on pin 6 and nothing on the second chip.
                case MotherboardGroupIdentification.Z790_X2362_1864_1508:
                case MotherboardGroupIdentification.Z790_X2360_1861_1505:
                case MotherboardGroupIdentification.Z790_X2361_1862_1506:
                case MotherboardGroupIdentification.Z790_X2364_1867_1510:

                case MotherboardGroupIdentification.Z790_X2365_1869_1511:
                case MotherboardGroupIdentification.Z790_X2368_1873_1514:
                    #region
                    it8689VoltageInput6 = VoltageInputTypes.DRAM_Channel_AB;
                    it87952VoltageInput1 = VoltageInputTypes.None;
                    #endregion
                    break;

                case MotherboardGroupIdentification.Z790_X1933_1877_1505_1:
                case MotherboardGroupIdentification.Z790_X1933_1877_1505_2:
                case MotherboardGroupIdentification.Z790_X1933_1878_1521:
                case MotherboardGroupIdentification.Z790_X1930_1879_1522:
                    #region
                    it8689VoltageInput6 = VoltageInputTypes.None;
                    // These groups label the second chip's pin 1 CPU_VDD2, through the same output
                    // used for DDR VTT.
                    it87952VoltageInput1 = VoltageInputTypes.CPU_VDD2;
                    #endregion
                    break;

                default:
                    #region
                    it8689VoltageInput6 = VoltageInputTypes.None;
                    it87952VoltageInput1 = VoltageInputTypes.None;
                    #endregion
                    break;
            }//switch (healthid)
        }

        /// <summary>
        /// Retrieve skip index of first super IO.
        /// </summary>
        /// <param name="healthid">The health identifier.</param>
        /// <param name="skipIndexTable">This paramete returns indexes will be skipped.</param>
        private void RetrieveSkipIndex4FirstSuperIO(MotherboardGroupIdentification healthid, ref List<int> skipIndexTable)
        {
            VoltageInputTypes it8689VoltageInput6 = VoltageInputTypes.None;
            VoltageInputTypes it87952VoltageInput1 = VoltageInputTypes.None;


            // A null table is left alone.
            if (skipIndexTable == null)
            {
                return;
            }

            if (skipIndexTable.Count > 0)
            {
                skipIndexTable.Clear();
            }


            // Unknown leaves the table empty, so no index is skipped.
            if (healthid == MotherboardGroupIdentification.Unknown)
            {
                return;
            }

            // Only the first chip's pin 6 result matters here; the second chip's filtering is
            // handled separately.
            RetrieveDDRVoltageInput(healthid, out it8689VoltageInput6, out it87952VoltageInput1);

            if (it8689VoltageInput6 == VoltageInputTypes.None)
            {
                // Without a DRAM type, pin 6 has no placement, so its reading is skipped to keep
                // the output aligned with the six first-chip placements.
                skipIndexTable.Add(6);
            }
        }
    }//Intel790SeriesVoltageInputPlacementManagement
}
