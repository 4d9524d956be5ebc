namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    #region Enumeration Definition
    public enum VinXFunctionTypes
    {
        /// <summary>
        /// The stored value selects how a voltage input is measured.
        /// </summary>
        ExternalVoltageSensor = 0x00,
        InternalVoltageDivider = 0x01
    }
    #endregion
}
