/*
 * Stores the PCI bus, slot and function of an I2C controller as one PCIAddress. The static lookup
 * by address reads that function's revision ID register from PCI configuration space.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C
{
    using Norrano;
    using System.Collections.Generic;

    public class I2CController
    {
        private const uint VAL_CLASS_CODE = 0x0C8000;

        public I2CController(uint bus, uint slot, uint function)
        {
            // The three numbers are combined into one PCIAddress, which is the form the
            // configuration-space read takes.
            DeviceAddress = new PCIAddress(bus, slot, function);
        }

        public PCIAddress DeviceAddress { get; set; }

        public I2CDevice GetDevice(I2CConnectionSettings deviceI2cConnectionsetting)
        {

            return null;
        }

        public static IReadOnlyList<I2CController> Get()
        {
            return null;
        }

        public static I2CController Get(PCIAddress targetI2cControllerAddress)
        {
            uint revisionId = 0x00;
            // Reads 32 bits at the RevID register offset of the addressed function's configuration
            // space.
            revisionId = PCIConfigurationSpaceAccess.ReadUInt32(targetI2cControllerAddress, (uint)PCIRegisterOffsetAddress.RevID);
            if (revisionId > 0x00)
            {
            }
            return null;
        }
    }
}
