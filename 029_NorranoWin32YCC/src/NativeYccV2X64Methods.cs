using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// The native methods of the YCC V2 driver library for 64-bit processes (the file NativeYccV2Methods.IsExist looks for).
    /// </summary>
    [Serializable]
    [SuppressUnmanagedCodeSecurity]
    public static class NativeYccV2X64Methods
    {
        [NonSerialized]
        public const string ModuleName = @"x64\YccDrvv2.dll";

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr MapMem(uint Address, uint Length);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void UnMapMem(IntPtr ptr, uint Length);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern IntPtr MapMemEx(UInt64 Address, UInt64 Length);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool UnMapMemEx(IntPtr ptr);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool SMICmd(
                            ref ulong eax, ref ulong ebx, ref ulong ecx, ref ulong edx,
                            ref ulong esi, ref ulong edi, ref ulong flag);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool SMICmd64(
                            ref ulong eax, ref ulong ebx, ref ulong ecx, ref ulong edx,
                            ref ulong esi, ref ulong edi, ref ulong flag);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint ReadMSR(uint idx, out ulong data);

        /// <summary>Fills a 16-byte buffer: the low 32 bits of the MSR, then the high 32 bits; 1 is failure.</summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint ReadMSR64(ulong idx, IntPtr data);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint WriteMSR(uint idx, ref ulong data);

        /// <summary>Writes the MSR from a 16-byte buffer laid out as ReadMSR64 fills it.</summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint WriteMSR64(ulong idx, IntPtr data);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void gb_outp(uint Port, byte DataValue);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void gb_outpw(uint Port, ushort DataValue);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern void gb_outpd(uint Port, uint DataValue);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern byte gb_inp(uint Port);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern ushort gb_inpw(uint Port);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint gb_inpd(uint Port);

        /// <summary>Fills the TPAGEADDR the pointer refers to; 0 is success, 8 is out of memory.</summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint YCC_Alloc_Kernel_PhysMem(uint dwSize, IntPtr pKernelPageAddress);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern uint YCC_Free_Kernel_PhysMem(ulong dwHandle);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool YCC_TranslateLinsToPhys(ulong dwHandle, ref ulong pPhysAddr);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool YCC_MapMem_Copy_Userbuf_To_Phys(ulong dwSrc, ulong Dest, uint size);

        /// <summary>op: 0 reads the port into outData, 1 writes inData; data_len: 1, 2 or 4 bytes.</summary>
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
        public static extern bool access_io_port(ushort port, uint inData, ref uint outData, ushort op, ushort data_len);
    }
}
