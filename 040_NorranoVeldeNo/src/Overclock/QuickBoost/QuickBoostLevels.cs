/*
 * Lists QuickBoost levels from Unknow (0) and PowerSaving up to Three.
 */
namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    public enum QuickBoostLevels
    {
        Unknow,
        PowerSaving,
        Default,
        One,
        Two,
        Three
    }
}
