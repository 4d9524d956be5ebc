/*
 * A WPF dialog that shows the current user's name and asks for a password twice. When both entries
 * match, it hands the password with Environment.UserName to AutoGreenConfig.WriteLogonConfig. The
 * constructor loads the language and skin resources, then starts two WMI event watchers whose
 * EventArrived handlers run off the UI thread and marshal their updates through the Dispatcher.
 * The SkinColor property records the skin last applied, so repeated skin events with an unchanged
 * color cause no reload. The Unloaded handler detaches the title-bar drag handler and stops both
 * watchers.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Management;
using Norrano.UserControls;
using Norrano.UserControls.Diagnostics;
using Norrano.MultiLanguage;
using Norrano.SystemManagement.Authorization;

namespace Norrano.AutoGreen.UserControls
{
    /// <summary>
    /// CurrentPasswordWindow.xaml 的互動邏輯
    /// </summary>
    public partial class CurrentPasswordWindow : Window
    {
        private const string STR_PROJECT_NAME = "Auto Green";
        private const string STR_REG_PROJECT_NAME = "AutoGreen";
        /// <summary>
        /// Assembly name used in the relative and pack URIs that load theme dictionaries and icons
        /// from this assembly's resources.
        /// </summary>
        private const string STR_PROJECT_RESOURCE_NAME = "Norrano.AutoGreen.UserControls";

        private const string STR_FILENAME_ICON_ORANGE = "WindowIcon_Orange.ico";
        private const string STR_FILENAME_ICON_GREEN = "WindowIcon_Green.ico";
        private const string STR_FILENAME_ICON_BLUE = "WindowIcon_Blue.ico";

        /// <summary>
        /// Each watcher is created at most once: the Init*Notification methods return early when it
        /// is already set, and it stays null when its prerequisite key check fails.
        /// </summary>
        private ManagementEventWatcher m_cultureWatcher = null;
        private ManagementEventWatcher m_skinWatcher = null;

        /// <summary>
        /// Delegate types that let Dispatcher.Invoke pass one argument to LoadFontStyleComponent
        /// and ChangeSkin.
        /// </summary>
        private delegate void OnChangeFontStyle(string languageAbbreviation);
        private delegate void OnChangeSkinColor(GuiSkinColor newSkinColor);

        public GuiSkinColor SkinColor { get; private set; }

        public CurrentPasswordWindow()
        {
            // Language resources are loaded before the skin, and each watcher starts only after
            // its initial load, so an event cannot race the first load.
            InitializeComponent();
            
            // Initialize language resource
            LoadLanguageResource();
            InitCultureNotification();

            // Initialize skin resource
            InitSkinResource();
            InitSkinNotification();

            Loaded += new RoutedEventHandler(CurrentPasswordWindow_Loaded);
            Unloaded += new RoutedEventHandler(CurrentPasswordWindow_Unloaded);
        }
 
        /// <summary>
        /// Called on Loaded rather than in the constructor, so that named template parts such as
        /// PART_TitleBar can exist when the drag handler is attached.
        /// </summary>
        private void CurrentPasswordWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UserAccount objUserAccount = new UserAccount();

            txtUserName.Text = objUserAccount.UserName;


            if (PART_TitleBar != null)
            {
                PART_TitleBar.MouseLeftButtonDown += OnTitleBarMouseDown;
            }
        }

        private void CurrentPasswordWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (PART_TitleBar != null)
            {
                PART_TitleBar.MouseLeftButtonDown -= OnTitleBarMouseDown;
            }

            // Stop only halts event delivery; the watcher objects stay referenced in their fields.
            if (m_cultureWatcher != null)
            {
                m_cultureWatcher.Stop();
            }

            if (m_skinWatcher != null)
            {
                m_skinWatcher.Stop();
            }
        }
        private void OnTitleBarMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnCloseDialog_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSavePassword_Click(object sender, RoutedEventArgs e)
        {
            string strCurrentPassword = string.Empty;
            string strConfirmPassword = string.Empty;

            // An empty field or a mismatch makes Save return silently without closing; the
            // txtPasswordResult label set in txtConfirmPassword_LostFocus is the only mismatch
            // feedback.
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

            AutoGreenConfig objAutoGreenConfig = new AutoGreenConfig();
            // The password is stored under Environment.UserName, not under the name shown in
            // txtUserName, which comes from UserAccount.
            objAutoGreenConfig.WriteLogonConfig(Environment.UserName, strCurrentPassword);

            Close();
        }

        private void btnCencel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Both KeyUp handlers share one rule: Save is enabled only while both boxes are non-empty.
        /// Whether the two entries match is checked only on click.
        /// </summary>
        private void txtCurrentPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (txtCurrentPassword.Password.Length == 0 || txtConfirmPassword.Password.Length == 0)
            {
                btnSavePassword.IsEnabled = false;
                return;
            }

            btnSavePassword.IsEnabled = true;
        }

        private void txtConfirmPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (txtCurrentPassword.Password.Length == 0 || txtConfirmPassword.Password.Length == 0)
            {
                btnSavePassword.IsEnabled = false;
                return;
            }

            btnSavePassword.IsEnabled = true;
        }

        private void txtConfirmPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            string strCurrentPassword = string.Empty;
            string strConfirmPassword = string.Empty;

            // Either box being empty hides the mismatch label, so no warning shows while the user
            // is still filling in the fields.
            if (txtCurrentPassword.Password.Length == 0)
            {
                txtPasswordResult.Visibility = Visibility.Hidden;
                return;
            }

            if (txtConfirmPassword.Password.Length == 0)
            {
                txtPasswordResult.Visibility = Visibility.Hidden;
                return;
            }

            strCurrentPassword = txtCurrentPassword.Password;
            strConfirmPassword = txtConfirmPassword.Password;

            txtPasswordResult.Visibility = (strCurrentPassword == strConfirmPassword) ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// 傳回指定控制項的子控制項。
        /// </summary>
        /// <typeparam name="T">控制項的型別。</typeparam>
        /// <param name="ctrlName">控制項的名稱。</param>
        /// <returns>控制項的子控制項。</returns>
        protected T GetChildControl<T>(string ctrlName) where T : DependencyObject
        {
            // GetTemplateChild returns null when no part has that name, and the as cast returns
            // null when the part is not of type T, so callers must check for null.
            T ctrl = this.GetTemplateChild(ctrlName) as T;

            return ctrl;
        }

        #region [ Initialize skin resource ]

        private void InitSkinResource()
        {
            GuiSkinInfo objGuiSkinInfo = new GuiSkinInfo();
            // Blue is only the value handed to GetColor's out parameter. If GetColor throws,
            // ChangeSkin is skipped and SkinColor keeps its default.
            GuiSkinColor mGuiSkinColor = GuiSkinColor.Blue;

            try
            {
                objGuiSkinInfo.GetColor(out mGuiSkinColor);

                ChangeSkin(mGuiSkinColor);

                SkinColor = mGuiSkinColor;
            }
            catch (System.Exception ex)
            {

                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Change skin
        /// </summary>
        /// <param name="skinColor">Skin type color</param>
        private void ChangeSkin(GuiSkinColor skinColor)
        {
            string strFileName = string.Empty;
            GuiSkinInfo oGuiSkinInfo = new GuiSkinInfo();

            oGuiSkinInfo.GetFileName(skinColor, out strFileName);

            try
            {
                string strUri = string.Format("/{0};component/Themes/{1}", STR_PROJECT_RESOURCE_NAME, strFileName);
                ResourceDictionary resourceDictionary = new ResourceDictionary();

                resourceDictionary.Source = new Uri(strUri, UriKind.RelativeOrAbsolute);

                // The local resources and every merged dictionary on _currentPasswordForm are
                // cleared first, so the new skin dictionary is the only merged one there, and
                // earlier skin styles cannot outrank it.
                if (this._currentPasswordForm.Resources.Count > 0)
                {
                    this._currentPasswordForm.Resources.Clear();
                }

                if (this._currentPasswordForm.Resources.MergedDictionaries.Count > 0)
                {
                    this._currentPasswordForm.Resources.MergedDictionaries.Clear();
                }

                this._currentPasswordForm.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            catch (System.Exception ex)
            {

                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Change window icon
        /// </summary>
        /// <param name="skinColor">Skin type color</param>
        private void ChangeWindowIcon(GuiSkinColor skinColor)
        {
            Uri iconUri;
            string strIconPath, strIconName;

            // Orange and Green each have their own icon. Blue and any other value fall through to
            // the blue icon, so every enum value maps to some file.
            switch (skinColor)
            {
                case GuiSkinColor.Orange:
                    strIconName = STR_FILENAME_ICON_ORANGE;
                    break;

                case GuiSkinColor.Green:
                    strIconName = STR_FILENAME_ICON_GREEN;
                    break;

                case GuiSkinColor.Blue:
                default:
                    strIconName = STR_FILENAME_ICON_BLUE;
                    break;
            }

            strIconPath = string.Format("pack://application:,,,/{0};component/Images/{1}", STR_PROJECT_RESOURCE_NAME, strIconName);
            iconUri = new Uri(strIconPath, UriKind.RelativeOrAbsolute);

            try
            {
                // BitmapFrame.Create resolves the pack URI; a missing icon resource is logged and
                // the current Icon is kept.
                this.Icon = BitmapFrame.Create(iconUri);
            }
            catch (System.Exception ex)
            {

                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private void InitSkinNotification()
        {
            if (m_skinWatcher != null)
            {
                return;
            }

            try
            {
                GuiSkinInfo objGuiSkinInfo = new GuiSkinInfo();
                string strQueryWmiSyntax = string.Empty;

                // If IsRegisterKeyExist reports false, no watcher is created, and skin changes
                // after startup are not followed while this window is open.
                if (objGuiSkinInfo.IsRegisterKeyExist() == false) return;

                objGuiSkinInfo.GetWqlSyntaxForRegisterKeyPath(out strQueryWmiSyntax);

                // The WQL event query text comes from GuiSkinInfo. Only a ManagementException from
                // building or starting the watcher is caught here and shown in a message box;
                // other exceptions reach the constructor.
                WqlEventQuery query = new WqlEventQuery(strQueryWmiSyntax);

                m_skinWatcher = new ManagementEventWatcher(query);

                Console.WriteLine("Waiting for an event...");

                m_skinWatcher.EventArrived += new EventArrivedEventHandler(HandleSkinChangeEvent);

                m_skinWatcher.Start();
            }
            catch (ManagementException ex)
            {
                CustomMessageBox.Show(STR_PROJECT_NAME, "An error occurred while trying to receive an event: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on a WMI thread for each event. The color is read here off the UI thread, and only
        /// the resource swap is marshalled to the Dispatcher.
        /// </summary>
        private void HandleSkinChangeEvent(object sender, EventArrivedEventArgs e)
        {
            GuiSkinInfo oGuiSkinInfo = new GuiSkinInfo();
            GuiSkinColor mGuiSkinColor = GuiSkinColor.Blue;


            try
            {
                oGuiSkinInfo.GetColor(out mGuiSkinColor);

                // Check skin is same
                if (this.SkinColor == mGuiSkinColor)
                {
                    return;
                }


                // Invoke blocks until ChangeSkin has finished on the UI thread, so SkinColor is
                // updated only after the new skin has been applied.
                this.Dispatcher.Invoke(new OnChangeSkinColor(ChangeSkin), mGuiSkinColor);


                this.SkinColor = mGuiSkinColor;
            }
            catch (System.Exception ex)
            {

                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        #endregion

        #region [ Initialize culture ]

        private void InitCultureNotification()
        {
            if (m_cultureWatcher != null)
            {
                return;
            }

            try
            {
                MultiLanguagePath objMultiLanguagePath = new MultiLanguagePath();
                string strQueryWmiSyntax = string.Empty;

                // Mirrors InitSkinNotification: no watcher is created without the key, and only a
                // ManagementException is caught.
                if (objMultiLanguagePath.IsRegisterKeyExist() == false) return;

                objMultiLanguagePath.GetWqlSyntaxForRegisterKeyPath(out strQueryWmiSyntax);

                WqlEventQuery query = new WqlEventQuery(strQueryWmiSyntax);

                m_cultureWatcher = new ManagementEventWatcher(query);

                Console.WriteLine("Waiting for an event...");

                m_cultureWatcher.EventArrived += new EventArrivedEventHandler(HandleCultureChangeEvent);

                m_cultureWatcher.Start();
            }
            catch (ManagementException ex)
            {
                CustomMessageBox.Show(STR_PROJECT_NAME, "An error occurred while trying to receive an event: " + ex.Message);
            }
        }

        /// <summary>
        /// Called once from the constructor on the UI thread and again from
        /// HandleCultureChangeEvent through BeginInvoke. Either way it runs on the UI thread, so
        /// the Dispatcher.Invoke below executes LoadFontStyleComponent directly.
        /// </summary>
        private void LoadLanguageResource()
        {
            string strLanguageAbbreviation = string.Empty;

            MultiLanguagePath objMultiLanguagePath = new MultiLanguagePath();
            MultiLanguageResource objMultiLanguageResource = new MultiLanguageResource(this);

            try
            {
                objMultiLanguagePath.GetLanguage(out strLanguageAbbreviation);
                // LoadResource receives the abbreviation from GetLanguage. The font style is
                // loaded only if this call does not throw, since any exception skips straight to
                // the log.
                objMultiLanguageResource.LoadResource(strLanguageAbbreviation, true);


                this.Dispatcher.Invoke(new OnChangeFontStyle(LoadFontStyleComponent), strLanguageAbbreviation);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        private void LoadFontStyleComponent(string languageAbbreviation)
        {
            string strFontStyleFileName = string.Empty;

            try
            {
                RetrieveFontStyleFuleName(languageAbbreviation, ref strFontStyleFileName);

                RetrieveFontStyleFuleName(languageAbbreviation, ref strFontStyleFileName);

                // For example, the abbreviation "chs" yields
                // "/Norrano.AutoGreen.UserControls;component/Themes/ChsFontStyle.xaml".
                string strUri = string.Format("/{0};component/Themes/{1}", STR_PROJECT_RESOURCE_NAME, strFontStyleFileName);
                ResourceDictionary resourceDictionary = new ResourceDictionary();

                resourceDictionary.Source = new Uri(strUri, UriKind.RelativeOrAbsolute);

                // Clearing the window's local resources leaves its merged dictionaries alone, so
                // the loop below can replace just the font-style dictionary and keep the rest.
                if (this.Resources.Count > 0)
                {
                    this.Resources.Clear();
                }

                // intKeepMergedDictionary tracks the index of the dictionary being checked.
                // Entries with no Source are skipped, and a match found at position 0 is counted
                // as no match.
                int intKeepMergedDictionary = 0;
                int intFind = 0;
                foreach (ResourceDictionary mergedDictionary in this.Resources.MergedDictionaries)
                {
                    if (mergedDictionary.Source == null)
                    {
                        intKeepMergedDictionary++;
                        continue;
                    }

                    intFind = mergedDictionary.Source.ToString().IndexOf("FontStyle.xaml");
                    if (intFind > 0)
                    {
                        // For example, with merged dictionaries [no Source, Skin.xaml,
                        // .../ChtFontStyle.xaml], the counter reaches 2 and index 2 is removed.
                        // The break exits the foreach before it can step over the modified
                        // collection.
                        this.Resources.MergedDictionaries.RemoveAt(intKeepMergedDictionary);
                        break;
                    }
                    else
                    {
                        intKeepMergedDictionary++;
                        continue;
                    }

                }

                // The new font style is appended last, so it takes precedence over the earlier
                // merged dictionaries when keys collide.
                this.Resources.MergedDictionaries.Add(resourceDictionary);
            }
            catch (System.Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Matching is case-insensitive, so "jap" and "JAP" both yield JapFontStyle.xaml. An empty
        /// or unrecognised abbreviation falls back to EngFontStyle.xaml, and a null culture throws
        /// at the Length check.
        /// </summary>
        private void RetrieveFontStyleFuleName(string culture, ref string fontStyleFileName)
        {
            if (culture.Length == 0)
            {
                fontStyleFileName = "EngFontStyle.xaml";
                return;
            }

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

            fontStyleFileName = "EngFontStyle.xaml";
        }

        /// <summary>
        /// This runs on a WMI thread for each registry change under the language key and queues a
        /// reload of the whole language resource on the UI thread. LoadLanguageResource catches its own exceptions, so this
        /// outer catch only sees failures that happen outside its try block.
        /// </summary>
        private void HandleCultureChangeEvent(object sender, EventArrivedEventArgs e)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(LoadLanguageResource));
            }
            catch (System.Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Both lookup helpers clear pDisplayText first, so an empty nodeName returns an empty
        /// string. A null nodeName throws at the Length check; otherwise the text is whatever
        /// MultiLanguageResource.GetString returns.
        /// </summary>
        private void RetrieveMessageFromXmlFile(MessageType messageType, string nodeName, ref string pDisplayText)
        {
            string strMessage = string.Empty;
            pDisplayText = string.Empty;

            if (nodeName.Length == 0)
            {
                return;
            }

            MultiLanguageResource objMultiLanguageResource = new MultiLanguageResource(this);
            objMultiLanguageResource.GetString(messageType, nodeName, out strMessage);

            pDisplayText = strMessage;
        }

        /// <summary>
        /// Same as RetrieveMessageFromXmlFile, with the message type fixed to
        /// MessageType.ErrorMessage.
        /// </summary>
        private void RetrieveErrorMessage(string nodeName, ref string pDisplayText)
        {
            string strMessage = string.Empty;
            pDisplayText = string.Empty;

            if (nodeName.Length == 0)
            {
                return;
            }

            MultiLanguageResource objMultiLanguageResource = new MultiLanguageResource(this);
            objMultiLanguageResource.GetString(MessageType.ErrorMessage, nodeName, out strMessage);

            pDisplayText = strMessage;
        }

        #endregion
    }
}
