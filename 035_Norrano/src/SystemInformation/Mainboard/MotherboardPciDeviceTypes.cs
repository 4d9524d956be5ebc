/*
 * Tags a board PCI device kind; Unknown is 0, the default value.
 */
namespace Norrano.SystemInformation.Mainboard
{
    public enum MotherboardPciDeviceTypes
    {
        Unknown,
        LPCController,
    }
}
