/*
 * Reads and writes DRAM timing fields at run time through an overclocking mailbox, and probes an
 * SMBus controller to see which memory slots answer. The constructor runs the SMBus scan, opens
 * the mailbox and sends one probe read; the probe's status byte sets bRealTimeAdjust, which gates
 * both GetTimingTable and SetTimingTable. GetTimingTable builds a ChannelMutual
 * MemoryTimingConfigData for each supported timing. It reads a register word with MRC_Read and
 * extracts one bit field; when that field reads zero, it falls back to a fixed default and locks
 * the entry. SetTimingTable walks the caller's editable entries and, for each selected channel,
 * does a read-modify-write of the same field through MRC_Write. Every mailbox command puts data in
 * bits 0-31, a command code in bits 32-39 and a register index in bits 40-47, with an optional
 * channel code from bit 48 and bit 63 set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using Norrano.VeldeNo;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.PowerManagement;
namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Derives from PhysicalMemorySandyBridge, overrides GetTimingTable and SetTimingTable, and
    /// adds two channel-presence properties; everything else here is private constants and helpers
    /// that drive the mailbox and SMBus access behind those overrides.
    /// </summary>
    class PhysicalMemoryAlderlake : PhysicalMemorySandyBridge
    {
        #region Member Variable(s)

        /// <summary>
        /// Mailbox used for every timing read and write, created in the constructor after the SMBus
        /// scan. If construction throws before it is assigned it stays null, but bRealTimeAdjust
        /// then stays false and both timing paths return before touching it.
        /// </summary>
        protected OverclockingMailbox m_overclockingMailboxManager;

        //
        // Register Name
        //
        const UInt64 OVERCLOCKING_REALTIME_TIMING_READ = 0x01E;
        /// <summary>
        /// Command codes go in bits 32-39 of a mailbox command: the READ code fetches a register
        /// word and the WRITE code stores one. For example, a read of index 9 with no channel code
        /// is (0x1E &lt;&lt; 32) | (9 &lt;&lt; 40) | (1 &lt;&lt; 63) = 0x8000091E00000000.
        /// </summary>
        const UInt64 OVERCLOCKING_REALTIME_TIMING_WRITE = 0x01F;

        /// <summary>
        /// Register indexes like this one go into bits 40-47 of a command, and each register's
        /// fields follow as OFFSET, WIDTH, MASK and a D4 default. Index 0 is also the register
        /// CheckRealTimeAdjustSupported probes. Its fields take bits 0-7, 8-11, 12-15 and 24-31,
        /// and each MASK here equals ((1 &lt;&lt; WIDTH) - 1) &lt;&lt; OFFSET, e.g. 0xF &lt;&lt; 8
        /// = 0xF00.
        /// </summary>
        const UInt32 TC_RFP = 0;
        const UInt32 RFP_OREF_RI_OFFSET = 0;
        const UInt32 RFP_OREF_RI_WIDTH = 8;
        const UInt32 RFP_OREF_RI_MASK = 0xFF;
        const UInt32 RFP_OREF_RI_D4 = 0xF;
        const UInt32 RFP_REFRESH_HP_WM_OFFSET = 8;
        const UInt32 RFP_REFRESH_HP_WM_WIDTH = 4;
        const UInt32 RFP_REFRESH_HP_WM_MASK = 0xF00;
        const UInt32 RFP_REFRESH_HP_WM_D4 = 8;
        const UInt32 RFP_REFRESH_PANIC_WM_OFFSET = 12;
        const UInt32 RFP_REFRESH_PANIC_WM_WIDTH = 4;
        const UInt32 RFP_REFRESH_PANIC_WM_MASK = 0xF000;
        const UInt32 RFP_REFRESH_PANIC_WM_D4 = 9;
        const UInt32 RFP_TREFIX9_OFFSET = 24;
        const UInt32 RFP_TREFIX9_WIDTH = 8;
        const UInt32 RFP_TREFIX9_MASK = 0xFF000000;
        const UInt32 RFP_TREFIX9_D4 = 35;

        /// <summary>
        /// Index 1 holds two timings the table exposes: tREFI in bits 0-17 and tRFC in bits 18-30.
        /// Because they share one word, writing either does a read-modify-write that keeps the
        /// other. RFTP_RFC_MASK is 0x1FFF &lt;&lt; 18 = 0x7FFC0000, and the 18-bit tREFI width
        /// gives the 262143 maximum used in RetrieveTimingTable.
        /// </summary>
        const UInt32 RFTP = 1;
        const UInt32 RFTP_REFI_OFFSET = 0;
        const UInt32 RFTP_REFI_WIDTH = 18;
        const UInt32 RFTP_REFI_MASK = 0x3FFFF;
        const UInt32 RFTP_REFI_D4 = 4100;
        const UInt32 RFTP_RFC_OFFSET = 18;
        const UInt32 RFTP_RFC_WIDTH = 13;
        const UInt32 RFTP_RFC_MASK = 0x7FFC0000;
        const UInt32 RFTP_RFC_D4 = 384;

        /// <summary>
        /// Index 2; its field constants use the SRRFTP prefix. The fields sit at bits 0-12, 13-23
        /// (0x7FF &lt;&lt; 13 = 0xFFE000) and 24-30 (0x7F &lt;&lt; 24 = 0x7F000000).
        /// </summary>
        const UInt32 SRFTP = 2;
        const UInt32 SRRFTP_XSDLL_OFFSET = 0;
        const UInt32 SRRFTP_XSDLL_WIDTH = 13;
        const UInt32 SRRFTP_XSDLL_MASK = 0x1FFF;
        const UInt32 SRRFTP_XSDLL_D4 = 512;
        const UInt32 SRRFTP_ZQOPER_OFFSET = 13;
        const UInt32 SRRFTP_ZQOPER_WIDTH = 11;
        const UInt32 SRRFTP_ZQOPER_MASK = 0xFFE000;
        const UInt32 SRRFTP_ZQOPER_D4 = 256;
        const UInt32 SRRFTP_MOD_OFFSET = 24;
        const UInt32 SRRFTP_MOD_WIDTH = 7;
        const UInt32 SRRFTP_MOD_MASK = 0x7F000000;
        const UInt32 SRRFTP_MOD_D4 = 0;

        /// <summary>
        /// Index 3; the interval field takes bits 0-12 and DISABLE_STOLEN_REFRESH is the single bit
        /// 13 under mask 0x2000.
        /// </summary>
        const UInt32 MC_REFRESH = 3;
        const UInt32 STAGGER_REF_INTERVAL_OFFSET = 0;
        const UInt32 STAGGER_REF_INTERVAL_WIDTH = 13;
        const UInt32 STAGGER_REF_INTERVAL_MASK = 0x1FFF;
        const UInt32 STAGGER_REF_INTERVAL_D4 = 0;
        const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_OFFSET = 13;
        const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_WIDTH = 1;
        const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_MASK = 0x2000;
        const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_D4 = 0;
        const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_OFFSET = 14;
        const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_WIDTH = 1;
        const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_MASK = 0x400;
        const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_D4 = 0;

        /// <summary>
        /// Index 4, paired with index 5 below; ZQCS_PERIOD takes bits 0-9 and TZQCS takes bits
        /// 10-20, since 0x7FF &lt;&lt; 10 = 0x1FFC00.
        /// </summary>
        const UInt32 TC_ZQCAL_L = 4;
        const UInt32 ZQCAL_ZQCS_PERIOD_OFFSET = 0;
        const UInt32 ZQCAL_ZQCS_PERIOD_WIDTH = 10;
        const UInt32 ZQCAL_ZQCS_PERIOD_MASK = 0x3FF;
        const UInt32 ZQCAL_ZQCS_PERIOD_D4 = 128;
        const UInt32 ZQCAL_TZQCS_OFFSET = 10;
        const UInt32 ZQCAL_TZQCS_WIDTH = 11;
        const UInt32 ZQCAL_TZQCS_MASK = 0x1FFC00;
        const UInt32 ZQCAL_TZQCS_D4 = 64;

        /// <summary>
        /// Index 5 carries one 13-bit field in bits 0-12, with mask 0x1FFF and a largest value of
        /// 8191.
        /// </summary>
        const UInt32 TC_ZQCAL_H = 5;
        const UInt32 ZQCAL_H_TZQCAL_OFFSET = 0;
        const UInt32 ZQCAL_H_TZQCAL_WIDTH = 13;
        const UInt32 ZQCAL_H_TZQCAL_MASK = 0x1FFF;
        const UInt32 ZQCAL_H_TZQCAL_D4 = 800;

        /// <summary>
        /// Index 6 holds tRP in bits 0-7, which backs the tPRE entry. Beside it sit tRPab (bits
        /// 8-12), tRDPRE (13-19) and tPPD (20-23). For a word of 0x00000A28, tRP is 0xA28 &amp;
        /// 0xFF = 40 and tRPab is (0xA28 &amp; 0x1F00) &gt;&gt; 8 = 10. Writing tPRE keeps the
        /// other three fields as they were read.
        /// </summary>
        const UInt32 PRE_L = 6;
        const UInt32 PRE_TRP_OFFSET = 0;
        const UInt32 PRE_TRP_WIDTH = 8;
        const UInt32 PRE_TRP_MASK = 0xFF;
        const UInt32 PRE_TRP_D4 = 40;
        const UInt32 PRE_TRPab_OFFSET = 8;
        const UInt32 PRE_TRPab_WIDTH = 5;
        const UInt32 PRE_TRPab_MASK = 0x1F00;
        const UInt32 PRE_TRPab_D4 = 0;
        const UInt32 PRE_TRDPRE_OFFSET = 13;
        const UInt32 PRE_TRDPRE_WIDTH = 7;
        const UInt32 PRE_TRDPRE_MASK = 0xFE000;
        const UInt32 PRE_TRDPRE_D4 = 0x6;
        const UInt32 PRE_TPPD_OFFSET = 20;
        const UInt32 PRE_TPPD_WIDTH = 4;
        const UInt32 PRE_TPPD_MASK = 0xF00000;
        const UInt32 PRE_TPPD_D4 = 4;

        /// <summary>
        /// Index 7 holds tWRPRE in bits 0-9, tRAS in bits 10-18 and tRCD in bits 19-26. tRAS and
        /// tRCD are both exposed, so each edit rewrites only its own bits of this shared word.
        /// PRE_H_TRCD_MASK is 0xFF &lt;&lt; 19 = 0x7F80000.
        /// </summary>
        const UInt32 PRE_H = 7;
        const UInt32 PRE_H_TWRPRE_OFFSET = 0;
        const UInt32 PRE_H_TWRPRE_WIDTH = 10;
        const UInt32 PRE_H_TWRPRE_MASK = 0x3FF;
        const UInt32 PRE_H_TWRPRE_D4 = 24;
        const UInt32 PRE_H_TRAS_OFFSET = 10;
        const UInt32 PRE_H_TRAS_WIDTH = 9;
        const UInt32 PRE_H_TRAS_MASK = 0x7FC00;
        const UInt32 PRE_H_TRAS_D4 = 77;
        const UInt32 PRE_H_TRCD_OFFSET = 19;
        const UInt32 PRE_H_TRCD_WIDTH = 8;
        const UInt32 PRE_H_TRCD_MASK = 0x7F80000;
        const UInt32 PRE_H_TRCD_D4 = 8;

        /// <summary>
        /// Index 8 packs tFAW (bits 0-8), tRRD_SG (9-14) and tRRD_DG (15-21). The timing table's
        /// maxima of 511, 63 and 127 are 2^9-1, 2^6-1 and 2^7-1 for these widths.
        /// </summary>
        const UInt32 ACT = 8;
        const UInt32 ACT_FAW_OFFSET = 0;
        const UInt32 ACT_FAW_WIDTH = 9;
        const UInt32 ACT_FAW_MASK = 0x1FF;
        const UInt32 ACT_FAW_D4 = 40;
        const UInt32 ACT_TRRD_SG_OFFSET = 9;
        const UInt32 ACT_TRRD_SG_WIDTH = 6;
        const UInt32 ACT_TRRD_SG_MASK = 0x7E00;
        const UInt32 ACT_TRRD_SG_D4 = 4;
        const UInt32 ACT_TRRD_DG_OFFSET = 15;
        const UInt32 ACT_TRRD_DG_WIDTH = 7;
        const UInt32 ACT_TRRD_DG_MASK = 0x3F8000;
        const UInt32 ACT_TRRD_DG_D4 = 4;

        /// <summary>
        /// Index 9 holds four read-to-read spacings: SG in bits 0-6, DG in bits 8-14, DR in bits
        /// 16-23 and DD in bits 24-31. Bits 7 and 15 belong to no field here, so a write preserves
        /// them as read.
        /// </summary>
        const UInt32 RDRD = 9;
        const UInt32 RDRD_RRSG_OFFSET = 0;
        const UInt32 RDRD_RRSG_WIDTH = 7;
        const UInt32 RDRD_RRSG_MASK = 0x7F;
        const UInt32 RDRD_RRSG_D4 = 4;
        const UInt32 RDRD_RRDG_OFFSET = 8;
        const UInt32 RDRD_RRDG_WIDTH = 7;
        const UInt32 RDRD_RRDG_MASK = 0x7F00;
        const UInt32 RDRD_RRDG_D4 = 4;
        const UInt32 RDRD_RRDR_OFFSET = 16;
        const UInt32 RDRD_RRDR_WIDTH = 8;
        const UInt32 RDRD_RRDR_MASK = 0xFF0000;
        const UInt32 RDRD_RRDR_D4 = 4;
        const UInt32 RDRD_RRDD_OFFSET = 24;
        const UInt32 RDRD_RRDD_WIDTH = 8;
        const UInt32 RDRD_RRDD_MASK = 0xFF000000;
        const UInt32 RDRD_RRDD_D4 = 4;

        /// <summary>
        /// Index 10 holds four read-to-write spacings, one byte each, in the order SG, DG, DR, DD
        /// from bit 0 upward; each mask is 0xFF shifted by 0, 8, 16 or 24.
        /// </summary>
        const UInt32 RDWR = 10;
        const UInt32 RDWR_RWSG_OFFSET = 0;
        const UInt32 RDWR_RWSG_WIDTH = 8;
        const UInt32 RDWR_RWSG_MASK = 0xFF;
        const UInt32 RDWR_RWSG_D4 = 4;
        const UInt32 RDWR_RWDG_OFFSET = 8;
        const UInt32 RDWR_RWDG_WIDTH = 8;
        const UInt32 RDWR_RWDG_MASK = 0xFF00;
        const UInt32 RDWR_RWDG_D4 = 4;
        const UInt32 RDWR_RWDR_OFFSET = 16;
        const UInt32 RDWR_RWDR_WIDTH = 8;
        const UInt32 RDWR_RWDR_MASK = 0xFF0000;
        const UInt32 RDWR_RWDR_D4 = 4;
        const UInt32 RDWR_RWDD_OFFSET = 24;
        const UInt32 RDWR_RWDD_WIDTH = 8;
        const UInt32 RDWR_RWDD_MASK = 0xFF000000;
        const UInt32 RDWR_RWDD_D4 = 4;

        /// <summary>
        /// Index 11 holds the write-to-read spacings: SG in bits 0-8, DG in bits 9-17 and DR in
        /// bits 18-24. DD sits under mask 0xFE000000, which covers bits 25-31, seven bits, so
        /// RetrieveTimingTable caps tWRRD_dd at 127.
        /// </summary>
        const UInt32 WRRD = 11;
        const UInt32 WRRD_WRSG_OFFSET = 0;
        const UInt32 WRRD_WRSG_WIDTH = 9;
        const UInt32 WRRD_WRSG_MASK = 0x1FF;
        const UInt32 WRRD_WRSG_D4 = 4;
        const UInt32 WRRD_WRDG_OFFSET = 9;
        const UInt32 WRRD_WRDG_WIDTH = 9;
        const UInt32 WRRD_WRDG_MASK = 0x3FE00;
        const UInt32 WRRD_WRDG_D4 = 4;
        const UInt32 WRRD_WRDR_OFFSET = 18;
        const UInt32 WRRD_WRDR_WIDTH = 7;
        const UInt32 WRRD_WRDR_MASK = 0x1FC0000;
        const UInt32 WRRD_WRDR_D4 = 4;
        const UInt32 WRRD_WRDD_OFFSET = 25;
        const UInt32 WRRD_WRDD_WIDTH = 8;
        const UInt32 WRRD_WRDD_MASK = 0xFE000000;
        const UInt32 WRRD_WRDD_D4 = 4;

        /// <summary>
        /// Index 12 holds four write-to-write spacings, one byte each from bit 0 upward. The timing
        /// table caps SG, DG and DR at 127 and only DD at 255, so for the first three the UI range
        /// is narrower than the 8-bit field.
        /// </summary>
        const UInt32 WRWR = 12;
        const UInt32 WRWR_WWSG_OFFSET = 0;
        const UInt32 WRWR_WWSG_WIDTH = 8;
        const UInt32 WRWR_WWSG_MASK = 0xFF;
        const UInt32 WRWR_WWSG_D4 = 4;
        const UInt32 WRWR_WWDG_OFFSET = 8;
        const UInt32 WRWR_WWDG_WIDTH = 8;
        const UInt32 WRWR_WWDG_MASK = 0xFF00;
        const UInt32 WRWR_WWDG_D4 = 4;
        const UInt32 WRWR_WWDR_OFFSET = 16;
        const UInt32 WRWR_WWDR_WIDTH = 8;
        const UInt32 WRWR_WWDR_MASK = 0xFF0000;
        const UInt32 WRWR_WWDR_D4 = 4;
        const UInt32 WRWR_WWDD_OFFSET = 24;
        const UInt32 WRWR_WWDD_WIDTH = 8;
        const UInt32 WRWR_WWDD_MASK = 0xFF000000;
        const UInt32 WRWR_WWDD_D4 = 4;

        /// <summary>
        /// Index 13 holds one latency byte for each of R0-R3, at bits 0, 8, 16 and 24.
        /// </summary>
        const UInt32 ROUNDTRIP_LATENCY = 13;
        const UInt32 RTL_R0_LATENCY_OFFSET = 0;
        const UInt32 RTL_R0_LATENCY_WIDTH = 8;
        const UInt32 RTL_R0_LATENCY_MASK = 0xFF;
        const UInt32 RTL_R0_LATENCY_D4 = 25;
        const UInt32 RTL_R1_LATENCY_OFFSET = 8;
        const UInt32 RTL_R1_LATENCY_WIDTH = 8;
        const UInt32 RTL_R1_LATENCY_MASK = 0xFF00;
        const UInt32 RTL_R1_LATENCY_D4 = 25;
        const UInt32 RTL_R2_LATENCY_OFFSET = 16;
        const UInt32 RTL_R2_LATENCY_WIDTH = 8;
        const UInt32 RTL_R2_LATENCY_MASK = 0xFF0000;
        const UInt32 RTL_R2_LATENCY_D4 = 25;
        const UInt32 RTL_R3_LATENCY_OFFSET = 24;
        const UInt32 RTL_R3_LATENCY_WIDTH = 8;
        const UInt32 RTL_R3_LATENCY_MASK = 0xFF000000;
        const UInt32 RTL_R3_LATENCY_D4 = 25;

        /// <summary>
        /// Index 14 repeats the byte layout of index 13 for R4-R7.
        /// </summary>
        const UInt32 ROUNDTRIP_LATENCY_H = 14;
        const UInt32 RTL_H_R4_LATENCY_OFFSET = 0;
        const UInt32 RTL_H_R4_LATENCY_WIDTH = 8;
        const UInt32 RTL_H_R4_LATENCY_MASK = 0xFF;
        const UInt32 RTL_H_R4_LATENCY_D4 = 25;
        const UInt32 RTL_H_R5_LATENCY_OFFSET = 8;
        const UInt32 RTL_H_R5_LATENCY_WIDTH = 8;
        const UInt32 RTL_H_R5_LATENCY_MASK = 0xFF00;
        const UInt32 RTL_H_R5_LATENCY_D4 = 25;
        const UInt32 RTL_H_R6_LATENCY_OFFSET = 16;
        const UInt32 RTL_H_R6_LATENCY_WIDTH = 8;
        const UInt32 RTL_H_R6_LATENCY_MASK = 0xFF0000;
        const UInt32 RTL_H_R6_LATENCY_D4 = 25;
        const UInt32 RTL_H_R7_LATENCY_OFFSET = 24;
        const UInt32 RTL_H_R7_LATENCY_WIDTH = 8;
        const UInt32 RTL_H_R7_LATENCY_MASK = 0xFF000000;
        const UInt32 RTL_H_R7_LATENCY_D4 = 25;

        /// <summary>
        /// Index 15 packs four fields with no gaps from bit 0 to bit 28: TCKE 0-6, XP 7-13 (0x7F
        /// &lt;&lt; 7 = 0x3F80), XPDLL 14-20 and RDPDEN 21-28 (0xFF &lt;&lt; 21 = 0x1FE00000).
        /// </summary>
        const UInt32 PWRDN = 15;
        const UInt32 PWRDN_TCKE_OFFSET = 0;
        const UInt32 PWRDN_TCKE_WIDTH = 7;
        const UInt32 PWRDN_TCKE_MASK = 0x7F;
        const UInt32 PWRDN_TCKE_D4 = 18;
        const UInt32 PWRDN_XP_OFFSET = 7;
        const UInt32 PWRDN_XP_WIDTH = 7;
        const UInt32 PWRDN_XP_MASK = 0x3F80;
        const UInt32 PWRDN_XP_D4 = 4;
        const UInt32 PWRDN_XPDLL_OFFSET = 14;
        const UInt32 PWRDN_XPDLL_WIDTH = 7;
        const UInt32 PWRDN_XPDLL_MASK = 0x1FC000;
        const UInt32 PWRDN_XPDLL_D4 = 4;
        const UInt32 PWRDN_RDPDEN_OFFSET = 21;
        const UInt32 PWRDN_RDPDEN_WIDTH = 8;
        const UInt32 PWRDN_RDPDEN_MASK = 0x1FE00000;
        const UInt32 PWRDN_RDPDEN_D4 = 4;

        /// <summary>
        /// Index 16 fills all 32 bits: WRPDEN 0-9, CSH 10-15, CSL 16-21, CA2CS 22-26 and PRPDEN
        /// 27-31 (0x1F &lt;&lt; 27 = 0xF8000000).
        /// </summary>
        const UInt32 PWRDN_H = 16;
        const UInt32 PWRDN_H_WRPDEN_OFFSET = 0;
        const UInt32 PWRDN_H_WRPDEN_WIDTH = 10;
        const UInt32 PWRDN_H_WRPDEN_MASK = 0x3FF;
        const UInt32 PWRDN_H_WRPDEN_D4 = 4;
        const UInt32 PWRDN_H_CSH_OFFSET = 10;
        const UInt32 PWRDN_H_CSH_WIDTH = 6;
        const UInt32 PWRDN_H_CSH_MASK = 0xFC00;
        const UInt32 PWRDN_H_CSH_D4 = 4;
        const UInt32 PWRDN_H_CSL_OFFSET = 16;
        const UInt32 PWRDN_H_CSL_WIDTH = 6;
        const UInt32 PWRDN_H_CSL_MASK = 0x3F0000;
        const UInt32 PWRDN_H_CSL_D4 = 4;
        const UInt32 PWRDN_H_CA2CS_OFFSET = 22;
        const UInt32 PWRDN_H_CA2CS_WIDTH = 5;
        const UInt32 PWRDN_H_CA2CS_MASK = 0x7C00000;
        const UInt32 PWRDN_H_CA2CS_D4 = 4;
        const UInt32 PWRDN_H_PRPDEN_OFFSET = 27;
        const UInt32 PWRDN_H_PRPDEN_WIDTH = 5;
        const UInt32 PWRDN_H_PRPDEN_MASK = 0xF8000000;
        const UInt32 PWRDN_H_PRPDEN_D4 = 4;

        /// <summary>
        /// Index 17 has four 4-bit ODT fields in bits 0-15, tCL in bits 16-22 and tCWL in bits
        /// 24-31. Both latencies are exposed, so writing tCL or tCWL keeps the ODT nibbles and the
        /// other latency as they were read.
        /// </summary>
        const UInt32 ODT = 17;
        const UInt32 ODT_READ_OFFSET = 0;
        const UInt32 ODT_READ_WIDTH = 4;
        const UInt32 ODT_READ_MASK = 0xF;
        const UInt32 ODT_READ_D4 = 0;
        const UInt32 ODT_READ_DELAY_OFFSET = 4;
        const UInt32 ODT_READ_DELAY_WIDTH = 4;
        const UInt32 ODT_READ_DELAY_MASK = 0xF0;
        const UInt32 ODT_READ_DELAY_D4 = 0;
        const UInt32 ODT_WRITE_DURATION_OFFSET = 8;
        const UInt32 ODT_WRITE_DURATION_WIDTH = 4;
        const UInt32 ODT_WRITE_DURATION_MASK = 0xF00;
        const UInt32 ODT_WRITE_DURATION_D4 = 0;
        const UInt32 ODT_WRITE_DELAY_OFFSET = 12;
        const UInt32 ODT_WRITE_DELAY_WIDTH = 4;
        const UInt32 ODT_WRITE_DELAY_MASK = 0xF000;
        const UInt32 ODT_WRITE_DELAY_D4 = 0;
        const UInt32 ODT_TCL_OFFSET = 16;
        const UInt32 ODT_TCL_WIDTH = 7;
        const UInt32 ODT_TCL_MASK = 0x7F0000;
        const UInt32 ODT_TCL_D4 = 40;
        const UInt32 ODT_TCWL_OFFSET = 24;
        const UInt32 ODT_TCWL_WIDTH = 8;
        const UInt32 ODT_TCWL_MASK = 0xFF000000;
        const UInt32 ODT_TCWL_D4 = 6;

        /// <summary>
        /// Index 18: TAONPD in bits 0-5, WRITE_EARLY as the single bit 6 (0x40) and PTRSEP in bits
        /// 7-8 (0x3 &lt;&lt; 7 = 0x180).
        /// </summary>
        const UInt32 ODT_H = 18;
        const UInt32 ODT_H_TAONPD_OFFSET = 0;
        const UInt32 ODT_H_TAONPD_WIDTH = 6;
        const UInt32 ODT_H_TAONPD_MASK = 0x3F;
        const UInt32 ODT_H_TAONPD_D4 = 4;
        const UInt32 ODT_H_WRITE_EARLY_OFFSET = 6;
        const UInt32 ODT_H_WRITE_EARLY_WIDTH = 1;
        const UInt32 ODT_H_WRITE_EARLY_MASK = 0x40;
        const UInt32 ODT_H_WRITE_EARLY_D4 = 0;
        const UInt32 ODT_H_PTRSEP_OFFSET = 7;
        const UInt32 ODT_H_PTRSEP_WIDTH = 2;
        const UInt32 ODT_H_PTRSEP_MASK = 0x180;
        const UInt32 ODT_H_PTRSEP_D4 = 0;

        /// <summary>
        /// Index 19 is eight 4-bit fields, R0-R3 and then W0-W3, at offsets 0 to 28 in steps of 4;
        /// each mask is 0xF shifted by its offset.
        /// </summary>
        const UInt32 ODT_MATRIX = 19;
        const UInt32 ODT_MATRIX_READ_R0_OFFSET = 0;
        const UInt32 ODT_MATRIX_READ_R0_WIDTH = 4;
        const UInt32 ODT_MATRIX_READ_R0_MASK = 0xF;
        const UInt32 ODT_MATRIX_READ_R0_D4 = 0;
        const UInt32 ODT_MATRIX_READ_R1_OFFSET = 4;
        const UInt32 ODT_MATRIX_READ_R1_WIDTH = 4;
        const UInt32 ODT_MATRIX_READ_R1_MASK = 0xF0;
        const UInt32 ODT_MATRIX_READ_R1_D4 = 0;
        const UInt32 ODT_MATRIX_READ_R2_OFFSET = 8;
        const UInt32 ODT_MATRIX_READ_R2_WIDTH = 4;
        const UInt32 ODT_MATRIX_READ_R2_MASK = 0xF00;
        const UInt32 ODT_MATRIX_READ_R2_D4 = 0;
        const UInt32 ODT_MATRIX_READ_R3_OFFSET = 12;
        const UInt32 ODT_MATRIX_READ_R3_WIDTH = 4;
        const UInt32 ODT_MATRIX_READ_R3_MASK = 0xF000;
        const UInt32 ODT_MATRIX_READ_R3_D4 = 0;
        const UInt32 ODT_MATRIX_READ_W0_OFFSET = 16;
        const UInt32 ODT_MATRIX_READ_W0_WIDTH = 4;
        const UInt32 ODT_MATRIX_READ_W0_MASK = 0xF0000;
        const UInt32 ODT_MATRIX_READ_W0_D4 = 0;
        const UInt32 ODT_MATRIX_READ_W1_OFFSET = 20;
        const UInt32 ODT_MATRIX_READ_W1_WIDTH = 4;
        const UInt32 ODT_MATRIX_READ_W1_MASK = 0xF00000;
        const UInt32 ODT_MATRIX_READ_W1_D4 = 0;
        const UInt32 ODT_MATRIX_READ_W2_OFFSET = 24;
        const UInt32 ODT_MATRIX_READ_W2_WIDTH = 4;
        const UInt32 ODT_MATRIX_READ_W2_MASK = 0xF000000;
        const UInt32 ODT_MATRIX_READ_W2_D4 = 0;
        const UInt32 ODT_MATRIX_READ_W3_OFFSET = 28;
        const UInt32 ODT_MATRIX_READ_W3_WIDTH = 4;
        const UInt32 ODT_MATRIX_READ_W3_MASK = 0xF0000000;
        const UInt32 ODT_MATRIX_READ_W3_D4 = 0;

        /// <summary>
        /// Index 20 has fields at bits 0-2, 3-4 (0x18), 5-7 (0xE0), 8-11 (0xF00) and 28-29
        /// (0x30000000); N1_RATIO is the only one with a nonzero D4 value, 1.
        /// </summary>
        const UInt32 CFG = 20;
        const UInt32 CFG_DRAM_TECH_OFFSET = 0;
        const UInt32 CFG_DRAM_TECH_WIDTH = 3;
        const UInt32 CFG_DRAM_TECH_MASK = 0x7;
        const UInt32 CFG_DRAM_TECH_D4 = 0;
        const UInt32 CFG_CMD_STRETCH_OFFSET = 3;
        const UInt32 CFG_CMD_STRETCH_WIDTH = 2;
        const UInt32 CFG_CMD_STRETCH_MASK = 0x18;
        const UInt32 CFG_CMD_STRETCH_D4 = 0;
        const UInt32 CFG_N1_RATIO_OFFSET = 5;
        const UInt32 CFG_N1_RATIO_WIDTH = 3;
        const UInt32 CFG_N1_RATIO_MASK = 0xE0;
        const UInt32 CFG_N1_RATIO_D4 = 1;
        const UInt32 CFG_ADDR_MIRROR_OFFSET = 8;
        const UInt32 CFG_ADDR_MIRROR_WIDTH = 4;
        const UInt32 CFG_ADDR_MIRROR_MASK = 0xF00;
        const UInt32 CFG_ADDR_MIRROR_D4 = 0;
        const UInt32 CFG_X8_DEVICE_OFFSET = 28;
        const UInt32 CFG_X8_DEVICE_WIDTH = 2;
        const UInt32 CFG_X8_DEVICE_MASK = 0x30000000;
        const UInt32 CFG_X8_DEVICE_D4 = 0;

        /// <summary>
        /// Index 21 is the highest index defined, and it still fits the 8-bit index slot at bits
        /// 40-47, below the channel bits at 48. CK_TO_CKE takes bits 7-12 (0x3F &lt;&lt; 7 =
        /// 0x1F80) and CPDED takes bits 24-28.
        /// </summary>
        const UInt32 CFG_H = 21;
        const UInt32 CFG_CK_TO_CKE_OFFSET = 7;
        const UInt32 CFG_CK_TO_CKE_WIDTH = 6;
        const UInt32 CFG_CK_TO_CKE_MASK = 0x1F80;
        const UInt32 CFG_CK_TO_CKE_D4 = 2;
        const UInt32 CFG_CPDED_OFFSET = 24;
        const UInt32 CFG_CPDED_WIDTH = 5;
        const UInt32 CFG_CPDED_MASK = 0x1F000000;
        const UInt32 CFG_CPDED_D4 = 0;
        #endregion

        #region Construction & Finalization
        /// <summary>
        /// The steps run in a fixed order: the SMBus scan, then the mailbox, then the support
        /// probe, which needs the mailbox. If creating the mailbox or running the probe throws, the
        /// catch runs. bRealTimeAdjust then keeps its default of false, and the inherited
        /// ChannelAddress is set to 0.
        /// </summary>
        public PhysicalMemoryAlderlake()
        {
            try
            {
                // Sets ChannelAddressAExist and ChannelAddressBExist. Errors from its PCI lookup
                // and SMBus reads are caught inside it, so a failed scan still lets the mailbox
                // step run.
                CheckDDRExistStatus();
                // Created after the SMBus scan; the probe on the next line is the first call that
                // uses it.
                m_overclockingMailboxManager = new OverclockingMailbox();
                // Support is decided once, here, and never re-checked; later Get and Set calls
                // rely on this single result.
                bRealTimeAdjust = CheckRealTimeAdjustSupported();
            }
            catch
            {
                // This is the only place the constructor touches the inherited ChannelAddress.
                ChannelAddress = 0x0;
            }
        }

        /// <summary>
        /// Both start false, and this class only ever sets them to true, inside
        /// CheckDDRExistStatus: A when the device at 0xA0 or 0xA2 returns a nonzero byte, B for
        /// 0xA4 or 0xA6.
        /// </summary>
        public bool ChannelAddressAExist { get; protected set; }
        public bool ChannelAddressBExist { get; protected set; }

        /// <summary>
        /// Gate for both timing paths: when false, GetTimingTable leaves the list as passed and
        /// SetTimingTable writes nothing. It also becomes the IsEditable value of each entry whose
        /// field reads nonzero.
        /// </summary>
        bool bRealTimeAdjust { get; set; }
        #endregion

        #region Function(s)
        /// <summary>
        /// Fills the caller's list through RetrieveTimingTable. The bare throw rethrows with the
        /// original stack trace, so a mailbox failure reaches the caller unchanged.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Applies the editable entries of the caller's list through UpdateTimingTable; the list is
        /// only read, though it is passed by ref. Errors are rethrown unchanged, and writes sent
        /// before a failure stay applied.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region Internal Function(s)
        /// <summary>
        /// Looks up the SMBus I/O port of the PCI function at the given bus, device and function,
        /// and wraps it in an SMBusCommand. The command is set to null first, so when the
        /// base-address read fails the caller gets null and must check it before use.
        /// </summary>
        protected void InitObject4SMBusCommand(uint busNumber, uint deviceNumber, uint functionNumber, out uint pDeviceVendorID, out uint pSMBusIoPort, out SMBusCommand pNewSMBusCommand)
        {
            pDeviceVendorID = 0x00000000;
            pSMBusIoPort = 0x00000000;
            pNewSMBusCommand = null;

            SMBusBaseAddress SMBusBaseAddressObject;

            SMBusBaseAddressObject = new SMBusBaseAddress(busNumber, deviceNumber, functionNumber);

            // On failure the vendor ID and port hold whatever this Read wrote to them, and the
            // command stays null.
            if (!SMBusBaseAddressObject.Read(out pDeviceVendorID, out pSMBusIoPort))
            {
                return;
            }

            // Reached only when Read succeeded, so the command is bound to the port just read.
            pNewSMBusCommand = new SMBusCommand(pSMBusIoPort);
        }

        /// <summary>
        /// Appends one ChannelMutual entry per supported timing to the caller's list. It does not
        /// clear the list first, so calling it twice yields duplicate entries. If a mailbox call
        /// throws part-way, the entries added so far stay in the list and the exception propagates.
        /// </summary>
        void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Without real-time support no entries are added at all, not even the default-valued
            // ones.
            if (!bRealTimeAdjust)
            {
                return;
            }

            // Reused for every field: each MRC_Read overwrites it, and a fallback branch replaces
            // a zero with the field's D4 constant before it becomes CurrentValue.
            UInt32 u32Reg = 0;

            try
            {
                MemoryTimingConfigData ItemObject;

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tREFI;
                // The hint embeds the enum value's name, giving for example "tREFI displayed for
                // this element in the user interface".
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // Example: if index 1 reads 0x06001004, tREFI is 0x06001004 & 0x3FFFF = 0x1004 =
                // 4100. The tRFC read below then gets (0x06001004 & 0x7FFC0000) >> 18 = 384.
                MRC_Read(RFTP, RFTP_REFI_OFFSET, RFTP_REFI_MASK, out u32Reg);
                // A nonzero field is shown as read and made editable, since bRealTimeAdjust is
                // true once past the early return. A zero field falls back to its D4 constant and
                // is locked, so SetTimingTable skips it. Most entries below repeat this pattern.
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RFTP_REFI_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                // The 18-bit tREFI field gives the 262143 maximum (2^18 - 1). This range is the
                // only bound on values that later reach MRC_Write, which does not check them.
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 262143, BaseValue = 2000, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRFC;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(RFTP, RFTP_RFC_OFFSET, RFTP_RFC_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RFTP_RFC_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                // 8191 is 2^13 - 1, the largest value of the 13-bit tRFC field in bits 18-30.
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 8191, BaseValue = 90, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tPRE;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // tPRE is filled from the tRP field of index 6, and UpdateTimingTable writes tPRE
                // back to that same field.
                MRC_Read(PRE_L, PRE_TRP_OFFSET, PRE_TRP_MASK, out u32Reg);
                if (u32Reg > 0)
                { 
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = PRE_TRP_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                // 255 matches the 8-bit tRP field; a larger value would spill into tRPab when
                // written.
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 8, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRAS;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // tRAS and tRCD both come from index 7, so each read fetches the whole word again
                // and keeps only its own bits.
                MRC_Read(PRE_H, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, out u32Reg);
                if (u32Reg > 0)
                { 
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = PRE_H_TRAS_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 511, BaseValue = 28, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tFAW;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // tFAW, tRRD_SG and tRRD_DG all come from index 8, and each costs a separate
                // mailbox round-trip with its own 10 ms wait.
                MRC_Read(ACT, ACT_FAW_OFFSET, ACT_FAW_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = ACT_FAW_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 511, BaseValue = 16, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRRD_SG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(ACT, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = ACT_TRRD_SG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                // 63 is 2^6 - 1 for the 6-bit tRRD_SG field in bits 9-14.
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue = 1, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRRD_DG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(ACT, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = ACT_TRRD_DG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRDRD_SG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // The next four entries read the four fields of index 9 in bit order; bits 7 and
                // 15 fall outside all of them.
                MRC_Read(RDRD, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RDRD_RRSG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRDRD_DG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(RDRD, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RDRD_RRDG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRDRD_dr;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(RDRD, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RDRD_RRDR_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRDRD_dd;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(RDRD, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RDRD_RRDD_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRDWR_SG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // The read-to-write group at index 10 uses four 8-bit fields, hence the 255
                // maximum on each.
                MRC_Read(RDWR, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RDWR_RWSG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRDWR_DG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(RDWR, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RDWR_RWDG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRDWR_dr;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(RDWR, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RDWR_RWDR_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRDWR_dd;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(RDWR, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = RDWR_RWDD_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tWRRD_SG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // By their masks, the four index 11 fields are 9, 9, 7 and 7 bits wide, matching
                // maxima of 511, 511, 127 and 127.
                MRC_Read(WRRD, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = WRRD_WRSG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 511, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tWRRD_DG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(WRRD, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = WRRD_WRDG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 511, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tWRRD_dr;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(WRRD, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = WRRD_WRDR_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tWRRD_dd;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // tWRRD_dd sits under mask 0xFE000000, so shifting right by 25 yields at most 127.
                MRC_Read(WRRD, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = WRRD_WRDD_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tWRWR_SG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // For index 12, the SG, DG and DR fields are 8 bits wide but their ranges stop at
                // 127; tWRWR_dd keeps the full 255.
                MRC_Read(WRWR, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = WRWR_WWSG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tWRWR_DG;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(WRWR, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = WRWR_WWDG_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tWRWR_dr;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(WRWR, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = WRWR_WWDR_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tWRWR_dd;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                MRC_Read(WRWR, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = WRWR_WWDD_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tCWL;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // This entry is filled from the ODT register's TCWL field at bits 24-31, and
                // UpdateTimingTable writes tCWL back to the same field.
                MRC_Read(ODT, ODT_TCWL_OFFSET, ODT_TCWL_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    u32Reg = ODT_TCWL_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tCL;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // tCL comes from bits 16-22 of the same index 17 word as tCWL; shifting by 16
                // drops the ODT nibbles below it.
                MRC_Read(ODT, ODT_TCL_OFFSET, ODT_TCL_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else //Refer to Alderlake UEFI
                {
                    u32Reg = ODT_TCL_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue = 4, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

                ItemObject = new MemoryTimingConfigData();

                ItemObject.Channel = MemoryChannel.ChannelMutual;
                ItemObject.Register = MemoryTimingParameters.tRCD;
                ItemObject.Hint = string.Format("{0} displayed for this element in the user interface", ItemObject.Register);
                // tRCD, from bits 19-26 of index 7, is the last entry. The order here is the order
                // the entries reach the caller and, if the caller keeps it, the order
                // UpdateTimingTable writes them.
                MRC_Read(PRE_H, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, out u32Reg);
                if (u32Reg > 0)
                {
                    ItemObject.CurrentValue = (int)u32Reg; ItemObject.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    u32Reg = PRE_H_TRCD_D4;
                    ItemObject.CurrentValue = (int)u32Reg;
                    ItemObject.IsEditable = false;
                }
                ItemObject.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = 255, BaseValue = 8, Precision = 1 });
                pMemoryTimingConfigDatas.Add(ItemObject);

            }
            catch
            {
                throw;
            }
        }

        void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Without real-time support the list is ignored entirely and no mailbox traffic
            // happens.
            if (!bRealTimeAdjust)
            {
                return;
            }

            // Channel selector codes placed in bits 48 and up of the write command. ChannelB and
            // ChannelMutual entries go to 0x02, and ChannelA and ChannelMutual entries go to 0x04. A ChannelMutual entry is
            // therefore written twice, once per channel, each time with its own read-modify-write.
            UInt32 u32channel0 = 0x02;
            UInt32 u32channel1 = 0x04;

            try
            {
                // Entries are written one at a time in list order, with nothing batched. An
                // exception stops the loop with earlier writes already applied.
                foreach (MemoryTimingConfigData ItemObject in pMemoryTimingConfigDatas)
                {
                    // Only editable entries are written. RetrieveTimingTable locks any field that
                    // read zero, so a default-valued entry is written back only if the caller sets
                    // IsEditable itself.
                    if (ItemObject.IsEditable)
                    {
                        // Each case maps one timing to the same index, offset and mask that
                        // RetrieveTimingTable reads, so reads and writes always address the same
                        // bits.
                        switch (ItemObject.Register)
                        {
                            case MemoryTimingParameters.tREFI:
                                // Example: a ChannelMutual tREFI of 5000 passes both checks, so
                                // index 1 is read-modified-written twice, first with channel code
                                // 0x02 and then with 0x04. A ChannelA entry gets only the 0x04
                                // write.
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                    ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    // The int CurrentValue is cast to uint unchecked. A negative
                                    // value such as -1 becomes 0xFFFFFFFF, which MRC_Write ORs in
                                    // over every bit of the word.
                                    MRC_Write(RFTP, (uint)ItemObject.CurrentValue, RFTP_REFI_OFFSET, RFTP_REFI_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RFTP, (uint)ItemObject.CurrentValue, RFTP_REFI_OFFSET, RFTP_REFI_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRFC:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RFTP, (uint)ItemObject.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RFTP, (uint)ItemObject.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tPRE:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                    ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_L, (uint)ItemObject.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                    ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_L, (uint)ItemObject.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRAS:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (uint)ItemObject.CurrentValue, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (uint)ItemObject.CurrentValue, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tFAW:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)ItemObject.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)ItemObject.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRRD_SG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)ItemObject.CurrentValue, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)ItemObject.CurrentValue, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRRD_DG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)ItemObject.CurrentValue, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ACT, (uint)ItemObject.CurrentValue, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRDRD_SG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)ItemObject.CurrentValue, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)ItemObject.CurrentValue, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRDRD_DG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)ItemObject.CurrentValue, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)ItemObject.CurrentValue, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRDRD_dr:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)ItemObject.CurrentValue, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)ItemObject.CurrentValue, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRDRD_dd:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)ItemObject.CurrentValue, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDRD, (uint)ItemObject.CurrentValue, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRDWR_SG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)ItemObject.CurrentValue, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)ItemObject.CurrentValue, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRDWR_DG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)ItemObject.CurrentValue, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)ItemObject.CurrentValue, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRDWR_dr:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)ItemObject.CurrentValue, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)ItemObject.CurrentValue, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRDWR_dd:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                   ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)ItemObject.CurrentValue, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(RDWR, (uint)ItemObject.CurrentValue, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tWRRD_SG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)ItemObject.CurrentValue, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)ItemObject.CurrentValue, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tWRRD_DG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)ItemObject.CurrentValue, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)ItemObject.CurrentValue, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tWRRD_dd:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)ItemObject.CurrentValue, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)ItemObject.CurrentValue, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tWRRD_dr:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)ItemObject.CurrentValue, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRRD, (uint)ItemObject.CurrentValue, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tWRWR_SG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)ItemObject.CurrentValue, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)ItemObject.CurrentValue, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tWRWR_DG:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)ItemObject.CurrentValue, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)ItemObject.CurrentValue, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tWRWR_dr:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)ItemObject.CurrentValue, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)ItemObject.CurrentValue, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tWRWR_dd:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)ItemObject.CurrentValue, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(WRWR, (uint)ItemObject.CurrentValue, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, u32channel1);
                                }
                                break;
                            // tCWL and tCL both target index 17. A ChannelMutual pair of edits
                            // therefore causes four read-modify-writes of that word, each reading
                            // it afresh.
                            case MemoryTimingParameters.tCWL:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ODT, (uint)ItemObject.CurrentValue, ODT_TCWL_OFFSET, ODT_TCWL_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                 ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ODT, (uint)ItemObject.CurrentValue, ODT_TCWL_OFFSET, ODT_TCWL_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tCL:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                 ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ODT, (uint)ItemObject.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(ODT, (uint)ItemObject.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK, u32channel1);
                                }
                                break;
                            case MemoryTimingParameters.tRCD:
                                if (ItemObject.Channel == MemoryChannel.ChannelB ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (uint)ItemObject.CurrentValue, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, u32channel0);
                                }

                                if (ItemObject.Channel == MemoryChannel.ChannelA ||
                                  ItemObject.Channel == MemoryChannel.ChannelMutual)
                                {
                                    MRC_Write(PRE_H, (uint)ItemObject.CurrentValue, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, u32channel1);
                                }
                                break;
                            // Timings without a case here are skipped silently, even when marked
                            // editable.
                            default:
                                break;
                        }

                    }
                }
            }
            catch
            {
                // Rethrows unchanged; the loop does not resume after a failed entry.
                throw;
            }
        }

        /// <summary>
        /// Sends one READ command for index 0 with no channel code and treats bits 32-39 of the
        /// response as a status, where zero means supported. For example, a response of
        /// 0x0000000100000000 leaves 0x01 in those bits, so the result is false; the data in bits
        /// 0-31 is ignored.
        /// </summary>
        bool CheckRealTimeAdjustSupported()
        {
            bool bResult = false;
            UInt64 u64Cmd = 0;

            #region
            
            u64Cmd |= (OVERCLOCKING_REALTIME_TIMING_READ << 32);
            // Index 0, the register defined as TC_RFP above; shifting zero leaves the command
            // unchanged and only marks the index slot.
            u64Cmd |= (0x000UL << 40); //Timing
            // Every command this class sends sets bit 63, for reads and writes alike.
            u64Cmd |= (1UL << 63);

            m_overclockingMailboxManager.Write(u64Cmd);
            // A fixed 10 ms pause is the only wait between request and response; no completion bit
            // is polled.
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out u64Cmd);


            // Keeps only bits 32-39; everything else, including the returned data, is discarded
            // before the test.
            u64Cmd &= (0xFFUL << 32);
            
            // Only an all-zero status byte enables real-time adjust, and this test is the sole
            // input to bRealTimeAdjust.
            if (u64Cmd == 0)
            {
                bResult = true;
            }

            #endregion
            return bResult;
        }


        /// <summary>
        /// Read-modify-write of one field with no channel code: fetches the register word, clears
        /// the mask bits, ORs in reg &lt;&lt; offset and sends the word back with the WRITE code.
        /// It matches the five-argument overload except that bits 48 and up stay zero in both
        /// commands.
        /// </summary>
        void MRC_Write(UInt32 index, UInt32 reg, UInt32 offset, UInt32 mask)
        {
            UInt64 u64Cmd;
            UInt32 u32VenDevID = 0;
            UInt32 regValue = 0;
            int Offset = 0;

            u64Cmd = 0;
            // The READ code goes in bits 32-39 and the register index in bits 40-47; an index
            // below 256 keeps clear of the higher bits.
            u64Cmd |= (OVERCLOCKING_REALTIME_TIMING_READ << 32);
            u64Cmd |= ((UInt64)index << 40);
            u64Cmd |= (1UL << 63);

            m_overclockingMailboxManager.Write(u64Cmd);
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out u64Cmd);
            // Another 30 ms follows the read before the write is built, and 10 ms more before it
            // is sent, so one call sleeps at least 50 ms.
            Thread.Sleep(30);

            // Bits 32-63 of the response are dropped, and only the low word is treated as the
            // register's current value; ~mask clears exactly the field being replaced.
            u32VenDevID = Convert.ToUInt32(u64Cmd & 0xFFFFFFFF) & ~mask;

            Offset = (int)offset;
            // reg is shifted but not masked, so it must fit the field width. Example: writing 300
            // (0x12C) as tRP at offset 0 under mask 0xFF also sets bit 8, the low bit of tRPab.
            regValue = (reg << Offset);
            u32VenDevID = u32VenDevID | regValue;

            u64Cmd = 0;
            // The merged word fills bits 0-31, and the WRITE code and index go into the same slots
            // the read used.
            u64Cmd |= u32VenDevID;
            u64Cmd |= (OVERCLOCKING_REALTIME_TIMING_WRITE << 32);
            u64Cmd |= ((UInt64)index << 40);
            u64Cmd |= (1UL << 63);

            Thread.Sleep(10);
            // The write's response is not read back, so a rejected write raises no error here.
            m_overclockingMailboxManager.Write(u64Cmd);
        }

        /// <summary>
        /// Same read-modify-write as the four-argument overload, but the read and the write both
        /// carry the channel code from bit 48. Example: writing tCL = 36 with code 0x02 sends the
        /// read 0x8002111E00000000. If the low word comes back 0x06280000, clearing 0x7F0000 leaves
        /// 0x06000000 and ORing 36 &lt;&lt; 16 gives 0x06240000. The write sent is then
        /// 0x8002111F06240000.
        /// </summary>
        void MRC_Write(UInt32 index, UInt32 reg, UInt32 offset, UInt32 mask, UInt32 channel)
        {
            UInt64 u64Cmd;
            UInt32 u32VenDevID = 0;
            UInt32 regValue = 0;
            int Offset = 0;

            u64Cmd = 0;
            u64Cmd |= (OVERCLOCKING_REALTIME_TIMING_READ << 32);
            u64Cmd |= ((UInt64)index << 40);
            // Bits 48 through 62 hold the channel code, since bit 63 is set next;
            // UpdateTimingTable passes only 0x02 or 0x04.
            u64Cmd |= ((UInt64)channel << 48);
            u64Cmd |= (1UL << 63);

            m_overclockingMailboxManager.Write(u64Cmd);
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out u64Cmd);
            Thread.Sleep(30);

            // The read is taken from the same channel the write goes to, so the fields it
            // preserves are that channel's own values.
            u32VenDevID = Convert.ToUInt32(u64Cmd & 0xFFFFFFFF) & ~mask;

            Offset = (int)offset;
            regValue = (reg << Offset);
            u32VenDevID = u32VenDevID | regValue;

            u64Cmd = 0;
            u64Cmd |= u32VenDevID;
            u64Cmd |= (OVERCLOCKING_REALTIME_TIMING_WRITE << 32);
            u64Cmd |= ((UInt64)index << 40); 
            // The channel selector goes in bits 48 and up, as in the preceding read.
            u64Cmd |= ((UInt64)channel << 48); 
            u64Cmd |= (1UL << 63);
            
            Thread.Sleep(10);
            m_overclockingMailboxManager.Write(u64Cmd);
        }


        /// <summary>
        /// Reads one field with no channel code: sends the READ command for index, waits 10 ms,
        /// then returns (low word &amp; mask) &gt;&gt; offset. Example: if index 8 reads
        /// 0x00020A20, tRRD_SG is (0x20A20 &amp; 0x7E00) &gt;&gt; 9 = 0xA00 &gt;&gt; 9 = 5.
        /// </summary>
        void MRC_Read(UInt32 index, UInt32 offset, UInt32 mask, out UInt32 reg)
        {
            UInt64 u64Cmd;
            UInt32 u32VenDevID = 0;
            int Offset = 0;

            u64Cmd = 0;
            u64Cmd |= (OVERCLOCKING_REALTIME_TIMING_READ << 32);
            u64Cmd |= ((UInt64)index << 40);
            // No channel code is set, so the values RetrieveTimingTable shows come from a
            // channel-less read, while UpdateTimingTable writes with channel codes 0x02 and 0x04.
            u64Cmd |= (1UL << 63);

            m_overclockingMailboxManager.Write(u64Cmd);
            // Unlike MRC_Write, no extra 30 ms follows the read, so one field read waits 10 ms.
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out u64Cmd);

            // Masking happens before shifting, so neighbouring fields never leak into the result;
            // a zero result is what RetrieveTimingTable takes as the signal to use the default.
            u32VenDevID = Convert.ToUInt32(u64Cmd & 0x00000000FFFFFFFF) & mask;

            Offset = (int)offset;
            reg = u32VenDevID >> Offset;
        }

        
        /// <summary>
        /// Finds a PCI function with class code 0x0C0500, the standard class, subclass and
        /// interface code of an SMBus controller. It then reads one byte from four SMBus device
        /// addresses to decide which channel flags to set. Any exception, including a null command
        /// after a failed base-address read, ends the scan quietly with whatever flags were already
        /// set.
        /// </summary>
        void CheckDDRExistStatus()
        {
            UInt32 u32VenDevID = 0;
            UInt32 u32SMBusIoPort = 0;
            UInt32 busNumber = 0;
            UInt32 deviceNumber = 0;
            UInt32 functionNumber = 0;

            SMBusCommand pNewSMBusCommand;

            byte bdata = 0;

            // This default instance is replaced by InitObject4SMBusCommand before any read, and
            // that call may leave null instead.
            pNewSMBusCommand = new SMBusCommand();

            try
            {
                // If Find throws, the scan stops here with both flags still false.
                PciFindClassCodeRegister.Find(0x0c0500, out busNumber, out deviceNumber, out functionNumber);
                InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out u32VenDevID, out u32SMBusIoPort, out pNewSMBusCommand);

                // index 0 to 3 maps to addresses 0xA0, 0xA2, 0xA4 and 0xA6, stepping by 2.
                for (uint index = 0x00; index < 4; index++)
                {
                    // Each address is read with 0x00 as the second argument, and a nonzero byte
                    // counts as present.
                    pNewSMBusCommand.ReadByte(0xA0 + (index * 2), 0x00, out bdata);
                    // A zero byte leaves both flags untouched, so a missing device never clears a
                    // flag set by an earlier address.
                    if (bdata != 0)
                    {
                        // Indexes 0 and 1 (0xA0, 0xA2) mark channel A and indexes 2 and 3 (0xA4,
                        // 0xA6) mark channel B; either address of a pair is enough.
                        if (index == 0x00 || index == 0x01)
                        {
                            ChannelAddressAExist = true;
                        }

                        else if (index == 0x02 || index == 0x03)
                        {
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
                //Check ddr status fail, it ignore and continue.
            }
        }
        #endregion
    }
}
