/*
 * Wraps an ITE Super I/O chip manager, and optionally an H2Ram manager with an IT8790 companion,
 * behind the FanCooler interface for reading fan speeds and temperatures and for writing fan
 * curves. The constructor takes fan and temperature counts from an SMI command or from its
 * arguments. It then locates the managers, sets IsSupported, H2RamFlag and the counts, and builds
 * the virtual-to-physical fan-control table and the three-slot temperature input table. When
 * H2RamFlag is set, a virtual fan-control index below m_h2ramMgr.FanControlRegisterCount goes to
 * the H2Ram manager. A higher index is shifted down by that count and mapped through the table to
 * a chip output; without H2Ram every index goes through the table. Chip writes are dispatched by
 * chip model to writers that enable the output and may convert the curve for extended temperature.
 * Hardware-monitor readers call Update on a manager before fetching its list, so the constructor
 * must finish before any other member is used.
 */
using System;
using System.Collections.Generic;


namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel
{
    /// <summary>
    /// Fan一些輔助Method, at TimerThread Class for EC
    /// </summary>
    internal class FanRegulatorEx : FanCooler
    {
        /// <summary>
        /// 管理H2RAM的Object
        /// </summary>
        protected LowPinCount.ITH2RamSmartFan m_h2ramMgr;
        /// <summary>
        /// 管理ITE879x的Object
        /// </summary>
        protected LowPinCount.IT87XX m_ite879xMgr;
        /// <summary>
        /// Temperature Input Selection
        /// </summary>
        protected List<LowPinCount.FanTemperatureInput> m_temperatureInputTable;
        /// <summary>
        /// 虛擬Physical轉成Fan Control Index
        /// </summary>
        protected VirtualToPhysicalIndexTableEx m_virtual2PhysicalFanControlTable;

        /// <summary>
        /// Passing 0 for both counts makes the main constructor take the auto-retrieve branch, so
        /// the counts come from the SMI command rather than from the caller.
        /// </summary>
        public FanRegulatorEx()
            : this(0, 0)
        {
        }

        public FanRegulatorEx(int fanTachometerCount, int temperatureInputCount)
        {
            // These locals receive the ref and out results of the probing calls. Their zero and
            // false defaults mean that an early return copies nothing into the properties.
            int nFanCount = 0;
            int nTemperatureCount = 0;
            int fanControlReg = 0;
            bool bSupport = false;
            bool bH2RamSupport = false;
            int nFanControlCount = 0;
            int nMaximumPwmValue = 0;

            // All public state is reset before any probing. An early return or a caught exception
            // therefore leaves the object unsupported, with zero counts, rather than
            // half-initialised.
            this.IsSupported = false;
            this.H2RamFlag = false;
            this.FanControlCount = 0;
            this.FanCount = 0;
            this.TemperatureCount = 0;
            this.UsingExtendedTemperature = false;

            // MaxSlopeCount is the slope count requested from the H2Ram manager and passed to
            // RetrieveProtectValue by the collection overload of GetProtectValue.
            this.MaxSlopeCount = 3; // normal setting
            try
            {
                // If either argument is zero, both counts are retrieved automatically, and a
                // nonzero value in the other argument is ignored. For example, (5, 0) discards the
                // 5 and asks the SMI command; only (5, 3) takes the manual path.
                if ((fanTachometerCount == 0) || (temperatureInputCount == 0))
                {
                    // Auto Retrieve
                    this.RetrieveFanAndTemperatureCountViaSmiCommand(ref nFanCount, ref nTemperatureCount, ref fanControlReg);
                    // Returning here leaves IsSupported false and never builds the mapping tables,
                    // so later calls that check IsSupported throw NotSupportedException.
                    if (nFanCount == 0)
                    {
                        // not support
                        return;
                    }
                    if (nTemperatureCount == 0)
                    {
                        // not support
                        return;
                    }
                }
                else
                {
                    // Manual setting
                    nFanCount = fanTachometerCount;
                    nTemperatureCount = temperatureInputCount;
                }

                // InitFanObjects picks which managers to look for from nFanCount, and its out
                // values carry the support flag, the H2Ram flag, the combined control count and
                // the chip's maximum PWM value.
                this.InitFanObjects(nFanCount, nTemperatureCount, out bSupport, out bH2RamSupport, out nFanControlCount, out nMaximumPwmValue);
                this.IsSupported = bSupport;
                this.H2RamFlag = bH2RamSupport;
                this.FanControlCount = nFanControlCount;
                this.FanCount = nFanCount;
                this.TemperatureCount = nTemperatureCount;
                this.MaxPwmValue = nMaximumPwmValue;
                // When the hardware is unsupported, the counts are still recorded, but neither the
                // fan mapping table nor the temperature input table is built.
                if (this.IsSupported == false)
                {
                    return;
                }

                // The combined control count is passed here. InitFanMappingTable removes the H2Ram
                // share itself, so the table covers only the chip outputs.
                this.InitFanMappingTable(this.H2RamFlag, this.FanControlCount);
                this.InitTemperatureMappingTable(nTemperatureCount);
            }
            catch
            {
                // Properties assigned before the exception keep their values, for example
                // FanCount. Only IsSupported is forced back to false, and that is what the public
                // members check.
                this.IsSupported = false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [H2 ram flag].
        /// </summary>
        /// <value><c>true</c> if [H2 ram flag]; otherwise, <c>false</c>.</value>
        public bool H2RamFlag { get; protected set; }

        /// <summary>
        /// Delegates with slope index 0, so only the first entry of the collection is written to a
        /// chip output.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, ref LowPinCount.SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            this.SetProtectValue(fanControlIndex, 0, ref smartGuardianFanConfigs);
        }

        public override void SetProtectValue(
            int fanControlIndex,
            int slopeIndex,
            ref LowPinCount.SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nFanControlOutputIndex = 0;
            int temp = 0;

            // Valid virtual indices run from 0 up to FanControlCount - 1. With H2Ram, that count
            // is the chip outputs plus m_h2ramMgr.FanControlRegisterCount.
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            // The chip writers read smartGuardianFanConfigs[slopeIndex]. The collection must
            // therefore hold at least one config, and slopeIndex must name one of its entries.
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
                // Example: if the H2Ram manager had 3 control registers, index 1 would go straight
                // to H2Ram output 1. Index 4 would become 4 - 3 = 1 and be looked up in the
                // mapping table.
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        nFanControlOutputIndex = fanControlIndex;

                        // The H2Ram manager receives the whole collection, so slopeIndex plays no
                        // part on this branch.
                        this.m_h2ramMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfigs);
                    }
                    else
                    {
                        // This shift removes the H2Ram outputs from the index, because the mapping
                        // table was built for chip outputs only.
                        temp = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);
                        // The writer is picked by chip, so the accepted outputs follow the chip's
                        // limit.
                        this.WriteProtectValue(nFanControlOutputIndex, slopeIndex, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    // Without H2Ram, the virtual index goes straight through the mapping table to
                    // a physical chip output.
                    nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.WriteProtectValue(nFanControlOutputIndex, slopeIndex, ref smartGuardianFanConfigs);
                }

            }
            catch
            {
                // The bare rethrow passes the original exception, with its stack trace, to the
                // caller. The same pattern recurs in the other members below.
                throw;
            }
        }

        /// <summary>
        /// Delegates with slope index 0 and keeps the calibrate flag, so the H2Ram branch can still
        /// choose a reset.
        /// </summary>
        public override void SetProtectValue(int fanControlIndex, bool bCalibrateMode, ref LowPinCount.SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            this.SetProtectValue(fanControlIndex, 0, bCalibrateMode, ref smartGuardianFanConfigs);
        }

        public override void SetProtectValue(
            int fanControlIndex,
            int slopeIndex,
            bool bCalibrateMode,
            ref LowPinCount.SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nFanControlOutputIndex = 0;
            int temp = 0;

            // This overload checks only the control index. The chip writers still index the
            // collection at slopeIndex, so the caller must supply a collection large enough for
            // it.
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
                        nFanControlOutputIndex = fanControlIndex;
                        // In calibrate mode an H2Ram output is reset rather than written.
                        // ResetCalibrationPwm takes no index, so it does not depend on which H2Ram
                        // output was named.
                        if (bCalibrateMode == true)
                        {
                            this.m_h2ramMgr.ResetCalibrationPwm();
                        }
                        else
                        {
                            this.m_h2ramMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfigs);
                        }
                    }
                    else
                    {
                        // bCalibrateMode is not consulted for chip outputs: the configs are
                        // written exactly as in normal mode.
                        temp = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);
                        this.WriteProtectValue(nFanControlOutputIndex, slopeIndex, ref smartGuardianFanConfigs);
                    }
                }
                else
                {
                    nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.WriteProtectValue(nFanControlOutputIndex, slopeIndex, ref smartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void GetProtectValue(int fanControlIndex, ref LowPinCount.SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            int nFanControlOutputIndex = 0;
            int temp = 0;
            // Set only on the chip branches, where a single config is read and must be turned into
            // the caller's collection. The H2Ram branch fills the collection itself.
            bool bRetrieveOfflineTable = false;
            LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();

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
                        nFanControlOutputIndex = fanControlIndex;
                        // The H2Ram manager is asked for MaxSlopeCount slopes and writes straight
                        // into the caller's collection, so no conversion step follows.
                        this.m_h2ramMgr.GetFanSmartGuardianConfig(nFanControlOutputIndex, this.MaxSlopeCount, ref pSmartGuardianFanConfigs);
                    }
                    else
                    {
                        temp = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);
                        // A mapping result of -1 means no chip output is mapped for this index.
                        // Returning leaves the caller's collection as it was passed in.
                        if (nFanControlOutputIndex == -1)
                        {
                            return;
                        }
                        this.m_iteMgr.GetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfig);
                        bRetrieveOfflineTable = true;
                    }
                }
                else
                {
                    nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.m_iteMgr.GetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfig);
                    bRetrieveOfflineTable = true;
                }

                if (bRetrieveOfflineTable == true)
                {
                    // The single chip config and MaxSlopeCount go to RetrieveProtectValue, which
                    // writes its result into the caller's collection.
                    this.RetrieveProtectValue(
                        ref smartGuardianFanConfig,
                        this.MaxSlopeCount,
                        ref pSmartGuardianFanConfigs);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void SetProtectValue(int fanControlIndex, ref LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int nFanControlOutputIndex = 0;
            int temp = 0;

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
                        nFanControlOutputIndex = fanControlIndex;
                        // The H2Ram setter takes only a collection, so the single config is
                        // wrapped in a one-element collection.
                        LowPinCount.SmartGuardianFanConfigCollection configs = new LowPinCount.SmartGuardianFanConfigCollection();
                        configs.Add(smartGuardianFanConfig);

                        this.m_h2ramMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref configs);
                    }
                    else
                    {
                        temp = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);
                        // This overload always calls the IT8620 single-config writer, whatever the
                        // chip model. That writer accepts physical indices up to 5.
                        this.WriteProtectValue2it8620(nFanControlOutputIndex, ref smartGuardianFanConfig);
                    }
                }
                else
                {
                    nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    // Same writer as the H2Ram branch. Only the index translation differs, with no
                    // shift by the H2Ram register count.
                    this.WriteProtectValue2it8620(nFanControlOutputIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void GetProtectValue(int fanControlIndex, ref LowPinCount.SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            int nFanControlOutputIndex = 0;
            int temp = 0;
            LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig = null;
            LowPinCount.SmartGuardianFanConfigCollection smartGuardianFanConfigs = null;

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // 將傳出的SmartGuardianFanConfig資訊全清成0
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
                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        nFanControlOutputIndex = fanControlIndex;
                        smartGuardianFanConfigs = new LowPinCount.SmartGuardianFanConfigCollection();
                        // Exactly one slope is requested from the H2Ram manager, and only its
                        // first entry is copied out.
                        this.m_h2ramMgr.GetFanSmartGuardianConfig(nFanControlOutputIndex, 1, ref smartGuardianFanConfigs);
                        if (smartGuardianFanConfigs.Count > 0)
                        {
                            smartGuardianFanConfig = smartGuardianFanConfigs[0];
                        }
                    }
                    else
                    {
                        // Chip branches start from a fresh config that the chip manager fills, so
                        // smartGuardianFanConfig is never null after them.
                        smartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();
                        temp = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);
                        this.m_iteMgr.GetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfig);
                    }
                }
                else
                {
                    nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    smartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();
                    this.m_iteMgr.GetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfig);
                }

                // Null only when the H2Ram read returned an empty collection. The caller then
                // keeps the zeroed fields set at the top of this method.
                if (smartGuardianFanConfig == null)
                {
                    return;
                }

                // The fields are copied onto the caller's existing object instead of replacing the
                // reference, so other holders of that instance see the new values.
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

        public override void GetCpuFanSpeed(out float fanSpeed)
        {
            try
            {
                // No hardware is read for the CPU fan; the result is 0 on every call.
                fanSpeed = 0;
            }
            catch
            {
                throw;
            }
        }

        public override void GetFanSpeed(int fanIndex, out float fanSpeed)
        {
            try
            {
                // The reader is chosen by chip model. Chips other than the two IT8620-family
                // models use the IT8728 reader, which indexes the chip's fan list without the
                // mapping table.
                switch (this.m_iteMgr.chip)
                {
                    case LowPinCount.Chip.IT8728F:
                        this.RetrieveFanSpeed4it8728(fanIndex, out fanSpeed);
                        break;
                    case LowPinCount.Chip.IT8620E:
                    case LowPinCount.Chip.IT8628E:
                        this.RetrieveFanSpeed4it8620(fanIndex, out fanSpeed);
                        break;
                    default:
                        this.RetrieveFanSpeed4it8728(fanIndex, out fanSpeed);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        public override void GetFanSpeed(int fanIndex, bool bSwitchFanIndex, out float fanSpeed)
        {
            int nFanIndex = 0;
            try
            {
                switch (this.m_iteMgr.chip)
                {
                    case LowPinCount.Chip.IT8728F:
                        nFanIndex = fanIndex;
                        if (this.H2RamFlag == true)
                        {
                            // With H2Ram and switching on, index 5 reads tachometer 6 and every
                            // other index is read as given. Example: (5, true) gives nFanIndex 6,
                            // while (5, false) stays 5.
                            if (bSwitchFanIndex && (fanIndex == 5))
                            {
                                nFanIndex = 6;
                            }
                            this.GetFanSpeed(nFanIndex, out fanSpeed);
                        }
                        else
                        {
                            if (bSwitchFanIndex)
                            {
                                // Without H2Ram, switching redirects index 0 to tachometer 4 and
                                // index 2 to tachometer 3. Other indices pass through, so (1,
                                // true) still reads 1.
                                if (fanIndex == 0)
                                {
                                    nFanIndex = 4;
                                }
                                else if (fanIndex == 2)
                                {
                                    nFanIndex = 3;
                                }
                                this.GetFanSpeed(nFanIndex, out fanSpeed);
                            }
                            else
                            {
                                this.GetFanSpeed(nFanIndex, out fanSpeed);
                            }
                        }
                        break;
                    case LowPinCount.Chip.IT8620E:
                    case LowPinCount.Chip.IT8628E:
                        // IT8620-family chips ignore bSwitchFanIndex and read the index as given.
                        this.GetFanSpeed(fanIndex, out fanSpeed);
                        break;
                    default:
                        nFanIndex = fanIndex;
                        if (this.H2RamFlag == true)
                        {
                            if (bSwitchFanIndex && (fanIndex == 5))
                            {
                                nFanIndex = 6;
                            }
                            this.GetFanSpeed(nFanIndex, out fanSpeed);
                        }
                        else
                        {
                            if (bSwitchFanIndex)
                            {
                                if (fanIndex == 0)
                                {
                                    nFanIndex = 4;
                                }
                                else if (fanIndex == 2)
                                {
                                    nFanIndex = 3;
                                }
                                this.GetFanSpeed(nFanIndex, out fanSpeed);
                            }
                            else
                            {
                                this.GetFanSpeed(nFanIndex, out fanSpeed);
                            }
                        }
                        break;
                }

            }
            catch
            {
                throw;
            }
        }

        public override void GetFanDisplayName(int fanIndex, out string pDisplayName)
        {
            int nFanIndex = 0;

            pDisplayName = string.Empty;
            // This member checks IsSupported but not fanIndex. Out-of-range indices are left to
            // the name helpers, which fall back to generated names or an empty string.
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            nFanIndex = fanIndex;
            // The H2Ram layout takes precedence over the chip model, because the H2Ram tachometers
            // come first in the combined fan numbering.
            if (this.H2RamFlag == true)
            {
                this.RetrieveFanDisplayName4H2RamFlag(nFanIndex, out pDisplayName);
                return;
            }

            switch (this.m_iteMgr.chip)
            {
                case LowPinCount.Chip.IT8728F:
                    this.RetrieveFanDisplayName4it8728(nFanIndex, out pDisplayName);
                    return;
                case LowPinCount.Chip.IT8620E:
                case LowPinCount.Chip.IT8628E:
                    this.RetrieveFanDisplayName4it8620(nFanIndex, out pDisplayName);
                    return;
                default:
                    this.RetrieveFanDisplayName4it8728(nFanIndex, out pDisplayName);
                    return;
            }
        }

        public override void GetFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            int nFanControlOutputIndex = 0;

            pDisplayName = string.Empty;
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }
            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // The virtual index is passed on unchanged: display names are computed from virtual
            // positions, not from physical outputs.
            nFanControlOutputIndex = fanControlIndex;
            if (this.H2RamFlag == true)
            {
                // With H2Ram, the IT8620 family counts system fans from the index, while other
                // chips use a fixed name list.
                switch (this.m_iteMgr.chip)
                {
                    case LowPinCount.Chip.IT8620E:
                    case LowPinCount.Chip.IT8628E:
                        this.RetrieveFanControlDisplayName4H2RamFlag4it8620(nFanControlOutputIndex, out pDisplayName);
                        break;
                    default:
                        this.RetrieveFanControlDisplayName4H2RamFlag(nFanControlOutputIndex, out pDisplayName);
                        break;
                }
                return;
            }

            switch (this.m_iteMgr.chip)
            {
                case LowPinCount.Chip.IT8728F:
                    this.RetrieveFanControlDisplayName(fanControlIndex, out pDisplayName);
                    return;
                case LowPinCount.Chip.IT8620E:
                case LowPinCount.Chip.IT8628E:
                    this.RetrieveFanControlDisplayName4it8620(fanControlIndex, out pDisplayName);
                    return;
                default:
                    this.RetrieveFanControlDisplayName(fanControlIndex, out pDisplayName);
                    return;
            }
        }

        public override void SetCalibrationPwm(int fanControlIndex, byte pwmPercentage)
        {
            int nFanControlOutputIndex = 0;
            int temp = 0;
            LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();
            float maxDutyCycle = 0;
            float offTemperatureLimit = 0f;
            float fullSpeedTemperatureLimit = 0f;
            float zeroSpeedDutyCycle = 0f;
            float maximumFanSpeedDutyCycle = 0f;
            float slope = 0f;



            try
            {
                // Worked example with MaxPwmValue 255 and pwmPercentage 40: zeroSpeedDutyCycle =
                // 40 * 2.55 = 102, so StartPWM is 102, and slope = (255 - 102) / (80 - 50) = 5.1
                // duty steps per degree.
                maxDutyCycle = this.m_iteMgr.MaxPwmValue;
                zeroSpeedDutyCycle = pwmPercentage * (maxDutyCycle / 100);

                // The fixed 50 and 80 limits make every calibration curve ramp over the same
                // 30-degree span, from the requested duty up to full duty.
                offTemperatureLimit = 50; // fixed
                fullSpeedTemperatureLimit = 80; // fixed
                maximumFanSpeedDutyCycle = (float)this.m_iteMgr.MaxPwmValue; // fixed
                slope = (maximumFanSpeedDutyCycle - zeroSpeedDutyCycle) / (fullSpeedTemperatureLimit - offTemperatureLimit);

                // The fan-off limit 0 and the start limit 50 mean the fan runs from the start duty
                // below 50 degrees and ramps above it.
                smartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
                smartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)offTemperatureLimit;
                smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)fullSpeedTemperatureLimit;
                // Math.Floor followed by the byte cast truncates any fractional duty. For example,
                // 101.7 becomes 101.
                smartGuardianFanConfig.StartPWM = (byte)Math.Floor(zeroSpeedDutyCycle);
                smartGuardianFanConfig.Slope = slope;
                smartGuardianFanConfig.DeltaTemperature = 3;
                smartGuardianFanConfig.TargetZoneBoundary = 0;

                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        // The H2Ram manager receives only StartPWM and no output index; the other
                        // curve fields are used only on the chip branches.
                        this.m_h2ramMgr.SetCalibrationPwm(smartGuardianFanConfig.StartPWM);
                    }
                    else
                    {
                        temp = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);
                        // Chip outputs receive the full config through the single-config
                        // dispatcher, which picks the writer by chip model.
                        this.WriteProtectValue(nFanControlOutputIndex, ref smartGuardianFanConfig);
                    }
                }
                else
                {
                    nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.WriteProtectValue(nFanControlOutputIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void ResetCalibrationPwm()
        {
            try
            {
                // Only the H2Ram manager is reset. Chip outputs that SetCalibrationPwm wrote
                // through WriteProtectValue are not touched by this method.
                if (this.H2RamFlag == true)
                {
                    this.m_h2ramMgr.ResetCalibrationPwm();
                }
                else
                {
                    // 只有H2Ram有支援
                }
            }
            catch
            {
                throw;
            }
        }

        public override void SetFanSpeedFixedMode(int fanControlIndex, byte pwmPercentage)
        {
            int nFanControlOutputIndex = 0;
            int temp = 0;
            LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();
            float maxDutyCycle = 0;
            float offTemperatureLimit = 0f;
            float fullSpeedTemperatureLimit = 0f;
            float zeroSpeedDutyCycle = 0f;
            float maximumFanSpeedDutyCycle = 0f;
            float slope = 0f;

            try
            {
                maxDutyCycle = this.m_iteMgr.MaxPwmValue;
                zeroSpeedDutyCycle = pwmPercentage * (maxDutyCycle / 100);

                // The one-degree window from 70 to 71 makes slope equal to max duty minus start
                // duty. Example: MaxPwmValue 255 at 40% gives StartPWM 102 and slope 153, which is
                // then stored as 1.
                offTemperatureLimit = 70; // fixed
                fullSpeedTemperatureLimit = 71; // fixed
                maximumFanSpeedDutyCycle = (float)this.m_iteMgr.MaxPwmValue; // fixed
                slope = (maximumFanSpeedDutyCycle - zeroSpeedDutyCycle) / (fullSpeedTemperatureLimit - offTemperatureLimit);

                smartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
                smartGuardianFanConfig.TemperatureLimitValueOfFanStart = (byte)offTemperatureLimit;
                smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = (byte)fullSpeedTemperatureLimit;
                smartGuardianFanConfig.StartPWM = (byte)Math.Floor(zeroSpeedDutyCycle);
                // The stored slope becomes a 0 or 1 flag. It is 0 only when the start duty equals
                // the maximum duty, as it does when the requested percentage yields full duty.
                smartGuardianFanConfig.Slope = (slope == 0) ? 0 : 1;
                smartGuardianFanConfig.DeltaTemperature = 3;
                smartGuardianFanConfig.TargetZoneBoundary = 0;

                if (this.H2RamFlag == true)
                {
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        nFanControlOutputIndex = fanControlIndex;
                        // The H2Ram overload takes only the integer start duty, so the temperature
                        // limits and slope above are used only on the chip branches.
                        this.m_h2ramMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, (int)smartGuardianFanConfig.StartPWM);
                    }
                    else
                    {
                        temp = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);
                        // The chip branches write the full fixed-mode config, the same way
                        // SetCalibrationPwm writes its calibration curve.
                        this.WriteProtectValue(nFanControlOutputIndex, ref smartGuardianFanConfig);
                    }
                }
                else
                {
                    nFanControlOutputIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                    this.WriteProtectValue(nFanControlOutputIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 是否需要Software Monitor, 去檢查Fan太慢 or Fan Stop
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <returns>true:需要軟件監控</returns>
        public override bool IsRequireSoftwareMonitor(int fanControlIndex)
        {
            bool needMonitor = false;

            // Only H2Ram-managed outputs report false. Every chip output reports true, whether or
            // not H2Ram is present.
            if (this.H2RamFlag == true)
            {
                if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                {
                    // H2Ram Fan not need monitor
                    needMonitor = false;
                }
                else
                {
                    // ITE87x8 need monitor
                    needMonitor = true;
                }
            }
            else
            {
                // ITE87x8 need monitor
                needMonitor = true;
            }

            return needMonitor;
        }

        public override void GetTemperature(int temperatureIndex, out float targetTemperature)
        {
            int nIndex = 0;

            targetTemperature = 0.0F;

            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // The bound here is the chip manager's TemperatureCount rather than
            // this.TemperatureCount, and a violation throws IndexOutOfRangeException.
            if (temperatureIndex >= this.m_iteMgr.TemperatureCount)
            {
                throw new IndexOutOfRangeException();
            }

            List<float> list = new List<float>();

            try
            {
                // 以if方式寫的目的是為了減少update的次數
                if (this.H2RamFlag == true)
                {
                    // On H2Ram systems, index 2 is served by the IT8790 or H2Ram manager, using
                    // the first entry of its list. Every other index is read from the chip's list
                    // at the same position.
                    if (temperatureIndex == 2)
                    {
                        // The IT8790 manager, created in InitFanObjects whenever an H2Ram manager
                        // was found, is preferred over the H2Ram manager itself.
                        if (this.m_ite879xMgr != null)
                        {
                            this.m_ite879xMgr.Update();
                            this.m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref list);
                        }
                        else
                        {
                            this.m_h2ramMgr.Update();
                            this.m_h2ramMgr.GetTemperatureHardwareMonitorDatas(ref list);
                        }
                        if (list.Count > 0)
                        {
                            targetTemperature = list[0];
                        }
                    }
                    else
                    {
                        nIndex = temperatureIndex;
                        this.m_iteMgr.Update();
                        this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref list);
                        // If the chip list is shorter than the index, the result stays 0.0 and no
                        // exception is raised.
                        if (nIndex < list.Count)
                        {
                            targetTemperature = list[nIndex];
                        }
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref list);
                    if (temperatureIndex < list.Count)
                    {
                        targetTemperature = list[temperatureIndex];
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        public override void GetTemperatureInputSelection(int fanControlIndex, ref LowPinCount.FanTemperatureInput pTemperatureInputSelection)
        {
            int nIndex = 0;
            int temp = 0;

            pTemperatureInputSelection = LowPinCount.FanTemperatureInput.Unknown;
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            if (fanControlIndex >= this.FanControlCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                nIndex = fanControlIndex;
                if (this.H2RamFlag == true)
                {
                    nIndex = fanControlIndex;
                    if (fanControlIndex < this.m_h2ramMgr.FanControlRegisterCount)
                    {
                        // For H2Ram outputs the H2Ram manager answers directly, using the
                        // unshifted virtual index.
                        this.m_h2ramMgr.GetTemperatureInputSelection(nIndex, ref pTemperatureInputSelection);
                    }
                    else
                    {
                        temp = fanControlIndex - this.m_h2ramMgr.FanControlRegisterCount;
                        nIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);
                        this.m_iteMgr.GetTemperatureInputSelection(nIndex, ref pTemperatureInputSelection);
                        // An SM_Bus answer for a chip output is queried again through the overload
                        // that takes true, and that second answer replaces SM_Bus in the caller's
                        // variable.
                        if (pTemperatureInputSelection == LowPinCount.FanTemperatureInput.SM_Bus)
                        {
                            this.m_iteMgr.GetTemperatureInputSelection(nIndex, true, ref pTemperatureInputSelection);
                        }
                    }
                }
                else
                {
                    // With two temperature inputs and no H2Ram, the answer is fixed without
                    // reading the chip: control 0 reports CPU and every other control reports
                    // SYSTEM.
                    if (this.TemperatureCount == 2)
                    {
                        if (nIndex == 0)
                        {
                            pTemperatureInputSelection = LowPinCount.FanTemperatureInput.CPU;
                        }
                        else
                        {
                            pTemperatureInputSelection = LowPinCount.FanTemperatureInput.SYSTEM;
                        }
                    }
                    else
                    {
                        // With any other temperature count, the chip reports the selection for the
                        // mapped physical output.
                        nIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanControlIndex);
                        this.m_iteMgr.GetTemperatureInputSelection(nIndex, ref pTemperatureInputSelection);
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
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // The bound is this.TemperatureCount, while RetrieveTemperatureDisplayName also
            // returns an empty name for an index beyond its three-slot table.
            if (temperatureIndex >= this.TemperatureCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            // The base helper sets the name to empty before looking it up, so the "Temperature"
            // default above is replaced once the checks pass.
            this.RetrieveTemperatureDisplayName(temperatureIndex, out pDisplayName);
        }

        public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
        {
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // Temperatures are gathered before fan speeds. The empty catch means a failure in
            // either helper returns quietly, possibly with the temperature list filled and the fan
            // list not.
            try
            {
                this.RetrieveTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
                this.RetrieveFanHardwareMonitorDatas(ref pFanSpeedDatas);
            }
            catch
            {
            }
        }

        public override bool IsFanSpeedControlModeChangeable(int fanControlIndex)
        {
            // Always false, so callers should not offer mode switching for any output.
            return false; // EC do not support
        }

        public override void GetFanSpeedControlMode(int fanControlIndex, out LowPinCount.FanSpeedControlModes pCurrentMode)
        {
            // Virtual Mode
            // channel 0, Smart Guardian Mode is PWM, others is Voltage
            if (fanControlIndex == 0)
            {
                pCurrentMode = LowPinCount.FanSpeedControlModes.PWM;
            }
            else
            {
                pCurrentMode = LowPinCount.FanSpeedControlModes.Voltage;
            }
        }

        /// <summary>
        /// Intentionally empty body, consistent with IsFanSpeedControlModeChangeable returning
        /// false.
        /// </summary>
        public override void SetFanSpeedControlMode(int fanControlIndex, LowPinCount.FanSpeedControlModes newMode)
        {
        }

        /// <summary>
        /// Retrieves the temperature hardware monitor datas.
        /// </summary>
        /// <param name="pTemperatureDatas">The p temperature datas.</param>
        protected virtual void RetrieveTemperatureHardwareMonitorDatas(ref List<float> pTemperatureDatas)
        {
            if (this.IsSupported == false)
            {
                throw new NotSupportedException();
            }

            // 清掉先前的data, 防止output list多塞東西
            if (pTemperatureDatas.Count > 0)
            {
                // Clearing first means the caller receives only this call's readings, not readings
                // appended after an earlier call's.
                pTemperatureDatas.Clear();
            }

            try
            {
                List<float> temps;
                float tempTemperature;
                float sensor;
                float emptyValue;
                // Readings are compared by exact float equality against 128.0f, the result of
                // converting the byte 128.
                emptyValue = Convert.ToSingle((byte)128); // Empty sensor value
                tempTemperature = 0;
                sensor = 0;
                temps = new List<float>();
                // H2Ram layout: the chip's readings come first, then one reading from the IT8790
                // or H2Ram manager is appended as the last entry.
                if (this.H2RamFlag == true)
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temps);
                    // The loop stops before the chip's last entry, and slot 1 is dropped when the
                    // temperature table marks it SM_Bus. Example: chip [a, b, c] with SM_Bus at
                    // slot 1 gives [a], then the appended reading x gives [a, x].
                    for (int i = 0; i < temps.Count - 1; i++)   // SM Bus target temperature need side by side
                    {
                        // m_temperatureInputTable is indexed by i. It always holds three entries
                        // after InitTemperatureMappingTable, so a chip list longer than three
                        // would fail here.
                        if ((i == 1) && (this.m_temperatureInputTable[i] == LowPinCount.FanTemperatureInput.SM_Bus))
                        {
                            continue;
                        }

                        pTemperatureDatas.Add(temps[i]);
                    }

                    if (this.m_ite879xMgr != null)
                    {
                        this.m_ite879xMgr.Update();
                        this.m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref temps);
                    }
                    else
                    {
                        this.m_h2ramMgr.Update();
                        this.m_h2ramMgr.GetTemperatureHardwareMonitorDatas(ref temps);
                    }
                    if (temps.Count > 0)
                    {
                        pTemperatureDatas.Add(temps[0]);
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetTemperatureHardwareMonitorDatas(ref temps);
                    // With exactly three temperature inputs, every chip reading is copied
                    // unfiltered, including readings equal to the empty value.
                    if (this.TemperatureCount == 3) /*Special Case*/
                    {
                        for (int i = 0; i < temps.Count; i++)
                        {
                            pTemperatureDatas.Add(temps[i]);
                        }
                    }
                    else // 3651 data sequence
                    {
                        // This branch reads slots 1 and 2 directly, so the chip list must hold at
                        // least three entries here.
                        tempTemperature = temps[1];
                        sensor = temps[2];

                        // 0x80 == Disable
                        if ((tempTemperature != emptyValue) && (sensor != emptyValue))
                        {
                            // When both slots hold readings, every slot whose table entry is
                            // SM_Bus is dropped. Example: [a, b, c] with SM_Bus at slot 1 gives
                            // [a, c].
                            for (int i = 0; i < temps.Count; i++)
                            {
                                if (this.m_temperatureInputTable[i] == LowPinCount.FanTemperatureInput.SM_Bus)
                                { //Only Chek SM Bus 
                                    continue;
                                }
                                pTemperatureDatas.Add(temps[i]);
                            }
                        }
                        else
                        {
                            // When at least one of slots 1 and 2 is empty, the readings are
                            // copied, but an SM_Bus slot 1 gets special handling in the next
                            // branch.
                            for (int i = 0; i < temps.Count; i++)
                            {
                                if ((i == 1) && (this.m_temperatureInputTable[i] == LowPinCount.FanTemperatureInput.SM_Bus))
                                {
                                    // A non-empty SM_Bus slot 1 means slot 2 is the empty one. The
                                    // reading is kept and the loop stops, so [a, b, 128] gives [a,
                                    // b]. An empty slot 1 is skipped instead, so [a, 128, c] gives
                                    // [a, c].
                                    if (temps[i] != emptyValue)             /*Special Case Fix Sensor 2 Empty only for FM65c*/
                                    {
                                        pTemperatureDatas.Add(temps[i]);
                                        break;
                                    }
                                    continue;
                                }

                                pTemperatureDatas.Add(temps[i]);
                            }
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
        /// Retrieves the fan hardware monitor datas.
        /// </summary>
        /// <param name="pFanSpeeds">The p fan speeds.</param>
        protected virtual void RetrieveFanHardwareMonitorDatas(ref List<float> pFanSpeeds)
        {
            float fan = 0f;

            // Returning before the clear leaves the caller's list with whatever it held, when the
            // chip reports no tachometers.
            if (this.m_iteMgr.FanTachometerCount == 0)
            {
                return;
            }

            // 清掉先前的data, 防止output list多塞東西
            if (pFanSpeeds.Count > 0)
            {
                pFanSpeeds.Clear();
            }

            try
            {
                List<float> temps = new List<float>();
                if (this.H2RamFlag == true)
                {
                    // On H2Ram systems the first three output entries come from the IT8790 or
                    // H2Ram list, so that list must hold at least three speeds or the indexer
                    // throws.
                    if (this.m_ite879xMgr != null)
                    {
                        this.m_ite879xMgr.Update();
                        this.m_ite879xMgr.GetFanHardwareMonitorDatas(ref temps);

                        /*Special Case for Flow Fan (FA65C).*/
                        for (int i = 0; i < 3; i++)
                        {
                            pFanSpeeds.Add(temps[i]);
                        }
                    }
                    else
                    {
                        this.m_h2ramMgr.Update(); //Don't move.
                        this.m_h2ramMgr.GetFanHardwareMonitorDatas(ref temps);

                        /*Special Case for Flow Fan (FA65C).*/
                        for (int i = 0; i < 3; i++)
                        {
                            pFanSpeeds.Add(temps[i]);
                        }
                    }
                    // The chip's speeds are fetched into the same temps list that was just read
                    // for the H2Ram speeds.
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref temps);
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref temps);
                }

                // Chip speeds follow the H2Ram ones. The number copied is the chip's
                // FanTachometerCount, so temps must hold at least that many entries.
                if (temps.Count > 0)
                {
                    for (int i = 0; i < this.m_iteMgr.FanTachometerCount; i++)
                    {
                        fan = temps[i];
                        pFanSpeeds.Add(fan);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the temperature display name.
        /// </summary>
        /// <param name="temperatureIndex">Index of the temperature.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        protected virtual void RetrieveTemperatureDisplayName(int temperatureIndex, out string pDisplayName)
        {
            int nIndex = 0;

            pDisplayName = string.Empty;
            // The name lookup returns an empty string rather than throwing when the table is empty
            // or too short for the index.
            if (this.m_temperatureInputTable.Count == 0)
            {
                return;
            }

            if (temperatureIndex >= this.m_temperatureInputTable.Count)
            {
                return;
            }

            nIndex = temperatureIndex;
            // This mirrors the reading list, where an SM_Bus slot 1 is dropped and the next
            // reading moves up. Display slot 1 then takes its name from table slot 2.
            if ((temperatureIndex == 1) && (this.m_temperatureInputTable[temperatureIndex] == LowPinCount.FanTemperatureInput.SM_Bus))
            {
                nIndex++;
            }

            // ToString on the enum yields the member name. For example, FanTemperatureInput.CPU
            // gives "CPU".
            pDisplayName = this.m_temperatureInputTable[nIndex].ToString();
        }

        private void InitFanObjects(int fanTachometerCount, int temperatureInputCount, out bool pbSupport, out bool pbH2RamFlag, out int pFanControlCount, out int pMaximumPwmValue)
        {
            pbSupport = false;
            pbH2RamFlag = false;
            pFanControlCount = 0;
            pMaximumPwmValue = 0;

            LowPinCount.IT87XXFinder iteMgrFinder = null;

            bool bRetrieveXuechengRam = false;
            bool bRetrieveRam = false;

            // Once a chip manager exists, no new search is made: the current property values are
            // handed back unchanged.
            if (this.m_iteMgr != null)
            {
                pbSupport = this.IsSupported;
                pbH2RamFlag = this.H2RamFlag;
                pFanControlCount = this.FanControlCount;
                pMaximumPwmValue = this.MaxPwmValue;
                return;
            }

            try
            {
                iteMgrFinder = new LowPinCount.IT87XXFinder();
                bRetrieveRam = false;
                bRetrieveXuechengRam = false;

                // Five or more tachometers also trigger the H2Ram search. bRetrieveRam is true on
                // both branches, so the chip search always runs.
                if (fanTachometerCount >= 5)
                {
                    bRetrieveRam = true;
                    bRetrieveXuechengRam = true;
                }
                else
                {
                    bRetrieveRam = true;
                    bRetrieveXuechengRam = false;
                }

                if (bRetrieveRam)
                {
                    // The finder writes straight into m_iteMgr, so the chip manager is in place
                    // even if a later step throws.
                    iteMgrFinder.Find(true, out this.m_iteMgr);
                }
                if (bRetrieveXuechengRam)
                {
                    iteMgrFinder.Find(out this.m_h2ramMgr);
                }

                // Without a chip manager the result is unsupported, even if an H2Ram manager was
                // found. Both the readers and the writers need m_iteMgr.
                if (this.m_iteMgr == null)
                {
                    return;
                }

                if (this.m_h2ramMgr != null)
                {
                    // The IT8790 manager is built from the H2Ram manager's chip, base address,
                    // GPIO address and version. Readers prefer it over m_h2ramMgr whenever it
                    // exists.
                    this.m_ite879xMgr = new LowPinCount.IT8790(this.m_h2ramMgr.chip, this.m_h2ramMgr.BaseAddress, this.m_h2ramMgr.GpioAddress, this.m_h2ramMgr.Version);
                }

                if (this.m_iteMgr.chip != LowPinCount.Chip.IT8728F)
                {
                    // On chips other than IT8728F, the control count is capped at the tachometer
                    // count. Example: 2 tachometers with 3 actual control registers gives 2
                    // outputs.
                    if (fanTachometerCount < this.m_iteMgr.ActualFanControlRegisterCount)
                    {
                        pFanControlCount = fanTachometerCount;
                    }
                    else
                    {
                        // ActualFanControlRegisterCount is used when positive; otherwise the
                        // chip's FanControlRegisterCount is used.
                        pFanControlCount = (this.m_iteMgr.ActualFanControlRegisterCount > 0) ? this.m_iteMgr.ActualFanControlRegisterCount : this.m_iteMgr.FanControlRegisterCount;
                    }
                    pbSupport = true;

                    pMaximumPwmValue = this.m_iteMgr.MaxPwmValue;
                }
                else
                {
                    pFanControlCount = (this.m_iteMgr.ActualFanControlRegisterCount > 0) ? this.m_iteMgr.ActualFanControlRegisterCount : this.m_iteMgr.FanControlRegisterCount;
                    pbSupport = true;

                    pMaximumPwmValue = this.m_iteMgr.MaxPwmValue;
                }

                if (this.m_h2ramMgr != null)
                {
                    // H2Ram outputs are added after the chip outputs are counted. For example, 5
                    // chip outputs plus 3 H2Ram registers give a combined count of 8.
                    pFanControlCount += this.m_h2ramMgr.FanControlRegisterCount;
                    pbH2RamFlag = true;
                }
            }
            catch
            {
                // Only the out values are reset here. m_iteMgr and m_h2ramMgr may still hold
                // whatever the finder assigned before the failure.
                pbSupport = false;
                pbH2RamFlag = false;
                pFanControlCount = 0;
                pMaximumPwmValue = 0;
            }
        }

        private void InitFanMappingTable(bool bH2RamFlag, int fanControlRegisterCount)
        {
            int nFanControlRegisterCount = 0;

            if (this.m_iteMgr == null)
            {
                return;
            }

            // A zero combined count leaves the table as it was, possibly null, because nothing is
            // created or cleared.
            if (fanControlRegisterCount == 0)
            {
                return;
            }

            if ((bH2RamFlag == true) && (this.m_h2ramMgr != null))
            {
                // A fixed 3 is subtracted as the H2Ram share. Example: a combined count of 8
                // leaves 5 chip entries.
                nFanControlRegisterCount = fanControlRegisterCount - 3;
            }

            // A zero result, as happens with no H2Ram or with a combined count of exactly 3, falls
            // back to the full count.
            if (nFanControlRegisterCount == 0)
            {
                nFanControlRegisterCount = fanControlRegisterCount;
            }

            // The table is created on first use and cleared before refilling, so calling this
            // again does not append duplicate entries.
            if (this.m_virtual2PhysicalFanControlTable == null)
            {
                this.m_virtual2PhysicalFanControlTable = new VirtualToPhysicalIndexTableEx();
            }
            if (this.m_virtual2PhysicalFanControlTable.Count > 0)
            {
                this.m_virtual2PhysicalFanControlTable.Clear();
            }

            // Chips other than the three listed models leave the table created but empty.
            switch (this.m_iteMgr.chip)
            {
                case LowPinCount.Chip.IT8728F:
                    if (bH2RamFlag == false)
                    {
                        this.InitFanMappingTable4it8728(nFanControlRegisterCount, ref this.m_virtual2PhysicalFanControlTable);
                    }
                    else
                    {
                        this.InitFanMappingTable4it8728With8790(nFanControlRegisterCount, ref this.m_virtual2PhysicalFanControlTable);
                    }
                    break;
                case LowPinCount.Chip.IT8620E:
                case LowPinCount.Chip.IT8628E:
                    if (bH2RamFlag == false)
                    {
                        this.InitFanMappingTable4it8620(nFanControlRegisterCount, ref this.m_virtual2PhysicalFanControlTable);
                    }
                    else
                    {
                        this.InitFanMappingTable4it8620With8790(nFanControlRegisterCount, ref this.m_virtual2PhysicalFanControlTable);
                    }
                    break;
            }
        }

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

            // Chip-only IT8728F: the table is an identity mapping of up to three outputs, with
            // output 0 marked PWM. Any count above 3 still yields three entries.
            switch (fanControlRegisterCount)
            {
                case 1:
                    targetVirtualToPhysicalIndexTable.Add(0, LowPinCount.FanSpeedControlModes.PWM);
                    break;
                case 2:
                    targetVirtualToPhysicalIndexTable.Add(0, LowPinCount.FanSpeedControlModes.PWM);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    break;
                case 3:
                default:
                    targetVirtualToPhysicalIndexTable.Add(0, LowPinCount.FanSpeedControlModes.PWM);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    break;
            }
        }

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

            // With H2Ram the IT8728F mapping is the same identity mapping, but no entry carries a
            // PWM mode.
            switch (fanControlRegisterCount)
            {
                case 1:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    break;
                case 2:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    break;
                case 3:
                default:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    break;
            }
        }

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

            switch (fanControlRegisterCount)
            {
                case 1:
                    targetVirtualToPhysicalIndexTable.Add(0, LowPinCount.FanSpeedControlModes.PWM);
                    break;
                case 2:
                    targetVirtualToPhysicalIndexTable.Add(0, LowPinCount.FanSpeedControlModes.PWM);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    break;
                case 3:
                    targetVirtualToPhysicalIndexTable.Add(0, LowPinCount.FanSpeedControlModes.PWM);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    break;
                case 4:
                    targetVirtualToPhysicalIndexTable.Add(0, LowPinCount.FanSpeedControlModes.PWM);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    targetVirtualToPhysicalIndexTable.Add(3);
                    break;
                // With five or more outputs, physical 4 is inserted at virtual slot 2. Example:
                // virtual 2 maps to physical 4, virtual 3 to 2 and virtual 4 to 3.
                case 5:
                default:
                    targetVirtualToPhysicalIndexTable.Add(0, LowPinCount.FanSpeedControlModes.PWM);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(4);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    targetVirtualToPhysicalIndexTable.Add(3);
                    break;
            }
        }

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

            // With H2Ram, IT8620-family outputs map straight through, with up to five entries and
            // no PWM marking.
            switch (fanControlRegisterCount)
            {
                case 1:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    break;
                case 2:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    break;
                case 3:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    break;
                case 4:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    targetVirtualToPhysicalIndexTable.Add(3);
                    break;
                case 5:
                default:
                    targetVirtualToPhysicalIndexTable.Add(0);
                    targetVirtualToPhysicalIndexTable.Add(1);
                    targetVirtualToPhysicalIndexTable.Add(2);
                    targetVirtualToPhysicalIndexTable.Add(3);
                    targetVirtualToPhysicalIndexTable.Add(4);
                    break;
            }
        }

        private void InitTemperatureMappingTable(int nTemperatureInputCount)
        {
            int nCpuInputIndex = 0;

            if (this.m_temperatureInputTable == null)
            {
                this.m_temperatureInputTable = new List<LowPinCount.FanTemperatureInput>();
            }
            if (this.m_temperatureInputTable.Count > 0)
            {
                this.m_temperatureInputTable.Clear();
            }

            // The table always ends with three entries, SYSTEM first, whatever count is given.
            // This is the fixed size that the temperature readers and display names index against.
            switch (nTemperatureInputCount)
            {
                case 2:
                    this.m_temperatureInputTable.Add(LowPinCount.FanTemperatureInput.SYSTEM);
                    // Only the selection for control output 0 is read, and its index decides where
                    // CPU goes. An index of 1 puts CPU in slot 1; any other value puts it in slot
                    // 2.
                    this.m_iteMgr.GetTemperatureInputSelection(0, false, out nCpuInputIndex);
                    switch (nCpuInputIndex)
                    {
                        case 1:
                            // [0]System
                            // [1]CPU
                            // [2]Unknown
                            this.m_temperatureInputTable.Add(LowPinCount.FanTemperatureInput.CPU);
                            this.m_temperatureInputTable.Add(LowPinCount.FanTemperatureInput.Unknown);
                            break;
                        case 2:
                        case 0:
                        default:
                            // [0]System
                            // [1]Unknown
                            // [2]CPU
                            this.m_temperatureInputTable.Add(LowPinCount.FanTemperatureInput.Unknown);
                            this.m_temperatureInputTable.Add(LowPinCount.FanTemperatureInput.CPU);

                            break;
                    }
                    break;
                // Any count other than 2, including counts above 3, uses the fixed SYSTEM, PCH,
                // CPU layout.
                case 3:
                default:
                    // [0]System
                    // [1]PCH
                    // [2]CPU
                    this.m_temperatureInputTable.Add(LowPinCount.FanTemperatureInput.SYSTEM);
                    this.m_temperatureInputTable.Add(LowPinCount.FanTemperatureInput.PCH);
                    this.m_temperatureInputTable.Add(LowPinCount.FanTemperatureInput.CPU);
                    break;
            }
        }

        private void RetrieveFanDisplayName4H2RamFlag(int fanIndex, out string pDisplayName)
        {
            int nFanControlIndex = 0;


            pDisplayName = string.Empty;
            if (this.H2RamFlag == false)
            {
                return;
            }

            // Indices within the H2Ram tachometer range get fixed names only for 0 to 2, and
            // others in that range stay empty. Beyond the range the name is index minus one; for
            // example, index 5 gives "System Fan 4".
            if (fanIndex < this.m_h2ramMgr.FanTachometerCount)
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
                nFanControlIndex = fanIndex - 1;
                // Change System Sequence
                pDisplayName = "System Fan " + nFanControlIndex.ToString();
            }
        }

        private void RetrieveFanControlDisplayName4H2RamFlag(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
            if (this.H2RamFlag == false)
            {
                return;
            }

            // Indices 0 to 4 have fixed names. Index 5 asks the chip whether tachometer 5 is
            // enabled, and only that result, not the fourth, chooses between the two names.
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
                bool bEnable5th, bEnable4th;
                this.m_iteMgr.GetFanTachometer4And5EnableStatus(out bEnable5th, out bEnable4th);
                pDisplayName = (bEnable5th == true) ? "System Fan 4 & 5" : "System Fan 4";
            }
            else
            {
                pDisplayName = "System Fan";
            }
        }

        private void RetrieveFanControlDisplayName4H2RamFlag4it8620(int fanControlIndex, out string pDisplayName)
        {
            int nFanControlIndex = 0;

            pDisplayName = string.Empty;
            if (this.H2RamFlag == false)
            {
                return;
            }

            // Index 2 and above are numbered as index minus one, so index 2 gives "System Fan 1"
            // and index 4 gives "System Fan 3".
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

        private void RetrieveFanDisplayName4it8620(int fanIndex, out string pDisplayName)
        {
            int nFanControlIndex = 0;

            pDisplayName = string.Empty;
            if (this.H2RamFlag == true)
            {
                return;
            }

            // With five tachometers, index 1 is the CPU OPT fan and system fans are numbered from
            // index minus one. Otherwise only index 0 is special, so index 3 gives "System Fan 3"
            // rather than "System Fan 2".
            if (this.m_iteMgr.FanTachometerCount == 5)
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
                        nFanControlIndex = fanIndex - 1;
                        pDisplayName = string.Format("System Fan {0}", nFanControlIndex);
                        break;
                }
            }
            else
            {
                switch (fanIndex)
                {
                    case 0:
                        pDisplayName = "CPU Fan";
                        break;
                    default:
                        nFanControlIndex = fanIndex;
                        pDisplayName = string.Format("System Fan {0}", nFanControlIndex);
                        break;
                }
            }
        }

        private void RetrieveFanDisplayName4it8728(int fanIndex, out string pDisplayName)
        {
            int nFanControlIndex = 0;

            pDisplayName = string.Empty;
            if (this.H2RamFlag == true)
            {
                return;
            }

            // Index 4 is named CPU OPT, so no "System Fan 4" is produced. Index 3 gives "System
            // Fan 3" and index 5 gives "System Fan 5".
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
                nFanControlIndex = fanIndex;
                pDisplayName = "System Fan " + nFanControlIndex.ToString();
            }
        }

        /// <summary>
        /// Retrieves the fan control display name.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pDisplayName">Display name of the p.</param>
        private void RetrieveFanControlDisplayName(int fanControlIndex, out string pDisplayName)
        {
            pDisplayName = string.Empty;
            if (this.H2RamFlag == true)
            {
                return;
            }

            // Names reflect outputs that drive several fans. With 3 controls and 5 fans, index 0
            // is "CPU Fan & OPT" and index 2 is "System Fan 2 & 3"; with 3 controls and 4 fans,
            // only index 2 is combined.
            switch (fanControlIndex)
            {
                case 0:
                    if ((this.FanControlCount == 3) && (this.FanCount == 5))
                    {
                        pDisplayName = "CPU Fan & OPT";
                    }
                    else
                    {
                        pDisplayName = "CPU Fan";
                    }
                    break;
                case 1:
                    pDisplayName = "SYSTEM Fan 1";
                    break;
                case 2:
                    if ((this.FanControlCount == 3) && ((this.FanCount == 5) || (this.FanCount == 4)))
                    {
                        pDisplayName = "System Fan 2 & 3";
                    }
                    else if (this.FanControlCount == 3)
                    {
                        pDisplayName = "System Fan 2";
                    }
                    else
                    {
                        pDisplayName = "System Fan";
                    }
                    break;
                default:
                    pDisplayName = "System Fan";
                    break;
            }
        }

        private void RetrieveFanControlDisplayName4it8620(int fanControlIndex, out string pDisplayName)
        {
            int nFanControlIndex = 0;

            pDisplayName = string.Empty;
            if (this.H2RamFlag == true)
            {
                return;
            }

            // This member keys on FanCount, the tachometer count, rather than the control count.
            // With five fans, index 1 is CPU OPT and later indices shift down by one.
            if (this.FanCount == 5)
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
                switch (fanControlIndex)
                {
                    case 0:
                        pDisplayName = "CPU Fan";
                        break;
                    default:
                        pDisplayName = string.Format("System Fan {0}", fanControlIndex);
                        break;
                }
            }
        }

        private void RetrieveFanSpeed4it8728(int fanIndex, out float fanSpeed)
        {
            int nFanIndex = 0;

            try
            {
                fanSpeed = 0;

                nFanIndex = fanIndex;
                List<float> fanSpeeds = new List<float>();

                if (this.H2RamFlag == true)
                {
                    // H2Ram tachometers come first in the combined numbering. A higher index is
                    // shifted down and used as a raw chip index, without the mapping table.
                    if (nFanIndex < this.m_h2ramMgr.FanTachometerCount)
                    {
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
                    }
                    else
                    {
                        nFanIndex -= this.m_h2ramMgr.FanTachometerCount;
                        this.m_iteMgr.Update();
                        this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);
                }

                // An index beyond the fetched list leaves the speed at 0 rather than throwing.
                if (nFanIndex < fanSpeeds.Count)
                {
                    fanSpeed = fanSpeeds[nFanIndex];
                }
            }
            catch
            {
                throw;
            }
        }

        private void RetrieveFanSpeed4it8620(int fanIndex, out float fanSpeed)
        {
            int temp = 0;
            int nFanIndex = 0;

            fanSpeed = 0;
            temp = 0;
            nFanIndex = 0;

            List<float> fanSpeeds = new List<float>();

            fanSpeed = 0.0f;
            try
            {
                if (this.H2RamFlag == true)
                {
                    // H2Ram tachometers are read by their own index from the IT8790 list, or from
                    // the H2Ram list when no IT8790 manager exists.
                    if (fanIndex < this.m_h2ramMgr.FanTachometerCount)
                    {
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
                        if (fanIndex < fanSpeeds.Count)
                        {
                            fanSpeed = fanSpeeds[fanIndex];
                        }

                    }
                    else
                    {
                        temp = fanIndex - this.m_h2ramMgr.FanTachometerCount;
                        // Unlike the IT8728 reader, chip tachometers here pass through the
                        // fan-control mapping table, so on a five-output chip virtual 2 reads
                        // physical 4.
                        nFanIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(temp);

                        this.m_iteMgr.Update();
                        this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);
                        if (nFanIndex < fanSpeeds.Count)
                        {
                            fanSpeed = fanSpeeds[nFanIndex];
                        }
                    }
                }
                else
                {
                    this.m_iteMgr.Update();
                    this.m_iteMgr.GetFanHardwareMonitorDatas(ref fanSpeeds);

                    nFanIndex = this.m_virtual2PhysicalFanControlTable.Virtual2PhysicalIndex(fanIndex);
                    if (nFanIndex < fanSpeeds.Count)
                    {
                        fanSpeed = fanSpeeds[nFanIndex];
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        private void WriteProtectValue(int fanControlIndex, int slopeIndex, ref LowPinCount.SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            // Without a chip manager the write is skipped silently and no exception is raised.
            if (this.m_iteMgr == null)
            {
                return;
            }

            // IT8620-family chips accept physical outputs 0 to 5. IT8728F and any other model use
            // the writer limited to outputs 0 to 3.
            switch (this.m_iteMgr.chip)
            {
                case LowPinCount.Chip.IT8620E:
                case LowPinCount.Chip.IT8628E:
                    this.WriteProtectValue2it8620(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
                case LowPinCount.Chip.IT8728F:
                default:
                    this.WriteProtectValue2it8728(fanControlIndex, slopeIndex, ref smartGuardianFanConfigs);
                    break;
            }
        }

        private void WriteProtectValue2it8728(int fanControlIndex, int slopeIndex, ref LowPinCount.SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nFanControlOutputIndex = 0;
            LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig = null;
            LowPinCount.SmartGuardianFanConfig extendefTemperatureSmartGuardianFanConfig = null;

            // Physical indices above 3 return silently, so nothing is written for them and no
            // error reaches the caller.
            if (fanControlIndex > 3)
            {
                return;
            }

            try
            {
                nFanControlOutputIndex = fanControlIndex;
                // The output is switched into fan-control mode before its curve is written, so the
                // new config is applied to an active output.
                if (this.CheckEnableFanControlOutputMode(nFanControlOutputIndex) == false)
                {
                    this.EnableFanControlOutputMode(nFanControlOutputIndex, true);
                }

                // With extended temperature enabled, the selected slope is converted into a fresh
                // config, and that converted copy is written in place of the caller's entry.
                if (this.UsingExtendedTemperature == true)
                {
                    extendefTemperatureSmartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref extendefTemperatureSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref extendefTemperatureSmartGuardianFanConfig);
                }
                else
                {
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.m_iteMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        private void WriteProtectValue2it8620(int fanControlIndex, int slopeIndex, ref LowPinCount.SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            int nFanControlOutputIndex = 0;
            LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig = null;
            LowPinCount.SmartGuardianFanConfig extendefTemperatureSmartGuardianFanConfig = null;

            // The IT8620 family accepts physical indices 0 to 5; higher indices return without
            // writing.
            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                nFanControlOutputIndex = fanControlIndex;
                // The enable-then-write order matches the IT8728 writer, so both chip families get
                // the same sequence.
                if (this.CheckEnableFanControlOutputMode(nFanControlOutputIndex) == false)
                {
                    this.EnableFanControlOutputMode(nFanControlOutputIndex, true);
                }

                // The selected slope is converted for extended temperature, exactly as in the
                // IT8728 writer.
                if (this.UsingExtendedTemperature == true)
                {
                    extendefTemperatureSmartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref extendefTemperatureSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref extendefTemperatureSmartGuardianFanConfig);
                }
                else
                {
                    smartGuardianFanConfig = smartGuardianFanConfigs[slopeIndex];
                    this.m_iteMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        private void WriteProtectValue(int fanControlIndex, ref LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig)
        {
            if (this.m_iteMgr == null)
            {
                return;
            }

            // This single-config dispatcher routes by chip model like the collection version.
            // SetCalibrationPwm and SetFanSpeedFixedMode use it, whereas SetProtectValue with a
            // single config calls the IT8620 writer directly.
            switch (this.m_iteMgr.chip)
            {
                case LowPinCount.Chip.IT8620E:
                case LowPinCount.Chip.IT8628E:
                    this.WriteProtectValue2it8620(fanControlIndex, ref smartGuardianFanConfig);
                    break;
                case LowPinCount.Chip.IT8728F:
                default:
                    this.WriteProtectValue2it8728(fanControlIndex, ref smartGuardianFanConfig);
                    break;
            }
        }

        private void WriteProtectValue2it8728(int fanControlIndex, ref LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int nFanControlOutputIndex = 0;
            LowPinCount.SmartGuardianFanConfig extendefTemperatureSmartGuardianFanConfig = null;

            // Physical indices above 3 are ignored silently, as in the collection variant.
            if (fanControlIndex > 3)
            {
                return;
            }

            try
            {
                nFanControlOutputIndex = fanControlIndex;
                // The output mode is enabled on demand, so a fixed-mode or calibration write also
                // turns on an output that was off.
                if (this.CheckEnableFanControlOutputMode(nFanControlOutputIndex) == false)
                {
                    this.EnableFanControlOutputMode(nFanControlOutputIndex, true);
                }

                if (this.UsingExtendedTemperature == true)
                {
                    extendefTemperatureSmartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref extendefTemperatureSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref extendefTemperatureSmartGuardianFanConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        private void WriteProtectValue2it8620(int fanControlIndex, ref LowPinCount.SmartGuardianFanConfig smartGuardianFanConfig)
        {
            int nFanControlOutputIndex = 0;
            LowPinCount.SmartGuardianFanConfig extendefTemperatureSmartGuardianFanConfig = null;

            // Physical indices above 5 are ignored silently, as in the collection variant.
            if (fanControlIndex > 5)
            {
                return;
            }

            try
            {
                nFanControlOutputIndex = fanControlIndex;
                if (this.CheckEnableFanControlOutputMode(nFanControlOutputIndex) == false)
                {
                    this.EnableFanControlOutputMode(nFanControlOutputIndex, true);
                }

                // When extended temperature is on, the converted copy is written and the caller's
                // config is passed only as the source of the conversion.
                if (this.UsingExtendedTemperature == true)
                {
                    extendefTemperatureSmartGuardianFanConfig = new LowPinCount.SmartGuardianFanConfig();
                    this.RetrieveProtectValueForExtendedTemperature(ref smartGuardianFanConfig, ref extendefTemperatureSmartGuardianFanConfig);
                    this.m_iteMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref extendefTemperatureSmartGuardianFanConfig);
                }
                else
                {
                    this.m_iteMgr.SetFanSmartGuardianConfig(nFanControlOutputIndex, ref smartGuardianFanConfig);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
