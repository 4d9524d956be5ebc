/*
 * Describes, for eight supported mainboards, which fan headers exist on the ITE IT8686E and
 * IT8792E chips and how each header is tied to a tachometer input and a temperature input. The
 * constructor decides support once through CheckSupport. Only when the board is supported does it
 * store the board identity and read fan and temperature counts from the basic group description.
 * Every later call checks IsSupported first. GetInitializeFlag tells the caller which chip
 * interfaces to initialise, and Get fills a caller-owned list by switching on the board and
 * calling the InitNFanControl helpers, whose call order matters for boards with a second chip.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// Index and FanTachometerInputIndex count headers per chip, not positions in the list, so one
    /// list can hold the same index twice with a different ChipModel. An entry is identified by
    /// ChipModel together with Index.
    /// </summary>
    internal class Intel200SeriesFanControlPlacementManagement: IntelBaseFanControlPlacementManagement
    {
        #region Public Methods

        /// <summary>
        /// healthNumber is the enum value that every switch in this class tests, and it is also
        /// cast to ulong to become the GroupNumber handed to the description parser.
        /// </summary>
        public Intel200SeriesFanControlPlacementManagement(
            MotherboardGroupIdentification healthNumber
        )
        {
            // The assignment inside the condition stores the result in IsSupported before testing
            // it. On an unsupported board the constructor stops here, so this class never sets
            // GroupNumber, HealthNumber or the counts, and the public methods return empty or
            // all-false results.
            if( (IsSupported = this.CheckSupport(healthNumber)) == false )
            { return; }

            this.GroupNumber     = (ulong) healthNumber;
            this.HealthNumber    = healthNumber;

            // The parser fills groupDescription from the numeric group value. The counts below
            // come from that description, not from the placement lists built in Get.
            MotherboardGroupBasicParser.ToDescription( this.GroupNumber, out MotherboardGroupIdentificationBasicDescription groupDescription );

            this.FanControlCount         = groupDescription.FanControlCount;
            this.FanTachometerInputCount = groupDescription.FanControlCount;
            this.TemperatureInputCount   = groupDescription.TemperatureInputCount;
        }

        /// <summary>
        /// All three flags are cleared first, so an unsupported board yields false for each. For a
        /// supported board the first chip is requested in every branch, H2Ram is added for three
        /// boards, and the second chip only for Z370_Seltevia_Gaming_5.
        /// </summary>
        public override void GetInitializeFlag(
            out bool pbInitFirstSuperIOFlag  ,
            out bool pbInitH2RamFlag         ,
            out bool pbInitSecondSuperIOFlag
        )
        {
            pbInitFirstSuperIOFlag  = false;
            pbInitH2RamFlag         = false;
            pbInitSecondSuperIOFlag = false;

            if ( IsSupported == false )
            { return; }

            switch( this.HealthNumber )
            {
                // These four boards use only the first chip, and pbInitSecondSuperIOFlag keeps the
                // false set above.
                case MotherboardGroupIdentification.BPM_X599_GAMING_X:
                case MotherboardGroupIdentification.Seltevia_X299_Gaming_7:
                case MotherboardGroupIdentification.Seltevia_X299_Gaming_9_AC:
                case MotherboardGroupIdentification.Seltevia_X299_Gaming_9W:
                { pbInitFirstSuperIOFlag = true ; pbInitH2RamFlag = false; return; }

                case MotherboardGroupIdentification.Z370_Seltevia_Gaming_5:
                { pbInitFirstSuperIOFlag = true ; pbInitH2RamFlag = false; pbInitSecondSuperIOFlag = true; return; }

                // H2Ram is requested for these three boards, while pbInitSecondSuperIOFlag stays
                // false from the initial assignment.
                case MotherboardGroupIdentification.BPM_X299_GAMING_9W:
                case MotherboardGroupIdentification.Seltevia_X299X_Gaming_7:
                case MotherboardGroupIdentification.BPM_Z390_DESIGNARE:
                { pbInitFirstSuperIOFlag = true ; pbInitH2RamFlag = true ; return; }

                // Reached for any value not named above, and gives the same result as the first
                // group of four boards.
                default: { pbInitFirstSuperIOFlag = true ; pbInitH2RamFlag = false; pbInitSecondSuperIOFlag = false; return; }
            }
        }

        /// <summary>
        /// The list belongs to the caller and is reused. A null list is ignored, any previous
        /// content is removed, and an unsupported board leaves the list empty. A board the switch
        /// does not match also leaves it empty, since the switch has no default branch.
        /// </summary>
        public override void Get(
            ref List<FanControlPlacement> pTargetFanControlPlacements
        )
        {
            if( pTargetFanControlPlacements == null ) { return; }

            // Clearing before the support check means the unsupported path returns an empty list
            // rather than stale entries from an earlier call.
            if( pTargetFanControlPlacements.Count > 0 )
            { pTargetFanControlPlacements.Clear(); }

            if( IsSupported == false )
            { return; }

            switch( this.HealthNumber )
            {
                // BPM_X599_GAMING_X and Z370_Seltevia_Gaming_5 get the same five IT8686E entries,
                // in the layout that includes a System 3 Pump header.
                case MotherboardGroupIdentification.BPM_X599_GAMING_X:
                { this.Init5FanControl4IT8686( ref pTargetFanControlPlacements, false ); return; }

                // The three X299 Gaming boards below differ only in how many IT8686E headers
                // exist: two for Gaming 7, three for Gaming 9 AC and four for Gaming 9W.
                case MotherboardGroupIdentification.Seltevia_X299_Gaming_7:
                { this.Init2FanControl4IT8686( ref pTargetFanControlPlacements ); return; }

                case MotherboardGroupIdentification.Seltevia_X299_Gaming_9_AC:
                { this.Init3FanControl4IT8686( ref pTargetFanControlPlacements ); return; }

                case MotherboardGroupIdentification.Seltevia_X299_Gaming_9W:
                { this.Init4FanControl4IT8686( ref pTargetFanControlPlacements ); return; }

                case MotherboardGroupIdentification.Z370_Seltevia_Gaming_5:
                { this.Init5FanControl4IT8686( ref pTargetFanControlPlacements, false ); return; }

                case MotherboardGroupIdentification.BPM_X299_GAMING_9W:
                case MotherboardGroupIdentification.Seltevia_X299X_Gaming_7:
                {
                    // The order of these two calls is required. Init5FanControl4IT8686 clears and
                    // fills the list, and Init3FanControl4IT8792 appends nothing when the list is
                    // empty, so reversing the calls would lose the IT8792E entries. The result is
                    // five IT8686E entries followed by three IT8792E entries, eight in total.
                    this.Init5FanControl4IT8686( ref pTargetFanControlPlacements, true );
                    this.Init3FanControl4IT8792( ref pTargetFanControlPlacements );
                    return;
                }

                // This board's list is built inline instead of through the helpers. It holds three
                // IT8686E headers at indices 0 to 2, followed by three IT8792E headers that
                // restart at index 0, six entries in all. Only index 0 on each chip is set to
                // Advanced mode.
                case MotherboardGroupIdentification.BPM_Z390_DESIGNARE:
                {
                    pTargetFanControlPlacements.Add( new FanControlPlacement
                    {
                        Index                 = 0,
                        FanTachometerInputIndex = 0,
                        Title                 = "CPU",
                        ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                        Mode                  = FanSpeedControlModes.Advanced,
                        TemperatureInputIndex = 2
                    } );
                    pTargetFanControlPlacements.Add( new FanControlPlacement
                    {
                        Index                 = 1,
                        FanTachometerInputIndex = 1,
                        Title                 = "System 1",
                        ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                    } );
                    pTargetFanControlPlacements.Add( new FanControlPlacement
                    {
                        Index                 = 2,
                        FanTachometerInputIndex = 2,
                        Title                 = "CPU OPT",
                        ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                    } );
                    // The index restarts at 0 because it counts headers on the IT8792E. On this
                    // board IT8792E header 0 is a pump on temperature input 2 in Advanced mode,
                    // which is the role header 0 has on the IT8686E.
                    pTargetFanControlPlacements.Add( new FanControlPlacement
                    {
                        Index                 = 0,
                        FanTachometerInputIndex = 0,
                        Title                 = "System 4 Pump",
                        ChipModel             = LowPinCount.ITE.ChipModels.IT8792E,
                        Mode                  = FanSpeedControlModes.Advanced,
                        TemperatureInputIndex = 2
                    } );
                    // System 2 and System 3 read temperature input 8, the same input that
                    // Init3FanControl4IT8792 gives its System 4 header.
                    pTargetFanControlPlacements.Add( new FanControlPlacement
                    {
                        Index                 = 1,
                        FanTachometerInputIndex = 1,
                        Title                 = "System 2",
                        ChipModel             = LowPinCount.ITE.ChipModels.IT8792E,
                        TemperatureInputIndex = 8
                    } );
                    pTargetFanControlPlacements.Add( new FanControlPlacement
                    {
                        Index                 = 2,
                        FanTachometerInputIndex = 2,
                        Title                 = "System 3",
                        ChipModel             = LowPinCount.ITE.ChipModels.IT8792E,
                        TemperatureInputIndex = 8
                    } );

                    return;
                }
            }
        }

        #endregion

        #region Non-Public Methods

        /// <summary>
        /// Replaces the list content with five IT8686E headers at indices 0 to 4. With bIT8792Exist
        /// true, headers 2 and 3 are System 2 and System 3, and no temperature input is set for
        /// them here. With it false, System 2 reads input 5 and header 3 becomes System 3 Pump on
        /// input 2.
        /// </summary>
        protected void Init5FanControl4IT8686(
            ref List<FanControlPlacement> pFanControlPlacements ,
            bool bIT8792Exist
        )
        {
            // Each IT8686E helper clears the list itself, so it gives the same result whether or
            // not the list still holds entries.
            if( pFanControlPlacements == null )
            { return; }

            if( pFanControlPlacements.Count > 0 )
            { pFanControlPlacements.Clear(); }

            // In every IT8686E layout of this class, header 0 is the CPU fan in Advanced mode on
            // temperature input 2, and no other IT8686E header sets Mode.
            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 0,
                FanTachometerInputIndex = 0,
                Title                 = "CPU",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                Mode                  = FanSpeedControlModes.Advanced,
                TemperatureInputIndex = 2
            } );
            // No layout in this class sets a TemperatureInputIndex for System 1.
            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 1,
                FanTachometerInputIndex = 1,
                Title                 = "System 1",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
            } );

            if( bIT8792Exist )
            {
                pFanControlPlacements.Add( new FanControlPlacement
                {
                    Index                 = 2,
                    FanTachometerInputIndex = 2,
                    Title                 = "System 2",
                    ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                } );
                pFanControlPlacements.Add( new FanControlPlacement
                {
                    Index                 = 3,
                    FanTachometerInputIndex = 3,
                    Title                 = "System 3",
                    ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                } );
                // In both branches CPU OPT reads temperature input 2, the same input as the CPU
                // header.
                pFanControlPlacements.Add( new FanControlPlacement
                {
                    Index                 = 4,
                    FanTachometerInputIndex = 4,
                    Title                 = "CPU OPT",
                    ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                    TemperatureInputIndex = 2
                } );
            }
            else
            {
                // Without the second chip, System 2 is tied to temperature input 5, the only
                // header in this class that uses that input.
                pFanControlPlacements.Add( new FanControlPlacement
                {
                    Index                 = 2,
                    FanTachometerInputIndex = 2,
                    Title                 = "System 2",
                    ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                    TemperatureInputIndex = 5
                } );
                pFanControlPlacements.Add( new FanControlPlacement
                {
                    Index                 = 3,
                    FanTachometerInputIndex = 3,
                    Title                 = "System 3 Pump",
                    ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                    TemperatureInputIndex = 2
                } );
                pFanControlPlacements.Add( new FanControlPlacement
                {
                    Index                 = 4,
                    FanTachometerInputIndex = 4,
                    Title                 = "CPU OPT",
                    ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                    TemperatureInputIndex = 2
                } );
            }
        }

        /// <summary>
        /// Replaces the list content with four IT8686E headers, indices 0 to 3. Only headers 0 and
        /// 3 get a temperature input, and both use input 2.
        /// </summary>
        protected void Init4FanControl4IT8686(
            ref List<FanControlPlacement> pFanControlPlacements
        )
        {
            if( pFanControlPlacements == null )
            { return; }

            if( pFanControlPlacements.Count > 0 )
            { pFanControlPlacements.Clear(); }

            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 0,
                FanTachometerInputIndex = 0,
                Title                 = "CPU",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                Mode                  = FanSpeedControlModes.Advanced,
                TemperatureInputIndex = 2
            } );
            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 1,
                FanTachometerInputIndex = 1,
                Title                 = "System 1",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
            } );
            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 2,
                FanTachometerInputIndex = 2,
                Title                 = "System 2",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
            } );
            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 3,
                FanTachometerInputIndex = 3,
                Title                 = "System 3",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8686E,
                TemperatureInputIndex = 2
            } );
        }

        /// <summary>
        /// Replaces the list content with three IT8686E headers, indices 0 to 2. They match the
        /// first three entries of Init4FanControl4IT8686.
        /// </summary>
        protected void Init3FanControl4IT8686(
            ref List<FanControlPlacement> pFanControlPlacements
        )
        {
            if (pFanControlPlacements == null)
            { return; }

            if (pFanControlPlacements.Count > 0)
            { pFanControlPlacements.Clear(); }

            pFanControlPlacements.Add(new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                Mode = FanSpeedControlModes.Advanced,
                TemperatureInputIndex = 2
            });
            pFanControlPlacements.Add(new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
            });
            pFanControlPlacements.Add(new FanControlPlacement
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 2",
                ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
            });
        }

        /// <summary>
        /// Replaces the list content with the smallest layout, two IT8686E headers: CPU and System
        /// 1. Get uses it only for Seltevia_X299_Gaming_7.
        /// </summary>
        protected void Init2FanControl4IT8686(
            ref List<FanControlPlacement> pFanControlPlacements
        )
        {
            if (pFanControlPlacements == null)
            { return; }

            if (pFanControlPlacements.Count > 0)
            { pFanControlPlacements.Clear(); }

            pFanControlPlacements.Add(new FanControlPlacement
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
                Mode = FanSpeedControlModes.Advanced,
                TemperatureInputIndex = 2
            });
            pFanControlPlacements.Add(new FanControlPlacement
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = LowPinCount.ITE.ChipModels.IT8686E,
            });
        }

        /// <summary>
        /// Appends three IT8792E headers after the IT8686E entries already in the list and never
        /// clears it. Both pump headers read temperature input 2, and System 4 reads input 8.
        /// </summary>
        protected void Init3FanControl4IT8792(
            ref List<FanControlPlacement> pFanControlPlacements
        )
        {
            if( pFanControlPlacements == null )
            { return; }

            // An empty list means no IT8686E entries have been added yet, so nothing is appended.
            // The first chip's helper has to run before this one.
            if( pFanControlPlacements.Count == 0)
            { return; }

            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 0,
                FanTachometerInputIndex = 0,
                Title                 = "System 5 Pump",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8792E,
                TemperatureInputIndex = 2
            } );
            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 1,
                FanTachometerInputIndex = 1,
                Title                 = "System 6 Pump",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8792E,
                TemperatureInputIndex = 2
            } );
            pFanControlPlacements.Add( new FanControlPlacement
            {
                Index                 = 2,
                FanTachometerInputIndex = 2,
                Title                 = "System 4",
                ChipModel             = LowPinCount.ITE.ChipModels.IT8792E,
                TemperatureInputIndex = 8
            } );
        }

        /// <summary>
        /// Returns true for the eight boards named in Get and GetInitializeFlag. Any other value
        /// makes the constructor mark the instance unsupported.
        /// </summary>
        private bool CheckSupport(
            MotherboardGroupIdentification healthNumber
        )
        {
            switch( healthNumber )
            {
                case MotherboardGroupIdentification.BPM_X599_GAMING_X:
                case MotherboardGroupIdentification.Seltevia_X299_Gaming_7:
                case MotherboardGroupIdentification.Seltevia_X299_Gaming_9_AC:
                case MotherboardGroupIdentification.Seltevia_X299_Gaming_9W:
                case MotherboardGroupIdentification.Z370_Seltevia_Gaming_5:
                case MotherboardGroupIdentification.BPM_X299_GAMING_9W:
                case MotherboardGroupIdentification.Seltevia_X299X_Gaming_7:
                case MotherboardGroupIdentification.BPM_Z390_DESIGNARE :
                { return true; }

                default: { return false; }
            }
        }

        #endregion
    }
}
