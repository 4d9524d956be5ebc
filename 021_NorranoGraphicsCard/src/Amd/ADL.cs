using System;
using System.Runtime.InteropServices;

namespace Norrano.GraphicsCard.Amd
{
    /// <summary>
    /// The AMD Display Library (atiadlxx.dll) as AmdGpuFinder and AmdRadeonGpu call it. The
    /// methods take the forms the callers use; they supply ADL's memory allocation callback and
    /// marshal the tables and the variable-length level lists that ADL reads and writes.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static class ADL
    {
        private const string Atiadlxx_FileName = "atiadlxx.dll";

        /// <summary>
        /// ADL allocates the tables it returns through this callback; they are released with
        /// Marshal.FreeCoTaskMem once copied.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr ADL_Main_Memory_Alloc(int size);

        private static readonly ADL_Main_Memory_Alloc s_memoryAlloc = size => Marshal.AllocCoTaskMem(size);

        private static class Native
        {
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Main_Control_Create(ADL_Main_Memory_Alloc callback, int enumConnectedAdapters);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Main_Control_Destroy();
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_Main_Control_Create(ADL_Main_Memory_Alloc callback, int enumConnectedAdapters, out IntPtr context);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_Main_Control_Destroy(IntPtr context);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Adapter_NumberOfAdapters_Get(ref int numAdapters);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Adapter_AdapterInfo_Get(IntPtr info, int inputSize);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Adapter_Active_Get(int adapterIndex, out int status);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Adapter_ID_Get(int adapterIndex, out int adapterId);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Adapter_VideoBiosInfo_Get(int adapterIndex, ref ADLBiosInfo biosInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Adapter_NumberOfCrossfireCaps_Get(int adapterIndex, ref int numComb);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Adapter_Crossfire_Caps(int adapterIndex, ref int preferred, ref int numComb, out IntPtr crossfireComb);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Adapter_Crossfire_Get(int adapterIndex, ref ADLCrossfireComb crossfireComb, ref ADLCrossfireInfo crossfireInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive_Caps(int adapterIndex, ref int supported, ref int enabled, ref int version);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Display_DisplayInfo_Get(int adapterIndex, ref int numDisplays, out IntPtr info, int forceDetect);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Display_ODClockInfo_Get(int adapterIndex, ref ADLAdapterODClockInfo clockInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Display_ODClockConfig_Set(int adapterIndex, ref ADLAdapterODClockConfig clockConfig);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Flush_Driver_Data(int adapterIndex);

            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_CurrentActivity_Get(int adapterIndex, ref ADLPMActivity activity);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_Temperature_Get(int adapterIndex, int thermalControllerIndex, ref ADLTemperature temperature);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_FanSpeedInfo_Get(int adapterIndex, int thermalControllerIndex, ref ADLFanSpeedInfo fanSpeedInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_FanSpeed_Get(int adapterIndex, int thermalControllerIndex, ref ADLFanSpeedValue fanSpeedValue);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_FanSpeed_Set(int adapterIndex, int thermalControllerIndex, ref ADLFanSpeedValue fanSpeedValue);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_FanSpeedToDefault_Set(int adapterIndex, int thermalControllerIndex);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_ODParameters_Get(int adapterIndex, ref ADLODParameters odParameters);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_ODPerformanceLevels_Get(int adapterIndex, int getDefault, IntPtr odPerformanceLevels);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_ODPerformanceLevels_Set(int adapterIndex, IntPtr odPerformanceLevels);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_PowerControl_Caps(int adapterIndex, ref int supported);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_PowerControlInfo_Get(int adapterIndex, ref ADLPowerControlInfo powerControlInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_PowerControl_Get(int adapterIndex, ref int currentValue, ref int defaultValue);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive5_PowerControl_Set(int adapterIndex, int value);

            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_Capabilities_Get(int adapterIndex, ref ADLOD6Capabilities capabilities);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_CapabilitiesEx_Get(int adapterIndex, ref ADLOD6CapabilitiesEx capabilities);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_CurrentStatus_Get(int adapterIndex, ref ADLOD6CurrentStatus currentStatus);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_FanSpeed_Get(int adapterIndex, ref ADLOD6FanSpeedInfo fanSpeedInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_FanSpeed_Set(int adapterIndex, ref ADLOD6FanSpeedValue fanSpeedValue);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_FanSpeed_Reset(int adapterIndex);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_PowerControl_Caps(int adapterIndex, ref int supported);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_PowerControlInfo_Get(int adapterIndex, ref ADLOD6PowerControlInfo powerControlInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_PowerControl_Get(int adapterIndex, ref int currentValue, ref int defaultValue);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_PowerControl_Set(int adapterIndex, int value);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_StateInfo_Get(int adapterIndex, int stateType, ref ADLOD6StateInfo stateInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_State_Set(int adapterIndex, int stateType, ref ADLOD6StateInfo stateInfo);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_StateEx_Get(int adapterIndex, int stateType, ref ADLOD6StateEx stateEx);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_Temperature_Get(int adapterIndex, ref int temperature);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL_Overdrive6_ThermalController_Caps(int adapterIndex, ref ADLOD6ThermalControllerCaps thermalControllerCaps);

            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_Capabilities_Get(IntPtr context, int adapterIndex, ref ADLODNCapabilities capabilities);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_SystemClocks_Get(IntPtr context, int adapterIndex, IntPtr performanceLevels);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_SystemClocks_Set(IntPtr context, int adapterIndex, IntPtr performanceLevels);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_MemoryClocks_Get(IntPtr context, int adapterIndex, IntPtr performanceLevels);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_MemoryClocks_Set(IntPtr context, int adapterIndex, IntPtr performanceLevels);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_FanControl_Get(IntPtr context, int adapterIndex, ref ADLODNFanControl fanControl);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_FanControl_Set(IntPtr context, int adapterIndex, ref ADLODNFanControl fanControl);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_PowerLimit_Get(IntPtr context, int adapterIndex, ref ADLODNPowerLimitSetting powerLimit);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_PowerLimit_Set(IntPtr context, int adapterIndex, ref ADLODNPowerLimitSetting powerLimit);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_Temperature_Get(IntPtr context, int adapterIndex, int temperatureType, ref int temperature);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_OverdriveN_PerformanceStatus_Get(IntPtr context, int adapterIndex, ref ADLODNPerformanceStatus performanceStatus);
            [DllImport(Atiadlxx_FileName, CallingConvention = CallingConvention.Cdecl)] public static extern int ADL2_New_QueryPMLogData_Get(IntPtr context, int adapterIndex, ref ADLPMLogDataOutput dataOutput);
        }

        #region Main control
        public static int ADL_Main_Control_Create(int enumConnectedAdapters) { return Native.ADL_Main_Control_Create(s_memoryAlloc, enumConnectedAdapters); }
        public static int ADL_Main_Control_Destroy() { return Native.ADL_Main_Control_Destroy(); }
        public static int ADL2_Main_Control_Create(int enumConnectedAdapters, ref IntPtr context) { return Native.ADL2_Main_Control_Create(s_memoryAlloc, enumConnectedAdapters, out context); }
        public static int ADL2_Main_Control_Destroy(IntPtr context) { return Native.ADL2_Main_Control_Destroy(context); }
        #endregion

        #region Adapter
        public static int ADL_Adapter_NumberOfAdapters_Get(ref int numAdapters) { return Native.ADL_Adapter_NumberOfAdapters_Get(ref numAdapters); }

        /// <summary>
        /// Fills every element of the caller's array, which must hold as many entries as
        /// ADL_Adapter_NumberOfAdapters_Get reported.
        /// </summary>
        public static int ADL_Adapter_AdapterInfo_Get(ADLAdapterInfo[] adapterInfos)
        {
            int elementSize = Marshal.SizeOf(typeof(ADLAdapterInfo));
            int inputSize = elementSize * adapterInfos.Length;
            IntPtr buffer = Marshal.AllocCoTaskMem(inputSize);
            try
            {
                for (int i = 0; i < adapterInfos.Length; i++)
                {
                    adapterInfos[i].Size = elementSize;
                    Marshal.StructureToPtr(adapterInfos[i], buffer + i * elementSize, false);
                }

                int status = Native.ADL_Adapter_AdapterInfo_Get(buffer, inputSize);
                if (status != ADLConst.ADL_OK) return status;

                for (int i = 0; i < adapterInfos.Length; i++)
                    adapterInfos[i] = (ADLAdapterInfo)Marshal.PtrToStructure(buffer + i * elementSize, typeof(ADLAdapterInfo));
                return status;
            }
            finally
            {
                Marshal.FreeCoTaskMem(buffer);
            }
        }

        public static int ADL_Adapter_Active_Get(int adapterIndex, out int status) { return Native.ADL_Adapter_Active_Get(adapterIndex, out status); }
        public static int ADL_Adapter_ID_Get(int adapterIndex, out int adapterId) { return Native.ADL_Adapter_ID_Get(adapterIndex, out adapterId); }
        public static int ADL_Adapter_VideoBiosInfo_Get(int adapterIndex, ref ADLBiosInfo biosInfo) { return Native.ADL_Adapter_VideoBiosInfo_Get(adapterIndex, ref biosInfo); }
        public static int ADL_Adapter_NumberOfCrossfireCaps_Get(int adapterIndex, ref int numComb) { return Native.ADL_Adapter_NumberOfCrossfireCaps_Get(adapterIndex, ref numComb); }

        /// <summary>
        /// Copies the combinations ADL returns into the caller's table (as many as fit).
        /// </summary>
        public static int ADL_Adapter_Crossfire_Caps(int adapterIndex, ref int preferred, ref int numComb, ADLCrossfireComb[] crossfireCombTable)
        {
            IntPtr table;
            int status = Native.ADL_Adapter_Crossfire_Caps(adapterIndex, ref preferred, ref numComb, out table);
            if (table == IntPtr.Zero) return status;
            try
            {
                if (status != ADLConst.ADL_OK) return status;
                int elementSize = Marshal.SizeOf(typeof(ADLCrossfireComb));
                for (int i = 0; i < numComb && i < crossfireCombTable.Length; i++)
                    crossfireCombTable[i] = (ADLCrossfireComb)Marshal.PtrToStructure(table + i * elementSize, typeof(ADLCrossfireComb));
                return status;
            }
            finally
            {
                Marshal.FreeCoTaskMem(table);
            }
        }

        public static int ADL_Adapter_Crossfire_Get(int adapterIndex, ref ADLCrossfireComb crossfireComb, ref ADLCrossfireInfo crossfireInfo) { return Native.ADL_Adapter_Crossfire_Get(adapterIndex, ref crossfireComb, ref crossfireInfo); }
        public static int ADL_Overdrive_Caps(int adapterIndex, ref int supported, ref int enabled, ref int version) { return Native.ADL_Overdrive_Caps(adapterIndex, ref supported, ref enabled, ref version); }
        #endregion

        #region Display
        /// <summary>
        /// Returns the displays ADL lists for the adapter as an array (null when there are none).
        /// </summary>
        public static int ADL_Display_DisplayInfo_Get(int adapterIndex, ref int numDisplays, out ADLDisplayInfo[] displayInfos, int forceDetect)
        {
            IntPtr table;
            displayInfos = null;
            int status = Native.ADL_Display_DisplayInfo_Get(adapterIndex, ref numDisplays, out table, forceDetect);
            if (table == IntPtr.Zero) return status;
            try
            {
                if (status != ADLConst.ADL_OK) return status;
                int elementSize = Marshal.SizeOf(typeof(ADLDisplayInfo));
                displayInfos = new ADLDisplayInfo[numDisplays];
                for (int i = 0; i < numDisplays; i++)
                    displayInfos[i] = (ADLDisplayInfo)Marshal.PtrToStructure(table + i * elementSize, typeof(ADLDisplayInfo));
                return status;
            }
            finally
            {
                Marshal.FreeCoTaskMem(table);
            }
        }

        public static int ADL_Display_ODClockInfo_Get(int adapterIndex, ref ADLAdapterODClockInfo clockInfo) { return Native.ADL_Display_ODClockInfo_Get(adapterIndex, ref clockInfo); }
        public static int ADL_Display_ODClockConfig_Set(int adapterIndex, ref ADLAdapterODClockConfig clockConfig) { return Native.ADL_Display_ODClockConfig_Set(adapterIndex, ref clockConfig); }
        public static int ADL_Flush_Driver_Data(int adapterIndex) { return Native.ADL_Flush_Driver_Data(adapterIndex); }
        #endregion

        #region Overdrive 5
        public static int ADL_Overdrive5_CurrentActivity_Get(int adapterIndex, ref ADLPMActivity activity) { return Native.ADL_Overdrive5_CurrentActivity_Get(adapterIndex, ref activity); }
        public static int ADL_Overdrive5_Temperature_Get(int adapterIndex, int thermalControllerIndex, ref ADLTemperature temperature) { return Native.ADL_Overdrive5_Temperature_Get(adapterIndex, thermalControllerIndex, ref temperature); }
        public static int ADL_Overdrive5_FanSpeedInfo_Get(int adapterIndex, int thermalControllerIndex, ref ADLFanSpeedInfo fanSpeedInfo) { return Native.ADL_Overdrive5_FanSpeedInfo_Get(adapterIndex, thermalControllerIndex, ref fanSpeedInfo); }
        public static int ADL_Overdrive5_FanSpeed_Get(int adapterIndex, int thermalControllerIndex, ref ADLFanSpeedValue fanSpeedValue) { return Native.ADL_Overdrive5_FanSpeed_Get(adapterIndex, thermalControllerIndex, ref fanSpeedValue); }
        public static int ADL_Overdrive5_FanSpeed_Set(int adapterIndex, int thermalControllerIndex, ref ADLFanSpeedValue fanSpeedValue) { return Native.ADL_Overdrive5_FanSpeed_Set(adapterIndex, thermalControllerIndex, ref fanSpeedValue); }
        public static int ADL_Overdrive5_FanSpeedToDefault_Set(int adapterIndex, int thermalControllerIndex) { return Native.ADL_Overdrive5_FanSpeedToDefault_Set(adapterIndex, thermalControllerIndex); }
        public static int ADL_Overdrive5_ODParameters_Get(int adapterIndex, ref ADLODParameters odParameters) { return Native.ADL_Overdrive5_ODParameters_Get(adapterIndex, ref odParameters); }

        /// <summary>
        /// The level list is as long as aLevels; iSize gives ADL the size of the whole block.
        /// </summary>
        public static int ADL_Overdrive5_ODPerformanceLevels_Get(int adapterIndex, int getDefault, ref ADLODPerformanceLevels odPerformanceLevels)
        {
            IntPtr block = ToLevelBlock(odPerformanceLevels.iSize, new[] { odPerformanceLevels.iSize, odPerformanceLevels.iReserved }, odPerformanceLevels.aLevels);
            try
            {
                int status = Native.ADL_Overdrive5_ODPerformanceLevels_Get(adapterIndex, getDefault, block);
                if (status == ADLConst.ADL_OK)
                {
                    odPerformanceLevels.iSize = Marshal.ReadInt32(block, 0);
                    odPerformanceLevels.iReserved = Marshal.ReadInt32(block, 4);
                    FromLevelBlock(block, 8, odPerformanceLevels.aLevels);
                }
                return status;
            }
            finally
            {
                Marshal.FreeCoTaskMem(block);
            }
        }

        public static int ADL_Overdrive5_ODPerformanceLevels_Set(int adapterIndex, ref ADLODPerformanceLevels odPerformanceLevels)
        {
            IntPtr block = ToLevelBlock(odPerformanceLevels.iSize, new[] { odPerformanceLevels.iSize, odPerformanceLevels.iReserved }, odPerformanceLevels.aLevels);
            try
            {
                return Native.ADL_Overdrive5_ODPerformanceLevels_Set(adapterIndex, block);
            }
            finally
            {
                Marshal.FreeCoTaskMem(block);
            }
        }

        public static int ADL_Overdrive5_PowerControl_Caps(int adapterIndex, ref int supported) { return Native.ADL_Overdrive5_PowerControl_Caps(adapterIndex, ref supported); }
        public static int ADL_Overdrive5_PowerControlInfo_Get(int adapterIndex, ref ADLPowerControlInfo powerControlInfo) { return Native.ADL_Overdrive5_PowerControlInfo_Get(adapterIndex, ref powerControlInfo); }
        public static int ADL_Overdrive5_PowerControl_Get(int adapterIndex, ref int currentValue, ref int defaultValue) { return Native.ADL_Overdrive5_PowerControl_Get(adapterIndex, ref currentValue, ref defaultValue); }
        public static int ADL_Overdrive5_PowerControl_Set(int adapterIndex, int value) { return Native.ADL_Overdrive5_PowerControl_Set(adapterIndex, value); }
        #endregion

        #region Overdrive 6
        public static int ADL_Overdrive6_Capabilities_Get(int adapterIndex, ref ADLOD6Capabilities capabilities) { return Native.ADL_Overdrive6_Capabilities_Get(adapterIndex, ref capabilities); }
        public static int ADL_Overdrive6_CapabilitiesEx_Get(int adapterIndex, ref ADLOD6CapabilitiesEx capabilities) { return Native.ADL_Overdrive6_CapabilitiesEx_Get(adapterIndex, ref capabilities); }
        public static int ADL_Overdrive6_CurrentStatus_Get(int adapterIndex, ref ADLOD6CurrentStatus currentStatus) { return Native.ADL_Overdrive6_CurrentStatus_Get(adapterIndex, ref currentStatus); }
        public static int ADL_Overdrive6_FanSpeed_Get(int adapterIndex, ref ADLOD6FanSpeedInfo fanSpeedInfo) { return Native.ADL_Overdrive6_FanSpeed_Get(adapterIndex, ref fanSpeedInfo); }
        public static int ADL_Overdrive6_FanSpeed_Set(int adapterIndex, ref ADLOD6FanSpeedValue fanSpeedValue) { return Native.ADL_Overdrive6_FanSpeed_Set(adapterIndex, ref fanSpeedValue); }
        public static int ADL_Overdrive6_FanSpeed_Reset(int adapterIndex) { return Native.ADL_Overdrive6_FanSpeed_Reset(adapterIndex); }
        public static int ADL_Overdrive6_PowerControl_Caps(int adapterIndex, ref int supported) { return Native.ADL_Overdrive6_PowerControl_Caps(adapterIndex, ref supported); }
        public static int ADL_Overdrive6_PowerControlInfo_Get(int adapterIndex, ref ADLOD6PowerControlInfo powerControlInfo) { return Native.ADL_Overdrive6_PowerControlInfo_Get(adapterIndex, ref powerControlInfo); }
        public static int ADL_Overdrive6_PowerControl_Get(int adapterIndex, ref int currentValue, ref int defaultValue) { return Native.ADL_Overdrive6_PowerControl_Get(adapterIndex, ref currentValue, ref defaultValue); }
        public static int ADL_Overdrive6_PowerControl_Set(int adapterIndex, int value) { return Native.ADL_Overdrive6_PowerControl_Set(adapterIndex, value); }
        public static int ADL_Overdrive6_StateInfo_Get(int adapterIndex, int stateType, ref ADLOD6StateInfo stateInfo) { return Native.ADL_Overdrive6_StateInfo_Get(adapterIndex, stateType, ref stateInfo); }
        public static int ADL_Overdrive6_State_Set(int adapterIndex, int stateType, ref ADLOD6StateInfo stateInfo) { return Native.ADL_Overdrive6_State_Set(adapterIndex, stateType, ref stateInfo); }
        public static int ADL_Overdrive6_StateEx_Get(int adapterIndex, int stateType, ref ADLOD6StateEx stateEx) { return Native.ADL_Overdrive6_StateEx_Get(adapterIndex, stateType, ref stateEx); }
        public static int ADL_Overdrive6_Temperature_Get(int adapterIndex, ref int temperature) { return Native.ADL_Overdrive6_Temperature_Get(adapterIndex, ref temperature); }
        public static int ADL_Overdrive6_ThermalController_Caps(int adapterIndex, ref ADLOD6ThermalControllerCaps thermalControllerCaps) { return Native.ADL_Overdrive6_ThermalController_Caps(adapterIndex, ref thermalControllerCaps); }
        #endregion

        #region OverdriveN (ADL2)
        public static int ADL2_OverdriveN_Capabilities_Get(IntPtr context, int adapterIndex, ref ADLODNCapabilities capabilities) { return Native.ADL2_OverdriveN_Capabilities_Get(context, adapterIndex, ref capabilities); }
        public static int ADL2_OverdriveN_SystemClocks_Get(IntPtr context, int adapterIndex, ref ADLODNPerformanceLevels performanceLevels) { return GetLevels(Native.ADL2_OverdriveN_SystemClocks_Get, context, adapterIndex, ref performanceLevels); }
        public static int ADL2_OverdriveN_SystemClocks_Set(IntPtr context, int adapterIndex, ref ADLODNPerformanceLevels performanceLevels) { return SetLevels(Native.ADL2_OverdriveN_SystemClocks_Set, context, adapterIndex, ref performanceLevels); }
        public static int ADL2_OverdriveN_MemoryClocks_Get(IntPtr context, int adapterIndex, ref ADLODNPerformanceLevels performanceLevels) { return GetLevels(Native.ADL2_OverdriveN_MemoryClocks_Get, context, adapterIndex, ref performanceLevels); }
        public static int ADL2_OverdriveN_MemoryClocks_Set(IntPtr context, int adapterIndex, ref ADLODNPerformanceLevels performanceLevels) { return SetLevels(Native.ADL2_OverdriveN_MemoryClocks_Set, context, adapterIndex, ref performanceLevels); }
        public static int ADL2_OverdriveN_FanControl_Get(IntPtr context, int adapterIndex, ref ADLODNFanControl fanControl) { return Native.ADL2_OverdriveN_FanControl_Get(context, adapterIndex, ref fanControl); }
        public static int ADL2_OverdriveN_FanControl_Set(IntPtr context, int adapterIndex, ref ADLODNFanControl fanControl) { return Native.ADL2_OverdriveN_FanControl_Set(context, adapterIndex, ref fanControl); }
        public static int ADL2_OverdriveN_PowerLimit_Get(IntPtr context, int adapterIndex, ref ADLODNPowerLimitSetting powerLimit) { return Native.ADL2_OverdriveN_PowerLimit_Get(context, adapterIndex, ref powerLimit); }
        public static int ADL2_OverdriveN_PowerLimit_Set(IntPtr context, int adapterIndex, ref ADLODNPowerLimitSetting powerLimit) { return Native.ADL2_OverdriveN_PowerLimit_Set(context, adapterIndex, ref powerLimit); }
        public static int ADL2_OverdriveN_Temperature_Get(IntPtr context, int adapterIndex, int temperatureType, ref int temperature) { return Native.ADL2_OverdriveN_Temperature_Get(context, adapterIndex, temperatureType, ref temperature); }
        public static int ADL2_OverdriveN_PerformanceStatus_Get(IntPtr context, int adapterIndex, ref ADLODNPerformanceStatus performanceStatus) { return Native.ADL2_OverdriveN_PerformanceStatus_Get(context, adapterIndex, ref performanceStatus); }
        public static int ADL2_New_QueryPMLogData_Get(IntPtr context, int adapterIndex, ref ADLPMLogDataOutput dataOutput) { return Native.ADL2_New_QueryPMLogData_Get(context, adapterIndex, ref dataOutput); }
        #endregion

        #region Variable-length level lists
        private delegate int LevelsCall(IntPtr context, int adapterIndex, IntPtr performanceLevels);

        private static int GetLevels(LevelsCall call, IntPtr context, int adapterIndex, ref ADLODNPerformanceLevels levels)
        {
            IntPtr block = ToLevelBlock(levels.iSize, new[] { levels.iSize, levels.iMode, levels.iNumberOfPerformanceLevels }, levels.aLevels);
            try
            {
                int status = call(context, adapterIndex, block);
                if (status == ADLConst.ADL_OK)
                {
                    levels.iSize = Marshal.ReadInt32(block, 0);
                    levels.iMode = Marshal.ReadInt32(block, 4);
                    levels.iNumberOfPerformanceLevels = Marshal.ReadInt32(block, 8);
                    FromLevelBlock(block, 12, levels.aLevels);
                }
                return status;
            }
            finally
            {
                Marshal.FreeCoTaskMem(block);
            }
        }

        private static int SetLevels(LevelsCall call, IntPtr context, int adapterIndex, ref ADLODNPerformanceLevels levels)
        {
            IntPtr block = ToLevelBlock(levels.iSize, new[] { levels.iSize, levels.iMode, levels.iNumberOfPerformanceLevels }, levels.aLevels);
            try
            {
                return call(context, adapterIndex, block);
            }
            finally
            {
                Marshal.FreeCoTaskMem(block);
            }
        }

        /// <summary>
        /// Lays out a header of ints followed by the levels, in a block at least iSize bytes long.
        /// </summary>
        private static IntPtr ToLevelBlock<TLevel>(int iSize, int[] header, TLevel[] levels) where TLevel : struct
        {
            int levelSize = Marshal.SizeOf(typeof(TLevel));
            int count = levels == null ? 0 : levels.Length;
            int size = Math.Max(iSize, header.Length * 4 + levelSize * count);
            IntPtr block = Marshal.AllocCoTaskMem(size);
            for (int offset = 0; offset < size; offset += 4) Marshal.WriteInt32(block, offset, 0);
            for (int i = 0; i < header.Length; i++) Marshal.WriteInt32(block, i * 4, header[i]);
            for (int i = 0; i < count; i++) Marshal.StructureToPtr(levels[i], block + header.Length * 4 + i * levelSize, false);
            return block;
        }

        private static void FromLevelBlock<TLevel>(IntPtr block, int offset, TLevel[] levels) where TLevel : struct
        {
            if (levels == null) return;
            int levelSize = Marshal.SizeOf(typeof(TLevel));
            for (int i = 0; i < levels.Length; i++)
                levels[i] = (TLevel)Marshal.PtrToStructure(block + offset + i * levelSize, typeof(TLevel));
        }
        #endregion
    }

    /// <summary>
    /// ADL return codes and flags as the ADL SDK defines them.
    /// </summary>
    internal static class ADLConst
    {
        public const int ADL_OK = 0;
        public const int ADL_ERR = -1;
        public const int ADL_ERR_NOT_SUPPORTED = -8;

        public const int ADL_DISPLAY_DISPLAYINFO_DISPLAYCONNECTED = 0x00000001;
        public const int ADL_DISPLAY_DISPLAYINFO_DISPLAYMAPPED = 0x00000002;

        public const int ADL_DL_FANCTRL_SPEED_TYPE_PERCENT = 1;
        public const int ADL_DL_FANCTRL_SPEED_TYPE_RPM = 2;
        public const int ADL_DL_FANCTRL_FLAG_USER_DEFINED_SPEED = 1;

        public const int ADL_OD6_FANSPEED_TYPE_PERCENT = 0x00000001;
        public const int ADL_OD6_FANSPEED_TYPE_RPM = 0x00000002;
        public const int ADL_OD6_FANSPEED_USER_DEFINED = 0x00000100;
    }

    internal enum ADL_STATUS
    {
        ADX_OK = 0,
        ADL_ERR_NOT_SUPPORTED = -8,
    }

    /// <summary>
    /// ADL reports the PCI vendor as the decimal digits of its hexadecimal id (AMD 0x1002 as 1002).
    /// </summary>
    internal enum ADLVendor
    {
        Amd = 1002,
    }

    /// <summary>
    /// The iSupported answer of ADL_Overdrive_Caps.
    /// </summary>
    internal enum ODSupported
    {
        ODAbility_NOT_SUPPORT_OVERCLOCK = 0,
    }

    internal static class Sensors
    {
        /// <summary>
        /// Indices into ADLPMLogDataOutput.sensors (ADL's ADLSensorType numbering).
        /// </summary>
        internal enum ADLSensorType
        {
            GFX_SCLK = 1,
            GFX_MCLK = 2,
            Temperature_Edge = 8,
            FanPercentage_ASIC = 15,
            Graphics_Load = 19,
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODNCapabilities
    {
        internal int iMaximumNumberOfPerformanceLevels;
        internal ADLODNParameterRange sEngineClockRange;
        internal ADLODNParameterRange sMemoryClockRange;
        internal ADLODNParameterRange svddcRange;
        internal ADLODNParameterRange power;
        internal ADLODNParameterRange powerTuneTemperature;
        internal ADLODNParameterRange fanTemperature;
        internal ADLODNParameterRange fanSpeed;
        internal ADLODNParameterRange minimumPerformanceClock;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODNFanControl
    {
        internal int iMode;
        internal int iFanControlMode;
        internal int iCurrentFanSpeedMode;
        internal int iCurrentFanSpeed;
        internal int iTargetFanSpeed;
        internal int iTargetTemperature;
        internal int iMinPerformanceClock;
        internal int iMinFanLimit;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODNPerformanceStatus
    {
        internal int iCoreClock;
        internal int iMemoryClock;
        internal int iDCEFClock;
        internal int iGFXClock;
        internal int iUVDClock;
        internal int iVCEClock;
        internal int iGPUActivityPercent;
        internal int iCurrentCorePerformanceLevel;
        internal int iCurrentMemoryPerformanceLevel;
        internal int iCurrentDCEFPerformanceLevel;
        internal int iCurrentGFXPerformanceLevel;
        internal int iUVDPerformanceLevel;
        internal int iVCEPerformanceLevel;
        internal int iCurrentBusSpeed;
        internal int iCurrentBusLanes;
        internal int iMaximumBusLanes;
        internal int iVDDC;
        internal int iVDDCI;
    }
}
