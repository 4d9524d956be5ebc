using System;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge
{
    /// <summary>
    /// Base of the LPC/eSPI bridge decode switches (AmdISABridgeSwitch, IntelISABridgeSwitch and
    /// IntelESPIISABridgeSwitch): the bridge's PCI address, the cross-process mutex name and settle
    /// time, the last decode action taken, the Super I/O the switch serves and the bus interface.
    /// A new instance starts with a fresh PCI address, as ISABridgeBase does.
    /// </summary>
    public abstract class ISABridgeSwitchBase
    {
        protected ISABridgeSwitchBase()
        {
            this.DeviceAddress = new PCIAddress();
            this.State = DecodeAddressActionTypes.None;
            this.BusInterface = BusInterfaceTypes.LPC;
        }

        public PCIAddress DeviceAddress { get; set; }

        public string MutexName { get; protected set; }

        public TimeSpan Timeout { get; set; }

        public DecodeAddressActionTypes State { get; protected set; }

        public LPCDeviceTypes LPCDeviceType { get; protected set; }

        public BusInterfaceTypes BusInterface { get; protected set; }

        /// <summary>
        /// True when the bridge decodes the switch's MMIO setting now.
        /// </summary>
        public abstract bool IsDecodeEnable();

        /// <summary>
        /// Writes the Normal or MMIO decode setting, or Restore puts back what the first MMIO
        /// switch saved.
        /// </summary>
        public abstract bool Activate(DecodeAddressActionTypes setupSelection);

        /// <summary>
        /// Reads which configured setting the bridge decodes now.
        /// </summary>
        public abstract bool GetCurrentState(out DecodeAddressActionTypes pCurrentDecodeAddressSelection);
    }
}
