/*
 * Maps USB controller vendors to 16-bit identifiers, with Unknown at zero.
 */
namespace Norrano.ComputerSystemHardware.Storage.USBControllers
{
    public enum USBControllerVendors
    {
        Unknown     = 0x0000,
        AsMedia     = 0x174C,
        JMicron     = 0x152D,
        RealTek     = 0x0BDA,
        Norrano    = 0x0414,
    }
}
