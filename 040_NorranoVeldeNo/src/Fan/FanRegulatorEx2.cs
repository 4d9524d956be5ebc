/*
 * Drives fan and temperature hardware for a fixed set of board identifiers by routing each logical
 * fan-control, fan or temperature index to one of two hardware managers, m_h2ramMgr and m_iteMgr.
 * Construction reads or receives a MotherboardHealthIdentification and rejects unlisted ones. It
 * then probes for the managers, builds the index-mapping and temperature-input tables, and fixes
 * the fan counts per board. When m_h2ramMgr is present (H2RamFlag), the lowest indices belong to
 * it; the remaining indices, after subtracting its register or tachometer count, are translated
 * through m_virtual2PhysicalFanControlTable into m_iteMgr indices. Without it, every index goes
 * through that table. Reads call Update on the chosen manager before taking values, and writes
 * hand a SmartGuardianFanConfig, or a collection of them, to that manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Norrano.EasyFunctions;

using Norrano.VeldeNo.Sensor;
using System.Threading;

namespace Norrano.VeldeNo.Fan
{
    /// <summary>
    /// Board-specific regulator on top of FanRegulatorEx; m_iteMgr, m_h2ramMgr,
    /// m_temperatureInputTable and the counters FanControlCount, FanCount, TemperatureCount,
    /// Support and H2RamFlag are inherited and filled by the Init methods in this class.
    /// </summary>
    internal class FanRegulatorEx2 : FanRegulatorEx
    {
        // ------------------
        // constant value 
        const int VAL_MAX_SLOPE = 3;
        const int VAL_MAX_EC_FANCONTROL = 3;

        // ------------------
        // private variable
        private EasySmartFanComWrapper m_smartFanReader;

        /// <summary>
        /// Provide content structure: key value is virtueal fan control index and value is Physical fan control index.
        /// </summary>
        private VirtualToPhysicalIndexTable m_virtual2PhysicalFanControlTable = null;

        /// <summary>
        /// Provide a fan control enable table based on HO motherboard. the count is number of fan control(based on motherboard spec. e.g. 9 fan controls)
        /// </summary>
        private List<bool> m_fanControlEnableTable = null;

        // ------------------
        // constructions
        public FanRegulatorEx2()
        {
            // groupNumber receives the board group read through m_smartFanReader and is cast
            // straight to MotherboardHealthIdentification, so the reader's numbering has to line
            // up with that enum.
            UInt32 groupNumber = 0x0;

            // HealthNumber stays MHID_Unknown until InitObjectsInternal has accepted the id
            // through CheckSupport.
            HealthNumber = MotherboardHealthIdentification.MHID_Unknown;

            // The field is private to this class and nothing assigns it before this point, so this
            // creates the wrapper.
            if (m_smartFanReader == null)
            {
                m_smartFanReader = new EasySmartFanComWrapper();
            }

            // to read smart fan ec
            m_smartFanReader.GetGroupNumber(out groupNumber);
            MotherboardHealthIdentification hid = (MotherboardHealthIdentification)((int)groupNumber);
            // All hardware discovery and table setup happen here; an id that CheckSupport rejects
            // makes the constructor throw NotSupportedException.
            InitObjectsInternal(hid);
        }

        /// <summary>
        /// Lets the caller supply the board id instead of reading it from the smart fan reader;
        /// m_smartFanReader stays null on this path.
        /// </summary>
        public FanRegulatorEx2(MotherboardHealthIdentification healthid)
        {
            InitObjectsInternal(healthid);
        }

        // ------------------
        // public properties
        public MotherboardHealthIdentification HealthNumber { get; protected set; }

        #region Methods
        // ------------------
        // public methods
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Writes one fan control's protect curve. An H2Ram control receives the whole
            // collection. An m_iteMgr control receives a single config: the entry at slopeIndex,
            // or, when UsingExtendedTemperature is set, a config derived from the collection by
            // RetrieveProtectValueForExtendedTemperature.
            SmartGuardianFanConfig smartGuardianFanConfig;
            int fanControlPhysicalIndex = 0, virtualIndex = 0;

            // Only the upper bound is checked. For every id accepted by CheckSupport,
            // FanControlCount holds the fixed value set in InitFanRelativeVariables; for example,
            // it is 5 for MHID_B001, so valid indices there are 0 to 4.
            if (fanControlIndex >= FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (smartGuardianFanConfigs.Count == 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // slopeIndex only selects the entry for an m_iteMgr control, but it is validated
            // before the branch, so an H2Ram call with a bad slopeIndex is rejected too.
            if (slopeIndex >= smartGuardianFanConfigs.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                // H2Ram split: indices below m_h2ramMgr.FanControlRegisterCount pass through
                // unchanged, and the rest are shifted down by that count and then mapped. With a
                // register count of 3, index 4 becomes virtual index 1; on MHID_A001, whose table
                // lists 0, 1, 2, 3, that reaches m_iteMgr control 1.
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_h2ramMgr.FanControlRegisterCount)
                    {
                        fanControlPhysicalIndex = fanControlIndex;

                        m_h2ramMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfigs);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - m_h2ramMgr.FanControlRegisterCount;
                        fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        // The caller's collection is not written on this branch; a fresh config
                        // receives the values picked by
                        // RetrieveProtectValueForExtendedTemperature, and only that config is sent
                        // to m_iteMgr.
                        if (UsingExtendedTemperature)
                        {
                            SmartGuardianFanConfig cfg = new SmartGuardianFanConfig();
                            RetrieveProtectValueForExtendedTemperature(slopeIndex, ref smartGuardianFanConfigs, ref cfg);

                            m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref cfg);
                        }
                        else
                        {
                            smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                            m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfig);
                        }
                    }
                }
                else
                {
                    // Without H2Ram, the caller's index is itself the virtual index. On B00x
                    // boards the table lists 0, 1, 4, 2, 3, so index 2 drives m_iteMgr control 4
                    // and index 3 drives control 2.
                    fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    if (UsingExtendedTemperature)
                    {
                        SmartGuardianFanConfig cfg = new SmartGuardianFanConfig();
                        RetrieveProtectValueForExtendedTemperature(slopeIndex, ref smartGuardianFanConfigs, ref cfg);

                        m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref cfg);
                    }
                    else
                    {
                        smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                        m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfig);
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace intact; the
                // handler adds nothing else.
                throw;
            }
        }

        /// <summary>
        /// Same routing as the overload above, except that in calibration mode an H2Ram control is
        /// not written: ResetCalibrationPwm is called instead, without a control index. m_iteMgr
        /// controls are written the same way whatever bCalibrateMode says. Only fanControlIndex is
        /// range-checked here, so callers must keep slopeIndex inside the collection.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            SmartGuardianFanConfig smartGuardianFanConfig;
            int fanControlPhysicalIndex = 0, virtualIndex = 0;

            if (fanControlIndex >= FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_h2ramMgr.FanControlRegisterCount)
                    {
                        fanControlPhysicalIndex = fanControlIndex;

                        if (bCalibrateMode)
                        {
                            m_h2ramMgr.ResetCalibrationPwm();
                        }
                        else
                        {
                            m_h2ramMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfigs);
                        }
                    }
                    else
                    {
                        // The shift uses the register count, as in the other protect-value
                        // methods, so a given fanControlIndex reaches the same physical control in
                        // every one of them.
                        virtualIndex = fanControlIndex - m_h2ramMgr.FanControlRegisterCount;
                        fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        if (UsingExtendedTemperature)
                        {
                            SmartGuardianFanConfig cfg = new SmartGuardianFanConfig();
                            RetrieveProtectValueForExtendedTemperature(slopeIndex, ref smartGuardianFanConfigs, ref cfg);

                            m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref cfg);
                        }
                        else
                        {
                            smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                            m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfig);
                        }
                    }
                }
                else
                {
                    fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    if (UsingExtendedTemperature)
                    {
                        SmartGuardianFanConfig cfg = new SmartGuardianFanConfig();
                        RetrieveProtectValueForExtendedTemperature(slopeIndex, ref smartGuardianFanConfigs, ref cfg);

                        m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref cfg);
                    }
                    else
                    {
                        smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                        m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfig);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills the caller's collection with the slope entries of one fan control. m_h2ramMgr
        /// writes its entries directly into the collection. For an m_iteMgr control, a single
        /// config is read into retProtectValue, and RetrieveProtectValue then fills the collection
        /// from it.
        /// </summary>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            int fanControlPhysicalIndex = 0;
            int virtualIndex = 0;
            // Set only on the m_iteMgr paths, to mark that retProtectValue still has to be
            // expanded into the collection; the H2Ram branch leaves it false because it has
            // already filled the collection.
            bool retrieveProtectValueFlag = false;
            SmartGuardianFanConfig retProtectValue = new SmartGuardianFanConfig();

            if (fanControlIndex >= FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_h2ramMgr.FanControlRegisterCount)
                    {
                        fanControlPhysicalIndex = fanControlIndex;

                        // VAL_MAX_SLOPE (3) is the slope count requested from m_h2ramMgr here and
                        // the count passed to RetrieveProtectValue below, so both paths work with
                        // the same number of entries.
                        m_h2ramMgr.GetFanSmartGuardianConfig(fanControlPhysicalIndex, VAL_MAX_SLOPE, ref pSmartGuardianFanConfigs);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - m_h2ramMgr.FanControlRegisterCount;
                        fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        m_iteMgr.GetFanSmartGuardianConfig(fanControlPhysicalIndex, ref retProtectValue);
                        retrieveProtectValueFlag = true;
                    }
                }
                else
                {
                    fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);

                    m_iteMgr.GetFanSmartGuardianConfig(fanControlPhysicalIndex, ref retProtectValue);
                    retrieveProtectValueFlag = true;
                }

                if (retrieveProtectValueFlag)
                {
                    RetrieveProtectValue(ref retProtectValue, VAL_MAX_SLOPE, ref pSmartGuardianFanConfigs);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes a single config. On the H2Ram side it is wrapped in a one-element collection
        /// because m_h2ramMgr takes a collection. On the m_iteMgr side it is passed unchanged,
        /// whether or not UsingExtendedTemperature is set.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int fanControlPhysicalIndex = 0;
            int virtualIndex = 0;

            if (fanControlIndex >= FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_h2ramMgr.FanControlRegisterCount)
                    {
                        fanControlPhysicalIndex = fanControlIndex;

                        SmartGuardianFanConfigCollection configs = new SmartGuardianFanConfigCollection();
                        configs.Add(smartGuardianFanConfig);

                        m_h2ramMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref configs);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - m_h2ramMgr.FanControlRegisterCount;
                        fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        if (UsingExtendedTemperature)
                        {
                            m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfig);
                        }
                        else
                        {
                            m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfig);
                        }
                    }
                }
                else
                {
                    fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    if (UsingExtendedTemperature)
                    {
                        m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfig);
                    }
                    else
                    {
                        m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref smartGuardianFanConfig);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies one fan control's current config field by field into the object the caller
        /// passed, instead of replacing the reference, so that instance is updated in place.
        /// </summary>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            int fanControlPhysicalIndex = 0;
            int virtualIndex = 0;
            SmartGuardianFanConfig configValue = null;
            SmartGuardianFanConfigCollection configs = null;

            if (fanControlIndex >= FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // All eight fields are zeroed first. If the H2Ram read returns an empty collection and
            // configValue stays null, the caller gets a zeroed config instead of whatever values
            // the object held before.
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
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_h2ramMgr.FanControlRegisterCount)
                    {
                        fanControlPhysicalIndex = fanControlIndex;
                        configs = new SmartGuardianFanConfigCollection();

                        // Only one slope entry is requested, and only the first element returned
                        // is used.
                        m_h2ramMgr.GetFanSmartGuardianConfig(fanControlPhysicalIndex, 1, ref configs);

                        if (configs.Count > 0)
                        {
                            configValue = configs[0];
                        }
                    }
                    else
                    {
                        configValue = new SmartGuardianFanConfig();

                        virtualIndex = fanControlIndex - m_h2ramMgr.FanControlRegisterCount;
                        fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        m_iteMgr.GetFanSmartGuardianConfig(fanControlPhysicalIndex, ref configValue);
                    }
                }
                else
                {
                    fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    configValue = new SmartGuardianFanConfig();
                    m_iteMgr.GetFanSmartGuardianConfig(fanControlPhysicalIndex, ref configValue);
                }

                if (configValue == null)
                    return;

                pSmartGuardianFanConfig.DeltaTemperature = configValue.DeltaTemperature;
                pSmartGuardianFanConfig.FanSpeed = configValue.FanSpeed;
                pSmartGuardianFanConfig.Slope = configValue.Slope;
                pSmartGuardianFanConfig.StartPWM = configValue.StartPWM;
                pSmartGuardianFanConfig.TargetZoneBoundary = configValue.TargetZoneBoundary;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = configValue.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = configValue.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = configValue.TemperatureLimitValueOfFanStart;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one fan's speed by refreshing the owning manager with Update, reading its whole
        /// speed list and picking one entry. The H2Ram split here uses FanTachometerCount rather
        /// than the register count, and the remainder goes through the fan-control mapping table.
        /// </summary>
        public override void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;

            try
            {
                // fanSpeed is set first, so the out value is 0 whenever the computed index falls
                // outside the returned speed list.
                fanSpeed = 0x0;
                List<float> speeds = new List<float>();

                if (H2RamFlag)
                {
                    if (fanIndex < m_h2ramMgr.FanTachometerCount)
                    {
                        physicalIndex = fanIndex;

                        // Update runs on every lookup, so each single-fan query re-reads the
                        // manager before one value is taken from its list.
                        m_h2ramMgr.Update();
                        m_h2ramMgr.GetFanHardwareMonitorDatas(ref speeds);

                        if (physicalIndex < speeds.Count)
                        {
                            fanSpeed = speeds[physicalIndex];
                        }
                    }
                    else
                    {
                        // Example: with an H2Ram tachometer count of 3, fan index 5 gives virtual
                        // index 2, which on MHID_A001 maps to m_iteMgr reading 2.
                        virtualIndex = fanIndex - m_h2ramMgr.FanTachometerCount;
                        physicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        m_iteMgr.Update();
                        m_iteMgr.GetFanHardwareMonitorDatas(ref speeds);

                        // virtual fantachometercount
                        if (physicalIndex < speeds.Count)
                        {
                            fanSpeed = speeds[physicalIndex];
                        }
                    }
                }
                else
                {
                    m_iteMgr.Update();
                    m_iteMgr.GetFanHardwareMonitorDatas(ref speeds);

                    physicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanIndex);
                    if (physicalIndex < speeds.Count)
                    {
                        fanSpeed = speeds[physicalIndex];
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            GetFanSpeed(fanIndex, out fanSpeed);
        }

        /// <summary>
        /// Fan names depend on the board, because RetrieveFanDisplayName picks one of three naming
        /// schemes from HealthNumber. fanIndex is not checked against a count here; an index a
        /// scheme does not list gets that scheme's default name, such as "Unknown FAN" on
        /// MHID_D001.
        /// </summary>
        public override void GetFanDisplayName(int fanIndex, out string pDisplayName)
        {
            pDisplayName = String.Empty;
            if (!Support)
                throw new NotSupportedException();

            RetrieveFanDisplayName(this.HealthNumber, fanIndex, out pDisplayName);
        }

        /// <summary>
        /// Control names are bounded by FanControlCount before lookup; the text comes from the
        /// board-aware RetrieveFanControlDisplayName.
        /// </summary>
        public override void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = String.Empty;
            if (!Support)
                throw new NotSupportedException();

            if (fanControlIndex >= FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            RetrieveFanControlDisplayName(HealthNumber, fanControlIndex, out pDisplayName);
        }

        /// <summary>
        /// Builds a calibration curve from a duty percentage. TemperatureLimitValueOfFanStart gets
        /// 50 and TemperatureLimitValueOfFanFullSpeed gets 80, and Slope is set so the duty climbs
        /// from pwmValue to the maximum over those 30 units. Example: with MaxPwmValue 200 and 40%,
        /// pwmValue is 80, Slope is (200 - 80) / (80 - 50) = 4, and StartPWM is 80.
        /// </summary>
        public override void SetCalibrationPwm(int fanControlIndex, Byte pwmPercentage)
        {
            int fanControlPhysicalIndex = 0;
            int virtualIndex = 0;
            SmartGuardianFanConfig fancfg = new SmartGuardianFanConfig();
            float _maxPwmValue = 0, FanOffValue = 0, FanStartValue = 0, FanFullValue = 0, pwmValue = 0;
            float slope = 0.0f;

            try
            {
                // 16 bits fan control
                _maxPwmValue = m_iteMgr.MaxPwmValue;
                // The maximum is divided by 100 in floating point before multiplying, so the
                // scaling does not depend on MaxPwmValue being a multiple of 100; the result is
                // floored when stored in the byte StartPWM.
                pwmValue = (pwmPercentage * (_maxPwmValue / 100));

                FanOffValue = 50;
                FanStartValue = 80;
                FanFullValue = m_iteMgr.MaxPwmValue;

                slope = (FanFullValue - pwmValue) / (FanStartValue - FanOffValue);

                fancfg.TemperatureLimitValueOfFanOff = 0;
                // The byte casts store the two limits as whole numbers; 50 and 80 fit without
                // loss.
                fancfg.TemperatureLimitValueOfFanStart = (Byte)FanOffValue;
                fancfg.TemperatureLimitValueOfFanFullSpeed = (Byte)FanStartValue;

                fancfg.StartPWM = (Byte)Math.Floor(pwmValue);
                fancfg.Slope = slope;
                fancfg.DeltaTemperature = 3;
                fancfg.TargetZoneBoundary = 0;


                if (H2RamFlag)
                {
                    if (fanControlIndex < m_h2ramMgr.FanControlRegisterCount)
                    {
                        // An H2Ram control receives only the floored StartPWM through
                        // SetCalibrationPwm, without a control index; the full curve is written
                        // only to m_iteMgr controls.
                        m_h2ramMgr.SetCalibrationPwm(fancfg.StartPWM);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - m_h2ramMgr.FanControlRegisterCount;
                        fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref fancfg);
                    }
                }
                else
                {
                    fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref fancfg);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a flat curve for a fixed duty, with the start and full-speed limits at 70 and 71,
        /// one unit apart. Slope is reduced to a flag: 0 when the requested duty already equals
        /// MaxPwmValue, otherwise 1. Example: with MaxPwmValue 200, 100% gives pwmValue 200 and
        /// Slope 0, while 40% gives pwmValue 80, a raw slope of 120, and Slope 1.
        /// </summary>
        public override void SetFanSpeedFixedMode(int fanControlIndex, Byte pwmPercentage)
        {
            int fanControlPhysicalIndex = 0, virtualIndex = 0;
            SmartGuardianFanConfig fancfg = new SmartGuardianFanConfig();

            float _maxPwmValue = 0, FanOffValue = 0, FanStartValue = 0, FanFullValue = 0, pwmValue = 0;
            float slope = 0.0f;

            try
            {
                // 16 bits fan control
                _maxPwmValue = m_iteMgr.MaxPwmValue;

                pwmValue = (pwmPercentage * (_maxPwmValue / 100));

                FanOffValue = 70;
                FanStartValue = 71;
                FanFullValue = m_iteMgr.MaxPwmValue;

                slope = (FanFullValue - pwmValue) / (FanStartValue - FanOffValue);

                fancfg.TemperatureLimitValueOfFanOff = 0;
                fancfg.TemperatureLimitValueOfFanStart = (Byte)FanOffValue;
                fancfg.TemperatureLimitValueOfFanFullSpeed = (Byte)FanStartValue;

                fancfg.StartPWM = (Byte)Math.Floor(pwmValue);
                fancfg.Slope = slope == 0 ? 0 : 1;
                fancfg.DeltaTemperature = 3;
                fancfg.TargetZoneBoundary = 0;

                if (H2RamFlag)
                {
                    if (fanControlIndex < m_h2ramMgr.FanControlRegisterCount)
                    {
                        fanControlPhysicalIndex = fanControlIndex;
                        // m_h2ramMgr takes only the duty value, as an int, through a different
                        // SetFanSmartGuardianConfig overload; the rest of the curve is not sent
                        // there.
                        m_h2ramMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, (int)fancfg.StartPWM);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - m_h2ramMgr.FanControlRegisterCount;
                        fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref fancfg);
                    }
                }
                else
                {
                    fanControlPhysicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    m_iteMgr.SetFanSmartGuardianConfig(fanControlPhysicalIndex, ref fancfg);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Temperature indices are bounded by m_iteMgr.TemperatureCount rather than this class's
        /// TemperatureCount, and an index past it raises IndexOutOfRangeException, not the
        /// ArgumentOutOfRangeException used elsewhere.
        /// </summary>
        public override void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            int physicalIndex = 0;
            targetTemperature = 0;

            if (!Support)
                throw new NotSupportedException();

            if (temperatureIndex >= m_iteMgr.TemperatureCount)
            {
                throw new IndexOutOfRangeException();
            }

            List<float> temparatureDatas = new List<float>();

            try
            {
                if (H2RamFlag)
                {
                    // With H2Ram present, index 2 is answered by the first H2Ram reading; index 2
                    // is the CPU slot in every table built by InitTemperatureMappingTable.
                    if (temperatureIndex == 2)
                    {
                        m_h2ramMgr.Update();
                        m_h2ramMgr.GetTemperatureHardwareMonitorDatas(ref temparatureDatas);

                        targetTemperature = temparatureDatas[0];
                    }
                    else
                    {
                        // Every other index reads m_iteMgr at the same position, so m_iteMgr's
                        // reading 2 is never returned while H2Ram is present.
                        physicalIndex = temperatureIndex;

                        m_iteMgr.Update();
                        m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temparatureDatas);

                        if (physicalIndex < temparatureDatas.Count)
                        {
                            targetTemperature = temparatureDatas[physicalIndex];
                        }
                    }
                }
                else
                {
                    // Without H2Ram, an index at or beyond the returned list leaves
                    // targetTemperature at 0.
                    m_iteMgr.Update();
                    m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temparatureDatas);

                    if (temperatureIndex < temparatureDatas.Count)
                    {
                        targetTemperature = temparatureDatas[temperatureIndex];
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reports which temperature source drives a fan control, using the same index split and
        /// mapping as the protect-value methods. The result starts as Unknown before the checks
        /// run.
        /// </summary>
        public override void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            int physicalIndex = 0;
            int virtualIndex = 0;
            pTemperatureInputSelection = FanTemperatureInput.Unknown;

            if (!Support)
                throw new NotSupportedException();

            if (fanControlIndex >= FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                if (H2RamFlag)
                {
                    if (fanControlIndex < m_h2ramMgr.FanControlRegisterCount)
                    {
                        m_h2ramMgr.GetTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
                    }
                    else
                    {
                        virtualIndex = fanControlIndex - m_h2ramMgr.FanControlRegisterCount;
                        physicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(virtualIndex);

                        m_iteMgr.GetTemperatureInputSelection(physicalIndex, ref pTemperatureInputSelection);
                    }
                }
                else
                {
                    physicalIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    m_iteMgr.GetTemperatureInputSelection(physicalIndex, ref pTemperatureInputSelection);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills both lists in one call, temperatures first. Any exception from either step is
        /// caught and dropped, so the caller can receive partial lists; a failure in the
        /// temperature step also means the fan list is not refreshed.
        /// </summary>
        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (!Support)
                throw new NotSupportedException();

            try
            {
                RetrieveTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
                RetrieveFanHardwareMonitorDatas(ref pFanSpeedDatas);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        // ------------------
        // protected methods
        protected override void InitObjects()
        {
            // nothing to do, just override.
        }

        /// <summary>
        /// Fixed setup order: check the id, store it, find the hardware managers, build the fan
        /// mapping and temperature tables, then overwrite the fan counts with per-board constants.
        /// InitFanRelativeVariables must stay last, because InitFanObjects derives FanControlCount
        /// and FanCount from the hardware, and those values would otherwise replace the fixed ones.
        /// </summary>
        protected void InitObjectsInternal(MotherboardHealthIdentification healthNumber)
        {
            if (!CheckSupport(healthNumber))
            {
                throw new NotSupportedException();
            }

            this.HealthNumber = healthNumber;
            InitFanObjects(this.HealthNumber);
            InitFanMappingTable(this.HealthNumber);
            InitTemperatureMappingTable(this.HealthNumber);
            InitFanRelativeVariables(this.HealthNumber);
        }

        /// <summary>
        /// Locates the hardware managers only once; if m_iteMgr is already set, the method returns
        /// without touching any count.
        /// </summary>
        protected void InitFanObjects(MotherboardHealthIdentification healthNumber)
        {
            if (m_iteMgr != null)
            {
                return;
            }

            try
            {
                // One finder serves both searches: Find(true, out ...) fills m_iteMgr and the
                // single-argument Find fills m_h2ramMgr.
                IT87XXFinder chipFinder = new IT87XXFinder();
                bool bIte6subDllInitialFlag4Finding = false;
                bool bH2ramDllInitialFlag4Finding = false;

                // bIte6subDllInitialFlag4Finding is true in every case, so only the H2Ram search
                // depends on the id: A00x boards look for both managers, and all other boards look
                // for m_iteMgr alone.
                switch (healthNumber)
                {
                    case MotherboardHealthIdentification.MHID_B001:
                    case MotherboardHealthIdentification.MHID_B002:
                    case MotherboardHealthIdentification.MHID_B003:
                        bIte6subDllInitialFlag4Finding = true;
                        bH2ramDllInitialFlag4Finding = false;
                        break;
                    case MotherboardHealthIdentification.MHID_A001:
                    case MotherboardHealthIdentification.MHID_A002:
                    case MotherboardHealthIdentification.MHID_A003:
                        bIte6subDllInitialFlag4Finding = true;
                        bH2ramDllInitialFlag4Finding = true;
                        break;
                    default:
                        bIte6subDllInitialFlag4Finding = true;
                        bH2ramDllInitialFlag4Finding = false;
                        break;
                }

                // Up to 6 attempts for m_iteMgr, sleeping VAL_MAX_IT87XXFINDER_RETRY_WAITTIME
                // after each miss, the last one included, so a board without it waits six
                // intervals before failing.
                if (bIte6subDllInitialFlag4Finding)
                {
                    for (Int32 i = 0; i < 6; i++)
                    {
                        chipFinder.Find(true, out m_iteMgr);

                        if (m_iteMgr != null)
                        {
                            break;
                        }

                        Thread.Sleep(VAL_MAX_IT87XXFINDER_RETRY_WAITTIME);
                    }
                }

                // Only 2 attempts for m_h2ramMgr; if it is still missing, the board is handled as
                // having no H2Ram part and H2RamFlag is not set here.
                if (bH2ramDllInitialFlag4Finding)
                {
                    for (Int32 i = 0; i < 2; i++)
                    {
                        chipFinder.Find(out m_h2ramMgr);

                        if (m_h2ramMgr != null)
                        {
                            break;
                        }

                        Thread.Sleep(VAL_MAX_IT87XXFINDER_RETRY_WAITTIME);
                    }
                }

                // A missing m_iteMgr makes the board unsupported even if m_h2ramMgr was found,
                // since MaxPwmValue and every mapped index come from m_iteMgr.
                if (m_iteMgr == null)
                    throw new NotSupportedException();

                // FanControlCount is assigned, not added to, so it starts from m_iteMgr's actual
                // register count on every first call.
                FanControlCount = m_iteMgr.ActualFanControlRegisterCount;

                // Support becomes true only once m_iteMgr exists; the public methods that test
                // Support rely on that ordering.
                Support = true;
                MaxPwmValue = m_iteMgr.MaxPwmValue;
                // FanCount is added to rather than assigned, so it builds on the value it held
                // before this call.
                FanCount += m_iteMgr.FanTachometerCount;

                // When H2Ram is present, its control registers extend FanControlCount and three
                // fans are added to FanCount; InitFanRelativeVariables later overwrites both
                // counts.
                if (m_h2ramMgr != null)
                {
                    FanControlCount += m_h2ramMgr.FanControlRegisterCount;
                    H2RamFlag = true;
                    FanCount += 3;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets fixed control and fan counts per board, replacing the values computed in
        /// InitFanObjects. FanCount equals FanControlCount on every listed board except MHID_D001,
        /// which has 3 controls and 4 fans. These counts bound the index checks in the public
        /// methods and also steer the IT8728F speed list and the MHID_D001 control names.
        /// </summary>
        protected virtual void InitFanRelativeVariables(MotherboardHealthIdentification healthid)
        {
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                    this.FanControlCount = 0x7;
                    this.FanCount = 0x7;
                    break;

                case MotherboardHealthIdentification.MHID_A002:
                    this.FanControlCount = 0x6;
                    this.FanCount = 0x6;
                    break;

                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                    this.FanControlCount = 0x5;
                    this.FanCount = 0x5;
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                    this.FanControlCount = 0x4;
                    this.FanCount = 0x4;
                    break;
                case MotherboardHealthIdentification.MHID_C002:
                    this.FanControlCount = 0x3;
                    this.FanCount = 0x3;
                    break;
                case MotherboardHealthIdentification.MHID_C003:
                    this.FanControlCount = 0x2;
                    this.FanCount = 0x2;
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    this.FanControlCount = 0x3;
                    this.FanCount = 0x4;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds one enable flag per fan control, all true, then clears the flags whose manager is
        /// missing. On A00x boards the first three flags depend on m_h2ramMgr and the rest on
        /// m_iteMgr; on other boards every flag depends on m_iteMgr. The list is cleared first so
        /// repeated calls do not append, and it stays empty when FanControlCount is 0.
        /// </summary>
        protected virtual void InitFanControlSupportTable(MotherboardHealthIdentification healthid)
        {
            if (m_fanControlEnableTable == null)
            {
                m_fanControlEnableTable = new List<bool>();
            }

            if (m_fanControlEnableTable.Count > 0)
            {
                m_fanControlEnableTable.Clear();
            }

            if (FanControlCount == 0)
                return;

            for (int i = 0; i < FanControlCount; i++)
            {
                m_fanControlEnableTable.Add(true);
            }

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_A003:

                    // Example: MHID_A001 without m_h2ramMgr and with FanControlCount 7 yields
                    // false, false, false, true, true, true, true.
                    if (m_h2ramMgr == null)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            m_fanControlEnableTable[i] = false;
                        }
                    }

                    if (m_iteMgr == null)
                    {
                        for (int i = 3; i < m_fanControlEnableTable.Count; i++)
                        {
                            m_fanControlEnableTable[i] = false;
                        }
                    }
                    break;
                default:
                    if (m_iteMgr == null)
                    {
                        for (int i = 0; i < m_fanControlEnableTable.Count; i++)
                        {
                            m_fanControlEnableTable[i] = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the list of m_iteMgr fan controls per board, where the order of the Add calls
        /// sets the virtual order; B00x boards therefore expose physical control 4 as their third
        /// virtual control. The table is cleared first so a second call rebuilds it rather than
        /// appending.
        /// </summary>
        protected virtual void InitFanMappingTable(MotherboardHealthIdentification healthid)
        {
            if (m_virtual2PhysicalFanControlTable == null)
            {
                m_virtual2PhysicalFanControlTable = new VirtualToPhysicalIndexTable();
            }

            if (m_virtual2PhysicalFanControlTable.Count > 0)
            {
                m_virtual2PhysicalFanControlTable.Clear();
            }

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                    m_virtual2PhysicalFanControlTable.Add(0);
                    m_virtual2PhysicalFanControlTable.Add(1);
                    m_virtual2PhysicalFanControlTable.Add(2);
                    m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_A002:
                    m_virtual2PhysicalFanControlTable.Add(0);
                    m_virtual2PhysicalFanControlTable.Add(1);
                    m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_A003:
                    m_virtual2PhysicalFanControlTable.Add(0);
                    m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                    m_virtual2PhysicalFanControlTable.Add(0);
                    m_virtual2PhysicalFanControlTable.Add(1);
                    m_virtual2PhysicalFanControlTable.Add(4);
                    m_virtual2PhysicalFanControlTable.Add(2);
                    m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                    m_virtual2PhysicalFanControlTable.Add(0);
                    m_virtual2PhysicalFanControlTable.Add(1);
                    m_virtual2PhysicalFanControlTable.Add(2);
                    m_virtual2PhysicalFanControlTable.Add(3);
                    break;
                case MotherboardHealthIdentification.MHID_C002:
                    m_virtual2PhysicalFanControlTable.Add(0);
                    m_virtual2PhysicalFanControlTable.Add(1);
                    m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                case MotherboardHealthIdentification.MHID_C003:
                    m_virtual2PhysicalFanControlTable.Add(0);
                    m_virtual2PhysicalFanControlTable.Add(1);
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    m_virtual2PhysicalFanControlTable.Add(0);
                    m_virtual2PhysicalFanControlTable.Add(1);
                    m_virtual2PhysicalFanControlTable.Add(2);
                    break;
                default:
                    break;
            }

            // An id with no case leaves the table empty, and throwing here stops
            // InitObjectsInternal before the temperature table and fixed counts are set.
            if (m_virtual2PhysicalFanControlTable.Count == 0)
                throw new NotSupportedException();
        }

        /// <summary>
        /// Lists the temperature source for each slot and sets TemperatureCount to the list length:
        /// three slots on most boards and four on MHID_A003, which adds MOS. Slot 0 is always
        /// SYSTEM and slot 2 always CPU; slot 1 is PCH on A001, A002, A003, B001 and B002, and
        /// Unknown on the rest. Unlisted ids throw NotSupportedException.
        /// </summary>
        protected virtual void InitTemperatureMappingTable(MotherboardHealthIdentification healthid)
        {
            if (m_temperatureInputTable == null)
            {
                m_temperatureInputTable = new List<FanTemperatureInput>();
            }

            if (m_temperatureInputTable.Count > 0)
            {
                m_temperatureInputTable.Clear();
            }

            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    break;
                case MotherboardHealthIdentification.MHID_A003:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.MOS);
                    break;
                case MotherboardHealthIdentification.MHID_B003:
                case MotherboardHealthIdentification.MHID_C001:
                case MotherboardHealthIdentification.MHID_C002:
                case MotherboardHealthIdentification.MHID_C003:
                case MotherboardHealthIdentification.MHID_D001:
                    this.m_temperatureInputTable.Add(FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.Unknown);
                    this.m_temperatureInputTable.Add(FanTemperatureInput.CPU);
                    break;
                default:
                    throw new NotSupportedException();
            }

            this.TemperatureCount = m_temperatureInputTable.Count;
        }

        /// <summary>
        /// Accepts exactly the ten ids in the switch. Any other value, including MHID_Unknown or an
        /// unexpected group number cast in the parameterless constructor, makes InitObjectsInternal
        /// throw NotSupportedException.
        /// </summary>
        protected virtual bool CheckSupport(MotherboardHealthIdentification healthid)
        {
            bool bSupport = false;
            switch (healthid)
            {
                case MotherboardHealthIdentification.MHID_A001:
                case MotherboardHealthIdentification.MHID_A002:
                case MotherboardHealthIdentification.MHID_A003:
                case MotherboardHealthIdentification.MHID_B001:
                case MotherboardHealthIdentification.MHID_B002:
                case MotherboardHealthIdentification.MHID_B003:
                case MotherboardHealthIdentification.MHID_C001:
                case MotherboardHealthIdentification.MHID_C002:
                case MotherboardHealthIdentification.MHID_C003:
                case MotherboardHealthIdentification.MHID_D001:
                    bSupport = true;
                    break;
                default:
                    bSupport = false;
                    break;
            }
            return bSupport;
        }

        /// <summary>
        /// Chooses a fan naming scheme by board: A00x and B00x reuse the control names, C00x use
        /// the scheme without a CPU OPT entry, and MHID_D001 has its own fan list. MHID_Unknown and
        /// unlisted ids give an empty string.
        /// </summary>
        protected virtual void RetrieveFanDisplayName(MotherboardHealthIdentification healthid, int fanControlIndex, out String pDdisplayName)
        {
            pDdisplayName = String.Empty;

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

                    this.RetrieveFanControlDisplayName(fanControlIndex, out pDdisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                case MotherboardHealthIdentification.MHID_C002:
                case MotherboardHealthIdentification.MHID_C003:
                    this.RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDdisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    this.RetrieveFanDisplayName4It8728(fanControlIndex, out pDdisplayName);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fixed fan names for MHID_D001: 0 is CPU FAN, 1 to 3 are system fans numbered with the
        /// index itself, 4 is CPU OPT, and anything else is Unknown FAN. Example: index 2 gives
        /// "SYSTEM FAN 2".
        /// </summary>
        protected virtual void RetrieveFanDisplayName4It8728(Int32 fanlIndex, out String pDdisplayName)
        {
            pDdisplayName = String.Empty;
            switch (fanlIndex)
            {
                case 0:
                    pDdisplayName = "CPU FAN";
                    break;
                case 1:
                case 2:
                case 3:
                    pDdisplayName = String.Format("SYSTEM FAN {0}", fanlIndex);
                    break;
                case 4:
                    pDdisplayName = "CPU OPT";
                    break;
                default:
                    pDdisplayName = "Unknown FAN";
                    break;
            }
        }

        /// <summary>
        /// Same board grouping as RetrieveFanDisplayName, except that MHID_D001 uses the control
        /// naming of RetrieveFanControlDisplayName4It8728, which depends on FanCount.
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName(MotherboardHealthIdentification healthid, int fanControlIndex, out String pDdisplayName)
        {
            pDdisplayName = String.Empty;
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

                    this.RetrieveFanControlDisplayName(fanControlIndex, out pDdisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_C001:
                case MotherboardHealthIdentification.MHID_C002:
                case MotherboardHealthIdentification.MHID_C003:
                    this.RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDdisplayName);
                    break;
                case MotherboardHealthIdentification.MHID_D001:
                    this.RetrieveFanControlDisplayName4It8728(fanControlIndex, out pDdisplayName);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Names for boards with a CPU OPT header: control 0 is the CPU fan, control 1 is CPU OPT,
        /// and later controls are system fans numbered from 1. Example: index 3 gives "System fan
        /// 2".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName(int fanControlIndex, out String pDdisplayName)
        {
            int systemIndex = 0;
            pDdisplayName = string.Empty;

            switch (fanControlIndex)
            {
                case 0:
                    pDdisplayName = "CPU fan";
                    break;
                case 1:
                    pDdisplayName = "CPU OPT";
                    break;
                default:
                    systemIndex = fanControlIndex - 1;
                    pDdisplayName = String.Format("System fan {0}", systemIndex);
                    break;
            }
        }

        /// <summary>
        /// Names for C00x boards: control 0 is CPU FAN, and each later control uses its own index
        /// as its system fan number, so index 2 gives "SYSTEM FAN 2".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName4NonProcessorOption(int fanControlIndex, out String pDdisplayName)
        {
            int systemIndex = 0;
            pDdisplayName = string.Empty;

            switch (fanControlIndex)
            {
                case 0:
                    pDdisplayName = "CPU FAN";
                    break;
                default:
                    systemIndex = fanControlIndex;
                    pDdisplayName = String.Format("SYSTEM FAN {0}", systemIndex);
                    break;
            }
        }

        /// <summary>
        /// Control names for MHID_D001, merging headers according to FanCount. With the D001 value
        /// of 4 from InitFanRelativeVariables, control 0 is "CPU FAN" because FanCount is not 5,
        /// and control 2 is "SYSTEM FAN 2 &amp; 3" because FanCount is not below 4. Indices past 2
        /// get the plain "SYSTEM FAN".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName4It8728(int fanControlIndex, out String pDdisplayName)
        {
            pDdisplayName = string.Empty;
            switch (fanControlIndex)
            {
                case 0:
                    pDdisplayName = (FanCount != 5) ? pDdisplayName = "CPU FAN" : "CPU FAN & OPT";
                    break;

                case 1:
                    pDdisplayName = "SYSTEM FAN 1";
                    break;

                case 2:
                    pDdisplayName = FanCount < 4 ? "SYSTEM FAN 2" : "SYSTEM FAN 2 & 3";
                    break;

                default:
                    pDdisplayName = "SYSTEM FAN";
                    break;
            }
        }

        /// <summary>
        /// Builds the temperature list returned to callers. With H2Ram present, m_iteMgr readings
        /// come first, then H2Ram readings are appended: two on MHID_A003 and one on other boards.
        /// Without H2Ram, one m_iteMgr reading is taken per slot of m_temperatureInputTable, so the
        /// output length follows that table. In both paths reading 1 is dropped when the table
        /// marks slot 1 as SYSTEM.
        /// </summary>
        protected override void RetrieveTemperatureHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            if (!Support)
                throw new NotSupportedException();

            // The caller's list is emptied first so old and new readings never mix.
            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            try
            {
                List<float> temparatureDatas = new List<float>();

                if (H2RamFlag)
                {
                    m_iteMgr.Update();
                    m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temparatureDatas);
                    // The loop stops one short of the m_iteMgr count; with four readings, only
                    // indices 0 to 2 are considered before the H2Ram values are appended.
                    for (int i = 0; i < temparatureDatas.Count - 1; i++)
                    {
                        if (i == 1 && m_temperatureInputTable[i] == FanTemperatureInput.SYSTEM)
                            continue;
                        pTemperatureDatas.Add(temparatureDatas[i]);
                    }

                    // The same scratch list is passed again to m_h2ramMgr, and the values appended
                    // below are taken from positions 0 and 1 of whatever it holds after this call.
                    m_h2ramMgr.Update();
                    m_h2ramMgr.GetTemperatureHardwareMonitorDatas(ref temparatureDatas);

                    switch (HealthNumber)
                    {
                        case MotherboardHealthIdentification.MHID_A003:
                            //  CPU and OPT
                            if (temparatureDatas.Count > 0)
                            {
                                pTemperatureDatas.Add(temparatureDatas[0]);
                                pTemperatureDatas.Add(temparatureDatas[1]);
                            }
                            break;
                        default:
                            if (temparatureDatas.Count > 0)
                            {
                                pTemperatureDatas.Add(temparatureDatas[0]);
                            }
                            break;
                    }
                }
                else
                {
                    m_iteMgr.Update();
                    m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temparatureDatas);

                    for (int i = 0; i < m_temperatureInputTable.Count; i++)
                    {
                        if (i == 1 && m_temperatureInputTable[i] == FanTemperatureInput.SYSTEM)
                            continue;

                        // The m_iteMgr list is indexed by table slot, so this relies on the
                        // manager returning at least as many readings as the table has entries.
                        pTemperatureDatas.Add(temparatureDatas[i]);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// m_iteMgr-only form of the non-H2Ram branch above: no Support check, no H2Ram readings
        /// and no exception wrapper, with the output following m_temperatureInputTable slot by slot
        /// and the same SYSTEM skip on slot 1.
        /// </summary>
        protected virtual void RetrieveTemperatureHardwareMonitorDatasEx(ref List<float> pTemperatureDatas)
        {
            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            List<float> temparatureDatas = new List<float>();

            m_iteMgr.Update();
            m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temparatureDatas);
            for (int i = 0; i < m_temperatureInputTable.Count; i++)
            {
                if (i == 1 && m_temperatureInputTable[i] == FanTemperatureInput.SYSTEM)
                    continue;

                pTemperatureDatas.Add(temparatureDatas[i]);
            }
        }

        /// <summary>
        /// Builds the fan speed list. With H2Ram, every H2Ram reading is copied first, followed by
        /// the m_iteMgr readings in the virtual order of the mapping table. Without H2Ram, the work
        /// goes to the routine matching m_iteMgr.chip.
        /// </summary>
        protected override void RetrieveFanHardwareMonitorDatas(ref List<float> pFanSpeeds)
        {
            int count = 0;
            float value = 0.0f;

            if (pFanSpeeds.Count > 0)
                pFanSpeeds.Clear();

            try
            {
                List<float> tempSpeeds = new List<float>();

                #region H2RAM Board
                if (H2RamFlag)
                {
                    m_h2ramMgr.Update();
                    m_h2ramMgr.GetFanHardwareMonitorDatas(ref tempSpeeds);
                    for (int i = 0; i < tempSpeeds.Count; i++)
                    {
                        pFanSpeeds.Add(tempSpeeds[i]);
                    }

                    m_iteMgr.Update();
                    m_iteMgr.GetFanHardwareMonitorDatas(ref tempSpeeds);
                    // Example: on MHID_A001 the table lists 0, 1, 2, 3, so m_iteMgr readings 0 to
                    // 3 follow the H2Ram readings in that order.
                    for (int i = 0; i < m_virtual2PhysicalFanControlTable.Count; i++)
                    {
                        count = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(i);
                        value = tempSpeeds[count];

                        pFanSpeeds.Add(value);
                    }
                }
                #endregion
                #region NOT H2RAM board
                else if (m_iteMgr.chip == Chip.IT8728F)
                {
                    RetrieveFanHardwareMonitorDatas4IT8728F(ref pFanSpeeds);
                }
                else
                {
                    RetrieveFanHardwareMonitorDatas4IT8620E(ref pFanSpeeds);
                }
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Speed list for a non-H2Ram m_iteMgr that reports Chip.IT8728F: first the mapped readings
        /// in virtual order, then, when FanCount exceeds 3, the raw readings from index 3 up to
        /// FanCount - 1. Example: on MHID_D001 the table lists 0, 1, 2 and FanCount is 4, so the
        /// result is readings 0, 1, 2 followed by reading 3.
        /// </summary>
        protected void RetrieveFanHardwareMonitorDatas4IT8728F(ref List<float> pFanSpeeds)
        {
            int count = 0;
            float value = 0.0f;

            if (pFanSpeeds.Count > 0)
                pFanSpeeds.Clear();

            try
            {
                List<float> tempSpeeds = new List<float>();

                m_iteMgr.Update();
                m_iteMgr.GetFanHardwareMonitorDatas(ref tempSpeeds);

                for (int i = 0; i < m_virtual2PhysicalFanControlTable.Count; i++)
                {
                    count = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(i);
                    // tempSpeeds[count] throws if the manager returns fewer readings than the
                    // largest mapped index needs.
                    value = tempSpeeds[count];

                    pFanSpeeds.Add(value);
                }

                // The chip test repeats the caller's condition, so if this method is called
                // directly for another chip it returns only the mapped readings.
                if (m_iteMgr.chip == Chip.IT8728F && FanCount > 3)
                {
                    //case IT8728F 
                    for (int i = 3; i < FanCount; i++)
                    {
                        value = tempSpeeds[i];

                        pFanSpeeds.Add(value);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Speed list for the remaining non-H2Ram boards, with one reading per mapping entry in
        /// virtual order. Example: on B00x boards the table lists 0, 1, 4, 2, 3, so the output is
        /// readings 0, 1, 4, 2, 3 and its third element is physical fan 4.
        /// </summary>
        protected void RetrieveFanHardwareMonitorDatas4IT8620E(ref List<float> pFanSpeeds)
        {
            int count = 0;
            float value = 0.0f;

            if (pFanSpeeds.Count > 0)
                pFanSpeeds.Clear();

            try
            {
                List<float> tempSpeeds = new List<float>();

                m_iteMgr.Update();
                m_iteMgr.GetFanHardwareMonitorDatas(ref tempSpeeds);
                for (int i = 0; i < m_virtual2PhysicalFanControlTable.Count; i++)
                {
                    count = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(i);
                    value = tempSpeeds[count];

                    pFanSpeeds.Add(value);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
