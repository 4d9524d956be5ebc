using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// The native methods of the first YCC driver library, ycc.dll, as NativeYccMethods calls them
    /// (32-bit processes). Norrano.NativeAPI.NativeYccMethods binds the same exports to the same file name.
    /// </summary>
    [Serializable]
    [SuppressUnmanagedCodeSecurity]
    public static class NativeYccX86Methods
    {
        [NonSerialized]
        public const string ModuleName = "ycc.dll";

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ulong MapMemEx(Int64 Address, ulong Length);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool UnMapMemEx(ulong ptr);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool SMICmd(ref uint eax, ref uint ebx, ref uint ecx, ref uint edx, ref uint esi, ref uint edi, ref uint flag);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint ReadMSR(uint idx, out ulong data);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint WriteMSR(uint idx, ref ulong data);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void gb_outp(uint Port, byte DataValue);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void gb_outpw(uint Port, ushort DataValue);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void gb_outpd(uint Port, ulong DataValue);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern byte gb_inp(uint Port);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ushort gb_inpw(uint Port);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint gb_inpd(uint Port);
    }
}
