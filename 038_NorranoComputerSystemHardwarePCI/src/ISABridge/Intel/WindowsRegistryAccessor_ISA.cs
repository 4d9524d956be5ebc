
namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel
{
}
