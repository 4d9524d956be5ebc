/*
 * Binds the functions exported by a native GPU helper library to static delegate fields, so the
 * NVIDIA code can call them like ordinary methods. The static constructor runs once, before any
 * member is first used. It passes the library base name to CreateDelegates, which picks a .so or
 * .dll suffix, stores it in dllName and then resolves every entry point through GetDelegate. Apart
 * from NvCreateInstance and NvGetDriverVersion, each delegate takes the handle that
 * NvCreateInstance returns as pInstance, and most also take an adapter index and return an int.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.GraphicsCard.Nvidia
{
    /// <summary>
    /// Holds only static members; the private constructor keeps it from being instantiated.
    /// </summary>
    internal class NvApiWrapper
    {
        #region Delegates

        /// <summary>
        /// The two fan cooler calls take raw pointers rather than ref structures. The caller
        /// therefore allocates unmanaged memory for the structure, passes its address and marshals
        /// the filled structure back itself.
        /// </summary>
        public delegate int NvClientFanCoolersGetInfoDelegate(IntPtr pInstance, int iAdapterIndex, IntPtr pClientFanCoolersInfo);


        public delegate int NvClientFanCoolersGetStatusDelegate(IntPtr pInstance, int iAdapterIndex, IntPtr pClientFanCoolersStatus);


        /// <summary>
        /// Returns the handle that the other delegates take as pInstance; it needs no adapter
        /// index.
        /// </summary>
        public delegate IntPtr NvCreateInstanceDelegate();


        public delegate int NvDisposeInstanceDelegate(IntPtr pInstance);


        public delegate int NvGetBusIdDelegate(IntPtr pInstance, int iAdapterIndex);


        public delegate int NvGetBusSlotIdDelegate(IntPtr pInstance, int iAdapterIndex);


        public delegate int NvGetBusTypeDelegate(IntPtr pInstance, int iAdapterIndex);


        /// <summary>
        /// Structures passed by ref are marshaled in both directions. Fields set before the call
        /// reach native code, and whatever native code writes is copied back.
        /// </summary>
        public delegate int NvGetClockInfoDelegate(IntPtr pInstance, int iAdapterIndex, ref GDLAdapterClockInfo psAdapterClockInfo);


        public delegate int NvGetCoreVoltageInfoDelegate(IntPtr pInstance, int iAdapterIndex, ref GDLAdapterCoreVoltageInfo psCoreVoltageInfo);


        public delegate int NvGetCurrentStatusDelegate(IntPtr pInstance, int iAdapterIndex, ref GDLCurrentStatus psCurrentStatus);


        /// <summary>
        /// The StringBuilder is marshaled as an ANSI buffer sized by its capacity. Because there is
        /// no length argument here, unlike NvGetGpuName, the caller must give it enough capacity
        /// beforehand. This call takes no instance handle.
        /// </summary>
        public delegate int NvGetDriverVersionDelegate(ref uint pDriverVersion, [MarshalAs(UnmanagedType.LPStr)] StringBuilder pszBuildBranchString);


        /// <summary>
        /// Takes an error number nr and a description buffer; pszDescLength is passed by reference,
        /// so its value can differ after the call.
        /// </summary>
        public delegate int NvGetErrorMessageDelegate(IntPtr pInstance, int nr, [MarshalAs(UnmanagedType.LPStr)] StringBuilder pszDesc, ref int pszDescLength);


        public delegate int NvGetGpuCoolerLevelsDelegate(IntPtr pInstance, int iAdapterIndex, ref GDLAdapterCoolerSetting psCoolerSetting);


        public delegate int NvGetGpuNameDelegate(IntPtr pInstance, int iAdapterIndex, [MarshalAs(UnmanagedType.LPStr)] StringBuilder szName, int nBuffSize);


        /// <summary>
        /// Returns bool rather than int and reports minimum, current and maximum temperature
        /// through three ref ints. By default a bool return is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        public delegate bool NvGetGpuTemperatureDelegate(IntPtr pInstance, int iAdapterIndex, ref int nMinTemperature, ref int nCurrentTemperature, ref int nMaxTemperature);


        public delegate int NvGetGpuUsageDelegate(IntPtr pInstance, int iAdapterIndex);


        public delegate int NvGetInfo4ClientPowerPoliciesDelegate(IntPtr pInstance, int iAdapterIndex, ref GDLClientPowerPolicyInfo pClientPowerPoliciesInfo);


        public delegate int NvGetInfo4ClientThermalPolicyDelegate(IntPtr pInstance, int iAdapterIndex, ref GDLClientThermalPolicyInfo pClientThermalPoliciesInfo);


        public delegate int NvGetMaximumCoreVoltageInfoDelegate(IntPtr pInstance, int iAdapterIndex, ref GDLAdapterCoreVoltageInfo psCoreVoltageInfo);


        public delegate int NvGetMinimumCoreVoltageInfoDelegate(IntPtr pInstance, int iAdapterIndex, ref GDLAdapterCoreVoltageInfo psCoreVoltageInfo);


        public delegate int NvGetPCIIdentifiersDelegate(IntPtr pInstance, int iAdapterIndex, ref uint pDeviceId, ref uint pSubSystemId, ref uint pRevisionId, ref uint pExtDeviceId);


        public delegate int NvGetPhyGpuCountDelegate(IntPtr pInstance);


        public delegate int NvGetPrecisionDelegate(IntPtr pInstance);


        /// <summary>
        /// Takes no adapter index and reports two flags through ref bools, also marshaled as 4-byte
        /// BOOL values.
        /// </summary>
        public delegate int NvGetSLIGroupStatusDelegate(IntPtr pInstance, ref bool pbSupported, ref bool pbEnabled);


        public delegate int NvGetTachReadingDelegate(IntPtr pInstance, int iAdapterIndex, ref int pFanSpeed);


        public delegate int NvGetVbiosVersionStringDelegate(IntPtr pInstance, int iAdapterIndex, [MarshalAs(UnmanagedType.LPStr)] StringBuilder pszBiosRevision);


        public delegate int NvGetVoltagePrecisionDelegate(IntPtr pInstance);


        public delegate int NvGetVoltageStatusDelegate(IntPtr pInstance, int iAdapterIndex, ref int pCurrentVoltageuV);


        /// <summary>
        /// These two checks return bool directly rather than an int result.
        /// </summary>
        public delegate bool NvIsSupportClientPowerPolicyInterfacesDelegate(IntPtr pInstance, int iAdapterIndex);


        public delegate bool NvIsSupportClientThermalPolicyInterfacesDelegate(IntPtr pInstance, int iAdapterIndex);


        public delegate int NvRestoreCoolerSettingsDelegate(IntPtr pInstance, int iAdapterIndex);


        /// <summary>
        /// Setters pass plain values by value, so only the int return comes back from them.
        /// </summary>
        public delegate int NvSetClockDelegate(IntPtr pInstance, int iAdapterIndex, int engineClock, int memoryClock);


        public delegate int NvSetCoreVoltageDelegate(IntPtr pInstance, int iAdapterIndex, int coreVoltage);


        public delegate int NvSetGpuCoolerLevelsDelegate(IntPtr pInstance, int iAdapterIndex, int currentLevel);


        public delegate int NvSetMaximumCoreVoltageDelegate(IntPtr pInstance, int iAdapterIndex, int coreVoltage);


        public delegate int NvSetMinimumCoreVoltageDelegate(IntPtr pInstance, int iAdapterIndex, int coreVoltage);


        /// <summary>
        /// policyId is an enum and is marshaled as its underlying integer type.
        /// </summary>
        public delegate int NvSetPowerPolicyDelegate(IntPtr pInstance, int iAdapterIndex, NV_GPU_CLIENT_POWER_POLICIES_POLICY_ID policyId, UInt32 powerValue);


        public delegate int NvSetThermalPolicyDelegate(IntPtr pInstance, int iAdapterIndex, NV_GPU_CLIENT_THERMAL_POLICIES_POLICY_ID policyId, UInt32 temperatureValue);

        #endregion

        #region Variables

        public static NvApiWrapper.NvGetDriverVersionDelegate NvGetDriverVersion;
        public static NvApiWrapper.NvCreateInstanceDelegate NvCreateInstance;
        public static NvApiWrapper.NvDisposeInstanceDelegate NvDisposeInstance;
        public static NvApiWrapper.NvGetPrecisionDelegate NvGetPrecision;
        public static NvApiWrapper.NvGetVoltagePrecisionDelegate NvGetVoltagePrecision;
        public static NvApiWrapper.NvGetPhyGpuCountDelegate NvGetPhyGpuCount;
        public static NvApiWrapper.NvGetErrorMessageDelegate NvGetErrorMessage;
        public static NvApiWrapper.NvGetSLIGroupStatusDelegate NvGetSLIGroupStatus;
        public static NvApiWrapper.NvGetVbiosVersionStringDelegate NvGetVbiosVersionString;
        public static NvApiWrapper.NvGetGpuUsageDelegate NvGetGpuUsage;
        public static NvApiWrapper.NvGetGpuTemperatureDelegate NvGetGpuTemperature;
        public static NvApiWrapper.NvGetGpuNameDelegate NvGetGpuName;
        public static NvApiWrapper.NvGetClockInfoDelegate NvGetClockInfo;
        public static NvApiWrapper.NvSetClockDelegate NvSetClock;
        public static NvApiWrapper.NvGetCoreVoltageInfoDelegate NvGetCoreVoltageInfo;
        public static NvApiWrapper.NvSetCoreVoltageDelegate NvSetCoreVoltage;
        public static NvApiWrapper.NvGetMaximumCoreVoltageInfoDelegate NvGetMaximumCoreVoltageInfo;
        public static NvApiWrapper.NvSetMaximumCoreVoltageDelegate NvSetMaximumCoreVoltage;
        public static NvApiWrapper.NvGetMinimumCoreVoltageInfoDelegate NvGetMinimumCoreVoltageInfo;
        public static NvApiWrapper.NvSetMinimumCoreVoltageDelegate NvSetMinimumCoreVoltage;

        public static NvApiWrapper.NvGetVoltageStatusDelegate NvGetVoltageStatus;

        public static NvApiWrapper.NvGetGpuCoolerLevelsDelegate NvGetGpuCoolerLevels;
        public static NvApiWrapper.NvSetGpuCoolerLevelsDelegate NvSetGpuCoolerLevels;
        public static NvApiWrapper.NvRestoreCoolerSettingsDelegate NvRestoreCoolerSettings;

        public static NvApiWrapper.NvIsSupportClientPowerPolicyInterfacesDelegate NvIsSupportClientPowerPolicyInterfaces;
        public static NvApiWrapper.NvGetInfo4ClientPowerPoliciesDelegate NvGetInfo4ClientPowerPolicies;
        public static NvApiWrapper.NvSetPowerPolicyDelegate NvSetPowerPolicy;

        public static NvApiWrapper.NvIsSupportClientThermalPolicyInterfacesDelegate NvIsSupportClientThermalPolicyInterfaces;
        public static NvApiWrapper.NvGetInfo4ClientThermalPolicyDelegate NvGetInfo4ClientThermalPolicy;
        public static NvApiWrapper.NvSetThermalPolicyDelegate NvSetThermalPolicy;

        public static NvApiWrapper.NvGetCurrentStatusDelegate NvGetCurrentStatus;
        public static NvApiWrapper.NvGetTachReadingDelegate NvGetTachReading;
        public static NvApiWrapper.NvGetPCIIdentifiersDelegate NvGetPCIIdentifiers;
        public static NvApiWrapper.NvGetBusTypeDelegate NvGetBusType;
        public static NvApiWrapper.NvGetBusIdDelegate NvGetBusId;
        public static NvApiWrapper.NvGetBusSlotIdDelegate NvGetBusSlotId;

        public static NvApiWrapper.NvClientFanCoolersGetInfoDelegate NvClientFanCoolersGetInfo;
        public static NvApiWrapper.NvClientFanCoolersGetStatusDelegate NvClientFanCoolersGetStatus;

        /// <summary>
        /// Library file name including its platform suffix. It is shared state written by
        /// CreateDelegates and read by every GetDelegate call, so it must be assigned before the
        /// first GetDelegate.
        /// </summary>
        private static string dllName;

        #endregion

        #region Methods


        /// <summary>
        /// Describes one native export with a DllImportAttribute: the library in dllName, the named
        /// entry point and the Cdecl calling convention. PreserveSig keeps the native return value
        /// as is rather than turning a failing HRESULT into an exception. PInvokeDelegateFactory
        /// then fills newDelegate from that description. T is constrained to a reference type,
        /// matching the delegate types above.
        /// </summary>
        private static void GetDelegate<T>(string entryPoint, out T newDelegate)
            where T : class
        {
            DllImportAttribute dllImportAttribute = new DllImportAttribute(dllName);
            dllImportAttribute.CallingConvention = CallingConvention.Cdecl;
            dllImportAttribute.PreserveSig = true;
            dllImportAttribute.EntryPoint = entryPoint;

            PInvokeDelegateFactory.CreateDelegate(dllImportAttribute, out newDelegate);
        }

        /// <summary>
        /// Every delegate field declared above is assigned here and nowhere else in the class, one
        /// GetDelegate call each, in the order listed.
        /// </summary>
        private static void CreateDelegates(string name)
        {
            // 4 is PlatformID.Unix and 128 is the value older Mono runtimes report for Unix;
            // either gives name.so. Any other platform, including Windows and MacOSX, gives
            // name.dll. Example: IxtelioNvGpuLib becomes IxtelioNvGpuLib.dll on Windows.
            var p = (int)Environment.OSVersion.Platform;
            if (p == 4 || p == 128)
                dllName = name + ".so";
            else
                dllName = name + ".dll";

            // dllName is set by this point, which each GetDelegate call below relies on.
            GetDelegate("NvGetDriverVersion", out NvGetDriverVersion);
            GetDelegate("NvCreateInstance", out NvCreateInstance);
            GetDelegate("NvDisposeInstance", out NvDisposeInstance);
            GetDelegate("NvGetPrecision", out NvGetPrecision);
            GetDelegate("NvGetVoltagePrecision", out NvGetVoltagePrecision);
            GetDelegate("NvGetPhyGpuCount", out NvGetPhyGpuCount);
            GetDelegate("NvGetErrorMessage", out NvGetErrorMessage);
            GetDelegate("NvGetSLIGroupStatus", out NvGetSLIGroupStatus);
            GetDelegate("NvGetVbiosVersionString", out NvGetVbiosVersionString);
            GetDelegate("NvGetGpuUsage", out NvGetGpuUsage);
            GetDelegate("NvGetGpuTemperature", out NvGetGpuTemperature);
            GetDelegate("NvGetGpuName", out NvGetGpuName);
            GetDelegate("NvGetClockInfo", out NvGetClockInfo);
            GetDelegate("NvSetClock", out NvSetClock);
            GetDelegate("NvGetCoreVoltageInfo", out NvGetCoreVoltageInfo);
            GetDelegate("NvSetCoreVoltage", out NvSetCoreVoltage);
            GetDelegate("NvGetMaximumCoreVoltageInfo", out NvGetMaximumCoreVoltageInfo);
            GetDelegate("NvSetMaximumCoreVoltage", out NvSetMaximumCoreVoltage);
            GetDelegate("NvGetMinimumCoreVoltageInfo", out NvGetMinimumCoreVoltageInfo);
            GetDelegate("NvSetMinimumCoreVoltage", out NvSetMinimumCoreVoltage);


            GetDelegate("NvGetVoltageStatus", out NvGetVoltageStatus);

            GetDelegate("NvGetGpuCoolerLevels", out NvGetGpuCoolerLevels);
            GetDelegate("NvSetGpuCoolerLevels", out NvSetGpuCoolerLevels);
            GetDelegate("NvRestoreCoolerSettings", out NvRestoreCoolerSettings);

            GetDelegate("NvIsSupportClientPowerPolicyInterfaces", out NvIsSupportClientPowerPolicyInterfaces);
            GetDelegate("NvGetInfo4ClientPowerPolicies", out NvGetInfo4ClientPowerPolicies);
            GetDelegate("NvSetPowerPolicy", out NvSetPowerPolicy);

            GetDelegate("NvIsSupportClientThermalPolicyInterfaces", out NvIsSupportClientThermalPolicyInterfaces);
            GetDelegate("NvGetInfo4ClientThermalPolicy", out NvGetInfo4ClientThermalPolicy);
            GetDelegate("NvSetThermalPolicy", out NvSetThermalPolicy);

            GetDelegate("NvGetCurrentStatus", out NvGetCurrentStatus);
            GetDelegate("NvGetTachReading", out NvGetTachReading);
            GetDelegate("NvGetPCIIdentifiers", out NvGetPCIIdentifiers);
            GetDelegate("NvGetBusType", out NvGetBusType);
            GetDelegate("NvGetBusId", out NvGetBusId);
            GetDelegate("NvGetBusSlotId", out NvGetBusSlotId);

            GetDelegate("NvClientFanCoolersGetInfo", out NvClientFanCoolersGetInfo);
            GetDelegate("NvClientFanCoolersGetStatus", out NvClientFanCoolersGetStatus);
        }

        /// <summary>
        /// Runs once per application domain before the first use of any static member. An exception
        /// thrown while binding surfaces as a TypeInitializationException on every later use of the
        /// type.
        /// </summary>
        static NvApiWrapper()
        {
            CreateDelegates("IxtelioNvGpuLib");
        }

        private NvApiWrapper()
        {
        }

        #endregion
    }
}
