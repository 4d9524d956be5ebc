/*
 * Reads the current frequency of Skylake integrated graphics from MMIO registers. The constructor
 * derives the MMIO base, using the base class's RetrieveMmioBaseAddress here, and enables the
 * object only if that base is nonzero and a display controller check passes. GetFrequency then
 * maps the performance status register at base + 0x5948, takes out its ratio fields, and converts
 * the unslice ratio to a frequency.
 */
using System;
using System.Management;

using Norrano.Processor.Intel.Core;
using Norrano.Processor.Intel.CoreX;
using Norrano.Processor.Intel.Celeron;
using Norrano.Processor.Intel.Xeon;
using Norrano.Win32.YCC;
using Norrano.Utilities;

namespace Norrano.ComputerSystemHardware.Processor.Intel.Graphics
{
    public class IntelSkylakeGraphics : IntelIntegratedGraphicsBase
    {
        #region Construct and Destruct
        public IntelSkylakeGraphics()
        {
            UInt32 mmioBaseAddress = 0;

            this.IsEnable = false;
            this.MMIOBaseAddress = 0;

            this.RetrieveMmioBaseAddress(out mmioBaseAddress);
            // With no MMIO base, IsEnable stays false, and GetFrequency then always returns 0.
            if (mmioBaseAddress == 0)
            {
                return;
            }

            this.MMIOBaseAddress = mmioBaseAddress;
            // The controller check runs with the fixed arguments 0, 2, 0 and 32902.
            this.IsEnable = this.CheckDisplayControllerExist(0, 2, 0, 32902);
        }
        #endregion

        #region IIntegratedGraphicsBase access methods
        /// <summary>
        /// Returns 0 when the object is disabled, when the ratio is zero, or when reading throws.
        /// Otherwise the result is the unslice ratio times 50 divided by 3.
        /// </summary>
        public override void GetFrequency(out float pCurrentFrequency)
        {
            int rpStateVoltage = 0;
            int rpStateRatioUnslice = 0;
            int rpStateRatioSlice = 0;

            pCurrentFrequency = (float)0;

            if (!this.IsEnable)
            {
                return;
            }

            try
            {
                this.RetrievePerformanceStatus(out rpStateVoltage, out rpStateRatioUnslice, out rpStateRatioSlice);
                if (rpStateRatioUnslice == 0)
                {
                    return;
                }

                // The division is done on integers before the cast, so the fraction is dropped. A
                // ratio of 22 gives 1100 / 3 = 366, not 366.67.
                pCurrentFrequency = (float)((rpStateRatioUnslice * 50) / 3);
            }
            catch
            {
                pCurrentFrequency = 0;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Maps the dword at MMIO base + 0xE4 and reports whether its bit 12 is set. It returns
        /// false for a zero base, a failed mapping, or an exception.
        /// </summary>
        private bool CheckEnable4IntegratedGPU()
        {
            bool isEnabled = false;
            IntPtr deviceAddress = IntPtr.Zero;
            UInt32 memorySize = 0x100;

            UInt32 physicalAddress = 0;
            UInt32 gGpuVddrCtl = 0;

            UInt64 virtualAddress = 0;
            bool isMappingError = false;

            if (this.MMIOBaseAddress == 0)
            {
                return isEnabled;
            }

            physicalAddress = (UInt32)(this.MMIOBaseAddress + 0xE4);

            try
            {
                deviceAddress = NativeYccMethodWrapper.MapMem(physicalAddress, memorySize);
                virtualAddress = (UInt64)deviceAddress.ToInt64();
                if (virtualAddress == 0)
                {
                    return isEnabled;
                }

                unsafe
                {
                    UInt32* pData = (UInt32*)virtualAddress;
                    gGpuVddrCtl = *pData;
                }
            }
            catch
            {
                isMappingError = true;
                isEnabled = false;
            }
            finally
            {
                if (deviceAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(deviceAddress, memorySize);
                }
            }

            // The bit is tested only after a successful read; an exception leaves the result
            // false.
            if (!isMappingError)
            {
                isEnabled = BitHelper.IsBitSet(gGpuVddrCtl, 12);
            }

            return isEnabled;
        }

        /// <summary>
        /// Maps the status dword at MMIO base + 0x5948 and takes out three fields with
        /// BitHelper.GetBits, using the offsets and widths shown. It returns false if the base is
        /// zero or the mapping fails.
        /// </summary>
        private bool RetrievePerformanceStatus(out int pRpStateVoltage,
                                               out int pRpStateRatioUnslice,
                                               out int pRpStateRatioSlice)
        {
            bool isFound = false;
            UInt32 pciAdderss = 0;
            IntPtr deviceAddress = IntPtr.Zero;
            UInt32 memorySize = 0x100;

            UInt32 GT_PERF_STATUS = 0;

            Int64 RpStateVolatage = 0;
            Int64 RpStateRatioUnslice = 0;
            Int64 RpStateRatioSlice = 0;

            pRpStateVoltage = 0;
            pRpStateRatioUnslice = 0;
            pRpStateRatioSlice = 0;

            if (this.MMIOBaseAddress == 0)
            {
                return isFound;
            }

            pciAdderss = (UInt32)(this.MMIOBaseAddress + 0x5948);
            try
            {
                deviceAddress = NativeYccMethodWrapper.MapMem(pciAdderss, memorySize);
                if (deviceAddress == IntPtr.Zero)
                {
                    return isFound;
                }

                unsafe
                {
                    UInt32* p32 = (UInt32*)deviceAddress.ToPointer();

                    GT_PERF_STATUS = (UInt32)(*p32);

                    // Unmapping right after the read and then zeroing deviceAddress keeps the
                    // finally block from unmapping the same region a second time.
                    NativeYccMethodWrapper.UnMapMem(deviceAddress, memorySize);
                    deviceAddress = IntPtr.Zero;
                    deviceAddress = IntPtr.Zero;

                    RpStateVolatage = BitHelper.GetBits(GT_PERF_STATUS, 1, 8);

                    RpStateRatioUnslice = BitHelper.GetBits(GT_PERF_STATUS, 9, 9);
                    RpStateRatioSlice = BitHelper.GetBits(GT_PERF_STATUS, 18, 8);

                    pRpStateVoltage = Convert.ToInt32(RpStateVolatage);
                    pRpStateRatioUnslice = Convert.ToInt32(RpStateRatioUnslice);
                    pRpStateRatioSlice = Convert.ToInt32(RpStateRatioSlice);

                    isFound = true;
                }
            }
            catch
            {
                isFound = false;
            }
            finally
            {
                if (deviceAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(deviceAddress, memorySize);
                }
            }

            return isFound;
        }
        #endregion
    }
}
