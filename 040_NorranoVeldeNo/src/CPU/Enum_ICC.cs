namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Function status codes
    /// </summary>
    public enum IXTELIO_ICC_LIB_STATUS
    {
        /// <summary> Operation succeeded </summary>
        IXTELIO_ICC_LIB_STATUS_SUCCESS = 0x0000,
        /// <summary> One of the input parameters is invalid</summary>
        IXTELIO_ICC_LIB_STATUS_INVALID_PARAMS = 0x0001,
        /// <summary> Invalid clock number was provided </summary>
        IXTELIO_ICC_LIB_STATUS_INVALID_CLOCK_NUMBER = 0x0002,
        /// <summary> Clock is not enabled on this hardware </summary>
        IXTELIO_ICC_LIB_STATUS_CLOCK_NOT_FOUND = 0x0003,
        /// <summary> Invalid requested frequency for the given clock. Check MinFrequency and MaxFrequency for boundaries and validity. </summary>
        IXTELIO_ICC_LIB_STATUS_INVALID_FREQ_VALUE = 0x0004,
        /// <summary> Too low frequency requested</summary>
        IXTELIO_ICC_LIB_STATUS_FREQ_TOO_LOW = 0x0005,
        /// <summary> Too high frequency requested</summary>
        IXTELIO_ICC_LIB_STATUS_FREQ_TOO_HIGH = 0x0006,
        /// <summary> SSC must be 0 if frequency equals 0 </summary>
        IXTELIO_ICC_LIB_STATUS_FREQ_MUST_HAVE_ZERO_SSC = 0x0007,
        /// <summary> Changes to SSC are not allowed for this Clock </summary>
        IXTELIO_ICC_LIB_STATUS_SSC_CHANGE_NOT_ALLOWED = 0x0008,
        /// <summary> Invalid SSC mode </summary>
        IXTELIO_ICC_LIB_STATUS_INVALID_SSC_MODE = 0x0009,
        /// <summary> Requested SSC mode is not supported </summary>
        IXTELIO_ICC_LIB_STATUS_SSC_MODE_NOT_SUPPORTED = 0x000A,
        /// <summary> Invalid SSC percentage value, Check min & max SSC values </summary>
        IXTELIO_ICC_LIB_STATUS_SSC_OUT_OF_RANGE = 0x000B,
        /// <summary> Requested SSC value is too high for the the given Clock </summary>
        IXTELIO_ICC_LIB_STATUS_SSC_TOO_HIGH = 0x000C,
        /// <summary> Requested SSC value is too low for the the given Clock </summary>
        IXTELIO_ICC_LIB_STATUS_SSC_TOO_LOW = 0x000D,
        /// <summary> Change to SSC not allowed when SSC is disabled </summary>
        IXTELIO_ICC_LIB_STATUS_SSC_CHANGE_NOT_ALLOWED_SSC_DISABLED = 0x000E,
        /// <summary> Dynamic change of effective clock frequencies not supported on this hardware </summary>
        IXTELIO_ICC_LIB_STATUS_DYNAMIC_CHANGE_NOT_ALLOWED = 0x000F,
        /// <summary> Invalid DMI PEG Ration value, check valid DMI PEG ratio options under the IXTELIO_ICC_DMI_PEG_RATIO enum</summary>
        IXTELIO_ICC_LIB_STATUS_INVALID_DMI_PEG_RATIO = 0x0010,
        /// <summary> Failed reading or locking a required platform register</summary>
        IXTELIO_ICC_LIB_STATUS_REGISTER_IS_LOCKED = 0x0011,
        /// <summary> Failed initialize the ME interface </summary>
        IXTELIO_ICC_LIB_STATUS_MEI_INITIALIZATION_FAILED = 0x0012,
        /// <summary> Failed to connect to firmware </summary>
        IXTELIO_ICC_LIB_STATUS_MEI_CONNECTION_FAILED = 0x0013,
        /// <summary> Firmware internal errors </summary>
        IXTELIO_ICC_LIB_STATUS_UNEXPECTED_FW_ERROR = 0x0014,
        /// <summary> Hardware is not which does not support base clock override </summary>
        IXTELIO_ICC_LIB_STATUS_UNSUPPORTED_HW = 0x0015,
        /// <summary> Programming the clock generator has failed </summary>
        IXTELIO_ICC_LIB_STATUS_CLOCK_DISABLED_FAILED_PROGRAMMING = 0x0016,
        /// <summary> Currently unused - can occur if clock generator does not match the clock settings </summary>
        IXTELIO_ICC_LIB_STATUS_FREQ_AND_SSC_NOT_MATCH = 0x0017,
        /// <summary> Failed to apply changes since a reboot is required for actions taken on the previous call </summary>
        IXTELIO_ICC_LIB_STATUS_WAITING_FOR_WARM_RESET = 0x0018,
        /// <summary> Firmware disables the use of this function according to predefined security policy </summary>
        IXTELIO_ICC_LIB_STATUS_NOT_ALLOWED_IN_USER_MODE = 0x0019,
        /// <summary> Maximum number of open sessions was exceeded </summary>
        IXTELIO_ICC_LIB_STATUS_TOO_MANY_CONNECTIONS = 0x001A,
        /// <summary> Invalid cookie - mainly used internally since parameters are validated by the client </summary>
        IXTELIO_ICC_LIB_STATUS_INVALID_COOKIE = 0x001B,
        /// <summary> Changes to the HDMI:PEG ratio is not allowed</summary>
        IXTELIO_ICC_LIB_STATUS_DMI_PEG_RATIO_CHANGE_NOT_ALLOWED = 0x001C,
        /// <summary> Currently unused </summary>
        IXTELIO_ICC_LIB_STATUS_NO_USAGE_DEFINED_FOR_THE_CLOCK = 0x001D,
        /// <summary> Stored frequencies & SSC parameters cannot be read </summary>
        IXTELIO_ICC_LIB_STATUS_DATA_NOT_AVAILABLE = 0x001E,
        /// <summary> Unspecified error </summary>
        IXTELIO_ICC_LIB_STATUS_UNSPECIFIED_ERROR = 0xFFFF
    }

    /// <summary>
    /// DMI/Flexi ratio selection
    /// used only when FlexClk is supported (DMI and PEG clocks)
    /// Refer to section 3.2.1.10 of the document "Platform Customization for Intel(r) Processors"
    /// </summary>
    public enum IXTELIO_ICC_DMI_PEG_RATIO
    {
        /// <summary> 5:5 ratio </summary>
        IXTELIO_ICC_DMI_PEG_RATIO_5_TO_5 = 0x0000,
        /// <summary> 5:4 ratio </summary>
        IXTELIO_ICC_DMI_PEG_RATIO_5_TO_4,
        /// <summary> 5:3 ratio </summary>
        IXTELIO_ICC_DMI_PEG_RATIO_5_TO_3,
        /// <summary> 5:2 ratio </summary>
        IXTELIO_ICC_DMI_PEG_RATIO_5_TO_2
    }

    /// <summary>
    /// SSC Modes
    /// </summary>
    public enum IXTELIO_ICC_SSC_MODE
    {
        /// <summary> No SSC </summary>
        IXTELIO_ICC_SSC_NONE = 0,
        /// <summary> SSC Up Spread </summary>
        IXTELIO_ICC_SSC_UP = 1 << 0,
        /// <summary> SSC Center Spread </summary>
        IXTELIO_ICC_SSC_CENTER = 1 << 1,
        /// <summary> SSC Down Spread </summary>
        IXTELIO_ICC_SSC_DOWN = 1 << 2
    }
}
