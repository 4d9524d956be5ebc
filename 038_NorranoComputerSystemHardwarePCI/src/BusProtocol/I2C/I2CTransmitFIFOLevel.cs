/*
 * Decodes a transmit FIFO level register value, keeping the low nine bits as TransmitFIFOLevel and
 * re-decoding whenever RawValue is set.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C {
    public class I2CTransmitFIFOLevel {
        const uint VAL_R_I2C_TXFIFOL = 0x00000000;
        const uint VAL_I2C_TXFIFOLEVEL = 0x000001FF;

        private uint m_rawValue;

        public I2CTransmitFIFOLevel() : this(VAL_R_I2C_TXFIFOL) {
        }

        public I2CTransmitFIFOLevel(uint newValue32) {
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

        public uint TransmitFIFOLevel {
            get;
            private set;
        }

        private void RefreshVariables(uint newValue32) {
            TransmitFIFOLevel = VAL_R_I2C_TXFIFOL;

            if (newValue32 == VAL_R_I2C_TXFIFOL) {
                return;
            }

            // Bits 9 and up are dropped, so the level ranges from 0 to 511. For example, 0x205
            // gives 5, because bit 9 falls outside the mask.
            TransmitFIFOLevel = (newValue32 & VAL_I2C_TXFIFOLEVEL);
        }
    }

}
