namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM.Register
{
    /// <summary>
    /// Holds the size of the H2RAM window that its one caller (ITH2RamSmartFanCoordinateSystemIT57xxV0100)
    /// maps, one byte-addressed page (0xFF, as its siblings' MAX_EC_SPACE_BUFFER_SIZE).
    /// </summary>
    public static class PhysicalMemoryMapWriter
    {
        public const byte MAX_BYTE_VALUE = 0xFF;
    }
}
