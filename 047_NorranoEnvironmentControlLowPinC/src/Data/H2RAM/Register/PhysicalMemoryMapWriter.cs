namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM.Register
{
    /// <summary>
    /// Declared nowhere in the first commit; its one caller (ITH2RamSmartFanCoordinateSystemIT57xxV0100)
    /// takes from it only the size of the H2RAM window it maps, one byte-addressed page (0xFF, as
    /// its siblings' MAX_EC_SPACE_BUFFER_SIZE).
    /// </summary>
    public static class PhysicalMemoryMapWriter
    {
        public const byte MAX_BYTE_VALUE = 0xFF;
    }
}
