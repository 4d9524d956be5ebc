/*
 * A modal, skinned and localized dialog for choosing a file to save to, built around an embedded
 * folderView list. Each dependency property change callback forwards its value into folderView:
 * FileName into CurrentFileName, Filter into Filter, and DefaultExt into FilterIndex through
 * FileListView.FilterExtractor. Save takes the typed name and appends the extension of the
 * selected filter when the name has none. It then joins the result to the current folder. If that
 * file exists, it asks through CustomMessageBox before accepting. A successful Save leaves the
 * absolute path in FileName, and Cancel or a declined overwrite leaves FileName empty.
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
    public partial class CustomSaveFileDialog : CustomChromeWindowNormal
    {
        /// <summary>
        /// The property is registered as "DefaultExt"; its callback maps the extension to a
        /// folderView filter index.
        /// </summary>
        public static readonly DependencyProperty DefaultExtProperty = DependencyProperty.Register(
                "DefaultExt", typeof(string), typeof(CustomSaveFileDialog), new UIPropertyMetadata(new PropertyChangedCallback(OnDefaultExtPropertyChanged)));


        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register(
                "FileName", typeof(string), typeof(CustomSaveFileDialog), new UIPropertyMetadata(new PropertyChangedCallback(OnFileNamePropertyChanged)));

        /// <summary>
        /// Registered as "FilterString"; the CLR wrapper for this property is named Filter.
        /// </summary>
        public static readonly DependencyProperty FilterStringProperty = DependencyProperty.Register(
                "FilterString", typeof(string), typeof(CustomSaveFileDialog), new UIPropertyMetadata(new PropertyChangedCallback(OnFilterStringPropertyChanged)));

        public static readonly DependencyProperty MultiselectroProperty = DependencyProperty.Register(
                "Multiselect", typeof(bool), typeof(CustomSaveFileDialog), new UIPropertyMetadata(new PropertyChangedCallback(OnMultiselectPropertyChanged)));

        /// <summary>
        /// Keys looked up under MessageType.Miscellany in the "_libLanguage" resource when the
        /// window loads.
        /// </summary>
        private const string STR_NODE_SAVE = "Save";
        private const string STR_NODE_CANCEL = "Cancel";
        private const string STR_NODE_FILENAME = "FileName";
        private const string STR_NODE_FILETYPE = "FileType";

        public CustomSaveFileDialog()
        {
            InitializeComponent();

            // The skin is applied first, then the language resource that the Loaded handler reads
            // captions from.
            InitResourceDictionary();
            LoadLanguageResource();

            this.Loaded += new RoutedEventHandler(CustomSaveFileDialog_Loaded);
        }

        public CustomSaveFileDialog(Window parentOwner)
        {
            InitializeComponent();

            InitResourceDictionary();
            LoadLanguageResource();

            this.Loaded += new RoutedEventHandler(CustomSaveFileDialog_Loaded);

            // Without an owner the default position is kept. Otherwise the window is centered; for
            // example, an owner at Top 50 with Height 600 and a dialog 300 high gives Top 50 +
            // (600 - 300) / 2 = 200.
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
            get { return (bool)GetValue(MultiselectroProperty); }
            set { SetValue(MultiselectroProperty, value); }
        }

        private void InitResourceDictionary()
        {
            //Color skin
            string skinResourceName = string.Empty;
            GuiSkinColor skinColor = GuiSkinColor.Blue;

            GuiSkinInfo skinInfo = new GuiSkinInfo();
            skinInfo.GetColor(out skinColor);
            skinInfo.GetFileName(skinColor, out skinResourceName);

            // If loading the skin fails, the empty catch leaves the grid's resources cleared and
            // the window still opens.
            try
            {
                this._grdWindowForm.Resources.Clear();

                this._grdWindowForm.Resources.MergedDictionaries.Clear();
                ResourceDictionary dictResource = Application.LoadComponent(new Uri(@"/Norrano.UserControls;component/Themes/" + skinResourceName, UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                this._grdWindowForm.Resources.MergedDictionaries.Add(dictResource);

                //Inherit foreground color from this control
                this.Foreground = this.btnSave.Foreground;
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

            // With no resource file for the current language, nothing is loaded and the XAML
            // captions stay.
            if (multiLanguageResource.IsResourceFileExist(language) == false) return;

            multiLanguageResource.LoadResource(language, false);
        }

        /// <summary>
        /// Fills the Save and Cancel buttons and folderView's file-name title from the localized
        /// strings.
        /// </summary>
        void CustomSaveFileDialog_Loaded(object sender, RoutedEventArgs e)
        {
            string valueString = string.Empty;
            MultiLanguageResource multiLanguageResource = new MultiLanguageResource(this);
            multiLanguageResource.XmlDataProviderResourceKey = "_libLanguage";

            multiLanguageResource.GetString(MessageType.Miscellany, CustomSaveFileDialog.STR_NODE_SAVE, out valueString);
            btnSave.Content = valueString;

            multiLanguageResource.GetString(MessageType.Miscellany, CustomSaveFileDialog.STR_NODE_CANCEL, out valueString);
            btnCancel.Content = valueString;

            multiLanguageResource.GetString(MessageType.Miscellany, CustomSaveFileDialog.STR_NODE_FILENAME, out valueString);
            this.folderView.FileNameTitle = valueString;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string absolutePath = string.Empty;
            string strMessage = string.Empty;
            string fileName = string.Empty;

            #region Pre-process the file name for generating the absolute path
            // An empty name sets DialogResult to false and returns before the try, so the
            // finally's Close is skipped on this path.
            if (this.folderView.CurrentFileName.Length == 0)
            {
                DialogResult = false;
                return;
            }
            #endregion

            try
            {
                fileName = this.folderView.CurrentFileName;

                //Has no extension, we should append the extension
                if (!Path.HasExtension(this.folderView.CurrentFileName))
                    GenerateFileName(fileName, this.folderView.Filter, this.folderView.FilterIndex, out fileName);

                absolutePath = Path.Combine(folderView.CurrentFolder, fileName);

                //Display warning message
                if (File.Exists(absolutePath))
                {
                    CustomMessageBoxResult result = CustomMessageBoxResult.No;

                    strMessage = String.Format("File {0} already exists.\nDo you want to replace it?", absolutePath);
                    result = CustomMessageBox.Show(this.Title, strMessage, CustomMessageBoxButton.YesNo, CustomMessageBoxImage.Alert);

                    if (result == CustomMessageBoxResult.No)
                    {
                        // Declining clears FileName, so the caller sees an empty name. The finally
                        // still closes the window.
                        DialogResult = false;
                        this.FileName = string.Empty;
                        return;
                    }
                }

                DialogResult = true;
                // FileName is set after DialogResult; through the callback, the absolute path also
                // reaches folderView.CurrentFileName.
                this.FileName = absolutePath;
            }
            catch (System.Exception ex)
            {
                // Any failure while building or checking the path is shown together with whatever
                // path had been built so far.
                strMessage = String.Format("{0}\n{1}", absolutePath, ex.Message);
                CustomMessageBox.Show(this.Title, strMessage, CustomMessageBoxButton.OK, CustomMessageBoxImage.Error);

                DialogResult = false;
            }
            finally
            {
                // Runs after every path through the try, including the declined-overwrite return.
                Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clears FileName, and through the callback folderView.CurrentFileName too. Without a
            // DialogResult, ShowDialog returns false.
            this.FileName = string.Empty;
            this.Close();
        }

        /// <summary>
        /// Derives the extension from the filter and applies it with Path.ChangeExtension. An empty
        /// name or an empty filter yields an empty newFileName.
        /// </summary>
        private void GenerateFileName(string fileName, string filterString, int filterIndex,   out string newFileName)
        {
            string[] filterGroup = null;
            string filter = string.Empty;
            int index = 0;
            string ext = string.Empty;

            newFileName = string.Empty;

            #region Pre-process the parameter
            if (fileName.Length == 0)
                return;

            if (filterString.Length == 0)
                return;
            #endregion

            filter = filterString;
            index = filter.IndexOf('|');

            // A filter without '|' is treated as a single pattern; for example, "*.txt" gives
            // ".txt".
            if (index == -1)
            {//No "|" character contained
                ext = Path.GetExtension(filter);
            }
            else
            { //Contain "|" character only
                filterGroup = filter.Split('|');
                // filterIndex indexes the raw '|'-separated pieces. In "Text|*.txt|All|*.*", index
                // 1 is "*.txt" (giving ".txt") and index 3 is "*.*" (giving ".*").
                ext = Path.GetExtension(filterGroup[filterIndex]);
            }

            // A wildcard extension such as .* names no real type, so none is added.
            if (ext.IndexOf('*') != -1)
                ext = null;

            // With ext null, ChangeExtension removes any extension, so a name that had none comes
            // back unchanged.
            newFileName = Path.ChangeExtension(fileName, ext);
        }

        private static void OnFileNamePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CustomSaveFileDialog customSaveFileDialog = obj as CustomSaveFileDialog;
            // Pushes the new file name into the list's edit field.
            string newValue = args.NewValue.ToString();

            customSaveFileDialog.folderView.CurrentFileName = newValue;
        }

        private static void OnDefaultExtPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CustomSaveFileDialog customSaveFileDialog = null;
            FileListView.FilterExtractor filterExtractor = null;
            List<string> filterList = null;

            string defaultExt = string.Empty;
            string filter = string.Empty;
            int index = 0;

            defaultExt = args.NewValue.ToString();

            // An empty extension keeps the current filter index.
            if (defaultExt.Length == 0)
                return;

            customSaveFileDialog = obj as CustomSaveFileDialog;

            filter = customSaveFileDialog.folderView.Filter;

            filterExtractor = new FileListView.FilterExtractor();
            filterList = new List<string>();
            filterExtractor.GetFilterList(filter, ref filterList);
            // The lookup uses the filter folderView already holds, so it only matches once Filter
            // has been set.
            filterExtractor.GetIndex(defaultExt, filter, out index);

            customSaveFileDialog.folderView.FilterIndex = index;
        }

        private static void OnFilterStringPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CustomSaveFileDialog customSaveFileDialog = null;
            FileListView.FilterExtractor filterExtractor = null;

            int index = 0;
            string filter = string.Empty;
            customSaveFileDialog = obj as CustomSaveFileDialog;
            filter = args.NewValue.ToString();
            // An empty filter is shown as "*.*". The index lookup below uses the raw value passed
            // in.
            customSaveFileDialog.folderView.Filter = (filter.Length > 0) ? filter : "*.*";

            // When DefaultExt is already set, the index is recomputed for the new filter, so the
            // two properties can be set in either order.
            if (customSaveFileDialog.DefaultExt == null) return;
            if (customSaveFileDialog.DefaultExt.Length == 0) return;

            filterExtractor = new FileListView.FilterExtractor();
            List<string> filterList = new List<string>();
            filterExtractor.GetIndex(customSaveFileDialog.DefaultExt, filter, out index);

            customSaveFileDialog.folderView.FilterIndex = index;
        }

        private static void OnMultiselectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        { }
    }
}
