/*
 * Creates the Intel SMBus USB voltage regulator only on SkylakeX or KabylakeX processors, detected
 * from the CPU ID at construction, and stores it in the inherited regulator field. On any other
 * code name nothing is created, and the field keeps whatever the base class set.
 */
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel.BasinFalls;
using Norrano.Processor;
using Norrano.Processor.Intel;
using System;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel
{
    public class IntelPlatformUsbVoltageRegulatorManagement : PowerManagementBase
    {
        public IntelPlatformUsbVoltageRegulatorManagement()
            : this(0)
        { }

        public IntelPlatformUsbVoltageRegulatorManagement(UInt32 targetSMBusBaseAddress)
            : base()
        {
            // step1: check the platform is found.
            ProcessorVendors cpuVendor = ProcessorVendors.Intel;
            UInt32 CpuId = 0;
            IntelCodeNames intelCodeName = IntelCodeNames.Unknown;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out CpuId);
            IntelCPUParser.ToCodeName(CpuId, out intelCodeName);

            switch (intelCodeName)
            {
                case IntelCodeNames.SkylakeX:
                case IntelCodeNames.KabylakeX:
                    {
                        InitBasinFallsVoltageRegulator(targetSMBusBaseAddress);
                    }
                    break;
            }
        }

        /// <summary>
        /// The SMBus base address passes through unchanged, so 0 still makes the regulator look the
        /// address up itself.
        /// </summary>
        private bool InitBasinFallsVoltageRegulator(UInt32 targetSMBusBaseAddress)
        {
            m_powerRegulatorManager = new IntelPlatformUsbVoltageRegulator(targetSMBusBaseAddress);
            return m_powerRegulatorManager != null;
        }
    }
}
