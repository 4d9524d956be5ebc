/*
 * Declares the P/Invoke bindings into RtsNvme.dll twice, as RealTekPCIeNativeMethodsX64 and
 * RealTekPCIeNativeMethodsX86, with identical signatures, entry points and module name.
 * RealTekPCIeNativeMethods chooses between the two by IntPtr.Size and forwards each call to the
 * matching class. Every import uses the Cdecl calling convention and SetLastError. All of them
 * return a marshaled bool except RtNvmeGetErrorCode, which returns a 64-bit unsigned value.
 * Buffers cross as nint addresses, so the runtime copies no data, and callers allocate, keep alive
 * and free that memory themselves.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe
{
    #region Interface

    /// <summary>
    /// 64-bit declaration set, which RealTekPCIeNativeMethods calls when IntPtr.Size is 8.
    /// </summary>
    public static class RealTekPCIeNativeMethodsX64
    {      
        /// <summary>
        /// Bare module name shared by every DllImport in this class. No path is given, so the
        /// normal DLL search order locates it.
        /// </summary>
        [NonSerialized]
        public const string ModuleName = @"RtsNvme.dll";

        #region Usual Nvme function
        /// <summary>
        /// With Cdecl the caller pops the arguments, which matters for 32-bit calls and is ignored
        /// on x64. SetLastError = true lets Marshal.GetLastWin32Error read the native error right
        /// after a failed call. The bool return is marshaled as a 4-byte Win32 BOOL, where nonzero
        /// means true. ref int passes the address of the caller's int, so native writes land in it.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeScanDisk")]
        public static extern bool RtNvmeScanDisk(nint pDiskNum, ref int pDiskCount);

        /// <summary>
        /// pBuffer is a raw address and len is a separate count, and the marshaler does not check
        /// one against the other.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeIdentifyCtrl")]
        public static extern bool RtNvmeIdentifyCtrl(int diskNum, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeIdentifyNs")]
        public static extern bool RtNvmeIdentifyNs(int diskNum, nint pBuffer, int len);

        /// <summary>
        /// offset is a signed 32-bit int, so positions above int.MaxValue cannot be expressed.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeFwDownload")]
        public static extern bool RtNvmeFwDownload(int diskNum, int offset, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeFwActive")]
        public static extern bool RtNvmeFwActive(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeReadSmart")]
        public static extern bool RtNvmeReadSmart(int diskNum, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeSecurityErase")]
        public static extern bool RtNvmeSecurityErase(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeSES0Erase")]
        public static extern bool RtNvmeSES0Erase(int diskNum);

        /// <summary>
        /// ulong maps to a native 64-bit unsigned return value, and no error translation is applied
        /// to it.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeGetErrorCode")]
        public static extern ulong RtNvmeGetErrorCode(int diskNum);
        #endregion


        #region Realtek customized Nvme function
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeDiskOpen")]
        public static extern bool RtNvmeDiskOpen(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeDiskClose")]
        public static extern bool RtNvmeDiskClose(int diskNum);

        /// <summary>
        /// RtNvmeReadL2pBitMap, RtNvmeRead10 and RtNvmeWrite10 have no wrapper in
        /// RealTekPCIeNativeMethods. Code that uses them must choose X64 or X86 itself, for example
        /// by checking IntPtr.Size. slba here is a 64-bit value.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeReadL2pBitMap")]
        public static extern bool RtNvmeReadL2pBitMap(int diskNum, ulong slba, int nlb, int len, nint rbuffer);

        /// <summary>
        /// lba is an unsigned 32-bit value, so at most 2^32 - 1 can be addressed, which is just
        /// under 2 TiB with 512-byte blocks. secNum and len are independent ints.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeRead10")]
        public static extern bool RtNvmeRead10(int diskNum, uint lba, int secNum, int len, nint rbuffer);

        /// <summary>
        /// Same shape as RtNvmeRead10. The pointer is passed with no copy made, so the memory must
        /// stay valid until the call returns.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeWrite10")]
        public static extern bool RtNvmeWrite10(int diskNum, uint lba, int secNum, int len, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeReadReg")]
        public static extern bool RtNvmeReadReg(int diskNum, uint addr, int length, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeWriteReg")]
        public static extern bool RtNvmeWriteReg(int diskNum, uint addr, int length, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeReadBlk")]
        public static extern bool RtNvmeReadBlk(int diskNum, uint addr, int secNum, int length, nint rbuffer);

        /// <summary>
        /// ch and ce marshal as single unsigned bytes, each in the range 0-255.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeLlfReadId")]
        public static extern bool RtNvmeLlfReadId(int diskNum, byte ch, byte ce);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeLlfResp")]
        public static extern bool RtNvmeLlfResp(int diskNum, int length, nint pDataOut);
        #endregion
    }

    /// <summary>
    /// 32-bit declaration set, used when IntPtr.Size is not 8. It matches the X64 class line for
    /// line, so a signature change has to be made in both classes.
    /// </summary>
    public static class RealTekPCIeNativeMethodsX86
    {
        /// <summary>
        /// Same module name as the X64 class.
        /// </summary>
        [NonSerialized]
        public const string ModuleName = @"RtsNvme.dll";

        #region Usual Nvme function
        /// <summary>
        /// Under 32-bit Cdecl the caller cleans the stack, so this convention must match how
        /// RtsNvme.dll exports the function, or the stack is left unbalanced after the call.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeScanDisk")]
        public static extern bool RtNvmeScanDisk(nint pDiskNum, ref int pDiskCount);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeIdentifyCtrl")]
        public static extern bool RtNvmeIdentifyCtrl(int diskNum, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeIdentifyNs")]
        public static extern bool RtNvmeIdentifyNs(int diskNum, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeFwDownload")]
        public static extern bool RtNvmeFwDownload(int diskNum, int offset, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeFwActive")]
        public static extern bool RtNvmeFwActive(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeReadSmart")]
        public static extern bool RtNvmeReadSmart(int diskNum, nint pBuffer, int len);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeSecurityErase")]
        public static extern bool RtNvmeSecurityErase(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeSES0Erase")]
        public static extern bool RtNvmeSES0Erase(int diskNum);

        /// <summary>
        /// In a 32-bit process the 64-bit result comes back in a register pair, and declaring a
        /// narrower return type would drop the high half.
        /// </summary>
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeGetErrorCode")]
        public static extern ulong RtNvmeGetErrorCode(int diskNum);
        #endregion


        #region Realtek customized Nvme function
        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeDiskOpen")]
        public static extern bool RtNvmeDiskOpen(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeDiskClose")]
        public static extern bool RtNvmeDiskClose(int diskNum);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeReadL2pBitMap")]
        public static extern bool RtNvmeReadL2pBitMap(int diskNum, ulong slba, int nlb, int len, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeRead10")]
        public static extern bool RtNvmeRead10(int diskNum, uint lba, int secNum, int len, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeWrite10")]
        public static extern bool RtNvmeWrite10(int diskNum, uint lba, int secNum, int len, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeReadReg")]
        public static extern bool RtNvmeReadReg(int diskNum, uint addr, int length, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeWriteReg")]
        public static extern bool RtNvmeWriteReg(int diskNum, uint addr, int length, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeReadBlk")]
        public static extern bool RtNvmeReadBlk(int diskNum, uint addr, int secNum, int length, nint rbuffer);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeLlfReadId")]
        public static extern bool RtNvmeLlfReadId(int diskNum, byte ch, byte ce);

        [DllImport(ModuleName, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "RtNvmeLlfResp")]
        public static extern bool RtNvmeLlfResp(int diskNum, int length, nint pDataOut);
        #endregion
    }
    #endregion
}
