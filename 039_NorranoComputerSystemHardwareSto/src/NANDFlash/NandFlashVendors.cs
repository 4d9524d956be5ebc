/*
 * Three internal enums hold 16-bit vendor codes and per-vendor model codes, with zero standing for
 * unknown or none in each.
 */
namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    internal enum NandFlashVendors
    {
        Unknown     = 0x000,

        Micron      = 0x041D,
        Samsung     = 0x0412,
    }

    internal enum NandFlashSamsungModels
    {
        None    = 0,
        SSV5    = 0x6003,

        SSV6    = 0x6005,
        SSV6d1  = 0x6006,

    }

    internal enum NandFlashMicronModels
    {
        None    = 0,
        B27A    = 0x2008,
        B27B    = 0x200A,
        B47R    = 0x2010,
    }
}
