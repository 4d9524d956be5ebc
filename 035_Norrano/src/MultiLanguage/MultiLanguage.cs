using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;


namespace Norrano.MultiLanguage
{
    #region MultiLanguageChangedEventArgs
    /// <summary>
    /// Defined the EventArgs Object that is inherited from System.EventArgs.
    /// This object will be used to track the Language Changed Event.
    /// </summary>
    public class MultiLanguageChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets or sets the language identitifer under multilanguage support. Example: CHT is Chinese (Traditional).
        /// </summary>
        public string LanguageCode { get; set; }
    } // end public class MultiLanguageChangedEventArgs : System.EventArgs
    #endregion

    #region MultiLanguage
    /// <summary>
    /// Provides the general methods to retrieve the correct full path of files under the multilanguage support sub-folder.
    /// </summary>
    public class MultiLanguage
    {
        /// <summary>
        /// Stands for the sub-folder used to consist of the sub-folder of the executable folder that used to store the language relevant resource files.
        /// </summary>
        protected const string STR_LANGUAGE_FOLDER_NAME = "Languages";
        /// <summary>
        /// Stands for the abbreviation of the default language identifier that supported by the multilanguage support.
        /// </summary>
        protected const string STR_DEFAULT_LANGUAGE = "ENG";
        /// <summary>
        /// Stands for the maximum length of the language identifier.
        /// </summary>
        protected const int MAX_LANGUAGE_STRING_LENGTH = 3;

        #region Enumerations
        /// <summary>
        /// Enumerates the support language identifiers.
        /// </summary>
        private const string STR_LANGUAGE_ENGLISH = "ENG";
        private const string STR_LANGUAGE_SIMPLE_CHINESE = "CHS";
        private const string STR_LANGUAGE_TRADITIONAL_CHINESE = "CHT";
        private const string STR_LANGUAGE_GERMAN = "GER";
        private const string STR_LANGUAGE_JAPANESE = "JAP";
        private const string STR_LANGUAGE_KOREAN = "KOR";
        private const string STR_LANGUAGE_RUSSIAN = "RUS";
        private const string STR_LANGUAGE_SPANISH = "SPA";
        private const string STR_LANGUAGE_FRENCH = "FRA";
        private const string STR_LANGUAGE_SWEDISH = "SWE";
        private const string STR_LANGUAGE_ITIALIAN = "ITA";
        private const string STR_LANGUAGE_PORTUGUESE = "POR";
        private const string STR_LANGUAGE_VIETNAMESE = "VIE";
        private const string STR_LANGUAGE_INDONESIAN = "IND";
        private const string STR_LANGUAGE_ARABIC = "ARA";
        private const string STR_LANGUAGE_TURKISH = "TUR";
        private const string STR_LANGUAGE_POLISH = "POL";
        private const string STR_LANGUAGE_THAI = "THA";
        private const string STR_LANGUAGE_PERSIAN = "PER";
        #endregion // Enumeration

        #region Protected Methods
        /// <summary>
        /// Examines the specified language identifier whether is supported.
        /// </summary>
        /// <param name="language">The language identifier to be examined. The maximum character length of the language string is 3 characters.</param>
        /// <returns>Flag to indicate whether the specified language identifier is supported or not.</returns>
        protected bool ExamineLanguageSupport(string language)
        {
            // Returns false for an empty identifier or one longer than three characters before the
            // list is built. A null identifier throws on Length.
            bool result = false;
            List<string> langunageList = new List<string>();

            // Empty value
            if (language.Length == 0)
            {
                return result;
            } // end if (language.Length == 0)

            // Length over the requirement
            if (language.Length > MAX_LANGUAGE_STRING_LENGTH)
            {
                return result;
            } // end if (language.Length > 3)

            // Determines whether the specified language identifier is supported by iterating the multilanguage support language list
            this.RetrieveSupportLanguages(ref langunageList);
            foreach (string l in langunageList)
            {
                if (String.Compare(language, l, true, CultureInfo.InvariantCulture) == 0)
                {
                    result = true;
                    break;
                } // end if (String.Compare(language, l, true, CultureInfo.InvariantCulture) == 0)
            } // end foreach (string l in langunageList)

            return result;
        } // end protected bool ExamineLanguageSupport(string language)


        /// <summary>
        /// Retrieves the complete file path of the resource file that associated with the specified culture.
        /// </summary>
        /// <param name="rootFullPath">The full path of the root folder, e.g. E:\Projects\Source\Languages\.</param>
        /// <param name="culture">The corresponding sub-folder of the languages to be searched, e.g. ENG.</param>
        /// <param name="xmlFileName">The name of the resource file to be searched that can be only a file name without absolute path or with complete file path.</param>
        /// <param name="pFilePath">When this method has executed successfully, pFilePath is the complete file path of the XML file. Otherwise, String.Empty.</param>
        protected void RetrieveLanguageFilePath(string rootFullPath, string culture, string xmlFileName, out string pFilePath)
        {
            string subFolderFullPath = String.Empty;
            string filePath = String.Empty;
            string fileFolderPath = String.Empty;
            pFilePath = String.Empty;

            // Any empty argument leaves pFilePath as String.Empty, so callers can test for that
            // value instead of catching an exception.
            if (String.IsNullOrEmpty(rootFullPath))
            {
                return;
            } // end if (String.IsNullOrEmpty(rootFullPath))

            if (String.IsNullOrEmpty(culture))
            {
                return;
            } // end if (String.IsNullOrEmpty(culture))

            if (String.IsNullOrEmpty(xmlFileName))
            {
                return;
            } // end if (String.IsNullOrEmpty(xmlFileName))

            // For example, "C:\App\Languages", "ENG" and "Main.xml" give
            // "C:\App\Languages\ENG\Main.xml". Path.Combine returns a rooted xmlFileName
            // unchanged, which is why a complete file path is also accepted.
            subFolderFullPath = Path.Combine(rootFullPath, culture);
            pFilePath = Path.Combine(subFolderFullPath, xmlFileName);
        } // end protected void RetrieveLanguageFilePath(string rootFullPath, string culture, string xmlFileName, out string pFilePath)


        /// <summary>
        /// Retrieves the complete file path of the language folder.
        /// </summary>
        /// <param name="rootFolderName">The root folder name that containg the language resource files.</param>
        /// <param name="pFilePath">When this method has executed successfully, pFilePath is the complete path of the language folder. Otherwise, String.Empty.</param>
        protected void RetrieveLanguageRootFullPath(string rootFolderName, out string pFilePath)
        {
            string applicationFolderPath = String.Empty;
            string filePath = String.Empty;
            string fileFolderPath = String.Empty;
            pFilePath = String.Empty;

            // Empty value
            if (rootFolderName.Length == 0)
            {
                return;
            } // end if (rootFolderName.Length == 0)

            // The base is the folder of the assembly holding this class, which need not be the
            // folder of the running executable.
            applicationFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            pFilePath = Path.Combine(applicationFolderPath, rootFolderName);
        } // end protected void RetrieveLanguageRootFullPath(string rootFolderName, out string pFilePath)


        /// <summary>
        /// Gets the language identifier list that are supported by the multilanguage support.
        /// </summary>
        /// <param name="pLanguageList">The language identifier list that is used to keep the supported language identifier.</param>
        protected void RetrieveSupportLanguages(ref List<string> pLanguageList)
        {
            // Clear the data in the list
            if (pLanguageList.Count > 0)
            {
                pLanguageList.Clear();
            } // end if (pLanguageList.Count > 0)

            pLanguageList.Add(STR_LANGUAGE_ENGLISH);
            pLanguageList.Add(STR_LANGUAGE_SIMPLE_CHINESE);
            pLanguageList.Add(STR_LANGUAGE_TRADITIONAL_CHINESE);
            pLanguageList.Add(STR_LANGUAGE_GERMAN);
            pLanguageList.Add(STR_LANGUAGE_JAPANESE);
            pLanguageList.Add(STR_LANGUAGE_KOREAN);
            pLanguageList.Add(STR_LANGUAGE_RUSSIAN);
            pLanguageList.Add(STR_LANGUAGE_SPANISH);
            pLanguageList.Add(STR_LANGUAGE_FRENCH);
            pLanguageList.Add(STR_LANGUAGE_SWEDISH);
            pLanguageList.Add(STR_LANGUAGE_ITIALIAN);
            pLanguageList.Add(STR_LANGUAGE_PORTUGUESE);
            pLanguageList.Add(STR_LANGUAGE_VIETNAMESE);
            pLanguageList.Add(STR_LANGUAGE_INDONESIAN);
            pLanguageList.Add(STR_LANGUAGE_ARABIC);
            pLanguageList.Add(STR_LANGUAGE_TURKISH);
            pLanguageList.Add(STR_LANGUAGE_POLISH);
            pLanguageList.Add(STR_LANGUAGE_THAI);
            pLanguageList.Add(STR_LANGUAGE_PERSIAN);

            // Sorts in order
            pLanguageList.Sort();
        } // end protected void RetrieveSupportLanguages(ref List<string> pLanguageList)

        /// <summary>
        /// Gets the corresponding multilanguage identifier to the operation system environment.
        /// </summary>
        /// <param name="culture">The multilanguage identifier to indicate the corresponding language the the operation system environment.</param>
        protected void RetrieveUserEnviornmentLanguage(out string culture)
        {
            string result = string.Empty;

            // Only Chinese, German, Spanish, Korean, Japanese and Russian LCIDs are mapped here.
            // Every other culture, including ones whose language is in the supported list, falls
            // through to ENG.
            switch (CultureInfo.CurrentCulture.LCID)
            {
                case 1028: 	    // Taiwan
                case 4100:	    // Singapore
                case 31748: 	// Traditional Chinese
                    result = STR_LANGUAGE_TRADITIONAL_CHINESE;
                    break;
                case 4:	        // Simpolified Chinese
                case 2052:      // PRC
                    result = STR_LANGUAGE_SIMPLE_CHINESE;
                    break;

                case 7:	        // German
                case 1031:	    // Germany
                case 2055:	    // Switzerland
                case 3079:	    // Austria
                case 4103:	    // Luxembourg
                case 5127:	    // Liechtenstein
                    result = STR_LANGUAGE_GERMAN;
                    break;

                case 10:	    // Spanish
                case 2058:	    // Mexico
                case 3082:	    // Modern Sort
                case 4106:	    // Guatemala
                case 5130:	    // Costa Rica
                case 6154:	    // Panama
                case 7178:	    // Dominican Republic
                case 8202:	    // Venezuela
                case 9226:	    // Colombia
                case 10250:	    // Peru
                case 11274:	    // Argentina
                case 12298:	    // Ecuador
                case 13322:	    // Chile
                case 14346:	    // Uruguay
                case 15370:	    // Paraguay
                case 16394:	    // Traditional Sort
                case 17418:	    // El Salvador
                case 18442:	    // Honduras
                case 19466:	    // Nicaragua
                case 20490:	    // Puerto Rico
                    result = STR_LANGUAGE_SPANISH;
                    break;

                case 18:	    // Korean
                case 1042:	    // Korean(Extended Wansung)
                    result = STR_LANGUAGE_KOREAN;
                    break;

                case 17:	    // Japanese
                case 1041:	    // Japanese - Japan
                    result = STR_LANGUAGE_JAPANESE;
                    break;

                case 25:	    // Russian
                case 1049:	    // Russian - Russia
                    result = STR_LANGUAGE_RUSSIAN;
                    break;

                default:
                    result = STR_LANGUAGE_ENGLISH;
                    break;
            } // end switch (CultureInfo.CurrentCulture.LCID)

            // culture is always assigned, so it is never null or empty on return.
            culture = result;
        } // end protected void RetrieveUserEnviornmentLanguage(out string culture)
        #endregion // Protected Methods
    } // end public class MultiLanguage
    #endregion
} // end namespace Norrano.MultiLanguage
