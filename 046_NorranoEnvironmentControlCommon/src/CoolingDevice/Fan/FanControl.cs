using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    #region Enumerations

    /// <summary>
    /// Fan header function types
    /// </summary>
    public enum FanHeaderFunctionTypes
    {
        /// <summary>
        /// Header kinds keyed by fixed byte values. Keep these numbers unchanged.
        /// </summary>
        None = 0x00,          // there is no fan connections with the fan header.
        Normal = 0x01,        // the machanism for the fan controller. Try to switce voltage or PWM.
        HighAmperage = 0x02,  // the fan header which is connected with a high amperage fan.
        Parallel = 0x03,      // the fan header which is separated fan header to two fan headers to support the fan consumes a little bigger current.
        Mini = 0x04,          // the fan header which is stop supporting of the fan configulation set.
        Pump = 0x05,
        Optional = 0x06,
        Optional1 = 0x07,

        // Header roles the environment-control library (045) names in its placement tables; each name has its own value

        // and is compared only with itself there.
        CPU = 0x8,
        CPUFAN = 0x9,
        CPUOPT = 0xA,
        CPU_FAN = 0xB,
        CPU_Fan = 0xC,
        CPU_OPT = 0xD,
        CpuFan = 0xE,
        CustomAndGPU1 = 0xF,
        Disabled = 0x10,
        Dual = 0x11,
        DualH2O_VRM = 0x12,
        E2 = 0x13,
        E4 = 0x14,
        E5 = 0x15,
        Empty = 0x16,
        FAN_HEADER_FUNCTION_TYPE_CHARGE = 0x17,
        FAN_HEADER_FUNCTION_TYPE_SYSTEM = 0x18,
        FAN_PUMP = 0x19,
        FUNC_ENABLE = 0x1A,
        General = 0x1B,
        HP_Panel = 0x1C,
        Hybrid_ASIC_Fan = 0x1D,
        MOS = 0x1E,
        MOS_Water_Cooling_Pump = 0x1F,
        MosFan = 0x20,
        NA = 0x21,
        NormalFan = 0x22,
        NorthBridgeFan = 0x23,
        NotUsed = 0x24,
        PCH = 0x25,
        PUMP = 0x26,
        PUMP_FAN = 0x27,
        PWR_FAN = 0x28,
        Power = 0x29,
        Pump1 = 0x2A,
        Pump2 = 0x2B,
        PumpLeft = 0x2C,
        PumpModeAutoSwitch = 0x2D,
        RESERVED = 0x2E,
        SYSFAN2 = 0x2F,
        SYSTEM_FAN = 0x30,
        SYSTEM_FAN_A_B = 0x31,
        SYSTEM_FAN_VRM = 0x32,
        SYS_FAN = 0x33,
        SysFan = 0x34,
        System = 0x35,
        System1 = 0x36,
        System1Pump = 0x37,
        System2A2B = 0x38,
        System2Pump = 0x39,
        System2Pump3Pin = 0x3A,
        System3A3B = 0x3B,
        System3Pump = 0x3C,
        System4 = 0x3D,
        System4Pump = 0x3E,
        System5Pump3Pin = 0x3F,
        SystemFan = 0x40,
        SystemFan_Pump = 0x41,
        System_Fan = 0x42,
        System_Optional_A = 0x43,
        System_Optional_C = 0x44,
        Undefined = 0x45,
        Unknown = 0x46,
        VRM = 0x47,
        VRM_FAN = 0x48
    }

    /// <summary>
    /// Fan control generations
    /// </summary>
    public enum FanControlGenerations
    {
        Unknown = 0,

        First,

        Second,

        Third,

        Common
    }

    /// <summary>
    /// Fan speed control modes
    /// </summary>
    public enum FanSpeedControlModes
    {
        /// <summary>
        /// Here Auto is 2. To FanControlModeConvertor, a raw 2 means PWM, so do not cast raw values
        /// directly to this enum.
        /// </summary>
        Voltage = 0x0,

        PWM = 0x1,

        Auto = 0x2,

        // Control modes the environment-control library (045) gives fan headers in its placement tables and regulators;

        // each name has its own value (BIOS modes convert to Voltage/PWM through FanControlModeConvertor).
        Advanced = 0x3,
        AuotCurve = 0x4,
        AutomaticPWM = 0x5,
        CpuFanSpeedControl = 0x6,
        DigitalFanSpeedController = 0x7,
        Duty = 0x8,
        FAN_SPEED_CONTROL_MANUAL = 0x9,
        FanSpeedControlMode = 0xA,
        FixedSpeedMode = 0xB,
        FullSpeed = 0xC,
        HardwareMode = 0xD,
        Manual = 0xE,
        ManualControl = 0xF,
        ManualControlProgram = 0x10,
        ManualDutyCycle = 0x11,
        ManualMode = 0x12,
        ManualRPM = 0x13,
        Manual_Control = 0x14,
        None = 0x15,
        Off = 0x16,
        SmartAutoMode = 0x17,
        SmartFan4 = 0x18,
        SmartFanMode = 0x19,
        SmartGuardianMode = 0x1A,
        SmartOperating = 0x1B,
        Smart_Fan = 0x1C,
        SystemFanSmartGuardianMode = 0x1D,
        TargetDuty = 0x1E,
        Thermal_Cruise = 0x1F,
        Unkwon = 0x20,
        automaticMode1 = 0x21,
        manualMode = 0x22
    }

    /// <summary>
    /// Fan temperature input
    /// </summary>
    public enum FanTemperatureInput
    {
        Unknown = 0x00,
        SYSTEM = 0x01,
        CPU = 0x02,
        PCH = 0x03,
        SYSTEM2 = 0x04,
        SYSTEM3 = 0x05,
        SYSTEM4 = 0x06,
        SYSTEM5 = 0x07,
        SYSTEM6 = 0x08,

        // Temperature sources the environment-control library (045) names; each name has its own value.
        BBTsi_Temp = 0x9,
        Disable = 0xA,
        LocalTemperature = 0xB,
        MemoryTemperature = 0xC,
        OptSystin = 0xD,
        RemoteTemperature1 = 0xE,
        RemoteTemperature2 = 0xF,
        TemperatureDiode1 = 0x10,
        TemperatureDiode2 = 0x11,
        TemperatureDiode3 = 0x12,
        TemperatureSensor1Input = 0x13,
        TemperatureSensor2Input = 0x14,
        TemperatureSensor3Input = 0x15,
        Thermistor = 0x16,
        Tsi0_Temp = 0x17,
        Unsupport = 0x18
    }

    /// <summary>
    ///Fan config mode
    /// </summary>
    public enum FanConfigMode
    {
        /// <summary>
        /// AutoFanStopConfig.Mode stores these values as a plain int.
        /// </summary>
        Unknown = 0,

        SmartFanMode = 1,

        RpmFixedMode = 2,

        LiquidMode = 3,

        // Tachometer mode
        TachometerMode = 4,

        // StepStepMode
        StairStepMode = 5,

        TachometerClosedLoopMode = 6,
        // Modes of the newer (SIV) profiles: a user-drawn curve, a customized preset, the silent
        // preset and system protection.
        ManualMode = 7,
        CustomMode = 8,
        SilentMode = 9,
        SystemProtection = 10,

        // Curve modes the environment-control library (045) sets on a read-back configuration.
        AutomaticFanControlA = 0xB,
        SpeedDifferentialDualSection = 0xC
    }

     /// <summary>
     /// Fan operate modes
     /// </summary>
    public enum FanOperateModes
    {
        /// <summary>
        /// Each named mode is a single bit (1, 2, 4, 8, 16), although the enum has no Flags
        /// attribute.
        /// </summary>
        Unknown = 0x00,

        UserCustom = 0x01,
        Silent = 0x02,
        Standard = 0x04,
        Performance = 0x08,
        FullSpeed = 0x10
    }



    #endregion
}
