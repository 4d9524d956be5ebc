namespace Norrano.VeldeNo.Common.Overclock.QuickBoost
{
    /// <summary>
    /// Contract for switching boost levels. ProfileDirectory is the only member callers can set.
    /// </summary>
    public interface IQuickBoostControl
    {
        string ProfileDirectory
        {
            get;
            set;
        }
        bool IsSupported
        {
            get;
        }
        bool IsTurboModeSupported
        {
            get;
        }
        /// <summary>
        /// Get Current Quick Boost Indicator. (Current QowerSmart Indicator)
        /// </summary>
        QuickBoostLevels CurrentLevel
        {
            get;
        }
        /// <summary>
        /// Gets the current CPU flex ratio.
        /// </summary>
        uint FlexRatio
        {
            get;
        }


        /// <summary>
        /// Load Appropriate Profile to set CPU speed.
        /// </summary>
        /// <param name="newLevel">PowerSmart level to set</param>
        void SetLevel(QuickBoostLevels newLevel);

        /// <summary>
        /// Get original CPU Frequency. (not Maximum CPU frequency depends on CPU Multiplier.)
        /// </summary>
        /// <param name="pFrequency">CPU Original frequency.</param>
        void GetOriginalCpuFrequency(out float pFrequency);

        // <summary>
        /// Get Estimated CPU Frequency of Smart Profile.
        /// </summary>
        /// <param name="pFrequency">CPU Frequency depends on Profile.</param>
        void GetCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency);

        /// <summary>
        /// Load Appropriate Profile to set CPU speed. Use Real-Time mode to send command with "BIOS + Intel-Turbo".
        ///  -Turbo: Use Intel Turbo Acceleration
        /// </summary>
        /// <param name="newLevel">PowerSmart level to set</param>
        void SetLevel_RealTime( QuickBoostLevels newLevel);
       
    }

    /// <summary>
    /// LevelChanged carries the level after the change (QuickBoostLevelChangedEventArgs.NewLevel).
    /// </summary>
    public interface IQuickBoostControlEventHandler
    {
        event QuickBoostLevelChangedEventHandler LevelChanged;
    }

    public delegate void QuickBoostLevelChangedEventHandler(object sender, QuickBoostLevelChangedEventArgs e);

    /// <summary>
    /// Unknow is 0, the enum's default value, so an unset level reads as Unknow. PowerSaving is 1
    /// and Three is 5. Undefined, PerformanceMode and TurboMode are the names the button service
    /// uses for the same places (unset, first and second boost level).
    /// </summary>
    public enum QuickBoostLevels
    {
        Unknow = 0,
        PowerSaving,
        Default,
        One,
        Two,
        Three,
        Undefined = Unknow,
        PerformanceMode = One,
        TurboMode = Two,
        // The levels of the older Intel presets that 040's overclock regulators read back from the registry.
        Normal = Default,
        Turbo35 = 6,
        Turbo40 = 7,
        Turbo45 = 8,
        Xtreme = 9,
        XtremeSubRatio = 10,
        XtremeLowerRatio = 11,
    }
}
