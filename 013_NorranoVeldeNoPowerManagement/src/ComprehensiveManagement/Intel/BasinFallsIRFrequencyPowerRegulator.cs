/*
 * Sets a processor voltage-regulator input value over SMBus for two supported board groups. The
 * constructor resolves the group number, either passed in or read from the BIOS wrapper, and opens
 * an SMBus command channel. Setup then derives a power-enhancement mode from the core count and
 * maximum ratio, picks a value from that mode and the core count, and writes it as one SMBus word.
 * Setup fails without writing anything unless construction marked the regulator as supported.
 */
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;


namespace Norrano.VeldeNo.PowerManagement.ComprehensiveManagement.Intel
{
    internal class BasinFallsIRFrequencyPowerRegulator : ProcessorFrequencyPowerRegulatorBase
    {
        public BasinFallsIRFrequencyPowerRegulator() : this(0)
        {

        }

        /// <summary>
        /// A target of zero means "use the group number reported by the BIOS wrapper"; if the
        /// wrapper is unsupported, the group stays zero and cannot match a supported case.
        /// </summary>
        public BasinFallsIRFrequencyPowerRegulator(uint targetEasyVoltageGroupNumber) : base()
        {
            uint currentEasyVoltageGroupNumber = 0;
            EasyVoltageGroupIdentification currentEasyVoltageGroupIdentification = default(EasyVoltageGroupIdentification);
            uint smBusSlaveAddress = 0;

            // Cleared first so that every early return below leaves the regulator unsupported.
            IsSupported = false;

            EasyVoltageGroupNumber = 0;
            if (targetEasyVoltageGroupNumber == 0)
            {
                if (EasyVoltageGroupNumberComWrapper.Instance.IsSupported)
                {
                    currentEasyVoltageGroupNumber = EasyVoltageGroupNumberComWrapper.Instance.GroupNumber;
                }
            }
            else
            {
                currentEasyVoltageGroupNumber = targetEasyVoltageGroupNumber;
            }
            EasyVoltageGroupNumber = currentEasyVoltageGroupNumber;

            // If the SMBus base address cannot be read, the constructor stops here, the command
            // manager is never created, and IsSupported stays false.
            if (!SMBusBaseAddress.Instance.Read(true, out smBusSlaveAddress)) return;

            m_smbusCommandManager = new SMBusCommand(smBusSlaveAddress);

            currentEasyVoltageGroupIdentification = EasyVoltageGroupIdentificationConverter.To(currentEasyVoltageGroupNumber);
            // Only the two listed group identifications enable support; any other value, including
            // one converted from zero, falls through with IsSupported false.
            switch (currentEasyVoltageGroupIdentification)
            {
                case EasyVoltageGroupIdentification.Intel_BasinFalls1220:
                case EasyVoltageGroupIdentification.Intel_BasinFalls2026:
                    {
                        IsSupported = true;
                        break;
                    }
            }
        }

        public override bool Setup(uint sourceNumberOfCores, uint sourceMaxCoreRatio)
        {
            bool resultOfSetup = false;
            PowerEnhancementModes currentPowerEnhancementMode = PowerEnhancementModes.Base;

            if (!IsSupported) return resultOfSetup;

            // Any exception from mode retrieval or the SMBus write is swallowed and reported as a
            // false result.
            try
            {
                RetrievePowerEnhancementModes(sourceNumberOfCores, sourceMaxCoreRatio, out currentPowerEnhancementMode);
                resultOfSetup = SetupPower(sourceNumberOfCores, sourceMaxCoreRatio, currentPowerEnhancementMode);
            }
            catch
            {
                resultOfSetup = false;
            }

            return resultOfSetup;
        }
        /// <summary>
        /// Core counts of 12 or more get a separate Standard value, while smaller counts treat
        /// Standard like Base. For example, 12 cores in Standard mode yield 0x5f, but 8 cores in
        /// Standard mode yield the default 0x5a. Every path assigns a non-zero value.
        /// </summary>
        protected void RetrieveVRIN(EasyVoltageGroupIdentification sourceID, uint sourceNumberOfCores, PowerEnhancementModes sourcePowerEnhancementMode, out ushort destinationValue)
        {
            destinationValue = 0;

            if (sourceNumberOfCores >= 12)
            {
                switch (sourcePowerEnhancementMode)
                {
                    case PowerEnhancementModes.HighPerformance:
                        {
                            destinationValue = 0x61;
                            break;
                        }
                    case PowerEnhancementModes.Standard:
                        {
                            destinationValue = 0x5f;
                            break;
                        }
                    default:
                        {
                            destinationValue = 0x5a;
                            break;
                        }
                }
            }
            else
            {
                switch (sourcePowerEnhancementMode)
                {
                    case PowerEnhancementModes.HighPerformance:
                        {
                            destinationValue = 0x5c;
                            break;
                        }
                    default:
                        {
                            destinationValue = 0x5a;
                            break;
                        }
                }
            }
        }
        private bool SetupPower(uint sourceNumberOfCores, uint sourceMaxCoreRatio, PowerEnhancementModes newPowerEnhancementMode)
        {
            bool resultOfSetup = false;
            EasyVoltageGroupIdentification currentEasyVoltageGroupIdentification = (EasyVoltageGroupIdentification)EasyVoltageGroupNumber;
            ushort newVRIN = 0;

            // This guards the case where the constructor returned before creating the command
            // manager.
            if (m_smbusCommandManager == null) return resultOfSetup;

            try
            {
                RetrieveVRIN(currentEasyVoltageGroupIdentification, sourceNumberOfCores, newPowerEnhancementMode, out newVRIN);
                // A zero value is treated as "nothing to write", so the method returns false
                // without touching the bus.
                if (newVRIN == 0) return resultOfSetup;

                // The result is the SMBus write's own success flag, written to the fixed command
                // pair used by this board.
                resultOfSetup = m_smbusCommandManager.WriteWord(0x74, 0xe3, newVRIN);
            }
            catch
            {
                resultOfSetup = false;
            }

            return resultOfSetup;
        }
    }
}
