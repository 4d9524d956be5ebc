namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Chip version identifier.
    /// </summary>
    internal enum Chip : ushort
    {
        /// <summary>
        /// Values are the chip ID registers. IT8791E reports 0x8733, not a value that matches its
        /// name.
        /// </summary>
        Unknown = 0x0000,

        // Chip values.
        IT8620E = 0x8620,
        IT8628E = 0x8628,

        // table 2, Products identifier
        IT8728F = 0x8728,
        IT8790F = 0x8790,
        IT8791E = 0x8733,
    }
}
