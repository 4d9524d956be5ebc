/*
 * Reads the current DRAM timing fields of two memory-controller channels from memory-mapped
 * register rows and returns them as a flat list of read-only entries, extending the SandyBridge
 * implementation. GetTimingTable hands the caller's list to RetrieveTimingTable. That method maps
 * two 767-byte windows, ChannelAddress for channel A and ChannelAddress + 0x400 for channel B, and
 * reads 32-bit rows by index. For each field it passes the row word, the field offset and the
 * field mask to UpdateMRC, applies a fixed per-field adjustment and appends one
 * MemoryTimingConfigData per field and channel. SetTimingTable passes its list straight to
 * UpdateTimingTableEx, and both windows are unmapped in a finally block on normal and exceptional
 * exit alike.
 */
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// The private constants below describe the layout of each channel window: a row index for each
    /// 32-bit register word and an offset, width and mask for each field inside it.
    /// RetrieveTimingTable reads them, and the same row and field constants serve both channels, so
    /// a layout change made here applies to channel A and channel B together.
    /// </summary>
    internal class PhysicalMemoryHaswell : PhysicalMemorySandyBridge
    {
        #region Constants

        #region Channel 1: Bank

        /// <summary>
        /// This is a row index, not a byte offset. Rows are read through a UInt32 pointer, so index
        /// 0 is the first 32-bit word of each channel window. In every group each MASK equals a run
        /// of WIDTH ones shifted left by OFFSET; for example, tRP with width 5 and offset 5 gives
        /// 0x1F &lt;&lt; 5 = 0x3E0. The read code passes only OFFSET and MASK, so keep all three in
        /// step when editing any of them.
        /// </summary>
        private const uint BANK = 0;
        /// <summary>
        /// tRCD occupies bits 0..4 of the bank row, 0x1F &lt;&lt; 0 = 0x1F, so its raw value runs
        /// from 0 to 31. The entry shows that raw value with no adjustment.
        /// </summary>
        private const uint BANK_TRCD_OFFSET = 0;
        private const uint BANK_TRCD_WIDTH = 5;
        private const uint BANK_TRCD_MASK = 0x1F;
        private const uint BANK_TRCD_D4 = 6;
        /// <summary>
        /// tRP follows directly at bits 5..9. Its mask 0x3E0 does not overlap the tRCD mask 0x1F,
        /// so both fields come from the same word without interfering.
        /// </summary>
        private const uint BANK_TRP_OFFSET = 5;
        private const uint BANK_TRP_WIDTH = 5;
        private const uint BANK_TRP_MASK = 0x3E0;
        private const uint BANK_TRP_D4 = 6;
        /// <summary>
        /// tRAS is the widest bank field at six bits: 0x3F &lt;&lt; 10 = 0xFC00, which gives raw
        /// values 0..63. That top value matches the MaximumValue of 0x3F used for its entries.
        /// </summary>
        private const uint BANK_TRAS_OFFSET = 10;
        private const uint BANK_TRAS_WIDTH = 6;
        private const uint BANK_TRAS_MASK = 0xFC00;
        private const uint BANK_TRAS_D4 = 20;
        /// <summary>
        /// tRTP is four bits at 16..19, 0xF &lt;&lt; 16 = 0xF0000, which gives raw values 0..15.
        /// That matches the MaximumValue of 15 in its value range.
        /// </summary>
        private const uint BANK_TRTP_OFFSET = 16;
        private const uint BANK_TRTP_WIDTH = 4;
        private const uint BANK_TRTP_MASK = 0xF0000;
        private const uint BANK_TRTP_D4 = 4;
        /// <summary>
        /// tWTP is six bits at 20..25, 0x3F &lt;&lt; 20 = 0x3F00000, so raw values reach 63. Its
        /// entries declare a MaximumValue of 0x40, which is 64.
        /// </summary>
        private const uint BANK_TWTP_OFFSET = 20;
        private const uint BANK_TWTP_WIDTH = 6;
        private const uint BANK_TWTP_MASK = 0x3F00000;
        private const uint BANK_TWTP_D4 = 4;
        /// <summary>
        /// tRRD sits at bits 26..29, 0xF &lt;&lt; 26 = 0x3C000000. Bits 30 and 31 of the bank row
        /// are covered by no mask in this group.
        /// </summary>
        private const uint BANK_TRRD_OFFSET = 26;
        private const uint BANK_TRRD_WIDTH = 4;
        private const uint BANK_TRRD_MASK = 0x3C000000;
        private const uint BANK_TRRD_D4 = 4;

        #endregion

        #region Channel 1: Rank A

        /// <summary>
        /// Row index 1 lies at byte offset 4 in each window. This row packs eight fields from bit 0
        /// up to bit 31; bit 28 is the only bit that no mask in this group covers.
        /// </summary>
        private const uint RANKA = 1;
        private const uint RANKA_TCKE_OFFSET = 0;
        private const uint RANKA_TCKE_WIDTH = 4;
        private const uint RANKA_TCKE_MASK = 0xF;
        private const uint RANKA_TCKE_D4 = 3;
        /// <summary>
        /// The four-activate-window field is eight bits at 4..11, 0xFF &lt;&lt; 4 = 0xFF0, which
        /// gives raw values 0..255. tFAW entries show it unadjusted with a MaximumValue of 128.
        /// </summary>
        private const uint RANKA_FAW_OFFSET = 4;
        private const uint RANKA_FAW_WIDTH = 8;
        private const uint RANKA_FAW_MASK = 0xFF0;
        private const uint RANKA_FAW_D4 = 16;
        /// <summary>
        /// Three bits at 12..14, 0x7 &lt;&lt; 12 = 0x7000. The read code adds 1, so raw 0..7 is
        /// shown as 1..8.
        /// </summary>
        private const uint RANKA_RRSR_OFFSET = 12;
        private const uint RANKA_RRSR_WIDTH = 3;
        private const uint RANKA_RRSR_MASK = 0x7000;
        private const uint RANKA_RRSR_D4 = 4;
        /// <summary>
        /// Four bits at 15..18, 0xF &lt;&lt; 15 = 0x78000. Shown with +1, raw 0..15 becomes 1..16,
        /// which equals the MaximumValue of its entries.
        /// </summary>
        private const uint RANKA_RRDR_OFFSET = 15;
        private const uint RANKA_RRDR_WIDTH = 4;
        private const uint RANKA_RRDR_MASK = 0x78000;
        private const uint RANKA_RRDR_D4 = 4;
        /// <summary>
        /// Four bits at 19..22, 0xF &lt;&lt; 19 = 0x780000. Also shown with +1, as 1..16.
        /// </summary>
        private const uint RANKA_RRDD_OFFSET = 19;
        private const uint RANKA_RRDD_WIDTH = 4;
        private const uint RANKA_RRDD_MASK = 0x780000;
        private const uint RANKA_RRDD_D4 = 4;
        /// <summary>
        /// Five bits at 23..27, 0x1F &lt;&lt; 23 = 0xF800000. The +1 adjustment maps raw 0..31 to
        /// 1..32, matching the range maximum of 32.
        /// </summary>
        private const uint RANKA_RDPDEN_OFFSET = 23;
        private const uint RANKA_RDPDEN_WIDTH = 5;
        private const uint RANKA_RDPDEN_MASK = 0xF800000;
        private const uint RANKA_RDPDEN_D4 = 16;
        /// <summary>
        /// A single bit at 29. The read code adds 1, so a clear bit shows as 1 and a set bit as 2,
        /// exactly the 1..2 range given to the TPMODE entries.
        /// </summary>
        private const uint RANKA_TPMODE_OFFSET = 29;
        private const uint RANKA_TPMODE_WIDTH = 1;
        private const uint RANKA_TPMODE_MASK = 0x20000000;
        private const uint RANKA_TPMODE_D4 = 0;
        private const uint RANKA_CMD_STRETCH_OFFSET = 30;
        private const uint RANKA_CMD_STRETCH_WIDTH = 2;
        private const uint RANKA_CMD_STRETCH_MASK = 0xC0000000;
        private const uint RANKA_CMD_STRETCH_D4 = 2;

        #endregion

        #region Channel 1: Rank A (B)

        /// <summary>
        /// Row index 2 lies at byte offset 8. Its eight fields tile all 32 bits with no gap: 0..5,
        /// 6..9, 10..13, 14..16, 17..20, 21..24, 25..30 and 31.
        /// </summary>
        private const uint RANKB = 2;
        /// <summary>
        /// Six bits at 0..5, mask 0x3F. The read code shows it as raw + 1, so raw 0 appears as 1
        /// and raw 15 as 16.
        /// </summary>
        private const uint RANKB_WRSR_OFFSET = 0;
        private const uint RANKB_WRSR_WIDTH = 6;
        private const uint RANKB_WRSR_MASK = 0x3F;
        private const uint RANKB_WRSR_D4 = 5;
        private const uint RANKB_WRDR_OFFSET = 6;
        private const uint RANKB_WRDR_WIDTH = 4;
        private const uint RANKB_WRDR_MASK = 0x3C0;
        private const uint RANKB_WRDR_D4 = 5;
        private const uint RANKB_WRDD_OFFSET = 10;
        private const uint RANKB_WRDD_WIDTH = 4;
        private const uint RANKB_WRDD_MASK = 0x3C00;
        private const uint RANKB_WRDD_D4 = 5;
        /// <summary>
        /// Three bits at 14..16, 0x7 &lt;&lt; 14 = 0x1C000. The read code shows it as raw + 1, from
        /// 1 to 8.
        /// </summary>
        private const uint RANKB_WWSR_OFFSET = 14;
        private const uint RANKB_WWSR_WIDTH = 3;
        private const uint RANKB_WWSR_MASK = 0x1C000;
        private const uint RANKB_WWSR_D4 = 5;
        private const uint RANKB_WWDR_OFFSET = 17;
        private const uint RANKB_WWDR_WIDTH = 4;
        private const uint RANKB_WWDR_MASK = 0x1E0000;
        private const uint RANKB_WWDR_D4 = 5;
        private const uint RANKB_WWDD_OFFSET = 21;
        private const uint RANKB_WWDD_WIDTH = 4;
        private const uint RANKB_WWDD_MASK = 0x1E00000;
        private const uint RANKB_WWDD_D4 = 5;
        /// <summary>
        /// Six bits at 25..30, 0x3F &lt;&lt; 25 = 0x7E000000. With +1, raw 0..63 becomes 1..64,
        /// matching the MaximumValue of 64 on the TWRPDEN entries.
        /// </summary>
        private const uint RANKB_WRPDEN_OFFSET = 25;
        private const uint RANKB_WRPDEN_WIDTH = 6;
        private const uint RANKB_WRPDEN_MASK = 0x7E000000;
        private const uint RANKB_WRPDEN_D4 = 5;
        /// <summary>
        /// The top bit of the row. The mask 0x80000000 is above int.MaxValue, which is why all
        /// these constants are uint. The TDWR entries read this bit and show it as 1 or 2.
        /// </summary>
        private const uint RANKB_DECWR_OFFSET = 31;
        private const uint RANKB_DECWR_WIDTH = 1;
        private const uint RANKB_DECWR_MASK = 0x80000000;
        private const uint RANKB_DECWR_D4 = 0;

        #endregion

        #region Channel 1: Rank A (C)

        /// <summary>
        /// Row index 3 lies at byte offset 12. Its six fields use bits 0..28, and bits 29..31 are
        /// covered by no mask here.
        /// </summary>
        private const uint RANKC = 3;
        /// <summary>
        /// Six bits at 0..5. With +1, raw 0..63 becomes 1..64, matching the MaximumValue of 64 on
        /// the TXPDLL entries.
        /// </summary>
        private const uint RANKC_XPDLL_OFFSET = 0;
        private const uint RANKC_XPDLL_WIDTH = 6;
        private const uint RANKC_XPDLL_MASK = 0x3F;
        private const uint RANKC_XPDLL_D4 = 10;
        private const uint RANKC_XP_OFFSET = 6;
        private const uint RANKC_XP_WIDTH = 4;
        private const uint RANKC_XP_MASK = 0x3C0;
        private const uint RANKC_XP_D4 = 3;
        /// <summary>
        /// Four bits at 10..13, 0xF &lt;&lt; 10 = 0x3C00. With +1 it is shown as 1..16.
        /// </summary>
        private const uint RANKC_TAONPD_OFFSET = 10;
        private const uint RANKC_TAONPD_WIDTH = 4;
        private const uint RANKC_TAONPD_MASK = 0x3C00;
        private const uint RANKC_TAONPD_D4 = 9;
        /// <summary>
        /// Five bits at 14..18, 0x1F &lt;&lt; 14 = 0x7C000. With +1, raw 0..31 becomes 1..32,
        /// matching the range maximum of the TRWSR entries; the two fields that follow have the
        /// same width.
        /// </summary>
        private const uint RANKC_RWSR_OFFSET = 14;
        private const uint RANKC_RWSR_WIDTH = 5;
        private const uint RANKC_RWSR_MASK = 0x7C000;
        private const uint RANKC_RWSR_D4 = 5;
        private const uint RANKC_RWDR_OFFSET = 19;
        private const uint RANKC_RWDR_WIDTH = 5;
        private const uint RANKC_RWDR_MASK = 0xF80000;
        private const uint RANKC_RWDR_D4 = 5;
        private const uint RANKC_RWDD_OFFSET = 24;
        private const uint RANKC_RWDD_WIDTH = 5;
        private const uint RANKC_RWDD_MASK = 0x1F000000;
        private const uint RANKC_RWDD_D4 = 5;

        #endregion

        #region Channel 1: Command Rate

        /// <summary>
        /// Row index 4 lies at byte offset 16. Bit 0 is a one-bit flag and bits 1..3 hold a
        /// three-bit field, 0x7 &lt;&lt; 1 = 0xE. The TCR entries read only that three-bit field
        /// and show its raw value 0..7 unadjusted.
        /// </summary>
        private const uint CMD_RATE = 4;
        private const uint CMD_RATE_ENABLE_CMD_RATE_OFFSET = 0;
        private const uint CMD_RATE_ENABLE_CMD_RATE_WIDTH = 1;
        private const uint CMD_RATE_ENABLE_CMD_RATE_MASK = 0x1;
        private const uint CMD_RATE_ENABLE_CMD_RATE_D4 = 0;
        private const uint CMD_RATE_CMD_RATE_OFFSET = 1;
        private const uint CMD_RATE_CMD_RATE_WIDTH = 3;
        private const uint CMD_RATE_CMD_RATE_MASK = 0xE;
        private const uint CMD_RATE_CMD_RATE_D4 = 4;

        #endregion

        #region Channel 1: Rank B

        /// <summary>
        /// Row index 5 lies at byte offset 20, even though the region title says Rank B. The code
        /// names it RANKD and keeps four fields in bits 0..13: TCL, TWCL, CPDED and PRPDEN.
        /// </summary>
        private const uint RANKD = 5;
        private const uint RANKD_TCL_OFFSET = 0;
        private const uint RANKD_TCL_WIDTH = 5;
        private const uint RANKD_TCL_MASK = 0x1F;
        private const uint RANKD_TCL_D4 = 6;
        /// <summary>
        /// Five bits at 5..9, mask 0x3E0. Besides its own name, this field is also the source of
        /// the TRPab entries for both channels.
        /// </summary>
        private const uint RANKD_TWCL_OFFSET = 5;
        private const uint RANKD_TWCL_WIDTH = 5;
        private const uint RANKD_TWCL_MASK = 0x3E0;
        private const uint RANKD_TWCL_D4 = 6;
        /// <summary>
        /// Two bits at 10..11, 0x3 &lt;&lt; 10 = 0xC00. With +1, raw 0..3 becomes 1..4, matching
        /// the 1..4 range of the TCPDED entries; PRPDEN at bits 12..13 works the same way.
        /// </summary>
        private const uint RANKD_CPDED_OFFSET = 10;
        private const uint RANKD_CPDED_WIDTH = 2;
        private const uint RANKD_CPDED_MASK = 0xC00;
        private const uint RANKD_CPDED_D4 = 1;
        private const uint RANKD_PRPDEN_OFFSET = 12;
        private const uint RANKD_PRPDEN_WIDTH = 2;
        private const uint RANKD_PRPDEN_MASK = 0x3000;
        private const uint RANKD_PRPDEN_D4 = 1;

        #endregion

        #region Channel 1: Round Trip Latency Offsets

        /// <summary>
        /// Row index 9 lies at byte offset 36; rows 6 to 8 are not addressed by this class. Four
        /// six-bit fields each start on a byte boundary (bits 0, 8, 16 and 24), so the top two bits
        /// of every byte are outside the masks. The read code subtracts 42 from each of these
        /// fields.
        /// </summary>
        private const uint ROUND_TRIP_LATENCY = 9;
        private const uint RTL_R0D0_OFFSET = 0;
        private const uint RTL_R0D0_WIDTH = 6;
        private const uint RTL_R0D0_MASK = 0x3F;
        private const uint RTL_R0D0_D4 = 32;
        private const uint RTL_R1D0_OFFSET = 8;
        private const uint RTL_R1D0_WIDTH = 6;
        private const uint RTL_R1D0_MASK = 0x3F00;
        private const uint RTL_R1D0_D4 = 32;
        private const uint RTL_R0D1_OFFSET = 16;
        private const uint RTL_R0D1_WIDTH = 6;
        private const uint RTL_R0D1_MASK = 0x3F0000;
        private const uint RTL_R0D1_D4 = 32;
        private const uint RTL_R1D1_OFFSET = 24;
        private const uint RTL_R1D1_WIDTH = 6;
        private const uint RTL_R1D1_MASK = 0x3F000000;
        private const uint RTL_R1D1_D4 = 32;

        #endregion

        #region Channel 1: IO Latency Offsets

        /// <summary>
        /// Row index 10 lies at byte offset 40. Four four-bit nibbles fill the low 16 bits: 0xF,
        /// 0xF0, 0xF00 and 0xF000. The read code subtracts 4 from each nibble.
        /// </summary>
        private const uint IO_LATENCY = 10;
        private const uint IOL_R0D0_OFFSET = 0;
        private const uint IOL_R0D0_WIDTH = 4;
        private const uint IOL_R0D0_MASK = 0xF;
        private const uint IOL_R0D0_D4 = 0;
        private const uint IOL_R1D0_OFFSET = 4;
        private const uint IOL_R1D0_WIDTH = 4;
        private const uint IOL_R1D0_MASK = 0xF0;
        private const uint IOL_R1D0_D4 = 0;
        private const uint IOL_R0D1_OFFSET = 8;
        private const uint IOL_R0D1_WIDTH = 4;
        private const uint IOL_R0D1_MASK = 0xF00;
        private const uint IOL_R0D1_D4 = 0;
        private const uint IOL_R1D1_OFFSET = 12;
        private const uint IOL_R1D1_WIDTH = 4;
        private const uint IOL_R1D1_MASK = 0xF000;
        private const uint IOL_R1D1_D4 = 0;

        #endregion

        #region Channel 1: Refresh Config Setup

        /// <summary>
        /// Row index 166 lies at byte offset 664, so this word occupies bytes 664..667. It is the
        /// farthest row the read code touches, and it fits inside the 767-byte window that is
        /// mapped for each channel.
        /// </summary>
        private const uint RFTP = 166;
        private const uint RFTP_REFI_OFFSET = 0;
        private const uint RFTP_REFI_WIDTH = 22;
        /// <summary>
        /// The read code uses this mask, which covers bits 0..15. REFI is therefore read as
        /// 0..65535, and it sits directly below the RFC field, which starts at bit 16.
        /// </summary>
        private const uint RFTP_REFI_MASK = 0xFFFF;
        private const uint RFTP_REFI_D4 = 4100;
        /// <summary>
        /// Nine bits at 16..24, 0x1FF &lt;&lt; 16 = 0x1FF0000, which gives raw values 0..511. tRFC
        /// entries show it unadjusted and declare a MaximumValue of 512.
        /// </summary>
        private const uint RFTP_RFC_OFFSET = 16;
        private const uint RFTP_RFC_WIDTH = 9;
        private const uint RFTP_RFC_MASK = 0x1FF0000;
        private const uint RFTP_RFC_D4 = 180;
        /// <summary>
        /// Seven bits at 25..31, 0x7F &lt;&lt; 25 = 0xFE000000. Raw values 0..127 match the
        /// MaximumValue of 127 on the REFIX9 entries.
        /// </summary>
        private const uint RFTP_REFIX9_OFFSET = 25;
        private const uint RFTP_REFIX9_WIDTH = 7;
        private const uint RFTP_REFIX9_MASK = 0xFE000000;
        private const uint RFTP_REFIX9_D4 = 35;

        #endregion

        #endregion

        /// <summary>
        /// Adds no state of its own. ChannelAddress and UpdateMRC, used by the read path, are not
        /// declared in this class and come from the inheritance chain.
        /// </summary>
        public PhysicalMemoryHaswell() : base() { }

        /// <summary>
        /// Appends to the caller's list instead of replacing it. The list must already exist,
        /// because entries are added with Add and the reference is never reassigned despite ref.
        /// Calling this twice on the same list adds every entry twice.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // The list is passed through unchanged. All reading, mapping and unmapping happens
            // inside RetrieveTimingTable.
            RetrieveTimingTable(ref pMemoryTimingConfigDatas);
        }

        /// <summary>
        /// There is no write logic in this class. The caller's list goes unchanged to
        /// UpdateTimingTableEx, so which entries are applied, and how, is decided there.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UpdateTimingTableEx(ref pMemoryTimingConfigDatas);
        }

        /// <summary>
        /// Builds 90 entries, 45 per channel, in four blocks: four leading fields for A then B,
        /// nine more for A then B, and finally an extended set of 32 fields for A and then for B.
        /// It needs unsafe code because it dereferences raw pointers into the mapped windows. Every
        /// entry it adds has IsEditable set to false.
        /// </summary>
        private unsafe void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            UInt32 dwADDR = 0;

            // Both pointers start as IntPtr.Zero so that the finally block can tell which windows
            // were actually mapped and unmap only those.
            IntPtr pBaseAddressMMIORegisterCH0 = IntPtr.Zero;
            IntPtr pBaseAddressMMIORegisterCH1 = IntPtr.Zero;
            // Each channel window is 767 bytes. The farthest word read is row 166 at bytes
            // 664..667, and channel B starts 0x400 = 1024 bytes after channel A, so the two mapped
            // ranges do not overlap.
            UInt32 uiMapMemSize = 767;

            dwADDR = ChannelAddress;

            // A zero ChannelAddress throws here, before the try block. Nothing has been mapped at
            // that point and the caller's list is left untouched.
            if (dwADDR == 0)
                throw new InvalidOperationException();

            try
            {
                // After the zero check this condition always holds, because dwADDR is unsigned and
                // non-zero.
                if (dwADDR > 0)
                {
                    // Maps the channel A window. A result of IntPtr.Zero from MapMem is treated as
                    // failure and ends the method with an exception.
                    pBaseAddressMMIORegisterCH0 = NativeYccMethodWrapper.MapMem(dwADDR, uiMapMemSize);

                    if (pBaseAddressMMIORegisterCH0 == IntPtr.Zero)
                        throw new InvalidOperationException();

                    // Maps the channel B window 0x400 bytes above channel A, with the same size.
                    // If this mapping fails, the exception passes through the finally block, which
                    // still unmaps channel A. No entry has been added yet, because every Add call
                    // comes after both mappings.
                    pBaseAddressMMIORegisterCH1 = NativeYccMethodWrapper.MapMem(dwADDR + 0x400, uiMapMemSize);

                    if (pBaseAddressMMIORegisterCH1 == IntPtr.Zero)
                        throw new InvalidOperationException();

                    // Pointer arithmetic on UInt32* moves in 4-byte steps, so ptr + RANKD reads
                    // the word at byte 20 and ptr + RFTP reads the word at byte 664. Each *(ptr +
                    // row) is a separate 32-bit load, so a row is read again for every field taken
                    // from it.
                    UInt32* ptrMMIORegisterRow_CH0 = (UInt32*)pBaseAddressMMIORegisterCH0.ToPointer();
                    UInt32* ptrMMIORegisterRow_CH1 = (UInt32*)pBaseAddressMMIORegisterCH1.ToPointer();

                    //  channel 1: bank
                    MemoryTimingConfigData tCL = new MemoryTimingConfigData();
                    // Channel A comes from the CH0 pointer and channel B from the CH1 pointer
                    // throughout. TCL is bits 0..4 of the RANKD row, passed through UpdateMRC and
                    // cast to int with no adjustment.
                    tCL.Channel = MemoryChannel.ChannelA;
                    tCL.Register = MemoryTimingParameters.TCL;
                    // The hint text embeds the string form of Register. Later entries format the
                    // entry object itself instead, so their hint text depends on how
                    // MemoryTimingConfigData converts to a string.
                    tCL.Hint = String.Format("{0} displayed for this element in the user interface", tCL.Register);
                    tCL.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKD), RANKD_TCL_OFFSET, RANKD_TCL_MASK);
                    tCL.IsEditable = false;
                    // Each entry gets exactly one value range. Here it has step 1, BaseValue 5 and
                    // MaximumValue 15, while the register field itself can hold up to 31.
                    tCL.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X05,
                        Precision = 0x01
                    });
                    // Entries go straight into the caller's list one at a time. Nothing is rolled
                    // back, so if an exception occurs partway, the entries already added stay in
                    // the list.
                    pMemoryTimingConfigDatas.Add(tCL);

                    MemoryTimingConfigData tRCD = new MemoryTimingConfigData();
                    tRCD.Channel = MemoryChannel.ChannelA;
                    tRCD.Register = MemoryTimingParameters.TRCD;
                    tRCD.Hint = String.Format("{0} displayed for this element in the user interface", tRCD.Register);
                    // tRCD and the other bank-row fields all read row index 0 of the window and
                    // differ only in the offset and mask passed to UpdateMRC.
                    tRCD.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + BANK), BANK_TRCD_OFFSET, BANK_TRCD_MASK);
                    tRCD.IsEditable = false;
                    tRCD.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X04,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRCD);

                    MemoryTimingConfigData tRP = new MemoryTimingConfigData();
                    tRP.Channel = MemoryChannel.ChannelA;
                    tRP.Register = MemoryTimingParameters.TRP;
                    tRP.Hint = String.Format("{0} displayed for this element in the user interface", tRP.Register);
                    tRP.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + BANK), BANK_TRP_OFFSET, BANK_TRP_MASK);
                    tRP.IsEditable = false;
                    tRP.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X04,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRP);

                    MemoryTimingConfigData tRAS = new MemoryTimingConfigData();
                    tRAS.Channel = MemoryChannel.ChannelA;
                    tRAS.Register = MemoryTimingParameters.TRAS;
                    tRAS.Hint = String.Format("{0} displayed for this element in the user interface", tRAS.Register);
                    // tRAS is the six-bit field at bits 10..15. For example, a row word of
                    // 0x0000A000 holds 0x28 = 40 in those bits.
                    tRAS.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + BANK), BANK_TRAS_OFFSET, BANK_TRAS_MASK);
                    tRAS.IsEditable = false;
                    tRAS.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x3F,
                        BaseValue = 0X05,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRAS);

                    //  channel 2: bank
                    MemoryTimingConfigData tCL_B = new MemoryTimingConfigData();
                    // Channel B repeats the four leading fields with the same offsets, masks and
                    // ranges; only the base pointer changes to the second window.
                    tCL_B.Channel = MemoryChannel.ChannelB;
                    tCL_B.Register = MemoryTimingParameters.TCL;
                    tCL_B.Hint = String.Format("{0} displayed for this element in the user interface", tCL_B.Register);
                    tCL_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKD), RANKD_TCL_OFFSET, RANKD_TCL_MASK);
                    tCL_B.IsEditable = false;
                    tCL_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X05,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tCL_B);

                    MemoryTimingConfigData tRCD_B = new MemoryTimingConfigData();
                    tRCD_B.Channel = MemoryChannel.ChannelB;
                    tRCD_B.Register = MemoryTimingParameters.TRCD;
                    tRCD_B.Hint = String.Format("{0} displayed for this element in the user interface", tRCD_B.Register);
                    tRCD_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + BANK), BANK_TRCD_OFFSET, BANK_TRCD_MASK);
                    tRCD_B.IsEditable = false;
                    tRCD_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X04,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRCD_B);

                    MemoryTimingConfigData tRP_B = new MemoryTimingConfigData();
                    tRP_B.Channel = MemoryChannel.ChannelB;
                    tRP_B.Register = MemoryTimingParameters.TRP;
                    tRP_B.Hint = String.Format("{0} displayed for this element in the user interface", tRP_B.Register);
                    tRP_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + BANK), BANK_TRP_OFFSET, BANK_TRP_MASK);
                    tRP_B.IsEditable = false;
                    tRP_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X04,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRP_B);

                    MemoryTimingConfigData tRAS_B = new MemoryTimingConfigData();
                    tRAS_B.Channel = MemoryChannel.ChannelB;
                    tRAS_B.Register = MemoryTimingParameters.TRAS;
                    tRAS_B.Hint = String.Format("{0} displayed for this element in the user interface", tRAS_B.Register);
                    tRAS_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + BANK), BANK_TRAS_OFFSET, BANK_TRAS_MASK);
                    tRAS_B.IsEditable = false;
                    tRAS_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x3F,
                        BaseValue = 0X05,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRAS_B);

                    // The second block starts here: nine fields for channel A, then the same nine
                    // in the same order for channel B. tRRD is read from bits 26..29 of the bank
                    // row.
                    MemoryTimingConfigData tRRD = new MemoryTimingConfigData();
                    tRRD.Channel = MemoryChannel.ChannelA;
                    tRRD.Register = MemoryTimingParameters.TRRD;
                    tRRD.Hint = String.Format("{0} displayed for this element in the user interface", tRRD.Register);
                    tRRD.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + BANK), BANK_TRRD_OFFSET, BANK_TRRD_MASK);
                    tRRD.IsEditable = false;
                    tRRD.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X03,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRRD);

                    MemoryTimingConfigData tWTR = new MemoryTimingConfigData();
                    tWTR.Channel = MemoryChannel.ChannelA;
                    tWTR.Register = MemoryTimingParameters.TWTR;
                    tWTR.Hint = String.Format("{0} displayed for this element in the user interface", tWTR.Register);
                    // tWTR is not read from any register. It is always reported as 6, and tWR
                    // below is always reported as 12; the channel B block uses the same fixed
                    // numbers.
                    tWTR.CurrentValue = 6;
                    tWTR.IsEditable = false;
                    tWTR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X04,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tWTR);

                    MemoryTimingConfigData tWR = new MemoryTimingConfigData();
                    tWR.Channel = MemoryChannel.ChannelA;
                    tWR.Register = MemoryTimingParameters.TWR;
                    tWR.Hint = String.Format("{0} displayed for this element in the user interface", tWR.Register);
                    tWR.CurrentValue = 12;
                    tWR.IsEditable = false;
                    tWR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x1F,
                        BaseValue = 0x06,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tWR);

                    MemoryTimingConfigData tWTP = new MemoryTimingConfigData();
                    tWTP.Channel = MemoryChannel.ChannelA;
                    tWTP.Register = MemoryTimingParameters.TWTP;
                    tWTP.Hint = String.Format("{0} displayed for this element in the user interface", tWTP.Register);
                    // tWTP is the six-bit field at bits 20..25, with raw values 0..63, reported
                    // unadjusted. Its range runs up to 0x40 = 64.
                    tWTP.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + BANK), BANK_TWTP_OFFSET, BANK_TWTP_MASK);
                    tWTP.IsEditable = false;
                    tWTP.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x40,
                        BaseValue = 0X04,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tWTP);

                    MemoryTimingConfigData tRPab = new MemoryTimingConfigData();
                    tRPab.Channel = MemoryChannel.ChannelA;
                    tRPab.Register = MemoryTimingParameters.TRPab;
                    tRPab.Hint = String.Format("{0} displayed for this element in the user interface", tRPab.Register);
                    // The TRPab entry takes its value from the RANKD row at the TWCL offset and
                    // mask (bits 5..9), not from a field with its own name.
                    tRPab.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKD), RANKD_TWCL_OFFSET, RANKD_TWCL_MASK);
                    tRPab.IsEditable = false;
                    tRPab.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X05,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRPab);

                    MemoryTimingConfigData tRFC = new MemoryTimingConfigData();
                    tRFC.Channel = MemoryChannel.ChannelA;
                    tRFC.Register = MemoryTimingParameters.TRFC;
                    tRFC.Hint = String.Format("{0} displayed for this element in the user interface", tRFC.Register);
                    // tRFC reads the refresh row at index 166, bits 16..24, unadjusted. For
                    // example, a word with 0x0B4 in those bits reports 180.
                    tRFC.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RFTP), RFTP_RFC_OFFSET, RFTP_RFC_MASK);
                    tRFC.IsEditable = false;
                    tRFC.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 512,
                        BaseValue = 50,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRFC);

                    MemoryTimingConfigData TRTP = new MemoryTimingConfigData();
                    TRTP.Channel = MemoryChannel.ChannelA;
                    TRTP.Register = MemoryTimingParameters.TRTP;
                    TRTP.Hint = String.Format("{0} displayed for this element in the user interface", TRTP.Register);
                    // TRTP is the four-bit field at bits 16..19 of the bank row, so its raw range
                    // 0..15 matches the MaximumValue of 15.
                    TRTP.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + BANK), BANK_TRTP_OFFSET, BANK_TRTP_MASK);
                    TRTP.IsEditable = false;
                    TRTP.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0x01,
                        MaximumValue = 15,
                        BaseValue = 0x03,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(TRTP);

                    MemoryTimingConfigData tFAW = new MemoryTimingConfigData();
                    tFAW.Channel = MemoryChannel.ChannelA;
                    tFAW.Register = MemoryTimingParameters.TFAW;
                    tFAW.Hint = String.Format("{0} displayed for this element in the user interface", tFAW.Register);
                    // tFAW is the eight-bit field at bits 4..11 of row 1, reported unadjusted.
                    tFAW.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKA), RANKA_FAW_OFFSET, RANKA_FAW_MASK);
                    tFAW.IsEditable = false;
                    tFAW.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 128,
                        BaseValue = 0x05,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tFAW);

                    MemoryTimingConfigData tCR = new MemoryTimingConfigData();
                    tCR.Channel = MemoryChannel.ChannelA;
                    tCR.Register = MemoryTimingParameters.TCR;
                    tCR.Hint = String.Format("{0} displayed for this element in the user interface", tCR.Register);
                    // tCR reads the three-bit field at bits 1..3 of row 4. For example, a word of
                    // 0x4 holds 2 in those bits, so the entry reports 2; the enable flag in bit 0
                    // is not included.
                    tCR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + CMD_RATE), CMD_RATE_CMD_RATE_OFFSET, CMD_RATE_CMD_RATE_MASK);
                    tCR.IsEditable = false;
                    tCR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 4,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tCR);

                    MemoryTimingConfigData tRRD_B = new MemoryTimingConfigData();
                    tRRD_B.Channel = MemoryChannel.ChannelB;
                    tRRD_B.Register = MemoryTimingParameters.TRRD;
                    tRRD_B.Hint = String.Format("{0} displayed for this element in the user interface", tRRD_B.Register);
                    // Channel B's second block mirrors channel A's field by field, reading the
                    // same offsets and masks through the CH1 pointer.
                    tRRD_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + BANK), BANK_TRRD_OFFSET, BANK_TRRD_MASK);
                    tRRD_B.IsEditable = false;
                    tRRD_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X03,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRRD_B);

                    MemoryTimingConfigData tWTR_B = new MemoryTimingConfigData();
                    tWTR_B.Channel = MemoryChannel.ChannelB;
                    tWTR_B.Register = MemoryTimingParameters.TWTR;
                    tWTR_B.Hint = String.Format("{0} displayed for this element in the user interface", tWTR_B.Register);
                    // This is the fixed 6 again, not a register read, so channel B always reports
                    // the same tWTR as channel A.
                    tWTR_B.CurrentValue = 6;
                    tWTR_B.IsEditable = false;
                    tWTR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X04,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tWTR_B);

                    MemoryTimingConfigData tWR_B = new MemoryTimingConfigData();
                    tWR_B.Channel = MemoryChannel.ChannelB;
                    tWR_B.Register = MemoryTimingParameters.TWR;
                    tWR_B.Hint = String.Format("{0} displayed for this element in the user interface", tWR_B.Register);
                    // This is the fixed 12 again, independent of the mapped registers.
                    tWR_B.CurrentValue = 12;
                    tWR_B.IsEditable = false;
                    tWR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x1F,
                        BaseValue = 0x06,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tWR_B);

                    MemoryTimingConfigData tWTP_B = new MemoryTimingConfigData();
                    tWTP_B.Channel = MemoryChannel.ChannelB;
                    tWTP_B.Register = MemoryTimingParameters.TWTP;
                    tWTP_B.Hint = String.Format("{0} displayed for this element in the user interface", tWTP_B.Register);
                    tWTP_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + BANK), BANK_TWTP_OFFSET, BANK_TWTP_MASK);
                    tWTP_B.IsEditable = false;
                    tWTP_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x40,
                        BaseValue = 0X04,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tWTP_B);

                    MemoryTimingConfigData tRPab_B = new MemoryTimingConfigData();
                    tRPab_B.Channel = MemoryChannel.ChannelB;
                    tRPab_B.Register = MemoryTimingParameters.TRPab;
                    tRPab_B.Hint = String.Format("{0} displayed for this element in the user interface", tRPab_B.Register);
                    // As for channel A, the TRPab entry comes from the RANKD row's bits 5..9.
                    tRPab_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKD), RANKD_TWCL_OFFSET, RANKD_TWCL_MASK);
                    tRPab_B.IsEditable = false;
                    tRPab_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0X01,
                        MaximumValue = 0x0F,
                        BaseValue = 0X05,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(tRPab_B);

                    MemoryTimingConfigData tRFC_B = new MemoryTimingConfigData();
                    tRFC_B.Channel = MemoryChannel.ChannelB;
                    tRFC_B.Register = MemoryTimingParameters.TRFC;
                    tRFC_B.Hint = String.Format("{0} displayed for this element in the user interface", tRFC_B.Register);
                    // Reads bits 16..24 of row 166 in the channel B window, which lies at byte 664
                    // past ChannelAddress + 0x400.
                    tRFC_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RFTP), RFTP_RFC_OFFSET, RFTP_RFC_MASK);
                    tRFC_B.IsEditable = false;
                    tRFC_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 512,
                        BaseValue = 50,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRFC_B);

                    MemoryTimingConfigData TRTP_B = new MemoryTimingConfigData();
                    TRTP_B.Channel = MemoryChannel.ChannelB;
                    TRTP_B.Register = MemoryTimingParameters.TRTP;
                    TRTP_B.Hint = String.Format("{0} displayed for this element in the user interface", TRTP_B.Register);
                    TRTP_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + BANK), BANK_TRTP_OFFSET, BANK_TRTP_MASK);
                    TRTP_B.IsEditable = false;
                    TRTP_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 0x01,
                        MaximumValue = 15,
                        BaseValue = 0x03,
                        Precision = 0x01
                    });
                    pMemoryTimingConfigDatas.Add(TRTP_B);

                    MemoryTimingConfigData tFAW_B = new MemoryTimingConfigData();
                    tFAW_B.Channel = MemoryChannel.ChannelB;
                    tFAW_B.Register = MemoryTimingParameters.TFAW;
                    tFAW_B.Hint = String.Format("{0} displayed for this element in the user interface", tFAW_B.Register);
                    tFAW_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKA), RANKA_FAW_OFFSET, RANKA_FAW_MASK);
                    tFAW_B.IsEditable = false;
                    tFAW_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 128,
                        BaseValue = 0x05,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tFAW_B);

                    MemoryTimingConfigData tCR_B = new MemoryTimingConfigData();
                    tCR_B.Channel = MemoryChannel.ChannelB;
                    tCR_B.Register = MemoryTimingParameters.TCR;
                    tCR_B.Hint = String.Format("{0} displayed for this element in the user interface", tCR_B.Register);
                    tCR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + CMD_RATE), CMD_RATE_CMD_RATE_OFFSET, CMD_RATE_CMD_RATE_MASK);
                    tCR_B.IsEditable = false;
                    tCR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 4,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tCR_B);

                    //  CHANNEL A

                    MemoryTimingConfigData rtlR0D0 = new MemoryTimingConfigData();
                    // The extended channel A block starts here. Round-trip fields are reported as
                    // raw minus 42. The int cast binds before the subtraction, so raw values below
                    // 42 become negative instead of wrapping: raw 45 gives 3, raw 42 gives 0 and
                    // raw 30 gives -12.
                    rtlR0D0.Channel = MemoryChannel.ChannelA;
                    rtlR0D0.Register = MemoryTimingParameters.RTLR0D0;
                    rtlR0D0.Hint = String.Format("{0} displayed for this element in the user interface", rtlR0D0.Register);
                    rtlR0D0.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + ROUND_TRIP_LATENCY), RTL_R0D0_OFFSET, RTL_R0D0_MASK) - 42;
                    rtlR0D0.IsEditable = false;
                    // The range BaseValue of -15 and MaximumValue of 15 frame the signed value
                    // that the subtraction produces, whereas the six-bit field can produce
                    // anything from -42 to 21.
                    rtlR0D0.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = -15,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(rtlR0D0);

                    MemoryTimingConfigData rtlR1D0 = new MemoryTimingConfigData();
                    rtlR1D0.Channel = MemoryChannel.ChannelA;
                    rtlR1D0.Register = MemoryTimingParameters.RTLR1D0;
                    rtlR1D0.Hint = String.Format("{0} displayed for this element in the user interface", rtlR1D0.Register);
                    // This reads the same row 9 word again and takes the second byte's six bits,
                    // 0x3F << 8.
                    rtlR1D0.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + ROUND_TRIP_LATENCY), RTL_R1D0_OFFSET, RTL_R1D0_MASK) - 42;
                    rtlR1D0.IsEditable = false;
                    rtlR1D0.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = -15,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(rtlR1D0);

                    MemoryTimingConfigData rtlR0D1 = new MemoryTimingConfigData();
                    rtlR0D1.Channel = MemoryChannel.ChannelA;
                    rtlR0D1.Register = MemoryTimingParameters.RTLR0D1;
                    rtlR0D1.Hint = String.Format("{0} displayed for this element in the user interface", rtlR0D1.Register);
                    // The third byte of row 9: bits 16..21.
                    rtlR0D1.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + ROUND_TRIP_LATENCY), RTL_R0D1_OFFSET, RTL_R0D1_MASK) - 42;
                    rtlR0D1.IsEditable = false;
                    rtlR0D1.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = -15,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(rtlR0D1);

                    MemoryTimingConfigData rtlR1D1 = new MemoryTimingConfigData();
                    rtlR1D1.Channel = MemoryChannel.ChannelA;
                    rtlR1D1.Register = MemoryTimingParameters.RTLR1D1;
                    rtlR1D1.Hint = String.Format("{0} displayed for this element in the user interface", rtlR1D1.Register);
                    // The fourth byte of row 9: bits 24..29.
                    rtlR1D1.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + ROUND_TRIP_LATENCY), RTL_R1D1_OFFSET, RTL_R1D1_MASK) - 42;
                    rtlR1D1.IsEditable = false;
                    rtlR1D1.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = -15,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(rtlR1D1);

                    MemoryTimingConfigData iolR0D0 = new MemoryTimingConfigData();
                    iolR0D0.Channel = MemoryChannel.ChannelA;
                    iolR0D0.Register = MemoryTimingParameters.IOLR0D0;
                    iolR0D0.Hint = String.Format("{0} displayed for this element in the user interface", iolR0D0.Register);
                    // IO-latency nibbles are reported as raw minus 4, again after the int cast:
                    // raw 6 gives 2, raw 1 gives -3, and raw 0 gives -4.
                    iolR0D0.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + IO_LATENCY), IOL_R0D0_OFFSET, IOL_R0D0_MASK) - 4;
                    iolR0D0.IsEditable = false;
                    iolR0D0.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = -3,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(iolR0D0);

                    MemoryTimingConfigData iolR1D0 = new MemoryTimingConfigData();
                    iolR1D0.Channel = MemoryChannel.ChannelA;
                    iolR1D0.Register = MemoryTimingParameters.IOLR1D0;
                    iolR1D0.Hint = String.Format("{0} displayed for this element in the user interface", iolR1D0.Register);
                    // The second nibble of row 10, bits 4..7, with the same -4 shift.
                    iolR1D0.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + IO_LATENCY), IOL_R1D0_OFFSET, IOL_R1D0_MASK) - 4;
                    iolR1D0.IsEditable = false;
                    iolR1D0.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = -3,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(iolR1D0);

                    MemoryTimingConfigData iolR0D1 = new MemoryTimingConfigData();
                    iolR0D1.Channel = MemoryChannel.ChannelA;
                    iolR0D1.Register = MemoryTimingParameters.IOLR0D1;
                    iolR0D1.Hint = String.Format("{0} displayed for this element in the user interface", iolR0D1.Register);
                    iolR0D1.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + IO_LATENCY), IOL_R0D1_OFFSET, IOL_R0D1_MASK) - 4;
                    iolR0D1.IsEditable = false;
                    iolR0D1.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = -3,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(iolR0D1);

                    MemoryTimingConfigData iolR1D1 = new MemoryTimingConfigData();
                    iolR1D1.Channel = MemoryChannel.ChannelA;
                    iolR1D1.Register = MemoryTimingParameters.IOLR1D1;
                    iolR1D1.Hint = String.Format("{0} displayed for this element in the user interface", iolR1D1.Register);
                    // The fourth nibble of row 10, bits 12..15. It is the last of the offset
                    // fields for channel A.
                    iolR1D1.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + IO_LATENCY), IOL_R1D1_OFFSET, IOL_R1D1_MASK) - 4;
                    iolR1D1.IsEditable = false;
                    iolR1D1.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = -3,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(iolR1D1);

                    MemoryTimingConfigData REFI = new MemoryTimingConfigData();
                    REFI.Channel = MemoryChannel.ChannelA;
                    REFI.Register = MemoryTimingParameters.REFI;
                    // From here on, most hints format the entry object rather than its Register,
                    // so the text comes from that object's string form.
                    REFI.Hint = String.Format("{0} displayed for this element in the user interface", REFI);
                    // REFI is the low 16 bits of row 166, reported unadjusted. For example, 0x1004
                    // in those bits reports 4100.
                    REFI.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RFTP), RFTP_REFI_OFFSET, RFTP_REFI_MASK);
                    REFI.IsEditable = false;
                    REFI.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 30000,
                        BaseValue = 800,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(REFI);

                    MemoryTimingConfigData REFIX9 = new MemoryTimingConfigData();
                    REFIX9.Channel = MemoryChannel.ChannelA;
                    REFIX9.Register = MemoryTimingParameters.REFIX9;
                    REFIX9.Hint = String.Format("{0} displayed for this element in the user interface", REFIX9);
                    // REFIX9 is the top seven bits of row 166, reported unadjusted with raw range
                    // 0..127.
                    REFIX9.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RFTP), RFTP_REFIX9_OFFSET, RFTP_REFIX9_MASK);
                    REFIX9.IsEditable = false;
                    REFIX9.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 127,
                        BaseValue = 10,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(REFIX9);

                    MemoryTimingConfigData TPMODE = new MemoryTimingConfigData();
                    TPMODE.Channel = MemoryChannel.ChannelA;
                    TPMODE.Register = MemoryTimingParameters.TPMODE;
                    TPMODE.Hint = String.Format("{0} displayed for this element in the user interface", TPMODE);
                    // The +1 turns the single TPMODE bit into 1 or 2. A later write path would
                    // have to subtract 1 to restore the raw bit.
                    TPMODE.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKA), RANKA_TPMODE_OFFSET, RANKA_TPMODE_MASK) + 1;
                    TPMODE.IsEditable = false;
                    TPMODE.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 2,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TPMODE);

                    MemoryTimingConfigData tRRSR = new MemoryTimingConfigData();
                    tRRSR.Channel = MemoryChannel.ChannelA;
                    tRRSR.Register = MemoryTimingParameters.TRRSR;
                    tRRSR.Hint = String.Format("{0} displayed for this element in the user interface", tRRSR);
                    // tRRSR is raw + 1. For example, raw 3 in bits 12..14 reports 4.
                    tRRSR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKA), RANKA_RRSR_OFFSET, RANKA_RRSR_MASK) + 1;
                    tRRSR.IsEditable = false;
                    tRRSR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRRSR);

                    MemoryTimingConfigData tRRDR = new MemoryTimingConfigData();
                    tRRDR.Channel = MemoryChannel.ChannelA;
                    tRRDR.Register = MemoryTimingParameters.TRRDR;
                    tRRDR.Hint = String.Format("{0} displayed for this element in the user interface", tRRDR);
                    // tRRDR and tRRDD below are four-bit fields in row 1, each shown as raw + 1,
                    // from 1 to 16.
                    tRRDR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKA), RANKA_RRDR_OFFSET, RANKA_RRDR_MASK) + 1;
                    tRRDR.IsEditable = false;
                    tRRDR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRRDR);

                    MemoryTimingConfigData tRRDD = new MemoryTimingConfigData();
                    tRRDD.Channel = MemoryChannel.ChannelA;
                    tRRDD.Register = MemoryTimingParameters.TRRDD;
                    tRRDD.Hint = String.Format("{0} displayed for this element in the user interface", tRRDD);
                    tRRDD.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKA), RANKA_RRDD_OFFSET, RANKA_RRDD_MASK) + 1;
                    tRRDD.IsEditable = false;
                    tRRDD.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRRDD);

                    MemoryTimingConfigData tRWSR = new MemoryTimingConfigData();
                    tRWSR.Channel = MemoryChannel.ChannelA;
                    tRWSR.Register = MemoryTimingParameters.TRWSR;
                    tRWSR.Hint = String.Format("{0} displayed for this element in the user interface", tRWSR);
                    // The RANKC turnaround fields are five bits wide, so with +1 they report
                    // 1..32, matching their ranges.
                    tRWSR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKC), RANKC_RWSR_OFFSET, RANKC_RWSR_MASK) + 1;
                    tRWSR.IsEditable = false;
                    tRWSR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRWSR);

                    MemoryTimingConfigData tRWDR = new MemoryTimingConfigData();
                    tRWDR.Channel = MemoryChannel.ChannelA;
                    tRWDR.Register = MemoryTimingParameters.TRWDR;
                    tRWDR.Hint = String.Format("{0} displayed for this element in the user interface", tRWDR);
                    tRWDR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKC), RANKC_RWDR_OFFSET, RANKC_RWDR_MASK) + 1;
                    tRWDR.IsEditable = false;
                    tRWDR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRWDR);

                    MemoryTimingConfigData tRWDD = new MemoryTimingConfigData();
                    tRWDD.Channel = MemoryChannel.ChannelA;
                    tRWDD.Register = MemoryTimingParameters.TRWDD;
                    tRWDD.Hint = String.Format("{0} displayed for this element in the user interface", tRWDD);
                    tRWDD.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKC), RANKC_RWDD_OFFSET, RANKC_RWDD_MASK) + 1;
                    tRWDD.IsEditable = false;
                    tRWDD.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRWDD);

                    MemoryTimingConfigData tWRSR = new MemoryTimingConfigData();
                    tWRSR.Channel = MemoryChannel.ChannelA;
                    tWRSR.Register = MemoryTimingParameters.TWRSR;
                    tWRSR.Hint = String.Format("{0} displayed for this element in the user interface", tWRSR);
                    // tWRSR is the six-bit field at bits 0..5 of row 2, shown as raw + 1. For
                    // example, raw 7 reports 8.
                    tWRSR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKB), RANKB_WRSR_OFFSET, RANKB_WRSR_MASK) + 1;
                    tWRSR.IsEditable = false;
                    tWRSR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tWRSR);

                    MemoryTimingConfigData tWRDR = new MemoryTimingConfigData();
                    tWRDR.Channel = MemoryChannel.ChannelA;
                    tWRDR.Register = MemoryTimingParameters.TWRDR;
                    tWRDR.Hint = String.Format("{0} displayed for this element in the user interface", tWRDR);
                    tWRDR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKB), RANKB_WRDR_OFFSET, RANKB_WRDR_MASK) + 1;
                    tWRDR.IsEditable = false;
                    tWRDR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tWRDR);

                    MemoryTimingConfigData tWRDD = new MemoryTimingConfigData();
                    tWRDD.Channel = MemoryChannel.ChannelA;
                    tWRDD.Register = MemoryTimingParameters.TWRDD;
                    tWRDD.Hint = String.Format("{0} displayed for this element in the user interface", tWRDD);
                    tWRDD.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKB), RANKB_WRDD_OFFSET, RANKB_WRDD_MASK) + 1;
                    tWRDD.IsEditable = false;
                    tWRDD.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tWRDD);

                    MemoryTimingConfigData tWWSR = new MemoryTimingConfigData();
                    tWWSR.Channel = MemoryChannel.ChannelA;
                    tWWSR.Register = MemoryTimingParameters.TWWSR;
                    tWWSR.Hint = String.Format("{0} displayed for this element in the user interface", tWWSR);
                    // tWWSR is only three bits wide (14..16), so with +1 it reports at most 8.
                    tWWSR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKB), RANKB_WWSR_OFFSET, RANKB_WWSR_MASK) + 1;
                    tWWSR.IsEditable = false;
                    tWWSR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tWWSR);

                    MemoryTimingConfigData tWWDR = new MemoryTimingConfigData();
                    tWWDR.Channel = MemoryChannel.ChannelA;
                    tWWDR.Register = MemoryTimingParameters.TWWDR;
                    tWWDR.Hint = String.Format("{0} displayed for this element in the user interface", tWWDR);
                    tWWDR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKB), RANKB_WWDR_OFFSET, RANKB_WWDR_MASK) + 1;
                    tWWDR.IsEditable = false;
                    tWWDR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tWWDR);

                    MemoryTimingConfigData tWWDD = new MemoryTimingConfigData();
                    tWWDD.Channel = MemoryChannel.ChannelA;
                    tWWDD.Register = MemoryTimingParameters.TWWDD;
                    tWWDD.Hint = String.Format("{0} displayed for this element in the user interface", tWWDD);
                    tWWDD.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKB), RANKB_WWDD_OFFSET, RANKB_WWDD_MASK) + 1;
                    tWWDD.IsEditable = false;
                    tWWDD.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tWWDD);

                    MemoryTimingConfigData tCPDED = new MemoryTimingConfigData();
                    tCPDED.Channel = MemoryChannel.ChannelA;
                    tCPDED.Register = MemoryTimingParameters.TCPDED;
                    tCPDED.Hint = String.Format("{0} displayed for this element in the user interface", tWWDD);
                    // CPDED is bits 10..11 of row 5, shown as raw + 1 from 1 to 4.
                    tCPDED.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKD), RANKD_CPDED_OFFSET, RANKD_CPDED_MASK) + 1;
                    tCPDED.IsEditable = false;
                    tCPDED.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 4,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tCPDED);

                    MemoryTimingConfigData tPRPDEN = new MemoryTimingConfigData();
                    tPRPDEN.Channel = MemoryChannel.ChannelA;
                    tPRPDEN.Register = MemoryTimingParameters.TPRPDEN;
                    tPRPDEN.Hint = String.Format("{0} displayed for this element in the user interface", tPRPDEN);
                    // PRPDEN is bits 12..13 of row 5, shown as raw + 1 from 1 to 4, the same as
                    // CPDED.
                    tPRPDEN.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKD), RANKD_PRPDEN_OFFSET, RANKD_PRPDEN_MASK) + 1;
                    tPRPDEN.IsEditable = false;
                    tPRPDEN.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 4,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tPRPDEN);

                    MemoryTimingConfigData tRDPDEN = new MemoryTimingConfigData();
                    tRDPDEN.Channel = MemoryChannel.ChannelA;
                    tRDPDEN.Register = MemoryTimingParameters.TRDPDEN;
                    tRDPDEN.Hint = String.Format("{0} displayed for this element in the user interface", tRDPDEN);
                    // RDPDEN is bits 23..27 of row 1. With +1, raw 15 reports 16.
                    tRDPDEN.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKA), RANKA_RDPDEN_OFFSET, RANKA_RDPDEN_MASK) + 1;
                    tRDPDEN.IsEditable = false;
                    tRDPDEN.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRDPDEN);

                    MemoryTimingConfigData tWRPDEN = new MemoryTimingConfigData();
                    tWRPDEN.Channel = MemoryChannel.ChannelA;
                    tWRPDEN.Register = MemoryTimingParameters.TWRPDEN;
                    tWRPDEN.Hint = String.Format("{0} displayed for this element in the user interface", tWRPDEN);
                    // WRPDEN is bits 25..30 of row 2. With +1 it reports 1..64.
                    tWRPDEN.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKB), RANKB_WRPDEN_OFFSET, RANKB_WRPDEN_MASK) + 1;
                    tWRPDEN.IsEditable = false;
                    tWRPDEN.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 64,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tWRPDEN);

                    MemoryTimingConfigData TXPDLL = new MemoryTimingConfigData();
                    TXPDLL.Channel = MemoryChannel.ChannelA;
                    TXPDLL.Register = MemoryTimingParameters.TXPDLL;
                    TXPDLL.Hint = String.Format("{0} displayed for this element in the user interface", TXPDLL);
                    // XPDLL is bits 0..5 of row 3. With +1 it reports 1..64.
                    TXPDLL.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKC), RANKC_XPDLL_OFFSET, RANKC_XPDLL_MASK) + 1;
                    TXPDLL.IsEditable = false;
                    TXPDLL.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 64,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TXPDLL);

                    MemoryTimingConfigData tXP = new MemoryTimingConfigData();
                    tXP.Channel = MemoryChannel.ChannelA;
                    tXP.Register = MemoryTimingParameters.TXP;
                    tXP.Hint = String.Format("{0} displayed for this element in the user interface", tXP);
                    // XP is bits 6..9 of row 3. With +1 it reports 1..16.
                    tXP.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKC), RANKC_XP_OFFSET, RANKC_XP_MASK) + 1;
                    tXP.IsEditable = false;
                    tXP.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tXP);

                    MemoryTimingConfigData tAONPD = new MemoryTimingConfigData();
                    tAONPD.Channel = MemoryChannel.ChannelA;
                    tAONPD.Register = MemoryTimingParameters.TAONPD;
                    tAONPD.Hint = String.Format("{0} displayed for this element in the user interface", tAONPD);
                    // TAONPD is bits 10..13 of row 3. With +1 it reports 1..16.
                    tAONPD.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKC), RANKC_TAONPD_OFFSET, RANKC_TAONPD_MASK) + 1;
                    tAONPD.IsEditable = false;
                    tAONPD.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tAONPD);

                    MemoryTimingConfigData tCKE = new MemoryTimingConfigData();
                    tCKE.Channel = MemoryChannel.ChannelA;
                    tCKE.Register = MemoryTimingParameters.TCKE;
                    tCKE.Hint = String.Format("{0} displayed for this element in the user interface", tCKE);
                    // TCKE is bits 0..3 of row 1. With +1 it reports 1..16.
                    tCKE.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKA), RANKA_TCKE_OFFSET, RANKA_TCKE_MASK) + 1;
                    tCKE.IsEditable = false;
                    tCKE.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tCKE);

                    MemoryTimingConfigData TDWR = new MemoryTimingConfigData();
                    TDWR.Channel = MemoryChannel.ChannelA;
                    TDWR.Register = MemoryTimingParameters.TDWR;
                    TDWR.Hint = String.Format("{0} displayed for this element in the user interface", TDWR);
                    // TDWR takes the top bit of row 2 and reports 1 when the bit is clear and 2
                    // when it is set. This is the last channel A entry.
                    TDWR.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH0 + RANKB), RANKB_DECWR_OFFSET, RANKB_DECWR_MASK) + 1;
                    TDWR.IsEditable = false;
                    TDWR.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 2,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TDWR);

                    //  CHANNEL B

                    MemoryTimingConfigData rtlR0D0_B = new MemoryTimingConfigData();
                    // The extended channel B block begins. It repeats the channel A sequence in
                    // the same order through the CH1 pointer, with the same -42, -4 and +1
                    // adjustments.
                    rtlR0D0_B.Channel = MemoryChannel.ChannelB;
                    rtlR0D0_B.Register = MemoryTimingParameters.RTLR0D0;
                    rtlR0D0_B.Hint = String.Format("{0} displayed for this element in the user interface", rtlR0D0_B.Register);
                    // The same example holds for channel B: raw 42 in the low byte of row 9
                    // reports 0.
                    rtlR0D0_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + ROUND_TRIP_LATENCY), RTL_R0D0_OFFSET, RTL_R0D0_MASK) - 42;
                    rtlR0D0_B.IsEditable = false;
                    rtlR0D0_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = -15,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(rtlR0D0_B);

                    MemoryTimingConfigData rtlR1D0_B = new MemoryTimingConfigData();
                    rtlR1D0_B.Channel = MemoryChannel.ChannelB;
                    rtlR1D0_B.Register = MemoryTimingParameters.RTLR1D0;
                    rtlR1D0_B.Hint = String.Format("{0} displayed for this element in the user interface", rtlR1D0_B.Register);
                    rtlR1D0_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + ROUND_TRIP_LATENCY), RTL_R1D0_OFFSET, RTL_R1D0_MASK) - 42;
                    rtlR1D0_B.IsEditable = false;
                    rtlR1D0_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = -15,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(rtlR1D0_B);

                    MemoryTimingConfigData rtlR0D1_B = new MemoryTimingConfigData();
                    rtlR0D1_B.Channel = MemoryChannel.ChannelB;
                    rtlR0D1_B.Register = MemoryTimingParameters.RTLR0D1;
                    rtlR0D1_B.Hint = String.Format("{0} displayed for this element in the user interface", rtlR0D1_B.Register);
                    rtlR0D1_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + ROUND_TRIP_LATENCY), RTL_R0D1_OFFSET, RTL_R0D1_MASK) - 42;
                    rtlR0D1_B.IsEditable = false;
                    rtlR0D1_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = -15,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(rtlR0D1_B);

                    MemoryTimingConfigData rtlR1D1_B = new MemoryTimingConfigData();
                    rtlR1D1_B.Channel = MemoryChannel.ChannelB;
                    rtlR1D1_B.Register = MemoryTimingParameters.RTLR1D1;
                    rtlR1D1_B.Hint = String.Format("{0} displayed for this element in the user interface", rtlR1D1_B.Register);
                    rtlR1D1_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + ROUND_TRIP_LATENCY), RTL_R1D1_OFFSET, RTL_R1D1_MASK) - 42;
                    rtlR1D1_B.IsEditable = false;
                    rtlR1D1_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 15,
                        BaseValue = -15,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(rtlR1D1_B);

                    MemoryTimingConfigData iolR0D0_B = new MemoryTimingConfigData();
                    iolR0D0_B.Channel = MemoryChannel.ChannelB;
                    iolR0D0_B.Register = MemoryTimingParameters.IOLR0D0;
                    iolR0D0_B.Hint = String.Format("{0} displayed for this element in the user interface", iolR0D0_B.Register);
                    // The same -4 shift applies to the channel B nibbles: raw 4 reports 0.
                    iolR0D0_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + IO_LATENCY), IOL_R0D0_OFFSET, IOL_R0D0_MASK) - 4;
                    iolR0D0_B.IsEditable = false;
                    iolR0D0_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = -3,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(iolR0D0_B);

                    MemoryTimingConfigData iolR1D0_B = new MemoryTimingConfigData();
                    iolR1D0_B.Channel = MemoryChannel.ChannelB;
                    iolR1D0_B.Register = MemoryTimingParameters.IOLR1D0;
                    iolR1D0_B.Hint = String.Format("{0} displayed for this element in the user interface", iolR1D0_B.Register);
                    iolR1D0_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + IO_LATENCY), IOL_R1D0_OFFSET, IOL_R1D0_MASK) - 4;
                    iolR1D0_B.IsEditable = false;
                    iolR1D0_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = -3,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(iolR1D0_B);

                    MemoryTimingConfigData iolR0D1_B = new MemoryTimingConfigData();
                    iolR0D1_B.Channel = MemoryChannel.ChannelB;
                    iolR0D1_B.Register = MemoryTimingParameters.IOLR0D1;
                    iolR0D1_B.Hint = String.Format("{0} displayed for this element in the user interface", iolR0D1_B.Register);
                    iolR0D1_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + IO_LATENCY), IOL_R0D1_OFFSET, IOL_R0D1_MASK) - 4;
                    iolR0D1_B.IsEditable = false;
                    iolR0D1_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = -3,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(iolR0D1_B);

                    MemoryTimingConfigData iolR1D1_B = new MemoryTimingConfigData();
                    iolR1D1_B.Channel = MemoryChannel.ChannelB;
                    iolR1D1_B.Register = MemoryTimingParameters.IOLR1D1;
                    iolR1D1_B.Hint = String.Format("{0} displayed for this element in the user interface", iolR1D1_B.Register);
                    iolR1D1_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + IO_LATENCY), IOL_R1D1_OFFSET, IOL_R1D1_MASK) - 4;
                    iolR1D1_B.IsEditable = false;
                    iolR1D1_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 3,
                        BaseValue = -3,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(iolR1D1_B);

                    MemoryTimingConfigData REFI_B = new MemoryTimingConfigData();
                    REFI_B.Channel = MemoryChannel.ChannelB;
                    REFI_B.Register = MemoryTimingParameters.REFI;
                    REFI_B.Hint = String.Format("{0} displayed for this element in the user interface", REFI_B);
                    // REFI for channel B comes from the low 16 bits of the word at byte 664 of the
                    // second window.
                    REFI_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RFTP), RFTP_REFI_OFFSET, RFTP_REFI_MASK);
                    REFI_B.IsEditable = false;
                    REFI_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 30000,
                        BaseValue = 800,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(REFI_B);

                    MemoryTimingConfigData REFIX9_B = new MemoryTimingConfigData();
                    REFIX9_B.Channel = MemoryChannel.ChannelB;
                    REFIX9_B.Register = MemoryTimingParameters.REFIX9;
                    REFIX9_B.Hint = String.Format("{0} displayed for this element in the user interface", REFIX9_B);
                    REFIX9_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RFTP), RFTP_REFIX9_OFFSET, RFTP_REFIX9_MASK);
                    REFIX9_B.IsEditable = false;
                    REFIX9_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 127,
                        BaseValue = 10,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(REFIX9_B);

                    MemoryTimingConfigData TPMODE_B = new MemoryTimingConfigData();
                    TPMODE_B.Channel = MemoryChannel.ChannelB;
                    TPMODE_B.Register = MemoryTimingParameters.TPMODE;
                    TPMODE_B.Hint = String.Format("{0} displayed for this element in the user interface", TPMODE_B);
                    // TPMODE for channel B is bit 29 of row 1 in the second window, reported as 1
                    // or 2.
                    TPMODE_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKA), RANKA_TPMODE_OFFSET, RANKA_TPMODE_MASK) + 1;
                    TPMODE_B.IsEditable = false;
                    TPMODE_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 2,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TPMODE_B);

                    MemoryTimingConfigData tRRSR_B = new MemoryTimingConfigData();
                    tRRSR_B.Channel = MemoryChannel.ChannelB;
                    tRRSR_B.Register = MemoryTimingParameters.TRRSR;
                    tRRSR_B.Hint = String.Format("{0} displayed for this element in the user interface", tRRSR_B);
                    tRRSR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKA), RANKA_RRSR_OFFSET, RANKA_RRSR_MASK) + 1;
                    tRRSR_B.IsEditable = false;
                    tRRSR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRRSR_B);

                    MemoryTimingConfigData tRRDR_B = new MemoryTimingConfigData();
                    tRRDR_B.Channel = MemoryChannel.ChannelB;
                    tRRDR_B.Register = MemoryTimingParameters.TRRDR;
                    tRRDR_B.Hint = String.Format("{0} displayed for this element in the user interface", tRRDR_B);
                    tRRDR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKA), RANKA_RRDR_OFFSET, RANKA_RRDR_MASK) + 1;
                    tRRDR_B.IsEditable = false;
                    tRRDR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRRDR_B);

                    MemoryTimingConfigData tRRDD_B = new MemoryTimingConfigData();
                    tRRDD_B.Channel = MemoryChannel.ChannelB;
                    tRRDD_B.Register = MemoryTimingParameters.TRRDD;
                    tRRDD_B.Hint = String.Format("{0} displayed for this element in the user interface", tRRDD_B);
                    tRRDD_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKA), RANKA_RRDD_OFFSET, RANKA_RRDD_MASK) + 1;
                    tRRDD_B.IsEditable = false;
                    tRRDD_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRRDD_B);

                    MemoryTimingConfigData tRWSR_B = new MemoryTimingConfigData();
                    tRWSR_B.Channel = MemoryChannel.ChannelB;
                    tRWSR_B.Register = MemoryTimingParameters.TRWSR;
                    tRWSR_B.Hint = String.Format("{0} displayed for this element in the user interface", tRWSR_B);
                    // These channel B turnaround fields read row 3 of the second window and apply
                    // the same +1.
                    tRWSR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKC), RANKC_RWSR_OFFSET, RANKC_RWSR_MASK) + 1;
                    tRWSR_B.IsEditable = false;
                    tRWSR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRWSR_B);

                    MemoryTimingConfigData tRWDR_B = new MemoryTimingConfigData();
                    tRWDR_B.Channel = MemoryChannel.ChannelB;
                    tRWDR_B.Register = MemoryTimingParameters.TRWDR;
                    tRWDR_B.Hint = String.Format("{0} displayed for this element in the user interface", tRWDR_B);
                    tRWDR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKC), RANKC_RWDR_OFFSET, RANKC_RWDR_MASK) + 1;
                    tRWDR_B.IsEditable = false;
                    tRWDR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRWDR_B);

                    MemoryTimingConfigData tRWDD_B = new MemoryTimingConfigData();
                    tRWDD_B.Channel = MemoryChannel.ChannelB;
                    tRWDD_B.Register = MemoryTimingParameters.TRWDD;
                    tRWDD_B.Hint = String.Format("{0} displayed for this element in the user interface", tRWDD_B);
                    tRWDD_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKC), RANKC_RWDD_OFFSET, RANKC_RWDD_MASK) + 1;
                    tRWDD_B.IsEditable = false;
                    tRWDD_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRWDD_B);

                    MemoryTimingConfigData TWRSR_B = new MemoryTimingConfigData();
                    TWRSR_B.Channel = MemoryChannel.ChannelB;
                    TWRSR_B.Register = MemoryTimingParameters.TWRSR;
                    TWRSR_B.Hint = String.Format("{0} displayed for this element in the user interface", TWRSR_B);
                    // These channel B write-side fields read row 2 of the second window and apply
                    // the same +1.
                    TWRSR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKB), RANKB_WRSR_OFFSET, RANKB_WRSR_MASK) + 1;
                    TWRSR_B.IsEditable = false;
                    TWRSR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TWRSR_B);

                    MemoryTimingConfigData TWRDR_B = new MemoryTimingConfigData();
                    TWRDR_B.Channel = MemoryChannel.ChannelB;
                    TWRDR_B.Register = MemoryTimingParameters.TWRDR;
                    TWRDR_B.Hint = String.Format("{0} displayed for this element in the user interface", TWRDR_B);
                    TWRDR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKB), RANKB_WRDR_OFFSET, RANKB_WRDR_MASK) + 1;
                    TWRDR_B.IsEditable = false;
                    TWRDR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TWRDR_B);

                    MemoryTimingConfigData TWRDD_B = new MemoryTimingConfigData();
                    TWRDD_B.Channel = MemoryChannel.ChannelB;
                    TWRDD_B.Register = MemoryTimingParameters.TWRDD;
                    TWRDD_B.Hint = String.Format("{0} displayed for this element in the user interface", TWRDD_B);
                    TWRDD_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKB), RANKB_WRDD_OFFSET, RANKB_WRDD_MASK) + 1;
                    TWRDD_B.IsEditable = false;
                    TWRDD_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TWRDD_B);

                    MemoryTimingConfigData TWWSR_B = new MemoryTimingConfigData();
                    TWWSR_B.Channel = MemoryChannel.ChannelB;
                    TWWSR_B.Register = MemoryTimingParameters.TWWSR;
                    TWWSR_B.Hint = String.Format("{0} displayed for this element in the user interface", TWWSR_B);
                    TWWSR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKB), RANKB_WWSR_OFFSET, RANKB_WWSR_MASK) + 1;
                    TWWSR_B.IsEditable = false;
                    TWWSR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TWWSR_B);

                    MemoryTimingConfigData TWWDR_B = new MemoryTimingConfigData();
                    TWWDR_B.Channel = MemoryChannel.ChannelB;
                    TWWDR_B.Register = MemoryTimingParameters.TWWDR;
                    TWWDR_B.Hint = String.Format("{0} displayed for this element in the user interface", TWWDR_B);
                    TWWDR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKB), RANKB_WWDR_OFFSET, RANKB_WWDR_MASK) + 1;
                    TWWDR_B.IsEditable = false;
                    TWWDR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TWWDR_B);

                    MemoryTimingConfigData TWWDD_B = new MemoryTimingConfigData();
                    TWWDD_B.Channel = MemoryChannel.ChannelB;
                    TWWDD_B.Register = MemoryTimingParameters.TWWDD;
                    TWWDD_B.Hint = String.Format("{0} displayed for this element in the user interface", TWWDD_B);
                    TWWDD_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKB), RANKB_WWDD_OFFSET, RANKB_WWDD_MASK) + 1;
                    TWWDD_B.IsEditable = false;
                    TWWDD_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TWWDD_B);

                    MemoryTimingConfigData TCPDED_B = new MemoryTimingConfigData();
                    TCPDED_B.Channel = MemoryChannel.ChannelB;
                    TCPDED_B.Register = MemoryTimingParameters.TCPDED;
                    TCPDED_B.Hint = String.Format("{0} displayed for this element in the user interface", TWWDD_B);
                    // CPDED for channel B is bits 10..11 of the second window's row 5, reported as
                    // 1..4.
                    TCPDED_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKD), RANKD_CPDED_OFFSET, RANKD_CPDED_MASK) + 1;
                    TCPDED_B.IsEditable = false;
                    TCPDED_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 4,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TCPDED_B);

                    MemoryTimingConfigData tPRPDEN_B = new MemoryTimingConfigData();
                    tPRPDEN_B.Channel = MemoryChannel.ChannelB;
                    tPRPDEN_B.Register = MemoryTimingParameters.TPRPDEN;
                    tPRPDEN_B.Hint = String.Format("{0} displayed for this element in the user interface", tPRPDEN_B);
                    tPRPDEN_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKD), RANKD_PRPDEN_OFFSET, RANKD_PRPDEN_MASK) + 1;
                    tPRPDEN_B.IsEditable = false;
                    tPRPDEN_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 4,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tPRPDEN_B);

                    MemoryTimingConfigData tRDPDEN_B = new MemoryTimingConfigData();
                    tRDPDEN_B.Channel = MemoryChannel.ChannelB;
                    tRDPDEN_B.Register = MemoryTimingParameters.TRDPDEN;
                    tRDPDEN_B.Hint = String.Format("{0} displayed for this element in the user interface", tRDPDEN_B);
                    tRDPDEN_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKA), RANKA_RDPDEN_OFFSET, RANKA_RDPDEN_MASK) + 1;
                    tRDPDEN_B.IsEditable = false;
                    tRDPDEN_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 32,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tRDPDEN_B);

                    MemoryTimingConfigData tWRPDEN_B = new MemoryTimingConfigData();
                    tWRPDEN_B.Channel = MemoryChannel.ChannelB;
                    tWRPDEN_B.Register = MemoryTimingParameters.TWRPDEN;
                    tWRPDEN_B.Hint = String.Format("{0} displayed for this element in the user interface", tWRPDEN_B);
                    // WRPDEN for channel B is bits 25..30 of row 2, reported as 1..64.
                    tWRPDEN_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKB), RANKB_WRPDEN_OFFSET, RANKB_WRPDEN_MASK) + 1;
                    tWRPDEN_B.IsEditable = false;
                    tWRPDEN_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 64,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tWRPDEN_B);

                    MemoryTimingConfigData TXPDLL_B = new MemoryTimingConfigData();
                    TXPDLL_B.Channel = MemoryChannel.ChannelB;
                    TXPDLL_B.Register = MemoryTimingParameters.TXPDLL;
                    TXPDLL_B.Hint = String.Format("{0} displayed for this element in the user interface", TXPDLL_B);
                    TXPDLL_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKC), RANKC_XPDLL_OFFSET, RANKC_XPDLL_MASK) + 1;
                    TXPDLL_B.IsEditable = false;
                    TXPDLL_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 64,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TXPDLL_B);

                    MemoryTimingConfigData tXP_B = new MemoryTimingConfigData();
                    tXP_B.Channel = MemoryChannel.ChannelB;
                    tXP_B.Register = MemoryTimingParameters.TXP;
                    tXP_B.Hint = String.Format("{0} displayed for this element in the user interface", tXP_B);
                    tXP_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKC), RANKC_XP_OFFSET, RANKC_XP_MASK) + 1;
                    tXP_B.IsEditable = false;
                    tXP_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tXP_B);

                    MemoryTimingConfigData tAONPD_B = new MemoryTimingConfigData();
                    tAONPD_B.Channel = MemoryChannel.ChannelB;
                    tAONPD_B.Register = MemoryTimingParameters.TAONPD;
                    tAONPD_B.Hint = String.Format("{0} displayed for this element in the user interface", tAONPD_B);
                    tAONPD_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKC), RANKC_TAONPD_OFFSET, RANKC_TAONPD_MASK) + 1;
                    tAONPD_B.IsEditable = false;
                    tAONPD_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(tAONPD_B);

                    MemoryTimingConfigData TCKE_B = new MemoryTimingConfigData();
                    TCKE_B.Channel = MemoryChannel.ChannelB;
                    TCKE_B.Register = MemoryTimingParameters.TCKE;
                    TCKE_B.Hint = String.Format("{0} displayed for this element in the user interface", TCKE_B);
                    TCKE_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKA), RANKA_TCKE_OFFSET, RANKA_TCKE_MASK) + 1;
                    TCKE_B.IsEditable = false;
                    TCKE_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 16,
                        BaseValue = 1,
                        Precision = 1
                    });
                    pMemoryTimingConfigDatas.Add(TCKE_B);

                    MemoryTimingConfigData TDWR_B = new MemoryTimingConfigData();
                    TDWR_B.Channel = MemoryChannel.ChannelB;
                    TDWR_B.Register = MemoryTimingParameters.TDWR;
                    TDWR_B.Hint = String.Format("{0} displayed for this element in the user interface", TDWR_B);
                    // TDWR for channel B is the top bit of row 2 in the second window.
                    TDWR_B.CurrentValue = (int)UpdateMRC(*(ptrMMIORegisterRow_CH1 + RANKB), RANKB_DECWR_OFFSET, RANKB_DECWR_MASK) + 1;
                    TDWR_B.IsEditable = false;
                    TDWR_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 2,
                        BaseValue = 1,
                        Precision = 1
                    });
                    // This is the 90th and final Add; after it the method returns normally and
                    // both windows are unmapped in the finally block.
                    pMemoryTimingConfigDatas.Add(TDWR_B);
                }
            }
            catch
            {
                // Rethrows the same exception object with its stack trace intact. Cleanup does not
                // depend on this catch, because it happens in finally.
                throw;
            }
            finally
            {
                // Unmaps with the same size used for mapping. The check skips a window whose
                // mapping was never attempted or failed.
                if (pBaseAddressMMIORegisterCH0 != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(pBaseAddressMMIORegisterCH0, uiMapMemSize);

                // The channel B window is released second. It is still IntPtr.Zero, and so
                // skipped, when the method failed before or during its mapping.
                if (pBaseAddressMMIORegisterCH1 != IntPtr.Zero)
                    NativeYccMethodWrapper.UnMapMem(pBaseAddressMMIORegisterCH1, uiMapMemSize);
            }
        }
    }
}
