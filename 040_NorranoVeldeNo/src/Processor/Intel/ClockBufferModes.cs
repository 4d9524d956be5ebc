namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// The Haswell base clock manager's clock buffer mode before it is read: not_exist leaves
    /// TranslateClockSetting in its unscaled default branch.
    /// </summary>
    internal enum ClockBufferModes
    {
        not_exist = -1,
    }

    /// <summary>
    /// The PCIe/DMI clock buffer modes RetrieveClockBufferMode reports (0 loose, 1 base clock
    /// dramatically decrease (divide by 1.33), 2 dramatically increase (divide by 0.80)), the values
    /// the ICC proxy managers name GB_CLOCKBUFFER_0..2. Integer constants, as ClockBufferMode is an int.
    /// </summary>
    internal static class ClockBufferModeStatusReference_HaswellDtoS
    {
        public const int ModeDecreaseBaseClock = 0;
        public const int ModeDramaticallyDecreaseBaseClock = 1;
        public const int ModeDramaticallyIncreaseBaseClock = 2;
    }
}
