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
        Third = 2,
        // Other spellings the callers (045, 049) use: the original port/H2RAM finder (First), the
        // MMIO-aware IT8XXXFinderEx, "V1" (Second), and IT8XXXFinderEx2, "V2", the IT879x/IT57xx one (Third).
        Origin = First, IT8XXX = First, SuperIO_KBL_S_Generation = First, H2RAM = First, H2RAM_ITE = First, VersionH2RAM = First,
        V1 = Second, v1 = Second, Version1 = Second, V0100 = Second, AUTO = Second, H2OFFLINE = Second, WithSpaceAndOffset = Second,
        V2 = Third, Version2 = Third, V2_0 = Third, V0200 = Third, IT8XXXFinderVersion2 = Third, VersionSmfi20 = Third, IT879X = Third
    }
    #endregion
}
