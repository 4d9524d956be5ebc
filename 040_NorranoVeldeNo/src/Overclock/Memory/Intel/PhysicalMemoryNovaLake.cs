/*
 * Reads and adjusts memory timing fields at run time through a processor overclocking mailbox, and
 * probes SMBus addresses to record which memory channels answer. The constructor runs the SMBus
 * scan, creates the mailbox and sends one test read whose reply sets bRealTimeAdjust, the flag
 * gating both table methods. When support was detected, GetTimingTable appends 26 entries, each
 * filled by MRC_Read, which sends a register index and cuts one bit field from the reply's 32-bit
 * data. SetTimingTable passes editable entries to MRC_Write, which reads the register back,
 * replaces only the masked field and sends the merged word per channel selector.
 */
namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Overrides the base class's GetTimingTable and SetTimingTable with mailbox-backed versions,
    /// and writes the inherited ChannelAddress when construction fails. The state the methods share
    /// is the mailbox object, created once in the constructor, and bRealTimeAdjust, set once there
    /// and read by RetrieveTimingTable and UpdateTimingTable. Every mailbox exchange in this class
    /// is a Write followed, after a sleep, by a Read on that one object, and the class adds no
    /// locking around the pair.
    /// </summary>
    class PhysicalMemoryNovalake : PhysicalMemorySandyBridge
    {
        #region Constants
        /// <summary>
        /// Mailbox.
        /// </summary>
        protected Norrano.VeldeNo.Processor.Intel.Mailbox.OverclockingMailbox m_overclockingMailboxManager;

        /// <summary>
        /// Command byte placed in bits 39:32 of a mailbox request to fetch one register's 32-bit
        /// data. Being a ulong constant, the shift by 32 does not wrap: 0x1E &lt;&lt; 32 gives
        /// 0x0000001E00000000. MRC_Read, the read-back half of both MRC_Write overloads and
        /// CheckRealTimeAdjustSupported all send it.
        /// </summary>
        private const ulong OVERCLOCKING_REALTIME_TIMING_READ = 0x1E;
        /// <summary>
        /// Command byte for storing a register's 32-bit data; it is sent only as the second request
        /// of MRC_Write, after a read-back with the 0x1E command has supplied the bits that must be
        /// preserved around the field.
        /// </summary>
        private const ulong OVERCLOCKING_REALTIME_TIMING_WRITE = 0x1F;

        /// <summary>
        /// Register index 0x00. Every register index in this block is shifted into bits 47:40 of a
        /// request, and the fields after it describe where each value sits inside that register's
        /// 32-bit data word: OFFSET is the lowest bit, WIDTH the bit count, MASK the field's bits
        /// in place.
        /// </summary>
        private const uint TC_RFP = 0x00;
        private const uint RFP_OREF_RI_OFFSET = 0;
        private const uint RFP_OREF_RI_WIDTH = 8;
        /// <summary>
        /// Masks are built as ((1 &lt;&lt; WIDTH) - 1) &lt;&lt; OFFSET; the first shift is done on
        /// a ulong so that even a 32-bit width cannot overflow, and the result is cast to uint
        /// before being moved up. Here width 8 at offset 0 gives 0xFF; RFP_REFRESH_HP_WM below
        /// gives 0xF &lt;&lt; 8 = 0xF00.
        /// </summary>
        private const uint RFP_OREF_RI_MASK = ((uint)((1UL << (int)RFP_OREF_RI_WIDTH) - 1) << (int)RFP_OREF_RI_OFFSET);
        /// <summary>
        /// The _D4 constants hold one value per field; those that RetrieveTimingTable names are
        /// what it shows when the mailbox returns zero for that field.
        /// </summary>
        private const uint RFP_OREF_RI_D4 = 0x0F;
        private const uint RFP_REFRESH_HP_WM_OFFSET = 8;
        private const uint RFP_REFRESH_HP_WM_WIDTH = 4;
        private const uint RFP_REFRESH_HP_WM_MASK = ((uint)((1UL << (int)RFP_REFRESH_HP_WM_WIDTH) - 1) << (int)RFP_REFRESH_HP_WM_OFFSET);
        private const uint RFP_REFRESH_HP_WM_D4 = 0x08;
        private const uint RFP_REFRESH_PANIC_WM_OFFSET = 12;
        private const uint RFP_REFRESH_PANIC_WM_WIDTH = 4;
        private const uint RFP_REFRESH_PANIC_WM_MASK = ((uint)((1UL << (int)RFP_REFRESH_PANIC_WM_WIDTH) - 1) << (int)RFP_REFRESH_PANIC_WM_OFFSET);
        private const uint RFP_REFRESH_PANIC_WM_D4 = 0x09;
        private const uint RFP_TREFIX9_OFFSET = 24;
        private const uint RFP_TREFIX9_WIDTH = 8;
        /// <summary>
        /// Width 8 at offset 24 gives 0xFF &lt;&lt; 24 = 0xFF000000, the top byte of the data word,
        /// so the RFP fields cover bits 15:0 and 31:24 and leave bits 23:16 to no field defined
        /// here.
        /// </summary>
        private const uint RFP_TREFIX9_MASK = ((uint)((1UL << (int)RFP_TREFIX9_WIDTH) - 1) << (int)RFP_TREFIX9_OFFSET);
        private const uint RFP_TREFIX9_D4 = 0x23;

        /// <summary>
        /// Register index 0x01, read and written for tREFI and tRFC. Its two fields share one data
        /// word: REFI takes bits 17:0 and RFC bits 30:18. For a reply whose data is 0x06001004,
        /// REFI is 0x06001004 &amp; 0x3FFFF = 0x1004 (4100) and RFC is (0x06001004 &amp;
        /// 0x7FFC0000) &gt;&gt; 18 = 0x180 (384).
        /// </summary>
        private const uint RFTP = 0x01;
        private const uint RFTP_REFI_OFFSET = 0;
        private const uint RFTP_REFI_WIDTH = 18;
        /// <summary>
        /// Mask 0x3FFFF; the tREFI range in RetrieveTimingTable stops at 262143, which is exactly
        /// this mask, so a value inside that range cannot spill into RFC when MRC_Write shifts it
        /// in.
        /// </summary>
        private const uint RFTP_REFI_MASK = ((uint)((1UL << (int)RFTP_REFI_WIDTH) - 1) << (int)RFTP_REFI_OFFSET);
        private const uint RFTP_REFI_D4 = 0x1004;
        private const uint RFTP_RFC_OFFSET = 18;
        private const uint RFTP_RFC_WIDTH = 13;
        /// <summary>
        /// Mask 0x1FFF &lt;&lt; 18 = 0x7FFC0000. Bit 31 is in neither RFTP field, so MRC_Write's
        /// read-modify-write carries it over from the read-back unchanged.
        /// </summary>
        private const uint RFTP_RFC_MASK = ((uint)((1UL << (int)RFTP_RFC_WIDTH) - 1) << (int)RFTP_RFC_OFFSET);
        private const uint RFTP_RFC_D4 = 0x180;

        /// <summary>
        /// Register index 0x02. XSDLL spans bits 12:0 (0x1FFF), ZQOPER bits 23:13 (0x7FF &lt;&lt;
        /// 13 = 0xFFE000) and MOD bits 30:24 (0x7F000000), each field starting where the previous
        /// one ends.
        /// </summary>
        private const uint SRFTP = 0x02;
        private const uint SRRFTP_XSDLL_OFFSET = 0;
        private const uint SRRFTP_XSDLL_WIDTH = 13;
        private const uint SRRFTP_XSDLL_MASK = ((uint)((1UL << (int)SRRFTP_XSDLL_WIDTH) - 1) << (int)SRRFTP_XSDLL_OFFSET);
        private const uint SRRFTP_XSDLL_D4 = 0x200;
        private const uint SRRFTP_ZQOPER_OFFSET = 13;
        private const uint SRRFTP_ZQOPER_WIDTH = 11;
        private const uint SRRFTP_ZQOPER_MASK = ((uint)((1UL << (int)SRRFTP_ZQOPER_WIDTH) - 1) << (int)SRRFTP_ZQOPER_OFFSET);
        private const uint SRRFTP_ZQOPER_D4 = 0x100;
        private const uint SRRFTP_MOD_OFFSET = 24;
        private const uint SRRFTP_MOD_WIDTH = 7;
        private const uint SRRFTP_MOD_MASK = ((uint)((1UL << (int)SRRFTP_MOD_WIDTH) - 1) << (int)SRRFTP_MOD_OFFSET);
        private const uint SRRFTP_MOD_D4 = 0x00;

        /// <summary>
        /// Register index 0x03. REF_INTERVAL uses bits 12:0 (mask 0x1FFF) and
        /// DISABLE_STOLEN_REFRESH is the single bit 13, giving mask 1 &lt;&lt; 13 = 0x2000.
        /// </summary>
        private const uint MC_REFRESH = 0x03;
        private const uint STAGGER_REF_INTERVAL_OFFSET = 0;
        private const uint STAGGER_REF_INTERVAL_WIDTH = 13;
        private const uint STAGGER_REF_INTERVAL_MASK = ((uint)((1UL << (int)STAGGER_REF_INTERVAL_WIDTH) - 1) << (int)STAGGER_REF_INTERVAL_OFFSET);
        private const uint STAGGER_REF_INTERVAL_D4 = 0x00;
        private const uint STAGGER_DISABLE_STOLEN_REFRESH_OFFSET = 13;
        private const uint STAGGER_DISABLE_STOLEN_REFRESH_WIDTH = 1;
        private const uint STAGGER_DISABLE_STOLEN_REFRESH_MASK = ((uint)((1UL << (int)STAGGER_DISABLE_STOLEN_REFRESH_WIDTH) - 1) << (int)STAGGER_DISABLE_STOLEN_REFRESH_OFFSET);
        private const uint STAGGER_DISABLE_STOLEN_REFRESH_D4 = 0x00;
        private const uint STAGGER_EN_REF_TYPE_DISPLAY_OFFSET = 14;
        private const uint STAGGER_EN_REF_TYPE_DISPLAY_WIDTH = 1;
        private const uint STAGGER_EN_REF_TYPE_DISPLAY_MASK = 0x400;
        private const uint STAGGER_EN_REF_TYPE_DISPLAY_D4 = 0x00;

        /// <summary>
        /// Register index 0x04. ZQCS_PERIOD spans bits 9:0 (0x3FF) and TZQCS bits 20:10 (0x7FF
        /// &lt;&lt; 10 = 0x1FFC00).
        /// </summary>
        private const uint TC_ZQCAL_L = 0x04;
        private const uint ZQCAL_ZQCS_PERIOD_OFFSET = 0;
        private const uint ZQCAL_ZQCS_PERIOD_WIDTH = 10;
        private const uint ZQCAL_ZQCS_PERIOD_MASK = ((uint)((1UL << (int)ZQCAL_ZQCS_PERIOD_WIDTH) - 1) << (int)ZQCAL_ZQCS_PERIOD_OFFSET);
        private const uint ZQCAL_ZQCS_PERIOD_D4 = 0x80;
        private const uint ZQCAL_TZQCS_OFFSET = 10;
        private const uint ZQCAL_TZQCS_WIDTH = 11;
        private const uint ZQCAL_TZQCS_MASK = ((uint)((1UL << (int)ZQCAL_TZQCS_WIDTH) - 1) << (int)ZQCAL_TZQCS_OFFSET);
        private const uint ZQCAL_TZQCS_D4 = 0x40;

        /// <summary>
        /// Register index 0x05 with a single field, TZQCAL, in bits 12:0 (mask 0x1FFF); the other
        /// 19 bits of the word belong to no field defined here.
        /// </summary>
        private const uint TC_ZQCAL_H = 0x05;
        private const uint ZQCAL_H_TZQCAL_OFFSET = 0;
        private const uint ZQCAL_H_TZQCAL_WIDTH = 13;
        private const uint ZQCAL_H_TZQCAL_MASK = ((uint)((1UL << (int)ZQCAL_H_TZQCAL_WIDTH) - 1) << (int)ZQCAL_H_TZQCAL_OFFSET);
        private const uint ZQCAL_H_TZQCAL_D4 = 0x320;

        /// <summary>
        /// Register index 0x06. TRP occupies bits 7:0 (0xFF) and is the one PRE_L field
        /// RetrieveTimingTable reads, as tRP; TRPab takes bits 12:8 (0x1F00), TRDPRE bits 19:13
        /// (0xFE000) and TPPD bits 23:20 (0xF00000).
        /// </summary>
        private const uint PRE_L = 0x06;
        private const uint PRE_TRP_OFFSET = 0;
        private const uint PRE_TRP_WIDTH = 8;
        private const uint PRE_TRP_MASK = ((uint)((1UL << (int)PRE_TRP_WIDTH) - 1) << (int)PRE_TRP_OFFSET);
        private const uint PRE_TRP_D4 = 0x28;
        private const uint PRE_TRPab_OFFSET = 8;
        private const uint PRE_TRPab_WIDTH = 5;
        private const uint PRE_TRPab_MASK = ((uint)((1UL << (int)PRE_TRPab_WIDTH) - 1) << (int)PRE_TRPab_OFFSET);
        private const uint PRE_TRPab_D4 = 0x00;
        private const uint PRE_TRDPRE_OFFSET = 13;
        private const uint PRE_TRDPRE_WIDTH = 7;
        private const uint PRE_TRDPRE_MASK = ((uint)((1UL << (int)PRE_TRDPRE_WIDTH) - 1) << (int)PRE_TRDPRE_OFFSET);
        private const uint PRE_TRDPRE_D4 = 0x06;
        private const uint PRE_TPPD_OFFSET = 20;
        private const uint PRE_TPPD_WIDTH = 4;
        private const uint PRE_TPPD_MASK = ((uint)((1UL << (int)PRE_TPPD_WIDTH) - 1) << (int)PRE_TPPD_OFFSET);
        private const uint PRE_TPPD_D4 = 0x04;

        /// <summary>
        /// Register index 0x07, source of two separate timings: TRAS in bits 18:10 (0x1FF &lt;&lt;
        /// 10 = 0x7FC00) for tMinRAS and TRCD in bits 26:19 (0xFF &lt;&lt; 19 = 0x7F80000) for
        /// tRCD, with TWRPRE in bits 9:0. Each timing is fetched with its own mailbox exchange even
        /// though both come from this one register.
        /// </summary>
        private const uint PRE_H = 0x07;
        private const uint PRE_H_TWRPRE_OFFSET = 0;
        private const uint PRE_H_TWRPRE_WIDTH = 10;
        private const uint PRE_H_TWRPRE_MASK = ((uint)((1UL << (int)PRE_H_TWRPRE_WIDTH) - 1) << (int)PRE_H_TWRPRE_OFFSET);
        private const uint PRE_H_TWRPRE_D4 = 0x18;
        private const uint PRE_H_TRAS_OFFSET = 10;
        private const uint PRE_H_TRAS_WIDTH = 9;
        private const uint PRE_H_TRAS_MASK = ((uint)((1UL << (int)PRE_H_TRAS_WIDTH) - 1) << (int)PRE_H_TRAS_OFFSET);
        private const uint PRE_H_TRAS_D4 = 0x4D;
        private const uint PRE_H_TRCD_OFFSET = 19;
        private const uint PRE_H_TRCD_WIDTH = 8;
        private const uint PRE_H_TRCD_MASK = ((uint)((1UL << (int)PRE_H_TRCD_WIDTH) - 1) << (int)PRE_H_TRCD_OFFSET);
        private const uint PRE_H_TRCD_D4 = 0x08;

        /// <summary>
        /// Register index 0x08 with FAW in bits 8:0 (0x1FF), TRRD_SG in bits 14:9 (0x7E00) and
        /// TRRD_DG in bits 21:15 (0x3F8000). Data 0x00020828 decodes as FAW 0x28 = 40, TRRD_SG
        /// 0x0800 &gt;&gt; 9 = 4 and TRRD_DG 0x20000 &gt;&gt; 15 = 4.
        /// </summary>
        private const uint ACT = 0x08;
        private const uint ACT_FAW_OFFSET = 0;
        private const uint ACT_FAW_WIDTH = 9;
        private const uint ACT_FAW_MASK = ((uint)((1UL << (int)ACT_FAW_WIDTH) - 1) << (int)ACT_FAW_OFFSET);
        private const uint ACT_FAW_D4 = 0x28;
        private const uint ACT_TRRD_SG_OFFSET = 9;
        private const uint ACT_TRRD_SG_WIDTH = 6;
        private const uint ACT_TRRD_SG_MASK = ((uint)((1UL << (int)ACT_TRRD_SG_WIDTH) - 1) << (int)ACT_TRRD_SG_OFFSET);
        private const uint ACT_TRRD_SG_D4 = 0x04;
        private const uint ACT_TRRD_DG_OFFSET = 15;
        private const uint ACT_TRRD_DG_WIDTH = 7;
        private const uint ACT_TRRD_DG_MASK = ((uint)((1UL << (int)ACT_TRRD_DG_WIDTH) - 1) << (int)ACT_TRRD_DG_OFFSET);
        private const uint ACT_TRRD_DG_D4 = 0x04;

        /// <summary>
        /// Register index 0x09 holding four fields. RRSG (bits 6:0) and RRDG (bits 14:8) are 7 bits
        /// wide, while RRDR and RRDD take whole bytes at bits 23:16 and 31:24. Bits 7 and 15 belong
        /// to no field, so a field write keeps whatever the read-back returned there.
        /// </summary>
        private const uint RDRD = 0x09;
        private const uint RDRD_RRSG_OFFSET = 0;
        private const uint RDRD_RRSG_WIDTH = 7;
        private const uint RDRD_RRSG_MASK = ((uint)((1UL << (int)RDRD_RRSG_WIDTH) - 1) << (int)RDRD_RRSG_OFFSET);
        private const uint RDRD_RRSG_D4 = 0x04;
        private const uint RDRD_RRDG_OFFSET = 8;
        private const uint RDRD_RRDG_WIDTH = 7;
        private const uint RDRD_RRDG_MASK = ((uint)((1UL << (int)RDRD_RRDG_WIDTH) - 1) << (int)RDRD_RRDG_OFFSET);
        private const uint RDRD_RRDG_D4 = 0x04;
        private const uint RDRD_RRDR_OFFSET = 16;
        private const uint RDRD_RRDR_WIDTH = 8;
        private const uint RDRD_RRDR_MASK = ((uint)((1UL << (int)RDRD_RRDR_WIDTH) - 1) << (int)RDRD_RRDR_OFFSET);
        private const uint RDRD_RRDR_D4 = 0x04;
        private const uint RDRD_RRDD_OFFSET = 24;
        private const uint RDRD_RRDD_WIDTH = 8;
        private const uint RDRD_RRDD_MASK = ((uint)((1UL << (int)RDRD_RRDD_WIDTH) - 1) << (int)RDRD_RRDD_OFFSET);
        private const uint RDRD_RRDD_D4 = 0x04;

        /// <summary>
        /// Register index 0x0A, four byte-wide fields at offsets 0, 8, 16 and 24, so the masks are
        /// 0xFF, 0xFF00, 0xFF0000 and 0xFF000000. Data 0x04040404 reads back as 4 for every one of
        /// them.
        /// </summary>
        private const uint RDWR = 0x0A;
        private const uint RDWR_RWSG_OFFSET = 0;
        private const uint RDWR_RWSG_WIDTH = 8;
        private const uint RDWR_RWSG_MASK = ((uint)((1UL << (int)RDWR_RWSG_WIDTH) - 1) << (int)RDWR_RWSG_OFFSET);
        private const uint RDWR_RWSG_D4 = 0x04;
        private const uint RDWR_RWDG_OFFSET = 8;
        private const uint RDWR_RWDG_WIDTH = 8;
        private const uint RDWR_RWDG_MASK = ((uint)((1UL << (int)RDWR_RWDG_WIDTH) - 1) << (int)RDWR_RWDG_OFFSET);
        private const uint RDWR_RWDG_D4 = 0x04;
        private const uint RDWR_RWDR_OFFSET = 16;
        private const uint RDWR_RWDR_WIDTH = 8;
        private const uint RDWR_RWDR_MASK = ((uint)((1UL << (int)RDWR_RWDR_WIDTH) - 1) << (int)RDWR_RWDR_OFFSET);
        private const uint RDWR_RWDR_D4 = 0x04;
        private const uint RDWR_RWDD_OFFSET = 24;
        private const uint RDWR_RWDD_WIDTH = 8;
        private const uint RDWR_RWDD_MASK = ((uint)((1UL << (int)RDWR_RWDD_WIDTH) - 1) << (int)RDWR_RWDD_OFFSET);
        private const uint RDWR_RWDD_D4 = 0x04;

        /// <summary>
        /// Register index 0x0B. WRSG spans bits 8:0 (0x1FF), WRDG bits 17:9 (0x1FF &lt;&lt; 9 =
        /// 0x3FE00) and WRDR bits 24:18 (0x7F &lt;&lt; 18 = 0x1FC0000).
        /// </summary>
        private const uint WRRD = 0x0B;
        private const uint WRRD_WRSG_OFFSET = 0;
        private const uint WRRD_WRSG_WIDTH = 9;
        private const uint WRRD_WRSG_MASK = ((uint)((1UL << (int)WRRD_WRSG_WIDTH) - 1) << (int)WRRD_WRSG_OFFSET);
        private const uint WRRD_WRSG_D4 = 0x04;
        private const uint WRRD_WRDG_OFFSET = 9;
        private const uint WRRD_WRDG_WIDTH = 9;
        private const uint WRRD_WRDG_MASK = ((uint)((1UL << (int)WRRD_WRDG_WIDTH) - 1) << (int)WRRD_WRDG_OFFSET);
        private const uint WRRD_WRDG_D4 = 0x04;
        private const uint WRRD_WRDR_OFFSET = 18;
        private const uint WRRD_WRDR_WIDTH = 7;
        private const uint WRRD_WRDR_MASK = ((uint)((1UL << (int)WRRD_WRDR_WIDTH) - 1) << (int)WRRD_WRDR_OFFSET);
        private const uint WRRD_WRDR_D4 = 0x04;
        private const uint WRRD_WRDD_OFFSET = 25;
        private const uint WRRD_WRDD_WIDTH = 8;
        private const uint WRRD_WRDD_MASK = ((uint)((1UL << (int)WRRD_WRDD_WIDTH) - 1) << (int)WRRD_WRDD_OFFSET);
        private const uint WRRD_WRDD_D4 = 0x04;

        /// <summary>
        /// Register index 0x0C, laid out like RDWR: four whole-byte fields with masks 0xFF, 0xFF00,
        /// 0xFF0000 and 0xFF000000.
        /// </summary>
        private const uint WRWR = 0x0C;
        private const uint WRWR_WWSG_OFFSET = 0;
        private const uint WRWR_WWSG_WIDTH = 8;
        private const uint WRWR_WWSG_MASK = ((uint)((1UL << (int)WRWR_WWSG_WIDTH) - 1) << (int)WRWR_WWSG_OFFSET);
        private const uint WRWR_WWSG_D4 = 0x04;
        private const uint WRWR_WWDG_OFFSET = 8;
        private const uint WRWR_WWDG_WIDTH = 8;
        private const uint WRWR_WWDG_MASK = ((uint)((1UL << (int)WRWR_WWDG_WIDTH) - 1) << (int)WRWR_WWDG_OFFSET);
        private const uint WRWR_WWDG_D4 = 0x04;
        private const uint WRWR_WWDR_OFFSET = 16;
        private const uint WRWR_WWDR_WIDTH = 8;
        private const uint WRWR_WWDR_MASK = ((uint)((1UL << (int)WRWR_WWDR_WIDTH) - 1) << (int)WRWR_WWDR_OFFSET);
        private const uint WRWR_WWDR_D4 = 0x04;
        private const uint WRWR_WWDD_OFFSET = 24;
        private const uint WRWR_WWDD_WIDTH = 8;
        private const uint WRWR_WWDD_MASK = ((uint)((1UL << (int)WRWR_WWDD_WIDTH) - 1) << (int)WRWR_WWDD_OFFSET);
        private const uint WRWR_WWDD_D4 = 0x04;

        /// <summary>
        /// Register index 0x0D with one byte each for fields R0 to R3; ROUNDTRIP_LATENCY_H at index
        /// 0x0E repeats the same byte layout for R4 to R7.
        /// </summary>
        private const uint ROUNDTRIP_LATENCY = 0x0D;
        private const uint RTL_R0_LATENCY_OFFSET = 0;
        private const uint RTL_R0_LATENCY_WIDTH = 8;
        private const uint RTL_R0_LATENCY_MASK = ((uint)((1UL << (int)RTL_R0_LATENCY_WIDTH) - 1) << (int)RTL_R0_LATENCY_OFFSET);
        private const uint RTL_R0_LATENCY_D4 = 0x19;
        private const uint RTL_R1_LATENCY_OFFSET = 8;
        private const uint RTL_R1_LATENCY_WIDTH = 8;
        private const uint RTL_R1_LATENCY_MASK = ((uint)((1UL << (int)RTL_R1_LATENCY_WIDTH) - 1) << (int)RTL_R1_LATENCY_OFFSET);
        private const uint RTL_R1_LATENCY_D4 = 0x19;
        private const uint RTL_R2_LATENCY_OFFSET = 16;
        private const uint RTL_R2_LATENCY_WIDTH = 8;
        private const uint RTL_R2_LATENCY_MASK = ((uint)((1UL << (int)RTL_R2_LATENCY_WIDTH) - 1) << (int)RTL_R2_LATENCY_OFFSET);
        private const uint RTL_R2_LATENCY_D4 = 0x19;
        private const uint RTL_R3_LATENCY_OFFSET = 24;
        private const uint RTL_R3_LATENCY_WIDTH = 8;
        private const uint RTL_R3_LATENCY_MASK = ((uint)((1UL << (int)RTL_R3_LATENCY_WIDTH) - 1) << (int)RTL_R3_LATENCY_OFFSET);
        private const uint RTL_R3_LATENCY_D4 = 0x19;

        private const uint ROUNDTRIP_LATENCY_H = 0x0E;
        private const uint RTL_H_R4_LATENCY_OFFSET = 0;
        private const uint RTL_H_R4_LATENCY_WIDTH = 8;
        private const uint RTL_H_R4_LATENCY_MASK = ((uint)((1UL << (int)RTL_H_R4_LATENCY_WIDTH) - 1) << (int)RTL_H_R4_LATENCY_OFFSET);
        private const uint RTL_H_R4_LATENCY_D4 = 0x19;
        private const uint RTL_H_R5_LATENCY_OFFSET = 8;
        private const uint RTL_H_R5_LATENCY_WIDTH = 8;
        private const uint RTL_H_R5_LATENCY_MASK = ((uint)((1UL << (int)RTL_H_R5_LATENCY_WIDTH) - 1) << (int)RTL_H_R5_LATENCY_OFFSET);
        private const uint RTL_H_R5_LATENCY_D4 = 0x19;
        private const uint RTL_H_R6_LATENCY_OFFSET = 16;
        private const uint RTL_H_R6_LATENCY_WIDTH = 8;
        private const uint RTL_H_R6_LATENCY_MASK = ((uint)((1UL << (int)RTL_H_R6_LATENCY_WIDTH) - 1) << (int)RTL_H_R6_LATENCY_OFFSET);
        private const uint RTL_H_R6_LATENCY_D4 = 0x19;
        private const uint RTL_H_R7_LATENCY_OFFSET = 24;
        private const uint RTL_H_R7_LATENCY_WIDTH = 8;
        private const uint RTL_H_R7_LATENCY_MASK = ((uint)((1UL << (int)RTL_H_R7_LATENCY_WIDTH) - 1) << (int)RTL_H_R7_LATENCY_OFFSET);
        private const uint RTL_H_R7_LATENCY_D4 = 0x19;

        /// <summary>
        /// Register index 0x0F. TCKE, XP and XPDLL are 7-bit fields stacked at bits 6:0, 13:7 and
        /// 20:14 (masks 0x7F, 0x3F80, 0x1FC000), and RDPDEN is 8 bits at 28:21 (0x1FE00000).
        /// RetrieveTimingTable reads only TCKE from here, as tCKE.
        /// </summary>
        private const uint PWRDN = 0x0F;
        private const uint PWRDN_TCKE_OFFSET = 0;
        private const uint PWRDN_TCKE_WIDTH = 7;
        private const uint PWRDN_TCKE_MASK = ((uint)((1UL << (int)PWRDN_TCKE_WIDTH) - 1) << (int)PWRDN_TCKE_OFFSET);
        private const uint PWRDN_TCKE_D4 = 0x12;
        private const uint PWRDN_XP_OFFSET = 7;
        private const uint PWRDN_XP_WIDTH = 7;
        private const uint PWRDN_XP_MASK = ((uint)((1UL << (int)PWRDN_XP_WIDTH) - 1) << (int)PWRDN_XP_OFFSET);
        private const uint PWRDN_XP_D4 = 0x04;
        private const uint PWRDN_XPDLL_OFFSET = 14;
        private const uint PWRDN_XPDLL_WIDTH = 7;
        private const uint PWRDN_XPDLL_MASK = ((uint)((1UL << (int)PWRDN_XPDLL_WIDTH) - 1) << (int)PWRDN_XPDLL_OFFSET);
        private const uint PWRDN_XPDLL_D4 = 0x04;
        private const uint PWRDN_RDPDEN_OFFSET = 21;
        private const uint PWRDN_RDPDEN_WIDTH = 8;
        private const uint PWRDN_RDPDEN_MASK = ((uint)((1UL << (int)PWRDN_RDPDEN_WIDTH) - 1) << (int)PWRDN_RDPDEN_OFFSET);
        private const uint PWRDN_RDPDEN_D4 = 0x04;

        /// <summary>
        /// Register index 0x10. Its five fields cover all 32 bits with no gap: WRPDEN 9:0, CSH
        /// 15:10, CSL 21:16, CA2CS 26:22 and PRPDEN 31:27, the last giving mask 0x1F &lt;&lt; 27 =
        /// 0xF8000000.
        /// </summary>
        private const uint PWRDN_H = 0x10;
        private const uint PWRDN_H_WRPDEN_OFFSET = 0;
        private const uint PWRDN_H_WRPDEN_WIDTH = 10;
        private const uint PWRDN_H_WRPDEN_MASK = ((uint)((1UL << (int)PWRDN_H_WRPDEN_WIDTH) - 1) << (int)PWRDN_H_WRPDEN_OFFSET);
        private const uint PWRDN_H_WRPDEN_D4 = 0x04;
        private const uint PWRDN_H_CSH_OFFSET = 10;
        private const uint PWRDN_H_CSH_WIDTH = 6;
        private const uint PWRDN_H_CSH_MASK = ((uint)((1UL << (int)PWRDN_H_CSH_WIDTH) - 1) << (int)PWRDN_H_CSH_OFFSET);
        private const uint PWRDN_H_CSH_D4 = 0x04;
        private const uint PWRDN_H_CSL_OFFSET = 16;
        private const uint PWRDN_H_CSL_WIDTH = 6;
        private const uint PWRDN_H_CSL_MASK = ((uint)((1UL << (int)PWRDN_H_CSL_WIDTH) - 1) << (int)PWRDN_H_CSL_OFFSET);
        private const uint PWRDN_H_CSL_D4 = 0x04;
        private const uint PWRDN_H_CA2CS_OFFSET = 22;
        private const uint PWRDN_H_CA2CS_WIDTH = 5;
        private const uint PWRDN_H_CA2CS_MASK = ((uint)((1UL << (int)PWRDN_H_CA2CS_WIDTH) - 1) << (int)PWRDN_H_CA2CS_OFFSET);
        private const uint PWRDN_H_CA2CS_D4 = 0x04;
        private const uint PWRDN_H_PRPDEN_OFFSET = 27;
        private const uint PWRDN_H_PRPDEN_WIDTH = 5;
        private const uint PWRDN_H_PRPDEN_MASK = ((uint)((1UL << (int)PWRDN_H_PRPDEN_WIDTH) - 1) << (int)PWRDN_H_PRPDEN_OFFSET);
        private const uint PWRDN_H_PRPDEN_D4 = 0x04;

        /// <summary>
        /// Register index 0x11. Four 4-bit fields fill bits 15:0, TCL takes bits 22:16 (0x7F0000)
        /// and TCWL bits 31:24 (0xFF000000). A data word of 0x06280000 yields TCL (0x06280000 &amp;
        /// 0x7F0000) &gt;&gt; 16 = 0x28 = 40, the value read as tCL.
        /// </summary>
        private const uint ODT = 0x11;
        private const uint ODT_READ_OFFSET = 0;
        private const uint ODT_READ_WIDTH = 4;
        private const uint ODT_READ_MASK = ((uint)((1UL << (int)ODT_READ_WIDTH) - 1) << (int)ODT_READ_OFFSET);
        private const uint ODT_READ_D4 = 0x00;
        private const uint ODT_READ_DELAY_OFFSET = 4;
        private const uint ODT_READ_DELAY_WIDTH = 4;
        private const uint ODT_READ_DELAY_MASK = ((uint)((1UL << (int)ODT_READ_DELAY_WIDTH) - 1) << (int)ODT_READ_DELAY_OFFSET);
        private const uint ODT_READ_DELAY_D4 = 0x00;
        private const uint ODT_WRITE_DURATION_OFFSET = 8;
        private const uint ODT_WRITE_DURATION_WIDTH = 4;
        private const uint ODT_WRITE_DURATION_MASK = ((uint)((1UL << (int)ODT_WRITE_DURATION_WIDTH) - 1) << (int)ODT_WRITE_DURATION_OFFSET);
        private const uint ODT_WRITE_DURATION_D4 = 0x00;
        private const uint ODT_WRITE_DELAY_OFFSET = 12;
        private const uint ODT_WRITE_DELAY_WIDTH = 4;
        private const uint ODT_WRITE_DELAY_MASK = ((uint)((1UL << (int)ODT_WRITE_DELAY_WIDTH) - 1) << (int)ODT_WRITE_DELAY_OFFSET);
        private const uint ODT_WRITE_DELAY_D4 = 0x00;
        private const uint ODT_TCL_OFFSET = 16;
        private const uint ODT_TCL_WIDTH = 7;
        private const uint ODT_TCL_MASK = ((uint)((1UL << (int)ODT_TCL_WIDTH) - 1) << (int)ODT_TCL_OFFSET);
        private const uint ODT_TCL_D4 = 0x28;
        private const uint ODT_TCWL_OFFSET = 24;
        private const uint ODT_TCWL_WIDTH = 8;
        private const uint ODT_TCWL_MASK = ((uint)((1UL << (int)ODT_TCWL_WIDTH) - 1) << (int)ODT_TCWL_OFFSET);
        private const uint ODT_TCWL_D4 = 0x06;

        /// <summary>
        /// Register index 0x12: TAONPD in bits 5:0 (0x3F), WRITE_EARLY as the single bit 6 (0x40)
        /// and PTRSEP in bits 8:7 (0x3 &lt;&lt; 7 = 0x180).
        /// </summary>
        private const uint ODT_H = 0x12;
        private const uint ODT_H_TAONPD_OFFSET = 0;
        private const uint ODT_H_TAONPD_WIDTH = 6;
        private const uint ODT_H_TAONPD_MASK = ((uint)((1UL << (int)ODT_H_TAONPD_WIDTH) - 1) << (int)ODT_H_TAONPD_OFFSET);
        private const uint ODT_H_TAONPD_D4 = 0x04;
        private const uint ODT_H_WRITE_EARLY_OFFSET = 6;
        private const uint ODT_H_WRITE_EARLY_WIDTH = 1;
        private const uint ODT_H_WRITE_EARLY_MASK = ((uint)((1UL << (int)ODT_H_WRITE_EARLY_WIDTH) - 1) << (int)ODT_H_WRITE_EARLY_OFFSET);
        private const uint ODT_H_WRITE_EARLY_D4 = 0x00;
        private const uint ODT_H_PTRSEP_OFFSET = 7;
        private const uint ODT_H_PTRSEP_WIDTH = 2;
        private const uint ODT_H_PTRSEP_MASK = ((uint)((1UL << (int)ODT_H_PTRSEP_WIDTH) - 1) << (int)ODT_H_PTRSEP_OFFSET);
        private const uint ODT_H_PTRSEP_D4 = 0x00;

        /// <summary>
        /// Register index 0x13 split into eight 4-bit fields, READ_R0 to READ_R3 in bits 15:0 and
        /// READ_W0 to READ_W3 in bits 31:16, so the k-th field has mask 0xF &lt;&lt; (4 * k), up to
        /// 0xF0000000 for READ_W3.
        /// </summary>
        private const uint ODT_MATRIX = 0x13;
        private const uint ODT_MATRIX_READ_R0_OFFSET = 0;
        private const uint ODT_MATRIX_READ_R0_WIDTH = 4;
        private const uint ODT_MATRIX_READ_R0_MASK = ((uint)((1UL << (int)ODT_MATRIX_READ_R0_WIDTH) - 1) << (int)ODT_MATRIX_READ_R0_OFFSET);
        private const uint ODT_MATRIX_READ_R0_D4 = 0x00;
        private const uint ODT_MATRIX_READ_R1_OFFSET = 4;
        private const uint ODT_MATRIX_READ_R1_WIDTH = 4;
        private const uint ODT_MATRIX_READ_R1_MASK = ((uint)((1UL << (int)ODT_MATRIX_READ_R1_WIDTH) - 1) << (int)ODT_MATRIX_READ_R1_OFFSET);
        private const uint ODT_MATRIX_READ_R1_D4 = 0x00;
        private const uint ODT_MATRIX_READ_R2_OFFSET = 8;
        private const uint ODT_MATRIX_READ_R2_WIDTH = 4;
        private const uint ODT_MATRIX_READ_R2_MASK = ((uint)((1UL << (int)ODT_MATRIX_READ_R2_WIDTH) - 1) << (int)ODT_MATRIX_READ_R2_OFFSET);
        private const uint ODT_MATRIX_READ_R2_D4 = 0x00;
        private const uint ODT_MATRIX_READ_R3_OFFSET = 12;
        private const uint ODT_MATRIX_READ_R3_WIDTH = 4;
        private const uint ODT_MATRIX_READ_R3_MASK = ((uint)((1UL << (int)ODT_MATRIX_READ_R3_WIDTH) - 1) << (int)ODT_MATRIX_READ_R3_OFFSET);
        private const uint ODT_MATRIX_READ_R3_D4 = 0x00;
        private const uint ODT_MATRIX_READ_W0_OFFSET = 16;
        private const uint ODT_MATRIX_READ_W0_WIDTH = 4;
        private const uint ODT_MATRIX_READ_W0_MASK = ((uint)((1UL << (int)ODT_MATRIX_READ_W0_WIDTH) - 1) << (int)ODT_MATRIX_READ_W0_OFFSET);
        private const uint ODT_MATRIX_READ_W0_D4 = 0x00;
        private const uint ODT_MATRIX_READ_W1_OFFSET = 20;
        private const uint ODT_MATRIX_READ_W1_WIDTH = 4;
        private const uint ODT_MATRIX_READ_W1_MASK = ((uint)((1UL << (int)ODT_MATRIX_READ_W1_WIDTH) - 1) << (int)ODT_MATRIX_READ_W1_OFFSET);
        private const uint ODT_MATRIX_READ_W1_D4 = 0x00;
        private const uint ODT_MATRIX_READ_W2_OFFSET = 24;
        private const uint ODT_MATRIX_READ_W2_WIDTH = 4;
        private const uint ODT_MATRIX_READ_W2_MASK = ((uint)((1UL << (int)ODT_MATRIX_READ_W2_WIDTH) - 1) << (int)ODT_MATRIX_READ_W2_OFFSET);
        private const uint ODT_MATRIX_READ_W2_D4 = 0x00;
        private const uint ODT_MATRIX_READ_W3_OFFSET = 28;
        private const uint ODT_MATRIX_READ_W3_WIDTH = 4;
        private const uint ODT_MATRIX_READ_W3_MASK = ((uint)((1UL << (int)ODT_MATRIX_READ_W3_WIDTH) - 1) << (int)ODT_MATRIX_READ_W3_OFFSET);
        private const uint ODT_MATRIX_READ_W3_D4 = 0x00;

        /// <summary>
        /// Register index 0x14. DRAM_TECH uses bits 2:0 (0x7), CMD_STRETCH bits 4:3 (0x18),
        /// N1_RATIO bits 7:5 (0xE0), ADDR_MIRROR bits 11:8 (0xF00) and X8_DEVICE bits 29:28
        /// (0x30000000); bits 27:12 and 31:30 are in no field listed here.
        /// </summary>
        private const uint CFG = 0x14;
        private const uint CFG_DRAM_TECH_OFFSET = 0;
        private const uint CFG_DRAM_TECH_WIDTH = 3;
        private const uint CFG_DRAM_TECH_MASK = ((uint)((1UL << (int)CFG_DRAM_TECH_WIDTH) - 1) << (int)CFG_DRAM_TECH_OFFSET);
        private const uint CFG_DRAM_TECH_D4 = 0x00;
        private const uint CFG_CMD_STRETCH_OFFSET = 3;
        private const uint CFG_CMD_STRETCH_WIDTH = 2;
        private const uint CFG_CMD_STRETCH_MASK = ((uint)((1UL << (int)CFG_CMD_STRETCH_WIDTH) - 1) << (int)CFG_CMD_STRETCH_OFFSET);
        private const uint CFG_CMD_STRETCH_D4 = 0x00;
        private const uint CFG_N1_RATIO_OFFSET = 5;
        private const uint CFG_N1_RATIO_WIDTH = 3;
        private const uint CFG_N1_RATIO_MASK = ((uint)((1UL << (int)CFG_N1_RATIO_WIDTH) - 1) << (int)CFG_N1_RATIO_OFFSET);
        private const uint CFG_N1_RATIO_D4 = 0x01;
        private const uint CFG_ADDR_MIRROR_OFFSET = 8;
        private const uint CFG_ADDR_MIRROR_WIDTH = 4;
        private const uint CFG_ADDR_MIRROR_MASK = ((uint)((1UL << (int)CFG_ADDR_MIRROR_WIDTH) - 1) << (int)CFG_ADDR_MIRROR_OFFSET);
        private const uint CFG_ADDR_MIRROR_D4 = 0x00;
        private const uint CFG_X8_DEVICE_OFFSET = 28;
        private const uint CFG_X8_DEVICE_WIDTH = 2;
        private const uint CFG_X8_DEVICE_MASK = ((uint)((1UL << (int)CFG_X8_DEVICE_WIDTH) - 1) << (int)CFG_X8_DEVICE_OFFSET);
        private const uint CFG_X8_DEVICE_D4 = 0x00;

        /// <summary>
        /// Register index 0x15 with two fields defined: CK_TO_CKE in bits 12:7 (0x3F &lt;&lt; 7 =
        /// 0x1F80) and CPDED in bits 28:24 (0x1F000000).
        /// </summary>
        private const uint CFG_H = 0x15;
        private const uint CFG_CK_TO_CKE_OFFSET = 7;
        private const uint CFG_CK_TO_CKE_WIDTH = 6;
        private const uint CFG_CK_TO_CKE_MASK = ((uint)((1UL << (int)CFG_CK_TO_CKE_WIDTH) - 1) << (int)CFG_CK_TO_CKE_OFFSET);
        private const uint CFG_CK_TO_CKE_D4 = 0x02;
        private const uint CFG_CPDED_OFFSET = 24;
        private const uint CFG_CPDED_WIDTH = 5;
        private const uint CFG_CPDED_MASK = ((uint)((1UL << (int)CFG_CPDED_WIDTH) - 1) << (int)CFG_CPDED_OFFSET);
        private const uint CFG_CPDED_D4 = 0x00;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public PhysicalMemoryNovalake()
        {
            // The order matters: the SMBus scan needs nothing else, the mailbox object must exist
            // before CheckRealTimeAdjustSupported writes to it, and bRealTimeAdjust is assigned
            // last, so it stays false unless every earlier step succeeded.
            try
            {
                // Sets ChannelAddressAExist and ChannelAddressBExist. Its own try covers the PCI
                // search and the SMBus reads, so a controller that cannot be found or read leaves
                // the flags as they were without reaching the catch below.
                CheckDDRExistStatus();
                // Created once here and used by every later mailbox exchange; if this throws, the
                // field stays null, but the gate flag also stays false, so RetrieveTimingTable and
                // UpdateTimingTable return before touching it.
                m_overclockingMailboxManager = new Processor.Intel.Mailbox.OverclockingMailbox();
                // One test read with the 0x1E command; a false result means GetTimingTable adds
                // nothing and SetTimingTable writes nothing for the life of the object.
                bRealTimeAdjust = CheckRealTimeAdjustSupported();
            }
            catch
            {
                // Reached only when one of the three steps above throws; the inherited
                // ChannelAddress is cleared and bRealTimeAdjust keeps its default of false.
                ChannelAddress = 0;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Becomes true when SMBus address 0xA0 or 0xA2 returns a non-zero first byte during
        /// construction; nothing in this class sets it back to false.
        /// </summary>
        public bool ChannelAddressAExist { get; protected set; }
        /// <summary>
        /// Becomes true for a non-zero first byte at SMBus address 0xA4 or 0xA6, by the same rule
        /// as ChannelAddressAExist.
        /// </summary>
        public bool ChannelAddressBExist { get; protected set; }
        /// <summary>
        /// Decided once in the constructor. False makes both RetrieveTimingTable and
        /// UpdateTimingTable return at once; true is what RetrieveTimingTable copies into
        /// IsEditable for every field that reads back non-zero.
        /// </summary>
        private bool bRealTimeAdjust { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Get real-time memory timing configuration data from BIOS.
        /// </summary>
        /// <param name="pMemoryTimingConfigDatas">Real-time memory timing configuration data pointer.</param>
        public override void GetTimingTable(ref System.Collections.Generic.List<VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // The catch rethrows with a bare throw, which keeps the original stack trace, so this
            // method adds no handling of its own. Entries are appended to whatever the list
            // already holds; when real-time adjustment is unsupported the list comes back
            // untouched, otherwise it must be non-null.
            try
            {
                // All the reading and fallback logic lives in RetrieveTimingTable; this override
                // only forwards the caller's list.
                RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set real-time memory timing configuration data to BIOS.
        /// </summary>
        /// <param name="pMemoryTimingConfigDatas">Real-time memory timing configuration data pointer.</param>
        public override void SetTimingTable(ref System.Collections.Generic.List<VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Passes the list straight to UpdateTimingTable, and the bare rethrow preserves the
            // stack trace. Writes already sent to the mailbox before an exception are not undone.
            try
            {
                // Only entries with IsEditable set are acted on, so a list taken from
                // GetTimingTable can be edited and handed back here unchanged in shape.
                UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Locates the SMBus I/O port of the PCI function at the given bus, device and function
        /// numbers and builds an SMBusCommand bound to it. On success all three outputs are filled;
        /// when the base-address read fails, pNewSMBusCommand comes back null.
        /// </summary>
        protected void InitObject4SMBusCommand(uint busNumber, uint deviceNumber, uint functionNumber, out uint pDeviceVendorID, out uint pSMBusIoPort, out ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand pNewSMBusCommand)
        {
            // The out parameters get defaults first, as C# requires before the early return, so a
            // failed read reports a null command.
            pDeviceVendorID = 0;
            pSMBusIoPort = 0;
            pNewSMBusCommand = null;

            ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusBaseAddress smBusBaseAddress = new ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusBaseAddress(busNumber, deviceNumber, functionNumber);
            // Read fills the vendor ID and I/O port through its own out parameters; a false result
            // ends the method with the command still null.
            if (!smBusBaseAddress.Read(out pDeviceVendorID, out pSMBusIoPort))
            {
                return;
            }

            // Built only after a successful read, from the I/O port that read returned.
            pNewSMBusCommand = new ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand(pSMBusIoPort);
        }

        /// <summary>
        /// Builds 26 timing entries, every one marked ChannelMutual, and appends them to the list
        /// in a set order from tREFI to tRCD. Each entry repeats one pattern: create it, name the
        /// timing, read its field through MRC_Read, take the value or fall back to the field's _D4
        /// constant when the read gives zero, attach one value range, append. Each read is its own
        /// mailbox exchange with a 10 ms sleep, so a full table takes at least 26 × 10 ms = 260 ms.
        /// </summary>
        private void RetrieveTimingTable(ref System.Collections.Generic.List<VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Without mailbox support no entry is produced and the list is left exactly as passed
            // in.
            if (!bRealTimeAdjust)
            {
                return;
            }

            // Reused for every field; each MRC_Read call overwrites it through its out parameter,
            // so no value carries over from one entry to the next.
            uint regValue = 0;
            // The catch only rethrows, so if a mailbox call fails midway the entries appended
            // before it remain in the caller's list.
            try
            {
                // ChannelMutual here is what later makes UpdateTimingTable write the value with
                // both channel selectors, as long as the caller leaves Channel as it is.
                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRFTP_REFI = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRFTP_REFI.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRFTP_REFI.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tREFI;
                // The hint is the enum name of Register formatted into a constant sentence, for
                // example "tREFI displayed for this element in the user interface".
                tRFTP_REFI.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRFTP_REFI.Register);

                // Reads RFTP bits 17:0 with the channel bits left at zero; a data word of
                // 0x06001004 gives 0x1004, which is 4100.
                MRC_Read(RFTP, RFTP_REFI_OFFSET, RFTP_REFI_MASK, out regValue);
                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    // The field's value is shown as read; the uint to int cast cannot go negative
                    // because the field is only 18 bits wide.
                    tRFTP_REFI.CurrentValue = (int)regValue;
                    // bRealTimeAdjust is always true at this point, since the method returned
                    // earlier otherwise, so this marks the entry editable.
                    tRFTP_REFI.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    // A zero read is replaced by RFTP_REFI_D4 (0x1004) and the entry is locked, so
                    // UpdateTimingTable skips it and never writes the fallback back.
                    regValue = RFTP_REFI_D4;
                    tRFTP_REFI.CurrentValue = (int)regValue;
                    tRFTP_REFI.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // One range is added per entry. MaximumValue 262143 equals 2^18 − 1, the largest
                // value the 18-bit REFI field holds, so a value within it stays inside
                // RFTP_REFI_MASK when MRC_Write shifts it in.
                tRFTP_REFI.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 262143,
                    BaseValue = 2000,
                    Precision = 1
                });
                #endregion

                // Appending right after each read means the list order matches the read order.
                pMemoryTimingConfigDatas.Add(tRFTP_REFI);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRFTP_RFC = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRFTP_RFC.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRFTP_RFC.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRFC;
                tRFTP_RFC.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRFTP_RFC.Register);

                // Same register as tREFI but a second, separate exchange; RFC comes from bits
                // 30:18, so 0x06001004 yields 0x180 (384).
                MRC_Read(RFTP, RFTP_RFC_OFFSET, RFTP_RFC_MASK, out regValue);

                if (regValue > 0)     // for BCLK < 100 Mhz
                {
                    tRFTP_RFC.CurrentValue = (int)regValue;
                    tRFTP_RFC.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RFTP_RFC_D4;
                    tRFTP_RFC.CurrentValue = (int)regValue;
                    tRFTP_RFC.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 8191 is 2^13 − 1, matching the 13-bit RFC field; 8192 would shift to 0x80000000
                // and set bit 31, outside RFTP_RFC_MASK.
                tRFTP_RFC.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 8191,
                    BaseValue = 90,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRFTP_RFC);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tPRE_L_TRP = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tPRE_L_TRP.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tPRE_L_TRP.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRP;
                tPRE_L_TRP.Hint = string.Format("{0} displayed for this element in the user interface",
                    tPRE_L_TRP.Register);

                // tRP comes from PRE_L bits 7:0; a data word whose low byte is 0x28 gives 40.
                MRC_Read(PRE_L, PRE_TRP_OFFSET, PRE_TRP_MASK, out regValue);

                if (regValue > 0)            // for BCLK < 100 Mhz
                {
                    tPRE_L_TRP.CurrentValue = (int)regValue;
                    tPRE_L_TRP.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    // A zero tRP reading is shown as PRE_TRP_D4, 0x28 = 40, and the entry is
                    // locked against writing.
                    regValue = PRE_TRP_D4;
                    tPRE_L_TRP.CurrentValue = (int)regValue;
                    tPRE_L_TRP.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 255 is the full 8-bit TRP field.
                tPRE_L_TRP.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 8,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tPRE_L_TRP);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tPRE_H_TRAS = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tPRE_H_TRAS.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tPRE_H_TRAS.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tMinRAS;
                tPRE_H_TRAS.Hint = string.Format("{0} displayed for this element in the user interface",
                    tPRE_H_TRAS.Register);

                // tMinRAS is PRE_H bits 18:10: data 0x00013400 gives (0x13400 & 0x7FC00) >> 10 =
                // 0x4D = 77.
                MRC_Read(PRE_H, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, out regValue);

                if (regValue > 0) // for BCLK < 100 Mhz
                {
                    tPRE_H_TRAS.CurrentValue = (int)regValue;
                    tPRE_H_TRAS.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = PRE_H_TRAS_D4;
                    tPRE_H_TRAS.CurrentValue = (int)regValue;
                    tPRE_H_TRAS.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 511 is 2^9 − 1, the 9-bit TRAS field.
                tPRE_H_TRAS.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 511,
                    BaseValue = 28,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tPRE_H_TRAS);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tACT_FAW = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tACT_FAW.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tACT_FAW.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tFAW;
                tACT_FAW.Hint = string.Format("{0} displayed for this element in the user interface",
                    tACT_FAW.Register);

                // tFAW sits at offset 0 of ACT, so the right shift in MRC_Read leaves the masked
                // value as it is.
                MRC_Read(ACT, ACT_FAW_OFFSET, ACT_FAW_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tACT_FAW.CurrentValue = (int)regValue;
                    tACT_FAW.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = ACT_FAW_D4;
                    tACT_FAW.CurrentValue = (int)regValue;
                    tACT_FAW.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 511 matches the 9-bit FAW field.
                tACT_FAW.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 511,
                    BaseValue = 16,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tACT_FAW);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tACT_TRRD_SG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tACT_TRRD_SG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tACT_TRRD_SG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tTRRD_S;
                tACT_TRRD_SG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tACT_TRRD_SG.Register);

                // tTRRD_S is the TRRD_SG field, bits 14:9 of ACT; 0x0800 in those bits gives 4.
                MRC_Read(ACT, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, out regValue);

                if (regValue > 0)   // for BCLK < 100 Mhz
                {
                    tACT_TRRD_SG.CurrentValue = (int)regValue;
                    tACT_TRRD_SG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = ACT_TRRD_SG_D4;
                    tACT_TRRD_SG.CurrentValue = (int)regValue;
                    tACT_TRRD_SG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 63 is the most a 6-bit field can hold.
                tACT_TRRD_SG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 63,
                    BaseValue = 1,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tACT_TRRD_SG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tACT_TRRD_DG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tACT_TRRD_DG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tACT_TRRD_DG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tTRRD_L;
                tACT_TRRD_DG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tACT_TRRD_DG.Register);

                // tTRRD_L comes from TRRD_DG, ACT bits 21:15, in a third exchange with the same
                // ACT index.
                MRC_Read(ACT, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tACT_TRRD_DG.CurrentValue = (int)regValue;
                    tACT_TRRD_DG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = ACT_TRRD_DG_D4;
                    tACT_TRRD_DG.CurrentValue = (int)regValue;
                    tACT_TRRD_DG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 127 is 2^7 − 1 for the 7-bit TRRD_DG field.
                tACT_TRRD_DG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tACT_TRRD_DG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRDRD_RRSG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRDRD_RRSG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRDRD_RRSG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDRD_S;
                tRDRD_RRSG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRDRD_RRSG.Register);

                // tRDRD_S reads RRSG, RDRD bits 6:0.
                MRC_Read(RDRD, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tRDRD_RRSG.CurrentValue = (int)regValue;
                    tRDRD_RRSG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RDRD_RRSG_D4;
                    tRDRD_RRSG.CurrentValue = (int)regValue;
                    tRDRD_RRSG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 127 matches RRSG's 7 bits.
                tRDRD_RRSG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRDRD_RRSG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRDRD_RRDG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRDRD_RRDG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRDRD_RRDG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDRD_L;
                tRDRD_RRDG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRDRD_RRDG.Register);

                // tRDRD_L reads RRDG, RDRD bits 14:8; bit 15 above it is not in the mask, so it
                // never shows up in the value.
                MRC_Read(RDRD, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tRDRD_RRDG.CurrentValue = (int)regValue;
                    tRDRD_RRDG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RDRD_RRDG_D4;
                    tRDRD_RRDG.CurrentValue = (int)regValue;
                    tRDRD_RRDG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tRDRD_RRDG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRDRD_RRDG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRDRD_RRDR = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRDRD_RRDR.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRDRD_RRDR.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDRD_DR;
                tRDRD_RRDR.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRDRD_RRDR.Register);

                // tRDRD_DR reads the whole byte at RDRD bits 23:16.
                MRC_Read(RDRD, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, out regValue);

                if (regValue > 0)   // for BCLK < 100 Mhz
                {
                    tRDRD_RRDR.CurrentValue = (int)regValue;
                    tRDRD_RRDR.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RDRD_RRDR_D4;
                    tRDRD_RRDR.CurrentValue = (int)regValue;
                    tRDRD_RRDR.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 255 is the full byte of RRDR.
                tRDRD_RRDR.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRDRD_RRDR);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRDRD_RRDD = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRDRD_RRDD.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRDRD_RRDD.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDRD_DD;
                tRDRD_RRDD.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRDRD_RRDD.Register);

                // tRDRD_DD takes the top byte, RDRD bits 31:24; 0x04040404 gives 0x04000000 >> 24
                // = 4. The shift is on a uint, so a set bit 31 cannot sign-extend.
                MRC_Read(RDRD, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, out regValue);

                if (regValue > 0)     // for BCLK < 100 Mhz
                {
                    tRDRD_RRDD.CurrentValue = (int)regValue;
                    tRDRD_RRDD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RDRD_RRDD_D4;
                    tRDRD_RRDD.CurrentValue = (int)regValue;
                    tRDRD_RRDD.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tRDRD_RRDD.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRDRD_RRDD);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRDWR_RWSG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRDWR_RWSG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRDWR_RWSG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDWR_S;
                tRDWR_RWSG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRDWR_RWSG.Register);

                // tRDWR_S reads the low byte of RDWR.
                MRC_Read(RDWR, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tRDWR_RWSG.CurrentValue = (int)regValue;
                    tRDWR_RWSG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RDWR_RWSG_D4;
                    tRDWR_RWSG.CurrentValue = (int)regValue;
                    tRDWR_RWSG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tRDWR_RWSG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRDWR_RWSG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRDWR_RWDG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRDWR_RWDG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRDWR_RWDG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDWR_L;
                tRDWR_RWDG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRDWR_RWDG.Register);

                // tRDWR_L reads RDWR bits 15:8.
                MRC_Read(RDWR, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tRDWR_RWDG.CurrentValue = (int)regValue;
                    tRDWR_RWDG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RDWR_RWDG_D4;
                    tRDWR_RWDG.CurrentValue = (int)regValue;
                    tRDWR_RWDG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tRDWR_RWDG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRDWR_RWDG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRDWR_RWDR = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRDWR_RWDR.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRDWR_RWDR.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDWR_DR;
                tRDWR_RWDR.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRDWR_RWDR.Register);

                // tRDWR_DR reads RDWR bits 23:16.
                MRC_Read(RDWR, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tRDWR_RWDR.CurrentValue = (int)regValue;
                    tRDWR_RWDR.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RDWR_RWDR_D4;
                    tRDWR_RWDR.CurrentValue = (int)regValue;
                    tRDWR_RWDR.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tRDWR_RWDR.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRDWR_RWDR);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tRDWR_RWDD = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tRDWR_RWDD.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tRDWR_RWDD.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDWR_DD;
                tRDWR_RWDD.Hint = string.Format("{0} displayed for this element in the user interface",
                    tRDWR_RWDD.Register);

                // tRDWR_DD reads RDWR bits 31:24.
                MRC_Read(RDWR, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tRDWR_RWDD.CurrentValue = (int)regValue;
                    tRDWR_RWDD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = RDWR_RWDD_D4;
                    tRDWR_RWDD.CurrentValue = (int)regValue;
                    tRDWR_RWDD.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tRDWR_RWDD.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tRDWR_RWDD);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tWRRD_WRSG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tWRRD_WRSG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tWRRD_WRSG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRRD_S;
                tWRRD_WRSG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tWRRD_WRSG.Register);

                // tWRRD_S reads WRSG, WRRD bits 8:0.
                MRC_Read(WRRD, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, out regValue);

                if (regValue > 0)      // for BCLK < 100 Mhz
                {
                    tWRRD_WRSG.CurrentValue = (int)regValue;
                    tWRRD_WRSG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = WRRD_WRSG_D4;
                    tWRRD_WRSG.CurrentValue = (int)regValue;
                    tWRRD_WRSG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 511 covers the 9-bit WRSG field.
                tWRRD_WRSG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 511,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tWRRD_WRSG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tWRRD_WRDG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tWRRD_WRDG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tWRRD_WRDG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRRD_L;
                tWRRD_WRDG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tWRRD_WRDG.Register);

                // tWRRD_L reads WRDG, WRRD bits 17:9; data 0x00000800 there gives 0x800 >> 9 = 4.
                MRC_Read(WRRD, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, out regValue);

                if (regValue > 0)   // for BCLK < 100 Mhz
                {
                    tWRRD_WRDG.CurrentValue = (int)regValue;
                    tWRRD_WRDG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = WRRD_WRDG_D4;
                    tWRRD_WRDG.CurrentValue = (int)regValue;
                    tWRRD_WRDG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 511 again matches a 9-bit field.
                tWRRD_WRDG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 511,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tWRRD_WRDG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tWRRD_WRDR = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tWRRD_WRDR.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tWRRD_WRDR.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRRD_DR;
                tWRRD_WRDR.Hint = string.Format("{0} displayed for this element in the user interface",
                    tWRRD_WRDR.Register);

                // tWRRD_DR reads WRDR, WRRD bits 24:18.
                MRC_Read(WRRD, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tWRRD_WRDR.CurrentValue = (int)regValue;
                    tWRRD_WRDR.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = WRRD_WRDR_D4;
                    tWRRD_WRDR.CurrentValue = (int)regValue;
                    tWRRD_WRDR.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 127 is the 7-bit maximum of WRDR.
                tWRRD_WRDR.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tWRRD_WRDR);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tWRRD_WRDD = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tWRRD_WRDD.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tWRRD_WRDD.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRRD_DD;
                tWRRD_WRDD.Hint = string.Format("{0} displayed for this element in the user interface",
                    tWRRD_WRDD.Register);

                MRC_Read(WRRD, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tWRRD_WRDD.CurrentValue = (int)regValue;
                    tWRRD_WRDD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = WRRD_WRDD_D4;
                    tWRRD_WRDD.CurrentValue = (int)regValue;
                    tWRRD_WRDD.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tWRRD_WRDD.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tWRRD_WRDD);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tWRWR_WWSG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tWRWR_WWSG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tWRWR_WWSG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRWR_S;
                tWRWR_WWSG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tWRWR_WWSG.Register);

                // tWRWR_S reads the low byte of WRWR.
                MRC_Read(WRWR, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tWRWR_WWSG.CurrentValue = (int)regValue;
                    tWRWR_WWSG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = WRWR_WWSG_D4;
                    tWRWR_WWSG.CurrentValue = (int)regValue;
                    tWRWR_WWSG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tWRWR_WWSG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tWRWR_WWSG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tWRWR_WWDG = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tWRWR_WWDG.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tWRWR_WWDG.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRWR_L;
                tWRWR_WWDG.Hint = string.Format("{0} displayed for this element in the user interface",
                    tWRWR_WWDG.Register);

                // tWRWR_L reads WRWR bits 15:8.
                MRC_Read(WRWR, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tWRWR_WWDG.CurrentValue = (int)regValue;
                    tWRWR_WWDG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = WRWR_WWDG_D4;
                    tWRWR_WWDG.CurrentValue = (int)regValue;
                    tWRWR_WWDG.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tWRWR_WWDG.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tWRWR_WWDG);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tWRWR_WWDR = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tWRWR_WWDR.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tWRWR_WWDR.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRWR_DR;
                tWRWR_WWDR.Hint = string.Format("{0} displayed for this element in the user interface",
                    tWRWR_WWDR.Register);

                // tWRWR_DR reads WRWR bits 23:16.
                MRC_Read(WRWR, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tWRWR_WWDR.CurrentValue = (int)regValue;
                    tWRWR_WWDR.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = WRWR_WWDR_D4;
                    tWRWR_WWDR.CurrentValue = (int)regValue;
                    tWRWR_WWDR.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tWRWR_WWDR.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tWRWR_WWDR);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tWRWR_WWDD = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tWRWR_WWDD.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tWRWR_WWDD.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRWR_DD;
                tWRWR_WWDD.Hint = string.Format("{0} displayed for this element in the user interface",
                    tWRWR_WWDD.Register);

                // tWRWR_DD reads the top byte of WRWR.
                MRC_Read(WRWR, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tWRWR_WWDD.CurrentValue = (int)regValue;
                    tWRWR_WWDD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = WRWR_WWDD_D4;
                    tWRWR_WWDD.CurrentValue = (int)regValue;
                    tWRWR_WWDD.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                tWRWR_WWDD.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tWRWR_WWDD);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tPWRDN_TCKE = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tPWRDN_TCKE.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tPWRDN_TCKE.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tCKE;
                tPWRDN_TCKE.Hint = string.Format("{0} displayed for this element in the user interface",
                    tPWRDN_TCKE.Register);

                // tCKE reads PWRDN bits 6:0; a data low byte of 0x12 gives 18.
                MRC_Read(PWRDN, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, out regValue);

                if (regValue > 0)     // for BCLK < 100 Mhz
                {
                    tPWRDN_TCKE.CurrentValue = (int)regValue;
                    tPWRDN_TCKE.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    // A zero tCKE read falls back to PWRDN_TCKE_D4, 0x12 = 18.
                    regValue = PWRDN_TCKE_D4;
                    tPWRDN_TCKE.CurrentValue = (int)regValue;
                }

                #region Set ValueRanges Parameters
                // 127 is the 7-bit TCKE maximum.
                tPWRDN_TCKE.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tPWRDN_TCKE);

                // Whatever the variable's name suggests, this entry carries only tCL, read from
                // the ODT_TCL field.
                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tODT_TCL_TWCL_TCWL = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tODT_TCL_TWCL_TCWL.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tODT_TCL_TWCL_TCWL.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tCL;
                tODT_TCL_TWCL_TCWL.Hint = string.Format("{0} displayed for this element in the user interface",
                    tODT_TCL_TWCL_TCWL.Register);

                // tCL is ODT bits 22:16; 0x06280000 gives 0x28 = 40, and the TCWL byte at bits
                // 31:24 is masked away.
                MRC_Read(ODT, ODT_TCL_OFFSET, ODT_TCL_MASK, out regValue);

                if (regValue > 0)     // for BCLK < 100 Mhz
                {
                    tODT_TCL_TWCL_TCWL.CurrentValue = (int)regValue;
                    tODT_TCL_TWCL_TCWL.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = ODT_TCL_D4;
                    tODT_TCL_TWCL_TCWL.CurrentValue = (int)regValue;
                    tODT_TCL_TWCL_TCWL.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 127 matches the 7-bit TCL field.
                tODT_TCL_TWCL_TCWL.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 127,
                    BaseValue = 4,
                    Precision = 1
                });
                #endregion

                pMemoryTimingConfigDatas.Add(tODT_TCL_TWCL_TCWL);

                VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData tPRE_H_TRCD = new VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData();
                tPRE_H_TRCD.Channel = VeldeNo.Common.Overclock.Memory.MemoryChannel.ChannelMutual;
                tPRE_H_TRCD.Register = VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRCD;
                tPRE_H_TRCD.Hint = string.Format("{0} displayed for this element in the user interface",
                    tPRE_H_TRCD.Register);

                // tRCD is the upper PRE_H field, bits 26:19; data 0x00400000 gives 0x400000 >> 19
                // = 8.
                MRC_Read(PRE_H, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, out regValue);

                if (regValue > 0)    // for BCLK < 100 Mhz
                {
                    tPRE_H_TRCD.CurrentValue = (int)regValue;
                    tPRE_H_TRCD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    regValue = PRE_H_TRCD_D4;
                    tPRE_H_TRCD.CurrentValue = (int)regValue;
                    tPRE_H_TRCD.IsEditable = false;
                }

                #region Set ValueRanges Parameters
                // 255 matches TRCD's 8 bits.
                tPRE_H_TRCD.ValueRanges.Add(new VeldeNo.Common.Overclock.Memory.MemoryTimingValueRange
                {
                    Increment = 1,
                    MaximumValue = 255,
                    BaseValue = 8,
                    Precision = 1
                });
                #endregion

                // Last of the 26 entries; the list now holds them in the order tREFI, tRFC, tRP,
                // tMinRAS, tFAW, the tTRRD, tRDRD, tRDWR, tWRRD and tWRWR groups, then tCKE, tCL
                // and tRCD.
                pMemoryTimingConfigDatas.Add(tPRE_H_TRCD);
            }
            catch
            {
                // Bare rethrow; the stack trace of the failing mailbox call is kept.
                throw;
            }
        }

        /// <summary>
        /// Writes each editable entry's CurrentValue back into its register field. Entries are
        /// handled in list order, with one switch case per timing that RetrieveTimingTable
        /// produces; each case maps the entry's Channel to one or two MRC_Write calls with the
        /// selectors 0x02 and 0x04. Every MRC_Write is a full read-modify-write of one register, so
        /// two timings that share a register, such as tREFI and tRFC, touch it in separate
        /// exchanges.
        /// </summary>
        private void UpdateTimingTable(ref System.Collections.Generic.List<VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Without mailbox support the list is ignored entirely and nothing is written.
            if (!bRealTimeAdjust)
            {
                return;
            }

            // These two values are the channel selectors passed to MRC_Write. Every editable
            // timing is written once with each selector, so MemoryChannel.ChannelA, Two and OneOrTwo
            // map onto one or both of the write calls.
            uint SRRFTP_TWO = 0x02;
            // Shifted into bits 55:48 by MRC_Write, 0x02 becomes 0x0002000000000000 and 0x04
            // becomes 0x0004000000000000; ChannelA entries use only the first, ChannelB only the
            // second, ChannelMutual both in that order.
            uint SRRFTP_RFTP_D4 = 0x04;

            try
            {
                // A null list throws here and the exception is rethrown. Duplicate entries for one
                // timing are written one after another, so the last one in the list decides the
                // final field value.
                foreach (VeldeNo.Common.Overclock.Memory.MemoryTimingConfigData pMemoryTimingConfigData in pMemoryTimingConfigDatas)
                {
                    // Entries locked by RetrieveTimingTable after a zero read are skipped, which
                    // keeps the _D4 fallback from being written to hardware.
                    if (!pMemoryTimingConfigData.IsEditable)
                    {
                        continue;
                    }

                    // A Register value with no case below is ignored without error.
                    switch (pMemoryTimingConfigData.Register)
                    {
                        // Channel decides the writes: ChannelA sends one write with selector 0x02,
                        // ChannelB one with 0x04, ChannelMutual both, and any other Channel value
                        // none at all.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tREFI:
                            {
                                // Support for two channel-address
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    // CurrentValue is cast to uint without a check, so it must lie
                                    // between 0 and 262143; 4100 is sent as 0x1004 into bits 17:0.
                                    MRC_Write(RFTP, (uint)pMemoryTimingConfigData.CurrentValue, RFTP_REFI_OFFSET, RFTP_REFI_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    // Second write of the same value, differing only in the
                                    // selector in bits 55:48.
                                    MRC_Write(RFTP, (uint)pMemoryTimingConfigData.CurrentValue, RFTP_REFI_OFFSET, RFTP_REFI_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRFC lives in the same RFTP word as tREFI; its write re-reads RFTP
                        // first, so the REFI bits are kept as the read-back reports them.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRFC:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    // A value above 8191 is not clipped: 8192 << 18 sets bit 31,
                                    // outside RFTP_RFC_MASK, because MRC_Write masks only the old
                                    // word, not the new value.
                                    MRC_Write(RFTP, (uint)pMemoryTimingConfigData.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK, SRRFTP_TWO);

                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RFTP, (uint)pMemoryTimingConfigData.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRP goes to PRE_L bits 7:0; the other PRE_L fields are carried over from
                        // the read-back.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRP:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_L, (uint)pMemoryTimingConfigData.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_L, (uint)pMemoryTimingConfigData.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tMinRAS is written into PRE_H bits 18:10, leaving TWRPRE and TRCD as
                        // read back.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tMinRAS:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (uint)pMemoryTimingConfigData.CurrentValue, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (uint)pMemoryTimingConfigData.CurrentValue, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tFAW is written at offset 0 of ACT, so reg << 0 leaves the value
                        // unshifted.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tFAW:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tTRRD_S goes to ACT bits 14:9; 4 becomes 4 << 9 = 0x800.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tTRRD_S:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tTRRD_L goes to ACT bits 21:15; 4 becomes 4 << 15 = 0x20000.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tTRRD_L:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRDRD_S is written into RDRD bits 6:0.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDRD_S:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRDRD_L is written into RDRD bits 14:8; bit 15 keeps its read-back state
                        // because it is outside the mask.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDRD_L:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRDRD_DD goes to the top byte of RDRD; 4 becomes 0x04000000.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDRD_DD:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRDRD_DR goes to RDRD bits 23:16.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDRD_DR:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRDWR_S replaces the low byte of RDWR.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDWR_S:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, SRRFTP_TWO);

                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRDWR_L replaces RDWR bits 15:8.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDWR_L:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRDWR_DD replaces the top byte of RDWR.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDWR_DD:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRDWR_DR replaces RDWR bits 23:16.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRDWR_DR:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tWRRD_S is written into WRRD bits 8:0.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRRD_S:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tWRRD_L is written into WRRD bits 17:9.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRRD_L:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRRD_DD:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tWRRD_DR is written into WRRD bits 24:18; 4 becomes 4 << 18 = 0x100000.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRRD_DR:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tWRWR_S replaces the low byte of WRWR.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRWR_S:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tWRWR_L replaces WRWR bits 15:8.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRWR_L:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tWRWR_DD replaces the top byte of WRWR.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRWR_DD:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tWRWR_DR replaces WRWR bits 23:16.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tWRWR_DR:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tCKE is written into PWRDN bits 6:0, keeping XP, XPDLL and RDPDEN from
                        // the read-back.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tCKE:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PWRDN, (uint)pMemoryTimingConfigData.CurrentValue, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PWRDN, (uint)pMemoryTimingConfigData.CurrentValue, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tCL is written into ODT bits 22:16, so the four low nibble fields and
                        // TCWL keep their read-back values.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tCL:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ODT, (uint)pMemoryTimingConfigData.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ODT, (uint)pMemoryTimingConfigData.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                        // tRCD shares PRE_H with tMinRAS and is written into bits 26:19; 8 becomes
                        // 8 << 19 = 0x400000.
                        case VeldeNo.Common.Overclock.Memory.MemoryTimingParameters.tRCD:
                            {
                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelA ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (uint)pMemoryTimingConfigData.CurrentValue, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, SRRFTP_TWO);
                                }

                                if (pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelB ||
                                    pMemoryTimingConfigData.Channel == Common.Overclock.Memory.MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (uint)pMemoryTimingConfigData.CurrentValue, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, SRRFTP_RFTP_D4);
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
                // Bare rethrow; writes already sent for earlier entries, or for the first selector
                // of the current one, stay in effect.
                throw;
            }
        }

        /// <summary>
        /// Sends one 0x1E request for index 0 and treats the feature as present when bits 39:32 of
        /// the reply come back zero. It writes once, sleeps 10 ms and reads once with no retry, so
        /// the answer rests on whatever the mailbox holds at that moment.
        /// </summary>
        private bool CheckRealTimeAdjustSupported()
        {
            bool bSupported = false;

            // Bit 39:32 Command 0x1E.
            // Bit 63    Run BUSY/Error Status: This bit is set by software and cleared by the processor upon completion of the command.
            ulong mailboxValue = 0;
            // 0x1E << 32 = 0x0000001E00000000, the command byte in bits 39:32.
            mailboxValue |= OVERCLOCKING_REALTIME_TIMING_READ << 32;
            // Index and data stay zero, so this asks for register index 0x00.
            mailboxValue |= 0;
            // Setting bit 63 makes the full request 0x8000001E00000000.
            mailboxValue |= 0x8000000000000000;

            m_overclockingMailboxManager.Write(mailboxValue);
            System.Threading.Thread.Sleep(10);
            // Read replaces mailboxValue through its out parameter, so the request value is gone
            // from here on.
            m_overclockingMailboxManager.Read(out mailboxValue);

            // 0xFF00000000 keeps only bits 39:32 of the reply and drops the data, the index and
            // bit 63.
            mailboxValue &= 0xFF00000000;
            // A reply of 0x0000000012345678 masks to 0 and means supported; one still holding 0x1E
            // in bits 39:32 masks to 0x1E00000000 and does not.
            if (mailboxValue == 0)
            {
                bSupported = true;
            }

            return bSupported;
        }

        /// <summary>
        /// Replaces one field of register index with reg while keeping the other bits, in two
        /// mailbox requests: a 0x1E read of the current data, then a 0x1F write of the merged word.
        /// Bits 55:48 stay zero in both, which is the one difference from the overload that takes a
        /// channel.
        /// </summary>
        private void MRC_Write(uint index, uint reg, uint offset, uint mask)
        {
            // bit 31:0 Data
            // bit 39:32 Command
            // bit 47:40 Index
            // bit 63 Run Busy / Error Status
            //  0x0 No Error
            //  0x1 Command not recognized
            //  0x2 Invalid Parameter
            //  0x3 Invalid VID Request
            //  0x4 Invalid Max Ratio
            //  0x5 Invalid Min Ratio
            //  0x6 Invalid CLR Ratio
            //  0x7 Invalid D2D Ratio Offset
            //  0x8 - 0xFE Reserved
            //  0xFF Command failed
            ulong mailboxValue;
            uint tempValue = 0;
            uint temp = 0;
            int bits = 0;

            // First request reads the register's current data; index 0x01 gives
            // 0x8000011E00000000.
            mailboxValue = 0;
            mailboxValue |= OVERCLOCKING_REALTIME_TIMING_READ << 32;
            mailboxValue |= (ulong)index << 40;
            mailboxValue |= 0x8000000000000000;

            // The reply is taken after a constant 10 ms sleep.
            m_overclockingMailboxManager.Write(mailboxValue);
            System.Threading.Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out mailboxValue);

            // A further 30 ms passes before the write is prepared; with the 10 ms before sending,
            // one field write takes at least 50 ms.
            System.Threading.Thread.Sleep(30);

            // Masking the reply to its low 32 bits keeps Convert.ToUInt32 from throwing
            // OverflowException; & ~mask then clears just the target field, e.g. 0x06001004 &
            // ~0x7FFC0000 = 0x00001004.
            uint tempOriginal = System.Convert.ToUInt32(mailboxValue & 0xFFFFFFFF) & ~mask;

            // Since, parameter "reg" should fit within the Data field (refer [bit 31:0]), converting the 'reg' parameter to be left-shifted by the 'offset' parameter.
            bits = (int)offset;
            // reg is shifted but not masked, so any bits above the field's width land in
            // neighbouring fields or are lost past bit 31.
            temp = reg << bits;
            // Merging 0x1A0 << 18 = 0x06800000 into 0x00001004 gives 0x06801004.
            tempValue = tempOriginal | temp;

            // Second request carries the merged data, the 0x1F command and the same index, so the
            // whole 32-bit word is written, not just the field.
            mailboxValue = 0;
            mailboxValue |= tempValue;
            mailboxValue |= OVERCLOCKING_REALTIME_TIMING_WRITE << 32;
            mailboxValue |= (ulong)index << 40;
            mailboxValue |= 0x8000000000000000;

            // No reply is read after this write; the method returns as soon as the request is
            // sent.
            System.Threading.Thread.Sleep(10);
            m_overclockingMailboxManager.Write(mailboxValue);
        }

        /// <summary>
        /// Channel-aware form of the field write, used by UpdateTimingTable: the selector goes into
        /// bits 55:48 of both the read-back and the write request, so the field is merged into the
        /// data the mailbox returns for that selector.
        /// </summary>
        private void MRC_Write(uint index, uint reg, uint offset, uint mask, uint channel)
        {
            // bit 31:0 Data
            // bit 39:32 Command
            // bit 47:40 Index
            // bit 55:48 Channel
            // bit 63 Run Busy / Error Status
            //  0x0 No Error
            //  0x1 Command not recognized
            //  0x2 Invalid Parameter
            //  0x3 Invalid VID Request
            //  0x4 Invalid Max Ratio
            //  0x5 Invalid Min Ratio
            //  0x6 Invalid CLR Ratio
            //  0x7 Invalid D2D Ratio Offset
            //  0x8 - 0xFE Reserved
            //  0xFF Command failed
            ulong mailboxValue;
            uint tempValue = 0;
            uint temp = 0;
            int bits = 0;

            mailboxValue = 0;
            // Read-back request; index 0x01 with channel 0x02 gives 0x8002011E00000000.
            mailboxValue |= OVERCLOCKING_REALTIME_TIMING_READ << 32;
            mailboxValue |= (ulong)index << 40;
            mailboxValue |= (ulong)channel << 48;
            mailboxValue |= 0x8000000000000000;

            // Write, 10 ms wait, single read, as in MRC_Read.
            m_overclockingMailboxManager.Write(mailboxValue);
            System.Threading.Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out mailboxValue);

            // 30 ms pause after the read; with the two 10 ms waits this is 50 ms per call, 100 ms
            // for a ChannelMutual entry.
            System.Threading.Thread.Sleep(30);
            // Low 32 bits of the reply with the target field cleared; the & 0xFFFFFFFF keeps
            // Convert.ToUInt32 in range.
            uint tempOriginal = System.Convert.ToUInt32(mailboxValue & 0xFFFFFFFF) & ~mask;


            // Since, parameter "reg" should fit within the Data field (refer [bit 31:0]), converting the 'reg' parameter to be left-shifted by the 'offset' parameter.
            bits = (int)offset;
            // No width check here; a reg within RetrieveTimingTable's MaximumValue for the field
            // lands entirely inside the mask.
            temp = reg << bits;
            tempValue = tempOriginal | temp;

            mailboxValue = 0;
            // Write request built from scratch: RFC 0x1A0 merged into 0x06001004 on index 0x01
            // with selector 0x02 gives 0x8002011F06801004.
            mailboxValue |= tempValue;
            mailboxValue |= OVERCLOCKING_REALTIME_TIMING_WRITE << 32;
            mailboxValue |= (ulong)index << 40;
            // The channel selector goes into bits 55:48, as in the read-back above.
            mailboxValue |= (ulong)channel << 48;
            mailboxValue |= 0x8000000000000000;

            // Final 10 ms pause, then the write is sent with no reply read.
            System.Threading.Thread.Sleep(10);
            m_overclockingMailboxManager.Write(mailboxValue);
        }

        /// <summary>
        /// Returns one field of register index by sending a 0x1E request, waiting 10 ms and reading
        /// the reply once. The result is the reply's low 32 bits masked with mask and shifted down
        /// by offset, so it ranges from 0 to 2^width − 1. Bits 55:48 are left zero, so no channel
        /// selector is sent.
        /// </summary>
        private void MRC_Read(uint index, uint offset, uint mask, out uint reg)
        {
            // bit 31:0 Data
            // bit 39:32 Command
            // bit 47:40 Index
            // bit 63 Run Busy / Error Status
            //  0x0 No Error
            //  0x1 Command not recognized
            //  0x2 Invalid Parameter
            //  0x3 Invalid VID Request
            //  0x4 Invalid Max Ratio
            //  0x5 Invalid Min Ratio
            //  0x6 Invalid CLR Ratio
            //  0x7 Invalid D2D Ratio Offset
            //  0x8 - 0xFE Reserved
            //  0xFF Command failed
            ulong mailboxValue;
            uint regTemp = 0;
            int bit = 0;

            // For index 0x07 the request is 0x8000071E00000000.
            mailboxValue = 0;
            mailboxValue |= OVERCLOCKING_REALTIME_TIMING_READ << 32;
            mailboxValue |= (ulong)index << 40;
            mailboxValue |= 0x8000000000000000;

            m_overclockingMailboxManager.Write(mailboxValue);
            System.Threading.Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out mailboxValue);


            // Cutting to 32 bits first keeps Convert.ToUInt32 from overflowing; data 0x06001004
            // with RFTP_RFC_MASK gives 0x06000000.
            regTemp = System.Convert.ToUInt32(mailboxValue & 0xFFFFFFFF) & mask;

            bit = (int)offset;
            // Shifting right by the field's offset: 0x06000000 >> 18 = 0x180. Any reply whose
            // field bits are zero comes out as 0, the case RetrieveTimingTable replaces with a
            // fallback.
            reg = regTemp >> bit;
        }

        /// <summary>
        /// Finds the PCI SMBus controller by class code, reads the first byte at four SMBus
        /// addresses and sets a channel flag for each non-zero answer. Addresses 0xA0 and 0xA2
        /// count for channel A, 0xA4 and 0xA6 for channel B. Any exception in the search, the setup
        /// or the reads ends the scan at that point and keeps the flags set so far.
        /// </summary>
        private void CheckDDRExistStatus()
        {
            uint deviceVendorID_PchSMBus = 0;
            uint SMBusIoBase_IsSet = 0;

            uint busNumber = 0;
            uint deviceNumber = 0;
            uint functionNumber = 0;
            byte value = 0;
            ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand SMBusCommand_PchSMBus;

            // This default instance is replaced by InitObject4SMBusCommand's out parameter, which
            // is null if the base address could not be read.
            SMBusCommand_PchSMBus = new ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand();

            // For PCH SMBus Controller device, it's class code is 0x0c05 after CPU initiated.
            try
            {
                // 0x0c0500 is a PCI class code: base class 0x0C, subclass 0x05, programming
                // interface 0x00, the class PCI assigns to SMBus controllers.
                ComputerSystemHardware.PCI.PciFindClassCodeRegister.Find(0x0c0500, out busNumber, out deviceNumber, out functionNumber);
                // The vendor ID and I/O port it returns are not looked at again here; only the
                // command object is used.
                InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out deviceVendorID_PchSMBus, out SMBusIoBase_IsSet, out SMBusCommand_PchSMBus);

                // index 0 to 3 maps to addresses 0xA0, 0xA2, 0xA4 and 0xA6 through 0xA0 + index *
                // 2.
                for (uint index = 0; index < 4; index++)
                {
                    // Reads offset 0 at the address; value is overwritten on each pass, and a
                    // later zero does not clear a flag set by an earlier hit.
                    SMBusCommand_PchSMBus.ReadByte(0xA0 + (index * 2), 0, out value);
                    // A zero byte counts as no device at that address and changes no flag.
                    if (value != 0)
                    {
                        // Indexes 0 and 1, addresses 0xA0 and 0xA2, set channel A.
                        if (index <= 1)
                        {
                            ChannelAddressAExist = true;
                        }
                        else if (index <= 3)
                        {
                            // Indexes 2 and 3 set channel B; for example 0xA0 + 2 * 2 = 0xA4 is
                            // index 2.
                            ChannelAddressBExist = true;
                        }
                        else
                        {
                            ChannelAddressAExist = true;
                        }
                    }
                }
            }
            catch
            {
                // None PCH SMBus controller device?
            }
        }
        #endregion

    }
}
