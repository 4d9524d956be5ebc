/*
 * Reads and writes memory-controller timing fields for two channels by treating each channel as a
 * block of 32-bit registers. RetrieveTimingTable maps 0x2FF bytes at ChannelAddress for channel A
 * and at ChannelAddress + 0x400 for channel B, then reads registers by index through UInt32
 * pointers. It passes each register with a field's offset and mask to UpdateMRC, applies a bias of
 * -42, -4 or +1 to some fields, and appends read-only MemoryTimingConfigData entries with value
 * ranges, releasing both mappings in a finally block. UpdateTimingTable runs the reverse: it
 * switches on each entry's Register and passes WriteMRC a byte address of base plus index times 4,
 * the value with its bias undone, and the field's offset and mask. Both paths need a non-zero
 * ChannelAddress and throw InvalidOperationException otherwise, while SetTimingTable hands the
 * list to UpdateTimingTableEx.
 */
using System;
using System.Collections.Generic;
using Norrano.NativeFunctions;
using Norrano.VeldeNo.DataStructure;

namespace Norrano.VeldeNo.Overclock.Memory
{
    /// <summary>
    /// The class keeps no instance state of its own; each register location comes from the
    /// constants below plus the ChannelAddress value read from the base class on every call.
    /// Register constants are indices of 32-bit words inside one channel's window. Field constants
    /// give a bit offset, a width and a mask whose set bits start at that offset, e.g. BANK_TRAS
    /// has offset 10, width 6 and mask 0xFC00, which is bits 10..15.
    /// </summary>
    class PhysicalMemoryHaswell: PhysicalMemory
    {
        #region "definition"
        #region "Extended Mode Register"

        #region "Bank"
        /// <summary>
        /// Index 0, so this register is the first 32-bit word of each channel window (byte 0). Six
        /// fields share it: tRCD bits 0..4, tRP 5..9, tRAS 10..15, tRTP 16..19, tWTP 20..25 and
        /// tRRD 26..29. Each write case for these fields passes only its own offset and mask, so
        /// the register is addressed the same way for all six.
        /// </summary>
        private const UInt32 BANK = 0x0000; //Offset of register        
        private const UInt32 BANK_TRCD_OFFSET = 0;
        /// <summary>
        /// The width agrees with the mask: five set bits in 0x1F give raw values 0..31.
        /// </summary>
        private const UInt32 BANK_TRCD_WIDTH = 5;
        private const UInt32 BANK_TRCD_MASK = 0x0000001F;
        private const UInt32 BANK_TRCD_D4 = 6;

        private const UInt32 BANK_TRP_OFFSET = 5;
        private const UInt32 BANK_TRP_WIDTH = 5;
        /// <summary>
        /// 0x3E0 is 0x1F shifted left by 5, so this field has the same 0..31 raw span as tRCD, just
        /// five bits higher.
        /// </summary>
        private const UInt32 BANK_TRP_MASK = 0x000003E0;
        private const UInt32 BANK_TRP_D4 = 6;

       private const UInt32 BANK_TRAS_OFFSET = 10;
       private const UInt32 BANK_TRAS_WIDTH = 6;
       /// <summary>
       /// Six set bits starting at bit 10 (0xFC00) give raw values 0..63, which is the MaximumValue
       /// the tRAS entries declare.
       /// </summary>
       private const UInt32 BANK_TRAS_MASK = 0x0000FC00;
       /// <summary>
       /// RetrieveTimingTable shifts this value right by 2 to get a word index: 20 &gt;&gt; 2 = 5,
       /// the RANKD register at byte 20, where it reads the tCL and tWL entries.
       /// </summary>
       private const UInt32 BANK_TRAS_D4 = 20;

        private const UInt32 BANK_TRTP_OFFSET = 16;
        private const UInt32 BANK_TRTP_WIDTH = 4;
        /// <summary>
        /// Bits 16..19, four bits, raw 0..15; the tRTP entries declare the same upper bound of 15.
        /// </summary>
        private const UInt32 BANK_TRTP_MASK = 0x000F0000;
        private const UInt32 BANK_TRTP_D4 = 4;

        private const UInt32 BANK_TWTP_OFFSET = 20;
        private const UInt32 BANK_TWTP_WIDTH = 6;
        /// <summary>
        /// Bits 20..25; six bits give raw values 0..63.
        /// </summary>
        private const UInt32 BANK_TWTP_MASK = 0x03F00000;
        private const UInt32 BANK_TWTP_D4 = 4;

        private const UInt32 BANK_TRRD_OFFSET = 26;
        private const UInt32 BANK_TRRD_WIDTH = 4;
        /// <summary>
        /// Bits 26..29, the highest field used in BANK; bits 30 and 31 are not covered by any BANK
        /// mask.
        /// </summary>
        private const UInt32 BANK_TRRD_MASK = 0x3C000000;
        private const UInt32 BANK_TRRD_D4 = 4;
        #endregion
        #region "RankA"
        /// <summary>
        /// Index 1, so byte offset 4 within a channel window; the write cases reach it as base + 1
        /// * 4. Fields run from tCKE at bits 0..3 up to CMD_STRETCH at bits 30..31, with bit 28
        /// outside every mask defined here.
        /// </summary>
        private const UInt32 RANKA = 0x0001; //Offset of register        
        private const UInt32 RANKA_TCKE_OFFSET = 0;
        private const UInt32 RANKA_TCKE_WIDTH = 4;
        private const UInt32 RANKA_TCKE_MASK = 0x0000000F;
        private const UInt32 RANKA_TCKE_D4 = 3;

        private const UInt32 RANKA_FAW_OFFSET = 4;
        private const UInt32 RANKA_FAW_WIDTH = 8;
        /// <summary>
        /// Eight bits from bit 4 (0xFF0) give raw values 0..255 for the four-activate window field.
        /// </summary>
        private const UInt32 RANKA_FAW_MASK = 0x00000FF0;
        private const UInt32 RANKA_FAW_D4 = 16;

        private const UInt32 RANKA_RRSR_OFFSET = 12;
        private const UInt32 RANKA_RRSR_WIDTH = 3;
        /// <summary>
        /// Three bits, 12..14, raw 0..7.
        /// </summary>
        private const UInt32 RANKA_RRSR_MASK = 0x00007000;
        private const UInt32 RANKA_RRSR_D4 = 4;

        private const UInt32 RANKA_RRDR_OFFSET = 15;
        private const UInt32 RANKA_RRDR_WIDTH = 4;
        /// <summary>
        /// 0x78000 sets bits 15..18, four bits, raw 0..15; after the +1 applied on read the entry
        /// shows 1..16.
        /// </summary>
        private const UInt32 RANKA_RRDR_MASK = 0x00078000;
        private const UInt32 RANKA_RRDR_D4 = 4;

        private const UInt32 RANKA_RRDD_OFFSET = 19;
        private const UInt32 RANKA_RRDD_WIDTH = 4;
        /// <summary>
        /// Bits 19..22, again four bits and raw 0..15.
        /// </summary>
        private const UInt32 RANKA_RRDD_MASK = 0x00780000;
        private const UInt32 RANKA_RRDD_D4 = 4;

        private const UInt32 RANKA_RDPDEN_OFFSET = 23;
        private const UInt32 RANKA_RDPDEN_WIDTH = 5;
        /// <summary>
        /// 0x0F800000 covers bits 23..27, five bits, raw 0..31; the read side adds 1, giving 1..32.
        /// </summary>
        private const UInt32 RANKA_RDPDEN_MASK = 0x0F800000;
        private const UInt32 RANKA_RDPDEN_D4 = 16;

        private const UInt32 RANKA_TPMODE_OFFSET = 29;
        private const UInt32 RANKA_TPMODE_WIDTH = 1;
        /// <summary>
        /// A single bit, 29, so the raw value is 0 or 1 and the entry shows 1 or 2 after its +1.
        /// </summary>
        private const UInt32 RANKA_TPMODE_MASK = 0x20000000;
        private const UInt32 RANKA_TPMODE_D4 = 0;

        private const UInt32 RANKA_CMD_STRETCH_OFFSET = 30;
        private const UInt32 RANKA_CMD_STRETCH_WIDTH = 2;
        /// <summary>
        /// Bits 30..31 are the top two bits of RANKA.
        /// </summary>
        private const UInt32 RANKA_CMD_STRETCH_MASK = 0xC0000000;
        private const UInt32 RANKA_CMD_STRETCH_D4 = 2;
        #endregion
        #region "RankB"
        /// <summary>
        /// Index 2, byte offset 8. Its eight fields tile the whole word without gaps: bits 0..5,
        /// 6..9, 10..13, 14..16, 17..20, 21..24, 25..30 and 31.
        /// </summary>
        private const UInt32 RANKB = 0x0002; //Offset of register        
        private const UInt32 RANKB_WRSR_OFFSET = 0;
        private const UInt32 RANKB_WRSR_WIDTH = 6;
        /// <summary>
        /// Six bits, 0..5, raw 0..63.
        /// </summary>
        private const UInt32 RANKB_WRSR_MASK = 0x0000003F;
        private const UInt32 RANKB_WRSR_D4 = 5;

        private const UInt32 RANKB_WRDR_OFFSET = 6;
        private const UInt32 RANKB_WRDR_WIDTH = 4;
        private const UInt32 RANKB_WRDR_MASK = 0x000003C0;
        private const UInt32 RANKB_WRDR_D4 = 5;

        private const UInt32 RANKB_WRDD_OFFSET = 10;
        private const UInt32 RANKB_WRDD_WIDTH = 4;
        private const UInt32 RANKB_WRDD_MASK = 0x00003C00;
        private const UInt32 RANKB_WRDD_D4 = 5;

        private const UInt32 RANKB_WWSR_OFFSET = 14;
        private const UInt32 RANKB_WWSR_WIDTH = 3;
        /// <summary>
        /// Three bits, 14..16 (0x1C000), raw 0..7.
        /// </summary>
        private const UInt32 RANKB_WWSR_MASK = 0x0001C000;
        private const UInt32 RANKB_WWSR_D4 = 5;

        private const UInt32 RANKB_WWDR_OFFSET = 17;
        private const UInt32 RANKB_WWDR_WIDTH = 4;
        private const UInt32 RANKB_WWDR_MASK = 0x001E0000;
        private const UInt32 RANKB_WWDR_D4 = 5;

        private const UInt32 RANKB_WWDD_OFFSET = 21;
        private const UInt32 RANKB_WWDD_WIDTH = 4;
        private const UInt32 RANKB_WWDD_MASK = 0x01E00000;
        private const UInt32 RANKB_WWDD_D4 = 5;

        private const UInt32 RANKB_WRPDEN_OFFSET = 25;
        private const UInt32 RANKB_WRPDEN_WIDTH = 6;
        /// <summary>
        /// Bits 25..30, six bits, raw 0..63; the read side's +1 turns that into 1..64, the declared
        /// range.
        /// </summary>
        private const UInt32 RANKB_WRPDEN_MASK = 0x7E000000;
        private const UInt32 RANKB_WRPDEN_D4 = 5;

        private const UInt32 RANKB_DECWR_OFFSET = 31;
        private const UInt32 RANKB_DECWR_WIDTH = 1;
        /// <summary>
        /// The sign bit of the 32-bit word; it is held in a UInt32 here, so no sign handling is
        /// involved.
        /// </summary>
        private const UInt32 RANKB_DECWR_MASK = 0x80000000;
        private const UInt32 RANKB_DECWR_D4 = 0;
        #endregion
        #region "RankC"
        /// <summary>
        /// Index 3, byte offset 12. Six fields cover bits 0..28: XPDLL 0..5, XP 6..9, TAONPD
        /// 10..13, RWSR 14..18, RWDR 19..23 and RWDD 24..28.
        /// </summary>
        private const UInt32 RANKC = 0x0003; //Offset of register        
        private const UInt32 RANKC_XPDLL_OFFSET = 0;
        private const UInt32 RANKC_XPDLL_WIDTH = 6;
        private const UInt32 RANKC_XPDLL_MASK = 0x0000003F;
        private const UInt32 RANKC_XPDLL_D4 = 10;

        private const UInt32 RANKC_XP_OFFSET = 6;
        private const UInt32 RANKC_XP_WIDTH = 4;
        private const UInt32 RANKC_XP_MASK = 0x000003C0;
        private const UInt32 RANKC_XP_D4 = 3;

        private const UInt32 RANKC_TAONPD_OFFSET = 10;
        private const UInt32 RANKC_TAONPD_WIDTH = 4;
        private const UInt32 RANKC_TAONPD_MASK = 0x00003C00;
        private const UInt32 RANKC_TAONPD_D4 = 9;

        private const UInt32 RANKC_RWSR_OFFSET = 14;
        private const UInt32 RANKC_RWSR_WIDTH = 5;
        /// <summary>
        /// Five bits, 14..18 (0x7C000), raw 0..31, shown as 1..32 after the read side's +1.
        /// </summary>
        private const UInt32 RANKC_RWSR_MASK = 0x0007C000;
        private const UInt32 RANKC_RWSR_D4 = 5;

        private const UInt32 RANKC_RWDR_OFFSET = 19;
        private const UInt32 RANKC_RWDR_WIDTH = 5;
        private const UInt32 RANKC_RWDR_MASK = 0x00F80000;
        private const UInt32 RANKC_RWDR_D4 = 5;

        private const UInt32 RANKC_RWDD_OFFSET = 24;
        private const UInt32 RANKC_RWDD_WIDTH = 5;
        private const UInt32 RANKC_RWDD_MASK = 0x1F000000;
        private const UInt32 RANKC_RWDD_D4 = 5;
        #endregion
        #region "Command Rate"
        /// <summary>
        /// Index 4, byte offset 16. Bit 0 holds the enable flag and bits 1..3 the rate value; the
        /// timing entries for CMD_A and CMD_B use only the bits 1..3 field.
        /// </summary>
        private const UInt32 CMD_RATE = 0x0004; //Offset of register     

        private const UInt32 CMD_RATE_ENABLE_CMD_RATE_OFFSET = 0;
        private const UInt32 CMD_RATE_ENABLE_CMD_RATE_WIDTH = 1;
        private const UInt32 CMD_RATE_ENABLE_CMD_RATE_MASK = 0x00000001;
        private const UInt32 CMD_RATE_ENABLE_CMD_RATE_D4 = 0;

        private const UInt32 CMD_RATE_CMD_RATE_OFFSET = 1;
        private const UInt32 CMD_RATE_CMD_RATE_WIDTH = 3;
        /// <summary>
        /// 0xE sets bits 1..3, so the field excludes the enable bit at bit 0.
        /// </summary>
        private const UInt32 CMD_RATE_CMD_RATE_MASK = 0x0000000E;
        private const UInt32 CMD_RATE_CMD_RATE_D4 = 4;
        #endregion        

        #region "RankD"
        /// <summary>
        /// Index 5, byte offset 20. The tCL and tWL entries read and write bits 0..4 and 5..9 of
        /// this word, while CPDED and PRPDEN use bits 10..11 and 12..13.
        /// </summary>
        private const UInt32 RANKD = 0x0005; //Offset of register        
        private const UInt32 RANKD_TCL_OFFSET = 0;
        private const UInt32 RANKD_TCL_WIDTH = 5;
        private const UInt32 RANKD_TCL_MASK = 0x0000001F;
        private const UInt32 RANKD_TCL_D4 = 6;

        private const UInt32 RANKD_TWCL_OFFSET = 5;
        private const UInt32 RANKD_TWCL_WIDTH = 5;
        private const UInt32 RANKD_TWCL_MASK = 0x000003E0;
        private const UInt32 RANKD_TWCL_D4 = 6;


        private const UInt32 RANKD_CPDED_OFFSET = 10;
        private const UInt32 RANKD_CPDED_WIDTH = 2;
        /// <summary>
        /// Two bits, 10..11, raw 0..3; the entries show 1..4.
        /// </summary>
        private const UInt32 RANKD_CPDED_MASK = 0x00000C00;
        private const UInt32 RANKD_CPDED_D4 = 1;

        private const UInt32 RANKD_PRPDEN_OFFSET = 12;
        private const UInt32 RANKD_PRPDEN_WIDTH = 2;
        /// <summary>
        /// Bits 12..13, two bits, raw 0..3.
        /// </summary>
        private const UInt32 RANKD_PRPDEN_MASK = 0x00003000;
        private const UInt32 RANKD_PRPDEN_D4 = 1;
        #endregion
        #endregion

        #region "Round trip Latency"
        /// <summary>
        /// Index 9, byte offset 36. Four 6-bit fields start at bits 0, 8, 16 and 24, an 8-bit
        /// stride, so bits 6..7, 14..15, 22..23 and 30..31 lie between the masks.
        /// </summary>
        private const UInt32 ROUND_TRIP_LATENCY = 0x0009;

        private const UInt32 RTL_R0D0_OFFSET = 0;
        private const UInt32 RTL_R0D0_WIDTH = 6;
        /// <summary>
        /// Six bits give raw 0..63; with the -42 bias applied on read, the declared range -15..15
        /// corresponds to raw 27..57.
        /// </summary>
        private const UInt32 RTL_R0D0_MASK = 0x0000003F;
        private const UInt32 RTL_R0D0_D4 = 32;

        private const UInt32 RTL_R1D0_OFFSET = 8;
        private const UInt32 RTL_R1D0_WIDTH = 6;
        private const UInt32 RTL_R1D0_MASK = 0x00003F00;
        private const UInt32 RTL_R1D0_D4 = 32;

        private const UInt32 RTL_R0D1_OFFSET = 16;
        private const UInt32 RTL_R0D1_WIDTH = 6;
        private const UInt32 RTL_R0D1_MASK = 0x003F0000;
        private const UInt32 RTL_R0D1_D4 = 32;

        private const UInt32 RTL_R1D1_OFFSET = 24;
        private const UInt32 RTL_R1D1_WIDTH = 6;
        private const UInt32 RTL_R1D1_MASK = 0x3F000000;
        private const UInt32 RTL_R1D1_D4 = 32;
        #endregion

        #region "IO Latency"
        /// <summary>
        /// Index 10, byte offset 40. Four 4-bit fields tile bits 0..15 at a 4-bit stride.
        /// </summary>
        private const UInt32 IO_LATENCY = 0x000A;

        private const UInt32 IOL_R0D0_OFFSET = 0;
        private const UInt32 IOL_R0D0_WIDTH = 4;
        /// <summary>
        /// Four bits give raw 0..15; with the -4 bias on read, the declared range -3..3 corresponds
        /// to raw 1..7.
        /// </summary>
        private const UInt32 IOL_R0D0_MASK = 0x0000000F;
        private const UInt32 IOL_R0D0_D4 = 0;

        private const UInt32 IOL_R1D0_OFFSET = 4;
        private const UInt32 IOL_R1D0_WIDTH = 4;
        private const UInt32 IOL_R1D0_MASK = 0x000000F0;
        private const UInt32 IOL_R1D0_D4 = 0;

        private const UInt32 IOL_R0D1_OFFSET = 8;
        private const UInt32 IOL_R0D1_WIDTH = 4;
        private const UInt32 IOL_R0D1_MASK = 0x00000F00;
        private const UInt32 IOL_R0D1_D4 = 0;

        private const UInt32 IOL_R1D1_OFFSET = 12;
        private const UInt32 IOL_R1D1_WIDTH = 4;
        private const UInt32 IOL_R1D1_MASK = 0x0000F000;
        private const UInt32 IOL_R1D1_D4 = 0;
        #endregion

        #region "Refresh and Frame"
        /// <summary>
        /// 0xA6 is 166, so this word sits at byte offset 166 * 4 = 664 (0x298). The read mapping is
        /// 0x2FF = 767 bytes long and reaches byte 766, so bytes 664..667 lie inside it.
        /// </summary>
        private const UInt32 RFTP = 0x00A6;

        private const UInt32 RFTP_REFI_OFFSET = 0;
        private const UInt32 RFTP_REFI_WIDTH = 22;
        /// <summary>
        /// 0xFFFF spans bits 0..15, raw 0..65535; both the read entries and the write cases use
        /// this 16-bit span.
        /// </summary>
        private const UInt32 RFTP_REFI_MASK = 0x0000FFFF;
        /// <summary>
        /// The expression evaluates to 4100.
        /// </summary>
        private const UInt32 RFTP_REFI_D4 = 1024*4+4;

        private const UInt32 RFTP_RFC_OFFSET = 16;
        private const UInt32 RFTP_RFC_WIDTH = 9;
        /// <summary>
        /// 0x01FF0000 covers bits 16..24, nine bits, raw 0..511.
        /// </summary>
        private const UInt32 RFTP_RFC_MASK = 0x01FF0000;
        private const UInt32 RFTP_RFC_D4 = 180;

        private const UInt32 RFTP_REFIX9_OFFSET = 25;
        private const UInt32 RFTP_REFIX9_WIDTH = 7;
        /// <summary>
        /// Bits 25..31, seven bits, raw 0..127, which is the MaximumValue the REFIX9 entries
        /// declare.
        /// </summary>
        private const UInt32 RFTP_REFIX9_MASK = 0xFE000000;
        private const UInt32 RFTP_REFIX9_D4 = 35;
        #endregion
        #endregion

        #region "constructor"
        /// <summary>
        /// Nothing is initialised here; both the read and write paths fetch ChannelAddress from the
        /// base class each time they run.
        /// </summary>
        public PhysicalMemoryHaswell()
        {

        }
        #endregion
        #region "public functions"
        /// <summary>
        /// Appends to the list the caller passes; existing items are kept, so calling twice on the
        /// same list yields every entry twice. Exceptions from RetrieveTimingTable reach the caller
        /// unchanged, with their stack trace kept by the bare throw.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                // A null list is not checked here; the first Add inside RetrieveTimingTable would
                // throw, after the mappings were made, and its finally block still releases them.
                RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards the caller's list to UpdateTimingTableEx; the try/catch only rethrows, so any
        /// exception reaches the caller with its original stack trace.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                UpdateTimingTableEx(ref pMemoryTimingConfigDatas);
                return;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region "Bootblock Sub-Timings Specific Functions"
        /// <summary>
        /// Builds 90 read-only entries, 45 per channel, from two mapped register windows. Each
        /// entry reads its register again through the pointer, so fields sharing one register are
        /// read separately. Output order is fixed: bank timings for A then B, then a middle group
        /// for A and for B, then the latency, refresh and turnaround group for A and then for B.
        /// </summary>
        private void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UInt32 ChannelAddress_A = 0;
            // Both addresses start at 0 so the finally block can tell which mappings were actually
            // made and unmap only those.
            UInt64 ulRamAddr = 0;
            UInt64 ulRamAddr_CHB = 0;
            try
            {
                #region "Retrieve GlobalTimings"
                // ChannelAddress belongs to the base class; it is copied once so both windows are
                // derived from the same value.
                ChannelAddress_A = this.ChannelAddress;

                // UInt32.MinValue is 0, so a zero channel address is rejected before anything is
                // mapped.
                if (ChannelAddress_A == UInt32.MinValue)
                {
                    throw new InvalidOperationException();
                }
                #endregion

                if (ChannelAddress_A > 0)
                {
                    #region "Read channel A&B information"
                    // Maps 0x2FF bytes (767) from channel A's base; the address is widened to
                    // Int64 because that is the parameter type MapMemEx takes here.
                    ulRamAddr = NativeYccMethods.MapMemEx((Int64)ChannelAddress_A, 0x02FF);

                    // Channel B's window starts 0x400 (1024) bytes above channel A's, the same
                    // offset UpdateTimingTable adds; the 767-byte A window ends before B begins,
                    // so the two do not overlap.
                    ulRamAddr_CHB = NativeYccMethods.MapMemEx((Int64)(ChannelAddress_A + 0x0400), 0x02FF);

                    // A zero return is treated as a failed mapping. If only one mapping succeeded,
                    // the throw still runs the finally block, which unmaps the one that did.
                    if (ulRamAddr == 0 || ulRamAddr_CHB == 0)
                    {
                        throw new InvalidOperationException();
                    }
                    unsafe
                    {
                        // Arithmetic on a UInt32 pointer moves in 4-byte steps, so pDword + n
                        // reads register index n at byte offset n * 4; e.g. pDword + RFTP reads
                        // byte 664.
                        UInt32* pDword = (UInt32*)ulRamAddr;
                        // Points at channel B's window; every channel B entry mirrors a channel A
                        // entry, using this pointer in place of pDword.
                        UInt32* pDword_CH = (UInt32*)ulRamAddr_CHB;
                        #region "Channel A,Bank,tCL
                        // A new object is created for each entry even though the same local is
                        // reused, so entries already added to the list are not touched by later
                        // assignments.
                        MemoryTimingConfigData pMemoryTimingConfigData = new MemoryTimingConfigData(); 
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tCL_A;
                        // The hint text is the Register enum value's string form inserted into a
                        // fixed sentence.
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // tCL comes from word 5 (byte 20): BANK_TRAS_D4 >> 2 = 20 >> 2 = 5, the
                        // RANKD register. BANK_TRCD_OFFSET 0 and BANK_TRCD_MASK 0x1F select bits
                        // 0..4 of that word, the same bits RANKD_TCL describes, and the result is
                        // cast to int without bias.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + (BANK_TRAS_D4 >> 2)), BANK_TRCD_OFFSET, BANK_TRCD_MASK);
                        // Every entry this method builds carries IsEditable = false.
                        pMemoryTimingConfigData.IsEditable = false;

                        // One range per entry: values from BaseValue 5 to MaximumValue 15 in steps
                        // of 1 with Precision 1.
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 5,
                            Precision = 1,
                        });
                        // Entries go straight into the caller's list, so an exception part way
                        // through leaves the entries added so far in the list.
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,Bank,tRCD
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRCD_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Dereferencing pDword with no offset reads word 0, the BANK register;
                        // offset 0 and mask 0x1F select bits 0..4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword, BANK_TRCD_OFFSET, BANK_TRCD_MASK);
                        pMemoryTimingConfigData.IsEditable = false;
                        // tRCD declares 4..15, one below tCL's lower bound of 5.
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 4,
                            Precision = 1,
                        });

                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,Bank,tRP
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRP_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Same BANK word as tRCD, but offset 5 and mask 0x3E0 select bits 5..9.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword, BANK_TRP_OFFSET, BANK_TRP_MASK);
                        pMemoryTimingConfigData.IsEditable = false;
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 4,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,Bank,tRAS
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRAS_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Bits 10..15 of BANK; the declared range 5..63 ends at the 6-bit maximum
                        // of 63.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword, BANK_TRAS_OFFSET, BANK_TRAS_MASK);
                        pMemoryTimingConfigData.IsEditable = false;
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 63,
                            BaseValue = 5,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,Bank,tCL
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tCL_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Same word-5, bits 0..4 selection as channel A's tCL, read through
                        // pDword_CH, i.e. at byte 0x400 + 20 = 0x414 from channel A's base.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + (BANK_TRAS_D4 >> 2)), BANK_TRCD_OFFSET, BANK_TRCD_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 5,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,Bank,tRCD
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRCD_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 0 of channel B's window, bits 0..4, under the same constants as
                        // channel A.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword_CH, BANK_TRCD_OFFSET, BANK_TRCD_MASK);
                        pMemoryTimingConfigData.IsEditable = false;
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 4,
                            Precision = 1,
                        });

                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,Bank,tRP
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRP_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Bits 5..9 of channel B's BANK word.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword_CH, BANK_TRP_OFFSET, BANK_TRP_MASK);
                        pMemoryTimingConfigData.IsEditable = false;
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 4,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,Bank,tRAS
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRAS_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Bits 10..15 of channel B's BANK word, unbiased, range 5..63.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword_CH, BANK_TRAS_OFFSET, BANK_TRAS_MASK);
                        pMemoryTimingConfigData.IsEditable = false;
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 63,
                            BaseValue = 5,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion


                        #region "ChannelA.RankA.tRRD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRRD_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // BANK bits 26..29 under BANK_TRRD_MASK 0x3C000000; four bits give raw
                        // 0..15, matching MaximumValue 15.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword, PhysicalMemoryHaswell.BANK_TRRD_OFFSET, PhysicalMemoryHaswell.BANK_TRRD_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankA,tWTR
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tWTR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);

                        // tWTR is not read from either window: channel A's entry is always
                        // reported as 6. UpdateTimingTable has no case for tWTR_A, so a changed
                        // value for it is not written anywhere.
                        pMemoryTimingConfigData.CurrentValue=6;
                        pMemoryTimingConfigData.IsEditable = false;

                        // Range 4..15 around the fixed value 6.
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue=4,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankA,tWR
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tWR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);

                        
                        // tWR is also a fixed value, 12, not taken from the mapped registers, and
                        // UpdateTimingTable has no case for tWR_A.
                        pMemoryTimingConfigData.CurrentValue =12;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 31,
                            BaseValue=6,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,Bank,tWTP
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tWTP_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // BANK bits 20..25 under BANK_TWTP_MASK 0x03F00000.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword, PhysicalMemoryHaswell.BANK_TWTP_OFFSET, PhysicalMemoryHaswell.BANK_TWTP_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 64,
                            BaseValue = 4,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,Bank,tWL
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tWL_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // tWL reads word 5 again (20 >> 2 = 5) but with the BANK_TRP offset 5 and
                        // mask 0x3E0, i.e. bits 5..9, the span RANKD_TWCL names; the write case
                        // for tWL_A uses byte 20 with the same offset and mask.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword+(PhysicalMemoryHaswell.BANK_TRAS_D4>>2)), PhysicalMemoryHaswell.BANK_TRP_OFFSET, PhysicalMemoryHaswell.BANK_TRP_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 5,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,Bank,tRFC
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRFC_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Reads word 166 (byte 664), bits 16..24, a 9-bit field with raw values
                        // 0..511.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RFTP), PhysicalMemoryHaswell.RFTP_RFC_OFFSET, PhysicalMemoryHaswell.RFTP_RFC_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 512,
                            BaseValue = 50,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion


                        #region "ChannelA,RankA,tRTP"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRTP_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // BANK bits 16..19, raw 0..15, unbiased, range 3..15.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword, PhysicalMemoryHaswell.BANK_TRTP_OFFSET, PhysicalMemoryHaswell.BANK_TRTP_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA,RankA,tFAW"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.tFAW_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // RANKA is word 1 (byte 4); FAW occupies bits 4..11 there.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_FAW_OFFSET, PhysicalMemoryHaswell.RANKA_FAW_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        // 64 * 2 evaluates to 128 as the upper bound; the lower bound is 5.
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 64*2,
                            BaseValue = 5,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA,RankA,CMD Rate"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.CMD_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 4 (byte 16), bits 1..3; the enable bit at bit 0 is outside this
                        // mask and does not affect the value.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.CMD_RATE), PhysicalMemoryHaswell.CMD_RATE_CMD_RATE_OFFSET, PhysicalMemoryHaswell.CMD_RATE_CMD_RATE_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        // CMD rate entries declare 1..4.
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 4,
                            BaseValue = 1,
                            Precision = 1
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion



                        #region "Channel B,RankA,tRRD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRRD_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's BANK word, bits 26..29.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword_CH, PhysicalMemoryHaswell.BANK_TRRD_OFFSET, PhysicalMemoryHaswell.BANK_TRRD_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankA,tWTR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tWTR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        

                        // As for channel A, channel B's tWTR is the fixed value 6, and no write
                        // case exists for tWTR_B.
                        pMemoryTimingConfigData.CurrentValue = 6;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 4,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankA,tWR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tWR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);


                        // Channel B's tWR is the fixed value 12, and no write case exists for
                        // tWR_B.
                        pMemoryTimingConfigData.CurrentValue = 12;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 31,
                            BaseValue = 6,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,Bank,tWTP
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tWTP_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's BANK word, bits 20..25.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword_CH, PhysicalMemoryHaswell.BANK_TWTP_OFFSET, PhysicalMemoryHaswell.BANK_TWTP_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 64,
                            BaseValue = 4,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,Bank,tWL
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tWL_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 5, bits 5..9, addressed the same way as channel A's
                        // tWL.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + (PhysicalMemoryHaswell.BANK_TRAS_D4 >> 2)), PhysicalMemoryHaswell.BANK_TRP_OFFSET, PhysicalMemoryHaswell.BANK_TRP_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 5,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,Bank,tRFC
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRFC_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 166, at 0x400 + 664 = 0x698 bytes from channel A's
                        // base, bits 16..24.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RFTP), PhysicalMemoryHaswell.RFTP_RFC_OFFSET, PhysicalMemoryHaswell.RFTP_RFC_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 512,
                            BaseValue = 50,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion

                        #region "ChannelB,RankA,tRTP"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tRTP_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's BANK bits 16..19.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*pDword_CH, PhysicalMemoryHaswell.BANK_TRTP_OFFSET, PhysicalMemoryHaswell.BANK_TRTP_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = 3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB,RankA,tFAW"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.tFAW_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's RANKA word (index 1), bits 4..11.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_FAW_OFFSET, PhysicalMemoryHaswell.RANKA_FAW_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 64 * 2,
                            BaseValue = 5,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB,RankA,CMD Rate"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.CMD_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 4, bits 1..3.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.CMD_RATE), PhysicalMemoryHaswell.CMD_RATE_CMD_RATE_OFFSET, PhysicalMemoryHaswell.CMD_RATE_CMD_RATE_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 4,
                            BaseValue = 1,
                            Precision = 1
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion



                        

                        #region "ChannelA.Bootblock0.RankA.tRTPPB_D0"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RTL_R0D0_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 9 (byte 36); the literal 0 and 0x3F equal RTL_R0D0_OFFSET and
                        // RTL_R0D0_MASK. 42 is subtracted, so an UpdateMRC result of 44 shows as
                        // 2; the write case adds 42 back.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.ROUND_TRIP_LATENCY),0,0x3F)-42;
                        pMemoryTimingConfigData.IsEditable = false;

                        // -15..15 after the bias corresponds to 27..57 before it, inside the 6-bit
                        // field's 0..63.
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue =-15,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA.Bootblock0.RankA.tRTPPB_D1"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RTL_R1D0_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Same word 9, bits 8..13, with the same -42 bias; a result of 30 shows as
                        // -12.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.ROUND_TRIP_LATENCY), PhysicalMemoryHaswell.RTL_R1D0_OFFSET, PhysicalMemoryHaswell.RTL_R1D0_MASK) - 42;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = -15,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA.Bootblock0.RankB.tRTPPB_D0"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RTL_R0D1_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 9 bits 16..21, minus 42.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.ROUND_TRIP_LATENCY), PhysicalMemoryHaswell.RTL_R0D1_OFFSET, PhysicalMemoryHaswell.RTL_R0D1_MASK) - 42;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = -15,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA.Bootblock0.RankB.tRTPPB_D1"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RTL_R1D1_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 9 bits 24..29, minus 42; all four round-trip fields come from this
                        // one register.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.ROUND_TRIP_LATENCY), PhysicalMemoryHaswell.RTL_R1D1_OFFSET, PhysicalMemoryHaswell.RTL_R1D1_MASK) -42;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = -15,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion



                        #region "ChannelA.Bootblock0.RankA.IOL_R0D0"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.IOL_R0D0_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 10 (byte 40); literal 0 and 0xF equal the IOL_R0D0 constants. 4 is
                        // subtracted, so a result of 5 shows as 1; the write case adds 4 back.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.IO_LATENCY), 0, 0xF) -4;
                        pMemoryTimingConfigData.IsEditable = false;

                        // -3..3 after the bias corresponds to raw 1..7, inside the 4-bit field's
                        // 0..15.
                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 3,
                            BaseValue = -3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA.Bootblock0.RankA.IOL_R1D0"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.IOL_R1D0_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 10 bits 4..7, minus 4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.IO_LATENCY), PhysicalMemoryHaswell.IOL_R1D0_OFFSET, PhysicalMemoryHaswell.IOL_R1D0_MASK) - 4;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 3,
                            BaseValue = -3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA.Bootblock0.RankB.IOL_R0D1"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.IOL_R0D1_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 10 bits 8..11, minus 4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.IO_LATENCY), PhysicalMemoryHaswell.IOL_R0D1_OFFSET, PhysicalMemoryHaswell.IOL_R0D1_MASK) - 4;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 3,
                            BaseValue = -3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA.Bootblock0.RankB.IOL_R1D1"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.IOL_R1D1_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Word 10 bits 12..15, minus 4; together the four IO fields cover the low
                        // 16 bits of word 10.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.IO_LATENCY), PhysicalMemoryHaswell.IOL_R1D1_OFFSET, PhysicalMemoryHaswell.IOL_R1D1_MASK) - 4;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 3,
                            BaseValue = -3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion






                        #region "ChannelA.Bootblock0.RankA.REFI"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.REFI_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Word 166 bits 0..15 under mask 0xFFFF, shown with no bias; the range
                        // 800..30000 fits below the 16-bit maximum of 65535.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RFTP), PhysicalMemoryHaswell.RFTP_REFI_OFFSET, PhysicalMemoryHaswell.RFTP_REFI_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 30000,
                            BaseValue = 800,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelA.Bootblock0.RankB.REFIX9"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.REFIX9_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Word 166 bits 25..31, shown with no bias; seven bits give 0..127,
                        // matching MaximumValue 127.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RFTP), PhysicalMemoryHaswell.RFTP_REFIX9_OFFSET, PhysicalMemoryHaswell.RFTP_REFIX9_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 127,
                            BaseValue = 10,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion




                        #region "Channel A,RankB,TPMode"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.TPMode_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKA bit 29 plus 1, so raw 0 shows as 1 and raw 1 as 2, matching the
                        // 1..2 range; the write case subtracts 1.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_TPMODE_OFFSET, PhysicalMemoryHaswell.RANKA_TPMODE_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 2,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion

                        #region "Channel A,RankB,tRRSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RRSR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKA bits 12..14 plus 1; raw 3 shows as 4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_RRSR_OFFSET, PhysicalMemoryHaswell.RANKA_RRSR_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankB,RRDR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RRDR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKA bits 15..18 plus 1; four bits give 1..16, the declared range.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_RRDR_OFFSET, PhysicalMemoryHaswell.RANKA_RRDR_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankB,tRRDD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RRDD_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKA bits 19..22 plus 1, giving 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_RRDD_OFFSET, PhysicalMemoryHaswell.RANKA_RRDD_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,WRSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RWSR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKC is word 3 (byte 12); bits 14..18 plus 1 give 1..32, matching
                        // MaximumValue 32.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_RWSR_OFFSET, PhysicalMemoryHaswell.RANKC_RWSR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 32,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,RWDR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RWDR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKC bits 19..23 plus 1, 1..32.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_RWDR_OFFSET, PhysicalMemoryHaswell.RANKC_RWDR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 32,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,RWDD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RWDD_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKC bits 24..28 plus 1, 1..32.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_RWDD_OFFSET, PhysicalMemoryHaswell.RANKC_RWDD_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 32,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankB,WRSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.WRSR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKB is word 2 (byte 8); bits 0..5 plus 1.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WRSR_OFFSET, PhysicalMemoryHaswell.RANKB_WRSR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankB,WRDR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.WRDR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKB bits 6..9 plus 1, giving 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WRDR_OFFSET, PhysicalMemoryHaswell.RANKB_WRDR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankB,WRDD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.WRDD_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKB bits 10..13 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WRDD_OFFSET, PhysicalMemoryHaswell.RANKB_WRDD_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,WWSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.WWSR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKB bits 14..16 plus 1; three bits give 1..8.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WWSR_OFFSET, PhysicalMemoryHaswell.RANKB_WWSR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,WWDR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.WWDR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKB bits 17..20 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WWDR_OFFSET, PhysicalMemoryHaswell.RANKB_WWDR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,WWDD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.WWDD_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKB bits 21..24 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WWDD_OFFSET, PhysicalMemoryHaswell.RANKB_WWDD_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,CPDED"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.CPDED_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKD is word 5, the same word tCL and tWL come from; bits 10..11 plus 1
                        // give 1..4, the declared range.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKD), PhysicalMemoryHaswell.RANKD_CPDED_OFFSET, PhysicalMemoryHaswell.RANKD_CPDED_MASK) +1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 4,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,PRPDEN"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.PRPDEN_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKD bits 12..13 plus 1, 1..4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKD), PhysicalMemoryHaswell.RANKD_PRPDEN_OFFSET, PhysicalMemoryHaswell.RANKD_PRPDEN_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 4,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,RDPDEN"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.RDPDEN_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RDPDEN is read from RANKA (word 1), bits 23..27, plus 1, giving 1..32.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_RDPDEN_OFFSET, PhysicalMemoryHaswell.RANKA_RDPDEN_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 32, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankB,WRSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.WRPDEN_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // The entry's Register is WRPDEN_A, read from RANKB bits 25..30 plus 1;
                        // six bits give 1..64.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WRPDEN_OFFSET, PhysicalMemoryHaswell.RANKB_WRPDEN_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 64, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,XPDLL"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.XPDLL_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKC bits 0..5 plus 1, 1..64.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_XPDLL_OFFSET, PhysicalMemoryHaswell.RANKC_XPDLL_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 64, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,XP"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.XP_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKC bits 6..9 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_XP_OFFSET, PhysicalMemoryHaswell.RANKC_XP_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,TAONPD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.TAONPD_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKC bits 10..13 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_TAONPD_OFFSET, PhysicalMemoryHaswell.RANKC_TAONPD_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,CKE"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.CKE_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // CKE is read from RANKA bits 0..3 (RANKA_TCKE), plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_TCKE_OFFSET, PhysicalMemoryHaswell.RANKA_TCKE_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel A,RankC,DECWR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                        pMemoryTimingConfigData.Register = MemoryRegister.DECWR_A;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // RANKB bit 31 plus 1, so the entry is 1 or 2.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_DECWR_OFFSET, PhysicalMemoryHaswell.RANKB_DECWR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 2, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion




                        #region "ChannelB.Bootblock0.RankB.tRTPPB_D0"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RTL_R0D0_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 9 bits 0..5 minus 42, under the named RTL_R0D0
                        // constants rather than literals; the selection is the same as channel
                        // A's.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.ROUND_TRIP_LATENCY), PhysicalMemoryHaswell.RTL_R0D0_OFFSET, PhysicalMemoryHaswell.RTL_R0D0_MASK) - 42;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = -15,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB.Bootblock0.RankA.tRTPPB_D1"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RTL_R1D0_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 9 bits 8..13 minus 42.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.ROUND_TRIP_LATENCY), PhysicalMemoryHaswell.RTL_R1D0_OFFSET, PhysicalMemoryHaswell.RTL_R1D0_MASK) - 42;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = -15,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB.Bootblock0.RankB.tRTPPB_D0"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RTL_R0D1_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 9 bits 16..21 minus 42.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.ROUND_TRIP_LATENCY), PhysicalMemoryHaswell.RTL_R0D1_OFFSET, PhysicalMemoryHaswell.RTL_R0D1_MASK) - 42;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = -15,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB.Bootblock0.RankB.tRTPPB_D1"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RTL_R1D1_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 9 bits 24..29 minus 42.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.ROUND_TRIP_LATENCY), PhysicalMemoryHaswell.RTL_R1D1_OFFSET, PhysicalMemoryHaswell.RTL_R1D1_MASK) - 42;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 15,
                            BaseValue = -15,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion



                        #region "ChannelB.Bootblock0.RankA.IOL_R0D0"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.IOL_R0D0_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 10 bits 0..3 minus 4, using literals equal to the
                        // IOL_R0D0 constants.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.IO_LATENCY), 0, 0xF) - 4;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 3,
                            BaseValue = -3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB.Bootblock0.RankA.IOL_R1D0"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.IOL_R1D0_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 10 bits 4..7 minus 4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.IO_LATENCY), PhysicalMemoryHaswell.IOL_R1D0_OFFSET, PhysicalMemoryHaswell.IOL_R1D0_MASK) - 4;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 3,
                            BaseValue = -3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB.Bootblock0.RankB.IOL_R0D1"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.IOL_R0D1_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 10 bits 8..11 minus 4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.IO_LATENCY), PhysicalMemoryHaswell.IOL_R0D1_OFFSET, PhysicalMemoryHaswell.IOL_R0D1_MASK) - 4;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 3,
                            BaseValue = -3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB.Bootblock0.RankB.IOL_R1D1"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.IOL_R1D1_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData.Register);
                        // Channel B's word 10 bits 12..15 minus 4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.IO_LATENCY), PhysicalMemoryHaswell.IOL_R1D1_OFFSET, PhysicalMemoryHaswell.IOL_R1D1_MASK) - 4;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 3,
                            BaseValue = -3,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion


                        #region "ChannelB.Bootblock0.RankA.REFI"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.REFI_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's word 166 bits 0..15, unbiased, range 800..30000.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RFTP), PhysicalMemoryHaswell.RFTP_REFI_OFFSET, PhysicalMemoryHaswell.RFTP_REFI_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 30000,
                            BaseValue = 800,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "ChannelB.Bootblock0.RankB.REFIX9"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.REFIX9_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's word 166 bits 25..31, unbiased, range 10..127.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RFTP), PhysicalMemoryHaswell.RFTP_REFIX9_OFFSET, PhysicalMemoryHaswell.RFTP_REFIX9_MASK);
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 127,
                            BaseValue = 10,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion




                        #region "Channel B,RankB,TPMode"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.TPMode_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKA bit 29 plus 1, giving 1 or 2.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_TPMODE_OFFSET, PhysicalMemoryHaswell.RANKA_TPMODE_MASK) +1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 2,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankB,tRRSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RRSR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKA bits 12..14 plus 1.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_RRSR_OFFSET, PhysicalMemoryHaswell.RANKA_RRSR_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankB,RRDR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RRDR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKA bits 15..18 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_RRDR_OFFSET, PhysicalMemoryHaswell.RANKA_RRDR_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankB,tRRDD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RRDD_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKA bits 19..22 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_RRDD_OFFSET, PhysicalMemoryHaswell.RANKA_RRDD_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,WRSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RWSR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKC bits 14..18 plus 1, 1..32.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_RWSR_OFFSET, PhysicalMemoryHaswell.RANKC_RWSR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 32,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,RWDR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RWDR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKC bits 19..23 plus 1, 1..32.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_RWDR_OFFSET, PhysicalMemoryHaswell.RANKC_RWDR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 32,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,RWDD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RWDD_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKC bits 24..28 plus 1, 1..32.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_RWDD_OFFSET, PhysicalMemoryHaswell.RANKC_RWDD_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 32,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,WRSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.WRSR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKB bits 0..5 plus 1.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WRSR_OFFSET, PhysicalMemoryHaswell.RANKB_WRSR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankD,WRDR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.WRDR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKB bits 6..9 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WRDR_OFFSET, PhysicalMemoryHaswell.RANKB_WRDR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankD,WRDD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.WRDD_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKB bits 10..13 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WRDD_OFFSET, PhysicalMemoryHaswell.RANKB_WRDD_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,WWSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.WWSR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKB bits 14..16 plus 1, 1..8.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WWSR_OFFSET, PhysicalMemoryHaswell.RANKB_WWSR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,WWDR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.WWDR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKB bits 17..20 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WWDR_OFFSET, PhysicalMemoryHaswell.RANKB_WWDR_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,WWDD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.WWDD_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKB bits 21..24 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WWDD_OFFSET, PhysicalMemoryHaswell.RANKB_WWDD_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1, 
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,CPDED"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.CPDED_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKD bits 10..11 plus 1, 1..4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKD), PhysicalMemoryHaswell.RANKD_CPDED_OFFSET, PhysicalMemoryHaswell.RANKD_CPDED_MASK) +1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 4,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,PRPDEN"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.PRPDEN_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKD bits 12..13 plus 1, 1..4.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKD), PhysicalMemoryHaswell.RANKD_PRPDEN_OFFSET, PhysicalMemoryHaswell.RANKD_PRPDEN_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 4,
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,RDPDEN"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.RDPDEN_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKA bits 23..27 plus 1, 1..32.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_RDPDEN_OFFSET, PhysicalMemoryHaswell.RANKA_RDPDEN_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 32, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,WRSR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.WRPDEN_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKB bits 25..30 plus 1, 1..64.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_WRPDEN_OFFSET, PhysicalMemoryHaswell.RANKB_WRPDEN_MASK) + 1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 64, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,XPDLL"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.XPDLL_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKC bits 0..5 plus 1, 1..64.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_XPDLL_OFFSET, PhysicalMemoryHaswell.RANKC_XPDLL_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 64, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,XP"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.XP_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKC bits 6..9 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_XP_OFFSET, PhysicalMemoryHaswell.RANKC_XP_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,TAONPD"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.TAONPD_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKC bits 10..13 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKC), PhysicalMemoryHaswell.RANKC_TAONPD_OFFSET, PhysicalMemoryHaswell.RANKC_TAONPD_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,CKE"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.CKE_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKA bits 0..3 plus 1, 1..16.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKA), PhysicalMemoryHaswell.RANKA_TCKE_OFFSET, PhysicalMemoryHaswell.RANKA_TCKE_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 16, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                        #region "Channel B,RankC,DECWR"
                        pMemoryTimingConfigData = new MemoryTimingConfigData();
                        pMemoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                        pMemoryTimingConfigData.Register = MemoryRegister.DECWR_B;
                        pMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pMemoryTimingConfigData);
                        // Channel B's RANKB bit 31 plus 1, giving 1 or 2; this is the last entry
                        // appended.
                        pMemoryTimingConfigData.CurrentValue = (int)this.UpdateMRC(*(pDword_CH + PhysicalMemoryHaswell.RANKB), PhysicalMemoryHaswell.RANKB_DECWR_OFFSET, PhysicalMemoryHaswell.RANKB_DECWR_MASK)+1;
                        pMemoryTimingConfigData.IsEditable = false;

                        pMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange()
                        {
                            Increment = 1,
                            MaximumValue = 2, 
                            BaseValue = 1,
                            Precision = 1,
                        });
                        pMemoryTimingConfigDatas.Add(pMemoryTimingConfigData);
                        #endregion
                    }
                }
                #endregion
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace; the finally block below still runs
                // first.
                throw;
            }
            finally
            {
                // Runs on success and on every exception. The zero initial values mean a mapping
                // that was never attempted, or returned 0, is not unmapped.
                if (ulRamAddr != 0)
                {
                    NativeYccMethods.UnMapMemEx(ulRamAddr);
                }
                if (ulRamAddr_CHB != 0)
                {
                    // Channel B's window is released separately, so a failure mapping A still lets
                    // a successful B mapping be freed, and the reverse.
                    NativeYccMethods.UnMapMemEx(ulRamAddr_CHB);
                }
            }
        }

        /// <summary>
        /// Writes each entry's CurrentValue into its register field for channel A or B and undoes
        /// the read side's bias: +42 for round-trip fields, +4 for IO latency fields, -1 for REFI,
        /// REFIX9 and the fields shown plus 1, none for the bank timings. Unlike the read side it
        /// maps nothing itself: WriteMRC receives byte addresses computed from ChannelAddress.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UInt32 uiChannelAddress_A = 0;
            UInt32 uiChannelAddress_B = 0;
            try
            {
                #region "Retrieve GlobalTimings"
                // Read from the base class at call time, the same value the read side uses.
                uiChannelAddress_A = this.ChannelAddress;

                // A zero address stops the method before any write, since UInt32.MinValue is 0.
                if (uiChannelAddress_A == UInt32.MinValue)
                {
                    throw new InvalidOperationException();
                }
                // Channel B lies 0x400 bytes above channel A, matching the second window the read
                // side maps.
                uiChannelAddress_B = uiChannelAddress_A + 0x0400;


                // Entries are written in list order, one WriteMRC call each; if the same Register
                // appears twice, the later entry is written last. An exception from WriteMRC ends
                // the loop, leaving earlier writes in place.
                foreach (MemoryTimingConfigData pMemoryTimingConfigData in pMemoryTimingConfigDatas)
                {
                    // There is no default case, so Registers without a case, such as tWTR_A,
                    // tWR_A, tWTR_B and tWR_B, are passed over without a write.
                    switch (pMemoryTimingConfigData.Register)
                    {
                        case MemoryRegister.tCL_A:
                            // 5 is the register index the read side uses for tCL, times 4 for its byte address.
                            // Offset 0 with mask 31 (0x1F) selects the same bits 0..4.
                            WriteMRC(uiChannelAddress_A + 5 * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, 0, 31);
                            break;
                        // Byte address base + 0 is the BANK register; the literal 0 and 31 (0x1F)
                        // equal BANK_TRCD_OFFSET and BANK_TRCD_MASK.
                        case MemoryRegister.tRCD_A:
                            WriteMRC(uiChannelAddress_A, (UInt32)pMemoryTimingConfigData.CurrentValue, 0, 31);
                            break;
                        // Literal 5 and 0x3E0 equal BANK_TRP_OFFSET and BANK_TRP_MASK, bits 5..9
                        // of BANK.
                        case MemoryRegister.tRP_A:
                            WriteMRC(uiChannelAddress_A, (UInt32)pMemoryTimingConfigData.CurrentValue, 5, 0x000003E0);
                            break;
                        // No bias is applied, just as the read side shows the raw value; a
                        // negative CurrentValue would become a large number through the unchecked
                        // UInt32 cast.
                        case MemoryRegister.tRAS_A:
                            WriteMRC(uiChannelAddress_A, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.BANK_TRAS_OFFSET, PhysicalMemoryHaswell.BANK_TRAS_MASK);
                            break;
                        // Channel B's word 5 lies at base A + 0x400 + 20 = A + 0x414; offset 0 and
                        // mask 31 select bits 0..4.
                        case MemoryRegister.tCL_B:
                            WriteMRC(uiChannelAddress_B + 5 * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, 0, 31);
                            break;
                        // Channel B's BANK word, bits 0..4.
                        case MemoryRegister.tRCD_B:
                            WriteMRC(uiChannelAddress_B, (UInt32)pMemoryTimingConfigData.CurrentValue, 0, 31);
                            break;
                        // Channel B's BANK word, bits 5..9.
                        case MemoryRegister.tRP_B:
                            WriteMRC(uiChannelAddress_B, (UInt32)pMemoryTimingConfigData.CurrentValue, 5, 0x000003E0);
                            break;
                        // Channel B's BANK word, bits 10..15.
                        case MemoryRegister.tRAS_B:
                            WriteMRC(uiChannelAddress_B, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.BANK_TRAS_OFFSET, PhysicalMemoryHaswell.BANK_TRAS_MASK);
                            break;

                        // BANK bits 26..29 at byte offset 0.
                        case MemoryRegister.tRRD_A:
                            WriteMRC(uiChannelAddress_A, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.BANK_TRRD_OFFSET, PhysicalMemoryHaswell.BANK_TRRD_MASK);
                            break;
                        // BANK bits 20..25 at byte offset 0.
                        case MemoryRegister.tWTP_A:
                            WriteMRC(uiChannelAddress_A, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.BANK_TWTP_OFFSET, PhysicalMemoryHaswell.BANK_TWTP_MASK);
                            break;
                        // tWL goes to byte 20 (word 5), bits 5..9, which is where the read side
                        // finds it via BANK_TRAS_D4 >> 2.
                        case MemoryRegister.tWL_A:
                            WriteMRC(uiChannelAddress_A + 5 * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, 5, 0x000003E0);
                            break;
                        // RFTP * 4 is 166 * 4 = 664 (0x298), the byte form of the word index the
                        // read side adds to pDword.
                        case MemoryRegister.tRFC_A:
                            WriteMRC(uiChannelAddress_A + PhysicalMemoryHaswell.RFTP * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.RFTP_RFC_OFFSET, PhysicalMemoryHaswell.RFTP_RFC_MASK);
                            break;
                        // BANK bits 16..19.
                        case MemoryRegister.tRTP_A:
                            WriteMRC(uiChannelAddress_A, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.BANK_TRTP_OFFSET, PhysicalMemoryHaswell.BANK_TRTP_MASK);
                            break;                            
                        // Value unbiased, bits 4..11 of RANKA.
                        case MemoryRegister.tFAW_A:
                            // 1 is the RANKA register index; WriteMRC takes a byte address, so it is times 4.
                            WriteMRC(uiChannelAddress_A + 1 * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.RANKA_FAW_OFFSET, PhysicalMemoryHaswell.RANKA_FAW_MASK);
                            break;
                             // CMD_RATE * 4 = 16 bytes; the mask 0xE keeps the write to bits 1..3,
                             // leaving the enable bit at bit 0 out of the mask.
                             case MemoryRegister.CMD_A:
                            WriteMRC(uiChannelAddress_A + PhysicalMemoryHaswell.CMD_RATE * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.CMD_RATE_CMD_RATE_OFFSET, PhysicalMemoryHaswell.CMD_RATE_CMD_RATE_MASK);
                            break;


                        // Channel B's BANK bits 26..29.
                        case MemoryRegister.tRRD_B:
                            WriteMRC(uiChannelAddress_B, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.BANK_TRRD_OFFSET, PhysicalMemoryHaswell.BANK_TRRD_MASK);
                            break;
                        // Channel B's BANK bits 20..25.
                        case MemoryRegister.tWTP_B:
                            WriteMRC(uiChannelAddress_B, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.BANK_TWTP_OFFSET, PhysicalMemoryHaswell.BANK_TWTP_MASK);
                            break;
                        // Channel B's byte 20 (A + 0x414), bits 5..9.
                        case MemoryRegister.tWL_B:
                            WriteMRC(uiChannelAddress_B + 5 * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, 5, 0x000003E0);
                            break;
                        // Channel B's byte 664, i.e. A + 0x400 + 0x298 = A + 0x698, bits 16..24.
                        case MemoryRegister.tRFC_B:
                            WriteMRC(uiChannelAddress_B + PhysicalMemoryHaswell.RFTP * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.RFTP_RFC_OFFSET, PhysicalMemoryHaswell.RFTP_RFC_MASK);
                            break;
                        // Channel B's BANK bits 16..19.
                        case MemoryRegister.tRTP_B:
                            WriteMRC(uiChannelAddress_B, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.BANK_TRTP_OFFSET, PhysicalMemoryHaswell.BANK_TRTP_MASK);
                            break;
                        // Channel B's RANKA word at byte 4, bits 4..11.
                        case MemoryRegister.tFAW_B:
                            WriteMRC(uiChannelAddress_B + 1 * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.RANKA_FAW_OFFSET, PhysicalMemoryHaswell.RANKA_FAW_MASK);
                            break;
                        // Channel B's byte 16, bits 1..3.
                        case MemoryRegister.CMD_B:
                            WriteMRC(uiChannelAddress_B + PhysicalMemoryHaswell.CMD_RATE * 4, (UInt32)pMemoryTimingConfigData.CurrentValue, PhysicalMemoryHaswell.CMD_RATE_CMD_RATE_OFFSET, PhysicalMemoryHaswell.CMD_RATE_CMD_RATE_MASK);
                            break;


                        // 9 * 4 = 36 bytes. Adding 42 reverses the read side: -15 is written as 27
                        // and 15 as 57, inside the 6-bit field. The four RTL cases target the same
                        // register, each with its own offset and mask.
                        case MemoryRegister.RTL_R0D0_A:
                            WriteMRC(uiChannelAddress_A + 9 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue+42), 0, 0x0000003F);
                            break;
                        // Bits 8..13 of word 9; e.g. CurrentValue -12 is written as 30.
                        case MemoryRegister.RTL_R1D0_A:
                            WriteMRC(uiChannelAddress_A + 9 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 42), 8, 0x00003F00);
                            break;
                        // Bits 16..21 of word 9, value plus 42.
                        case MemoryRegister.RTL_R0D1_A:
                            WriteMRC(uiChannelAddress_A + 9 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 42), 16, 0x003F0000);
                            break;
                        // Bits 24..29 of word 9, value plus 42.
                        case MemoryRegister.RTL_R1D1_A:
                            WriteMRC(uiChannelAddress_A + 9 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 42), 24, 0x3F000000);
                            break;


                        // 10 * 4 = 40 bytes. Adding 4 reverses the read side: -3 is written as 1
                        // and 3 as 7, inside the 4-bit field.
                        case MemoryRegister.IOL_R0D0_A:
                            WriteMRC(uiChannelAddress_A + 10 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 4), 0, 0x0000000F);
                            break;
                        // Bits 4..7 of word 10, value plus 4.
                        case MemoryRegister.IOL_R1D0_A:
                            WriteMRC(uiChannelAddress_A + 10 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 4), 4, 0x000000F0);
                            break;
                        // Bits 8..11 of word 10, value plus 4.
                        case MemoryRegister.IOL_R0D1_A:
                            WriteMRC(uiChannelAddress_A + 10 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 4), 8, 0x00000F00);
                            break;
                        // Bits 12..15 of word 10, value plus 4.
                        case MemoryRegister.IOL_R1D1_A:
                            WriteMRC(uiChannelAddress_A + 10 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 4), 12, 0x0000F000);
                            break;


                        // Writes CurrentValue minus 1 into bits 0..15 of word 166; e.g. 800 is
                        // written as 799.
                        case MemoryRegister.REFI_A:
                            WriteMRC(uiChannelAddress_A + PhysicalMemoryHaswell.RFTP * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), 0, 0x0000FFFF);
                            break;
                        // Bits 25..31 of word 166 receive CurrentValue minus 1; e.g. 127 is
                        // written as 126.
                        case MemoryRegister.REFIX9_A:
                            WriteMRC(uiChannelAddress_A + PhysicalMemoryHaswell.RFTP * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), 25, 0xFE000000);
                            break;

                        // Subtracting 1 reverses the read side's +1: 1 is written as 0 and 2 as 1
                        // into bit 29 of RANKA (byte 4). No range check is made here; a
                        // CurrentValue of 0 gives -1, which the unchecked cast turns into
                        // 0xFFFFFFFF before WriteMRC sees it.
                        case MemoryRegister.TPMode_A:
                            WriteMRC(uiChannelAddress_A + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKA_TPMODE_OFFSET, PhysicalMemoryHaswell.RANKA_TPMODE_MASK);
                            break;
                        // RANKA bits 12..14, value minus 1; e.g. 4 is written as 3.
                        case MemoryRegister.RRSR_A:
                            WriteMRC(uiChannelAddress_A + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKA_RRSR_OFFSET, PhysicalMemoryHaswell.RANKA_RRSR_MASK);
                            break;
                        // RANKA bits 15..18, value minus 1; 16 is written as 15, the 4-bit
                        // maximum.
                        case MemoryRegister.RRDR_A:
                            WriteMRC(uiChannelAddress_A + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKA_RRDR_OFFSET, PhysicalMemoryHaswell.RANKA_RRDR_MASK);
                            break;
                        // RANKA bits 19..22, value minus 1.
                        case MemoryRegister.RRDD_A:
                            WriteMRC(uiChannelAddress_A + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKA_RRDD_OFFSET, PhysicalMemoryHaswell.RANKA_RRDD_MASK);
                            break;
                        case MemoryRegister.RWSR_A:
                            // 3 is the RANKC register index; WriteMRC takes a byte address, so it is times 4.
                            WriteMRC(uiChannelAddress_A + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKC_RWSR_OFFSET, PhysicalMemoryHaswell.RANKC_RWSR_MASK);
                            break;
                        // RANKC bits 19..23, value minus 1; 32 becomes 31, the 5-bit maximum.
                        case MemoryRegister.RWDR_A:
                            WriteMRC(uiChannelAddress_A + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKC_RWDR_OFFSET, PhysicalMemoryHaswell.RANKC_RWDR_MASK);
                            break;
                        // RANKC bits 24..28, value minus 1.
                        case MemoryRegister.RWDD_A:
                            WriteMRC(uiChannelAddress_A + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKC_RWDD_OFFSET, PhysicalMemoryHaswell.RANKC_RWDD_MASK);
                            break;
                        case MemoryRegister.WRSR_A:
                            // 2 is the RANKB register index; WriteMRC takes a byte address, so it is times 4.
                            WriteMRC(uiChannelAddress_A + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKB_WRSR_OFFSET, PhysicalMemoryHaswell.RANKB_WRSR_MASK);
                            break;
                        // RANKB bits 6..9, value minus 1.
                        case MemoryRegister.WRDR_A:
                            WriteMRC(uiChannelAddress_A + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKB_WRDR_OFFSET, PhysicalMemoryHaswell.RANKB_WRDR_MASK);
                            break;
                        // RANKB bits 10..13, value minus 1.
                        case MemoryRegister.WRDD_A:
                            WriteMRC(uiChannelAddress_A + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKB_WRDD_OFFSET, PhysicalMemoryHaswell.RANKB_WRDD_MASK);
                            break;
                        // RANKB bits 14..16, value minus 1.
                        case MemoryRegister.WWSR_A:
                            WriteMRC(uiChannelAddress_A + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKB_WWSR_OFFSET, PhysicalMemoryHaswell.RANKB_WWSR_MASK);
                            break;
                        // RANKB bits 17..20, value minus 1.
                        case MemoryRegister.WWDR_A:
                            WriteMRC(uiChannelAddress_A + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKB_WWDR_OFFSET, PhysicalMemoryHaswell.RANKB_WWDR_MASK);
                            break;
                        // RANKB bits 21..24, value minus 1.
                        case MemoryRegister.WWDD_A:
                            WriteMRC(uiChannelAddress_A + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKB_WWDD_OFFSET, PhysicalMemoryHaswell.RANKB_WWDD_MASK);
                            break;
                        case MemoryRegister.CPDED_A:
                            // 5 is the RANKD register index; WriteMRC takes a byte address, so it is times 4.
                            // CPDED occupies bits 10..11, beside the tCL and tWL fields.
                            WriteMRC(uiChannelAddress_A + 5 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKD_CPDED_OFFSET, PhysicalMemoryHaswell.RANKD_CPDED_MASK);
                            break;
                        // RANKD at byte 20, bits 12..13, value minus 1; 4 becomes 3, the 2-bit
                        // maximum.
                        case MemoryRegister.PRPDEN_A:
                            WriteMRC(uiChannelAddress_A + 5 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKD_PRPDEN_OFFSET, PhysicalMemoryHaswell.RANKD_PRPDEN_MASK);
                            break;
                        case MemoryRegister.RDPDEN_A:
                            // RDPDEN is written to RANKA (index 1), where the read side finds it.
                            WriteMRC(uiChannelAddress_A + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKA_RDPDEN_OFFSET, PhysicalMemoryHaswell.RANKA_RDPDEN_MASK);
                            break;
                        // RANKB bits 25..30, value minus 1; 64 becomes 63, filling the six bits.
                        case MemoryRegister.WRPDEN_A:
                            WriteMRC(uiChannelAddress_A + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKB_WRPDEN_OFFSET, PhysicalMemoryHaswell.RANKB_WRPDEN_MASK);
                            break;
                        // RANKC bits 0..5, value minus 1.
                        case MemoryRegister.XPDLL_A:
                            WriteMRC(uiChannelAddress_A + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKC_XPDLL_OFFSET, PhysicalMemoryHaswell.RANKC_XPDLL_MASK);
                            break;
                        // RANKC bits 6..9, value minus 1.
                        case MemoryRegister.XP_A:
                            WriteMRC(uiChannelAddress_A + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKC_XP_OFFSET, PhysicalMemoryHaswell.RANKC_XP_MASK);
                            break;
                        // RANKC bits 10..13, value minus 1.
                        case MemoryRegister.TAONPD_A:
                            WriteMRC(uiChannelAddress_A + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKC_TAONPD_OFFSET, PhysicalMemoryHaswell.RANKC_TAONPD_MASK);
                            break;
                        // CKE goes to RANKA bits 0..3 at byte 4, value minus 1, where the read
                        // side takes it from.
                        case MemoryRegister.CKE_A:
                            WriteMRC(uiChannelAddress_A + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKA_TCKE_OFFSET, PhysicalMemoryHaswell.RANKA_TCKE_MASK);
                            break;
                        // RANKB bit 31, value minus 1, so 1 writes 0 and 2 writes 1.
                        case MemoryRegister.DECWR_A:
                            WriteMRC(uiChannelAddress_A + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), PhysicalMemoryHaswell.RANKB_DECWR_OFFSET, PhysicalMemoryHaswell.RANKB_DECWR_MASK);
                            break;


                        // Channel B's word 9 lies at A + 0x400 + 36; bits 0..5 receive
                        // CurrentValue plus 42.
                        case MemoryRegister.RTL_R0D0_B:
                            WriteMRC(uiChannelAddress_B + 9 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 42), 0, 0x0000003F);
                            break;
                        // Channel B's word 9 bits 8..13, plus 42.
                        case MemoryRegister.RTL_R1D0_B:
                            WriteMRC(uiChannelAddress_B + 9 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 42), 8, 0x00003F00);
                            break;
                        // Channel B's word 9 bits 16..21, plus 42.
                        case MemoryRegister.RTL_R0D1_B:
                            WriteMRC(uiChannelAddress_B + 9 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 42), 16, 0x003F0000);
                            break;
                        // Channel B's word 9 bits 24..29, plus 42.
                        case MemoryRegister.RTL_R1D1_B:
                            WriteMRC(uiChannelAddress_B + 9 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 42), 24, 0x3F000000);
                            break;


                        // Channel B's word 10 at A + 0x400 + 40; bits 0..3 receive CurrentValue
                        // plus 4.
                        case MemoryRegister.IOL_R0D0_B:
                            WriteMRC(uiChannelAddress_B + 10 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 4), 0, 0x0000000F);
                            break;
                        // Channel B's word 10 bits 4..7, plus 4.
                        case MemoryRegister.IOL_R1D0_B:
                            WriteMRC(uiChannelAddress_B + 10 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 4), 4, 0x000000F0);
                            break;
                        // Channel B's word 10 bits 8..11, plus 4.
                        case MemoryRegister.IOL_R0D1_B:
                            WriteMRC(uiChannelAddress_B + 10 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 4), 8, 0x00000F00);
                            break;
                        // Channel B's word 10 bits 12..15, plus 4.
                        case MemoryRegister.IOL_R1D1_B:
                            WriteMRC(uiChannelAddress_B + 10 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue + 4), 12, 0x0000F000);
                            break;


                        // Channel B's word 166 bits 0..15, CurrentValue minus 1.
                        case MemoryRegister.REFI_B:
                            WriteMRC(uiChannelAddress_B + PhysicalMemoryHaswell.RFTP * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue-1), 0, 0x0000FFFF);
                            break;
                        // Channel B's word 166 bits 25..31, CurrentValue minus 1.
                        case MemoryRegister.REFIX9_B:
                            WriteMRC(uiChannelAddress_B + PhysicalMemoryHaswell.RFTP * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), 25, 0xFE000000);
                            break;

                        // Channel B's RANKA bit 29, minus 1.
                        case MemoryRegister.TPMode_B:
                            WriteMRC(uiChannelAddress_B + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKA_TPMODE_OFFSET, PhysicalMemoryHaswell.RANKA_TPMODE_MASK);
                            break;
                        // Channel B's RANKA bits 12..14, minus 1.
                        case MemoryRegister.RRSR_B:
                            WriteMRC(uiChannelAddress_B + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKA_RRSR_OFFSET, PhysicalMemoryHaswell.RANKA_RRSR_MASK);
                            break;
                        // Channel B's RANKA bits 15..18, minus 1.
                        case MemoryRegister.RRDR_B:
                            WriteMRC(uiChannelAddress_B + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKA_RRDR_OFFSET, PhysicalMemoryHaswell.RANKA_RRDR_MASK);
                            break;
                        // Channel B's RANKA bits 19..22, minus 1.
                        case MemoryRegister.RRDD_B:
                            WriteMRC(uiChannelAddress_B + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKA_RRDD_OFFSET, PhysicalMemoryHaswell.RANKA_RRDD_MASK);
                            break;
                        // Channel B's RANKC at byte 12, bits 14..18, minus 1.
                        case MemoryRegister.RWSR_B:
                            WriteMRC(uiChannelAddress_B + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKC_RWSR_OFFSET, PhysicalMemoryHaswell.RANKC_RWSR_MASK);
                            break;
                        // Channel B's RANKC bits 19..23, minus 1.
                        case MemoryRegister.RWDR_B:
                            WriteMRC(uiChannelAddress_B + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKC_RWDR_OFFSET, PhysicalMemoryHaswell.RANKC_RWDR_MASK);
                            break;
                        // Channel B's RANKC bits 24..28, minus 1.
                        case MemoryRegister.RWDD_B:
                            WriteMRC(uiChannelAddress_B + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKC_RWDD_OFFSET, PhysicalMemoryHaswell.RANKC_RWDD_MASK);
                            break;
                        // Channel B's RANKB at byte 8, bits 0..5, minus 1.
                        case MemoryRegister.WRSR_B:
                            WriteMRC(uiChannelAddress_B + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKB_WRSR_OFFSET, PhysicalMemoryHaswell.RANKB_WRSR_MASK);
                            break;
                        // Channel B's RANKB bits 6..9, minus 1.
                        case MemoryRegister.WRDR_B:
                            WriteMRC(uiChannelAddress_B + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKB_WRDR_OFFSET, PhysicalMemoryHaswell.RANKB_WRDR_MASK);
                            break;
                        // Channel B's RANKB bits 10..13, minus 1.
                        case MemoryRegister.WRDD_B:
                            WriteMRC(uiChannelAddress_B + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKB_WRDD_OFFSET, PhysicalMemoryHaswell.RANKB_WRDD_MASK);
                            break;
                        // Channel B's RANKB bits 14..16, minus 1.
                        case MemoryRegister.WWSR_B:
                            WriteMRC(uiChannelAddress_B + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKB_WWSR_OFFSET, PhysicalMemoryHaswell.RANKB_WWSR_MASK);
                            break;
                        // Channel B's RANKB bits 17..20, minus 1.
                        case MemoryRegister.WWDR_B:
                            WriteMRC(uiChannelAddress_B + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKB_WWDR_OFFSET, PhysicalMemoryHaswell.RANKB_WWDR_MASK);
                            break;
                        // Channel B's RANKB bits 21..24, minus 1.
                        case MemoryRegister.WWDD_B:
                            WriteMRC(uiChannelAddress_B + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKB_WWDD_OFFSET, PhysicalMemoryHaswell.RANKB_WWDD_MASK);
                            break;
                        // Channel B's RANKD at byte 20, bits 10..11, minus 1.
                        case MemoryRegister.CPDED_B:
                            WriteMRC(uiChannelAddress_B + 5 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKD_CPDED_OFFSET, PhysicalMemoryHaswell.RANKD_CPDED_MASK);
                            break;
                        // Channel B's RANKD bits 12..13, minus 1.
                        case MemoryRegister.PRPDEN_B:
                            WriteMRC(uiChannelAddress_B + 5 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKD_PRPDEN_OFFSET, PhysicalMemoryHaswell.RANKD_PRPDEN_MASK);
                            break;
                        // Channel B's RDPDEN goes to RANKA (byte 4), bits 23..27, minus 1,
                        // mirroring channel A.
                        case MemoryRegister.RDPDEN_B:
                            WriteMRC(uiChannelAddress_B + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKA_RDPDEN_OFFSET, PhysicalMemoryHaswell.RANKA_RDPDEN_MASK);
                            break;
                        // Channel B's RANKB bits 25..30, minus 1.
                        case MemoryRegister.WRPDEN_B:
                            WriteMRC(uiChannelAddress_B + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKB_WRPDEN_OFFSET, PhysicalMemoryHaswell.RANKB_WRPDEN_MASK);
                            break;
                        // Channel B's RANKC bits 0..5, minus 1.
                        case MemoryRegister.XPDLL_B:
                            WriteMRC(uiChannelAddress_B + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKC_XPDLL_OFFSET, PhysicalMemoryHaswell.RANKC_XPDLL_MASK);
                            break;
                        // Channel B's RANKC bits 6..9, minus 1.
                        case MemoryRegister.XP_B:
                            WriteMRC(uiChannelAddress_B + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKC_XP_OFFSET, PhysicalMemoryHaswell.RANKC_XP_MASK);
                            break;
                        // Channel B's RANKC bits 10..13, minus 1.
                        case MemoryRegister.TAONPD_B:
                            WriteMRC(uiChannelAddress_B + 3 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKC_TAONPD_OFFSET, PhysicalMemoryHaswell.RANKC_TAONPD_MASK);
                            break;
                        // Channel B's RANKA bits 0..3, minus 1.
                        case MemoryRegister.CKE_B:
                            WriteMRC(uiChannelAddress_B + 1 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKA_TCKE_OFFSET, PhysicalMemoryHaswell.RANKA_TCKE_MASK);
                            break;
                        // Channel B's RANKB bit 31, minus 1; the last case in the switch.
                        case MemoryRegister.DECWR_B:
                            WriteMRC(uiChannelAddress_B + 2 * 4, (UInt32)(pMemoryTimingConfigData.CurrentValue - 1), PhysicalMemoryHaswell.RANKB_DECWR_OFFSET, PhysicalMemoryHaswell.RANKB_DECWR_MASK);
                            break;
                    }
                }
                #endregion
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace; writes already made before the failure
                // remain in place, since nothing here rolls them back.
                throw;
            }
        }
        #endregion        
    }
}
