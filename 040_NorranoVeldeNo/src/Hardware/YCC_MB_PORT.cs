namespace Norrano.Hardware.Port
{
    /// <summary>
    /// The I/O port pair through which the YCC driver reaches the mainboard's PCI configuration space:
    /// the configuration address (index) and data ports.
    /// </summary>
    internal enum YCC_MB_PORT : uint
    {
        PORT_ADDR_INDEX = 0x0CF8,
        PORT_ADDR_DATA = 0x0CFC,
    }
}
