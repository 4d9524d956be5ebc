/*
 * Chooses a UI theme manufacturer from a list of detected drives, and builds integers from raw
 * byte arrays in little-endian order, with byte 0 as the lowest byte. The LeftShift helpers each
 * return 0 when the array is shorter than they need, instead of throwing. LeftShift takes a byte
 * count, and the numbered variants read a fixed count. ToBackgroundStyle relies on
 * CheckAnyTargetVendorExist, which is the only caller-facing use of the Check region.
 */
using System.Collections.Generic;
using System.Linq;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// DiskDrive info convert.
    /// </summary>
    public class DiskDriveConverter
    {
        /// <summary>
        /// Picks the UI theme: Seltevia if any listed drive reports that manufacturer, otherwise
        /// Norrano, including for an empty list.
        /// </summary>
        public static StorageManufacturers ToBackgroundStyle(List<GenericDiskDrive> sourceDiskDrives)
        {
            // Norrano is the fallback, so a null result is never returned.
            var backgroundUI = StorageManufacturers.Norrano;

            // Seltevia wins as soon as one drive matches, whatever the other drives report.
            if (CheckAnyTargetVendorExist(StorageManufacturers.Seltevia, sourceDiskDrives))
            {
                backgroundUI = StorageManufacturers.Seltevia;
            }

            return backgroundUI;
        }

        #region Left shift

        /// <summary>
        /// Combines the first sourceLeftShiftCount bytes, with byte i shifted by 8*i. For example,
        /// {0x01,0x02,0x03,0x04} with a count of 3 gives 0x030201.
        /// </summary>
        public static long LeftShift(byte[] sourceRawValue, int sourceLeftShiftCount)
        {
            long result = 0;
            int currentCount = 0;
            int ofsetNumber = 0;

            currentCount = sourceRawValue.Count();

            if (currentCount == 0)
            {
                return result;
            }

            int leftShiftNumber = sourceLeftShiftCount;

            // The count is clamped to the array length, so a count of 10 on a 4-byte array reads
            // just 4 bytes.
            if (sourceLeftShiftCount > currentCount)
            {
                leftShiftNumber = currentCount;
            }

            // A count of 0, 1 or a negative number falls through to here and yields byte 0 alone.
            if (leftShiftNumber < 2)
            {
                result = sourceRawValue[0];
                return result;
            }

            for (int i = 0; i < leftShiftNumber; i++)
            {
                if (i > 0)
                {
                    ofsetNumber = i * 8;
                    // The cast to long comes before the shift, so shifts of 32 or more keep their
                    // bits instead of wrapping as an int shift would.
                    result = result | ((long)sourceRawValue[i] << ofsetNumber);
                }
                else
                {
                    result = sourceRawValue[i];
                }
            }

            return result;
        }

        /// <summary>
        /// Reads two bytes, so {0x34,0x12} gives 0x1234.
        /// </summary>
        public static long LeftShift2(byte[] sourceRawValue)
        {
            long result = 0;

            if (sourceRawValue.Count() < 2)
            {
                return result;
            }

            result = (sourceRawValue[1] << 8) | (sourceRawValue[0]);

            return result;
        }

        /// <summary>
        /// Reads the two bytes starting at sourceStartOffset. For example, offset 2 on
        /// {0,0,0x34,0x12} gives 0x1234.
        /// </summary>
        public static long LeftShift2(byte[] sourceRawValue, int sourceStartOffset)
        {
            long result = 0;
            int count = 0;

            count = sourceRawValue.Count();

            if (count == 0 || sourceStartOffset >= count)
            {
                return result;
            }

            // The second byte must also be in range. An offset that points at the last byte
            // returns 0.
            if ((sourceStartOffset + 1) >= count)
            {
                return result;
            }

            result = (sourceRawValue[sourceStartOffset + 1] << 8) | (sourceRawValue[sourceStartOffset]);

            return result;
        }

        /// <summary>
        /// Reads three bytes, so {0x56,0x34,0x12} gives 0x123456.
        /// </summary>
        public static long LeftShift3(byte[] sourceRawValue)
        {
            long result = 0;

            if (sourceRawValue.Count() < 3)
            {
                return result;
            }

            result = (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | (sourceRawValue[0]);

            return result;
        }

        /// <summary>
        /// Reads four bytes, with byte 3 as the highest.
        /// </summary>
        public static long LeftShift4(byte[] sourceRawValue)
        {
            long result = 0;

            if (sourceRawValue.Count() < 4)
            {
                return result;
            }

            result = (sourceRawValue[3] << 24) | (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | (sourceRawValue[0]);

            return result;
        }

        public static long LeftShift5(byte[] sourceRawValue)
        {
            long result = 0;

            if (sourceRawValue.Count() < 5)
            {
                return result;
            }

            // Byte 4 is shifted by 32, so it fills bits 32 to 39 above byte 3.
            result = ((long)sourceRawValue[4] << 32) | ((long)sourceRawValue[3] << 24) | (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | (sourceRawValue[0]);

            return result;
        }

        public static long LeftShift6(byte[] sourceRawValue)
        {
            long result = 0;

            if (sourceRawValue.Count() < 6)
            {
                return result;
            }

            // Byte 5 shifts by 40 and byte 4 by 32, so they fill bits 32 to 47.
            result = ((long)sourceRawValue[5] << 40) | ((long)sourceRawValue[4] << 32) | ((long)sourceRawValue[3] << 24) | (sourceRawValue[2] << 16) | (sourceRawValue[1] << 8) | (sourceRawValue[0]);

            return result;
        }

        #endregion // Left shift

        #region Check

        /// <summary>
        /// Returns true on the first drive whose manufacturer matches; an empty list or an Unknown
        /// target gives false.
        /// </summary>
        private static bool CheckAnyTargetVendorExist(StorageManufacturers targetManufacturer, List<GenericDiskDrive> sourceDiskDrives)
        {
            bool result = false;

            if (sourceDiskDrives.Count == 0)
            {
                return result;
            }

            if (targetManufacturer == StorageManufacturers.Unknown)
            {
                return result;
            }

            // The break stops at the first match, so duplicate matches don't matter.
            foreach (GenericDiskDrive item in sourceDiskDrives)
            {
                if (item.Manufacturer == targetManufacturer)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        #endregion // Check
    }
}
