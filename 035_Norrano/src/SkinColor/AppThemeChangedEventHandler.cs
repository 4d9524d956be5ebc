/*
 * Callback that receives only the new theme type, with no sender or event arguments.
 */
namespace Norrano.SkinColor
{
    public delegate void AppThemeChangedEventHandler(AppThemeTypes newAppThemeType);
}
