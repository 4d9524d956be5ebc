/*
 * A WPF menu bar that lets the user pick an overclock mode with two toggle buttons and reports
 * each change as a bubbling SelectionChanged routed event. A click parses the button's Tag into a
 * mode and writes it to Level. The Level change callback then re-syncs both buttons, enables the
 * bar and raises the event, so code that sets Level directly gets the same result as a click.
 * LevelFlags decides which button is shown. The bar starts disabled and is enabled only by a Level
 * change to one of four accepted modes.
 */
using Norrano.VeldeNo.Common.Overclock;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace MB.CPNT.EZTune.Overclock
{
    /// <summary>
    /// OverclockMenuBar.xaml 的互動邏輯
    /// </summary>
    public partial class OverclockMenuBar : UserControl
    {
        #region Declare Routed Event
        /// <summary>
        /// Bubbles up the element tree, and its arguments are
        /// OverclockSelectionChangedRoutedEventArgs, so listeners read NewSelection after casting.
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OverclockMenuBar));
        #endregion

        #region Implement/Override/Use of Interface/Parent Class Methods/Members
        /// <summary>
        /// 建構式
        /// </summary>
        public OverclockMenuBar()
        {
            InitializeComponent();

            // Stays disabled until Level changes to an accepted mode. Because Level already
            // defaults to Quiet, setting it to Quiet again does not run the change callback and
            // does not enable the bar.
            this.IsEnabled = false;

            // In the designer the constructor stops here, so the Loaded and Unloaded handlers are
            // attached only at run time.
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            Loaded += OverclockMenuBar_Loaded;
            Unloaded += OverclockMenuBar_Unloaded;
        }
        #endregion


        #region Declare Public events, Propertys, methods
        /// <summary>
        /// Event 供外部 Class 或 Control 監聽,以瞭解當前選項變更
        /// </summary>
        public event RoutedEventHandler SelectionChanged
        {
            // Forwards to the routed event, so subscribers are stored by the element's handler
            // store rather than by a CLR delegate field.
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        /// <summary>
        /// OC 模式屬性
        /// </summary>
        public OverclockOperateModes Level
        {
            get { return (OverclockOperateModes)GetValue(LevelProperty); }
            // Setting a value different from the current one runs OnLevelPropertyChanged, which
            // updates the buttons and raises SelectionChanged.
            set { SetValue(LevelProperty, value); }
        }

        /// <summary>
        /// OC 先前態樣模式屬性
        /// </summary>
        public OverclockOperateModes OriginalLevel
        {
            get { return (OverclockOperateModes)GetValue(OriginalLevelProperty); }
            // Stores the value only. This property has no change callback, and no code shown here
            // reads it.
            set { SetValue(OriginalLevelProperty, value); }
        }

        /// <summary>
        /// OC 模式設定是否有對應顯示屬性
        /// </summary>
        public OverclockOperateModes LevelFlags
        {
            get { return (OverclockOperateModes)GetValue(LevelFlagsProperty); }
            // Changes run OnLevelFlagsPropertyChanged, which shows or hides the two buttons by
            // flag.
            set { SetValue(LevelFlagsProperty, value); }
        }

        public string Model
        {
            get { return (string)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public string OCToggleButtonContent
        {
            get { return (string)GetValue(OCToggleButtonContentProperty); }
            set { SetValue(OCToggleButtonContentProperty, value); }
        }

        public string CustomizeToggleButtonContent
        {
            get { return (string)GetValue(CustomizeToggleButtonContentProperty); }
            set { SetValue(CustomizeToggleButtonContentProperty, value); }
        }
        #endregion

        #region Declare Internal events, Propertys, methods
        /// <summary>
        /// Raises SelectionChanged synchronously from this element. Because it is reached through
        /// the Level change callback, any exception thrown by a listener is swallowed there.
        /// </summary>
        internal void OnLevelChanged(OverclockOperateModes newValue)
        {
            var newEventArgs = new OverclockSelectionChangedRoutedEventArgs(OverclockMenuBar.SelectionChangedEvent, newValue);

            RaiseEvent(newEventArgs);
        }
        #endregion

        #region Declare Private events, Propertys, methods
        /// <summary>
        /// 執行主要 Level Property 變更動作
        /// </summary>
        private bool HandleOnLevelPropertyChanged(OverclockOperateModes newArgs)
        {
            // The method returns true on every path, so callers cannot use the return value to
            // tell accepted modes from rejected ones.
            bool isHandled = true;

            //讓本介面和 Bar 有相同共存的 Enum
            if ((newArgs == OverclockOperateModes.Quiet) ||
                (newArgs == OverclockOperateModes.Manual) ||
                (newArgs == OverclockOperateModes.FINetwork) ||
                (newArgs == OverclockOperateModes.XTU))
            {
                // Only Quiet, Manual, FINetwork and XTU are accepted. Any other value disables the
                // bar and raises no event.
                if (!IsEnabled) IsEnabled = true;

                // The two buttons act as a pair. XTU checks only the OC button, Quiet checks only
                // the Customize button, and Manual or FINetwork leave both unchecked.
                OCModeToggleButton.IsChecked = (newArgs == OverclockOperateModes.XTU) ? true : false;
                CustomModeToggleButton.IsChecked = (newArgs == OverclockOperateModes.Quiet) ? true : false;

                OnLevelChanged(newArgs);
            }
            else
            {
                // The buttons' checked state is left as it was.
                IsEnabled = false;

                return isHandled;
            }

            return isHandled;
        }

        /// <summary>
        /// 執行主要 LevelFlags Property 變更動作
        /// </summary>
        private bool HandleOnLevelFlagsPropertyChanged(OverclockOperateModes newArgs)
        {
            bool isHandled = true;

            // None disables the whole bar and leaves button visibility as it was. Other values do
            // not re-enable the bar, because only a Level change does that.
            if (newArgs == OverclockOperateModes.None)
            {
                IsEnabled = false;
                return isHandled;
            }

            // Each button is shown only when its own flag is set. For example, the default Quiet |
            // XTU shows both buttons, while XTU alone collapses the Customize button.
            OCModeToggleButton.Visibility = newArgs.HasFlag(OverclockOperateModes.XTU) ? Visibility.Visible : Visibility.Collapsed;
            CustomModeToggleButton.Visibility = newArgs.HasFlag(OverclockOperateModes.Quiet) ? Visibility.Visible : Visibility.Collapsed;

            return isHandled;
        }
        #endregion

        #region Declare Event handler, callback function

        /// <summary>
        /// Event handler call-back: OverclockMenuBar load event
        /// </summary>
        /// <param name="sender">識別 Event 來源</param>
        /// <param name="e">Event 可能帶的參數</param>
        private void OverclockMenuBar_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Event handler call-back: OverclockMenuBar unload event
        /// </summary>
        /// <param name="sender">識別 Event 來源</param>
        /// <param name="e">Event 可能帶的參數</param>
        private void OverclockMenuBar_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Event handler: selecition changed.
        /// </summary>
        /// <param name="sender">識別 Event 來源</param>
        /// <param name="e">Event 可能帶的參數</param>
        private void ModeSelectionToggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = null;

            var selection = OverclockOperateModes.None;

            string tagString = string.Empty;

            int tagValue = 0;

            // Clicks are ignored unless the bar itself is Visible. A hidden or collapsed parent
            // does not change this property.
            if (Visibility != Visibility.Visible) return;

            toggleButton = sender as ToggleButton;

            if (toggleButton == null) return;

            // The click has already toggled the button. A false value means a checked button was
            // clicked again, so it is re-checked and nothing else happens. A button can therefore
            // be turned off only by selecting the other mode.
            if (toggleButton.IsChecked == false)
            {
                toggleButton.IsChecked = true;

                return;
            }

            try
            {
                // A Tag that is not a string throws on this cast. The empty catch swallows it, and
                // Level stays unchanged.
                tagString = (string)toggleButton.Tag;

                // The Tag must be an integer string holding the enum's numeric value. A value such
                // as "abc" fails TryParse, and nothing changes.
                if (!string.IsNullOrEmpty(tagString) && !string.IsNullOrWhiteSpace(tagString) && (int.TryParse(tagString, out tagValue)))
                {
                    selection = (OverclockOperateModes)tagValue;

                    // Any parsed number is written, even one outside the four accepted modes. In
                    // that case the Level callback disables the bar instead of raising the event.
                    Level = selection;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region Declare Routed Event handler, callback function
        /// <summary>
        /// DP changed handler function: main Level changed
        /// </summary>
        /// <param name="obj">相關聯 object</param>
        /// <param name="args">DP changed handler function 參數</param>
        private static void OnLevelPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockMenuBar theMenuBar = null;

            OverclockOperateModes newArgs = OverclockOperateModes.None;

            theMenuBar = obj as OverclockMenuBar;

            if (theMenuBar == null) return;

            // Swallows any exception from the cast, the handler or SelectionChanged listeners, so
            // a failing listener does not surface to the code that set Level.
            try
            {
                newArgs = (OverclockOperateModes)args.NewValue;

                theMenuBar.HandleOnLevelPropertyChanged(newArgs);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// DP changed handler function: LevelFlags changed
        /// </summary>
        /// <param name="obj">相關聯 object</param>
        /// <param name="args">DP changed handler function 參數</param>
        private static void OnLevelFlagsPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            OverclockMenuBar theMenuBar = null;

            OverclockOperateModes newArgs = OverclockOperateModes.None;

            theMenuBar = obj as OverclockMenuBar;

            if (theMenuBar == null) return;

            try
            {
                newArgs = (OverclockOperateModes)args.NewValue;

                // Exceptions raised here are swallowed the same way as in the Level callback.
                theMenuBar.HandleOnLevelFlagsPropertyChanged(newArgs);
            }
            catch (Exception)
            {

            }
        }
        #endregion

        /// <summary>
        /// 指示原始模式/輕鬆 OC 模式和推薦/自訂 OC 模式切換
        /// </summary>
        public static readonly DependencyProperty LevelProperty =
            DependencyProperty.Register("Level", typeof(OverclockOperateModes), typeof(OverclockMenuBar), new PropertyMetadata(OverclockOperateModes.Quiet, new PropertyChangedCallback(OnLevelPropertyChanged)));

        /// <summary>
        /// 指示原始模式/輕鬆 OC 模式和推薦/自訂 OC 模式切換
        /// </summary>
        public static readonly DependencyProperty OriginalLevelProperty =
            DependencyProperty.Register("OriginalLevel", typeof(OverclockOperateModes), typeof(OverclockMenuBar), new PropertyMetadata(OverclockOperateModes.Quiet));

        /// <summary>
        /// 指示原始模式模式設定是否有對應顯示
        /// </summary>
        public static readonly DependencyProperty LevelFlagsProperty =
            DependencyProperty.Register("LevelFlags", typeof(OverclockOperateModes), typeof(OverclockMenuBar), new PropertyMetadata(OverclockOperateModes.Quiet | OverclockOperateModes.XTU, new PropertyChangedCallback(OnLevelFlagsPropertyChanged)));

        /// <summary>
        /// 機種名稱顯示屬性
        /// </summary>
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(string), typeof(OverclockMenuBar), new PropertyMetadata("N/A"));

        /// <summary>
        /// XTU ToggleButton 內容
        /// </summary>
        public static readonly DependencyProperty OCToggleButtonContentProperty =
            DependencyProperty.Register("OCToggleButtonContent", typeof(string), typeof(OverclockMenuBar), new PropertyMetadata("OC"));

        /// <summary>
        /// Customize ToggleButton 內容
        /// </summary>
        public static readonly DependencyProperty CustomizeToggleButtonContentProperty =
            DependencyProperty.Register("CustomizeToggleButtonContent", typeof(string), typeof(OverclockMenuBar), new PropertyMetadata("Customize"));
    }

    /// <summary>
    /// Define selection changed event argument
    /// </summary>
    public class OverclockSelectionChangedRoutedEventArgs : RoutedEventArgs
    {
        public OverclockSelectionChangedRoutedEventArgs(RoutedEvent routedEvent, OverclockOperateModes newDiskDriveSelection)
            : base(routedEvent)
        {
            // Stores the given mode, which listeners read as NewSelection.
            NewSelection = newDiskDriveSelection;
        }

        public OverclockOperateModes NewSelection { get; set; }
    }
}
