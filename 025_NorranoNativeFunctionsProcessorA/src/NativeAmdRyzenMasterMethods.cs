/*
 * Wraps the 64-bit native entry points. Each method checks IntPtr.Size == 8 and forwards the call,
 * or returns a failure code without touching the library when the process is 32-bit. The two
 * struct-based methods copy the caller's struct into an unmanaged block and let the native call
 * fill it. On success they read the block back, copy selected fields into the caller's ref struct,
 * and free the block. Most methods report a 32-bit process as -1, but BIOSExGetMinMaxStepBuffer
 * reports it as 1.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.NativeFunctions.Processor.Amd
{
    [Serializable]
    public class NativeAmdRyzenMasterMethods
    {
        /// <summary>
        /// In a 32-bit process the x64 library is never loaded, so the method answers false.
        /// </summary>
        public static bool IsSupportedProcessor()
        {
            bool bRet = false;

            if (IntPtr.Size == 8)
            {
                bRet = NativeAmdRyzenMasterX64Methods.IsSupportedProcessor();
            }
            else
            {
                bRet = false;
            }

            return bRet;
        }

        public static int CPUExGetBaseFamily(ref ulong puBaseFamily)
        {
            int iRet = 0;

            if (IntPtr.Size == 8)
            {
                iRet = NativeAmdRyzenMasterX64Methods.CPUExGetBaseFamily(ref puBaseFamily);
            }
            else
            {
                iRet = -1;
            }

            return iRet;
        }

        public static int CPUExGetVDDCR_SOC(ref double pfvoltage)
        {
            int iRet = 0;

            if (IntPtr.Size == 8)
            {
                iRet = NativeAmdRyzenMasterX64Methods.CPUExGetVDDCR_SOC(ref pfvoltage);
            }
            else
            {
                iRet = -1;
            }

            return iRet;
        }

        public static int CPUExGetVDDCR_SOC(ref double pfvoltage, ref GARMMinMaxStepInfo psGARMMinMaxStepInfo)
        {
            int iRet = 0;
            // The size includes the 100-element buffer, because ByValArray lays it out inline in
            // the struct.
            int structSize = Marshal.SizeOf(typeof(GARMMinMaxStepInfo));
            IntPtr unmanagedArray = IntPtr.Zero;

            if (IntPtr.Size == 8)
            {
                unmanagedArray = Marshal.AllocHGlobal(structSize);
                // The caller's current values are written into the block before the call; false is
                // passed because freshly allocated memory holds no earlier structure to free.
                Marshal.StructureToPtr(psGARMMinMaxStepInfo, unmanagedArray, false);
                iRet = NativeAmdRyzenMasterX64Methods.CPUExGetVDDCR_SOCEx(ref pfvoltage, unmanagedArray);
            }
            else
            {
                iRet = -1;
            }

            // On the 32-bit path iRet is -1, so the still-zero pointer is never read back.
            if (iRet == 0)
            {
                GARMMinMaxStepInfo sGARMMinMaxStepInfo = (GARMMinMaxStepInfo)Marshal.PtrToStructure(unmanagedArray, typeof(GARMMinMaxStepInfo));

                // When no buffer entries come back, the range is taken only if it is writable with
                // a positive step; otherwise the caller's minimum, maximum and step stay as passed
                // in.
                if (sGARMMinMaxStepInfo.uBuffLen == 0)
                {
                    if (sGARMMinMaxStepInfo.bIsWritable && sGARMMinMaxStepInfo.fStep > 0.0)
                    {
                        // Rounding to five decimals trims marshaled noise; for example
                        // 1.1000000001 becomes 1.1.
                        psGARMMinMaxStepInfo.fMinimum = Math.Round(sGARMMinMaxStepInfo.fMinimum, 5);
                        psGARMMinMaxStepInfo.fMaximum = Math.Round(sGARMMinMaxStepInfo.fMaximum, 5);
                        psGARMMinMaxStepInfo.fStep = Math.Round(sGARMMinMaxStepInfo.fStep, 5);
                    }
                }
                else
                {
                    // When entries do come back, the minimum, maximum and step stay untouched. The
                    // entries are copied one by one into the caller's array, which must already
                    // hold at least uBuffLen elements.
                    psGARMMinMaxStepInfo.uBuffLen = sGARMMinMaxStepInfo.uBuffLen;

                    for (int i = 0; i < sGARMMinMaxStepInfo.uBuffLen; i++)
                    {
                        psGARMMinMaxStepInfo.uBuffer[i] = sGARMMinMaxStepInfo.uBuffer[i];
                    }
                }

                // The flags and Reserved are copied on every success, whichever branch ran.
                psGARMMinMaxStepInfo.bIsReadable = sGARMMinMaxStepInfo.bIsReadable;
                psGARMMinMaxStepInfo.bIsWritable = sGARMMinMaxStepInfo.bIsWritable;
                psGARMMinMaxStepInfo.Reserved = sGARMMinMaxStepInfo.Reserved;
            }

            // Only the 64-bit path allocates, so on 32-bit there is nothing to free.
            if (unmanagedArray != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(unmanagedArray);
            }

            return iRet;
        }

        public static int CPUExGetGfxClock(ref uint puCurrentGfxClock)
        {
            int iRet = 0;

            if (IntPtr.Size == 8)
            {
                iRet = NativeAmdRyzenMasterX64Methods.CPUExGetGfxClock(ref puCurrentGfxClock);
            }
            else
            {
                iRet = -1;
            }

            return iRet;
        }

        /// <summary>
        /// The four outputs are plain uints passed by ref, so no intermediate block is needed.
        /// </summary>
        public static int CPUExGetGfxClock(ref uint puCurrentGfxClock, ref uint puMinGfxClock, ref uint puMaxGfxClock, ref uint puStep)
        {
            int iRet = 0;

            if (IntPtr.Size == 8)
            {
                iRet = NativeAmdRyzenMasterX64Methods.CPUExGetGfxClockEx(ref puCurrentGfxClock, ref puMinGfxClock, ref puMaxGfxClock, ref puStep);
            }
            else
            {
                iRet = -1;
            }

            return iRet;
        }

        /// <summary>
        /// The clock and voltage go to the library by value, and its result code comes back
        /// unchanged.
        /// </summary>
        public static int CPUExSetGfxClock(uint uGfxClock, double fVddcrSocVoltage)
        {
            int iRet = 0;

            if (IntPtr.Size == 8)
            {
                iRet = NativeAmdRyzenMasterX64Methods.CPUExSetGfxClock(uGfxClock, fVddcrSocVoltage);
            }
            else
            {
                iRet = -1;
            }

            return iRet;
        }

        /// <summary>
        /// Follows the same read-back pattern as the GARM overload, with integer values and no
        /// rounding. The try/finally frees the block even when marshaling throws.
        /// </summary>
        public static int BIOSExGetMinMaxStepBuffer(int iCommandID, ref MinMaxStepInfo psMinMaxStepInfo)
        {
            int iRet = 0;
            int structSize = Marshal.SizeOf(typeof(MinMaxStepInfo));
            IntPtr unmanagedArray = IntPtr.Zero;

            try
            {
                if (IntPtr.Size == 8)
                {
                    unmanagedArray = Marshal.AllocHGlobal(structSize);
                    Marshal.StructureToPtr(psMinMaxStepInfo, unmanagedArray, false);
                    iRet = NativeAmdRyzenMasterX64Methods.BIOSExGetMinMaxStepBuffer(iCommandID, unmanagedArray);
                }
                else
                {
                    // In this method a 32-bit process is reported as 1, not -1.
                    iRet = 1;
                }

                if (iRet == 0)
                {
                    MinMaxStepInfo sMinMaxStepInfo = (MinMaxStepInfo)Marshal.PtrToStructure(unmanagedArray, typeof(MinMaxStepInfo));

                    if (sMinMaxStepInfo.uBuffLen == 0)
                    {
                        // For example, uBuffLen 0, writable and uStep 25 copies the minimum,
                        // maximum and step; with uStep 0 the caller's values are kept.
                        if (sMinMaxStepInfo.bIsWritable && sMinMaxStepInfo.uStep > 0)
                        {
                            psMinMaxStepInfo.uMin = sMinMaxStepInfo.uMin;
                            psMinMaxStepInfo.uMax = sMinMaxStepInfo.uMax;
                            psMinMaxStepInfo.uStep = sMinMaxStepInfo.uStep;
                        }
                    }
                    else
                    {
                        psMinMaxStepInfo.uBuffLen = sMinMaxStepInfo.uBuffLen;

                        for (int i = 0; i < sMinMaxStepInfo.uBuffLen; i++)
                        {
                            psMinMaxStepInfo.uBuffer[i] = sMinMaxStepInfo.uBuffer[i];
                        }
                    }

                    psMinMaxStepInfo.bIsReadable = sMinMaxStepInfo.bIsReadable;
                    psMinMaxStepInfo.bIsWritable = sMinMaxStepInfo.bIsWritable;
                    psMinMaxStepInfo.Reserved = sMinMaxStepInfo.Reserved;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the console and swallowed; the caller sees a nonzero
                // return code instead of success.
                Console.WriteLine(ex);
                // A nonzero native code is kept as it is; only a zero code becomes 1, so a thrown
                // exception is never reported as success.
                if (iRet == 0)
                {
                    iRet = 1;
                }
            }
            finally
            {
                if (unmanagedArray != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedArray);
                }
            }

            return iRet;
        }
    }
}
