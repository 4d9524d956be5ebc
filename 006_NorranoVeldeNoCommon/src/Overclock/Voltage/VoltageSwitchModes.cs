namespace Norrano.VeldeNo.Common.Overclock.Voltage
{
    /// <summary>
    /// Voltage switch mode of a voltage item ("Auto", "Dynamic Offset", "Static" in the option text);
    /// Unknown when the text is empty.
    /// </summary>
    public enum VoltageSwitchModes
    {
        Unknown = 0,
        Auto,
        DynamicOffset,
        Static,
    }
}
