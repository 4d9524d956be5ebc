namespace Norrano.ComputerSystemHardware.PCI
{
    /// <summary>
    /// Offsets of the standard PCI configuration header registers the code reads by name
    /// (I2CController).
    /// </summary>
    public enum PCIRegisterOffsetAddress : uint
    {
        RevID = 0x08,
    }
}
