namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    /// <summary>
    /// IDT Clock Buffer Interface.
    /// </summary>
    internal interface IIDTClockBuffer
    {
        /// <summary>
        /// _MODEL
        /// </summary>
        IDTClockGeneratorModels Model { get; }
    }
}
