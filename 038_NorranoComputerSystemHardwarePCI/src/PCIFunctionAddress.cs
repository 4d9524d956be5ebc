using System;

namespace Norrano.ComputerSystemHardware.PCI
{
    /// <summary>
    /// Kept only for the old call path. With the error flag set to true, any use fails to compile.
    /// </summary>
    public static class PCIFunctionAddress
    {
        /// <summary>
        ///     Convert the PCI function address to an integer value suitable for use with
        ///     Config{Read,Write}Byte([Setup]DiGetDevicePropertyW(DEVPKEY_PCI_BusNumber,
        ///     DEVPKEY_PCI_DeviceNumber, or DEVPKEY_PCI_FunctionNumber).
        /// </summary>
        [Obsolete("This method is obsolete. Call PCIConfigurationSpaceAccess.ToAddress() instead.", true)]
        public static uint ToAddress(uint busNumber, uint deviceNumber, uint functionNumber, uint registerOffset)
        {
            // Fields are masked except the bus, and bit 31 is the enable bit of the legacy
            // configuration address.
            return (busNumber << 16) | ((deviceNumber & 0x1F) << 11) | ((functionNumber & 7) << 8) | (registerOffset & 0xFF) |
                   0x80000000;
        }
    }
}
