/*
 * Enums for PCI base address register fields and for the bus, LPC or eSPI, that an interface uses.
 */
namespace Norrano.ComputerSystemHardware.PCI
{
    public enum PCIBARMemorySpaceIndicator
    {
        Memory = 0,
        IO,
    }

    public enum PCIBARTypes
    {
        AccessSpace32bit = 0x00,
        Reserved,
        AccessSpace64bit,
        Reserved2,
    }

    public enum BusInterfaceTypes
    {
        LPC=0X00,
        eSPI=0x01,
        /// <summary>
        /// None uses 255, apart from the 0 and 1 bus codes.
        /// </summary>
        None = 255
    }

}
