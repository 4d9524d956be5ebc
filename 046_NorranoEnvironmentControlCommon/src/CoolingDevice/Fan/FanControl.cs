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
        Optional1 = 0x07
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

        Auto = 0x2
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
        SYSTEM6 = 0x08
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
        SystemProtection = 10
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
        FullSpeed = 0x10,
    }



    #endregion
}
