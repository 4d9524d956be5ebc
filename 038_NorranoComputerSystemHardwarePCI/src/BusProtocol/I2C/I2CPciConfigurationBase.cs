/*
 * Declares an internal class with no members beyond an empty constructor.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C {
    class I2CPciConfigurationBase {
        public I2CPciConfigurationBase() {
        }
    }

}
