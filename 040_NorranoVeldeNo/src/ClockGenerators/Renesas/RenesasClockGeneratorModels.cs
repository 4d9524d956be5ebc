namespace Norrano.VeldeNo.ClockGenerators.Renesas
{
    /// <summary>
    /// Renesas Clock Generator Models.
    /// </summary>
    public enum RenesasClockGeneratorModels
    {
        /// <summary>
        /// Each value matches the digits of the model name; zero means unrecognised.
        /// </summary>
        Unknown = 0,
        RC26012A = 26012,
        RC26008A = 26008,
    }
}
