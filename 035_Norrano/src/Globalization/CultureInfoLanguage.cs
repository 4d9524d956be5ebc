using System;
using System.Globalization;

namespace Norrano.Globalization
{
    /// <summary>
    /// Provides the method to process the culture information related with language.
    /// </summary>
    public static class CultureInfoLanguage
    {
        /// <summary>
        /// Returns the language identifier string of the current culture
        /// base on ThreeLetterISOLanguageName and current UI culture.
        /// ThreeLetterISOLanguageName used to determine the language of the
        /// current culture, and current UI culture used to determine whether
        /// using simplified or traditional Chinese.
        /// chs or cht when using Chinese, eng when the language is not supported.
        /// </summary>
        public static String GetTwoLetterISOLanguageName()
        {
            // The language comes from CurrentCulture, while the Chinese variant comes from
            // CurrentUICulture, and the two can differ.
            CultureInfo tempCultureInfo = System.Globalization.CultureInfo.CurrentCulture;
            int uiCultureid = CultureInfo.CurrentUICulture.LCID;
            // Codes are returned in lower case, unlike the upper-case identifiers in
            // MultiLanguage, and any unmatched language gives "eng".
            string returnCulture = "eng";

            switch (tempCultureInfo.ThreeLetterISOLanguageName)
            {
                case "zho":
                    // Only the UI culture IDs listed below map to "cht". Any other UI culture
                    // under a Chinese CurrentCulture gives "chs".
                    switch (uiCultureid)
                    {
                        case 0x0804:
                        case 0x1004:
                            returnCulture = "chs";
                            break;
                        case 0x0404:
                        case 0x0c04:
                        case 0x1404:
                            returnCulture = "cht";
                            break;
                        default:
                            returnCulture = "chs";
                            break;
                    }
                    break;
                case "rus":
                    returnCulture = "rus";
                    break;
                case "jpn":
                    // "jpn" maps to "jap", "fas" to "per" and "deu" to "ger", which match the
                    // three-letter identifiers used by MultiLanguage.
                    returnCulture = "jap";
                    break;
                case "kor":
                    returnCulture = "kor";
                    break;
                case "spa":
                    returnCulture = "spa";
                    break;
                case "fra":
                    returnCulture = "fra";
                    break;
                case "swe":
                    returnCulture = "swe";
                    break;
                case "ita":
                    returnCulture = "ita";
                    break;
                case "por":
                    returnCulture = "por";
                    break;
                case "vie":
                    returnCulture = "vie";
                    break;
                case "tur":
                    returnCulture = "tur";
                    break;
                case "pol":
                    returnCulture = "pol";
                    break;
                case "tha":
                    returnCulture = "tha";
                    break;
                case "fas":
                    returnCulture = "per";
                    break;
                case "ara":
                    returnCulture = "ara";
                    break;
                case "deu":
                    returnCulture = "ger";
                    break;
                case "ind":
                    returnCulture = "ind";
                    break;
            } // end switch (tempCultureInfo.ThreeLetterISOLanguageName)

            return returnCulture;
        } // end GetTwoLetterISOLanguageName()
    } // end public static class CultureInfoLanguage
} // end namespace Norrano.Globalization
