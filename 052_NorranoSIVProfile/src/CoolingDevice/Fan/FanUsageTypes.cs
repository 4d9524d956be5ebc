namespace Norrano.SIV.Profile.CoolingDevice.Fan
{
    /// <summary>Specifies the types of fan usage.</summary>
    public enum FanUsageTypes
    {
        /// <summary>Unknown.</summary>
        Unknown = 0,
        /// <summary>
        /// CPU fan.
        /// </summary>
        CPU = 1,
        /// <summary>
        /// System fan.
        /// </summary>
        System = 2,
        /// <summary>
        /// VRM fan.
        /// </summary>
        VRM = 4,
        IO = 8,
    }
}
