/*
 * Plain value structs: a header holding a signature, buffer length, checksum, revision and
 * descriptor count, and a major and minor version pair.
 */
namespace Norrano.ComputerSystemHardware.BIOS
{
    public struct EASY_FUNCTION_HEADER
    {
        public string signature;
        public int bufferLength;
        public int checksum;
        public int revision;
        public uint deviceDescriptorCount;
    }

    public struct EASY_FUNCTION_VERSION
    {
        public int majorVersion;
        public int minorVersion;
    }
} //namespace.
