namespace Norrano.MultiLanguage
{
    /// <summary>
    /// Only the language abbreviation whose font style (and flow direction) applies is passed.
    /// </summary>
    public delegate void AppFontStyleChangedEventHandler(string languageAbbreviation);
}
