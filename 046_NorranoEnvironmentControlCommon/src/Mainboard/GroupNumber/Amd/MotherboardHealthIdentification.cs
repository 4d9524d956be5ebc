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
        MHID_B006 = 45062
    }//End of enum MotherboardHealthIdentification
}
