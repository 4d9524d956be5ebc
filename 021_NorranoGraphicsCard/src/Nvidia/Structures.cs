/*
 * Declares sequential-layout structs and int-backed enums copied field by field to and from
 * unmanaged memory, so declaration order and field types define the native layout. Several structs
 * nest GDLParameterSetting or Utilization inline. The fan cooler structs place a one-byte count
 * and a 32-byte reserved block before a fixed 32-entry array of per-cooler records. A bool field
 * without MarshalAs marshals as a 4-byte value, and each enum field takes the 4 bytes of its int
 * base type.
 */
using System.Runtime.InteropServices;

namespace Norrano.GraphicsCard.Nvidia
{
    #region Structures
    [StructLayout(LayoutKind.Sequential)]
    internal struct GDLAdapterClockInfo
    {
        internal GDLParameterSetting sMemoryClock;
        internal GDLParameterSetting sEngineClock;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct GDLAdapterCoolerSetting
    {
        /// <summary>
        /// bool marshals as a 4-byte value by default, so the struct is 4 + 4 (enum) + 20 = 28
        /// bytes.
        /// </summary>
        internal bool bSupported;
        internal NV_COOLER_POLICY iCurrentPolicy;
        internal GDLParameterSetting sCooler;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct GDLAdapterCoreVoltageInfo
    {
        internal bool bSupported;
        internal GDLParameterSetting sEngineVoltage;
    }

    /// <summary>
    /// Each enum field occupies 4 bytes, and the four uint limits follow, giving 24 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct GDLClientPowerPolicyInfo
    {
        internal NV_GPU_CLIENT_POWER_POLICIES_POLICY_ID policyId;
        internal NV_GPU_CLIENT_POWER_TOPOLOGY_CHANNEL_ID channelId;
        internal uint powerLimitMin;
        internal uint powerLimitDefault;
        internal uint powerLimitMax;
        internal uint powerLimitCurrent;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct GDLClientThermalPolicyInfo
    {
        internal NV_GPU_CLIENT_THERMAL_POLICIES_POLICY_ID policyId;
        internal NV_GPU_CLIENT_THERMAL_READING_ID channelId;
        internal uint thermalLimitMin;
        internal uint thermalLimitDefault;
        internal uint thermalLimitMax;
        internal uint thermalLimitCurrent;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct GDLCurrentStatus
    {
        internal int iEngineClock;
        internal int iMemoryClock;
        /// <summary>
        /// Exactly eight Utilization entries of 8 bytes are embedded, so the struct is 8 + 64 = 72
        /// bytes. The array must have eight elements when marshalled to native memory.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal Utilization[] UtilizationTable;
    }

    /// <summary>
    /// The order is default, current, maximum, minimum, step, with maximum before minimum, for five
    /// ints or 20 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct GDLParameterSetting
    {
        internal int iDefault;
        internal int iCurrent;
        internal int iMaximum;
        internal int iMinimum;
        internal int iStep;
    }

    /// <summary>
    /// Apart from NONE = 0, each value is a distinct bit, but the enum has no Flags attribute.
    /// </summary>
    internal enum NV_COOLER_POLICY
    {
        NVAPI_COOLER_POLICY_NONE = 0,
        NVAPI_COOLER_POLICY_MANUAL = 1,
        NVAPI_COOLER_POLICY_PERF = 2,
        NVAPI_COOLER_POLICY_TEMPERATURE_DISCRETE = 4,
        NVAPI_COOLER_POLICY_TEMPERATURE_CONTINUOUS = 8,
        NVAPI_COOLER_POLICY_TEMPERATURE_CONTINUOUS_SW = 16,
        NVAPI_COOLER_POLICY_DEFAULT = 32,
    }

    internal enum NV_GPU_CLIENT_FAN_COOLERS_COOLER_ID
    {
        NV_GPU_CLIENT_FAN_COOLERS_COOLER_NONE = 0,
        NV_GPU_CLIENT_FAN_COOLERS_COOLER_GPU_0 = 1,
        NV_GPU_CLIENT_FAN_COOLERS_COOLER_GPU_1 = 2,
    }

    /// <summary>
    /// No field is a string or char, so CharSet.Ansi does not change the layout: 4 + 16 + 32 = 52
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct NV_GPU_CLIENT_FAN_COOLERS_COOLER_INFO_V1
    {
        internal NV_GPU_CLIENT_FAN_COOLERS_COOLER_ID coolerId;
        internal uint bTachSupported;
        internal uint reservedBits;
        internal uint rpmMin;
        internal uint rpmMax;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] reserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct NV_GPU_CLIENT_FAN_COOLERS_COOLER_STATUS_V1
    {
        internal NV_GPU_CLIENT_FAN_COOLERS_COOLER_ID coolerId;
        internal uint rpmCurr;
        internal uint levelMin;
        internal uint levelMax;
        internal uint levelTarget;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] reserved;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct NV_GPU_CLIENT_FAN_COOLERS_INFO_V1
    {
        internal uint version;
        internal uint bIsSupported;
        internal uint reservedBits;
        /// <summary>
        /// numCoolers is a single byte at offset 12, and reserved fills offsets 13 to 44. Three
        /// padding bytes then align coolers to offset 48, giving 48 + 32 × 52 = 1712 bytes.
        /// </summary>
        internal byte numCoolers;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] reserved;
        /// <summary>
        /// All 32 cooler records are always marshalled, whatever value numCoolers holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal NV_GPU_CLIENT_FAN_COOLERS_COOLER_INFO_V1[] coolers;

    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct NV_GPU_CLIENT_FAN_COOLERS_STATUS_V1
    {
        internal uint version;
        /// <summary>
        /// Here numCoolers sits at offset 4, and reserved covers offsets 5 to 36. Padding then
        /// aligns coolers to offset 40, for a total of 40 + 32 × 52 = 1704 bytes.
        /// </summary>
        internal byte numCoolers;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] reserved;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal NV_GPU_CLIENT_FAN_COOLERS_COOLER_STATUS_V1[] coolers;
    }

    internal enum NV_GPU_CLIENT_POWER_POLICIES_POLICY_ID
    {
        NV_GPU_CLIENT_POWER_POLICIES_POLICY_TOTAL_GPU_POWER = 0,
    }

    internal enum NV_GPU_CLIENT_POWER_TOPOLOGY_CHANNEL_ID
    {
        NV_GPU_CLIENT_POWER_TOPOLOGY_CHANNEL_ID_TOTAL_GPU_POWER = 0,
        NV_GPU_CLIENT_POWER_TOPOLOGY_CHANNEL_ID_NORMALIZED_TOTAL_POWER = 1,
    }

    internal enum NV_GPU_CLIENT_THERMAL_POLICIES_POLICY_ID
    {
        NV_GPU_CLIENT_THERMAL_POLICIES_POLICY_GPS = 0,
        NV_GPU_CLIENT_THERMAL_POLICIES_POLICY_ACOUSTIC = 1,
    }

    internal enum NV_GPU_CLIENT_THERMAL_READING_ID
    {
        NV_GPU_CLIENT_THERMAL_READING_ID_GPU_AVG = 0,
        NV_GPU_CLIENT_THERMAL_READING_ID_GPU_MAX = 1,
        NV_GPU_CLIENT_THERMAL_READING_ID_BOARD = 2,
        NV_GPU_CLIENT_THERMAL_READING_ID_MEMORY = 3,
        NV_GPU_CLIENT_THERMAL_READING_ID_PWR_SUPPLY = 4,
    }

    internal enum NV_GPU_UTILIZATION_DOMAIN_ID
    {
        NVAPI_GPU_UTILIZATION_DOMAIN_GPU = 0,
        NVAPI_GPU_UTILIZATION_DOMAIN_FB = 1,
        NVAPI_GPU_UTILIZATION_DOMAIN_VID = 2,
        NVAPI_GPU_UTILIZATION_DOMAIN_BUS = 3,
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct Utilization
    {
        internal uint IsPresent;
        /// <summary>
        /// Each entry is two uints, or 8 bytes; the marshaller does not link Percentage to
        /// IsPresent.
        /// </summary>
        internal uint Percentage;
    }
    #endregion
}
