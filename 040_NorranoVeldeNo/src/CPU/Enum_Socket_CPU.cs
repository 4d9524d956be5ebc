namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Intel processor socket
    /// </summary>
    enum IntelSocketType
    {
        Unknown,
        LGA2011,
        LGA2011_3,
        LGA1155,
        LGA1150,
        /// <summary>
        /// Kept as the final member so its value equals the count of sockets before it, sizing
        /// per-socket arrays or loops.
        /// </summary>
        NumberFields
    }

    /// <summary>
    /// AMD processor socket
    /// </summary>
    enum AmdSocketType
    {
        Unknown,
        AM3Plus,
        FM2,
        FM2Plus,

        /// <summary>
        /// Final member that counts the AMD sockets above it; new sockets go before it.
        /// </summary>
        NumberFields
    }
}
