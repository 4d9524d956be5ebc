/*
 * Picks a platform-specific PhysicalMemory implementation at construction, based on the processor
 * vendor and signature, and routes timing reads and writes through it. The constructor queries the
 * vendor; InitIntelObjects then maps an Intel code name to a class, or InitAmdObjects accepts
 * FM2-socket parts. IsSupported becomes true only where a manager was created. GetConfig and
 * SetConfig both return without action when no manager exists or support is off, then forward to
 * GetTimingTable or SetTimingTable. Reading swallows errors, while writing rethrows them.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Overclock.Memory.Amd;
using Norrano.VeldeNo.Overclock.Memory.Intel;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;

namespace Norrano.VeldeNo.Overclock.Memory
{
    [Serializable]
    public class MemoryTimingControl : IMemoryTimingControl
    {
        /// <summary>
        /// Stays null for unknown Intel code names, non-FM2 AMD sockets and other vendors. Both
        /// config methods check it before use.
        /// </summary>
        private PhysicalMemory m_physicalMemoryMgr;

        public MemoryTimingControl()
        {
            // These initial values only satisfy definite assignment; the out parameters of the
            // next call replace them.
            ProcessorVendors processorVendor = ProcessorVendors.Intel;
            uint processorSignature = 0U;

            // Starts false, so any path that does not reach a supported case, including an
            // exception, leaves the object reporting no support.
            this.IsSupported = false;

            try
            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out
                    processorVendor, out processorSignature);

                // Vendors other than Intel and Amd fall to the default case and stay unsupported.
                switch (processorVendor)
                {
                    case ProcessorVendors.Intel:
                        InitIntelObjects(processorSignature);
                        break;
                    case ProcessorVendors.Amd:
                        InitAmdObjects(processorSignature);
                        break;
                    default:
                        this.IsSupported = false;
                        break;
                }
            }
            catch
            {
                // Any exception during detection, including one rethrown by InitAmdObjects, is
                // absorbed here. The only trace left is IsSupported being false.
                this.IsSupported = false;
            }
        }

        /// <summary>
        /// Within this class it is set to true only in the same branch that creates a manager.
        /// </summary>
        public bool IsSupported { get; protected set; }

        /// <summary>
        /// Returns with the list unchanged when nothing is supported.
        /// </summary>
        public void GetConfig(ref List<MemoryTimingConfigData>
            pMemoryTimingConfigDatas)
        {
            if (m_physicalMemoryMgr == null)
            {
                return;
            }

            if (this.IsSupported == false)
            {
                return;
            }

            try
            {
                // Any exception from the manager is discarded. The list may then hold whatever
                // entries were appended before the failure, and the caller gets no signal.
                m_physicalMemoryMgr.GetTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same guards as GetConfig, but exceptions from the write propagate. Callers
        /// therefore have to handle failures from the hardware access.
        /// </summary>
        public void SetConfig(ref List<MemoryTimingConfigData>
            pMemoryTimingConfigDatas)
        {
            if (m_physicalMemoryMgr == null)
            {
                return;
            }

            if (this.IsSupported == false)
            {
                return;
            }

            try
            {
                m_physicalMemoryMgr.SetTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sandy Bridge and Ivy Bridge share one class, as do their -E variants, while every other
        /// listed code name gets its own class. An unrecognised code name leaves the manager null
        /// and IsSupported false.
        /// </summary>
        private void InitIntelObjects(uint processorSignature)
        {
            IntelCodeNames codeNames = IntelCodeNames.Unknown;

            try
            {
                IntelCPUParser.ToCodeName(processorSignature, out codeNames);

                switch (codeNames)
                {
                    case IntelCodeNames.SandyBridge:
                    case IntelCodeNames.IvyBridge:
                        m_physicalMemoryMgr = new PhysicalMemorySandyBridge();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.SandyBridgeE:
                    case IntelCodeNames.IvyBridgeE:
                        m_physicalMemoryMgr = new PhysicalMemoryX79S();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.Haswell:
                        m_physicalMemoryMgr = new PhysicalMemoryHaswell();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.HaswellE:
                        m_physicalMemoryMgr = new PhysicalMemoryHaswellE();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.BroadwellE:
                        m_physicalMemoryMgr = new PhysicalMemoryBroadwellE();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.Skylake:
                        m_physicalMemoryMgr = new PhysicalMemorySkylake();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.Kabylake:
                        m_physicalMemoryMgr = new PhysicalMemoryKabylake();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.SkylakeX:
                        m_physicalMemoryMgr = new PhysicalMemorySkylakeX();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.KabylakeX:
                        m_physicalMemoryMgr = new PhysicalMemoryKabylakeX();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.Coffeelake:
                        m_physicalMemoryMgr = new PhysicalMemoryCoffeelake();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.Cometlake:
                        m_physicalMemoryMgr = new PhysicalMemoryCometlake();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.Rocketlake:
                        m_physicalMemoryMgr = new PhysicalMemoryRocketlake();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.Alderlake:
                        m_physicalMemoryMgr = new PhysicalMemoryAlderlake();
                        this.IsSupported = true;
                        break;
                    case IntelCodeNames.Raptorlake:
                        m_physicalMemoryMgr = new PhysicalMemoryRaptorlake();
                        this.IsSupported = true;
                        break;
                    case Norrano.Processor.Intel.IntelCodeNames.Arrowlake:
                        m_physicalMemoryMgr = new PhysicalMemoryArrowlake();
                        this.IsSupported = true;
                        break;
                    case Norrano.Processor.Intel.IntelCodeNames.Novalake:
                        m_physicalMemoryMgr = new PhysicalMemoryNovalake();
                        this.IsSupported = true;
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // A failure in ToCodeName or in a manager's constructor is reported only through
                // IsSupported.
                this.IsSupported = false;
            }
        }

        /// <summary>
        /// Only the socket decides support. The code name returned alongside it is not consulted,
        /// so any FM2 part gets PhysicalMemoryAmdFM2.
        /// </summary>
        private void InitAmdObjects(uint processorSignature)
        {
            AmdCodeNames codenames = AmdCodeNames.Unknown;
            AmdSocketTypes socket = AmdSocketTypes.Unknown;

            try
            {
                AmdCPUParser.ToCodeName(processorSignature, out codenames, out socket);

                if(socket == AmdSocketTypes.FM2)
                {
                    m_physicalMemoryMgr = new PhysicalMemoryAmdFM2();
                    this.IsSupported = true;
                }
            }
            catch
            {
                // Unlike the Intel path, errors are rethrown here. The constructor's catch then
                // sets IsSupported to false.
                throw;
            }
        }
    }
}
