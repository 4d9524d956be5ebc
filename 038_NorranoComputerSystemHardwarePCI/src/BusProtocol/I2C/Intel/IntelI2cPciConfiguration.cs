/*
 * Checks a PCI function against one fixed class code and, on a match, caches four base address
 * register dwords. The static methods reach configuration space through address port 0xCF8 and
 * data port 0xCFC. Each one writes the target address, reads the dword, and, only if a change is
 * needed, writes the address again and then the new dword. Both return true when the register
 * already holds the requested state, and false on any exception. The instance overloads pass this
 * device's own address.
 */
using System;
using YccNativeLibrary = Norrano.Win32.YCC.NativeYccMethodWrapper;
using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Intel
{
    /// <summary>
    /// This class provides the PCI configuration space to standard I2C controller.
    /// </summary>
    class IntelI2cPciConfiguration : PCIDevice
    {
        /// <summary>
        /// Compared against ClassCode &lt;&lt; 16 | Subclass &lt;&lt; 8 | ProgIF, so this is class
        /// 0x0C, subclass 0x80, ProgIF 0x00.
        /// </summary>
        public const uint VAL_CLASS_CODE_REGISTER = 0x000c8000;
        public const uint VAL_PCI_CONFIG_ADDRESS = 0xCF8;
        public const uint VAL_PCI_CONFIG_DATA = 0xCFC;
        /// <summary>
        /// Configuration dword whose low 16 bits are the command register; bit 1 is memory space
        /// enable and bit 2 is bus master enable.
        /// </summary>
        private const UInt32 VAL_OFFSET_STATUSCOMMAND = 0x04;
        /// <summary>
        /// Configuration dword whose low two bits hold the power state that WritePowerState reads
        /// and rewrites.
        /// </summary>
        private const UInt32 VAL_OFFSET_PMECTRLSTATUS = 0x84;

        public IntelI2cPciConfiguration(uint bus, uint slot, uint function) : base(bus, slot, function)
        {
            uint tmpClassCode = 0;

            // An absent device leaves all BAR properties at zero.
            if (!DeviceExists)
            { return; }

            // Builds the 24-bit class code, e.g. ClassCode 0x0C, Subclass 0x80, ProgIF 0x00 gives
            // 0x0C0000 | 0x8000 | 0x00 = 0x000C8000.
            tmpClassCode = ProgIF;
            if (Subclass > 0)
            { tmpClassCode |= (uint)Subclass << 8; }
            if (ClassCode > 0)
            { tmpClassCode |= (uint)ClassCode << 16; }

            // High part of Class Code
            if (tmpClassCode != VAL_CLASS_CODE_REGISTER)
            { return; }

            // I2C BAR0
            this.BAR = this.ReadRegister32(16);
            // I2C BAR0 High
            this.BARHigh = this.ReadRegister32(20);
            // I2C BAR1
            this.BAR1 = this.ReadRegister32(24); ;
            // I2C BAR1 High
            this.BAR1High = this.ReadRegister32(28);
        }

        public uint BAR { get; private set; }
        public uint BARHigh { get; private set; }
        public uint BAR1 { get; private set; }
        public uint BAR1High { get; private set; }
        

        public bool EnableBusMaster(bool bEnable)
        {
            return EnableBusMaster(this.DeviceAddress, bEnable);
        }

        /// <summary>
        /// Sets or clears the command bits at offset 0x04 for any device address, without needing
        /// an instance.
        /// </summary>
        public static bool EnableBusMaster(PCIAddress pciDeviceAddress, bool bEnable)
        {
            bool functionResult = false;
            uint pciConfigAddress = 0;
            uint dwordValue = 0;
            uint dwordValueToWrite = 0;
            I2CStatusAndCommand pciStatusAndCommand = null;
            
            try
            {
                pciConfigAddress = PciDeviceAddressParser.Instance.ToConfigAddress4Pci(pciDeviceAddress.BusNumber,
                    pciDeviceAddress.DeviceNumber, pciDeviceAddress.FunctionNumber, VAL_OFFSET_STATUSCOMMAND);
                // The address must be latched in 0xCF8 before 0xCFC returns that register's dword.
                YccNativeLibrary.gb_outpd(VAL_PCI_CONFIG_ADDRESS, pciConfigAddress);
                dwordValue = YccNativeLibrary.gb_inpd(VAL_PCI_CONFIG_DATA);

                pciStatusAndCommand = new I2CStatusAndCommand(dwordValue);
                if (bEnable)
                {
                    // Enabling counts as done only when both bits are already set; one set bit
                    // still leads to a write.
                    if (pciStatusAndCommand.BusMasterEnable && pciStatusAndCommand.MemorySpaceEnable)
                    {
                        functionResult = true;
                        return functionResult;
                    }
                    // OR with 0x6 sets bits 1 and 2, e.g. 0x00100000 becomes 0x00100006.
                    dwordValueToWrite = dwordValue | (2u | 4u);
                }
                else
                {
                    // Disabling is skipped only when both bits are already clear.
                    if ((!pciStatusAndCommand.BusMasterEnable) && (!pciStatusAndCommand.MemorySpaceEnable))
                    {
                        functionResult = true;
                        return functionResult;
                    }
                    // Clears the whole low byte of the command register, not only bits 1 and 2.
                    dwordValueToWrite = dwordValue & 0xFFFFFF00;
                }

                // The address is written again so the data write reaches the same register that
                // was read.
                YccNativeLibrary.gb_outpd(VAL_PCI_CONFIG_ADDRESS, pciConfigAddress);
                YccNativeLibrary.gb_outpd(VAL_PCI_CONFIG_DATA, dwordValueToWrite);

                functionResult = true;
            }
            catch(Exception)
            {
                functionResult = false;
            }

            return functionResult;
        }

        

        public bool WritePowerState(I2CPowerState newPowerState)
        {
            return WritePowerState(this.DeviceAddress, newPowerState);
        }

        /// <summary>
        /// Rewrites the power-state bits at offset 0x84; only D0 and D3HOT lead to a write.
        /// </summary>
        public static bool WritePowerState(PCIAddress pciDeviceAddress, I2CPowerState newPowerState)
        {
            bool functionResult = false;
            uint pciConfigAddress = 0;
            uint dwordValue = 0;
            uint dwordValueToWrite = 0;
            uint statusBits = 0;
            bool cbShouldSetRegister = false;
            try
            {
                pciConfigAddress = PciDeviceAddressParser.Instance.ToConfigAddress4Pci(pciDeviceAddress.BusNumber,
                    pciDeviceAddress.DeviceNumber, pciDeviceAddress.FunctionNumber, VAL_OFFSET_PMECTRLSTATUS);
                YccNativeLibrary.gb_outpd(VAL_PCI_CONFIG_ADDRESS, pciConfigAddress);
                dwordValue = YccNativeLibrary.gb_inpd(VAL_PCI_CONFIG_DATA);

                I2CPowerManagementControlAndStatus readStatus = new I2CPowerManagementControlAndStatus(dwordValue);
                if (readStatus.PowerState == newPowerState)
                { return true; }

                // Keeps every bit except the two power-state bits, which the cases below fill in.
                statusBits = dwordValue & 0xFFFFFFFC;
                switch (newPowerState)
                {
                    case I2CPowerState.D0:
                        cbShouldSetRegister = true;
                        dwordValueToWrite = statusBits;
                        break;
                    case I2CPowerState.D3HOT:
                        cbShouldSetRegister = true;
                        // D3HOT sets both low bits, e.g. 0x00000008 becomes 0x0000000B.
                        dwordValueToWrite = statusBits | 0x03;
                        break;
                }

                // For any other requested state nothing is written and the method returns false.
                if (cbShouldSetRegister)
                {
                    YccNativeLibrary.gb_outpd(VAL_PCI_CONFIG_ADDRESS, pciConfigAddress);
                    YccNativeLibrary.gb_outpd(VAL_PCI_CONFIG_DATA, dwordValueToWrite);

                    functionResult = true;
                }
            }
            catch(Exception)
            {
            }

            // Stays false when an exception was swallowed or the requested state was not written.
            return functionResult;
        }
    }
}
