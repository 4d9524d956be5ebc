/*
 * Wraps the native Ryzen library's processor queries and the graphics-clock setter, so that the
 * native calls are made only in a 64-bit process. Each wrapper tests IntPtr.Size and then either
 * forwards to NativeAmdRyzenMasterX64Methods or returns a failure status without calling native
 * code. The two min/max/step methods copy the caller's struct into an unmanaged block, pass the
 * pointer to native code, and read the block back. They then merge selected fields into the ref
 * argument and free the block.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.Win32.Processor.Amd
{
    #region AMD Ryzen Master Library Native Methods

    /// <summary>
    /// Every member is static and keeps no state, so the calls need no set order and no instance.
    /// </summary>
    [Serializable]
    public class NativeAmdRyzenMasterMethods
    {
        /// <summary>
        /// C# wrapper for C++ function
        /// check if support the processor
        /// </summary>
        public static bool IsSupportedProcessor()
        {
            bool bSucc = false;
            // IntPtr.Size is 8 only in a 64-bit process, and only the 64-bit library is bound, so
            // a 32-bit process gets false here without loading it.
            if (IntPtr.Size == 8)
            {
                bSucc = NativeAmdRyzenMasterX64Methods.IsSupportedProcessor();
            }
            else
            {
                bSucc = false;
            }

            return bSucc;
        }

        /// <summary>
        /// Get CPU base family.
        /// </summary>
        public static int CPUExGetBaseFamily(
            ref ulong puBaseFamily
        )
        {
            int status = 0;

            if (IntPtr.Size == 8)
            {
                status = NativeAmdRyzenMasterX64Methods.CPUExGetBaseFamily(ref puBaseFamily);
            }
            else
            {
                // Without a 64-bit process this returns -1 and leaves puBaseFamily unchanged.
                // Otherwise it returns the native status as it is. The other status-returning
                // wrappers follow the same pattern, except BIOSExGetMinMaxStepBuffer.
                status = -1;
            }

            return status;
        }

        /// <summary>
        /// Get the CPU current frequency.
        /// </summary>
        public static int CPUExGetCurrentFrequency(
            ref double pdFrequency
        )
        {
            int status = 0;

            if (IntPtr.Size == 8)
            {
                status = NativeAmdRyzenMasterX64Methods.CPUExGetCurrentFrequency(ref pdFrequency);
            }
            else
            {
                status = -1;
            }

            return status;
        }

        /// <summary>
        /// Get the CPU current VDDCR_SOC voltage.
        /// </summary>
        public static int CPUExGetVDDCR_SOC(
            ref double pfvoltage
        )
        {
            int status = 0;

            if (IntPtr.Size == 8)
            {
                status = NativeAmdRyzenMasterX64Methods.CPUExGetVDDCR_SOC(ref pfvoltage);
            }
            else
            {
                status = -1;
            }

            return status;
        }

        /// <summary>
        /// Get the CPU current VDDCR_SOC voltage.
        /// </summary>
        public static int CPUExGetVDDCR_SOC(
            ref double pfvoltage,
            ref GARMMinMaxStepInfo psGARMMinMaxStepInfo
        )
        {
            int status = 0;

            // The size comes from the marshalled layout, which includes the inline 100-element
            // uBuffer array, not from the managed struct.
            int iSize = Marshal.SizeOf(typeof(GARMMinMaxStepInfo));
            IntPtr IntPtrsGMMSI = IntPtr.Zero;
            double dVoltage = 0;

            if (IntPtr.Size == 8)
            {
                // The unmanaged block is filled from the caller's struct, so the native side
                // starts from the values the caller passed. fDeleteOld is false because the block
                // is newly allocated.
                IntPtrsGMMSI = Marshal.AllocHGlobal(iSize);
                Marshal.StructureToPtr(psGARMMinMaxStepInfo, IntPtrsGMMSI, false);

                status = NativeAmdRyzenMasterX64Methods.CPUExGetVDDCR_SOCEx(ref dVoltage, IntPtrsGMMSI);

                // pfvoltage is changed only on status 0 with a positive reading, so on failure or
                // a reading of zero the caller's value is kept.
                if ((status == 0) && (dVoltage > 0))
                {
                    // The voltage is rounded to five decimals, for example 1.2345678 becomes
                    // 1.23457.
                    pfvoltage = Math.Round(dVoltage, 5);
                }
            }
            else
            {
                status = -1;
            }

            // In a 32-bit process status is -1 here, so the pointer, still IntPtr.Zero, is never
            // read back.
            if ((status == 0))
            {
                var stepInfo = (GARMMinMaxStepInfo)Marshal.PtrToStructure(
                   IntPtrsGMMSI,
                   typeof(GARMMinMaxStepInfo)
                );

                // A zero uBuffLen means the native side described a range. Min, max and step are
                // copied only when the value is writable and the step is positive, and are each
                // rounded to five decimals.
                if (stepInfo.uBuffLen == 0)
                {
                    if (stepInfo.bIsWritable && stepInfo.fStep > 0)
                    {
                        psGARMMinMaxStepInfo.fMinimum = Math.Round(stepInfo.fMinimum, 5);
                        psGARMMinMaxStepInfo.fMaximum = Math.Round(stepInfo.fMaximum, 5);
                        psGARMMinMaxStepInfo.fStep = Math.Round(stepInfo.fStep, 5);
                    }
                }
                else
                {
                    // A nonzero uBuffLen means a list of discrete values. The loop writes into the
                    // caller's own uBuffer by index, so that array must already hold at least
                    // uBuffLen elements.
                    psGARMMinMaxStepInfo.uBuffLen = stepInfo.uBuffLen;
                    for (int idx = 0; idx < stepInfo.uBuffLen; idx++)
                    {
                        psGARMMinMaxStepInfo.uBuffer[idx] = stepInfo.uBuffer[idx];
                    }
                }

                // The access flags and Reserved are copied on every successful call, whichever
                // form the data took.
                psGARMMinMaxStepInfo.bIsReadable = stepInfo.bIsReadable;
                psGARMMinMaxStepInfo.bIsWritable = stepInfo.bIsWritable;
                psGARMMinMaxStepInfo.Reserved = stepInfo.Reserved;
            }

            // The block is allocated only in the 64-bit branch, so this check skips the free in a
            // 32-bit process.
            if (IntPtrsGMMSI != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(IntPtrsGMMSI);
            }

            return status;
        }

        /// <summary>
        /// Get the CPU GFX frequency.
        /// </summary>
        public static int CPUExGetGfxClock(
            ref uint puCurrentGfxClock
        )
        {
            int status = 0;

            if (IntPtr.Size == 8)
            {
                status = NativeAmdRyzenMasterX64Methods.CPUExGetGfxClock(ref puCurrentGfxClock);
            }
            else
            {
                status = -1;
            }

            return status;
        }

        /// <summary>
        /// Get the CPU GFX frequency.
        /// </summary>
        public static int CPUExGetGfxClock(
            ref uint puCurrentGfxClock,
            ref uint puMinGfxClock,
            ref uint puMaxGfxClock,
            ref uint puStep
        )
        {
            int status = 0;

            if (IntPtr.Size == 8)
            {
                status = NativeAmdRyzenMasterX64Methods.CPUExGetGfxClockEx(
                    ref puCurrentGfxClock,
                    ref puMinGfxClock,
                    ref puMaxGfxClock,
                    ref puStep
                );
            }
            else
            {
                status = -1;
            }

            return status;
        }

        /// <summary>
        /// Set the CPU GFX frequency.
        /// </summary>
        public static int CPUExSetGfxClock(
            uint uGfxClock,
            double fVddcrSocVoltage
        )
        {
            int status = 0;

            if (IntPtr.Size == 8)
            {
                status = NativeAmdRyzenMasterX64Methods.CPUExSetGfxClock(uGfxClock, fVddcrSocVoltage);
            }
            else
            {
                status = -1;
            }

            return status;
        }

        /// <summary>
        /// Getting the CPU GFX Overclocking support.
        /// </summary>
        public static int CPUExIsGfxOverclockingSupported(
            ref bool bStatus
        )
        {
            int status = 0;

            if (IntPtr.Size == 8)
            {
                status = NativeAmdRyzenMasterX64Methods.CPUExIsGfxOverclockingSupported(ref bStatus);
            }
            else
            {
                status = -1;
            }

            return status;
        }

        /// <summary>
        /// Get min, max and step value
        /// </summary>
        public static int BIOSExGetMinMaxStepBuffer(
            int iCommandID,
            ref MinMaxStepInfo psMinMaxStepInfo
        )
        {
            int status = 0;

            int iSize = Marshal.SizeOf(typeof(MinMaxStepInfo));
            IntPtr IntPtrsMMSI = IntPtr.Zero;

            try
            {
                if (IntPtr.Size == 8)
                {
                    IntPtrsMMSI = Marshal.AllocHGlobal(iSize);
                    Marshal.StructureToPtr(psMinMaxStepInfo, IntPtrsMMSI, false);

                    // iCommandID is passed to the native function unchanged; this code gives no
                    // meaning to its values.
                    status = NativeAmdRyzenMasterX64Methods.BIOSExGetMinMaxStepBuffer(iCommandID, IntPtrsMMSI);
                }
                else
                {
                    // This method reports a 32-bit process with status 1, not the -1 used by the
                    // other wrappers.
                    status = 1;
                }

                if (status == 0)
                {
                    var stepInfo = (MinMaxStepInfo)Marshal.PtrToStructure(
                       IntPtrsMMSI,
                       typeof(MinMaxStepInfo)
                    );

                    // The range-or-list merge here matches the GARM variant above, but with
                    // unsigned integers and no rounding.
                    if (stepInfo.uBuffLen == 0)
                    {
                        if (stepInfo.bIsWritable && stepInfo.uStep > 0)
                        {
                            psMinMaxStepInfo.uMin = stepInfo.uMin;
                            psMinMaxStepInfo.uMax = stepInfo.uMax;
                            psMinMaxStepInfo.uStep = stepInfo.uStep;
                        }
                    }
                    else
                    {
                        psMinMaxStepInfo.uBuffLen = stepInfo.uBuffLen;
                        for (int idx = 0; idx < stepInfo.uBuffLen; idx++)
                        {
                            psMinMaxStepInfo.uBuffer[idx] = stepInfo.uBuffer[idx];
                        }
                    }

                    psMinMaxStepInfo.bIsReadable = stepInfo.bIsReadable;
                    psMinMaxStepInfo.bIsWritable = stepInfo.bIsWritable;
                    psMinMaxStepInfo.Reserved = stepInfo.Reserved;
                }
            }
            catch (Exception e)
            {
                // Exceptions are written to the console and swallowed; the caller gets a nonzero
                // status instead of success. The finally block frees the unmanaged block either
                // way.
                Console.WriteLine(e);
                // A native failure status is kept as it is. Only an exception after a zero status
                // is turned into 1.
                if (status == 0)
                {
                    status = 1;
                }
            }
            finally
            {
                if (IntPtrsMMSI != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(IntPtrsMMSI);
                }
            }

            return status;
        }
    }
    #endregion
}
