/*
 * Declares P/Invoke bindings into RtsAta.dll in two classes, one for 64-bit and one for 32-bit.
 * Each class has the same six functions with identical signatures, and a caller picks the class
 * itself, for example by testing IntPtr.Size as the PCIe wrapper does. Every import uses Cdecl and
 * SetLastError, and buffers cross as raw nint addresses that the caller allocates and frees.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA
{
    #region Interface
    public static class RealTekSataNativeMethodsX64
    {
        [NonSerialized]
        public const string ModuleName = @"RtsAta.dll";

        /// <summary>
        /// pDiskCount is passed by reference, so the native scan can write a count back into the
        /// caller's int.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaScanDisk")]
        public static extern bool RtAtaScanDisk(nint pDiskNum, ref int pDiskCount);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaIdentify")]
        public static extern bool RtAtaIdentify(int diskNum, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaFwDownload")]
        public static extern bool RtAtaFwDownload(int diskNum, int offset, nint pBuffer, int len);

        /// <summary>
        /// A single len covers both pSmartData and pSmartThreshold, because the signature has no
        /// separate size for the threshold buffer.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaReadSmart")]
        public static extern bool RtAtaReadSmart(int diskNum, nint pSmartData, nint pSmartThreshold, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaSecurityErase")]
        public static extern bool RtAtaSecurityErase(int diskNum);

        /// <summary>
        /// The 64-bit unsigned result is returned as-is, without translation.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaGetErrorCode")]
        public static extern ulong RtAtaGetErrorCode(int diskNum);
    }

    /// <summary>
    /// 32-bit copy of the declarations above, which must be kept in step whenever a signature
    /// changes.
    /// </summary>
    public static class RealTekSataNativeMethodsX86
    {
        [NonSerialized]
        public const string ModuleName = @"RtsAta.dll";

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaScanDisk")]
        public static extern bool RtAtaScanDisk(nint pDiskNum, ref int pDiskCount);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaIdentify")]
        public static extern bool RtAtaIdentify(int diskNum, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaFwDownload")]
        public static extern bool RtAtaFwDownload(int diskNum, int offset, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaReadSmart")]
        public static extern bool RtAtaReadSmart(int diskNum, nint pSmartData, nint pSmartThreshold, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaSecurityErase")]
        public static extern bool RtAtaSecurityErase(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtAtaGetErrorCode")]
        public static extern ulong RtAtaGetErrorCode(int diskNum);
    }
    #endregion
}
