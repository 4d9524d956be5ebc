/*
 * Decodes an enable status register value: bit 0 becomes EnableStatus, and setting RawValue
 * re-decodes it.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C {
    public class I2CEnableStatus {
        const uint VAL_R_I2C_ENSTAT = 0x00000000;
        const uint VAL_I2C_EN = 0x00000001;

        private uint m_rawValue;

        public I2CEnableStatus() : this(VAL_R_I2C_ENSTAT) {
        }

        public I2CEnableStatus(uint newValue32) {
            m_rawValue = newValue32;
            RefreshVariables(newValue32);
        }

        public uint RawValue {
            get {
                return m_rawValue;
            }
            set {
                m_rawValue = value;
                RefreshVariables(m_rawValue);
            }
        }

        public bool EnableStatus {
            get;
            private set;
        }

        /// <summary>
        /// Zero returns early with EnableStatus false, the same result the mask test gives; any odd
        /// value, such as 0x3, gives true.
        /// </summary>
        private void RefreshVariables(uint newValue32) {
            EnableStatus = false;

            if (newValue32 == VAL_R_I2C_ENSTAT) {
                return;
            }

            EnableStatus = ((newValue32 & VAL_I2C_EN) != 0);
        }
    }
}
