/*
 * Holds a parsed Phison S11 revision by adding a flash type to the inherited version and beta
 * state; FlashType stays Unknown until the parser sets it.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.SATA
{
    internal class PhisonS11FirmwareVersion : PhisonFirmwareVersionBase
    {
        public PhisonS11FirmwareVersion()
        {
            this.FlashType = PhisonS11FlashTypes.Unknown;
        }

        public PhisonS11FlashTypes FlashType
        {
            get;
            set;
        }
    }
}
