namespace Norrano.Processor.Intel
{
    /// <summary>
    /// Values are contiguous from zero. The aliases at the end add names without values, so a
    /// range check by name count no longer holds.
    /// </summary>
    public enum IntelCodeNames
    {
        Unknown = 0,
        Silvermont = 1,
        SandyBridge = 2,
        IvyBridge = 3,
        SandyBridgeE = 4,
        IvyBridgeE = 5,
        Haswell = 6,
        Broadwell = 7,
        /// <summary>
        /// ToCodeName(String) also accepts the text "Haswell-E/EP" for this member.
        /// </summary>
        HaswellE = 8, // maps to Haswell-E/EP 
        BroadwellE = 9,
        Skylake = 10,
        SkylakeX = 11,
        KabyLake = 12,
        KabylakeX = 13,
        CoffeeLake = 14,
        CometLake = 15,
        RocketLake = 16,
        Alderlake = 17,
        Raptorlake = 18,
        Arrowlake = 19,
        Novalake = 20,
        // Other spellings the callers use for the same members.
        None = Unknown,
        Unknow = Unknown,
        UNKNOWN = Unknown,
        Sandybridge = SandyBridge,
        Kabylake = KabyLake,
        Coffeelake = CoffeeLake,
        Cometlake = CometLake,
        Rocketlake = RocketLake
    }


}
