/*
 * Declares the interop surface of a native driver-scan library: layouts that mirror its scan
 * summary and per-driver records, a callback type, and three cdecl entry points. Search_Driver_Lib
 * calls BDR_Fun with selector 0 and reads the returned pointer as a _Scan_Info. It then walks
 * Driver_Table_Ptr as an array of _Driver_Info records and copies each one into a managed
 * Driver_emun, which the update code consumes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace Driver_Lib
{
    public class InvokeBDRinfo
    {
        #region Structure
        #region Callback_Fun_Sel

        public enum Callback_Fun_Return_Value : int
        {
            Retunr_Success = 0,
            Return_Fail = 1,
        }

        /// <summary>
        /// Marshalled as a stdcall function pointer even though the imports use cdecl, so the
        /// native side must call it with stdcall. A delegate passed to native code must stay
        /// referenced for as long as native code may call it, or the garbage collector can free it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int LP_Fun_CallBack(int V1, int V2);     //  Callback type definition

        #endregion

        #region _Scan_Info
        /// <summary>
        /// Read from the pointer that BDR_Fun(0, …) returns. Driver_Counter gives how many
        /// _Driver_Info records sit back to back at Driver_Table_Ptr. Field order and sizes must
        /// stay as declared, because PtrToStructure copies by sequential layout.
        /// </summary>
        public struct _Scan_Info
        {
            [MarshalAs(UnmanagedType.U4)]
            public int Driver_Counter;
            [MarshalAs(UnmanagedType.U4)]
            public int AP_Counter;
            /// <summary>
            /// SysInt makes pointer fields follow the process bitness, 4 bytes in a 32-bit process
            /// and 8 in a 64-bit one, which changes the struct size.
            /// </summary>
            [MarshalAs(UnmanagedType.SysInt)]
            public IntPtr Driver_Table_Ptr;
            [MarshalAs(UnmanagedType.SysInt)]
            public IntPtr AP_Table_Ptr;
        }
        #endregion

        #region _Driver_Info
        /// <summary>
        /// One element of the native driver table. Marshal.SizeOf of this struct is the stride
        /// Get_Drv_info uses to step through the table, so adding, removing or reordering fields
        /// misreads every record after the first.
        /// </summary>
        public struct _Driver_Info
        {
            [MarshalAs(UnmanagedType.U4)]
            public int Table_Num;
            [MarshalAs(UnmanagedType.U4)]
            public int Driver_Status;
            /// <summary>
            /// These IntPtr fields point at native ANSI strings, which Get_Drv_info reads with
            /// Marshal.PtrToStringAnsi; a zero pointer reads as null.
            /// </summary>
            [MarshalAs(UnmanagedType.SysUInt)]
            public IntPtr Driver_Desp;
            [MarshalAs(UnmanagedType.SysUInt)]
            public IntPtr Driver_Tip;
            [MarshalAs(UnmanagedType.SysUInt)]
            public IntPtr Driver_Path;
            [MarshalAs(UnmanagedType.SysUInt)]
            public IntPtr Driver_Exe_File;
            /// <summary>
            /// UnmanagedType.Bool is a 4-byte Win32 BOOL, so any non-zero value reads as true.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool Driver_Run;
            [MarshalAs(UnmanagedType.SysUInt)]
            public IntPtr Driver_Ver;
            [MarshalAs(UnmanagedType.U4)]
            public int Table_Check_Num;
            [MarshalAs(UnmanagedType.U4)]
            public int Driver_Option;
            [MarshalAs(UnmanagedType.U4)]
            public int Run_Flag;
            [MarshalAs(UnmanagedType.SysUInt)]
            public IntPtr Current_Ver;
            [MarshalAs(UnmanagedType.U4)]
            public int Num;
            [MarshalAs(UnmanagedType.U4)]
            public int Driver_Num;
            [MarshalAs(UnmanagedType.U4)]
            public int Driver_Item;
            [MarshalAs(UnmanagedType.U4)]
            public int DevID;
            [MarshalAs(UnmanagedType.U4)]
            public int SubID;
            [MarshalAs(UnmanagedType.U4)]
            public int Driver_Size;
            [MarshalAs(UnmanagedType.SysUInt)]
            public IntPtr Installed_Ver;
        }
        #endregion

        #endregion
        #region Struct_Call_API
        /// <summary>
        /// Resolved through the normal Windows DLL search, so the file must sit where the loader
        /// looks, such as beside the executable.
        /// </summary>
        const string DLL_Path = "BDR_info.dll";

        /// <summary>
        /// The returned BSTR is converted to a managed string and freed by the marshaller.
        /// </summary>
        [DllImport(DLL_Path, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string Set_Call_back([MarshalAs(UnmanagedType.FunctionPtr)] LP_Fun_CallBack Fun,
                                                  int Fun_str);
        [DllImport(DLL_Path, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public static extern string SearchHW();

        /// <summary>
        /// Fun_Sel selects the native operation. Search_Driver_List passes 0 with a zero pointer
        /// and zero size and reads the result as a _Scan_Info. The memory behind the result is only
        /// read here and is never freed.
        /// </summary>
        [DllImport(DLL_Path, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.SysInt)]
        public static extern IntPtr BDR_Fun([MarshalAs(UnmanagedType.U4)] int Fun_Sel,
                                         [MarshalAs(UnmanagedType.SysUInt)] IntPtr Fun_str,
                                         [MarshalAs(UnmanagedType.U4)] int Byte_Size);
        #endregion
        /// <summary>
        /// Driver_emun struct 
        /// For Calss Name:Driver_List_View to display all hardware 
        /// Num : Driver_emun struct def.
        /// Indx
        /// ?    int32   Num;
        ///| ?    STR 0_Db_str[MAX_DB_BYTE];
        ///| ?    STR 1_Driver_desp[128];
        ///| ?    STR 2_Driver_Path[MAX_PATH];
        ///| ?    STR 3_Driver_Exe_File[MAX_PATH_TMP];
        ///| ?    STR 4_Driver_Item[128];
        ///| ?    STR 5_Driver_State[128];
        ///| ?    STR 6_Driver_Ver[128];
        ///| ?    STR 7_RunFlag[128];
        ///| ?    STR 8_Option[128];
        ///| ?    STR 9_Run[128];
        ///| ?    STR 10_Current_Ver[128];
        ///| ?    STR 11_DevID_11[128];
        ///| ?    STR 12_SubID[128];
        ///| ?    STR 13_Tip[10240];
        ///| ?    int32   14_Check_Ver;
        ///| ?    int32   15_Check_State;
        ///| ?    bool    16_Need_install;
        ///| ?    STR 17_Installed_Ver[128];
        ///| ?    bool DL_OK;
        ///| ?    __int64 File_Size;
        ///| ?  __int64 Web_File_Size;
        ///| ?    STR Web_Address[1024];
        ///| }Driver_emun;
        /// </summary>
        #region Driver_emun Class
        public struct Driver_emun
        {
            /// <summary>
            /// Managed copy of one driver record, filled by Get_Drv_info. Numeric native fields
            /// arrive as text (_4, _5, _7, _8, _9), and the device IDs arrive as lowercase hex
            /// strings. _16, _17, File_Size, Web_Address and DL_OK are worked out in managed code
            /// rather than read from the native record.
            /// </summary>
            public int Num { get; set; }
            public string _0_Db_str { get; set; }
            public string _1_Driver_desp { get; set; }
            public string _2_Driver_Path { get; set; }
            public string _3_Driver_Exe_File { get; set; }
            public string _4_Driver_Item { get; set; }
            public string _5_Driver_State { get; set; }
            public string _6_Driver_Ver { get; set; }
            public string _7_RunFlag { get; set; }
            public string _8_Option { get; set; }
            public string _9_Run { get; set; }
            public string _10_Current_Ver { get; set; }
            public string _11_DevID_11 { get; set; }
            public string _12_SubID { get; set; }
            public string _13_Tip { get; set; }
            public Int32 _14_Check_Ver { get; set; }
            public Int32 _15_Check_State { get; set; }
            public bool _16_Need_install { get; set; }
            public string _17_Installed_Ver { get; set; }
            public bool DL_OK { get; set; }
            /// <summary>
            /// In update mode this is the size reported over HTTP, or 0 for state "2"; otherwise it
            /// is Driver_Size from the native record.
            /// </summary>
            public Int64 File_Size { get; set; }
            public Int64 Web_File_Size { get; set; }
            public string Web_Address { get; set; }
            public Int32 Index { get; set; }
        }
        #endregion
    }
}
