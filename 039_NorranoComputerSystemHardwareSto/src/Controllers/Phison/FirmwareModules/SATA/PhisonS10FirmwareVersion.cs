/*
 * Holds a parsed Phison S10 revision: a flash type and, for the TLC family, a firmware type, both
 * Unknown until the parser sets them. These sit alongside the inherited version and beta fields.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.SATA
{
    internal class PhisonS10FirmwareVersion : PhisonFirmwareVersionBase
    {
        public PhisonS10FirmwareVersion()
        {
            this.FlashType = PhisonS10FlashTypes.Unknown;
            this.FirmwareType = PhisonS10FirmwareTypes.Unknown;
        }

        public PhisonS10FlashTypes FlashType
        {
            get;
            set;
        }

        public PhisonS10FirmwareTypes FirmwareType
        {
            get;
            set;
        }
    }
}
