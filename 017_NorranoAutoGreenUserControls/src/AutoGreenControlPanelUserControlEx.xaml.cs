/*
 * Implements a WPF panel where the user picks a Bluetooth device to watch, chooses an
 * energy-saving mode, stores a logon password and sets scan options, all persisted through an
 * AutoGreenConfig instance. The constructor creates the configuration, Bluetooth, theme and
 * language managers. The first Loaded event fills the tabs and registers USB arrival and removal
 * detection against the host window handle. The mode buttons write to configuration and then call
 * SelectControlButton, which keeps the Mode dependency property and the checked button in step.
 * The device list is an ObservableCollection bound to the list view, filled by a background
 * discovery worker, and pairing runs on a background authentication worker. When the dispatcher
 * shuts down, the panel disposes its managers and then starts or stops the background monitor
 * process according to Mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Norrano.Diagnostics;
using Norrano.MetroControls;
using System.Runtime.InteropServices;
using System.Threading;
using Norrano.SystemManagement.Authorization;
using System.Reflection;
using System.IO;

namespace Norrano.AutoGreen.UserControls
{
    /// <summary>
    /// Interaction logic for AutoGreenControlPanelUserControlEx.xaml
    /// </summary>
    public partial class AutoGreenControlPanelUserControlEx : UserControl, IDisposable
    {
        /// <summary>
        /// Used as the caption of each message box this control shows.
        /// </summary>
        private const string STR_PROJECT_NAME = "Auto Green";
        private const string STR_REG_PROJECT_NAME = "AutoGreen";
        /// <summary>
        /// Inserted into the relative URI "/{name};component/Themes/{file}" that
        /// LoadFontStyleComponent builds to find a font-style dictionary in this assembly.
        /// </summary>
        private const string STR_PROJECT_RESOURCE_NAME = "Norrano.AutoGreen.UserControls";
        /// <summary>
        /// These names are node keys in the language XML. If the resource manager has not been
        /// created yet, RetrieveMessageFromXmlFile and RetrieveErrorMessage show the key itself as
        /// the text.
        /// </summary>
        private const string STR_NODE_NOTIFY_DISCOVERING_BTDEVICES = "DiscoveringBluetoothDevices";
        private const string STR_NODE_NOTIFY_BT_PARING = "BluetoothParing";
        private const string STR_NODE_CREATE_PASSWORD_SUCCESS = "CreatePasswordSuccess";
        private const string STR_NODE_AUTHENTICATION_ERROR = "ErrorAuthentication";
        private const string STR_NODE_DONGLE_NOTEXIST_ERROR = "ErrorDongleNotExist";
        private const string STR_NODE_DEVICE_NOTFOUND_ERROR = "ErrorDeviceNotFound";
        private const string STR_NODE_INVALID_PASSWORD_ERROR = "ErrorInvalidPasword";
        /// <summary>
        /// Fallback timeout multiplier that InitGroupBoxBtDevice uses when it receives zero.
        /// </summary>
        private const uint VAL_DEFAULT_TIMEOUT_MULTIPLIER = 3;
        /// <summary>
        /// Pause in milliseconds before each re-check of the dongle after a USB arrival. It is
        /// paired with the retry count on the next line.
        /// </summary>
        private const int VAL_DEFAULT_SLEEP = 2000;
        private const int VAL_DEFAULT_RETRY_USB_ATTACHED = 10;
        /// <summary>
        /// The file name is joined to the executable directory to launch the process. The name
        /// without extension on the next line is what the existence check and Kill look up.
        /// </summary>
        private const string STR_AUTOGREENBG_EXE = "AutoGreenBG.exe";
        private const string STR_AUTOGREENBG_NAME = "AutoGreenBG";

        /// <summary>
        /// Win32 call that adds a folder to the search path for native DLLs loaded later by this
        /// process. The constructor points it at the current directory before any manager is
        /// created.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetDllDirectory(string lpPathName);

        #region - Fields -

        /// <summary>
        /// Position in m_bluetoothDeviceInfos of the row that was ticked before the current click,
        /// or -1 for none. It is captured on preview mouse-down. The check handler and the
        /// authentication completion handler skip this row and then queue its removal.
        /// </summary>
        private int m_selectedDeviceIndex = -1;

        /// <summary>
        /// Reads and writes the mode, the chosen device, the scan settings, the run-at-logon flag
        /// and the logon password. It is created in InitObjects and disposed in Dispose(bool).
        /// </summary>
        private AutoGreenConfig m_autogreenCfgMgr = null;
        /// <summary>
        /// Answers dongle-presence queries and is handed to each authentication worker. While it is
        /// null, HandleOnModeChanged does nothing.
        /// </summary>
        private BluetoothControl m_bluetoothMgr = null;
        /// <summary>
        /// Holds a running flag. Load, visibility and activation handlers switch it on and off.
        /// </summary>
        private ControlPanelStatus m_cplStatusMgr = null;
        /// <summary>
        /// Set once as lvwBtDevInfo.ItemsSource, so each Add or Clear shows up in the list at once.
        /// Because of that binding it is changed only from dispatcher-thread code.
        /// </summary>
        private ObservableCollection<BluetoothDeviceInfo> m_bluetoothDeviceInfos = null;
        /// <summary>
        /// Background discovery. Its DiscoveryCompleted event is wired to
        /// OnBluetoothDiscoveryCompleted in InitObjects.
        /// </summary>
        private BluetoothDiscoveryBackgroundWorker m_bluetoothDiscoveryMgr = null;
        /// <summary>
        /// Created on the first Loaded event, because it needs the handle of the hosting window.
        /// </summary>
        private Norrano.USB.UsbDetect m_usbDetector = null;
        /// <summary>
        /// Supplies ExeDirectory, where StartAutoGreenBGProcess looks for the executable, and the
        /// original directory to restore.
        /// </summary>
        private Norrano.SystemManagement.WorkingDirectory m_workingDirecroty = null;
        /// <summary>
        /// Reports the current language abbreviation. It is created by InitLanguageResource and
        /// disposed in Dispose(bool).
        /// </summary>
        private Norrano.MultiLanguage.MultiLanguagePath m_cultureMgr = null;
        /// <summary>
        /// Created lazily by the first LoadLanguageResource(string) call, then reused for every
        /// later language switch and message lookup.
        /// </summary>
        private Norrano.MultiLanguage.MultiLanguageResource m_multiLanguageResourceMgr = null;
        /// <summary>
        /// Reads the stored accent colour and application theme. It is created by
        /// InitAccentColorChangedEventHandler.
        /// </summary>
        private Norrano.SkinColor.GuiSkinInfo m_themeMgr = null;
     
#endregion - Fields -

        #region - Dependency Properties -
        /// <summary>
        /// The default is Blue. The change callback re-skins the control through ChangeSkin. WPF
        /// calls it only when the stored value actually changes.
        /// </summary>
        public static readonly DependencyProperty AccentColorProperty =
            DependencyProperty.Register("AccentColor",
                                                            typeof(Norrano.SkinColor.GuiAccentColors),
                                                            typeof(AutoGreenControlPanelUserControlEx),
                                                            new UIPropertyMetadata(Norrano.SkinColor.GuiAccentColors.Blue, AutoGreenControlPanelUserControlEx.OnAccentColorChanged));

        /// <summary>
        /// Assigning the value the property already holds raises no callback, so no re-skin
        /// happens.
        /// </summary>
        public Norrano.SkinColor.GuiAccentColors AccentColor
        {
            get
            {
                return (Norrano.SkinColor.GuiAccentColors)this.GetValue(AutoGreenControlPanelUserControlEx.AccentColorProperty);
            }
            set
            {
                this.SetValue(AutoGreenControlPanelUserControlEx.AccentColorProperty, value);
            }
        }

        /// <summary>
        /// The default is BaseDark. Its enum name, via ToString, is looked up with
        /// ThemeManager.GetAppTheme, so each member name must match a theme name that MahApps has
        /// registered.
        /// </summary>
        public static readonly DependencyProperty AppThemeProperty =
            DependencyProperty.Register("AppTheme",
                                                            typeof(Norrano.SkinColor.AppThemeTypes),
                                                            typeof(AutoGreenControlPanelUserControlEx),
                                                            new UIPropertyMetadata(Norrano.SkinColor.AppThemeTypes.BaseDark, AutoGreenControlPanelUserControlEx.OnAppThemeChanged));

        public Norrano.SkinColor.AppThemeTypes AppTheme
        {
            get
            {
                return (Norrano.SkinColor.AppThemeTypes)this.GetValue(AutoGreenControlPanelUserControlEx.AppThemeProperty);
            }
            set
            {
                this.SetValue(AutoGreenControlPanelUserControlEx.AppThemeProperty, value);
            }
        }

        /// <summary>
        /// The default is "eng". On a change, the callback passes the new abbreviation to
        /// LoadLanguageResource(string) on the dispatcher, which reloads text and then sets the
        /// flow direction.
        /// </summary>
        public static readonly DependencyProperty AppLanguageProperty =
            DependencyProperty.Register("AppLanguage",
                                                            typeof(string),
                                                            typeof(AutoGreenControlPanelUserControlEx),
                                                            new UIPropertyMetadata("eng", AutoGreenControlPanelUserControlEx.OnAppLanguageChanged));

        public string AppLanguage
        {
            get
            {
                return (string)this.GetValue(AutoGreenControlPanelUserControlEx.AppLanguageProperty);
            }
            set
            {
                this.SetValue(AutoGreenControlPanelUserControlEx.AppLanguageProperty, value);
            }
        }

        /// <summary>
        /// The default is Disable. The callback re-checks the matching mode button through
        /// SelectControlButton.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode",
                                                            typeof(EnergySavingModes),
                                                            typeof(AutoGreenControlPanelUserControlEx),
                                                            new UIPropertyMetadata(EnergySavingModes.Disable, AutoGreenControlPanelUserControlEx.OnModeChanged));
        /// <summary>
        /// Holds the mode in memory only. Configuration is written separately with WriteMode, and
        /// Dispatcher_ShutdownStarted reads this value to decide whether the background process
        /// should run.
        /// </summary>
        public EnergySavingModes Mode
        {
            get
            {
                return (EnergySavingModes)this.GetValue(AutoGreenControlPanelUserControlEx.ModeProperty);
            }
            set
            {
                this.SetValue(AutoGreenControlPanelUserControlEx.ModeProperty, value);
            }
        }
        #endregion

        #region - Events -
        /// <summary>
        /// Event which raised when Device attached
        /// </summary>
        public event EventHandler UsbBluetoothDongleAttached;
        /// <summary>
        /// Event which raised when Device removed.
        /// </summary>
        public event EventHandler UsbBluetoothDongleRemoved;
#endregion - Events -

        #region - Properties -
        /// <summary>
        /// Set by the first Loaded event, so later Loaded events only re-show and re-enable the
        /// control instead of rebuilding it.
        /// </summary>
        public bool HasLoaded
        {
            get;
            protected set;
        }

        /// <summary>
        /// Filled by ChangeWorkingDirectoryPath from the working-directory helper.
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
        /// When true, USB arrival and removal set IsEnabled to follow dongle presence. InitObjects
        /// sets it to true.
        /// </summary>
        public bool AutoEnableUserControl
        {
            get;
            set;
        }

        /// <summary>
        /// Cached dongle presence. It is refreshed by InitObjects, IsBluetoothDongleExist and both
        /// USB handlers.
        /// </summary>
        public bool BluetoothDongleExist
        {
            get;
            protected set;
        }

        /// <summary>
        /// Makes Dispose(bool) run its cleanup once, even though it is called both by Dispose() and
        /// by Dispatcher_ShutdownStarted.
        /// </summary>
        public bool IsDisposed
        {
            get;
            protected set;
        }
#endregion - Properties -

        #region - Constructors -
        /// <summary>
        /// InitializeComponent must run first so the named controls exist. The DLL directory is set
        /// next, before any manager is constructed.
        /// </summary>
        public AutoGreenControlPanelUserControlEx()
        {
            InitializeComponent();
            InitDllDirectory();

            // Init with Blue
            this.AccentColor = Norrano.SkinColor.GuiAccentColors.Blue;
            // Both values equal the dependency-property defaults, so neither change callback fires
            // here. That is why the Blue resources are applied explicitly below.
            this.AppTheme = Norrano.SkinColor.AppThemeTypes.BaseDark;

            if (AccentColor == Norrano.SkinColor.GuiAccentColors.Blue)
            {
                Norrano.Resources.AutoGreen.ResourcesManager.ApplyResource(this, "Blue");
            }

            // In a designer host only fixed English labels are set. No managers or event handlers
            // are created.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                this.btnModeDisable.Content = "Disable";
                this.btnModeStandby.Content = "Standby";
                this.btnModeHibernate.Content = "Hibernate";
                this.btnModeSuspend.Content = "Suspend";
                this.tbiControl.Header = "Control";
                this.tbiBluetoothDevices.Header = "Bluetooth Devices";
            }
            else
            {
                // InitObjects must come first: InitGuiResource and the handlers wired by
                // InitEventHandlers rely on the managers it creates.
                InitObjects();
                InitGuiResource();
                InitEventHandlers();
            }
        }
        #endregion - Constructors -

        #region - Public Methods-
        /// <summary>
        /// Does nothing when the configuration object failed to construct. Otherwise it uses the
        /// configured refresh multiplier.
        /// </summary>
        public void Scan()
        {
            if (this.m_autogreenCfgMgr != null)
            {
                Scan(this.m_autogreenCfgMgr.TimeoutMultiplier4RefreshScan);
            }
        }

        /// <summary>
        /// A zero multiplier falls back to the configured refresh value. The scan runs on the
        /// background worker, so results arrive later in OnBluetoothDiscoveryCompleted.
        /// </summary>
        public void Scan(uint btTimeoutMultiplier)
        {
            if (btTimeoutMultiplier == 0)
            {
                btTimeoutMultiplier = this.m_autogreenCfgMgr.TimeoutMultiplier4RefreshScan;
            }

            InitGroupBoxBtDevice(btTimeoutMultiplier, true);
        }

        /// <summary>
        /// Returns false when the Bluetooth controller was never created. Either way it stores the
        /// answer in BluetoothDongleExist.
        /// </summary>
        public bool IsBluetoothDongleExist()
        {
            bool bResult = false;

            if (this.m_bluetoothMgr != null)
            {
                bResult = this.m_bluetoothMgr.IsDongleExist();
            }

            this.BluetoothDongleExist = bResult;

            return bResult;
        }

        /// <summary>
        /// True only when configuration holds both a non-empty device name and a non-empty address.
        /// </summary>
        public bool IsPairBluetoothDevice4CurrentUser()
        {
            return CheckChooseBluetoothDevice();
        }

        /// <summary>
        /// A null or empty language leaves AppLanguage untouched. Setting it to the value it
        /// already has does not reload resources.
        /// </summary>
        public void ChangeLanguage()
        {
            if (this.m_cultureMgr == null)
            {
                return;
            }

            string currentCulture;

            this.m_cultureMgr.GetLanguage(out currentCulture);
            if (string.IsNullOrEmpty(currentCulture))
            {
                return;
            }

            this.AppLanguage = currentCulture;
        }

        /// <summary>
        /// The new colour takes effect through OnAccentColorChanged, and only if it differs from
        /// the current one.
        /// </summary>
        public void ChangeAccentColor()
        {
            if (this.m_themeMgr == null)
            {
                return;
            }

            Norrano.SkinColor.GuiAccentColors guiAccentColor;

            this.m_themeMgr.GetColor(out guiAccentColor);
            this.AccentColor = guiAccentColor;
        }

        /// <summary>
        /// The local default is overwritten by the out parameter. A theme equal to the current one
        /// causes no restyle.
        /// </summary>
        public void ChangeTheme()
        {
            if (this.m_themeMgr == null)
            {
                return;
            }

            Norrano.SkinColor.AppThemeTypes appTheme = Norrano.SkinColor.AppThemeTypes.BaseDark;

            this.m_themeMgr.GetAppTheme(out appTheme);
            this.AppTheme = appTheme;
        }

        /// <summary>
        /// Starts the process only if it is not already running and its executable exists in the
        /// executable directory.
        /// </summary>
        public void StartMonitorProcess()
        {
            StartAutoGreenBGProcess();
        }

        public void StopMonitorProcess()
        {
            StopAutoGreenBGProcess();
        }

        public bool IsMonitorProcessRunning()
        {
            return CheckAutoGreenBGProcessExist();
        }
#endregion - Public Methods -

#region - Dispose / Finalization -
        /// <summary>
        /// Standard dispose pattern. Managed cleanup runs once and finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the language, theme, USB, configuration and status managers are released. The
        /// fields are not cleared afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed == false)
            {
                if (disposing == true)
                {
                    if (this.m_cultureMgr != null)
                    {
                        this.m_cultureMgr.Dispose();
                    }

                    if (this.m_themeMgr != null)
                    {
                        this.m_themeMgr.Dispose();
                    }

                    if (this.m_usbDetector != null)
                    {
                        // Unregistering comes before disposal, so no further arrival or removal
                        // notifications reach this control.
                        this.m_usbDetector.UnRegister();
                        this.m_usbDetector.Dispose();
                    }

                    if (this.m_autogreenCfgMgr != null)
                    {
                        this.m_autogreenCfgMgr.Dispose();
                    }

                    if (this.m_cplStatusMgr != null)
                    {
                        this.m_cplStatusMgr.Dispose();
                    }
                }
                IsDisposed = true;
            }
        }
        #endregion

        #region - Object Initialization -
        /// <summary>
        /// Each manager is created only if its field is null. One exception aborts the rest of the
        /// block and is logged, so any manager after the failing one stays null. For example, if
        /// BluetoothControl throws, m_cplStatusMgr and the device list are never created.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                this.AutoEnableUserControl = true;
                this.BluetoothDongleExist = false;

                if (this.m_workingDirecroty == null)
                {
                    this.m_workingDirecroty = new Norrano.SystemManagement.WorkingDirectory(true);
                }

                if (this.m_autogreenCfgMgr == null)
                {
                    this.m_autogreenCfgMgr = new AutoGreenConfig();
                }

                // This can fire OnModeChanged, but HandleOnModeChanged returns early because
                // m_bluetoothMgr is still null at this point. The buttons are synchronised later
                // in the Loaded handler.
                this.Mode = this.m_autogreenCfgMgr.Mode;

                if (this.m_bluetoothMgr == null)
                {
                    this.m_bluetoothMgr = new BluetoothControl();
                }

                // Initial presence read. The USB handlers keep it current from then on.
                this.BluetoothDongleExist = this.m_bluetoothMgr.IsDongleExist();

                if (this.m_cplStatusMgr == null)
                {
                    this.m_cplStatusMgr = new ControlPanelStatus();
                }

                if (this.m_bluetoothDeviceInfos == null)
                {
                    this.m_bluetoothDeviceInfos = new ObservableCollection<BluetoothDeviceInfo>();
                    // Binding is done once, together with creating the collection, so the list
                    // view always shows this same instance.
                    lvwBtDevInfo.ItemsSource = this.m_bluetoothDeviceInfos;
                }

                if (this.m_bluetoothDiscoveryMgr == null)
                {
                    this.m_bluetoothDiscoveryMgr = new BluetoothDiscoveryBackgroundWorker();
                    // Wired only when the worker is first created, so the handler is attached
                    // once.
                    this.m_bluetoothDiscoveryMgr.DiscoveryCompleted += OnBluetoothDiscoveryCompleted;
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Loaded builds the tabs, IsVisibleChanged switches the running flag, and ShutdownStarted
        /// triggers disposal and the background-process decision.
        /// </summary>
        private void InitEventHandlers()
        {
            this.Loaded += new RoutedEventHandler(AutoGreenControlPanel_Loaded);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(AutoGreenControlPanel_IsVisibleChanged);
            this.Dispatcher.ShutdownStarted += new EventHandler(Dispatcher_ShutdownStarted);
        }

        /// <summary>
        /// The theme is set before the accent because ChangeSkin reads AppTheme. Each change raises
        /// its callback only when it differs from the Blue and BaseDark already set.
        /// </summary>
        private void InitGuiResource()
        {
            Norrano.SkinColor.GuiAccentColors accentColor;
            Norrano.SkinColor.AppThemeTypes theme;

            InitAccentColorChangedEventHandler(out accentColor, out theme);
            this.AppTheme = theme;
            this.AccentColor = accentColor;

            // Creates the language path manager if needed and loads text for its current language.
            InitLanguageResource();
        }

        /// <summary>
        /// GetCurrentDirectory(true) supplies the folder that SetDllDirectory adds to the native
        /// search path.
        /// </summary>
        private void InitDllDirectory()
        {
            string szDllFolderPath = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(true);

            SetDllDirectory(szDllFolderPath);
        }

        /// <summary>
        /// Switches the process to the executable directory and records both paths in the public
        /// properties.
        /// </summary>
        private void ChangeWorkingDirectoryPath()
        {
            if (this.m_workingDirecroty == null)
            {
                this.m_workingDirecroty = new Norrano.SystemManagement.WorkingDirectory(true);
            }

            this.m_workingDirecroty.Change2ExeDirectory();
            this.CurrentDirectoryPath = this.m_workingDirecroty.ExeDirectory;
            this.OriginalDirectoryPath = this.m_workingDirecroty.OriginalDirectory;
        }

        /// <summary>
        /// Returns quietly if the directory helper was never created.
        /// </summary>
        private void RestoreWorkingDirectoryPath()
        {
            if (this.m_workingDirecroty == null)
            {
                return;
            }

            this.m_workingDirecroty.Change2OriginalDirectory();
        }

        /// <summary>
        /// ReadBluetoothDeviceInfo fills the two strings by reference. Any exception, including a
        /// null configuration object, is logged and yields false.
        /// </summary>
        private bool CheckChooseBluetoothDevice()
        {
            bool bResult = false;

            try
            {
                string szregNameDeviceName = string.Empty;
                string szregNameDeviceAddress = string.Empty;

                szregNameDeviceName = szregNameDeviceAddress = string.Empty;
                this.m_autogreenCfgMgr.ReadBluetoothDeviceInfo(ref szregNameDeviceName, ref szregNameDeviceAddress);

                bResult = (szregNameDeviceName.Length > 0) && (szregNameDeviceAddress.Length > 0);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }

            return bResult;
        }

        /// <summary>
        /// Ignores mode changes until the Bluetooth controller exists, so the Mode set during
        /// InitObjects does not touch the buttons.
        /// </summary>
        private void HandleOnModeChanged(EnergySavingModes newMode)
        {
            if (this.m_bluetoothMgr == null)
            {
                return;
            }

            try
            {
                SelectControlButton(newMode);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Dispatcher.Invoke marshals the change to the control's thread and runs synchronously
        /// when already on it.
        /// </summary>
        private void HandleOnAccentColorChanged(Norrano.SkinColor.GuiAccentColors newGuiAccentColor)
        {
            try
            {
                this.Dispatcher.Invoke(new Norrano.SkinColor.AppAccentColorChangedEventHandler(ChangeSkin), newGuiAccentColor);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Same marshalling as the accent colour, targeting ChangeAppTheme.
        /// </summary>
        private void HandleOnAppThemeChanged(Norrano.SkinColor.AppThemeTypes newAppThemeType)
        {
            try
            {
                this.Dispatcher.Invoke(new Norrano.SkinColor.AppThemeChangedEventHandler(ChangeAppTheme), newAppThemeType);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// The delegate binds to the string overload of LoadLanguageResource, so the new
        /// abbreviation is passed straight through.
        /// </summary>
        private void HandleOnAppLanguageChanged(string newAppLanguage)
        {
            try
            {
                this.Dispatcher.Invoke(new Norrano.MultiLanguage.AppLanguageChangedEventHandler(LoadLanguageResource), newAppLanguage);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Returns without action when a process with that name is already running or the
        /// executable file is missing. The working-directory helper must exist, because its
        /// ExeDirectory builds the path.
        /// </summary>
        private void StartAutoGreenBGProcess()
        {
            bool bAutoGreenBGExist = false;
            System.Diagnostics.Process agbgProcess;

            agbgProcess = new System.Diagnostics.Process();
            bAutoGreenBGExist = Norrano.SystemManagement.AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME);
            if (bAutoGreenBGExist == true)
            {
                return;
            }

            string szExecutable = Path.Combine(this.m_workingDirecroty.ExeDirectory, STR_AUTOGREENBG_EXE);
            if (File.Exists(szExecutable) == false)
            {
                return;
            }

            Norrano.SystemManagement.AppProcess autogreenBGProcess = new Norrano.SystemManagement.AppProcess(szExecutable);
            autogreenBGProcess.Start();
        }

        /// <summary>
        /// Kill is only attempted when a process with that name exists.
        /// </summary>
        private void StopAutoGreenBGProcess()
        {
            // Kill AutoGreenBG
            bool bAutoGreenBGExist = false;

            bAutoGreenBGExist = Norrano.SystemManagement.AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME);
            if (bAutoGreenBGExist == false)
            {
                return;
            }

            Norrano.SystemManagement.AppProcess.Kill(STR_AUTOGREENBG_NAME);
        }

        /// <summary>
        /// Thin query used by IsMonitorProcessRunning.
        /// </summary>
        private bool CheckAutoGreenBGProcessExist()
        {
            return Norrano.SystemManagement.AppProcess.IsProcessExist(STR_AUTOGREENBG_NAME);
        }
#endregion - Object Initialization -

#region - General Event Handlers -
        /// <summary>
        /// Creates the listview and controls component, based on bluetooth configurations stored in registry.
        /// </summary>
        private void AutoGreenControlPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded, so the mode buttons always reflect the mode stored in
            // configuration.
            SelectControlButton(this.m_autogreenCfgMgr.Mode);
            // The first load builds everything. Later loads only re-show the control, raise the
            // running flag and re-enable according to dongle presence.
            if (this.HasLoaded == false)
            {
                this.HasLoaded = true;
                try
                {
                    InitTabControl();
                    InitGroupBoxUserAccount();
                    InitGroupBoxOtherSetting();

                    this.Visibility = System.Windows.Visibility.Visible;
                    this.m_cplStatusMgr.EnableRunningFlag(true);
                    // With no dongle the whole panel is disabled. USB arrival re-enables it when
                    // AutoEnableUserControl is set.
                    this.IsEnabled = this.m_bluetoothMgr.IsDongleExist();
                    
                }
                catch (Exception ex)
                {
                    DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
                }

                // Registration is deferred to here because the detector needs the HWND of the
                // hosting window.
                if (this.m_usbDetector == null)
                {
                    IntPtr windowHandle = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this)).Handle;
                    this.m_usbDetector = new Norrano.USB.UsbDetect(windowHandle);
                    this.m_usbDetector.Register();
                    this.m_usbDetector.DeviceAttached += new EventHandler(USB_DeviceAttached);
                    this.m_usbDetector.DeviceRemoved += new EventHandler(USB_DeviceRemoved);
                }

                // The background process is stopped while the panel is open.
                // Dispatcher_ShutdownStarted starts it again on exit if an energy-saving mode is
                // selected.
                try
                {
                    StopAutoGreenBGProcess();
                }
                catch (Exception ex)
                {
                    DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
                }
            }
            else
            {
                this.Visibility = System.Windows.Visibility.Visible;
                this.m_cplStatusMgr.EnableRunningFlag(true);
                this.IsEnabled = this.m_bluetoothMgr.IsDongleExist();
            }
        }

        private void AutoGreenControlPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The running flag follows visibility. Each time the control becomes visible, the buttons
        /// are re-synchronised from configuration.
        /// </summary>
        private void AutoGreenControlPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool bVisible = false;

            bVisible = (bool)e.NewValue;

            if (bVisible == true)
            {
                this.m_cplStatusMgr.EnableRunningFlag(true);
                SelectControlButton(this.m_autogreenCfgMgr.Mode);
            }
            else
            {
                this.m_cplStatusMgr.EnableRunningFlag(false);
            }
        }

        /// <summary>
        /// With no recorded device, the buttons fall back to Disable and nothing is written to
        /// configuration.
        /// </summary>
        private void btnModeStandby_Click(object sender, RoutedEventArgs e)
        {
            if (CheckChooseBluetoothDevice() == false)
            {
                SelectControlButton(EnergySavingModes.Disable);
                return;
            }

            try
            {
                this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Standby);
                SelectControlButton(EnergySavingModes.Standby);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }

        /// <summary>
        /// Same rule as Standby: without a recorded device, the buttons revert to Disable.
        /// </summary>
        private void btnModeSuspend_Click(object sender, RoutedEventArgs e)
        {
            if (CheckChooseBluetoothDevice() == false)
            {
                SelectControlButton(EnergySavingModes.Disable);
                return;
            }

            try
            {
                this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Suspend);
                SelectControlButton(EnergySavingModes.Suspend);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }

        /// <summary>
        /// Same rule as Standby: without a recorded device, the buttons revert to Disable.
        /// </summary>
        private void btnModeHibernate_Click(object sender, RoutedEventArgs e)
        {
            if (CheckChooseBluetoothDevice() == false)
            {
                SelectControlButton(EnergySavingModes.Disable);
                return;
            }

            try
            {
                this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Hibernate);
                SelectControlButton(EnergySavingModes.Hibernate);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }

        /// <summary>
        /// Disable needs no recorded device. It is written first, then reflected on the buttons.
        /// </summary>
        private void btnModeDisable_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Disable);
                SelectControlButton(EnergySavingModes.Disable);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }

        /// <summary>
        /// Disposal runs first. Mode is still readable afterwards because it is a dependency
        /// property. Standby, Suspend and Hibernate start the background process; Disable and any
        /// other value stop it.
        /// </summary>
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            this.Dispose(true);

            switch (this.Mode)
            {
                case EnergySavingModes.Hibernate:
                case EnergySavingModes.Standby:
                case EnergySavingModes.Suspend:
                    StartAutoGreenBGProcess();
                    break;
                default:
                    StopAutoGreenBGProcess();
                    break;
            }
        }

        /// <summary>
        /// Raises the running flag and writes a trace line to the console.
        /// </summary>
        private void Current_Activated(object sender, EventArgs e)
        {
            System.Console.WriteLine("Current_Activated...");
            this.m_cplStatusMgr.EnableRunningFlag(true);
        }

        /// <summary>
        /// Lowers the running flag and writes a trace line to the console.
        /// </summary>
        private void Current_Deactivated(object sender, EventArgs e)
        {
            System.Console.WriteLine("Current_Deactivated...");
            this.m_cplStatusMgr.EnableRunningFlag(false);
        }
#endregion - General Event Handlers -

#region - Selected Bluetooth Device Event Handlers -        
        /// <summary>
        /// Acts only on the first selected row. An authenticated row is recorded in configuration
        /// at once. Otherwise a busy indicator is shown and pairing starts, finishing in
        /// OnBluetoothAuthenticateCompleted.
        /// </summary>
        private void radiobutton_Checked(object sender, RoutedEventArgs e)
        {
            string szText = string.Empty;
            try
            {
                foreach (BluetoothDeviceInfo info in m_bluetoothDeviceInfos)
                {
                    if (info.IsSelected == false)
                    {
                        continue;
                    }

                    if (info.Authenticated == true)
                    {
                        m_autogreenCfgMgr.WriteBluetoothDeviceInfo(info.Name, info.Address);
                        break;
                    }

                    szText = string.Empty;
                    RetrieveMessageFromXmlFile(MultiLanguage.MessageType.NotifyMessage, STR_NODE_NOTIFY_BT_PARING, ref szText);
                    _busyIndicator.BusyContent = szText;
                    _busyIndicator.IsBusy = true;

                    BluetoothAuthenticateBackgroundWorker workerMgr = new BluetoothAuthenticateBackgroundWorker(this.m_bluetoothMgr);
                    workerMgr.AuthenticateCompleted += OnBluetoothAuthenticateCompleted;
                    workerMgr.AuthenticateDevice(info);
                    break;
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }

        /// <summary>
        /// Runs on preview mouse-down, before the click toggles the box, so it captures the row
        /// that was ticked before. For example, with row 2 ticked and row 0 being clicked,
        /// m_selectedDeviceIndex becomes 2. With nothing ticked it stays -1.
        /// </summary>
        private void chkSelectedDevice_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int idx = 0;
            this.m_selectedDeviceIndex = -1;
            foreach (BluetoothDeviceInfo info in m_bluetoothDeviceInfos)
            {
                if (info.IsSelected == false)
                {
                    idx++;
                }
                else
                {
                    this.m_selectedDeviceIndex = idx;
                    break;
                }
            }
        }

        /// <summary>
        /// Resets the mode only when no row remains selected. For example, unticking the only
        /// ticked row leaves none selected, so bUpdateMode is false and the inverted flag asks for
        /// Disable.
        /// </summary>
        private void RemoveBlueToothDeviceInfo(int btDeviceIndex)
        {
            bool bUpdateMode = false;

            if (this.m_bluetoothDeviceInfos == null)
            {
                return;
            }

            if (this.m_bluetoothDeviceInfos.Count == 0)
            {
                return;
            }

            foreach (BluetoothDeviceInfo info in this.m_bluetoothDeviceInfos)
            {
                if (info.IsSelected == true)
                {
                    bUpdateMode = true;
                    break;
                }
            }

            RemoveBlueToothDeviceInfo(btDeviceIndex, !bUpdateMode);
        }

        /// <summary>
        /// Out-of-range indexes, including -1, are ignored. The row is cleared and its address
        /// deleted from configuration. A mode reset sets only the Mode property, which re-checks
        /// the Disable button; nothing here writes the mode to configuration.
        /// </summary>
        private void RemoveBlueToothDeviceInfo(int btDeviceIndex, bool bUpdateMode)
        {
            try
            {
                if (btDeviceIndex < 0)
                {
                    return;
                }

                if (btDeviceIndex >= this.m_bluetoothDeviceInfos.Count)
                {
                    return;
                }

                BluetoothDeviceInfo info = this.m_bluetoothDeviceInfos[btDeviceIndex];
                info.IsSelected = false;
                info.IsActive = false;
                this.m_autogreenCfgMgr.DeleteBluetoothDeviceInfo(info.Address);
                if (bUpdateMode == true)
                {
                    this.Mode = EnergySavingModes.Disable;
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }

        /// <summary>
        /// The work is posted at Normal priority, so it runs after the current input handling has
        /// finished.
        /// </summary>
        private void chkSelectedDevice_Checked(object sender, RoutedEventArgs e)
        {
            System.Console.WriteLine("chkSelectedDevice_Checked enter");
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
            {
                int devIdx = 0;
                string szText = string.Empty;

                try
                {
                    // devIdx tracks each row's position. The first selected row other than the
                    // previously ticked one is the new choice.
                    foreach (BluetoothDeviceInfo info in this.m_bluetoothDeviceInfos)
                    {
                        if (info.IsSelected == false)
                        {
                            devIdx++;
                            continue;
                        }

                        // For example, with row 0 previously ticked and authenticated, and row 3
                        // just ticked and authenticated: row 0 is skipped, row 3 is written to
                        // configuration, and removal of row 0 is queued.
                        if (info.Authenticated == true)
                        {
                            if (devIdx == this.m_selectedDeviceIndex)
                            {
                                devIdx++;
                                continue;
                            }

                            this.m_autogreenCfgMgr.WriteBluetoothDeviceInfo(info.Name, info.Address);
                            info.IsActive = true;
                            e.Handled = true;

                            // Queued so that the old row is cleared and deleted only after this
                            // pass over the collection has finished.
                            this.Dispatcher.BeginInvoke((System.Action)(() =>
                            {
                                RemoveBlueToothDeviceInfo(this.m_selectedDeviceIndex, false);
                            }));

                            // Choosing a device while the mode is Disable switches both
                            // configuration and buttons to Standby.
                            if (this.Mode == EnergySavingModes.Disable)
                            {
                                if (this.m_autogreenCfgMgr != null)
                                {
                                    this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Standby);
                                    SelectControlButton(EnergySavingModes.Standby);
                                }
                            }

                            break;
                        }

                        // An unauthenticated selected row is paired in the background. The busy
                        // indicator is hidden again in OnBluetoothAuthenticateCompleted.
                        szText = string.Empty;
                        RetrieveMessageFromXmlFile(Norrano.MultiLanguage.MessageType.NotifyMessage, STR_NODE_NOTIFY_BT_PARING, ref szText);
                        _busyIndicator.BusyContent = szText;
                        _busyIndicator.IsBusy = true;

                        BluetoothAuthenticateBackgroundWorker workerMgr = new BluetoothAuthenticateBackgroundWorker(this.m_bluetoothMgr);
                        workerMgr.AuthenticateCompleted += OnBluetoothAuthenticateCompleted;
                        workerMgr.AuthenticateDevice(info);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
                }
            }));
        }

        /// <summary>
        /// Posted so the removal uses the index recorded on mouse-down after the uncheck has
        /// finished.
        /// </summary>
        private void chkSelectedDevice_Unchecked(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                RemoveBlueToothDeviceInfo(this.m_selectedDeviceIndex);
            }));
        }

        /// <summary>
        /// Discovery starts first and the busy text is set afterwards.
        /// OnBluetoothDiscoveryCompleted hides the indicator.
        /// </summary>
        private void btnRefreshBtDeviceListView_Click(object sender, RoutedEventArgs e)
        {
            m_bluetoothDiscoveryMgr.Discovery(m_autogreenCfgMgr.TimeoutMultiplier4RefreshScan);
            string szText = string.Empty;
            RetrieveMessageFromXmlFile(Norrano.MultiLanguage.MessageType.NotifyMessage, STR_NODE_NOTIFY_DISCOVERING_BTDEVICES, ref szText);
            _busyIndicator.BusyContent = szText;
            _busyIndicator.IsBusy = true;
        }
#endregion - Bluetooth Device Event Handlers -
#region - Other Setting Event Handlers -
        /// <summary>
        /// The slider value is floored before comparison. For example, 12.7 becomes 12, and nothing
        /// is written if the stored scan time is already 12.
        /// </summary>
        private void sldDeviceScanTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            uint uiValue = 0;
            if (this.m_autogreenCfgMgr == null)
            {
                return;
            }

            try
            {
                uiValue = (uint)Math.Floor(sldDeviceScanTime.Value);
                if (this.m_autogreenCfgMgr.DeviceScanTime == uiValue)
                {
                    return;
                }

                this.m_autogreenCfgMgr.WriteDeviceScanTime(uiValue);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }

        /// <summary>
        /// Same flooring and skip-if-unchanged rule as the scan-time slider.
        /// </summary>
        private void sldRescanTimes_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            uint uiValue = 0;

            if (this.m_autogreenCfgMgr == null)
            {
                return;
            }

            try
            {
                uiValue = (uint)Math.Floor(sldRescanTimes.Value);
                if (this.m_autogreenCfgMgr.DeviceRescanTimes == uiValue)
                {
                    return;
                }

                this.m_autogreenCfgMgr.WriteDeviceRescanTimes(uiValue);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }

        /// <summary>
        /// Both checked and unchecked route to the click handler, so either toggle is persisted.
        /// </summary>
        private void chkRunAfterUserLogon_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            chkRunAfterUserLogon_Click(sender, e);
        }

        private void chkRunAfterUserLogon_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            chkRunAfterUserLogon_Click(sender, e);
        }

        /// <summary>
        /// Only a ToggleSwitch sender is handled. A null IsChecked is stored as false.
        /// </summary>
        private void chkRunAfterUserLogon_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            bool bEnable = false;
            MahApps.Metro.Controls.ToggleSwitch tggBtn = sender as MahApps.Metro.Controls.ToggleSwitch;

            if (tggBtn == null)
            {
                return;
            }

            try
            {
                bEnable = tggBtn.IsChecked ?? false;
                this.m_autogreenCfgMgr.EnableRunAfterUserLogon(bEnable);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }
        /// <summary>
        /// Writes all three settings, floored, whether or not they changed.
        /// </summary>
        private void btnSaveOtherSetting_Click(object sender, RoutedEventArgs e)
        {
            uint uiValue = 0;
            bool bEnabled = false;

            try
            {
                uiValue = (uint)Math.Floor(sldDeviceScanTime.Value);
                this.m_autogreenCfgMgr.WriteDeviceScanTime(uiValue);

                uiValue = (uint)Math.Floor(sldRescanTimes.Value);
                this.m_autogreenCfgMgr.WriteDeviceRescanTimes(uiValue);

                bEnabled = chkRunAfterUserLogon.IsChecked ?? false;
                this.m_autogreenCfgMgr.EnableRunAfterUserLogon(bEnabled);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
            }
        }
#endregion

#region - UserAccount Event Handlers -
        // PasswordBox KeyUp event handler.
        private void txtCurrentPassword_KeyUp(object sender, KeyEventArgs e)
        {
            // Enables Save only when both boxes are non-empty and identical. When they differ, the
            // button keeps its previous state, so the click handler checks equality again.
            if (txtCurrentPassword.Password.Length == 0 || txtConfirmPassword.Password.Length == 0)
            {
                btnSavePassword.IsEnabled = false;
                return;
            }

            if (string.Compare(txtCurrentPassword.Password, txtConfirmPassword.Password) == 0)
            {
                btnSavePassword.IsEnabled = true;
            }
        }

        // PasswordBox KeyUp event handler.
        private void txtConfirmPassword_KeyUp(object sender, KeyEventArgs e)
        {
            // Mirror of the current-password handler, so typing in either box updates the Save
            // button.
            if (txtCurrentPassword.Password.Length == 0 || txtConfirmPassword.Password.Length == 0)
            {
                btnSavePassword.IsEnabled = false;
                return;
            }

            if (string.Compare(txtCurrentPassword.Password, txtConfirmPassword.Password) == 0)
            {
                btnSavePassword.IsEnabled = true;
            }
        }

        // PasswordBox LostFocus event handler.
        private void txtConfirmPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            // The mismatch text is shown only when both boxes are non-empty and differ.
            string szCurtPwd = string.Empty;
            string szCfrmPwd = string.Empty;

            if (txtCurrentPassword.Password.Length == 0)
            {
                txtPasswordResult.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            if (txtConfirmPassword.Password.Length == 0)
            {
                txtPasswordResult.Visibility = System.Windows.Visibility.Hidden;
                return;
            }

            szCurtPwd = txtCurrentPassword.Password;
            szCfrmPwd = txtConfirmPassword.Password;
            txtPasswordResult.Visibility = (szCurtPwd == szCfrmPwd) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Repeats the empty and equality checks before writing. The password is stored under
        /// Environment.UserName through a separate configuration instance, and a localised success
        /// message follows.
        /// </summary>
        private void btnSavePassword_Click(object sender, RoutedEventArgs e)
        {
            string szCurtPwd = string.Empty;
            string szCfrmPwd = string.Empty;
            string szPwdCreateNotification = string.Empty;

            if (txtCurrentPassword.Password.Length == 0)
            {
                return;
            }

            if (txtConfirmPassword.Password.Length == 0)
            {
                return;
            }

            szCurtPwd = txtCurrentPassword.Password;
            szCfrmPwd = txtConfirmPassword.Password;
            if (szCurtPwd != szCfrmPwd)
            {
                return;
            }

            AutoGreenConfig configChanger = new AutoGreenConfig();
            configChanger.WriteLogonConfig(Environment.UserName, szCurtPwd);

            RetrieveMessageFromXmlFile(Norrano.MultiLanguage.MessageType.NotifyMessage, STR_NODE_CREATE_PASSWORD_SUCCESS, ref szPwdCreateNotification);
            MetroMessageBox.Show(szPwdCreateNotification, STR_PROJECT_NAME);
        }
#endregion

#region - Dependency Property Changed -
        /// <summary>
        /// Callback for the Auto Green Mode is changing.
        /// </summary>
        /// <param name="obj">Source of DependencyObject that dependy Auto Green Mode.</param>
        /// <param name="args">New Auto Green Mode.</param>
        private static void OnModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Callbacks from any other object type are ignored.
            AutoGreenControlPanelUserControlEx agCpl = obj as AutoGreenControlPanelUserControlEx;
            if (agCpl == null)
            {
                return;
            }

            try
            {
                EnergySavingModes newMode = EnergySavingModes.Disable;

                newMode = (EnergySavingModes)args.NewValue;

                agCpl.HandleOnModeChanged(newMode);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Callback for the Application Accent Color is changing.
        /// </summary>
        /// <param name="obj">Source of DependencyObject that dependy Auto Green Mode.</param>
        /// <param name="args">New Application Accent Color.</param>
        private static void OnAccentColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Casts the new value and hands it to the instance, which marshals it to the
            // dispatcher.
            AutoGreenControlPanelUserControlEx agCpl = obj as AutoGreenControlPanelUserControlEx;
            if (agCpl == null)
            {
                return;
            }

            try
            {
                Norrano.SkinColor.GuiAccentColors newGuiAccentColor = Norrano.SkinColor.GuiAccentColors.Blue;

                newGuiAccentColor = (Norrano.SkinColor.GuiAccentColors)args.NewValue;

                agCpl.HandleOnAccentColorChanged(newGuiAccentColor);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Callback for the Application Theme is changing.
        /// </summary>
        /// <param name="obj">Source of DependencyObject that dependy Auto Green Mode.</param>
        /// <param name="args">New Application Theme.</param>
        private static void OnAppThemeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Same pattern as the accent callback, for the application theme.
            AutoGreenControlPanelUserControlEx agCpl = obj as AutoGreenControlPanelUserControlEx;
            if (agCpl == null)
            {
                return;
            }

            try
            {
                Norrano.SkinColor.AppThemeTypes newAppThemeType = Norrano.SkinColor.AppThemeTypes.BaseDark;

                newAppThemeType = (Norrano.SkinColor.AppThemeTypes)args.NewValue;

                agCpl.HandleOnAppThemeChanged(newAppThemeType);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Callback for the Application Language is changing.
        /// </summary>
        /// <param name="obj">Source of DependencyObject that dependy Auto Green Mode.</param>
        /// <param name="args">New Application Language.</param>
        private static void OnAppLanguageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Same pattern as the accent callback. The new abbreviation is passed straight through
            // to the language loader.
            AutoGreenControlPanelUserControlEx agCpl = obj as AutoGreenControlPanelUserControlEx;
            if (agCpl == null)
            {
                return;
            }

            try
            {
                string newAppLanguage = "eng";

                newAppLanguage = (string)args.NewValue;

                agCpl.HandleOnAppLanguageChanged(newAppLanguage);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }
#endregion
#region - 3rdParty Library -
        /// <summary>
        /// Runs on every USB arrival. If the dongle is not yet visible, the check is repeated every
        /// VAL_DEFAULT_SLEEP ms up to VAL_DEFAULT_RETRY_USB_ATTACHED times: 10 × 2000 ms, at most
        /// about 20 s, on a pool thread; the result is applied on the application dispatcher.
        /// UsbBluetoothDongleAttached is raised only if
        /// the dongle shows up within that time.
        /// </summary>
        private void USB_DeviceAttached(object sender, EventArgs e)
        {
            // Every USB arrival lands here, even for unrelated devices, so dongle presence is
            // queried again.
            Console.WriteLine("USB Device Attached");
            if (m_bluetoothMgr.IsDongleExist() == false)
            {
                this.BluetoothDongleExist = false;
                // Polling runs on a pool thread so the UI is not blocked. Each arrival while the
                // dongle is absent starts its own polling loop.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    bool bStatus = false;

                    for (int idx = 0 ; idx < VAL_DEFAULT_RETRY_USB_ATTACHED ; idx++)
                    {
                        Thread.Sleep(VAL_DEFAULT_SLEEP);
                        bStatus = m_bluetoothMgr.IsDongleExist();
                        if (bStatus == true)
                        {
                            break;
                        }
                    }

                    // The result is applied on the application dispatcher because IsEnabled and
                    // the event handlers belong to the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                    {
                        this.BluetoothDongleExist = bStatus;
                        if (this.AutoEnableUserControl == true)
                        {
                            this.IsEnabled = bStatus;
                        }

                        if ((bStatus == true) && (this.UsbBluetoothDongleAttached != null))
                        {
                            this.UsbBluetoothDongleAttached(sender, e);
                        }
                    }));
                });
            }
            else
            {
                // The event is raised only on a change from absent to present. For example,
                // plugging in a second USB device while the dongle is present raises nothing.
                bool bWasDongleExist = this.BluetoothDongleExist;
                this.BluetoothDongleExist = true;

                if (bWasDongleExist == false)
                {
                    if (this.AutoEnableUserControl == true)
                    {
                        this.IsEnabled = true;
                    }

                    if (this.UsbBluetoothDongleAttached != null)
                    {
                        this.UsbBluetoothDongleAttached(sender, e);
                    }
                }
            }
        }

        private void USB_DeviceRemoved(object sender, EventArgs e)
        {
            Console.WriteLine("USB Device Removed");
            // Removing an unrelated device leaves the dongle present and only refreshes the cached
            // flag. Losing the dongle clears the list, disables the panel and raises the removal
            // event.
            if (m_bluetoothMgr.IsDongleExist() == false)
            {
                ClearGroupBoxBtDevice();
                this.BluetoothDongleExist = false;
                if (this.AutoEnableUserControl == true)
                {
                    this.IsEnabled = false;
                }

                if (this.UsbBluetoothDongleRemoved != null)
                {
                    this.UsbBluetoothDongleRemoved(sender, e);
                }
            }
            else
            {
                this.BluetoothDongleExist = true;
            }
        }

        #region - Skin/Language Changing Event Handlers -
        /// <summary>
        /// The list is always emptied. If the worker found no dongle, an error is shown only while
        /// the panel is visible, and the list stays empty.
        /// </summary>
        public void OnBluetoothDiscoveryCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            List<BluetoothDeviceInfo> btDeviceInfos = new List<BluetoothDeviceInfo>();

            _busyIndicator.IsBusy = false;

            if (this.m_bluetoothDeviceInfos.Count > 0)
            {
                this.m_bluetoothDeviceInfos.Clear();
            }

            if (this.m_bluetoothDiscoveryMgr.DongleExist == false)
            {
                if (this.IsVisible == true)
                {
                    string szMessage = string.Empty;
                    RetrieveErrorMessage(STR_NODE_DONGLE_NOTEXIST_ERROR, ref szMessage);
                    MetroMessageBox.Show(szMessage, STR_PROJECT_NAME);
                }

                return;
            }

            try
            {
                // Results are copied into the bound collection one by one, so the list view
                // updates as each item is added.
                m_bluetoothDiscoveryMgr.GetRemoteDeviceInfos(ref btDeviceInfos);
                foreach (BluetoothDeviceInfo info in btDeviceInfos)
                {
                    this.m_bluetoothDeviceInfos.Add(info);
                }

                btDeviceInfos.Clear();
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Runs when a pairing started from the list ends. On success, the first selected row
        /// other than the earlier selection becomes the recorded device. On failure, that row is
        /// unticked, the first already
        /// authenticated row (if any) is restored, and then the error is shown.
        /// </summary>
        public void OnBluetoothAuthenticateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            string szName = string.Empty;
            string szAddress = string.Empty;
            string szConfigName = string.Empty;
            string szConfigAddress = string.Empty;
            string szErrorMessage = string.Empty;
            string szMessage = string.Empty;

            string szDeviceName = string.Empty;
            string szDeviceAddress = string.Empty;

            Console.WriteLine("OnBluetoothAuthenticateCompleted enter");

            // Resets all locals before either branch runs.
            szName = szAddress = szConfigName = szConfigAddress = szErrorMessage = szMessage = string.Empty;
            szDeviceName = szDeviceAddress = string.Empty;
            this._busyIndicator.IsBusy = false;
            if (e.Error == null)
            {
                // devIdx starts at -1 and is incremented first, so it equals each row's position
                // when compared with m_selectedDeviceIndex.
                int devIdx = -1;
                foreach (BluetoothDeviceInfo info in m_bluetoothDeviceInfos)
                {
                    devIdx++;
                    if (info.IsSelected == false || devIdx == this.m_selectedDeviceIndex)
                    {
                        continue;
                    }

                    info.IsActive = true;
                    info.Authenticated = true;
                    szDeviceName = info.Name;
                    szDeviceAddress = info.Address;
                    break;
                }

                // Records the newly paired row and marks it active and authenticated before the
                // old row is removed.
                this.m_autogreenCfgMgr.WriteBluetoothDeviceInfo(szDeviceName, szDeviceAddress);

                this.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    RemoveBlueToothDeviceInfo(this.m_selectedDeviceIndex, false);
                }));

                // A successful pairing while the mode is Disable moves both configuration and
                // buttons to Standby.
                if (this.Mode == EnergySavingModes.Disable)
                {
                    this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Standby);
                    SelectControlButton(EnergySavingModes.Standby);
                }
            }
            else
            {
                // Finds the row that failed to pair and unticks it. If no such row is found, the
                // method returns without showing any message.
                int devIdx = -1;
                foreach (BluetoothDeviceInfo info in this.m_bluetoothDeviceInfos)
                {
                    devIdx++;
                    if (info.IsSelected == false || devIdx == this.m_selectedDeviceIndex)
                    {
                        continue;
                    }

                    szConfigName = info.Name;
                    szConfigAddress = info.Address;
                    info.IsSelected = false;
                    info.IsActive = false;
                    break;
                }

                if (string.IsNullOrEmpty(szConfigName) || string.IsNullOrWhiteSpace(szConfigName))
                {
                    return;
                }

                if (string.IsNullOrEmpty(szConfigAddress) || string.IsNullOrWhiteSpace(szConfigAddress))
                {
                    return;
                }

                // Restores the first already authenticated row as the chosen device and writes it
                // back to configuration.
                int restoreIdx = -1;
                foreach (BluetoothDeviceInfo info in this.m_bluetoothDeviceInfos)
                {
                    restoreIdx++;
                    if (info.Authenticated == false)
                    {
                        continue;
                    }

                    szName = info.Name;
                    szAddress = info.Address;

                    info.IsSelected = true;
                    info.IsActive = true;

                    this.m_autogreenCfgMgr.WriteBluetoothDeviceInfo(szName, szAddress);

                    // The lambda reads restoreIdx after the loop has ended. Because the loop
                    // breaks right after queuing, that value is the restored row's index.
                    this.Dispatcher.BeginInvoke((System.Action)(() =>
                    {
                        if (restoreIdx != this.m_selectedDeviceIndex)
                        {
                            RemoveBlueToothDeviceInfo(this.m_selectedDeviceIndex, false);
                        }
                    }));

                    // Only a Disable mode is promoted to Standby here, and this path also sets the
                    // Mode property directly.
                    if (this.Mode != EnergySavingModes.Disable)
                    {
                        break;
                    }

                    this.m_autogreenCfgMgr.WriteMode(EnergySavingModes.Standby);
                    this.Mode = EnergySavingModes.Standby;
                    break;
                }

                RetrieveErrorMessage(STR_NODE_AUTHENTICATION_ERROR, ref szErrorMessage);
                // For example, an error text "Pairing failed" with device "Headset" at "00:11"
                // shows as "Pairing failed (Headset - 00:11)".
                szMessage = string.Format("{0} ({1} - {2})", szErrorMessage, szConfigName, szConfigAddress);

                MetroMessageBox.Show(szMessage, STR_PROJECT_NAME);
            }
        }

#endregion

        /// <summary>
        /// Sets the enabled state of all four mode buttons together.
        /// </summary>
        private void EnableButtons(bool bEnable)
        {
            this.btnModeDisable.IsEnabled = bEnable;
            this.btnModeStandby.IsEnabled = bEnable;
            this.btnModeSuspend.IsEnabled = bEnable;
            this.btnModeHibernate.IsEnabled = bEnable;
        }

        /// <summary>
        /// Exactly one button is left checked. Any unlisted value checks Disable, yet Mode still
        /// receives the value passed in.
        /// </summary>
        private void SelectControlButton(EnergySavingModes agMode)
        {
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

                default:
                    this.btnModeDisable.IsChecked = true;
                    this.btnModeStandby.IsChecked = false;
                    this.btnModeSuspend.IsChecked = false;
                    this.btnModeHibernate.IsChecked = false;
                    break;
            }

            // When called from a button handler, this changes Mode and fires OnModeChanged once,
            // which calls back here. The second assignment is unchanged and stops the cycle.
            this.Mode = agMode;
        }

        /// <summary>
        /// Both tabs are enabled. When a dongle exists and the current user has no stored device,
        /// the Bluetooth tab is selected so that a device can be chosen first.
        /// </summary>
        private void InitTabControl()
        {
            this.tbiControl.IsEnabled = true;
            this.tbiBluetoothDevices.IsEnabled = true;

            if (this.BluetoothDongleExist == false)
            {
                return;
            }

            UserAccount account = new UserAccount();
            if (string.IsNullOrEmpty(account.UserName))
            {
                return;
            }

            // IsNullOrWhiteSpace also covers the empty case above. Either way, the default tab is
            // kept.
            if (string.IsNullOrWhiteSpace(account.UserName))
            {
                return;
            }

            if (this.m_autogreenCfgMgr.IsBluetoothDeviceInfoExist(account.UserName) == true)
            {
                return;
            }

            this.tbiBluetoothDevices.IsSelected = true;
        }

        private void InitGroupBoxControl()
        {
        }

        /// <summary>
        /// Shows the logged-on user and domain, and preloads any password already stored for that
        /// user.
        /// </summary>
        private void InitGroupBoxUserAccount()
        {
            UserAccount account = new UserAccount();
            this.txtUserName.Text = account.UserName;
            this.txtDomainName.Text = account.UserDomainName;

            if (this.m_autogreenCfgMgr != null)
            {
                string szPassword = string.Empty;
                this.m_autogreenCfgMgr.ReadLogonConfig(account.UserName, ref szPassword);
                this.txtCurrentPassword.Password = szPassword;
            }
        }

        /// <summary>
        /// Query the BluetoothDeviceInfo via BluetoothControl, and display it to BluetoothDevice GroupBox.
        /// </summary>
        private void InitGroupBoxBtDevice(uint btTimeoutMultiplier, bool bBackgroundWorker)
        {
            // A missing Bluetooth controller throws outside the try block, so the exception
            // reaches the caller, such as Scan. A zero multiplier becomes
            // VAL_DEFAULT_TIMEOUT_MULTIPLIER, which is 3.
            List<BluetoothDeviceInfo> btDeviceInfos = new List<BluetoothDeviceInfo>();

            if (this.m_bluetoothMgr == null)
            {
                throw new ArgumentNullException();
            }

            if (btTimeoutMultiplier == 0)
            {
                btTimeoutMultiplier = VAL_DEFAULT_TIMEOUT_MULTIPLIER;
            }

            try
            {
                string szText = string.Empty;
                RetrieveMessageFromXmlFile(Norrano.MultiLanguage.MessageType.NotifyMessage, STR_NODE_NOTIFY_DISCOVERING_BTDEVICES, ref szText);
                _busyIndicator.BusyContent = szText;
                _busyIndicator.IsBusy = true;

                // The background path returns at once, and the busy indicator stays up until
                // OnBluetoothDiscoveryCompleted.
                if (bBackgroundWorker)
                {
                    m_bluetoothDiscoveryMgr.Discovery(btTimeoutMultiplier);
                }
                else
                {
                    // The synchronous path scans on the calling thread. A missing dongle shows an
                    // error and shuts down the whole application.
                    this.m_bluetoothMgr.TimeoutMultiplier = btTimeoutMultiplier;
                    this.m_bluetoothMgr.Init();

                    if (this.m_bluetoothMgr.DongleExist == false)
                    {
                        string szMessage = string.Empty;
                        RetrieveErrorMessage(STR_NODE_DONGLE_NOTEXIST_ERROR, ref szMessage);
                        MetroMessageBox.Show(szMessage, STR_PROJECT_NAME);
                        Application.Current.Shutdown();
                        return;
                    }

                    if (this.m_bluetoothMgr.DeviceCount == 0)
                    {
                        return;
                    }

                    this.m_bluetoothMgr.GetDeviceInfos(ref btDeviceInfos);
                    // An empty result returns before the list is cleared, so the rows from an
                    // earlier scan stay visible.
                    if (btDeviceInfos.Count == 0)
                    {
                        return;
                    }

                    if (this.m_bluetoothDeviceInfos.Count > 0)
                    {
                        this.m_bluetoothDeviceInfos.Clear();
                    }

                    foreach (BluetoothDeviceInfo info in btDeviceInfos)
                    {
                        this.m_bluetoothDeviceInfos.Add(info);
                    }

                    btDeviceInfos.Clear();
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning, true);
                _busyIndicator.IsBusy = false;
            }
        }

        /// <summary>
        /// Setting the sliders raises their ValueChanged handlers. Those skip writing because the
        /// floored value equals the stored one. For example, a stored 5 becomes 5.0, which floors
        /// back to 5.
        /// </summary>
        private void InitGroupBoxOtherSetting()
        {
            if (this.m_autogreenCfgMgr == null)
            {
                throw new ArgumentNullException();
            }

            sldDeviceScanTime.Value = this.m_autogreenCfgMgr.DeviceScanTime;
            sldRescanTimes.Value = this.m_autogreenCfgMgr.DeviceRescanTimes;
            chkRunAfterUserLogon.IsChecked = this.m_autogreenCfgMgr.IsEnableRunAfterUserLogon();
        }

        /// <summary>
        /// Empties the bound list. It is used when the dongle is removed.
        /// </summary>
        private void ClearGroupBoxBtDevice()
        {
            if (this.m_bluetoothDeviceInfos.Count > 0)
            {
                this.m_bluetoothDeviceInfos.Clear();
            }
        }

        /// <summary>
        /// Init the AccentColorChangedEventHandler , then call system to change GUI skin Accent Color
        /// </summary>
        private void InitAccentColorChangedEventHandler(out Norrano.SkinColor.GuiAccentColors pAccentColor, out Norrano.SkinColor.AppThemeTypes pAppTheme)
        {
            // The out parameters get Blue and BaseDark before anything can throw, and the catch
            // block sets the same values again, so callers always receive a usable pair.
            try
            {
                pAccentColor = Norrano.SkinColor.GuiAccentColors.Blue;
                pAppTheme = Norrano.SkinColor.AppThemeTypes.BaseDark;

                if (this.m_themeMgr == null)
                {
                    this.m_themeMgr = new Norrano.SkinColor.GuiSkinInfo();
                }

                m_themeMgr.GetColor(out pAccentColor);
                m_themeMgr.GetAppTheme(out pAppTheme);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                pAccentColor = Norrano.SkinColor.GuiAccentColors.Blue;
                pAppTheme = Norrano.SkinColor.AppThemeTypes.BaseDark;
            }
        }

        /// <summary>
        /// Maps the colour to a MahApps accent name, with Blue for any unlisted value. It applies
        /// the style to this control's own Resources, not the whole application, and then applies
        /// the matching local resources.
        /// </summary>
        private void ChangeSkin(Norrano.SkinColor.GuiAccentColors newAccentColor)
        {
            string szAccentColorName = string.Empty;
            MahApps.Metro.AppTheme appTheme;
            MahApps.Metro.Accent accent;

            switch (newAccentColor)
            {
                case Norrano.SkinColor.GuiAccentColors.Green:
                    szAccentColorName = "Green";
                    break;
                case Norrano.SkinColor.GuiAccentColors.Orange:
                    szAccentColorName = "Orange";
                    break;
                case Norrano.SkinColor.GuiAccentColors.Red:
                    szAccentColorName = "Red";
                    break;
                default:
                    szAccentColorName = "Blue";
                    break;
            }

            try
            {
                foreach (var a in MahApps.Metro.ThemeManager.Accents)
                {
                    if (0 == string.Compare(a.Name, szAccentColorName, true))
                    {
                        break;
                    }
                }

                // Reads AppTheme as it is now. When InitGuiResource runs, the theme has already
                // been set before the accent.
                appTheme = MahApps.Metro.ThemeManager.GetAppTheme(this.AppTheme.ToString());
                if (appTheme == null)
                {
                    return;
                }

                // If either lookup returns null, the method exits without restyling.
                accent = MahApps.Metro.ThemeManager.GetAccent(szAccentColorName);
                if (accent == null)
                {
                    return;
                }

                MahApps.Metro.ThemeManager.ChangeAppStyle(this.Resources, accent, appTheme);
                Norrano.Resources.AutoGreen.ResourcesManager.ApplyResource(this, szAccentColorName);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Inside the theme callback the property already holds the new value, so this.AppTheme
        /// equals newAppTheme here. The accent name comes from AccentColor.ToString() and must
        /// match a MahApps accent name.
        /// </summary>
        private void ChangeAppTheme(Norrano.SkinColor.AppThemeTypes newAppTheme)
        {
            MahApps.Metro.AppTheme appTheme;
            MahApps.Metro.Accent accent;

            try
            {
                string szThemeName = newAppTheme.ToString();
                if (string.IsNullOrEmpty(szThemeName))
                {
                    return;
                }

                appTheme = MahApps.Metro.ThemeManager.GetAppTheme(this.AppTheme.ToString());
                if (appTheme == null)
                {
                    return;
                }

                accent = MahApps.Metro.ThemeManager.GetAccent(this.AccentColor.ToString());
                if (accent == null)
                {
                    return;
                }

                MahApps.Metro.ThemeManager.ChangeAppStyle(this.Resources, accent, appTheme);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
#endregion

#region - Language Changing Event Handlers -
        /// <summary>
        /// Creates the language path manager only once, then loads the language it reports.
        /// </summary>
        private void InitLanguageResource()
        {
            if (this.m_cultureMgr == null)
            {
                this.m_cultureMgr = new Norrano.MultiLanguage.MultiLanguagePath();
            }

            LoadLanguageResource();
        }

        /// <summary>
        /// The parameterless overload asks the language path manager for the current abbreviation
        /// and forwards it.
        /// </summary>
        private void LoadLanguageResource()
        {
            if (this.m_cultureMgr == null)
            {
                return;
            }

            string szLanguageAbbreviation;
            this.m_cultureMgr.GetLanguage(out szLanguageAbbreviation);
            LoadLanguageResource(szLanguageAbbreviation);
        }

        /// <summary>
        /// The resource manager is built once, with the folder of this assembly as its base. It
        /// reads language XML from the "Languages" subfolder and binds the loaded text to this
        /// control.
        /// </summary>
        private void LoadLanguageResource(string languageAbbreviation)
        {
            try
            {
                if (this.m_multiLanguageResourceMgr == null)
                {
                    string szAssemblyPath;
                    string szAssemblyWorkingDirectory;

                    // CodeBase is a file URI, so the URI's LocalPath turns it into a normal
                    // file-system path.
                    szAssemblyPath = new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath;
                    szAssemblyWorkingDirectory = Path.GetDirectoryName(szAssemblyPath);

                    this.m_multiLanguageResourceMgr = new Norrano.MultiLanguage.MultiLanguageResource(this,
                                                            "Multilanguage", 
                                                            "_autogreenXmlLanguage", 
                                                            szAssemblyWorkingDirectory, 
                                                            "Languages", 
                                                            "Norrano.AutoGreen.UserControls.data.xml");
                }

                this.m_multiLanguageResourceMgr.LoadResource(languageAbbreviation, true);

                // Flow direction is applied after the text has loaded, so right-to-left languages
                // mirror the layout.
                this.Dispatcher.Invoke(new Norrano.MultiLanguage.AppFontStyleChangedEventHandler(ChangeFlowDirection), languageAbbreviation);
            }
            catch (Exception ex)
            {
                Norrano.Diagnostics.DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Chooses a font-style file for the language, replaces the first merged dictionary whose
        /// source names a FontStyle.xaml, and appends the new one. For example, "kor" loads
        /// Themes/KorFontStyle.xaml from this assembly.
        /// </summary>
        private void LoadFontStyleComponent(string languageAbbreviation)
        {
            string szFileName = string.Empty;
            int nFontStyleCollectionIndex = 0;
            int nFindFontStyleCharacter = 0;

            try
            {
                RetrieveFontStyleFuleName(languageAbbreviation, ref szFileName);

                string szFontStyleFileRelativePath = string.Format("/{0};component/Themes/{1}", STR_PROJECT_RESOURCE_NAME, szFileName);
                ResourceDictionary dict = new ResourceDictionary() { Source = new Uri(szFontStyleFileRelativePath, System.UriKind.RelativeOrAbsolute) };

                foreach (ResourceDictionary resourceContent in Resources.MergedDictionaries)
                {
                    // ChsFontStyle.xaml resource file.
                    // ChtFontStyle.xaml resource file.
                    // EngFontStyle.xaml resource file.
                    // GerFontStyle.xaml resource file.
                    // JapFontStyle.xaml resource file.
                    // KorFontStyle.xaml resource file.
                    // RusFontStyle.xaml resource file.
                    // SpaFontStyle.xaml resource file.
                    if (resourceContent.Source == null)
                    {
                        // Merged dictionaries without a Source cannot be font-style files. The
                        // index still advances so it stays aligned with the collection.
                        nFontStyleCollectionIndex++;
                        continue;
                    }

                    // IndexOf returns -1 when the text is absent and 0 when it is at the very
                    // start. Both count as not a font-style dictionary.
                    nFindFontStyleCharacter = resourceContent.Source.ToString().IndexOf("FontStyle.xaml");
                    if (nFindFontStyleCharacter <= 0)
                    {
                        nFontStyleCollectionIndex++;
                        continue;
                    }

                    // replace
                    Resources.MergedDictionaries.RemoveAt(nFontStyleCollectionIndex);
                    break;
                }

                // The new dictionary is appended last, so its styles take precedence over earlier
                // merged dictionaries with the same keys.
                Resources.MergedDictionaries.Add(dict);
            }
            catch (Exception ex)
            {
                Norrano.Diagnostics.DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// A fresh language path manager decides the direction for the given abbreviation.
        /// </summary>
        private void ChangeFlowDirection(string languageAbbreviation)
        {
            Norrano.MultiLanguage.MultiLanguagePath cultureMgr = new Norrano.MultiLanguage.MultiLanguagePath();

            try
            {
                if (cultureMgr.IsFlowDirectionRightToLeft(languageAbbreviation) == true)
                {
                    this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
                }
                else
                {
                    this.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private void AutoSizeGridViewColumns(string languageAbbreviation)
        {
        }

        /// <summary>
        /// Column 1 is held at a minimum of 280 device-independent units. For example, an actual
        /// width of 200 becomes 280, and 350 stays 350. Every other column is pinned to its actual
        /// width and then set back to NaN, so WPF re-measures it to fit its content.
        /// </summary>
        private void AutoSizeGridViewColumns(ListView listView)
        {
            GridView lvwView = listView.View as GridView;
            if (lvwView == null)
            {
                return;
            }

            int idx = 0;
            foreach (GridViewColumn column in lvwView.Columns)
            {
                if (idx == 1)
                {
                    if (column.ActualWidth > 280)
                    {
                        column.Width = column.ActualWidth;
                    }
                    else
                    {
                        column.Width = 280;
                    }
                }
                else
                {
                    if (double.IsNaN(column.Width))
                    {
                        column.Width = column.ActualWidth;
                    }

                    column.Width = double.NaN;
                }

                idx++;
            }
        }

        /// <summary>
        /// Matching is case-insensitive. Empty or unknown abbreviations map to the English file.
        /// The culture must not be null, because its Length is read first.
        /// </summary>
        private void RetrieveFontStyleFuleName(string culture, ref string fontStyleFileName)
        {
            if (culture.Length == 0)
            {
                fontStyleFileName = "EngFontStyle.xaml";
                return;
            }

            if (0 == string.Compare(culture, "CHS", true))
            {
                fontStyleFileName = "ChsFontStyle.xaml";
                return;
            }

            if (0 == string.Compare(culture, "CHT", true))
            {
                fontStyleFileName = "ChtFontStyle.xaml";
                return;
            }

            if (0 == string.Compare(culture, "ENG", true))
            {
                fontStyleFileName = "EngFontStyle.xaml";
                return;
            }

            if (0 == string.Compare(culture, "GER", true))
            {
                fontStyleFileName = "GerFontStyle.xaml";
                return;
            }

            if (0 == string.Compare(culture, "JAP", true))
            {
                fontStyleFileName = "JapFontStyle.xaml";
                return;
            }

            if (0 == string.Compare(culture, "KOR", true))
            {
                fontStyleFileName = "KorFontStyle.xaml";
                return;
            }

            if (0 == string.Compare(culture, "RUS", true))
            {
                fontStyleFileName = "RusFontStyle.xaml";
                return;
            }

            if (0 == string.Compare(culture, "SPA", true))
            {
                fontStyleFileName = "SpaFontStyle.xaml";
                return;
            }

            // default.
            fontStyleFileName = "EngFontStyle.xaml";
        }

        /// <summary>
        /// Reloads text for the current language and logs any failure instead of letting it escape.
        /// </summary>
        private void HandleMultiLanguageChanged(object sender, EventArgs e)
        {
            try
            {
                LoadLanguageResource();
            }
            catch (Exception ex)
            {
                Norrano.Diagnostics.DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// An empty node name yields empty text. Otherwise the node name is the fallback text,
        /// which remains when the resource manager is absent or when GetString throws.
        /// </summary>
        private void RetrieveMessageFromXmlFile(Norrano.MultiLanguage.MessageType messageType, string nodeName, ref string pDisplayText)
        {
            string szErrorMessage = string.Empty;
            pDisplayText = string.Empty;

            if (nodeName.Length == 0)
            {
                return;
            }

            pDisplayText = nodeName;
            if (this.m_multiLanguageResourceMgr == null)
            {
                return;
            }

            try
            {
                this.m_multiLanguageResourceMgr.GetString(messageType, nodeName, out szErrorMessage);
                pDisplayText = szErrorMessage;
            }
            catch (Exception ex)
            {
                Norrano.Diagnostics.DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Uses the same fallback rules but reads from the error-message section. Exceptions from
        /// GetString are not caught here and reach the caller.
        /// </summary>
        private void RetrieveErrorMessage(string nodeName, ref string pDisplayText)
        {
            string szErrorMessage = string.Empty;
            pDisplayText = string.Empty;

            if (nodeName.Length == 0)
            {
                return;
            }

            pDisplayText = nodeName;
            if (this.m_multiLanguageResourceMgr == null)
            {
                return;
            }

            this.m_multiLanguageResourceMgr.GetString(Norrano.MultiLanguage.MessageType.ErrorMessage, nodeName, out szErrorMessage);
            pDisplayText = szErrorMessage;
        }
#endregion
    }
}
