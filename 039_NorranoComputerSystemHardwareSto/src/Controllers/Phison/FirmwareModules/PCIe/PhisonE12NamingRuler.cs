/*
 * Parses a four-character Phison E12 revision into a PhisonE12FirmwareVersion, reading one field
 * from each character position.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.PCIe
{
    using System;
    using System.Globalization;

    internal static class PhisonE12NamingRuler
    {
        /// <summary>
        /// destinationInfo is null for a blank revision or one that is not exactly four characters
        /// long. Otherwise a new object is always produced, because characters that fail to parse
        /// fall back to 0 instead of ending the parse.
        /// </summary>
        public static void To(string sourceRevisionNumber, out PhisonE12FirmwareVersion destinationInfo)
        {
            string flashType = string.Empty;
            string cf = string.Empty;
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
            // Character 0 is the flash type, read as a hex digit, so 0-9 and A-F in either case
            // give 0-15. If that fails, PhisonNumeric.TryToInt32 is tried, and 0 is used if both
            // fail.
            flashType = sourceRevisionNumber.Substring(0, 1);
            if (!int.TryParse(flashType, NumberStyles.HexNumber, provider, out flashTypes))
            {
                if (!PhisonNumeric.TryToInt32(flashType[0], out flashTypes))
                {
                    flashTypes = 0;
                }
            }

            // Character 1, also read as hex, becomes the major part of FirmwareVersion.
            cf = sourceRevisionNumber.Substring(1, 1);
            if (!int.TryParse(cf, NumberStyles.HexNumber, provider, out firmwareTypes))
            {
                if (!PhisonNumeric.TryToInt32(cf[0], out firmwareTypes))
                {
                    firmwareTypes = 0;
                }
            }

            // Character 2 only marks the beta state, and character 3, read as hex, becomes the
            // minor part of the version.
            labelPartition = sourceRevisionNumber.Substring(2, 1);
            firmwareVersion = sourceRevisionNumber.Substring(3, 1);
            if (!int.TryParse(firmwareVersion, NumberStyles.HexNumber, provider, out firmwareVersionValue))
            {
                if (!PhisonNumeric.TryToInt32(firmwareVersion[0], out firmwareVersionValue))
                {
                    firmwareVersionValue = 0;
                }
            }

            destinationInfo = new PhisonE12FirmwareVersion();
            // For example, 31.2 gives version 1.2, flash type 3 and BetaStatus false. 31b2 gives
            // the same version with BetaStatus true, because any character other than a dot at
            // position 2 means beta.
            destinationInfo.FirmwareVersion = new System.Version(string.Format("{0}.{1}", firmwareTypes, firmwareVersionValue));
            destinationInfo.FlashType = (PhisonE12FlashTypes)flashTypes;
            destinationInfo.BetaStatus = (string.Compare(".", labelPartition, true, System.Globalization.CultureInfo.InvariantCulture) != 0);
        }
    }
}
