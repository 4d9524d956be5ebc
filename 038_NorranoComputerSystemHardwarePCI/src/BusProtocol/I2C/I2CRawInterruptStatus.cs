/*
 * Decodes a raw interrupt status register value into thirteen read-only flags, one for each of
 * bits 0 to 13 except bit 12. The constructor and the RawValue setter both store the value and
 * call RefreshVariables, which clears every flag and then sets each from its mask. A flag
 * therefore reflects only the last raw value given.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C {
    public class I2CRawInterruptStatus {
        /// <summary>
        /// Zero serves both as the default value and as the early-return case in RefreshVariables.
        /// </summary>
        const uint VAL_R_I2C_RAWINT = 0x00000000;
        const uint VAL_I2C_MSTONHOLD = 0x00002000;
        const uint VAL_I2C_GENECALL = 0x00000800;
        const uint VAL_I2C_STARTDET = 0x00000400;
        const uint VAL_I2C_STOPDET = 0x00000200;
        const uint VAL_I2C_ACTIVITY = 0x00000100;
        const uint VAL_I2C_RXDONE = 0x00000080;
        const uint VAL_I2C_TXABRT = 0x00000040;
        const uint VAL_I2C_RDREQ = 0x00000020;
        const uint VAL_I2C_TXEMPTY = 0x00000010;
        const uint VAL_I2C_TXOVER = 0x00000008;
        const uint VAL_I2C_RXFULL = 0x00000004;
        const uint VAL_I2C_RXOVER = 0x00000002;
        const uint VAL_I2C_RXUNDER = 0x00000001;

        private uint m_rawValue;

        public I2CRawInterruptStatus() : this(VAL_R_I2C_RAWINT) {
        }

        public I2CRawInterruptStatus(uint newValue32) {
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

        public bool MST_ON_HOLD {
            get;
            private set;
        }

        public bool GEN_CALL {
            get;
            private set;
        }

        public bool START_DET {
            get;
            private set;
        }

        public bool STOP_DET {
            get;
            private set;
        }

        public bool ACTIVITY {
            get;
            private set;
        }

        public bool RX_DONE {
            get;
            private set;
        }

        public bool TX_ABRT {
            get;
            private set;
        }

        public bool RD_REQ {
            get;
            private set;
        }

        public bool TX_EMPTY {
            get;
            private set;
        }

        public bool TX_OVER {
            get;
            private set;
        }

        public bool RX_FULL {
            get;
            private set;
        }

        public bool RX_OVER {
            get;
            private set;
        }

        public bool RX_UNDER {
            get;
            private set;
        }

        /// <summary>
        /// Example: 0x2250 sets MST_ON_HOLD, STOP_DET, TX_ABRT and TX_EMPTY and leaves the other
        /// nine false, while 0xFFFFFFFF sets all thirteen. Bit 12 and the bits above 13 are
        /// ignored.
        /// </summary>
        private void RefreshVariables(uint newValue32) {
            MST_ON_HOLD = false;
            GEN_CALL = false;
            START_DET = false;
            STOP_DET = false;
            ACTIVITY = false;
            RX_DONE = false;
            TX_ABRT = false;
            RD_REQ = false;
            TX_EMPTY = false;
            TX_OVER = false;
            RX_FULL = false;
            RX_OVER = false;
            RX_UNDER = false;

            // The early return for zero gives the same all-false result that the mask tests would.
            if (newValue32 == VAL_R_I2C_RAWINT) {
                return;
            }

            MST_ON_HOLD = ((newValue32 & VAL_I2C_MSTONHOLD) != 0);
            GEN_CALL = ((newValue32 & VAL_I2C_GENECALL) != 0);
            START_DET = ((newValue32 & VAL_I2C_STARTDET) != 0);
            STOP_DET = ((newValue32 & VAL_I2C_STOPDET) != 0);
            ACTIVITY = ((newValue32 & VAL_I2C_ACTIVITY) != 0);
            RX_DONE = ((newValue32 & VAL_I2C_RXDONE) != 0);
            TX_ABRT = ((newValue32 & VAL_I2C_TXABRT) != 0);
            RD_REQ = ((newValue32 & VAL_I2C_RDREQ) != 0);
            TX_EMPTY = ((newValue32 & VAL_I2C_TXEMPTY) != 0);
            TX_OVER = ((newValue32 & VAL_I2C_TXOVER) != 0);
            RX_FULL = ((newValue32 & VAL_I2C_RXFULL) != 0);
            RX_OVER = ((newValue32 & VAL_I2C_RXOVER) != 0);
            RX_UNDER = ((newValue32 & VAL_I2C_RXUNDER) != 0);
        }

    }

}
