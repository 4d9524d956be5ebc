namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile
{
    using System;

    /// <summary>
    /// Represents flags defining configurations for eXtreme Memory Profile.
    /// </summary>
    [Flags]
    public enum ExtremeMemoryProfileOptions
    {
        /// <summary>
        /// Bit 0x1000 lies outside the profile bits 0x01 to 0x80, so it can be tested apart from
        /// them.
        /// </summary>
        Unknown = 0x1000,

        None = 0x0000,

        XMP1 = 1 << 0x00,

        XMP2 = 1 << 0x01,

        XMP3 = 1 << 0x02,

        XMP4 = 1 << 0x03,

        XMP5 = 1 << 0x04,

        XMP6 = 1 << 0x05,

        XMP7 = 1 << 0x06,

        XMP8 = 1 << 0x07,
    }
}
