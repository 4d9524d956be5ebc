/*
 * Decodes a status register value into six read-only flags from bits 0 to 5. The constructor and
 * the RawValue setter store the value and rebuild every flag through RefreshVariables.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C {
    public class I2CStatus {
        const uint VAL_R_I2C_STAT = 0x00000000;
        const uint VAL_I2C_MST_ACT_STAT = 0x00000020;
        const uint VAL_I2C_RXFIFO_FULL = 0x00000010;
        const uint VAL_I2C_RXFIFO_NEMPTY = 0x00000008;
        const uint VAL_I2C_TXFIFO_EMPTY = 0x00000004;
        const uint VAL_I2C_TXFIFO_NFULL = 0x00000002;
        const uint VAL_I2C_ACTIVITY = 0x00000001;

        private uint m_rawValue;

        public I2CStatus() : this(VAL_R_I2C_STAT) {
        }

        public I2CStatus(uint newValue32) {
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

        public bool MasterActivityStatus {
            get;
            private set;
        }

        public bool ReceiveFIFOCompletelyFull {
            get;
            private set;
        }

        public bool ReceiveFIFONotEmpty {
            get;
            private set;
        }

        public bool TransmitFIFOCompletelyEmpty {
            get;
            private set;
        }

        public bool TransmitFIFONotFull {
            get;
            private set;
        }

        public bool Activity {
            get;
            private set;
        }

        /// <summary>
        /// Example: 0x0000000E sets ReceiveFIFONotEmpty, TransmitFIFOCompletelyEmpty and
        /// TransmitFIFONotFull, while MasterActivityStatus, ReceiveFIFOCompletelyFull and Activity
        /// stay false. Every flag is cleared first, so no flag carries over from an earlier value.
        /// </summary>
        private void RefreshVariables(uint newValue32) {
            MasterActivityStatus = false;
            ReceiveFIFOCompletelyFull = false;
            ReceiveFIFONotEmpty = false;
            TransmitFIFOCompletelyEmpty = false;
            TransmitFIFONotFull = false;
            Activity = false;

            // Zero returns early with all six flags false, the same result the masks give.
            if (newValue32 == VAL_R_I2C_STAT) {
                return;
            }

            MasterActivityStatus = ((newValue32 & VAL_I2C_MST_ACT_STAT) != 0);
            ReceiveFIFOCompletelyFull = ((newValue32 & VAL_I2C_RXFIFO_FULL) != 0);
            ReceiveFIFONotEmpty = ((newValue32 & VAL_I2C_RXFIFO_NEMPTY) != 0);
            TransmitFIFOCompletelyEmpty = ((newValue32 & VAL_I2C_TXFIFO_EMPTY) != 0);
            TransmitFIFONotFull = ((newValue32 & VAL_I2C_TXFIFO_NFULL) != 0);
            Activity = ((newValue32 & VAL_I2C_ACTIVITY) != 0);
        }

    }
}
