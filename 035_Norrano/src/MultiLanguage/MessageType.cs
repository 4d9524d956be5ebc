namespace Norrano.MultiLanguage
{
    /// <summary>
    /// The groups of a language resource file: each member names the element under the root that
    /// holds the messages of that kind.
    /// </summary>
    public enum MessageType
    {
        NotifyMessage,
        ErrorMessage,
    }
}
