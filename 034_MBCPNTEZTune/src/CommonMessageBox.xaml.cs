/*
 * Code-behind for a WPF dialog modelled on the standard message box, with a header, a rich-text
 * body, a glyph icon and a chosen set of Ok, Yes, No and Cancel buttons. The dependency properties
 * and AddText configure the content. Property-changed callbacks switch button visibility and the
 * icon glyph. Each button handler records a bool DialogResult and the finer MessageBoxResult in
 * DisplayResult before closing. Constructing a box while another one exists closes the first box
 * found in the application's window list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace MB.CPNT.EZTune
{
    /// <summary>
    /// CommonMessageBox.xaml 的互動邏輯
    /// </summary>
    public partial class CommonMessageBox
    {
        /// <summary>
        /// 初始畫面
        /// </summary>
        public CommonMessageBox()
        {
            // Skipped in design mode, so the designer renders the window without running the
            // instance check against the application's window list.
            InitializeComponent();

            // In Design Mode, return immediately
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // CommonMessageBox Instance Check
            if (System.Windows.Application.Current.Windows.OfType<CommonMessageBox>().Count() > 1)
            {
                // When the count exceeds one, only the first box found in
                // Application.Current.Windows is closed; with three listed, two remain.
                CommonMessageBox waitClose = System.Windows.Application.Current.Windows.OfType<CommonMessageBox>().FirstOrDefault();
                if (waitClose != null)
                {
                    waitClose.Close();
                }
            }
        }

        /// <summary>
        /// The registered default is WARNING, used until a value is set.
        /// </summary>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Header.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty HeaderProperty =
            System.Windows.DependencyProperty.Register("Header", typeof(string), typeof(CommonMessageBox), new System.Windows.PropertyMetadata("WARNING"));


        /// <summary>
        /// Yes按鈕文字
        /// </summary>
        public string YesContent
        {
            get { return (string)GetValue(YesContentProperty); }
            set { SetValue(YesContentProperty, value); }
        }
        // Using a DependencyProperty as the backing store for YesContent.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty YesContentProperty =
            System.Windows.DependencyProperty.Register("YesContent", typeof(string), typeof(CommonMessageBox), new System.Windows.PropertyMetadata("Yes"));

        /// <summary>
        /// No按鈕文字
        /// </summary>
        public string NoContent
        {
            get { return (string)GetValue(NoContentProperty); }
            set { SetValue(NoContentProperty, value); }
        }
        // Using a DependencyProperty as the backing store for NoContent.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty NoContentProperty =
            System.Windows.DependencyProperty.Register("NoContent", typeof(string), typeof(CommonMessageBox), new System.Windows.PropertyMetadata("No"));


        /// <summary>
        /// Ok按鈕文字
        /// </summary>
        public string OkContent
        {
            get { return (string)GetValue(OkContentProperty); }
            set { SetValue(OkContentProperty, value); }
        }
        // Using a DependencyProperty as the backing store for Content.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty OkContentProperty =
            System.Windows.DependencyProperty.Register("OkContent", typeof(string), typeof(CommonMessageBox), new System.Windows.PropertyMetadata("Ok"));

        /// <summary>
        /// Cancle按鈕文字
        /// </summary>
        public string CancelContent
        {
            get { return (string)GetValue(CancelContentProperty); }
            set { SetValue(CancelContentProperty, value); }
        }
        // Using a DependencyProperty as the backing store for CancelContent.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty CancelContentProperty =
            System.Windows.DependencyProperty.Register("CancelContent", typeof(string), typeof(CommonMessageBox), new System.Windows.PropertyMetadata("Cancel"));

        /// <summary>
        /// 顯示那些按鈕
        /// </summary>
        public System.Windows.MessageBoxButton DisplayButton
        {
            // Changing this value runs OnDisplayButtonPropertyChanged, which updates button
            // visibility. WPF does not raise that callback for the registered default OK, so until
            // a different value is assigned, the initial visibility comes from the window's
            // markup.
            get { return (System.Windows.MessageBoxButton)GetValue(DisplayButtonProperty); }
            set { SetValue(DisplayButtonProperty, value); }
        }
        // Using a DependencyProperty as the backing store for DisplayButton.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty DisplayButtonProperty =
            System.Windows.DependencyProperty.Register("DisplayButton", typeof(System.Windows.MessageBoxButton), typeof(CommonMessageBox), new System.Windows.PropertyMetadata(System.Windows.MessageBoxButton.OK, OnDisplayButtonPropertyChanged));

        /// <summary>
        /// 顯示Icon
        /// </summary>
        public System.Windows.MessageBoxImage DisplayIcon
        {
            // Follows the same pattern as DisplayButton. The Asterisk default does not trigger the
            // callback, so the glyph only changes once another value is assigned; assigning
            // Asterisk afterwards from another value does trigger it.
            get { return (System.Windows.MessageBoxImage)GetValue(DisplayIconProperty); }
            set { SetValue(DisplayIconProperty, value); }
        }
        // Using a DependencyProperty as the backing store for DisplayIcon.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty DisplayIconProperty =
            System.Windows.DependencyProperty.Register("DisplayIcon", typeof(System.Windows.MessageBoxImage), typeof(CommonMessageBox), new System.Windows.PropertyMetadata(System.Windows.MessageBoxImage.Asterisk, OnDisplayIconPropertyChanged));



        /// <summary>
        /// Show Value
        /// </summary>
        public System.Windows.MessageBoxResult DisplayResult
        {
            // Holds the button the user pressed, and stays None if the window closes any other
            // way. It separates Yes from OK and No from Cancel, which DialogResult alone cannot.
            get { return (System.Windows.MessageBoxResult)GetValue(DisplayResultProperty); }
            set { SetValue(DisplayResultProperty, value); }
        }
        // Using a DependencyProperty as the backing store for DisplayResult.  This enables animation, styling, binding, etc...
        public static readonly System.Windows.DependencyProperty DisplayResultProperty =
            System.Windows.DependencyProperty.Register("DisplayResult", typeof(System.Windows.MessageBoxResult), typeof(CommonMessageBox), new System.Windows.PropertyMetadata(System.Windows.MessageBoxResult.None));



        /// <summary>
        /// Removes the document's first block, then appends each paragraph in list order. Each call
        /// removes whatever block is first at that moment, so a second call drops the first
        /// paragraph the previous call added. The list must not be null.
        /// </summary>
        public void AddText(List<Paragraph> contentTable)
        {
            //Remove the empty paragraph
            this.DescriptionRichTextBox.Document.Blocks.Remove(this.DescriptionRichTextBox.Document.Blocks.FirstBlock);

            foreach (Paragraph item in contentTable)
            {
                this.DescriptionRichTextBox.Document.Blocks.Add(item);
            }
        }



        /// <summary>
        /// 當DisplayButton屬性值改變時觸發
        /// </summary>
        /// <param name="newDisplayButton">改變後的值</param>
        private void HandleOnDisplayButtonPropertyChanged(System.Windows.MessageBoxButton newDisplayButton)
        {
            // Handles OKCancel, YesNoCancel and YesNo explicitly. OK and any other value fall to
            // the last case, which shows the Ok button alone.
            switch (newDisplayButton)
            {
                case System.Windows.MessageBoxButton.OKCancel:
                    this.OkButton.Visibility = System.Windows.Visibility.Visible;
                    this.YesButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.NoButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.CancelButton.Visibility = System.Windows.Visibility.Visible;
                    break;

                case System.Windows.MessageBoxButton.YesNoCancel:
                    this.OkButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.YesButton.Visibility = System.Windows.Visibility.Visible;
                    this.NoButton.Visibility = System.Windows.Visibility.Visible;
                    this.CancelButton.Visibility = System.Windows.Visibility.Visible;
                    break;

                case System.Windows.MessageBoxButton.YesNo:
                    this.OkButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.YesButton.Visibility = System.Windows.Visibility.Visible;
                    this.NoButton.Visibility = System.Windows.Visibility.Visible;
                    this.CancelButton.Visibility = System.Windows.Visibility.Collapsed;
                    break;

                case System.Windows.MessageBoxButton.OK:
                default:
                    this.OkButton.Visibility = System.Windows.Visibility.Visible;
                    this.YesButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.NoButton.Visibility = System.Windows.Visibility.Collapsed;
                    this.CancelButton.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 當DisplayIcon屬性改變時觸發
        /// </summary>
        /// <param name="newDisplayIcon">改變後的值</param>
        private void HandleOnDisplayIconPropertyChanged(System.Windows.MessageBoxImage newDisplayIcon)
        {
            // The MessageBoxImage aliases share values, so Information maps like Asterisk, Error
            // and Stop like Hand, and Warning like Exclamation. None matches no case and leaves
            // the current glyph unchanged.
            switch (newDisplayIcon)
            {
                case System.Windows.MessageBoxImage.Question:
                case System.Windows.MessageBoxImage.Asterisk:
                    this.SymbolTextBlock.Text = "\uE946";
                    break;
                case System.Windows.MessageBoxImage.Hand:
                    this.SymbolTextBlock.Text = "\uE783";
                    break;

                case System.Windows.MessageBoxImage.Exclamation:
                    this.SymbolTextBlock.Text = "\uE7BA";
                    break;
            }
        }

        /// <summary>
        /// 當Yes按鈕按下時觸發
        /// </summary>
        private void YesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // WPF lets DialogResult be set only on a window opened with ShowDialog and throws
            // otherwise. Yes and OK both yield true, so callers that need the exact button read
            // DisplayResult.
            this.DialogResult = true;
            this.DisplayResult = System.Windows.MessageBoxResult.Yes;
            this.Close();
        }

        /// <summary>
        /// 當No按鈕按下時觸發
        /// </summary>
        private void NoButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // No and Cancel both give false; DisplayResult tells them apart.
            this.DialogResult = false;
            this.DisplayResult = System.Windows.MessageBoxResult.No;
            this.Close();
        }

        /// <summary>
        /// 當Ok按鈕按下時觸發
        /// </summary>
        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Gives the same DialogResult as Yes; DisplayResult records OK.
            this.DialogResult = true;
            this.DisplayResult = System.Windows.MessageBoxResult.OK;
            this.Close();
        }

        /// <summary>
        /// 當Cancel按鈕按下時觸發
        /// </summary>
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Gives the same DialogResult as No; DisplayResult records Cancel.
            this.DialogResult = false;
            this.DisplayResult = System.Windows.MessageBoxResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Static callback registered with DisplayButtonProperty. It forwards the new value to the
        /// instance handler and ignores objects of other types. Exceptions from the visibility
        /// update are swallowed, so a failure leaves the buttons as they were.
        /// </summary>
        private static void OnDisplayButtonPropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            CommonMessageBox ele = null;
            System.Windows.MessageBoxButton newValue = System.Windows.MessageBoxButton.OK;

            try
            {
                ele = obj as CommonMessageBox;

                if (ele == null)
                {
                    return;
                }

                newValue = (System.Windows.MessageBoxButton)args.NewValue;
                ele.HandleOnDisplayButtonPropertyChanged(newValue);
            }
            catch (Exception expt)
            {

            }
        }

        /// <summary>
        /// Mirrors the button callback for the icon glyph, with the same type check and swallowed
        /// exceptions.
        /// </summary>
        private static void OnDisplayIconPropertyChanged(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            CommonMessageBox ele = null;
            System.Windows.MessageBoxImage newValue = System.Windows.MessageBoxImage.Asterisk;

            try
            {
                ele = obj as CommonMessageBox;

                if (ele == null)
                {
                    return;
                }

                newValue = (System.Windows.MessageBoxImage)args.NewValue;
                ele.HandleOnDisplayIconPropertyChanged(newValue);
            }
            catch (Exception expt)
            {

            }
        }

    }
}
