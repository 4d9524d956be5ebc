namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd
{
    /// <summary>
    /// Definition for different motherboard health identification.
    /// </summary>
    public enum AmdMotherboardHealthIdentification
    {
        /// <summary>
        /// Unknow motherboard health identification.
        /// </summary>
        MHID_Unknown = 0,
        /// <summary>
        /// Motherboard health identification of B001.
        /// </summary>
        MHID_B001 = 45057,
        /// <summary>
        /// Motherboard health identification of B003.
        /// </summary>
        MHID_B003 = 45059,
        /// <summary>
        /// Members here are not in numeric order. Each value is the hexadecimal name in decimal,
        /// for example 0xB002 = 45056 + 2 = 45058, so only the value matters.
        /// </summary>
        MHID_B002 = 45058,
        /// <summary>
        /// B004, B005 and B006 continue the same rule: 45056 + 4, + 5 and + 6.
        /// </summary>
        MHID_B004 = 45060,
        MHID_B005 = 45061,
        MHID_B006 = 45062,

        // Spellings of the unknown health identification that the environment-control library (045) uses.
        None = MHID_Unknown,

        // Health identifications 045 names with their number in the name.
        B000 = 0xB000,
        B001 = 0xB001,
        B002 = 0xB002,
        B003 = 0xB003,
        B004 = 0xB004,
        B005 = 0xB005,

        // Board names 045 tests for that have no health identification of their own:
        // numbered above 16 bits, where no BIOS health identification lies, so that none of them matches a board.
        AM4_TypeA1 = 0x10000,
        AM4_TypeA2 = 0x10001,
        AM4_TypeB1 = 0x10002,
        AM4_TypeB2 = 0x10003,
        AM4_TypeC1 = 0x10004,
        AM4_TypeD1 = 0x10005,
        B001_001 = 0x10006,
        B001_002 = 0x10007,
        B001_009 = 0x10008,
        B002_003 = 0x10009,
        B005_001 = 0x1000A,
        B005_002 = 0x1000B
    }//End of enum MotherboardHealthIdentification
}
