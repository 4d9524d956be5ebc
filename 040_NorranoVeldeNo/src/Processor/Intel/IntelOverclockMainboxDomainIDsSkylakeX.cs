namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Intel Overclock Mainbox Domain IDs.
    /// </summary>
    internal enum IntelOverclockMainboxDomainIDsSkylakeX
    {
        /// <summary>
        /// SYSTEM_AGENT is 0x03 here, not 0x04 as in the Skylake enum. The note below maps Cascade
        /// Lake-X domain IDs to different codes.
        /// </summary>
        IA_CORE = 0x00,
        GT_SLICE = 0x01,
        LLC_RING = 0x02,
        SYSTEM_AGENT = 0x03,

        //Cascade Lake-X
        //Domain ID=0: Core Only -> 0x01h
        //Domain ID=1: Cache and Ring Only -> 0x02h
        //Domain ID=2: Legacy Core and Cache -> 0x80h
        //Domain ID=3: Core and Cache -> 0x81h
    }
}
