using Microsoft.Win32;
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.Intel
{
}
