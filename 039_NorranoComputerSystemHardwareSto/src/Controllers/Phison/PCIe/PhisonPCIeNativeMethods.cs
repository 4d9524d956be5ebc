using System;
using System.Runtime.InteropServices;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PCIe
{
    /// <summary>
    /// Phison NVMe entries of the Phison tool-box library (the code names no module for them; the
    /// library PhisonSataNativeMethodsV01 names is used): NVMe admin commands (identify, SMART log,
    /// firmware download/commit, format) through the drive's connect interface, the PS5012 vendor
    /// (VUC) forms and the PCIe bridge board. Every entry returns 0 on success, else an error
    /// code. All Cdecl.
    /// </summary>
    public static class PhisonPCIeNativeMethods
    {
        [NonSerialized]
        public const string ModuleName = Phison.SATA.PhisonSataNativeMethodsV01.ModuleName;

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Identify_Controller")]
        public static extern int Identify_Controller(byte DriveNumber, int ConnectInterface, IntPtr Buffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Identify_Namespace")]
        public static extern int Identify_Namespace(byte DriveNumber, int ConnectInterface, IntPtr Buffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Get_Standard_Smart")]
        public static extern int Get_Standard_Smart(byte DriveNumber, int ConnectInterface, uint NamespaceId, IntPtr Buffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Firmware_Download")]
        public static extern int Firmware_Download(byte DriveNumber, int ConnectInterface, IntPtr Image, uint ImageLength);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Firmware_Commit")]
        public static extern int Firmware_Commit(byte DriveNumber, int ConnectInterface, int FirmwareSlot, int CommitAction);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Format_Nvm")]
        public static extern int Format_Nvm(byte DriveNumber, int ConnectInterface, uint NamespaceId, int SecureEraseSettings, int LbaFormat);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Vuc_Identify_5012")]
        public static extern int Vuc_Identify_5012(byte DriveNumber, int ConnectInterface, byte Cns, uint NamespaceId, IntPtr Buffer, uint BufferLength);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Vuc_Get_Log_Page_Loop_5012")]
        public static extern int Vuc_Get_Log_Page_Loop_5012(byte DriveNumber, int ConnectInterface, byte LogId, byte NamespaceId, uint Offset, IntPtr Buffer, uint BufferLength);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Vuc_Download_Image_Loop_5012")]
        public static extern int Vuc_Download_Image_Loop_5012(byte DriveNumber, int ConnectInterface, IntPtr Image, uint ImageLength);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Vuc_Commit_Image_5012")]
        public static extern int Vuc_Commit_Image_5012(byte DriveNumber, int ConnectInterface, int FirmwareSlot, int CommitAction, int BootPartitionId);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Vuc_Format_Nvm_5012")]
        public static extern int Vuc_Format_Nvm_5012(byte DriveNumber, int ConnectInterface, int FormatMode, int SignalsMapping, int StartLba, int LbaRange, int MediaCleaning, int NamespaceFormatMode);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Reset_FW_Name_5016")]
        public static extern int Reset_FW_Name_5016(byte DriveNumber, int ConnectInterface);

        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Phison_Bridge_PowerON")]
        public static extern int Phison_Bridge_PowerON(byte DriveNumber);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Phison_Bridge_PowerOFF")]
        public static extern int Phison_Bridge_PowerOFF(byte DriveNumber);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Phison_Bridge_ReadSMART")]
        public static extern int Phison_Bridge_ReadSMART(byte DriveNumber, IntPtr Buffer);
        [DllImport(ModuleName, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Phison_Bridge_ReadIdentify")]
        public static extern int Phison_Bridge_ReadIdentify(byte DriveNumber, IntPtr Buffer);
    }
}
