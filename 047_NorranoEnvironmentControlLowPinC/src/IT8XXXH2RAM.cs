namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    #region Enumeration Definition
    public enum IT8XXXBankTypes
    {
        /// <summary>
        /// Values map directly to register bank numbers 0-3.
        /// </summary>
        Bank0 = 0,
        Bank1 = 1,
        Bank2 = 2,
        Bank3 = 3
    }

    public enum IT8XXXFinderVersionTypes
    {
        /// <summary>
        /// Zero-based values: First is 0.
        /// </summary>
        First = 0,
        Second = 1,
        Third = 2
    }
    #endregion
}
