namespace Norrano.VeldeNo.Common.Overclock.QuickBoost
{
    /// <summary>
    /// Graphics card level of Quick Boost, stored by number as the registry value "Mode"; the L1, L2
    /// and L3 clocks belong to PowerSaving, Default and Turbo. Unknow (0) is the unset mode.
    /// </summary>
    public enum QuickBoostGraphicsLevels
    {
        Unknow = 0,
        PowerSaving,
        Default,
        Turbo,
    }
}
