/*
 * Converts between the board's eco/turbo button modes and QuickBoost levels in both directions,
 * pairing Turbo with PerformanceMode, ECO with PowerSaving and Normal with Default.
 */
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.WmiAcpi.Overclock.Buttons;

namespace OcButtonService.Utilities
{
    internal static class EcoTurboModesConverter
    {
        #region converting methods
        /// <summary>
        /// Any mode outside the three listed becomes Undefined, which
        /// SetupSmartBoost4EcoTurboButton and SetupQuickBoost treat as no change.
        /// </summary>
        public static QuickBoostLevels To(EcoTurboModes buttonMode)
        {
            QuickBoostLevels resultMode = QuickBoostLevels.Default;
            switch (buttonMode)
            {
                case EcoTurboModes.Turbo:
                    resultMode = QuickBoostLevels.PerformanceMode;
                    break;
                case EcoTurboModes.ECO:
                    resultMode = QuickBoostLevels.PowerSaving;
                    break;
                case EcoTurboModes.Normal:
                    resultMode = QuickBoostLevels.Default;
                    break;
                default:
                    resultMode = QuickBoostLevels.Undefined;
                    break;
            }
            return resultMode;
        }
        /// <summary>
        /// Every level other than PerformanceMode and PowerSaving, including Undefined and
        /// TurboMode, maps to Normal, so converting those levels and back does not return the
        /// original.
        /// </summary>
        public static EcoTurboModes To(QuickBoostLevels quickBoostLevel)
        {
            EcoTurboModes resulfMode = EcoTurboModes.Normal;

            switch (quickBoostLevel)
            {
                case QuickBoostLevels.PerformanceMode:
                    resulfMode = EcoTurboModes.Turbo;
                    break;
                case QuickBoostLevels.PowerSaving:
                    resulfMode = EcoTurboModes.ECO;
                    break;
                case QuickBoostLevels.Default:
                default:
                    resulfMode = EcoTurboModes.Normal;
                    break;
            }
            return resulfMode;
        }
        #endregion converting methods
    }
}
