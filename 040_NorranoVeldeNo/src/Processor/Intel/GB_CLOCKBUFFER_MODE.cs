namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// How the processor's clock ratio stands to the DMI/PEG reference, as the base clock managers
    /// read it from the ratio MSR: 0 equal (the unscaled mode), 1 above it, 2 below it.
    /// </summary>
    internal enum GB_CLOCKBUFFER_MODE
    {
        GB_CLOCKBUFFER_0 = 0,
        GB_CLOCKBUFFER_1 = 1,
        GB_CLOCKBUFFER_2 = 2
    }
}
