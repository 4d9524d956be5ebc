namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Hardware monitor supported Fan control speed mode.
    /// </summary>
    public enum FanSpeedControlModes
    {
        /// <summary> Specify Voltage as fan speed control mode. </summary>
        Voltage = 0,

        /// <summary> Specify PWM as fan speed control mode. </summary>
        PWM = 1
    }

    /// <summary>
    /// Hardware monitor supported Temperature input.
    /// </summary>
    public enum FanTemperatureInput
    {
        /// <summary> No available temperature input </summary>
        Unknown = 0,

        /// <summary> Specify system as finding source of managing temperature input </summary>
        SYSTEM = 1,

        /// <summary> Specify CPU as finding source of managing temperature input </summary>
        CPU = 2,

        /// <summary> Specify PCH as finding source of managing temperature input </summary>
        PCH = 3,

        /// <summary> Specify System2 as finding source of managing temperature input </summary>
        SYSTEM2 = 4
    }

    /// <summary>
    /// Hardware monitor supported Fan configurations mode.
    /// </summary>
    public enum FanConfigMode
    { 
        /// <summary>
        /// Specify Fan updates it's speed of control by Smart fan mode.
        /// </summary>
        /// <remarks>
        /// Emulate rotation speed electrical control.
        /// </remarks>
        SmartFanMode = 0,

        /// <summary>
        /// Specify Fan stably rotates at entered value of control.
        /// </summary>
        RpmFixedMode = 1
    }

    /// <summary>
    /// Define bit shift of OFF On Mode in growl byte.
    /// </summary>
    public enum FanControlOutputModeSelection
    { 
        /// <summary>
        /// Fan control work on OFF/On Mode
        /// </summary>
        OnOffMode = 0,
        /// <summary>
        /// Fan control work on Smart Guardian Mode
        /// </summary>
        SmartGuardianMode = 1
    }
}
