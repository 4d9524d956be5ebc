/*
 * Provides a WPF user control where the user picks an energy-saving mode, chooses and pairs a
 * Bluetooth device, stores a logon password and tunes scan settings, all kept through an
 * AutoGreenConfig object. The constructor creates the helper objects, reads the stored accent
 * color, theme and language, and hooks the lifecycle events. The first Loaded event fills the
 * tabs, starts USB attach and remove detection and, unless the mode is Disable, launches the
 * background executable. Mode buttons and pairing callbacks reach that process through the Mode
 * dependency property: EnableButtons sets Mode, and its change callback starts or stops the
 * process. Discovery and pairing run on background workers whose completion handlers refill the
 * ObservableCollection bound to the device list. Accent, theme and language changes also arrive
 * through dependency property callbacks that run the real work on the dispatcher.
 */
#region

using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Runtime.InteropServices;

using MahApps.Metro;
using MahApps.Metro.Controls;

using Norrano.USB;
using Norrano.MultiLanguage;
using Norrano.Resources.AutoGreen;
using Norrano.SkinColor;
using Norrano.Diagnostics;
using Norrano.SystemManagement;
using Norrano.SystemManagement.Authorization;

#endregion

namespace Norrano.AutoGreen.UserControls
{
    /// <summary>
    /// AutoGreenControlPanelUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class AutoGreenControlPanelUserControl :
        UserControl,
        IDisposable
    {
        #region Internal Constants
        private const string STR_PROJECT_NAME = "Auto Green";
        private const string STR_REG_PROJECT_NAME = "AutoGreen";
        /// <summary>
        /// Assembly name placed in the pack URI that LoadFontStyleComponent builds to locate a
        /// font-style resource dictionary under Themes.
        /// </summary>
        private const string STR_PROJECT_RESOURCE_NAME = "Norrano.AutoGreen.UserControls";

        /// <summary>
        /// Node names looked up in the multi-language XML resource. When a lookup cannot run,
        /// RetrieveMessageFromXmlFile and RetrieveErrorMessage show the node name itself instead of
        /// a translated text.
        /// </summary>
        private const string STR_NODE_NOTIFY_DISCOVERING_BTDEVICES = "DiscoveringBluetoothDevices";
        private const string STR_NODE_NOTIFY_BT_PARING = "BluetoothParing";
        private const string STR_NODE_CREATE_PASSWORD_SUCCESS = "CreatePasswordSuccess";
        private const string STR_NODE_AUTHENTICATION_ERROR = "ErrorAuthentication";
        private const string STR_NODE_DONGLE_NOTEXIST_ERROR = "ErrorDongleNotExist";
        private const string STR_NODE_DEVICE_NOTFOUND_ERROR = "ErrorDeviceNotFound";
        private const string STR_NODE_INVALID_PASSWORD_ERROR = "ErrorInvalidPasword";
        /// <summary>
        /// Fallback scan timeout multiplier that InitGroupBoxBtDevice substitutes when it is handed
        /// zero.
        /// </summary>
        private const uint VAL_DEFAULT_TIMEOUT_MULTIPLIER = 3;
        /// <summary>
        /// Milliseconds to sleep between dongle checks after a USB arrival; with
        /// VAL_DEFAULT_RETRY_USB_ATTACHED at 10 the poll lasts at most 10 × 2000 ms = 20 seconds
        /// before giving up.
        /// </summary>
        private const int VAL_DEFAULT_SLEEP = 2000;
        private const int VAL_DEFAULT_RETRY_USB_ATTACHED = 10;

        /// <summary>
        /// The .exe name is joined to the executable directory to launch the process, while the
        /// name without extension is what AppProcess.IsProcessExist and AppProcess.Kill receive, so
        /// both constants must name the same program.
        /// </summary>
        private const string STR_AUTOGREENBG_EXE = "AutoGreenBG.exe";
        private const string STR_AUTOGREENBG_NAME = "AutoGreenBG";
        #endregion

        #region Private Fields
        /// <summary>
        /// Configuration store for mode, chosen device, scan settings and logon password. It is
        /// created in InitObjects, and most handlers below dereference it without a null check, so
        /// they rely on InitObjects having succeeded.
        /// </summary>
        private AutoGreenConfig m_autogreenCfgMgr;
        /// <summary>
        /// Used for dongle presence checks and handed to every pairing worker. While it is null,
        /// HandleOnModeChanged does nothing, which matters during construction.
        /// </summary>
        private BluetoothControl m_bluetoothMgr;
        /// <summary>
        /// Holds a running flag that is switched on when the control loads or becomes visible and
        /// off when it unloads, closes or is hidden.
        /// </summary>
        private ControlPanelStatus m_cplStatusMgr;
        /// <summary>
        /// Items source of lvwBtDevInfo. Discovery results replace its contents, and the selection
        /// handlers identify rows by their position in it, so indices such as m_selectedDeviceIndex
        /// are only meaningful until the next refill.
        /// </summary>
        private ObservableCollection<BluetoothDeviceInfo> m_bluetoothDeviceInfos;
        /// <summary>
        /// Discovery worker whose DiscoveryCompleted event is subscribed once, in InitObjects, and
        /// delivers results to OnBluetoothDiscoveryCompleted.
        /// </summary>
        private BluetoothDiscoveryBackgroundWorker m_bluetoothDiscoveryMgr;
        /// <summary>
        /// Created on the first Loaded event from the host window handle; later loads call Register
        /// again and unloads call UnRegister on the same instance.
        /// </summary>
        private UsbDetect m_usbDetector;
        /// <summary>
        /// Supplies ExeDirectory, where StartAutoGreenBGProcess looks for the background
        /// executable, and can switch the process working directory back and forth.
        /// </summary>
        private WorkingDirectory m_workingDirecroty;
        /// <summary>
        /// Supplies the current language abbreviation and right-to-left information; released in
        /// Dispose(true).
        /// </summary>
        private MultiLanguagePath m_cultureMgr;
        /// <summary>
        /// Created once by LoadLanguageResource; message lookups fall back to node names while it
        /// is null.
        /// </summary>
        private MultiLanguageResource m_multiLanguageResourceMgr;
        /// <summary>
        /// Supplies the stored accent color and theme; created in
        /// InitAccentColorChangedEventHandler and released in Dispose(true).
        /// </summary>
        private GuiSkinInfo m_themeMgr;
        /// <summary>
        /// Row index that was selected just before the latest check-box press, or -1 if none. It is
        /// captured in chkSelectedDevice_PreviewMouseLeftButtonDown and used afterwards to tell the
        /// newly chosen row apart from the previous one and to clear that previous row.
        /// </summary>
        private int m_selectedDeviceIndex = -1;
        #endregion

        #region Dll Import
        /// <summary>
        /// Adds the given directory to the native DLL search path of the process; the returned
        /// success flag is ignored by InitDllDirectory.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool SetDllDirectory(string lpPathName);
        #endregion

        #region Constructor
        public AutoGreenControlPanelUserControl()
        {

            InitializeComponent();

            // Runs before InitObjects, so native libraries loaded while the helper objects are
            // created are also searched for in the executable directory.
            this.InitDllDirectory();

            // Blue and BaseLight equal the registered defaults, so these assignments raise no
            // property-changed callback; the ApplyResource call below applies the Blue resources
            // directly instead.
            this.AccentColor = GuiAccentColors.Blue;
            this.AppTheme = AppThemeTypes.BaseLight;

            if (this.AccentColor== GuiAccentColors.Blue)
            {
                ResourcesManager.ApplyResource(this, "Blue");
            }

            // In the designer only fixed English captions are set; no configuration, Bluetooth,
            // theme, language or event wiring runs there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                this.btnModeDisable.Content = "Disable";
                this.btnModeStandby.Content = "Standby";
                this.btnModeHibernate.Content = "Hibernate";
                this.btnModeSuspend.Content = "Suspend";
                this.tbiControl.Header = "Control";
                this.tbiBluetoothDevices.Header = "Bluetooth Devices";
                this.tbiUserAccount.Header = " User Account";
            }
            else
            {
                // Order matters: InitObjects creates the configuration and Bluetooth helpers that
                // the Loaded handler needs, and InitGuiResource creates the theme and culture
                // helpers that ChangeAccentColor, ChangeTheme and ChangeLanguage check for before
                // doing anything.
                this.InitObjects();

                this.InitGuiResource();

                this.InitEventHandlers();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Set on the first Loaded event so that one-time setup, USB detector creation and the
        /// initial process start are not repeated on later loads.
        /// </summary>
        public bool HasLoaded
        {
            get;
            protected set;
        }

        /// <summary>
        /// Raised only when a dongle turns from absent to present, possibly after the retry poll in
        /// USB_DeviceAttached; the sender and arguments are those of the USB notification.
        /// </summary>
        public event EventHandler UsbBluetoothDongleAttached;
        /// <summary>
        /// Raised when a USB removal leaves no dongle present, after the device list has been
        /// emptied.
        /// </summary>
        public event EventHandler UsbBluetoothDongleRemoved;
        #endregion

        #region Public Dependency Properties
        /// <summary>
        /// Gets or sets the accent color for GUI.
        /// </summary>
        public GuiAccentColors AccentColor
        {
            // A change of value calls OnAccentColorChanged, which runs ChangeSkin on the
            // dispatcher to apply the MahApps accent and the matching resources.
            get { return (GuiAccentColors)this.GetValue(AccentColorProperty); }
            set { this.SetValue(AccentColorProperty, value); }
        }
        public static readonly DependencyProperty AccentColorProperty = DependencyProperty.Register("AccentColor"
                                                                                                   , typeof(GuiAccentColors)
                                                                                                   , typeof(AutoGreenControlPanelUserControl)
                                                                                                   , new UIPropertyMetadata(GuiAccentColors.Blue
                                                                                                                          , new PropertyChangedCallback(OnAccentColorChanged)));

        /// <summary>
        /// Gets or sets the theme for GUI.
        /// </summary>
        public AppThemeTypes AppTheme
        {
            // A change of value calls OnAppThemeChanged, which runs ChangeAppTheme on the
            // dispatcher.
            get { return (AppThemeTypes)this.GetValue(AppThemeProperty); }
            set { this.SetValue(AppThemeProperty, value); }
        }

        public static readonly DependencyProperty AppThemeProperty = DependencyProperty.Register("AppTheme"
                                                                                               , typeof(AppThemeTypes)
                                                                                               , typeof(AutoGreenControlPanelUserControl)
                                                                                               , new UIPropertyMetadata(AppThemeTypes.BaseLight
                                                                                                                      , new PropertyChangedCallback(OnAppThemeChanged)));
        /// <summary>
        /// Gets or sets the current application's language.
        /// </summary>
        public string AppLanguage
        {
            // Defaults to "eng"; a change of value calls OnAppLanguageChanged, which reloads the
            // language resources through the dispatcher.
            get { return (string)this.GetValue(AppLanguageProperty); }
            set { this.SetValue(AppLanguageProperty, value); }
        }

        public static readonly DependencyProperty AppLanguageProperty = DependencyProperty.Register("AppLanguage"
                                                                                               , typeof(string)
                                                                                               , typeof(AutoGreenControlPanelUserControl)
                                                                                               , new UIPropertyMetadata("eng"
                                                                                                                      , new PropertyChangedCallback(OnAppLanguageChanged)));

        public EnergySavingModes Mode
        {
            // Assigning a different value starts the background process for Standby, Suspend or
            // Hibernate and stops it for Disable; assigning the current value again triggers
            // nothing, so callers that need a start regardless must call StartAutoGreenBGProcess
            // themselves.
            get { return (EnergySavingModes)this.GetValue(ModeProperty); }
            set { this.SetValue(ModeProperty, value); }
        }

        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode"
                                                                                                , typeof(EnergySavingModes)
                                                                                                , typeof(AutoGreenControlPanelUserControl)
                                                                                                , new UIPropertyMetadata(EnergySavingModes.Disable
                                                                                                                       , new PropertyChangedCallback(OnModeChanged)));
        #endregion

        #region Public ForeverProperties
        /// <summary>
        /// Filled by ChangeWorkingDirectoryPath together with OriginalDirectoryPath; both stay null
        /// until that method runs.
        /// </summary>
        public string CurrentDirectoryPath
        {
            get;
            protected set;
        }
        public string OriginalDirectoryPath
        {
            get;
            protected set;
        }
        /// <summary>
        /// When true, which InitObjects sets, USB dongle arrival and removal enable or disable the
        /// whole control; when false the handlers only update BluetoothDongleExist and raise the
        /// events.
        /// </summary>
        public bool AutoEnableUserControl
        {
            get;
            set;
        }
        /// <summary>
        /// Cached dongle presence updated by IsBluetoothDongleExist and the USB handlers.
        /// USB_DeviceAttached compares the new state against it so that UsbBluetoothDongleAttached
        /// fires only on a transition.
        /// </summary>
        public bool BluetoothDongleExist
        {
            get;
            protected set;
        }
        #endregion

        #region Public Methods
        public void Scan()
        {
            // Uses the configured refresh-scan multiplier; the overload below maps a zero value
            // onward to the default.
            this.Scan(this.m_autogreenCfgMgr.TimeoutMultiplier4RefreshScan);
        }
        /// <summary>
        /// Scans all paired Bluetooth devices and show them to user for choosing one of them.
        /// </summary>
        /// <param name="btTimeoutMultiplier">
        /// Bluetooth scanning timeout multiplier. (Default value is 3.)
        /// </param>
        public void Scan(uint btTimeoutMultiplier)
        {
            // Zero means use the configured multiplier; if that is zero as well,
            // InitGroupBoxBtDevice substitutes VAL_DEFAULT_TIMEOUT_MULTIPLIER, so 0 → configured
            // value → 3.
            if (btTimeoutMultiplier == 0)
            {
                btTimeoutMultiplier = this.m_autogreenCfgMgr.TimeoutMultiplier4RefreshScan;
            }

            // Always takes the background-worker path, so the device list is filled later by
            // OnBluetoothDiscoveryCompleted rather than by this call.
            this.InitGroupBoxBtDevice(btTimeoutMultiplier,
                                      true);
        }

        /// <summary>
        /// Checks whether a Bluetooth Dongle exists.
        /// </summary>
        /// <returns>True if the Bluetooth Dongle exists, false otherwise.</returns>
        public bool IsBluetoothDongleExist()
        {
            // Reports false when the Bluetooth helper was never created, and caches whichever
            // answer it returns in BluetoothDongleExist.
            bool bRetVal = false;

            if (this.m_bluetoothMgr != null)
            {
                bRetVal = this.m_bluetoothMgr.IsDongleExist();
            }

            this.BluetoothDongleExist = bRetVal;

            return bRetVal;
        }

        /// <summary>
        /// Check if Bluetooth device and user have been paired.
        /// </summary>
        /// <returns>True if Bluetooth device and user have been paired, false otherwise.</returns>
        public bool IsPairBluetoothDevice4CurrentUser()
        {
            // A user counts as paired when the configuration holds both a non-empty device name
            // and a non-empty address.
            return this.CheckChooseBluetoothDevice();
        }

        /// <summary>
        /// Notify this control to change language.
        /// </summary>
        /// <remarks>
        /// [Languages]
        /// -- English (language abbreviation: 'eng')
        /// -- 繁體中文 (language abbreviation: 'cht')
        /// -- 简体中文 (language abbreviation: 'chs')
        /// -- Русский (language abbreviation: 'rus')
        /// -- 日本語 (language abbreviation: 'jpn')
        /// -- Español (language abbreviation: 'spa')
        /// -- العربية (language abbreviation: 'ara')
        /// -- Deutsch (language abbreviation: 'deu')
        /// </remarks>
        public void ChangeLanguage()
        {
            // Nothing changes when the culture helper was never created or returns no
            // abbreviation. Otherwise assigning AppLanguage reloads resources only if the
            // abbreviation differs from the current value.
            if (this.m_cultureMgr == null)
            {
                return;
            }

            string strLanguageAbbr = null;

            this.m_cultureMgr.GetLanguage(out strLanguageAbbr);

            if (string.IsNullOrEmpty(strLanguageAbbr))
            {
                return;
            }

            this.AppLanguage = strLanguageAbbr;
        }

        /// <summary>
        /// Nofify this control to change accent color.
        /// </summary>
        /// <remarks>
        /// [Accent Colors]
        /// -- Blue
        /// -- Orange
        /// -- Green
        /// -- Red
        /// </remarks>
        public void ChangeAccentColor()
        {
            // Returns when InitGuiResource has not created the theme helper.
            if (this.m_themeMgr == null)
            {
                return;
            }

            GuiAccentColors guiAccentColor = GuiAccentColors.Blue;

            // The stored color is pushed into AccentColor, whose callback reapplies the skin only
            // when the value actually changes.
            this.m_themeMgr.GetColor(out guiAccentColor);
            this.AccentColor = guiAccentColor;
        }

        /// <summary>
        /// Nofify this control to change theme.
        /// </summary>
        /// <remarks>
        /// [Theme]
        /// -- Light
        /// -- Dark
        /// </remarks>
        public void ChangeTheme()
        {
            if (this.m_themeMgr == null)
            {
                return;
            }

            AppThemeTypes appThemeType = AppThemeTypes.BaseLight;
            // The stored theme is pushed into AppTheme; its callback reapplies the MahApps style
            // only on a change of value.
            this.m_themeMgr.GetAppTheme(out appThemeType);
            this.AppTheme = appThemeType;
        }

        /// <summary>
        /// Start monitor process.
        /// </summary>
        public void StartMonitorProcess()
        {
            // Starts the process directly, leaving Mode and the configuration as they are; throws
            // FileNotFoundException when the executable is missing from the executable directory.
            this.StartAutoGreenBGProcess();
        }

        /// <summary>
        /// Stop monitor process.
        /// </summary>
        public void StopMonitorProcess()
        {
            // Kills by process name only if one is running; Mode and the stored mode are left
            // unchanged.
            this.StopAutoGreenBGProcess();
        }

        /// <summary>
        /// Check if monitor process is running.
        /// </summary>
        /// <returns>True if monitor process is running, false otherwise.</returns>
        public bool IsMonitorProcessRunning()
        {
            // The check is by process name, so any running process with that name counts.
            return this.CheckAutoGreenBGProcessExist();
        }

        /// <summary>
        /// Clean up all resources used by this object.
        /// </summary>
        /// <remarks>
        /// Call this method after this object is useless.
        /// </remarks>
        public void Dispose()
        {
            // Dispose(true) releases only the culture and theme helpers; it is also reached
            // through Dispatcher_ShutdownStarted.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Protected Methods
        protected virtual void Dispose(
            bool disposing
            )
        {
            if (disposing)
            {
                if (this.m_cultureMgr != null)
                {
                    this.m_cultureMgr.Dispose();
                }

                if (this.m_themeMgr != null)
                {
                    this.m_themeMgr.Dispose();
                }
            }
        }
        #endregion

        #region Private Methods
        private void InitObjects()
        {
            // Exceptions are logged and end the method, so a failure part-way leaves the remaining
            // helpers uncreated.
            try
            {
                AutoEnableUserControl = true;

                this.BluetoothDongleExist = false;

                // Each helper is created only when missing, so a repeated call reuses the existing
                // objects and keeps existing subscriptions single.
                if (this.m_workingDirecroty == null)
                {
                    this.m_workingDirecroty = new WorkingDirectory(true);
                }

                if (this.m_autogreenCfgMgr == null)
                {
                    this.m_autogreenCfgMgr = new AutoGreenConfig();
                }

                // m_bluetoothMgr is still null at this point, so the Mode callback returns early
                // and the stored mode neither starts nor stops the process during construction; if
                // the stored mode is Disable, no callback runs at all because that is the default.
                this.Mode = this.m_autogreenCfgMgr.Mode;

                if (this.m_bluetoothMgr == null)
                {
                    this.m_bluetoothMgr = new BluetoothControl();
                }

                // Initial dongle state; the USB handlers keep it current afterwards.
                this.BluetoothDongleExist = this.m_bluetoothMgr.IsDongleExist();

                if (this.m_cplStatusMgr == null)
                {
                    this.m_cplStatusMgr = new ControlPanelStatus();
                }

                if (this.m_bluetoothDeviceInfos == null)
                {
                    this.m_bluetoothDeviceInfos = new ObservableCollection<BluetoothDeviceInfo>();
                    // The list view is bound once to this collection; later code only clears and
                    // refills it so the binding keeps working.
                    this.lvwBtDevInfo.ItemsSource = this.m_bluetoothDeviceInfos;
                }

                if (this.m_bluetoothDiscoveryMgr == null)
                {
                    this.m_bluetoothDiscoveryMgr = new BluetoothDiscoveryBackgroundWorker();
                    // Subscribed only when the worker is created, so discovery completion is
                    // handled once per run.
                    this.m_bluetoothDiscoveryMgr.DiscoveryCompleted += OnBluetoothDiscoveryCompleted;
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private void InitEventHandlers()
        {
            this.Loaded += AutoGreenControlPanel_Loaded;
            this.Unloaded += AutoGreenControlPanel_Unloaded;
            this.IsVisibleChanged += AutoGreenControlPanel_IsVisibleChanged;
            // Disposing on dispatcher shutdown releases the culture and theme helpers even if the
            // host never calls Dispose.
            this.Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }

        private void InitGuiResource()
        {
            GuiAccentColors currentAccentColor = GuiAccentColors.Blue;
            AppThemeTypes currentAppThemeType = AppThemeTypes.BaseLight;

            // Reads the stored color and theme, falling back to Blue and BaseLight on error.
            // AppTheme is assigned before AccentColor because ChangeSkin, triggered by the accent
            // change, reads the AppTheme property to build the style.
            this.InitAccentColorChangedEventHandler(out currentAccentColor, out currentAppThemeType);
            this.AppTheme = currentAppThemeType;
            this.AccentColor = currentAccentColor;

            // Creates the culture helper and loads the language XML, so message lookups return
            // translated texts from here on.
            this.InitLanguageResource();
        }

        private void InitDllDirectory()
        {
            // The executable directory comes from WorkingDirectory, the same helper
            // StartAutoGreenBGProcess uses to find the background executable.
            string currentExeDirectory = WorkingDirectory.GetCurrentDirectory(true);
            SetDllDirectory(currentExeDirectory);
        }

        private void ChangeWorkingDirectoryPath()
        {
            // Creates the helper lazily so the method also works if InitObjects did not get that
            // far.
            if (this.m_workingDirecroty == null)
            {
                this.m_workingDirecroty = new WorkingDirectory(true);
            }

            // Switches the process working directory to the executable directory, then records
            // both the new and the original path; RestoreWorkingDirectoryPath switches back.
            this.m_workingDirecroty.Change2ExeDirectory();

            this.CurrentDirectoryPath = this.m_workingDirecroty.ExeDirectory;
            this.OriginalDirectoryPath = this.m_workingDirecroty.OriginalDirectory;
        }

        private void RestoreWorkingDirectoryPath()
        {
            // Nothing to restore when the helper was never created.
            if (this.m_workingDirecroty == null)
            {
                return;
            }

            this.m_workingDirecroty.Change2OriginalDirectory();
        }

        private bool CheckChooseBluetoothDevice()
        {
            bool bRetVal = false;

            // Any read failure is logged and treated as no device chosen, which makes the mode
            // buttons fall back to Disable.
            try
            {
                string strBtDeviceName = string.Empty;
                string strBtDeviceAddress = string.Empty;
                this.m_autogreenCfgMgr.ReadBluetoothDeviceInfo(ref strBtDeviceName, ref strBtDeviceAddress);
                // Both values must be non-empty; a stored name with a blank address, or the
                // reverse, gives false.
                bRetVal = (strBtDeviceName.Length > 0) && (strBtDeviceAddress.Length > 0);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }

            return bRetVal;
        }

        private void HandleOnModeChanged(EnergySavingModes newMode)
        {
            // Null only before InitObjects creates it, which keeps the Mode assignment in
            // InitObjects from starting or stopping the process.
            if (this.m_bluetoothMgr == null)
            {
                return;
            }

            try
            {
                EnergySavingModes currentMode = newMode;
                // Unknown values fall to the default branch and stop the process, just like
                // Disable.
                switch (currentMode)
                {
                    case EnergySavingModes.Standby:
                    case EnergySavingModes.Suspend:
                    case EnergySavingModes.Hibernate:
                        this.StartAutoGreenBGProcess();
                        break;
                    case EnergySavingModes.Disable:
                    default:
                        this.StopAutoGreenBGProcess();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including FileNotFoundException from a missing executable, are
                // logged here and do not reach the code that set Mode.
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }
        
        private void HandleOnAccentColorChanged(
            GuiAccentColors newGuiAccentColor
            )
        {
            try
            {
                // Dispatcher.Invoke runs ChangeSkin on the control's dispatcher thread and waits
                // for it to finish; when already on that thread it runs inline.
                this.Dispatcher.Invoke(new AppAccentColorChangedEventHandler(this.ChangeSkin),
                                       newGuiAccentColor);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private void HandleOnAppThemeChanged(
            AppThemeTypes newAppThemeType
            )
        {
            try
            {
                // Same pattern as the accent handler: ChangeAppTheme runs synchronously on the
                // dispatcher thread.
                this.Dispatcher.Invoke(new AppThemeChangedEventHandler(this.ChangeAppTheme),
                                       newAppThemeType);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }
        
        private void HandleOnAppLanguageChanged(
            string newAppLanguage
            )
        {
            try
            {
                // Runs the language load on the dispatcher thread with the new abbreviation,
                // waiting until it completes.
                this.Dispatcher.Invoke(new AppLanguageChangedEventHandler(this.LoadLanguageResource),
                                       newAppLanguage);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }
        
        private void StartAutoGreenBGProcess()
        {
            bool bRetVal = false;

            // Returns without starting a second instance when a process with that name already
            // runs.
            bRetVal = AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME);

            if (bRetVal)
            {
                return;
            }

            // The executable must sit in the executable directory; when it is missing,
            // FileNotFoundException is thrown before any process is created, and callers turn it
            // into a message box or a log entry.
            string strAgbg = Path.Combine(this.m_workingDirecroty.ExeDirectory,
                                          STR_AUTOGREENBG_EXE);
            if (!File.Exists(strAgbg))
            {
                throw new FileNotFoundException();
            }

            AppProcess agProcess = new AppProcess(strAgbg);
            agProcess.Start();
        }

        private void StopAutoGreenBGProcess()
        {
            // Nothing to do when no process with that name exists.
            if (!AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME))
            {
                return; 
            }

            AppProcess.Kill(STR_AUTOGREENBG_NAME);
        }

        private bool CheckAutoGreenBGProcessExist()
        {
            // Same name-based check that start and stop use.
            return AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME);
        }
        #endregion

        #region UserInterface Control Event Handler
        private void AutoGreenControlPanel_Loaded(
            object sender
            , RoutedEventArgs e
            )
        {
            // Buttons are synced to the stored mode on every load; because EnableButtons assigns
            // Mode, this can start or stop the background process when the value differs.
            this.EnableButtons(this.m_autogreenCfgMgr.Mode);

            // Loaded fires again each time the control re-enters the visual tree. One-time setup,
            // USB detector creation and the first process start run only on the first time.
            if (!this.HasLoaded)
            {
                this.HasLoaded = true;
                try
                {
                    // One-time filling of tabs, account data and slider settings; any failure is
                    // logged and the remaining steps of this block are skipped.
                    this.InitTabControl();
                    this.InitGroupBoxUserAccount();
                    this.InitGroupBoxOtherSetting();
                    this.Visibility = Visibility.Visible;

                    this.m_cplStatusMgr.EnableRunningFlag(true);

                    // The whole control is disabled when no dongle is present at first load.
                    this.IsEnabled = this.m_bluetoothMgr.IsDongleExist();
                }
                catch (Exception ex)
                {
                    DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
                }

                /*
                 * Register USB Device Attached / Removed event function.
                 */
                if (this.m_usbDetector == null)
                {
                    // The handle of the hosting window is passed to UsbDetect, so this step needs
                    // the control to be placed inside a Window.
                    IntPtr hWnd = new WindowInteropHelper(Window.GetWindow(this)).Handle;
                    this.m_usbDetector = new UsbDetect(hWnd);
                    this.m_usbDetector.Register();
                    this.m_usbDetector.DeviceAttached += USB_DeviceAttached;
                    this.m_usbDetector.DeviceRemoved += USB_DeviceRemoved;
                }

                /*
                 * Start AutoGreenBG.exe
                 */
                try
                {
                    // Explicit start because Mode may have been set to the same value earlier in
                    // InitObjects, when the callback returned early; EnableButtons then assigns an
                    // unchanged value and no callback fires. Example: stored Standby sets Mode in
                    // InitObjects with no start, EnableButtons sets Standby again with no
                    // callback, so only this call starts the process.
                    if (this.Mode != EnergySavingModes.Disable)
                    {
                        this.StartAutoGreenBGProcess();
                    }
                }
                catch (FileNotFoundException fnfe)
                {
                    // Shows the exception message followed by the executable name.
                    string strErrMsg = string.Format("{0} {1}", fnfe.Message, STR_AUTOGREENBG_EXE);
                    MessageBox.Show(strErrMsg);
                }
                catch (Exception ex)
                {
                    DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
                }
            }
            else
            {
                // On later loads only the visibility, running flag, enabled state and USB
                // registration are restored; the existing detector is reused.
                this.Visibility = Visibility.Visible;

                this.m_cplStatusMgr.EnableRunningFlag(true);

                this.IsEnabled = this.m_bluetoothMgr.IsDongleExist();

                if (this.m_usbDetector != null)
                {
                    this.m_usbDetector.Register();
                }
            }
        }

        private void AutoGreenControlPanel_Unloaded(
            object sender
            , RoutedEventArgs e
            )
        {
            // Clears the running flag and stops USB notifications while the control is out of the
            // visual tree; the next Loaded registers them again.
            this.m_cplStatusMgr.EnableRunningFlag(false);

            /*
             * Remove Usb Device Attached / Removed event handler.
             */
            if (this.m_usbDetector != null)
            {
                this.m_usbDetector.UnRegister();
            }
        }

        private void AutoGreenControlPanel_Closing(
            object sender
            , CancelEventArgs e
            )
        {
            // Same clean-up as Unloaded for a closing event; the close is never cancelled.
            this.m_cplStatusMgr.EnableRunningFlag(false);

            /*
             * Remove Usb Device Attached / Removed event handler.
             */
            if (this.m_usbDetector == null)
            { return;}

            this.m_usbDetector.UnRegister();
        }

        private void AutoGreenControlPanel_IsVisibleChanged(
            object sender
            , DependencyPropertyChangedEventArgs e
            )
        {
            bool bNewIsVisible = false;

            // NewValue carries the boxed new IsVisible value.
            bNewIsVisible = (bool)e.NewValue;

            if (bNewIsVisible)
            {
                this.m_cplStatusMgr.EnableRunningFlag(true);
                // Reloads the configuration when shown so the buttons follow the stored mode as it
                // stands now, then syncs Mode through EnableButtons.
                this.m_autogreenCfgMgr.Refresh();
                this.EnableButtons(this.m_autogreenCfgMgr.Mode);
            }
            else
            {
                // Hiding only clears the running flag; the background process and USB registration
                // stay as they are.
                this.m_cplStatusMgr.EnableRunningFlag(false);
            }
        }

        /* Tab "Control"*/
        private void btnModeStandby_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            // Without a stored device the buttons revert to Disable, and that Mode change stops
            // the background process.
            if (!this.CheckChooseBluetoothDevice())
            {
                this.EnableButtons(EnergySavingModes.Disable);
                return;
            }

            try
            {
                /* Change button color*/
                this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Standby);
                // The mode is written to the configuration first; EnableButtons then assigns Mode,
                // whose callback starts the background process.
                this.EnableButtons(EnergySavingModes.Standby);
                Console.WriteLine("StartProcess is moved to OnProtertyChanged event handler");
            }
            catch (FileNotFoundException fnfe)
            {
                string strErrMsg = string.Format("{0} (File Name: {1})", fnfe.Message, STR_AUTOGREENBG_EXE);
                MessageBox.Show(strErrMsg);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnModeSuspend_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            // Same device guard as the Standby button.
            if (!this.CheckChooseBluetoothDevice())
            {
                this.EnableButtons(EnergySavingModes.Disable);
                return;
            }

            try
            {
                /* Change button color*/
                this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Suspend);
                // Configuration is written before EnableButtons so a later reload shows Suspend;
                // the Mode callback starts the process.
                this.EnableButtons(EnergySavingModes.Suspend);
                Console.WriteLine("StartProcess is moved to OnProtertyChanged event handler");
            }
            catch (FileNotFoundException fnfe)
            {
                string strErrMsg = string.Format("{0} (File Name: {1})", fnfe.Message, STR_AUTOGREENBG_EXE);
                MessageBox.Show(strErrMsg);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnModeHibernate_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            // Same device guard as the Standby button.
            if (!this.CheckChooseBluetoothDevice())
            {
                this.EnableButtons(EnergySavingModes.Disable);
                return;
            }

            try
            {
                /* Change button color*/
                this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Hibernate);
                // Configuration is written before EnableButtons so a later reload shows Hibernate;
                // the Mode callback starts the process.
                this.EnableButtons(EnergySavingModes.Hibernate);
                Console.WriteLine("StartProcess is moved to OnProtertyChanged event handler");
            }
            catch (FileNotFoundException fnfe)
            {
                string strErrMsg = string.Format("{0} (File Name: {1})", fnfe.Message, STR_AUTOGREENBG_EXE);
                MessageBox.Show(strErrMsg);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnModeDisable_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            // No device check here: disabling is allowed even when nothing is paired, and the Mode
            // change stops the process.
            try
            {
                /* Change button color*/
                this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Disable);
                this.EnableButtons(EnergySavingModes.Disable);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Dispatcher_ShutdownStarted(
            object sender
            , EventArgs e
            )
        {
            // Releases the culture and theme helpers as the dispatcher begins shutting down.
            this.Dispose(true);
        }

        /* Tab "Bluetooth Devices"*/
        private void radiobutton_Checked(
            object sender
            , RoutedEventArgs e
            )
        {
            try
            {
                // Only the first selected row is handled. An already authenticated row is recorded
                // as the chosen device at once; otherwise pairing starts with the busy indicator
                // shown, and OnBluetoothAuthenticateCompleted finishes the work.
                foreach (BluetoothDeviceInfo btDeviceInfo in this.m_bluetoothDeviceInfos)
                {
                    if (!btDeviceInfo.IsSelected)
                    {
                        continue;
                    }

                    if (btDeviceInfo.Authenticated)
                    {
                        this.m_autogreenCfgMgr.WriteBluetoothDeviceInfo(btDeviceInfo.Name
                                                                       , btDeviceInfo.Address);
                        break;
                    }
                    else
                    {
                        /* Try to pair with selected device.*/
                        string strBusyContent = string.Empty;
                        this.RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_NOTIFY_BT_PARING, ref strBusyContent);
                        this._busyIndicator.BusyContent = strBusyContent;
                        this._busyIndicator.IsBusy = true;
                        // A new worker per attempt, each wired to the same completion handler.
                        BluetoothAuthenticateBackgroundWorker bluetoothAuthenticateMgr = new BluetoothAuthenticateBackgroundWorker(this.m_bluetoothMgr);
                        bluetoothAuthenticateMgr.AuthenticateCompleted += OnBluetoothAuthenticateCompleted;
                        bluetoothAuthenticateMgr.AuthenticateDevice(btDeviceInfo);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /* Tab "BluetoothDevices" -> 'CheckBox'*/
        private void chkSelectedDevice_PreviewMouseLeftButtonDown(
            object sender
            , MouseButtonEventArgs e
            )
        {
            int nIndex = 0;

            // Runs before the check box toggles, so the row found selected here is the previous
            // choice. Example: rows A, B, C with B selected give index 1; after the click, the
            // Checked handler skips index 1 to find the newly selected row.
            this.m_selectedDeviceIndex = -1;

            foreach (BluetoothDeviceInfo btDeviceInfo in this.m_bluetoothDeviceInfos)
            {
                if (!btDeviceInfo.IsSelected)
                {
                    // Counts rows until the first selected one; if none is selected the index
                    // stays -1.
                    ++nIndex;
                    continue;
                }

                this.m_selectedDeviceIndex = nIndex;
                break;
            }
        }

        /* Tab "BluetoothDevices" -> 'CheckBox'*/
        private delegate void OnRemoveBlueToothDeviceInfo(int btDeviceIndex
                                        , bool bForceRefresh
                                        );

        /// <summary>
        /// Deselects and deactivates the row at the given index and deletes its address from the
        /// configuration; the row itself stays in the list. An index below 0, such as the -1
        /// meaning no previous row, or one past the end does nothing.
        /// </summary>
        private void RemoveBlueToothDeviceInfo(int btDeviceIndex
                                             , bool bForceRefresh
                                             )
        {
            /* Clean up (Start)*/
            ICollectionView view = CollectionViewSource.GetDefaultView(lvwBtDevInfo.ItemsSource);
            if (btDeviceIndex < 0)
            {
                return;
            }

            if (btDeviceIndex >= this.m_bluetoothDeviceInfos.Count)
            {
                return;
            }

            BluetoothDeviceInfo btDeviceInfo = this.m_bluetoothDeviceInfos[btDeviceIndex];
            btDeviceInfo.IsSelected = false;
            btDeviceInfo.IsActive = false;

            // Removal is by address, so the stored entry for the old device is dropped while the
            // list view keeps the row.
            this.m_autogreenCfgMgr.DeleteBluetoothDeviceInfo(btDeviceInfo.Address);
            /* Clean up (End)*/
        }

        private void chkSelectedDevice_Checked(
            object sender
            , RoutedEventArgs e
            )
        {
            int nIndex = 0;

            try
            {
                // Looks for a selected row other than the one captured on mouse-down, so the newly
                // checked row is the one acted on.
                foreach (BluetoothDeviceInfo btDeviceInfo in this.m_bluetoothDeviceInfos)
                {
                    if (!btDeviceInfo.IsSelected)
                    {
                        ++nIndex;
                        continue;
                    }

                    if (btDeviceInfo.Authenticated)
                    {
                        // The previous choice is still selected at this point, so it is skipped
                        // and counted.
                        if (nIndex == this.m_selectedDeviceIndex)
                        {
                            ++nIndex;
                            continue;
                        }

                        // The new device is written before the old one is cleared, so a device
                        // stays stored while switching.
                        this.m_autogreenCfgMgr.WriteBluetoothDeviceInfo(btDeviceInfo.Name
                                                                       , btDeviceInfo.Address);
                        btDeviceInfo.IsActive = true;
                        // Marking the event handled stops it from routing further up the element
                        // tree.
                        e.Handled = true;
                            // Clears the previous row and deletes its stored address; with no
                            // previous row (-1) nothing happens.
                            this.Dispatcher.Invoke((OnRemoveBlueToothDeviceInfo)this.RemoveBlueToothDeviceInfo
                                                  , this.m_selectedDeviceIndex
                                                  , true
                                                  );
                        /* Change button color*/
                        if (this.Mode != EnergySavingModes.Disable)
                        {
                            break;
                        }

                        // When the mode was Disable, choosing a device switches it to Standby, and
                        // that Mode change starts the background process.
                        this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Standby);
                        this.EnableButtons(EnergySavingModes.Standby);
                        break;
                    }
                    else
                    {
                        /* Try to pair with selected device.*/
                        string strBusyContent = string.Empty;
                        // Unauthenticated row: pairing runs on a worker, and the busy indicator
                        // stays up until OnBluetoothAuthenticateCompleted clears it.
                        this.RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_NOTIFY_BT_PARING, ref strBusyContent);
                        this._busyIndicator.BusyContent = strBusyContent;
                        this._busyIndicator.IsBusy = true;
                        BluetoothAuthenticateBackgroundWorker bluetoothAuthenticateMgr = new BluetoothAuthenticateBackgroundWorker(this.m_bluetoothMgr);
                        bluetoothAuthenticateMgr.AuthenticateCompleted += OnBluetoothAuthenticateCompleted;
                        bluetoothAuthenticateMgr.AuthenticateDevice(btDeviceInfo);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void chkSelectedDevice_Unchecked(
            object sender
            , RoutedEventArgs e
            )
        {
                // Unchecking clears the row captured on mouse-down and deletes its stored address;
                // with no captured row (-1) nothing happens.
                this.Dispatcher.Invoke((OnRemoveBlueToothDeviceInfo)this.RemoveBlueToothDeviceInfo
                                      , this.m_selectedDeviceIndex
                                      , true
                                      );
        }

        private void btnRefreshBtDeviceListView_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            // Starts background discovery, then shows the busy text; OnBluetoothDiscoveryCompleted
            // hides the indicator and refills the list.
            this.m_bluetoothDiscoveryMgr.Discovery(this.m_autogreenCfgMgr.TimeoutMultiplier4RefreshScan);
            string strBusyContent = string.Empty;
            this.RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_NOTIFY_DISCOVERING_BTDEVICES, ref strBusyContent);
            this._busyIndicator.BusyContent = strBusyContent;
            this._busyIndicator.IsBusy = true;
        }

        /* Tab "Other Setting"*/
        private void sldDeviceScanTime_ValueChanged(
            object sender
            , RoutedPropertyChangedEventArgs<double> e
            )
        {
            uint btDeviceScanTime = 0;

            // ValueChanged can be raised while InitializeComponent applies XAML values, before
            // InitObjects creates the configuration; this check covers that case.
            if (this.m_autogreenCfgMgr == null)
            {
                return;
            }

            try
            {
                // The slider value is floored before storing, e.g. 4.7 becomes 4; the write is
                // skipped when the floored value equals the stored one, so dragging within one
                // integer step does not rewrite the configuration.
                btDeviceScanTime = (uint)Math.Floor(this.sldDeviceScanTime.Value);

                if (this.m_autogreenCfgMgr.DeviceScanTime == btDeviceScanTime)
                {
                    return;
                }

                this.m_autogreenCfgMgr.WriteDeviceScanTime(btDeviceScanTime);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void sldRescanTimes_ValueChanged(
            object sender
            , RoutedPropertyChangedEventArgs<double> e
            )
        {
            uint btDeviceRescanTimes = 0;

            // Same early-call guard as the scan-time slider.
            if (this.m_autogreenCfgMgr == null)
            {
                return;
            }

            try
            {
                // Floored the same way as the scan time, e.g. 2.9 becomes 2, and written only when
                // it differs from the stored count.
                btDeviceRescanTimes = (uint)Math.Floor(this.sldRescanTimes.Value);

                if (this.m_autogreenCfgMgr.DeviceRescanTimes == btDeviceRescanTimes)
                {
                    return;
                }

                this.m_autogreenCfgMgr.WriteDeviceRescanTimes(btDeviceRescanTimes);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void chkRunAfterUserLogon_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            bool bIsChecked = false;

            // Only a ToggleSwitch sender is handled; any other sender is ignored.
            ToggleSwitch chkRunAfterUserLogon = sender as ToggleSwitch;
            if (chkRunAfterUserLogon == null)
            {
                return;
            }

            try
            {
                // IsChecked is a nullable bool; only true counts, so null is treated as off.
                bIsChecked = chkRunAfterUserLogon.IsChecked == true;

                this.m_autogreenCfgMgr.EnableRunAfterUserLogon(bIsChecked);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSaveOtherSetting_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            uint btDeviceScanTime = 0;
            uint btDeviceRescanTimes = 0;
            bool bIsChecked = false;

            try
            {
                /* Scan Time*/
                btDeviceScanTime = (uint)Math.Floor(this.sldDeviceScanTime.Value);
                this.m_autogreenCfgMgr.WriteDeviceScanTime(btDeviceScanTime);
                /* Rescan Times*/
                btDeviceRescanTimes = (uint)Math.Floor(this.sldRescanTimes.Value);
                this.m_autogreenCfgMgr.WriteDeviceRescanTimes(btDeviceRescanTimes);
                /* Check Box Startup */
                bIsChecked = this.chkRunAfterUserLogon.IsChecked == true;
                this.m_autogreenCfgMgr.EnableRunAfterUserLogon(bIsChecked);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void txtCurrentPassword_KeyUp(
            object sender
            , KeyEventArgs e
            )
        {
            // An empty box disables saving.
            if ((txtCurrentPassword.Password.Length == 0)
                || (txtConfirmPassword.Password.Length == 0)
                )
            {
                btnSavePassword.IsEnabled = false;
                return;
            }

            // Equal texts enable the save button; a mismatch leaves its state as it was, and
            // btnSavePassword_Click checks equality again before storing anything.
            if (string.Compare(txtCurrentPassword.Password, txtConfirmPassword.Password) == 0)
            {
                btnSavePassword.IsEnabled = true;
            }
        }

        private void txtConfirmPassword_KeyUp(
            object sender
            , KeyEventArgs e
            )
        {
            // Same rule as txtCurrentPassword_KeyUp, so typing in either box updates the button.
            if ((txtCurrentPassword.Password.Length == 0)
                || (txtConfirmPassword.Password.Length == 0)
                )
            {
                btnSavePassword.IsEnabled = false;
                return;
            }

            if (string.Compare(txtCurrentPassword.Password, txtConfirmPassword.Password) == 0)
            {
                btnSavePassword.IsEnabled = true;
            }
        }

        private void txtConfirmPassword_LostFocus(
            object sender
            , RoutedEventArgs e
            )
        {
            string strCurrentPassword = string.Empty;
            string strConfirmPassword = string.Empty;

            // An empty box collapses the mismatch text rather than reporting a difference.
            if (txtCurrentPassword.Password.Length == 0)
            {
                txtPasswordResult.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            if (txtConfirmPassword.Password.Length == 0)
            {
                txtPasswordResult.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            strCurrentPassword = txtCurrentPassword.Password;
            strConfirmPassword = txtConfirmPassword.Password;

            // The mismatch text is visible only when both boxes are filled and differ; a match
            // hides it while keeping its layout space.
            txtPasswordResult.Visibility = (strCurrentPassword == strConfirmPassword) ? Visibility.Hidden : Visibility.Visible;
        }

        private void btnSavePassword_Click(
            object sender
            , RoutedEventArgs e
            )
        {
            string strCurrentPassword = string.Empty;
            string strConfirmPassword = string.Empty;
            string strCreatePasswordSuccess = string.Empty;

            // Empty or mismatched input returns without a message.
            if (txtCurrentPassword.Password.Length == 0)
            {
                return;
            }

            if (txtConfirmPassword.Password.Length == 0)
            {
                return;
            }

            strCurrentPassword = txtCurrentPassword.Password;
            strConfirmPassword = txtConfirmPassword.Password;

            if (strCurrentPassword != strConfirmPassword)
            {
                return;
            }

            // A fresh AutoGreenConfig object performs the write, and the password is stored under
            // Environment.UserName.
            AutoGreenConfig autgreenConfgMgr = new AutoGreenConfig();
            autgreenConfgMgr.WriteLogonConfig(Environment.UserName, strCurrentPassword);

            // The success text is looked up only after the write returned.
            this.RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_CREATE_PASSWORD_SUCCESS, ref strCreatePasswordSuccess);

            MessageBox.Show(strCreatePasswordSuccess);
        }
        #endregion

        #region DependencyProperty Event Handler
        private static void OnModeChanged(
            DependencyObject obj,
            DependencyPropertyChangedEventArgs args
            )
        {
            // Static callback shared by all instances; it casts the sender back to the control,
            // forwards the new mode and logs any failure.
            AutoGreenControlPanelUserControl autoGreenControl = obj as AutoGreenControlPanelUserControl;
            if (autoGreenControl == null)
            {
                return;
            }

            try
            {
                EnergySavingModes currentMode = EnergySavingModes.Disable;
                currentMode = (EnergySavingModes)args.NewValue;
                autoGreenControl.HandleOnModeChanged(currentMode);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private static void OnAccentColorChanged(
            DependencyObject obj
            , DependencyPropertyChangedEventArgs args
            )
        {
            // Casts the sender back and forwards the new accent; any failure is logged.
            AutoGreenControlPanelUserControl autoGreenControl = obj as AutoGreenControlPanelUserControl;
            if(autoGreenControl == null)
            {
                return;
            }

            try
            {
                GuiAccentColors changedColor = GuiAccentColors.Blue;
                changedColor = (GuiAccentColors)args.NewValue;
                autoGreenControl.HandleOnAccentColorChanged(changedColor);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private static void OnAppThemeChanged(
            DependencyObject obj
            , DependencyPropertyChangedEventArgs args
            )
        {
            // Casts the sender back and forwards the new theme; any failure is logged.
            AutoGreenControlPanelUserControl autoGreenControl = obj as AutoGreenControlPanelUserControl;
            if (autoGreenControl == null)
            {
                return;
            }

            try
            {
                AppThemeTypes changedAppTheme = AppThemeTypes.BaseLight;
                changedAppTheme = (AppThemeTypes)args.NewValue;
                autoGreenControl.HandleOnAppThemeChanged(changedAppTheme);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private static void OnAppLanguageChanged(
            DependencyObject obj
            , DependencyPropertyChangedEventArgs args
            )
        {
            // Casts the sender back and forwards the new abbreviation; any failure is logged.
            AutoGreenControlPanelUserControl autoGreenControl = obj as AutoGreenControlPanelUserControl;
            if (autoGreenControl == null)
            {
                return;
            }

            try
            {
                string changedAppLanguage = "eng";
                changedAppLanguage = (string)args.NewValue;
                autoGreenControl.HandleOnAppLanguageChanged(changedAppLanguage);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }
        #endregion

        #region Usb Device Attached / Removed Event Handler
        private void USB_DeviceAttached(object sender, EventArgs e)
        {
            Console.WriteLine("USB Device Attached");

            #region Check if Bluetooth device contains Bluetooth dongle
            // Every USB arrival lands here, and the dongle may not be visible yet, so when it is
            // absent the check is repeated away from the UI thread.
            if (!this.m_bluetoothMgr.IsDongleExist())
            {
                this.BluetoothDongleExist = false;

                // The application dispatcher is captured here so the background poll can hand its
                // result back to the UI thread.
                Dispatcher dispatcher = Application.Current.Dispatcher;
                DispatcherPriority priority = DispatcherPriority.Normal;
                // The poll runs on a thread-pool thread so the UI is not blocked during up to 10
                // sleeps of 2000 ms.
                ThreadPool.QueueUserWorkItem(state =>
                {
                                            bool bRetryUntilSuccess = false;
                                            // Stops at the first successful check; if all ten
                                            // fail, the dongle is reported absent and no attach
                                            // event is raised.
                                            for (int retry = 0; retry < VAL_DEFAULT_RETRY_USB_ATTACHED; ++retry)
                                            {
                                                Thread.Sleep(VAL_DEFAULT_SLEEP);
                                                bRetryUntilSuccess = this.m_bluetoothMgr.IsDongleExist();
                                                if (bRetryUntilSuccess)
                                                {
                                                    break;
                                                }
                                            }

                dispatcher.BeginInvoke(priority
                                     , new Action(() =>
                                       {
                                            // Runs on the UI thread through BeginInvoke, so the
                                            // property, IsEnabled and the event are all set there.
                                            this.BluetoothDongleExist = bRetryUntilSuccess;

                                            if (this.AutoEnableUserControl)
                                            {
                                                // With AutoEnableUserControl set, a failed poll
                                                // disables the control and a successful one enables
                                                // it.
                                                this.IsEnabled = bRetryUntilSuccess;
                                            }

                                            if(bRetryUntilSuccess 
                                               && this.UsbBluetoothDongleAttached != null)
                                            {
                                                this.UsbBluetoothDongleAttached(sender, e);
                                            }

                                            return;
                                       })
                                       );
                });
            }
            else
            {
                // Dongle already visible: the event fires only on a change from absent to present,
                // so plugging in another USB device while the dongle is present raises nothing.
                bool bWasDongleExist = this.BluetoothDongleExist;
                this.BluetoothDongleExist = true;

                if (!bWasDongleExist)
                {
                    if (this.AutoEnableUserControl)
                    {
                        this.IsEnabled = true;
                    }

                    if (this.UsbBluetoothDongleAttached != null)
                    {
                        this.UsbBluetoothDongleAttached(sender, e);
                    }
                }
            }
            #endregion
        }

        private void USB_DeviceRemoved(object sender, EventArgs e)
        {
            Console.WriteLine("USB Device Removed");

            // When another USB device is removed and the dongle stays present, only the cached
            // flag is refreshed.
            if (this.m_bluetoothMgr.IsDongleExist())
            {
                this.BluetoothDongleExist = true;
                return;
            }

            /* Clean up Bluetooth Device Info List View (Start) */
            this.ClearGroupBoxBtDevice();
            /* Clean up (End) */

            this.BluetoothDongleExist = false;

            // With the dongle gone, the device list has been emptied and the control is disabled
            // when AutoEnableUserControl is set, before UsbBluetoothDongleRemoved is raised.
            if (this.AutoEnableUserControl)
            {
                this.IsEnabled = false;
            }

            if (this.UsbBluetoothDongleRemoved != null)
            {
                this.UsbBluetoothDongleRemoved(sender, e);
            }
        }
        #endregion

        #region Bluetooth Discovery Event Handler
        public void OnBluetoothDiscoveryCompleted(
            object sender
            , RunWorkerCompletedEventArgs e
            )
        {
            List<BluetoothDeviceInfo> btDeviceInfoes = new List<BluetoothDeviceInfo>();

            // The busy indicator is cleared first so it is hidden on every exit path.
            this._busyIndicator.IsBusy = false;

            // Old rows are dropped before the dongle check, so a discovery without a dongle leaves
            // the list empty.
            if (this.m_bluetoothDeviceInfos.Count > 0)
            {
                this.m_bluetoothDeviceInfos.Clear();
            }

            #region Does Bluetooth Dongle exist?
            if (!this.m_bluetoothDiscoveryMgr.DongleExist)
            {
                // The error box appears only while the control is visible; a hidden control
                // returns silently.
                if (this.IsVisible)
                {
                    string strErrMsg = string.Empty;
                    RetrieveErrorMessage(STR_NODE_DONGLE_NOTEXIST_ERROR, ref strErrMsg);
                    MessageBox.Show(strErrMsg);
                }
                return;
            }
            #endregion

            try
            {
                // Rows are copied one by one into the bound collection so the list view picks up
                // each addition.
                this.m_bluetoothDiscoveryMgr.GetRemoteDeviceInfos(ref btDeviceInfoes);
                foreach (BluetoothDeviceInfo btDeviceInfo in btDeviceInfoes)
                {
                    this.m_bluetoothDeviceInfos.Add(btDeviceInfo);
                }
                btDeviceInfoes.Clear();
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }
        #endregion
        
        #region Bluetooth Authenticate Event Handler
        /* Tab "BluetoothDevices" -> 'radiobutton Checked'*/
        public void OnBluetoothAuthenticateCompleted(
            object sender
            , RunWorkerCompletedEventArgs e
            )
        {
            string strErrMsg = string.Empty;
            string strErrMsgTmp = string.Empty;
            string strDeviceName = string.Empty;
            string strDeviceAddress = string.Empty;
            string strName = string.Empty;
            string strAddress = string.Empty;
            string strReadyRetrieve = string.Empty;

            // Hides the indicator before either branch runs.
            this._busyIndicator.IsBusy = false;

            // A null Error means the worker finished without an exception, which is taken as a
            // successful pairing.
            if (e.Error == null)
            {//pair succeeded
                // Pairing succeeded: the first selected row other than the one selected before
                // the click is marked as paired and active, and its name and address are stored.
                int nIndex = -1;
                // Skipping the earlier choice picks the row that was just checked.
                foreach (BluetoothDeviceInfo btDeviceInfo in this.m_bluetoothDeviceInfos)
                {
                    ++nIndex;
                    if (!btDeviceInfo.IsSelected || nIndex == this.m_selectedDeviceIndex)
                    {
                        continue;
                    }

                    btDeviceInfo.IsActive = true;
                    btDeviceInfo.Authenticated = true;
                    strDeviceName = btDeviceInfo.Name;
                    strDeviceAddress = btDeviceInfo.Address;
                    break;
                }

                // If no row qualified, empty name and address are written.
                this.m_autogreenCfgMgr.WriteBluetoothDeviceInfo(strDeviceName, strDeviceAddress);

                /* Clean up (Start)*/
                this.Dispatcher.Invoke((OnRemoveBlueToothDeviceInfo)this.RemoveBlueToothDeviceInfo
                                      , this.m_selectedDeviceIndex
                                      , true
                                      );
                /* Clean up (End)*/

                if (this.Mode == EnergySavingModes.Disable)
                {
                    /* Change button color*/
                    this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Standby);
                    // Pairing while in Disable switches to Standby; the Mode change starts the
                    // background process.
                    this.EnableButtons(EnergySavingModes.Standby);
                }

            }
            else
            {//pair failed
                #region Unchecked old BluetoothDevice and Checked the first device which is paired with user.
                // Pairing failed: the first selected row other than the earlier choice is
                // deselected, and its name and address are kept for the error text.
                int nIndex = -1;
                foreach (BluetoothDeviceInfo btDeviceInfo in this.m_bluetoothDeviceInfos)
                {
                    ++nIndex;
                    if (!btDeviceInfo.IsSelected || nIndex == this.m_selectedDeviceIndex)
                    {
                        continue;
                    }

                    strName = btDeviceInfo.Name;
                    strAddress = btDeviceInfo.Address;
                    btDeviceInfo.IsSelected = false;
                    btDeviceInfo.IsActive = false;
                    break;
                }

                // Next, the first authenticated row is reselected and stored. The earlier choice
                // is cleared only when it is not that same row. Example: earlier choice at index
                // 2, first authenticated row at 0, so row 2 is cleared and its address deleted; if
                // the first authenticated row were 2 itself, -1 is passed and nothing is removed.
                nIndex = -1;
                foreach (BluetoothDeviceInfo btDeviceInfo in this.m_bluetoothDeviceInfos)
                {
                    ++nIndex;
                    if (!btDeviceInfo.Authenticated)
                    {
                        continue;
                    }

                    strDeviceName = btDeviceInfo.Name;
                    strDeviceAddress = btDeviceInfo.Address;
                    btDeviceInfo.IsSelected = true;
                    btDeviceInfo.IsActive = true;
                    this.m_autogreenCfgMgr.WriteBluetoothDeviceInfo(strDeviceName, strDeviceAddress);

                    /* Clean up (Start)*/
                    this.Dispatcher.Invoke((OnRemoveBlueToothDeviceInfo)this.RemoveBlueToothDeviceInfo
                                          , nIndex != this.m_selectedDeviceIndex ? this.m_selectedDeviceIndex : -1
                                          , false
                                          );
                    /* Clean up (End)*/

                    if (this.Mode != EnergySavingModes.Disable)
                    {
                        // In a non-Disable mode the current mode stays.
                        break;
                    }

                    /* Change button color*/
                    this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Standby);
                    // From Disable the mode is stored as Standby and Mode is set directly, so its
                    // callback starts the background process.
                    this.Mode = EnergySavingModes.Standby;
                    break;
                }

                /* Clean up Bluetooth Device Info List View (Start)*/
                ICollectionView view = CollectionViewSource.GetDefaultView(lvwBtDevInfo.ItemsSource);
                // Refreshing the default view re-reads every row so the flag changes made above
                // are redrawn.
                view.Refresh();
                /* Clean up (End)*/

                #endregion

                this.RetrieveErrorMessage(STR_NODE_AUTHENTICATION_ERROR, ref strErrMsgTmp);
                // Error text is the translated message followed by the failed device as "(name -
                // address)", both blank when no row matched.
                strErrMsg = string.Format("{0} ({1} - {2})", strErrMsgTmp, strName, strAddress);
                MessageBox.Show(strErrMsg);
            }
        }
        #endregion

        #region Private Methods
        /* Button - Control*/
        private void EnableButtons(EnergySavingModes agMode)
        {
            // Checks exactly one mode button; any value outside the enum shows as Disable, yet
            // Mode still receives the value passed in.
            switch (agMode)
            {
                case EnergySavingModes.Standby:
                    this.btnModeDisable.IsChecked = false;
                    this.btnModeStandby.IsChecked = true;
                    this.btnModeSuspend.IsChecked = false;
                    this.btnModeHibernate.IsChecked = false;
                    break;
                case EnergySavingModes.Suspend:
                    this.btnModeDisable.IsChecked = false;
                    this.btnModeStandby.IsChecked = false;
                    this.btnModeSuspend.IsChecked = true;
                    this.btnModeHibernate.IsChecked = false;
                    break;
                case EnergySavingModes.Hibernate:
                    this.btnModeDisable.IsChecked = false;
                    this.btnModeStandby.IsChecked = false;
                    this.btnModeSuspend.IsChecked = false;
                    this.btnModeHibernate.IsChecked = true;
                    break;
                case EnergySavingModes.Disable:
                default:
                    this.btnModeDisable.IsChecked = true;
                    this.btnModeStandby.IsChecked = false;
                    this.btnModeSuspend.IsChecked = false;
                    this.btnModeHibernate.IsChecked = false;
                    break;
            }

            // Assigning Mode is what starts or stops the background process, and only when the
            // value differs from the current one.
            this.Mode = agMode;
        }

        /* Tab Control*/
        private void InitTabControl()
        {
            // All three tabs are enabled during first-load setup.
            this.tbiUserAccount.IsEnabled = true;
            this.tbiControl.IsEnabled = true;
            this.tbiBluetoothDevices.IsEnabled = true;
        }

        /* Tab Control*/
        private void InitGroupBoxControl()
        {
        }

        /* Tab Control*/
        private void InitGroupBoxUserAccount()
        {
            UserAccount userAccount = new UserAccount();

            // Shows the account name and domain, then fills the password box with the password
            // stored for that user name.
            this.txtUserName.Text = userAccount.UserName;
            this.txtDomainName.Text = userAccount.UserDomainName;
            if (this.m_autogreenCfgMgr != null)
            {
                string strPassword = string.Empty;
                this.m_autogreenCfgMgr.ReadLogonConfig(userAccount.UserName, ref strPassword);

                this.txtCurrentPassword.Password = strPassword;
            }
        }

        /* Tab Control | Tab Bluetooth Device*/
        private void InitGroupBoxBtDevice(uint btTimeoutMultiplier, bool bBackgroundWorker)
        {
            List<BluetoothDeviceInfo> btDeviceInfoList = new List<BluetoothDeviceInfo>();
            string strErrMsg = string.Empty;

            // Throws when the Bluetooth helper was never created, before the busy indicator is
            // touched.
            if (this.m_bluetoothMgr == null)
            {
                throw new ArgumentNullException();
            }

            // Zero falls back to the default multiplier of 3.
            if (btTimeoutMultiplier == 0)
            {
                btTimeoutMultiplier = VAL_DEFAULT_TIMEOUT_MULTIPLIER;
            }

            try
            {
                string strBusyContent = string.Empty;
                this.RetrieveMessageFromXmlFile(MessageType.NotifyMessage, STR_NODE_NOTIFY_DISCOVERING_BTDEVICES, ref strBusyContent);
                this._busyIndicator.BusyContent = strBusyContent;
                this._busyIndicator.IsBusy = true;

                // Background path: the worker discovers devices and OnBluetoothDiscoveryCompleted
                // hides the indicator and refills the list.
                if (bBackgroundWorker)
                {
                    this.m_bluetoothDiscoveryMgr.Discovery(btTimeoutMultiplier);
                }
                else
                {
                    // Synchronous path: the helper is configured with the multiplier and
                    // initialised on the calling thread.
                    this.m_bluetoothMgr.TimeoutMultiplier = btTimeoutMultiplier;
                    this.m_bluetoothMgr.Init();

                    #region Does Bluetooth Dongle exist?
                    if (!this.m_bluetoothMgr.DongleExist)
                    {
                        this.RetrieveErrorMessage(STR_NODE_DONGLE_NOTEXIST_ERROR, ref strErrMsg);
                        MessageBox.Show(strErrMsg);
                        // Without a dongle the whole application shuts down once the message is
                        // dismissed.
                        Application.Current.Shutdown();
                        return;
                    }
                    #endregion

                    #region Does Bluetooth Device exist?
                    // No devices found: the current list is kept.
                    if (this.m_bluetoothMgr.DeviceCount == 0)
                    {
                        return;
                    }
                    #endregion

                    this.m_bluetoothMgr.GetDeviceInfos(ref btDeviceInfoList);
                    if (btDeviceInfoList.Count == 0)
                    {
                        return;
                    }

                    // Only a non-empty result replaces the list contents.
                    if (this.m_bluetoothDeviceInfos.Count > 0)
                    {
                        this.m_bluetoothDeviceInfos.Clear();
                    }

                    foreach (BluetoothDeviceInfo btDeviceInfo in btDeviceInfoList)
                    {
                        this.m_bluetoothDeviceInfos.Add(btDeviceInfo);
                    }
                    btDeviceInfoList.Clear(); // Clear BluetoothDeviceInfo List.
                }
            }
            catch (Exception ex)
            {
                // On failure the full exception text is shown and the busy indicator is cleared.
                MessageBox.Show(ex.ToString());
                this._busyIndicator.IsBusy = false;
            }
        }

        /* Tab 'Other Setting'*/
        private void InitGroupBoxOtherSetting()
        {
            // Throws when InitObjects did not create the configuration.
            if (this.m_autogreenCfgMgr == null)
            {
                throw new ArgumentNullException();
            }

            // Setting the slider values raises their ValueChanged handlers, which find the floored
            // value already stored and skip rewriting it.
            this.sldDeviceScanTime.Value = this.m_autogreenCfgMgr.DeviceScanTime;
            this.sldRescanTimes.Value = this.m_autogreenCfgMgr.DeviceRescanTimes;
            this.chkRunAfterUserLogon.IsChecked = this.m_autogreenCfgMgr.IsEnableRunAfterUserLogon();
        }

        /* Tab 'Bluetooth Devices'*/
        private void ClearGroupBoxBtDevice()
        {
            if (this.m_bluetoothDeviceInfos.Count > 0)
            {
                this.m_bluetoothDeviceInfos.Clear();
            }
        }
        #endregion

        #region Private MahApps.Metro Methods
        private void InitAccentColorChangedEventHandler(
            out GuiAccentColors pAccentColor
            , out AppThemeTypes pAppTheme
            )
        {
            try
            {
                // The out parameters are preset so they hold defaults if the theme helper throws;
                // the catch also resets them to Blue and BaseLight.
                pAccentColor = GuiAccentColors.Blue;
                pAppTheme = AppThemeTypes.BaseLight;

                if (this.m_themeMgr == null)
                {
                    // Created lazily here; ChangeAccentColor and ChangeTheme do nothing until this
                    // has run.
                    this.m_themeMgr = new GuiSkinInfo();
                }

                this.m_themeMgr.GetColor(out pAccentColor);
                this.m_themeMgr.GetAppTheme(out pAppTheme);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
                pAccentColor = GuiAccentColors.Blue;
                pAppTheme = AppThemeTypes.BaseLight;
            }
        }

        private void ChangeSkin(
            GuiAccentColors newAccentColor
            )
        {
            string accent;

            // Maps the enum to a MahApps accent name; any other value falls back to Blue.
            switch(newAccentColor)
            {
                case GuiAccentColors.Green:
                    accent = "Green";
                    break;
                case GuiAccentColors.Orange:
                    accent = "Orange";
                    break;
                case GuiAccentColors.Red:
                    accent = "Red";
                    break;
                case GuiAccentColors.Blue:
                default:
                    accent = "Blue";
                    break;
            }

            try
            {
                foreach (Accent chkAccent in MahApps.Metro.ThemeManager.Accents)
                {
                    if(string.Compare(chkAccent.Name, accent, true) != 0)
                    {
                        continue;
                    }
                    
                    break;
                }

                // The theme comes from the AppTheme property, so InitGuiResource sets AppTheme
                // before AccentColor to have both applied together.
                AppTheme appTheme = MahApps.Metro.ThemeManager
                                                .GetAppTheme(this.AppTheme.ToString());
                // An unknown theme or accent name leaves the resources unchanged and skips the
                // local resource step too.
                if (appTheme == null)
                {
                    return;
                }

                MahApps.Metro.Accent newAccent = MahApps.Metro.ThemeManager.GetAccent(accent);
                if (newAccent == null)
                {
                    return;
                }

                // Applies accent and theme to this control's own Resources rather than to the
                // whole application.
                MahApps.Metro.ThemeManager.ChangeAppStyle(this.Resources
                                                        , newAccent
                                                        , appTheme);

                // Applies the matching accent resources to this control after the MahApps style.
                ResourcesManager.ApplyResource(this, accent);
            }
            catch (Exception ex)
            {
                // Errors are only written to the console.
                Console.WriteLine(ex);
            }
        }

        private void ChangeAppTheme(
            AppThemeTypes newAppTheme
            )
        {
            try
            {
                // An enum name is never empty, so this check only passes.
                string themeType = newAppTheme.ToString();

                if (string.IsNullOrEmpty(themeType))
                {
                    return;
                }

                // Inside the property-changed callback, the AppTheme property already holds the
                // new value, so it yields the same theme as newAppTheme.
                AppTheme appTheme = MahApps.Metro.ThemeManager
                                                .GetAppTheme(this.AppTheme.ToString());
                if (appTheme == null)
                {
                    return;
                }

                // Uses the enum name as the MahApps accent name, so the GuiAccentColors member
                // names must match MahApps accent names, as they do for the four colors ChangeSkin
                // maps.
                MahApps.Metro.Accent accent = MahApps.Metro.ThemeManager
                                                          .GetAccent(this.AccentColor.ToString());
                if (accent == null)
                {
                    return;
                }

                MahApps.Metro.ThemeManager.ChangeAppStyle(this.Resources
                                                        , accent
                                                        , appTheme);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region Private MultiLanguage Methods
        private void InitLanguageResource()
        {
            // Creates the culture helper on first use, then loads the language that it reports.
            if (this.m_cultureMgr == null)
            {
                this.m_cultureMgr = new MultiLanguagePath();
            }

            this.LoadLanguageResource();
        }

        private void LoadLanguageResource()
        {
            // Nothing loads while the culture helper is missing.
            if (this.m_cultureMgr == null)
            {
                return;
            }

            string languageAbbreviation = null;

            this.m_cultureMgr.GetLanguage(out languageAbbreviation);
            this.LoadLanguageResource(languageAbbreviation);
        }

        private void LoadLanguageResource(
            string languageAbbreviation
            )
        {
            try
            {
                // The resource manager is built once, pointing at a Languages folder under the
                // directory of this assembly; later calls only reload the chosen language.
                if (this.m_multiLanguageResourceMgr == null)
                {
                    string strExecutingPath, strCurrentPath;
                    // CodeBase is a URI, so it is converted to a local path before taking its
                    // directory.
                    strExecutingPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                    strCurrentPath = Path.GetDirectoryName(strExecutingPath);
                    this.m_multiLanguageResourceMgr
                        = new MultiLanguageResource(this
                                                   , "Multilanguage"
                                                   , "_autogreenXmlLanguage"
                                                   , strCurrentPath
                                                   , "Languages"
                                                   , "Norrano.AutoGreen.UserControls.data.xml");
                }

                this.m_multiLanguageResourceMgr.LoadResource(languageAbbreviation, true);
                // After the texts load, the flow direction is switched for right-to-left languages
                // on the dispatcher thread.
                this.Dispatcher.Invoke(new AppFontStyleChangedEventHandler(ChangeFlowDirection)
                                                                          , languageAbbreviation
                    );
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private void LoadFontStyleComponent(
            string languageAbbreviation
            )
        {
            string strFontStyleFileName = string.Empty;
            int nPosCurrent = 0;
            int nPosFound = 0;

            try
            {
                // Picks the font-style XAML name for the abbreviation, with EngFontStyle.xaml as
                // the fallback.
                this.RetrieveFontStyleFuleName(languageAbbreviation, out strFontStyleFileName);

                // For "CHS" this builds "/" + STR_PROJECT_RESOURCE_NAME +
                // ";component/Themes/ChsFontStyle.xaml".
                string strResourcePath = string.Format("/{0};component/Themes/{1}"
                                                      , STR_PROJECT_RESOURCE_NAME
                                                      , strFontStyleFileName);
                ResourceDictionary rdPath = new ResourceDictionary()
                                            {
                                                Source = new Uri(strResourcePath, UriKind.RelativeOrAbsolute)
                                            };

                // Finds the first merged dictionary whose source contains FontStyle.xaml past its
                // first character, removes it and appends the new one, so only one font-style
                // dictionary stays merged; entries without a Source are skipped but counted.
                foreach (ResourceDictionary rdSource in this.Resources.MergedDictionaries)
                {
                    if (rdSource.Source == null)
                    {
                        ++nPosCurrent;
                        continue;
                    }

                    nPosFound = rdSource.Source.ToString().IndexOf("FontStyle.xaml");
                    if (nPosFound <= 0)
                    {
                        ++nPosCurrent;
                        continue;
                    }

                    // Removing and then breaking means the enumerator is never advanced over the
                    // changed collection.
                    this.Resources.MergedDictionaries.RemoveAt(nPosCurrent);
                    break;
                }

                // Appended last so its styles take precedence over earlier merged dictionaries.
                this.Resources.MergedDictionaries.Add(rdPath);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private void ChangeFlowDirection(
            string languageAbbreviation
            )
        {
            // A separate MultiLanguagePath instance decides the direction; m_cultureMgr is not
            // used here.
            MultiLanguagePath cultureMgr = new MultiLanguagePath();

            try
            {
                // FlowDirection set on the control is inherited by its child elements.
                if (cultureMgr.IsFlowDirectionRightToLeft(languageAbbreviation))
                {
                    this.FlowDirection = FlowDirection.RightToLeft;
                }
                else
                {
                    this.FlowDirection = FlowDirection.LeftToRight;
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /**
         * Bluetooth Devices
         * **/
        private void AutoSizeGridViewColumns(string languageAbbreviation)
        {
        }

        private void AutoSizeGridViewColumns(ListView listView)
        {
            // Only a GridView layout is resized; any other view is left as is.
            GridView gridView = listView.View as GridView;
            if (gridView == null)
            {
                return;
            }

            int nCurrentIndex = 0;
            foreach (GridViewColumn gvc in gridView.Columns)
            {
                // Column 1 gets at least 280 units, or its actual width if wider: an actual width
                // of 250 becomes 280, while 320 stays 320.
                if (nCurrentIndex == 1)
                {
                    if (gvc.ActualWidth > 280d)
                    {
                        gvc.Width = gvc.ActualWidth;
                    }
                    else
                    {
                        gvc.Width = 280d;
                    }
                }
                else
                {
                    // Other columns are pinned to their actual width and then set back to NaN,
                    // which makes WPF measure them again to fit their content.
                    if (double.IsNaN(gvc.Width))
                    {
                        gvc.Width = gvc.ActualWidth;
                    }
                    gvc.Width = double.NaN;
                }

                ++nCurrentIndex;
            }
        }

        private void ChangeWidthForTabItems(string languageAbbreviation)
        {
            const double TAB_ITEM_WIDTH = 195;

            // Comparisons ignore case; abbreviations not listed leave the tab widths unchanged.
            if (string.Compare(languageAbbreviation, "CHS", true) == 0)
            {
                this.tbiControl.Width = TAB_ITEM_WIDTH;
                this.tbiBluetoothDevices.Width = TAB_ITEM_WIDTH;
                this.tbiUserAccount.Width = TAB_ITEM_WIDTH;
                return;
            }

            if (string.Compare(languageAbbreviation, "CHT", true) == 0)
            {
                this.tbiControl.Width = TAB_ITEM_WIDTH;
                this.tbiBluetoothDevices.Width = TAB_ITEM_WIDTH;
                this.tbiUserAccount.Width = TAB_ITEM_WIDTH;
                return; 
            }

            if (string.Compare(languageAbbreviation, "ENG", true) == 0)
            {
                this.tbiControl.Width = TAB_ITEM_WIDTH;
                this.tbiBluetoothDevices.Width = TAB_ITEM_WIDTH;
                this.tbiUserAccount.Width = TAB_ITEM_WIDTH;
                return;
            }

            if (string.Compare(languageAbbreviation, "GER", true) == 0)
            {
                // Shifts 50 units from the Control tab to the User Account tab: 145, 195 and 245.
                this.tbiControl.Width = TAB_ITEM_WIDTH - 50;
                this.tbiBluetoothDevices.Width = TAB_ITEM_WIDTH;
                this.tbiUserAccount.Width = TAB_ITEM_WIDTH + 50;
                return;
            }

            if (string.Compare(languageAbbreviation, "JAP", true) == 0)
            {
                this.tbiControl.Width = TAB_ITEM_WIDTH;
                this.tbiBluetoothDevices.Width = TAB_ITEM_WIDTH;
                this.tbiUserAccount.Width = TAB_ITEM_WIDTH;
                return;
            }

            if (string.Compare(languageAbbreviation, "KOR", true) == 0)
            {
                this.tbiControl.Width = TAB_ITEM_WIDTH;
                this.tbiBluetoothDevices.Width = TAB_ITEM_WIDTH;
                this.tbiUserAccount.Width = TAB_ITEM_WIDTH;
                return;
            }

            if (string.Compare(languageAbbreviation, "RUS", true) == 0)
            {
                // Shifts 80 units: 115, 195 and 275.
                this.tbiControl.Width = TAB_ITEM_WIDTH - 80;
                this.tbiBluetoothDevices.Width = TAB_ITEM_WIDTH;
                this.tbiUserAccount.Width = TAB_ITEM_WIDTH + 80;
                return;
            }

            if (string.Compare(languageAbbreviation, "SPA", true) == 0)
            {
                // Shifts 30 units from Control to Bluetooth Devices: 165, 225 and 195.
                this.tbiControl.Width = TAB_ITEM_WIDTH - 30;
                this.tbiBluetoothDevices.Width = TAB_ITEM_WIDTH + 30;
                this.tbiUserAccount.Width = TAB_ITEM_WIDTH;
                return;
            }
        }

        private void RetrieveFontStyleFuleName(
            string culture
            , out string fontStyleFileName
            )
        {
            // An empty abbreviation gets the English styles; a null one throws on Length.
            if (culture.Length == 0)
            {
                fontStyleFileName = "EngFontStyle.xaml";
                return;
            }

            // Matches ignore case, so "chs" and "CHS" both give ChsFontStyle.xaml.
            if (string.Compare(culture, "CHS", true) == 0)
            {
                fontStyleFileName = "ChsFontStyle.xaml";
                return;
            }

            if (string.Compare(culture, "CHT", true) == 0)
            {
                fontStyleFileName = "ChtFontStyle.xaml";
                return;
            }

            if (string.Compare(culture, "ENG", true) == 0)
            {
                fontStyleFileName = "EngFontStyle.xaml";
                return;
            }

            if (string.Compare(culture, "GER", true) == 0)
            {
                fontStyleFileName = "GerFontStyle.xaml";
                return;
            }

            if (string.Compare(culture, "JAP", true) == 0)
            {
                fontStyleFileName = "JapFontStyle.xaml";
                return;
            }

            if (string.Compare(culture, "KOR", true) == 0)
            {
                fontStyleFileName = "KorFontStyle.xaml";
                return;
            }

            if (string.Compare(culture, "RUS", true) == 0)
            {
                fontStyleFileName = "RusFontStyle.xaml";
                return;
            }

            if (string.Compare(culture, "SPA", true) == 0)
            {
                fontStyleFileName = "SpaFontStyle.xaml";
                return;
            }

            // Any unlisted abbreviation also gets the English styles.
            fontStyleFileName = "EngFontStyle.xaml";
        }

        private void HandleMultiLanguageChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloads the language reported by the culture helper; failures are only logged.
                this.LoadLanguageResource();
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }
        #endregion

        #region High-level Method
        private void RetrieveMessageFromXmlFile(
              MessageType messageType
            , string nodeName
            , ref string pDisplayText
            )
        {
            string strMessage = string.Empty;
            pDisplayText = string.Empty;

            // An empty node name yields an empty text; a null one throws on Length.
            if (nodeName.Length == 0)
            {
                return;
            }

            // The node name is the fallback text when no resource manager exists or the lookup
            // throws.
            pDisplayText = nodeName;

            if (this.m_multiLanguageResourceMgr == null)
            {
                return;
            }

            try
            {
                // A successful lookup replaces the fallback, even with an empty result.
                this.m_multiLanguageResourceMgr.GetString(messageType, nodeName, out strMessage);
                pDisplayText = strMessage;
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private void RetrieveErrorMessage(
            string nodeName
            , ref string pDisplayText
            )
        {
            string strMessage = string.Empty;
            pDisplayText = string.Empty;

            // Same fallback rules as RetrieveMessageFromXmlFile: empty for an empty name, the name
            // itself without a resource manager.
            if(nodeName.Length == 0)
            {
                return;
            }

            pDisplayText = nodeName;
            if (this.m_multiLanguageResourceMgr == null)
            { 
                return;
            }

            // Unlike RetrieveMessageFromXmlFile, a lookup exception is not caught here and reaches
            // the caller.
            this.m_multiLanguageResourceMgr.GetString(MessageType.ErrorMessage
                                                     , nodeName
                                                     , out strMessage);
            pDisplayText = strMessage;
        }
        #endregion
    }
}
