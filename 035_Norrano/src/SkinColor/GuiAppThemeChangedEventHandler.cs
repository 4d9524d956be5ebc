/*
 * Event callback that passes the sender along with GuiAppThemeChangedEventArgs for a theme change.
 */
namespace Norrano.SkinColor
{
    public delegate void GuiAppThemeChangedEventHandler(object sender, GuiAppThemeChangedEventArgs e);
}
