namespace Norrano.ComputerSystemHardware.PCI
{
    /// <summary>
    /// One PCI function, read through configuration mechanism 1 (PCIConfigurationSpaceAccess).
    /// Used by I2CDevice, IntelI2cController, IntelI2cPciConfiguration and 032's
    /// PCIeDeviceConverter: the address, whether a function answers there, its class code triple,
    /// dword register reads and the size of a base address register.
    /// </summary>
    public class PCIDevice
    {
        private const uint VAL_OFFSET_VENDOR_DEVICE_ID = 0x00;
        private const uint VAL_OFFSET_CLASS_CODE = 0x08;
        private const uint VAL_OFFSET_BAR0 = 0x10;

        public PCIDevice(uint bus, uint slot, uint function)
        {
            this.DeviceAddress = new PCIAddress(bus, slot, function);

            // An empty slot reads all ones (vendor 0xFFFF).
            uint vendorDeviceId = this.ReadRegister32(VAL_OFFSET_VENDOR_DEVICE_ID);
            uint vendorId = vendorDeviceId & 0xFFFF;
            this.DeviceExists = (vendorId != 0xFFFF) && (vendorId != 0);
            if (!this.DeviceExists)
            {
                return;
            }

            // Offset 8: revision id, programming interface, subclass, base class (low to high byte).
            uint classCodeRegister = this.ReadRegister32(VAL_OFFSET_CLASS_CODE);
            this.ProgIF = (byte)(classCodeRegister >> 8);
            this.Subclass = (byte)(classCodeRegister >> 16);
            this.ClassCode = (byte)(classCodeRegister >> 24);
        }

        public PCIAddress DeviceAddress { get; private set; }

        public bool DeviceExists { get; private set; }

        public byte ClassCode { get; private set; }

        public byte Subclass { get; private set; }

        public byte ProgIF { get; private set; }

        public uint ReadRegister32(uint offset)
        {
            return PCIConfigurationSpaceAccess.ReadUInt32(this.DeviceAddress, offset);
        }

        /// <summary>
        /// Size in bytes of base address register barIndex (0-5), found the PCI way: write all
        /// ones, read back which address bits stick, then restore the register. 0 when the
        /// register is not implemented.
        /// </summary>
        public uint GetSize(int barIndex)
        {
            uint offset = VAL_OFFSET_BAR0 + (uint)barIndex * 4;
            uint original = this.ReadRegister32(offset);

            PCIConfigurationSpaceAccess.WriteUInt32(this.DeviceAddress, offset, 0xFFFFFFFF);
            uint sizing = this.ReadRegister32(offset);
            PCIConfigurationSpaceAccess.WriteUInt32(this.DeviceAddress, offset, original);

            // Bit 0 tells I/O (1) from memory (0); the low flag bits are no address bits, and an
            // I/O register decodes only 16 address bits.
            bool isIo = (original & 0x1) != 0;
            uint addressBits = sizing & (isIo ? 0xFFFCu : 0xFFFFFFF0u);
            if (addressBits == 0)
            {
                return 0;
            }
            return isIo ? ((~addressBits) & 0xFFFF) + 1 : (~addressBits) + 1;
        }
    }
}
