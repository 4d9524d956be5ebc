using System;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// Static entry to the YCC driver as the hardware classes call it: port I/O, physical memory
    /// mapping, MSRs and software SMIs. Each call forwards to NativeYccV2Methods, which picks the
    /// V2 library of the process bitness (x64\YccDrvv2.dll or yccV2.dll).
    /// </summary>
    public static class NativeYccMethodWrapper
    {
        /// <summary>
        /// Maps Length bytes of physical memory from Address; IntPtr.Zero when the mapping fails.
        /// </summary>
        public static IntPtr MapMem(uint Address, uint Length)
        {
            return NativeYccV2Methods.MapMem(Address, Length);
        }

        /// <summary>
        /// Unmaps a pointer MapMem returned, with the length it was mapped with.
        /// </summary>
        public static void UnMapMem(IntPtr ptr, uint Length)
        {
            NativeYccV2Methods.UnMapMem(ptr, Length);
        }

        /// <summary>
        /// Raises a software SMI with the 32-bit register set (EDX holds the SMI port); the
        /// registers come back as the SMI handler left them.
        /// </summary>
        public static bool SMICmd(ref uint eax, ref uint ebx, ref uint ecx, ref uint edx, ref uint esi, ref uint edi, ref uint flag)
        {
            ulong rax = eax, rbx = ebx, rcx = ecx, rdx = edx, rsi = esi, rdi = edi, rflag = flag;

            bool ret = NativeYccV2Methods.SMICmd(ref rax, ref rbx, ref rcx, ref rdx, ref rsi, ref rdi, ref rflag);

            eax = (uint)rax;
            ebx = (uint)rbx;
            ecx = (uint)rcx;
            edx = (uint)rdx;
            esi = (uint)rsi;
            edi = (uint)rdi;
            flag = (uint)rflag;

            return ret;
        }

        /// <summary>
        /// Reads an MSR; 0 is success.
        /// </summary>
        public static uint ReadMSR(uint idx, out ulong data)
        {
            return NativeYccV2Methods.ReadMSR(idx, out data);
        }

        /// <summary>
        /// Writes an MSR; 0 is success.
        /// </summary>
        public static uint WriteMSR(uint idx, ref ulong data)
        {
            return NativeYccV2Methods.WriteMSR(idx, ref data);
        }

        public static void gb_outp(uint Port, byte DataValue)
        {
            NativeYccV2Methods.gb_outp(Port, DataValue);
        }

        public static void gb_outpw(uint Port, ushort DataValue)
        {
            NativeYccV2Methods.gb_outpw(Port, DataValue);
        }

        public static void gb_outpd(uint Port, uint DataValue)
        {
            NativeYccV2Methods.gb_outpd(Port, DataValue);
        }

        public static byte gb_inp(uint Port)
        {
            return NativeYccV2Methods.gb_inp(Port);
        }

        public static ushort gb_inpw(uint Port)
        {
            return NativeYccV2Methods.gb_inpw(Port);
        }

        public static uint gb_inpd(uint Port)
        {
            return NativeYccV2Methods.gb_inpd(Port);
        }

        /// <summary>
        /// Port access through the driver: op 0 reads into outData, op 1 writes inData; data_len
        /// is 1, 2 or 4 bytes.
        /// </summary>
        public static bool access_io_port(ushort port, uint inData, ref uint outData, ushort op, ushort data_len)
        {
            return NativeYccV2Methods.access_io_port(port, inData, ref outData, op, data_len);
        }
    }
}
