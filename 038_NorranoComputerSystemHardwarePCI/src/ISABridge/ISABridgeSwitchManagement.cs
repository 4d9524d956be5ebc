using System;
using Norrano.Processor;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Amd.LPCInterface;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.ESPIInterface;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge
{
    /// <summary>
    /// The LPC bridge decode switch for one Super I/O's memory-mapped window: picks the bridge by
    /// processor vendor (the Intel bridge at 0:31.0 is driven as eSPI when it reports that bus),
    /// turns the window's base address into the bridge's Normal and MMIO register settings (the
    /// first Super I/O at 0x2E/0x2F, the second at 0x4E/0x4F) and switches between them. 047 uses
    /// CreateInstance, IsSupported, Activate, State and GetCurrentState.
    /// </summary>
    public class ISABridgeSwitchManagement
    {
        private readonly ISABridgeSwitchBase m_switch;

        protected ISABridgeSwitchManagement(ISABridgeSwitchBase newSwitch)
        {
            m_switch = newSwitch;
        }

        public static ISABridgeSwitchManagement CreateInstance(LPCDeviceTypes lpcDeviceType, uint ecHWMMMIOBaseAddress)
        {
            ProcessorVendors vendor = ProcessorVendors.Unknown;
            uint processorSignature = 0;
            ISABridgeSwitchBase newSwitch = null;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out processorSignature);
            switch (vendor)
            {
                case ProcessorVendors.Intel:
                    IntelLPCIoMemPortConfig intelConfig = null;
                    if (lpcDeviceType == LPCDeviceTypes.SuperIO1st)
                    {
                        IntelLPCIoMemPortConfig.SIO2E2FTo(ecHWMMMIOBaseAddress, out intelConfig);
                    }
                    else if (lpcDeviceType == LPCDeviceTypes.SuperIO2nd)
                    {
                        IntelLPCIoMemPortConfig.SIO4E4FTo(ecHWMMMIOBaseAddress, out intelConfig);
                    }
                    if (intelConfig == null)
                    {
                        break;
                    }
                    if (IntelD31F0Target.Instance.ReadBusInterface() == BusInterfaceTypes.eSPI)
                    {
                        newSwitch = new IntelESPIISABridgeSwitch(lpcDeviceType, intelConfig);
                    }
                    else
                    {
                        newSwitch = new IntelISABridgeSwitch(lpcDeviceType, intelConfig);
                    }
                    break;
                case ProcessorVendors.AMD:
                    AmdLPCIoMemPortConfig amdConfig = null;
                    if (lpcDeviceType == LPCDeviceTypes.SuperIO1st)
                    {
                        AmdLPCIoMemPortConfig.SIO2E2FTo(ecHWMMMIOBaseAddress, out amdConfig);
                    }
                    else if (lpcDeviceType == LPCDeviceTypes.SuperIO2nd)
                    {
                        AmdLPCIoMemPortConfig.SIO4E4FTo(ecHWMMMIOBaseAddress, out amdConfig);
                    }
                    if (amdConfig != null)
                    {
                        newSwitch = new AmdISABridgeSwitch(lpcDeviceType, amdConfig);
                    }
                    break;
            }

            return new ISABridgeSwitchManagement(newSwitch);
        }

        /// <summary>
        /// False when no switch could be built for this processor, device type and base address;
        /// every call then returns false.
        /// </summary>
        public bool IsSupported
        {
            get { return m_switch != null; }
        }

        public bool Activate(DecodeAddressActionTypes setupSelection)
        {
            return (m_switch != null) && m_switch.Activate(setupSelection);
        }

        /// <summary>
        /// The setting last activated through this switch.
        /// </summary>
        public DecodeAddressActionTypes State
        {
            get { return (m_switch != null) ? m_switch.State : DecodeAddressActionTypes.None; }
        }

        /// <summary>
        /// The setting the bridge holds now, read back from its registers.
        /// </summary>
        public bool GetCurrentState(out DecodeAddressActionTypes pCurrentDecodeAddressSelection)
        {
            pCurrentDecodeAddressSelection = DecodeAddressActionTypes.None;
            return (m_switch != null) && m_switch.GetCurrentState(out pCurrentDecodeAddressSelection);
        }
    }
}
