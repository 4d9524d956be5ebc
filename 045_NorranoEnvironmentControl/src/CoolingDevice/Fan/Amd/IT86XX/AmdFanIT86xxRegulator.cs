/*
 * Drives fan control and hardware monitoring for AMD mainboard groups whose fans sit on an
 * IT86xx-family LPC chip, optionally joined by a second controller reached through an H2Ram
 * manager and an 879X manager. The constructor resolves a group number and picks per-group
 * placement managers, which map each public fan or temperature slot to a ChipModel and a chip-side
 * Index. It then finds the chip managers and fills the placement lists in a fixed order. Public
 * calls check IsSupported and the index, then dispatch on the placement's ChipModel. Temperature
 * sources are cached per fan as logical indexes and translated to chip-side indexes on every read
 * and write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Norrano;

using Norrano.EnvironmentControl;
using Norrano.EnvironmentControl.Common;

using Norrano.EnvironmentControl.LowPinCount;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.TemperatureArrangement;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd;
using Norrano.EnvironmentControl.EasyFunctions;
 
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX
{
    /// <summary>
    /// Members used here but not declared here, such as IsSupported, FanControlCount,
    /// FanTachometerInputCount, TemperatureInputCount, m_iteMgr, m_it879XSynchronizationManager,
    /// SetupSmbusSlave0 and RetrieveRPMFixedModeProfile, come from IT86xxFanCooler. Every access
    /// through m_iteMgr is bracketed by SetupSmbusSlave0(false, true, …) and SetupSmbusSlave0(true,
    /// true, …), and the mutex it hands back is closed afterwards.
    /// </summary>
    class AmdFanIT86xxRegulator : IT86xxFanCooler
    {
        #region Member Variables

        /// <summary>
        /// Created on demand by the constructor or by InitObjects. It reads the group number when
        /// none is passed in, and rejects group numbers it does not support.
        /// </summary>
        private AmdMotherboardGroupIdentifier m_mbHealthIdentifier;

        /// <summary>
        /// Finder used to locate every chip manager. It is the constructor argument when one is
        /// given, otherwise a finder of the VersionH2RAM type. InitFanObjects does nothing while it
        /// is null.
        /// </summary>
        private IT8XXXFinder m_superioFinder;

        /// <summary>
        /// Backs Write2NVRAM and IsWrite2NVRAMSupported. It is created only if InitObjects returns
        /// without throwing, so both report false after a failed initialization.
        /// </summary>
        private EasySmartFanSendManagement m_smartFanPokeManager;

        /// <summary>
        /// Set only when the placement manager asks for the H2Ram configuration and the finder
        /// finds a manager. Every Ith2R1 branch checks it for null before use.
        /// </summary>
        private ITH2RamSmartFanMultiCurve m_iteH2RamManager;
        /// <summary>
        /// Second hardware-monitor source, read for Ith2R1 placements. It is built from the H2Ram
        /// manager's chip model, base address and version, or found directly when only the 879X
        /// flag is set.
        /// </summary>
        private IT8XXXBase m_ite879xMgr;

        /// <summary>
        /// Per-group object chosen by InitFanControlPlacementManagementObject. It supplies the fan
        /// placements, the three init flags and the fan, tachometer and temperature counts.
        /// </summary>
        private AmdBaseFanControlPlacementManagement m_fanControlPlacementManager;
        /// <summary>
        /// Indexed by the public fanControlIndex. Each entry carries the ChipModel used for
        /// dispatch, the chip-side Index passed to the managers, a Title, and the cached logical
        /// TemperatureInputIndex.
        /// </summary>
        private List<FanControlPlacement> m_fanControlPlacements;

        /// <summary>
        /// Per-group temperature placement manager chosen by
        /// InitTemperatureInputPlacementManagementObject, using the same group-to-series cases as
        /// the fan side.
        /// </summary>
        private AmdBaseTemperatureInputPlacementManagement m_temperatureInputPlacementManager;
        /// <summary>
        /// Logical temperature inputs. A position in this list is the logical index that callers
        /// see, and each entry's Index is the chip-side input number used by GetLogicalIndex and
        /// GetPhysicalIndex.
        /// </summary>
        private List<TemperatureInputPlacement> m_temperatureInputPlacements;
        /// <summary>
        /// Temperature inputs reachable through the H2Ram manager, titled from its version numbers.
        /// Only ChangeTemperatureInputSelection4H2Ram reads this list.
        /// </summary>
        private List<TemperatureInputPlacement> m_temperatureInputPlacements4External;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes 0, so the group number is read from the mainboard and the finder is created
        /// internally.
        /// </summary>
        public AmdFanIT86xxRegulator()
            : this(0, null)
        {
        }

        /// <summary>
        /// Uses the given group number; a value of 0 still triggers detection in the main
        /// constructor.
        /// </summary>
        public AmdFanIT86xxRegulator(AmdMotherboardGroupIdentification healthid)
            : this(healthid, null)
        {
        }

        /// <summary>
        /// Initialization failures never escape this constructor. Any exception leaves IsSupported
        /// false. Even a successful initialization is switched off when
        /// AmdMotherboardGroupParser.IsSystemComputer accepts the group number.
        /// </summary>
        public AmdFanIT86xxRegulator(AmdMotherboardGroupIdentification healthid, IT8XXXFinder oIT87XXFinder)
        {
            AmdMotherboardGroupIdentification tmpHealthNumber = 0L;

            // Starts from an unsupported, empty state; InitFanObjects is the only place that sets
            // IsSupported to true.
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            TemperatureInputCount = 0;

            IsSupported = false;

            H2RamFlag = false;

            HealthNumber = 0L;

            // A group number of 0 means none was supplied, so the identifier reads one. Whatever
            // GetGroupNumber writes to its out parameter is used as it is.
            if (healthid == 0)
            {
                if (m_mbHealthIdentifier == null)
                {
                    m_mbHealthIdentifier = new AmdMotherboardGroupIdentifier();
                }

                m_mbHealthIdentifier.GetGroupNumber(out tmpHealthNumber);
            }
            else
            {
                tmpHealthNumber = healthid;
            }


            // InitObjects runs the whole detection chain. If it throws, the NVRAM poke manager is
            // never created.
            try
            {
                InitObjects(tmpHealthNumber, oIT87XXFinder);

                m_smartFanPokeManager = new EasySmartFanSendManagement();
            }
            catch (Exception)
            {
                IsSupported = false;
            }
            finally
            {
                // Runs after both success and failure, but acts only when initialization ended
                // with IsSupported true.
                if (IsSupported)
                {
                    if (AmdMotherboardGroupParser.IsSystemComputer(tmpHealthNumber))
                    {
                        IsSupported = false;
                    }
                }
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// True only when both the H2Ram manager and the 879X manager exist. It gates the H2Ram fan
        /// readings and the external temperature list.
        /// </summary>
        public bool H2RamFlag { get; protected set; }

        /// <summary>
        /// Stays 0 unless InitObjects accepts the group number.
        /// </summary>
        public AmdMotherboardGroupIdentification HealthNumber { get; protected set; }
        #endregion

        #region Methods

        #region IFanCooler Interface
        #region Retrieve And Set Routines
        /// <summary>
        /// Fills pCurrentConfig in place for one fan. It returns false without touching the config
        /// when the class is unsupported, the fan is unknown, or the chip model has no path here.
        /// </summary>
        public override bool Get(int fanControlIndex, ref SmartFanControlConfig pCurrentConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;


            if (pCurrentConfig == null)
            {
                return bRet;
            }
            
            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            // The index is checked only against FanControlCount, which comes from the placement
            // manager, so the placement list must hold at least that many entries.
            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }


            switch (tmpFanControlItem.ChipModel)
            {
                case ChipModels.IT8686E:
                    bRet = Retrieve4IT8686(fanControlIndex, ref pCurrentConfig);
                    break;
                case ChipModels.IT8688E:
                    bRet = Retrieve4IT8688(fanControlIndex, ref pCurrentConfig);
                    break;
                // For H2Ram fans the manager reads into the caller's FanConfig and vector list.
                // Each vector's temperature source is then rewritten from the fan's hardware
                // selection into the logical index that callers use.
                case ChipModels.Ith2R1:
                    if (m_iteH2RamManager != null)
                    {
                        tmpFanConfig = pCurrentConfig.FanConfig;
                        tmpFanExtraVectorConfigs = pCurrentConfig.ExtraVectorConfigs;

                        m_iteH2RamManager.Get(tmpFanControlItem.Index, ref tmpFanConfig, ref tmpFanExtraVectorConfigs);

                        // Example: if the fan's hardware selection maps through GetLogicalIndex to
                        // logical index 1, every vector's TemperatureInputSelection becomes 1,
                        // whatever value the chip held for that vector.
                        ChangeTemperatureInputLogicalIndex4ExtraVector(fanControlIndex, ref tmpFanExtraVectorConfigs);

                        // Success here only means the manager and conversion calls returned; an
                        // exception from them propagates out of Get.
                        bRet = true;
                    }
                    break;
                default:
                    bRet = false;
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Writes a full config for one fan. The first extra vector decides the temperature source
        /// for all vectors. A value of 0 or more is treated as a logical index and converted on
        /// copies to the chip-side index. A negative value or an empty list passes the caller's
        /// vectors through unchanged. newSmartFanControlConfig and its ExtraVectorConfigs are
        /// dereferenced without a null check.
        /// </summary>
        public override bool Set(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;

            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }

            switch (tmpFanControlItem.ChipModel)
            {
                case ChipModels.IT8686E:
                    bRet = Set4IT8686(fanControlIndex, newSmartFanControlConfig);
                    break;
                case ChipModels.IT8688E:
                    bRet = Set4IT8688(fanControlIndex, newSmartFanControlConfig);
                    break;
                case ChipModels.Ith2R1:
                    if (m_iteH2RamManager != null)
                    {
                        tmpFanConfig = newSmartFanControlConfig.FanConfig;

                        // Example: vectors with selections 2 and 0 become two copies, both
                        // carrying the chip-side index for logical input 2; the caller's list is
                        // not modified. If GetPhysicalIndex returns -1, the new list stays empty,
                        // and that empty list is what the manager receives.
                        if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && 
                            newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
                        {
                            tmpFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
                            ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref tmpFanExtraVectorConfigs);
                        }
                        else
                        {
                            tmpFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
                        }

                        bRet = m_iteH2RamManager.Set(tmpFanControlItem.Index, tmpFanConfig, tmpFanExtraVectorConfigs);
                    }
                    break;
                default:
                    bRet = false;
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Behaves like the two-argument Set, except for H2Ram fans in calibrate mode, where the
        /// config is ignored and the fan's calibration PWM is reset instead.
        /// </summary>
        public override bool Set(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;

            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }

            switch (tmpFanControlItem.ChipModel)
            {
                case ChipModels.IT8686E:
                    // For IT8686E and IT8688E fans the config is written in the same way as in the
                    // two-argument overload.
                    bRet = Set4IT8686(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
                    break;
                case ChipModels.IT8688E:
                    bRet = Set4IT8688(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
                    break;
                case ChipModels.Ith2R1:
                    if (m_iteH2RamManager != null)
                    {
                        if (bCalibrateMode == false)
                        {
                            tmpFanConfig = newSmartFanControlConfig.FanConfig;

                            if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && 
                                newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
                            {
                                tmpFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
                                ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref tmpFanExtraVectorConfigs);
                            }
                            else
                            {
                                tmpFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
                            }

                            bRet = m_iteH2RamManager.Set(tmpFanControlItem.Index, tmpFanConfig, tmpFanExtraVectorConfigs);
                        }
                        else
                        {
                            // Calibrate mode on an H2Ram fan undoes an earlier SetCalibrationPwm
                            // for this fan; newSmartFanControlConfig is not read.
                            bRet = m_iteH2RamManager.ResetCalibrationPwm(tmpFanControlItem.Index);
                        }
                    }
                    break;
                default:
                    bRet = false;
                    break;
            }

            return bRet;
        }
        #endregion

        #region Support Model Name By AMD In Windows 8 Only
        /// <summary>
        /// Mode changes are not offered here: the result is false in every path, so
        /// SetFanSpeedControlMode has no effect either.
        /// </summary>
        public override bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            bool bRet = false;

            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            return bRet;
        }

        /// <summary>
        /// Reports SmartAutoMode for every fan, including unsupported and out-of-range requests,
        /// because the out value is assigned before any check.
        /// </summary>
        public override void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            pCurrentMode = FanSpeedControlModes.SmartAutoMode;

            if (!IsSupported)
            {
                return;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return;
            }
        }

        /// <summary>
        /// Accepts nothing and returns false whether or not the arguments are valid.
        /// </summary>
        public override bool SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            bool bRet = false;

            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            return bRet;
        }
        #endregion

        #region Support Model Name By AMD In Windows 10 Only
        /// <summary>
        /// Returns true for any fan below FanControlCount while supported, whatever its chip model.
        /// Whether a particular input is accepted is decided later, by
        /// CheckAccept4ChangeTemperatureInputSelection or by the H2Ram path.
        /// </summary>
        public override bool IsTemperatureInputSelectionChangeable(int fanControlIndex)
        {
            bool bRet = false;

            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }


            bRet = true;

            return bRet;
        }

        /// <summary>
        /// Returns the cached logical index stored in the placement, not a fresh hardware read. The
        /// cache is refreshed at construction and updated after each successful change. Unsupported
        /// or out-of-range requests yield 0.
        /// </summary>
        public override void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
        {
            pCurrentTemperatureInputSelection = 0;

            if (!IsSupported)
            {
                return;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return;
            }

            if (m_fanControlPlacements == null)
            {
                return;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return;
            }


            pCurrentTemperatureInputSelection = m_fanControlPlacements[fanControlIndex].TemperatureInputIndex;
        }

        /// <summary>
        /// The selection value also says which device it targets.
        /// SmartFanMultiCurveConfigConverter.ToProductDeviceType classifies it. EC values are plain
        /// logical indexes bounded by TemperatureInputCount. H2Ram values are passed whole to
        /// ChangeTemperatureInputSelection4H2Ram, which decodes them there. Any other device type
        /// returns false.
        /// </summary>
        public override bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bRet = false;
            ProductDeviceTypes productType = ProductDeviceTypes.None;

            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            productType = SmartFanMultiCurveConfigConverter.ToProductDeviceType(newTemperatureInputSelection);
            switch (productType)
            {
                case ProductDeviceTypes.EC:
                    // Upper bound for the EC case; CheckAccept4ChangeTemperatureInputSelection
                    // repeats it against the list's actual count.
                    if (newTemperatureInputSelection < TemperatureInputCount)
                    {
                        bRet = ChangeTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
                    }
                    break;
                case ProductDeviceTypes.H2Ram:
                    bRet = ChangeTemperatureInputSelection4H2Ram(fanControlIndex, newTemperatureInputSelection);
                    break;
                default:
                    bRet = false;
                    break;
            }

            return bRet;
        }
        #endregion

        #region Support By IT87xx
        //Note: IT879X CAN NOT SUPPORT THIS METHOD
        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            // Neither IsSupported nor FanControlCount is checked; only a missing or empty
            // placement list short-circuits. The lookup runs before the try, so the caller must
            // pass an index within the list.
            bool bRet = false;
            FanControlPlacement tmpFanControlItem = null;


            if (m_fanControlPlacements == null || m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }

            try
            {
                // H2Ram and 879X fans report false. Every other chip model asks the LPC manager
                // using the chip-side Index, and any exception becomes false.
                switch (tmpFanControlItem.ChipModel)
                {
                    case ChipModels.Ith2R1:
                    case ChipModels.Ite879X:
                        bRet = false;
                        break;
                    default:
                        if (m_iteMgr != null)
                        {
                            bRet = m_iteMgr.IsEnableTachometerClosedLoopMode(tmpFanControlItem.Index);
                        }
                        break;
                }
            }
            catch (Exception)
            {
                bRet = false;
            }

            return bRet;
        }

        //Note: IT879X CAN NOT SUPPORT THIS METHOD
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            // There is no list check here, so the placement list must exist and contain
            // fanControlIndex before this is called.
            bool bRet = false;
            FanControlPlacement tmpFanControlItem = null;


            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }

            try
            {
                // Same chip split as the query above: H2Ram and 879X fans return false without any
                // hardware access.
                switch (tmpFanControlItem.ChipModel)
                {
                    case ChipModels.Ith2R1:
                    case ChipModels.Ite879X:
                        bRet = false;
                        break;
                    default:
                        if (m_iteMgr != null)
                        {
                            bRet = m_iteMgr.EnableTachometerClosedLoopMode(tmpFanControlItem.Index, bEnable);
                        }
                        break;
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            
            return bRet;
        }

        /// <summary>
        /// Forces one fan to a fixed duty. The percentage is converted with
        /// SmartFanDutyCycleConverter.ToPwm(255, …) up front, but only the H2Ram branch uses that
        /// value; the IT8686E and IT8688E helpers convert it again themselves.
        /// </summary>
        public override bool SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
        {
            bool bRet = false;
            FanControlPlacement tmpFanControlItem = null;

            float fFanSmartGuardianFanEnd = 0;


            if (!IsSupported)
            {
                return bRet;
            }


            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }

            
            // Computed for every chip model, but this value is read only in the Ith2R1 branch
            // below.
            fFanSmartGuardianFanEnd = SmartFanDutyCycleConverter.ToPwm(255, pwmPercentage);

            switch (tmpFanControlItem.ChipModel)
            {
                case ChipModels.IT8686E:
                    bRet = SetCalibrationPwm4IT8686(fanControlIndex, pwmPercentage);
                    break;
                case ChipModels.IT8688E:
                    bRet = SetCalibrationPwm4IT8688(fanControlIndex, pwmPercentage);
                    break;
                case ChipModels.Ith2R1:

                    if (m_iteH2RamManager != null)
                    {
                        // High-amp headers have a floor. When the header reports Status and the
                        // request is below MinimumDutyCyclePercentage, the floor is converted
                        // instead. Example: with a floor of 30, a request of 20 sends ToPwm(255,
                        // 30), while a request of 45 keeps ToPwm(255, 45).
                        if (tmpFanControlItem.HighAmpFanHeaderInfo.Status && pwmPercentage < tmpFanControlItem.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage)
                        {
                            fFanSmartGuardianFanEnd = SmartFanDutyCycleConverter.ToPwm(255, tmpFanControlItem.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage);
                        }

                        // Convert.ToInt32 on a float rounds to the nearest integer, with exact
                        // halves going to the even neighbour, before the manager receives the
                        // value.
                        bRet = m_iteH2RamManager.SetCalibrationPwm(tmpFanControlItem.Index, Convert.ToInt32(fFanSmartGuardianFanEnd));
                    }
                    break;
                default:
                    bRet = false;
                    break;
            }
            
            return bRet;
        }

        /// <summary>
        /// Resets calibration for one fan only, the last placement in the list. Nothing happens
        /// when that placement is IT8686E or IT8688E, even if earlier placements are H2Ram fans
        /// that were calibrated.
        /// </summary>
        public override void ResetCalibrationPwm()
        {
            FanControlPlacement tmpFanControlItem = null;
            int lastIndex = 0;

            if (!IsSupported)
            {
                return;
            }

            if (m_fanControlPlacements == null)
            {
                return;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return;
            }


            lastIndex = m_fanControlPlacements.Count - 1;

            // The fan whose calibration is reset is selected by list position alone;
            // fanControlIndex plays no part here.
            tmpFanControlItem = m_fanControlPlacements[lastIndex];
            if (tmpFanControlItem == null)
            {
                return;
            }

            switch (tmpFanControlItem.ChipModel)
            {
                case ChipModels.IT8686E:
                case ChipModels.IT8688E:
                    break;

                case ChipModels.Ith2R1:
                    if (m_iteH2RamManager != null)
                    {
                        m_iteH2RamManager.ResetCalibrationPwm(tmpFanControlItem.Index);
                    }
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Common Methods

        #region Retrieve Titles

        /// <summary>
        /// Titles come from the placement list; 'Fan' is returned when the class is unsupported or
        /// the index is out of range.
        /// </summary>
        public override void GetFanControlTitle(int fanControlIndex, out string pTitle)
        {
            pTitle = "Fan";

            if (!IsSupported)
            {
                return;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return;
            }

            pTitle = m_fanControlPlacements[fanControlIndex].Title;
        }

        /// <summary>
        /// Tachometer inputs borrow titles from m_fanControlPlacements at the same position, so
        /// tachometer i is named after fan control i. FanTachometerInputCount must therefore not
        /// exceed the placement count.
        /// </summary>
        public override void GetFanTachometerInputTitle(int fanTachometerIndex, out string pTitle)
        {
            pTitle = "Fan";

            if (!IsSupported)
            {
                return;
            }

            if (fanTachometerIndex >= FanTachometerInputCount)
            {
                return;
            }

            pTitle = m_fanControlPlacements[fanTachometerIndex].Title;
        }

        /// <summary>
        /// Reads the logical temperature list. InitTemperatureMappingTable sets
        /// TemperatureInputCount to that list's count, which keeps this bound and the list in step.
        /// </summary>
        public override void GetTemperatureInputTitle(int temperatureInputIndex, out string pTitle)
        {
            pTitle = "Temperature";

            if (!IsSupported)
            {
                return;
            }

            if (temperatureInputIndex >= TemperatureInputCount)
            {
                return;
            }

            pTitle = m_temperatureInputPlacements[temperatureInputIndex].Title;
        }
        #endregion Retrieve Titles

        #region Retrieve Hardware Monitor Datas
        /// <summary>
        /// Both lists must be non-null; a null temperature list causes a return before the fan list
        /// is cleared. Readings are written in place. Any exception during reading is swallowed,
        /// leaving whatever entries were added before the failure.
        /// </summary>
        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (!IsSupported)
            {
                return;
            }

            if (pTemperatureDatas == null)
            {
                return;
            }

            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }


            if (pFanSpeedDatas == null)
            {
                return;
            }

            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }


            try
            {
                RetrieveHardwareMonitorDatas4TemperatureAndFan(ref pTemperatureDatas, ref pFanSpeedDatas);
            }
            catch (Exception)
            {

            }
        }
        #endregion _MonitorData

        /// <summary>
        /// Returns false for every fan; fanControlIndex is not examined.
        /// </summary>
        public override bool IsSoftwareOperationMode(int fanControlIndex)
        {
            bool bRet = false;
            if (!IsSupported)
            {
                return bRet;
            }

            bRet = false;

            return bRet;
        }
        #endregion

        #region NVRAM
        /// <summary>
        /// Delegates to the poke manager, and returns false when the constructor did not get as far
        /// as creating it.
        /// </summary>
        public override bool Write2NVRAM()
        {
            bool bRet = false;
            
            if (m_smartFanPokeManager != null)
            {
                bRet = m_smartFanPokeManager.Poke();
            }

            return bRet;
        }

        /// <summary>
        /// Same delegation as Write2NVRAM: support is reported only through an existing poke
        /// manager.
        /// </summary>
        public override bool IsWrite2NVRAMSupported()
        {
            bool bRet = false;


            if (m_smartFanPokeManager != null)
            {
                bRet = m_smartFanPokeManager.IsSupported();
            }
            
            return bRet;
        }
        #endregion NVRAM
        #endregion Enf_Of_IFanCooler


        #region Protected Methods
        /// <summary>
        /// Finds the chip managers the board's placement manager asks for, then publishes the
        /// counts. A second call does nothing once m_iteMgr exists. A group with no placement
        /// manager returns quietly and leaves IsSupported false. A board whose flags do not yield
        /// the LPC manager throws NotSupportedException, which the constructor turns into
        /// IsSupported false.
        /// </summary>
        protected void InitFanObjects(AmdMotherboardGroupIdentification healthNumber)
        {
            bool bWebItxConfig = false;
            bool bWebH2RamConfig = false;
            bool bWeb879XConfig = false;

            int base0 = 0;
            int pnpOffset0 = 0;

            IT879XSmbusNotification vSmbusNotification = null;


            if (m_iteMgr != null)
            {
                return;
            }


            if (m_superioFinder == null)
            {
                return;
            }

            try
            {
                InitFanControlPlacementManagementObject(healthNumber, m_superioFinder);

                if (m_fanControlPlacementManager == null)
                {
                    return;
                }

                // The three flags name the controllers this board uses: the LPC chip, the H2Ram
                // controller, and an 879X controller found directly.
                m_fanControlPlacementManager.GetInitializeFlag(out bWebItxConfig, out bWebH2RamConfig, out bWeb879XConfig);
                if (bWebItxConfig)
                {
                    // m_iteMgr is looked up only when the first flag is set, yet the check after
                    // it makes m_iteMgr mandatory in every case.
                    m_superioFinder.Find(true, out m_iteMgr);
                }

                if (m_iteMgr == null)
                {
                    throw new NotSupportedException();
                }

                // When an H2Ram manager is found, the 879X manager is built on that manager's
                // address map instead of being searched for.
                if (bWebH2RamConfig == true)
                {
                    m_superioFinder.Find(out m_iteH2RamManager, out base0, out pnpOffset0);
                    if (m_iteH2RamManager != null)
                    {
                        m_ite879xMgr = new IT8790(m_iteH2RamManager.ChipModel, m_iteH2RamManager.ECAddressMap.BaseAddress, m_iteH2RamManager.Version);
                    }
                }

                // The direct 879X search is a fallback; it runs only if the H2Ram step left the
                // 879X manager null.
                if (m_ite879xMgr == null)
                {
                    if (bWeb879XConfig == true)
                    {
                        m_superioFinder.Find(false, out m_ite879xMgr);
                    }
                }


                // The synchronization manager is created at most once, and only when the finder
                // reports the main controller's memory-mapped access as disabled. Its SMBus
                // notification object comes from the finder.
                if (bWebH2RamConfig || bWeb879XConfig)
                {
                    if ((m_it879XSynchronizationManager == null) && (m_superioFinder.IsMainControllerECHWMMMIOEnable() == false))
                    {
                        m_superioFinder.Find(out vSmbusNotification);
                        m_it879XSynchronizationManager = new IT879XSynchronizationManagement(vSmbusNotification);
                    }
                }

                FanControlCount = m_fanControlPlacementManager.FanControlCount;

                // IsSupported becomes true before the remaining counts are read; if reading them
                // throws, the constructor's catch clears it again.
                IsSupported = true;

                FanTachometerInputCount = m_fanControlPlacementManager.FanTachometerInputCount;
                TemperatureInputCount = m_fanControlPlacementManager.TemperatureInputCount;

                if (m_ite879xMgr != null)
                {
                    // H2RamFlag needs both managers, so an 879X manager found directly without
                    // H2Ram leaves the flag false.
                    H2RamFlag = m_iteH2RamManager != null;
                }
            }

            catch (Exception)
            {
                // Rethrown so that the constructor's catch records the failure.
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the fan placement list from the placement manager. An empty result throws
        /// NotSupportedException, so the constructor marks the class unsupported. With no manager,
        /// the list is left empty and no exception is raised.
        /// </summary>
        protected virtual void InitFanMappingTable(AmdMotherboardGroupIdentification healthid)
        {
            #region Check Initialized Parameters
            if (m_fanControlPlacements == null)
            {
                m_fanControlPlacements = new List<FanControlPlacement>();
            }

            if (m_fanControlPlacements.Count > 0)
            {
                m_fanControlPlacements.Clear();
            }

            // Return; It is safe to ignore.
            if (m_fanControlPlacementManager == null)
            {
                return;
            }
            #endregion


            // Fills the cleared list in place through the ref argument; the same list object is
            // kept.
            m_fanControlPlacementManager.Get(ref m_fanControlPlacements);
            if (m_fanControlPlacements.Count == 0)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Chooses the fan placement manager from the group number. Groups not listed leave it
        /// null, which makes InitFanObjects return without enabling support. A manager that already
        /// exists is kept.
        /// </summary>
        protected void InitFanControlPlacementManagementObject(AmdMotherboardGroupIdentification healthid, IT8XXXFinder oIT87XXFinder)
        {
            if (m_fanControlPlacementManager != null)
            {
                return;
            }

            switch (healthid)
            {
                case AmdMotherboardGroupIdentification.A320AM: 
                case AmdMotherboardGroupIdentification.A320AMH:
                case AmdMotherboardGroupIdentification.A320AMVA:
                case AmdMotherboardGroupIdentification.A320M:
                case AmdMotherboardGroupIdentification.A320MDH3:
                case AmdMotherboardGroupIdentification.A320MS2H:
                case AmdMotherboardGroupIdentification.A320MHD2:
                    m_fanControlPlacementManager = new AmdAm4SeriesFanControlPlacementManagement(healthid);
                    break;

                
                case AmdMotherboardGroupIdentification.X370AX: 
                case AmdMotherboardGroupIdentification.B370ADH3:
                case AmdMotherboardGroupIdentification.A320AMDH3:
                    m_fanControlPlacementManager = new AmdAm4Ax399SeriesFanControlPlacementManagement(healthid);
                    break;

                
                case AmdMotherboardGroupIdentification.X470AG41: 
                case AmdMotherboardGroupIdentification.X470AG21:
                case AmdMotherboardGroupIdentification.X470GM21: 
                case AmdMotherboardGroupIdentification.B450G41:
                case AmdMotherboardGroupIdentification.B450M21: 
                case AmdMotherboardGroupIdentification.B450V41:
                case AmdMotherboardGroupIdentification.B450M41: 
                case AmdMotherboardGroupIdentification.A320V21:
                case AmdMotherboardGroupIdentification.A320M41:
                case AmdMotherboardGroupIdentification.A320V41:
                case AmdMotherboardGroupIdentification.B450AG21:
                    m_fanControlPlacementManager = new AmdAm4Ax470SeriesFanControlPlacementManagement(healthid);
                    break;

                
                case AmdMotherboardGroupIdentification.X570AG41: 
                case AmdMotherboardGroupIdentification.X570AG21:
                case AmdMotherboardGroupIdentification.X570GM21: 
                case AmdMotherboardGroupIdentification.X570GM41:
                case AmdMotherboardGroupIdentification.B550AG41: 
                case AmdMotherboardGroupIdentification.B550MV41:
                case AmdMotherboardGroupIdentification.B550MV21: 
                    m_fanControlPlacementManager = new AmdAm4Ax570SeriesFanControlPlacementManagement(healthid); 
                    break;

                
                case AmdMotherboardGroupIdentification.TRX40DD010: 
                case AmdMotherboardGroupIdentification.TRX40DD06:
                case AmdMotherboardGroupIdentification.TRX40AU01: 
                case AmdMotherboardGroupIdentification.TRX40AU04:
                    m_fanControlPlacementManager = new AmdAm4Ax599SeriesFanControlPlacementManagement(healthid);
                    break;
                
                
                case AmdMotherboardGroupIdentification.B550AD04: 
                case AmdMotherboardGroupIdentification.A520MHV22:
                case AmdMotherboardGroupIdentification.B550AD06:
                case AmdMotherboardGroupIdentification.B550MV22:
                case AmdMotherboardGroupIdentification.A520MH22:
                    m_fanControlPlacementManager = new AmdAm4B550SeriesFanControlPlacementManagement(healthid);
                    break;
                
                
                case AmdMotherboardGroupIdentification.B550MAV41:
                case AmdMotherboardGroupIdentification.A520MAV41:
                case AmdMotherboardGroupIdentification.A520MAV21:
                    m_fanControlPlacementManager = new AmdAm4A520SeriesFanControlPlacementManagement(healthid);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Syncs each fan's cached TemperatureInputIndex with the hardware: the current chip-side
        /// selection is read and turned into a logical index. Fans whose selection cannot be read,
        /// or matches no logical input, keep their old value. It needs both placement lists and the
        /// chip managers, so it runs last in InitObjects.
        /// </summary>
        protected virtual void RefreshFanMappingTable4TemperatureInputSelection()
        {
            int temperatureInputSelection = 0;
            int logicalIndex = 0;


            if (m_fanControlPlacements == null)
            {
                return;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_fanControlPlacements.Count; i++)
            {
                RetrieveTemperatureInputSelection(i, out temperatureInputSelection);

                if (temperatureInputSelection != -1)
                {
                    // GetLogicalIndex searches the logical temperature list for the chip-side
                    // selection and reports -1 on a miss.
                    TemperatureInputPlacementFind.GetLogicalIndex(m_temperatureInputPlacements, temperatureInputSelection, out logicalIndex);

                    if (logicalIndex != -1)
                    {
                        if (m_fanControlPlacements[i].TemperatureInputIndex != logicalIndex)
                        {
                            m_fanControlPlacements[i].TemperatureInputIndex = logicalIndex;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the logical temperature list. Unlisted groups leave the list empty without
        /// error, while a manager that returns no entries throws NotSupportedException.
        /// </summary>
        protected virtual void InitTemperatureMappingTable(AmdMotherboardGroupIdentification healthid)
        {
            #region Check Initialized Parameters
            if (m_temperatureInputPlacements == null)
            {
                m_temperatureInputPlacements = new List<TemperatureInputPlacement>();
            }

            if (m_temperatureInputPlacements.Count > 0)
            {
                m_temperatureInputPlacements.Clear();
            }

            InitTemperatureInputPlacementManagementObject(healthid);
            if (m_temperatureInputPlacementManager == null)
            {
                return;
            }
            #endregion

            #region Get Temperature Input Placements
            m_temperatureInputPlacementManager.Get(ref m_temperatureInputPlacements);
            if (m_temperatureInputPlacements.Count == 0)
            {
                throw new NotSupportedException();
            }
            // Replaces the temperature count that InitFanObjects took from the fan placement
            // manager, so later bounds follow this list.
            TemperatureInputCount = m_temperatureInputPlacements.Count;
            #endregion
        }
        
        /// <summary>
        /// Uses the same group-to-series choice as the fan side to produce the matching temperature
        /// placement manager. Unlisted groups leave it null, and an existing manager is kept.
        /// </summary>
        protected virtual void InitTemperatureInputPlacementManagementObject(AmdMotherboardGroupIdentification healthid)
        {
            if (m_temperatureInputPlacementManager != null)
            {
                return;
            }
            #region Support Model By AM4
            switch (healthid)
            {
                // A320
                case AmdMotherboardGroupIdentification.A320AM:
                case AmdMotherboardGroupIdentification.A320AMH:
                case AmdMotherboardGroupIdentification.A320AMVA:
                case AmdMotherboardGroupIdentification.A320M:
                case AmdMotherboardGroupIdentification.A320MDH3:
                case AmdMotherboardGroupIdentification.A320MS2H:
                case AmdMotherboardGroupIdentification.A320MHD2:
                    m_temperatureInputPlacementManager = new AmdAm4SeriesTemperatureInputPlacementManagement(healthid);
                    break;

                // X370
                case AmdMotherboardGroupIdentification.X370AX:
                case AmdMotherboardGroupIdentification.B370ADH3:
                case AmdMotherboardGroupIdentification.A320AMDH3:
                    m_temperatureInputPlacementManager = new AmdAm4Ax399SeriesTemperatureInputPlacementManagement(healthid);
                    break;

                // X470
                case AmdMotherboardGroupIdentification.X470AG41:
                case AmdMotherboardGroupIdentification.X470AG21:
                case AmdMotherboardGroupIdentification.X470GM21:
                case AmdMotherboardGroupIdentification.B450G41:
                case AmdMotherboardGroupIdentification.B450M21:
                case AmdMotherboardGroupIdentification.B450V41:
                case AmdMotherboardGroupIdentification.B450M41:
                case AmdMotherboardGroupIdentification.A320V21:
                case AmdMotherboardGroupIdentification.A320M41:
                case AmdMotherboardGroupIdentification.A320V41:
                case AmdMotherboardGroupIdentification.B450AG21:
                    m_temperatureInputPlacementManager = new AmdAm4Ax470SeriesTemperatureInputPlacementManagement(healthid);
                    break;

                // X570
                case AmdMotherboardGroupIdentification.X570AG41:
                case AmdMotherboardGroupIdentification.X570AG21:
                case AmdMotherboardGroupIdentification.X570GM21:
                case AmdMotherboardGroupIdentification.X570GM41:
                case AmdMotherboardGroupIdentification.B550AG41:
                case AmdMotherboardGroupIdentification.B550MV41:
                case AmdMotherboardGroupIdentification.B550MV21:
                    m_temperatureInputPlacementManager = new AmdAm4Ax570SeriesTemperatureInputPlacementManagement(healthid);
                    break;

                // TRX40
                case AmdMotherboardGroupIdentification.TRX40DD010:
                case AmdMotherboardGroupIdentification.TRX40DD06:
                case AmdMotherboardGroupIdentification.TRX40AU01:
                case AmdMotherboardGroupIdentification.TRX40AU04:
                    m_temperatureInputPlacementManager = new AmdAm4Ax599SeriesTemperatureInputPlacementManagement(healthid);
                    break;

                // B550
                case AmdMotherboardGroupIdentification.B550AD04:
                case AmdMotherboardGroupIdentification.A520MHV22:
                case AmdMotherboardGroupIdentification.B550MV22:
                case AmdMotherboardGroupIdentification.A520MH22:
                    m_temperatureInputPlacementManager = new AmdAm4B550SeriesTemperatureInputPlacementManagement(healthid);
                    break;

                // A520
                case AmdMotherboardGroupIdentification.B550MAV41:
                case AmdMotherboardGroupIdentification.A520MAV41:
                case AmdMotherboardGroupIdentification.A520MAV21:
                    m_temperatureInputPlacementManager = new AmdAm4A520SeriesTemperatureInputPlacementManagement(healthid);
                    break;

                default:
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Fills the H2Ram-side temperature list with titles generated from the H2Ram manager's
        /// main and sub version. The list stays empty when H2RamFlag is false or no manager exists,
        /// and then every H2Ram selection change fails.
        /// </summary>
        protected virtual void InitTemperatureMappingTable4ExternalTemperatureInput(AmdMotherboardGroupIdentification healthid)
        {
            #region Check Initialized Parameters
            if (m_temperatureInputPlacements4External == null)
            {
                m_temperatureInputPlacements4External = new List<TemperatureInputPlacement>();
            }

            if (m_temperatureInputPlacements4External.Count > 0)
            {
                m_temperatureInputPlacements4External.Clear();
            }


            if (!H2RamFlag)
            {
                return;
            }


            if (m_iteH2RamManager == null)
            {
                return;
            }
            #endregion

            TemperatureInNameGenerator.ToTitle(m_iteH2RamManager.MainVersion, m_iteH2RamManager.SubVersion, ref m_temperatureInputPlacements4External);
        }

        /// <summary>
        /// Rewrites every vector in place with the logical index of the fan's current hardware
        /// selection; the values already in the vectors are not consulted. The list is left
        /// untouched when it is empty, when the selection reads as -1, or when no logical input
        /// matches.
        /// </summary>
        protected void ChangeTemperatureInputLogicalIndex4ExtraVector(int fanControlIndex, ref List<FanExtraVectorConfig> targetFanExtraVectorConfigs)
        {
            int initValueOfPhysicalIndex = 0;

            int resultOfLogicalIndex = 0;


            if (targetFanExtraVectorConfigs.Count == 0)
            {
                return;
            }
            #region Initial Source of Temperature Input For Extra Vecotr
            RetrieveTemperatureInputSelection(fanControlIndex, out initValueOfPhysicalIndex);
            if (initValueOfPhysicalIndex == -1)
            {
                return;
            }

            TemperatureInputPlacementFind.GetLogicalIndex(m_temperatureInputPlacements, initValueOfPhysicalIndex, out resultOfLogicalIndex);
            if (resultOfLogicalIndex == -1)
            {
                return;
            }
            #endregion

            for (int i = 0; i < targetFanExtraVectorConfigs.Count; i++)
            {
                targetFanExtraVectorConfigs[i].TemperatureInputSelection = resultOfLogicalIndex;
            }
        }

        /// <summary>
        /// Copying form of the method above. The destination is cleared and refilled with copies
        /// whose temperature source is the logical index, with every other field copied from the
        /// source. If the read or the lookup fails, the destination is left empty.
        /// </summary>
        protected void ChangeTemperatureInputLogicalIndex4ExtraVector(int fanControlIndex, List<FanExtraVectorConfig> srouceFanExtraVectorConfigs, ref List<FanExtraVectorConfig> destinationFanExtraVectorConfigs)
        {
            int initValueOfPhysicalIndex = 0;

            int resultOfLogicalIndex = 0;


            if (srouceFanExtraVectorConfigs.Count == 0)
            {
                return;
            }

            if (destinationFanExtraVectorConfigs == null)
            {
                return;
            }

            if (destinationFanExtraVectorConfigs.Count > 0)
            {
                destinationFanExtraVectorConfigs.Clear();
            }

            #region Initial Source of Temperature Input For Extra Vecotr
            RetrieveTemperatureInputSelection(fanControlIndex, out initValueOfPhysicalIndex);
            if (initValueOfPhysicalIndex == -1)
            {
                return;
            }

            TemperatureInputPlacementFind.GetLogicalIndex(m_temperatureInputPlacements, initValueOfPhysicalIndex, out resultOfLogicalIndex);
            if (resultOfLogicalIndex == -1)
            {
                return;
            }
            #endregion

            for (int i = 0; i < srouceFanExtraVectorConfigs.Count; i++)
            {
                destinationFanExtraVectorConfigs.Add(new FanExtraVectorConfig()
                {
                    StartLimit = srouceFanExtraVectorConfigs[i].StartLimit,
                    Slope = srouceFanExtraVectorConfigs[i].Slope,
                    TemperatureInputSelection = resultOfLogicalIndex,
                    RangeSelection = srouceFanExtraVectorConfigs[i].RangeSelection,
                    FullLimit = srouceFanExtraVectorConfigs[i].FullLimit
                });
            }
        }

        /// <summary>
        /// Works in the reverse direction: it maps one logical index to the chip-side index with
        /// GetPhysicalIndex and writes it into every vector in place. It returns false and changes
        /// nothing for an empty list or an unknown logical index.
        /// </summary>
        protected bool ChangeTemperatureInputPhysicalIndex4ExtraVector(int logicalTemperatureInputIndex, ref List<FanExtraVectorConfig> targetFanExtraVectorConfigs)
        {
            bool bRet = false;

            int resultOfPhysicalIndex = 0;



            bRet = false;

            if (targetFanExtraVectorConfigs.Count == 0)
            {
                return bRet;
            }
            #region Initial Source of Temperature Input For Extra Vecotr
            TemperatureInputPlacementFind.GetPhysicalIndex(m_temperatureInputPlacements, logicalTemperatureInputIndex, out resultOfPhysicalIndex);
            if (resultOfPhysicalIndex == -1)
            {
                return bRet;
            }
            #endregion

            for (int i = 0; i < targetFanExtraVectorConfigs.Count; i++)
            {
                targetFanExtraVectorConfigs[i].TemperatureInputSelection = resultOfPhysicalIndex;
            }

            bRet = true;
            return bRet;
        }

        /// <summary>
        /// Copying form used by the Set paths: the caller's vectors stay untouched and the
        /// destination receives copies carrying the chip-side index. The destination is cleared
        /// first, so a false result after a failed lookup leaves it empty.
        /// </summary>
        protected bool ChangeTemperatureInputPhysicalIndex4ExtraVector(int logicalTemperatureInputIndex, List<FanExtraVectorConfig> srouceFanExtraVectorConfigs, ref List<FanExtraVectorConfig> destinationFanExtraVectorConfigs)
        {
            bool bRet = false;

            int resultOfPhysicalIndex = 0;


            bRet = false;

            if (srouceFanExtraVectorConfigs.Count == 0)
            {
                return bRet;
            }

            if (destinationFanExtraVectorConfigs == null)
            {
                return bRet;
            }

            if (destinationFanExtraVectorConfigs.Count > 0)
            {
                destinationFanExtraVectorConfigs.Clear();
            }

            TemperatureInputPlacementFind.GetPhysicalIndex(m_temperatureInputPlacements, logicalTemperatureInputIndex, out resultOfPhysicalIndex);
            if (resultOfPhysicalIndex == -1)
            {
                return bRet;
            }

            for (int i = 0; i < srouceFanExtraVectorConfigs.Count; i++)
            {
                destinationFanExtraVectorConfigs.Add(new FanExtraVectorConfig()
                {
                    StartLimit = srouceFanExtraVectorConfigs[i].StartLimit,
                    Slope = srouceFanExtraVectorConfigs[i].Slope,
                    TemperatureInputSelection = resultOfPhysicalIndex,
                    RangeSelection = srouceFanExtraVectorConfigs[i].RangeSelection,
                    FullLimit = srouceFanExtraVectorConfigs[i].FullLimit
                });
            }

            bRet = true;
            return bRet;
        }

        /// <summary>
        /// Holds SMBus slave 0 once around both readings when an LPC manager exists, and passes
        /// false to the inner readers so they do not take it again. The release in finally runs
        /// only if the setup call returned, and exceptions are passed on to
        /// GetHardwareMonitorDatas.
        /// </summary>
        protected virtual void RetrieveHardwareMonitorDatas4TemperatureAndFan(ref List<float> pTemperatureHardwareMonitorDatas, ref List<float> pFanHardwareMonitorDatas)
        {
            bool bSmbusSlave0Switchted = false;
            List<float> vLPCHardwareMonitorData = null;

            Mutex mutexForSmbusSlave0 = null;


            // Must Initial
            if (!IsSupported)
            {
                return;
            }


            try
            {
                vLPCHardwareMonitorData = new List<float>();

                if (m_iteMgr != null)
                {
                    SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);
                    bSmbusSlave0Switchted = true;
                }

                RetrieveTemperatureHardwareMonitorDatas(false, ref pTemperatureHardwareMonitorDatas);
                RetrieveFanHardwareMonitorDatas(false, ref pFanHardwareMonitorDatas);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // bSmbusSlave0Switchted is set only after SetupSmbusSlave0 returns, so a throwing
                // setup call is not followed by a release.
                if (bSmbusSlave0Switchted)
                {
                    //Sync. with EC after enable H2RAM clock
                    SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                    if (mutexForSmbusSlave0 != null)
                    {
                        mutexForSmbusSlave0.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Produces temperatures in two passes over the logical list. The first pass takes every
        /// IT8620E, IT8628E, IT8686E and IT8688E entry from the LPC manager. The second takes every
        /// Ith2R1 entry from the 879X manager. The output is therefore grouped by source, not in
        /// strict list order, and other chip models are skipped.
        /// </summary>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(bool bSyncWithIT8792EC, ref List<float> pHardwareMonitorDatas)
        {
            List<float> vLPCHardwareMonitorData = null;

            bool bSmbusSlave0Switchted = false;

            Mutex mutexForSmbusSlave0 = null;

            int physicalIndex = 0;

            float temperatureValue = 0.0f;


            // Must Initial
            if (!IsSupported)
            {
                return;
            }


            if (pHardwareMonitorDatas == null)
            {
                return;
            }

            if (pHardwareMonitorDatas.Count > 0)
            {
                pHardwareMonitorDatas.Clear();
            }


            if (m_temperatureInputPlacements == null)
            {
                return;
            }

            if (m_temperatureInputPlacements.Count == 0)
            {
                return;
            }

            try
            {
                vLPCHardwareMonitorData = new List<float>();

                if (m_iteMgr != null)
                {
                    if (bSyncWithIT8792EC)
                    {
                        SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);
                        bSmbusSlave0Switchted = true;
                    }

                    // The chip's readings are refreshed and copied into the scratch list, which is
                    // then indexed by each placement's chip-side Index.
                    m_iteMgr.Update(false, true, false, false);
                    m_iteMgr.GetTemperatureHardwareMonitorDatas(ref vLPCHardwareMonitorData);

                    if (vLPCHardwareMonitorData.Count > 0)
                    {
                        foreach (TemperatureInputPlacement item in m_temperatureInputPlacements)
                        {
                            
                            switch (item.ChipModel)
                            {
                                case ChipModels.IT8620E:
                                case ChipModels.IT8628E:
                                case ChipModels.IT8686E:
                                case ChipModels.IT8688E:

                                    temperatureValue = vLPCHardwareMonitorData[item.Index];
                                    // Inputs titled cpu, compared case-insensitively under the
                                    // invariant culture, are clamped to at least 25.0. For
                                    // example, 18.5 is reported as 25.0, while 41.0 is unchanged.
                                    if (String.Compare(item.Title, "cpu", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                                    {
                                        if (temperatureValue < 25.0f) { temperatureValue = 25.0f; }
                                    }
                                    pHardwareMonitorDatas.Add(temperatureValue);
                                    break;
                                default:
                                    // Nothing To Do.
                                    break;
                            }
                        }
                    }

                    // Cleared so that the 879X manager fills the same scratch list from empty.
                    vLPCHardwareMonitorData.Clear();
                }

                if (m_ite879xMgr != null)
                {
                    m_ite879xMgr.Update(false, true, false, false);
                    m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref vLPCHardwareMonitorData);

                    if (vLPCHardwareMonitorData.Count > 0)
                    {
                        foreach (TemperatureInputPlacement item in m_temperatureInputPlacements)
                        {
                            switch (item.ChipModel)
                            {
                                case ChipModels.Ith2R1:
                                    // H2Ram temperature placements are numbered 6 higher than
                                    // positions in the 879X list. An Index of 6 reads element 0
                                    // and an Index of 8 reads element 2, so an Index below 6 gives
                                    // a negative position.
                                    physicalIndex = item.Index - 6;
                                    pHardwareMonitorDatas.Add(vLPCHardwareMonitorData[physicalIndex]);
                                    break;
                                default:
                                    // Nothing To Do.
                                    break;
                            }
                        }
                    }

                    vLPCHardwareMonitorData.Clear();
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (bSmbusSlave0Switchted)
                {
                    //Sync. with EC after enable H2RAM clock
                    SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                    if (mutexForSmbusSlave0 != null)
                    {
                        mutexForSmbusSlave0.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Fan speeds come from the LPC manager for every non-Ith2R1 placement. Then, only when
        /// H2RamFlag is set, they come from the 879X manager for every Ith2R1 placement. Without
        /// H2RamFlag, H2Ram fans contribute nothing, and the result can be shorter than the
        /// placement list.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas(bool bSyncWithIT8792EC, ref List<float> pHardwareMonitorDatas)
        {
            List<float> vLPCHardwareMonitorData = null;
            bool bSmbusSlave0Switchted = false;
            
            Mutex mutexForSmbusSlave0 = null;

            int physicalIndex = 0;



            // Must Initial
            if (!IsSupported)
            {
                return;
            }

            if (pHardwareMonitorDatas == null)
            {
                return;
            }

            if (pHardwareMonitorDatas.Count > 0)
            {
                pHardwareMonitorDatas.Clear();
            }

            if (m_fanControlPlacements == null)
            {
                return;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return;
            }

            try
            {
                vLPCHardwareMonitorData = new List<float>();

                if (m_iteMgr != null)
                {
                    if (bSyncWithIT8792EC)
                    {
                        SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);
                        bSmbusSlave0Switchted = true;
                    }

                    m_iteMgr.Update(false, false, true, false);
                    m_iteMgr.GetFanHardwareMonitorDatas(ref vLPCHardwareMonitorData);
                    

                    // This loop does not test the scratch list's count, so each placement Index
                    // must be a valid position in it.
                    foreach (FanControlPlacement item in m_fanControlPlacements)
                    {
                        switch (item.ChipModel)
                        {
                            case ChipModels.Ith2R1:
                                // Nothing To Do. 
                                break;
                            default:
                                pHardwareMonitorDatas.Add(vLPCHardwareMonitorData[item.Index]);
                                break;
                        }
                    }

                    vLPCHardwareMonitorData.Clear();
                }

                if (H2RamFlag && (m_ite879xMgr != null))
                {
                    m_ite879xMgr.Update(false, false, true, false);
                    m_ite879xMgr.GetFanHardwareMonitorDatas(ref vLPCHardwareMonitorData);

                    foreach (FanControlPlacement item in m_fanControlPlacements)
                    {
                        switch (item.ChipModel)
                        {
                            case ChipModels.Ith2R1:
                                // Unlike the temperature placements, H2Ram fan placements index
                                // the 879X fan list directly: a placement Index of 1 reads element
                                // 1. The entries come from walking the fan control placements, so
                                // their order and number follow that list.
                                physicalIndex = item.Index;
                                pHardwareMonitorDatas.Add(vLPCHardwareMonitorData[physicalIndex]);
                                break;
                            default:
                                // Nothing To Do.
                                break;
                        }
                    }

                    vLPCHardwareMonitorData.Clear();
                }


            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (bSmbusSlave0Switchted)
                {
                    //Sync. with EC after enable H2RAM clock
                    SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                    if (mutexForSmbusSlave0 != null)
                    {
                        mutexForSmbusSlave0.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Reads a fan's current chip-side temperature source. It reports -1 when the placement is
        /// null, the matching manager is missing, the H2Ram manager reports a negative value, or
        /// the read throws. The placement lookup sits outside the try, so callers must pass an
        /// index within the list.
        /// </summary>
        protected virtual void RetrieveTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputSelection)
        {
            FanControlPlacement tmpFanControlItem = null;

            int u8Reg52 = 0;


            pTemperatureInputSelection = -1;

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return;
            }

            try
            {
                switch (tmpFanControlItem.ChipModel)
                {
                    case ChipModels.Ith2R1:
                        if (m_iteH2RamManager != null)
                        {
                            // H2Ram fans read the selection from the H2Ram manager; all other fans
                            // ask the LPC manager below.
                            m_iteH2RamManager.GetTemperatureInputSelection(tmpFanControlItem.Index, out u8Reg52);
                            if (u8Reg52 >= 0)
                            {
                                pTemperatureInputSelection = u8Reg52;
                            }
                        }
                        break;
                    default:
                        if (m_iteMgr != null)
                        {
                            m_iteMgr.GetTemperatureInputSelection(tmpFanControlItem.Index, false, out pTemperatureInputSelection);
                        }
                        break;
                }
            }
            catch (Exception)
            {
                pTemperatureInputSelection = -1;
            }
        }

        /// <summary>
        /// Changes an EC-side temperature source. The logical selection must first pass
        /// CheckAccept4ChangeTemperatureInputSelection. The placement's chip-side Index is then
        /// written to the chip, and the fan's cached logical index is updated only on success.
        /// </summary>
        protected virtual bool ChangeTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;
            TemperatureInputPlacement tmpTemperatureInputItem = null;

            int physicalIndex = 0;

            Mutex mutexForSmbusSlave0 = null;


            if (!CheckAccept4ChangeTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection))
            {
                return bRet;
            }


            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }

            tmpTemperatureInputItem = m_temperatureInputPlacements[newTemperatureInputSelection];
            if (tmpTemperatureInputItem == null)
            {
                return bRet;
            }

            try
            {
                switch (tmpFanControlItem.ChipModel)
                {
                    case ChipModels.Ith2R1:
                        if (m_iteH2RamManager != null)
                        {
                            physicalIndex = tmpTemperatureInputItem.Index;
                            bRet = m_iteH2RamManager.SetTemperatureInputSelection(tmpFanControlItem.Index, physicalIndex);
                        }
                        break;
                    default:
                        if (m_iteMgr != null)
                        {
                            // SMBus slave 0 is taken before the LPC write. The finally block hands
                            // it back for every non-Ith2R1 fan and closes the mutex.
                            SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);
                            physicalIndex = tmpTemperatureInputItem.Index;

                            bRet = m_iteMgr.SetTemperatureInputSelection(tmpFanControlItem.Index, false, physicalIndex);
                        }
                        break;
                }

                // Stores the logical selection the caller passed, not the chip-side index, so
                // GetTemperatureInputSelection reports it back unchanged.
                if (bRet)
                {
                    m_fanControlPlacements[fanControlIndex].TemperatureInputIndex = newTemperatureInputSelection;
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                switch (tmpFanControlItem.ChipModel)
                {
                    case ChipModels.Ith2R1:
                        // Nothing To Do.
                        break;
                    default:
                        SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                        if (mutexForSmbusSlave0 != null)
                        {
                            mutexForSmbusSlave0.Close();
                        }
                        break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Changes an H2Ram fan's temperature source to one of the external inputs.
        /// ToTemperatureInputSelection4EC decodes the selection into a position in
        /// m_temperatureInputPlacements4External, and that entry's Index goes to the H2Ram manager.
        /// On success, the cached TemperatureInputIndex keeps the undecoded value the caller
        /// passed.
        /// </summary>
        protected virtual bool ChangeTemperatureInputSelection4H2Ram(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;
            TemperatureInputPlacement tmpTemperatureInputItem = null;

            int physicalIndex = 0;

            int physicalIndex4EC = 0;

            Mutex mutexForSmbusSlave0 = null;


            if (m_iteH2RamManager == null || m_iteH2RamManager.IsSupported == false)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null || fanControlIndex >= m_fanControlPlacements.Count)
            {
                return bRet;
            }


            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            // Only Ith2R1 fans can take an external input.
            if ((tmpFanControlItem == null) || 
                ((tmpFanControlItem.ChipModel != ChipModels.Ith2R1)))
            {
                return bRet;
            }


            if (m_temperatureInputPlacements4External == null || m_temperatureInputPlacements4External.Count == 0)
            { 
                return bRet;
            }

            // -1 means the value does not decode to an external input; a decoded position past the
            // end of the list is rejected next.
            physicalIndex4EC = SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection4EC(newTemperatureInputSelection);
            if (physicalIndex4EC == -1)
            {
                return bRet;

            }

            if (physicalIndex4EC >= m_temperatureInputPlacements4External.Count)
            {
                return bRet;
            }

            tmpTemperatureInputItem = m_temperatureInputPlacements4External[physicalIndex4EC];
            if (tmpTemperatureInputItem == null)
            {
                return bRet;
            }

            try
            {
                physicalIndex = tmpTemperatureInputItem.Index;
                bRet = m_iteH2RamManager.SetTemperatureInputSelection(tmpFanControlItem.Index, physicalIndex);

                if (bRet)
                {
                    m_fanControlPlacements[fanControlIndex].TemperatureInputIndex = newTemperatureInputSelection;
                }
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                switch (tmpFanControlItem.ChipModel)
                {
                    case ChipModels.Ith2R1:
                        // Nothing To Do.
                        break;
                    default:
                        SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                        if (mutexForSmbusSlave0 != null)
                        {
                            mutexForSmbusSlave0.Close();
                        }
                        break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Shared validity check for EC-side changes: both indexes must be in range and their
        /// entries non-null. An Ith2R1 fan accepts any logical input, while any other fan accepts
        /// only inputs of its own chip model. For example, an IT8688E fan cannot select an IT8686E
        /// input.
        /// </summary>
        protected virtual bool CheckAccept4ChangeTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;
            TemperatureInputPlacement tmpTemperatureInputItem = null;




            // Must Initial
            if (!IsSupported)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (fanControlIndex >= m_fanControlPlacements.Count)
            {
                return bRet;
            }

            if (m_temperatureInputPlacements == null)
            {
                return bRet;
            }

            if (newTemperatureInputSelection >= m_temperatureInputPlacements.Count)
            {
                return bRet;
            }


            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }

            tmpTemperatureInputItem = m_temperatureInputPlacements[newTemperatureInputSelection];
            if (tmpTemperatureInputItem == null)
            {
                return bRet;
            }



            switch (tmpFanControlItem.ChipModel)
            {
                case ChipModels.Ith2R1:
                    bRet = true;
                    break;
                default:
                    bRet = (tmpFanControlItem.ChipModel == tmpTemperatureInputItem.ChipModel);
                    break;
            }

            return bRet;
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// The call order matters: chip managers first, then fan placements, the logical
        /// temperature list, the external list, and finally the refresh that needs all of them. An
        /// unsupported group number returns before anything is searched for, leaving HealthNumber 0
        /// and IsSupported false.
        /// </summary>
        private void InitObjects(AmdMotherboardGroupIdentification healthNumber, IT8XXXFinder oIT87XXFinder)
        {
            if (m_mbHealthIdentifier == null)
            {
                m_mbHealthIdentifier = new AmdMotherboardGroupIdentifier();
            }

            if (!m_mbHealthIdentifier.IsSupport(healthNumber))
            {
                return;
            }


            if (m_superioFinder == null)
            {
                if (oIT87XXFinder != null)
                {
                    m_superioFinder = oIT87XXFinder;
                }
                else
                {
                    // A finder is created here only when none was supplied and none exists yet, so
                    // a finder from the caller is kept as given.
                    m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.VersionH2RAM);
                }
            }

            HealthNumber = healthNumber;

            InitFanObjects(HealthNumber);
            InitFanMappingTable(HealthNumber);
            InitTemperatureMappingTable(HealthNumber);
            InitTemperatureMappingTable4ExternalTemperatureInput(HealthNumber);
            RefreshFanMappingTable4TemperatureInputSelection();
        }

        /// <summary>
        /// Reads one IT8686E fan's config into pCurrentConfig while holding SMBus slave 0, then
        /// converts the vectors' temperature source to the logical index. m_iteMgr must be an
        /// IT8686; otherwise false is returned before any bus access. Exceptions become false, and
        /// the bus is handed back in finally.
        /// </summary>
        bool Retrieve4IT8686(int fanControlIndex, ref SmartFanControlConfig pCurrentConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            IT8686 tmpIT8686 = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;

            Mutex mutexForSmbusSlave0 = null;

            if (pCurrentConfig == null)
            {
                return bRet;
            }

            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }


            if (tmpFanControlItem.ChipModel != ChipModels.IT8686E)
            {
                return bRet;
            }

            tmpIT8686 = m_iteMgr as IT8686;
            if (tmpIT8686 == null)
            {
                return bRet;
            }

            try
            {
                SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);


                tmpFanConfig = pCurrentConfig.FanConfig;
                tmpFanExtraVectorConfigs = pCurrentConfig.ExtraVectorConfigs;

                tmpIT8686.GetFanSmartGuardianConfig(tmpFanControlItem.Index, ref tmpFanConfig, ref tmpFanExtraVectorConfigs);

                
                // Runs while the bus is still held, because RetrieveTemperatureInputSelection
                // reads the fan's selection from the same chip.
                ChangeTemperatureInputLogicalIndex4ExtraVector(fanControlIndex, ref tmpFanExtraVectorConfigs);

                
                bRet = true;
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                if (mutexForSmbusSlave0 != null)
                {
                    mutexForSmbusSlave0.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// IT8688E counterpart of Retrieve4IT8686. It only requires m_iteMgr to be an IT86XXBase,
        /// and reads through that type's GetFanSmartGuardianConfig.
        /// </summary>
        bool Retrieve4IT8688(int fanControlIndex, ref SmartFanControlConfig pCurrentConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            IT86XXBase tmpIT87XX = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;

            Mutex mutexForSmbusSlave0 = null;

            if (pCurrentConfig == null)
            {
                return bRet;
            }

            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }
            

            if (tmpFanControlItem.ChipModel != ChipModels.IT8688E)
            {
                return bRet;
            }

            tmpIT87XX = m_iteMgr as IT86XXBase;
            if (tmpIT87XX == null)
            {
                return bRet;
            }

            try
            {
                SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);



                tmpFanConfig = pCurrentConfig.FanConfig;
                tmpFanExtraVectorConfigs = pCurrentConfig.ExtraVectorConfigs;

                tmpIT87XX.GetFanSmartGuardianConfig(tmpFanControlItem.Index, ref tmpFanConfig, ref tmpFanExtraVectorConfigs);

                ChangeTemperatureInputLogicalIndex4ExtraVector(fanControlIndex, ref tmpFanExtraVectorConfigs);

                
                bRet = true;
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                if (mutexForSmbusSlave0 != null)
                {
                    mutexForSmbusSlave0.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Writes one IT8686E fan's config under SMBus slave 0. The temperature source for all
        /// vectors is taken from the first vector and converted to the chip-side index on copies,
        /// as in Set. Negative or absent selections pass the caller's list through. The chip's
        /// return value is the result, and exceptions give false.
        /// </summary>
        bool Set4IT8686(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            IT8686 tmpIT8686 = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;

            Mutex mutexForSmbusSlave0 = null;



            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }


            if (tmpFanControlItem.ChipModel != ChipModels.IT8686E)
            {
                return bRet;
            }


            if (m_iteMgr == null)
            {
                return bRet;
            }

            tmpIT8686 = m_iteMgr as IT8686;
            if (tmpIT8686 == null)
            {
                return bRet;
            }

            try
            {
                SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);


                tmpFanConfig = newSmartFanControlConfig.FanConfig;
                if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && 
                    newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
                {
                    tmpFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
                    ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref tmpFanExtraVectorConfigs);
                }
                else
                {
                    tmpFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
                }


                bRet = tmpIT8686.SetFanSmartGuardianConfig(tmpFanControlItem.Index, tmpFanConfig, tmpFanExtraVectorConfigs);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                if (mutexForSmbusSlave0 != null)
                {
                    mutexForSmbusSlave0.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// IT8688E counterpart of Set4IT8686, writing through IT86XXBase.
        /// </summary>
        bool Set4IT8688(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            IT86XXBase tmpIT87XX = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;

            Mutex mutexForSmbusSlave0 = null;


            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }


            if (tmpFanControlItem.ChipModel != ChipModels.IT8688E)
            {
                return bRet;
            }


            if (m_iteMgr == null)
            {
                return bRet;
            }


            tmpIT87XX = m_iteMgr as IT86XXBase;
            if (tmpIT87XX == null)
            {
                return bRet;
            }

            try
            {
                SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);
                

                tmpFanConfig = newSmartFanControlConfig.FanConfig;
                if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && 
                    newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
                {
                    tmpFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
                    ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref tmpFanExtraVectorConfigs);
                }
                else
                {
                    tmpFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
                }


                bRet = tmpIT87XX.SetFanSmartGuardianConfig(tmpFanControlItem.Index, tmpFanConfig, tmpFanExtraVectorConfigs);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                if (mutexForSmbusSlave0 != null)
                {
                    mutexForSmbusSlave0.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Overload reached from the calibrate-aware Set. Its write follows the same steps as the
        /// two-argument Set4IT8686.
        /// </summary>
        bool Set4IT8686(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            IT8686 tmpIT8686 = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;

            Mutex mutexForSmbusSlave0 = null;


            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }


            if (tmpFanControlItem.ChipModel != ChipModels.IT8686E)
            {
                return bRet;
            }


            if (m_iteMgr == null)
            {
                return bRet;
            }

            tmpIT8686 = m_iteMgr as IT8686;
            if (tmpIT8686 == null)
            {
                return bRet;
            }

            try
            {
                SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);


                tmpFanConfig = newSmartFanControlConfig.FanConfig;
                if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && 
                    newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
                {
                    tmpFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
                    ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref tmpFanExtraVectorConfigs);
                }
                else
                {
                    tmpFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
                }


                bRet = tmpIT8686.SetFanSmartGuardianConfig(tmpFanControlItem.Index, tmpFanConfig, tmpFanExtraVectorConfigs);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                if (mutexForSmbusSlave0 != null)
                {
                    mutexForSmbusSlave0.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Overload reached from the calibrate-aware Set. It writes through IT86XXBase with the
        /// same steps as the two-argument Set4IT8688.
        /// </summary>
        bool Set4IT8688(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            IT86XXBase tmpIT87XX = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;

            Mutex mutexForSmbusSlave0 = null;


            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }


            if (tmpFanControlItem.ChipModel != ChipModels.IT8688E)
            {
                return bRet;
            }


            if (m_iteMgr == null)
            {
                return bRet;
            }


            tmpIT87XX = m_iteMgr as IT86XXBase;
            if (tmpIT87XX == null)
            {
                return bRet;
            }

            try
            {
                SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);


                tmpFanConfig = newSmartFanControlConfig.FanConfig;
                if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && 
                    newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
                {
                    tmpFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
                    ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref tmpFanExtraVectorConfigs);
                }
                else
                {
                    tmpFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
                }


                bRet = tmpIT87XX.SetFanSmartGuardianConfig(tmpFanControlItem.Index, tmpFanConfig, tmpFanExtraVectorConfigs);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                if (mutexForSmbusSlave0 != null)
                {
                    mutexForSmbusSlave0.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Fixes one IT8686E fan at a duty by writing a complete profile. The percentage is
        /// converted with ToPwm(255, …), rounded, and passed to RetrieveRPMFixedModeProfile. That
        /// profile's FanConfig and vectors then replace the fan's config. Unlike the H2Ram branch
        /// of SetCalibrationPwm, no high-amp floor is applied here.
        /// </summary>
        bool SetCalibrationPwm4IT8686(int fanControlIndex, int pwmPercentage)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            IT8686 tmpIT8686 = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;
            SmartFanControlConfig tmpSmartFanControlConfig = null;

            float fFanSmartGuardianFanEnd = 0;

            Mutex mutexForSmbusSlave0 = null;


            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }


            if (tmpFanControlItem.ChipModel != ChipModels.IT8686E)
            {
                return bRet;
            }


            if (m_iteMgr == null)
            {
                return bRet;
            }

            tmpIT8686 = m_iteMgr as IT8686;
            if (tmpIT8686 == null)
            {
                return bRet;
            }


            try
            {
                // The conversion sits inside the try, so a failing conversion also results in
                // false.
                fFanSmartGuardianFanEnd = SmartFanDutyCycleConverter.ToPwm(255, pwmPercentage);


                SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);


                RetrieveRPMFixedModeProfile(Convert.ToInt32(fFanSmartGuardianFanEnd), out tmpSmartFanControlConfig);

                tmpFanConfig = tmpSmartFanControlConfig.FanConfig;
                tmpFanExtraVectorConfigs = tmpSmartFanControlConfig.ExtraVectorConfigs;


                bRet = tmpIT8686.SetFanSmartGuardianConfig(tmpFanControlItem.Index, tmpFanConfig, tmpFanExtraVectorConfigs);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                if (mutexForSmbusSlave0 != null)
                {
                    mutexForSmbusSlave0.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// IT8688E counterpart of SetCalibrationPwm4IT8686. ResetCalibrationPwm takes no action for
        /// IT8686E or IT8688E placements, so the fixed profile stays until another config is
        /// written.
        /// </summary>
        bool SetCalibrationPwm4IT8688(int fanControlIndex, int pwmPercentage)
        {
            bool bRet = false;

            FanControlPlacement tmpFanControlItem = null;

            IT86XXBase tmpIT87XX = null;

            SmartGuardianFanConfig tmpFanConfig = null;
            List<FanExtraVectorConfig> tmpFanExtraVectorConfigs = null;
            SmartFanControlConfig tmpSmartFanControlConfig = null;

            float fFanSmartGuardianFanEnd = 0;

            Mutex mutexForSmbusSlave0 = null;


            if (!IsSupported)
            {
                return bRet;
            }

            if (fanControlIndex >= FanControlCount)
            {
                return bRet;
            }

            if (m_fanControlPlacements == null)
            {
                return bRet;
            }

            if (m_fanControlPlacements.Count == 0)
            {
                return bRet;
            }

            tmpFanControlItem = m_fanControlPlacements[fanControlIndex];
            if (tmpFanControlItem == null)
            {
                return bRet;
            }


            if (tmpFanControlItem.ChipModel != ChipModels.IT8688E)
            {
                return bRet;
            }


            if (m_iteMgr == null)
            {
                return bRet;
            }


            tmpIT87XX = m_iteMgr as IT86XXBase;
            if (tmpIT87XX == null)
            {
                return bRet;
            }


            try
            {
                fFanSmartGuardianFanEnd = SmartFanDutyCycleConverter.ToPwm(255, pwmPercentage);


                SetupSmbusSlave0(false, true, ref mutexForSmbusSlave0);


                // The rounded value alone selects the fixed-mode profile; the fan's earlier curve
                // and extra vectors are not kept.
                RetrieveRPMFixedModeProfile(Convert.ToInt32(fFanSmartGuardianFanEnd), out tmpSmartFanControlConfig);

                tmpFanConfig = tmpSmartFanControlConfig.FanConfig;
                tmpFanExtraVectorConfigs = tmpSmartFanControlConfig.ExtraVectorConfigs;


                bRet = tmpIT87XX.SetFanSmartGuardianConfig(tmpFanControlItem.Index, tmpFanConfig, tmpFanExtraVectorConfigs);
            }
            catch (Exception)
            {
                bRet = false;
            }
            finally
            {
                SetupSmbusSlave0(true, true, ref mutexForSmbusSlave0);

                if (mutexForSmbusSlave0 != null)
                {
                    mutexForSmbusSlave0.Close();
                }
            }
            return bRet;
        }
        #endregion
        #endregion
    }
}
