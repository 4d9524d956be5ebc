/*
 * Translates values reported by the Realtek layer into the library's own types. A
 * connect-interface number becomes a storage bus type, a model number becomes a manufacturer (some
 * overloads first check the firmware-revision format), and Realtek error numbers become Win32
 * error codes. IsCorrectFirmareRevisionFormat decides whether the ToManufacturer overloads that
 * take a revision ever reach the Version2 naming convention. The private ToStorageBusInterfaceType
 * reads a bus type from the revision's first letter. Every member is static, and no state is kept
 * between calls.
 */
using System;

using Norrano.Win32;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek
{
    internal static class RealTekDataConverter
    {
        /// <summary> 字串長度。 </summary>
        public const int VAL_FIRMWARE_REVISION_LENGTH = 8;

        /// <summary> PCIe Device 的第一個文字(V)。 </summary>
        public const string TXT_FIRMWARE_REVISION_PCIE_1ST_CHARACTER = "V";

        /// <summary> SATA Device 的第一個文字(X)。 </summary>
        public const string TXT_FIRMWARE_REVISION_SATA_1ST_CHARACTER = "X";

        /// <summary>
        /// 傳回 Storage Bus Interface Type。
        /// </summary>
        public static StorageBusInterfaceTypes ToStorageInterface(int sourceConnectInterface)
        {
            StorageBusInterfaceTypes destinationStorageInterfaceType = StorageBusInterfaceTypes.None;
            RealTekCommandInterfaceTypes destinationRealTekCommandInterfaceType = RealTekCommandInterfaceTypes.Unknown;

            // The int is cast without a range check, so a number with no case below leaves the
            // result at None instead of throwing.
            destinationRealTekCommandInterfaceType = (RealTekCommandInterfaceTypes)sourceConnectInterface;

            switch (destinationRealTekCommandInterfaceType)
            {
                // Both NVMe command interfaces map to PCIe and SATA_IDE maps to SATA; Unknown and
                // any other value fall out of the switch as None.
                case RealTekCommandInterfaceTypes.PCIe_NVME:
                case RealTekCommandInterfaceTypes.PCIe_SCSI_NVME:
                    destinationStorageInterfaceType = StorageBusInterfaceTypes.PCIe;
                    break;
                case RealTekCommandInterfaceTypes.SATA_IDE:
                    destinationStorageInterfaceType = StorageBusInterfaceTypes.SATA;
                    break;
            }

            return destinationStorageInterfaceType;
        }

        /// <summary>
        /// 傳回 RealTek 製造商類別。
        /// </summary>
        public static StorageManufacturers ToManufacturer(string sourceModelNumber)
        {
            // 預設為 Unknown。
            StorageManufacturers result = StorageManufacturers.Unknown;
            ProductNamingRules customRule = ProductNamingRules.Version2;

            // The manufacturer comes only from parsing the model number under the fixed Version2
            // naming rule; this overload checks neither firmware nor bus type.
            result = ProductNamingConventionBase.CreateInstance(customRule).ToManufacturer(sourceModelNumber);

            return result;
        }

        /// <summary>
        /// 傳回 RealTek 製造商類別。
        /// </summary>
        public static StorageManufacturers ToManufacturer(string sourceModelNumber, string sourceSerialNumber, StorageBusInterfaceTypes sourceInterfaceType, string sourceFirmwareRevision)
        {
            // 預設為 Unknown。
            StorageManufacturers result = StorageManufacturers.Unknown;
            ProductNamingRules customRule = ProductNamingRules.Version2;

            // The firmware-revision format acts as a gate: if the revision does not fit the bus
            // type, the result is Unknown even when the model number alone would be recognised.
            if (!IsCorrectFirmareRevisionFormat(sourceInterfaceType, sourceFirmwareRevision))
            {
                return result;
            }

            // Unlike the three-argument overload, this one also hands the serial number to the
            // naming convention.
            result = ProductNamingConventionBase.CreateInstance(customRule).ToManufacturer(sourceModelNumber, sourceSerialNumber);

            return result;
        }

        /// <summary>
        /// 傳回 RealTek 製造商類別。
        /// </summary>
        public static StorageManufacturers ToManufacturer(string sourceModelNumber, StorageBusInterfaceTypes sourceInterfaceType, string sourceFirmwareRevision)
        {
            // 預設為 Unknown。
            StorageManufacturers result = StorageManufacturers.Unknown;
            ProductNamingRules customRule = ProductNamingRules.Version2;

            if(!IsCorrectFirmareRevisionFormat(sourceInterfaceType, sourceFirmwareRevision))
            {
                return result;
            }

            result = ProductNamingConventionBase.CreateInstance(customRule).ToManufacturer(sourceModelNumber);

            return result;
        }

        /// <summary>
        /// 是否為正確的韌體格式。
        /// </summary>
        public static bool IsCorrectFirmareRevisionFormat(StorageBusInterfaceTypes sourceInterfaceType, string sourceFirmareRevision)
        {
            // 預設為 false。
            bool result = false;

            // The comparison ignores case, so a PCIe revision starting with 'v' passes just as one
            // starting with 'V'.
            const StringComparison stringComparisonRule = StringComparison.InvariantCultureIgnoreCase;

            // 如果 Storage Bus Interface Type 是非支援的類型。
            if ((sourceInterfaceType == StorageBusInterfaceTypes.None)
                || (sourceInterfaceType == StorageBusInterfaceTypes.SAS)
                || (sourceInterfaceType == StorageBusInterfaceTypes.USB))
            {
                // None, SAS and USB are rejected here. Any other type that is neither SATA nor
                // PCIe also ends with false, because the switch below has no case for it.
                return result;
            }

            // 如果字串是 Null 或 是空字串。
            if ((string.IsNullOrEmpty(sourceFirmareRevision)) || (string.IsNullOrWhiteSpace(sourceFirmareRevision)))
            {
                // IsNullOrWhiteSpace already covers null and empty strings. It also rejects a
                // revision of eight spaces, which would otherwise pass the SATA length test.
                return result;
            }

            switch (sourceInterfaceType)
            {
                // SATA only needs exactly 8 characters, whatever they are: "X1234567" passes,
                // while "X12345678" (9 characters) and "X123" fail.
                case StorageBusInterfaceTypes.SATA:
                    //　如果字串長度是 8。
                    if (sourceFirmareRevision.Length == VAL_FIRMWARE_REVISION_LENGTH)
                    {
                        // IDE/SATA Model。
                        result = true;
                    }
                    break;
                // PCIe needs at least 8 characters and a leading V: "V1234567" and "V123456789"
                // pass, while "X1234567" and "V123" fail.
                case StorageBusInterfaceTypes.PCIe:
                    // 如果字串長度是 8 或是更長。
                    if (sourceFirmareRevision.Length >= VAL_FIRMWARE_REVISION_LENGTH)
                    {
                        // PCIe(V) Model。
                        result = sourceFirmareRevision.IndexOf(TXT_FIRMWARE_REVISION_PCIE_1ST_CHARACTER, stringComparisonRule) == 0;
                    }
                    break;
            }


            return result;
        }

        /// <summary>
        /// 轉換為 Win32 Error Code。
        /// </summary>
        public static int ToWin32ErrorCode(ulong sourceRtErrorNumber)
        {
            // The ulong is narrowed to int and then cast to the enum; in the default unchecked
            // context only its low 32 bits reach the switch in the overload below.
            return ToWin32ErrorCode((RealTekErrorNumber)(int)sourceRtErrorNumber);
        }

        /// <summary>
        /// 轉換為 Win32 Error Code。
        /// </summary>
        public static int ToWin32ErrorCode(RealTekErrorNumber sourceRtErrorNumber)
        {
            int result = 0;

            switch (sourceRtErrorNumber)
            {
                case RealTekErrorNumber.Success:
                    result = Win32ErrorCode.ERROR_SUCCESS; //0;
                    break;
                case RealTekErrorNumber.DeviceOpenFailed:
                    result = Win32ErrorCode.ERROR_FILE_NOT_FOUND; //2;
                    break;
                case RealTekErrorNumber.DeviceIoError:
                // DeviceIoError shares the default with every unlisted number, so any failure
                // other than an open failure is reported as access denied (5).
                default:
                    result = Win32ErrorCode.ERROR_ACCESS_DENIED; //5;
                    break;
            }

            return result;
        }

        #region << 私用函式 (Private Function()) >>

        /// <summary>
        /// 傳回 Storage Bus Interface Type。
        /// </summary>
        static StorageBusInterfaceTypes ToStorageBusInterfaceType(string sourceFirmareRevision)
        {
            // 預設為 None。
            StorageBusInterfaceTypes result = StorageBusInterfaceTypes.None;
            // Reads the bus type from a revision of exactly 8 characters: 'X' first gives SATA,
            // 'V' first gives PCIe, and any other first letter or length gives None. For example,
            // "V0123456" gives PCIe and "V01234567" gives None.
            const StringComparison stringComparisonRule = StringComparison.InvariantCultureIgnoreCase;

            // 如果字串是 Null 或 是空字串。
            if ((string.IsNullOrEmpty(sourceFirmareRevision)) || (string.IsNullOrWhiteSpace(sourceFirmareRevision)))
            {
                return result;
            }

            // 如果字串長度不符預期。
            if (sourceFirmareRevision.Length != VAL_FIRMWARE_REVISION_LENGTH)
            {
                return result;
            }

            //　如果字串長度是 8。
            if (sourceFirmareRevision.Length == VAL_FIRMWARE_REVISION_LENGTH)
            {
                // IDE/SATA Model。
                if (sourceFirmareRevision.IndexOf(TXT_FIRMWARE_REVISION_SATA_1ST_CHARACTER, stringComparisonRule) == 0)
                {
                    result = StorageBusInterfaceTypes.SATA;
                }
                // PCIe (V) (Intel NVMe Driver) or
                // PCIe (X) (Realtek SCSI Driver & Inbox NVMe Driver/Native NVMe/Vendor Device Driver(NVME(1.2)).
                else if (sourceFirmareRevision.IndexOf(TXT_FIRMWARE_REVISION_PCIE_1ST_CHARACTER, stringComparisonRule) == 0)
                {
                    result = StorageBusInterfaceTypes.PCIe;
                }
            }

            return result;
        }

        #endregion
    }
}
