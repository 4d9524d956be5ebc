using System;
using System.Collections.Generic;
using System.ComponentModel;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
// Expand reference.
using Interop.IccProxy;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.NativeFunctions;

namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Provide methods for managing base clock of Intel processor which support ICC, and it is done by ICC APIs.
    /// </summary>
    /// <remarks>Usually there are something thinkings of ICC crash, but cause Clock failed. Sample code as follows :</remarks>
    /// <example><code>// 1st exception handler layer.
    /// try
    /// {
    ///  // Call ICC API.
    /// }
    /// catch
    /// {
    ///  // Something wrong during calling ICC API and convert to specific exception oject.
    ///  throw new "specific exception class";
    /// }
    ///  
    /// // 2nd exception handler layer.
    /// try
    /// {
    ///  // Calling methods which composed by ICC APIs.
    /// }
    /// catch(exception as "Specific exception class")
    /// {
    ///  throw;
    /// }
    /// catch
    /// {
    ///  // General exception.
    /// }</code></example>
    internal class IntelIccHaswell : IntelIcc
    {
        #region Constants.
        /// <summary>
        /// Model-specific register index read in RetrieveClockBufferMode. Only its low two bits are
        /// used, as the buffer setting compared against the chipset's own value.
        /// </summary>
        private const uint MSR_PCIE_PLL_RATIO = 0x60a; // 1566 in hex value.
        #endregion


        #region Fields.
        /// <summary>
        /// Stays null when the parameterless constructor is used. UpdateBaseClockInEasySetupTable
        /// and RetrieveBaseClockInEasySetupTable create one on demand.
        /// </summary>
        private EasySetupTable m_easySetupMgr;
        #endregion


        #region Constructor.
        public IntelIccHaswell()
            : this(null)
        { }
        /// <summary>
        /// Any failure in probing leaves the object unsupported and disabled, so later calls return
        /// quietly instead of touching hardware.
        /// </summary>
        public IntelIccHaswell(EasySetupTable oEasySetupTableManager)
        {
            // Locals.
            bool bDmiOrPegRatio = false;
            int iMode = (int)ClockBufferModes.not_exist;
            SeriesChipsets chipset = SeriesChipsets.Unknow;
            string strPackageFeatures = string.Empty;
            string strPackageFeaturesBIOS = string.Empty;

            try
            {
                // Set to default value.
                this.ClockBufferMode = (int)ClockBufferModes.not_exist;
                // Placeholder that is overwritten by the detected chipset below. If
                // GetSeriesChipsets throws, the catch marks the object unsupported anyway.
                this.Chipset = SeriesChipsets.Intel_H97Series;

                // Retrieve chipset.
                Motherboard.GetSeriesChipsets(ref chipset);
                this.Chipset = chipset;

                // Do chipset check status.
                bDmiOrPegRatio = this.CheckDmiOrPegRatioSupportStatus();

                // Retrieve clock buffer mode.
                if (chipset == SeriesChipsets.Intel_H97Series)
                {
                    // The buffer mode is read only when the chipset reports the ratio bit as
                    // clear. Otherwise it stays not_exist, and both TranslateClockSetting
                    // overloads then use the unscaled default branch.
                    if (bDmiOrPegRatio)
                    {
                        this.RetrieveClockBufferMode(out iMode);
                        this.ClockBufferMode = iMode;
                    }
                }

                // Assign parameters.
                if (oEasySetupTableManager != null)
                {
                    this.m_easySetupMgr = oEasySetupTableManager;
                }

                // Set function status.
                this.IsClockDisabled = !(chipset == SeriesChipsets.Intel_H97Series);

                // Support becomes true even on chipsets other than H97. IsClockDisabled is what
                // blocks writes there.
                this.Support = true;
            }
            catch
            {
                this.ClockCount = 0;
                this.Support = false;
                this.IsClockDisabled = true;
            }
        }
        #endregion


        #region Used2Control.
        /// <summary>
        /// Composed properties.
        /// </summary>
        public int ClockBufferMode { get; protected set; }
        public SeriesChipsets Chipset { get; protected set; }
        #endregion


        #region Methods.
        /// <summary>
        /// Set base clock frequency for CPU plus.
        /// </summary>
        /// <param name="clockValue">Hz</param>
        /// <remarks>ICC can't promise system stability tuning with only ICC change, however, we need to pre-redefine the specifics behaviors from ICC to avoid unexpected system failed.</remarks>
        /// <remarks>ASUS team also engage in this situation, so please reference ASUS AI suite.</remarks>
        public override void SetBaseClock(float clockValue, out bool bRebootSystem)
        {
            // Assign output default value.
            bRebootSystem = false;

            // Check support status.
            if (!this.Support) { return; }
            // Returns silently, while the Skylake version throws when Support is false. Callers
            // cannot rely on an exception here.
            if (this.IsClockDisabled) { return; }

            try
            {
                // A jump of more than 3 MHz from the firmware table value goes through the setup
                // table and needs a reboot. Smaller changes are applied live through ICC.
                if (CheckBclkFrequencyWithEasySetupTabele(clockValue))
                {
                    // Confirm operation.
                    UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                }
                else
                {
                    // Assign control properties.
                    bool bSetCpuPiezo = false;

                    // Confirm operation.
                    this.UpdateBaseClock(clockValue, out bSetCpuPiezo);
                }
            }
            catch
            {
                // Assign output default value.
                bRebootSystem = false;
                // Unlike the Skylake version, failures propagate to the caller after the reboot
                // flag is cleared.
                throw;
            }
        }

        /// <summary>
        /// True means the value differs from the setup table base clock by more than 3 MHz. That is
        /// the same test that routes SetBaseClock to the reboot path.
        /// </summary>
        public override bool IsCauseSystemInstability(float clockValue)
        {
            bool bUnstable = false;

            // Check condition.
            if (clockValue == 0f) { throw new ArgumentException(); }

            // Call methods.
            bUnstable = CheckBclkFrequencyWithEasySetupTabele(clockValue);

            // False also covers a failed table read, because the checker swallows the exception.
            return bUnstable;
        }


        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            // 107 MHz threshold in the same units as the clock values elsewhere, which are MHz.
            return clockValue >= 107;
        }
        #endregion


        #region Private.
        /// <summary>
        /// Outputs MHz rounded to 2 decimals. On any ICC status failure the outputs keep whatever
        /// has been filled so far. For example, if the range read fails, the current value is set
        /// but the range stays zero.
        /// </summary>
        protected override void RetrieveBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            // Locals.
            _ICC_LIB_STATUS iccCode = 0;
            _ICC_CLOCK_SETTINGS clockSetting, defaultBootSetting;
            _ICC_CLOCK_RANGES clockRange;
            byte bClock = 0;
            float fTemp = 0;

            // Assign output data as default.
            pClockValue = 0;
            pClockRange = new IccBaseClockRanges();
            pClockRange.FrequencyDefault = 0;
            pClockRange.FrequencyMax = 0;
            pClockRange.FrequencyMin = 0;
            pClockRange.Precision = 0;
            pClockRange.StepSize = 0;

            // Check status.
            if (!this.Support) { return; }
            // ClockCount is zeroed only in the constructor's catch. No ICC query happens once
            // construction has failed.
            if (this.ClockCount == 0) { return; }

            bClock = Convert.ToByte(this.BaseClockClockID);

            // Do retrieving base clock frequency.
            try
            {
                iccCode = m_iccProxyClockManipulater.IccLibGetCurrentClockSettings(bClock, out clockSetting);
                if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                {
                    return;
                }
                // Converts Hz back to MHz and undoes the buffer-mode scaling. For example,
                // 100000000 Hz gives 100.00 MHz in the default mode.
                pClockValue = this.TranslateClockSetting(clockSetting.Frequency);

                // Do retrieving base clock default value.
                iccCode = m_iccProxyClockManipulater.IccLibGetDefaultBootSettings(bClock, out defaultBootSetting);
                if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                {
                    return;
                }

                // Do retrieving base clock range.
                iccCode = m_iccProxyClockManipulater.IccLibGetClockRanges(bClock, out clockRange);
                if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                {
                    return;
                }

                // Normalize values.
                pClockRange.Precision = 2;
                pClockRange.StepSize = 0.01f;
                // Zero from ICC leaves the field at 0 rather than dividing. Callers should treat 0
                // as unknown.
                if (clockRange.FrequencyMax > 0)
                {
                    fTemp = (float)Norrano.Maths.BasicMath.Division(clockRange.FrequencyMax, VAL_MEGA);
                    pClockRange.FrequencyMax = (float)Math.Round(fTemp, pClockRange.Precision, MidpointRounding.AwayFromZero);
                }
                if (clockRange.FrequencyMin > 0)
                {
                    fTemp = (float)Norrano.Maths.BasicMath.Division(clockRange.FrequencyMin, VAL_MEGA);
                    pClockRange.FrequencyMin = (float)Math.Round(fTemp, pClockRange.Precision, MidpointRounding.AwayFromZero);
                }
                if (defaultBootSetting.Frequency > 0)
                {
                    fTemp = (float)Norrano.Maths.BasicMath.Division(defaultBootSetting.Frequency, VAL_MEGA);
                    pClockRange.FrequencyDefault = (float)Math.Round(fTemp, pClockRange.Precision, MidpointRounding.AwayFromZero);
                }
            }
            catch
            {
                pClockValue = 0;
                pClockRange.FrequencyDefault = 0;
                pClockRange.FrequencyMax = 0;
                pClockRange.FrequencyMin = 0;
                pClockRange.Precision = 0;
                pClockRange.StepSize = 0;
            }
        }

        /// <summary>
        /// clockValue is in MHz. The write is skipped when the scaled Hz value already equals the
        /// current setting, and ICC failures return without an error. bRebootSystem is always false
        /// here.
        /// </summary>
        protected override void UpdateBaseClock(float clockValue, out bool bRebootSystem)
        {
            // Locals.
            _ICC_LIB_STATUS iccCode = 0;
            _ICC_CLOCK_SETTINGS clockSetting;
            uint uiValue = 0;
            byte bClock = 0;

            // Assign output data as default.
            bRebootSystem = false;

            // Zero is treated as "no request". TranslateClockSetting would also yield 0 Hz for it.
            if (clockValue == 0) { return; }
            bClock = Convert.ToByte(this.BaseClockClockID);

            // Do updating base clock frequency.
            try
            {
                // Translate raw clock value.
                uiValue = this.TranslateClockSetting(clockValue);

                // Retrieve savepoint data.
                iccCode = m_iccProxyClockManipulater.IccLibGetCurrentClockSettings(bClock, out clockSetting);
                if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                {
                    return;
                }
                // Check change is necessary or not.
                if (clockSetting.Frequency == uiValue)
                {
                    return;
                }
                // Assign new value.
                clockSetting.Frequency = uiValue;

                // Confirm change behavior.
                iccCode = m_iccProxyClockManipulater.IccLibSetCurrentClockSettings(bClock, clockSetting); 
                // A non-success status is dropped, so a failed live write looks the same to the
                // caller as a successful one.
                if (iccCode != _ICC_LIB_STATUS._ICC_STS_SUCCESS)
                {
                    return;
                }
            }
            catch
            {
                bRebootSystem = false;
                throw;
            }
        }

        /// <summary>
        /// Querry whether the status of PCIe DMI ratio. 
        /// </summary>
        /// <returns>True: Change OC setting on BIOS to be accessable to Windows. False: Let the OC setting on BIOS is reserved.</returns>
        /// <remarks>Source Code from 8AA30_VeldeNov7.3.19_Release, MODEL_SEC/Class.cpp, method CommonClass::getRatioIgnore() .</remarks>
        private bool CheckDmiOrPegRatioSupportStatus()
        {
            // Locals.
            uint regValue = 0;
            // Named "ignore", but it is returned as the support flag. True means bit 18 of the
            // configuration register read is clear.
            bool ratioIgnore = false;

            // Do reading and writing.
            try
            {
                // Index/data port pair: write the register index first, then read the data port.
                // The order matters.
                NativeYccMethods.gb_outpd((uint)Norrano.Hardware.Port.YCC_MB_PORT.PORT_ADDR_INDEX, (uint)Hardware.WmiPnpLpc.PerfConfigurationSpace.DmiCpuRatio);
                regValue = NativeYccMethods.gb_inpd((uint)Norrano.Hardware.Port.YCC_MB_PORT.PORT_ADDR_DATA);

                // Mask 0x00040000 tests bit 18 only.
                if ((regValue & 0x00040000) == 0)
                {
                    ratioIgnore = true;
                }
            }
            catch
            {
                // Any port I/O failure reports the ratio as unsupported, so the constructor then
                // skips reading the buffer mode.
                ratioIgnore = false;     // Can't be crashed !!
            }

            return ratioIgnore;
        }

        /// <summary>
        /// Retrieve PCIe clock buffer mode.
        /// </summary>
        /// <param name="pMode">Specify 0: loose ; 1: base clock dramatically decrease ; 2: base clock dramatically increase.</param>
        /// <remarks>Source Code from 8AA30_VeldeNo_Console, VeldeNoEngine/GiveioDirect.cpp, function getDMIPEGVal() .</remarks>
        private void RetrieveClockBufferMode(out int pMode)
        {
            // Locals.
            ulong modeStatus = 0;
            // Reused for both the register value and the port value. Only the low 2 bits of each
            // are compared.
            ulong regValue = 0;
            ulong cefualModeStatus = 0;

            // Do retrieving cefual buffer mode.
            try
            {
                // 1. Retrieve cefual setting.
                NativeYccMethods.ReadMSR(MSR_PCIE_PLL_RATIO, out regValue);
                // Two-bit value, range 0 to 3.
                cefualModeStatus = regValue & 0x00000003;

                // 2. Convert setting.
                NativeYccMethods.gb_outpd((uint)Norrano.Hardware.Port.YCC_MB_PORT.PORT_ADDR_INDEX, (uint)Hardware.WmiPnpLpc.PerfConfigurationSpace.PciExpressPowerSavingSetting);
                regValue = NativeYccMethods.gb_inpd((uint)Norrano.Hardware.Port.YCC_MB_PORT.PORT_ADDR_DATA);
                modeStatus = regValue & 0x00000003;

                // 3. Compare with cefual setting.
                if (cefualModeStatus == modeStatus)
                {
                    // When the two settings are equal, the mode is the unscaled one. The register
                    // value being greater selects the divide-by-1.33 mode, and being smaller
                    // selects the divide-by-0.80 mode.
                    pMode = ClockBufferModeStatusReference_HaswellDtoS.ModeDecreaseBaseClock;
                }
                else if (cefualModeStatus > modeStatus)
                {
                    pMode = ClockBufferModeStatusReference_HaswellDtoS.ModeDramaticallyDecreaseBaseClock;
                }
                else
                {
                    pMode = ClockBufferModeStatusReference_HaswellDtoS.ModeDramaticallyIncreaseBaseClock;
                }
            }
            catch
            {
                // A read failure falls back to the unscaled mode, so translations then pass MHz
                // through unchanged.
                pMode = ClockBufferModeStatusReference_HaswellDtoS.ModeDecreaseBaseClock;
            }
        }

        /// <summary>
        /// Converts MHz into ICC Hz. For example, 100 MHz in the 1.33 mode gives 100 / 1.33 × 1e6,
        /// which is about 75187970 Hz. On chipsets other than H97, dTemp stays 0 and the result is
        /// always 0 Hz.
        /// </summary>
        private uint TranslateClockSetting(float sourceClockValue)
        {
            // Locals.
            uint clockSetting = 0;
            double dTemp = 0d;
            double mhzClock = 0d;

            // Check condition.
            if (sourceClockValue == 0) { return clockSetting; }

            if (this.Chipset == SeriesChipsets.Intel_H97Series)
            {
                switch (this.ClockBufferMode)
                {
                    case ClockBufferModeStatusReference_HaswellDtoS.ModeDramaticallyDecreaseBaseClock:
                        dTemp = sourceClockValue / 1.33d; break;
                    case ClockBufferModeStatusReference_HaswellDtoS.ModeDramaticallyIncreaseBaseClock:
                        dTemp = sourceClockValue / 0.80d; break;
                    case ClockBufferModeStatusReference_HaswellDtoS.ModeDecreaseBaseClock:
                    default:
                        dTemp = sourceClockValue; break;
                }
            }

            mhzClock = dTemp * 1000000d;
            // Convert.ToUInt32 rounds half to even and throws OverflowException for values above
            // about 4294 MHz or below zero.
            clockSetting = Convert.ToUInt32(mhzClock);

            return clockSetting;
        }

        /// <summary>
        /// Reverse of the MHz-to-Hz overload, but rounding happens before the mode scaling, so the
        /// result can have more than 2 decimals. For example, 75.19 × 1.33 is about 100.0027.
        /// </summary>
        private float TranslateClockSetting(uint sourceClockValue)
        {
            // Locals.
            float clockSetting = 0;
            double dTemp1 = 0d;
            double dTemp2 = 0d;
            double dTemp3 = 0d;

            double dTemp4 = 0d;

            // Check condition.
            if (sourceClockValue == 0) { return clockSetting; }

            // Normalize.
            dTemp4 = Convert.ToSingle(sourceClockValue);
            // Source Hz is passed through float first, which keeps only about 7 significant
            // digits.
            dTemp1 = dTemp4 / 1000000d;
            // Notice : System.Math.Round(float, int) round to Nearest even number. Not always to larger number.
            dTemp2 = (float)Math.Round(dTemp1, 2, MidpointRounding.AwayFromZero);

            // Only H97 fills dTemp3. Every other chipset returns 0.
            if (this.Chipset == SeriesChipsets.Intel_H97Series)
            {
                switch (this.ClockBufferMode)
                {
                    case ClockBufferModeStatusReference_HaswellDtoS.ModeDramaticallyDecreaseBaseClock:
                        dTemp3 = dTemp2 * 1.33d; break;
                    case ClockBufferModeStatusReference_HaswellDtoS.ModeDramaticallyIncreaseBaseClock:
                        dTemp3 = dTemp2 * 0.80d; break;
                    case ClockBufferModeStatusReference_HaswellDtoS.ModeDecreaseBaseClock:
                    default:
                        dTemp3 = dTemp2; break;
                }
            }

            // Do convert.
            clockSetting = Convert.ToSingle(dTemp3);

            return clockSetting;
        }

        /// <summary>
        /// Check base clock frequency if it will cause swithch up standard CPU.
        /// </summary>
        /// <param name="clockValue">New Base clock value in MHz</param>
        /// <returns>Ture : Enalbe switch up ; False : Disable switch up</returns>
        private bool CheckBclkFrequencyWithIccHandle(float clockValue)
        {
            // Locals.
            bool bRet = false;
            // Not called in this class. The routing in SetBaseClock uses the setup table check
            // instead.
            float fBaseClock = 0;
            IccBaseClockRanges oBaseClockRange;
            IntelCpuRatio cpuRatio;
            float fClockDiff = 0f;
            bool bBuffer = false;
            bool bShiftFrequency = false;

            if (!this.Support) { return bRet; }
            if (this.IsClockDisabled) { return bRet; }

            cpuRatio = new IntelCpuRatio();

            // Retrieve cefual status.
            this.RetrieveBaseClock(out fBaseClock, out oBaseClockRange);

            fClockDiff = (float)Math.Abs(clockValue - fBaseClock);

            // Band ±3 around 100, 125, 166 and 250 MHz. A shift is flagged only when the current
            // clock is at or beyond the neighbouring band's edge. Values outside all four bands
            // never flag.
            if ((clockValue >= 97) && (clockValue <= 103)) // 100 +/- 3
            { if (fBaseClock >= 122) { bShiftFrequency = true; } }
            else if ((clockValue >= 122) && (clockValue <= 128)) // 125 +/- 3
            { if ((fBaseClock <= 103) || (fBaseClock >= 163)) { bShiftFrequency = true; } } //shift up and shift down
            else if ((clockValue >= 163) && (clockValue <= 169)) // 166 +/- 3
            { if ((fBaseClock <= 128) || (fBaseClock >= 247)) { bShiftFrequency = true; } } //shift up and shift down
            else if ((clockValue >= 247) && (clockValue <= 253)) // 250 +/- 3
            { if (fBaseClock <= 169) { bShiftFrequency = true; } } //only shift up

            // Proceed additionally check.
            bBuffer = (cpuRatio.FlexRatio == (uint)ProcessorRatioSetting.PROCESSOR_MULTIPLIER);

            // All three conditions are required: at least 3 MHz of change, a band crossing, and
            // the flex ratio equal to the default multiplier setting.
            bRet = ((fClockDiff >= 3f) && bShiftFrequency && bBuffer);

            return bRet;
        }

        /// <summary>
        /// Check base clock frequency if it will cause swithch up standard CPU.
        /// </summary>
        /// <param name="clockValue">New Base clock value in MHz</param>
        /// <returns>Ture : Enalbe switch up ; False : Disable switch up</returns>
        private bool CheckBclkFrequencyWithEasySetupTabele(float clockValue)
        {
            // Locals.
            bool bWarning = false;
            // Both values are in MHz after dividing by the table precision.
            float fClockSet = 0f, fDiff = 0f;

            try
            {
                // Retrieve cefual status.
                RetrieveBaseClockInEasySetupTable(out fClockSet);
                fDiff = Math.Abs(fClockSet - clockValue);

                // A difference of exactly 3 MHz is not a warning. The Skylake classes use more
                // than 5 MHz.
                bWarning = (fDiff > 3f);
            }
            catch
            {
                // Any failure, including an empty ValueRanges, means "no warning", so
                // SetBaseClock then takes the live ICC path.
                bWarning = false;
            }

            return bWarning;
        }

        /// <summary>
        /// Updating BCLK information in EasySetup.
        /// </summary>
        private void UpdateBaseClockInEasySetupTable(float clockValue, out bool bRebootSystem)
        {
            // Locals.
            List<TuningConfigData> lstBclkConfig = new List<TuningConfigData>();
            // Holds exactly one entry, built from the first BCLK record returned by GetData.
            List<SaveTunningConfigData> lstBclkConfigToSave = new List<SaveTunningConfigData>();

            uint uiValue = 0;

            // Check control properties.
            if (this.m_easySetupMgr == null) { this.m_easySetupMgr = new EasySetupTable(); }

            // Do updates.
            try
            {
                bRebootSystem = false;

                this.m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref lstBclkConfig);

                // Table units are hundredths of a MHz, plus one. For example, 100.00 MHz becomes
                // 10000, then 10001. Convert.ToUInt32 rounds half to even.
                uiValue = Convert.ToUInt32(clockValue * 100);
                uiValue += 1;

                // Throws ArgumentOutOfRangeException if GetData returns no BCLK entries. That
                // exception reaches SetBaseClock.
                TuningConfigData tcTemp = lstBclkConfig[0];
                SaveTunningConfigData stcTemp = new SaveTunningConfigData();
                stcTemp.ApplicationId = tcTemp.ApplicationId;
                stcTemp.CurrentValue = uiValue;
                stcTemp.IsEditable = tcTemp.IsEditable;
                stcTemp.Type = tcTemp.Type;
                lstBclkConfigToSave.Add(stcTemp);

                this.m_easySetupMgr.SetData(EasySetupControlTypes.BCLK, ref lstBclkConfigToSave);

                // Set only after SetData returns without throwing.
                bRebootSystem = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieve BCLK information in EasySetup.
        /// </summary>
        private void RetrieveBaseClockInEasySetupTable(out float clockValue)
        {
            // Locals.
            TuningConfigData tcfg;
            float fClockCurrentMINT_32, fPrecision, fClockCurrentActual;

            // Assign temporary data.
            clockValue = 0f;

            // Check control properties.
            if (this.m_easySetupMgr == null) { this.m_easySetupMgr = new EasySetupTable(); }

            try
            {
                this.m_easySetupMgr.GetBaseClock(out tcfg);

                // A stored value of 0 means unset, so the table default is used instead.
                fClockCurrentMINT_32 = (tcfg.CurrentValue > 0) ? tcfg.CurrentValue : tcfg.DefaultValue;
                fPrecision = tcfg.ValueRanges[0].Precision;
                // Precision acts as a divisor. For example, 10001 with a precision of 100 gives
                // 100.01. A precision of 0 gives infinity or NaN, which makes the checker warn or
                // not in unclear ways.
                fClockCurrentActual = fClockCurrentMINT_32 / fPrecision;

                clockValue = fClockCurrentActual;
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
