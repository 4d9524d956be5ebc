/*
 * Decides which voltage inputs are shown for a fixed set of 590 series motherboard IDs, and
 * converts raw readings from the second monitoring chip into displayed values. The constructor
 * checks the board ID against the supported list and resolves the processor code name and socket.
 * It then reads the board description and records how many inputs each chip exposes, building the
 * placement lists only to count them. Get later rebuilds the full placement list: first-chip
 * entries come first, followed by second-chip entries where the board has a second chip.
 * ToVoltageGain routes each reading batch to the first-chip or second-chip conversion, and the
 * second-chip conversion skips the same inputs that the placement builder leaves out.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.Processor;
using Norrano.Processor.Intel;
using ITE = Norrano.EnvironmentControl.LowPinCount.ITE;

namespace Norrano.EnvironmentControl.HardwareMonitor.Intel.Voltage.VoltageArrangement
{
    /// <summary>
    /// Voltages monitoring management for 590 series motherboards.
    /// </summary>
    internal class Intel590SeriesVoltageInputPlacementManagement : IntelBaseVoltageInputPlacementManagement
    {
        /// <summary>
        /// 590 series motherboards.
        /// </summary>
        /// <param name="healthNumber">
        /// Motherboard identification number.
        /// </param>
        public Intel590SeriesVoltageInputPlacementManagement( MotherboardGroupIdentification healthNumber )
            : this( healthNumber, IntelCodeNames.Unknown )
        {

        }

        /// <summary>
        /// 590 series motherboards.
        /// </summary>
        /// <param name="healthNumber">
        /// Motherboard identification number.
        /// </param>
        /// <param name="processorCodeName">
        /// Processor code name; when unknown, it is read from the installed processor.
        /// </param>
        public Intel590SeriesVoltageInputPlacementManagement( MotherboardGroupIdentification healthNumber, IntelCodeNames processorCodeName )
        {
            MotherboardGroupIdentificationDescription tTmpMotherboardGroupIdentificationDescription = null;

            List<VoltageInputPlacement> tTmpVoltageInputPlacements = null;

            ProcessorVendors tProcessorVendor = ProcessorVendors.AMD;

            UInt32 tProcessorManufactureCode = 0;

            IntelCodeNames tTargetProcessorCodeName = IntelCodeNames.Unknown;

            IntelSocketTypes tProcessorSocketType = IntelSocketTypes.Unknown;

            // Everything below depends on this check: for an unknown board ID the constructor
            // returns at once, so the group number, code name and all input counts keep their
            // defaults, and Get and ToVoltageGain later return early.
            this.IsSupported = this.CheckSupport( healthNumber );

            if ( this.IsSupported == false )
            {
                return;
            }

            // The enum value is kept in numeric form as well, because the description lookup below
            // takes the group number rather than the enum.
            this.GroupNumber = ( UInt64 )healthNumber;

            this.HealthNumber = healthNumber;

            // Unknown means the caller left the processor unspecified, so the manufacture code is
            // read from the installed processor and parsed into both a code name and a socket
            // type. Otherwise only the socket type has to be derived.
            if ( processorCodeName == IntelCodeNames.Unknown )
            {
                // Only the manufacture code from this call feeds the parser. The vendor value is
                // received but not used again in this constructor.
                ProcessorInterpretor.GetManuature( out tProcessorVendor , out tProcessorManufactureCode );

                IntelCPUParser.ToCodeName( tProcessorManufactureCode , out tTargetProcessorCodeName , out tProcessorSocketType );
            }
            else
            {
                // A caller-supplied code name is trusted as given, and the socket type is looked
                // up from it, so both branches leave a code name and a socket for the description
                // lookup.
                tTargetProcessorCodeName = processorCodeName;

                IntelCPUParser.ToSocketType( processorCodeName , out tProcessorSocketType );
            }

            this.ProcessorCodeName = tTargetProcessorCodeName;

            // The description is chosen from the board group, processor code name and socket
            // together. Its VoltageInputCount is copied as is and is separate from the per-chip
            // counts computed below.
            MotherboardGroupParser.GetDescription( this.GroupNumber , tTargetProcessorCodeName , tProcessorSocketType , out tTmpMotherboardGroupIdentificationDescription );

            this.VoltageInputCount = tTmpMotherboardGroupIdentificationDescription.VoltageInputCount;
            
            // True only for the nine board IDs that are not in the 255 group (see
            // CheckSupportStatus4SecondController). It decides below whether a second-chip count
            // is computed.
            this.IsSecondSuperIOExist = this.CheckSupportStatus4SecondController( this.HealthNumber );

            tTmpVoltageInputPlacements = new List<VoltageInputPlacement>();

            // The first-chip list is built here only to be counted. InitVoltageInput4IT868X always
            // yields seven entries, so FirstSuperIOVoltageInputCount becomes 7 for every supported
            // board.
            this.InitVoltageInput4IT868X( ref tTmpVoltageInputPlacements );

            this.FirstSuperIOVoltageInputCount = tTmpVoltageInputPlacements.Count;

            if ( this.IsSecondSuperIOExist )
            {
                // The same list object is reused. It must be cleared here because
                // Init4VoltageInput4IT879X appends without clearing; otherwise the second count
                // would include the seven first-chip entries.
                tTmpVoltageInputPlacements.Clear();

                // For this board the first argument is None, so input 1 is not placed and the
                // second chip gets three entries (indices 2, 4, 5) instead of four.
                if ( this.HealthNumber == MotherboardGroupIdentification.Health1194B_16 )
                {
                    this.Init4VoltageInput4IT879X( ref tTmpVoltageInputPlacements , VoltageInputTypes.None , VoltageInputTypes.PCH_Core , VoltageInputTypes.CPU_VCCIO , VoltageInputTypes.DDRVPP_Channel_AB );
                }
                else
                {
                    this.Init4VoltageInput4IT879X( ref tTmpVoltageInputPlacements , VoltageInputTypes.DDRVTT_Channel_AB , VoltageInputTypes.PCH_Core , VoltageInputTypes.CPU_VCCIO , VoltageInputTypes.DDRVPP_Channel_AB );
                }                

                // This ends up as 3 for Health1194B_16 and 4 for the other boards with a second
                // chip. For 255 group boards this branch is skipped, so the count is left
                // unchanged.
                this.SecondSuperIOVoltageInputCount = tTmpVoltageInputPlacements.Count;
            }
        }

        /// <summary>
        /// Get voltage monitor input placements to use.
        /// </summary>
        /// <param name="pTargetVoltageInputPlacements">
        /// Target voltage monitor input placements.
        /// </param>
        public override void Get( ref List<VoltageInputPlacement> pTargetVoltageInputPlacements )
        {
            // A null list is left alone. Any existing contents are always discarded, so the caller
            // gets only the placements built by this call.
            if (pTargetVoltageInputPlacements == null)
            {
                return;
            }

            if (pTargetVoltageInputPlacements.Count > 0)
            {
                pTargetVoltageInputPlacements.Clear();
            }

            // An unsupported board returns an emptied list rather than leaving stale entries.
            if (this.IsSupported == false)
            {
                return;
            }

            switch (this.HealthNumber)
            {
                case MotherboardGroupIdentification.Health1194B_16:
                {
                    // The order of these two calls matters: InitVoltageInput4IT868X clears the
                    // list before filling it, while Init4VoltageInput4IT879X only appends.
                    // Swapping them would wipe out the second-chip entries. The result has 7 + 3 =
                    // 10 placements.
                    this.InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements);

                    this.Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements, VoltageInputTypes.None, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VCCIO, VoltageInputTypes.DDRVPP_Channel_AB);
                }
                break;
                // Boards in the 255 group have no second chip, so only the seven first-chip
                // placements are returned.
                case MotherboardGroupIdentification.Health255_04:
                case MotherboardGroupIdentification.Health255_06:
                case MotherboardGroupIdentification.Health255_07:
                case MotherboardGroupIdentification.Health255_0F:
                case MotherboardGroupIdentification.Health255_47:
                case MotherboardGroupIdentification.Health255_67:
                case MotherboardGroupIdentification.Health255_23:
                case MotherboardGroupIdentification.Health255_37:
                {
                    this.InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements);
                }
                break;
                // These boards get both chips with all four second-chip inputs, giving 7 + 4 = 11
                // placements. The index values restart per chip, so ChipModel is what tells
                // entries with the same Index apart.
                case MotherboardGroupIdentification.Health1177_16:
                case MotherboardGroupIdentification.Health1177_1E:
                case MotherboardGroupIdentification.Health1177_67:
                case MotherboardGroupIdentification.Health1177_6F:
                case MotherboardGroupIdentification.Health1086_6F:
                case MotherboardGroupIdentification.Health1086_67:
                case MotherboardGroupIdentification.Health1118_6F:
                case MotherboardGroupIdentification.Health1118_67:
                {
                    this.InitVoltageInput4IT868X(ref pTargetVoltageInputPlacements);

                    this.Init4VoltageInput4IT879X(ref pTargetVoltageInputPlacements, VoltageInputTypes.DDRVTT_Channel_AB, VoltageInputTypes.PCH_Core, VoltageInputTypes.CPU_VCCIO, VoltageInputTypes.DDRVPP_Channel_AB);
                }
                break;

            }
        }

        /// <summary>
        /// To gain voltages monitoring.
        /// </summary>
        /// <param name="bFirstSuperIO">
        /// Monitoring chip: True:first superIO chip; Flase:second superIO chip.
        /// </param>
        /// <param name="sourceValues">
        /// Source voltage monitoring value.
        /// </param>
        /// <param name="destinationValues">
        /// Destination voltage monitoring vavlue.
        /// </param>
        /// <returns>
        /// true:Success; false:Otherwise.
        /// </returns>
        public override Boolean ToVoltageGain( Boolean bFirstSuperIO , List<Single> sourceValues  , ref List<Single> destinationValues  )
        {
            // Returns false without touching anything when the destination is null. After that,
            // the destination has always been cleared before any other early return, so a false
            // result always leaves it empty.
            Boolean bIsOk = false;

            if (destinationValues == null)
            {
                return bIsOk;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }         

            // An empty source counts as failure, even though the destination has already been
            // emptied.
            if ( sourceValues.Count == 0 )
            {
                return bIsOk;
            }

            if (this.IsSupported == false)
            {
                return bIsOk;
            }

            // The caller chooses the chip. Asking for the second chip on a board without one
            // reaches ToVoltageGain4SecondSuperIO, which returns false for those IDs.
            if( bFirstSuperIO == true )
            {
                bIsOk = this.ToVoltageGain4FirstSuperIO( sourceValues , ref destinationValues );
            }
            else
            {
                bIsOk = this.ToVoltageGain4SecondSuperIO( sourceValues , ref destinationValues );
            }

            return bIsOk;
        }

        /// <summary>
        /// Accepts exactly 17 board IDs: eight in the 255 group plus the 1086, 1118, 1177 and 1194B
        /// IDs. This is the same set that Get handles, so every supported board gets a non-empty
        /// placement list.
        /// </summary>
        private Boolean CheckSupport( MotherboardGroupIdentification healthNumber )
        {
            Boolean bIsSupport = false;

            switch( healthNumber )
            {
                case MotherboardGroupIdentification.Health255_04:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health255_07:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health255_47:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health255_23:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health255_37:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health255_06:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health255_0F:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health255_67:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1086_6F:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1086_67:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1118_6F:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1118_67:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1177_16:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1177_1E:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1177_67:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1177_6F:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1194B_16:
                {
                    bIsSupport = true;
                }
                break;
                default:
                {
                    bIsSupport = false;
                }
                break;
            }

            return bIsSupport;
        }

        /// <summary>
        /// Reports a second monitoring chip for the nine supported IDs outside the 255 group. Every
        /// other ID, including unsupported ones, gives false.
        /// </summary>
        private Boolean CheckSupportStatus4SecondController( MotherboardGroupIdentification healthid )
        {
            Boolean bIsSupport = false;

            // Health0000_00 is rejected before the switch. The default branch would give the same
            // false result.
            if( healthid == MotherboardGroupIdentification.Health0000_00 )
            {
                return bIsSupport;
            }

            switch( healthid )
            {
                case MotherboardGroupIdentification.Health1177_16:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1177_1E:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1177_67:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1177_6F:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1086_6F:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1086_67:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1118_6F:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1118_67:
                {
                    bIsSupport = true;
                }
                break;
                case MotherboardGroupIdentification.Health1194B_16:
                {
                    bIsSupport = true;
                }
                break;
                default:
                {
                    bIsSupport = false;                    
                }
                break;
            }

            return bIsSupport;
        }

        /// <summary>
        /// Clears the list and fills it with seven first-chip placements at indices 0 to 6, each
        /// tagged with the IT8689E model. Each index pairs with a fixed input type, and the list
        /// order follows the index order.
        /// </summary>
        private void InitVoltageInput4IT868X( ref List<VoltageInputPlacement> pVoltageInputPlacements )
        {
            VoltageInputPlacement tTmpVoltageInputPlacement = null;

            VoltageInputPlacement tTmpVoltageInputPlacementPlus1 = null;

            VoltageInputPlacement tTmpVoltageInputPlacementPlus2 = null;

            VoltageInputPlacement tTmpVoltageInputPlacementPlus5 = null;

            VoltageInputPlacement tTmpVoltageInputPlacementPlus12 = null;

            VoltageInputPlacement tTmpVoltageInputPlacementPlus7 = null;

            VoltageInputPlacement tTmpVoltageInputPlacementPlus8 = null;

            ITE.ChipModels tSuperIOChipmodel = ITE.ChipModels.IT8689E;

            // A null list is ignored, so Get and the constructor simply get nothing added in that
            // case.
            if (pVoltageInputPlacements == null)
            {
                return;
            }

            if (pVoltageInputPlacements.Count > 0)
            {
                pVoltageInputPlacements.Clear();
            }

            // Index 0 is CPU_VCore, followed by index 1 for Positive3, index 2 for Positive12,
            // index 3 for Positive5, index 4 for CPU_VAXG, index 5 for CPU_VCCSA and index 6 for
            // DRAM_Channel_AB. The local variable names do not match these indices.
            tTmpVoltageInputPlacement = new VoltageInputPlacement();

            tTmpVoltageInputPlacement.Index = 0;

            tTmpVoltageInputPlacement.ChipModel = tSuperIOChipmodel;

            tTmpVoltageInputPlacement.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCore );

            pVoltageInputPlacements.Add( tTmpVoltageInputPlacement );

            tTmpVoltageInputPlacementPlus1 = new VoltageInputPlacement();

            tTmpVoltageInputPlacementPlus1.Index = 1;

            tTmpVoltageInputPlacementPlus1.ChipModel = tSuperIOChipmodel;

            tTmpVoltageInputPlacementPlus1.Title = IntelVoltageInNameGenerator.ToTitle( VoltageInputTypes.Positive3 );

            pVoltageInputPlacements.Add( tTmpVoltageInputPlacementPlus1 );

            tTmpVoltageInputPlacementPlus2 = new VoltageInputPlacement();

            tTmpVoltageInputPlacementPlus2.Index = 2;

            tTmpVoltageInputPlacementPlus2.ChipModel = tSuperIOChipmodel;

            tTmpVoltageInputPlacementPlus2.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive12 );

            pVoltageInputPlacements.Add( tTmpVoltageInputPlacementPlus2 );

            tTmpVoltageInputPlacementPlus5 = new VoltageInputPlacement();

            tTmpVoltageInputPlacementPlus5.Index = 3;

            tTmpVoltageInputPlacementPlus5.ChipModel = tSuperIOChipmodel;

            tTmpVoltageInputPlacementPlus5.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.Positive5 );

            pVoltageInputPlacements.Add( tTmpVoltageInputPlacementPlus5 );

            tTmpVoltageInputPlacementPlus12 = new VoltageInputPlacement();

            tTmpVoltageInputPlacementPlus12.Index = 4;

            tTmpVoltageInputPlacementPlus12.ChipModel = tSuperIOChipmodel;

            tTmpVoltageInputPlacementPlus12.Title = IntelVoltageInNameGenerator.ToTitle( VoltageInputTypes.CPU_VAXG );

            pVoltageInputPlacements.Add( tTmpVoltageInputPlacementPlus12 );

            tTmpVoltageInputPlacementPlus7 = new VoltageInputPlacement();

            tTmpVoltageInputPlacementPlus7.Index = 5;

            tTmpVoltageInputPlacementPlus7.ChipModel = tSuperIOChipmodel;

            tTmpVoltageInputPlacementPlus7.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.CPU_VCCSA);

            pVoltageInputPlacements.Add(tTmpVoltageInputPlacementPlus7);

            tTmpVoltageInputPlacementPlus8 = new VoltageInputPlacement();

            tTmpVoltageInputPlacementPlus8.Index = 6;

            tTmpVoltageInputPlacementPlus8.ChipModel = tSuperIOChipmodel;

            tTmpVoltageInputPlacementPlus8.Title = IntelVoltageInNameGenerator.ToTitle(VoltageInputTypes.DRAM_Channel_AB);

            pVoltageInputPlacements.Add(tTmpVoltageInputPlacementPlus8);
        }

        /// <summary>
        /// Appends up to four second-chip placements at the fixed indices 1, 2, 4 and 5, each
        /// tagged with the IT8695 model. Indices 0 and 3 are never placed. Any argument passed as
        /// None drops its index, so the entry count is four minus the number of None arguments. The
        /// list is not cleared here, which is how it stacks onto the first-chip list.
        /// </summary>
        private void Init4VoltageInput4IT879X( ref List<VoltageInputPlacement> pVoltageInputPlacements , VoltageInputTypes voltageInput1 , VoltageInputTypes voltageInput2 , VoltageInputTypes voltageInput4 , VoltageInputTypes voltageInput5 )
        {
            VoltageInputPlacement tTmpVoltageInputPlacement1 = null;

            VoltageInputPlacement tTmpVoltageInputPlacement2 = null;

            VoltageInputPlacement tTmpVoltageInputPlacement4 = null;

            VoltageInputPlacement tTmpVoltageInputPlacement5 = null;

            ITE.ChipModels tSuperIOChipmodel = ITE.ChipModels.IT8695;

            if (pVoltageInputPlacements == null)
            {
                return;
            }

            // Each input is checked on its own, so None can be passed for any position. The
            // entries that remain keep their fixed indices; they are not renumbered.
            if (voltageInput1 != VoltageInputTypes.None)
            {
                tTmpVoltageInputPlacement1 = new VoltageInputPlacement();

                tTmpVoltageInputPlacement1.Index = 1;

                tTmpVoltageInputPlacement1.ChipModel = tSuperIOChipmodel;

                tTmpVoltageInputPlacement1.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput1);

                pVoltageInputPlacements.Add(tTmpVoltageInputPlacement1);
            }

            if (voltageInput2 != VoltageInputTypes.None)
            {
                tTmpVoltageInputPlacement2 = new VoltageInputPlacement();

                tTmpVoltageInputPlacement2.Index = 2;

                tTmpVoltageInputPlacement2.ChipModel = tSuperIOChipmodel;

                tTmpVoltageInputPlacement2.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput2);

                pVoltageInputPlacements.Add(tTmpVoltageInputPlacement2);
            }
           
            if (voltageInput4 != VoltageInputTypes.None)
            {
                tTmpVoltageInputPlacement4 = new VoltageInputPlacement();

                tTmpVoltageInputPlacement4.Index = 4;

                tTmpVoltageInputPlacement4.ChipModel = tSuperIOChipmodel;

                tTmpVoltageInputPlacement4.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput4);

                pVoltageInputPlacements.Add(tTmpVoltageInputPlacement4);
            }

            if (voltageInput5 != VoltageInputTypes.None)
            {
                tTmpVoltageInputPlacement5 = new VoltageInputPlacement();

                tTmpVoltageInputPlacement5.Index = 5;

                tTmpVoltageInputPlacement5.ChipModel = tSuperIOChipmodel;

                tTmpVoltageInputPlacement5.Title = IntelVoltageInNameGenerator.ToTitle(voltageInput5);

                pVoltageInputPlacements.Add(tTmpVoltageInputPlacement5);
            }
        }

        /// <summary>
        /// Converts second-chip readings, keeping only the source positions that have a placement.
        /// The source list is treated as indexed by chip input number, and the output is compacted
        /// in the same order that Init4VoltageInput4IT879X adds placements.
        /// </summary>
        private Boolean ToVoltageGain4SecondSuperIO( List<Single> sourceValues , ref List<Single> destinationValues )
        {
            Boolean bIsOk = false;

            Single tTmpDivideVoltage = 0.0F;

            Single tTmpOriginalVoltage = 0.0F;

            Single tTmpVoltageValue = 0.0F;

            Single tTmpDestinationTrunc = 0;

            // This factor is applied only to source index 5. All other kept readings pass through
            // unscaled apart from rounding.
            Single tTmpOriginalCpuVcore = 1.649F;

            if (destinationValues == null)
            {
                return bIsOk;
            }

            if (destinationValues.Count > 0)
            {
                destinationValues.Clear();
            }

            if (sourceValues.Count == 0)
            {
                return bIsOk;
            }
            
            // Only boards with a second chip match a case here. For 255 group IDs the switch falls
            // through, and the method returns false with an empty destination.
            switch (this.HealthNumber)
            {
                case MotherboardGroupIdentification.Health1177_16:
                case MotherboardGroupIdentification.Health1177_1E:
                case MotherboardGroupIdentification.Health1177_67:
                case MotherboardGroupIdentification.Health1177_6F:
                case MotherboardGroupIdentification.Health1086_6F:
                case MotherboardGroupIdentification.Health1086_67:
                case MotherboardGroupIdentification.Health1118_6F:
                case MotherboardGroupIdentification.Health1118_67:
                case MotherboardGroupIdentification.Health1194B_16:
                {
                    for ( Int32 tValueIndex = 0 ; tValueIndex < sourceValues.Count ; tValueIndex++ )
                    {
                        // Inputs 0 and 3 are skipped because they never receive a placement, which
                        // keeps the output aligned with the placement list.
                        if( ( tValueIndex == 0 ) || ( tValueIndex == 3 ) )
                        {
                            continue;
                        }

                        // Index 1 is also dropped for Health1194B_16, matching the None passed for
                        // input 1 when its placements are built. That board yields three values
                        // from a six-entry source, the others four.
                        if( ( tValueIndex == 1 ) && ( this.HealthNumber == MotherboardGroupIdentification.Health1194B_16 ) )
                        {
                            continue;
                        }

                        tTmpDestinationTrunc = 0;

                        tTmpDivideVoltage = 0.0F;

                        tTmpOriginalVoltage = sourceValues[tValueIndex];
                        
                        // Worked example: a source of [a, 0.8, 1.2, b, 0.9, 0.5] on a 1177 board
                        // gives [0.8, 1.2, 0.9, 0.8245], since 0.5 × 1.649 = 0.8245. Entries past
                        // index 5, if present, are kept and only rounded.
                        if ( tValueIndex == 5 )
                        {
                            tTmpDivideVoltage = tTmpOriginalVoltage * tTmpOriginalCpuVcore;
                        }
                        else
                        {
                            tTmpDivideVoltage = tTmpOriginalVoltage;
                        }

                        // Zero or negative results are written out as 0 rather than dropped, so
                        // every kept index still adds exactly one entry.
                        if( tTmpDivideVoltage > 0.0F )
                        {
                            // Rounds to five decimal places with halves away from zero, working in
                            // double and converting back to single.
                            tTmpDestinationTrunc = Convert.ToSingle( Math.Round( ( Double )tTmpDivideVoltage , 5 , MidpointRounding.AwayFromZero ) );
                        }

                        // The destination position follows the order of kept indices, not the
                        // source index. For example, source index 4 lands at position 2 on a 1177
                        // board and at position 1 on Health1194B_16.
                        destinationValues.Add( tTmpDestinationTrunc );
                    }

                    bIsOk = true;
                }
                break;
            }

            return bIsOk;
        }
    }
}
