/*
 * Voltage rails. Only None has an explicit value, so every other member is numbered by its
 * position, and inserting or reordering members shifts all later values. Example: CPU_VCore is 1
 * and CPU_VCoreSoc is 2.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// <para>The types of Voltage input.</para>
    /// </summary>
    internal enum VoltageInputTypes
    {
        None = 0,
        CPU_VCore, CPU_VCoreSoc, CPU_VCore_Misc, CPU_VRIN, CPU_VAXG, CPU_VCCSA, CPU_VCoreInternal,
        CPU_VCCIO,
        CPU_MESH,
        CPU_VDD11_S3,
        CPU_VDD18,
        CPU_VDD18_S5,
        CPU_VDD2,
        CPU_VDDIO_MEM,
        CPU_VCCIN_AUX,
        CPU_1d05,
        CPU_VNNAON,
        CPU_DLVRin_Vcore,
        PCH_Core,
        PCH_0d82, PCH_1d8,
        Positive3, Positive5,
        Positive12,
        DRAM_Channel_AB, DRAM_Channel_CD,
        DDRVPP_Channel_AB, DDRVPP_Channel_CD,
        DDRVTT_Channel_AB, DDRVTT_Channel_CD,
        PM_CLDO12, PM_VCC18, PM_VDD1V,

        VCCIN,
        VCCDHV,
        VCCVNN,
        VCCINFAON,
        VCCFAEHV,
        VCCFAFIVRA,
    }
}
