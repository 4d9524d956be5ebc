using System;
using System.Collections.Generic;
using Norrano.NativeFunctions;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// The YCC driver library calls shared by every library version (NativeYccV2iMethods,
    /// NativeYccV3iMethods); NativeYccMethodWrapperEx forwards to the one it finds.
    /// </summary>
    public interface INativeYccMethods
    {
        NativeYccVersion DllVersion { get; }

        IntPtr MapMem(uint Address, uint Length);

        void UnMapMem(IntPtr ptr, uint Length);

        bool SMICmd(ref UInt64 eax, ref UInt64 ebx, ref UInt64 ecx, ref UInt64 edx, ref UInt64 esi, ref UInt64 edi, ref UInt64 flag);

        bool SMICmd64(ref UInt64 eax, ref UInt64 ebx, ref UInt64 ecx, ref UInt64 edx, ref UInt64 esi, ref UInt64 edi, ref UInt64 flag);

        uint ReadMSR(uint idx, out ulong data);

        uint ReadMSR64(UInt64 idx, ref List<UInt64> data);

        uint WriteMSR(uint idx, ref ulong data);

        uint WriteMSR64(UInt64 idx, List<UInt64> data);

        void gb_outp(UInt32 Port, byte DataValue);

        void gb_outpw(UInt32 Port, UInt16 DataValue);

        void gb_outpd(UInt32 Port, uint DataValue);

        byte gb_inp(UInt32 Port);

        UInt16 gb_inpw(UInt32 Port);

        UInt32 gb_inpd(UInt32 Port);

        uint YCC_Alloc_Kernel_PhysMem(uint dwSize, out YCCPageAddress kernelPageAddress);

        uint YCC_Free_Kernel_PhysMem(ulong dwHandle);

        bool YCC_TranslateLinsToPhys(ulong dwHandle, ref ulong pPhysAddr);

        bool YCC_MapMem_Copy_Userbuf_To_Phys(ulong dwSrc, ulong Dest, uint size);

        bool access_io_port(UInt16 port, UInt32 inData, ref UInt32 outData, UInt16 op, UInt16 data_len);
    }
}
