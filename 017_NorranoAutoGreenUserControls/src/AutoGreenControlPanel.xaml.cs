/*
 * A WPF user control that lets the user pick an energy-saving mode, choose and pair a Bluetooth
 * device, tune device-scan settings and change the Windows account password. Each choice is saved
 * through a shared AutoGreenConfig object, and a background executable is started or killed to
 * match the mode. The constructor loads language, font and skin resources and starts WMI registry
 * watchers that reapply them when they change; InitObjects then creates the config, Bluetooth and
 * discovery helpers that the event handlers share. Loaded moves the working directory to the
 * assembly's folder, registers for USB notifications and launches the background process unless
 * the mode is Disable; Unloaded and dispatcher shutdown undo these steps. Selecting a device takes
 * two steps: a preview mouse-down records the previously selected row in m_selectedDeviceIndex,
 * and the Checked handler or the pairing callback then saves the new device and clears that
 * earlier row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Interop;

using Norrano.AutoGreen.PowerSchemes;
using Norrano.SystemManagement;
using Norrano.SystemManagement.Authorization;
using EnergySavingMode = Norrano.AutoGreen.EnergySavingModes;

using Norrano.UserControls;
using Norrano.UserControls.ControlHelper;
using Norrano.UserControls.Diagnostics;
using Norrano.MultiLanguage;
using Norrano.USB;

namespace Norrano.AutoGreen.UserControls
{
	/// <summary>
	/// Interaction logic for AutoGreenControlPanel.xaml
	/// </summary>
	public partial class AutoGreenControlPanel : System.Windows.Controls.UserControl
	{
		#region DELEGATE FUNCTIONS

		/// <summary>
		/// These delegate types exist only so that methods can be passed to Dispatcher.Invoke with
		/// typed arguments. OnChangeFontStyle wraps the language-dependent layout and font methods,
		/// OnChangeSkinColor wraps ChangeSkin, and OnRemoveBlueToothDeviceInfo wraps
		/// RemoveBlueToothDeviceInfo.
		/// </summary>
		private delegate void OnChangeFontStyle(string languageAbbreviation);
		private delegate void OnChangeSkinColor(GuiSkinColor newSkinColor);
		private delegate void OnRemoveBlueToothDeviceInfo(int btDeviceIndex, bool bForceRefresh);
		#endregion

		#region MEMBER VARIABLES

		/// <summary>
		/// Title used for every CustomMessageBox this control shows.
		/// </summary>
		private const string STR_PROJECT_NAME = "Auto Green";
		private const string STR_REG_PROJECT_NAME = "AutoGreen";
		private const string STR_PROJECT_RESOURCE_NAME = "Norrano.AutoGreen.UserControls";
		/// <summary>
		/// The STR_NODE_* values are node names that MultiLanguageResource.GetString looks up. They
		/// return the localized busy-indicator texts and error texts.
		/// </summary>
		private const string STR_NODE_NOTIFY_DISCOVERING_BTDEVICES = "DiscoveringBluetoothDevices";
		private const string STR_NODE_NOTIFY_BT_PARING = "BluetoothParing";
		private const string STR_NODE_AUTHENTICATION_ERROR = "ErrorAuthentication";
		private const string STR_NODE_DONGLE_NOTEXIST_ERROR = "ErrorDongleNotExist";
		private const string STR_NODE_DEVICE_NOTFOUND_ERROR = "ErrorDeviceNotFound";
		/// <summary>
		/// Multiplier that InitGroupBoxBtDevice uses when it is called with zero. Scan first tries
		/// the configured refresh multiplier, so this value applies only when both are zero.
		/// </summary>
		private const uint VAL_DEFAULT_TIMEOUT_MULTIPLIER = 3;
		/// <summary>
		/// Relative file name. File.Exists and the process start resolve it against the current
		/// directory, which Loaded sets to the assembly's folder.
		/// </summary>
		private const string STR_AUTOGREENBG_EXE = "AutoGreenBG.exe";
		/// <summary>
		/// Process name without extension, used to test whether the background process is running
		/// and to kill it.
		/// </summary>
		private const string STR_AUTOGREENBG_NAME = "AutoGreenBG";
		
		/// <summary>
		/// Shared configuration object created in InitObjects. Most handlers read and write through
		/// it, and it is null if InitObjects failed.
		/// </summary>
		private AutoGreenConfig m_agConfigMgr;
		private BluetoothControl m_bluetoothMgr;
		private ControlPanelStatus m_cplMgr;
        /// <summary>
        /// Bound as the ItemsSource of lvwBtDevInfo. Clearing or adding to it updates the list view
        /// directly, and row positions in it are the indices stored in m_selectedDeviceIndex.
        /// </summary>
        private ObservableCollection<BluetoothDeviceInfo> m_bluetoothDeviceInfos;
        private BluetoothDiscoveryBackgroundWorker m_bluetoothDiscoveryMgr;

		/// <summary>
		/// Created once on the first Loaded, because it needs the host window's handle. Later
		/// Loaded and Unloaded events only register and unregister it.
		/// </summary>
		private UsbDetect m_usbDetector;

		/// <summary>
		/// WMI registry-change watchers. They stay null when the relevant registry key is absent,
		/// which is why the shutdown handler checks them before calling Stop.
		/// </summary>
		private ManagementEventWatcher m_cultureWatcher;
		private ManagementEventWatcher m_skinWatcher;
		#endregion

		#region FUNCTIONS

		public AutoGreenControlPanel()
		{
			InitializeComponent();
			
			// In the designer only literal captions are set. No resources, watchers, config files
			// or Bluetooth objects are touched.
			if (DesignerProperties.GetIsInDesignMode(this))
			{
				btnModeDisable.Content = "Disable";
				btnModeStandby.Content = "Standby";
				btnModeHibernate.Content = "Hibernate";
				btnModeSuspend.Content  = "Suspend";
				tbiControl.Header = "Control";
				tbiBluetoothDevices.Header = "Bluetooth Devices";
				tbiOtherSettings.Header = "Other Settings";
				tbiUserAccount.Header = " User Account";
			}
			else
			{
				// Language resources are loaded first so that the tab widths and font dictionary
				// match before the skin is merged. InitObjects must run before any Loaded or click
				// handler fires, because those handlers use m_agConfigMgr without a null check.
				LoadLanguageResource();

				InitCultureNotification();
				InitSkinResource();
				InitSkinNotification();
				InitObjects();
				InitEventHandlers();
			}
		}
		
		/// <summary>
		/// Gets the skin color by which the control panel was initialized. 
		/// Return a readonly value.
		/// </summary>
		public GuiSkinColor SkinColor
		{
			// Set by InitSkinResource and HandleSkinChangeEvent. HandleSkinChangeEvent compares
			// against it so that a registry event that leaves the color unchanged does not
			// re-merge the skin.
			get;
			protected set;
		} // SkinColor()

		/// <summary>
		/// Gets or sets the power saving mode.
		/// </summary>
		public EnergySavingMode Mode
		{
			// Kept in step with the checked mode button by EnableButtons. Loaded reads it to
			// decide whether to start the background process.
			get;
			protected set;
		} // Mode ()

		/// <summary>
		/// Gets or sets the current directory.
		/// </summary>
		public string CurrentDirectoryPath
		{
			// Both directory properties are filled by ChangeWorkingDirectoryPath during Loaded.
			// OriginalDirectoryPath is what Unloaded restores.
			get;
			protected set;
		} // CurrentDirectoryPath ()

		/// <summary>
		/// Gets or sets the original directory.
		/// </summary>
		public string OriginalDirectoryPath
		{
			get;
			protected set;
		} // OriginalDirectoryPath ()

		/// <summary>
		/// Refresh.
		/// </summary>
		public void Scan()
		{
			// Uses the configured refresh multiplier; see the overload for how zero is handled.
			this.Scan(m_agConfigMgr.TimeoutMultiplier4RefreshScan);
		} // Scan ()

		/// <summary>
		/// Refresh.
		/// </summary>
		/// <param name="btTimeoutMultiplier">bluetooth interface timeout multiplier .</param>
		public void Scan(UInt32 btTimeoutMultiplier)
		{
            // Zero means "use the config value". If that is also zero, InitGroupBoxBtDevice falls
            // back to VAL_DEFAULT_TIMEOUT_MULTIPLIER. For example, Scan(0) with a configured value
            // of 0 scans with multiplier 3.
            if (btTimeoutMultiplier == 0)
            {
                btTimeoutMultiplier = m_agConfigMgr.TimeoutMultiplier4RefreshScan;
            }

            // Passing true sends the scan to the background discovery worker. The list is then
            // filled later by OnBluetoothDiscoveryCompleted, not by this call.
            this.InitGroupBoxBtDevice(btTimeoutMultiplier, true);
		} // Scan ()

		/// <summary>
		/// Checks that the Bluetooth adapter or dongle exists, 
		/// otherwise the power saving option(s) cannot be selected/enabled.
		/// </summary>
		/// <returns>True if it or them exists, false otherwise.</returns>
		public bool IsBluetoothDongleExist()
		{
			bool bResult = false;
			
			// Returns false, rather than throwing, when InitObjects failed to create the Bluetooth
			// manager.
			if (m_bluetoothMgr != null)
			{
				bResult = m_bluetoothMgr.IsDongleExist();
			}
			
			return bResult;
		} // IsBluetoothDongleExist ()

		/// <summary>
		/// Any exception here is only logged, so the fields after the failing step stay null. Later
		/// handlers that use them without a check would then throw.
		/// </summary>
		private void InitObjects()
		{
			try
			{
				m_agConfigMgr = new AutoGreenConfig();
				Mode = m_agConfigMgr.Mode;

				m_bluetoothMgr = new BluetoothControl();

				m_cplMgr = new ControlPanelStatus();
				m_bluetoothDeviceInfos = new ObservableCollection<BluetoothDeviceInfo>();
                // The list view is bound to the same collection instance for the control's
                // lifetime. Code elsewhere clears and refills it instead of replacing it, which
                // keeps the binding intact.
                lvwBtDevInfo.ItemsSource = m_bluetoothDeviceInfos;

				m_bluetoothDiscoveryMgr = new BluetoothDiscoveryBackgroundWorker();
				// Discovery results arrive through this event, which clears the busy indicator and
				// refills the bound list.
				m_bluetoothDiscoveryMgr.DiscoveryCompleted += OnBluetoothDiscoveryCompleted;
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
			}
		} // InitObjects ()

		private void InitEventHandlers()
		{
			this.Loaded += new RoutedEventHandler(AutoGreenControlPanel_Loaded);
			this.Unloaded += new RoutedEventHandler(AutoGreenControlPanel_Unloaded);

			if (this.Dispatcher != null)
			{
				// The Control panel process will terminate when other one request to Windows to close it. ([Close] Button within File Menu)
				this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);
			}
		} // InitEventHandlers ()

		/// <summary>
		/// Saves the current directory before changing it, so that RestoreWorkingDirectoryPath can
		/// return to it on Unloaded. After this call, the relative executable name resolves inside
		/// the folder of the running assembly.
		/// </summary>
		private void ChangeWorkingDirectoryPath()
		{
			
			string strCurrentDirectoryPath;
			string strOriginalDirectoryPath = Directory.GetCurrentDirectory();
			OriginalDirectoryPath = strOriginalDirectoryPath;
			
			string strFileName = Assembly.GetExecutingAssembly().Location;
			strCurrentDirectoryPath = Path.GetDirectoryName(strFileName);
			Directory.SetCurrentDirectory(strCurrentDirectoryPath);
			CurrentDirectoryPath = strCurrentDirectoryPath;
		} // ChangeWorkingDirectoryPath ()

        /// <summary>
        /// A device counts as chosen only when the config holds both a non-empty name and a
        /// non-empty address. Any exception while reading is printed to the console and treated as
        /// "not chosen".
        /// </summary>
        bool CheckChooseBluetoothDevice()
        {
            bool bResult = false;

            try
            {
                string btDeviceName, btDeviceAddr;
                btDeviceName = btDeviceAddr = string.Empty;
                m_agConfigMgr.ReadBluetoothDeviceInfo(ref btDeviceName, ref btDeviceAddr);

                bResult = ((btDeviceName.Length > 0) && (btDeviceAddr.Length > 0));
            }
            catch (Exception ex)
            {
                Console.WriteLine("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            return bResult;
        } // CheckChooseBluetoothDevice ()

        /// <summary>
        /// Does nothing when a process with the background name is already running, so repeated
        /// mode clicks never start a second instance. A missing executable throws
        /// FileNotFoundException, and each caller catches it and shows the message followed by the
        /// file name.
        /// </summary>
        private void StartAutoGreenBGProcess()
        {
            bool bIsFileExist = false;

            bIsFileExist = AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME);
            if (bIsFileExist == true)
            {
                return;
            }
            
            bIsFileExist = File.Exists(STR_AUTOGREENBG_EXE);
            if (bIsFileExist == false)
            {
                throw new FileNotFoundException();
            }

            AppProcess newExe = new AppProcess(STR_AUTOGREENBG_EXE);
            newExe.Start();
        } // StartAutoGreenBGProcess ()

        /// <summary>
        /// Kills the background process by name, and only if one is running.
        /// </summary>
        private void StopAutoGreenBGProcess()
        {
            bool bIsFileExist = false;

            bIsFileExist = AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME);
            if (bIsFileExist == false)
            {
                return;
            }

            AppProcess.Kill(STR_AUTOGREENBG_NAME);
        } // StopAutoGreenBGProcess ()

        private void RestoreWorkingDirectoryPath()
        {
            // An empty saved path leaves the current directory unchanged.
            if (OriginalDirectoryPath.Length == 0)
            {
                return;
            }

            Directory.SetCurrentDirectory(OriginalDirectoryPath);
        } // RestoreWorkingDirectoryPath ()

        private bool CheckAutoGreenBGProcessExist()
        {
            bool bResult = false;
            bResult = AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME);
            return bResult;
        } // CheckAutoGreenBGProcessExist ()

		/// <summary>
		/// The mode buttons are set from the saved mode before the try block. The working directory
		/// is changed inside it, before StartAutoGreenBGProcess runs below, because the executable
		/// is looked up by a relative name.
		/// </summary>
		private void AutoGreenControlPanel_Loaded(object sender, RoutedEventArgs e)
		{
			// Initialize the check mark (radio controls)
			EnableButtons(m_agConfigMgr.Mode);
			try
			{
				InitTabControl();
				InitGroupBoxUserAccount();
				InitGroupBoxOtherSetting();

                this.Visibility = Visibility.Visible;
				m_cplMgr.EnableRunningFlag(true);
				ChangeWorkingDirectoryPath();
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
			}

			// Window.GetWindow requires the control to be hosted in a window by the time Loaded
			// fires. The handle it yields is where the USB detector receives device notifications.
			if (this.m_usbDetector == null)
			{
				WindowInteropHelper wih = new WindowInteropHelper(Window.GetWindow(this));
				this.m_usbDetector = new UsbDetect(wih.Handle);
				this.m_usbDetector.Register();
				this.m_usbDetector.DeviceAttached += new EventHandler(this.USB_DeviceAttached);
				this.m_usbDetector.DeviceRemoved += new EventHandler(this.USB_DeviceRemoved);
			}
			else
			{
				// Unloaded unregisters the detector, so a control that is loaded again has to
				// register it again.
				this.m_usbDetector.Register();
			}

            try
            {
                // With Disable saved, the background process is left alone here. It is started
                // only by one of the mode buttons.
                if (Mode != EnergySavingMode.Disable)
                {
                    StartAutoGreenBGProcess();
                }
            }
            catch (FileNotFoundException fe)
            {
                string strMessage = String.Format("{0} {1}", fe.Message, STR_AUTOGREENBG_EXE);
                CustomMessageBox.Show(STR_PROJECT_NAME, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
		} // AutoGreenControlPanel_Loaded ()

		/// <summary>
		/// Clears the running flag, stops USB notifications and puts the process working directory
		/// back the way Loaded found it.
		/// </summary>
		private void AutoGreenControlPanel_Unloaded(object sender, RoutedEventArgs e)
		{
			m_cplMgr.EnableRunningFlag(false);

			if (this.m_usbDetector != null)
			{
				this.m_usbDetector.UnRegister();
			}

			RestoreWorkingDirectoryPath();
		} // AutoGreenControlPanel_Unloaded ()

		/// <summary>
		/// Does the same cleanup as Unloaded except restoring the working directory.
		/// </summary>
		private void AutoGreenControlPanel_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_cplMgr.EnableRunningFlag(false);

			if(this.m_usbDetector != null)
			{
				this.m_usbDetector.UnRegister();	
			}
		} // AutoGreenControlPanel_Closing ()

		private void AutoGreenControlPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			bool bVisible = false;

			// NewValue carries the new IsVisible state as a boxed bool.
			bVisible = (bool)e.NewValue;
			if (bVisible == true)
			{
				// While the control is visible, the running flag is set and the mode is re-read,
				// so the buttons reflect changes made elsewhere while it was hidden.
				m_cplMgr.EnableRunningFlag(true);

				// NOTE: Checks the message queue to retrieve the latest Power Saving Mode changes that
				// 		 may have been occured.
				m_agConfigMgr.Refresh();
				this.EnableButtons(m_agConfigMgr.Mode);
			}
			else
			{
				m_cplMgr.EnableRunningFlag(false);
			}
		} // AutoGreenControlPanel_IsVisibleChanged ()

		/// <summary>
		/// The Standby, Suspend and Hibernate handlers follow the same pattern. Without a chosen
		/// Bluetooth device, nothing is written and the Disable button is re-checked, which undoes
		/// the user's click. Otherwise the mode is saved, the buttons are updated and the
		/// background process is started.
		/// </summary>
		private void btnModeStandby_Click(object sender, RoutedEventArgs e)
		{
            // Returns the buttons to Disable without writing, so the saved mode is unchanged.
            if (CheckChooseBluetoothDevice() == false)
            {
                EnableButtons(EnergySavingMode.Disable);
                return;
            }

			try
			{
				// Write power saving mode into the service configure setting. (XML File)
				m_agConfigMgr.WriteMode(EnergySavingMode.Standby);
				// Check the [Standby] radio button again.
				this.EnableButtons(EnergySavingMode.Standby);

                //Startup the AutoGreenBG process.
                StartAutoGreenBGProcess();
			}
            catch (FileNotFoundException fe)
            {
                string strMessage = String.Format("{0} {1}", fe.Message, STR_AUTOGREENBG_EXE);
                CustomMessageBox.Show(STR_PROJECT_NAME, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
            }
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // btnModeStandby_Click ()

		private void btnModeSuspend_Click(object sender, RoutedEventArgs e)
		{
            // Same guard as Standby: no chosen device means nothing is saved and the Disable
            // button is checked again.
            if (CheckChooseBluetoothDevice() == false)
            {
                EnableButtons(EnergySavingMode.Disable);
                return;
            }

            try
			{
				// Write power saving mode into the service configure setting. (XML File)
				m_agConfigMgr.WriteMode(EnergySavingMode.Suspend);
				// Check the [Suspend] radio button again.
				this.EnableButtons(EnergySavingMode.Suspend);

                //Startup the AutoGreenBG process.
                StartAutoGreenBGProcess();
			}
            catch (FileNotFoundException fe)
            {
                string strMessage = String.Format("{0} {1}", fe.Message, STR_AUTOGREENBG_EXE);
                CustomMessageBox.Show(STR_PROJECT_NAME, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
            }
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // btnModeSuspend_Click ()

		private void btnModeHibernate_Click(object sender, RoutedEventArgs e)
		{
            // Same guard as Standby: no chosen device means nothing is saved and the Disable
            // button is checked again.
            if (CheckChooseBluetoothDevice() == false)
            {
                EnableButtons(EnergySavingMode.Disable);
                return;
            }

            try
			{
				// Write power saving mode into the service configure setting. (XML File)
				m_agConfigMgr.WriteMode(EnergySavingMode.Hibernate);
				// Check the [Hibernate] radio button again.
				this.EnableButtons(EnergySavingMode.Hibernate);

                //Startup the AutoGreenBG process.
                StartAutoGreenBGProcess();
			}
            catch (FileNotFoundException fe)
            {
                string strMessage = String.Format("{0} {1}", fe.Message, STR_AUTOGREENBG_EXE);
                CustomMessageBox.Show(STR_PROJECT_NAME, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
            }
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // btnModeHibernate_Click ()

		/// <summary>
		/// Disable needs no chosen device. It saves the mode and then kills the background process
		/// if one is running.
		/// </summary>
		private void btnModeDisable_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Write power saving mode into the service configure setting. (XML File)
				m_agConfigMgr.WriteMode(EnergySavingMode.Disable);
				// Check the [Disable] radio button again.
				this.EnableButtons(EnergySavingMode.Disable);

                //Stop the AutoGreenBG process.
                StopAutoGreenBGProcess();
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // btnModeDisable_Click ()
		
		/// <summary>
		/// Runs when the dispatcher begins shutting down. It stops both registry watchers so that
		/// no WMI callbacks arrive during teardown, and it kills the background process whatever
		/// the saved mode is.
		/// </summary>
		private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
		{
			if(m_cultureWatcher != null)
			{
				this.m_cultureWatcher.Stop();
			}

			if (m_skinWatcher != null)
			{
				this.m_skinWatcher.Stop();
			}

            StopAutoGreenBGProcess();
		} // Dispatcher_ShutdownStarted ()

		/// <summary>
		/// To automatically modify the Tag value of the device record immediately when this bluetooth device(i.e., this bluetooth device found by RefreshDetection process) has been selected already.
		/// </summary>
		private void radiobutton_Checked(object sender, RoutedEventArgs e)
		{
			// Acts only on the first row whose IsSelected is true. An authenticated device is
			// saved immediately. Otherwise a pairing worker is started behind the busy indicator,
			// and the device is saved later by OnBluetoothAuthenticateCompleted.
			try
			{
				foreach (BluetoothDeviceInfo deviceInfo in m_bluetoothDeviceInfos)
				{
					if (deviceInfo.IsSelected)
					{
						if (deviceInfo.Authenticated == true)
						{
							m_agConfigMgr.WriteBluetoothDeviceInfo(deviceInfo.Name, deviceInfo.Address);
						}
						else
						{
							string strMessage = string.Empty;
							RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_NOTIFY_BT_PARING, ref strMessage);

							this._busyIndicator.BusyContent = strMessage;
							this._busyIndicator.IsBusy = true;

							// A new worker is created for each pairing attempt, with the
							// completion handler attached before authentication begins.
							BluetoothAuthenticateBackgroundWorker btAuthenticateBackgroundWorker = new BluetoothAuthenticateBackgroundWorker(m_bluetoothMgr);

							btAuthenticateBackgroundWorker.AuthenticateCompleted += new OnBluetoothAuthenticateCompletedEventHandler(this.OnBluetoothAuthenticateCompleted);
							btAuthenticateBackgroundWorker.AuthenticateDevice(deviceInfo);
						}
						break;
					}
				} // foreach
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // radiobutton_Checked ()


        /// <summary>
        /// Index of the row that was selected before the current click, or -1 when none was. The
        /// preview mouse-down handler writes it; the Checked and Unchecked handlers and the pairing
        /// callback read it to find the row to clear.
        /// </summary>
        int m_selectedDeviceIndex = -1;

        /// <summary>
        /// Preview mouse-down fires before the checkbox toggles, so this records the row that was
        /// selected before the click. For example, with rows 0 to 3 and only row 2 selected, the
        /// index becomes 2; with nothing selected it stays -1.
        /// </summary>
        private void chkSelectedDevice_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            int deviceListIndex = 0;
            m_selectedDeviceIndex = -1;

            foreach (BluetoothDeviceInfo deviceInfo in m_bluetoothDeviceInfos)
            {
                if (deviceInfo.IsSelected == false)
                {
                    deviceListIndex += 1;
                    continue;
                }

                m_selectedDeviceIndex = deviceListIndex;
                break;
            } // foreach
        } // chkSelectedDevice_PreviewMouseLeftButtonDown

        /// <summary>
        /// A negative index only refreshes the view, and only when bForceRefresh is true. An index
        /// past the end does nothing. A valid index clears that row's selected and active flags,
        /// deletes its address from the config, and then refreshes if asked.
        /// </summary>
        void RemoveBlueToothDeviceInfo(int btDeviceIndex, bool bForceRefresh)
        {
            // The default collection view is refreshed instead of the items being re-added, so the
            // rows stay the same objects.
            ICollectionView view = CollectionViewSource.GetDefaultView(lvwBtDevInfo.ItemsSource); 
            
            if (btDeviceIndex < 0)
            {
                if (view != null)
                {
                    if (bForceRefresh == true)
                    {
                        view.Refresh();
                    }
                }

                return;
            }

            if (btDeviceIndex >= m_bluetoothDeviceInfos.Count)
            {
                return;
            }

            BluetoothDeviceInfo deviceInfo = m_bluetoothDeviceInfos[btDeviceIndex];
            deviceInfo.IsSelected = false;
            deviceInfo.IsActive = false;

            m_agConfigMgr.DeleteBluetoothDeviceInfo(deviceInfo.Address);

            if (view != null)
            {
                if (bForceRefresh == true)
                {
                    view.Refresh();
                }
            }
        } // RemoveBlueToothDeviceInfo

		/// <summary>
		/// Walks the rows with a counter that matches each row's position in the collection. Rows
		/// that are not selected are skipped. An authenticated row at the previously recorded index
		/// is also skipped, so the loop reaches the newly checked row. That row is saved, marked
		/// active, and the previous row is cleared. An unselected-but-unauthenticated target starts
		/// pairing instead.
		/// </summary>
		private void chkSelectedDevice_Checked(object sender, RoutedEventArgs e)
		{
			int deviceListIndex = 0;
            try
            {
                foreach (BluetoothDeviceInfo deviceInfo in m_bluetoothDeviceInfos)
                {
                    if (deviceInfo.IsSelected == false)
                    {
                        deviceListIndex  += 1;
                        continue;
                    }

                    // The skip for the previous index happens only inside the authenticated
                    // branch. An unauthenticated selected row starts pairing even if it is the
                    // earlier selection.
                    if (deviceInfo.Authenticated)
                    {
                        if (deviceListIndex == m_selectedDeviceIndex)
                        {
                            deviceListIndex += 1;
                            continue;
                        }

                        m_agConfigMgr.WriteBluetoothDeviceInfo(deviceInfo.Name, deviceInfo.Address);

                        deviceInfo.IsActive = true;
                        // Marks the routed event handled so that it does not bubble further once
                        // the device has been saved.
                        e.Handled = true;

                        // Clears the earlier selection on the UI thread and refreshes the view.
                        // With m_selectedDeviceIndex at -1, only the refresh happens.
                        this.Dispatcher.Invoke(new OnRemoveBlueToothDeviceInfo(RemoveBlueToothDeviceInfo), this.m_selectedDeviceIndex, true);
                    }
                    else
                    {
                        string strMessage = string.Empty;
                        RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_NOTIFY_BT_PARING, ref strMessage);

                        this._busyIndicator.BusyContent = strMessage;
                        this._busyIndicator.IsBusy = true;

                        BluetoothAuthenticateBackgroundWorker btAuthenticateBackgroundWorker = new BluetoothAuthenticateBackgroundWorker(m_bluetoothMgr);

                        btAuthenticateBackgroundWorker.AuthenticateCompleted += new OnBluetoothAuthenticateCompletedEventHandler(this.OnBluetoothAuthenticateCompleted);
                        btAuthenticateBackgroundWorker.AuthenticateDevice(deviceInfo);
                    }

                    // At most one selected row is processed per Checked event.
                    break;
                } // foreach
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
            }
		} // chkSelectedDevice_Checked ()

        void chkSelectedDevice_Unchecked(object sender, RoutedEventArgs e)
        {
            // Removes the row recorded on mouse-down, that is, the row that was selected before
            // the click, and deletes its saved address.
            this.Dispatcher.Invoke(new OnRemoveBlueToothDeviceInfo(RemoveBlueToothDeviceInfo), this.m_selectedDeviceIndex, true);
        } // chkSelectedDevice_Unchecked ()

        private void btnRefreshBtDeviceListView_Click(object sender, RoutedEventArgs e)
        {
            // The scan runs in the background worker with the configured refresh multiplier. The
            // busy indicator set below is cleared by OnBluetoothDiscoveryCompleted.
            m_bluetoothDiscoveryMgr.Discovery(m_agConfigMgr.TimeoutMultiplier4RefreshScan);
            
            string strMessage = string.Empty;
            RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_NOTIFY_DISCOVERING_BTDEVICES, ref strMessage);

            this._busyIndicator.BusyContent = strMessage;
            this._busyIndicator.IsBusy = true;
		} // btnRefreshBtDeviceListView_Click ()

		private void sldDeviceScanTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UInt32 value = 0;

			// ValueChanged can fire while InitializeComponent applies the slider's initial value,
			// before InitObjects has created the config object.
			if (m_agConfigMgr == null)
				return;

			try
			{
				// The slider value is truncated toward zero before saving, so 4.7 is stored as 4.
				// Comparing with the stored value skips the write when InitGroupBoxOtherSetting
				// assigns the saved value back to the slider.
				value = (UInt32)Math.Floor(sldDeviceScanTime.Value);
				
				if (m_agConfigMgr.DeviceScanTime == value)
				{
					return;
				}

				m_agConfigMgr.WriteDeviceScanTime(value);
			}
			catch(Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // sldDeviceScanTime_ValueChanged ()

		private void sldRescanTimes_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UInt32 value = 0;

			if (m_agConfigMgr == null)
				return;

			try
			{
				// Same truncation and equality check as the scan-time slider: 2.9 is stored as 2,
				// and an unchanged value is not rewritten.
				value = (UInt32)Math.Floor(sldRescanTimes.Value);

				if (m_agConfigMgr.DeviceRescanTimes == value)
				{
					return;
				}

				m_agConfigMgr.WriteDeviceRescanTimes(value);
			}
			catch(Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // sldRescanTimes_ValueChanged ()

		private void chkRunAfterUserLogon_Click(object sender, RoutedEventArgs e)
		{
			bool bIsChecked = false;
			CheckBox chkBox = sender as CheckBox;

			try
			{
				// A nullable IsChecked compared with true maps both false and null to false.
				bIsChecked = (chkBox.IsChecked == true);
				m_agConfigMgr.EnableRunAfterUserLogon(bIsChecked);
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // chkRunAfterUserLogon_Click ()
		
		/// <summary>
		/// Writes all three settings from the current controls in one pass. Unlike the per-control
		/// handlers, it rewrites the slider values even when they are unchanged.
		/// </summary>
		private void btnSaveOtherSetting_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			UInt32 value = 0;

			bool bIsChecked = false;

			try
			{
				value = (UInt32)Math.Floor(sldDeviceScanTime.Value);
				m_agConfigMgr.WriteDeviceScanTime(value);

				value = (UInt32)Math.Floor(sldRescanTimes.Value);
				m_agConfigMgr.WriteDeviceRescanTimes(value);

				bIsChecked = (chkRunAfterUserLogon.IsChecked == true);
				m_agConfigMgr.EnableRunAfterUserLogon(bIsChecked);
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // btnSaveOtherSetting_Click ()

		/// <summary>
		/// Enables the change-password button only when every required field has text. If the
		/// account requires a password, both old and new must be non-empty; otherwise only the new
		/// one must be. For example, an empty old password with a non-empty new one enables the
		/// button only for an account that has no password requirement.
		/// </summary>
		private void txtOldPassword_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			UserAccount userAccount = new UserAccount();

			if (userAccount.IsRequirePassword())
			{
				if ((txtOldPassword.Password.Length == 0) || (txtNewPassword.Password.Length == 0))
				{
					btnChangePassword.IsEnabled = false;
					return;
				}	
			}
			else
			{
				if (txtNewPassword.Password.Length == 0)
				{
					btnChangePassword.IsEnabled = false;
					return;
				}
			}

			btnChangePassword.IsEnabled = true;
		} // txtOldPassword_KeyUp ()

		private void txtNewPassword_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Applies the same enabling rule as the old-password box, so typing in either field
			// keeps the button state consistent.
			UserAccount userAccount = new UserAccount();

			if (userAccount.IsRequirePassword())
			{
				if ((txtOldPassword.Password.Length == 0) || (txtNewPassword.Password.Length == 0))
				{
					btnChangePassword.IsEnabled = false;
					return;
				}
			}
			else
			{
				if (txtNewPassword.Password.Length == 0)
				{
					btnChangePassword.IsEnabled = false;
					return;
				}

			}

			btnChangePassword.IsEnabled = true;
		} // txtNewPassword_KeyUp ()

		private void btnChangePassword_Click(object sender, RoutedEventArgs e)
		{
			string domainName;
			string userName;
			string oldPassword;
			string newPassword;

			UserAccount userAccount = new UserAccount();

			UInt32 hResult = 0;

			// The user name is required. Domain and passwords may be empty, in which case they are
			// passed on as empty strings.
			if (txtUserName.Text.Length == 0)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, "UserName is required.", CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
				return;
			}

			domainName = userName = oldPassword = newPassword = string.Empty;

			if (txtDomainName.Text.Length > 0)
			{
				domainName = txtDomainName.Text;
			}

			if (txtUserName.Text.Length > 0)
			{
				userName = txtUserName.Text;
			}

			if (txtOldPassword.Password.Length > 0)
			{
				oldPassword = txtOldPassword.Password;
			}

			if (txtNewPassword.Password.Length > 0)
			{
				newPassword = txtNewPassword.Password;
			}

			try
			{
				hResult = userAccount.ChangePassword(domainName, userName, oldPassword, newPassword);

				// A non-zero result is treated as a Win32 error code, and its system message text
				// is shown to the user. Zero means success, and the user name and new password are
				// then stored in the logon configuration through a separate config object.
				if (hResult != 0)
				{
					string strMessage = new Win32Exception((int)hResult).Message;

					CustomMessageBox.Show(STR_PROJECT_NAME, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
				}
				else
				{
					AutoGreenConfig agConfigMgr = new AutoGreenConfig();

					agConfigMgr.WriteLogonConfig(userName, newPassword);
				}
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
			finally
			{
				// The finally block runs on success, on error and on exception alike. It clears
				// both password boxes, disables the button until new text is typed, and re-enables
				// all tabs.
				this.txtOldPassword.Password = this.txtNewPassword.Password = string.Empty;
				this.btnChangePassword.IsEnabled = false;

				InitTabControl();
			}			
		} // btnChangePassword_Click ()

		private void chkAutoLogon_Click(object sender, RoutedEventArgs e)
		{
			bool bIsChecked = false;

			CheckBox chkBox = sender as CheckBox;

			if (chkBox == null)
			{
				return;
			}

			try
			{
				bIsChecked = (chkBox.IsChecked == true);
				// The flag is written before the checks below. Unchecking stops here, with
				// auto-logon disabled.
				m_agConfigMgr.EnableAutoLogon(bIsChecked);
				if(!bIsChecked)
				{
					return;
				}

				AutoGreenConfig aGConfig = new AutoGreenConfig();
				// Auto-logon is not completed unless device information exists for the current
				// Windows user name. Setting IsChecked from code raises no Click, so this handler
				// does not run again.
				if(!aGConfig.IsBluetoothDeviceInfoExist(Environment.UserName))
				{
					chkAutoLogon.IsChecked = false;
					return;
				}

				// Opens a modal password window owned by the application's main window. Execution
				// resumes only after that window closes.
				CurrentPasswordWindow currentPasswordWindow = new CurrentPasswordWindow();
				currentPasswordWindow.Owner = Application.Current.MainWindow;
				currentPasswordWindow.ShowDialog();
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // chkAutoLogon_Click ()

		private void chkRequirePasswordOnWakeup_Click(object sender, RoutedEventArgs e)
		{
			bool bIsChecked = false;
			CheckBox chkBox = sender as CheckBox;

			if (chkBox == null)
			{
				return;
			}

			try
			{
				bIsChecked = (chkBox.IsChecked == true);
				// The setting is written both to the config and to the power configuration, so the
				// stored flag and the system behavior agree.
				m_agConfigMgr.EnableRequirePasswordOnWakeup(bIsChecked);

				PowerCfg pwrMgr = new PowerCfg();
				pwrMgr.EnableRequirePasswordOnWakeup(bIsChecked);
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // chkRequirePasswordOnWakeup_Click ()

		#region handle USB events

		void USB_DeviceAttached(object sender, EventArgs e)
		{
		} // USB_DeviceAttached ()

		/// <summary>
		/// Removing a USB device empties the Bluetooth device list. A later scan has to repopulate
		/// it.
		/// </summary>
		void USB_DeviceRemoved(object sender, EventArgs e)
		{
			ClearGroupBoxBtDevice();
		} // USB_DeviceRemoved ()

		#endregion

		#region handle BT paring events

		/// <summary>
		/// Called when the background discovery worker finishes. The list is cleared before the
		/// dongle is checked, so a missing dongle leaves an empty list. The error box appears only
		/// while the control is visible, so hidden scans fail silently.
		/// </summary>
		public void OnBluetoothDiscoveryCompleted(Object sender, RunWorkerCompletedEventArgs e)
		{
			List<BluetoothDeviceInfo> remoteDeviceInfos = new List<BluetoothDeviceInfo>();

			this._busyIndicator.IsBusy = false;

			if (m_bluetoothDeviceInfos.Count > 0)
			{
				m_bluetoothDeviceInfos.Clear();
			}

			if (m_bluetoothDiscoveryMgr.DongleExist == false)
			{
                if (this.IsVisible)
                {
                    string strMessage = string.Empty;
                    RetrieveErrorMessage(STR_NODE_DONGLE_NOTEXIST_ERROR, ref strMessage);
                    CustomMessageBox.Show(STR_PROJECT_NAME, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
                }
				
                return;
			}

			try
			{
				// The worker fills a temporary list, which is copied row by row into the bound
				// collection so that the list view's binding keeps its source.
				m_bluetoothDiscoveryMgr.GetRemoteDeviceInfos(ref remoteDeviceInfos);

				foreach (BluetoothDeviceInfo deviceInfo in remoteDeviceInfos)
				{
					m_bluetoothDeviceInfos.Add(deviceInfo);
				}

				remoteDeviceInfos.Clear();
			}
			catch(Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
			}
		} // OnBluetoothDiscoveryCompleted ()

		/// <summary>
		/// Handles the end of a pairing attempt. On success, the first selected row other than the
		/// previous one is marked active and authenticated, saved, and the previous row is cleared;
		/// if no such row exists, empty name and address are written. On failure, that row is
		/// deselected, the first authenticated row is reselected and saved, and an error naming the
		/// failed device is shown.
		/// </summary>
		public void OnBluetoothAuthenticateCompleted(Object sender, RunWorkerCompletedEventArgs e)
		{
			string strMessage = string.Empty;

			string strStandardMessage = string.Empty;

			string strName = string.Empty;
			string strAddress = string.Empty;

			string strLastDeviceName = string.Empty;
			string strLastDeviceAddress = string.Empty;
		
			// The busy indicator shown when pairing started is dismissed before either outcome is
			// processed.
			this._busyIndicator.IsBusy = false;

			if (e.Error == null)
			{
				foreach (BluetoothDeviceInfo deviceInfo in m_bluetoothDeviceInfos)
				{
					// IndexOf turns each row back into a position, so it can be compared with the
					// index recorded on mouse-down.
					if (deviceInfo.IsSelected == true && m_bluetoothDeviceInfos.IndexOf(deviceInfo) != this.m_selectedDeviceIndex)
					{
						deviceInfo.IsActive = true;
						deviceInfo.Authenticated = true;

						strName = deviceInfo.Name;
						strAddress = deviceInfo.Address;

						break;
					}
				}

				m_agConfigMgr.WriteBluetoothDeviceInfo(strName, strAddress);

                this.Dispatcher.Invoke(new OnRemoveBlueToothDeviceInfo(RemoveBlueToothDeviceInfo), this.m_selectedDeviceIndex, true);
			}
			else
			{
				// Retrieve the information of bluetooth device while Bluetooth paring is fails.
				foreach (BluetoothDeviceInfo deviceInfo in m_bluetoothDeviceInfos)
				{
					// Finds the row whose pairing failed and remembers its name and address for
					// the error text, before its selection is undone.
					if (deviceInfo.IsSelected == true && m_bluetoothDeviceInfos.IndexOf(deviceInfo) != this.m_selectedDeviceIndex)
					{
						strLastDeviceName = deviceInfo.Name;
						strLastDeviceAddress = deviceInfo.Address;

						deviceInfo.IsSelected = false;
                        deviceInfo.IsActive = false;

						break;
					}
				}

				foreach (BluetoothDeviceInfo deviceInfo in m_bluetoothDeviceInfos)
				{
					if (deviceInfo.Authenticated == true)
					{
						strName = deviceInfo.Name;
						strAddress = deviceInfo.Address;

						deviceInfo.IsSelected = true;
						deviceInfo.IsActive = true;

						m_agConfigMgr.WriteBluetoothDeviceInfo(strName, strAddress);

						// An authenticated row that is not the previous selection causes the
						// previous row to be cleared. When it is the previous selection, -1 is
						// passed so that nothing is deleted. For example, with the previous index
						// 2 and row 2 authenticated, row 2 simply stays selected. No refresh is
						// requested here, because the view is refreshed just below.
						this.Dispatcher.Invoke(new OnRemoveBlueToothDeviceInfo(RemoveBlueToothDeviceInfo), m_bluetoothDeviceInfos.IndexOf(deviceInfo) != this.m_selectedDeviceIndex ? this.m_selectedDeviceIndex : -1, false);

						break;
					}
				}

				{
					ICollectionView view = CollectionViewSource.GetDefaultView(lvwBtDevInfo.ItemsSource);

					view.Refresh();
				}

				RetrieveErrorMessage(STR_NODE_AUTHENTICATION_ERROR, ref strStandardMessage);
				// The error reads as the localized text followed by "(name - address)" of the
				// device that failed. Both parts are empty if no such row was found.
				strMessage = string.Format("{0} ({1} - {2})", strStandardMessage, strLastDeviceName, strLastDeviceAddress);
				CustomMessageBox.Show(STR_PROJECT_NAME, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
			}
		} // OnBluetoothAuthenticateCompleted ()

		#endregion

		#region Group box Control

		/// <summary>
		/// Leaves exactly one mode button checked. Any value other than Standby, Suspend or
		/// Hibernate checks Disable. Mode still receives the value that was passed in, even when it
		/// falls to the default branch.
		/// </summary>
		private void EnableButtons(EnergySavingMode agMode)
        {
            switch (agMode)
            {
                case EnergySavingMode.Standby:
                    btnModeDisable.IsChecked = false;
                    btnModeStandby.IsChecked = true;
                    btnModeSuspend.IsChecked = false;
                    btnModeHibernate.IsChecked = false;
                    break;

                case EnergySavingMode.Suspend:
                    btnModeDisable.IsChecked = false;
                    btnModeStandby.IsChecked = false;
                    btnModeSuspend.IsChecked = true;
                    btnModeHibernate.IsChecked = false;
                    break;

                case EnergySavingMode.Hibernate:
                    btnModeDisable.IsChecked = false;
                    btnModeStandby.IsChecked = false;
                    btnModeSuspend.IsChecked = false;
                    btnModeHibernate.IsChecked = true;
                    break;

                default:
                    btnModeDisable.IsChecked = true;
                    btnModeStandby.IsChecked = false;
                    btnModeSuspend.IsChecked = false;
                    btnModeHibernate.IsChecked = false;
                    break;
            }

            Mode = agMode;
        } // EnableButtons ()

		/// <summary>
		/// Re-enables all four tabs. It runs on Loaded and after every password-change attempt.
		/// </summary>
		private void InitTabControl()
		{
			tbiUserAccount.IsEnabled = true;
			tbiControl.IsEnabled = true;
			tbiBluetoothDevices.IsEnabled = true;
			tbiOtherSettings.IsEnabled = true;
		} // InitTabControl ()

		/// <summary>
		/// Builds two split-line images and places them in the control grid. If either image cannot
		/// be created, neither is added.
		/// </summary>
		private void InitGroupBoxControl()
		{
			Image imgHorizontalLine;
			Image imgVerticalLine;

            // Create Image of vertical split line
            GridAreaFunctions.CreateSplitline(true, out imgHorizontalLine);
			if (imgHorizontalLine == null)
			{
				return;
			}

            // Create Image of horizontal split line
            GridAreaFunctions.CreateSplitline(false, out imgVerticalLine);
			if (imgVerticalLine == null)
			{
				return;
			}

			// Set Grid Area
			imgHorizontalLine.SetValue(Grid.RowProperty, 0);
			// This line sits in column 1 and spans rows 0 to 2. The other line sits in row 1 and
			// spans columns 0 to 2, so the two cross in the middle cell.
			imgHorizontalLine.SetValue(Grid.ColumnProperty, 1);
			imgHorizontalLine.SetValue(Grid.RowSpanProperty, 3);

			imgVerticalLine.SetValue(Grid.RowProperty, 1);
			imgVerticalLine.SetValue(Grid.ColumnSpanProperty, 3);
			imgVerticalLine.SetValue(Grid.ColumnProperty, 0);

			// Display on Grid area
			this._grdControl.Children.Add(imgHorizontalLine);
			this._grdControl.Children.Add(imgVerticalLine);
		} // InitGroupBoxControl ()

		#endregion

		#region Group box UserAccount

		/// <summary>
		/// Fills the account fields from the current Windows user and reads both checkbox states
		/// from a new config object rather than from m_agConfigMgr.
		/// </summary>
		private void InitGroupBoxUserAccount()
		{
			UserAccount userAccount = new UserAccount();

			txtUserName.Text = userAccount.UserName;
			txtDomainName.Text = userAccount.UserDomainName;

			AutoGreenConfig agConfigMgr = new AutoGreenConfig();

			chkAutoLogon.IsChecked = agConfigMgr.IsEnableAutoLogon();
			chkRequirePasswordOnWakeup.IsChecked = agConfigMgr.IsEnableRequirePasswordOnWakeup();
		} // InitGroupBoxUserAccount ()

		#endregion

		#region Group box Bluetooth device

		/// <summary>
		/// With bBackgroundWorker true, the call only starts an asynchronous scan and returns,
		/// leaving the busy indicator for the completion handler to clear. With false, it scans
		/// synchronously. A missing dongle then shuts the application down, and zero devices or an
		/// empty result leave the current list untouched.
		/// </summary>
		private void InitGroupBoxBtDevice(UInt32 btTimeoutMultiplier, bool bBackgroundWorker)
		{
			List<BluetoothDeviceInfo> remoteDeviceInfos = new List<BluetoothDeviceInfo>();

			if (m_bluetoothMgr == null)
			{
				// Throws when InitObjects did not create the Bluetooth manager. Unlike the try
				// block below, this exception reaches the caller.
				throw new ArgumentNullException();
			}

			if (btTimeoutMultiplier == 0)
			{
				btTimeoutMultiplier = AutoGreen.UserControls.AutoGreenControlPanel.VAL_DEFAULT_TIMEOUT_MULTIPLIER;
			}

			try
			{
				string strMessage = string.Empty;
				RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_NOTIFY_DISCOVERING_BTDEVICES, ref strMessage);

				this._busyIndicator.BusyContent = strMessage;
				this._busyIndicator.IsBusy = true;

				if (bBackgroundWorker == true)
				{
					m_bluetoothDiscoveryMgr.Discovery(btTimeoutMultiplier);
				}
				else
				{
					m_bluetoothMgr.TimeoutMultiplier = btTimeoutMultiplier;
					m_bluetoothMgr.Init();

					if (m_bluetoothMgr.DongleExist == false)
					{
						string strMessage4ErrorNode = string.Empty;
						RetrieveErrorMessage(STR_NODE_DONGLE_NOTEXIST_ERROR, ref strMessage4ErrorNode);
						CustomMessageBox.Show(STR_PROJECT_NAME, strMessage4ErrorNode, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
						
						// Application shutdown is only requested here. The method returns and the
						// shutdown proceeds through the dispatcher, which raises ShutdownStarted.
						Application.Current.Shutdown();
						
						return;
					}

					if (m_bluetoothMgr.DeviceCount == 0)
					{
						return;
					}

					m_bluetoothMgr.GetDeviceInfos(ref remoteDeviceInfos);
					if (remoteDeviceInfos.Count == 0)
					{
						return;
					}

					// The old rows are cleared only after a non-empty result is obtained, so a
					// failed or empty scan keeps the previous list visible.
					if (m_bluetoothDeviceInfos.Count > 0)
					{
						m_bluetoothDeviceInfos.Clear();
					}

					foreach (BluetoothDeviceInfo deviceInfo in remoteDeviceInfos)
					{
						m_bluetoothDeviceInfos.Add(deviceInfo);
					}

					remoteDeviceInfos.Clear();
				}
			}
			catch (Exception ex)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, ex.Message, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);
				// An exception in either path dismisses the busy indicator, so the control is not
				// left blocked.
				_busyIndicator.IsBusy = false;
			}
		} // InitGroupBoxBtDevice ()

		#endregion

		#region Group box OtherSetting

		/// <summary>
		/// Copies the saved scan time, rescan count and run-after-logon flag into the controls.
		/// Setting the slider values raises ValueChanged, whose equality check then skips rewriting
		/// them.
		/// </summary>
		private void InitGroupBoxOtherSetting()
		{
			if (m_agConfigMgr == null)
			{
				throw new ArgumentNullException();
			}

			sldDeviceScanTime.Value = m_agConfigMgr.DeviceScanTime;
			sldRescanTimes.Value = m_agConfigMgr.DeviceRescanTimes;
			chkRunAfterUserLogon.IsChecked = m_agConfigMgr.IsEnableRunAfterUserLogon();
		} // InitGroupBoxOtherSetting ()

		#endregion

		#region Group box InfoField

		/// <summary>
		/// Empties the bound list, which also empties the list view.
		/// </summary>
		private void ClearGroupBoxBtDevice()
		{
			if (m_bluetoothDeviceInfos.Count > 0)
			{
				m_bluetoothDeviceInfos.Clear();
			}
		} // ClearGroupBoxBtDevice ()

		#endregion  

		#region Skin color management

		/// <summary>
		/// Blue is the value passed to ChangeSkin only if GetColor returns without assigning
		/// another color. If GetColor throws, the skin is not applied and SkinColor keeps its
		/// default.
		/// </summary>
		private void InitSkinResource()
		{
			GuiSkinInfo guiSkinInfo = new GuiSkinInfo();
			GuiSkinColor skinColor = GuiSkinColor.Blue;

			try
			{
				guiSkinInfo.GetColor(out skinColor);
				this.ChangeSkin(skinColor);
				SkinColor = skinColor;
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
			}
		} // InitSkinResource ()
	
		/// <summary>
		/// Merges the dictionary for the requested skin into this control's resources. While
		/// walking the merged dictionaries, nMergedSourcesCount tracks the position of the current
		/// one. A source that already contains the requested file name means nothing is added. A
		/// source containing "Skin.xaml" after position 0 is removed and the new skin is added. If
		/// neither is found, the new skin is simply added.
		/// </summary>
		private void ChangeSkin(GuiSkinColor skinColor)
		{
			string strSkinFileName = string.Empty;
			GuiSkinInfo guiSkinInfo = new GuiSkinInfo();
			guiSkinInfo.GetFileName(skinColor, out strSkinFileName);

			int nMergedSourcesCount = 0;
			int nSkinResourceIndex = 0;
			string strResourceFileName;
			Boolean bIsSkinExist = true;

			try
			{
				/** NOTE
				 * The "readonly" must be specified in the resource XAML file 
				 * for avoiding the following exception:
				 * 		Cannot locate resource ... also cannot locate its inner files.
				 */
				strResourceFileName = string.Format("/{0};component/Themes/{1}", AutoGreenControlPanel.STR_PROJECT_RESOURCE_NAME, strSkinFileName);
				ResourceDictionary skinResourceDictionary = new ResourceDictionary();
				// Building the dictionary only prepares it. It takes effect once it is added to
				// MergedDictionaries below.
				skinResourceDictionary.Source = new Uri(strResourceFileName, UriKind.RelativeOrAbsolute);

				// Trying to remove the Skin.xaml resource, if the specific skin color resource have not been added yet. (It means it is triggered by default.)
				foreach (ResourceDictionary resourceDictionary in this.Resources.MergedDictionaries)
				{
					if (resourceDictionary.Source == null)
					{
						nMergedSourcesCount += 1;
						continue;
					}

					nSkinResourceIndex = resourceDictionary.Source.ToString().IndexOf(strSkinFileName);
					
					// When the requested skin is already merged, the flag is cleared so the add
					// below is skipped and no duplicate dictionary is stacked.
					if (nSkinResourceIndex >= 0)
					{
						bIsSkinExist = false;
						break;
					}
					
					nSkinResourceIndex = resourceDictionary.Source.ToString().IndexOf("Skin.xaml");
					// IndexOf returns -1 when absent, and a match at position 0 also counts as
					// "not found" here. Only a match after the start of the URI triggers removal.
					if (nSkinResourceIndex <= 0)
					{
						nMergedSourcesCount += 1;
					}
					else
					{
						bIsSkinExist = true;
						// The collection is modified through the tracked index and the loop breaks
						// at once, so the enumerator is not used after the change.
						this.Resources.MergedDictionaries.RemoveAt(nMergedSourcesCount);
						break;
					}
				} // foreach

				if (bIsSkinExist == true)
				{
					this.Resources.MergedDictionaries.Add(skinResourceDictionary);
				}
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
			}
		} // ChangeSkin ()

		/// <summary>
		/// Starts at most one skin watcher per control; a second call returns because the field is
		/// already set. If the registry key is absent, no watcher is created.
		/// </summary>
		private void InitSkinNotification()
		{
			GuiSkinInfo guiSkinInfo;
			string strQuery = string.Empty;

			if (m_skinWatcher != null)
			{
				return;
			}

			try
			{
				guiSkinInfo = new GuiSkinInfo();

				if (guiSkinInfo.IsRegisterKeyExist() == false)
				{
					return;
				}

				guiSkinInfo.GetWqlSyntaxForRegisterKeyPath(out strQuery);
				
				/** NOTE
				 * 1. With level of trigger event at milliseconds if use (RegKeyChangeEvent).
				 * 2. With level of trigger event at minutes if use (InstanceOperationEvent).
				 */
				WqlEventQuery eventQuery = new WqlEventQuery(strQuery);

				// Initialize an event watcher and subscribe to events that match the query
				m_skinWatcher = new ManagementEventWatcher(eventQuery);

				// Console output only; it has no effect when the process has no console.
				Console.WriteLine("Waiting for an event...");

				// Set the event handler
				this.m_skinWatcher.EventArrived += new EventArrivedEventHandler(HandleSkinChangeEvent);

				// Start listening for events
				this.m_skinWatcher.Start();
			}
			catch (ManagementException me)
			{
				// Only ManagementException is caught here. Other exceptions propagate to the
				// constructor.
				CustomMessageBox.Show(STR_PROJECT_NAME, "An error occurred while trying to receive an event: " + me.Message);
			}
		} // InitSkinNotification ()

		/// <summary>
		/// WMI raises this on a worker thread. The color is read on that thread, but the dictionary
		/// change is marshalled through Dispatcher.Invoke, because UI resources may only be
		/// modified on the dispatcher's thread.
		/// </summary>
		private void HandleSkinChangeEvent(object sender, EventArrivedEventArgs e)
		{
			GuiSkinInfo guiSkinInfo = new GuiSkinInfo();
			GuiSkinColor skinColor = GuiSkinColor.Blue;

			try
			{
				// Retrieves the current skin.
				guiSkinInfo.GetColor(out skinColor);
				if (this.SkinColor == skinColor)
				{
					return;
				}

				this.Dispatcher.Invoke(new OnChangeSkinColor(ChangeSkin), skinColor);
				// SkinColor is updated only after Invoke returns, that is, after the new skin has
				// been merged.
				SkinColor = skinColor;
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
			}
		} // HandleSkinChangeEvent ()

		#endregion

		#region Culture management

		/// <summary>
		/// Mirrors InitSkinNotification for the language registry key. It runs at most once, skips
		/// a missing key, and reports only management errors.
		/// </summary>
		private void InitCultureNotification()
		{
			MultiLanguagePath guiCultureInfo;
			string strQuery = string.Empty;

			if (m_cultureWatcher != null)
			{
				return;
			}

			try
			{
				guiCultureInfo = new MultiLanguagePath();

				if (guiCultureInfo.IsRegisterKeyExist() == false)
				{
					return;
				}

				guiCultureInfo.GetWqlSyntaxForRegisterKeyPath(out strQuery);

				WqlEventQuery eventQuery = new WqlEventQuery(strQuery);

				// Initialize an event watcher and subscribe to events that match the query
				m_cultureWatcher = new ManagementEventWatcher(eventQuery);

				Console.WriteLine("Waiting for an event...");

				// Set the event handler
				this.m_cultureWatcher.EventArrived += new EventArrivedEventHandler(HandleCultureChangeEvent);

				// Start listening for events
				this.m_cultureWatcher.Start();
			}
			catch (ManagementException me)
			{
				CustomMessageBox.Show(STR_PROJECT_NAME, "An error occurred while trying to receive an event: " + me.Message);
			}
		} // InitCultureNotification ()

		/// <summary>
		/// Reads the stored language code, loads the string resources for it, and then adjusts tab
		/// widths and the merged font-style dictionary. Called from the constructor on the UI
		/// thread, Dispatcher.Invoke runs both methods synchronously and in order.
		/// </summary>
		private void LoadLanguageResource()
		{
			string strLanguageAbbreviation = string.Empty ;
			MultiLanguagePath guiCultureInfo = new MultiLanguagePath();
			MultiLanguageResource guiCultureMgr = new MultiLanguageResource(this);
			
			try
			{
				guiCultureInfo.GetLanguage(out strLanguageAbbreviation);
				
				guiCultureMgr.LoadResource(strLanguageAbbreviation, true);

				this.Dispatcher.Invoke(new OnChangeFontStyle(ChangeWidthForTabItems), strLanguageAbbreviation);
				this.Dispatcher.Invoke(new OnChangeFontStyle(LoadFontStyleComponent), strLanguageAbbreviation);
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
			}
		} // LoadLanguageResource ()

		/// <summary>
		/// Removes the first merged dictionary whose source contains "FontStyle.xaml" after
		/// position 0, then always adds the dictionary for the given language. This differs from
		/// ChangeSkin, which may skip the add.
		/// </summary>
		private void LoadFontStyleComponent(string languageAbbreviation)
		{
			string fontStyleFileName = string.Empty;
			int nMergedSourcesCount = 0;
			int nFontStyleResourceIndex = 0;
			string strResourceFileName;

			try
			{
				this.RetrieveFontStyleFuleName(languageAbbreviation, ref fontStyleFileName);

				/** NOTE
				 * The "readonly" must be specified in the resource XAML file 
				 * for avoiding the following exception:
				 * 		Cannot locate resource ... also cannot locate its inner files.
				 */
				strResourceFileName = string.Format("/{0};component/Themes/{1}", AutoGreenControlPanel.STR_PROJECT_RESOURCE_NAME, fontStyleFileName);
				ResourceDictionary fontStyleResourceDictionary = new ResourceDictionary();
				fontStyleResourceDictionary.Source = new Uri(strResourceFileName, UriKind.RelativeOrAbsolute);

				// Trying to remove the previously merged FontStyle.xaml resource.
				foreach (ResourceDictionary resourceDictionary in this.Resources.MergedDictionaries)
				{
					if (resourceDictionary.Source == null)
					{
						nMergedSourcesCount += 1;
						continue;
					}

					nFontStyleResourceIndex = resourceDictionary.Source.ToString().IndexOf("FontStyle.xaml");
					if (nFontStyleResourceIndex <= 0)
					{
						nMergedSourcesCount += 1;
					}
					else
					{
						// Removal and break happen together, so the foreach never continues over
						// the modified collection.
						this.Resources.MergedDictionaries.RemoveAt(nMergedSourcesCount);
						break;
					}
				} // foreach

				// Add to CPL's level
				this.Resources.MergedDictionaries.Add(fontStyleResourceDictionary);                		
			}
			catch (Exception ex)
			{
				DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
			}
		} // LoadFontStyleComponent ()

		/// <summary>
		/// Width adjustments are keyed by a case-insensitive language code, with 195 as the base
		/// width. GER uses 145 for Control and 245 for User Account. RUS uses 115 and 275. SPA uses
		/// 165 for Control and 225 for Bluetooth Devices. Any unlisted code leaves the current
		/// widths unchanged.
		/// </summary>
		private void ChangeWidthForTabItems(string languageAbbreviation)
		{
			double nDefaultTabItemWidth = 195;

			if (String.Compare(languageAbbreviation, "CHS", true) == 0)
			{
				this.tbiControl.Width = nDefaultTabItemWidth;
				this.tbiBluetoothDevices.Width = nDefaultTabItemWidth;
				this.tbiOtherSettings.Width = nDefaultTabItemWidth;
				this.tbiUserAccount.Width = nDefaultTabItemWidth;
			}
			else if (String.Compare(languageAbbreviation, "CHT", true) == 0)
			{
				this.tbiControl.Width = nDefaultTabItemWidth;
				this.tbiBluetoothDevices.Width = nDefaultTabItemWidth;
				this.tbiOtherSettings.Width = nDefaultTabItemWidth;
				this.tbiUserAccount.Width = nDefaultTabItemWidth;
			}
			else if (String.Compare(languageAbbreviation, "ENG", true) == 0)
			{
				this.tbiControl.Width = nDefaultTabItemWidth;
				this.tbiBluetoothDevices.Width = nDefaultTabItemWidth;
				this.tbiOtherSettings.Width = nDefaultTabItemWidth;
				this.tbiUserAccount.Width = nDefaultTabItemWidth;
			}
			else if (String.Compare(languageAbbreviation, "GER", true) == 0)
			{
				this.tbiControl.Width = nDefaultTabItemWidth - 50;
				this.tbiBluetoothDevices.Width = nDefaultTabItemWidth;
				this.tbiOtherSettings.Width = nDefaultTabItemWidth;
				this.tbiUserAccount.Width = nDefaultTabItemWidth + 50;
			}
			else if (String.Compare(languageAbbreviation, "JAP", true) == 0)
			{
				this.tbiControl.Width = nDefaultTabItemWidth;
				this.tbiBluetoothDevices.Width = nDefaultTabItemWidth;
				this.tbiOtherSettings.Width = nDefaultTabItemWidth;
				this.tbiUserAccount.Width = nDefaultTabItemWidth;
			}
			else if (String.Compare(languageAbbreviation, "KOR", true) == 0)
			{
				this.tbiControl.Width = nDefaultTabItemWidth;
				this.tbiBluetoothDevices.Width = nDefaultTabItemWidth;
				this.tbiOtherSettings.Width = nDefaultTabItemWidth;
				this.tbiUserAccount.Width = nDefaultTabItemWidth;
			}
			else if (String.Compare(languageAbbreviation, "RUS", true) == 0)
			{
				this.tbiControl.Width = nDefaultTabItemWidth - 80;
				this.tbiBluetoothDevices.Width = nDefaultTabItemWidth;
				this.tbiOtherSettings.Width = nDefaultTabItemWidth;
				this.tbiUserAccount.Width = nDefaultTabItemWidth + 80;
			}
			else if (String.Compare(languageAbbreviation, "SPA", true) == 0)
			{
				this.tbiControl.Width = nDefaultTabItemWidth - 30;
				this.tbiBluetoothDevices.Width = nDefaultTabItemWidth + 30;
				this.tbiOtherSettings.Width = nDefaultTabItemWidth;
				this.tbiUserAccount.Width = nDefaultTabItemWidth;
			}
		} // ChangeWidthForTabItems ()

		/// <summary>
		/// Maps a language code to the name of its font-style dictionary by case-insensitive
		/// comparison. Both an empty string and any unlisted code map to the English file.
		/// </summary>
		private void RetrieveFontStyleFuleName(string culture, ref string fontStyleFileName)
		{
			if (culture.Length == 0)
			{
				fontStyleFileName = "EngFontStyle.xaml";	// Default CULTURE:	->	"en-US"
				return;
			}

			if (String.Compare(culture, "CHS", true) == 0)
			{
				fontStyleFileName = "ChsFontStyle.xaml";
			}
			else if (String.Compare(culture, "CHT", true) == 0)
			{
				fontStyleFileName = "ChtFontStyle.xaml";
			}
			else if (String.Compare(culture, "ENG", true) == 0)
			{
				fontStyleFileName = "EngFontStyle.xaml";
			}
			else if (String.Compare(culture, "GER", true) == 0)
			{
				fontStyleFileName = "GerFontStyle.xaml";
			}
			else if (String.Compare(culture, "JAP", true) == 0)
			{
				fontStyleFileName = "JapFontStyle.xaml";
			}
			else if (String.Compare(culture, "KOR", true) == 0)
			{
				fontStyleFileName = "KorFontStyle.xaml";
			}
			else if (String.Compare(culture, "RUS", true) == 0)
			{
				fontStyleFileName = "RusFontStyle.xaml";
			}
			else if (String.Compare(culture, "SPA", true) == 0)
			{
				fontStyleFileName = "SpaFontStyle.xaml";
			}
			else
			{
				fontStyleFileName = "EngFontStyle.xaml";
			}
		} // RetrieveFontStyleFuleName ()

        /// <summary>
        /// Runs on a WMI thread, so the reload is marshalled to the dispatcher. The "eng" argument
        /// does not select the language: the target ignores it and LoadLanguageResource re-reads
        /// the stored language.
        /// </summary>
        void HandleCultureChangeEvent(object sender, EventArrivedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new OnChangeFontStyle(Test), "eng");
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        } // HandleCultureChangeEvent ()

        /// <summary>
        /// Ignores its parameter and reloads every language-dependent resource from the stored
        /// setting.
        /// </summary>
        void Test(string languageAbbreviation)
        {
            LoadLanguageResource();
        }

		#endregion

		#region explicative meanings of some NODE-leavings in the Setting.xml file

		/// <summary>
		/// The output is reset to empty first, so callers get an empty string for an empty node
		/// name or a failed lookup. Lookup errors are printed to the console, not thrown.
		/// </summary>
		private void RetrieveMessageFromXmlFile(MessageType messageType, string nodeName, ref string pDisplayText)
		{
			string getDisplayText = string.Empty;

			pDisplayText = string.Empty;
			if (nodeName.Length == 0)
			{
				return;
			}
			
			try
			{
				MultiLanguageResource guiCultureMgr = new MultiLanguageResource(this);
				guiCultureMgr.GetString(messageType, nodeName, out getDisplayText);
				pDisplayText = getDisplayText;
			}
			catch (Exception ex)
			{
				Console.WriteLine("[{0}] Error: {1}", MethodBase.GetCurrentMethod().Name, ex.Message);
			}
		} // RetrieveMessageFromXmlFile ()

		/// <summary>
		/// Same contract as RetrieveMessageFromXmlFile for the error category, except that lookup
		/// exceptions are not caught here and reach the caller.
		/// </summary>
		private void RetrieveErrorMessage(string nodeName, ref string pDisplayText)
		{
			string getDisplayText = string.Empty;

			pDisplayText = string.Empty;
			if (nodeName.Length == 0)
			{
				return;
			}
			
			MultiLanguageResource guiCultureMgr = new MultiLanguageResource(this);
			guiCultureMgr.GetString(MessageType.ErrorMessage, nodeName, out getDisplayText);
			pDisplayText = getDisplayText;
		} // RetrieveErrorMessage ()

		#endregion

		#endregion
	}
}
