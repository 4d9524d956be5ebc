/*
 * Defines the four GUI skin color choices as an enum.
 */
namespace Norrano.SkinColor
{
    public enum GuiSkinColor
    {
        Blue,
        Orange,
        Green,
        Red
    }
}
