using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Norrano.NativeFunctions;

namespace Norrano.Win32.YCC
{
    /// <summary>
    /// Provides method calling to the YCC V3 driver library (YccDrvv3.dll), which exports the V2
    /// set. NativeYccMethodWrapperEx tries this library before V2. No 32-bit V3 library is
    /// named anywhere, so a 32-bit process never selects it.
    /// </summary>
    [Serializable]
    public class NativeYccV3iMethods : INativeYccMethods
    {
        private static NativeYccV3iMethods m_instance;

        public NativeYccV3iMethods()
        {
            this.DllVersion = NativeYccVersion.Version3;
        }

        /// <summary>
        /// YccDrvv3.dll 이 사용 가능한지 확인합니다 (V2i 와 같이 현재 폴더 기준).
        /// </summary>
        public static bool IsExist()
        {
            if (IntPtr.Size != 8)
            {
                return false;
            }

            return File.Exists(NativeYccV3X64Methods.ModuleName);
        }

        public static NativeYccV3iMethods Instance
        {
            get { return m_instance ?? (m_instance = new NativeYccV3iMethods()); }
        }

        public NativeYccVersion DllVersion { get; set; }

        public IntPtr MapMem(uint Address, uint Length)
        {
            return NativeYccV3X64Methods.MapMem(Address, Length);
        }

        public void UnMapMem(IntPtr ptr, uint Length)
        {
            NativeYccV3X64Methods.UnMapMem(ptr, Length);
        }

        public bool SMICmd(ref UInt64 eax, ref UInt64 ebx, ref UInt64 ecx, ref UInt64 edx, ref UInt64 esi, ref UInt64 edi, ref UInt64 flag)
        {
            return NativeYccV3X64Methods.SMICmd(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
        }

        public bool SMICmd64(ref UInt64 eax, ref UInt64 ebx, ref UInt64 ecx, ref UInt64 edx, ref UInt64 esi, ref UInt64 edi, ref UInt64 flag)
        {
            return NativeYccV3X64Methods.SMICmd64(ref eax, ref ebx, ref ecx, ref edx, ref esi, ref edi, ref flag);
        }

        public uint ReadMSR(uint idx, out ulong data)
        {
            return NativeYccV3X64Methods.ReadMSR(idx, out data);
        }

        /// <summary>
        /// Reads the MSR as two entries, the low and the high 32 bits; 1 is failure and leaves the
        /// list empty.
        /// </summary>
        public uint ReadMSR64(UInt64 idx, ref List<UInt64> data)
        {
            uint ret = 1;
            IntPtr buffer = IntPtr.Zero;

            if (data == null)
            {
                return ret;
            }

            data.Clear();

            try
            {
                buffer = Marshal.AllocHGlobal(2 * sizeof(ulong));
                ret = NativeYccV3X64Methods.ReadMSR64(idx, buffer);
                if (ret == 1)
                {
                    return ret;
                }

                data.Add((ulong)Marshal.ReadInt64(buffer, 0));
                data.Add((ulong)Marshal.ReadInt64(buffer, sizeof(ulong)));
            }
            catch
            {
                ret = 1;
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }

            return ret;
        }

        public uint WriteMSR(uint idx, ref ulong data)
        {
            return NativeYccV3X64Methods.WriteMSR(idx, ref data);
        }

        /// <summary>
        /// Writes up to two entries, the low and the high 32 bits; a missing entry is 0.
        /// </summary>
        public uint WriteMSR64(UInt64 idx, List<UInt64> data)
        {
            uint ret = 1;
            IntPtr buffer = IntPtr.Zero;

            if (data.Count > 2)
            {
                return ret;
            }

            try
            {
                buffer = Marshal.AllocHGlobal(2 * sizeof(ulong));
                Marshal.WriteInt64(buffer, 0, data.Count > 0 ? (long)data[0] : 0);
                Marshal.WriteInt64(buffer, sizeof(ulong), data.Count > 1 ? (long)data[1] : 0);
                ret = NativeYccV3X64Methods.WriteMSR64(idx, buffer);
            }
            catch
            {
                ret = 1;
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
            }

            return ret;
        }

        public void gb_outp(UInt32 Port, byte DataValue)
        {
            NativeYccV3X64Methods.gb_outp(Port, DataValue);
        }

        public void gb_outpw(UInt32 Port, UInt16 DataValue)
        {
            NativeYccV3X64Methods.gb_outpw(Port, DataValue);
        }

        public void gb_outpd(UInt32 Port, uint DataValue)
        {
            NativeYccV3X64Methods.gb_outpd(Port, DataValue);
        }

        public byte gb_inp(UInt32 Port)
        {
            return NativeYccV3X64Methods.gb_inp(Port);
        }

        public UInt16 gb_inpw(UInt32 Port)
        {
            return NativeYccV3X64Methods.gb_inpw(Port);
        }

        public UInt32 gb_inpd(UInt32 Port)
        {
            return NativeYccV3X64Methods.gb_inpd(Port);
        }

        public uint YCC_Alloc_Kernel_PhysMem(uint dwSize, out YCCPageAddress kernelPageAddress)
        {
            uint ret = 0;
            IntPtr data = IntPtr.Zero;
            TPAGEADDR page = new TPAGEADDR();

            kernelPageAddress = null;

            try
            {
                data = Marshal.AllocHGlobal(Marshal.SizeOf(page));
                Marshal.StructureToPtr(page, data, false);

                ret = NativeYccV3X64Methods.YCC_Alloc_Kernel_PhysMem(dwSize, data);

                page = (TPAGEADDR)Marshal.PtrToStructure(data, typeof(TPAGEADDR));
                kernelPageAddress = new YCCPageAddress { dwHandle = page.dwHandle, pVoid = page.pVoid };
            }
            finally
            {
                if (data != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(data);
                }
            }

            return ret;
        }

        public uint YCC_Free_Kernel_PhysMem(ulong dwHandle)
        {
            return NativeYccV3X64Methods.YCC_Free_Kernel_PhysMem(dwHandle);
        }

        public bool YCC_TranslateLinsToPhys(ulong dwHandle, ref ulong pPhysAddr)
        {
            return NativeYccV3X64Methods.YCC_TranslateLinsToPhys(dwHandle, ref pPhysAddr);
        }

        public bool YCC_MapMem_Copy_Userbuf_To_Phys(ulong dwSrc, ulong Dest, uint size)
        {
            return NativeYccV3X64Methods.YCC_MapMem_Copy_Userbuf_To_Phys(dwSrc, Dest, size);
        }

        public bool access_io_port(UInt16 port, UInt32 inData, ref UInt32 outData, UInt16 op, UInt16 data_len)
        {
            return NativeYccV3X64Methods.access_io_port(port, inData, ref outData, op, data_len);
        }
    }
}
