/*
 * Declares the P/Invoke entry points into a 64-bit native library, loaded from a path relative to
 * the search location. Every import uses cdecl and ExactSpelling, so each export is looked up by
 * exactly the name written here. The wrapper class calls these only after confirming a 64-bit
 * process. SuppressUnmanagedCodeSecurity skips the per-call security stack walk where code access
 * security applies.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.NativeFunctions.Processor.Amd
{
    [Serializable]
    [SuppressUnmanagedCodeSecurity]
    public class NativeAmdRyzenMasterX64Methods
    {
        /// <summary>
        /// Each DllImport below repeats this path as its own literal, so editing the constant alone
        /// does not change which library gets loaded.
        /// </summary>
        [NonSerialized]
        public const string ModuleName = "AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll";

        /// <summary>
        /// With no MarshalAs, the bool return is read as a four-byte value.
        /// </summary>
        [DllImport("AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool IsSupportedProcessor();

        [DllImport("AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CPUExGetBaseFamily(ref ulong puBaseFamily);

        [DllImport("AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CPUExGetVDDCR_SOC(ref double pfvoltage);

        /// <summary>
        /// Takes a raw pointer, so the caller allocates, fills and frees a block of
        /// GARMMinMaxStepInfo size.
        /// </summary>
        [DllImport("AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CPUExGetVDDCR_SOCEx(ref double pfvoltage, IntPtr psGARMMinMaxStepInfo);

        [DllImport("AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CPUExGetGfxClock(ref uint puCurrentGfxClock);

        [DllImport("AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CPUExGetGfxClockEx(
            ref uint puCurrentGfxClock,
            ref uint puMinGfxClock,
            ref uint puMaxGfxClock,
            ref uint puStep);

        [DllImport("AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int CPUExSetGfxClock(uint uGfxClock, double fVddcrSocVoltage);

        /// <summary>
        /// The caller likewise owns the MinMaxStepInfo-sized block behind this pointer.
        /// </summary>
        [DllImport("AMD\\Ryzen\\GbtAmdRyzenMasterLib64.dll", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern int BIOSExGetMinMaxStepBuffer(int iCommandID, IntPtr psMinMaxStepInfo);
    }
}
