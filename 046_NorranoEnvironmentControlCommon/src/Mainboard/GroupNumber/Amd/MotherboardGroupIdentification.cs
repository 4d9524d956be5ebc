namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd
{
    /// <summary>
    /// Definition for different motherboard group identification.
    /// </summary>
    public enum AmdMotherboardGroupIdentification : ulong
    {
        /// <summary>
        /// Unknow motherboard group identification.
        /// </summary>
        MGID_Unknown = 0,
        /// <summary>
        /// Motherboard group identification of 1008090B.
        /// </summary>
        MGID_1008090B = 0x1008090B,
        /// <summary>
        /// Motherboard group identification of 11050607.
        /// </summary>
        MGID_11050607 = 0x11050607,
        /// <summary>
        /// Motherboard group identification of 10050607.
        /// </summary>
        MGID_10050607 = 0x10050607,
        /// <summary>
        /// Motherboard group identification of 10040607.
        /// </summary>
        MGID_10040607 = 0x10040607,
        /// <summary>
        /// Motherboard group identification of 10030507.
        /// </summary>
        MGID_10030507 = 0x10030507,
        /// <summary>
        /// Motherboard group identification of 10020507.
        /// </summary>
        MGID_10020507 = 0x10020507,
        /// <summary>
        /// Motherboard group identification of 12020507.
        /// </summary>
        MGID_12020507 = 0x12020507,


        /// <summary>
        /// Motherboard group identification of 3008090B.
        /// </summary>
        MGID_3008090B = 0x3008090B,
        /// <summary>
        /// Motherboard group identification of 3108090B.
        /// </summary>
        MGID_3108090B = 0x3108090B,
        /// <summary>
        /// Motherboard group identification of 30080907.
        /// </summary>
        MGID_30080907 = 0x30080907,
        /// <summary>
        /// Motherboard group identification of 31050607.
        /// </summary>
        MGID_31050607 = 0x31050607,
        /// <summary>
        /// Motherboard group identification of 31040607.
        /// </summary>
        MGID_31040607 = 0x31040607,
        /// <summary>
        /// Motherboard group identification of 31030507.
        /// </summary>
        MGID_31030507 = 0x31030507,
        /// <summary>
        /// Motherboard group identification of 31020507.
        /// </summary>
        MGID_31020507 = 0x31020507,
        /// <summary>
        /// Motherboard group identification of 30050607.
        /// </summary>
        MGID_30050607 = 0x30050607,
        /// <summary>
        /// Motherboard group identification of 30040607.
        /// </summary>
        MGID_30040607 = 0x30040607,
        /// <summary>
        /// Motherboard group identification of 30030507.
        /// </summary>
        MGID_30030507 = 0x30030507,
        /// <summary>
        /// Motherboard group identification of 30020507.
        /// </summary>
        MGID_30020507 = 0x30020507,
        /// <summary>
        /// Motherboard group identification of 32050607.
        /// </summary>
        MGID_32050607 = 0x32050607,
        /// <summary>
        /// Motherboard group identification of 32040607.
        /// </summary>
        MGID_32040607 = 0x32040607,
        /// <summary>
        /// Motherboard group identification of 32030507.
        /// </summary>
        MGID_32030507 = 0x32030507,
        /// <summary>
        /// Motherboard group identification of 32020507.
        /// </summary>
        MGID_32020507 = 0x32020507,


        /// <summary>
        /// Motherboard group identification of 4308090B.
        /// </summary>
        MGID_4308090B = 0x4308090B,
        /// <summary>
        /// Motherboard group identification of 4208090B.
        /// </summary>
        MGID_4208090B = 0x4208090B,
        /// <summary>
        /// Motherboard group identification of 4108090B.
        /// </summary>
        MGID_4108090B = 0x4108090B,
        /// <summary>
        /// Motherboard group identification of 4008090B.
        /// </summary>
        MGID_4008090B = 0x4008090B,
        /// <summary>
        /// Motherboard group identification of 4008090A.
        /// </summary>
        MGID_4008090A = 0x4008090A,
        /// <summary>
        /// Motherboard group identification of 40050607.
        /// </summary>
        MGID_40050607 = 0x40050607,
        /// <summary>
        /// Motherboard group identification of 40030407.
        /// </summary>
        MGID_40030407 = 0x40030407,


        /// <summary>
        /// Motherboard group identification of 6108090B.
        /// </summary>
        MGID_6108090B = 0x6108090B,
        /// <summary>
        /// Motherboard group identification of 6008090B.
        /// </summary>
        MGID_6008090B = 0x6008090B,
        /// <summary>
        /// Motherboard group identification of 60060607.
        /// </summary>
        MGID_60060607 = 0x60060607,
        /// <summary>
        /// Motherboard group identification of 60060507.
        /// </summary>
        MGID_60060507 = 0x60060507,
        /// <summary>
        /// Motherboard group identification of 60050607.
        /// </summary>
        MGID_60050607 = 0x60050607,
        /// <summary>
        /// Motherboard group identification of 61050607.
        /// </summary>
        MGID_61050607 = 0x61050607,
        /// <summary>
        /// Motherboard group identification of 60030507.
        /// </summary>
        MGID_60030507 = 0x60030507,
        /// <summary>
        /// Motherboard group identification of 61030507.
        /// </summary>
        MGID_61030507 = 0x61030507,
        /// <summary>
        /// Motherboard group identification of 61040507.
        /// </summary>
        MGID_61040507 = 0x61040507,
        /// <summary>
        /// Motherboard group identification of 61020507.
        /// </summary>
        MGID_61020507 = 0x61020507,


        /// <summary>
        /// Motherboard group identification of 70050607.
        /// </summary>
        MGID_70050607 = 0x70050607,
        /// <summary>
        /// Motherboard group identification of 71050607.
        /// </summary>
        MGID_71050607 = 0x71050607,
        /// <summary>
        /// Motherboard group identification of 70030507.
        /// </summary>
        MGID_70030507 = 0x70030507,
        /// <summary>
        /// Motherboard group identification of 71030507.
        /// </summary>
        MGID_71030507 = 0x71030507,
        /// <summary>
        /// Motherboard group identification of 70020507.
        /// </summary>
        MGID_70020507 = 0x70020507,
        /// <summary>
        /// Motherboard group identification of 71020507.
        /// </summary>
        MGID_71020507 = 0x71020507,


        /// <summary>
        /// Motherboard group identification of 800A090A.
        /// </summary>
        MGID_800A090A = 0x800A090A,
        /// <summary>
        /// Motherboard group identification of 8008090A.
        /// </summary>
        MGID_8008090A = 0x8008090A,
        /// <summary>
        /// Motherboard group identification of 8108090A.
        /// </summary>
        MGID_8108090A = 0x8108090A,
        /// <summary>
        /// Motherboard group identification of 80060607.
        /// </summary>
        MGID_80060607 = 0x80060607,
        /// <summary>
        /// Motherboard group identification of 80030407.
        /// </summary>
        MGID_80030407 = 0x80030407,


        /// <summary>
        /// Motherboard group identification of 2008090D.
        /// </summary>
        MGID_2008090D = 0x2008090D,
        /// <summary>
        /// Motherboard group identification of 2108090D.
        /// </summary>
        MGID_2108090D = 0x2108090D,
        /// <summary>
        /// Motherboard group identification of 2208090D.
        /// </summary>
        MGID_2208090D = 0x2208090D,


        /// <summary>
        /// Motherboard group identification of 5008090B.
        /// </summary>
        MGID_5008090B = 0x5008090B,
        /// <summary>
        /// Motherboard group identification of 5108090B.
        /// </summary>
        MGID_5108090B = 0x5108090B,
        /// <summary>
        /// Motherboard group identification of 5208090B.
        /// </summary>
        MGID_5208090B = 0x5208090B,
        /// <summary>
        /// Motherboard group identification of 5308090A.
        /// </summary>
        MGID_5108090A = 0x5308090A,


        /// <summary>
        /// Motherboard group identification of 9A0A0908.
        /// </summary>
        MGID_9A0A0908 = 0x9A0A0908,
        /// <summary>
        /// Motherboard group identification of 9A0B0908.
        /// </summary>
        MGID_9A0B0908 = 0x9A0B0908,
        /// <summary>
        /// Motherboard group identification of 910A0909.
        /// </summary>
        MGID_910A0909 = 0x910A0909,
        /// <summary>
        /// Motherboard group identification of 900A0909.
        /// </summary>
        MGID_900A0909 = 0x900A0909,
        /// <summary>
        /// Motherboard group identification of 90090909.
        /// </summary>
        MGID_90090909 = 0x90090909,
        /// <summary>
        /// Motherboard group identification of 90080909.
        /// </summary>
        MGID_90080909 = 0x90080909,
        /// <summary>
        /// Motherboard group identification of 90060606.
        /// </summary>
        MGID_90060606 = 0x90060606,
        /// <summary>
        /// Motherboard group identification of 90060507.
        /// </summary>
        MGID_90060507 = 0x90060507,
        /// <summary>
        /// Motherboard group identification of 90050606.
        /// </summary>
        MGID_90050606 = 0x90050606,
        /// <summary>
        /// Motherboard group identification of 90050506.
        /// </summary>
        MGID_90050506 = 0x90050506,
        /// <summary>
        /// Motherboard group identification of 90040606.
        /// </summary>
        MGID_90040606 = 0x90040606,
        /// <summary>
        /// Motherboard group identification of 91040606.
        /// </summary>
        MGID_91040606 = 0x91040606,
        /// <summary>
        /// Motherboard group identification of 92040606.
        /// </summary>
        MGID_92040606 = 0x92040606,
        /// <summary>
        /// Motherboard group identification of 90030606.
        /// </summary>
        MGID_90030606 = 0x90030606,
        /// <summary>
        /// Motherboard group identification of 90040507.
        /// </summary>
        MGID_90040507 = 0x90040507,
        /// <summary>
        /// Motherboard group identification of 90030506.
        /// </summary>
        MGID_90030506 = 0x90030506,
        /// <summary>
        /// Motherboard group identification of 91030506.
        /// </summary>
        MGID_91030506 = 0x91030506,
        /// <summary>
        /// Motherboard group identification of 90030406.
        /// </summary>
        MGID_90030406 = 0x90030406,


        /// <summary>
        /// Motherboard group identification of A00C090A.
        /// </summary>
        MGID_A00C090A = 0xA00C090A,
        /// <summary>
        /// Motherboard group identification of A00C0908.
        /// </summary>
        MGID_A00C0908 = 0xA00C0908,
        /// <summary>
        /// Motherboard group identification of A10C0908.
        /// </summary>
        MGID_A10C0908 = 0xA10C0908,
        /// <summary>
        /// Motherboard group identification of A00B090A.
        /// </summary>
        MGID_A00B090A = 0xA00B090A,
        /// <summary>
        /// Motherboard group identification of A00A090A.
        /// </summary>
        MGID_A00A090A = 0xA00A090A,
        /// <summary>
        /// Motherboard group identification of A10A090A.
        /// </summary>
        MGID_A10A090A = 0xA10A090A,
        /// <summary>
        /// Motherboard group identification of A20A090A.
        /// </summary>
        MGID_A20A090A = 0xA20A090A,
        /// <summary>
        /// Motherboard group identification of A00A0908.
        /// </summary>
        MGID_A00A0908 = 0xA00A0908,
        /// <summary>
        /// Motherboard group identification of A008090A.
        /// </summary>
        MGID_A008090A = 0xA008090A,
        /// <summary>
        /// Motherboard group identification of A108090A.
        /// </summary>
        MGID_A108090A = 0xA108090A,
        /// <summary>
        /// Motherboard group identification of A208090A.
        /// </summary>
        MGID_A208090A = 0xA208090A,
        /// <summary>
        /// Motherboard group identification of A308090A.
        /// </summary>
        MGID_A308090A = 0xA308090A,
        /// <summary>
        /// Motherboard group identification of A408090A.
        /// </summary>
        MGID_A408090A = 0xA408090A,
        /// <summary>
        /// Motherboard group identification of A0080908.
        /// </summary>
        MGID_A0080908 = 0xA0080908,
        /// <summary>
        /// Motherboard group identification of A3080908.
        /// </summary>
        MGID_A3080908 = 0xA3080908,
        /// <summary>
        /// Motherboard group identification of A0060507.
        /// </summary>
        MGID_A0060507 = 0xA0060507,
        /// <summary>
        /// Motherboard group identification of A1060507.
        /// </summary>
        MGID_A1060507 = 0xA1060507,
        /// <summary>
        /// Motherboard group identification of A0060607.
        /// </summary>
        MGID_A0060607 = 0xA0060607,
        /// <summary>
        /// Motherboard group identification of A0050507.
        /// </summary>
        MGID_A0050507 = 0xA0050507,
        /// <summary>
        /// Motherboard group identification of A0050607.
        /// </summary>
        MGID_A0050607 = 0xA0050607,
        /// <summary>
        /// Motherboard group identification of A0040507.
        /// </summary>
        MGID_A0040507 = 0xA0040507,
        /// <summary>
        /// Motherboard group identification of A1040507.
        /// </summary>
        MGID_A1040507 = 0xA1040507,
        /// <summary>
        /// Motherboard group identification of A2040507.
        /// </summary>
        MGID_A2040507 = 0xA2040507,
        /// <summary>
        /// Motherboard group identification of A0040607.
        /// </summary>
        MGID_A0040607 = 0xA0040607,
        /// <summary>
        /// Motherboard group identification of A0030507.
        /// </summary>
        MGID_A0030507 = 0xA0030507,
        /// <summary>
        /// Motherboard group identification of A1030507.
        /// </summary>
        MGID_A1030507 = 0xA1030507,
        /// <summary>
        /// Motherboard group identification of A0030506.
        /// </summary>
        MGID_A0030506 = 0xA0030506,
        /// <summary>
        /// Motherboard group identification of A0030607.
        /// </summary>
        MGID_A0030607 = 0xA0030607,

        // Names the environment-control library (045) gives some groups; each carries its group number in its name.
        /// <summary>
        /// Motherboard group identification of 70020507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X70020507 = 0x70020507,
        /// <summary>
        /// Motherboard group identification of 70030507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X70030507 = 0x70030507,
        /// <summary>
        /// Motherboard group identification of 70050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X70050607 = 0x70050607,
        /// <summary>
        /// Motherboard group identification of 71020507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X71020507 = 0x71020507,
        /// <summary>
        /// Motherboard group identification of 71030507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X71030507 = 0x71030507,
        /// <summary>
        /// Motherboard group identification of 71050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X71050607 = 0x71050607,
        /// <summary>
        /// Motherboard group identification of 10020507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X10020507 = 0x10020507,
        /// <summary>
        /// Motherboard group identification of 10030507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X10030507 = 0x10030507,
        /// <summary>
        /// Motherboard group identification of 10040607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X10040607 = 0x10040607,
        /// <summary>
        /// Motherboard group identification of 10050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X10050607 = 0x10050607,
        /// <summary>
        /// Motherboard group identification of 1008090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X1008090B = 0x1008090B,
        /// <summary>
        /// Motherboard group identification of 11050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X11050607 = 0x11050607,
        /// <summary>
        /// Motherboard group identification of 12020507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X12020507 = 0x12020507,
        /// <summary>
        /// Motherboard group identification of 60030507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X60030507 = 0x60030507,
        /// <summary>
        /// Motherboard group identification of 60050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X60050607 = 0x60050607,
        /// <summary>
        /// Motherboard group identification of 60060507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X60060507 = 0x60060507,
        /// <summary>
        /// Motherboard group identification of 60060607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X60060607 = 0x60060607,
        /// <summary>
        /// Motherboard group identification of 6008090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X6008090B = 0x6008090B,
        /// <summary>
        /// Motherboard group identification of 61020507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X61020507 = 0x61020507,
        /// <summary>
        /// Motherboard group identification of 61030507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X61030507 = 0x61030507,
        /// <summary>
        /// Motherboard group identification of 61040507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X61040507 = 0x61040507,
        /// <summary>
        /// Motherboard group identification of 61050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X61050607 = 0x61050607,
        /// <summary>
        /// Motherboard group identification of 6108090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X6108090B = 0x6108090B,
        /// <summary>
        /// Motherboard group identification of 2008090D (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X399_CHIPSET_GROUP_0X2008090D = 0x2008090D,
        /// <summary>
        /// Motherboard group identification of 2108090D (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X399_CHIPSET_GROUP_0X2108090D = 0x2108090D,
        /// <summary>
        /// Motherboard group identification of 2208090D (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X399_CHIPSET_GROUP_0X2208090D = 0x2208090D,
        /// <summary>
        /// Motherboard group identification of 30020507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30020507 = 0x30020507,
        /// <summary>
        /// Motherboard group identification of 30030507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30030507 = 0x30030507,
        /// <summary>
        /// Motherboard group identification of 30040607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30040607 = 0x30040607,
        /// <summary>
        /// Motherboard group identification of 30050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30050607 = 0x30050607,
        /// <summary>
        /// Motherboard group identification of 30080907 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30080907 = 0x30080907,
        /// <summary>
        /// Motherboard group identification of 3008090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X3008090B = 0x3008090B,
        /// <summary>
        /// Motherboard group identification of 31020507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X31020507 = 0x31020507,
        /// <summary>
        /// Motherboard group identification of 31030507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X31030507 = 0x31030507,
        /// <summary>
        /// Motherboard group identification of 31040607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X31040607 = 0x31040607,
        /// <summary>
        /// Motherboard group identification of 31050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X31050607 = 0x31050607,
        /// <summary>
        /// Motherboard group identification of 3108090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X3108090B = 0x3108090B,
        /// <summary>
        /// Motherboard group identification of 32020507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X32020507 = 0x32020507,
        /// <summary>
        /// Motherboard group identification of 32030507 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X32030507 = 0x32030507,
        /// <summary>
        /// Motherboard group identification of 32040607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X32040607 = 0x32040607,
        /// <summary>
        /// Motherboard group identification of 32050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X32050607 = 0x32050607,
        /// <summary>
        /// Motherboard group identification of 40030407 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X40030407 = 0x40030407,
        /// <summary>
        /// Motherboard group identification of 40050607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X40050607 = 0x40050607,
        /// <summary>
        /// Motherboard group identification of 4008090A (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4008090A = 0x4008090A,
        /// <summary>
        /// Motherboard group identification of 4008090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4008090B = 0x4008090B,
        /// <summary>
        /// Motherboard group identification of 4108090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4108090B = 0x4108090B,
        /// <summary>
        /// Motherboard group identification of 4208090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4208090B = 0x4208090B,
        /// <summary>
        /// Motherboard group identification of 4308090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4308090B = 0x4308090B,
        /// <summary>
        /// Motherboard group identification of 80030407 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X80030407 = 0x80030407,
        /// <summary>
        /// Motherboard group identification of 80060607 (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X80060607 = 0x80060607,
        /// <summary>
        /// Motherboard group identification of 8008090A (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X8008090A = 0x8008090A,
        /// <summary>
        /// Motherboard group identification of 800A090A (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X800A090A = 0x800A090A,
        /// <summary>
        /// Motherboard group identification of 8108090A (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X8108090A = 0x8108090A,
        /// <summary>
        /// Motherboard group identification of 5008090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5008090B = 0x5008090B,
        /// <summary>
        /// Motherboard group identification of 5108090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5108090B = 0x5108090B,
        /// <summary>
        /// Motherboard group identification of 5208090B (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5208090B = 0x5208090B,
        /// <summary>
        /// Motherboard group identification of 5308090A (named by the board series).
        /// </summary>
        AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5308090A = 0x5308090A,
        /// <summary>
        /// Motherboard group identification of 90030406 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90030406 = 0x90030406,
        /// <summary>
        /// Motherboard group identification of 90030506 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90030506 = 0x90030506,
        /// <summary>
        /// Motherboard group identification of 90030606 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90030606 = 0x90030606,
        /// <summary>
        /// Motherboard group identification of 90040507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90040507 = 0x90040507,
        /// <summary>
        /// Motherboard group identification of 90040606 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90040606 = 0x90040606,
        /// <summary>
        /// Motherboard group identification of 90050506 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90050506 = 0x90050506,
        /// <summary>
        /// Motherboard group identification of 90050606 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90050606 = 0x90050606,
        /// <summary>
        /// Motherboard group identification of 90060507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90060507 = 0x90060507,
        /// <summary>
        /// Motherboard group identification of 90060606 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90060606 = 0x90060606,
        /// <summary>
        /// Motherboard group identification of 90080909 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90080909 = 0x90080909,
        /// <summary>
        /// Motherboard group identification of 90090909 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90090909 = 0x90090909,
        /// <summary>
        /// Motherboard group identification of 900A0909 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X900A0909 = 0x900A0909,
        /// <summary>
        /// Motherboard group identification of 91030506 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X91030506 = 0x91030506,
        /// <summary>
        /// Motherboard group identification of 91040606 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X91040606 = 0x91040606,
        /// <summary>
        /// Motherboard group identification of 910A0909 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X910A0909 = 0x910A0909,
        /// <summary>
        /// Motherboard group identification of 92040606 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X92040606 = 0x92040606,
        /// <summary>
        /// Motherboard group identification of 9A0A0908 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X9A0A0908 = 0x9A0A0908,
        /// <summary>
        /// Motherboard group identification of 9A0B0908 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X9A0B0908 = 0x9A0B0908,
        /// <summary>
        /// Motherboard group identification of A0030506 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0XA0030506 = 0xA0030506,
        /// <summary>
        /// Motherboard group identification of A0030507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0030507 = 0xA0030507,
        /// <summary>
        /// Motherboard group identification of A0030607 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0030607 = 0xA0030607,
        /// <summary>
        /// Motherboard group identification of A0040507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0040507 = 0xA0040507,
        /// <summary>
        /// Motherboard group identification of A0040607 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0040607 = 0xA0040607,
        /// <summary>
        /// Motherboard group identification of A0050507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0050507 = 0xA0050507,
        /// <summary>
        /// Motherboard group identification of A0050607 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0050607 = 0xA0050607,
        /// <summary>
        /// Motherboard group identification of A0060507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0060507 = 0xA0060507,
        /// <summary>
        /// Motherboard group identification of A0060607 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0060607 = 0xA0060607,
        /// <summary>
        /// Motherboard group identification of A0080908 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0080908 = 0xA0080908,
        /// <summary>
        /// Motherboard group identification of A008090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA008090A = 0xA008090A,
        /// <summary>
        /// Motherboard group identification of A00A0908 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00A0908 = 0xA00A0908,
        /// <summary>
        /// Motherboard group identification of A00A090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00A090A = 0xA00A090A,
        /// <summary>
        /// Motherboard group identification of A00B090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00B090A = 0xA00B090A,
        /// <summary>
        /// Motherboard group identification of A00C0908 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00C0908 = 0xA00C0908,
        /// <summary>
        /// Motherboard group identification of A00C090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00C090A = 0xA00C090A,
        /// <summary>
        /// Motherboard group identification of A1030507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA1030507 = 0xA1030507,
        /// <summary>
        /// Motherboard group identification of A1040507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA1040507 = 0xA1040507,
        /// <summary>
        /// Motherboard group identification of A1060507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA1060507 = 0xA1060507,
        /// <summary>
        /// Motherboard group identification of A108090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA108090A = 0xA108090A,
        /// <summary>
        /// Motherboard group identification of A10A090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA10A090A = 0xA10A090A,
        /// <summary>
        /// Motherboard group identification of A10C0908 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA10C0908 = 0xA10C0908,
        /// <summary>
        /// Motherboard group identification of A2040507 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA2040507 = 0xA2040507,
        /// <summary>
        /// Motherboard group identification of A208090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA208090A = 0xA208090A,
        /// <summary>
        /// Motherboard group identification of A20A090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA20A090A = 0xA20A090A,
        /// <summary>
        /// Motherboard group identification of A3080908 (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA3080908 = 0xA3080908,
        /// <summary>
        /// Motherboard group identification of A308090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA308090A = 0xA308090A,
        /// <summary>
        /// Motherboard group identification of A408090A (named by the board series).
        /// </summary>
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA408090A = 0xA408090A,

        // Spellings of the unknown group that the environment-control library (045) uses.
        AMD_MOTHERBOARD_GROUPNUMBER_NOT_DEFINED = MGID_Unknown,
        DEFAULT = MGID_Unknown,
        Group_Unknown = MGID_Unknown,
        INVALID = MGID_Unknown,
        NONE = MGID_Unknown,
        None = MGID_Unknown,
        UNDEFINED = MGID_Unknown,
        Unknown = MGID_Unknown,

        // The OLED display boards of 045's OLEDDisplay: these 32-bit numbers are the group's
        // H number in hex digits with platform digit 0 (which no other member has), so that a
        // board's firmware can report them.
        GroupH84 = 0x00000084,
        GroupH227 = 0x00000227,
        GroupH232 = 0x00000232,

        // Board names the environment-control library (045) tests for that have no group number of their own:
        // numbered above 32 bits, where no BIOS group number lies, so that none of them matches a board.
        A320AM = 0x100000000,
        A320AMDH3 = 0x100000001,
        A320AMH = 0x100000002,
        A320AMVA = 0x100000003,
        A320M = 0x100000004,
        A320M41 = 0x100000005,
        A320MDH3 = 0x100000006,
        A320MHD2 = 0x100000007,
        A320MS2H = 0x100000008,
        A320V21 = 0x100000009,
        A320V41 = 0x10000000A,
        A520I_AC_NGK_DMXkXdXNuLw1906FW = 0x10000000B,
        A520MAV21 = 0x10000000C,
        A520MAV41 = 0x10000000D,
        A520MH22 = 0x10000000E,
        A520MHV22 = 0x10000000F,
        A520M_1_AORUS_ELITE_V1_2_2ND = 0x100000010,
        A520M_1_DS3H = 0x100000011,
        A520M_H_2_NGK_DMXKXCXNc1907FW = 0x100000012,
        A520M_H_2_NGK_DMXKXCXNc1909FW = 0x100000013,
        A520_1_AORUS_PRO_V1_2_2ND = 0x100000014,
        AB350M = 0x100000015,
        AB350MD3HV2 = 0x100000016,
        AB350MGMH = 0x100000017,
        AM4_A620M_IT8689x1_IT5704x1 = 0x100000018,
        AM4_A620M_IT8689x1_IT8628x1 = 0x100000019,
        AM4_A620M_IT8689x1_IT8628x1_IT5704x1 = 0x10000001A,
        AM4_A620_IT8689x1_IT8569x1_IT5704x1 = 0x10000001B,
        AM4_A620_IT8689x1_IT8627x1_IT5704x1 = 0x10000001C,
        AM4_A620_IT8689x1_IT8627x1_IT5704x2 = 0x10000001D,
        AM4_A620_IT8689x1_IT8627x1_IT8628x1 = 0x10000001E,
        AM4_A620_IT8689x1_IT8628x1_IT5704x1 = 0x10000001F,
        AM4_A620_IT8689x1_IT8628x1_IT5704x2 = 0x100000020,
        AM4_A620_IT8689x1_IT8628x2 = 0x100000021,
        AM5X670E_UD_AORUS_XTREME_DDR5 = 0x100000022,
        AM5X670E_UD_AORUS_XTREME_REV2_DDR5 = 0x100000023,
        AM5_AX670_AORUSELITEAX_DDR4 = 0x100000024,
        AM5_AX670_AORUSMASTER_DDR4 = 0x100000025,
        AM5_AX670_AORUSPROAX_DDR4 = 0x100000026,
        AM5_AX670_AORUS_XTREME_DDR5 = 0x100000027,
        AM5_AX670_EASY_AX_DDR5 = 0x100000028,
        AM5_AX670_EASY_DDR5 = 0x100000029,
        AM5_AX670_EASY_PLUS_DDR5 = 0x10000002A,
        AM5_AX670_ELITE_AX_DDR4_924 = 0x10000002B,
        AM5_AX670_ELITE_AX_DDR5 = 0x10000002C,
        AM5_AX670_ELITE_DDR5 = 0x10000002D,
        AM5_AX670_GAMING_X_AX_DDR5 = 0x10000002E,
        AM5_AX670_MASTER_DDR4_924 = 0x10000002F,
        AM5_AX670_MASTER_DDR5 = 0x100000030,
        AM5_AX670_PRO_DDR5 = 0x100000031,
        AM5_AX670_PRO_RS_DDR5 = 0x100000032,
        AM5_AX670_UD_AX_DDR5 = 0x100000033,
        AM5_AX670_UD_DDR5 = 0x100000034,
        AM5_AX870_X870_AORUS_ELIT_WF7_AD = 0x100000035,
        AM5_B840M_AORUS_ELITE = 0x100000036,
        AM5_B840M_AORUS_ELITE_AD = 0x100000037,
        AM5_B840M_AORUS_PRO = 0x100000038,
        AM5_B840M_GAMING_WF = 0x100000039,
        AM5_B840_AORUS_ELITE = 0x10000003A,
        AM5_B840_AORUS_PRO = 0x10000003B,
        AM5_B840_AORUS_PRO_AD = 0x10000003C,
        AM5_B840_EAGLE_WIFI7 = 0x10000003D,
        AM5_B840_GAMING_WF = 0x10000003E,
        AM5_B840_IT8696x1_IT8536x1_IT5704x1 = 0x10000003F,
        AM5_B840_IT8696x1_IT8536x1_IT5706x1 = 0x100000040,
        AM5_B840_IT8696x1_IT8536x1_IT5792x1 = 0x100000041,
        AM5_B840_IT8696x1_IT8536x1_IT8569x1 = 0x100000042,
        AM5_B840_IT8696x1_IT8536x1_IT8628x1 = 0x100000043,
        AM5_B840_T_ELITE = 0x100000044,
        AM5_B848_T_ELITE_AD = 0x100000045,
        AM5_B850_AI_TOP_AD = 0x100000046,
        AM5_B850_AORUS_ELITE = 0x100000047,
        AM5_B850_AORUS_PRO = 0x100000048,
        AM5_B850_AORUS_PRO_AD = 0x100000049,
        AM5_B850_AORUS_PRO_R20 = 0x10000004A,
        AM5_B850_ELITE_X_ICE = 0x10000004B,
        AM5_B850_GAMING_WF = 0x10000004C,
        AM5_B850_GAMING_WF_AD = 0x10000004D,
        AM5_B850_GAMING_X_WF6E_ICE = 0x10000004E,
        AM5_B850_IT8690x1_IT8538x1_IT5706x1 = 0x10000004F,
        AM5_B850_IT8690x1_IT8538x1_IT8628x1 = 0x100000050,
        AM5_B870_ELITE_WF7_ICE_AD = 0x100000051,
        AM5_X840_IT8696x1_IT8536x1_IT5702x1 = 0x100000052,
        AM5_X840_IT8696x1_IT8536x1_IT5704x1 = 0x100000053,
        AM5_X840_IT8696x1_IT8536x1_IT8628x1 = 0x100000054,
        AM5_X870E_AI_TOP_AD_R15 = 0x100000055,
        AM5_X870E_AI_TOP_AD_R16 = 0x100000056,
        AM5_X870E_IT8696x2_IT8981x2 = 0x100000057,
        AM5_X870_AI_TOP_AD = 0x100000058,
        AM5_X870_AI_TOP_AD_R10 = 0x100000059,
        AM5_X870_ELITE_WF7_ICE_AD = 0x10000005A,
        AM5_X870_GAMING_X_WF7_ICE_AD = 0x10000005B,
        AM5_X870_IT8696x2_IT8797x1_IT5701x1_IT8628x1 = 0x10000005C,
        AM5_X870_IT8696x2_IT8797x1_IT5702x1_IT8628x1 = 0x10000005D,
        AM5_X870_IT8696x2_IT8797x1_IT5704x1 = 0x10000005E,
        AM5_X870_IT8696x2_IT8797x1_IT5792x1 = 0x10000005F,
        AM5_X870_IT8696x2_IT8797x1_IT8568x1 = 0x100000060,
        AM5_X870_IT8696x2_IT8797x1_IT8628x1 = 0x100000061,
        AM5_X870_IT8696x2_IT8797x1_IT8628x1_WithoutOPT = 0x100000062,
        AMD_AM4_AX370_HD3 = 0x100000063,
        AMD_AM4_AX370_K3 = 0x100000064,
        AMD_AM4_AX370_WIFI = 0x100000065,
        AMD_AM4_MB7_H1009 = 0x100000066,
        AMD_AM4_MB7_H1010 = 0x100000067,
        AMD_AM4_MB7_H1011 = 0x100000068,
        AMD_AM4_MB7_H1012 = 0x100000069,
        AMD_AM4_MB7_H1013 = 0x10000006A,
        AMD_AM4_MB7_H1014 = 0x10000006B,
        AMD_AM4_MB7_H1015 = 0x10000006C,
        AMD_AM4_MB7_H1016 = 0x10000006D,
        AMD_AM4_MB7_H1017 = 0x10000006E,
        AMD_AM4_MB7_H1020 = 0x10000006F,
        AMD_AM4_MB7_H1026 = 0x100000070,
        AMD_AM4_MB7_H1027 = 0x100000071,
        AMD_AM4_MB7_H1028 = 0x100000072,
        AMD_AM4_MB7_H1031 = 0x100000073,
        AMD_AM4_MB7_H1042 = 0x100000074,
        AMD_AM4_MB7_H1043 = 0x100000075,
        AMD_AM4_MB7_H1044 = 0x100000076,
        AMD_AM4_ZEN3_B550M_AORUS_PRO_AX = 0x100000077,
        AMD_AM4_ZEN3_X570_AORUS_MASTER_A03 = 0x100000078,
        AMD_AM4_ZEN3_X570_AORUS_ULTRA_A03 = 0x100000079,
        AMD_AM4_ZENPLUS_B550M_AORUS_ELITE_A02 = 0x10000007A,
        AMD_AM4_ZENPLUS_B550M_AORUS_PRO_A03 = 0x10000007B,
        AMD_AM4_ZENPLUS_B550_AORUS_PRO_A_V2 = 0x10000007C,
        AMD_AM4_ZENPLUS_B550_GAMING_X_A = 0x10000007D,
        AMD_X470_SELTEVIA_GAMING_3 = 0x10000007E,
        AMD_X470_SELTEVIA_K3 = 0x10000007F,
        AX370 = 0x100000080,
        AX370SoftAPU = 0x100000081,
        AX370_CH6_ULTRA = 0x100000082,
        AX370_GAMING = 0x100000083,
        AX370_SELTEVIA_GAMING5 = 0x100000084,
        AX370_SELTEVIA_GAMING_K5 = 0x100000085,
        AX399 = 0x100000086,
        AX399M = 0x100000087,
        AX399_GAMING_7 = 0x100000088,
        Am4Ax599Chipset1st = 0x100000089,
        Am4Ax599Chipset2nd = 0x10000008A,
        Am4Ax599Chipset3rd = 0x10000008B,
        Am4Ax599Chipset4th = 0x10000008C,
        Ax570AORUSALIENFxByteNotChecked = 0x10000008D,
        Ax570AORUSFxByteNotChecked = 0x10000008E,
        Ax570AORUSIXTREMEFxByteNotChecked = 0x10000008F,
        Ax570AORUSMasterFxByteNew = 0x100000090,
        Ax570AORUSMasterFxByteNew01 = 0x100000091,
        Ax570AORUSMasterFxByteNotChecked = 0x100000092,
        Ax570AORUSProFxByteNotChecked = 0x100000093,
        Ax570AORUSUDFxByteNotChecked = 0x100000094,
        Ax570AORUSXTREMEFxByteNew = 0x100000095,
        Ax570AORUSXTREMEFxByteNotChecked = 0x100000096,
        Ax570CREATORFxByteNotChecked = 0x100000097,
        Ax570STRIXFxByteNew = 0x100000098,
        Ax570STRIXFxByteNew01 = 0x100000099,
        Ax570STRIXFxByteNotChecked = 0x10000009A,
        Ax570TaichiFxByteNotChecked = 0x10000009B,
        Ax570TridentXFxByteNotChecked = 0x10000009C,
        Ax570TridentZFxByteNotChecked = 0x10000009D,
        Ax570XMASTERFxByteNotChecked = 0x10000009E,
        Ax570XMASTERFxByteNotChecked01 = 0x10000009F,
        Ax570XMASTERFxByteNotChecked02 = 0x1000000A0,
        B350M_DS3H_Csys = 0x1000000A1,
        B370ADH3 = 0x1000000A2,
        B450AG21 = 0x1000000A3,
        B450G41 = 0x1000000A4,
        B450M21 = 0x1000000A5,
        B450M41 = 0x1000000A6,
        B450MA_UD4H_NGK_DMXKXCXNEa1907FW = 0x1000000A7,
        B450MA_UD4H_NGK_DMXKXCXNEa1909FW = 0x1000000A8,
        B450M_DS3H_V2 = 0x1000000A9,
        B450M_DS3H_V2_ITE8689 = 0x1000000AA,
        B450M_S2H_ITE8689 = 0x1000000AB,
        B450M_S2H_V2 = 0x1000000AC,
        B450M_S2H_V2_R10 = 0x1000000AD,
        B450V41 = 0x1000000AE,
        B450_AORUS_M = 0x1000000AF,
        B550AD04 = 0x1000000B0,
        B550AD06 = 0x1000000B1,
        B550AG41 = 0x1000000B2,
        B550I_AORUS_PRO_AX = 0x1000000B3,
        B550I_AORUS_PRO_AX_V2 = 0x1000000B4,
        B550MAV41 = 0x1000000B5,
        B550MV21 = 0x1000000B6,
        B550MV22 = 0x1000000B7,
        B550MV41 = 0x1000000B8,
        B550M_DS3H = 0x1000000B9,
        B550M_DS3H_AC_NGK_DMXKXCXNkw1907FW = 0x1000000BA,
        B550M_DS3H_AC_NGK_DMXKXCXNkw1912FW = 0x1000000BB,
        B550M_GAMING_A_NGK_DMXKXCXNEa1909FW = 0x1000000BC,
        B550M_S2H = 0x1000000BD,
        B550M_VISION_D_P = 0x1000000BE,
        B550_AORUS_ELITE_AX = 0x1000000BF,
        B550_AORUS_MASTER = 0x1000000C0,
        B550_GAMING_X_V1 = 0x1000000C1,
        B550_GAMING_X_V2 = 0x1000000C2,
        B550_I_SELTEVIA_PRO_AX_NGK_DMXKXCXNEa1909FW = 0x1000000C3,
        B550_I_SELTEVIA_PRO_AX_NGK_DMXkXdXNu1906FW = 0x1000000C4,
        B550_SELTEVIA_MASTER_WIN10 = 0x1000000C5,
        B550_SELTEVIA_MASTER_WIN8 = 0x1000000C6,
        B550_VISION_D = 0x1000000C7,
        B650E_AERO_G_D4 = 0x1000000C8,
        B650E_AORUS_ELITE_AX = 0x1000000C9,
        B650E_AORUS_ELITE_AX_V2 = 0x1000000CA,
        B650E_AORUS_ELITE_AX_V2_Rev110 = 0x1000000CB,
        B650E_AORUS_MASTER = 0x1000000CC,
        B650M = 0x1000000CD,
        B650_AORUS_ELITE_AX_Rev100 = 0x1000000CE,
        B650_EAGLE_AX_Rev100 = 0x1000000CF,
        B650_GAMING_X_AX_Rev100 = 0x1000000D0,
        B650_UD_AC_Rev100 = 0x1000000D1,
        E0A0_B0_BA_C0_E0_E15h__4gt_360__222__690__4gt_321__5gt_388__6gt_455__7ft_518__3gT_273__1ft_90__693h = 0x1000000D2,
        E0A0_B0_BA_C0_E0_E15h__4gt_360__222__690__4gt_321__5gt_388__6gt_455__ft_519__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__68Ch_2gT_257 = 0x1000000D3,
        E0A0_B0_C0_E0_E15h__4gt_360__222__690__68Abh__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__01h = 0x1000000D4,
        E0A0_B0_C0_E0_E15h__4gt_360__222__690__68Abh__3gT_273__6gt_480__ft_543__1gT_91__3ft_269__GA_05h = 0x1000000D5,
        E0A0_B0_C0_E0_E15h__4gt_360__222__690__68ch__3gT_273__6gt_480__ft_543__1gT_91__3ft_269 = 0x1000000D6,
        E0A0_B0_C0_E0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269__CPUOPT60 = 0x1000000D7,
        E0A0_B0_C0_E0_E15h__4gt_360__5gt_427__6gt_494__68cH__3gT_273__6gt_480__ft_543__3ft_269 = 0x1000000D8,
        E0A0_B0_C0_E15h__4gt_360__215__361h__3gT_273__1gT_91__3ft_269 = 0x1000000D9,
        E0A0_B0_C0_E15h__4gt_360__215__361h__3gT_273__1gT_91__3ft_269__CPUOPT60 = 0x1000000DA,
        E0A0_B0_C0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269 = 0x1000000DB,
        E0A0_B0_C0_E15h__4gt_360__5gt_427__6gt_494__3gT_273__7ft_557__1gT_91__3ft_269__37799h__16_740 = 0x1000000DC,
        E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__3gT_273__1gT_91__3ft_269 = 0x1000000DD,
        E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__3gT_273__1gT_91__3ft_269__CPUOPT60 = 0x1000000DE,
        E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__ft_544__1gT_91__3ft_269 = 0x1000000DF,
        E0A0_B0_C8_E15h__4gt_360__5gt_427__361h__ft_544__1gT_91__3ft_269__37799h__16_740 = 0x1000000E0,
        GroupH213 = 0x1000000E1,
        GroupH215 = 0x1000000E2,
        GroupH216 = 0x1000000E3,
        GroupH217 = 0x1000000E4,
        GroupH218 = 0x1000000E5,
        GroupH222 = 0x1000000E6,
        GroupH246 = 0x1000000E9,
        GroupH261 = 0x1000000EA,
        GroupH268 = 0x1000000EB,
        GroupH271 = 0x1000000EC,
        GroupH272 = 0x1000000ED,
        GroupH278 = 0x1000000EE,
        GroupH364 = 0x1000000EF,
        GroupH365 = 0x1000000F0,
        GroupH380 = 0x1000000F1,
        GroupH381 = 0x1000000F2,
        GroupH409 = 0x1000000F3,
        GroupH414 = 0x1000000F4,
        GroupH43 = 0x1000000F5,
        GroupH430 = 0x1000000F6,
        GroupH436 = 0x1000000F7,
        GroupH439 = 0x1000000F8,
        GroupH44 = 0x1000000F9,
        GroupH440 = 0x1000000FA,
        GroupH449 = 0x1000000FB,
        GroupH451 = 0x1000000FC,
        GroupH452 = 0x1000000FD,
        GroupH453 = 0x1000000FE,
        GroupH455 = 0x1000000FF,
        GroupH468 = 0x100000100,
        GroupH470 = 0x100000101,
        GroupH471 = 0x100000102,
        GroupH472 = 0x100000103,
        GroupH473 = 0x100000104,
        GroupH478 = 0x100000105,
        GroupH482 = 0x100000106,
        GroupH483 = 0x100000107,
        GroupH488 = 0x100000108,
        GroupH493 = 0x100000109,
        GroupID_X399_Aorus_Xtreme = 0x10000010B,
        Health_AMD_USBC_717D11FE = 0x10000010C,
        Health_AMD_USBC_7788127E = 0x10000010D,
        Health_AMD_USBC_778B127E = 0x10000010E,
        Health_AMD_USBC_778B1283 = 0x10000010F,
        Health_AMD_USBC_At7b1283 = 0x100000110,
        Health_G8_XEAA_91006006 = 0x100000111,
        Health_G8_XEA_Default = 0x100000112,
        Health_G8_XEB0_91003002 = 0x100000113,
        Health_G8_XEC0_BSD = 0x100000114,
        Health_G8_XIE0_779F123B = 0x100000115,
        Health_G8_XIE_Default = 0x100000116,
        MHID_2008007_B550_GAMING_X_V2_AC = 0x100000117,
        MHID_2008107_B550_AORUS_PRO_AC = 0x100000118,
        MHID_2008108_B550_AORUS_MASTER_AC = 0x100000119,
        MHID_400007_A520M_M_AC = 0x10000011A,
        MHID_400007_A520M_M_SPECIAL_AC = 0x10000011B,
        MHID_400007_A520M_S2H_AC = 0x10000011C,
        MHID_575007_X570_GAMING_U = 0x10000011D,
        MHID_575107_AORUS_X570_XTREME = 0x10000011E,
        MHID_575207_AORUS_X570_XTREME_WB = 0x10000011F,
        MODEL__A620M_GAMING_X = 0x100000120,
        MODEL__A620M_SELTEVIA_ELITE = 0x100000121,
        MODEL__B550_SELTEVIA_MASTER = 0x100000122,
        MODEL__B650M_I_SELTEVIA_ELITE_AX = 0x100000123,
        MODEL__B650M_TACHYON_X = 0x100000124,
        MODEL__B650_EAGLE_AX = 0x100000125,
        MODEL__B650_SELTEVIA_PRO_AX = 0x100000126,
        MODEL__B650_TACHYON = 0x100000127,
        MODEL__X570_SELTEVIA_MASTER = 0x100000128,
        MODEL__X570_SELTEVIA_MASTER_1 = 0x100000129,
        MODEL__X570_SELTEVIA_XTREME = 0x10000012A,
        MODEL__X570_SELTEVIA_XTREME_1 = 0x10000012B,
        MODEL__X670E_SELTEVIA_MASTER = 0x10000012C,
        MODEL__X670E_SELTEVIA_MASTER_1 = 0x10000012D,
        MODEL__X670E_SELTEVIA_PRO = 0x10000012E,
        MODEL__X670E_SELTEVIA_STEALTH = 0x10000012F,
        MODEL__X670E_SELTEVIA_XTREME = 0x100000130,
        MODEL__X670E_SELTEVIA_XTREME_1 = 0x100000131,
        MODEL__X670_GAMING_X = 0x100000132,
        MODEL__X670_SELTEVIA_ELITE = 0x100000133,
        MODEL__X670_SELTEVIA_ELITE_1 = 0x100000134,
        MODEL__X670_SELTEVIA_ELITE_AX = 0x100000135,
        MODEL__X670_SELTEVIA_ELITE_AX_1 = 0x100000136,
        MODEL__X670_SELTEVIA_PRO_X = 0x100000137,
        Non = 0x100000138,
        NotSupport = 0x100000139,
        TRX40AU01 = 0x10000013A,
        TRX40AU04 = 0x10000013B,
        TRX40DD010 = 0x10000013C,
        TRX40DD06 = 0x10000013D,
        Unsupport = 0x10000013E,
        X370AX = 0x10000013F,
        X470AG21 = 0x100000140,
        X470AG41 = 0x100000141,
        X470GM21 = 0x100000142,
        X470_SELTEVIA_GAMING_5 = 0x100000143,
        X470_SELTEVIA_GAMING_5_WIFI = 0x100000144,
        X470_SELTEVIA_GAMING_5_WIFI_WIN10 = 0x100000145,
        X470_SELTEVIA_GAMING_7_WIFI = 0x100000146,
        X470_SELTEVIA_ULTRA_GAMING = 0x100000147,
        X470_SELTEVIA_ULTRA_GAMING_WIN10 = 0x100000148,
        X470_SELTEVIA_ULTRA_GAMING_WITHOUT_LCD = 0x100000149,
        X570AG21 = 0x10000014A,
        X570AG41 = 0x10000014B,
        X570GM21 = 0x10000014C,
        X570GM41 = 0x10000014D,
        X570M_AORUS_PRO = 0x10000014E,
        X570_2_AORUS_PRO = 0x10000014F,
        X570_3_AORUS_MASTER = 0x100000150,
        X570_5_AORUS_ULTRA = 0x100000151,
        X570_AORUS_MASTER = 0x100000152,
        X570_AORUS_PREMIUM = 0x100000153,
        X570_AORUS_PRO_WIFI = 0x100000154,
        X570_AORUS_ULTRA = 0x100000155,
        X570_AORUS_XTREME = 0x100000156,
        X570_SELTEVIA_MASTER_WIN10_IT8688 = 0x100000157,
        X570_SELTEVIA_MASTER_WIN8_IT8688 = 0x100000158,
        X570_S_AORUS_PRO_WIFI = 0x100000159,
        X670 = 0x10000015A,
        X670E_AORUS_MASTER = 0x10000015B,
        X670E_AORUS_PRO_X = 0x10000015C,
        X670E_AORUS_TACHYON = 0x10000015D,
        X670E_AORUS_ULTRA = 0x10000015E,
        X670E_AORUS_XTREME = 0x10000015F,
        X670E_XE_WIFI = 0x100000160,
        X670X_DS4 = 0x100000161,
        X670X_G16 = 0x100000162
    }//End of enum MotherboardGroupIdentification
}
