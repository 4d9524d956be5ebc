namespace Norrano.UserControls
{
    /// <summary>
    /// The App Center's skin (Norrano.SkinColor.GuiSkinInfo) read as this library's GuiSkinColor.
    /// </summary>
    public class GuiSkinInfo : Norrano.SkinColor.GuiSkinInfo
    {
        public void GetColor(out GuiSkinColor pSkinColor)
        {
            Norrano.SkinColor.GuiSkinColor skinColor;
            base.GetColor(out skinColor);
            pSkinColor = (GuiSkinColor)skinColor;
        }

        public void GetFileName(GuiSkinColor skinColor, out string pFileName)
        {
            base.GetFileName((Norrano.SkinColor.GuiSkinColor)skinColor, out pFileName);
        }
    }
}
