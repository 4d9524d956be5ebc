/*
 * Controls fans and reads temperatures on boards built around ITE super I/O chips, picking
 * board-specific tables by a MotherboardHealthIdentification value. Construction resolves that
 * value, finds the chip managers, and builds the virtual-to-physical fan table and the temperature
 * input table; any exception leaves IsSupported false. When H2RamFlag is set, fan-control indices
 * below m_iteH2RamManager.FanControlRegisterCount go to the H2RAM smart fan manager, and higher
 * ones are shifted down by that count and mapped onto m_iteMgr ports. Without H2RAM, every index
 * is mapped onto m_iteMgr. Fan speeds and temperatures are split the same way between m_ite879xMgr
 * and m_iteMgr.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    using System;
    using System.Collections.Generic;
    using Common.CoolingDevice.Fan;
    using Common.Mainboard.GroupNumber.Intel;
    using LowPinCount.ITE;
    using Mainboard.GroupNumber.Intel;
    using CoolingDevice.Fan.Convertors.Location;
    using LowPinCount.ITE.Data.Fan;
    using LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate;
    using LowPinCount.ITE.IT87xxModel;

    /// <summary>
    /// Implements the FanCooler operations for these chips. The fan-control, tachometer and
    /// temperature indices that callers pass in are virtual, and this class translates them before
    /// any chip is touched. FanControlCount starts at 0 and is filled only while the objects are
    /// initialized, so most range checks below depend on that initialization having run.
    /// </summary>
    internal class FanRegulator : FanCooler
    {
        /// <summary>
        /// The val maximum ec fan control
        /// </summary>
        private const int VAL_MAX_EC_FANCONTROL = 3;
        /// <summary>
        /// The m fan control enable table
        /// </summary>
        private List<bool> m_fanControlEnableTable;
        /// <summary>
        /// The m mb health identifier
        /// </summary>
        private MotherboardHealthIdentifier m_mbHealthIdentifier;
        /// <summary>
        /// The m superio finder
        /// </summary>
        private IT8XXXFinder m_superioFinder;
        /// <summary>
        /// The m it h2 ram manager
        /// </summary>
        private ITH2RamSmartFan m_iteH2RamManager;
        /// <summary>
        /// The m ite879x manager
        /// </summary>
        private IT8XXXBase m_ite879xMgr;
        /// <summary>
        /// The m temperature input table
        /// </summary>
        private List<FanTemperatureInput> m_temperatureInputTable;

        /// <summary>
        /// The m virtual2 physical fan control table
        /// </summary>
        private VirtualToPhysicalIndexTableEx m_virtual2PhysicalFanControlTable;
        /// <summary>
        /// Initializes a new instance of the <see cref="FanRegulator"/> class.
        /// </summary>
        public FanRegulator()
            : this(0)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="FanRegulator"/> class.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        public FanRegulator(MotherboardHealthIdentification healthid)
            : this(healthid, null)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="FanRegulator"/> class.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        /// <param name="oIT87XXFinder">The oit87x finder.</param>
        public FanRegulator(MotherboardHealthIdentification healthid, IT8XXXFinder oIT87XXFinder)
        {
            // All counts and flags start at their empty values first, so an unsupported health
            // value leaves the instance reporting no support and zero controls, tachometers and
            // temperature inputs.
            MotherboardHealthIdentification healthid2use = MotherboardHealthIdentification.NoSupport;
            IsSupported = false;
            H2RamFlag = false;
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            TemperatureInputCount = 0;
            UsingExtendedTemperature = false;
            // MaxSlopeCount is the number of slope entries that GetProtectValue asks for when it
            // fills a collection; the constant sets it to 3.
            MaxSlopeCount = VAL_MAX_EC_FANCONTROL;
            HealthNumber = MotherboardHealthIdentification.NoSupport;
            // When NoSupport is passed in, the group number comes from the shared
            // MotherboardHealthIdentifier instance; any other value is used as given.
            if (MotherboardHealthIdentification.NoSupport == healthid)
            {
                if (null == m_mbHealthIdentifier)
                {
                    m_mbHealthIdentifier = MotherboardHealthIdentifier.Instance;
                }
                m_mbHealthIdentifier.GetGroupNumber(out healthid2use);
            }
            else
            {
                healthid2use = healthid;
            }
            // InitObjects throws NotSupportedException when no ITE chip is found or a board has no
            // mapping or temperature table. The bare catch turns that, and any other failure, into
            // IsSupported false instead of failing the constructor. This matters because
            // InitFanObjects sets IsSupported true before the mapping tables are built. Values
            // assigned before the failure, such as HealthNumber or FanControlCount, are not rolled
            // back.
            try
            {
                this.InitObjects(healthid2use, oIT87XXFinder);
            }
            catch
            {
                // Construction never throws from InitObjects; callers must test IsSupported to
                // learn whether the board is usable.
                IsSupported = false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether [h2 ram flag].
        /// </summary>
        /// <value><c>true</c> if [h2 ram flag]; otherwise, <c>false</c>.</value>
        public bool H2RamFlag { get; protected set; }
        /// <summary>
        /// Gets The Mainboard Health Number.
        /// </summary>
        /// <value>The health number.</value>
        public MotherboardHealthIdentification HealthNumber { get; protected set; }
        /// <summary>
        /// Sets the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        /// <remarks>
        /// Always using slopeIndex is 0.
        /// </remarks>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Delegates with slope 0, so the ITE path writes only the first entry of the
            // collection; the H2RAM path passes the whole collection whatever the slope.
            this.SetProtectValue(fanControlIndex, 0, ref smartGuardianFanConfigs);
        }

        /// <summary>
        /// Sets the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="slopeIndex">Index of the slope.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;

            // Three checks run before any hardware access: the control index must be below
            // FanControlCount, the collection must not be empty, and slopeIndex must name one of
            // its entries. Each failure throws ArgumentOutOfRangeException.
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
                // Worked routing example: if H2RAM is present and FanControlRegisterCount is 3,
                // index 1 goes to the H2RAM manager unchanged. Index 4 becomes virtual index 1 and
                // is mapped through m_virtual2PhysicalFanControlTable. For a table built as 0, 1,
                // 2, 3, that is port 1 of m_iteMgr.
                if (true == H2RamFlag)
                {
                    if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                    {
                        physicalIndex = fanControlIndex;
                        // The H2RAM manager takes the whole collection, so slopeIndex has no
                        // effect on this branch.
                        this.m_iteH2RamManager.SetFanSmartGuardianConfig(physicalIndex, ref smartGuardianFanConfigs);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);
                        // Uses the IT8620-style writer here whatever the chip model. That writer
                        // accepts ports 0 to 5, ignores higher ports without an error, and writes
                        // only the selected slope entry.
                        WriteProtectValue2it8620(physicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    WriteProtectValue2it8620(physicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                // The catch rethrows unchanged, so exceptions from the managers or the mapping
                // table reach the caller with their original stack.
                throw;
            }
        }
        /// <summary>
        /// Sets the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="bCalibrateMode">If set to <c>true</c> start to set calibrate mode Protection.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        /// <remarks>
        /// Always using slopeIndex is 0.
        /// </remarks>
        public override void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Delegates with slope 0 and keeps the calibrate flag.
            this.SetProtectValue(fanControlIndex, 0, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        /// <summary>
        /// Sets the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="slopeIndex">Index of the slope.</param>
        /// <param name="bCalibrateMode">If set to <c>true</c> start to set calibrate mode Protection.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            // Unlike the overload without bCalibrateMode, this one checks neither the collection's
            // size nor slopeIndex. An empty collection or an out-of-range slope therefore surfaces
            // from the writer or the H2RAM manager, not from a check here.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (true == this.H2RamFlag)
                {
                    if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                    {
                        physicalIndex = fanControlIndex;
                        // In calibrate mode, an H2RAM control resets the manager's calibration PWM
                        // instead of writing the collection, and the reset call takes no control
                        // index. On the ITE branches bCalibrateMode is not consulted, and the
                        // slope entry is written as usual.
                        if (true == bCalibrateMode)
                        {
                            this.m_iteH2RamManager.ResetCalibrationPwm();
                        }
                        else
                        {
                            this.m_iteH2RamManager.SetFanSmartGuardianConfig(physicalIndex, ref smartGuardianFanConfigs);
                        }
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);
                        WriteProtectValue2it8620(physicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    WriteProtectValue2it8620(physicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Gets the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pSmartGuardianFanConfigs">The p smart guardian fan configs.</param>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            // isNeedRetrieve marks the ITE paths. They read a single config into
            // oSmartGuardianFanConfig4ChyF and then need RetrieveProtectValue to fill the caller's
            // collection; the H2RAM path fills the collection directly.
            bool isNeedRetrieve = false;
            SmartGuardianFanConfig oSmartGuardianFanConfig4ChyF = new SmartGuardianFanConfig();
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            try
            {
                if (true == this.H2RamFlag)
                {
                    if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                    {
                        physicalIndex = fanControlIndex;
                        // Asks the H2RAM manager for MaxSlopeCount entries, which the constructor
                        // sets to 3, written straight into the caller's collection.
                        this.m_iteH2RamManager.GetFanSmartGuardianConfig(physicalIndex, this.MaxSlopeCount, ref pSmartGuardianFanConfigs);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                        // Same index shift as in SetProtectValue: the H2RAM register count is
                        // subtracted before the table lookup.
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);
                        this.m_iteMgr.GetFanSmartGuardianConfig(physicalIndex, ref oSmartGuardianFanConfig4ChyF);
                        isNeedRetrieve = true;
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.m_iteMgr.GetFanSmartGuardianConfig(physicalIndex, ref oSmartGuardianFanConfig4ChyF);
                    isNeedRetrieve = true;
                }
                if (true == isNeedRetrieve)
                {
                    // RetrieveProtectValue receives the single ITE config and MaxSlopeCount and
                    // produces the caller's collection from them.
                    RetrieveProtectValue(ref oSmartGuardianFanConfig4ChyF, this.MaxSlopeCount, ref pSmartGuardianFanConfigs);
                }
            }
            catch
            {
                // Exceptions from either manager or from RetrieveProtectValue are rethrown
                // unchanged.
                throw;
            }
        }
        /// <summary>
        /// Sets the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="smartGuardianFanConfig">The smart guardian fan configs.</param>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            // Only the control index is checked here; the config itself is passed on as given.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (true == H2RamFlag)
                {
                    // The H2RAM manager accepts only a collection, so the caller's config object
                    // is added to a new one-element collection and that collection is written.
                    if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                    {
                        SmartGuardianFanConfigCollection mSmartGuardianFanConfig = new SmartGuardianFanConfigCollection();
                        physicalIndex = fanControlIndex;
                        mSmartGuardianFanConfig.Add(smartGuardianFanConfig);
                        this.m_iteH2RamManager.SetFanSmartGuardianConfig(physicalIndex, ref mSmartGuardianFanConfig);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);
                        // ITE controls receive the config through the single-config IT8620-style
                        // writer. When UsingExtendedTemperature is set, that writer writes a
                        // converted copy instead.
                        WriteProtectValue2it8620(physicalIndex, ref smartGuardianFanConfig);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    // Without H2RAM, the unshifted index goes straight through the mapping table.
                    WriteProtectValue2it8620(physicalIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Gets the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pSmartGuardianFanConfig">The p smart guardian fan configs.</param>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            SmartGuardianFanConfig oSmartGuardianFanConfig = null;
            SmartGuardianFanConfigCollection oSmartGuardianFanConfigs = null;

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // The caller's object is zeroed field by field before any read. If the H2RAM read
            // returns nothing, all eight fields stay 0 instead of keeping stale values.
            // pSmartGuardianFanConfig must be non-null, because these assignments dereference it.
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
                if (true == H2RamFlag)
                {
                    if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                    {
                        physicalIndex = fanControlIndex;
                        oSmartGuardianFanConfigs = new SmartGuardianFanConfigCollection();
                        // Requests a single slope entry; the first returned entry, if any, is the
                        // answer.
                        this.m_iteH2RamManager.GetFanSmartGuardianConfig(physicalIndex, 1, ref oSmartGuardianFanConfigs);
                        if (oSmartGuardianFanConfigs.Count > 0)
                        {
                            oSmartGuardianFanConfig = oSmartGuardianFanConfigs[0];
                        }
                    }
                    else
                    {
                        oSmartGuardianFanConfig = new SmartGuardianFanConfig();
                        virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);
                        // On ITE ports the chip fills a freshly created config, so
                        // oSmartGuardianFanConfig is non-null on this branch and the one below.
                        this.m_iteMgr.GetFanSmartGuardianConfig(physicalIndex, ref oSmartGuardianFanConfig);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    oSmartGuardianFanConfig = new SmartGuardianFanConfig();
                    this.m_iteMgr.GetFanSmartGuardianConfig(physicalIndex, ref oSmartGuardianFanConfig);
                }

                // oSmartGuardianFanConfig can be null only when the H2RAM read returned an empty
                // collection; the caller then keeps the zeroed fields.
                if (null == oSmartGuardianFanConfig)
                {
                    return;
                }
                // Values are copied into the caller's existing object rather than replacing the
                // reference, so the caller keeps its own instance.
                pSmartGuardianFanConfig.DeltaTemperature = oSmartGuardianFanConfig.DeltaTemperature;
                pSmartGuardianFanConfig.FanSpeed = oSmartGuardianFanConfig.FanSpeed;
                pSmartGuardianFanConfig.Slope = oSmartGuardianFanConfig.Slope;
                pSmartGuardianFanConfig.StartPWM = oSmartGuardianFanConfig.StartPWM;
                pSmartGuardianFanConfig.TargetZoneBoundary = oSmartGuardianFanConfig.TargetZoneBoundary;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = oSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = oSmartGuardianFanConfig.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = oSmartGuardianFanConfig.TemperatureLimitValueOfFanStart;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the cpu fan speed.
        /// </summary>
        /// <param name="fanSpeed">The fan speed.</param>
        public override void GetCpuFanSpeed(out float fanSpeed)
        {
            // Reports 0 and reads nothing; per-fan readings come from GetFanSpeed or
            // GetHardwareMonitorDatas.
            fanSpeed = 0;
        }
        /// <summary>
        /// Gets the fan speed.
        /// </summary>
        /// <param name="fanIndex">The fan index.</param>
        /// <param name="fanSpeed">The fan speed.</param>
        public override void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            List<float> oFanSpeeds = new List<float>();
            // fanSpeed starts at 0 and stays 0 whenever the chosen reading list is too short for
            // the index. The index is not checked against FanTachometerInputCount, and exceptions
            // from the managers are rethrown.
            fanSpeed = 0;
            try
            {
                if (true == H2RamFlag)
                {
                    // With H2RAM, tachometer indices below m_ite879xMgr.FanTachometerCount are
                    // read from that chip by position. Higher indices are shifted down by that
                    // count and mapped through the table's tachometer map onto m_iteMgr; with a
                    // count of 3, index 4 becomes virtual tachometer 1.
                    if (fanIndex < this.m_ite879xMgr.FanTachometerCount)
                    {
                        // Each branch calls Update on the chip before copying its fan data list,
                        // so every call goes to the hardware instead of reusing earlier values
                        // held here.
                        this.m_ite879xMgr.Update();
                        this.m_ite879xMgr.GetFanHardwareMonitorDatas(ref oFanSpeeds);
                        if (fanIndex < oFanSpeeds.Count)
                        {
                            fanSpeed = oFanSpeeds[fanIndex];
                        }
                    }
                    else
                    {
                        virtualIndex = fanIndex - this.m_ite879xMgr.FanTachometerCount;
                        // Virtual2PhysicalTachometerIndex is used, not Virtual2PhysicalIndex,
                        // because tachometer entries can differ from control entries, as with the
                        // extra tachometer added for MHID_D001.
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(virtualIndex);
                        this.m_iteMgr.Update();
                        this.m_iteMgr.GetFanHardwareMonitorDatas(ref oFanSpeeds);
                        if (physicalIndex < oFanSpeeds.Count)
                        {
                            fanSpeed = oFanSpeeds[physicalIndex];
                        }
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref oFanSpeeds);
                    // Without H2RAM, the tachometer map alone decides the position in m_iteMgr's
                    // list.
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(fanIndex);
                    if (physicalIndex < oFanSpeeds.Count)
                    {
                        fanSpeed = oFanSpeeds[physicalIndex];
                    }
                }
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Gets the fan speed.
        /// </summary>
        /// <param name="fanIndex">The fan index.</param>
        /// <param name="bSwitchFanIndex">The b switch fan index.</param>
        /// <param name="fanSpeed">The fan speed.</param>
        public override void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            // bSwitchFanIndex is not used; the result is the same as the two-argument overload.
            this.GetFanSpeed(fanIndex, out fanSpeed);
            return;
        }

        /// <summary>
        /// Gets the display name of the fan.
        /// </summary>
        /// <param name="fanIndex">Index of the fan.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        public override void GetFanDisplayName(int fanIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
            // Returns an empty name when unsupported. The index is not range-checked here;
            // RetrieveFanDisplayName picks the naming scheme from HealthNumber.
            if (false == this.IsSupported)
            {
                return;
            }
            RetrieveFanDisplayName(this.HealthNumber, fanIndex, out pDisplayName);

        }

        /// <summary>
        /// Gets the fan control display name.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        public override void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
            if (false == this.IsSupported)
            {
                return;
            }
            // Indices at or past FanControlCount get an empty name instead of an exception.
            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }
            RetrieveFanControlDisplayName(this.HealthNumber, fanControlIndex, out pDisplayName);

        }

        /// <summary>
        /// Sets the calibration PWM.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pwmPercentage">The PWM percentage.</param>
        public override void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            SmartGuardianFanConfig oOldConfig = new SmartGuardianFanConfig();
            float oldDataZMaxPWMValue = 0;
            // Builds a two-point curve: the fan starts at temperature 50 with StartPWM set to the
            // requested percentage of MaxPwmValue, and rises linearly to MaxPwmValue at
            // temperature 80.
            float fCalibrationModeTargetTemperature = 50;
            float fCalibrationModeTargetTemperature2 = 80;
            float fCalibrationModeStartPWM = 0;
            float temperatureDatas = 0;
            float fCalibrationModeSlope = 0;
            try
            {

                oldDataZMaxPWMValue = this.m_iteMgr.MaxPwmValue;
                // Worked example: with MaxPwmValue 200 and 40 percent, the start is 40 * 2 = 80.
                // The slope is (200 - 80) / (80 - 50) = 4 PWM steps per unit of temperature.
                fCalibrationModeStartPWM = pwmPercentage * (oldDataZMaxPWMValue / 100.0f);

                temperatureDatas = fCalibrationModeTargetTemperature;
                fCalibrationModeSlope = (m_iteMgr.MaxPwmValue - fCalibrationModeStartPWM) / (fCalibrationModeTargetTemperature2 - temperatureDatas);

                oOldConfig.TemperatureLimitValueOfFanOff = 0;
                oOldConfig.TemperatureLimitValueOfFanStart = (byte)(temperatureDatas);
                oOldConfig.TemperatureLimitValueOfFanFullSpeed = (byte)(fCalibrationModeTargetTemperature2);
                // StartPWM is floored and then cast to byte. TemperatureLimitValueOfFanOff 0,
                // DeltaTemperature 3 and TargetZoneBoundary 0 are fixed values of this curve.
                oOldConfig.StartPWM = (byte)Math.Floor(fCalibrationModeStartPWM);
                oOldConfig.Slope = fCalibrationModeSlope;
                oOldConfig.DeltaTemperature = 3;
                oOldConfig.TargetZoneBoundary = 0;

                if (true == H2RamFlag)
                {
                    if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                    {
                        // H2RAM controls receive only the start PWM, through a manager call that
                        // takes no control index; the full curve is written only to ITE ports.
                        this.m_iteH2RamManager.SetCalibrationPwm(oOldConfig.StartPWM);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);
                        // On ITE ports the built config is written straight to the chip. Unlike
                        // the WriteProtectValue2 writers, this path skips the output-mode enable
                        // step and the extended-temperature conversion.
                        this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, oOldConfig);
                    }
                }
                else
                {
                    // Without H2RAM, the unshifted index is mapped and the same config is written.
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, oOldConfig);
                }

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Resets the calibration PWM.
        /// </summary>
        public override void ResetCalibrationPwm()
        {
            // Only the H2RAM manager has a reset. On ITE-only boards, the curve written by
            // SetCalibrationPwm stays until a new protect value is set.
            if (true == H2RamFlag)
            {
                this.m_iteH2RamManager.ResetCalibrationPwm();
            }
        }
        /// <summary>
        /// Sets the fan speed fixed mode.
        /// </summary>
        public override void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            SmartGuardianFanConfig oOldConfig = new SmartGuardianFanConfig();
            float oldDataZMaxPWMValue = 0;
            // The curve spans temperatures 70 to 71, one unit, so the computed slope equals
            // MaxPwmValue minus the start PWM. Slope is then stored as 1 for any nonzero result
            // and as 0 otherwise.
            float fCalibrationModeTargetTemperature = 70;
            float fCalibrationModeTargetTemperature2 = 71;
            float fCalibrationModeStartPWM = 0;
            float temperatureDatas = 0;
            float fCalibrationModeSlope = 0;
            try
            {

                oldDataZMaxPWMValue = this.m_iteMgr.MaxPwmValue;
                // Worked example: with MaxPwmValue 200, 60 percent gives a start of 120 and a raw
                // slope of 80, stored as 1. 100 percent gives a start of 200 and a raw slope of 0,
                // stored as 0.
                fCalibrationModeStartPWM = pwmPercentage * (oldDataZMaxPWMValue / 100.0f);

                temperatureDatas = fCalibrationModeTargetTemperature;
                fCalibrationModeSlope = (m_iteMgr.MaxPwmValue - fCalibrationModeStartPWM) / (fCalibrationModeTargetTemperature2 - temperatureDatas);


                oOldConfig.TemperatureLimitValueOfFanOff = 0;
                oOldConfig.TemperatureLimitValueOfFanStart = (byte)(temperatureDatas);
                oOldConfig.TemperatureLimitValueOfFanFullSpeed = (byte)(fCalibrationModeTargetTemperature2);
                oOldConfig.StartPWM = (byte)Math.Floor(fCalibrationModeStartPWM);
                oOldConfig.Slope = ((fCalibrationModeSlope == 0) ? 0 : 1);
                oOldConfig.DeltaTemperature = 3;
                oOldConfig.TargetZoneBoundary = 0;

                if (true == H2RamFlag)
                {
                    if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                    {
                        // H2RAM controls receive only the start PWM, through the manager's
                        // SetFanSmartGuardianConfig overload that takes the control index and a
                        // PWM byte.
                        this.m_iteH2RamManager.SetFanSmartGuardianConfig(fanControlIndex, oOldConfig.StartPWM);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);
                        // ITE ports get the full fixed-mode config, with no output-mode enable
                        // step.
                        this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, oOldConfig);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, oOldConfig);
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Determines whether [is software operation mode] [the specified fan control index].
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <returns></returns>
        public override bool IsSoftwareOperationMode(int fanControlIndex)
        {
            // Only H2RAM controls report false. Every ITE-mapped index, and every index when H2RAM
            // is absent, reports true. The index is not range-checked.
            bool isSwOperationMode = false;
            if (true == H2RamFlag)
            {
                if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                {
                    isSwOperationMode = false;
                }
                else
                {
                    isSwOperationMode = true;
                }
            }
            else
            {
                isSwOperationMode = true;
            }
            return isSwOperationMode;
        }

        /// <summary>
        /// Gets the current temperature.
        /// </summary>
        /// <param name="temperatureIndex">Index of the temperature.</param>
        /// <param name="targetTemperature">The target temperature.</param>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        public override void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            int physicalIndex = 0;
            List<float> oTemperatures = new List<float>();
            targetTemperature = 0;
            // Unsupported instances return 0 before touching m_iteMgr. The range check against
            // m_iteMgr.TemperatureCount sits outside the try, so its IndexOutOfRangeException
            // reaches the caller, while any failure inside the try only yields 0.
            if (false == this.IsSupported)
            {
                return;
            }
            if (temperatureIndex >= this.m_iteMgr.TemperatureCount)
            {
                throw new IndexOutOfRangeException();
            }
            try
            {
                if ((null != m_iteMgr) && (null != m_ite879xMgr))
                {
                    // When both chip managers exist, index 2 is answered by the first reading of
                    // m_ite879xMgr instead of the third reading of m_iteMgr. Every other index
                    // reads m_iteMgr at the same position.
                    if (2 == temperatureIndex)
                    {
                        this.m_ite879xMgr.Update();
                        this.m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref oTemperatures);
                        if (oTemperatures.Count > 0)
                        {
                            targetTemperature = oTemperatures[0];
                        }
                    }
                    else
                    {
                        physicalIndex = temperatureIndex;
                        this.m_iteMgr.Update();
                        this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref oTemperatures);
                        // A reading list shorter than the index leaves the result at 0.
                        if (physicalIndex < oTemperatures.Count)
                        {
                            targetTemperature = oTemperatures[physicalIndex];
                        }
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref oTemperatures);
                    // With one chip, the index reads m_iteMgr's list directly. No Disable entries
                    // are skipped here, unlike the list built by
                    // RetrieveTemperatureHardwareMonitorDatas.
                    if (temperatureIndex < oTemperatures.Count)
                    {
                        targetTemperature = oTemperatures[temperatureIndex];
                    }
                }
            }
            catch
            {
                // Any exception from Update or the reads is swallowed and reported as temperature
                // 0.
                targetTemperature = 0;
            }
        }

        /// <summary>
        /// Gets the temperature input selection.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pTemperatureInputSelection">The temperature input selection.</param>
        public override void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            int temperatureInputIndex = 0;
            // The result starts as enum value 0. It stays 0 when unsupported, when the index is
            // out of range, or when anything inside the try throws.
            pTemperatureInputSelection = 0;
            if (false == this.IsSupported)
            {
                return;
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }

            try
            {
                if (true == H2RamFlag)
                {
                    if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                    {
                        // The H2RAM manager reports the FanTemperatureInput directly, with no
                        // table lookup or patch.
                        this.m_iteH2RamManager.GetTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);
                        // ITE controls return a raw input index.
                        // RetrieveFanTemperatureInputFromTable turns it into a
                        // FanTemperatureInput, giving Disable when the index is outside the table.
                        // PatchTemperatureInputSelection then reports Thermistor as OptSystin on
                        // the boards it lists.
                        this.m_iteMgr.GetTemperatureInputSelection(physicalIndex, false, out temperatureInputIndex);
                        RetrieveFanTemperatureInputFromTable(temperatureInputIndex, out pTemperatureInputSelection);
                        PatchTemperatureInputSelection(this.HealthNumber, pTemperatureInputSelection, ref pTemperatureInputSelection);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    // Only MHID_E00A, MHID_E00C and MHID_F001 read the selection with the second
                    // argument true. Other boards use false, as the H2RAM branch does.
                    switch (this.HealthNumber)
                    {
                        case MotherboardHealthIdentification.MHID_E00A:
                        case MotherboardHealthIdentification.MHID_E00C:
                        case MotherboardHealthIdentification.MHID_F001:
                            this.m_iteMgr.GetTemperatureInputSelection(physicalIndex, true, out temperatureInputIndex);
                            break;
                        default:
                            this.m_iteMgr.GetTemperatureInputSelection(physicalIndex, false, out temperatureInputIndex);
                            break;
                    }
                    // This branch is not patched, so the table entry is returned as it stands.
                    RetrieveFanTemperatureInputFromTable(temperatureInputIndex, out pTemperatureInputSelection);
                }
            }
            catch
            {
                pTemperatureInputSelection = 0;
            }
        }

        /// <summary>
        /// Gets the temperature input selection index.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pTemperatureInputSelection">The temperature input selection index.</param>
        public override void GetTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputSelection)
        {
            int physicalIndex = 0;
            int temperatureInputIndex = 0;
            // Unsupported instances and indices at or past FanControlCount give 0 without touching
            // the chip.
            pTemperatureInputSelection = 0;
            if (false == this.IsSupported)
            {
                return;
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }

            try
            {
                // As in the other overload, the index is shifted past the H2RAM controls and
                // mapped to its ITE port (an H2RAM control has none and reads 0); the chip is
                // read always with the flag false, and the raw index is returned.
                physicalIndex = fanControlIndex;
                if (true == H2RamFlag)
                {
                    physicalIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                }
                physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(physicalIndex);
                this.m_iteMgr.GetTemperatureInputSelection(physicalIndex, false, out temperatureInputIndex);
                pTemperatureInputSelection = temperatureInputIndex;
            }
            catch
            {
                pTemperatureInputSelection = 0;
            }
        }
        /// <summary>
        /// Sets the temperature input selection.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newTemperatureInputSelection">The new temperature input selection.</param>
        /// <returns></returns>
        public override bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            // Returns false and writes nothing to the chip.
            return false;
        }
        /// <summary>
        /// Gets the display name of the temperature.
        /// </summary>
        /// <param name="temperatureIndex">Index of the temperature.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        public override void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            // The default "Temperature" stays when unsupported or when the index reaches
            // TemperatureInputCount. Otherwise RetrieveTemperatureDisplayName replaces it,
            // possibly with an empty string.
            pDisplayName = "Temperature";
            if (false == this.IsSupported)
            {
                return;
            }

            if (temperatureIndex >= this.TemperatureInputCount)
            {
                return;
            }

            RetrieveTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }

        /// <summary>
        /// Gets the hardware monitor datas.
        /// </summary>
        /// <param name="pTemperatureDatas">The temperature datas.</param>
        /// <param name="pFanSpeedDatas">The fanSpeed datas.</param>
        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {

            // When unsupported, both lists are left untouched. Otherwise each is cleared and
            // refilled, temperatures first and fan speeds second, each with its own chip Update.
            if (false == this.IsSupported)
            {
                return;
            }
            RetrieveTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
            RetrieveFanHardwareMonitorDatas(ref pFanSpeedDatas);
        }

        /// <summary>
        /// Determines whether [is fan speed control mode changeable] [the specified fan control index].
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <returns></returns>
        public override bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            // Only one control per board can switch modes: index 0 on MHID_E00A and MHID_F001, and
            // index 1 on MHID_E00C. These are the boards whose mapping entries InitFanMappingTable
            // chooses from the output mode selection.
            bool isChangeableMode = false;
            switch (this.HealthNumber)
            {
                case MotherboardHealthIdentification.MHID_E00A:
                case MotherboardHealthIdentification.MHID_F001:
                    isChangeableMode = (0 == fanControlIndex);
                    break;
                case MotherboardHealthIdentification.MHID_E00C:
                    isChangeableMode = (1 == fanControlIndex);
                    break;
                default:
                    isChangeableMode = false;
                    break;
            }
            return isChangeableMode;
        }

        /// <summary>
        /// Gets the fan speed control mode.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pCurrentMode">The current mode.</param>
        public override void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            int virtualIndex = 0;
            // Mode 0 is returned for indices at or beyond the mapping table's Count.
            pCurrentMode = 0;
            if (fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
            {
                return;
            }
            if (true == H2RamFlag)
            {
                // Under H2RAM, control 0 reports CpuFanSpeedControl and the other H2RAM controls
                // report SystemFanSmartGuardianMode, without asking the hardware. ITE indices are
                // shifted, and the table's stored mode is returned.
                if (fanControlIndex < this.m_iteH2RamManager.FanControlRegisterCount)
                {
                    if (0 == fanControlIndex)
                    {
                        pCurrentMode = FanSpeedControlModes.CpuFanSpeedControl;
                    }
                    else
                    {
                        pCurrentMode = FanSpeedControlModes.SystemFanSmartGuardianMode;
                    }
                }
                else
                {
                    virtualIndex = fanControlIndex - this.m_iteH2RamManager.FanControlRegisterCount;
                    this.m_virtual2PhysicalFanControlTable.GetFanSpeedControlMode(virtualIndex, out pCurrentMode);
                }
            }
            else
            {
                this.m_virtual2PhysicalFanControlTable.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
            }
        }

        /// <summary>
        /// Sets the fan speed control mode.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newMode">The new mode.</param>
        public override void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            FanSpeedControlModes currentMode = 0;
            // Nothing happens for indices that IsFanSpeedControlModeChangeable rejects, or when
            // the table already holds newMode. The lookup uses fanControlIndex unshifted. That
            // matches the table only without H2RAM, the only case in which
            // SetupFanSpeedControlMode acts, and the three changeable boards do not search for the
            // H2RAM device.
            if (false == this.IsFanSpeedControlModeChangeable(fanControlIndex))
            {
                return;
            }
            this.m_virtual2PhysicalFanControlTable.GetFanSpeedControlMode(fanControlIndex, out currentMode);
            if (currentMode == newMode)
            {
                return;
            }
            this.SetupFanSpeedControlMode(this.HealthNumber, fanControlIndex, newMode);
        }

        /// <summary>
        /// Determines whether [is enable tachometer closed loop mode] [the specified fan control index].
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <returns></returns>
        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            // Closed-loop tachometer mode is reported as disabled for every control.
            bool isEnableClosedLoopMode = false;
            return (isEnableClosedLoopMode);
        }

        /// <summary>
        /// Enables the tachometer closed loop mode.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        /// <returns></returns>
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            // Returns false and sets up nothing.
            return false;
        }
        /// <summary>
        /// Inits the fan objects.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        protected void InitFanObjects(MotherboardHealthIdentification healthNumber)
        {
            bool applyIT8XXXFlag = false;
            bool applyIT879XFlag = false;
            bool applyIT86XXFlag = false;
            // Returns at once when m_iteMgr already exists, so repeated calls do not search again.
            // Also returns when no finder has been assigned, which leaves IsSupported false.
            if (null != this.m_iteMgr)
            {
                return;
            }

            if (null == this.m_superioFinder)
            {
                return;
            }
            try
            {
                // The switch picks which chips to look for. MHID_A001 to A005, E008, E009 and E00B
                // also search for the H2RAM smart fan device; every other board searches only for
                // the ITE chip.
                switch (healthNumber)
                {
                    case MotherboardHealthIdentification.MHID_A001:
                    case MotherboardHealthIdentification.MHID_A002:
                        applyIT8XXXFlag = true;
                        applyIT879XFlag = true;
                        break;
                    case MotherboardHealthIdentification.MHID_A003:
                    case MotherboardHealthIdentification.MHID_A004:
                    case MotherboardHealthIdentification.MHID_A005:
                        applyIT8XXXFlag = true;
                        applyIT879XFlag = true;
                        break;
                    case MotherboardHealthIdentification.MHID_E008:
                    case MotherboardHealthIdentification.MHID_E009:
                    case MotherboardHealthIdentification.MHID_E00B:
                        applyIT8XXXFlag = true;
                        applyIT879XFlag = true;
                        break;
                    case MotherboardHealthIdentification.MHID_E10B:
                        applyIT8XXXFlag = true;
                        applyIT879XFlag = false;
                        applyIT86XXFlag = false;
                        break;
                    default:
                        applyIT8XXXFlag = true;
                        applyIT879XFlag = false;
                        applyIT86XXFlag = false;
                        break;
                }
                if (true == applyIT8XXXFlag)
                {
                    // Find with true fills m_iteMgr. A null result throws NotSupportedException,
                    // which the constructor's catch turns into IsSupported false.
                    this.m_superioFinder.Find(true, out this.m_iteMgr);
                }

                if (null == this.m_iteMgr)
                {
                    throw new NotSupportedException();
                }
                if (true == applyIT879XFlag)
                {
                    this.m_superioFinder.Find(out this.m_iteH2RamManager);
                    if (null != this.m_iteH2RamManager)
                    {
                        // m_ite879xMgr is built as an IT8790 from the chip model, EC base address
                        // and version of the H2RAM device just found. Without that device,
                        // m_ite879xMgr stays null on these boards.
                        this.m_ite879xMgr = new LowPinCount.ITE.IT87xxModel.IT8790(this.m_iteH2RamManager.ChipModel, this.m_iteH2RamManager.ECAddressMap.BaseAddress, this.m_iteH2RamManager.Version);
                    }
                }
                if (null == this.m_ite879xMgr)
                {
                    if (true == applyIT86XXFlag)
                    {
                        this.m_superioFinder.Find(false, out this.m_ite879xMgr);
                    }
                }

                // FanControlCount starts as m_iteMgr's ActualFanControlRegisterCount and grows by
                // m_ite879xMgr's FanControlRegisterCount when that manager exists. IsSupported
                // becomes true here, before the mapping tables are built. InitFanRelativeVariables
                // later overwrites both counts for every board it lists.
                this.FanControlCount = this.m_iteMgr.ActualFanControlRegisterCount;
                IsSupported = true;
                this.MaxPwmValue = this.m_iteMgr.MaxPwmValue;
                // FanTachometerInputCount is 0 from the constructor, so += works as an assignment
                // on the first call.
                this.FanTachometerInputCount += this.m_iteMgr.FanTachometerCount;
                if (null != this.m_ite879xMgr)
                {
                    this.FanControlCount += this.m_ite879xMgr.FanControlRegisterCount;
                    // H2RamFlag is true only when m_ite879xMgr exists and an H2RAM manager was
                    // found. In that case three more tachometer inputs are counted.
                    H2RamFlag = (null != this.m_iteH2RamManager);
                    if (true == H2RamFlag)
                    {
                        this.FanTachometerInputCount += 3;
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Inits the fan relative variables.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        protected virtual void InitFanRelativeVariables(MotherboardHealthIdentification healthid)
        {
            // Sets fixed control and tachometer counts per board. These override the counts
            // InitFanObjects derived from the chips, because InitObjects calls this last; unlisted
            // boards keep the derived counts. Only MHID_D001 has different values, 3 controls and
            // 4 tachometers, which makes RetrieveFanControlDisplayName4It8728 name control 0 "CPU
            // Fan" and control 2 "System Fan 2 & 3".
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                    this.FanControlCount = 7;
                    this.FanTachometerInputCount = 7;
                    break;
                case MotherboardHealthIdentification.MHID_A002:
                    this.FanControlCount = 6;
                    this.FanTachometerInputCount = 6;
                    break;
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                    this.FanControlCount = 5;
                    this.FanTachometerInputCount = 5;
                    break;
                case MotherboardHealthIdentification.MHID_F001:
                    this.FanControlCount = 4;
                    this.FanTachometerInputCount = 4;
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                    this.FanControlCount = 4;
                    this.FanTachometerInputCount = 4;
                    break;
                case MotherboardHealthIdentification.MHID_C002:
                    this.FanControlCount = 3;
                    this.FanTachometerInputCount = 3;
                    break;
                case MotherboardHealthIdentification.MHID_C003:
                    this.FanControlCount = 2;
                    this.FanTachometerInputCount = 2;
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    this.FanControlCount = 3;
                    this.FanTachometerInputCount = 4;
                    break;
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A004:
                case MotherboardHealthIdentification.MHID_A005:
                    this.FanControlCount = 5;
                    this.FanTachometerInputCount = 5;
                    break;
                case MotherboardHealthIdentification.MHID_E001:
                    this.FanControlCount = 2;
                    this.FanTachometerInputCount = 2;
                    break;
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                case MotherboardHealthIdentification.MHID_E00C:
                    this.FanControlCount = 3;
                    this.FanTachometerInputCount = 3;
                    break;
                case MotherboardHealthIdentification.MHID_E004:
                case MotherboardHealthIdentification.MHID_E00A:
                    this.FanControlCount = 4;
                    this.FanTachometerInputCount = 4;
                    break;
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E00B:
                case MotherboardHealthIdentification.MHID_E107:
                case MotherboardHealthIdentification.MHID_E10B:
                    this.FanControlCount = 5;
                    this.FanTachometerInputCount = 5;
                    break;
                case MotherboardHealthIdentification.MHID_E008:
                    this.FanControlCount = 7;
                    this.FanTachometerInputCount = 7;
                    break;
                case MotherboardHealthIdentification.MHID_E009:
                    this.FanControlCount = 6;
                    this.FanTachometerInputCount = 6;
                    break;
            }

        }

        /// <summary>
        /// Inits the fan control support table.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        protected virtual void InitFanControlSupportTable(MotherboardHealthIdentification healthid)
        {
            const int STATIC_COUNT = 3;
            // The list is created once and emptied on each call, so the flags always match the
            // current FanControlCount.
            if (null == this.m_fanControlEnableTable)
            {
                this.m_fanControlEnableTable = new List<bool>();
            }

            if (this.m_fanControlEnableTable.Count > 0)
            {
                this.m_fanControlEnableTable.Clear();
            }

            // With no controls, the table is left empty.
            if (0 == this.FanControlCount)
            {
                return;
            }
            for (int i = 0; i < this.FanControlCount; i++)
            {
                this.m_fanControlEnableTable.Add(true);
            }
            // On the boards that also search for the H2RAM device, the first STATIC_COUNT (3)
            // flags follow m_iteH2RamManager and the rest follow m_iteMgr. With 5 controls and no
            // H2RAM manager, the table becomes false, false, false, true, true.
            if ((MotherboardHealthIdentification.MHID_A001 == healthid)
                || (MotherboardHealthIdentification.MHID_A002 == healthid)
                || (MotherboardHealthIdentification.MHID_A003 == healthid)
                || (MotherboardHealthIdentification.MHID_A004 == healthid)
                || (MotherboardHealthIdentification.MHID_A005 == healthid)
                || (MotherboardHealthIdentification.MHID_E008 == healthid)
                || (MotherboardHealthIdentification.MHID_E009 == healthid)
                || (MotherboardHealthIdentification.MHID_E00B == healthid)
                )
            {
                if (null == this.m_iteH2RamManager)
                {
                    for (int i = 0; i < STATIC_COUNT; i++)
                    {
                        this.m_fanControlEnableTable[i] = false;
                    }
                }
                if (null == this.m_iteMgr)
                {
                    for (int i = STATIC_COUNT; i < this.m_fanControlEnableTable.Count; i++)
                    {
                        this.m_fanControlEnableTable[i] = false;
                    }
                }
            }
            else
            {
                // Other boards depend on m_iteMgr alone, so all flags are cleared when it is
                // missing.
                if (null == this.m_iteMgr)
                {
                    for (int i = 0; i < this.m_fanControlEnableTable.Count; i++)
                    {
                        this.m_fanControlEnableTable[i] = false;
                    }
                }
            }
        }
        /// <summary>
        /// Inits the fan mapping table.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        protected virtual void InitFanMappingTable(MotherboardHealthIdentification healthid)
        {
            FanControlOutputModeSelection fanControl3Sel = FanControlOutputModeSelection.Normal;
            FanControlOutputModeSelection fanControl4Sel = FanControlOutputModeSelection.Normal;
            FanControlOutputModeSelection fanControl5Sel = FanControlOutputModeSelection.Normal;
            // The table is reused and emptied first. Each Add appends one virtual control in
            // order, so its position is the virtual index and its first argument is the m_iteMgr
            // port that control is written to. For MHID_B001, virtual 2 maps to port 4 and virtual
            // 3 maps to port 2. Some entries also carry a FanSpeedControlModes value that
            // GetFanSpeedControlMode returns.
            if (null == this.m_virtual2PhysicalFanControlTable)
            {
                this.m_virtual2PhysicalFanControlTable = new VirtualToPhysicalIndexTableEx();
            }
            if (this.m_virtual2PhysicalFanControlTable.Count > 0)
            {
                this.m_virtual2PhysicalFanControlTable.Clear();
            }
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_A002:
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(4);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_F001:
                    // MHID_F001 chooses its first entry from the chip's current output mode
                    // selection. Only when fanControl3Sel is Normal and fanControl4Sel is
                    // SmartFanMode does virtual 0 map to port 1. In every other case it maps to
                    // port 0 in CpuFanSpeedControl mode. SetupFanSpeedControlMode4MHID_F001
                    // switches between these two.
                    RetrieveFanControlOutputModeSelection(out fanControl3Sel, out fanControl4Sel, out fanControl5Sel);
                    if ((FanControlOutputModeSelection.SmartFanMode == fanControl3Sel) && (FanControlOutputModeSelection.Normal == fanControl4Sel))
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(0, 1, FanSpeedControlModes.CpuFanSpeedControl);
                    }
                    else if ((FanControlOutputModeSelection.Normal == fanControl3Sel) && (FanControlOutputModeSelection.SmartFanMode == fanControl4Sel))
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(1);
                    }
                    else
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(0, 1, FanSpeedControlModes.CpuFanSpeedControl);
                    }
                    // The remaining MHID_F001 controls follow in a fixed order: ports 4, 2 and 3.
                    this.m_virtual2PhysicalFanControlTable.Add(4);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_C002:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    // MHID_D001 adds a fourth tachometer at port 3 with no matching control.
                    // RetrieveFanHardwareMonitorDatas4IT8728F reads it through FanTachometerCount.
                    this.m_virtual2PhysicalFanControlTable.AddFanTachometer(3);
                    break;
                case MotherboardHealthIdentification.MHID_C003:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A004:
                case MotherboardHealthIdentification.MHID_A005:
                    // The boards that search for the H2RAM device list only their ITE-side
                    // controls here. While H2RamFlag is set, indices below the H2RAM
                    // FanControlRegisterCount never reach this table.
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                case MotherboardHealthIdentification.MHID_E001:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_E004:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(4);
                    break;
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E107:
                case MotherboardHealthIdentification.MHID_E10B:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.CpuFanSpeedControl);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(4);
                    break;
                case MotherboardHealthIdentification.MHID_E008:
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_E009:
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_E00B:
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                case MotherboardHealthIdentification.MHID_E00A:
                    // MHID_E00A chooses its first entry the same way as MHID_F001, then adds ports
                    // 3, 2 and 4.
                    RetrieveFanControlOutputModeSelection(out fanControl3Sel, out fanControl4Sel, out fanControl5Sel);
                    if ((FanControlOutputModeSelection.SmartFanMode == fanControl3Sel) && (FanControlOutputModeSelection.Normal == fanControl4Sel))
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(0, 1, FanSpeedControlModes.CpuFanSpeedControl);
                    }
                    else if ((FanControlOutputModeSelection.Normal == fanControl3Sel) && (FanControlOutputModeSelection.SmartFanMode == fanControl4Sel))
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(1);
                    }
                    else
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(0, 1, FanSpeedControlModes.CpuFanSpeedControl);
                    }
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(4);
                    break;
                case MotherboardHealthIdentification.MHID_E00C:
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    // MHID_E00C fixes virtual 0 at port 0. Virtual 1 goes to port 1 in
                    // SystemFanSmartGuardianMode when fanControl4Sel is SmartFanMode, and
                    // otherwise to port 4 in CpuFanSpeedControl mode.
                    RetrieveFanControlOutputModeSelection(out fanControl3Sel, out fanControl4Sel, out fanControl5Sel);
                    if (FanControlOutputModeSelection.SmartFanMode == fanControl4Sel)
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(1, 1, FanSpeedControlModes.SystemFanSmartGuardianMode);
                    }
                    else
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(4, 1, FanSpeedControlModes.CpuFanSpeedControl);
                    }
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    break;
            }

            // An unlisted board leaves the table empty and throws NotSupportedException, which
            // ends construction with IsSupported false.
            if (0 == this.m_virtual2PhysicalFanControlTable.Count)
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Inits the temperature mapping table.
        /// </summary>
        /// <param name="healthid">The healthid.</param>
        protected virtual void InitTemperatureMappingTable(MotherboardHealthIdentification healthid)
        {
            // The list is created once and cleared on every call, so a rebuild never appends to
            // old entries.
            if (null == this.m_temperatureInputTable)
            {
                this.m_temperatureInputTable = new List<FanTemperatureInput>();
            }

            if (this.m_temperatureInputTable.Count > 0)
            {
                this.m_temperatureInputTable.Clear();
            }

            // Each position is the temperature input index reported by the chip, and each entry
            // names its source. Disable at position 1 marks a channel that the reading and naming
            // code below skip. Unlisted boards leave the list empty.
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Thermistor);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.MemoryTemperature);
                    break;
                case MotherboardHealthIdentification.MHID_B003:
                case MotherboardHealthIdentification.MHID_C001:
                case MotherboardHealthIdentification.MHID_C002:
                case MotherboardHealthIdentification.MHID_C003:
                case MotherboardHealthIdentification.MHID_D001:
                case MotherboardHealthIdentification.MHID_F001:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Thermistor);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Disable);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.MemoryTemperature);
                    break;
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A004:
                case MotherboardHealthIdentification.MHID_A005:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.OptSystin);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.MemoryTemperature);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Thermistor);
                    break;
                case MotherboardHealthIdentification.MHID_E001:
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                case MotherboardHealthIdentification.MHID_E004:
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E00A:
                case MotherboardHealthIdentification.MHID_E00C:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Thermistor);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Disable);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.MemoryTemperature);
                    break;
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E107:
                case MotherboardHealthIdentification.MHID_E10B:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Thermistor);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.MemoryTemperature);
                    break;
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.OptSystin);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.MemoryTemperature);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Thermistor);
                    break;
            }

            if (0 == this.m_temperatureInputTable.Count)
            {
                // No entry for the board means no temperature support, reported the same way as a
                // missing fan table.
                throw new NotSupportedException();
            }

            // TemperatureInputCount becomes the list size, for example 3 for MHID_A001 and 4 for
            // MHID_A003.
            this.TemperatureInputCount = this.m_temperatureInputTable.Count;
        }
        /// <summary>
        /// Retrieves the display name of the fan.
        /// </summary>
        /// <param name="healthid">The healthID.</param>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        protected virtual void RetrieveFanDisplayName(MotherboardHealthIdentification healthid, int fanControlIndex, out string pDisplayName)
        {
            // Chooses the naming scheme by board. The groups match RetrieveFanControlDisplayName
            // except for MHID_D001, which uses the tachometer names of
            // RetrieveFanDisplayName4It8728. Unlisted boards and NoSupport give an empty name.
            pDisplayName = string.Empty;
            if (MotherboardHealthIdentification.NoSupport == healthid)
            {
                return;
            }
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A004:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    this.RetrieveFanControlDisplayName(fanControlIndex, out pDisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_A005:
                    this.RetrieveFanControlDisplayName4MHID_A005(fanControlIndex, out pDisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_E107:
                case MotherboardHealthIdentification.MHID_E10B:
                    this.RetrieveFanControlDisplayName4MHID_E107(fanControlIndex, out pDisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                case MotherboardHealthIdentification.MHID_C002:
                case MotherboardHealthIdentification.MHID_C003:
                case MotherboardHealthIdentification.MHID_E001:
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                case MotherboardHealthIdentification.MHID_E004:
                case MotherboardHealthIdentification.MHID_E00A:
                case MotherboardHealthIdentification.MHID_E00C:
                case MotherboardHealthIdentification.MHID_F001:
                    this.RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    this.RetrieveFanDisplayName4It8728(fanControlIndex, out pDisplayName);
                    break;
            }
        }

        /// <summary>
        /// Retrieves the fan display name4 it8728.
        /// </summary>
        /// <param name="fanlIndex">Index of the fanl.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        protected virtual void RetrieveFanDisplayName4It8728(int fanlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
            // Fixed names by tachometer index: 0 is "CPU Fan", 1 to 3 are "System Fan n" with n
            // the index, 4 is "CPU OPT", and anything else is "Unknown Fan".
            switch (fanlIndex)
            {
                case 0:
                        pDisplayName = "CPU Fan";
                    break;
                case 1:
                case 2:
                case 3:
                        pDisplayName = string.Format("System Fan {0}", fanlIndex);
                    break;
                case 4:
                        pDisplayName = "CPU OPT";
                    break;
                default:
                    pDisplayName = "Unknown Fan";
                    break;
            }
        }
        /// <summary>
        /// Retrieves the display name of the fan control.
        /// </summary>
        /// <param name="healthid">The healthID.</param>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        protected virtual void RetrieveFanControlDisplayName(MotherboardHealthIdentification healthid, int fanControlIndex, out string pDisplayName)
        {
            // Same grouping as RetrieveFanDisplayName, except that MHID_D001 uses the control
            // names of RetrieveFanControlDisplayName4It8728.
            pDisplayName = string.Empty;
            if (MotherboardHealthIdentification.NoSupport == healthid)
            {
                return;
            }
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A004:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    this.RetrieveFanControlDisplayName(fanControlIndex, out pDisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_A005:
                    this.RetrieveFanControlDisplayName4MHID_A005(fanControlIndex, out pDisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_E107:
                case MotherboardHealthIdentification.MHID_E10B:
                    this.RetrieveFanControlDisplayName4MHID_E107(fanControlIndex, out pDisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                case MotherboardHealthIdentification.MHID_C002:
                case MotherboardHealthIdentification.MHID_C003:
                case MotherboardHealthIdentification.MHID_E001:
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                case MotherboardHealthIdentification.MHID_E004:
                case MotherboardHealthIdentification.MHID_E00A:
                case MotherboardHealthIdentification.MHID_E00C:
                case MotherboardHealthIdentification.MHID_F001:
                    this.RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    this.RetrieveFanControlDisplayName4It8728(fanControlIndex, out pDisplayName);
                    break;
            }
        }

        /// <summary>
        /// Retrieves the display name of the fan control.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        /// <remarks>
        /// [0] is CPU FAN
        /// [1] is CPU OPT
        /// [2+] is System fan
        /// </remarks>
        protected virtual void RetrieveFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            int physicalIndex = 0;
            pDisplayName = string.Empty;
            // Index 1 is taken by CPU OPT, so system fans are numbered as the index minus one:
            // index 2 gives "System Fan 1" and index 4 gives "System Fan 3".
            switch (fanControlIndex)
            {
                case 0:
                    pDisplayName = "CPU Fan";
                    break;
                case 1:
                    pDisplayName = "CPU OPT";
                    break;
                default:
                    physicalIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0}", physicalIndex);
                    break;
            }
        }
        /// <summary>
        /// Retrieves the display name of the fan control4 MHID_A005.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        /// <remarks>
        /// [0] CPU FAN
        /// [1] CPU OPT PUMP
        /// [2] System 1
        /// [3] System 2
        /// [4] System 3 PUMP
        /// </remarks>
        protected virtual void RetrieveFanControlDisplayName4MHID_A005(int fanControlIndex, out string pDisplayName)
        {
            int physicalIndex = 0;
            pDisplayName = string.Empty;
            // Index 4 gives "System Fan 3 Pump". Other indices from 2 up give "System Fan" plus
            // the index minus one; for example, 3 gives "System Fan 2".
            switch (fanControlIndex)
            {
                case 0:
                    pDisplayName = "CPU Fan";
                    break;
                case 1:
                    pDisplayName = "CPU OPT Pump";
                    break;
                case 4:
                    physicalIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0} Pump", physicalIndex);
                    break;
                default:
                    physicalIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0}", physicalIndex);
                    break;
            }
        }
        /// <summary>
        /// Retrieves the display name of the fan control4 MHID_E107.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        /// <remarks>
        /// [0] CPU FAN
        /// [1] CPU OPT PUMP
        /// [2] System 1
        /// [3] System 2 PUMP
        /// </remarks>
        protected virtual void RetrieveFanControlDisplayName4MHID_E107(int fanControlIndex, out string pDisplayName)
        {
            int physicalIndex = 0;
            pDisplayName = string.Empty;
            // Index 3 gives "System Fan 2 Pump", index 2 gives "System Fan 1", and index 4 gives
            // "System Fan 3".
            switch (fanControlIndex)
            {
                case 0:
                    pDisplayName = "CPU Fan";
                    break;
                case 1:
                    pDisplayName = "CPU OPT Pump";
                    break;
                case 3:
                    physicalIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0} Pump", physicalIndex);
                    break;
                default:
                    physicalIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0}", physicalIndex);
                    break;
            }
        }

        /// <summary>
        /// Retrieves the display name of the fan control4 NonProcessorOption.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        /// <remarks>
        /// [0] is CPU FAN
        /// [1+] is System fan
        /// </remarks>
        protected virtual void RetrieveFanControlDisplayName4NonProcessorOption(int fanControlIndex, out string pDisplayName)
        {
            int physicalIndex = 0;
            pDisplayName = string.Empty;
            // With no CPU OPT entry, the index is used unchanged, so index 2 gives "System Fan 2".
            if (0 == fanControlIndex)
            {
                pDisplayName = "CPU Fan";                
                return;
            }
            physicalIndex = fanControlIndex ;
            pDisplayName = string.Format("System Fan {0}", physicalIndex);
        }
        /// <summary>
        /// Retrieves the display name of the fan control4 it8728.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        protected virtual void RetrieveFanControlDisplayName4It8728(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
            // Names depend on FanTachometerInputCount. Control 0 is "CPU Fan & OPT" only when that
            // count is exactly 5, and control 2 is "System Fan 2 & 3" when it is 4 or more.
            // Indices past 2 all get "System Fan".
            switch (fanControlIndex)
            {
                case 0:
                    if(this.FanTachometerInputCount!=5)
                        pDisplayName = "CPU Fan";
                    else
                        pDisplayName = "CPU Fan & OPT"; 
                    break;
                case 1:
                    pDisplayName = "System Fan 1";
                    break;
                case 2:
                    pDisplayName = (this.FanTachometerInputCount < 4) ? "System Fan 2" : "System Fan 2 & 3";
                    break;
                default:
                    pDisplayName = "System Fan";
                    break;
            }
        }
        /// <summary>
        /// Retrieves the temperature hardware monitor datas.
        /// </summary>
        /// <param name="pTemperatureDatas">The p temperature datas.</param>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            List<float> oSelectDatas = new List<float>();
            if (false == this.IsSupported)
            {
                return;
            }

            // A null list is left null, and an unsupported instance leaves the list uncleared.
            // Otherwise the list is cleared before refilling.
            if (null == pTemperatureDatas)
            {
                return;
            }
            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }
            try
            {
                if ((null != m_iteMgr) && (null != m_ite879xMgr))
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref oSelectDatas);

                    // m_iteMgr's readings are copied up to Count - 1. Positions 1 and 2 are copied
                    // only when the temperature table has a non-Disable entry there. With the
                    // table Thermistor, Disable, MemoryTemperature and five chip readings,
                    // readings 0, 2 and 3 are kept.
                    for (int i = 0; i < oSelectDatas.Count - 1; i++)
                    {
                        if ((1 != i) && (2 != i))
                        {
                            pTemperatureDatas.Add(oSelectDatas[i]);
                        }
                        else  //i = 1 and 2
                        {     /* for some platform, they will use CH1 and CH2 thermistor */
                            if (i < m_temperatureInputTable.Count)
                            {
                                if (FanTemperatureInput.Disable != m_temperatureInputTable[i])
                                {
                                    pTemperatureDatas.Add(oSelectDatas[i]);
                                }
                            }
                        }
                    }

                    // m_ite879xMgr's readings are appended after m_iteMgr's, and only when it
                    // returned any: two entries on the boards that search for the H2RAM device,
                    // one entry elsewhere.
                    this.m_ite879xMgr.Update();
                    this.m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref oSelectDatas);
                    switch (this.HealthNumber)
                    {
                        case MotherboardHealthIdentification.MHID_A003:
                        case MotherboardHealthIdentification.MHID_A004:
                        case MotherboardHealthIdentification.MHID_A005:
                        case MotherboardHealthIdentification.MHID_E008:
                        case MotherboardHealthIdentification.MHID_E009:
                        case MotherboardHealthIdentification.MHID_E00B:
                            if (oSelectDatas.Count > 0)
                            {
                                if (null != this.m_ite879xMgr)
                                {
                                    pTemperatureDatas.Add(oSelectDatas[0]);
                                    pTemperatureDatas.Add(oSelectDatas[1]);
                                }
                                else
                                {
                                    pTemperatureDatas.Add(oSelectDatas[0]);
                                    pTemperatureDatas.Add(oSelectDatas[2]);
                                }
                            }
                            break;

                        default:
                            if (oSelectDatas.Count > 0)
                            {
                                pTemperatureDatas.Add(oSelectDatas[0]);
                            }
                            break;
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref oSelectDatas);

                    // With one chip, each table position is read at the same position of
                    // m_iteMgr's list, except position 1 when the table marks it Disable. For
                    // Thermistor, Disable, MemoryTemperature, the result holds readings 0 and 2.
                    for (int i = 0; i < m_temperatureInputTable.Count; i++)
                    {
                        if ((1 != i) || (FanTemperatureInput.Disable != m_temperatureInputTable[i]))
                        {
                            pTemperatureDatas.Add(oSelectDatas[i]);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the temperature hardware monitor datas ex.
        /// </summary>
        /// <param name="pTemperatureDatas">The p temperature datas.</param>
        protected virtual void RetrieveTemperatureHardwareMonitorDatasEx(ref List<float> pTemperatureDatas)
        {
            // Uses the same single-chip selection as RetrieveTemperatureHardwareMonitorDatas, but
            // without the IsSupported check, the try, or the second chip. m_iteMgr and the
            // temperature table must therefore already exist.
            if (null == pTemperatureDatas)
            {
                return;
            }
            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }
            List<float> oSelectDatas = new List<float>();

            this.m_iteMgr.Update();
            this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref oSelectDatas);

            for (int i = 0; i < m_temperatureInputTable.Count; i++)
            {
                if ((1 != i) || (FanTemperatureInput.Disable != m_temperatureInputTable[i]))
                {
                    pTemperatureDatas.Add(oSelectDatas[i]);
                }
            }
        }
        /// <summary>
        /// Retrieves the display name of the temperature.
        /// </summary>
        /// <param name="temperatureIndex">Index of the temperature.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        protected virtual void RetrieveTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            int tmpArrIndex = 0;
            pDisplayName = string.Empty;
            // An empty table, or an index at or past its size, leaves the name empty.
            if (0 == m_temperatureInputTable.Count)
            {
                return;
            }

            if (temperatureIndex >= m_temperatureInputTable.Count)
            {
                return;
            }
            tmpArrIndex = temperatureIndex;
            // On a table whose position 1 is Disable, index 1 moves to position 2. This matches
            // the compacted reading list, so with Thermistor, Disable, MemoryTemperature, index 1
            // is named "MemoryTemperature". The name is the enum member's name.
            if ((1 == temperatureIndex) && (FanTemperatureInput.Disable == m_temperatureInputTable[temperatureIndex]))
            {
                tmpArrIndex++;
            }
            pDisplayName = m_temperatureInputTable[tmpArrIndex].ToString();
        }

        /// <summary>
        /// Retrieves the fan temperature input selection.
        /// </summary>
        /// <param name="temperatureInputIndex">Index of the temperature input.</param>
        /// <param name="pTemperatureInputSelection">The temperature input selection.</param>
        /// <returns></returns>
        protected virtual void RetrieveFanTemperatureInputFromTable(int temperatureInputIndex, out FanTemperatureInput pTemperatureInputSelection)
        {
            // A missing table, or any index outside it, gives Disable.
            pTemperatureInputSelection = FanTemperatureInput.Disable;
            if (null == m_temperatureInputTable)
            {
                return;
            }

            if (0 > temperatureInputIndex)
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
        /// Retrieves the fan hardware monitor datas.
        /// </summary>
        /// <param name="pFanSpeeds">The p fan speeds.</param>
        protected virtual void RetrieveFanHardwareMonitorDatas(ref List<float> pFanSpeeds)
        {
            int physicalIndex = 0;
            float fanSpeed = 0;
            List<float> oSelectDatas = new List<float>();
            if (null == pFanSpeeds)
            {
                return;
            }
            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }
            try
            {
                // With H2RAM, the list starts with the first FanTachometerCount readings of
                // m_ite879xMgr, using the count from m_iteH2RamManager. It then gets one reading
                // per mapping-table entry from m_iteMgr, through the tachometer map.
                if (true == H2RamFlag)
                {
                    this.m_ite879xMgr.Update();
                    this.m_ite879xMgr.GetFanHardwareMonitorDatas(ref oSelectDatas);
                    for (int i = 0; i < this.m_iteH2RamManager.FanTachometerCount; i++)
                    {
                        pFanSpeeds.Add(oSelectDatas[i]);
                    }
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref oSelectDatas);

                    for (int i = 0; i < this.m_virtual2PhysicalFanControlTable.Count; i++)
                    {
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(i);
                        fanSpeed = oSelectDatas[physicalIndex];
                        pFanSpeeds.Add(fanSpeed);
                    }
                }
                else if (ChipModels.IT8728F == this.m_iteMgr.ChipModel)
                {
                    RetrieveFanHardwareMonitorDatas4IT8728F(ref pFanSpeeds);
                }
                else
                {
                    RetrieveFanHardwareMonitorDatas4IT8620E(ref pFanSpeeds);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the fan hardware monitor datas4 it8728 f.
        /// </summary>
        /// <param name="pFanSpeeds">The p fan speeds.</param>
        protected virtual void RetrieveFanHardwareMonitorDatas4IT8728F(ref List<float> pFanSpeeds)
        {
            int physicalIndex = 0;
            float fanSpeed = 0;
            List<float> oSelectDatas = new List<float>();

            if (null == pFanSpeeds)
            {
                return;
            }
            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }
            try
            {
                this.m_iteMgr.Update();
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref oSelectDatas);

                // An empty chip list returns an empty result instead of a list of zeros.
                if (0 == oSelectDatas.Count)
                {
                    return;
                }

                // Walks the table's FanTachometerCount, which also counts AddFanTachometer entries
                // such as MHID_D001's port 3. The result therefore has one entry per tachometer
                // entry, not one per control.
                for (int i = 0; i < this.m_virtual2PhysicalFanControlTable.FanTachometerCount; i++)
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(i);
                    // for platforms without this tachometer, use 0 instead.
                    if (physicalIndex >= oSelectDatas.Count)
                    {
                        pFanSpeeds.Add(0);
                        continue;
                    }
                    fanSpeed = oSelectDatas[physicalIndex];
                    pFanSpeeds.Add(fanSpeed);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the fan hardware monitor datas4 it8620 e.
        /// </summary>
        /// <param name="pFanSpeeds">The p fan speeds.</param>
        protected virtual void RetrieveFanHardwareMonitorDatas4IT8620E(ref List<float> pFanSpeeds)
        {
            int physicalIndex = 0;
            float fanSpeed = 0;
            List<float> oSelectDatas = new List<float>();
            if (null == pFanSpeeds)
            {
                return;
            }
            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }
            try
            {
                this.m_iteMgr.Update();
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref oSelectDatas);

                if (0 == oSelectDatas.Count)
                {
                    return;
                }

                // Walks the table's Count of control entries and reads each entry's tachometer
                // position without a bounds check. A position past the chip's list throws, and the
                // exception is rethrown to the caller.
                for (int i = 0; i < this.m_virtual2PhysicalFanControlTable.Count; i++)
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(i);
                    fanSpeed = oSelectDatas[physicalIndex];
                    pFanSpeeds.Add(fanSpeed);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Setups the fan speed control mode.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newMode">The new mode.</param>
        private void SetupFanSpeedControlMode(MotherboardHealthIdentification healthNumber, int fanControlIndex, FanSpeedControlModes newMode)
        {
            // Mode switching applies only without H2RAM. MHID_E00A and MHID_F001 share one routine
            // and MHID_E00C has its own; other boards are left unchanged.
            if (true == this.H2RamFlag)
            {
                return;
            }
            switch (healthNumber)
            {
                case MotherboardHealthIdentification.MHID_E00A:
                case MotherboardHealthIdentification.MHID_F001:
                    this.SetupFanSpeedControlMode4MHID_F001(fanControlIndex, newMode);
                    break;
                case MotherboardHealthIdentification.MHID_E00C:
                    this.SetupFanSpeedControlMode4MHID_E00C(fanControlIndex, newMode);
                    break;
            }
        }

        /// <summary>
        /// Setups the fan speed control mode4 MHID_F001.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newMode">The new mode.</param>
        private void SetupFanSpeedControlMode4MHID_F001(int fanControlIndex, FanSpeedControlModes newMode)
        {
            // Only control 0 switches. For CpuFanSpeedControl, port 1 receives a freshly
            // constructed config, virtual 0 points at port 0, and the selection is SmartFanMode,
            // Normal, SmartFanMode. For other modes, port 0 receives the fresh config, virtual 0
            // moves to port 1, and the first two arguments swap. These pairs match what
            // InitFanMappingTable tests on fanControl3Sel and fanControl4Sel.
            if (0 < fanControlIndex)
            {
                return;
            }
            if (null == this.m_iteMgr)
            {
                return;
            }
            SmartGuardianFanConfig oSmartGuardianFanConfig = new SmartGuardianFanConfig();
            if (FanSpeedControlModes.CpuFanSpeedControl == newMode)
            {
                this.m_iteMgr.SetFanSmartGuardianConfig(1, oSmartGuardianFanConfig);
                this.m_virtual2PhysicalFanControlTable.ChangeFanControlIndex(fanControlIndex, 0, 1, newMode);
                this.UpdateFanControlOutputModeSelection(FanControlOutputModeSelection.SmartFanMode, FanControlOutputModeSelection.Normal, FanControlOutputModeSelection.SmartFanMode);
            }
            else
            {
                this.m_iteMgr.SetFanSmartGuardianConfig(0, oSmartGuardianFanConfig);
                this.m_virtual2PhysicalFanControlTable.ChangeFanControlIndex(fanControlIndex, 1, 1, newMode);
                this.UpdateFanControlOutputModeSelection(FanControlOutputModeSelection.Normal, FanControlOutputModeSelection.SmartFanMode, FanControlOutputModeSelection.SmartFanMode);
            }
        }
        /// <summary>
        /// Setups the fan speed control mode4 MHID_E00 c.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newMode">The new mode.</param>
        private void SetupFanSpeedControlMode4MHID_E00C(int fanControlIndex, FanSpeedControlModes newMode)
        {
            // Only control 1 switches. CpuFanSpeedControl writes a freshly constructed config to
            // port 1, points virtual 1 at port 4, and passes Normal as the second selection
            // argument. The other mode writes the fresh config to port 4, points virtual 1 at port
            // 1, and passes SmartFanMode for all three. InitFanMappingTable tests fanControl4Sel
            // the same way for MHID_E00C.
            if (1 != fanControlIndex)
            {
                return;
            }
            if (null == this.m_iteMgr)
            {
                return;
            }
            SmartGuardianFanConfig oSmartGuardianFanConfig = new SmartGuardianFanConfig();
            if (FanSpeedControlModes.CpuFanSpeedControl == newMode)
            {
                this.m_iteMgr.SetFanSmartGuardianConfig(1, oSmartGuardianFanConfig);
                this.m_virtual2PhysicalFanControlTable.ChangeFanControlIndex(fanControlIndex, 4, 1, newMode);
                UpdateFanControlOutputModeSelection(FanControlOutputModeSelection.SmartFanMode, FanControlOutputModeSelection.Normal, FanControlOutputModeSelection.SmartFanMode);
            }
            else
            {
                this.m_iteMgr.SetFanSmartGuardianConfig(4, oSmartGuardianFanConfig);
                this.m_virtual2PhysicalFanControlTable.ChangeFanControlIndex(fanControlIndex, 1, 1, newMode);
                UpdateFanControlOutputModeSelection(FanControlOutputModeSelection.SmartFanMode, FanControlOutputModeSelection.SmartFanMode, FanControlOutputModeSelection.SmartFanMode);
            }
        }
        /// <summary>
        /// Writes the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="slopeIndex">Index of the slope.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        private void WriteProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Does nothing without m_iteMgr. IT8620E and IT8628E get the writer that accepts ports
            // 0 to 5; IT8728F and every other model get the one that accepts 0 to 3.
            if (null == this.m_iteMgr)
            {
                return;
            }
            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    WriteProtectValue2it8620(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
                case ChipModels.IT8728F:
                default:
                    WriteProtectValue2it8728(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
            }


        }
        /// <summary>
        /// Writes the protect value2it8728.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="slopeIndex">Index of the slope.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        private void WriteProtectValue2it8728(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalIndex = 0;
            SmartGuardianFanConfig tempConfig = null;
            SmartGuardianFanConfig tempSmartGuardianFanConfig = null;

            // Ports above 3 are ignored without an error. Before the write, the port's fan control
            // output mode is enabled if CheckEnableFanControlOutputMode reports it off.
            if (fanControlIndex > 3)
            {
                return;
            }
            try
            {
                physicalIndex = fanControlIndex;
                if (false == CheckEnableFanControlOutputMode(physicalIndex))
                {
                    EnableFanControlOutputMode(physicalIndex, true);
                }
                // With UsingExtendedTemperature, RetrieveProtectValueForExtendedTemperature
                // converts the chosen slope entry into a new config, and that config is written.
                // Otherwise the entry itself is passed to the chip.
                if (true == UsingExtendedTemperature)
                {
                    tempSmartGuardianFanConfig = new SmartGuardianFanConfig();
                    // slopeIndex must be a valid position in the collection. The calling
                    // SetProtectValue overload without bCalibrateMode checks this; the other
                    // overload does not.
                    tempConfig = smartGuardianFanConfigs[slopeIndex];
                    RetrieveProtectValueForExtendedTemperature(ref tempConfig, ref tempSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, tempSmartGuardianFanConfig);
                }
                else
                {
                    tempSmartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, tempSmartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Writes the protect value2it8620.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="slopeIndex">Index of the slope.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        private void WriteProtectValue2it8620(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalIndex = 0;
            SmartGuardianFanConfig tempConfig = null;
            SmartGuardianFanConfig tempSmartGuardianFanConfig = null;

            // Same as the IT8728 writer except that ports up to 5 are accepted; higher ports are
            // ignored without an error.
            if (fanControlIndex > 5)
            {
                return;
            }
            try
            {
                physicalIndex = fanControlIndex;
                if (false == CheckEnableFanControlOutputMode(physicalIndex))
                {
                    EnableFanControlOutputMode(physicalIndex, true);
                }

                if (true == UsingExtendedTemperature)
                {
                    tempSmartGuardianFanConfig = new SmartGuardianFanConfig();
                    tempConfig = smartGuardianFanConfigs[slopeIndex];
                    RetrieveProtectValueForExtendedTemperature(ref tempConfig, ref tempSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, tempSmartGuardianFanConfig);
                }
                else
                {
                    tempSmartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, tempSmartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Writes the protect value.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="smartGuardianFanConfig">The smartGuardianFanConfig.</param>
        private void WriteProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            // Single-config counterpart of the collection dispatcher, with the same split by chip
            // model.
            if (null == this.m_iteMgr)
            {
                return;
            }
            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    WriteProtectValue2it8620(fanControlIndex, ref smartGuardianFanConfig);
                    break;
                case ChipModels.IT8728F:
                default:
                    WriteProtectValue2it8728(fanControlIndex, ref smartGuardianFanConfig);
                    break;
            }

        }
        /// <summary>
        /// Writes the protect value2it8728.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="smartGuardianFanConfig">The smart guardian fan config.</param>
        private void WriteProtectValue2it8728(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int physicalIndex = 0;
            SmartGuardianFanConfig tempConfig = null;

            // Same port limit of 3 and the same enable step as the collection version. The
            // caller's config is written directly unless UsingExtendedTemperature calls for the
            // converted copy.
            if (fanControlIndex > 3)
            {
                return;
            }
            try
            {
                physicalIndex = fanControlIndex;
                if (false == CheckEnableFanControlOutputMode(physicalIndex))
                {
                    EnableFanControlOutputMode(physicalIndex, true);
                }

                if (true == UsingExtendedTemperature)
                {
                    tempConfig = new SmartGuardianFanConfig();
                    RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref tempConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, tempConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Writes the protect value2it8620.
        /// </summary>
        /// <param name="fanControlIndex">The fan control index.</param>
        /// <param name="smartGuardianFanConfig">The smart guardian fan config.</param>
        private void WriteProtectValue2it8620(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int physicalIndex = 0;
            SmartGuardianFanConfig tempConfig = null;

            // Port limit of 5; otherwise identical to the single-config IT8728 writer.
            if (fanControlIndex > 5)
            {
                return;
            }
            try
            {
                physicalIndex = fanControlIndex;
                if (false == CheckEnableFanControlOutputMode(physicalIndex))
                {
                    EnableFanControlOutputMode(physicalIndex, true);
                }

                if (true == UsingExtendedTemperature)
                {
                    tempConfig = new SmartGuardianFanConfig();
                    RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref tempConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, tempConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Inits the objects.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <param name="oIT87XXFinder">The o it87 x finder.</param>
        private void InitObjects(MotherboardHealthIdentification healthNumber, IT8XXXFinder oIT87XXFinder)
        {

            // The steps below run in a fixed order. HealthNumber is saved first. InitFanObjects
            // then finds the chips and sets IsSupported, and the two mapping tables follow,
            // throwing NotSupportedException for unlisted boards. InitFanRelativeVariables runs
            // last, so its per-board counts replace the ones derived from the chips.
            if (null == this.m_mbHealthIdentifier)
            {
                this.m_mbHealthIdentifier = MotherboardHealthIdentifier.Instance;
            }

            // An unsupported health value returns before any state changes, leaving HealthNumber
            // as NoSupport and IsSupported false, as set by the constructor.
            if (true != this.m_mbHealthIdentifier.IsSupport(healthNumber))
            {
                return;
            }

            /* load the fans interface */
            if (null == this.m_superioFinder)
            {
                // An injected finder is used when one is given, otherwise the shared IT8XXXFinder
                // instance. A finder that is already present is kept.
                if (null != oIT87XXFinder)
                {
                    this.m_superioFinder = oIT87XXFinder;
                }
                else
                {
                    this.m_superioFinder = IT8XXXFinder.Instance;
                }
            }
            /* save the Health ID */
            HealthNumber = healthNumber;

            /* init Fan Objects */
            this.InitFanObjects(HealthNumber);
            /* init fan mapping table */
            this.InitFanMappingTable(HealthNumber);
            /* init the temperature mapping table */
            this.InitTemperatureMappingTable(HealthNumber);
            /* init fan relative variables */
            this.InitFanRelativeVariables(HealthNumber);
        }

        /// <summary>
        /// Patches the temperature input selection.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <param name="sourceInputSelection">The source input selection.</param>
        /// <param name="destinationInputSelection">The destination input selection.</param>
        private void PatchTemperatureInputSelection(MotherboardHealthIdentification healthNumber, FanTemperatureInput sourceInputSelection, ref FanTemperatureInput destinationInputSelection)
        {
            // On the boards whose temperature table lists OptSystin first and Thermistor last, a
            // Thermistor selection read from the chip is reported as OptSystin. Every other value,
            // and every other board, passes through unchanged.
            switch (healthNumber)
            {
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_A004:
                case MotherboardHealthIdentification.MHID_A005:
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    if (FanTemperatureInput.Thermistor == sourceInputSelection)
                    {
                        destinationInputSelection = FanTemperatureInput.OptSystin;
                    }
                    else
                    {
                        destinationInputSelection = sourceInputSelection;
                    }
                    break;
                default:
                    destinationInputSelection = sourceInputSelection;
                    break;

            }
        }

        /// <summary>
        /// Patches the temperature input selection4 h2 ram.
        /// </summary>
        /// <param name="healthNumber">The health number.</param>
        /// <param name="sourceInputSelection">The source input selection.</param>
        /// <param name="destinationInputSelection">The destination input selection.</param>
        private void PatchTemperatureInputSelection4H2Ram(MotherboardHealthIdentification healthNumber, FanTemperatureInput sourceInputSelection, ref FanTemperatureInput destinationInputSelection)
        {
            // Passes the selection through unchanged for every board; healthNumber is not
            // consulted.
            destinationInputSelection = sourceInputSelection;
        }
    }
}
