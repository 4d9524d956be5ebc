namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Structure describes a base clock override value range. Returned by the GetClockRanges()
    /// function.
    /// </summary> 
    public struct IXTELIO_ICC_BASE_CLOCK_RANGES
    {
        /// <summary> Maximum frequency that can be set for this clock </summary>
        public float FrequencyMax;
	
        /// <summary> Minimum frequency that can be set for this clock </summary>
        public float FrequencyMin;
	
        /// <summary> Default frequency for this clock </summary>
        public float FrequencyDefault;

        /// <summary> Step size in MHz between frequencies supported by the clock prpgrammer hardware  </summary>
        public float StepSize;

        /// <summary> precision should be use to print fraction part </summary>
        public int Precision;
    }
}
