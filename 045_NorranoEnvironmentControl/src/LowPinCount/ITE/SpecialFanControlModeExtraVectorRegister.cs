namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// A type of mainboard special fan extra vector register.
    /// </summary>
    internal class SpecialFanControlModeExtraVectorRegister
    {
        /// <summary>
        /// Gets or sets the start limit register index.
        /// </summary>
        public byte StartLimit { get; set; }

        /// <summary>
        /// Gets or sets the slope register index.
        /// </summary>
        public byte Slope { get; set; }

        /// <summary>
        /// Gets or sets the delta temperature register index.
        /// </summary>
        public byte DeltaTemperature { get; set; }

        /// <summary>
        /// Gets or sets the range selection register index.
        /// </summary>
        public byte RangeSelection { get; set; }
    }
}
