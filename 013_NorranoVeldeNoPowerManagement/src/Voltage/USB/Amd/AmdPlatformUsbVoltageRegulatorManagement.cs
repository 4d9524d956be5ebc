/*
 * Chooses a USB voltage regulator for AMD processors by socket type. The FM2 and AM4 sockets both
 * get an AmdPlatformUsbVoltageRegulator, stored in the inherited m_powerRegulatorManager; for
 * other sockets it stays unset.
 */
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd
{
    public class AmdPlatformUsbVoltageRegulatorManagement : PowerManagementBase
    {
        #region Constructors
        /// <summary>
        /// A zero base address passes through, so the regulator reads the SMBus base address of the
        /// running system.
        /// </summary>
        public AmdPlatformUsbVoltageRegulatorManagement() : this(0)
        {
        }

        public AmdPlatformUsbVoltageRegulatorManagement(uint targetSMBusBaseAddress)
        {
            ProcessorVendors vendorId = ProcessorVendors.Intel;
            uint uiFms = 0;
            AmdCodeNames codeName = AmdCodeNames.Unknown;
            AmdSocketTypes socketType = AmdSocketTypes.Unknown;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendorId, out uiFms);
            AmdCPUParser.ToCodeName(uiFms, out codeName, out socketType);

            switch (socketType)
            {
                //Type 2 Socket
                case AmdSocketTypes.FM2:
                case AmdSocketTypes.AM4:
                    InitAM4Type2VoltageRegulator(targetSMBusBaseAddress);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Private Methods 
        private bool InitAM4Type2VoltageRegulator(uint targetSMBusBaseAddress)
        {
            m_powerRegulatorManager = new AmdPlatformUsbVoltageRegulator(targetSMBusBaseAddress);
            // This is true whenever construction completes. The regulator's IsSupported shows
            // whether it found an SMBus address and at least one power register.
            return m_powerRegulatorManager != null;
        }
        #endregion
    }
}
