/*
 * Defines integer command codes for CPU and memory queries, plus P/Invoke declarations for two
 * MFCCPU.dll exports that take integer arguments and ANSI string buffers. Members without an
 * explicit value continue from the previous one, so inserting a member shifts every later code.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.NativeAPI
{
    /// <summary>
    /// Used for GBFunc command.
    /// </summary>
    public enum CpuApiCommand
    {
        /// <summary>
        /// CpuPort stands apart at -1; ThreadCount restarts at 0.
        /// </summary>
        CpuPort = -1,

        #region Command for CPU topology

        ThreadCount = 0,
        CoreCount,

        #endregion

        #region Command for CPU info

        /// <summary>
        /// CoreCount is 1, so CodeName is 2, Technology 3 and Package 4; BrandId=7 skips 5 and 6.
        /// </summary>
        CodeName,
        Technology,
        Package,
        BrandId=7,
        Family,
        Model,
        Stepping,
        ExtFamily,
        ExtModel,
        Revision,
        Specification,

        #endregion

        #region Command for CPU cache info

        /// <summary>
        /// Specification is 14, so 15 to 20 go unused; L3Cache ends at 24.
        /// </summary>
        L1DataCache = 21,
        L1TraceCache,
        L2Cache,
        L3Cache,

        #endregion

        #region Command for CPU performance

        /// <summary>
        /// Runs 25 to 28, leaving 29 unused before Instructions.
        /// </summary>
        CpuFrequency,
        BclkFrequency,
        BusFrequency,
        Multipilier,

        #endregion

        #region Command for CPU instruction

        Instructions = 30,

        #endregion

        #region Command for CPU brand name

        /// <summary>
        /// Name is 31.
        /// </summary>
        Name,

        #endregion

        #region Command for CPU TDP
        TDP = 36,
        #endregion

    }

    public enum MemoryApiCommand
    {

        #region Common command for Memory

        #region For Initializing
 
        Initialize=0,

        #endregion

        #region For Memory Performance

        /// <summary>
        /// DimmCount is 1 through DimmManufactureDate at 8; XMP2Speed ends at 60.
        /// </summary>
        DimmCount,
        DimmType,
        DimmSize,
        DimmMaxBandwidth,
        DimmBrand,
        PartNumber,
        SerialNumber,
        DimmManufactureDate,

        JDECSpeed =58,
        XMP1Speed,
        XMP2Speed, 

        #endregion

        Release =999

        #endregion

    }

    public static class NativeCpuApi
    {
        /// <summary>
        /// The StringBuilder marshals as an ANSI buffer the native code can write into, so it needs
        /// enough capacity before the call.
        /// </summary>
        [DllImport("MFCCPU.dll", CallingConvention = CallingConvention.Cdecl,CharSet=CharSet.Ansi, ExactSpelling = true, EntryPoint = "GBFunc")]
        public static extern IntPtr GBFunc(uint Var1, uint Var2, System.Text.StringBuilder Param1,byte Param2);
        /// <summary>
        /// Both buffers are marshalled explicitly as null-terminated ANSI strings.
        /// </summary>
        [DllImport("MFCCPU.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi, ExactSpelling = true, EntryPoint = "GBFunc2")]
        public static extern int GBFunc2(int Var1,int Var2, [MarshalAs(UnmanagedType.LPStr)]StringBuilder Param1,[MarshalAs(UnmanagedType.LPStr)]StringBuilder Param2);

    }
}
