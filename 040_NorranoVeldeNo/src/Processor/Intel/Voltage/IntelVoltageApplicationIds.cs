namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    // The application IDs of the voltage and power items the gen-C voltage classes give. A
    // mailbox voltage item is 0x1100 + 2 x domain ID, plus 1 for its offset (override) form; the
    // write paths test (id & 0x1100) == 0x1100. 0x2000 is the package power limit (PL1), 0x81xx
    // the Vcore mode selectors. The classes name them under several enums.

    /// <summary>
    /// Coffee Lake items (domain IDs of IntelOverclockMainboxDomainIDsSkylakeX).
    /// </summary>
    internal enum TunningConfigDataApplicationIDs
    {
        CPU_VCORE = 0x1100,
        CPU_VCORE_OFFSET = 0x1101,
        CPU_GPU_VOLTAGE = 0x1102,
        CPU_GPU_VOLTAGE_OFFSET = 0x1103,
        CPU_MESH_VOLTAGE = 0x1104,
        CPU_MESH_VOLTAGE_OFFSET = 0x1105,
        CPU_IO_VOLTAGE = 0x1106,
        CPU_IO_VOLTAGE_OFFSET = 0x1107,
    }

    /// <summary>
    /// Skylake-X items; the two mode selectors are the radio items it adds (0x8110, 0x8114).
    /// </summary>
    internal enum TuningItemId
    {
        Cpu_Internal_Vcore = 0x1100,
        Cpu_Internal_Vcore_Offset = 0x1101,
        Cpu_Gt_Int_Vcore = 0x1102,
        Cpu_Gt_Int_Vcore_Offset = 0x1103,
        CPU_MESH_Voltage = 0x1104,
        CPU_MESH_Voltage_Offset = 0x1105,
        CPU_SYSTEM_AGENT = 0x1106,
        CPU_SYSTEM_AGENT_Offset = 0x1107,
        PackagePowerLimit_PL1 = 0x2000,
        IntelSkylakeX_Internal_Vcore_Mode = 0x8110,
        IntelSkylakeX_CPU_MESH_Mode = 0x8114,
    }

    /// <summary>
    /// Rocket Lake items (its write path takes 4352 as the adaptive and 4353 as the offset Vcore).
    /// </summary>
    internal enum NorranoApplicationId
    {
        ApplicationId_IA_CORE_Override_Voltage = 0x1100,
        ApplicationId_IA_CORE_Offset_Voltage_eDP = 0x1101,
        ApplicationId_CPU_PowerLimit = 0x2000,
        ApplicationId_CPU_Internal_VCore_Mode = 0x8110,
    }

    /// <summary>
    /// Nova Lake items, as its write switch numbers them.
    /// </summary>
    internal enum ApplicationIdVoltage : uint
    {
        VCore = 0x1101,
        EditOffset = 0x1102,
        GT_SLICE = 0x1103,
        LLC_RING = 0x1104,
        SYSTEM_AGENT = 0x1105,
        SYSTEM_CLOCK = 0x1106,
    }

    internal enum ApplicationIdPower : uint
    {
        PowerLimit = 0x2000,
    }

    /// <summary>
    /// The CPU internal Vcore mode selector (0=Auto, 1=Dynamic Offset, 2=Static).
    /// </summary>
    internal enum TunningIndividualVoltageApplicationID : uint
    {
        EditOffset = 0x8110,
    }

    internal static class IntelCpuVoltage
    {
        public const int ApplicationId_Vcore = 0x1100;
    }
}
