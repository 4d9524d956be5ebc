namespace Norrano.MultiLanguage
{
    /// <summary>
    /// Only the new language abbreviation is passed, e.g. "eng".
    /// </summary>
    public delegate void AppLanguageChangedEventHandler(string newAppLanguage);
}
