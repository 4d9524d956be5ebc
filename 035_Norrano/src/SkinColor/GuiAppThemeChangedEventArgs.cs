using System;

namespace Norrano.SkinColor
{
    public class GuiAppThemeChangedEventArgs : EventArgs
    {
        public AppThemeTypes AppTheme { get; set; }
    }
}
