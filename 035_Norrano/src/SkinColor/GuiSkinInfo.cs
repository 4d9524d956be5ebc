using Microsoft.Win32;
using System;

namespace Norrano.SkinColor
{
    /// <summary>
    /// The skin that the App Center chose for this board, as it stores it under
    /// HKLM\SOFTWARE\NORRANO\AppCenter: "Color" (skin index) and "Type" (board type code).
    /// </summary>
    public class GuiSkinInfo : IDisposable
    {
        private const string REG_SUBKEY_APP_CENTER = @"SOFTWARE\NORRANO\AppCenter";
        private const string REG_VALUE_COLOR = "Color";
        private const string REG_VALUE_TYPE = "Type";
        private const string REG_VALUE_THEME = "Theme";

        public bool IsRegisterKeyExist()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_SUBKEY_APP_CENTER))
            {
                return key != null && key.GetValue(REG_VALUE_COLOR) != null;
            }
        }

        /// <summary>
        /// The WQL query of the WMI event raised when the skin index changes.
        /// </summary>
        public void GetWqlSyntaxForRegisterKeyPath(out string pWqlSyntax)
        {
            pWqlSyntax = string.Format(
                "SELECT * FROM RegistryValueChangeEvent WHERE Hive='HKEY_LOCAL_MACHINE' AND KeyPath='{0}' AND ValueName='{1}'",
                REG_SUBKEY_APP_CENTER.Replace(@"\", @"\\"), REG_VALUE_COLOR);
        }

        public void GetColor(out GuiSkinColor pSkinColor)
        {
            int index = ReadDword(REG_VALUE_COLOR);
            pSkinColor = Enum.IsDefined(typeof(GuiSkinColor), index) ? (GuiSkinColor)index : GuiSkinColor.Blue;
        }

        public void GetColor(out GuiAccentColors pAccentColor)
        {
            int index = ReadDword(REG_VALUE_COLOR);
            pAccentColor = Enum.IsDefined(typeof(GuiAccentColors), index) ? (GuiAccentColors)index : GuiAccentColors.Blue;
        }

        public void GetAppTheme(out AppThemeTypes pAppTheme)
        {
            int index = ReadDword(REG_VALUE_THEME);
            pAppTheme = Enum.IsDefined(typeof(AppThemeTypes), index) ? (AppThemeTypes)index : AppThemeTypes.BaseDark;
        }

        /// <summary>
        /// The theme resource file of a skin, e.g. Blue.xaml.
        /// </summary>
        public void GetFileName(GuiSkinColor skinColor, out string pFileName)
        {
            pFileName = string.Format("{0}.xaml", skinColor);
        }

        public void GetMotherboardType(out MotherboardProductTypes pType)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_SUBKEY_APP_CENTER))
            {
                switch (key?.GetValue(REG_VALUE_TYPE) as string)
                {
                    case "NRM": pType = MotherboardProductTypes.Standard; break;
                    case "OC": pType = MotherboardProductTypes.Overclock; break;
                    case "GM": pType = MotherboardProductTypes.Gaming; break;
                    case "AOR": pType = MotherboardProductTypes.Aorus; break;
                    default: pType = MotherboardProductTypes.None; break;
                }
            }
        }

        public void Dispose()
        {
        }

        private static int ReadDword(string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_SUBKEY_APP_CENTER))
            {
                object value = key?.GetValue(valueName);
                return value is int ? (int)value : 0;
            }
        }
    }
}
