namespace Norrano.Processor.Amd
{
    /// <summary>
    /// Code-name lookup for AMD parts, numbered from zero with Unknown as the default.
    /// </summary>
    public enum AmdCodeNames
    {
        Unknown = 0,
        Deneb = 1,
        Zambezi = 2,
        Trinity = 3,
        Richland = 4,
        Kaveri = 5,
        Carrizo = 6,
        BristolRidge = 7,
        SummitRidge = 8,
        PinnacleRidge = 9,
        RavenRidge = 10,
        Picasso = 11,
        Matisse = 12,
        Renoir = 13,
        Vermeer = 14,
        Raphael = 15,
        // Threadripper parts on the X300 and X399 board series (046 AmdMotherboardGroupParser).
        Vermer_Threadripper = 16,
        Vermer_Threadripper2 = 17,
        Cezanne = 18,
        Rembrandt = 19,
        StormPeak = 20,
        Genoa = 21,
        GraniteRidge = 22,
        // Names 055 lists beside Raphael, SummitRidge, PinnacleRidge, RavenRidge and GraniteRidge
        // (other AM5 parts, other steppings); no parser rule gives them.
        Raphael_2 = 23,
        Raphael_3 = 24,
        AM4_R0_Summit_Ridge_ZP_B0 = 25,
        AM4_C0_Pinnacle_Ridge_PiR_B0 = 26,
        AM4_R2_Raven_Ridge_RV_A0 = 27,
        AM5_P5_Granite_Ridge_B1 = 28,
        // Names 045's memory-ratio readers list (HardwareMonitor, SystemInfoControl); no parser
        // rule gives them.
        Stoney = 29,
        Kabini = 30,
        Audi = 31,
        Naples = 32,
        Milan = 33,
        GenoaX = 34,
        PictureRock = 35,
        Phoenix = 36,
        Dragon_Range = 37,
        Pink_Sardine = 38,
        Hawk_Point = 39,
        StrixPoint = 40,
        // Short names 013's USB voltage regulator lists for the AM4 and AM4-Type2 series; nothing
        // tells which processors they stand for, so no parser rule gives them.
        MC = 41,
        PiC = 42,
        RnD = 43,
        PnR = 44,
        CmB = 45,
        MwN = 46,
        // Names 040's OverclockAdvancedControl picks ratio managers by; no parser rule gives them.
        RavenRidge2 = 47,
        MatisseGoldenPin = 48,
        MatisseViaPcie = 49,
        VauxhallPfR = 50,
        // Other spellings the callers use for the same members; a stepping name stands for its
        // code name (the parser tells code names by family and model).
        Unknow = Unknown,
        Summit_Ridge = SummitRidge,
        Pinnacle_Ridge = PinnacleRidge,
        Raven_Ridge_2 = RavenRidge,
        Picasso_2 = Picasso,
        Cezanne_2 = Cezanne,
        Threadripper = Vermer_Threadripper,
        Threadripper_2 = Vermer_Threadripper2,
        Threadripper_3 = StormPeak,
        AM4_R1_Summit_Ridge_ZP_B1 = SummitRidge,
        AM4_C2_Pinnacle_Ridge_PiR_B2 = PinnacleRidge,
        AM4_R3_Raven_Ridge_RV_B0 = RavenRidge,
        AM4_P2_Picasso_PCO_R1_B2 = Picasso,
        AM4_A1_Matisse = Matisse,
        TR4_P1_Colfax_CFX_A0 = Vermer_Threadripper,
        TRX4_Castle_Peak = Vermer_Threadripper2,
        AM5_P3_Granite_Ridge_B0 = GraniteRidge,
        AM5_O1_Storm_Peak = StormPeak,
        AM5_SP5_Genoa = Genoa,
        ThreadRipper = Vermer_Threadripper,
        Granite_Ridge = GraniteRidge,
        // Van Gogh, the last code name of 040's QuickBoostControl real-time range (RAVENRIDGE to
        // VANGOGH); no parser rule gives it.
        VanGogh = 51,
        // The upper-case spellings 040's QuickBoostControl uses.
        UNKNOWN = Unknown,
        KAVERI = Kaveri,
        KABINI = Kabini,
        RAVENRIDGE = RavenRidge,
        MATISSE = Matisse,
        RENOIR = Renoir,
        VERMEER = Vermeer,
        CEZANNE = Cezanne,
        VANGOGH = VanGogh
    }

    /// <summary>
    /// Socket lookup for AMD parts; Unknown stays zero.
    /// </summary>
    public enum AmdSocketTypes
    {
        Unknown = 0,
        AM3 = 1,
        AM3Plus = 2,
        FM2 = 3,
        FM2Plus = 4,
        AM4 = 5,
        AM5 = 6,
        // The Threadripper sockets of the X300 and X399 board series, the enthusiast AM4 socket and the
        // AM4 B350 variant that 046/052 tell apart (SensorWarningRangeArchivist, AmdMotherboardGroupParser).
        Socket_TRX4 = 7,
        Socket_sTRX4 = 8,
        EnthusiastAM4 = 9,
        AM4_Type2_B350 = 10,
        // The older desktop and the first Threadripper sockets (027); no parser rule gives them.
        Am2Plus = 11,
        TR4 = 12,
        // Sockets 040's OverclockAdvancedControl picks managers by; no parser rule gives them.
        SocketFM1 = 13,
        SocketAM4Native = 14,
        SocketSTRX50 = 15,
        // The spellings 040's QuickBoostControl uses: AM4_TYPE_2 picks the AM4 Type 2 presets.
        UNKNOWN = Unknown,
        AM4_TYPE_2 = AM4_Type2_B350
    }
}
