/*
 * Exposes real-time memory timing adjustment for the memory controller through the processor's
 * overclocking mailbox, as a subclass of PhysicalMemorySandyBridge. Construction first probes
 * SMBus addresses 0xA0–0xA6 to record which channels have populated slots, then creates the
 * mailbox and sends one read command whose reply decides bRealTimeAdjust. GetTimingTable asks
 * MRC_Read for each supported bit field of the controller's timing registers and turns the result
 * into a MemoryTimingConfigData entry, falling back to the field's _D4 constant when it reads
 * zero. SetTimingTable walks the same kind of list and, for each editable entry, calls MRC_Write,
 * a read-modify-write through the mailbox, once per selected channel. Both directions return
 * without touching the list or the hardware when bRealTimeAdjust is false.
 */
using Norrano.ComputerSystemHardware.PCI;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Overclock.Memory.Intel;
using Norrano.VeldeNo.PowerManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.Remoting.Contexts;
using System.Threading;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;


namespace Norrano.VeldeNo.Overclock.Memory.Intel
{
    /// <summary>
    /// Each timing register is addressed by a small index (the uint constants without a suffix,
    /// such as RFTP or ACT) that goes into bits 40–47 of a 64-bit mailbox command. Within the
    /// 32-bit value that comes back, a field is described by an _OFFSET (position of its lowest
    /// bit), a _MASK (its bits in place) and a _D4 value shown when the hardware reports zero. A
    /// channel can be chosen only on writes, through param1 in bits 48–55.
    /// </summary>
    class PhysicalMemoryArrowlake : PhysicalMemorySandyBridge
    {
        #region Definitions and Fields

        /// <summary>
        /// Created in the constructor after the SMBus scan; every mailbox exchange in the class
        /// goes through it as a Write of a 64-bit command followed, after a pause, by a Read of the
        /// 64-bit reply. If the constructor fails before assigning it, bRealTimeAdjust stays false,
        /// so the public timing methods return before they reach it.
        /// </summary>
        protected Processor.Intel.Mailbox.OverclockingMailbox m_overclockingMailboxManager;

        /// <summary>
        /// Command code placed in bits 32–39 of a mailbox word to request a timing register read;
        /// CheckRealTimeAdjustSupported, MRC_Read and both MRC_Write overloads send it. Because the
        /// constant is a ulong, shifting it by 32 keeps all bits: 30 &lt;&lt; 32 =
        /// 0x0000001E00000000.
        /// </summary>
        const ulong OVERCLOCKING_REALTIME_TIMING_READ = 30;
        /// <summary>
        /// Command code for the write that completes the read-modify-write in MRC_Write; 31
        /// &lt;&lt; 32 = 0x0000001F00000000. The low 32 bits of that same word carry the whole new
        /// register value, not just the changed field.
        /// </summary>
        const ulong OVERCLOCKING_REALTIME_TIMING_WRITE = 31;

        
        #region tCS_FSM_PTR

        /// <summary>
        /// Index 0 of the timing register group; its fields sit at bits 0–7, 8–11, 12–15 and 24–31,
        /// each described by the constants that follow. CheckRealTimeAdjustSupported reads this
        /// index as its probe.
        /// </summary>
        const uint TC_RFP = 0x0;

        /// <summary>
        /// RFP_OREF_RI
        /// </summary>
        const uint RFP_OREF_RI_OFFSET = 0x0;
        /// <summary>
        /// MRC_Read and MRC_Write take only the offset and mask, so each _WIDTH value works as a
        /// cross-check on them: here 8 bits from offset 0 give the mask 0xFF.
        /// </summary>
        const uint RFP_OREF_RI_WIDTH = 8;
        const uint RFP_OREF_RI_MASK = 0x000000FF;
        const uint RFP_OREF_RI_D4 = 0x0000000F;

        /// <summary>
        /// RFP_REFRESH_HP_WM
        /// </summary>
        const uint RFP_REFRESH_HP_WM_OFFSET = 0x8;
        /// <summary>
        /// 4 bits from offset 8 give 0xF &lt;&lt; 8 = 0xF00, matching the mask.
        /// </summary>
        const uint RFP_REFRESH_HP_WM_WIDTH = 4;
        const uint RFP_REFRESH_HP_WM_MASK = 0x00000F00;
        const uint RFP_REFRESH_HP_WM_D4 = 0x00000008;

        /// <summary>
        /// RFP_REFRESH_PANIC_WM
        /// </summary>
        const uint RFP_REFRESH_PANIC_WM_OFFSET = 0xC;
        /// <summary>
        /// Offset 0xC is bit 12; 4 bits from there give 0xF000.
        /// </summary>
        const uint RFP_REFRESH_PANIC_WM_WIDTH = 4;
        const uint RFP_REFRESH_PANIC_WM_MASK = 0x0000F000;
        const uint RFP_REFRESH_PANIC_WM_D4 = 0x00000009;

        /// <summary>
        /// RFP_TREFIX9
        /// </summary>
        const uint RFP_TREFIX9_OFFSET = 0x18;
        /// <summary>
        /// Offset 0x18 is bit 24, so 8 bits cover the top byte, 0xFF000000; bits 16–23 of this
        /// register have no field defined here.
        /// </summary>
        const uint RFP_TREFIX9_WIDTH = 8;
        const uint RFP_TREFIX9_MASK = 0xFF000000;
        const uint RFP_TREFIX9_D4 = 0x00000023;

        #endregion


        #region tCS_FSM_PTR

        /// <summary>
        /// Index 1, passed to MRC_Read and MRC_Write for tREFI (bits 0–17) and tRFC (bits 18–30).
        /// The two fields share one 32-bit word, so changing one of them relies on the ~mask step
        /// in MRC_Write to carry the other through unchanged.
        /// </summary>
        const uint RFTP = 0x1;

        /// <summary>
        /// RFTP_REFI
        /// </summary>
        const uint RFTP_REFI_OFFSET = 0x0;
        const uint RFTP_REFI_WIDTH = 18;
        /// <summary>
        /// 18 bits from offset 0 give 0x3FFFF. RetrieveTimingTable offers the same value as
        /// MaximumValue, so any value from that range fits the field when MRC_Write shifts it by
        /// zero.
        /// </summary>
        const uint RFTP_REFI_MASK = 0x0003FFFF;
        /// <summary>
        /// Fallback for tREFI when the mailbox reports zero: 0x1004 = 4100. Such an entry is marked
        /// not editable, so UpdateTimingTable never writes this fallback back to the register.
        /// </summary>
        const uint RFTP_REFI_D4 = 0x00001004;

        /// <summary>
        /// RFTP_RFC
        /// </summary>
        const uint RFTP_RFC_OFFSET = 0x12;
        const uint RFTP_RFC_WIDTH = 13;
        /// <summary>
        /// Offset 0x12 is bit 18 and the field is 13 bits: 0x1FFF &lt;&lt; 18 = 0x7FFC0000. A tRFC
        /// of 0x180 written by MRC_Write lands as 0x180 &lt;&lt; 18 = 0x06000000 in the register
        /// word.
        /// </summary>
        const uint RFTP_RFC_MASK = 0x7FFC0000;
        /// <summary>
        /// Shown as tRFC (384 decimal) when the field reads zero.
        /// </summary>
        const uint RFTP_RFC_D4 = 0x00000180;

        #endregion


        #region SRFTP

        /// <summary>
        /// Index 2; its three fields fill bits 0–12, 13–23 and 24–30, and bit 31 is outside every
        /// one of them.
        /// </summary>
        const uint SRFTP = 0x2;

        /// <summary>
        /// SRRFTP_XSDLL
        /// </summary>
        const uint SRRFTP_XSDLL_OFFSET = 0x0;
        const uint SRRFTP_XSDLL_WIDTH = 13;
        /// <summary>
        /// 13 bits from offset 0 give 0x1FFF.
        /// </summary>
        const uint SRRFTP_XSDLL_MASK = 0x00001FFF;
        const uint SRRFTP_XSDLL_D4 = 0x00000200;

        /// <summary>
        /// SRRFTP_ZQOPER
        /// </summary>
        const uint SRRFTP_ZQOPER_OFFSET = 0xD;
        /// <summary>
        /// Offset 0xD is bit 13; 11 bits give 0x7FF &lt;&lt; 13 = 0x00FFE000.
        /// </summary>
        const uint SRRFTP_ZQOPER_WIDTH = 11;
        const uint SRRFTP_ZQOPER_MASK = 0x00FFE000;
        const uint SRRFTP_ZQOPER_D4 = 0x00000100;

        /// <summary>
        /// SRRFTP_MOD
        /// </summary>
        const uint SRRFTP_MOD_OFFSET = 0x18;
        /// <summary>
        /// 7 bits from offset 24 give 0x7F &lt;&lt; 24 = 0x7F000000.
        /// </summary>
        const uint SRRFTP_MOD_WIDTH = 7;
        const uint SRRFTP_MOD_MASK = 0x7F000000;
        const uint SRRFTP_MOD_D4 = 0x00000000;

        #endregion


        #region STAGGER_REF

        /// <summary>
        /// Index 3; constants for three of its fields follow, the first being a 13-bit interval in
        /// bits 0–12.
        /// </summary>
        const uint MC_REFRESH = 0x3;


        /// <summary>
        /// STAGGER_REF_INTERVAL
        /// </summary>
        const uint STAGGER_REF_INTERVAL_OFFSET = 0x0;
        /// <summary>
        /// 13 bits from offset 0 give 0x1FFF.
        /// </summary>
        const uint STAGGER_REF_INTERVAL_WIDTH = 13;
        const uint STAGGER_REF_INTERVAL_MASK = 0x00001FFF;
        const uint STAGGER_REF_INTERVAL_D4 = 0x00000000;

        /// <summary>
        /// STAGGER_DISABLE_STOLEN_REFRESH
        /// </summary>
        const uint STAGGER_DISABLE_STOLEN_REFRESH_OFFSET = 0xD;
        /// <summary>
        /// A single-bit flag at bit 13: 1 &lt;&lt; 13 = 0x2000.
        /// </summary>
        const uint STAGGER_DISABLE_STOLEN_REFRESH_WIDTH = 1;
        const uint STAGGER_DISABLE_STOLEN_REFRESH_MASK = 0x00002000;
        const uint STAGGER_DISABLE_STOLEN_REFRESH_D4 = 0x00000000;

        /// <summary>
        /// STAGGER_EN_REF_TYPE_DISPLAY
        /// </summary>
        const uint STAGGER_EN_REF_TYPE_DISPLAY_OFFSET = 0xE;
        const uint STAGGER_EN_REF_TYPE_DISPLAY_WIDTH = 1;
        const uint STAGGER_EN_REF_TYPE_DISPLAY_MASK = 0x00000400;
        const uint STAGGER_EN_REF_TYPE_DISPLAY_D4 = 0x00000000;
        


        #endregion


        #region tCS_ZQCAL_L

        /// <summary>
        /// Index 4; its two fields occupy bits 0–9 and 10–20.
        /// </summary>
        const uint TC_ZQCAL_L = 0x4;

        /// <summary>
        /// ZQCAL_ZQCS_PERIOD
        /// </summary>
        const uint ZQCAL_ZQCS_PERIOD_OFFSET = 0x0;
        const uint ZQCAL_ZQCS_PERIOD_WIDTH = 10;
        /// <summary>
        /// 10 bits from offset 0 give 0x3FF.
        /// </summary>
        const uint ZQCAL_ZQCS_PERIOD_MASK = 0x000003FF;
        const uint ZQCAL_ZQCS_PERIOD_D4 = 0x00000080;

        /// <summary>
        /// ZQCAL_TZQCS
        /// </summary>
        const uint ZQCAL_TZQCS_OFFSET = 0xA;
        /// <summary>
        /// Offset 0xA is bit 10; 11 bits give 0x7FF &lt;&lt; 10 = 0x001FFC00.
        /// </summary>
        const uint ZQCAL_TZQCS_WIDTH = 11;
        const uint ZQCAL_TZQCS_MASK = 0x001FFC00;
        const uint ZQCAL_TZQCS_D4 = 0x00000040;

        #endregion


        #region tCS_ZQCAL_H

        /// <summary>
        /// Index 5; a single field in bits 0–12 is defined for it.
        /// </summary>
        const uint TC_ZQCAL_H = 0x5;


        /// <summary>
        /// ZQCAL_H_TZQCAL
        /// </summary>
        const uint ZQCAL_H_TZQCAL_OFFSET = 0x0;
        const uint ZQCAL_H_TZQCAL_WIDTH = 13;
        const uint ZQCAL_H_TZQCAL_MASK = 0x00001FFF;
        /// <summary>
        /// 0x320 is 800 decimal, the value this field would show if read as zero.
        /// </summary>
        const uint ZQCAL_H_TZQCAL_D4 = 0x00000320;

        #endregion


        #region tCS_PRE_L

        /// <summary>
        /// Index 6, the register whose low byte holds tRP; RetrieveTimingTable reads the field and
        /// UpdateTimingTable writes it for MEMORYTIMINGPARAMETER_TRP.
        /// </summary>
        const uint PRE_L = 0x6;


        /// <summary>
        /// PRE_TRP
        /// </summary>
        const uint PRE_TRP_OFFSET = 0x0;
        const uint PRE_TRP_WIDTH = 8;
        /// <summary>
        /// 8 bits at offset 0 give 0xFF, the same value offered as tRP's MaximumValue.
        /// </summary>
        const uint PRE_TRP_MASK = 0x000000FF;
        /// <summary>
        /// Fallback tRP, 0x28 = 40, shown only when the field reads zero.
        /// </summary>
        const uint PRE_TRP_D4 = 0x00000028;

        /// <summary>
        /// PRE_TRPab
        /// </summary>
        const uint PRE_TRPab_OFFSET = 0x8;
        const uint PRE_TRPab_WIDTH = 5;
        /// <summary>
        /// 5 bits at offset 8 give 0x1F &lt;&lt; 8 = 0x1F00.
        /// </summary>
        const uint PRE_TRPab_MASK = 0x00001F00;
        const uint PRE_TRPab_D4 = 0x00000000;

        /// <summary>
        /// PRE_TRDPRE
        /// </summary>
        const uint PRE_TRDPRE_OFFSET = 0xD;
        const uint PRE_TRDPRE_WIDTH = 7;
        /// <summary>
        /// Offset 0xD is bit 13; 7 bits give 0x7F &lt;&lt; 13 = 0x000FE000.
        /// </summary>
        const uint PRE_TRDPRE_MASK = 0x000FE000;
        const uint PRE_TRDPRE_D4 = 0x00000006;

        /// <summary>
        /// PRE_TPPD
        /// </summary>
        const uint PRE_TPPD_OFFSET = 0x14;
        const uint PRE_TPPD_WIDTH = 4;
        /// <summary>
        /// Offset 0x14 is bit 20; 4 bits give 0xF &lt;&lt; 20 = 0x00F00000.
        /// </summary>
        const uint PRE_TPPD_MASK = 0x00F00000;
        const uint PRE_TPPD_D4 = 0x00000004;

        #endregion


        #region tCS_PRE_H

        /// <summary>
        /// Index 7; it holds a 10-bit field in bits 0–9 and the fields behind tRAS (bits 10–18) and
        /// tRCD (bits 19–26). Writing either timing goes through the read-modify-write in
        /// MRC_Write, which keeps the other two fields as read.
        /// </summary>
        const uint PRE_H = 0x7;

        /// <summary>
        /// PRE_H_TWRPRE
        /// </summary>
        const uint PRE_H_TWRPRE_OFFSET = 0x0;
        const uint PRE_H_TWRPRE_WIDTH = 10;
        const uint PRE_H_TWRPRE_MASK = 0x000003FF;
        const uint PRE_H_TWRPRE_D4 = 0x00000018;

        /// <summary>
        /// PRE_H_TRAS
        /// </summary>
        const uint PRE_H_TRAS_OFFSET = 0xA;
        const uint PRE_H_TRAS_WIDTH = 9;
        /// <summary>
        /// Offset 0xA is bit 10; 9 bits give 0x1FF &lt;&lt; 10 = 0x0007FC00. Example: a register
        /// word of 0x00413418 decodes to 0x18 in bits 0–9, tRAS (0x13400 &gt;&gt; 10) = 0x4D and
        /// tRCD (0x400000 &gt;&gt; 19) = 8, the three _D4 values of this register.
        /// </summary>
        const uint PRE_H_TRAS_MASK = 0x0007FC00;
        /// <summary>
        /// Fallback tRAS 0x4D = 77.
        /// </summary>
        const uint PRE_H_TRAS_D4 = 0x0000004D;

        /// <summary>
        /// PRE_H_TRCD
        /// </summary>
        const uint PRE_H_TRCD_OFFSET = 0x13;
        const uint PRE_H_TRCD_WIDTH = 8;
        /// <summary>
        /// Offset 0x13 is bit 19; 8 bits give 0xFF &lt;&lt; 19 = 0x07F80000.
        /// </summary>
        const uint PRE_H_TRCD_MASK = 0x07F80000;
        const uint PRE_H_TRCD_D4 = 0x00000008;

        #endregion


        #region tCS_ACT

        /// <summary>
        /// Index 8: tFAW (bits 0–8), tRRD_SG (bits 9–14) and tRRD_DG (bits 15–21), all three read
        /// and written by the timing table.
        /// </summary>
        const uint ACT = 0x8;


        /// <summary>
        /// ACT_FAW
        /// </summary>
        const uint ACT_FAW_OFFSET = 0x0;
        const uint ACT_FAW_WIDTH = 9;
        /// <summary>
        /// 9 bits at offset 0 give 0x1FF. Example: a register word of 0x00000828 gives tFAW = 0x828
        /// &amp; 0x1FF = 0x28 = 40 and tRRD_SG = (0x828 &amp; 0x7E00) &gt;&gt; 9 = 4.
        /// </summary>
        const uint ACT_FAW_MASK = 0x000001FF;
        const uint ACT_FAW_D4 = 0x00000028;

        /// <summary>
        /// ACT_TRRD_SG
        /// </summary>
        const uint ACT_TRRD_SG_OFFSET = 0x9;
        const uint ACT_TRRD_SG_WIDTH = 6;
        /// <summary>
        /// Offset 9 with 6 bits gives 0x3F &lt;&lt; 9 = 0x7E00.
        /// </summary>
        const uint ACT_TRRD_SG_MASK = 0x00007E00;
        const uint ACT_TRRD_SG_D4 = 0x00000004;

        /// <summary>
        /// ACT_TRRD_DG
        /// </summary>
        const uint ACT_TRRD_DG_OFFSET = 0xF;
        const uint ACT_TRRD_DG_WIDTH = 7;
        /// <summary>
        /// Offset 0xF is bit 15; 7 bits give 0x7F &lt;&lt; 15 = 0x003F8000.
        /// </summary>
        const uint ACT_TRRD_DG_MASK = 0x003F8000;
        const uint ACT_TRRD_DG_D4 = 0x00000004;

        #endregion


        #region tRD_LATENCY_RD

        /// <summary>
        /// Index 9, the read-to-read group: four fields, one starting at each byte boundary, behind
        /// the T_RDRD_SG, DG, DR and DD parameters.
        /// </summary>
        const uint RDRD = 0x9;

        /// <summary>
        /// RDRD_RRSG
        /// </summary>
        const uint RDRD_RRSG_OFFSET = 0x0;
        const uint RDRD_RRSG_WIDTH = 7;
        /// <summary>
        /// SG and DG are 7 bits wide (0x7F and 0x7F00) although they start on byte boundaries, so
        /// bits 7 and 15 belong to no field; the ~mask step in MRC_Write keeps them as read.
        /// </summary>
        const uint RDRD_RRSG_MASK = 0x0000007F;
        const uint RDRD_RRSG_D4 = 0x00000004;

        /// <summary>
        /// RDRD_RRDG
        /// </summary>
        const uint RDRD_RRDG_OFFSET = 0x8;
        const uint RDRD_RRDG_WIDTH = 7;
        const uint RDRD_RRDG_MASK = 0x00007F00;
        const uint RDRD_RRDG_D4 = 0x00000004;

        /// <summary>
        /// RDRD_RRDR
        /// </summary>
        const uint RDRD_RRDR_OFFSET = 0x10;
        const uint RDRD_RRDR_WIDTH = 8;
        /// <summary>
        /// DR and DD use whole bytes: 0xFF &lt;&lt; 16 and 0xFF &lt;&lt; 24.
        /// </summary>
        const uint RDRD_RRDR_MASK = 0x00FF0000;
        const uint RDRD_RRDR_D4 = 0x00000004;

        /// <summary>
        /// RDRD_RRDD
        /// </summary>
        const uint RDRD_RRDD_OFFSET = 0x18;
        const uint RDRD_RRDD_WIDTH = 8;
        const uint RDRD_RRDD_MASK = 0xFF000000;
        const uint RDRD_RRDD_D4 = 0x00000004;

        #endregion


        #region tRD_LATENCY_WR

        /// <summary>
        /// Index 10, the read-to-write group; all four fields are whole bytes, and the timing table
        /// offers MaximumValue 0xFF for each.
        /// </summary>
        const uint RDWR = 0xA;

        /// <summary>
        /// RDWR_RWSG
        /// </summary>
        const uint RDWR_RWSG_OFFSET = 0x0;
        const uint RDWR_RWSG_WIDTH = 8;
        const uint RDWR_RWSG_MASK = 0x000000FF;
        const uint RDWR_RWSG_D4 = 0x00000004;

        /// <summary>
        /// RDWR_RWDG
        /// </summary>
        const uint RDWR_RWDG_OFFSET = 0x8;
        const uint RDWR_RWDG_WIDTH = 8;
        const uint RDWR_RWDG_MASK = 0x0000FF00;
        const uint RDWR_RWDG_D4 = 0x00000004;

        /// <summary>
        /// RDWR_RWDR
        /// </summary>
        const uint RDWR_RWDR_OFFSET = 0x10;
        const uint RDWR_RWDR_WIDTH = 8;
        const uint RDWR_RWDR_MASK = 0x00FF0000;
        const uint RDWR_RWDR_D4 = 0x00000004;

        /// <summary>
        /// RDWR_RWDD
        /// </summary>
        const uint RDWR_RWDD_OFFSET = 0x18;
        const uint RDWR_RWDD_WIDTH = 8;
        const uint RDWR_RWDD_MASK = 0xFF000000;
        const uint RDWR_RWDD_D4 = 0x00000004;

        #endregion


        #region tWR_LATENCY_RD

        /// <summary>
        /// Index 11, the write-to-read group; going by the masks, its fields are 9, 9, 7 and 7 bits
        /// starting at bits 0, 9, 18 and 25, which together fill all 32 bits.
        /// </summary>
        const uint WRRD = 0xB;

        /// <summary>
        /// WRRD_WRSG
        /// </summary>
        const uint WRRD_WRSG_OFFSET = 0x0;
        const uint WRRD_WRSG_WIDTH = 9;
        /// <summary>
        /// 9 bits at offset 0 give 0x1FF, the MaximumValue offered for T_WRRD_SG.
        /// </summary>
        const uint WRRD_WRSG_MASK = 0x000001FF;
        const uint WRRD_WRSG_D4 = 0x00000004;

        /// <summary>
        /// WRRD_WRDG
        /// </summary>
        const uint WRRD_WRDG_OFFSET = 0x9;
        const uint WRRD_WRDG_WIDTH = 9;
        /// <summary>
        /// Offset 9 with 9 bits gives 0x1FF &lt;&lt; 9 = 0x0003FE00.
        /// </summary>
        const uint WRRD_WRDG_MASK = 0x0003FE00;
        const uint WRRD_WRDG_D4 = 0x00000004;

        /// <summary>
        /// WRRD_WRDR
        /// </summary>
        const uint WRRD_WRDR_OFFSET = 0x12;
        const uint WRRD_WRDR_WIDTH = 7;
        /// <summary>
        /// Offset 0x12 is bit 18; 0x7F &lt;&lt; 18 = 0x01FC0000.
        /// </summary>
        const uint WRRD_WRDR_MASK = 0x01FC0000;
        const uint WRRD_WRDR_D4 = 0x00000004;

        /// <summary>
        /// WRRD_WRDD
        /// </summary>
        const uint WRRD_WRDD_OFFSET = 0x19;
        const uint WRRD_WRDD_WIDTH = 8;
        /// <summary>
        /// The mask covers bits 25–31; the timing table caps this parameter at 0x7F, and 0x7F
        /// &lt;&lt; 25 fills exactly those bits.
        /// </summary>
        const uint WRRD_WRDD_MASK = 0xFE000000;
        const uint WRRD_WRDD_D4 = 0x00000004;

        #endregion


        #region tWR_LATENCY_WR

        /// <summary>
        /// Index 12, the write-to-write group, with four whole-byte fields.
        /// </summary>
        const uint WRWR = 0xC;

        /// <summary>
        /// WRWR_WWSG
        /// </summary>
        const uint WRWR_WWSG_OFFSET = 0x0;
        const uint WRWR_WWSG_WIDTH = 8;
        /// <summary>
        /// 0xFF at offset 0; the timing table offers at most 0x7F for SG, DG and DR and 0xFF for
        /// DD, so every offered value fits its byte.
        /// </summary>
        const uint WRWR_WWSG_MASK = 0x000000FF;
        const uint WRWR_WWSG_D4 = 0x00000004;

        /// <summary>
        /// WRWR_WWDG
        /// </summary>
        const uint WRWR_WWDG_OFFSET = 0x8;
        const uint WRWR_WWDG_WIDTH = 8;
        const uint WRWR_WWDG_MASK = 0x0000FF00;
        const uint WRWR_WWDG_D4 = 0x00000004;

        /// <summary>
        /// WRWR_WWDR
        /// </summary>
        const uint WRWR_WWDR_OFFSET = 0x10;
        const uint WRWR_WWDR_WIDTH = 8;
        const uint WRWR_WWDR_MASK = 0x00FF0000;
        const uint WRWR_WWDR_D4 = 0x00000004;

        /// <summary>
        /// WRWR_WWDD
        /// </summary>
        const uint WRWR_WWDD_OFFSET = 0x18;
        const uint WRWR_WWDD_WIDTH = 8;
        const uint WRWR_WWDD_MASK = 0xFF000000;
        const uint WRWR_WWDD_D4 = 0x00000004;

        #endregion


        #region ROUNDTRIP_LATENCY

        /// <summary>
        /// Index 13: four 8-bit round-trip latency values R0–R3, one per byte; index 14 holds R4–R7
        /// in the same layout.
        /// </summary>
        const uint ROUNDTRIP_LATENCY = 0xD;


        /// <summary>
        /// RTL_R0_LATENCY
        /// </summary>
        const uint RTL_R0_LATENCY_OFFSET = 0x0;
        const uint RTL_R0_LATENCY_WIDTH = 8;
        /// <summary>
        /// R0 sits at 0xFF, R1 at 0xFF00, R2 at 0xFF0000 and R3 at 0xFF000000; each has 0x19 = 25
        /// as its _D4 value.
        /// </summary>
        const uint RTL_R0_LATENCY_MASK = 0x000000FF;
        const uint RTL_R0_LATENCY_D4 = 0x00000019;

        /// <summary>
        /// RTL_R1_LATENCY
        /// </summary>
        const uint RTL_R1_LATENCY_OFFSET = 0x8;
        const uint RTL_R1_LATENCY_WIDTH = 8;
        const uint RTL_R1_LATENCY_MASK = 0x0000FF00;
        const uint RTL_R1_LATENCY_D4 = 0x00000019;

        /// <summary>
        /// RTL_R2_LATENCY
        /// </summary>
        const uint RTL_R2_LATENCY_OFFSET = 0x10;
        const uint RTL_R2_LATENCY_WIDTH = 8;
        const uint RTL_R2_LATENCY_MASK = 0x00FF0000;
        const uint RTL_R2_LATENCY_D4 = 0x00000019;

        /// <summary>
        /// RTL_R3_LATENCY
        /// </summary>
        const uint RTL_R3_LATENCY_OFFSET = 0x18;
        const uint RTL_R3_LATENCY_WIDTH = 8;
        const uint RTL_R3_LATENCY_MASK = 0xFF000000;
        const uint RTL_R3_LATENCY_D4 = 0x00000019;


        #endregion


        #region ROUNDTRIP_LATENCY_H

        /// <summary>
        /// Index 14, the same byte layout as index 13 for R4–R7.
        /// </summary>
        const uint ROUNDTRIP_LATENCY_H = 0xE;


        /// <summary>
        /// RTL_H_R4_LATENCY
        /// </summary>
        const uint RTL_H_R4_LATENCY_OFFSET = 0x0;
        const uint RTL_H_R4_LATENCY_WIDTH = 8;
        const uint RTL_H_R4_LATENCY_MASK = 0x000000FF;
        const uint RTL_H_R4_LATENCY_D4 = 0x00000019;

        /// <summary>
        /// RTL_H_R5_LATENCY
        /// </summary>
        const uint RTL_H_R5_LATENCY_OFFSET = 0x8;
        const uint RTL_H_R5_LATENCY_WIDTH = 8;
        const uint RTL_H_R5_LATENCY_MASK = 0x0000FF00;
        const uint RTL_H_R5_LATENCY_D4 = 0x00000019;

        /// <summary>
        /// RTL_H_R6_LATENCY
        /// </summary>
        const uint RTL_H_R6_LATENCY_OFFSET = 0x10;
        const uint RTL_H_R6_LATENCY_WIDTH = 8;
        const uint RTL_H_R6_LATENCY_MASK = 0x00FF0000;
        const uint RTL_H_R6_LATENCY_D4 = 0x00000019;

        /// <summary>
        /// RTL_H_R7_LATENCY
        /// </summary>
        const uint RTL_H_R7_LATENCY_OFFSET = 0x18;
        const uint RTL_H_R7_LATENCY_WIDTH = 8;
        const uint RTL_H_R7_LATENCY_MASK = 0xFF000000;
        const uint RTL_H_R7_LATENCY_D4 = 0x00000019;

        #endregion


        #region tCS_POWERDOWN

        /// <summary>
        /// Index 15, the power-down group; the tCKE field in bits 0–6 is the one the timing table
        /// reads and writes.
        /// </summary>
        const uint PWRDN = 0xF;


        /// <summary>
        /// PWRDN_TCKE
        /// </summary>
        const uint PWRDN_TCKE_OFFSET = 0x0;
        const uint PWRDN_TCKE_WIDTH = 7;
        /// <summary>
        /// 7 bits at offset 0 give 0x7F, also the MaximumValue for POWERDOWN_tCKE.
        /// </summary>
        const uint PWRDN_TCKE_MASK = 0x0000007F;
        /// <summary>
        /// Fallback tCKE 0x12 = 18 when the field reads zero.
        /// </summary>
        const uint PWRDN_TCKE_D4 = 0x00000012;

        /// <summary>
        /// PWRDN_XP
        /// </summary>
        const uint PWRDN_XP_OFFSET = 0x7;
        const uint PWRDN_XP_WIDTH = 7;
        /// <summary>
        /// Offset 7 with 7 bits gives 0x7F &lt;&lt; 7 = 0x3F80.
        /// </summary>
        const uint PWRDN_XP_MASK = 0x00003F80;
        const uint PWRDN_XP_D4 = 0x00000004;

        /// <summary>
        /// PWRDN_XPDLL
        /// </summary>
        const uint PWRDN_XPDLL_OFFSET = 0xE;
        const uint PWRDN_XPDLL_WIDTH = 7;
        /// <summary>
        /// Offset 0xE is bit 14; 0x7F &lt;&lt; 14 = 0x001FC000.
        /// </summary>
        const uint PWRDN_XPDLL_MASK = 0x001FC000;
        const uint PWRDN_XPDLL_D4 = 0x00000004;

        /// <summary>
        /// PWRDN_RDPDEN
        /// </summary>
        const uint PWRDN_RDPDEN_OFFSET = 0x15;
        const uint PWRDN_RDPDEN_WIDTH = 8;
        /// <summary>
        /// Offset 0x15 is bit 21; 8 bits give 0xFF &lt;&lt; 21 = 0x1FE00000.
        /// </summary>
        const uint PWRDN_RDPDEN_MASK = 0x1FE00000;
        const uint PWRDN_RDPDEN_D4 = 0x00000004;

        #endregion


        #region tCS_POWERDOWN_H

        /// <summary>
        /// Index 16: five fields of 10, 6, 6, 5 and 5 bits at offsets 0, 10, 16, 22 and 27,
        /// together filling all 32 bits.
        /// </summary>
        const uint PWRDN_H = 0x10;

        /// <summary>
        /// PWRDN_H_WRPDEN
        /// </summary>
        const uint PWRDN_H_WRPDEN_OFFSET = 0x0;
        const uint PWRDN_H_WRPDEN_WIDTH = 10;
        const uint PWRDN_H_WRPDEN_MASK = 0x000003FF;
        const uint PWRDN_H_WRPDEN_D4 = 0x00000004;

        /// <summary>
        /// PWRDN_H_CSH
        /// </summary>
        const uint PWRDN_H_CSH_OFFSET = 0xA;
        const uint PWRDN_H_CSH_WIDTH = 6;
        const uint PWRDN_H_CSH_MASK = 0x0000FC00;
        const uint PWRDN_H_CSH_D4 = 0x00000004;

        /// <summary>
        /// PWRDN_H_CSL
        /// </summary>
        const uint PWRDN_H_CSL_OFFSET = 0x10;
        const uint PWRDN_H_CSL_WIDTH = 6;
        const uint PWRDN_H_CSL_MASK = 0x003F0000;
        const uint PWRDN_H_CSL_D4 = 0x00000004;

        /// <summary>
        /// PWRDN_H_CA2CS
        /// </summary>
        const uint PWRDN_H_CA2CS_OFFSET = 0x16;
        const uint PWRDN_H_CA2CS_WIDTH = 5;
        const uint PWRDN_H_CA2CS_MASK = 0x07C00000;
        const uint PWRDN_H_CA2CS_D4 = 0x00000004;

        /// <summary>
        /// PWRDN_H_PRPDEN
        /// </summary>
        const uint PWRDN_H_PRPDEN_OFFSET = 0x1B;
        const uint PWRDN_H_PRPDEN_WIDTH = 5;
        const uint PWRDN_H_PRPDEN_MASK = 0xF8000000;
        const uint PWRDN_H_PRPDEN_D4 = 0x00000004;
        

        #endregion


        #region tCS_ODT

        /// <summary>
        /// Index 17: four 4-bit fields in bits 0–15, tCL in bits 16–22 and tCWL in bits 24–31. The
        /// timing table edits only tCL here, so MRC_Write's read-modify-write has to carry the
        /// other fields through unchanged.
        /// </summary>
        const uint ODT = 0x11;


        /// <summary>
        /// ODT_READ
        /// </summary>
        const uint ODT_READ_OFFSET = 0x0;
        const uint ODT_READ_WIDTH = 4;
        const uint ODT_READ_MASK = 0x0000000F;
        const uint ODT_READ_D4 = 0x00000000;

        /// <summary>
        /// ODT_READ_DELAY
        /// </summary>
        const uint ODT_READ_DELAY_OFFSET = 0x4;
        const uint ODT_READ_DELAY_WIDTH = 4;
        const uint ODT_READ_DELAY_MASK = 0x000000F0;
        const uint ODT_READ_DELAY_D4 = 0x00000000;

        /// <summary>
        /// ODT_WRITE_DURATION
        /// </summary>
        const uint ODT_WRITE_DURATION_OFFSET = 0x8;
        const uint ODT_WRITE_DURATION_WIDTH = 4;
        const uint ODT_WRITE_DURATION_MASK = 0x00000F00;
        const uint ODT_WRITE_DURATION_D4 = 0x00000000;

        /// <summary>
        /// ODT_WRITE_DELAY
        /// </summary>
        const uint ODT_WRITE_DELAY_OFFSET = 0xC;
        const uint ODT_WRITE_DELAY_WIDTH = 4;
        const uint ODT_WRITE_DELAY_MASK = 0x0000F000;
        const uint ODT_WRITE_DELAY_D4 = 0x00000000;

        /// <summary>
        /// ODT_TCL
        /// </summary>
        const uint ODT_TCL_OFFSET = 0x10;
        const uint ODT_TCL_WIDTH = 7;
        /// <summary>
        /// Offset 0x10 is bit 16; 7 bits give 0x7F &lt;&lt; 16 = 0x007F0000. Writing tCL 40 (0x28)
        /// puts 0x28 &lt;&lt; 16 = 0x00280000 into the word.
        /// </summary>
        const uint ODT_TCL_MASK = 0x007F0000;
        /// <summary>
        /// Fallback tCL 0x28 = 40.
        /// </summary>
        const uint ODT_TCL_D4 = 0x00000028;

        /// <summary>
        /// ODT_TCWL
        /// </summary>
        const uint ODT_TCWL_OFFSET = 0x18;
        const uint ODT_TCWL_WIDTH = 8;
        /// <summary>
        /// Offset 0x18 is bit 24, so tCWL takes the whole top byte.
        /// </summary>
        const uint ODT_TCWL_MASK = 0xFF000000;
        const uint ODT_TCWL_D4 = 0x00000006;

        #endregion


        #region tCS_ODT_H

        /// <summary>
        /// Index 18: fields at bits 0–5, bit 6 and bits 7–8.
        /// </summary>
        const uint ODT_H = 0x12;

        /// <summary>
        /// ODT_H_TAONPD
        /// </summary>
        const uint ODT_H_TAONPD_OFFSET = 0x0;
        const uint ODT_H_TAONPD_WIDTH = 6;
        const uint ODT_H_TAONPD_MASK = 0x0000003F;
        const uint ODT_H_TAONPD_D4 = 0x00000004;

        /// <summary>
        /// ODT_H_WRITE_EARLY
        /// </summary>
        const uint ODT_H_WRITE_EARLY_OFFSET = 0x6;
        const uint ODT_H_WRITE_EARLY_WIDTH = 1;
        const uint ODT_H_WRITE_EARLY_MASK = 0x00000040;
        const uint ODT_H_WRITE_EARLY_D4 = 0x00000000;

        /// <summary>
        /// ODT_H_PTRSEP
        /// </summary>
        const uint ODT_H_PTRSEP_OFFSET = 0x7;
        const uint ODT_H_PTRSEP_WIDTH = 2;
        const uint ODT_H_PTRSEP_MASK = 0x00000180;
        const uint ODT_H_PTRSEP_D4 = 0x00000000;

        #endregion


        #region ODT_MATRIX 

        /// <summary>
        /// Index 19: eight 4-bit fields, one per nibble, named R0–R3 and W0–W3.
        /// </summary>
        const uint ODT_MATRIX = 0x13;


        /// <summary>
        /// ODT_MATRIX_READ_R0
        /// </summary>
        const uint ODT_MATRIX_READ_R0_OFFSET = 0x0;
        const uint ODT_MATRIX_READ_R0_WIDTH = 4;
        const uint ODT_MATRIX_READ_R0_MASK = 0x0000000F;
        const uint ODT_MATRIX_READ_R0_D4 = 0x00000000;

        /// <summary>
        /// ODT_MATRIX_READ_R1
        /// </summary>
        const uint ODT_MATRIX_READ_R1_OFFSET = 0x4;
        const uint ODT_MATRIX_READ_R1_WIDTH = 4;
        const uint ODT_MATRIX_READ_R1_MASK = 0x000000F0;
        const uint ODT_MATRIX_READ_R1_D4 = 0x00000000;

        /// <summary>
        /// ODT_MATRIX_READ_R2
        /// </summary>
        const uint ODT_MATRIX_READ_R2_OFFSET = 0x8;
        const uint ODT_MATRIX_READ_R2_WIDTH = 4;
        const uint ODT_MATRIX_READ_R2_MASK = 0x00000F00;
        const uint ODT_MATRIX_READ_R2_D4 = 0x00000000;

        /// <summary>
        /// ODT_MATRIX_READ_R3
        /// </summary>
        const uint ODT_MATRIX_READ_R3_OFFSET = 0xC;
        const uint ODT_MATRIX_READ_R3_WIDTH = 4;
        const uint ODT_MATRIX_READ_R3_MASK = 0x0000F000;
        const uint ODT_MATRIX_READ_R3_D4 = 0x00000000;

        /// <summary>
        /// ODT_MATRIX_READ_W0
        /// </summary>
        const uint ODT_MATRIX_READ_W0_OFFSET = 0x10;
        const uint ODT_MATRIX_READ_W0_WIDTH = 4;
        const uint ODT_MATRIX_READ_W0_MASK = 0x000F0000;
        const uint ODT_MATRIX_READ_W0_D4 = 0x00000000;

        /// <summary>
        /// ODT_MATRIX_READ_W1
        /// </summary>
        const uint ODT_MATRIX_READ_W1_OFFSET = 0x14;
        const uint ODT_MATRIX_READ_W1_WIDTH = 4;
        const uint ODT_MATRIX_READ_W1_MASK = 0x00F00000;
        const uint ODT_MATRIX_READ_W1_D4 = 0x00000000;

        /// <summary>
        /// ODT_MATRIX_READ_W2
        /// </summary>
        const uint ODT_MATRIX_READ_W2_OFFSET = 0x18;
        const uint ODT_MATRIX_READ_W2_WIDTH = 4;
        const uint ODT_MATRIX_READ_W2_MASK = 0x0F000000;
        const uint ODT_MATRIX_READ_W2_D4 = 0x00000000;

        /// <summary>
        /// ODT_MATRIX_READ_W3
        /// </summary>
        const uint ODT_MATRIX_READ_W3_OFFSET = 0x1C;
        const uint ODT_MATRIX_READ_W3_WIDTH = 4;
        const uint ODT_MATRIX_READ_W3_MASK = 0xF0000000;
        const uint ODT_MATRIX_READ_W3_D4 = 0x00000000;


        #endregion


        #region tCS_CFG

        /// <summary>
        /// Index 20: configuration fields at bits 0–2, 3–4, 5–7, 8–11 and 28–29.
        /// </summary>
        const uint CFG = 0x14;


        /// <summary>
        /// CFG_DRAM_TECH
        /// </summary>
        const uint CFG_DRAM_TECH_OFFSET = 0x0;
        const uint CFG_DRAM_TECH_WIDTH = 3;
        const uint CFG_DRAM_TECH_MASK = 0x00000007;
        const uint CFG_DRAM_TECH_D4 = 0x00000000;

        /// <summary>
        /// CFG_CMD_STRETCH
        /// </summary>
        const uint CFG_CMD_STRETCH_OFFSET = 0x3;
        const uint CFG_CMD_STRETCH_WIDTH = 2;
        const uint CFG_CMD_STRETCH_MASK = 0x00000018;
        const uint CFG_CMD_STRETCH_D4 = 0x00000000;

        /// <summary>
        /// CFG_N1_RATIO
        /// </summary>
        const uint CFG_N1_RATIO_OFFSET = 0x5;
        const uint CFG_N1_RATIO_WIDTH = 3;
        const uint CFG_N1_RATIO_MASK = 0x000000E0;
        const uint CFG_N1_RATIO_D4 = 0x00000001;

        /// <summary>
        /// CFG_ADDR_MIRROR
        /// </summary>
        const uint CFG_ADDR_MIRROR_OFFSET = 0x8;
        const uint CFG_ADDR_MIRROR_WIDTH = 4;
        const uint CFG_ADDR_MIRROR_MASK = 0x00000F00;
        const uint CFG_ADDR_MIRROR_D4 = 0x00000000;

        /// <summary>
        /// CFG_X8_DEVICE
        /// </summary>
        const uint CFG_X8_DEVICE_OFFSET = 0x1C;
        const uint CFG_X8_DEVICE_WIDTH = 2;
        const uint CFG_X8_DEVICE_MASK = 0x30000000;
        const uint CFG_X8_DEVICE_D4 = 0x00000000;

        #endregion


        #region tCS_CFG_H

        /// <summary>
        /// Index 21: fields at bits 7–12 and 24–28.
        /// </summary>
        const uint CFG_H = 0x15;

        /// <summary>
        /// CFG_CK_TO_CKE
        /// </summary>
        const uint CFG_CK_TO_CKE_OFFSET = 0x7;
        const uint CFG_CK_TO_CKE_WIDTH = 6;
        /// <summary>
        /// Offset 7 with 6 bits gives 0x3F &lt;&lt; 7 = 0x1F80.
        /// </summary>
        const uint CFG_CK_TO_CKE_MASK = 0x00001F80;
        const uint CFG_CK_TO_CKE_D4 = 0x00000002;

        /// <summary>
        /// CFG_CPDED
        /// </summary>
        const uint CFG_CPDED_OFFSET = 0x18;
        const uint CFG_CPDED_WIDTH = 5;
        /// <summary>
        /// Offset 0x18 is bit 24; 5 bits give 0x1F &lt;&lt; 24 = 0x1F000000.
        /// </summary>
        const uint CFG_CPDED_MASK = 0x1F000000;
        const uint CFG_CPDED_D4 = 0x00000000;


        #endregion

        #endregion


        /// <summary>
        /// Set to true by CheckDDRExistStatus when SMBus address 0xA0 or 0xA2 answers with a
        /// non-zero byte; otherwise it keeps its default of false. The setter is protected, so a
        /// subclass can replace the scan's result.
        /// </summary>
        public bool ChannelAddressAExist { get; protected set; }
        /// <summary>
        /// Same as the A flag, for addresses 0xA4 and 0xA6.
        /// </summary>
        public bool ChannelAddressBExist { get; protected set; }


        #region Constructors & Destructor

        /// <summary>
        /// The order matters: the SMBus scan needs no mailbox and swallows its own errors, so it
        /// runs first, while the mailbox must exist before CheckRealTimeAdjustSupported sends its
        /// probe. An exception from creating the mailbox or from the probe lands in the catch,
        /// which leaves bRealTimeAdjust false and so turns both timing-table methods into no-ops.
        /// </summary>
        public PhysicalMemoryArrowlake()
        {
            try
            {
                CheckDDRExistStatus();

                m_overclockingMailboxManager = new Processor.Intel.Mailbox.OverclockingMailbox();
                bRealTimeAdjust = CheckRealTimeAdjustSupported();
            }
            catch
            {
                // ChannelAddress comes from the base class; setting it to 0 is the only recovery
                // step, and construction still completes instead of throwing.
                ChannelAddress = 0;

                return;
            }
        }
        #endregion


        #region Properties
        /// <summary>
        /// Result of the mailbox probe at construction, not changed afterwards in this class. It
        /// gates both RetrieveTimingTable and UpdateTimingTable; inside RetrieveTimingTable it is
        /// always true when copied into IsEditable, because that method returns early otherwise.
        /// </summary>
        private bool bRealTimeAdjust { get; set; }
        #endregion


        #region raw methods

        /// <summary>
        /// Appends the controller's current timings to the caller's list without clearing it first,
        /// so calling twice on the same list yields duplicate entries. The catch only rethrows, so
        /// a mailbox exception reaches the caller with its stack trace intact.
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
        /// Writes each editable entry of the list back to the controller. The list is passed by
        /// ref, but neither this method nor UpdateTimingTable replaces or changes it, and entries
        /// whose Register has no case there are skipped silently.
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
        /// Resolves the SMBus I/O port of the PCI function at the given bus, device and function
        /// and wraps it in an SMBusCommand. All three outputs are reset first, so a failed
        /// base-address read gives vendor ID 0, port 0 and a null command instead of stale values;
        /// the null command is the only sign of failure.
        /// </summary>
        protected void InitObject4SMBusCommand(uint busNumber, uint deviceNumber, uint functionNumber, out uint pDeviceVendorID, out uint pSMBusIoPort, out SMBusCommand pNewSMBusCommand)
        {
            pDeviceVendorID = 0;
            pSMBusIoPort = 0;
            pNewSMBusCommand = null;

            SMBusBaseAddress smBusBaseAddress = new SMBusBaseAddress(busNumber, deviceNumber, functionNumber);

            // Read fills both outputs and reports success; the vendor ID is passed back to the
            // caller but not examined here.
            if (!smBusBaseAddress.Read(out pDeviceVendorID, out pSMBusIoPort))
            {
                // Returning here leaves pNewSMBusCommand null.
                return;
            }

            // The command object is bound to the port just read; every later ReadByte on it goes
            // through that port.
            pNewSMBusCommand = new SMBusCommand(pSMBusIoPort);
        }

        /// <summary>
        /// Builds one MemoryTimingConfigData per supported timing field, in a fixed order, and
        /// appends each to the list. Every block follows the same steps: tag the entry
        /// ChannelMutual, read the field through MRC_Read, keep a non-zero value and make it
        /// editable, otherwise substitute the field's _D4 constant and, except in the tCKE block,
        /// mark it not editable, then attach one value range whose MaximumValue is no larger than
        /// the field's mask shifted down. Reads send no channel parameter, while the ChannelMutual
        /// tag makes UpdateTimingTable write both channels later.
        /// </summary>
        private void RetrieveTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            // Without real-time support the list is returned untouched, not filled with defaults.
            if (!bRealTimeAdjust)
            {
                return;
            }

            // Shared out-variable for every read; each MRC_Read overwrites it, and the fallback
            // branches reuse it to hold the _D4 value before conversion.
            uint c0 = 0;
            try
            {
                #region tRFTP

                MemoryTimingConfigData addMemoryTimingConfigData_tRFTP = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tRFTP.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tRFTP.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_REFTREFI;
                // The hint embeds the Register enum's name through string.Format, so the hints of
                // all entries differ only in that name.
                addMemoryTimingConfigData_tRFTP.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tRFTP.Register);
                // Reads index 1 and keeps bits 0–17. Example: a low dword of 0x06001004 gives
                // 0x06001004 & 0x3FFFF = 0x1004 and a shift by 0, so tREFI = 4100.
                MRC_Read(RFTP, RFTP_REFI_OFFSET, RFTP_REFI_MASK, out c0);
                // A zero result takes the fallback whether the field really holds zero or the
                // mailbox returned nothing useful; the two cases are not told apart.
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tRFTP.CurrentValue = Convert.ToInt32(c0);
                    // bRealTimeAdjust is true at this point, so the entry becomes editable.
                    addMemoryTimingConfigData_tRFTP.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    // c0 takes the fallback only so the same Convert call can produce
                    // CurrentValue; the value that was read is discarded.
                    c0 = RFTP_REFI_D4;
                    addMemoryTimingConfigData_tRFTP.CurrentValue = Convert.ToInt32(c0);
                    // Marking the fallback entry not editable keeps UpdateTimingTable, which skips
                    // such entries, from writing the _D4 value into the register.
                    addMemoryTimingConfigData_tRFTP.IsEditable = false;
                }
                // MaximumValue 0x3FFFF is the full 18-bit field, so every value the range allows
                // fits when written back.
                addMemoryTimingConfigData_tRFTP.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x3FFFF,
                        BaseValue = 2000,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tRFTP);

                #endregion

                #region tRFTP_REFI_Auto

                // The variable name says REFI_Auto, but the entry is tRFC: Register is REFTRFC and
                // the read takes bits 18–30 of index 1.
                MemoryTimingConfigData addMemoryTimingConfigData_tRFTP_REFI_Auto = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tRFTP_REFI_Auto.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tRFTP_REFI_Auto.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_REFTRFC;
                addMemoryTimingConfigData_tRFTP_REFI_Auto.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tRFTP_REFI_Auto.Register);
                // Example: the same low dword 0x06001004 gives (0x06001004 & 0x7FFC0000) >> 18 =
                // 0x06000000 >> 18 = 0x180 = 384, a second mailbox round trip for the word tREFI
                // came from.
                MRC_Read(RFTP, RFTP_RFC_OFFSET, RFTP_RFC_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tRFTP_REFI_Auto.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tRFTP_REFI_Auto.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RFTP_RFC_D4;
                    addMemoryTimingConfigData_tRFTP_REFI_Auto.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tRFTP_REFI_Auto.IsEditable = false;
                }
                // 0x1FFF is the largest 13-bit value, matching the field.
                addMemoryTimingConfigData_tRFTP_REFI_Auto.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x00001FFF,
                        BaseValue = 90,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tRFTP_REFI_Auto);

                #endregion

                #region tPRE_TRP

                // Each block creates a fresh entry object, so the list never holds the same
                // instance twice.
                MemoryTimingConfigData addMemoryTimingConfigData_tPRE_TRP = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tPRE_TRP.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tPRE_TRP.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_TRP;
                addMemoryTimingConfigData_tPRE_TRP.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tPRE_TRP.Register);
                // Index 6, bits 0–7, with no shift.
                MRC_Read(PRE_L, PRE_TRP_OFFSET, PRE_TRP_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tPRE_TRP.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tPRE_TRP.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = PRE_TRP_D4;
                    addMemoryTimingConfigData_tPRE_TRP.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tPRE_TRP.IsEditable = false;
                }
                // 0xFF fits exactly in the 8-bit field.
                addMemoryTimingConfigData_tPRE_TRP.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 8,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tPRE_TRP);

                #endregion

                #region tPRE_TRAS

                MemoryTimingConfigData addMemoryTimingConfigData_tPRE_TRAS = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tPRE_TRAS.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tPRE_TRAS.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_TRAS;
                addMemoryTimingConfigData_tPRE_TRAS.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tPRE_TRAS.Register);
                // Index 7, bits 10–18 shifted down by 10; tRCD from the same register is read
                // separately at the end of this method.
                MRC_Read(PRE_H, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tPRE_TRAS.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tPRE_TRAS.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = PRE_H_TRAS_D4;
                    addMemoryTimingConfigData_tPRE_TRAS.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tPRE_TRAS.IsEditable = false;
                }
                // 0x1FF is the 9-bit maximum.
                addMemoryTimingConfigData_tPRE_TRAS.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000001FF,
                        BaseValue = 28,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tPRE_TRAS);

                #endregion

                #region tFAW

                MemoryTimingConfigData addMemoryTimingConfigData_tFAW = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tFAW.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tFAW.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_FAW;
                addMemoryTimingConfigData_tFAW.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tFAW.Register);
                // Index 8, bits 0–8. tFAW, tRRD_SG and tRRD_DG share this register, yet each is
                // fetched with its own read of the same index.
                MRC_Read(ACT, ACT_FAW_OFFSET, ACT_FAW_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tFAW.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tFAW.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = ACT_FAW_D4;
                    addMemoryTimingConfigData_tFAW.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tFAW.IsEditable = false;
                }
                addMemoryTimingConfigData_tFAW.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000001FF,
                        BaseValue = 16,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tFAW);

                #endregion

                #region tT_RRD_SG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RRD_SG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RRD_SG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RRD_SG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RRD_SG;
                addMemoryTimingConfigData_tT_RRD_SG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RRD_SG.Register);
                // Same index 8 word, bits 9–14, shifted down by 9.
                MRC_Read(ACT, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RRD_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RRD_SG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = ACT_TRRD_SG_D4;
                    addMemoryTimingConfigData_tT_RRD_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RRD_SG.IsEditable = false;
                }
                // 0x3F is the 6-bit maximum.
                addMemoryTimingConfigData_tT_RRD_SG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000003F,
                        BaseValue = 1,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RRD_SG);

                #endregion

                #region tT_RRD_DG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RRD_DG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RRD_DG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RRD_DG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RRD_DG;
                addMemoryTimingConfigData_tT_RRD_DG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RRD_DG.Register);
                // Bits 15–21 of index 8, shifted down by 15.
                MRC_Read(ACT, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RRD_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RRD_DG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = ACT_TRRD_DG_D4;
                    addMemoryTimingConfigData_tT_RRD_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RRD_DG.IsEditable = false;
                }
                // 0x7F is the 7-bit maximum.
                addMemoryTimingConfigData_tT_RRD_DG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RRD_DG);

                #endregion

                #region tT_RDRD_SG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RDRD_SG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RDRD_SG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RDRD_SG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDRD_SG;
                addMemoryTimingConfigData_tT_RDRD_SG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RDRD_SG.Register);
                // Index 9, bits 0–6, with no shift.
                MRC_Read(RDRD, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RDRD_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDRD_SG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RDRD_RRSG_D4;
                    addMemoryTimingConfigData_tT_RDRD_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDRD_SG.IsEditable = false;
                }
                // 0x7F matches the 7-bit mask 0x7F rather than the full byte.
                addMemoryTimingConfigData_tT_RDRD_SG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RDRD_SG);

                #endregion

                #region tT_RDRD_DG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RDRD_DG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RDRD_DG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RDRD_DG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDRD_DG;
                addMemoryTimingConfigData_tT_RDRD_DG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RDRD_DG.Register);
                // Index 9, bits 8–14, shifted down by 8.
                MRC_Read(RDRD, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RDRD_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDRD_DG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RDRD_RRDG_D4;
                    addMemoryTimingConfigData_tT_RDRD_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDRD_DG.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_RDRD_DG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RDRD_DG);

                #endregion

                #region tT_RDRD_DR

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RDRD_DR = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RDRD_DR.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RDRD_DR.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDRD_DR;
                addMemoryTimingConfigData_tT_RDRD_DR.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RDRD_DR.Register);
                // Index 9, bits 16–23; unlike SG and DG this field is a whole byte, so the range
                // goes up to 0xFF.
                MRC_Read(RDRD, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RDRD_DR.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDRD_DR.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RDRD_RRDR_D4;
                    addMemoryTimingConfigData_tT_RDRD_DR.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDRD_DR.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_RDRD_DR.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RDRD_DR);

                #endregion

                #region tT_RDRD_DD

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RDRD_DD = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RDRD_DD.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RDRD_DD.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDRD_DD;
                addMemoryTimingConfigData_tT_RDRD_DD.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RDRD_DD.Register);
                // Index 9, top byte: (word & 0xFF000000) >> 24.
                MRC_Read(RDRD, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RDRD_DD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDRD_DD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RDRD_RRDD_D4;
                    addMemoryTimingConfigData_tT_RDRD_DD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDRD_DD.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_RDRD_DD.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RDRD_DD);

                #endregion

                #region tT_RDWR_SG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RDWR_SG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RDWR_SG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RDWR_SG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDWR_SG;
                addMemoryTimingConfigData_tT_RDWR_SG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RDWR_SG.Register);
                // Index 10, bits 0–7; all four read-to-write fields are whole bytes with
                // MaximumValue 0xFF.
                MRC_Read(RDWR, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RDWR_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDWR_SG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RDWR_RWSG_D4;
                    addMemoryTimingConfigData_tT_RDWR_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDWR_SG.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_RDWR_SG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RDWR_SG);

                #endregion

                #region tT_RDWR_DG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RDWR_DG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RDWR_DG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RDWR_DG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDWR_DG;
                addMemoryTimingConfigData_tT_RDWR_DG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RDWR_DG.Register);
                // Index 10, bits 8–15, shifted down by 8.
                MRC_Read(RDWR, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RDWR_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDWR_DG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RDWR_RWDG_D4;
                    addMemoryTimingConfigData_tT_RDWR_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDWR_DG.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_RDWR_DG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RDWR_DG);

                #endregion

                #region tT_RDWR_DR

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RDWR_DR = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RDWR_DR.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RDWR_DR.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDWR_DR;
                addMemoryTimingConfigData_tT_RDWR_DR.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RDWR_DR.Register);
                // Index 10, bits 16–23, shifted down by 16.
                MRC_Read(RDWR, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RDWR_DR.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDWR_DR.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RDWR_RWDR_D4;
                    addMemoryTimingConfigData_tT_RDWR_DR.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDWR_DR.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_RDWR_DR.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RDWR_DR);

                #endregion

                #region tT_RDWR_DD

                MemoryTimingConfigData addMemoryTimingConfigData_tT_RDWR_DD = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_RDWR_DD.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_RDWR_DD.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDWR_DD;
                addMemoryTimingConfigData_tT_RDWR_DD.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_RDWR_DD.Register);
                // Index 10, top byte, shifted down by 24.
                MRC_Read(RDWR, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_RDWR_DD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDWR_DD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = RDWR_RWDD_D4;
                    addMemoryTimingConfigData_tT_RDWR_DD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_RDWR_DD.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_RDWR_DD.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_RDWR_DD);

                #endregion

                #region tT_WRRD_SG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_WRRD_SG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_WRRD_SG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_WRRD_SG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRRD_SG;
                addMemoryTimingConfigData_tT_WRRD_SG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_WRRD_SG.Register);
                // Index 11, bits 0–8; the range allows up to 0x1FF.
                MRC_Read(WRRD, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_WRRD_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRRD_SG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = WRRD_WRSG_D4;
                    addMemoryTimingConfigData_tT_WRRD_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRRD_SG.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_WRRD_SG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000001FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_WRRD_SG);

                #endregion

                #region tT_WRRD_DG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_WRRD_DG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_WRRD_DG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_WRRD_DG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRRD_DG;
                addMemoryTimingConfigData_tT_WRRD_DG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_WRRD_DG.Register);
                // Index 11, bits 9–17, shifted down by 9.
                MRC_Read(WRRD, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_WRRD_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRRD_DG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = WRRD_WRDG_D4;
                    addMemoryTimingConfigData_tT_WRRD_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRRD_DG.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_WRRD_DG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000001FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_WRRD_DG);

                #endregion

                #region tT_WRRD_DR

                MemoryTimingConfigData addMemoryTimingConfigData_tT_WRRD_DR = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_WRRD_DR.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_WRRD_DR.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRRD_DR;
                addMemoryTimingConfigData_tT_WRRD_DR.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_WRRD_DR.Register);
                // Index 11, bits 18–24, shifted down by 18; the field is 7 bits, so the range ends
                // at 0x7F.
                MRC_Read(WRRD, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_WRRD_DR.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRRD_DR.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = WRRD_WRDR_D4;
                    addMemoryTimingConfigData_tT_WRRD_DR.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRRD_DR.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_WRRD_DR.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_WRRD_DR);

                #endregion

                #region tT_WRRD_DD

                MemoryTimingConfigData addMemoryTimingConfigData_tT_WRRD_DD = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_WRRD_DD.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_WRRD_DD.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRRD_DD;
                addMemoryTimingConfigData_tT_WRRD_DD.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_WRRD_DD.Register);
                // Index 11, bits 25–31, shifted down by 25.
                MRC_Read(WRRD, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_WRRD_DD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRRD_DD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = WRRD_WRDD_D4;
                    addMemoryTimingConfigData_tT_WRRD_DD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRRD_DD.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_WRRD_DD.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_WRRD_DD);

                #endregion

                #region tT_WRWR_SG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_WRWR_SG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_WRWR_SG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_WRWR_SG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRWR_SG;
                addMemoryTimingConfigData_tT_WRWR_SG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_WRWR_SG.Register);
                // Index 12, bits 0–7; the range stops at 0x7F, below the 8-bit field's 0xFF.
                MRC_Read(WRWR, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_WRWR_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRWR_SG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = WRWR_WWSG_D4;
                    addMemoryTimingConfigData_tT_WRWR_SG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRWR_SG.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_WRWR_SG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_WRWR_SG);

                #endregion

                #region tT_WRWR_DG

                MemoryTimingConfigData addMemoryTimingConfigData_tT_WRWR_DG = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_WRWR_DG.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_WRWR_DG.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRWR_DG;
                addMemoryTimingConfigData_tT_WRWR_DG.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_WRWR_DG.Register);
                // Index 12, bits 8–15, shifted down by 8, again with a range ending at 0x7F.
                MRC_Read(WRWR, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_WRWR_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRWR_DG.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = WRWR_WWDG_D4;
                    addMemoryTimingConfigData_tT_WRWR_DG.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRWR_DG.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_WRWR_DG.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_WRWR_DG);

                #endregion

                #region tT_WRWR_DR

                MemoryTimingConfigData addMemoryTimingConfigData_tT_WRWR_DR = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_WRWR_DR.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_WRWR_DR.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRWR_DR;
                addMemoryTimingConfigData_tT_WRWR_DR.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_WRWR_DR.Register);
                // Index 12, bits 16–23, shifted down by 16.
                MRC_Read(WRWR, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_WRWR_DR.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRWR_DR.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = WRWR_WWDR_D4;
                    addMemoryTimingConfigData_tT_WRWR_DR.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRWR_DR.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_WRWR_DR.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_WRWR_DR);

                #endregion

                #region tT_WRWR_DD

                MemoryTimingConfigData addMemoryTimingConfigData_tT_WRWR_DD = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tT_WRWR_DD.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tT_WRWR_DD.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRWR_DD;
                addMemoryTimingConfigData_tT_WRWR_DD.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tT_WRWR_DD.Register);
                // Index 12, top byte; this one keeps the full 0xFF range.
                MRC_Read(WRWR, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tT_WRWR_DD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRWR_DD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = WRWR_WWDD_D4;
                    addMemoryTimingConfigData_tT_WRWR_DD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tT_WRWR_DD.IsEditable = false;
                }
                addMemoryTimingConfigData_tT_WRWR_DD.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tT_WRWR_DD);

                #endregion

                #region tCKE_PowerDown

                MemoryTimingConfigData addMemoryTimingConfigData_tCKE_PowerDown = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tCKE_PowerDown.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tCKE_PowerDown.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_POWERDOWN_tCKE;
                addMemoryTimingConfigData_tCKE_PowerDown.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tCKE_PowerDown.Register);
                // Index 15, bits 0–6.
                MRC_Read(PWRDN, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tCKE_PowerDown.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tCKE_PowerDown.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    // This fallback branch sets only CurrentValue; IsEditable keeps the value it
                    // had when the MemoryTimingConfigData was created, and that value decides
                    // whether UpdateTimingTable writes 0x12 back.
                    c0 = PWRDN_TCKE_D4;
                    addMemoryTimingConfigData_tCKE_PowerDown.CurrentValue = Convert.ToInt32(c0);
                }
                addMemoryTimingConfigData_tCKE_PowerDown.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tCKE_PowerDown);

                #endregion

                #region tCL (PDA)

                MemoryTimingConfigData addMemoryTimingConfigData_tCL = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tCL.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tCL.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_CL;
                addMemoryTimingConfigData_tCL.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tCL.Register);
                // Index 17, bits 16–22: (word & 0x007F0000) >> 16.
                MRC_Read(ODT, ODT_TCL_OFFSET, ODT_TCL_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tCL.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tCL.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = ODT_TCL_D4;
                    addMemoryTimingConfigData_tCL.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tCL.IsEditable = false;
                }
                addMemoryTimingConfigData_tCL.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x0000007F,
                        BaseValue = 4,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tCL);

                #endregion

                #region tCS_PRE_H

                MemoryTimingConfigData addMemoryTimingConfigData_tPRE_tRCD = new MemoryTimingConfigData();
                addMemoryTimingConfigData_tPRE_tRCD.Channel = MemoryChannel.ChannelMutual;
                addMemoryTimingConfigData_tPRE_tRCD.Register = MemoryTimingParameters.MEMORYTIMINGPARAMETER_TRCD;
                addMemoryTimingConfigData_tPRE_tRCD.Hint = string.Format("{0} displayed for this element in the user interface",
                    addMemoryTimingConfigData_tPRE_tRCD.Register);
                // Index 7 again, bits 19–26 shifted down by 19; the same register was already read
                // for tRAS.
                MRC_Read(PRE_H, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, out c0);
                if (c0 > 0)
                {
                    addMemoryTimingConfigData_tPRE_tRCD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tPRE_tRCD.IsEditable = bRealTimeAdjust;
                }
                else
                {
                    c0 = PRE_H_TRCD_D4;
                    addMemoryTimingConfigData_tPRE_tRCD.CurrentValue = Convert.ToInt32(c0);
                    addMemoryTimingConfigData_tPRE_tRCD.IsEditable = false;
                }
                addMemoryTimingConfigData_tPRE_tRCD.ValueRanges.Add(
                    new MemoryTimingValueRange()
                    {
                        Increment = 1,
                        MaximumValue = 0x000000FF,
                        BaseValue = 8,
                        Precision = 1,
                    }
                    );
                pMemoryTimingConfigDatas.Add(addMemoryTimingConfigData_tPRE_tRCD);

                #endregion
            }
            catch
            {
                // Rethrows with the original stack trace; entries added before the failure stay in
                // the caller's list, so a partial table can remain.
                throw;
            }
        }

        /// <summary>
        /// Turns each editable entry into one or two MRC_Write calls, taking the register index,
        /// offset and mask from Register and the channel parameter or parameters from Channel.
        /// ChannelA sends param 2, ChannelB sends 4 and ChannelMutual sends both, A first. Entries
        /// are handled in list order, each write finishing before the next starts; a failure stops
        /// the loop and leaves earlier writes in place.
        /// </summary>
        private void UpdateTimingTable(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas)
        {
            if (!bRealTimeAdjust)
            {
                return;
            }

            // Channel parameter for channel A, placed in bits 48–55 by MRC_Write: 2 << 48 =
            // 0x0002000000000000.
            uint c0 = 2;
            // Channel parameter for channel B: 4 << 48 = 0x0004000000000000.
            uint c01 = 4;
            try
            {
                // The loop enumerates the caller's list directly; changing the list while it runs
                // makes List<T>'s enumerator throw.
                foreach (MemoryTimingConfigData pMemoryTimingConfigData in pMemoryTimingConfigDatas)
                {
                    // Entries filled from a _D4 fallback are marked not editable by
                    // RetrieveTimingTable, apart from the tCKE block, and are skipped here.
                    if (true == pMemoryTimingConfigData.IsEditable)
                    {
                        // Registers without a case, and channels other than A, B or Mutual,
                        // produce no write.
                        switch (pMemoryTimingConfigData.Register)
                        {
                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_REFTREFI:
                                {
                                    //RFTP 1 Work 0 / Static 0
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // CurrentValue is cast from int to uint and shifted into
                                        // place without masking, so it must already lie within the
                                        // field's range; the ranges built by RetrieveTimingTable
                                        // keep it there. Example: tREFI 5000 on channel A sends
                                        // 0x1388 in bits 0–17, the read tRFC bits above it, then
                                        // 31 << 32, 1 << 40, 2 << 48 and bit 63.
                                        MRC_Write(RFTP, (uint)pMemoryTimingConfigData.CurrentValue, RFTP_REFI_OFFSET, RFTP_REFI_MASK, c0);
                                    }
                                    // A second, independent read-modify-write for channel B; a
                                    // Mutual entry sends the same value to both channels.
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RFTP, (uint)pMemoryTimingConfigData.CurrentValue, RFTP_REFI_OFFSET, RFTP_REFI_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_REFTRFC:
                                {
                                    //RFTP 1 Work 18 / Static 18
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // Example: tRFC 400 (0x190) becomes 0x190 << 18 =
                                        // 0x06400000, ORed with the tREFI bits 0–17 that were read
                                        // back first.
                                        MRC_Write(RFTP, (uint)pMemoryTimingConfigData.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RFTP, (uint)pMemoryTimingConfigData.CurrentValue, RFTP_RFC_OFFSET, RFTP_RFC_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_TRP:
                                {
                                    //PRE_L 6 Work 0 / Static 0
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // tRP occupies the low byte of index 6, so the shift is
                                        // zero and the other three fields of that word are carried
                                        // through.
                                        MRC_Write(PRE_L, (uint)pMemoryTimingConfigData.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(PRE_L, (uint)pMemoryTimingConfigData.CurrentValue, PRE_TRP_OFFSET, PRE_TRP_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_TRAS:
                                {
                                    //PRE_H 7 Work 10 / Static 10
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // tRAS and tRCD share the index 7 word but arrive as
                                        // separate entries, so each gets its own read-modify-write
                                        // per channel; every cycle reads the word afresh and keeps
                                        // whatever the other field holds at that moment.
                                        MRC_Write(PRE_H, (uint)pMemoryTimingConfigData.CurrentValue, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(PRE_H, (uint)pMemoryTimingConfigData.CurrentValue, PRE_H_TRAS_OFFSET, PRE_H_TRAS_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_FAW:
                                {
                                    //ACT 8 Work 0 / Static 0
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // Three entries share index 8, and each write clears only
                                        // its own mask: tFAW uses 0x1FF, so bits 9–21 holding
                                        // tRRD_SG and tRRD_DG pass through.
                                        MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_FAW_OFFSET, ACT_FAW_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RRD_SG:
                                {
                                    //ACT 8 Work 9 / Static 9
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // tRRD_SG shifts by 9 into 0x7E00; a value of 4 becomes
                                        // 0x800.
                                        MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_TRRD_SG_OFFSET, ACT_TRRD_SG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RRD_DG:
                                {
                                    //ACT 8 Work 15 / Static 15
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // tRRD_DG shifts by 15 into 0x003F8000.
                                        MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(ACT, (uint)pMemoryTimingConfigData.CurrentValue, ACT_TRRD_DG_OFFSET, ACT_TRRD_DG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDRD_SG:
                                {
                                    //RD_LATENCY_RD 9 Work 0 / Static 0
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // Index 9, bits 0–6; the neighbouring read-to-read fields
                                        // keep their read values.
                                        MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRSG_OFFSET, RDRD_RRSG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDRD_DG:
                                {
                                    //RD_LATENCY_RD 9 Work 8 / Static 8
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDG_OFFSET, RDRD_RRDG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDRD_DD:
                                {
                                    //RD_LATENCY_RD 9 Work 24 / Static 24
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // The DD case sits before DR in the switch, which has no
                                        // effect: cases are chosen by Register, and entries are
                                        // handled in list order.
                                        MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDD_OFFSET, RDRD_RRDD_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDRD_DR:
                                {
                                    //RD_LATENCY_RD 9 Work 16 / Static 16
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDRD, (uint)pMemoryTimingConfigData.CurrentValue, RDRD_RRDR_OFFSET, RDRD_RRDR_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDWR_SG:
                                {
                                    //RD_LATENCY_WR 10 Work 0 / Static 0
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // Index 10, offset 0; the value goes straight into the low
                                        // byte.
                                        MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWSG_OFFSET, RDWR_RWSG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDWR_DG:
                                {
                                    //RD_LATENCY_WR 10 Work 8 / Static 8
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDG_OFFSET, RDWR_RWDG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDWR_DD:
                                {
                                    //RD_LATENCY_WR 10 Work 24 / Static 24
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDD_OFFSET, RDWR_RWDD_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_RDWR_DR:
                                {
                                    //RD_LATENCY_WR 10 Work 16 / Static 16
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(RDWR, (uint)pMemoryTimingConfigData.CurrentValue, RDWR_RWDR_OFFSET, RDWR_RWDR_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRRD_SG:
                                {
                                    //WR_LATENCY_RD 11 Work 0 / Static 0
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // Index 11, offset 0 with mask 0x1FF.
                                        MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRSG_OFFSET, WRRD_WRSG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRRD_DG:
                                {
                                    //WR_LATENCY_RD 11 Work 9 / Static 9
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDG_OFFSET, WRRD_WRDG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRRD_DD:
                                {
                                    //WR_LATENCY_RD 11 Work 25 / Static 25
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // Offset 25 with mask 0xFE000000; a value up to 0x7F fills
                                        // bits 25–31 exactly.
                                        MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDD_OFFSET, WRRD_WRDD_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRRD_DR:
                                {
                                    //WR_LATENCY_RD 11 Work 18 / Static 18
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRRD, (uint)pMemoryTimingConfigData.CurrentValue, WRRD_WRDR_OFFSET, WRRD_WRDR_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRWR_SG:
                                {
                                    //WRWR 12 Work 0 / Static 0
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // Index 12, low byte.
                                        MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWSG_OFFSET, WRWR_WWSG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRWR_DG:
                                {
                                    //WRWR 12 Work 8 / Static 8
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDG_OFFSET, WRWR_WWDG_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRWR_DR:
                                {
                                    //WRWR 12 Work 16 / Static 16
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDR_OFFSET, WRWR_WWDR_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_T_WRWR_DD:
                                {
                                    //WRWR 12 Work 24 / Static 24
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(WRWR, (uint)pMemoryTimingConfigData.CurrentValue, WRWR_WWDD_OFFSET, WRWR_WWDD_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_POWERDOWN_tCKE:
                                {
                                    //PWRDN 15 Work 0 / Static 0
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // tCKE is written to bits 0–6 of index 15; the other
                                        // power-down fields of that word are read and written back
                                        // unchanged.
                                        MRC_Write(PWRDN, (uint)pMemoryTimingConfigData.CurrentValue, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(PWRDN, (uint)pMemoryTimingConfigData.CurrentValue, PWRDN_TCKE_OFFSET, PWRDN_TCKE_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_CL:
                                {
                                    //ODT 17 Work 16 / Static 16
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // tCL shares index 17 with the ODT fields and tCWL;
                                        // clearing only ~0x007F0000 preserves them.
                                        MRC_Write(ODT, (uint)pMemoryTimingConfigData.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(ODT, (uint)pMemoryTimingConfigData.CurrentValue, ODT_TCL_OFFSET, ODT_TCL_MASK, c01);
                                    }
                                }
                                break;

                            case MemoryTimingParameters.MEMORYTIMINGPARAMETER_TRCD:
                                {
                                    //PRE_H 7 Work 19 / Static 19
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelA || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        // Offset 19; tRCD 10 becomes 10 << 19 = 0x00500000 before
                                        // it is ORed into the preserved word.
                                        MRC_Write(PRE_H, (uint)pMemoryTimingConfigData.CurrentValue, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, c0);
                                    }
                                    if (pMemoryTimingConfigData.Channel == MemoryChannel.ChannelB || pMemoryTimingConfigData.Channel == MemoryChannel.ChannelMutual)
                                    {
                                        MRC_Write(PRE_H, (uint)pMemoryTimingConfigData.CurrentValue, PRE_H_TRCD_OFFSET, PRE_H_TRCD_MASK, c01);
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch
            {
                // Rethrows; writes already sent for earlier entries, or to the first channel of a
                // Mutual entry, are not undone.
                throw;
            }
        }

        /// <summary>
        /// Sends one read request for timing register index 0 with bit 63 set, waits 10 ms, reads
        /// the reply and reports support only when bits 32–39 of the reply are zero. Any non-zero
        /// byte there disables real-time adjustment for the lifetime of the object.
        /// </summary>
        private bool CheckRealTimeAdjustSupported()
        {
            bool rt = false;
            ulong t = 0;

            // 30 << 32 = 0x0000001E00000000.
            t |= OVERCLOCKING_REALTIME_TIMING_READ << 32;//command = read
            // Index 0 in bits 40–47; shifting zero adds nothing, and the line only marks where the
            // index goes.
            t |= 0UL << 40;//index
            // With this bit the request word is 0x8000001E00000000.
            t |= 1UL << 63;//Interface Lock Request/Lock Status

            m_overclockingMailboxManager.Write(t);

            // A fixed pause before reading the reply; no status bit is polled.
            System.Threading.Thread.Sleep(10);

            // The same variable now holds the reply, replacing the request.
            m_overclockingMailboxManager.Read(out t);

            // Keeps only bits 32–39. Example: a reply of 0x0000000000001004 masks to 0 and means
            // supported; a reply of 0x0000000100000000 masks to 0x100000000 and means not
            // supported.
            t &= 0xFFUL << 32;//check the Result message Value

            if (t == 0)
                rt = true;

            return rt;
        }

        /// <summary>
        /// Read-modify-write of one field of timing register index, with no channel parameter, so
        /// bits 48–55 stay zero. It reads the register's 32-bit value, clears the bits in mask, ORs
        /// in reg shifted left by offset, and sends the combined value with the write command for
        /// the same index. The three pauses add up to about 50 ms per call.
        /// </summary>
        private void MRC_Write(uint index, uint reg, uint offset, uint mask)
        {
            System.UInt64 c = 0;
            uint t = 0;
            uint o = 0;
            int ofs = 0;

            c = 0;
            c |= OVERCLOCKING_REALTIME_TIMING_READ << 32;  //command = read
            c |= (ulong)index << 40;  //index
            c |= 1UL << 63;
            m_overclockingMailboxManager.Write(c);
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out c);
            Thread.Sleep(30);
            // Only the low 32 bits of the reply are data; the field's old bits are cleared so the
            // OR below cannot merge old and new values. Example: the word 0x00413418 with mask
            // 0x07F80000 leaves 0x00013418.
            t = Convert.ToUInt32(c & 0xFFFFFFFF) & ~mask;
            ofs = (int)offset;
            // reg is not masked before the shift, so it must not exceed mask >> offset. Continuing
            // the example, tRCD 10 gives 10 << 19 = 0x00500000 and a new word of 0x00513418.
            o = reg << ofs;
            c = 0;
            // The data occupies bits 0–31 and the command, index and lock bit go above it, so they
            // cannot overlap.
            c |= t | o;
            c |= OVERCLOCKING_REALTIME_TIMING_WRITE << 32;  //command = write
            c |= (ulong)index << 40;   //index
            c |= 1UL << 63;
            Thread.Sleep(10);
            // No reply is read after this write, so its result is not checked.
            m_overclockingMailboxManager.Write(c);
        }

        /// <summary>
        /// The same read-modify-write as the overload above, but both the read request and the
        /// write request carry channel in bits 48–55. UpdateTimingTable always calls this overload,
        /// with 2 for channel A or 4 for channel B.
        /// </summary>
        private void MRC_Write(uint index, uint reg, uint offset, uint mask, uint channel)
        {
            System.UInt64 c = 0;
            uint t = 0;
            uint o = 0;
            int ofs = 0;

            c = 0;
            c |= OVERCLOCKING_REALTIME_TIMING_READ << 32;  //command = read
            c |= (ulong)index << 40;  //index
            // For channel 4 this adds 0x0004000000000000; a read request for index 1 then becomes
            // 0x8004011E00000000.
            c |= (ulong)channel << 48;  //param1
            c |= 1UL << 63;
            // The read side carries the same channel as the write, so the preserved bits come
            // from the channel that is then written.
            m_overclockingMailboxManager.Write(c);              //TL: Read Request MC_SRAM/MC_REG
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out c);           //TL: Read Result data from Read Data Register (See Read Data Register Table)
            // Extra pause before the write; together with the two 10 ms waits each call takes
            // about 50 ms, so a Mutual entry costs roughly 100 ms.
            Thread.Sleep(30);
            // Every bit outside mask is kept exactly as read from this channel.
            t = Convert.ToUInt32(c & 0xFFFFFFFF) & ~mask;
            ofs = (int)offset;
            o = reg << ofs;
            c = 0;
            c |= t | o;
            c |= OVERCLOCKING_REALTIME_TIMING_WRITE << 32;  //command = write
            c |= (ulong)index << 40;   //index
            c |= (ulong)channel << 48;  //param1
            // For channel B and index 1 the upper half of the write word is 0x8004011F, and the
            // new register value fills the lower half.
            c |= 1UL << 63;
            Thread.Sleep(10);
            m_overclockingMailboxManager.Write(c);              //TL: Write Request MC_SRAM/MC_REG
        }

        /// <summary>
        /// Fetches the 32-bit value of timing register index and returns one field as (low dword
        /// &amp; mask) &gt;&gt; offset. No channel parameter is sent and the status byte in bits
        /// 32–39 is not examined; only the low 32 bits, read after a fixed 10 ms wait, count.
        /// </summary>
        private void MRC_Read(uint index, uint offset, uint mask, out uint reg)
        {
            System.UInt64 c = 0;
            uint t = 0;
            int ofs = 0;

            c = 0;
            c |= OVERCLOCKING_REALTIME_TIMING_READ << 32;  //command = read
            c |= (ulong)index << 40;  //index
            c |= 1UL << 63;
            m_overclockingMailboxManager.Write(c);              //TL: Read Request MC_SRAM/MC_REG
            Thread.Sleep(10);
            m_overclockingMailboxManager.Read(out c);           //TL: Read Result data from Read Data Register (See Read Data Register Table)
            // Example with index 8 and mask 0x7E00: a low dword of 0x00000828 gives 0x800, and the
            // shift below by 9 gives 4.
            t = Convert.ToUInt32(c & 0xFFFFFFFF) & mask;
            ofs = (int)offset;
            // The mask is applied before the shift, so bits above the field never reach the
            // result.
            reg = t >> ofs;
        }

        /// <summary>
        /// Finds the PCI function with class code 0x0C0500, gets its SMBus I/O port and reads byte
        /// 0 from SMBus addresses 0xA0, 0xA2, 0xA4 and 0xA6. A non-zero byte marks a slot as
        /// populated: the first two addresses set ChannelAddressAExist, the last two
        /// ChannelAddressBExist. Any exception, including one from the PCI search, ends the scan in
        /// the empty catch, and the flags keep what was set up to that point.
        /// </summary>
        private void CheckDDRExistStatus()
        {
            uint innerDeviceVendorId = 0;
            uint innerSMBusIoPort = 0;
            uint innerBusNumber = 0;
            uint innerDeviceNumber = 0;
            uint innerFunctionNumber = 0;
            // This instance is replaced by the out parameter of InitObject4SMBusCommand, which is
            // null if the base-address read fails.
            SMBusCommand innerSMBusCommand = new SMBusCommand();

            byte pValue = 0;
            try
            {
                // Class code 0x0C0500 is PCI base class 0x0C (serial bus), subclass 0x05 (SMBus),
                // programming interface 0.
                PciFindClassCodeRegister.Find(0xC0500, out innerBusNumber, out innerDeviceNumber, out innerFunctionNumber);
                InitObject4SMBusCommand(innerBusNumber, innerDeviceNumber, innerFunctionNumber, out innerDeviceVendorId, out innerSMBusIoPort, out innerSMBusCommand);

                // i from 0 to 3 maps to the 8-bit SMBus addresses 0xA0 + 2i: 0xA0, 0xA2, 0xA4 and
                // 0xA6.
                for (uint i = 0; i < 4; i++)
                {
                    // Reads offset 0 of each device; only pValue is examined afterwards.
                    innerSMBusCommand.ReadByte(0xA0 + (i * 2), 0, out pValue);

                    // A zero byte counts as an empty slot and sets no flag.
                    if (pValue == 0) continue;

                    if ((0 == i) || (1 == i))
                    {
                        // The flags are only ever set, never cleared, so one populated slot per
                        // channel is enough to mark it present.
                        ChannelAddressAExist = true;
                        continue;
                    }

                    if ((2 == i) || (3 == i))
                    {
                        // Addresses 0xA4 and 0xA6 belong to channel B.
                        ChannelAddressBExist = true;
                        continue;
                    }

                    ChannelAddressAExist = true;
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
