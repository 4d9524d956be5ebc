/*
 * Sets up voltage-regulator fault protection for the running Intel processor. The constructor
 * reads the processor signature and turns it into a code name. Only SilverThorn and PineTrail go
 * on to create a regulator object in m_powerRegulatorManager. It first tries the group number
 * reported by the BIOS method. If that gives no object, it probes the SMBus for the regulator
 * vendor instead. The SMBus base address is passed through unchanged, and the parameterless
 * constructor passes 0, which IntelPlatformIRFaultProtection treats as "read the base address from
 * hardware".
 */
namespace Norrano.VeldeNo.PowerManagement.Protections.Intel
{
    using System;
    using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
    using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel;
    using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
    using Norrano.Processor;
    using Norrano.Processor.Intel;

    public class IntelPlatformFaultProtectionManagement : PowerManagementBase
    {
        public IntelPlatformFaultProtectionManagement()
            : this(0x00000000)
        {
        }

        public IntelPlatformFaultProtectionManagement(UInt32 targetSMBusBaseAddress)
        {
            ProcessorVendors currentProcessorVendor = ProcessorVendors.Intel;
            UInt32 cpuSignature = 0x00000000;
            IntelCodeNames cpuCodeName = IntelCodeNames.Unknown;
            
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentProcessorVendor, out cpuSignature);
            IntelCPUParser.ToCodeName(cpuSignature, out cpuCodeName);
            // Any other code name creates no regulator object, so m_powerRegulatorManager stays as
            // the base class left it.
            switch (cpuCodeName)
            {
                case IntelCodeNames.SilverThorn:
                case IntelCodeNames.PineTrail:
                    this.InitBasinFallsVoltageRegulator(targetSMBusBaseAddress);
                    break;
            }
        }
        
        private bool InitBasinFallsVoltageRegulator(UInt32 targetSMBusBaseAddress)
        {
            Boolean isSuccessful = false;
            UInt32 easyVoltageGroupID = 0x00000000;

            // The BIOS group number is preferred because it picks an exact register layout. The
            // vendor probe is used only when the number is unavailable or produces no object.
            if (EasyVoltageGroupNumberComWrapper.Instance.IsSupported)
            {
                easyVoltageGroupID = EasyVoltageGroupNumberComWrapper.Instance.GroupNumber;
                isSuccessful = this.InitBasinFallsVoltageRegulatorByGroupNumber(targetSMBusBaseAddress, easyVoltageGroupID);
            }
            if (isSuccessful)
            {
                return isSuccessful;
            }
            else
            {
                isSuccessful = this.InitBasinFallsVoltageRegulatorByFindingValue(targetSMBusBaseAddress);
            }
            return isSuccessful;
        }

        private bool InitBasinFallsVoltageRegulatorByGroupNumber(UInt32 targetSMBusBaseAddress, UInt32 targetGroupNumber)
        {
            Boolean isSuccessful = false;
            EasyVoltageGroupIdentification voltageGroupName = EasyVoltageGroupIdentification.Unknown;

            // Returns false and leaves the field untouched when the BIOS method is unavailable or
            // the number has no known identification.
            if (!EasyVoltageGroupNumberComWrapper.Instance.IsSupported)
            {
                return isSuccessful;
            }
            if (!EasyVoltageGroupIdentificationConverter.IsSupported(targetGroupNumber))
            {
                return isSuccessful;
            }
            voltageGroupName = EasyVoltageGroupIdentificationConverter.To(targetGroupNumber);
            switch (voltageGroupName)
            {
                // All IR group identifications build the same class.
                // IntelPlatformIRFaultProtection then loads a register layout chosen by the group
                // number it is given.
                case EasyVoltageGroupIdentification.IRS35201V1F:
                case EasyVoltageGroupIdentification.IRS35201V3F:
                case EasyVoltageGroupIdentification.IRS35201V8F:
                    this.m_powerRegulatorManager = new IntelPlatformIRFaultProtection(targetSMBusBaseAddress, targetGroupNumber);
                    break;
                case EasyVoltageGroupIdentification.ISL63640858:
                case EasyVoltageGroupIdentification.ISL6364B:
                case EasyVoltageGroupIdentification.ISL9G6364:
                case EasyVoltageGroupIdentification.ISL6364EII:
                case EasyVoltageGroupIdentification.ISL6364EIIB:
                case EasyVoltageGroupIdentification.ISL6347EII:
                    this.m_powerRegulatorManager = new IntelPlatformIntersilFaultProtection(targetSMBusBaseAddress, targetGroupNumber);
                    break;
                case EasyVoltageGroupIdentification.IRS35201V32F:
                case EasyVoltageGroupIdentification.IRS35201V33F:
                    this.m_powerRegulatorManager = new IntelPlatformIRFaultProtection(targetSMBusBaseAddress, targetGroupNumber);
                    break;
                default:
                    isSuccessful = false;
                    break;
            }

            // Success here means only that an object was created. Whether that object found its
            // SMBus base address and registers is recorded in its own IsSupported.
            isSuccessful = (this.m_powerRegulatorManager != null);
            return isSuccessful;
        }

        private bool InitBasinFallsVoltageRegulatorByFindingValue(UInt32 targetSMBusBaseAddress)
        {
            PowerManagementVendors currentVendor = PowerManagementVendors.Unknown;

            // Probes the bus with the fixed arguments shown. Any vendor other than the two handled
            // below leaves the manager null, so the method returns false.
            PowerManagementVendorFinder.Instance.Find(0x80u, 0x19u, PowerRegisterAccessModes.Byte, out currentVendor);
            switch (currentVendor)
            {
                case PowerManagementVendors.InternationalRectifier:
                    // With no group number, IntelPlatformIRFaultProtection receives group 0, and
                    // its layout then depends on what the converter makes of 0.
                    this.m_powerRegulatorManager = new IntelPlatformIRFaultProtection(targetSMBusBaseAddress);
                    break;
                case PowerManagementVendors.Intersil:
                    this.m_powerRegulatorManager = new IntelPlatformIntersilFaultProtection(targetSMBusBaseAddress);
                    break;
                default:
                    break;
            }
            return (this.m_powerRegulatorManager != null);
        }        
    }
}
