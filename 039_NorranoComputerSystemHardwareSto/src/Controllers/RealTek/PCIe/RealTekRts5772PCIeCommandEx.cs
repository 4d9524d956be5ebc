/*
 * Reads the NAND flash ID from a RealTek RTS5772 PCIe drive through RealTekPCIeNativeMethods and
 * appends a flash abbreviation to the drive's firmware revision. GetFlashAbbreviation runs the
 * sequence through ReadFlashIdText. That method opens the disk, then SendReadIdCommand reads and
 * rewrites a register and issues the read-ID command. CheckResponseForReadId then polls the
 * response until its status shows success or error. Finally ReadIdText reads a 512-byte ID block,
 * splits it into 8-byte hex groups and keeps the group that NandFlashInfo.IndexOfNandFlashID
 * points to. The disk is closed in a finally block, and the command, polling and block-read steps
 * each allocate and free their own unmanaged buffer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;

using Norrano.ComputerSystemHardware.Storage.NANDFlash;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.PCIe
{
    /// <summary>
    /// Holds no state; RetrieveFlashAbbreviation in RealTekPCIeCommand creates a new instance for
    /// each lookup.
    /// </summary>
    internal class RealTekRts5772PCIeCommandEx
    {
        #region Constants

        /// <summary>
        /// Default number of 20 ms polls in CheckResponseForReadId, also used when a caller passes
        /// zero; 100 polls allow about 2 seconds of waiting.
        /// </summary>
        public const int VAL_MAX_RETRY = 100;
        /// <summary>
        /// Bytes per flash ID group; ToFlashIdString cuts the block into 512 / 8 = 64 groups of
        /// this size.
        /// </summary>
        public const int VAL_ID_LENGTH = 8;
        /// <summary>
        /// Size of both the polled response buffer and the flash ID block read from the device.
        /// </summary>
        public const int VAL_ID_BYTE_COUNT = 512;

        /// <summary>
        /// Register address that SendReadIdCommand reads 4 bytes from and writes back to before
        /// issuing the read-ID command.
        /// </summary>
        public const UInt32 VAL_OFFSET_FLASH_VENDOR_NUMBER = 0xA103C010;
        /// <summary>
        /// Device address that ReadIdText reads the 512-byte flash ID block from.
        /// </summary>
        public const UInt32 VAL_OFFSET_FLASH_ID = 0xA200A020;
        #endregion

        #region Constructors

        #endregion

        #region Attributes

        #endregion

        #region Operations


        #region GetFlashAbbreviation
        /// <summary>
        /// Appends "_" and the flash abbreviation to the firmware revision, so revision "A1" with
        /// abbreviation "B2" gives "A1_B2". The out value is empty when the support table is empty,
        /// the index is negative or the revision is blank; once those checks pass it holds at least
        /// the plain revision. The return value follows ReadFlashIdText alone, so a successful read
        /// with no recognized ID or no abbreviation still returns true with the revision unchanged.
        /// </summary>
        public bool GetFlashAbbreviation(int targetDiskDriveIndex, string targetDiskDriveFirmwareRevision, out string combineFirmwareRevision)
        {
            bool isSucceeded = false;
            string flashRevision = string.Empty;

            string flashAbbreviation = string.Empty;

            combineFirmwareRevision = string.Empty;

            // Checked first, so no device command is sent when there is no table to translate an
            // ID with.
            if (NandFlashSupportTableParser.Instance.IsEmpty())
            {
                return isSucceeded;
            }

            if (targetDiskDriveIndex < 0)
            {
                return isSucceeded;
            }

            if (string.IsNullOrEmpty(targetDiskDriveFirmwareRevision) || string.IsNullOrWhiteSpace(targetDiskDriveFirmwareRevision))
            {
                return isSucceeded;
            }

            // Set before any device access, so every later failure still leaves the caller with
            // the unmodified revision.
            combineFirmwareRevision = targetDiskDriveFirmwareRevision;

            isSucceeded = this.ReadFlashIdText(targetDiskDriveIndex, out flashRevision);

            if (!isSucceeded)
            {
                return isSucceeded;
            }

            // ReadFlashIdText can report success with an empty text when no group matched, so
            // blankness is checked apart from the return value.
            if (string.IsNullOrEmpty(flashRevision) || string.IsNullOrWhiteSpace(flashRevision))
            {
                return isSucceeded;
            }

            // A blank abbreviation from the support table keeps the plain revision.
            flashAbbreviation = NandFlashSupportTableParser.Instance.ToAbbreviation(flashRevision);

            if (string.IsNullOrEmpty(flashAbbreviation) || string.IsNullOrWhiteSpace(flashAbbreviation))
            {
                return isSucceeded;
            }

            combineFirmwareRevision = string.Format("{0}_{1}", targetDiskDriveFirmwareRevision, flashAbbreviation);

            return isSucceeded;
        }
        #endregion
        #endregion

        #region Implements

        #region ReadFlashIdText
        /// <summary>
        /// Runs the open, command, poll and read sequence for one disk. Any exception, including
        /// those rethrown by SendReadIdCommand and ReadIdText, becomes a false return with
        /// flashIdTxt left null or empty.
        /// </summary>
        private bool ReadFlashIdText(int targetDiskDriveIndex, out string flashIdTxt)
        {
            bool isSucceeded = false;
            flashIdTxt = null;

            flashIdTxt = null;

            if (targetDiskDriveIndex < 0)
            {
                return isSucceeded;
            }

            try
            {
                // The open must come before the register and command calls, which address the disk
                // by the same index.
                isSucceeded = RealTekPCIeNativeMethods.RtNvmeDiskOpen(targetDiskDriveIndex);

                if (!isSucceeded)
                {
                    string.Format("Disk{0} open failed", targetDiskDriveIndex);

                    return isSucceeded;
                }

                isSucceeded = this.SendReadIdCommand(targetDiskDriveIndex);

                if (!isSucceeded)
                {
                    return isSucceeded;
                }

                // Passing VAL_MAX_RETRY gives 100 polls; false here means an error status, a
                // failed driver call or a timeout.
                if (!this.CheckResponseForReadId(targetDiskDriveIndex, VAL_MAX_RETRY))
                {
                    isSucceeded = false;
                    return isSucceeded;
                }

                isSucceeded = this.ReadIdText(targetDiskDriveIndex, out flashIdTxt);
            }
            catch (Exception ex)
            {
                isSucceeded = false;
            }
            finally
            {
                // The finally runs on every path out of the try, including the early return after
                // a failed open, so close is called once per attempt.
                RealTekPCIeNativeMethods.RtNvmeDiskClose(targetDiskDriveIndex);
            }

            return isSucceeded;
        }
        #endregion

        #region SendReadIdCommand
        /// <summary>
        /// Prepares and issues the read-ID command in a fixed order: read the 4-byte register at
        /// VAL_OFFSET_FLASH_VENDOR_NUMBER, refill the same buffer through ClearBuffer's
        /// three-argument form, write it back, then call RtNvmeLlfReadId. The first failing native
        /// call stops the sequence and returns false. Exceptions are rethrown to ReadFlashIdText
        /// after the buffer is freed.
        /// </summary>
        private bool SendReadIdCommand(int targetDiskDriveIndex)
        {
            bool isSucceeded = false;

            UInt32 targetAddress = VAL_OFFSET_FLASH_VENDOR_NUMBER;
            int sizeToRead = 4;
            IntPtr pRespData = IntPtr.Zero;

            byte chipNumber = 0xFF;
            byte readMode = 0xFF;
            List<byte> readIdDatas = null;

            UInt64 errorCode = 0;
            string errorMessage = string.Empty;

            if (targetDiskDriveIndex < 0)
            {
                return isSucceeded;
            }

            // Request device read id.
            try
            {
                pRespData = Marshal.AllocHGlobal(sizeToRead);
                // Zeroed before the read so the 4-byte buffer starts from a known state.
                RealTekConverter.ClearBuffer(pRespData, sizeToRead);

                isSucceeded = RealTekPCIeNativeMethods.RtNvmeReadReg(targetDiskDriveIndex, targetAddress, sizeToRead, pRespData);

                if (!isSucceeded)
                {
                    errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);

                    errorMessage = string.Format("Disk{0} Llf read reg fail, Error: {1:X}", targetDiskDriveIndex, errorCode);

                    return isSucceeded;
                }

                readIdDatas = new List<byte>();
                RealTekConverter.ToByteArray(pRespData, sizeToRead, ref readIdDatas);


                // The same buffer is reused for the write, so whatever this call leaves in it is
                // what the register receives.
                RealTekConverter.ClearBuffer(pRespData, 1, sizeToRead);

                isSucceeded = RealTekPCIeNativeMethods.RtNvmeWriteReg(targetDiskDriveIndex, targetAddress, sizeToRead, pRespData);


                if (!isSucceeded)
                {
                    errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);

                    errorMessage = string.Format("Disk{0} Llf write reg fail, Error: {1:X}", targetDiskDriveIndex, errorCode);

                    return isSucceeded;
                }


                // Sent only after the register write succeeded; its response is collected
                // afterwards through RtNvmeLlfResp in CheckResponseForReadId.
                isSucceeded = RealTekPCIeNativeMethods.RtNvmeLlfReadId(targetDiskDriveIndex, chipNumber, readMode);

                if (!isSucceeded)
                {
                    errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);

                    errorMessage = string.Format("Disk{0} read flash id cmd fail, Error: {1:X}", targetDiskDriveIndex, errorCode);

                    return isSucceeded;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (pRespData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pRespData);
                }
            }

            return isSucceeded;
        }
        #endregion

        #region CheckResponseForReadId
        /// <summary>
        /// Polls the read-ID response up to responseRetryCount times, sleeping 20 ms before each
        /// poll. It returns true only when CheckResponseForReadIdByBuffer reports success. An error
        /// status, a failed RtNvmeLlfResp call, running out of retries or an exception all give
        /// false. A zero count becomes VAL_MAX_RETRY, and a negative count skips the loop and
        /// returns false.
        /// </summary>
        private bool CheckResponseForReadId(int targetDiskDriveIndex, int responseRetryCount)
        {
            bool isSucceeded = false;
            bool isRetrySucceeded = false;

            RealtekResponseState responseState = RealtekResponseState.RESPONSE_WAITING;

            int retry = VAL_MAX_RETRY;
            int counter = 0;

            IntPtr pRespData = IntPtr.Zero;
            int dataLen = VAL_ID_BYTE_COUNT;

            UInt64 errorCode = 0;
            string errorMessage = string.Empty;

            if (targetDiskDriveIndex < 0)
            {
                return isSucceeded;
            }

            retry = responseRetryCount;

            if (retry == 0)
            {
                retry = VAL_MAX_RETRY;
            }

            // Check the device response.
            try
            {
                pRespData = Marshal.AllocHGlobal(dataLen);

                for (counter = 0; counter < retry; counter++)
                {
                    // The sleep comes before the first poll too, so 100 retries wait at least 100
                    // × 20 = 2000 ms before giving up.
                    Thread.Sleep(20);

                    // Cleared each round so bytes left from an earlier poll are never decoded as
                    // the current response.
                    RealTekConverter.ClearBuffer(pRespData, dataLen);

                    isSucceeded = RealTekPCIeNativeMethods.RtNvmeLlfResp(targetDiskDriveIndex, dataLen, pRespData);

                    if (isSucceeded)
                    {
                        string.Format("Disk{0} Read flash id done.\n", targetDiskDriveIndex);
                    }
                    else
                    {
                        errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);

                        errorMessage = string.Format("Disk{0} Llf read flash id cmd fail, Error: {1:X}", targetDiskDriveIndex, errorCode);

                        break;
                    }

                    // A waiting state falls through to the next iteration; only error or success
                    // leave the loop early.
                    responseState = this.CheckResponseForReadIdByBuffer(pRespData, dataLen);

                    if (responseState == RealtekResponseState.RESPONSE_ERROE)
                    {
                        string.Format("[DUT {0}] Llf response get error", targetDiskDriveIndex);
                        break;
                    }
                    else if (responseState == RealtekResponseState.RESPONSE_SUCCESS)
                    {
                        string.Format("[DUT {0}] Llf response success", targetDiskDriveIndex);

                        isRetrySucceeded = true;
                        break;
                    }
                }


                // Reached only when every poll returned waiting, since both break paths leave
                // counter below retry.
                if (counter >= retry)
                {
                    string.Format("[DUT {0}] Read flash id timeout\n", targetDiskDriveIndex);
                }
            }
            catch (Exception ex)
            {
                isRetrySucceeded = false;
            }
            finally
            {
                if (pRespData != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pRespData);
                }
            }

            return isRetrySucceeded;
        }
        #endregion

        #region ReadIdText
        /// <summary>
        /// Reads the 512-byte flash ID block, turns it into 64 lowercase hex groups and keeps the
        /// group at the index that NandFlashInfo.IndexOfNandFlashID returns. Early returns after a
        /// successful block read pass back the true left by RtNvmeReadBlk with the text still
        /// empty, which GetFlashAbbreviation treats as no abbreviation.
        /// </summary>
        private bool ReadIdText(int targetDiskDriveIndex, out string currentFlashIdText)
        {
            bool isSucceeded = false;

            IntPtr ptrFlashID = IntPtr.Zero;
            int flashIDSize = VAL_ID_BYTE_COUNT;
            List<byte> readedFlashID = null;

            UInt32 targetAdress = VAL_OFFSET_FLASH_ID;

            List<string> targetGroupedFlashIdText = null;

            string foundFlashIdText = string.Empty;

            int foundFlashPos = -1;

            UInt64 errorCode = 0;
            string errorMessage = string.Empty;

            currentFlashIdText = string.Empty;

            if (targetDiskDriveIndex < 0)
            {
                return isSucceeded;
            }

            try
            {
                ptrFlashID = Marshal.AllocHGlobal(flashIDSize);
                RealTekConverter.ClearBuffer(ptrFlashID, flashIDSize);

                // Reads one 512-byte unit from VAL_OFFSET_FLASH_ID into the zeroed buffer.
                isSucceeded = RealTekPCIeNativeMethods.RtNvmeReadBlk(targetDiskDriveIndex, targetAdress, 1, flashIDSize, ptrFlashID);

                if (!isSucceeded)
                {
                    errorCode = RealTekPCIeNativeMethods.RtNvmeGetErrorCode(targetDiskDriveIndex);

                    errorMessage = string.Format("Disk{0} Read flash id buffer fail, Error:{1:X}", targetDiskDriveIndex, errorCode);

                    return isSucceeded;
                }

                readedFlashID = new List<byte>();
                RealTekConverter.ToByteArray(ptrFlashID, flashIDSize, ref readedFlashID);

                if (readedFlashID.Count == 0)
                {
                    return isSucceeded;
                }

                targetGroupedFlashIdText = new List<string>();
                this.ToFlashIdString(readedFlashID, ref targetGroupedFlashIdText);

                if (targetGroupedFlashIdText.Count == 0)
                {
                    return isSucceeded;
                }

                // A result of -1 means no group matched a known flash ID.
                foundFlashPos = NandFlashInfo.IndexOfNandFlashID(targetGroupedFlashIdText);

                if (foundFlashPos == -1)
                {
                    return isSucceeded;
                }

                foundFlashIdText = targetGroupedFlashIdText[foundFlashPos];
            }
            catch
            {
                throw;
            }
            finally
            {
                if (ptrFlashID != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrFlashID);
                }

                // foundFlashIdText is set only by the try's last statement, so this branch fires
                // only when the whole read and match succeeded; early returns and exceptions leave
                // the output empty.
                if (!string.IsNullOrEmpty(foundFlashIdText) && !string.IsNullOrWhiteSpace(foundFlashIdText))
                {
                    currentFlashIdText = foundFlashIdText;

                    isSucceeded = true;
                }
            }

            return isSucceeded;
        }
        #endregion

        #region CheckResponseForReadIdByBuffer
        /// <summary>
        /// Decodes the first four response bytes: byte 0 goes to updState, byte 1 to updResp, and
        /// bytes 2 and 3 form a little-endian opStatus. Status 0 or 12 with updState 0 and updResp
        /// 100 means success; status 0 or 12 otherwise means still waiting; any other status, or an
        /// empty buffer, means error. For example, bytes 00 64 0C 00 give status 0x000C = 12,
        /// updState 0 and updResp 0x64 = 100, so success.
        /// </summary>
        private RealtekResponseState CheckResponseForReadIdByBuffer(IntPtr pRespData, int dataLen)
        {
            RealtekResponseState responseState = RealtekResponseState.RESPONSE_WAITING;

            byte updState = 0, updResp = 0;
            UInt16 opStatus = 0;

            List<byte> result = new List<byte>();
            RealTekConverter.ToByteArray(pRespData, dataLen, ref result);

            if (result.Count == 0)
            {
                responseState = RealtekResponseState.RESPONSE_ERROE;
                return responseState;
            }

            updState = result[0];
            updResp = result[1];
            opStatus = result[3];
            // result[3] is shifted into the high byte and result[2] added as the low byte, so [2]
            // = 0x34 and [3] = 0x12 give 0x1234.
            opStatus = (UInt16)((opStatus << 8) + result[2]);

            switch (opStatus)
            {
                case 0:
                case 12:
                    {
                        if (updState == 0 && updResp == 100)
                        {
                            responseState = RealtekResponseState.RESPONSE_SUCCESS;
                        }
                    }
                    break;
                default:
                    {
                        responseState = RealtekResponseState.RESPONSE_ERROE;
                    }
                    break;
            }

            return responseState;
        }
        #endregion

        #region ToFlashIdString
        /// <summary>
        /// Fills destinationFlashIdBuffer with 64 strings, one per 8-byte group, each written as
        /// space-separated lowercase two-digit hex, so bytes 0xAB 0x01 … become "ab 01 …". A null
        /// destination is left alone, and the list is cleared first, so a null or empty source
        /// yields an empty list. The source must hold at least VAL_ID_BYTE_COUNT bytes, because
        /// indexes up to 511 are read whatever its count.
        /// </summary>
        private void ToFlashIdString(List<byte> sourceRawBuffer, ref List<string> destinationFlashIdBuffer)
        {
            int totalIdCount = 0;
            int flashIdGroupBeginIndex = 0;

            if (destinationFlashIdBuffer == null)
            {
                return;
            }

            if (destinationFlashIdBuffer.Count > 0)
            {
                destinationFlashIdBuffer.Clear();
            }


            if (sourceRawBuffer == null || sourceRawBuffer.Count == 0)
            {
                return;
            }


            // Id byte length is 8
            totalIdCount = RealTekRts5772PCIeCommandEx.VAL_ID_BYTE_COUNT / VAL_ID_LENGTH;
            for (int positionNumber = 0; positionNumber < totalIdCount; positionNumber++)
            {
                string rawFlashIdText = string.Empty;

                flashIdGroupBeginIndex = (VAL_ID_LENGTH * positionNumber);

                for (int idPositionNumber = 0; idPositionNumber < VAL_ID_LENGTH; idPositionNumber++)
                {
                    string idText = string.Format("{0:X2} ", sourceRawBuffer[flashIdGroupBeginIndex + idPositionNumber]);

                    rawFlashIdText += idText;
                }

                // Trim drops the trailing space that the "{0:X2} " format leaves after the last
                // byte.
                destinationFlashIdBuffer.Add(rawFlashIdText.Trim().ToLower());
            }
        }
        #endregion
        #endregion
    }
}
