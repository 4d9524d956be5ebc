/*
 * Drives fan control and sensor reading on ITE super-I/O chips through m_iteMgr, the chip manager
 * that IT8XXXFinder supplies, with separate branches for IT8620E/IT8628E and for IT8728F. The
 * constructor settles the tachometer and temperature counts, locates the chip, then builds the two
 * tables that later calls depend on: m_virtual2PhysicalFanControlTable, which turns a caller's fan
 * control index into a chip register index, and m_temperatureInputTable, which names temperature
 * channels. Write methods check the index, map it, then hand a SmartGuardian config to a per-chip
 * writer that switches on the output mode before storing it. Read methods call m_iteMgr.Update
 * before pulling data lists, and most public readers catch failures and return zeros, empty
 * strings or Unknown.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd
{
    using System;
    using System.Collections.Generic;

    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.CoolingDevice.Fan.Convertors.Location;
    using Norrano.EnvironmentControl.LowPinCount.ITE;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;

    /// <summary>
    /// Provides methods for controlling fan.
    /// </summary>
    internal class AmdGeneralFanRegulator : FanCooler
    {
        /// <summary>
        /// Represents the collection of temperature input.
        /// </summary>
        protected List<FanTemperatureInput> m_temperatureInputTable;

        /// <summary>
        /// Represents the mapping table about virtual fan control index to physical fan control index.
        /// </summary>
        protected VirtualToPhysicalIndexTableEx m_virtual2PhysicalFanControlTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdGeneralFanRegulator"/> class.
        /// </summary>
        public AmdGeneralFanRegulator() : this(0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdGeneralFanRegulator"/> class.
        /// </summary>
        /// <param name="fanTachometerCount">
        /// Indicates the number of fan tachometer.
        /// </param>
        /// <param name="temperatureInputCount">
        /// Indicates the number of temperature.
        /// </param>
        public AmdGeneralFanRegulator(int fanTachometerCount, int temperatureInputCount)
        {
            // Counts are gathered in locals and published to the properties only after
            // InitFanObjects has run.
            int fanTachometerCountX = 0;
            int temperatureInputCountX = 0;
            int tripPointCount = 0;

            bool bSupport = false;
            int fanControlCount = 0;
            int maximumPwmValue = 0;

            // Start from an unsupported, empty state; every early return below keeps these values,
            // so a failed detection still leaves an object that reports IsSupported as false.
            this.IsSupported = false;
            this.FanControlCount = 0;
            this.FanTachometerInputCount = 0;
            this.TemperatureInputCount = 0;
            this.UsingExtendedTemperature = false;
            // Three slopes per fan; GetProtectValue passes this count to RetrieveProtectValue when
            // filling a collection.
            this.MaxSlopeCount = 3;

            try
            {
                // A zero in either argument discards both and asks the SMI command for all counts;
                // for example (0, 3) still takes this branch and the 3 is not used.
                if ((fanTachometerCount == 0) ||
                    (temperatureInputCount == 0))
                {
                    this.RetrieveFanAndTemperatureCountViaSmiCommand(
                        ref fanTachometerCountX,
                        ref temperatureInputCountX,
                        ref tripPointCount);
                    // Without at least one tachometer and one temperature input from the SMI
                    // query, the object stays unsupported and no chip lookup happens.
                    if (fanTachometerCountX == 0)
                    {
                        return;
                    }

                    if (temperatureInputCountX == 0)
                    {
                        return;
                    }
                }
                else
                {
                    // Both counts were supplied, so the SMI query is skipped entirely.
                    fanTachometerCountX = fanTachometerCount;
                    temperatureInputCountX = temperatureInputCount;
                }

                // Locates the chip manager and reads its fan control register count and maximum
                // PWM value.
                this.InitFanObjects(
                    fanTachometerCountX,
                    temperatureInputCountX,
                    out bSupport,
                    out fanControlCount,
                    out maximumPwmValue);

                this.IsSupported = bSupport;
                // FanControlCount comes from the chip's ActualFanControlRegisterCount, not from
                // the tachometer count, and bounds every fanControlIndex check below.
                this.FanControlCount = fanControlCount;
                this.FanTachometerInputCount = fanTachometerCountX;
                this.TemperatureInputCount = temperatureInputCountX;
                this.MaxPwmValue = maximumPwmValue;

                // The mapping tables are built only for a supported chip; when this returns, this
                // constructor leaves m_virtual2PhysicalFanControlTable and m_temperatureInputTable
                // unbuilt.
                if (!this.IsSupported)
                {
                    return;
                }

                // The fan table must exist before any setter or getter maps an index; it is sized
                // from the chip's register count.
                this.InitFanMappingTable(this.FanControlCount);
                // As built here the temperature table always ends with three entries, and the
                // monitor and display-name methods rely on that layout.
                this.InitTemperatureMappingTable(temperatureInputCountX);
            }
            catch
            {
                // Any failure during detection marks the object unsupported instead of escaping
                // the constructor.
                this.IsSupported = false;
            }
        }

        /// <see cref="FanCooler.SetProtectValue(Int32, SmartGuardianFanConfigCollection)"/>
        public override void SetProtectValue(int fanControlIndex,
            ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            /// Slope index default 0 (First (set as START))
            this.SetProtectValue(fanControlIndex, 0, ref smartGuardianFanConfigs);
        }

        /// <see cref="FanCooler.SetProtectValue(Int32, Int32, SmartGuardianFanConfigCollection)"/>
        public override void SetProtectValue(int fanControlIndex, int slopeIndex,
            ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int targetFanControlIndex = 0;

            // Only the upper bound is checked here; a negative index goes on to the mapping table.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // An empty collection has no slope to write, so it is rejected before slopeIndex is
            // compared; with three configs, slopeIndex 2 passes the next check and 3 fails it.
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
                // The caller's index is logical; Virtual2PhysicalIndex turns it into the register
                // index the per-chip writer expects, and WriteProtectValue then picks the IT8620
                // or IT8728 writer from ChipModel.
                targetFanControlIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                this.WriteProtectValue(targetFanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
            }
            catch
            {
                // Exceptions from mapping or writing reach the caller unchanged.
                throw;
            }
        }

        /// <see cref="FanCooler.SetProtectValue(Int32, Boolean, SmartGuardianFanConfigCollection)"/>
        public override void SetProtectValue(int fanControlIndex, bool bCalibrateMode,
            ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            /// Slope index default 0 (First (set as START))
            this.SetProtectValue(fanControlIndex, 0, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        /// <see cref="FanCooler.SetProtectValue(Int32, Int32, Boolean, SmartGuardianFanConfigCollection)"/>
        public override void SetProtectValue(
            int fanControlIndex,
            int slopeIndex,
            bool bCalibrateMode,
            ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int targetFanControlIndex = 0;

            // Unlike the overload without bCalibrateMode, only the fan index is checked;
            // slopeIndex and the collection's size are first used when the per-chip writer looks
            // up smartGuardianFanConfigs[slopeIndex].
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                targetFanControlIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                // The write path is the same as in the overload without bCalibrateMode; the flag
                // is not passed on.
                this.WriteProtectValue(targetFanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
            }
            catch
            {
                throw;
            }
        }

        /// <see cref="FanCooler.GetProtectValue(Int32, SmartGuardianFanConfigCollection)"/>
        public override void GetProtectValue(int fanControlIndex,
            ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            int targetFanControlIndex = 0;
            SmartGuardianFanConfig targetSmartGuardianFanConfig = new SmartGuardianFanConfig();

            // The output is emptied first, so an out-of-range index or a failed read leaves an
            // empty collection rather than stale entries.
            if (pSmartGuardianFanConfigs.Count > 0)
            {
                pSmartGuardianFanConfigs.Clear();
            }

            // An index at or above FanControlCount returns quietly here, whereas the setters throw
            // ArgumentOutOfRangeException for it.
            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }

            try
            {
                // Any failure from here on is swallowed, so the caller is left with the emptied
                // collection.
                targetFanControlIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                
                // Reads the register's current config into a fresh object, then
                // RetrieveProtectValue fills the caller's collection from it, given MaxSlopeCount.
                this.m_iteMgr.GetFanSmartGuardianConfig(
                    targetFanControlIndex,
                    ref targetSmartGuardianFanConfig);
                this.RetrieveProtectValue(
                    ref targetSmartGuardianFanConfig,
                    this.MaxSlopeCount,
                    ref pSmartGuardianFanConfigs);
            }
            catch
            {
            }
        }

        /// <see cref="FanCooler.SetProtectValue"/>
        public override void SetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int targetFanControlIndex = 0;

            // Same upper-bound rule as the collection setters; the single config is written as
            // given, with no slope selection.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                // Mapped to the register index before the per-chip writer, which ignores indexes
                // above its limit of 3 or 5 without error.
                targetFanControlIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                this.WriteProtectValue(targetFanControlIndex, ref smartGuardianFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <see cref="FanCooler.GetProtectValue"/>
        public override void GetProtectValue(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            int targetFanControlIndex = 0;
            SmartGuardianFanConfig targetSmartGuardianFanConfig = null;

            // All eight fields of the caller's object are zeroed up front, so every early return
            // or swallowed failure leaves zeros; a null argument throws here, before the try
            // block, and reaches the caller.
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
                return;
            }

            try
            {
                targetFanControlIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                // A fresh object is handed to the chip manager by ref; the null check below covers
                // the case where the call replaces it with null.
                targetSmartGuardianFanConfig = new SmartGuardianFanConfig();
                this.m_iteMgr.GetFanSmartGuardianConfig(targetFanControlIndex, ref targetSmartGuardianFanConfig);

                if (targetSmartGuardianFanConfig == null)
                {
                    return;
                }

                // Values are copied field by field into the caller's instance, so the caller keeps
                // its own object rather than the one the chip manager filled.
                pSmartGuardianFanConfig.DeltaTemperature = targetSmartGuardianFanConfig.DeltaTemperature;
                pSmartGuardianFanConfig.FanSpeed = targetSmartGuardianFanConfig.FanSpeed;
                pSmartGuardianFanConfig.Slope = targetSmartGuardianFanConfig.Slope;
                pSmartGuardianFanConfig.StartPWM = targetSmartGuardianFanConfig.StartPWM;
                pSmartGuardianFanConfig.TargetZoneBoundary = targetSmartGuardianFanConfig.TargetZoneBoundary;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed =
                    targetSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff =
                    targetSmartGuardianFanConfig.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart =
                    targetSmartGuardianFanConfig.TemperatureLimitValueOfFanStart;
            }
            catch
            {
            }
        }

        /// <see cref="FanCooler.GetCpuFanSpeed"/>
        public override void GetCpuFanSpeed(out float fanSpeed)
        {
            fanSpeed = 0;

            // An unsupported chip reports 0 without touching m_iteMgr.
            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                List<float> temperatureData = new List<float>();
                List<float> fanSpeedData;
                List<float> reservedData = new List<float>();
                fanSpeedData = new List<float>();

                // Update runs before the lists are filled, as in the other monitor readers here.
                this.m_iteMgr.Update();
                this.m_iteMgr.GetHardwareMonitorDatas(
                    ref temperatureData,
                    ref reservedData,
                    ref fanSpeedData);

                // Only the first entry of the first list is used; an empty list leaves the result
                // at 0.
                if (temperatureData.Count > 0)
                {
                    fanSpeed = temperatureData[0];
                }
            }
            catch
            {
                fanSpeed = 0;
            }
        }

        /// <see cref="FanCooler.GetFanSpeed(Int32, out System.Single)"/> 
        public override void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            int physicalFanControlIndex = 0;

            try
            {
                // Tachometer indexes have their own mapping, separate from the fan control mapping
                // used by the setters.
                physicalFanControlIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalTachometerIndex(fanIndex);

                switch (this.m_iteMgr.ChipModel)
                {
                    // IT8620E and IT8628E share one reader; every other chip model uses the IT8728
                    // reader.
                    case ChipModels.IT8620E:
                    case ChipModels.IT8628E:
                        {
                            // The IT8620/IT8628 reader uses the index mapped above as given.
                            this.RetrieveFanSpeed4it8620(
                                physicalFanControlIndex,
                                out fanSpeed);
                            break;
                        }
                    default:
                        {
                            this.RetrieveFanSpeed4it8728(
                                physicalFanControlIndex,
                                out fanSpeed);
                            break;
                        }
                }
            }
            catch
            {
                // A failed mapping or read reports 0 rather than throwing.
                fanSpeed = 0;
            }
        }

        /// <see cref="FanCooler.GetFanSpeed(Int32, Boolean, out System.Single)"/>
        public override void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            fanSpeed = 0;

            try
            {
                // Both branches forward to the two-argument overload, which maps the index and
                // picks the reader itself, so the result matches a call without bSwitchFanIndex.
                switch (this.m_iteMgr.ChipModel)
                {
                    case ChipModels.IT8620E:
                    case ChipModels.IT8628E:
                        {
                            this.GetFanSpeed(fanIndex, out fanSpeed);
                            break;
                        }
                    default: /// case ChipModels.IT8728F:
                        {
                            /// Do not need to switch fan control index order for IT8728
                            this.GetFanSpeed(fanIndex, out fanSpeed);
                            break;
                        }
                }
            }
            catch
            {
                fanSpeed = 0;
            }
        }

        /// <see cref="FanCooler.GetFanDisplayName(Int32, out System.String)"/>
        public override void GetFanDisplayName(int fanIndex, out string pDisplayName)
        {
            int physicalFanControlIndex = 0;
            pDisplayName = string.Empty;

            if (!this.IsSupported)
            {
                return;
            }

            // The index is used without the tachometer mapping, so names follow the caller's
            // numbering: 0 gives "CPU Fan" and 2 gives "System Fan 2".
            physicalFanControlIndex = fanIndex;

            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    {
                        this.RetrieveFanDisplayName4it8620(physicalFanControlIndex, out pDisplayName);
                        break;
                    }
                default: // case ChipModels.IT8728F:
                    {
                        this.RetrieveFanDisplayName4it8728(physicalFanControlIndex, out pDisplayName);
                        break;
                    }
            }
        }

        /// <see cref="FanCooler.GetFanControlDisplayName(Int32, out System.String)"/>
        public override void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;

            if (!this.IsSupported)
            {
                return;
            }

            // Indexes at or above FanControlCount leave the empty string.
            if (fanControlIndex >= this.FanControlCount)
            {
                return;
            }

            // Both chip branches build the same names from the unmapped index; for example 1 gives
            // "System Fan 1".
            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    {
                        this.RetrieveFanControlDisplayName4it8620(fanControlIndex, out pDisplayName);
                        break;
                    }
                default: // case ChipModels.IT8728F:
                    {
                        this.RetrieveFanControlDisplayName(fanControlIndex, out pDisplayName);
                        break;
                    }
            }
        }

        /// <see cref="FanCooler.SetCalibrationPwm(Int32, Byte)"/>
        public override void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            int physicalFanControlIndex = 0;
            SmartGuardianFanConfig smartGuardianFanConfig = new SmartGuardianFanConfig();
            float maxPWM = 0;
            float startTemperatureThreshold = 0;
            float fullSpeedTemperatureThreshold = 0;
            float startPwm = 0;
            float desiredSlope = 0;

            try
            {
                // The start PWM is the given percentage of the chip's maximum; with a maximum of
                // 100 and pwmPercentage 40, startPwm is 40.
                maxPWM = this.m_iteMgr.MaxPwmValue;
                startPwm = pwmPercentage * (maxPWM / 100);
                // The start and full-speed thresholds are fixed at 50 and 80, a span of 30.
                startTemperatureThreshold = 50;
                fullSpeedTemperatureThreshold = 80;
                // The slope spreads the remaining PWM over that span: (100 - 40) / 30 = 2 in the
                // example above; a percentage above 100 puts startPwm above the maximum and makes
                // the slope negative.
                desiredSlope = (this.m_iteMgr.MaxPwmValue - startPwm) / (fullSpeedTemperatureThreshold - startTemperatureThreshold);

                smartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
                smartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)startTemperatureThreshold;
                smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)fullSpeedTemperatureThreshold;
                // StartPWM is floored before the byte cast, so a fractional start such as 127.5 is
                // stored as 127.
                smartGuardianFanConfig.StartPWM = (byte)Math.Floor(startPwm);
                smartGuardianFanConfig.Slope = desiredSlope;
                smartGuardianFanConfig.DeltaTemperature = 3;
                smartGuardianFanConfig.TargetZoneBoundary = 0;

                // Mapped and written like the single-config SetProtectValue, so the per-chip
                // writer also switches on the output mode when it is off.
                physicalFanControlIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                this.WriteProtectValue(physicalFanControlIndex, ref smartGuardianFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <see cref="FanCooler.ResetCalibrationPwm"/>
        public override void ResetCalibrationPwm()
        {
        }

        /// <see cref="FanCooler.SetFanSpeedFixedMode"/>
        public override void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            int physicalFanControlIndex = 0;
            SmartGuardianFanConfig pFanConfig = new SmartGuardianFanConfig();
            float maximumPwm = 0;
            float startTemperatureThreshold = 0;
            float fullTemperatureThreshold = 0;
            float startPwm = 0;
            float fanSlope = 0;

            try
            {
                maximumPwm = this.m_iteMgr.MaxPwmValue;
                startPwm = pwmPercentage * (maximumPwm / 100);
                // The start and full-speed thresholds are one step apart, so the computed slope is
                // just the PWM left above the start value.
                startTemperatureThreshold = 70;
                fullTemperatureThreshold = startTemperatureThreshold + 1;
                // With a maximum of 100 and pwmPercentage 40, fanSlope is (100 - 40) / 1 = 60.
                fanSlope = (this.m_iteMgr.MaxPwmValue - startPwm) / (fullTemperatureThreshold - startTemperatureThreshold);

                pFanConfig.TemperatureLimitValueOfFanOff = 0;
                pFanConfig.TemperatureLimitValueOfFanStart = (byte)startTemperatureThreshold;
                pFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)fullTemperatureThreshold;
                pFanConfig.StartPWM = (byte)Math.Floor(startPwm);
                // Only whether fanSlope is nonzero is kept: 60 becomes 1, while 100 percent, where
                // startPwm equals the maximum, gives 0.
                pFanConfig.Slope = (fanSlope != 0) ? 1 : 0;
                pFanConfig.DeltaTemperature = 3;
                pFanConfig.TargetZoneBoundary = 0;

                physicalFanControlIndex =
                    this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                this.WriteProtectValue(physicalFanControlIndex, ref pFanConfig);
            }
            catch
            {
                throw;
            }
        }

        /// <see cref="FanCooler.IsSoftwareOperationMode"/>
        public override bool IsSoftwareOperationMode(int fanControlIndex)
        {
            // Software mode is reported for every index, without a range check or a chip read.
            return true;
        }

        #region Temperature Monitor

        /// <see cref="FanCooler.GetTemperature(Int32, out System.Single)"/>
        public override void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            List<float> temperatureData = new List<float>();

            targetTemperature = 0;

            if (!this.IsSupported)
            {
                return;
            }

            // This bound is the chip manager's TemperatureCount, not TemperatureInputCount, and
            // the index is used directly without m_temperatureInputTable.
            if (temperatureIndex >= m_iteMgr.TemperatureCount)
            {
                return;
            }

            try
            {
                this.m_iteMgr.Update();
                this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatureData);

                // A list shorter than the index leaves the result at 0.
                if (temperatureIndex < temperatureData.Count)
                {
                    targetTemperature = temperatureData[temperatureIndex];
                }
            }
            catch
            {
                targetTemperature = 0;
            }
        }

        /// <see cref="FanCooler.GetTemperatureInputSelection(Int32, ref FanTemperatureInput)"/>
        public override void GetTemperatureInputSelection(
            int fanControlIndex,
            ref FanTemperatureInput pTemperatureInputSelection)
        {
            const int Fan1 = 0;

            int physicalFanControlIndex = 0;
            int temperatureInputSelection = 0;

            // Unknown is the answer for unsupported chips, out-of-range indexes and failures.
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
                // With two temperature inputs the answer is fixed per fan and the chip is not
                // read: fan 0 reports TemperatureDiode2 and every other fan TemperatureDiode1.
                switch (this.TemperatureInputCount)
                {
                    case 2:
                        {
                            /// Workaround, force to read fan input temperature.
                            if (fanControlIndex == Fan1)
                            {
                                pTemperatureInputSelection = FanTemperatureInput.TemperatureDiode2;
                            }
                            else
                            {
                                pTemperatureInputSelection = FanTemperatureInput.TemperatureDiode1;
                            }

                            break;
                        }
                    default:
                        {
                            // Otherwise the chip's raw selection for the mapped register is
                            // converted through m_temperatureInputTable; with the three-input
                            // table, selection 1 yields TemperatureDiode3 and 2 yields
                            // TemperatureDiode2.
                            physicalFanControlIndex =
                                this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                            this.m_iteMgr.GetTemperatureInputSelection(
                                physicalFanControlIndex, false, out temperatureInputSelection);
                            this.RetrieveFanTemperatureInputFromTable(
                                temperatureInputSelection, out pTemperatureInputSelection);
                            break;
                        }
                }
            }
            catch
            {
                pTemperatureInputSelection = FanTemperatureInput.Unknown;
            }
        }

        /// <see cref="FanCooler.GetTemperatureInputSelection(Int32, out Int32)"/>
        public override void GetTemperatureInputSelection(
            int fanControlIndex, out int pTemperatureInputSelection)
        {
            int tempInput1 = 0;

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
                // This overload converts the logical index through the mapping table before
                // reading the chip.
                this.m_iteMgr.GetTemperatureInputSelection(
                    this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex), false, out tempInput1);
                // The raw chip selection is returned without m_temperatureInputTable, so the
                // two-input special case of the enum overload does not apply here.
                pTemperatureInputSelection = tempInput1;
            }
            catch
            {
                pTemperatureInputSelection = 0;
            }
        }

        /// <see cref="FanCooler.SetTemperatureInputSelection(Int32, System.Int32)"/>
        public override bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
        {
            // Changing the selection is refused for every index and nothing is written to the
            // chip.
            return false;
        }

        /// <see cref="FanCooler.GetTemperatureDisplayName(Int32, out System.String)"/>
        public override void GetTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            // This default survives only the two early returns; RetrieveTemperatureDisplayName
            // starts its own result from an empty string.
            pDisplayName = "Temperature";

            if (!this.IsSupported)
            {
                return;
            }

            // The bound is TemperatureInputCount, so with two inputs only indexes 0 and 1 reach
            // the table lookup, which may shift index 1 to the next slot.
            if (temperatureIndex >= this.TemperatureInputCount)
            {
                return;
            }

            this.RetrieveTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }

        /// <see cref="FanCooler.GetHardwareMonitorDatas"/>
        public override void GetHardwareMonitorDatas(
            ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (!this.IsSupported)
            {
                return;
            }

            try
            {
                // Temperatures are read before fan speeds; a failure in the first leaves the
                // temperature list cleared and the fan list untouched, and no error is reported.
                this.RetrieveTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
                this.RetrieveFanHardwareMonitorDatas(ref pFanSpeedDatas);
            }
            catch
            {
            }
        }

        #endregion

        #region FSC

        /// <see cref="FanCooler.IsFanSpeedControlModeChangeable"/>
        public override bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            // Mode changes are reported as unavailable for every fan, in line with
            // SetFanSpeedControlMode, which writes nothing.
            return false;
        }

        /// <see cref="FanCooler.GetFanSpeedControlMode(Int32, out FanSpeedControlModes)"/>
        public override void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
        {
            // The mode is fixed by index, with no chip read or range check: index 0 reports
            // DigitalFanSpeedController and every other index, including out-of-range ones,
            // Voltage.
            if (fanControlIndex == 0)
            {
                pCurrentMode = FanSpeedControlModes.DigitalFanSpeedController;
            }
            else
            {
                pCurrentMode = FanSpeedControlModes.Voltage;
            }
        }

        /// <see cref="FanCooler.SetFanSpeedControlMode"/>
        public override void SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
        {
            // Returns without reading or writing the chip, whatever mode is requested.
            return;
        }

        #endregion

        /// <summary>
        /// Checks whether the fan control output mode is enabled to the target fan control output mode.
        /// </summary>
        /// <returns>
        /// The value is true, if it's enable, otherwise disable.
        /// </returns>
        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            // Closed-loop tachometer mode is reported as off for every index.
            return false;
        }

        /// <summary>
        /// Enable or disable the fan control output mode to the target fan control output mode.
        /// </summary>
        /// <returns>
        /// bool 
        /// The value is true, if the process of enable/disable is succeeded, otherwise false.
        /// </returns>
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            // Enabling or disabling always reports failure and changes nothing.
            return false;
        }

        /// <summary>
        /// Fills pTemperatureDatas with refreshed readings, using m_temperatureInputTable to drop
        /// the Unknown slot when fewer than three inputs are configured. Unlike the public readers,
        /// it throws NotSupportedException for an unsupported chip and rethrows any failure,
        /// leaving GetHardwareMonitorDatas to absorb them.
        /// </summary>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            List<float> temperatureData;
            // Readings equal to 128 are treated as invalid by the checks below.
            float invalid = Convert.ToSingle(128);
            float restoredValue2 = 0;

            if (!this.IsSupported)
            {
                throw new NotSupportedException();
            }

            // The caller's list is cleared first, so a successful read never mixes old and new
            // readings.
            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }

            try
            {
                temperatureData = new List<float>();

                this.m_iteMgr.Update();
                this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temperatureData);

                switch (this.TemperatureInputCount)
                {
                    // With three inputs every reading is copied in chip order, without consulting
                    // the table.
                    case 3:
                        {
                            for (int runner = 0; runner < temperatureData.Count; runner++)
                            {
                                pTemperatureDatas.Add(temperatureData[runner]);
                            }

                            break;
                        }
                    default:
                        {
                            // Indexes 1 and 2 are read directly, so the chip list must hold at
                            // least three readings; a shorter list throws and the exception is
                            // rethrown.
                            float temperatureData2 = temperatureData[1];
                            restoredValue2 = temperatureData[2];

                            // When both readings are valid, each reading whose table slot is not
                            // Unknown is kept; with table [TemperatureDiode1, Unknown,
                            // TemperatureDiode2] and readings [40, 45, 50] the result is [40, 50].
                            if ((temperatureData2 != invalid) &&
                                (restoredValue2 != invalid))
                            {
                                for (int runner = 0; runner < temperatureData.Count; runner++)
                                {
                                    if (this.m_temperatureInputTable[runner] != FanTemperatureInput.Unknown)
                                    {
                                        pTemperatureDatas.Add(temperatureData[runner]);
                                    }
                                }
                            }
                            else
                            {
                                for (int runner = 0; runner < temperatureData.Count; runner++)
                                {
                                    // If either is 128, only slot 1 can be dropped: when it is
                                    // Unknown and its reading is valid it is added and the loop
                                    // stops, and when its reading is invalid it is skipped and
                                    // later readings are kept.
                                    if ((runner == 1) &&
                                        (this.m_temperatureInputTable[runner] == FanTemperatureInput.Unknown))
                                    {
                                        // With table [TemperatureDiode1, Unknown,
                                        // TemperatureDiode2], readings [40, 128, 50] give [40,
                                        // 50], while [40, 45, 128] give [40, 45] because the break
                                        // drops index 2.
                                        if (temperatureData[runner] != invalid)
                                        {
                                            pTemperatureDatas.Add(temperatureData[runner]);
                                            break;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }

                                    // Every other index, and index 1 when its slot is not Unknown,
                                    // is added even when it equals 128.
                                    pTemperatureDatas.Add(temperatureData[runner]);
                                }
                            }

                            break;
                        }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces pFanSpeeds with one refreshed reading per tachometer, taking exactly
        /// FanTachometerCount entries from the chip's list; any exception, including one from a
        /// list shorter than that count, is rethrown.
        /// </summary>
        protected virtual void RetrieveFanHardwareMonitorDatas(ref List<float> pFanSpeeds)
        {
            float fanSpeed = 0;
            List<float> tempFanSpeeds = null;

            // With no tachometers it returns before clearing, so pFanSpeeds keeps whatever the
            // caller passed in.
            if (this.m_iteMgr.FanTachometerCount == 0)
            {
                return;
            }

            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }

            try
            {
                tempFanSpeeds = new List<float>();

                this.m_iteMgr.Update();
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref tempFanSpeeds);

                // An empty chip list leaves pFanSpeeds empty; otherwise the loop length comes from
                // FanTachometerCount, not from the list's size.
                if (tempFanSpeeds.Count > 0)
                {
                    for (int runner = 0; runner < this.m_iteMgr.FanTachometerCount; runner++)
                    {
                        fanSpeed = tempFanSpeeds[runner];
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
        /// Turns a temperature index into the ToString name of its m_temperatureInputTable entry,
        /// such as "TemperatureDiode1"; an empty table or an index past its end gives an empty
        /// string.
        /// </summary>
        protected virtual void RetrieveTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            int arrayIndex = 0;
            pDisplayName = string.Empty;

            if (this.m_temperatureInputTable.Count == 0)
            {
                return;
            }

            if (temperatureIndex >= this.m_temperatureInputTable.Count)
            {
                return;
            }

            arrayIndex = temperatureIndex;

            // When slot 1 holds the Unknown placeholder, index 1 names the next slot instead; with
            // table [TemperatureDiode1, Unknown, TemperatureDiode2], index 1 yields
            // "TemperatureDiode2", and the three entries built by InitTemperatureMappingTable keep
            // arrayIndex 2 in range.
            if ((temperatureIndex == 1) &&
                (this.m_temperatureInputTable[temperatureIndex] == FanTemperatureInput.Unknown))
            {
                arrayIndex++;
            }

            pDisplayName = this.m_temperatureInputTable[arrayIndex].ToString();
        }

        /// <summary>
        /// Converts a raw chip temperature selection into an enum by position in
        /// m_temperatureInputTable; a missing table, a negative value or one past the end gives
        /// Unknown.
        /// </summary>
        protected virtual void RetrieveFanTemperatureInputFromTable(
            int temperatureInputIndex, out FanTemperatureInput pTemperatureInputSelection)
        {
            pTemperatureInputSelection = FanTemperatureInput.Unknown;

            if (this.m_temperatureInputTable == null)
            {
                return;
            }

            if (temperatureInputIndex < 0)
            {
                return;
            }

            if (temperatureInputIndex >= this.m_temperatureInputTable.Count)
            {
                return;
            }

            pTemperatureInputSelection = this.m_temperatureInputTable[temperatureInputIndex];
        }

        /// <summary>
        /// Locates the ITE chip manager and reports whether fan control is available, how many fan
        /// control registers it has and its maximum PWM value; the results come only from the chip
        /// manager.
        /// </summary>
        private void InitFanObjects(
            int fanTachometerCount,
            int temperatureInputCount,
            out bool pbSupport,
            out int pFanControlCount,
            out int pMaximumPwmValue)
        {
            pbSupport = false;
            pFanControlCount = 0;
            pMaximumPwmValue = 0;
            IT8XXXFinder iteFinder = null;

            // When m_iteMgr is already set, no second search is made and the current IsSupported,
            // FanControlCount and MaxPwmValue are echoed back.
            if (this.m_iteMgr != null)
            {
                pbSupport = this.IsSupported;
                pFanControlCount = this.FanControlCount;
                pMaximumPwmValue = this.MaxPwmValue;
                return;
            }

            try
            {
                iteFinder = IT8XXXFinder.Instance;
                // The finder singleton fills m_iteMgr directly; a null result means no chip was
                // found and all outputs keep their defaults.
                iteFinder.Find(true, out this.m_iteMgr);

                if (this.m_iteMgr == null)
                {
                    return;
                }

                // Support is reported only once the manager exists, and the control count is its
                // ActualFanControlRegisterCount.
                pFanControlCount = this.m_iteMgr.ActualFanControlRegisterCount;
                pbSupport = true;
                pMaximumPwmValue = this.m_iteMgr.MaxPwmValue;
            }
            catch
            {
                // Any failure reports no support with zero counts and a zero PWM ceiling.
                pbSupport = false;
                pFanControlCount = 0;
                pMaximumPwmValue = 0;
            }
        }

        /// <summary>
        /// Rebuilds m_virtual2PhysicalFanControlTable for the detected chip model, reusing the
        /// existing instance when there is one.
        /// </summary>
        private void InitFanMappingTable(int fanControlRegisterCount)
        {
            int actualFanControlRegisterCount = 0;

            if (this.m_iteMgr == null)
            {
                return;
            }

            // A zero count returns before the table is created or cleared.
            if (fanControlRegisterCount == 0)
            {
                return;
            }

            if (this.m_virtual2PhysicalFanControlTable == null)
            {
                this.m_virtual2PhysicalFanControlTable = new VirtualToPhysicalIndexTableEx();
            }

            if (this.m_virtual2PhysicalFanControlTable.Count > 0)
            {
                this.m_virtual2PhysicalFanControlTable.Clear();
            }

            actualFanControlRegisterCount = fanControlRegisterCount;

            // IT8620E and IT8628E probe each register for activity, IT8728F uses a fixed layout
            // chosen by count, and any other model is left with an empty table.
            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    {
                        // The chip's full FanControlRegisterCount, not the actual count, sets how
                        // many registers are probed.
                        this.InitFanMappingTable4it8620(
                            actualFanControlRegisterCount,
                            this.m_iteMgr.FanControlRegisterCount,
                            ref this.m_virtual2PhysicalFanControlTable);
                        break;
                    }
                case ChipModels.IT8728F:
                    {
                        this.InitFanMappingTable4it8728(
                            actualFanControlRegisterCount,
                            ref this.m_virtual2PhysicalFanControlTable);
                        break;
                    }
            }
        }

        /// <summary>
        /// Fills the IT8728F table from the register count: one register adds 0 with
        /// DigitalFanSpeedController, two depend on fan 1's output mode, and three or more add 0, 1
        /// and 2.
        /// </summary>
        private void InitFanMappingTable4it8728(
            int fanControlRegisterCount,
            ref VirtualToPhysicalIndexTableEx targetVirtualToPhysicalIndexTable)
        {
            FanControlOutputModeSelection fCORSelFan1 = FanControlOutputModeSelection.Unknown;
            FanControlOutputModeSelection fCORSelFan2 = FanControlOutputModeSelection.Unknown;
            FanControlOutputModeSelection fCORSelFan3 = FanControlOutputModeSelection.Unknown;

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
                case 1:
                    {
                        targetVirtualToPhysicalIndexTable.Add(0, FanSpeedControlModes.DigitalFanSpeedController);
                        break;
                    }
                case 2:
                    {
                        // Only fan 1's output mode decides the first entry: PwmMode adds 0 with
                        // Voltage, and any other mode uses the three-argument Add with 2, 0 and
                        // DigitalFanSpeedController.
                        this.RetrieveFanControlOutputModeSelection(
                            out fCORSelFan1, out fCORSelFan2, out fCORSelFan3);

                        if (fCORSelFan1 == FanControlOutputModeSelection.PwmMode)
                        {
                            targetVirtualToPhysicalIndexTable.Add(0, FanSpeedControlModes.Voltage);
                        }
                        else
                        {
                            targetVirtualToPhysicalIndexTable.Add(2, 0, FanSpeedControlModes.DigitalFanSpeedController);
                        }

                        // Entry 1 follows in both cases.
                        targetVirtualToPhysicalIndexTable.Add(1);
                        break;
                    }
                case 3:
                default:
                    {
                        targetVirtualToPhysicalIndexTable.Add(0, FanSpeedControlModes.DigitalFanSpeedController);
                        targetVirtualToPhysicalIndexTable.Add(1);
                        targetVirtualToPhysicalIndexTable.Add(2);
                        break;
                    }
            }
        }

        /// <summary>
        /// Fills a fixed IT8620 layout for one to five registers: 0 with DigitalFanSpeedController,
        /// then the rest in order, except that five or more add 0, 1, 4, 2, 3, placing register 4
        /// third.
        /// </summary>
        private void InitFanMappingTable4it8620(
            int fanControlRegisterCount,
            ref VirtualToPhysicalIndexTableEx targetVirtualToPhysicalIndexTable)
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
                case 1:
                    {
                        targetVirtualToPhysicalIndexTable.Add(0, FanSpeedControlModes.DigitalFanSpeedController);
                        break;
                    }
                case 2:
                    {
                        targetVirtualToPhysicalIndexTable.Add(0, FanSpeedControlModes.DigitalFanSpeedController);
                        targetVirtualToPhysicalIndexTable.Add(1);
                        break;
                    }
                case 3:
                    {
                        targetVirtualToPhysicalIndexTable.Add(0, FanSpeedControlModes.DigitalFanSpeedController);
                        targetVirtualToPhysicalIndexTable.Add(1);
                        targetVirtualToPhysicalIndexTable.Add(2);
                        break;
                    }
                case 4:
                    {
                        targetVirtualToPhysicalIndexTable.Add(0, FanSpeedControlModes.DigitalFanSpeedController);
                        targetVirtualToPhysicalIndexTable.Add(1);
                        targetVirtualToPhysicalIndexTable.Add(2);
                        targetVirtualToPhysicalIndexTable.Add(3);
                        break;
                    }
                case 5:
                default:
                    {
                        targetVirtualToPhysicalIndexTable.Add(0, FanSpeedControlModes.DigitalFanSpeedController);
                        targetVirtualToPhysicalIndexTable.Add(1);
                        targetVirtualToPhysicalIndexTable.Add(4);
                        targetVirtualToPhysicalIndexTable.Add(2);
                        targetVirtualToPhysicalIndexTable.Add(3);
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds the IT8620E/IT8628E table by probing the chip: for each of
        /// defaultFanControlRegisterCount registers it reads the SmartGuardian config and adds the
        /// register only when CheckActivated accepts it, so active registers are added in ascending
        /// order.
        /// </summary>
        private void InitFanMappingTable4it8620(
            int fanControlRegisterCount,
            int defaultFanControlRegisterCount,
            ref VirtualToPhysicalIndexTableEx targetVirtualToPhysicalIndexTable)
        {
            if (targetVirtualToPhysicalIndexTable == null)
            {
                return;
            }

            if (targetVirtualToPhysicalIndexTable.Count > 0)
            {
                targetVirtualToPhysicalIndexTable.Clear();
            }

            // fanControlRegisterCount serves only as a zero guard here; the loop length comes from
            // defaultFanControlRegisterCount.
            if (fanControlRegisterCount == 0)
            {
                return;
            }

            if (defaultFanControlRegisterCount == 0)
            {
                return;
            }

            if (this.m_iteMgr == null)
            {
                return;
            }

            try
            {
                // With five registers where only 0, 1 and 3 pass CheckActivated, the table
                // receives 0, 1 and 3 in that order.
                for (int runner = 0; runner < defaultFanControlRegisterCount; runner++)
                {
                    SmartGuardianFanConfig targetSmartGuardianFanConfig = new SmartGuardianFanConfig();

                    // A failure while probing ends the loop quietly, keeping the registers added
                    // so far.
                    this.m_iteMgr.GetFanSmartGuardianConfig(runner, ref targetSmartGuardianFanConfig);
                    if (this.CheckActivated(targetSmartGuardianFanConfig))
                    {
                        targetVirtualToPhysicalIndexTable.Add(runner);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds m_temperatureInputTable with three entries: index 0 is always
        /// TemperatureDiode1, and in the two-input layout an Unknown placeholder marks the unused
        /// slot.
        /// </summary>
        private void InitTemperatureMappingTable(int nTemperatureInputCount)
        {
            int nTemperatureSelection = 0;

            const int Fan1 = 0;

            if (this.m_temperatureInputTable == null)
            {
                this.m_temperatureInputTable = new List<FanTemperatureInput>();
            }

            if (this.m_temperatureInputTable.Count > 0)
            {
                this.m_temperatureInputTable.Clear();
            }

            switch (nTemperatureInputCount)
            {
                case 2:
                    {
                        this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureDiode1);
                        // With two inputs the chip's selection for fan 1 decides where
                        // TemperatureDiode2 sits: 1 gives [TemperatureDiode1, TemperatureDiode2,
                        // Unknown], any other value [TemperatureDiode1, Unknown,
                        // TemperatureDiode2].
                        this.m_iteMgr.GetTemperatureInputSelection(
                            Fan1, false, out nTemperatureSelection);

                        if (nTemperatureSelection == 1)
                        {
                            this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureDiode2);
                            this.m_temperatureInputTable.Add(FanTemperatureInput.Unknown);
                        }
                        else
                        {
                            this.m_temperatureInputTable.Add(FanTemperatureInput.Unknown);
                            this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureDiode2);
                        }

                        break;
                    }
                case 3:
                default:
                    {
                        // For three or any other count, the order TemperatureDiode1,
                        // TemperatureDiode3, TemperatureDiode2 means chip selection 1 is reported
                        // as TemperatureDiode3.
                        this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureDiode1);
                        this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureDiode3);
                        this.m_temperatureInputTable.Add(FanTemperatureInput.TemperatureDiode2);
                        break;
                    }
            }
        }

        /// <summary>
        /// Names a fan by the caller's index: 0 is "CPU Fan" and any other n is "System Fan n", so
        /// 3 gives "System Fan 3".
        /// </summary>
        private void RetrieveFanDisplayName4it8728(int fanIndex, out string pDisplayName)
        {
            int tempFanIndex = 0;
            pDisplayName = string.Empty;

            if (fanIndex == 0)
            {
                pDisplayName = "CPU Fan";
                return;
            }

            tempFanIndex = fanIndex;
            pDisplayName = string.Format("System Fan {0}", tempFanIndex);
        }

        /// <summary>
        /// Same naming as the IT8728 helper, so both chip branches of GetFanDisplayName produce
        /// identical names.
        /// </summary>
        private void RetrieveFanDisplayName4it8620(int fanIndex, out string pDisplayName)
        {
            int tempFanIndex = 0;
            pDisplayName = string.Empty;

            if (fanIndex == 0)
            {
                pDisplayName = "CPU Fan";
                return;
            }

            tempFanIndex = fanIndex;
            pDisplayName = string.Format("System Fan {0}", tempFanIndex);
        }

        /// <summary>
        /// Names a fan control the same way as the fan helpers: 0 is "CPU Fan" and 2 is "System Fan
        /// 2".
        /// </summary>
        private void RetrieveFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            int tempFanIndex = 0;
            pDisplayName = string.Empty;

            if (fanControlIndex == 0)
            {
                pDisplayName = "CPU Fan";
                return;
            }

            tempFanIndex = fanControlIndex;
            pDisplayName = string.Format("System Fan {0}", tempFanIndex);
        }

        /// <summary>
        /// Gives the same result as RetrieveFanControlDisplayName; GetFanControlDisplayName selects
        /// it for IT8620E and IT8628E.
        /// </summary>
        private void RetrieveFanControlDisplayName4it8620(int fanControlIndex, out string pDisplayName)
        {
            int tempFanIndex = 0;
            pDisplayName = string.Empty;

            if (fanControlIndex == 0)
            {
                pDisplayName = "CPU Fan";
                return;
            }

            tempFanIndex = fanControlIndex;
            pDisplayName = string.Format("System Fan {0}", tempFanIndex);
        }

        /// <summary>
        /// Refreshes the chip and reads one tachometer speed by index, returning 0 when the manager
        /// is missing, the list is empty, the index is past the end or anything throws.
        /// </summary>
        private void RetrieveFanSpeed4it8728(int fanIndex, out float fanSpeed)
        {
            int fanSpeedCount = 0;
            List<float> fanSpeedData = null;
            fanSpeed = 0;

            if (this.m_iteMgr == null)
            {
                return;
            }

            try
            {
                fanSpeedCount = fanIndex;
                fanSpeedData = new List<float>();

                this.m_iteMgr.Update();
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeedData);

                if (fanSpeedData.Count == 0)
                {
                    return;
                }

                // A negative index passes this test but makes the List indexer throw, and the
                // catch turns that into 0.
                if (fanSpeedCount < fanSpeedData.Count)
                {
                    fanSpeed = fanSpeedData[fanSpeedCount];
                }
            }
            catch
            {
                fanSpeed = 0;
            }
        }

        /// <summary>
        /// IT8620E/IT8628E counterpart of RetrieveFanSpeed4it8728; it rejects negative indexes
        /// explicitly and turns any failure into 0.
        /// </summary>
        private void RetrieveFanSpeed4it8620(int fanIndex, out float fanSpeed)
        {
            List<float> fanSpeeds = new List<float>();
            fanSpeed = 0;

            try
            {
                this.m_iteMgr.Update();
                this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);

                // fanIndex is already mapped by the caller: a negative index means no physical
                // channel, and it leaves the speed at 0.
                if (fanIndex < 0)
                {
                    return;
                }

                if (fanIndex < fanSpeeds.Count)
                {
                    fanSpeed = fanSpeeds[fanIndex];
                }
            }
            catch
            {
                fanSpeed = 0;
            }
        }

        /// <summary>
        /// Routes a collection write to the IT8620 or IT8728 writer by ChipModel; with no chip
        /// manager nothing is written and no error is raised.
        /// </summary>
        private void WriteProtectValue(
            int fanControlIndex, 
            int slopeIndex,
            ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (this.m_iteMgr == null)
            {
                return;
            }

            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    {
                        this.WriteProtectValue2it8620(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                        break;
                    }
                default: /// Case ChipModels.IT8728F
                    {
                        this.WriteProtectValue2it8728(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                        break;
                    }
            }
        }

        /// <summary>
        /// Writes the config at slopeIndex to an IT8728 register after making sure its fan control
        /// output mode is on; register indexes above 3 are ignored without error, and failures are
        /// rethrown.
        /// </summary>
        private void WriteProtectValue2it8728(int fanControlIndex, int slopeIndex,
            ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int targetFanControlIndex = 0;
            SmartGuardianFanConfig targetSmartGuardianFanConfig = null;
            SmartGuardianFanConfig originalSmartGuardianFanConfig = null;

            if (fanControlIndex > 3)
            {
                return;
            }

            try
            {
                targetFanControlIndex = fanControlIndex;

                // Need to set mapping output mode or else the application will fail.
                if (!this.CheckEnableFanControlOutputMode(targetFanControlIndex))
                {
                    this.EnableFanControlOutputMode(targetFanControlIndex, true);
                }

                // UsingExtendedTemperature is false after construction, so this branch runs only
                // once it is changed; it converts the chosen config into a new object, which is
                // written instead of the collection entry.
                if (this.UsingExtendedTemperature)
                {
                    targetSmartGuardianFanConfig = new SmartGuardianFanConfig();
                    originalSmartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.RetrieveProtectValueForExtendedTemperature(
                        ref originalSmartGuardianFanConfig, ref targetSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(targetFanControlIndex, targetSmartGuardianFanConfig);
                }
                else
                {
                    // The collection entry itself is passed to SetFanSmartGuardianConfig.
                    originalSmartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.m_iteMgr.SetFanSmartGuardianConfig(targetFanControlIndex, originalSmartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// IT8620E/IT8628E collection writer; it matches the IT8728 one except that register
        /// indexes up to 5 are accepted.
        /// </summary>
        private void WriteProtectValue2it8620(
            int fanControlIndex, 
            int slopeIndex,
            ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int targetFanControlIndex = 0;
            SmartGuardianFanConfig targetSmartGuardianFanConfig = null;
            SmartGuardianFanConfig originalSmartGuardianFanConfig = null;

            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                targetFanControlIndex = fanControlIndex;

                // Need to set mapping output mode or else the application will fail.
                if (!this.CheckEnableFanControlOutputMode(targetFanControlIndex))
                {
                    this.EnableFanControlOutputMode(targetFanControlIndex, true);
                }

                if (this.UsingExtendedTemperature)
                {
                    targetSmartGuardianFanConfig = new SmartGuardianFanConfig();
                    originalSmartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.RetrieveProtectValueForExtendedTemperature(
                        ref originalSmartGuardianFanConfig, ref targetSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(targetFanControlIndex, targetSmartGuardianFanConfig);
                }
                else
                {
                    originalSmartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.m_iteMgr.SetFanSmartGuardianConfig(targetFanControlIndex, originalSmartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Routes a single-config write by ChipModel; the single-config SetProtectValue,
        /// SetCalibrationPwm and SetFanSpeedFixedMode all go through here.
        /// </summary>
        private void WriteProtectValue(int fanControlIndex, 
            ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            if (this.m_iteMgr == null)
            {
                return;
            }

            switch (this.m_iteMgr.ChipModel)
            {
                case ChipModels.IT8620E:
                case ChipModels.IT8628E:
                    {
                        this.WriteProtectValue2it8620(fanControlIndex, ref smartGuardianFanConfig);
                        break;
                    }
                default: // case ChipModels.IT8728F
                    {
                        this.WriteProtectValue2it8728(fanControlIndex, ref smartGuardianFanConfig);
                        break;
                    }
            }
        }

        /// <summary>
        /// Writes one config to an IT8728 register, index 0 to 3, after switching on its output
        /// mode; with extended temperature a converted object is written instead of the caller's.
        /// </summary>
        private void WriteProtectValue2it8728(
            int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int targetFanControlIndex = 0;
            SmartGuardianFanConfig originalSmartGuardianFanConfig = null;

            if (fanControlIndex > 3)
            {
                return;
            }

            try
            {
                targetFanControlIndex = fanControlIndex;

                // Need to set mapping output mode or else the application will fail.
                if (!this.CheckEnableFanControlOutputMode(targetFanControlIndex))
                {
                    this.EnableFanControlOutputMode(targetFanControlIndex, true);
                }

                if (this.UsingExtendedTemperature)
                {
                    originalSmartGuardianFanConfig = new SmartGuardianFanConfig();
                    this.RetrieveProtectValueForExtendedTemperature(
                        ref smartGuardianFanConfig, ref originalSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(targetFanControlIndex, originalSmartGuardianFanConfig);
                }
                else
                {
                    // Without extended temperature the caller's object is written as is.
                    this.m_iteMgr.SetFanSmartGuardianConfig(targetFanControlIndex, smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// IT8620E/IT8628E single-config writer; it matches the IT8728 one except that register
        /// indexes up to 5 are accepted.
        /// </summary>
        private void WriteProtectValue2it8620(
            int fanControlIndex, ref SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int targetFanControlIndex = 0;
            SmartGuardianFanConfig originalSmartGuardianFanConfig = null;

            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                targetFanControlIndex = fanControlIndex;

                // Need to set mapping output mode or else the application will fail.
                if (!this.CheckEnableFanControlOutputMode(targetFanControlIndex))
                {
                    this.EnableFanControlOutputMode(targetFanControlIndex, true);
                }

                if (this.UsingExtendedTemperature)
                {
                    originalSmartGuardianFanConfig = new SmartGuardianFanConfig();
                    this.RetrieveProtectValueForExtendedTemperature(
                        ref smartGuardianFanConfig, ref originalSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(targetFanControlIndex, originalSmartGuardianFanConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(targetFanControlIndex, smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
