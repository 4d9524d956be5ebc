/*
 * Reads DRAM timing fields from the register blocks of two memory-controller channels mapped into
 * physical memory, and turns each field into a MemoryTimingConfigData entry appended to a caller's
 * list. The constructor finds channel A's block through the PCI configuration ports and places
 * channel B's 0x400 bytes above it. Every later read or write starts from those two stored
 * addresses and throws InvalidOperationException when either is zero. GetTimingTable picks one
 * timing group, maps a window at each channel base, extracts fields with UpdateMRC and unmaps both
 * windows in a finally block. The constant block names each register by its dword index from a
 * channel base, and each field by its low bit, width and in-place mask. WriteMRC and
 * UpdateTimingTable form the write path: a read-modify-write of one dword that clears a field's
 * mask and ORs in the shifted value.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Overclock.Memory.Intel.Tweak
{
    /// <summary>
    /// Holds the two channel base addresses and the flag that chooses between them. After the
    /// constructor's port I/O, register access goes through raw uint pointers into windows from
    /// NativeYccMethodWrapper.MapMem. That is why the dereferencing methods are unsafe, and why
    /// each one releases its mapping in a finally block with the same byte count it mapped.
    /// </summary>
    class PhysicalMemoryTweakSkylake : PhysicalMemoryTweak
    {
        #region Constants

        /// <summary>
        /// Each register group starts with its dword index from the channel base. Readers add that
        /// index to a uint pointer, which steps by 4 bytes, and writers multiply it by 4 before
        /// calling WriteMRC, so PRE at index 0 is the dword at byte offset 0. For the fields the
        /// readers use, _OFFSET is the field's low bit and _MASK equals ((1 &lt;&lt; _WIDTH) - 1)
        /// &lt;&lt; _OFFSET.
        /// </summary>
        private const uint PRE = 0;
        private const uint PRE_TRP_OFFSET = 0;
        private const uint PRE_TRP_WIDTH = 6;
        /// <summary>
        /// 63 is 0x3F, the six bits 0-5, so tRP reads 0-63 and UpdateMRC needs no shift because the
        /// offset is 0.
        /// </summary>
        private const uint PRE_TRP_MASK = 63;
        private const uint PRE_TRP_D4 = 8;
        private const uint PRE_TRPab_OFFSET = 6;
        private const uint PRE_TRPab_WIDTH = 2;
        private const uint PRE_TRPab_MASK = 192;
        private const uint PRE_TRPab_D4 = 0;
        private const uint PRE_TRAS_OFFSET = 8;
        private const uint PRE_TRAS_WIDTH = 7;
        /// <summary>
        /// 32512 is 0x7F00, the seven bits 8-14. A PRE dword of 0x0A061C10 gives (0x0A061C10 &amp;
        /// 0x7F00) &gt;&gt; 8 = 0x1C = 28 for tRAS.
        /// </summary>
        private const uint PRE_TRAS_MASK = 32512;
        private const uint PRE_TRAS_D4 = 28;
        private const uint PRE_TRTP_OFFSET = 16;
        private const uint PRE_TRTP_WIDTH = 4;
        /// <summary>
        /// 983040 is 0xF0000, the four bits 16-19, so tRTP reads 0-15. The tRTP case in
        /// UpdateTimingTable writes through this same mask and offset.
        /// </summary>
        private const uint PRE_TRTP_MASK = 983040;
        private const uint PRE_TRTP_D4 = 6;
        private const uint PRE_TWTP_OFFSET = 24;
        private const uint PRE_TWTP_WIDTH = 7;
        /// <summary>
        /// 2130706432 is 0x7F000000, bits 24-30. The Secondary group reads this field with the
        /// literals 24 and 0x7F000000 as its raw WR value for deriving tRCD_RD.
        /// </summary>
        private const uint PRE_TWTP_MASK = 2130706432;
        private const uint PRE_TWTP_D4 = 24;

        /// <summary>
        /// Dword index 1, byte offset 4. tFAW sits in the low six bits, with two 4-bit fields at
        /// bits 8 and 12 that the Secondary group shows as tRCD_WR and tRCD_PRE.
        /// </summary>
        private const uint ACT = 1;
        private const uint ACT_FAW_OFFSET = 0;
        private const uint ACT_FAW_WIDTH = 6;
        private const uint ACT_FAW_MASK = 63;
        private const uint ACT_FAW_D4 = 16;
        private const uint ACT_TRRD_SG_OFFSET = 8;
        private const uint ACT_TRRD_SG_WIDTH = 4;
        /// <summary>
        /// 3840 is 0xF00 and the next mask, 61440, is 0xF000. They are two adjacent 4-bit fields,
        /// so each reads 0-15.
        /// </summary>
        private const uint ACT_TRRD_SG_MASK = 3840;
        private const uint ACT_TRRD_SG_D4 = 4;
        private const uint ACT_TRRD_DG_OFFSET = 12;
        private const uint ACT_TRRD_DG_WIDTH = 4;
        private const uint ACT_TRRD_DG_MASK = 61440;
        private const uint ACT_TRRD_DG_D4 = 4;

        /// <summary>
        /// Dword index 2, byte offset 8. The Tertiary group and the first reader take tCKE from
        /// bits 0-3, and the Quinary group reads the other five fields as its power-down entries.
        /// </summary>
        private const uint PWRDN = 2;
        private const uint PWRDN_TCKE_OFFSET = 0;
        private const uint PWRDN_TCKE_WIDTH = 4;
        private const uint PWRDN_TCKE_MASK = 15;
        private const uint PWRDN_TCKE_D4 = 4;
        private const uint PWRDN_XP_OFFSET = 4;
        private const uint PWRDN_XP_WIDTH = 4;
        private const uint PWRDN_XP_MASK = 240;
        private const uint PWRDN_XP_D4 = 4;
        private const uint PWRDN_XPDLL_OFFSET = 8;
        private const uint PWRDN_XPDLL_WIDTH = 6;
        private const uint PWRDN_XPDLL_MASK = 16128;
        private const uint PWRDN_XPDLL_D4 = 4;
        private const uint PWRDN_PRPDEN_OFFSET = 14;
        private const uint PWRDN_PRPDEN_WIDTH = 2;
        /// <summary>
        /// 49152 is 0xC000, two bits at 14-15, so the value read is 0-3.
        /// </summary>
        private const uint PWRDN_PRPDEN_MASK = 49152;
        private const uint PWRDN_PRPDEN_D4 = 1;
        private const uint PWRDN_RDPDEN_OFFSET = 16;
        private const uint PWRDN_RDPDEN_WIDTH = 7;
        /// <summary>
        /// 8323072 is 0x7F0000 and the WRPDEN mask below is 0x7F000000. They are two seven-bit
        /// fields, each read as 0-127.
        /// </summary>
        private const uint PWRDN_RDPDEN_MASK = 8323072;
        private const uint PWRDN_RDPDEN_D4 = 16;
        private const uint PWRDN_WRPDEN_OFFSET = 24;
        private const uint PWRDN_WRPDEN_WIDTH = 7;
        private const uint PWRDN_WRPDEN_MASK = 2130706432;
        private const uint PWRDN_WRPDEN_D4 = 4;

        /// <summary>
        /// Dwords 3 to 6 (RDRD, RDWR, WRRD, WRWR) share one layout: four fields starting at bits 0,
        /// 8, 16 and 24, six bits each except WRRD's first, which is seven. The Tertiary group
        /// reads all sixteen fields.
        /// </summary>
        private const uint RDRD = 3;
        private const uint RDRD_RRSG_OFFSET = 0;
        private const uint RDRD_RRSG_WIDTH = 6;
        private const uint RDRD_RRSG_MASK = 63;
        private const uint RDRD_RRSG_D4 = 4;
        private const uint RDRD_RRDG_OFFSET = 8;
        private const uint RDRD_RRDG_WIDTH = 6;
        private const uint RDRD_RRDG_MASK = 16128;
        private const uint RDRD_RRDG_D4 = 4;
        private const uint RDRD_RRDR_OFFSET = 16;
        private const uint RDRD_RRDR_WIDTH = 6;
        private const uint RDRD_RRDR_MASK = 4128768;
        private const uint RDRD_RRDR_D4 = 4;
        private const uint RDRD_RRDD_OFFSET = 24;
        private const uint RDRD_RRDD_WIDTH = 6;
        /// <summary>
        /// 1056964608 is 0x3F000000, bits 24-29. A RDRD dword of 0x05040807 splits into 7, 8, 4 and
        /// 5 from the low field to the high one.
        /// </summary>
        private const uint RDRD_RRDD_MASK = 1056964608;
        private const uint RDRD_RRDD_D4 = 4;

        private const uint RDWR = 4;
        private const uint RDWR_RWSG_OFFSET = 0;
        private const uint RDWR_RWSG_WIDTH = 6;
        private const uint RDWR_RWSG_MASK = 63;
        private const uint RDWR_RWSG_D4 = 4;
        private const uint RDWR_RWDG_OFFSET = 8;
        private const uint RDWR_RWDG_WIDTH = 6;
        private const uint RDWR_RWDG_MASK = 16128;
        private const uint RDWR_RWDG_D4 = 4;
        private const uint RDWR_RWDR_OFFSET = 16;
        private const uint RDWR_RWDR_WIDTH = 6;
        private const uint RDWR_RWDR_MASK = 4128768;
        private const uint RDWR_RWDR_D4 = 4;
        private const uint RDWR_RWDD_OFFSET = 24;
        private const uint RDWR_RWDD_WIDTH = 6;
        private const uint RDWR_RWDD_MASK = 1056964608;
        private const uint RDWR_RWDD_D4 = 4;

        /// <summary>
        /// Dword index 5, byte offset 20. The Secondary group reads its first two fields as the raw
        /// inputs RP and RCD for its derived entries, and the Tertiary group reads all four as
        /// tWRRD values.
        /// </summary>
        private const uint WRRD = 5;
        private const uint WRRD_WRSG_OFFSET = 0;
        private const uint WRRD_WRSG_WIDTH = 7;
        /// <summary>
        /// 127 is 0x7F, the seven bits 0-6, one bit wider than the sibling fields at bits 8, 16 and
        /// 24.
        /// </summary>
        private const uint WRRD_WRSG_MASK = 127;
        private const uint WRRD_WRSG_D4 = 4;
        private const uint WRRD_WRDG_OFFSET = 8;
        private const uint WRRD_WRDG_WIDTH = 6;
        private const uint WRRD_WRDG_MASK = 16128;
        private const uint WRRD_WRDG_D4 = 4;
        private const uint WRRD_WRDR_OFFSET = 16;
        private const uint WRRD_WRDR_WIDTH = 6;
        private const uint WRRD_WRDR_MASK = 4128768;
        private const uint WRRD_WRDR_D4 = 4;
        private const uint WRRD_WRDD_OFFSET = 24;
        private const uint WRRD_WRDD_WIDTH = 6;
        private const uint WRRD_WRDD_MASK = 1056964608;
        private const uint WRRD_WRDD_D4 = 4;

        /// <summary>
        /// Dword index 6, byte offset 24, with the same four six-bit fields as RDRD.
        /// </summary>
        private const uint WRWR = 6;
        private const uint WRWR_WWSG_OFFSET = 0;
        private const uint WRWR_WWSG_WIDTH = 6;
        private const uint WRWR_WWSG_MASK = 63;
        private const uint WRWR_WWSG_D4 = 4;
        private const uint WRWR_WWDG_OFFSET = 8;
        private const uint WRWR_WWDG_WIDTH = 6;
        private const uint WRWR_WWDG_MASK = 16128;
        private const uint WRWR_WWDG_D4 = 4;
        private const uint WRWR_WWDR_OFFSET = 16;
        private const uint WRWR_WWDR_WIDTH = 6;
        private const uint WRWR_WWDR_MASK = 4128768;
        private const uint WRWR_WWDR_D4 = 4;
        private const uint WRWR_WWDD_OFFSET = 24;
        private const uint WRWR_WWDD_WIDTH = 6;
        private const uint WRWR_WWDD_MASK = 1056964608;
        private const uint WRWR_WWDD_D4 = 4;

        /// <summary>
        /// Dword index 7, byte offset 28. Of its many fields, the readers use only the two bits at
        /// 2-3 (the Primary group's command rate) and the three bits at 12-14 (the Quinary group's
        /// tCSH).
        /// </summary>
        private const uint CFG = 7;
        private const uint CFG_DRAM_TECH_OFFSET = 0;
        private const uint CFG_DRAM_TECH_WIDTH = 2;
        private const uint CFG_DRAM_TECH_MASK = 3;
        private const uint CFG_DRAM_TECH_D4 = 0;
        private const uint CFG_CMD_STRETCH_OFFSET = 2;
        private const uint CFG_CMD_STRETCH_WIDTH = 2;
        /// <summary>
        /// 12 is 0xC, bits 2-3. The Primary group maps a field value of 2 to a command rate of 2,
        /// and 0, 1 or 3 to a command rate of 1.
        /// </summary>
        private const uint CFG_CMD_STRETCH_MASK = 12;
        private const uint CFG_CMD_STRETCH_D4 = 0;
        private const uint CFG_N1_RATIO_OFFSET = 4;
        private const uint CFG_N1_RATIO_WIDTH = 3;
        private const uint CFG_N1_RATIO_MASK = 112;
        private const uint CFG_N1_RATIO_D4 = 1;
        private const uint CFG_ADDR_MIRROR_OFFSET = 8;
        private const uint CFG_ADDR_MIRROR_WIDTH = 2;
        private const uint CFG_ADDR_MIRROR_MASK = 768;
        private const uint CFG_ADDR_MIRROR_D4 = 0;
        private const uint CFG_X8_DEVICE_OFFSET = 10;
        private const uint CFG_X8_DEVICE_WIDTH = 2;
        private const uint CFG_X8_DEVICE_MASK = 3072;
        private const uint CFG_X8_DEVICE_D4 = 0;
        private const uint CFG_CPDED_OFFSET = 12;
        private const uint CFG_CPDED_WIDTH = 3;
        /// <summary>
        /// 28672 is 0x7000, bits 12-14, read as 0-7.
        /// </summary>
        private const uint CFG_CPDED_MASK = 28672;
        private const uint CFG_CPDED_D4 = 1;
        private const uint CFG_LPDDR_2N_CS_MRW_OFFSET = 15;
        private const uint CFG_LPDDR_2N_CS_MRW_WIDTH = 1;
        private const uint CFG_LPDDR_2N_CS_MRW_MASK = 32768;
        private const uint CFG_LPDDR_2N_CS_MRW_D4 = 0;
        private const uint CFG_RESET_ON_COMMAND_OFFSET = 16;
        private const uint CFG_RESET_ON_COMMAND_WIDTH = 4;
        private const uint CFG_RESET_ON_COMMAND_MASK = 983040;
        private const uint CFG_RESET_ON_COMMAND_D4 = 0;
        private const uint CFG_RESET_DELAY_OFFSET = 20;
        private const uint CFG_RESET_DELAY_WIDTH = 3;
        private const uint CFG_RESET_DELAY_MASK = 7340032;
        private const uint CFG_RESET_DELAY_D4 = 0;
        private const uint CFG_CMD_3ST_OFFSET = 23;
        private const uint CFG_CMD_3ST_WIDTH = 1;
        private const uint CFG_CMD_3ST_MASK = 8388608;
        private const uint CFG_CMD_3ST_D4 = 0;
        private const uint CFG_CK_TO_CKE_OFFSET = 24;
        private const uint CFG_CK_TO_CKE_WIDTH = 3;
        private const uint CFG_CK_TO_CKE_MASK = 117440512;
        private const uint CFG_CK_TO_CKE_D4 = 2;
        private const uint CFG_EN_ODT_MATRIX_OFFSET = 27;
        private const uint CFG_EN_ODT_MATRIX_WIDTH = 1;
        private const uint CFG_EN_ODT_MATRIX_MASK = 134217728;
        private const uint CFG_EN_ODT_MATRIX_D4 = 0;
        private const uint CFG_DDR_LOW_FREQ_OFFSET = 28;
        private const uint CFG_DDR_LOW_FREQ_WIDTH = 1;
        private const uint CFG_DDR_LOW_FREQ_MASK = 268435456;
        private const uint CFG_DDR_LOW_FREQ_D4 = 0;
        private const uint CFG_CAL_OFFSET = 29;
        private const uint CFG_CAL_WIDTH = 3;
        private const uint CFG_CAL_MASK = 3758096384;
        private const uint CFG_CAL_D4 = 0;

        /// <summary>
        /// Dword index 8, byte offset 32. It holds four seven-bit fields, one per byte, which the
        /// Quaternary group reads from both channels.
        /// </summary>
        private const uint ROUNDTRIP_LATENCY = 8;
        private const uint RTL_R0_LATENCY_OFFSET = 0;
        private const uint RTL_R0_LATENCY_WIDTH = 7;
        private const uint RTL_R0_LATENCY_MASK = 127;
        private const uint RTL_R0_LATENCY_D4 = 25;
        private const uint RTL_R1_LATENCY_OFFSET = 8;
        private const uint RTL_R1_LATENCY_WIDTH = 7;
        private const uint RTL_R1_LATENCY_MASK = 32512;
        private const uint RTL_R1_LATENCY_D4 = 25;
        private const uint RTL_R2_LATENCY_OFFSET = 16;
        private const uint RTL_R2_LATENCY_WIDTH = 7;
        private const uint RTL_R2_LATENCY_MASK = 8323072;
        private const uint RTL_R2_LATENCY_D4 = 25;
        private const uint RTL_R3_LATENCY_OFFSET = 24;
        private const uint RTL_R3_LATENCY_WIDTH = 7;
        private const uint RTL_R3_LATENCY_MASK = 2130706432;
        private const uint RTL_R3_LATENCY_D4 = 25;

        /// <summary>
        /// Dword index 9, byte offset 36. The Quaternary group reads its four 4-bit fields in bits
        /// 0-15, and the Senary group reads the seven bits at 24-30 as tDQSCK.
        /// </summary>
        private const uint IO_LATENCY = 9;
        private const uint IOL_R0_FLYBY_OFFSET = 0;
        private const uint IOL_R0_FLYBY_WIDTH = 4;
        private const uint IOL_R0_FLYBY_MASK = 15;
        private const uint IOL_R0_FLYBY_D4 = 0;
        private const uint IOL_R1_FLYBY_OFFSET = 4;
        private const uint IOL_R1_FLYBY_WIDTH = 4;
        private const uint IOL_R1_FLYBY_MASK = 240;
        private const uint IOL_R1_FLYBY_D4 = 0;
        private const uint IOL_R2_FLYBY_OFFSET = 8;
        private const uint IOL_R2_FLYBY_WIDTH = 4;
        private const uint IOL_R2_FLYBY_MASK = 3840;
        private const uint IOL_R2_FLYBY_D4 = 0;
        private const uint IOL_R3_FLYBY_OFFSET = 12;
        private const uint IOL_R3_FLYBY_WIDTH = 4;
        private const uint IOL_R3_FLYBY_MASK = 61440;
        private const uint IOL_R3_FLYBY_D4 = 0;
        private const uint IOL_IOL_OFFSET = 16;
        private const uint IOL_IOL_WIDTH = 7;
        private const uint IOL_IOL_MASK = 8323072;
        private const uint IOL_IOL_D4 = 21;
        private const uint IOL_RFR_DELAY_OFFSET = 24;
        private const uint IOL_RFR_DELAY_WIDTH = 7;
        /// <summary>
        /// 2130706432 is 0x7F000000, so this field reads 0-127.
        /// </summary>
        private const uint IOL_RFR_DELAY_MASK = 2130706432;
        private const uint IOL_RFR_DELAY_D4 = 14;

        /// <summary>
        /// Dword index 10. Bits 0-25 and bits 30-31 are single-bit flags whose mask is 1 &lt;&lt;
        /// OFFSET, and the spare field is the four bits 26-29 (0x3C000000).
        /// </summary>
        private const uint SCHED_CBIT = 10;
        private const uint CBIT_DIS_OPP_CAS_OFFSET = 0;
        private const uint CBIT_DIS_OPP_CAS_WIDTH = 1;
        private const uint CBIT_DIS_OPP_CAS_MASK = 1;
        private const uint CBIT_DIS_OPP_CAS_D4 = 0;
        private const uint CBIT_DIS_OPP_IS_CAS_OFFSET = 1;
        private const uint CBIT_DIS_OPP_IS_CAS_WIDTH = 1;
        private const uint CBIT_DIS_OPP_IS_CAS_MASK = 2;
        private const uint CBIT_DIS_OPP_IS_CAS_D4 = 0;
        private const uint CBIT_DIS_OPP_RAS_OFFSET = 2;
        private const uint CBIT_DIS_OPP_RAS_WIDTH = 1;
        private const uint CBIT_DIS_OPP_RAS_MASK = 4;
        private const uint CBIT_DIS_OPP_RAS_D4 = 1;
        private const uint CBIT_DIS_OPP_IS_RAS_OFFSET = 3;
        private const uint CBIT_DIS_OPP_IS_RAS_WIDTH = 1;
        private const uint CBIT_DIS_OPP_IS_RAS_MASK = 8;
        private const uint CBIT_DIS_OPP_IS_RAS_D4 = 0;
        private const uint CBIT_DIS_2C_BYP_OFFSET = 4;
        private const uint CBIT_DIS_2C_BYP_WIDTH = 1;
        private const uint CBIT_DIS_2C_BYP_MASK = 16;
        private const uint CBIT_DIS_2C_BYP_D4 = 0;
        private const uint CBIT_DIS_DEPRD_OPT_OFFSET = 5;
        private const uint CBIT_DIS_DEPRD_OPT_WIDTH = 1;
        private const uint CBIT_DIS_DEPRD_OPT_MASK = 32;
        private const uint CBIT_DIS_DEPRD_OPT_D4 = 0;
        private const uint CBIT_DIS_PT_IT_OFFSET = 6;
        private const uint CBIT_DIS_PT_IT_WIDTH = 1;
        private const uint CBIT_DIS_PT_IT_MASK = 64;
        private const uint CBIT_DIS_PT_IT_D4 = 0;
        private const uint CBIT_DIS_PRCNT_RING_OFFSET = 7;
        private const uint CBIT_DIS_PRCNT_RING_WIDTH = 1;
        private const uint CBIT_DIS_PRCNT_RING_MASK = 128;
        private const uint CBIT_DIS_PRCNT_RING_D4 = 0;
        private const uint CBIT_DIS_PRCNT_SA_OFFSET = 8;
        private const uint CBIT_DIS_PRCNT_SA_WIDTH = 1;
        private const uint CBIT_DIS_PRCNT_SA_MASK = 256;
        private const uint CBIT_DIS_PRCNT_SA_D4 = 0;
        private const uint CBIT_DIS_BLKR_PH_OFFSET = 9;
        private const uint CBIT_DIS_BLKR_PH_WIDTH = 1;
        private const uint CBIT_DIS_BLKR_PH_MASK = 512;
        private const uint CBIT_DIS_BLKR_PH_D4 = 0;
        private const uint CBIT_DIS_BLKR_PE_OFFSET = 10;
        private const uint CBIT_DIS_BLKR_PE_WIDTH = 1;
        private const uint CBIT_DIS_BLKR_PE_MASK = 1024;
        private const uint CBIT_DIS_BLKR_PE_D4 = 0;
        private const uint CBIT_DIS_BLKR_PM_OFFSET = 11;
        private const uint CBIT_DIS_BLKR_PM_WIDTH = 1;
        private const uint CBIT_DIS_BLKR_PM_MASK = 2048;
        private const uint CBIT_DIS_BLKR_PM_D4 = 0;
        private const uint CBIT_DIS_ODT_OFFSET = 12;
        private const uint CBIT_DIS_ODT_WIDTH = 1;
        private const uint CBIT_DIS_ODT_MASK = 4096;
        private const uint CBIT_DIS_ODT_D4 = 0;
        private const uint CBIT_OE_ALW_OFF_OFFSET = 13;
        private const uint CBIT_OE_ALW_OFF_WIDTH = 1;
        private const uint CBIT_OE_ALW_OFF_MASK = 8192;
        private const uint CBIT_OE_ALW_OFF_D4 = 0;
        private const uint CBIT_BLOCK_RPQ_OFFSET = 14;
        private const uint CBIT_BLOCK_RPQ_WIDTH = 1;
        /// <summary>
        /// Besides naming bit 14, this value, 16384 or 0x4000, is what RetrieveChannelAddress adds
        /// to the base read from PCI configuration space. Changing it therefore moves every channel
        /// address the constructor stores.
        /// </summary>
        private const uint CBIT_BLOCK_RPQ_MASK = 16384;
        private const uint CBIT_BLOCK_RPQ_D4 = 0;
        private const uint CBIT_BLOCK_IPQ_OFFSET = 15;
        private const uint CBIT_BLOCK_IPQ_WIDTH = 1;
        private const uint CBIT_BLOCK_IPQ_MASK = 32768;
        private const uint CBIT_BLOCK_IPQ_D4 = 0;
        private const uint CBIT_BLOCK_WPQ_OFFSET = 16;
        private const uint CBIT_BLOCK_WPQ_WIDTH = 1;
        private const uint CBIT_BLOCK_WPQ_MASK = 65536;
        private const uint CBIT_BLOCK_WPQ_D4 = 0;
        private const uint CBIT_DIS_ZQ_OFFSET = 17;
        private const uint CBIT_DIS_ZQ_WIDTH = 1;
        private const uint CBIT_DIS_ZQ_MASK = 131072;
        private const uint CBIT_DIS_ZQ_D4 = 0;
        private const uint CBIT_DIS_TT_OFFSET = 18;
        private const uint CBIT_DIS_TT_WIDTH = 1;
        private const uint CBIT_DIS_TT_MASK = 262144;
        private const uint CBIT_DIS_TT_D4 = 0;
        private const uint CBIT_DIS_OPP_REF_OFFSET = 19;
        private const uint CBIT_DIS_OPP_REF_WIDTH = 1;
        private const uint CBIT_DIS_OPP_REF_MASK = 524288;
        private const uint CBIT_DIS_OPP_REF_D4 = 0;
        private const uint CBIT_LONG_ZQ_OFFSET = 20;
        private const uint CBIT_LONG_ZQ_WIDTH = 1;
        private const uint CBIT_LONG_ZQ_MASK = 1048576;
        private const uint CBIT_LONG_ZQ_D4 = 0;
        private const uint CBIT_DIS_SRX_ZQ_OFFSET = 21;
        private const uint CBIT_DIS_SRX_ZQ_WIDTH = 1;
        private const uint CBIT_DIS_SRX_ZQ_MASK = 2097152;
        private const uint CBIT_DIS_SRX_ZQ_D4 = 0;
        private const uint CBIT_SERIALIZE_ZQ_OFFSET = 22;
        private const uint CBIT_SERIALIZE_ZQ_WIDTH = 1;
        private const uint CBIT_SERIALIZE_ZQ_MASK = 4194304;
        private const uint CBIT_SERIALIZE_ZQ_D4 = 0;
        private const uint CBIT_ZQ_FAST_EXEC_OFFSET = 23;
        private const uint CBIT_ZQ_FAST_EXEC_WIDTH = 1;
        private const uint CBIT_ZQ_FAST_EXEC_MASK = 8388608;
        private const uint CBIT_ZQ_FAST_EXEC_D4 = 0;
        private const uint CBIT_DIS_DRIVENOP_OFFSET = 24;
        private const uint CBIT_DIS_DRIVENOP_WIDTH = 1;
        private const uint CBIT_DIS_DRIVENOP_MASK = 16777216;
        private const uint CBIT_DIS_DRIVENOP_D4 = 0;
        private const uint CBIT_DIS_IDLE_PREEMPT_OFFSET = 25;
        private const uint CBIT_DIS_IDLE_PREEMPT_WIDTH = 1;
        private const uint CBIT_DIS_IDLE_PREEMPT_MASK = 33554432;
        private const uint CBIT_DIS_IDLE_PREEMPT_D4 = 0;
        private const uint CBIT_SPARE_OFFSET = 26;
        private const uint CBIT_SPARE_WIDTH = 4;
        private const uint CBIT_SPARE_MASK = 1006632960;
        private const uint CBIT_SPARE_D4 = 0;
        private const uint CBIT_DIS_5CYC_READ_GAP_OFFSET = 30;
        private const uint CBIT_DIS_5CYC_READ_GAP_WIDTH = 1;
        private const uint CBIT_DIS_5CYC_READ_GAP_MASK = 1073741824;
        private const uint CBIT_DIS_5CYC_READ_GAP_D4 = 0;
        private const uint CBIT_DIS_CLK_GATE_OFFSET = 31;
        private const uint CBIT_DIS_CLK_GATE_WIDTH = 1;
        private const uint CBIT_DIS_CLK_GATE_MASK = 2147483648;
        private const uint CBIT_DIS_CLK_GATE_D4 = 0;

        /// <summary>
        /// Dword index 11. Bits 0-9 are single-bit flags.
        /// </summary>
        private const uint SCHED_SECOND_CBIT = 11;
        private const uint SECOND_DIS_SRX_MR4_OFFSET = 0;
        private const uint SECOND_DIS_SRX_MR4_WIDTH = 1;
        private const uint SECOND_DIS_SRX_MR4_MASK = 1;
        private const uint SECOND_DIS_SRX_MR4_D4 = 0;
        private const uint SECOND_DIS_CK_TRISTATE_OFFSET = 1;
        private const uint SECOND_DIS_CK_TRISTATE_WIDTH = 1;
        private const uint SECOND_DIS_CK_TRISTATE_MASK = 2;
        private const uint SECOND_DIS_CK_TRISTATE_D4 = 0;
        private const uint SECOND_DIS_BURST_REF_LIMIT_OFFSET = 2;
        private const uint SECOND_DIS_BURST_REF_LIMIT_WIDTH = 1;
        private const uint SECOND_DIS_BURST_REF_LIMIT_MASK = 4;
        private const uint SECOND_DIS_BURST_REF_LIMIT_D4 = 1;
        private const uint SECOND_DIS_BUS_RETAIN_OFFSET = 3;
        private const uint SECOND_DIS_BUS_RETAIN_WIDTH = 1;
        private const uint SECOND_DIS_BUS_RETAIN_MASK = 8;
        private const uint SECOND_DIS_BUS_RETAIN_D4 = 0;
        private const uint SECOND_DIS_ASYNC_ODT_OFFSET = 4;
        private const uint SECOND_DIS_ASYNC_ODT_WIDTH = 1;
        private const uint SECOND_DIS_ASYNC_ODT_MASK = 16;
        private const uint SECOND_DIS_ASYNC_ODT_D4 = 0;
        private const uint SECOND_DIS_SRX_RESET_OFFSET = 5;
        private const uint SECOND_DIS_SRX_RESET_WIDTH = 1;
        private const uint SECOND_DIS_SRX_RESET_MASK = 32;
        private const uint SECOND_DIS_SRX_RESET_D4 = 0;
        private const uint SECOND_DIS_TCWL5_2QCLK_ADD_OFFSET = 6;
        private const uint SECOND_DIS_TCWL5_2QCLK_ADD_WIDTH = 1;
        private const uint SECOND_DIS_TCWL5_2QCLK_ADD_MASK = 64;
        private const uint SECOND_DIS_TCWL5_2QCLK_ADD_D4 = 0;
        private const uint SECOND_DIS_SRX_MRS_MR4_OFFSET = 7;
        private const uint SECOND_DIS_SRX_MRS_MR4_WIDTH = 1;
        private const uint SECOND_DIS_SRX_MRS_MR4_MASK = 128;
        private const uint SECOND_DIS_SRX_MRS_MR4_D4 = 0;
        private const uint SECOND_DIS_OPP_REF_IDLE_DELAY_OFFSET = 8;
        private const uint SECOND_DIS_OPP_REF_IDLE_DELAY_WIDTH = 1;
        private const uint SECOND_DIS_OPP_REF_IDLE_DELAY_MASK = 256;
        private const uint SECOND_DIS_OPP_REF_IDLE_DELAY_D4 = 0;
        private const uint SECOND_DIS_IGNORE_1ST_TREFI_OFFSET = 9;
        private const uint SECOND_DIS_IGNORE_1ST_TREFI_WIDTH = 1;
        private const uint SECOND_DIS_IGNORE_1ST_TREFI_MASK = 512;
        private const uint SECOND_DIS_IGNORE_1ST_TREFI_D4 = 0;
        private const uint SECOND_ECHO_MASK_OFFSET = 10;
        private const uint SECOND_ECHO_MASK_WIDTH = 6;
        private const uint SECOND_ECHO_MASK_MASK = 64512;
        private const uint SECOND_ECHO_MASK_D4 = 0;
        private const uint SECOND_SPARE_OFFSET = 11;
        private const uint SECOND_SPARE_WIDTH = 22;
        private const uint SECOND_SPARE_MASK = 4294901760;
        private const uint SECOND_SPARE_D4 = 0;

        /// <summary>
        /// Dword index 12, byte offset 48. It mixes single bits with small multi-bit fields such as
        /// the five bits 10-14 (0x7C00) and the three bits 26-28 (0x1C000000).
        /// </summary>
        private const uint DFT_MISC = 12;
        private const uint MISC_WDAR_OFFSET = 0;
        private const uint MISC_WDAR_WIDTH = 1;
        private const uint MISC_WDAR_MASK = 1;
        private const uint MISC_WDAR_D4 = 0;
        private const uint MISC_WDB_BLOCK_EN_OFFSET = 0;
        private const uint MISC_WDB_BLOCK_EN_WIDTH = 1;
        private const uint MISC_WDB_BLOCK_EN_MASK = 1;
        private const uint MISC_WDB_BLOCK_EN_D4 = 0;
        private const uint MISC_FORCE_RCV_OFFSET = 4;
        private const uint MISC_FORCE_RCV_WIDTH = 1;
        private const uint MISC_FORCE_RCV_MASK = 16;
        private const uint MISC_FORCE_RCV_D4 = 0;
        private const uint MISC_DDR_QUAL_OFFSET = 8;
        private const uint MISC_DDR_QUAL_WIDTH = 2;
        private const uint MISC_DDR_QUAL_MASK = 768;
        private const uint MISC_DDR_QUAL_D4 = 0;
        private const uint MISC_QUAL_DELAY_OFFSET = 10;
        private const uint MISC_QUAL_DELAY_WIDTH = 5;
        private const uint MISC_QUAL_DELAY_MASK = 31744;
        private const uint MISC_QUAL_DELAY_D4 = 0;
        private const uint MISC_QUAL_LENGTH_OFFSET = 15;
        private const uint MISC_QUAL_LENGTH_WIDTH = 2;
        private const uint MISC_QUAL_LENGTH_MASK = 98304;
        private const uint MISC_QUAL_LENGTH_D4 = 0;
        private const uint MISC_DFT_BLOCK_ENABLE_OFFSET = 17;
        private const uint MISC_DFT_BLOCK_ENABLE_WIDTH = 1;
        private const uint MISC_DFT_BLOCK_ENABLE_MASK = 131072;
        private const uint MISC_DFT_BLOCK_ENABLE_D4 = 0;
        private const uint MISC_STRETCH_MOD_OFFSET = 24;
        private const uint MISC_STRETCH_MOD_WIDTH = 2;
        private const uint MISC_STRETCH_MOD_MASK = 50331648;
        private const uint MISC_STRETCH_MOD_D4 = 0;
        private const uint MISC_STF_OFFSET = 26;
        private const uint MISC_STF_WIDTH = 3;
        private const uint MISC_STF_MASK = 469762048;
        private const uint MISC_STF_D4 = 0;

        /// <summary>
        /// Dword index 14 holds two ten-bit fields, at bits 0-9 (0x3FF) and bits 16-25 (0x3FF0000).
        /// </summary>
        private const uint SC_PR_CNT_CONFIG = 14;
        private const uint CONFIG_RING_OFFSET = 0;
        private const uint CONFIG_RING_WIDTH = 10;
        private const uint CONFIG_RING_MASK = 1023;
        private const uint CONFIG_RING_D4 = 64;
        private const uint CONFIG_SA_OFFSET = 16;
        private const uint CONFIG_SA_WIDTH = 10;
        private const uint CONFIG_SA_MASK = 67043328;
        private const uint CONFIG_SA_D4 = 256;

        /// <summary>
        /// Dword index 15 holds two byte-wide fields, at bits 0-7 and bits 16-23 (0xFF0000).
        /// </summary>
        private const uint SC_PCIT = 15;
        private const uint PCIT_PCIT_OFFSET = 0;
        private const uint PCIT_PCIT_WIDTH = 8;
        private const uint PCIT_PCIT_MASK = 255;
        private const uint PCIT_PCIT_D4 = 64;
        private const uint PCIT_PCIT_GT_OFFSET = 16;
        private const uint PCIT_PCIT_GT_WIDTH = 8;
        private const uint PCIT_PCIT_GT_MASK = 16711680;
        private const uint PCIT_PCIT_GT_D4 = 0;

        /// <summary>
        /// Dword index 16. It starts with a twelve-bit counter in bits 0-11 (0xFFF) and has an
        /// eight-bit counter at 16-23.
        /// </summary>
        private const uint PM_PDWN_CONFIG = 16;
        private const uint CONFIG_PDWN_IDLE_COUNTER_OFFSET = 0;
        private const uint CONFIG_PDWN_IDLE_COUNTER_WIDTH = 12;
        private const uint CONFIG_PDWN_IDLE_COUNTER_MASK = 4095;
        private const uint CONFIG_PDWN_IDLE_COUNTER_D4 = 0;
        private const uint CONFIG_APD_OFFSET = 12;
        private const uint CONFIG_APD_WIDTH = 1;
        private const uint CONFIG_APD_MASK = 4096;
        private const uint CONFIG_APD_D4 = 0;
        private const uint CONFIG_PPD_OFFSET = 13;
        private const uint CONFIG_PPD_WIDTH = 1;
        private const uint CONFIG_PPD_MASK = 131072;
        private const uint CONFIG_PPD_D4 = 0;
        private const uint CONFIG_SLOW_EXIT_OFFSET = 14;
        private const uint CONFIG_SLOW_EXIT_WIDTH = 1;
        private const uint CONFIG_SLOW_EXIT_MASK = 262144;
        private const uint CONFIG_SLOW_EXIT_D4 = 0;
        private const uint CONFIG_GLOBAL_PD_OFFSET = 15;
        private const uint CONFIG_GLOBAL_PD_WIDTH = 1;
        private const uint CONFIG_GLOBAL_PD_MASK = 524288;
        private const uint CONFIG_GLOBAL_PD_D4 = 0;
        private const uint CONFIG_TT_IDLE_COUNTER_OFFSET = 16;
        private const uint CONFIG_TT_IDLE_COUNTER_WIDTH = 8;
        private const uint CONFIG_TT_IDLE_COUNTER_MASK = 16711680;
        private const uint CONFIG_TT_IDLE_COUNTER_D4 = 0;
        private const uint CONFIG_DIS_CKE_TT_OFFSET = 24;
        private const uint CONFIG_DIS_CKE_TT_WIDTH = 1;
        private const uint CONFIG_DIS_CKE_TT_MASK = 16777216;
        private const uint CONFIG_DIS_CKE_TT_D4 = 0;

        /// <summary>
        /// Dword index 17. Three single bits are followed by a four-bit field at 3-6 (0x78).
        /// </summary>
        private const uint WMM_READ_CONFIG = 17;
        private const uint WMM_DIS_OPP_RD_OFFSET = 0;
        private const uint WMM_DIS_OPP_RD_WIDTH = 1;
        private const uint WMM_DIS_OPP_RD_MASK = 1;
        private const uint WMM_DIS_OPP_RD_D4 = 0;
        private const uint WMM_ACT_ENABLE_OFFSET = 1;
        private const uint WMM_ACT_ENABLE_WIDTH = 1;
        private const uint WMM_ACT_ENABLE_MASK = 2;
        private const uint WMM_ACT_ENABLE_D4 = 1;
        private const uint WMM_PRE_ENABLE_OFFSET = 2;
        private const uint WMM_PRE_ENABLE_WIDTH = 1;
        private const uint WMM_PRE_ENABLE_MASK = 4;
        private const uint WMM_PRE_ENABLE_D4 = 1;
        private const uint WMM_MAX_RPQ_CAS_OFFSET = 3;
        private const uint WMM_MAX_RPQ_CAS_WIDTH = 4;
        private const uint WMM_MAX_RPQ_CAS_MASK = 120;
        private const uint WMM_MAX_RPQ_CAS_D4 = 8;

        /// <summary>
        /// Dword index 21, with a 22-bit field (0x3FFFFF) from bit 0. The next group at index 22
        /// has a ten-bit field.
        /// </summary>
        private const uint QUEUE_ENTRY_DISABLE_RPQ = 21;
        private const uint RPQ_DISABLE_OFFSET = 0;
        private const uint RPQ_DISABLE_WIDTH = 22;
        private const uint RPQ_DISABLE_MASK = 4194303;
        private const uint RPQ_DISABLE_D4 = 0;

        private const uint QUEUE_ENTRY_DISABLE_IPQ = 22;
        private const uint IPQ_DISABLE_OFFSET = 0;
        private const uint IPQ_DISABLE_WIDTH = 10;
        private const uint IPQ_DISABLE_MASK = 1023;
        private const uint IPQ_DISABLE_D4 = 0;

        /// <summary>
        /// A width of 32 gives a mask of 0xFFFFFFFF, the whole dword. A WriteMRC with offset 0 and
        /// this mask would replace every bit of the register rather than a part of it.
        /// </summary>
        private const uint QUEUE_ENTRY_DISABLE_WPQ = 24;
        private const uint WPQ_DISABLE_OFFSET = 0;
        private const uint WPQ_DISABLE_WIDTH = 32;
        private const uint WPQ_DISABLE_MASK = 4294967295;
        private const uint WPQ_DISABLE_D4 = 0;

        private const uint QUEUE_ENTRY_DISABLE_WPQ1 = 25;
        private const uint WPQ1_DISABLE_OFFSET = 0;
        private const uint WPQ1_DISABLE_WIDTH = 32;
        private const uint WPQ1_DISABLE_MASK = 4294967295;
        private const uint WPQ1_DISABLE_D4 = 0;

        /// <summary>
        /// Dword index 28, byte offset 112. The readers take tCL from bits 16-20, tCWL from bits
        /// 21-25 and tRDPDEN from bits 26-30. The write path reaches this register at channel base
        /// + 28 * 4.
        /// </summary>
        private const uint ODT = 28;
        private const uint ODT_READ_OFFSET = 0;
        private const uint ODT_READ_WIDTH = 3;
        private const uint ODT_READ_MASK = 7;
        private const uint ODT_READ_D4 = 0;
        private const uint ODT_READ_DELAY_OFFSET = 4;
        private const uint ODT_READ_DELAY_WIDTH = 3;
        private const uint ODT_READ_DELAY_MASK = 112;
        private const uint ODT_READ_DELAY_D4 = 0;
        private const uint ODT_WRITE_DURATION_OFFSET = 8;
        private const uint ODT_WRITE_DURATION_WIDTH = 3;
        private const uint ODT_WRITE_DURATION_MASK = 1792;
        private const uint ODT_WRITE_DURATION_D4 = 0;
        private const uint ODT_WRITE_DELAY_OFFSET = 12;
        private const uint ODT_WRITE_DELAY_WIDTH = 3;
        private const uint ODT_WRITE_DELAY_MASK = 28672;
        private const uint ODT_WRITE_DELAY_D4 = 0;
        private const uint ODT_TCL_OFFSET = 16;
        private const uint ODT_TCL_WIDTH = 5;
        /// <summary>
        /// 2031616 is 0x1F0000. An ODT dword of 0x01500000 gives (0x01500000 &amp; 0x1F0000)
        /// &gt;&gt; 16 = 16 for tCL.
        /// </summary>
        private const uint ODT_TCL_MASK = 2031616;
        private const uint ODT_TCL_D4 = 5;
        private const uint ODT_TCWL_OFFSET = 21;
        private const uint ODT_TCWL_WIDTH = 5;
        /// <summary>
        /// 65011712 is 0x3E00000, the five bits just above tCL. For the same ODT dword, 0x01500000,
        /// (0x01500000 &amp; 0x3E00000) &gt;&gt; 21 = 10 for tCWL.
        /// </summary>
        private const uint ODT_TCWL_MASK = 65011712;
        private const uint ODT_TCWL_D4 = 6;
        private const uint ODT_TAONPD_OFFSET = 26;
        private const uint ODT_TAONPD_WIDTH = 5;
        private const uint ODT_TAONPD_MASK = 2080374784;
        private const uint ODT_TAONPD_D4 = 4;
        private const uint ODT_ALWAYS_RANK0_OFFSET = 31;
        private const uint ODT_ALWAYS_RANK0_WIDTH = 0;
        private const uint ODT_ALWAYS_RANK0_MASK = 2147483648;
        private const uint ODT_ALWAYS_RANK0_D4 = 0;

        /// <summary>
        /// Dword index 30. A six-bit field and two 4-bit counters at bits 6-9 (0x3C0) and 11-14
        /// (0x7800) sit below a 16-bit field in the upper half.
        /// </summary>
        private const uint MCSCHEDS_SPARE = 30;
        private const uint SPARE_SPARE_RW_OFFSET = 0;
        private const uint SPARE_SPARE_RW_WIDTH = 6;
        private const uint SPARE_SPARE_RW_MASK = 63;
        private const uint SPARE_SPARE_RW_D4 = 0;
        private const uint SPARE_CMD_DELAY_COUNTER_OFFSET = 6;
        private const uint SPARE_CMD_DELAY_COUNTER_WIDTH = 4;
        private const uint SPARE_CMD_DELAY_COUNTER_MASK = 960;
        private const uint SPARE_CMD_DELAY_COUNTER_D4 = 8;
        private const uint SPARE_CMD_DELAY_DISABLE_OFFSET = 10;
        private const uint SPARE_CMD_DELAY_DISABLE_WIDTH = 1;
        private const uint SPARE_CMD_DELAY_DISABLE_MASK = 1024;
        private const uint SPARE_CMD_DELAY_DISABLE_D4 = 1;
        private const uint SPARE_CKE_DELAY_COUNTER_OFFSET = 11;
        private const uint SPARE_CKE_DELAY_COUNTER_WIDTH = 4;
        private const uint SPARE_CKE_DELAY_COUNTER_MASK = 30720;
        private const uint SPARE_CKE_DELAY_COUNTER_D4 = 8;
        private const uint SPARE_CKE_DELAY_DISABLE_OFFSET = 15;
        private const uint SPARE_CKE_DELAY_DISABLE_WIDTH = 1;
        private const uint SPARE_CKE_DELAY_DISABLE_MASK = 32768;
        private const uint SPARE_CKE_DELAY_DISABLE_D4 = 1;
        private const uint SPARE_SPARE_RW_V_OFFSET = 16;
        private const uint SPARE_SPARE_RW_V_WIDTH = 16;
        private const uint SPARE_SPARE_RW_V_MASK = 4294901760;
        private const uint SPARE_SPARE_RW_V_D4 = 0;

        /// <summary>
        /// Dword index 31. Its low byte is eight single-bit flags, and the upper 16 bits
        /// (0xFFFF0000) form one field.
        /// </summary>
        private const uint MC_MISR = 31;
        private const uint MISR_SHIFT_16_OFFSET = 0;
        private const uint MISR_SHIFT_16_WIDTH = 1;
        private const uint MISR_SHIFT_16_MASK = 1;
        private const uint MISR_SHIFT_16_D4 = 0;
        private const uint MISR_CLKEN_PLUSE_MODE_OFFSET = 1;
        private const uint MISR_CLKEN_PLUSE_MODE_WIDTH = 1;
        private const uint MISR_CLKEN_PLUSE_MODE_MASK = 2;
        private const uint MISR_CLKEN_PLUSE_MODE_D4 = 0;
        private const uint MISR_REG_CLKEN_MODE_OFFSET = 2;
        private const uint MISR_REG_CLKEN_MODE_WIDTH = 1;
        private const uint MISR_REG_CLKEN_MODE_MASK = 4;
        private const uint MISR_REG_CLKEN_MODE_D4 = 0;
        private const uint MISR_REG_CLKEN_OFFSET = 3;
        private const uint MISR_REG_CLKEN_WIDTH = 1;
        private const uint MISR_REG_CLKEN_MASK = 8;
        private const uint MISR_REG_CLKEN_D4 = 0;
        private const uint MISR_FEEDBACK_EN_OFFSET = 4;
        private const uint MISR_FEEDBACK_EN_WIDTH = 1;
        private const uint MISR_FEEDBACK_EN_MASK = 16;
        private const uint MISR_FEEDBACK_EN_D4 = 0;
        private const uint MISR_EVENT_MODE_OFFSET = 5;
        private const uint MISR_EVENT_MODE_WIDTH = 1;
        private const uint MISR_EVENT_MODE_MASK = 32;
        private const uint MISR_EVENT_MODE_D4 = 0;
        private const uint MISR_LFSR_RESET_OFFSET = 6;
        private const uint MISR_LFSR_RESET_WIDTH = 1;
        private const uint MISR_LFSR_RESET_MASK = 64;
        private const uint MISR_LFSR_RESET_D4 = 0;
        private const uint MISR_SDO_EN_OFFSET = 7;
        private const uint MISR_SDO_EN_WIDTH = 1;
        private const uint MISR_SDO_EN_MASK = 128;
        private const uint MISR_SDO_EN_D4 = 0;
        private const uint MISR_CR_RD_DATA_OFFSET = 16;
        private const uint MISR_CR_RD_DATA_WIDTH = 16;
        private const uint MISR_CR_RD_DATA_MASK = 4294901760;
        private const uint MISR_CR_RD_DATA_D4 = 0;

        /// <summary>
        /// Dword index 32, split into eight 4-bit fields: read ranks 0-3 in bits 0-15, and write
        /// ranks 0-3 in bits 16-31.
        /// </summary>
        private const uint SC_ODT_MATRIX = 32;
        private const uint MATRIX_READ_RANK_0_OFFSET = 0;
        private const uint MATRIX_READ_RANK_0_WIDTH = 4;
        private const uint MATRIX_READ_RANK_0_MASK = 15;
        private const uint MATRIX_READ_RANK_0_D4 = 0;
        private const uint MATRIX_READ_RANK_1_OFFSET = 4;
        private const uint MATRIX_READ_RANK_1_WIDTH = 4;
        private const uint MATRIX_READ_RANK_1_MASK = 240;
        private const uint MATRIX_READ_RANK_1_D4 = 0;
        private const uint MATRIX_READ_RANK_2_OFFSET = 8;
        private const uint MATRIX_READ_RANK_2_WIDTH = 4;
        private const uint MATRIX_READ_RANK_2_MASK = 3840;
        private const uint MATRIX_READ_RANK_2_D4 = 0;
        private const uint MATRIX_READ_RANK_3_OFFSET = 12;
        private const uint MATRIX_READ_RANK_3_WIDTH = 4;
        private const uint MATRIX_READ_RANK_3_MASK = 61440;
        private const uint MATRIX_READ_RANK_3_D4 = 0;
        private const uint MATRIX_WRITE_RANK_0_OFFSET = 16;
        private const uint MATRIX_WRITE_RANK_0_WIDTH = 4;
        private const uint MATRIX_WRITE_RANK_0_MASK = 983040;
        private const uint MATRIX_WRITE_RANK_0_D4 = 0;
        private const uint MATRIX_WRITE_RANK_1_OFFSET = 20;
        private const uint MATRIX_WRITE_RANK_1_WIDTH = 4;
        private const uint MATRIX_WRITE_RANK_1_MASK = 15728640;
        private const uint MATRIX_WRITE_RANK_1_D4 = 0;
        private const uint MATRIX_WRITE_RANK_2_OFFSET = 24;
        private const uint MATRIX_WRITE_RANK_2_WIDTH = 4;
        private const uint MATRIX_WRITE_RANK_2_MASK = 251658240;
        private const uint MATRIX_WRITE_RANK_2_D4 = 0;
        private const uint MATRIX_WRITE_RANK_3_OFFSET = 28;
        private const uint MATRIX_WRITE_RANK_3_WIDTH = 4;
        private const uint MATRIX_WRITE_RANK_3_MASK = 4026531840;
        private const uint MATRIX_WRITE_RANK_3_D4 = 0;

        /// <summary>
        /// Dword index 33, split into two 16-bit halves: 0xFFFF and 0xFFFF0000.
        /// </summary>
        private const uint DFT_BLOCK = 33;
        private const uint BLOCK_DFT_BLOCK_CYDES_OFFSET = 0;
        private const uint BLOCK_DFT_BLOCK_CYDES_WIDTH = 16;
        private const uint BLOCK_DFT_BLOCK_CYDES_MASK = 65535;
        private const uint BLOCK_DFT_BLOCK_CYDES_D4 = 0;
        private const uint BLOCK_DFT_NONBLOCK_CYDES_OFFSET = 16;
        private const uint BLOCK_DFT_NONBLOCK_CYDES_WIDTH = 16;
        private const uint BLOCK_DFT_NONBLOCK_CYDES_MASK = 4294901760;
        private const uint BLOCK_DFT_NONBLOCK_CYDES_D4 = 0;

        /// <summary>
        /// Indices from 100 upward. Index 100 is at byte offset 400, still inside the 940 bytes the
        /// grouped timing reader maps.
        /// </summary>
        private const uint REUT_CH_MISC_CKE_CTRL = 100;
        private const uint CKE_CKE_OVERRIDE_OFFSET = 0;
        private const uint CKE_CKE_OVERRIDE_WIDTH = 4;
        private const uint CKE_CKE_OVERRIDE_MASK = 15;
        private const uint CKE_CKE_OVERRIDE_D4 = 15;
        private const uint CKE_CKE_EN_START_TEST_SYNC_OFFSET = 8;
        private const uint CKE_CKE_EN_START_TEST_SYNC_WIDTH = 1;
        private const uint CKE_CKE_EN_START_TEST_SYNC_MASK = 256;
        private const uint CKE_CKE_EN_START_TEST_SYNC_D4 = 0;
        private const uint CKE_CKE_ON_OFFSET = 16;
        private const uint CKE_CKE_ON_WIDTH = 4;
        private const uint CKE_CKE_ON_MASK = 983040;
        private const uint CKE_CKE_ON_D4 = 0;

        private const uint REUT_CH_MISC_ODT_CTRL = 101;
        private const uint ODT_ODT_OVERRIDE_OFFSET = 0;
        private const uint ODT_ODT_OVERRIDE_WIDTH = 4;
        private const uint ODT_ODT_OVERRIDE_MASK = 15;
        private const uint ODT_ODT_OVERRIDE_D4 = 15;
        private const uint ODT_ODT_ON_OFFSET = 16;
        private const uint ODT_ODT_ON_WIDTH = 4;
        private const uint ODT_ODT_ON_MASK = 983040;
        private const uint ODT_ODT_ON_D4 = 0;
        private const uint ODT_MPR_TRAIN_ODT_ON_OFFSET = 31;
        private const uint ODT_MPR_TRAIN_ODT_ON_WIDTH = 1;
        private const uint ODT_MPR_TRAIN_ODT_ON_MASK = 2147483648;
        private const uint ODT_MPR_TRAIN_ODT_ON_D4 = 0;

        private const uint REUT_CH_PAT_CADB_CTRL = 102;
        private const uint CADB_ENABLE_CADB_ON_DESELECT_OFFSET = 0;
        private const uint CADB_ENABLE_CADB_ON_DESELECT_WIDTH = 1;
        private const uint CADB_ENABLE_CADB_ON_DESELECT_MASK = 1;
        private const uint CADB_ENABLE_CADB_ON_DESELECT_D4 = 0;
        private const uint CADB_ENABLE_CADB_ALWAYS_ON_OFFSET = 1;
        private const uint CADB_ENABLE_CADB_ALWAYS_ON_WIDTH = 1;
        private const uint CADB_ENABLE_CADB_ALWAYS_ON_MASK = 2;
        private const uint CADB_ENABLE_CADB_ALWAYS_ON_D4 = 0;
        private const uint CADB_CMD_DESELECT_START_OFFSET = 2;
        private const uint CADB_CMD_DESELECT_START_WIDTH = 4;
        private const uint CADB_CMD_DESELECT_START_MASK = 60;
        private const uint CADB_CMD_DESELECT_START_D4 = 0;
        private const uint CADB_CMD_DESELECT_STOP_OFFSET = 6;
        private const uint CADB_CMD_DESELECT_STOP_WIDTH = 4;
        private const uint CADB_CMD_DESELECT_STOP_MASK = 960;
        private const uint CADB_CMD_DESELECT_STOP_D4 = 0;
        private const uint CADB_LANE_DESELECT_ENABLE_OFFSET = 10;
        private const uint CADB_LANE_DESELECT_ENABLE_WIDTH = 4;
        private const uint CADB_LANE_DESELECT_ENABLE_MASK = 15360;
        private const uint CADB_LANE_DESELECT_ENABLE_D4 = 0;
        private const uint CADB_CAS_SELECT_ENABLE_OFFSET = 14;
        private const uint CADB_CAS_SELECT_ENABLE_WIDTH = 2;
        private const uint CADB_CAS_SELECT_ENABLE_MASK = 49152;
        private const uint CADB_CAS_SELECT_ENABLE_D4 = 0;
        private const uint CADB_ACT_SELECT_ENABLE_OFFSET = 16;
        private const uint CADB_ACT_SELECT_ENABLE_WIDTH = 2;
        private const uint CADB_ACT_SELECT_ENABLE_MASK = 196608;
        private const uint CADB_ACT_SELECT_ENABLE_D4 = 0;
        private const uint CADB_PRE_SELECT_ENABLE_OFFSET = 18;
        private const uint CADB_PRE_SELECT_ENABLE_WIDTH = 2;
        private const uint CADB_PRE_SELECT_ENABLE_MASK = 786432;
        private const uint CADB_PRE_SELECT_ENABLE_D4 = 0;
        private const uint CADB_SAVE_CURRENT_SEED_OFFSET = 20;
        private const uint CADB_SAVE_CURRENT_SEED_WIDTH = 4;
        private const uint CADB_SAVE_CURRENT_SEED_MASK = 15728640;
        private const uint CADB_SAVE_CURRENT_SEED_D4 = 0;
        private const uint CADB_RELOAD_STARTING_SEED_OFFSET = 24;
        private const uint CADB_RELOAD_STARTING_SEED_WIDTH = 4;
        private const uint CADB_RELOAD_STARTING_SEED_MASK = 251658240;
        private const uint CADB_RELOAD_STARTING_SEED_D4 = 0;

        /// <summary>
        /// Dword index 114. It holds a 17-bit field in bits 0-16 (0x1FFFF) and a 4-bit field at
        /// 24-27 (0xF000000).
        /// </summary>
        private const uint REUT_CH_PAT_CADB_PROG = 114;
        private const uint PROG_CADB_DATA_ADDRESS_OFFSET = 0;
        private const uint PROG_CADB_DATA_ADDRESS_WIDTH = 17;
        private const uint PROG_CADB_DATA_ADDRESS_MASK = 131071;
        private const uint PROG_CADB_DATA_ADDRESS_D4 = 0;
        private const uint PROG_CADB_DATA_BANK_OFFSET = 24;
        private const uint PROG_CADB_DATA_BANK_WIDTH = 4;
        private const uint PROG_CADB_DATA_BANK_MASK = 251658240;
        private const uint PROG_CADB_DATA_BANK_D4 = 0;

        private const uint REUT_CH_PAT_CADB_PROG1 = 115;
        private const uint PROG1_CADB_DATA_CS_OFFSET = 0;
        private const uint PROG1_CADB_DATA_CS_WIDTH = 4;
        private const uint PROG1_CADB_DATA_CS_MASK = 15;
        private const uint PROG1_CADB_DATA_CS_D4 = 0;
        private const uint PROG1_CADB_DATA_CONTROL_OFFSET = 8;
        private const uint PROG1_CADB_DATA_CONTROL_WIDTH = 4;
        private const uint PROG1_CADB_DATA_CONTROL_MASK = 3840;
        private const uint PROG1_CADB_DATA_CONTROL_D4 = 0;
        private const uint PROG1_CADB_DATA_ODT_OFFSET = 16;
        private const uint PROG1_CADB_DATA_ODT_WIDTH = 4;
        private const uint PROG1_CADB_DATA_ODT_MASK = 983040;
        private const uint PROG1_CADB_DATA_ODT_D4 = 0;
        private const uint PROG1_CADB_DATA_CKE_OFFSET = 24;
        private const uint PROG1_CADB_DATA_CKE_WIDTH = 4;
        private const uint PROG1_CADB_DATA_CKE_MASK = 251658240;
        private const uint PROG1_CADB_DATA_CKE_D4 = 0;
        private const uint PROG1_CADB_DATA_PARITY_INV_OFFSET = 31;
        private const uint PROG1_CADB_DATA_PARITY_INV_WIDTH = 1;
        private const uint PROG1_CADB_DATA_PARITY_INV_MASK = 2147483648;
        private const uint PROG1_CADB_DATA_PARITY_INV_D4 = 0;

        private const uint REUT_CH_PAT_CL_CONTROL = 128;
        private const uint CONTROL_WDB_INCREMENT_RATE_OFFSET = 0;
        private const uint CONTROL_WDB_INCREMENT_RATE_WIDTH = 6;
        private const uint CONTROL_WDB_INCREMENT_RATE_MASK = 63;
        private const uint CONTROL_WDB_INCREMENT_RATE_D4 = 0;
        private const uint CONTROL_WDB_INCREMENT_SCALE_OFFSET = 6;
        private const uint CONTROL_WDB_INCREMENT_SCALE_WIDTH = 1;
        private const uint CONTROL_WDB_INCREMENT_SCALE_MASK = 64;
        private const uint CONTROL_WDB_INCREMENT_SCALE_D4 = 0;
        private const uint CONTROL_WDB_START_POINTER_OFFSET = 8;
        private const uint CONTROL_WDB_START_POINTER_WIDTH = 6;
        private const uint CONTROL_WDB_START_POINTER_MASK = 16128;
        private const uint CONTROL_WDB_START_POINTER_D4 = 0;
        private const uint CONTROL_WDB_END_POINTER_OFFSET = 16;
        private const uint CONTROL_WDB_END_POINTER_WIDTH = 6;
        private const uint CONTROL_WDB_END_POINTER_MASK = 4128768;
        private const uint CONTROL_WDB_END_POINTER_D4 = 0;

        private const uint REUT_CH_MISC_REFRESH_CONTROL = 129;
        private const uint MISC_REFRESH_RANK_MASK_OFFSET = 0;
        private const uint MISC_REFRESH_RANK_MASK_WIDTH = 4;
        private const uint MISC_REFRESH_RANK_MASK_MASK = 15;
        private const uint MISC_REFRESH_RANK_MASK_D4 = 0;
        private const uint MISC_REFZQ_EN_START_TEST_SYNC_OFFSET = 8;
        private const uint MISC_REFZQ_EN_START_TEST_SYNC_WIDTH = 1;
        private const uint MISC_REFZQ_EN_START_TEST_SYNC_MASK = 65536;
        private const uint MISC_REFZQ_EN_START_TEST_SYNC_D4 = 0;
        private const uint MISC_PANIC_REFRESH_ONLY_OFFSET = 31;
        private const uint MISC_PANIC_REFRESH_ONLY_WIDTH = 1;
        private const uint MISC_PANIC_REFRESH_ONLY_MASK = 2147483648;
        private const uint MISC_PANIC_REFRESH_ONLY_D4 = 0;

        private const uint REUT_CH_MISC_ZQ_CONTROL = 130;
        private const uint ZQ_ZQ_RANK_MASK_OFFSET = 0;
        private const uint ZQ_ZQ_RANK_MASK_WIDTH = 4;
        private const uint ZQ_ZQ_RANK_MASK_MASK = 15;
        private const uint ZQ_ZQ_RANK_MASK_D4 = 0;
        private const uint ZQ_ALWAYS_DO_ZQ_OFFSET = 49;
        private const uint ZQ_ALWAYS_DO_ZQ_WIDTH = 1;
        private const uint ZQ_ALWAYS_DO_ZQ_MASK = 2147483648;
        private const uint ZQ_ALWAYS_DO_ZQ_D4 = 0;

        /// <summary>
        /// Dword index 142, byte offset 568. The Quinary group reads tREFI from its top seven bits.
        /// </summary>
        private const uint TC_RFP = 142;
        private const uint RFP_OREF_RI_OFFSET = 0;
        private const uint RFP_OREF_RI_WIDTH = 8;
        private const uint RFP_OREF_RI_MASK = 255;
        private const uint RFP_OREF_RI_D4 = 15;
        private const uint RFP_REFRESH_HP_WM_OFFSET = 8;
        private const uint RFP_REFRESH_HP_WM_WIDTH = 4;
        private const uint RFP_REFRESH_HP_WM_MASK = 3840;
        private const uint RFP_REFRESH_HP_WM_D4 = 8;
        private const uint RFP_REFRESH_PANIC_WM_OFFSET = 12;
        private const uint RFP_REFRESH_PANIC_WM_WIDTH = 4;
        private const uint RFP_REFRESH_PANIC_WM_MASK = 61440;
        private const uint RFP_REFRESH_PANIC_WM_D4 = 9;
        private const uint RFP_TREFIX9_OFFSET = 25;
        private const uint RFP_TREFIX9_WIDTH = 7;
        /// <summary>
        /// 4261412864 is 0xFE000000, bits 25-31, so the field reads 0-127. RFTP_REFIX9_MASK below
        /// uses the same mask at the same position in the next dword.
        /// </summary>
        private const uint RFP_TREFIX9_MASK = 4261412864;
        private const uint RFP_TREFIX9_D4 = 35;

        /// <summary>
        /// Dword index 143, byte offset 572. It holds a 16-bit field in bits 0-15 (read by the
        /// Tertiary group as tRFCpb), tRFC in bits 16-24, and seven more bits at 25-31.
        /// </summary>
        private const uint RFTP = 143;
        private const uint RFTP_REFI_OFFSET = 0;
        private const uint RFTP_REFI_WIDTH = 16;
        private const uint RFTP_REFI_MASK = 65535;
        private const uint RFTP_REFI_D4 = 4100;
        private const uint RFTP_RFC_OFFSET = 16;
        private const uint RFTP_RFC_WIDTH = 9;
        /// <summary>
        /// 33488896 is 0x1FF0000. Both readers and UpdateTimingTable use this mask, so a tRFC of
        /// 300 written through WriteMRC becomes 300 &lt;&lt; 16 = 0x12C0000, which fits inside it.
        /// </summary>
        private const uint RFTP_RFC_MASK = 33488896;
        private const uint RFTP_RFC_D4 = 180;
        private const uint RFTP_REFIX9_OFFSET = 25;
        private const uint RFTP_REFIX9_WIDTH = 7;
        private const uint RFTP_REFIX9_MASK = 4261412864;
        private const uint RFTP_REFIX9_D4 = 35;

        /// <summary>
        /// Dword index 144, byte offset 576. The Quinary group reads all four of its fields: twelve
        /// bits at 0-11, four at 12-15, ten at 16-25 and five at 26-30.
        /// </summary>
        private const uint SRRFTP = 144;
        private const uint SRRFTP_XSDLL_OFFSET = 0;
        private const uint SRRFTP_XSDLL_WIDTH = 12;
        private const uint SRRFTP_XSDLL_MASK = 4095;
        private const uint SRRFTP_XSDLL_D4 = 512;
        private const uint SRRFTP_XS_OFFSET_OFFSET = 12;
        private const uint SRRFTP_XS_OFFSET_WIDTH = 4;
        /// <summary>
        /// 61440 is 0xF000, four bits, so this field reads 0-15.
        /// </summary>
        private const uint SRRFTP_XS_OFFSET_MASK = 61440;
        private const uint SRRFTP_XS_OFFSET_D4 = 4100;
        private const uint SRRFTP_ZQOPER_OFFSET = 16;
        private const uint SRRFTP_ZQOPER_WIDTH = 10;
        private const uint SRRFTP_ZQOPER_MASK = 67043328;
        private const uint SRRFTP_ZQOPER_D4 = 256;
        private const uint SRRFTP_MOD_OFFSET = 26;
        private const uint SRRFTP_MOD_WIDTH = 5;
        private const uint SRRFTP_MOD_MASK = 2080374784;
        private const uint SRRFTP_MOD_D4 = 0;

        /// <summary>
        /// Dword index 145. An eleven-bit interval sits in bits 0-10 (0x7FF), followed by
        /// single-bit flags.
        /// </summary>
        private const uint MC_REFRESH_STAGGER = 145;
        private const uint STAGGER_REF_INTERVAL_OFFSET = 0;
        private const uint STAGGER_REF_INTERVAL_WIDTH = 11;
        private const uint STAGGER_REF_INTERVAL_MASK = 2047;
        private const uint STAGGER_REF_INTERVAL_D4 = 0;
        private const uint STAGGER_REF_STAGGER_EN_OFFSET = 11;
        private const uint STAGGER_REF_STAGGER_EN_WIDTH = 1;
        private const uint STAGGER_REF_STAGGER_EN_MASK = 2048;
        private const uint STAGGER_REF_STAGGER_EN_D4 = 0;
        private const uint STAGGER_REF_STAGGER_MODE_OFFSET = 12;
        private const uint STAGGER_REF_STAGGER_MODE_WIDTH = 1;
        private const uint STAGGER_REF_STAGGER_MODE_MASK = 4096;
        private const uint STAGGER_REF_STAGGER_MODE_D4 = 0;
        private const uint STAGGER_DISABLE_STOLEN_REFRESH_OFFSET = 13;
        private const uint STAGGER_DISABLE_STOLEN_REFRESH_WIDTH = 1;
        private const uint STAGGER_DISABLE_STOLEN_REFRESH_MASK = 8192;
        private const uint STAGGER_DISABLE_STOLEN_REFRESH_D4 = 0;
        private const uint STAGGER_EN_REF_TYPE_DISPLAY_OFFSET = 14;
        private const uint STAGGER_EN_REF_TYPE_DISPLAY_WIDTH = 1;
        private const uint STAGGER_EN_REF_TYPE_DISPLAY_MASK = 1024;
        private const uint STAGGER_EN_REF_TYPE_DISPLAY_D4 = 0;

        /// <summary>
        /// Dword index 146 holds two ten-bit fields, at bits 0-9 and bits 10-19 (0xFFC00).
        /// </summary>
        private const uint TC_ZQCAL = 146;
        private const uint ZQCAL_ZQCS_PERIOD_OFFSET = 0;
        private const uint ZQCAL_ZQCS_PERIOD_WIDTH = 10;
        private const uint ZQCAL_ZQCS_PERIOD_MASK = 1023;
        private const uint ZQCAL_ZQCS_PERIOD_D4 = 0;
        private const uint ZQCAL_TZQCS_OFFSET = 10;
        private const uint ZQCAL_TZQCS_WIDTH = 10;
        private const uint ZQCAL_TZQCS_MASK = 1047552;
        private const uint ZQCAL_TZQCS_D4 = 0;

        /// <summary>
        /// Dwords 152 to 156 each hold two six-bit fields, at bits 0-5 (0x3F) and bits 8-13
        /// (0x3F00).
        /// </summary>
        private const uint IDLE_ENERGY = 152;
        private const uint ENERGY_DIMM0_IDLE_ENERGY_OFFSET = 0;
        private const uint ENERGY_DIMM0_IDLE_ENERGY_WIDTH = 6;
        private const uint ENERGY_DIMM0_IDLE_ENERGY_MASK = 63;
        private const uint ENERGY_DIMM0_IDLE_ENERGY_D4 = 0;
        private const uint ENERGY_DIMM1_IDLE_ENERGY_OFFSET = 8;
        private const uint ENERGY_DIMM1_IDLE_ENERGY_WIDTH = 6;
        private const uint ENERGY_DIMM1_IDLE_ENERGY_MASK = 16128;
        private const uint ENERGY_DIMM1_IDLE_ENERGY_D4 = 0;

        private const uint PD_ENERGY = 153;
        private const uint PD_DIMM0_PD_ENERGY_OFFSET = 0;
        private const uint PD_DIMM0_PD_ENERGY_WIDTH = 6;
        private const uint PD_DIMM0_PD_ENERGY_MASK = 63;
        private const uint PD_DIMM0_PD_ENERGY_D4 = 0;
        private const uint PD_DIMM1_PD_ENERGY_OFFSET = 8;
        private const uint PD_DIMM1_PD_ENERGY_WIDTH = 6;
        private const uint PD_DIMM1_PD_ENERGY_MASK = 16128;
        private const uint PD_DIMM1_PD_ENERGY_D4 = 0;

        private const uint ACT_ENERGY = 154;
        private const uint ACT_DIMM0_ACT_ENERGY_OFFSET = 0;
        private const uint ACT_DIMM0_ACT_ENERGY_WIDTH = 6;
        private const uint ACT_DIMM0_ACT_ENERGY_MASK = 63;
        private const uint ACT_DIMM0_ACT_ENERGY_D4 = 0;
        private const uint ACT_DIMM1_ACT_ENERGY_OFFSET = 8;
        private const uint ACT_DIMM1_ACT_ENERGY_WIDTH = 6;
        private const uint ACT_DIMM1_ACT_ENERGY_MASK = 16128;
        private const uint ACT_DIMM1_ACT_ENERGY_D4 = 0;

        private const uint RD_ENERGY = 155;
        private const uint RD_DIMM0_RD_ENERGY_OFFSET = 0;
        private const uint RD_DIMM0_RD_ENERGY_WIDTH = 6;
        private const uint RD_DIMM0_RD_ENERGY_MASK = 63;
        private const uint RD_DIMM0_RD_ENERGY_D4 = 0;
        private const uint RD_DIMM1_RD_ENERGY_OFFSET = 8;
        private const uint RD_DIMM1_RD_ENERGY_WIDTH = 6;
        private const uint RD_DIMM1_RD_ENERGY_MASK = 16128;
        private const uint RD_DIMM1_RD_ENERGY_D4 = 0;

        private const uint WR_ENERGY = 156;
        private const uint WR_DIMM0_WR_ENERGY_OFFSET = 0;
        private const uint WR_DIMM0_WR_ENERGY_WIDTH = 6;
        private const uint WR_DIMM0_WR_ENERGY_MASK = 63;
        private const uint WR_DIMM0_WR_ENERGY_D4 = 0;
        private const uint WR_DIMM1_WR_ENERGY_OFFSET = 8;
        private const uint WR_DIMM1_WR_ENERGY_WIDTH = 6;
        private const uint WR_DIMM1_WR_ENERGY_MASK = 16128;
        private const uint WR_DIMM1_WR_ENERGY_D4 = 0;

        /// <summary>
        /// Dword index 158, byte offset 632. The Senary group shows its four two-bit fields in bits
        /// 0-7 as tAL, tRTW, tCAL and tRAL for each channel.
        /// </summary>
        private const uint ADD_DELAY = 158;
        private const uint ADD_D0R0_OFFSET = 0;
        private const uint ADD_D0R0_WIDTH = 2;
        private const uint ADD_D0R0_MASK = 3;
        private const uint ADD_D0R0_D4 = 0;
        private const uint ADD_D0R1_OFFSET = 2;
        private const uint ADD_D0R1_WIDTH = 2;
        private const uint ADD_D0R1_MASK = 12;
        private const uint ADD_D0R1_D4 = 0;
        private const uint ADD_D1R0_OFFSET = 4;
        private const uint ADD_D1R0_WIDTH = 2;
        /// <summary>
        /// 48 is 0x30 and the next mask, 192, is 0xC0. An ADD_DELAY dword of 0x9C gives 0, 3, 1 and
        /// 2 from the low field up.
        /// </summary>
        private const uint ADD_D1R0_MASK = 48;
        private const uint ADD_D1R0_D4 = 0;
        private const uint ADD_D1R1_OFFSET = 6;
        private const uint ADD_D1R1_WIDTH = 2;
        private const uint ADD_D1R1_MASK = 192;
        private const uint ADD_D1R1_D4 = 0;
        private const uint ADD_DEC_WRD_OFFSET = 49;
        private const uint ADD_DEC_WRD_WIDTH = 1;
        private const uint ADD_DEC_WRD_MASK = 2147483648;
        private const uint ADD_DEC_WRD_D4 = 0;

        /// <summary>
        /// Dword index 232, byte offset 928. Its fields start at bit 0 and at bit 16.
        /// </summary>
        private const uint MR0MR1 = 232;
        private const uint MR0_BL_OFFSET = 0;
        private const uint MR0_BL_WIDTH = 2;
        private const uint MR0_BL_MASK = 3;
        private const uint MR0_BL_D4 = 0;
        private const uint MR0_CL_A2_OFFSET = 2;
        private const uint MR0_CL_A2_WIDTH = 1;
        private const uint MR0_CL_A2_MASK = 4;
        private const uint MR0_CL_A2_D4 = 0;
        private const uint MR0_RBT_OFFSET = 3;
        private const uint MR0_RBT_WIDTH = 1;
        private const uint MR0_RBT_MASK = 8;
        private const uint MR0_RBT_D4 = 0;
        private const uint MR0_CL_OFFSET = 4;
        private const uint MR0_CL_WIDTH = 3;
        private const uint MR0_CL_MASK = 112;
        private const uint MR0_CL_D4 = 0;
        private const uint MR0_TM_OFFSET = 7;
        private const uint MR0_TM_WIDTH = 1;
        private const uint MR0_TM_MASK = 128;
        private const uint MR0_TM_D4 = 0;
        private const uint MR0_DLL_OFFSET = 8;
        private const uint MR0_DLL_WIDTH = 1;
        private const uint MR0_DLL_MASK = 256;
        private const uint MR0_DLL_D4 = 0;
        private const uint MR0_WR_RTP_OFFSET = 9;
        private const uint MR0_WR_RTP_WIDTH = 3;
        private const uint MR0_WR_RTP_MASK = 3584;
        private const uint MR0_WR_RTP_D4 = 0;
        private const uint MR1_DLL_OFFSET = 16;
        private const uint MR1_DLL_WIDTH = 1;
        private const uint MR1_DLL_MASK = 65536;
        private const uint MR1_DLL_D4 = 0;
        private const uint MR1_D_I_C_OFFSE = 17;
        private const uint MR1_D_I_C_WIDTH = 2;
        private const uint MR1_D_I_C_MASK = 393216;
        private const uint MR1_D_I_C_D4 = 0;
        private const uint MR1_AL_OFFSET = 19;
        private const uint MR1_AL_WIDTH = 2;
        private const uint MR1_AL_MASK = 24;
        private const uint MR1_AL_D4 = 0;
        private const uint MR1_LEVEL_OFFSET = 23;
        private const uint MR1_LEVEL_WIDTH = 1;
        private const uint MR1_LEVEL_MASK = 8388608;
        private const uint MR1_LEVEL_D4 = 0;
        private const uint MR1_RTT_NOM_OFFSET = 24;
        private const uint MR1_RTT_NOM_WIDTH = 3;
        /// <summary>
        /// 117440512 is 0x7000000, bits 24-26. The Senary group reads these same bits of dword 232
        /// through the literals 24 and 117440512 as tCCD_L.
        /// </summary>
        private const uint MR1_RTT_NOM_MASK = 117440512;
        private const uint MR1_RTT_NOM_D4 = 0;
        private const uint MR1_TDQS_OFFSET = 27;
        private const uint MR1_TDQS_WIDTH = 1;
        private const uint MR1_TDQS_MASK = 134217728;
        private const uint MR1_TDQS_D4 = 0;
        private const uint MR1_QOFF_OFFSET = 28;
        private const uint MR1_QOFF_WIDTH = 1;
        private const uint MR1_QOFF_MASK = 268435456;
        private const uint MR1_QOFF_D4 = 0;

        /// <summary>
        /// Dword index 233, byte offset 932. The Senary group reads bits 10-11 of it through the
        /// literal 233.
        /// </summary>
        private const uint MR2MR3 = 233;
        private const uint MR2_CWL_OFFSET = 3;
        private const uint MR2_CWL_WIDTH = 3;
        private const uint MR2_CWL_MASK = 56;
        private const uint MR2_CWL_D4 = 0;
        private const uint MR2_LPASR_OFFSET = 6;
        private const uint MR2_LPASR_WIDTH = 2;
        private const uint MR2_LPASR_MASK = 192;
        private const uint MR2_LPASR_D4 = 0;
        private const uint MR2_RTT_WR_OFFSET = 9;
        private const uint MR2_RTT_WR_WIDTH = 3;
        private const uint MR2_RTT_WR_MASK = 3072;
        private const uint MR2_RTT_WR_D4 = 0;
        private const uint MR2_W_CRC_OFFSET = 12;
        private const uint MR2_W_CRC_WIDTH = 1;
        private const uint MR2_W_CRC_MASK = 4096;
        private const uint MR2_W_CRC_D4 = 0;
        private const uint MR3_MPR_PAGE_OFFSET = 16;
        private const uint MR3_MPR_PAGE_WIDTH = 2;
        private const uint MR3_MPR_PAGE_MASK = 196608;
        private const uint MR3_MPR_PAGE_D4 = 0;
        private const uint MR3_MPR_OFFSET = 18;
        private const uint MR3_MPR_WIDTH = 1;
        private const uint MR3_MPR_MASK = 262144;
        private const uint MR3_MPR_D4 = 0;
        private const uint MR3_GM_OFFSET = 19;
        private const uint MR3_GM_WIDTH = 1;
        private const uint MR3_GM_MASK = 524288;
        private const uint MR3_GM_D4 = 0;
        private const uint MR3_PDA_OFFSET = 20;
        private const uint MR3_PDA_WIDTH = 1;
        private const uint MR3_PDA_MASK = 1048576;
        private const uint MR3_PDA_D4 = 0;
        private const uint MR3_TSR_OFFSET = 21;
        private const uint MR3_TSR_WIDTH = 1;
        private const uint MR3_TSR_MASK = 2097152;
        private const uint MR3_TSR_D4 = 0;
        private const uint MR3_FGRM_OFFSET = 22;
        private const uint MR3_FGRM_WIDTH = 3;
        private const uint MR3_FGRM_MASK = 29360128;
        private const uint MR3_FGRM_D4 = 0;
        private const uint MR3_WCMDL_OFFSET = 25;
        private const uint MR3_WCMDL_WIDTH = 2;
        private const uint MR3_WCMDL_MASK = 100663296;
        private const uint MR3_WCMDL_D4 = 0;
        private const uint MR3_MPR_READ_OFFSET = 27;
        private const uint MR3_MPR_READ_WIDTH = 2;
        private const uint MR3_MPR_READ_MASK = 402653184;
        private const uint MR3_MPR_READ_D4 = 0;

        /// <summary>
        /// Dword index 234 is the highest the grouped reader touches. That reader maps (MR4MR5 + 1)
        /// * 4 = 940 bytes, so this dword, at bytes 936-939, is the last one inside the window;
        /// reading any higher index needs a larger mapping.
        /// </summary>
        private const uint MR4MR5 = 234;
        private const uint MR4_MAX_PD_OFFSET = 1;
        private const uint MR4_MAX_PD_WIDTH = 1;
        private const uint MR4_MAX_PD_MASK = 2;
        private const uint MR4_MAX_PD_D4 = 0;
        private const uint MR4_TCRR_OFFSET = 2;
        private const uint MR4_TCRR_WIDTH = 1;
        private const uint MR4_TCRR_MASK = 4;
        private const uint MR4_TCRR_D4 = 0;
        private const uint MR4_TCRM_OFFSET = 3;
        private const uint MR4_TCRM_WIDTH = 1;
        private const uint MR4_TCRM_MASK = 8;
        private const uint MR4_TCRM_D4 = 0;
        private const uint MR4_IVM_OFFSET = 4;
        private const uint MR4_IVM_WIDTH = 1;
        private const uint MR4_IVM_MASK = 16;
        private const uint MR4_IVM_D4 = 0;
        private const uint MR4_C_CA_LAT_OFFSET = 6;
        private const uint MR4_C_CA_LAT_WIDTH = 3;
        private const uint MR4_C_CA_LAT_MASK = 448;
        private const uint MR4_C_CA_LAT_D4 = 0;
        private const uint MR4_SRA_OFFSET = 9;
        private const uint MR4_SRA_WIDTH = 1;
        private const uint MR4_SRA_MASK = 512;
        private const uint MR4_SRA_D4 = 0;
        private const uint MR4_R_PRE_TM_OFFSET = 10;
        private const uint MR4_R_PRE_TM_WIDTH = 1;
        private const uint MR4_R_PRE_TM_MASK = 1024;
        private const uint MR4_R_PRE_TM_D4 = 0;
        private const uint MR4_R_PRE_OFFSET = 11;
        private const uint MR4_R_PRE_WIDTH = 1;
        private const uint MR4_R_PRE_MASK = 2048;
        private const uint MR4_R_PRE_D4 = 0;
        private const uint MR4_W_PRE_OFFSET = 12;
        private const uint MR4_W_PRE_WIDTH = 1;
        private const uint MR4_W_PRE_MASK = 4096;
        private const uint MR4_W_PRE_D4 = 0;
        private const uint MR5_CA_PLM_OFFSET = 16;
        private const uint MR5_CA_PLM_WIDTH = 3;
        private const uint MR5_CA_PLM_MASK = 458752;
        private const uint MR5_CA_PLM_D4 = 0;
        private const uint MR5_CRC_EC_OFFSET = 19;
        private const uint MR5_CRC_EC_WIDTH = 1;
        private const uint MR5_CRC_EC_MASK = 524288;
        private const uint MR5_CRC_EC_D4 = 0;
        private const uint MR5_CA_PES_OFFSET = 20;
        private const uint MR5_CA_PES_WIDTH = 1;
        private const uint MR5_CA_PES_MASK = 1048576;
        private const uint MR5_CA_PES_D4 = 0;
        private const uint MR5_ODT_IB_OFFSET = 21;
        private const uint MR5_ODT_IB_WIDTH = 1;
        private const uint MR5_ODT_IB_MASK = 2097152;
        private const uint MR5_ODT_IB_D4 = 0;
        private const uint MR5_RTT_PARK_OFFSET = 22;
        private const uint MR5_RTT_PARK_WIDTH = 3;
        /// <summary>
        /// 29360128 is 0x1C00000, bits 22-24. The Senary group reads this field as tRCD_DR, in the
        /// range 0-7.
        /// </summary>
        private const uint MR5_RTT_PARK_MASK = 29360128;
        private const uint MR5_RTT_PARK_D4 = 0;
        private const uint MR5_CA_PPE_OFFSET = 25;
        private const uint MR5_CA_PPE_WIDTH = 3;
        private const uint MR5_CA_PPE_MASK = 33554432;
        private const uint MR5_CA_PPE_D4 = 0;
        private const uint MR5_DATAMASK_OFFSET = 26;
        private const uint MR5_DATAMASK_WIDTH = 1;
        private const uint MR5_DATAMASK_MASK = 67108864;
        private const uint MR5_DATAMASK_D4 = 0;
        private const uint MR5_WRITEDBI_OFFSET = 27;
        private const uint MR5_WRITEDBI_WIDTH = 3;
        private const uint MR5_WRITEDBI_MASK = 134217728;
        private const uint MR5_WRITEDBI_D4 = 0;
        private const uint MR5_READ_DBI_OFFSET = 28;
        private const uint MR5_READ_DBI_WIDTH = 1;
        private const uint MR5_READ_DBI_MASK = 268435456;
        private const uint MR5_READ_DBI_D4 = 0;

        /// <summary>
        /// Dword index 235 starts at byte 940, just past the window the grouped reader maps.
        /// Reading it would need that size raised to (MR6 + 1) * 4.
        /// </summary>
        private const uint MR6 = 235;
        private const uint MR6_VREFDQ_V_OFFSET = 0;
        private const uint MR6_VREFDQ_V_WIDTH = 6;
        private const uint MR6_VREFDQ_V_MASK = 63;
        private const uint MR6_VREFDQ_V_D4 = 0;
        private const uint MR6_VREFDQ_R_OFFSET = 6;
        private const uint MR6_VREFDQ_R_WIDTH = 1;
        private const uint MR6_VREFDQ_R_MASK = 64;
        private const uint MR6_VREFDQ_R_D4 = 0;
        private const uint MR6_VREFDQ_E_OFFSET = 7;
        private const uint MR6_VREFDQ_E_WIDTH = 1;
        private const uint MR6_VREFDQ_E_MASK = 128;
        private const uint MR6_VREFDQ_E_D4 = 0;
        private const uint MR6_TCCD_L_OFFSET = 10;
        private const uint MR6_TCCD_L_WIDTH = 2;
        private const uint MR6_TCCD_L_MASK = 3072;
        private const uint MR6_TCCD_L_D4 = 0;

        #endregion


        #region Constructors and Destructor

        /// <summary>
        /// This constructor acquires the base addresses of the memory controller channel registers.
        /// </summary>
        public PhysicalMemoryTweakSkylake()
        {
            uint channelAddress = 0;
            // ChannelAddress, inherited from the base class, is zeroed before the lookup. It is
            // therefore 0 if RetrieveChannelAddress throws or finds nothing.
            ChannelAddress = 0;

            try
            {
                // If the PCI register's upper 16 bits read zero, this call returns normally with
                // 0. ChannelAddressA then stays 0, and every later timing read throws
                // InvalidOperationException.
                RetrieveChannelAddress(out channelAddress);
                ChannelAddress = channelAddress;

                ChannelAddressA = channelAddress;
                // Channel B's block starts 0x400 bytes above channel A's. With a PCI base of
                // 0x12340000, A is 0x12344000 and B is 0x12344400, which matches the 0x4400 that
                // the per-channel lookup adds for channel B. When A is 0, B becomes 0x400, but
                // every reader checks A first and throws.
                ChannelAddressB = channelAddress + 0x400;
            }
            catch
            {
                // The lookup's exceptions do not leave the constructor. ChannelAddressA and
                // ChannelAddressB are still their default 0 here, so the problem surfaces later as
                // InvalidOperationException from the readers.
                ChannelAddress = 0;
            }
        }

        #endregion


        #region Attributes

        /// <summary>
        /// Physical byte addresses of the two channel register blocks, set by the constructor. Each
        /// reader and writer copies them into locals and throws InvalidOperationException if either
        /// is 0.
        /// </summary>
        public uint ChannelAddressA { get; protected set; }
        public uint ChannelAddressB { get; protected set; }

        /// <summary>
        /// Chooses which channel the Primary, Secondary, Tertiary and Quinary groups read and tag:
        /// true selects channel A, false channel B. It also gates IsEditable on the tRAS and tRFC
        /// entries, the only entries the readers here can mark editable.
        /// </summary>
        public bool ChannelAddressAExist { get; protected set; }
        public bool ChannelAddressBExist { get; protected set; }

        #endregion


        #region Override Methods

        /// <summary>
        /// This method reads the memory timings of the given group from the memory controller
        /// registers and appends them to the given list.
        /// </summary>
        /// <param name="timingType"></param>
        /// <param name="pMemoryTimingConfigDatas"></param>
        public override void GetTimingTable(MemoryTimingTypes timingType,
                                            ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // The catch only rethrows with a bare throw, which keeps the original stack trace.
            // Callers therefore see the InvalidOperationException from a zero address or a failed
            // mapping as it was raised.
            try
            {
                // Entries are appended without clearing the list, so two calls with the same list
                // and group leave every entry twice. A timingType with no case still maps and
                // unmaps both windows but adds nothing.
                RetrieveTimingTable(timingType, ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        public override void SetTimingTable(MemoryTimingTypes timingType,
                                            ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
        }

        #endregion


        #region Assistants

        /// <summary>
        /// Returns the number of steps of 1 from minimumValue to currentValue, counting up to just
        /// below maximumValue. With min 14, max 20 and current 18, the loop stops at i = 18 with
        /// index 4. If current is never met (below min, or at or above max), the loop runs out and
        /// returns max - min, here 6. If max is at or below min, the result is 0.
        /// </summary>
        protected int RetrieveIndexFromRange(uint currentValue, uint maximumValue, uint minimumValue)
        {
            int index = 0;
            uint i = 0;

            // Equal bounds return 0 before the loop, so a one-value range yields index 0 whatever
            // currentValue holds.
            if (maximumValue == minimumValue) { return index; }

            for (i = minimumValue, index = 0; i < maximumValue; i++, index++)
            {
                if (i == currentValue) { break; }
            }

            return index;
        }

        /// <summary>
        /// Extracts one field from a register dword: it masks the field in place, then shifts it
        /// down by offset. offset must be the mask's lowest set bit; a smaller one leaves the
        /// result multiplied by a power of two. Example: reg 0x0A061C10 with offset 8 and mask
        /// 0x7F00 gives 0x1C00 &gt;&gt; 8 = 28. The method only computes a value and writes
        /// nothing.
        /// </summary>
        protected uint UpdateMRC(uint reg, uint offset, uint mask)
        {
            int shift = 0;
            uint value = reg & mask;
            // The int cast is needed because C# shifts by an int count. For a uint operand the
            // count is taken modulo 32, so an offset of 32 or more shifts by the remainder.
            shift = (int)offset;
            return value >> shift;
        }

        /// <summary>
        /// Read-modify-write of the single dword at physical address channelAddress. It maps 8
        /// bytes, clears the bits of mask, ORs in reg &lt;&lt; offset and stores the result.
        /// Callers select a register by adding its dword index times 4 to a channel base. Example:
        /// a dword of 0x0A061C10 with reg 30, offset 8 and mask 0x7F00 becomes 0x0A060010 | 0x1E00
        /// = 0x0A061E10.
        /// </summary>
        protected unsafe void WriteMRC(uint channelAddress, uint reg, uint offset, uint mask)
        {
            uint* pAddress = null;
            uint value = 0, regPrime = 0;
            int offsetPrime = 0;
            IntPtr pMemory = IntPtr.Zero;
            // Only the first four bytes, one dword, are read and written. The same size is passed
            // back to UnMapMem in the finally block.
            uint uMemory = 8;

            try
            {
                pMemory = NativeYccMethodWrapper.MapMem(channelAddress, uMemory);
                // A zero pointer from MapMem becomes InvalidOperationException. The finally block
                // then skips UnMapMem because pMemory is still zero.
                if (pMemory == IntPtr.Zero) { throw new InvalidOperationException(); }

                pAddress = (uint*)pMemory.ToPointer();
                // Clearing with ~mask keeps every bit outside the field, so other timings that
                // share the dword keep their values through the write.
                uint _value = (*pAddress) & ~mask;
                offsetPrime = (int)offset;
                // The shifted value is ORed in without masking, so reg must fit the field's width.
                // For example, reg 300 with offset 8 gives 0x12C00, whose bit 16 lies outside a
                // 0x7F00 mask. A negative CurrentValue cast to uint sets every high bit.
                regPrime = reg << offsetPrime;
                value = _value | regPrime;
                *pAddress = value;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Unmapping in finally releases the window whether the write succeeded or threw,
                // using the same 8-byte size it was mapped with.
                if (pMemory != IntPtr.Zero) { NativeYccMethodWrapper.UnMapMem(pMemory, uMemory); }
            }
        }

        /// <summary>
        /// Finds channel A's register block from PCI configuration space and returns it through
        /// channelAddress. It returns 0 when the register's upper half reads zero, and port I/O
        /// failures propagate to the caller.
        /// </summary>
        protected void RetrieveChannelAddress(out uint channelAddress)
        {
            uint value = 0;
            // Assigned first because an out parameter must be set on every return path, including
            // the early return below.
            channelAddress = 0;

            try
            {
                // Port 0xCF8 takes a PCI configuration address and port 0xCFC then returns the
                // selected dword. In that standard format, 0x80000048 sets the enable bit and
                // selects offset 0x48 on bus 0, device 0, function 0. The write must come before
                // the read.
                NativeYccMethodWrapper.gb_outpd(0xCF8, 0x80000048);

                // Masking with 0xFFFF0000 drops the low 16 bits, so the base is 64 KB aligned: a
                // read of 0x12340001 gives 0x12340000.
                value = NativeYccMethodWrapper.gb_inpd(0xCFC) & 0xFFFF0000;

                // A zero upper half returns 0 without an exception, and the constructor then
                // leaves ChannelAddressA at 0.
                if (value == 0) { return; }

                // The 16384 (0x4000) is added as a byte offset, so a base of 0x12340000 yields
                // 0x12344000.
                channelAddress = value + CBIT_BLOCK_RPQ_MASK;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same lookup as the other overload, but it returns the block for the requested channel:
        /// ChannelA adds 0x4000, ChannelB adds 0x4400, and any other value adds 0x4C00. With a base
        /// of 0x12340000 these give 0x12344000, 0x12344400 and 0x12344C00. The ChannelB result
        /// equals the constructor's ChannelAddressB.
        /// </summary>
        protected void RetrieveChannelAddress(MemoryChannel indexChannel, out uint channelAddress)
        {
            uint value = 0;
            channelAddress = 0;

            try
            {
                // The configuration address is written again before each data-port read, because
                // port 0xCFC returns the dword selected by whatever address 0xCF8 last received.
                NativeYccMethodWrapper.gb_outpd(0xCF8, 0x80000048);

                value = NativeYccMethodWrapper.gb_inpd(0xCFC) & 0xFFFF0000;

                // A zero upper half returns 0 whichever channel was asked for.
                if (value == 0) { return; }

                if (indexChannel == MemoryChannel.ChannelA)
                {
                    channelAddress = value + CBIT_BLOCK_RPQ_MASK;
                }
                else if (indexChannel == MemoryChannel.ChannelB)
                {
                    // 0x4400 is channel A's 0x4000 plus the 0x400 gap the constructor puts between
                    // the two channels.
                    channelAddress = value + 0x4400;
                }
                else
                {
                    // Every MemoryChannel value other than ChannelA and ChannelB takes this
                    // branch.
                    channelAddress = value + 0x4C00;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads a fixed set of seven timings (tCL, tRP, tRAS, tRTP, tCKE, tFAW, tRFC) from channel
        /// A and then channel B, appending fourteen entries in that order. It maps 767 bytes at
        /// each base and unmaps both windows in the finally block.
        /// </summary>
        private unsafe void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            uint channelAddressA = 0, channelAddressB = 0;
            // 767 bytes cover dwords 0 to 190 completely. The highest index read here is RFTP at
            // 143, bytes 572-575; index 191 would need 768 bytes.
            uint uMemory = 767;
            IntPtr pMemoryA = IntPtr.Zero;
            IntPtr pMemoryB = IntPtr.Zero;

            try
            {
                channelAddressA = ChannelAddressA;
                // Both addresses are checked before anything is mapped. A throw here reaches the
                // finally block with two zero pointers and leaves nothing to unmap.
                if (channelAddressA == 0) { throw new InvalidOperationException(); }

                channelAddressB = ChannelAddressB;
                if (channelAddressB == 0) { throw new InvalidOperationException(); }

                if (channelAddressA > 0)
                {
                    pMemoryA = NativeYccMethodWrapper.MapMem(channelAddressA, uMemory);
                    if (pMemoryA == IntPtr.Zero) { throw new InvalidOperationException(); }

                    pMemoryB = NativeYccMethodWrapper.MapMem(channelAddressB, uMemory);
                    // If channel B's mapping fails, channel A is already mapped. The finally block
                    // unmaps it because pMemoryA is non-zero, and no entry has been appended yet.
                    if (pMemoryB == IntPtr.Zero) { throw new InvalidOperationException(); }

                    // Both pointers address dword 0 of channel A. Adding a register index to a
                    // uint pointer moves by index * 4 bytes, so pAddressASecond + ODT reads byte
                    // offset 112.
                    uint* pAddressAFirst = (uint*)pMemoryA.ToPointer();
                    uint* pAddressASecond = (uint*)pMemoryA.ToPointer();

                    // tCL
                    MemoryTimingConfigData data_tCL_A = new MemoryTimingConfigData();
                    // Each entry follows the same steps: set its channel and register, build the
                    // hint, read the field, set IsEditable, add one value range, then append it.
                    data_tCL_A.Channel = MemoryChannel.ChannelA;
                    data_tCL_A.Register = MemoryTimingParameters.tCL;
                    // string.Format renders the MemoryTimingParameters value by its enum name, so
                    // each hint begins with the name of its own register.
                    data_tCL_A.Hint = string.Format("{0} displayed for this element in the user interface",
                                                    data_tCL_A.Register);
                    // ODT is dword 28, and its bits 16-20 give tCL in 0-31. An ODT dword of
                    // 0x01500000 reads 16.
                    data_tCL_A.CurrentValue = (int)UpdateMRC(*(pAddressASecond + ODT), ODT_TCL_OFFSET, ODT_TCL_MASK);
                    // Left read-only, so UpdateTimingTable skips this entry unless the caller sets
                    // IsEditable.
                    data_tCL_A.IsEditable = false;
                    // The range maximum of 31 equals the largest value a five-bit field can hold.
                    data_tCL_A.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                    });

                    // Appended before the next read, so a throw from a later step leaves the
                    // earlier channel A entries in the caller's list.
                    pMemoryTimingConfigDatas.Add(data_tCL_A);

                    // tRP
                    MemoryTimingConfigData data_tRP_A = new MemoryTimingConfigData();
                    data_tRP_A.Channel = MemoryChannel.ChannelA;
                    data_tRP_A.Register = MemoryTimingParameters.tRP;
                    data_tRP_A.Hint = string.Format("{0} displayed for this element in the user interface",
                                                    data_tRP_A.Register);
                    // The literal 0 equals PRE_TRP_OFFSET, and PRE is dword 0, so no index is
                    // added. The field is bits 0-5.
                    data_tRP_A.CurrentValue = (int)UpdateMRC(*(pAddressAFirst), 0, PRE_TRP_MASK);
                    data_tRP_A.IsEditable = false;
                    data_tRP_A.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tRP_A);

                    // tRAS
                    MemoryTimingConfigData data_tRAS_A = new MemoryTimingConfigData();
                    data_tRAS_A.Channel = MemoryChannel.ChannelA;
                    data_tRAS_A.Register = MemoryTimingParameters.tRAS;
                    data_tRAS_A.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tRAS_A.Register);
                    // The literal 8 equals PRE_TRAS_OFFSET, the lowest set bit of 0x7F00. A PRE
                    // dword of 0x0A061C10 reads 28.
                    data_tRAS_A.CurrentValue = (int)UpdateMRC(*(pAddressAFirst), 8, PRE_TRAS_MASK);
                    // One of the entries that can become editable. It follows
                    // ChannelAddressAExist, so while that is false the value is display-only.
                    data_tRAS_A.IsEditable = ChannelAddressAExist;
                    data_tRAS_A.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tRAS_A);

                    // tRTP
                    MemoryTimingConfigData data_tRTP_A = new MemoryTimingConfigData();
                    data_tRTP_A.Channel = MemoryChannel.ChannelA;
                    data_tRTP_A.Register = MemoryTimingParameters.tRTP;
                    data_tRTP_A.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tRTP_A.Register);
                    // The literal 16 equals PRE_TRTP_OFFSET for the four bits 16-19, so tRTP is
                    // 0-15.
                    data_tRTP_A.CurrentValue = (int)UpdateMRC(*(pAddressAFirst), 16, PRE_TRTP_MASK);
                    data_tRTP_A.IsEditable = false;
                    data_tRTP_A.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tRTP_A);

                    // tCKE
                    MemoryTimingConfigData data_tCKE_A = new MemoryTimingConfigData();
                    data_tCKE_A.Channel = MemoryChannel.ChannelA;
                    data_tCKE_A.Register = MemoryTimingParameters.tCKE;
                    data_tCKE_A.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tCKE_A.Register);
                    // PWRDN is dword 2, byte offset 8, and its bits 0-3 give tCKE.
                    data_tCKE_A.CurrentValue = (int)UpdateMRC(*(pAddressAFirst + PWRDN), PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK);
                    data_tCKE_A.IsEditable = false;
                    data_tCKE_A.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tCKE_A);

                    // tFAW
                    MemoryTimingConfigData data_tFAW_A = new MemoryTimingConfigData();
                    data_tFAW_A.Channel = MemoryChannel.ChannelA;
                    data_tFAW_A.Register = MemoryTimingParameters.tFAW;
                    data_tFAW_A.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tFAW_A.Register);
                    // ACT is dword 1, and tFAW is its low six bits, 0-63.
                    data_tFAW_A.CurrentValue = (int)UpdateMRC(*(pAddressAFirst + ACT), ACT_FAW_OFFSET, ACT_FAW_MASK);
                    data_tFAW_A.IsEditable = false;
                    data_tFAW_A.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tFAW_A);

                    // tRFC
                    MemoryTimingConfigData data_tRFC_A = new MemoryTimingConfigData();
                    data_tRFC_A.Channel = MemoryChannel.ChannelA;
                    data_tRFC_A.Register = MemoryTimingParameters.tRFC;
                    data_tRFC_A.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tRFC_A.Register);
                    // tRFC is nine bits at 16-24 of register 143, so it can read 0-511, and the
                    // display range stops there too.
                    data_tRFC_A.CurrentValue = (int)UpdateMRC(*(pAddressASecond + RFTP), RFTP_RFC_OFFSET, RFTP_RFC_MASK);
                    // Editable under the same flag as tRAS. UpdateTimingTable writes an edited
                    // tRFC to both channels, RFTP * 4 = 572 bytes from each base.
                    data_tRFC_A.IsEditable = ChannelAddressAExist;
                    data_tRFC_A.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 511, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tRFC_A);

                    // The channel B half repeats the reads against the second mapping and tags
                    // each entry ChannelB.
                    uint* pAddressBFirst = (uint*)pMemoryB.ToPointer();
                    uint* pAddressBSecond = (uint*)pMemoryB.ToPointer();

                    // tCL
                    MemoryTimingConfigData data_tCL_B = new MemoryTimingConfigData();
                    data_tCL_B.Channel = MemoryChannel.ChannelB;
                    data_tCL_B.Register = MemoryTimingParameters.tCL;
                    data_tCL_B.Hint = string.Format("{0} displayed for this element in the user interface",
                                                    data_tCL_B.Register);
                    // The same ODT field as channel A's tCL, read from channel B's window.
                    data_tCL_B.CurrentValue = (int)UpdateMRC(*(pAddressBSecond + ODT), ODT_TCL_OFFSET, ODT_TCL_MASK);
                    data_tCL_B.IsEditable = false;
                    data_tCL_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tCL_B);

                    // tRP
                    MemoryTimingConfigData data_tRP_B = new MemoryTimingConfigData();
                    data_tRP_B.Channel = MemoryChannel.ChannelB;
                    data_tRP_B.Register = MemoryTimingParameters.tRP;
                    data_tRP_B.Hint = string.Format("{0} displayed for this element in the user interface",
                                                    data_tRP_B.Register);
                    data_tRP_B.CurrentValue = (int)UpdateMRC(*(pAddressBFirst), 0, PRE_TRP_MASK);
                    data_tRP_B.IsEditable = false;
                    data_tRP_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tRP_B);

                    // tRAS
                    MemoryTimingConfigData data_tRAS_B = new MemoryTimingConfigData();
                    data_tRAS_B.Channel = MemoryChannel.ChannelB;
                    data_tRAS_B.Register = MemoryTimingParameters.tRAS;
                    data_tRAS_B.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tRAS_B.Register);
                    // The same PRE field as channel A's tRAS. The ChannelB tag makes
                    // UpdateTimingTable write this entry to channel B only.
                    data_tRAS_B.CurrentValue = (int)UpdateMRC(*(pAddressBFirst), 8, PRE_TRAS_MASK);
                    data_tRAS_B.IsEditable = ChannelAddressAExist;
                    data_tRAS_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tRAS_B);

                    // tRTP
                    MemoryTimingConfigData data_tRTP_B = new MemoryTimingConfigData();
                    data_tRTP_B.Channel = MemoryChannel.ChannelB;
                    data_tRTP_B.Register = MemoryTimingParameters.tRTP;
                    data_tRTP_B.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tRTP_B.Register);
                    data_tRTP_B.CurrentValue = (int)UpdateMRC(*(pAddressBFirst), 16, PRE_TRTP_MASK);
                    data_tRTP_B.IsEditable = false;
                    data_tRTP_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tRTP_B);

                    // tCKE
                    MemoryTimingConfigData data_tCKE_B = new MemoryTimingConfigData();
                    data_tCKE_B.Channel = MemoryChannel.ChannelB;
                    data_tCKE_B.Register = MemoryTimingParameters.tCKE;
                    data_tCKE_B.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tCKE_B.Register);
                    data_tCKE_B.CurrentValue = (int)UpdateMRC(*(pAddressBFirst + 1), 0, PWRDN_TCKE_MASK);
                    data_tCKE_B.IsEditable = false;
                    data_tCKE_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tCKE_B);

                    // tFAW
                    MemoryTimingConfigData data_tFAW_B = new MemoryTimingConfigData();
                    data_tFAW_B.Channel = MemoryChannel.ChannelB;
                    data_tFAW_B.Register = MemoryTimingParameters.tFAW;
                    data_tFAW_B.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tFAW_B.Register);
                    data_tFAW_B.CurrentValue = (int)UpdateMRC(*(pAddressBFirst + ACT), ACT_FAW_OFFSET, ACT_FAW_MASK);
                    data_tFAW_B.IsEditable = false;
                    data_tFAW_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tFAW_B);

                    // tRFC
                    MemoryTimingConfigData data_tRFC_B = new MemoryTimingConfigData();
                    data_tRFC_B.Channel = MemoryChannel.ChannelB;
                    data_tRFC_B.Register = MemoryTimingParameters.tRFC;
                    data_tRFC_B.Hint = string.Format("{0} displayed for this element in the user interface",
                                                     data_tRFC_B.Register);
                    data_tRFC_B.CurrentValue = (int)UpdateMRC(*(pAddressBSecond + RFTP), RFTP_RFC_OFFSET, RFTP_RFC_MASK);
                    // Unlike channel A's tRFC entry, this one stays read-only whatever
                    // ChannelAddressAExist holds.
                    data_tRFC_B.IsEditable = false;
                    data_tRFC_B.ValueRanges.Add(new MemoryTimingValueRange()
                    {
                        Increment = 1, MaximumValue = 511, BaseValue = 0, Precision = 1
                    });

                    pMemoryTimingConfigDatas.Add(data_tRFC_B);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Each window is released only if it was created, with the same 767-byte size it
                // was mapped with, so an early throw leaves no window mapped.
                if (pMemoryA != IntPtr.Zero) { NativeYccMethodWrapper.UnMapMem(pMemoryA, uMemory); }
                if (pMemoryB != IntPtr.Zero) { NativeYccMethodWrapper.UnMapMem(pMemoryB, uMemory); }
            }
        }

        /// <summary>
        /// Writes edited values back to both channels at once, with the same value for each,
        /// except that a channel B tRAS entry is written to channel B only. Entries that are not
        /// editable, or registers without a case, are skipped. The field offsets and masks match
        /// the ones used when reading, so a value read and written unchanged leaves the register
        /// bits as they were.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            uint channelAddressA = 0, channelAddressB = 0;

            channelAddressA = ChannelAddressA;
            // The address checks sit outside the try, so they throw before any write, and a zero
            // address leaves the registers of both channels unchanged.
            if (channelAddressA == 0) { throw new InvalidOperationException(); }

            channelAddressB = ChannelAddressB;
            if (channelAddressB == 0) { throw new InvalidOperationException(); }

            try
            {
                // Entries are written in list order, each with its own map, write and unmap inside
                // WriteMRC. An exception partway through leaves the earlier entries already
                // written to the hardware.
                foreach (MemoryTimingConfigData data in pMemoryTimingConfigDatas)
                {
                    // Of the entries the readers here produce, only tRAS and tRFC can arrive
                    // editable, and only while ChannelAddressAExist is true.
                    if (data.IsEditable == false) { continue; }

                    switch (data.Register)
                    {
                        // tRCD and tRFCpb move on to the next entry without writing, the same as
                        // the default case.
                        case MemoryTimingParameters.tRCD: { continue; }
                        case MemoryTimingParameters.tRFCpb: { continue; }

                        case MemoryTimingParameters.tCL:
                            // ODT * 4 = 112 bytes from each base. Only bits 16-20 change, so tCWL
                            // and the other ODT fields keep their values.
                            WriteMRC(channelAddressA + ODT * 4, (uint)data.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK);
                            WriteMRC(channelAddressB + ODT * 4, (uint)data.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK);
                            break;

                        case MemoryTimingParameters.tRP:
                            // PRE is dword 0, so the channel base itself is the register address.
                            // Only bits 0-5 change.
                            WriteMRC(channelAddressA, (uint)data.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK);
                            WriteMRC(channelAddressB, (uint)data.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK);
                            break;

                        case MemoryTimingParameters.tRAS:
                            // A channel B entry leaves channel A as it is.
                            if (data.Channel != MemoryChannel.ChannelB)
                                WriteMRC(channelAddressA, (uint)data.CurrentValue, PRE_TRAS_OFFSET, PRE_TRAS_MASK);
                            // Channel B is written for an entry tagged with either channel. A
                            // value of 30 turns a PRE dword of 0x0A061C10 into 0x0A061E10.
                            WriteMRC(channelAddressB, (uint)data.CurrentValue, PRE_TRAS_OFFSET, PRE_TRAS_MASK);
                            break;

                        case MemoryTimingParameters.tRTP:
                            // PRE bits 16-19. The value must be 0-15 to stay inside them.
                            WriteMRC(channelAddressA, (uint)data.CurrentValue, PRE_TRTP_OFFSET, PRE_TRTP_MASK);
                            WriteMRC(channelAddressB, (uint)data.CurrentValue, PRE_TRTP_OFFSET, PRE_TRTP_MASK);
                            break;

                        case MemoryTimingParameters.tCKE:
                            // PWRDN * 4 = 8 bytes from each base. Only bits 0-3 change.
                            WriteMRC(channelAddressA + PWRDN * 4, (uint)data.CurrentValue, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK);
                            WriteMRC(channelAddressB + PWRDN * 4, (uint)data.CurrentValue, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK);
                            break;

                        case MemoryTimingParameters.tFAW:
                            // ACT * 4 = 4 bytes from each base. Only bits 0-5 change.
                            WriteMRC(channelAddressA + ACT * 4, (uint)data.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK);
                            WriteMRC(channelAddressB + ACT * 4, (uint)data.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK);
                            break;

                        case MemoryTimingParameters.tRFC:
                            // RFTP * 4 = 572 bytes from each base. The field holds 0-511; WriteMRC
                            // ORs in the shifted value unmasked, so larger values would also
                            // change bits 25 and up.
                            WriteMRC(channelAddressA + RFTP * 4, (uint)data.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK);
                            WriteMRC(channelAddressB + RFTP * 4, (uint)data.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK);
                            break;

                        // Any other register is skipped without an error, whatever its IsEditable
                        // flag.
                        default: { continue; }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads one timing group from the two channel windows and appends its entries. The
        /// Primary, Secondary, Tertiary and Quinary groups read one channel, chosen by
        /// ChannelAddressAExist, and tag every entry with that channel. The Quaternary and Senary
        /// groups read channel A and then channel B, adding one entry per channel for each field.
        /// </summary>
        private unsafe void RetrieveTimingTable(MemoryTimingTypes timingType,
                                                ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            uint channelAddressA = 0, channelAddressB = 0;
            // (234 + 1) * 4 = 940 bytes, exactly dwords 0 to 234. MR4MR5, at index 234, is the
            // highest dword any group reads.
            uint uMemory = (MR4MR5 + 1) * 4;
            IntPtr pMemoryA = IntPtr.Zero;
            IntPtr pMemoryB = IntPtr.Zero;

            channelAddressA = ChannelAddressA;
            // These checks run before the try, so when either address is 0 the method throws
            // without mapping anything.
            if (channelAddressA == 0) { throw new InvalidOperationException(); }

            channelAddressB = ChannelAddressB;
            if (channelAddressB == 0) { throw new InvalidOperationException(); }
            try
            {
                if (channelAddressA > 0)
                {
                    pMemoryA = NativeYccMethodWrapper.MapMem(channelAddressA, uMemory);
                    if (pMemoryA == IntPtr.Zero) { throw new InvalidOperationException(); }

                    pMemoryB = NativeYccMethodWrapper.MapMem(channelAddressB, uMemory);
                    // If channel B's mapping fails, the finally block still unmaps channel A, and
                    // no entry has been added at that point.
                    if (pMemoryB == IntPtr.Zero) { throw new InvalidOperationException(); }

                    // Both windows are mapped for every group, including those that read only one
                    // channel.
                    uint* pAddressA = (uint*)pMemoryA.ToPointer();
                    uint* pAddressB = (uint*)pMemoryB.ToPointer();

                    // pAddress is the single channel the one-channel groups read. The Quaternary
                    // and Senary cases use pAddressA and pAddressB directly.
                    uint* pAddress;
                    // Declared before the switch because a local declared in one case section is
                    // in scope across the whole switch block. For the same reason, the later cases
                    // give each of their locals a distinct name.
                    MemoryTimingConfigData data0, data1, data2, data3, data4;
                    switch (timingType)
                    {
                        case MemoryTimingTypes.Primary:
                            // While ChannelAddressAExist is false, every Primary value comes from
                            // channel B.
                            if (ChannelAddressAExist) { pAddress = pAddressA; }
                            else { pAddress = pAddressB; }

                            // tCL
                            data0 = new MemoryTimingConfigData();
                            data0.Register = MemoryTimingParameters.tCL;
                            data0.Hint = string.Format("{0} displayed for this element in the user interface",
                                                       data0.Register);
                            // ODT bits 16-20, 0-31.
                            data0.CurrentValue = (int)UpdateMRC(*(pAddress + ODT), ODT_TCL_OFFSET, ODT_TCL_MASK);
                            data0.IsEditable = false;
                            data0.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                            });

                            // tRCD
                            data1 = new MemoryTimingConfigData();
                            data1.Register = MemoryTimingParameters.tRCD;
                            data1.Hint = string.Format("{0} displayed for this element in the user interface",
                                                       data1.Register);
                            data1.CurrentValue = (int)UpdateMRC(*pAddress, PRE_TRP_OFFSET, PRE_TRP_MASK);
                            data1.IsEditable = false;
                            data1.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRP
                            data2 = new MemoryTimingConfigData();
                            data2.Register = MemoryTimingParameters.tRP;
                            data2.Hint = string.Format("{0} displayed for this element in the user interface",
                                                       data2.Register);
                            // tRP is the low six bits of the PRE dword at index 0.
                            data2.CurrentValue = (int)UpdateMRC(*pAddress, PRE_TRP_OFFSET, PRE_TRP_MASK);
                            data2.IsEditable = false;
                            data2.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRAS
                            data3 = new MemoryTimingConfigData();
                            data3.Register = MemoryTimingParameters.tRAS;
                            data3.Hint = string.Format("{0} displayed for this element in the user interface",
                                                       data3.Register);
                            // PRE_TRAS_OFFSET 8 with mask 0x7F00: a PRE dword of 0x0A061C10 reads
                            // 28.
                            data3.CurrentValue = (int)UpdateMRC(*pAddress, PRE_TRAS_OFFSET, PRE_TRAS_MASK);
                            // Editable only while ChannelAddressAExist is true. An edited value
                            // then reaches both channels through UpdateTimingTable unless the
                            // entry is tagged ChannelB.
                            data3.IsEditable = ChannelAddressAExist;
                            data3.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 5, Precision = 1
                            });

                            // tCMD_RATE
                            data4 = new MemoryTimingConfigData();
                            data4.Register = MemoryTimingParameters.CMD_RATE;
                            data4.Hint = string.Format("{0} displayed for this element in the user interface",
                                                       data4.Register);
                            // The two-bit field at CFG bits 2-3 becomes the command rate: 2 gives
                            // 2, while 0, 1 and 3 give 1. A CFG dword of 0x08 yields (0x08 & 0x0C)
                            // >> 2 = 2.
                            if (UpdateMRC(*(pAddress + CFG), CFG_CMD_STRETCH_OFFSET, CFG_CMD_STRETCH_MASK) == 2) { data4.CurrentValue = 2; }
                            else { data4.CurrentValue = 1; }
                            data4.IsEditable = false;
                            data4.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 0, MaximumValue = 3, BaseValue = 1, Precision = 1
                            });

                            // The channel tag is set after all five reads, from the same flag that
                            // chose pAddress, so the tag names the channel the values came from.
                            if (ChannelAddressAExist)
                            {
                                data0.Channel = MemoryChannel.ChannelA;
                                data1.Channel = MemoryChannel.ChannelA;
                                data2.Channel = MemoryChannel.ChannelA;
                                data3.Channel = MemoryChannel.ChannelA;
                                data4.Channel = MemoryChannel.ChannelA;
                            }
                            else
                            {
                                data0.Channel = MemoryChannel.ChannelB;
                                data1.Channel = MemoryChannel.ChannelB;
                                data2.Channel = MemoryChannel.ChannelB;
                                data3.Channel = MemoryChannel.ChannelB;
                                data4.Channel = MemoryChannel.ChannelB;
                            }

                            // All five entries are appended together at the end, in the order tCL,
                            // tRCD, tRP, tRAS, command rate.
                            pMemoryTimingConfigDatas.Add(data0);
                            pMemoryTimingConfigDatas.Add(data1);
                            pMemoryTimingConfigDatas.Add(data2);
                            pMemoryTimingConfigDatas.Add(data3);
                            pMemoryTimingConfigDatas.Add(data4);
                            break;

                        case MemoryTimingTypes.Secondary:
                            // val holds the tCWL read below. RCD, RP and WR are raw fields from
                            // which three entries are derived by subtraction.
                            int val = 0;
                            int RCD = 0, RP = 0, WR = 0;

                            // The branch sets pAddress, so the tCWL and later reads come from the
                            // same channel as these raw values.
                            if (ChannelAddressAExist)
                            {
                                pAddress = pAddressA;

                                // The raw values are RCD from WRRD bits 8-13, RP from WRRD bits
                                // 0-6, and WR from PRE bits 24-30. The WR read's literals 24 and
                                // 0x7F000000 equal PRE_TWTP_OFFSET and PRE_TWTP_MASK.
                                RCD = (int)UpdateMRC(*(pAddressA + WRRD), WRRD_WRDG_OFFSET, WRRD_WRDG_MASK);
                                RP = (int)UpdateMRC(*(pAddressA + WRRD), WRRD_WRSG_OFFSET, WRRD_WRSG_MASK);
                                // WR 
                                WR = (int)UpdateMRC(*pAddress, 24, 0x7F000000);
                            }
                            else
                            {
                                pAddress = pAddressB;

                                // The channel B branch reads the same three fields from pAddressB.
                                RCD = (int)UpdateMRC(*(pAddressB + WRRD), WRRD_WRDG_OFFSET, WRRD_WRDG_MASK);
                                RP = (int)UpdateMRC(*(pAddressB + WRRD), WRRD_WRSG_OFFSET, WRRD_WRSG_MASK);
                                // WR 
                                WR = (int)UpdateMRC(*pAddress, 24, 0x7F000000);
                            }

                            // CWL
                            MemoryTimingConfigData dataOne = new MemoryTimingConfigData();
                            dataOne.Register = MemoryTimingParameters.tCWL;
                            dataOne.Hint = string.Format("{0} displayed for this element in the user interface",
                                                         dataOne.Register);
                            // ODT bits 21-25, so an ODT dword of 0x01500000 gives 10. val keeps
                            // this value for the three subtractions below.
                            dataOne.CurrentValue = (int)UpdateMRC(*(pAddress + ODT), ODT_TCWL_OFFSET, ODT_TCWL_MASK);
                            val = dataOne.CurrentValue;
                            dataOne.IsEditable = false;
                            dataOne.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                            });

                            // tRCD_RD
                            MemoryTimingConfigData dataTwo = new MemoryTimingConfigData();
                            dataTwo.Register = MemoryTimingParameters.tRCD_RD;
                            dataTwo.Hint = string.Format("{0} displayed for this element in the user interface",
                                                         dataTwo.Register);
                            // Derived rather than read, as WR - tCWL - 4: WR 24 and tCWL 10 give
                            // 10. The int arithmetic has no floor, so small fields give negative
                            // values, such as -4 when WR and tCWL are both 0.
                            dataTwo.CurrentValue = WR - val - 4;
                            dataTwo.IsEditable = false;
                            dataTwo.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                            });

                            // tRCD_WR
                            MemoryTimingConfigData dataThree = new MemoryTimingConfigData();
                            dataThree.Register = MemoryTimingParameters.tRCD_WR;
                            dataThree.Hint = string.Format("{0} displayed for this element in the user interface",
                                                           dataThree.Register);
                            // ACT bits 8-11, 0-15.
                            dataThree.CurrentValue = (int)UpdateMRC(*(pAddress + ACT), ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK);
                            dataThree.IsEditable = false;
                            dataThree.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });

                            // tRCD_PRE
                            MemoryTimingConfigData dataFour = new MemoryTimingConfigData();
                            dataFour.Register = MemoryTimingParameters.tRCD_PRE;
                            dataFour.Hint = string.Format("{0} displayed for this element in the user interface",
                                                          dataFour.Register);
                            // ACT bits 12-15, the four bits just above the previous field.
                            dataFour.CurrentValue = (int)UpdateMRC(*(pAddress + ACT), ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK);
                            dataFour.IsEditable = false;
                            dataFour.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });

                            // tRP_RD
                            MemoryTimingConfigData dataFive = new MemoryTimingConfigData();
                            dataFive.Register = MemoryTimingParameters.tRP_RD;
                            dataFive.Hint = string.Format("{0} displayed for this element in the user interface",
                                                          dataFive.Register);
                            // Derived as RCD - tCWL - 2, with RCD from WRRD bits 8-13: RCD 28 and
                            // tCWL 10 give 16. Like tRCD_RD, it can go negative.
                            dataFive.CurrentValue = RCD - val - 2;
                            dataFive.IsEditable = false;
                            dataFive.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                            });

                            // tRP_WR
                            MemoryTimingConfigData dataSix = new MemoryTimingConfigData();
                            dataSix.Register = MemoryTimingParameters.tRP_WR;
                            dataSix.Hint = string.Format("{0} displayed for this element in the user interface",
                                                         dataSix.Register);
                            // Derived as RP - tCWL - 2, with RP from WRRD bits 0-6: RP 36 and tCWL
                            // 10 give 24.
                            dataSix.CurrentValue = RP - val - 2;
                            dataSix.IsEditable = false;
                            dataSix.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                            });

                            // tRFC
                            MemoryTimingConfigData dataSeven = new MemoryTimingConfigData();
                            dataSeven.Register = MemoryTimingParameters.tRFC;
                            dataSeven.Hint = string.Format("{0} displayed for this element in the user interface",
                                                           dataSeven.Register);
                            // RFTP bits 16-24 (0x1FF0000), 0-511.
                            dataSeven.CurrentValue = (int)UpdateMRC(*(pAddress + RFTP), RFTP_RFC_OFFSET, RFTP_RFC_MASK);
                            // Editable only while ChannelAddressAExist is true. This is the entry
                            // the tRFC case of UpdateTimingTable writes to both channels.
                            dataSeven.IsEditable = ChannelAddressAExist;
                            dataSeven.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 511, BaseValue = 0, Precision = 1
                            });

                            // tRTP
                            MemoryTimingConfigData dataEight = new MemoryTimingConfigData();
                            dataEight.Register = MemoryTimingParameters.tRTP;
                            dataEight.Hint = string.Format("{0} displayed for this element in the user interface",
                                                           dataEight.Register);
                            // PRE bits 16-19, 0-15.
                            dataEight.CurrentValue = (int)UpdateMRC(*pAddress, PRE_TRTP_OFFSET, PRE_TRTP_MASK);
                            dataEight.IsEditable = false;
                            dataEight.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });

                            // tFAW
                            MemoryTimingConfigData dataNine = new MemoryTimingConfigData();
                            dataNine.Register = MemoryTimingParameters.tFAW;
                            dataNine.Hint = string.Format("{0} displayed for this element in the user interface",
                                                          dataNine.Register);
                            // ACT bits 0-5, 0-63.
                            dataNine.CurrentValue = (int)UpdateMRC(*(pAddress + ACT), ACT_FAW_OFFSET, ACT_FAW_MASK);
                            dataNine.IsEditable = false;
                            dataNine.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // All nine tags come from the flag that picked pAddress at the start
                            // of the case.
                            if (ChannelAddressAExist)
                            {
                                dataOne.Channel = MemoryChannel.ChannelA;
                                dataTwo.Channel = MemoryChannel.ChannelA;
                                dataThree.Channel = MemoryChannel.ChannelA;
                                dataFour.Channel = MemoryChannel.ChannelA;
                                dataFive.Channel = MemoryChannel.ChannelA;
                                dataSix.Channel = MemoryChannel.ChannelA;
                                dataSeven.Channel = MemoryChannel.ChannelA;
                                dataEight.Channel = MemoryChannel.ChannelA;
                                dataNine.Channel = MemoryChannel.ChannelA;
                            }
                            else
                            {
                                dataOne.Channel = MemoryChannel.ChannelB;
                                dataTwo.Channel = MemoryChannel.ChannelB;
                                dataThree.Channel = MemoryChannel.ChannelB;
                                dataFour.Channel = MemoryChannel.ChannelB;
                                dataFive.Channel = MemoryChannel.ChannelB;
                                dataSix.Channel = MemoryChannel.ChannelB;
                                dataSeven.Channel = MemoryChannel.ChannelB;
                                dataEight.Channel = MemoryChannel.ChannelB;
                                dataNine.Channel = MemoryChannel.ChannelB;
                            }

                            // Nine entries are appended in the order tCWL, tRCD_RD, tRCD_WR,
                            // tRCD_PRE, tRP_RD, tRP_WR, tRFC, tRTP, tFAW.
                            pMemoryTimingConfigDatas.Add(dataOne);
                            pMemoryTimingConfigDatas.Add(dataTwo);
                            pMemoryTimingConfigDatas.Add(dataThree);
                            pMemoryTimingConfigDatas.Add(dataFour);
                            pMemoryTimingConfigDatas.Add(dataFive);
                            pMemoryTimingConfigDatas.Add(dataSix);
                            pMemoryTimingConfigDatas.Add(dataSeven);
                            pMemoryTimingConfigDatas.Add(dataEight);
                            pMemoryTimingConfigDatas.Add(dataNine);
                            break;

                        case MemoryTimingTypes.Tertiary:
                            // The channel is chosen as in Primary: channel A while
                            // ChannelAddressAExist is true, otherwise channel B.
                            if (ChannelAddressAExist) { pAddress = pAddressA; }
                            else { pAddress = pAddressB; }

                            // tRFCpb
                            MemoryTimingConfigData dataTen = new MemoryTimingConfigData();
                            dataTen.Register = MemoryTimingParameters.tRFCpb;
                            dataTen.Hint = string.Format("{0} displayed for this element in the user interface",
                                                         dataTen.Register);
                            // RFTP bits 0-15 with mask 0xFFFF, so the value read can be 0-65535.
                            dataTen.CurrentValue = (int)UpdateMRC(*(pAddress + RFTP), RFTP_REFI_OFFSET, RFTP_REFI_MASK);
                            dataTen.IsEditable = false;
                            dataTen.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });

                            // tCKE
                            MemoryTimingConfigData dataEleven = new MemoryTimingConfigData();
                            dataEleven.Register = MemoryTimingParameters.tCKE;
                            dataEleven.Hint = string.Format("{0} displayed for this element in the user interface",
                                                            dataEleven.Register);
                            // PWRDN bits 0-3, 0-15.
                            dataEleven.CurrentValue = (int)UpdateMRC(*(pAddress + PWRDN), PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK);
                            dataEleven.IsEditable = false;
                            dataEleven.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });

                            // tRDRD_SG
                            MemoryTimingConfigData dataTwelve = new MemoryTimingConfigData();
                            dataTwelve.Register = MemoryTimingParameters.tRDRD_SG;
                            dataTwelve.Hint = string.Format("{0} displayed for this element in the user interface",
                                                            dataTwelve.Register);
                            // The next four entries split the RDRD dword (index 3) into its
                            // six-bit fields at bits 0, 8, 16 and 24. A dword of 0x05040807 yields
                            // 7, 8, 4 and 5.
                            dataTwelve.CurrentValue = (int)UpdateMRC(*(pAddress + RDRD), RDRD_RRSG_OFFSET, RDRD_RRSG_MASK);
                            dataTwelve.IsEditable = false;
                            dataTwelve.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRDRD_DG
                            MemoryTimingConfigData dataThirteen = new MemoryTimingConfigData();
                            dataThirteen.Register = MemoryTimingParameters.tRDRD_DG;
                            dataThirteen.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataThirteen.Register);
                            // RDRD bits 8-13 (0x3F00).
                            dataThirteen.CurrentValue = (int)UpdateMRC(*(pAddress + RDRD), RDRD_RRDG_OFFSET, RDRD_RRDG_MASK);
                            dataThirteen.IsEditable = false;
                            dataThirteen.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRDRD_DR
                            MemoryTimingConfigData dataFourteen = new MemoryTimingConfigData();
                            dataFourteen.Register = MemoryTimingParameters.tRDRD_DR;
                            dataFourteen.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataFourteen.Register);
                            dataFourteen.CurrentValue = (int)UpdateMRC(*(pAddress + RDRD), RDRD_RRDR_OFFSET, RDRD_RRDR_MASK);
                            dataFourteen.IsEditable = false;
                            dataFourteen.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRDRD_DD
                            MemoryTimingConfigData dataFifteen = new MemoryTimingConfigData();
                            dataFifteen.Register = MemoryTimingParameters.tRDRD_DD;
                            dataFifteen.Hint = string.Format("{0} displayed for this element in the user interface",
                                                             dataFifteen.Register);
                            dataFifteen.CurrentValue = (int)UpdateMRC(*(pAddress + RDRD), RDRD_RRDD_OFFSET, RDRD_RRDD_MASK);
                            dataFifteen.IsEditable = false;
                            dataFifteen.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRDWR_SG
                            MemoryTimingConfigData dataSixteen = new MemoryTimingConfigData();
                            dataSixteen.Register = MemoryTimingParameters.tRDWR_SG;
                            dataSixteen.Hint = string.Format("{0} displayed for this element in the user interface",
                                                             dataSixteen.Register);
                            // RDWR, dword 4, has the same layout as RDRD and is split the same
                            // way.
                            dataSixteen.CurrentValue = (int)UpdateMRC(*(pAddress + RDWR), RDWR_RWSG_OFFSET, RDWR_RWSG_MASK);
                            dataSixteen.IsEditable = false;
                            dataSixteen.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRDWR_DG
                            MemoryTimingConfigData dataSeventeen = new MemoryTimingConfigData();
                            dataSeventeen.Register = MemoryTimingParameters.tRDWR_DG;
                            dataSeventeen.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataSeventeen.Register);
                            dataSeventeen.CurrentValue = (int)UpdateMRC(*(pAddress + RDWR), RDWR_RWDG_OFFSET, RDWR_RWDG_MASK);
                            dataSeventeen.IsEditable = false;
                            dataSeventeen.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRDWR_DR
                            MemoryTimingConfigData dataEighteen = new MemoryTimingConfigData();
                            dataEighteen.Register = MemoryTimingParameters.tRDWR_DR;
                            dataEighteen.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataEighteen.Register);
                            dataEighteen.CurrentValue = (int)UpdateMRC(*(pAddress + RDWR), RDWR_RWDR_OFFSET, RDWR_RWDR_MASK);
                            dataEighteen.IsEditable = false;
                            dataEighteen.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tRDWR_DD
                            MemoryTimingConfigData dataNineteen = new MemoryTimingConfigData();
                            dataNineteen.Register = MemoryTimingParameters.tRDWR_DD;
                            dataNineteen.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataNineteen.Register);
                            dataNineteen.CurrentValue = (int)UpdateMRC(*(pAddress + RDWR), RDWR_RWDD_OFFSET, RDWR_RWDD_MASK);
                            dataNineteen.IsEditable = false;
                            dataNineteen.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tWRWR_SG
                            MemoryTimingConfigData dataTwenty = new MemoryTimingConfigData();
                            dataTwenty.Register = MemoryTimingParameters.tWRWR_SG;
                            dataTwenty.Hint = string.Format("{0} displayed for this element in the user interface",
                                                            dataTwenty.Register);
                            // WRWR, dword 6, is split the same way into four six-bit fields.
                            dataTwenty.CurrentValue = (int)UpdateMRC(*(pAddress + WRWR), WRWR_WWSG_OFFSET, WRWR_WWSG_MASK);
                            dataTwenty.IsEditable = false;
                            dataTwenty.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tWRWR_DG
                            MemoryTimingConfigData dataTwentyOne = new MemoryTimingConfigData();
                            dataTwentyOne.Register = MemoryTimingParameters.tWRWR_DG;
                            dataTwentyOne.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataTwentyOne.Register);
                            dataTwentyOne.CurrentValue = (int)UpdateMRC(*(pAddress + WRWR), WRWR_WWDG_OFFSET, WRWR_WWDG_MASK);
                            dataTwentyOne.IsEditable = false;
                            dataTwentyOne.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tWRWR_DR
                            MemoryTimingConfigData dataTwentyTwo = new MemoryTimingConfigData();
                            dataTwentyTwo.Register = MemoryTimingParameters.tWRWR_DR;
                            dataTwentyTwo.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataTwentyTwo.Register);
                            dataTwentyTwo.CurrentValue = (int)UpdateMRC(*(pAddress + WRWR), WRWR_WWDR_OFFSET, WRWR_WWDR_MASK);
                            dataTwentyTwo.IsEditable = false;
                            dataTwentyTwo.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tWRWR_DD
                            MemoryTimingConfigData dataTwentyThree = new MemoryTimingConfigData();
                            dataTwentyThree.Register = MemoryTimingParameters.tWRWR_DD;
                            dataTwentyThree.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 dataTwentyThree.Register);
                            dataTwentyThree.CurrentValue = (int)UpdateMRC(*(pAddress + WRWR), WRWR_WWDD_OFFSET, WRWR_WWDD_MASK);
                            dataTwentyThree.IsEditable = false;
                            dataTwentyThree.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tWRRD_SG
                            MemoryTimingConfigData dataTwentyFour = new MemoryTimingConfigData();
                            dataTwentyFour.Register = MemoryTimingParameters.tWRRD_SG;
                            dataTwentyFour.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataTwentyFour.Register);
                            // WRRD, dword 5: this first field is seven bits (0x7F) and the other
                            // three are six. The Secondary group reads this field and the next as
                            // RP and RCD.
                            dataTwentyFour.CurrentValue = (int)UpdateMRC(*(pAddress + WRRD), WRRD_WRSG_OFFSET, WRRD_WRSG_MASK);
                            dataTwentyFour.IsEditable = false;
                            dataTwentyFour.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tWRRD_DG
                            MemoryTimingConfigData dataTwentyFive = new MemoryTimingConfigData();
                            dataTwentyFive.Register = MemoryTimingParameters.tWRRD_DG;
                            dataTwentyFive.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataTwentyFive.Register);
                            dataTwentyFive.CurrentValue = (int)UpdateMRC(*(pAddress + WRRD), WRRD_WRDG_OFFSET, WRRD_WRDG_MASK);
                            dataTwentyFive.IsEditable = false;
                            dataTwentyFive.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tWRRD_DR
                            MemoryTimingConfigData dataTwentySix = new MemoryTimingConfigData();
                            dataTwentySix.Register = MemoryTimingParameters.tWRRD_DR;
                            dataTwentySix.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataTwentySix.Register);
                            dataTwentySix.CurrentValue = (int)UpdateMRC(*(pAddress + WRRD), WRRD_WRDR_OFFSET, WRRD_WRDR_MASK);
                            dataTwentySix.IsEditable = false;
                            dataTwentySix.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // tWRRD_DD
                            MemoryTimingConfigData dataTwentySeven = new MemoryTimingConfigData();
                            dataTwentySeven.Register = MemoryTimingParameters.tWRRD_DD;
                            dataTwentySeven.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 dataTwentySeven.Register);
                            dataTwentySeven.CurrentValue = (int)UpdateMRC(*(pAddress + WRRD), WRRD_WRDD_OFFSET, WRRD_WRDD_MASK);
                            dataTwentySeven.IsEditable = false;
                            dataTwentySeven.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 63, BaseValue = 0, Precision = 1
                            });

                            // All eighteen entries get the same channel tag, from the flag that
                            // picked pAddress.
                            if (ChannelAddressAExist)
                            {
                                dataTen.Channel = MemoryChannel.ChannelA;
                                dataEleven.Channel = MemoryChannel.ChannelA;
                                dataTwelve.Channel = MemoryChannel.ChannelA;
                                dataThirteen.Channel = MemoryChannel.ChannelA;
                                dataFourteen.Channel = MemoryChannel.ChannelA;
                                dataFifteen.Channel = MemoryChannel.ChannelA;
                                dataSixteen.Channel = MemoryChannel.ChannelA;
                                dataSeventeen.Channel = MemoryChannel.ChannelA;
                                dataEighteen.Channel = MemoryChannel.ChannelA;
                                dataNineteen.Channel = MemoryChannel.ChannelA;
                                dataTwenty.Channel = MemoryChannel.ChannelA;
                                dataTwentyOne.Channel = MemoryChannel.ChannelA;
                                dataTwentyTwo.Channel = MemoryChannel.ChannelA;
                                dataTwentyThree.Channel = MemoryChannel.ChannelA;
                                dataTwentyFour.Channel = MemoryChannel.ChannelA;
                                dataTwentyFive.Channel = MemoryChannel.ChannelA;
                                dataTwentySix.Channel = MemoryChannel.ChannelA;
                                dataTwentySeven.Channel = MemoryChannel.ChannelA;
                            }
                            else
                            {
                                dataTen.Channel = MemoryChannel.ChannelB;
                                dataEleven.Channel = MemoryChannel.ChannelB;
                                dataTwelve.Channel = MemoryChannel.ChannelB;
                                dataThirteen.Channel = MemoryChannel.ChannelB;
                                dataFourteen.Channel = MemoryChannel.ChannelB;
                                dataFifteen.Channel = MemoryChannel.ChannelB;
                                dataSixteen.Channel = MemoryChannel.ChannelB;
                                dataSeventeen.Channel = MemoryChannel.ChannelB;
                                dataEighteen.Channel = MemoryChannel.ChannelB;
                                dataNineteen.Channel = MemoryChannel.ChannelB;
                                dataTwenty.Channel = MemoryChannel.ChannelB;
                                dataTwentyOne.Channel = MemoryChannel.ChannelB;
                                dataTwentyTwo.Channel = MemoryChannel.ChannelB;
                                dataTwentyThree.Channel = MemoryChannel.ChannelB;
                                dataTwentyFour.Channel = MemoryChannel.ChannelB;
                                dataTwentyFive.Channel = MemoryChannel.ChannelB;
                                dataTwentySix.Channel = MemoryChannel.ChannelB;
                                dataTwentySeven.Channel = MemoryChannel.ChannelB;
                            }

                            // Appended in read order: tRFCpb and tCKE, then the RDRD, RDWR, WRWR
                            // and WRRD quartets.
                            pMemoryTimingConfigDatas.Add(dataTen);
                            pMemoryTimingConfigDatas.Add(dataEleven);
                            pMemoryTimingConfigDatas.Add(dataTwelve);
                            pMemoryTimingConfigDatas.Add(dataThirteen);
                            pMemoryTimingConfigDatas.Add(dataFourteen);
                            pMemoryTimingConfigDatas.Add(dataFifteen);
                            pMemoryTimingConfigDatas.Add(dataSixteen);
                            pMemoryTimingConfigDatas.Add(dataSeventeen);
                            pMemoryTimingConfigDatas.Add(dataEighteen);
                            pMemoryTimingConfigDatas.Add(dataNineteen);
                            pMemoryTimingConfigDatas.Add(dataTwenty);
                            pMemoryTimingConfigDatas.Add(dataTwentyOne);
                            pMemoryTimingConfigDatas.Add(dataTwentyTwo);
                            pMemoryTimingConfigDatas.Add(dataTwentyThree);
                            pMemoryTimingConfigDatas.Add(dataTwentyFour);
                            pMemoryTimingConfigDatas.Add(dataTwentyFive);
                            pMemoryTimingConfigDatas.Add(dataTwentySix);
                            pMemoryTimingConfigDatas.Add(dataTwentySeven);
                            break;

                        case MemoryTimingTypes.Quaternary:
                            // This group ignores ChannelAddressAExist and reads both channels.
                            // Each entry is appended right after its read, so channel A's eight
                            // entries come before channel B's eight.
                            MemoryTimingConfigData dataThirtyTwo = new MemoryTimingConfigData();
                            dataThirtyTwo.Channel = MemoryChannel.ChannelA;
                            dataThirtyTwo.Register = MemoryTimingParameters.tRRD_R;
                            dataThirtyTwo.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataThirtyTwo.Register);
                            // ROUNDTRIP_LATENCY is dword 8, byte offset 32. Its seven-bit fields
                            // at bits 0, 8, 16 and 24 become tRRD_R, tRRD_DLR, tRRD_DDR and
                            // tRRD_DDD.
                            dataThirtyTwo.CurrentValue = (int)UpdateMRC(*(pAddressA + ROUNDTRIP_LATENCY), RTL_R0_LATENCY_OFFSET, RTL_R0_LATENCY_MASK);
                            dataThirtyTwo.IsEditable = false;
                            dataThirtyTwo.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataThirtyTwo);

                            MemoryTimingConfigData dataThirtyThree = new MemoryTimingConfigData();
                            dataThirtyThree.Channel = MemoryChannel.ChannelA;
                            dataThirtyThree.Register = MemoryTimingParameters.tRRD_DLR;
                            dataThirtyThree.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 dataThirtyThree.Register);
                            // Bits 8-14 (0x7F00). A dword of 0x19191A1B gives 27, 26, 25 and 25
                            // across the four entries, from low to high.
                            dataThirtyThree.CurrentValue = (int)UpdateMRC(*(pAddressA + ROUNDTRIP_LATENCY), RTL_R1_LATENCY_OFFSET, RTL_R1_LATENCY_MASK);
                            dataThirtyThree.IsEditable = false;
                            dataThirtyThree.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataThirtyThree);

                            MemoryTimingConfigData dataThirtyFour = new MemoryTimingConfigData();
                            dataThirtyFour.Channel = MemoryChannel.ChannelA;
                            dataThirtyFour.Register = MemoryTimingParameters.tRRD_DDR;
                            dataThirtyFour.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataThirtyFour.Register);
                            dataThirtyFour.CurrentValue = (int)UpdateMRC(*(pAddressA + ROUNDTRIP_LATENCY), RTL_R2_LATENCY_OFFSET, RTL_R2_LATENCY_MASK);
                            dataThirtyFour.IsEditable = false;
                            dataThirtyFour.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataThirtyFour);

                            MemoryTimingConfigData dataThirtyFive = new MemoryTimingConfigData();
                            dataThirtyFive.Channel = MemoryChannel.ChannelA;
                            dataThirtyFive.Register = MemoryTimingParameters.tRRD_DDD;
                            dataThirtyFive.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataThirtyFive.Register);
                            dataThirtyFive.CurrentValue = (int)UpdateMRC(*(pAddressA + ROUNDTRIP_LATENCY), RTL_R3_LATENCY_OFFSET, RTL_R3_LATENCY_MASK);
                            dataThirtyFive.IsEditable = false;
                            dataThirtyFive.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataThirtyFive);

                            MemoryTimingConfigData dataThirtySix = new MemoryTimingConfigData();
                            dataThirtySix.Channel = MemoryChannel.ChannelA;
                            dataThirtySix.Register = MemoryTimingParameters.tRRD_WR;
                            dataThirtySix.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataThirtySix.Register);
                            // IO_LATENCY is dword 9. Its four-bit fields at bits 0, 4, 8 and 12
                            // become tRRD_WR, tRRD_DLWR, tRRD_DLRD and tRRD_DLWD, each 0-15.
                            dataThirtySix.CurrentValue = (int)UpdateMRC(*(pAddressA + IO_LATENCY), IOL_R0_FLYBY_OFFSET, IOL_R0_FLYBY_MASK);
                            dataThirtySix.IsEditable = false;
                            dataThirtySix.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataThirtySix);

                            MemoryTimingConfigData dataThirtySeven = new MemoryTimingConfigData();
                            dataThirtySeven.Channel = MemoryChannel.ChannelA;
                            dataThirtySeven.Register = MemoryTimingParameters.tRRD_DLWR;
                            dataThirtySeven.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 dataThirtySeven.Register);
                            // Bits 4-7 (0xF0). An IO_LATENCY dword of 0x4321 gives 1, 2, 3 and 4
                            // across the four entries.
                            dataThirtySeven.CurrentValue = (int)UpdateMRC(*(pAddressA + IO_LATENCY), IOL_R1_FLYBY_OFFSET, IOL_R1_FLYBY_MASK);
                            dataThirtySeven.IsEditable = false;
                            dataThirtySeven.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataThirtySeven);

                            MemoryTimingConfigData dataThirtyEight = new MemoryTimingConfigData();
                            dataThirtyEight.Channel = MemoryChannel.ChannelA;
                            dataThirtyEight.Register = MemoryTimingParameters.tRRD_DLRD;
                            dataThirtyEight.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 dataThirtyEight.Register);
                            dataThirtyEight.CurrentValue = (int)UpdateMRC(*(pAddressA + IO_LATENCY), IOL_R2_FLYBY_OFFSET, IOL_R2_FLYBY_MASK);
                            dataThirtyEight.IsEditable = false;
                            dataThirtyEight.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataThirtyEight);

                            MemoryTimingConfigData dataThirtyNine = new MemoryTimingConfigData();
                            dataThirtyNine.Channel = MemoryChannel.ChannelA;
                            dataThirtyNine.Register = MemoryTimingParameters.tRRD_DLWD;
                            dataThirtyNine.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataThirtyNine.Register);
                            dataThirtyNine.CurrentValue = (int)UpdateMRC(*(pAddressA + IO_LATENCY), IOL_R3_FLYBY_OFFSET, IOL_R3_FLYBY_MASK);
                            dataThirtyNine.IsEditable = false;
                            dataThirtyNine.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataThirtyNine);

                            // Channel B repeats the eight reads from pAddressB with the same
                            // fields and ranges.
                            MemoryTimingConfigData dataForty = new MemoryTimingConfigData();
                            dataForty.Channel = MemoryChannel.ChannelB;
                            dataForty.Register = MemoryTimingParameters.tRRD_R;
                            dataForty.Hint = string.Format("{0} displayed for this element in the user interface",
                                                           dataForty.Register);
                            // The same ROUNDTRIP_LATENCY field as the first channel A entry, read
                            // from channel B's window.
                            dataForty.CurrentValue = (int)UpdateMRC(*(pAddressB + ROUNDTRIP_LATENCY), RTL_R0_LATENCY_OFFSET, RTL_R0_LATENCY_MASK);
                            dataForty.IsEditable = false;
                            dataForty.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataForty);

                            MemoryTimingConfigData dataFortyOne = new MemoryTimingConfigData();
                            dataFortyOne.Channel = MemoryChannel.ChannelB;
                            dataFortyOne.Register = MemoryTimingParameters.tRRD_DLR;
                            dataFortyOne.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataFortyOne.Register);
                            dataFortyOne.CurrentValue = (int)UpdateMRC(*(pAddressB + ROUNDTRIP_LATENCY), RTL_R1_LATENCY_OFFSET, RTL_R1_LATENCY_MASK);
                            dataFortyOne.IsEditable = false;
                            dataFortyOne.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortyOne);

                            MemoryTimingConfigData dataFortyTwo = new MemoryTimingConfigData();
                            dataFortyTwo.Channel = MemoryChannel.ChannelB;
                            dataFortyTwo.Register = MemoryTimingParameters.tRRD_DDR;
                            dataFortyTwo.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataFortyTwo.Register);
                            dataFortyTwo.CurrentValue = (int)UpdateMRC(*(pAddressB + ROUNDTRIP_LATENCY), RTL_R2_LATENCY_OFFSET, RTL_R2_LATENCY_MASK);
                            dataFortyTwo.IsEditable = false;
                            dataFortyTwo.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortyTwo);

                            MemoryTimingConfigData dataFortyThree = new MemoryTimingConfigData();
                            dataFortyThree.Channel = MemoryChannel.ChannelB;
                            dataFortyThree.Register = MemoryTimingParameters.tRRD_DDD;
                            dataFortyThree.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 dataFortyThree.Register);
                            dataFortyThree.CurrentValue = (int)UpdateMRC(*(pAddressB + ROUNDTRIP_LATENCY), RTL_R3_LATENCY_OFFSET, RTL_R3_LATENCY_MASK);
                            dataFortyThree.IsEditable = false;
                            dataFortyThree.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortyThree);

                            MemoryTimingConfigData dataFortyFour = new MemoryTimingConfigData();
                            dataFortyFour.Channel = MemoryChannel.ChannelB;
                            dataFortyFour.Register = MemoryTimingParameters.tRRD_WR;
                            dataFortyFour.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataFortyFour.Register);
                            dataFortyFour.CurrentValue = (int)UpdateMRC(*(pAddressB + IO_LATENCY), IOL_R0_FLYBY_OFFSET, IOL_R0_FLYBY_MASK);
                            dataFortyFour.IsEditable = false;
                            dataFortyFour.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortyFour);

                            MemoryTimingConfigData dataFortyFive = new MemoryTimingConfigData();
                            dataFortyFive.Channel = MemoryChannel.ChannelB;
                            dataFortyFive.Register = MemoryTimingParameters.tRRD_DLWR;
                            dataFortyFive.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataFortyFive.Register);
                            dataFortyFive.CurrentValue = (int)UpdateMRC(*(pAddressB + IO_LATENCY), IOL_R1_FLYBY_OFFSET, IOL_R1_FLYBY_MASK);
                            dataFortyFive.IsEditable = false;
                            dataFortyFive.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortyFive);

                            MemoryTimingConfigData dataFortySix = new MemoryTimingConfigData();
                            dataFortySix.Channel = MemoryChannel.ChannelB;
                            dataFortySix.Register = MemoryTimingParameters.tRRD_DLRD;
                            dataFortySix.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataFortySix.Register);
                            dataFortySix.CurrentValue = (int)UpdateMRC(*(pAddressB + IO_LATENCY), IOL_R2_FLYBY_OFFSET, IOL_R2_FLYBY_MASK);
                            dataFortySix.IsEditable = false;
                            dataFortySix.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortySix);

                            MemoryTimingConfigData dataFortySeven = new MemoryTimingConfigData();
                            dataFortySeven.Channel = MemoryChannel.ChannelB;
                            dataFortySeven.Register = MemoryTimingParameters.tRRD_DLWD;
                            dataFortySeven.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataFortySeven.Register);
                            dataFortySeven.CurrentValue = (int)UpdateMRC(*(pAddressB + IO_LATENCY), IOL_R3_FLYBY_OFFSET, IOL_R3_FLYBY_MASK);
                            dataFortySeven.IsEditable = false;
                            dataFortySeven.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortySeven);
                            break;

                        case MemoryTimingTypes.Quinary:
                            // A one-channel group again: the flag picks the window, and channel
                            // holds the matching tag for every entry.
                            if (ChannelAddressAExist) { pAddress = pAddressA; }
                            else { pAddress = pAddressB; }

                            // Computed once, so each entry below takes its tag when it is created,
                            // whereas the Primary, Secondary and Tertiary groups tag after all
                            // their reads.
                            MemoryChannel channel = ChannelAddressAExist ? MemoryChannel.ChannelA : MemoryChannel.ChannelB;

                            MemoryTimingConfigData dataFortyEight = new MemoryTimingConfigData();
                            dataFortyEight.Channel = channel;
                            dataFortyEight.Register = MemoryTimingParameters.tREFI;
                            dataFortyEight.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataFortyEight.Register);
                            // TC_RFP (dword 142) bits 25-31. The mask 0xFE000000 leaves seven
                            // bits, so the value is 0-127.
                            dataFortyEight.CurrentValue = (int)UpdateMRC(*(pAddress + TC_RFP), RFP_TREFIX9_OFFSET, RFP_TREFIX9_MASK);
                            dataFortyEight.IsEditable = false;
                            dataFortyEight.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortyEight);

                            MemoryTimingConfigData dataFortyNine = new MemoryTimingConfigData();
                            dataFortyNine.Channel = channel;
                            dataFortyNine.Register = MemoryTimingParameters.tCKLE;
                            dataFortyNine.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataFortyNine.Register);
                            // PWRDN bits 4-7 (0xF0), 0-15.
                            dataFortyNine.CurrentValue = (int)UpdateMRC(*(pAddress + PWRDN), PWRDN_XP_OFFSET, PWRDN_XP_MASK);
                            dataFortyNine.IsEditable = false;
                            dataFortyNine.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFortyNine);

                            MemoryTimingConfigData dataFifty = new MemoryTimingConfigData();
                            dataFifty.Channel = channel;
                            dataFifty.Register = MemoryTimingParameters.tCKLE_LOW;
                            dataFifty.Hint = string.Format("{0} displayed for this element in the user interface",
                                                           dataFifty.Register);
                            // PWRDN bits 8-13 (0x3F00).
                            dataFifty.CurrentValue = (int)UpdateMRC(*(pAddress + PWRDN), PWRDN_XPDLL_OFFSET, PWRDN_XPDLL_MASK);
                            dataFifty.IsEditable = false;
                            dataFifty.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 15, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFifty);

                            MemoryTimingConfigData dataFiftyOne = new MemoryTimingConfigData();
                            dataFiftyOne.Channel = channel;
                            dataFiftyOne.Register = MemoryTimingParameters.tXS_GRACE;
                            dataFiftyOne.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataFiftyOne.Register);
                            // PWRDN bits 14-15, so the value is 0-3.
                            dataFiftyOne.CurrentValue = (int)UpdateMRC(*(pAddress + PWRDN), PWRDN_PRPDEN_OFFSET, PWRDN_PRPDEN_MASK);
                            dataFiftyOne.IsEditable = false;
                            dataFiftyOne.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftyOne);

                            MemoryTimingConfigData dataFiftyTwo = new MemoryTimingConfigData();
                            dataFiftyTwo.Channel = channel;
                            dataFiftyTwo.Register = MemoryTimingParameters.tCPDED;
                            dataFiftyTwo.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataFiftyTwo.Register);
                            // PWRDN bits 16-22 (0x7F0000), 0-127.
                            dataFiftyTwo.CurrentValue = (int)UpdateMRC(*(pAddress + PWRDN), PWRDN_RDPDEN_OFFSET, PWRDN_RDPDEN_MASK);
                            dataFiftyTwo.IsEditable = false;
                            dataFiftyTwo.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftyTwo);

                            MemoryTimingConfigData dataFiftyThree = new MemoryTimingConfigData();
                            dataFiftyThree.Channel = channel;
                            dataFiftyThree.Register = MemoryTimingParameters.tCKE_TT;
                            dataFiftyThree.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataFiftyThree.Register);
                            // PWRDN bits 24-30 (0x7F000000), 0-127. With the reads above, this
                            // group shows five of PWRDN's six used fields; tCKE is read by the
                            // Tertiary group.
                            dataFiftyThree.CurrentValue = (int)UpdateMRC(*(pAddress + PWRDN), PWRDN_WRPDEN_OFFSET, PWRDN_WRPDEN_MASK);
                            dataFiftyThree.IsEditable = false;
                            dataFiftyThree.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftyThree);

                            MemoryTimingConfigData dataFiftyFour = new MemoryTimingConfigData();
                            dataFiftyFour.Channel = channel;
                            dataFiftyFour.Register = MemoryTimingParameters.tCSH;
                            dataFiftyFour.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataFiftyFour.Register);
                            // CFG bits 12-14 (0x7000), 0-7.
                            dataFiftyFour.CurrentValue = (int)UpdateMRC(*(pAddress + CFG), CFG_CPDED_OFFSET, CFG_CPDED_MASK);
                            dataFiftyFour.IsEditable = false;
                            dataFiftyFour.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 7, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftyFour);

                            MemoryTimingConfigData dataFiftyFive = new MemoryTimingConfigData();
                            dataFiftyFive.Channel = channel;
                            dataFiftyFive.Register = MemoryTimingParameters.tRDPDEN;
                            dataFiftyFive.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataFiftyFive.Register);
                            // ODT bits 26-30 (0x7C000000), the five bits above tCWL, so 0-31.
                            dataFiftyFive.CurrentValue = (int)UpdateMRC(*(pAddress + ODT), ODT_TAONPD_OFFSET, ODT_TAONPD_MASK);
                            dataFiftyFive.IsEditable = false;
                            dataFiftyFive.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftyFive);

                            MemoryTimingConfigData dataFiftySix = new MemoryTimingConfigData();
                            dataFiftySix.Channel = channel;
                            dataFiftySix.Register = MemoryTimingParameters.tXPDLL;
                            dataFiftySix.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataFiftySix.Register);
                            // The last four entries split SRRFTP, dword 144 at byte offset 576.
                            // This one takes bits 0-11, 0-4095.
                            dataFiftySix.CurrentValue = (int)UpdateMRC(*(pAddress + SRRFTP), SRRFTP_XSDLL_OFFSET, SRRFTP_XSDLL_MASK);
                            dataFiftySix.IsEditable = false;
                            dataFiftySix.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 4095, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftySix);

                            MemoryTimingConfigData dataFiftySeven = new MemoryTimingConfigData();
                            dataFiftySeven.Channel = channel;
                            dataFiftySeven.Register = MemoryTimingParameters.tXP;
                            dataFiftySeven.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataFiftySeven.Register);
                            // SRRFTP bits 12-15 (0xF000), so the value read is 0-15.
                            dataFiftySeven.CurrentValue = (int)UpdateMRC(*(pAddress + SRRFTP), SRRFTP_XS_OFFSET_OFFSET, SRRFTP_XS_OFFSET_MASK);
                            dataFiftySeven.IsEditable = false;
                            dataFiftySeven.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 4095, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftySeven);

                            MemoryTimingConfigData dataFiftyEight = new MemoryTimingConfigData();
                            dataFiftyEight.Channel = channel;
                            dataFiftyEight.Register = MemoryTimingParameters.tPHYWRD;
                            dataFiftyEight.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataFiftyEight.Register);
                            // SRRFTP bits 16-25 (0x3FF0000), 0-1023.
                            dataFiftyEight.CurrentValue = (int)UpdateMRC(*(pAddress + SRRFTP), SRRFTP_ZQOPER_OFFSET, SRRFTP_ZQOPER_MASK);
                            dataFiftyEight.IsEditable = false;
                            dataFiftyEight.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 1023, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftyEight);

                            MemoryTimingConfigData dataFiftyNine = new MemoryTimingConfigData();
                            dataFiftyNine.Channel = channel;
                            dataFiftyNine.Register = MemoryTimingParameters.tPHYWRL;
                            dataFiftyNine.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataFiftyNine.Register);
                            // SRRFTP bits 26-30 (0x7C000000), 0-31.
                            dataFiftyNine.CurrentValue = (int)UpdateMRC(*(pAddress + SRRFTP), SRRFTP_MOD_OFFSET, SRRFTP_MOD_MASK);
                            dataFiftyNine.IsEditable = false;
                            dataFiftyNine.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 31, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataFiftyNine);
                            break;

                        case MemoryTimingTypes.Senary:
                            // Like Quaternary, this group reads both channels without consulting
                            // ChannelAddressAExist, and channel A's eight entries come first.
                            MemoryTimingConfigData dataSixty = new MemoryTimingConfigData();
                            dataSixty.Channel = MemoryChannel.ChannelA;
                            dataSixty.Register = MemoryTimingParameters.tDQSCK;
                            dataSixty.Hint = string.Format("{0} displayed for this element in the user interface",
                                                           dataSixty.Register);
                            // IO_LATENCY bits 24-30 (0x7F000000), 0-127.
                            dataSixty.CurrentValue = (int)UpdateMRC(*(pAddressA + IO_LATENCY), IOL_RFR_DELAY_OFFSET, IOL_RFR_DELAY_MASK);
                            dataSixty.IsEditable = false;
                            dataSixty.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixty);

                            MemoryTimingConfigData dataSixtyOne = new MemoryTimingConfigData();
                            dataSixtyOne.Channel = MemoryChannel.ChannelA;
                            dataSixtyOne.Register = MemoryTimingParameters.tAL;
                            dataSixtyOne.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataSixtyOne.Register);
                            // The four two-bit ADD_DELAY fields (dword 158) become tAL, tRTW, tCAL
                            // and tRAL. An ADD_DELAY dword of 0x9C gives 0, 3, 1 and 2.
                            dataSixtyOne.CurrentValue = (int)UpdateMRC(*(pAddressA + ADD_DELAY), ADD_D0R0_OFFSET, ADD_D0R0_MASK);
                            dataSixtyOne.IsEditable = false;
                            dataSixtyOne.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtyOne);

                            MemoryTimingConfigData dataSixtyTwo = new MemoryTimingConfigData();
                            dataSixtyTwo.Channel = MemoryChannel.ChannelA;
                            dataSixtyTwo.Register = MemoryTimingParameters.tRTW;
                            dataSixtyTwo.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataSixtyTwo.Register);
                            // ADD_DELAY bits 2-3 (0xC).
                            dataSixtyTwo.CurrentValue = (int)UpdateMRC(*(pAddressA + ADD_DELAY), ADD_D0R1_OFFSET, ADD_D0R1_MASK);
                            dataSixtyTwo.IsEditable = false;
                            dataSixtyTwo.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtyTwo);

                            MemoryTimingConfigData dataSixtyThree = new MemoryTimingConfigData();
                            dataSixtyThree.Channel = MemoryChannel.ChannelA;
                            dataSixtyThree.Register = MemoryTimingParameters.tCAL;
                            dataSixtyThree.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataSixtyThree.Register);
                            // ADD_DELAY bits 4-5 (0x30).
                            dataSixtyThree.CurrentValue = (int)UpdateMRC(*(pAddressA + ADD_DELAY), ADD_D1R0_OFFSET, ADD_D1R0_MASK);
                            dataSixtyThree.IsEditable = false;
                            dataSixtyThree.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtyThree);

                            MemoryTimingConfigData dataSixtyFour = new MemoryTimingConfigData();
                            dataSixtyFour.Channel = MemoryChannel.ChannelA;
                            dataSixtyFour.Register = MemoryTimingParameters.tRAL;
                            dataSixtyFour.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataSixtyFour.Register);
                            // ADD_DELAY bits 6-7 (0xC0).
                            dataSixtyFour.CurrentValue = (int)UpdateMRC(*(pAddressA + ADD_DELAY), ADD_D1R1_OFFSET, ADD_D1R1_MASK);
                            dataSixtyFour.IsEditable = false;
                            dataSixtyFour.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtyFour);

                            MemoryTimingConfigData dataSixtyFive = new MemoryTimingConfigData();
                            dataSixtyFive.Channel = MemoryChannel.ChannelA;
                            dataSixtyFive.Register = MemoryTimingParameters.tCCD_L;
                            dataSixtyFive.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataSixtyFive.Register);
                            // 232 is MR0MR1's index, and 24 with 117440512 (0x7000000) are
                            // MR1_RTT_NOM_OFFSET and MR1_RTT_NOM_MASK, so this reads bits 24-26 as
                            // 0-7.
                            dataSixtyFive.CurrentValue = (int)UpdateMRC(*(pAddressA + 232), 24, 117440512);
                            dataSixtyFive.IsEditable = false;
                            dataSixtyFive.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 7, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtyFive);

                            MemoryTimingConfigData dataSixtySix = new MemoryTimingConfigData();
                            dataSixtySix.Channel = MemoryChannel.ChannelA;
                            dataSixtySix.Register = MemoryTimingParameters.tRCD_DR;
                            dataSixtySix.Hint = string.Format("{0} displayed for this element in the user interface",
                                                              dataSixtySix.Register);
                            // MR4MR5 is dword 234, the last one inside the 940-byte window. Bits
                            // 22-24 (0x1C00000) give 0-7.
                            dataSixtySix.CurrentValue = (int)UpdateMRC(*(pAddressA + MR4MR5), MR5_RTT_PARK_OFFSET, MR5_RTT_PARK_MASK);
                            dataSixtySix.IsEditable = false;
                            dataSixtySix.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 7, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtySix);

                            // This entry reads dword 233, MR2MR3's index, given as a literal.
                            MemoryTimingConfigData dataSixtySeven = new MemoryTimingConfigData();
                            dataSixtySeven.Channel = MemoryChannel.ChannelA;
                            dataSixtySeven.Register = MemoryTimingParameters.tWTR_DR;
                            dataSixtySeven.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataSixtySeven.Register);
                            // 3072 is 0xC00, whose lowest bit is 10, so the shift is 10 and
                            // the results come out as 0-3.
                            dataSixtySeven.CurrentValue = (int)UpdateMRC(*(pAddressA + 233), 10, 3072);
                            dataSixtySeven.IsEditable = false;
                            dataSixtySeven.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 7, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtySeven);

                            // Channel B repeats the eight reads from pAddressB with the same
                            // fields and ranges.
                            MemoryTimingConfigData dataSixtyEight = new MemoryTimingConfigData();
                            dataSixtyEight.Channel = MemoryChannel.ChannelB;
                            dataSixtyEight.Register = MemoryTimingParameters.tDQSCK;
                            dataSixtyEight.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataSixtyEight.Register);
                            dataSixtyEight.CurrentValue = (int)UpdateMRC(*(pAddressB + IO_LATENCY), IOL_RFR_DELAY_OFFSET, IOL_RFR_DELAY_MASK);
                            dataSixtyEight.IsEditable = false;
                            dataSixtyEight.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 127, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtyEight);

                            MemoryTimingConfigData dataSixtyNine = new MemoryTimingConfigData();
                            dataSixtyNine.Channel = MemoryChannel.ChannelB;
                            dataSixtyNine.Register = MemoryTimingParameters.tAL;
                            dataSixtyNine.Hint = string.Format("{0} displayed for this element in the user interface",
                                                               dataSixtyNine.Register);
                            dataSixtyNine.CurrentValue = (int)UpdateMRC(*(pAddressB + ADD_DELAY), ADD_D0R0_OFFSET, ADD_D0R0_MASK);
                            dataSixtyNine.IsEditable = false;
                            dataSixtyNine.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSixtyNine);

                            MemoryTimingConfigData dataSeventy = new MemoryTimingConfigData();
                            dataSeventy.Channel = MemoryChannel.ChannelB;
                            dataSeventy.Register = MemoryTimingParameters.tRTW;
                            dataSeventy.Hint = string.Format("{0} displayed for this element in the user interface",
                                                             dataSeventy.Register);
                            dataSeventy.CurrentValue = (int)UpdateMRC(*(pAddressB + ADD_DELAY), ADD_D0R1_OFFSET, ADD_D0R1_MASK);
                            dataSeventy.IsEditable = false;
                            dataSeventy.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSeventy);

                            MemoryTimingConfigData dataSeventyOne = new MemoryTimingConfigData();
                            dataSeventyOne.Channel = MemoryChannel.ChannelB;
                            dataSeventyOne.Register = MemoryTimingParameters.tCAL;
                            dataSeventyOne.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataSeventyOne.Register);
                            dataSeventyOne.CurrentValue = (int)UpdateMRC(*(pAddressB + ADD_DELAY), ADD_D1R0_OFFSET, ADD_D1R0_MASK);
                            dataSeventyOne.IsEditable = false;
                            dataSeventyOne.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSeventyOne);

                            MemoryTimingConfigData dataSeventyTwo = new MemoryTimingConfigData();
                            dataSeventyTwo.Channel = MemoryChannel.ChannelB;
                            dataSeventyTwo.Register = MemoryTimingParameters.tRAL;
                            dataSeventyTwo.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                dataSeventyTwo.Register);
                            dataSeventyTwo.CurrentValue = (int)UpdateMRC(*(pAddressB + ADD_DELAY), ADD_D1R1_OFFSET, ADD_D1R1_MASK);
                            dataSeventyTwo.IsEditable = false;
                            dataSeventyTwo.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 3, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSeventyTwo);

                            MemoryTimingConfigData dataSeventyThree = new MemoryTimingConfigData();
                            dataSeventyThree.Channel = MemoryChannel.ChannelB;
                            dataSeventyThree.Register = MemoryTimingParameters.tCCD_L;
                            dataSeventyThree.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                  dataSeventyThree.Register);
                            // The same dword 232, bits 24-26, as channel A's tCCD_L.
                            dataSeventyThree.CurrentValue = (int)UpdateMRC(*(pAddressB + 232), 24, 117440512);
                            dataSeventyThree.IsEditable = false;
                            dataSeventyThree.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 7, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSeventyThree);

                            MemoryTimingConfigData dataSeventyFour = new MemoryTimingConfigData();
                            dataSeventyFour.Channel = MemoryChannel.ChannelB;
                            dataSeventyFour.Register = MemoryTimingParameters.tRCD_DR;
                            dataSeventyFour.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 dataSeventyFour.Register);
                            // The same MR4MR5 bits 22-24 as channel A's tRCD_DR.
                            dataSeventyFour.CurrentValue = (int)UpdateMRC(*(pAddressB + MR4MR5), MR5_RTT_PARK_OFFSET, MR5_RTT_PARK_MASK);
                            dataSeventyFour.IsEditable = false;
                            dataSeventyFour.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 7, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSeventyFour);

                            MemoryTimingConfigData dataSeventyFive = new MemoryTimingConfigData();
                            dataSeventyFive.Channel = MemoryChannel.ChannelB;
                            dataSeventyFive.Register = MemoryTimingParameters.tWTR_DR;
                            dataSeventyFive.Hint = string.Format("{0} displayed for this element in the user interface",
                                                                 dataSeventyFive.Register);
                            // The same dword 233, bits 10-11, as channel A's tWTR_DR.
                            dataSeventyFive.CurrentValue = (int)UpdateMRC(*(pAddressB + 233), 10, 3072);
                            dataSeventyFive.IsEditable = false;
                            dataSeventyFive.ValueRanges.Add(new MemoryTimingValueRange()
                            {
                                Increment = 1, MaximumValue = 7, BaseValue = 0, Precision = 1
                            });
                            pMemoryTimingConfigDatas.Add(dataSeventyFive);
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Both windows are released with the 940-byte size they were mapped with,
                // including after a throw from either mapping or from a read.
                if (pMemoryA != IntPtr.Zero) { NativeYccMethodWrapper.UnMapMem(pMemoryA, uMemory); }
                if (pMemoryB != IntPtr.Zero) { NativeYccMethodWrapper.UnMapMem(pMemoryB, uMemory); }
            }
        }

        #endregion
    }
}
