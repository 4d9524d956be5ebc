using System;

namespace Norrano.MultiLanguage
{
    /// <summary>
    /// The language the suite shows: the user's environment language when the suite supports it,
    /// else the default (ENG). Used by the language providers of 021. Declared in no part; it
    /// belongs beside MultiLanguage in 035 (Norrano.dll) and stays internal here until it is there.
    /// </summary>
    internal class MultiLanguagePath : MultiLanguage, IDisposable
    {
        public MultiLanguagePath(bool bEnableEventNotification)
        {
        }

        public void GetLanguage(out string pLanguageCode)
        {
            string culture;
            this.RetrieveUserEnviornmentLanguage(out culture);
            pLanguageCode = this.ExamineLanguageSupport(culture) ? culture : STR_DEFAULT_LANGUAGE;
        }

        public void Dispose()
        {
        }
    }
}
