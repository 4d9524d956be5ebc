using System;
using System.Collections.Generic;
using System.Text;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// Finds which maker's regulator answers at an SMBus address. IsDecodeData: the device
    /// answers a read of the register. Find: it answers, and its PMBus MFR_ID (command 0x99, a
    /// block read) names International Rectifier (IR, Infineon) or Intersil (ISL, Renesas).
    /// </summary>
    public class PowerManagementVendorFinder
    {
        private const uint PMBUS_MFR_ID = 0x99;

        private static PowerManagementVendorFinder m_instance;

        private SMBusCommand m_smbusCommandManager;

        public PowerManagementVendorFinder()
        {
            uint smbusBaseAddress = 0;
            if (SMBusBaseAddress.Instance.Read(true, out smbusBaseAddress))
            {
                m_smbusCommandManager = new SMBusCommand(smbusBaseAddress);
            }
        }

        public static PowerManagementVendorFinder Instance
        {
            get { return m_instance ?? (m_instance = new PowerManagementVendorFinder()); }
        }

        /// <summary>
        /// True when a device at the slave address answers a read of the register.
        /// </summary>
        public bool IsDecodeData(uint slaveAddress, uint registerAddress, PowerRegisterAccessModes accessMode)
        {
            bool result = false;

            if (m_smbusCommandManager == null) { return result; }

            try
            {
                switch (accessMode)
                {
                    case PowerRegisterAccessModes.Byte:
                        byte byteValue = 0;
                        result = m_smbusCommandManager.ReadByte(slaveAddress, registerAddress, out byteValue);
                        break;
                    case PowerRegisterAccessModes.Word:
                        ushort wordValue = 0;
                        result = m_smbusCommandManager.ReadWord(slaveAddress, registerAddress, out wordValue);
                        break;
                    case PowerRegisterAccessModes.Block:
                        List<byte> blockValue = new List<byte>();
                        result = m_smbusCommandManager.ReadBlock(slaveAddress, registerAddress, ref blockValue);
                        break;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The maker of the regulator at the slave address; Unknown when nothing answers the
        /// register or the MFR_ID names neither maker.
        /// </summary>
        public bool Find(uint slaveAddress, uint registerAddress, PowerRegisterAccessModes accessMode, out PowerManagementVendors destinationVendor)
        {
            List<byte> manufacturerId = new List<byte>();
            string manufacturer = string.Empty;

            destinationVendor = PowerManagementVendors.Unknown;

            if (!IsDecodeData(slaveAddress, registerAddress, accessMode)) { return false; }

            try
            {
                if (!m_smbusCommandManager.ReadBlock(slaveAddress, PMBUS_MFR_ID, ref manufacturerId)) { return false; }
                manufacturer = Encoding.ASCII.GetString(manufacturerId.ToArray()).Trim('\0', ' ').ToUpperInvariant();
            }
            catch
            {
                return false;
            }

            if (manufacturer.StartsWith("IR", StringComparison.Ordinal) || manufacturer.StartsWith("INFINEON", StringComparison.Ordinal))
            {
                destinationVendor = PowerManagementVendors.InternationalRectifier;
            }
            else if (manufacturer.StartsWith("ISL", StringComparison.Ordinal) || manufacturer.StartsWith("INTERSIL", StringComparison.Ordinal) ||
                     manufacturer.StartsWith("RENESAS", StringComparison.Ordinal))
            {
                destinationVendor = PowerManagementVendors.Intersil;
            }

            return destinationVendor != PowerManagementVendors.Unknown;
        }
    }
}
