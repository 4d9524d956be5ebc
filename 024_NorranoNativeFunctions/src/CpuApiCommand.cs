/*
 * Assigns integer codes to CPU attributes; CpuPort is -1, and each member without a value counts
 * on from the last explicit one, so ThreadCount to SerialNumber are 0 to 5.
 */
namespace Norrano.NativeFunctions
{
    public enum CpuApiCommand
    {
        CpuPort = -1,
        ThreadCount = 0,
        CoreCount,
        CodeName,
        Technology,
        Package,
        SerialNumber,

        /// <summary>
        /// The explicit 7 skips 6, so Specification becomes 14.
        /// </summary>
        BrandId = 7,
        Family,
        Model,
        Stepping,
        ExtFamily,
        ExtModel,
        Revision,
        Specification,

        L1DataCache = 21,
        L1TraceCache,
        L2Cache,
        L3Cache,

        CpuFrequency,
        BclkFrequency,
        BusFrequency,
        Multipilier,
        /// <summary>
        /// Instructions = 30 leaves 29 unused, and Name becomes 31.
        /// </summary>
        Instructions = 30,
        Name,
        TDP = 36

    }
}
