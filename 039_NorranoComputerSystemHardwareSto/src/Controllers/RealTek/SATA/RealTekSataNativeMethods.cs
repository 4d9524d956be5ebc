using System;

using System.Runtime.InteropServices;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA
{
    /// <summary>
    /// SATA(ATA) Native Methods。
    /// </summary>
    public static class RealTekSataNativeMethods
    {
        /// <summary>
        /// 掃描 Integrated Device Electronics/ Serial ATA(IDE/SATA) 的實體磁碟代號列表。
        /// </summary>
        /// <returns>
        /// 結果(true/false)。
        /// </returns>
        public static bool RtAtaScanDisk(int[] pDiskNum, ref int pDiskCount)
        {
            bool isSucceed = false;
            IntPtr pNativeMemoryAddress = IntPtr.Zero;
            int len = 0;

            try
            {
                // 取得指定的整數陣列裡要占用的空間大小。
                len = pDiskNum.Length * 4;
                byte[] tmp = new byte[len];

                // Native Memory Address ptr 用途是存放「實體磁碟代號列表」資料。
                pNativeMemoryAddress = Marshal.AllocHGlobal(len);
                // 填 0 在記憶體。
                UnmanagedMemoryConverter.ZeroMemory(pNativeMemoryAddress, len);

                // 如果 64 位元。
                if (IntPtr.Size == 8)
                {
                    // 掃描 Integrated Device Electronics/ Serial ATA(IDE/SATA) 的實體磁碟代號列表。
                    isSucceed = RealTekSataNativeMethodsX64.RtAtaScanDisk(pNativeMemoryAddress, ref pDiskCount); 
                }
                else
                {
                    // 掃描 Integrated Device Electronics/ Serial ATA(IDE/SATA) 的實體磁碟代號列表。
                    isSucceed = RealTekSataNativeMethodsX86.RtAtaScanDisk(pNativeMemoryAddress, ref pDiskCount);
                }

                // 如果成功(找到至少一台匹配此規則的 Physical Disks)。
                if (isSucceed)
                {
                    // The whole table is copied back, not just the reported count, so unused
                    // entries come back as 0.
                    Marshal.Copy(pNativeMemoryAddress, tmp, 0, len);
                    // 複製在來源記憶體存放的「實體磁碟代號列表」資料到來源物件。
                    Buffer.BlockCopy(tmp, 0, pDiskNum, 0, tmp.Length);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // 如果實體記憶體位址(In Native Memory)配置不為 Null。
                if (pNativeMemoryAddress != IntPtr.Zero)
                {
                    // 釋放預配實體記憶體位址(In Native Memory)配置。
                    Marshal.FreeHGlobal(pNativeMemoryAddress);
                }
            }

            // Any exception yields false, which the caller treats as a failed scan.
            return isSucceed;
        }

        /// <summary>
        /// 下 Identify 指令。
        /// </summary>
        public static bool RtAtaIdentify(Int32 diskNum, IntPtr pBuffer, Int32 len)
        {
            bool result = false;

            // 如果 64 位元。
            if (IntPtr.Size == 8)
            {
                result = RealTekSataNativeMethodsX64.RtAtaIdentify(diskNum, pBuffer, len);
            }
            else
            {
                result = RealTekSataNativeMethodsX86.RtAtaIdentify(diskNum, pBuffer, len);
            }

            return result;
        }

        /// <summary>
        /// 下 Firmware Download 指令。
        /// </summary>
        public static bool RtAtaFwDownload(Int32 diskNum, Int32 offset, IntPtr pBuffer, Int32 len)
        {
            bool result = false;
            
            // 如果 64 位元。
            if (IntPtr.Size == 8)
            {
                result = RealTekSataNativeMethodsX64.RtAtaFwDownload(diskNum, offset, pBuffer, len); 
            }
            else
            {
                result = RealTekSataNativeMethodsX86.RtAtaFwDownload(diskNum, offset, pBuffer, len); 
            }

            return result;
        }

        /// <summary>
        /// 下 Read SMART 指令。
        /// </summary>
        public static bool RtAtaReadSmart(Int32 diskNum, IntPtr pSmartData, IntPtr pSmartThreshold, int len)
        {
            bool result = false;

            // 如果 64 位元。
            if (IntPtr.Size == 8)
            {
                result = RealTekSataNativeMethodsX64.RtAtaReadSmart(diskNum, pSmartData, pSmartThreshold, len); 
            }
            else
            {
                result = RealTekSataNativeMethodsX86.RtAtaReadSmart(diskNum, pSmartData, pSmartThreshold, len); 
            }

            return result;
        }

        /// <summary>
        /// 下 Secure Erase 指令。
        /// </summary>
        public static bool RtAtaSecurityErase(int diskNum)
        {
            bool result = false;
            
            // 如果 64 位元。
            if (IntPtr.Size == 8)
            {
                result = RealTekSataNativeMethodsX64.RtAtaSecurityErase(diskNum); 
            }
            else
            {
                result = RealTekSataNativeMethodsX86.RtAtaSecurityErase(diskNum); 
            }

            return result;
        }

        /// <summary>
        /// 讀取 ATA 操作結果代號(Error Code)。
        /// </summary>
        public static ulong RtAtaGetErrorCode(int diskNum)
        {
            ulong result = 0;
            ulong tmp = 0;

            // 如果 64 位元。
            if (IntPtr.Size == 8)
            {
                // 取得 ATA 操作結果代號(Error Code)。
                tmp = RealTekSataNativeMethodsX64.RtAtaGetErrorCode(diskNum);
            }
            else
            {
                // 取得 ATA 操作結果代號(Error Code)。
                tmp = RealTekSataNativeMethodsX86.RtAtaGetErrorCode(diskNum);
            }

            // 回傳的錯誤代號需要做轉換。
            if (tmp != 0)
            {
                // ATA 操作結果代號(Error Code)。
                result = 0xFFFF & tmp;
            }

            return result;
        }
    }
}
