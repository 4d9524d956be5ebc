namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel
{
    /// <summary>
    /// Definition for different motherboard group identification.
    /// </summary>
    public enum MotherboardGroupIdentification : ulong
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
        /// Motherboard group identification of 1006090B.
        /// </summary>
        MGID_1006090B = 0x1006090B,
        /// <summary>
        /// Motherboard group identification of 1005060B.
        /// </summary>
        MGID_1005060B = 0x1005060B,
        /// <summary>
        /// Motherboard group identification of 1108090B.
        /// </summary>
        MGID_1108090B = 0x1108090B,
        /// <summary>
        /// Motherboard group identification of 10050607.
        /// </summary>
        MGID_10050607 = 0x10050607,
        /// <summary>
        /// Motherboard group identification of 10040607.
        /// </summary>
        MGID_10040607 = 0x10040607,
        /// <summary>
        /// Motherboard group identification of 10030407.
        /// </summary>
        MGID_10030407 = 0x10030407,
        /// <summary>
        /// Motherboard group identification of 10020407.
        /// </summary>
        MGID_10020407 = 0x10020407,


        /// <summary>
        /// Motherboard group identification of 2008090B.
        /// </summary>
        MGID_2008090B = 0x2008090B,
        /// <summary>
        /// Motherboard group identification of 2108090B.
        /// </summary>
        MGID_2108090B = 0x2108090B,
        /// <summary>
        /// Motherboard group identification of 2208090B.
        /// </summary>
        MGID_2208090B = 0x2208090B,
        /// <summary>
        /// Motherboard group identification of 2005080B.
        /// </summary>
        MGID_2005080B = 0x2005080B,
        /// <summary>
        /// The value is the member name read as hexadecimal, the same rule every other member
        /// follows. A new member must keep name and value in step, or lookups by name and by value
        /// disagree.
        /// </summary>
        MGID_20050809 = 0x20050809,
        /// <summary>
        /// Motherboard group identification of 2308090B.
        /// </summary>
        MGID_2308090B = 0x2308090B,
        /// <summary>
        /// Motherboard group identification of 2408090B.
        /// </summary>
        MGID_2408090B = 0x2408090B,


        /// <summary>
        /// Motherboard group identification of 3008090B.
        /// </summary>
        MGID_3008090B = 0x3008090B,
        /// <summary>
        /// Motherboard group identification of 3108090B.
        /// </summary>
        MGID_3108090B = 0x3108090B,
        /// <summary>
        /// Motherboard group identification of 32050607.
        /// </summary>
        MGID_32050607 = 0x32050607,
        /// <summary>
        /// Motherboard group identification of 31050607.
        /// </summary>
        MGID_31050607 = 0x31050607,
        /// <summary>
        /// Motherboard group identification of 30050607.
        /// </summary>
        MGID_30050607 = 0x30050607,
        /// <summary>
        /// Motherboard group identification of 30040607.
        /// </summary>
        MGID_30040607 = 0x30040607,
        /// <summary>
        /// Motherboard group identification of 30030407.
        /// </summary>
        MGID_30030407 = 0x30030407,
        /// <summary>
        /// Motherboard group identification of 30020407.
        /// </summary>
        MGID_30020407 = 0x30020407,
        /// <summary>
        /// Motherboard group identification of 31020407.
        /// </summary>
        MGID_31020407 = 0x31020407,


        /// <summary>
        /// Motherboard group identification of 4008090B.
        /// </summary>
        MGID_4008090B = 0x4008090B,
        /// <summary>
        /// Motherboard group identification of 4008090A.
        /// </summary>
        MGID_4008090A = 0x4008090A,
        /// <summary>
        /// Motherboard group identification of 4006090B.
        /// </summary>
        MGID_4006090B = 0x4006090B,
        /// <summary>
        /// Motherboard group identification of 4106090B.
        /// </summary>
        MGID_4106090B = 0x4106090B,
        /// <summary>
        /// Motherboard group identification of 40050607.
        /// </summary>
        MGID_40050607 = 0x40050607,
        /// <summary>
        /// Motherboard group identification of 40040607.
        /// </summary>
        MGID_40040607 = 0x40040607,
        /// <summary>
        /// Motherboard group identification of 42040607.
        /// </summary>
        MGID_42040607 = 0x42040607,
        /// <summary>
        /// Motherboard group identification of 41030607.
        /// </summary>
        MGID_41030607 = 0x41030607,
        /// <summary>
        /// Motherboard group identification of 40030407.
        /// </summary>
        MGID_40030407 = 0x40030407,
        /// <summary>
        /// Motherboard group identification of 40020407.
        /// </summary>
        MGID_40020407 = 0x40020407,
        /// <summary>
        /// Motherboard group identification of 40030307.
        /// </summary>
        MGID_40030307 = 0x40030307,


        /// <summary>
        /// Motherboard group identification of 5008090A.
        /// </summary>
        MGID_5008090A = 0x5008090A,
        /// <summary>
        /// Motherboard group identification of 5108090A.
        /// </summary>
        MGID_5108090A = 0x5108090A,


        /// <summary>
        /// Motherboard group identification of 6108090A.
        /// </summary>
        MGID_6108090A = 0x6108090A,
        /// <summary>
        /// Motherboard group identification of 6208090B.
        /// </summary>
        MGID_6208090B = 0x6208090B,
        /// <summary>
        /// Motherboard group identification of 6008090B.
        /// </summary>
        MGID_6008090B = 0x6008090B,
        /// <summary>
        /// Motherboard group identification of 6508090B.
        /// </summary>
        MGID_6508090B = 0x6508090B,
        /// <summary>
        /// Motherboard group identification of 6308090B.
        /// </summary>
        MGID_6308090B = 0x6308090B,
        /// <summary>
        /// Motherboard group identification of 6306090B.
        /// </summary>
        MGID_6306090B = 0x6306090B,
        /// <summary>
        /// Motherboard group identification of 6406090B.
        /// </summary>
        MGID_6406090B = 0x6406090B,
        /// <summary>
        /// Motherboard group identification of 60050607.
        /// </summary>
        MGID_60050607 = 0x60050607,
        /// <summary>
        /// Motherboard group identification of 61050607.
        /// </summary>
        MGID_61050607 = 0x61050607,
        /// <summary>
        /// Motherboard group identification of 60040607.
        /// </summary>
        MGID_60040607 = 0x60040607,
        /// <summary>
        /// Motherboard group identification of 60040407.
        /// </summary>
        MGID_60040407 = 0x60040407,
        /// <summary>
        /// Motherboard group identification of 60030407.
        /// </summary>
        MGID_60030407 = 0x60030407,
        /// <summary>
        /// Motherboard group identification of 60020407.
        /// </summary>
        MGID_60020407 = 0x60020407,
        /// <summary>
        /// Motherboard group identification of 61020407.
        /// </summary>
        MGID_61020407 = 0x61020407,
        /// <summary>
        /// Motherboard group identification of 63030607.
        /// </summary>
        MGID_63030607 = 0x63030607,


        /// <summary>
        /// Motherboard group identification of 710A090A.
        /// </summary>
        MGID_710A090A = 0x710A090A,
        /// <summary>
        /// Motherboard group identification of 710A090B.
        /// </summary>
        MGID_710A090B = 0x710A090B,
        /// <summary>
        /// Motherboard group identification of 720A090B.
        /// </summary>
        MGID_720A090B = 0x720A090B,
        /// <summary>
        /// Motherboard group identification of 730A090B.
        /// </summary>
        MGID_730A090B = 0x730A090B,
        /// <summary>
        /// Motherboard group identification of 730B090B.
        /// </summary>
        MGID_730B090B = 0x730B090B,
        /// <summary>
        /// Motherboard group identification of 730C090B.
        /// </summary>
        MGID_730C090B = 0x730C090B,
        /// <summary>
        /// Motherboard group identification of 7108090B.
        /// </summary>
        MGID_7108090B = 0x7108090B,
        /// <summary>
        /// Motherboard group identification of 7208090B.
        /// </summary>
        MGID_7208090B = 0x7208090B,
        /// <summary>
        /// Motherboard group identification of 7308090B.
        /// </summary>
        MGID_7308090B = 0x7308090B,
        /// <summary>
        /// Motherboard group identification of 7008090B.
        /// </summary>
        MGID_7008090B = 0x7008090B,
        /// <summary>
        /// Motherboard group identification of 7106090B.
        /// </summary>
        MGID_7106090B = 0x7106090B,
        /// <summary>
        /// Motherboard group identification of 70060607.
        /// </summary>
        MGID_70060607 = 0x70060607,
        /// <summary>
        /// Motherboard group identification of 70050607.
        /// </summary>
        MGID_70050607 = 0x70050607,
        /// <summary>
        /// Motherboard group identification of 72050607.
        /// </summary>
        MGID_72050607 = 0x72050607,
        /// <summary>
        /// Motherboard group identification of 70040607.
        /// </summary>
        MGID_70040607 = 0x70040607,
        /// <summary>
        /// Motherboard group identification of 70040407.
        /// </summary>
        MGID_70040407 = 0x70040407,
        /// <summary>
        /// Motherboard group identification of 70030607.
        /// </summary>
        MGID_70030607 = 0x70030607,
        /// <summary>
        /// Motherboard group identification of 70030407.
        /// </summary>
        MGID_70030407 = 0x70030407,
        /// <summary>
        /// Motherboard group identification of 70020407.
        /// </summary>
        MGID_70020407 = 0x70020407,


        /// <summary>
        /// Motherboard group identification of 800A0909.
        /// </summary>
        MGID_800A0909 = 0x800A0909,
        /// <summary>
        /// Motherboard group identification of 800A090A.
        /// </summary>
        MGID_800A090A = 0x800A090A,
        /// <summary>
        /// Motherboard group identification of 810A090A.
        /// </summary>
        MGID_810A090A = 0x810A090A,
        /// <summary>
        /// Motherboard group identification of 8008090A.
        /// </summary>
        MGID_8008090A = 0x8008090A,
        /// <summary>
        /// Motherboard group identification of 8108090A.
        /// </summary>
        MGID_8108090A = 0x8108090A,
        /// <summary>
        /// Motherboard group identification of 8008090B.
        /// </summary>
        MGID_8008090B = 0x8008090B,
        /// <summary>
        /// Motherboard group identification of 80060607.
        /// </summary>
        MGID_80060607 = 0x80060607,
        /// <summary>
        /// Motherboard group identification of 80060606.
        /// </summary>
        MGID_80060606 = 0x80060606,
        /// <summary>
        /// Motherboard group identification of 81050607.
        /// </summary>
        MGID_81050607 = 0x81050607,
        /// <summary>
        /// Motherboard group identification of 80050607.
        /// </summary>
        MGID_80050607 = 0x80050607,
        /// <summary>
        /// Motherboard group identification of 80050606.
        /// </summary>
        MGID_80050606 = 0x80050606,
        /// <summary>
        /// Motherboard group identification of 80040607.
        /// </summary>
        MGID_80040607 = 0x80040607,
        /// <summary>
        /// Motherboard group identification of 81040607.
        /// </summary>
        MGID_81040607 = 0x81040607,
        /// <summary>
        /// Motherboard group identification of 80040606.
        /// </summary>
        MGID_80040606 = 0x80040606,
        /// <summary>
        /// Motherboard group identification of 81040606.
        /// </summary>
        MGID_81040606 = 0x81040606,
        /// <summary>
        /// Motherboard group identification of 80030407.
        /// </summary>
        MGID_80030407 = 0x80030407,
        /// <summary>
        /// Motherboard group identification of 81030407.
        /// </summary>
        MGID_81030407 = 0x81030407,
        /// <summary>
        /// Motherboard group identification of 80030406.
        /// </summary>
        MGID_80030406 = 0x80030406,
        /// <summary>
        /// Motherboard group identification of 80020407.
        /// </summary>
        MGID_80020407 = 0x80020407,
        /// <summary>
        /// Motherboard group identification of 80020406.
        /// </summary>
        MGID_80020406 = 0x80020406,


        /// <summary>
        /// Motherboard group identification of 900A0909.
        /// </summary>
        MGID_900A0909 = 0x900A0909,
        /// <summary>
        /// Motherboard group identification of 910A090A.
        /// </summary>
        MGID_910A090A = 0x910A090A,
        /// <summary>
        /// Motherboard group identification of 900A090A.
        /// </summary>
        MGID_900A090A = 0x900A090A,
        /// <summary>
        /// Motherboard group identification of 9108090A.
        /// </summary>
        MGID_9108090A = 0x9108090A,
        /// <summary>
        /// Motherboard group identification of 9008090A.
        /// </summary>
        MGID_9008090A = 0x9008090A,
        /// <summary>
        /// Motherboard group identification of 9008090B.
        /// </summary>
        MGID_9008090B = 0x9008090B,
        /// <summary>
        /// Motherboard group identification of 90060607.
        /// </summary>
        MGID_90060607 = 0x90060607,
        /// <summary>
        /// Motherboard group identification of 91060607.
        /// </summary>
        MGID_91060607 = 0x91060607,
        /// <summary>
        /// Motherboard group identification of 90050607.
        /// </summary>
        MGID_90050607 = 0x90050607,
        /// <summary>
        /// Motherboard group identification of 90060606.
        /// </summary>
        MGID_90060606 = 0x90060606,
        /// <summary>
        /// Motherboard group identification of 91060606.
        /// </summary>
        MGID_91060606 = 0x91060606,
        /// <summary>
        /// Motherboard group identification of 90050606.
        /// </summary>
        MGID_90050606 = 0x90050606,
        /// <summary>
        /// Motherboard group identification of 91050606.
        /// </summary>
        MGID_91050606 = 0x91050606,
        /// <summary>
        /// Motherboard group identification of 90040607.
        /// </summary>
        MGID_90040607 = 0x90040607,
        /// <summary>
        /// Motherboard group identification of 90040606.
        /// </summary>
        MGID_90040606 = 0x90040606,
        /// <summary>
        /// Motherboard group identification of 91040606.
        /// </summary>
        MGID_91040606 = 0x91040606,
        /// <summary>
        /// Motherboard group identification of 90030407.
        /// </summary>
        MGID_90030407 = 0x90030407,
        /// <summary>
        /// Motherboard group identification of 90030406.
        /// </summary>
        MGID_90030406 = 0x90030406,
        /// <summary>
        /// Motherboard group identification of 91030406.
        /// </summary>
        MGID_91030406 = 0x91030406,
        /// <summary>
        /// Motherboard group identification of 91030407.
        /// </summary>
        MGID_91030407 = 0x91030407,


        /// <summary>
        /// Motherboard group identification of A00B090B.
        /// </summary>
        MGID_A00B090B = 0xA00B090B,
        /// <summary>
        /// Motherboard group identification of A00A090B.
        /// </summary>
        MGID_A00A090B = 0xA00A090B,
        /// <summary>
        /// Motherboard group identification of A10A090B.
        /// </summary>
        MGID_A10A090B = 0xA10A090B,
        /// <summary>
        /// Motherboard group identification of A009090B.
        /// </summary>
        MGID_A009090B = 0xA009090B,
        /// <summary>
        /// Motherboard group identification of A008090B.
        /// </summary>
        MGID_A008090B = 0xA008090B,
        /// <summary>
        /// Motherboard group identification of A108090B.
        /// </summary>
        MGID_A108090B = 0xA108090B,
        /// <summary>
        /// Motherboard group identification of A00A080B.
        /// </summary>
        MGID_A00A080B = 0xA00A080B,
        /// <summary>
        /// Motherboard group identification of A0060607.
        /// </summary>
        MGID_A0060607 = 0xA0060607,
        /// <summary>
        /// Motherboard group identification of A1060607.
        /// </summary>
        MGID_A1060607 = 0xA1060607,
        /// <summary>
        /// Motherboard group identification of A0050607.
        /// </summary>
        MGID_A0050607 = 0xA0050607,
        /// <summary>
        /// Motherboard group identification of A0040607.
        /// </summary>
        MGID_A0040607 = 0xA0040607,
        /// <summary>
        /// Motherboard group identification of A1040607.
        /// </summary>
        MGID_A1040607 = 0xA1040607,
        /// <summary>
        /// Motherboard group identification of A0030607.
        /// </summary>
        MGID_A0030607 = 0xA0030607,
        /// <summary>
        /// Motherboard group identification of A1030607.
        /// </summary>
        MGID_A1030607 = 0xA1030607,
        /// <summary>
        /// Motherboard group identification of A2030607.
        /// </summary>
        MGID_A2030607 = 0xA2030607,
        /// <summary>
        /// Motherboard group identification of A0030407.
        /// </summary>
        MGID_A0030407 = 0xA0030407,
        /// <summary>
        /// Motherboard group identification of A0020407.
        /// </summary>
        MGID_A0020407 = 0xA0020407,
        /// <summary>
        /// Motherboard group identification of A1020407.
        /// </summary>
        MGID_A1020407 = 0xA1020407,


        /// <summary>
        /// Motherboard group identification of B00B090B.
        /// </summary>
        MGID_B00B090B = 0xB00B090B,
        /// <summary>
        /// Motherboard group identification of B00A090B.
        /// </summary>
        MGID_B00A090B = 0xB00A090B,
        /// <summary>
        /// Motherboard group identification of B008090B.
        /// </summary>
        MGID_B008090B = 0xB008090B,
        /// <summary>
        /// Motherboard group identification of B108090B.
        /// </summary>
        MGID_B108090B = 0xB108090B,
        /// <summary>
        /// Motherboard group identification of B0060607.
        /// </summary>
        MGID_B0060607 = 0xB0060607,
        /// <summary>
        /// Motherboard group identification of B1060607.
        /// </summary>
        MGID_B1060607 = 0xB1060607,
        /// <summary>
        /// Motherboard group identification of B0050607.
        /// </summary>
        MGID_B0050607 = 0xB0050607,
        /// <summary>
        /// Motherboard group identification of B0040607.
        /// </summary>
        MGID_B0040607 = 0xB0040607,
        /// <summary>
        /// Motherboard group identification of B1040607.
        /// </summary>
        MGID_B1040607 = 0xB1040607,
        /// <summary>
        /// Motherboard group identification of B0030607.
        /// </summary>
        MGID_B0030607 = 0xB0030607,
        /// <summary>
        /// Motherboard group identification of B1030607.
        /// </summary>
        MGID_B1030607 = 0xB1030607,
        /// <summary>
        /// Motherboard group identification of B2030607.
        /// </summary>
        MGID_B2030607 = 0xB2030607,
        /// <summary>
        /// Motherboard group identification of B0030407.
        /// </summary>
        MGID_B0030407 = 0xB0030407,
        /// <summary>
        /// Motherboard group identification of B0020407.
        /// </summary>
        MGID_B0020407 = 0xB0020407,
        /// <summary>
        /// Motherboard group identification of B1020407.
        /// </summary>
        MGID_B1020407 = 0xB1020407,

        // Names the environment-control library (045) gives some groups; each carries its group number in its name.
        /// <summary>
        /// Motherboard group identification of 30020407 (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP0030020407 = 0x30020407,
        /// <summary>
        /// Motherboard group identification of 30030407 (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP0030030407 = 0x30030407,
        /// <summary>
        /// Motherboard group identification of 30040607 (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP0030040607 = 0x30040607,
        /// <summary>
        /// Motherboard group identification of 30050607 (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP0030050607 = 0x30050607,
        /// <summary>
        /// Motherboard group identification of 3008090B (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP003008090B = 0x3008090B,
        /// <summary>
        /// Motherboard group identification of 31020407 (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP0031020407 = 0x31020407,
        /// <summary>
        /// Motherboard group identification of 31050607 (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP0031050607 = 0x31050607,
        /// <summary>
        /// Motherboard group identification of 3108090B (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP003108090B = 0x3108090B,
        /// <summary>
        /// Motherboard group identification of 32050607 (named by the board series).
        /// </summary>
        INTEL_300SERIES_GROUP0032050607 = 0x32050607,
        /// <summary>
        /// Motherboard group identification of 20050809 (named by the board series).
        /// </summary>
        MGID20050809 = 0x20050809,
        /// <summary>
        /// Motherboard group identification of 2005080B (named by the board series).
        /// </summary>
        MGID2005080B = 0x2005080B,
        /// <summary>
        /// Motherboard group identification of 2008090B (named by the board series).
        /// </summary>
        MGID2008090B = 0x2008090B,
        /// <summary>
        /// Motherboard group identification of 2108090B (named by the board series).
        /// </summary>
        MGID2108090B = 0x2108090B,
        /// <summary>
        /// Motherboard group identification of 2208090B (named by the board series).
        /// </summary>
        MGID2208090B = 0x2208090B,
        /// <summary>
        /// Motherboard group identification of 2308090B (named by the board series).
        /// </summary>
        MGID2308090B = 0x2308090B,
        /// <summary>
        /// Motherboard group identification of 2408090B (named by the board series).
        /// </summary>
        MGID2408090B = 0x2408090B,
        /// <summary>
        /// Motherboard group identification of 40020407 (named by the board series).
        /// </summary>
        MGID40020407 = 0x40020407,
        /// <summary>
        /// Motherboard group identification of 40030307 (named by the board series).
        /// </summary>
        MGID40030307 = 0x40030307,
        /// <summary>
        /// Motherboard group identification of 40030407 (named by the board series).
        /// </summary>
        MGID40030407 = 0x40030407,
        /// <summary>
        /// Motherboard group identification of 40040607 (named by the board series).
        /// </summary>
        MGID40040607 = 0x40040607,
        /// <summary>
        /// Motherboard group identification of 40050607 (named by the board series).
        /// </summary>
        MGID40050607 = 0x40050607,
        /// <summary>
        /// Motherboard group identification of 4006090B (named by the board series).
        /// </summary>
        MGID4006090B = 0x4006090B,
        /// <summary>
        /// Motherboard group identification of 4008090A (named by the board series).
        /// </summary>
        MGID4008090A = 0x4008090A,
        /// <summary>
        /// Motherboard group identification of 4008090B (named by the board series).
        /// </summary>
        MGID4008090B = 0x4008090B,
        /// <summary>
        /// Motherboard group identification of 41030607 (named by the board series).
        /// </summary>
        MGID41030607 = 0x41030607,
        /// <summary>
        /// Motherboard group identification of 4106090B (named by the board series).
        /// </summary>
        MGID4106090B = 0x4106090B,
        /// <summary>
        /// Motherboard group identification of 42040607 (named by the board series).
        /// </summary>
        MGID42040607 = 0x42040607,
        /// <summary>
        /// Motherboard group identification of 5008090A (named by the board series).
        /// </summary>
        MGID5008090A = 0x5008090A,
        /// <summary>
        /// Motherboard group identification of 5108090A (named by the board series).
        /// </summary>
        MGID5108090A = 0x5108090A,
        /// <summary>
        /// Motherboard group identification of 7106090B (named by the board series).
        /// </summary>
        MGID7106090B = 0x7106090B,
        /// <summary>
        /// Motherboard group identification of 7108090B (named by the board series).
        /// </summary>
        MGID7108090B = 0x7108090B,
        /// <summary>
        /// Motherboard group identification of 710A090A (named by the board series).
        /// </summary>
        MGID710A090A = 0x710A090A,
        /// <summary>
        /// Motherboard group identification of 710A090B (named by the board series).
        /// </summary>
        MGID710A090B = 0x710A090B,
        /// <summary>
        /// Motherboard group identification of 7208090B (named by the board series).
        /// </summary>
        MGID7208090B = 0x7208090B,
        /// <summary>
        /// Motherboard group identification of 730A090B (named by the board series).
        /// </summary>
        MGID730A090B = 0x730A090B,
        /// <summary>
        /// Motherboard group identification of 8008090A (named by the board series).
        /// </summary>
        MGID8008090A = 0x8008090A,
        /// <summary>
        /// Motherboard group identification of 8008090B (named by the board series).
        /// </summary>
        MGID8008090B = 0x8008090B,
        /// <summary>
        /// Motherboard group identification of 800A0909 (named by the board series).
        /// </summary>
        MGID800A0909 = 0x800A0909,
        /// <summary>
        /// Motherboard group identification of 800A090A (named by the board series).
        /// </summary>
        MGID800A090A = 0x800A090A,
        /// <summary>
        /// Motherboard group identification of 8108090A (named by the board series).
        /// </summary>
        MGID8108090A = 0x8108090A,
        /// <summary>
        /// Motherboard group identification of 810A090A (named by the board series).
        /// </summary>
        MGID810A090A = 0x810A090A,
        /// <summary>
        /// Motherboard group identification of 9008090A (named by the board series).
        /// </summary>
        MGID9008090A = 0x9008090A,
        /// <summary>
        /// Motherboard group identification of 9008090B (named by the board series).
        /// </summary>
        MGID9008090B = 0x9008090B,
        /// <summary>
        /// Motherboard group identification of 900A0909 (named by the board series).
        /// </summary>
        MGID900A0909 = 0x900A0909,
        /// <summary>
        /// Motherboard group identification of 900A090A (named by the board series).
        /// </summary>
        MGID900A090A = 0x900A090A,
        /// <summary>
        /// Motherboard group identification of 9108090A (named by the board series).
        /// </summary>
        MGID9108090A = 0x9108090A,
        /// <summary>
        /// Motherboard group identification of 910A090A (named by the board series).
        /// </summary>
        MGID910A090A = 0x910A090A
    }//End of enum MotherboardGroupIdentification
}
