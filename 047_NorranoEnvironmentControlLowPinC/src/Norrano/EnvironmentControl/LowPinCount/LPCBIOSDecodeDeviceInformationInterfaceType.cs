/*
 * Codes for LPC BIOS decoding: which address action to take (with 0x1000 set apart for
 * InvalidOperationException), which of two Super I/O devices is meant, and how the decode is used.
 */
namespace Norrano.EnvironmentControl.LowPinCount
{
    public enum LPCBIOSDecodeAddressActionTypes
    {
        None = 0x00,
        Normal = 0x01,
        Restore = 0x02,
        MMIO = 0x03,
        // Used by LPCBIOSDecode.Active beside Normal (shared memory off).
        AHB = 0x04,
        InvalidOperationException = 0x1000
    }

    public enum LPCBIOSDecodeDeviceTypes
    {
        None = 0x00,
        SuperIO1st = 0x01,
        SuperIO2nd = 0x02
    }

    public enum LPCBIOSDecodeUsages
    {
        None = 0x00,
        Switch = 0x01,
        SwitchECMMIO = 0x02
    }
}
