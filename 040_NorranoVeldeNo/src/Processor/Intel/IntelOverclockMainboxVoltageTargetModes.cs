namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Intel Overclock Mainbox Voltage Target Modes.
    /// </summary>
    internal enum IntelOverclockMainboxVoltageTargetModes
    {
        /// <summary>
        /// Override mode
        /// </summary>
        Override = 0x00,
        /// <summary>
        /// PCU Adaptive mode.
        /// </summary>
        PcuAdaptive = 0x01,
    }
}
