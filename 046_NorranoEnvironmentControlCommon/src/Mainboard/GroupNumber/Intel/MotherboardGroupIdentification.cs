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
        MGID910A090A = 0x910A090A,

        // Spellings of the unknown group that the environment-control library (045) uses.
        DEFAULT = MGID_Unknown,
        Dummy = MGID_Unknown,
        Group_Unknown = MGID_Unknown,
        INVALID = MGID_Unknown,
        Invalid = MGID_Unknown,
        NONE = MGID_Unknown,
        None = MGID_Unknown,
        Unknown = MGID_Unknown,
        _UNKNOWN = MGID_Unknown,

        // The OLED display boards of 045's OLEDDisplay: these 32-bit numbers are the group's
        // H number in hex digits with platform digit 0 (which no other member has), so that a
        // board's firmware can report them.
        GroupH02 = 0x00000002,
        GroupH48 = 0x00000048,
        GroupH78 = 0x00000078,
        GroupH317 = 0x00000317,
        GroupH200 = 0x00000200,
        GroupH201 = 0x00000201,

        // Board names the environment-control library (045) tests for that have no group number of their own:
        // numbered above 32 bits, where no BIOS group number lies, so that none of them matches a board.
        A15S_3600_M1HP = 0x100000000,
        AB350M_S2H_V3 = 0x100000001,
        AM21_390_0_7DCD = 0x100000002,
        AM21_392_0_7DCD = 0x100000003,
        AM21_393_0_7EBD = 0x100000004,
        AM21_393_0_7EBJ = 0x100000005,
        AM21_397_0_7DSF = 0x100000006,
        AM21_397_0_7EBJ = 0x100000007,
        AM21_397_0_7Z1J = 0x100000008,
        AM21_39C_0_7GXD = 0x100000009,
        AM21_641_0_7ABUBAG = 0x10000000A,
        AM21_641_0_7ABUXCB = 0x10000000B,
        AM21_641_0_7EBZ = 0x10000000C,
        AM21_641_0_7Z1UBAG = 0x10000000D,
        AM21_642_0_7ABA = 0x10000000E,
        AM21_642_0_7D9R = 0x10000000F,
        AM21_642_0_7DSB = 0x100000010,
        AM21_642_0_7DSC = 0x100000011,
        AM21_644_0_7DSR = 0x100000012,
        AM21_649_0_7ABA = 0x100000013,
        AM21_649_0_7DS1 = 0x100000014,
        AM21_649_0_7EBT = 0x100000015,
        AM21_649_0_7Y41 = 0x100000016,
        B560M_AORUS_ELITE = 0x100000017,
        B560M_DS3H = 0x100000018,
        B560M_DS3H_AC = 0x100000019,
        B560M_DS3H_V2 = 0x10000001A,
        B660E_XE_AX_IT8689 = 0x10000001B,
        B660M_2500_DDR4_IT8689 = 0x10000001C,
        B660M_AORUS_ELITE_AX_DDR4 = 0x10000001D,
        B660M_BSERIES_IT8689 = 0x10000001E,
        B660M_DS3H = 0x10000001F,
        B660M_SSERIES_IT8689 = 0x100000020,
        B660M_SSERIES_PRO_DDR4_IT8689 = 0x100000021,
        B660M_SSERIES_PRO_IT8689 = 0x100000022,
        B660SelteviaElite = 0x100000023,
        B660_AORUS_XTREME_DDR5_CDR = 0x100000024,
        B660_GAMINGX_AX_IT8689 = 0x100000025,
        B660_IT8689 = 0x100000026,
        B660_UD_AC_DDR4_IT8689 = 0x100000027,
        B75M_D3H = 0x100000028,
        B75M_D3H_Rev10 = 0x100000029,
        B760M_DS3H_AX = 0x10000002A,
        B760_D3K = 0x10000002B,
        BIOS_E84_1_H310N_WIFI = 0x10000002C,
        BM21_393_0_7FEP = 0x10000002D,
        BM21_395_0_7CFD = 0x10000002E,
        BM21_396_0_7CFD = 0x10000002F,
        BM21_641_0_7EBA = 0x100000030,
        BM21_641_0_7EBR = 0x100000031,
        BPM_X299_GAMING_9W = 0x100000032,
        BPM_X599_GAMING_X = 0x100000033,
        BPM_Z390_DESIGNARE = 0x100000034,
        G34U_Z690_AORUS_ULTRA_ERP = 0x100000035,
        G34X_Z690_AORUS_MASTER = 0x100000036,
        GA_970A_D3 = 0x100000037,
        GA_970A_D3P = 0x100000038,
        GA_990FXA_D2 = 0x100000039,
        GA_990FXA_D2P = 0x10000003A,
        GA_990FXA_D3H = 0x10000003B,
        GA_990FXA_D3P = 0x10000003C,
        GA_990XA_D2 = 0x10000003D,
        GA_990XA_D3 = 0x10000003E,
        GA_990XA_D3_Rev10 = 0x10000003F,
        GA_E7600M_D3H = 0x100000040,
        GA_E7600M_D3HP = 0x100000041,
        GA_WCD_AMD_Asus = 0x100000042,
        GA_WCD_AMD_Comparable = 0x100000043,
        GA_WCD_AMD_LowCost = 0x100000044,
        GroupID_A1X_Z299X_Gaming_7 = 0x10000004B,
        GroupID_A1X_Z299_Aorus_Gaming_7 = 0x10000004C,
        GroupID_GA_X299G_Aorus_Waterforce = 0x10000004D,
        GroupID_GA_Z390_Aorus_Waterforce = 0x10000004E,
        GroupID_GA_Z490_Aorus_Waterforce_X = 0x10000004F,
        GroupID_GA_Z590_Aorus_Xtreme_Waterforce = 0x100000050,
        GroupID_GA_Z690_Aorus_Xtreme_Waterforce = 0x100000051,
        GroupID_X299_Aorus_Gaming_5 = 0x100000052,
        GroupID_X299_Aorus_Gaming_7 = 0x100000053,
        GroupID_X299_Aorus_Gaming_K7 = 0x100000054,
        GroupID_X299_Aorus_Master = 0x100000055,
        GroupID_X299_Aorus_Ultra_Gaming = 0x100000056,
        GroupID_X299_Aorus_Xtreme = 0x100000057,
        GroupID_X299_Designare_Ex = 0x100000058,
        GroupID_X299_Gaming_7 = 0x100000059,
        GroupID_X299_Gaming_7_Pro = 0x10000005A,
        GroupID_X599_Aorus_Pro_WiFi = 0x10000005B,
        GroupID_Z370_Aorus_Gaming_7 = 0x10000005C,
        GroupID_Z370_Aorus_Ultra_Gaming = 0x10000005D,
        GroupID_Z390_Aorus_Master = 0x10000005E,
        GroupID_Z390_Aorus_Xtreme = 0x10000005F,
        GroupID_Z390_Designare = 0x100000060,
        H310D3 = 0x100000061,
        H310M_D3H = 0x100000062,
        H510M_S2H = 0x100000063,
        H570_UD = 0x100000064,
        H610I_2500_DDR4_IT8689 = 0x100000065,
        H610I_2500_DDR5_IT8689 = 0x100000066,
        H670_D_DDR4_IT8689 = 0x100000067,
        H77M_D3H = 0x100000068,
        H81M_D3H = 0x100000069,
        Health0000_00 = 0x10000006A,
        Health1086_67 = 0x10000006B,
        Health1086_6F = 0x10000006C,
        Health1118_67 = 0x10000006D,
        Health1118_6F = 0x10000006E,
        Health1177_16 = 0x10000006F,
        Health1177_1E = 0x100000070,
        Health1177_67 = 0x100000071,
        Health1177_6F = 0x100000072,
        Health1194B_16 = 0x100000073,
        Health255_04 = 0x100000074,
        Health255_06 = 0x100000075,
        Health255_07 = 0x100000076,
        Health255_0F = 0x100000077,
        Health255_23 = 0x100000078,
        Health255_37 = 0x100000079,
        Health255_47 = 0x10000007A,
        Health255_67 = 0x10000007B,
        IT8686_450_PCIEX16 = 0x10000007C,
        IT8686_AMD = 0x10000007D,
        IT8686_AMD_Z590AORUS = 0x10000007E,
        IT8686_B460_AORUS = 0x10000007F,
        IT8686_B460_PCIEX16 = 0x100000080,
        IT8686_H410 = 0x100000081,
        IT8686_H470_PCIEX16 = 0x100000082,
        IT8686_PCIEX16 = 0x100000083,
        IT8686_Pcix16 = 0x100000084,
        IT8686_Pcix16_Cpu_a = 0x100000085,
        IT8686_Pcix16_Cpu_b = 0x100000086,
        IT8686_SkyLake_PCIEX16 = 0x100000087,
        IT8686_Z177_PCIEX16 = 0x100000088,
        IT8686_Z490_4_SATA_HEADER = 0x100000089,
        IT8686_Z590 = 0x10000008A,
        IT8686_Z590AORUS = 0x10000008B,
        IT8686_z490_AORUS = 0x10000008C,
        IT8689_AMD = 0x10000008D,
        IT8689_AMD_B650AORUS = 0x10000008E,
        IT8689_AMD_Z690AORUS = 0x10000008F,
        IT8689_B660 = 0x100000090,
        IT8689_H610 = 0x100000091,
        IT8689_PCIEX16 = 0x100000092,
        IT8689_Pcix16 = 0x100000093,
        IT8689_Pcix16_Cpu_a = 0x100000094,
        IT8689_Pcix16_Cpu_b = 0x100000095,
        IT8689_Z690AORUS = 0x100000096,
        IT8689_z690 = 0x100000097,
        IT8692_AMD_PCIEX16 = 0x100000098,
        IT8892_AMD_PCIEX16 = 0x100000099,
        Intel200BX = 0x10000009A,
        Intel200HX = 0x10000009B,
        Intel200HX_1 = 0x10000009C,
        Intel200S = 0x10000009D,
        Intel200S_1 = 0x10000009E,
        Intel200X = 0x10000009F,
        Intel200X_1 = 0x1000000A0,
        Intel300BX = 0x1000000A1,
        Intel300S = 0x1000000A2,
        Intel300S_1 = 0x1000000A3,
        Intel300S_2 = 0x1000000A4,
        Intel300X = 0x1000000A5,
        Intel300X_1 = 0x1000000A6,
        Intel300X_2 = 0x1000000A7,
        Intel390BX = 0x1000000A8,
        Intel390BX_1 = 0x1000000A9,
        Intel390BX_2 = 0x1000000AA,
        Intel390BX_3 = 0x1000000AB,
        Intel390X = 0x1000000AC,
        Intel390X_1 = 0x1000000AD,
        Intel390X_2 = 0x1000000AE,
        Intel390X_3 = 0x1000000AF,
        Intel390X_4 = 0x1000000B0,
        Intel390X_5 = 0x1000000B1,
        Intel390X_VA = 0x1000000B2,
        Intel490 = 0x1000000B3,
        Intel490_1 = 0x1000000B4,
        Intel490_10 = 0x1000000B5,
        Intel490_11 = 0x1000000B6,
        Intel490_12 = 0x1000000B7,
        Intel490_13 = 0x1000000B8,
        Intel490_2 = 0x1000000B9,
        Intel490_3 = 0x1000000BA,
        Intel490_4 = 0x1000000BB,
        Intel490_5 = 0x1000000BC,
        Intel490_6 = 0x1000000BD,
        Intel490_7 = 0x1000000BE,
        Intel490_8 = 0x1000000BF,
        Intel490_9 = 0x1000000C0,
        Intel490_VM = 0x1000000C1,
        Intel590S = 0x1000000C2,
        Intel590S_1 = 0x1000000C3,
        Intel590S_2 = 0x1000000C4,
        Intel590S_3 = 0x1000000C5,
        Intel590S_4 = 0x1000000C6,
        Intel590S_5 = 0x1000000C7,
        Intel590X = 0x1000000C8,
        Intel590X_1 = 0x1000000C9,
        Intel590X_2 = 0x1000000CA,
        Intel590X_3 = 0x1000000CB,
        Intel590X_4 = 0x1000000CC,
        Intel590X_5 = 0x1000000CD,
        Intel590X_6 = 0x1000000CE,
        Intel590X_7 = 0x1000000CF,
        Intel590X_8 = 0x1000000D0,
        Intel590X_BA = 0x1000000D1,
        Intel590X_CS = 0x1000000D2,
        Intel690_CoreID = 0x1000000D3,
        Intel690_CoreID_VA = 0x1000000D4,
        Intel690_CoreP = 0x1000000D5,
        Intel690_CorePG = 0x1000000D6,
        Intel690_CorePG_1 = 0x1000000D7,
        Intel690_CorePG_10 = 0x1000000D8,
        Intel690_CorePG_11 = 0x1000000D9,
        Intel690_CorePG_12 = 0x1000000DA,
        Intel690_CorePG_13 = 0x1000000DB,
        Intel690_CorePG_14 = 0x1000000DC,
        Intel690_CorePG_15 = 0x1000000DD,
        Intel690_CorePG_2 = 0x1000000DE,
        Intel690_CorePG_3 = 0x1000000DF,
        Intel690_CorePG_4 = 0x1000000E0,
        Intel690_CorePG_5 = 0x1000000E1,
        Intel690_CorePG_6 = 0x1000000E2,
        Intel690_CorePG_7 = 0x1000000E3,
        Intel690_CorePG_8 = 0x1000000E4,
        Intel690_CorePG_9 = 0x1000000E5,
        Intel690_VM = 0x1000000E6,
        Intel790_CoreXID = 0x1000000E7,
        Intel790_CoreXID_1 = 0x1000000E8,
        Intel790_CoreXID_2 = 0x1000000E9,
        Intel790_CoreXIG = 0x1000000EA,
        Intel790_CoreXIG_1 = 0x1000000EB,
        Intel790_CoreXIG_10 = 0x1000000EC,
        Intel790_CoreXIG_11 = 0x1000000ED,
        Intel790_CoreXIG_12 = 0x1000000EE,
        Intel790_CoreXIG_13 = 0x1000000EF,
        Intel790_CoreXIG_14 = 0x1000000F0,
        Intel790_CoreXIG_2 = 0x1000000F1,
        Intel790_CoreXIG_3 = 0x1000000F2,
        Intel790_CoreXIG_4 = 0x1000000F3,
        Intel790_CoreXIG_5 = 0x1000000F4,
        Intel790_CoreXIG_6 = 0x1000000F5,
        Intel790_CoreXIG_7 = 0x1000000F6,
        Intel790_CoreXIG_8 = 0x1000000F7,
        Intel790_CoreXIG_9 = 0x1000000F8,
        Intel790_CoreXIG_CS = 0x1000000F9,
        Intel790_SRXID = 0x1000000FA,
        Intel890 = 0x1000000FB,
        Intel890_1 = 0x1000000FC,
        Intel890_10 = 0x1000000FD,
        Intel890_11 = 0x1000000FE,
        Intel890_12 = 0x1000000FF,
        Intel890_13 = 0x100000100,
        Intel890_14 = 0x100000101,
        Intel890_15 = 0x100000102,
        Intel890_16 = 0x100000103,
        Intel890_17 = 0x100000104,
        Intel890_2 = 0x100000105,
        Intel890_3 = 0x100000106,
        Intel890_4 = 0x100000107,
        Intel890_5 = 0x100000108,
        Intel890_6 = 0x100000109,
        Intel890_7 = 0x10000010A,
        Intel890_8 = 0x10000010B,
        Intel890_9 = 0x10000010C,
        Intel990_ChipsetID = 0x10000010D,
        Intel990_ChipsetID_1 = 0x10000010E,
        Intel990_ChipsetID_2 = 0x10000010F,
        Intel990_ChipsetID_3 = 0x100000110,
        Intel990_CoreID = 0x100000111,
        Intel990_CoreID_1 = 0x100000112,
        Intel990_CoreID_VA = 0x100000113,
        Intel990_MPD = 0x100000114,
        IntelA1WUD3H_V2 = 0x100000115,
        IntelA1XD3H = 0x100000116,
        IntelX299G50 = 0x100000117,
        IntelX299G51 = 0x100000118,
        IntelX299GX = 0x100000119,
        IntelX299GX_1 = 0x10000011A,
        IntelX299X = 0x10000011B,
        IntelX299X_1 = 0x10000011C,
        IntelX299X_2 = 0x10000011D,
        IntelX299X_3 = 0x10000011E,
        IntelX299X_4 = 0x10000011F,
        IntelX299_1 = 0x100000120,
        Legacy_MGID1006090B_MotherboardGroupIdentification = 0x100000121,
        Legacy_MGID4006090B_MotherboardGroupIdentification = 0x100000122,
        Legacy_MGID4106090B_MotherboardGroupIdentification = 0x100000123,
        Legacy_MGID6406090B_MotherboardGroupIdentification = 0x100000124,
        MGID_20090009_09 = 0x100000125,
        MGID_20090109_09 = 0x100000126,
        MGID_20110009_09 = 0x100000127,
        MGID_20110105_09 = 0x100000128,
        MGID_20110205_09 = 0x100000129,
        MSI_SuperServer_v0201 = 0x10000012A,
        MSI_Z87_DDR3_v0100 = 0x10000012B,
        MSI_Z87_DDR3_v0101 = 0x10000012C,
        MSI_Z87_DDR3_v0103 = 0x10000012D,
        MSI_Z87_DDR3_v0104 = 0x10000012E,
        MSI_Z87_DDR3_v0901 = 0x10000012F,
        MSI_Z87_DDR3_v0902 = 0x100000130,
        MSI_Z87_DDR3_v0903 = 0x100000131,
        MSI_Z87_DDR3_v0907 = 0x100000132,
        MSI_Z87_DDR3_v1209 = 0x100000133,
        MSI_Z97_DDR3_v0101 = 0x100000134,
        MSI_Z97_DDR4_v0101 = 0x100000135,
        MSI_Z97_DDR4_v0102 = 0x100000136,
        MSI_Z97_DDR4_v0105 = 0x100000137,
        MSI_Z97_DDR4_v0106 = 0x100000138,
        NULL = 0x100000139,
        Norrano_Intel_990_Series_ITE8687E_XA = 0x10000013A,
        Norrano_Intel_990_Series_ITE8687E_XB = 0x10000013B,
        Norrano_Intel_990_Series_ITE8688E_AXCE_V2 = 0x10000013C,
        Norrano_Intel_990_Series_ITE8688E_AXP_V2 = 0x10000013D,
        Norrano_Intel_990_Series_ITE8688E_AX_V2 = 0x10000013E,
        Norrano_Intel_990_Series_ITE8688E_AX_V2_ITE8879E_XE_V2 = 0x10000013F,
        Norrano_Intel_990_Series_ITE8688E_S_V2 = 0x100000140,
        Norrano_Intel_990_Series_ITE8688E_S_V2_ITE8879E_XE_V3_eSPI = 0x100000141,
        NotSupport = 0x100000142,
        PL_Z87_DDR3_v0101 = 0x100000143,
        PL_Z87_DDR3_v0103 = 0x100000144,
        PL_Z97_DDR3_v0101 = 0x100000145,
        Pdn = 0x100000146,
        Seltevia_X299X_Gaming_7 = 0x100000147,
        Seltevia_X299_Gaming_7 = 0x100000148,
        Seltevia_X299_Gaming_9W = 0x100000149,
        Seltevia_X299_Gaming_9_AC = 0x10000014A,
        TRX40_AORUS_PRO_CDR = 0x10000014B,
        TRX40_AORUS_XTREME_DDR4_CDR = 0x10000014C,
        UNKONWN = 0x10000014D,
        X11_GAMING_DC3_DC5_IT8689 = 0x10000014E,
        X11_UD_IT8689 = 0x10000014F,
        X12_GAMING_DC3_IT8689 = 0x100000150,
        X299XDeviceduelChildoneAndChildthree = 0x100000151,
        X299XDeviceduelChildtwoAndChildthree = 0x100000152,
        X299XDeviceduelParentAndChildtwo = 0x100000153,
        X299XOverclockParent = 0x100000154,
        X299XParent = 0x100000155,
        X299X_AORUS_DDR4_CDR = 0x100000156,
        X299X_AORUS_XTREME_DDR4_CDR = 0x100000157,
        X299_AORUS_Gaming_3PRO_Rev_1x = 0x100000158,
        X299_AORUS_MASTER_Rev10_MGID = 0x100000159,
        X299_AORUS_Master_Rev_11 = 0x10000015A,
        X299_AORUS_Xtreme_Rev_12 = 0x10000015B,
        X299_DESIGNARE_EX_Rev10_MGID = 0x10000015C,
        X299_GAMING_5_VER_10 = 0x10000015D,
        X299_GAMING_7_PRO_VER_10 = 0x10000015E,
        X299_Gaming_G1_Rev_1x = 0x10000015F,
        X299_Gaming_G1_WIFI_Rev_10 = 0x100000160,
        X570AORUSMASTER = 0x100000161,
        Z370_Seltevia_Gaming_5 = 0x100000162,
        Z390_AORUS_MASTER_GROUP = 0x100000163,
        Z390_AORUS_PRO_GROUP = 0x100000164,
        Z390_AORUS_ULTRA_GROUP = 0x100000165,
        Z390_AORUS_XTREME_GROUP = 0x100000166,
        Z390_AORUS_XTREME_REV10_GROUP = 0x100000167,
        Z390_AORUS_XTREME_WATERFORCE_GROUP = 0x100000168,
        Z390_DESIGNARE = 0x100000169,
        Z390_DESIGNARE_GROUP = 0x10000016A,
        Z390_GAMING_X_GROUP = 0x10000016B,
        Z390_I_AORUS_PRO_WIFI_GROUP = 0x10000016C,
        Z390_M_GAMING_GROUP = 0x10000016D,
        Z390_SELTEVIA_X563_AERO_X564_MASTER = 0x10000016E,
        Z390_SELTEVIA_XTREME = 0x10000016F,
        Z390_SELTEVIA_Z564_MASTER = 0x100000170,
        Z390_UD_GROUP = 0x100000171,
        Z590_AORUS_MASTER = 0x100000172,
        Z590_AORUS_MASTER_CDR = 0x100000173,
        Z590_AORUS_PRO = 0x100000174,
        Z590_AORUS_XTREME = 0x100000175,
        Z590_AORUS_XTREME_CDR = 0x100000176,
        Z590_D = 0x100000177,
        Z590_UD2_AC = 0x100000178,
        Z590_UD2_AC_V2 = 0x100000179,
        Z590_VISION_G = 0x10000017A,
        Z690AeroD = 0x10000017B,
        Z690AviveX = 0x10000017C,
        Z690Gen4 = 0x10000017D,
        Z690SelteviaElite = 0x10000017E,
        Z690SelteviaMaster = 0x10000017F,
        Z690SelteviaXtreme = 0x100000180,
        Z690Vision_D = 0x100000181,
        Z690_AORUS_MASTER_DDR4_F20 = 0x100000182,
        Z690_AORUS_MASTER_DDR5_F20 = 0x100000183,
        Z690_D_DDR4_IT8689 = 0x100000184,
        Z690_TACHYON_BIOS_F20A = 0x100000185,
        Z690_TACHYON_BIOS_F22 = 0x100000186,
        Z690_TACHYON_BIOS_F23 = 0x100000187,
        Z690_TACHYON_BIOS_F24 = 0x100000188,
        Z690_TACHYON_D4_BIOS_F20A = 0x100000189,
        Z690_TACHYON_D4_BIOS_F21 = 0x10000018A,
        Z690_TACHYON_D4_PLUS_BIOS_F20A = 0x10000018B,
        Z690_TACHYON_D4_PLUS_BIOS_F24 = 0x10000018C,
        Z690_UD_AX_DDR4_BIOS_F20A = 0x10000018D,
        Z690_UD_AX_DDR4_BIOS_F22 = 0x10000018E,
        Z690_UD_AX_DDR4_BIOS_F24 = 0x10000018F,
        Z690_UD_AX_DDR4_BIOS_F25 = 0x100000190,
        Z690_UD_AX_DDR4_IT8689 = 0x100000191,
        Z690_UD_AX_DDR5_BIOS_F20A = 0x100000192,
        Z690_UD_AX_DDR5_BIOS_F21 = 0x100000193,
        Z690_UD_AX_DDR5_BIOS_F22 = 0x100000194,
        Z690_UD_AX_IT8689 = 0x100000195,
        Z690_UD_DDR4_BIOS_F20A = 0x100000196,
        Z690_UD_DDR4_BIOS_F23 = 0x100000197,
        Z690_UD_DDR4_IT8689 = 0x100000198,
        Z690_UD_DDR5_BIOS_F20A = 0x100000199,
        Z690_UD_IT8689 = 0x10000019A,
        Z790AORUSELITEAX_V1_0 = 0x10000019B,
        Z790AORUSELITEAX_V1_1 = 0x10000019C,
        Z790AORUSELITE_V1_0 = 0x10000019D,
        Z790AORUSELITE_V1_1 = 0x10000019E,
        Z790AORUSMASTERAX_V1_0 = 0x10000019F,
        Z790AORUSMASTERAX_V1_1 = 0x1000001A0,
        Z790AORUSMASTER_V1_0 = 0x1000001A1,
        Z790AORUSMASTER_V1_1 = 0x1000001A2,
        Z790AORUSPROAX_V1_0 = 0x1000001A3,
        Z790AORUSPRO_V1_0 = 0x1000001A4,
        Z790AORUSPRO_V1_1 = 0x1000001A5,
        Z790AORUSULTRAAX_V1_0 = 0x1000001A6,
        Z790AORUSULTRA_V1_0 = 0x1000001A7,
        Z790AORUSULTRA_V1_1 = 0x1000001A8,
        Z790AORUSXTREMEAX_V1_0 = 0x1000001A9,
        Z790AORUSXTREMEWB_V1_0 = 0x1000001AA,
        Z790AORUSXTREMEWB_V1_1 = 0x1000001AB,
        Z790AORUSXTREMEX_V1_0 = 0x1000001AC,
        Z790AORUSXTREME_V1_0 = 0x1000001AD,
        Z790AORUSXTREME_V1_1 = 0x1000001AE,
        Z790_AERO_G = 0x1000001AF,
        Z790_AORUS_MASTER_CDR = 0x1000001B0,
        Z790_D = 0x1000001B1,
        Z790_DECO = 0x1000001B2,
        Z790_Eagle_AX = 0x1000001B3,
        Z790_Seltevia_Elite_X = 0x1000001B4,
        Z790_Seltevia_Master = 0x1000001B5,
        Z790_Seltevia_Master_X = 0x1000001B6,
        Z790_UD_AC = 0x1000001B7,
        Z790_X1926_1863_1507 = 0x1000001B8,
        Z790_X1930_1879_1522 = 0x1000001B9,
        Z790_X1933_1859_1504 = 0x1000001BA,
        Z790_X1933_1877_1505_1 = 0x1000001BB,
        Z790_X1933_1877_1505_2 = 0x1000001BC,
        Z790_X1933_1878_1521 = 0x1000001BD,
        Z790_X1934_1860_1505 = 0x1000001BE,
        Z790_X2360_1860_1505 = 0x1000001BF,
        Z790_X2360_1861_1505 = 0x1000001C0,
        Z790_X2361_1862_1506 = 0x1000001C1,
        Z790_X2362_1864_1508 = 0x1000001C2,
        Z790_X2363_1865_1509 = 0x1000001C3,
        Z790_X2364_1866_1510 = 0x1000001C4,
        Z790_X2364_1867_1510 = 0x1000001C5,
        Z790_X2365_1868_1511 = 0x1000001C6,
        Z790_X2365_1869_1511 = 0x1000001C7,
        Z790_X2366_1870_1512 = 0x1000001C8,
        Z790_X2367_1871_1513 = 0x1000001C9,
        Z790_X2368_1872_1514 = 0x1000001CA,
        Z790_X2368_1873_1514 = 0x1000001CB,
        _302_8686_2 = 0x1000001CC,
        _302_8686_3 = 0x1000001CD,
        _302_8688_2 = 0x1000001CE,
        _302_8688_3 = 0x1000001CF,
        _302_8688_4 = 0x1000001D0,
        _309_8688_1 = 0x1000001D1,
        _310_8688_1 = 0x1000001D2,
        _310_8688_2 = 0x1000001D3,
        _310_8688_3 = 0x1000001D4,
        _98C_8686_2 = 0x1000001D5,
        _98C_8686_3 = 0x1000001D6,
        _98C_8688_1 = 0x1000001D7,
        _98C_8688_2 = 0x1000001D8,
        _98C_8688_3 = 0x1000001D9,
        _98C_8688_4 = 0x1000001DA,
        _98C_8693_1 = 0x1000001DB,
        _98C_8693_2 = 0x1000001DC
    }//End of enum MotherboardGroupIdentification
}
