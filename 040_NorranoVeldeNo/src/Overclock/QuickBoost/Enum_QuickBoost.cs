/*
 * Defines quick-boost levels and per-member base-clock values.
 */
namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    /// <summary>
    /// QuickBoost IA level enum.
    /// </summary>
    public enum QUICK_BOOST_LEVEL
    {
        Unknow,
        PowerSaving,
        Default,
        One,
        Two,
        Three
    }

    /// <summary>
    /// Freq_NK2 and Freq_NK3 continue from 101 as 102 and 103, and Freq_K1 restarts at 102, so
    /// Freq_NK2 shares its value with Freq_K1.
    /// </summary>
    enum INTEL_QUICKBOOST_BCLK
    {
        Freq_NK1 = 101,
        Freq_NK2,
        Freq_NK3,
        Freq_K1 = 102,
        Freq_K2,
        Freq_K3
    }

    /// <summary>
    /// Every member equals 100.
    /// </summary>
    enum INTEL_QUICKBOOST_BCLK_HASWELL
    {
        Freq_NK1 = 100,
        Freq_NK2 = 100,
        Freq_NK3 = 100,
        Freq_K1 = 100,
        Freq_K2 = 100,
        Freq_K3 = 100
    }
}
