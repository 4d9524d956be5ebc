/*
 * Lists Intel processor code names; Unknown is the zero default.
 */
namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    public enum IntelCodeName
    {
        Unknown, Silvermont, SandyBridge, IvyBridge, SandyBridgeE, IvyBridgeE, Haswell, HaswellE
    }
}
