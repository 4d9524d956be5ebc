/*
 * Names the overclocking mailbox commands, completion codes, domain identifiers and voltage target
 * modes as enumerations.
 */
namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Command codes are explicit uint values, and each read command is followed by its write
    /// command: 0x10/0x11, 0x12/0x13 and 0x14/0x15.
    /// </summary>
    enum OC_MAILBOX_COMMAND : uint
    {
        UNKNOW = 0x00,
        OC_CAPABILITY = 0x01,
        PER_CORE_RATION_LIMITS_CAPABILITY = 0x02,
        OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ = 0x10,
        OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE = 0x11,
        SVID_CONFIG_DEFINITION_READ = 0x12,
        SVID_CONFIG_DEFINITION_WRITE = 0x13,
        MISC_GLOBAL_CONFIG_READ = 0x14,
        MISC_GLOBAL_CONFIG_WRITE = 0x15
    }

    /// <summary>
    /// Values are implicit and start at zero, so PASS is 0 and each later code counts up by one.
    /// </summary>
    enum OC_MAILBOX_COMPLETION_CODE
    {
        PASS,
        OC_IS_LOCK,
        DOMAIN_ID_DOES_NOT_SUPPORT,
        RATIO_EXCEED_MAXIMUM_OC_LIMITS,
        REQUEST_VOLTAGE_EXCEEDS_MAXIMUM,
        DOMAIN_DOES_NOT_SUPPORT_OC
    }

    enum OverclockMainboxDomainID
    {
        IA_CORE,
        GT,
        LLC_RING,
        SYSTEM_AGENT,
        IO_ANALOG,
        IO_DIGITAL
    }

    enum OverclockMainboxVoltageTargetMode
    {
        Override,
        PcuAdaptive
    }
}
