/*
 * Turns raw words of a drive's identify data into usable values. Two- and four-word groups become
 * 64-bit sector counts, and single words become flag enums or lists of feature types by testing
 * fixed bits. The methods are independent and share no state, so callers may use them in any
 * order. Every method starts its output at zero, None or an empty list, and leaves it so when the
 * input word is zero or the word count is wrong. Bits without a matching test are ignored.
 */
using System;
using System.Linq;

namespace Norrano.ComputerSystemHardware.Storage.Win32.SATA
{
    internal static class SATAConverter
    {
        #region Static Methods

        /// <summary>
        /// 計算 Sector 容量
        /// </summary>
        /// <param name="sourceNumberOfUserAddressableLogicalSectors"></param>
        /// <param name="destinationLogicalSizeSectors"></param>
        public static void CalculateNumberOfUserAddressableLogicalSectors(ushort[] sourceNumberOfUserAddressableLogicalSectors, out UInt64 destinationLogicalSizeSectors)
        {
            // The out value is set before any check, so a rejected input still yields 0. The
            // source must hold exactly two words, low word first. A null array makes the LINQ
            // Count call throw rather than return.
            destinationLogicalSizeSectors = 0;

            if (sourceNumberOfUserAddressableLogicalSectors.Count() != 2)
            {
                return;
            }

            destinationLogicalSizeSectors = sourceNumberOfUserAddressableLogicalSectors[0];
            // The UInt32 cast keeps the shifted high word unsigned so it can be OR'd into the
            // UInt64; a high word of 0xFFFF gives 0xFFFF0000. Example: words {0x0000, 0x0001} give
            // 0x0000 | (0x0001 << 16) = 0x10000, which is 65536 sectors.
            destinationLogicalSizeSectors = destinationLogicalSizeSectors | ((UInt32)sourceNumberOfUserAddressableLogicalSectors[1] << 16);
        }

        /// <summary>
        /// 計算 ADMIN MAX LBA 容量
        /// </summary>
        /// <param name="sourceMaximumUserLBA"></param>
        /// <param name="destinationLogicalSizeSectors"></param>
        public static void CalculateMaximumUserLBA(ushort[] sourceMaximumUserLBA, out UInt64 destinationLogicalSizeSectors)
        {
            // Set first so the early return below still leaves a defined result of 0.
            destinationLogicalSizeSectors = 0;

            // Only a four-word source is accepted. The words fill bits 0 to 63, low word first.
            if (sourceMaximumUserLBA.Count() != 4)
            {
                return;
            }

            destinationLogicalSizeSectors = sourceMaximumUserLBA[0];
            destinationLogicalSizeSectors = destinationLogicalSizeSectors | ((UInt32)sourceMaximumUserLBA[1] << 16);
            // Words 2 and 3 are cast to UInt64 before shifting because a 32-bit shift masks its
            // count to five bits: a shift of 32 would become 0 and a shift of 48 would become 16,
            // folding the word back into the low bits. Example: {0x0000, 0x0000, 0x0001, 0x0000}
            // gives 0x100000000, which is 4294967296.
            destinationLogicalSizeSectors = destinationLogicalSizeSectors | ((UInt64)sourceMaximumUserLBA[2] << 32);
            destinationLogicalSizeSectors = destinationLogicalSizeSectors | ((UInt64)sourceMaximumUserLBA[3] << 48);
        }

        /// <summary>
        /// 轉換 Serial ATA Capabilities
        /// </summary>
        /// <param name="sourceSerialATACapabilities"></param>
        /// <param name="destinationValue"></param>
        public static void ToCapabilities(ushort sourceSerialATACapabilities, out SATACapabilityTypes destinationValue)
        {
            // A zero word returns None at once. Otherwise bits 0 to 3, 8 and 10 are tested one by
            // one and the matching flags are OR'd together. Example: 0x010A has bits 1, 3 and 8
            // set and gives SATAGen1SignalingSpeed | SATAGen3SignalingSpeed | NCQ.
            destinationValue = SATACapabilityTypes.None;

            if (sourceSerialATACapabilities == 0)
            {
                return;
            }

            if ((sourceSerialATACapabilities & 0x0001) > 0)
            {
                // Bit 0 is tested first, so plain assignment here loses nothing; every later bit
                // ORs onto this value.
                destinationValue = SATACapabilityTypes.Cleared2Zero;
            }

            if ((sourceSerialATACapabilities & 0x0002) > 0)
            {
                destinationValue = destinationValue | SATACapabilityTypes.SATAGen1SignalingSpeed;
            }

            if ((sourceSerialATACapabilities & 0x0004) > 0)
            {
                destinationValue = destinationValue | SATACapabilityTypes.SATAGen2SignalingSpeed;
            }

            if ((sourceSerialATACapabilities & 0x0008) > 0)
            {
                destinationValue = destinationValue | SATACapabilityTypes.SATAGen3SignalingSpeed;
            }

            if ((sourceSerialATACapabilities & 0x0100) > 0)
            {
                destinationValue = destinationValue | SATACapabilityTypes.NCQ;
            }

            // Bits 4 to 7, 9 and 11 to 15 have no test, so a nonzero word with only those bits
            // set, such as 0x0200, still returns None.
            if ((sourceSerialATACapabilities & 0x0400) > 0)
            {
                destinationValue = destinationValue | SATACapabilityTypes.PHYEventCounts;
            }
        }

        /// <summary>
        /// 轉換 Command and feature sets supported or enabled
        /// </summary>
        /// <param name="sourceCommandAndFeatureSetsSupportedOrEnabled"></param>
        /// <param name="destinationValue"></param>
        public static void ToCommandAndFeatureSetsEnabled(UInt16 sourceCommandAndFeatureSetsSupportedOrEnabled, ref System.Collections.Generic.List<SATACommandAndFeatureSetEnableTypes> destinationValue)
        {
            // The caller's list is filled in place and never replaced. A null list ends the method
            // with nothing done.
            if (destinationValue == null)
            {
                return;
            }

            // Clearing first means the list holds only what this word reports, even when the same
            // list is passed in for several words.
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceCommandAndFeatureSetsSupportedOrEnabled == 0)
            {
                return;
            }

            //**************************
            // Word 82
            //**************************
            if ((sourceCommandAndFeatureSetsSupportedOrEnabled & 0x0001) > 0)
            {
                // Only bit 0 is read from this word. A word of 0x0001 adds Smart, and any other
                // bits alone leave the list empty.
                destinationValue.Add(SATACommandAndFeatureSetEnableTypes.Smart);
            }
        }

        /// <summary>
        /// 轉換 Command and feature sets supported or enabled
        /// </summary>
        /// <param name="sourceCommandAndFeatureSetsSupportedOrEnabled"></param>
        /// <param name="destinationValue"></param>
        public static void ToCommandAndFeatureSetsEnabled86(UInt16 sourceCommandAndFeatureSetsSupportedOrEnabled, ref System.Collections.Generic.List<SATACommandAndFeatureSetEnableTypes> destinationValue)
        {
            // Follows the same null, clear and zero rules as ToCommandAndFeatureSetsEnabled, but
            // reads bits 3 and 5. Example: 0x0028 adds APM and then PUIS, in that order.
            if (destinationValue == null)
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceCommandAndFeatureSetsSupportedOrEnabled == 0)
            {
                return;
            }

            //**************************
            // Word 86
            //**************************
            // APM - Advanced Power Management feature set
            if ((sourceCommandAndFeatureSetsSupportedOrEnabled & 0x0008) > 0)
            {
                destinationValue.Add(SATACommandAndFeatureSetEnableTypes.APM);
            }

            // PUIS - Device Power-Up In Standby feature
            if ((sourceCommandAndFeatureSetsSupportedOrEnabled & 0x0020) > 0)
            {
                destinationValue.Add(SATACommandAndFeatureSetEnableTypes.PUIS);
            }
        }

        /// <summary>
        /// 轉換 Data Set Management command supported
        /// </summary>
        /// <param name="sourceSerialATACapabilities"></param>
        /// <param name="destinationValue"></param>
        public static void ToDataSetManagementCommandSupported(ushort sourceSerialATACapabilities, out SATADataSetManagementCommandSupportTypes destinationValue)
        {
            // Only bit 0 is tested. 0x0001 gives Trim, and every other nonzero word without bit 0
            // gives None.
            destinationValue = SATADataSetManagementCommandSupportTypes.None;

            if (sourceSerialATACapabilities == 0)
            {
                return;
            }

            if ((sourceSerialATACapabilities & 0x0001) > 0)
            {
                destinationValue = destinationValue | SATADataSetManagementCommandSupportTypes.Trim;
            }
        }

        /// <summary>
        /// 轉換 Serial ATA feature set supported
        /// </summary>
        /// <param name="sourceSerialATAFeaturesSupported"></param>
        /// <param name="destinationValue"></param>
        public static void ToSerialATAFeaturesSupported(ushort sourceSerialATAFeaturesSupported, out SATAFeaturesSupportTypes destinationValue)
        {
            // Bits 1 to 9 each map to one flag, and the matching flags are OR'd together; bit 0
            // and bits 10 to 15 are ignored. Example: 0x0104 has bits 2 and 8 set and gives
            // DmaSetupAutoActivate | DEVSLP.
            destinationValue = SATAFeaturesSupportTypes.None;

            if (sourceSerialATAFeaturesSupported == 0)
            {
                return;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0002) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.NonZeroOffsets;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0004) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.DmaSetupAutoActivate;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0008) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.DIPM;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0010) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.InOrderData;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0020) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.HardwareFeatureControl;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0040) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.SoftwareSettingsPreservation;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0080) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.NCQAutosense;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0100) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.DEVSLP;
            }

            if ((sourceSerialATAFeaturesSupported & 0x0200) > 0)
            {
                destinationValue = destinationValue | SATAFeaturesSupportTypes.HybridInformation;
            }
        }
        #endregion
    }
}
