namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Intel OC mailbox completion codes.
    /// </summary>
    internal enum OC_MAILBOX_COMPLETION_CODE
    {
        // mailbox_completion_e
        // Command Complete
        PASS = 0x00, // 0x00 PASS
        // The supplied Domain ID has an associated locking mechanism and it is locked.
        OC_IS_LOCK = 0x01,
        // Supplied Domain ID not recognized
        DOMAIN_ID_DOES_NOT_SUPPORT = 0x02,
        // PCU Adaptive mode has a RATIO_EXCEED_MAXIMUM_OC_LIMITS
        RATIO_EXCEED_MAXIMUM_OC_LIMITS = 0x03,
        // PCU Adaptive mode has a REQUEST_VOLTAGE_EXCEEDS_MAXIMUM
        REQUEST_VOLTAGE_EXCEEDS_MAXIMUM = 0x04,
        /// <summary>
        /// A domain that is recognised but has no overclocking support.
        /// </summary>
        DOMAIN_DOES_NOT_SUPPORT_OC = 0x05,
    }
}
