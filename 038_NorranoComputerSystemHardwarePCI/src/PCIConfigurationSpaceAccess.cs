/*
 * Reads and writes PCI configuration registers through the standard index and data I/O ports.
 * Every access first writes an encoded bus, device, function and register address to the index
 * port, and then reads or writes the data port using the native port wrappers.
 */
namespace Norrano.ComputerSystemHardware.PCI
{
    using Norrano.Win32.YCC;

    /// <summary>
    /// class to offer methods to access PCI configuration space,
    /// through YCC driver gb_inp and gb_outp DLL method wrapper.
    /// </summary>
    public class PCIConfigurationSpaceAccess
    {
        /// <summary>
        /// 0xCF8 and 0xCFC are the standard PCI configuration address and data ports. Each access
        /// depends on the address written to the first port being the one in effect when the second
        /// is used.
        /// </summary>
        private static uint PCI_CONFIG_INDEX_PORT = 0xcf8;
        private static uint PCI_CONFIG_DATA_PORT = 0xcfc;
        #region to Access PCI configuration space
        public static uint ToAddress(PCIAddress pciAddress, uint registerOffset)
        {
            return ToAddress(
                        pciAddress.BusNumber,
                        pciAddress.DeviceNumber,
                        pciAddress.FunctionNumber,
                        registerOffset);
        }

        public static uint ToAddress(
                    uint busNumber,
                    uint deviceNumber,
                    uint functionNumber,
                    uint registerOffset)
        {
            // Packs the address as follows: the bus number shifted to bit 16 without masking, the
            // device masked to 5 bits at bit 11, the function masked to 3 bits at bit 8, and the
            // low byte of the register offset. Bus 0, device 31, function 7, offset 0x10 gives
            // 0x8000FF10.
            return
                      (busNumber << 16)
                        | ((deviceNumber & 31) << 11)
                        | ((functionNumber & 7) << 8)
                        | (registerOffset & 0xFF)
                        | 0x80000000; // Enable bit = 1	
        }

        public static uint ReadUInt32(
                            PCIAddress pciAddress, 
                            uint registerOffset)
        {
            uint address = 0;
            address = ToAddress(pciAddress, registerOffset);
            // The address write must come first. The data port read that follows returns the dword
            // selected by it.
            NativeYccMethodWrapper.gb_outpd(PCI_CONFIG_INDEX_PORT, address);
            return NativeYccMethodWrapper.gb_inpd(PCI_CONFIG_DATA_PORT);
        }

        public static void WriteUInt32(
                            PCIAddress pciAddress,
                            uint registerOffset,
                            uint newValue)
        {
            uint address = 0;
            address = ToAddress(pciAddress, registerOffset);
            NativeYccMethodWrapper.gb_outpd(PCI_CONFIG_INDEX_PORT, address);
            NativeYccMethodWrapper.gb_outpd(PCI_CONFIG_DATA_PORT, newValue);
        }

        public static ushort ReadUInt16(
                            PCIAddress pciAddress,
                            uint registerOffset)
        {
            uint address = 0;
            address = ToAddress(pciAddress, registerOffset);
            NativeYccMethodWrapper.gb_outpd(PCI_CONFIG_INDEX_PORT, address);
            // A 16-bit value sits in either half of the selected dword, so offset bit 1 moves the
            // port by 2. Offset 0x06 reads port 0xCFE.
            return NativeYccMethodWrapper.gb_inpw(PCI_CONFIG_DATA_PORT + (registerOffset & 2));
        }

        public static void WriteUInt16(
                            PCIAddress pciAddress,
                            uint registerOffset,
                            ushort newValue)
        {
            uint address = 0;
            address = ToAddress(pciAddress, registerOffset);
            NativeYccMethodWrapper.gb_outpd(PCI_CONFIG_INDEX_PORT, address);
            // As with reads, offset bit 1 chooses the lower or upper word of the dword.
            NativeYccMethodWrapper.gb_outpw(PCI_CONFIG_DATA_PORT + (registerOffset & 2), newValue);
        }

        public static byte ReadByte(
                            PCIAddress pciAddress, 
                            uint registerOffset)
        {
            uint address = 0;
            address = ToAddress(pciAddress, registerOffset);
            NativeYccMethodWrapper.gb_outpd(PCI_CONFIG_INDEX_PORT, address);
            // The low two offset bits pick one of the four bytes of the data port. Offset 0x0D
            // reads port 0xCFD.
            return NativeYccMethodWrapper.gb_inp(PCI_CONFIG_DATA_PORT + (registerOffset & 3));
        }

        public static void WriteByte(
                            PCIAddress pciAddress, 
                            uint registerOffset, 
                            byte newValue)
        {
            uint address = 0;
            address = ToAddress(pciAddress, registerOffset);
            NativeYccMethodWrapper.gb_outpd(PCI_CONFIG_INDEX_PORT, address);
            // The byte is written to the same offset-adjusted port that ReadByte reads from, so
            // the other three bytes of the dword are not touched.
            NativeYccMethodWrapper.gb_outp(PCI_CONFIG_DATA_PORT + (registerOffset & 3), newValue);
        } 
        #endregion
    }
}
