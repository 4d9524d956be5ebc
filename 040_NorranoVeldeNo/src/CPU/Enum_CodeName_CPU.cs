namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Intel processor code name
    /// </summary>
    enum IntelCodeName
    {
        Unknown,
        Silvermont,
        SandyBridge,
        IvyBridge,
        SandyBridgeE,
        IvyBridgeE,
        Haswell,
        Broadwell,
        HaswellE,
        /// <summary>
        /// Final member whose value counts the code names above it; add new names before this line.
        /// </summary>
        NumberFields
    }

    /// <summary>
    /// AMD processor code name
    /// </summary>
    enum AmdCodeName
    {
        Unknown,
        Zambezi,
        Trinity,
        Richland,
        Kaveri,
        Godavari,
        NumberFields
    }
}
