/*
 * Decides whether a Phison S10 binary revision belongs to the same firmware line as the current
 * revision, after parsing both with PhisonS10NamingRuler. The flash types must be equal or form
 * one of two release/beta pairs: MLC-SLC with MLC beta, or TLC-3D-TLC with TLC beta. A second
 * field must then agree: FirmwareType for the TLC family, or the FirmwareVersion major number for
 * the MLC family. Any flash type outside these four gives false, even when both sides share it.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.SATA
{
    internal static class PhisonS10FirmwareNamingRule
    {
        public static bool IsSameMainNumber(string currentRevisionNumber, string binaryRevisionNumber)
        {
            bool returnValue = false;
            PhisonS10FirmwareVersion currentFirmwareVersion = null;
            PhisonS10FirmwareVersion binaryFirmware = null;

            // catch all of invalid arguments and return to exit for this method directly.
            if (string.IsNullOrEmpty(currentRevisionNumber) || string.IsNullOrWhiteSpace(currentRevisionNumber) || currentRevisionNumber.Length < 4) { return returnValue; }
            if (string.IsNullOrEmpty(binaryRevisionNumber)  || string.IsNullOrWhiteSpace(binaryRevisionNumber)  || binaryRevisionNumber.Length  < 4) { return returnValue; }

            // Only revisions of exactly four characters parse, so a longer string that passed the
            // length checks ends here as false.
            PhisonS10NamingRuler.To(currentRevisionNumber, out currentFirmwareVersion);
            if (currentFirmwareVersion == null) { return false; }

            PhisonS10NamingRuler.To(binaryRevisionNumber, out binaryFirmware);
            if (binaryFirmware == null) { return false; }

            if (currentFirmwareVersion.FlashType == binaryFirmware.FlashType)
            {
                returnValue = true;
            }
            else
            {
                // The pairing works in both directions, so a beta build matches its release flash
                // type either way. TLC types never pair with MLC types.
                switch (currentFirmwareVersion.FlashType)
                {
                    case PhisonS10FlashTypes.NormalMlcSlc:
                        {
                            if (binaryFirmware.FlashType == PhisonS10FlashTypes.NormalMlcBeta) { returnValue = true; }
                            break;
                        }
                    case PhisonS10FlashTypes.NormalMlcBeta:
                        {
                            if (binaryFirmware.FlashType == PhisonS10FlashTypes.NormalMlcSlc) { returnValue = true; }
                            break;
                        }
                    case PhisonS10FlashTypes.NormalTlc3dTlc:
                        {
                            if (binaryFirmware.FlashType == PhisonS10FlashTypes.NormalTlcBeta) { returnValue = true; }
                            break;
                        }
                    case PhisonS10FlashTypes.NormalTlcBeta:
                        {
                            if (binaryFirmware.FlashType == PhisonS10FlashTypes.NormalTlc3dTlc) { returnValue = true; }
                            break;
                        }
                    default: { break; }
                }
            }

            // Reaching this point means both sides are in the same family, so the field the parser
            // fills in for that family is set on both.
            if (!returnValue) { return returnValue; }

            // For example, current NormalMlcSlc 2.5 against binary NormalMlcBeta 2.7 gives true
            // because both majors are 2, while 3.0 would give false. TLC revisions ignore the
            // version and compare FirmwareType instead.
            switch (currentFirmwareVersion.FlashType)
            {
                case PhisonS10FlashTypes.NormalTlc3dTlc:
                case PhisonS10FlashTypes.NormalTlcBeta:
                    {
                        returnValue = (currentFirmwareVersion.FirmwareType == binaryFirmware.FirmwareType);
                        break;
                    }
                case PhisonS10FlashTypes.NormalMlcSlc:
                case PhisonS10FlashTypes.NormalMlcBeta:
                    {
                        returnValue = (currentFirmwareVersion.FirmwareVersion.Major == binaryFirmware.FirmwareVersion.Major);
                        break;
                    }
                default:
                    {
                        returnValue = false;
                        break;
                    }
            }

            return returnValue;
        }
    }
}
