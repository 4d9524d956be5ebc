/*
 * Assigns integer codes to memory-module queries, from Initialize at 0 to Release at 999.
 */
namespace Norrano.NativeFunctions
{
    public enum MemoryApiCommand
    {
        Initialize = 0,
        DimmCount,
        DimmType,
        DimmSize,
        DimmMaxBandwidth,
        DimmBrand,
  
        PartNumber,
        SerialNumber,
        DimmManufactureDate,
        
        /// <summary>
        /// The jump to 58 makes XMP2Speed 60.
        /// </summary>
        JDECSpeed = 58,
        XMP1Speed,
        XMP2Speed,

        Release = 999,
        

    }
}
