/*
 * Describes a native range record with double minimum, maximum and step, an inline 100-entry uint
 * buffer with its used length, and one-byte readable and writable flags.
 */
using System.Runtime.InteropServices;

namespace Norrano.NativeFunctions.Processor.Amd
{
    public struct GARMMinMaxStepInfo
    {
        public double fMinimum;
        public double fMaximum;
        public double fStep;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public uint[] uBuffer;
        public uint uBuffLen;
        [MarshalAs(UnmanagedType.U1)]
        public bool bIsReadable;
        [MarshalAs(UnmanagedType.U1)]
        public bool bIsWritable;
        public uint Reserved;
    }
}
