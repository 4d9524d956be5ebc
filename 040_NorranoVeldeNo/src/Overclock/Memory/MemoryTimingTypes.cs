namespace Norrano.VeldeNo.Overclock.Memory
{
    /// <summary>
    /// The group of timings a PhysicalMemoryTweak reads or writes. PhysicalMemoryTweak and
    /// PhysicalMemoryTweakSkylake switch over these six groups.
    /// </summary>
    internal enum MemoryTimingTypes
    {
        Primary,
        Secondary,
        Tertiary,
        Quaternary,
        Quinary,
        Senary,
    }
}
