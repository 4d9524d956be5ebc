namespace Norrano.ComputerSystemHardware.Processor.Amd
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
        Carrizo = 6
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
        FM2Plus = 4
    }
}
