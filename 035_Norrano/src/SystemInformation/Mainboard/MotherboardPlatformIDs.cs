namespace Norrano.SystemInformation.Mainboard
{
    /// <summary>
    /// The board platform MotherboardGroupConverter reads from a group number. An Intel board's
    /// value is the platform digit of its group number (hexadecimal digits PSFFTTVV, P), an AMD
    /// board's 0x10000 plus that digit (so 65542 is an AMD platform 6 board). Unknown (0) is a
    /// board not identified. The server and workstation platforms below have no group-number digit
    /// known here, so the converter never gives them.
    /// </summary>
    public enum MotherboardPlatformIDs
    {
        Unknown = 0,
        Any = Unknown,

        // Intel server platforms, in order.
        Platform1_Brickland = 0x101,
        Platform3_Purley = 0x103,
        Platform4_GrandHills = 0x104,

        // AMD: 0x10000 + the platform digit (the AmdMotherboardPlatformSeries of 046).
        AMD_TR4 = 0x10002,
        B450 = 0x10003,
        X570 = 0x10004,
        AMD_TRX40 = 0x10005,
        B550 = 0x10006,
        A520 = 0x10007,
        AM4_X570 = X570,
        X570Series = X570,
        TRX40Series = AMD_TRX40,
        B550Series = B550,

        // AMD workstation platforms and board lines, in order.
        AMD_STR4 = 0x10101,
        AMD_PRO = 0x10102,
        ZPlatform = 0x10103,
        Roquat_PRO_NVIDIA_AMD = 0x10104,
    }
}
