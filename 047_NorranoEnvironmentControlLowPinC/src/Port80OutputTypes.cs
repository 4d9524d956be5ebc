namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    #region Enumerations
    /// <summary>
    /// These values select the source shown on the port 80 output.
    /// </summary>
    internal enum Port80OutputTypes
    {
        None = 0,
        Port80 = 1,
        /// <summary>
        /// Temperature Diode 1
        /// </summary>
        TEMPIN1 = 2,
        /// <summary>
        /// Temperature Diode 2
        /// </summary>
        TEMPIN2 = 3,
        /// <summary>
        /// Temperature Diode 3
        /// </summary>
        TEMPIN3 = 4,
        VIN0 = 5,
        VIN1 = 6
    }
    #endregion
}
