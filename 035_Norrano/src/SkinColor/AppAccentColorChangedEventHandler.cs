/*
 * Callback that receives only the new accent color, with no sender or event arguments.
 */
namespace Norrano.SkinColor
{
    public delegate void AppAccentColorChangedEventHandler(GuiAccentColors newAccentColor);
}
