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
        Vermer_Threadripper2 = 17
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
        AM4_Type2_B350 = 10
    }
}
