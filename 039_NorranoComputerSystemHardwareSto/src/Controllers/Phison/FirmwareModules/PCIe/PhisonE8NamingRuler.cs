/*
 * Parses a four-character Phison E8 revision into a PhisonE8FirmwareVersion, reading one field
 * from each character position.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.PCIe
{
    using System;
    using System.Globalization;

    internal static class PhisonE8NamingRuler
    {
        /// <summary>
        /// destinationInfo is null for a blank revision or one that is not exactly four characters
        /// long. Otherwise a new object is always produced, because characters that fail to parse
        /// fall back to 0 instead of ending the parse.
        /// </summary>
        public static void To(string sourceRevisionNumber, out PhisonE8FirmwareVersion destinationInfo)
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
            // Character 0 is the flash type, read as a hex digit giving 0-15. If that fails,
            // PhisonNumeric.TryToInt32 is tried, and 0 is used if both fail.
            flashType = sourceRevisionNumber.Substring(0, 1);
            if (!int.TryParse(flashType, NumberStyles.HexNumber, provider, out flashTypes))
            {
                if (!PhisonNumeric.TryToInt32(flashType[0], out flashTypes))
                {
                    flashTypes = 0;
                }
            }

            cf = sourceRevisionNumber.Substring(1, 1);
            // Unlike the other positions, character 1 is parsed as a decimal digit in the current
            // culture. A letter such as A therefore fails here and is passed to
            // PhisonNumeric.TryToInt32, falling back to 0 if that also fails.
            if (!int.TryParse(cf, out firmwareTypes))
            {
                if (!PhisonNumeric.TryToInt32(cf[0], out firmwareTypes))
                {
                    firmwareTypes = 0;
                }
            }

            labelPartition = sourceRevisionNumber.Substring(2, 1);
            // Character 2 only marks the beta state, and character 3, read as hex, becomes the
            // minor part of the version.
            firmwareVersion = sourceRevisionNumber.Substring(3, 1);
            if (!int.TryParse(firmwareVersion, NumberStyles.HexNumber, provider, out firmwareVersionValue))
            {
                if (!PhisonNumeric.TryToInt32(firmwareVersion[0], out firmwareVersionValue))
                {
                    firmwareVersionValue = 0;
                }
            }

            destinationInfo = new PhisonE8FirmwareVersion();
            // For example, 31.2 gives version 1.2 and BetaStatus false. Any character other than a
            // dot at position 2 sets BetaStatus to true.
            destinationInfo.FirmwareVersion = new System.Version(string.Format("{0}.{1}", firmwareTypes, firmwareVersionValue));
            destinationInfo.FlashType = (PhisonE8FlashTypes)flashTypes;
            destinationInfo.BetaStatus = (string.Compare(".", labelPartition, true, System.Globalization.CultureInfo.InvariantCulture) != 0);
        }
    }
}
