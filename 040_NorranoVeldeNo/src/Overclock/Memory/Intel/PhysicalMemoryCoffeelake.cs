/*
 * Reads and writes a handful of memory-controller timing fields for one DRAM channel. The
 * constructor probes four SMBus slots to learn which channel holds memory, picks a channel base
 * address from that, creates the overclocking mailbox and asks it whether live timing changes are
 * accepted. GetTimingTable maps a block of registers at the chosen base and turns seven timing
 * fields into editable or read-only entries. SetTimingTable sends each editable entry back as a
 * read-modify-write through the mailbox, which numbers registers differently from the mapped
 * block. ChannelAddress, the mailbox and the real-time flag are set once in the constructor and
 * shared by every later call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Win32.YCC;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Timing access for this platform, built on PhysicalMemorySandyBridge. ChannelAddress,
    /// RetrieveChannelAddress and UpdateMRC are used here but not declared in this class, so they
    /// come from the base type. Reading goes through a direct memory map of the channel's
    /// registers. Writing never touches that map and goes through mailbox commands only. A caller
    /// should construct the object, call GetTimingTable to get entries, change CurrentValue on the
    /// editable ones and pass the same list to SetTimingTable.
    /// </summary>
    class PhysicalMemoryCoffeelake : PhysicalMemorySandyBridge
    {
        /// <summary>
        /// Mailbox used by both CheckRealTimeAdjustSupported and MRC_Write. It is assigned in the
        /// constructor just before the support check, so it stays null if RetrieveChannelAddress
        /// throws first. In that case bRealTimeAdjust keeps its default of false, and entries built
        /// by this object come out non-editable, so UpdateTimingTable does not reach MRC_Write for
        /// them.
        /// </summary>
        protected OverclockingMailbox m_overclockingMailboxManager = null;

        /// <summary>
        /// Command code for a timing read. It is shifted into bits 32-39 of the 64-bit mailbox
        /// command, and the register index goes at bit 40. For TC_PRE (7) a read command is 0x1E
        /// &lt;&lt; 32 | 7 &lt;&lt; 40 | bit 63 = 0x8000071E00000000.
        /// </summary>
        private const UInt64 OVERCLOCKING_REALTIME_TIMING_READ = 0x1EUL;
        /// <summary>
        /// Command code for a timing write, in the same bits 32-39. MRC_Write pairs it with the new
        /// 32-bit register value in the low half of the command. For TC_PRE and a value of
        /// 0x06002408 the command is 0x8000071F06002408.
        /// </summary>
        private const UInt64 OVERCLOCKING_REALTIME_TIMING_WRITE = 0x1FUL;

        /// <summary>
        /// Register numbers in the mailbox's own index space, from 0 to 23, shifted to bit 40 of
        /// each command. They are not word offsets into the mapped block. For example, TC_PRE is 7
        /// here, while the same timings are read from mapped word PRE (0). TC_RFP and TC_RFTP are
        /// ushort and the rest are uint, but every use casts to ulong before shifting, so the type
        /// makes no difference to the command.
        /// </summary>
        private const ushort TC_RFP = 0;
        private const ushort TC_RFTP = 1;
        private const ushort TC_SRFFP = 2;
        private const ushort MC_REFRESH_STAGGER = 3;
        private const uint TC_ZQCAL = 4;
        private const uint TC_MR2_SHADDOW = 5;
        private const uint TC_MR4_SHADDOW = 6;
        private const uint TC_PRE = 7;
        private const uint TC_ACT = 8;
        private const uint TC_RDRD = 9;
        private const uint TC_RDWR = 10;
        private const uint TC_WRRD = 11;
        private const uint TC_WRWR = 12;
        private const uint SC_ROUNDTRIP_LATENCY = 13;
        private const uint SC_PCIT = 14;
        private const uint PM_PDWN_CONFIG = 15;
        private const uint WMM_READ_CONFIG = 16;
        private const uint TC_PWRDN = 17;
        private const uint SC_WDBWM_L = 18;
        private const uint SC_WDBWM_H = 19;
        private const uint TC_ODT = 20;
        private const uint MCSCHEDS_SPARE = 21;
        private const uint SC_ODT_MATRIX = 22;
        private const uint SC_GS_CFG = 23;

        /// <summary>
        /// From here on, constants without the TC_ prefix name 32-bit word indices in the mapped
        /// channel block, and each is followed by its fields. Word 142 lies at byte 142 * 4 =
        /// 0x238. In this group each MASK is WIDTH one-bits shifted up by OFFSET. For example,
        /// RFP_TREFIX9 is 7 bits from bit 25, giving 0x7F &lt;&lt; 25 = 0xFE000000. Bits 16-24 of
        /// this word belong to none of its fields.
        /// </summary>
        private const uint TC_RFP_H = 142;
            private const uint RFP_OREF_RI_OFFSET = 0;
            private const uint RFP_OREF_RI_WIDTH = 8;
            private const uint RFP_OREF_RI_MASK = 0xFF;
            private const uint RFP_OREF_RI_D4 = 15;
            private const uint RFP_REFRESH_HP_WM_OFFSET = 8;
            private const uint RFP_REFRESH_HP_WM_WIDTH = 4;
            private const uint RFP_REFRESH_HP_WM_MASK = 0xF00;
            private const uint RFP_REFRESH_HP_WM_D4 = 8;
            private const uint RFP_REFRESH_PANIC_WM_OFFSET = 12;
            private const uint RFP_REFRESH_PANIC_WM_WIDTH = 4;
            private const uint RFP_REFRESH_PANIC_WM_MASK = 0xF000;
            private const uint RFP_REFRESH_PANIC_WM_D4 = 9;
            private const uint RFP_TREFIX9_OFFSET = 25;
            private const uint RFP_TREFIX9_WIDTH = 7;
            private const uint RFP_TREFIX9_MASK = 0xFE000000;
            private const uint RFP_TREFIX9_D4 = 35;
        /// <summary>
        /// Word 143, at byte 0x23C, the highest mapped word that RetrieveTimingTable reads. Its
        /// three fields fill all 32 bits: 16 from bit 0, 9 from bit 16 and 7 from bit 25. For a
        /// word 0x01181004, the bits under RFTP_RFC_MASK shifted down by 16 are (0x01181004 &amp;
        /// 0x1FF0000) &gt;&gt; 16 = 0x118 = 280, and REFI is 0x1004 = 4100. Writes of the same
        /// field go through mailbox index TC_RFTP (1) instead.
        /// </summary>
        private const uint RFTP = 143;
            private const uint RFTP_REFI_OFFSET = 0;
            private const uint RFTP_REFI_WIDTH = 16;
            private const uint RFTP_REFI_MASK = 0xFFFF;
            private const uint RFTP_REFI_D4 = 4100;
            private const uint RFTP_RFC_OFFSET = 16;
            private const uint RFTP_RFC_WIDTH = 9;
            private const uint RFTP_RFC_MASK = 0x1FF0000;
            private const uint RFTP_RFC_D4 = 180;
            private const uint RFTP_REFIX9_OFFSET = 25;
            private const uint RFTP_REFIX9_WIDTH = 7;
            private const uint RFTP_REFIX9_MASK = 0xFE000000;
            private const uint RFTP_REFIX9_D4 = 35;
        /// <summary>
        /// Word 144, at byte 0x240. Four fields run from bit 0 to bit 30, each mask being WIDTH
        /// ones shifted by OFFSET: 12 bits at 0, 4 at 12, 10 at 16 and 5 at 26 (0x1F &lt;&lt; 26 =
        /// 0x7C000000). Bit 31 is outside every field.
        /// </summary>
        private const uint SRRFTP = 144;
            private const uint SRRFTP_XSDLL_OFFSET = 0;
            private const uint SRRFTP_XSDLL_WIDTH = 12;
            private const uint SRRFTP_XSDLL_MASK = 0xFFF;
            private const uint SRRFTP_XSDLL_D4 = 512;
            private const uint SRRFTP_XS_OFFSET_OFFSET = 12;
            private const uint SRRFTP_XS_OFFSET_WIDTH = 4;
            private const uint SRRFTP_XS_OFFSET_MASK = 0xF000;
            private const uint SRRFTP_XS_OFFSET_D4 = 4100;
            private const uint SRRFTP_ZQOPER_OFFSET = 16;
            private const uint SRRFTP_ZQOPER_WIDTH = 10;
            private const uint SRRFTP_ZQOPER_MASK = 0x3FF0000;
            private const uint SRRFTP_ZQOPER_D4 = 256;
            private const uint SRRFTP_MOD_OFFSET = 26;
            private const uint SRRFTP_MOD_WIDTH = 5;
            private const uint SRRFTP_MOD_MASK = 0x7C000000;
            private const uint SRRFTP_MOD_D4 = 0;
        /// <summary>
        /// Word 145, at byte 0x244. The refresh interval takes the low 11 bits (0x7FF, up to 2047),
        /// and single-bit controls follow it from bit 11 upward.
        /// </summary>
        private const uint MC_REFRESH = 145;
            private const uint STAGGER_REF_INTERVAL_OFFSET = 0;
            private const uint STAGGER_REF_INTERVAL_WIDTH = 11;
            private const uint STAGGER_REF_INTERVAL_MASK = 0x7FF;
            private const uint STAGGER_REF_INTERVAL_D4 = 0;
            private const uint STAGGER_REF_STAGGER_EN_OFFSET = 11;
            private const uint STAGGER_REF_STAGGER_EN_WIDTH = 1;
            private const uint STAGGER_REF_STAGGER_EN_MASK = 0x800;
            private const uint STAGGER_REF_STAGGER_EN_D4 = 0;
            private const uint STAGGER_REF_STAGGER_MODE_OFFSET = 12;
            private const uint STAGGER_REF_STAGGER_MODE_WIDTH = 1;
            private const uint STAGGER_REF_STAGGER_MODE_MASK = 0x1000;
            private const uint STAGGER_REF_STAGGER_MODE_D4 = 0;
                private const uint STAGGER_DISABLE_STOLEN_REFRESH_OFFSET = 13;
                private const uint STAGGER_DISABLE_STOLEN_REFRESH_WIDTH = 1;
                private const uint STAGGER_DISABLE_STOLEN_REFRESH_MASK = 0x2000;
                private const uint STAGGER_DISABLE_STOLEN_REFRESH_D4 = 0;
                private const uint STAGGER_EN_REF_TYPE_DISPLAY_OFFSET = 14;
                private const uint STAGGER_EN_REF_TYPE_DISPLAY_WIDTH = 1;
                private const uint STAGGER_EN_REF_TYPE_DISPLAY_MASK = 0x400;
                private const uint STAGGER_EN_REF_TYPE_DISPLAY_D4 = 0;

        /// <summary>
        /// Word 146, at byte 0x248. It holds two adjacent 10-bit fields, bits 0-9 and 10-19. Their
        /// masks 0x3FF and 0xFFC00 do not overlap, so one field can be replaced without disturbing
        /// the other.
        /// </summary>
        private const uint TC_ZQCAL_H = 146;
            private const uint ZQCAL_ZQCS_PERIOD_OFFSET = 0;
            private const uint ZQCAL_ZQCS_PERIOD_WIDTH = 10;
            private const uint ZQCAL_ZQCS_PERIOD_MASK = 0x3FF;
            private const uint ZQCAL_ZQCS_PERIOD_D4 = 0;
            private const uint ZQCAL_TZQCS_OFFSET = 10;
            private const uint ZQCAL_TZQCS_WIDTH = 10;
            private const uint ZQCAL_TZQCS_MASK = 0xFFC00;
            private const uint ZQCAL_TZQCS_D4 = 0;


        /// <summary>
        /// Words 152 to 156, at bytes 0x260 to 0x270, share one layout. A 6-bit value for DIMM0
        /// sits in bits 0-5 and a 6-bit value for DIMM1 in bits 8-13, so each value ranges 0-63.
        /// Bits 6-7 and 14-31 are outside both fields.
        /// </summary>
        private const uint IDLE_ENERGY = 152;
            private const uint ENERGY_DIMM0_IDLE_ENERGY_OFFSET = 0;
            private const uint ENERGY_DIMM0_IDLE_ENERGY_WIDTH = 6;
            private const uint ENERGY_DIMM0_IDLE_ENERGY_MASK = 0x3F;
            private const uint ENERGY_DIMM0_IDLE_ENERGY_D4 = 0;
            private const uint ENERGY_DIMM1_IDLE_ENERGY_OFFSET = 8;
            private const uint ENERGY_DIMM1_IDLE_ENERGY_WIDTH = 6;
            private const uint ENERGY_DIMM1_IDLE_ENERGY_MASK = 0x3F00;
            private const uint ENERGY_DIMM1_IDLE_ENERGY_D4 = 0;
        /// <summary>
        /// Same two-field layout as the word above: DIMM0 in mask 0x3F and DIMM1 in mask 0x3F00.
        /// </summary>
        private const uint PD_ENERGY = 153;
            private const uint PD_DIMM0_PD_ENERGY_OFFSET = 0;
            private const uint PD_DIMM0_PD_ENERGY_WIDTH = 6;
            private const uint PD_DIMM0_PD_ENERGY_MASK = 0x3F;
            private const uint PD_DIMM0_PD_ENERGY_D4 = 0;
            private const uint PD_DIMM1_PD_ENERGY_OFFSET = 8;
            private const uint PD_DIMM1_PD_ENERGY_WIDTH = 6;
            private const uint PD_DIMM1_PD_ENERGY_MASK = 0x3F00;
            private const uint PD_DIMM1_PD_ENERGY_D4 = 0;
        /// <summary>
        /// Same two-field layout: DIMM0 in mask 0x3F and DIMM1 in mask 0x3F00.
        /// </summary>
        private const uint ACT_ENERGY = 154;
            private const uint ACT_DIMM0_ACT_ENERGY_OFFSET = 0;
            private const uint ACT_DIMM0_ACT_ENERGY_WIDTH = 6;
            private const uint ACT_DIMM0_ACT_ENERGY_MASK = 0x3F;
            private const uint ACT_DIMM0_ACT_ENERGY_D4 = 0;
            private const uint ACT_DIMM1_ACT_ENERGY_OFFSET = 8;
            private const uint ACT_DIMM1_ACT_ENERGY_WIDTH = 6;
            private const uint ACT_DIMM1_ACT_ENERGY_MASK = 0x3F00;
            private const uint ACT_DIMM1_ACT_ENERGY_D4 = 0;
        /// <summary>
        /// Same two-field layout: DIMM0 in mask 0x3F and DIMM1 in mask 0x3F00.
        /// </summary>
        private const uint RD_ENERGY = 155;
            private const uint RD_DIMM0_RD_ENERGY_OFFSET = 0;
            private const uint RD_DIMM0_RD_ENERGY_WIDTH = 6;
            private const uint RD_DIMM0_RD_ENERGY_MASK = 0x3F;
            private const uint RD_DIMM0_RD_ENERGY_D4 = 0;
            private const uint RD_DIMM1_RD_ENERGY_OFFSET = 8;
            private const uint RD_DIMM1_RD_ENERGY_WIDTH = 6;
            private const uint RD_DIMM1_RD_ENERGY_MASK = 0x3F00;
            private const uint RD_DIMM1_RD_ENERGY_D4 = 0;
        /// <summary>
        /// Same two-field layout: DIMM0 in mask 0x3F and DIMM1 in mask 0x3F00.
        /// </summary>
        private const uint WR_ENERGY = 156;
            private const uint WR_DIMM0_WR_ENERGY_OFFSET = 0;
            private const uint WR_DIMM0_WR_ENERGY_WIDTH = 6;
            private const uint WR_DIMM0_WR_ENERGY_MASK = 0x3F;
            private const uint WR_DIMM0_WR_ENERGY_D4 = 0;
            private const uint WR_DIMM1_WR_ENERGY_OFFSET = 8;
            private const uint WR_DIMM1_WR_ENERGY_WIDTH = 6;
            private const uint WR_DIMM1_WR_ENERGY_MASK = 0x3F00;
            private const uint WR_DIMM1_WR_ENERGY_D4 = 0;


        /// <summary>
        /// Word 158, at byte 0x278. Four 2-bit values, one per DIMM and rank pair in the order
        /// D0R0, D0R1, D1R0, D1R1, are packed into bits 0-7 at offsets 0, 2, 4 and 6. Each holds
        /// 0-3.
        /// </summary>
        private const uint ADD_DELAY = 158;
            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_D0R0 offset (0 Bits)
             */
            private const uint ADD_D0R0_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_D0R0 width (2 Bits)
            */
            private const uint ADD_D0R0_WIDTH = 2;
            /**
            * MCHBAR_REGISTER_MC_ADD_DELAY_D0R0 mask
            */
            private const uint ADD_D0R0_MASK = 0x3;
            private const uint ADD_D0R0_D4 = 0;

            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_D0R1 offset (2 Bits)
             */
            private const uint ADD_D0R1_OFFSET = 2;
            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_D0R1 width (2 Bits)
            */
            private const uint ADD_D0R1_WIDTH = 2;
            /**
            * MCHBAR_REGISTER_MC_ADD_DELAY_D0R1 mask
            */
            private const uint ADD_D0R1_MASK = 0xC;
            private const uint ADD_D0R1_D4 = 0;

            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_D1R0 offset (4 Bits)
             */
            private const uint ADD_D1R0_OFFSET = 4;
            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_D1R0 width (2 Bits)
            */
            private const uint ADD_D1R0_WIDTH = 2;
            /**
            * MCHBAR_REGISTER_MC_ADD_DELAY_D1R0 mask
            */
            private const uint ADD_D1R0_MASK = 0x30;
            private const uint ADD_D1R0_D4 = 0;

            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_D1R1 offset (6 Bits)
             */
            private const uint ADD_D1R1_OFFSET = 6;
            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_D1R1 width (2 Bits)
            */
            private const uint ADD_D1R1_WIDTH = 2;
            /**
            * MCHBAR_REGISTER_MC_ADD_DELAY_D1R1 mask
            */
            private const uint ADD_D1R1_MASK = 0xC0;
            private const uint ADD_D1R1_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_DEC_WRD offset (49 Bits)
             */
            private const uint ADD_DEC_WRD_OFFSET = 49;
            /**
             * MCHBAR_REGISTER_MC_ADD_DELAY_DEC_WRD width (1 Bits)
            */
            private const uint ADD_DEC_WRD_WIDTH = 1;
            /**
            * MCHBAR_REGISTER_MC_ADD_DELAY_DEC_WRD mask
            */
            private const uint ADD_DEC_WRD_MASK = 0x80000000;
            private const uint ADD_DEC_WRD_D4 = 0;

        /// <summary>
        /// Word 232. The low half carries MR0 fields in bits 0-11 and the high half carries MR1
        /// fields from bit 16. The pattern is the same in MR2MR3 and MR4MR5 below, so each word
        /// holds two mode registers.
        /// </summary>
        private const uint MR0MR1 = 232;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (0 Bits)
             */ 
            private const uint MR0_BL_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (2 Bits)
             */
            private const uint MR0_BL_WIDTH = 2;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR0_BL_MASK = 0x3;
            private const uint MR0_BL_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (2 Bits)
             */ 
            private const uint MR0_CL_A2_OFFSET = 2;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (1 Bits)
             */
            private const uint MR0_CL_A2_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR0_CL_A2_MASK = 0x4;
            private const uint MR0_CL_A2_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (3 Bits)
             */ 
            private const uint MR0_RBT_OFFSET = 3;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (1 Bits)
             */
            private const uint MR0_RBT_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR0_RBT_MASK = 0x8;
            private const uint MR0_RBT_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (4 Bits)
             */ 
            private const uint MR0_CL_OFFSET = 4;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (3 Bits)
             */
            private const uint MR0_CL_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR0_CL_MASK = 0x70;
            private const uint MR0_CL_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (7 Bits)
             */ 
            private const uint MR0_TM_OFFSET = 7;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (1 Bits)
             */
            private const uint MR0_TM_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR0_TM_MASK = 0x80;
            private const uint MR0_TM_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (8 Bits)
             */ 
            private const uint MR0_DLL_OFFSET = 8;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (1 Bits)
             */
            private const uint MR0_DLL_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR0_DLL_MASK = 0x100;
            private const uint MR0_DLL_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (9 Bits)
             */ 
            private const uint MR0_WR_RTP_OFFSET = 9;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (3 Bits)
             */
            private const uint MR0_WR_RTP_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR0_WR_RTP_MASK = 0xE00;
            private const uint MR0_WR_RTP_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (16 Bits)
             */ 
            private const uint MR1_DLL_OFFSET = 16;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (1 Bits)
             */
            private const uint MR1_DLL_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR1_DLL_MASK = 0x10000;
            private const uint MR1_DLL_D4 = 0;
             /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (17 Bits)
             */
            private const uint MR1_D_I_C_OFFSE = 17;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (2 Bits)
             */
            private const uint MR1_D_I_C_WIDTH = 2;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR1_D_I_C_MASK = 0x60000;
            private const uint MR1_D_I_C_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (19 Bits)
             */ 
            private const uint MR1_AL_OFFSET = 19;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (2 Bits)
             */
            private const uint MR1_AL_WIDTH = 2;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR1_AL_MASK = 0x18;
            private const uint MR1_AL_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (23 Bits)
             */ 
            private const uint MR1_LEVEL_OFFSET = 23;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (1 Bits)
             */
            private const uint MR1_LEVEL_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR1_LEVEL_MASK = 0x800000;
            private const uint MR1_LEVEL_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (24 Bits)
             */
            private const uint MR1_RTT_NOM_OFFSET = 24;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (3 Bits)
             */
            private const uint MR1_RTT_NOM_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR1_RTT_NOM_MASK = 0x7000000;
            private const uint MR1_RTT_NOM_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (27 Bits)
             */ 
            private const uint MR1_TDQS_OFFSET = 27;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (1 Bits)
             */
            private const uint MR1_TDQS_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR1_TDQS_MASK = 0x8000000;
            private const uint MR1_TDQS_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 offset (28 Bits)
             */ 
            private const uint MR1_QOFF_OFFSET = 28;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 width (1 Bits)
             */
            private const uint MR1_QOFF_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR0MR1 mask
             */
            private const uint MR1_QOFF_MASK = 0x10000000;
            private const uint MR1_QOFF_D4 = 0;
        
        /// <summary>
        /// Word 233. MR2 fields sit in the low half, from bit 3 to bit 12, and MR3 fields from bit
        /// 16 to bit 28.
        /// </summary>
        private const uint MR2MR3 = 233; 
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (3 Bits)
             */ 
            private const uint MR2_CWL_OFFSET = 3;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (3 Bits)
             */
            private const uint MR2_CWL_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR2_CWL_MASK = 0x38;
            private const uint MR2_CWL_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (6 Bits)
             */ 
            private const uint MR2_LPASR_OFFSET = 6;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (2 Bits)
             */
            private const uint MR2_LPASR_WIDTH = 2;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR2_LPASR_MASK = 0xC0;
            private const uint MR2_LPASR_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (9 Bits)
             */ 
            private const uint MR2_RTT_WR_OFFSET = 9;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (3 Bits)
             */
            private const uint MR2_RTT_WR_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR2_RTT_WR_MASK = 0xC00;
            private const uint MR2_RTT_WR_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (12 Bits)
             */ 
            private const uint MR2_W_CRC_OFFSET = 12;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (1 Bits)
             */
            private const uint MR2_W_CRC_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR2_W_CRC_MASK = 0x1000;
            private const uint MR2_W_CRC_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (16 Bits)
             */ 
            private const uint MR3_MPR_PAGE_OFFSET = 16;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (2 Bits)
             */
            private const uint MR3_MPR_PAGE_WIDTH = 2;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR3_MPR_PAGE_MASK = 0x30000;
            private const uint MR3_MPR_PAGE_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (18 Bits)
             */ 
            private const uint MR3_MPR_OFFSET = 18;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (1 Bits)
             */
            private const uint MR3_MPR_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR3_MPR_MASK = 0x40000;
            private const uint MR3_MPR_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (19 Bits)
             */ 
            private const uint MR3_GM_OFFSET = 19;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (1 Bits)
             */
            private const uint MR3_GM_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR3_GM_MASK = 0x80000;
            private const uint MR3_GM_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (20 Bits)
             */ 
            private const uint MR3_PDA_OFFSET = 20;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (1 Bits)
             */
            private const uint MR3_PDA_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR3_PDA_MASK = 0x100000;
            private const uint MR3_PDA_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (21 Bits)
             */ 
            private const uint MR3_TSR_OFFSET = 21;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (1 Bits)
             */
            private const uint MR3_TSR_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR3_TSR_MASK = 0x200000;
            private const uint MR3_TSR_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (22 Bits)
             */ 
            private const uint MR3_FGRM_OFFSET = 22;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (3 Bits)
             */
            private const uint MR3_FGRM_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR3_FGRM_MASK = 0x1C00000;
            private const uint MR3_FGRM_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (25 Bits)
             */ 
            private const uint MR3_WCMDL_OFFSET = 25;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (2 Bits)
             */
            private const uint MR3_WCMDL_WIDTH = 2;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR3_WCMDL_MASK = 0x6000000;
            private const uint MR3_WCMDL_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 offset (27 Bits)
             */ 
            private const uint MR3_MPR_READ_OFFSET = 27;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 width (2 Bits)
             */
            private const uint MR3_MPR_READ_WIDTH = 2;
            /**
             * MCHBAR_REGISTER_MC_MR2MR3 mask
             */
            private const uint MR3_MPR_READ_MASK = 0x18000000;
            private const uint MR3_MPR_READ_D4 = 0;

        /// <summary>
        /// Word 234. MR4 fields occupy bits 1-12 and MR5 fields start at bit 16.
        /// </summary>
        private const uint MR4MR5 = 234;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (1 Bits)
             */ 
            private const uint MR4_MAX_PD_OFFSET = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR4_MAX_PD_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_MAX_PD_MASK = 0x2;
            private const uint MR4_MAX_PD_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (2 Bits)
             */ 
            private const uint MR4_TCRR_OFFSET = 2;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR4_TCRR_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_TCRR_MASK = 0x4;
            private const uint MR4_TCRR_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (3 Bits)
             */ 
            private const uint MR4_TCRM_OFFSET = 3;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR4_TCRM_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_TCRM_MASK = 0x8;
            private const uint MR4_TCRM_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (4 Bits)
             */ 
            private const uint MR4_IVM_OFFSET = 4;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR4_IVM_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_IVM_MASK = 0x10;
            private const uint MR4_IVM_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (6 Bits)
             */ 
            private const uint MR4_C_CA_LAT_OFFSET = 6;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (3 Bits)
             */
            private const uint MR4_C_CA_LAT_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_C_CA_LAT_MASK = 0x1C0;
            private const uint MR4_C_CA_LAT_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (9 Bits)
             */ 
            private const uint MR4_SRA_OFFSET = 9;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR4_SRA_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_SRA_MASK = 0x200;
            private const uint MR4_SRA_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (10 Bits)
             */ 
            private const uint MR4_R_PRE_TM_OFFSET = 10;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR4_R_PRE_TM_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_R_PRE_TM_MASK = 0x400;
            private const uint MR4_R_PRE_TM_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (11 Bits)
             */ 
            private const uint MR4_R_PRE_OFFSET = 11;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR4_R_PRE_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_R_PRE_MASK = 0x800;
            private const uint MR4_R_PRE_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (12 Bits)
             */ 
            private const uint MR4_W_PRE_OFFSET = 12;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR4_W_PRE_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR4_W_PRE_MASK = 0x1000;
            private const uint MR4_W_PRE_D4 = 0;
             /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (16 Bits)
             */
            private const uint MR5_CA_PLM_OFFSET = 16;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (3 Bits)
             */
            private const uint MR5_CA_PLM_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_CA_PLM_MASK = 0x70000;
            private const uint MR5_CA_PLM_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (19 Bits)
             */ 
            private const uint MR5_CRC_EC_OFFSET = 19;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR5_CRC_EC_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_CRC_EC_MASK = 0x80000;
            private const uint MR5_CRC_EC_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (20 Bits)
             */ 
            private const uint MR5_CA_PES_OFFSET = 20;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR5_CA_PES_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_CA_PES_MASK = 0x100000;
            private const uint MR5_CA_PES_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (21 Bits)
             */ 
            private const uint MR5_ODT_IB_OFFSET = 21;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR5_ODT_IB_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_ODT_IB_MASK = 0x200000;
            private const uint MR5_ODT_IB_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (22 Bits)
             */ 
            private const uint MR5_RTT_PARK_OFFSET = 22;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (3 Bits)
             */
            private const uint MR5_RTT_PARK_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_RTT_PARK_MASK = 0x1C00000;
            private const uint MR5_RTT_PARK_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (25 Bits)
             */ 
            private const uint MR5_CA_PPE_OFFSET = 25;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (3 Bits)
             */
            private const uint MR5_CA_PPE_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_CA_PPE_MASK = 0x2000000;
            private const uint MR5_CA_PPE_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (26 Bits)
             */ 
            private const uint MR5_DATAMASK_OFFSET = 26;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR5_DATAMASK_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_DATAMASK_MASK = 0x4000000;
            private const uint MR5_DATAMASK_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (27 Bits)
             */ 
            private const uint MR5_WRITEDBI_OFFSET = 27;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (3 Bits)
             */
            private const uint MR5_WRITEDBI_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_WRITEDBI_MASK = 0x8000000;
            private const uint MR5_WRITEDBI_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 offset (28 Bits)
             */ 
            private const uint MR5_READ_DBI_OFFSET = 28;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 width (1 Bits)
             */
            private const uint MR5_READ_DBI_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR4MR5 mask
             */
            private const uint MR5_READ_DBI_MASK = 0x10000000;
            private const uint MR5_READ_DBI_D4 = 0;

        /// <summary>
        /// Word 235, holding a single mode register. A 6-bit value with range 0-63 sits at bits
        /// 0-5, two single-bit flags sit at 6 and 7, and a 2-bit field sits at 10-11.
        /// </summary>
        private const uint MR6 = 235;
            /**
             * MCHBAR_REGISTER_MC_MR6 offset (0 Bits)
             */ 
            private const uint MR6_VREFDQ_V_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_MC_MR6 width (6 Bits)
             */
            private const uint MR6_VREFDQ_V_WIDTH = 6;
            /**
             * MCHBAR_REGISTER_MC_MR6 mask
             */
            private const uint MR6_VREFDQ_V_MASK = 0x3F;
            private const uint MR6_VREFDQ_V_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR6 offset (6 Bits)
             */ 
            private const uint MR6_VREFDQ_R_OFFSET = 6;
            /**
             * MCHBAR_REGISTER_MC_MR6 width (1 Bits)
             */
            private const uint MR6_VREFDQ_R_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR6 mask
             */
            private const uint MR6_VREFDQ_R_MASK = 0x40;
            private const uint MR6_VREFDQ_R_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR6 offset (7 Bits)
             */ 
            private const uint MR6_VREFDQ_E_OFFSET = 7;
            /**
             * MCHBAR_REGISTER_MC_MR6 width (1 Bits)
             */
            private const uint MR6_VREFDQ_E_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MC_MR6 mask
             */
            private const uint MR6_VREFDQ_E_MASK = 0x80;
            private const uint MR6_VREFDQ_E_D4 = 0;
            /**
             * MCHBAR_REGISTER_MC_MR6 offset (10 Bits)
             */ 
            private const uint MR6_TCCD_L_OFFSET = 10;
            /**
             * MCHBAR_REGISTER_MC_MR6 width (2 Bits)
             */
            private const uint MR6_TCCD_L_WIDTH = 2;
            /**
             * MCHBAR_REGISTER_MC_MR6 mask
             */
            private const uint MR6_TCCD_L_MASK = 0xC00;
            private const uint MR6_TCCD_L_D4 = 0;

        /// <summary>
        /// Word 0, at byte 0x00 of the map. RetrieveTimingTable reads tRP, tRAS and tRTP from it.
        /// Example: for a word 0x18062C10, tRP = 0x18062C10 &amp; 0x3F = 16, tRAS = (&amp; 0x7F00)
        /// &gt;&gt; 8 = 44, tRTP = (&amp; 0xF0000) &gt;&gt; 16 = 6 and TWTP = (&amp; 0x7F000000)
        /// &gt;&gt; 24 = 24. Writes to these three fields go to mailbox index TC_PRE (7).
        /// </summary>
        private const uint PRE = 0;
            private const uint PRE_TRP_OFFSET = 0;
            private const uint PRE_TRP_WIDTH = 6;
            private const uint PRE_TRP_MASK = 0x3F;
            private const uint PRE_TRP_D4 = 8;
            /// <summary>
            /// Two bits at 6-7 sit between tRP and tRAS. The narrow masks in MRC_Write leave these
            /// bits unchanged when tRP or tRAS is edited.
            /// </summary>
            private const uint PRE_TRPab_OFFSET = 6;
            private const uint PRE_TRPab_WIDTH = 2;
            private const uint PRE_TRPab_MASK = 0xC0;
            private const uint PRE_TRPab_D4 = 0;
            /// <summary>
            /// tRAS field: 7 bits, so it can hold up to 127.
            /// </summary>
            private const uint PRE_TRAS_OFFSET = 8;
            private const uint PRE_TRAS_WIDTH = 7;
            private const uint PRE_TRAS_MASK = 0x7F00;
            private const uint PRE_TRAS_D4 = 28;
            /// <summary>
            /// tRTP field: 4 bits at 16-19, range 0-15, which is the maximum offered to the user.
            /// </summary>
            private const uint PRE_TRTP_OFFSET = 16;
            private const uint PRE_TRTP_WIDTH = 4;
            private const uint PRE_TRTP_MASK = 0xF0000;
            private const uint PRE_TRTP_D4 = 6;
            private const uint PRE_TWTP_OFFSET = 24;
            private const uint PRE_TWTP_WIDTH = 7;
            private const uint PRE_TWTP_MASK = 0x7F000000;
            private const uint PRE_TWTP_D4 = 24;

        /// <summary>
        /// Word 1, at byte 0x04. tFAW is the low 6 bits (0-63) and is read here for the table.
        /// Writes go to mailbox index TC_ACT (8). Two 4-bit fields follow at bits 8-11 and 12-15.
        /// </summary>
        private const uint ACT = 1;
            private const uint ACT_FAW_OFFSET = 0;
            private const uint ACT_FAW_WIDTH = 6;
            private const uint ACT_FAW_MASK = 0x3F;
            private const uint ACT_FAW_D4 = 16;
            private const uint ACT_TRRD_SG_OFFSET = 8;
            private const uint ACT_TRRD_SG_WIDTH = 4;
            private const uint ACT_TRRD_SG_MASK = 0xF00;
            private const uint ACT_TRRD_SG_D4 = 4;
            private const uint ACT_TRRD_DG_OFFSET = 12;
            private const uint ACT_TRRD_DG_WIDTH = 4;
            private const uint ACT_TRRD_DB_MASK = 0xF000;
            private const uint ACT_TRRD_DG_D4 = 4;

        /// <summary>
        /// Word 2, at byte 0x08. tCKE is the low nibble (mask 0xF, 0-15) and is read here. Edits go
        /// through mailbox index TC_PWRDN (17). The word's six fields run 4, 4, 6, 2, 7 and 7 bits
        /// wide from offsets 0, 4, 8, 14, 16 and 24.
        /// </summary>
        private const uint PWRDN = 2;
            private const uint PWRDN_TCKE_OFFSET = 0;
            private const uint PWRDN_TCKE_WIDTH = 4;
            private const uint PWRDN_TCKE_MASK = 0xF;
            private const uint PWRDN_TCKE_D4 = 4;
            private const uint PWRDN_XP_OFFSET = 4;
            private const uint PWRDN_XP_WIDTH = 4;
            private const uint PWRDN_XP_MASK = 0xF0;
            private const uint PWRDN_XP_D4 = 4;
            private const uint PWRDN_XPDLL_OFFSET = 8;
            private const uint PWRDN_XPDLL_WIDTH = 6;
            private const uint PWRDN_XPDLL_MASK = 0x3F00;
            private const uint PWRDN_XPDLL_D4 = 4;
            private const uint PWRDN_PRPDEN_OFFSET = 14;
            private const uint PWRDN_PRPDEN_WIDTH = 2;
            private const uint PWRDN_PRPDEN_MASK = 0xC000;
            private const uint PWRDN_PRPDEN_D4 = 1;
            private const uint PWRDN_RDPDEN_OFFSET = 16;
            private const uint PWRDN_RDPDEN_WIDTH = 7;
            private const uint PWRDN_RDPDEN_MASK = 0x7F0000;
            private const uint PWRDN_RDPDEN_D4 = 16;
            private const uint PWRDN_WRPDEN_OFFSET = 24;
            private const uint PWRDN_WRPDEN_WIDTH = 7;
            private const uint PWRDN_WRPDEN_MASK = 0x7F000000;
            private const uint PWRDN_WRPDEN_D4 = 4;

        /// <summary>
        /// Words 3 to 6 (bytes 0x0C to 0x18) share one shape. Four turnaround fields sit one per
        /// byte, at offsets 0, 8, 16 and 24, with the top bits of each byte unused. In each word
        /// they run in the order SG, DG, DR, DD.
        /// </summary>
        private const uint RDRD = 3;
            private const uint RDRD_RRSG_OFFSET = 0;
            private const uint RDRD_RRSG_WIDTH = 6;
            private const uint RDRD_RRSG_MASK = 0x3F;
            private const uint RDRD_RRSG_D4 = 4;
            private const uint RDRD_RRDG_OFFSET = 8;
            private const uint RDRD_RRDG_WIDTH = 6;
            private const uint RDRD_RRDG_MASK = 0x3F00;
            private const uint RDRD_RRDG_D4 = 4;
            private const uint RDRD_RRDR_OFFSET = 16;
            private const uint RDRD_RRDR_WIDTH = 6;
            private const uint RDRD_RRDR_MASK = 0x3F0000;
            private const uint RDRD_RRDR_D4 = 4;
            private const uint RDRD_RRDD_OFFSET = 24;
            private const uint RDRD_RRDD_WIDTH = 6;
            private const uint RDRD_RRDD_MASK = 0x3F000000;
            private const uint RDRD_RRDD_D4 = 4;

        /// <summary>
        /// Same four-per-byte shape as RDRD: each field is 6 bits at offsets 0, 8, 16 and 24.
        /// </summary>
        private const uint RDWR = 4;
            private const uint RDWR_RWSG_OFFSET = 0;
            private const uint RDWR_RWSG_WIDTH = 6;
            private const uint RDWR_RWSG_MASK = 0x3F;
            private const uint RDWR_RWSG_D4 = 4;
            private const uint RDWR_RWDG_OFFSET = 8;
            private const uint RDWR_RWDG_WIDTH = 6;
            private const uint RDWR_RWDG_MASK = 0x3F00;
            private const uint RDWR_RWDG_D4 = 4;
            private const uint RDWR_RWDR_OFFSET = 16;
            private const uint RDWR_RWDR_WIDTH = 6;
            private const uint RDWR_RWDR_MASK = 0x3F0000;
            private const uint RDWR_RWDR_D4 = 4;
            private const uint RDWR_RWDD_OFFSET = 24;
            private const uint RDWR_RWDD_WIDTH = 6;
            private const uint RDWR_RWDD_MASK = 0x3F000000;
            private const uint RDWR_RWDD_D4 = 4;

        /// <summary>
        /// Same shape, except the first field is 7 bits wide (mask 0x7F, up to 127) while the other
        /// three remain 6 bits.
        /// </summary>
        private const uint WRRD = 5;
            private const uint WRRD_WRSG_OFFSET = 0;
            private const uint WRRD_WRSG_WIDTH = 7;
            private const uint WRRD_WRSG_MASK = 0x7F;
            private const uint WRRD_WRSG_D4 = 4;
            private const uint WRRD_WRDG_OFFSET = 8;
            private const uint WRRD_WRDG_WIDTH = 6;
            private const uint WRRD_WRDG_MASK = 0x3F00;
            private const uint WRRD_WRDG_D4 = 4;
            private const uint WRRD_WRDR_OFFSET = 16;
            private const uint WRRD_WRDR_WIDTH = 6;
            private const uint WRRD_WRDR_MASK = 0x3F0000;
            private const uint WRRD_WRDR_D4 = 4;
            private const uint WRRD_WRDD_OFFSET = 24;
            private const uint WRRD_WRDD_WIDTH = 6;
            private const uint WRRD_WRDD_MASK = 0x3F000000;
            private const uint WRRD_WRDD_D4 = 4;

        /// <summary>
        /// Same four 6-bit fields at offsets 0, 8, 16 and 24.
        /// </summary>
        private const uint WRWR = 6;
            private const uint WRWR_WWSG_OFFSET = 0;
            private const uint WRWR_WWSG_WIDTH = 6;
            private const uint WRWR_WWSG_MASK = 0x3F;
            private const uint WRWR_WWSG_D4 = 4;
            private const uint WRWR_WWDG_OFFSET = 8;
            private const uint WRWR_WWDG_WIDTH = 6;
            private const uint WRWR_WWDG_MASK = 0x3F00;
            private const uint WRWR_WWDG_D4 = 4;
            private const uint WRWR_WWDR_OFFSET = 16;
            private const uint WRWR_WWDR_WIDTH = 6;
            private const uint WRWR_WWDR_MASK = 0x3F0000;
            private const uint WRWR_WWDR_D4 = 4;
            private const uint WRWR_WWDD_OFFSET = 24;
            private const uint WRWR_WWDD_WIDTH = 6;
            private const uint WRWR_WWDD_MASK = 0x3F000000;
            private const uint WRWR_WWDD_D4 = 4;

        /// <summary>
        /// Word 7, at byte 0x1C. Fourteen fields of 1 to 4 bits cover every bit of the word except
        /// bit 7. Each mask is WIDTH ones at OFFSET. For example, CFG_CAL is 3 bits at 29: 0x7
        /// &lt;&lt; 29 = 0xE0000000.
        /// </summary>
        private const uint CFG = 7;
            private const uint CFG_DRAM_TECH_OFFSET = 0;
            private const uint CFG_DRAM_TECH_WIDTH = 2;
            private const uint CFG_DRAM_TECH_MASK = 0x3;
            private const uint CFG_DRAM_TECH_D4 = 0;
            private const uint CFG_CMD_STRETCH_OFFSET = 2;
            private const uint CFG_CMD_STRETCH_WIDTH = 2;
            private const uint CFG_CMD_STRETCH_MASK = 0xC;
            private const uint CFG_CMD_STRETCH_D4 = 0;
            private const uint CFG_N1_RATIO_OFFSET = 4;
            private const uint CFG_N1_RATIO_WIDTH = 3;
            private const uint CFG_N1_RATIO_MASK = 0x70;
            private const uint CFG_N1_RATIO_D4 = 1;
            private const uint CFG_ADDR_MIRROR_OFFSET = 8;
            private const uint CFG_ADDR_MIRROR_WIDTH = 2;
            private const uint CFG_ADDR_MIRROR_MASK = 0x300;
            private const uint CFG_ADDR_MIRROR_D4 = 0;
            private const uint CFG_X8_DEVICE_OFFSET = 10;
            private const uint CFG_X8_DEVICE_WIDTH = 2;
            private const uint CFG_X8_DEVICE_MASK = 0xC00;
            private const uint CFG_X8_DEVICE_D4 = 0;
            private const uint CFG_CPDED_OFFSET = 12;
            private const uint CFG_CPDED_WIDTH = 3;
            private const uint CFG_CPDED_MASK = 0x7000;
            private const uint CFG_CPDED_D4 = 1;
            private const uint CFG_LPDDR_2N_CS_MRW_OFFSET = 15;
            private const uint CFG_LPDDR_2N_CS_MRW_WIDTH = 1;
            private const uint CFG_LPDDR_2N_CS_MRW_MASK = 0x8000;
            private const uint CFG_LPDDR_2N_CS_MRW_D4 = 0;
            private const uint CFG_RESET_ON_COMMAND_OFFSET = 16;
            private const uint CFG_RESET_ON_COMMAND_WIDTH = 4;
            private const uint CFG_RESET_ON_COMMAND_MASK = 0xF0000;
            private const uint CFG_RESET_ON_COMMAND_D4 = 0;
            private const uint CFG_RESET_DELAY_OFFSET = 20;
            private const uint CFG_RESET_DELAY_WIDTH = 3;
            private const uint CFG_RESET_DELAY_MASK = 0x700000;
            private const uint CFG_RESET_DELAY_D4 = 0;
            private const uint CFG_CMD_3ST_OFFSET = 23;
            private const uint CFG_CMD_3ST_WIDTH = 1;
            private const uint CFG_CMD_3ST_MASK = 0x800000;
            private const uint CFG_CMD_3ST_D4 = 0;
            private const uint CFG_CK_TO_CKE_OFFSET = 24;
            private const uint CFG_CK_TO_CKE_WIDTH = 3;
            private const uint CFG_CK_TO_CKE_MASK = 0x7000000;
            private const uint CFG_CK_TO_CKE_D4 = 2;
            private const uint CFG_EN_ODT_MATRIX_OFFSET = 27;
            private const uint CFG_EN_ODT_MATRIX_WIDTH = 1;
            private const uint CFG_EN_ODT_MATRIX_MASK = 0x8000000;
            private const uint CFG_EN_ODT_MATRIX_D4 = 0;
            private const uint CFG_DDR_LOW_FREQ_OFFSET = 28;
            private const uint CFG_DDR_LOW_FREQ_WIDTH = 1;
            private const uint CFG_DDR_LOW_FREQ_MASK = 0x10000000;
            private const uint CFG_DDR_LOW_FREQ_D4 = 0;
            private const uint CFG_CAL_OFFSET = 29;
            private const uint CFG_CAL_WIDTH = 3;
            private const uint CFG_CAL_MASK = 0xE0000000;
            private const uint CFG_CAL_D4 = 0;

        /// <summary>
        /// Word 8, at byte 0x20. It holds one 7-bit value per rank, ranks 0-3, at offsets 0, 8, 16
        /// and 24, each 0-127.
        /// </summary>
        private const uint ROUNDTRIP_LATENCY = 8;
            private const uint RTL_R0_LATENCY_OFFSET = 0;
            private const uint RTL_R0_LATENCY_WIDTH = 7;
            private const uint RTL_R0_LATENCY_MASK = 0x7F;
            private const uint RTL_R0_LATENCY_D4 = 25;
            private const uint RTL_R1_LATENCY_OFFSET = 8;
            private const uint RTL_R1_LATENCY_WIDTH = 7;
            private const uint RTL_R1_LATENCY_MASK = 0x7F00;
            private const uint RTL_R1_LATENCY_D4 = 25;
            private const uint RTL_R2_LATENCY_OFFSET = 16;
            private const uint RTL_R2_LATENCY_WIDTH = 7;
            private const uint RTL_R2_LATENCY_MASK = 0x7F0000;
            private const uint RTL_R2_LATENCY_D4 = 25;
            private const uint RTL_R3_LATENCY_OFFSET = 24;
            private const uint RTL_R3_LATENCY_WIDTH = 7;
            private const uint RTL_R3_LATENCY_MASK = 0x7F000000;
            private const uint RTL_R3_LATENCY_D4 = 25;

        /// <summary>
        /// Word 9, at byte 0x24. The low 16 bits hold one 4-bit value per rank, ranks 0-3. Above
        /// them are a 7-bit field at 16-22 and a 7-bit field at 24-30.
        /// </summary>
        private const uint IO_LATENCY = 9;
            private const uint IOL_R0_FLYBY_OFFSET = 0;
            private const uint IOL_R0_FLYBY_WIDTH = 4;
            private const uint IOL_R0_FLYBY_MASK = 0xF;
            private const uint IOL_R0_FLYBY_D4 = 0;
            private const uint IOL_R1_FLYBY_OFFSET = 4;
            private const uint IOL_R1_FLYBY_WIDTH = 4;
            private const uint IOL_R1_FLYBY_MASK = 0xF0;
            private const uint IOL_R1_FLYBY_D4 = 0;
            private const uint IOL_R2_FLYBY_OFFSET = 8;
            private const uint IOL_R2_FLYBY_WIDTH = 4;
            private const uint IOL_R2_FLYBY_MASK = 0xF00;
            private const uint IOL_R2_FLYBY_D4 = 0;
            private const uint IOL_R3_FLYBY_OFFSET = 12;
            private const uint IOL_R3_FLYBY_WIDTH = 4;
            private const uint IOL_R3_FLYBY_MASK = 0xF000;
            private const uint IOL_R3_FLYBY_D4 = 0;
            private const uint IOL_IOL_OFFSET = 16;
            private const uint IOL_IOL_WIDTH = 7;
            private const uint IOL_IOL_MASK = 0x7F0000;
            private const uint IOL_IOL_D4 = 21;
            private const uint IOL_RFR_DELAY_OFFSET = 24;
            private const uint IOL_RFR_DELAY_WIDTH = 7;
            private const uint IOL_RFR_DELAY_MASK = 0x7F000000;
            private const uint IOL_RFR_DELAY_D4 = 14;

        /// <summary>
        /// Word 10, at byte 0x28. Bits 0-25 are single-bit controls, bits 26-29 form a 4-bit spare
        /// field, and bits 30 and 31 are two more single-bit controls. Together they account for
        /// all 32 bits, and each mask equals 1 &lt;&lt; OFFSET for the single bits.
        /// </summary>
        private const uint SCHED_CBIT = 10;
            private const uint CBIT_DIS_OPP_CAS_OFFSET = 0;
            private const uint CBIT_DIS_OPP_CAS_WIDTH = 1;
            private const uint CBIT_DIS_OPP_CAS_MASK = 0x1;
            private const uint CBIT_DIS_OPP_CAS_D4 = 0;
            private const uint CBIT_DIS_OPP_IS_CAS_OFFSET = 1;
            private const uint CBIT_DIS_OPP_IS_CAS_WIDTH = 1;
            private const uint CBIT_DIS_OPP_IS_CAS_MASK = 0x2;
            private const uint CBIT_DIS_OPP_IS_CAS_D4 = 0;
            private const uint CBIT_DIS_OPP_RAS_OFFSET = 2;
            private const uint CBIT_DIS_OPP_RAS_WIDTH = 1;
            private const uint CBIT_DIS_OPP_RAS_MASK = 0x4;
            private const uint CBIT_DIS_OPP_RAS_D4 = 1;
            private const uint CBIT_DIS_OPP_IS_RAS_OFFSET = 3;
            private const uint CBIT_DIS_OPP_IS_RAS_WIDTH = 1;
            private const uint CBIT_DIS_OPP_IS_RAS_MASK = 0x8;
            private const uint CBIT_DIS_OPP_IS_RAS_D4 = 0;
            private const uint CBIT_DIS_2C_BYP_OFFSET = 4;
            private const uint CBIT_DIS_2C_BYP_WIDTH = 1;
            private const uint CBIT_DIS_2C_BYP_MASK = 0x10;
            private const uint CBIT_DIS_2C_BYP_D4 = 0;
            private const uint CBIT_DIS_DEPRD_OPT_OFFSET = 5;
            private const uint CBIT_DIS_DEPRD_OPT_WIDTH = 1;
            private const uint CBIT_DIS_DEPRD_OPT_MASK = 0x20;
            private const uint CBIT_DIS_DEPRD_OPT_D4 = 0;
            private const uint CBIT_DIS_PT_IT_OFFSET = 6;
            private const uint CBIT_DIS_PT_IT_WIDTH = 1;
            private const uint CBIT_DIS_PT_IT_MASK = 0x40;
            private const uint CBIT_DIS_PT_IT_D4 = 0;
            private const uint CBIT_DIS_PRCNT_RING_OFFSET = 7;
            private const uint CBIT_DIS_PRCNT_RING_WIDTH = 1;
            private const uint CBIT_DIS_PRCNT_RING_MASK = 0x80;
            private const uint CBIT_DIS_PRCNT_RING_D4 = 0;
            private const uint CBIT_DIS_PRCNT_SA_OFFSET = 8;
            private const uint CBIT_DIS_PRCNT_SA_WIDTH = 1;
            private const uint CBIT_DIS_PRCNT_SA_MASK = 0x100;
            private const uint CBIT_DIS_PRCNT_SA_D4 = 0;
            private const uint CBIT_DIS_BLKR_PH_OFFSET = 9;
            private const uint CBIT_DIS_BLKR_PH_WIDTH = 1;
            private const uint CBIT_DIS_BLKR_PH_MASK = 0x200;
            private const uint CBIT_DIS_BLKR_PH_D4 = 0;
            private const uint CBIT_DIS_BLKR_PE_OFFSET = 10;
            private const uint CBIT_DIS_BLKR_PE_WIDTH = 1;
            private const uint CBIT_DIS_BLKR_PE_MASK = 0x400;
            private const uint CBIT_DIS_BLKR_PE_D4 = 0;
            private const uint CBIT_DIS_BLKR_PM_OFFSET = 11;
            private const uint CBIT_DIS_BLKR_PM_WIDTH = 1;
            private const uint CBIT_DIS_BLKR_PM_MASK = 0x800;
            private const uint CBIT_DIS_BLKR_PM_D4 = 0;
            private const uint CBIT_DIS_ODT_OFFSET = 12;
            private const uint CBIT_DIS_ODT_WIDTH = 1;
            private const uint CBIT_DIS_ODT_MASK = 0x1000;
            private const uint CBIT_DIS_ODT_D4 = 0;
            private const uint CBIT_OE_ALW_OFF_OFFSET = 13;
            private const uint CBIT_OE_ALW_OFF_WIDTH = 1;
            private const uint CBIT_OE_ALW_OFF_MASK = 0x2000;
            private const uint CBIT_OE_ALW_OFF_D4 = 0;
            private const uint CBIT_BLOCK_RPQ_OFFSET = 14;
            private const uint CBIT_BLOCK_RPQ_WIDTH = 1;
            private const uint CBIT_BLOCK_RPQ_MASK = 0x4000;
            private const uint CBIT_BLOCK_RPQ_D4 = 0;
            private const uint CBIT_BLOCK_IPQ_OFFSET = 15;
            private const uint CBIT_BLOCK_IPQ_WIDTH = 1;
            private const uint CBIT_BLOCK_IPQ_MASK = 0x8000;
            private const uint CBIT_BLOCK_IPQ_D4 = 0;
            private const uint CBIT_BLOCK_WPQ_OFFSET = 16;
            private const uint CBIT_BLOCK_WPQ_WIDTH = 1;
            private const uint CBIT_BLOCK_WPQ_MASK = 0x10000;
            private const uint CBIT_BLOCK_WPQ_D4 = 0;
            private const uint CBIT_DIS_ZQ_OFFSET = 17;
            private const uint CBIT_DIS_ZQ_WIDTH = 1;
            private const uint CBIT_DIS_ZQ_MASK = 0x20000;
            private const uint CBIT_DIS_ZQ_D4 = 0;
            private const uint CBIT_DIS_TT_OFFSET = 18;
            private const uint CBIT_DIS_TT_WIDTH = 1;
            private const uint CBIT_DIS_TT_MASK = 0x40000;
            private const uint CBIT_DIS_TT_D4 = 0;
            private const uint CBIT_DIS_OPP_REF_OFFSET = 19;
            private const uint CBIT_DIS_OPP_REF_WIDTH = 1;
            private const uint CBIT_DIS_OPP_REF_MASK = 0x80000;
            private const uint CBIT_DIS_OPP_REF_D4 = 0;
            private const uint CBIT_LONG_ZQ_OFFSET = 20;
            private const uint CBIT_LONG_ZQ_WIDTH = 1;
            private const uint CBIT_LONG_ZQ_MASK = 0x100000;
            private const uint CBIT_LONG_ZQ_D4 = 0;
            private const uint CBIT_DIS_SRX_ZQ_OFFSET = 21;
            private const uint CBIT_DIS_SRX_ZQ_WIDTH = 1;
            private const uint CBIT_DIS_SRX_ZQ_MASK = 0x200000;
            private const uint CBIT_DIS_SRX_ZQ_D4 = 0;
            private const uint CBIT_SERIALIZE_ZQ_OFFSET = 22;
            private const uint CBIT_SERIALIZE_ZQ_WIDTH = 1;
            private const uint CBIT_SERIALIZE_ZQ_MASK = 0x400000;
            private const uint CBIT_SERIALIZE_ZQ_D4 = 0;
            private const uint CBIT_ZQ_FAST_EXEC_OFFSET = 23;
            private const uint CBIT_ZQ_FAST_EXEC_WIDTH = 1;
            private const uint CBIT_ZQ_FAST_EXEC_MASK = 0x800000;
            private const uint CBIT_ZQ_FAST_EXEC_D4 = 0;
            private const uint CBIT_DIS_DRIVENOP_OFFSET = 24;
            private const uint CBIT_DIS_DRIVENOP_WIDTH = 1;
            private const uint CBIT_DIS_DRIVENOP_MASK = 0x1000000;
            private const uint CBIT_DIS_DRIVENOP_D4 = 0;
            private const uint CBIT_DIS_IDLE_PREEMPT_OFFSET = 25;
            private const uint CBIT_DIS_IDLE_PREEMPT_WIDTH = 1;
            private const uint CBIT_DIS_IDLE_PREEMPT_MASK = 0x2000000;
            private const uint CBIT_DIS_IDLE_PREEMPT_D4 = 0;
            private const uint CBIT_SPARE_OFFSET = 26;
            private const uint CBIT_SPARE_WIDTH = 4;
            private const uint CBIT_SPARE_MASK = 0x3C000000;
            private const uint CBIT_SPARE_D4 = 0;
            private const uint CBIT_DIS_5CYC_READ_GAP_OFFSET = 30;
            private const uint CBIT_DIS_5CYC_READ_GAP_WIDTH = 1;
            private const uint CBIT_DIS_5CYC_READ_GAP_MASK = 0x40000000;
            private const uint CBIT_DIS_5CYC_READ_GAP_D4 = 0;
            private const uint CBIT_DIS_CLK_GATE_OFFSET = 31;
            private const uint CBIT_DIS_CLK_GATE_WIDTH = 1;
            private const uint CBIT_DIS_CLK_GATE_MASK = 0x80000000;
            private const uint CBIT_DIS_CLK_GATE_D4 = 0;

        private const uint SCHED_SECOND_CBIT = 11;
            private const uint SECOND_DIS_SRX_MR4_OFFSET = 0;
            private const uint SECOND_DIS_SRX_MR4_WIDTH = 1;
            private const uint SECOND_DIS_SRX_MR4_MASK = 0x1;
            private const uint SECOND_DIS_SRX_MR4_D4 = 0;
            private const uint SECOND_DIS_CK_TRISTATE_OFFSET = 1;
            private const uint SECOND_DIS_CK_TRISTATE_WIDTH = 1;
            private const uint SECOND_DIS_CK_TRISTATE_MASK = 0x2;
            private const uint SECOND_DIS_CK_TRISTATE_D4 = 0;
            private const uint SECOND_DIS_BURST_REF_LIMIT_OFFSET = 2;
            private const uint SECOND_DIS_BURST_REF_LIMIT_WIDTH = 1;
            private const uint SECOND_DIS_BURST_REF_LIMIT_MASK = 0x4;
            private const uint SECOND_DIS_BURST_REF_LIMIT_D4 = 1;
            private const uint SECOND_DIS_BUS_RETAIN_OFFSET = 3;
            private const uint SECOND_DIS_BUS_RETAIN_WIDTH = 1;
            private const uint SECOND_DIS_BUS_RETAIN_MASK = 0x8;
            private const uint SECOND_DIS_BUS_RETAIN_D4 = 0;
            private const uint SECOND_DIS_ASYNC_ODT_OFFSET = 4;
            private const uint SECOND_DIS_ASYNC_ODT_WIDTH = 1;
            private const uint SECOND_DIS_ASYNC_ODT_MASK = 0x10;
            private const uint SECOND_DIS_ASYNC_ODT_D4 = 0;
            private const uint SECOND_DIS_SRX_RESET_OFFSET = 5;
            private const uint SECOND_DIS_SRX_RESET_WIDTH = 1;
            private const uint SECOND_DIS_SRX_RESET_MASK = 0x20;
            private const uint SECOND_DIS_SRX_RESET_D4 = 0;
            private const uint SECOND_DIS_TCWL5_2QCLK_ADD_OFFSET = 6;
            private const uint SECOND_DIS_TCWL5_2QCLK_ADD_WIDTH = 1;
            private const uint SECOND_DIS_TCWL5_2QCLK_ADD_MASK = 0x40;
            private const uint SECOND_DIS_TCWL5_2QCLK_ADD_D4 = 0;
            private const uint SECOND_DIS_SRX_MRS_MR4_OFFSET = 7;
            private const uint SECOND_DIS_SRX_MRS_MR4_WIDTH = 1;
            private const uint SECOND_DIS_SRX_MRS_MR4_MASK = 0x80;
            private const uint SECOND_DIS_SRX_MRS_MR4_D4 = 0;
            private const uint SECOND_DIS_OPP_REF_IDLE_DELAY_OFFSET = 8;
            private const uint SECOND_DIS_OPP_REF_IDLE_DELAY_WIDTH = 1;
            private const uint SECOND_DIS_OPP_REF_IDLE_DELAY_MASK = 0x100;
            private const uint SECOND_DIS_OPP_REF_IDLE_DELAY_D4 = 0;
            private const uint SECOND_DIS_IGNORE_1ST_TREFI_OFFSET = 9;
            private const uint SECOND_DIS_IGNORE_1ST_TREFI_WIDTH = 1;
            private const uint SECOND_DIS_IGNORE_1ST_TREFI_MASK = 0x200;
            private const uint SECOND_DIS_IGNORE_1ST_TREFI_D4 = 0;
            private const uint SECOND_ECHO_MASK_OFFSET = 10;
            private const uint SECOND_ECHO_MASK_WIDTH = 6;
            private const uint SECOND_ECHO_MASK_MASK = 0xFC00;
            private const uint SECOND_ECHO_MASK_D4 = 0;
            private const uint SECOND_SPARE_OFFSET = 11;
            private const uint SECOND_SPARE_WIDTH = 22;
            private const uint SECOND_SPARE_MASK = 0xFFFF0000;
            private const uint SECOND_SPARE_D4 = 0;

        private const uint DFT_MISC = 12;
            private const uint MISC_WDAR_OFFSET = 0;
            private const uint MISC_WDAR_WIDTH = 1;
            private const uint MISC_WDAR_MASK = 0x1;
            private const uint MISC_WDAR_D4 = 0;
            private const uint MISC_WDB_BLOCK_EN_OFFSET = 0;
            private const uint MISC_WDB_BLOCK_EN_WIDTH = 1;
            private const uint MISC_WDB_BLOCK_EN_MASK = 0x1;
            private const uint MISC_WDB_BLOCK_EN_D4 = 0;
            private const uint MISC_FORCE_RCV_OFFSET = 4;
            private const uint MISC_FORCE_RCV_WIDTH = 1;
            private const uint MISC_FORCE_RCV_MASK = 0x10;
            private const uint MISC_FORCE_RCV_D4 = 0;
            private const uint MISC_DDR_QUAL_OFFSET = 8;
            private const uint MISC_DDR_QUAL_WIDTH = 2;
            private const uint MISC_DDR_QUAL_MASK = 0x300;
            private const uint MISC_DDR_QUAL_D4 = 0;
            private const uint MISC_QUAL_DELAY_OFFSET = 10;
            private const uint MISC_QUAL_DELAY_WIDTH = 5;
            private const uint MISC_QUAL_DELAY_MASK = 0x7C00;
            private const uint MISC_QUAL_DELAY_D4 = 0;
            private const uint MISC_QUAL_LENGTH_OFFSET = 15;
            private const uint MISC_QUAL_LENGTH_WIDTH = 2;
            private const uint MISC_QUAL_LENGTH_MASK = 0x18000;
            private const uint MISC_QUAL_LENGTH_D4 = 0;
            private const uint MISC_DFT_BLOCK_ENABLE_OFFSET = 17;
            private const uint MISC_DFT_BLOCK_ENABLE_WIDTH = 1;
            private const uint MISC_DFT_BLOCK_ENABLE_MASK = 0x20000;
            private const uint MISC_DFT_BLOCK_ENABLE_D4 = 0;
            private const uint MISC_STRETCH_MOD_OFFSET = 24;
            private const uint MISC_STRETCH_MOD_WIDTH = 2;
            private const uint MISC_STRETCH_MOD_MASK = 0x3000000;
            private const uint MISC_STRETCH_MOD_D4 = 0;
            private const uint MISC_STF_OFFSET = 26;
            private const uint MISC_STF_WIDTH = 3;
            private const uint MISC_STF_MASK = 0x1C000000;
            private const uint MISC_STF_D4 = 0;

        /// <summary>
        /// Word 14, at byte 0x38. It holds two 10-bit values, 0-1023, at bits 0-9 and 16-25.
        /// </summary>
        private const uint SC_PR_CNT_CONFIG = 14;
            /**
             * MCHBAR_REGISTER_SC_PR_CNT_CONFIG offset (0 Bits)
             */
            private const uint CONFIG_RING_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_SC_PR_CNT_CONFIG width (10 Bits)
             */
            private const uint CONFIG_RING_WIDTH = 10;
            /**
             * MCHBAR_REGISTER_SC_PR_CNT_CONFIG mask
             */
            private const uint CONFIG_RING_MASK = 0x3FF;
            private const uint CONFIG_RING_D4 = 64;

            private const uint CONFIG_SA_OFFSET = 16;
            /**
             * MCHBAR_REGISTER_SC_PR_CNT_CONFIG width (10 Bits)
             */
            private const uint CONFIG_SA_WIDTH = 10;
            /**
             * MCHBAR_REGISTER_SC_PR_CNT_CONFIG mask
             */
            private const uint CONFIG_SA_MASK = 0x3FF0000;
            private const uint CONFIG_SA_D4 = 256;

        /// <summary>
        /// Word 15, at byte 0x3C. It holds two 8-bit values at bits 0-7 and 16-23.
        /// </summary>
        private const uint SC_PCIT_H = 15;
            /**
            * MCHBAR_REGISTER_SC_PCIT_H offset (0 Bits)
            */
            private const uint PCIT_PCIT_OFFSET = 0;
            /**
            * MCHBAR_REGISTER_SC_PCIT_H width (8 Bits)
            */
            private const uint PCIT_PCIT_WIDTH = 8;
            /**
            * MCHBAR_REGISTER_SC_PCIT_H mask
            */
            private const uint PCIT_PCIT_MASK = 0xFF;
            private const uint PCIT_PCIT_D4 = 64;
            /**
            * MCHBAR_REGISTER_SC_PCIT_H offset (16 Bits)
            */
            private const uint PCIT_PCIT_GT_OFFSET = 16;
            /**
            * MCHBAR_REGISTER_SC_PCIT_H width (8 Bits)
            */
            private const uint PCIT_PCIT_GT_WIDTH = 8;
            /**
            * MCHBAR_REGISTER_SC_PCIT_H mask
            */
            private const uint PCIT_PCIT_GT_MASK = 0xFF0000;
            private const uint PCIT_PCIT_GT_D4 = 0;

        private const uint PM_PDWN_CONFIG_H = 16;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H offset (0 Bits)
            */
            private const uint CONFIG_PDWN_IDLE_COUNTER_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H width (12 Bits)
            */
            private const uint CONFIG_PDWN_IDLE_COUNTER_WIDTH = 12;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H mask
            */
            private const uint CONFIG_PDWN_IDLE_COUNTER_MASK = 0xFFF;
            private const uint CONFIG_PDWN_IDLE_COUNTER_D4 = 0;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H offset (12 Bits)
            */
            private const uint CONFIG_APD_OFFSET = 12;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H width (1 Bits)
            */
            private const uint CONFIG_APD_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H mask
            */
            private const uint CONFIG_APD_MASK = 0x1000;
            private const uint CONFIG_APD_D4 = 0;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H offset (13 Bits)
            */
            private const uint CONFIG_PPD_OFFSET = 13;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H width (1 Bits)
            */
            private const uint CONFIG_PPD_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H mask
            */
            private const uint CONFIG_PPD_MASK = 0x20000;
            private const uint CONFIG_PPD_D4 = 0;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H offset (14 Bits)
            */
            private const uint CONFIG_SLOW_EXIT_OFFSET = 14;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H width (1 Bits)
            */
            private const uint CONFIG_SLOW_EXIT_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H mask
            */
            private const uint CONFIG_SLOW_EXIT_MASK = 0x40000;
            private const uint CONFIG_SLOW_EXIT_D4 = 0;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H offset (15 Bits)
            */
            private const uint CONFIG_GLOBAL_PD_OFFSET = 15;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H width (1 Bits)
            */
            private const uint CONFIG_GLOBAL_PD_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H mask
            */
            private const uint CONFIG_GLOBAL_PD_MASK = 0x80000;
            private const uint CONFIG_GLOBAL_PD_D4 = 0;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H offset (16 Bits)
            */
            private const uint CONFIG_TT_IDLE_COUNTER_OFFSET = 16;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H width (8 Bits)
            */
            private const uint CONFIG_TT_IDLE_COUNTER_WIDTH = 8;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H mask
            */
            private const uint CONFIG_TT_IDLE_COUNTER_MASK = 0xFF0000;
            private const uint CONFIG_TT_IDLE_COUNTER_D4 = 0;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H offset (24 Bits)
            */
            private const uint CONFIG_DIS_CKE_TT_OFFSET = 24;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H width (1 Bits)
            */
            private const uint CONFIG_DIS_CKE_TT_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_PM_PDWN_CONFIG_H mask
            */
            private const uint CONFIG_DIS_CKE_TT_MASK = 0x1000000;
            private const uint CONFIG_DIS_CKE_TT_D4 = 0;

        /// <summary>
        /// Word 17, at byte 0x44. Three single-bit controls sit at bits 0-2 and a 4-bit count sits
        /// at bits 3-6 (0xF &lt;&lt; 3 = 0x78).
        /// </summary>
        private const uint WMM_READ_CONFIG_H = 17;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H offset (0 Bits)
            */
            private const uint WMM_DIS_OPP_RD_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H width (1 Bits)
            */
            private const uint WMM_DIS_OPP_RD_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H mask
            */
            private const uint WMM_DIS_OPP_RD_MASK = 0x1;
            private const uint WMM_DIS_OPP_RD_D4 = 0;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H offset (1 Bits)
            */
            private const uint WMM_ACT_ENABLE_OFFSET = 1;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H width (1 Bits)
            */
            private const uint WMM_ACT_ENABLE_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H mask
            */
            private const uint WMM_ACT_ENABLE_MASK = 0x2;
            private const uint WMM_ACT_ENABLE_D4 = 1;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H offset (2 Bits)
            */
            private const uint WMM_PRE_ENABLE_OFFSET = 2;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H width (1 Bits)
            */
            private const uint WMM_PRE_ENABLE_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H mask
            */
            private const uint WMM_PRE_ENABLE_MASK = 0x4;
            private const uint WMM_PRE_ENABLE_D4 = 1;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H offset (3 Bits)
            */
            private const uint WMM_MAX_RPQ_CAS_OFFSET = 3;
            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H width (4 Bits)
            */
            private const uint WMM_MAX_RPQ_CAS_WIDTH = 4;

            /**
             * MCHBAR_REGISTER_WMM_READ_CONFIG_H mask
            */
            private const uint WMM_MAX_RPQ_CAS_MASK = 0x78;
            private const uint WMM_MAX_RPQ_CAS_D4 = 8;

        /// <summary>
        /// Words 21, 22, 24 and 25 (bytes 0x54, 0x58, 0x60 and 0x64) are per-entry disable masks
        /// for queues. They use 22 bits, 10 bits, and all 32 bits for the last two words. Word 23
        /// is not among them.
        /// </summary>
        private const uint QUEUE_ENTRY_DISABLE_RPQ = 21;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_RPQ offset (0 Bits)
             */
            private const uint RPQ_DISABLE_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_RPQ width (22 Bits)
             */
            private const uint RPQ_DISABLE_WIDTH = 22;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_RPQ mask
             */
            private const uint RPQ_DISABLE_MASK = 0x3FFFFF;
            private const uint RPQ_DISABLE_D4 = 0;
        private const uint QUEUE_ENTRY_DISABLE_IPQ = 22;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_IPQ offset (0 Bits)
             */
            private const uint IPQ_DISABLE_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_IPQ width (10 Bits)
             */
            private const uint IPQ_DISABLE_WIDTH = 10;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_IPQ mask
             */
            private const uint IPQ_DISABLE_MASK = 0x3FF;
            private const uint IPQ_DISABLE_D4 = 0;
        private const uint QUEUE_ENTRY_DISABLE_WPQ = 24;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_WPQ offset (0 Bits)
             */
            private const uint WPQ_DISABLE_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_WPQ width (32 Bits)
             */
            private const uint WPQ_DISABLE_WIDTH = 32;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_WPQ mask
             */
            private const uint WPQ_DISABLE_MASK = 0xFFFFFFFF;
            private const uint WPQ_DISABLE_D4 = 0;
        private const uint QUEUE_ENTRY_DISABLE_WPQ1 = 25;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_WPQ1 offset (0 Bits)
             */
            private const uint WPQ1_DISABLE_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_WPQ1 width (32 Bits)
             */
            private const uint WPQ1_DISABLE_WIDTH = 32;
            /**
             * MCHBAR_REGISTER_QUEUE_ENTRY_DISABLE_WPQ1 mask
             */
            private const uint WPQ1_DISABLE_MASK = 0xFFFFFFFF;
            private const uint WPQ1_DISABLE_D4 = 0;
        /// <summary>
        /// Word 28, at byte 0x70. RetrieveTimingTable reads tCL from bits 16-20. For a word
        /// 0x00D00000, (0x00D00000 &amp; 0x1F0000) &gt;&gt; 16 = 0x10 = 16. tCL is written back
        /// through mailbox index TC_ODT (20), not 28.
        /// </summary>
        private const uint ODT = 28;
            /**
             * MCHBAR_REGISTER_ODT offset (0 Bits)
             */
            private const uint ODT_READ_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_ODT width (3 Bits)
             */
            private const uint ODT_READ_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_ODT mask
             */
            private const uint ODT_READ_MASK = 0x7;
            private const uint ODT_READ_D4 = 0;

            /**
             * MCHBAR_REGISTER_ODT offset (4 Bits)
             */
            private const uint ODT_READ_DELAY_OFFSET = 4;
            /**
             * MCHBAR_REGISTER_ODT width (3 Bits)
             */
            private const uint ODT_READ_DELAY_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_ODT mask
             */
            private const uint ODT_READ_DELAY_MASK = 0x70;
            private const uint ODT_READ_DELAY_D4 = 0;

            /**
             * MCHBAR_REGISTER_ODT offset (8 Bits)
             */
            private const uint ODT_WRITE_DURATION_OFFSET = 8;
            /**
             * MCHBAR_REGISTER_ODT width (3 Bits)
             */
            private const uint ODT_WRITE_DURATION_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_ODT mask
             */
            private const uint ODT_WRITE_DURATION_MASK = 0x700;
            private const uint ODT_WRITE_DURATION_D4 = 0;

            /**
             * MCHBAR_REGISTER_ODT offset (12 Bits)
             */
            private const uint ODT_WRITE_DELAY_OFFSET = 12;
            /**
             * MCHBAR_REGISTER_ODT width (3 Bits)
             */
            private const uint ODT_WRITE_DELAY_WIDTH = 3;
            /**
             * MCHBAR_REGISTER_ODT mask
             */
            private const uint ODT_WRITE_DELAY_MASK = 0x7000;
            private const uint ODT_WRITE_DELAY_D4 = 0;
            /**
             * MCHBAR_REGISTER_ODT offset (16 Bits)
             */
            private const uint ODT_TCL_OFFSET = 16;
            /**
             * MCHBAR_REGISTER_ODT width (5 Bits)
             */
            private const uint ODT_TCL_WIDTH = 5;
            /**
             * MCHBAR_REGISTER_ODT mask
             */
            private const uint ODT_TCL_MASK = 0x1F0000;
            /// <summary>
            /// The 5-bit field allows 0-31, which is the tCL range offered by RetrieveTimingTable.
            /// </summary>
            private const uint ODT_TCL_D4 = 5;
            /**
             * MCHBAR_REGISTER_ODT offset (21 Bits)
             */
            private const uint ODT_TCWL_OFFSET = 21;
            /**
             * MCHBAR_REGISTER_ODT width (5 Bits)
             */
            private const uint ODT_TCWL_WIDTH = 5;
            /**
             * MCHBAR_REGISTER_ODT mask
             */
            private const uint ODT_TCWL_MASK = 0x3E00000;
            private const uint ODT_TCWL_D4 = 6;
            /**
             * MCHBAR_REGISTER_ODT offset (26 Bits)
             */
            private const uint ODT_TAONPD_OFFSET = 26;
            /**
             * MCHBAR_REGISTER_ODT width (5 Bits)
             */
            private const uint ODT_TAONPD_WIDTH = 5;
            /**
             * MCHBAR_REGISTER_ODT mask
             */
            private const uint ODT_TAONPD_MASK = 0x7C000000;
            private const uint ODT_TAONPD_D4 = 4;
            /**
             * MCHBAR_REGISTER_ODT offset (31 Bits)
             */
            private const uint ODT_ALWAYS_RANK0_OFFSET = 31;
            /**
             * MCHBAR_REGISTER_ODT width (0 Bits)
             */
            private const uint ODT_ALWAYS_RANK0_WIDTH = 0;
            /**
             * MCHBAR_REGISTER_ODT mask
             */
            private const uint ODT_ALWAYS_RANK0_MASK = 0x80000000;
            private const uint ODT_ALWAYS_RANK0_D4 = 0;

        /// <summary>
        /// Word 30, at byte 0x78. It holds a 6-bit spare field, two 4-bit delay counters each
        /// followed by a disable bit (at bits 6-10 and 11-15), and a 16-bit spare field in the
        /// upper half.
        /// </summary>
        private const uint MCSCHEDS_SPARE_H = 30;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H offset (0 Bits)
             */
            private const uint SPARE_SPARE_RW_OFFSET = 0;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H width (6 Bits)
             */
            private const uint SPARE_SPARE_RW_WIDTH = 6;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H mask
             */
            private const uint SPARE_SPARE_RW_MASK = 0x3F;
            private const uint SPARE_SPARE_RW_D4 = 0;

            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H offset (6 Bits)
             */
            private const uint SPARE_CMD_DELAY_COUNTER_OFFSET = 6;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H width (4 Bits)
             */
            private const uint SPARE_CMD_DELAY_COUNTER_WIDTH = 4;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H mask
             */
            private const uint SPARE_CMD_DELAY_COUNTER_MASK = 0x3C0;
            private const uint SPARE_CMD_DELAY_COUNTER_D4 = 8;

            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H offset (10 Bits)
             */
            private const uint SPARE_CMD_DELAY_DISABLE_OFFSET = 10;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H width (1 Bits)
             */
            private const uint SPARE_CMD_DELAY_DISABLE_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H mask
             */
            private const uint SPARE_CMD_DELAY_DISABLE_MASK = 0x400;
            private const uint SPARE_CMD_DELAY_DISABLE_D4 = 1;

            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H offset (11 Bits)
             */
            private const uint SPARE_CKE_DELAY_COUNTER_OFFSET = 11;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H width (4 Bits)
             */
            private const uint SPARE_CKE_DELAY_COUNTER_WIDTH = 4;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H mask
             */
            private const uint SPARE_CKE_DELAY_COUNTER_MASK = 0x7800;
            private const uint SPARE_CKE_DELAY_COUNTER_D4 = 8;

            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H offset (15 Bits)
             */
            private const uint SPARE_CKE_DELAY_DISABLE_OFFSET = 15;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H width (1 Bits)
             */
            private const uint SPARE_CKE_DELAY_DISABLE_WIDTH = 1;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE_H mask
             */
            private const uint SPARE_CKE_DELAY_DISABLE_MASK = 0x8000;
            private const uint SPARE_CKE_DELAY_DISABLE_D4 = 1;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE offset (16 Bits)
             */
            private const uint SPARE_SPARE_RW_V_OFFSET = 16;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE width (16 Bits)
             */
            private const uint SPARE_SPARE_RW_V_WIDTH = 16;
            /**
             * MCHBAR_REGISTER_MCSCHEDS_SPARE mask
             */
            private const uint SPARE_SPARE_RW_V_MASK = 0xFFFF0000;
            private const uint SPARE_SPARE_RW_V_D4 = 0;
        /// <summary>
        /// Word 31, at byte 0x7C. Eight single-bit controls sit at bits 0-7, and a 16-bit data
        /// field fills bits 16-31.
        /// </summary>
        private const uint MC_MISR = 31;
            //MISR_CFG_SHIFT_16 offset (0)
            private const uint MISR_SHIFT_16_OFFSET = 0;
            //MISR_CFG_SHIFT_16 width (1)
            private const uint MISR_SHIFT_16_WIDTH = 1;
            //MISR_CFG_SHIFT_16 mask
            private const uint MISR_SHIFT_16_MASK = 0x1;
            private const uint MISR_SHIFT_16_D4 = 0;
            //MISR_CFG_CLKEN_PULSE_MODE offset (1)
            private const uint MISR_CLKEN_PLUSE_MODE_OFFSET = 1;
            //MISR_CFG_CLKEN_PULSE_MODE width (1)
            private const uint MISR_CLKEN_PLUSE_MODE_WIDTH = 1;
            //MISR_CFG_CLKEN_PULSE_MODE mask
            private const uint MISR_CLKEN_PLUSE_MODE_MASK = 0x2;
            private const uint MISR_CLKEN_PLUSE_MODE_D4 = 0;
            //MISR_CFG_REG_CLKEN_MODE offset (2)
            private const uint MISR_REG_CLKEN_MODE_OFFSET = 2;
            //MISR_CFG_REG_CLKEN_MODE width (1)
            private const uint MISR_REG_CLKEN_MODE_WIDTH = 1;
            //MISR_CFG_REG_CLKEN_MODE mask
            private const uint MISR_REG_CLKEN_MODE_MASK = 0x4;
            private const uint MISR_REG_CLKEN_MODE_D4 = 0;
            //MISR_CFG_MISR_REG_CLKEN offset (3)
            private const uint MISR_REG_CLKEN_OFFSET = 3;
            //MISR_CFG_MISR_REG_CLKEN width (1)
            private const uint MISR_REG_CLKEN_WIDTH = 1;
            //MISR_CFG_MISR_REG_CLKEN mask
            private const uint MISR_REG_CLKEN_MASK = 0x8;
            private const uint MISR_REG_CLKEN_D4 = 0;
            //MISR_CFG_FEEDBACK_EN offset (4)
            private const uint MISR_FEEDBACK_EN_OFFSET = 4;
            //MISR_CFG_FEEDBACK_EN width (1)
            private const uint MISR_FEEDBACK_EN_WIDTH = 1;
            //MISR_CFG_FEEDBACK_EN mask
            private const uint MISR_FEEDBACK_EN_MASK = 0x10;
            private const uint MISR_FEEDBACK_EN_D4 = 0;
            //MISR_CFG_EVENT_MODE offset (5)
            private const uint MISR_EVENT_MODE_OFFSET = 5;
            //MISR_CFG_EVENT_MODE width (1)
            private const uint MISR_EVENT_MODE_WIDTH = 1;
            //MISR_CFG_EVENT_MODE mask
            private const uint MISR_EVENT_MODE_MASK = 0x20;
            private const uint MISR_EVENT_MODE_D4 = 0;
            //MISR_CFG_LFSR_RESET offset (6)
            private const uint MISR_LFSR_RESET_OFFSET = 6;
            //MISR_CFG_LFSR_RESET width (1)
            private const uint MISR_LFSR_RESET_WIDTH = 1;
            //MISR_CFG_LFSR_RESET mask
            private const uint MISR_LFSR_RESET_MASK = 0x40;
            private const uint MISR_LFSR_RESET_D4 = 0;
            //MISR_CFG_SDO_EN offset (7)
            private const uint MISR_SDO_EN_OFFSET = 7;
            //MISR_CFG_SDO_EN width (1)
            private const uint MISR_SDO_EN_WIDTH = 1;
            //MISR_CFG_SDO_EN mask
            private const uint MISR_SDO_EN_MASK = 0x80;
            private const uint MISR_SDO_EN_D4 = 0;
            //MISR_CFG_CR_RD_DATA offset (16)
            private const uint MISR_CR_RD_DATA_OFFSET = 16;
            //MISR_CFG_CR_RD_DATA width (16)
            private const uint MISR_CR_RD_DATA_WIDTH = 16;
            //MISR_CFG_CR_RD_DATA mask
            private const uint MISR_CR_RD_DATA_MASK = 0xFFFF0000;
            private const uint MISR_CR_RD_DATA_D4 = 0;

        /// <summary>
        /// Word 32, at byte 0x80. Eight 4-bit fields hold one read entry and one write entry per
        /// index 0-3. Read entry k sits at bit 4k and write entry k at bit 16 + 4k, so write entry
        /// 2 starts at bit 24.
        /// </summary>
        private const uint SC_ODT_MATRIX_H = 32;
            // MCHBAR_MC_SCHEDS_SC_ODT_MATRIX_H ODT lookup table for Read_ODT for each DIMM 0
            private const uint MATRIX_READ_RANK_0_OFFSET = 0;
            private const uint MATRIX_READ_RANK_0_WIDTH = 4;
            private const uint MATRIX_READ_RANK_0_MASK = 0xF;
            private const uint MATRIX_READ_RANK_0_D4 = 0;

            // MCHBAR_MC_SCHEDS_SC_ODT_MATRIX_H ODT lookup table for Read_ODT for each DIMM 1
            private const uint MATRIX_READ_RANK_1_OFFSET = 4;
            private const uint MATRIX_READ_RANK_1_WIDTH = 4;
            private const uint MATRIX_READ_RANK_1_MASK = 0xF0;
            private const uint MATRIX_READ_RANK_1_D4 = 0;

            // MCHBAR_MC_SCHEDS_SC_ODT_MATRIX_H ODT lookup table for Read_ODT for each DIMM 2
            private const uint MATRIX_READ_RANK_2_OFFSET = 8;
            private const uint MATRIX_READ_RANK_2_WIDTH = 4;
            private const uint MATRIX_READ_RANK_2_MASK = 0xF00;
            private const uint MATRIX_READ_RANK_2_D4 = 0;

            // MCHBAR_MC_SCHEDS_SC_ODT_MATRIX_H ODT lookup table for Read_ODT for each DIMM 3
            private const uint MATRIX_READ_RANK_3_OFFSET = 12;
            private const uint MATRIX_READ_RANK_3_WIDTH = 4;
            private const uint MATRIX_READ_RANK_3_MASK = 0xF000;
            private const uint MATRIX_READ_RANK_3_D4 = 0;

            // MCHBAR_MC_SCHEDS_SC_ODT_MATRIX_H ODT lookup table for Write_ODT for each DIMM 0
            private const uint MATRIX_WRITE_RANK_0_OFFSET = 16;
            private const uint MATRIX_WRITE_RANK_0_WIDTH = 4;
            private const uint MATRIX_WRITE_RANK_0_MASK = 0xF0000;
            private const uint MATRIX_WRITE_RANK_0_D4 = 0;

            // MCHBAR_MC_SCHEDS_SC_ODT_MATRIX_H ODT lookup table for Write_ODT for each DIMM 1
            private const uint MATRIX_WRITE_RANK_1_OFFSET = 20;
            private const uint MATRIX_WRITE_RANK_1_WIDTH = 4;
            private const uint MATRIX_WRITE_RANK_1_MASK = 0xF00000;
            private const uint MATRIX_WRITE_RANK_1_D4 = 0;

            // MCHBAR_MC_SCHEDS_SC_ODT_MATRIX_H ODT lookup table for Write_ODT for each DIMM 2
            private const uint MATRIX_WRITE_RANK_2_OFFSET = 24;
            private const uint MATRIX_WRITE_RANK_2_WIDTH = 4;
            private const uint MATRIX_WRITE_RANK_2_MASK = 0xF000000;
            private const uint MATRIX_WRITE_RANK_2_D4 = 0;

            // MCHBAR_MC_SCHEDS_SC_ODT_MATRIX_H ODT lookup table for Write_ODT for each DIMM 3
            private const uint MATRIX_WRITE_RANK_3_OFFSET = 28;
            private const uint MATRIX_WRITE_RANK_3_WIDTH = 4;
            private const uint MATRIX_WRITE_RANK_3_MASK = 0xF0000000;
            private const uint MATRIX_WRITE_RANK_3_D4 = 0;
        
        /// <summary>
        /// Word 33, at byte 0x84. The word is split into two 16-bit counts, the low half and the
        /// high half.
        /// </summary>
        private const uint DFT_BLOCK = 33;
            private const uint BLOCK_DFT_BLOCK_CYDES_OFFSET = 0;
            private const uint BLOCK_DFT_BLOCK_CYDES_WIDTH = 16;
            private const uint BLOCK_DFT_BLOCK_CYDES_MASK = 0xFFFF;
            private const uint BLOCK_DFT_BLOCK_CYDES_D4 = 0;

            private const uint BLOCK_DFT_NONBLOCK_CYDES_OFFSET = 16;
            private const uint BLOCK_DFT_NONBLOCK_CYDES_WIDTH = 16;
            private const uint BLOCK_DFT_NONBLOCK_CYDES_MASK = 0xFFFF0000;
            private const uint BLOCK_DFT_NONBLOCK_CYDES_D4 = 0;

        /// <summary>
        /// Word 100, at byte 0x190. A 4-bit override mask at bits 0-3 and a 4-bit on mask at 16-19
        /// carry one bit each for four positions. A single control bit sits at bit 8.
        /// </summary>
        private const uint REUT_CH_MISC_CKE_CTRL = 100;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL offset (0 Bits)
             */
            private const uint CKE_CKE_OVERRIDE_OFFSET = 0;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL width (4 Bits)
             */
            private const uint CKE_CKE_OVERRIDE_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL mask
             */
            private const uint CKE_CKE_OVERRIDE_MASK = 0xF;
            private const uint CKE_CKE_OVERRIDE_D4 = 15;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL offset (8 Bits)
             */
            private const uint CKE_CKE_EN_START_TEST_SYNC_OFFSET = 8;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL width (1 Bits)
             */
            private const uint CKE_CKE_EN_START_TEST_SYNC_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL mask
             */
            private const uint CKE_CKE_EN_START_TEST_SYNC_MASK = 0x100;
            private const uint CKE_CKE_EN_START_TEST_SYNC_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL offset (16 Bits)
             */
            private const uint CKE_CKE_ON_OFFSET = 16;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL width (4 Bits)
             */
            private const uint CKE_CKE_ON_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_MISC_generic_CKE_CTRL mask
             */
            private const uint CKE_CKE_ON_MASK = 0xF0000;
            private const uint CKE_CKE_ON_D4 = 0;

        /// <summary>
        /// Word 101, at byte 0x194. It has the same override/on pair layout as the word above, at
        /// bits 0-3 and 16-19, plus one bit at 31.
        /// </summary>
        private const uint REUT_CH_MISC_ODT_CTRL = 101;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL offset (0 Bits)
             */
            private const uint ODT_ODT_OVERRIDE_OFFSET = 0;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL width (4 Bits)
             */
            private const uint ODT_ODT_OVERRIDE_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL mask
             */
            private const uint ODT_ODT_OVERRIDE_MASK = 0xF;
            private const uint ODT_ODT_OVERRIDE_D4 = 15;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL offset (16 Bits)
             */
            private const uint ODT_ODT_ON_OFFSET = 16;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL width (4 Bits)
             */
            private const uint ODT_ODT_ON_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL mask
             */
            private const uint ODT_ODT_ON_MASK = 0xF0000;
            private const uint ODT_ODT_ON_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL offset (31 Bits)
             */
            private const uint ODT_MPR_TRAIN_ODT_ON_OFFSET = 31;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL width (1 Bits)
             */
            private const uint ODT_MPR_TRAIN_ODT_ON_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ODT_CTRL mask
             */
            private const uint ODT_MPR_TRAIN_ODT_ON_MASK = 0x80000000;
            private const uint ODT_MPR_TRAIN_ODT_ON_D4 = 0;

        /// <summary>
        /// Word 102, at byte 0x198. Two single-bit enables sit at 0-1, then 4-bit fields at 2-5,
        /// 6-9 and 10-13, 2-bit fields at 14-15, 16-17 and 18-19, and 4-bit fields at 20-23 and
        /// 24-27.
        /// </summary>
        private const uint REUT_CH_PAT_CADB_CTRL = 102;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (0 Bits)
             */
            private const uint CADB_ENABLE_CADB_ON_DESELECT_OFFSET = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (1 Bits)
             */
            private const uint CADB_ENABLE_CADB_ON_DESELECT_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_ENABLE_CADB_ON_DESELECT_MASK = 0x1;
            private const uint CADB_ENABLE_CADB_ON_DESELECT_D4 = 0;

            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (1 Bits)
            */
            private const uint CADB_ENABLE_CADB_ALWAYS_ON_OFFSET = 1;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (1 Bits)
            */
            private const uint CADB_ENABLE_CADB_ALWAYS_ON_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
            */
            private const uint CADB_ENABLE_CADB_ALWAYS_ON_MASK = 0x2;
            private const uint CADB_ENABLE_CADB_ALWAYS_ON_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (2 Bits)
             */
            private const uint CADB_CMD_DESELECT_START_OFFSET = 2;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (4 Bits)
             */
            private const uint CADB_CMD_DESELECT_START_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_CMD_DESELECT_START_MASK = 0x3C;
            private const uint CADB_CMD_DESELECT_START_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (6 Bits)
             */
            private const uint CADB_CMD_DESELECT_STOP_OFFSET = 6;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (4 Bits)
             */
            private const uint CADB_CMD_DESELECT_STOP_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_CMD_DESELECT_STOP_MASK = 0x3C0;
            private const uint CADB_CMD_DESELECT_STOP_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (10 Bits)
             */
            private const uint CADB_LANE_DESELECT_ENABLE_OFFSET = 10;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (4 Bits)
             */
            private const uint CADB_LANE_DESELECT_ENABLE_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_LANE_DESELECT_ENABLE_MASK = 0x3C00;
            private const uint CADB_LANE_DESELECT_ENABLE_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (14 Bits)
             */
            private const uint CADB_CAS_SELECT_ENABLE_OFFSET = 14;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (2 Bits)
             */
            private const uint CADB_CAS_SELECT_ENABLE_WIDTH = 2;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_CAS_SELECT_ENABLE_MASK = 0xC000;
            private const uint CADB_CAS_SELECT_ENABLE_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (16 Bits)
             */
            private const uint CADB_ACT_SELECT_ENABLE_OFFSET = 16;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (2 Bits)
             */
            private const uint CADB_ACT_SELECT_ENABLE_WIDTH = 2;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_ACT_SELECT_ENABLE_MASK = 0x30000;
            private const uint CADB_ACT_SELECT_ENABLE_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (18 Bits)
             */
            private const uint CADB_PRE_SELECT_ENABLE_OFFSET = 18;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (2 Bits)
             */
            private const uint CADB_PRE_SELECT_ENABLE_WIDTH = 2;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_PRE_SELECT_ENABLE_MASK = 0xC0000;
            private const uint CADB_PRE_SELECT_ENABLE_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (20 Bits)
             */
            private const uint CADB_SAVE_CURRENT_SEED_OFFSET = 20;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (4 Bits)
             */
            private const uint CADB_SAVE_CURRENT_SEED_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_SAVE_CURRENT_SEED_MASK = 0xF00000;
            private const uint CADB_SAVE_CURRENT_SEED_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL offset (24 Bits)
             */
            private const uint CADB_RELOAD_STARTING_SEED_OFFSET = 24;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL width (4 Bits)
             */
            private const uint CADB_RELOAD_STARTING_SEED_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_CTRL mask
             */
            private const uint CADB_RELOAD_STARTING_SEED_MASK = 0xF000000;
            private const uint CADB_RELOAD_STARTING_SEED_D4 = 0;

        /// <summary>
        /// Word 114, at byte 0x1C8. It holds a 17-bit value at bits 0-16 (0x1FFFF, up to 131071)
        /// and a 4-bit value at bits 24-27.
        /// </summary>
        private const uint REUT_CH_PAT_CADB_PROG = 114;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG offset (0 Bits)
             */
            private const uint PROG_CADB_DATA_ADDRESS_OFFSET = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG width (17 Bits)
             */
            private const uint PROG_CADB_DATA_ADDRESS_WIDTH = 17;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG mask
             */
            private const uint PROG_CADB_DATA_ADDRESS_MASK = 0x1FFFF;
            private const uint PROG_CADB_DATA_ADDRESS_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG offset (24 Bits)
             */
            private const uint PROG_CADB_DATA_BANK_OFFSET = 24;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG width (4 Bits)
             */
            private const uint PROG_CADB_DATA_BANK_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG mask
             */
            private const uint PROG_CADB_DATA_BANK_MASK = 0xF000000;
            private const uint PROG_CADB_DATA_BANK_D4 = 0;

        /// <summary>
        /// Word 115, at byte 0x1CC. Four 4-bit fields sit at offsets 0, 8, 16 and 24, with one more
        /// bit at 31.
        /// </summary>
        private const uint REUT_CH_PAT_CADB_PROG1 = 115;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 offset (0 Bits)
             */
            private const uint PROG1_CADB_DATA_CS_OFFSET = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 width (4 Bits)
             */
            private const uint PROG1_CADB_DATA_CS_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 mask
             */
            private const uint PROG1_CADB_DATA_CS_MASK = 0xF;
            private const uint PROG1_CADB_DATA_CS_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 offset (8 Bits)
             */
            private const uint PROG1_CADB_DATA_CONTROL_OFFSET = 8;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 width (4 Bits)
             */
            private const uint PROG1_CADB_DATA_CONTROL_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 mask
             */
            private const uint PROG1_CADB_DATA_CONTROL_MASK = 0xF00;
            private const uint PROG1_CADB_DATA_CONTROL_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 offset (16 Bits)
             */
            private const uint PROG1_CADB_DATA_ODT_OFFSET = 16;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 width (4 Bits)
             */
            private const uint PROG1_CADB_DATA_ODT_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 mask
             */
            private const uint PROG1_CADB_DATA_ODT_MASK = 0xF0000;
            private const uint PROG1_CADB_DATA_ODT_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 offset (24 Bits)
             */
            private const uint PROG1_CADB_DATA_CKE_OFFSET = 24;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 width (4 Bits)
             */
            private const uint PROG1_CADB_DATA_CKE_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 mask
             */
            private const uint PROG1_CADB_DATA_CKE_MASK = 0xF000000;
            private const uint PROG1_CADB_DATA_CKE_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 offset (31 Bits)
             */
            private const uint PROG1_CADB_DATA_PARITY_INV_OFFSET = 31;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 width (1 Bits)
             */
            private const uint PROG1_CADB_DATA_PARITY_INV_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CADB_PROG1 mask
             */
            private const uint PROG1_CADB_DATA_PARITY_INV_MASK = 0x80000000;
            private const uint PROG1_CADB_DATA_PARITY_INV_D4 = 0;

        /// <summary>
        /// Word 128, at byte 0x200. It holds a 6-bit rate with a 1-bit scale at bit 6, then 6-bit
        /// start and end values at bits 8-13 and 16-21.
        /// </summary>
        private const uint REUT_CH_PAT_CL_CONTROL = 128;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL offset (0 Bits)
             */
            private const uint CONTROL_WDB_INCREMENT_RATE_OFFSET = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL width (6 Bits)
             */
            private const uint CONTROL_WDB_INCREMENT_RATE_WIDTH = 6;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL mask
             */
            private const uint CONTROL_WDB_INCREMENT_RATE_MASK = 0x3F;
            private const uint CONTROL_WDB_INCREMENT_RATE_D4 = 0;

            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL offset (6 Bits)
             */
            private const uint CONTROL_WDB_INCREMENT_SCALE_OFFSET = 6;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL width (1 Bits)
             */
            private const uint CONTROL_WDB_INCREMENT_SCALE_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL mask
             */
            private const uint CONTROL_WDB_INCREMENT_SCALE_MASK = 0x40;
            private const uint CONTROL_WDB_INCREMENT_SCALE_D4 = 0;

            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL offset (8 Bits)
             */
            private const uint CONTROL_WDB_START_POINTER_OFFSET = 8;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL width (6 Bits)
             */
            private const uint CONTROL_WDB_START_POINTER_WIDTH = 6;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL mask
             */
            private const uint CONTROL_WDB_START_POINTER_MASK = 0x3F00;
            private const uint CONTROL_WDB_START_POINTER_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL offset (16 Bits)
             */
            private const uint CONTROL_WDB_END_POINTER_OFFSET = 16;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL width (6 Bits)
             */
            private const uint CONTROL_WDB_END_POINTER_WIDTH = 6;
            /**
             * MCHBAR_MC_REUT_CH_PAT_CL_CONTROL mask
             */
            private const uint CONTROL_WDB_END_POINTER_MASK = 0x3F0000;
            private const uint CONTROL_WDB_END_POINTER_D4 = 0;

        private const uint REUT_CH_MISC_REFRESH_CONTROL = 129;
            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL offset (0 Bits)
             */
            private const uint MISC_REFRESH_RANK_MASK_OFFSET = 0;
            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL width (4 Bits)
             */
            private const uint MISC_REFRESH_RANK_MASK_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL mask
             */
            private const uint MISC_REFRESH_RANK_MASK_MASK = 0xF;
            private const uint MISC_REFRESH_RANK_MASK_D4 = 0;

            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL offset (8 Bits)
             */
            private const uint MISC_REFZQ_EN_START_TEST_SYNC_OFFSET = 8;
            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL width (1 Bits)
             */
            private const uint MISC_REFZQ_EN_START_TEST_SYNC_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL mask
             */
            private const uint MISC_REFZQ_EN_START_TEST_SYNC_MASK = 0x10000;
            private const uint MISC_REFZQ_EN_START_TEST_SYNC_D4 = 0;
            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL offset (31 Bits)
             */
            private const uint MISC_PANIC_REFRESH_ONLY_OFFSET = 31;
            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL width (1 Bits)
             */
            private const uint MISC_PANIC_REFRESH_ONLY_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_MISC_REFRESH_CONTROL mask
             */
            private const uint MISC_PANIC_REFRESH_ONLY_MASK = 0x80000000;
            private const uint MISC_PANIC_REFRESH_ONLY_D4 = 0;

        private const uint REUT_CH_MISC_ZQ_CONTROL = 130;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ZQ_CONTROL offset (0 Bits)
             */
            private const uint ZQ_ZQ_RANK_MASK_OFFSET = 0;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ZQ_CONTROL width (4 Bits)
             */
            private const uint ZQ_ZQ_RANK_MASK_WIDTH = 4;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ZQ_CONTROL mask
             */
            private const uint ZQ_ZQ_RANK_MASK_MASK = 0xF;
            private const uint ZQ_ZQ_RANK_MASK_D4 = 0;

            /**
             * MCHBAR_MC_REUT_CH_MISC_ZQ_CONTROL offset (49 Bits)
             */
            private const uint ZQ_ALWAYS_DO_ZQ_OFFSET = 49;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ZQ_CONTROL width (1 Bits)
             */
            private const uint ZQ_ALWAYS_DO_ZQ_WIDTH = 1;
            /**
             * MCHBAR_MC_REUT_CH_MISC_ZQ_CONTROL mask
             */
            private const uint ZQ_ALWAYS_DO_ZQ_MASK = 0x80000000;
            private const uint ZQ_ALWAYS_DO_ZQ_D4 = 0;

        /// <summary>
        /// Order matters here. The slot probe must set the channel flags before the base is chosen,
        /// and the mailbox must exist before the support check. Any exception leaves ChannelAddress
        /// at 0, which signals failure for the whole object. This includes a throw from
        /// CheckRealTimeAdjustSupported after a base had already been found. CheckDDRExistStatus
        /// catches its own exceptions, so a failed slot probe only leaves the flags false and does
        /// not reach this catch.
        /// </summary>
        public PhysicalMemoryCoffeelake()
        {
            // Local out target for RetrieveChannelAddress. The property is set only after the
            // population flags have been checked.
            uint channelAddress = 0;
            // Zeroed up front so a failure on any later line, before the assignment below, still
            // leaves the documented failure value.
            ChannelAddress = 0;
            try
            {
                CheckDDRExistStatus();
                RetrieveChannelAddress(out channelAddress);
                // Example: if RetrieveChannelAddress gives 0x10000 and a slot at 0xA0 or 0xA2
                // answered, the base stays 0x10000. Otherwise it becomes 0x10400. This also
                // happens when no slot answered at all, because only the A flag is tested.
                if (ChannelAddressAExist)
                {
                    ChannelAddress = channelAddress;
                }
                else
                {
                    // 0x400 bytes is 256 words, so the second channel's block starts that far past
                    // the first and is mapped with the same 0x2FF size.
                    ChannelAddress = channelAddress + 0x400;
                }
                // Created before the support check on the next line, which sends a mailbox command
                // through it.
                m_overclockingMailboxManager = new OverclockingMailbox();
                // The result is stored once and later copied into every entry's IsEditable by
                // CreateTimingConfigData.
                bRealTimeAdjust = CheckRealTimeAdjustSupported();
            }
            catch
            {
                // Resets the base only. bRealTimeAdjust keeps whatever it held at the time, which
                // is false unless the support check had already completed.
                ChannelAddress = 0;
            }
        }

        /// <summary>
        /// Set to true by CheckDDRExistStatus when slot 0 or slot 1 returns a nonzero first byte,
        /// and never set back to false. The constructor's choice of base depends only on this flag.
        /// </summary>
        public bool ChannelAddressAExist { get; protected set; }

        /// <summary>
        /// Set to true by CheckDDRExistStatus when slot 2 or slot 3 returns a nonzero first byte.
        /// It is exposed to callers through the public getter.
        /// </summary>
        public bool ChannelAddressBExist { get; protected set; }

        /// <summary>
        /// Result of the mailbox probe. It is copied into IsEditable on each entry that this object
        /// creates.
        /// </summary>
        private bool bRealTimeAdjust { get; set; }

        /// <summary>
        /// Appends seven entries to the caller's list without clearing it first, so calling it
        /// twice gives fourteen entries. If the map fails, nothing is added. Exceptions pass out
        /// unchanged, because the catch only rethrows.
        /// </summary>
        public override void GetTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            try
            {
                RetrieveTimingTable(ref pMemoryTimingConfigDatas);
            }
            catch
            {
                // A bare throw keeps the original exception and its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Hands the caller's list to UpdateTimingTable. Only entries marked editable are written,
        /// each through its own mailbox round trip. Exceptions propagate unchanged.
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

        /// <summary>
        /// Reads the SMBus I/O port from the PCI function at bus, device and function, then builds
        /// a command object on that port. All three outputs are reset first, so on a failed read
        /// the caller gets 0, 0 and a null command rather than stale values.
        /// </summary>
        protected void InitObject4SMBusCommand(uint busNumber, uint deviceNumber, uint functionNumber, out uint pDeviceVendorID, out uint pSMBusIoPort, out SMBusCommand pNewSMBusCommand)
        {
            pDeviceVendorID = 0;
            pSMBusIoPort = 0;
            pNewSMBusCommand = null;
            // A false return leaves pNewSMBusCommand null. CheckDDRExistStatus then calls ReadByte
            // on that null reference, and its catch absorbs the resulting exception.
            if (!new SMBusBaseAddress(busNumber, deviceNumber, functionNumber).Read(out pDeviceVendorID, out pSMBusIoPort))
            {
                return;
            }
            pNewSMBusCommand = new SMBusCommand(pSMBusIoPort);
        }

        /// <summary>
        /// Maps the channel's register block, reads seven timing fields from it and always unmaps
        /// in the finally block. Reads come from the mapped block, never from the mailbox. Each
        /// value is the word at the register's index passed with the field's offset and mask
        /// through UpdateMRC, whose result becomes the entry's current value.
        /// </summary>
        private unsafe void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            IntPtr mappedAddress = IntPtr.Zero;
            // 0x2FF bytes (767) is enough for the highest word read here, RFTP at index 143, whose
            // bytes are 572-575.
            uint mapSize = 0x2FF;
            try
            {
                mappedAddress = NativeYccMethodWrapper.MapMem(ChannelAddress, mapSize);
                // A failed map returns without adding entries or throwing, so the caller only sees
                // a list that did not grow.
                if (mappedAddress == IntPtr.Zero)
                {
                    return;
                }
                // Indexing a uint pointer steps 4 bytes at a time, so registers[ODT] with ODT = 28
                // reads the word at byte 0x70 past ChannelAddress.
                uint* registers = (uint*)mappedAddress.ToPointer();

                // The tCL range 0-31 matches the 5-bit ODT_TCL field. The entries are added in the
                // order tCL, tRP, tRAS, tRTP, tCKE, tFAW, tRFC.
                pMemoryTimingConfigDatas.Add(CreateTimingConfigData(MemoryTimingParameters.tCL, (int)UpdateMRC(registers[ODT], ODT_TCL_OFFSET, ODT_TCL_MASK), 0, 31));
                pMemoryTimingConfigDatas.Add(CreateTimingConfigData(MemoryTimingParameters.tRP, (int)UpdateMRC(registers[PRE], PRE_TRP_OFFSET, PRE_TRP_MASK), 0, 63));
                // tRAS is the one entry whose base value is 5 rather than 0.
                pMemoryTimingConfigDatas.Add(CreateTimingConfigData(MemoryTimingParameters.tRAS, (int)UpdateMRC(registers[PRE], PRE_TRAS_OFFSET, PRE_TRAS_MASK), 5, 63));
                pMemoryTimingConfigDatas.Add(CreateTimingConfigData(MemoryTimingParameters.tRTP, (int)UpdateMRC(registers[PRE], PRE_TRTP_OFFSET, PRE_TRTP_MASK), 0, 15));
                pMemoryTimingConfigDatas.Add(CreateTimingConfigData(MemoryTimingParameters.tCKE, (int)UpdateMRC(registers[PWRDN], PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK), 0, 15));
                pMemoryTimingConfigDatas.Add(CreateTimingConfigData(MemoryTimingParameters.tFAW, (int)UpdateMRC(registers[ACT], ACT_FAW_OFFSET, ACT_FAW_MASK), 0, 63));
                // tRFC is read from word 143 and offered with a range of 0-1023.
                pMemoryTimingConfigDatas.Add(CreateTimingConfigData(MemoryTimingParameters.tRFC, (int)UpdateMRC(registers[RFTP], RFTP_RFC_OFFSET, RFTP_RFC_MASK), 0, 1023));
            }
            finally
            {
                // Runs on both the normal path and an exception path. The zero check skips
                // unmapping when MapMem never produced an address.
                if (mappedAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(mappedAddress, mapSize);
                }
            }
        }

        /// <summary>
        /// Builds one entry with a single value range that steps by 1. Every entry is tagged
        /// ChannelA, whichever channel base the constructor picked, and the caller supplies the
        /// register, current value, base and maximum.
        /// </summary>
        private MemoryTimingConfigData CreateTimingConfigData(MemoryTimingParameters register, int currentValue, int baseValue, int maximumValue)
        {
            MemoryTimingConfigData configData = new MemoryTimingConfigData();
            configData.Channel = MemoryChannel.ChannelA;
            configData.Register = register;
            // For tCL the hint reads "tCL displayed for this element in the user interface",
            // because the enum value is formatted by name.
            configData.Hint = string.Format("{0} displayed for this element in the user interface", configData.Register);
            configData.CurrentValue = currentValue;
            // Copies the mailbox probe result, so either all seven entries from one call are
            // editable or none are.
            configData.IsEditable = bRealTimeAdjust;
            // The increment of 1 and precision of 1 restrict the range to whole steps between
            // baseValue and maximumValue.
            configData.ValueRanges.Add(new MemoryTimingValueRange() { Increment = 1, MaximumValue = maximumValue, BaseValue = baseValue, Precision = 1 });
            return configData;
        }

        /// <summary>
        /// Walks the caller's list and writes each editable entry through MRC_Write, using mailbox
        /// indices rather than the mapped word indices used for reading. Each write is a separate
        /// read-modify-write of the whole 32-bit register. Editing tRP, tRAS and tRTP together
        /// therefore makes three round trips to TC_PRE, each preserving the other fields. Each call
        /// blocks for at least 10 ms, so seven edits take 70 ms or more.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            foreach (MemoryTimingConfigData configData in pMemoryTimingConfigDatas)
            {
                // Entries that are not editable are skipped, including every entry when the
                // mailbox probe failed at construction.
                if (!configData.IsEditable)
                {
                    continue;
                }
                // CurrentValue is cast to uint without a range check. MRC_Write keeps only the
                // bits that fit the field mask.
                uint value = (uint)configData.CurrentValue;
                // Registers outside the seven cases fall through the switch and are silently
                // ignored. A CurrentValue of -1 becomes 0xFFFFFFFF, and masking in MRC_Write
                // reduces it to the field's all-ones value, for example 31 for tCL.
                switch (configData.Register)
                {
                    // Read from mapped word 28 but written through mailbox index 20.
                    case MemoryTimingParameters.tCL:
                        MRC_Write(TC_ODT, value, ODT_TCL_OFFSET, ODT_TCL_MASK);
                        break;
                    // tRP, tRAS and tRTP all go to mailbox index 7, and each uses its own mask so
                    // that neighbouring fields are kept.
                    case MemoryTimingParameters.tRP:
                        MRC_Write(TC_PRE, value, PRE_TRP_OFFSET, PRE_TRP_MASK);
                        break;
                    case MemoryTimingParameters.tRAS:
                        MRC_Write(TC_PRE, value, PRE_TRAS_OFFSET, PRE_TRAS_MASK);
                        break;
                    case MemoryTimingParameters.tRTP:
                        MRC_Write(TC_PRE, value, PRE_TRTP_OFFSET, PRE_TRTP_MASK);
                        break;
                    // Read from mapped word 2, written through mailbox index 17.
                    case MemoryTimingParameters.tCKE:
                        MRC_Write(TC_PWRDN, value, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK);
                        break;
                    // Read from mapped word 1, written through mailbox index 8.
                    case MemoryTimingParameters.tFAW:
                        MRC_Write(TC_ACT, value, ACT_FAW_OFFSET, ACT_FAW_MASK);
                        break;
                    // Read from mapped word 143, written through mailbox index 1.
                    case MemoryTimingParameters.tRFC:
                        MRC_Write(TC_RFTP, value, RFTP_RFC_OFFSET, RFTP_RFC_MASK);
                        break;
                }
            }
        }

        /// <summary>
        /// Probes the mailbox with a read of index TC_RFP (0) and reports support when bits 32-39
        /// of the reply are zero. The reply is taken after a fixed 10 ms pause. Exceptions from the
        /// mailbox are not caught here, so they reach the constructor's catch.
        /// </summary>
        private bool CheckRealTimeAdjustSupported()
        {
            bool supported = false;
            // With TC_RFP = 0 the command is 0x1E << 32 | 0 << 40 | bit 63 = 0x8000001E00000000.
            ulong command = (OVERCLOCKING_REALTIME_TIMING_READ << 32) | ((ulong)TC_RFP << 40) | 0x8000000000000000UL;
            m_overclockingMailboxManager.Write(command);
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out command);
            // The mask 0xFF00000000 selects bits 32-39. A reply of 0x0000000000001234 counts as
            // supported, and one of 0x0000000100000000 does not.
            if ((command & 0xFF00000000UL) == 0)
            {
                supported = true;
            }
            return supported;
        }

        /// <summary>
        /// Read-modify-write of one field in a mailbox timing register. It reads the current 32-bit
        /// value, clears the field's mask, ORs in reg shifted to the offset and masked, then sends
        /// a write. Nothing is read back after the write, and the reply status bits of the read are
        /// not examined. Example: current value 0x06002808 with tRAS = 36 (offset 8, mask 0x7F00)
        /// gives 0x06000008 | 0x2400 = 0x06002408.
        /// </summary>
        private void MRC_Write(uint index, uint reg, uint offset, uint mask)
        {
            // Same read command layout as the support probe, but for the requested index, e.g.
            // 0x8000071E00000000 for index 7.
            ulong command = (OVERCLOCKING_REALTIME_TIMING_READ << 32) | ((ulong)index << 40) | 0x8000000000000000UL;
            m_overclockingMailboxManager.Write(command);
            // Blocks the calling thread for 10 ms before taking the reply, with no retry or
            // polling.
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out command);
            // Bits outside the mask come from the read, and the new value is masked after
            // shifting. So reg = 200 for tRP (offset 0, mask 0x3F) stores 200 & 0x3F = 8.
            uint value = ((uint)(command & 0xFFFFFFFFUL) & ~mask) | ((reg << (int)offset) & mask);
            // The new value fills the low 32 bits, the write code takes bits 32-39 and the index
            // starts at bit 40, with bit 63 set as in every command here.
            command = value | (OVERCLOCKING_REALTIME_TIMING_WRITE << 32) | ((ulong)index << 40) | 0x8000000000000000UL;
            m_overclockingMailboxManager.Write(command);
        }

        /// <summary>
        /// Finds the PCI SMBus controller, then reads byte 0 at SMBus addresses 0xA0, 0xA2, 0xA4
        /// and 0xA6. A nonzero byte marks a populated slot. Slots 0-1 set the A flag and slots 2-3
        /// set the B flag. Any exception, such as a null command after a failed port read, ends the
        /// loop silently, so slots after the failing one are never probed and the flags keep
        /// whatever was set before the failure.
        /// </summary>
        private void CheckDDRExistStatus()
        {
            uint deviceVendorId = 0;
            uint smbusIoPort = 0;
            uint busNumber = 0;
            uint deviceNumber = 0;
            uint functionNumber = 0;
            // This instance is always replaced by InitObject4SMBusCommand's out value, which is
            // null on failure.
            SMBusCommand smbusCommand = new SMBusCommand();
            byte spdData = 0;
            try
            {
                // 0x0C0500 is the PCI class code for a serial bus controller of the SMBus subclass
                // with programming interface 0.
                PciFindClassCodeRegister.Find(0x0C0500, out busNumber, out deviceNumber, out functionNumber);
                InitObject4SMBusCommand(busNumber, deviceNumber, functionNumber, out deviceVendorId, out smbusIoPort, out smbusCommand);
                // Four slots, so the SMBus addresses are 0xA0 + slot * 2: 0xA0, 0xA2, 0xA4 and
                // 0xA6.
                for (uint slot = 0; slot < 4; slot++)
                {
                    smbusCommand.ReadByte(0xA0 + slot * 2, 0, out spdData);
                    // A slot that returns 0 is treated as empty and leaves both flags as they
                    // were.
                    if (spdData == 0)
                    {
                        continue;
                    }
                    // Slots 0 and 1 count toward channel A and slots 2 and 3 toward channel B.
                    // Several populated slots on one channel simply set the same flag again.
                    if (slot < 2)
                    {
                        ChannelAddressAExist = true;
                    }
                    else
                    {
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
