namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    /// <summary>
    /// Intel Quick Boost BClock  Items.
    /// Hasewell and Broadwell
    /// </summary>
    internal enum INTEL_QUICKBOOST_BCLK_HASWELL
    {
        /// <summary>
        /// Every entry is 100, so all members are equal and none can be told apart by value.
        /// </summary>
        Freq_NK1 = 100,//!< (100) NK1
        Freq_NK2 = 100,//!< (100) NK2
        Freq_NK3 = 100,//!< (100) NK3
        Freq_K1  = 100,//!< (100) K1
        Freq_K2  = 100,//!< (100) K2
        Freq_K3  = 100,//!< (100) K3
    }
}
