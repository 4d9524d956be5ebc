/*
 * Turns the native driver scan into managed records and decides which drivers need an update.
 * Search_Driver_List must run first, because it stores the scan summary in Scan_Info, which
 * Get_Drv_info then walks to build Driver_emun entries. Get_Drv_info fills both
 * Driver_emun_Collection and Drv_list_array. For each entry it looks up the installed version in
 * the registry and compares it with the available version through Compare_Ver. In update mode it
 * also derives a download address and size for drivers that need installing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Windows.Forms;
using HTTP_LIB;

namespace Driver_Lib
{
    public class Search_Driver_Lib
    {
        #region Var_init
        /// <summary>
        /// Pointer returned by BDR_Fun; it is used only as the source that Scan_Info is copied
        /// from.
        /// </summary>
        IntPtr pnt;
        InvokeBDRinfo._Scan_Info Scan_Info;     // Driver_List_array include all infomation such as Driver_list_States etc...
        public InvokeBDRinfo._Driver_Info Driver_Info;
        public InvokeBDRinfo.LP_Fun_CallBack Callback_fun = null;
        /// <summary>
        /// Snapshot of Driver_emun_Collection, taken at the end of a successful Get_Drv_info; the
        /// XML writers in Update_Lib iterate this array.
        /// </summary>
        public InvokeBDRinfo.Driver_emun[] Drv_list_array = null;
        public ObservableCollection<InvokeBDRinfo.Driver_emun> Driver_emun_Collection;
        #endregion

        #region Constructor
        public Search_Driver_Lib()
        {
        }
        #endregion
        //---------------------------------------------------------------------------------------
        /// <summary>
        /// Search_Driver_List 
        /// IntPtr pnt includes driver_List_array ... pointer
        /// InvokeBDRinfo._Scan_Info Scan_Info includes driver_List_array
        /// </summary>
        public void Search_Driver_List()
        {
            Scan_Info = new InvokeBDRinfo._Scan_Info();
            Driver_Info = new InvokeBDRinfo._Driver_Info();
            // Selector 0 with a zero pointer and zero size starts the native scan, and the
            // structure at the returned pointer is copied into Scan_Info right away.
            pnt = InvokeBDRinfo.BDR_Fun(0, (IntPtr)0, 0);
            Scan_Info = (InvokeBDRinfo._Scan_Info)Marshal.PtrToStructure(pnt, typeof(InvokeBDRinfo._Scan_Info));
        }
        //---------------------------------------------------------------------------------------
        public int Fun_CallBack_Real(int V1, int V2)
        {
            return 0;
        }
        //---------------------------------------------------------------------------------------
        /// <summary>
        /// Get_Drv_info
        /// Driver_emun_Collection = new ObservableCollection<InvokeBDRinfo.Driver_emun>();
        /// Find driver_list_array structure to obtain informaation
        /// </summary>
        /// <param name="Update_Flag"></param>
        /// <returns></returns>
        public int Get_Drv_info(bool Update_Flag)
        {
            int Counter = 0;

            try
            {
                #region Init
                // Stride between native records: record i starts at Driver_Table_Ptr + size × i.
                // For example, if size were 100, the third record (i = 2) would start 200 bytes
                // in.
                int size = Marshal.SizeOf(typeof(InvokeBDRinfo._Driver_Info));
                Counter = Scan_Info.Driver_Counter;
                InvokeBDRinfo.Driver_emun Drver_list;
                // One struct is reused for every record and Add stores a copy. Any field a branch
                // below does not set therefore keeps the previous record's value.
                Drver_list = new InvokeBDRinfo.Driver_emun();
                // A new collection is created on each call, so handlers attached to an earlier
                // collection see none of these additions.
                Driver_emun_Collection = new ObservableCollection<InvokeBDRinfo.Driver_emun>();
                #endregion

                #region Update_Flag
                for (int i = 0; i < Counter; i++)
                {
                    // ToInt64 keeps the offset arithmetic correct for 64-bit pointers.
                    IntPtr t = new IntPtr((Scan_Info.Driver_Table_Ptr).ToInt64() + (size * i));
                    Driver_Info = (InvokeBDRinfo._Driver_Info)Marshal.PtrToStructure(t, typeof(InvokeBDRinfo._Driver_Info));
                    #region Scan ALL Database
                    Drver_list.Num = Driver_Info.Driver_Num;
                    Drver_list._0_Db_str = "";
                    Drver_list._1_Driver_desp = Marshal.PtrToStringAnsi(Driver_Info.Driver_Desp);
                    Drver_list._2_Driver_Path = Marshal.PtrToStringAnsi(Driver_Info.Driver_Path);
                    Drver_list._3_Driver_Exe_File = Marshal.PtrToStringAnsi(Driver_Info.Driver_Exe_File);
                    Drver_list._4_Driver_Item = Driver_Info.Driver_Item.ToString();
                    Drver_list._5_Driver_State = Driver_Info.Driver_Status.ToString();
                    Drver_list._6_Driver_Ver = Marshal.PtrToStringAnsi(Driver_Info.Driver_Ver);
                    Drver_list._7_RunFlag = Driver_Info.Run_Flag.ToString();
                    Drver_list._8_Option = Driver_Info.Driver_Option.ToString();
                    Drver_list._9_Run = Driver_Info.Driver_Run.ToString();
                    Drver_list._10_Current_Ver = Marshal.PtrToStringAnsi(Driver_Info.Current_Ver);
                    // {0:x} gives lowercase hex with no padding, so a DevID of 4660 becomes
                    // "1234".
                    Drver_list._11_DevID_11 = string.Format("{0:x}", Driver_Info.DevID);
                    Drver_list._12_SubID = string.Format("{0:x}", Driver_Info.SubID);
                    Drver_list._13_Tip = Marshal.PtrToStringAnsi(Driver_Info.Driver_Tip);
                    Drver_list._14_Check_Ver = 0;
                    Drver_list._15_Check_State = 0;
                    #endregion
                    #region Get_installed_ver()
                    if (Update_Flag)
                    {
                        // In update mode the native Installed_Ver is the last fallback, used after
                        // both registry lookups return nothing.
                        Drver_list._17_Installed_Ver = Get_installed_ver(Drver_list._1_Driver_desp, Drver_list._11_DevID_11, Drver_list._12_SubID,
                                                                         Drver_list.Num, Marshal.PtrToStringAnsi(Driver_Info.Installed_Ver));
                        #region Compare_Ver
                        // Record number 443 is never marked for install, whatever its versions
                        // are.
                        if (Drver_list.Num != 443)
                        {
                            Drver_list._16_Need_install = Compare_Ver(Drver_list._10_Current_Ver, Drver_list._17_Installed_Ver);
                        }
                        else
                        {
                            Drver_list._16_Need_install = false;
                        }
                        #endregion

                        #region Generate Web Address & File Size
                        if (Drver_list._16_Need_install)
                        {
                            // The address is the download prefix plus the upper-cased path and
                            // file name. Backslashes are turned into forward slashes so the result
                            // forms a URL path.
                            string Web_Add = "http://downloads.example/FileList/Swhttp/LiveUpdate4/" + Drver_list._2_Driver_Path.ToUpper() + Drver_list._3_Driver_Exe_File.ToUpper();
                            Web_Add = Web_Add.Replace("\\", "/");

                            // For any state other than "2", the path segment is swapped and the
                            // size is fetched over HTTP. State "2" entries keep the original
                            // segment and a size of 0, which keeps them out of Update.xml and
                            // Util.xml, since both require a non-zero size.
                            if (Drver_list._5_Driver_State.CompareTo("2") != 0)
                            {
                                Web_Add = Web_Add.Replace("LiveUpdate4", "DriverUpd");
                                Drver_list.File_Size = HTTP_DL_LIB.Get_File_size_VIA_HTTP(Web_Add);
                            }
                            else
                                Drver_list.File_Size = 0;

                            Drver_list.Web_Address = Web_Add;
                            Drver_list.DL_OK = false;
                           
                        }
                        #endregion
                    }
                    #endregion
                    #region Get_installed_ver
                    else
                    {
                        // Outside update mode the last fallback is "0", the size comes straight
                        // from the native record, and no address is built.
                        Drver_list._17_Installed_Ver = Get_installed_ver(Drver_list._1_Driver_desp, Drver_list._11_DevID_11, Drver_list._12_SubID,
                                                                         Drver_list.Num, "0");
                        if (Drver_list.Num != 443)
                        {
                            Drver_list._16_Need_install = Compare_Ver(Drver_list._10_Current_Ver, Drver_list._17_Installed_Ver);
                        }
                        else
                        {
                            Drver_list._16_Need_install = false;
                        }

                        Drver_list.File_Size = Driver_Info.Driver_Size;
                        Drver_list.DL_OK = false;
                    }
                    #endregion
                    Driver_emun_Collection.Add(Drver_list);
                }
                // Drv_list_array is assigned only when the loop completes, so after a failure it
                // still holds the previous result, or null.
                Drv_list_array = Driver_emun_Collection.ToArray();
                #endregion
                return Counter;
            }
            catch (Exception)
            {
                // Any exception ends the scan and reports 0 drivers, leaving in the collection
                // whatever entries were added before the failure.
                return 0;
            }
        }
        //---------------------------------------------------------------------------------------
        /// <summary>
        /// Compare_Ver()
        /// Ver : version available for download
        /// I_Ver : For local driver ...
        /// </summary>
        /// <param name="Ver"></param>
        /// <param name="I_Ver"></param>
        /// <returns></returns>
        public bool Compare_Ver(string Ver, string I_Ver)
        {
            // The result is true when I_Ver is older than Ver, meaning the driver needs
            // installing. It starts as true, so an exception also reports an install as needed,
            // after its message is shown.
            bool Different_bool = true;
            try
            {
                List<int> VL = new List<int>();
                List<int> IL = new List<int>();

                string VLS = "";
                string ILS = "";
                // Dots are stripped only to test whether both strings are purely numeric: "1.2.3"
                // becomes "123" and parses, while "1.2a" does not.
                for (int i = 0; i < Ver.Length; i++)
                {
                    if (Ver[i] != '.')
                        VLS = VLS + Ver[i].ToString();
                }
                for (int i = 0; i < I_Ver.Length; i++)
                {
                    if (I_Ver[i] != '.')
                        ILS = ILS + I_Ver[i].ToString();
                }

                Int64 VL1, IL1;
                if (Int64.TryParse(VLS, out VL1) && Int64.TryParse(ILS, out IL1))
                {
                    // Part by part, so that "10.1" is newer than "9.12"
                    string[] VP = Ver.Split('.'), IP = I_Ver.Split('.');
                    int Cmp = 0;
                    // Missing parts count as 0, so "1.2" and "1.2.0" compare equal. For Ver "10.1"
                    // and I_Ver "9.12", part 0 compares 9 with 10, Cmp becomes -1 and the result
                    // is true.
                    for (int i = 0; Cmp == 0 && i < Math.Max(VP.Length, IP.Length); i++)
                    {
                        Int64 V = 0, IV = 0;
                        if (i < VP.Length) Int64.TryParse(VP[i], out V);
                        if (i < IP.Length) Int64.TryParse(IP[i], out IV);
                        Cmp = IV.CompareTo(V);
                    }
                    // An installed version that is equal or newer needs no install.
                    if (Cmp >= 0)
                    {
                        Different_bool = false;
                    }
                    else
                    {
                        Different_bool = true;
                    }
                }
                else// alpha
                {
                    // Versions that are not purely numeric fall back to culture-sensitive string
                    // ordering, and only a result of exactly -1 counts as older. For Ver "B2" and
                    // I_Ver "A1" the result is therefore true.
                    IL1 = I_Ver.CompareTo(Ver);
                    if (IL1 == -1)
                    {
                        Different_bool = true;
                    }
                    else
                    {
                        Different_bool = false;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            return Different_bool;
        }
        //---------------------------------------------------------------------------------------
        /// <summary>
        /// Get_installed_ver()
        /// Looks up the installed version in the registry, then in the uninstall keys, else uses PCI_ver
        /// </summary>
        /// <param name="Desp"></param>
        /// <param name="Drv_DID"></param>
        /// <param name="Drv_SID"></param>
        /// <param name="Num"></param>
        /// <param name="PCI_ver"></param>
        /// <returns></returns>
        public string Get_installed_ver(string Desp, string Drv_DID, string Drv_SID, int Num, string PCI_ver)
        {
            // Tries a registry value named after the description first, then the uninstall
            // location chosen by Num. PCI_ver is returned only when both lookups come back empty.
            string Ver = "";

            Ver = Get_installed_ver_Reg(Desp);

            if (Ver.Length == 0)
            {
                Ver = Get_installed_ver_unstallkey(Num);
                if (Ver.Length == 0)
                {
                    Ver = PCI_ver;
                }
            }

            return Ver;
        }
        //---------------------------------------------------------------------------------------
        /// <summary>
        /// Get_installed_ver_Reg()
        /// Desp 
        /// </summary>
        /// <param name="Desp"></param>
        /// <returns></returns>
        public string Get_installed_ver_Reg(string Desp)
        {
            string Ver = "";
            // Reads the default registry view of HKLM, unlike the uninstall lookup, which forces
            // the 32-bit view; a missing key or value gives "". The value is upper-cased, so "n/a"
            // also counts as absent and any version found comes back in upper case.
            RegistryKey rgk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\DownloadCenter\\Sub");
            if (rgk != null)
            {
                Ver = rgk.GetValue(Desp, "N/A").ToString();

                Ver = Ver.ToUpper();
                if (Ver.CompareTo("N/A") == 0)
                    Ver = "";
            }
            else
            {
                Ver = "";
            }

            return Ver;
        }
        //---------------------------------------------------------------------------------------
        public string Get_installed_ver_unstallkey(int Num)
        {
            string Ver = "";
            string GUID = "";
            string Sub_key = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
            RegistryKey key, sub;
            RegistryHive registryHive = RegistryHive.LocalMachine;
            RegistryView registryView = RegistryView.Registry32;
            string Info_Name = "DisplayVersion";

            // Only the listed numbers have a known location; any other Num returns "" and the
            // caller moves on to its next fallback. The first group reads a Version value under a
            // vendor key, and the others read DisplayVersion under an Uninstall subkey.
            switch (Num)
            {
                case 451: // intel me
                case 527:
                case 544:
                case 471:
                    Sub_key = "SOFTWARE\\Wow6432Node\\Intel\\ME";
                    Info_Name = "Version";
                    break;
                case 475:
                    GUID = "{2318C2B1-4965-11d4-9B18-009027A5CD4F}";
                    Sub_key = Sub_key + GUID;
                    break;
                case 474: // Chrome
                    GUID = "Google Chrome";
                    Sub_key = Sub_key + GUID;
                    break;
                case 500: // realtek 8168 LAN
                    GUID = "{84B981C8-D6E4-473F-8062-63F14F44183E}";
                    Sub_key = Sub_key + GUID;
                    break;
                default:
                    Sub_key = "";
                    Ver = "";
                    break;
            }
            if (Sub_key.Length != 0)
            {
                // Forcing the 32-bit view makes 32-bit installs visible to a 64-bit process as
                // well.
                key = RegistryKey.OpenBaseKey(registryHive, registryView);
                sub = key.OpenSubKey(Sub_key, RegistryKeyPermissionCheck.ReadSubTree);

                if (sub != null)
                {
                    Ver = (string)sub.GetValue(Info_Name, "");
                    sub.Close();
                }
            }

            return Ver;
        }
    }
}
