namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan
{
    /// <summary>
    /// The numeric values follow the hardware mode bit.
    /// </summary>
    public enum FanControlOutputModeSelection
    {
        /// <summary>
        /// On/Off Mode. (Full Speed)
        /// </summary>
        OnOffMode = 0,
        SmartGuardianMode = 1,

        /// <summary>
        /// Not read yet (045's regulators start from it before they read the selection).
        /// </summary>
        Unknown = -1,

        // 045's spellings of the mode bit (register 0x13 bits 0-2): set = SmartGuardian, the PWM
        // output; clear = on/off.
        BitIsOne = SmartGuardianMode,
        SmartFanMode = SmartGuardianMode,
        Pwm = SmartGuardianMode,
        PwmMode = SmartGuardianMode,
        StepMotor = SmartGuardianMode,
        BitIsZero = OnOffMode,
        Normal = OnOffMode,
        Dc = OnOffMode,
        DcMotor = OnOffMode
    }

    public enum FanControlPWMModeOperationSelection
    {
        Software = 0,
        Automatic = 1
    }

    public enum FanExtraVectorZoneTypes
    {
        Unknown = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        F = 6,
        G = 7,
        H = 8,
        I = 9
    }
}
