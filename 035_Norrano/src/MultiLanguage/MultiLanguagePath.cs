using System;
using Microsoft.Win32;

namespace Norrano.MultiLanguage
{
    /// <summary>
    /// The language the App Center chose, as it stores it under HKLM\SOFTWARE\NORRANO\AppCenter
    /// ("Lang", a language abbreviation such as "eng"); without it, the language of the user's
    /// culture.
    /// </summary>
    public class MultiLanguagePath : MultiLanguage, IDisposable
    {
        private const string REG_SUBKEY_APP_CENTER = @"SOFTWARE\NORRANO\AppCenter";
        private const string REG_VALUE_LANGUAGE = "Lang";
        private const string STR_LANGUAGE_ARABIC = "ARA";
        private const string STR_LANGUAGE_PERSIAN = "PER";

        public bool IsRegisterKeyExist()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_SUBKEY_APP_CENTER))
            {
                return key != null && key.GetValue(REG_VALUE_LANGUAGE) != null;
            }
        }

        /// <summary>
        /// The WQL query of the WMI event raised when the chosen language changes.
        /// </summary>
        public void GetWqlSyntaxForRegisterKeyPath(out string pWqlSyntax)
        {
            pWqlSyntax = string.Format(
                "SELECT * FROM RegistryValueChangeEvent WHERE Hive='HKEY_LOCAL_MACHINE' AND KeyPath='{0}' AND ValueName='{1}'",
                REG_SUBKEY_APP_CENTER.Replace(@"\", @"\\"), REG_VALUE_LANGUAGE);
        }

        public void GetLanguage(out string pLanguage)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REG_SUBKEY_APP_CENTER))
            {
                pLanguage = key?.GetValue(REG_VALUE_LANGUAGE) as string;
            }

            if (string.IsNullOrWhiteSpace(pLanguage))
            {
                this.RetrieveUserEnviornmentLanguage(out pLanguage);
            }
        }

        /// <summary>
        /// Arabic and Persian are written right to left.
        /// </summary>
        public bool IsFlowDirectionRightToLeft(string language)
        {
            return string.Equals(language, STR_LANGUAGE_ARABIC, StringComparison.OrdinalIgnoreCase)
                || string.Equals(language, STR_LANGUAGE_PERSIAN, StringComparison.OrdinalIgnoreCase);
        }

        public void Dispose()
        {
        }
    }
}
