namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Bits of an overclocking mailbox (MSR 0x150) command word: bit 63 runs the command and reads
    /// back set while the mailbox is busy.
    /// </summary>
    internal enum IntelMailboxCommand : ulong
    {
        INTEL_OVERCLOCK_MAILBOX_BUSY_MASK = 0x8000000000000000
    }
}
