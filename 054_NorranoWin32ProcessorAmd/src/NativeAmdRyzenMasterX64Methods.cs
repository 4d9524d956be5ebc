/*
 * Declares the native entry points of a 64-bit library, loaded by a relative path, along with two
 * structs whose layouts mirror the min/max/step descriptors the library fills in. Every import
 * uses the cdecl convention with ExactSpelling, so the runtime looks up each name exactly as
 * written, without A or W suffixes.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.Win32.Processor.Amd
{
    /// <summary>
    /// SuppressUnmanagedCodeSecurity skips the code-access security stack walk on each native call.
    /// </summary>
    [Serializable]
    [SuppressUnmanagedCodeSecurity]
    public class NativeAmdRyzenMasterX64Methods
    {
        /// <summary>
        /// The library is loaded the first time any import is called. The relative path is resolved
        /// through the normal DLL search order.
        /// </summary>
        [NonSerialized]
        public const string ModuleName = "AMD\\Ryzen\\IxtelioAmdRyzenMasterLib64.dll";

        /// <summary>
        /// The bool return marshals by default as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsSupportedProcessor();

        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int CPUExGetBaseFamily(ref ulong puBaseFamily);

        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int CPUExGetCurrentFrequency(ref double pdFrequency);

        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int CPUExGetVDDCR_SOC(ref double pfvoltage);

        /// <summary>
        /// The second argument is a raw pointer, so the caller allocates, fills and frees the
        /// GARMMinMaxStepInfo block itself.
        /// </summary>
        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int CPUExGetVDDCR_SOCEx(ref double pfvoltage, IntPtr psGARMMinMaxStepInfo);

        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int CPUExGetGfxClock(ref uint puCurrentGfxClock);

        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int CPUExGetGfxClockEx(ref uint puCurrentGfxClock,
            ref uint puMinGfxClock, ref uint puMaxGfxClock, ref uint puStep);

        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int CPUExSetGfxClock(uint uGfxClock, double fVddcrSocVoltage);

        /// <summary>
        /// The bool passed by ref uses the default 4-byte BOOL marshalling.
        /// </summary>
        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int CPUExIsGfxOverclockingSupported(ref bool bStatus);

        [DllImport(ModuleName, ExactSpelling = true,
    CallingConvention = CallingConvention.Cdecl)]
        public static extern int BIOSExGetMinMaxStepBuffer(int iCommandID, IntPtr psMinMaxStepInfo);
    }

    /// <summary>
    /// Field order is the native layout, since C# structs are sequential by default, so reordering
    /// fields breaks the interop.
    /// </summary>
    public struct GARMMinMaxStepInfo
    {
        public double fMinimum;
        public double fMaximum;
        public double fStep;
        /// <summary>
        /// ByValArray with SizeConst 100 lays out 100 UInt32 values inline, and a longer managed
        /// array is cut down to 100 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public UInt32[]       uBuffer;
        public UInt32         uBuffLen;
        /// <summary>
        /// Both flags here marshal as single bytes, unlike MinMaxStepInfo, whose bools use the
        /// default 4-byte size.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool           bIsReadable;
        [MarshalAs(UnmanagedType.U1)]
        public bool           bIsWritable;
        public UInt32         Reserved;
    }

    public struct MinMaxStepInfo
    {
        public UInt32 uMin;
        public UInt32 uMax;
        public UInt32 uStep;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public UInt32[]       uBuffer;
        public UInt32         uBuffLen;
        /// <summary>
        /// These bools have no MarshalAs, so each marshals as a 4-byte BOOL.
        /// </summary>
        public bool           bIsReadable;
        public bool           bIsWritable;
        public UInt32         Reserved;
    }
}
