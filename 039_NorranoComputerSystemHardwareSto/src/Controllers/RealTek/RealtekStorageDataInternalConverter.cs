/*
 * Recognises a Realtek-based controller from the order of SMART attribute identifiers that a drive
 * reports. Parse first tests the RealTek signature, which looks at the first ten identifiers and
 * yields RTS5733DL. Only if that fails does it test the longer AData signature, which looks at the
 * first twenty and yields RTS5735DL, and both report RealTek as the vendor. Identifiers are
 * compared by position, so the same set in another order, or with another attribute inserted, does
 * not match.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek
{
    using System;
    using System.Collections.Generic;

    using Norrano.ComputerSystemHardware.Storage.Win32.SATA;

    internal static class RealtekStorageDataInternalConverter
    {
        /// <summary>
        /// The return value only says whether the last signature test had enough entries to run,
        /// not whether it matched, so callers must check destinationVendor. For example, a list of
        /// 12 entries that fails the first signature returns false, because the second signature
        /// needs 20.
        /// </summary>
        public static bool Parse(List<DriveAttributeValue> sourceSmartInformation, out StorageControllerVendors destinationVendor, out RealTekControllerChipModels destinationChipset)
        {
            bool returnValue = false;

            // Initialization(s)
            destinationVendor = StorageControllerVendors.Unknown;
            destinationChipset = RealTekControllerChipModels.Unknown;
            // A null list throws at the first Count access, so callers must pass a list.
            returnValue = RealtekStorageDataInternalConverter.ParseMadeByRealTek(sourceSmartInformation, out destinationVendor, out destinationChipset);
            // When the first test matches, the AData test is skipped, so its outputs never
            // overwrite the RTS5733DL result.
            if (destinationVendor != StorageControllerVendors.RealTek)
            {
                // compare with AData ?
                returnValue = RealtekStorageDataInternalConverter.ParseMadeByAData(sourceSmartInformation, out destinationVendor, out destinationChipset);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns false for fewer than ten entries. With ten or more it returns true, and sets the
        /// outputs only if entries 0 to 9 carry exactly the listed identifiers; any further entries
        /// are ignored.
        /// </summary>
        private static bool ParseMadeByRealTek(System.Collections.Generic.List<DriveAttributeValue> sourceSmartInformation, out StorageControllerVendors destinationVendor, out RealTekControllerChipModels destinationChipset)
        {
            bool returnValue = false;

            // Initialization(s)
            destinationVendor = StorageControllerVendors.Unknown;
            destinationChipset = RealTekControllerChipModels.Unknown;

            // catch all of invalid arguments and return to exit for this method directly.
            if (sourceSmartInformation.Count == 0) { return returnValue; }
            if (sourceSmartInformation.Count < 10) { return returnValue; }

            returnValue = true;
            if (
                sourceSmartInformation[0].Identifier == 0x01 &&
                sourceSmartInformation[1].Identifier == 0x05 &&
                sourceSmartInformation[2].Identifier == 0x09 &&
                sourceSmartInformation[3].Identifier == 0x0c &&
                sourceSmartInformation[4].Identifier == 0xa1 &&
                sourceSmartInformation[5].Identifier == 0xa2 &&
                sourceSmartInformation[6].Identifier == 0xa3 &&
                sourceSmartInformation[7].Identifier == 0xa4 &&
                sourceSmartInformation[8].Identifier == 0xa6 &&
                sourceSmartInformation[9].Identifier == 0xa7)
            {
                // made by 'Realtek'
                destinationVendor = StorageControllerVendors.RealTek;
                destinationChipset = RealTekControllerChipModels.RTS5733DL;
            }

            return returnValue;
        }

        /// <summary>
        /// Works the same way with a twenty-entry signature that shares its first four identifiers
        /// with the RealTek one but differs from position 4 on. Fewer than twenty entries gives
        /// false, and a matching drive is still reported with the RealTek vendor.
        /// </summary>
        private static bool ParseMadeByAData(System.Collections.Generic.List<DriveAttributeValue> sourceSmartInformation, out StorageControllerVendors destinationVendor, out RealTekControllerChipModels destinationChipset)
        {
            bool returnValue = false;

            // Initialization(s)
            destinationVendor = StorageControllerVendors.Unknown;
            destinationChipset = RealTekControllerChipModels.Unknown;

            // catch all of invalid arguments and return to exit for this method directly.
            if (sourceSmartInformation.Count == 0) { return returnValue; }
            if (sourceSmartInformation.Count < 20) { return returnValue; }

            returnValue = true;
            if (
                sourceSmartInformation[0].Identifier == 0x01 &&
                sourceSmartInformation[1].Identifier == 0x05 &&
                sourceSmartInformation[2].Identifier == 0x09 &&
                sourceSmartInformation[3].Identifier == 0x0c &&

                sourceSmartInformation[4].Identifier == 0xa0 &&
                sourceSmartInformation[5].Identifier == 0xa1 &&
                sourceSmartInformation[6].Identifier == 0xa3 &&
                sourceSmartInformation[7].Identifier == 0xa4 &&
                sourceSmartInformation[8].Identifier == 0xa5 &&
                sourceSmartInformation[9].Identifier == 0xa6 && 
                sourceSmartInformation[10].Identifier == 0xa7 &&
                sourceSmartInformation[11].Identifier == 0x94 &&
                sourceSmartInformation[12].Identifier == 0x95 &&
                sourceSmartInformation[13].Identifier == 0x96 &&
                sourceSmartInformation[14].Identifier == 0x97 &&
                sourceSmartInformation[15].Identifier == 0x9f &&
                sourceSmartInformation[16].Identifier == 0xa8 &&
                sourceSmartInformation[17].Identifier == 0xa9 &&
                sourceSmartInformation[18].Identifier == 0xb1 &&
                sourceSmartInformation[19].Identifier == 0xb5)
            {
                // made by 'AData'
                destinationVendor = StorageControllerVendors.RealTek;
                destinationChipset = RealTekControllerChipModels.RTS5735DL;
            }

            return returnValue;
        }
    }
}
