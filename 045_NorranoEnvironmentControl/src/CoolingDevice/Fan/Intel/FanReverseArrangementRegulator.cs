/*
 * Controls fan outputs and reads temperatures and fan speeds for one board layout, chosen by its
 * motherboard health identification. The constructor resolves that identification and runs
 * InitObjects, which finds the controller objects, fills the virtual-to-physical fan table and the
 * temperature input table, then fixes the fan counts. In this class only MHID_E00D fills the
 * tables, so any other value makes setup throw and leaves IsSupported false. Each public call
 * splits a fan control index: indexes below the table's Count map to a physical output on
 * m_iteMgr, while higher ones, when H2RamFlag is set, are shifted down by that Count and go to the
 * H2RAM manager or m_ite879xMgr.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    using System.Collections.Generic;
    using Norrano.EnvironmentControl.CoolingDevice.Fan.Convertors.Location;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
    using Norrano.EnvironmentControl.LowPinCount;
    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
    using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate;
    using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;

    /// <summary>
    /// This class is FanRegulator of reverse arrangement CE.
    /// In order to match with the corresponding numbers appearing in the setup BIOS.
    /// </summary>
    internal class FanReverseArrangementRegulator : FanCooler
    {
        /// <summary>
        /// Used as MaxSlopeCount and as the highest physical index WriteProtectValue2it8728
        /// accepts, so that writer takes indexes 0 to 3.
        /// </summary>
        private const int VAL_MAX_EC_FANCONTROL = 3;
        /// <summary>
        /// Singleton source of the board identification, fetched lazily in the constructor and
        /// again in InitObjects when still null.
        /// </summary>
        private MotherboardHealthIdentifier m_mbHealthIdentifier = null;
        /// <summary>
        /// Serves the fan controls past the end of the virtual table; it stays null unless the
        /// board is MHID_E00D and the finder returns one, and H2RamFlag is true only when it and
        /// m_ite879xMgr are both set.
        /// </summary>
        private ITH2RamSmartFan m_iteH2RamManager = null;
        /// <summary>
        /// Second monitor object built from the H2RAM manager's chip model, address and version; it
        /// supplies the speed readings and the extra temperature readings that follow the main
        /// chip's readings.
        /// </summary>
        private IT8XXXBase m_ite879xMgr = null;
        /// <summary>
        /// Maps the temperature selection index the chip reports to a FanTemperatureInput; its
        /// positions also decide which readings are kept and how temperatures are named, and for
        /// MHID_E00D it has six entries.
        /// </summary>
        private List<FanTemperatureInput> m_temperatureInputTable = null;
        /// <summary>
        /// Maps virtual fan control indexes to physical control and tachometer indexes on m_iteMgr;
        /// its Count is the boundary between mapped controls and H2RAM controls in every public
        /// method that splits indexes.
        /// </summary>
        private VirtualToPhysicalIndexTableEx m_virtual2PhysicalFanControlTable = null;

        #region Constructor(s)        
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public FanReverseArrangementRegulator()
            : this(MotherboardHealthIdentification.None)
        {
        }

        /// <summary>
        /// Constructs a new instance by the specific motherboard health identification.
        /// </summary>
        /// <param name="healthid">Specifies the motherboard health identification.</param>
        public FanReverseArrangementRegulator(MotherboardHealthIdentification healthid)
        {
            // Holds the identification actually used; if neither the caller nor the identifier
            // supplies a board, it stays None and setup throws because no table gets filled.
            MotherboardHealthIdentification mbHealth = MotherboardHealthIdentification.None;

            // Starts unsupported; InitFanObjects sets this true, and the catch below turns it back
            // to false if a later setup step throws, so a half-built instance reports unsupported.
            IsSupported = false;

            // Counts start at zero; InitFanObjects raises the fan counts from the hardware and
            // InitFanRelativeVariables sets their final values at the end of InitObjects.
            H2RamFlag = false;
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            TemperatureInputCount = 0;
            UsingExtendedTemperature = false;
            // MaxSlopeCount is fixed at 3 and is how many slope entries the collection form of
            // GetProtectValue asks for.
            MaxSlopeCount = VAL_MAX_EC_FANCONTROL;
            HealthNumber = MotherboardHealthIdentification.None;
            // None means the caller gave no board, so the identification is read from the
            // singleton identifier; any other value is used as given, with no check that it
            // matches the hardware.
            if (MotherboardHealthIdentification.None == healthid)
            {
                // Get the Health Identification
                if (m_mbHealthIdentifier == null)
                {
                    m_mbHealthIdentifier = MotherboardHealthIdentifier.Instance;
                }

                m_mbHealthIdentifier.GetGroupNumber(out mbHealth);
            }
            else
            {
                mbHealth = healthid;
            }

            // Any setup failure, including the NotSupportedException thrown when no controller is
            // found or no table matches the board, is swallowed here, so construction still
            // succeeds but with IsSupported false.
            try
            {
                InitObjects(mbHealth);
            }
            catch
            {
                IsSupported = false;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets H2Ram flag.
        /// </summary>
        public bool H2RamFlag { get; protected set; }

        /// <summary>
        /// Gets or sets the motherboard health identification number.
        /// </summary>
        public MotherboardHealthIdentification HealthNumber { get; protected set; }
        #endregion

        #region Interface of FanCooler
        /// <summary>
        /// Sets protection value(4 levels).
        /// </summary>
        /// <param name="fanControlIndex">Specify the fan control index.</param>
        /// <param name="smartGuardianFanConfigs">Specify the SmartGuardian config collection.</param>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Writes slope entry 0 of the collection through the four-argument overload, which
            // also checks the index and the collection.
            this.SetProtectValue(fanControlIndex, 0, ref smartGuardianFanConfigs);
        }

        /// <summary>
        /// Sets the SmartGuardian config by index.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="slopeIndex">Specifies the slope index.</param>
        /// <param name="smartGuardianFanConfigs">Specifies the SmartGuardian config collection.</param>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Index ends up as either the H2RAM offset or the physical index from the table,
            // depending on which side of the table's Count fanControlIndex falls.
            int Index = 0;

            // Only upper bounds are checked: fanControlIndex must be below FanControlCount (6 for
            // MHID_E00D), the collection must hold at least one entry and slopeIndex must point
            // into it.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            if (smartGuardianFanConfigs.Count == 0)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            if (slopeIndex >= smartGuardianFanConfigs.Count)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            try
            {
                // H2RAM controls take the whole collection, so slopeIndex is not applied on this
                // path. Example: with three table entries, fanControlIndex 4 becomes H2RAM index
                // 1.
                if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
                {
                    Index = fanControlIndex - this.m_virtual2PhysicalFanControlTable.Count;

                    this.m_iteH2RamManager.SetFanSmartGuardianConfig(Index, ref smartGuardianFanConfigs);
                }
                else
                {
                    // Mapped controls write only the entry at slopeIndex to the physical output;
                    // WriteProtectValue2it8620 returns without writing when the physical index is
                    // above 5.
                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    this.WriteProtectValue2it8620(Index, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets protection value(4 levels) by calibrate mode.
        /// </summary>
        /// <param name="fanControlIndex">Specify the fan control index.</param>
        /// <param name="bCalibrateMode">true : calibrate mode;false : normal mode.</param>
        /// <param name="smartGuardianFanConfigs">Specify the SmartGuardian config collection.</param>
        public override void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Uses slope entry 0 through the slope-aware calibrate overload.
            this.SetProtectValue(fanControlIndex, 0, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        /// <summary>
        /// Sets the SmartGuardian config by index.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="slopeIndex">Specifies the slope index.</param>
        /// <param name="bCalibrateMode">true : calibrate mode;false : normal mode.</param>
        /// <param name="smartGuardianFanConfigs">Specifies the SmartGuardian config collection.</param>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int Index = 0;

            // Unlike the overload without bCalibrateMode, only the control index is checked here;
            // the collection and slopeIndex go on to the write paths unchecked.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            try
            {
                if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
                {
                    Index = fanControlIndex - this.m_virtual2PhysicalFanControlTable.Count;

                    // For H2RAM controls, calibrate mode calls ResetCalibrationPwm on the H2RAM
                    // manager instead of writing the collection; normal mode writes the whole
                    // collection.
                    if (bCalibrateMode)
                    {
                        this.m_iteH2RamManager.ResetCalibrationPwm();
                    }
                    else
                    {
                        this.m_iteH2RamManager.SetFanSmartGuardianConfig(Index, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    // Mapped controls write the slope entry the same way in both modes, so
                    // bCalibrateMode only changes the H2RAM side.
                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    this.WriteProtectValue2it8620(Index, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the protection value(4 levels).
        /// </summary>
        /// <param name="fanControlIndex">Specify the fan control index.</param>
        /// <param name="pSmartGuardianFanConfigs">Specify the SmartGuardian config collection.</param>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            int Index = 0;
            // Marks that a single raw config was read from m_iteMgr and must still be expanded
            // into the caller's collection; the H2RAM path fills the collection directly and
            // leaves it false.
            bool bParsing = false;
            SmartGuardianFanConfig smartGuardianFanConfig = new SmartGuardianFanConfig();

            // Out-of-range control indexes throw before anything is read, leaving the caller's
            // collection as it was.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            try
            {
                if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
                {
                    Index = fanControlIndex - this.m_virtual2PhysicalFanControlTable.Count;

                    // The H2RAM manager is asked for MaxSlopeCount (3) entries, written straight
                    // into the caller's collection.
                    this.m_iteH2RamManager.GetFanSmartGuardianConfig(Index, this.MaxSlopeCount, ref pSmartGuardianFanConfigs);
                }
                else
                {
                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    this.m_iteMgr.GetFanSmartGuardianConfig(Index, ref smartGuardianFanConfig);
                    bParsing = true;
                }

                if (bParsing)
                {
                    // RetrieveProtectValue turns the one config read from the chip into entries of
                    // the caller's collection, using MaxSlopeCount as the slope count.
                    this.RetrieveProtectValue(ref smartGuardianFanConfig, this.MaxSlopeCount, ref pSmartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the protection value.
        /// </summary>
        /// <param name="fanControlIndex">Specify the fan control index.</param>
        /// <param name="smartGuardianFanConfig">Specify the SmartGuardian config.</param>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int Index = 0;

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            try
            {
                if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
                {
                    Index = fanControlIndex - this.m_virtual2PhysicalFanControlTable.Count;

                    // The H2RAM manager takes collections, so the single config is wrapped in a
                    // new one-entry collection.
                    SmartGuardianFanConfigCollection smartGuardianFanConfigs = new SmartGuardianFanConfigCollection();
                    smartGuardianFanConfigs.Add(smartGuardianFanConfig);

                    this.m_iteH2RamManager.SetFanSmartGuardianConfig(Index, ref smartGuardianFanConfigs);
                }
                else
                {
                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    // Mapped controls write the config directly; a physical index above 5 is
                    // skipped silently by the writer.
                    this.WriteProtectValue2it8620(Index, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the protection value.
        /// </summary>
        /// <param name="fanControlIndex">Specify the fan control index.</param>
        /// <param name="pSmartGuardianFanConfig">Specify the SmartGuardian config.</param>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            int Index = 0;
            SmartGuardianFanConfig smartGuardianFanConfig = null;
            SmartGuardianFanConfigCollection smartGuardianFanConfigs = null;

            // The caller must pass an existing object, whose fields are set in place. They are
            // zeroed first, so the caller sees zeros when the index check throws, when the H2RAM
            // manager returns no entries, or when a read fails before the copy.
            pSmartGuardianFanConfig.DeltaTemperature = 0;
            pSmartGuardianFanConfig.FanSpeed = 0;
            pSmartGuardianFanConfig.Slope = 0;
            pSmartGuardianFanConfig.StartPWM = 0;
            pSmartGuardianFanConfig.TargetZoneBoundary = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = 0;

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            try
            {
                if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
                {
                    Index = fanControlIndex - this.m_virtual2PhysicalFanControlTable.Count;

                    smartGuardianFanConfigs = new SmartGuardianFanConfigCollection();
                    // Only one slope entry is requested, and only the first returned entry is
                    // used.
                    this.m_iteH2RamManager.GetFanSmartGuardianConfig(Index, 1, ref smartGuardianFanConfigs);

                    if (smartGuardianFanConfigs.Count > 0)
                    {
                        smartGuardianFanConfig = smartGuardianFanConfigs[0];
                    }
                }
                else
                {
                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    smartGuardianFanConfig = new SmartGuardianFanConfig();
                    this.m_iteMgr.GetFanSmartGuardianConfig(Index, ref smartGuardianFanConfig);
                }

                // Null here means the H2RAM manager returned an empty collection; the zeroed
                // output is kept.
                if (null == smartGuardianFanConfig)
                {
                    return;
                }

                // Fields are copied one by one into the caller's object rather than replacing the
                // reference, so other holders of that object see the new values.
                pSmartGuardianFanConfig.DeltaTemperature = smartGuardianFanConfig.DeltaTemperature;
                pSmartGuardianFanConfig.FanSpeed = smartGuardianFanConfig.FanSpeed;
                pSmartGuardianFanConfig.Slope = smartGuardianFanConfig.Slope;
                pSmartGuardianFanConfig.StartPWM = smartGuardianFanConfig.StartPWM;
                pSmartGuardianFanConfig.TargetZoneBoundary = smartGuardianFanConfig.TargetZoneBoundary;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = smartGuardianFanConfig.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = smartGuardianFanConfig.TemperatureLimitValueOfFanStart;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets CPU FAN speed(rpm).
        /// </summary>
        /// <param name="fanSpeed">CPU FAN speed(rpm).</param>
        public override void GetCpuFanSpeed(out float fanSpeed)
        {
            // No separate CPU fan reading is made here; the result is always 0, and fan speeds
            // come from GetFanSpeed.
            fanSpeed = 0;
        }

        /// <summary>
        /// Gets FAN speed(rpm).
        /// </summary>
        /// <param name="fanIndex">Specify the fan index.</param>        
        /// <param name="fanSpeed">FAN speed(rpm).</param>
        public override void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            int Index = 0;
            List<float> FanSpeeds = new List<float>();

            fanSpeed = 0;

            try
            {
                // Indexes at or past the table's Count read m_ite879xMgr directly, offset by that
                // Count; with three table entries, fanIndex 4 reads that monitor's reading 1.
                if (this.H2RamFlag && fanIndex >= this.m_virtual2PhysicalFanControlTable.Count)
                {
                    Index = fanIndex - this.m_virtual2PhysicalFanControlTable.Count;

                    this.m_ite879xMgr.Update();
                    this.m_ite879xMgr.GetFanHardwareMonitorDatas(ref FanSpeeds);

                    // An offset past the returned readings leaves fanSpeed at 0 instead of
                    // throwing.
                    if (Index < FanSpeeds.Count)
                    {
                        fanSpeed = FanSpeeds[Index];
                    }
                }
                else
                {
                    // Mapped fans read every speed from m_iteMgr and pick the one at the
                    // tachometer index the table gives, which can differ from the control index.
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref FanSpeeds);

                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(fanIndex);

                    // Same rule as above: a physical index past the readings yields 0.
                    if (Index < FanSpeeds.Count)
                    {
                        fanSpeed = FanSpeeds[Index];
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets FAN speed(rpm).
        /// </summary>
        /// <param name="fanIndex">Specify the fan index.</param>        
        /// <param name="bSwitchFanIndex">true : virtual index;false : physical index.</param>
        /// <param name="fanSpeed">FAN speed(rpm).</param>
        public override void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            this.GetFanSpeed(fanIndex, out fanSpeed);
        }

        /// <summary>
        /// Gets the hardware monitor fan index display name.
        /// </summary>
        /// <param name="fanIndex">Specify the fan index.</param>
        /// <param name="pDisplayName">Display name.</param>
        public override void GetFanDisplayName(int fanIndex, out string pDisplayName)
        {
            // Empty is returned when setup failed; otherwise the name depends on HealthNumber.
            pDisplayName = string.Empty;

            if (!this.IsSupported)
            {
                return;
            }

            // For MHID_E00D, fan names and fan control names come from the same lookup, so a fan
            // index and the matching control index get the same name.
            this.RetrieveFanDisplayName(this.HealthNumber, fanIndex, out pDisplayName);
        }

        /// <summary>
        /// Gets the hardware monitor fan control display name.
        /// </summary>
        /// <param name="fanControlIndex">Specify the fan control index.</param>
        /// <param name="pDisplayName">Display name.</param>
        public override void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            if (!this.IsSupported)
            {
                return;
            }

            // Example for MHID_E00D: index 2 gives "System Fan 1 Pump" and index 3 gives "System
            // Fan 2".
            this.RetrieveFanControlDisplayName(this.HealthNumber, fanControlIndex, out pDisplayName);
        }

        /// <summary>
        /// Sets calibration PWM by pwm percentage.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="pwmPercentage">Specifies the specific pwm percentage.</param>
        public override void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            int Index = 0;
            SmartGuardianFanConfig smartGuardianFanConfig = new SmartGuardianFanConfig();

            float PwmMax = 0;
            float beginTempValue = 0;
            float maxTempValue = 0;

            float deltaSlope = 0;

            float valPwmCustom = 0;
            float valPwmSlope = 0;
            try
            {
                // Builds a ramp: the fan starts at the requested share of MaxPwmValue at
                // temperature 50 and climbs to MaxPwmValue at 80. Example with a MaxPwmValue of
                // 128 and pwmPercentage 50: valPwmCustom is 64, valPwmSlope is 64 and Slope is 64
                // / 30, about 2.13 per unit of temperature.
                PwmMax = this.m_iteMgr.MaxPwmValue;

                // pwmPercentage is not range checked; a value above 100 gives valPwmCustom above
                // PwmMax and a negative Slope.
                valPwmCustom = pwmPercentage * (PwmMax / 100);
                beginTempValue = 50;
                maxTempValue = 80;
                valPwmSlope = PwmMax - valPwmCustom;
                deltaSlope = valPwmSlope / (maxTempValue - beginTempValue);

                smartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
                smartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)beginTempValue;
                smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)maxTempValue;
                // Floor then the byte cast drops the fraction, so 50 percent of a MaxPwmValue of
                // 255 (about 127.5) becomes 127.
                smartGuardianFanConfig.StartPWM = (byte)System.Math.Floor(valPwmCustom);
                smartGuardianFanConfig.Slope = deltaSlope;
                smartGuardianFanConfig.DeltaTemperature = 3;
                smartGuardianFanConfig.TargetZoneBoundary = 0;

                // The H2RAM manager receives only StartPWM, with no control index; the full ramp
                // config is written only for mapped controls.
                if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
                {
                    this.m_iteH2RamManager.SetCalibrationPwm(smartGuardianFanConfig.StartPWM);
                }
                else
                {
                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Resets calirbration PWM.
        /// </summary>
        public override void ResetCalibrationPwm()
        {
            if (!this.H2RamFlag)
            {
                return;
            }

            this.m_iteH2RamManager.ResetCalibrationPwm();
        }

        /// <summary>
        /// Sets fan speed by specific percentage at fixed mode.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="pwmPercentage">Specifies the specific pwm percentage.</param>
        public override void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            int Index = 0;
            SmartGuardianFanConfig smartGuardianFanConfig = new SmartGuardianFanConfig();

            float PwmMax = 0;
            float beginTempValue = 0;
            float maxTempValue = 0;

            float deltaSlope = 0;

            float valPwmCustom = 0;
            float valPwmSlope = 0;
            try
            {
                PwmMax = this.m_iteMgr.MaxPwmValue;

                valPwmCustom = pwmPercentage * (PwmMax / 100);
                // A one-unit band makes the curve almost a step: the fan start limit is 70 and the
                // full-speed limit 71. Example with MaxPwmValue 128 and 25 percent: StartPWM is 32
                // and deltaSlope is 96.
                beginTempValue = 70;
                maxTempValue = (beginTempValue + 1);
                valPwmSlope = PwmMax - valPwmCustom;
                deltaSlope = valPwmSlope / (maxTempValue - beginTempValue);

                smartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
                smartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)beginTempValue;
                smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)maxTempValue;
                smartGuardianFanConfig.StartPWM = (byte)System.Math.Floor(valPwmCustom);
                // Slope is not the computed gradient but 1 whenever any headroom remains above
                // valPwmCustom, and 0 only when valPwmCustom equals PwmMax exactly.
                smartGuardianFanConfig.Slope = (deltaSlope != 0) ? 1 : 0;
                smartGuardianFanConfig.DeltaTemperature = 3;
                smartGuardianFanConfig.TargetZoneBoundary = 0;

                // H2RAM controls get only StartPWM at their offset index; mapped controls get the
                // full config through the table.
                if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
                {
                    Index = fanControlIndex - this.m_virtual2PhysicalFanControlTable.Count;

                    this.m_iteH2RamManager.SetFanSmartGuardianConfig(Index, smartGuardianFanConfig.StartPWM);
                }
                else
                {
                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the current control operation mode is software or not.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <returns>true : software mode.false : hardware mode.</returns>
        public override bool IsSoftwareOperationMode(int fanControlIndex)
        {
            bool bSoftwareMode = false;

            // H2RAM controls report hardware mode; every index below the table's Count, and any
            // index when H2RamFlag is false, reports software mode. fanControlIndex is not range
            // checked.
            if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
            {
                bSoftwareMode = false;
            }
            else
            {
                bSoftwareMode = true;
            }

            return bSoftwareMode;
        }

        /// <summary>
        /// Gets target TEMPERATURE at temperature table.
        /// </summary>
        /// <param name="temperatureIndex">Specify the temperature index.</param>
        /// <param name="targetTemperature">Target temperature.</param>
        public override void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            List<float> TemperatureDatas = null;

            targetTemperature = 0;

            // Unsupported setups return 0 without touching the hardware.
            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                TemperatureDatas = new List<float>();
                // The full reading list is rebuilt on every call, so each call refreshes the chip;
                // temperatureIndex addresses the filtered list, which can be shorter than the
                // chip's own list.
                this.RetrieveTemperatureHardwareMonitorDatas(ref TemperatureDatas);

                if (temperatureIndex < TemperatureDatas.Count)
                {
                    targetTemperature = TemperatureDatas[temperatureIndex];
                }
            }
            catch
            {
                // Any read failure yields 0 rather than an exception, unlike the fan speed
                // getters, which rethrow.
                targetTemperature = 0;
            }
        }

        /// <summary>
        /// Gets the index of the current temperature input.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="pTemperatureInputSelection">The temperature input.</param>
        public override void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            int Index = 0;
            int tempInternalIndex = 0;

            // Unknown is the answer for unsupported setups, out-of-range indexes and any failure,
            // so callers get no exception from here.
            pTemperatureInputSelection = FanTemperatureInput.Unknown;

            if (!this.IsSupported)
            {
                return;
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }

            try
            {
                if (this.H2RamFlag && fanControlIndex >= m_virtual2PhysicalFanControlTable.Count)
                {
                    Index = fanControlIndex - m_virtual2PhysicalFanControlTable.Count;

                    // H2RAM offsets 0 to 2 are fixed to external sensor inputs 1 to 3; any other
                    // offset stays Unknown.
                    switch (Index)
                    {
                        case 0:
                            pTemperatureInputSelection = FanTemperatureInput.TemperatureSensor1Input;
                            break;

                        case 1:
                            pTemperatureInputSelection = FanTemperatureInput.TemperatureSensor2Input;
                            break;

                        case 2:
                            pTemperatureInputSelection = FanTemperatureInput.TemperatureSensor3Input;
                            break;
                    }
                }
                else
                {
                    Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    // The chip returns a raw selection index, translated through
                    // m_temperatureInputTable; for MHID_E00D raw 0 is CPU and raw 3 is
                    // TemperatureSensor1Input, and values past the table stay Unknown.
                    this.m_iteMgr.GetTemperatureInputSelection(Index, false, out tempInternalIndex);

                    if (tempInternalIndex < this.m_temperatureInputTable.Count)
                    {
                        pTemperatureInputSelection = this.m_temperatureInputTable[tempInternalIndex];
                    }
                }
            }
            catch
            {
                pTemperatureInputSelection = FanTemperatureInput.Unknown;
            }
        }

        /// <summary>
        /// Gets the index of the current temperature input.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="pTemperatureInputSelection">The temperature input.</param>
        public override void GetTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputSelection)
        {
            int Index = 0;
            int nCurrentInput = 0;

            pTemperatureInputSelection = 0;

            if (!this.IsSupported)
            {
                return;
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }

            try
            {
                // Unlike the enum overload, fanControlIndex goes to m_iteMgr without table mapping
                // or an H2RAM split, and the raw chip selection value is returned as is; failures
                // give 0.
                Index = fanControlIndex;

                this.m_iteMgr.GetTemperatureInputSelection(Index, false, out nCurrentInput);

                pTemperatureInputSelection = nCurrentInput;
            }
            catch
            {
                pTemperatureInputSelection = 0;
            }
        }

        /// <summary>
        /// Sets the input selection by specific fan index for temperature source.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="newTemperatureInputSelection">Specifies the new input selection.</param>
        /// <returns>true : support.false : not support.</returns>
        public override bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            // Changing the temperature source is not offered here; the call changes nothing and
            // reports false.
            return false;
        }

        /// <summary>
        /// Gets temperature index display name.
        /// </summary>
        /// <param name="temperatureIndex">Specify the temperature index.</param>
        /// <param name="pDisplayName">Display name.</param>
        public override void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            // "Temperature" is the fallback for unsupported setups and for indexes at or past
            // TemperatureInputCount (6 for MHID_E00D).
            pDisplayName = "Temperature";

            if (!this.IsSupported)
            {
                return;
            }

            if (temperatureIndex >= this.TemperatureInputCount)
            {
                return;
            }

            this.RetrieveTemperatureDisplayName(this.HealthNumber, temperatureIndex, out pDisplayName);
        }

        /// <summary>
        /// Gets all HWM data.
        /// </summary>
        /// <param name="pTemperatureDatas">Temperature datas.</param>
        /// <param name="pFanSpeedDatas">FAN speed datas.</param>
        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (!this.IsSupported)
            {
                return;
            }
                
            // Both lists are cleared and refilled; a temperature failure leaves an empty
            // temperature list, while a fan speed failure reaches the caller after the temperature
            // list is filled.
            this.RetrieveTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
            this.RetrieveFanHardwareMonitorDatas(ref pFanSpeedDatas);
        }

        /// <summary>
        /// Gets the fan speed mode change to able or not at fan control.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <returns>true : changeable. false : unchangeable.</returns>
        public override bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            // Mode changes are reported unavailable for every control.
            return false;
        }

        /// <summary>
        /// Gets the fan speed control mode by fan control index.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="pCurrentMode">The fan speed control mode.</param>
        public override void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            pCurrentMode = FanSpeedControlModes.None;

            // H2RAM controls have no entry in the table and report None; mapped controls report
            // the mode the table holds, HardwareMode for the entry registered with one in
            // InitFanMappingTable.
            if (this.H2RamFlag && fanControlIndex >= this.m_virtual2PhysicalFanControlTable.Count)
            {
                pCurrentMode = FanSpeedControlModes.None;
                return;
            }

            this.m_virtual2PhysicalFanControlTable.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
        }

        /// <summary>
        /// Sets the fan speed control mode by fan control index.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="newMode">Specifies the new fan speed control mode.</param>
        public override void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
        }

        /// <summary>
        /// Gets the status of enable tachometer closed loop mode.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <returns>true : enable. false : disable.</returns>
        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            // Closed loop mode is reported off here, and EnableTachometerClosedLoopMode below
            // returns false as well.
            return false;
        }

        /// <summary>
        /// Enables tachometer closed loop mode.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="bEnable">true : enable(need check power config).false : disable.</param>
        /// <returns>true : OK.</returns>
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            return false;
        }
        #endregion

        #region Init/Retrieve Normal FAN Objects.
        /// <summary>
        /// Inits FAN objects.
        /// </summary>
        /// <param name="healthNumber">Specificies health number.</param>
        protected void InitFanObjects(MotherboardHealthIdentification healthNumber)
        {
            IT8XXXFinder Finder = null;
            bool bHook = false;
            bool bIT8790Flag = false;
            bool bIT879xFlag = false;

            // Returns early when m_iteMgr is already set, so repeating setup keeps the existing
            // controller objects and counts.
            if (this.m_iteMgr != null)
            {
                return;
            }

            try
            {
                Finder = IT8XXXFinder.Instance;

                // Only MHID_E00D looks for the H2RAM manager; every board searches for the main
                // controller.
                if (healthNumber == MotherboardHealthIdentification.MHID_E00D)
                {
                    bHook = true;
                    bIT8790Flag = true;
                }
                else
                {
                    bHook = true;
                    bIT8790Flag = false;
                    bIT879xFlag = false;
                }

                if (bHook)
                {
                    // Find fills m_iteMgr through its out argument; null afterwards means no
                    // controller was found, which the check below turns into
                    // NotSupportedException.
                    Finder.Find(true, out this.m_iteMgr);
                }

                if (this.m_iteMgr == null)
                {
                    throw new System.NotSupportedException();
                }

                if (bIT8790Flag)
                {
                    Finder.Find(out this.m_iteH2RamManager);

                    if (this.m_iteH2RamManager != null)
                    {
                        // The second monitor is built from the H2RAM manager's ChipModel,
                        // ECAddressMap.BaseAddress and Version, so it exists only when that
                        // manager was found.
                        m_ite879xMgr = new IT8790(this.m_iteH2RamManager.ChipModel, this.m_iteH2RamManager.ECAddressMap.BaseAddress, this.m_iteH2RamManager.Version);
                    }
                }

                if (null == m_ite879xMgr)
                {
                    if (bIT879xFlag)
                    {
                        Finder.Find(false, out this.m_ite879xMgr);
                    }
                }

                // FAN Control
                this.FanControlCount = this.m_iteMgr.ActualFanControlRegisterCount;
                // IsSupported turns true here, before the tables are built; a later throw is
                // caught in the constructor, which resets it.
                this.IsSupported = true;
                this.MaxPwmValue = this.m_iteMgr.MaxPwmValue;

                // FAN Tachometer Input.
                this.FanTachometerInputCount += this.m_iteMgr.FanTachometerCount;

                // With the second monitor present, its control registers are added to
                // FanControlCount and three tachometer inputs are counted for it;
                // InitFanRelativeVariables later overwrites both counts.
                if (m_ite879xMgr != null)
                {
                    this.FanControlCount += this.m_ite879xMgr.FanControlRegisterCount;
                    // H2RamFlag needs both objects; it is the switch the public methods check
                    // before treating high indexes as H2RAM controls.
                    this.H2RamFlag = (this.m_iteH2RamManager != null);
                    this.FanTachometerInputCount += 3;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inits FAN relative variables.
        /// </summary>
        /// <param name="healthid">Specifies the health identification.</param>
        protected virtual void InitFanRelativeVariables(MotherboardHealthIdentification healthid)
        {
            // Runs last in InitObjects and replaces the hardware-derived counts: MHID_E00D gets
            // six controls and six tachometer inputs, so with three table entries indexes 3 to 5
            // fall to the H2RAM side. With this class's mapping table step, other boards throw
            // before reaching here.
            if (healthid == MotherboardHealthIdentification.MHID_E00D)
            {
                this.FanControlCount = 6;
                this.FanTachometerInputCount = 6;
            }
            else
            {
                this.FanControlCount = 0;
                this.FanTachometerInputCount = 0;
            }
        }

        /// <summary>
        /// Inits FAN mapping table.
        /// </summary>
        /// <param name="healthid">Specifies the health identification.</param>
        protected virtual void InitFanMappingTable(MotherboardHealthIdentification healthid)
        {
            // The table is created once and cleared on reuse, so repeated setup does not append
            // duplicate entries.
            if (this.m_virtual2PhysicalFanControlTable == null)
            {
                this.m_virtual2PhysicalFanControlTable = new VirtualToPhysicalIndexTableEx();
            }

            if (this.m_virtual2PhysicalFanControlTable.Count > 0)
            {
                this.m_virtual2PhysicalFanControlTable.Clear();
            }

            if (healthid == MotherboardHealthIdentification.MHID_E00D)
            {
                // Virtual controls 0 to 2 are registered with values 0, 1 and 2, the first with
                // HardwareMode; the resulting Count becomes the boundary for H2RAM indexes.
                this.m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.HardwareMode);
                this.m_virtual2PhysicalFanControlTable.Add(1);
                this.m_virtual2PhysicalFanControlTable.Add(2);
            }

            // No entries means the board is not handled; the throw makes the constructor mark the
            // instance unsupported.
            if (this.m_virtual2PhysicalFanControlTable.Count == 0)
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Inits temperature mapping table.
        /// </summary>
        /// <param name="healthid">Specifies the health identification.</param>
        protected virtual void InitTemperatureMappingTable(MotherboardHealthIdentification healthid)
        {
            // Created once and cleared on reuse, like the fan mapping table.
            if (this.m_temperatureInputTable == null)
            {
                this.m_temperatureInputTable = new List<FanTemperatureInput>();
            }

            if (this.m_temperatureInputTable.Count > 0)
            {
                this.m_temperatureInputTable.Clear();
            }

            if (healthid == MotherboardHealthIdentification.MHID_E00D)
            {
                // Order matters: positions 0 to 5 are the chip's temperature selection indexes,
                // the positions readings are filtered by, and the positions
                // RetrieveTemperatureDisplayName4MHID_E00D names.
                this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureSensor1Input);
                this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureSensor2Input);
                this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureSensor3Input);
            }

            // An empty table means the board is not handled, and the constructor turns the throw
            // into IsSupported false.
            if (this.m_temperatureInputTable.Count == 0)
            {
                throw new System.NotSupportedException();
            }

            // TemperatureInputCount bounds GetTemperatureDisplayName.
            this.TemperatureInputCount = this.m_temperatureInputTable.Count;
        }

        /// <summary>
        /// Retrieves FAN speed index display names.
        /// </summary>
        /// <param name="healthid">Specifies the health identification.</param>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="pDisplayName">Specifies FAN speed index display name.</param>
        protected virtual void RetrieveFanDisplayName(MotherboardHealthIdentification healthid, int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            // None yields an empty name; MHID_E00D uses its own naming with pump labels, and any
            // other board uses the generic naming.
            if (MotherboardHealthIdentification.None == healthid)
            {
                return;
            }

            if (healthid == MotherboardHealthIdentification.MHID_E00D)
            {
                this.RetrieveFanControlDisplayName4MHID_E00D(fanControlIndex, out pDisplayName);
            }
            else
            {
                this.RetrieveFanControlDisplayName(fanControlIndex, out pDisplayName);
            }
        }

        /// <summary>
        /// Retrieves FAN speed control display names.
        /// </summary>
        /// <param name="healthid">Specifies the health identification.</param>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="pDisplayName">Specifies FAN control display name.</param>
        protected virtual void RetrieveFanControlDisplayName(MotherboardHealthIdentification healthid, int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            // Same dispatch as RetrieveFanDisplayName, which is why fan names and control names
            // match.
            if (MotherboardHealthIdentification.None == healthid)
            {
                return;
            }

            if (healthid == MotherboardHealthIdentification.MHID_E00D)
            {
                this.RetrieveFanControlDisplayName4MHID_E00D(fanControlIndex, out pDisplayName);
            }
            else
            {
                this.RetrieveFanControlDisplayName(fanControlIndex, out pDisplayName);
            }
        }

        /// <summary>
        /// Generic naming: 0 is "CPU Fan", 1 is "CPU OPT" and any higher index n is "System Fan
        /// n-1", so index 2 gives "System Fan 1".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            int SystemFanIndex = 0;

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
                    SystemFanIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0}", SystemFanIndex);
                    break;
            }
        }

        /// <summary>
        /// MHID_E00D naming: same numbering as the generic version, but indexes 2, 4 and 5 get a
        /// "Pump" suffix; index 3 gives "System Fan 2" and index 5 gives "System Fan 4 Pump".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName4MHID_E00D(int fanControlIndex, out string pDisplayName)
        {
            int SystemFanIndex = 0;

            pDisplayName = string.Empty;
            switch (fanControlIndex)
            {
                case 0:
                    pDisplayName = "CPU Fan";
                    break;

                case 1:
                    pDisplayName = "CPU OPT";
                    break;

                case 2:
                case 4:
                case 5:
                    SystemFanIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0} Pump", SystemFanIndex);
                    break;

                default:
                    SystemFanIndex = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0}", SystemFanIndex);
                    break;
            }
        }

        /// <summary>
        /// Retrieves all HWM datas for temperature.
        /// </summary>
        /// <param name="pTemperatureDatas">Temperature datas.</param>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            // Position 1 of the chip readings is skipped only when its table entry is Unknown; the
            // MHID_E00D table holds PCH there, so nothing is skipped for that board.
            const int TEMPSENSOR_OFFSET = 1;
            List<float> temperatureRegistersPerMinute = new List<float>();
            int nCountFor879x = 0;
            int Index = 0;

            if (!this.IsSupported)
            {
                return;
            }

            // A null list is left untouched; otherwise its previous contents are discarded.
            if (pTemperatureDatas == null)
            {
                return;
            }

            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            try
            {
                // Update is called before the readings are copied, so every call goes to the chip.
                this.m_iteMgr.Update();
                this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatureRegistersPerMinute);

                for (int nLoop = 0; nLoop < temperatureRegistersPerMinute.Count; nLoop++)
                {
                    // m_temperatureInputTable must have at least two entries when the chip returns
                    // two or more readings, or this indexer throws and the catch empties the
                    // output.
                    if (nLoop == TEMPSENSOR_OFFSET && this.m_temperatureInputTable[nLoop] == FanTemperatureInput.Unknown)
                    {
                        continue;
                    }

                    pTemperatureDatas.Add(temperatureRegistersPerMinute[nLoop]);
                }

                // Second monitor readings are appended after the chip readings, each kept only if
                // the table entry at the tracked position exists and is not Unknown.
                if (this.m_ite879xMgr != null)
                {
                    this.m_ite879xMgr.Update();
                    this.m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref temperatureRegistersPerMinute);

                    // Index starts at the number of readings already kept and is reset after each
                    // check to nCountFor879x + nLoop; with three kept readings and four monitor
                    // readings, positions 3, 3, 4 and 5 are checked, and a position past the table
                    // drops that reading.
                    nCountFor879x = pTemperatureDatas.Count;
                    Index = nCountFor879x;
                    for (int nLoop = 0; nLoop < temperatureRegistersPerMinute.Count; nLoop++)
                    {
                        if (Index < this.m_temperatureInputTable.Count &&
                            this.m_temperatureInputTable[Index] != FanTemperatureInput.Unknown)
                        {
                            pTemperatureDatas.Add(temperatureRegistersPerMinute[nLoop]);
                        }

                        Index = nCountFor879x + nLoop;
                    }
                }
            }
            catch
            {
                // Any failure discards the readings collected so far, so callers get either the
                // filtered list or an empty one.
                if (pTemperatureDatas.Count > 0)
                {
                    pTemperatureDatas.Clear();
                }
            }
        }

        /// <summary>
        /// Retrieves temperature index display name.
        /// </summary>
        /// <param name="healthid">Specifies the health identification.</param>
        /// <param name="temperatureIndex">Specifies the temperature index.</param>
        /// <param name="pDisplayName">Specifies TEMPERATURE index display name.</param>
        protected virtual void RetrieveTemperatureDisplayName(MotherboardHealthIdentification healthid, int temperatureIndex, out string pDisplayName)
        {
            // Boards other than MHID_E00D always get the generic "Temperature".
            if (healthid == MotherboardHealthIdentification.MHID_E00D)
            {
                this.RetrieveTemperatureDisplayName4MHID_E00D(temperatureIndex, out pDisplayName);
            }
            else
            {
                pDisplayName = "Temperature";
            }
        }

        /// <summary>
        /// Positions 3 to 5 are the external sensors, named E_SENSOR1 to E_SENSOR3; positions 0 to
        /// 2 use the enum name from m_temperatureInputTable, giving CPU, PCH and SYSTEM for
        /// MHID_E00D. An empty table or an index past it gives "Temperature".
        /// </summary>
        protected virtual void RetrieveTemperatureDisplayName4MHID_E00D(int temperatureIndex, out string pDisplayName)
        {
            int Index = 0;
            pDisplayName = "Temperature";
            if (this.m_temperatureInputTable.Count == 0)
            {
                return;
            }

            if (temperatureIndex >= this.m_temperatureInputTable.Count)
            {
                return;
            }

            Index = temperatureIndex;
            switch (Index)
            {
                case 3:
                    pDisplayName = "E_SENSOR1";
                    break;
                case 4:
                    pDisplayName = "E_SENSOR2";
                    break;
                case 5:
                    pDisplayName = "E_SENSOR3";
                    break;
                default:
                    pDisplayName = this.m_temperatureInputTable[Index].ToString();
                    break;
            }
        }

        /// <summary>
        /// Retrieves all HWM datas for FAN speed.
        /// </summary>
        /// <param name="pFanSpeeds">FAN spedd datas.</param>
        protected virtual void RetrieveFanHardwareMonitorDatas(ref List<float> pFanSpeeds)
        {
            int Index = 0;
            float fSpeed = 0;
            List<float> fanRegistersPerMinute = new List<float>();
            int nInternalTachometerIndex = 0;

            // A null list is left untouched; otherwise the old contents are cleared before
            // refilling.
            if (pFanSpeeds == null)
            {
                return;
            }

            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }

            try
            {
                // With H2RAM, the list holds one speed per mapped control in table order, then the
                // second monitor's readings for the remaining tachometers.
                if (this.H2RamFlag)
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanRegistersPerMinute);

                    for (int nLoop = 0; nLoop < this.m_virtual2PhysicalFanControlTable.Count; nLoop++)
                    {
                        Index = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(nLoop);
                        // No bounds check here: a tachometer index past the chip's readings
                        // throws, and the exception reaches the caller.
                        fSpeed = fanRegistersPerMinute[Index];
                        pFanSpeeds.Add(fSpeed);
                    }

                    // The remaining count is FanTachometerInputCount minus the tachometers the
                    // table claims; with six inputs and three claimed, the first three second
                    // monitor readings are appended.
                    nInternalTachometerIndex = this.FanTachometerInputCount - this.m_virtual2PhysicalFanControlTable.FanTachometerCount;
                    if (nInternalTachometerIndex > 0)
                    {
                        this.m_ite879xMgr.Update();
                        this.m_ite879xMgr.GetFanHardwareMonitorDatas(ref fanRegistersPerMinute);

                        for (int nLoop = 0; nLoop < nInternalTachometerIndex; nLoop++)
                        {
                            pFanSpeeds.Add(fanRegistersPerMinute[nLoop]);
                        }
                    }
                }
                else
                {
                    // Without H2RAM the layout depends on the chip model: IT8728F pads missing
                    // tachometers with 0, and every other model indexes directly.
                    if (this.m_iteMgr.ChipModel == ChipModels.IT8728F)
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
        /// Produces one speed per tachometer the table claims, in virtual order; a physical index
        /// past the chip's readings gives 0 instead of throwing, and no readings at all give an
        /// empty list.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas4IT8728F(ref List<float> pFanSpeeds)
        {
            int nActualInputIndex = 0;
            float fSpeed = 0;
            List<float> fanRegistersPerMinute = new List<float>();

            if (pFanSpeeds == null)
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
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanRegistersPerMinute);

                if (fanRegistersPerMinute.Count == 0)
                {
                    return;
                }

                for (int nLoop = 0; nLoop < this.m_virtual2PhysicalFanControlTable.FanTachometerCount; nLoop++)
                {
                    nActualInputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(nLoop);

                    if (nActualInputIndex >= fanRegistersPerMinute.Count)
                    {
                        pFanSpeeds.Add(0);
                    }
                    else
                    {
                        fSpeed = fanRegistersPerMinute[nActualInputIndex];
                        pFanSpeeds.Add(fSpeed);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Produces one speed per table entry rather than per claimed tachometer; no readings give
        /// an empty list, but a physical index past a non-empty reading list throws and the
        /// exception propagates.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas4IT8620E(ref List<float> pFanSpeeds)
        {
            int nActualInputIndex = 0;
            float fSpeed = 0;
            List<float> fanRegistersPerMinute = new List<float>();

            if (pFanSpeeds == null)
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
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanRegistersPerMinute);

                if (fanRegistersPerMinute.Count == 0)
                {
                    return;
                }

                for (int nLoop = 0; nLoop < this.m_virtual2PhysicalFanControlTable.Count; nLoop++)
                {
                    nActualInputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(nLoop);
                    fSpeed = fanRegistersPerMinute[nActualInputIndex];
                    pFanSpeeds.Add(fSpeed);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inits all objects by the specific health number.
        /// </summary>
        /// <param name="healthNumber">Specifies the health number.</param>
        private void InitObjects(MotherboardHealthIdentification healthNumber)
        {
            // Order matters: InitFanObjects must set up m_iteMgr and IsSupported first, the tables
            // follow, and InitFanRelativeVariables runs last so its fixed counts replace those
            // computed from the hardware. Any step may throw, and the constructor catches it.
            if (this.m_mbHealthIdentifier == null)
            {
                this.m_mbHealthIdentifier = MotherboardHealthIdentifier.Instance;
            }

            this.HealthNumber = healthNumber;
            this.InitFanObjects(this.HealthNumber);
            this.InitFanMappingTable(this.HealthNumber);
            this.InitTemperatureMappingTable(this.HealthNumber);
            this.InitFanRelativeVariables(this.HealthNumber);
        }
        #endregion

        #region Functions for setting protection temperature level.
        /// <summary>
        /// Writes the protect value.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="slopeIndex">Specifies the slope index.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        private void WriteProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Nothing is written when no controller was found.
            if (this.m_iteMgr == null)
            {
                return;
            }

            // Chooses the writer by chip model: IT8620E and IT8628E go to the writer that accepts
            // physical indexes 0 to 5, while IT8728F and any unlisted model go to the one that
            // accepts 0 to VAL_MAX_EC_FANCONTROL (3).
            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    this.WriteProtectValue2it8620(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;

                case ChipModels.IT8728F:
                default:
                    this.WriteProtectValue2it8728(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
            }
        }

        /// <summary>
        /// Writes the protect value.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="slopeIndex">Specifies the slope index.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        private void WriteProtectValue2it8728(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int Index = 0;
            SmartGuardianFanConfig smartGuardianFanConfig = null;
            SmartGuardianFanConfig outputFanConfig = null;

            // Indexes above 3 return silently, without an exception, so a skipped write looks the
            // same to the caller as a completed one.
            if (fanControlIndex > VAL_MAX_EC_FANCONTROL)
            {
                return;
            }

            try
            {
                Index = fanControlIndex;

                // The output mode is enabled before the config is written, and only when the check
                // reports it off.
                if (!this.CheckEnableFanControlOutputMode(Index))
                {
                    this.EnableFanControlOutputMode(Index, true);
                }

                // With extended temperature, the chosen entry is converted by
                // RetrieveProtectValueForExtendedTemperature into a new config, and that converted
                // config is what gets written.
                if (this.UsingExtendedTemperature)
                {
                    outputFanConfig = new SmartGuardianFanConfig();
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref outputFanConfig);

                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, outputFanConfig);
                }
                else
                {
                    // slopeIndex must point into the collection; this writer does not check it.
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];

                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, smartGuardianFanConfig);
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
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="slopeIndex">Specifies the slope index.</param>
        /// <param name="smartGuardianFanConfigs">The smart guardian fan configs.</param>
        private void WriteProtectValue2it8620(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int Index = 0;
            SmartGuardianFanConfig smartGuardianFanConfig = null;
            SmartGuardianFanConfig outputFanConfig = null;

            // Accepts physical indexes 0 to 5, six outputs; higher ones return silently without
            // writing.
            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                Index = fanControlIndex;

                // Same order as the other writers: output mode on first, then the config.
                if (!this.CheckEnableFanControlOutputMode(Index))
                {
                    this.EnableFanControlOutputMode(Index, true);
                }

                // Extended temperature writes a converted copy instead of the chosen entry.
                if (this.UsingExtendedTemperature)
                {
                    outputFanConfig = new SmartGuardianFanConfig();
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref outputFanConfig);

                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, outputFanConfig);
                }
                else
                {
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];

                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, smartGuardianFanConfig);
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
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="smartGuardianFanConfig">The smart guardian fan config.</param>
        private void WriteProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            // Same chip dispatch as the collection form, for a single config.
            if (this.m_iteMgr == null)
            {
                return;
            }

            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    this.WriteProtectValue2it8620(fanControlIndex, ref smartGuardianFanConfig);
                    break;

                case ChipModels.IT8728F:
                default:
                    this.WriteProtectValue2it8728(fanControlIndex, ref smartGuardianFanConfig);
                    break;
            }
        }

        /// <summary>
        /// Writes the protect value.
        /// </summary>
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="smartGuardianFanConfig">The smart guardian fan config.</param>
        private void WriteProtectValue2it8728(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int Index = 0;
            SmartGuardianFanConfig outputFanConfig = null;

            // Indexes above VAL_MAX_EC_FANCONTROL (3) return silently.
            if (fanControlIndex > VAL_MAX_EC_FANCONTROL)
            {
                return;
            }

            try
            {
                Index = fanControlIndex;

                if (!this.CheckEnableFanControlOutputMode(Index))
                {
                    this.EnableFanControlOutputMode(Index, true);
                }

                // Extended temperature writes a converted copy of the caller's config; otherwise
                // the config is written as passed.
                if (this.UsingExtendedTemperature)
                {
                    outputFanConfig = new SmartGuardianFanConfig();
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref outputFanConfig);

                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, outputFanConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, smartGuardianFanConfig);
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
        /// <param name="fanControlIndex">Specifies the fan control index.</param>
        /// <param name="smartGuardianFanConfig">The smart guardian fan config.</param>
        private void WriteProtectValue2it8620(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int Index = 0;
            SmartGuardianFanConfig outputFanConfig = null;

            // Indexes above 5 return silently, matching the collection form for the six-output
            // models.
            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                Index = fanControlIndex;

                if (!this.CheckEnableFanControlOutputMode(Index))
                {
                    this.EnableFanControlOutputMode(Index, true);
                }

                // Extended temperature writes a converted copy of the caller's config; otherwise
                // the config is written as passed.
                if (this.UsingExtendedTemperature)
                {
                    outputFanConfig = new SmartGuardianFanConfig();
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref outputFanConfig);

                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, outputFanConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(Index, smartGuardianFanConfig);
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
