namespace Norrano.VeldeNo.Processor
{
    /// <summary>
    /// A ratio range as the ratio managers report it: lowest and highest ratio and the step
    /// between settable ratios.
    /// </summary>
    public class CpuRatioRange
    {
        public uint RatioMin { get; set; }
        public uint RatioMax { get; set; }
        public uint Step { get; set; }
    }
}
