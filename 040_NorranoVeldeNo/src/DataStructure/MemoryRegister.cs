/*
 * Names the memory channels and gives each per-channel memory timing register a numeric code, with
 * every channel's block of a group placed at a fixed stride.
 */
namespace Norrano.VeldeNo.DataStructure
{
    /// <summary>
    /// ChannelMutual takes the implicit value 0, so ChannelA through ChannelD are 1 to 4 and do not
    /// line up with the register codes below.
    /// </summary>
    public enum MemoryChannel
    {
        ChannelMutual,
        ChannelA,
        ChannelB,
        ChannelC,
        ChannelD
    }

    public enum MemoryRegister
    {
        /// <summary>
        /// Primary timings take four codes per channel: A uses 0–3, B 4–7, C 8–11 and D 12–15. For
        /// example, tRAS_C = 8 + 3 = 11.
        /// </summary>
        tCL_A = 0, tRCD_A, tRP_A, tRAS_A,
        tCL_B = 4, tRCD_B, tRP_B, tRAS_B,
        tCL_C = 8, tRCD_C, tRP_C, tRAS_C,
        tCL_D = 12, tRCD_D, tRP_D, tRAS_D,

        /// <summary>
        /// Secondary timings take nine codes per channel starting at 16. For example, tRRD_B = 16 +
        /// 9 = 25 and CMD_D = 43 + 8 = 51.
        /// </summary>
        tRRD_A = 16, tWTR_A, tWR_A, tWTP_A, tWL_A, tRFC_A, tRTP_A, tFAW_A, CMD_A,
        tRRD_B = 25, tWTR_B, tWR_B, tWTP_B, tWL_B, tRFC_B, tRTP_B, tFAW_B, CMD_B,
        tRRD_C = 34, tWTR_C, tWR_C, tWTP_C, tWL_C, tRFC_C, tRTP_C, tFAW_C, CMD_C,
        tRRD_D = 43, tWTR_D, tWR_D, tWTP_D, tWL_D, tRFC_D, tRTP_D, tFAW_D, CMD_D,

        /// <summary>
        /// From 52 on, each channel has a 32-code block made of 4 RTL, 4 IOL, 3 refresh, 12
        /// turnaround, 7 power-down and 2 further codes. A spans 52–83, B 84–115, C 116–147 and D
        /// 148–179, so a register's code in channel B is its channel A code plus 32.
        /// </summary>
        RTL_R0D0_A = 52, RTL_R1D0_A, RTL_R0D1_A, RTL_R1D1_A,
        IOL_R0D0_A = 56, IOL_R1D0_A, IOL_R0D1_A, IOL_R1D1_A,

        REFI_A = 60, REFIX9_A, TPMode_A,
        RRSR_A = 63, RRDR_A, RRDD_A, RWSR_A, RWDR_A, RWDD_A, WRSR_A, WRDR_A, WRDD_A, WWSR_A, WWDR_A, WWDD_A,
        CPDED_A = 75, PRPDEN_A, RDPDEN_A, WRPDEN_A, XPDLL_A, XP_A, TAONPD_A,
        CKE_A = 82, DECWR_A,


        RTL_R0D0_B = 84, RTL_R1D0_B, RTL_R0D1_B, RTL_R1D1_B,
        IOL_R0D0_B = 88, IOL_R1D0_B, IOL_R0D1_B, IOL_R1D1_B,

        REFI_B = 92, REFIX9_B, TPMode_B,
        RRSR_B = 95, RRDR_B, RRDD_B, RWSR_B, RWDR_B, RWDD_B, WRSR_B, WRDR_B, WRDD_B, WWSR_B, WWDR_B, WWDD_B,
        CPDED_B = 107, PRPDEN_B, RDPDEN_B, WRPDEN_B, XPDLL_B, XP_B, TAONPD_B,
        CKE_B = 114, DECWR_B,

        RTL_R0D0_C = 116, RTL_R1D0_C, RTL_R0D1_C, RTL_R1D1_C,
        IOL_R0D0_C = 120, IOL_R1D0_C, IOL_R0D1_C, IOL_R1D1_C,

        REFI_C = 124, REFIX9_C, TPMode_C,
        RRSR_C = 127, RRDR_C, RRDD_C, RWSR_C, RWDR_C, RWDD_C, WRSR_C, WRDR_C, WRDD_C, WWSR_C, WWDR_C, WWDD_C,
        CPDED_C = 139, PRPDEN_C, RDPDEN_C, WRPDEN_C, XPDLL_C, XP_C, TAONPD_C,
        CKE_C = 146, DECWR_C,

        RTL_R0D0_D = 148, RTL_R1D0_D, RTL_R0D1_D, RTL_R1D1_D,
        IOL_R0D0_D = 152, IOL_R1D0_D, IOL_R0D1_D, IOL_R1D1_D,

        REFI_D = 156, REFIX9_D, TPMode_D,
        RRSR_D = 159, RRDR_D, RRDD_D, RWSR_D, RWDR_D, RWDD_D, WRSR_D, WRDR_D, WRDD_D, WWSR_D, WWDR_D, WWDD_D,
        CPDED_D = 171, PRPDEN_D, RDPDEN_D, WRPDEN_D, XPDLL_D, XP_D, TAONPD_D,
        CKE_D = 178, DECWR_D,
    }
}
