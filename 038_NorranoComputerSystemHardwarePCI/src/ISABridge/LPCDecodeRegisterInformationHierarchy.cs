/*
 * Enums for an LPC device slot, how a decode bitmask value is read, and which action a decode
 * address step takes.
 */
namespace Norrano.ComputerSystemHardware.PCI.ISABridge
{
    public enum LPCDeviceTypes
    {
        None = 0,
        SuperIO1st = 1,
        SuperIO2nd = 2,
    }

    public enum DecodeBitmaskValueTypes
    {
        Normal = 0,
        Origial = 1,
        ReverseBit = 2,
    }

    public enum DecodeAddressActionTypes
    {
        None = 0,
        Normal = 1,
        Restore = 2,
        MMIO = 3,
        /// <summary>
        /// Set at 0x1000, this code sits well apart from the action codes 0 to 3.
        /// </summary>
        InvalidOperationException = 0x1000,
    }
}
