namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Settings of the processor's flex ratio field that the base clock managers compare against:
    /// PROCESSOR_MULTIPLIER is the flex ratio value 7 (the ICC proxy managers test
    /// FlexRatio == 7 for the same condition).
    /// </summary>
    internal enum ProcessorRatioSetting : uint
    {
        PROCESSOR_MULTIPLIER = 7,
    }
}
