/*
 * Builds, for two supported mainboard groups, the ordered list of fan-control placements: five
 * headers on the first Super I/O chip, then three on the second, each with a title and its
 * tachometer and temperature input indices. Each placement's speed mode comes from BIOS fan
 * settings. An H2RAM manager supplies those settings, found through a lazily created finder, and
 * they are cached in two parallel lists indexed by physical fan-control position. One pump header
 * on the second chip can instead take its mode from a high-amperage header manager found through
 * the same finder. The constructor decides support and counts, and Get then fills the caller's
 * list.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
    /// <summary>
    /// A1x Series
    /// </summary>
    internal class IntelA1XSeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
    {
        #region For A1X Series - Superio
        /// <summary>
        /// Shared finder, created lazily with the H2RAM version type by whichever lookup runs
        /// first: the BIOS-settings lookup or the high-amperage header lookup. The other lookup
        /// reuses it.
        /// </summary>
        private IT8XXXFinder m_superioFinder = null;
        #endregion

        #region For A1X Series - ITH2RamHighAmperageFanHeader
        /// <summary>
        /// 用於 A1X 系列
        /// </summary>
        private ITH2RamHighAmperageFanHeader m_highAmpFanHeaderManager = null;
        #endregion

        #region For A1X Series - ITH2RamSmartFanMultiCurveFanStop
        /// <summary>
        /// 用於 A1X 系列
        /// </summary>
        private ITH2RamSmartFanMultiCurveFanStop m_smartFanMultiCurveLowTemperatureTriggerManager = null;

        /// <summary>
        /// 用於 A1X 系列
        /// </summary>
        private List<int> m_biosFanControlModeList = null;

        /// <summary>
        /// 用於 A1X 系列
        /// </summary>
        private List<bool> m_biosFanControlStopEnableList = null;
        #endregion

        #region For A1X series
        /// <summary>
        /// Support is decided first. For an unsupported group the constructor returns before
        /// storing the identifier or any count, so those keep their base-class values and later
        /// calls see IsSupported false. For a supported one the counts come from the group
        /// description.
        /// </summary>
        public IntelA1XSeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
        {
            MotherboardGroupIdentificationBasicDescription struGroupDescription = null;
            IsSupported = CheckSupport(healthNumber);        
            if (!IsSupported)
            {
                return;
            }
            // The identifier is first converted to Int64 and then to UInt64, so the numeric group
            // number keeps the enum's 64-bit pattern, even for a negative value.
            GroupNumber = ((UInt64)(Int64)healthNumber);
            HealthNumber = healthNumber;

            MotherboardGroupBasicParser.ToDescription(GroupNumber, out struGroupDescription);
            FanControlCount = struGroupDescription.FanControlCount;
            // The tachometer input count is taken from the description's fan-control count field,
            // so the two counts are always equal here.
            FanTachometerInputCount = struGroupDescription.FanControlCount;
            TemperatureInputCount = struGroupDescription.TemperatureInputCount;
        }

        /// <summary>
        /// Reports which hardware interfaces a caller should initialize. All three flags start
        /// false, so an unsupported board asks for nothing. Both supported groups ask for the first
        /// Super I/O and the H2RAM interface, not the second Super I/O.
        /// </summary>
        public override void GetInitializeFlag(out Boolean pbInitFirstSuperIOFlag, out Boolean pbInitH2RamFlag, out Boolean pbInitSecondSuperIOFlag)
        {
            pbInitFirstSuperIOFlag = false;
            pbInitH2RamFlag = false;
            pbInitSecondSuperIOFlag = false;
            if (!IsSupported)
            {
                return;
            }

            MotherboardGroupIdentification enum4DeviceID = HealthNumber;
            switch (enum4DeviceID)
            {
                case MotherboardGroupIdentification.G34X_Z690_AORUS_MASTER:
                case MotherboardGroupIdentification.G34U_Z690_AORUS_ULTRA_ERP:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = true;                
                    pbInitSecondSuperIOFlag = false;
                    break;
                default:
                    pbInitFirstSuperIOFlag = true;
                    pbInitH2RamFlag = false;
                    pbInitSecondSuperIOFlag = false;
                    break;
            }
        }

        /// <summary>
        /// Refills the caller's list. A null list is ignored, and an existing list is emptied even
        /// when the board is unsupported, so the caller never keeps stale entries. For both
        /// supported groups the result holds eight placements: five on the first chip (Index 0 to
        /// 4), then three on the second (Index 0 to 2 again). ChipModel tells the two ranges apart.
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

            if (!IsSupported)
            {
                return;
            }

            MotherboardGroupIdentification enum4DeviceID = HealthNumber;
            switch (enum4DeviceID)
            {
                case MotherboardGroupIdentification.G34X_Z690_AORUS_MASTER:
                case MotherboardGroupIdentification.G34U_Z690_AORUS_ULTRA_ERP:
                    // Order matters: this builder clears the list before adding, and the
                    // second-chip builder adds nothing to an empty list. Swapping the two calls
                    // would leave only the first chip's five entries.
                    Init5FanControl4IT8686(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.NormalFan);
                    Init3FanControl4IT8792(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.NormalFan);
                    break;
                default:
                    break;
            }
        }

        #region IT8686 - 5 Fan Control version
        /// <summary>
        /// Builds the first chip's five placements in header order, starting from an empty list.
        /// Each starts from an initializer and then has its Mode replaced by the BIOS lookup. That
        /// lookup always assigns its out mode and defaults to auto-curve, so the TargetDuty in the
        /// CPU fan's initializer never survives. Example: if the BIOS data cannot be read, all five
        /// placements end up in auto-curve.
        /// </summary>
        protected void Init5FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan2FunctionType)
        {
            FanSpeedControlModes enum4Mode = FanSpeedControlModes.AuotCurve;
            Boolean bStopDuty = false;
            FanControlPlacement m_struFanControlPlacement_CPU_Fan = null;
            FanControlPlacement m_struFanControlPlacement_System_Fan1 = null;
            FanControlPlacement m_struFanControlPlacement_System_Fan2 = null;
            FanControlPlacement m_struFanControlPlacement_System_Fan3 = null;
            FanControlPlacement m_struFanControlPlacement_CPU_OPT_Fan = null;

            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            //CPU Fan
            m_struFanControlPlacement_CPU_Fan = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.TargetDuty,
                TemperatureInputIndex = 2
            };
            // The lookup is keyed by chip model and per-chip index, which it maps to a physical
            // position in the cached BIOS lists.
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_CPU_Fan.ChipModel, m_struFanControlPlacement_CPU_Fan.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_CPU_Fan.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_CPU_Fan);

            //System 1 Fan
            m_struFanControlPlacement_System_Fan1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_System_Fan1.ChipModel, m_struFanControlPlacement_System_Fan1.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_System_Fan1.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_System_Fan1);

            //System 2 Fan
            m_struFanControlPlacement_System_Fan2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 0
            };
            // The function type only changes the System 2 title and temperature source. Power
            // selects temperature input 4 and the VRM title; NormalFan and every other value keep
            // input 0 and the plain title.
            if (newSystemFan2FunctionType == FanHeaderFunctionTypes.NormalFan)
            {
                m_struFanControlPlacement_System_Fan2.Title = "System 2";
            }
            else if (newSystemFan2FunctionType == FanHeaderFunctionTypes.Power)
            {
                m_struFanControlPlacement_System_Fan2.Title = "System 2/VRM";
                m_struFanControlPlacement_System_Fan2.TemperatureInputIndex = 4;
            }
            else
            {
                m_struFanControlPlacement_System_Fan2.Title = "System 2";
            }
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_System_Fan2.ChipModel, m_struFanControlPlacement_System_Fan2.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_System_Fan2.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_System_Fan2);

            //System 3 Fan
            m_struFanControlPlacement_System_Fan3 = new FanControlPlacement()
            {
                Index = 3,
                FanTachometerInputIndex = 3,
                Title = "System 3",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_System_Fan3.ChipModel, m_struFanControlPlacement_System_Fan3.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_System_Fan3.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_System_Fan3);

            //CPU OPT Fan
            m_struFanControlPlacement_CPU_OPT_Fan = new FanControlPlacement()
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = "CPU OPT",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 2
            };
            // CPU OPT reads temperature input 2, the same input as the CPU fan. System 1 to 3 use
            // input 0 unless System 2 is switched to Power.
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_CPU_OPT_Fan.ChipModel, m_struFanControlPlacement_CPU_OPT_Fan.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_CPU_OPT_Fan.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_CPU_OPT_Fan);

        }
        #endregion

        #region IT8686 - 4 Fan Control version
        /// <summary>
        /// Four-placement variant for the first chip. It has no Index 3 entry, going from System 2
        /// (Index 2) straight to CPU OPT (Index 4), and its System 2 reads temperature input 5 with
        /// no function-type switch. Like the five-header builder it clears the list first, so it
        /// has to run before any second-chip builder.
        /// </summary>
        protected void Init4FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanSpeedControlModes enum4Mode = FanSpeedControlModes.AuotCurve;
            Boolean bStopDuty = false;
            FanControlPlacement m_struFanControlPlacement_CPU_Fan = null;
            FanControlPlacement m_struFanControlPlacement_System_Fan1 = null;
            FanControlPlacement m_struFanControlPlacement_System_Fan2 = null;
            FanControlPlacement m_struFanControlPlacement_CPU_OPT_Fan = null;

            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count > 0)
            {
                pFanControlPlacements.Clear();
            }

            //CPU Fan
            m_struFanControlPlacement_CPU_Fan = new FanControlPlacement()
            {
                Index = 0,
                FanTachometerInputIndex = 0,
                Title = "CPU",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.TargetDuty,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_CPU_Fan.ChipModel, m_struFanControlPlacement_CPU_Fan.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_CPU_Fan.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_CPU_Fan);

            //System 1 Fan
            m_struFanControlPlacement_System_Fan1 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 1",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 0
            };
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_System_Fan1.ChipModel, m_struFanControlPlacement_System_Fan1.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_System_Fan1.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_System_Fan1);

            //System 2 Fan
            m_struFanControlPlacement_System_Fan2 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 2",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 5
            };
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_System_Fan2.ChipModel, m_struFanControlPlacement_System_Fan2.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_System_Fan2.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_System_Fan2);

            //CPU OPT Fan
            m_struFanControlPlacement_CPU_OPT_Fan = new FanControlPlacement()
            {
                Index = 4,
                FanTachometerInputIndex = 4,
                Title = "CPU OPT",
                ChipModel = ChipModels.IT8686E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_CPU_OPT_Fan.ChipModel, m_struFanControlPlacement_CPU_OPT_Fan.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_CPU_OPT_Fan.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_CPU_OPT_Fan);
        }
        #endregion

        #region IT8792 - 3 Fan Control version
        /// <summary>
        /// Appends the second chip's three placements after the first chip's. It adds nothing to a
        /// null or empty list, so a first-chip builder has to fill the list first. Indices restart
        /// at 0 because they count per chip.
        /// </summary>
        protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newFunctionType4FanControl1)
        {
            FanControlPlacement m_struFanControlPlacement_FanControl1 = null;
            HighAmpFanHeader m_struHighAmpFanHeader = null;
            FanControlPlacement m_struFanControlPlacement_FanControl2 = null;
            FanControlPlacement m_struFanControlPlacement_FanControl3 = null;
            FanSpeedControlModes enum4Mode = FanSpeedControlModes.AuotCurve;
            Boolean bStopDuty = false;

            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            // For HP_Panel, the first header takes its mode from the high-amperage header instead
            // of the BIOS lists. An enabled header gives auto-curve with a 60 percent minimum
            // duty; a disabled one gives TargetDuty with 0 percent.
            if (newFunctionType4FanControl1 == FanHeaderFunctionTypes.HP_Panel)
            {
                m_struFanControlPlacement_FanControl1 = new FanControlPlacement();
                m_struHighAmpFanHeader = new HighAmpFanHeader();
                Boolean retrieveResult = RetrieveHighAmpFanHeaderInfo(ref m_struHighAmpFanHeader);

                m_struFanControlPlacement_FanControl1.Index = 0;
                m_struFanControlPlacement_FanControl1.FanTachometerInputIndex = 0;
                m_struFanControlPlacement_FanControl1.Title = "HPWR Pump";
                m_struFanControlPlacement_FanControl1.ChipModel = ChipModels.IT8792E;
                m_struFanControlPlacement_FanControl1.Mode = m_struHighAmpFanHeader.Status ? FanSpeedControlModes.AuotCurve : FanSpeedControlModes.TargetDuty;
                m_struFanControlPlacement_FanControl1.TemperatureInputIndex = 2;

                m_struFanControlPlacement_FanControl1.HighAmpFanHeaderInfo.Status = m_struHighAmpFanHeader.Status;
                m_struFanControlPlacement_FanControl1.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = m_struHighAmpFanHeader.MinimumDutyCyclePercentage;

                // A failed lookup overrides what was copied above with auto-curve, status true and
                // a 60 percent minimum, the same outcome as an enabled header. Without this, the
                // reset values from the lookup would give TargetDuty.
                if (!retrieveResult)
                {
                    m_struFanControlPlacement_FanControl1.Mode = FanSpeedControlModes.AuotCurve;
                    m_struFanControlPlacement_FanControl1.HighAmpFanHeaderInfo.Status = true;
                    m_struFanControlPlacement_FanControl1.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 60;
                }

            }
            else
            {
                // Any other function type, including the NormalFan passed by Get, makes this a
                // regular pump header whose mode comes from the BIOS lists.
                m_struFanControlPlacement_FanControl1 = new FanControlPlacement()
                {
                    Index = 0,
                    FanTachometerInputIndex = 0,
                    Title = "System 6 Pump",
                    ChipModel = ChipModels.IT8792E,
                    Mode = FanSpeedControlModes.AuotCurve,
                    TemperatureInputIndex = 2
                };
                RetrieveBiosFanControlConfigs(m_struFanControlPlacement_FanControl1.ChipModel, m_struFanControlPlacement_FanControl1.Index, out enum4Mode, out bStopDuty);
                m_struFanControlPlacement_FanControl1.Mode = enum4Mode;
            }
            pFanControlPlacements.Add(m_struFanControlPlacement_FanControl1);

            //System5 Pump-SYS_FAN5
            m_struFanControlPlacement_FanControl2 = new FanControlPlacement()
            {
                Index = 1,
                FanTachometerInputIndex = 1,
                Title = "System 5 Pump",
                ChipModel = ChipModels.IT8792E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 2
            };
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_FanControl2.ChipModel, m_struFanControlPlacement_FanControl2.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_FanControl2.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_FanControl2);

            //System4-SYS_FAN4
            m_struFanControlPlacement_FanControl3 = new FanControlPlacement()
            {
                Index = 2,
                FanTachometerInputIndex = 2,
                Title = "System 4",
                ChipModel = ChipModels.IT8792E,
                Mode = FanSpeedControlModes.AuotCurve,
                TemperatureInputIndex = 8
            };
            // System 4 reads temperature input 8, while both pump headers on this chip read input
            // 2.
            RetrieveBiosFanControlConfigs(m_struFanControlPlacement_FanControl3.ChipModel, m_struFanControlPlacement_FanControl3.Index, out enum4Mode, out bStopDuty);
            m_struFanControlPlacement_FanControl3.Mode = enum4Mode;
            pFanControlPlacements.Add(m_struFanControlPlacement_FanControl3);
        }
        #endregion

        #region IT8792 - 1 Fan Control version
        /// <summary>
        /// Single-placement variant for the second chip. It appends only the high-amperage pump
        /// header, with the same enabled, disabled and failed-lookup outcomes as the HP_Panel
        /// branch above. It too adds nothing to a null or empty list.
        /// </summary>
        protected void Init1FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements)
        {
            FanControlPlacement m_struFanControlPlacement_FanControl1 = null;
            HighAmpFanHeader m_struHighAmpFanHeader = null;

            if (pFanControlPlacements == null)
            {
                return;
            }
            if (pFanControlPlacements.Count == 0)
            {
                return;
            }

            m_struFanControlPlacement_FanControl1 = new FanControlPlacement();
            m_struHighAmpFanHeader = new HighAmpFanHeader();
            Boolean retrieveResult = RetrieveHighAmpFanHeaderInfo(ref m_struHighAmpFanHeader);

            m_struFanControlPlacement_FanControl1.Index = 0;
            m_struFanControlPlacement_FanControl1.FanTachometerInputIndex = 0;
            m_struFanControlPlacement_FanControl1.Title = "HPWR Pump";
            m_struFanControlPlacement_FanControl1.ChipModel = ChipModels.IT8792E;
            m_struFanControlPlacement_FanControl1.Mode = m_struHighAmpFanHeader.Status ? FanSpeedControlModes.AuotCurve : FanSpeedControlModes.TargetDuty;
            m_struFanControlPlacement_FanControl1.TemperatureInputIndex = 2;

            m_struFanControlPlacement_FanControl1.HighAmpFanHeaderInfo.Status = m_struHighAmpFanHeader.Status;
            m_struFanControlPlacement_FanControl1.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = m_struHighAmpFanHeader.MinimumDutyCyclePercentage;

            if (!retrieveResult)
            {
                m_struFanControlPlacement_FanControl1.Mode = FanSpeedControlModes.AuotCurve;
                m_struFanControlPlacement_FanControl1.HighAmpFanHeaderInfo.Status = true;
                m_struFanControlPlacement_FanControl1.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 60;
            }

            pFanControlPlacements.Add(m_struFanControlPlacement_FanControl1);
        }
        #endregion

        #endregion

        #region Library

        /// <summary>
        /// Finds the H2RAM manager behind the BIOS fan settings, once per instance. It returns true
        /// as soon as the manager exists; otherwise it creates the shared finder if needed and
        /// searches. A true result only means no exception was thrown, not that the manager was
        /// found. A null manager is turned away later by the list-reading overload.
        /// </summary>
        private Boolean InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
        {
            Boolean bResult = false;
            if (m_smartFanMultiCurveLowTemperatureTriggerManager != null)
            {
                bResult = true;
                return bResult;
            }

            if (m_superioFinder == null)
            {
                m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.H2RAM_ITE);
            }

            try
            {
                // The search writes its result straight into the field through the out parameter,
                // so a success is cached for every later call.
                m_superioFinder.Find(out m_smartFanMultiCurveLowTemperatureTriggerManager);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Looks up the BIOS mode and stop flag for one placement. Both out values are set to
        /// auto-curve and false before anything else, so every early exit hands back those
        /// defaults. The two BIOS lists are read once and then served from the cache.
        /// </summary>
        private Boolean RetrieveBiosFanControlConfigs(ChipModels targetChipModel, Int32 targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out Boolean pCurrentStopEnable)
        {
            Boolean bResult = false;
            Int32 targetFanControlPhysicalIndex = 0;

            pCurrentMode = FanSpeedControlModes.AuotCurve;
            pCurrentStopEnable = false;

            bResult = InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();
            if (!bResult)
            {
                return bResult;
            }

            if (m_biosFanControlModeList == null)
            {
                m_biosFanControlModeList = new List<Int32>();
            }
            if (m_biosFanControlStopEnableList == null)
            {
                m_biosFanControlStopEnableList = new List<Boolean>();
            }

            // A read happens only while the mode list is empty, so the hardware is queried until
            // the first success and never again. Clearing after a failure also drops a mode list
            // that was filled before the stop-flag read failed, so that list is not later mistaken
            // for a valid cache.
            if (m_biosFanControlModeList.Count == 0)
            {
                if (false == RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList))
                {
                    m_biosFanControlModeList.Clear();
                }
            }
            // These exits return the finder result, which is true at this point, with the defaults
            // still in place. Every caller in this class uses only the out values.
            if (m_biosFanControlModeList.Count == 0)
            {
                return bResult;
            }

            if (m_biosFanControlStopEnableList.Count == 0)
            {
                return bResult;
            }

            // Maps the per-chip index to a position in the BIOS lists; -1 means this chip and
            // index have no position, and the defaults are kept.
            targetFanControlPhysicalIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
            if (targetFanControlPhysicalIndex == -1)
            {
                return bResult;
            }

            // Each list is bounds-checked on its own: with 5 modes cached, positions 0 to 4 get a
            // BIOS mode and position 5 keeps auto-curve.
            if (targetFanControlPhysicalIndex < m_biosFanControlModeList.Count)
            {
                pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[targetFanControlPhysicalIndex]);
            }
            if (targetFanControlPhysicalIndex < m_biosFanControlStopEnableList.Count)
            {
                pCurrentStopEnable = m_biosFanControlStopEnableList[targetFanControlPhysicalIndex];
            }

            bResult = true;

            return bResult;
        }

        /// <summary>
        /// Fills both caller lists from the H2RAM manager, clearing them first so old values never
        /// mix with new ones. It fails on a null list, a missing manager, or a manager that reports
        /// no support. The stop flags are read only after the modes succeed, so a true result means
        /// both reads succeeded.
        /// </summary>
        private Boolean RetrieveBiosFanControlConfigs(ref List<Int32> pCurrentBiosFanControlModeList, ref List<Boolean> pCurrentBiosFanControlStopEnableList)
        {
            Boolean bResult = false;

            if (pCurrentBiosFanControlModeList == null)
            {
                return bResult;
            }
            if (pCurrentBiosFanControlModeList.Count > 0)
            {
                pCurrentBiosFanControlModeList.Clear();
            }

            if (pCurrentBiosFanControlStopEnableList == null)
            {
                return bResult;
            }
            if (pCurrentBiosFanControlStopEnableList.Count > 0)
            {
                pCurrentBiosFanControlStopEnableList.Clear();
            }

            if (m_smartFanMultiCurveLowTemperatureTriggerManager == null)
            {
                return bResult;
            }
            if (!m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported)
            {
                return bResult;
            }

            bResult = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);
            if (!bResult)
            {
                return bResult;
            }

            bResult = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);

            return bResult;
        }

        /// <summary>
        /// Only the two listed mainboard groups are supported; any other identifier leaves the
        /// instance inert.
        /// </summary>
        private Boolean CheckSupport(MotherboardGroupIdentification healthNumber)
        {
            Boolean bResult = false;
            switch (healthNumber)
            {
                case MotherboardGroupIdentification.G34X_Z690_AORUS_MASTER:
                case MotherboardGroupIdentification.G34U_Z690_AORUS_ULTRA_ERP:
                    bResult = true;
                    break;
                default:
                    bResult = false;
                    break;
            }
            return bResult;
        }

        /// <summary>
        /// Reports whether the high-amperage header is enabled, caching the manager after the first
        /// successful find. The output is first reset to disabled with 0 percent, so a failed find
        /// or a thrown exception gives the caller disabled values and a false result.
        /// </summary>
        private Boolean RetrieveHighAmpFanHeaderInfo(ref HighAmpFanHeader pCurrentHighAmpFanHeaderInfo)
        {
            Boolean bResult = false;
            Boolean bFindResult = false;

            pCurrentHighAmpFanHeaderInfo.Status = false;
            pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 0;

            try
            {

                if (m_highAmpFanHeaderManager == null)
                {
                    if (m_superioFinder == null)
                    {
                        m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.H2RAM_ITE);
                    }

                    bFindResult = m_superioFinder.Find(out m_highAmpFanHeaderManager);
                }
                else
                {
                    bFindResult = true;
                }

                if (!bFindResult)
                {
                    return bResult;
                }

                // An enabled header maps to a fixed 60 percent minimum duty and a disabled one to
                // 0; the percentage is not read from the hardware.
                if(m_highAmpFanHeaderManager.IsEnable())
                {
                    pCurrentHighAmpFanHeaderInfo.Status = true;
                    pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 60;
                }
                else
                {
                    pCurrentHighAmpFanHeaderInfo.Status = false;
                    pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 0;
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion
    }
}
