namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Intel Overclock Mainbox Domain IDs.
    /// </summary>
    internal enum IntelOverclockMainboxDomainIDs
    {
        /// <summary>
        /// Values 0x06 to 0x1F are reserved and 0x20 to 0xFF are for firmware only, so they are not
        /// declared.
        /// </summary>
        IA_CORE = 0x00,
        GT = 0x01,
        LLC_RING = 0x02,
        SYSTEM_AGENT = 0x03,
        IO_ANALOG = 0x04,
        IO_DIGITAL = 0x05,

        // 0x06 - 0x1F Reserved
        // 0x20 - 0xFF Firmware use only 
    }
}
