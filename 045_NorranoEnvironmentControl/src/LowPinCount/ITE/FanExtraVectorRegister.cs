namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// One fan extra-vector register set, holding raw register bytes. Slope uses the 5.3 encoding
    /// that ITEConverter decodes.
    /// </summary>
    class FanExtraVectorRegister
    {
        #region Public Properties
        //
        // Summary:
        //     The start limit of PWM duty.
        public byte StartLimit { get; set; }
        //
        // Summary:
        //     The slope.
        public byte Slope { get; set; }
        //
        // Summary:
        //     The main temperature input source.
        public byte TemperatureInput { get; set; }
        //
        // Summary:
        //     The range selection of temperature.
        public byte RangeSelection { get; set; }
        //
        // Summary:
        //     The limit to activate full fan speed for the CPU fan.
        public byte FullLimit { get; set; }
        #endregion
    }
}
