/*
 * Holds a parsed Phison E8 revision by adding a flash type to the inherited version and beta
 * state; FlashType stays Unknown until the parser sets it.
 */
namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules.PCIe
{
    internal class PhisonE8FirmwareVersion : PhisonFirmwareVersionBase
    {
        public PhisonE8FirmwareVersion()
        {
            this.FlashType = PhisonE8FlashTypes.Unknown;
        }

        public PhisonE8FlashTypes FlashType
        {
            get;
            set;
        }
    }
}
