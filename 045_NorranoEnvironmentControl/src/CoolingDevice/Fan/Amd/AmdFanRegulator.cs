/*
 * Drives fan control and sensor reads on a set of boards identified by an
 * AmdMotherboardHealthIdentification value, using the chip object that IT8XXXFinder returns. The
 * constructor resolves the health number, asking AmdMotherboardHealthIdentifier when none is
 * given. InitObjects then finds the chip and builds a per-board virtual-to-physical fan table, a
 * temperature input table and the fan counts; any failure in these steps leaves IsSupported false.
 * Callers pass virtual fan indices, which each method maps to chip indices through
 * m_virtual2PhysicalFanControlTable before reading tachometers or writing SmartGuardian configs
 * through m_iteMgr. Readings call m_iteMgr.Update before taking the chip's lists, and display
 * names follow fixed formats chosen per board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Convertors.Location;

using FanTemperatureInput = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanTemperatureInput;
using FanSpeedControlModes = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanSpeedControlModes;
using SmartGuardianFanConfig = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartGuardianFanConfig;
using SmartGuardianFanConfigCollection = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartGuardianFanConfigCollection;
using Norrano.EnvironmentControl.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using AmdMotherboardHealthIdentifier = Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentifier;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd
{
    internal class AmdFanRegulator : Norrano.EnvironmentControl.CoolingDevice.Fan.FanCooler
    {
        #region Private Fields
        /// <summary>
        /// Maps a chip temperature-input number to the sensor it stands for on the current board.
        /// InitTemperatureMappingTable gives every listed board three entries, and the Unsupport
        /// entry marks the slot that the read and naming code skip.
        /// </summary>
        private List<FanTemperatureInput> m_temperatureInputTable;
        /// <summary>
        /// Turns the virtual fan control and tachometer indices that callers pass into chip
        /// register indices. InitFanMappingTable fills it per board, and every read and write below
        /// consults it.
        /// </summary>
        private VirtualToPhysicalIndexTableEx m_virtual2PhysicalFanControlTable;
        private List<bool> m_fanControlEnableTable;
        /// <summary>
        /// Board identifier, used both to look up the health number when none is given and to check
        /// a given one through IsSupport.
        /// </summary>
        private AmdMotherboardHealthIdentifier m_mbHealthIdentifier;
        #endregion

        #region Constructors
        /// <summary>
        /// Passing 0 makes the other constructor query the board for its health number instead of
        /// using a fixed one.
        /// </summary>
        public AmdFanRegulator()
            : this(0)
        { }

        /// <summary>
        /// Every capability is set to its empty value first, so a failed identification or chip
        /// lookup still leaves the object reporting IsSupported false with zero counts. A nonzero
        /// healthid skips board identification, and InitObjects checks it only through IsSupport.
        /// </summary>
        public AmdFanRegulator(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthid)
        {
            Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification mbNumberId = 0x0000;
            IsSupported = false;
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            TemperatureInputCount = 0;
            UsingExtendedTemperature = false;
            // GetProtectValue passes this to RetrieveProtectValue as the number of slope entries
            // to build from one hardware config.
            MaxSlopeCount = 3;
            HealthNumber = 0x0000;

            if (healthid == 0)
            {
                // In a new object the field is still null at this point, so the singleton is
                // assigned here and InitObjects reuses it.
                if (m_mbHealthIdentifier == null) m_mbHealthIdentifier = AmdMotherboardHealthIdentifier.Instance;
                m_mbHealthIdentifier.GetGroupNumber(out mbNumberId);
            }
            else
            {
                mbNumberId = healthid;
            }

            try
            {
                // Exceptions from initialization are swallowed here, including
                // NotSupportedException for an unsupported board or a missing chip. IsSupported is
                // reset because InitFanObjects may already have set it to true before a later
                // table step threw.
                InitObjects(mbNumberId);
            }
            catch (Exception ex)
            {
                IsSupported = false;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Holds the board id only after IsSupport accepted it in InitObjects, otherwise it stays
        /// 0. The display-name helpers return an empty string for 0.
        /// </summary>
        public Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification HealthNumber { get; protected set; }
        #endregion

        #region Public Methods (Override)
        /// <summary>
        /// Shorthand for slope index 0, so the first config in the collection is written.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            try
            {
                SetProtectValue(fanControlIndex, 0, ref smartGuardianFanConfigs);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Only upper bounds are checked: the virtual index against FanControlCount and the slope
        /// index against the collection size. An empty collection is also rejected. The chosen
        /// config is then written through WriteProtectValue2it8620 whatever ChipModel is, and that
        /// method does nothing for physical indices above 5.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalFanControlIndex = 0x00;

            if (fanControlIndex >= FanControlCount) throw new ArgumentOutOfRangeException();
            if (smartGuardianFanConfigs.Count == 0) throw new ArgumentOutOfRangeException();
            if (slopeIndex >= smartGuardianFanConfigs.Count) throw new ArgumentOutOfRangeException();

            try
            {
                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                WriteProtectValue2it8620(physicalFanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// bCalibrateMode is forwarded to the four-argument overload, which does not read it.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            try
            {
                SetProtectValue(fanControlIndex, 0, bCalibrateMode, ref smartGuardianFanConfigs);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public override void SetProtectValue(int fanControlIndex, int slopeIndex, bool bCalibrateMode, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalFanControlIndex = 0x00;

            if (fanControlIndex >= FanControlCount) throw new ArgumentOutOfRangeException();

            try
            {
                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                // Writes the entry at slopeIndex through the same it8620 path as the overload
                // without bCalibrateMode. Any exception raised while indexing the collection is
                // rethrown.
                WriteProtectValue2it8620(physicalFanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the one SmartGuardian config held for the mapped chip index. RetrieveProtectValue
        /// then expands it into the caller's collection using MaxSlopeCount, which the constructor
        /// sets to 3.
        /// </summary>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            int physicalFanControlIndex = 0x00;
            SmartGuardianFanConfig smartGuardianFanConfig = new SmartGuardianFanConfig();

            if (fanControlIndex >= FanControlCount) throw new ArgumentOutOfRangeException();

            try
            {
                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                m_iteMgr.GetFanSmartGuardianConfig(physicalFanControlIndex, ref smartGuardianFanConfig);
                RetrieveProtectValue(ref smartGuardianFanConfig, MaxSlopeCount, ref pSmartGuardianFanConfigs);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int physicalFanControlIndex = 0x00;

            if (fanControlIndex >= FanControlCount) throw new ArgumentOutOfRangeException();

            try
            {
                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                WriteProtectValue2it8620(physicalFanControlIndex, ref smartGuardianFanConfig);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Changes the caller's object in place, so pSmartGuardianFanConfig must not be null. The
        /// fields are zeroed first so that a null hardware result hands back zeroed values rather
        /// than whatever the object held before.
        /// </summary>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            int physicalFanControlIndex = 0x00;
            SmartGuardianFanConfig smartGuardianFanConfigFromHW = null;

            if (fanControlIndex >= FanControlCount) throw new ArgumentOutOfRangeException();

            pSmartGuardianFanConfig.DeltaTemperature = 0x00;
            pSmartGuardianFanConfig.FanSpeed = 0x00;
            pSmartGuardianFanConfig.Slope = 0.0f;
            pSmartGuardianFanConfig.StartPWM = 0x00;
            pSmartGuardianFanConfig.TargetZoneBoundary = 0x00;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = 0x00;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0x00;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = 0x00;

            try 
            {
                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                // A fresh object is passed by ref to the chip read. The null check after the read
                // covers the case where the reference comes back null, and the method then returns
                // with the zeroed fields.
                smartGuardianFanConfigFromHW = new SmartGuardianFanConfig();
                m_iteMgr.GetFanSmartGuardianConfig(physicalFanControlIndex, ref smartGuardianFanConfigFromHW);
                if (smartGuardianFanConfigFromHW == null) return;

                // A field-by-field copy fills the caller's own instance instead of replacing it
                // with the object read from the chip.
                pSmartGuardianFanConfig.DeltaTemperature = smartGuardianFanConfigFromHW.DeltaTemperature;
                pSmartGuardianFanConfig.FanSpeed = smartGuardianFanConfigFromHW.FanSpeed;
                pSmartGuardianFanConfig.Slope = smartGuardianFanConfigFromHW.Slope;
                pSmartGuardianFanConfig.StartPWM = smartGuardianFanConfigFromHW.StartPWM;
                pSmartGuardianFanConfig.TargetZoneBoundary = smartGuardianFanConfigFromHW.TargetZoneBoundary;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = smartGuardianFanConfigFromHW.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = smartGuardianFanConfigFromHW.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = smartGuardianFanConfigFromHW.TemperatureLimitValueOfFanStart;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public override void GetCpuFanSpeed(out float fanSpeed)
        {
            try
            {
                fanSpeed = 0x00;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public override void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            int physicalFanIndex = 0x00;

            try
            {
                fanSpeed = 0x00;
                List<float> fanData = new List<float>();
                // Update refreshes the chip readings before the list is taken, so each call
                // reports current values.
                m_iteMgr.Update();
                m_iteMgr.GetFanHardwareMonitorDatas(ref fanData);

                // Tachometer indices go through their own mapping, separate from control indices,
                // so a board can expose more tachometers than fan controls.
                physicalFanIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(fanIndex);

                // A physical index past the end of the chip list leaves the speed at 0 instead of
                // throwing.
                if (physicalFanIndex < fanData.Count) fanSpeed = fanData[physicalFanIndex];
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public override void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            // The flag is not read, so the result is the same as the two-argument overload.
            GetFanSpeed(fanIndex, out fanSpeed);
        }

        public override void GetFanDisplayName(int fanIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            if (IsSupported == false) throw new NotSupportedException();

            // fanIndex is passed as the control index to RetrieveFanDisplayName, whose naming
            // differs by board: on B001 and B003, index 3 is named Power Fan.
            RetrieveFanDisplayName(HealthNumber, fanIndex, out pDisplayName);
        }

        public override void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            if (IsSupported == false) throw new NotSupportedException();
            if (fanControlIndex >= FanControlCount) throw new ArgumentOutOfRangeException();

            // On every listed board the control names use the plain scheme: index 0 gives "CPU
            // Fan" and index 2 gives "System Fan 2".
            RetrieveFanControlDisplayName(HealthNumber, fanControlIndex, out pDisplayName);
        }

        /// <summary>
        /// Builds a linear curve that starts at the requested duty at temperature limit 50 and
        /// reaches MaxPwmValue at 80, then writes it to the mapped chip index. Example with
        /// MaxPwmValue 255 and 50 percent: startPWM is 127.5, so StartPWM is floored to 127. Slope
        /// is (255 - 127.5) / 30 = 4.25, computed from the unfloored start.
        /// </summary>
        public override void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            int physicalFanControlIndex = 0x00;
            float maxPWM, tempValueOfFanOff, tempValueOfFanStart, tempValueOfFanFullSpeed, startPWM, slopeValueOfFan;
            SmartGuardianFanConfig pConfig = new SmartGuardianFanConfig();

            try
            {
                maxPWM = m_iteMgr.MaxPwmValue;
                startPWM = pwmPercentage * (maxPWM / 100.0f);
                tempValueOfFanStart = 50.0f;    //For Zone 1 all are pwm 100% ; for zone 0 when temperature > 50, zone 1 start to work
                tempValueOfFanFullSpeed = 80.0f;
                slopeValueOfFan = (m_iteMgr.MaxPwmValue - startPWM) / (tempValueOfFanFullSpeed - tempValueOfFanStart);

                pConfig.TemperatureLimitValueOfFanOff = 0;
                pConfig.TemperatureLimitValueOfFanStart = (Byte)tempValueOfFanStart;
                pConfig.TemperatureLimitValueOfFanFullSpeed = (Byte)tempValueOfFanFullSpeed;
                pConfig.StartPWM = (Byte)System.Math.Floor(startPWM);
                pConfig.Slope = slopeValueOfFan;
                pConfig.DeltaTemperature = 3;
                pConfig.TargetZoneBoundary = 0;

                // The virtual index is mapped only after the config is built, and
                // WriteProtectValue2it8620 does nothing if the mapped index is above 5.
                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                WriteProtectValue2it8620(physicalFanControlIndex, ref pConfig);
            }
            catch(Exception ex)
            {
                throw;
            }
        }

        public override void ResetCalibrationPwm()
        {
            // Nothing more to do...
        }

        /// <summary>
        /// Writes a curve with start and full-speed limits of 70 and 71. The start duty comes from
        /// pwmPercentage, computed the same way as in SetCalibrationPwm.
        /// </summary>
        public override void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            int physicalFanControlIndex = 0x00;
            float maxPWM, tempValueOfFanOff, tempValueOfFanStart, tempValueOfFanFullSpeed, startPWM, slopeValueOfFan;
            SmartGuardianFanConfig pConfig = new SmartGuardianFanConfig();

            try
            {
                maxPWM = m_iteMgr.MaxPwmValue;
                startPWM = pwmPercentage * (maxPWM / 100.0f);
                tempValueOfFanStart = 70.0f;
                tempValueOfFanFullSpeed = 71.0f;
                slopeValueOfFan = (m_iteMgr.MaxPwmValue - startPWM) / (tempValueOfFanFullSpeed - tempValueOfFanStart);

                pConfig.TemperatureLimitValueOfFanOff = 0;
                pConfig.TemperatureLimitValueOfFanStart = (Byte)tempValueOfFanStart;
                pConfig.TemperatureLimitValueOfFanFullSpeed = (Byte)tempValueOfFanFullSpeed;
                pConfig.StartPWM = (Byte)System.Math.Floor(startPWM);
                // The computed slope only picks between two stored values: 0.0 when startPWM
                // equals MaxPwmValue, so the difference is zero, and 1.0 in every other case. With
                // MaxPwmValue 255 and 50 percent the computed slope is 127.5, but 1.0 is stored.
                pConfig.Slope = slopeValueOfFan != 0.0f ? 1.0f : 0.0f;
                pConfig.DeltaTemperature = 3;
                pConfig.TargetZoneBoundary = 0;

                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                WriteProtectValue2it8620(physicalFanControlIndex, ref pConfig);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public override bool IsSoftwareOperationMode(int fanControlIndex)
        {
            return true;
        }

        /// <summary>
        /// The index is checked against the chip's own TemperatureCount and read from the chip's
        /// raw list. Indices here therefore follow chip order, not the compacted order produced by
        /// RetrieveTemperatureHardwareMonitorDatas.
        /// </summary>
        public override void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            targetTemperature = 0x00;

            if (IsSupported == false) throw new NotSupportedException();
            if (temperatureIndex >= m_iteMgr.TemperatureCount) throw new IndexOutOfRangeException();

            List<float> temperatures = new List<float>();
            
            try
            {
                m_iteMgr.Update();
                m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);
                // If the refreshed list is shorter than the index, the out value stays 0.
                if (temperatureIndex < temperatures.Count) targetTemperature = temperatures[temperatureIndex];
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the chip's temperature source number for the mapped control and turns it into a
        /// FanTemperatureInput through m_temperatureInputTable. For B000, source 2 gives BBTsi_Temp
        /// and source 1 gives Unsupport.
        /// </summary>
        public override void GetTemperatureInputSelection(int fanControlIndex, ref Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanTemperatureInput pTemperatureInputSelection)
        {
            int physicalFanControlIndex = 0x00;
            int temperatureSelection = 0x00;

            pTemperatureInputSelection = 0x00;

            // Unlike the getters above, an unsupported object or an index beyond FanControlCount
            // returns quietly with 0 instead of throwing.
            if (IsSupported == false) return;
            if (fanControlIndex >= FanControlCount) return;

            try
            {
                // The virtual index is mapped to the chip register index through the
                // virtual-to-physical table.
                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                m_iteMgr.GetTemperatureInputSelection(physicalFanControlIndex, false, out temperatureSelection);
                // A source number outside the table gives Unsupport rather than 0.
                RetrieveFanTemperatureInputFromTable(temperatureSelection, out pTemperatureInputSelection);
            }
            catch (Exception ex)
            {
                // Any failure in mapping or reading is turned into 0 here instead of reaching the
                // caller.
                pTemperatureInputSelection = 0x00;
            }
        }

        /// <summary>
        /// Performs the same read as the overload above, but returns the chip's raw source number
        /// without translating it through m_temperatureInputTable.
        /// </summary>
        public override void GetTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputSelection)
        {
            pTemperatureInputSelection = 0x00;
            int physicalFanControlIndex = 0x00;
            int temperatureSelection = 0x00;

            if (IsSupported == false) return;
            if (fanControlIndex >= FanControlCount) return;

            try
            {
                physicalFanControlIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                m_iteMgr.GetTemperatureInputSelection(physicalFanControlIndex, false, out temperatureSelection);
                pTemperatureInputSelection = temperatureSelection;
            }
            catch (Exception ex)
            {
                pTemperatureInputSelection = 0x00;
            }
        }

        public override bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            return false;
        }

        public override void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            pDisplayName = "Temperature";

            if (IsSupported == false) throw new NotSupportedException();
            if (temperatureIndex >= TemperatureInputCount) throw new ArgumentOutOfRangeException();

            // The name is the FanTemperatureInput member stored in the table, with index 1 moved
            // past an Unsupport slot, so names line up with the compacted temperature list.
            RetrieveTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }

        /// <summary>
        /// Fills both lists in one call. An exception from either step is swallowed, so after a
        /// failure the temperature list may be cleared or only partly filled and the fan list may
        /// be left as passed in.
        /// </summary>
        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (this.IsSupported == false) throw new NotSupportedException();

            try
            {
                RetrieveTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
                RetrieveFanHardwareMonitorDatas(ref pFanSpeedDatas);
            }
            catch (Exception ex)
            {
            }
        }

        public override bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            return false;
        }

        /// <summary>
        /// The mode depends only on the index: control 0 reports ManualMode and every other index
        /// reports Auto, whatever mode the mapping table recorded.
        /// </summary>
        public override void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            if (fanControlIndex == 0x00)
            {
                pCurrentMode = FanSpeedControlModes.ManualMode;
                return;
            }

            pCurrentMode = FanSpeedControlModes.Auto;
        }

        public override void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
        }

        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            return false;
        }

        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            return false;
        }
        #endregion

        #region Protected Methods (Virtual)
        /// <summary>
        /// Does nothing once m_iteMgr is set, so repeated calls keep the first chip found. On
        /// success it takes FanControlCount and MaxPwmValue from the chip and marks the object
        /// supported. If the finder yields no chip, the NotSupportedException is rethrown to the
        /// constructor.
        /// </summary>
        protected void InitFanObjects(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthNumber)
        {
            if (m_iteMgr != null) return;

            try
            {
                var iteFinder = IT8XXXFinder.Instance;
                var chipAvailable = false;

                switch (healthNumber)
                {
                    case AmdMotherboardHealthIdentification.B000: 
                    case AmdMotherboardHealthIdentification.B001: 
                    case AmdMotherboardHealthIdentification.B002:
                    case AmdMotherboardHealthIdentification.B003:
                    case AmdMotherboardHealthIdentification.B004:
                    case AmdMotherboardHealthIdentification.B005:
                        chipAvailable = true;
                        break;
                    default:
                        chipAvailable = true;
                        break;
                }

                if (chipAvailable)
                    iteFinder.Find(true, out m_iteMgr);
                
                if (m_iteMgr == null) throw new NotSupportedException();

                // These counts are provisional, because InitFanRelativeVariables runs later in
                // InitObjects and overwrites both counts for every listed board.
                FanControlCount = m_iteMgr.ActualFanControlRegisterCount;
                IsSupported = true;
                MaxPwmValue = m_iteMgr.MaxPwmValue;
                // The tachometer count is added to rather than replaced; on the constructor path
                // it starts at 0, so it equals the chip's FanTachometerCount.
                FanTachometerInputCount = FanTachometerInputCount + m_iteMgr.FanTachometerCount;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets per-board counts of fan controls and tachometer inputs. B001 and B003 expose two
        /// controls but four tachometers, and InitFanMappingTable adds two AddFanTachometer entries
        /// for each of them. An unlisted id keeps the counts taken from the chip in InitFanObjects.
        /// </summary>
        protected virtual void InitFanRelativeVariables(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthid)
        {
            switch (healthid)
            {
                case AmdMotherboardHealthIdentification.B000:
                    FanControlCount = 0x03;
                    FanTachometerInputCount = 0x03;
                    break;
                case AmdMotherboardHealthIdentification.B002:
                    FanControlCount = 2;
                    FanTachometerInputCount = 2;
                    break;
                case AmdMotherboardHealthIdentification.B001:   //Sys + Aux
                case AmdMotherboardHealthIdentification.B003:   //Sys + Power
                    FanControlCount = 0x02;
                    FanTachometerInputCount = 0x04;
                    break;
                case AmdMotherboardHealthIdentification.B004:    // Sys + Opt
                    FanControlCount = 0x02;
                    FanTachometerInputCount = 0x02;
                    break;
                case AmdMotherboardHealthIdentification.B005:
                    FanControlCount = 0x03;
                    FanTachometerInputCount = 0x03;
                    break;
                default:
                    break;
            }
        }

        protected virtual void InitFanControlSupportTable(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthid)
        {
            if (m_fanControlEnableTable == null) m_fanControlEnableTable = new List<bool>();
            if (m_fanControlEnableTable.Count > 0) m_fanControlEnableTable.Clear();
            if (FanControlCount == 0x00) return;

            for (int index = 0; index < FanControlCount; index++) m_fanControlEnableTable.Add(true);

            if (m_iteMgr == null)
            {
                for (int index = 0; index < m_fanControlEnableTable.Count; index++) m_fanControlEnableTable[index] = false;
            }
        }

        protected virtual void InitFanMappingTable(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthid)
        {
            FanControlOutputModeSelection outputMode7i = FanControlOutputModeSelection.Unknown;
            FanControlOutputModeSelection outputMode7iAux = FanControlOutputModeSelection.Unknown;
            FanControlOutputModeSelection outputMode7iExt = FanControlOutputModeSelection.Unknown;

            // The table is created on first use and cleared on later calls, so rebuilding for
            // another board never keeps entries from the previous one.
            if (m_virtual2PhysicalFanControlTable == null) m_virtual2PhysicalFanControlTable = new VirtualToPhysicalIndexTableEx();
            if (m_virtual2PhysicalFanControlTable.Count > 0) m_virtual2PhysicalFanControlTable.Clear();

            switch (healthid)
            {
                case AmdMotherboardHealthIdentification.B000:
                    m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.ManualMode); // CPU Fan
                    m_virtual2PhysicalFanControlTable.Add(1); // System Fan 1 (Aux)
                    m_virtual2PhysicalFanControlTable.Add(2); // System Fan 2 (Power)
                    break;
                case AmdMotherboardHealthIdentification.B002:
                    m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.ManualMode); // CPU
                    m_virtual2PhysicalFanControlTable.Add(1); // System
                    break;
                case AmdMotherboardHealthIdentification.B001:
                    // On B001 the CPU control entry depends on the output modes
                    // RetrieveFanControlOutputModeSelection returns. Pwm on 7i together with Dc on
                    // 7iExt adds physical 0 in Auto mode. Any other combination, including both
                    // left Unknown, adds the three-argument entry (2, 0) in ManualMode.
                    RetrieveFanControlOutputModeSelection(out outputMode7i, out outputMode7iAux, out outputMode7iExt);
                    if ((outputMode7i == FanControlOutputModeSelection.Pwm) &&
                        (outputMode7iExt == FanControlOutputModeSelection.Dc))
                    {
                        m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.Auto);   // CPU Fan
                    }
                    else if ((outputMode7i == FanControlOutputModeSelection.Dc) &&
                        (outputMode7iExt == FanControlOutputModeSelection.Pwm))
                    {
                        m_virtual2PhysicalFanControlTable.Add(2, 0, FanSpeedControlModes.ManualMode); // CPU OPT
                    }
                    else
                    {
                        m_virtual2PhysicalFanControlTable.Add(2, 0, FanSpeedControlModes.ManualMode); // CPU OPT
                    }

                    m_virtual2PhysicalFanControlTable.Add(1); // System Fan 1 (Aux)
                    m_virtual2PhysicalFanControlTable.AddFanTachometer(2); // CPU
                    m_virtual2PhysicalFanControlTable.AddFanTachometer(3); // CPU OPT
                    break;
                case AmdMotherboardHealthIdentification.B003:
                    m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.ManualMode); // CPU Fan
                    m_virtual2PhysicalFanControlTable.Add(1); // System Fan (Aux)
                    m_virtual2PhysicalFanControlTable.AddFanTachometer(2); // System Fan (Power)
                    m_virtual2PhysicalFanControlTable.AddFanTachometer(4); // CPU Fan
                    break;
                case AmdMotherboardHealthIdentification.B004:
                    m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.ManualMode); // CPU Fan
                    m_virtual2PhysicalFanControlTable.Add(1); // System Fan (Aux)
                    break;
                case AmdMotherboardHealthIdentification.B005:
                    m_virtual2PhysicalFanControlTable.Add(0, FanSpeedControlModes.ManualMode); // CPU Fan
                    m_virtual2PhysicalFanControlTable.Add(1); // System Fan 1 (Aux)
                    m_virtual2PhysicalFanControlTable.Add(2); // System Fan 2 (Power)
                    break;
            }

            // An unlisted health id reaches this point with nothing added, so the throw here makes
            // the constructor leave the object unsupported.
            if (m_virtual2PhysicalFanControlTable.Count == 0) throw new NotSupportedException();
        }

        protected virtual void InitTemperatureMappingTable(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthid)
        {
            // The list is cleared before each rebuild, so TemperatureInputCount always reflects a
            // single board's entries.
            if (m_temperatureInputTable == null) m_temperatureInputTable = new List<FanTemperatureInput>();
            if (m_temperatureInputTable.Count > 0) m_temperatureInputTable.Clear();

            // Every listed board gets three entries indexed by chip temperature input, one of them
            // Unsupport. B003 puts the Unsupport entry last; the other boards put it second.
            switch (healthid)
            {
                case AmdMotherboardHealthIdentification.B000:
                case AmdMotherboardHealthIdentification.B002:   //This one have only CPU Fan and System Fan, we still use T2,T1,T3 for fan switch purpose
                    m_temperatureInputTable.Add(FanTemperatureInput.Tsi0_Temp); // CPU
                    m_temperatureInputTable.Add(FanTemperatureInput.Unsupport);
                    m_temperatureInputTable.Add(FanTemperatureInput.BBTsi_Temp); // XTemp
                    break;
                case AmdMotherboardHealthIdentification.B001:
                    m_temperatureInputTable.Add(FanTemperatureInput.Tsi0_Temp); // CPU
                    m_temperatureInputTable.Add(FanTemperatureInput.Unsupport);
                    m_temperatureInputTable.Add(FanTemperatureInput.BBTsi_Temp); // XTemp (Power)
                    break;
                case AmdMotherboardHealthIdentification.B003:
                    m_temperatureInputTable.Add(FanTemperatureInput.Tsi0_Temp); // CPU
                    m_temperatureInputTable.Add(FanTemperatureInput.BBTsi_Temp); // XTemp (Power)
                    m_temperatureInputTable.Add(FanTemperatureInput.Unsupport);
                    break;
                case AmdMotherboardHealthIdentification.B004:   //This one have CPU Fan (Opt), System Fan (Aux), CPU Fan(From CPU MB Header 6), however from H/W point of view, have no T4, be default let CPU Fan CPU
                    m_temperatureInputTable.Add(FanTemperatureInput.Tsi0_Temp);  // CPU
                    m_temperatureInputTable.Add(FanTemperatureInput.Unsupport);
                    m_temperatureInputTable.Add(FanTemperatureInput.BBTsi_Temp);  // XTemp
                    break;
                case AmdMotherboardHealthIdentification.B005:
                    m_temperatureInputTable.Add(FanTemperatureInput.Tsi0_Temp); // CPU
                    m_temperatureInputTable.Add(FanTemperatureInput.Unsupport);
                    m_temperatureInputTable.Add(FanTemperatureInput.BBTsi_Temp); // XTemp (Power)
                    break;
                default:
                    // An unlisted id throws here, and the constructor's catch marks the object
                    // unsupported.
                    throw new NotSupportedException();
            }

            // Set from the table rather than from the chip, so GetTemperatureDisplayName accepts
            // indices 0 to 2 on every listed board.
            TemperatureInputCount = m_temperatureInputTable.Count;
        }

        protected virtual void RetrieveFanDisplayName(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthid, int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            // Health number 0 means initialization never accepted a board, so no name is produced.
            if (healthid == 0) return;

            // B001 and B003 use the scheme that names index 3 Power Fan. Every other id, listed or
            // not, falls to the CPU Fan / System Fan n scheme.
            switch (healthid)
            {
                case AmdMotherboardHealthIdentification.B000:
                case AmdMotherboardHealthIdentification.B002:
                case AmdMotherboardHealthIdentification.B004:
                case AmdMotherboardHealthIdentification.B005:
                    RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDisplayName);
                    break;
                case AmdMotherboardHealthIdentification.B001:
                case AmdMotherboardHealthIdentification.B003:
                    RetrieveFanControlDisplayName4MHID_B002(fanControlIndex, out pDisplayName);
                    break;
                default :
                    RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDisplayName);
                    break;

            }
        }

        protected virtual void RetrieveFanControlDisplayName(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthid, int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            if (healthid == 0) return;

            // Unlike RetrieveFanDisplayName, an id outside the six listed here leaves the name
            // empty.
            switch (healthid)
            {
                case AmdMotherboardHealthIdentification.B000:
                case AmdMotherboardHealthIdentification.B001:
                case AmdMotherboardHealthIdentification.B002:
                case AmdMotherboardHealthIdentification.B003:
                case AmdMotherboardHealthIdentification.B004:
                case AmdMotherboardHealthIdentification.B005:
                    RetrieveFanControlDisplayName4NonProcessorOption(fanControlIndex, out pDisplayName);
                    break;
            }
        }

        protected virtual void RetrieveFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            int index = 0x00;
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
                    index = fanControlIndex - 1;
                    pDisplayName = string.Format("System Fan {0}", index);                  
                    break;
            }
        }

        /// <summary>
        /// Index 0 gives "CPU Fan" and any other index n gives "System Fan n", so index 1 gives
        /// "System Fan 1".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName4NonProcessorOption(int fanControlIndex, out string pDisplayName)
        {
            int index = 0x00;
            pDisplayName = string.Empty;

            if (fanControlIndex == 0x00)
            {
                pDisplayName = "CPU Fan";
                return;
            }

            index = fanControlIndex;
            pDisplayName = string.Format("System Fan {0}", index);    
        }

        /// <summary>
        /// Index 0 gives "CPU Fan" and index 3 gives "Power Fan". Other indices keep their own
        /// number, so index 1 gives "System Fan 1" and index 2 gives "System Fan 2".
        /// </summary>
        protected virtual void RetrieveFanControlDisplayName4MHID_B002(int fanControlIndex, out string pDisplayName)
        {
            int index = 0x00;
            pDisplayName = string.Empty;

            switch (fanControlIndex)
            {
                case 0:
                    pDisplayName = "CPU Fan";
                    break;
                case 3:
                    pDisplayName = "Power Fan";
                    break;
                default:
                    index = fanControlIndex;
                    pDisplayName = string.Format("System Fan {0}", index);
                    break;
            }
        }

        /// <summary>
        /// Produces a compacted list: entry 0 is always taken, and entries 1 and 2 are dropped when
        /// the table marks them Unsupport. For B000 the table is Tsi0_Temp, Unsupport, BBTsi_Temp,
        /// so the output holds chip temperatures 0 and 2. For B003 it holds chip temperatures 0 and
        /// 1.
        /// </summary>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            if (IsSupported == false) throw new NotSupportedException();

            // The caller's list is cleared before the chip is read, so a later failure leaves it
            // empty or partly filled.
            if (pTemperatureDatas.Count > 0) pTemperatureDatas.Clear();
            try
            {
                List<float> temperatures = new List<float>();
                m_iteMgr.Update();
                m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatures);

                for (int id = 0; id < m_temperatureInputTable.Count; id++)
                {
                    if (id == 1 || id == 2)
                    {
                        if (id>=m_temperatureInputTable.Count() || m_temperatureInputTable[id]==FanTemperatureInput.Unsupport)
                        continue;
                    }

                    // Reading temperatures[id] throws if the chip reports fewer values than the
                    // table has entries, and that exception is rethrown to the caller.
                    pTemperatureDatas.Add(temperatures[id]);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Chooses the reader by chip model; a model other than the three listed leaves the list
        /// cleared and empty. If the chip has no tachometers, the method returns before clearing,
        /// so the caller's list keeps its contents.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas(ref List<float> pFanSpeeds)
        {
            if (this.m_iteMgr.FanTachometerCount == 0) return;
            if (pFanSpeeds.Count > 0) pFanSpeeds.Clear();

            try
            {
                switch (m_iteMgr.ChipModel)
                {
                    case ChipModels.IT8620E:
                    case ChipModels.IT8628E: 
                        this.RetrieveFanHardwareMonitorDatas4IT8620E(ref pFanSpeeds);
                        break;
                    case ChipModels.IT8728F:
                        this.RetrieveFanHardwareMonitorDatas4IT8728F(ref pFanSpeeds);
                        break;
                }

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Emits one speed per tachometer entry in the virtual table, in virtual order. On this
        /// chip model it then appends raw chip entries from index 3 up to FanTachometerInputCount -
        /// 1.
        /// </summary>
        protected void RetrieveFanHardwareMonitorDatas4IT8728F(ref List<float> pFanSpeeds)
        {
            int physicalFanIndex = 0x00;
            float fanSpeed = (float)0.0;

            if (pFanSpeeds.Count > 0) pFanSpeeds.Clear();
            if (m_iteMgr == null) return;
            // Returns with an empty list when called for any other model, because the extra raw
            // entries below assume this chip's layout.
            if (m_iteMgr.ChipModel != ChipModels.IT8728F) return;

            try
            {
                List<float> fanData = new List<float>();
                m_iteMgr.Update();
                m_iteMgr.GetFanHardwareMonitorDatas(ref fanData);
                // An empty chip list returns an empty result rather than indexing into it.
                if (fanData.Count == 0) return;

                for (int index = 0; index < m_virtual2PhysicalFanControlTable.FanTachometerCount; index++)
                {
                    physicalFanIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(index);
                    fanSpeed = fanData[physicalFanIndex];

                    pFanSpeeds.Add(fanSpeed);
                }

                // With FanTachometerInputCount 4, as set for B001 and B003, fanData[3] is appended
                // after the mapped entries. A chip list shorter than the count throws, and the
                // exception is rethrown.
                if ((m_iteMgr.ChipModel == ChipModels.IT8728F) && (FanTachometerInputCount > 3))
                {
                    for (int index = 3; index < FanTachometerInputCount; index++)
                    {
                        fanSpeed = fanData[index];
                        pFanSpeeds.Add(fanSpeed);
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the same mapping loop as the IT8728F reader, without the extra raw entries, and
        /// accepts both IT8620E and IT8628E.
        /// </summary>
        protected void RetrieveFanHardwareMonitorDatas4IT8620E(ref List<float> pFanSpeeds)
        {
            bool chipAvailable = false;
            int physicalFanIndex = 0x00;
            float fanSpeed = (float)0.0;

            if (pFanSpeeds.Count > 0) pFanSpeeds.Clear();
            if (m_iteMgr == null) return;

            switch (m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E: 
                    chipAvailable = true;
                    break;
                default: 
                    chipAvailable = false;
                    break;
            }
            if (chipAvailable == false) return;

            try
            {
                List<float> fanData = new List<float>();
                m_iteMgr.Update();
                m_iteMgr.GetFanHardwareMonitorDatas(ref fanData);
                if (fanData.Count == 0) return;

                for (int index = 0; index < m_virtual2PhysicalFanControlTable.FanTachometerCount; index++)
                {
                    physicalFanIndex = m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(index);
                    // A physical index at or past the end of the chip list throws here, and the
                    // exception is rethrown.
                    fanSpeed = fanData[physicalFanIndex];

                    pFanSpeeds.Add(fanSpeed);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Turns a display index into a table position: index 1 moves to 2 when slot 1 is
        /// Unsupport, matching the skip in RetrieveTemperatureHardwareMonitorDatas. Other indices
        /// are used as they are. The result is the enum member name, such as "Tsi0_Temp" for index
        /// 0 on every listed board.
        /// </summary>
        protected virtual void RetrieveTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            int physicalIndex = 0x00;
            pDisplayName = string.Empty;

            if (m_temperatureInputTable.Count == 0) return;
            // An index beyond the table leaves the name empty instead of throwing.
            if (temperatureIndex >= m_temperatureInputTable.Count) return;

            physicalIndex = temperatureIndex;
            if (temperatureIndex == 1)
            {
                if (m_temperatureInputTable[temperatureIndex] == FanTemperatureInput.Unsupport)
                {
                    physicalIndex++;
                }
            }

            // On B000, index 1 and index 2 both resolve to BBTsi_Temp, because index 1 is shifted
            // onto slot 2.
            pDisplayName = m_temperatureInputTable[physicalIndex].ToString();
        }

        /// <summary>
        /// Returns Unsupport when the table is missing or the index is outside 0 to Count - 1, so
        /// callers never index the table themselves.
        /// </summary>
        protected virtual void RetrieveFanTemperatureInputFromTable(int temperatureInputIndex, out FanTemperatureInput pTemperatureInputSelection)
        {
            pTemperatureInputSelection = FanTemperatureInput.Unsupport;
            if (m_temperatureInputTable == null) return;
            if (temperatureInputIndex < 0) return;
            if (temperatureInputIndex >= m_temperatureInputTable.Count) return;

            pTemperatureInputSelection = m_temperatureInputTable[temperatureInputIndex];
        }
        #endregion

        #region Private Methods
        private void InitObjects(Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentification healthNumber)
        {
            if (m_mbHealthIdentifier == null) m_mbHealthIdentifier = AmdMotherboardHealthIdentifier.Instance;
            // Rejects ids the identifier does not support before any hardware work, and
            // HealthNumber stays 0 in that case.
            if (m_mbHealthIdentifier.IsSupport(healthNumber) == false) throw new NotSupportedException();
            this.HealthNumber = healthNumber;
            //Initial Functional Objects

            InitFanObjects(this.HealthNumber);
            // The temperature table sets TemperatureInputCount, and InitFanRelativeVariables runs
            // last so its per-board counts replace those taken from the chip. An exception from
            // any step ends initialization and is handled by the constructor.
            InitFanMappingTable(this.HealthNumber);
            InitTemperatureMappingTable(this.HealthNumber);
            InitFanRelativeVariables(this.HealthNumber);
        }

        private void WriteProtectValue(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (m_iteMgr == null) return;

            switch (m_iteMgr.ChipModel)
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

        private void WriteProtectValue2it8728(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalFanIndex = 0x00;
            SmartGuardianFanConfig physicalSmartFanConfig = null;
            SmartGuardianFanConfig smartGuardianFanConfig = null;

            if (fanControlIndex > 3) return;

            try
            {
                physicalFanIndex = fanControlIndex;

                if (CheckEnableFanControlOutputMode(physicalFanIndex) == false) EnableFanControlOutputMode(physicalFanIndex, true);

                if (this.UsingExtendedTemperature == true)
                {
                    physicalSmartFanConfig = new SmartGuardianFanConfig();

                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref physicalSmartFanConfig);
                    m_iteMgr.SetFanSmartGuardianConfig(physicalFanIndex, physicalSmartFanConfig);
                }
                else
                {
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    m_iteMgr.SetFanSmartGuardianConfig(physicalFanIndex, smartGuardianFanConfig);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one config from the collection to a chip fan control and does nothing, without an
        /// error, for physical indices above 5. If CheckEnableFanControlOutputMode reports the
        /// output mode off, it is enabled first. With UsingExtendedTemperature,
        /// RetrieveProtectValueForExtendedTemperature converts the entry into a fresh config before
        /// it is written.
        /// </summary>
        private void WriteProtectValue2it8620(int fanControlIndex, int slopeIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int physicalFanIndex = 0x00;
            SmartGuardianFanConfig physicalSmartFanConfig = null;
            SmartGuardianFanConfig smartGuardianFanConfig = null;

            if (fanControlIndex > 5) return;

            try
            {
                physicalFanIndex = fanControlIndex;

                if (CheckEnableFanControlOutputMode(physicalFanIndex) == false)
                    EnableFanControlOutputMode(physicalFanIndex, true);

                if (this.UsingExtendedTemperature == true)
                {
                    physicalSmartFanConfig = new SmartGuardianFanConfig();

                    // slopeIndex is used directly as the collection index, so an index outside the
                    // collection throws here and the exception is rethrown.
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref physicalSmartFanConfig);
                    m_iteMgr.SetFanSmartGuardianConfig(physicalFanIndex, physicalSmartFanConfig);
                }
                else
                {
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    m_iteMgr.SetFanSmartGuardianConfig(physicalFanIndex, smartGuardianFanConfig);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private void WriteProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            if (m_iteMgr == null) return;

            switch (m_iteMgr.ChipModel)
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

        private void WriteProtectValue2it8728(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int physicalFanIndex = 0x00;
            SmartGuardianFanConfig physicalSmartFanConfig = null;

            if (fanControlIndex > 3) return;

            try
            {
                physicalFanIndex = fanControlIndex;

                if (CheckEnableFanControlOutputMode(physicalFanIndex) == false) EnableFanControlOutputMode(physicalFanIndex, true);

                if (this.UsingExtendedTemperature == true)
                {
                    physicalSmartFanConfig = new SmartGuardianFanConfig();
                    RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref physicalSmartFanConfig);
                    m_iteMgr.SetFanSmartGuardianConfig(physicalFanIndex, physicalSmartFanConfig);
                }
                else
                {
                    m_iteMgr.SetFanSmartGuardianConfig(physicalFanIndex, smartGuardianFanConfig);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Single-config counterpart of the collection writer above, used by SetProtectValue,
        /// SetCalibrationPwm and SetFanSpeedFixedMode. The same rules apply: the index limit of 5,
        /// the output-mode enable before writing and the extended-temperature conversion.
        /// </summary>
        private void WriteProtectValue2it8620(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int physicalFanIndex = 0x00;
            SmartGuardianFanConfig physicalSmartFanConfig = null;

            if (fanControlIndex > 5) return;

            try
            {
                physicalFanIndex = fanControlIndex;

                if (CheckEnableFanControlOutputMode(physicalFanIndex) == false)
                    EnableFanControlOutputMode(physicalFanIndex, true);

                // The constructor sets UsingExtendedTemperature to false, so the config is written
                // unchanged unless something later sets the flag.
                if (this.UsingExtendedTemperature == true)
                {
                    physicalSmartFanConfig = new SmartGuardianFanConfig();
                    RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref physicalSmartFanConfig);
                    m_iteMgr.SetFanSmartGuardianConfig(physicalFanIndex, physicalSmartFanConfig);
                }
                else
                {
                    m_iteMgr.SetFanSmartGuardianConfig(physicalFanIndex, smartGuardianFanConfig);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion
    }
}
