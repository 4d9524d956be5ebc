namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Values are the board IDs written as hex, so members may appear in any order, as the E range
    /// does.
    /// </summary>
    public enum MotherboardHealthIdentification
    {
        MHID_Unknown = 0,

        // X79
        MHID_A001 = 0xA001,
        /// <summary>
        /// IDs are grouped by their high nibble per board family.
        /// </summary>
        MHID_A002 = 0xA002,
        MHID_A003 = 0xA003,

        // LGA2011--Z87
        MHID_B001 = 0xB001,
        MHID_B002 = 0xB002,
        MHID_B003 = 0xB003,       // Intel ZH87

        // LGA1150
        MHID_C001 = 0xC001,
        MHID_C002 = 0xC002,
        MHID_C003 = 0xC003,

        // LGA1155, X79 Extreme.
        MHID_D001 = 0xD001,

        // LGA1150ES
        MHID_E001 = 0xE001,
        MHID_E002 = 0xE002,
        MHID_E003 = 0xE003,
        MHID_E004 = 0xE004,
        MHID_E005 = 0xE005,
        MHID_E006 = 0xE006,
        MHID_E007 = 0xE007,
        MHID_E009 = 0xE009,
        MHID_E00C = 0xE00C,
        MHID_E008 = 0xE008,
        MHID_E00A = 0xE00A,
        MHID_E00B = 0xE00B,

        // FM1--Z75,FM2--Z75,AM3+--Z77
        // Q:Z75 Home & Office, Z75
        // Z:Z75 Main Series
        // F:Z75/Z77
        MHID_F001 = 0xF001,
    }

    /// <summary>
    /// This ID space overlaps the Intel one, e.g. 0xB001 here and MHID_B001 there, so the enum type
    /// must travel with the value.
    /// </summary>
    public enum AmdMotherboardHealthIdentification
    {
        MHID_Unknown = 0,

        // FM1--Z75,FM2--Z75,AM3+--Z77
        // M:Kiterng
        // F:Comet
        MHID_B001 = 0xb001,

        // T:Hudson
        MHID_B002 = 0xb002,

        // U:Hudson & Kiterng
        MHID_B003 = 0xb003,

        // V:Hudson & Comet
        MHID_B004 = 0xb004
    }
}
