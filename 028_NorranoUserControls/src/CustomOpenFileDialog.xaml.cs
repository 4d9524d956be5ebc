/*
 * A modal, skinned and localized dialog for picking an existing file, built around an embedded
 * folderView list. Each property change callback pushes the new value into folderView: FileName
 * into CurrentFileName, Filter into Filter, and DefaultExt into a FilterIndex looked up through
 * FileListView.FilterExtractor. The constructors load the skin, then the language resource, and
 * the Loaded handler later reads the captions from that resource. Open checks that the combined
 * folder and file name exists before returning true and the absolute path in FileName. Cancel
 * clears FileName.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Norrano.MultiLanguage;

namespace Norrano.UserControls
{
    public partial class CustomOpenFileDialog : CustomChromeWindowNormal
    {
        /// <summary>
        /// The property is registered as "DefaultExt"; its callback turns the extension into a
        /// folderView filter index.
        /// </summary>
        public static readonly DependencyProperty DefaultExtProperty = DependencyProperty.Register(
                "DefaultExt", typeof(string), typeof(CustomOpenFileDialog), new UIPropertyMetadata(new PropertyChangedCallback(OnDefaultExtPropertyChanged)));

        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register(
                "FileName", typeof(string), typeof(CustomOpenFileDialog), new UIPropertyMetadata(new PropertyChangedCallback(OnFileNamePropertyChanged)));

        /// <summary>
        /// The property is registered under the name "FilterString" while its CLR wrapper is
        /// Filter. Code that uses the wrapper or FilterStringProperty reaches the same value.
        /// </summary>
        public static readonly DependencyProperty FilterStringProperty = DependencyProperty.Register(
                "FilterString", typeof(string), typeof(CustomOpenFileDialog), new UIPropertyMetadata(new PropertyChangedCallback(OnFilterStringPropertyChanged)));

        public static readonly DependencyProperty Multiselectroperty = DependencyProperty.Register(
                "Multiselect", typeof(bool), typeof(CustomOpenFileDialog), new UIPropertyMetadata(new PropertyChangedCallback(OnMultiselectPropertyChanged)));

        /// <summary>
        /// Keys looked up under MessageType.Miscellany in the "_libLanguage" resource when the
        /// window loads.
        /// </summary>
        private const string STR_NODE_OPEN = "Open";
        private const string STR_NODE_CANCEL = "Cancel";
        private const string STR_NODE_FILENAME = "FileName";
        private const string STR_NODE_FILETYPE = "FileType";

        public CustomOpenFileDialog()
        {
            InitializeComponent();

            // The skin is applied before the language resource is loaded. The captions themselves
            // are only read in the Loaded handler, once the resource is in place.
            InitResourceDictionary();
            LoadLanguageResource();

            this.Loaded += new RoutedEventHandler(CustomOpenFileDialog_Loaded);
        }

        public CustomOpenFileDialog(Window parentOwner)
        {
            InitializeComponent();

            InitResourceDictionary();
            LoadLanguageResource();

            this.Loaded += new RoutedEventHandler(CustomOpenFileDialog_Loaded);

            // With no owner the window keeps its default position. Otherwise it is centered on the
            // owner; for example, an owner at Left 100 with Width 800 and a dialog 400 wide gives
            // Left 100 + (800 - 400) / 2 = 300.
            if (parentOwner == null) return;
            this.Left = parentOwner.Left + ((parentOwner.Width - this.Width) / 2.0);
            this.Top = parentOwner.Top + ((parentOwner.Height - this.Height) / 2.0);
        }

        public string DefaultExt
        {
            get { return (string)GetValue(DefaultExtProperty); }
            set { SetValue(DefaultExtProperty, value); }
        }

        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        public string Filter
        {
            get { return (string)GetValue(FilterStringProperty); }
            set { SetValue(FilterStringProperty, value); }
        }

        public bool Multiselect
        {
            get { return (bool)GetValue(Multiselectroperty); }
            set { SetValue(Multiselectroperty, value); }
        }

        private void InitResourceDictionary()
        {
            //Color skin
            string skinResourceName = string.Empty;
            GuiSkinColor skinColor = GuiSkinColor.Blue;

            GuiSkinInfo skinInfo = new GuiSkinInfo();
            skinInfo.GetColor(out skinColor);
            skinInfo.GetFileName(skinColor, out skinResourceName);

            // Same skin loading as the message box. A failure is swallowed, leaving the grid's
            // resources cleared.
            try
            {
                this._grdWindowForm.Resources.Clear();

                this._grdWindowForm.Resources.MergedDictionaries.Clear();
                ResourceDictionary dictResource = Application.LoadComponent(new Uri(@"/Norrano.UserControls;component/Themes/" + skinResourceName, UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                this._grdWindowForm.Resources.MergedDictionaries.Add(dictResource);

                //Inherit foreground color from this control
                this.Foreground = this.btnOpen.Foreground;
            }
            catch (System.Exception)
            {
            }
        }

        private void LoadLanguageResource()
        {
            string language = string.Empty;
            MultiLanguagePath multiLanguagePath = new MultiLanguagePath();
            MultiLanguageResource multiLanguageResource = new MultiLanguageResource(this);
            multiLanguageResource.XmlDataProviderResourceKey = "_libLanguage";
            multiLanguagePath.GetLanguage(out language);

            // If there is no resource file for the current language, nothing is loaded and the
            // XAML defaults stay.
            if (multiLanguageResource.IsResourceFileExist(language) == false) return;

            multiLanguageResource.LoadResource(language, false);
        }

        /// <summary>
        /// Reads the localized Open, Cancel and file-name captions and puts them on the buttons and
        /// on folderView's title.
        /// </summary>
        void CustomOpenFileDialog_Loaded(object sender, RoutedEventArgs e)
        {
            string valueString = string.Empty;
            MultiLanguageResource multiLanguageResource = new MultiLanguageResource(this);
            multiLanguageResource.XmlDataProviderResourceKey = "_libLanguage";

            multiLanguageResource.GetString(MessageType.Miscellany, CustomOpenFileDialog.STR_NODE_OPEN, out valueString);
            btnOpen.Content = valueString;

            multiLanguageResource.GetString(MessageType.Miscellany, CustomOpenFileDialog.STR_NODE_CANCEL, out valueString);
            btnCancel.Content = valueString;

            multiLanguageResource.GetString(MessageType.Miscellany, CustomOpenFileDialog.STR_NODE_FILENAME, out valueString);
            this.folderView.FileNameTitle = valueString;
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            string absolutePath = string.Empty;
            string strMessage = string.Empty;

            // A null or empty name sets DialogResult to false and returns before the try, so the
            // finally's Close does not run on this path.
            if (this.folderView.CurrentFileName == null ||
                this.folderView.CurrentFileName.Length == 0)
            {
                DialogResult = false;
                return;
            }

            try
            {
                // For example, folder C:\Data and name a.txt give C:\Data\a.txt. A rooted
                // CurrentFileName replaces the folder entirely.
                absolutePath = Path.Combine(folderView.CurrentFolder, this.folderView.CurrentFileName);

                // Throwing here sends a missing file to the catch that shows the path and the
                // error text.
                if (!File.Exists(absolutePath))
                    throw new FileNotFoundException();

                DialogResult = true;
                // The caller reads FileName after ShowDialog returns. Through
                // OnFileNamePropertyChanged, the absolute path is also written back into
                // folderView.CurrentFileName.
                this.FileName = absolutePath;
            }
            catch (FileNotFoundException ex)
            {
                strMessage = String.Format("{0}\n{1}", absolutePath, ex.Message);
                CustomMessageBox.Show(this.Title, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);

                DialogResult = false;
            }
            catch (System.Exception ex)
            {
                strMessage = String.Format("{0}\n{1}", absolutePath, ex.Message);
                CustomMessageBox.Show(this.Title, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);

                DialogResult = false;
            }
            finally
            {
                // Runs after every path through the try, whether it succeeded or failed.
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing FileName also clears folderView.CurrentFileName through the callback.
            // DialogResult is not set, so ShowDialog returns false.
            this.FileName = string.Empty;
            this.Close();
        }

        private static void OnFileNamePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CustomOpenFileDialog customOpenFileDialog = obj as CustomOpenFileDialog;
            string newValue = args.NewValue.ToString();

            customOpenFileDialog.folderView.CurrentFileName = newValue;
        }

        private static void OnDefaultExtPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CustomOpenFileDialog customOpenFileDialog = null;
            FileListView.FilterExtractor filterExtractor = null;
            List<string> filterList = null;

            string defaultExt = string.Empty;
            string filter = string.Empty;

            int index = 0;

            defaultExt = args.NewValue.ToString();

            // An empty extension leaves the current filter index unchanged.
            if (defaultExt.Length == 0)
                return;

            customOpenFileDialog = obj as CustomOpenFileDialog;

            filter = customOpenFileDialog.folderView.Filter;

            filterExtractor = new FileListView.FilterExtractor();
            filterList = new List<string>();
            filterExtractor.GetFilterList(filter, ref filterList);
            // The index is looked up against the filter folderView already holds. This means
            // DefaultExt only selects the right entry once Filter has been set.
            filterExtractor.GetIndex(defaultExt, filter, out index);

            customOpenFileDialog.folderView.FilterIndex = index;
        }

        private static void OnFilterStringPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CustomOpenFileDialog customOpenFileDialog = null;
            FileListView.FilterExtractor filterExtractor = null;

            int index = 0;
            string filter = string.Empty;
            customOpenFileDialog = obj as CustomOpenFileDialog;
            filter = args.NewValue.ToString();
            // An empty filter is shown as "*.*". The index lookup below still uses the raw value
            // passed in.
            customOpenFileDialog.folderView.Filter = (filter.Length > 0) ? filter : "*.*";

            // When DefaultExt is already set, the index is recomputed against the new filter.
            // Filter and DefaultExt can therefore be set in either order.
            if (customOpenFileDialog.DefaultExt == null) return;
            if (customOpenFileDialog.DefaultExt.Length == 0) return;

            filterExtractor = new FileListView.FilterExtractor();
            List<string> filterList = new List<string>();
            filterExtractor.GetIndex(customOpenFileDialog.DefaultExt, filter, out index);

            customOpenFileDialog.folderView.FilterIndex = index;
        }

        private static void OnMultiselectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        { }
    }
}
