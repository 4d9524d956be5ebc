/*
 * Lists four accent colors; Blue is 0 and so is the default value.
 */
namespace Norrano.SkinColor
{
    public enum GuiAccentColors
    {
        Blue,
        Orange,
        Green,
        Red
    }
}
