/*
 * Super I/O vendors, each tied to a 16-bit identifying code, with Unknown as zero.
 */
namespace Norrano.EnvironmentControl.LowPinCount
{
    public enum SuperIOVendors
    {
        Unknown = 0x0000,

        ITE = 0x0090,
        Nuvoton = 0x5CA3,
    }
}
