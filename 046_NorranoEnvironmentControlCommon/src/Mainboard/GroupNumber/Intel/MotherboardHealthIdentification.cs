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
        MHID_F001 = 61441
    }//End of enum MotherboardHealthIdentification
}
