using Norrano.Diagnostic;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel
{
}
