/*
 * Base for the vendor-specific label providers. It holds the loaded language XML document, the
 * MultiLanguagePath that reports the active language code, and the code the document was loaded
 * for. Subclasses call InitLanguageResource from their constructors. On every lookup they call
 * CheckLanguageChanged and, when it returns true, ReInitLanguageResource, which reads the code
 * again and replaces the document. Dispose releases the MultiLanguagePath once.
 */
using Norrano.SystemManagement;
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Norrano.GraphicsCard.Language
{
    internal class LanduageProvider : IDisposable
    {
        protected const String STR_LANGUAGE_FILE_NAME = "Norrano.GraphicsCard.xml";
        protected const String STR_LANGUAGE_FOLDER_NAME = "Languages";
        /// <summary>
        /// Recorded as Language when the file for a requested code is missing.
        /// </summary>
        protected const String STR_LANGUAGE_DEFAULT_CODE = "ENG";
        
        /// <summary>
        /// Null when no code was given, the file was missing or loading failed; readers treat null
        /// as no translations.
        /// </summary>
        protected XDocument m_languageXmlDataProvider;
        protected MultiLanguage.MultiLanguagePath m_languagePath;

        public String Language { get; protected set; }
        public bool IsDisposed { get; protected set; }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops, so the MultiLanguagePath is disposed at most
            // once.
            if (this.IsDisposed)
            {
                return;
            }

            if (this.m_languagePath != null)
            {
                this.m_languagePath.Dispose();
            }

            this.IsDisposed = true;
        }

        /// <summary>
        /// The path is built as &lt;working
        /// directory&gt;/Languages/&lt;code&gt;/Norrano.GraphicsCard.xml, for example
        /// Languages/ENG/Norrano.GraphicsCard.xml. Every path through this method returns false,
        /// so callers check the document for null, not this result.
        /// </summary>
        protected bool InitLanguageResource(String languageabbreviation, out XDocument pNewXDocument)
        {
            bool bret = false;
            String rootPath = string.Empty;
            String languageFilePath = string.Empty;
            String selectLangageCode = string.Empty;

            pNewXDocument = null;

            // A null or empty code loads nothing and leaves Language unchanged.
            if (String.IsNullOrEmpty(languageabbreviation))
            {
                return bret;
            }

            selectLangageCode = languageabbreviation;
            rootPath = WorkingDirectory.GetCurrentDirectory(true);
            languageFilePath = Path.Combine(rootPath, STR_LANGUAGE_FOLDER_NAME, selectLangageCode, STR_LANGUAGE_FILE_NAME);

            // A missing file records the default code but loads nothing, so labels come from
            // built-in text. Because the stored code then differs from a requested code such as
            // JPN, CheckLanguageChanged keeps reporting a change and each lookup retries the load.
            if (!File.Exists(languageFilePath))
            {
                this.Language = STR_LANGUAGE_DEFAULT_CODE;
                return bret;
            }

            try
            {
                // Language is set before the load, so a file that exists but fails to load still
                // records the requested code while the document stays null.
                this.Language = selectLangageCode;
                pNewXDocument = XDocument.Load(languageFilePath);
            }
            catch (Exception)
            {
                bret = false;
            }

            return bret;
        }

        protected void ReInitLanguageResource()
        {
            // Without a MultiLanguagePath no code can be read, so the current document is kept.
            if (this.m_languagePath == null)
            {
                return;
            }

            String pLangugageCode = null;

            this.m_languagePath.GetLanguage(out pLangugageCode);
            // The field is overwritten even with null, so a failed reload discards the previous
            // language's document.
            this.InitLanguageResource(pLangugageCode, out this.m_languageXmlDataProvider);
        }

        protected bool CheckLanguageChanged()
        {
            bool bret = false;
            String currentLanguage = string.Empty;

            if(this.m_languagePath == null)
            {
                return bret;
            }

            this.m_languagePath.GetLanguage(out currentLanguage);
            // An empty report counts as no change, keeping the current document.
            if (String.IsNullOrEmpty(currentLanguage))
            {
                return bret;
            }

            // Case-insensitive invariant comparison: eng and ENG count as the same language and
            // cause no reload.
            bret = (String.Compare(this.Language, currentLanguage, true, CultureInfo.InvariantCulture) != 0);
            return bret;
        }
    }
}
