/*
 * Defines the shared data contracts for the feature kinds: a header struct, a version struct,
 * enums of health application IDs and device types, and one interface each for health, smart fan,
 * setup and voltage. The health, setup and voltage interfaces share one pattern. Supported and
 * DeviceCount report what is available, and GetCurrentValue fills either one description chosen by
 * device index or a whole list passed by ref. GetTitle returns a string through an out parameter,
 * and WriteAllBytes takes a file path and returns an Int32. Only setup and voltage add
 * SetCurrentValue, so health is read-only through this contract.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    /// <summary>
    /// Plain value type with public fields; copies are independent, so a header passed or returned
    /// by value must be written back to change the original.
    /// </summary>
    public struct EASY_FUNCTION_HEADER
    {
        public String signature;
        public Int32 bufferLength;
        public Int32 checksum;
        public Int32 revision;
        public UInt32 deviceDescriptorCount;
    }

    public struct EASY_FUNCTION_VERSION
    {
        public Int32 majorVersion;
        public Int32 minorVersion;
    }

    /// <summary>
    /// Values fall into ranges: a first group from 0x01 to 0x0A, temperatures and fans from 0x10,
    /// and digital readings from 0x100; all of them fit the UInt16 applicationID taken by
    /// IEasyHealth.GetTitle.
    /// </summary>
    public enum EASY_HEALTH_APPLICATION_ID
    {
        VCORE = 0x00000001,
        VSA = 0x00000002,
        VCC3 = 0x00000003,
        VCC = 0x00000004,
        VP12 = 0x00000005,
        VBAT = 0x00000006,
        VDDR15_CH_AB = 0x00000007,
        VDDR15_CH_CD = 0x00000008,
        CPU_TIN1 = 0x00000009,
        PCH_TIN1 = 0x0000000A,

        SYSTEM_TEMPERATURE_1 = 0x00000010,
        SYSTEM_TEMPERATURE_2 = 0x00000011,
        SYSTEM_TEMPERATURE_3 = 0x00000012,
        SYSTEM_TEMPERATURE_4 = 0x00000013,
        CPU_FAN = 0x00000014,
        SYSTEM_FAN_1 = 0x00000015,
        SYSTEM_FAN_2 = 0x00000016,
        SYSTEM_FAN_3 = 0x00000017,
        SYSTEM_FAN_4 = 0x00000018,
        SYSTEM_FAN_5 = 0x00000019,
        /// <summary>
        /// Jumps from 0x19 to 0x20, so 0x1A through 0x1F are unused and the POWER_FAN values
        /// continue from 0x21.
        /// </summary>
        SYSTEM_FAN_6 = 0x00000020,
        POWER_FAN_1 = 0x00000021,
        POWER_FAN_2 = 0x00000022,
        POWER_FAN_3 = 0x00000023,
        POWER_FAN_4 = 0x00000024,

        DIGITAL_VCORE_VOLT = 0x00000100,
        DIGITAL_VSA_VOLT = 0x00000101,
        DIGITAL_VDD1_VOLT = 0x00000102,
        DIGITAL_VDD2_VOLT = 0x00000103,
        DIGITAL_VTT_VOLT = 0x00000104,
        DIGITAL_VCORE_IOUT = 0x00000105,
        DIGITAL_VSA_IOUT = 0x00000106,
        DIGITAL_VDD1_IOUT = 0x00000107,
        DIGITAL_VDD2_IOUT = 0x00000108,
        DIGITAL_VTT_IOUT = 0x00000109,
        DIGITAL_VCORE_PHASE = 0x0000010A,
        DIGITAL_VSA_PHASE = 0x0000010B,
        DIGITAL_VDD1_PHASE = 0x0000010C,
        DIGITAL_VDD2_PHASE = 0x0000010D,
        DIGITAL_VTT_PHASE = 0x0000010E,
        DIGITAL_VCORE_TEMPERATURE = 0x0000010F,
        DIGITAL_VSA_TEMPERATURE = 0x00000110,
        DIGITAL_VDD1_TEMPERATURE = 0x00000111,
        DIGITAL_VDD2_TEMPERATURE = 0x00000112,
        DIGITAL_VTT_TEMPERATURE = 0x00000113,
        DIGITAL_VCORE_STATE = 0x00000114,
        DIGITAL_VSA_STATE = 0x00000115,
        DIGITAL_VDD1_STATE = 0x00000116,
        DIGITAL_VDD2_STATE = 0x00000117,
        DIGITAL_VTT_STATE = 0x00000118,
    }

    /// <summary>
    /// Zero-based, so a default-initialized field of this type reads as Voltage.
    /// </summary>
    public enum EASY_HEALTH_DEVICE_TYPE
    {
        Voltage = 0,
        Thermal = 1,
        Fan = 2,
        Instruction = 3
    }

    public interface IEasyHealth
    {
        //From EasyFunctionSupportStatus
        Boolean Supported { get; }

        //From EasyLanguagePack
        Boolean           LanguagePackSupported { get; }

        //From EasyFunctionInformationMessage
        UInt32       DeviceCount { get; }

        // ** Data Method **

        void GetCurrentValue(
                UInt64 ulDeviceIndex,
                ref EasyHealthDeviceDescription pEasyHealthDeviceDescription
                );

        /// <summary>
        /// Batch form: the caller's list is passed by ref, so an implementation may replace the
        /// list as well as fill it.
        /// </summary>
        void GetCurrentValue(ref
                System.Collections.Generic.List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions
                );

        // ** String Method **
        void GetTitle(
                UInt16 applicationID,
                out String pTitle
                );

        /// <summary>
        /// Reports its outcome as an Int32; how that number is coded is left to each
        /// implementation.
        /// </summary>
        Int32   WriteAllBytes(String filePath);
    }

    /// <summary>
    /// Unlike the other interfaces, Supported here has a setter, and there is no device data, only
    /// a group number and Poke.
    /// </summary>
    public interface IEasySmartFan
    {
        //From IEasyFunctionHeader
        Boolean Supported { get; set; }

        // ** Get/Set State Parameter **
        void GetGroupNumber(out UInt32 pGroupNumber);
        /// <summary>
        /// Same query with a 64-bit out value; the two overloads differ only by the out parameter's
        /// type.
        /// </summary>
        void GetGroupNumber(out UInt64 pGroupNumber);

        // ** Setting Parameter Method ** 
        Boolean Poke();
        Boolean IsPokeSupported();
    }

    public interface IEasySetup
    {
        // ** Support Request Method ** 
        //From EasyFunctionSupportStatus
        Boolean Supported { get; }

        //From EasyLanguagePack
        Boolean LanguagePackSupported { get; }

        //From EasyFunctionInformationMessage
        uint DeviceCount { get; }

        // ** Data Method **
        void GetCurrentValue(
                UInt64 ulDeviceIndex,
                ref  EasySetupDeviceDescription pEasySetupDeviceDescription
                );

        void GetCurrentValue(
                ref System.Collections.Generic.List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions
                );

        /// <summary>
        /// Writes one value to the device at ulDeviceIndex; the list overload below does the same
        /// for many EasyCurrentValue pairs.
        /// </summary>
        void SetCurrentValue(
                UInt64 ulDeviceIndex,
                UInt64 newValue
                );

        void SetCurrentValue
                (System.Collections.Generic.List<EasyCurrentValue> oEasyCurrentValues
                );

        // ** String Method **
        void GetTitle(
                UInt16 stringTokenId,
                out String pTitle
                );

        // ** Write to passing buffer **
        Int32 WriteAllBytes(String filePath);
    }

    /// <summary>
    /// Same shape as IEasySetup, except that GetTitle takes a UInt64 token where setup takes a
    /// UInt16.
    /// </summary>
    public interface IEasyVoltage
    {
        //From EasyFunctionSupportStatus
        Boolean Supported { get; }

        //From EasyLanguagePack
        Boolean LanguagePackSupported { get; }

        //From EasyFunctionInformationMessage
        UInt32 DeviceCount { get; }

        // ** Data Method **
        void GetCurrentValue(
            UInt64 ulDeviceIndex,
            ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription);

        void GetCurrentValue(
            ref System.Collections.Generic.List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions
            );

        void SetCurrentValue(
            UInt64 ulDeviceIndex,
            UInt64 newValue);

        void SetCurrentValue(
            System.Collections.Generic.List<EasyCurrentValue> oEasyCurrentValues);

        // ** String Method **
        void GetTitle(UInt64 stringTokenId, out String pTitle);

        Int32 WriteAllBytes(String filePath);
    }

}
