/*
 * Starts the WPF application as a single instance and holds the static state, paths and localized
 * strings that the rest of the program reads. OnStartup does the setup in order. It fixes file
 * paths and deletes stale update XMLs on a background task. It picks a language from the registry
 * or the OS culture and writes a device report. It reads model and chipset strings from a native
 * library. On first run it then chooses a skin and model type; otherwise it reads the stored type.
 * Localized text comes from a per-language data.xml that GetMultiLangXmlFile selects and the
 * GetMultiLangStr overloads scan.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Text;
using System.Windows;
using System.Diagnostics;
using System.Windows.Input;
using System.ComponentModel;
using System.Xml;
using System.IO.Packaging;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Net;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security.Cryptography;
using dmLib;
using System.Windows.Threading;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using Driver_Lib;
namespace ApCent
{
    //--------------------------------------------------
    public partial class App : Application, INotifyPropertyChanged
    {
        #region global variables
        /// <summary>
        /// Bare name here; OnStartup prepends the program folder, and WaitForWindowsReady then
        /// reads its DisDev section.
        /// </summary>
        private string gconfigIni = "Gconfig.ini";
        /// <summary>
        /// Report that WaitForWindowsReady overwrites with the device list; OnStartup also prefixes
        /// it with the program folder.
        /// </summary>
        private string devmgrTxt = "devmgr.txt";
        /// <summary>
        /// Named mutex created in OnStartup and kept in a field, so the running instance holds it
        /// for the life of the process and later launches can detect it.
        /// </summary>
        private Mutex mutex;
        /// <summary>
        /// Four packed 32-bit colors; skin_color is kept in 0..3, one value per entry.
        /// </summary>
        public static uint[]  iColor = {0xFF006EFF,0xFFFF6600,0xFF00C800,0xFFFF0000};
        public static uint    setting = 0;
        /// <summary>
        /// Skin index kept in 0..3 by the registry readers and SelectUIColor; SelectUIColor's notes
        /// call 0 blue and 1 orange.
        /// </summary>
        public static int     skin_color = 0;
        /// <summary>
        /// Read from the registry with default 1. While it is 1, OnStartup runs SelectUIColor,
        /// which stores 0 back. If the registry key itself is missing it stays 0 and ReadType runs
        /// instead.
        /// </summary>
        public static int     FirstRun = 0;
        /// <summary>
        /// AutTimeSync and AutBLang come from the TimeCorrection and SetBiosLang registry values,
        /// both defaulting to 1 when absent.
        /// </summary>
        public static int     AutTimeSync = 0;
        public static int        AutBLang = 0;
        public static int        UpdSchedule = 0;
        public static int        resolution=0;		
		public static int		 iRebootImmediate = 0;
		public static int		 iBiosUpdated = 0;
		public static List<ApInfo> lstApInfo = new List<ApInfo>();
		public static List<NotifyData> lstNotifyData = new List<NotifyData>();
		public static int		NumOfUpd = 0;
        public static int iUpdate = 0;
        public static int selectAp = 0;
        public static int        biosIdx = 0;
        public static int iNou = 0;
        public static int iNoDrvUpd = 0;
        public static int iApChecked = 1;
        public static IntPtr this_wnd = new IntPtr(0);
        
        public static List<int>    lstLv2App = new List<int>();
		public static List<int>	   lstLv1App = new List<int>();
		public static List<UpdInfo>lstNeedUpd = new List<UpdInfo>();
		public static List<int>	   lstUpdIdx = new List<int>();
		
		
		public static bool bfListXml_InUse = false;
        public static bool bGetData = false;
        public static bool bAutoRun = true;
        /// <summary>
        /// Set only when the first command-line argument is exactly "-sh".
        /// </summary>
        public static bool bShowUI = false;
        /// <summary>
        /// Set at first run when the model name contains "aorus", or on later runs when the stored
        /// Type is "AOR".
        /// </summary>
        public static bool bAorus = false;
        public static bool bSeltevia = false;
        /// <summary>
        /// Starts true and is cleared for every chosen or stored Type other than "NRM".
        /// </summary>
        public static bool bUD_Model = true;
        #endregion //global variable
        #region dependent variables
        /// <summary>
        /// Raised by OnPropertyChanged with the property's own name so WPF bindings refresh.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Backing fields below hold English defaults until GetMultiLangStr overwrites some of them
        /// in OnStartup.
        /// </summary>
        private string _color = "0";
        private string title_color_idx = "0";
        private string tip_preferences = "Preferences";
        private string tip_liveupdate = "LiveUpdate";
        private string tip_install = "Install";
        private string tip_hideWnd = "Hide";
        private string tip_eixt = "Exit";
        private string tip_switchpage = "Switch Page";
        private string tx_ok = "OK";
        private string tx_cancel="Cancel";
        private string tx_restart="Restart";
        private string tx_finish="Finish";
		private string tip_tabGApp ="NORRANO Software";
		private string tip_tabWSet ="Windows Setting";
		private string tip_tabThird ="Third-party Software";
        private string inst_gapp_msg = "Please Install Norrano APPs from Norrano Driver Disc or use the LiveUpdate.";
        private string tip_tabUpdate = "Update";
        private string tip_tabNotinst = "Not Installed";
        /// <summary>
        /// Layout sizes in device-independent units, exposed through the matching properties below
        /// for binding.
        /// </summary>
        private double _ucform_w = 788.0;
        private double _comm_btn_w = 20;
        private double _comm_btn_h = 20;
        private double _tab_btn_w = 199;
        private double _tab_btn_h = 20;
        private double _app_btn_w = 90;
        private double _app_btn_h = 90;
        private double _app_btn_img_w=64;
        private double _app_btn_img_h=64;
        private double _btn_img_w=42;
        private double _btn_img_h=42;
        private double _num_cir_w=17;
        private double _num_cir_h=17;
        /// <summary>
        /// Empty until OnStartup copies GVar.CurrentPath into it.
        /// </summary>
        public static string         CurrentPath = "";
        /// <summary>
        /// Relative name here; OnStartup prefixes the program folder.
        /// </summary>
        public static string         SettingIni = "setting.ini";
        /// <summary>
        /// CurLangId comes from the registry; DefLangId comes from the OS culture and is the
        /// fallback when the registry read fails.
        /// </summary>
        public static string CurLangId = "";
        public static string DefLangId = "";
        /// <summary>
        /// Full path of the active data.xml, set in OnStartup and possibly switched by
        /// GetMultiLangXmlFile; eng_LangXml keeps the English path as the fallback.
        /// </summary>
        public static string        multiLangXml = "";
        public static string         eng_LangXml = "";
        /// <summary>
        /// Chipset string from the native library; a value of "0" is rewritten to "2" when read.
        /// </summary>
        public static string        chipsetType = "0";
        public static string        modelName="";
        /// <summary>
        /// Path.GetTempPath returns the path with a trailing separator, so bare file names can be
        /// prepended with it directly.
        /// </summary>
        public static string tempFolder = Path.GetTempPath();
        /// <summary>
        /// These XML names become full paths in OnStartup: specialXml and XmlApList under the temp
        /// folder, the other three under the program folder.
        /// </summary>
        public static string        specialXml = "IXTELIOSpecial.xml";
        public static string XmlDrvUpdInfo = "Update.xml";
		public static string XmlApUpdInfo = "ApUpdate.xml";
        public static string XmlThirdUpdInfo = "Util.xml";
        public static string		XmlApList="fList.xml";
		/// <summary>
		/// Leading backslash because Environment.SystemDirectory has no trailing separator;
		/// OnStartup prepends that directory to each of these four names.
		/// </summary>
		public static string ctrlExe="\\control.exe";
		public static string rundll32="\\rundll32.exe";
		public static string netplwiz="\\Netplwiz.exe";
		public static string uacExe="\\UserAccountControlSettings.exe";
		public static string FlashSize="0 MB";
		#region multilang string setting
        /// <summary>
        /// English default texts, used as long as nothing replaces them with a localized string.
        /// </summary>
        public static string strInfo1="Preferences";
		public static string strInfo5="OK";
		public static string strInfo52="You have successfully updated your computer";
		public static string strInfo57="The following updates were not installed";
		public static string strInfo58="Update";
		public static string strInfo59="Restart";
		public static string strInfo60="Finish";
		public static string strInfo61="Cancel";
		public static string strInfo62="Download ";
		public static string strInfo63="Installing";
		public static string strInfo64="Fail";
		public static string strInfo65="Success";
		public static string strInfo66="Done";
		public static string strInfo67="You must restart your computer for the updates to take effect.";
		public static string strInfo69="Not Installed";
		public static string strInfo70="All";
		public static string strInfo71="New Utilities";
		public static string strInfo72="New BIOS";
		public static string strInfo73="New Drivers";                                     
		public static string strInfo76="Overall progress";                               
		public static string strInfo75="Version";
		public static string strInfo77="Your version is the latest version.";
		public static string strInfo78="Unknown";
		public static string strInfo79="Size";
		public static string strInfo80="Third Party";                                     
		public static string strInfo81="Current Version";
		public static string strInfo82="It is highly recommended to close all other programs before upgrading your BIOS. Your system will perform an automatic reboot during the process.";
		public static string strInfo83="APPs Page";
		public static string strInfo102="There is no internet available, please check your network and try again.";
		public static string strInfo108="Uninstall";
		public static string strInfo109="Exit";
		public static string strInfo110="LiveUpdate";
		public static string strInfo111="Hide";
		public static string strInfo112="User can isntall NORRANO APPs via either a. From Driver DVD or b. using 'Live Update' from Norrano APP Center";
		public static string strInfo113="Norrano APPs";
		public static string strInfo114="Windows settings";
		public static string strInfo115="Third-party Software";
		public static string strInfo116="User need update this APP before using it";
		public static string strInfo117="APP is updating now, plese wait";
		public static string strInfo118="Power Options";
		public static string strInfo119="Devices and Printers";
		public static string strInfo120="User Accounts";
		public static string strInfo121="User Account Control Setting";
		public static string strInfo122="User Account Passwrod";
		public static string strInfo123="Network and Sharing Center";
		public static string strInfo124="Date and Time";
		public static string strInfo125="BitLocker Drive Encryption";
		public static string strInfo126="Windows  Firewall";
		public static string strInfo127="Personalization";
		public static string strInfo128="Region";
		public static string strInfo129="Mouse";
		public static string strInfo130="Sound";
		public static string strInfo131="KeyBoard";
		public static string strInfo132="Language";
		public static string strInfo133="Windows Update";
		public static string strInfo134="Screen Resolution";
		public static string strInfo135="Install";
		public static string strInfo150="Check for updates, please wait ...";
		public static string strInfo151="Downloading ...";
		public static string strInfo152="Installing ...";
		public static string strInfo153="Waiting for download ...";
		public static string strInfo154="Download fail";
		public static string strInfo155="Update fail";
		public static string strInfo156="1 day ago";
		public static string strInfo157="days ago";
		public static string strInfo158="Last update time";
		public static string strInfo159="Install necessary system driver from Microsoft Windows Update(requires internet connection)";
		#endregion //multilang string setting
		
		/// <summary>
		/// Shared logger; OnStartup points its file at eventlog.txt in the program folder.
		/// </summary>
		public static LogFile     eLog = new LogFile("ApCent");
        public static ExpFunc expFunc = new ExpFunc();
        
       
        #endregion //dependent variables
   
        #region properties
        /// <summary>
        /// Each property here follows one pattern: the setter stores the value and raises
        /// PropertyChanged only when it differs, so assigning the same value causes no binding
        /// refresh.
        /// </summary>
        public string _Color
        {
            get { return _color; }
            set 
            {
                if(_color != value)
                {
                    _color = value;
                    OnPropertyChanged("_Color");
                }
            }
        }
        /// <summary>
        /// String form of skin_color for binding; set by GetCurLangSetting and SelectUIColor.
        /// </summary>
        public string Title_Color_Idx
        {
            get {return title_color_idx;}
            set{
                 if(value != title_color_idx)
                 {
                     title_color_idx = value;
                     OnPropertyChanged("Title_Color_Idx");
                 }
               }
          }
        public string Tip_Preferences
        {
            get {return  tip_preferences;}
            set
            {
                if(value!=tip_preferences)
                {
                    tip_preferences = value;
                    OnPropertyChanged("Tip_Preferences");
                }
            }
        }
        public string Tip_Liveupdate
        {
            get {return  tip_liveupdate;}
            set
            {
                if(value!=tip_liveupdate)
                {
                    tip_liveupdate = value;
                    OnPropertyChanged("Tip_Liveupdate");
                }
            }
        }
        public string Tip_Install
        {
            get {return  tip_install;}
            set
            {
                if(value!=tip_install)
                {
                    tip_install = value;
                    OnPropertyChanged("Tip_Install");
                }
            }
        }
        public string Tip_HideWnd
        {
            get {return  tip_hideWnd;}
            set
            {
                if(value!=tip_hideWnd)
                {
                    tip_hideWnd = value;
                    OnPropertyChanged("Tip_HideWnd");
                }
            }
        }
        public string Tip_Exit
        {
            get {return  tip_eixt;}
            set
            {
                if(value!=tip_eixt)
                {
                    tip_eixt = value;
                    OnPropertyChanged("Tip_Exit");
                }
            }
        }
        public string Tip_SwitchPage
        {
            get {return  tip_switchpage;}
            set
            {
                if(value!=tip_switchpage)
                {
                    tip_switchpage = value;
                    OnPropertyChanged("Tip_SwitchPage");
                }
            }
        }
        /// <summary>
        /// The lower-case tx_ prefix is part of the binding path, and the name passed to
        /// OnPropertyChanged must match it exactly.
        /// </summary>
        public string tx_OK
        {
            get{ return tx_ok;}
            set
            {
                if(value!=tx_ok)
                {
                    tx_ok = value;
                    OnPropertyChanged("tx_OK");
                }
            }
        }
        public string tx_Cancel
        {
            get {return tx_cancel;}
            set
            {
                if(value!= tx_cancel)
                {
                    tx_cancel = value ;
                    OnPropertyChanged("tx_Cancel");
                }
                
            }
        }
        public string tx_Restart
        {
            get {return tx_restart; }
            set
            {
                if(value!=tx_restart)
                {
                    tx_restart = value;
                    OnPropertyChanged("tx_Restart");
                }
            }
        }
        public string tx_Finish
        {
            get {return tx_finish;}
            set
            {
                if(value!=tx_finish)
                {
                    tx_finish = value;
                    OnPropertyChanged("tx_Finish");
                }
            }
        }
        public string Tip_TabGApp
        {
            get {return tip_tabGApp;}
            set
            {
                if(value != tip_tabGApp)
                {
                    tip_tabGApp = value;
                    OnPropertyChanged("Tip_TabGApp");
                }
            }
        }
        public string Tip_TabWSet
        {
            get {return tip_tabWSet;}
            set
            {
                if(value != tip_tabWSet)
                {
                    tip_tabWSet = value;
                    OnPropertyChanged("Tip_TabWSet");
                }
            }
        }
        public string Tip_TabThird
        {
            get {return tip_tabThird;}
            set
            {
                if(value != tip_tabThird)
                {
                    tip_tabThird = value;
                    OnPropertyChanged("Tip_TabThird");
                }
            }
        }
        public string Inst_GApp_Msg
        {
            get {return inst_gapp_msg;}
            set
            {
                if(value != inst_gapp_msg)
                {
                    inst_gapp_msg = value;
                    OnPropertyChanged("Inst_GApp_Msg");
                }
            }
        }
        public string Tip_TabUpdate
        {
            get {return tip_tabUpdate;}
            set
            {
                if(value != tip_tabUpdate)
                {
                    tip_tabUpdate = value;
                    OnPropertyChanged("Tip_TabUpdate");
                }
            }
        }
       public string Tip_TabNotInst
        {
            get {return tip_tabNotinst;}
            set
            {
                if(value != tip_tabNotinst)
                {
                    tip_tabNotinst = value;
                    OnPropertyChanged("Tip_TabNotInst");
                }
            }
        }
        public double ucForm_W
        {
            get{return _ucform_w;}
            set
            {
                if(value != _ucform_w)
                {
                    _ucform_w = value;
                    OnPropertyChanged("ucForm_W");
                }
            }
        }
        public double CommBtn_W
        {
           get{return _comm_btn_w;}
           set
           {
               if(value != _comm_btn_w)
               {
                   _comm_btn_w = value;
                   OnPropertyChanged("CommBtn_W");
               }
           }
        }
        public double  CommBtn_H
        {
           get{return _comm_btn_h;}
           set
           {
               if(value != _comm_btn_h)
               {
                   _comm_btn_h = value;
                   OnPropertyChanged("CommBtn_H");
               }
           }
        }
        public double  TabBtn_W
        {
            get {return _tab_btn_w;}
            set
            {
                if(value != _tab_btn_w)
                {
                    _tab_btn_w = value;
                    OnPropertyChanged("TabBtn_W");
                }
            }
        }
        public double  TabBtn_H
        {
            get {return _tab_btn_h;}
            set
            {
                if(value != _tab_btn_h)
                {
                    _tab_btn_h = value;
                    OnPropertyChanged("TabBtn_H");
                }
            }
        }
        public double  AppBtn_W
        {
            get {return _app_btn_w;}
            set
            {
                if(value != _app_btn_w)
                {
                    _app_btn_w = value;
                    OnPropertyChanged("AppBtn_W");
                }
            }
        }
        public double AppBtn_H
        {
            get {return _app_btn_h;}
            set
            {
                if(value != _app_btn_h)
                {
                    _app_btn_h = value;
                    OnPropertyChanged("AppBtn_H");
                }
            }
        }
        public double  AppBtn_Img_W
        {
            get{return _app_btn_img_w;}
            set
            {
                if(value != _app_btn_img_w)
                {
                    _app_btn_img_w = value;
                    OnPropertyChanged("AppBtn_Img_W");
                }
            }
        }
        public double  AppBtn_Img_H
        {
           get{return _app_btn_img_h;}
           set
           {
               if(value != _app_btn_img_h)
               {
                   _app_btn_img_h = value;
                   OnPropertyChanged("AppBtn_Img_H");
               }
           }
        }
        
        public double  Btn_Img_W
        {
            get{return _btn_img_w;}
            set
            {
                if(value != _btn_img_w)
                {
                    _btn_img_w = value;
                    OnPropertyChanged("Btn_Img_W");
                }
            }
        }
        public double   Btn_Img_H
        {
            get{return _btn_img_h;}
            set
            {
                if(value != _btn_img_h)
                {
                    _btn_img_h = value;
                    OnPropertyChanged("Btn_Img_H");
                }
            }
        }
        public double   numCircle_W
        {
            get{return _num_cir_w;}
            set
            {
                if(value != _num_cir_w)
                {
                    _num_cir_w = value;
                    OnPropertyChanged("numCircle_W");
                }
            }
        }
        public double   numCircle_H
        {
            get{return _num_cir_h;}
            set
            {
                if(value != _num_cir_h)
                {
                    _num_cir_h = value;
                    OnPropertyChanged("numCircle_H");
                }
            }
        }
        #endregion //properties
        #region OnStartup Event
        /// <summary>
        /// Order matters here. Paths must be prefixed before any file use, and the language file
        /// must be chosen before strings are loaded. modelName and chipsetType must be read before
        /// SelectUIColor, which skips its model checks when modelName is empty.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            bool isNew = false;
            string[] strArray;
            // Element 0 is the executable path, so the first user argument is at index 1.
            strArray = Environment.GetCommandLineArgs();
            // The initially owned named mutex lets only one copy run; a second launch sees isNew
            // false and exits with code 0 before touching any file.
            mutex =new Mutex(true,"mutex_ApCent_v3",out isNew);
            if(!isNew)
            {
                Environment.Exit(0);
            }
           
            expFunc.Initial();
            CurrentPath = GVar.CurrentPath;
            eLog.mLogFile = GVar.CurrentPath+"eventlog.txt"; 
            // Insert(0, …) prepends a folder; each path is prefixed once here, so the fields hold
            // full paths only after this block.
            SettingIni = SettingIni.Insert(0,GVar.CurrentPath);
            specialXml = specialXml.Insert(0,tempFolder);
            XmlApUpdInfo = XmlApUpdInfo.Insert(0, CurrentPath);
            XmlDrvUpdInfo = XmlDrvUpdInfo.Insert(0,CurrentPath);	
            XmlThirdUpdInfo = XmlThirdUpdInfo.Insert(0,CurrentPath);
            XmlApList = XmlApList.Insert(0,tempFolder);
            gconfigIni = gconfigIni.Insert(0,CurrentPath);
            devmgrTxt = devmgrTxt.Insert(0,CurrentPath);

            ctrlExe = ctrlExe.Insert(0,Environment.SystemDirectory);
			rundll32 = rundll32.Insert(0, Environment.SystemDirectory);
			netplwiz = netplwiz.Insert(0,Environment.SystemDirectory);
			uacExe = uacExe.Insert(0,Environment.SystemDirectory);

            // Runs concurrently with the rest of startup; one try covers all deletes, so the first
            // failing delete skips the remaining ones and is only logged.
            Task.Factory.StartNew(()=>{
                try{
                    //Delete old xml files if they exist
                    if(File.Exists(specialXml))
                        File.Delete(specialXml);
                    if(File.Exists(XmlApUpdInfo))
                        File.Delete(XmlApUpdInfo);
                    if(File.Exists(XmlDrvUpdInfo))
                        File.Delete(XmlDrvUpdInfo);
                    if(File.Exists(XmlThirdUpdInfo))
                        File.Delete(XmlThirdUpdInfo);
					if(File.Exists(XmlApList))
						File.Delete(XmlApList);
                }catch(Exception ex)
                {
                    eLog.wrLog("[ex874]: Delete xml file fail, "+ex.Message,false);
                }
            });
            // Only "-sh" as the first argument is recognized; other arguments are ignored.
            if(strArray.Length>1)
            {
                if(strArray[1]=="-sh")
                {
                    bShowUI = true;
                    eLog.wrLog("[msg848]: bShowUI = true",false);
                }
            }
            // DefLangId is computed before the registry reads because they fall back to it.
            DefLangId = GetDefaultLangId();
            // Starts with the English data.xml; eng_LangXml keeps that path so GetMultiLangXmlFile
            // can fall back to it.
            multiLangXml = GVar.CurrentPath;
            multiLangXml += "Lang\\eng\\data.xml";
            eng_LangXml = multiLangXml;
            // Both readers open the same AppCenter key. GetCurLangSetting runs second, so its
            // CurLangId and skin_color win, and it alone loads FirstRun and the two automatic
            // flags.
            ReadRegConfigData();
            GetCurLangSetting();
            // The English path is already set, so the file is switched only for other languages.
            if(CurLangId!="eng")
            {
                GetMultiLangXmlFile(CurLangId);
            }
            // Runs synchronously, so the WMI device scan delays startup until it finishes.
            WaitForWindowsReady();
            try {
                // The native call returns a pointer to an ANSI string. A null pointer yields null,
                // and the following ToLower then throws into the catch, leaving modelName empty.
                modelName = Marshal.PtrToStringAnsi(BDRGetFunction(1,null));
                modelName = modelName.ToLower();
                chipsetType = Marshal.PtrToStringAnsi(BDRGetFunction(4,null));
                // Exactly "0" becomes "2", which SelectUIColor then handles in its non-"4" branch.
                if(chipsetType == "0")
                    chipsetType = "2";
			}catch (Exception ex) 
			{
	            eLog.wrLog("BDRGetFuncion throw a exception: "+ex.Message,false);
                // An empty modelName makes SelectUIColor skip model matching and keep the color
                // read from the registry.
                modelName="";
			}
			// FirstRun is 1 when the registry value is absent or still 1. The first launch then
			// stores today's short date under Setting/lcut in setting.ini and derives the skin and
			// Type from the model. Later launches only read the stored Type.
			if(FirstRun==1)
			{
				DateTime        date2Call;
				date2Call =DateTime.Now;
				dmLib.PInvoke.WinAPI.WritePrivateProfileString("Setting","lcut",date2Call.ToShortDateString(),SettingIni);
				SelectUIColor();
			}
			else
            {
                ReadType();
            }
			// ref writes go straight to the backing fields, so no PropertyChanged fires; only
			// bindings that read these values after this point see the localized text. An id
			// missing from data.xml leaves the English default.
			GetMultiLangStr(1,ref tip_preferences);
            GetMultiLangStr(110,ref tip_liveupdate);
            GetMultiLangStr(68,ref tip_tabUpdate);
            GetMultiLangStr(69,ref tip_tabNotinst);
            GetMultiLangStr(111,ref tip_hideWnd);
            GetMultiLangStr(113,ref tip_tabGApp);
            GetMultiLangStr(114,ref tip_tabWSet);
            GetMultiLangStr(115,ref tip_tabThird);
            GetMultiLangStr(109,ref tip_eixt);
            
            // Called last so Startup event handlers see the fully prepared state.
            base.OnStartup(e);
        }
        #endregion //OnStartup Event
        #region functions
        /// <summary>
        /// Writes devmgr.txt, listing each Plug and Play device from WMI whose name is not in the
        /// DisDev exclusion list of Gconfig.ini and does not contain "Null". Each entry is four
        /// lines: name, status, ID and a blank line. Without a DisDev Count entry it returns before
        /// any WMI query and leaves an older report untouched.
        /// </summary>
        private void WaitForWindowsReady()
        {
            int     iCount = -1;
            int     iSameHWDev = 0;
            List<string> lstDev = new List<string>();
            StringBuilder szData = new StringBuilder(256) ;
            try{
                // The "unknown" default marks a missing key, since GetPrivateProfileString copies
                // the default when the key is absent; the 256-character buffer is reused for each
                // read.
                GetPrivateProfileString("DisDev","Count","unknown",szData,256,gconfigIni);
                if(szData.ToString()=="unknown")
                {
                    return;
                }
                // A non-numeric Count throws here and is logged by the outer catch, so no report
                // is written. Count 3 reads keys "1", "2" and "3"; missing keys are skipped.
                iCount = Convert.ToInt32(szData.ToString());
                for(int i=1;i<=iCount;i++)
                {
                    string strIdx = i.ToString();
                    GetPrivateProfileString("DisDev",strIdx,"unknown",szData,256,gconfigIni);
                    if(!(szData.ToString()=="unknown"))
                    {
                        lstDev.Add(szData.ToString());
                    }

                }
                
                iSameHWDev = 0;   
                // Win32_PnPEntity lists every Plug and Play device Windows knows, including
                // devices with problems.
                ManagementObjectSearcher mos=new ManagementObjectSearcher("root\\CIMV2","SELECT * FROM Win32_PnPEntity");

                // Creates or truncates the report before scanning, so it reflects only this run.
                StreamWriter dwDev = new StreamWriter(devmgrTxt);
                if(mos!=null)
                {
                    foreach(ManagementObject mo in mos.Get())
                    {
                        // Per-device try: a device with a null Name, Status or DeviceID throws on
                        // ToString and is only logged, and the scan continues.
                        try{
                            string strDevName = mo.GetPropertyValue("Name").ToString();
                            string strStatus = mo.GetPropertyValue("Status").ToString();
                            string deviceID = mo["DeviceID"].ToString();

                            iSameHWDev = 0;
                            // Exact, case-sensitive comparison against each excluded name; any
                            // match hides the device.
                            for(int i=0;i<lstDev.Count;i++)
                            {
                                if(lstDev[i]==strDevName)
                                {
                                    iSameHWDev = 1;
                                }
                            }
                            if(iSameHWDev==0)
                            {
                                
                                string strName = "Device name: "+strDevName;
                                // WMI reports a problem device with Status "Error"; any casing of
                                // it is written as "Fail", other statuses as given.
                                if(strStatus.ToUpper()=="ERROR")
                                   strStatus = "Fail";
                                string strStatus1 = "Status: "+strStatus;
                                string strDevID="ID: "+deviceID;
                                    
                                // Case-sensitive: "Null" in the name hides the device, "null" does
                                // not.
                                if(-1==strDevName.IndexOf("Null"))
                                {
                                    dwDev.WriteLine(strName);
                                    dwDev.WriteLine(strStatus1);
                                    dwDev.WriteLine(strDevID);
                                    dwDev.WriteLine(" ");

                                }
                            }
                        }catch(Exception ex)
                        {
                            eLog.wrLog("[ex132]: "+ex.Message,false);
                        }                    
                        
                    }
                    // Close flushes the buffered lines; without it the report could be left empty.
                    dwDev.Close();
                }
            }catch (Exception ex)
            {
                eLog.wrLog("[ex701]: WaitForWindowsReady(), "+ex.Message,false);
            }
        }
        /// <summary>
        /// On first run, maps the lowercased model name and chipset string to a skin index 0..3 and
        /// may set bAorus, then stores Color, FirstRun 0 and a Type string under the writable HKLM
        /// AppCenter key. Checks run in order and the first match wins. For chipset "4", "b550
        /// aorus gaming" gets 0 because the b550/gaming test precedes the aorus test; for other
        /// chipsets "x aorus" gets 1 with bAorus. If modelName or chipsetType is empty, only the
        /// registry write runs, using the skin read earlier.
        /// </summary>
        private void SelectUIColor()
        {
            RegistryKey     rgParent = Registry.LocalMachine;
            if(modelName!="" && chipsetType!="")
            {
                eLog.wrLog(string.Format("[msg_174]: Model Name = {0}, chipsetType = {1}",modelName,chipsetType),true);
                if(chipsetType=="4")
                {
                      if((modelName.Contains("b560m") || modelName.Contains("b550"))
                         && modelName.Contains("gaming"))
                      {
						    skin_color = 0; //blue skin only
                            Title_Color_Idx = skin_color.ToString();
                      }
                      else if(modelName == "b450m gaming")
                      {
					       skin_color = 3;
                            Title_Color_Idx = skin_color.ToString();
                      }
                      else if(modelName.Contains("aorus"))
					    {
						        bAorus = true;
						        skin_color = 1; //orange skin only
                                Title_Color_Idx = skin_color.ToString();
					    }
					    else if(modelName.Contains("gaming"))
					    {
						    skin_color = 1; //orange skin only
                            Title_Color_Idx = skin_color.ToString();
					    }
					    else
					    {
						    skin_color = 0; //blue skin only
                            Title_Color_Idx = skin_color.ToString();
					    }
				}
                else
				{
					if(modelName.Contains("aorus"))
					{
						bAorus = true;
						skin_color = 1; //orange
                        Title_Color_Idx = skin_color.ToString();
					}
					else if(modelName.Contains("-oc")
						 || modelName.Contains("soc")
						 || modelName.Contains("phoenix")
                         || modelName.Contains("z270n-gaming 5"))
					{
				        skin_color = 1; //Orange
                        Title_Color_Idx = skin_color.ToString();
					}
					else if(modelName.Contains("gaming")
						 && (modelName.Contains("b8")
							|| modelName.Contains("m8")))
					{
					    skin_color = 2;
                        Title_Color_Idx = skin_color.ToString();
					}
					else if(modelName.Contains("g1")
                          || modelName.Contains("gaming"))
					{
					    if(chipsetType=="1")
                        {
					        skin_color = 2;
                            Title_Color_Idx = skin_color.ToString();
                        }
					    else
                        {
					       	skin_color = 3;
                            Title_Color_Idx = skin_color.ToString();
                        }
					}
					else
					{
						skin_color = 0;
                        Title_Color_Idx = skin_color.ToString();
					}
				}
            }
            try{
                // Opened for writing under HKLM. If write access is denied, the exception is
                // logged and nothing is stored, so FirstRun stays 1 and the selection runs again
                // next launch.
                rgParent = rgParent.OpenSubKey("SOFTWARE\\NORRANO\\AppCenter",true);
                if(rgParent!=null)
                {
                    rgParent.SetValue("Color", skin_color,RegistryValueKind.DWord);
					// Clearing FirstRun makes later launches call ReadType instead of repeating
					// this selection.
					rgParent.SetValue("FirstRun",0,RegistryValueKind.DWord);
					// Type records the choice for ReadType: "AOR" for bAorus regardless of skin,
					// else NRM for 0, OC for 1, and GM for 2 and 3. Every Type except NRM clears
					// bUD_Model.
					if(bAorus == true)
                    {
						bUD_Model = false;
                        rgParent.SetValue("Type", "AOR", RegistryValueKind.String);
				    }
					else
					{
					    switch(skin_color)
					    {
						    case 0: // NRM
								    rgParent.SetValue("Type", "NRM", RegistryValueKind.String);
								    break;
						    case 1: //OC
								    rgParent.SetValue("Type", "OC", RegistryValueKind.String);
                                    bUD_Model = false;
                                    break;
						    case 2://GM
						    case 3:
                                    bUD_Model = false;
								    rgParent.SetValue("Type", "GM", RegistryValueKind.String);
								    break;
					    }
					}
				}
            }catch (Exception ex)
            {
                eLog.wrLog("[ex470]: Write Type fail, "+ex.Message,false);
                // finally still closes the key after this return.
                return;
            }
            finally
            {
                if(rgParent!=null)
                {
                    rgParent.Close();
                }

            }
        }
        /// <summary>
        /// Restores bAorus and bUD_Model on later launches from the Type value, which defaults to
        /// "NRM" when absent. "AOR" sets bAorus and clears bUD_Model, "NRM" changes nothing, and
        /// any other string, such as "OC" or "GM", only clears bUD_Model.
        /// </summary>
        private void ReadType()
        {
            RegistryKey     rgParent = Registry.LocalMachine;
            try{
                rgParent = rgParent.OpenSubKey("SOFTWARE\\NORRANO\\AppCenter",true);
                if(rgParent != null)
                {
                    string szVal;
                    // A Type stored as a non-string kind makes this cast throw; the error is only
                    // logged and both flags keep their defaults.
                    szVal = (string)rgParent.GetValue("Type","NRM");
    				if(szVal =="AOR"){
						bAorus = true;
						bUD_Model = false;
					}
					else if(szVal=="NRM")
                    {
						// Returning inside try still runs finally, which closes the key.
						return;
					}
					else bUD_Model = false;
                }
            }catch (Exception ex)
            {
                eLog.wrLog("[ex472]: Read Type fail, "+ex.Message,false);
            }
            finally
            {
                if(rgParent!=null)
                {
                    rgParent.Close();
                }

            }
        }
        
        /// <summary>
        /// Reads Lang, Color, NoDrvUpd and ApChecked from the HKLM AppCenter key, using the given
        /// defaults for missing values. A missing key means English and skin 0; a read or cast
        /// failure means DefLangId and skin 0. _Color is set afterwards in every case, raising
        /// PropertyChanged when it changes.
        /// </summary>
        private void ReadRegConfigData()
        {
            RegistryKey rgParent = Registry.LocalMachine;
            string      rgSetSubkey = "Software\\Norrano\\AppCenter\\";
            try{
                rgParent = rgParent.OpenSubKey(rgSetSubkey);
                if(rgParent==null)
                {
                    CurLangId = "eng";
					skin_color = 0;
					return;
                }
                CurLangId = (string)rgParent.GetValue("Lang",DefLangId);
				// The cast requires a DWORD value; another kind throws InvalidCastException into
				// the catch.
				skin_color = (Int32)rgParent.GetValue("Color",0);
				iNoDrvUpd = (Int32)rgParent.GetValue("NoDrvUpd",0);
				iApChecked = (Int32)rgParent.GetValue("ApChecked",1);
				// Only four skins exist, so an index above 3 falls back to 0.
				if(skin_color>3) skin_color = 0;
            }catch (Exception ex)
            {
	            eLog.wrLog("[ex015]: Read LangId or Color fail, "+ex.Message,true);
                CurLangId = DefLangId;
				skin_color = 0;
		
            }
			finally{
                if(rgParent!=null)
                {
                    rgParent.Close();
					rgParent = null;
                }

            }
			// Runs after finally, so the binding sees the final skin even on the failure paths.
			_Color = skin_color.ToString();
        }
        /// <summary>
        /// Same chipset read as in OnStartup: "0" is mapped to "2", and an exception from the
        /// native call is logged before returning.
        /// </summary>
        private void GetChipsetType()
        {
            try {
                chipsetType = Marshal.PtrToStringAnsi(BDRGetFunction(4,null));
                if(chipsetType == "0")
                    chipsetType = "2";
			}catch (Exception ex) 
			{
	            eLog.wrLog("BDRGetFuncion throw a exception: "+ex.Message,true);
                return;
			}
        }
        /// <summary>
        /// Second registry pass in OnStartup. Lang defaults to "eng" here, unlike
        /// ReadRegConfigData's DefLangId, while FirstRun, TimeCorrection and SetBiosLang default to
        /// 1. A missing key or a failed read sets CurLangId to DefLangId; values read before a
        /// failure are kept.
        /// </summary>
        private void GetCurLangSetting()
        {
            RegistryKey rgParent = Registry.LocalMachine;
            string      rgSetSubkey = "Software\\Norrano\\AppCenter";
            rgParent = rgParent.OpenSubKey(rgSetSubkey);
            if(rgParent!=null)
            {
                try
                {
                    CurLangId = (string)rgParent.GetValue("Lang","eng");
                    skin_color = (Int32)rgParent.GetValue("Color",0);
                    FirstRun = (Int32)rgParent.GetValue("FirstRun",1);
                    AutTimeSync = (Int32)rgParent.GetValue("TimeCorrection",1);
                    AutBLang = (Int32)rgParent.GetValue("SetBiosLang",1);
                    // Also publishes the skin index to the title binding.
                    Title_Color_Idx = skin_color.ToString();
                }catch(Exception ex)
                {
                    eLog.wrLog("[ex050]: Get language setting fail, "+ex.Message,false);
                    CurLangId = DefLangId;
                }
                finally
                {
                    if(rgParent!=null)
                        rgParent.Close();
                }
                
            }else{
                eLog.wrLog("Get language setting fail, set to english",false);
                CurLangId = DefLangId;
            }
            return;
        }

        /// <summary>
        /// Swaps the three-letter folder after "Lang" in multiLangXml for lang and falls back to
        /// the English file when the result does not exist. With a path ending in
        /// "Lang\eng\data.xml" and lang "cht", the path becomes "Lang\cht\data.xml"; if that file
        /// is missing, eng_LangXml is used.
        /// </summary>
        public static void GetMultiLangXmlFile(string lang)
        {
            int len=-1;
            string  orgLang="";
            len = multiLangXml.IndexOf("Lang");
            if(len==-1) return;
            // len + 5 skips "Lang" and the separator after it, so the three characters read are
            // the current language code.
            orgLang = multiLangXml.Substring(len+5,3);
            if(orgLang!=lang)
                multiLangXml = multiLangXml.Replace(orgLang,lang);
            if(!File.Exists(multiLangXml))
            {
                multiLangXml = eng_LangXml;
            }
        }
        
        /// <summary>
        /// Scans multiLangXml for the first txt element, matched case-insensitively by name, whose
        /// id attribute equals id in decimal, and stores its desp text in itDesp. A literal
        /// backslash followed by n in desp becomes a line break. With no match, itDesp keeps its
        /// value, so callers pass the English default in. For example, 110 matches id="110" but not
        /// id="0110".
        /// </summary>
        public static void GetMultiLangStr(Int32 id,ref string itDesp)
        {
            XmlTextReader reader = new XmlTextReader(multiLangXml);
            // With no resolver, the reader fetches no external DTDs or entities referenced by the
            // file.
            reader.XmlResolver = null;
            string  targetValue = null;
        
            while(reader.Read())
            {
                XmlNodeType nType=reader.NodeType;
                if(nType == XmlNodeType.Element &&  reader.Name.ToLower()=="txt")
                {
                    string strId = reader.GetAttribute("id");
                    if(strId==id.ToString())
                    {
                        targetValue = reader.GetAttribute("desp");
                        targetValue = targetValue.Replace("\\n",Environment.NewLine);                       
                    }
                }
                // Stops reading once a match is found instead of scanning the rest of the file.
                if(targetValue!=null)
                    break;
            }

            reader.Close();
            if(targetValue!=null)
            {
                itDesp = targetValue;
            }
        }
        /// <summary>
        /// Same scan as the ref overload, but returns def when no element matches.
        /// </summary>
        public static string GetMultiLangStr(Int32 id,string def)
        {
            XmlTextReader reader = new XmlTextReader(multiLangXml);
            reader.XmlResolver = null;
            string  targetValue = null;
        
            while(reader.Read())
            {
                XmlNodeType nType=reader.NodeType;
                if(nType == XmlNodeType.Element &&  reader.Name.ToLower()=="txt")
                {
                    string strId = reader.GetAttribute("id");
                    if(strId==id.ToString())
                    {
                        targetValue = reader.GetAttribute("desp");
                        targetValue = targetValue.Replace("\\n",Environment.NewLine);                       
                    }
                }
                if(targetValue!=null)
                    break;
            }

            reader.Close();
            if(targetValue==null)
            {
                targetValue = def;
            }
            return targetValue;
        }
        /// <summary>
        /// String-id variant: the id attribute must equal id exactly, so non-numeric keys can be
        /// used; def is returned when none matches.
        /// </summary>
        public static string GetMultiLangStr(string id,string def)
        {
            XmlTextReader reader = new XmlTextReader(multiLangXml);
            reader.XmlResolver = null;
            string  targetValue = null;
        
            while(reader.Read())
            {
                XmlNodeType nType=reader.NodeType;
                if(nType == XmlNodeType.Element &&  reader.Name.ToLower()=="txt")
                {
                    string strId = reader.GetAttribute("id");
                    if(strId==id)
                    {
                        targetValue = reader.GetAttribute("desp");
                        targetValue = targetValue.Replace("\\n",Environment.NewLine);                       
                    }
                }
                if(targetValue!=null)
                    break;
            }

            reader.Close();
            if(targetValue==null)
            {
                targetValue = def;
            }
            return targetValue;
        }
        /// <summary>
        /// Maps the current culture's three-letter ISO 639-2 code to the folder code used under
        /// Lang, and any unlisted language gives "eng". Chinese is split on the UI culture's LCID.
        /// Some codes differ from the ISO ones: "jpn" gives "jap", "fas" gives "per" and "deu"
        /// gives "ger".
        /// </summary>
        private string GetDefaultLangId()
		{
			// Language comes from CurrentCulture while the Chinese variant comes from
			// CurrentUICulture; the two can differ when display language and format settings
			// differ.
			CultureInfo ct = CultureInfo.CurrentCulture;
			int uiLcid = CultureInfo.CurrentUICulture.LCID;
			string isolang = ct.ThreeLetterISOLanguageName;
			switch (isolang)
			{
				case "zho":
				{
					switch (uiLcid)
					{
						// These four LCIDs select "cht"; every other Chinese LCID selects "chs".
						case 0x404:
						case 0xC04:
						case 0x1004:
						case 0x1404:
							return "cht";
						default:
							return "chs";
					}
				}
				case "rus":
					return "rus";
				case "jpn":
					return "jap";
				case "kor":
					return "kor";
				case "spa":
					return "spa";
				case "fra":
					return "fra";
				case "swe":
					return "swe";
				case "por":
					return "por";
				case "vie":
					return "vie";
				case "tur":
					return "tur";
				case "pol":
					return "pol";
				case "tha":
					return "tha";
				case "fas":
					return "per";
				case "ara":
					return "ara";
				case "deu":
					return "ger";
				case "ind":
					return "ind";
				case "ita":
					return "ita";
				default:
					return "eng";
			}

		}
        /// <summary>
        /// The null check avoids an exception when no handler is attached yet; the name must match
        /// the property name for bindings to update.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        /// <summary>
        /// Win32 INI reader: copies the value, or def when the section or key is missing, into
        /// retVal up to size characters and returns the number of characters copied.
        /// </summary>
        [DllImport("kernel32.dll",CharSet = CharSet.Auto)]
		public static extern int GetPrivateProfileString(String section,string key, 
			string def,StringBuilder retVal,int size,string filePath);
		[DllImport("kernel32.dll",CharSet = CharSet.Auto)]
		public static extern int GetPrivateProfileInt(String section,string key, 
			int def,string filePath);
		/// <summary>
		/// Win32 INI writer; it creates the file if it does not exist.
		/// </summary>
		[DllImport("kernel32.dll",CharSet = CharSet.Auto)]
		public static extern bool WritePrivateProfileString(String section,String key, 
			String val,String filePath);
        /// <summary>
        /// Win32 call to move, size or reorder a window; uFlags select which of these apply.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, 
		int X, int Y, int cx, int cy, uint uFlags);
        
        /// <summary>
        /// Shows a modal MessageWnd owned by the main window and returns true only when ShowDialog
        /// returns true. A false or null result, or any exception such as one from assigning Owner,
        /// gives false.
        /// </summary>
        public static bool CusMsgBox(string msg,IconType icnType,BtnType btnType)
    	{
            	MessageWnd msgwnd=new MessageWnd(icnType,msg,btnType);

                try {
                    msgwnd.Owner = (Application.Current as App).MainWindow;
                    if (msgwnd.ShowDialog() == true) return true;
		    	    else return false;
                }
                catch(Exception)
                {
                    return false;
                }
        }
        /// <summary>
        /// Starts Exe through the shell with strCmd as arguments. With bWait the call blocks until
        /// exit and returns the process's exit code. Otherwise it returns 0 when Start reports a
        /// new process and 1 when it does not. A start failure is shown in an error message box
        /// instead of being thrown.
        /// </summary>
        public static int LaunchApp(string Exe,string strCmd,bool bWait = false)
			{
                int exitCode = 0;
                bool exeOK = true;
                Process proc1 = new Process();
                ProcessStartInfo tStart = new ProcessStartInfo();
                tStart.FileName = Exe;
                tStart.Arguments  = strCmd;
                tStart.CreateNoWindow = false;
                // With UseShellExecute true, the Windows shell resolves and opens Exe rather than
                // the process being created directly.
                tStart.UseShellExecute = true;
                tStart.WindowStyle = ProcessWindowStyle.Normal;
                proc1.StartInfo = tStart;
                try{
                    exeOK = proc1.Start();
                    if(bWait)
                    {
                        proc1.WaitForExit();
                        exitCode =  proc1.ExitCode;
                    }
                    else
                    {
                        if(exeOK) exitCode = 0;
                        else
                        {
                            exitCode = 1;
                        }
                    }
                }catch(Exception e)
                {
                    CusMsgBox("[ex574]: Launch Launch.exe fail, "+e.Message,IconType.ERR,BtnType.BTN_OK);
                }
				// Close releases the Process object's resources; it does not end the launched
				// program.
				proc1.Close();
                return exitCode;
        }
       
        /// <summary>
        /// True when WebClient opens a response stream for webSite. Any exception, from a name
        /// lookup failure to an HTTP error status, gives false. Both the client and the stream are
        /// disposed before returning.
        /// </summary>
        private static bool ConnectToWeb(string webSite)
        {
            try
            {
                using (WebClient webClient = new WebClient())
                using (webClient.OpenRead(webSite))
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tries the first site, then the second only if the first fails; true when either answers.
        /// </summary>
        public static bool CheckInternetConnection()
        {
            if (ConnectToWeb("http://www.norrano.com"))
                return true;
            if (ConnectToWeb("http://www.microsoft.com"))
                return true;
            return false;
        }

        /// <summary>
        /// Returns the parsed int or -1 when parsing fails: "42" gives 42, while "abc" and "" give
        /// -1.
        /// </summary>
        public static int StrToInt(string str)
        {
            int result=0;
            bool rel = int.TryParse(str,out result);
            if(rel)
                return result;
            return -1;
        }
        /// <summary>
        /// Reads fixed character positions of strDate: 1–2 are a two-digit year plus 2000, 4–5 the
        /// month, 6–7 the day, and everything from 9 on the minor number. For "x21.0315.2" the
        /// result is 15 March 2021 with minor 2. Any failure returns DateTime.MinValue and logs. A
        /// bad month or day fails only at the constructor, after minor has already been updated.
        /// </summary>
        public static DateTime GetBuildDate(string strDate,ref int minor)
        {
            string date2Call;
            int year=0,month=0,day=0;
            DateTime    rel;
            rel = new DateTime();
            try{
                //year
                date2Call = strDate.Substring(1,2);
                year = int.Parse(date2Call);
                year+=2000;
                date2Call = strDate.Substring(4,2);
                month = int.Parse(date2Call);
                date2Call = strDate.Substring(6,2);
                day = int.Parse(date2Call);
                date2Call = strDate.Substring(9);
                minor = int.Parse(date2Call);              
                rel = new DateTime(year,month,day);
            }catch(Exception ex)
            {
                rel = DateTime.MinValue;
                eLog.wrLog("[ex235]: "+ex.Message,false);
            }
            return rel;
        }

        /// <summary>
        /// Calls the native function with selector 3 and a fixed string; true only when it returns
        /// the string "1", false when the call throws or returns anything else.
        /// </summary>
        public static bool IsQ87()
        {
            bool    bRel = false;
            string  strCmdOut=null;
            try{
                strCmdOut = Marshal.PtrToStringAnsi(BDRGetFunction(3,"8C4E8086"));          
            }catch (Exception ex)
            {
                eLog.wrLog("[ex324]: IsQ87() thrown a exception, "+ex.Message,false);
            }
            bRel = (strCmdOut=="1")?true:false;
            return bRel;
        }
		/// <summary>
		/// Index 8 falls just before ".exe", so "1234" yields "UpdPack_1234.exe".
		/// </summary>
		public static string InsertBuildStr(string buildNum)
		{
			string substr = "UpdPack_.exe";
			return substr.Insert(8,buildNum);
		}
        /// <summary>
        /// Native entry returning a pointer to an ANSI string; the shown callers convert it with
        /// Marshal.PtrToStringAnsi and never free it.
        /// </summary>
        [DllImport("BDR_info.dll",EntryPoint = "GetFunction",CharSet = CharSet.Ansi,CallingConvention=CallingConvention.Cdecl)]
		public static extern IntPtr BDRGetFunction(Int32 x, string sVal);
		/// <summary>
		/// These exports are bound by their exact names with cdecl calling convention, so the
		/// runtime tries no A/W-suffixed variants.
		/// </summary>
		[DllImport("FBIOS.dll",ExactSpelling = true,CallingConvention=CallingConvention.Cdecl)]
		public static extern bool BiosUpdateCheck(byte[] bArray,UInt32 BufLen);
		[DllImport("FBIOS.dll",ExactSpelling = true,CallingConvention=CallingConvention.Cdecl)]
        public static extern uint UpdateBiosByUpdateManager();
		/// <summary>
		/// Native code fills the caller's byte array; bufSize tells it how much of the array it may
		/// write.
		/// </summary>
		[DllImport("FBIOS.dll",ExactSpelling = true,CallingConvention=CallingConvention.Cdecl)]
        public static extern void Get_Bios_Info(
			[MarshalAs(UnmanagedType.LPArray)]
				byte[] buf,Int32 bufSize);
		[DllImport("FBIOS.dll",ExactSpelling = true,CallingConvention=CallingConvention.Cdecl)]
		public static extern byte DownloadStatusForUpdateManager();
		/// <summary>
		/// Native code writes the current step and progress into the two ref integers.
		/// </summary>
		[DllImport("FBIOS.dll",ExactSpelling = true,CallingConvention=CallingConvention.Cdecl)]
		public static extern void GetProgressStatusForAppCenter(ref int iStep,ref int iPrgs);
		/// <summary>
		/// The StringBuilder's capacity is the buffer handed to native code, so it must be
		/// allocated large enough before the call; flashSize is written through the ref.
		/// </summary>
		[DllImport("FBIOS.dll", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern void Get_Flash_InfoEx(
			[Out] StringBuilder szFlashType,ref UInt32 flashSize);
		[DllImport("FBIOS.dll", ExactSpelling = true)]
		public static extern byte GetBiosExceptionStatus();
 	    #endregion //functions
    }
}
