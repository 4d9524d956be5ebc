/*
 * Reads and writes memory-controller timing fields through the overclocking mailbox, building on
 * PhysicalMemorySandyBridge. The constructor first probes four SMBus addresses to set the
 * per-channel presence flags. It then opens the mailbox and sends one read request, whose reply
 * sets bRealTimeAdjust. GetTimingTable and SetTimingTable do nothing unless that flag is true.
 * Otherwise GetTimingTable turns 26 register fields into MemoryTimingConfigData entries through
 * MRC_Read, and SetTimingTable writes each editable entry back through the channel-aware
 * MRC_Write, one read-modify-write per channel. Each field is located by a register index, a bit
 * offset and an in-place mask taken from the constant blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using System.Threading;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Win32.Processor;

namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Each timing register is named by a small index that goes into bits 40–47 of a 64-bit mailbox
    /// word. Fields inside its 32-bit value are found with the OFFSET and MASK constants below. The
    /// class keeps no copy of register values, so every read and every write goes to the mailbox
    /// again.
    /// </summary>
    class PhysicalMemoryRaptorlake : PhysicalMemorySandyBridge
    {
        /// <summary>
        /// Created in the constructor after the SMBus probe. If its construction throws, it stays
        /// null and bRealTimeAdjust stays false, so neither table method reaches the mailbox.
        /// </summary>
        protected OverclockingMailbox m_overclockingMailboxManager;
        /// <summary>
        /// Command byte for a timing read, placed in bits 32–39 of the mailbox word: 0x1E &lt;&lt;
        /// 32 = 0x0000001E00000000. CheckRealTimeAdjustSupported also sends it as its probe
        /// request.
        /// </summary>
        const UInt64 OVERCLOCKING_REALTIME_TIMING_READ = 0x1EL;
        /// <summary>
        /// Command byte for a timing write, 0x1F &lt;&lt; 32 = 0x0000001F00000000. MRC_Write sends
        /// it only after a 0x1E read has fetched the register's current value.
        /// </summary>
        const UInt64 OVERCLOCKING_REALTIME_TIMING_WRITE = 0x1FL;

        /// <summary>
        /// Set to true by CheckDDRExistStatus when address 0xA0 or 0xA2 returns a nonzero byte.
        /// This class never sets it back to false.
        /// </summary>
        public bool ChannelAddressAExist { get; protected set; }
        /// <summary>
        /// Set to true by CheckDDRExistStatus when address 0xA4 or 0xA6 returns a nonzero byte. It
        /// stays false if the probe throws before reaching them.
        /// </summary>
        public bool ChannelAddressBExist { get; protected set; }

        //DDR4
        #region TC_RFP 0x0
        const UInt32 TC_RFP = 0x0;
        /// <summary>
        /// Fields of register 0. Every field in these blocks has a bit OFFSET, a MASK already
        /// shifted into place (here 0xFF, 8 bits at bit 0) and a _D4 value. MRC_Read takes a field
        /// out as (low word &amp; MASK) &gt;&gt; OFFSET.
        /// </summary>
        const UInt32 RFP_OREF_RI_OFFSET = 0x0;
        const UInt32 RFP_OREF_RI_WIDTH = 0x8;
        const UInt32 RFP_OREF_RI_MASK = 0xFF;
        const UInt32 RFP_OREF_RI_D4 = 0xF;

        const UInt32 RFP_REFRESH_HP_WM_OFFSET = 0x8;
        const UInt32 RFP_REFRESH_HP_WM_WIDTH = 0x4;
        /// <summary>
        /// Four bits starting at bit 8: 0xF &lt;&lt; 8 = 0xF00.
        /// </summary>
        const UInt32 RFP_REFRESH_HP_WM_MASK = 0xF00;
        const UInt32 RFP_REFRESH_HP_WM_D4 = 0x8;

        const UInt32 RFP_REFRESH_PANIC_WM_OFFSET = 0xC;
        const UInt32 RFP_REFRESH_PANIC_WM_WIDTH = 0x4;
        const UInt32 RFP_REFRESH_PANIC_WM_MASK = 0xF000;
        const UInt32 RFP_REFRESH_PANIC_WM_D4 = 0x9;

        /// <summary>
        /// Top byte of register 0: 0xFF &lt;&lt; 24 = 0xFF000000.
        /// </summary>
        const UInt32 RFP_TREFIX9_OFFSET = 0x18;
        const UInt32 RFP_TREFIX9_WIDTH = 0x8;
        const UInt32 RFP_TREFIX9_MASK = 0xFF000000;
        const UInt32 RFP_TREFIX9_D4 = 0x23;
        #endregion

        #region TC_RFTP 0x1
        /// <summary>
        /// Register 1 holds the first two fields that RetrieveTimingTable reads: REFI in bits 0–17,
        /// shown as Dram_RFC1, and RFC in bits 18–30, shown as Dram_RFC1_Slr. Example: a low word
        /// of 0x0C001004 gives REFI 0x1004 and RFC (0x0C001004 &amp; 0x7FFC0000) &gt;&gt; 18 =
        /// 0x300.
        /// </summary>
        const UInt32 RFTP = 0x1;
        const UInt32 RFTP_REFI_OFFSET = 0x0;
        const UInt32 RFTP_REFI_WIDTH = 0x12;
        const UInt32 RFTP_REFI_MASK = 0x3FFFF;
        /// <summary>
        /// Shown for Dram_RFC1 when the REFI field reads zero; that entry is then marked read-only,
        /// so the value is never written back.
        /// </summary>
        const UInt32 RFTP_REFI_D4 = 0x1004;

        const UInt32 RFTP_RFC_OFFSET = 0x12;
        const UInt32 RFTP_RFC_WIDTH = 0xD;
        /// <summary>
        /// Thirteen bits from bit 18: 0x1FFF &lt;&lt; 18 = 0x7FFC0000. The UI range for this field
        /// also ends at 0x1FFF, so an in-range value cannot reach bit 31.
        /// </summary>
        const UInt32 RFTP_RFC_MASK = 0x7FFC0000;
        const UInt32 RFTP_RFC_D4 = 0x180;
        #endregion

        #region TC_SRFTP 0x2
        /// <summary>
        /// Register 2 packs three fields into bits 0–12, 13–23 and 24–30. For example, ZQOPER's
        /// mask is 0x7FF &lt;&lt; 13 = 0xFFE000.
        /// </summary>
        const UInt32 SRFTP = 0x2;
        const UInt32 SRRFTP_XSDLL_OFFSET = 0x0;
        const UInt32 SRRFTP_XSDLL_WIDTH = 0xD;
        const UInt32 SRRFTP_XSDLL_MASK = 0x1FFF;
        const UInt32 SRRFTP_XSDLL_D4 = 0x200;

        const UInt32 SRRFTP_ZQOPER_OFFSET = 0xD;
        const UInt32 SRRFTP_ZQOPER_WIDTH = 0xB;
        const UInt32 SRRFTP_ZQOPER_MASK = 0xFFE000;
        const UInt32 SRRFTP_ZQOPER_D4 = 0x100;

        const UInt32 SRRFTP_MOD_OFFSET = 0x18;
        const UInt32 SRRFTP_MOD_WIDTH = 0x7;
        const UInt32 SRRFTP_MOD_MASK = 0x7F000000;
        const UInt32 SRRFTP_MOD_D4 = 0x0;
        #endregion

        #region TC_REFRESH 0x3
        /// <summary>
        /// Register 3 has a 13-bit interval at bit 0 followed by single-bit flags. A one-bit
        /// field's mask is 1 &lt;&lt; OFFSET, e.g. 1 &lt;&lt; 13 = 0x2000 for the stolen-refresh
        /// flag.
        /// </summary>
        const UInt32 MC_REFRESH = 0x3;
        const UInt32 STAGGER_REF_INTERVAL_OFFSET = 0x0;
        const UInt32 STAGGER_REF_INTERVAL_WIDTH = 0xD;
        const UInt32 STAGGER_REF_INTERVAL_MASK = 0x1FFF;
        const UInt32 STAGGER_REF_INTERVAL_D4 = 0x0;

        const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_OFFSET = 0xD;
        const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_WIDTH = 0x1;
        const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_MASK = 0x2000;
        const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_D4 = 0x0;

        const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_OFFSET = 0xE;
        const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_WIDTH = 0x1;
        const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_MASK = 0x400;
        const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_D4 = 0x0;
        #endregion

        #region ZQCAL_L 0x4
        #region TC_ZQCAL_L 0x4 
        /// <summary>
        /// Register 4 splits into a 10-bit field at bit 0 (mask 0x3FF) and an 11-bit field at bit
        /// 10 (0x7FF &lt;&lt; 10 = 0x1FFC00).
        /// </summary>
        const UInt32 TC_ZQCAL_L = 0x4;
        const UInt32 ZQCAL_ZQCS_PERIOD_OFFSET = 0x0;
        const UInt32 ZQCAL_ZQCS_PERIOD_WIDTH = 0xA;
        const UInt32 ZQCAL_ZQCS_PERIOD_MASK = 0x3FF;
        const UInt32 ZQCAL_ZQCS_PERIOD_D4 = 0x80;

        const UInt32 ZQCAL_TZQCS_OFFSET = 0xA;
        const UInt32 ZQCAL_TZQCS_WIDTH = 0xB;
        const UInt32 ZQCAL_TZQCS_MASK = 0x1FFC00;
        const UInt32 ZQCAL_TZQCS_D4 = 0x40;
        #endregion
        #endregion

        #region ZQCAL_H 0x5
        #region TC_ZQCAL_H 0x5
        /// <summary>
        /// Register 5 holds one 13-bit field at bit 0 with mask 0x1FFF and default 0x320.
        /// </summary>
        const UInt32 TC_ZQCAL_H = 0x5;
        const UInt32 ZQCAL_H_TZQCAL_OFFSET = 0x0;
        const UInt32 ZQCAL_H_TZQCAL_WIDTH = 0xD;
        const UInt32 ZQCAL_H_TZQCAL_MASK = 0x1FFF;
        const UInt32 ZQCAL_H_TZQCAL_D4 = 0x320;
        #endregion
        #endregion

        #region PRE_L 0x6
        #region TC_PRE_L 0x6
        /// <summary>
        /// Register 6. Of its fields, only TRP in bits 0–7 is read and written here, under the
        /// entry Dram_Read_Preamble.
        /// </summary>
        const UInt32 PRE_L = 0x6;
        const UInt32 PRE_TRP_OFFSET = 0x0;
        const UInt32 PRE_TRP_WIDTH = 0x8;
        const UInt32 PRE_TRP_MASK = 0xFF;
        /// <summary>
        /// Shown for Dram_Read_Preamble, and made read-only, when bits 0–7 of register 6 read zero.
        /// </summary>
        const UInt32 PRE_TRP_D4 = 0x28;

        const UInt32 PRE_TRPab_OFFSET = 0x8;
        const UInt32 PRE_TRPab_WIDTH = 0x5;
        const UInt32 PRE_TRPab_MASK = 0x1F00;
        const UInt32 PRE_TRPab_D4 = 0x0;

        /// <summary>
        /// Seven bits from bit 13: 0x7F &lt;&lt; 13 = 0xFE000.
        /// </summary>
        const UInt32 PRE_TRDPRE_OFFSET = 0xD;
        const UInt32 PRE_TRDPRE_WIDTH = 0x7;
        const UInt32 PRE_TRDPRE_MASK = 0xFE000;
        const UInt32 PRE_TRDPRE_D4 = 0x6;

        const UInt32 PRE_TPPD_OFFSET = 0x14;
        const UInt32 PRE_TPPD_WIDTH = 0x4;
        const UInt32 PRE_TPPD_MASK = 0xF00000;
        const UInt32 PRE_TPPD_D4 = 0x4;
        #endregion
        #endregion

        #region PRE_H 0x7
        #region TC_PRE_H 0x7
        /// <summary>
        /// Register 7 feeds two entries: TRAS in bits 10–18 is shown as Dram_TCPDED1 and TRCD in
        /// bits 19–26 as Dram_TRCD. A low word of 0x00413418 gives TWRPRE 0x18, TRAS (0x13400
        /// &gt;&gt; 10) = 0x4D and TRCD (0x400000 &gt;&gt; 19) = 0x8, the same numbers as the _D4
        /// values.
        /// </summary>
        const UInt32 PRE_H = 0x7;
        const UInt32 PRE_H_TWRPRE_OFFSET = 0x0;
        const UInt32 PRE_H_TWRPRE_WIDTH = 0xA;
        const UInt32 PRE_H_TWRPRE_MASK = 0x3FF;
        const UInt32 PRE_H_TWRPRE_D4 = 0x18;

        const UInt32 PRE_H_TRAS_OFFSET = 0xA;
        const UInt32 PRE_H_TRAS_WIDTH = 0x9;
        const UInt32 PRE_H_TRAS_MASK = 0x7FC00;
        /// <summary>
        /// Fallback shown for Dram_TCPDED1 when the TRAS bits read zero.
        /// </summary>
        const UInt32 PRE_H_TRAS_D4 = 0x4D;

        const UInt32 PRE_H_TRCD_OFFSET = 0x13;
        const UInt32 PRE_H_TRCD_WIDTH = 0x8;
        const UInt32 PRE_H_TRCD_MASK = 0x7F80000;
        const UInt32 PRE_H_TRCD_D4 = 0x8;
        #endregion
        #endregion

        #region ACT 0x8
        #region TC_ACT 0x8
        /// <summary>
        /// Register 8 holds FAW in bits 0–8 (Dram_TFAW1), TRRD_SG in bits 9–14 (Dram_TRRD_S1) and
        /// TRRD_DG in bits 15–21 (Dram_TRRD_L1). Writing any one of them reads the register first,
        /// so the other two keep their bits.
        /// </summary>
        const UInt32 ACT = 0x8;
        const UInt32 ACT_FAW_OFFSET = 0x0;
        const UInt32 ACT_FAW_WIDTH = 0x9;
        const UInt32 ACT_FAW_MASK = 0x1FF;
        const UInt32 ACT_FAW_D4 = 0x28;

        const UInt32 ACT_TRRD_SG_OFFSET = 0x9;
        const UInt32 ACT_TRRD_SG_WIDTH = 0x6;
        const UInt32 ACT_TRRD_SG_MASK = 0x7E00;
        const UInt32 ACT_TRRD_SG_D4 = 0x4;

        const UInt32 ACT_TRRD_DG_OFFSET = 0xF;
        const UInt32 ACT_TRRD_DG_WIDTH = 0x7;
        /// <summary>
        /// Seven bits from bit 15: 0x7F &lt;&lt; 15 = 0x3F8000.
        /// </summary>
        const UInt32 ACT_TRRD_DG_MASK = 0x3F8000;
        const UInt32 ACT_TRRD_DG_D4 = 0x4;
        #endregion
        #endregion

        #region RDRD 0x9
        #region TC_RDRD 0x9
        /// <summary>
        /// Register 9 packs four fields a byte apart: 7 bits at 0 and at 8, and 8 bits at 16 and at
        /// 24. RetrieveTimingTable shows RRSG, RRDG, RRDR and RRDD as TRDRD_DG1, TRDRD_dr1,
        /// TRDRD_drr1 and TRDRD_dd1. UpdateTimingTable writes them back with the same pairing.
        /// </summary>
        const UInt32 RDRD = 0x9;
        const UInt32 RDRD_RRSG_OFFSET = 0x0;
        const UInt32 RDRD_RRSG_WIDTH = 0x7;
        const UInt32 RDRD_RRSG_MASK = 0x7F;
        const UInt32 RDRD_RRSG_D4 = 0x4;

        const UInt32 RDRD_RRDG_OFFSET = 0x8;
        const UInt32 RDRD_RRDG_WIDTH = 0x7;
        const UInt32 RDRD_RRDG_MASK = 0x7F00;
        const UInt32 RDRD_RRDG_D4 = 0x4;

        const UInt32 RDRD_RRDR_OFFSET = 0x10;
        const UInt32 RDRD_RRDR_WIDTH = 0x8;
        const UInt32 RDRD_RRDR_MASK = 0xFF0000;
        const UInt32 RDRD_RRDR_D4 = 0x4;

        const UInt32 RDRD_RRDD_OFFSET = 0x18;
        const UInt32 RDRD_RRDD_WIDTH = 0x8;
        /// <summary>
        /// Bits 24–31, so MRC_Read's shift yields at most 0xFF000000 &gt;&gt; 24 = 0xFF, which is
        /// the UI maximum for TRDRD_dd1.
        /// </summary>
        const UInt32 RDRD_RRDD_MASK = 0xFF000000;
        const UInt32 RDRD_RRDD_D4 = 0x4;
        #endregion
        #endregion

        #region RDWR 0xA
        #region TC_RDWR 0xA
        /// <summary>
        /// Register 10 has four 8-bit fields at bits 0, 8, 16 and 24, shown as TRDWR_SG1,
        /// TRDWR_DG1, TRDWR_dr1 and TRDWR_dd1. Each UI range stops at 0xFF, the full width of its
        /// field.
        /// </summary>
        const UInt32 RDWR = 0xA;
        const UInt32 RDWR_RWSG_OFFSET = 0x0;
        const UInt32 RDWR_RWSG_WIDTH = 0x8;
        const UInt32 RDWR_RWSG_MASK = 0xFF;
        const UInt32 RDWR_RWSG_D4 = 0x4;

        const UInt32 RDWR_RWDG_OFFSET = 0x8;
        const UInt32 RDWR_RWDG_WIDTH = 0x8;
        const UInt32 RDWR_RWDG_MASK = 0xFF00;
        const UInt32 RDWR_RWDG_D4 = 0x4;

        const UInt32 RDWR_RWDR_OFFSET = 0x10;
        const UInt32 RDWR_RWDR_WIDTH = 0x8;
        const UInt32 RDWR_RWDR_MASK = 0xFF0000;
        const UInt32 RDWR_RWDR_D4 = 0x4;

        const UInt32 RDWR_RWDD_OFFSET = 0x18;
        const UInt32 RDWR_RWDD_WIDTH = 0x8;
        const UInt32 RDWR_RWDD_MASK = 0xFF000000;
        const UInt32 RDWR_RWDD_D4 = 0x4;
        #endregion
        #endregion

        #region WRRD 0xB
        #region TC_WRRD 0xB
        /// <summary>
        /// Register 11 has uneven fields: 9 bits at 0, 9 bits at 9, 7 bits at 18, and a top field
        /// from bit 25. Entries TWRRD_SG1, TWRRD_DG1, TWRRD_dr1 and TWRRD_dd1 use them in that
        /// order, with UI maxima 0x1FF, 0x1FF, 0x7F and 0x7F.
        /// </summary>
        const UInt32 WRRD = 0xB;
        const UInt32 WRRD_WRSG_OFFSET = 0x0;
        const UInt32 WRRD_WRSG_WIDTH = 0x9;
        const UInt32 WRRD_WRSG_MASK = 0x1FF;
        const UInt32 WRRD_WRSG_D4 = 0x4;

        const UInt32 WRRD_WRDG_OFFSET = 0x9;
        const UInt32 WRRD_WRDG_WIDTH = 0x9;
        /// <summary>
        /// Nine bits from bit 9: 0x1FF &lt;&lt; 9 = 0x3FE00.
        /// </summary>
        const UInt32 WRRD_WRDG_MASK = 0x3FE00;
        const UInt32 WRRD_WRDG_D4 = 0x4;

        const UInt32 WRRD_WRDR_OFFSET = 0x12;
        const UInt32 WRRD_WRDR_WIDTH = 0x7;
        /// <summary>
        /// Seven bits from bit 18: 0x7F &lt;&lt; 18 = 0x1FC0000.
        /// </summary>
        const UInt32 WRRD_WRDR_MASK = 0x1FC0000;
        const UInt32 WRRD_WRDR_D4 = 0x4;

        const UInt32 WRRD_WRDD_OFFSET = 0x19;
        const UInt32 WRRD_WRDD_WIDTH = 0x8;
        const UInt32 WRRD_WRDD_MASK = 0xFE000000;
        const UInt32 WRRD_WRDD_D4 = 0x4;
        #endregion
        #endregion

        #region WRWR 0xC
        #region TC_WRWR 0xC
        /// <summary>
        /// Register 12 has four 8-bit fields a byte apart, shown as T2WR1, TWRWR_DG1, TWRWR_dr1 and
        /// TWRWR_dd1. The UI limits the first three to 0x7F and the last to 0xFF.
        /// </summary>
        const UInt32 WRWR = 0xC;
        const UInt32 WRWR_WWSG_OFFSET = 0x0;
        const UInt32 WRWR_WWSG_WIDTH = 0x8;
        const UInt32 WRWR_WWSG_MASK = 0xFF;
        const UInt32 WRWR_WWSG_D4 = 0x4;

        const UInt32 WRWR_WWDG_OFFSET = 0x8;
        const UInt32 WRWR_WWDG_WIDTH = 0x8;
        const UInt32 WRWR_WWDG_MASK = 0xFF00;
        const UInt32 WRWR_WWDG_D4 = 0x4;

        const UInt32 WRWR_WWDR_OFFSET = 0x10;
        const UInt32 WRWR_WWDR_WIDTH = 0x8;
        const UInt32 WRWR_WWDR_MASK = 0xFF0000;
        const UInt32 WRWR_WWDR_D4 = 0x4;

        const UInt32 WRWR_WWDD_OFFSET = 0x18;
        const UInt32 WRWR_WWDD_WIDTH = 0x8;
        const UInt32 WRWR_WWDD_MASK = 0xFF000000;
        const UInt32 WRWR_WWDD_D4 = 0x4;
        #endregion
        #endregion

        #region ROUNDTRIP_LATENCY 0xD
        #region TC_ROUNDTRIP_LATENCY 0xD
        /// <summary>
        /// Register 13 stores one byte per rank for ranks 0–3, each with default 0x19. Rank n sits
        /// at bit 8·n, e.g. rank 2 at offset 0x10 with mask 0xFF0000.
        /// </summary>
        const UInt32 ROUNDTRIP_LATENCY = 0xD;
        const UInt32 RTL_R0_LATENCY_OFFSET = 0x0;
        const UInt32 RTL_R0_LATENCY_WIDTH = 0x8;
        const UInt32 RTL_R0_LATENCY_MASK = 0xFF;
        const UInt32 RTL_R0_LATENCY_D4 = 0x19;

        const UInt32 RTL_R1_LATENCY_OFFSET = 0x8;
        const UInt32 RTL_R1_LATENCY_WIDTH = 0x8;
        const UInt32 RTL_R1_LATENCY_MASK = 0xFF00;
        const UInt32 RTL_R1_LATENCY_D4 = 0x19;

        const UInt32 RTL_R2_LATENCY_OFFSET = 0x10;
        const UInt32 RTL_R2_LATENCY_WIDTH = 0x8;
        const UInt32 RTL_R2_LATENCY_MASK = 0xFF0000;
        const UInt32 RTL_R2_LATENCY_D4 = 0x19;

        const UInt32 RTL_R3_LATENCY_OFFSET = 0x18;
        const UInt32 RTL_R3_LATENCY_WIDTH = 0x8;
        const UInt32 RTL_R3_LATENCY_MASK = 0xFF000000;
        const UInt32 RTL_R3_LATENCY_D4 = 0x19;
        #endregion
        #endregion

        #region ROUNDTRIP_LATENCY_H 0xE
        #region TC_ROUNDTRIP_LATENCY_H 0xE
        /// <summary>
        /// Register 14 uses the same one-byte-per-rank layout for ranks 4–7, again with offsets 0,
        /// 8, 16 and 24 inside its own 32-bit value.
        /// </summary>
        const UInt32 ROUNDTRIP_LATENCY_H = 0xE;
        const UInt32 RTL_H_R4_LATENCY_OFFSET = 0x0;
        const UInt32 RTL_H_R4_LATENCY_WIDTH = 0x8;
        const UInt32 RTL_H_R4_LATENCY_MASK = 0xFF;
        const UInt32 RTL_H_R4_LATENCY_D4 = 0x19;

        const UInt32 RTL_H_R5_LATENCY_OFFSET = 0x8;
        const UInt32 RTL_H_R5_LATENCY_WIDTH = 0x8;
        const UInt32 RTL_H_R5_LATENCY_MASK = 0xFF00;
        const UInt32 RTL_H_R5_LATENCY_D4 = 0x19;

        const UInt32 RTL_H_R6_LATENCY_OFFSET = 0x10;
        const UInt32 RTL_H_R6_LATENCY_WIDTH = 0x8;
        const UInt32 RTL_H_R6_LATENCY_MASK = 0xFF0000;
        const UInt32 RTL_H_R6_LATENCY_D4 = 0x19;

        const UInt32 RTL_H_R7_LATENCY_OFFSET = 0x18;
        const UInt32 RTL_H_R7_LATENCY_WIDTH = 0x8;
        const UInt32 RTL_H_R7_LATENCY_MASK = 0xFF000000;
        const UInt32 RTL_H_R7_LATENCY_D4 = 0x19;
        #endregion
        #endregion

        #region PWRDN 0xF
        #region TC_PWRDN 0xF
        /// <summary>
        /// Register 15 has three 7-bit fields at bits 0, 7 and 14 and an 8-bit field at 21 (0xFF
        /// &lt;&lt; 21 = 0x1FE00000). Only TCKE in bits 0–6 is exchanged with the UI, as Dram_Tcke.
        /// </summary>
        const UInt32 PWRDN = 0xF;
        const UInt32 PWRDN_TCKE_OFFSET = 0x0;
        const UInt32 PWRDN_TCKE_WIDTH = 0x7;
        const UInt32 PWRDN_TCKE_MASK = 0x7F;
        const UInt32 PWRDN_TCKE_D4 = 0x12;

        const UInt32 PWRDN_XP_OFFSET = 0x7;
        const UInt32 PWRDN_XP_WIDTH = 0x7;
        const UInt32 PWRDN_XP_MASK = 0x3F80;
        const UInt32 PWRDN_XP_D4 = 0x4;

        const UInt32 PWRDN_XPDLL_OFFSET = 0xE;
        const UInt32 PWRDN_XPDLL_WIDTH = 0x7;
        const UInt32 PWRDN_XPDLL_MASK = 0x1FC000;
        const UInt32 PWRDN_XPDLL_D4 = 0x4;

        const UInt32 PWRDN_RDPDEN_OFFSET = 0x15;
        const UInt32 PWRDN_RDPDEN_WIDTH = 0x8;
        const UInt32 PWRDN_RDPDEN_MASK = 0x1FE00000;
        const UInt32 PWRDN_RDPDEN_D4 = 0x4;
        #endregion
        #endregion

        #region PWRDN_H 0x10 
        #region TC_PWRDN_H 0x10
        /// <summary>
        /// Register 16 has a 10-bit field at 0, two 6-bit fields at 10 and 16, and two 5-bit fields
        /// at 22 and 27. The last one reaches bit 31: 0x1F &lt;&lt; 27 = 0xF8000000.
        /// </summary>
        const UInt32 PWRDN_H = 0x10;
        const UInt32 PWRDN_H_WRPDEN_OFFSET = 0x0;
        const UInt32 PWRDN_H_WRPDEN_WIDTH = 0xA;
        const UInt32 PWRDN_H_WRPDEN_MASK = 0x3FF;
        const UInt32 PWRDN_H_WRPDEN_D4 = 0x4;

        const UInt32 PWRDN_H_CSH_OFFSET = 0xA;
        const UInt32 PWRDN_H_CSH_WIDTH = 0x6;
        const UInt32 PWRDN_H_CSH_MASK = 0xFC00;
        const UInt32 PWRDN_H_CSH_D4 = 0x4;

        const UInt32 PWRDN_H_CSL_OFFSET = 0x10;
        const UInt32 PWRDN_H_CSL_WIDTH = 0x6;
        const UInt32 PWRDN_H_CSL_MASK = 0x3F0000;
        const UInt32 PWRDN_H_CSL_D4 = 0x4;

        const UInt32 PWRDN_H_CA2CS_OFFSET = 0x16;
        const UInt32 PWRDN_H_CA2CS_WIDTH = 0x5;
        const UInt32 PWRDN_H_CA2CS_MASK = 0x7C00000;
        const UInt32 PWRDN_H_CA2CS_D4 = 0x4;

        const UInt32 PWRDN_H_PRPDEN_OFFSET = 0x1B;
        const UInt32 PWRDN_H_PRPDEN_WIDTH = 0x5;
        const UInt32 PWRDN_H_PRPDEN_MASK = 0xF8000000;
        const UInt32 PWRDN_H_PRPDEN_D4 = 0x4;
        #endregion
        #endregion

        #region ODT 0x11
        #region TC_ODT 0x11
        /// <summary>
        /// Register 17 has four 4-bit fields in bits 0–15, then TCL in bits 16–22 and TCWL in bits
        /// 24–31. TCL is the field shown as Dram_TCL: a low word of 0x06280000 gives (0x06280000
        /// &amp; 0x7F0000) &gt;&gt; 16 = 0x28 and a TCWL of 0x06.
        /// </summary>
        const UInt32 ODT = 0x11;
        const UInt32 ODT_READ_OFFSET= 0x0;
        const UInt32 ODT_READ_WIDTH = 0x4;
        const UInt32 ODT_READ_MASK = 0xF;
        const UInt32 ODT_READ_D4 = 0x0;

        const UInt32 ODT_READ_DELAY_OFFSET= 0x4;
        const UInt32 ODT_READ_DELAY_WIDTH = 0x4;
        const UInt32 ODT_READ_DELAY_MASK = 0xF0;
        const UInt32 ODT_READ_DELAY_D4 = 0x0;

        const UInt32 ODT_WRITE_DURATION_OFFSET= 0x8;
        const UInt32 ODT_WRITE_DURATION_WIDTH = 0x4;
        const UInt32 ODT_WRITE_DURATION_MASK = 0xF00;
        const UInt32 ODT_WRITE_DURATION_D4 = 0x0;

        const UInt32 ODT_WRITE_DELAY_OFFSET= 0xC;
        const UInt32 ODT_WRITE_DELAY_WIDTH = 0x4;
        const UInt32 ODT_WRITE_DELAY_MASK = 0xF000;
        const UInt32 ODT_WRITE_DELAY_D4 = 0x0;

        const UInt32 ODT_TCL_OFFSET = 0x10;
        const UInt32 ODT_TCL_WIDTH = 0x7;
        const UInt32 ODT_TCL_MASK = 0x7F0000;
        const UInt32 ODT_TCL_D4 = 0x28;

        const UInt32 ODT_TCWL_OFFSET = 0x18;
        const UInt32 ODT_TCWL_WIDTH = 0x8;
        const UInt32 ODT_TCWL_MASK = 0xFF000000;
        const UInt32 ODT_TCWL_D4 = 0x6;
        #endregion
        #endregion

        #region ODT_H 0x12
        #region TC_ODT_H 0x12
        /// <summary>
        /// Register 18 has a 6-bit field at 0, one flag bit at 6 (mask 0x40) and a 2-bit field at
        /// bits 7–8 (0x3 &lt;&lt; 7 = 0x180).
        /// </summary>
        const UInt32 ODT_H = 0x12;
        const UInt32 ODT_H_TAONPD_OFFSET = 0x0;
        const UInt32 ODT_H_TAONPD_WIDTH = 0x6;
        const UInt32 ODT_H_TAONPD_MASK = 0x3F;
        const UInt32 ODT_H_TAONPD_D4 = 0x4;

        const UInt32 ODT_H_WRITE_EARLY_OFFSET = 0x6;
        const UInt32 ODT_H_WRITE_EARLY_WIDTH = 0x1;
        const UInt32 ODT_H_WRITE_EARLY_MASK = 0x40;
        const UInt32 ODT_H_WRITE_EARLY_D4 = 0x0;

        const UInt32 ODT_H_PTRSEP_OFFSET= 0x7;
        const UInt32 ODT_H_PTRSEP_WIDTH = 0x2;
        const UInt32 ODT_H_PTRSEP_MASK = 0x180;
        const UInt32 ODT_H_PTRSEP_D4 = 0x0;
        #endregion
        #endregion

        #region ODT_MATRIX 0x13
        #region ODT_MATRIX
        /// <summary>
        /// Register 19 is split into eight 4-bit nibbles: R0–R3 in the low half and W0–W3 in the
        /// high half. Nibble n has offset 4·n and mask 0xF &lt;&lt; 4·n, e.g. W3 at 0x1C with mask
        /// 0xF0000000.
        /// </summary>
        const UInt32 ODT_MATRIX = 0x13;
        const UInt32 ODT_MATRIX_READ_R0_OFFSET= 0x0;
        const UInt32 ODT_MATRIX_READ_R0_WIDTH = 0x4;
        const UInt32 ODT_MATRIX_READ_R0_MASK = 0xF;
        const UInt32 ODT_MATRIX_READ_R0_D4 = 0x0;

        const UInt32 ODT_MATRIX_READ_R1_OFFSET= 0x4;
        const UInt32 ODT_MATRIX_READ_R1_WIDTH = 0x4;
        const UInt32 ODT_MATRIX_READ_R1_MASK = 0xF0;
        const UInt32 ODT_MATRIX_READ_R1_D4 = 0x0;

        const UInt32 ODT_MATRIX_READ_R2_OFFSET= 0x8;
        const UInt32 ODT_MATRIX_READ_R2_WIDTH = 0x4;
        const UInt32 ODT_MATRIX_READ_R2_MASK = 0xF00;
        const UInt32 ODT_MATRIX_READ_R2_D4 = 0x0;

        const UInt32 ODT_MATRIX_READ_R3_OFFSET= 0xC;
        const UInt32 ODT_MATRIX_READ_R3_WIDTH = 0x4;
        const UInt32 ODT_MATRIX_READ_R3_MASK = 0xF000;
        const UInt32 ODT_MATRIX_READ_R3_D4 = 0x0;


        const UInt32 ODT_MATRIX_READ_W0_OFFSET= 0x10;
        const UInt32 ODT_MATRIX_READ_W0_WIDTH = 0x4;
        const UInt32 ODT_MATRIX_READ_W0_MASK = 0xF0000;
        const UInt32 ODT_MATRIX_READ_W0_D4 = 0x0;

        const UInt32 ODT_MATRIX_READ_W1_OFFSET= 0x14;
        const UInt32 ODT_MATRIX_READ_W1_WIDTH = 0x4;
        const UInt32 ODT_MATRIX_READ_W1_MASK = 0xF00000;
        const UInt32 ODT_MATRIX_READ_W1_D4 = 0x0;

        const UInt32 ODT_MATRIX_READ_W2_OFFSET= 0x18;
        const UInt32 ODT_MATRIX_READ_W2_WIDTH = 0x4;
        const UInt32 ODT_MATRIX_READ_W2_MASK = 0xF000000;
        const UInt32 ODT_MATRIX_READ_W2_D4 = 0x0;

        const UInt32 ODT_MATRIX_READ_W3_OFFSET= 0x1C;
        const UInt32 ODT_MATRIX_READ_W3_WIDTH = 0x4;
        const UInt32 ODT_MATRIX_READ_W3_MASK = 0xF0000000;
        const UInt32 ODT_MATRIX_READ_W3_D4 = 0x0;
        #endregion
        #endregion

        #region CFG 0x14
        #region TC_CFG 0x14
        /// <summary>
        /// Register 20 mixes small fields: 3 bits at 0, 2 at 3 (0x18), 3 at 5 (0xE0), 4 at 8
        /// (0xF00) and 2 at 28 (0x3 &lt;&lt; 28 = 0x30000000).
        /// </summary>
        const UInt32 CFG = 0x14;
        const UInt32 CFG_DRAM_TECH_OFFSET= 0x0;
        const UInt32 CFG_DRAM_TECH_WIDTH = 0x3;
        const UInt32 CFG_DRAM_TECH_MASK = 0x7;
        const UInt32 CFG_DRAM_TECH_D4 = 0x0;

        const UInt32 CFG_CMD_STRETCH_OFFSET= 0x3;
        const UInt32 CFG_CMD_STRETCH_WIDTH = 0x2;
        const UInt32 CFG_CMD_STRETCH_MASK = 0x18;
        const UInt32 CFG_CMD_STRETCH_D4 = 0x0;

        const UInt32 CFG_N1_RATIO_OFFSET= 0x5;
        const UInt32 CFG_N1_RATIO_WIDTH = 0x3;
        const UInt32 CFG_N1_RATIO_MASK = 0xE0;
        const UInt32 CFG_N1_RATIO_D4 = 0x1;

        const UInt32 CFG_ADDR_MIRROR_OFFSET= 0x8;
        const UInt32 CFG_ADDR_MIRROR_WIDTH = 0x4;
        const UInt32 CFG_ADDR_MIRROR_MASK = 0xF00;
        const UInt32 CFG_ADDR_MIRROR_D4 = 0x0;

        const UInt32 CFG_X8_DEVICE_OFFSET= 0x1C;
        const UInt32 CFG_X8_DEVICE_WIDTH = 0x2;
        const UInt32 CFG_X8_DEVICE_MASK = 0x30000000;
        const UInt32 CFG_X8_DEVICE_D4 = 0x0;
        #endregion
        #endregion

        #region CFG_H 0x15
        #region TC_CFG_H 0x15
        /// <summary>
        /// Register 21 has a 6-bit field at bits 7–12 (0x3F &lt;&lt; 7 = 0x1F80) and a 5-bit field
        /// at bits 24–28 (0x1F &lt;&lt; 24 = 0x1F000000).
        /// </summary>
        const UInt32 CFG_H = 0x15;
        const UInt32 CFG_CK_TO_CKE_OFFSET= 0x7;
        const UInt32 CFG_CK_TO_CKE_WIDTH = 0x6;
        const UInt32 CFG_CK_TO_CKE_MASK = 0x1F80;
        const UInt32 CFG_CK_TO_CKE_D4 = 0x2;

        const UInt32 CFG_CPDED_OFFSET= 0x18;
        const UInt32 CFG_CPDED_WIDTH = 0x5;
        const UInt32 CFG_CPDED_MASK = 0x1F000000;
        const UInt32 CFG_CPDED_D4 = 0x0;
        #endregion
        #endregion
        /// <summary>
        /// The order of steps matters. The SMBus probe runs first and catches its own errors inside
        /// its try, so the presence flags survive a later mailbox failure. The mailbox must exist
        /// before CheckRealTimeAdjustSupported writes to it. If either of those two steps throws,
        /// bRealTimeAdjust keeps its default of false, so GetTimingTable adds nothing and
        /// SetTimingTable writes nothing.
        /// </summary>
        public PhysicalMemoryRaptorlake()
            : base()
        {
            try
            {
                CheckDDRExistStatus();

                m_overclockingMailboxManager = new OverclockingMailbox();
                bRealTimeAdjust = this.CheckRealTimeAdjustSupported();
            }
            catch
            {
                // Reached when any step in the try throws, including the SMBusCommand construction
                // in CheckDDRExistStatus, which sits outside that method's own try. ChannelAddress
                // is an inherited member, cleared here.
                ChannelAddress = 0;
            }
        }

        /// <summary>
        /// Assigned only by the constructor, from the probe result. It starts false, so a failed
        /// probe or a constructor exception disables both table methods.
        /// </summary>
        private Boolean bRealTimeAdjust { get; set; }
        #region inherited from PhysicalMemorySandyBridge

        /// <summary>
        /// Appends to the caller's list instead of replacing it. Exceptions from the mailbox reach
        /// the caller unchanged through the bare rethrow, which keeps the original stack trace.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                this.RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the editable entries of the caller's list to hardware without changing the list.
        /// If a write throws part-way, earlier writes stay in effect and later entries are not
        /// written.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                this.UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        //********************************************************************************************
        #region private members of class PhysicalMemoryRaptorlake
        protected void InitObject4SMBusCommand(UInt32 busNumber, UInt32 deviceNumber, UInt32 functionNumber, out UInt32 pDeviceVendorID, out UInt32 pSMBusIoPort, out SMBusCommand pNewSMBusCommand)
        {
            // All three outputs get defaults first, so an early return after a failed base-address
            // read hands back a zero vendor ID, a zero port and a null command.
            pDeviceVendorID = 0;
            pSMBusIoPort = 0;
            pNewSMBusCommand = null;
            {
                // Read fills pDeviceVendorID and pSMBusIoPort from the PCI function at busNumber,
                // deviceNumber and functionNumber. The command object is built only when Read
                // returns true.
                if (false == new SMBusBaseAddress(busNumber, deviceNumber, functionNumber).Read(out pDeviceVendorID, out pSMBusIoPort))
                {
                    return;
                }
            }
            // Binds the new SMBus command to the I/O port just read; CheckDDRExistStatus uses this
            // object for every byte it reads.
            pNewSMBusCommand = new SMBusCommand(pSMBusIoPort);
        }
        /// <summary>
        /// Builds the list of timing entries shown to the user. Nothing is added when real-time
        /// adjustment is unsupported, so the caller's list stays as it was. Every entry is reported
        /// as ChannelMutual, because the read carries no channel selector.
        /// </summary>
        void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Shared by all 26 entries; each MRC_Read overwrites it before it is used.
            UInt32 nTimingValue = 0;
            if(!bRealTimeAdjust)
                return;
            try
            {
                //MemoryTimingParameters.Dram_RFC1
                {
                    // Each block below builds an entry, reads one field, keeps it if nonzero and
                    // otherwise substitutes the field's _D4 constant, then attaches one value
                    // range and appends the entry.
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_RFC1;
                    // Formats the Register value into a fixed sentence, so each entry's hint
                    // differs only in that name.
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Reads bits 0–17 of register 1 with no channel bits, so only the value
                    // returned for that request is seen.
                    MRC_Read(RFTP, RFTP_REFI_OFFSET, RFTP_REFI_MASK, out nTimingValue);
                    // A zero field cannot be told apart from an empty reply, so it is replaced
                    // below instead of shown.
                    if (nTimingValue > 0)
                    {
                        // The field is at most 18 bits (0x3FFFF), so the Int32 cast keeps its
                        // value unchanged.
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        // Shows 0x1004 and marks the entry read-only. UpdateTimingTable skips
                        // read-only entries, so this fallback is never written to hardware.
                        nTimingValue = RFTP_REFI_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // The maximum 0x3FFFF is the full 18-bit REFI field, so a UI value cannot
                    // spill into RFC at bit 18.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3FFFF, BaseValue = 0x7D0, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_RFC1_Slr
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_RFC1_Slr;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 18–30 of register 1, taken as (low word & 0x7FFC0000) >> 18; e.g.
                    // 0x0C000000 gives 0x300.
                    MRC_Read(RFTP, RFTP_RFC_OFFSET, RFTP_RFC_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        // Falls back to 0x180 and locks the entry when the RFC bits read zero.
                        nTimingValue = RFTP_RFC_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // The maximum 0x1FFF fills the 13-bit RFC field exactly.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1FFF, BaseValue = 0x5A, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_Read_Preamble
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_Read_Preamble;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 0–7 of register 6; no shift is applied because the offset is 0.
                    MRC_Read(PRE_L, PRE_TRP_OFFSET, PRE_TRP_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        // Falls back to 0x28 and locks the entry when the byte reads zero.
                        nTimingValue = PRE_TRP_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0xFF covers the whole 8-bit field, so any accepted value fits without
                    // touching bit 8.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x8, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_TCPDED1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_TCPDED1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 10–18 of register 7; a low word containing 0x13400 yields 0x13400 >> 10
                    // = 0x4D.
                    MRC_Read(PRE_H, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        // Falls back to 0x4D and locks the entry when the TRAS bits read zero.
                        nTimingValue = PRE_H_TRAS_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0x1FF is the full 9-bit TRAS range; larger values would reach TRCD at bit 19
                    // in MRC_Write.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1FF, BaseValue = 0x1C, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_TFAW1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_TFAW1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 0–8 of register 8; the mask 0x1FF takes FAW only.
                    MRC_Read(ACT, ACT_FAW_OFFSET, ACT_FAW_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = ACT_FAW_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0x1FF matches the 9-bit FAW field; anything larger would run into TRRD_SG at
                    // bit 9.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1FF, BaseValue = 0x10, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_TRRD_S1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_TRRD_S1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 9–14 of register 8; a low word of 0x0800 gives (0x0800 & 0x7E00) >> 9 =
                    // 4.
                    MRC_Read(ACT, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = ACT_TRRD_SG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0x3F fills the 6-bit field. BaseValue here is 0x1, while the other entries
                    // of this register use 0x10 and 0x4.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x3F, BaseValue = 0x1, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_TRRD_L1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_TRRD_L1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 15–21 of register 8; 0x20000 in the low word gives 0x20000 >> 15 = 4.
                    MRC_Read(ACT, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = ACT_TRRD_DG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0x7F fills the 7-bit TRRD_DG field.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TRDRD_DG1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TRDRD_DG1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 0–6 of register 9 (RRSG), shown under TRDRD_DG1.
                    MRC_Read(RDRD, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = RDRD_RRSG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0x7F matches the 7-bit mask, so bit 7, which lies between the first two
                    // fields, is never set by a UI value.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TRDRD_dr1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TRDRD_dr1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 8–14 of register 9 (RRDG), shown under TRDRD_dr1.
                    MRC_Read(RDRD, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = RDRD_RRDG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TRDRD_drr1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TRDRD_drr1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 16–23 of register 9 (RRDR), shown under TRDRD_drr1.
                    MRC_Read(RDRD, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = RDRD_RRDR_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TRDRD_dd1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TRDRD_dd1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 24–31 of register 9 (RRDD); the right shift by 24 leaves at most 0xFF.
                    MRC_Read(RDRD, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = RDRD_RRDD_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TRDWR_SG1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TRDWR_SG1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 0–7 of register 10; with offset 0 the masked value is already the field
                    // value.
                    MRC_Read(RDWR, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = RDWR_RWSG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TRDWR_DG1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TRDWR_DG1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);
                    
                    // Bits 8–15 of register 10; 0x0400 in the low word gives 4.
                    MRC_Read(RDWR, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = RDWR_RWDG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }
                
                //MemoryTimingParameters.TRDWR_dr1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TRDWR_dr1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 16–23 of register 10; 0x040000 gives 4.
                    MRC_Read(RDWR, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = RDWR_RWDR_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TRDWR_dd1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TRDWR_dd1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 24–31 of register 10; 0x04000000 gives 4.
                    MRC_Read(RDWR, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = RDWR_RWDD_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TWRRD_SG1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TWRRD_SG1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 0–8 of register 11; the 9-bit mask 0x1FF allows values up to 511.
                    MRC_Read(WRRD, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = WRRD_WRSG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1FF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TWRRD_DG1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TWRRD_DG1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 9–17 of register 11; 0x0800 gives (0x0800 & 0x3FE00) >> 9 = 4.
                    MRC_Read(WRRD, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = WRRD_WRDG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1FF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TWRRD_dr1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TWRRD_dr1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 18–24 of register 11; 0x100000 gives 0x100000 >> 18 = 4.
                    MRC_Read(WRRD, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = WRRD_WRDR_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0x7F fills the 7-bit field at bit 18.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TWRRD_dd1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TWRRD_dd1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits from 25 upward of register 11; 0x08000000 gives 0x08000000 >> 25 = 4.
                    MRC_Read(WRRD, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = WRRD_WRDD_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0x7F matches what mask 0xFE000000 can return after the 25-bit shift.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.T2WR1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.T2WR1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 0–7 of register 12, shown as T2WR1.
                    MRC_Read(WRWR, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = WRWR_WWSG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // The UI stops at 0x7F here even though the field's mask is 8 bits wide.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TWRWR_DG1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TWRWR_DG1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 8–15 of register 12, shown as TWRWR_DG1.
                    MRC_Read(WRWR, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = WRWR_WWDG_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TWRWR_dr1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TWRWR_dr1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 16–23 of register 12, shown as TWRWR_dr1.
                    MRC_Read(WRWR, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = WRWR_WWDR_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.TWRWR_dd1
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.TWRWR_dd1;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 24–31 of register 12, shown as TWRWR_dd1.
                    MRC_Read(WRWR, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        nTimingValue = WRWR_WWDD_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // This last field of register 12 accepts the full 0xFF range.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_Tcke
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_Tcke;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 0–6 of register 15 (TCKE), shown as Dram_Tcke.
                    MRC_Read(PWRDN, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        // Falls back to 0x12 when the TCKE bits read zero.
                        nTimingValue = PWRDN_TCKE_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                    }
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_TCL
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_TCL;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 16–22 of register 17; a low word of 0x06280000 gives 0x28.
                    MRC_Read(ODT, ODT_TCL_OFFSET, ODT_TCL_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        // Falls back to 0x28 and locks the entry when TCL reads zero.
                        nTimingValue = ODT_TCL_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0x7F matches the 7-bit TCL mask 0x7F0000 after the 16-bit shift.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x7F, BaseValue = 0x4, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

                //MemoryTimingParameters.Dram_TRCD
                {
                    MemoryTimingConfigData newMemoryTimingConfigData = new MemoryTimingConfigData();
                    newMemoryTimingConfigData.Channel = MemoryChannel.ChannelMutual;
                    newMemoryTimingConfigData.Register = MemoryTimingParameters.Dram_TRCD;
                    newMemoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface", newMemoryTimingConfigData.Register);

                    // Bits 19–26 of register 7, read by its own mailbox request even though
                    // Dram_TCPDED1 already read the same register.
                    MRC_Read(PRE_H, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, out nTimingValue);
                    if (nTimingValue > 0)
                    {
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = bRealTimeAdjust;
                    }
                    else
                    {
                        // Falls back to 0x8 and locks the entry when the TRCD bits read zero.
                        nTimingValue = PRE_H_TRCD_D4;
                        newMemoryTimingConfigData.CurrentValue = (Int32)nTimingValue;
                        newMemoryTimingConfigData.IsEditable = false;
                    }
                    // 0xFF fills the 8-bit TRCD field, the last field of register 7 ending at bit
                    // 26.
                    newMemoryTimingConfigData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0xFF, BaseValue = 0x8, Precision = 1 });
                    pMemoryTimingConfigDatas.Add(newMemoryTimingConfigData);
                }

            }
            catch
            {
                // Entries appended before a failing read stay in the caller's list, because the
                // list is changed in place.
                throw;
            }
        }

        /// <summary>
        /// Walks the caller's list in order. For each editable entry whose Register has a case
        /// below, it writes CurrentValue into the matching field with the channel-aware MRC_Write.
        /// Entries with no case are passed over. Each of the 26 registers that RetrieveTimingTable
        /// produces has a case, and each case uses the same register, offset and mask as its read.
        /// </summary>
        void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // With real-time adjustment off, no mailbox write happens, even for entries marked
            // editable by the caller.
            if (!this.bRealTimeAdjust)
                return;
            // Channel selectors placed in bits 48 and up of the mailbox word: 2 << 48 =
            // 0x0002000000000000 for A and 4 << 48 = 0x0004000000000000 for B.
            const UInt32 MEMORY_INDEX_CHA = 0x2;
            const UInt32 MEMORY_INDEX_CHB = 0x4;
            try
            {
                foreach (MemoryTimingConfigData MemoryTimingConfigDataTemp in pMemoryTimingConfigDatas)
                {
                    // Entries made read-only by a zero read are skipped here, so their fallback
                    // value never reaches hardware.
                    if (!MemoryTimingConfigDataTemp.IsEditable)
                        continue;

                    // MRC_Write casts CurrentValue to UInt32 and shifts it without masking, so the
                    // value must stay within the field. A negative value such as -1 becomes
                    // 0xFFFFFFFF and would set every bit from the offset upward.
                    switch (MemoryTimingConfigDataTemp.Register)
                    {
                        //MemoryTimingParameters.Dram_RFC1
                        case MemoryTimingParameters.Dram_RFC1:
                            {
                                // ChannelMutual matches both tests, so it is written to A and then
                                // to B. A ChannelA or ChannelB entry touches only that channel.
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // For ChannelMutual this A write, including its own read,
                                    // finishes before the B write reads channel B's register.
                                    MRC_Write(RFTP, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RFTP_REFI_OFFSET, RFTP_REFI_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RFTP, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RFTP_REFI_OFFSET, RFTP_REFI_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_RFC1_Slr
                        case MemoryTimingParameters.Dram_RFC1_Slr:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // CurrentValue 0x300 becomes 0x300 << 18 = 0x0C000000 inside
                                    // RFC, while REFI in bits 0–17 keeps the bits read back from
                                    // that channel.
                                    MRC_Write(RFTP, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RFTP, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_Read_Preamble
                        case MemoryTimingParameters.Dram_Read_Preamble:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Writes only bits 0–7 of register 6; the TRPab, TRDPRE and
                                    // TPPD bits are written back as read.
                                    MRC_Write(PRE_L, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_L, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_TCPDED1
                        case MemoryTimingParameters.Dram_TCPDED1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // A value of 0x4E becomes 0x4E << 10 = 0x13800 within the TRAS
                                    // bits of register 7.
                                    MRC_Write(PRE_H, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_Tcke
                        case MemoryTimingParameters.Dram_Tcke:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Only bits 0–6 of register 15 change; the XP, XPDLL and
                                    // RDPDEN bits are preserved.
                                    MRC_Write(PWRDN, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PWRDN, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_TFAW1
                        case MemoryTimingParameters.Dram_TFAW1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // FAW sits at offset 0, so the value goes in unshifted and
                                    // bits 9 and up come from the read.
                                    MRC_Write(ACT, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_TRRD_S1
                        case MemoryTimingParameters.Dram_TRRD_S1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // A value of 4 becomes 4 << 9 = 0x800 in register 8.
                                    MRC_Write(ACT, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_TRRD_L1
                        case MemoryTimingParameters.Dram_TRRD_L1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // A value of 4 becomes 4 << 15 = 0x20000 in register 8.
                                    MRC_Write(ACT, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TRDRD_DG1
                        case MemoryTimingParameters.TRDRD_DG1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Writes RRSG, bits 0–6 of register 9, the same field that
                                    // RetrieveTimingTable shows as TRDRD_DG1.
                                    MRC_Write(RDRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TRDRD_dr1
                        case MemoryTimingParameters.TRDRD_dr1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Writes RRDG at bit 8, matching the read for TRDRD_dr1.
                                    MRC_Write(RDRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TRDRD_dd1
                        case MemoryTimingParameters.TRDRD_dd1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Writes RRDD at bit 24; a value above 0xFF would be shifted
                                    // out past bit 31 and lost.
                                    MRC_Write(RDRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TRDRD_drr1
                        case MemoryTimingParameters.TRDRD_drr1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Writes RRDR at bit 16, matching the read for TRDRD_drr1.
                                    MRC_Write(RDRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TRDWR_SG1
                        case MemoryTimingParameters.TRDWR_SG1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Bits 0–7 of register 10.
                                    MRC_Write(RDWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TRDWR_DG1
                        case MemoryTimingParameters.TRDWR_DG1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Bits 8–15 of register 10; 4 becomes 0x0400.
                                    MRC_Write(RDWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TRDWR_dr1
                        case MemoryTimingParameters.TRDWR_dr1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Bits 16–23 of register 10; 4 becomes 0x040000.
                                    MRC_Write(RDWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TRDWR_dd1
                        case MemoryTimingParameters.TRDWR_dd1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Bits 24–31 of register 10; 4 becomes 0x04000000.
                                    MRC_Write(RDWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TWRRD_SG1
                        case MemoryTimingParameters.TWRRD_SG1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Nine bits at 0 of register 11, so values up to 0x1FF fit.
                                    MRC_Write(WRRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TWRRD_DG1
                        case MemoryTimingParameters.TWRRD_DG1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // A value of 4 becomes 4 << 9 = 0x800 in register 11.
                                    MRC_Write(WRRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TWRRD_dd1
                        case MemoryTimingParameters.TWRRD_dd1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // A value of 4 becomes 4 << 25 = 0x08000000 in register 11.
                                    MRC_Write(WRRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TWRRD_dr1
                        case MemoryTimingParameters.TWRRD_dr1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // A value of 4 becomes 4 << 18 = 0x100000 in register 11.
                                    MRC_Write(WRRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.T2WR1
                        case MemoryTimingParameters.T2WR1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Bits 0–7 of register 12, the field read for T2WR1.
                                    MRC_Write(WRWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TWRWR_DG1
                        case MemoryTimingParameters.TWRWR_DG1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Bits 8–15 of register 12.
                                    MRC_Write(WRWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TWRWR_dr1
                        case MemoryTimingParameters.TWRWR_dr1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Bits 16–23 of register 12.
                                    MRC_Write(WRWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.TWRWR_dd1
                        case MemoryTimingParameters.TWRWR_dd1:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // Bits 24–31 of register 12.
                                    MRC_Write(WRWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_TCL
                        case MemoryTimingParameters.Dram_TCL:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // A value of 0x28 becomes 0x280000 in register 17, leaving the
                                    // ODT nibbles and TCWL as read.
                                    MRC_Write(ODT, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ODT, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                        //MemoryTimingParameters.Dram_TRCD
                        case MemoryTimingParameters.Dram_TRCD:
                            {
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelA || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // A value of 8 becomes 8 << 19 = 0x400000 in register 7, next
                                    // to TRAS.
                                    MRC_Write(PRE_H, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, MEMORY_INDEX_CHA);
                                }
                                if (MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelB || MemoryTimingConfigDataTemp.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (UInt32)MemoryTimingConfigDataTemp.CurrentValue, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, MEMORY_INDEX_CHB);
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends one timing-read request with index and channel both zero. It reports success when
        /// bits 32–39 of the reply come back zero. The request word is 0x1E &lt;&lt; 32 | 1
        /// &lt;&lt; 63 = 0x8000001E00000000. A reply of 0x0000000012345678 masks to 0 and returns
        /// true; a reply that still holds 0x1E in that byte returns false.
        /// </summary>
        bool CheckRealTimeAdjustSupported()
        {
            bool bTemp = false;
            UInt64 result = 0;
            result = (OVERCLOCKING_REALTIME_TIMING_READ << 0x20) | 0x8000000000000000;
            m_overclockingMailboxManager.Write(result);
            // The reply is read only after a 10 ms pause following the request.
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out result);
            {
                // Only bits 32–39 of the reply count. The 32-bit data in the low half is ignored,
                // so a register value of zero still passes.
                result &= 0xFF00000000UL;
                if (result == 0)
                    bTemp = true;
            }
            return bTemp;
        }

        /// <summary>
        /// Read-modify-write of one field in register index with no channel selector, so bits 48
        /// and up are zero in both the read and the write request. Only the bits under mask change;
        /// every other bit of the register is written back as it was read.
        /// </summary>
        void MRC_Write(UInt32 index, UInt32 reg, UInt32 offset, UInt32 mask)
        {
            UInt64 nValue;
            UInt32 nNewValue = 0;
            UInt32 nReg = 0;
            int nOffset = 0;

            nValue = 0;
            // Read request: bit 63 set, 0x1E in bits 32–39 and index in bits 40–47. For index 8
            // this gives 0x8000081E00000000.
            nValue |= OVERCLOCKING_REALTIME_TIMING_READ << 0x20;
            nValue |= ((UInt64)index) << 0x28;
            nValue |= 0x8000000000000000;
            m_overclockingMailboxManager.Write(nValue);
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out nValue);
            // A further 30 ms pause follows the read, and 10 ms more come before the write. Each
            // field write therefore takes at least 50 ms, and a ChannelMutual entry at least 100
            // ms in the overload below.
            Thread.Sleep(30);

            // Clears the field in the register's current low word, e.g. 0x00413418 & ~0x7FC00 =
            // 0x00400018 for TRAS.
            UInt32 nNewMask = Convert.ToUInt32(nValue & 0xFFFFFFFF) & ~mask;
            nOffset = (int)offset;
            // reg is shifted but not masked, so it must fit the field. 0x4E << 10 = 0x13800 fits
            // TRAS, but 0x200 << 10 = 0x80000 lands on bit 19, inside TRCD.
            nReg = reg << nOffset;

            // 0x00400018 | 0x13800 = 0x00413818, the full new register value.
            nNewValue = nNewMask | nReg;

            nValue = 0;
            nValue |= nNewValue;
            // The write request uses command 0x1F and the same index, with the new 32-bit value in
            // the low half: 0x8000071F00413818 for register 7.
            nValue |= OVERCLOCKING_REALTIME_TIMING_WRITE << 0x20;
            nValue |= ((UInt64)index) << 0x28;
            nValue |= 0x8000000000000000;
            Thread.Sleep(10);
            // The write's reply is not read; the next mailbox request from this class starts with
            // a new Write.
            m_overclockingMailboxManager.Write(nValue);
        }

        /// <summary>
        /// Same read-modify-write as the overload above, except that channel goes into bits 48 and
        /// up of both requests. The field is therefore read from, and written to, that channel's
        /// copy of the register. UpdateTimingTable calls it with 2 or 4.
        /// </summary>
        void MRC_Write(UInt32 index, UInt32 reg, UInt32 offset, UInt32 mask, UInt32 channel)
        {
            UInt64 nValue;
            UInt32 nNewValue = 0;
            UInt32 nReg = 0;
            int nOffset = 0;

            nValue = 0;
            nValue |= OVERCLOCKING_REALTIME_TIMING_READ << 0x20;
            nValue |= ((UInt64)index) << 0x28;
            // Channel A (2) on register 1 gives the read word 0x8002011E00000000.
            nValue |= ((UInt64)channel) << 0x30;
            nValue |= 0x8000000000000000;
            m_overclockingMailboxManager.Write(nValue);
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out nValue);
            Thread.Sleep(30);

            // The surrounding bits come from the selected channel's register, so channel A's other
            // fields are never copied into channel B.
            UInt32 nNewMask = Convert.ToUInt32(nValue & 0xFFFFFFFF) & ~mask;
            nOffset = (int)offset;
            nReg = reg << nOffset;

            nNewValue = nNewMask | nReg;

            nValue = 0;
            nValue |= nNewValue;
            nValue |= OVERCLOCKING_REALTIME_TIMING_WRITE << 0x20;
            nValue |= ((UInt64)index) << 0x28;
            // Channel B (4) on register 1 with a new low word of 0x0C001000 gives
            // 0x8004011F0C001000.
            nValue |= ((UInt64)channel) << 0x30;
            nValue |= 0x8000000000000000;
            Thread.Sleep(10);
            m_overclockingMailboxManager.Write(nValue);
        }

        /// <summary>
        /// Sends a timing-read request for register index with no channel bits. It takes one field
        /// from the low 32 bits of the reply as (low &amp; mask) &gt;&gt; offset. The upper half of
        /// the reply, including bits 32–39, is not examined; the caller's only check is whether the
        /// field is nonzero.
        /// </summary>
        void MRC_Read(UInt32 index, UInt32 offset, UInt32 mask, out UInt32 reg)
        {
            UInt64 nValue;
            UInt32 nReg = 0;
            int nOffset = 0;

            nValue = 0;
            nValue |= OVERCLOCKING_REALTIME_TIMING_READ << 0x20;
            nValue |= ((UInt64)index) << 0x28;
            nValue |= 0x8000000000000000;
            m_overclockingMailboxManager.Write(nValue);
            Thread.Sleep(10);
            // Unlike MRC_Write, no extra 30 ms pause follows, so each read costs about 10 ms; the
            // 26 reads in RetrieveTimingTable take at least 260 ms.
            m_overclockingMailboxManager.Read(out nValue);

            // Convert.ToUInt32 cannot overflow because the value is cut to 32 bits first. A low
            // word of 0x0C001004 with mask 0x7FFC0000 leaves 0x0C000000.
            nReg = Convert.ToUInt32(nValue & 0xFFFFFFFF) & mask;
            nOffset = (int)offset;
            // Shifting right by the offset, 18 here, gives 0x300.
            reg = nReg >> nOffset;
        }
        #endregion

        /// <summary>
        /// Finds a PCI function by class code 0x0C0500 and builds an SMBus command on its I/O port.
        /// It then reads byte 0 from addresses 0xA0, 0xA2, 0xA4 and 0xA6. A nonzero byte from
        /// either of the first two sets ChannelAddressAExist, and one from either of the last two
        /// sets ChannelAddressBExist. Any exception inside the try ends the probe, keeping whatever
        /// flags were already set.
        /// </summary>
        void CheckDDRExistStatus()
        {
            UInt32 r = 0;
            UInt32 regSMBusIoPort = 0;
            UInt32 busNumber = 0, deviceNumber = 0, functionNumber = 0;
            SMBusCommand p_SMBusCommand;

            Byte dataByte = 0;
            // This object is replaced by InitObject4SMBusCommand's out parameter, which is null
            // when the base-address read fails. The first ReadByte then throws, and the empty
            // catch leaves both flags false. An exception from this line, which sits outside the
            // try, reaches the constructor's catch instead.
            p_SMBusCommand = new SMBusCommand();

            try
            {
                Norrano.ComputerSystemHardware.PCI.PciFindClassCodeRegister.Find(0x0C0500, out busNumber, out deviceNumber, out functionNumber);
                InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out r, out regSMBusIoPort, out p_SMBusCommand);

                // i runs from 0 to 3, and 0xA0 + 2·i gives the addresses 0xA0, 0xA2, 0xA4 and
                // 0xA6.
                for (UInt32 i = 0; i < 4; i++)
                {
                    p_SMBusCommand.ReadByte(0xA0 + i * 2, 0x0, out dataByte);
                    // A byte of zero counts as absent; only a nonzero value at offset 0 marks a
                    // channel.
                    if (dataByte != 0)
                    {
                        // i = 0 or 1 selects channel A and i = 2 or 3 selects channel B, so a
                        // device answering only at 0xA2 still marks A.
                        if (0 <= i && i < 2)
                            ChannelAddressAExist = true;
                        if (2 <= i && i < 4)
                            ChannelAddressBExist = true;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
