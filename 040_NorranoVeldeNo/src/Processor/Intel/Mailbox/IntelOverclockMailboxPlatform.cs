namespace Norrano.VeldeNo.Processor.Intel.Mailbox
{
    /// <summary>
    /// Field positions of an overclocking mailbox (MSR 0x150) command word: the command in bits
    /// 32-39, the domain ID from bit 40, the run/busy flag in bit 63.
    /// </summary>
    internal static class IntelOverclockMailbox
    {
        public const int DOMAIN_ID_OFFSET = 40;
    }

    /// <summary>
    /// Ready-made parts of a 64-bit overclocking mailbox command word.
    /// </summary>
    internal static class IntelOverclockMailboxPlatform
    {
        /// <summary>
        /// Bit 63: run the command (reads back set while the mailbox is busy).
        /// </summary>
        public const ulong POWER_MAILBOX_VALID_MASK_64bit = (ulong)IntelMailboxCommand.INTEL_OVERCLOCK_MAILBOX_BUSY_MASK;

        /// <summary>
        /// The voltage/frequency override read command (0x10) in bits 32-39.
        /// </summary>
        public const ulong VOLTAGE_FREQUENCY_READ_MASK_64bit = (ulong)OC_MAILBOX_COMMAND.OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ << 32;
    }
}
