namespace Norrano.VeldeNo.Processor
{
    /// <summary>
    /// The base clock range an integrated clock controller reports, in MHz: highest, lowest and
    /// default frequency, the step between settable values, and the decimals they are rounded to
    /// (the class form of IXTELIO_ICC_BASE_CLOCK_RANGES).
    /// </summary>
    public class IccBaseClockRanges
    {
        public float FrequencyMax { get; set; }
        public float FrequencyMin { get; set; }
        public float FrequencyDefault { get; set; }
        public float StepSize { get; set; }
        public int Precision { get; set; }
    }
}
