using Norrano.Utilities;
using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.ComputerSystemHardware.PCI.ISABridge.Intel
{
    public class IntelD31F0Target
    {

        #region (static) Singleton

        private static IntelD31F0Target m_instance = null;

        /// <summary>
        /// Instance
        /// </summary>
        public static IntelD31F0Target Instance
        {
            get
            {
                // The instance is created on first read and kept for later calls; the default
                // device address is 0:1F.0.
                return m_instance ?? (m_instance = new IntelD31F0Target());
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public IntelD31F0Target()
        {
            // Default address
            DeviceAddress = new PCIAddress(0, 0x1F, 0);
        }

        /// <summary>
        /// DeviceAddress
        /// </summary>
        public PCIAddress DeviceAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Read current bus interface type
        /// 
        /// -> If the return is LPC, depend on apply the IntelISABridgeLPC library to control the ISA bridge
        /// -> If the return is SPI, depend on apply the IntelISABridgeSPI library to control the ISA bridge
        /// </summary>
        public BusInterfaceTypes ReadBusInterface()
        {

            // LPC is returned when the register reads zero, so an all-zero read gives LPC rather
            // than a decoded value.
            BusInterfaceTypes busInterfaceType = BusInterfaceTypes.LPC;
            uint configurationValue = 0;

            // PCI configuration space 0xDC
            configurationValue = PCIConfigurationSpaceAccess.ReadUInt32(DeviceAddress, 0xDC);
            // A zero read is treated as "no information", and the LPC default is kept.
            if (configurationValue == 0)
            {
                return busInterfaceType;
            }

            // Check bit 02
            busInterfaceType = (BusInterfaceTypes)((configurationValue & 0x00000004) >> 0x02);


            // Only bit 2 is used, so the result is 0 or 1. For example, 0x00000004 gives 1 and
            // 0x00000003 gives 0.
            return busInterfaceType;

        }
    }
}
