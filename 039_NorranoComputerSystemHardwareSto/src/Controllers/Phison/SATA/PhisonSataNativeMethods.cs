using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA
{
    /// <summary>
    /// Phison SATA tool-box library (the one PhisonSataNativeMethodsV01 names), in the version the
    /// commands call: V01's entries with the controller type on Security_Erase, the image length
    /// and a reply buffer on DownLoadMicroCode_ATA, a scratch buffer on GetEndurance, and the
    /// NCQ/SMART/TRIM checks and GetEnduranceEx. All Cdecl, bools as 4-byte BOOL.
    /// </summary>
    public static class PhisonSataNativeMethods
    {
        [NonSerialized]
        public const string ModuleName = PhisonSataNativeMethodsV01.ModuleName;

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetIdentifyInfo")]
        public static extern bool GetIdentifyInfo(byte Driver, bool IsPhysical, IntPtr IdentifyBuffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Check_AHCI_Support")]
        public static extern bool Check_AHCI_Support(byte Driver, bool IsPhysical);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Check_NCQ_Support")]
        public static extern bool Check_NCQ_Support(byte Driver, bool IsPhysical);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Check_SMART_Support")]
        public static extern bool Check_SMART_Support(byte Driver, bool IsPhysical);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Check_Trim_Support")]
        public static extern bool Check_Trim_Support(byte Driver, bool IsPhysical);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ReadSmartData")]
        public static extern bool ReadSmartData(byte Driver, bool IsPhysical, IntPtr SmartBuffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Security_Erase")]
        public static extern bool Security_Erase(byte Driver, bool IsPhysical, int Windows_Ver, int Controller_Type, IntPtr Err_Msg);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "PowerOnHours")]
        public static extern int PowerOnHours(byte Driver, bool IsPhysical, IntPtr SmartBuffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AverageErase")]
        public static extern int AverageErase(byte Driver, bool IsPhysical, IntPtr buffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetEndurance")]
        public static extern float GetEndurance(byte Driver, bool IsPhysical, IntPtr buffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetEnduranceEx")]
        public static extern float GetEnduranceEx(byte Driver, bool IsPhysical, StringBuilder Err_Msg);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DownLoadMicroCode_ATA")]
        public static extern bool DownLoadMicroCode_ATA(byte Driver, bool IsPhysical, bool IsPreformat, IntPtr RawBuffer, int RawBufferLength, IntPtr ReplyBuffer);
    }
}
