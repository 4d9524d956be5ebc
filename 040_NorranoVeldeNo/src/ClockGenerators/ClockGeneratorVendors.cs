namespace Norrano.VeldeNo.ClockGenerators
{
    /// <summary>
    /// Clock Generator Vendors.
    /// </summary>
    public enum ClockGeneratorVendors
    {
        /// <summary>
        /// Zero means no vendor was recognised; ClockGenerators.IDT and ClockGenerators.Renesas
        /// hold the model enums for the other two values.
        /// </summary>
        Unknown = 0,
        IDT = 1,
        Renesas = 2,
    }
}
