namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Each value is the chip ID word. Names and values do not always match, so compare by value.
    /// </summary>
    public enum ChipModels
        : ushort
    {
        Unknown = 0x0000,

        IT8728F = 0x8728,
        IT8790F = 0x8790,
        IT8791E = 0x8733,
        IT8795E = 0x8695,
        IT8620E = 0x8620,
        IT8628E = 0x8628,
        IT8686E = 0x8686,
        IT8688E = 0x8688,
        IT8689E = 0x8689,
        IT8696E = 0x8696,
        IT8698E = 0x8698,

        IT5701 = 0x5701,
        IT5711 = 0x5711
    }
}
