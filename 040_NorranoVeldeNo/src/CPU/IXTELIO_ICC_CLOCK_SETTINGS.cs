namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Clock settings
    /// </summary>
    public struct IXTELIO_ICC_CLOCK_SETTINGS
    {
        /// <summary> DMI PEG Ratio applied when the Flexi Clock option is enabled </summary>
        public IXTELIO_ICC_DMI_PEG_RATIO	DmiPegRatio;

        /// <summary> Frequency to be applied  </summary>
        public uint Frequency;

        /// <summary> SSC mode applied </summary>
        public IXTELIO_ICC_SSC_MODE	SscMode;

        /// <summary> SSC9spread) Parameter </summary>
        public byte SscPercent;
    }
}
