/*
 * Chooses, at construction, which voltage-regulator protection handler an AMD platform uses. The
 * constructor reads the CPU family and maps it to a code name and socket. Only an AM4 socket goes
 * on to pick a regulator handler. That choice first tries the board's easy-voltage group number,
 * then falls back to probing the regulator vendor. Either path stores an
 * AmdPlatformIRFaultProtection in the inherited m_powerRegulatorManager. The constructor drops the
 * boolean result, so success shows only through that field.
 */
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.Common;
using Norrano.Processor;
using Norrano.Processor.Amd;
using System;

namespace Norrano.VeldeNo.PowerManagement.Protections.Amd
{
    public class AmdPlatformFaultProtectionManagement : PowerManagementBase
    {

        /// <summary>
        /// Passing 0x00 leaves the SMBus base address unappointed, so the IR handler reads the
        /// system SMBus base itself.
        /// </summary>
        public AmdPlatformFaultProtectionManagement()
            : this(0x00)
        {

        }

        /// <param name="targetSMBusBaseAddress">If 0x00 ==> not appoint; else ==> appoint</param>
        public AmdPlatformFaultProtectionManagement(uint targetSMBusBaseAddress)
            : base()
        {
            // Is dependent on which AMD CPU specification
            ProcessorVendors useManufacturer = ProcessorVendors.Notknown;
            uint useCpuFamilyValue = 0x00;
            AmdCodeNames useCodeName = AmdCodeNames.Unknown;
            AmdSocketTypes useAmdSocketTypes = AmdSocketTypes.Notknown;


            // Step 2 : Get AMD CPU Identification
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out useManufacturer, out useCpuFamilyValue);

            // Step 3 : Check Family & Model Inforamtion
            AmdCPUParser.ToCodeName(useCpuFamilyValue, out useCodeName, out useAmdSocketTypes);

            // Any socket other than AM4 skips initialisation, including Notknown for an
            // unrecognised CPU family, and m_powerRegulatorManager keeps whatever the base class
            // gave it.
            if (useAmdSocketTypes == AmdSocketTypes.AM4)
            {
                InitAM4Type2VoltageRegulator(targetSMBusBaseAddress);
            }





        }

        /// <summary>
        /// IR Am4 x3 Su
        /// </summary>
        private bool InitAM4Type2VoltageRegulator(uint targetSMBusBaseAddress)
        {
            // Version 1: By Group Numer
            bool isOK = false;
            uint useEasyVoltageGroupNumber = 0x00;

            // The group number is read only when the wrapper reports support; otherwise isOK stays
            // false and the vendor probe below runs.
            if (EasyVoltageGroupNumberComWrapper.Instance.IsSupported == true)
            {
                useEasyVoltageGroupNumber = EasyVoltageGroupNumberComWrapper.Instance.GroupNumber;

                isOK = InitAM4Type2VoltageRegulatorByGroupNumber(targetSMBusBaseAddress, useEasyVoltageGroupNumber);
            }

            // A handler built from the group number wins, and the vendor probe is not attempted.
            if (isOK)
            {
                return isOK;
            }



            //// Version 2: By Finding VendorName
            isOK = InitAM4Type2VoltageRegulatorByFindingValue(targetSMBusBaseAddress);

            return isOK;
        }

        /// <summary>
        /// IR Am4 x3 Su
        /// </summary>
        bool InitAM4Type2VoltageRegulatorByGroupNumber(uint targetSMBusBaseAddress, uint targetGroupNumber)
        {
            bool isOK = false;

            ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd.AmdEasyVoltageGroupIdentification amdGroupId = ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd.AmdEasyVoltageGroupIdentification.Unknown;
            // Returns false without touching m_powerRegulatorManager when either the wrapper or
            // the converter does not support the group number.
            if (EasyVoltageGroupNumberComWrapper.Instance.IsSupported == false)
            {
                return isOK;
            }

            if (ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd.AmdEasyVoltageGroupIdentificationConverter.IsSupported(targetGroupNumber) == false)
            {
                return isOK;
            }

            amdGroupId = ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd.AmdEasyVoltageGroupIdentificationConverter.To(targetGroupNumber);

            switch (amdGroupId)
            {
                // Both IR AM4 Type2 group ids build the same handler class. It receives the group
                // number, which it later uses to choose the matching register layout.
                case ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd.AmdEasyVoltageGroupIdentification.AM4Type2_IR3565_x3_Su:
                case ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd.AmdEasyVoltageGroupIdentification.AM4Type2_IR35204_x3_Su:
                    m_powerRegulatorManager = new AmdPlatformIRFaultProtection(targetSMBusBaseAddress, targetGroupNumber);
                    break;
                default:
                    isOK = false;
                    break;
            }

            // Success is judged by the field, not by the switch, so a handler already stored by an
            // earlier call still counts as success for an unlisted group id.
            isOK = (m_powerRegulatorManager != null);

            return isOK;
        }

        /// <summary>
        /// IR Am4 x3 Su
        /// </summary>
        bool InitAM4Type2VoltageRegulatorByFindingValue(uint targetSMBusBaseAddress)
        {
            PowerManagementVendors outputVendorName = PowerManagementVendors.Unknown;

            // Finding Vendor
            PowerManagementVendorFinder.Instance.Find(0x80, 0x00, PowerRegisterAccessModes.Byte, out outputVendorName);

            // Only InternationalRectifier creates a handler here, built without a group number, so
            // that handler selects its register layout from the CPU code name instead.
            switch (outputVendorName)
            {
                case PowerManagementVendors.InternationalRectifier:

                    m_powerRegulatorManager = new AmdPlatformIRFaultProtection(targetSMBusBaseAddress);

                    break;
                // Intersil and any other vendor create nothing, so the result depends only on
                // whether the field was already set.
                case PowerManagementVendors.Intersil:

                    break;
            }

            return (m_powerRegulatorManager != null);
        }
    }
}
