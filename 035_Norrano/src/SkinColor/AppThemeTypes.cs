/*
 * Names the two base themes; BaseDark is 0 and so is the default value.
 */
namespace Norrano.SkinColor
{
    public enum AppThemeTypes
    {
        BaseDark,
        BaseLight,
    }
}
