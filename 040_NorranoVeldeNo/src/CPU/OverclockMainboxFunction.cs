namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// The run/busy bit (bit 63) of an overclocking mailbox request: WRITE (1) sets it, so the
    /// processor runs the request written to MSR 0x150.
    /// </summary>
    enum OverclockMainboxFunction
    {
        READ = 0,
        WRITE = 1
    }
}
