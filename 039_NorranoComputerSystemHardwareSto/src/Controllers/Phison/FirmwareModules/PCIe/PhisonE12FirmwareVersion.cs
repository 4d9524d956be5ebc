/*
 * Holds a parsed Phison E12 revision by adding a flash type to the inherited version and beta
 * state; FlashType stays Unknown until the parser sets it.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.PCIe
{
    internal class PhisonE12FirmwareVersion : PhisonFirmwareVersionBase
    {
        public PhisonE12FirmwareVersion()
        {
            this.FlashType = PhisonE12FlashTypes.Unknown;
        }

        public PhisonE12FlashTypes FlashType
        {
            get;
            set;
        }
    }
}
