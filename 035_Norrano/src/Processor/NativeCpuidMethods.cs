using System;
using System.Runtime.InteropServices;
using Norrano.NativeAPI;

namespace Norrano.Processor
{
    /// <summary>
    /// CPUID through the YCC driver library, run on the logical processor the affinity mask
    /// selects (the lowest set bit).
    /// </summary>
    internal static class NativeCpuidMethods
    {
        /// <summary>
        /// Returns false (a 32-bit BOOL, as the other ycc.dll calls), with all registers 0, when the
        /// mask selects no present processor.
        /// </summary>
        [DllImport(NativeYccMethods.ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true, EntryPoint = "CPUID")]
        public static extern bool CPUID(uint index, uint subIndex, UInt64 threadAffinityMask, out uint eax, out uint ebx, out uint ecx, out uint edx);
    }
}
