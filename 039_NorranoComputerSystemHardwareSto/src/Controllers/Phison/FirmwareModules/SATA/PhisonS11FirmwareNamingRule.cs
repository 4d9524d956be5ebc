/*
 * Decides whether two Phison S11 revision strings share a flash type by parsing both with
 * PhisonS11NamingRuler and comparing only their FlashType fields.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.SATA
{
    internal static class PhisonS11FirmwareNamingRule
    {
        public static bool IsSameMainNumber(string currentRevisionNumber, string binaryRevisionNumber)
        {
            bool returnValue = false;
            PhisonS11FirmwareVersion currentFirmwareVersion = null;
            PhisonS11FirmwareVersion binaryFirmware = null;

            // catch all of invalid arguments and return to exit for this method directly.
            if (string.IsNullOrEmpty(currentRevisionNumber) || string.IsNullOrWhiteSpace(currentRevisionNumber) || currentRevisionNumber.Length < 4) { return returnValue; }
            if (string.IsNullOrEmpty(binaryRevisionNumber)  || string.IsNullOrWhiteSpace(binaryRevisionNumber)  || binaryRevisionNumber.Length  < 4) { return returnValue; }

            // Strings longer than four characters pass the length checks but make the parser
            // return null, so only revisions of exactly four characters can match. For example,
            // 11.3 and 12.0 both have flash type 1 and compare equal.
            PhisonS11NamingRuler.To(currentRevisionNumber, out currentFirmwareVersion);
            if (currentFirmwareVersion == null) { return false; }

            PhisonS11NamingRuler.To(binaryRevisionNumber, out binaryFirmware);
            if (binaryFirmware == null) { return false; }

            returnValue = (currentFirmwareVersion.FlashType == binaryFirmware.FlashType);
            return returnValue;
        }
    }
}
