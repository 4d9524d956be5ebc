/*
 * Graphics vendors keyed by their PCI vendor ID, stored as unsigned integers.
 */
namespace Norrano.GraphicsCard
{
    public enum GraphicsHardwareVendor : uint
    {
        Unknown = 0x0000,
        NVIDIA = 0x10DE,
        ATI = 0x1002
    }
}
