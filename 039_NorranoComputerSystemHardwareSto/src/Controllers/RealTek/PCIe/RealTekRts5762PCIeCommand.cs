/*
 * Appends a flash vendor abbreviation to an RTS5762 drive's firmware revision.
 * GetFlashAbbreviation checks its inputs and then calls RetrieveFlashAbbreviation. That method
 * opens the drive through the RealTek native API, reads one 32-bit register into unmanaged memory,
 * and closes the drive again in a finally block. The raw value goes to FlashVendorNumberToString
 * only when both the open and the read succeed; that method maps it through
 * NandFlashDeviceVendorID to an abbreviation.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe
{
    internal static class RealTekRts5762PCIeCommand
    {
        #region - Static Method -

        /// <summary>
        /// 透過 PCIe 掃描 RealTek RTS5762 快閃記憶體控制器裝置 Flash Vendor 縮寫並合併 Firmware Revision 欄位內容。
        /// </summary>
        public static bool GetFlashAbbreviation(int targetDiskDriveIndex, string targetDiskDriveFirmwareRevision, out string combineFirmwareRevision)
        {
            // 檢查參數。
            bool result = false;
            string abbreviation = string.Empty;

            // 設訂初始值。
            combineFirmwareRevision = string.Empty;

            // 檢查參數。
            if (targetDiskDriveIndex < 0) { return result; }
            if (string.IsNullOrEmpty(targetDiskDriveFirmwareRevision) || string.IsNullOrWhiteSpace(targetDiskDriveFirmwareRevision)) { return result; }

            // 設訂初始值。
            combineFirmwareRevision = targetDiskDriveFirmwareRevision;

            // 取得 Flash Vendor Acronym。
            result = RetrieveFlashAbbreviation(targetDiskDriveIndex, out abbreviation);

            // 檢查執行結果。
            if (!result) { return result; }
            // A successful read with no abbreviation still returns true, leaving
            // combineFirmwareRevision as the bare revision. A failed read returns false, also with
            // the bare revision.
            if (string.IsNullOrEmpty(abbreviation) || string.IsNullOrWhiteSpace(abbreviation)) { return result; }

            // 回傳 Firmware Revision 欄位內容與 Flash Vendor Acronym。
            combineFirmwareRevision = string.Format("{0}_{1}", targetDiskDriveFirmwareRevision, abbreviation);

            // Example: revision "FW01" with abbreviation "AB" gives "FW01_AB".
            return result;
        }


        private static unsafe bool RetrieveFlashAbbreviation(int targetDiskDriveIndex, out string flashVendorAbbreviation)
        {
            bool result = false;
            // Fixed register address holding the flash vendor value. byteCount makes the read
            // exactly four bytes.
            uint baseAddress = 0x400C78;
            int byteCount = sizeof(uint);
            IntPtr ptr = IntPtr.Zero;
            uint* pDataOut;
            uint vendorID = 0U;

            // 設定初始值。
            flashVendorAbbreviation = string.Empty;

            // 檢查參數。
            if (targetDiskDriveIndex < 0) { return result; }

            try
            {
                // 開啟裝置。
                result = RealTekPCIeNativeMethods.RtNvmeDiskOpen(targetDiskDriveIndex);

                // 檢查執行結果。
                if (result)
                {
                    ptr = Marshal.AllocHGlobal(byteCount);

                    // Low Level 讀取暫存器
                    result = RealTekPCIeNativeMethods.RtNvmeReadReg(targetDiskDriveIndex, baseAddress, byteCount, ptr);

                    // 檢查執行結果。
                    if (result)
                    {
                        pDataOut = (uint*)ptr.ToPointer();
                        // The four bytes are taken as one uint in the machine's own byte order,
                        // with no conversion.
                        vendorID = *pDataOut;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                // The buffer is freed only if it was allocated. RtNvmeDiskClose below runs on
                // every path, even when the open failed or threw.
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }

                // 關閉裝置。
                RealTekPCIeNativeMethods.RtNvmeDiskClose(targetDiskDriveIndex);

                // 檢查執行結果。
                if (result)
                {
                    // result is false after any failure or exception, so conversion only happens
                    // for a value that was actually read.
                    FlashVendorNumberToString(vendorID, out flashVendorAbbreviation);
                }
            }

            return result;
        }

        private static void FlashVendorNumberToString(uint flashVendorNumber, out string flashVendorAbbreviation)
        {
            Norrano.ComputerSystemHardware.Storage.NANDFlash.NandFlashDeviceVendorID flashVendor = null;

            // 設訂初始值。
            flashVendorAbbreviation = string.Empty;

            // 檢查參數。
            if (flashVendorNumber <= 0) { return; }

            // The value is unsigned, so the check above returns only for 0. Any other number is
            // wrapped here, and its Abbreviation becomes the result if it is not blank.
            flashVendor = new NANDFlash.NandFlashDeviceVendorID() { RawValue = flashVendorNumber };

            // 檢查執行結果。
            if (string.IsNullOrEmpty(flashVendor.Abbreviation) || string.IsNullOrWhiteSpace(flashVendor.Abbreviation)) { return; }

            flashVendorAbbreviation = flashVendor.Abbreviation;
        }
        #endregion
    }
}
