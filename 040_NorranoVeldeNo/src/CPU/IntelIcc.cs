using Norrano.ComputerSystemHardware.Mainboard;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Norrano.NativeAPI;
using Norrano.EasyFunctions;
using Norrano.VeldeNo.Service;
using Norrano.VeldeNo.Mainboard;

namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// CPU BCLK clock control class.
    /// </summary>
    class IntelIcc : IccBase, IDisposable
    {
        protected IXTELIO_ICC_LIB_VERSION m_libVersion;     // ICC lib version.
        protected IntPtr m_iccProxyClockMgr;            // ICC proxy instance.

        protected const UInt32 MSR_PCIE_PLL_RATIO = 0x62E;  // PCIe PLL ratio.
        private const Single VAL_DEFFERENTIAL = 0.24F;     // ICC2707 default high/low side.
        private Int32 ClockBuffer_Mode;                     // Only for Z87, Ver 0: 53.33MHz, Ver 1: 71.11MHz, Ver2: 88.89(100)MHz.
        protected SeriesChipsets scInfo;

        // P/Invoke IXTELIO_ICC_API
        [DllImport("IntelIccLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        protected static extern IntPtr CreateInstance();

        [DllImport("IntelIccLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        protected static extern void DisposeInstance(IntPtr pInstance);

        [DllImport("IntelIccLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        protected static extern Boolean IsSupport(IntPtr pInstance);

        [DllImport("IntelIccLib.dll", CallingConvention = CallingConvention.Cdecl)]
        protected static extern IXTELIO_ICC_LIB_STATUS GetInfo(IntPtr pInstance, out IXTELIO_ICC_LIB_VERSION version, out byte clockCount);

        [DllImport("IntelIccLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        protected static extern IXTELIO_ICC_LIB_STATUS GetBclkFrequency(IntPtr pInstance, out UInt32 baseClockFrequency);

        [DllImport("IntelIccLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        protected static extern IXTELIO_ICC_LIB_STATUS SetBclkFrequency(IntPtr pInstance, UInt32 baseClockFrequency);       

        [DllImport("IntelIccLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        protected static extern IXTELIO_ICC_LIB_STATUS GetBclkClockRange(IntPtr pInstance, out IXTELIO_ICC_CLOCK_RANGES clockRange);

        [DllImport("IntelIccLib.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true)]
        protected static extern IXTELIO_ICC_LIB_STATUS GetBclkDefaultBootSettings(IntPtr pInstance, out IXTELIO_ICC_CLOCK_SETTINGS pClockSettings);

        /// <summary>
        /// Initializes a new instance of the <see cref="IntelIcc"/> class.
        /// </summary>
        public IntelIcc()
        {
            Byte maxCLockIndex = 0;
            IXTELIO_ICC_LIB_STATUS lib_Result = IXTELIO_ICC_LIB_STATUS.IXTELIO_ICC_LIB_STATUS_SUCCESS;
            Boolean isBCLKRatio_Support = false;

            try
            {
                // If GetInfo fails, the constructor returns early with Support unset. The instance
                // from CreateInstance is still held and is released by Dispose or the finalizer.
                m_iccProxyClockMgr = CreateInstance();

                lib_Result = GetInfo(m_iccProxyClockMgr, out m_libVersion, out maxCLockIndex);
                if (lib_Result != IXTELIO_ICC_LIB_STATUS.IXTELIO_ICC_LIB_STATUS_SUCCESS)
                {
                    // No Support
                    return;               
                }
                else
                {
                    Support = true;
                    IsClockDisabled = false;
                    ClockCount = maxCLockIndex;

                    scInfo = SeriesChipsets.Unknow;
                    Norrano.ComputerSystemHardware.Mainboard.Motherboard.GetSeriesChipsets(ref scInfo);

                    // ClockBuffer_Mode is read only on Z87 when the ratio check passes. Everywhere
                    // else it stays 0, and the read and write paths then apply no scaling.
                    isBCLKRatio_Support = CheckBCLKRatio_Support();

                    if (scInfo == SeriesChipsets.Intel_Z87Series)
                    {
                        if(isBCLKRatio_Support)
                        {
                            // Z87 support
                            RetrieveClockBuffer_Mode();
                        }                        
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Disposes this instance instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes ICC instance.
        /// </summary>
        protected virtual void Dispose(Boolean bDisposing)
        {
            // If there is unmanaged code we would like to clean them up.
            if (m_iccProxyClockMgr != IntPtr.Zero)
            {
                // The handle is zeroed after release so that a later Dispose or the finalizer does
                // not release it twice.
                DisposeInstance(m_iccProxyClockMgr);
                m_iccProxyClockMgr = IntPtr.Zero;
            }

            // This object will be cleaned by CLR when destruction, so, we
            // do NOT need to do it again.
            if (bDisposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~IntelIcc()
        {
            Dispose(false);
        }

        /// <summary>
        /// Retrives current base clock value.
        /// </summary>
        /// <param name="pClockValue">The base clock value.</param>
        /// <param name="pClockRange">The base clock range (min/max).</param>
        public override void GetCurrentBaseClock(out Single pClockValue, out IXTELIO_ICC_BASE_CLOCK_RANGES pClockRange)
        {
            // Unsupported platforms get NotSupportedException before any native call is made.
            if (!this.Support)
            {
                throw new NotSupportedException();
            }

            try
            {
                RetrieveCurrentBaseClock(out pClockValue, out pClockRange);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Updates current base clock value.
        /// </summary>
        /// <param name="clockValue">The target base clock value to be set.</param>
        public override void SetCurrentBaseClock(Single clockValue, out Boolean bRebootSystem)
        {
            // bRebootSystem is always false in this class.
            bRebootSystem = false;
            if (!this.Support)
            {
                throw new NotSupportedException();
            }

            // This flag automatically set "true" when motherboard does not support ICC(but detected yet).
            if (this.IsClockDisabled)
            {
                return;
            }

            try
            {
                UpdateCurrentBaseClock(clockValue);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Checks whether the target base clock will causes system instability.
        /// </summary>
        /// <param name="clockValue">The target base clock value.</param>
        /// <returns>
        /// True means cause system instability.
        /// False means does not cause system instability.
        /// </returns>
        public override bool IsCauseSystemInstability(Single clockValue)
        {
            /// Intel platform does not support this feature, we have to return false.
            /// It means doesn’t cause system instability.
            return false;
        }

        /// <summary>
        /// Checks whether the target base clock needs a promoted voltage.
        /// </summary>
        /// <param name="clockValue">The target base clock value.</param>
        /// <returns>
        /// True means needs a promoted voltage.
        /// False means not needs a promoted voltage.
        /// </returns>
        public override bool IsRequireIncreaseDdrVoltage(Single clockValue)
        {
            /// Intel platform does not support this feature, we have to return false.
            /// It means doesn’t needs a promoted voltage.
            return false;
        }

        /// <summary>
        /// Updates current base clock value to lib.
        /// </summary>
        /// <param name="clockValue">The target base clock value to be set.</param>
        protected virtual void UpdateCurrentBaseClock(Single clockValue)
        {
            IXTELIO_ICC_LIB_STATUS lib_Result = IXTELIO_ICC_LIB_STATUS.IXTELIO_ICC_LIB_STATUS_SUCCESS;
            UInt32 clockFrequency = 0;

            // A zero clock is rejected before any native call is made.
            if (clockValue == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                if (scInfo == SeriesChipsets.Intel_Z87Series)
                {
                    // Z87 buffer scaling: mode 1 divides by 1.33 and mode 2 by 0.8, so a requested
                    // 100 MHz is sent as about 75.19 or as 125. Mode 0 leaves the value unchanged.
                    switch (ClockBuffer_Mode)
                    {
                        case 1:
                            clockValue /= 1.33F;
                            break;

                        case 2:
                            clockValue /= 0.8F;
                            break;
                    }
                }

                // Convert.ToUInt32 rounds to the nearest integer, with halves going to even. It
                // throws OverflowException for negative results.
                clockFrequency = Convert.ToUInt32(clockValue * VAL_MEGA);

                lib_Result = SetBclkFrequency(m_iccProxyClockMgr, clockFrequency);
                if (lib_Result != IXTELIO_ICC_LIB_STATUS.IXTELIO_ICC_LIB_STATUS_SUCCESS)
                {
                    throw new InvalidOperationException(lib_Result.ToString());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves current base clock value from lib.
        /// </summary>
        /// <param name="pClockValue">The base clock value.</param>
        /// <param name="pClockRange">The base clock range (min/max).</param>
        protected virtual void RetrieveCurrentBaseClock(out Single pClockValue, out IXTELIO_ICC_BASE_CLOCK_RANGES pClockRange)
        {
            IXTELIO_ICC_LIB_STATUS lib_Result = IXTELIO_ICC_LIB_STATUS.IXTELIO_ICC_LIB_STATUS_SUCCESS;
            IXTELIO_ICC_CLOCK_RANGES clockRanges;
            UInt32 clockFrequency = 0;
            Single clockValue = 0.0f;

            // All outputs are zeroed first, so any field skipped below, such as a zero minimum,
            // reads as 0.
            pClockValue = 0.0F;
            pClockRange.FrequencyDefault = 0.0F;
            pClockRange.FrequencyMax = 0.0F;
            pClockRange.FrequencyMin = 0.0F;
            pClockRange.Precision = 0;
            pClockRange.StepSize = 0.0F;

            try
            {
                // Clock count not known yet, query the lib again.
                if (ClockCount == 0)
                {
                    Byte clockCount = 0;

                    GetInfo(m_iccProxyClockMgr, out m_libVersion, out clockCount);

                    ClockCount = clockCount;
                }

                IXTELIO_ICC_CLOCK_SETTINGS pClockSettings;
                // The boot default is read first. If it fails, the whole read is aborted before
                // the current clock is fetched.
                lib_Result = GetBclkDefaultBootSettings(m_iccProxyClockMgr, out pClockSettings);

                if (lib_Result != IXTELIO_ICC_LIB_STATUS.IXTELIO_ICC_LIB_STATUS_SUCCESS)
                {
                    throw new InvalidOperationException(lib_Result.ToString());
                }

                // Current CPU Bclk Frequency.
                lib_Result = GetBclkFrequency(m_iccProxyClockMgr, out clockFrequency);
                if (lib_Result != IXTELIO_ICC_LIB_STATUS.IXTELIO_ICC_LIB_STATUS_SUCCESS)
                {
                    throw new InvalidOperationException(lib_Result.ToString());
                }

                // Convert the item to 2 decimal places.
                clockValue = clockFrequency / VAL_MEGA;
                // Rounding to two places happens before the Z87 scaling, so a scaled value can
                // carry more digits. For example, 75.19 * 1.33 = 100.0027.
                pClockValue = (Single)(Math.Round(clockValue, 2, MidpointRounding.AwayFromZero));

                if (scInfo == SeriesChipsets.Intel_Z87Series)
                {
                    // Only the current value is scaled. The range and default below are reported
                    // as the lib returns them.
                    switch (ClockBuffer_Mode)
                    {
                        case 1:
                            pClockValue = pClockValue * 1.33F;
                            break;

                        case 2:
                            pClockValue = pClockValue * 0.8F;
                            break;
                    }
                }

                // CPU BCLK Range (Min/Max)
                lib_Result = GetBclkClockRange(m_iccProxyClockMgr, out clockRanges);
                if (lib_Result != IXTELIO_ICC_LIB_STATUS.IXTELIO_ICC_LIB_STATUS_SUCCESS)
                {
                    throw new InvalidOperationException(lib_Result.ToString());
                }

                // Haswell BIOS issue, if our desktop support bcl ICC function but CPU with no unlock feature.
                // Then, lib will return invaild MAX/MIN frequency. Force to a default value( 100000000 = 100 MHz)
                // for default / min / max.
                if (clockRanges.FrequencyMax < clockRanges.FrequencyMin || clockRanges.FrequencyMin > clockRanges.FrequencyMax)
                {
                    // A pair with min equal to max passes through unchanged; only an inverted pair
                    // is replaced. The boot default is overwritten with the same value.
                    pClockSettings.Frequency = clockRanges.FrequencyMax = clockRanges.FrequencyMin = 100000000;
                }

                // A zero from the lib leaves the matching output at 0.
                if (clockRanges.FrequencyMax > 0)
                {
                    pClockRange.FrequencyMax = (Single)(Math.Round(clockRanges.FrequencyMax / VAL_MEGA, 2, MidpointRounding.AwayFromZero));
                }

                // Convert the item to 2 decimal places.
                if (clockRanges.FrequencyMin > 0)
                {
                    pClockRange.FrequencyMin = (Single)(Math.Round(clockRanges.FrequencyMin / VAL_MEGA, 2, MidpointRounding.AwayFromZero));
                }

                // Convert the item to 2 decimal places.
                if (pClockSettings.Frequency > 0)
                {
                    pClockRange.FrequencyDefault = (Single)(Math.Round(pClockSettings.Frequency / VAL_MEGA, 2, MidpointRounding.AwayFromZero));
                }

                pClockRange.Precision = 2; // default is 2.
                pClockRange.StepSize = 0.01f; // CPU BCLK adjust step.
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Determines support bclk clock ratio on this platform, Ex:Intel Z87 Series, Intel X99 Series, Intel Z97 Series.
        /// </summary>
        /// <returns>
        /// if bclk ratio is supported on this paltform return true, otherwise return false.
        /// </returns>
        private Boolean CheckBCLKRatio_Support()
        {
            UInt32 dwPciRead = 0;
            Boolean bSupport = false;

            try
            {
                // This is a PCI configuration access: the address goes to port 0xCF8 and the
                // selected dword is read from 0xCFC. Keep the two steps in order and adjacent,
                // because another write to 0xCF8 in between changes which register is read.
                NativeYccMethods.gb_outpd(0x0CF8, 0x800000E4);
                dwPciRead = NativeYccMethods.gb_inpd(0x0CFC);
                // Bit 18 (0x00040000) clear means the ratio is supported; set means it is not.
                if ((dwPciRead & 0x00040000) == 0)
                {
                    bSupport = true;
                }
                else
                {
                    bSupport = false;
                }

                return bSupport;
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        /// <summary>
        /// Determines clock buffer mode status, Ex:Intel Z87 Series.
        /// Only for Z87, Ver0:53.33MHz, Ver1:71.11MHz, Ver2:88.89(100)MHz.
        /// </summary>
        private void RetrieveClockBuffer_Mode()
        {
            UInt64 qwValueRead = 0;
            UInt64 u4MaxClk = 0;
            UInt64 dwPciRead = 0;
            UInt64 u4ClkBufMode = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_PCIE_PLL_RATIO, out qwValueRead);
                // Both sides compare only their low two bits.
                u4MaxClk = qwValueRead & 0x00000003;

                NativeYccMethods.gb_outpd(0x0CF8, 0x8000AFA0);

                dwPciRead = NativeYccMethods.gb_inpd(0x0CFC);
                u4ClkBufMode = dwPciRead & 0x00000003;

                // Equal values give mode 0, a higher MSR value gives 1, and a lower one gives 2.
                // Example: MSR 2 against PCI 1 gives mode 1. The three branches cover every case,
                // so a mode is always set.
                if (u4MaxClk == u4ClkBufMode)
                {
                    ClockBuffer_Mode = 0;  // Mode 0 (Normal Mode)
                }
                else if (u4MaxClk > u4ClkBufMode)
                {
                    ClockBuffer_Mode = 1;  // Mode 1 (Full-speed Mode)
                }
                else if (u4MaxClk < u4ClkBufMode)
                {
                    ClockBuffer_Mode = 2;    // Mode 2 (Half-speed Mode, under Desktop LGA1150 only)
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
