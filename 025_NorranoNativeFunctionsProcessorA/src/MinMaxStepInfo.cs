/*
 * Holds the unsigned-integer form of the same range record; its bools carry no MarshalAs, so they
 * marshal as default four-byte BOOLs.
 */
using System.Runtime.InteropServices;

namespace Norrano.NativeFunctions.Processor.Amd
{
    public struct MinMaxStepInfo
    {
        public uint uMin;
        public uint uMax;
        public uint uStep;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public uint[] uBuffer;
        public uint uBuffLen;
        public bool bIsReadable;
        public bool bIsWritable;
        public uint Reserved;
    }
}
