/*
 * Reads the NAND flash ID of an RTS5772 controller through the RealTek native NVMe API. When the
 * ID matches one of two known values, its abbreviation is appended to the drive's firmware
 * revision. GetFlashAbbreviation calls RetrieveFlashAbbreviation, which opens the drive and then
 * runs three steps in a fixed order. SendReadIdCommand rewrites a control register and issues the
 * read-ID command. CheckResponseForReadId polls until the controller reports completion.
 * ReadFlashIdText reads a 512-byte ID buffer and picks the first meaningful 8-byte ID.
 * ToFlashAbbreviation then maps that text, and the drive is closed in a finally block whatever
 * happened.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe
{
    /// <summary>
    /// RealTek RTS5772 型
    /// </summary>
    internal static class RealTekRts5772PCIeCommand
    {
        /// <summary>
        /// Default poll count for CheckResponseForReadId. It is also the value the response's value
        /// byte must equal for success.
        /// </summary>
        public const int VAL_MAX_RETRY = 100;
        /// <summary>
        /// Each ID is 8 bytes, so the 512-byte buffer holds 512 / 8 = 64 candidate IDs. Each
        /// becomes lowercase hex pairs joined by single spaces, the same form as the strings below.
        /// </summary>
        public const int VAL_ID_LENGTH = 8;
        public const int VAL_ID_BYTE_COUNT = 512;
        /// <summary>
        /// Entries that are all zero or all FF are skipped by IndexOfFlashID as holding no real ID.
        /// </summary>
        public const string TXT_DEFAULT_FLASH_ID = "00 00 00 00 00 00 00 00";
        public const string TXT_INVALID_FLASH_ID = "ff ff ff ff ff ff ff ff";
        /// <summary>
        /// Only these two exact IDs, compared case-insensitively, map to an abbreviation. Any other
        /// ID yields null.
        /// </summary>
        public const string TXT_B47R_FLASH_ID = "2c c3 08 32 ea 30 00 00";
        public const string TXT_SSV4_FLASH_ID = "ec 1c 98 3f 84 cb ec 1c";
        public const string TXT_B47R_ABBR = "B47R";
        public const string TXT_SSV4_ABBR = "SSV4";

        /// <summary>
        /// Invalid inputs return false with an empty string. If the hardware sequence fails, the
        /// result is false but the bare revision is still copied. An ID that was read but is not
        /// known returns true with the bare revision.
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

            // Read Flash ID.
            result = RetrieveFlashAbbreviation(targetDiskDriveIndex, out abbreviation);

            // 檢查執行結果。
            if (!result) { return result; }
            if (string.IsNullOrEmpty(abbreviation) || string.IsNullOrWhiteSpace(abbreviation)) { return result; }

            // 回傳 Firmware Revision 欄位內容與 Flash Vendor Acronym。
            combineFirmwareRevision = string.Format("{0}_{1}", targetDiskDriveFirmwareRevision, abbreviation);

            // Example: revision "FW01" with flash ID "2c c3 08 32 ea 30 00 00" gives "FW01_B47R".
            return result;
        }

        #region - Retrieve Data Method -

        /// <summary>
        /// Returns false on any failed step or exception; exceptions rethrown by SendReadIdCommand
        /// and ReadFlashIdText are absorbed by the catch below. A true result can still carry a
        /// null abbreviation when no ID was found or the ID is unknown.
        /// </summary>
        private static bool RetrieveFlashAbbreviation(int targetDiskDriveIndex, out string flashVendorAbbreviation)
        {
            // 檢查參數。
            bool result = false;
            string flashIdText = null;

            // 設定初始值。
            flashVendorAbbreviation = null;

            // 檢查參數。
            if (targetDiskDriveIndex < 0) { return result; }

            try
            {
                // 開啟目標快閃記憶體裝置。
                result = RealTekPCIeNativeMethods.RtNvmeDiskOpen(targetDiskDriveIndex);

                // 檢查執行結果。
                if (!result)
                {
                    // 顯示 Disk 開啟失敗訊息。
                    string message = string.Format("Disk{0} open failed", targetDiskDriveIndex);

                    // Returning here still runs the finally block, so RtNvmeDiskClose is called
                    // even though the open failed.
                    return result;
                }

                // 發送讀取快閃記憶體 ID 命令。
                result = SendReadIdCommand(targetDiskDriveIndex);

                // 檢查執行結果。
                if (!result) { return result; }

                // 檢查讀取快閃記憶體 ID 回應狀態。
                if (!CheckResponseForReadId(targetDiskDriveIndex, VAL_MAX_RETRY))
                {
                    // The poll reports timeout, error and exception alike as false, so the ID
                    // buffer is read only after the controller signalled success.
                    result = false;
                    return result;
                }

                // 讀取快閃記憶體 ID。
                result = ReadFlashIdText(targetDiskDriveIndex, out flashIdText);

                // 檢查執行結果。
                if (!result) { return result; }

                // 轉換為縮寫名稱。
                flashVendorAbbreviation = ToFlashAbbreviation(flashIdText);
            }
            catch (Exception)
            {
                // Any exception becomes a plain false, including those rethrown from the low-level
                // helpers.
                result = false;
            }
            finally
            {
                // 關閉裝置。
                RealTekPCIeNativeMethods.RtNvmeDiskClose(targetDiskDriveIndex);
            }

            return result;
        }
        #endregion

        #region - Low Level Command Method -

        /// <summary>
        /// 讀取元件上的快閃記憶體 ID。
        /// </summary>
        private static bool SendReadIdCommand(int targetDiskDriveIndex)
        {
            // 檢查參數。
            bool result = false;

            // Control register that is read and then written back before the read-ID command is
            // sent.
            uint readAddr = 0xA103C010;
            int byteCount = 0x04;
            IntPtr ptrBuffer = IntPtr.Zero;
            // Both byte arguments passed to RtNvmeLlfReadId are 0xFF.
            byte ch = 0xFF;
            byte ce = 0xFF;
            List<byte> rawBuffer = null;
            ulong errorCode = 0;
            string message = string.Empty;

            // 檢查參數。
            if (targetDiskDriveIndex < 0) { return result; }

            try
            {
                // 分配緩衝區空間。
                ptrBuffer = Marshal.AllocHGlobal(byteCount);

                // 清空緩衝區。
                RealTekConverter.ClearBuffer(ptrBuffer, byteCount);

                // Low Level 讀取 DUT 暫存器數值。
                result = RealTekPCIeNativeMethods.RtNvmeReadReg(targetDiskDriveIndex, readAddr, byteCount, ptrBuffer);

                // 檢查回應結果。
                if (!result)
                {
                    // 顯示錯誤訊息。
                    errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);
                    message = string.Format("Disk{0} Llf read reg fail, Error: {1:X}", targetDiskDriveIndex, errorCode);

                    // A failed read stops the sequence before anything is written back to the
                    // register.
                    return result;
                }

                // 校正讀取指令。
                rawBuffer = new List<byte>();
                // The register bytes are copied into rawBuffer. The unmanaged buffer is then
                // rewritten by the three-argument ClearBuffer overload and written back to the
                // same address.
                RealTekConverter.ToByteArray(ptrBuffer, byteCount, ref rawBuffer);
                RealTekConverter.ClearBuffer(ptrBuffer, 1, byteCount);

                // Low Level 寫入 DUT 暫存器數值。
                result = RealTekPCIeNativeMethods.RtNvmeWriteReg(targetDiskDriveIndex, readAddr, byteCount, ptrBuffer);

                // 檢查回應結果。
                if (!result)
                {
                    // 顯示錯誤訊息。
                    errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);
                    message = string.Format("Disk{0} Llf write reg fail, Error: {1:X}", targetDiskDriveIndex, errorCode);

                    // If the write fails, the read-ID command is not sent.
                    return result;
                }

                // 發送讀取快閃記憶體 ID 指令。
                result = RealTekPCIeNativeMethods.RtNvmeLlfReadId(targetDiskDriveIndex, ch, ce);

                // 檢查回應結果。
                if (!result)
                {
                    // 顯示錯誤訊息。
                    errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);
                    message = string.Format("Disk{0} read flash id cmd fail, Error: {1:X}", targetDiskDriveIndex, errorCode);

                    return result;
                }
            }
            catch
            {
                // The exception is rethrown unchanged after the finally block frees the buffer,
                // and RetrieveFlashAbbreviation catches it.
                throw;
            }
            finally
            {
                if (ptrBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrBuffer);
                }
            }

            // True only when the read, the write and the read-ID command all succeeded.
            return result;
        }
        #endregion

        #region - Response Method -

        /// <summary>
        /// 檢查快閃記憶體 ID 讀取是否完成。
        /// </summary>
        private static bool CheckResponseForReadId(int targetDiskDriveIndex, int responseRetryCount)
        {
            // 檢查參數。
            bool result = false;
            // isDone is what the method returns. result only holds the outcome of the last native
            // call.
            bool isDone = false;
            RealtekResponseState respondResult = RealtekResponseState.RESPONSE_WAITING;

            int maxRetry = VAL_MAX_RETRY;
            int retryCount = 0;
            IntPtr ptrBuffer = IntPtr.Zero;
            int byteCount = VAL_ID_BYTE_COUNT;
            ulong errorCode = 0;
            string message = string.Empty;

            // 檢查參數。
            if (targetDiskDriveIndex < 0) { return result; }

            maxRetry = responseRetryCount;
            // A retry count of 0 falls back to 100. A negative count makes the loop run zero
            // times, so the method returns false.
            if (maxRetry == 0) { maxRetry = VAL_MAX_RETRY; }

            try
            {
                // One 512-byte buffer is reused for every poll and cleared before each call.
                ptrBuffer = Marshal.AllocHGlobal(byteCount);

                for (; retryCount < maxRetry; retryCount++)
                {
                    // Each attempt waits 20 ms first, so the default 100 attempts allow about 2
                    // seconds plus call time.
                    Thread.Sleep(20);

                    // 清空緩衝區。
                    RealTekConverter.ClearBuffer(ptrBuffer, byteCount);

                    result = RealTekPCIeNativeMethods.RtNvmeLlfResp(targetDiskDriveIndex, byteCount, ptrBuffer);

                    if (result)
                    {
                        message = string.Format("Disk{0} Read flash id done.\n", targetDiskDriveIndex);
                    }
                    else
                    {
                        errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);
                        message = string.Format("Disk{0} Llf read flash id cmd fail, Error: {1:X}", targetDiskDriveIndex, errorCode);

                        // A failed response call ends polling at once instead of retrying.
                        break;
                    }

                    // A WAITING state neither breaks the loop nor sets isDone, so polling moves on
                    // to the next attempt.
                    respondResult = CheckResponseForReadIdByBuffer(ptrBuffer, byteCount);

                    if (respondResult == RealtekResponseState.RESPONSE_ERROE)
                    {
                        message = string.Format("[DUT {0}] Llf response get error", targetDiskDriveIndex);
                        break;
                    }

                    if (respondResult == RealtekResponseState.RESPONSE_SUCCESS)
                    {
                        message = string.Format("[DUT {0}] Llf response success", targetDiskDriveIndex);
                        isDone = true;
                        break;
                    }
                }

                // The limit is reached only when every attempt returned WAITING; isDone is then
                // still false.
                if (retryCount >= maxRetry)
                {
                    message = string.Format("[DUT {0}] Read flash id timeout\n", targetDiskDriveIndex);
                }
            }
            catch (Exception)
            {
                isDone = false;
            }
            finally
            {
                // Windows 系統環境請在使用完後，務必呼叫 FreeHGlobal 方法以釋放記憶體空間。
                if (ptrBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrBuffer);
                }
            }

            return isDone;
        }

        /// <summary>
        /// Parses the first four response bytes. Byte 0 is the type, byte 1 the value, and bytes 2
        /// and 3 form a little-endian 16-bit count.
        /// </summary>
        private static RealtekResponseState CheckResponseForReadIdByBuffer(IntPtr pRespData, int dataLen)
        {
            RealtekResponseState result = RealtekResponseState.RESPONSE_WAITING;
            byte retType = 0;
            byte retVal = 0;
            ushort cnt = 0;
            List<byte> rawBytes = new List<byte>();

            // 轉換緩衝區資料為 Byte 陣列
            RealTekConverter.ToByteArray(pRespData, dataLen, ref rawBytes);

            // 檢查執行結果
            if (rawBytes.Count == 0)
            {
                // An empty conversion counts as an error. A buffer of one to three bytes would
                // make the index reads below throw, and the caller's catch turns that into false.
                result = RealtekResponseState.RESPONSE_ERROE;
                return result;
            }

            retType = rawBytes[0];
            retVal = rawBytes[1];
            cnt = rawBytes[3];
            // Example: bytes 2 and 3 of 0x0C and 0x00 give (0x00 << 8) + 0x0C = 0x000C.
            cnt = (ushort)((cnt << 8) + rawBytes[2]);

            // Check prsp type and value
            switch (cnt)
            {
                case 0x0000:
                case 0x000c:
                    // Success needs type 0 and a value byte of 100 (0x64). Count 0 or 0x0C with
                    // any other type or value leaves the state WAITING, so polling continues.
                    if (retType == 0 && retVal == VAL_MAX_RETRY)
                    {
                        result = RealtekResponseState.RESPONSE_SUCCESS;
                    }
                    break;
                default:
                    // Any other count is an error and ends polling.
                    result = RealtekResponseState.RESPONSE_ERROE;
                    break;
            }

            return result;
        }
        #endregion

        #region - Flash ID Routine -

        /// <summary>
        /// Splits the raw buffer into 64 ID strings. It always indexes up to byte 511, so a
        /// non-empty source shorter than 512 bytes throws.
        /// </summary>
        private static void ToFlashIdString(List<byte> sourceRawBuffer, ref List<string> destinationFlashIdBuffer)
        {
            // 檢查參數
            int indexCount = 0;
            int localIndex = 0;
            int byteCount = VAL_ID_LENGTH;

            if (destinationFlashIdBuffer == null) { return; }
            if (destinationFlashIdBuffer.Count > 0) { destinationFlashIdBuffer.Clear(); }

            if ((sourceRawBuffer == null) || (sourceRawBuffer.Count == 0)) { return; }


            // 512 / 8 = 64 entries, whatever sourceRawBuffer.Count is.
            indexCount = VAL_ID_BYTE_COUNT / byteCount;

            for (int indexPos = 0; indexPos < indexCount; indexPos++)
            {
                string flashId = string.Empty;

                localIndex = byteCount * indexPos;

                for (int bytePos = 0; bytePos < byteCount; bytePos++)
                {
                    string subFlashId = string.Format("{0:X2} ", sourceRawBuffer[localIndex + bytePos]);

                    flashId = flashId + subFlashId;
                }

                // Example: bytes EC 1C 98 3F 84 CB EC 1C become "EC 1C 98 3F 84 CB EC 1C " and
                // then, after Trim and ToLower, "ec 1c 98 3f 84 cb ec 1c", which is the exact form
                // of the constants.
                destinationFlashIdBuffer.Add(flashId.Trim().ToLower());
            }
        }

        /// <summary>
        /// Returns the index of the first entry that is neither all zero nor all FF, ignoring case.
        /// A null or empty table, or one where every entry is skipped, gives -1.
        /// </summary>
        private static int IndexOfFlashID(List<string> flashIdTable)
        {
            int result = -1;

            StringComparison strCompare = StringComparison.InvariantCultureIgnoreCase;

            // 檢查執行結果。
            if ((flashIdTable == null) || (flashIdTable.Count == 0)) { return result; }

            for (int pos = 0; pos < flashIdTable.Count; pos++)
            {
                if (string.Compare(flashIdTable[pos], TXT_DEFAULT_FLASH_ID, strCompare) == 0) { continue; }
                if (string.Compare(flashIdTable[pos], TXT_INVALID_FLASH_ID, strCompare) == 0) { continue; }

                result = pos;
                break;
            }

            return result;
        }

        /// <summary>
        /// Reads one 512-byte block from a fixed device address and returns the first real flash ID
        /// found in it.
        /// </summary>
        private static bool ReadFlashIdText(int targetDiskDriveIndex, out string currentFlashIdText)
        {
            // 檢查參數。
            bool result = false;
            IntPtr ptrBuffer = IntPtr.Zero;
            int byteCount = VAL_ID_BYTE_COUNT;
            List<byte> allRawBuffer = null;
            uint locatedAddress = 0xA200A020;
            List<string> flashIdTable = null;
            string actualFlashIdText = string.Empty;
            int actualFlashIdIndex = -1;
            ulong errorCode = 0;
            string message = string.Empty;

            // 設定初始值。
            currentFlashIdText = string.Empty;

            // 檢查參數。
            if (targetDiskDriveIndex < 0) { return result; }

            try
            {
                // 分配緩衝區空間。
                ptrBuffer = Marshal.AllocHGlobal(byteCount);

                // 清空緩衝區。
                RealTekConverter.ClearBuffer(ptrBuffer, byteCount);

                // 讀取元件快閃記憶體 ID。
                result = RealTekPCIeNativeMethods.RtNvmeReadBlk(targetDiskDriveIndex, locatedAddress, 1, byteCount, ptrBuffer);

                // 檢查回應結果。
                if (!result)
                {
                    // 顯示錯誤訊息。
                    errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);
                    message = string.Format("Disk{0} Read flash id buffer fail, Error:{1:X}", targetDiskDriveIndex, errorCode);

                    // A failed block read returns false with an empty out value.
                    return result;
                }

                // 轉換為 Byte 陣列格式。
                allRawBuffer = new List<byte>();
                RealTekConverter.ToByteArray(ptrBuffer, byteCount, ref allRawBuffer);

                if (allRawBuffer.Count == 0)
                {
                    // This and the two early returns below hand back the true left by the
                    // successful block read, with currentFlashIdText still empty. The caller then
                    // finds no abbreviation and reports success without one.
                    return result;
                }

                // 轉換為快閃記憶體 ID 字串陣列。
                flashIdTable = new List<string>();
                ToFlashIdString(allRawBuffer, ref flashIdTable);

                if (flashIdTable.Count == 0)
                {
                    return result;
                }

                actualFlashIdIndex = IndexOfFlashID(flashIdTable);

                if (actualFlashIdIndex == -1)
                {
                    return result;
                }

                actualFlashIdText = flashIdTable[actualFlashIdIndex];
            }
            catch
            {
                // The exception is rethrown after the finally block frees the buffer, and
                // RetrieveFlashAbbreviation turns it into false.
                throw;
            }
            finally
            {
                if (ptrBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrBuffer);
                }

                if (!string.IsNullOrEmpty(actualFlashIdText) && !string.IsNullOrWhiteSpace(actualFlashIdText))
                {
                    currentFlashIdText = actualFlashIdText;
                    // The value an early return hands back is fixed before this finally block
                    // runs, so this assignment does not change it. The out value is set whenever
                    // an ID was found.
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Matches the whole string, ignoring case. A partial or differently spaced ID maps to
        /// null.
        /// </summary>
        private static string ToFlashAbbreviation(string flashIdText)
        {
            string result = null;
            StringComparison strCompare = StringComparison.InvariantCultureIgnoreCase;

            // 檢查參數。
            if (string.IsNullOrEmpty(flashIdText) || string.IsNullOrWhiteSpace(flashIdText))
            {
                return result;
            }

            if (string.Compare(flashIdText, TXT_B47R_FLASH_ID, strCompare) == 0)
            {
                result = TXT_B47R_ABBR;
            }
            else if (string.Compare(flashIdText, TXT_SSV4_FLASH_ID, strCompare) == 0)
            {
                result = TXT_SSV4_ABBR;
            }
            else
            {
                // Any ID other than the two known ones gives null, so GetFlashAbbreviation keeps
                // the bare revision.
                result = null;
            }

            return result;
        }
        #endregion
    }
}
