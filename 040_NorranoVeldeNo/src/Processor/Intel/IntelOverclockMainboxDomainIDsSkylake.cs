namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Intel Overclock Mainbox Domain IDs.
    /// </summary>
    internal enum IntelOverclockMainboxDomainIDsSkylake
    {
        /// <summary>
        /// The numbering differs from IntelOverclockMainboxDomainIDs: here 0x03 is GT_UNSLICE and
        /// SYSTEM_AGENT moves to 0x04.
        /// </summary>
        IA_CORE = 0x00,
        GT_SLICE = 0x01,
        LLC_RING = 0x02,
        GT_UNSLICE = 0x03,
        SYSTEM_AGENT = 0x04,
    }
}
