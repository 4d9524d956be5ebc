/*
 * Event data that carries one GuiSkinColor value to handlers.
 */
namespace Norrano.SkinColor
{
    using System;

    public class GuiSkinColorChangedEventArg : EventArgs
    {
        /// <summary>
        /// Reads Blue until set, since Blue is the enum's zero value.
        /// </summary>
        public GuiSkinColor SkinColor { set; get; }
    }
}
