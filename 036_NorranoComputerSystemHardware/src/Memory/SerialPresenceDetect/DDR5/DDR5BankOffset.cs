namespace Norrano.ComputerSystemHardware.Memory.SerialPresenceDetect.DDR5
{
    /// <summary>
    /// Splits a DDR5 SPD byte number (0-1023) into the 128-byte page the SPD hub selects through
    /// its register MR11 and the address of that byte in the hub's one-byte addressing, where bit 7
    /// set selects the NVM page and bits 6:0 the byte in it. For example byte 640 (0x280) is in
    /// bank 5 at 0x80, and byte 643 at 0x83. Used by DDR5ExtremeMemoryProfile.
    /// </summary>
    public class DDR5BankOffset
    {
        private const uint VAL_PAGE_SIZE = 128;
        private const uint VAL_NVM_SELECT = 0x80;

        public DDR5BankOffset(uint byteNumber)
        {
            this.ByteNumber = byteNumber;
        }

        public uint ByteNumber { get; set; }

        public uint Bank
        {
            get { return this.ByteNumber / VAL_PAGE_SIZE; }
        }

        public uint Offset
        {
            get { return VAL_NVM_SELECT | (this.ByteNumber % VAL_PAGE_SIZE); }
        }
    }
}
