namespace Norrano.ComputerSystemHardware.Memory.PMIC
{
    using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

    /// <summary>
    /// The memory module temperature of a DDR5 system, read over the system management bus from
    /// the SPD hub of the first populated slot (its thermal sensor registers MR49/MR50), for
    /// 049's MemoryThermistorMonitor (IsSupported, ReadTemperature). The hub answers at the SPD
    /// address of its slot (0xA0 + 2 x slot) and names itself in MR0/MR1 (0x51 0x18); a DDR4
    /// EEPROM there reads otherwise, so IsSupported is false on DDR4 boards and where no SMBus
    /// controller is found.
    /// </summary>
    public class DDRPmICWrapper : IDDRPmIC
    {
        private const uint DIMM_SOCKET_COUNT = 4;
        private const uint MR_DEVICE_TYPE_MSB = 0;
        private const uint MR_DEVICE_TYPE_LSB = 1;
        private const uint MR_TEMPERATURE_LOW = 49;
        private const uint MR_TEMPERATURE_HIGH = 50;

        private SMBusCommand m_smbusCommandManager;
        private uint m_slaveAddress;

        public DDRPmICWrapper()
        {
            uint uiSMBusAddress = 0;

            MemoryType = MemoryDeviceTypes.Reverved;
            RegisterParameter = new MemoryRegisterConfig();
            MutexName = SMBusCommand.GlobalMutexName;

            if (false == SMBusBaseAddress.Instance.Read(true, out uiSMBusAddress))
                return;

            m_smbusCommandManager = new SMBusCommand(uiSMBusAddress);
            MutexName = m_smbusCommandManager.MutexName;

            for (uint dimmIndex = 0; dimmIndex < DIMM_SOCKET_COUNT; dimmIndex++)
            {
                byte deviceTypeMsb = 0;
                byte deviceTypeLsb = 0;
                uint slaveAddress = 0;

                MemoryDeviceConverter.GetSlaveAddress(dimmIndex, out slaveAddress);
                if (false == m_smbusCommandManager.ReadByte(slaveAddress, MR_DEVICE_TYPE_MSB, out deviceTypeMsb))
                    continue;
                if (false == m_smbusCommandManager.ReadByte(slaveAddress, MR_DEVICE_TYPE_LSB, out deviceTypeLsb))
                    continue;
                if (0x51 == deviceTypeMsb && 0x18 == deviceTypeLsb)
                {
                    m_slaveAddress = slaveAddress;
                    MemoryType = MemoryDeviceTypes.DDR5;
                    IsSupported = true;
                    break;
                }
            }
        }

        public bool IsSupported { get; private set; }

        public string MutexName { get; private set; }

        public MemoryDeviceTypes MemoryType { get; private set; }

        public MemoryRegisterConfig RegisterParameter { get; private set; }

        /// <summary>
        /// Whole degrees Celsius: MR50:MR49 hold the temperature in bits 12:2 (0.25 degree steps,
        /// bit 12 the sign). Leaves 0 when the hub is absent or a read fails.
        /// </summary>
        public void ReadTemperature(out int pTemperatureValue)
        {
            byte lowValue = 0;
            byte highValue = 0;
            int rawValue = 0;

            pTemperatureValue = 0;

            if (!IsSupported)
                return;
            if (false == m_smbusCommandManager.ReadByte(m_slaveAddress, MR_TEMPERATURE_LOW, out lowValue))
                return;
            if (false == m_smbusCommandManager.ReadByte(m_slaveAddress, MR_TEMPERATURE_HIGH, out highValue))
                return;

            rawValue = ((highValue & 0x1F) << 8) | lowValue;
            if (0 != (rawValue & 0x1000))
                rawValue -= 0x2000;
            pTemperatureValue = rawValue >> 4;
        }
    }
}
