namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel
{
    /// <summary>
    /// Definition for different motherboard health identification.
    /// </summary>
    public enum MotherboardHealthIdentification
    {
        /// <summary>
        /// Unknow motherboard health identification.
        /// </summary>
        MHID_Unknown = 0,
        /// <summary>
        /// Motherboard health identification of A001.
        /// </summary>
        MHID_A001 = 40961,
        /// <summary>
        /// Motherboard health identification of A002.
        /// </summary>
        MHID_A002 = 40962,
        /// <summary>
        /// Motherboard health identification of B001.
        /// </summary>
        MHID_B001 = 45057,
        /// <summary>
        /// Motherboard health identification of B002.
        /// </summary>
        MHID_B002 = 45058,
        /// <summary>
        /// Motherboard health identification of B003.
        /// </summary>
        MHID_B003 = 45059,
        /// <summary>
        /// Motherboard health identification of C001.
        /// </summary>
        MHID_C001 = 49153,
        /// <summary>
        /// Motherboard health identification of C002.
        /// </summary>
        MHID_C002 = 49154,
        /// <summary>
        /// Motherboard health identification of C003.
        /// </summary>
        MHID_C003 = 49155,
        /// <summary>
        /// Motherboard health identification of D001.
        /// </summary>
        MHID_D001 = 53249,
        /// <summary>
        /// Motherboard health identification of A003.
        /// </summary>
        MHID_A003 = 40963,
        /// <summary>
        /// Motherboard health identification of A004.
        /// </summary>
        MHID_A004 = 40964,
        /// <summary>
        /// Motherboard health identification of A005.
        /// </summary>
        MHID_A005 = 40965,
        /// <summary>
        /// Motherboard health identification of E001.
        /// </summary>
        MHID_E001 = 57345,
        /// <summary>
        /// Motherboard health identification of E002.
        /// </summary>
        MHID_E002 = 57346,
        /// <summary>
        /// Motherboard health identification of E003.
        /// </summary>
        MHID_E003 = 57347,
        /// <summary>
        /// Motherboard health identification of E004.
        /// </summary>
        MHID_E004 = 57348,
        /// <summary>
        /// Motherboard health identification of E005.
        /// </summary>
        MHID_E005 = 57349,
        /// <summary>
        /// Motherboard health identification of E006.
        /// </summary>
        MHID_E006 = 57350,
        /// <summary>
        /// Motherboard health identification of E007.
        /// </summary>
        MHID_E007 = 57351,
        /// <summary>
        /// Motherboard health identification of E008.
        /// </summary>
        MHID_E008 = 57352,
        /// <summary>
        /// Motherboard health identification of E009.
        /// </summary>
        MHID_E009 = 57353,
        /// <summary>
        /// Motherboard health identification of E00A.
        /// </summary>
        MHID_E00A = 57354,
        /// <summary>
        /// Motherboard health identification of E00B.
        /// </summary>
        MHID_E00B = 57355,
        /// <summary>
        /// Motherboard health identification of E00C.
        /// </summary>
        MHID_E00C = 57356,
        /// <summary>
        /// Motherboard health identification of E00D.
        /// </summary>
        MHID_E00D = 57357,

        /// <summary>
        /// The value is the decimal form of the hexadecimal name, for example 0xE107 = 57344 + 263
        /// = 57607. The same holds for E10B: 57344 + 267 = 57611.
        /// </summary>
        MHID_E107 = 57607,
        /// <summary>
        /// This member has no summary block, but it follows the same name-to-value rule as its
        /// neighbors.
        /// </summary>
        MHID_E10B = 57611,

        /// <summary>
        /// Motherboard health identification of F001.
        /// </summary>
        MHID_F001 = 61441,

        // Spellings of the unknown health identification that the environment-control library (045) uses.
        DEFAULT = MHID_Unknown,
        NoDefinition = MHID_Unknown,
        NoSupport = MHID_Unknown,
        None = MHID_Unknown,
        Reserved = MHID_Unknown,

        // Health identifications 045 names with their number in the name.
        MHID_A006 = 0xA006,
        MHID_A007 = 0xA007,
        MHID_E010 = 0xE010,
        MHID_E011 = 0xE011,
        MHID_E012 = 0xE012,
        MHID_E023 = 0xE023,
        MHID_E027 = 0xE027,

        // Board names 045 tests for that have no health identification of their own:
        // numbered above 16 bits, where no BIOS health identification lies, so that none of them matches a board.
        AForce_X399_XTREME_II = 0x10000,
        G1SniperB6 = 0x10002,
        G41MT_S2_Rev100 = 0x10004,
        G41MT_S2_rev21 = 0x10005,
        G41MT_S2q_Rev100 = 0x10006,
        G450MD3H_A00 = 0x10007,
        G450MD3H_A1x = 0x10008,
        HaswellE_TypeA = 0x10009,
        HaswellE_TypeB = 0x1000A,
        HaswellE_TypeC = 0x1000B,
        HaswellRefresh_TypeA = 0x1000C,
        HaswellRefresh_TypeB = 0x1000D,
        HaswellRefresh_TypeC = 0x1000E,
        HaswellRefresh_TypeD = 0x1000F,
        HaswellRefresh_TypeE = 0x10010,
        HaswellRefresh_TypeG = 0x10011,
        HaswellRefresh_TypeH = 0x10012,
        HaswellRefresh_TypeI = 0x10013,
        HaswellRefresh_TypeJ = 0x10014,
        InH570_DDR4_OLED_GACA = 0x10015,
        IntelB85 = 0x10016,
        IntelH61TwinBus45WithCastleIPInterface = 0x10017,
        IntelH61TwinBusWithCastleIPInterface = 0x10018,
        IntelH77FingerPrintWithITEFanEC = 0x10019,
        IntelH97 = 0x1001A,
        IntelZ77FingerPrintWithITEFan6EC = 0x1001B,
        IntelZ77NonFingerPrintWithITEFanEC = 0x1001C,
        IntelZ87 = 0x1001D,
        IntelZ97 = 0x1001E,
        M57TMC_AtomN450 = 0x1001F,
        M57TMC_AtomN455 = 0x10020,
        M57TMS_AtomN455 = 0x10021,
        M57TMW_AtomN455 = 0x10022,
        MaxaIII = 0x10023,
        Skylake_TypeA = 0x10024,
        Skylake_TypeB = 0x10025,
        Skylake_TypeC = 0x10026,
        Skylake_TypeD = 0x10027,
        Skylake_TypeE = 0x10028,
        Skylake_TypeG = 0x10029,
        Skylake_TypeH = 0x1002A,
        Skylake_TypeI = 0x1002B,
        Skylake_TypeK = 0x1002C,
        Skylake_TypeL = 0x1002D,
        Skylake_TypeM = 0x1002E,
        Skylake_TypeN = 0x1002F,
        Skylake_TypeQ = 0x10030,
        Skylake_TypeY = 0x10031,
        Skylake_TypeZZ = 0x10032
    }//End of enum MotherboardHealthIdentification
}
