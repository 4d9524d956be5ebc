/*
 * Reads and writes DRAM timing fields held in two memory-mapped register blocks, one per memory
 * channel, and turns them into MemoryTimingConfigData entries and back. The constructor asks the
 * base class for the channel A block address and places channel B 0x400 bytes above it.
 * GetTimingTable maps both blocks and decodes seven fields per channel into list entries.
 * SetTimingTable writes the editable entries back through the base class's WriteMRC at the raw
 * channel address plus a byte offset. The constants describe the register words by 32-bit word
 * index and their fields by bit offset, width and mask. A nonzero ChannelAddressA and
 * ChannelAddressB must be in place before either table call, and ChannelAddressAExist decides
 * which entries come back editable.
 */
using Norrano.Win32.YCC;
using Norrano.VeldeNo.Common.Overclock.Memory;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Extends PhysicalMemorySandyBridge and uses its ChannelAddress, ChannelAddressA and
    /// ChannelAddressB properties and its RetrieveChannelAddress, UpdateMRC and WriteMRC members.
    /// This class adds the register layout constants and the two-channel read and write logic on
    /// top of them.
    /// </summary>
    internal class PhysicalMemorySkylake : PhysicalMemorySandyBridge
    {
        #region Constants
        /// <summary>
        /// Register constants such as PRE count 32-bit words from the start of a channel block, so
        /// the byte offset of a register is its index times 4. PRE is word 0 at byte offset 0.
        /// RetrieveTimingTable reads tRP, tRAS and tWTP from this word, and UpdateTimingTable
        /// writes them at offset 0x0. Each field below has an OFFSET (lowest bit), a WIDTH in bits,
        /// a MASK already shifted into place, and a _D4 value.
        /// </summary>
        private const UInt32 PRE = 0;
        private const UInt32 PRE_TRP_OFFSET = 0;
        private const UInt32 PRE_TRP_WIDTH = 6;
        /// <summary>
        /// 63 is 0x3F, which covers bits 0 to 5. The tRP read and write use the literal 0x3F, which
        /// is the same bits as this mask, so a tRP value of up to 63 fits.
        /// </summary>
        private const UInt32 PRE_TRP_MASK = 63;
        private const UInt32 PRE_TRP_D4 = 8;
        private const UInt32 PRE_TRPab_OFFSET = 6;
        private const UInt32 PRE_TRPab_WIDTH = 2;
        /// <summary>
        /// Bits 6 and 7 hold this two-bit field: (1 &lt;&lt; 2) - 1 = 3, and 3 shifted left by 6
        /// gives 0xC0, which is 192. It sits between the tRP field below it and the tRAS field
        /// above it.
        /// </summary>
        private const UInt32 PRE_TRPab_MASK = 192;
        private const UInt32 PRE_TRPab_D4 = 0;
        private const UInt32 PRE_TRAS_OFFSET = 8;
        private const UInt32 PRE_TRAS_WIDTH = 7;
        /// <summary>
        /// The mask follows from the offset and width as ((1 &lt;&lt; WIDTH) - 1) &lt;&lt; OFFSET.
        /// Here (1 &lt;&lt; 7) - 1 = 127 = 0x7F, and shifted by 8 that is 0x7F00, which is 32512. A
        /// tRAS of 40 (0x28) therefore sits in the word as 0x2800. RetrieveTimingTable and
        /// UpdateTimingTable pass this mask together with a shift of 8.
        /// </summary>
        private const UInt32 PRE_TRAS_MASK = 32512;
        private const UInt32 PRE_TRAS_D4 = 28;
        private const UInt32 PRE_TRTP_OFFSET = 16;
        private const UInt32 PRE_TRTP_WIDTH = 4;
        /// <summary>
        /// A four-bit field at 16: 0xF shifted by 16 gives 0xF0000, which is 983040. Its _D4 value
        /// of 6 fits within the four bits.
        /// </summary>
        private const UInt32 PRE_TRTP_MASK = 983040;
        private const UInt32 PRE_TRTP_D4 = 6;
        private const UInt32 PRE_TWTP_OFFSET = 24;
        private const UInt32 PRE_TWTP_WIDTH = 7;
        /// <summary>
        /// 0x7F shifted by 24 gives 0x7F000000, which is 2130706432. A tWTP of 24 is therefore
        /// stored as 0x18000000. The tWTP read and write use this mask with a shift of 24.
        /// </summary>
        private const UInt32 PRE_TWTP_MASK = 2130706432;
        private const UInt32 PRE_TWTP_D4 = 24;
        /// <summary>
        /// ACT is word 1, at byte offset 4. RetrieveTimingTable reads tRCD from bits 0 to 5 of this
        /// word, and UpdateTimingTable writes tRCD at channel address plus 0x4.
        /// </summary>
        private const UInt32 ACT = 1;
        private const UInt32 ACT_FAW_OFFSET = 0;
        private const UInt32 ACT_FAW_WIDTH = 6;
        private const UInt32 ACT_FAW_MASK = 63;
        private const UInt32 ACT_FAW_D4 = 16;
        private const UInt32 ACT_TRRD_SG_OFFSET = 8;
        private const UInt32 ACT_TRRD_SG_WIDTH = 4;
        private const UInt32 ACT_TRRD_SG_MASK = 3840;
        private const UInt32 ACT_TRRD_SG_D4 = 4;
        private const UInt32 ACT_TRRD_DG_OFFSET = 12;
        private const UInt32 ACT_TRRD_DG_WIDTH = 4;
        private const UInt32 ACT_TRRD_DB_MASK = 61440;
        private const UInt32 ACT_TRRD_DG_D4 = 4;
        /// <summary>
        /// PWRDN is word 2, at byte offset 8. RetrieveTimingTable reads CR from its low four bits,
        /// the same bits as PWRDN_TCKE_MASK, and UpdateTimingTable writes CR at channel address
        /// plus 0x8.
        /// </summary>
        private const UInt32 PWRDN = 2;
        private const UInt32 PWRDN_TCKE_OFFSET = 0;
        private const UInt32 PWRDN_TCKE_WIDTH = 4;
        private const UInt32 PWRDN_TCKE_MASK = 15;
        private const UInt32 PWRDN_TCKE_D4 = 4;
        private const UInt32 PWRDN_XP_OFFSET = 4;
        private const UInt32 PWRDN_XP_WIDTH = 4;
        private const UInt32 PWRDN_XP_MASK = 240;
        private const UInt32 PWRDN_XP_D4 = 4;
        private const UInt32 PWRDN_XPDLL_OFFSET = 8;
        private const UInt32 PWRDN_XPDLL_WIDTH = 6;
        /// <summary>
        /// Six bits at offset 8: 0x3F shifted by 8 gives 0x3F00, which is 16128. That leaves bits
        /// 14 and 15 free for the two-bit field that follows.
        /// </summary>
        private const UInt32 PWRDN_XPDLL_MASK = 16128;
        private const UInt32 PWRDN_XPDLL_D4 = 4;
        private const UInt32 PWRDN_PRPDEN_OFFSET = 14;
        private const UInt32 PWRDN_PRPDEN_WIDTH = 2;
        private const UInt32 PWRDN_PRPDEN_MASK = 49152;
        private const UInt32 PWRDN_PRPDEN_D4 = 1;
        private const UInt32 PWRDN_RDPDEN_OFFSET = 16;
        private const UInt32 PWRDN_RDPDEN_WIDTH = 7;
        private const UInt32 PWRDN_RDPDEN_MASK = 8323072;
        private const UInt32 PWRDN_RDPDEN_D4 = 16;
        private const UInt32 PWRDN_WRPDEN_OFFSET = 24;
        private const UInt32 PWRDN_WRPDEN_WIDTH = 7;
        private const UInt32 PWRDN_WRPDEN_MASK = 2130706432;
        private const UInt32 PWRDN_WRPDEN_D4 = 4;
        /// <summary>
        /// RDRD, RDWR, WRRD and WRWR are words 3 to 6 and share one layout: four fields that start
        /// at bits 0, 8, 16 and 24, one per byte. The six-bit fields have the masks 0x3F, 0x3F00,
        /// 0x3F0000 and 0x3F000000, and the top two bits of each byte are not assigned. Every field
        /// here has a _D4 value of 4.
        /// </summary>
        private const UInt32 RDRD = 3;
        private const UInt32 RDRD_RRSG_OFFSET = 0;
        private const UInt32 RDRD_RRSG_WIDTH = 6;
        private const UInt32 RDRD_RRSG_MASK = 63;
        private const UInt32 RDRD_RRSG_D4 = 4;
        private const UInt32 RDRD_RRDG_OFFSET = 8;
        private const UInt32 RDRD_RRDG_WIDTH = 6;
        private const UInt32 RDRD_RRDG_MASK = 16128;
        private const UInt32 RDRD_RRDG_D4 = 4;
        private const UInt32 RDRD_RRDR_OFFSET = 16;
        private const UInt32 RDRD_RRDR_WIDTH = 6;
        private const UInt32 RDRD_RRDR_MASK = 4128768;
        private const UInt32 RDRD_RRDR_D4 = 4;
        private const UInt32 RDRD_RRDD_OFFSET = 24;
        private const UInt32 RDRD_RRDD_WIDTH = 6;
        private const UInt32 RDRD_RRDD_MASK = 1056964608;
        private const UInt32 RDRD_RRDD_D4 = 4;
        private const UInt32 RDWR = 4;
        private const UInt32 RDWR_RWSG_OFFSET = 0;
        private const UInt32 RDWR_RWSG_WIDTH = 6;
        private const UInt32 RDWR_RWSG_MASK = 63;
        private const UInt32 RDWR_RWSG_D4 = 4;
        private const UInt32 RDWR_RWDG_OFFSET = 8;
        private const UInt32 RDWR_RWDG_WIDTH = 6;
        private const UInt32 RDWR_RWDG_MASK = 16128;
        private const UInt32 RDWR_RWDG_D4 = 4;
        private const UInt32 RDWR_RWDR_OFFSET = 16;
        private const UInt32 RDWR_RWDR_WIDTH = 6;
        private const UInt32 RDWR_RWDR_MASK = 4128768;
        private const UInt32 RDWR_RWDR_D4 = 4;
        private const UInt32 RDWR_RWDD_OFFSET = 24;
        private const UInt32 RDWR_RWDD_WIDTH = 6;
        private const UInt32 RDWR_RWDD_MASK = 1056964608;
        private const UInt32 RDWR_RWDD_D4 = 4;
        /// <summary>
        /// Unlike the three sibling words, the first field of WRRD is seven bits wide. Its mask is
        /// 0x7F (127) rather than 0x3F, so it can hold values up to 127.
        /// </summary>
        private const UInt32 WRRD = 5;
        private const UInt32 WRRD_WRSG_OFFSET = 0;
        private const UInt32 WRRD_WRSG_WIDTH = 7;
        private const UInt32 WRRD_WRSG_MASK = 127;
        private const UInt32 WRRD_WRSG_D4 = 4;
        private const UInt32 WRRD_WRDG_OFFSET = 8;
        private const UInt32 WRRD_WRDG_WIDTH = 6;
        private const UInt32 WRRD_WRDG_MASK = 16128;
        private const UInt32 WRRD_WRDG_D4 = 4;
        private const UInt32 WRRD_WRDR_OFFSET = 16;
        private const UInt32 WRRD_WRDR_WIDTH = 6;
        private const UInt32 WRRD_WRDR_MASK = 4128768;
        private const UInt32 WRRD_WRDR_D4 = 4;
        private const UInt32 WRRD_WRDD_OFFSET = 24;
        private const UInt32 WRRD_WRDD_WIDTH = 6;
        private const UInt32 WRRD_WRDD_MASK = 1056964608;
        private const UInt32 WRRD_WRDD_D4 = 4;
        private const UInt32 WRWR = 6;
        private const UInt32 WRWR_WWSG_OFFSET = 0;
        private const UInt32 WRWR_WWSG_WIDTH = 6;
        private const UInt32 WRWR_WWSG_MASK = 63;
        private const UInt32 WRWR_WWSG_D4 = 4;
        private const UInt32 WRWR_WWDG_OFFSET = 8;
        private const UInt32 WRWR_WWDG_WIDTH = 6;
        private const UInt32 WRWR_WWDG_MASK = 16128;
        private const UInt32 WRWR_WWDG_D4 = 4;
        private const UInt32 WRWR_WWDR_OFFSET = 16;
        private const UInt32 WRWR_WWDR_WIDTH = 6;
        private const UInt32 WRWR_WWDR_MASK = 4128768;
        private const UInt32 WRWR_WWDR_D4 = 4;
        private const UInt32 WRWR_WWDD_OFFSET = 24;
        private const UInt32 WRWR_WWDD_WIDTH = 6;
        private const UInt32 WRWR_WWDD_MASK = 1056964608;
        private const UInt32 WRWR_WWDD_D4 = 4;
        /// <summary>
        /// CFG is word 7. Its fourteen fields fill every bit of the word except bit 7, which lies
        /// between N1_RATIO (bits 4 to 6) and ADDR_MIRROR (bits 8 and 9). The fields are one to
        /// four bits wide.
        /// </summary>
        private const UInt32 CFG = 7;
        private const UInt32 CFG_DRAM_TECH_OFFSET = 0;
        private const UInt32 CFG_DRAM_TECH_WIDTH = 2;
        private const UInt32 CFG_DRAM_TECH_MASK = 3;
        private const UInt32 CFG_DRAM_TECH_D4 = 0;
        private const UInt32 CFG_CMD_STRETCH_OFFSET = 2;
        private const UInt32 CFG_CMD_STRETCH_WIDTH = 2;
        private const UInt32 CFG_CMD_STRETCH_MASK = 12;
        private const UInt32 CFG_CMD_STRETCH_D4 = 0;
        private const UInt32 CFG_N1_RATIO_OFFSET = 4;
        private const UInt32 CFG_N1_RATIO_WIDTH = 3;
        private const UInt32 CFG_N1_RATIO_MASK = 112;
        private const UInt32 CFG_N1_RATIO_D4 = 1;
        private const UInt32 CFG_ADDR_MIRROR_OFFSET = 8;
        private const UInt32 CFG_ADDR_MIRROR_WIDTH = 2;
        private const UInt32 CFG_ADDR_MIRROR_MASK = 768;
        private const UInt32 CFG_ADDR_MIRROR_D4 = 0;
        private const UInt32 CFG_X8_DEVICE_OFFSET = 10;
        private const UInt32 CFG_X8_DEVICE_WIDTH = 2;
        private const UInt32 CFG_X8_DEVICE_MASK = 3072;
        private const UInt32 CFG_X8_DEVICE_D4 = 0;
        private const UInt32 CFG_CPDED_OFFSET = 12;
        private const UInt32 CFG_CPDED_WIDTH = 3;
        private const UInt32 CFG_CPDED_MASK = 28672;
        private const UInt32 CFG_CPDED_D4 = 1;
        private const UInt32 CFG_LPDDR_2N_CS_MRW_OFFSET = 15;
        private const UInt32 CFG_LPDDR_2N_CS_MRW_WIDTH = 1;
        private const UInt32 CFG_LPDDR_2N_CS_MRW_MASK = 32768;
        private const UInt32 CFG_LPDDR_2N_CS_MRW_D4 = 0;
        private const UInt32 CFG_RESET_ON_COMMAND_OFFSET = 16;
        private const UInt32 CFG_RESET_ON_COMMAND_WIDTH = 4;
        private const UInt32 CFG_RESET_ON_COMMAND_MASK = 983040;
        private const UInt32 CFG_RESET_ON_COMMAND_D4 = 0;
        private const UInt32 CFG_RESET_DELAY_OFFSET = 20;
        private const UInt32 CFG_RESET_DELAY_WIDTH = 3;
        /// <summary>
        /// Three bits at offset 20: 0x7 shifted by 20 gives 0x700000, which is 7340032. The one-bit
        /// CMD_3ST field then takes bit 23.
        /// </summary>
        private const UInt32 CFG_RESET_DELAY_MASK = 7340032;
        private const UInt32 CFG_RESET_DELAY_D4 = 0;
        private const UInt32 CFG_CMD_3ST_OFFSET = 23;
        private const UInt32 CFG_CMD_3ST_WIDTH = 1;
        private const UInt32 CFG_CMD_3ST_MASK = 8388608;
        private const UInt32 CFG_CMD_3ST_D4 = 0;
        private const UInt32 CFG_CK_TO_CKE_OFFSET = 24;
        private const UInt32 CFG_CK_TO_CKE_WIDTH = 3;
        private const UInt32 CFG_CK_TO_CKE_MASK = 117440512;
        private const UInt32 CFG_CK_TO_CKE_D4 = 2;
        private const UInt32 CFG_EN_ODT_MATRIX_OFFSET = 27;
        private const UInt32 CFG_EN_ODT_MATRIX_WIDTH = 1;
        private const UInt32 CFG_EN_ODT_MATRIX_MASK = 134217728;
        private const UInt32 CFG_EN_ODT_MATRIX_D4 = 0;
        private const UInt32 CFG_DDR_LOW_FREQ_OFFSET = 28;
        private const UInt32 CFG_DDR_LOW_FREQ_WIDTH = 1;
        private const UInt32 CFG_DDR_LOW_FREQ_MASK = 268435456;
        private const UInt32 CFG_DDR_LOW_FREQ_D4 = 0;
        private const UInt32 CFG_CAL_OFFSET = 29;
        private const UInt32 CFG_CAL_WIDTH = 3;
        /// <summary>
        /// The top three bits, 0xE0000000, equal 3758096384. This is above Int32.MaxValue, so it
        /// fits only because these constants are UInt32. Casting this mask to Int32 would give a
        /// negative number.
        /// </summary>
        private const UInt32 CFG_CAL_MASK = 3758096384;
        private const UInt32 CFG_CAL_D4 = 0;
        /// <summary>
        /// ROUNDTRIP_LATENCY is word 8. It holds four seven-bit per-rank fields, R0 to R3, one at
        /// the low end of each byte. Their masks are 0x7F, 0x7F00, 0x7F0000 and 0x7F000000, and
        /// each has a _D4 value of 25.
        /// </summary>
        private const UInt32 ROUNDTRIP_LATENCY = 8;
        private const UInt32 RTL_R0_LATENCY_OFFSET = 0;
        private const UInt32 RTL_R0_LATENCY_WIDTH = 7;
        private const UInt32 RTL_R0_LATENCY_MASK = 127;
        private const UInt32 RTL_R0_LATENCY_D4 = 25;
        private const UInt32 RTL_R1_LATENCY_OFFSET = 8;
        private const UInt32 RTL_R1_LATENCY_WIDTH = 7;
        private const UInt32 RTL_R1_LATENCY_MASK = 32512;
        private const UInt32 RTL_R1_LATENCY_D4 = 25;
        private const UInt32 RTL_R2_LATENCY_OFFSET = 16;
        private const UInt32 RTL_R2_LATENCY_WIDTH = 7;
        private const UInt32 RTL_R2_LATENCY_MASK = 8323072;
        private const UInt32 RTL_R2_LATENCY_D4 = 25;
        private const UInt32 RTL_R3_LATENCY_OFFSET = 24;
        private const UInt32 RTL_R3_LATENCY_WIDTH = 7;
        private const UInt32 RTL_R3_LATENCY_MASK = 2130706432;
        private const UInt32 RTL_R3_LATENCY_D4 = 25;
        /// <summary>
        /// IO_LATENCY is word 9. Its low 16 bits are four four-bit flyby fields, one per rank. Two
        /// seven-bit fields follow at bits 16 and 24, and their _D4 values of 21 and 14 fit within
        /// seven bits.
        /// </summary>
        private const UInt32 IO_LATENCY = 9;
        private const UInt32 IOL_R0_FLYBY_OFFSET = 0;
        private const UInt32 IOL_R0_FLYBY_WIDTH = 4;
        private const UInt32 IOL_R0_FLYBY_MASK = 15;
        private const UInt32 IOL_R0_FLYBY_D4 = 0;
        private const UInt32 IOL_R1_FLYBY_OFFSET = 4;
        private const UInt32 IOL_R1_FLYBY_WIDTH = 4;
        private const UInt32 IOL_R1_FLYBY_MASK = 240;
        private const UInt32 IOL_R1_FLYBY_D4 = 0;
        private const UInt32 IOL_R2_FLYBY_OFFSET = 8;
        private const UInt32 IOL_R2_FLYBY_WIDTH = 4;
        private const UInt32 IOL_R2_FLYBY_MASK = 3840;
        private const UInt32 IOL_R2_FLYBY_D4 = 0;
        private const UInt32 IOL_R3_FLYBY_OFFSET = 12;
        private const UInt32 IOL_R3_FLYBY_WIDTH = 4;
        private const UInt32 IOL_R3_FLYBY_MASK = 61440;
        private const UInt32 IOL_R3_FLYBY_D4 = 0;
        private const UInt32 IOL_IOL_OFFSET = 16;
        private const UInt32 IOL_IOL_WIDTH = 7;
        private const UInt32 IOL_IOL_MASK = 8323072;
        private const UInt32 IOL_IOL_D4 = 21;
        private const UInt32 IOL_RFR_DELAY_OFFSET = 24;
        private const UInt32 IOL_RFR_DELAY_WIDTH = 7;
        private const UInt32 IOL_RFR_DELAY_MASK = 2130706432;
        private const UInt32 IOL_RFR_DELAY_D4 = 14;
        /// <summary>
        /// SCHED_CBIT is word 10. It is made up of single-bit flags at bits 0 to 25 and bits 30 and
        /// 31, with a four-bit spare field in bits 26 to 29. The mask of each flag is 1 &lt;&lt;
        /// OFFSET; for example, offset 19 gives 524288.
        /// </summary>
        private const UInt32 SCHED_CBIT = 10;
        private const UInt32 CBIT_DIS_OPP_CAS_OFFSET = 0;
        private const UInt32 CBIT_DIS_OPP_CAS_WIDTH = 1;
        private const UInt32 CBIT_DIS_OPP_CAS_MASK = 1;
        private const UInt32 CBIT_DIS_OPP_CAS_D4 = 0;
        private const UInt32 CBIT_DIS_OPP_IS_CAS_OFFSET = 1;
        private const UInt32 CBIT_DIS_OPP_IS_CAS_WIDTH = 1;
        private const UInt32 CBIT_DIS_OPP_IS_CAS_MASK = 2;
        private const UInt32 CBIT_DIS_OPP_IS_CAS_D4 = 0;
        private const UInt32 CBIT_DIS_OPP_RAS_OFFSET = 2;
        private const UInt32 CBIT_DIS_OPP_RAS_WIDTH = 1;
        private const UInt32 CBIT_DIS_OPP_RAS_MASK = 4;
        private const UInt32 CBIT_DIS_OPP_RAS_D4 = 1;
        private const UInt32 CBIT_DIS_OPP_IS_RAS_OFFSET = 3;
        private const UInt32 CBIT_DIS_OPP_IS_RAS_WIDTH = 1;
        private const UInt32 CBIT_DIS_OPP_IS_RAS_MASK = 8;
        private const UInt32 CBIT_DIS_OPP_IS_RAS_D4 = 0;
        private const UInt32 CBIT_DIS_2C_BYP_OFFSET = 4;
        private const UInt32 CBIT_DIS_2C_BYP_WIDTH = 1;
        private const UInt32 CBIT_DIS_2C_BYP_MASK = 16;
        private const UInt32 CBIT_DIS_2C_BYP_D4 = 0;
        private const UInt32 CBIT_DIS_DEPRD_OPT_OFFSET = 5;
        private const UInt32 CBIT_DIS_DEPRD_OPT_WIDTH = 1;
        private const UInt32 CBIT_DIS_DEPRD_OPT_MASK = 32;
        private const UInt32 CBIT_DIS_DEPRD_OPT_D4 = 0;
        private const UInt32 CBIT_DIS_PT_IT_OFFSET = 6;
        private const UInt32 CBIT_DIS_PT_IT_WIDTH = 1;
        private const UInt32 CBIT_DIS_PT_IT_MASK = 64;
        private const UInt32 CBIT_DIS_PT_IT_D4 = 0;
        private const UInt32 CBIT_DIS_PRCNT_RING_OFFSET = 7;
        private const UInt32 CBIT_DIS_PRCNT_RING_WIDTH = 1;
        private const UInt32 CBIT_DIS_PRCNT_RING_MASK = 128;
        private const UInt32 CBIT_DIS_PRCNT_RING_D4 = 0;
        private const UInt32 CBIT_DIS_PRCNT_SA_OFFSET = 8;
        private const UInt32 CBIT_DIS_PRCNT_SA_WIDTH = 1;
        private const UInt32 CBIT_DIS_PRCNT_SA_MASK = 256;
        private const UInt32 CBIT_DIS_PRCNT_SA_D4 = 0;
        private const UInt32 CBIT_DIS_BLKR_PH_OFFSET = 9;
        private const UInt32 CBIT_DIS_BLKR_PH_WIDTH = 1;
        private const UInt32 CBIT_DIS_BLKR_PH_MASK = 512;
        private const UInt32 CBIT_DIS_BLKR_PH_D4 = 0;
        private const UInt32 CBIT_DIS_BLKR_PE_OFFSET = 10;
        private const UInt32 CBIT_DIS_BLKR_PE_WIDTH = 1;
        private const UInt32 CBIT_DIS_BLKR_PE_MASK = 1024;
        private const UInt32 CBIT_DIS_BLKR_PE_D4 = 0;
        private const UInt32 CBIT_DIS_BLKR_PM_OFFSET = 11;
        private const UInt32 CBIT_DIS_BLKR_PM_WIDTH = 1;
        private const UInt32 CBIT_DIS_BLKR_PM_MASK = 2048;
        private const UInt32 CBIT_DIS_BLKR_PM_D4 = 0;
        private const UInt32 CBIT_DIS_ODT_OFFSET = 12;
        private const UInt32 CBIT_DIS_ODT_WIDTH = 1;
        private const UInt32 CBIT_DIS_ODT_MASK = 4096;
        private const UInt32 CBIT_DIS_ODT_D4 = 0;
        private const UInt32 CBIT_OE_ALW_OFF_OFFSET = 13;
        private const UInt32 CBIT_OE_ALW_OFF_WIDTH = 1;
        private const UInt32 CBIT_OE_ALW_OFF_MASK = 8192;
        private const UInt32 CBIT_OE_ALW_OFF_D4 = 0;
        private const UInt32 CBIT_BLOCK_RPQ_OFFSET = 14;
        private const UInt32 CBIT_BLOCK_RPQ_WIDTH = 1;
        private const UInt32 CBIT_BLOCK_RPQ_MASK = 16384;
        private const UInt32 CBIT_BLOCK_RPQ_D4 = 0;
        private const UInt32 CBIT_BLOCK_IPQ_OFFSET = 15;
        private const UInt32 CBIT_BLOCK_IPQ_WIDTH = 1;
        private const UInt32 CBIT_BLOCK_IPQ_MASK = 32768;
        private const UInt32 CBIT_BLOCK_IPQ_D4 = 0;
        private const UInt32 CBIT_BLOCK_WPQ_OFFSET = 16;
        private const UInt32 CBIT_BLOCK_WPQ_WIDTH = 1;
        private const UInt32 CBIT_BLOCK_WPQ_MASK = 65536;
        private const UInt32 CBIT_BLOCK_WPQ_D4 = 0;
        private const UInt32 CBIT_DIS_ZQ_OFFSET = 17;
        private const UInt32 CBIT_DIS_ZQ_WIDTH = 1;
        private const UInt32 CBIT_DIS_ZQ_MASK = 131072;
        private const UInt32 CBIT_DIS_ZQ_D4 = 0;
        private const UInt32 CBIT_DIS_TT_OFFSET = 18;
        private const UInt32 CBIT_DIS_TT_WIDTH = 1;
        private const UInt32 CBIT_DIS_TT_MASK = 262144;
        private const UInt32 CBIT_DIS_TT_D4 = 0;
        private const UInt32 CBIT_DIS_OPP_REF_OFFSET = 19;
        private const UInt32 CBIT_DIS_OPP_REF_WIDTH = 1;
        private const UInt32 CBIT_DIS_OPP_REF_MASK = 524288;
        private const UInt32 CBIT_DIS_OPP_REF_D4 = 0;
        private const UInt32 CBIT_LONG_ZQ_OFFSET = 20;
        private const UInt32 CBIT_LONG_ZQ_WIDTH = 1;
        private const UInt32 CBIT_LONG_ZQ_MASK = 1048576;
        private const UInt32 CBIT_LONG_ZQ_D4 = 0;
        private const UInt32 CBIT_DIS_SRX_ZQ_OFFSET = 21;
        private const UInt32 CBIT_DIS_SRX_ZQ_WIDTH = 1;
        private const UInt32 CBIT_DIS_SRX_ZQ_MASK = 2097152;
        private const UInt32 CBIT_DIS_SRX_ZQ_D4 = 0;
        private const UInt32 CBIT_SERIALIZE_ZQ_OFFSET = 22;
        private const UInt32 CBIT_SERIALIZE_ZQ_WIDTH = 1;
        private const UInt32 CBIT_SERIALIZE_ZQ_MASK = 4194304;
        private const UInt32 CBIT_SERIALIZE_ZQ_D4 = 0;
        private const UInt32 CBIT_ZQ_FAST_EXEC_OFFSET = 23;
        private const UInt32 CBIT_ZQ_FAST_EXEC_WIDTH = 1;
        private const UInt32 CBIT_ZQ_FAST_EXEC_MASK = 8388608;
        private const UInt32 CBIT_ZQ_FAST_EXEC_D4 = 0;
        private const UInt32 CBIT_DIS_DRIVENOP_OFFSET = 24;
        private const UInt32 CBIT_DIS_DRIVENOP_WIDTH = 1;
        private const UInt32 CBIT_DIS_DRIVENOP_MASK = 16777216;
        private const UInt32 CBIT_DIS_DRIVENOP_D4 = 0;
        private const UInt32 CBIT_DIS_IDLE_PREEMPT_OFFSET = 25;
        private const UInt32 CBIT_DIS_IDLE_PREEMPT_WIDTH = 1;
        private const UInt32 CBIT_DIS_IDLE_PREEMPT_MASK = 33554432;
        private const UInt32 CBIT_DIS_IDLE_PREEMPT_D4 = 0;
        private const UInt32 CBIT_SPARE_OFFSET = 26;
        private const UInt32 CBIT_SPARE_WIDTH = 4;
        /// <summary>
        /// Four bits at offset 26: 0xF shifted by 26 gives 0x3C000000, which is 1006632960. The
        /// field ends at bit 29, just below the flag at bit 30.
        /// </summary>
        private const UInt32 CBIT_SPARE_MASK = 1006632960;
        private const UInt32 CBIT_SPARE_D4 = 0;
        private const UInt32 CBIT_DIS_5CYC_READ_GAP_OFFSET = 30;
        private const UInt32 CBIT_DIS_5CYC_READ_GAP_WIDTH = 1;
        private const UInt32 CBIT_DIS_5CYC_READ_GAP_MASK = 1073741824;
        private const UInt32 CBIT_DIS_5CYC_READ_GAP_D4 = 0;
        private const UInt32 CBIT_DIS_CLK_GATE_OFFSET = 31;
        private const UInt32 CBIT_DIS_CLK_GATE_WIDTH = 1;
        /// <summary>
        /// 2147483648 is 0x80000000, the top bit of the word. Like the other bit-31 masks in this
        /// class, it needs the unsigned type.
        /// </summary>
        private const UInt32 CBIT_DIS_CLK_GATE_MASK = 2147483648;
        private const UInt32 CBIT_DIS_CLK_GATE_D4 = 0;
        /// <summary>
        /// SCHED_SECOND_CBIT is word 11. Bits 0 to 9 are one-bit flags. ECHO_MASK takes the six
        /// bits from 10 to 15: 0x3F shifted by 10 gives 0xFC00, which is 64512.
        /// </summary>
        private const UInt32 SCHED_SECOND_CBIT = 11;
        private const UInt32 SECOND_DIS_SRX_MR4_OFFSET = 0;
        private const UInt32 SECOND_DIS_SRX_MR4_WIDTH = 1;
        private const UInt32 SECOND_DIS_SRX_MR4_MASK = 1;
        private const UInt32 SECOND_DIS_SRX_MR4_D4 = 0;
        private const UInt32 SECOND_DIS_CK_TRISTATE_OFFSET = 1;
        private const UInt32 SECOND_DIS_CK_TRISTATE_WIDTH = 1;
        private const UInt32 SECOND_DIS_CK_TRISTATE_MASK = 2;
        private const UInt32 SECOND_DIS_CK_TRISTATE_D4 = 0;
        private const UInt32 SECOND_DIS_BURST_REF_LIMIT_OFFSET = 2;
        private const UInt32 SECOND_DIS_BURST_REF_LIMIT_WIDTH = 1;
        private const UInt32 SECOND_DIS_BURST_REF_LIMIT_MASK = 4;
        private const UInt32 SECOND_DIS_BURST_REF_LIMIT_D4 = 1;
        private const UInt32 SECOND_DIS_BUS_RETAIN_OFFSET = 3;
        private const UInt32 SECOND_DIS_BUS_RETAIN_WIDTH = 1;
        private const UInt32 SECOND_DIS_BUS_RETAIN_MASK = 8;
        private const UInt32 SECOND_DIS_BUS_RETAIN_D4 = 0;
        private const UInt32 SECOND_DIS_ASYNC_ODT_OFFSET = 4;
        private const UInt32 SECOND_DIS_ASYNC_ODT_WIDTH = 1;
        private const UInt32 SECOND_DIS_ASYNC_ODT_MASK = 16;
        private const UInt32 SECOND_DIS_ASYNC_ODT_D4 = 0;
        private const UInt32 SECOND_DIS_SRX_RESET_OFFSET = 5;
        private const UInt32 SECOND_DIS_SRX_RESET_WIDTH = 1;
        private const UInt32 SECOND_DIS_SRX_RESET_MASK = 32;
        private const UInt32 SECOND_DIS_SRX_RESET_D4 = 0;
        private const UInt32 SECOND_DIS_TCWL5_2QCLK_ADD_OFFSET = 6;
        private const UInt32 SECOND_DIS_TCWL5_2QCLK_ADD_WIDTH = 1;
        private const UInt32 SECOND_DIS_TCWL5_2QCLK_ADD_MASK = 64;
        private const UInt32 SECOND_DIS_TCWL5_2QCLK_ADD_D4 = 0;
        private const UInt32 SECOND_DIS_SRX_MRS_MR4_OFFSET = 7;
        private const UInt32 SECOND_DIS_SRX_MRS_MR4_WIDTH = 1;
        private const UInt32 SECOND_DIS_SRX_MRS_MR4_MASK = 128;
        private const UInt32 SECOND_DIS_SRX_MRS_MR4_D4 = 0;
        private const UInt32 SECOND_DIS_OPP_REF_IDLE_DELAY_OFFSET = 8;
        private const UInt32 SECOND_DIS_OPP_REF_IDLE_DELAY_WIDTH = 1;
        private const UInt32 SECOND_DIS_OPP_REF_IDLE_DELAY_MASK = 256;
        private const UInt32 SECOND_DIS_OPP_REF_IDLE_DELAY_D4 = 0;
        private const UInt32 SECOND_DIS_IGNORE_1ST_TREFI_OFFSET = 9;
        private const UInt32 SECOND_DIS_IGNORE_1ST_TREFI_WIDTH = 1;
        private const UInt32 SECOND_DIS_IGNORE_1ST_TREFI_MASK = 512;
        private const UInt32 SECOND_DIS_IGNORE_1ST_TREFI_D4 = 0;
        private const UInt32 SECOND_ECHO_MASK_OFFSET = 10;
        private const UInt32 SECOND_ECHO_MASK_WIDTH = 6;
        private const UInt32 SECOND_ECHO_MASK_MASK = 64512;
        private const UInt32 SECOND_ECHO_MASK_D4 = 0;
        private const UInt32 SECOND_SPARE_OFFSET = 11;
        private const UInt32 SECOND_SPARE_WIDTH = 22;
        private const UInt32 SECOND_SPARE_MASK = 4294901760;
        private const UInt32 SECOND_SPARE_D4 = 0;
        /// <summary>
        /// DFT_MISC is word 12. Most of its fields are narrow; QUAL_DELAY, for example, is five
        /// bits at offset 10, so its mask is 0x1F shifted by 10, which is 0x7C00 (31744).
        /// </summary>
        private const UInt32 DFT_MISC = 12;
        private const UInt32 MISC_WDAR_OFFSET = 0;
        private const UInt32 MISC_WDAR_WIDTH = 1;
        private const UInt32 MISC_WDAR_MASK = 1;
        private const UInt32 MISC_WDAR_D4 = 0;
        private const UInt32 MISC_WDB_BLOCK_EN_OFFSET = 0;
        private const UInt32 MISC_WDB_BLOCK_EN_WIDTH = 1;
        private const UInt32 MISC_WDB_BLOCK_EN_MASK = 1;
        private const UInt32 MISC_WDB_BLOCK_EN_D4 = 0;
        private const UInt32 MISC_FORCE_RCV_OFFSET = 4;
        private const UInt32 MISC_FORCE_RCV_WIDTH = 1;
        private const UInt32 MISC_FORCE_RCV_MASK = 16;
        private const UInt32 MISC_FORCE_RCV_D4 = 0;
        private const UInt32 MISC_DDR_QUAL_OFFSET = 8;
        private const UInt32 MISC_DDR_QUAL_WIDTH = 2;
        private const UInt32 MISC_DDR_QUAL_MASK = 768;
        private const UInt32 MISC_DDR_QUAL_D4 = 0;
        private const UInt32 MISC_QUAL_DELAY_OFFSET = 10;
        private const UInt32 MISC_QUAL_DELAY_WIDTH = 5;
        private const UInt32 MISC_QUAL_DELAY_MASK = 31744;
        private const UInt32 MISC_QUAL_DELAY_D4 = 0;
        private const UInt32 MISC_QUAL_LENGTH_OFFSET = 15;
        private const UInt32 MISC_QUAL_LENGTH_WIDTH = 2;
        private const UInt32 MISC_QUAL_LENGTH_MASK = 98304;
        private const UInt32 MISC_QUAL_LENGTH_D4 = 0;
        private const UInt32 MISC_DFT_BLOCK_ENABLE_OFFSET = 17;
        private const UInt32 MISC_DFT_BLOCK_ENABLE_WIDTH = 1;
        private const UInt32 MISC_DFT_BLOCK_ENABLE_MASK = 131072;
        private const UInt32 MISC_DFT_BLOCK_ENABLE_D4 = 0;
        private const UInt32 MISC_STRETCH_MOD_OFFSET = 24;
        private const UInt32 MISC_STRETCH_MOD_WIDTH = 2;
        private const UInt32 MISC_STRETCH_MOD_MASK = 50331648;
        private const UInt32 MISC_STRETCH_MOD_D4 = 0;
        private const UInt32 MISC_STF_OFFSET = 26;
        private const UInt32 MISC_STF_WIDTH = 3;
        private const UInt32 MISC_STF_MASK = 469762048;
        private const UInt32 MISC_STF_D4 = 0;
        /// <summary>
        /// SC_PR_CNT_CONFIG is word 14 and holds two ten-bit fields, at bits 0 and 16. The SA mask
        /// is 0x3FF shifted by 16, which is 0x3FF0000 (67043328). The _D4 values of 64 and 256 are
        /// both below 1024, so they fit.
        /// </summary>
        private const UInt32 SC_PR_CNT_CONFIG = 14;
        private const UInt32 CONFIG_RING_OFFSET = 0;
        private const UInt32 CONFIG_RING_WIDTH = 10;
        private const UInt32 CONFIG_RING_MASK = 1023;
        private const UInt32 CONFIG_RING_D4 = 64;
        private const UInt32 CONFIG_SA_OFFSET = 16;
        private const UInt32 CONFIG_SA_WIDTH = 10;
        private const UInt32 CONFIG_SA_MASK = 67043328;
        private const UInt32 CONFIG_SA_D4 = 256;
        /// <summary>
        /// SC_PCIT is word 15 and holds two byte-wide fields, at bits 0 and 16. Their masks are
        /// 0xFF and 0xFF0000 (16711680).
        /// </summary>
        private const UInt32 SC_PCIT = 15;
        private const UInt32 PCIT_PCIT_OFFSET = 0;
        private const UInt32 PCIT_PCIT_WIDTH = 8;
        private const UInt32 PCIT_PCIT_MASK = 255;
        private const UInt32 PCIT_PCIT_D4 = 64;
        private const UInt32 PCIT_PCIT_GT_OFFSET = 16;
        private const UInt32 PCIT_PCIT_GT_WIDTH = 8;
        private const UInt32 PCIT_PCIT_GT_MASK = 16711680;
        private const UInt32 PCIT_PCIT_GT_D4 = 0;
        private const UInt32 PM_PDWN_CONFIG = 16;
        private const UInt32 CONFIG_PDWN_IDLE_COUNTER_OFFSET = 0;
        private const UInt32 CONFIG_PDWN_IDLE_COUNTER_WIDTH = 12;
        private const UInt32 CONFIG_PDWN_IDLE_COUNTER_MASK = 4095;
        private const UInt32 CONFIG_PDWN_IDLE_COUNTER_D4 = 0;
        private const UInt32 CONFIG_APD_OFFSET = 12;
        private const UInt32 CONFIG_APD_WIDTH = 1;
        private const UInt32 CONFIG_APD_MASK = 4096;
        private const UInt32 CONFIG_APD_D4 = 0;
        private const UInt32 CONFIG_PPD_OFFSET = 13;
        private const UInt32 CONFIG_PPD_WIDTH = 1;
        private const UInt32 CONFIG_PPD_MASK = 131072;
        private const UInt32 CONFIG_PPD_D4 = 0;
        private const UInt32 CONFIG_SLOW_EXIT_OFFSET = 14;
        private const UInt32 CONFIG_SLOW_EXIT_WIDTH = 1;
        private const UInt32 CONFIG_SLOW_EXIT_MASK = 262144;
        private const UInt32 CONFIG_SLOW_EXIT_D4 = 0;
        private const UInt32 CONFIG_GLOBAL_PD_OFFSET = 15;
        private const UInt32 CONFIG_GLOBAL_PD_WIDTH = 1;
        private const UInt32 CONFIG_GLOBAL_PD_MASK = 524288;
        private const UInt32 CONFIG_GLOBAL_PD_D4 = 0;
        private const UInt32 CONFIG_TT_IDLE_COUNTER_OFFSET = 16;
        private const UInt32 CONFIG_TT_IDLE_COUNTER_WIDTH = 8;
        private const UInt32 CONFIG_TT_IDLE_COUNTER_MASK = 16711680;
        private const UInt32 CONFIG_TT_IDLE_COUNTER_D4 = 0;
        private const UInt32 CONFIG_DIS_CKE_TT_OFFSET = 24;
        private const UInt32 CONFIG_DIS_CKE_TT_WIDTH = 1;
        private const UInt32 CONFIG_DIS_CKE_TT_MASK = 16777216;
        private const UInt32 CONFIG_DIS_CKE_TT_D4 = 0;
        /// <summary>
        /// WMM_READ_CONFIG is word 17. Bits 0 to 2 are flags. MAX_RPQ_CAS is four bits at offset 3,
        /// so its mask is 0xF shifted by 3, which is 0x78 (120). Its _D4 value of 8 would be stored
        /// as 0x40.
        /// </summary>
        private const UInt32 WMM_READ_CONFIG = 17;
        private const UInt32 WMM_DIS_OPP_RD_OFFSET = 0;
        private const UInt32 WMM_DIS_OPP_RD_WIDTH = 1;
        private const UInt32 WMM_DIS_OPP_RD_MASK = 1;
        private const UInt32 WMM_DIS_OPP_RD_D4 = 0;
        private const UInt32 WMM_ACT_ENABLE_OFFSET = 1;
        private const UInt32 WMM_ACT_ENABLE_WIDTH = 1;
        private const UInt32 WMM_ACT_ENABLE_MASK = 2;
        private const UInt32 WMM_ACT_ENABLE_D4 = 1;
        private const UInt32 WMM_PRE_ENABLE_OFFSET = 2;
        private const UInt32 WMM_PRE_ENABLE_WIDTH = 1;
        private const UInt32 WMM_PRE_ENABLE_MASK = 4;
        private const UInt32 WMM_PRE_ENABLE_D4 = 1;
        private const UInt32 WMM_MAX_RPQ_CAS_OFFSET = 3;
        private const UInt32 WMM_MAX_RPQ_CAS_WIDTH = 4;
        private const UInt32 WMM_MAX_RPQ_CAS_MASK = 120;
        private const UInt32 WMM_MAX_RPQ_CAS_D4 = 8;
        /// <summary>
        /// The queue-disable words 21, 22, 24 and 25 each hold one wide field that starts at bit 0.
        /// RPQ covers 22 bits (0x3FFFFF), IPQ covers 10 bits (0x3FF), and WPQ and WPQ1 cover the
        /// whole word (0xFFFFFFFF).
        /// </summary>
        private const UInt32 QUEUE_ENTRY_DISABLE_RPQ = 21;
        private const UInt32 RPQ_DISABLE_OFFSET = 0;
        private const UInt32 RPQ_DISABLE_WIDTH = 22;
        private const UInt32 RPQ_DISABLE_MASK = 4194303;
        private const UInt32 RPQ_DISABLE_D4 = 0;
        private const UInt32 QUEUE_ENTRY_DISABLE_IPQ = 22;
        private const UInt32 IPQ_DISABLE_OFFSET = 0;
        private const UInt32 IPQ_DISABLE_WIDTH = 10;
        private const UInt32 IPQ_DISABLE_MASK = 1023;
        private const UInt32 IPQ_DISABLE_D4 = 0;
        private const UInt32 QUEUE_ENTRY_DISABLE_WPQ = 24;
        private const UInt32 WPQ_DISABLE_OFFSET = 0;
        private const UInt32 WPQ_DISABLE_WIDTH = 32;
        private const UInt32 WPQ_DISABLE_MASK = 4294967295;
        private const UInt32 WPQ_DISABLE_D4 = 0;
        private const UInt32 QUEUE_ENTRY_DISABLE_WPQ1 = 25;
        private const UInt32 WPQ1_DISABLE_OFFSET = 0;
        private const UInt32 WPQ1_DISABLE_WIDTH = 32;
        private const UInt32 WPQ1_DISABLE_MASK = 4294967295;
        private const UInt32 WPQ1_DISABLE_D4 = 0;
        /// <summary>
        /// ODT is word 28, at byte offset 0x70. RetrieveTimingTable reads CL from it as
        /// lpTiming[28], and UpdateTimingTable writes CL at channel address plus 0x70. Its fields
        /// are three-bit fields at 0, 4, 8 and 12, followed by three five-bit fields at 16, 21 and
        /// 26.
        /// </summary>
        private const UInt32 ODT = 28;
        private const UInt32 ODT_READ_OFFSET = 0;
        private const UInt32 ODT_READ_WIDTH = 3;
        private const UInt32 ODT_READ_MASK = 7;
        private const UInt32 ODT_READ_D4 = 0;
        private const UInt32 ODT_READ_DELAY_OFFSET = 4;
        private const UInt32 ODT_READ_DELAY_WIDTH = 3;
        private const UInt32 ODT_READ_DELAY_MASK = 112;
        private const UInt32 ODT_READ_DELAY_D4 = 0;
        private const UInt32 ODT_WRITE_DURATION_OFFSET = 8;
        private const UInt32 ODT_WRITE_DURATION_WIDTH = 3;
        private const UInt32 ODT_WRITE_DURATION_MASK = 1792;
        private const UInt32 ODT_WRITE_DURATION_D4 = 0;
        private const UInt32 ODT_WRITE_DELAY_OFFSET = 12;
        private const UInt32 ODT_WRITE_DELAY_WIDTH = 3;
        private const UInt32 ODT_WRITE_DELAY_MASK = 28672;
        private const UInt32 ODT_WRITE_DELAY_D4 = 0;
        private const UInt32 ODT_TCL_OFFSET = 16;
        private const UInt32 ODT_TCL_WIDTH = 5;
        /// <summary>
        /// Five bits at offset 16: 0x1F shifted by 16 gives 0x1F0000, which is 2031616. A CL of 16
        /// is therefore stored as 0x100000. The largest value the field can hold is 31, the same
        /// MaximumValue that RetrieveTimingTable gives CL. TCWL starts right above this field at
        /// bit 21.
        /// </summary>
        private const UInt32 ODT_TCL_MASK = 2031616;
        private const UInt32 ODT_TCL_D4 = 5;
        private const UInt32 ODT_TCWL_OFFSET = 21;
        private const UInt32 ODT_TCWL_WIDTH = 5;
        /// <summary>
        /// Five bits at offset 21: 0x1F shifted by 21 gives 0x3E00000, which is 65011712. The field
        /// covers bits 21 to 25, directly next to the CL field.
        /// </summary>
        private const UInt32 ODT_TCWL_MASK = 65011712;
        private const UInt32 ODT_TCWL_D4 = 6;
        private const UInt32 ODT_TAONPD_OFFSET = 26;
        private const UInt32 ODT_TAONPD_WIDTH = 5;
        private const UInt32 ODT_TAONPD_MASK = 2080374784;
        private const UInt32 ODT_TAONPD_D4 = 4;
        private const UInt32 ODT_ALWAYS_RANK0_OFFSET = 31;
        private const UInt32 ODT_ALWAYS_RANK0_WIDTH = 0;
        private const UInt32 ODT_ALWAYS_RANK0_MASK = 2147483648;
        private const UInt32 ODT_ALWAYS_RANK0_D4 = 0;
        /// <summary>
        /// MCSCHEDS_SPARE is word 30. It holds a six-bit spare field, then a counter and
        /// disable-bit pair for CMD delay (bits 6 to 10) and a second pair for CKE delay (bits 11
        /// to 15). A sixteen-bit field takes the top half of the word.
        /// </summary>
        private const UInt32 MCSCHEDS_SPARE = 30;
        private const UInt32 SPARE_SPARE_RW_OFFSET = 0;
        private const UInt32 SPARE_SPARE_RW_WIDTH = 6;
        private const UInt32 SPARE_SPARE_RW_MASK = 63;
        private const UInt32 SPARE_SPARE_RW_D4 = 0;
        private const UInt32 SPARE_CMD_DELAY_COUNTER_OFFSET = 6;
        private const UInt32 SPARE_CMD_DELAY_COUNTER_WIDTH = 4;
        private const UInt32 SPARE_CMD_DELAY_COUNTER_MASK = 960;
        private const UInt32 SPARE_CMD_DELAY_COUNTER_D4 = 8;
        private const UInt32 SPARE_CMD_DELAY_DISABLE_OFFSET = 10;
        private const UInt32 SPARE_CMD_DELAY_DISABLE_WIDTH = 1;
        private const UInt32 SPARE_CMD_DELAY_DISABLE_MASK = 1024;
        private const UInt32 SPARE_CMD_DELAY_DISABLE_D4 = 1;
        private const UInt32 SPARE_CKE_DELAY_COUNTER_OFFSET = 11;
        private const UInt32 SPARE_CKE_DELAY_COUNTER_WIDTH = 4;
        /// <summary>
        /// Four bits at offset 11: 0xF shifted by 11 gives 0x7800, which is 30720. Its _D4 value of
        /// 8 matches the CMD delay counter above it.
        /// </summary>
        private const UInt32 SPARE_CKE_DELAY_COUNTER_MASK = 30720;
        private const UInt32 SPARE_CKE_DELAY_COUNTER_D4 = 8;
        private const UInt32 SPARE_CKE_DELAY_DISABLE_OFFSET = 15;
        private const UInt32 SPARE_CKE_DELAY_DISABLE_WIDTH = 1;
        private const UInt32 SPARE_CKE_DELAY_DISABLE_MASK = 32768;
        private const UInt32 SPARE_CKE_DELAY_DISABLE_D4 = 1;
        private const UInt32 SPARE_SPARE_RW_V_OFFSET = 16;
        private const UInt32 SPARE_SPARE_RW_V_WIDTH = 16;
        private const UInt32 SPARE_SPARE_RW_V_MASK = 4294901760;
        private const UInt32 SPARE_SPARE_RW_V_D4 = 0;
        /// <summary>
        /// MC_MISR is word 31. Bits 0 to 7 are single-bit mode flags, and CR_RD_DATA is a
        /// sixteen-bit field in bits 16 to 31 (0xFFFF0000).
        /// </summary>
        private const UInt32 MC_MISR = 31;
        private const UInt32 MISR_SHIFT_16_OFFSET = 0;
        private const UInt32 MISR_SHIFT_16_WIDTH = 1;
        private const UInt32 MISR_SHIFT_16_MASK = 1;
        private const UInt32 MISR_SHIFT_16_D4 = 0;
        private const UInt32 MISR_CLKEN_PLUSE_MODE_OFFSET = 1;
        private const UInt32 MISR_CLKEN_PLUSE_MODE_WIDTH = 1;
        private const UInt32 MISR_CLKEN_PLUSE_MODE_MASK = 2;
        private const UInt32 MISR_CLKEN_PLUSE_MODE_D4 = 0;
        private const UInt32 MISR_REG_CLKEN_MODE_OFFSET = 2;
        private const UInt32 MISR_REG_CLKEN_MODE_WIDTH = 1;
        private const UInt32 MISR_REG_CLKEN_MODE_MASK = 4;
        private const UInt32 MISR_REG_CLKEN_MODE_D4 = 0;
        private const UInt32 MISR_REG_CLKEN_OFFSET = 3;
        private const UInt32 MISR_REG_CLKEN_WIDTH = 1;
        private const UInt32 MISR_REG_CLKEN_MASK = 8;
        private const UInt32 MISR_REG_CLKEN_D4 = 0;
        private const UInt32 MISR_FEEDBACK_EN_OFFSET = 4;
        private const UInt32 MISR_FEEDBACK_EN_WIDTH = 1;
        private const UInt32 MISR_FEEDBACK_EN_MASK = 16;
        private const UInt32 MISR_FEEDBACK_EN_D4 = 0;
        private const UInt32 MISR_EVENT_MODE_OFFSET = 5;
        private const UInt32 MISR_EVENT_MODE_WIDTH = 1;
        private const UInt32 MISR_EVENT_MODE_MASK = 32;
        private const UInt32 MISR_EVENT_MODE_D4 = 0;
        private const UInt32 MISR_LFSR_RESET_OFFSET = 6;
        private const UInt32 MISR_LFSR_RESET_WIDTH = 1;
        private const UInt32 MISR_LFSR_RESET_MASK = 64;
        private const UInt32 MISR_LFSR_RESET_D4 = 0;
        private const UInt32 MISR_SDO_EN_OFFSET = 7;
        private const UInt32 MISR_SDO_EN_WIDTH = 1;
        private const UInt32 MISR_SDO_EN_MASK = 128;
        private const UInt32 MISR_SDO_EN_D4 = 0;
        private const UInt32 MISR_CR_RD_DATA_OFFSET = 16;
        private const UInt32 MISR_CR_RD_DATA_WIDTH = 16;
        private const UInt32 MISR_CR_RD_DATA_MASK = 4294901760;
        private const UInt32 MISR_CR_RD_DATA_D4 = 0;
        /// <summary>
        /// SC_ODT_MATRIX is word 32 and holds eight four-bit fields. The read matrix for ranks 0 to
        /// 3 fills the low half of the word, and the write matrix for the same ranks fills the high
        /// half. For example, write rank 3 uses 0xF shifted by 28, which is 0xF0000000.
        /// </summary>
        private const UInt32 SC_ODT_MATRIX = 32;
        private const UInt32 MATRIX_READ_RANK_0_OFFSET = 0;
        private const UInt32 MATRIX_READ_RANK_0_WIDTH = 4;
        private const UInt32 MATRIX_READ_RANK_0_MASK = 15;
        private const UInt32 MATRIX_READ_RANK_0_D4 = 0;
        private const UInt32 MATRIX_READ_RANK_1_OFFSET = 4;
        private const UInt32 MATRIX_READ_RANK_1_WIDTH = 4;
        private const UInt32 MATRIX_READ_RANK_1_MASK = 240;
        private const UInt32 MATRIX_READ_RANK_1_D4 = 0;
        private const UInt32 MATRIX_READ_RANK_2_OFFSET = 8;
        private const UInt32 MATRIX_READ_RANK_2_WIDTH = 4;
        private const UInt32 MATRIX_READ_RANK_2_MASK = 3840;
        private const UInt32 MATRIX_READ_RANK_2_D4 = 0;
        private const UInt32 MATRIX_READ_RANK_3_OFFSET = 12;
        private const UInt32 MATRIX_READ_RANK_3_WIDTH = 4;
        private const UInt32 MATRIX_READ_RANK_3_MASK = 61440;
        private const UInt32 MATRIX_READ_RANK_3_D4 = 0;
        private const UInt32 MATRIX_WRITE_RANK_0_OFFSET = 16;
        private const UInt32 MATRIX_WRITE_RANK_0_WIDTH = 4;
        private const UInt32 MATRIX_WRITE_RANK_0_MASK = 983040;
        private const UInt32 MATRIX_WRITE_RANK_0_D4 = 0;
        private const UInt32 MATRIX_WRITE_RANK_1_OFFSET = 20;
        private const UInt32 MATRIX_WRITE_RANK_1_WIDTH = 4;
        private const UInt32 MATRIX_WRITE_RANK_1_MASK = 15728640;
        private const UInt32 MATRIX_WRITE_RANK_1_D4 = 0;
        private const UInt32 MATRIX_WRITE_RANK_2_OFFSET = 24;
        private const UInt32 MATRIX_WRITE_RANK_2_WIDTH = 4;
        private const UInt32 MATRIX_WRITE_RANK_2_MASK = 251658240;
        private const UInt32 MATRIX_WRITE_RANK_2_D4 = 0;
        private const UInt32 MATRIX_WRITE_RANK_3_OFFSET = 28;
        private const UInt32 MATRIX_WRITE_RANK_3_WIDTH = 4;
        private const UInt32 MATRIX_WRITE_RANK_3_MASK = 4026531840;
        private const UInt32 MATRIX_WRITE_RANK_3_D4 = 0;
        /// <summary>
        /// DFT_BLOCK is word 33 and splits into two sixteen-bit halves, with the masks 0xFFFF and
        /// 0xFFFF0000.
        /// </summary>
        private const UInt32 DFT_BLOCK = 33;
        private const UInt32 BLOCK_DFT_BLOCK_CYDES_OFFSET = 0;
        private const UInt32 BLOCK_DFT_BLOCK_CYDES_WIDTH = 16;
        private const UInt32 BLOCK_DFT_BLOCK_CYDES_MASK = 65535;
        private const UInt32 BLOCK_DFT_BLOCK_CYDES_D4 = 0;
        private const UInt32 BLOCK_DFT_NONBLOCK_CYDES_OFFSET = 16;
        private const UInt32 BLOCK_DFT_NONBLOCK_CYDES_WIDTH = 16;
        private const UInt32 BLOCK_DFT_NONBLOCK_CYDES_MASK = 4294901760;
        private const UInt32 BLOCK_DFT_NONBLOCK_CYDES_D4 = 0;
        /// <summary>
        /// REUT_CH_MISC_CKE_CTRL is word 100. It has a four-bit override at bits 0 to 3 with a _D4
        /// value of 15 (all four bits set), a flag at bit 8, and a four-bit ON field at bits 16 to
        /// 19 (0xF0000).
        /// </summary>
        private const UInt32 REUT_CH_MISC_CKE_CTRL = 100;
        private const UInt32 CKE_CKE_OVERRIDE_OFFSET = 0;
        private const UInt32 CKE_CKE_OVERRIDE_WIDTH = 4;
        private const UInt32 CKE_CKE_OVERRIDE_MASK = 15;
        private const UInt32 CKE_CKE_OVERRIDE_D4 = 15;
        private const UInt32 CKE_CKE_EN_START_TEST_SYNC_OFFSET = 8;
        private const UInt32 CKE_CKE_EN_START_TEST_SYNC_WIDTH = 1;
        private const UInt32 CKE_CKE_EN_START_TEST_SYNC_MASK = 256;
        private const UInt32 CKE_CKE_EN_START_TEST_SYNC_D4 = 0;
        private const UInt32 CKE_CKE_ON_OFFSET = 16;
        private const UInt32 CKE_CKE_ON_WIDTH = 4;
        private const UInt32 CKE_CKE_ON_MASK = 983040;
        private const UInt32 CKE_CKE_ON_D4 = 0;
        /// <summary>
        /// REUT_CH_MISC_ODT_CTRL is word 101 and uses the same layout as the CKE control word: a
        /// four-bit override, a four-bit ON field at 16, and a separate flag at bit 31.
        /// </summary>
        private const UInt32 REUT_CH_MISC_ODT_CTRL = 101;
        private const UInt32 ODT_ODT_OVERRIDE_OFFSET = 0;
        private const UInt32 ODT_ODT_OVERRIDE_WIDTH = 4;
        private const UInt32 ODT_ODT_OVERRIDE_MASK = 15;
        private const UInt32 ODT_ODT_OVERRIDE_D4 = 15;
        private const UInt32 ODT_ODT_ON_OFFSET = 16;
        private const UInt32 ODT_ODT_ON_WIDTH = 4;
        private const UInt32 ODT_ODT_ON_MASK = 983040;
        private const UInt32 ODT_ODT_ON_D4 = 0;
        private const UInt32 ODT_MPR_TRAIN_ODT_ON_OFFSET = 31;
        private const UInt32 ODT_MPR_TRAIN_ODT_ON_WIDTH = 1;
        private const UInt32 ODT_MPR_TRAIN_ODT_ON_MASK = 2147483648;
        private const UInt32 ODT_MPR_TRAIN_ODT_ON_D4 = 0;
        /// <summary>
        /// REUT_CH_PAT_CADB_CTRL is word 102. It starts with two flags, followed by two four-bit
        /// command fields at 2 and 6 (masks 0x3C and 0x3C0), a four-bit lane field at 10 (0x3C00),
        /// three two-bit select fields at 14, 16 and 18, and two four-bit seed fields at 20 and 24.
        /// </summary>
        private const UInt32 REUT_CH_PAT_CADB_CTRL = 102;
        private const UInt32 CADB_ENABLE_CADB_ON_DESELECT_OFFSET = 0;
        private const UInt32 CADB_ENABLE_CADB_ON_DESELECT_WIDTH = 1;
        private const UInt32 CADB_ENABLE_CADB_ON_DESELECT_MASK = 1;
        private const UInt32 CADB_ENABLE_CADB_ON_DESELECT_D4 = 0;
        private const UInt32 CADB_ENABLE_CADB_ALWAYS_ON_OFFSET = 1;
        private const UInt32 CADB_ENABLE_CADB_ALWAYS_ON_WIDTH = 1;
        private const UInt32 CADB_ENABLE_CADB_ALWAYS_ON_MASK = 2;
        private const UInt32 CADB_ENABLE_CADB_ALWAYS_ON_D4 = 0;
        private const UInt32 CADB_CMD_DESELECT_START_OFFSET = 2;
        private const UInt32 CADB_CMD_DESELECT_START_WIDTH = 4;
        private const UInt32 CADB_CMD_DESELECT_START_MASK = 60;
        private const UInt32 CADB_CMD_DESELECT_START_D4 = 0;
        private const UInt32 CADB_CMD_DESELECT_STOP_OFFSET = 6;
        private const UInt32 CADB_CMD_DESELECT_STOP_WIDTH = 4;
        private const UInt32 CADB_CMD_DESELECT_STOP_MASK = 960;
        private const UInt32 CADB_CMD_DESELECT_STOP_D4 = 0;
        private const UInt32 CADB_LANE_DESELECT_ENABLE_OFFSET = 10;
        private const UInt32 CADB_LANE_DESELECT_ENABLE_WIDTH = 4;
        private const UInt32 CADB_LANE_DESELECT_ENABLE_MASK = 15360;
        private const UInt32 CADB_LANE_DESELECT_ENABLE_D4 = 0;
        private const UInt32 CADB_CAS_SELECT_ENABLE_OFFSET = 14;
        private const UInt32 CADB_CAS_SELECT_ENABLE_WIDTH = 2;
        private const UInt32 CADB_CAS_SELECT_ENABLE_MASK = 49152;
        private const UInt32 CADB_CAS_SELECT_ENABLE_D4 = 0;
        private const UInt32 CADB_ACT_SELECT_ENABLE_OFFSET = 16;
        private const UInt32 CADB_ACT_SELECT_ENABLE_WIDTH = 2;
        private const UInt32 CADB_ACT_SELECT_ENABLE_MASK = 196608;
        private const UInt32 CADB_ACT_SELECT_ENABLE_D4 = 0;
        private const UInt32 CADB_PRE_SELECT_ENABLE_OFFSET = 18;
        private const UInt32 CADB_PRE_SELECT_ENABLE_WIDTH = 2;
        private const UInt32 CADB_PRE_SELECT_ENABLE_MASK = 786432;
        private const UInt32 CADB_PRE_SELECT_ENABLE_D4 = 0;
        private const UInt32 CADB_SAVE_CURRENT_SEED_OFFSET = 20;
        private const UInt32 CADB_SAVE_CURRENT_SEED_WIDTH = 4;
        private const UInt32 CADB_SAVE_CURRENT_SEED_MASK = 15728640;
        private const UInt32 CADB_SAVE_CURRENT_SEED_D4 = 0;
        private const UInt32 CADB_RELOAD_STARTING_SEED_OFFSET = 24;
        private const UInt32 CADB_RELOAD_STARTING_SEED_WIDTH = 4;
        private const UInt32 CADB_RELOAD_STARTING_SEED_MASK = 251658240;
        private const UInt32 CADB_RELOAD_STARTING_SEED_D4 = 0;
        /// <summary>
        /// REUT_CH_PAT_CADB_PROG is word 114. The address field is seventeen bits wide, so its mask
        /// is (1 &lt;&lt; 17) - 1 = 0x1FFFF, which is 131071. The four-bit bank field sits at bits
        /// 24 to 27.
        /// </summary>
        private const UInt32 REUT_CH_PAT_CADB_PROG = 114;
        private const UInt32 PROG_CADB_DATA_ADDRESS_OFFSET = 0;
        private const UInt32 PROG_CADB_DATA_ADDRESS_WIDTH = 17;
        private const UInt32 PROG_CADB_DATA_ADDRESS_MASK = 131071;
        private const UInt32 PROG_CADB_DATA_ADDRESS_D4 = 0;
        private const UInt32 PROG_CADB_DATA_BANK_OFFSET = 24;
        private const UInt32 PROG_CADB_DATA_BANK_WIDTH = 4;
        private const UInt32 PROG_CADB_DATA_BANK_MASK = 251658240;
        private const UInt32 PROG_CADB_DATA_BANK_D4 = 0;
        /// <summary>
        /// REUT_CH_PAT_CADB_PROG1 is word 115. It holds four four-bit fields at 0, 8, 16 and 24,
        /// plus a parity-invert flag at bit 31.
        /// </summary>
        private const UInt32 REUT_CH_PAT_CADB_PROG1 = 115;
        private const UInt32 PROG1_CADB_DATA_CS_OFFSET = 0;
        private const UInt32 PROG1_CADB_DATA_CS_WIDTH = 4;
        private const UInt32 PROG1_CADB_DATA_CS_MASK = 15;
        private const UInt32 PROG1_CADB_DATA_CS_D4 = 0;
        private const UInt32 PROG1_CADB_DATA_CONTROL_OFFSET = 8;
        private const UInt32 PROG1_CADB_DATA_CONTROL_WIDTH = 4;
        private const UInt32 PROG1_CADB_DATA_CONTROL_MASK = 3840;
        private const UInt32 PROG1_CADB_DATA_CONTROL_D4 = 0;
        private const UInt32 PROG1_CADB_DATA_ODT_OFFSET = 16;
        private const UInt32 PROG1_CADB_DATA_ODT_WIDTH = 4;
        private const UInt32 PROG1_CADB_DATA_ODT_MASK = 983040;
        private const UInt32 PROG1_CADB_DATA_ODT_D4 = 0;
        private const UInt32 PROG1_CADB_DATA_CKE_OFFSET = 24;
        private const UInt32 PROG1_CADB_DATA_CKE_WIDTH = 4;
        private const UInt32 PROG1_CADB_DATA_CKE_MASK = 251658240;
        private const UInt32 PROG1_CADB_DATA_CKE_D4 = 0;
        private const UInt32 PROG1_CADB_DATA_PARITY_INV_OFFSET = 31;
        private const UInt32 PROG1_CADB_DATA_PARITY_INV_WIDTH = 1;
        private const UInt32 PROG1_CADB_DATA_PARITY_INV_MASK = 2147483648;
        private const UInt32 PROG1_CADB_DATA_PARITY_INV_D4 = 0;
        /// <summary>
        /// REUT_CH_PAT_CL_CONTROL is word 128. It holds a six-bit rate, a scale flag at bit 6, and
        /// two six-bit pointers at 8 and 16 (0x3F00 and 0x3F0000).
        /// </summary>
        private const UInt32 REUT_CH_PAT_CL_CONTROL = 128;
        private const UInt32 CONTROL_WDB_INCREMENT_RATE_OFFSET = 0;
        private const UInt32 CONTROL_WDB_INCREMENT_RATE_WIDTH = 6;
        private const UInt32 CONTROL_WDB_INCREMENT_RATE_MASK = 63;
        private const UInt32 CONTROL_WDB_INCREMENT_RATE_D4 = 0;
        private const UInt32 CONTROL_WDB_INCREMENT_SCALE_OFFSET = 6;
        private const UInt32 CONTROL_WDB_INCREMENT_SCALE_WIDTH = 1;
        private const UInt32 CONTROL_WDB_INCREMENT_SCALE_MASK = 64;
        private const UInt32 CONTROL_WDB_INCREMENT_SCALE_D4 = 0;
        private const UInt32 CONTROL_WDB_START_POINTER_OFFSET = 8;
        private const UInt32 CONTROL_WDB_START_POINTER_WIDTH = 6;
        private const UInt32 CONTROL_WDB_START_POINTER_MASK = 16128;
        private const UInt32 CONTROL_WDB_START_POINTER_D4 = 0;
        private const UInt32 CONTROL_WDB_END_POINTER_OFFSET = 16;
        private const UInt32 CONTROL_WDB_END_POINTER_WIDTH = 6;
        private const UInt32 CONTROL_WDB_END_POINTER_MASK = 4128768;
        private const UInt32 CONTROL_WDB_END_POINTER_D4 = 0;
        private const UInt32 REUT_CH_MISC_REFRESH_CONTROL = 129;
        private const UInt32 MISC_REFRESH_RANK_MASK_OFFSET = 0;
        private const UInt32 MISC_REFRESH_RANK_MASK_WIDTH = 4;
        private const UInt32 MISC_REFRESH_RANK_MASK_MASK = 15;
        private const UInt32 MISC_REFRESH_RANK_MASK_D4 = 0;
        private const UInt32 MISC_REFZQ_EN_START_TEST_SYNC_OFFSET = 8;
        private const UInt32 MISC_REFZQ_EN_START_TEST_SYNC_WIDTH = 1;
        private const UInt32 MISC_REFZQ_EN_START_TEST_SYNC_MASK = 65536;
        private const UInt32 MISC_REFZQ_EN_START_TEST_SYNC_D4 = 0;
        private const UInt32 MISC_PANIC_REFRESH_ONLY_OFFSET = 31;
        private const UInt32 MISC_PANIC_REFRESH_ONLY_WIDTH = 1;
        private const UInt32 MISC_PANIC_REFRESH_ONLY_MASK = 2147483648;
        private const UInt32 MISC_PANIC_REFRESH_ONLY_D4 = 0;
        private const UInt32 REUT_CH_MISC_ZQ_CONTROL = 130;
        private const UInt32 ZQ_ZQ_RANK_MASK_OFFSET = 0;
        private const UInt32 ZQ_ZQ_RANK_MASK_WIDTH = 4;
        private const UInt32 ZQ_ZQ_RANK_MASK_MASK = 15;
        private const UInt32 ZQ_ZQ_RANK_MASK_D4 = 0;
        private const UInt32 ZQ_ALWAYS_DO_ZQ_OFFSET = 49;
        private const UInt32 ZQ_ALWAYS_DO_ZQ_WIDTH = 1;
        private const UInt32 ZQ_ALWAYS_DO_ZQ_MASK = 2147483648;
        private const UInt32 ZQ_ALWAYS_DO_ZQ_D4 = 0;
        /// <summary>
        /// TC_RFP is word 142. It holds an eight-bit field, two four-bit watermarks at 8 and 12,
        /// and a seven-bit field at 25. That last field's mask is 0x7F shifted by 25, which is
        /// 0xFE000000 (4261412864).
        /// </summary>
        private const UInt32 TC_RFP = 142;
        private const UInt32 RFP_OREF_RI_OFFSET = 0;
        private const UInt32 RFP_OREF_RI_WIDTH = 8;
        private const UInt32 RFP_OREF_RI_MASK = 255;
        private const UInt32 RFP_OREF_RI_D4 = 15;
        private const UInt32 RFP_REFRESH_HP_WM_OFFSET = 8;
        private const UInt32 RFP_REFRESH_HP_WM_WIDTH = 4;
        private const UInt32 RFP_REFRESH_HP_WM_MASK = 3840;
        private const UInt32 RFP_REFRESH_HP_WM_D4 = 8;
        private const UInt32 RFP_REFRESH_PANIC_WM_OFFSET = 12;
        private const UInt32 RFP_REFRESH_PANIC_WM_WIDTH = 4;
        private const UInt32 RFP_REFRESH_PANIC_WM_MASK = 61440;
        private const UInt32 RFP_REFRESH_PANIC_WM_D4 = 9;
        private const UInt32 RFP_TREFIX9_OFFSET = 25;
        private const UInt32 RFP_TREFIX9_WIDTH = 7;
        private const UInt32 RFP_TREFIX9_MASK = 4261412864;
        private const UInt32 RFP_TREFIX9_D4 = 35;
        /// <summary>
        /// RFTP is word 143 (0x8F), so it starts at byte 143 × 4 = 572 = 0x23C. This is where
        /// lpTiming[0x8F] reads tRFC and UpdateTimingTable writes it. Its three fields fill the
        /// word exactly: 16 bits of REFI, 9 bits of RFC and 7 bits of REFIX9.
        /// </summary>
        private const UInt32 RFTP = 143;
        private const UInt32 RFTP_REFI_OFFSET = 0;
        private const UInt32 RFTP_REFI_WIDTH = 16;
        private const UInt32 RFTP_REFI_MASK = 65535;
        private const UInt32 RFTP_REFI_D4 = 4100;
        private const UInt32 RFTP_RFC_OFFSET = 16;
        private const UInt32 RFTP_RFC_WIDTH = 9;
        /// <summary>
        /// Nine bits at offset 16: 0x1FF shifted by 16 gives 0x1FF0000, which is 33488896. A tRFC
        /// of 288 (0x120) is stored as 0x1200000. The field's largest value is 0x1FF (511), the
        /// MaximumValue the tRFC entries use. The _D4 value of 180 fits.
        /// </summary>
        private const UInt32 RFTP_RFC_MASK = 33488896;
        private const UInt32 RFTP_RFC_D4 = 180;
        private const UInt32 RFTP_REFIX9_OFFSET = 25;
        private const UInt32 RFTP_REFIX9_WIDTH = 7;
        private const UInt32 RFTP_REFIX9_MASK = 4261412864;
        private const UInt32 RFTP_REFIX9_D4 = 35;
        /// <summary>
        /// SRRFTP is word 144. It starts with a twelve-bit field (0xFFF) at bit 0. It also holds a
        /// ten-bit ZQOPER field at 16, whose mask is 0x3FF0000, and a five-bit MOD field at 26
        /// (0x7C000000).
        /// </summary>
        private const UInt32 SRRFTP = 144;
        private const UInt32 SRRFTP_XSDLL_OFFSET = 0;
        private const UInt32 SRRFTP_XSDLL_WIDTH = 12;
        private const UInt32 SRRFTP_XSDLL_MASK = 4095;
        private const UInt32 SRRFTP_XSDLL_D4 = 512;
        private const UInt32 SRRFTP_XS_OFFSET_OFFSET = 12;
        private const UInt32 SRRFTP_XS_OFFSET_WIDTH = 4;
        private const UInt32 SRRFTP_XS_OFFSET_MASK = 61440;
        private const UInt32 SRRFTP_XS_OFFSET_D4 = 4100;
        private const UInt32 SRRFTP_ZQOPER_OFFSET = 16;
        private const UInt32 SRRFTP_ZQOPER_WIDTH = 10;
        private const UInt32 SRRFTP_ZQOPER_MASK = 67043328;
        private const UInt32 SRRFTP_ZQOPER_D4 = 256;
        private const UInt32 SRRFTP_MOD_OFFSET = 26;
        private const UInt32 SRRFTP_MOD_WIDTH = 5;
        private const UInt32 SRRFTP_MOD_MASK = 2080374784;
        private const UInt32 SRRFTP_MOD_D4 = 0;
        private const UInt32 MC_REFRESH_STAGGER = 145;
        private const UInt32 STAGGER_REF_INTERVAL_OFFSET = 0;
        private const UInt32 STAGGER_REF_INTERVAL_WIDTH = 11;
        private const UInt32 STAGGER_REF_INTERVAL_MASK = 2047;
        private const UInt32 STAGGER_REF_INTERVAL_D4 = 0;
        private const UInt32 STAGGER_REF_STAGGER_EN_OFFSET = 11;
        private const UInt32 STAGGER_REF_STAGGER_EN_WIDTH = 1;
        private const UInt32 STAGGER_REF_STAGGER_EN_MASK = 2048;
        private const UInt32 STAGGER_REF_STAGGER_EN_D4 = 0;
        private const UInt32 STAGGER_REF_STAGGER_MODE_OFFSET = 12;
        private const UInt32 STAGGER_REF_STAGGER_MODE_WIDTH = 1;
        private const UInt32 STAGGER_REF_STAGGER_MODE_MASK = 4096;
        private const UInt32 STAGGER_REF_STAGGER_MODE_D4 = 0;
        private const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_OFFSET = 13;
        private const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_WIDTH = 1;
        private const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_MASK = 8192;
        private const UInt32 STAGGER_DISABLE_STOLEN_REFRESH_D4 = 0;
        private const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_OFFSET = 14;
        private const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_WIDTH = 1;
        private const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_MASK = 1024;
        private const UInt32 STAGGER_EN_REF_TYPE_DISPLAY_D4 = 0;
        /// <summary>
        /// TC_ZQCAL is word 146 and holds two adjacent ten-bit fields. TZQCS starts at bit 10, so
        /// its mask is 0x3FF shifted by 10, which is 0xFFC00 (1047552).
        /// </summary>
        private const UInt32 TC_ZQCAL = 146;
        private const UInt32 ZQCAL_ZQCS_PERIOD_OFFSET = 0;
        private const UInt32 ZQCAL_ZQCS_PERIOD_WIDTH = 10;
        private const UInt32 ZQCAL_ZQCS_PERIOD_MASK = 1023;
        private const UInt32 ZQCAL_ZQCS_PERIOD_D4 = 0;
        private const UInt32 ZQCAL_TZQCS_OFFSET = 10;
        private const UInt32 ZQCAL_TZQCS_WIDTH = 10;
        private const UInt32 ZQCAL_TZQCS_MASK = 1047552;
        private const UInt32 ZQCAL_TZQCS_D4 = 0;
        /// <summary>
        /// The energy words 152 to 156 (idle, power-down, activate, read, write) share one layout.
        /// Each holds a six-bit DIMM0 field at bit 0 (0x3F) and a six-bit DIMM1 field at bit 8
        /// (0x3F00).
        /// </summary>
        private const UInt32 IDLE_ENERGY = 152;
        private const UInt32 ENERGY_DIMM0_IDLE_ENERGY_OFFSET = 0;
        private const UInt32 ENERGY_DIMM0_IDLE_ENERGY_WIDTH = 6;
        private const UInt32 ENERGY_DIMM0_IDLE_ENERGY_MASK = 63;
        private const UInt32 ENERGY_DIMM0_IDLE_ENERGY_D4 = 0;
        private const UInt32 ENERGY_DIMM1_IDLE_ENERGY_OFFSET = 8;
        private const UInt32 ENERGY_DIMM1_IDLE_ENERGY_WIDTH = 6;
        private const UInt32 ENERGY_DIMM1_IDLE_ENERGY_MASK = 16128;
        private const UInt32 ENERGY_DIMM1_IDLE_ENERGY_D4 = 0;
        private const UInt32 PD_ENERGY = 153;
        private const UInt32 PD_DIMM0_PD_ENERGY_OFFSET = 0;
        private const UInt32 PD_DIMM0_PD_ENERGY_WIDTH = 6;
        private const UInt32 PD_DIMM0_PD_ENERGY_MASK = 63;
        private const UInt32 PD_DIMM0_PD_ENERGY_D4 = 0;
        private const UInt32 PD_DIMM1_PD_ENERGY_OFFSET = 8;
        private const UInt32 PD_DIMM1_PD_ENERGY_WIDTH = 6;
        private const UInt32 PD_DIMM1_PD_ENERGY_MASK = 16128;
        private const UInt32 PD_DIMM1_PD_ENERGY_D4 = 0;
        private const UInt32 ACT_ENERGY = 154;
        private const UInt32 ACT_DIMM0_ACT_ENERGY_OFFSET = 0;
        private const UInt32 ACT_DIMM0_ACT_ENERGY_WIDTH = 6;
        private const UInt32 ACT_DIMM0_ACT_ENERGY_MASK = 63;
        private const UInt32 ACT_DIMM0_ACT_ENERGY_D4 = 0;
        private const UInt32 ACT_DIMM1_ACT_ENERGY_OFFSET = 8;
        private const UInt32 ACT_DIMM1_ACT_ENERGY_WIDTH = 6;
        private const UInt32 ACT_DIMM1_ACT_ENERGY_MASK = 16128;
        private const UInt32 ACT_DIMM1_ACT_ENERGY_D4 = 0;
        private const UInt32 RD_ENERGY = 155;
        private const UInt32 RD_DIMM0_RD_ENERGY_OFFSET = 0;
        private const UInt32 RD_DIMM0_RD_ENERGY_WIDTH = 6;
        private const UInt32 RD_DIMM0_RD_ENERGY_MASK = 63;
        private const UInt32 RD_DIMM0_RD_ENERGY_D4 = 0;
        private const UInt32 RD_DIMM1_RD_ENERGY_OFFSET = 8;
        private const UInt32 RD_DIMM1_RD_ENERGY_WIDTH = 6;
        private const UInt32 RD_DIMM1_RD_ENERGY_MASK = 16128;
        private const UInt32 RD_DIMM1_RD_ENERGY_D4 = 0;
        private const UInt32 WR_ENERGY = 156;
        private const UInt32 WR_DIMM0_WR_ENERGY_OFFSET = 0;
        private const UInt32 WR_DIMM0_WR_ENERGY_WIDTH = 6;
        private const UInt32 WR_DIMM0_WR_ENERGY_MASK = 63;
        private const UInt32 WR_DIMM0_WR_ENERGY_D4 = 0;
        private const UInt32 WR_DIMM1_WR_ENERGY_OFFSET = 8;
        private const UInt32 WR_DIMM1_WR_ENERGY_WIDTH = 6;
        private const UInt32 WR_DIMM1_WR_ENERGY_MASK = 16128;
        private const UInt32 WR_DIMM1_WR_ENERGY_D4 = 0;
        /// <summary>
        /// ADD_DELAY is word 158. Its low byte holds four two-bit fields, one for each DIMM and
        /// rank pair, with the masks 3, 12, 48 and 192.
        /// </summary>
        private const UInt32 ADD_DELAY = 158;
        private const UInt32 ADD_D0R0_OFFSET = 0;
        private const UInt32 ADD_D0R0_WIDTH = 2;
        private const UInt32 ADD_D0R0_MASK = 3;
        private const UInt32 ADD_D0R0_D4 = 0;
        private const UInt32 ADD_D0R1_OFFSET = 2;
        private const UInt32 ADD_D0R1_WIDTH = 2;
        private const UInt32 ADD_D0R1_MASK = 12;
        private const UInt32 ADD_D0R1_D4 = 0;
        private const UInt32 ADD_D1R0_OFFSET = 4;
        private const UInt32 ADD_D1R0_WIDTH = 2;
        private const UInt32 ADD_D1R0_MASK = 48;
        private const UInt32 ADD_D1R0_D4 = 0;
        private const UInt32 ADD_D1R1_OFFSET = 6;
        private const UInt32 ADD_D1R1_WIDTH = 2;
        private const UInt32 ADD_D1R1_MASK = 192;
        private const UInt32 ADD_D1R1_D4 = 0;
        private const UInt32 ADD_DEC_WRD_OFFSET = 49;
        private const UInt32 ADD_DEC_WRD_WIDTH = 1;
        private const UInt32 ADD_DEC_WRD_MASK = 2147483648;
        private const UInt32 ADD_DEC_WRD_D4 = 0;
        /// <summary>
        /// MR0MR1 holds two mode registers in one word. The MR0 fields occupy bits 0 to 11, and the
        /// MR1 fields start at bit 16.
        /// </summary>
        private const UInt32 MR0MR1 = 232;
        private const UInt32 MR0_BL_OFFSET = 0;
        private const UInt32 MR0_BL_WIDTH = 2;
        private const UInt32 MR0_BL_MASK = 3;
        private const UInt32 MR0_BL_D4 = 0;
        private const UInt32 MR0_CL_A2_OFFSET = 2;
        private const UInt32 MR0_CL_A2_WIDTH = 1;
        private const UInt32 MR0_CL_A2_MASK = 4;
        private const UInt32 MR0_CL_A2_D4 = 0;
        private const UInt32 MR0_RBT_OFFSET = 3;
        private const UInt32 MR0_RBT_WIDTH = 1;
        private const UInt32 MR0_RBT_MASK = 8;
        private const UInt32 MR0_RBT_D4 = 0;
        private const UInt32 MR0_CL_OFFSET = 4;
        private const UInt32 MR0_CL_WIDTH = 3;
        private const UInt32 MR0_CL_MASK = 112;
        private const UInt32 MR0_CL_D4 = 0;
        private const UInt32 MR0_TM_OFFSET = 7;
        private const UInt32 MR0_TM_WIDTH = 1;
        private const UInt32 MR0_TM_MASK = 128;
        private const UInt32 MR0_TM_D4 = 0;
        private const UInt32 MR0_DLL_OFFSET = 8;
        private const UInt32 MR0_DLL_WIDTH = 1;
        private const UInt32 MR0_DLL_MASK = 256;
        private const UInt32 MR0_DLL_D4 = 0;
        private const UInt32 MR0_WR_RTP_OFFSET = 9;
        private const UInt32 MR0_WR_RTP_WIDTH = 3;
        /// <summary>
        /// Three bits at offset 9: 0x7 shifted by 9 gives 0xE00, which is 3584. This is the highest
        /// MR0 field in the word.
        /// </summary>
        private const UInt32 MR0_WR_RTP_MASK = 3584;
        private const UInt32 MR0_WR_RTP_D4 = 0;
        private const UInt32 MR1_DLL_OFFSET = 16;
        private const UInt32 MR1_DLL_WIDTH = 1;
        private const UInt32 MR1_DLL_MASK = 65536;
        private const UInt32 MR1_DLL_D4 = 0;
        private const UInt32 MR1_D_I_C_OFFSE = 17;
        private const UInt32 MR1_D_I_C_WIDTH = 2;
        private const UInt32 MR1_D_I_C_MASK = 393216;
        private const UInt32 MR1_D_I_C_D4 = 0;
        private const UInt32 MR1_AL_OFFSET = 19;
        private const UInt32 MR1_AL_WIDTH = 2;
        private const UInt32 MR1_AL_MASK = 24;
        private const UInt32 MR1_AL_D4 = 0;
        private const UInt32 MR1_LEVEL_OFFSET = 23;
        private const UInt32 MR1_LEVEL_WIDTH = 1;
        private const UInt32 MR1_LEVEL_MASK = 8388608;
        private const UInt32 MR1_LEVEL_D4 = 0;
        private const UInt32 MR1_RTT_NOM_OFFSET = 24;
        private const UInt32 MR1_RTT_NOM_WIDTH = 3;
        private const UInt32 MR1_RTT_NOM_MASK = 117440512;
        private const UInt32 MR1_RTT_NOM_D4 = 0;
        private const UInt32 MR1_TDQS_OFFSET = 27;
        private const UInt32 MR1_TDQS_WIDTH = 1;
        private const UInt32 MR1_TDQS_MASK = 134217728;
        private const UInt32 MR1_TDQS_D4 = 0;
        private const UInt32 MR1_QOFF_OFFSET = 28;
        private const UInt32 MR1_QOFF_WIDTH = 1;
        private const UInt32 MR1_QOFF_MASK = 268435456;
        private const UInt32 MR1_QOFF_D4 = 0;
        /// <summary>
        /// MR2MR3 also pairs two registers. The MR2 fields sit in the low half of the word, and the
        /// MR3 fields run from bit 16 (MPR_PAGE) to bit 28 (MPR_READ, 0x18000000).
        /// </summary>
        private const UInt32 MR2MR3 = 233;
        private const UInt32 MR2_CWL_OFFSET = 3;
        private const UInt32 MR2_CWL_WIDTH = 3;
        private const UInt32 MR2_CWL_MASK = 56;
        private const UInt32 MR2_CWL_D4 = 0;
        private const UInt32 MR2_LPASR_OFFSET = 6;
        private const UInt32 MR2_LPASR_WIDTH = 2;
        private const UInt32 MR2_LPASR_MASK = 192;
        private const UInt32 MR2_LPASR_D4 = 0;
        private const UInt32 MR2_RTT_WR_OFFSET = 9;
        private const UInt32 MR2_RTT_WR_WIDTH = 3;
        private const UInt32 MR2_RTT_WR_MASK = 3072;
        private const UInt32 MR2_RTT_WR_D4 = 0;
        private const UInt32 MR2_W_CRC_OFFSET = 12;
        private const UInt32 MR2_W_CRC_WIDTH = 1;
        private const UInt32 MR2_W_CRC_MASK = 4096;
        private const UInt32 MR2_W_CRC_D4 = 0;
        private const UInt32 MR3_MPR_PAGE_OFFSET = 16;
        private const UInt32 MR3_MPR_PAGE_WIDTH = 2;
        private const UInt32 MR3_MPR_PAGE_MASK = 196608;
        private const UInt32 MR3_MPR_PAGE_D4 = 0;
        private const UInt32 MR3_MPR_OFFSET = 18;
        private const UInt32 MR3_MPR_WIDTH = 1;
        private const UInt32 MR3_MPR_MASK = 262144;
        private const UInt32 MR3_MPR_D4 = 0;
        private const UInt32 MR3_GM_OFFSET = 19;
        private const UInt32 MR3_GM_WIDTH = 1;
        private const UInt32 MR3_GM_MASK = 524288;
        private const UInt32 MR3_GM_D4 = 0;
        private const UInt32 MR3_PDA_OFFSET = 20;
        private const UInt32 MR3_PDA_WIDTH = 1;
        private const UInt32 MR3_PDA_MASK = 1048576;
        private const UInt32 MR3_PDA_D4 = 0;
        private const UInt32 MR3_TSR_OFFSET = 21;
        private const UInt32 MR3_TSR_WIDTH = 1;
        private const UInt32 MR3_TSR_MASK = 2097152;
        private const UInt32 MR3_TSR_D4 = 0;
        private const UInt32 MR3_FGRM_OFFSET = 22;
        private const UInt32 MR3_FGRM_WIDTH = 3;
        private const UInt32 MR3_FGRM_MASK = 29360128;
        private const UInt32 MR3_FGRM_D4 = 0;
        private const UInt32 MR3_WCMDL_OFFSET = 25;
        private const UInt32 MR3_WCMDL_WIDTH = 2;
        private const UInt32 MR3_WCMDL_MASK = 100663296;
        private const UInt32 MR3_WCMDL_D4 = 0;
        private const UInt32 MR3_MPR_READ_OFFSET = 27;
        private const UInt32 MR3_MPR_READ_WIDTH = 2;
        private const UInt32 MR3_MPR_READ_MASK = 402653184;
        private const UInt32 MR3_MPR_READ_D4 = 0;
        /// <summary>
        /// MR4MR5 places MR4 in the low half and MR5 from bit 16. For example, MR4 C_CA_LAT is
        /// three bits at offset 6, so its mask is 0x7 shifted by 6, which is 0x1C0 (448).
        /// </summary>
        private const UInt32 MR4MR5 = 234;
        private const UInt32 MR4_MAX_PD_OFFSET = 1;
        private const UInt32 MR4_MAX_PD_WIDTH = 1;
        private const UInt32 MR4_MAX_PD_MASK = 2;
        private const UInt32 MR4_MAX_PD_D4 = 0;
        private const UInt32 MR4_TCRR_OFFSET = 2;
        private const UInt32 MR4_TCRR_WIDTH = 1;
        private const UInt32 MR4_TCRR_MASK = 4;
        private const UInt32 MR4_TCRR_D4 = 0;
        private const UInt32 MR4_TCRM_OFFSET = 3;
        private const UInt32 MR4_TCRM_WIDTH = 1;
        private const UInt32 MR4_TCRM_MASK = 8;
        private const UInt32 MR4_TCRM_D4 = 0;
        private const UInt32 MR4_IVM_OFFSET = 4;
        private const UInt32 MR4_IVM_WIDTH = 1;
        private const UInt32 MR4_IVM_MASK = 16;
        private const UInt32 MR4_IVM_D4 = 0;
        private const UInt32 MR4_C_CA_LAT_OFFSET = 6;
        private const UInt32 MR4_C_CA_LAT_WIDTH = 3;
        private const UInt32 MR4_C_CA_LAT_MASK = 448;
        private const UInt32 MR4_C_CA_LAT_D4 = 0;
        private const UInt32 MR4_SRA_OFFSET = 9;
        private const UInt32 MR4_SRA_WIDTH = 1;
        private const UInt32 MR4_SRA_MASK = 512;
        private const UInt32 MR4_SRA_D4 = 0;
        private const UInt32 MR4_R_PRE_TM_OFFSET = 10;
        private const UInt32 MR4_R_PRE_TM_WIDTH = 1;
        private const UInt32 MR4_R_PRE_TM_MASK = 1024;
        private const UInt32 MR4_R_PRE_TM_D4 = 0;
        private const UInt32 MR4_R_PRE_OFFSET = 11;
        private const UInt32 MR4_R_PRE_WIDTH = 1;
        private const UInt32 MR4_R_PRE_MASK = 2048;
        private const UInt32 MR4_R_PRE_D4 = 0;
        private const UInt32 MR4_W_PRE_OFFSET = 12;
        private const UInt32 MR4_W_PRE_WIDTH = 1;
        private const UInt32 MR4_W_PRE_MASK = 4096;
        private const UInt32 MR4_W_PRE_D4 = 0;
        private const UInt32 MR5_CA_PLM_OFFSET = 16;
        private const UInt32 MR5_CA_PLM_WIDTH = 3;
        private const UInt32 MR5_CA_PLM_MASK = 458752;
        private const UInt32 MR5_CA_PLM_D4 = 0;
        private const UInt32 MR5_CRC_EC_OFFSET = 19;
        private const UInt32 MR5_CRC_EC_WIDTH = 1;
        private const UInt32 MR5_CRC_EC_MASK = 524288;
        private const UInt32 MR5_CRC_EC_D4 = 0;
        private const UInt32 MR5_CA_PES_OFFSET = 20;
        private const UInt32 MR5_CA_PES_WIDTH = 1;
        private const UInt32 MR5_CA_PES_MASK = 1048576;
        private const UInt32 MR5_CA_PES_D4 = 0;
        private const UInt32 MR5_ODT_IB_OFFSET = 21;
        private const UInt32 MR5_ODT_IB_WIDTH = 1;
        private const UInt32 MR5_ODT_IB_MASK = 2097152;
        private const UInt32 MR5_ODT_IB_D4 = 0;
        private const UInt32 MR5_RTT_PARK_OFFSET = 22;
        private const UInt32 MR5_RTT_PARK_WIDTH = 3;
        private const UInt32 MR5_RTT_PARK_MASK = 29360128;
        private const UInt32 MR5_RTT_PARK_D4 = 0;
        private const UInt32 MR5_CA_PPE_OFFSET = 25;
        private const UInt32 MR5_CA_PPE_WIDTH = 3;
        private const UInt32 MR5_CA_PPE_MASK = 33554432;
        private const UInt32 MR5_CA_PPE_D4 = 0;
        private const UInt32 MR5_DATAMASK_OFFSET = 26;
        private const UInt32 MR5_DATAMASK_WIDTH = 1;
        private const UInt32 MR5_DATAMASK_MASK = 67108864;
        private const UInt32 MR5_DATAMASK_D4 = 0;
        private const UInt32 MR5_WRITEDBI_OFFSET = 27;
        private const UInt32 MR5_WRITEDBI_WIDTH = 3;
        private const UInt32 MR5_WRITEDBI_MASK = 134217728;
        private const UInt32 MR5_WRITEDBI_D4 = 0;
        private const UInt32 MR5_READ_DBI_OFFSET = 28;
        private const UInt32 MR5_READ_DBI_WIDTH = 1;
        private const UInt32 MR5_READ_DBI_MASK = 268435456;
        private const UInt32 MR5_READ_DBI_D4 = 0;
        /// <summary>
        /// MR6 has a six-bit value field (0x3F), two flags at bits 6 and 7, and a two-bit TCCD_L
        /// field at 10, whose mask is 0x3 shifted by 10, which is 0xC00 (3072).
        /// </summary>
        private const UInt32 MR6 = 235;
        private const UInt32 MR6_VREFDQ_V_OFFSET = 0;
        private const UInt32 MR6_VREFDQ_V_WIDTH = 6;
        private const UInt32 MR6_VREFDQ_V_MASK = 63;
        private const UInt32 MR6_VREFDQ_V_D4 = 0;
        private const UInt32 MR6_VREFDQ_R_OFFSET = 6;
        private const UInt32 MR6_VREFDQ_R_WIDTH = 1;
        private const UInt32 MR6_VREFDQ_R_MASK = 64;
        private const UInt32 MR6_VREFDQ_R_D4 = 0;
        private const UInt32 MR6_VREFDQ_E_OFFSET = 7;
        private const UInt32 MR6_VREFDQ_E_WIDTH = 1;
        private const UInt32 MR6_VREFDQ_E_MASK = 128;
        private const UInt32 MR6_VREFDQ_E_D4 = 0;
        private const UInt32 MR6_TCCD_L_OFFSET = 10;
        private const UInt32 MR6_TCCD_L_WIDTH = 2;
        private const UInt32 MR6_TCCD_L_MASK = 3072;
        private const UInt32 MR6_TCCD_L_D4 = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Runs the base constructor first and then works out the channel addresses. The
        /// constructor never fails because of address lookup, since any exception from it is caught
        /// below.
        /// </summary>
        public PhysicalMemorySkylake() :
            base()
        {
            UInt32 dwChannelAddress = 0;
            
            // Sets ChannelAddress to 0 before the attempt, so that a lookup that throws leaves it
            // at 0 and not at an earlier value.
            ChannelAddress = 0;
            try
            {
                // RetrieveChannelAddress comes from the base class and returns the address through
                // the out parameter. If it throws, none of the three address properties below is
                // assigned.
                this.RetrieveChannelAddress(out dwChannelAddress);
                ChannelAddress = dwChannelAddress;
                ChannelAddressA = dwChannelAddress;
                // Channel B's block starts 0x400 bytes after channel A's. For example, if A is
                // 0x10000, B is 0x10400. Both blocks share one register layout, so the same word
                // indices and masks apply to each.
                ChannelAddressB = dwChannelAddress + 0x400;
            }
            catch
            {
                // Only ChannelAddress is reset here. ChannelAddressA and ChannelAddressB keep
                // whatever values they held, and the two table methods check those two properties,
                // not ChannelAddress, before touching any memory.
                ChannelAddress = 0;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Decides IsEditable for the tRAS entries of both channels and for the channel A tRFC
        /// entry in RetrieveTimingTable. A bool defaults to false, so until this is set every entry
        /// is returned read-only, and passing that list to SetTimingTable writes nothing. The
        /// protected setter limits assignment to this class and its subclasses.
        /// </summary>
        public Boolean ChannelAddressAExist { get; protected set; }
        public Boolean ChannelAddressBExist { get; protected set; }
        #endregion

        #region Methods (Override)
        /// <summary>
        /// Retrieve the timing table.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Delegates to RetrieveTimingTable. The bare throw in the catch rethrows the same
            // exception with its original stack trace, so an InvalidOperationException for a zero
            // channel address reaches the caller unchanged.
            try
            {
                // The list is passed by ref but is only appended to, never replaced. It must be
                // non-null, because the first Add on a null list throws a NullReferenceException.
                this.RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Update the timing table.
        /// </summary>
        public override void SetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                // Delegates to UpdateTimingTable. Exceptions, including the
                // InvalidOperationException for a zero address, propagate unchanged through the
                // rethrow.
                this.UpdateTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                throw;
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Retrieve the timing table.
        /// </summary>
        private unsafe void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Appends seven entries per channel to the caller's list: CL, tRP, tRAS, tWTP, CR,
            // tRCD and tRFC, first for ChannelA and then for ChannelB.
            // Existing list entries are kept. Both channel blocks are mapped only for the duration
            // of the call.
            UInt32 dwChannelAddressA = 0;
            UInt32 dwChannelAddressB = 0;
            IntPtr lpBufferA = IntPtr.Zero;
            IntPtr lpBufferB = IntPtr.Zero;
            // The 0x2FF (767) bytes mapped per channel fully cover words 0 to 190. The highest
            // word read here is 0x8F, at bytes 572 to 575, so every lpTiming index used below
            // falls inside the mapped range.
            UInt32 dwLength = 0x2FF;

            dwChannelAddressA = ChannelAddressA;
            // Throws before any mapping or Add, so the caller's list stays unchanged when channel
            // A has no address.
            if (0 == dwChannelAddressA)
                throw new InvalidOperationException();

            // Channel B is checked as a separate property, so a zero B address also stops the call
            // before anything is mapped.
            dwChannelAddressB = ChannelAddressB;
            if (0 == dwChannelAddressB)
                throw new InvalidOperationException();

            try
            {
                if (0 < dwChannelAddressA)
                {
                    // MapMem signals failure with IntPtr.Zero. In that case the method returns
                    // without throwing and without adding anything: a mapping failure is silent,
                    // while a zero address throws.
                    lpBufferA = NativeYccMethodWrapper.MapMem(dwChannelAddressA, dwLength);
                    if (IntPtr.Zero == lpBufferA)
                        return;
                    // Both blocks are mapped before the first Add, so a failure here also leaves
                    // the list untouched. The early return still runs the finally block, which
                    // unmaps channel A.
                    lpBufferB = NativeYccMethodWrapper.MapMem(dwChannelAddressB, dwLength);
                    if (IntPtr.Zero == lpBufferB)
                        return;
                    // Indexing a UInt32 pointer reads whole 32-bit words, so lpTiming[n] is the
                    // word at byte n × 4. For example, [28] is byte 0x70 and [0x8F] is byte 0x23C,
                    // the same offsets UpdateTimingTable writes. lpTimingLast views channel B's
                    // block in the same way.
                    UInt32* lpTiming = (UInt32*)lpBufferA.ToPointer();
                    UInt32* lpTimingLast = (UInt32*)lpBufferB.ToPointer();
                    // A new object is assigned before each Add, so the fourteen list entries are
                    // separate objects. Reusing one object would add the same reference fourteen
                    // times, and all of them would show the last values set.
                    MemoryTimingConfigData memoryTimingConfigData;

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.CL;
                    // Formatting a defined enum member yields its name, so the hint reads, for
                    // example, "CL displayed for this element in the user interface".
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    // Passes word 28 with shift 16 and mask 0x1F0000 to UpdateMRC. A word of
                    // 0x00100000 holds 16 in these bits. The entry is returned read-only whatever
                    // ChannelAddressAExist says.
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTiming[28], 16, ODT_TCL_MASK);
                    memoryTimingConfigData.IsEditable = false;
                    // Each entry gets exactly one range. For CL, MaximumValue is 31, the largest
                    // number the five-bit field can hold.
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tRP;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    // The tRP field is bits 0 to 5 of word 0. The literal 0x3F matches
                    // PRE_TRP_MASK, and MaximumValue 63 is that field's largest value.
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTiming[0], 0, 0x3F);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tRAS;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    // tRAS shares word 0 with tRP and tWTP but uses shift 8 and mask 0x7F00. A
                    // word whose bits 8 to 14 are 0x28 gives 40.
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTiming[0], 8, PRE_TRAS_MASK);
                    // tRAS is one of the two channel A fields whose editability follows
                    // ChannelAddressAExist. Its range uses a BaseValue of 5, while the other
                    // entries here use 0.
                    memoryTimingConfigData.IsEditable = ChannelAddressAExist;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue= 5, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tWTP;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    // Reads the seven bits at 24 to 30 of the PRE word, so the range stops at 127.
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTiming[0], 24, PRE_TWTP_MASK);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.CR;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    // CR comes from the low four bits of word 2 (byte 8), so its values run from 0
                    // to 15. UpdateTimingTable writes the same bits at offset 0x8.
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTiming[2], 0, 0xF);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tRCD;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    // tRCD comes from bits 0 to 5 of word 1 (byte 4). UpdateTimingTable writes it
                    // back at offset 0x4 with the same 0x3F mask.
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTiming[1], 0, 0x3F);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelA;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tRFC;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    // Word 0x8F with shift 0x10 and mask 0x1FF0000. A word of 0x01200000 holds
                    // 0x120, which is 288, in bits 16 to 24.
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTiming[0x8F], 0x10, RFTP_RFC_MASK);
                    // Only the channel A tRFC entry can be editable; the channel B one is created
                    // with IsEditable false. UpdateTimingTable writes tRFC to both channels, so
                    // the channel A entry's value reaches both blocks.
                    memoryTimingConfigData.IsEditable = ChannelAddressAExist;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1FF, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    // The channel B entries repeat the same seven reads in the same order, against
                    // lpTimingLast, with the same word indices and masks, because both blocks
                    // share one layout.
                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.CL;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTimingLast[28], 16, ODT_TCL_MASK);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 31, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tRP;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTimingLast[0], 0, 0x3F);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tRAS;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTimingLast[0], 8, PRE_TRAS_MASK);
                    memoryTimingConfigData.IsEditable = ChannelAddressAExist;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue= 5, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tWTP;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTimingLast[0], 24, PRE_TWTP_MASK);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 127, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.CR;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTimingLast[2], 0, 0xF);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 15, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tRCD;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTimingLast[1], 0, 0x3F);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 63, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);

                    memoryTimingConfigData = new MemoryTimingConfigData();
                    memoryTimingConfigData.Channel = MemoryChannel.ChannelB;
                    memoryTimingConfigData.Register = MemoryTimingParameters.tRFC;
                    memoryTimingConfigData.Hint = String.Format("{0} displayed for this element in the user interface",
                                                memoryTimingConfigData.Register);
                    memoryTimingConfigData.CurrentValue = (Int32)UpdateMRC(lpTimingLast[0x8F], 0x10, RFTP_RFC_MASK);
                    memoryTimingConfigData.IsEditable = false;
                    memoryTimingConfigData.ValueRanges.Add(
                        new MemoryTimingValueRange() { Increment = 1, MaximumValue = 0x1FF, BaseValue= 0, Precision=1 });
                    pMemoryTimingConfigDatas.Add(memoryTimingConfigData);
                }

            }
            catch
            {
                // Rethrows the original exception. The finally block below still unmaps whatever
                // was mapped before the exception.
                throw;
            }
            finally
            {
                // Runs on every exit: a normal end, an early return after a mapping failure, or an
                // exception. Each buffer is unmapped only if it was mapped, with the same length
                // used to map it. When mapping B fails, lpBufferB is still zero, so only A is
                // released.
                if (IntPtr.Zero != lpBufferA)
                    NativeYccMethodWrapper.UnMapMem(lpBufferA, dwLength);
                if (IntPtr.Zero != lpBufferB)
                    NativeYccMethodWrapper.UnMapMem(lpBufferB, dwLength);
            }

            return;
        }

        /// <summary>
        /// Update the timing table.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Writes each editable entry, except tRAS, to the same field in both channels. An
            // entry therefore sets one value for both channels, even when it was read from only
            // one of them.
            UInt32 dwChannelAddressA = 0;
            UInt32 dwChannelAddressB = 0;

            // Both addresses are checked before the loop, so a zero address stops the whole update
            // before any write rather than after some fields are written.
            dwChannelAddressA = ChannelAddressA;
            if (0 == dwChannelAddressA)
                throw new InvalidOperationException();

            dwChannelAddressB = ChannelAddressB;
            if (0 == dwChannelAddressB)
                throw new InvalidOperationException();

            // Entries are written in list order. Apart from tRAS, each entry writes both channels,
            // so a later editable entry for the same register overwrites an earlier one. For
            // example, editable tRFC entries of 288 and then 300 leave both channels at 300.
            foreach (MemoryTimingConfigData memoryTimingConfigData in pMemoryTimingConfigDatas)
            {
                // Entries marked read-only are skipped, so with the list from RetrieveTimingTable
                // only tRAS and the channel A tRFC can reach the hardware, and only when
                // ChannelAddressAExist is true.
                if (!memoryTimingConfigData.IsEditable)
                    continue;

                // Registers without a case, and the two cases below that do nothing, produce no
                // write. An entry for them is accepted and ignored.
                switch (memoryTimingConfigData.Register)
                {
                    // tREFI and tRTW are listed but do nothing, so they behave like registers the
                    // switch does not name.
                    case MemoryTimingParameters.tREFI:
                        break;
                    case MemoryTimingParameters.tRTW:
                        break;
                    case MemoryTimingParameters.CL:
                        // Writes the CL field, bits 16 to 20, at byte offset 0x70 of each channel.
                        this.WriteMRC(dwChannelAddressA + (0x70), (uint)memoryTimingConfigData.CurrentValue, 16, ODT_TCL_MASK);
                        // Uses the same offset 0x70 against channel B's base, which is word 28 of
                        // the second block.
                        this.WriteMRC(dwChannelAddressB + (0x70), (uint)memoryTimingConfigData.CurrentValue, 16, ODT_TCL_MASK);
                        break;
                    case MemoryTimingParameters.tRP:
                        // CurrentValue is an Int32 cast to uint, so -1 becomes 0xFFFFFFFF. No
                        // check against ValueRanges happens here; the value is passed to WriteMRC
                        // as cast, together with the field's shift and mask.
                        this.WriteMRC(dwChannelAddressA + (0x0), (uint)memoryTimingConfigData.CurrentValue, 0, 0x3F);
                        // tRP, tRAS and tWTP all target word 0, but their masks 0x3F, 0x7F00 and
                        // 0x7F000000 cover separate bits.
                        this.WriteMRC(dwChannelAddressB + (0x0), (uint)memoryTimingConfigData.CurrentValue, 0, 0x3F);
                        break;
                    case MemoryTimingParameters.tRAS:
                        // The value goes to the channel of its entry, with shift 8 and mask 0x7F00.
                        if (memoryTimingConfigData.Channel != MemoryChannel.ChannelB)
                            this.WriteMRC(dwChannelAddressA + (0x0), (uint)memoryTimingConfigData.CurrentValue, 8, PRE_TRAS_MASK);
                        if (memoryTimingConfigData.Channel != MemoryChannel.ChannelA)
                            this.WriteMRC(dwChannelAddressB + (0x0), (uint)memoryTimingConfigData.CurrentValue, 8, PRE_TRAS_MASK);
                        break;
                    case MemoryTimingParameters.tWTP:
                        // Shift 24 and mask 0x7F000000 put a tWTP of 24 into the word as
                        // 0x18000000.
                        this.WriteMRC(dwChannelAddressA + (0x0), (uint)memoryTimingConfigData.CurrentValue, 24, PRE_TWTP_MASK);
                        this.WriteMRC(dwChannelAddressB + (0x0), (uint)memoryTimingConfigData.CurrentValue, 24, PRE_TWTP_MASK);
                        break;
                    case MemoryTimingParameters.CR:
                        // Offset 0x8 is word 2, and mask 0xF is bits 0 to 3, the same bits
                        // RetrieveTimingTable reads CR from.
                        this.WriteMRC(dwChannelAddressA + (0x8), (uint)memoryTimingConfigData.CurrentValue, 0, 0xF);
                        this.WriteMRC(dwChannelAddressB + (0x8), (uint)memoryTimingConfigData.CurrentValue, 0, 0xF);
                        break;
                    case MemoryTimingParameters.tRCD:
                        // Offset 0x4 is word 1, and 0x3F matches the bits that RetrieveTimingTable
                        // reads tRCD from.
                        this.WriteMRC(dwChannelAddressA + (0x4), (uint)memoryTimingConfigData.CurrentValue, 0, 0x3F);
                        this.WriteMRC(dwChannelAddressB + (0x4), (uint)memoryTimingConfigData.CurrentValue, 0, 0x3F);
                        break;
                    case MemoryTimingParameters.tRFC:
                        // Offset 0x23C is word 0x8F × 4, the RFTP word. Shift 0x10 and
                        // RFTP_RFC_MASK place a tRFC of 288 as 0x1200000.
                        this.WriteMRC(dwChannelAddressA + (0x23C), (uint)memoryTimingConfigData.CurrentValue, 0x10, RFTP_RFC_MASK);
                        this.WriteMRC(dwChannelAddressB + (0x23C), (uint)memoryTimingConfigData.CurrentValue, 0x10, RFTP_RFC_MASK);
                        break;
                }
            }

            // Returns once every entry has been visited. Failures inside WriteMRC are not caught
            // here and reach SetTimingTable's caller.
            return;
        }
        #endregion
    }
}
