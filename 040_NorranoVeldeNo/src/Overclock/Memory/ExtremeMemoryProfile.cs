/*
 * Reads a base speed and two profile speeds from a native library through one exported function
 * driven by numeric commands, and reports which profile to use with a doubled speed capped at
 * 2133. GetInfo issues Initialize first, then the queries in turn, parsing each decimal result
 * string, and issues Release in its finally block whatever happens. Any failure while reading or
 * releasing leaves both outputs at zero.
 */
namespace Norrano.VeldeNo.Overclock.Memory;

using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// The MFCSPD
/// </summary>
internal class ExtremeMemoryProfile
{
    /// <summary>
    /// pXmpMode ends as 1 or 2 for the chosen profile and 0 for the base speed or any failure;
    /// pMemorySpeed is twice the chosen value, at most 2133.
    /// </summary>
    public void GetInfo(out int pXmpMode, out int pMemorySpeed)
    {
        int jdec = 0;
        int extreme1 = 0;
        int extreme2 = 0;

        // Both buffers are reused by every command and cleared after each one, so a result string
        // never carries into the next parse.
        StringBuilder bufferHex = new StringBuilder(256);
        StringBuilder bufferResult = new StringBuilder(256);

        pXmpMode = 0;
        pMemorySpeed = 0;
        try
        {
            ExtremeMemoryProfile.NativeMethods.GBFunc1((uint)MemoryApiCommand.Initialize, 0, bufferHex, IntPtr.Zero, bufferResult);
            bufferHex.Clear();
            bufferResult.Clear();

            ExtremeMemoryProfile.NativeMethods.GBFunc1((uint)MemoryApiCommand.DimmCount, 0, bufferHex, IntPtr.Zero, bufferResult);
            bufferHex.Clear();
            bufferResult.Clear();

            ExtremeMemoryProfile.NativeMethods.GBFunc1((uint)MemoryApiCommand.JDECSpeed, 0, bufferHex, IntPtr.Zero, bufferResult);
            // An empty or non-numeric result makes Convert.ToInt32 throw, which lands in the catch
            // and zeroes both outputs.
            jdec = Convert.ToInt32(bufferResult.ToString());
            bufferHex.Clear();
            bufferResult.Clear();
            ExtremeMemoryProfile.NativeMethods.GBFunc1((uint)MemoryApiCommand.XMP1Speed, 0, bufferHex, IntPtr.Zero, bufferResult);
            extreme1 = Convert.ToInt32(bufferResult.ToString());
            bufferHex.Clear();
            bufferResult.Clear();
            ExtremeMemoryProfile.NativeMethods.GBFunc1((uint)MemoryApiCommand.XMP2Speed, 0, bufferHex, IntPtr.Zero, bufferResult);
            extreme2 = Convert.ToInt32(bufferResult.ToString());

            // With both profiles positive the larger wins and a tie goes to profile 2; for example
            // 1600 and 1800 give mode 2 and 3600, which is later capped to 2133.
            if (extreme1 > 0 && extreme2 > 0)
            {
                if (extreme1 > extreme2)
                {
                    pXmpMode = 1;
                    pMemorySpeed = extreme1 * 2;
                }
                else
                {
                    pXmpMode = 2;
                    pMemorySpeed = extreme2 * 2;
                }
            }
            else if (extreme1 > 0)
            {
                pXmpMode = 1;
                pMemorySpeed = extreme1 * 2;
            }
            else if (extreme2 > 0)
            {
                pXmpMode = 2;
                pMemorySpeed = extreme2 * 2;
            }
            else
            {
                // Neither profile is positive, so the base speed is used with mode 0; a base of
                // 667 gives 1334.
                pXmpMode = 0;
                pMemorySpeed = jdec * 2;
            }

            if (pMemorySpeed > 2133)
            {
                pMemorySpeed = 2133;
            }
        }
        catch
        {
            pXmpMode = 0;
            pMemorySpeed = 0;
        }
        finally
        {
            try
            {
                // Release runs after success or failure; if it throws, outputs already computed
                // are overwritten with zero.
                ExtremeMemoryProfile.NativeMethods.GBFunc1((uint)MemoryApiCommand.Release, 0, bufferHex, IntPtr.Zero, bufferResult);
            }
            catch
            {
                pXmpMode = 0;
                pMemorySpeed = 0;
            }
        }
    }

    /// <summary>
    /// The memory API command.
    /// </summary>
    private enum MemoryApiCommand
    {
        Initialize = 0,
        DimmCount = 1,
        DimmType = 2,
        DimmSize = 3,
        DimmMaxBandwidth = 4,
        DimmBrand = 5,
        PartNumber = 6,
        SerialNumber = 7,
        DimmManufactureDate = 8,
        JDECSpeed = 58,
        XMP1Speed = 59,
        XMP2Speed = 60,
        Release = 999
    }

    /// <summary>
    /// The native method.
    /// </summary>
    private static class NativeMethods
    {
        public const string ModuleName = "MFCSPD.dll";

        [DllImport("MFCSPD.dll", EntryPoint = "GBFunc", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GBFunc(int command, int argument, StringBuilder parameter, byte intptr);

        /// <summary>
        /// The StringBuilders are marshalled as ANSI character buffers that the native side writes
        /// into; GetInfo reads each result from rtnVal, not from the int return.
        /// </summary>
        [DllImport("MFCSPD.dll", EntryPoint = "GBFunc1", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GBFunc1(uint command, uint argument, StringBuilder parameter, IntPtr intptr, StringBuilder rtnVal);
    }
}
