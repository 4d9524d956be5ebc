namespace Norrano.VeldeNo.Common.Overclock.Voltage
{
    /// <summary>
    /// Load-line settings among the power protection items, by application ID (the AM4 ratio
    /// handlers look for the CPU performance-leveling preset, the same ID 27 the PCIe path reads).
    /// </summary>
    public enum LOADLINE_FEATURE_TYPE
    {
        AMD_CPU_PERFORMANCE_LEVELING = 27,
    }
}
