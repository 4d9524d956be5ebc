namespace Norrano.VeldeNo.ClockGenerators.Renesas
{
    /// <summary>
    /// Renesas Clock Buffer Interface.
    /// </summary>
    internal interface IRenesasClockBuffer
    {
        /// <summary>
        /// _MODEL
        /// </summary>
        RenesasClockGeneratorModels Model { get; }
    }
}
