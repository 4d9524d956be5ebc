/*
 * Stores an integer slave address given at construction; any int is accepted unchecked and stays
 * writable.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C
{
    public class I2CConnectionSetting
    {
        public I2CConnectionSetting(int slaveAddress)
        {
            this.SlaveAddress = slaveAddress;
        }

        public int SlaveAddress { get; set; }
    }
}
