/*
 * Declares P/Invoke bindings into a native module for querying and servicing a SATA drive. The
 * queries cover identify data, AHCI support, SMART data, power-on hours, average erase count and
 * endurance. The maintenance calls cover security erase, performance optimization and microcode
 * download. Every entry point uses the cdecl calling convention and takes a drive byte plus a
 * physical flag. Results come back as a return value or through caller-supplied buffers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA
{
    public static class PhisonSataNativeMethodsV01
    {
        [NonSerialized]
        public const string ModuleName = "ToolBoxDLL.dll";

        /// <summary>
        /// The binding carries no length, so the caller must allocate the unmanaged block at the
        /// size the native routine writes and must free it afterwards.
        /// </summary>
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetIdentifyInfo")]
        public static extern bool GetIdentifyInfo(byte Driver, bool IsPhysical, IntPtr IdentifyBuffer);
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Check_AHCI_Support")]
        public static extern bool Check_AHCI_Support(byte Driver, bool IsPhysical);
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ReadSmartData")]
        public static extern bool ReadSmartData(byte Driver, bool IsPhysical, IntPtr SmartBuffer);
        /// <summary>
        /// A StringBuilder is marshaled as a writable character buffer, so the caller should set
        /// its capacity before the call; no capacity is passed alongside it.
        /// </summary>
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Security_Erase")]
        public static extern bool Security_Erase(byte Driver, bool IsPhysical, int Windows_Ver, StringBuilder Err_Msg);
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PowerOnHours")]
        public static extern int PowerOnHours(byte Driver, bool IsPhysical, IntPtr SmartBuffer);
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AverageErase")]
        public static extern int AverageErase(byte Driver, bool IsPhysical, IntPtr buffer);
        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error be read right after this call. The ref
        /// string is marshaled as an ANSI pointer in both directions.
        /// </summary>
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, SetLastError = true, EntryPoint = "GetEndurance")]
        public static extern float GetEndurance(byte Driver, bool IsPhysical, [MarshalAs(UnmanagedType.LPStr)] ref string Err_Msg);
        /// <summary>
        /// Percent is passed by reference, so the native side can write a value back into it.
        /// </summary>
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PerformanceOptimization")]
        public static extern bool PerformanceOptimization(byte Driver, bool IsPhysical, StringBuilder LogicalName, ref int Percent, StringBuilder Err_Msg);
        [DllImport(PhisonSataNativeMethodsV01.ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DownLoadMicroCode_ATA")]
        public static extern bool DownLoadMicroCode_ATA(byte Driver, bool IsPhysical, bool IsPreformat, IntPtr RawBuffer);
    }
}
