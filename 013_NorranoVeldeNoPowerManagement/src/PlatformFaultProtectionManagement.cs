using System;

using Norrano.Processor;
using Norrano.VeldeNo.PowerManagement.Protections.Intel;
using Norrano.VeldeNo.PowerManagement.Protections.WMI;

namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// The board's voltage regulator fault protections (load line, over-voltage and current
    /// protection, phases, switch rates), by the first way that reaches them: the X299 regulators
    /// over SMBus (IntelPlatformFaultProtection), else the BIOS (WmiFaultProtectionManagement).
    /// </summary>
    public class PlatformFaultProtectionManagement : PowerManagementBase
    {
        public PlatformFaultProtectionManagement()
        {
            ProcessorVendors vendor = ProcessorVendors.Intel;
            uint signature = 0;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out signature);
            if (vendor == ProcessorVendors.Intel)
            {
                m_powerRegulatorManager = new IntelPlatformFaultProtection();
                if (m_powerRegulatorManager.IsSupported)
                {
                    return;
                }
            }

            try
            {
                m_powerRegulatorManager = new WmiFaultProtectionManagement();
            }
            catch (Exception)
            {
                // The BIOS interface (WMI) is not there: no fault protection manager.
                m_powerRegulatorManager = null;
            }
        }
    }
}
