namespace Norrano.VeldeNo.PowerManagement.ComprehensiveManagement
{
    /// <summary>
    /// How far a core ratio setting goes past the processor's own ratios, from lowest to highest
    /// demand on the voltage regulator (see ProcessorFrequencyPowerRegulatorBase).
    /// </summary>
    public enum PowerEnhancementModes
    {
        Base = 0,
        Standard,
        Turbo,
        HighPerformance
    }
}
