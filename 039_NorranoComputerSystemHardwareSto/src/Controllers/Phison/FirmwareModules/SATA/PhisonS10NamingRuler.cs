/*
 * Parses a four-character Phison S10 revision, where the flash type in character 0 decides what
 * characters 1 and 3 mean.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.SATA
{
    using System;
    using System.Globalization;

    internal static class PhisonS10NamingRuler
    {
        /// <summary>
        /// destinationInfo is null for a blank revision or one that is not exactly four characters
        /// long. Otherwise an object is always produced, with unparseable characters treated as 0.
        /// </summary>
        public static void To(string sourceRevisionNumber, out PhisonS10FirmwareVersion destinationInfo)
        {
            string flashType = string.Empty;
            string firmwareType = string.Empty;
            string labelPartition = string.Empty;
            string firmwareVersion = string.Empty;
            int flashTypes = 0;
            int firmwareTypes = 0;
            int firmwareVersionValue = 0;
            CultureInfo provider = null;

            // Initialization(s)
            destinationInfo = null;

            // catch all of invalid arguments and return to exit for this method directly.
            if (string.IsNullOrEmpty(sourceRevisionNumber) || string.IsNullOrWhiteSpace(sourceRevisionNumber)) { return; }
            if (sourceRevisionNumber.Length != 4) { return; }

            // revision number to array
            provider = new CultureInfo("en-US");
            // Character 0 is the flash type, read as hex, then tried with
            // PhisonNumeric.TryToInt32, then set to 0.
            flashType = sourceRevisionNumber.Substring(0, 1);
            if (!int.TryParse(flashType, NumberStyles.HexNumber, provider, out flashTypes))
            {
                if (!PhisonNumeric.TryToInt32(flashType[0], out flashTypes))
                {
                    flashTypes = 0;
                }
            }

            // Character 1 is read as hex, and its meaning depends on the flash type chosen below.
            firmwareType = sourceRevisionNumber.Substring(1, 1);
            if (!int.TryParse(firmwareType, NumberStyles.HexNumber, provider, out firmwareTypes))
            {
                if (!PhisonNumeric.TryToInt32(firmwareType[0], out firmwareTypes))
                {
                    firmwareTypes = 0;
                }
            }

            labelPartition = sourceRevisionNumber.Substring(2, 1);
            // Character 3, read as hex, becomes the minor part of the version in both families.
            firmwareVersion = sourceRevisionNumber.Substring(3, 1);
            if (!int.TryParse(firmwareVersion, NumberStyles.HexNumber, provider, out firmwareVersionValue))
            {
                if (!PhisonNumeric.TryToInt32(firmwareVersion[0], out firmwareVersionValue))
                {
                    firmwareVersionValue = 0;
                }
            }

            destinationInfo = new PhisonS10FirmwareVersion();
            destinationInfo.FlashType = (PhisonS10FlashTypes)flashTypes;
            // For MLC flash types, character 1 is the major number and FirmwareType stays Unknown.
            // For TLC types, character 1 becomes FirmwareType and the major is fixed at 0. Any
            // other flash type leaves FirmwareVersion and BetaStatus at their defaults.
            switch (destinationInfo.FlashType)
            {
                case PhisonS10FlashTypes.NormalMlcSlc:
                case PhisonS10FlashTypes.NormalMlcBeta: // Flashtype MLC
                    {
                        destinationInfo.FirmwareVersion = new System.Version(string.Format("{0}.{1}", firmwareTypes, firmwareVersionValue));
                        destinationInfo.FirmwareType = PhisonS10FirmwareTypes.Unknown;
                        // BetaStatus comes from the flash type rather than from character 2, and
                        // is true only for the beta member of each pair.
                        destinationInfo.BetaStatus = (destinationInfo.FlashType == PhisonS10FlashTypes.NormalMlcBeta);

                        break;
                    }

                case PhisonS10FlashTypes.NormalTlc3dTlc:
                case PhisonS10FlashTypes.NormalTlcBeta: // Flashtype TLC
                    {
                        // For example, a TLC revision with 4 at position 1 and 9 at position 3
                        // gives FirmwareType cast from 4 and version 0.9.
                        destinationInfo.FirmwareVersion = new System.Version(string.Format("0.{0}", firmwareVersionValue));
                        destinationInfo.FirmwareType = (PhisonS10FirmwareTypes)firmwareTypes;
                        destinationInfo.BetaStatus = (destinationInfo.FlashType == PhisonS10FlashTypes.NormalTlcBeta);

                        break;
                    }
            }
        }
    }
}
