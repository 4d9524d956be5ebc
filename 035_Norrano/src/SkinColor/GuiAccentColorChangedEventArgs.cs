using System;

namespace Norrano.SkinColor
{
    public class GuiAccentColorChangedEventArgs : EventArgs
    {
        public GuiAccentColors AccentColor { get; set; }
    }
}
