/*
 * Reads and sets fan curves, fan speeds and temperatures for boards chosen by a motherboard health
 * ID. The work is split between an IT87XX-family manager (m_iteMgr) and, on some boards, an H2RAM
 * smart-fan manager plus an IT8790 object built from it. The constructor resolves the ID and runs
 * InitObjects, which finds the chips, builds the virtual-to-physical fan control table and the
 * temperature input table, then fixes the per-board counts; a failure there leaves IsSupported
 * false. When H2RamFlag is set, public indices below the H2RAM manager's register or tachometer
 * count go to that manager, and higher ones are shifted down by that count and mapped through the
 * table to m_iteMgr; otherwise every index goes through the table. Display names, temperature
 * lists and mode switching are then chosen per health ID.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Norrano.EnvironmentControl.LowPinCount;

    /// <summary>
    /// Relies on m_iteMgr, MaxSlopeCount, UsingExtendedTemperature and the helper methods inherited
    /// from FanCooler. The fan-control methods assume the constructor got through InitObjects,
    /// because the mapping table and the temperature table are only created there.
    /// </summary>
    internal class FanRegulatorEx2 : FanCooler
    {
        #region Constants and Fields

        private const int VAL_MAX_EC_FANCONTROL = 3;
        /// <summary>
        /// One flag per fan control channel, filled only by InitFanControlSupportTable; a false
        /// entry marks a channel whose backing chip was not found.
        /// </summary>
        private List<Boolean> m_fanControlEnableTable = null;
        /// <summary>
        /// Created on demand by the constructor or by InitObjects; it detects the board ID and
        /// checks it with IsSupport before any chip is searched for.
        /// </summary>
        private MotherboardHealthIdentifier m_mbHealthIdentifier = null;
        /// <summary>
        /// H2RAM smart-fan manager, non-null only when InitFanObjects looked for it and found it.
        /// Its FanControlRegisterCount and FanTachometerCount set how many of the lowest public
        /// indices it owns.
        /// </summary>
        private ITH2RamSmartFan m_h2ramMgr = null;
        /// <summary>
        /// Built from the H2RAM manager's chip, base address, GPIO address and version. When it
        /// exists, it is read instead of m_h2ramMgr for H2RAM-side fan speeds and temperatures.
        /// </summary>
        private IT87XX m_ite879xMgr = null;
        /// <summary>
        /// Temperature input kind per sensor slot on this board. Its Count becomes
        /// TemperatureCount, and an Unknown entry at position 1 makes that slot be skipped by the
        /// data and name lookups.
        /// </summary>
        private List<FanTemperatureInput> m_temperatureInputTable = null;
        /// <summary>
        /// Maps virtual fan control positions (after any H2RAM offset) to physical channels and
        /// tachometers of m_iteMgr, and keeps a speed control mode with each entry.
        /// </summary>
        private VirtualToPhysicalIndexTableEx m_virtual2PhysicalFanControlTable = null;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Passing MHID_Unknown makes the other constructor detect the board ID from the hardware.
        /// </summary>
        public FanRegulatorEx2()
            : this(MotherboardHealthIdentification.MHID_Unknown)
        {
        }

        /// <summary>
        /// Resets all counts and flags before initializing, so a failed init leaves a consistent
        /// unsupported object. Initialization errors never escape the constructor, because
        /// InitObjects is wrapped in a catch that clears IsSupported.
        /// </summary>
        public FanRegulatorEx2(MotherboardHealthIdentification healthid)
        {
            MotherboardHealthIdentification healthNumber = MotherboardHealthIdentification.MHID_Unknown;

            IsSupported = false;
            H2RamFlag = false;
            FanControlCount = 0;
            FanCount = 0;
            TemperatureCount = 0;
            UsingExtendedTemperature = false;
            MaxSlopeCount = 3; // IT8620/IT8628
            HealthNumber = MotherboardHealthIdentification.MHID_Unknown;
            // Only an unknown ID triggers detection. Any other value is taken as given and goes
            // straight to InitObjects, which still checks it with IsSupport.
            if (healthid == MotherboardHealthIdentification.MHID_Unknown)
            {
                if (m_mbHealthIdentifier == null)
                {
                    m_mbHealthIdentifier = new MotherboardHealthIdentifier();
                }

                // Retrieve Motherboard Health No.
                m_mbHealthIdentifier.GetGroupNumber(out healthNumber);
            }
            else
            {
                healthNumber = healthid;
            }

            //
            // Initialize 
            //
            try
            {
                // InitFanObjects sets IsSupported to true partway through. If a later step, such
                // as InitFanMappingTable, throws NotSupportedException, this catch sets it back to
                // false.
                InitObjects(healthNumber);
            }
            catch
            {
                IsSupported = false;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// H2RamMediator(VE086) Enabled Flag
        /// </summary>
        public Boolean H2RamFlag { get; protected set; }

        /// <summary>
        /// Motherboard Health ID
        /// </summary>
        public MotherboardHealthIdentification HealthNumber { get; protected set; }

        #endregion

        /// <summary>
        /// Set the Fan Speed control setting.
        /// </summary>
        /// <param name="fanControlIndex">Fan Control Register Index</param>
        /// <param name="smartGuardianFanConfigs">Fan Setting</param>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Delegates with slope index 0, so the first entry of the collection is the one
            // written to a non-H2RAM channel.
            this.SetProtectValue(fanControlIndex, 0, ref smartGuardianFanConfigs);
        }

        /// <summary>
        /// Set the Fan Speed control Protect setting.
        /// </summary>
        /// <param name="fanControlIndex">Fan Control Register Index</param>
        /// <param name="slopeIndex">Slope Index</param>
        /// <param name="smartGuardianFanConfigs">Fan Setting</param>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Validates the index, requires a non-empty collection and a slopeIndex inside it,
            // then routes the write. Example with H2RamFlag set and a FanControlRegisterCount of
            // 3: index 1 hands the whole collection to the H2RAM manager, while index 4 becomes
            // table position 1 and the entry at slopeIndex goes to the mapped m_iteMgr channel.
            int physicalIndex = 0;
            int fanControlIndex0 = 0;

            // Validate Parameters
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // An empty collection, or a slopeIndex past its end, would otherwise only fail at the
            // list indexer inside WriteProtectValue2it8620, so both are rejected before any
            // hardware write.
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
                // H2RAM channels occupy the lowest public indices, so comparing with
                // FanControlRegisterCount decides which device owns the request.
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        physicalIndex = fanControlIndex;
                        // The H2RAM manager receives the entire collection; slopeIndex is not used
                        // on this path.
                        this.m_h2ramMgr.SetFanSmartGuardianConfig(physicalIndex, ref smartGuardianFanConfigs);
                    }
                    else
                    {
                        // Subtracting the H2RAM count turns the public index into a position in
                        // the virtual table, which only describes m_iteMgr channels.
                        fanControlIndex0 = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex0);
                        this.WriteProtectValue2it8620(physicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    // Without H2RAM, public indices start directly at position 0 of the virtual
                    // table.
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.WriteProtectValue2it8620(physicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Delegates with slope index 0.
            this.SetProtectValue(fanControlIndex, 0, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        public override void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Routes writes the same way as the overload without the flag. On an H2RAM channel, a
            // true bCalibrateMode resets the H2RAM calibration PWM instead of writing the
            // collection; on m_iteMgr channels the flag has no effect. Only fanControlIndex is
            // checked here, so a slopeIndex past the collection surfaces as the list indexer's
            // exception in WriteProtectValue2it8620.
            int physicalIndex = 0;
            int fanControlIndex0 = 0;

            // Validate Parameters
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        physicalIndex = fanControlIndex;

                        // ResetCalibrationPwm takes no index, so it acts on the H2RAM side as a
                        // whole rather than on physicalIndex.
                        if (bCalibrateMode)
                        {
                            this.m_h2ramMgr.ResetCalibrationPwm();
                        }
                        else
                        {
                            this.m_h2ramMgr.SetFanSmartGuardianConfig(physicalIndex, ref smartGuardianFanConfigs);
                        }
                    }
                    else
                    {
                        fanControlIndex0 = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex0);
                        this.WriteProtectValue2it8620(physicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.WriteProtectValue2it8620(physicalIndex, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get the Fan Speed control setting.
        /// </summary>
        /// <param name="fanControlIndex">Fan Speed Control Register Index</param>
        /// <param name="pSmartGuardianFanConfigs">Fan Control Setting</param>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            // Fills the caller's collection with up to MaxSlopeCount slope entries. H2RAM channels
            // fill the collection directly. m_iteMgr channels return a single config that
            // RetrieveProtectValue then expands, and r records which of the two cases happened.
            int physicalIndex = 0;
            int fanControlIndex0 = 0;
            Boolean r = false;
            SmartGuardianFanConfig smartGuardianFanConfig = new SmartGuardianFanConfig();

            // Validate Parameters
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        physicalIndex = fanControlIndex;
                        // MaxSlopeCount is 3 from the constructor, so the H2RAM manager is asked
                        // for three slope entries.
                        this.m_h2ramMgr.GetFanSmartGuardianConfig(physicalIndex, this.MaxSlopeCount, ref pSmartGuardianFanConfigs);
                        // False skips the expansion step below, because the collection is already
                        // filled.
                        r = false;
                    }
                    else
                    {
                        fanControlIndex0 = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex0);
                        this.m_iteMgr.GetFanSmartGuardianConfig(physicalIndex, ref smartGuardianFanConfig);
                        r = true;
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.m_iteMgr.GetFanSmartGuardianConfig(physicalIndex, ref smartGuardianFanConfig);
                    r = true;
                }

                // Runs only for m_iteMgr channels, where smartGuardianFanConfig holds the single
                // config just read.
                if (r == true)
                {
                    RetrieveProtectValue(ref smartGuardianFanConfig, this.MaxSlopeCount, ref pSmartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set the Fan Speed control setting.
        /// </summary>
        /// <param name="fanControlIndex">Fan Control Register Index</param>
        /// <param name="smartGuardianFanConfig">Fan Setting</param>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            // Writes one config. On an H2RAM channel the config is wrapped in a new one-element
            // collection, since the H2RAM call used here takes a collection; otherwise it goes
            // through the single-config WriteProtectValue2it8620.
            int physicalIndex = 0;
            int fanControlIndex0 = 0;

            // Validate Parameters
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        // VE086 Handle the CPU fan in order 0
                        physicalIndex = fanControlIndex;
                        // The new collection holds only the caller's config, so the H2RAM manager
                        // sees exactly one slope entry.
                        SmartGuardianFanConfigCollection collection = new SmartGuardianFanConfigCollection();

                        collection.Add(smartGuardianFanConfig);

                        this.m_h2ramMgr.SetFanSmartGuardianConfig(physicalIndex, ref collection);
                    }
                    else
                    {
                        fanControlIndex0 = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex0);
                        this.WriteProtectValue2it8620(physicalIndex, ref smartGuardianFanConfig);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.WriteProtectValue2it8620(physicalIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get the Fan Speed control setting.
        /// </summary>
        /// <param name="fanControlIndex">Fan Speed Control Register Index</param>
        /// <param name="pSmartGuardianFanConfig">Fan Control Setting</param>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            // Reads one config for a channel and copies it into the caller's object. H2RAM
            // channels are read as a one-entry collection and its first entry is used; m_iteMgr
            // channels are read into a new config.
            int physicalIndex = 0;
            int fanControlIndex0 = 0;
            SmartGuardianFanConfig iteSmartGuardianFanConfig = null;
            SmartGuardianFanConfigCollection collection = null;

            // Validate Parameters
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Zeroing happens before the device read, so the early return on a null result still
            // leaves the caller with an all-zero config rather than stale values.
            pSmartGuardianFanConfig.DeltaTemperature = 0;
            pSmartGuardianFanConfig.FanSpeed = 0;
            pSmartGuardianFanConfig.Slope = 0.0f;
            pSmartGuardianFanConfig.StartPWM = 0;
            pSmartGuardianFanConfig.TargetZoneBoundary = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = 0;

            try
            {
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        physicalIndex = fanControlIndex;
                        collection = new SmartGuardianFanConfigCollection();
                        // Asking for one slope is enough, because only collection[0] is used.
                        this.m_h2ramMgr.GetFanSmartGuardianConfig(physicalIndex, 1, ref collection);
                        if (collection.Count > 0)
                        {
                            iteSmartGuardianFanConfig = collection[0];
                        }
                    }
                    else
                    {
                        iteSmartGuardianFanConfig = new SmartGuardianFanConfig();
                        fanControlIndex0 = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex0);
                        this.m_iteMgr.GetFanSmartGuardianConfig(physicalIndex, ref iteSmartGuardianFanConfig);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    iteSmartGuardianFanConfig = new SmartGuardianFanConfig();
                    this.m_iteMgr.GetFanSmartGuardianConfig(physicalIndex, ref iteSmartGuardianFanConfig);
                }

                // Check
                if (iteSmartGuardianFanConfig == null)
                {
                    // Reached only when the H2RAM manager returned an empty collection; the zeros
                    // written above stay in place.
                    return;
                }

                // Copy data
                pSmartGuardianFanConfig.DeltaTemperature = iteSmartGuardianFanConfig.DeltaTemperature;
                // The caller's object is updated field by field instead of being replaced, so any
                // other reference to that same object sees the new values.
                pSmartGuardianFanConfig.FanSpeed = iteSmartGuardianFanConfig.FanSpeed;
                pSmartGuardianFanConfig.Slope = iteSmartGuardianFanConfig.Slope;
                pSmartGuardianFanConfig.StartPWM = iteSmartGuardianFanConfig.StartPWM;
                pSmartGuardianFanConfig.TargetZoneBoundary = iteSmartGuardianFanConfig.TargetZoneBoundary;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = iteSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = iteSmartGuardianFanConfig.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = iteSmartGuardianFanConfig.TemperatureLimitValueOfFanStart;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get the CPU fan rotational speed in RPM.
        /// </summary>
        /// <param name="fanSpeed">Returned CPU fan speed</param>
        public override void GetCpuFanSpeed(out float fanSpeed)
        {
            try
            {
                fanSpeed = 0.0f;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get fan speed status
        /// </summary>
        /// <param name="fanIndex">Fan Tachometer Index</param>
        /// <param name="fanSpeed">Return status of fan speed</param>
        public override void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            // Returns 0 for any index the source list does not cover, instead of throwing. On
            // H2RAM boards, indices below the H2RAM tachometer count are read from the IT8790
            // object when it exists, and from the H2RAM manager otherwise. Higher indices are
            // shifted down by that count and mapped to an m_iteMgr tachometer through the virtual
            // table. Update is called on whichever device is read just before its list is fetched.
            int physicalIndex = 0;
            int fanIndex0 = 0;

            try
            {
                fanSpeed = 0.0f;

                List<float> fanSpeeds = new List<float>();

                if (this.H2RamFlag == true)
                {
                    // Tachometer indices are split by FanTachometerCount, not by
                    // FanControlRegisterCount as the control methods are.
                    if (fanIndex < this.m_h2ramMgr.FanTachometerCount)
                    {
                        // The IT8790 object, built from the same H2RAM hardware in InitFanObjects,
                        // takes priority whenever it exists.
                        if (this.m_ite879xMgr != null)
                        {
                            this.m_ite879xMgr.Update();
                            this.m_ite879xMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);
                        }
                        else
                        {
                            this.m_h2ramMgr.Update();
                            this.m_h2ramMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);
                        }

                        // A short or empty list leaves fanSpeed at 0.
                        if (fanIndex < fanSpeeds.Count)
                        {
                            fanSpeed = fanSpeeds[fanIndex];
                        }
                    }
                    else
                    {
                        fanIndex0 = fanIndex - this.m_h2ramMgr.FanTachometerCount;
                        // Tachometer positions go through Virtual2PhysicalTachometerIndex rather
                        // than Virtual2PhysicalIndex; the table keeps tachometer entries of its
                        // own, and MHID_D001 adds an extra one with AddFanTachometer.
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(fanIndex0);
                        this.m_iteMgr.Update();
                        this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);
                        if (physicalIndex < fanSpeeds.Count)
                        {
                            fanSpeed = fanSpeeds[physicalIndex];
                        }
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);

                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(fanIndex);
                    if (physicalIndex < fanSpeeds.Count)
                    {
                        fanSpeed = fanSpeeds[physicalIndex];
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get fan speed status
        /// </summary>
        /// <param name="fanIndex">Fan Tachometer Index</param>
        /// <param name="fanSpeed">Return status of fan speed</param>
        public override void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            // bSwitchFanIndex is ignored; the call behaves exactly like the two-argument overload.
            this.GetFanSpeed(fanIndex, out fanSpeed);
        }

        public override void GetFanDisplayName(int fanIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            // Check if support
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // Unlike GetFanControlDisplayName, fanIndex is not range-checked. An out-of-range
            // index yields whatever the per-board helper produces for it, such as "System Fan 5"
            // for index 6 on the first board group, or "Unknown Fan" on MHID_D001.
            RetrieveFanDisplayName(HealthNumber, fanIndex, out pDisplayName);
        }

        public override void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            // Check if support
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // Validate Parameters
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // The health ID picks the naming scheme; MHID_Unknown yields an empty string.
            RetrieveFanControlDisplayName(HealthNumber, fanControlIndex, out pDisplayName);
        }


        /// <summary>
        /// Calibrate Fan speed to Limited Minimum value.
        /// </summary>
        /// <param name="fanControlIndex">Fan Control Register Index</param>
        /// <param name="pwmPercentage">The percentage of PWM to calibration.</param>
        public override void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            // Converts the percentage into a PWM value and sets the start temperature limit to 50
            // and the full-speed limit to 80. Slope spreads the remaining PWM range over those 30
            // degrees. Example: if MaxPwmValue were 100, 40 percent gives pwmValue 40, StartPWM 40
            // and Slope (100 - 40) / 30 = 2.
            int physicalIndex = 0;
            int fanControlIndex0 = 0;
            SmartGuardianFanConfig iteSmartGuardianFanConfig = new SmartGuardianFanConfig();
            float maxPwmValue = 0.0f;
            float calibrateTemperature = 0.0f;
            float calibrateTempJunction = 0.0f;
            float pwmValue = 0.0f;
            float pwmLimitValue = 0.0f;
            float slope = 0.0f;

            // 
            // Retrieve Max PWM Value;
            //
            maxPwmValue = this.m_iteMgr.MaxPwmValue;

            // 
            // Calculate PWM value
            //

            // Convert of percentage to PWM value
            pwmValue = pwmPercentage * (maxPwmValue / 100.0f);

            // 
            // Calculate Slope
            //

            // Use Temperature
            calibrateTemperature = 50.0f;

            // Full-up Temperature
            calibrateTempJunction = 80.0f;

            // Max PWM Value
            pwmLimitValue = this.m_iteMgr.MaxPwmValue;

            // Compute slope to Limited Minimum value
            slope = (pwmLimitValue - pwmValue) / (calibrateTempJunction - calibrateTemperature);

            // Make a instance of H2RAM speed control parameters.
            iteSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
            iteSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)calibrateTemperature;
            iteSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)calibrateTempJunction;
            // Floor and then a byte cast keep only the whole part of the converted PWM value, so a
            // fractional result rounds down.
            iteSmartGuardianFanConfig.StartPWM = (byte)(System.Math.Floor(pwmValue));
            iteSmartGuardianFanConfig.Slope = slope;
            iteSmartGuardianFanConfig.DeltaTemperature = 3;
            iteSmartGuardianFanConfig.TargetZoneBoundary = 0;

            // Check H2RAM is supported.
            try
            {
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        // H2RAM channels only receive StartPWM, through a call that takes no
                        // channel index. The temperature limits and Slope built above are used
                        // only on m_iteMgr channels.
                        this.m_h2ramMgr.SetCalibrationPwm(iteSmartGuardianFanConfig.StartPWM);
                    }
                    else
                    {
                        fanControlIndex0 = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex0);
                        this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref iteSmartGuardianFanConfig);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref iteSmartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Restore from Fan Speed cal.
        /// P.87 6.2.13 Restore Smart FAN Profile from Fan speed cal
        /// </summary>
        public override void ResetCalibrationPwm()
        {
            // Check H2RAM is supported.
            try
            {
                // Without H2RAM this method does nothing; m_iteMgr channels are not reset here.
                if (this.H2RamFlag == true)
                {
                    // VE086 Restore the CPU fan in order 0
                    this.m_h2ramMgr.ResetCalibrationPwm();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set Fan Speed in Fixed Mode that can match with cap of CPU/VGA temperature
        /// </summary>
        /// <param name="fanControlIndex">Fan Control Register Index</param>
        /// <param name="pwmPercentage">The percentage of PWM to calibration.</param>
        public override void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            // Builds an almost flat curve: start limit 70, full-speed limit 71, start PWM at the
            // requested percentage. The computed slope spans a single degree and is then reduced
            // to 0 or 1. Example: if MaxPwmValue were 100, 60 percent gives pwmValue 60, slope 40,
            // Slope 1 and StartPWM 60; 100 percent gives pwmValue 100, slope 0 and Slope 0.
            int physicalIndex = 0;
            int fanControlIndex0 = 0;
            SmartGuardianFanConfig iteSmartGuardianFanConfig = new SmartGuardianFanConfig();
            float maxPwmValue = 0.0f;
            float calibrateTemperature = 0.0f;
            float calibrateTempJunction = 0.0f;
            float pwmValue = 0.0f;
            float pwmLimitValue = 0.0f;
            float slope = 0.0f;

            // 
            // Retrieve Max PWM Value;
            //
            maxPwmValue = this.m_iteMgr.MaxPwmValue;

            // 
            // Calculate PWM value
            //

            // Convert of percentage to PWM value
            pwmValue = pwmPercentage * (maxPwmValue / 100.0f);

            // 
            // Calculate Slope
            //

            // Use Temperature
            calibrateTemperature = 70.0f;

            // Full-up Temperature
            calibrateTempJunction = 71.0f;

            // Max PWM Value
            pwmLimitValue = this.m_iteMgr.MaxPwmValue;

            // Compute slope to Limited Minimum value
            slope = (pwmLimitValue - pwmValue) / (calibrateTempJunction - calibrateTemperature);

            // Make a instance of H2RAM speed control parameters.
            iteSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
            iteSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)calibrateTemperature;
            iteSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)calibrateTempJunction;
            iteSmartGuardianFanConfig.StartPWM = (byte)(System.Math.Floor(pwmValue));
            // Only whether the difference is zero matters; the computed slope value itself is
            // discarded.
            iteSmartGuardianFanConfig.Slope = slope == 0.0f ? 0 : 1;
            iteSmartGuardianFanConfig.DeltaTemperature = 3;
            iteSmartGuardianFanConfig.TargetZoneBoundary = 0;

            // Check H2RAM is supported.
            try
            {
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        // The H2RAM side gets an int PWM through a different
                        // SetFanSmartGuardianConfig overload, indexed by the public
                        // fanControlIndex; the temperature limits and Slope are not passed.
                        this.m_h2ramMgr.SetFanSmartGuardianConfig(fanControlIndex, (int)iteSmartGuardianFanConfig.StartPWM);
                    }
                    else
                    {
                        fanControlIndex0 = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex0);
                        this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref iteSmartGuardianFanConfig);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref iteSmartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve the status of fan relative hardware monitor support statement by fan control register index.
        /// </summary>
        /// <param name="fanControlIndex">Fan Control Register Index</param>
        /// <returns>True: Software Hardware Monitor required; False: didn't require.</returns>
        public override Boolean IsRequireSoftwareMonitor(int fanControlIndex)
        {
            // Returns false only for H2RAM-owned channels, those below FanControlRegisterCount
            // when H2RamFlag is set; every m_iteMgr channel reports true. The index is not
            // range-checked, so an index past FanControlCount also returns true.
            Boolean bResult = false;

            if (H2RamFlag == true)
            {
                if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                {
                    bResult = false;
                }
                else
                {
                    bResult = true;
                }
            }
            else
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Get target temperature
        /// </summary>
        /// <param name="temperatureIndex">Temperature Index</param>
        /// <param name="targetTemperature">Return target temperature</param>
        public override void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            // Checks the index against m_iteMgr.TemperatureCount rather than this object's
            // TemperatureCount, and throws IndexOutOfRangeException rather than
            // ArgumentOutOfRangeException. A value missing from the source list comes back as 0.
            int physicalIndex = 0;
            targetTemperature = 0;

            // Check if support
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // Validate Parameters
            if (temperatureIndex >= this.m_iteMgr.TemperatureCount)
            {
                throw new IndexOutOfRangeException();
            }

            List<float> temperatures = new List<float>();

            try
            {
                // Check H2RAM is supported.
                if (this.H2RamFlag == true)
                {
                    // VE086 Adjust the read temperature index
                    if (temperatureIndex == 2)
                    {
                        // On H2RAM boards, temperature index 2 is taken from the first value of
                        // the IT8790 object or, if that object is absent, of the H2RAM manager.
                        // All other indices read m_iteMgr at the same index, without table
                        // mapping.
                        if (this.m_ite879xMgr != null)
                        {
                            this.m_ite879xMgr.Update();
                            this.m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);
                        }
                        else
                        {
                            this.m_h2ramMgr.Update();
                            this.m_h2ramMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);
                        }

                        if (temperatures.Count > 0)
                        {
                            targetTemperature = temperatures[0];
                        }
                    }
                    else
                    {
                        physicalIndex = temperatureIndex;
                        this.m_iteMgr.Update();
                        this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);
                        if (physicalIndex < temperatures.Count)
                        {
                            targetTemperature = temperatures[physicalIndex];
                        }
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);
                    if (temperatureIndex < temperatures.Count)
                    {
                        targetTemperature = temperatures[temperatureIndex];
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Get target temperature sensor
        /// </summary>
        /// <param name="fanControlIndex">Fan Control Register Index</param>
        /// <param name="pTemperatureInputSelection">Return target temperature input sensor</param>
        public override void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            int physicalIndex = 0;
            int fanControlIndex0 = 0;
            // Starts from Unknown, so that is what the caller sees if no device call below sets
            // the value.
            pTemperatureInputSelection = FanTemperatureInput.Unknown;

            // Check if support
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // Validate Parameters
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                // Check H2RAM is supported.
                if (this.H2RamFlag == true)
                {
                    // The H2RAM manager answers for its own channels directly, and no patch is
                    // applied to them.
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        this.m_h2ramMgr.GetTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
                    }
                    else
                    {
                        fanControlIndex0 = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex0);
                        this.m_iteMgr.GetTemperatureInputSelection(physicalIndex, ref pTemperatureInputSelection);

                        // Rewrites SYSTEM to SYSTEM2 for MHID_A003, MHID_E008, MHID_E009 and
                        // MHID_E00B, whose temperature tables list SYSTEM2 first; other values and
                        // boards pass through unchanged. The same variable serves as both source
                        // and destination.
                        this.PatchTemperatureInputSelection(this.HealthNumber, pTemperatureInputSelection, ref pTemperatureInputSelection);
                    }
                }
                else
                {
                    physicalIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    // MHID_E00A, MHID_E00C and MHID_F001 call an m_iteMgr overload with an extra
                    // true argument; every other board uses the plain call.
                    switch (HealthNumber)
                    {
                        case MotherboardHealthIdentification.MHID_E00A:
                        case MotherboardHealthIdentification.MHID_E00C:
                        case MotherboardHealthIdentification.MHID_F001:
                            {
                                this.m_iteMgr.GetTemperatureInputSelection(physicalIndex, true, ref pTemperatureInputSelection);
                                break;
                            }
                        default:
                            {
                                this.m_iteMgr.GetTemperatureInputSelection(physicalIndex, ref pTemperatureInputSelection);
                                break;
                            }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        public override void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            pDisplayName = "Temperature";

            // Check if support
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // Validate Parameters
            if (temperatureIndex >= this.TemperatureCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // The name comes from the temperature input table and skips an Unknown slot 1 the same
            // way the temperature data lists do.
            RetrieveTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }

        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            // Check if support
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            try
            {
                // Temperatures are filled first, then fan speeds. Any exception from either step
                // is caught and dropped: if the temperature read throws, the fan list is not
                // refreshed and the caller gets no error.
                RetrieveTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
                RetrieveFanHardwareMonitorDatas(ref pFanSpeedDatas);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only three boards allow switching, each on one channel: MHID_E00A and MHID_F001 on index
        /// 0, MHID_E00C on index 1. These are the boards whose switchable table entry
        /// InitFanMappingTable picks from the chip's output mode selection.
        /// </summary>
        public override Boolean IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            Boolean bChangeable = false;

            switch (this.HealthNumber)
            {
                case MotherboardHealthIdentification.MHID_E00A:
                case MotherboardHealthIdentification.MHID_F001:
                    {
                        bChangeable = fanControlIndex == 0 ? true : false;
                        break;
                    }
                case MotherboardHealthIdentification.MHID_E00C:
                    {
                        bChangeable = fanControlIndex == 1 ? true : false;
                        break;
                    }
                default:
                    {
                        bChangeable = false;
                        break;
                    }
            }

            return bChangeable;
        }

        public override void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            // Defaults to Voltage, which is also the result for an index at or beyond the virtual
            // table's Count; that bound is checked with the raw public index, before any H2RAM
            // offset. On H2RAM boards, H2RAM channels report PWM for index 0 and Voltage for the
            // rest. Higher indices return the mode stored with their table entry.
            int physicalIndex = 0;

            pCurrentMode = FanSpeedControlModes.Voltage;
            if (fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
            {
                return;
            }

            if (this.H2RamFlag == true)
            {
                if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                {
                    if (fanControlIndex == 0)
                    {
                        pCurrentMode = FanSpeedControlModes.PWM;
                    }
                    else
                    {
                        pCurrentMode = FanSpeedControlModes.Voltage;
                    }
                }
                else
                {
                    physicalIndex = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                    this.m_virtual2PhysicalFanControlTable.GetFanSpeedControlMode(physicalIndex, out pCurrentMode);
                }
            }
            else
            {
                this.m_virtual2PhysicalFanControlTable.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
            }
        }

        public override void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            // Does nothing unless IsFanSpeedControlModeChangeable allows the index, and nothing
            // when the table already holds newMode. The current mode is read at the raw index with
            // no H2RAM offset; the three switchable boards never look for H2RAM in InitFanObjects,
            // so no offset applies to them.
            FanSpeedControlModes oldMode = FanSpeedControlModes.Voltage;

            // Check if support
            if (this.IsFanSpeedControlModeChangeable(fanControlIndex) == false)
            {
                return;
            }

            // Retrieve current mode.
            this.m_virtual2PhysicalFanControlTable.GetFanSpeedControlMode(fanControlIndex, out oldMode);
            if (oldMode == newMode)
            {
                return;
            }

            // Setup new speed control mode.
            this.SetupFanSpeedControlMode(this.HealthNumber, fanControlIndex, newMode);
        }

        #region Protected Methods

        /// <summary>
        /// Runs once: a non-null m_iteMgr means it has already run. A missing IT87XX manager throws
        /// NotSupportedException. Counts are accumulated here from the chips, but InitObjects later
        /// calls InitFanRelativeVariables, which replaces FanControlCount and FanCount with fixed
        /// values for every board it lists.
        /// </summary>
        protected void InitFanObjects(MotherboardHealthIdentification healthNumber)
        {
            // Check if initialized.
            if (this.m_iteMgr != null)
            {
                return;
            }

            try
            {
                IT87XXFinder iteFinder = new IT87XXFinder();
                Boolean findIT8620IT8628 = false;
                Boolean findH2Ram = false;

                // Every case sets findIT8620IT8628 to true; only findH2Ram differs. It is true for
                // MHID_A001, A002, A003, E008, E009 and E00B.
                switch (healthNumber)
                {
                    case MotherboardHealthIdentification.MHID_A001:
                    case MotherboardHealthIdentification.MHID_A002:
                    case MotherboardHealthIdentification.MHID_A003:
                        findIT8620IT8628 = true;
                        findH2Ram = true;
                        break;
                    case MotherboardHealthIdentification.MHID_E008:
                    case MotherboardHealthIdentification.MHID_E009:
                    case MotherboardHealthIdentification.MHID_E00B:
                        findIT8620IT8628 = true;
                        findH2Ram = true;
                        break;
                    default:
                        findIT8620IT8628 = true;
                        findH2Ram = false;
                        break;
                }

                // Find IT8620/IT8628
                if (findIT8620IT8628 == true)
                {
                    // The result lands directly in m_iteMgr, which the null check below relies on.
                    iteFinder.Find(true, out this.m_iteMgr);
                }

                // Find H2RAM
                if (findH2Ram == true)
                {
                    // Leaves m_h2ramMgr null when no H2RAM device is found, which keeps H2RamFlag
                    // false and sends every index through the virtual table.
                    iteFinder.Find(out this.m_h2ramMgr);
                }

                // Check IT8620/IT8628
                if (this.m_iteMgr == null)
                {
                    // Thrown before IsSupported is set, so the constructor's catch sees an object
                    // that never became supported.
                    throw new NotSupportedException();
                }

                // Check H2Ram
                if (this.m_h2ramMgr != null)
                {
                    // The IT8790 object reuses the H2RAM manager's chip, base address, GPIO
                    // address and version, so it only ever exists together with m_h2ramMgr.
                    this.m_ite879xMgr = new IT8790(m_h2ramMgr.chip, m_h2ramMgr.BaseAddress, m_h2ramMgr.GpioAddress, m_h2ramMgr.Version);
                }

                // Setting Fan control Count
                this.FanControlCount = this.m_iteMgr.ActualFanControlRegisterCount;

                // Setting is supported flag
                this.IsSupported = true;

                // Setting Max PWM value
                this.MaxPwmValue = this.m_iteMgr.MaxPwmValue;

                // Accumulated Tachometer Count
                this.FanCount += this.m_iteMgr.FanTachometerCount;

                // Check
                if (this.m_h2ramMgr != null)
                {
                    // H2RAM channels are added on top of the m_iteMgr count because they take the
                    // lowest public indices. Example: an m_iteMgr count of 4 and an H2RAM count of
                    // 3 give FanControlCount 7, with indices 0 to 2 on H2RAM and 3 to 6 shifted to
                    // table positions 0 to 3.
                    this.FanControlCount += this.m_h2ramMgr.FanControlRegisterCount;

                    // Set Flag - The system is supported H2RAM
                    this.H2RamFlag = true;

                    // Valid Poll the CPU fan tachometer by driver
                    this.FanCount += 3;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets fixed channel and fan counts per board, replacing whatever InitFanObjects derived
        /// from the chips; IDs not listed keep the derived values. MHID_D001 is the only board with
        /// more fans (4) than control channels (3), in line with the extra tachometer its mapping
        /// table adds.
        /// </summary>
        protected virtual void InitFanRelativeVariables(MotherboardHealthIdentification healthid)
        {
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                    this.FanControlCount = 7;
                    this.FanCount = 7;
                    break;
                case MotherboardHealthIdentification.MHID_A002:
                    this.FanControlCount = 6;
                    this.FanCount = 6;
                    break;
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                    this.FanControlCount = 5;
                    this.FanCount = 5;
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                    this.FanControlCount = 4;
                    this.FanCount = 4;
                    break;
                case MotherboardHealthIdentification.MHID_C002:
                    this.FanControlCount = 3;
                    this.FanCount = 3;
                    break;
                case MotherboardHealthIdentification.MHID_C003:
                    this.FanControlCount = 2;
                    this.FanCount = 2;
                    break;
                case MotherboardHealthIdentification.MHID_F001:
                    this.FanControlCount = 4;
                    this.FanCount = 4;
                    break;
                case MotherboardHealthIdentification.MHID_A003:
                    this.FanControlCount = 5;
                    this.FanCount = 5;
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    this.FanControlCount = 3;
                    this.FanCount = 4;
                    break;
                case MotherboardHealthIdentification.MHID_E001:
                    this.FanControlCount = 2;
                    this.FanCount = 2;
                    break;
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                case MotherboardHealthIdentification.MHID_E00C:
                    this.FanControlCount = 3;
                    this.FanCount = 3;
                    break;
                case MotherboardHealthIdentification.MHID_E004:
                case MotherboardHealthIdentification.MHID_E00A:
                    this.FanControlCount = 4;
                    this.FanCount = 4;
                    break;
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E00B:
                    this.FanControlCount = 5;
                    this.FanCount = 5;
                    break;
                case MotherboardHealthIdentification.MHID_E008:
                    this.FanControlCount = 7;
                    this.FanCount = 7;
                    break;
                case MotherboardHealthIdentification.MHID_E009:
                    this.FanControlCount = 6;
                    this.FanCount = 6;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the enable table with one true flag per FanControlCount channel, then clears
        /// the flags of chips that were not found. On H2RAM boards the first three flags belong to
        /// H2RAM and the rest to m_iteMgr; elsewhere all flags follow m_iteMgr.
        /// </summary>
        protected virtual void InitFanControlSupportTable(MotherboardHealthIdentification healthid)
        {
            int maxEcFanControl = 0;
            int index = 0;

            // Validate parameters
            if (this.m_fanControlEnableTable == null)
            {
                this.m_fanControlEnableTable = new List<Boolean>();
            }

            if (this.m_fanControlEnableTable.Count > 0)
            {
                this.m_fanControlEnableTable.Clear();
            }

            // Checked after the clear, so a count of 0 still removes flags left from an earlier
            // call.
            if (FanControlCount == 0)
            {
                return;
            }

            //
            // Initialize Fan Control Enable Table
            //
            for (index = 0; index < FanControlCount; index++)
            {
                this.m_fanControlEnableTable.Add(true);
            }

            // Retrieve the number of H2RAM control channel
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    {
                        // On these boards the first three positions are treated as H2RAM channels;
                        // without the H2RAM manager they are switched off.
                        maxEcFanControl = 3;
                        if (this.m_h2ramMgr == null)
                        {
                            for (index = 0; index < maxEcFanControl; index++)
                            {
                                this.m_fanControlEnableTable[index] = false;
                            }
                        }

                        if (this.m_iteMgr == null)
                        {
                            for (index = maxEcFanControl; index < this.m_fanControlEnableTable.Count; index++)
                            {
                                this.m_fanControlEnableTable[index] = false;
                            }
                        }
                    }

                    break;
                default:
                    // Boards without H2RAM have no reserved positions, so every flag depends on
                    // m_iteMgr alone.
                    if (this.m_iteMgr == null)
                    {
                        for (index = 0; index < this.m_fanControlEnableTable.Count; index++)
                        {
                            this.m_fanControlEnableTable[index] = false;
                        }
                    }

                    break;
            }
        }

        protected virtual void InitFanMappingTable(MotherboardHealthIdentification healthid)
        {
            // All three selections default to OnOffMode, which decides the branches below when
            // m_iteMgr is null and the chip is never asked.
            FanControlOutputModeSelection ec01_FAN0FP_ST = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection ec02_FANEXT1_ST = FanControlOutputModeSelection.OnOffMode;
            FanControlOutputModeSelection ec03_FAN3FANEXT2_ST = FanControlOutputModeSelection.OnOffMode;

            // Initialize Vitual To Physical Fan Control table
            if (this.m_virtual2PhysicalFanControlTable == null)
            {
                // Each Add supplies the physical channel for the next table position, so the order
                // of the calls below sets the public order of m_iteMgr channels.
                this.m_virtual2PhysicalFanControlTable = new VirtualToPhysicalIndexTableEx();
            }

            if (this.m_virtual2PhysicalFanControlTable.Count > 0)
            {
                this.m_virtual2PhysicalFanControlTable.Clear();
            }

            switch (healthid)
            {
                // The H2RAM boards (MHID_A001, A002, A003, E008, E009, E00B) list only m_iteMgr
                // channels and tag none of them with PWM; their H2RAM channels sit before the
                // table and are reached through the offset in the public methods.
                case MotherboardHealthIdentification.MHID_A001:
                    //
                    // Top; SYSTEM
                    // 2nd; PCH
                    // 3rd: 'CPU'
                    //
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);

                    // CPU_OPT
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_A002:
                    //
                    // Top; SYSTEM
                    // 2nd; PCH
                    // 3rd: 'CPU'
                    //
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_A003:
                    this.m_virtual2PhysicalFanControlTable.Add(0);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                    // Position 0 is tagged PWM, which is what GetFanSpeedControlMode returns for
                    // it. The order 0, 1, 4, 2, 3 means the third public channel drives physical
                    // channel 4.
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(4);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_C002:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_C003:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                // The first entry depends on the chip's current selection for the first two
                // outputs. With both left at OnOffMode, as when m_iteMgr is null, neither specific
                // test matches and the final else adds the same PWM entry as the first branch.
                case MotherboardHealthIdentification.MHID_F001:
                    {
                        if (this.m_iteMgr != null)
                        {
                            this.m_iteMgr.GetFanControlOutputModeSelection(out ec01_FAN0FP_ST, out ec02_FANEXT1_ST, out ec03_FAN3FANEXT2_ST);
                        }

                        //
                        // Determine the first item A:EC-1 or B:EC-2 in virtual Fan Table
                        //
                        if (ec01_FAN0FP_ST == FanControlOutputModeSelection.SmartGuardianMode && ec02_FANEXT1_ST == FanControlOutputModeSelection.OnOffMode)
                        {
                            // Fan Speed Control setting: 
                            // 1.EC-1 pin is with PWM mode.
                            // 2.EC-2 isn't supported
                            this.m_virtual2PhysicalFanControlTable.Add(0, 1, FanSpeedControlModes.PWM);
                        }
                        else if (ec01_FAN0FP_ST == FanControlOutputModeSelection.OnOffMode && ec02_FANEXT1_ST == FanControlOutputModeSelection.SmartGuardianMode)
                        {
                            // Fan Speed Control setting: 
                            // 1.EC-1 pin isn't supported.
                            // 2.EC-2 pin is with Voltage mode.
                            this.m_virtual2PhysicalFanControlTable.Add(1);
                        }
                        else
                        {
                            // Fan Speed Control setting: 
                            // 1.EC-1 pin is with PWM mode.
                            // 2.EC-2 pin is with Voltage mode.
                            this.m_virtual2PhysicalFanControlTable.Add(0, 1, FanSpeedControlModes.PWM);
                        }

                        //
                        // Initialize Remaining Item in Virtual Fan Table
                        //
                        this.m_virtual2PhysicalFanControlTable.Add(4);
                        this.m_virtual2PhysicalFanControlTable.Add(2);
                        this.m_virtual2PhysicalFanControlTable.Add(3);
                    }

                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    // Three control entries plus a separate tachometer entry for physical 3, so
                    // tachometer reads on this board cover one more fan than control writes.
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);

                    // Fan3TACHOIN, P180
                    this.m_virtual2PhysicalFanControlTable.AddFanTachometer(3);
                    break;
                case MotherboardHealthIdentification.MHID_E001:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_E004:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
                    this.m_virtual2PhysicalFanControlTable.Add(1);
                    this.m_virtual2PhysicalFanControlTable.Add(2);
                    this.m_virtual2PhysicalFanControlTable.Add(4);
                    break;
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                    this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.PWM);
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
                // Uses the same first-entry selection as MHID_F001, but the remaining entries are
                // 3, 2, 4 instead of 4, 2, 3.
                case MotherboardHealthIdentification.MHID_E00A:
                    {
                        if (this.m_iteMgr != null)
                        {
                            this.m_iteMgr.GetFanControlOutputModeSelection(out ec01_FAN0FP_ST, out ec02_FANEXT1_ST, out ec03_FAN3FANEXT2_ST);
                        }

                        //
                        // Determine the first item A:EC-1 or B:EC-2 in virtual Fan Table
                        //
                        if (ec01_FAN0FP_ST == FanControlOutputModeSelection.SmartGuardianMode && ec02_FANEXT1_ST == FanControlOutputModeSelection.OnOffMode)
                        {
                            // Fan Speed Control setting: 
                            // 1.EC-1 pin is with PWM mode.
                            // 2.EC-2 isn't supported
                            this.m_virtual2PhysicalFanControlTable.Add(0, 1, FanSpeedControlModes.PWM);
                        }
                        else if (ec01_FAN0FP_ST == FanControlOutputModeSelection.OnOffMode && ec02_FANEXT1_ST == FanControlOutputModeSelection.SmartGuardianMode)
                        {
                            // Fan Speed Control setting: 
                            // 1.EC-1 pin isn't supported.
                            // 2.EC-2 pin is with Voltage mode.
                            this.m_virtual2PhysicalFanControlTable.Add(1);
                        }
                        else
                        {
                            // Fan Speed Control setting: 
                            // 1.EC-1 pin is with PWM mode.
                            // 2.EC-2 pin is with Voltage mode.
                            this.m_virtual2PhysicalFanControlTable.Add(0, 1, FanSpeedControlModes.PWM);
                        }

                        //
                        // Initialize Remaining Item in Virtual Fan Table
                        //
                        this.m_virtual2PhysicalFanControlTable.Add(3);
                        this.m_virtual2PhysicalFanControlTable.Add(2);
                        this.m_virtual2PhysicalFanControlTable.Add(4);
                    }

                    break;
                // Position 0 is fixed. Position 1 is physical 1 in Voltage mode when the second
                // output is in SmartGuardianMode, and physical 4 in PWM mode otherwise;
                // SetupFanSpeedControlMode4MHID_E00C later switches between exactly these two
                // entries.
                case MotherboardHealthIdentification.MHID_E00C:
                    {
                        this.m_virtual2PhysicalFanControlTable.Add(0);

                        if (this.m_iteMgr != null)
                        {
                            this.m_iteMgr.GetFanControlOutputModeSelection(out ec01_FAN0FP_ST, out ec02_FANEXT1_ST, out ec03_FAN3FANEXT2_ST);
                        }

                        //
                        // Determine the second item in virtual Fan Table
                        //
                        if (ec02_FANEXT1_ST == FanControlOutputModeSelection.SmartGuardianMode)
                        {
                            // V0121 - Change to the Voltage mode
                            this.m_virtual2PhysicalFanControlTable.Add(1, 1, FanSpeedControlModes.Voltage);
                        }
                        else
                        {
                            // Taken whenever the second output is not in SmartGuardianMode,
                            // including the OnOffMode default when m_iteMgr is null.
                            this.m_virtual2PhysicalFanControlTable.Add(4, 1, FanSpeedControlModes.PWM);
                        }

                        this.m_virtual2PhysicalFanControlTable.Add(2);
                    }
                    break;
            }

            // Validate Virtual Fan Table
            if (this.m_virtual2PhysicalFanControlTable.Count == 0)
            {
                // Reached for any board ID not in the switch, including MHID_Unknown; the
                // constructor's catch turns this into IsSupported = false.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Lists the temperature input kind for each sensor slot and sets TemperatureCount from the
        /// list. Most boards have 3 slots; MHID_A003, E008, E009 and E00B have 4, with SYSTEM2
        /// first and SYSTEM last. Boards whose slot 1 is Unknown have that slot skipped in the
        /// later data and name lookups. An unlisted ID throws NotSupportedException.
        /// </summary>
        protected virtual void InitTemperatureMappingTable(MotherboardHealthIdentification healthid)
        {
            // Assume three supported input sensor 3 and fourth is ambient setting.
            if (this.m_temperatureInputTable == null)
            {
                this.m_temperatureInputTable = new List<FanTemperatureInput>();
            }

            if (this.m_temperatureInputTable.Count > 0)
            {
                this.m_temperatureInputTable.Clear();
            }

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    break;
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    break;
                case MotherboardHealthIdentification.MHID_B003:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Unknown);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    break;
                case MotherboardHealthIdentification.MHID_A003:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM2);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                case MotherboardHealthIdentification.MHID_C002:
                case MotherboardHealthIdentification.MHID_C003:
                case MotherboardHealthIdentification.MHID_F001:
                case MotherboardHealthIdentification.MHID_D001:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Unknown);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    break;
                case MotherboardHealthIdentification.MHID_E001:
                case MotherboardHealthIdentification.MHID_E002:
                case MotherboardHealthIdentification.MHID_E003:
                case MotherboardHealthIdentification.MHID_E004:
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E00A:
                case MotherboardHealthIdentification.MHID_E00C:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Unknown);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    break;
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    break;
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM2);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    break;
                default:
                    throw new NotSupportedException();
            }

            // Retrieve the number of temperature sensor
            this.TemperatureCount = this.m_temperatureInputTable.Count;
        }

        /// <summary>
        /// Chooses a fan naming scheme by board. The first group shares the fan control naming, the
        /// second uses the scheme without a CPU OPT slot, and MHID_D001 has its own per-tachometer
        /// names. MHID_Unknown and unlisted IDs give an empty string.
        /// </summary>
        protected virtual void RetrieveFanDisplayName(MotherboardHealthIdentification healthid, int fanControlIndex, out string pDdisplayName)
        {
            pDdisplayName = string.Empty;

            // Check Health ID
            if (healthid == MotherboardHealthIdentification.MHID_Unknown)
            {
                return;
            }

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    {
                        // The same behavior as fanControlIndex
                        this.RetrieveFanControlDisplayName(fanControlIndex, out pDdisplayName);
                        break;
                    }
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
                    this.RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDdisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_D001: //IT8728 seres
                    RetrieveFanDisplayName4It8728(fanControlIndex, out pDdisplayName);
                    break;
                default:
                    // Always return empty string.
                    break;
            }
        }

        /// <summary>
        /// Unlike the MHID_D001 control names, which merge fans that share a channel, these name
        /// each tachometer separately; any index other than 0 to 4 gives "Unknown Fan".
        /// </summary>
        protected virtual void RetrieveFanDisplayName4It8728(int fanlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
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
        /// Uses the same board grouping as RetrieveFanDisplayName, except that MHID_D001 gets the
        /// control-channel names, which combine fans sharing a channel.
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName(MotherboardHealthIdentification healthid, int fanControlIndex, out string pDdisplayName)
        {
            pDdisplayName = string.Empty;

            // Check Health ID
            if (healthid == MotherboardHealthIdentification.MHID_Unknown)
            {
                return;
            }

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                case MotherboardHealthIdentification.MHID_E005:
                case MotherboardHealthIdentification.MHID_E006:
                case MotherboardHealthIdentification.MHID_E007:
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    this.RetrieveFanControlDisplayName(fanControlIndex, out pDdisplayName);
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
                    this.RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDdisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    RetrieveFanControlDisplayName4It8728(fanControlIndex, out pDdisplayName);
                    break;
                default:
                    // Always return empty string.
                    break;
            }
        }

        /// <summary>
        /// Index 0 is the CPU fan and index 1 the CPU OPT fan, so system fans are numbered from
        /// index 2: index 2 gives "System Fan 1" and index 5 gives "System Fan 4".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            int fanNumberIndex = 0;
            pDisplayName = string.Empty;

            switch (fanControlIndex)
            {
                case 0:
                    pDisplayName = "CPU Fan";
                    break;
                case 1:
                    pDisplayName = "CPU OPT";
                    break;
                default:
                    // VE066 Change the name from system fan 3 to system fan 1, the small value.
                    fanNumberIndex = fanControlIndex - 1;

                    // Update Fan Name
                    pDisplayName = string.Format("System Fan {0}", fanNumberIndex);
                    break;
            }
        }

        /// <summary>
        /// There is no CPU OPT slot here, so system fans keep their own index as their number:
        /// index 1 gives "System Fan 1" and index 3 gives "System Fan 3".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName4NonProcessorOption(int fanControlIndex, out string pDdisplayName)
        {
            int fanNumberIndex = 0;
            pDdisplayName = string.Empty;

            switch (fanControlIndex)
            {
                case 0:
                    pDdisplayName = "CPU Fan";
                    break;
                default:
                    fanNumberIndex = fanControlIndex;

                    // Update Fan Name
                    pDdisplayName = string.Format("System Fan {0}", fanNumberIndex);
                    break;
            }
        }

        /// <summary>
        /// Names depend on FanCount: with FanCount 5, channel 0 is "CPU Fan &amp; OPT", and with 4
        /// or more, channel 2 is "System Fan 2 &amp; 3". For MHID_D001, InitFanRelativeVariables
        /// sets FanCount to 4, giving "CPU Fan", "System Fan 1" and "System Fan 2 &amp; 3" for
        /// channels 0 to 2.
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName4It8728(int fanControlIndex, out string pDdisplayName)
        {
            pDdisplayName = string.Empty;
            switch (fanControlIndex)
            {
                case 0:
                    pDdisplayName = this.FanCount == 5 ? "CPU Fan & OPT" : pDdisplayName = "CPU Fan";
                    break;
                case 1:
                    pDdisplayName = "System Fan 1";
                    break;
                case 2:
                    pDdisplayName = this.FanCount >= 4 ? "System Fan 2 & 3" : "System Fan 2";
                    break;
                default:
                    pDdisplayName = "System Fan";
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the caller's list. With H2RAM, selected m_iteMgr values come first, followed by
        /// one or two values from the IT8790 object or the H2RAM manager. Without H2RAM, one value
        /// is copied per temperature table slot, skipping slot 1 when it is Unknown. Example
        /// without H2RAM: a table of SYSTEM, Unknown, CPU yields the m_iteMgr values at positions 0
        /// and 2.
        /// </summary>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            // Check if support
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            try
            {
                List<float> temperatures = new List<float>();
                if (this.H2RamFlag == true)
                {
                    // Device will be initialized again if H2 is set bymm driver or windowsappservice.
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);

                    // Except the temperature at 3rd and 4th item from Register Set.
                    for (int index = 0; index < temperatures.Count - 1; index++)
                    {
                        // The loop stops one short of the end of the m_iteMgr list, so its last
                        // value is not copied. Positions 1 and 2 are kept only when the
                        // temperature table marks them as a known input.
                        if (index == 1 || index == 2)
                        {
                            if (index < this.m_temperatureInputTable.Count() && this.m_temperatureInputTable[index] != FanTemperatureInput.Unknown)
                            {
                                pTemperatureDatas.Add(temperatures[index]);
                            }
                        }
                        else
                        {
                            pTemperatureDatas.Add(temperatures[index]);
                        }
                    }

                    if (this.m_ite879xMgr != null)
                    {
                        this.m_ite879xMgr.Update();
                        this.m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);
                    }
                    else
                    {
                        // Get data from Mediator
                        this.m_h2ramMgr.Update();
                        this.m_h2ramMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);
                    }

                    // MHID_A003, E008, E009 and E00B, whose temperature tables have four slots,
                    // take two values from the H2RAM side: positions 0 and 1 from the IT8790
                    // object, or 0 and 2 from the H2RAM manager. Other boards take only position
                    // 0.
                    switch (this.HealthNumber)
                    {
                        case MotherboardHealthIdentification.MHID_A003:
                        case MotherboardHealthIdentification.MHID_E008:
                        case MotherboardHealthIdentification.MHID_E009:
                        case MotherboardHealthIdentification.MHID_E00B:
                            if (temperatures.Count > 0)
                            {
                                if (this.m_ite879xMgr != null)
                                {
                                    pTemperatureDatas.Add(temperatures[0]);
                                    pTemperatureDatas.Add(temperatures[1]);
                                }
                                else
                                {
                                    pTemperatureDatas.Add(temperatures[0]);
                                    pTemperatureDatas.Add(temperatures[2]);
                                }
                            }

                            break;
                        default:
                            if (temperatures.Count > 0)
                            {
                                pTemperatureDatas.Add(temperatures[0]);
                            }

                            break;
                    }
                }
                else
                {
                    // Device will be initialized again if H2 is set by mm driver or windowsappservice.
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);

                    // Except the temperature at 3rd from Register Set.
                    for (int index = 0; index < this.m_temperatureInputTable.Count; index++)
                    {
                        // Only slot 1 is ever skipped; an Unknown in any other slot is still
                        // copied.
                        if (index == 1 && this.m_temperatureInputTable[index] == FanTemperatureInput.Unknown)
                        {
                            continue;
                        }

                        pTemperatureDatas.Add(temperatures[index]);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Matches the non-H2RAM branch of RetrieveTemperatureHardwareMonitorDatas, without the
        /// IsSupported check or any H2RAM handling, so it reads from m_iteMgr alone.
        /// </summary>
        protected virtual void RetrieveTemperatureHardwareMonitorDatasEx(ref List<float> pTemperatureDatas)
        {
            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            List<float> temperatures = new List<float>();

            // Device will be initialized again if H2 is set by mm driver or windowsappservice.
            this.m_iteMgr.Update();
            this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);

            // Except the temperature at 3rd from Register Set.
            for (int index = 0; index < this.m_temperatureInputTable.Count; index++)
            {
                if (index == 1 && this.m_temperatureInputTable[index] == FanTemperatureInput.Unknown)
                {
                    continue;
                }

                pTemperatureDatas.Add(temperatures[index]);
            }
        }

        /// <summary>
        /// With H2RAM, the list starts with the H2RAM tachometer speeds and then gets one m_iteMgr
        /// speed per virtual table entry through its tachometer mapping, the same split GetFanSpeed
        /// uses. Without H2RAM, the chip type picks the helper: IT8728F walks the table's
        /// tachometer entries, and any other chip walks its control entries.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas(ref List<float> pFanSpeeds)
        {
            int fanIndex = 0;
            float fanSpeed = 0.0f;

            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }

            try
            {
                List<float> fanSpeeds = new List<float>();
                if (this.H2RamFlag == true)
                {
                    // VE086 Retrieve the first speed from Driver
                    if (this.m_ite879xMgr != null)
                    {
                        this.m_ite879xMgr.Update();
                        this.m_ite879xMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);

                        // Only the first FanTachometerCount values of the IT8790 list are used,
                        // while the H2RAM manager's list is copied whole.
                        for (int index = 0; index < this.m_h2ramMgr.FanTachometerCount; index++)
                        {
                            pFanSpeeds.Add(fanSpeeds[index]);
                        }
                    }
                    else
                    {
                        this.m_h2ramMgr.Update();
                        this.m_h2ramMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);

                        for (int index = 0; index < fanSpeeds.Count; index++)
                        {
                            pFanSpeeds.Add(fanSpeeds[index]);
                        }
                    }

                    // Retrieve other speed from Driver
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);

                    // And Update these data by mapped function
                    for (int index = 0; index < this.m_virtual2PhysicalFanControlTable.Count; index++)
                    {
                        // Each entry's tachometer index is looked up separately from its control
                        // index.
                        fanIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(index);
                        fanSpeed = fanSpeeds[fanIndex];
                        pFanSpeeds.Add(fanSpeed);
                    }
                }
                else
                {
                    if (this.m_iteMgr.chip == Chip.IT8728F)
                    {
                        this.RetrieveFanHardwareMonitorDatas4IT8728F(ref pFanSpeeds);
                    }
                    else
                    {
                        this.RetrieveFanHardwareMonitorDatas4IT8620E(ref pFanSpeeds);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Walks the table's FanTachometerCount rather than its Count, so the extra tachometer that
        /// MHID_D001 adds with AddFanTachometer is included. A mapped index past the chip's list
        /// yields 0 instead of an exception, and an empty chip list leaves the output empty.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas4IT8728F(ref List<float> pFanSpeeds)
        {
            int fanIndex = 0;
            float fanSpeed = 0.0f;

            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }

            try
            {
                List<float> fanSpeeds = new List<float>();

                // Retrieve other speed from Driver
                this.m_iteMgr.Update();
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);
                if (fanSpeeds.Count == 0)
                {
                    return;
                }

                // And Update these data by mapped function
                for (int index = 0; index < this.m_virtual2PhysicalFanControlTable.FanTachometerCount; index++)
                {
                    fanIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(index);

                    // Safety check
                    if (fanIndex >= fanSpeeds.Count)
                    {
                        pFanSpeeds.Add(0.0f);
                    }
                    else
                    {
                        fanSpeed = fanSpeeds[fanIndex];
                        pFanSpeeds.Add(fanSpeed);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reports one speed per control entry of the virtual table, each read at that entry's
        /// mapped tachometer; an empty chip list leaves the output empty.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas4IT8620E(ref List<float> pFanSpeeds)
        {
            int fanIndex = 0;
            float fanSpeed = 0.0f;

            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }

            try
            {
                List<float> fanSpeeds = new List<float>();

                // Retrieve other speed from Driver
                this.m_iteMgr.Update();
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);
                if (fanSpeeds.Count == 0)
                {
                    return;
                }

                // And Update these data by mapped function
                for (int index = 0; index < this.m_virtual2PhysicalFanControlTable.Count; index++)
                {
                    fanIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(index);
                    fanSpeed = fanSpeeds[fanIndex];
                    pFanSpeeds.Add(fanSpeed);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the enum member name of the input kind, such as "SYSTEM2". When slot 1 is
        /// Unknown, it shifts to slot 2, mirroring the data lists: with SYSTEM, Unknown, CPU, index
        /// 1 gives "CPU", the kind of the second value in that list. An empty table or an index
        /// past its end gives an empty string.
        /// </summary>
        protected virtual void RetrieveTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            int sensorIndex = 0;
            pDisplayName = string.Empty;

            if (this.m_temperatureInputTable.Count == 0)
            {
                return;
            }

            if (temperatureIndex >= this.m_temperatureInputTable.Count)
            {
                return;
            }

            sensorIndex = temperatureIndex;
            if (temperatureIndex == 1 && this.m_temperatureInputTable[temperatureIndex] == FanTemperatureInput.Unknown)
            {
                sensorIndex++;
            }

            pDisplayName = this.m_temperatureInputTable[sensorIndex].ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The order of steps matters. The device objects must exist before InitFanMappingTable
        /// reads output mode selections from m_iteMgr, and InitFanRelativeVariables runs last so
        /// its fixed counts replace those accumulated in InitFanObjects. Each step can throw
        /// NotSupportedException, which the constructor turns into IsSupported = false.
        /// </summary>
        private void InitObjects(MotherboardHealthIdentification healthNumber)
        {
            // Motherboard Health Identifier
            if (this.m_mbHealthIdentifier == null)
            {
                this.m_mbHealthIdentifier = new MotherboardHealthIdentifier();
            }

            // Check if supported.
            if (this.m_mbHealthIdentifier.IsSupport(healthNumber) == false)
            {
                // Checked before HealthNumber is recorded, so a rejected ID leaves HealthNumber at
                // MHID_Unknown.
                throw new NotSupportedException();
            }

            // Record HealthNumber
            this.HealthNumber = healthNumber;

            // Initialize IT87XX and H2Ram device objects
            this.InitFanObjects(this.HealthNumber);

            // Initialize Fan mapping table
            this.InitFanMappingTable(this.HealthNumber);

            // Initialize Temperature input mapping table
            this.InitTemperatureMappingTable(this.HealthNumber);

            // Initialize Main Board Fan Relativity variable
            this.InitFanRelativeVariables(this.HealthNumber);
        }

        /// <summary>
        /// Called only for m_iteMgr channels on H2RAM boards. On the four boards whose temperature
        /// table lists SYSTEM2 first, it renames SYSTEM to SYSTEM2; in every other case the source
        /// is copied through.
        /// </summary>
        private void PatchTemperatureInputSelection(MotherboardHealthIdentification healthNumber, FanTemperatureInput sourceInputSelection, ref FanTemperatureInput destinationInputSelection)
        {
            switch (healthNumber)
            {
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_E008:
                case MotherboardHealthIdentification.MHID_E009:
                case MotherboardHealthIdentification.MHID_E00B:
                    if (sourceInputSelection == FanTemperatureInput.SYSTEM)
                    {
                        destinationInputSelection = FanTemperatureInput.SYSTEM2;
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

        private void PatchTemperatureInputSelection4H2Ram(MotherboardHealthIdentification healthNumber, FanTemperatureInput sourceInputSelection, ref FanTemperatureInput destinationInputSelection)
        {
            destinationInputSelection = sourceInputSelection;
        }

        /// <summary>
        /// Has no effect on H2RAM boards. Only MHID_E00A, MHID_F001 and MHID_E00C have handlers,
        /// and E00A shares the F001 handler, just as it shares F001's first table entry logic.
        /// </summary>
        private void SetupFanSpeedControlMode(MotherboardHealthIdentification healthNumber, int fanControlIndex, FanSpeedControlModes newMode)
        {
            if (this.H2RamFlag == true)
            {
                return;
            }

            switch (healthNumber)
            {
                case MotherboardHealthIdentification.MHID_E00A:
                case MotherboardHealthIdentification.MHID_F001:
                    {
                        this.SetupFanSpeedControlMode4MHID_F001(fanControlIndex, newMode);
                        break;
                    }
                case MotherboardHealthIdentification.MHID_E00C:
                    {
                        this.SetupFanSpeedControlMode4MHID_E00C(fanControlIndex, newMode);
                        break;
                    }
                case MotherboardHealthIdentification.MHID_E00B:
                    {
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Switches virtual position 0 between physical channel 0 for PWM and physical channel 1
        /// for Voltage. The channel being left gets a freshly constructed config, and the table
        /// entry is repointed. The output selection written is the pair InitFanMappingTable tests,
        /// so a later rebuild picks the same entry: SmartGuardian then OnOff for PWM, OnOff then
        /// SmartGuardian for Voltage. Only index 0 is handled.
        /// </summary>
        private void SetupFanSpeedControlMode4MHID_F001(int fanControlIndex, FanSpeedControlModes newMode)
        {
            // Supported only once
            if (fanControlIndex > 0)
            {
                return;
            }

            if (this.m_iteMgr == null)
            {
                return;
            }

            SmartGuardianFanConfig fanSpeedConfig = new SmartGuardianFanConfig();
            // PWM moves the position to physical 0, so channel 1 is the one given a fresh config.
            if (newMode == FanSpeedControlModes.PWM)
            {
                this.m_iteMgr.SetFanSmartGuardianConfig(1, ref fanSpeedConfig);
                this.m_virtual2PhysicalFanControlTable.ChangeFanControlIndex(fanControlIndex, 0, 1, newMode);
                this.m_iteMgr.SetFanControlOutputModeSelection(FanControlOutputModeSelection.SmartGuardianMode, FanControlOutputModeSelection.OnOffMode, FanControlOutputModeSelection.SmartGuardianMode);
            }
            else
            {
                this.m_iteMgr.SetFanSmartGuardianConfig(0, ref fanSpeedConfig);
                this.m_virtual2PhysicalFanControlTable.ChangeFanControlIndex(fanControlIndex, 1, 1, newMode);
                this.m_iteMgr.SetFanControlOutputModeSelection(FanControlOutputModeSelection.OnOffMode, FanControlOutputModeSelection.SmartGuardianMode, FanControlOutputModeSelection.SmartGuardianMode);
            }
        }

        /// <summary>
        /// Switches virtual position 1 between physical 4 for PWM and physical 1 for Voltage in the
        /// same way as the MHID_F001 handler. The second output selection written, OnOff for PWM
        /// and SmartGuardian for Voltage, is the one InitFanMappingTable tests for this board.
        /// </summary>
        private void SetupFanSpeedControlMode4MHID_E00C(int fanControlIndex, FanSpeedControlModes newMode)
        {
            // Supported only once
            if (fanControlIndex != 1)
            {
                return;
            }

            if (this.m_iteMgr == null)
            {
                return;
            }

            SmartGuardianFanConfig fanSpeedConfig = new SmartGuardianFanConfig();
            if (newMode == FanSpeedControlModes.PWM)
            {
                this.m_iteMgr.SetFanSmartGuardianConfig(1, ref fanSpeedConfig);
                this.m_virtual2PhysicalFanControlTable.ChangeFanControlIndex(fanControlIndex, 4, 1, newMode);
                this.m_iteMgr.SetFanControlOutputModeSelection(FanControlOutputModeSelection.SmartGuardianMode, FanControlOutputModeSelection.OnOffMode, FanControlOutputModeSelection.SmartGuardianMode);
            }
            else
            {
                this.m_iteMgr.SetFanSmartGuardianConfig(4, ref fanSpeedConfig);
                this.m_virtual2PhysicalFanControlTable.ChangeFanControlIndex(fanControlIndex, 1, 1, newMode);
                this.m_iteMgr.SetFanControlOutputModeSelection(FanControlOutputModeSelection.SmartGuardianMode, FanControlOutputModeSelection.SmartGuardianMode, FanControlOutputModeSelection.SmartGuardianMode);
            }
        }

        private void WriteProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (this.m_iteMgr == null)
            {
                return;
            }

            switch (this.m_iteMgr.chip)
            {
                case Chip.IT8620E:
                case Chip.IT8628E:
                    this.WriteProtectValue2it8620(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
                case Chip.IT8728F:
                default:
                    this.WriteProtectValue2it8728(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
            }
        }

        private void WriteProtectValue2it8728(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalIndex = 0;
            SmartGuardianFanConfig iteFanConfig = null;
            SmartGuardianFanConfig fanConfig = null;

            // Validate Parameters,
            // Only 3 fan control registers setting by IT8620/IT8628
            if (fanControlIndex > 3)
            {
                return;
            }

            try
            {
                physicalIndex = fanControlIndex;

                // Enable Fan Control
                if (this.CheckEnableFanControlOutputMode(physicalIndex) == false)
                {
                    this.EnableFanControlOutputMode(physicalIndex, true);
                }

                if (this.UsingExtendedTemperature == true)
                {
                    fanConfig = new SmartGuardianFanConfig();
                    iteFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.RetrieveProtectValueForExtendedTemperature(ref iteFanConfig, ref fanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref fanConfig);
                }
                else
                {
                    iteFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref iteFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the collection entry at slopeIndex to m_iteMgr channel fanControlIndex, first
        /// turning on that channel's control output if CheckEnableFanControlOutputMode reports it
        /// off. Indices above 5 return silently. With UsingExtendedTemperature, the entry is
        /// converted by RetrieveProtectValueForExtendedTemperature into a new config, and that
        /// config is written instead.
        /// </summary>
        private void WriteProtectValue2it8620(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalIndex = 0;
            SmartGuardianFanConfig iteFanConfig = null;
            SmartGuardianFanConfig fanConfig = null;

            // Validate Parameters,
            // The first 4 fan control registers were disable, if system is supported H2RAM driver.
            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                physicalIndex = fanControlIndex;

                // Enable Fan Control
                if (this.CheckEnableFanControlOutputMode(physicalIndex) == false)
                {
                    this.EnableFanControlOutputMode(physicalIndex, true);
                }

                if (this.UsingExtendedTemperature == true)
                {
                    fanConfig = new SmartGuardianFanConfig();
                    iteFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.RetrieveProtectValueForExtendedTemperature(ref iteFanConfig, ref fanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref fanConfig);
                }
                else
                {
                    iteFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref iteFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        private void WriteProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            if (this.m_iteMgr == null)
            {
                return;
            }

            switch (this.m_iteMgr.chip)
            {
                case Chip.IT8620E:
                case Chip.IT8628E:
                    this.WriteProtectValue2it8620(fanControlIndex, ref smartGuardianFanConfig);
                    break;
                case Chip.IT8728F:
                default:
                    this.WriteProtectValue2it8728(fanControlIndex, ref smartGuardianFanConfig);
                    break;
            }
        }

        private void WriteProtectValue2it8728(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int physicalIndex = 0;
            SmartGuardianFanConfig fanConfig = null;

            // Validate Parameters,
            // Only 3 fan control registers setting by IT8620/IT8628
            if (fanControlIndex > 3)
            {
                return;
            }

            try
            {
                physicalIndex = fanControlIndex;

                // Enable Fan Control
                if (this.CheckEnableFanControlOutputMode(physicalIndex) == false)
                {
                    this.EnableFanControlOutputMode(physicalIndex, true);
                }

                if (this.UsingExtendedTemperature == true)
                {
                    fanConfig = new SmartGuardianFanConfig();
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref fanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref fanConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Single-config form of the collection overload, with the same index limit, output enable
        /// step and extended temperature conversion, but no slope index.
        /// </summary>
        private void WriteProtectValue2it8620(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int physicalIndex = 0;
            SmartGuardianFanConfig fanConfig = null;

            // Validate Parameters,
            // The first 4 fan control registers were disable, if system is supported H2RAM driver.
            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                physicalIndex = fanControlIndex;

                // Enable Fan Control
                if (this.CheckEnableFanControlOutputMode(physicalIndex) == false)
                {
                    this.EnableFanControlOutputMode(physicalIndex, true);
                }

                if (this.UsingExtendedTemperature == true)
                {
                    fanConfig = new SmartGuardianFanConfig();
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref fanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref fanConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(physicalIndex, ref smartGuardianFanConfig);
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
