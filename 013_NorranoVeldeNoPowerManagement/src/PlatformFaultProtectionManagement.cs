using System;

using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.VeldeNo.PowerManagement.Protections.Intel;
using Norrano.VeldeNo.PowerManagement.Protections.WMI;
using Norrano.VeldeNo.PowerManagement.Protections.WMI.Intel.CoffeeLake;
using Norrano.VeldeNo.PowerManagement.Protections.WMI.Intel.CometLake;

namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// The board's voltage regulator fault protections (load line, over-voltage and current
    /// protection, phases, switch rates), by the first way that reaches them: the X299 regulators
    /// over SMBus (IntelPlatformFaultProtection), else the BIOS (WmiFaultProtectionManagement; on
    /// Coffee Lake and Comet Lake its variants that lock the load line on their voltage group).
    /// </summary>
    public class PlatformFaultProtectionManagement : PowerManagementBase
    {
        public PlatformFaultProtectionManagement()
        {
            ProcessorVendors vendor = ProcessorVendors.Intel;
            uint signature = 0;
            IntelCodeNames codeName = IntelCodeNames.Unknown;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out signature);
            if (vendor == ProcessorVendors.Intel)
            {
                m_powerRegulatorManager = new IntelPlatformFaultProtection();
                if (m_powerRegulatorManager.IsSupported)
                {
                    return;
                }

                IntelCPUParser.ToCodeName(signature, out codeName);
            }

            try
            {
                switch (codeName)
                {
                    case IntelCodeNames.CoffeeLake:
                    case IntelCodeNames.CoffeeLakeRefresh:
                        m_powerRegulatorManager = new IntelCoffeeLakeWmiFaultProtectionManagement();
                        break;
                    case IntelCodeNames.CometLake:
                        m_powerRegulatorManager = new IntelCometLakeWmiFaultProtectionManagement();
                        break;
                    default:
                        m_powerRegulatorManager = new WmiFaultProtectionManagement();
                        break;
                }
            }
            catch (Exception)
            {
                // The BIOS interface (WMI) is not there: no fault protection manager.
                m_powerRegulatorManager = null;
            }
        }
    }
}
