/*
 * Drives fan and temperature control through a main chip held in m_iteMgr, optionally joined by an
 * H2RAM controller (m_iteH2RamManager) and an m_ite879xMgr reader built from it. The constructor
 * settles the counts, either from its arguments or from an SMI query. It then lets InitFanObjects
 * locate the chips and builds the virtual-to-physical fan control table and the temperature input
 * table that the public methods read. Fan control indices below
 * m_iteH2RamManager.FanControlRegisterCount are served by the H2RAM manager. Higher indices are
 * shifted down by that count, and without H2RAM they are used unshifted; the write, read and speed
 * paths then translate them through m_virtual2PhysicalFanControlTable to a port on m_iteMgr. The
 * reported chip model chooses between the IT8620E/IT8628E helpers and the IT8728F helpers, which
 * IT8728F and unrecognized models share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Convertors.Location;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    /// <summary>
    /// Fan control numbering puts the H2RAM controls first and the m_iteMgr ports after them. With
    /// fanTachometerCount 5 and an H2RAM manager reporting 3 control registers, FanControlCount
    /// becomes 8. Indices 0 to 2 go to the H2RAM manager, and indices 3 to 7 become table indices 0
    /// to 4 on m_iteMgr. Without an H2RAM manager, FanControlCount equals the tachometer count and
    /// indices are looked up in the table unshifted.
    /// </summary>
    class FanGenericRegulator : FanCooler
    {
        /// <summary>
        /// Set by the finder only when fanTachometerCount is 5 or more, and null otherwise;
        /// InitFanObjects sets the H2RAM flag true once it is found. Its FanControlRegisterCount
        /// and FanTachometerCount are the split points between H2RAM-served indices and m_iteMgr
        /// indices, for controls and for tachometers respectively.
        /// </summary>
        protected LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate.ITH2RamSmartFan m_iteH2RamManager;
        /// <summary>
        /// Created in InitFanObjects only when m_iteH2RamManager was found. Temperature and fan
        /// speed reads for the H2RAM range use it when it exists and fall back to m_iteH2RamManager
        /// when it is null.
        /// </summary>
        protected LowPinCount.ITE.IT87xxModel.IT87XXBase m_ite879xMgr;
        /// <summary>
        /// Maps a raw temperature input number reported by m_iteMgr to a FanTemperatureInput;
        /// InitTemperatureMappingTable gives it three entries in every case. An entry equal to
        /// FanTemperatureInput.Unknown marks an input that RetrieveTemperatureHardwareMonitorDatas
        /// may drop and that RetrieveTemperatureDisplayName skips over.
        /// </summary>
        protected List<FanTemperatureInput> m_temperatureInputTable;
        /// <summary>
        /// Holds the translation from an m_iteMgr-side virtual fan control index to a physical port
        /// and is filled by InitFanMappingTable. It stays null when the constructor returns before
        /// InitFanMappingTable runs, for example when no m_iteMgr is found.
        /// </summary>
        protected VirtualToPhysicalIndexTableEx m_virtual2PhysicalFanControlTable;

        /// <summary>
        /// Passing zero counts makes the main constructor ask for the tachometer and temperature
        /// counts through RetrieveFanAndTemperatureCountViaSmiCommand instead of taking them from
        /// the caller.
        /// </summary>
        public FanGenericRegulator()
            : this(0, 0)
        { }

        /// <summary>
        /// Runs detection in a fixed order: resolve the counts, locate the chips, publish the
        /// properties, then build the fan and temperature tables. The properties are reset first,
        /// so each early return below and the exception handler at the end leave an object with
        /// IsSupported false.
        /// </summary>
        public FanGenericRegulator(int fanTachometerCount, int temperatureInputCount)
        {
            int nTemperatureInputCount = 0;
            int nFanTachometerInputCount = 0;
            int nExtTemperatureInputCount = 0;
            bool bSupported = false;
            bool bH2RamFlag = false;
            int nFanControlCount = 0;
            int nMaximumPwmValue = 0;

            this.IsSupported = false;
            this.H2RamFlag = false;
            this.FanControlCount = 0;
            this.FanTachometerInputCount = 0;
            this.TemperatureInputCount = 0;
            this.UsingExtendedTemperature = false;
            // MaxSlopeCount is the number of slope entries GetProtectValue asks for when it fills
            // a SmartGuardianFanConfigCollection, both from the H2RAM manager and through
            // RetrieveProtectValue.
            this.MaxSlopeCount = 3;

            // The SMI query runs when either argument is zero, even if the other one was supplied,
            // and both counts it returns must be nonzero. A zero count returns with IsSupported
            // still false and no chip search attempted.
            try
            {
                // For non-detect H2RAM device with specified
                // device case : IT8728F & IT879x H2RAM
                if (fanTachometerCount == 0 || temperatureInputCount == 0)
                {
                    // Retrieve Fan Count & Temperature Input-Sources Count via SMI Command
                    RetrieveFanAndTemperatureCountViaSmiCommand(ref nFanTachometerInputCount, ref nTemperatureInputCount, ref nExtTemperatureInputCount);

                    // Check to determine obtained valid fan tachometer or not
                    if (nFanTachometerInputCount == 0)
                    {
                        // Fan Tachometer Count is unacceptable
                        return;
                    }

                    // Check to determine obtained valid temperature input or not
                    if (nTemperatureInputCount == 0)
                    {
                        // Temperature Input Count is unacceptable
                        return;
                    }
                }
                else
                {
                    // Nonzero counts from the caller are used as given, and no SMI query is made.
                    nFanTachometerInputCount = fanTachometerCount;
                    nTemperatureInputCount = temperatureInputCount;
                }

                // Check to initialize fan control object or not
                InitFanObjects(nFanTachometerInputCount, nTemperatureInputCount,
                                out bSupported, out bH2RamFlag, out nFanControlCount,
                                out nMaximumPwmValue);

                // These values come from InitFanObjects. When it found nothing they are false and
                // zero, and a FanControlCount of 0 makes the FanControlCount range checks in the
                // public methods reject any non-negative index.
                this.IsSupported = bSupported;
                this.H2RamFlag = bH2RamFlag;
                this.FanControlCount = nFanControlCount;
                this.FanTachometerInputCount = nFanTachometerInputCount;
                this.TemperatureInputCount = nTemperatureInputCount;
                this.MaxPwmValue = nMaximumPwmValue;

                // no need to initialize fan controls, if fan control engine is not activated
                if (!this.IsSupported)
                {
                    // Returning here leaves m_virtual2PhysicalFanControlTable and
                    // m_temperatureInputTable unbuilt, while FanTachometerInputCount and
                    // TemperatureInputCount still hold the counts that were tried.
                    return;
                }

                // Initialize fan mapping table
                InitFanMappingTable(this.H2RamFlag, this.FanControlCount);

                // Initialize temperatures mapping table
                InitTemperatureMappingTable(nTemperatureInputCount);
            }
            catch
            {
                // An exception from detection or table building only clears IsSupported;
                // properties already assigned above keep their values.
                this.IsSupported = false;
            }
        }



        #region ---  Interface Implementation  ---

        /// <summary>
        /// Get our new boolean value - "H2RamFlag" - return its value in yes or no.
        /// </summary>
        public bool H2RamFlag
        {
            // Assigned in the constructor from InitFanObjects. True means an H2RAM manager was
            // found, and its control registers occupy the lowest fan control indices.
            get;
            protected set;
        }



        /// <summary>
        /// Set protect value for the specified fan index
        /// </summary>
        /// <param name="fanControlIndex">specified fan index</param>
        /// <param name="smartGuardianFanConfigs">configuration settings for this fan​ </param>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Writes using slope entry 0 of the collection.
            SetProtectValue(fanControlIndex, 0, ref smartGuardianFanConfigs);
        }


        /// <summary>
        /// Validates the control index, then the slope index against the collection, before any
        /// hardware access, and then routes the write. On the H2RAM side the whole collection is
        /// handed to the H2RAM manager. On the m_iteMgr side only the entry at slopeIndex is
        /// written, through WriteProtectValue, which picks the writer for the chip model.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nPhysicalIndex = 0;
            int nVirtualIndex = 0;

            // The three checks throw ArgumentOutOfRangeException without a message. An empty
            // collection is rejected even for the H2RAM side, which would otherwise receive the
            // collection as a whole.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (smartGuardianFanConfigs.Count == 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (slopeIndex >= smartGuardianFanConfigs.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (H2RamFlag)
                {
                    // For the H2RAM manager the control index itself is the port number, with no
                    // table lookup.
                    if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                    {
                        nPhysicalIndex = fanControlIndex;
                        m_iteH2RamManager.SetFanSmartGuardianConfig(nPhysicalIndex, ref smartGuardianFanConfigs);
                    }
                    else
                    {
                        // Example: with FanControlRegisterCount 3, fan control index 4 becomes
                        // virtual index 1, which the table turns into the physical port recorded
                        // at its position 1.
                        nVirtualIndex = fanControlIndex - m_iteH2RamManager.FanControlRegisterCount;
                        nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nVirtualIndex);
                        // This goes to the writer that matches the chip model.
                        WriteProtectValue(nPhysicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    // Without H2RAM, the caller's index is already a virtual index for the table
                    // and is not shifted.
                    nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    // This goes to the writer that matches the chip model.
                    WriteProtectValue(nPhysicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }


        public override void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            SetProtectValue(fanControlIndex, 0, bCalibrateMode, ref smartGuardianFanConfigs);
        }


        /// <summary>
        /// Unlike the three-argument overload, this one does not check the collection's size or
        /// slopeIndex. bCalibrateMode matters only on the H2RAM side, where true resets the
        /// calibration PWM instead of writing the configuration. m_iteMgr ports are written from
        /// smartGuardianFanConfigs[slopeIndex] whatever the flag says.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nPhysicalIndex = 0;
            int nVirtualIndex = 0;

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                // Check and write setting by ITE regular method
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                    {
                        nPhysicalIndex = fanControlIndex;

                        // entra section
                        if (bCalibrateMode)
                        {
                            // ResetCalibrationPwm is called without an index, so the reset is not
                            // limited to nPhysicalIndex.
                            m_iteH2RamManager.ResetCalibrationPwm();
                        }
                        else
                        {
                            // Write Setting
                            m_iteH2RamManager.SetFanSmartGuardianConfig(nPhysicalIndex, ref smartGuardianFanConfigs);
                        }
                    }
                    else
                    {
                        nVirtualIndex = fanControlIndex - m_iteH2RamManager.FanControlRegisterCount;
                        nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nVirtualIndex);
                        WriteProtectValue(nPhysicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    WriteProtectValue(nPhysicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Get protect value for the specified fan index
        /// </summary>
        /// <param name="fanControlIndex">specified fan index</param>
        /// <param name="pSmartGuardianFanConfigs">configuration settings for this fan</param>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            int nPhysicalIndex = 0;
            int nVirtualIndex = 0;
            bool bConvert = false;
            SmartGuardianFanConfig cfg = new SmartGuardianFanConfig();

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                    {
                        nPhysicalIndex = fanControlIndex;
                        m_iteH2RamManager.GetFanSmartGuardianConfig(nPhysicalIndex, MaxSlopeCount, ref pSmartGuardianFanConfigs);
                    }
                    else
                    {
                        nVirtualIndex = fanControlIndex - m_iteH2RamManager.FanControlRegisterCount;
                        nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nVirtualIndex);

                        // A mapping result of -1 returns without an error and without any call
                        // touching the caller's collection.
                        if (nPhysicalIndex == -1)
                        {
                            return;
                        }

                        // This normal method is not support fan speed rate of conversion in 8728F and before H2RAM
                        // Call one of ite methods to read set protect value
                        m_iteMgr.GetFanSmartGuardianConfig(nPhysicalIndex, ref cfg);

                        // To able to use this default ite method get config, we need to check-n-set for the max pwm value
                        bConvert = true;
                    }
                }
                else
                {
                    nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    // This normal method is not support fan speed rate of conversion in 8728F and before H2RAM
                    // Call one of ite methods to read set protect value
                    m_iteMgr.GetFanSmartGuardianConfig(nPhysicalIndex, ref cfg);

                    // To able to use this default ite method get config, we need to check-n-set for the max pwm value
                    bConvert = true;
                }

                // bConvert is set only on the m_iteMgr paths, because the H2RAM manager has
                // already written into pSmartGuardianFanConfigs.
                if (bConvert)
                {
                    RetrieveProtectValue(ref cfg, MaxSlopeCount, ref pSmartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Set protect value for the specified fan index
        /// </summary>
        /// <param name="fanControlIndex">specified fan control index</param>
        /// <param name="smartGuardianFanConfig"></param>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int nPhysicalIndex = 0;
            int nVirtualIndex = 0;

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                // Check and write setting by ITE regular method
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                    {
                        nPhysicalIndex = fanControlIndex;

                        // regular set protect method is not supported by H2RAM device
                        // Therefore, we do convert from regular config to H2RAM config at first
                        SmartGuardianFanConfigCollection cfgs = new SmartGuardianFanConfigCollection();
                        cfgs.Add(smartGuardianFanConfig);

                        // Write Setting
                        m_iteH2RamManager.SetFanSmartGuardianConfig(nPhysicalIndex, ref cfgs);
                    }
                    else
                    {
                        nVirtualIndex = fanControlIndex - m_iteH2RamManager.FanControlRegisterCount;
                        nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nVirtualIndex);
                        WriteProtectValue2it8620(nPhysicalIndex, ref smartGuardianFanConfig);
                    }
                }
                else
                {
                    nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    WriteProtectValue2it8620(nPhysicalIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get protect value for the specified fan index
        /// </summary>
        /// <param name="fanControlIndex">specified fan control index</param>
        /// <param name="pSmartGuardianFanConfig">protect value</param>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            int nPhysicalIndex = 0;
            int nVirtualIndex = 0;

            SmartGuardianFanConfig cfg = null;
            SmartGuardianFanConfigCollection cfgs = null;

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            pSmartGuardianFanConfig.DeltaTemperature = 0;
            pSmartGuardianFanConfig.FanSpeed = 0;
            pSmartGuardianFanConfig.Slope = 0;
            pSmartGuardianFanConfig.StartPWM = 0;
            pSmartGuardianFanConfig.TargetZoneBoundary = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = 0;

            try
            {
                // H2RAM can not do normal mode fan speed control, therefore simulate it with slope control
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                    {
                        nPhysicalIndex = fanControlIndex;
                        cfgs = new SmartGuardianFanConfigCollection();
                        m_iteH2RamManager.GetFanSmartGuardianConfig(nPhysicalIndex, 1, ref cfgs);

                        if (cfgs.Count > 0)
                        {
                            cfg = cfgs[0];
                        }
                    }
                    else
                    {
                        cfg = new SmartGuardianFanConfig();
                        nVirtualIndex = fanControlIndex - m_iteH2RamManager.FanControlRegisterCount;
                        nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nVirtualIndex);

                        // This normal method is not support fan speed rate of conversion in 8728F and before H2RAM
                        m_iteMgr.GetFanSmartGuardianConfig(nPhysicalIndex, ref cfg);
                    }
                }
                else
                {
                    nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    cfg = new SmartGuardianFanConfig();

                    // This normal method is not support fan speed rate of conversion in 8728F and before H2RAM
                    m_iteMgr.GetFanSmartGuardianConfig(nPhysicalIndex, ref cfg);
                }

                // check to write configuration or not
                if (null == cfg)
                {
                    // cfg stays null when the H2RAM manager returned no entries, and the caller
                    // then keeps the zeroed fields.
                    return;
                }

                // check out this protect config
                pSmartGuardianFanConfig.DeltaTemperature = cfg.DeltaTemperature;
                pSmartGuardianFanConfig.FanSpeed = cfg.FanSpeed;
                pSmartGuardianFanConfig.Slope = cfg.Slope;
                pSmartGuardianFanConfig.StartPWM = cfg.StartPWM;
                pSmartGuardianFanConfig.TargetZoneBoundary = cfg.TargetZoneBoundary;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = cfg.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = cfg.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = cfg.TemperatureLimitValueOfFanStart;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Retrieve the current fan speed.
        /// </summary>
        /// <param name="fanSpeed">the current fan speed</param>
        public override void GetCpuFanSpeed(out float fanSpeed)
        {
            try
            {
                fanSpeed = 0;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Retrieve the current fan speed.
        /// </summary>
        /// <param name="fanSpeed">the current fan speed</param>
        public override void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            try
            {
                switch (this.m_iteMgr.ChipModel)
                {
                    case LowPinCount.ITE.ChipModels.IT8620E: // 34336
                    case LowPinCount.ITE.ChipModels.IT8628E: // 34344
                        RetrieveFanSpeed4it8620(fanIndex, out fanSpeed);
                        break;
                    case LowPinCount.ITE.ChipModels.IT8728F: // 34600
                    default:
                        RetrieveFanSpeed4it8728(fanIndex, out fanSpeed);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Retrieve the current fan speed.
        /// </summary>
        /// <param name="bSwitchFanIndex">switch the fan index or not</param>
        /// <param name="fanSpeed">the current fan speed</param>
        public override void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            int nFanIndex = 0;

            try
            {
                switch (this.m_iteMgr.ChipModel)
                {
                    case LowPinCount.ITE.ChipModels.IT8620E: // 34336
                    case LowPinCount.ITE.ChipModels.IT8628E: // 34344
                        GetFanSpeed(fanIndex, out fanSpeed);
                        break;
                    case LowPinCount.ITE.ChipModels.IT8728F: // 34600
                    default:
                        nFanIndex = fanIndex;

                        if (this.H2RamFlag)
                        {
                            if (bSwitchFanIndex == true)
                            {
                                if (fanIndex == 5) { nFanIndex = 6; }
                            }

                            GetFanSpeed(nFanIndex, out fanSpeed);
                        }
                        else
                        {
                            if (bSwitchFanIndex == true)
                            {
                                if (fanIndex == 0) { nFanIndex = 4; }
                                else if (fanIndex == 2) { nFanIndex = 3; }
                            }

                            GetFanSpeed(nFanIndex, out fanSpeed);
                        }
                        break;
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Retrieve display name of the specified fan index.
        /// </summary>
        /// <param name="fanIndex">fan index</param>
        /// <param name="pDisplayName">display name</param>
        public override void GetFanDisplayName(int fanIndex, out string pDisplayName)
        {
            int nFanIndex = 0;

            pDisplayName = string.Empty;

            if (!IsSupported)
            {
                throw new NotSupportedException();
            }

            nFanIndex = fanIndex;

            if (H2RamFlag)
            {
                RetrieveFanDisplayName4H2RamFlag(nFanIndex, out pDisplayName);
            }
            else
            {
                switch (this.m_iteMgr.ChipModel)
                {
                    case LowPinCount.ITE.ChipModels.IT8620E: // 34336
                    case LowPinCount.ITE.ChipModels.IT8628E: // 34344
                        RetrieveFanDisplayName4it8620(nFanIndex, out pDisplayName);
                        break;

                    case LowPinCount.ITE.ChipModels.IT8728F: // 34600
                    default:
                        RetrieveFanDisplayName4it8728(nFanIndex, out pDisplayName);
                        break;
                }
            }
        }


        /// <summary>
        /// Retrieve display name of the specified fan control index.
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="pDisplayName">display name</param>
        public override void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            int nPhysicalIndex = 0;

            pDisplayName = string.Empty;

            if (!IsSupported)
            {
                throw new NotSupportedException();
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            nPhysicalIndex = fanControlIndex;

            if (H2RamFlag)
            {
                switch (this.m_iteMgr.ChipModel)
                {
                    case LowPinCount.ITE.ChipModels.IT8620E: // 34336
                    case LowPinCount.ITE.ChipModels.IT8628E: // 34344
                        RetrieveFanControlDisplayName4H2RamFlag4it8620(nPhysicalIndex, out pDisplayName);
                        break;
                    case LowPinCount.ITE.ChipModels.IT8728F: // 34600
                    default:
                        RetrieveFanControlDisplayName4H2RamFlag(nPhysicalIndex, out pDisplayName);
                        break;
                }
            }
            else
            {
                switch (this.m_iteMgr.ChipModel)
                {
                    case LowPinCount.ITE.ChipModels.IT8620E: // 34336
                    case LowPinCount.ITE.ChipModels.IT8628E: // 34344
                        RetrieveFanControlDisplayName4it8620(nPhysicalIndex, out pDisplayName);
                        break;
                    case LowPinCount.ITE.ChipModels.IT8728F: // 34600
                    default:
                        RetrieveFanControlDisplayName(nPhysicalIndex, out pDisplayName);
                        break;
                }
            }
        }


        /// <summary>
        /// Set pwm value for fan output control in calibration mode
        /// </summary>
        /// <param name="fanIndex"></param>
        /// <param name="pwmPercentage">pwm percentage</param>
        public override void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            int nFanControlIndex;
            int nPhysicalIndex;

            SmartGuardianFanConfig cfg = new SmartGuardianFanConfig();
            float fMaxPwmValue;
            float fFanTemperature1;
            float fFanTemperature2;
            float fSetPwmValue;
            float fSlope;

            try
            {
                // For H2RAM device upper 3 or 5 ports
                //               IT8728F lower 3 ports
                // ite H2RAM (case 1) & IT8728F  : 2
                // (ite H2RAM & IT8620)          : 3
                // (ite H2RAM & IT8620) (5-port) : 5

                fMaxPwmValue = this.m_iteMgr.MaxPwmValue;
                // Example: MaxPwmValue 200 and pwmPercentage 40 give 40 * (200 / 100) = 80.
                fSetPwmValue = pwmPercentage * (fMaxPwmValue / 100);
                fFanTemperature1 = 50;
                fFanTemperature2 = 80;
                // The slope spreads the remaining PWM over the 30 degrees between the two limits;
                // with the example above, (200 - 80) / (80 - 50) = 4.
                fSlope = (this.m_iteMgr.MaxPwmValue - fSetPwmValue) / (fFanTemperature2 - fFanTemperature1);

                cfg.TemperatureLimitValueOfFanOff = Convert.ToByte(((byte)0));
                cfg.TemperatureLimitValueOfFanStart = Convert.ToByte(fFanTemperature1);
                cfg.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(fFanTemperature2);
                // Math.Floor followed by the byte cast drops any fraction, so 50 percent of a
                // MaxPwmValue of 201 gives 100.
                cfg.StartPWM = (byte)Math.Floor(fSetPwmValue);                 // for version 2
                cfg.Slope = Convert.ToSingle(fSlope);
                // DeltaTemperature 3 and TargetZoneBoundary 0 are fixed values placed in each
                // calibration config.
                cfg.DeltaTemperature = 3;
                cfg.TargetZoneBoundary = 0;

                nFanControlIndex = fanControlIndex;

                if (H2RamFlag)
                {
                    if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                    {
                        // The H2RAM manager's SetCalibrationPwm gets the start PWM alone, with no
                        // index; the temperature limits and slope in cfg are not used on this
                        // path.
                        m_iteH2RamManager.SetCalibrationPwm(cfg.StartPWM);
                    }
                    else
                    {
                        nFanControlIndex -= m_iteH2RamManager.FanControlRegisterCount;
                        nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nFanControlIndex);

                        WriteProtectValue(nPhysicalIndex, ref cfg);
                    }
                }
                else
                {
                    nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    WriteProtectValue(nPhysicalIndex, ref cfg);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reset the calibration mode.
        /// </summary>
        public override void ResetCalibrationPwm()
        {
            try
            {
                if (H2RamFlag)
                {
                    m_iteH2RamManager.ResetCalibrationPwm();
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Approximates a fixed speed with a SmartGuardian curve whose start and full-speed limits
        /// are one degree apart, at 70 and 71, and whose start PWM is the requested percentage of
        /// MaxPwmValue. m_iteMgr ports get the whole config via WriteProtectValue. Unlike the
        /// protect-value setters, this method makes no FanControlCount check.
        /// </summary>
        public override void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            int nFanControlIndex = 0;
            int nPhysicalIndex = 0;

            SmartGuardianFanConfig cfg = new SmartGuardianFanConfig();
            float fMaxPwmValue = 0;
            float fFanTemperature1 = 0;
            float fFanTemperature2 = 0;
            float fSetPwmValue = 0;
            float fSlope = 0;

            try
            {
                fMaxPwmValue = m_iteMgr.MaxPwmValue;
                fSetPwmValue = pwmPercentage * (fMaxPwmValue / 100);
                fFanTemperature1 = 70;
                fFanTemperature2 = 71;
                fSlope = (m_iteMgr.MaxPwmValue - fSetPwmValue) / (fFanTemperature2 - fFanTemperature1);

                cfg.TemperatureLimitValueOfFanOff = Convert.ToByte(((byte)0));
                cfg.TemperatureLimitValueOfFanStart = Convert.ToByte(fFanTemperature1);
                cfg.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(fFanTemperature2);
                cfg.StartPWM = (byte)Math.Floor(fSetPwmValue);                 // for version 2
                // The computed slope is reduced to a flag: 0 when the requested PWM equals
                // MaxPwmValue, and 1 otherwise. Example: MaxPwmValue 200 at 100 percent gives
                // fSlope 0 and Slope 0; at 50 percent fSlope is 100, so Slope becomes 1.
                cfg.Slope = Convert.ToSingle(fSlope != 0 ? 1 : 0);
                cfg.DeltaTemperature = 3;
                cfg.TargetZoneBoundary = 0;

                if (H2RamFlag)
                {
                    if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                    {
                        nPhysicalIndex = fanControlIndex;

                        // The H2RAM manager receives only the start PWM, through the byte overload
                        // of SetFanSmartGuardianConfig; the temperature limits and slope computed
                        // above reach m_iteMgr ports only.
                        m_iteH2RamManager.SetFanSmartGuardianConfig(nPhysicalIndex, cfg.StartPWM);
                    }
                    else
                    {
                        nFanControlIndex = fanControlIndex - m_iteH2RamManager.FanControlRegisterCount;
                        nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nFanControlIndex);

                        WriteProtectValue(nPhysicalIndex, ref cfg);
                    }
                }
                else
                {
                    nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    WriteProtectValue(nPhysicalIndex, ref cfg);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Determine whether the target fan control is controlled by system drivers or user mode software
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <returns>true : user-defined mode software </returns>
        public override bool IsSoftwareOperationMode(int fanControlIndex)
        { 
            bool result = false;
       
            if (H2RamFlag)
            {
                if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Retrieve the current temperature in degree C scale from the specified temperature index.
        /// </summary>
        /// <param name="temperatureIndex">temperature index</param>
        /// <param name="targetTemperature">current temperature</param>
        public override void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            int nTemperatureIndex = 0;
            targetTemperature = 0.0f;

            if (!IsSupported)
            {
                throw new NotSupportedException();
            }

            if (temperatureIndex >= m_iteMgr.TemperatureCount)
            {
                throw new IndexOutOfRangeException();
            }

            List<float> temperatureDatas = new List<float>();

            try
            {
                if (H2RamFlag)
                {
                    // In H2RAM mode, temperature index 2 takes the same first external reading
                    // that RetrieveTemperatureHardwareMonitorDatas appends to the list it builds.
                    if (temperatureIndex == 2)
                    {
                        if (m_ite879xMgr != null)
                        {
                            m_ite879xMgr.Update();
                            m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref temperatureDatas);
                        }
                        else
                        {
                            m_iteH2RamManager.Update();
                            m_iteH2RamManager.GetTemperatureHardwareMonitorDatas(ref temperatureDatas);
                        }

                        if (temperatureDatas.Count > 0)
                        {
                            targetTemperature = temperatureDatas[0];
                        }
                    }
                    else
                    {
                        nTemperatureIndex = temperatureIndex;
                        m_iteMgr.Update();
                        m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatureDatas);

                        if (nTemperatureIndex < temperatureDatas.Count)
                        {
                            targetTemperature = temperatureDatas[nTemperatureIndex];
                        }
                    }
                }
                else
                {
                    m_iteMgr.Update();
                    m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatureDatas);

                    if (temperatureIndex < temperatureDatas.Count)
                    {
                        targetTemperature = temperatureDatas[temperatureIndex];
                    }
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Get source temperature selection for the specified fan control index
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="pTemperatureInputSelection">temperature input index to control fan</param>
        public override void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            int nVirtualIndex = 0;
            int nPhysicalIndex = 0;
            int nTemperatureInputIndex = 0;

            pTemperatureInputSelection = 0;

            if (!IsSupported)
            {
                throw new NotSupportedException();
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                nVirtualIndex = fanControlIndex;

                if (H2RamFlag)
                {
                    nVirtualIndex = fanControlIndex;

                    if (fanControlIndex < m_iteH2RamManager.FanControlRegisterCount)
                    {
                        m_iteH2RamManager.GetTemperatureInputSelection(nVirtualIndex, ref pTemperatureInputSelection);
                    }
                    else
                    {
                        nVirtualIndex = fanControlIndex - m_iteH2RamManager.FanControlRegisterCount;
                        nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nVirtualIndex);

                        // retrieve temp index & convert
                        m_iteMgr.GetTemperatureInputSelection(nPhysicalIndex, false, out nTemperatureInputIndex);
                        RetrieveFanTemperatureInputFromTable(nTemperatureInputIndex, out pTemperatureInputSelection);

                        // When the lookup with false gives Unknown, m_iteMgr is asked again with
                        // true, and that result replaces the first even if it is also Unknown.
                        if (pTemperatureInputSelection == FanTemperatureInput.Unknown)
                        {
                            m_iteMgr.GetTemperatureInputSelection(nPhysicalIndex, true, out nTemperatureInputIndex);
                            RetrieveFanTemperatureInputFromTable(nTemperatureInputIndex, out pTemperatureInputSelection);
                        }
                    }
                }
                else if (TemperatureInputCount == 2)
                {
                    // No hardware read happens here: control index 0 reports RemoteTemperature2,
                    // and each other index reports LocalTemperature.
                    if (nVirtualIndex == 0)
                    {
                        pTemperatureInputSelection = FanTemperatureInput.RemoteTemperature2;
                    }
                    else
                    {
                        pTemperatureInputSelection = FanTemperatureInput.LocalTemperature;
                    }
                }
                else
                {
                    // This path does not retry with true when the table gives Unknown, unlike the
                    // H2RAM branch above.
                    nPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    // retrieve temp index & convert
                    m_iteMgr.GetTemperatureInputSelection(nPhysicalIndex, false, out nTemperatureInputIndex);
                    RetrieveFanTemperatureInputFromTable(nTemperatureInputIndex, out pTemperatureInputSelection);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Get source temperature selection for the specified fan control index
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="pTemperatureInputSelection">temperature input index to control fan</param>
        public override void GetTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputSelection)
        {
            int nVirtualIndex = 0;
            int nTemperatureInputIndex = 0;

            pTemperatureInputSelection = 0;

            if (!IsSupported)
            {
                return;
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }

            try
            {
                nVirtualIndex = fanControlIndex;
                // As in the other overload, the index is shifted past the H2RAM controls and
                // mapped to its ITE port before the chip is read (an H2RAM control has no ITE
                // port and reads 0).
                if (H2RamFlag)
                {
                    nVirtualIndex = fanControlIndex - m_iteH2RamManager.FanControlRegisterCount;
                }

                m_iteMgr.GetTemperatureInputSelection(m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nVirtualIndex), false, out nTemperatureInputIndex);
                pTemperatureInputSelection = nTemperatureInputIndex;
            }
            catch
            {
                pTemperatureInputSelection = 0;
            }
        }


        /// <summary>
        /// The selection cannot be changed through this class; the method returns false for every
        /// input.
        /// </summary>
        public override bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            return false;
        }


        /// <summary>
        /// Retrieve display name of the specified temperature index.
        /// </summary>
        /// <param name="temperatureIndex">temperature index</param>
        /// <param name="pDisplayName">display name</param>
        public override void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            pDisplayName = "Temperature";

            if (!IsSupported)
            {
                throw new NotSupportedException();
            }

            if (temperatureIndex >= TemperatureInputCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            RetrieveTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }


        /// <summary>
        /// Get hardware monitor data from onboard device.
        /// </summary>
        /// <param name="pTemperatureDatas">returned temperature datas</param>
        /// <param name="pFanSpeedDatas">returned fan speed datas</param>
        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (!IsSupported)
            {
                throw new NotSupportedException();
            }

            try
            {
                RetrieveTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
                RetrieveFanHardwareMonitorDatas(ref pFanSpeedDatas);
            }
            catch
            {
            }
        }


        /// <summary>
        /// To determine whether support fan speed control mode changing for capable method "GetFanSpeedControlMode"
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <returns>true: capable method "GetFanSpeedControlMode" support get correctly value</returns>
        public override bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            return false;
        }


        /// <summary>
        /// Retrieve the current fan speed control mode.
        /// </summary>
        /// <param name="fanControlIndex">fan index</param>
        /// <param name="pCurrentMode">a reference variable to return back the current fan speed control mode</param>
        public override void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            if (fanControlIndex == 0)
            {
                pCurrentMode = FanSpeedControlModes.SmartGuardianMode;
            }
            else
            {
                pCurrentMode = FanSpeedControlModes.FanSpeedControlMode;
            }
        }


        /// <summary>
        /// Set fan speed control mode.
        /// </summary>
        /// <param name="fanControlIndex">fan index</param>
        /// <param name="newMode">an instance with FanSpeedControlModes</param>
        public override void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
        }
        

        /// <summary>
        /// To determine whether enable to control fan speed by tachometer's input closed loop mode
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <returns>true: enable the capable this mode control</returns>
        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            return false;
        }         
        

        /// <summary>
        /// To determine whether enable this control capable method.
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="bEnable">true: Enable this capable
        ///                       false: disable this capable</param>
        /// <returns> true: Success to handler it
        ///          false: failed to handle this function</returns>
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        { 
            return false;
        }
        

        #endregion


        #region --- Member Functions ---

        /// <summary>
        /// Builds the caller's temperature list after clearing it. With H2RAM it copies the
        /// m_iteMgr readings except the last, drops index 1 when the table marks it Unknown, and
        /// then appends the first reading of m_ite879xMgr or of the H2RAM manager. Without H2RAM,
        /// three inputs copy every reading; otherwise readings are filtered by the table and by
        /// comparison with 128.
        /// </summary>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            // Readings equal to this value steer the two-input filtering below.
            float fTemperature2 = 128;

            #region parameter checking region

            if (!IsSupported)
            {
                throw new NotSupportedException();
            }

            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            #endregion


            try
            {
                float fTemperature;
                List<float> temperatureDatas;

                #region capable code region

                fTemperature = 0.0f;
                temperatureDatas = new List<float>();

                // update datas from ite chip
                if (H2RamFlag)
                {
                    m_iteMgr.Update();
                    m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatureDatas);
                    // The bound is Count - 1, so the last m_iteMgr reading is not copied. Example:
                    // readings [40, 55, 35] with table [LocalTemperature, Unknown,
                    // RemoteTemperature2] add only 40, since index 1 is skipped and index 2 lies
                    // outside the bound. The external reading is then appended.
                    for (int i = 0; i < temperatureDatas.Count - 1; ++i)
                    {
                        if (i == 1 && m_temperatureInputTable[i] == FanTemperatureInput.Unknown)
                        {
                            continue;
                        }

                        // do not add unused remote temperature
                        pTemperatureDatas.Add(temperatureDatas[i]);
                    }
                       
                    // update ext datas from ite879X
                    if (m_ite879xMgr != null)
                    {
                        m_ite879xMgr.Update();
                        m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref temperatureDatas);
                    }
                    else
                    {
                        m_iteH2RamManager.Update();
                        m_iteH2RamManager.GetTemperatureHardwareMonitorDatas(ref temperatureDatas);
                    }

                    if (temperatureDatas.Count > 0)
                    {
                        pTemperatureDatas.Add(temperatureDatas[0]);
                    }
                }
                else
                {
                    m_iteMgr.Update();
                    m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatureDatas);

                    // filter out not operational temperature
                    // IT8728 has 3 temperature monitors
                    if (this.TemperatureInputCount == 3)
                    { 
                        for (int i = 0; i < temperatureDatas.Count; i++)
                        { 
                           pTemperatureDatas.Add(temperatureDatas[i]);
                       }
                    }
                    else
                    {
                        // Indices 1 and 2 are read directly, so this branch needs at least three
                        // readings from m_iteMgr; fewer make the List indexer throw.
                        float fTemperature1 = temperatureDatas[1];
                        fTemperature = temperatureDatas[2];

                        // When neither reading 1 nor reading 2 equals 128, each input the table
                        // marks Unknown is dropped. Example: readings [40, 55, 35] with table
                        // [LocalTemperature, Unknown, RemoteTemperature2] give [40, 35].
                        if (fTemperature1 != fTemperature2 && fTemperature != fTemperature2)
                        {
                            for (int i = 0; i < temperatureDatas.Count; ++i)
                            {
                                if (m_temperatureInputTable[i] == FanTemperatureInput.Unknown)
                                {
                                    continue;
                                }

                                pTemperatureDatas.Add(temperatureDatas[i]);
                            }
                        }
                        else
                        {
                            // When one of them equals 128, only index 1 can be filtered. An
                            // Unknown index 1 is skipped if it reads 128; otherwise it is added
                            // and the loop stops. Example: readings [40, 128, 35] with Unknown at
                            // index 1 give [40, 35]. Readings [40, 55, 128] with Unknown at index
                            // 1 give [40, 55], because the break ends the loop before index 2.
                            for (int i = 0; i < temperatureDatas.Count; ++i)
                            {
                                if (i == 1 && m_temperatureInputTable[i] == FanTemperatureInput.Unknown)
                                {
                                    if (temperatureDatas[i] != fTemperature2)
                                    {
                                        pTemperatureDatas.Add(temperatureDatas[i]);
                                        break;
                                    }

                                    continue;
                                }

                                pTemperatureDatas.Add(temperatureDatas[i]);
                            }
                        }
                    }
                }

                #endregion
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Clears and refills the caller's fan speed list. With H2RAM it first appends three speeds
        /// from m_ite879xMgr, or from the H2RAM manager when that is null, and then reads m_iteMgr.
        /// In both modes it ends by appending the first m_iteMgr.FanTachometerCount entries of
        /// fanSpeedDatas after that read, so fanSpeedDatas must hold at least that many entries or
        /// the List indexer throws.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas(ref List<float> pFanSpeeds)
        {
            float fFanSpeed = 0;

            // A zero tachometer count returns before Clear, so the caller's list keeps its
            // previous contents.
            if (m_iteMgr.FanTachometerCount == 0)
            {
                return;
            }

            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }

            try
            {
                List<float> fanSpeedDatas = new List<float>();

                if (H2RamFlag)
                {
                    if (m_ite879xMgr != null)
                    {
                        m_ite879xMgr.Update();
                        m_ite879xMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);

                        // 8790 should only add fan speed info of the first 3 ports
                        for (int i = 0; i < 3; ++i)
                        {
                            // Exactly three entries are taken, so the external source must report
                            // at least three speeds.
                            pFanSpeeds.Add(fanSpeedDatas[i]);
                        }
                    }
                    else
                    {
                        m_iteH2RamManager.Update();
                        m_iteH2RamManager.GetFanHardwareMonitorDatas(ref fanSpeedDatas);

                        // 8790 should only add fan speed info of the first 3 ports
                        for (int i = 0; i < 3; ++i)
                        {
                            pFanSpeeds.Add(fanSpeedDatas[i]);
                        }
                    }


                    m_iteMgr.Update();
                    m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);
                }
                else
                {
                    m_iteMgr.Update();
                    m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);
                }

                if (fanSpeedDatas.Count > 0)
                {
                    // The loop bound comes from m_iteMgr.FanTachometerCount rather than from
                    // fanSpeedDatas.Count, which is only checked to be nonzero.
                    for (int i = 0; i < m_iteMgr.FanTachometerCount; ++i)
                    {
                        fFanSpeed = fanSpeedDatas[i];
                        pFanSpeeds.Add(fFanSpeed);
                    }
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Looks up the enum name for a temperature index, shifting index 1 to 2 when table entry 1
        /// is Unknown, so the names line up with the filtered temperature list. Example: table
        /// [LocalTemperature, Unknown, RemoteTemperature2] gives index 1 the name
        /// RemoteTemperature2. The table built by InitTemperatureMappingTable has three entries, so
        /// the shifted index stays in range. An empty table, or an index beyond it, gives an empty
        /// name.
        /// </summary>
        protected virtual void RetrieveTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            int nTemperatureIndex = 0;

            pDisplayName = string.Empty;

            if (m_temperatureInputTable.Count == 0)
            {
                return;
            }

            if (temperatureIndex >= m_temperatureInputTable.Count)
            {
                return;
            }

            nTemperatureIndex = temperatureIndex;

            // get right matched index to display
            if (temperatureIndex == 1 && (m_temperatureInputTable[temperatureIndex] == FanTemperatureInput.Unknown))
            {
                nTemperatureIndex++;
            }

            pDisplayName = m_temperatureInputTable[nTemperatureIndex].ToString();
        }


        /// <summary>
        /// Converts a raw input number from m_iteMgr to its table entry. A null table, a negative
        /// number or a number past the end yields the enum value 0 instead of an exception.
        /// </summary>
        protected virtual void RetrieveFanTemperatureInputFromTable(int temperatureInputIndex, out FanTemperatureInput pTemperatureInputSelection)
        {
            pTemperatureInputSelection = 0;

            if (m_temperatureInputTable == null)
            {
                return;
            }

            if (temperatureInputIndex < 0)
            {
                return;
            }           

            if (temperatureInputIndex >= m_temperatureInputTable.Count)
            {
                return;
            }

            pTemperatureInputSelection = m_temperatureInputTable[temperatureInputIndex];
        }


        /// <summary>
        /// Locates the chips and reports the results through out parameters, which the constructor
        /// copies into its properties. If m_iteMgr already exists, it returns the current property
        /// values and searches nothing. Without m_iteMgr the outputs stay false and zero. Example:
        /// fanTachometerCount 5 and an H2RAM manager with 3 control registers give pFanControlCount
        /// 8 and the H2RAM flag true. Any exception resets all four outputs.
        /// </summary>
        private void InitFanObjects(int fanTachometerCount, int temperatureInputCount,
                                    out bool pbSupport, out bool pbH2RamFlag,
                                    out int pFanControlCount, out int pMaximumPwmValue)
        {
            pbSupport                               = false;
            pbH2RamFlag                             = false;
            pFanControlCount                        = 0;
            pMaximumPwmValue                        = 0;

            LowPinCount.ITE.IT8XXXFinder finder     = null;
            bool bCanFindIt                         = false;
            bool bCanFindH2Ram                      = false;

            // ignore to init if object already created
            if (m_iteMgr != null)
            {
                pbSupport                           = this.IsSupported;
                pbH2RamFlag                         = this.H2RamFlag;
                pFanControlCount                    = this.FanControlCount;
                pMaximumPwmValue                    = this.MaxPwmValue;

                return;
            }

            try
            {
                finder = LowPinCount.ITE.IT8XXXFinder.Instance;

                // Find IT8XXX for normal control
                bCanFindIt = false;
                bCanFindH2Ram = false;

                // Five or more tachometers is the condition for looking for an H2RAM manager;
                // m_iteMgr is searched in both branches.
                if (fanTachometerCount >= 5)
                {
                    bCanFindIt      = true;
                    bCanFindH2Ram   = true;
                }
                else
                {
                    bCanFindIt = true;
                    bCanFindH2Ram = false;
                }

                // find & init H2RAM if need
                if (bCanFindIt)
                {
                    finder.Find(true, out m_iteMgr);
                }

                if (bCanFindH2Ram)
                {
                    finder.Find(out m_iteH2RamManager);
                }

                // A found H2RAM manager is not enough: without m_iteMgr the object reports
                // unsupported, and m_ite879xMgr is not created.
                if (m_iteMgr == null)
                {
                    return;
                }

                // Find IT879x (for External Temperature Input)
                if (m_iteH2RamManager != null)
                {
                    m_ite879xMgr = new LowPinCount.ITE.IT87xxModel.IT8790(
                        m_iteH2RamManager.ChipModel,
                        m_iteH2RamManager.ECAddressMap.BaseAddress,
                        m_iteH2RamManager.Version);
                }

                // update total number of control chanels
                pFanControlCount = fanTachometerCount;

                pbSupport = true;
                // MaxPwmValue is taken from m_iteMgr, which is also the source SetCalibrationPwm
                // and SetFanSpeedFixedMode read when computing their PWM.
                pMaximumPwmValue = m_iteMgr.MaxPwmValue;

                if (m_iteH2RamManager != null)
                {
                    pFanControlCount += m_iteH2RamManager.FanControlRegisterCount;
                    pbH2RamFlag = true;
                }
            }
            catch
            {
                pbSupport = false;
                pbH2RamFlag = false;
                pFanControlCount = 0;
                pMaximumPwmValue = 0;
            }
        }


        /// <summary>
        /// Sizes and fills the virtual-to-physical table for the m_iteMgr side. It receives
        /// FanControlCount; with H2RAM it subtracts 3 to keep only the m_iteMgr ports. When that
        /// leaves 0, either because there is no H2RAM or because the total is 3, the full count is
        /// used instead. Example: FanControlCount 8 with H2RAM gives 5, and an IT8620E then gets a
        /// five-entry table from InitFanMappingTable4it8620With8790.
        /// </summary>
        private void InitFanMappingTable(bool bH2RamFlag, int fanControlRegisterCount)
        {
            int nFanControlRegisterCount = 0;

            if (m_iteMgr == null)
            {
                return;
            }

            if (fanControlRegisterCount == 0)
            {
                return;
            }

            // init mapping table for H2RAM device or IT8728F
            if (bH2RamFlag && m_iteH2RamManager != null)
            {
                nFanControlRegisterCount = fanControlRegisterCount - 3;
            }

            if (nFanControlRegisterCount == 0)
            {
                nFanControlRegisterCount = fanControlRegisterCount;
            }

            // check to initialize or not
            if (m_virtual2PhysicalFanControlTable == null)
            {
                // An existing table is cleared and reused rather than replaced, and the per-model
                // builders clear it again before adding.
                m_virtual2PhysicalFanControlTable = new VirtualToPhysicalIndexTableEx();
            }  
            else
            {
                if (m_virtual2PhysicalFanControlTable.Count > 0)
                {
                    m_virtual2PhysicalFanControlTable.Clear();
                }
            }

            // initialize fan mapping  
            switch (m_iteMgr.ChipModel)
            {
                case LowPinCount.ITE.ChipModels.IT8620E: // 34336
                case LowPinCount.ITE.ChipModels.IT8628E: // 34344

                    if (!bH2RamFlag)
                    {
                        InitFanMappingTable4it8620(nFanControlRegisterCount, ref m_virtual2PhysicalFanControlTable);
                    }
                    else
                    {
                        InitFanMappingTable4it8620With8790(nFanControlRegisterCount, ref m_virtual2PhysicalFanControlTable);
                    }

                    break;

                case LowPinCount.ITE.ChipModels.IT8728F: // 34600
                default:
                    if (!bH2RamFlag)
                    {
                        InitFanMappingTable4it8728(nFanControlRegisterCount, ref m_virtual2PhysicalFanControlTable);
                    }
                    else
                    {
                        InitFanMappingTable4it8728With8790(nFanControlRegisterCount, ref m_virtual2PhysicalFanControlTable);
                    }

                    break;
            }
        }


        /// <summary>
        /// Identity mapping for m_iteMgr without H2RAM, with virtual index 0 tagged
        /// SmartGuardianMode. Counts above 3 fall into the default case and still get three
        /// entries.
        /// </summary>
        private void InitFanMappingTable4it8728(int fanControlRegisterCount, ref VirtualToPhysicalIndexTableEx targetVirtualToPhysicalIndexTable)
        {
            if (targetVirtualToPhysicalIndexTable == null)
            {
                return;
            }

            if (targetVirtualToPhysicalIndexTable.Count > 0)
            {
                targetVirtualToPhysicalIndexTable.Clear();
            }

            switch (fanControlRegisterCount)
            {
                case 1:     // virtual port #0
                    targetVirtualToPhysicalIndexTable.Add(0, Common.CoolingDevice.Fan.FanSpeedControlModes.SmartGuardianMode);
                    break;

                case 2:     // virtual port #0, #1
                    targetVirtualToPhysicalIndexTable.Add(0, Common.CoolingDevice.Fan.FanSpeedControlModes.SmartGuardianMode);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    break;

                case 3:     // virtual port #0, #1, #2
                default:
                    targetVirtualToPhysicalIndexTable.Add(0, Common.CoolingDevice.Fan.FanSpeedControlModes.SmartGuardianMode);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    break;
            }
        }


        /// <summary>
        /// Used with H2RAM, where callers have already subtracted FanControlRegisterCount, so table
        /// position 0 is the first m_iteMgr port. Entries carry no mode tag, and counts above 3
        /// still get three entries.
        /// </summary>
        private void InitFanMappingTable4it8728With8790(int fanControlRegisterCount, ref VirtualToPhysicalIndexTableEx targetVirtualToPhysicalIndexTable)
        {
            if (targetVirtualToPhysicalIndexTable == null)
            {
                return;
            }

            if (targetVirtualToPhysicalIndexTable.Count > 0)
            {
                targetVirtualToPhysicalIndexTable.Clear();
            }

            switch (fanControlRegisterCount)
            {
                case 1:     // virtual port #3
                    targetVirtualToPhysicalIndexTable.Add(0);
                    break;

                case 2:     // virtual port #3, #4
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    break;

                case 3:     // virtual port #3, #4, #5
                default:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    break;
            }
        }


        /// <summary>
        /// Counts 1 to 4 map identically; only five or more entries reorder the ports, and counts
        /// above 5 still get five entries. RetrieveFanSpeed4it8620 uses this same table for
        /// tachometer indices, so with five entries fan index 2 reads speed slot 4.
        /// </summary>
        private void InitFanMappingTable4it8620(int fanControlRegisterCount, ref VirtualToPhysicalIndexTableEx targetVirtualToPhysicalIndexTable)
        {
            if (targetVirtualToPhysicalIndexTable == null)
            {
                return;
            }

            if (targetVirtualToPhysicalIndexTable.Count > 0)
            {
                targetVirtualToPhysicalIndexTable.Clear();
            }

            // Virtual      ->       Physical
            // Fan (0~5)  ->    Fan (0~2)
            //       Fan 0  ->        Fan 0
            //       Fan 1  ->        Fan 1
            //       Fan 2  ->        Fan 4
            //       Fan 3  ->        Fan 2
            //       Fan 4  ->        Fan 3
            switch (fanControlRegisterCount)
            {
                case 1:     // virtual port #0
                    targetVirtualToPhysicalIndexTable.Add(0, Common.CoolingDevice.Fan.FanSpeedControlModes.SmartGuardianMode);
                    break;

                case 2:     // virtual port #0, #1
                    targetVirtualToPhysicalIndexTable.Add(0, Common.CoolingDevice.Fan.FanSpeedControlModes.SmartGuardianMode);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    break;

                case 3:     // virtual port #0, #1, #2
                    targetVirtualToPhysicalIndexTable.Add(0, Common.CoolingDevice.Fan.FanSpeedControlModes.SmartGuardianMode);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    break;

                case 4:     // virtual port #0, #1, #2, #3
                    targetVirtualToPhysicalIndexTable.Add(0, Common.CoolingDevice.Fan.FanSpeedControlModes.SmartGuardianMode);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    targetVirtualToPhysicalIndexTable.Add(3);
                    break;

                case 5:     // virtual port #0, #1, #2, #3, #4
                default:
                    targetVirtualToPhysicalIndexTable.Add(0, Common.CoolingDevice.Fan.FanSpeedControlModes.SmartGuardianMode);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(4);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    targetVirtualToPhysicalIndexTable.Add(3);
                    break;
            }
        }


        /// <summary>
        /// Identity mapping of up to five m_iteMgr ports for the H2RAM case, with no mode tag;
        /// counts above 5 still get five entries.
        /// </summary>
        private void InitFanMappingTable4it8620With8790(int fanControlRegisterCount, ref VirtualToPhysicalIndexTableEx targetVirtualToPhysicalIndexTable)
        {
            if (targetVirtualToPhysicalIndexTable == null)
            {
                return;
            }

            if (targetVirtualToPhysicalIndexTable.Count > 0)
            {
                targetVirtualToPhysicalIndexTable.Clear();
            }

            // The Last 3 ports should be #0, #1, #2, #3, #4 (virtual port #0, #1, #2, #3, #4)
            switch (fanControlRegisterCount)
            {
                case 1:     // virtual port #3
                    targetVirtualToPhysicalIndexTable.Add(0);
                    break;

                case 2:     // virtual port #3, #4
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    break;

                case 3:     // virtual port #3, #4, #5
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    break;

                case 4:     // virtual port #3, #4, #5, #6
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    targetVirtualToPhysicalIndexTable.Add(3);
                    break;

                case 5:     // virtual port #3, #4, #5, #6, #7
                default:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    targetVirtualToPhysicalIndexTable.Add(3);
                    targetVirtualToPhysicalIndexTable.Add(4);
                    break;
            }
        }


        /// <summary>
        /// Always produces three entries. With two inputs it asks m_iteMgr which input index 0
        /// uses. An answer of 1 yields [LocalTemperature, RemoteTemperature2, Unknown]; any other
        /// answer yields [LocalTemperature, Unknown, RemoteTemperature2]. Three inputs, and any
        /// other count including 0 or 1, yield [LocalTemperature, RemoteTemperature1,
        /// RemoteTemperature2].
        /// </summary>
        private void InitTemperatureMappingTable(int nTemperatureInputCount)
        {
            int nTemperatureInputSelection = 0;

            if (m_temperatureInputTable == null)
            {
                m_temperatureInputTable = new List<FanTemperatureInput>();
            }

            if (m_temperatureInputTable.Count > 0)
            {
                m_temperatureInputTable.Clear();
            }

            switch (nTemperatureInputCount)
            {
                case 2:
                    m_temperatureInputTable.Add(FanTemperatureInput.LocalTemperature);
                    m_iteMgr.GetTemperatureInputSelection(0, false, out nTemperatureInputSelection);

                    if (nTemperatureInputSelection == 1)
                    {
                        m_temperatureInputTable.Add(FanTemperatureInput.RemoteTemperature2);
                        m_temperatureInputTable.Add(FanTemperatureInput.Unknown);
                    }
                    else
                    {
                        m_temperatureInputTable.Add(FanTemperatureInput.Unknown);
                        m_temperatureInputTable.Add(FanTemperatureInput.RemoteTemperature2);
                    }

                    break;

                case 3:
                default:
                    m_temperatureInputTable.Add(FanTemperatureInput.LocalTemperature);
                    m_temperatureInputTable.Add(FanTemperatureInput.RemoteTemperature1);
                    m_temperatureInputTable.Add(FanTemperatureInput.RemoteTemperature2);
                    break;
            }

        }


        /// <summary>
        /// Names tachometers for the H2RAM case. Indices below the H2RAM manager's tachometer count
        /// get fixed names for 0, 1 and 2, and an empty name beyond that. Higher indices become
        /// 'System Fan n' with n = index - 1; for example, index 3 gives 'System Fan 2' when that
        /// count is 3.
        /// </summary>
        private void RetrieveFanDisplayName4H2RamFlag(int fanIndex, out string pDisplayName)
        {
            int nFanIndex = 0;

            pDisplayName = string.Empty;

            if (!H2RamFlag)
            {
                return;
            }

            if (fanIndex < m_iteH2RamManager.FanTachometerCount)
            {
                if (fanIndex == 0)
                {
                    pDisplayName = "CPU Fan";
                }
                else if (fanIndex == 1)
                {
                    pDisplayName = "CPU OPT";
                }
                else if (fanIndex == 2)
                {
                    pDisplayName = "System Fan 1";
                }
            }
            else
            {
                nFanIndex = fanIndex - 1;
                pDisplayName = "System Fan " + nFanIndex.ToString();
            }
        }


        /// <summary>
        /// Without H2RAM, index 0 is 'CPU Fan' and index 4 is 'CPU OPT'. Any other index n is
        /// 'System Fan n', so index 2 gives 'System Fan 2' and index 5 gives 'System Fan 5'. An
        /// H2RAM object gets an empty name.
        /// </summary>
        private void RetrieveFanDisplayName4it8728(int fanIndex, out string pDisplayName)
        {
            int nFanIndex = 0;

            pDisplayName = string.Empty;

            // ignore if H2RAM device
            if (H2RamFlag)
            {
                return;
            }

            if (fanIndex == 0)
            {
                pDisplayName = "CPU Fan";
            }
            else if (fanIndex == 4)
            {
                pDisplayName = "CPU OPT";
            }
            else
            {
                nFanIndex = fanIndex;
                pDisplayName = "System Fan " + nFanIndex.ToString();
            }
        }


        /// <summary>
        /// The scheme depends on FanTachometerInputCount, not on the mapping table. With 5 or more
        /// tachometers, index 0 is 'CPU Fan', 1 is 'CPU OPT', and n from 2 up is 'System Fan n-1',
        /// so index 2 gives 'System Fan 1'. With fewer, 0 is 'CPU Fan' and n is 'System Fan n'. An
        /// H2RAM object gets an empty name.
        /// </summary>
        private void RetrieveFanDisplayName4it8620(int fanIndex, out string pDisplayName)
        {
            int nFanIndex = 0;

            pDisplayName = string.Empty;

            // ignore if H2RAM device
            if (H2RamFlag)
            {
                return;
            }

            #region display name mapping region

            // Current display name for 8620 (only ite chip) ++
            // display CPU Fan instead for Virtual Fan #0
            // display System Fan instead for Virtual Fan #1
            // display System Fan instead for Virtual Fan #2
            // display CPU OPT instead for Virtual Fan #3
            // display System Fan instead for Virtual Fan #4
            // Current display name for 8620 (only ite chip) --

            // Virtual      ->       Physical
            // Fan (0~5)  ->    Fan (0~2)
            //       Fan 0  ->        Fan 0
            //       Fan 1  ->        Fan 1
            //       Fan 2  ->        Fan 4
            //       Fan 3  ->        Fan 2
            //       Fan 4  ->        Fan 3

            if (FanTachometerInputCount >= 5)
            {
                switch (fanIndex)
                {
                    case 0:
                        pDisplayName = "CPU Fan";
                        break;
                    case 1:
                        pDisplayName = "CPU OPT";
                        break;
                    default:
                        nFanIndex = fanIndex - 1;
                        pDisplayName = string.Format("System Fan {0}", nFanIndex);
                        break;
                }
            }
            else
            {
                if (fanIndex == 0)
                {
                    pDisplayName = "CPU Fan";
                }
                else
                {
                    nFanIndex = fanIndex;
                    pDisplayName = string.Format("System Fan {0}", nFanIndex);
                }
            }

            #endregion

        }


        /// <summary>
        /// Names only ChipModels.IT8728F controls. GetFanControlDisplayName also routes
        /// unrecognized models here, and those get an empty name. Indices 2 to 4 are 'System Fan 1'
        /// to 'System Fan 3', and 5 or more fall to the plain 'System Fan'.
        /// </summary>
        private void RetrieveFanControlDisplayName4H2RamFlag(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            if (!H2RamFlag)
            {
                return;
            }

            if (this.m_iteMgr == null)
            {
                return;
            }

            if (this.m_iteMgr.ChipModel != LowPinCount.ITE.ChipModels.IT8728F)
            {
                return;
            }


            #region display name mapping region

            // Current display name for 8728 (ite+h2ram) ++
            // display CPU Fan instead for Virtual Fan #0
            // display CPU OPT instead for Virtual Fan #1
            // display System Fan instead for Virtual Fan #2, #3, #4
            // Current display name for 8728 (ite+h2ram) --

            if (fanControlIndex == 0)
            {
                pDisplayName = "CPU Fan";
            }
            else if (fanControlIndex == 1)
            {
                pDisplayName = "CPU OPT";
            }
            else if (fanControlIndex == 2)
            {
                pDisplayName = "System Fan 1";
            }
            else if (fanControlIndex == 3)
            {
                pDisplayName = "System Fan 2";
            }
            else if (fanControlIndex == 4)
            {
                pDisplayName = "System Fan 3";
            }
            else if (fanControlIndex == 5)
            {
                pDisplayName = "System Fan";
            }
            #endregion

            // default
            else
            {
                pDisplayName = "System Fan";
            }
        }


        /// <summary>
        /// Index n from 2 up becomes 'System Fan n-1', so index 4 gives 'System Fan 3'. No upper
        /// bound is applied beyond the caller's FanControlCount check.
        /// </summary>
        private void RetrieveFanControlDisplayName4H2RamFlag4it8620(int fanControlIndex, out string pDisplayName)
        {
            int nFanControlIndex = 0;

            pDisplayName = string.Empty;

            if (!H2RamFlag)
            {
                return;
            }


            #region display name mapping region
            // Current display name for 8620 (ite+h2ram) ++
            // display CPU Fan instead for Virtual Fan #0
            // display CPU OPT instead for Virtual Fan #1
            // display System Fan instead for Virtual Fan #2, #3, #4
            // Current display name for 8620 (ite+h2ram) --

            switch (fanControlIndex)
            {
                case 0:
                    pDisplayName = "CPU Fan";
                    break;
                case 1:
                    pDisplayName = "CPU OPT";
                    break;
                default:
                    nFanControlIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0}", nFanControlIndex);
                    break;
            }
            #endregion
        }


        /// <summary>
        /// Names depend on FanControlCount and FanTachometerInputCount together. Index 0 becomes
        /// 'CPU Fan &amp; OPT' only with 3 controls and 5 tachometers. Index 2 becomes 'System Fan
        /// 2 &amp; 3' with 3 controls and 4 or 5 tachometers, 'System Fan 2' with 3 controls
        /// otherwise, and 'System Fan' with any other control count. Index 1 uses the upper-case
        /// 'SYSTEM Fan 1', and indices from 3 up give 'System Fan'.
        /// </summary>
        private void RetrieveFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            // ignore if H2RAM device
            if (H2RamFlag)
            {
                return;
            }

            #region display name mapping region
            // Current display name for 8728 ++
            // display CPU Fan instead for Virtual Fan #0
            // display System Fan I instead for Virtual Fan #1
            // display System Fan II & III which having fan tachometer #3 or #2 instead for virtual fan #2
            // display System Fan which does not having fan tachometer #3 or #2 instead for virtual fan #2
            // Current display name for 8728 --
            if (fanControlIndex == 0)
            {
                if (FanControlCount == 3 && FanTachometerInputCount == 5)
                {
                    pDisplayName = "CPU Fan & OPT";
                }
                else
                {
                    pDisplayName = "CPU Fan";
                }
            }
            else if (fanControlIndex == 1)
            {
                pDisplayName = "SYSTEM Fan 1";
            }
            else if (fanControlIndex == 2)
            {
                if (FanControlCount == 3)
                {
                    if (FanTachometerInputCount == 5 || FanTachometerInputCount == 4)
                    {
                        pDisplayName = "System Fan 2 & 3";
                    }
                    else
                    {
                        pDisplayName = "System Fan 2";
                    }
                }
                else
                {
                    pDisplayName = "System Fan";
                }
            }

            #endregion

            // default
            else
            {
                pDisplayName = "System Fan";
            }
        }


        /// <summary>
        /// Tests FanTachometerInputCount == 5 exactly, while RetrieveFanDisplayName4it8620 tests 5
        /// or more, so six tachometers get the CPU OPT scheme there but not here. With 5
        /// tachometers index 3 gives 'System Fan 2'; otherwise it gives 'System Fan 3'.
        /// </summary>
        private void RetrieveFanControlDisplayName4it8620(int fanControlIndex, out string pDisplayName)
        {
            int nFanControlIndex = 0;

            pDisplayName = string.Empty;

            // ignore if H2RAM device
            if (H2RamFlag)
            {
                return;
            }

            #region display name mapping region

            if (FanTachometerInputCount == 5)
            {
                switch (fanControlIndex)
                {
                    case 0:
                        pDisplayName = "CPU Fan";
                        break;
                    case 1:
                        pDisplayName = "CPU OPT";
                        break;
                    default:
                        nFanControlIndex = fanControlIndex - 1;
                        pDisplayName = string.Format("System Fan {0}", nFanControlIndex);
                        break;
                }
            }
            else
            {
                if (fanControlIndex == 0)
                {
                    pDisplayName = "CPU Fan";
                }
                else
                {
                    pDisplayName = string.Format("System Fan {0}", fanControlIndex);
                }
            }

            #endregion
        }


        /// <summary>
        /// H2RAM-side tachometers, those below m_iteH2RamManager.FanTachometerCount, are read from
        /// m_ite879xMgr or the H2RAM manager. Higher indices are shifted down by that count and
        /// read from m_iteMgr without table translation; for example, with an H2RAM tachometer
        /// count of 3, index 4 reads slot 1 of the m_iteMgr list. An index past the list leaves 0.
        /// </summary>
        private void RetrieveFanSpeed4it8728(int fanIndex, out float fanSpeed)
        {
            int nFanIndex = 0;

            try
            {
                fanSpeed = 0;

                nFanIndex = fanIndex;
                List<float> fanSpeedDatas = new List<float>();

                if (H2RamFlag)
                {
                    if (nFanIndex < this.m_iteH2RamManager.FanTachometerCount)
                    {
                        if (m_ite879xMgr != null)
                        {
                            m_ite879xMgr.Update();
                            m_ite879xMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);
                        }
                        else
                        {
                            m_iteH2RamManager.Update();
                            m_iteH2RamManager.GetFanHardwareMonitorDatas(ref fanSpeedDatas);
                        }
                    }
                    else
                    {
                        nFanIndex -= m_iteH2RamManager.FanTachometerCount;

                        m_iteMgr.Update();
                        m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);
                }

                if (nFanIndex < fanSpeedDatas.Count)
                {
                    fanSpeed = fanSpeedDatas[nFanIndex];
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Works like RetrieveFanSpeed4it8728, except that m_iteMgr-side indices are translated
        /// through m_virtual2PhysicalFanControlTable before indexing the speed list. Example
        /// without H2RAM and a five-entry table from InitFanMappingTable4it8620: fan index 2 reads
        /// slot 4, and fan index 3 reads slot 2.
        /// </summary>
        private void RetrieveFanSpeed4it8620(int fanIndex, out float fanSpeed)
        {
            int nFanIndex = 0;
            int nVirtualIndex = 0;

            nFanIndex = 0;
            nVirtualIndex = 0;

            List<float> fanSpeedDatas = new List<float>();
            fanSpeed = 0;

            try
            {
                if (H2RamFlag)
                {
                    if (fanIndex < m_iteH2RamManager.FanTachometerCount)
                    {
                        if (m_ite879xMgr != null)
                        {
                            m_ite879xMgr.Update();
                            m_ite879xMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);
                        }
                        else
                        {
                            m_iteH2RamManager.Update();
                            m_iteH2RamManager.GetFanHardwareMonitorDatas(ref fanSpeedDatas);
                        }

                        if (fanIndex < fanSpeedDatas.Count)
                        {
                            fanSpeed = fanSpeedDatas[fanIndex];
                        }
                    }
                    else
                    {
                        nVirtualIndex = fanIndex - m_iteH2RamManager.FanTachometerCount;
                        nFanIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(nVirtualIndex);

                        m_iteMgr.Update();
                        m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);

                        if (nFanIndex < fanSpeedDatas.Count)
                        {
                            fanSpeed = fanSpeedDatas[nFanIndex];
                        }
                    }
                }
                else
                {
                    m_iteMgr.Update();
                    m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeedDatas);

                    nFanIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanIndex);

                    if (nFanIndex < fanSpeedDatas.Count)
                    {
                        fanSpeed = fanSpeedDatas[nFanIndex];
                    }
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Dispatches a collection write by chip model; with no m_iteMgr, nothing is written and no
        /// error is raised.
        /// </summary>
        private void WriteProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (null == m_iteMgr)
            {
                return;
            }

            switch (this.m_iteMgr.ChipModel)
            {
                case LowPinCount.ITE.ChipModels.IT8620E: // 34336
                case LowPinCount.ITE.ChipModels.IT8628E: // 34344
                    WriteProtectValue2it8620(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
                case LowPinCount.ITE.ChipModels.IT8728F: // 34600
                default:
                    WriteProtectValue2it8728(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
            }
        }


        /// <summary>
        /// Returns without writing for ports above 3. Before writing, it enables the port's control
        /// output when CheckEnableFanControlOutputMode reports it off. Only
        /// smartGuardianFanConfigs[slopeIndex] is written. With UsingExtendedTemperature, that
        /// entry is first converted by RetrieveProtectValueForExtendedTemperature into a new
        /// config, and the converted copy is what reaches the chip.
        /// </summary>
        private void WriteProtectValue2it8728(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nFanControlIndex = 0;
            SmartGuardianFanConfig cfg = null;
            SmartGuardianFanConfig nextcfg = null;

            if (fanControlIndex > 3)
            {
                return;
            }

            try
            {
                nFanControlIndex = fanControlIndex;

                // check output mode if need
                if (!CheckEnableFanControlOutputMode(nFanControlIndex))
                {
                    EnableFanControlOutputMode(nFanControlIndex, true);
                }

                if (this.UsingExtendedTemperature)
                {
                    nextcfg = new SmartGuardianFanConfig();
                    cfg = smartGuardianFanConfigs[slopeIndex];
                    RetrieveProtectValueForExtendedTemperature(ref cfg, ref nextcfg);

                    m_iteMgr.SetFanSmartGuardianConfig(nFanControlIndex, nextcfg);
                }
                else
                {
                    cfg = smartGuardianFanConfigs[slopeIndex];
                    m_iteMgr.SetFanSmartGuardianConfig(nFanControlIndex, cfg);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Follows the same sequence as WriteProtectValue2it8728, with the port limit raised to 5
        /// to match the five-entry IT8620E tables.
        /// </summary>
        private void WriteProtectValue2it8620(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nFanControlIndex = 0;
            SmartGuardianFanConfig cfg = null;
            SmartGuardianFanConfig nextcfg = null;

            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                nFanControlIndex = fanControlIndex;

                // check output mode if need
                if (!CheckEnableFanControlOutputMode(nFanControlIndex))
                {
                    EnableFanControlOutputMode(nFanControlIndex, true);
                }

                if (this.UsingExtendedTemperature)
                {
                    nextcfg = new SmartGuardianFanConfig();
                    cfg = smartGuardianFanConfigs[slopeIndex];
                    RetrieveProtectValueForExtendedTemperature(ref cfg, ref nextcfg);

                    m_iteMgr.SetFanSmartGuardianConfig(nFanControlIndex, nextcfg);
                }
                else
                {
                    cfg = smartGuardianFanConfigs[slopeIndex];
                    m_iteMgr.SetFanSmartGuardianConfig(nFanControlIndex, cfg);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Single-config counterpart of the collection dispatcher, used by SetCalibrationPwm and
        /// SetFanSpeedFixedMode; it likewise does nothing when m_iteMgr is null.
        /// </summary>
        private void WriteProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            if (null == m_iteMgr)
            {
                return;
            }

            switch (this.m_iteMgr.ChipModel)
            {
                case LowPinCount.ITE.ChipModels.IT8620E: // 34336
                case LowPinCount.ITE.ChipModels.IT8628E: // 34344
                    WriteProtectValue2it8620(fanControlIndex, ref smartGuardianFanConfig);
                    break;
                case LowPinCount.ITE.ChipModels.IT8728F: // 34600
                default:
                    WriteProtectValue2it8728(fanControlIndex, ref smartGuardianFanConfig);
                    break;
            }
        }


        /// <summary>
        /// Writes one config to ports 0 to 3, enabling the control output first if needed. With
        /// UsingExtendedTemperature, the caller's config is converted into nextcfg, and nextcfg is
        /// written instead.
        /// </summary>
        private void WriteProtectValue2it8728(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int nFanControlIndex = 0;
            SmartGuardianFanConfig nextcfg = null;

            if (fanControlIndex > 3)
            {
                return;
            }

            try
            {
                nFanControlIndex = fanControlIndex;

                // check output mode if need
                if (!CheckEnableFanControlOutputMode(nFanControlIndex))
                {
                    EnableFanControlOutputMode(nFanControlIndex, true);
                }

                if (this.UsingExtendedTemperature)
                {
                    nextcfg = new SmartGuardianFanConfig();
                    RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref nextcfg);

                    m_iteMgr.SetFanSmartGuardianConfig(nFanControlIndex, nextcfg);
                }
                else
                {
                    m_iteMgr.SetFanSmartGuardianConfig(nFanControlIndex, smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Same as the IT8728F single-config writer but accepts ports up to 5. SetProtectValue's
        /// single-config overload calls it directly for every chip model.
        /// </summary>
        private void WriteProtectValue2it8620(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int nFanControlIndex = 0;
            SmartGuardianFanConfig nextcfg = null;

            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                nFanControlIndex = fanControlIndex;

                // check output mode if need
                if (!CheckEnableFanControlOutputMode(nFanControlIndex))
                {
                    EnableFanControlOutputMode(nFanControlIndex, true);
                }

                if (this.UsingExtendedTemperature)
                {
                    nextcfg = new SmartGuardianFanConfig();
                    RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref nextcfg);

                     m_iteMgr.SetFanSmartGuardianConfig(nFanControlIndex, nextcfg);
                }
                else
                {
                    m_iteMgr.SetFanSmartGuardianConfig(nFanControlIndex, smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
