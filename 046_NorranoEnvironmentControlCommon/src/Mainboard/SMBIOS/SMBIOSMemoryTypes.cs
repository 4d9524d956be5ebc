namespace Norrano.EnvironmentControl.Common.Mainboard.SMBIOS
{
    /// <summary>
    /// Definition for different types of SMBIOS memory type.
    /// </summary>
    public enum SMBIOSMemoryTypes
    {
        /// <summary>
        /// The memory type is Other.
        /// </summary>
        Other = 1,
        /// <summary>
        /// The memory type is Unknown.
        /// </summary>
        Unknown = 2,
        /// <summary>
        /// The memory type is DDR.
        /// </summary>
        DDR = 18,
        /// <summary>
        /// The memory type is DDR2.
        /// </summary>
        DDR2 = 19,
        /// <summary>
        /// Values are explicit and non-contiguous because they must equal the raw memory type codes
        /// SMBIOS reports. A new type needs its exact code, not the next integer.
        /// </summary>
        DDR4 = 26, //[EC8.0.3][A296] Support SMBIOS 
        LPDDR4 = 30,
        /// <summary>
        /// The gaps between 26, 30, 34 and 35 are codes of other memory types that this enum does
        /// not list. A raw value in a gap converts to an unnamed enum value and matches no member.
        /// </summary>
        DDR5 = 34,
        LPDDR5 = 35
    }//End of enum SMBIOSMemoryType
}
