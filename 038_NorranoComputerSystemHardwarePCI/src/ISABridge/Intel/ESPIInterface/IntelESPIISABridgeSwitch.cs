/*
 * Builds the Intel bridge switch from the same device type and setup as its base class, then marks
 * its bus interface as eSPI.
 */
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface;


namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.ESPIInterface
{
    public class IntelESPIISABridgeSwitch : IntelISABridgeSwitch
    {
        #region constructors
        public IntelESPIISABridgeSwitch (LPCDeviceTypes newLPCDeviceType
            , IntelLPCIoMemPortConfig newIoMemPortConfig)
                : base (newLPCDeviceType, newIoMemPortConfig)
        {
            BusInterface = BusInterfaceTypes.eSPI;
        }
        #endregion
    }
}
