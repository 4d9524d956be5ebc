/*
 * Builds the list of fan control placements for a fixed set of motherboard group identifiers and
 * sets each placement's control mode from settings stored by the BIOS. The constructor decides
 * support and copies fan and temperature counts from the parsed group description. Get clears the
 * caller's list and picks one or two Init helpers by HealthNumber; the helper for the second chip
 * model appends to what the first helper wrote. Each helper creates placements with fixed indices,
 * titles and temperature inputs, then replaces Mode with the result of
 * RetrieveBiosFanControlConfigs. That method creates the H2RAM multi-curve object on first need
 * and keeps the BIOS mode and stop-enable lists in fields once a read succeeds, so later
 * placements reuse them.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

using MotherboardGroupBasicParser = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// Placement table for the eleven group identifiers listed in CheckSupport; anything else
    /// yields an unsupported instance whose Get returns an empty list and whose initialize flags
    /// are all false.
    /// </summary>
    internal class Intel390SeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        /// <summary>
        /// Object found through IT8XXXFinder with the H2RAM finder version; stays null until a
        /// lookup assigns it, and is then reused by both RetrieveBiosFanControlConfigs overloads
        /// instead of being looked up again.
        /// </summary>
        ITH2RamSmartFanMultiCurveFanStop m_smartFanMultiCurveLowTemperatureTriggerManager;

        /// <summary>
        /// Raw BIOS control mode values, indexed by the physical position that
        /// FanStopValueConverter returns; an empty list means the values were never read or the
        /// last read failed, which makes the next lookup try again.
        /// </summary>
        List<Int32> m_biosFanControlModeList;

        /// <summary>
        /// Stop-enable flags read in the same pass as the mode list and indexed the same way; the
        /// two lists are checked against the physical index separately, so they need not have the
        /// same length.
        /// </summary>
        List<Boolean> m_biosFanControlStopEnableList;                

        /// <summary>
        /// Chains to the main constructor with MotherboardGroupIdentification.None, which is not
        /// listed in CheckSupport, so support is decided there exactly as for any other identifier.
        /// </summary>
        public Intel390SeriesFanControlPlacementManagement()
            : this(MotherboardGroupIdentification.None)
        {

        }

        public Intel390SeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
            : base()
        {
            // Filled by the out parameter of ToDescription below; the default value is only a
            // placeholder until that call.
            var mbBasicDescription = default(MotherboardGroupIdentificationBasicDescription);

            // Support is decided before anything else; an unsupported identifier returns here,
            // leaving GroupNumber, HealthNumber and all counts at their base defaults.
            this.IsSupported = CheckSupport(healthNumber);

            if (!this.IsSupported)
            {
                return;
            }

            // The enum value is stored as an unsigned 64-bit number because that is the form the
            // basic parser takes as input.
            this.GroupNumber = (UInt64)healthNumber;

            this.HealthNumber = healthNumber;
            // Parses the numeric group value into a description whose counts are copied into the
            // base properties below.
            MotherboardGroupBasicParser.ToDescription(this.GroupNumber, out mbBasicDescription);

            this.FanControlCount = mbBasicDescription.FanControlCount;

            // Takes the same FanControlCount value as the line above, so the tachometer input
            // count always equals the fan control count for these groups.
            this.FanTachometerInputCount = mbBasicDescription.FanControlCount;

            this.TemperatureInputCount = mbBasicDescription.TemperatureInputCount;
        }

        /// <summary>
        /// Reports which hardware interfaces the caller should set up for this group: the first
        /// Super I/O, the H2RAM access, and a second Super I/O.
        /// </summary>
        public override void GetInitializeFlag(out Boolean pbInitFirstSuperIOFlag, out Boolean pbInitH2RamFlag, out Boolean pbInitSecondSuperIOFlag)
        {
            // All three flags start false so that an unsupported instance, which returns right
            // after, reports that nothing needs initializing.
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;

            if (!this.IsSupported)
            {
                return;
            }

            switch (this.HealthNumber)
            {
                // These four groups are the ones for which Get also builds ChipModels.IT8792E
                // placements, and they are the only ones asking for H2RAM initialization.
                case MotherboardGroupIdentification.MGID4006090B: // MGID:1074137355
                case MotherboardGroupIdentification.MGID4008090A: // MGID:1074268426
                case MotherboardGroupIdentification.MGID4008090B: // MGID:1074268427
                case MotherboardGroupIdentification.MGID4106090B: // MGID:1090914571
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = true;
                        pbInitSecondSuperIOFlag = false;
                    }
                    break;

                // Only the first Super I/O is requested; the second flag keeps the false it was
                // given at the top of the method.
                case MotherboardGroupIdentification.MGID40020407: // MGID:1073873927
                case MotherboardGroupIdentification.MGID40030307: // MGID:1073939207
                case MotherboardGroupIdentification.MGID40030407: // MGID:1073939463
                case MotherboardGroupIdentification.MGID40040607: // MGID:1074005511
                case MotherboardGroupIdentification.MGID40050607: // MGID:1074071047
                case MotherboardGroupIdentification.MGID41030607: // MGID:1090717191
                case MotherboardGroupIdentification.MGID42040607: // MGID:1107559943
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = false;
                    }
                    break;

                // Every identifier accepted by CheckSupport appears in one of the two case groups
                // above, so this branch is reached only when HealthNumber holds a value other than
                // those.
                default:
                    {
                        pbInitFirstSuperIOFlag = true;
                        pbInitH2RamFlag = false;
                        pbInitSecondSuperIOFlag = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills the caller's list with the placements for this board. A null list is left alone,
        /// an existing list is always emptied first, and an unsupported instance leaves it empty.
        /// </summary>
        public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
        {
            if (pTargetFanControlPlacements == null)
            {
                return;
            }

            if (pTargetFanControlPlacements.Count > 0)
            {
                pTargetFanControlPlacements.Clear();
            }

            if (!this.IsSupported)
            {
                return;
            }

            switch (this.HealthNumber)
            {
                // Two placements only: CPU and System 1.
                case MotherboardGroupIdentification.MGID40020407: // MGID:1073873927
                    {
                        this.Init2FanControl4IT8688(ref pTargetFanControlPlacements);
                    }
                    break;

                // Three placements: CPU, System 1 and System 2.
                case MotherboardGroupIdentification.MGID40030307: // MGID:1073939207
                case MotherboardGroupIdentification.MGID40030407: // MGID:1073939463
                case MotherboardGroupIdentification.MGID41030607: // MGID:1090717191
                    {
                        this.Init3FanControl4IT8688(ref pTargetFanControlPlacements);
                    }
                    break;

                case MotherboardGroupIdentification.MGID40040607: // MGID:1074005511
                case MotherboardGroupIdentification.MGID42040607: // MGID:1107559943
                    {
                        // Passing General makes the fourth placement's title "System 3" rather
                        // than "System 3 Pump".
                        this.Init4FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.General);
                    }
                    break;

                case MotherboardGroupIdentification.MGID40050607: // MGID:1074071047
                    {
                        // Header 2 stays "System 2" and header 3 becomes "System 3 Pump" because
                        // Pump is passed for it.
                        this.Init5FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.General, FanHeaderFunctionTypes.Pump);
                    }
                    break;

                case MotherboardGroupIdentification.MGID4008090A: // MGID:1074268426
                case MotherboardGroupIdentification.MGID4008090B: // MGID:1074268427
                    {
                        // Order matters here: the IT8792E helper returns without adding anything
                        // when the list is empty, so the five ChipModels.IT8688E placements must
                        // be written first, giving eight placements in all.
                        this.Init5FanControl4IT8688(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.General, FanHeaderFunctionTypes.General);

                        this.Init3FanControl4IT8792(ref pTargetFanControlPlacements);
                    }
                    break;

                case MotherboardGroupIdentification.MGID4006090B: // MGID:1074137355
                case MotherboardGroupIdentification.MGID4106090B: // MGID:1090914571
                    {
                        // Three ChipModels.IT8688E placements (CPU, System 1, CPU OPT) followed by
                        // three ChipModels.IT8792E ones; passing Pump twice makes their first two
                        // titles "System 3 Pump" and "System 4 Pump" with temperature input 4.
                        this.Init3FanControl4IT8688ForMGID4006090B(ref pTargetFanControlPlacements);

                        this.Init3FanControl4IT8792ForMGID4006090B(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.Pump, FanHeaderFunctionTypes.Pump);
                    }
                    break;
            }
        }

        /// <summary>
        /// Replaces the list contents with five ChipModels.IT8688E placements, indices 0 to 4 with
        /// matching tachometer inputs. The two function types choose titles and, for header 2, the
        /// temperature input. Each Mode set in an initializer is overwritten by the BIOS lookup,
        /// which yields Auto when no BIOS value is available, so the Manual given to the CPU
        /// placement does not survive.
        /// </summary>
        protected void Init5FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan2FunctionType, FanHeaderFunctionTypes newSystemFan3FunctionType)
        {
            // Reused for every lookup below; each call resets both values before filling them, so
            // nothing carries over from one placement to the next.
            var currentMode = FanSpeedControlModes.Auto;

            var currentStopEnable = false;

            var fanControlPlacement_0 = default(FanControlPlacement);

            var fanControlPlacement_1 = default(FanControlPlacement);

            var fanControlPlacement_2 = default(FanControlPlacement);

            var fanControlPlacement_3 = default(FanControlPlacement);

            var fanControlPlacement_4 = default(FanControlPlacement);

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            // CPU headers read temperature input 2, while the system headers below read input 0
            // unless a function type changes it.
            fanControlPlacement_0 = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,

                Title = "CPU",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Manual,

                TemperatureInputIndex = 2
            };

            // The chip model and logical index together identify the header; FanStopValueConverter
            // turns them into the position used in the BIOS lists.
            RetrieveBiosFanControlConfigs(fanControlPlacement_0.ChipModel, fanControlPlacement_0.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_0.Mode = currentMode;

            pFanControlPlacements.Add(fanControlPlacement_0);

            fanControlPlacement_1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,

                Title = "System 1",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_1.ChipModel, fanControlPlacement_1.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_1.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_1);

            fanControlPlacement_2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            // Dual gives "System 2A&2B"; DualH2O_VRM gives "System 2/VRM" and moves the
            // temperature source from input 0 to input 4; General and every other value give
            // "System 2".
            switch (newSystemFan2FunctionType)
            {
                case FanHeaderFunctionTypes.Dual:                    
                    {
                        fanControlPlacement_2.Title = "System 2A&2B";
                    }
                    break;
                case FanHeaderFunctionTypes.DualH2O_VRM:                    
                    {
                        fanControlPlacement_2.Title = "System 2/VRM";

                        fanControlPlacement_2.TemperatureInputIndex = 4;
                    }
                    break;
                case FanHeaderFunctionTypes.General:
                default:
                    {
                        fanControlPlacement_2.Title = "System 2";
                    }
                    break;
            }

            RetrieveBiosFanControlConfigs(fanControlPlacement_2.ChipModel, fanControlPlacement_2.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_2.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_2);

            fanControlPlacement_3 = new FanControlPlacement()
            {
                Index = 3,
                FanTachometerInputIndex = 3,

                Title = "System 3 Pump",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            // True only when the type is Pump, so General and every other value yield "System 3";
            // both branches overwrite the title from the initializer.
            if ((newSystemFan3FunctionType != FanHeaderFunctionTypes.General) && (newSystemFan3FunctionType == FanHeaderFunctionTypes.Pump))
            {
                fanControlPlacement_3.Title = "System 3 Pump";
            }
            else
            {
                fanControlPlacement_3.Title = "System 3";
            }

            RetrieveBiosFanControlConfigs(fanControlPlacement_3.ChipModel, fanControlPlacement_3.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_3.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_3);

            // CPU OPT follows the CPU header's temperature input 2 rather than the system input 0.
            fanControlPlacement_4 = new FanControlPlacement()
            {
                Index = 4,
                FanTachometerInputIndex = 4,

                Title = "CPU OPT",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_4.ChipModel, fanControlPlacement_4.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_4.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_4);
        }

        /// <summary>
        /// Replaces the list contents with four ChipModels.IT8688E placements: CPU, System 1,
        /// System 2 and a fourth whose title depends on the function type passed in.
        /// </summary>
        protected void Init4FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan3FunctionType)
        {
            var currentMode = FanSpeedControlModes.Auto;

            var currentStopEnable = false;

            var fanControlPlacement_0 = default(FanControlPlacement);

            var fanControlPlacement_1 = default(FanControlPlacement);

            var fanControlPlacement_2 = default(FanControlPlacement);

            var fanControlPlacement_3 = default(FanControlPlacement);

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            fanControlPlacement_0 = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,

                Title = "CPU",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Manual,

                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_0.ChipModel, fanControlPlacement_0.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_0.Mode = currentMode;

            pFanControlPlacements.Add(fanControlPlacement_0);

            fanControlPlacement_1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,

                Title = "System 1",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_1.ChipModel, fanControlPlacement_1.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_1.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_1);

            fanControlPlacement_2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,

                Title = "System 2",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_2.ChipModel, fanControlPlacement_2.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_2.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_2);

            // Control index 3 is paired with tachometer input 4, so tachometer input 3 is not read
            // by any placement built here.
            fanControlPlacement_3 = new FanControlPlacement()
            {
                Index = 3,
                FanTachometerInputIndex = 4,

                Title = "System 3 Pump",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            // Same rule as in the five-header layout: only Pump adds "Pump" to the title, and the
            // temperature input stays 0 either way.
            if ((newSystemFan3FunctionType != FanHeaderFunctionTypes.General) && (newSystemFan3FunctionType == FanHeaderFunctionTypes.Pump))
            {
                fanControlPlacement_3.Title = "System 3 Pump";
            }
            else
            {
                fanControlPlacement_3.Title = "System 3";
            }
            // The BIOS lookup uses control index 3, not the tachometer index 4, so the mode comes
            // from the position mapped for control 3.
            RetrieveBiosFanControlConfigs(fanControlPlacement_3.ChipModel, fanControlPlacement_3.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_3.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_3);
        }

        /// <summary>
        /// Replaces the list contents with three ChipModels.IT8688E placements: CPU, System 1 and
        /// System 2, indices 0 to 2.
        /// </summary>
        protected void Init3FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements)
        {
            var currentMode = FanSpeedControlModes.Auto;

            var currentStopEnable = false;

            var fanControlPlacement_0 = default(FanControlPlacement);

            var fanControlPlacement_1 = default(FanControlPlacement);

            var fanControlPlacement_2 = default(FanControlPlacement);

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            fanControlPlacement_0 = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,

                Title = "CPU",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Manual,

                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_0.ChipModel, fanControlPlacement_0.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_0.Mode = currentMode;

            pFanControlPlacements.Add(fanControlPlacement_0);

            fanControlPlacement_1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,

                Title = "System 1",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_1.ChipModel, fanControlPlacement_1.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_1.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_1);

            fanControlPlacement_2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,

                Title = "System 2",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_2.ChipModel, fanControlPlacement_2.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_2.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_2);
        }

        /// <summary>
        /// Same shape as the three-header layout, but the third ChipModels.IT8688E header at index
        /// 2 is titled "CPU OPT" instead of "System 2".
        /// </summary>
        protected void Init3FanControl4IT8688ForMGID4006090B(ref List<FanControlPlacement> pFanControlPlacements)
        {
            var currentMode = FanSpeedControlModes.Auto;

            var currentStopEnable = false;

            var fanControlPlacement_0 = default(FanControlPlacement);

            var fanControlPlacement_1 = default(FanControlPlacement);

            var fanControlPlacement_2 = default(FanControlPlacement);

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            fanControlPlacement_0 = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,

                Title = "CPU",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Manual,

                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_0.ChipModel, fanControlPlacement_0.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_0.Mode = currentMode;

            pFanControlPlacements.Add(fanControlPlacement_0);

            fanControlPlacement_1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,

                Title = "System 1",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_1.ChipModel, fanControlPlacement_1.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_1.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_1);

            // Unlike the CPU OPT header in the five-header layout, this one reads temperature
            // input 0 rather than 2.
            fanControlPlacement_2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,

                Title = "CPU OPT",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_2.ChipModel, fanControlPlacement_2.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_2.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_2);
        }

        /// <summary>
        /// Replaces the list contents with the two ChipModels.IT8688E placements CPU and System 1.
        /// </summary>
        protected void Init2FanControl4IT8688(ref List<FanControlPlacement> pFanControlPlacements)
        {
            var currentMode = FanSpeedControlModes.Auto;

            var currentStopEnable = false;

            var fanControlPlacement_0 = default(FanControlPlacement);

            var fanControlPlacement_1 = default(FanControlPlacement);

            if (pFanControlPlacements == null)
            {
                return;
            }

            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            fanControlPlacement_0 = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,

                Title = "CPU",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Manual,

                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_0.ChipModel, fanControlPlacement_0.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_0.Mode = currentMode;

            pFanControlPlacements.Add(fanControlPlacement_0);

            fanControlPlacement_1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,

                Title = "System 1",

                ChipModel = ChipModels.IT8688E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 0
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_1.ChipModel, fanControlPlacement_1.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_1.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_1);
        }

        /// <summary>
        /// Appends three ChipModels.IT8792E placements to a list that must already hold placements
        /// for the first chip. Indices restart at 0, so the chip model and index together, not the
        /// index alone, identify a header in the combined list.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements)
        {
            var fanControlPlacement_0 = default(FanControlPlacement);

            var fanControlPlacement_1 = default(FanControlPlacement);

            var fanControlPlacement_2 = default(FanControlPlacement);

            var currentMode = FanSpeedControlModes.Auto;

            var currentStopEnable = false;

            if (pFanControlPlacements == null)
            {
                return;
            }

            // An empty list means the first chip's helper has not run or wrote nothing, and this
            // helper then adds nothing either.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            // Titles run in reverse header order against the index: index 0 is System 6 Pump,
            // index 1 System 5 Pump, index 2 System 4.
            fanControlPlacement_0 = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,

                Title = "System 6 Pump",

                ChipModel = ChipModels.IT8792E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_0.ChipModel, fanControlPlacement_0.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_0.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_0);

            fanControlPlacement_1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,

                Title = "System 5 Pump",

                ChipModel = ChipModels.IT8792E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 2
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_1.ChipModel, fanControlPlacement_1.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_1.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_1);

            // The last header reads temperature input 8, while the two pump headers read input 2.
            fanControlPlacement_2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,

                Title = "System 4",

                ChipModel = ChipModels.IT8792E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 8
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_2.ChipModel, fanControlPlacement_2.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_2.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_2);
        }

        /// <summary>
        /// Appends three ChipModels.IT8792E placements after the first chip's entries; the two
        /// function types decide whether headers 3 and 4 are pump headers, and the third placement
        /// is always "System 2" on temperature input 8.
        /// </summary>
        protected void Init3FanControl4IT8792ForMGID4006090B(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan3FunctionType, FanHeaderFunctionTypes newSystemFan4FunctionType)
        {
            var fanControlPlacement_0 = default(FanControlPlacement);

            var fanControlPlacement_1 = default(FanControlPlacement);

            var fanControlPlacement_2 = default(FanControlPlacement);

            var currentMode = FanSpeedControlModes.Auto;

            var currentStopEnable = false;

            if (pFanControlPlacements == null)
            {
                return;
            }

            // Like the other second-chip helper, it refuses to append to an empty list.
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            fanControlPlacement_0 = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,

                Title = "System 3",

                ChipModel = ChipModels.IT8792E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 2
            };

            // A Pump type renames the header and switches its temperature source from input 2 to
            // input 4; any other type keeps "System 3" on input 2.
            if ((newSystemFan3FunctionType != FanHeaderFunctionTypes.General) && (newSystemFan3FunctionType == FanHeaderFunctionTypes.Pump))
            {
                fanControlPlacement_0.Title = "System 3 Pump";

                fanControlPlacement_0.TemperatureInputIndex = 4;
            }
            else
            {
                fanControlPlacement_0.Title = "System 3";
            }

            RetrieveBiosFanControlConfigs(fanControlPlacement_0.ChipModel, fanControlPlacement_0.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_0.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_0);

            fanControlPlacement_1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,

                Title = "System 4",

                ChipModel = ChipModels.IT8792E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 2
            };

            // Same rule for header 4: Pump gives "System 4 Pump" on temperature input 4, anything
            // else keeps "System 4" on input 2.
            if ((newSystemFan4FunctionType != FanHeaderFunctionTypes.General) && (newSystemFan4FunctionType == FanHeaderFunctionTypes.Pump))
            {
                fanControlPlacement_1.Title = "System 4 Pump";

                fanControlPlacement_1.TemperatureInputIndex = 4;
            }
            else
            {
                fanControlPlacement_1.Title = "System 4";
            }

            RetrieveBiosFanControlConfigs(fanControlPlacement_1.ChipModel, fanControlPlacement_1.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_1.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_1);

            fanControlPlacement_2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,

                Title = "System 2",

                ChipModel = ChipModels.IT8792E,
                Mode = FanSpeedControlModes.Auto,

                TemperatureInputIndex = 8
            };

            RetrieveBiosFanControlConfigs(fanControlPlacement_2.ChipModel, fanControlPlacement_2.Index, out currentMode, out currentStopEnable);

            fanControlPlacement_2.Mode = currentMode;
            pFanControlPlacements.Add(fanControlPlacement_2);
        }

        #region "Private Methods"

        /// <summary>
        /// Accepts exactly the eleven identifiers listed and nothing else. Each one must also have
        /// a case in Get, or a supported board would still receive an empty placement list.
        /// </summary>
        private Boolean CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean bIsSupported = false;

            switch (healthNumber)
            {
                case MotherboardGroupIdentification.MGID40020407: // MGID:1073873927
                case MotherboardGroupIdentification.MGID40030307: // MGID:1073939207
                case MotherboardGroupIdentification.MGID40030407: // MGID:1073939463
                case MotherboardGroupIdentification.MGID40040607: // MGID:1074005511
                case MotherboardGroupIdentification.MGID40050607: // MGID:1074071047
                case MotherboardGroupIdentification.MGID4006090B: // MGID:1074137355
                case MotherboardGroupIdentification.MGID4008090A: // MGID:1074268426
                case MotherboardGroupIdentification.MGID4008090B: // MGID:1074268427
                case MotherboardGroupIdentification.MGID41030607: // MGID:1090717191
                case MotherboardGroupIdentification.MGID4106090B: // MGID:1090914571
                case MotherboardGroupIdentification.MGID42040607: // MGID:1107559943
                    {
                        bIsSupported = true;
                    }
                    break;
                default:
                    {
                        bIsSupported = false;
                    }
                    break;
            }

            return (bIsSupported);
        }

        /// <summary>
        /// Ensures the H2RAM multi-curve object exists, returning true at once when the field is
        /// already set. Otherwise it creates a finder for the H2RAM version and lets Find assign
        /// the field. A null finder or any exception gives false, and the caller then keeps its
        /// default values.
        /// </summary>
        private Boolean InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
        {
            var blResult = false;

            var objIT8xxxFinder = default(IT8XXXFinder);

            if (m_smartFanMultiCurveLowTemperatureTriggerManager != null)
            {
                blResult = true;
                return (blResult);
            }

            try
            {
                objIT8xxxFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.H2RAM);

                if (objIT8xxxFinder == null)
                {
                    return (blResult);
                }

                // Returns true once Find completes even if it left the field null; the
                // list-reading overload checks for null before using the object.
                objIT8xxxFinder.Find(out this.m_smartFanMultiCurveLowTemperatureTriggerManager);

                blResult = true;
            }
            catch
            {
                blResult = false;
            }

            return (blResult);
        }
        
        /// <summary>
        /// Looks up the BIOS mode and stop-enable flag for one header. The out values are set to
        /// Auto and false first, so every return path leaves them defined. It returns false only
        /// when the H2RAM object cannot be set up; missing data or an unmapped index still return
        /// true with the defaults.
        /// </summary>
        private Boolean RetrieveBiosFanControlConfigs(ChipModels targetChipModel, Int32 targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out Boolean pCurrentStopEnable)
        {
            var blResult = false;

            var iWriteIndex = -1;

            pCurrentMode = FanSpeedControlModes.Auto;

            pCurrentStopEnable = false;

            // Both the lazy list load below and the list-reading overload depend on this object,
            // so nothing else is attempted when it cannot be created.
            blResult = InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();

            if (!blResult)
            {
                return (blResult);
            }

            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<Int32>();
            }

            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<Boolean>();
            }

            // The BIOS is read only while the mode list is empty. Clearing it after a failed read
            // keeps Count at zero, so the next placement's lookup tries the whole read again
            // rather than using partial data.
            if (m_biosFanControlModeList.Count == 0)
            {
                if (false == RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList))
                {
                    m_biosFanControlModeList.Clear();
                }
            }

            // -- FanControlMode
            if (m_biosFanControlModeList.Count == 0)
            {
                return (blResult);
            }

            // -- FanControlStopEnable
            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return (blResult);
            }

            // Maps the chip model and logical index to a position in the BIOS lists, with -1
            // meaning no mapping. If it returned 5 while the mode list held 5 entries, the check 5
            // < 5 fails and the mode stays Auto.
            iWriteIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);

            if (iWriteIndex == -1)
            {
                return (blResult);
            }

            // The two bounds checks are independent, so a position inside the mode list but past
            // the end of the stop-enable list still yields the BIOS mode with the stop flag left
            // false.
            if (iWriteIndex < m_biosFanControlModeList.Count)
            {
                // The raw integer read from the BIOS is turned into a FanSpeedControlModes value
                // by the converter.
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[iWriteIndex]);
            }

            if (iWriteIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[iWriteIndex];
            }

            blResult = true;

            return (blResult);
        }

        /// <summary>
        /// Fills both lists from the H2RAM object. Each list is emptied before anything is read, so
        /// old entries never mix with new ones. A null list, a missing object or an unsupported
        /// object returns false.
        /// </summary>
        private Boolean RetrieveBiosFanControlConfigs(ref List<Int32> pCurrentBiosFanControlModeList, ref List<Boolean> pCurrentBiosFanControlStopEnableList)
        {
            var blResult = false;

            if (pCurrentBiosFanControlModeList == null)
            {
                return (blResult);
            }

            // The mode list is emptied before the stop-enable list is checked for null, so a null
            // second list still leaves the first one empty.
            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (pCurrentBiosFanControlStopEnableList == null)
            {
                return (blResult);
            }

            if (pCurrentBiosFanControlStopEnableList.Count > 0)
            {
                pCurrentBiosFanControlStopEnableList.Clear();
            }

            if (this.m_smartFanMultiCurveLowTemperatureTriggerManager == null)
            {
                return (blResult);
            }

            if (!this.m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported)
            {
                return (blResult);
            }

            // Modes are read first; if that fails the method returns before reading the enable
            // flags, so the stop-enable list stays empty.
            blResult = this.m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);

            if (!blResult)
            {
                return (blResult);
            }

            // The overall result is that of the second read, since the first has already succeeded
            // to reach this point.
            blResult = this.m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);

            return (blResult);
        }

        #endregion
    }
}
