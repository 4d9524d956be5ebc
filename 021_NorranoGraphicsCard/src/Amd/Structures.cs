/*
 * Mirrors native structures as sequential-layout value types, so the interop marshaller can copy
 * them field by field between managed and unmanaged memory. Declaration order, field types and the
 * fixed buffer sizes together define each native layout. Every field is an int, a 256-char inline
 * string, a fixed inline array, or a nested struct built only from ints. As a result, no padding
 * is inserted and each offset is a plain sum of 4-byte fields. Nested range and clock-setting
 * structs are embedded inline rather than referenced, and none of the types carry behaviour.
 */
using System;
using System.Runtime.InteropServices;

namespace Norrano.GraphicsCard.Amd
{
    #region Structures
    /// <summary>
    /// CharSet.Ansi makes each ByValTStr buffer one byte per char, so the marshalled size is 8 +
    /// 256 + 16 + 512 + 8 + 768 + 4 = 1572 bytes; adding, removing or reordering a field shifts
    /// every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct ADLAdapterInfo
    {
        public int Size;
        public int AdapterIndex;
        /// <summary>
        /// ByValTStr stores the string in a fixed 256-char inline buffer rather than as a pointer.
        /// When marshalled out, a longer string is truncated to leave room for the null terminator,
        /// so at most 255 chars survive.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string UDID;
        public int BusNumber;
        public int DeviceNumber;
        public int FunctionNumber;
        public int VendorID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string AdapterName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DisplayName;
        public int Present;
        public int Exist;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DriverPath;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DriverPathExt;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string PNPString;
        public int OSDisplayIndex;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLAdapterODClockConfig
    {
        internal int iSize;
        internal int iFlags;
        internal int iMemoryClock;
        internal int iEngineClock;
    }

    /// <summary>
    /// Both ADLODClockSetting values sit inline after the two ints, memory clock first, giving 8 +
    /// 24 + 24 = 56 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLAdapterODClockInfo
    {
        internal int iSize;
        internal int iFlags;
        internal ADLODClockSetting sMemoryClock;
        internal ADLODClockSetting sEngineClock;
    }

    /// <summary>
    /// No CharSet is given, so the attribute's default Ansi applies and the three strings take 3 ×
    /// 256 = 768 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLBiosInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strPartNumber;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string strDate;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLCrossfireComb
    {
        internal int iNumLinkAdapter;
        /// <summary>
        /// ByValArray embeds exactly three ints inline, so the struct is 4 + 12 = 16 bytes. The
        /// array must hold exactly three elements when marshalled to native memory. Reading back
        /// always yields three entries, whatever iNumLinkAdapter says.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal int[] iAdaptLink;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLCrossfireInfo
    {
        internal int iErrorCode;
        internal int iState;
        internal int iSupported;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLDisplayID
    {
        internal int DisplayLogicalIndex;
        internal int DisplayPhysicalIndex;
        internal int DisplayLogicalAdapterIndex;
        internal int DisplayPhysicalAdapterIndex;
    }

    /// <summary>
    /// ADLDisplayID is embedded at offset 0 as four ints, so the total is 16 + 4 + 512 + 20 = 552
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLDisplayInfo
    {
        internal ADLDisplayID DisplayID;
        internal int DisplayControllerIndex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        internal string DisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        internal string DisplayManufacturerName;
        internal int DisplayType;
        internal int DisplayOutputType;
        internal int DisplayConnector;
        internal int DisplayInfoMask;
        internal int DisplayInfoValue;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLFanSpeedInfo
    {
        public int Size;
        public int Flags;
        public int MinPercent;
        public int MaxPercent;
        public int MinRPM;
        public int MaxRPM;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLFanSpeedValue
    {
        public int Size;
        public int SpeedType;
        public int FanSpeed;
        public int Flags;
    }

    /// <summary>
    /// The two ADLOD6ParameterRange values are inline triples of ints placed between the plain
    /// ints, giving 12 + 24 + 8 = 44 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6Capabilities
    {
        internal int iCapabilities;
        internal int iSupportedStates;
        internal int iNumberOfPerformanceLevels;
        internal ADLOD6ParameterRange sEngineClockRange;
        internal ADLOD6ParameterRange sMemoryClockRange;
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// This holds three inline ranges where ADLOD6Capabilities has two plus a level count, for 8 +
    /// 36 + 8 = 52 bytes; the two layouts are not interchangeable.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6CapabilitiesEx
    {
        internal int iCapabilities;
        internal int iSupportedStates;
        internal ADLOD6ParameterRange sEngineClockPercent;
        internal ADLOD6ParameterRange sMemoryClockPercent;
        internal ADLOD6ParameterRange sPowerControlPercent;
        internal int iExtValue;
        internal int iExtMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6CurrentStatus
    {
        internal int iEngineClock;
        internal int iMemoryClock;
        internal int iActivityPercent;
        internal int iCurrentPerformanceLevel;
        internal int iCurrentBusSpeed;
        internal int iCurrentBusLanes;
        internal int iMaximumBusLanes;
        internal int iExtValue;
        internal int iExtMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6FanSpeedInfo
    {
        internal int iSpeedType;
        internal int iFanSpeedPercent;
        internal int iFanSpeedRPM;
        internal int iExtValue;
        internal int iExtMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6FanSpeedValue
    {
        internal int iSpeedType;
        internal int iFanSpeed;
        internal int iExtValue;
        internal int iExtMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6MaxClockAdjust
    {
        internal int iEngineClockMax;
        internal int iMemoryClockMax;
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// This has the same min, max, step layout as ADLODParameterRange, but it is a distinct type,
    /// so a field or signature declared with one does not accept the other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6ParameterRange
    {
        internal int iMin;
        internal int iMax;
        internal int iStep;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6PerformanceLevel
    {
        internal int iEngineClock;
        internal int iMemoryClock;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6PowerControlInfo
    {
        internal int iMinValue;
        internal int iMaxValue;
        internal int iStepValue;
        internal int iExtValue;
        internal int iExtMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6StateEx
    {
        internal int iEngineClockPercent;
        internal int iMemoryClockPercent;
        internal int iPowerControlPercent;
        internal int iExtValue;
        internal int iExtMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6StateInfo
    {
        internal int iNumberOfPerformanceLevels;
        internal int iExtValue;
        internal int iExtMask;
        /// <summary>
        /// Exactly two performance levels are marshalled inline after three ints, so the struct is
        /// 12 + 16 = 28 bytes. iNumberOfPerformanceLevels is not tied to this array length by the
        /// marshaller.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal ADLOD6PerformanceLevel[] aLevels;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6ThermalControllerCaps
    {
        internal int iCapabilities;
        internal int iFanMinPercent;
        internal int iFanMaxPercent;
        internal int iFanMinRPM;
        internal int iFanMaxRPM;
        internal int iExtValue;
        internal int iExtMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLOD6VoltageControlInfo
    {
        internal int iMinValue;
        internal int iMaxValue;
        internal int iStepValue;
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// The order is default, current, max, min, requested, step, so max comes before min, unlike
    /// the range structs in this file where min comes first; the struct is six ints, or 24 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODClockSetting
    {
        internal int iDefaultClock;
        internal int iCurrentClock;
        internal int iMaxClock;
        internal int iMinClock;
        internal int iRequestedClock;
        internal int iStepClock;
    }

    /// <summary>
    /// Without an explicit base type, the values are backed by int and numbered 0 to 3 explicitly.
    /// </summary>
    internal enum ADLODNControlType
    {
        ODNControlType_Current = 0,
        ODNControlType_Default = 1,
        ODNControlType_Auto = 2,
        ODNControlType_Manual = 3
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODNParameterRange
    {
        /// <summary>
        /// iMode is a plain int, so the marshalled value is whatever integer is stored here.
        /// </summary>
        internal int iMode;
        internal int iMin;
        internal int iMax;
        internal int iStep;
        internal int iDefault;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODNPerformanceLevel
    {
        internal int iClock;
        internal int iVddc;
        internal int iEnabled;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODNPerformanceLevels
    {
        internal int iSize;
        internal int iMode;
        internal int iNumberOfPerformanceLevels;
        /// <summary>
        /// SizeConst 1 makes the marshalled struct 12 + 12 = 24 bytes, holding one performance
        /// level. Any further levels in unmanaged memory lie past the struct's end and never reach
        /// aLevels.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        internal ADLODNPerformanceLevel[] aLevels;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODNPowerLimitSetting
    {
        internal int iMode;
        internal int iTDPLimit;
        internal int iMaxOperatingTemperature;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODParameterRange
    {
        internal int iMin;
        internal int iMax;
        internal int iStep;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODParameters
    {
        internal int iSize;
        internal int iNumberOfPerformanceLevels;
        internal int iActivityReportingSupported;
        internal int iDiscretePerformanceLevels;
        internal int iReserved;
        internal ADLODParameterRange sEngineClock;
        internal ADLODParameterRange sMemoryClock;
        internal ADLODParameterRange sVddc;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODPerformanceLevel
    {
        internal int iEngineClock;
        internal int iMemoryClock;
        internal int iVddc;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLODPerformanceLevels
    {
        internal int iSize;
        internal int iReserved;
        /// <summary>
        /// As with the ODN variant, only one level is embedded, so Marshal.SizeOf gives 8 + 12 = 20
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        internal ADLODPerformanceLevel[] aLevels;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLPMLogDataOutput
    {
        internal int size;
        /// <summary>
        /// This is 256 inline entries of two ints each, so the struct is 4 + 2048 = 2052 bytes.
        /// Entries carry no identifier, so a sensor is known only by its index in the array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal ADLSingleSensorData[] sensors;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLPowerControlInfo
    {
        internal int iMinValue;
        internal int iMaxValue;
        internal int iStepValue;
    }

    /// <summary>
    /// Each entry is 8 bytes: an int flag paired with an int reading. The marshaller does not
    /// interpret the flag, so value is copied even when supported is zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLSingleSensorData
    {
        internal int supported;
        internal int value;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct ADLTemperature
    {
        public int Size;
        public int Temperature;
    }
    #endregion
}
