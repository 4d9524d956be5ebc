/*
 * Declares an internal class with an empty constructor and no state.
 */
namespace Norrano.ComputerSystemHardware.PCI
{
    internal class PCIManager
    {
        public PCIManager()
        {
        }
    }
}
