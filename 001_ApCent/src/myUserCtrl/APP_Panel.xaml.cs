/*
 * Builds a WPF panel with three tabbed pages of launcher buttons: installed tools read from the
 * registry, setting buttons read from ws.xml, and programs found by fixed path probes. Each page
 * is a 6×4 grid, and the tool and setting tabs can have a second page. The constructor loads
 * App.lstApInfo from the registry, copies button images to a temp folder, builds the grids and
 * starts timers. t6 re-reads the registry every four seconds, t7 re-probes the programs and t8
 * periodically downloads notification data. That data sorts tools into level 2 (button disabled)
 * and level 1 (update package downloaded and run). Every download goes through one HTTP_DL_LIB
 * whose completion callback sets dl_arEvent2, so each DL_File call is followed by a wait on it,
 * and the App.bfListXml_InUse flag guards the shared fList.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Driver_Lib;
using HTTP_LIB;

//for xml
using System.Xml;

//for dl & exe
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Threading;

//for file version

//vector image
using System.Resources;
using Microsoft.Win32;

using dmLib;
using dmLib.PInvoke;
using ApCent.PageTransitions;

namespace ApCent.myUserCtrl
{
    /// <summary>
    /// Interaction logic for APP_Panel.xaml
    /// </summary>
    public partial class APP_Panel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// SetWindowPos flags that keep the current size and position, so only the Z-order changes.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        /// <summary>
        /// Handle value 1 is HWND_BOTTOM for SetWindowPos, which places the window beneath all
        /// others.
        /// </summary>
        private readonly IntPtr HWND_BOTTOM = new IntPtr(1);
        /// <summary>
        /// Number of 24-slot pages on the tool tab, computed in the constructor from the
        /// non-service entries; a value above 1 enables the second grid and the page switcher.
        /// </summary>
        private int gapp_page_count = 0;
        private int wset_page_count = 0;
        /// <summary>
        /// Index into App.lstApInfo of the tool button the mouse last entered; MenuItem_Click
        /// removes and uninstalls that entry.
        /// </summary>
        private int uninst_num = -1;
        /// <summary>
        /// ap_num of the tool button last hovered; MenuItem_Click compares it with pre_uninst_item.
        /// </summary>
        private int uninst_item = 0;
        /// <summary>
        /// ap_num of the last uninstall started. A second menu click for the same tool is ignored
        /// until t6_handler resets this to -1.
        /// </summary>
        private int pre_uninst_item = 0;
        /// <summary>
        /// Incremented by ReadRegData for each registry entry with a non-zero Special value; the
        /// constructor subtracts it from the tool count when sizing the pages.
        /// </summary>
        private int count_of_service = 0;

        /// <summary>
        /// Set on a tab's mouse-down and cleared by switch_to_page when that tab becomes current.
        /// </summary>
        private bool bGApp_Tab_pressed = false;
        private bool bWSet_Tab_pressed = false;
        private bool bThird_Tab_pressed = false;
        /// <summary>
        /// True only until the first ReadRegData call finishes. Registry and image diagnostics are
        /// logged only while it is set, so the four-second refresh adds no log lines.
        /// </summary>
        private bool bOnce = true;
        private bool bItemAdded = false;
        /// <summary>
        /// Set while an uninstall thread runs; MenuItem_Click refuses a second uninstall until
        /// uninst_task clears it.
        /// </summary>
        private bool bUninstalling = false;
        /// <summary>
        /// Result of the last download, as reported by DL_UI_Completed_Callback2.
        /// </summary>
        private bool bDLSuc2 = true;
        /// <summary>
        /// Cleared when the download library can't be created or queried; the download paths then
        /// return without downloading.
        /// </summary>
        private bool bInitDLoad = true;
        /// <summary>
        /// Guards App_panel_rootGrid_Loaded so tab selection and the t7/t8 starts happen on the
        /// first Loaded event only.
        /// </summary>
        private bool bLoaded = false;
        /// <summary>
        /// Temp folder (App.tempFolder plus APC_Temp) that receives copies of the tool button
        /// images; the constructor empties or creates it.
        /// </summary>
        private string tempPicPath = "";
        /// <summary>
        /// Name of the tab currently shown (GApp_Tab, WSet_Tab or Third_Tab); empty until the first
        /// load.
        /// </summary>
        private string curAppPage = "";
        /// <summary>
        /// Name of the button that took the last left mouse-down, one field per tab. A mouse-up
        /// launches only when its button matches, so press and release must both land on the same
        /// button.
        /// </summary>
        private string apBtnName = "";
        private string wsBtnName = "";
        private string tpBtnName = "";
        /// <summary>
        /// Program Files path chosen by GetProgramFileX86Folder; every program probe prefixes its
        /// path with it.
        /// </summary>
        private string PrgfilesX86 = "";
        /// <summary>
        /// Private copy of the downloaded fList.xml, so parsing can go on after the shared token is
        /// released; the constructor prefixes it with App.tempFolder.
        /// </summary>
        private string fListXml_copy1 = "fListXml_copy1.xml";
        /// <summary>
        /// One context menu with a single Uninstall item, shared by every tool button that has an
        /// uninstall command.
        /// </summary>
        private ContextMenu cm = new ContextMenu();
        /// <summary>
        /// Entry taken out of App.lstApInfo by MenuItem_Click and read by uninst_task on its own
        /// thread.
        /// </summary>
        private ApInfo unInstApInfo = new ApInfo();
        /// <summary>
        /// Single downloader for fList.xml, ver2.ini, update packages and the notification xml; it
        /// stays null when construction fails.
        /// </summary>
        private HTTP_DL_LIB http_obj2 = null;
        /// <summary>
        /// Set by the completion callback. Each DL_File call is followed by WaitOne, and since this
        /// is an auto-reset event each Set releases exactly one wait.
        /// </summary>
        private AutoResetEvent dl_arEvent2 = new AutoResetEvent(false);
        /// <summary>
        /// Setting buttons parsed from ws.xml on a background task.
        /// </summary>
        private List<WSetting> lstWSetData = new List<WSetting>();
        /// <summary>
        /// Probed programs currently shown. lstThrPartData_Tmp receives each fresh t7 probe so the
        /// two lists can be compared.
        /// </summary>
        private List<ThrPartData> lstThrPartData = new List<ThrPartData>();
        private List<ThrPartData> lstThrPartData_Tmp = new List<ThrPartData>();
        /// <summary>
        /// t6 refreshes the tool buttons from the registry every four seconds; it is stopped while
        /// uninstalling and while level 1 updates run.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer t6 = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// t7 re-probes the programs every four seconds; it is started on the first load.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer t7 = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// t8 runs the notification check every four hours; it is started on the first load.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer t8 = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Notification sorting task, built by ConfigProcNDataTask and started at the end of the
        /// constructor.
        /// </summary>
        private System.Threading.Tasks.Task Task_procNotifyData;

        /// <summary>
        /// Two page grids per tab; only the first of the third-party pair is ever filled.
        /// </summary>
        private Grid gapp_grid_1 = new Grid();
        private Grid gapp_grid_2 = new Grid();
        private Grid wset_grid1 = new Grid();
        private Grid wset_grid2 = new Grid();
        private Grid third_part_grid1 = new Grid();
        private Grid third_part_grid2 = new Grid();

        public APP_Panel()
        {
            InitializeComponent();

            // Resolved before anything else reads it, because every program probe starts from this
            // folder.
            PrgfilesX86 = GetProgramFileX86Folder();
            tempPicPath = App.tempFolder + "APC_Temp";
            // Makes the fList.xml copy path absolute under the temp folder.
            fListXml_copy1 = fListXml_copy1.Insert(0, App.tempFolder);

            //貼圖要先複製到另一個資料夾
            if (System.IO.Directory.Exists(this.tempPicPath))
            {
                // Old image copies are cleared so CopyPic_Task starts from an empty folder.
                App.expFunc.EmptyFolder(this.tempPicPath);
            }
            else
            {
                try
                {
                    System.IO.Directory.CreateDirectory(this.tempPicPath);
                }
                catch (Exception e)
                {
                    // Without the image folder the panel can't show its buttons, so the error is
                    // shown and the application shuts down.
                    App.CusMsgBox("[ex268]: Create temp folder APC_Temp fail, " + e.Message, IconType.ERR, BtnType.BTN_OK);
                    Application.Current.Shutdown(0);
                }
            }

            try
            {
                // Registers an empty progress callback and the completion callback that sets
                // dl_arEvent2. If construction or the server query throws, bInitDLoad turns false
                // and later downloads are skipped.
                http_obj2 = new HTTP_DL_LIB(new HTTP_DL_LIB.DLProgressChange(DL_UI_Callback2), new HTTP_DL_LIB.DLCompleted(DL_UI_Completed_Callback2));
                string dl_server = http_obj2.Get_DL_Server_Addr();
                App.eLog.wrLog("Download server is " + dl_server, false);
            }
            catch (Exception e)
            {
                this.bInitDLoad = false;
                App.eLog.wrLog("Create HTTP_DL_LIB instance fail, " + e.Message, true);
            }

            //讀取AppCenter\ApInfo下的內容
            this.ReadRegData(Registry.LocalMachine, ref App.lstApInfo);
            // Must follow ReadRegData: it walks App.lstApInfo and points each entry's tmp_btnNor
            // at the copied image.
            this.CopyPic_Task();

            // The handler sits on the menu, so one MenuItem_Click serves every button sharing cm;
            // the item text is passed through App.GetMultiLangStr with id 108.
            cm.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(this.MenuItem_Click));
            MenuItem mi = new MenuItem();
            string str = "Uninstall";
            App.GetMultiLangStr(108, ref str);
            mi.Header = str;
            cm.Items.Add(mi);

            //依照工具數量建立grid
            gapp_page_count = (App.lstApInfo.Count - count_of_service) / 24;
            // Ceiling division of the non-service entries by 24 slots per page: 30 entries with 2
            // services give 28 / 24 = 1 remainder 4, so 2 pages.
            if (((App.lstApInfo.Count - count_of_service) % 24) != 0)
            {
                gapp_page_count++;
            }
            // Only two grids exist, so at most two pages of 24 buttons can be shown.
            this.GApp_switch.PageCount = gapp_page_count;
            this.GApp_switch.CurPage = 0;

            // true adds the row and column definitions once; later rebuilds pass false.
            this.BuildGAppGrid(true);

            pageTransitionControl2.ShowPage(gapp_grid_1);

            //start timer
            t6.Tick += new EventHandler(t6_handler);
            // t6 starts at once, so the registry is re-read every four seconds from construction
            // on; t7 and t8 only get their intervals here and are started in the Loaded handler.
            t6.Interval = new TimeSpan(0, 0, 4);
            t6.Start();

            //Third party timer
            t7.Tick += new EventHandler(t7_handler);
            t7.Interval = new TimeSpan(0, 0, 4);

            //Notify timer
            t8.Tick += new EventHandler(t8_handler);
            // TimeSpan(4, 0, 0) is four hours.
            t8.Interval = new TimeSpan(4, 0, 0);

            // ws.xml is parsed off the UI thread. Grid creation is posted back to the dispatcher
            // because WPF elements must be created on the UI thread.
            Task.Factory.StartNew(() =>
            {
                this.ReadWsXml();
                this.Dispatcher.BeginInvoke(new Action(this.BuildWSetAppGrid), null);
            });

            // The task only posts BuildThirPartAppGrid, so the probing itself runs on the UI
            // thread once the dispatcher reaches it.
            Task.Factory.StartNew(() =>
            {
                this.Dispatcher.BeginInvoke(new Action(this.BuildThirPartAppGrid), null);
            });

            // Built first, then started; the task waits for App.bGetData before sorting the
            // notification data.
            this.ConfigProcNDataTask();
            Task_procNotifyData.Start();
        }

        private void App_panel_rootGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once; the flag keeps tab selection and the timer
            // starts to the first time.
            if (this.bLoaded == false)
            {
                // An empty or GApp_Tab value selects the tool tab; otherwise the tab recorded in
                // curAppPage is marked selected.
                if (curAppPage == "" || curAppPage == "GApp_Tab")
                {
                    curAppPage = "GApp_Tab";
                    GApp_Tab.bIsSelected = true;
                }
                else
                {
                    switch (curAppPage)
                    {
                        case "WSet_Tab":
                            WSet_Tab.bIsSelected = true;
                            break;
                        case "Third_Tab":
                            Third_Tab.bIsSelected = true;
                            break;
                    }
                }
                t7.Start();
                t8.Start();

                this.bLoaded = true;
            }
        }

        /// <summary>
        /// Change the current language
        /// </summary>
        public void ChangeLang()
        {
            // Both setting grids only ever receive WSetBtn children, so each child is cast
            // directly and told to reload its text.
            foreach (WSetBtn wb in wset_grid1.Children)
            {
                wb.ChangeLanguage();
            }
            foreach (WSetBtn wb in wset_grid2.Children)
            {
                wb.ChangeLanguage();
            }
        }

        /// <summary>
        /// Hide/Show app button
        /// </summary>
        /// <param name="_apNum"></param>
        /// <param name="_Hide"></param>
        public void HideApBtn(int _apNum, bool _Hide)
        {
            // t6 is paused so no new registry refresh starts while the flag changes. Restarting it
            // also restarts its four-second interval.
            if (t6.IsEnabled == true)
                t6.Stop();
            for (int i = 0; i < App.lstApInfo.Count; i++)
            {
                ApInfo ap = App.lstApInfo[i];
                // The first entry with this ap_num is updated and written back into the list. The
                // grids are then rebuilt on the UI thread with argument 1, so delg_UpdApBtn does
                // not skip the rebuild.
                if (ap.ap_num == _apNum)
                {
                    if (_Hide)
                        ap.bHide = true;
                    else
                        ap.bHide = false;

                    App.lstApInfo[i] = ap;

                    Delg_UpdApBtn ut_Btn = new Delg_UpdApBtn(this.delg_UpdApBtn);
                    this.Dispatcher.Invoke(ut_Btn, 1);
                    break;
                }
            }
            t6.Start();
        }

        #region "內部函式"

        /// <summary>
        /// read App from registry
        /// </summary>
        private void ReadRegData(RegistryKey rootKey, ref List<ApInfo> lstAp)
        {
            // Adds an ApInfo to lstAp for each qualifying subkey of the ApInfo key; any other root
            // key reads a different subkey. Entries that fail a check are skipped, with a log line
            // only while bOnce is set.
            RegistryKey rk = rootKey;
            string strSubKey = null;
            string strTmp = null;

            if (rootKey == Registry.LocalMachine)
            {
                strSubKey = "SOFTWARE\\norrano\\AppCenter\\ApInfo";
            }
            else
            {
                strSubKey = "Software\\Norrano";
            }

            try
            {
                rk = rootKey.OpenSubKey(strSubKey);
                // When the key is missing, OpenSubKey returns null and this call throws; the outer
                // catch logs it and nothing is added.
                string[] filename = rk.GetSubKeyNames();
                rk.Close();
                // With no subkeys the tip text is only looked up and nothing is added.
                if (filename.Length < 1)
                {
                    string strTip = "No NORRANO Utility has been installed.";
                    App.GetMultiLangStr(101, ref strTip);
                    return;
                }

                foreach (string inStr in filename)
                {
                    string strBtnFPath = "";
                    string strGName = null;
                    int idx = 0;
                    int spec = 0;
                    int special = 0;
                    bool bHasReg = false;

                    // The AppCenter subkey itself is never a tool entry.
                    if (inStr.ToLower() == "appcenter")
                    {
                        continue;
                    }

                    strBtnFPath = strSubKey + "\\" + inStr;
                    ApInfo ai = new ApInfo();

                    try
                    {
                        rk = rootKey.OpenSubKey(strBtnFPath);

                        if (rk == null)
                            continue;

                        // The Int32 cast throws when a value has another registry type; the inner
                        // catch then skips just that subkey.
                        spec = (Int32)rk.GetValue("Spec", 0);

                        // Only Spec 2 entries are listed. Special 0 entries also need MinorVer 1,
                        // and a non-zero Special marks a service that is counted in
                        // count_of_service.
                        if (spec != 2)
                            continue;

                        special = ((Int32)rk.GetValue("Special", 0));
                        Int32 tmp_minorVer = ((Int32)rk.GetValue("MinorVer", 0));

                        if (special == 0 && tmp_minorVer != 1)
                            continue;

                        if (special == 0)
                            ai.bIsService = false;
                        else
                        {
                            ai.bIsService = true;
                            count_of_service++;
                        }

                        // Missing values fall back to defaults: ApNum 99 and empty strings.
                        ai.ap_num = (Int32)rk.GetValue("ApNum", 99);
                        ai.ap_name = (string)rk.GetValue("Name", "");
                        ai.exe_path = (string)rk.GetValue("Path", "");
                        ai.uninstall = (string)rk.GetValue("Uninstall", "");
                        if (ai.exe_path != null)
                        {
                            // strGName keeps the exe's directory with its trailing backslash, e.g.
                            // C:\Tools\a.exe gives C:\Tools\; ResideAp is resolved against it.
                            idx = ai.exe_path.LastIndexOf('\\');
                            if (idx != -1)
                            {
                                strGName = ai.exe_path.Substring(0, idx + 1);
                            }
                        }

                        // Version defaults to the localized text for id 78.
                        string unknown = "Unknown";
                        App.GetMultiLangStr(78, ref unknown);
                        ai.version = (string)rk.GetValue("Version", unknown);
                        ai.folder = inStr;

                        // The button image is kept only if the BtnNor2 file exists; the path of
                        // its temp-folder copy is derived by GetTmpPicPath.
                        if ((strTmp = (string)rk.GetValue("BtnNor2")) != null)
                        {
                            if (File.Exists(strTmp) == true)
                            {
                                ai.btnNor = strTmp;
                                ai.tmp_btnNor = GetTmpPicPath(ai.btnNor);
                            }
                            else
                            {
                                ai.btnNor = null;
                            }
                        }
                        else
                        {
                            ai.btnNor = null;
                        }

                        // check resident app
                        ai.resideAp = (string)rk.GetValue("ResideAp");
                        if (ai.resideAp != null)
                        {
                            if (File.Exists(strGName + ai.resideAp) == false)
                            {
                                ai.resideAp = null;
                                ai.bIsReside = false;
                            }
                            else
                                ai.bIsReside = true;
                        }
                        else
                        {
                            ai.bIsReside = false;
                        }


                    }
                    catch (Exception ex)
                    {
                        if (bOnce == true)
                            App.eLog.wrLog("[ex002]: Read Registry key thrown exception, " + inStr + " will be ignore", false);
                        continue;
                    }
                    finally
                    {
                        // Each subkey handle is closed and set to null, so the outer finally
                        // doesn't close it again.
                        if (rk != null)
                        {
                            rk.Close();
                            rk = null;
                        }
                    }

                    //確認資料合法性----------------
                    if (ai.ap_name == null)
                    {
                        if (bOnce == true)
                            App.eLog.wrLog("Miss \"Name\" value, " + inStr + " will be ignore.", false);
                        continue;
                    }

                    if (ai.exe_path == null)
                    {
                        if (bOnce == true)
                            App.eLog.wrLog("Miss \"Path\" value, " + inStr + " will be ignore.", false);
                        continue;
                    }
                    else
                    {
                        // The exe itself must exist on disk.
                        if (File.Exists(ai.exe_path) == false)
                        {
                            if (bOnce == true)
                                App.eLog.wrLog("Exe file is not exist, " + inStr + " will be ignore.", false);
                            continue;
                        }
                    }

                    if (ai.version == null)
                    {
                        if (bOnce == true)
                            App.eLog.wrLog("Miss \"Version\" value, " + inStr + " will be ignore.", false);
                        continue;
                    }

                    // A missing uninstall command is only logged; the entry is kept, but
                    // AddBtnToPanel gives it no context menu.
                    if (ai.uninstall == null)
                    {
                        if (bOnce == true)
                            App.eLog.wrLog("Miss \"Uninstall\" value, " + inStr + " will be ignore.", false);
                    }

                    // Non-service entries without an existing button image are dropped; service
                    // entries may have none.
                    if (special == 0 && ai.btnNor == null)
                    {
                        if (bOnce == true)
                            App.eLog.wrLog("Miss \"BtnNor\" value, " + inStr + " will be ignore.", false);
                        continue;
                    }

                    //skip duplicated app name-------------------------
                    foreach (ApInfo origin_ai in lstAp)
                    {
                        // Duplicates are matched by ap_name against entries already in lstAp, so
                        // the first subkey with a given name wins.
                        if (origin_ai.ap_name == ai.ap_name)
                        {
                            bHasReg = true;
                            break;
                        }
                    }

                    //加入App list-------------
                    if (bHasReg == false)
                    {
                        // New entries always start visible.
                        ai.bHide = false;
                        lstAp.Add(ai);
                    }


                } //foreach
            }
            catch (Exception e)
            {
                if (bOnce == true)
                    App.eLog.wrLog("[ex001]: Open HKLM\\Software\\NORRANO throw exception, " + e.Message, false);
            }
            finally
            {
                if (rk != null)
                {
                    rk.Close();
                    rk = null;
                }
            }
            // Cleared after the first pass, so later refresh calls log nothing.
            bOnce = false;

        }

        /// <summary>
        /// set amblied to auto mode
        /// </summary>
        private void SetLedToAutoMode()
        {
            // Finds the entry named ambient led (case-insensitive) and reads LedColorMode from its
            // registry key. Mode 2 launches AmbLED.exe from the registered tool folder with /sa.
            RegistryKey rk = Registry.LocalMachine;
            string subKey = "Software\\Norrano\\AppCenter\\ApInfo\\AmbientLED";
            foreach (ApInfo ap in App.lstApInfo)
            {
                if (ap.ap_name.ToLower() == "ambient led")
                {
                    try
                    {
                        // rk is reassigned to the subkey, so the finally closes the subkey's
                        // handle.
                        rk = rk.OpenSubKey(subKey);
                        if (rk != null)
                        {
                            int mode = (Int32)rk.GetValue("LedColorMode", 0);
                            if (mode == 2) //auto mode
                            {
                                string strPath = (string)rk.GetValue("Path", "");
                                if (strPath != "" || strPath != null)
                                {
                                    int index = strPath.LastIndexOf('\\');
                                    if (index != -1)
                                    {
                                        strPath = strPath.Substring(0, index + 1);
                                        strPath += "AmbLED.exe";
                                        App.LaunchApp(strPath, "/sa", false);
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        App.eLog.wrLog("[ex594]: " + ex.Message, false);
                    }
                    finally
                    {
                        if (rk != null)
                        {
                            rk.Close();
                        }
                    }
                    // Stops after the first matching entry.
                    break;
                }
            }
        }

        /// <summary>
        /// CreateGrid & Add AppBtn
        /// </summary>
        /// <param name="bInit"></param>
        private void BuildGAppGrid(bool bInit)
        {
            // Fills page 1 from index 0. When more than one page exists, page 2 continues from the
            // index where page 1 stopped.
            int iAppIdx = 0;

            if (bInit)
            {
                InitGrid(ref gapp_grid_1);
                InitGrid(ref gapp_grid_2);
            }

            if (App.lstApInfo.Count > 0)
            {
                iAppIdx = AddBtnToPanel(iAppIdx, ref gapp_grid_1);
                if (gapp_page_count > 1)
                    iAppIdx = AddBtnToPanel(iAppIdx, ref gapp_grid_2);
            }
        }

        private void BuildWSetAppGrid()
        {
            int iAppIdx = 0;

            // With no settings parsed, the tab stays empty and its grids are never initialized.
            if (lstWSetData.Count == 0)
            {
                return;
            }

            //依照工具數量建立grid
            wset_page_count = lstWSetData.Count / 24;
            // Ceiling division by 24: 30 settings give 1 remainder 6, so 2 pages.
            if ((lstWSetData.Count % 24) != 0)
            {
                wset_page_count++;
            }
            this.WSet_switch.PageCount = wset_page_count;
            this.WSet_switch.CurPage = 0;

            InitGrid(ref wset_grid1);
            InitGrid(ref wset_grid2);
            iAppIdx = AddWSetBtnToPanel(iAppIdx, ref wset_grid1);
            if (wset_page_count > 1)
                iAppIdx = AddWSetBtnToPanel(iAppIdx, ref wset_grid2);

            pageTransitionControl3.ShowPage(wset_grid1);
        }

        private void BuildThirPartAppGrid()
        {
            // Probes straight into lstThrPartData, then builds the single program page.
            GetInstalledThirdPartyApp(false);
            AddThridPartyToGrid(true);
            pageTransitionControl4.ShowPage(third_part_grid1);
        }

        private string GetProgramFileX86Folder()
        {
            // A 64-bit process (8-byte pointers), or a 32-bit process on 64-bit Windows where
            // PROCESSOR_ARCHITEW6432 is set, uses ProgramFiles(x86); otherwise plain ProgramFiles.
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        private void GetInstalledThirdPartyApp(bool bRe_Enum)
        {
            // false appends the probe results directly into the shown list for the first build;
            // true refills the temporary list that t7_handler compares against. The probe order
            // fixes the button order.
            if (bRe_Enum == false)
            {
                Get_GoogleChrome(ref lstThrPartData);
                Get_GoogleDrive(ref lstThrPartData);
                Get_Intel_XTU(ref lstThrPartData);
                Get_NIS(ref lstThrPartData);
                return;
            }

            if (this.lstThrPartData_Tmp.Count != 0)
            {
                this.lstThrPartData_Tmp.Clear();
            }

            Get_GoogleChrome(ref lstThrPartData_Tmp);
            Get_GoogleDrive(ref lstThrPartData_Tmp);
            Get_Intel_XTU(ref lstThrPartData_Tmp);
            Get_NIS(ref lstThrPartData_Tmp);
        }

        private void Get_NIS(ref List<ThrPartData> listObj)
        {
            string tmp_path = "";
            string dest_pathx86 = "";
            string ges_path = "";
            bool bExist = false;

            // GVar.bIsX64 picks the 64-bit engine folder name.
            if (GVar.bIsX64)
            {
                tmp_path = "\\Norton Security\\Engine64";
            }
            else
            {
                tmp_path = "\\Norton Security\\Engine";
            }

            tmp_path = tmp_path.Insert(0, PrgfilesX86);

            // A missing engine folder makes EnumerateDirectories throw; the empty catch means the
            // entry is simply left out.
            try
            {
                // Each subfolder of the engine folder is checked in turn, and the first one
                // holding uiStub.exe becomes the launch command.
                var dirs = from dir in System.IO.Directory.EnumerateDirectories(tmp_path)
                           select dir;

                foreach (string s in dirs)
                {
                    dest_pathx86 = s + "\\uiStub.exe";
                    if (File.Exists(dest_pathx86) == true)
                    {
                        bExist = true;
                        ges_path = dest_pathx86;
                        break;
                    }
                }

                if (bExist == false)
                    return;

                // The icon is an application resource loaded through a pack URI.
                System.Windows.Media.ImageSource imgSrc = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/third_party/nis.png"));
                ThrPartData tp = new ThrPartData();
                tp.bOpenFolder = false;
                tp.Name = "Norton Security";
                tp.imgSrc = imgSrc;
                tp.Cmd = ges_path;
                listObj.Add(tp);
            }
            catch (Exception)
            {
            }

        }
        private void Get_GoogleChrome(ref List<ThrPartData> listObj)
        {
            string tmp_path = "";
            string dest_path = "";

            tmp_path = "\\Google\\Chrome";
            tmp_path = tmp_path.Insert(0, PrgfilesX86);

            // The entry is added only when both the install folder and its exe exist.
            if (System.IO.Directory.Exists(tmp_path) == false)
                return;

            dest_path = tmp_path + "\\Application\\chrome.exe";
            if (File.Exists(dest_path) == false)
                return;

            System.Windows.Media.ImageSource imgSrc = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/third_party/gchrome.png"));
            ThrPartData tp = new ThrPartData();
            tp.bOpenFolder = false;
            tp.Name = "Google Chrome";
            tp.imgSrc = imgSrc;
            tp.Cmd = dest_path;
            listObj.Add(tp);
        }

        private void Get_GoogleDrive(ref List<ThrPartData> listObj)
        {
            string tmp_path = "";
            string dest_path = "";

            tmp_path = "\\Google\\Drive";
            tmp_path = tmp_path.Insert(0, PrgfilesX86);

            if (System.IO.Directory.Exists(tmp_path) == false)
                return;

            dest_path = tmp_path + "\\googledrivesync.exe";
            if (File.Exists(dest_path) == false)
                return;

            System.Windows.Media.ImageSource imgSrc = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/third_party/gdrive.png"));
            ThrPartData tp = new ThrPartData();
            // This is the one probe that sets bOpenFolder.
            tp.bOpenFolder = true;
            tp.Name = "Google Drive";
            tp.imgSrc = imgSrc;
            tp.Cmd = dest_path;
            listObj.Add(tp);
        }

        private void Get_Intel_XTU(ref List<ThrPartData> listObj)
        {
            string tmp_path = "";

            tmp_path = "\\Intel\\Intel(R) Extreme Tuning Utility\\Client\\XtuUiLauncher.exe";
            tmp_path = tmp_path.Insert(0, PrgfilesX86);

            // Only the exe file is checked, not its folder.
            if (File.Exists(tmp_path) == false)
                return;

            System.Windows.Media.ImageSource imgSrc = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/third_party/xtu.png"));
            ThrPartData tp = new ThrPartData();
            tp.bOpenFolder = false;
            tp.Name = "Intel(R) Extreme Tuning Utility";
            tp.imgSrc = imgSrc;
            tp.Cmd = tmp_path;
            listObj.Add(tp);
        }

        private void Get_XSplit(ref List<ThrPartData> listObj)
        {
            string tmp_path = "";

            tmp_path = "\\SplitmediaLabs\\XSplit Broadcaster\\XSplit.Core.exe";
            tmp_path = tmp_path.Insert(0, PrgfilesX86);

            // Only the exe file is checked, not its folder.
            if (File.Exists(tmp_path) == false)
                return;

            System.Windows.Media.ImageSource imgSrc = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/third_party/xsplit.png"));
            ThrPartData tp = new ThrPartData();
            tp.bOpenFolder = false;
            tp.Name = "XSplit";
            tp.imgSrc = imgSrc;
            tp.Cmd = tmp_path;
            listObj.Add(tp);
        }

        private void AddThridPartyToGrid(bool bInit)
        {
            // Nothing is built when no program was found.
            if (lstThrPartData.Count == 0)
            {
                return;
            }

            // Row and column definitions are added only on the first build; t7 refreshes pass
            // false and reuse them.
            if (bInit)
            {
                InitGrid(ref third_part_grid1);
            }

            AddThrPartBtnToPanel(0, ref third_part_grid1);
        }

        /// <summary>
        /// Add third party BtnToPanel
        /// </summary>
        /// <param name="tpidx"></param>
        /// <param name="_grid"></param>
        /// <returns></returns>
        private int AddThrPartBtnToPanel(int tpidx, ref Grid _grid)
        {
            // Cleared first, because t7 refreshes rebuild into the same grid.
            if (_grid.Children.Count != 0)
            {
                _grid.Children.Clear();
            }
            // Fills row by row, six columns across four rows, and returns the next unused index as
            // soon as the list runs out; at most 24 buttons fit.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (tpidx >= lstThrPartData.Count)
                    {
                        return tpidx;
                    }
                    ThrPartData _tpd = lstThrPartData[tpidx];
                    ThirPartBtn _tb = new ThirPartBtn(_tpd.bOpenFolder, _tpd.Name, _tpd.Cmd, _tpd.imgSrc);
                    _tb.MouseEnter += new MouseEventHandler(tpbtn_MouseEnter);
                    _tb.MouseLeave += new MouseEventHandler(tpbtn_MouseLeave);
                    _tb.MouseLeftButtonDown += new MouseButtonEventHandler(tpbtn_MouseLButtonDown);
                    _tb.MouseLeftButtonUp += new MouseButtonEventHandler(tpbtn_MouseLButtonUp);

                    Grid.SetRow(_tb, i);
                    Grid.SetColumn(_tb, j);
                    _grid.Children.Add(_tb);
                    tpidx++;
                }
            }
            return tpidx;
        }
        private void ReadWsXml()
        {
            //load xml
            string xml_file_path = App.CurrentPath + "ws.xml";
            // Reads the children of the wsetting root. A child that isn't an element makes the
            // cast throw, which ends the read with the settings gathered so far and is logged as
            // ex281.
            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(xml_file_path);
                XmlNode root = doc.SelectSingleNode("wsetting");
                XmlNodeList nodeList = root.ChildNodes;
                foreach (XmlNode node in nodeList)
                {
                    XmlElement ele = (XmlElement)node;
                    string name = ele.GetAttribute("name");

                    // On Windows 8 and 8.1 two named entries are left out.
                    if (GVar.OsType == OSTYPE.WIN8 || GVar.OsType == OSTYPE.WIN8_1)
                    {
                        if (name.ToLower() == "notification area icons" || name.ToLower() == "action center")
                            continue;
                    }
                    string langId = ele.GetAttribute("langid");
                    string png = ele.GetAttribute("png");
                    string cmd = ele.GetAttribute("cmd");
                    string use_rundll = ele.GetAttribute("userundll");

                    WSetting ws = new WSetting(name, langId, png, cmd, use_rundll);
                    lstWSetData.Add(ws);
                }
            }
            catch (Exception e)
            {
                App.eLog.wrLog("[ex281]: Read ws.xml fail, " + e.Message, false);
            }
        }
        #endregion

        #region "Function"
        /// <summary>
        /// copy button pictures to temp folder
        /// </summary>
        private void CopyPic_Task()
        {
            // For each entry with an image path, copies the image's skin folder into tempPicPath
            // and points tmp_btnNor at the copy. Example: ...\<marker>\tool\skin2\b.png gives
            // folder_name tool, copies ...\<marker>\tool\skin2 to tempPicPath\tool\skin2 and sets
            // tmp_btnNor to tempPicPath\tool\skin2\b.png.
            for (int i = 0; i < App.lstApInfo.Count; i++)
            {
                ApInfo tmp_ai = App.lstApInfo[i];
                string srcPath = null;
                string srcPath2 = "";
                string destPath = tempPicPath + "\\";
                int nIndex1 = -1;
                int nIndex2 = -1;
                int nIndex3 = -1;

                if (!String.IsNullOrEmpty(tmp_ai.btnNor))
                {
                    srcPath = tmp_ai.btnNor.ToLower();

                    nIndex1 = srcPath.IndexOf("norrano");
                    if (nIndex1 != -1)
                    {
                        // Skips the seven marker characters and the backslash after them, landing
                        // on the tool folder name.
                        nIndex1 = nIndex1 + 8; // "norrano\"
                        nIndex2 = srcPath.IndexOf('\\', nIndex1);
                        if (nIndex2 != -1)
                        {
                            string folder_name = srcPath.Substring(nIndex1, nIndex2 - nIndex1);
                            nIndex3 = srcPath.IndexOf('\\', nIndex2 + 1);
                            // Another backslash must follow, so the image has to sit at least one
                            // folder below the tool folder.
                            if (nIndex3 != -1)
                            {
                                // Keeps the backslash after the tool folder plus five more
                                // characters, the length of skin2, matching the skin2 folder used
                                // for the destination.
                                srcPath2 = srcPath.Substring(0, nIndex2 + 6);
                                destPath = destPath + folder_name + "\\skin2";

                                try
                                {
                                    App.expFunc.DirectoryCopy(srcPath2, destPath, true);
                                }
                                catch (Exception ex)
                                {
                                    App.eLog.wrLog("[ex227]: Copy picture fail, " + ex.Message, false);
                                    // A failed copy is logged and then ends the process with exit
                                    // code 1.
                                    Environment.Exit(1);
                                }

                                // nIndex1 - 1 is the backslash before the tool folder, so the rest
                                // of the path is appended to tempPicPath.
                                string tmpStr = tempPicPath + srcPath.Substring(nIndex1 - 1);
                                tmp_ai.tmp_btnNor = tmpStr;
                                // The updated entry is stored back into the shared list.
                                App.lstApInfo[i] = tmp_ai;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Config notify data task
        /// </summary>
        private void ConfigProcNDataTask()
        {
            // Polls App.bGetData once a second for at most five seconds, then sorts whatever
            // App.lstNotifyData holds into the two level lists.
            Task_procNotifyData = new Task(() =>
            {
                //wait for get data
                for (int i = 5; (App.bGetData == false) && (i > 0); i--)
                {
                    Thread.Sleep(1000);
                }
                SortingNotifyData();
            });


            // Runs after the sort on a pool thread. Level 2 disabling is sent to the UI thread,
            // while the level 1 downloads run here with t6 stopped, so the tool grids aren't
            // rebuilt while buttons are being marked.
            Task_procNotifyData.ContinueWith((task) =>
            {
                this.Dispatcher.Invoke(new Action(() => { this.ApplyLv2ToUI(); }));
                //stop refresh buttons
                t6.Stop();
                this.ApplyLv1ToUI();
                //restart  refresh buttons
                t6.Start();
            });
        }

        private bool ChkProcessIsRunning(string _path, string name)
        {
            bool bisRunning = false;

            Process[] running_process = System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(name));
            string fName = _path + name;

            foreach (Process p in running_process)
            {
                // MainModule can throw for processes this one may not inspect; the exception
                // reaches ApplyLv1ToUI's per-package catch, which skips that package.
                string runningPath = p.MainModule.FileName.ToLower();
                string wantedPath = fName.ToLower();
                if (runningPath == wantedPath)
                {
                    bisRunning = true;
                    break;
                }
            }

            return bisRunning;
        }

        private void ApplyLv1ToUI()
        {
            // Level 1 flow: download fList.xml, map each level 1 ap_num to its server folder, then
            // for each one download ver2.ini and the package it names, check the size and run it.
            // It runs on a worker thread because every download blocks on dl_arEvent2.
            List<UAPInfo> lstLv1UAP = new List<UAPInfo>();
            int nMatchCount = 0;

            //check network
            if (App.CheckInternetConnection() == false)
                return;
            //wait for token
            App.eLog.wrLog("[msg_278]: Waiting for fListXml.xml token", false);
            // App.bfListXml_InUse acts as a token for fList.xml: this polls once a second until no
            // one holds it, then takes it. Every way out after this point releases it.
            while (App.bfListXml_InUse == true)
            {
                Thread.Sleep(1000);
            }
            App.bfListXml_InUse = true;

            //delete file if exist
            if (File.Exists(App.XmlApList))
            {
                // The old file is removed so the existence check below reflects only this
                // download; a failed delete is logged and the flow goes on.
                try
                {
                    File.Delete(App.XmlApList);
                }
                catch (Exception ex)
                {
                    App.eLog.wrLog("[ex683]: Delete fList.xml fail, " + ex.Message, false);
                }
            }

            //download fList.xml
            if (this.bInitDLoad == false)
            {
                // No downloader: release the token and stop.
                App.bfListXml_InUse = false;
                return;
            }

            // An empty folder argument fetches the list from the server root into App.tempFolder;
            // WaitOne then blocks until the completion callback fires.
            this.http_obj2.DL_File("", "fList.xml", App.tempFolder);
            this.dl_arEvent2.WaitOne();

            //skip upd when fList.xml is not exist
            if (File.Exists(App.XmlApList) == false)
            {
                App.eLog.wrLog("Miss fList.xml, skip force update", false);
                App.bfListXml_InUse = false;
                return;
            }

            //copy fList.xml
            try
            {
                try
                {
                    // The token only covers the shared file, so it is released as soon as the
                    // private copy exists, even if copying throws.
                    File.Copy(App.XmlApList, this.fListXml_copy1, true);
                }
                finally
                {
                    App.bfListXml_InUse = false;
                }
                App.eLog.wrLog("[msg_279]: Release fListXml.xml token", false);

                XmlDocument doc = new XmlDocument();
                doc.Load(this.fListXml_copy1);

                // Each folder node supplies a server folder name and an ap_num; nodes whose ap_num
                // App.StrToInt maps to -1 are skipped.
                XmlNodeList nodeList = doc.SelectNodes("xml_data/folder_list/folder");
                foreach (XmlNode node in nodeList)
                {
                    string tag_name = node.Attributes["name"].Value;
                    string ap_num_str = node.Attributes["ap_num"].Value;//string only has int value
                    int ap_num = App.StrToInt(ap_num_str);
                    if (ap_num == -1)
                        continue;

                    //add ApInfo to list
                    foreach (int tmp_ap_num in App.lstLv1App)
                    {
                        // Each level 1 ap_num that matches this node adds one UAPInfo with the
                        // node's folder name. Scanning stops once the match count reaches the
                        // number of level 1 entries.
                        if (tmp_ap_num == ap_num)
                        {
                            ++nMatchCount;

                            //add ApInfo to list
                            UAPInfo tmp_uap = new UAPInfo(ap_num, tag_name, "", 0);
                            lstLv1UAP.Add(tmp_uap);
                        }
                    }

                    //all matched
                    if (nMatchCount == App.lstLv1App.Count)
                        break;

                }
            }
            catch (Exception ex)
            {
                // A parse failure keeps the matches found so far, and they are still processed
                // below.
                App.eLog.wrLog("[ex421]: Read fList.xml date fail,  " + ex.Message, false);
            }

            for (int i = 0; i < lstLv1UAP.Count; i++)
            {
                UAPInfo tmp_uap = lstLv1UAP[i];
                try
                {
                    // Each package's work folder is App.tempFolder plus the server folder name.
                    string WorkPath = App.tempFolder + tmp_uap.Folder + "\\";
                    string fName = "";
                    string Zip7Path = WorkPath;

                    //download ver2.ini
                    http_obj2.DL_File(tmp_uap.Folder, "ver2.ini", WorkPath);
                    // After ver2.ini arrives, ReadIni needs both Ver and a numeric Size; otherwise
                    // this package is skipped.
                    this.dl_arEvent2.WaitOne();

                    //congigure Updpack name
                    if (ReadIni(App.tempFolder, tmp_uap.Folder, ref tmp_uap.Build, ref tmp_uap.fSize) == false)
                        continue;

                    // The package file name is built from the build string by App.InsertBuildStr.
                    fName = App.InsertBuildStr(tmp_uap.Build);
                    Zip7Path = Zip7Path + fName;

                    // If a package at this exact path is already running, it is neither downloaded
                    // nor run again.
                    if (ChkProcessIsRunning(WorkPath, fName))
                    {
                        continue;
                    }

                    //download UpdPack
                    http_obj2.DL_File(tmp_uap.Folder, fName, WorkPath);
                    this.dl_arEvent2.WaitOne();    //wait for download finished

                    //verify file_size
                    if (File.Exists(Zip7Path) == false)
                        continue;

                    long lSize = new FileInfo(Zip7Path).Length;
                    // The package runs only when its length equals the Size read from ver2.ini.
                    if (lSize != tmp_uap.fSize)
                        continue;

                    //execute
                    FUParam fp = new FUParam(true, tmp_uap.uApNum, "Update now.");
                    // The button is marked through SetApBtnState before the launch with the text
                    // Update now., and again afterwards with the build string.
                    SetApBtnState(fp);
                    if (App.LaunchApp(Zip7Path, "", true) != 0)
                    {
                        App.eLog.wrLog("[msg211]: Launch UpdPack.exe for " + tmp_uap.Folder + " fail.", false);
                    }
                    fp = new FUParam(false, tmp_uap.uApNum, tmp_uap.Build);
                    SetApBtnState(fp);

                }
                catch (Exception ex)
                {
                    App.eLog.wrLog("[ex259]: Force update task fail,  " + ex.Message, false);
                }
            }//第 i 個UAPInfo

        }//Lv1

        private void ApplyLv2ToUI()
        {
            // For each level 2 ap_num, the first matching button on page 1, or else on page 2,
            // gets a tooltip and is disabled. Grid children are cast to AppBtn, and this must run
            // on the UI thread.
            foreach (int ap_num in App.lstLv2App)
            {
                bool bOneMatch = false;

                for (int i1 = 0; i1 < this.gapp_grid_1.Children.Count; i1++)
                {
                    AppBtn ab = (AppBtn)(gapp_grid_1.Children[i1]);
                    if (ab.ApNum == ap_num)
                    {
                        ab.ToolTipText = "APP need to update for use.";
                        ab.bDisable = true;

                        gapp_grid_1.Children[i1] = ab;
                        bOneMatch = true;
                        break;
                    }
                }

                if (bOneMatch == false && gapp_page_count > 1)
                {
                    for (int i2 = 0; i2 < this.gapp_grid_2.Children.Count; i2++)
                    {
                        AppBtn ab = (AppBtn)(gapp_grid_2.Children[i2]);
                        if (ab.ApNum == ap_num)
                        {
                            ab.ToolTipText = "APP need to update for use.";
                            ab.bDisable = true;

                            gapp_grid_2.Children[i2] = ab;
                            bOneMatch = true;
                            break;
                        }
                    }
                }
            }//read next ap.

        }//Lv2

        /// <summary>
        /// read notification data from xml
        /// </summary>
        private void GetNotifyData2()
        {
            // Without the downloaded file, the previous notification list is kept.
            if (!File.Exists(App.specialXml))
                return;
            XmlDocument doc = new XmlDocument();
            try
            {
                // The list is cleared only once the file is known to exist, then rebuilt from the
                // contents/cases/items nodes.
                if (App.lstNotifyData.Count != 0)
                {
                    App.lstNotifyData.Clear();
                }
                doc.Load(App.specialXml);
                XmlNodeList root = doc.SelectNodes("contents/cases/items");
                foreach (XmlNode node in root)
                {
                    string level = node.Attributes["level"].Value;
                    string ap_num = node.Attributes["ap_num"].Value;
                    string ap_name = node.Attributes["ap_name"].Value;
                    // The model attribute is split on commas. An empty attribute yields one empty
                    // string, which InModelList treats as matching every model.
                    List<string> lstModel = node.Attributes["model"].Value.Split(new char[] { ',' }).ToList();
                    String ver_start = node.Attributes["ver_start"].Value;
                    String ver_end = node.Attributes["ver_end"].Value;
                    String msg_idx = node.Attributes["msg_idx"].Value;

                    int iLevel = App.StrToInt(level);
                    int iApNum = App.StrToInt(ap_num);
                    // Entries whose level or ap_num App.StrToInt maps to -1 are dropped. A missing
                    // attribute throws and ends the read, keeping the entries added before it.
                    if (iLevel != -1 && iApNum != -1)
                    {
                        App.lstNotifyData.Add(new NotifyData(iLevel, iApNum, ap_name, lstModel, ver_start, ver_end, msg_idx));
                    }

                }
            }
            catch (Exception e)
            {
                App.eLog.wrLog("[ex347]: Read IXTELIOSpecial.xml fail, " + e.Message, false);
            }

        }

        /// <summary>
        /// Set button state Use Invoke
        /// </summary>
        /// <param name="p"></param>
        private void SetApBtnState(FUParam p)
        {
            // Calls SetBtnState directly on the UI thread; from any other thread it is marshalled
            // there with a blocking Dispatcher.Invoke.
            if (this.Dispatcher.CheckAccess()) //True: 不需用invoke
            {
                SetBtnState(p);
                return;
            }

            Delg_SetApBtnState UseOnly_SetEleFromThread = new Delg_SetApBtnState(this.SetBtnState);
            this.Dispatcher.Invoke(UseOnly_SetEleFromThread, p);
        }

        #region "SetApBtnState"
        private delegate void Delg_SetApBtnState(FUParam fp);
        private void SetBtnState(FUParam p)
        {
            // Same search as ApplyLv2ToUI: page 1 first, page 2 only when it exists, stopping at
            // the first button with a matching ApNum.
            bool bOneMatch = false;
            for (int i1 = 0; i1 < this.gapp_grid_1.Children.Count; i1++)
            {
                AppBtn ab = (AppBtn)(gapp_grid_1.Children[i1]);
                if (ab.ApNum == p.iApNum)
                {
                    ab.ToolTipText = p.sTip;
                    ab.bDisable = p.bDisBtn;
                    gapp_grid_1.Children[i1] = ab;
                    bOneMatch = true;
                    break;
                }
            }

            if (bOneMatch == false && gapp_page_count > 1)
            {
                for (int i2 = 0; i2 < this.gapp_grid_2.Children.Count; i2++)
                {
                    AppBtn ab = (AppBtn)(gapp_grid_2.Children[i2]);
                    if (ab.ApNum == p.iApNum)
                    {
                        ab.ToolTipText = p.sTip;
                        ab.bDisable = p.bDisBtn;

                        gapp_grid_2.Children[i2] = ab;
                        bOneMatch = true;
                        break;
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// Use ModelName to determine whether to notify
        /// </summary>
        /// <param name="nfData"></param>
        /// <param name="model_name"></param>
        /// <returns></returns>
        private bool InModelList(NotifyData nfData, string model_name)
        {
            bool bInModel = false;

            // Comparison ignores case, so the model list a,B matches the model name b.
            if ((nfData.ModelList.Count == 1) && (nfData.ModelList[0] == ""))
            {
                bInModel = true;
            }
            else
            {
                foreach (string _name in nfData.ModelList)
                {
                    if (_name.ToLower() == model_name.ToLower())
                    {
                        bInModel = true;
                        break;
                    }
                }
            }
            return bInModel;
        }

        /// <summary>
        /// Use lv1 and lv2 list to stored ap_num
        /// </summary>
        private void SortingNotifyData()
        {
            // Iterates a snapshot copy rather than App.lstApInfo itself, which the t6 refresh
            // clears and refills from another thread.
            List<ApInfo> tmp_lstApInfo = App.lstApInfo.ToList();

            // Both level lists are rebuilt from scratch, so they stay empty when no notification
            // data is loaded.
            App.lstLv1App.Clear();
            App.lstLv2App.Clear();

            if (App.lstNotifyData.Count == 0)//if No ap , means miss IXTELIOSpecial.xml
            {
                App.eLog.wrLog("App.lstNotifyData.Count == 0", false);
                return;
            }

            foreach (NotifyData nfData in App.lstNotifyData)
            {
                foreach (ApInfo apInfo in tmp_lstApInfo)
                {
                    // An entry applies when the ap_num matches, the model is listed and the
                    // installed version lies strictly inside the range. Levels 1 and 2 go to their
                    // lists and other levels are ignored. One ap_num can be added more than once
                    // when several entries match.
                    if (nfData.Ap_Num == apInfo.ap_num
                        && InModelList(nfData, App.modelName) == true
                        && CheckBuildDate(apInfo.version, nfData.ver_start, nfData.ver_end) == true)
                    {
                        switch (nfData.level)
                        {
                            case 1:
                                App.eLog.wrLog(
                                    string.Format("[msg_541]: lstLv1App.Add(), Name: {0}, ver: {1}, ver_end: {2}",
                                                apInfo.ap_name,
                                                apInfo.version,
                                                nfData.ver_end),
                                false);
                                App.lstLv1App.Add(nfData.Ap_Num);
                                break;
                            case 2:
                                App.lstLv2App.Add(nfData.Ap_Num);
                                break;
                        }
                    }
                }
            }
        }

        private void DL_UI_Completed_Callback2(HTTP_DL_LIB.DL_Status_str Dl_status)
        {
            // Status 1 is success and anything else counts as failure. Either way the event is
            // set, releasing the thread waiting after DL_File.
            if (Dl_status.DL_Status == 1)//0:fail, 1:Success
                this.bDLSuc2 = true;
            else
                this.bDLSuc2 = false;
            this.dl_arEvent2.Set();
        }

        private void DL_UI_Callback2(HTTP_DL_LIB.DL_Status_str Dl_status)
        {
        }

        private string GetApVersion(string Name)
        {
            // Returns the placeholder BXX.XXXX.X when the key or value is missing or reading
            // fails.
            string gmiVer = "BXX.XXXX.X";
            RegistryKey rk = Registry.LocalMachine;
            string strTmp = null;

            strTmp = "SOFTWARE\\Norrano\\AppCenter\\ApInfo\\" + Name;
            try
            {
                // rk is replaced by the opened subkey, so the finally closes that handle.
                rk = Registry.LocalMachine.OpenSubKey(strTmp);
                if (rk != null)
                {
                    gmiVer = (string)rk.GetValue("Version", "BXX.XXXX.X");
                }
            }
            catch (Exception ex)
            {
                App.eLog.wrLog("[ex541]: Get APP Version fail,  " + ex.Message, false);
            }
            finally
            {
                if (rk != null)
                {
                    rk.Close();
                    rk = null;
                }
            }

            return gmiVer;
        }

        //return date value for compare to date
        //string like "Bxx.1037.2"
        private bool CheckBuildDate(string installedVer, string verStart, string verEnd)
        {
            // Both bounds are exclusive: the installed version must be later than verStart (by
            // date, then by minor number on the same date) and earlier than verEnd. Example: on
            // verEnd's date, installed minor 2 against end minor 3 passes, while equal minors
            // fail.
            bool bInRange = false;
            BuildDate installedDate = new BuildDate();
            BuildDate startDate = new BuildDate();
            BuildDate endDate = new BuildDate();
            bool bChkStart = false;
            bool bChkEnd = false;
            int ret = 0;

            //check value validation
            if (InvaildString(installedVer) == true)
            {
                // An empty or whitespace installed version or verEnd, or one that doesn't parse,
                // gives false.
                return false;
            }
            if (InvaildString(verEnd) == true)
            {
                return false;
            }

            //cheking is start
            installedDate.BDate = GetBuildDate(installedVer, ref installedDate.Minor);
            if (installedDate.BDate.Equals(DateTime.MinValue))
            {
                return false;
            }

            // An empty verStart removes the lower bound.
            if (verStart != null && verStart != "")
            {
                startDate.BDate = GetBuildDate(verStart, ref startDate.Minor);
                if (startDate.BDate.Equals(DateTime.MinValue))
                {
                    return false;
                }
                ret = DateTime.Compare(installedDate.BDate, startDate.BDate);
                if (ret > 0)
                {
                    bChkStart = true;
                }
                else if (ret == 0)
                {
                    if (installedDate.Minor > startDate.Minor)
                    {
                        bChkStart = true;
                    }
                }

            }
            else//when verStart == null
            {
                bChkStart = true;
            }

            //checking is end
            endDate.BDate = GetBuildDate(verEnd, ref endDate.Minor);
            if (endDate.BDate.Equals(DateTime.MinValue))
            {
                return false;
            }
            ret = DateTime.Compare(installedDate.BDate, endDate.BDate);
            if (ret < 0)
            {
                bChkEnd = true;
            }
            else if (ret == 0)
            {
                if (installedDate.Minor < endDate.Minor)
                {
                    bChkEnd = true;
                }
            }

            if ((bChkStart == true) && (bChkEnd == true))
            {
                bInRange = true;
            }

            return bInRange;
        }

        private bool InvaildString(string str)
        {
            // True for null, empty or all-whitespace text.
            if (String.IsNullOrEmpty(str) || String.IsNullOrWhiteSpace(str))
            {
                return true;
            }
            return false;
        }

        private DateTime GetBuildDate(string strDate, ref int minor)
        {
            string datePart;
            int y = 0;
            int m = 0;
            int d = 0;
            DateTime dt = new DateTime();

            try
            {
                // Fixed positions in a string shaped like Byy.mmdd.n: characters 1-2 are the year
                // added to 2000, 4-5 the month, 6-7 the day, and everything from index 9 is the
                // minor number written to the ref parameter.
                datePart = strDate.Substring(1, 2);
                y = Int32.Parse(datePart);
                y = y + 2000;
                datePart = strDate.Substring(4, 2);
                m = Int32.Parse(datePart);
                datePart = strDate.Substring(6, 2);
                d = Int32.Parse(datePart);
                datePart = strDate.Substring(9);
                minor = Int32.Parse(datePart);
                dt = new DateTime(y, m, d);
            }
            catch (Exception e)
            {
                // Any parse or range failure returns DateTime.MinValue, which callers treat as
                // invalid; minor may already have been set by then.
                dt = System.DateTime.MinValue;
                App.eLog.wrLog("[ex235]: " + e.Message, false);
            }

            return dt;
        }

        private bool ReadIni(string path, string folder, ref string build, ref long f_size)
        {
            bool flag = true;
            const int INI_SIZE = 256;
            string filePath = path + folder + "\\ver2.ini";

            StringBuilder sb = new StringBuilder(INI_SIZE);
            // Reads Ver from section Info; the default unknown marks it as missing.
            WinAPI.GetPrivateProfileString("Info", "Ver", "unknown", sb, INI_SIZE, filePath);
            build = sb.ToString();
            if (build == "unknown")
                return false;

            // Size must parse as a 64-bit integer. The same buffer is reused, and values longer
            // than its 256 characters are cut by the API.
            WinAPI.GetPrivateProfileString("Info", "Size", "0", sb, INI_SIZE, filePath);
            string tmp = sb.ToString();
            bool ret = Int64.TryParse(tmp, out f_size);
            if (ret == false)
                return false;

            return flag;
        }

        private int AddBtnToPanel(int apidx, ref Grid _grid)
        {
            // Fills up to 24 slots, six per row. Once the list is used up, each row's inner loop
            // breaks at once, so the method then returns the list count.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (apidx > App.lstApInfo.Count - 1)
                    {
                        break;
                    }
                    ApInfo ap = App.lstApInfo[apidx];

                    // Entries without an image or marked hidden don't use a slot: the index moves
                    // on and --j cancels the loop's ++j, so the same cell is tried with the next
                    // entry. Entries A, hidden B and C fill columns 0 and 1 with A and C.
                    if ((String.IsNullOrEmpty(ap.btnNor) == true) || (ap.bHide == true))
                    {
                        apidx++;
                        --j;
                        continue;
                    }

                    // apidx, the entry's position in App.lstApInfo, becomes the button's ap_index,
                    // which apbtn_MouseEnter copies into uninst_num; it stays valid only until the
                    // list changes.
                    AppBtn ab = new AppBtn(apidx, ap.ap_name, ap.ap_num, ap.version,
                                          ap.exe_path, ap.tmp_btnNor, ap.tmp_btnOn, ap.resideAp);

                    ab.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    ab.MouseEnter += new MouseEventHandler(apbtn_MouseEnter);
                    ab.MouseLeave += new MouseEventHandler(apbtn_MouseLeave);
                    ab.MouseLeftButtonDown += new MouseButtonEventHandler(apbtn_MouseLButtonDown);
                    ab.MouseLeftButtonUp += new MouseButtonEventHandler(apbtn_MouseLButtonUp);
                    ab.ToolTipText = ap.ap_name + " " + ap.version;
                    // Only entries with an uninstall command get the shared menu.
                    if ((ap.uninstall != null) && (ab.ContextMenu == null))
                        ab.ContextMenu = cm; //AppBtn屬性

                    Grid.SetRow(ab, i);
                    Grid.SetColumn(ab, j);
                    _grid.Children.Add(ab);
                    apidx++;
                }
            }
            return apidx;
        }

        /// <summary>
        /// Add windows setting buttons to panel
        /// </summary>
        /// <param name="wsidx"></param>
        /// <param name="_grid"></param>
        /// <returns></returns>
        private int AddWSetBtnToPanel(int wsidx, ref Grid _grid)
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    // Returns the next unused index as soon as the list runs out, so the caller
                    // can continue on page 2 from there.
                    if (wsidx >= lstWSetData.Count)
                    {
                        return wsidx;
                    }
                    WSetting ws = lstWSetData[wsidx];
                    WSetBtn wb = new WSetBtn(ws.Name, ws.Langid, ws.Png, ws.Cmd, ws.Use_rundll);
                    wb.MouseEnter += new MouseEventHandler(wsbtn_MouseEnter);
                    wb.MouseLeave += new MouseEventHandler(wsbtn_MouseLeave);
                    wb.MouseLeftButtonDown += new MouseButtonEventHandler(wsbtn_MouseLButtonDown);
                    wb.MouseLeftButtonUp += new MouseButtonEventHandler(wsbtn_MouseLButtonUp);

                    Grid.SetRow(wb, i);
                    Grid.SetColumn(wb, j);
                    _grid.Children.Add(wb);
                    wsidx++;
                }
            }
            return wsidx;
        }

        /// <summary>
        /// set grid(6*4)
        /// </summary>
        private void InitGrid(ref Grid _grid)
        {
            // Adds six columns and four rows with default star sizing, so the cells share the
            // space equally. Calling it again on the same grid would add another full set.
            _grid.ShowGridLines = false;
            ColumnDefinition c1 = new ColumnDefinition();
            ColumnDefinition c2 = new ColumnDefinition();
            ColumnDefinition c3 = new ColumnDefinition();
            ColumnDefinition c4 = new ColumnDefinition();
            ColumnDefinition c5 = new ColumnDefinition();
            ColumnDefinition c6 = new ColumnDefinition();
            _grid.ColumnDefinitions.Add(c1);
            _grid.ColumnDefinitions.Add(c2);
            _grid.ColumnDefinitions.Add(c3);
            _grid.ColumnDefinitions.Add(c4);
            _grid.ColumnDefinitions.Add(c5);
            _grid.ColumnDefinitions.Add(c6);

            RowDefinition R1 = new RowDefinition();
            RowDefinition R2 = new RowDefinition();
            RowDefinition R3 = new RowDefinition();
            RowDefinition R4 = new RowDefinition();
            _grid.RowDefinitions.Add(R1);
            _grid.RowDefinitions.Add(R2);
            _grid.RowDefinitions.Add(R3);
            _grid.RowDefinitions.Add(R4);

            _grid.Margin = new Thickness(55, 22, 55, 40);
        }

        /// <summary>
        /// 將ap btn貼圖中的btncolor改成config設定的數字
        /// </summary>
        /// <param name="scolor">selected color</param>
        /// <param name="path">原始路徑</param>
        /// <returns>顏色後的路徑</returns>
        private string SelectBtnColor(Int32 scolor, string path)
        {
            int nMatchPos = -1;
            string fromColor = "";

            // Works on a lowercased copy and returns null when there is no color marker. The six
            // characters starting at the marker, e.g. color0, are replaced everywhere by color
            // plus scolor: btn_color0.png with scolor 3 becomes btn_color3.png. Only a single
            // digit is read.
            path = path.ToLower();
            nMatchPos = path.IndexOf("color");
            if (nMatchPos == -1)
            {
                return null;
            }
            fromColor = path.Substring(nMatchPos, 6);
            if (path.Substring(nMatchPos + 6, 1) != scolor.ToString())
            {
                path = path.Replace(fromColor, "color" + scolor.ToString());
            }

            return path;
        }

        /// <summary>
        /// check config input img path is exist
        /// </summary>
        /// <param name="picPath"></param>
        /// <returns></returns>
        private bool ChkPicExist(string picPath)
        {
            int nMatchPos = -1;
            int createNum;
            string fromColor = null;
            // Chipset type 2 needs four color variants; any other type needs three.
            createNum = App.chipsetType == "2" ? 4 : 3;
            picPath = picPath.ToLower();
            nMatchPos = picPath.IndexOf("color");
            if (nMatchPos == -1)
            {
                if (bOnce == true)
                    App.eLog.wrLog("Invaild path: " + picPath, false);
                return false;
            }
            // Each pass rewrites the current colorN to color plus i and checks that file exists.
            // For b_color2.png with three variants, b_color0.png, b_color1.png and b_color2.png
            // must all exist.
            for (int i = 0; i < createNum; i++)
            {
                fromColor = picPath.Substring(nMatchPos, 6);
                picPath = picPath.Replace(fromColor, "color" + i.ToString());
                if (File.Exists(picPath) == false)
                {
                    if (bOnce == true)
                        App.eLog.wrLog("miss " + picPath, false);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// check 貼圖名稱之解析度e.g.sz1是否存在
        /// </summary>
        /// <param name="path">原始圖檔路徑</param>
        /// <returns>有sz的解析度路徑</returns>
        private string ChkNorBtnExist(string path)
        {
            int nMatchPos = -1;
            string fromSzx = "";

            // Finds the first sz marker and, when its digit differs, replaces the three characters
            // with sz plus App.resolution: b_sz0.png with resolution 1 becomes b_sz1.png. No
            // marker returns null.
            path = path.ToLower();
            nMatchPos = path.IndexOf("sz");
            if (nMatchPos == -1)
            {
                return null;
            }

            fromSzx = path.Substring(nMatchPos, 3);
            if (path.Substring(nMatchPos + 2, 1) != App.resolution.ToString())
            {
                // from generic to resolution-like
                // ex. sz1
                path = path.Replace(fromSzx, "sz" + App.resolution.ToString());
            }

            return path;
        }

        private Canvas GetVectCanvas2(string xkeyName)
        {
            // TryFindResource returns null for an unknown key, and the cast then gives null.
            System.Windows.Application curApp = System.Windows.Application.Current;
            return (Canvas)curApp.TryFindResource(xkeyName);
        }

        /// <summary>
        /// 取得修正後的貼圖路徑
        /// </summary>
        /// <param name="srcPic"></param>
        /// <returns></returns>
        private string GetTmpPicPath(string srcPic)
        {
            string destPicPath = "";
            int idx = -1;
            // Null or empty input returns an empty string, and so does a path without the marker.
            if (srcPic == "" || srcPic == null)
            {
                return destPicPath;
            }

            idx = srcPic.ToLower().IndexOf("norrano");
            if (idx != -1)
            {
                // Skipping the seven marker characters keeps the following backslash, so
                // ...\<marker>\tool\skin2\b.png maps to tempPicPath\tool\skin2\b.png, the same
                // place CopyPic_Task copies to.
                destPicPath = srcPic.Substring(idx + 7); // from the "\" after "norrano"
                destPicPath = destPicPath.Insert(0, this.tempPicPath);
            }

            return destPicPath;
        }

        /// <summary>
        /// Send window(this application) to bottom
        /// </summary>
        private void SendWpfWindowBack()
        {
            // Moves this window to the bottom of the Z-order without moving or resizing it; does
            // nothing while App.this_wnd is unset.
            if (App.this_wnd != IntPtr.Zero)
                App.SetWindowPos(App.this_wnd, HWND_BOTTOM, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
        }

        /// <summary>
        /// 頁面切換時，讓前個頁面狀態復原
        /// </summary>
        private void unselected_before_page()
        {
            // Deselects the tab named by curAppPage and hides its grid; switch_to_page calls this
            // before showing the new page.
            switch (curAppPage)
            {
                case "GApp_Tab":
                    GApp_Tab.bIsSelected = false;
                    GApp_grid.Visibility = Visibility.Hidden;
                    break;
                case "WSet_Tab":
                    WSet_Tab.bIsSelected = false;
                    WSetting_grid.Visibility = Visibility.Hidden;
                    break;
                case "Third_Tab":
                    Third_Tab.bIsSelected = false;
                    Third_grid.Visibility = Visibility.Hidden;
                    break;
            }
        }

        private void switch_to_page(string newPage)
        {
            unselected_before_page();
            switch (newPage)
            {
                case "GApp_Tab":
                    bGApp_Tab_pressed = false;
                    GApp_Tab.bIsSelected = true;
                    GApp_grid.Visibility = Visibility.Visible;
                    break;
                case "WSet_Tab":
                    bWSet_Tab_pressed = false;
                    WSet_Tab.bIsSelected = true;
                    WSetting_grid.Visibility = Visibility.Visible;
                    break;
                case "Third_Tab":
                    bThird_Tab_pressed = false;
                    Third_Tab.bIsSelected = true;
                    Third_grid.Visibility = Visibility.Visible;
                    break;
            }
            // curAppPage is updated last, so unselected_before_page still saw the old tab.
            curAppPage = newPage;
        }

        /// <summary>
        /// copy img to temp
        /// </summary>
        /// <param name="_ai"></param>
        private void CopyPicToTmp(ref ApInfo _ai)
        {
            string srcPath = "";
            string srcPath2 = "";
            string destPath = this.tempPicPath + "\\";
            int nIndex1 = -1;
            int nIndex2 = -1;
            int nIndex3 = -1;

            // Same path rules as CopyPic_Task, applied to one entry passed by ref. A missing
            // marker or backslash leaves tmp_btnNor unchanged, and a failed copy is only logged.
            if (String.IsNullOrEmpty(_ai.btnNor))
                return;

            srcPath = _ai.btnNor.ToLower();
            nIndex1 = srcPath.IndexOf("norrano");
            if (nIndex1 == -1)
                return;

            nIndex1 = nIndex1 + 8; // "norrano\"
            nIndex2 = srcPath.IndexOf('\\', nIndex1);
            if (nIndex2 == -1)
                return;

            string folder_name = srcPath.Substring(nIndex1, nIndex2 - nIndex1);

            nIndex3 = srcPath.IndexOf('\\', nIndex2 + 1);
            if (nIndex3 == -1)
                return;

            srcPath2 = srcPath.Substring(0, nIndex2 + 6);
            destPath = destPath + folder_name + "\\skin2";

            try
            {
                App.expFunc.DirectoryCopy(srcPath2, destPath, true);
                string tmpStr = this.tempPicPath + srcPath.Substring(nIndex1 - 1);
                _ai.tmp_btnNor = tmpStr;
            }
            catch (Exception e)
            {
                App.eLog.wrLog("[ex228]: CopyPicToTmp() exception, " + e.Message, false);
            }
        }

        /// <summary>
        /// download special.xml from server and check version
        /// </summary>
        private void ChkNotify_Thread()
        {
            // Runs on a thread started by t8; without an internet connection it does nothing.
            if (App.CheckInternetConnection() == false)
                return;
            App.eLog.wrLog("[msg_211]: ChkNotify_Thread() is called.", false);


            // The download starts on a separate task while this thread waits on dl_arEvent2 for
            // the completion callback.
            Task.Factory.StartNew(() =>
            {
                if (bInitDLoad != true) return;
                http_obj2.DL_File("", "IXTELIOSpecial.xml", App.tempFolder);
            });
            this.dl_arEvent2.WaitOne();


            // Goes on only when the notification file exists. It then reloads and sorts the data
            // and applies both levels as the startup continuation does, with t6 paused meanwhile.
            if (!File.Exists(App.specialXml))
            {
                return;
            }
            //Notify process
            GetNotifyData2();
            SortingNotifyData();

            t6.Stop();
            this.Dispatcher.Invoke(new Action(() => { this.ApplyLv2ToUI(); }));
            this.ApplyLv1ToUI();
            t6.Start();
        }

        private void uninst_task()
        {
            string uninst_path = null;
            string parameter = null;
            int idx = -1;
            int idx2 = -1;

            uninst_path = unInstApInfo.uninstall;
            idx = uninst_path.IndexOf("/M");
            if (idx != -1)
            {
                parameter = uninst_path.Substring(idx);
                parameter += " /X";
                uninst_path = uninst_path.Substring(0, idx - 1);
            }
            else
            {
                // Otherwise, from -runfromtemp on, the arguments start at the next dash:
                // -runfromtemp -q leaves -q, and with no further dash all of -runfromtemp is
                // passed.
                idx = uninst_path.IndexOf("-runfromtemp");
                if (idx != -1)
                {
                    parameter = uninst_path.Substring(idx);
                    uninst_path = uninst_path.Substring(0, idx - 1);
                    idx2 = parameter.IndexOf('-', 1);
                    if (idx2 != -1)
                    {
                        parameter = parameter.Substring(idx2);
                    }
                }
            }
            // A command matching neither form is refused with a message box. t6 restarts and the
            // uninstall flag clears on both ways out.
            if (parameter == null)
            {
                System.Windows.MessageBox.Show("Invaild uninstall command", "ApCent.exe", MessageBoxButton.OK, MessageBoxImage.Error);
                t6.Start();
                this.bUninstalling = false;
                return;
            }

            // A non-zero return from App.LaunchApp is logged as a failure.
            if (App.LaunchApp(uninst_path, parameter, true) != 0) //UI
            {
                App.eLog.wrLog("Uninstall fail: " + uninst_path, false);
            }

            t6.Start();
            this.bUninstalling = false;
        }

        private delegate void Delg_UpdApBtn(Int32 iBtn);
        private void delg_UpdApBtn(int iBtn)
        {
            // 0 means nothing changed. Otherwise both pages are emptied and refilled from
            // App.lstApInfo without adding grid definitions again.
            if (iBtn == 0) return;
            this.gapp_grid_1.Children.Clear();
            if (gapp_page_count > 1)
                this.gapp_grid_2.Children.Clear();
            this.BuildGAppGrid(false);
        }
        /// <summary>
        /// 更新app center button
        /// </summary>
        private void UpdApBtn()
        {
            // Runs on a thread started by t6: re-reads the registry into a fresh list and compares
            // it with App.lstApInfo by ap_num in both directions. It then replaces App.lstApInfo
            // and asks the UI thread to rebuild only when something was removed or added.
            Delg_UpdApBtn ut_Btn;
            List<ApInfo> tmpLstApInfo = new List<ApInfo>();
            List<ApInfo> localLstApInfo_old = new List<ApInfo>();
            List<ApInfo> localLstApInfo_new = new List<ApInfo>();
            List<int> lstRemove = new List<int>();
            List<int> lstAdd = new List<int>();
            bool bFind;
            int refreshBtn = 0;

            //重新取得目前系統上的ap_btn
            this.ReadRegData(Registry.LocalMachine, ref tmpLstApInfo);

            //localLst has old App
            localLstApInfo_old.AddRange(App.lstApInfo);

            //check remove frow list
            for (int i = 0; i < localLstApInfo_old.Count; i++)
            {
                ApInfo old_ap = localLstApInfo_old[i];
                bFind = false;
                foreach (ApInfo load_ap in tmpLstApInfo)
                {
                    if (old_ap.ap_num == load_ap.ap_num)
                    {
                        bFind = true;
                        break;
                    }
                }
                // Removals are only logged and counted here; the whole list is replaced below.
                if (bFind == false)
                {
                    App.eLog.wrLog("Remove app btn: " + old_ap.ap_name, false);
                    lstRemove.Add(i);
                }
            }

            //check add to list
            for (int j = 0; j < tmpLstApInfo.Count; j++)
            {
                ApInfo new_ap = tmpLstApInfo[j];
                bFind = false;
                foreach (ApInfo old_ap in localLstApInfo_old)
                {
                    if (new_ap.ap_num == old_ap.ap_num)
                    {
                        bFind = true;
                        break;
                    }
                }
                if (bFind == false)
                {
                    lstAdd.Add(j);
                    CopyPicToTmp(ref new_ap);
                    App.eLog.wrLog("Add new app btn : " + new_ap.ap_name, false);
                }
            }

            //已有changed---需要改UI
            if ((lstRemove.Count != 0) || (lstAdd.Count != 0))
            {
                refreshBtn = 1;
            }

            //then update UI
            App.lstApInfo.Clear();
            // The shared list is replaced even when nothing changed. Dispatcher.Invoke blocks this
            // thread until the UI side has handled the refresh flag.
            App.lstApInfo.AddRange(tmpLstApInfo);
            ut_Btn = new Delg_UpdApBtn(this.delg_UpdApBtn);
            this.Dispatcher.Invoke(ut_Btn, refreshBtn);
        }

        #endregion

        #region "ContextMenu Event"
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // A repeat menu click for the same tool is ignored until the next t6 tick resets
            // pre_uninst_item.
            if (this.uninst_item == this.pre_uninst_item)
                return;

            if (this.bUninstalling == true)
            {
                App.CusMsgBox("Another uninstall is processing, please wait a moment.", IconType.INFO, BtnType.BTN_OK);
                return;
            }

            // t6 is stopped before the entry is removed so a registry refresh doesn't bring the
            // button back while the uninstaller runs; uninst_task restarts it.
            this.pre_uninst_item = this.uninst_item;
            t6.Stop(); //stop refresh UI
            this.bUninstalling = true;

            // uninst_num was set by the last tool button the mouse entered.
            this.unInstApInfo = App.lstApInfo[uninst_num];
            App.lstApInfo.RemoveAt(uninst_num);

            Delg_UpdApBtn ut_Btn = new Delg_UpdApBtn(this.delg_UpdApBtn);
            // The button disappears at once, and the uninstaller then runs on a background thread.
            this.Dispatcher.Invoke(ut_Btn, 1);

            Thread _thr = new Thread(new ThreadStart(uninst_task));
            _thr.IsBackground = true;
            _thr.Start();
        }

        #endregion
        #region "AppBtn Event"
        private void apbtn_MouseEnter(object sender, MouseEventArgs e)
        {
            AppBtn _ab = sender as AppBtn;
            if (_ab == null)
            {
                return;
            }

            // The uninstall target is recorded before the disabled check, so a disabled button can
            // still be chosen for uninstall.
            uninst_num = _ab.ap_index;
            uninst_item = _ab.ApNum;

            // Disabled buttons keep the default cursor.
            if (_ab.bDisable == true)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void apbtn_MouseLeave(object sender, MouseEventArgs e)
        {
            AppBtn _ab = sender as AppBtn;
            if (_ab == null)
            {
                return;
            }

            if (_ab.bDisable == true)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void apbtn_MouseLButtonDown(object sender, MouseButtonEventArgs e)
        {
            AppBtn _ab = sender as AppBtn;
            if (_ab == null)
            {
                return;
            }
            if (_ab.bDisable == true)
            {
                return;
            }

            // Remembers which button was pressed and marks the event handled so it doesn't bubble
            // further.
            apBtnName = _ab.Name;
            e.Handled = true;
        }

        private void apbtn_MouseLButtonUp(object sender, MouseButtonEventArgs e)
        {
            AppBtn _ab = sender as AppBtn;
            if (_ab == null)
            {
                return;
            }
            if (_ab.bDisable == true)
            {
                return;
            }

            // Launches only when released over the button that was pressed; apBtnName is not
            // cleared afterwards.
            if (_ab.Name == apBtnName)
            {
                App.LaunchApp(_ab.ExePath, "", false);
            }
        }
        #endregion

        #region "WSetBtn Event"
        private void wsbtn_MouseEnter(object sender, MouseEventArgs e)
        {
            WSetBtn _wb = sender as WSetBtn;
            if (_wb == null)
            {
                return;
            }
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void wsbtn_MouseLeave(object sender, MouseEventArgs e)
        {
            WSetBtn _wb = sender as WSetBtn;
            if (_wb == null)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void wsbtn_MouseLButtonDown(object sender, MouseButtonEventArgs e)
        {
            WSetBtn _wb = sender as WSetBtn;
            if (_wb == null)
            {
                return;
            }
            // Remembers the pressed setting button and stops the event from bubbling.
            wsBtnName = _wb.Name;
            e.Handled = true;
        }

        private void wsbtn_MouseLButtonUp(object sender, MouseButtonEventArgs e)
        {
            WSetBtn _wbb = sender as WSetBtn;
            if (_wbb == null)
            {
                return;
            }
            if (_wbb.Name == wsBtnName)
            {
                // The panel's window is sent to the bottom of the Z-order before the setting is
                // launched.
                SendWpfWindowBack();
                _wbb.Launch();
            }
        }
        #endregion

        #region "TPBtn Event"
        private void tpbtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ThirPartBtn _tpb = sender as ThirPartBtn;
            if (_tpb == null)
            {
                return;
            }
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void tpbtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ThirPartBtn _tpb = sender as ThirPartBtn;
            if (_tpb == null)
            {
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void tpbtn_MouseLButtonDown(object sender, MouseButtonEventArgs e)
        {
            ThirPartBtn _tpb = sender as ThirPartBtn;
            if (_tpb == null)
            {
                return;
            }
            // Remembers the pressed program button and stops the event from bubbling.
            tpBtnName = _tpb.Name;
            e.Handled = true;
        }

        private void tpbtn_MouseLButtonUp(object sender, MouseButtonEventArgs e)
        {
            ThirPartBtn _wbb = sender as ThirPartBtn;
            if (_wbb == null)
            {
                return;
            }
            // Launches only when released over the button that was pressed.
            if (_wbb.Name == tpBtnName)
            {
                _wbb.Launch();
            }
        }

        #endregion
        #region "Tab Button Event"
        private void tabbtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ucTabBtn t_btn = sender as ucTabBtn;
            if (t_btn == null)
            {
                return;
            }
            // No hover feedback for a disabled, selected or current tab.
            if (t_btn.bDisable == true || t_btn.bIsSelected == true)
            {
                return;
            }
            if (t_btn.Name == curAppPage)
            {
                return;
            }
            t_btn.SetHoverState(true);
        }

        private void tabbtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ucTabBtn t_btn = sender as ucTabBtn;
            if (t_btn == null)
            {
                return;
            }
            if (t_btn.bDisable == true || t_btn.bIsSelected == true)
            {
                return;
            }
            if (t_btn.Name == curAppPage)
            {
                return;
            }
            t_btn.SetHoverState(false);
        }

        private void tabbtn_MouseLButtonDown(object sender, MouseButtonEventArgs e)
        {
            ucTabBtn t_btn = sender as ucTabBtn;
            if (t_btn == null)
            {
                return;
            }
            if (t_btn.bDisable == true || t_btn.bIsSelected == true)
            {
                return;
            }
            if (t_btn.Name == curAppPage)
            {
                return;
            }

            // Only the pressed flag is set here; the switch happens on mouse-up.
            switch (t_btn.Name)
            {
                case "GApp_Tab":
                    bGApp_Tab_pressed = true;
                    break;
                case "WSet_Tab":
                    bWSet_Tab_pressed = true;
                    break;
                case "Third_Tab":
                    bThird_Tab_pressed = true;
                    break;
            }
            e.Handled = true;
        }

        private void tabbtn_MouseLButtonUp(object sender, MouseButtonEventArgs e)
        {
            ucTabBtn t_btn = sender as ucTabBtn;
            if (t_btn == null)
            {
                return;
            }
            if (t_btn.bDisable == true || t_btn.bIsSelected == true)
            {
                return;
            }
            if (t_btn.Name == curAppPage)
            {
                return;
            }
            // The page changes on release over a tab that is enabled, not selected and not
            // current; this handler doesn't check where the press started.
            switch_to_page(t_btn.Name);
        }

        #endregion

        #region "TimerHandle"
        /// <summary>
        /// app center btn reflash timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void t6_handler(object sender, System.EventArgs e)
        {
            // Clearing pre_uninst_item allows another uninstall menu click after each refresh
            // tick.
            if (this.pre_uninst_item != -1)
                this.pre_uninst_item = -1;
            // Each tick starts a new background thread, so a slow registry read can overlap the
            // next tick.
            Thread _thr = new Thread(new ThreadStart(UpdApBtn));
            _thr.IsBackground = true;
            _thr.Start();
        }

        private void t7_handler(object sender, System.EventArgs e)
        {
            // Runs on the UI thread. Only the two counts are compared; when they differ, the list
            // is replaced and the grid rebuilt through the dispatcher.
            this.GetInstalledThirdPartyApp(true);
            if (this.lstThrPartData.Count != this.lstThrPartData_Tmp.Count)
            {
                lstThrPartData.Clear();
                lstThrPartData.AddRange(lstThrPartData_Tmp);
                this.Dispatcher.BeginInvoke(new Action(() => { this.AddThridPartyToGrid(false); }), null);
            }
        }

        private void t8_handler(object sender, System.EventArgs e)
        {
            // ChkNotify_Thread blocks on downloads, so it runs on its own background thread.
            Thread _thr = new Thread(new ThreadStart(this.ChkNotify_Thread));
            _thr.IsBackground = true;
            _thr.Start();
        }
        #endregion

        #region "Gird Mouse Event"
        private void grid_MouseEnter(object sender, MouseEventArgs e)
        {
            Grid grd = sender as Grid;
            if (grd == null)
            {
                return;
            }
            // The page switcher appears on hover only when the tab has more than one page; leaving
            // the grid hides it again.
            switch (grd.Name)
            {
                case "GApp_grid":
                    if (gapp_page_count > 1)
                    {
                        if (GApp_switch.Visibility == System.Windows.Visibility.Hidden)
                        {
                            GApp_switch.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                    break;
                case "WSetting_grid":
                    if (wset_page_count > 1)
                    {
                        if (WSet_switch.Visibility == System.Windows.Visibility.Hidden)
                        {
                            WSet_switch.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                    break;
            }
        }

        private void grid_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid grd = sender as Grid;
            if (grd == null)
            {
                return;
            }
            switch (grd.Name)
            {
                case "GApp_grid":
                    if (GApp_switch.Visibility == System.Windows.Visibility.Visible)
                    {
                        GApp_switch.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;
                case "WSetting_grid":
                    if (WSet_switch.Visibility == System.Windows.Visibility.Visible)
                    {
                        WSet_switch.Visibility = System.Windows.Visibility.Hidden;
                    }
                    break;
            }
        }
        #endregion

        #region "Switch Page"
        private void OnSwitchPageNotify(object sender, SwitchPageNotifydEventArgs e)
        {
            ucSwitchPage usp = sender as ucSwitchPage;

            if (usp == null)
                return;

            // Page index 1 shows the second grid with a left slide; any other index returns to the
            // first grid with a right slide. The transition type is set before ShowPage so the
            // animation uses the intended direction.
            switch (usp.Name)
            {
                case "GApp_switch":
                    if (e.iPage == 1)
                    {
                        if (pageTransitionControl2.TransitionType != PageTransitionType.LeftSlide)
                        {
                            pageTransitionControl2.TransitionType = PageTransitionType.LeftSlide;
                        }
                        pageTransitionControl2.ShowPage(gapp_grid_2);
                    }
                    else
                    {
                        if (pageTransitionControl2.TransitionType != PageTransitionType.RightSlide)
                        {
                            pageTransitionControl2.TransitionType = PageTransitionType.RightSlide;
                        }
                        pageTransitionControl2.ShowPage(gapp_grid_1);
                    }
                    break;
                case "WSet_switch":
                    if (e.iPage == 1)
                    {
                        if (pageTransitionControl3.TransitionType != PageTransitionType.LeftSlide)
                        {
                            pageTransitionControl3.TransitionType = PageTransitionType.LeftSlide;
                        }
                        pageTransitionControl3.ShowPage(wset_grid2);

                    }
                    else
                    {
                        if (pageTransitionControl3.TransitionType != PageTransitionType.RightSlide)
                        {
                            pageTransitionControl3.TransitionType = PageTransitionType.RightSlide;
                        }
                        pageTransitionControl3.ShowPage(wset_grid1);
                    }
                    break;
            }

        }

        #endregion
    }
}
