using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Innogrit.PCIe
{
    /// <summary>
    /// Security erase of an Innogrit NVMe drive through the generic NVMe library (the same GtNvme*
    /// entries and module as GenericPCIeNativeMethods).
    /// </summary>
    internal static class InnogritPCIeNativeMethods
    {
        [NonSerialized]
        public const string ModuleName = Generic.PCIe.GenericPCIeNativeMethods.ModuleName;

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GtNvmeSecurityErase")]
        public static extern bool GtNvmeSecurityErase(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GtNvmeGetErrorCode")]
        public static extern ulong GtNvmeGetErrorCode(int diskNum);
    }
}
