/*
 * Decides whether two Phison E8 revision strings share a flash type by parsing both with
 * PhisonE8NamingRuler and comparing only their FlashType fields.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.PCIe
{
    internal static class PhisonE8FirmwareNamingRule
    {
        public static bool IsSameMainNumber(string currentRevisionNumber, string binaryRevisionNumber)
        {
            bool returnValue = false;
            PhisonE8FirmwareVersion currentFirmwareVersion = null;
            PhisonE8FirmwareVersion binaryFirmware = null;

            // catch all of invalid arguments and return to exit for this method directly.
            if (string.IsNullOrEmpty(currentRevisionNumber) || string.IsNullOrWhiteSpace(currentRevisionNumber) || currentRevisionNumber.Length < 4) { return returnValue; }
            if (string.IsNullOrEmpty(binaryRevisionNumber)  || string.IsNullOrWhiteSpace(binaryRevisionNumber)  || binaryRevisionNumber.Length  < 4) { return returnValue; }

            // Strings longer than four characters pass the length checks but make the parser
            // return null, so only revisions of exactly four characters can match. For example,
            // 21.4 and 25.0 both have flash type 2 and compare equal.
            PhisonE8NamingRuler.To(currentRevisionNumber, out currentFirmwareVersion);
            if (currentFirmwareVersion == null) { return false; }

            PhisonE8NamingRuler.To(binaryRevisionNumber, out binaryFirmware);
            if (binaryFirmware == null) { return false; }

            returnValue = (currentFirmwareVersion.FlashType == binaryFirmware.FlashType);
            return returnValue;
        }
    }
}
