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
        AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA408090A = 0xA408090A
    }//End of enum MotherboardGroupIdentification
}
