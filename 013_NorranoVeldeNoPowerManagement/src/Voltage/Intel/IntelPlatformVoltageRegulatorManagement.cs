using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Gyroup_Number = Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber;

namespace Norrano.VeldeNo.PowerManagement.Voltage.Intel
{
    #region Class - IntelPlatformVoltageRegulatorManagement

    /// <summary>
    /// To provide the attributes of PWM IC on the system board.
    /// </summary>
    public class IntelPlatformVoltageRegulatorManagement : PowerManagementBase
    {
        #region Constructors

        /// <summary>
        /// the constructor of voltage regulator (DRAM)
        /// </summary>
        public IntelPlatformVoltageRegulatorManagement() : this(0)
        {
        }

        /// <summary>
        /// the constructor of voltage regulator (DRAM)
        /// </summary>
        /// <param name="targetSMBusBaseAddress">
        /// the value of SMBus Base Address. if its value is zero will read SMBus Base Address on current running system.
        /// </param>
        public IntelPlatformVoltageRegulatorManagement(uint targetSMBusBaseAddress)
        {
            ProcessorVendors vendorId = ProcessorVendors.Intel;
            uint uiFms = 0;
            IntelCodeNames codeName = IntelCodeNames.Unknown;
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendorId, out uiFms);
            IntelCPUParser.ToCodeName(uiFms, out codeName);

            // Only the two X299 code names get a regulator; on any other processor
            // m_powerRegulatorManager is never set.
            switch (codeName)
            {
                //USB Boost
                case IntelCodeNames.SkylakeX: // Intel X299
                case IntelCodeNames.KabylakeX: // Intel X299
                    InitBasinFallsVoltageRegulator(targetSMBusBaseAddress);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// the initial routine of Intel platform voltage regulator.
        /// </summary>
        /// <param name="targetSMBusBaseAddress">the value of SMBus Base Address to init voltage regulator. 0 means use current running system.</param>
        /// <returns>true on success, otherwise false.</returns>
        private bool InitBasinFallsVoltageRegulator(uint targetSMBusBaseAddress)
        {
            bool bRet = false;
            uint uiGroupNumber = 0;

            // The BIOS group number is tried first; if it is unavailable or does not give a
            // regulator, the detection by vendor probing below is used.
            if (Norrano.ComputerSystemHardware.BIOS.EasyMethods.EasyVoltageGroupNumberComWrapper.Instance.IsSupported)
            {
                uiGroupNumber = Norrano.ComputerSystemHardware.BIOS.EasyMethods.EasyVoltageGroupNumberComWrapper.Instance.GroupNumber;
                bRet = InitBasinFallsVoltageRegulatorByGroupNumber(targetSMBusBaseAddress, uiGroupNumber);
            }

            if (bRet)
            {
                return bRet;
            }

            bRet = InitBasinFallsVoltageRegulatorByFindingValue(targetSMBusBaseAddress);
            return bRet;
        }

        /// <summary>
        /// To configure power voltage controller by group number.
        /// </summary>
        /// <param name="targetSMBusBaseAddress">the value of SMBus Base Address. if its value is zero will read SMBus Base Address on current running system.</param>
        /// <param name="targetGroupNumber">the value of voltage control group number. This param can not be empty</param>
        /// <returns>true on success, otherwise false.</returns>
        private bool InitBasinFallsVoltageRegulatorByGroupNumber(uint targetSMBusBaseAddress, uint targetGroupNumber)
        {
            bool bRet = false;
            Gyroup_Number.Intel.EasyVoltageGroupIdentification group = Gyroup_Number.Intel.EasyVoltageGroupIdentification.Unknown;

            if (!Norrano.ComputerSystemHardware.BIOS.EasyMethods.EasyVoltageGroupNumberComWrapper.Instance.IsSupported)
            {
                return bRet;
            }

            // Unconvertible group numbers return false so the caller falls back to vendor
            // detection.
            if (!Gyroup_Number.Intel.EasyVoltageGroupIdentificationConverter.IsSupported(targetGroupNumber))
            {
                return bRet;
            }
            group = Gyroup_Number.Intel.EasyVoltageGroupIdentificationConverter.To(targetGroupNumber);

            switch (group)
            {
                //Intersil
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.Intersil_G02:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.Intersil_G09:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.Intersil_Thornburg_Lite:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.Intersil_G02_G03_G04_G05_G07:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.Intersil_G05:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.Intersil_Thornburg_1151_X299:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.Intersil_Thornburg:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.l8136:
                    m_powerRegulatorManager = new IntelPlatformIntersilVoltageRegulator(targetSMBusBaseAddress, targetGroupNumber);
                    break;

                //IR
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.IR_G15:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.BasinFalls_X299_IR_35A_11:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.BasinFalls_X299_IR_50A_12:
                case Gyroup_Number.Intel.EasyVoltageGroupIdentification.P8025:
                    m_powerRegulatorManager = new IntelPlatformIRVoltageRegulator(targetSMBusBaseAddress, targetGroupNumber);
                    break;

                default:
                    bRet = false;
                    break;
            }

            // Success means only that an object exists; since the manager is not reset, a value
            // assigned earlier would also count here.
            bRet = m_powerRegulatorManager != null;
            return bRet;
        }

        /// <summary>
        /// To configure power voltage controller by finding the power vendor value.
        /// </summary>
        /// <param name="targetSMBusBaseAddress">the value of SMBus Base Address. if its value is zero will read SMBus Base Address on current running system.</param>
        /// <returns>true on success, otherwise false.</returns>
        private bool InitBasinFallsVoltageRegulatorByFindingValue(uint targetSMBusBaseAddress)
        {
            PowerManagementVendors vendor = PowerManagementVendors.Unknown;
            // The vendor is found by reading a byte from device 0x80, register 0x19, over SMBus;
            // vendors other than these two leave the manager unassigned.
            PowerManagementVendorFinder.Instance.Find(0x80, 0x19, PowerRegisterAccessModes.Byte, out vendor);

            switch (vendor)
            {
                case PowerManagementVendors.InternationalRectifier:
                    m_powerRegulatorManager = new IntelPlatformIRVoltageRegulator(targetSMBusBaseAddress);
                    break;
                case PowerManagementVendors.Intersil:
                    m_powerRegulatorManager = new IntelPlatformIntersilVoltageRegulator(targetSMBusBaseAddress);
                    break;
            }
            return m_powerRegulatorManager != null;
        }
        #endregion
    }
    #endregion
}
