/*
 * A WPF panel that finds available updates, lets the user pick them and then downloads and
 * installs them one after another. A background check reads installed utility versions from the
 * registry, downloads a server folder list and each folder's ver2.ini, and reads driver and
 * third-party XML lists; ChkUpdate merges all of these into the shared App.lstNeedUpd, which
 * ShowChkUpdResult splits into an updates tab and a not-installed tab. StartUpdate builds one
 * ucForm3 row per selected item and starts update_gapp_thread, which waits on m_AutoEvent for each
 * download and for each AP setup result. Mailslot messages parsed in MsgReached report setup and
 * driver progress, and delg_ShowUpdResultPanel shows the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using Driver_Lib;
using HTTP_LIB;
using dmLib.MailSlot;
using dmLib.PInvoke;
using dmLib.PowerFunc;
using ucMainWnd;
using ApCent.HelperClass;
using dmLib;
using System.Xml;
using System.IO;

namespace ApCent.myUserCtrl
{
	public partial class LvUpd_Panel : UserControl
	{
		/// <summary>
		/// Last driver message mode handled by MsgReached: 99 before any, 1 after a driver-name
		/// message, 2 after a result. A new driver name while this is neither 99 nor 2 means the
		/// previous driver never sent its result, so that driver is marked failed.
		/// </summary>
		private int action = 99;
		/// <summary>
		/// Indexes into App.lstNeedUpd, with -1 meaning none. cur_upd_ap_idx is the item
		/// update_gapp_thread is working on; cur_upd_drv_idx is the item named by the latest
		/// mailslot driver message; last_upd_drv_idx keeps the last one found so a missing result
		/// can be blamed on it.
		/// </summary>
		private int cur_upd_ap_idx = -1, cur_upd_drv_idx = -1, last_upd_drv_idx = -1;
		/// <summary>
		/// Per-category counts of updatable and not-installed entries, set while App.lstNeedUpd is
		/// built and read by ShowChkUpdResult and the table builders; ClearAllUpdateItem zeroes
		/// them before each new check. drv_start_idx is incremented for each AP and BIOS entry
		/// added.
		/// </summary>
		private int	iNotInstAp = 0, iNumOfUpdAp = 0, iNotInstDrv = 0, iNumOfUpdDrv = 0,
					iNotInstThird = 0, iNumOfUpdThird = 0,
					drv_start_idx = 0;
		// Global var used for internal function calling
		private int updateFlag, list_idx = -1, iStep = 0, iPerc = 0, iPercentage = 0;
		/// <summary>
		/// Progress of the current download, written by DL_UI_Callback3 and read by timer1_handler
		/// and by update_gapp_thread once the download ends.
		/// </summary>
		private int ap_dl_percentage = 0;
		/// <summary>
		/// ap_total_size and ap_received_byte are byte counts from the download library, shown next
		/// to the percentage in the ucForm3 row.
		/// </summary>
		private long ap_total_size = 0L, ap_received_byte = 0L;
		/// <summary>
		/// True from ChkInternetTask until the check result is on screen; the Live Update button,
		/// timer5 and the Loaded/Unloaded handlers all skip their work while it is set.
		/// </summary>
		bool bIsDuringCheck = false;
		/// <summary>
		/// bWinUpd mirrors the two Windows Update items and starts true; while it is true
		/// StartUpdate ignores driver selections and never preselects all drivers. bNewBios and
		/// bUpdDriver only change what the result view counts and whether a restart is offered.
		/// </summary>
		private bool	bNeedUpd = false, bWinUpd = true, bNewBios = false, bNewUtil = false, 
						bDowndloadFail = false,
						updTabPressed = false, notInstTabPressed = false,
						bUpdFail = false, bNeedReboot = false, bUpdDriver = false,
						bShowChkUpdResult = false, bDrvChkFinish = false;
		/// <summary>
		/// BiosStr holds the BIOS name cut at its first NUL; cur_dl_item is the full path of the
		/// file being fetched, used for logs and for the size check after a download.
		/// </summary>
		private string BiosStr = "", cur_dl_item = "", CurItem = "", strStatus = "";
		/// <summary>
		/// The constructor prefixes this name with App.tempFolder; the copy lets EnumApOnServer
		/// release the shared list-file token before parsing.
		/// </summary>
		private string fListXml_copy2 = "fListXml_copy2.xml";
		private HTTP_DL_LIB http_obj3;
		private Update_Lib Drv_Obj;
		private Thread upd_thread;
		/// <summary>
		/// Listens on the msGBUpdate slot; each message arrives in MsgReached as "mode,payload".
		/// </summary>
		private MailslotServer msSrv = new MailslotServer();
		/// <summary>
		/// Writes "3,ApNum" before and "4,ApNum" after each AP item to the msChkUpdate slot.
		/// </summary>
		private MailslotClient msClnt = new MailslotClient();
		/// <summary>
		/// Signalled by DL_UI_Completed_Callback3 after every download and by mailslot mode "0"
		/// after an AP setup; each WaitOne in this class waits for exactly one of those signals.
		/// </summary>
		private AutoResetEvent m_AutoEvent = new AutoResetEvent(false);
		/// <summary>
		/// Set by FlashBiosThd when flashing ends so UpdateBiosTask can go on.
		/// </summary>
		private AutoResetEvent m_WrBiosEvent = new AutoResetEvent(false);
		/// <summary>
		/// Set by ucForm3Action_Handler when the row now downloading is cancelled;
		/// update_gapp_thread reads it after the download wait returns.
		/// </summary>
		private bool bCancelDL = false;
		/// <summary>
		/// Which result tab is visible; Tab_Switch flips it between the two filters.
		/// </summary>
		UPD_FILTER currentTab;
		private DispatcherTimer timer1 = new DispatcherTimer();	// Refresh DL progress
		private DispatcherTimer timer3 = new DispatcherTimer();	// WU timeout timer
		private DispatcherTimer timer4 = new DispatcherTimer();	// Bios DL/Flash timer
		private DispatcherTimer timer5 = new DispatcherTimer();	// Live update notify timer
		private delegate void OvrallPrgsCallBack(int iVal);
		private delegate void ShwMsgCallback(string msg);
		private delegate void Delg_DisCloseWnd(bool bDisable);
		private delegate void ShwUpdResultCallBack();
		private delegate void Delg_ShwPrgs(string str);
		/// <summary>
		/// Installed utilities read from the registry, at most one per ApNum.
		/// </summary>
		private List<VerInfo> lstLocUpdInfo = new List<VerInfo>();
		/// <summary>
		/// Server utilities parsed from each downloaded ver2.ini by ReadIni2.
		/// </summary>
		private List<VerInfo> lstSrvUpdInfo = new List<VerInfo>();
		/// <summary>
		/// AP numbers listed in the allow list file; ChkUpdate ignores any server utility whose
		/// number is not here.
		/// </summary>
		private List<AvaApInfo> lstAvaApInfo = new List<AvaApInfo>();
		private static Action al;
        
		/// <summary>
		/// Raised by StartUpdate when Windows Update is the only selection, after the control
		/// command is launched and no update thread is started.
		/// </summary>
		public EventHandler NotifyWUSelectedOnlyEvent;
        
		/// <summary>
		/// Loads localized texts, starts the mailslot listener, opens the client slot, wires the
		/// selection events of both tab sets and sets the four timer intervals; no timer is started
		/// here.
		/// </summary>
		public LvUpd_Panel()
		{
			this.InitializeComponent();
			// Insert at 0 prepends the folder, so a temp folder "T\" yields
			// "T\fListXml_copy2.xml".
			fListXml_copy2 = fListXml_copy2.Insert(0, App.tempFolder);
			GetLanguage();
			SetLanguage();
			msSrv.MailslotName = "\\\\.\\mailslot\\msGBUpdate";
			msSrv.MsgNotify += new EventHandler<MsgNotifydEventArgs>(MsgReached);
			msSrv.StartListen();
			msClnt.MailslotName = "\\\\.\\mailslot\\msChkUpdate";
			msClnt.CreateSlot();
			wu_item1.NotifySelectEvent += NotifyWUItemSelected;
			expander_Ap.NotifySelectAllEvent += select_all;
			expander_Bios.NotifySelectAllEvent += select_all;
			expander_Drv.NotifySelectAllEvent += select_all;
			expander_Drv.NotifyChildSelectedEvent += ChildItemSelected;
			expander_Third.NotifySelectAllEvent += select_all;
			wu_item2.NotifySelectEvent += NotifyWUItemSelected;
			expander_Ap2.NotifySelectAllEvent += select_all;
			expander_Drv2.NotifySelectAllEvent += select_all;
			expander_Drv2.NotifyChildSelectedEvent += ChildItemSelected;
			expander_Third2.NotifySelectAllEvent += select_all;
			// Both Windows Update items start selected to match the initial bWinUpd of true.
			wu_item1.IsSelected = true;
			wu_item2.IsSelected = true;
			timer1.Interval = new TimeSpan(0, 0, 0, 0, 500);
			timer1.Tick += new EventHandler(timer1_handler);
			timer3.Interval = new TimeSpan(0, 0, 0, 0, 700);
			timer3.Tick += new EventHandler(timer3_handler);
			timer4.Interval = new TimeSpan(0, 0, 0, 0, 500);
			timer4.Tick += new EventHandler(timer4_handler);
			// timer5 fires once: its handler stops it before doing anything else.
			timer5.Interval = new TimeSpan(0, 0, 0, 0, 1000);
			timer5.Tick += new EventHandler(timer5_handler);
		}

		/// <summary>
		/// Closes the listening mailslot when the panel is finalized.
		/// </summary>
		~LvUpd_Panel()
		{
			if (msSrv != null)
			{
				msSrv.CloseSlot();
			}
		}

		/// <summary>
		/// When the panel is idle, hides the Live Update button and arms timer5, whose tick starts
		/// an automatic check about one second later.
		/// </summary>
		private void grid_3_Loaded(object sender, RoutedEventArgs e)
		{
			if (!(bIsDuringCheck || UpdatingNow() || DisplayUpdateResultNow()))
			{
				btn_Liveupdate.Visibility = Visibility.Hidden;
				timer5.Start();
			}
		}

		/// <summary>
		/// Resets the result view only when a check result is showing and no check, update or final
		/// result panel is active, so leaving the page mid-update keeps its state.
		/// </summary>
		private void grid_3_Unloaded(object sender, RoutedEventArgs e)
		{
			if (!(bIsDuringCheck || !bShowChkUpdResult || UpdatingNow() || DisplayUpdateResultNow()))
			{
				if (grid_1.Visibility == Visibility.Visible)
				{
					grid_1.Visibility = Visibility.Hidden;
				}
				update_Tab.bShowNumCircle = false;
				update_Tab.bDisable = true;
				notInst_Tab.bShowNumCircle = false;
				notInst_Tab.bDisable = true;
				scrolV_UpdPanel.Visibility = Visibility.Hidden;
				scrolV_notInstPanel.Visibility = Visibility.Hidden;
				btn_StartUpdate.Visibility = Visibility.Hidden;
				btn_Cancel.Visibility = Visibility.Hidden;
				bShowChkUpdResult = false;
			}
		}

		/// <summary>
		/// Runs on the check thread started by ChkInternetTask. If the download object or driver
		/// library cannot be created, the error is logged and bNeedUpd is left unchanged.
		/// </summary>
		public void CheckAllUpdate()
		{
			string sDLServer;

			try
			{
				http_obj3 = new HTTP_DL_LIB(DL_UI_Callback3, DL_UI_Completed_Callback3);
				sDLServer = this.http_obj3.Get_DL_Server_Addr();
				App.eLog.wrLog("Download dl_server_addr3 is " + sDLServer, true);
				Drv_Obj = new Update_Lib();
				Drv_Obj.Search_Success_Fun += Drv_Obj_Search_Success_Fun;
			}
			catch (Exception ex)
			{
				App.eLog.wrLog("Create HTTP_DL_LIB instance http_3 fail, " + ex.Message, true);
				return;
			}

			// The driver search runs in a task alongside the registry read and the server
			// enumeration, which both run on this thread.
			Task[] th = new Task[1];
			th[0] = Task.Factory.StartNew(ChkUpdDrvInfoThd);
			ReadLocUtilInfo(Registry.LocalMachine);
			EnumApOnServer();
			TimeSpan t = new TimeSpan(0, 2, 0); // wait 2 minites
			// WaitAll returns false after two minutes without stopping the task; the result is
			// only logged and ChkUpdate still runs with whatever the driver search produced.
			bool b_state = Task.WaitAll(th, t);
			if (b_state)
			{
				App.eLog.wrLog("Check Driver and BIOS task success.");
			}
			else
			{
				App.eLog.wrLog("Check Driver and BIOS task fail.");
			}
			bNeedUpd = ChkUpdate();
		}

		/// <summary>
		/// Reads the flash size on a pool thread and stores it in App.FlashSize as whole megabytes.
		/// </summary>
		private void GetBiosSize()
		{
			Task.Factory.StartNew(() =>
			{
				UInt32 flashSize = 0;
				StringBuilder sb = new StringBuilder(256);
				try
				{
					App.Get_Flash_InfoEx(sb, ref flashSize);
					// Integer division by 0x100000 drops any remainder, so 0x1800000 bytes gives
					// 24.
					flashSize = flashSize / 0x100000;
					App.FlashSize = string.Format("{0} MB", flashSize);
				}
				catch (Exception ex)
				{
					App.eLog.wrLog("[ex321]: Get_Flash_InfoEx() fail, " + ex.Message);
				}
			});
		}

		/// <summary>
		/// Sel of 1 is logged as a failed search; either way bDrvChkFinish is set, which ends the
		/// polling loop in ChkUpdDrvInfoThd.
		/// </summary>
		private void Drv_Obj_Search_Success_Fun(int Sel)
		{
			if (Sel == 1)
			{
				App.eLog.wrLog("[err_847]: Create Drv_Obj_Search_Success_Fun(), Check update fail ");
			}
			bDrvChkFinish = true;
		}

		/// <summary>
		/// The update progress grid being visible is the only sign used for an update in progress.
		/// </summary>
		private bool UpdatingNow()
		{
			if (grid_4_android_style.Visibility == Visibility.Visible)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The result grid being visible means the final result is on screen.
		/// </summary>
		private bool DisplayUpdateResultNow()
		{
			if (grid_5.Visibility == Visibility.Visible)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds App.lstNeedUpd in order: driver entries from ChkNewDrv, then AP entries, then
		/// third-party entries. An AP is listed only if its number is in the allow list and, when
		/// installed, the server build date is later, or the dates match and the local minor is
		/// smaller; e.g. minors 2 and 3 on equal dates add it. Returns true when the list is not
		/// empty.
		/// </summary>
		private bool ChkUpdate()
		{
			List<string> lstUpdName = new List<string>();
			bool bFound = false;
			// Check driver
			bool bQ87 = App.IsQ87();
			if (bQ87)
			{
				App.eLog.wrLog("found Q87", true);
			}
			// Driver entries are added first so their positions in App.lstNeedUpd come before
			// every AP entry.
			ChkNewDrv();

			if (!File.Exists(App.XmlApUpdInfo))
			{
				App.eLog.wrLog("ChkUpdate() - ApUpdate.xml is not found !!", true);
			}
			else
			{
				// With an empty or unreadable allow list no AP entry is added at all.
				if (GetAllowInstallList() > 0)
				{
					foreach (VerInfo vi in lstSrvUpdInfo)
					{
						bFound = false;
						bool bNew = true;
						foreach (AvaApInfo ai in lstAvaApInfo)
						{
							if (ai.Num == vi.ApNum)
							{
								bFound = true;
								break;
							}
						}
						// When App.IsQ87() is true, AP number 3 is skipped before the allow-list
						// result is looked at.
						if (bQ87 && vi.ApNum == 3)
						{
							App.eLog.wrLog(string.Format("{0} is disable for Q87", vi.Name), true);
							continue;
						}
						// Server utilities without a matching allow-list number are logged and
						// skipped.
						if (!bFound)
						{
							App.eLog.wrLog(string.Format("{0} not in available list", vi.Name), true);
							continue;
						}
						// check server version and local version, local version may not exist
						foreach (VerInfo li in lstLocUpdInfo)
						{
							if (vi.ApNum == li.ApNum)
							{
								bNew = false;
								// DateTime.MinValue marks a build date that could not be read; the
								// entry is skipped, and since bNew is already false it is not
								// listed as new either.
								if (li.dt.Equals(DateTime.MinValue) || vi.dt.Equals(DateTime.MinValue))
								{
									App.eLog.wrLog("[err401]: Invalid format of build date, " + li.Name + " will be ingore.", true);
									break;
								}
								// Negative means the local build is older; a newer local build
								// falls to the default branch and adds nothing.
								int iRet = DateTime.Compare(li.dt, vi.dt);
								UpdInfo ap = new UpdInfo(vi.ApNum, vi.Name, vi.folder, vi.icon_path, li.ver, vi.ver, App.iApChecked, vi.size);
								ap.CopyDictionary(vi.dicDesc);

								// Case -1 always adds; case 0 adds only when the local minor is
								// below the server minor.
								switch (iRet)
								{
									case -1: // server version is late than local version
										ap.UpdType = UPDTYPE.AP;
										App.lstNeedUpd.Add(ap);
										drv_start_idx++;
										iNumOfUpdAp++;
										lstUpdName.Add(App.tempFolder + ap.folder);
										if (!bNewUtil)
										{
											bNewUtil = true;
										}
										break;
									case 0: // dates are equal
										if (li.minor < vi.minor)
										{
											ap.UpdType = UPDTYPE.AP;
											App.lstNeedUpd.Add(ap);
											drv_start_idx++;
											iNumOfUpdAp++;
											lstUpdName.Add(App.tempFolder + ap.folder);
											if (!bNewUtil)
											{
												bNewUtil = true;
											}
										}
										break;
									default:
										break;
								}
								break;
							}
						}
						// A server utility with no registry record is listed as not installed,
						// with App.strInfo69 as its installed version.
						if (bNew) // Not in lstLocUpdInfo, it's new !!
						{
							// No local info, local version = server.ver
							UpdInfo ap = new UpdInfo(vi.ApNum, vi.Name, vi.folder, vi.icon_path, App.strInfo69, vi.ver, App.iApChecked, vi.size);
							ap.CopyDictionary(vi.dicDesc);
							try
							{
								ap.UpdType = UPDTYPE.AP;
								ap.bNotInst = true;
								App.lstNeedUpd.Add(ap);
								drv_start_idx++;
								iNotInstAp++;
								lstUpdName.Add(App.tempFolder + ap.folder);
								if (!bNewUtil)
								{
									bNewUtil = true;
								}
							}
							catch (Exception ex)
							{
								App.eLog.wrLog("[ex140]: Array copy throw an exception, " + ex.Message, true);
							}
						}
					}
				}
				else
				{
					App.eLog.wrLog("GetAllowInstallList() return 0", true);
				}
			}

			// Third-party entries come last, after all driver and AP entries.
			ChkNewThirdParty();

			// App.iUpdate receives the count of every listed entry, updatable and not installed
			// alike.
			if (App.lstNeedUpd.Count > 0)
			{
				App.iUpdate = App.lstNeedUpd.Count;
				return true;
			}
			else
			{
				App.iUpdate = 0;
				return false;
			}
		}

		public void ChangLang()
		{
			GetLanguage();
			SetLanguage();
		}

		/// <summary>
		/// Pushes the loaded strings into labels, App-wide button texts and expander titles, then
		/// relabels children only of expanders that are visible.
		/// </summary>
		private void SetLanguage()
		{
			lab1.Text = App.strInfo150;
			lab2.Text = App.strInfo77;
			(Application.Current as App).tx_OK = App.strInfo5;
			(Application.Current as App).tx_Cancel = App.strInfo61;
			(Application.Current as App).Tip_TabUpdate = App.strInfo58;
			(Application.Current as App).Tip_Liveupdate = App.strInfo110;
			(Application.Current as App).Tip_Install = App.strInfo135;
			(Application.Current as App).tx_Restart = App.strInfo59;
			(Application.Current as App).tx_Finish = App.strInfo60;
			wu_item1.WUItemTitle = wu_item2.WUItemTitle = App.strInfo159;
			expander_Ap.ExpanderTitle = expander_Ap2.ExpanderTitle = App.strInfo71;
			expander_Bios.ExpanderTitle = App.strInfo72;
			expander_Drv.ExpanderTitle = expander_Drv2.ExpanderTitle = App.strInfo73;
			expander_Third.ExpanderTitle = expander_Third2.ExpanderTitle = App.strInfo80;
			// Android style
			expander_Ap2.ExpanderTitle = expander_Ap2.ExpanderTitle = App.strInfo71;
			expander_Drv2.ExpanderTitle = expander_Drv2.ExpanderTitle = App.strInfo73;
			expander_Third2.ExpanderTitle = expander_Third2.ExpanderTitle = App.strInfo80;
			
			txb_RestartMsg.Text = App.strInfo67;
			txb_ovrPrgs.Text = App.strInfo76;
			
			// Hidden expanders are skipped; they get fresh labels when filled next time.
			if (expander_Ap.Visibility == Visibility.Visible)
			{
				expander_Ap.ChangChildLanguage();
			}
			if (expander_Drv.Visibility == Visibility.Visible)
			{
				expander_Drv.ChangChildLanguage();
			}
			if (expander_Third.Visibility == Visibility.Visible)
			{
				expander_Third.ChangChildLanguage();
			}
			if (expander_Ap2.Visibility == Visibility.Visible)
			{
				expander_Ap2.ChangChildLanguage();
			}
			if (expander_Drv2.Visibility == Visibility.Visible)
			{
				expander_Drv2.ChangChildLanguage();
			}
			if (expander_Third2.Visibility == Visibility.Visible)
			{
				expander_Third2.ChangChildLanguage();
			}
		}

		/// <summary>
		/// Each id is looked up and stored by reference into a static App field; note id 68 is
		/// stored into App.strInfo58.
		/// </summary>
		private void GetLanguage()
		{
			App.GetMultiLangStr(5, ref App.strInfo5); // OK
			App.GetMultiLangStr(52, ref App.strInfo52); // The update has completed successfully.
			App.GetMultiLangStr(57, ref App.strInfo57); // Some updates have failed, please try after again.
			App.GetMultiLangStr(59, ref App.strInfo59); // Restart now
			App.GetMultiLangStr(60, ref App.strInfo60); // Exit
			App.GetMultiLangStr(61, ref App.strInfo61); // Cancel
			App.GetMultiLangStr(62, ref App.strInfo62); // Updating
			App.GetMultiLangStr(63, ref App.strInfo63); // Installing
			App.GetMultiLangStr(64, ref App.strInfo64); // has failed
			App.GetMultiLangStr(65, ref App.strInfo65); // successfully installed
			App.GetMultiLangStr(66, ref App.strInfo66); // successfully updated
			App.GetMultiLangStr(67, ref App.strInfo67); // Please restart your computer to finish the update of driver and/or BIOS.
			App.GetMultiLangStr(68, ref App.strInfo58); // The following updates will be installed
			App.GetMultiLangStr(69, ref App.strInfo69); // N/A
			App.GetMultiLangStr(70, ref App.strInfo70); // Version
			App.GetMultiLangStr(71, ref App.strInfo71); // AP Center
			App.GetMultiLangStr(72, ref App.strInfo72); // Bios
			App.GetMultiLangStr(73, ref App.strInfo73); // Driver
			App.GetMultiLangStr(75, ref App.strInfo75); // BIOS installing with Veldeno, please wait.
			App.GetMultiLangStr(76, ref App.strInfo76); // Overall Progress
			App.GetMultiLangStr(77, ref App.strInfo77); // Your computer is up-to-date.
			App.GetMultiLangStr(78, ref App.strInfo78); // Not found
			App.GetMultiLangStr(79, ref App.strInfo79); // Windows Updates
			App.GetMultiLangStr(80, ref App.strInfo80); // Third party utilities
			App.GetMultiLangStr(81, ref App.strInfo81); // Re-install
			App.GetMultiLangStr(82, ref App.strInfo82); // The following updates will be re-installed
			App.GetMultiLangStr(83, ref App.strInfo83); // Not installed
			App.GetMultiLangStr(102, ref App.strInfo102); // There is no internet available, please check your network and try againg.
			App.GetMultiLangStr(110, ref App.strInfo110); // Please connect to the internet to check the latest update.
			App.GetMultiLangStr(135, ref App.strInfo135); // Install
			App.GetMultiLangStr(150, ref App.strInfo150); // Recent Updates and New Releases
			App.GetMultiLangStr(151, ref App.strInfo151); // Bios Post Code
			App.GetMultiLangStr(152, ref App.strInfo152); // Invalid POST code
			App.GetMultiLangStr(153, ref App.strInfo153); // Unknown POST code
			App.GetMultiLangStr(154, ref App.strInfo154); // No log data
			App.GetMultiLangStr(155, ref App.strInfo155); // Please download the VeldeNo from the website.
			App.GetMultiLangStr(156, ref App.strInfo156); // Precondition Message
			App.GetMultiLangStr(157, ref App.strInfo157); // Bios failed to read POST code log file.
			App.GetMultiLangStr(158, ref App.strInfo158); // Do you want to download VeldeNo now?
			App.GetMultiLangStr(159, ref App.strInfo159); // Checked for Microsoft Updates from Windows Updates
		}
        
		/// <summary>
		/// Only when bNewBios is set, reads the current BIOS info from native code and adds one
		/// BIOS entry that needs a reboot.
		/// </summary>
		private void ChkNewBios()
		{
			if (bNewBios)
			{
				string strCur = "";
				// The buffer is sized to the marshalled size of BIOSInfo so RawDataToObject can
				// overlay the struct on it.
				int len = Marshal.SizeOf(typeof(BIOSInfo));
				byte[] rawData = new byte[len];

				try
				{
					App.Get_Bios_Info(rawData, len);
					// If the overlay yields null, the installed version shows the not-found text.
					BIOSInfo bi = (BIOSInfo)RawDataToObject(ref rawData, typeof(BIOSInfo));
					strCur = (bi != null) ? bi.BiosModalName : App.strInfo78; // Not found !!
					UpdInfo ui = new UpdInfo(-1, BiosStr, "", "", strCur, BiosStr, 0, "0 Bytes"); // ver, s_ver, Checked, wizard, "0 Bytes"
					ui.UpdType = UPDTYPE.BIOS;
					ui.bReboot = true;
					App.lstNeedUpd.Add(ui);
					drv_start_idx++;
				}
				catch (Exception ex)
				{
					App.eLog.wrLog("[ex33]: Get current BIOS ver fail, " + ex.Message, true);
				}
			}
		}

		/// <summary>
		/// Adds one DRIVER entry per child of the root Update element. Nothing is read when
		/// App.iNoDrvUpd is 1 or the XML file is missing.
		/// </summary>
		private void ChkNewDrv()
		{
			// Both skip reasons share the same not-found log line.
			if (App.iNoDrvUpd == 1 || !File.Exists(App.XmlDrvUpdInfo))
			{
				App.eLog.wrLog("ChkNewDrv() - Update.xml is not found !!", true);
			}
			else
			{
				XmlDocument driverDoc;
				driverDoc = new XmlDocument();
				// A null resolver keeps the loader from fetching external entities or DTDs.
				driverDoc.XmlResolver = null;
				try
				{
					driverDoc.Load(App.XmlDrvUpdInfo);
					XmlNode root = driverDoc.SelectSingleNode("Update");
					XmlNodeList utilList = root.ChildNodes;

					foreach (XmlNode utilNode in utilList)
					{
						long l = 0;
						// The cast throws for any non-element child, which ends the whole loop in
						// the catch; entries added before stay in the list.
						XmlElement ele = (XmlElement)utilNode;
						Dictionary<string, string> dicDesc = new Dictionary<string, string>();
						string name = ele.GetAttribute("Desp");
						string sVer = ele.GetAttribute("WebVer");
						string ver = ele.GetAttribute("I_Ver");
						string cb = ele.GetAttribute("Install");
						string item = ele.GetAttribute("Item");
						string size = ele.GetAttribute("FSize");
						string fSize_Byte = ele.GetAttribute("FSize_byte");
						string setup_path = "DriverUpd\\" + ele.GetAttribute("RunPath");
						string web_addr = ele.GetAttribute("Web_Address");
						bool bOK = true;
						int iItem = 0;

						// A non-numeric Item becomes -1.
						bOK = Int32.TryParse(item, out iItem);
						if (!bOK)
						{
							iItem = -1;
						}
						// The byte size is applied only when FSize_byte parses; otherwise the size
						// from the constructor stays.
						bOK = Int64.TryParse(fSize_Byte, out l);
						UpdInfo ui;
						ui = new UpdInfo(iItem, name, "", "", ver, sVer, 0, size);
						ui.run_path = setup_path;
						ui.web_address = web_addr;
						ui.UpdType = UPDTYPE.DRIVER;

						if (bOK)
						{
							ui.size = l;
						}
						// An installed version of "n/a" in any case, or "0", means not installed;
						// such entries go to the not-installed tab.
						if (ver.ToLower() == "n/a" || ver == "0") // N/A
						{
							ui.bNotInst = true;
							iNotInstDrv++;
						}
						else
						{
							iNumOfUpdDrv++;
						}
						
						// get child node's value, prepare to create a dictionary
						XmlNodeList children = ele.ChildNodes;
						// Each child element supplies one language description keyed by its LID.
						foreach (XmlNode child in children)
						{
							XmlElement desp_ele = (XmlElement)child;
							string attr = desp_ele.GetAttribute("LID");
							string tip = desp_ele.GetAttribute("Tip");
							// A repeated LID makes Dictionary.Add throw, which ends the whole loop
							// in the catch.
							dicDesc.Add(attr, tip);
						}
						if (dicDesc.Count > 0)
						{
							ui.CopyDictionary(dicDesc);
						}
						App.lstNeedUpd.Add(ui);
					}
				}
				catch (Exception ex)
				{
					App.eLog.wrLog("[ex519]: Read Update.xml fail, " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Sets Install to "0" on every child of the root Update element and saves the file; a
		/// missing file is left alone and a load or save error is only logged.
		/// </summary>
		private void ClearInstallFlag(string xmlFile)
		{
			XmlDocument driverDoc;
			driverDoc = new XmlDocument();
			driverDoc.XmlResolver = null;
			if (!File.Exists(xmlFile))
			{
				return;
			}
			try
			{
				driverDoc.Load(xmlFile);
				XmlNode nde = driverDoc.SelectSingleNode("Update");
				XmlNodeList ndList = nde.ChildNodes;
				foreach (XmlNode utilNode in ndList)
				{
					XmlElement ele = (XmlElement)utilNode;
					// The cast throws on a non-element child, which stops the loop before the file
					// is saved.
					ele.SetAttribute("Install", "0");
				}
				driverDoc.Save(xmlFile);
			}
			catch (Exception ex)
			{
				App.eLog.wrLog("[ex629]: Load Update.xml fail, " + ex.Message);
			}
		}
        
		private void ClearDrvUpdXmlInstallFlag()
		{
			ClearInstallFlag(App.XmlDrvUpdInfo);
		}
        
		private void Clear3rdUtilXmlInstallFlag()
		{
			ClearInstallFlag(App.XmlThirdUpdInfo);
		}

		/// <summary>
		/// Reloads lstAvaApInfo from the allow list file and returns how many entries it now holds;
		/// on a read error it returns the entries read so far.
		/// </summary>
		private int GetAllowInstallList()
		{
			// File example
			//<?xml version="1.0" encoding="utf-8"?>
			//<xml_data>
			//<info version="0.0.0.5" />
			//<ap Desp="AutoGreen" num="0" />
			//<ap Desp="OTES" num="1" />
			//<ap Desp="OSD" num="2" />
			//</xml_data>
			XmlTextReader xm = new XmlTextReader(App.XmlApUpdInfo);
			// A null resolver keeps the reader from resolving external resources.
			xm.XmlResolver = null;
			// The list is emptied first so repeated checks never add duplicates.
			if (lstAvaApInfo.Count > 0)
			{
				lstAvaApInfo.Clear();
			}
			try
			{
			while (xm.Read())
			{
				XmlNodeType nType = xm.NodeType;
				if (nType == XmlNodeType.Element)
				{
					string attr, strNum;
					int iNum;
					// Element names are compared case-insensitively, so AP and ap both count.
					if (xm.Name.ToLower() == "ap")
					{
						attr = xm.GetAttribute("Desp");
						strNum = xm.GetAttribute("num");
						iNum = -1;
						// Entries whose num does not parse as an integer are dropped.
						if (Int32.TryParse(strNum, out iNum))
						{
							AvaApInfo ai = new AvaApInfo(attr, iNum);
							lstAvaApInfo.Add(ai);
						}
					}
				}
			}
			}
			catch (Exception ex)
			{
				App.eLog.wrLog("GetAllowInstallList() - Read ApUpdate.xml fail, " + ex.Message, true);
			}
			finally
			{
				xm.Close();
			}
			// Reached after the finally block closes the reader, even after an exception.
			return lstAvaApInfo.Count;
		}

		/// <summary>
		/// Same as ChkNewDrv but for third-party utilities: the Install attribute becomes the
		/// entry's checked state, and an empty installed version also counts as not installed.
		/// </summary>
		private void ChkNewThirdParty()
		{
			if (!File.Exists(App.XmlThirdUpdInfo))
			{
				App.eLog.wrLog(string.Format("ChkNewThirdParty() - {0} is not found !!", App.XmlThirdUpdInfo), true);
			}
			else
			{
				XmlDocument driverDoc;
				driverDoc = new XmlDocument();
				driverDoc.XmlResolver = null;
				try
				{
					driverDoc.Load(App.XmlThirdUpdInfo);
					XmlNode root = driverDoc.SelectSingleNode("Update");
					XmlNodeList utilList = root.ChildNodes;

					foreach (XmlNode utilNode in utilList)
					{
						long l = 0;
						XmlElement ele = (XmlElement)utilNode;
						Dictionary<string, string> dicDesc = new Dictionary<string, string>();
						string name = ele.GetAttribute("Desp");
						string sVer = ele.GetAttribute("WebVer");
						string ver = ele.GetAttribute("I_Ver");
						string cb = ele.GetAttribute("Install");
						string item = ele.GetAttribute("Item");
						string size = ele.GetAttribute("FSize");
						string fSize_Byte = ele.GetAttribute("FSize_byte");
						string setup_path = "DriverUpd\\" + ele.GetAttribute("RunPath");
						string web_addr = ele.GetAttribute("Web_Address");
						bool bOK = true;
						int iItem = 0, iIns;

						bOK = Int32.TryParse(item, out iItem);
						if (!bOK)
						{
							iItem = -1;
						}
						// TryParse leaves iIns at 0 when Install is missing or not numeric, so
						// such entries start unchecked.
						bOK = Int32.TryParse(cb, out iIns);
						// bOK is overwritten here, so only the byte-size parse decides whether
						// ui.size is set.
						bOK = Int64.TryParse(fSize_Byte, out l);
						UpdInfo ui;
						ui = new UpdInfo(iItem, name, "", "", ver, sVer, iIns, size); // ver, sVer, Checked, wizard, size
						ui.run_path = setup_path;
						ui.web_address = web_addr;
						ui.UpdType = UPDTYPE.THIRD_PARTY;

						if (bOK)
						{
							ui.size = l;
						}
						// Unlike drivers, an empty installed version also counts as not installed.
						if (ver.ToLower() == "n/a" || ver == "" || ver=="0") // N/A
						{
							ui.bNotInst = true;
							iNotInstThird++;
						}
						else
						{
							iNumOfUpdThird++;
						}
						
						// get child node's value, prepare to create a dictionary
						XmlNodeList children = ele.ChildNodes;
						foreach (XmlNode child in children)
						{
							XmlElement desp_ele = (XmlElement)child;
							string attr = desp_ele.GetAttribute("LID");
							string tip = desp_ele.GetAttribute("Tip");
							dicDesc.Add(attr, tip);
						}
						if (dicDesc.Count > 0)
						{
							ui.CopyDictionary(dicDesc);
						}
						App.lstNeedUpd.Add(ui);
					}
				}
				catch (Exception ex)
				{
					App.eLog.wrLog("[ex519]: Read Update.xml fail, " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Copies a native struct out of a byte buffer by pinning the array, reading a structure of
		/// overlayType from its address and unpinning in finally.
		/// </summary>
		private object RawDataToObject(ref byte[] rawData, Type overlayType)
		{
			object returnValue = null;
			// Pinning stops the garbage collector from moving the array while its address is used.
			GCHandle bufferHandle = GCHandle.Alloc(rawData, GCHandleType.Pinned);
			try
			{
				IntPtr pBuff = bufferHandle.AddrOfPinnedObject();
				returnValue = Marshal.PtrToStructure(pBuff, overlayType);
			}
			finally
			{
				bufferHandle.Free();
			}
			return returnValue;
		}

		/// <summary>
		/// Body of the check thread: records today's date in the settings ini, runs the full check,
		/// then shows the result and clears bIsDuringCheck on the UI thread.
		/// </summary>
		private void ChkAllUpdateThread()
		{
			DateTime dt = DateTime.Now;
			// Stored under key lcut of section Setting in short date format.
			WinAPI.WritePrivateProfileString("Setting", "lcut", dt.ToShortDateString(), App.SettingIni);
			CheckAllUpdate();
			// BeginInvoke queues the UI work; the busy flag is cleared only after the result view
			// is built.
			this.Dispatcher.BeginInvoke((Action)(() =>
			{
				ShowChkUpdResult();
				bIsDuringCheck = false;
			}));
		}

		/// <summary>
		/// Fills both result tabs from the counters and App.lstNeedUpd. With 2 AP updates and 1
		/// driver not installed, the update tab shows 2 and is selected, and the not-installed tab
		/// shows 1.
		/// </summary>
		private void ShowChkUpdResult()
		{
			int iNumUpd = 0, iNumNotInst = 0;

			list_idx = 0;	// Reset child list item index
			if (android_style_upd_stackpanel.Children.Count > 0)
			{
				android_style_upd_stackpanel.Children.Clear();
			}
			// App.lstUpdIdx is cleared here, before any selection for a new run.
			App.lstUpdIdx.Clear();
			iNumUpd = iNumOfUpdAp + iNumOfUpdDrv + iNumOfUpdThird;
			iNumNotInst = iNotInstAp + iNotInstDrv + iNotInstThird;
			// The BIOS entry has no counter of its own, so it adds one to the update count.
			if (bNewBios)
			{
				iNumUpd++;
			}
			// Either zero counts or an empty list shows the up-to-date message instead of the
			// tabs.
			if ((iNumUpd + iNumNotInst) == 0 || App.lstNeedUpd.Count == 0)
			{
				lab2.Text = App.strInfo77;
				grid_1.Visibility = Visibility.Hidden;
				grid_2.Visibility = Visibility.Visible;
			}
			else
			{
				// The update tab is selected whenever it has entries.
				if (iNumUpd > 0)
				{
					update_Tab.bDisable = false;
					update_Tab.bIsSelected = true;
					ShowNumCircBox(UPD_FILTER.F_UPATE, iNumUpd);
					if (iNumOfUpdAp > 0)
					{
						MakeUpdateTable(UPDTYPE.AP);
					}
					if (iNumOfUpdDrv > 0)
					{
						MakeUpdateTable(UPDTYPE.DRIVER);
					}
					if (iNumOfUpdThird > 0)
					{
						MakeUpdateTable(UPDTYPE.THIRD_PARTY);
					}
					if (bNewBios)
					{
						MakeUpdateTable(UPDTYPE.BIOS);
					}
					scrolV_UpdPanel.Visibility = Visibility.Visible;
					currentTab = UPD_FILTER.F_UPATE;
				}
				// The not-installed tab is selected only when there are no updates.
				if (iNumNotInst > 0)
				{
					notInst_Tab.bDisable = false;
					ShowNumCircBox(UPD_FILTER.F_NOT_INST, iNumNotInst);
					if (iNotInstAp > 0)
					{
						MakeNotInstTable(UPDTYPE.AP);
					}
					if (iNotInstDrv > 0)
					{
						MakeNotInstTable(UPDTYPE.DRIVER);
					}
					if (iNotInstThird > 0)
					{
						MakeNotInstTable(UPDTYPE.THIRD_PARTY);
					}

					// Only here does the not-installed panel become the visible one.
					if (iNumUpd == 0)
					{
						notInst_Tab.bIsSelected = true;
						scrolV_notInstPanel.Visibility = Visibility.Visible;
						currentTab = UPD_FILTER.F_NOT_INST;
					}
				}

				grid_1.Visibility = Visibility.Collapsed;
				btn_Liveupdate.Visibility = Visibility.Hidden;
				btn_StartUpdate.Visibility = Visibility.Visible;
				btn_Cancel.Visibility = Visibility.Visible;
				bShowChkUpdResult = true;
			}
		}

		/// <summary>
		/// Shows the count badge of the chosen tab with iNum, or hides it when bShow is false.
		/// </summary>
		private void ShowNumCircBox(UPD_FILTER uf, int iNum, bool bShow = true)
		{
			switch (uf)
			{
				case UPD_FILTER.F_UPATE:
					if (bShow)
					{
						update_Tab.SetNumText(iNum.ToString());
						update_Tab.bShowNumCircle = true;
					}
					else
					{
						update_Tab.bShowNumCircle = false;
					}
					break;
				case UPD_FILTER.F_NOT_INST:
					if (bShow)
					{
						notInst_Tab.SetNumText(iNum.ToString());
						notInst_Tab.bShowNumCircle = true;
					}
					else
					{
						notInst_Tab.bShowNumCircle = false;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Fills the update tab's expander for one type with that type's entries not flagged as not
		/// installed, child indexes counting up from 0. Every item is preselected only if all have
		/// a nonzero iInstall.
		/// </summary>
		private void MakeUpdateTable(UPDTYPE type)
		{
			int iCh = 0;
			bool bAllChecked = true;

			switch (type)
			{
				case UPDTYPE.AP:
					if (iNumOfUpdAp == 0)
					{
						return;
					}
					iCh = 0;

					foreach (UpdInfo ui in App.lstNeedUpd)
					{
						if (ui.UpdType == UPDTYPE.AP)
						{
							if (!ui.bNotInst)
							{
								expander_Ap.AddItem(iCh, ui);
								iCh++;
								// One unchecked item is enough to leave the whole group unchecked.
								if (bAllChecked && ui.iInstall == 0)
								{
									bAllChecked = false;
								}
							}
						}
					}
					expander_Ap.Show();
					expander_Ap.Expand(true);
					// Row heights set to 1 here are put back to 0 by ClearTable.
					chooseGrid1.RowDefinitions[1].Height = new GridLength(1);
					if (bAllChecked)
					{
						expander_Ap.CheckedAllItem(true);
					}
					break;
				case UPDTYPE.DRIVER:
					if (iNumOfUpdDrv == 0)
					{
						return;
					}
					iCh = 0;
					foreach (UpdInfo ui in App.lstNeedUpd)
					{
						if (ui.UpdType == UPDTYPE.DRIVER)
						{
							if (!ui.bNotInst)
							{
								expander_Drv.AddItem(iCh, ui);
								iCh++;
								// Drivers are also left unchecked whenever Windows Update is
								// selected.
								if (bAllChecked)
								{
									if (ui.iInstall == 0 || bWinUpd == true)
									{
										bAllChecked = false;
									}
								}
							}
						}
					}
					expander_Drv.Show();
					expander_Drv.Expand(false);
					chooseGrid1.RowDefinitions[3].Height = new GridLength(1);
					if (bAllChecked)
					{
						expander_Drv.CheckedAllItem(true);
					}
					break;
				case UPDTYPE.THIRD_PARTY:
					if (iNumOfUpdThird == 0)
					{
						return;
					}
					iCh = 0;
					foreach (UpdInfo ui in App.lstNeedUpd)
					{
						if (ui.UpdType == UPDTYPE.THIRD_PARTY)
						{
							if (!ui.bNotInst)
							{
								expander_Third.AddItem(iCh, ui);
								iCh++;
								if (bAllChecked && ui.iInstall == 0)
								{
									bAllChecked = false;
								}
							}
						}
					}
					expander_Third.Show();
					expander_Third.Expand(true);
					if (bAllChecked)
					{
						expander_Third.CheckedAllItem(true);
					}
					break;

				// Every BIOS entry is added at child index 0 and is never preselected here.
				case UPDTYPE.BIOS:
					if (!bNewBios)
					{
						return;
					}
					foreach (UpdInfo ui in App.lstNeedUpd)
					{
						if (ui.UpdType == UPDTYPE.BIOS)
						{
							expander_Bios.AddItem(0, ui);
						}
					}
					expander_Bios.Show();
					expander_Bios.Expand(true);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Same as MakeUpdateTable but for entries flagged as not installed, filling the second set
		/// of expanders.
		/// </summary>
		private void MakeNotInstTable(UPDTYPE type)
		{
			int iCh = 0;
			bool bAllChecked = true;

			switch (type)
			{
				case UPDTYPE.AP:
					if (iNotInstAp == 0)
					{
						return;
					}
					// If any installed utility was found, not-installed APs are never preselected,
					// and the else branch below unchecks them explicitly.
					if (lstLocUpdInfo.Count > 0)
					{
						bAllChecked = false;
					}
					iCh = 0;
					foreach (UpdInfo ui in App.lstNeedUpd)
					{
						if (ui.UpdType == UPDTYPE.AP)
						{
							if (ui.bNotInst)
							{
								expander_Ap2.AddItem(iCh, ui);
								iCh++;
								if (bAllChecked && ui.iInstall == 0)
								{
									bAllChecked = false;
								}
							}
						}
					}
					expander_Ap2.Show();
					expander_Ap2.Expand(true);
					chooseGrid2.RowDefinitions[1].Height = new GridLength(1);
					if (bAllChecked)
					{
						expander_Ap2.CheckedAllItem(true);
					}
					else
					{
						expander_Ap2.CheckedAllItem(false);
					}
					break;
				case UPDTYPE.DRIVER:
					if (iNotInstDrv == 0)
					{
						return;
					}
					iCh = 0;
					foreach (UpdInfo ui in App.lstNeedUpd)
					{
						if (ui.UpdType == UPDTYPE.DRIVER)
						{
							if (ui.bNotInst)
							{
								expander_Drv2.AddItem(iCh, ui);
								iCh++;
								if (bAllChecked)
								{
									if (ui.iInstall == 0 || bWinUpd == true)
									{
										bAllChecked = false;
									}
								}
							}
						}
					}
					expander_Drv2.Show();
					expander_Drv2.Expand(false);
					chooseGrid2.RowDefinitions[3].Height = new GridLength(1);
					if (bAllChecked)
					{
						expander_Drv2.CheckedAllItem(true);
					}
					break;
				case UPDTYPE.THIRD_PARTY:
					if (iNotInstThird == 0)
					{
						return;
					}
					iCh = 0;
					foreach (UpdInfo ui in App.lstNeedUpd)
					{
						if (ui.UpdType == UPDTYPE.THIRD_PARTY)
						{
							if (ui.bNotInst)
							{
								expander_Third2.AddItem(iCh, ui);
								iCh++;
								if (bAllChecked && ui.iInstall == 0)
								{
									bAllChecked = false;
								}
							}
						}
					}
					expander_Third2.Show();
					expander_Third2.Expand(true);
					if (bAllChecked)
					{
						expander_Third2.CheckedAllItem(true);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Hides and empties every update-tab expander and sets its separator rows back to height
		/// 0.
		/// </summary>
		private void ClearTable()
		{
			expander_Ap.Hide();
			expander_Ap.Clear();
			chooseGrid1.RowDefinitions[1].Height = new GridLength(0);
			expander_Bios.Hide();
			expander_Bios.Clear();
			chooseGrid1.RowDefinitions[3].Height = new GridLength(0);
			expander_Drv.Hide();
			expander_Drv.Clear();
			chooseGrid1.RowDefinitions[5].Height = new GridLength(0);
			expander_Third.Hide();
			expander_Third.Clear();
		}

		private void ClearTable2()
		{
			expander_Ap2.Hide();
			expander_Ap2.Clear();
			chooseGrid2.RowDefinitions[1].Height = new GridLength(0);
			expander_Drv2.Hide();
			expander_Drv2.Clear();
			chooseGrid2.RowDefinitions[3].Height = new GridLength(0);
			expander_Third2.Hide();
			expander_Third2.Clear();
		}
		
		/// <summary>
		/// Swaps selection and panel visibility between the two tabs, driven by currentTab.
		/// </summary>
		private void Tab_Switch()
		{
			if (currentTab == UPD_FILTER.F_UPATE)
			{
				this.update_Tab.bIsSelected = false;
				this.scrolV_UpdPanel.Visibility = Visibility.Hidden;
				this.notInst_Tab.bIsSelected = true;
				this.scrolV_notInstPanel.Visibility = Visibility.Visible;
				currentTab = UPD_FILTER.F_NOT_INST;
			}
			else
			{
				this.notInst_Tab.bIsSelected = false;
				this.scrolV_notInstPanel.Visibility = Visibility.Hidden;
				this.update_Tab.bIsSelected = true;
				this.scrolV_UpdPanel.Visibility = Visibility.Visible;
				currentTab = UPD_FILTER.F_UPATE;
			}
		}

		/// <summary>
		/// Shows the localized no-internet text and the Live Update button, or shows the checking
		/// grid again when bShow is false.
		/// </summary>
		private void ShowNoInternetMsg(bool bShow)
		{
			string tmpstr = "There is no internet available, please check your network and try againg.";

			if (bShow)
			{
				// tmpstr starts with English text and is passed by reference for id 102.
				App.GetMultiLangStr(102, ref tmpstr);
				lab2.Text = tmpstr;

				grid_1.Visibility = Visibility.Collapsed;
				grid_2.Visibility = Visibility.Visible;
				btn_Liveupdate.Visibility = Visibility.Visible;
			}
			else
			{
				grid_1.Visibility = Visibility.Visible;
				grid_2.Visibility = Visibility.Collapsed;
			}
		}
        
		/// <summary>
		/// Collects the selections, then either warns, starts Windows Update alone, or builds one
		/// progress row per selected item and starts UpdateThread. Rows are ordered drivers, APs,
		/// third-party; each entry's ListIdx is its row index and each row's NdIdx is its index in
		/// App.lstNeedUpd.
		/// </summary>
		private void StartUpdate()
		{
			bUpdDriver = false;
			bUpdFail = false;
			App.NumOfUpd = 0;
			updateFlag = 0;

			// Driver selections are read only when Windows Update is off.
			if (!bWinUpd)
			{
				if (expander_Drv.Visibility == Visibility.Visible) expander_Drv.GetSeletcedItem(ref updateFlag);
				if (expander_Drv2.Visibility == Visibility.Visible) expander_Drv2.GetSeletcedItem(ref updateFlag);
			}
			if (expander_Ap.Visibility == Visibility.Visible) expander_Ap.GetSeletcedItem(ref updateFlag);
			if (expander_Ap2.Visibility == Visibility.Visible) expander_Ap2.GetSeletcedItem(ref updateFlag);
			if (expander_Third.Visibility == Visibility.Visible) expander_Third.GetSeletcedItem(ref updateFlag);
			if (expander_Third2.Visibility == Visibility.Visible) expander_Third2.GetSeletcedItem(ref updateFlag);
			if (expander_Bios.Visibility == Visibility.Visible) expander_Bios.GetSeletcedItem2(ref updateFlag);

			// Nothing selected and Windows Update off shows the warning and starts nothing.
			if (updateFlag == 0 && !bWinUpd)
			{
				string err_info = "Please select an update to start";
				App.GetMultiLangStr(104, ref err_info);
				App.CusMsgBox(err_info, IconType.WARNING, BtnType.BTN_OK);
				return;
			}
			else if (bWinUpd && updateFlag == 0)
			{
				// Windows Update alone: the control command is launched without waiting, the event
				// is raised and no update thread starts.
				App.LaunchApp(App.ctrlExe, "/name Microsoft.WindowsUpdate", false);
				if (NotifyWUSelectedOnlyEvent != null)
				{
					NotifyWUSelectedOnlyEvent(this, EventArgs.Empty);
				}
				return;
			}

			// Add child according to item index
			int ch = 0;
			
			
			// check driver first
			for (ch = 0; ch < App.lstNeedUpd.Count; ch++)
			{
				// Only entries with bUpdate set get a row; the other loops do the same for APs and
				// third-party items.
				UpdInfo ui = App.lstNeedUpd[ch];
				if (ui.bUpdate && ui.UpdType == UPDTYPE.DRIVER)
				{
					// ListIdx links the entry to its row, so later code can find it with
					// Children[ui.ListIdx].
					ui.ListIdx = list_idx; // update list index
					ucForm3 f3 = new ucForm3(ui);
					f3.NdIdx = ch;
					f3.NotifyActionEvent += new EventHandler<ucForm3NotifydEventArgs>(ucForm3Action_Handler);
					android_style_upd_stackpanel.Children.Add(f3);
					ui.ListIdx = list_idx;
					// The changed entry is written back into App.lstNeedUpd, as after every change
					// in this class.
					App.lstNeedUpd[ch] = ui;
					list_idx++;
				}
			}
			
			// check AP
			for (ch = 0; ch < App.lstNeedUpd.Count; ch++)
			{
				UpdInfo ui = App.lstNeedUpd[ch];
				if (ui.bUpdate && ui.UpdType == UPDTYPE.AP)
				{
					ui.ListIdx = list_idx; // update list index
					ucForm3 f3 = new ucForm3(ui);
					f3.NdIdx = ch;
					f3.NotifyActionEvent += new EventHandler<ucForm3NotifydEventArgs>(ucForm3Action_Handler);
					android_style_upd_stackpanel.Children.Add(f3);
					App.lstNeedUpd[ch] = ui;
					list_idx++;
				}
			}

			// check Third party util
			for (ch = 0; ch < App.lstNeedUpd.Count; ch++)
			{
				UpdInfo ui = App.lstNeedUpd[ch];
				if (ui.bUpdate && ui.UpdType == UPDTYPE.THIRD_PARTY)
				{
					ui.ListIdx = list_idx; // update list index
					ucForm3 f3 = new ucForm3(ui);
					f3.NdIdx = ch;
					f3.NotifyActionEvent += new EventHandler<ucForm3NotifydEventArgs>(ucForm3Action_Handler);
					android_style_upd_stackpanel.Children.Add(f3);
					ui.ListIdx = list_idx;
					App.lstNeedUpd[ch] = ui;
					list_idx++;
				}
			}

			// Value 4 or 32 in updateFlag sets bUpdDriver, which makes the result view offer a
			// restart after a successful run.
			if ((updateFlag & 4) != 0 || (updateFlag & 32) != 0)
			{
				bUpdDriver = true;
			}
			Tab_grid2.Visibility = Visibility.Hidden;
			grid_3.Visibility = Visibility.Hidden;
			state_info.SetText(App.strInfo58); // The following updates will be installed
			state_info.Visibility = Visibility.Visible;
			grid_4_android_style.Visibility = Visibility.Visible;
			App.eLog.wrLog("Total select updates are " + App.NumOfUpd.ToString());
			// A background thread does not keep the process alive when the window closes.
			upd_thread = new Thread(new ThreadStart(UpdateThread));
			// Prevent deadlock on exit
			upd_thread.IsBackground = true;
			upd_thread.Start();
		}

		/// <summary>
		/// Runs the Windows Update control command first when it is selected, then works through
		/// the selected items.
		/// </summary>
		private void UpdateThread()
		{
			if (bWinUpd)
			{
				App.LaunchApp(App.ctrlExe, "/name Microsoft.WindowsUpdate", true);
			}
			update_gapp_thread();
		}
		
		/// <summary>
		/// Repeatedly picks the first entry in App.lstUpdIdx that waits to update, downloads it,
		/// checks its size and installs it. While only suspended entries remain it polls every 2
		/// seconds so a resumed row is picked up; when none waits or is suspended it leaves the
		/// loop and shows the result.
		/// </summary>
		private void update_gapp_thread()
		{
			for (;;)
			{
				string del_folder = "", dl_name = "";
				bool bRet = false, bFind = false, bLaunch = false;
				int num_of_suspend = 0;

				bCancelDL = false;
				ap_dl_percentage = 0;
				ap_total_size = 0L;
				ap_received_byte = 0L;
				// Ends with cur_upd_ap_idx on the first waiting entry when bFind is set.
				foreach (int upd_idx in App.lstUpdIdx)
				{
					cur_upd_ap_idx = upd_idx;
					UpdInfo ui = App.lstNeedUpd[cur_upd_ap_idx];
					if (ui.UpdState == UPD_STATE.WAIT_TO_UPDATE)
					{
						bFind = true;
						break;
					}
					else if (ui.UpdState == UPD_STATE.USER_SUSPEND)
					{
						num_of_suspend++;
					}
				}
				// Suspended entries keep the thread alive so the user can resume them.
				if (num_of_suspend > 0 && !bFind)
				{
					Thread.Sleep(2000);
					continue;
				}
				else if (!bFind)
				{
					break;
				}
				// ui1 is a working copy; every state change on it is written back to
				// App.lstNeedUpd by index.
				UpdInfo ui1 = App.lstNeedUpd[cur_upd_ap_idx];

				bDowndloadFail = false;
				this.Dispatcher.Invoke(new Action(delegate
				{
					ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
					if (f3 != null)
					{
						f3.Form3State = UpdateState.DownloadStart;
					}
				}));
				// AP items come from a server folder and are installed through the shell; drivers
				// and third-party items are fetched from their own web address into the folder of
				// run_path.
				switch (ui1.UpdType)
				{
					case UPDTYPE.AP:
						bLaunch = true;
						// The "3,ApNum" message is sent before the AP download; "4,ApNum" follows
						// after the item ends.
						msClnt.WriteMailslot("3," + ui1.ApNum.ToString()); // form3
						del_folder = App.tempFolder + "GApp_Upd\\" + ui1.folder + "\\";
						dl_name = App.InsertBuildStr(ui1.new_ver);
						cur_dl_item = del_folder + dl_name;
						http_obj3.DL_File(ui1.folder, dl_name, del_folder);
						break;
					case UPDTYPE.DRIVER:
					case UPDTYPE.THIRD_PARTY:
						cur_dl_item = App.tempFolder + ui1.run_path;
						// For a path like T\DriverUpd\a\setup.exe the download folder is
						// T\DriverUpd\a.
						int idx = cur_dl_item.LastIndexOf('\\');
						if (idx == -1) // Illegle path
						{
							continue;
						}
						del_folder = cur_dl_item.Substring(0, idx);
						http_obj3.DL_File(ui1.web_address, del_folder);
						break;
					default:
						continue;
				}
				// timer1 copies the progress fields into the row every 500 ms while the download
				// runs.
				timer1.Start();
				App.eLog.wrLog(string.Format("wait for {0} download", ui1.name));
				// Released by DL_UI_Completed_Callback3, whether the download succeeded, failed or
				// was cancelled.
				m_AutoEvent.WaitOne();
				// A cancelled item becomes suspended; timer1 was already stopped by the cancel
				// handler.
				if (bCancelDL)	// User press cancel by mannual
				{
					ui1.UpdState = UPD_STATE.USER_SUSPEND;
					App.lstNeedUpd[cur_upd_ap_idx] = ui1;
					continue;
				}
				timer1.Stop();
				this.Dispatcher.Invoke(new Action(delegate
				{
					ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
					if (f3 != null)
					{
						f3.SetProgress(100, ap_received_byte, ap_total_size);
					}
				}));
				Thread.Sleep(1200); // delay to see

				// bDowndloadFail is set by the completion callback for any status other than 1 or
				// 2.
				if (!bDowndloadFail)
				{
					long lfi = 0;
					if (File.Exists(cur_dl_item))
					{
						FileInfo finfo = new FileInfo(cur_dl_item);
						lfi = finfo.Length;
					}

					// A missing file counts as length 0, so it fails unless the expected size is 0
					// too.
					if (ui1.size != lfi)
					{
						App.eLog.wrLog("[err_275]: " + cur_dl_item + " download size not match");
						this.Dispatcher.Invoke(new Action(delegate
						{
							ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
							if (f3 != null)
							{
								f3.Form3State = UpdateState.UpdateFail;
								ui1.bUpdSuc = false;
								ui1.UpdState = UPD_STATE.UPDATE_FAIL;
								App.lstNeedUpd[cur_upd_ap_idx] = ui1;
							}
						}));
						bUpdFail = true;
					}
					else
					{
						this.Dispatcher.Invoke(new Action(delegate
						{
							ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
							if (f3 != null)
							{
								f3.Form3State = UpdateState.Installing;
							}
						}));
						// Drivers and third-party setups are run and waited for; success needs a
						// started process and exit code 0.
						if (ui1.UpdType == UPDTYPE.DRIVER || ui1.UpdType == UPDTYPE.THIRD_PARTY)
						{
							int iRet = 0;
							// The entry is re-read afterwards because MsgReached may have changed
							// it during the run.
							bRet = App.expFunc.LaunchAndWait(cur_dl_item, "", ref iRet, true);
							ui1 = App.lstNeedUpd[cur_upd_ap_idx];
							if (bRet && iRet == 0)
							{
								ui1.bUpdSuc = true;
							}
							else
							{
								ui1.bUpdSuc = false;
								bUpdFail = true;
							}
							// The state becomes DONE even after a failed install; bUpdSuc carries
							// the outcome.
							ui1.UpdState = UPD_STATE.DONE;
							App.lstNeedUpd[cur_upd_ap_idx] = ui1;
							this.Dispatcher.Invoke(new Action(delegate
							{
								ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
								if (f3 != null)
								{
									f3.Form3State = UpdateState.FormCollapse;
								}
							}));
						}
						else
						{
							// ShellRun returns 0 once the AP setup has started; the result comes
							// later through the mailslot.
							if (ShellRun(cur_dl_item, "", ref bRet) == 0) // shellexecute
							{
								// Released by mailslot mode "0", which has already stored bUpdSuc
								// and the reboot flag.
								m_AutoEvent.WaitOne(); // wait apcent complete
								ui1 = App.lstNeedUpd[cur_upd_ap_idx];
								if (!ui1.bUpdSuc)
								{
									bUpdFail = true;
									ui1.UpdState = UPD_STATE.UPDATE_FAIL;
								}
								else
								{
									ui1.UpdState = UPD_STATE.DONE;
								}
								App.lstNeedUpd[cur_upd_ap_idx] = ui1;
								this.Dispatcher.Invoke(new Action(delegate
								{
									ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
									if (f3 != null)
									{
										f3.Form3State = UpdateState.FormCollapse;
									}
								}));
							}
							else
							{
								App.eLog.wrLog("Launch " + cur_dl_item + " error.", true);
							}
						}
					}
				}
				else
				{
					// A failed download ends the item without running any setup.
					ui1.UpdState = UPD_STATE.DOWNLOAD_FAIL;
					App.lstNeedUpd[cur_upd_ap_idx] = ui1;
					this.Dispatcher.Invoke(new Action(delegate
					{
						ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
						if (f3 != null)
						{
							f3.Form3State = UpdateState.FormCollapse;
						}
					}));
					bUpdFail = true;
				}
				// bLaunch is true only for AP items, which get the closing "4,ApNum" message.
				if (bLaunch)
				{
					msClnt.WriteMailslot("4," + ui1.ApNum);
				}
			}
			// A short pause before the result panel replaces the progress rows.
			Thread.Sleep(1000);
			ShwUpdResultCallBack ss = new ShwUpdResultCallBack(delg_ShowUpdResultPanel);
			this.Dispatcher.Invoke(ss);
		}

		/// <summary>
		/// Runs drvUpd\DrvUpd.exe under App.CurrentPath with argument "1", waits for it to exit and
		/// logs a nonzero exit code.
		/// </summary>
		private void UpdateDrvAndThirdTask()
		{
			string exe_path = "drvUpd\\DrvUpd.exe";
			bool bRes = true;
			
			exe_path = exe_path.Insert(0, App.CurrentPath);

			int ret = ShellRun(exe_path, "1", ref bRes, true);
			if (ret != 0)
			{
				App.eLog.wrLog("Launch exe fail - " + exe_path, true);
			}
		}

		/// <summary>
		/// Downloads and flashes the BIOS entry at App.biosIdx while showing progress lines in
		/// txbx_UpdInfo and disabling btn_Cancel2. Flashing runs on FlashBiosThd; this method waits
		/// for it through m_WrBiosEvent and then updates the overall progress or shows the result.
		/// </summary>
		private void UpdateBiosTask()
		{
			// msg_del, ovr_del and prg_del were called from delegate
			ShwMsgCallback msg_del = new ShwMsgCallback(delg_ShwMsg);
			OvrallPrgsCallBack ovr_del = new OvrallPrgsCallBack(delg_OvrPrgs);
			Delg_ShwPrgs prg_del = new Delg_ShwPrgs(delg_ShwPrgs);
			Delg_DisCloseWnd disEn_del = new Delg_DisCloseWnd(delg_DisCloseWnd);
			UpdInfo ui;

			ui = App.lstNeedUpd[App.biosIdx];
            
			string s_str = string.Format("{0} {1} ..... 0%", App.strInfo62, BiosStr);
			byte bios_status = 0;

			// Invoke runs synchronously on the UI thread, so the cancel button is off before the
			// flash thread starts.
			this.Dispatcher.Invoke(disEn_del, true);
			this.Dispatcher.Invoke(msg_del, s_str);
			Thread bios_th;
			bios_th = new Thread(new ThreadStart(FlashBiosThd));
			bios_th.IsBackground = true;
			bios_th.Start();
			timer4.Start();
			// Polls the native status once a second until it returns 2; statuses 0 and 1 are only
			// logged.
			while ((bios_status = App.DownloadStatusForUpdateManager()) != 2)
			{
				switch (bios_status)
				{
					case 0:
						App.eLog.wrLog("Will start download " + BiosStr);
						break;
					case 1:
						App.eLog.wrLog("Download BIOS now");
						break;
				}
				Thread.Sleep(1000);
			}
			timer4.Stop();
			s_str = string.Format("{0}!\r\nFlash {1} ..... 0%", App.strInfo66, BiosStr);
			this.Dispatcher.Invoke(prg_del, s_str); // Prevent counter overflow
			timer4.Start();
			// Blocks until FlashBiosThd sets the event, whether flashing worked or not.
			m_WrBiosEvent.WaitOne();

			this.Dispatcher.Invoke(disEn_del, false);

			// When no other updates are counted the bar is forced to 100 and the result panel
			// follows after 2 seconds.
			if (App.NumOfUpd == 0)
			{
				if (iPercentage != 100)
				{
					this.Dispatcher.Invoke(ovr_del, 100);
				}
				Thread.Sleep(2000); // wait for driver update status
				ShwUpdResultCallBack ss = new ShwUpdResultCallBack(delg_ShowUpdResultPanel);
				this.Dispatcher.Invoke(ss);
			}
			else
			{
				iPercentage += iStep;
				this.Dispatcher.Invoke(ovr_del, iPercentage);
			}
			// Together with App.iRebootImmediate of 1 this makes delg_ShowUpdResultPanel reboot at
			// once.
			App.iBiosUpdated = 1;
		}

		/// <summary>
		/// Ends the processes listed in KillVeldeNo, runs the native BIOS update and stores
		/// success, reboot and the outcome line in the BIOS entry. timer4 is stopped and
		/// m_WrBiosEvent set on both outcomes.
		/// </summary>
		private void FlashBiosThd()
		{
			Delg_ShwPrgs prg_del = new Delg_ShwPrgs(delg_ShwPrgs);
			UpdInfo ui = App.lstNeedUpd[App.biosIdx];

			// Runs before the native update so those processes are gone while flashing.
			KillVeldeNo();
			// A return of 0 means success, which also lowers App.NumOfUpd by one.
			if (App.UpdateBiosByUpdateManager() == 0)
			{
				this.Dispatcher.Invoke(prg_del, string.Format("{0}!\r\n", App.strInfo66));
				App.NumOfUpd--;
				ui.bReboot = true;
				ui.bUpdSuc = true;
			}
			else
			{
				ui.bUpdSuc = false;
				this.Dispatcher.Invoke(prg_del, string.Format("{0}!\r\n", App.strInfo64));
				App.eLog.wrLog("UpdateBiosByUpdateManager() return fail!!", true);
			}
			timer4.Stop();
			App.lstNeedUpd[App.biosIdx] = ui;
			// Lets UpdateBiosTask leave its wait.
			m_WrBiosEvent.Set();
		}

		/// <summary>
		/// Kills every running process whose name matches an entry of apList; a process that cannot
		/// be killed throws out of this method.
		/// </summary>
		private void KillVeldeNo()
		{
			string[] apList = new string[] { "SensorDetector", "VeldeNo" };
			Process[] proc;

			foreach (string ap in apList)
			{
				proc = Process.GetProcessesByName(ap);
				foreach (Process prg in proc)
				{
					prg.Kill();
				}
			}
		}

		/// <summary>
		/// Sets the overall bar and its label, clamping values above 100, so 104 shows as 100.
		/// </summary>
		private void delg_OvrPrgs(int iVal)
		{
			if (iVal > 100)
			{
				iVal = 100;
			}
			prgsBar1.Value = iVal;
			txb_ovrPrgs.Text = App.strInfo76 + string.Format(" ..... {0}%", iVal);
		}
        
        
		/// <summary>
		/// Appends msg to the log text box, logs it and scrolls to the end.
		/// </summary>
		private void delg_ShwMsg(string msg)
		{
			App.eLog.wrLog("[delg_ShwMsg]: " + msg);
			txbx_UpdInfo.Text += msg;
			txbx_UpdInfo.CaretIndex = txbx_UpdInfo.Text.Length;
			txbx_UpdInfo.ScrollToEnd();
			txbx_UpdInfo.Focus();
		}
		
		/// <summary>
		/// Replaces everything after the last ".. " in the text box with str, so "Flash B ..... 0%"
		/// with "45%" becomes "Flash B ..... 45%". Text without that marker is left unchanged.
		/// </summary>
		private void delg_ShwPrgs(string str)
		{
			int idx = -1;

			// The marker is the end of the dotted run written by the progress lines.
			idx = txbx_UpdInfo.Text.LastIndexOf(".. ");
			if (idx == -1)
			{
				return;
			}
			// Keeps the marker's three characters and drops the old value after it.
			txbx_UpdInfo.Text = txbx_UpdInfo.Text.Substring(0, idx + 3);
			txbx_UpdInfo.Text += str; // Overwrite last one
			if (txbx_UpdInfo.CaretIndex != txbx_UpdInfo.Text.Length)
			{
				txbx_UpdInfo.CaretIndex = txbx_UpdInfo.Text.Length;
			}
			txbx_UpdInfo.ScrollToEnd();
			txbx_UpdInfo.Focus();
		}

		/// <summary>
		/// Disables btn_Cancel2 when bDisable is true and enables it otherwise.
		/// </summary>
		private void delg_DisCloseWnd(bool bDisable)
		{
			if (bDisable)
			{
				btn_Cancel2.IsEnabled = false;
			}
			else
			{
				btn_Cancel2.IsEnabled = true;
			}
		}

		/// <summary>
		/// Empties both tab tables, zeroes every counter and clears App.lstNeedUpd so the next
		/// check starts from nothing.
		/// </summary>
		private void ClearAllUpdateItem()
		{
			ClearTable();
			ClearTable2();
			iNumOfUpdAp = 0;
			iNumOfUpdDrv = 0;
			iNumOfUpdThird = 0;
			iNotInstAp = 0;
			iNotInstDrv = 0;
			iNotInstThird = 0;
			drv_start_idx = 0;
			bNewUtil = false;
			bNewBios = false;
			if (App.lstNeedUpd.Count != 0)
			{
				App.lstNeedUpd.Clear();
			}
		}

		/// <summary>
		/// Starts a check from the UI thread: shows the checking grid, tests the connection and,
		/// when online, stops any update thread, clears old results, ends the gcupd process and
		/// starts ChkAllUpdateThread.
		/// </summary>
		private void ChkInternetTask()
		{
			bool bInternetOk = false;

			// Set before the connection test so a second trigger during the test is ignored.
			bIsDuringCheck = true;
			ShowNoInternetMsg(false);
			bInternetOk = App.CheckInternetConnection();
			if (!bInternetOk)
			{
				this.Dispatcher.BeginInvoke((Action)(() =>
				{
					ShowNoInternetMsg(true);
					bIsDuringCheck = false;
				}));
				return;
			}
			// An update still running is aborted before its data is cleared.
			if ((upd_thread != null) && upd_thread.IsAlive)
			{
				upd_thread.Abort();
			}
			ClearAllUpdateItem();
			// The gcupd process is ended before the new check begins.
			App.expFunc.KillProcess("gcupd");
			Thread th;
			th = new Thread(new ThreadStart(ChkAllUpdateThread));
			th.IsBackground = true;
			th.Start();
		}

		/// <summary>
		/// Asks native code whether a newer BIOS exists and, if so, stores its name and the
		/// immediate-reboot setting; errors are only logged.
		/// </summary>
		private void ChkUpdBiosThd()
		{
			uint uType = 64;
			// The 64-byte buffer receives the BIOS name as ASCII text.
			byte[] cBuff = new byte[uType];
			string str = null;

			try
			{
				App.iBiosUpdated = 0;
				BiosStr = "";
				bNewBios = App.BiosUpdateCheck(cBuff, uType);
				if (bNewBios)
				{
					str = System.Text.Encoding.ASCII.GetString(cBuff);
					// Copies characters up to the first NUL, so "ABC\0\0" gives "ABC".
					for (int i = 0; i < str.Length; i++)
					{
						if (str[i] == 0x00)
						{
							break;
						}
						BiosStr += str[i];
					}
					App.iRebootImmediate = App.GetBiosExceptionStatus();
				}
			}
			catch (Exception ex)
			{
				App.eLog.wrLog("[ex030]: ChkUpdBiosThd() fail, " + ex.Message);
			}
		}

		/// <summary>
		/// Handles "mode,payload" mailslot messages: 0 ends an AP setup, 1 names the driver now
		/// running, 2 gives its result, 3 and 4 report install and download progress, 5 reports a
		/// crash. Text without a comma is logged and ignored.
		/// </summary>
		private void MsgReached(object sender, MsgNotifydEventArgs e)
		{
			string mode = "", str = "";
			int idx = 0;
			bool bFind = false;

			App.eLog.wrLog("MsgReached() is called, msg = " + e.Msg);
			// Only the first comma splits mode from payload; later commas stay in the payload.
			idx = e.Msg.IndexOf(',');
			if (idx == -1)
			{
				App.eLog.wrLog("MsgReached() : Invaild string format, msg= " + e.Msg, true);
				return;
			}
			mode = e.Msg.Substring(0, idx);
			str = e.Msg.Substring(idx + 1);

			switch (mode)
			{
				case "0": // Utility setup result
					UpdInfo ui0 = App.lstNeedUpd[cur_upd_ap_idx];
					// Payload "1" also asks for a reboot.
					if (str == "1")
					{
						ui0.bReboot = true;
					}
					// Mode 0 always marks success; the AP entry is the one update_gapp_thread is
					// waiting on.
					ui0.bUpdSuc = true;
					App.lstNeedUpd[cur_upd_ap_idx] = ui0;
					App.eLog.wrLog(string.Format("{0} {1} {2}", App.strInfo58, ui0.name, App.strInfo65));
					// Releases the wait that follows ShellRun in update_gapp_thread.
					m_AutoEvent.Set();
					break;
				// Payload is the driver name, matched against the names of entries in
				// App.lstUpdIdx.
				case "1": // Updating, driver name, setup begin.
					App.eLog.wrLog("Receive driver name -> " + str);
					UpdInfo ui1 = default(UpdInfo);
					// A driver still without a result is counted as failed and removed from
					// App.NumOfUpd.
					if (action != 99 && action != 2)
					{
						bUpdFail = true;
						ui1 = App.lstNeedUpd[last_upd_drv_idx];
						ui1.bUpdSuc = false;
						App.lstNeedUpd[last_upd_drv_idx] = ui1;
						
						this.Dispatcher.Invoke(new Action(delegate
						{
							ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
							if (f3 != null)
							{
								f3.Form3State = UpdateState.FormCollapse;
							}
						}));
						App.NumOfUpd--;
					}
					// Leaves cur_upd_drv_idx on the matching entry; without a match it is set to
					// -1 below.
					for (idx = 0; idx < App.lstUpdIdx.Count; idx++)
					{
						cur_upd_drv_idx = App.lstUpdIdx[idx];
						UpdInfo ui = App.lstNeedUpd[cur_upd_drv_idx];
						if (ui.name == str)
						{
							bFind = true;
							last_upd_drv_idx = cur_upd_drv_idx;
							break;
						}
					}
					// An unknown name makes every later progress message be ignored until a known
					// name arrives.
					if (!bFind)
					{
						cur_upd_drv_idx = -1;
						break;
					}
					ui1 = App.lstNeedUpd[cur_upd_drv_idx];
					this.Dispatcher.Invoke(new Action(delegate
					{
						ucForm3 f3 = android_style_upd_stackpanel.Children[ui1.ListIdx] as ucForm3;
						if (f3 != null)
						{
							f3.Form3State = UpdateState.DownloadStart;
						}
					}));
					// From here a result message is expected.
					action = 1;
					break;
				// Payload is "r,name": r of "1" means reboot, and the name starts at index 2. For
				// "1,Audio" a current entry named Audio is marked successful and needing a reboot.
				case "2": // Updating, setup result.
					if (cur_upd_drv_idx == -1)
					{
						break;
					}
					UpdInfo ui2 = App.lstNeedUpd[cur_upd_drv_idx];
					// A different name marks the current driver as failed.
					if (str.Substring(2) == ui2.name)
					{
						this.Dispatcher.Invoke(new Action(delegate
						{
							ucForm3 f3 = android_style_upd_stackpanel.Children[ui2.ListIdx] as ucForm3;
							if (f3 != null)
							{
								f3.Form3State = UpdateState.FormCollapse;
							}
						}));

						ui2.bUpdSuc = true;
						// The reboot flag is read only when the name matches.
						if (str.Substring(0, 1) == "1")
						{
							ui2.bReboot = true;
						}
					}
					else
					{
						this.Dispatcher.Invoke(new Action(delegate
						{
							ucForm3 f3 = android_style_upd_stackpanel.Children[ui2.ListIdx] as ucForm3;
							if (f3 != null)
							{
								f3.Form3State = UpdateState.FormCollapse;
							}
						}));
						ui2.bUpdSuc = false;
					}
					App.lstNeedUpd[cur_upd_drv_idx] = ui2;
					// Each result lowers the pending count; reaching 0 shows the result panel
					// after 2 seconds.
					App.NumOfUpd--;
					App.eLog.wrLog("NumOfUpd = " + App.NumOfUpd.ToString());
					// Only mode 2 opens the result panel when the count reaches 0.
					if (App.NumOfUpd == 0)
					{
						Thread.Sleep(2000); // wait for driver update result
						App.eLog.wrLog("Call delg_ShowUpdResultPanel() at 0x001");
						ShwUpdResultCallBack ss = new ShwUpdResultCallBack(delg_ShowUpdResultPanel);
						this.Dispatcher.Invoke(ss);
					}
					action = 2;
					break;
				// Switches the current driver's row to its installing state.
				case "3": // Installing setup
					if (cur_upd_drv_idx == -1 || cur_upd_drv_idx >= App.lstNeedUpd.Count)
					{
						break;
					}
					UpdInfo ui3 = App.lstNeedUpd[cur_upd_drv_idx];
					this.Dispatcher.Invoke(new Action(delegate
					{
						ucForm3 f3 = android_style_upd_stackpanel.Children[ui3.ListIdx] as ucForm3;
						if (f3 != null)
						{
							f3.Form3State = UpdateState.Installing;
						}
					}));
					break;
				// Payload is "percent,x,bytes"; the middle field is not read, so "45,x,123456"
				// shows 45% and 123456 bytes.
				case "4": // Downloading setup
					if (cur_upd_drv_idx == -1 || cur_upd_drv_idx >= App.lstNeedUpd.Count)
					{
						break;
					}
					int pos = 0;
					int iPer = 0;
					long lDlSize = 0L;
					bool bFlag = true;
					string prStr = "";
					UpdInfo ui4 = App.lstNeedUpd[cur_upd_drv_idx];
					// No comma, or a percent that does not parse, ends handling without touching
					// the row.
					pos = str.IndexOf(',', pos);
					if (pos == -1)
					{
						break;
					}
					// The percent is the text before the first comma.
					prStr = str.Substring(0, pos);
					pos += 1;
					bFlag = Int32.TryParse(prStr, out iPer);
					if (!bFlag)
					{
						break;
					}
					// The byte count is the text after the second comma; if it does not parse it
					// stays 0.
					pos = str.IndexOf(',', pos);
					if (pos == -1)
					{
						break;
					}
					// The total shown is the entry's expected size.
					prStr = str.Substring(pos + 1);
					bFlag = Int64.TryParse(prStr, out lDlSize);
					this.Dispatcher.Invoke(new Action(delegate
					{
						ucForm3 f3 = android_style_upd_stackpanel.Children[ui4.ListIdx] as ucForm3;
						if (f3 != null)
						{
							if (f3.Form3State != UpdateState.Downloading)
							{
								f3.Form3State = UpdateState.Downloading;
							}
							f3.SetProgress(iPer, lDlSize, ui4.size);
						}
					}));
					break;
				// A crash marks the driver failed and lowers the pending count, without opening
				// the result panel.
				case "5": // directly crash, no percentage show
					if (cur_upd_drv_idx == -1)
					{
						break;
					}
					UpdInfo ui5 = App.lstNeedUpd[cur_upd_drv_idx];
					bUpdFail = true;
					ui5.bUpdSuc = false;
					App.lstNeedUpd[cur_upd_drv_idx] = ui5;
					
					this.Dispatcher.Invoke(new Action(delegate
					{
						ucForm3 f3 = android_style_upd_stackpanel.Children[ui5.ListIdx] as ucForm3;
						if (f3 != null)
						{
							f3.Form3State = UpdateState.DownloadFail;
							// The sleep runs inside Invoke on the UI thread, so the failure state
							// stays on screen for 2 seconds.
							System.Threading.Thread.Sleep(2000); // delay to see
							f3.Form3State = UpdateState.FormCollapse;
						}
					}));
					App.NumOfUpd--;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Switches from the progress grid to the result grid. If any update failed, only failed
		/// selected items are listed; otherwise successful ones are listed and the first needing a
		/// reboot, or any run with bUpdDriver set, reveals the restart controls.
		/// </summary>
		private void delg_ShowUpdResultPanel()
		{
			int i = 0;
			
			if (btn_Restart.Visibility == Visibility.Visible)
			{
				txb_RestartMsg.Visibility = Visibility.Hidden;
				btn_Restart.Visibility = Visibility.Hidden;
			}
			grid_4_android_style.Visibility = Visibility.Collapsed;
			grid_5.Visibility = Visibility.Visible;
			// One failure anywhere changes both the heading and which items are listed.
			if (bUpdFail)
			{
				state_info.SetText(App.strInfo57); // Some updates have failed, please try after again.
			}
			else
			{
				state_info.SetText(App.strInfo52); // The update has completed successfully.
			}
			for (i = 0; i < App.lstNeedUpd.Count; i++)
			{
				UpdInfo ui = App.lstNeedUpd[i];
				// Failed runs list names only and never offer a restart.
				if (bUpdFail)
				{
					if (ui.bUpdate && !ui.bUpdSuc)
					{
						txbx_UpdResult.Text += ui.name + "\r\n";
					}
				}
				else
				{
					if (ui.bUpdate && ui.bUpdSuc)
					{
						if (ui.UpdType == UPDTYPE.BIOS)
						{
							txbx_UpdResult.Text += BiosStr + "\r\n";
						}
						else
						{
							txbx_UpdResult.Text += ui.name + "\r\n";
						}
						// bNeedReboot makes the restart controls appear once per run.
						if (!bNeedReboot)
						{
							if (ui.bReboot || bUpdDriver)
							{
								bNeedReboot = true;
								txb_RestartMsg.Visibility = Visibility.Visible;
								btn_Restart.Visibility = Visibility.Visible;
							}
						}
					}
				}
			}
			// Reboots at once when the BIOS was updated and App.iRebootImmediate is 1.
			if (App.iRebootImmediate == 1 && App.iBiosUpdated == 1)
			{
				dmLib.PowerFunc.PwrFunc.PwrFun(PWR_FUNC.REBOOT);
			}
		}
		
        /// <summary>
        /// Handles a row's cancel or resume: cancel marks the entry suspended and, if its row is
        /// the one downloading now, cancels the download; resume marks it waiting so
        /// update_gapp_thread picks it up within its 2 second poll.
        /// </summary>
        private void ucForm3Action_Handler(object sender, ucForm3NotifydEventArgs args)
        {
        	// iNdIdx is the entry index in App.lstNeedUpd and uFIdx the row index in the stack
        	// panel.
        	if (args.bCancel)
        	{
        		UpdInfo ui = App.lstNeedUpd[args.iNdIdx];
        		ui.UpdState = UPD_STATE.USER_SUSPEND;
        		App.lstNeedUpd[args.iNdIdx] = ui;
        		this.Dispatcher.Invoke(new Action(delegate
        		{
					ucForm3 f3 = android_style_upd_stackpanel.Children[args.uFIdx] as ucForm3;
					if (f3 != null)
					{
						f3.Form3State = UpdateState.UserSuspend;
						android_style_upd_stackpanel.Children[args.uFIdx] = f3;
					}
				}));
        		ui = App.lstNeedUpd[cur_upd_ap_idx];
        		// Only the row of the current item stops the running download; other rows just
        		// change state.
        		if (ui.ListIdx == args.uFIdx)
        		{
	        		http_obj3.CancelAsyncDL();
					timer1.Stop();
					bCancelDL = true;
        		}
        	}
        	else
        	{
        		// Resume changes the entry and the row inside one UI-thread call.
        		this.Dispatcher.Invoke(new Action(delegate
				{
        			UpdInfo ui = App.lstNeedUpd[args.iNdIdx];
	        		ui.UpdState = UPD_STATE.WAIT_TO_UPDATE;
	        		App.lstNeedUpd[args.iNdIdx] = ui;
	        		ucForm3 f3 = android_style_upd_stackpanel.Children[args.uFIdx] as ucForm3;
					f3.Form3State = UpdateState.WaitForDownload;
					android_style_upd_stackpanel.Children[args.uFIdx] = f3;
				}));
        	}
        }
        
		/// <summary>
		/// Runs every 500 ms on the UI thread while a download is active and copies the latest
		/// percentage and byte counts into the current row.
		/// </summary>
		private void timer1_handler(object sender, EventArgs e)
		{
			UpdInfo ui = App.lstNeedUpd[cur_upd_ap_idx];
			App.eLog.wrLog("[msg_748]: timer1_handler() is called.");
			this.Dispatcher.Invoke(new Action(delegate
			{
				ucForm3 f3 = android_style_upd_stackpanel.Children[ui.ListIdx] as ucForm3;
				if (f3 != null)
				{
					if (f3.Form3State != UpdateState.Downloading)
					{
						f3.Form3State = UpdateState.Downloading;
					}
					f3.SetProgress(ap_dl_percentage, ap_received_byte, ap_total_size);
				}
			}));
		}

		/// <summary>
		/// Advances a text percentage by one per tick up to 99, then stops the timer.
		/// </summary>
		private void timer3_handler(object sender, EventArgs e)
		{
			if (iPerc < 99)
			{
				iPerc++;
				Delg_ShwPrgs prg_del = new Delg_ShwPrgs(delg_ShwPrgs);
				this.Dispatcher.Invoke(prg_del, iPerc + "%");
			}
			else
			{
				timer3.Stop();
			}
		}

		/// <summary>
		/// Every 500 ms reads the native progress and writes it over the last value in the log text
		/// box; other progress types are ignored.
		/// </summary>
		private void timer4_handler(object sender, EventArgs e)
		{
			Delg_ShwPrgs prg_del = new Delg_ShwPrgs(delg_ShwPrgs);
			int emType = 0, percentage = 0;

			App.GetProgressStatusForAppCenter(ref emType, ref percentage);
			//emType 1 = EMBIOS_UPDATING, 3 = EMTOOLKIT
			if ((emType == 1) || (emType == 3))
			{
				this.Dispatcher.Invoke(prg_del, percentage + "%");
			}
		}

		/// <summary>
		/// One-shot start of an automatic check when the panel is idle.
		/// </summary>
		private void timer5_handler(object sender, EventArgs e)
		{
			timer5.Stop();
			if (!(bIsDuringCheck || UpdatingNow() || DisplayUpdateResultNow()))
			{
				// Clears any stale signal so the first wait of the new check waits for its own
				// download.
				m_AutoEvent.Reset();
				this.Dispatcher.BeginInvoke((Action)(() =>
				{
					ChkInternetTask();
				}));
			}
		}

		/// <summary>
		/// Task body: starts the driver search and polls once a second until
		/// Drv_Obj_Search_Success_Fun sets bDrvChkFinish.
		/// </summary>
		private void ChkUpdDrvInfoThd()
		{
			bDrvChkFinish = false;
			App.eLog.wrLog("[msg_114]: Drv_Obj.Get_Update_List() start.");
			Drv_Obj.Get_Update_List(true);
			// No timeout here; only the two-minute WaitAll in CheckAllUpdate limits how long the
			// check waits on it.
			while (!bDrvChkFinish)
			{
				Thread.Sleep(1000);
			}
			App.eLog.wrLog("[msg_115]: Drv_Obj.Get_Update_List() done.");
		}

		/// <summary>
		/// Downloads the server folder list, copies it to a private file and parses every folder
		/// name, then fetches each folder's version data through GetApUpdInfo. Access to the shared
		/// list file is serialized through App.bfListXml_InUse.
		/// </summary>
		private void EnumApOnServer()
		{
			List<string> lstAp = new List<string>();
			
			App.eLog.wrLog("[msg_186]: EnumApOnServer() start");
			if (lstSrvUpdInfo.Count != 0)
			{
				lstSrvUpdInfo.Clear();
			}
			if (http_obj3 != null)
			{
				// cur_dl_item is used by the completion callback's log lines.
				cur_dl_item = App.XmlApList; // fListXml.xml
				// to avoid collision from gcao, waiting fListXml.xml then read
				App.eLog.wrLog("[msg_921]: Waiting for fListXml.xml token");
				// Polls once a second until the other user of the list file releases the token.
				while(App.bfListXml_InUse)
				{
					Thread.Sleep(1000);
				}
				// Taken before the old file is deleted so nobody reads it mid-download.
				App.bfListXml_InUse = true; // take fListXml.xml token
				if (File.Exists(App.XmlApList))
				{
					try
					{
						// The old copy is deleted so a failed download cannot leave stale data
						// behind.
						File.Delete(App.XmlApList);
					}
					catch (Exception ex)
					{
						App.eLog.wrLog("[ex381]: Delete fList.xml fail, " + ex.Message, false);
					}
				}
				// The download runs on a pool thread while this thread waits for the completion
				// callback.
				Task.Factory.StartNew(() =>
				{
					http_obj3.DL_File("", "fList.xml", App.tempFolder);
				});
				m_AutoEvent.WaitOne();
				// A missing file releases the token and skips all AP updates.
				if (!File.Exists(App.XmlApList))
				{
					App.eLog.wrLog("Miss fList.xml, skip ap update", true);
					App.bfListXml_InUse = false; // release fListXml.xml token
					return;
				}
				try
				{
					// The token is released in finally, so it is freed even if the copy fails.
					try
					{
						File.Copy(App.XmlApList, fListXml_copy2, true); // overwrite == true
					}
					finally
					{
						App.bfListXml_InUse = false; // release fListXml.xml token
					}
					App.eLog.wrLog("[msg_922]: Release fListXml.xml token");
					XmlDocument xd;
					xd = new XmlDocument();
					xd.XmlResolver = null;
					xd.Load(fListXml_copy2);

					// Each folder element's name attribute is one server folder; a missing
					// attribute throws into the outer catch.
					foreach (XmlNode node in xd.SelectNodes("/xml_data/folder_list/folder"))
					{
						string del_folder = node.Attributes["name"].Value;
						lstAp.Add(del_folder);
					}
					// No folders means no AP updates.
					if (lstAp.Count < 1)
					{
						App.eLog.wrLog("lstFolder1.Count  == 0, skip ap update", true);
						return;
					}
					GetApUpdInfo(lstAp);
				}
				catch (Exception ex)
				{
					App.eLog.wrLog("[ex423]: Read fList.xml date fail,  " + ex.Message, false);
				}
			}
			App.eLog.wrLog("[msg_187]: EnumApOnServer() end");
		}

		/// <summary>
		/// For each folder, downloads icon.png only if not present yet, always downloads ver2.ini
		/// and parses it with ReadIni2. An exception for one folder is logged and the loop goes on.
		/// </summary>
		private void GetApUpdInfo(List<string> lstAp)
		{
			if (http_obj3 != null)
			{
				foreach (string folder in lstAp)
				{
					try
					{
						string dest_path = App.tempFolder + folder + "\\";
						cur_dl_item = dest_path + "icon.png";
						// Each started download is matched by one wait on m_AutoEvent.
						if (!File.Exists(cur_dl_item)) // Not downloaded 
						{
							Task.Factory.StartNew(() =>
							{
								http_obj3.DL_File(folder, "icon.png", dest_path);
							});
							m_AutoEvent.WaitOne();
						}
						// ver2.ini is fetched each time so the version data is current.
						cur_dl_item = dest_path + "ver2.ini";
						Task.Factory.StartNew(() =>
						{
							http_obj3.DL_File(folder, "ver2.ini", dest_path);
						});
						// ReadIni2 runs even if the download failed; a missing ini just returns
						// false.
						m_AutoEvent.WaitOne();
						if (!ReadIni2(App.tempFolder, folder)) // use new ini format
						{
							App.eLog.wrLog("Read ini fail(" + App.tempFolder + folder + ")", true);
						}
					}
					catch (Exception ex)
					{
						App.eLog.wrLog("[ex167]: " + ex.Message, true);
					}
				}
			}
		}

		/// <summary>
		/// Parses folder\ver2.ini into a VerInfo and adds it to lstSrvUpdInfo. ApName, Ver and
		/// ApNum are required; without any of them it returns false and adds nothing.
		/// </summary>
		private bool ReadIni2(string path, string folder)
		{
			string ini_path = path + folder + "\\ver2.ini";
			VerInfo vi;
			vi = default(VerInfo);
			StringBuilder strTmp = new StringBuilder(512);

			if (!File.Exists(ini_path))
			{
				return false;
			}
			try
			{
				// The default "unknown" marks a missing key.
				App.GetPrivateProfileString("Info", "ApName", "unknown", strTmp, 512, ini_path);
				vi.dicDesc = new Dictionary<string, string>();
				vi.Name = strTmp.ToString();
				if (vi.Name == "unknown")
				{
					return false;
				}
				vi.folder = folder;
				vi.icon_path = path + folder + "\\icon.png";
				App.GetPrivateProfileString("Info", "Ver", "unknown", strTmp, 512, ini_path);
				vi.ver = strTmp.ToString();
				if (vi.ver == "unknown")
				{
					return false;
				}
				// -1 is the default, meaning ApNum is absent.
				vi.ApNum = App.GetPrivateProfileInt("Info", "ApNum", -1, ini_path);
				if (vi.ApNum == -1)
				{
					return false;
				}
				App.GetPrivateProfileString("Info", "Size", "0", strTmp, 512, ini_path);
				string sTmp = strTmp.ToString();
				// A missing or bad Size leaves vi.size at 0.
				Int64.TryParse(sTmp, out vi.size);

				// Fills the build date and, through the ref, the minor number used by ChkUpdate.
				vi.dt = App.GetBuildDate(vi.ver, ref vi.minor);
				
				App.eLog.wrLog("Server version: " + vi.folder + " " + vi.ver, true);

				// The English text is the fallback for every other language below.
				App.GetPrivateProfileString("Description", "eng", "unknown", strTmp, 512, ini_path);
				string def_desc = strTmp.ToString();
				vi.dicDesc.Add("eng", def_desc);
				
				// Each language key defaults to the English text when absent.
				App.GetPrivateProfileString("Description", "ara", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("ara", strTmp.ToString());

				App.GetPrivateProfileString("Description", "chs", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("chs", strTmp.ToString());

				App.GetPrivateProfileString("Description", "cht", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("cht", strTmp.ToString());

				App.GetPrivateProfileString("Description", "fra", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("fra", strTmp.ToString());

				App.GetPrivateProfileString("Description", "ger", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("ger", strTmp.ToString());

				App.GetPrivateProfileString("Description", "ind", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("ind", strTmp.ToString());

				App.GetPrivateProfileString("Description", "ita", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("ita", strTmp.ToString());

				App.GetPrivateProfileString("Description", "jap", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("jap", strTmp.ToString());

				App.GetPrivateProfileString("Description", "kor", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("kor", strTmp.ToString());

				App.GetPrivateProfileString("Description", "per", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("per", strTmp.ToString());

				App.GetPrivateProfileString("Description", "pol", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("pol", strTmp.ToString());

				App.GetPrivateProfileString("Description", "por", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("por", strTmp.ToString());

				App.GetPrivateProfileString("Description", "rus", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("rus", strTmp.ToString());

				App.GetPrivateProfileString("Description", "spa", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("spa", strTmp.ToString());

				App.GetPrivateProfileString("Description", "swe", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("swe", strTmp.ToString());

				App.GetPrivateProfileString("Description", "tha", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("tha", strTmp.ToString());
				
				App.GetPrivateProfileString("Description", "tur", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("tur", strTmp.ToString());
				
				App.GetPrivateProfileString("Description", "vie", def_desc, strTmp, 512, ini_path);
				vi.dicDesc.Add("vie", strTmp.ToString());

				lstSrvUpdInfo.Add(vi);
			}
			catch (Exception ex)
			{
				App.eLog.wrLog("[ex3]: ReadIni() thrown an exception, " + ex.Message, true);
				return false;
			}
			return true;
		}

       /// <summary>
       /// Starts Exe through the shell with hidden windows. Returns the exit code when bWait is
       /// true, otherwise 0 if Start reported a new process and 1 if not; any exception returns 1.
       /// bSuc receives Start's return value.
       /// </summary>
       private int ShellRun(string Exe, string strCmd, ref bool bSuc, bool bWait = false)
		{
			int ret = 0;
			Process p = new Process();
			ProcessStartInfo sInfo = new ProcessStartInfo();
			sInfo.FileName = Exe;
			sInfo.Arguments = strCmd;
			sInfo.CreateNoWindow = true;
			// Shell execute lets non-executable files open with their associated program.
			sInfo.UseShellExecute = true;
			sInfo.WindowStyle = ProcessWindowStyle.Hidden;
			p.StartInfo = sInfo;

			try
			{
				bSuc = p.Start();
				// Waiting blocks the calling thread until the process exits.
				if (bWait)
				{
					p.WaitForExit();
					ret = p.ExitCode;
				}
				else
				{
					// Process.Start returns false when no new process was created.
					ret = bSuc ? 0 : 1;
				}
			}
			catch (Exception ex)
			{
				App.eLog.wrLog("[ex245]: ShellRun " + Exe + " fail, " + ex.Message);
				// On an exception bSuc keeps whatever it held before.
				ret = 1;
			}
			// Close frees the handle and does not end the started process.
			p.Close();
			return ret;
		}
		    
		/// <summary>
		/// Keeps both Windows Update items and bWinUpd in step.
		/// </summary>
		private void SetWUItemState(bool bChecked)
		{
			if (bChecked)
			{
				wu_item1.IsSelected = wu_item2.IsSelected = true;
				bWinUpd = true;
			}
			else
			{
				wu_item1.IsSelected = wu_item2.IsSelected = false;
				bWinUpd = false;
			}
		}
        
		/// <summary>
		/// Select-all on a driver expander turns Windows Update off and expands the list, since
		/// StartUpdate ignores driver choices while Windows Update is on.
		/// </summary>
		private void select_all(object sender, EventArgs e)
		{
			ucExpander ue = sender as ucExpander;
			if (ue == null)
			{
				return;
			}
			string name = ue.Name;
			// Expanders are told apart by their XAML names.
			if (name == "expander_Drv" || name == "expander_Drv2")
			{
				SetWUItemState(false);
				ue.Expand(true);
			}
			ue.SelectAllItem();
		}
        
		/// <summary>
		/// Choosing one driver also turns Windows Update off.
		/// </summary>
		private void ChildItemSelected(object sender, EventArgs e)
		{
			ucExpander ue = sender as ucExpander;
			if (ue == null)
			{
				return;
			}
			string name = ue.Name;
			if (name == "expander_Drv" || name == "expander_Drv2")
			{
				SetWUItemState(false);
			}
		}
        
		/// <summary>
		/// Ends a download: status 1 is success, 2 is cancellation, anything else sets
		/// bDowndloadFail. Every status signals m_AutoEvent so the waiting thread goes on.
		/// </summary>
		private void DL_UI_Completed_Callback3(HTTP_DL_LIB.DL_Status_str Dl_status)
		{
			if (Dl_status.DL_Status == 1)
			{
				App.eLog.wrLog("Download " + cur_dl_item + " success2.", true);
			}
			else if (Dl_status.DL_Status == 2)
			{
				App.eLog.wrLog("Download " + cur_dl_item + " cancel.", true);
			}
			else
			{
				// The flag is cleared only by update_gapp_thread before its next download.
				bDowndloadFail = true;
			}
			// Reached on every status, so a waiting thread never stays blocked after a callback.
			m_AutoEvent.Set();
		}
		
        /// <summary>
        /// Stores the latest progress for timer1_handler.
        /// </summary>
        private void DL_UI_Callback3(HTTP_DL_LIB.DL_Status_str Dl_status)
        {
			ap_dl_percentage = Dl_status.ProgressPercentage;
			ap_received_byte = Dl_status.BytesReceived;
			ap_total_size = Dl_status.TotalBytesToReceive;
        }
		
        /// <summary>
        /// Reads installed utilities from subkeys under a fixed path of rootkey into lstLocUpdInfo;
        /// the subkey name becomes the folder. A missing path leaves the list empty.
        /// </summary>
        private void ReadLocUtilInfo(RegistryKey rootkey)
		{
			RegistryKey key = null;
			string path = null, subkeyPath = null;

			if (lstLocUpdInfo.Count != 0)
			{
				lstLocUpdInfo.Clear();
			}
			// The path used depends on whether rootkey is LocalMachine.
			if (rootkey == Registry.LocalMachine)
			{
				path = "SOFTWARE\\NORRANO\\APPCENTER\\APINFO\\";
			}
			else
			{
				path = @"Software\Norrano\";
			}
			try
			{
				// Opened read-only; null means the path does not exist.
				key = rootkey.OpenSubKey(path);
				if (key == null)
				{
					return;
				}
				// Names are taken before the key is closed; each subkey is opened again below.
				string[] subkeyNames = key.GetSubKeyNames();
				key.Close();
				if (subkeyNames.Length > 0)
				{
					foreach (string utilKeyName in subkeyNames)
					{
						bool bFound = false;
						subkeyPath = path + utilKeyName;
						VerInfo vi;
						vi = default(VerInfo);
						vi.folder = utilKeyName;
						try
						{
							// using closes the subkey even when continue leaves the block early.
							using (key = rootkey.OpenSubKey(subkeyPath))
							{
								if (key == null)
								{
									continue;
                                }
                                vi.Name = (string)key.GetValue("Name", "");
                                vi.ver = (string)key.GetValue("Version", "");
                                // ApNum must be stored as an integer; another type throws and the
                                // catch skips this subkey.
                                vi.ApNum = (int)key.GetValue("ApNum", -1);
                                // Entries without name, version or number are skipped.
                                if (vi.Name == "" || vi.ver == "" || vi.ApNum == -1)
                                {
                                    continue;
                                }
                                App.eLog.wrLog("Local version: " + vi.Name + " " + vi.ver + " " + vi.ApNum, true);
                                vi.dt = App.GetBuildDate(vi.ver, ref vi.minor);
                                // With several subkeys sharing an ApNum only the first is kept.
                                foreach (VerInfo vInfo in lstLocUpdInfo)
                                {
                                    if (vInfo.ApNum == vi.ApNum)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (!bFound)
                                {
                                    lstLocUpdInfo.Add(vi);
                                }
							}
						}
						catch (Exception e)
						{
							App.eLog.wrLog("[ex011]: - " + e.Message, true);
							continue;
						}
					}
				}
			}
			catch (Exception exX)
			{
				string str = "ex113 - " + exX.Message;
				App.eLog.wrLog(str, true);
			}
		}
		#region Form Control Item Event

		/// <summary>
		/// Handles every button of the panel by its XAML name.
		/// </summary>
		private void btn_Click(object sender, RoutedEventArgs e)
		{
			Button btn = sender as Button;

			if (btn == null)
			{
				return;
			}
			switch (btn.Name)
			{
				case "btn_Liveupdate":
					// A click during a running check is ignored.
					if (bIsDuringCheck)
					{
						break;
					}
					// Clears any leftover signal before the new check waits on the event.
					m_AutoEvent.Reset();
					ChkInternetTask();
					break;
				// Leaves the result tabs and brings back the Live Update button.
				case "btn_Cancel":
					if (grid_1.Visibility == Visibility.Visible)
					{
						grid_1.Visibility = Visibility.Hidden;
					}
					update_Tab.bShowNumCircle = false;
					update_Tab.bDisable = true;
					notInst_Tab.bShowNumCircle = false;
					notInst_Tab.bDisable = true;
					scrolV_UpdPanel.Visibility = Visibility.Hidden;
					scrolV_notInstPanel.Visibility = Visibility.Hidden;
					btn_StartUpdate.Visibility = Visibility.Hidden;
					btn_Cancel.Visibility = Visibility.Hidden;
					btn_Liveupdate.Visibility = Visibility.Visible;
					break;
				// Cancels the download, aborts the update thread and returns from the progress
				// view to the start view.
				case "btn_Cancel2":
				case "btn_Cancel3":
					http_obj3.CancelAsyncDL();
					if (timer1.IsEnabled) timer1.Stop();
					// upd_thread is the thread started by StartUpdate.
					if (upd_thread.IsAlive) upd_thread.Abort();
					update_Tab.bShowNumCircle = false;
					update_Tab.bDisable = true;
					notInst_Tab.bShowNumCircle = false;
					notInst_Tab.bDisable = true;
					state_info.Visibility = Visibility.Hidden;
					scrolV_UpdPanel.Visibility = Visibility.Hidden;
					scrolV_notInstPanel.Visibility = Visibility.Hidden;
					btn_StartUpdate.Visibility = Visibility.Hidden;
					btn_Cancel.Visibility = Visibility.Hidden;
					btn_Liveupdate.Visibility = Visibility.Visible;
					grid_4_android_style.Visibility = Visibility.Hidden;
					Tab_grid2.Visibility = Visibility.Visible;
					grid_3.Visibility = Visibility.Visible;
					break;
				case "btn_StartUpdate":
					StartUpdate();
					break;
				// Clears both text boxes and returns from the result view to the start view.
				case "btn_Finish":
					update_Tab.bShowNumCircle = false;
					update_Tab.bDisable = true;
					notInst_Tab.bShowNumCircle = false;
					notInst_Tab.bDisable = true;
					state_info.Visibility = Visibility.Hidden;
					scrolV_UpdPanel.Visibility = Visibility.Hidden;
					scrolV_notInstPanel.Visibility = Visibility.Hidden;
					btn_StartUpdate.Visibility = Visibility.Hidden;
					btn_Cancel.Visibility = Visibility.Hidden;
					btn_Liveupdate.Visibility = Visibility.Visible;
					grid_5.Visibility = Visibility.Hidden;
					txbx_UpdInfo.Text = "";
					txbx_UpdResult.Text = "";
					Tab_grid2.Visibility = Visibility.Visible;
					grid_3.Visibility = Visibility.Visible;
					break;
				// Reboots the computer right away.
				case "btn_Restart":
					dmLib.PowerFunc.PwrFunc.PwrFun(PWR_FUNC.REBOOT);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Hover highlighting applies only to enabled tabs that are not selected.
		/// </summary>
		private void tabbtn2_MouseEnter(object sender, MouseEventArgs e)
		{
			ucTabBtn tpb = sender as ucTabBtn;
			if (tpb == null) return;

			if (tpb.bDisable || tpb.bIsSelected) return;
				tpb.SetHoverState(true);
		}
        
		private void tabbtn2_MouseLeave(object sender, MouseEventArgs e)
		{
			ucTabBtn tpb = sender as ucTabBtn;
			if (tpb == null) return;

			if (tpb.bDisable || tpb.bIsSelected) return;
				tpb.SetHoverState(false);
		}
        
		/// <summary>
		/// Records which tab was pressed; Handled stops the press from reaching parent elements.
		/// </summary>
		private void tabbtn2_MouseLButtonDown(object sender, MouseButtonEventArgs e)
		{
			ucTabBtn tpb = sender as ucTabBtn;
			if (tpb == null) return;
			if (tpb.bDisable || tpb.bIsSelected) return;
			switch (tpb.Name)
			{
				case "update_Tab":
					updTabPressed = true;
					break;
				case "notInst_Tab":
					notInstTabPressed = true;
					break;
				default:
					break;
			}
			e.Handled = true;
		}
        
		/// <summary>
		/// Switches tabs only if the button went down on the same tab, so a press started elsewhere
		/// does nothing.
		/// </summary>
		private void tabbtn2_MouseLButtonUp(object sender, MouseButtonEventArgs e)
		{
			ucTabBtn tpb = sender as ucTabBtn;
			if (tpb == null) return;
			if (tpb.bDisable || tpb.bIsSelected) return;
			switch (tpb.Name)
			{
				case "update_Tab":
					// The pressed flag is cleared after the switch.
					if (updTabPressed)
					{
						Tab_Switch();
						updTabPressed = false;
					}
					break;
				case "notInst_Tab":
					if (notInstTabPressed)
					{
						Tab_Switch();
						notInstTabPressed = false;
					}
					break;
				default:
					break;
			}
		}
		#endregion Form Control Item Event

		/// <summary>
		/// Keeps the two Windows Update items in step and applies the choice to the driver lists:
		/// selecting it unchecks and collapses them, clearing it expands them.
		/// </summary>
		private void NotifyWUItemSelected(object sender, EventArgs e)
		{
			WinUpdItem wi = sender as WinUpdItem;
			if (wi == null)
			{
				return;
			}
			// The other item is set to match the one clicked.
			if (wi.Name == "wu_item1")
			{
				bWinUpd = wu_item2.IsSelected = wi.IsSelected;
			}
			else
			{
				bWinUpd = wu_item1.IsSelected = wi.IsSelected;
			}
			// In this branch IsSelected is true, so both driver lists are unchecked.
			if (bWinUpd)
			{
				expander_Drv.CheckedAllItem(!wi.IsSelected);
				expander_Drv2.CheckedAllItem(!wi.IsSelected);
				if (expander_Drv.Visibility == Visibility.Visible)
				{
					expander_Drv.Expand(false);
				}
				if (expander_Drv2.Visibility == Visibility.Visible)
				{
					expander_Drv2.Expand(false);
				}
			}
			else
			{
				// Clearing Windows Update only expands visible driver lists; no driver is checked
				// here.
				if (expander_Drv.Visibility == Visibility.Visible)
				{
					expander_Drv.Expand(true);
				}
				if (expander_Drv2.Visibility == Visibility.Visible)
				{
					expander_Drv2.Expand(true);
				}
			}
		}

		private void android_style_upd_stackpanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}
        
		private void android_style_upd_stackpanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
		}
	}
}
