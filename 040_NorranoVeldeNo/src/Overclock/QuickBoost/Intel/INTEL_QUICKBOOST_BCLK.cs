namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    /// <summary>
    /// Intel Quick Boost BClock  Items.
    /// </summary>
    internal enum INTEL_QUICKBOOST_BCLK
    {
        /// <summary>
        /// The NK and K entries share several values, so a value can name more than one member.
        /// Converting one of these values back to its name does not tell the members apart.
        /// </summary>
        Freq_NK1 = 101,//!< (101) NK1
        Freq_NK2 = 102,//!< (102) NK2
        Freq_NK3 = 103,//!< (103) NK3
        Freq_K1  = 102,//!< (102) K1
        Freq_K2  = 103,//!< (103) K2
        Freq_K3  = 104,//!< (104) K3
    }
}
