using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Generic.PCIe
{
    /// <summary>
    /// Generic NVMe library (GtNvme* entries; the code names no module, the name follows the
    /// entries as RtsNvme.dll follows RtNvme*): identify and SMART log of any NVMe drive by disk
    /// number. Cdecl, bools as 4-byte BOOL, as RealTekPCIeNativeMethods.
    /// </summary>
    internal static class GenericPCIeNativeMethods
    {
        [NonSerialized]
        public const string ModuleName = @"GtNvme.dll";

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GtNvmeIdentifyCtrl")]
        public static extern bool GtNvmeIdentifyCtrl(int diskNum, IntPtr pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GtNvmeIdentifyNs")]
        public static extern bool GtNvmeIdentifyNs(int diskNum, IntPtr pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GtNvmeReadSmart")]
        public static extern bool GtNvmeReadSmart(int diskNum, IntPtr pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GtNvmeGetErrorCode")]
        public static extern ulong GtNvmeGetErrorCode(int diskNum);
    }
}
