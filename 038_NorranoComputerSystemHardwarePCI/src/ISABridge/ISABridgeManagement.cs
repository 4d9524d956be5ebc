using System;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Amd.LPCInterface;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel.LPCInterface;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge
{
    /// <summary>
    /// The LPC bridge of this platform, for the Super I/O share memory (LPC BIOS decode) switch:
    /// one shared instance that builds the ISABridgeBase the processor calls for, as 045's
    /// ITH2RamBase picks it (Skylake and Kaby Lake the Skylake bridge, Haswell and Broadwell the
    /// plain Intel bridge, the 300-series parts the Z390 bridge, Ryzen the AMD bridge). 047 uses
    /// Instance, IsSupported, EnableShareMemory and IsEnableShareMemory.
    /// </summary>
    public class ISABridgeManagement
    {
        private static ISABridgeManagement m_instance;

        private readonly ISABridgeBase m_isaBridge;

        public ISABridgeManagement()
        {
            ProcessorVendors vendor = ProcessorVendors.Unknown;
            uint processorSignature = 0;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out processorSignature);
            switch (vendor)
            {
                case ProcessorVendors.Intel:
                    IntelCodeNames intelCodeName;
                    IntelCPUParser.ToCodeName(processorSignature, out intelCodeName);
                    m_isaBridge = CreateIntelBridge(intelCodeName);
                    break;
                case ProcessorVendors.AMD:
                    AmdCodeNames amdCodeName;
                    AmdCPUParser.ToCodeName(processorSignature, out amdCodeName);
                    m_isaBridge = CreateAmdBridge(amdCodeName);
                    break;
            }
        }

        public static ISABridgeManagement Instance
        {
            get { return m_instance ?? (m_instance = new ISABridgeManagement()); }
        }

        /// <summary>
        /// False when this processor has no bridge class; every switch call then returns false.
        /// </summary>
        public bool IsSupported
        {
            get { return m_isaBridge != null; }
        }

        public bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus)
        {
            pPreviousEnableStatus = false;
            if (m_isaBridge == null)
            {
                return false;
            }
            return m_isaBridge.EnableShareMemory(bEnable, out pPreviousEnableStatus);
        }

        public bool IsEnableShareMemory()
        {
            if (m_isaBridge == null)
            {
                return false;
            }
            return m_isaBridge.IsEnableShareMemory();
        }

        private static ISABridgeBase CreateIntelBridge(IntelCodeNames codeName)
        {
            switch (codeName)
            {
                case IntelCodeNames.Skylake:
                case IntelCodeNames.KabyLake:
                    return new IntelSkylakeISABridge();
                case IntelCodeNames.Haswell:
                case IntelCodeNames.Broadwell:
                    return new IntelISABridge();
                case IntelCodeNames.CoffeeLake:
                case IntelCodeNames.CometLake:
                    return new IntelZ390ISABridge();
                default:
                    return null;
            }
        }

        private static ISABridgeBase CreateAmdBridge(AmdCodeNames codeName)
        {
            switch (codeName)
            {
                case AmdCodeNames.SummitRidge:
                case AmdCodeNames.RavenRidge:
                case AmdCodeNames.PinnacleRidge:
                    return new AmdISABridge();
                default:
                    return null;
            }
        }
    }
}
