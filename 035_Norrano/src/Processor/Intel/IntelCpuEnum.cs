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
        // Finer names callers list beside the coarser ones. ToCodeName gives the Tiger Lake ones;
        // it keeps giving CoffeeLake and Raptorlake for the refreshes (same family and model; most
        // callers switch on the coarser member only).
        CoffeeLakeRefresh = 21,
        RaptorlakeRefresh = 22,
        TigerLake = 23,
        TigerLakeH = 24,
        // The first Core generations (027 lists them beside Sandy Bridge); no parser rule gives them.
        Nehalem = 25,
        Westmere = 26,
        // The Core 2 parts 040's VoltageGeneralManagement tells apart; no parser rule gives them.
        Conroe = 27,
        Allendale = 28,
        Wolfdale = 29,
        Kentsfield = 30,
        Yorkfield = 31,
        // Other spellings the callers use for the same members.
        None = Unknown,
        Unknow = Unknown,
        UNKNOWN = Unknown,
        Sandybridge = SandyBridge,
        Kabylake = KabyLake,
        Coffeelake = CoffeeLake,
        Cometlake = CometLake,
        Rocketlake = RocketLake,
        CoffeeLake_S = CoffeeLake,
        CoffeeLake_R = CoffeeLakeRefresh,
        CoffeeLake_Plus_Refresh = CoffeeLakeRefresh,
        CometLake_S = CometLake,
        RocketLake_S = RocketLake,
        Alder_Lake_S = Alderlake,
        AlderLake = Alderlake,
        Raptor_Lake_S = Raptorlake,
        RaptorLake = Raptorlake,
        Raptor_Lake_S_Refresh = RaptorlakeRefresh,
        RaptorLake_Refresh = RaptorlakeRefresh,
        ArrowLake = Arrowlake,
        Tiger_Lake = TigerLake,
        Tiger_Lake_H45_H35 = TigerLakeH,
        SkyLake_X = SkylakeX,
        // 055 (FaultProtectionRegulator) gives it the X299 layout, as SkyLake_X elsewhere: the
        // Skylake server core (Skylake-SP/X), not the desktop Skylake-S.
        SkyLake_S = SkylakeX,
        // The upper-case and other spellings 040's QuickBoost presets and the overclock template
        // use. BROADWELL picks the Broadwell-E presets and falls in QuickBoostControl's real-time
        // range starting at HASWELLE, so it stands for BroadwellE; BARTELEMO is the code name after
        // ARROWLAKE that gets the Nova Lake ratio manager.
        IS_Unknown = Unknown,
        SANDYBRIDGE = SandyBridge,
        IVYBRIDGE = IvyBridge,
        Ivybridge = IvyBridge,
        SANDYBRIDGE_E = SandyBridgeE,
        IVYBRIDGE_E = IvyBridgeE,
        IvyBridge_E = IvyBridgeE,
        HASWELL = Haswell,
        HASWELLE = HaswellE,
        Haswell_E = HaswellE,
        BROADWELL = BroadwellE,
        Broadwell_E = BroadwellE,
        Broadwell_H_CPU = Broadwell,
        SKYLAKE = Skylake,
        SKYLAKE_X = SkylakeX,
        Skylake_X = SkylakeX,
        KABYLAKE = KabyLake,
        Kaby_Lake = KabyLake,
        KABYLAKE_X = KabylakeX,
        Kabylake_X = KabylakeX,
        Kaby_Lake_X = KabylakeX,
        COFFEELAKE = CoffeeLake,
        COMETLAKE = CometLake,
        ROCKETLAKE = RocketLake,
        ALDERLAKE = Alderlake,
        RAPTORLAKE = Raptorlake,
        ARROWLAKE = Arrowlake,
        BARTELEMO = Novalake
    }


}
