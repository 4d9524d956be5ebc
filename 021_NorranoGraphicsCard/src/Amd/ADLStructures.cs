using System.Runtime.InteropServices;

namespace Norrano.GraphicsCard.AMD
{
    /// <summary>
    /// Contains AMD's GPU adapter information.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct ADLAdapterInfo
    {
        /// <summary>
        /// Size of the structure.
        /// </summary>
        public int Size;
        /// <summary>
        /// The ADL index handle. One GPU may be associated with one or two handles (If the GPU also have a CrossFireX handle).
        /// </summary>
        public int AdapterIndex;
        /// <summary>
        /// The unique device ID associated with this adapter.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string UDID;
        /// <summary>
        /// The bus number associated with this adapter.
        /// </summary>
        public int BusNumber;
        /// <summary>
        /// The device number associated with this adapter.
        /// </summary>
        public int DeviceNumber;
        /// <summary>
        /// The function number.
        /// </summary>
        public int FunctionNumber;
        /// <summary>
        /// The vendor ID associated with this adapter.
        /// </summary>
        public int VendorID;
        /// <summary>
        /// The adapter name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string AdapterName;
        /// <summary>
        /// The display name. For example, "\\\\DISPLAY1".
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DisplayName;
        /// <summary>
        /// Present or not; 1 if present and 0 if not present.
        /// It the logical adapter is present, the display name such as \\DISPLAY1 can be found from OS
        /// </summary>
        public int Present;
        /// <summary>
        /// Exist or not; 1 is exist and 0 is not present.
        /// </summary>
        public int Exist;
        /// <summary>
        /// Driver registry path.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DriverPath;
        /// <summary>
        /// Driver registry path for the extended properties.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string DriverPathExt;
        /// <summary>
        /// PNP string from windows.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string PNPString;
        /// <summary>
        /// It is generated from EnumDisplayDevices.
        /// </summary>
        public int OSDisplayIndex;
    }

    /// <summary>
    /// Overdrive Clock Settings.
    /// </summary>
    internal struct ADLAdapterODClockConfig
    {
        /// <summary>
        /// Size of the structure.
        /// </summary>
        internal int iSize;
        /// <summary>
        /// Overdrive Clock flags.
        /// </summary>
        internal int iFlags;
        /// <summary>
        /// Memory Clock.
        /// </summary>
        internal int iMemoryClock;
        /// <summary>
        /// Engine Clock.
        /// </summary>
        internal int iEngineClock;
    }

    /// <summary>
    /// Overdrive system clocks (Engine and Memory).
    /// </summary>
    internal struct ADLAdapterODClockInfo
    {
        /// <summary>
        /// The memory clock comes before the engine clock, which is the reverse of
        /// ADLAdapterODClockConfig. Field order sets the native layout, so these fields must not be
        /// reordered.
        /// </summary>
        internal int iSize;
        internal int iFlags;
        internal ADLODClockSetting sMemoryClock;
        internal ADLODClockSetting sEngineClock;
    }

    /// <summary>
    /// Crossfire info structure.
    /// </summary>
    internal struct ADLCrossfireComb
    {
        /// <summary>
        /// Number of MGPU slave devices in a link
        /// </summary>
        internal int iNumLinkAdapter;
        /// <summary>
        /// Bridgeless Crossfire: Reports a list of MGPU slave
        /// devices. List of MGPU slave ADL adapter indexes. -1
        /// indicate no Crossfire combination.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal int[] iAdaptLink;
    }

    /// <summary>
    /// CrossFire Status
    /// </summary>
    internal struct ADLCrossfireInfo
    {
        /// <summary>
        /// Error Code
        /// </summary>
        internal int iErrorCode;
        /// <summary>
        /// Current CrossFire status
        /// </summary>
        internal int iState;
        /// <summary>
        /// CrossFire is supported or not.
        /// </summary>
        internal int iSupported;
    }

    /// <summary>
    /// Defines unique display identifiers.
    /// </summary>
    internal struct ADLDisplayID
    {
        /// <summary>
        /// This is the logical index used to access this display through ADL.  This index persists between boots/bootups as long
        /// as the display configuration does not change.  If corresponding bit is set in ADLDisplayInfo::iDisplayInfoValue, 
        /// this field is not valid and should not be used.
        /// </summary>
        internal int DisplayLogicalIndex;
        /// <summary>
        /// This is the hardware index, relative to the display's associated ADLAdapterInfo object, at which this display is registered.  
        /// If corresponding bit is set in ADLDisplayInfo::iDisplayInfoValue, this field is not valid and should not be used.
        /// </summary>
        internal int DisplayPhysicalIndex;
        /// <summary>
        /// this is the logical index of the ADLAdapterInfo object with which this ADLDisplay is associated (and through which it can 
        /// be accessed).  This index persists between boots/bootups as long as the display configuration does not change.  
        /// If corresponding bit is set in ADLDisplayInfo::iDisplayInfoValue, this field is not valid and should not be used.
        /// </summary>
        internal int DisplayLogicalAdapterIndex;
        /// <summary>
        /// This is the hardware index, relative to the graphics driver, of the ADLAdapterInfo object through which this display
        /// is addressed.  If corresponding bit is set in ADLDisplayInfo::iDisplayInfoValue, this field is not valid and should not be used.
        /// </summary>
        internal int DisplayPhysicalAdapterIndex;
    }

    /// <summary>
    /// Defines a given display along with several key properties.
    /// </summary>
    internal struct ADLDisplayInfo
    {
        /// <summary>
        /// This member of the ADLDisplayInfo structure is an ADLDisplayID structure containing unique identifiers for this ADLDisplayInfo.  
        /// Some fields in ADLDisplayInfo are dependent upon other fields, and have validity-depending iflags which should be tested 
        /// before use.  The following members of ADLDisplayInfo should be valid if the corresponding bits are unset in 
        /// ADLDisplayInfo::iDisplayInfoValue:
        /// - ADLDisplayID::iDisplayLogicalIndex
        /// - ADLDisplayID::iDisplayPhysicalIndex
        /// - ADLDisplayID::iDisplayLogicalAdapterIndex
        /// - ADLDisplayID::iDisplayPhysicalAdapterIndex
        /// </summary>
        internal ADLDisplayID DisplayID;
        /// <summary>
        /// Display Controller index
        /// </summary>
        internal int DisplayControllerIndex;
        /// <summary>
        /// Corresponds with Windows display name ("\\DISPLAY1)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        internal string DisplayName;
        /// <summary>
        /// This was previously a hiding spot for TV encoder flags, into which the TVName was smuggled for CCC 6.14.  For CCC 
        /// 7.2 this string is actually filled in with manufacturer name of the display device
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        internal string DisplayManufacturerName;
        /// <summary>
        /// A value which indicates the type of this display (TV, CRT, LCD_Panel, DFP, ...).
        /// </summary>
        internal int DisplayType;
        /// <summary>
        /// This member of the structure corresponds with ADLDisplayConfig::ulDisplayConfig, as set or reported by 
        /// ADL_DisplayConfig_Set()/ADL_DisplayConfig_Get(), and applies to all ASICs (not just i2c capable ones).  For 6.14 and 7.1, 
        /// this member is really just a duplicate of ADLDisplayInfo::displayConfig, as that field "floats" and alternately serves as 
        /// this field or ADLDisplayInfo::iOutputMask.
        /// </summary>
        internal int DisplayOutputType;
        /// <summary>
        /// This value indicates the connector type of the output to which the display is attached.
        /// </summary>
        internal int DisplayConnector;
        /// <summary>
        /// This value is a bit-mask of validity bits which indicate that the values in the underlying descriptors 
        /// (such as ADLDisplayID and ADLDisplayInfo) are invalid for this display.  These values are really just stored with the 
        /// ADL display, but are actually retrieved from API methods such as ADL_Display_Bezelmode_Get().
        /// </summary>
        internal int DisplayInfoMask;
        /// <summary>
        /// This value is a bit-mask of value bits which indicate that an American (not European) signal standard is in force if bit 1 is set.
        /// </summary>
        internal int DisplayInfoValue;
    }

    /// <summary>
    /// Contains information related to fan speed.
    /// </summary>
    internal struct ADLFanSpeedInfo
    {
        /// <summary>
        /// Size of the structure.
        /// </summary>
        public int Size;
        /// <summary>
        /// Flags that describes the information in this structure.
        /// </summary>
        public int Flags;
        /// <summary>
        /// Minimum possible fan speed in percent.
        /// </summary>
        public int MinPercent;
        /// <summary>
        /// Maximum possible fan speed in percent.
        /// </summary>
        public int MaxPercent;
        /// <summary>
        /// Minimum possible fan speed in RPM. This is an optional parameter. If not supported value will be 0.
        /// </summary>
        public int MinRPM;
        /// <summary>
        /// Maximum possible fan speed in RPM. This is an optional parameter. If not supported value will be 0.
        /// </summary>
        public int MaxRPM;
    }

    /// <summary>
    /// Contains information related to Fan Speed and Thermal Control.
    /// </summary>
    internal struct ADLFanSpeedValue
    {
        /// <summary>
        /// Size of the structure.
        /// </summary>
        public int Size;
        /// <summary>
        /// Fan Speed Type (Percent / RPM / UserDefined)
        /// </summary>
        public int SpeedType;
        /// <summary>
        /// Fan Speed Value
        /// </summary>
        public int FanSpeed;
        /// <summary>
        /// Flags that describes the information in this structure. None for the time being.
        /// </summary>
        public int Flags;
    }

    /// <summary>
    /// Contains information related to OD6 capabilities (Overdrive 6 - AMD Overdrive Technology).
    /// </summary>
    internal struct ADLOD6Capabilities
    {
        /// <summary>
        /// Additional Capabilities Indexes. See ADL_OD6_CAPABILITY_XXX
        /// </summary>
        internal int iCapabilities;
        /// <summary>
        /// Mask indicating which performance levels are supported
        /// </summary>
        internal int iSupportedStates;
        /// <summary>
        /// Number of performance levels
        /// </summary>
        internal int iNumberOfPerformanceLevels;
        /// <summary>
        /// Engine clock range limits
        /// </summary>
        internal ADLOD6ParameterRange sEngineClockRange;
        /// <summary>
        /// Memory clock range limits
        /// </summary>
        internal ADLOD6ParameterRange sMemoryClockRange;
        /// <summary>
        /// The extension value and mask trail the fixed fields. They are kept so the struct size
        /// matches the native layout.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains information related to OD6 capabilities (Overdrive 6 - AMD Overdrive Technology).
    /// </summary>
    internal struct ADLOD6CapabilitiesEx
    {
        /// <summary>
        /// Additional Capabilities Indexes. See ADL_OD6_CAPABILITY_XXX
        /// </summary>
        internal int iCapabilities;
        /// <summary>
        /// Mask indicating which performance levels are supported
        /// </summary>
        internal int iSupportedStates;
        /// <summary>
        /// Engine clock range limits
        /// </summary>
        internal ADLOD6ParameterRange sEngineClockPercent;
        /// <summary>
        /// Memory clock range limits
        /// </summary>
        internal ADLOD6ParameterRange sMemoryClockPercent;
        /// <summary>
        /// Power clock range limits
        /// </summary>
        internal ADLOD6ParameterRange sPowerControlPercent;
        /// <summary>
        /// These trailing extension fields are also kept for size, and must stay after
        /// sPowerControlPercent.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains information about an Overdrive 6 (AMD Overdrive Technology) Current Status.
    /// </summary>
    internal struct ADLOD6CurrentStatus
    {
        /// <summary>
        /// Field order and count define the layout used when marshalling. Adding, removing or
        /// reordering fields changes the size the native side expects.
        /// </summary>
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

    /// <summary>
    /// Contains information about an Overdrive 6 (AMD Overdrive Technology) Fan Speed (Automatic / Manual).
    /// </summary>
    internal struct ADLOD6FanSpeedInfo
    {
        /// <summary>
        /// Fan Speed Type (Automatic / Manual) - See ADL_OD6_FANSPEED_TYPE_xxxxx
        /// </summary>
        internal int iSpeedType;
        /// <summary>
        /// Fan Speed Percent - ADL_OD6_FANSPEED_TYPE_AUTO_YYY => [should report 0]
        /// ADL_OD6_FANSPEED_TYPE_MANUAL_RPM => [should report 0]
        /// ADL_OD6_FANSPEED_TYPE_MANUAL_PERCENT => [current fan speed percent]
        /// </summary>
        internal int iFanSpeedPercent;
        /// <summary>
        /// Fan Speed RPM - ADL_OD6_FANSPEED_TYPE_AUTO_YYY => [current fan speed RPM]
        /// ADL_OD6_FANSPEED_TYPE_MANUAL_RPM => [current fan speed RPM]
        /// ADL_OD6_FANSPEED_TYPE_MANUAL_PERCENT => [should report 0]
        /// </summary>
        internal int iFanSpeedRPM;
        /// <summary>
        /// These trailing extension fields keep the struct at its native size.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains information about an Overdrive 6 (AMD Overdrive Technology) Fan Speed (Automatic / Manual).
    /// </summary>
    internal struct ADLOD6FanSpeedValue
    {
        /// <summary>
        /// Fan Speed Type (Automatic / Manual) - See ADL_OD6_FANSPEED_TYPE_xxxxx
        /// </summary>
        internal int iSpeedType;
        /// <summary>
        /// Fan Speed Value
        /// </summary>
        internal int iFanSpeed;
        /// <summary>
        /// These trailing extension fields keep the struct at its native size.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains information about an OD6 (AMD Overdrive Technology) maximum Clock Adjust.
    /// </summary>
    internal struct ADLOD6MaxClockAdjust
    {
        /// <summary>
        /// Core Clock Max Delta Adjust - ADL_OD6_MAXFREQUENCY
        /// </summary>
        internal int iEngineClockMax;
        /// <summary>
        /// Memory Clock Max Delta Adjust - ADL_OD6_MAXFREQUENCY
        /// </summary>
        internal int iMemoryClockMax;
        /// <summary>
        /// These trailing extension fields keep the struct at its native size.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains information about an Overdrive 6 (AMD Overdrive Technology) parameter range.
    /// </summary>
    internal struct ADLOD6ParameterRange
    {
        /// <summary>
        /// Minimum parameter value
        /// </summary>
        internal int iMin;
        /// <summary>
        /// Maximum parameter value
        /// </summary>
        internal int iMax;
        /// <summary>
        /// Parameter value step size
        /// </summary>
        internal int iStep;
    }

    /// <summary>
    /// Contains information about an OD6 (AMD Overdrive Technology) Performance Level.
    /// </summary>
    internal struct ADLOD6PerformanceLevel
    {
        /// <summary>
        /// GPU clock speed
        /// </summary>
        internal int iEngineClock;
        /// <summary>
        /// VRAM clock speed
        /// </summary>
        internal int iMemoryClock;
    }

    /// <summary>
    /// Contains information about an OD6 (AMD Overdrive Technology) Power Control information.
    /// </summary>
    internal struct ADLOD6PowerControlInfo
    {
        /// <summary>
        /// Minimum value of power limits.
        /// </summary>
        internal int iMinValue;
        /// <summary>
        /// Maximum value of power limits.
        /// </summary>
        internal int iMaxValue;
        /// <summary>
        /// Step value of power limits.
        /// </summary>
        internal int iStepValue;
        /// <summary>
        /// These trailing extension fields keep the struct at its native size.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains information about an OD6 (AMD Overdrive Technology) Performace Settings.
    /// </summary>
    internal struct ADLOD6StateEx
    {
        /// <summary>
        /// GPU clock speed (percent)
        /// </summary>
        internal int iEngineClockPercent;
        /// <summary>
        /// VRAM clock speed (percent)
        /// </summary>
        internal int iMemoryClockPercent;
        /// <summary>
        /// Power limit value (percent)
        /// </summary>
        internal int iPowerControlPercent;
        /// <summary>
        /// These trailing extension fields keep the struct at its native size.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains information about an OD6 (AMD Overdrive Technology) State information.
    /// </summary>
    internal struct ADLOD6StateInfo
    {
        /// <summary>
        /// Number of performance levels - could be 1 or 2 [ADL_OD6_PERFORMANCE_LEVEL_COUNT]
        /// </summary>
        internal int iNumberOfPerformanceLevels;
        /// <summary>
        /// The extension fields come before aLevels in this struct, not at its end. They must stay
        /// here so that the array offset matches the native layout.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
        /// <summary>
        /// Performance level structures, depending upon number of performance levels, ADL_OD6_PERFORMANCE_LEVEL_COUNT
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal ADLOD6PerformanceLevel[] aLevels;
    }

    /// <summary>
    /// Contains information about an OD6 (AMD Overdrive Technology) Thermal Controller Capabilities.
    /// </summary>
    internal struct ADLOD6ThermalControllerCaps
    {
        /// <summary>
        /// The fan limits are in both percent and RPM. The fields are sequential ints, so their
        /// order fixes the layout.
        /// </summary>
        internal int iCapabilities;
        internal int iFanMinPercent;
        internal int iFanMaxPercent;
        internal int iFanMinRPM;
        internal int iFanMaxRPM;
        /// <summary>
        /// These trailing extension fields keep the struct at its native size.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains information about an OD6 (AMD Overdrive Technology) Voltage Control information.
    /// </summary>
    internal struct ADLOD6VoltageControlInfo
    {
        /// <summary>
        /// Minimum value of voltage.
        /// </summary>
        internal int iMinValue;
        /// <summary>
        /// Maximum value of voltage.
        /// </summary>
        internal int iMaxValue;
        /// <summary>
        /// Step value of voltage.
        /// </summary>
        internal int iStepValue;
        /// <summary>
        /// These trailing extension fields keep the struct at its native size.
        /// </summary>
        internal int iExtValue;
        internal int iExtMask;
    }

    /// <summary>
    /// Contains an Overdrive 6 (AMD Overdrive Technology) ODClock Setting.
    /// </summary>
    internal struct ADLODClockSetting
    {
        /// <summary>
        /// Default system clock
        /// </summary>
        internal int iDefaultClock;
        /// <summary>
        /// Current system clock
        /// </summary>
        internal int iCurrentClock;
        /// <summary>
        /// Maximum allowable system clock
        /// </summary>
        internal int iMaxClock;
        /// <summary>
        /// Minimum allowable system clock
        /// </summary>
        internal int iMinClock;
        /// <summary>
        /// System clock requested by calling application
        /// </summary>
        internal int iRequestedClock;
        /// <summary>
        /// System clock step size
        /// </summary>
        internal int iStepClock;
    }

    /// <summary>
    /// Contains information about an OD5 (AMD Overdrive Technology) Parameter range.
    /// </summary>
    internal struct ADLODParameterRange
    {
        /// <summary>
        /// Minimum parameter value
        /// </summary>
        internal int iMin;
        /// <summary>
        /// Maximum parameter value
        /// </summary>
        internal int iMax;
        /// <summary>
        /// Parameter value step size
        /// </summary>
        internal int iStep;
    }

    /// <summary>
    /// Contains information about an Overdrive 5 (AMD Overdrive Technology) Parameters.
    /// </summary>
    internal struct ADLODParameters
    {
        /// <summary>
        /// Size of the structure.
        /// </summary>
        internal int iSize;
        /// <summary>
        /// Number of ADLODPerformanceLevel levels in ADLODPerformanceLevels structure
        /// </summary>
        internal int iNumberOfPerformanceLevels;
        /// <summary>
        /// Indicates whether Overdrive is currently reporting activity level
        /// </summary>
        internal int iActivityReportingSupported;
        /// <summary>
        /// Indicates whether Overdrive system 3D clocks using discrete performance levels 
        /// </summary>
        internal int iDiscretePerformanceLevels;
        /// <summary>
        /// Reserved for future use
        /// </summary>
        internal int iReserved;
        /// <summary>
        /// Engine clock range limits
        /// </summary>
        internal ADLODParameterRange sEngineClock;
        /// <summary>
        /// Memory clock range limits
        /// </summary>
        internal ADLODParameterRange sMemoryClock;
        /// <summary>
        /// Voltage range limits
        /// </summary>
        internal ADLODParameterRange sVddc;
    }

    /// <summary>
    /// Contains an Overdrive 5 (AMD Overdrive Technology) Mode Setting.
    /// </summary>
    internal struct ADLODPerformanceLevel
    {
        /// <summary>
        /// 3D Engine clock (NOTE: DivPlayback currently UNSUPPORTED)
        /// </summary>
        internal int iEngineClock;
        /// <summary>
        /// Memory clock
        /// </summary>
        internal int iMemoryClock;
        /// <summary>
        /// 3D Engine voltage
        /// </summary>
        internal int iVddc;
    }

    /// <summary>
    /// Contains an Overdrive 5 (AMD Overdrive Technology) levels.
    /// </summary>
    internal struct ADLODPerformanceLevels
    {
        /// <summary>
        /// Size of the structure.
        /// </summary>
        internal int iSize;
        /// <summary>
        /// Reserved for future use
        /// </summary>
        internal int iReserved;
        /// <summary>
        /// Performance level struct - containing all performance levels
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        internal ADLODPerformanceLevel[] aLevels;
    }

    /// <summary>
    /// Contains information about a Power Control.
    /// </summary>
    internal struct ADLPowerControlInfo
    {
        /// <summary>
        /// Minimum value of power limits.
        /// </summary>
        internal int iMinValue;
        /// <summary>
        /// Maximum value of power limits.
        /// </summary>
        internal int iMaxValue;
        /// <summary>
        /// Step value of power limits.
        /// </summary>
        internal int iStepValue;
    }

    /// <summary>
    /// Contains information about Temperature.
    /// </summary>
    internal struct ADLTemperature
    {
        /// <summary>
        /// Size of the structure.
        /// </summary>
        public int Size;
        /// <summary>
        /// Temperature. in Millidegrees Celsius.
        /// </summary>
        public int Temperature;
    }
}
