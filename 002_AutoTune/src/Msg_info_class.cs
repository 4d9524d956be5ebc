namespace AutoTune
{
    /// <summary>
    /// The message information Program holds beside its mail slot server (Program.Msg_info); the
    /// program only creates it.
    /// </summary>
    public class Msg_info_class
    {
    }
}
