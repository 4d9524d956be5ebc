using System;

using Norrano.Processor;
using Norrano.VeldeNo.PowerManagement.Voltage.Amd;
using Norrano.VeldeNo.PowerManagement.Voltage.Intel;
using Norrano.VeldeNo.PowerManagement.Voltage.WMI;

namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// The board's voltages, by the first way that reaches them: the platform's regulators over
    /// SMBus (IntelPlatformVoltageRegulator on X299, AmdPlatformVoltageRegulator on AM4 APUs),
    /// else the BIOS (WmiVoltageRegulatorManagement).
    /// </summary>
    public class PlatformVoltageManagement : PowerManagementBase
    {
        public PlatformVoltageManagement()
        {
            ProcessorVendors vendor = ProcessorVendors.Intel;
            uint signature = 0;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out signature);
            switch (vendor)
            {
                case ProcessorVendors.Intel:
                    m_powerRegulatorManager = new IntelPlatformVoltageRegulator();
                    break;
                case ProcessorVendors.AMD:
                    m_powerRegulatorManager = new AmdPlatformVoltageRegulator();
                    break;
            }

            if (m_powerRegulatorManager != null && m_powerRegulatorManager.IsSupported)
            {
                return;
            }

            try
            {
                m_powerRegulatorManager = new WmiVoltageRegulatorManagement();
            }
            catch (Exception)
            {
                // The BIOS interface (WMI) is not there: no voltage manager.
                m_powerRegulatorManager = null;
            }
        }
    }
}
