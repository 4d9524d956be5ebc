namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// Ratio limits and tuning-item values the Alder Lake ratio class names, as its sibling classes
    /// (Raptor Lake, Nova Lake) write them as numbers: the lowest E-core ratio that is set rather
    /// than left open (8), the ring ratio range (12-80), precision and step 1, ring item id 0x4000.
    /// </summary>
    public enum NorranoDefaultCpuRatio : uint
    {
        MIN = 8
    }

    public enum NorranoDefaultUncoreRatio : uint
    {
        MIN = 12,
        MAX = 80
    }

    public enum DefaultPrecision : uint
    {
        RatioLimits = 1
    }

    public enum DefaultIncrement : uint
    {
        RatioLimits = 1
    }
}
