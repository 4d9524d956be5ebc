/*
 * Shows a modal, skinned message box and returns which button closed it. Every public Show
 * overload fills in defaults and forwards to the five-argument Show. That overload builds a new
 * window and gives it a MessageBoxViewModel that holds the window itself and the caller's text and
 * options. It then blocks in ShowDialog and finally reads the window's Result. The constructor
 * applies the skin theme before the window is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Resources;
using WinInterop = System.Windows.Interop;

namespace Norrano.UserControls
{
    public partial class CustomMessageBox : CustomChromeWindowNormal
    {
        /// <summary>
        /// Each thread has its own copy of this field. Show stores the box it creates here and
        /// reads Result back from the same slot after ShowDialog returns.
        /// </summary>
        [ThreadStatic]
        private static CustomMessageBox ___MessageBox;

        public CustomMessageBox()
        {
            this.InitializeComponent();
            // Result starts as No, so a window that closes without anything setting Result reports
            // No.
            this.Result = CustomMessageBoxResult.No;

            //Color skin
            string skinResourceName = string.Empty;
            GuiSkinColor skinColor = GuiSkinColor.Blue;

            GuiSkinInfo skinInfo = new GuiSkinInfo();
            // GetColor takes an out parameter, so it always replaces the Blue initializer. The
            // color it returns then selects the theme file name.
            skinInfo.GetColor(out skinColor);
            skinInfo.GetFileName(skinColor, out skinResourceName);

            try
            {
                // Both the local resources and the merged dictionaries are cleared, so only the
                // skin dictionary loaded next styles the grid. If loading throws, the empty catch
                // leaves them cleared and the constructor still finishes.
                this._grdWindowForm.Resources.Clear();

                this._grdWindowForm.Resources.MergedDictionaries.Clear();
                // The pack path is relative to the Themes folder of the Norrano.UserControls
                // assembly, so a skin file name N resolves to
                // /Norrano.UserControls;component/Themes/N.
                ResourceDictionary dictResource = Application.LoadComponent(new Uri(@"/Norrano.UserControls;component/Themes/" + skinResourceName, UriKind.RelativeOrAbsolute)) as ResourceDictionary;
                this._grdWindowForm.Resources.MergedDictionaries.Add(dictResource);

                //Inherit foreground color from this control
                this.Foreground = this.txtMessage.Foreground;
            }
            catch (System.Exception)
            {
            }
        }

        public CustomMessageBoxResult Result
        {
            get;
            set;
        }

        /// <summary>
        /// Missing arguments become an empty title or details, the OK button and the Default image.
        /// For example, Show("Done") becomes Show("", "Done", "", OK, Default).
        /// </summary>
        public static CustomMessageBoxResult Show(string message)
        {
           return Show(string.Empty, message, string.Empty, CustomMessageBoxButton.OK, CustomMessageBoxImage.Default);
        }

        public static CustomMessageBoxResult Show(string title, string message)
        {
            return Show(title, message, string.Empty, CustomMessageBoxButton.OK, CustomMessageBoxImage.Default);
        }

        public static CustomMessageBoxResult Show(string title, string message, string details)
        {
            return Show(title, message, details, CustomMessageBoxButton.OK, CustomMessageBoxImage.Default);
        }

        public static CustomMessageBoxResult Show(string title, string message, CustomMessageBoxButton buttonOption)
        {
            return Show(title, message, string.Empty, buttonOption, CustomMessageBoxImage.Default);
        }

        public static CustomMessageBoxResult Show(string title, string message, string details, CustomMessageBoxButton buttonOption)
        {
            return Show(title, message, details, buttonOption, CustomMessageBoxImage.Default);
        }

        public static CustomMessageBoxResult Show(string title, string message, CustomMessageBoxImage image)
        {
            return Show(title, message, string.Empty, CustomMessageBoxButton.OK, image);
        }

        public static CustomMessageBoxResult Show(string title, string message, string details, CustomMessageBoxImage image)
        {
            return Show(title, message, details, CustomMessageBoxButton.OK, image);
        }

        public static CustomMessageBoxResult Show(string title, string message, CustomMessageBoxButton buttonOption, CustomMessageBoxImage image)
        {
            return Show(title, message, string.Empty, buttonOption, image);
        }

        public static CustomMessageBoxResult Show(string title, string message, string details, CustomMessageBoxButton buttonOption, CustomMessageBoxImage image)
        {
            CustomMessageBox.___MessageBox = new CustomMessageBox();
            // The view model gets the window instance along with the text and options. As
            // DataContext it feeds the XAML bindings.
            MessageBoxViewModel viewModel = new MessageBoxViewModel(CustomMessageBox.___MessageBox, title, message, details, buttonOption, image);

            CustomMessageBox.___MessageBox.DataContext = viewModel;
            // ShowDialog blocks until the window closes, so the Result read next is the final
            // value.
            CustomMessageBox.___MessageBox.ShowDialog();

            return CustomMessageBox.___MessageBox.Result;
        }

        /// <summary>
        /// Runs once the native window handle exists and passes the window to IconHelper.RemoveIcon
        /// at that point.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }
    }
}
