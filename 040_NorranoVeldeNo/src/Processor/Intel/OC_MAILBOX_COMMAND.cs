namespace Norrano.VeldeNo.Processor.Intel
{
    /// <summary>
    /// Intel OClocking Sub Commands. Based on oc_mailbox.h (AP_OC_MAILBOX_SETTING) File.
    /// </summary>
    internal enum OC_MAILBOX_COMMAND : uint
    {
        /// <summary>
        /// Zero stands for no command.
        /// </summary>
        UNKNOW = 0x00000000,
        
        OC_CAPABILITY = 0x00000001,       //!< (0x0000_0001) Query available Xservices and support.
        PER_CORE_RATION_LIMITS_CAPABILITY = 0x00000002,   //!< (0x0000_0002) information or setup the OC domain.
        OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_READ = 0x00000010,//!< (0x0000_0010) Reads the OC capabilities override fulture of the specified domain(IA, GT and etc.).
        OC_VOLTAGE_FREQUENCY_OVERRIDE_DEFINITION_WRITE = 0x00000011,//!< (0x0000_0011) Writes the OC capabilities override fulture for the specified domain (IA, GT and etc.).
        /// <summary>
        /// The read commands take even codes and each matching write is the next odd code.
        /// </summary>
        SVID_CONFIG_DEFINITION_READ = 0x00000012,	//!< (0x0000_0012) Reads the SVID capabilities of the specified domain(IA, GT and etc.).
        SVID_CONFIG_DEFINITION_WRITE = 0x00000013,	//!< (0x0000_0013) Writes the SVID settings of the specified domain (IA, GT and etc.).
        MISC_GLOBAL_CONFIG_READ = 0x00000014,	//!< (0x0000_0014) Reads various global settings. Maintained for backward compatibility.
        MISC_GLOBAL_CONFIG_WRITE = 0x00000015,	//!< (0x0000_0015) Writes to various global OC settings. Maintained for backward compatibility.  
    }
}
