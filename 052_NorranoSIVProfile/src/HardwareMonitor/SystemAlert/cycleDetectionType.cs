namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    /// <summary>
    /// Scan-cycle values of the alert profile's CycleDetection attribute: NONE (0) is what an empty
    /// profile reads as, ms3 (3) the default the registry store falls back to.
    /// </summary>
    internal enum cycleDetectionType
    {
        NONE = 0,
        ms3 = 3,
    }
}
