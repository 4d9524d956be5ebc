namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// Values are contiguous from zero, which ToCodeName(UInt32) relies on to range-check by name
    /// count.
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
        Skylake = 10
    }
    /// <summary>
    /// Keep these contiguous from zero; ToSocket(UInt32) range-checks by counting names.
    /// </summary>
    public enum IntelSocketTypes
    {
        Unknown = 0,
        LGA2011 = 1,       // LGA 2011-0    match "LGA2011"
        LGA2011_3 = 2,      // LGA 2011-3   match "LGA2011_3"
        LGA1155 = 3,       // LGA 1155      match "LGA1155"
        LGA1150 = 4,       // LGA 1150      match "LGA1150"
        LGA1151 = 5,       // LGA 1151      match "LGA1151"
    };


}
