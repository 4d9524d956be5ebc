/*
 * Displays the processor name, a memory summary, live clock and voltage readings, and two warning
 * paragraphs, all held as dependency properties on the control. Only the two summary properties
 * have change callbacks, and these push text into CPUValueTextBlock and MemoryValueTextBlock. The
 * frequency, voltage, title and warning properties have no callbacks and just store values for
 * whatever reads them. A host sets CPUSummary and DDRSummary to change the summary lines and sets
 * the numeric properties as readings arrive. A null or failing summary makes its text block show
 * "N/A" instead of throwing.
 */
namespace MB.CPNT.EZTune.Overclock
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;

    using Norrano.EnvironmentControl.Common.Mainboard;

    /// <summary>
    /// Interaction logic for OverclockStatusPanel.xaml
    /// </summary>
    public partial class OverclockStatusPanel : UserControl
    {
        #region - Dependency Property -
        /// <summary>
        /// The default ProcessorSummary is built once, when the property is registered, and every
        /// panel that has not set its own value shares it. WPF does not call OnCPUSummaryChanged
        /// for a default value, so this code does not fill CPUValueTextBlock until a value is set
        /// for the first time.
        /// </summary>
        public static readonly DependencyProperty CPUSummaryProperty = DependencyProperty.Register("CPUSummary",
            typeof(ProcessorSummary),
            typeof(OverclockStatusPanel),
            new PropertyMetadata(new ProcessorSummary(), new PropertyChangedCallback(OnCPUSummaryChanged)));

        /// <summary>
        /// Same pattern as CPUSummary: a shared default MemorySummary, with OnDDRSummaryChanged run
        /// only on later changes.
        /// </summary>
        public static readonly DependencyProperty DDRSummaryProperty = DependencyProperty.Register("DDRSummary",
            typeof(MemorySummary),
            typeof(OverclockStatusPanel),
            new PropertyMetadata(new MemorySummary(), new PropertyChangedCallback(OnDDRSummaryChanged)));

        /// <summary>
        /// Reading properties with no change callback. Setting one only stores the value, and each
        /// stays 0.0 until a reading is written.
        /// </summary>
        public static readonly DependencyProperty CPUFrequencyProperty = DependencyProperty.Register("CPUFrequency",
            typeof(double),
            typeof(OverclockStatusPanel),
            new PropertyMetadata(0.0));

        public static readonly DependencyProperty CPUVoltageProperty = DependencyProperty.Register("CPUVoltage",
            typeof(double),
            typeof(OverclockStatusPanel),
            new PropertyMetadata(0.0));

        public static readonly DependencyProperty DDRFrequencyProperty = DependencyProperty.Register("DDRFrequency",
            typeof(double),
            typeof(OverclockStatusPanel),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Caption texts with fixed English defaults. Like the readings, they have no callbacks.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header",
            typeof(string),
            typeof(OverclockStatusPanel),
            new PropertyMetadata("STATUS"));

        public static readonly DependencyProperty CPUTitleProperty = DependencyProperty.Register("CPUTitle",
            typeof(string),
            typeof(OverclockStatusPanel),
            new PropertyMetadata("CPU"));

        public static readonly DependencyProperty CPUClockTitleProperty = DependencyProperty.Register("CPUClockTitle",
            typeof(string),
            typeof(OverclockStatusPanel),
            new PropertyMetadata("CPU CORE CLOCK"));

        public static readonly DependencyProperty CPUVoltageTitleProperty = DependencyProperty.Register("CPUVoltageTitle",
            typeof(string),
            typeof(OverclockStatusPanel),
            new PropertyMetadata("CPU CORE VOLTAGE"));

        public static readonly DependencyProperty MemoryTitleProperty = DependencyProperty.Register("MemoryTitle",
            typeof(string),
            typeof(OverclockStatusPanel),
            new PropertyMetadata("MEMORY"));

        /// <summary>
        /// The general warning starts Visible and the undervolt-protection warning starts
        /// Collapsed. Nothing in this class changes them, so they stay that way unless they are set
        /// from outside.
        /// </summary>
        public static readonly DependencyProperty WarningParagraphTextVisibilityProperty = DependencyProperty.Register("WarningParagraphTextVisibility",
            typeof(Visibility),
            typeof(OverclockStatusPanel),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// The default warning wording lives in the metadata, so a host that sets
        /// WarningParagraphText replaces the whole sentence.
        /// </summary>
        public static readonly DependencyProperty WarningParagraphTextProperty = DependencyProperty.Register("WarningParagraphText",
            typeof(string),
            typeof(OverclockStatusPanel),
            new PropertyMetadata("Altering clock frequency and/Or voltage may cause damage to the system, please make sure you have saved all important data before operating."));

        public static readonly DependencyProperty WarningUndervoltProtectionParagraphTextVisibilityProperty = DependencyProperty.Register("WarningUndervoltProtectionParagraphTextVisibility",
            typeof(Visibility),
            typeof(OverclockStatusPanel),
            new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty WarningUndervoltProtectionParagraphTextProperty = DependencyProperty.Register("WarningUndervoltProtectionParagraphText",
            typeof(string),
            typeof(OverclockStatusPanel),
            new PropertyMetadata("Undervolt Protection is enabled and will prevent voltage from being set below the boot-time voltage."));
        #endregion

        #region - Constructor -
        public OverclockStatusPanel()
        {
            this.InitializeComponent();

            // In the designer the constructor returns early, leaving Loaded and Unloaded without
            // handlers.
            if (DesignerProperties.GetIsInDesignMode(this) == true)
            {
                return;
            }

            this.Loaded += OverclockStatusPanel_Loaded;
            this.Unloaded += OverclockStatusPanel_Unloaded;
        }
        #endregion

        #region - Public Property -
        /// <summary>
        /// Setting a different summary runs OnCPUSummaryChanged. Assigning a value that WPF finds
        /// equal to the current one raises no callback, so the text block is not rewritten.
        /// </summary>
        public ProcessorSummary CPUSummary
        {
            get
            {
                return ((ProcessorSummary)base.GetValue(OverclockStatusPanel.CPUSummaryProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.CPUSummaryProperty, value);
            }
        }

        public MemorySummary DDRSummary
        {
            get
            {
                return ((MemorySummary)base.GetValue(OverclockStatusPanel.DDRSummaryProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.DDRSummaryProperty, value);
            }
        }

        /// <summary>
        /// RefreshHardwareMonitor in the preview panel writes only positive readings, so 0.0 here
        /// means that no reading has yet been set from there.
        /// </summary>
        public double CPUFrequency
        {
            get
            {
                return ((double)base.GetValue(OverclockStatusPanel.CPUFrequencyProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.CPUFrequencyProperty, value);
            }
        }

        public double CPUVoltage
        {
            get
            {
                return ((double)base.GetValue(OverclockStatusPanel.CPUVoltageProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.CPUVoltageProperty, value);
            }
        }

        public double DDRFrequency
        {
            get
            {
                return ((double)base.GetValue(OverclockStatusPanel.DDRFrequencyProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.DDRFrequencyProperty, value);
            }
        }

        public string Header
        {
            get
            {
                return ((string)base.GetValue(OverclockStatusPanel.HeaderProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.HeaderProperty, value);
            }
        }

        public string CPUTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockStatusPanel.CPUTitleProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.CPUTitleProperty, value);
            }
        }

        public string CPUClockTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockStatusPanel.CPUClockTitleProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.CPUClockTitleProperty, value);
            }
        }

        public string CPUVoltageTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockStatusPanel.CPUVoltageTitleProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.CPUVoltageTitleProperty, value);
            }
        }

        public string MemoryTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockStatusPanel.MemoryTitleProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.MemoryTitleProperty, value);
            }
        }

        public Visibility WarningParagraphTextVisibility
        {
            get
            {
                return ((Visibility)base.GetValue(OverclockStatusPanel.WarningParagraphTextVisibilityProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.WarningParagraphTextVisibilityProperty, value);
            }
        }

        public string WarningParagraphText
        {
            get
            {
                return ((string)base.GetValue(OverclockStatusPanel.WarningParagraphTextProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.WarningParagraphTextProperty, value);
            }
        }

        public Visibility WarningUndervoltProtectionParagraphTextVisibility
        {
            get
            {
                return ((Visibility)base.GetValue(OverclockStatusPanel.WarningUndervoltProtectionParagraphTextVisibilityProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.WarningUndervoltProtectionParagraphTextVisibilityProperty, value);
            }
        }

        public string WarningUndervoltProtectionParagraphText
        {
            get
            {
                return ((string)base.GetValue(OverclockStatusPanel.WarningUndervoltProtectionParagraphTextProperty));
            }
            set
            {
                base.SetValue(OverclockStatusPanel.WarningUndervoltProtectionParagraphTextProperty, value);
            }
        }
        #endregion

        #region - Private Function -
        /// <summary>
        /// Static callback registered in CPUSummary's metadata. It casts the owner back to the
        /// panel and passes the new value on. A value that is not a ProcessorSummary becomes null
        /// through the as-cast, and the handler then shows it as N/A.
        /// </summary>
        private static void OnCPUSummaryChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockStatusPanel overclockStatusPanel = null;
            ProcessorSummary processorSummary = null;

            overclockStatusPanel = (obj as OverclockStatusPanel);

            if (overclockStatusPanel == null)
            {
                return;
            }

            processorSummary = (args.NewValue as ProcessorSummary);

            overclockStatusPanel.HandleOnCPUSummaryChanged(processorSummary);
        }

        /// <summary>
        /// Memory counterpart of OnCPUSummaryChanged, with the same cast and the same null handling
        /// for MemorySummary.
        /// </summary>
        private static void OnDDRSummaryChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            OverclockStatusPanel overclockStatusPanel = null;
            MemorySummary memorySummary = null;

            overclockStatusPanel = (obj as OverclockStatusPanel);

            if (overclockStatusPanel == null)
            {
                return;
            }

            memorySummary = (args.NewValue as MemorySummary);

            overclockStatusPanel.HandleOnDDRSummaryChanged(memorySummary);
        }

        /// <summary>
        /// Writes the processor name into CPUValueTextBlock and returns true. If newArgs is null,
        /// reading Name throws, the catch writes N/A and the method returns false. For example,
        /// setting CPUSummary to null shows N/A.
        /// </summary>
        private bool HandleOnCPUSummaryChanged(ProcessorSummary newArgs)
        {
            bool result = true;

            try
            {
                this.CPUValueTextBlock.Text = newArgs.Name;
            }
            catch (Exception)
            {
                this.CPUValueTextBlock.Text = "N/A";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Shows newArgs.ToString() in MemoryValueTextBlock, so the memory line is whatever
        /// MemorySummary produces as its text. Any exception, whether from a null summary or thrown
        /// inside ToString, replaces the text with N/A and gives false.
        /// </summary>
        private bool HandleOnDDRSummaryChanged(MemorySummary newArgs)
        {
            bool result = true;

            try
            {
                this.MemoryValueTextBlock.Text = newArgs.ToString();
            }
            catch (Exception)
            {
                this.MemoryValueTextBlock.Text = "N/A";
                result = false;
            }

            return result;
        }
        #endregion

        #region - Event -
        /// <summary>
        /// Lifecycle handlers, attached by the constructor only at run time.
        /// </summary>
        private void OverclockStatusPanel_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void OverclockStatusPanel_Unloaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
