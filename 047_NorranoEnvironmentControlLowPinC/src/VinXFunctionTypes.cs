namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    #region Enumeration Definition
    public enum VinXFunctionTypes
    {
        /// <summary>
        /// The stored value selects how a voltage input is measured.
        /// </summary>
        ExternalVoltageSensor = 0x00,
        InternalVoltageDivider = 0x01,

        // 045's decibel meters' spellings: the pin read as it is (the microphone's voltage), as an
        // external sensor.
        VinAsOriginal = ExternalVoltageSensor,
        EXPECTED = ExternalVoltageSensor
    }
    #endregion
}
