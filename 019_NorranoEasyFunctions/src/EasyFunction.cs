/*
 * Declares the shared vocabulary for the easy functions. It has a header record with signature,
 * buffer length, checksum, revision and descriptor count, and a major/minor version pair. It also
 * has numeric codes naming each voltage, temperature, fan and digital rail reading, and the four
 * device categories. These are plain data; nothing here reads or checks them.
 */
namespace Norrano.EasyFunctions
{
    // Header for function, voltage.... etc
    public struct EASY_FUNCTION_HEADER
    {
        public string signature;
        public int bufferLength;
        public int checksum;
        public int revision;
        public uint deviceDescriptorCount;
    }

    public struct EASY_FUNCTION_VERSION
    {
        public int majorVersion;
        public int minorVersion;
    }

    /// <summary>
    /// Codes are hex and not contiguous: nothing is assigned between 0xA and 0x10 or between 0x19
    /// and 0x20, so code must not step through them by adding one.
    /// </summary>
    public enum EASY_HEALTH_APPLICATION_ID
    {
        VCORE = 0x1,
        VSA = 0x2,
        VCC3 = 0x3,
        VCC = 0x4,
        VP12 = 0x5,
        VBAT = 0x6,
        VDDR15_CH_AB = 0x7,
        VDDR15_CH_CD = 0x8,
        CPU_TIN1 = 0x9,
        PCH_TIN1 = 0xA,

        SYSTEM_TEMPERATURE_1 = 0x10,
        SYSTEM_TEMPERATURE_2 = 0x11,
        SYSTEM_TEMPERATURE_3 = 0x12,
        SYSTEM_TEMPERATURE_4 = 0x13,

        CPU_FAN = 0x14,
        SYSTEM_FAN_1 = 0x15,
        SYSTEM_FAN_2 = 0x16,
        SYSTEM_FAN_3 = 0x17,
        SYSTEM_FAN_4 = 0x18,
        SYSTEM_FAN_5 = 0x19,
        SYSTEM_FAN_6 = 0x20,
        POWER_FAN_1 = 0x21,
        POWER_FAN_2 = 0x22,
        POWER_FAN_3 = 0x23,
        POWER_FAN_4 = 0x24,

        /// <summary>
        /// Digital codes come in blocks of five, one per rail in the order VCORE, VSA, VDD1, VDD2,
        /// VTT; for example DIGITAL_VDD2_IOUT is 0x105 + 3 = 0x108.
        /// </summary>
        DIGITAL_VCORE_VOLT = 0x100,
        DIGITAL_VSA_VOLT = 0x101,
        DIGITAL_VDD1_VOLT = 0x102,
        DIGITAL_VDD2_VOLT = 0x103,
        DIGITAL_VTT_VOLT = 0x104,

        DIGITAL_VCORE_IOUT = 0x105,
        DIGITAL_VSA_IOUT = 0x106,
        DIGITAL_VDD1_IOUT = 0x107,
        DIGITAL_VDD2_IOUT = 0x108,
        DIGITAL_VTT_IOUT = 0x109,

        DIGITAL_VCORE_PHASE = 0x10A,
        DIGITAL_VSA_PHASE = 0x10B,
        DIGITAL_VDD1_PHASE = 0x10C,
        DIGITAL_VDD2_PHASE = 0x10D,
        DIGITAL_VTT_PHASE = 0x10E,

        DIGITAL_VCORE_TEMPERATURE = 0x10F,
        DIGITAL_VSA_TEMPERATURE = 0x110,
        DIGITAL_VDD1_TEMPERATURE = 0x111,
        DIGITAL_VDD2_TEMPERATURE = 0x112,
        DIGITAL_VTT_TEMPERATURE = 0x113,

        DIGITAL_VCORE_STATE = 0x114,
        DIGITAL_VSA_STATE = 0x115,
        DIGITAL_VDD1_STATE = 0x116,
        DIGITAL_VDD2_STATE = 0x117,
        DIGITAL_VTT_STATE = 0x118
    }

    public enum EASY_HEALTH_DEVICE_TYPE
    {
        Voltage = 0x00,
        Thermal = 0x01,
        Fan = 0x02,
        Instruction = 0x03
    }
}
