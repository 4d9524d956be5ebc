namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Structure describes a clock control hardware range. This structure is returned by the
    /// GetClockRanges() function.
    /// </summary>
    public struct IXTELIO_ICC_CLOCK_RANGES
    {
        /// <summary> Maximum frequency that can be set for this clock </summary>
        public uint FrequencyMax;

        /// <summary> Minimum frequency that can be set for this clock </summary>
        public uint FrequencyMin;

        /// <summary> True if SSC type "center spread" is allowed </summary>
        public byte SscCenterAllowed;

        /// <summary> True if modification of the SSC type is allowed</summary>
        public byte SscChangeAllowed;

        /// <summary> True if SSC type "down spread" is allowed</summary>
        public byte SscDownAllowed;

        /// <summary> True if SSC type "halt" is allowed</summary>
        public byte SscHaltAllowed;

        /// <summary> Largest permitted SSC parameter value </summary>
        public byte SscPercentMax;

        /// <summary> True if SSC type "up spread" is allowed </summary>
        public byte SscUpAllowed;

        /// <summary> Bitmask - currently unused </summary>
        public ushort UsageMask;
    }
}
