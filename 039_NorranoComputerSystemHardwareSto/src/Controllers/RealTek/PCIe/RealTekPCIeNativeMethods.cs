/*
 * Gives callers one entry point for each RtsNvme.dll function and picks the 64-bit or 32-bit
 * P/Invoke declarations by testing IntPtr.Size, which is 8 only in a 64-bit process. Every method
 * except RtNvmeScanDisk forwards its arguments unchanged and returns the native result, with no
 * validation, locking or exception handling added. RtNvmeScanDisk stages the caller's int array in
 * unmanaged memory, lets the native scan fill it, copies the bytes back on success and frees the
 * memory on every path. The class has no fields, so nothing is shared between calls on the managed
 * side.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe
{
    /// <summary>
    /// <para>表示 RealTek PCIe 方法容器。這是一個靜態類別。</para>
    /// </summary>
    public static class RealTekPCIeNativeMethods
    {
        #region - RealTek PCIe Scaner Method -

        /// <summary>
        /// 透過 NVMe 指令尋找系統主機裝置上連接的 RealTek PCIe 裝置
        /// </summary>
        public static bool RtNvmeScanDisk(int[] pDiskNum, ref int pDiskCount)
        {
            // Stays false unless the native scan reports success, and it is also the value
            // returned when the catch block runs before the native call completes.
            bool result = false;
            IntPtr ptr = IntPtr.Zero;
            int byteCount = 0;

            try
            {
                // Sizes the unmanaged block to the caller's array, for example 4 elements give 4 *
                // 4 = 16 bytes. A null pDiskNum throws here and the catch handles it, so the
                // method returns false with ptr still zero and nothing to free.
                byteCount = pDiskNum.Length * sizeof(int);

                // Managed staging buffer that the native bytes pass through on their way into
                // pDiskNum.
                byte[] bytes = new byte[byteCount];
                // AllocHGlobal memory is not cleared and the garbage collector does not track it,
                // so the finally block has to free it explicitly.
                ptr = Marshal.AllocHGlobal(byteCount);

                // Prepares the whole block through UnmanagedMemoryConverter.ZeroMemory with a fill
                // argument of 0xFF before the native scan writes into it.
                UnmanagedMemoryConverter.ZeroMemory(ptr, byteCount, 0xFF);

                // The same IntPtr.Size test appears in every method of this class: 8 selects the
                // X64 declarations, and any other size selects X86.
                if (IntPtr.Size == 8)
                {
                    // The native side receives only a raw pointer with no length, so it must write
                    // no more than byteCount bytes. pDiskCount is passed by reference, so the
                    // native code can read it and update it.
                    result = RealTekPCIeNativeMethodsX64.RtNvmeScanDisk(ptr, ref pDiskCount);
                }
                else
                {
                    result = RealTekPCIeNativeMethodsX86.RtNvmeScanDisk(ptr, ref pDiskCount);
                }

                // On failure pDiskNum is left untouched, and callers still see the values it held
                // before the call.
                if (result)
                {
                    // Copies the whole block, including slots beyond the reported disk count. With
                    // 4 slots and 2 disks found, elements 2 and 3 receive whatever the block held
                    // at those positions.
                    Marshal.Copy(ptr, bytes, 0, byteCount);
                    // BlockCopy counts in bytes and reinterprets them in the platform's byte
                    // order, so bytes 0-3 become pDiskNum[0], bytes 4-7 become pDiskNum[1], and so
                    // on.
                    Buffer.BlockCopy(bytes, 0, pDiskNum, 0, bytes.Length);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs after success, failure or an exception, and the check skips freeing when
                // the allocation never happened.
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }

            // True means the native scan succeeded. False covers both a native failure and an
            // exception raised before the native call returned.
            return result;
        }

        #endregion

        #region - Common NVMe Method -

        /// <summary>
        /// Forwards diskNum, pBuffer and len unchanged. The wrapper neither allocates nor frees
        /// pBuffer, so the caller supplies unmanaged memory sized for len and keeps ownership of
        /// it. The same contract holds for every buffer-taking wrapper below.
        /// </summary>
        public static bool RtNvmeIdentifyCtrl(int diskNum, IntPtr pBuffer, int len)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeIdentifyCtrl(diskNum, pBuffer, len);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeIdentifyCtrl(diskNum, pBuffer, len);
            }
            return result;
        }

        public static bool RtNvmeIdentifyNs(int diskNum, IntPtr pBuffer, int len)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeIdentifyNs(diskNum, pBuffer, len);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeIdentifyNs(diskNum, pBuffer, len);
            }
            return result;
        }

        /// <summary>
        /// offset and len go through as given. Any splitting of an image into pieces, and advancing
        /// offset between calls, is done by the caller.
        /// </summary>
        public static bool RtNvmeFwDownload(int diskNum, int offset, IntPtr pBuffer, int len)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeFwDownload(diskNum, offset, pBuffer, len);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeFwDownload(diskNum, offset, pBuffer, len);
            }
            return result;
        }

        /// <summary>
        /// Passes only diskNum and returns the native result as-is.
        /// </summary>
        public static bool RtNvmeFwActive(int diskNum)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeFwActive(diskNum);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeFwActive(diskNum);
            }

            return result;
        }

        public static bool RtNvmeReadSmart(int diskNum, IntPtr pBuffer, int len)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeReadSmart(diskNum, pBuffer, len);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeReadSmart(diskNum, pBuffer, len);
            }

            return result;
        }
        public static bool RtNvmeSecurityErase(int diskNum)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeSecurityErase(diskNum);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeSecurityErase(diskNum);
            }

            return result;
        }

        public static bool RtNvmeSES0Erase(int diskNum)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeSES0Erase(diskNum);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeSES0Erase(diskNum);
            }

            return result;
        }

        /// <summary>
        /// Returns the native 64-bit code without interpreting it.
        /// </summary>
        public static ulong RtNvmeGetErrorCode(int diskNum)
        {
            // Starts at zero, but both branches overwrite it, so this initial value is never
            // returned.
            ulong result = ulong.MinValue;
            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeGetErrorCode(diskNum);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeGetErrorCode(diskNum);
            }
            return result;
        }

        #endregion

        #region - Common Method -

        /// <summary>
        /// 開啟
        /// </summary>
        public static bool RtNvmeDiskOpen(int diskNum)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeDiskOpen(diskNum);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeDiskOpen(diskNum);
            }

            return result;
        }

        /// <summary>
        /// 關閉
        /// </summary>
        public static bool RtNvmeDiskClose(int diskNum)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeDiskClose(diskNum);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeDiskClose(diskNum);
            }

            return result;
        }
        #endregion

        #region - Low Level Register -

        /// <summary>
        /// 透過 Low Level 暫存器讀取指定資料。
        /// </summary>
        public static bool RtNvmeReadReg(int diskNum, uint addr, int length, IntPtr rbuffer)
        {
            // addr is unsigned and length is signed. Both are forwarded without range checks, so
            // the caller sizes rbuffer for the requested length.
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeReadReg(diskNum, addr, length, rbuffer);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeReadReg(diskNum, addr, length, rbuffer);
            }

            return result;
        }

        /// <summary>
        /// 透過 Low Level 暫存器寫入指定資料。
        /// </summary>
        public static bool RtNvmeWriteReg(int diskNum, uint addr, int length, IntPtr rbuffer)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeWriteReg(diskNum, addr, length, rbuffer);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeWriteReg(diskNum, addr, length, rbuffer);
            }

            return result;
        }

        /// <summary>
        /// 透過 Low Level 暫存器讀取指定資料。
        /// </summary>
        public static bool RtNvmeReadBlk(int diskNum, uint addr, int secNum, int length, IntPtr rbuffer)
        {
            // secNum and length are forwarded independently, and the caller sizes rbuffer to match
            // length.
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeReadBlk(diskNum, addr, secNum, length, rbuffer);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeReadBlk(diskNum, addr, secNum, length, rbuffer);
            }

            return result;
        }

        /// <summary>
        /// 透過 Low Level 發指定命令找讀取 DUT Flash ID。
        /// </summary>
        public static bool RtNvmeLlfReadId(int diskNum, byte ch, byte ce)
        {
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeLlfReadId(diskNum, ch, ce);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeLlfReadId(diskNum, ch, ce);
            }

            return result;
        }

        /// <summary>
        /// 透過 Low Level 讀取 Flash ID 的結果。
        /// </summary>
        public static bool RtNvmeLlfResp(int diskNum, int length, IntPtr pDataOut)
        {
            // pDataOut must point to caller-owned memory large enough for length bytes.
            bool result = false;

            if (IntPtr.Size == 8)
            {
                result = RealTekPCIeNativeMethodsX64.RtNvmeLlfResp(diskNum, length, pDataOut);
            }
            else
            {
                result = RealTekPCIeNativeMethodsX86.RtNvmeLlfResp(diskNum, length, pDataOut);
            }

            return result;
        }
        #endregion
    }
}
