namespace Norrano.Win32.YCC
{
    /// <summary>
    /// The YCC driver library version an INativeYccMethods implementation binds to.
    /// </summary>
    public enum NativeYccVersion
    {
        None = 0,
        Version2 = 2,
        Version3 = 3,
    }
}
