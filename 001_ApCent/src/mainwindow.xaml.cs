/*
 * Runs the main window of a tray-resident update tool. At construction it reads its settings and
 * version from the registry, then either opens straight into the live-update page or starts
 * background threads that check for a newer build of itself and launch the helper updater. It also
 * builds the tray icon and a mailslot listener. The self-update thread and the download library
 * hand off through an AutoResetEvent and the bDLSuc flag: each download starts on a task, and the
 * thread blocks until the completion callback records the result and signals. Other processes
 * drive the window through mailslot messages whose first character picks an action, while the
 * window stays transparent and out of Alt+Tab until the tray icon, a balloon or a message fades it
 * in. Preference changes are written back to the registry by a bitmask of changed groups, and two
 * dispatcher timers keep the window size bounded and relaunch the updater when the schedule falls
 * due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Management;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;

using HTTP_LIB;
using dmLib;
using dmLib.PInvoke;
using dmLib.MailSlot;
using dmLib.Display;
using Timer = System.Windows.Threading.DispatcherTimer;
using System.Security.Permissions;
using System.ComponentModel;
using System.Xml;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Interop;
using ApCent.myUserCtrl;


namespace ApCent
{
    public partial class MainWindow : Window
    {
        #region *** Definition ***
        /// <summary>
        /// Version written to the registry when the app key is created and the settings INI has no
        /// build entry; in that case it is also parsed for the local build date.
        /// </summary>
        const string Build = "B16.0318.1";
        /// <summary>
        /// Filled from the registry Version value by GetAppCentVer and shown in the tray tooltip;
        /// stays empty if that read fails.
        /// </summary>
        private string AppCentVer = "";
        /// <summary>
        /// These names are relative here; the constructor prefixes each with GVar.CurrentPath, so
        /// PreRun becomes the full path stored in RunOnce and gcupdExe the command line given to
        /// WinExec.
        /// </summary>
        string AppCent = "AppCenter";
        string PreRun = "PreRun.exe";
        string gcupdExe = "gcupd.exe";
        string dmpSpdExe = "spddump.exe";
        /// <summary>
        /// Balloon text for pending updates; ApplySetting replaces it with string 0 of the chosen
        /// language table.
        /// </summary>
        string strInfo1 = "Updates are ready for your computer.\nClick here to install these updates.";
        /// <summary>
        /// Made visible only by the delayed ShowNotifyIcon call, and hidden again before each exit
        /// path so it leaves the notification area.
        /// </summary>
        System.Windows.Forms.NotifyIcon m_notifyIcon = new System.Windows.Forms.NotifyIcon();
        /// <summary>
        /// Tray menu whose item 0 is the Exit entry; ApplySetting relies on that position to
        /// retitle it.
        /// </summary>
        System.Windows.Forms.ContextMenuStrip m_contextMenu = new System.Windows.Forms.ContextMenuStrip();
        /// <summary>
        /// WPF menu whose item 0, if present, is retitled with string 108 on a language change.
        /// </summary>
        System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();
        /// <summary>
        /// Local build date and minor number parsed from the registry version; UpdApCentThd
        /// compares them with the server's.
        /// </summary>
        BuildDate loc_bDate = new BuildDate();
        /// <summary>
        /// Handshake between UpdApCentThd and the download library: each download task is followed
        /// by WaitOne, and DL_UI_Completed_Callback sets it once per finished download. Because it
        /// resets itself, each Set releases exactly one wait, so the downloads run strictly one
        /// after another.
        /// </summary>
        AutoResetEvent dl_arEvent = new AutoResetEvent(false);
        /// <summary>
        /// Listens on a local mailslot; MsgReached handles each message it delivers.
        /// </summary>
        MailslotServer msSrv1 = new MailslotServer();
        /// <summary>
        /// Ticks every 3 seconds on the UI thread to keep the window at its normal size.
        /// </summary>
        Timer t1 = new Timer();
        /// <summary>
        /// Hourly schedule check, started only for schedules other than 0 and 5.
        /// </summary>
        Timer t5 = new Timer();

        /// <summary>
        /// WinExec returns a value above 31 on success, which both launch sites check.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WinExec")]
        public static extern int WinExec(string exeName, int opType);

        /// <summary>
        /// SW_HIDE is what both WinExec calls pass, so the updater starts without a visible window.
        /// </summary>
        internal const int SW_HIDE = 0;
        internal const int SW_SHOW = 5;

        /// <summary>
        /// Snapshot of whether the settings INI existed at startup. When false, ChkIsFirstRun and
        /// ChkNdFstUpd both report true, and mailslot update counts are not written back.
        /// </summary>
        private bool bSetIniExist = false;
        private bool bClosePressed = false;
        /// <summary>
        /// Set on mouse-down over the close or minimize button and consumed on mouse-up, so a hide
        /// only happens when the press began on that button.
        /// </summary>
        private bool bMinPressed = false;
        private bool bLvUpdPressed = false;
        private bool bPrefPressed = false;
        /// <summary>
        /// Result of the last download, written by DL_UI_Completed_Callback before it signals
        /// dl_arEvent, so a thread returning from WaitOne reads the fresh value.
        /// </summary>
        private bool bDLSuc = true;
        /// <summary>
        /// True while the window is shown; ShowUI and HideUI flip it at the start of their fades,
        /// not at the end.
        /// </summary>
        private bool bMainUIOpen = false;
        /// <summary>
        /// Set when neither detection registry key exists, making the constructor show the UI and
        /// open the live-update page.
        /// </summary>
        private bool bGoToLiveupdate = false;
        /// <summary>
        /// Which panel the page transition control shows; it decides the hover art and the target
        /// of the page switch button.
        /// </summary>
        private CurPage curPage ;
        /// <summary>
        /// Created by UpdApCentThd; null until that thread gets past its connectivity checks.
        /// </summary>
        private HTTP_DL_LIB http_obj;
        /// <summary>
        /// Last scheduled-update date, parsed from the INI by ChkNdFstUpd and advanced by
        /// t5_handler; stays default(DateTime) if ChkNdFstUpd never parsed one.
        /// </summary>
        private DateTime LastUpdTime;
        /// <summary>
        /// Named mutex shared across processes that issue SMBus commands; held while the dump tool
        /// is launched.
        /// </summary>
        private Mutex spd_mutex = null;
        private APP_Panel app_panel;
        private LvUpd_Panel lvUpd_panel;
        #endregion
        /// <summary>
        /// Order matters here. The paths and the INI flag are set first, then GetAppCentVer loads
        /// the schedule and local build date that the startup checks and the update thread read.
        /// The tray icon, mailslot listener and panels follow, and the first page is shown last.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // --- Setting Culture as en-US ---
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");


            AppCent = AppCent.Insert(0, GVar.CurrentPath);
            PreRun = PreRun.Insert(0, GVar.CurrentPath);
            gcupdExe = gcupdExe.Insert(0, GVar.CurrentPath);
            dmpSpdExe = dmpSpdExe.Insert(0, GVar.CurrentPath);
            
            bSetIniExist = File.Exists(App.SettingIni);
                       
            GetAppCentVer();
            // If neither detection key exists under HKLM, nothing is installed yet, so the window
            // opens visibly on the live-update page and no background update starts.
            if (!CheckAnyGAppInstalled() && !CheckDriverInstalledFromDVD() )
            {
                App.bShowUI = true;
                bGoToLiveupdate = true;
                App.eLog.wrLog("[msg847]: bShowUI = true", false);
            }
            else
            {
                // && binds tighter than ||, so this reads as (first start since boot with schedule
                // 0) or (scheduled update due and schedule not 5). ChkIsFirstRun is always
                // evaluated and rewrites the stored boot time. ChkNdFstUpd runs only when the left
                // part is false, so LastUpdTime may stay unparsed.
                if (ChkIsFirstRun() && App.UpdSchedule == 0  ||
                    ChkNdFstUpd() && App.UpdSchedule != 5)
                {
                    // Both workers are background threads, so they do not keep the process alive
                    // after the window closes, and they can run at the same time.
                    Thread tUpd = new Thread(UpdApCentThd) { IsBackground = true };
                    tUpd.Start();
                    Thread tGcupd = new Thread(LaunchGcupd) { IsBackground = true };
                    tGcupd.Start();
                }
            }
            
            // --- Set window Icon ---
            try
            {
                string skinStr = "";

                // The skin colour number picks the image folder; for example, skin 2 reads
                // Images/color2/ApIco.ico.
                skinStr = string.Format("pack://application:,,/Images/color{0}/ApIco.ico", App.skin_color);
                this.Icon = new BitmapImage(new Uri(skinStr));
                
                // --- Create menu item ---
                System.Windows.Forms.ToolStripMenuItem menuItem = new System.Windows.Forms.ToolStripMenuItem();
                menuItem.Text = (App.Current as App).Tip_Exit;
                menuItem.Click += new EventHandler(tsMenuItem_Click);

                m_contextMenu.Items.Add(menuItem);

                // --- Setting notifyIcon info ---
                skinStr = string.Format("pack://application:,,/Images/color{0}/icon.ico", App.skin_color);
                // NotifyIcon needs a System.Drawing icon, so the packed .ico is loaded as a bitmap
                // and converted through an icon handle.
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(System.Windows.Application.GetResourceStream(new Uri(skinStr)).Stream);
                IntPtr Hicon = bmp.GetHicon();
                m_notifyIcon.Icon = System.Drawing.Icon.FromHandle(Hicon);

                m_notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(m_notifyIcon_MouseClick);
                m_notifyIcon.BalloonTipClicked += new EventHandler(notifyIcon1_BalloonTipClicked);
                m_notifyIcon.ContextMenuStrip = m_contextMenu;
                
                // --- Setting logo ---
                if (App.bSeltevia)
                   this.img_logo.Source = new BitmapImage(new Uri("pack://application:,,/Images/SELTEVIA.png"));
                else
                   this.img_logo.Source = new BitmapImage(new Uri("pack://application:,,/Images/IXTELIO.png"));

                // --- Setting App C logo and background ---
                UpdIxtelioLogoColor();
            }
            catch (Exception ex)
            {
                // Any failure while building the window icon, tray menu or logos ends the
                // application.
                App.CusMsgBox("[ex20]: Exception occurred, program will terminated.", IconType.ERR, BtnType.BTN_OK);
                System.Windows.Application.Current.Shutdown(0);
            }

            // Other processes write to this local mailslot name; StartListen begins delivering
            // messages to MsgReached.
            msSrv1.MailslotName = @"\\.\mailslot\msChkUpdate";
            msSrv1.MsgNotify += new EventHandler<MsgNotifydEventArgs>(MsgReached);
            msSrv1.StartListen();

            // --- Check resolution level ---
            App.resolution = GetResolutionLv();

            // Both panels are created once and reused; page switches only change which one the
            // transition control shows.
            app_panel = new APP_Panel();
            lvUpd_panel = new LvUpd_Panel();

            // --- Register event ---
            lvUpd_panel.NotifyWUSelectedOnlyEvent+=new EventHandler(WUSelectedOnly_Handler);


            // On the live-update page the switch button shows the APP art, since pressing it leads
            // back to the APP page.
            if (bGoToLiveupdate)
            {
                // --- Switch App/LvUpd Tag ---
                System.Windows.Controls.Canvas canvas = GetVectCanvas("AppHoverBtn");
                VisualBrush vb = new VisualBrush();
                vb.Visual = canvas;
                LvUpdBtnBorder.Background = vb;
                (App.Current as App).Tip_SwitchPage = App.strInfo83;            
                // --- Switch to the page ---
                curPage = CurPage.LvUpd_Page;
                this.pageTransitionControl.ShowPage(lvUpd_panel);
            }
            else
            {
                (App.Current as App).Tip_SwitchPage = App.strInfo110;
                this.pageTransitionControl.ShowPage(app_panel);
            }

        }

        #region *** Window event ***
        /// <summary>
        /// Runs once the window has a handle, so handle-dependent work such as hiding from Alt+Tab
        /// happens here rather than in the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StringBuilder sbVal = new StringBuilder(256);

            // --- Get window handle ---
            App.this_wnd = (new System.Windows.Interop.WindowInteropHelper(this)).Handle;

            // --- Hide AltTab from window ---
            HideAltTab();

            // --- Check auto run settings in Registry ---
            ChkAutoRun();

            // --- Set notification info ---
            m_notifyIcon.Text = "APP Center " + AppCentVer;

            // A Setting/Show value of 1 in the INI forces the UI open; the 8-character buffer is
            // enough for that flag.
            WinAPI.GetPrivateProfileString("Setting", "Show", "0", sbVal, 8, App.SettingIni);
            if (sbVal.ToString() == "1")
            {
                App.bShowUI = true;
                App.eLog.wrLog("[msg846]: bShowUI = true", false);
            }
            
            // A hidden start keeps the window fully transparent and minimized until ShowUI fades
            // it in.
            if (!App.bShowUI)
            {
                this.Opacity = 0.0;
                this.WindowState = WindowState.Minimized;
            }
            else
            {
                bMainUIOpen = true;
                this.ShowInTaskbar = true;
            }
            t1.Tick += new EventHandler(t1_handler);
            t1.Interval = new TimeSpan(0, 0, 0, 3);
            t1.Start();

            t5.Tick += new EventHandler(t5_handler);
            // TimeSpan(1, 0, 0) is one hour.
            t5.Interval = new TimeSpan(1, 0, 0);
            // Schedules 0 and 5 never start the hourly check.
            if (App.UpdSchedule != 0 && App.UpdSchedule !=5)
            {
                t5.Start();
            }

            // The tray icon appears two seconds after load. The delay runs on a pool thread, and
            // the Visible change is marshalled back to the UI thread that owns the icon.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(2000);
                    Dispatcher.Invoke(ShowNotifyIcon);
                });
        }

        #endregion
        /// <summary>
        /// Returns true when the HKLM DownloadCenter key exists; the key is opened read-only and
        /// closed at once.
        /// </summary>
        private bool CheckDriverInstalledFromDVD()
        {
            bool ret = true;
            RegistryKey key = Registry.LocalMachine;
            string subkeyPath = @"Software\DownloadCenter";

            key = key.OpenSubKey(subkeyPath);
            if (key == null)
            {
                ret = false;
            }
            else
            {
                key.Close();
            }
            return ret;
        }

        /// <summary>
        /// Returns true when the ApInfo subkey of the app's HKLM key exists.
        /// </summary>
        private bool CheckAnyGAppInstalled()
        {
            bool ret = true;
            RegistryKey key = Registry.LocalMachine;
            string subkeyPath = @"Software\Norrano\AppCenter\ApInfo";

            key = key.OpenSubKey(subkeyPath);
            if (key == null)
            {
                ret = false;
            }
            else
            {
                key.Close();
            }
            return ret;
        }

        #region *** Window Style ***
            /// <summary>
            /// Keeps the low 32 bits of the pointer value; unchecked stops the cast from throwing
            /// in a 64-bit process.
            /// </summary>
            int IntPtrToInt32(IntPtr intPtr)
            {
                return unchecked((int)intPtr.ToInt64());
            }

            /// <summary>
            /// Uses SetWindowLong in a 32-bit process (IntPtr.Size 4) and SetWindowLongPtr in a
            /// 64-bit one. A zero return can also be a valid previous value, so the last error is
            /// cleared first, and only a zero result with a non-zero error throws Win32Exception.
            /// </summary>
            private IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
            {
                int error = 0;
                IntPtr result = IntPtr.Zero;
                // Win32 SetWindowLong doesn't clear error on success
                WinAPI.SetLastError(0);

                if (IntPtr.Size == 4)
                {
                    // use SetWindowLong
                    Int32 tempResult = WinAPI.SetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
                    error = Marshal.GetLastWin32Error(); 
                    result = new IntPtr(tempResult);  
                }
                else
                {
                    // use SetWindowLongPtr
                    result = WinAPI.SetWindowLongPtr(hWnd, nIndex, dwNewLong);
                    error = Marshal.GetLastWin32Error();
                }

                if ((result == IntPtr.Zero) && (error != 0))
                {
                    throw new System.ComponentModel.Win32Exception(error);
                }

                return result;
            }

            /// <summary>
            /// Adds WS_EX_TOOLWINDOW to the extended style, which keeps the window out of Alt+Tab;
            /// App.this_wnd must already hold the handle, as Window_Loaded ensures.
            /// </summary>
            private void HideAltTab()
            {               
                IntPtr exStyle = WinAPI.GetWindowLong(App.this_wnd, WinAPI.GWL_EXSTYLE);
                // The style is narrowed to int so the flag can be ORed in and passed to
                // WinAPI.SetWindowLong.
                int iEx = IntPtrToInt32(exStyle);

                iEx |= (int)WinAPI.WindowStyles.WS_EX_TOOLWINDOW;
                WinAPI.SetWindowLong(App.this_wnd, WinAPI.GWL_EXSTYLE, iEx);
            }
        #endregion

        #region *** Notify Icon Event ***

        // --- Sub proc for notify icon delay ---
        private void ShowNotifyIcon()
        {            
            m_notifyIcon.Visible = true;
        }

        // --- Sub proc for invoke UI display ---
        public void InvokeUI()
        {
            // Guard so a repeated show request does not restart the fade while the window is
            // already open.
            if (!bMainUIOpen)
            {
                ShowUI();
            }
        }

        // --- Sub proc for show UI ---
        private void ShowUI()
        {
            // --- Show UI Animation ---
            System.Windows.Media.Animation.DoubleAnimation doubleAnimation = new System.Windows.Media.Animation.DoubleAnimation();

            // --- Set animation ---
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            doubleAnimation.From = 0.0;
            doubleAnimation.To = 1.0;
            doubleAnimation.AccelerationRatio = 0.7;
            doubleAnimation.DecelerationRatio = 0.3;
            // FillBehavior.Stop drops the animated value when the fade ends and Opacity falls back
            // to its base value, so Completed sets the final opacity itself.
            doubleAnimation.FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop;

            doubleAnimation.Completed += (s, e) =>
            {
                // --- End of animation ? setting opacity = 1 here ---
                this.Opacity = 1.0;

                // --- Make this window is foreground ---
                Activate();
                // Briefly making the window topmost brings it in front of other windows after
                // Activate; clearing the flag right away restores normal z-order.
                Topmost = true;
                this.Focus();
                Topmost = false;
            };

            // The window leaves the minimized state before the fade starts, so the animation plays
            // on a visible window.
            this.WindowState = WindowState.Normal;            
            this.BeginAnimation(Window.OpacityProperty, doubleAnimation);
            this.ShowInTaskbar = true;
            // Marked open at once, before the fade finishes, so a quick second tray click already
            // hides it.
            bMainUIOpen = true;              
        }

        // --- Sub proc for hide UI ---
        private void HideUI()
        {
            // --- Hide UI Animation ---
            System.Windows.Media.Animation.DoubleAnimation doubleAnimation = new System.Windows.Media.Animation.DoubleAnimation();

            // --- Set animation ---
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(1.0));
            doubleAnimation.From = 1.0;
            doubleAnimation.To = 0.0;
            doubleAnimation.AccelerationRatio = 0.4;
            doubleAnimation.DecelerationRatio = 0.6;
            doubleAnimation.FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop;
            doubleAnimation.Completed += (s, e) =>
            {
                // --- End of animation ? setting opacity = 0 here ---
                // --- and minimize to notify area ---
                this.Opacity = 0.0;
                // Minimizing after the fade keeps the window invisible and out of the way until
                // ShowUI runs again.
                WindowState = System.Windows.WindowState.Minimized;
            };
            this.BeginAnimation(Window.OpacityProperty, doubleAnimation);
            bMainUIOpen = false;
            this.ShowInTaskbar = false;
        }

        // --- Checking Auto run key in registry ---
        private void ChkAutoRun()
        {
            // An autorun value of 1 re-adds the RunOnce entry on every start, because Windows
            // deletes RunOnce values after running them. A value of 0 clears App.bAutoRun, and a
            // missing value reads as -1 and changes nothing. A value that is not a DWORD fails the
            // int cast and lands in the catch.
            RegistryKey pRegKey = Registry.LocalMachine;
            int iAuto = -1;           
            
            try
            {
                // --- Check Registry key ---
                pRegKey = pRegKey.OpenSubKey("SOFTWARE\\NORRANO\\AppCenter");

                if (pRegKey != null)
                {
                    // --- Get value of autorun key ---
                    iAuto = (int)pRegKey.GetValue("autorun", -1);

                    // --- Get Key value return -1 ---
                    if (iAuto == -1)
                    {
                        App.eLog.wrLog("ChkAutoRun(): Get autorun key fail", false);
                        return;
                    }

                    // --- Check Key value is 1 ? ---
                    if (iAuto == 1)
                    {
                        SetRunKey();
                    }
                    else // --- Key value is 0 ---
                    {
                        App.bAutoRun = false;                      
                    }
                }
                else
                {
                    App.eLog.wrLog("ChkAutoRun(): OpenSubKey HKLM\\SOFTWARE\\FABRIKAM\\AppCenter fail", false);
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex331]: " + ex.Message, false);
            }
            finally
            {
                if (pRegKey != null)
                {
                    pRegKey.Close();
                    pRegKey = null;
                }

            }
        }

        // --- Remove readonly and system attributes form files and directorys ---
        private void SetAttriNormal(string folder)
        {
            // Walks depth first, handling subfolders before the files of this folder. Only file
            // attributes are reset; folders keep theirs. Normal clears read-only and system, so
            // the folder emptying that follows can delete the files.
            DirectoryInfo D = new DirectoryInfo(folder);

            foreach (DirectoryInfo sub in D.GetDirectories())
            {
                SetAttriNormal(sub.FullName);
            }

            foreach (FileInfo file in D.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
            }
        }
        #endregion

        #region *** download Thread ***
        private void UpdApCentThd()
        {
            // bIsOld holds the result of the connectivity checks.
            bool bIsOld = false;
            bool bHasNewVer = false;
            // verInfo.ini lives in the same temp AppCenter folder used as dest_path, so the
            // downloaded file is the one read below.
            string verInfo = App.tempFolder + @"AppCenter\verInfo.ini";
            string UpdPack_FullPath = App.tempFolder + @"AppCenter\";
            string UpdPack = "";
            string Launch = GVar.CurrentPath + @"Launch.exe";
            string dest_path = "";
            StringBuilder sBuild = new StringBuilder(256);
            BuildDate remoteVer = new BuildDate();
            // 20 retries 30 seconds apart give up to 21 checks, about ten minutes, before the
            // thread gives up.
            int checkInetConn_RetryCount = 20;

            App.eLog.wrLog("[msg007]: Start UpdApCentThd() thread.", false);
            // An existing temp folder is emptied so an old package cannot pass for the new
            // download; a failure to empty is logged and the thread carries on.
            if (Directory.Exists(App.tempFolder + @"AppCenter"))
            {
                SetAttriNormal(App.tempFolder + @"AppCenter");

                try
                {
                    App.expFunc.EmptyFolder(App.tempFolder + @"AppCenter");
                }
                catch (Exception ex)
                {
                    App.eLog.wrLog("[ex233]: Delete %wintemp%\\AppCenter fail, " + ex.Message, false);
                }

            }
            else
            {
                string buff = App.tempFolder + @"AppCenter";
                try
                {
                    
                    Directory.CreateDirectory(buff); // --- For update ---
                }
                catch (Exception ex)
                {
                    // Without the folder there is no download target, so the thread stops.
                    App.eLog.wrLog("UpdApCentThd(): Create AppCenter folder in Temp fail", false);
                    return;
                }
            }

            // Uses App's connectivity check, unlike LaunchGcupd, which uses this class's own.
            bIsOld = App.CheckInternetConnection();
            
            while (!bIsOld && checkInetConn_RetryCount > 0)
            {
                checkInetConn_RetryCount--;
                Thread.Sleep(30000);
                bIsOld = App.CheckInternetConnection();
            }

            if (!bIsOld)
            {
                App.eLog.wrLog(@"UpdApCentThd no network available", false);
                return;
            }
                    

            try
            {
                // The completion callback passed here is what releases dl_arEvent, so the instance
                // must exist before any WaitOne.
                http_obj = new HTTP_DL_LIB(DL_UI_Callback, DL_UI_Completed_Callback);

                string dl_svr = http_obj.Get_DL_Server_Addr();
                App.eLog.wrLog("Download server is " + dl_svr, false);
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("Create HTTP_DL_LIB instance fail, " + ex.Message, true);
                return;
            }

            // --- Download IXTELIOSpecial.xml for notification area ---
            Task.Factory.StartNew(() =>
            {
                // The result of this download is not checked; GetNotifyData simply returns when
                // the file is absent.
                http_obj.DL_File("", "IXTELIOSpecial.xml", App.tempFolder);
            }
            );
            dl_arEvent.WaitOne();
            // --- Read notifiaction data from IXTELIOSpecial.xml ---
            Task.Factory.StartNew(GetNotifyData);


            // --- Download verInfo.ini from server ---
            dest_path = App.tempFolder + @"AppCenter\";
            // verInfo.ini is requested only after the XML download has signalled, since both share
            // one event.
            Task.Factory.StartNew(() =>
            {
                http_obj.DL_File("AppCenter", "verInfo.ini", dest_path);
            });

            // Both the callback status and the file on disk must confirm the download.
            dl_arEvent.WaitOne();
            if (!bDLSuc || !File.Exists(dest_path + "verInfo.ini"))
            {
                App.eLog.wrLog(@"[msg207]: Download verInfo.ini fail.", false);
                return;
            }            


            // -- Compare to new version ? ---
            WinAPI.GetPrivateProfileString("Info", "Ver", "unknown", sBuild, 256, verInfo);
            // A missing Ver entry yields the default "unknown" and ends the check.
            if (sBuild.ToString() == "unknown")
            {
                return;
            }

            // The package name is built from the remote version string by App.InsertBuildStr, and
            // the full path points into the folder the download writes to.
            UpdPack = App.InsertBuildStr(sBuild.ToString());
            UpdPack_FullPath += UpdPack;

            // GetBuildDate returns the date and fills Minor by ref; DateTime.MinValue marks a
            // version string it could not use.
            remoteVer.BDate = App.GetBuildDate(sBuild.ToString(), ref remoteVer.Minor);
            
            if (loc_bDate.BDate.Equals(DateTime.MinValue) || remoteVer.BDate.Equals(DateTime.MinValue))
            {
                App.eLog.wrLog("[err130]: Invaild build date of AppCenter, skip check new version for App Center", false);
                return;
            }

            // The date is compared first and the minor number second. An older local date means a
            // newer remote build. With equal dates, local minor 1 against remote minor 2 gives an
            // update, while equal minors or a newer local date give none.
            int dateCompRt = DateTime.Compare(loc_bDate.BDate, remoteVer.BDate);

            if (dateCompRt < 0)
            {
                bHasNewVer = true;
            }
            else if (dateCompRt == 0)
            {
                if (loc_bDate.Minor < remoteVer.Minor)
                {
                    bHasNewVer = true;
                }
            }
            

            // --- Download new version by background ---
            if (bHasNewVer)
            {
                // --- Download UpdPack.exe by back ground ---
                StringBuilder sbBuff = new StringBuilder(256);
                Int64 iDLSize = 0;

                // Reset before the package download; the callback overwrites it before signalling.
                bDLSuc = true;

                WinAPI.GetPrivateProfileString("Info", "PackSize", "0", sbBuff, 256, verInfo);
                string slDLSize = sbBuff.ToString();
                // A missing or unparsable PackSize leaves 0, so the size check below fails for any
                // non-empty package.
                Int64.TryParse(slDLSize, out iDLSize);
                
                // --- Download zip package by back ground ---
                Task.Factory.StartNew(() =>
                {
                    // The package is saved into dest_path, which is where UpdPack_FullPath expects
                    // it.
                    http_obj.DL_File("AppCenter", UpdPack, dest_path);
                });

                dl_arEvent.WaitOne();
                if (!bDLSuc)
                {
                    App.eLog.wrLog("[msg005]: Download UpdPack.exe fail, update abort.", false);
                    return;
                }                                                                             
                
                // -- Check local and remote file size ---
                if (File.Exists(UpdPack_FullPath))
                {
                    Int64 iSize = new FileInfo(UpdPack_FullPath).Length;

                    // The downloaded length must equal PackSize exactly; any mismatch skips the
                    // update.
                    if (iSize == iDLSize)
                    {
                        WinAPI.GetPrivateProfileString("Info", "FU", "n", sbBuff, 256, verInfo);
                        string sFU = sbBuff.ToString();

                        // FU=y runs the package itself with -noeula, hides the tray icon and ends
                        // this process on the UI thread. Environment.Exit ends the process, so the
                        // log line after this branch is not reached in that case. Any other FU
                        // value hands the package path to Launch.exe with -upd.
                        if (sFU == "y") // --- Run force update flow ---
                        {
                            App.LaunchApp(UpdPack_FullPath, "-noeula", false);
                            Dispatcher.Invoke(() =>
                            {
                                m_notifyIcon.Visible = false;
                                Environment.Exit(0);
                            });
                        }
                        else
                        {
                            // Launch.exe is started through the UI thread, and this process keeps
                            // running.
                            Dispatcher.Invoke(() =>
                            {
                                App.LaunchApp(Launch, "-upd " + UpdPack_FullPath, false);
                            });
                        }
                        App.eLog.wrLog("Found new version " + remoteVer.BDate.ToString("MM/dd/yyyy") + " for APP Center", false);
                    }
                    else
                        App.eLog.wrLog("UpdPakc.exe size is incorrected for APP Center, skip update.", false);
                }
            }
            else
            {
                App.eLog.wrLog("No update for APP Center", false);        
            }
        }
        #endregion

        #region *** CheckDataThread ***
        private void LaunchSPDDumpThread()
        {
            bool mutexCreated = false;

            try
            {
                // Asks for initial ownership. If the mutex already existed, that request is
                // ignored, so the code then waits on it to gain ownership before running the dump
                // tool.
                spd_mutex = new Mutex(true, @"SMBusCommandMutex", out mutexCreated);
                if (!mutexCreated)
                {
                    spd_mutex.WaitOne();
                }

                App.LaunchApp(dmpSpdExe, "", true);
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex638]: LaunchSPDDumpThread() thrown an excption, " + ex.Message, false);
            }
            finally
            {
                if (spd_mutex != null)
                {
                    spd_mutex.ReleaseMutex();
                }
            }
        }


        /// <summary>
        /// Queries WMI for the primary OS's LastBootUpTime and converts the DMTF string; with no
        /// result rows it returns default(DateTime).
        /// </summary>
        private DateTime GetLastBootTime()
        {
            DateTime bootTime = new DateTime();
            SelectQuery selectQuery = new SelectQuery(@"SELECT LastBootUpTime FROM Win32_OperatingSystem WHERE Primary='true'");
            ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(selectQuery);
            foreach (ManagementObject objReturn in objSearcher.Get())
            {
                bootTime = ManagementDateTimeConverter.ToDateTime(objReturn.Properties["LastBootUpTime"].Value.ToString());
            }
            return bootTime;
        }

        /// <summary>
        /// Uses this class's CheckInternetConnection, with up to 20 retries 30 seconds apart, and
        /// launches the updater only once a site answers.
        /// </summary>
        private void LaunchGcupd()
        {
            bool bIsOld = false;
            int retryCount = 0;

            
            bIsOld = CheckInternetConnection();
                      

            while (!bIsOld && retryCount < 20)
            {
                retryCount++;
                Thread.Sleep(30000);
                 bIsOld = CheckInternetConnection();
            }

            if (bIsOld)
            {
                // Starts the updater hidden. WinExec returns 31 or less on failure, and then the
                // check flag is not written.
                int iRt = WinExec(gcupdExe, SW_HIDE);
                if (iRt <= 31)
                {
                    App.eLog.wrLog("Shell run GBUpdate.exe fail", false);
                    return;
                }
                WrChkKey();
            }
            else
            {
                App.eLog.wrLog("No internet available, skip launch GBUpdate.exe", false);
            }
        }

        /// <summary>
        /// Sets the Chk DWORD to 1 under the app's HKLM key after a successful launch; if the key
        /// cannot be opened for writing, nothing is written.
        /// </summary>
        private void WrChkKey()
        {
            RegistryKey pRegKey = Registry.LocalMachine;
            try
            {
                pRegKey = pRegKey.OpenSubKey("SOFTWARE\\NORRANO\\AppCenter", true);
                if (pRegKey != null)
                {
                    pRegKey.SetValue("Chk", 1, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex110]: Write check fail, " + ex.Message, false);
            }
            finally
            {
                if (pRegKey != null)
                {
                    pRegKey.Close();
                }
            }
        }

        /// <summary>
        /// Returns true on the first start after each boot. The boot time is compared as
        /// DateTime.ToString text, whose culture the constructor has fixed to en-US, so stored and
        /// current texts match while the boot time is unchanged. The new boot time is written
        /// whenever the stored one differs or is missing.
        /// </summary>
        private bool ChkIsFirstRun()
        {
            StringBuilder sbBuild = new StringBuilder(256);
            DateTime curBootTime = GetLastBootTime();
            

            // --- If no App Center.ini, it's must be first run ---
            if ( !bSetIniExist )
                return true;

            // --- Use boot time to check wether it's first run ---
            WinAPI.GetPrivateProfileString("Setting", "lsbt", "unknown", sbBuild, 256, App.SettingIni);
            string sLastBoot = sbBuild.ToString();

            if (sLastBoot == "unknown")
            {
                WinAPI.WritePrivateProfileString("Setting", "lsbt", curBootTime.ToString(), App.SettingIni);
                return true;
            }
            else
            {
                if (sLastBoot != curBootTime.ToString())
                {
                    WinAPI.WritePrivateProfileString("Setting", "lsbt", curBootTime.ToString(), App.SettingIni);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether the scheduled update is due by counting whole days since the lcut date.
        /// A missing lcut counts as due and is set to today; an unparsable one counts as not due.
        /// </summary>
        private bool ChkNdFstUpd()
        {
            StringBuilder sbLUD = new StringBuilder(256);
            DateTime curDate = DateTime.Now;

            // --- If no App Center.ini, it's must be first run ---
            if ( !bSetIniExist)
                return true;
                                    
            // --- Use last update time to check wether it needs to launch Gcupd ---
            WinAPI.GetPrivateProfileString("Setting", "lcut", "unknown", sbLUD, 256, App.SettingIni);
            string sLastUpdTime  = sbLUD.ToString();

            if (sLastUpdTime == "unknown")
            {
                WinAPI.WritePrivateProfileString("Setting", "lcut", curDate.ToShortDateString(), App.SettingIni);
                return true;
            }
            else
            {
                // TryParse stores the date straight into the LastUpdTime field, which t5_handler
                // later measures against.
                if (!DateTime.TryParse(sLastUpdTime, out LastUpdTime))
                {
                    App.eLog.wrLog("ChkNdFstUpd(): DateTime.TryParse return false", false);
                    return false;
                }

                TimeSpan tsLud = new TimeSpan(curDate.Ticks - LastUpdTime.Ticks);
                // The cast truncates, so 6.9 days counts as 6 and a weekly schedule becomes due
                // only from the seventh full day.
                int iDaysTlc = (int)tsLud.TotalDays;
                bool bTimeUp = false;

                // Schedule codes 1 to 4 need 1, 7, 30 and 90 days; any other value is never due
                // here.
                switch(App.UpdSchedule)
                {
                    case 1: // Daily
                        if (iDaysTlc >= 1)
                            bTimeUp = true;                        
                        break;

                    case 2: // Weekly
                        if (iDaysTlc >= 7)
                            bTimeUp = true;
                        break;

                    case 3: // Monthly
                        if (iDaysTlc >= 30)
                            bTimeUp = true;
                        break;

                    case 4: // Quarterly
                        if (iDaysTlc >= 90)
                            bTimeUp = true;
                        break;

                    default:
                        break;
                }

                if (bTimeUp)
                {                                   
                    // lcut moves to today only when the update is due, so the interval counts from
                    // the last launch, not from the last check.
                    WinAPI.WritePrivateProfileString("Setting", "lcut", curDate.ToShortDateString(), App.SettingIni);
                    return true;
                }
            }
            return  false;
        }
        #endregion

        #region *** Logo Color ***
        /// <summary>
        /// In UD model mode the images are left as they are. Otherwise the logo and window
        /// background come from the current skin colour folder, and a missing resource is only
        /// logged.
        /// </summary>
        private void UpdIxtelioLogoColor()
        {
            try
            {
                if(!App.bUD_Model)
                {
                    string skinStr = string.Format("pack://application:,,/Images/color{0}/AppC.png", App.skin_color);
                    this.img_apc.Source = new BitmapImage(new Uri(skinStr));

                    skinStr = string.Format("pack://application:,,/Images/color{0}/bg.png", App.skin_color);
                
                    ImageBrush brush = new ImageBrush( new BitmapImage(new Uri(skinStr)) );
                    this.root_grid.Background = brush;
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex184]: UpdIxtelioLogoColor(), " + ex.Message, false);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds App.lstNotifyData from contents/cases/items in the special XML. Each item must
        /// carry all seven attributes; a missing one throws, the catch logs it, and the rest of the
        /// file is skipped with bGetData left unchanged. Items whose level or ap_num converts to -1
        /// are dropped. The model attribute is split on commas, so "A1,B2" gives two entries.
        /// </summary>
        private void GetNotifyData()
        {
            if (!File.Exists(App.specialXml))
                return;

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            try
            {
                if (App.lstNotifyData.Count != 0)
                {
                    App.lstNotifyData.Clear();
                }
                doc.Load(App.specialXml);

                System.Xml.XmlNodeList nodes = doc.SelectNodes(@"contents/cases/items");
                string strLevel;
                string strApId;
                string strApName;
                List<string> lstModels;
                string strVerS;
                string strVerE;
                string strMsgIdx;

                foreach (XmlNode node in nodes)
                {
                    strLevel = node.Attributes["level"].Value;
                    strApId = node.Attributes["ap_num"].Value;
                    strApName = node.Attributes["ap_name"].Value;
                    lstModels = node.Attributes["model"].Value.Split(',').ToList();
                    strVerS = node.Attributes["ver_start"].Value;
                    strVerE = node.Attributes["ver_end"].Value;
                    strMsgIdx = node.Attributes["msg_idx"].Value;
                    
                    int iLevel = App.StrToInt(strLevel);
                    int iApId = App.StrToInt(strApId);

                    if (iLevel != -1 && iApId != -1)
                    {
                        App.lstNotifyData.Add(new NotifyData(iLevel, iApId, strApName, lstModels, strVerS, strVerE, strMsgIdx));
                    }                   
                }
                App.bGetData = true;
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex347]: Read IXTELIOSpecial.xml fail, " + ex.Message, false);
            }
        }

        /// <summary>
        /// Counts a site as reachable if a response stream can be opened; any exception means
        /// false. Nothing is read, and the stream is disposed at once.
        /// </summary>
        private bool ConnectToWeb(string webSite)
        {
            try
            {
                using (System.Net.WebClient client = new System.Net.WebClient())
                using (client.OpenRead(webSite))
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tries a primary site, then a second well-known site; either one answering is enough.
        /// </summary>
        private bool CheckInternetConnection()
        {
            if (ConnectToWeb("http://www.fabrikam.example"))
            {
                return true;
            }
            // Try another
            if (ConnectToWeb("http://www.microsoft.com"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Status 1 is the only success code. The flag is written before Set, so the waiting thread
        /// sees it as soon as WaitOne returns.
        /// </summary>
        private void DL_UI_Completed_Callback(HTTP_DL_LIB.DL_Status_str Dl_status)
        {
            if (Dl_status.DL_Status == 1)
                bDLSuc = true;
            else
                bDLSuc = false;

            dl_arEvent.Set();
        }
        /// <summary>
        /// Progress callback the library requires; progress is not shown anywhere.
        /// </summary>
        private void DL_UI_Callback(HTTP_DL_LIB.DL_Status_str Dl_status)
        {

        }

        #region *** Registry about ***
        /// <summary>
        /// Loads Schedule, Version and the local build date from the app key, in that order. A
        /// missing or non-DWORD Schedule throws before Version is read, leaving AppCentVer empty
        /// and loc_bDate unset; the error is only logged. Without the key, it creates one and uses
        /// English, skin 0 and schedule 0 for this run.
        /// </summary>
        private void GetAppCentVer()
        {
            RegistryKey regKey = Registry.LocalMachine;
            string RYrun = @"Software\Norrano\AppCenter";
            // --- Get App Center value ---
            regKey = regKey.OpenSubKey(RYrun);
            if (regKey != null)
            {
                try
                {
                    App.UpdSchedule  = (int)regKey.GetValue("Schedule");
                    AppCentVer = (string)regKey.GetValue("Version");
                    loc_bDate.BDate = App.GetBuildDate(AppCentVer, ref loc_bDate.Minor);
                    regKey.Flush();
                }
                catch (Exception ex)
                {
                    App.eLog.wrLog("[ex045]: Get local App Center version fail, " + ex.Message, false);
                }
                finally
                {
                    if (regKey != null)
                    {
                        regKey.Close();
                    }
                }
            }
            else
            {
                CreateAppCentKeyInReg();
                App.CurLangId = "eng"; App.skin_color = 0; App.UpdSchedule = 0;
            }
        }

        /// <summary>
        /// Creates or opens the AppCenter subkey and writes defaults: English, colour 0, schedule
        /// 4, and a version taken from the INI build entry or the Build constant, which also sets
        /// loc_bDate. The parent key must exist and open writable; otherwise the method only logs.
        /// </summary>
        private void CreateAppCentKeyInGbKey()
        {
            RegistryKey regkey = Registry.LocalMachine;

            string norranoSubKey = @"Software\Norrano";
            StringBuilder sbBuf = new StringBuilder(256);
            regkey = regkey.OpenSubKey(norranoSubKey, true);


            if (regkey != null)
            {
                regkey = regkey.CreateSubKey("AppCenter");
                if (regkey != null)
                {
                    try
                    {
                        regkey.SetValue("Lang", "eng", RegistryValueKind.String);
                        regkey.SetValue("Color", 0, RegistryValueKind.DWord);
                        regkey.SetValue("Schedule", 4, RegistryValueKind.DWord);
                        
                        WinAPI.GetPrivateProfileString("Setting", "build", "unknown", sbBuf, 256, App.SettingIni);
                        string sBuild = sbBuf.ToString();

                        if (sBuild == "unknown")
                        {
                            regkey.SetValue("Version", Build, RegistryValueKind.String);
                            loc_bDate.BDate = App.GetBuildDate(Build, ref loc_bDate.Minor);
                        }
                        else
                        {
                            regkey.SetValue("Version", sBuild, RegistryValueKind.String);
                            loc_bDate.BDate = App.GetBuildDate(sBuild, ref loc_bDate.Minor);
                        }                        
                    }
                    catch (Exception ex)
                    {
                        App.eLog.wrLog("[ex70]: " + ex.Message, false);

                    }
                    regkey.Close();
                }
                else
                {
                    App.eLog.wrLog("CreateAppCentKeyInGbKey(): Create AppCenter key in HKLM fail", false);
                }
            }
            else
            {
                App.eLog.wrLog("CreateAppCentKeyInGbKey(): Open Fabrikam key in HKLM fail", false);
            }
        }

        /// <summary>
        /// Makes sure the parent key exists under HKLM\Software, creating it when missing, then
        /// delegates to CreateAppCentKeyInGbKey. The parent handle is closed before that call
        /// reopens it.
        /// </summary>
        private void CreateAppCentKeyInReg()
        {
            RegistryKey regkey = Registry.LocalMachine;
            string norranoSubKey = @"Software\Norrano";
            StringBuilder sbBuf = new StringBuilder(256);

            regkey = regkey.OpenSubKey(norranoSubKey, true);
            if (regkey != null)
            {
                regkey.Close();

                CreateAppCentKeyInGbKey();
            }
            else
            {
                regkey = Registry.LocalMachine;
                string SoftwareKey = @"Software";


                regkey = regkey.OpenSubKey(SoftwareKey, true);

                if (regkey != null)
                {
                    regkey = regkey.CreateSubKey("Norrano");
                    if (regkey != null)
                    {
                        regkey.Close();

                        CreateAppCentKeyInGbKey();
                    }
                    else
                    {
                        App.eLog.wrLog("CreateAppCentKeyInReg(): Create Fabrikam key fail", false);
                    }
                }
                else
                {
                    App.eLog.wrLog("CreateAppCentKeyInReg(): Open Software key in HKLM fail", false);
                }
            }
        }
        #endregion

        #region *** Check resolution level ***
        /// <summary>
        /// Level 0 for monitors up to 1080 pixels high and 1 above: a height of 1080 gives 0, 1440
        /// gives 1.
        /// </summary>
        private int GetResolutionLv()
        {
            // --- Define as resolution lower than 1080 ---
            if (MonitorInfo.monitorHeight <= 1080.0)
                return 0;
            else
               return 1;
        }
        #endregion

        #region *** Settings ***
        /// <summary>
        /// Writes only the groups whose SettingBit is set in App.setting, which the preferences
        /// handler clears before opening the dialog. The groups run in a fixed order inside one
        /// try, so an exception is logged and every later group is skipped; the key is flushed and
        /// closed at the end.
        /// </summary>
        private void ApplySetting()
        {
            RegistryKey regkey = Registry.LocalMachine;
            string RYrun = @"Software\Norrano\AppCenter";
            string inst_uri = "";
            BrushConverter bush = new BrushConverter();

            try
            {
                // --- Open RYrun registry ---
                regkey = regkey.OpenSubKey(RYrun, true);

                if (regkey == null)
                {
                    App.eLog.wrLog("ApplySetting() OpenSubKey fail", false);
                    return;
                }

                // --- Setting new language ---
                if ((App.setting & (UInt32)SettingBit.Language) != 0)
                {
                    // The language id is saved before the string table is reloaded from it.
                    regkey.SetValue("Lang" , App.CurLangId, RegistryValueKind.String);
                    // --- Get str table for new language ---
                    App.GetMultiLangXmlFile(App.CurLangId);
                    // Strings are reloaded after the table switch; the tray Exit item and the WPF
                    // menu are then retitled through their first items.
                    App.GetMultiLangStr(0, ref strInfo1);
                    // --- Set Tray ContextMenu ---
                    if (m_contextMenu.Items.Count > 0)
                    {
                        System.Windows.Forms.ToolStripMenuItem strip = m_contextMenu.Items[0] as System.Windows.Forms.ToolStripMenuItem;
                        if (strip != null)
                        {
                            App.GetMultiLangStr(109, ref App.strInfo109);
                            strip.Text = App.strInfo109;
                        }
                    }
                    // --- Set Setting ContextMenu for the UD Model ---
                    if (cm.Items.Count > 0)
                    {
                        System.Windows.Controls.MenuItem menu = cm.Items[0] as System.Windows.Controls.MenuItem;
                        if(menu!=null)
                        {
                            App.GetMultiLangStr(108, ref App.strInfo108);
                            menu.Header = App.strInfo108;
                        }
                    }
                    // --- Update string table ---
                    ChangeStrLang();
                    app_panel.ChangeLang();
                    lvUpd_panel.ChangLang();
                }

                // --- Setting new color ---
                if ((App.setting & (UInt32)SettingBit.Skin) != 0)
                {
                    regkey.SetValue("Color" , App.skin_color, RegistryValueKind.DWord);
                    (App.Current as App)._Color = App.skin_color.ToString();


                    // --- Change background picture ---
                    UpdIxtelioLogoColor();

                    // --- Change Window Icon ---
                    try
                    {

                        inst_uri = string.Format("pack://application:,,/Images/color{0}/ApIco.ico", App.skin_color);
                        this.Icon = new BitmapImage(new Uri(inst_uri));
                    }
                    catch (Exception ex)
                    {
                        // A failure to load the new window icon ends the process with exit code 1.
                        App.CusMsgBox("[ex32]: Get an Exception, program will terminated.", IconType.ERR, BtnType.BTN_OK);
                        Environment.Exit(1);
                    }
                    // --- Change Notify Icon ---
                    string _sColor = string.Format("color{0}", App.skin_color);
                    try
                    {
                        // The tray icon keeps showing the update state: a non-zero count from the
                        // last mailslot update message selects the update icon.
                        if(App.iNou != 0)
                            SetTrayIcon(true);
                        else
                            SetTrayIcon(false);
                    }
                    catch (Exception ex)
                    {
                        App.CusMsgBox("[ex34]: Get an Exception, program will terminated.", IconType.ERR, BtnType.BTN_OK);
                        Environment.Exit(1);
                    }
                }

                // --- Update Schedule ---
                if ((App.setting & (UInt32)SettingBit.UpdSche) != 0)
                {
                    regkey.SetValue("Schedule" , App.UpdSchedule, RegistryValueKind.DWord);
                }

                // --- Autorun setting ---
                if ((App.setting & (UInt32)SettingBit.Autorun) != 0)
                {
                    // The autorun flag is mirrored into RunOnce: on adds the PreRun entry if it is
                    // missing, off deletes it.
                    int iAuto = App.bAutoRun ? 1 : 0 ;
                    regkey.SetValue("autorun" , iAuto, RegistryValueKind.DWord );

                    if (iAuto == 1)
                    {
                        SetRunKey();
                    }
                    else 
                        DelAutoRunKey();
                }

                if ((App.setting & (UInt32)SettingBit.Time ) != 0)
                {
                    // The time-sync and BIOS-language choices are only stored in the registry
                    // here.
                    regkey.SetValue("TimeCorrection", App.AutTimeSync, RegistryValueKind.DWord);
                }

                if ((App.setting & (UInt32)SettingBit.BiosLang) != 0)
                {
                    regkey.SetValue("SetBiosLang", App.AutBLang, RegistryValueKind.DWord);
                }

                regkey.Flush();
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex124]: ApplySetting() fail, " + ex.Message, false);

            }
            finally 
            {
                if (regkey != null)
                {
                    regkey.Close();
                }
            }
        }

        /// <summary>
        /// Copies each tooltip string, by its number in the language table, into the App statics
        /// and the matching App instance property. Must run after App.GetMultiLangXmlFile has
        /// loaded the new table.
        /// </summary>
        private void ChangeStrLang()
        {
            App.GetMultiLangStr(1, ref App.strInfo1);     // Preferences
            (App.Current as App).Tip_Preferences = App.strInfo1;
            App.GetMultiLangStr(110, ref App.strInfo110);   // Liveupdate
            (App.Current as App).Tip_Liveupdate = App.strInfo110;
            App.GetMultiLangStr(135, ref App.strInfo135);   // Install
            (App.Current as App).Tip_Install = App.strInfo135;
            App.GetMultiLangStr(111, ref App.strInfo111);     // Hide this window.
            (App.Current as App).Tip_HideWnd = App.strInfo111;
            App.GetMultiLangStr(109, ref App.strInfo109);     // Exit
            (App.Current as App).Tip_Exit = App.strInfo109;
            App.GetMultiLangStr(113, ref App.strInfo113);   // ToolTip for APP tab
            (App.Current as App).Tip_TabGApp = App.strInfo113;
            App.GetMultiLangStr(114, ref App.strInfo114);   // ToolTip for windows setting tab
            (App.Current as App).Tip_TabWSet = App.strInfo114;
            App.GetMultiLangStr(115, ref App.strInfo115);   // ToolTip for 3rd party tab
            (App.Current as App).Tip_TabThird = App.strInfo115;
            App.GetMultiLangStr(58, ref App.strInfo58);   // ToolTip for update tab
            (App.Current as App).Tip_TabUpdate = App.strInfo58;
            App.GetMultiLangStr(69, ref App.strInfo69);   // ToolTip for unstalled tab
            (App.Current as App).Tip_TabNotInst = App.strInfo69;
        }
        #endregion

        #region *** RunOnce registry operation ***
        /// <summary>
        /// Looks for a value named PreRun in HKLM RunOnce, ignoring case. Returns true when the key
        /// cannot be opened or reading throws, so callers then skip writing the entry.
        /// </summary>
        private bool RunOnceValExist()
        {
            RegistryKey regKey = Registry.LocalMachine;
            bool bRet = false;

            try
            {
                // --- Check Registry key ---
                regKey = regKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce");

                if (regKey == null)
                {
                    App.eLog.wrLog("RunOnceValExist() Open RunOnce key fail", false);
                    return true;
                }

                // --- Checking if RunOne key has exist ---
                string[] keys = regKey.GetValueNames();
                foreach (string key in keys)
                {
                    string k = key.ToLower();
                    
                    if (k == "prerun")
                    {
                        bRet = true;
                        break;
                    }
                }               
            }
            catch (Exception ex)
            {
                // --- Default as exist ---
                bRet = true;
                App.eLog.wrLog("[ex19]: " + ex.Message, false);
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Adds the PreRun RunOnce entry only when none exists yet.
        /// </summary>
        private void SetRunKey()
        {
            // --- Set RunOnce---
            if (!RunOnceValExist())
                SetRunOnce();                 
        }        

        /// <summary>
        /// Stores the full PreRun path, prefixed in the constructor, as a RunOnce string value, so
        /// Windows starts it at the next logon and then removes the value.
        /// </summary>
        private void SetRunOnce()
        {
            RegistryKey regKey = Registry.LocalMachine;

            if (!RunOnceValExist())
            {
                try
                {
                    // --- Check Registry key ---
                    regKey = regKey.OpenSubKey(
                        @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true);

                    if (regKey == null)
                    {
                        App.eLog.wrLog("SetRunOnce() - OpenSubKey return null", false);
                        return;
                    }

                    // --- Setting RunOnce key ---
                    regKey.SetValue("PreRun", PreRun, RegistryValueKind.String);
                    regKey.Flush();
                }
                catch (Exception ex)
                {
                    App.eLog.wrLog("[ex34]: " + ex.Message, false);
                }
                finally
                {
                    if (regKey != null)
                    {
                        regKey.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the PreRun RunOnce value; if it is absent, DeleteValue throws and the error is
        /// logged.
        /// </summary>
        private void DelAutoRunKey()
        {
            RegistryKey regKey = Registry.LocalMachine;
            string subkeyPath = "";

            subkeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce";

            try
            {
                regKey = regKey.OpenSubKey(subkeyPath, true);

                if (regKey == null)
                {
                    App.eLog.wrLog("DelAutoRunKey(): OpenSubKey fail", false);
                    return;
                }

                regKey.DeleteValue("PreRun");
                regKey.Flush();
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex441]: " + ex.Message, false);
            }
            finally
            {
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
        }
        #endregion

        #region *** Parent Control event ***

        /// <summary>
        /// The tray icon is hidden first so it leaves the notification area before shutdown.
        /// </summary>
        private void ExitAPC()
        {
            m_notifyIcon.Visible = false;
            System.Windows.Application.Current.Shutdown();
        }

        // --- Switch tray icon between normal and update state ---
        private void SetTrayIcon(bool bHaveUpdate)
        {
            // icon_n is the update variant; both icons come from the current skin colour folder.
            string icoUri = "";
            if (bHaveUpdate)
                icoUri = string.Format("pack://application:,,/Images/color{0}/icon_n.ico", App.skin_color);
            else
                icoUri = string.Format("pack://application:,,/Images/color{0}/icon.ico", App.skin_color);

            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(System.Windows.Application.GetResourceStream(new Uri(icoUri)).Stream);
            IntPtr hIcon = bmp.GetHicon();
            m_notifyIcon.Icon = System.Drawing.Icon.FromHandle(hIcon);
        }

        /// <summary>
        /// A message has the form code, separator, argument: the first character picks the action,
        /// and the text from index 2 on is the number. For example, "0 3" reports three updates and
        /// "3 12" hides button 12. Unknown codes are ignored.
        /// </summary>
        private void MsgReached(Object sender, MsgNotifydEventArgs e)
        { 
            /*
                0:  New updates are available
                1:  Show the main UI.
                2:  Exit APP Center.
                3:  Hide specificed app button. Lv1 app
                4:  Show specificed app button. Lv1 app
             */
            string RecData, iMsg ;
            int msgNumber = 0;

            App.eLog.wrLog("Received mailslot msg: " + e.Msg, false);
            
            // Substring(0, 1) needs a message of at least one character.
            RecData = e.Msg.Substring(0, 1);

			switch (RecData)
            {
                case "0":
                    #region *** New updates are available ***
                    // A two-character message leaves an empty argument, which fails TryParse and
                    // ends handling.
                    iMsg = e.Msg.Substring(2);
                    bool bCnt = int.TryParse(iMsg, out msgNumber);
                    if (!bCnt)
                    {
                        return;
                    }

                    App.iNou = msgNumber;

                    string _strTrip = "";
                    // A positive count switches to the update icon and raises a balloon; zero or
                    // less restores the normal icon.
                    if (msgNumber > 0)
                    {
                        SetTrayIcon(true);
                        m_notifyIcon.ShowBalloonTip(1000, "Fabrikam Updates", strInfo1, ToolTipIcon.Info);
                    }
                    else
                    {
                        _strTrip = string.Format("pack://application:,,/Images/color{0}/icon.ico", App.skin_color);
                        System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(System.Windows.Application.GetResourceStream(new Uri(_strTrip)).Stream);
                        IntPtr Hicon = bmp.GetHicon();
                        m_notifyIcon.Icon = System.Drawing.Icon.FromHandle(Hicon);
                    }

                    
                    if (bSetIniExist)
                    {
                        // The count is saved to the INI only if the INI existed at startup.
                        App.WritePrivateProfileString("Setting", "nou", iMsg, App.SettingIni);
                    }
                    break;
                    #endregion
                
                case "1":
                     #region *** Show main UI ***
                     // UI actions go through Dispatcher.Invoke so they run on the window's thread.
                     this.Dispatcher.Invoke(InvokeUI);
                    break;
                     #endregion

                case "2":
                     #region *** Kill main UI ***
                     this.Dispatcher.Invoke(ExitAPC);
                    break;
                     #endregion
                
                case "3":
                     #region *** Hide specific Lv1 button ***

                     iMsg = e.Msg.Substring(2);
                     bool bRes = int.TryParse(iMsg, out msgNumber);
                     if (!bRes)
                     {
                         return;
                     }
                     // true hides and false shows the APP button with that number.
                     app_panel.HideApBtn(msgNumber, true);
                    break;
                     #endregion

                case "4":
                     #region *** Show specific Lv1 button ***

                     iMsg = e.Msg.Substring(2);
                     bool bTemp = int.TryParse(iMsg, out msgNumber);
                     if (!bTemp)
                     {
                         return;
                     }
                     app_panel.HideApBtn(msgNumber, false);
                    break;
                     #endregion              

				default:
                    break;
            }
        }

        /// <summary>
        /// Clicking the balloon brings an open window forward or fades a hidden one in.
        /// </summary>
        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
        {
            if (bMainUIOpen)
            {
                Activate();
            }
            else
            {
                ShowUI();
            }
        }

        /// <summary>
        /// A left click toggles the window; right clicks are left to the attached context menu.
        /// </summary>
        private void m_notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) // handles items clicked by user
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (bMainUIOpen)
                {
                    HideUI(); //--- call method
                }
                else
                {
                    ShowUI();
                }
            }
        }

        /// <summary>
        /// Hides the tray icon before closing the window.
        /// </summary>
        private void tsMenuItem_Click(object sender, EventArgs e)
        {
            m_notifyIcon.Visible = false;
            this.Close();
        }

        /// <summary>
        /// Returns null when the resource key is missing; a resource that is not a Canvas makes the
        /// cast throw InvalidCastException.
        /// </summary>
        private Canvas GetVectCanvas(string xkeyName)
        {
            return (Canvas)System.Windows.Application.Current.TryFindResource(xkeyName);
        }

        /// <summary>
        /// Swaps each caption button to its hover art. The page switch button shows its target
        /// page: live-update art while on the APP page, APP art while on the live-update page. A
        /// missing resource leaves the background unchanged.
        /// </summary>
        private void border_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border == null)
                return;

            Canvas canvas;
            VisualBrush vb = new VisualBrush();

            switch (border.Name)
            {
                case "CloseBtnBorder":
                    canvas = GetVectCanvas("CloseHoverBtn");
                    if (canvas == null)
                        return;
                    vb.Visual = canvas;
                    CloseBtnBorder.Background = vb;
                    break;
                case "MinimizeBtnBorder":
                    canvas = GetVectCanvas("MinimizeHoverBtn");
                    if (canvas == null)
                        return;
                    vb.Visual = canvas;
                    MinimizeBtnBorder.Background = vb;
                    break;
                case "PreferenceBtnBorder":
                    canvas = GetVectCanvas("PreferenceHoverBtn");
                    if (canvas == null)
                        return;
                    vb.Visual = canvas;
                    PreferenceBtnBorder.Background = vb;
                    break;
                case "LvUpdBtnBorder":
                    if(curPage == CurPage.APP_Page)
                        canvas = GetVectCanvas("LvUpdHoverBtn");
                    else
                        canvas = GetVectCanvas("AppHoverBtn");

                    if (canvas == null)
                        return;
                    vb.Visual = canvas;
                    LvUpdBtnBorder.Background = vb;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Restores the normal art, using the same page rule as the hover handler.
        /// </summary>
        private void border_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border == null)
                return;

            Canvas canvas;
            VisualBrush vb = new VisualBrush();

            switch (border.Name)
            {
                case "CloseBtnBorder":
                    canvas = GetVectCanvas("CloseNorBtn");
                    if (canvas == null)
                        return;
                    vb.Visual = canvas;
                    CloseBtnBorder.Background = vb;
                    break;
                case "MinimizeBtnBorder":
                    canvas = GetVectCanvas("MinimizeNorBtn");
                    if (canvas == null)
                        return;
                    vb.Visual = canvas;
                    MinimizeBtnBorder.Background = vb;
                    break;
                case "PreferenceBtnBorder":
                    canvas = GetVectCanvas("PreferenceNorBtn");
                    if (canvas == null)
                        return;
                    vb.Visual = canvas;
                    PreferenceBtnBorder.Background = vb;
                    break;
                case "LvUpdBtnBorder":
                    if(curPage == CurPage.APP_Page)
                        canvas = GetVectCanvas("LvUpdNorBtn");
                    else
                        canvas = GetVectCanvas("AppNorBtn");

                    if (canvas == null)
                        return;
                    vb.Visual = canvas;
                    LvUpdBtnBorder.Background = vb;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Only records which button was pressed; the action happens on mouse-up. Marking the event
        /// handled stops it bubbling to window-level handlers, so a press on a button does not
        /// start DragMove.
        /// </summary>
        private void border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border == null)
                return;
            switch (border.Name)
            {
                case "CloseBtnBorder":
                    bMinPressed = true;
                    break;
                case "MinimizeBtnBorder":
                    bMinPressed = true;
                    break;
                case "PreferenceBtnBorder":
                    bPrefPressed = true;
                    break;
                case "LvUpdBtnBorder":
                    bLvUpdPressed = true;
                    break;
                default:
                    break;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Close and minimize both fade the window to the tray instead of exiting, and only when
        /// the press began on that button.
        /// </summary>
        private void border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            if (border == null)
                return;

            Canvas canvas;
            VisualBrush vb = new VisualBrush();

            switch (border.Name)
            {
                case "CloseBtnBorder":
                    if (bMinPressed)
                    {
                        bMinPressed = false;
                        
                        HideUI();
                    }
                    break;
                case "MinimizeBtnBorder":
                    if (bMinPressed)
                    {
                        bMinPressed = false;

                        HideUI();
                    }
                    break;

                case "PreferenceBtnBorder":
                    {
                        // Cleared so ApplySetting sees only the bits the dialog sets; nothing is
                        // applied unless the dialog returns true.
                        App.setting = 0;
                        SettingWnd setting = new SettingWnd();
                        setting.Owner = this;

                        // ShowDialog blocks until the dialog closes; setting Owner keeps it above
                        // this window.
                        bool? bResult = setting.ShowDialog();

                        if (bResult == true)
                        {
                            ApplySetting();
                        }
                    }
                    break;
                case "LvUpdBtnBorder":
                    // Switches panels and updates curPage, the tooltip and the button art
                    // together; if the art resource is missing, no switch happens.
                    if(curPage == CurPage.APP_Page)
                    {
                        canvas = GetVectCanvas("AppHoverBtn");
                        if (canvas != null)
                        {
                            vb.Visual = canvas;
                            LvUpdBtnBorder.Background = vb;
                            (App.Current as App).Tip_SwitchPage = App.strInfo83;
                            // --- Switch to the page ---
                            curPage = CurPage.LvUpd_Page;
                            this.pageTransitionControl.ShowPage(lvUpd_panel);
                        }
                    }
                    else
                    {
                        canvas = GetVectCanvas("LvUpdHoverBtn");
                        if (canvas != null)
                        {
                            vb.Visual = canvas;
                            LvUpdBtnBorder.Background = vb;
                            (App.Current as App).Tip_SwitchPage = App.strInfo110;
                            // --- Switch to the page ---
                            curPage = CurPage.APP_Page;
                            this.pageTransitionControl.ShowPage(app_panel);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region *** Window event ***
        /// <summary>
        /// Lets the window be dragged with the left button wherever the press was not handled
        /// first.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        #endregion

        #region *** Timer event ***
        /// <summary>
        /// Shrinks the window back to 830 by 630 whenever both sides exceed 900 by 700; a window
        /// 1000 wide but 650 high is left alone. DispatcherTimer ticks on the UI thread, so the
        /// Invoke runs inline.
        /// </summary>
        private void t1_handler(object sender, EventArgs e)
        {
            if (this.Width > 900 && this.Height > 700)
            {
                Dispatcher.Invoke(() =>
                {
                    this.Width = 830;
                    this.Height = 630;
                    this.InvalidateVisual(); //--- refresh UI
                    this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                });
            }
        }

        /// <summary>
        /// Hourly schedule check measured from LastUpdTime: schedules 1, 2 and 3 become due at 1, 7
        /// and 30 whole days, and other values never do. If LastUpdTime was never set, the day
        /// count is huge, so the first tick with such a schedule launches the updater. When due,
        /// lcut and LastUpdTime move to now before the launch, so a failed launch still waits a
        /// full interval.
        /// </summary>
        private void t5_handler(object sender, EventArgs e)
        {
            DateTime curDate = DateTime.Now;
            TimeSpan tsLud = new TimeSpan(curDate.Ticks - LastUpdTime.Ticks);
            int iDaysTlc = (int)tsLud.TotalDays;
            bool bTimeUp = false;

            switch (App.UpdSchedule)
            {
                case 1: // Daily
                    if (iDaysTlc >= 1)
                        bTimeUp = true;
                    break;

                case 2: // Weekly
                    if (iDaysTlc >= 7)
                        bTimeUp = true;
                    break;

                case 3: // Monthly
                    if (iDaysTlc >= 30)
                        bTimeUp = true;
                    break;

                default:
                    break;
            }

            if (bTimeUp)
            {
                // --- Save current time to LastUpdTime ---
                WinAPI.WritePrivateProfileString("Setting", "lcut", curDate.ToShortDateString(), App.SettingIni);
                LastUpdTime = curDate;

                // -- Launch Gcupd.exe ---
                int iRt = WinExec(gcupdExe, SW_HIDE);
                if (iRt <= 31)
                {
                    App.eLog.wrLog("t5_handler(): Shell run GBUpdate.exe fail", false);
                    return;
                }

            }
        }

        /// <summary>
        /// Raised by the live-update panel. The window fades out, and if the art resource exists
        /// the view returns to the APP page with matching button art.
        /// </summary>
        private void WUSelectedOnly_Handler(object sender, EventArgs e)
        {
            Canvas canvas;
            VisualBrush vb = new VisualBrush();
            // --- Hide UI before launch wuinstall ---
            HideUI();


            // --- Switch App/LvUpd Tag ---

                canvas = GetVectCanvas("LvUpdHoverBtn");
                if (canvas != null)
                {
                    vb.Visual = canvas;
                    LvUpdBtnBorder.Background = vb;
                    (App.Current as App).Tip_SwitchPage = App.strInfo110;
                    // --- Switch to the page ---
                    curPage = CurPage.APP_Page;
                    this.pageTransitionControl.ShowPage(app_panel);
                }
            
        }
        #endregion
    }
}
