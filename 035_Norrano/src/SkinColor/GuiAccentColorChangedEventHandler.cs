/*
 * Event callback that passes the sender along with GuiAccentColorChangedEventArgs for an accent
 * color change.
 */
namespace Norrano.SkinColor
{
    public delegate void GuiAccentColorChangedEventHandler(object sender, GuiAccentColorChangedEventArgs e);
}
