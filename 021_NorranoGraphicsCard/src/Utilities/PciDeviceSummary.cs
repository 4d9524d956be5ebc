/*
 * Reads identification registers of one PCI function through the port-based configuration
 * mechanism. ToAddress packs bus, device, function and register offset into a configuration
 * address with the enable bit set. GetDeviceVendorId writes that address to port 0xCF8 and then
 * reads the 32-bit register through port 0xCFC, once each for registers 0x00, 0x08 and 0x2C. Each
 * write must come before its read, because the data port returns the register selected by the last
 * address written.
 */
using Norrano.Win32.YCC;
using System;

namespace Norrano.GraphicsCard.Utilities
{
    internal class PciDeviceSummary
    {
        public static void GetDeviceVendorId(
                                            int busNumber, int deviceNumber, int functionNumber,
                                            out UInt32 pDeviceVendorId, out UInt32 pSubsystemVendorId,
                                            out UInt32 pRevisionId, out UInt32 pExtDeviceId
                                            )
        {
            UInt32 address = 0;
            UInt32 busNumber32, deviceNumber32, functionNumber32;
            UInt32 registerData;

            // Outputs are zeroed first so they hold defined values before any conversion or port
            // access can throw.
            pDeviceVendorId = 0;
            pSubsystemVendorId = 0;
            pRevisionId = 0;
            pExtDeviceId = 0;

            try
            {
                // Convert.ToUInt32 throws OverflowException for a negative number; that exception,
                // like any other, reaches the caller through the rethrow.
                busNumber32 = Convert.ToUInt32(busNumber);
                deviceNumber32 = Convert.ToUInt32(deviceNumber);
                functionNumber32 = Convert.ToUInt32(functionNumber);

                // deviceVendorId
                address = ToAddress(busNumber32, deviceNumber32, functionNumber32, 0x00);
                NativeYccMethodWrapper.gb_outpd(0xCF8, address);
                registerData = NativeYccMethodWrapper.gb_inpd(0xCFC);
                pDeviceVendorId = registerData;
                // The upper 16 bits of register 0x00 are the device ID; pDeviceVendorId keeps the
                // whole register, with the vendor ID in its low 16 bits.
                pExtDeviceId = registerData >> 16;

                // revisionID
                address = ToAddress(busNumber32, deviceNumber32, functionNumber32, 0x08);
                NativeYccMethodWrapper.gb_outpd(0xCF8, address);
                registerData = NativeYccMethodWrapper.gb_inpd(0xCFC);
                // Only the low byte of register 0x08 is the revision ID; the upper bytes hold
                // class code fields.
                pRevisionId = (registerData & 0xFF);

                // SubsystemDevice_VendorId
                address = ToAddress(busNumber32, deviceNumber32, functionNumber32, 0x2C);
                NativeYccMethodWrapper.gb_outpd(0xCF8, address);
                registerData = NativeYccMethodWrapper.gb_inpd(0xCFC);
                // Register 0x2C holds the subsystem vendor ID in its low 16 bits and the subsystem
                // ID in its high 16 bits, returned together.
                pSubsystemVendorId = registerData;
            }
            catch
            {
                throw;
            }
        }

        public static UInt32 ToAddress(UInt32 busNumber, UInt32 deviceNumber, UInt32 functionNumber, UInt32 registerOffset)
        {
            // Bit 31 enables the access, bits 16 and up take the bus, bits 11-15 the device masked
            // to 5 bits, bits 8-10 the function masked to 3 bits, and bits 0-7 the offset. For bus
            // 1, device 0, function 0, offset 0x08 the result is 0x80010008; a device number of 33
            // is masked to 1.
            return (busNumber << 16) | ((deviceNumber & 0x1F) << 11) | ((functionNumber & 0x07) << 8) | (registerOffset & 0xFF) | 0x80000000;
        }
    }
}
