/*
 * Names field positions 0 through 15 in order, starting with E40 at 0.
 */
namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel
{
    internal enum IntelBIOSDecodeEnableFieldTypes
    {
        Unknown = -1,
        /// <summary>
        /// Disable_FWH shares -1 with Unknown, so the two names cannot be told apart by value.
        /// </summary>
        Disable_FWH = Unknown,
        E40 = 0,
        E50 = 1,
        E60 = 2,
        E70 = 3,
        PSVD4 = 4,
        PSVD5 = 5,
        LEE = 6,
        LFE = 7,
        EC0 = 8,
        EC8 = 9,
        ED0 = 10,
        ED8 = 11,
        EE0 = 12,
        EE8 = 13,
        EF0 = 14,
        EF8 = 15,
    }
}
