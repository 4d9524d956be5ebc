/*
 * Declares the memory timing contract: a support flag, reading and writing the whole list of
 * MemoryTimingConfigData, and a change event. The file also holds the channel and register enums
 * that those entries use. No enum member has an explicit number apart from the first, so every
 * value follows declaration order.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Common.Overclock.Memory
{
    public interface IMemoryTimingControl
    {
        bool IsSupported
        {
            get;
        }
        /// <summary>
        /// GetConfig fills, and SetConfig takes, the same list type that
        /// MemoryTimingConfigDataConverter converts to and from control entries.
        /// </summary>
        void GetConfig(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas);
        void SetConfig(ref List<MemoryTimingConfigData> pMemoryTimingConfigDatas);
    }
    public interface IMemoryTimingControlEventHandler
    {
        event EventHandler Changed;
    }
    /// <summary>
    /// ChannelMutual is 0 and ChannelA to ChannelD are 1 to 4. The converter's A, B, AB and CD
    /// filters compare entries against these names.
    /// </summary>
    public enum MemoryChannel
    {
        ChannelMutual = 0,
        ChannelA,
        ChannelB,
        ChannelC,
        ChannelD,
    }
    /// <summary>
    /// All 180 values are implicit, so inserting or reordering a member renumbers everything after
    /// it. This matters wherever a register is stored or passed as a number. A register's letter
    /// suffix is only part of its name; an entry's channel is held separately in
    /// MemoryTimingConfigData.Channel.
    /// </summary>
    public enum MemoryRegister
    {
        /// <summary>
        /// tCL_A through tRAS_D take 0 to 15, four timings per channel in A, B, C, D order.
        /// </summary>
        tCL_A = 0,
        tRCD_A,
        tRP_A,
        tRAS_A,
        tCL_B,
        tRCD_B,
        tRP_B,
        tRAS_B,
        tCL_C,
        tRCD_C,
        tRP_C,
        tRAS_C,
        tCL_D,
        tRCD_D,
        tRP_D,
        tRAS_D,
        /// <summary>
        /// tRRD_A is 16. Each channel then has nine members from tRRD to CMD, ending with CMD_D at
        /// 51.
        /// </summary>
        tRRD_A,
        tWTR_A,
        tWR_A,
        tWTP_A,
        tWL_A,
        tRFC_A,
        tRTP_A,
        tFAW_A,
        CMD_A,
        tRRD_B,
        tWTR_B,
        tWR_B,
        tWTP_B,
        tWL_B,
        tRFC_B,
        tRTP_B,
        tFAW_B,
        CMD_B,
        tRRD_C,
        tWTR_C,
        tWR_C,
        tWTP_C,
        tWL_C,
        tRFC_C,
        tRTP_C,
        tFAW_C,
        CMD_C,
        tRRD_D,
        tWTR_D,
        tWR_D,
        tWTP_D,
        tWL_D,
        tRFC_D,
        tRTP_D,
        tFAW_D,
        CMD_D,
        /// <summary>
        /// RTL_R0D0_A is 52. Each channel's block from RTL_R0D0 to DECWR has 32 members, so channel
        /// A ends at 83.
        /// </summary>
        RTL_R0D0_A,
        RTL_R1D0_A,
        RTL_R0D1_A,
        RTL_R1D1_A,
        IOL_R0D0_A,
        IOL_R1D0_A,
        IOL_R0D1_A,
        IOL_R1D1_A,
        REFI_A,
        REFIX9_A,
        TPMode_A,
        RRSR_A,
        RRDR_A,
        RRDD_A,
        RWSR_A,
        RWDR_A,
        RWDD_A,
        WRSR_A,
        WRDR_A,
        WRDD_A,
        WWSR_A,
        WWDR_A,
        WWDD_A,
        CPDED_A,
        PRPDEN_A,
        RDPDEN_A,
        WRPDEN_A,
        XPDLL_A,
        XP_A,
        TAONPD_A,
        CKE_A,
        DECWR_A,
        /// <summary>
        /// Channel B's block takes 84 to 115.
        /// </summary>
        RTL_R0D0_B,
        RTL_R1D0_B,
        RTL_R0D1_B,
        RTL_R1D1_B,
        IOL_R0D0_B,
        IOL_R1D0_B,
        IOL_R0D1_B,
        IOL_R1D1_B,
        REFI_B,
        REFIX9_B,
        TPMode_B,
        RRSR_B,
        RRDR_B,
        RRDD_B,
        RWSR_B,
        RWDR_B,
        RWDD_B,
        WRSR_B,
        WRDR_B,
        WRDD_B,
        WWSR_B,
        WWDR_B,
        WWDD_B,
        CPDED_B,
        PRPDEN_B,
        RDPDEN_B,
        WRPDEN_B,
        XPDLL_B,
        XP_B,
        TAONPD_B,
        CKE_B,
        DECWR_B,
        /// <summary>
        /// Channel C's block takes 116 to 147.
        /// </summary>
        RTL_R0D0_C,
        RTL_R1D0_C,
        RTL_R0D1_C,
        RTL_R1D1_C,
        IOL_R0D0_C,
        IOL_R1D0_C,
        IOL_R0D1_C,
        IOL_R1D1_C,
        REFI_C,
        REFIX9_C,
        TPMode_C,
        RRSR_C,
        RRDR_C,
        RRDD_C,
        RWSR_C,
        RWDR_C,
        RWDD_C,
        WRSR_C,
        WRDR_C,
        WRDD_C,
        WWSR_C,
        WWDR_C,
        WWDD_C,
        CPDED_C,
        PRPDEN_C,
        RDPDEN_C,
        WRPDEN_C,
        XPDLL_C,
        XP_C,
        TAONPD_C,
        CKE_C,
        DECWR_C,
        /// <summary>
        /// Channel D's block takes 148 to 179, the last value.
        /// </summary>
        RTL_R0D0_D,
        RTL_R1D0_D,
        RTL_R0D1_D,
        RTL_R1D1_D,
        IOL_R0D0_D,
        IOL_R1D0_D,
        IOL_R0D1_D,
        IOL_R1D1_D,
        REFI_D,
        REFIX9_D,
        TPMode_D,
        RRSR_D,
        RRDR_D,
        RRDD_D,
        RWSR_D,
        RWDR_D,
        RWDD_D,
        WRSR_D,
        WRDR_D,
        WRDD_D,
        WWSR_D,
        WWDR_D,
        WWDD_D,
        CPDED_D,
        PRPDEN_D,
        RDPDEN_D,
        WRPDEN_D,
        XPDLL_D,
        XP_D,
        TAONPD_D,
        CKE_D,
        DECWR_D,
    }
}
