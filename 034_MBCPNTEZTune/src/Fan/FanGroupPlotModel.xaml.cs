/*
 * A WPF user control that puts three fan-curve editors behind three mode radio buttons: a slope
 * (line) plot, a stair-step plot and a fixed-speed plot. It exposes the selected mode, the offered
 * modes and shared temperature settings as dependency properties, and their change callbacks
 * forward the values to the child plots. Callers load curves with Setup, read them back with Get
 * and compare them with the baseline through IsChanged; Setup(bool) then makes the current Mode
 * the new baseline. An edit in the visible slope or stair plot is copied into the other curve plot
 * and reported by a bubbling Changed event, and picking a radio button raises ModeChanged. For
 * fixed mode, the curve handed to Setup is kept in a private buffer so that Get can rebuild a full
 * curve around the chosen speed.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Automation.Peers;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SolroDor.Fan;
using Norrano.Globalization;
using Norrano.Globalization.Temperature;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    ///FanGroupPlotModel.xaml 的互動邏輯
    /// </summary>
    public partial class FanGroupPlotModel : System.Windows.Controls.UserControl
    {
        #region FanConfigChangedRoutedEvent

        /// <summary>
        /// Bubbles up from this control through OnChanged each time a visible child plot reports an
        /// edit. The arguments carry the mode whose curve was edited and whether that plot now
        /// differs from its baseline.
        /// </summary>
        public static readonly RoutedEvent ChangedEvent = EventManager.RegisterRoutedEvent(
            "Changed", RoutingStrategy.Bubble, typeof(FanConfigChangedRoutedEventHandler), typeof(FanGroupPlotModel));

        /// <summary>
        /// CLR wrapper over the routed event, so handlers can be attached with += in code or as an
        /// attribute in markup.
        /// </summary>
        public event FanConfigChangedRoutedEventHandler Changed
        {
            add { AddHandler(ChangedEvent, value); }
            remove { RemoveHandler(ChangedEvent, value); }
        }

        #endregion

        #region FanConfigModeChangedRoutedEvent

        /// <summary>
        /// Raised by OnModeChanged when a radio button selects a mode while this control is
        /// Visible. The "previous" value it carries is OriginalMode, not whichever mode was
        /// selected just before the click.
        /// </summary>
        public static readonly RoutedEvent ModeChangedEvent = EventManager.RegisterRoutedEvent(
            "ModeChanged", RoutingStrategy.Bubble, typeof(FanConfigModeChangedRoutedEventHandler), typeof(FanGroupPlotModel));

        public event FanConfigModeChangedRoutedEventHandler ModeChanged
        {
            add { AddHandler(ModeChangedEvent, value); }
            remove { RemoveHandler(ModeChangedEvent, value); }
        }

        #endregion
        #region Mode
        /// <summary>
        /// Selected mode, defaulting to SmartFanMode. A change runs OnModePropertyChanged, which
        /// checks the matching radio button and shows the matching curve plot. WPF does not run the
        /// callback for the default value, which is why the Loaded handler applies the mode once
        /// more.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode",
                                        typeof(FanConfigMode),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(FanConfigMode.SmartFanMode, new PropertyChangedCallback(OnModePropertyChanged)));
        public FanConfigMode Mode
        {
            get
            {
                return (FanConfigMode)GetValue(FanGroupPlotModel.ModeProperty);
            }
            set
            {
                SetValue(FanGroupPlotModel.ModeProperty, value);
            }
        }
        #endregion
        #region OriginalMode
        /// <summary>
        /// Baseline mode that IsModeSelectionChanged compares Mode against. It has no callback, and
        /// within this class only Setup(bool) assigns it.
        /// </summary>
        public static readonly DependencyProperty OriginalModeProperty =
            DependencyProperty.Register("OriginalMode",
                                        typeof(FanConfigMode),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(FanConfigMode.SmartFanMode));

        public FanConfigMode OriginalMode
        {
            get
            {
                return (FanConfigMode)GetValue(FanGroupPlotModel.OriginalModeProperty);
            }
            set
            {
                SetValue(FanGroupPlotModel.OriginalModeProperty, value);
            }
        }
        #endregion
        #region Options
        /// <summary>
        /// Flag set naming the modes offered to the user; its callback shows or hides the radio
        /// buttons. The default of Slope | StairStep leaves FixedSpeed out, so the fixed-speed plot
        /// is skipped by Setup(bool), by Get and by temperature-unit forwarding until that flag is
        /// added.
        /// </summary>
        public static readonly DependencyProperty OptionsProperty =
            DependencyProperty.Register("Options",
                                        typeof(FanChartOptions),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(FanChartOptions.Slope | FanChartOptions.StairStep, new PropertyChangedCallback(OnOptionsPropertyChanged)));
        
        public FanChartOptions Options
        {
            get
            {
                return (FanChartOptions)GetValue(FanGroupPlotModel.OptionsProperty);
            }
            set
            {
                SetValue(FanGroupPlotModel.OptionsProperty, value);
            }
        }
        #endregion

        #region AutoFanStopStatus
        /// <summary>
        /// Its callback copies the value into the line and stair plots. The fixed-speed plot is not
        /// given it.
        /// </summary>
        public static readonly DependencyProperty AutoFanStopStatusProperty =
            DependencyProperty.Register("AutoFanStopStatus",
                                        typeof(bool),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(false, new PropertyChangedCallback(OnAutoFanStopStatusChanged)));


        public bool AutoFanStopStatus
        {
            get
            {
                return (bool)GetValue(FanGroupPlotModel.AutoFanStopStatusProperty);
            }
            set
            {
                SetValue(FanGroupPlotModel.AutoFanStopStatusProperty, value);
            }
        }
        #endregion

        #region AutoFanStopOriginalStatus
        /// <summary>
        /// Stored value with no callback, so setting it does not reach any child plot.
        /// </summary>
        public static readonly DependencyProperty AutoFanStopOriginalStatusProperty =
            DependencyProperty.Register("AutoFanStopOriginalStatus",
                                        typeof(bool),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(false));

        public bool AutoFanStopOriginalStatus
        {
            get
            {
                return (bool)GetValue(FanGroupPlotModel.AutoFanStopOriginalStatusProperty);
            }
            set
            {
                SetValue(FanGroupPlotModel.AutoFanStopOriginalStatusProperty, value);
            }
        }
        #endregion


        #region FanSpeed
        /// <summary>
        /// Stored value with no callback; nothing here forwards it to the child plots.
        /// </summary>
        public static readonly DependencyProperty FanSpeedProperty =
            DependencyProperty.Register("FanSpeed",
                                        typeof(int),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(0));


        public int FanSpeed
        {
            get
            {
                return (int)GetValue(FanGroupPlotModel.FanSpeedProperty);
            }
            set
            {
                // The equality check only applies when code sets the property. Bindings and styles
                // call SetValue directly, and the dependency property system already ignores an
                // equal value.
                if ((int)GetValue(FanGroupPlotModel.FanSpeedProperty) != value)
                {
                    SetValue(FanGroupPlotModel.FanSpeedProperty, value);
                }
            }
        }
        #endregion

        #region TemperatureUnit
        /// <summary>
        /// Defaults to Celsius. Its callback hands the unit to each child plot whose option flag is
        /// set in Options at the time of the change.
        /// </summary>
        public static readonly DependencyProperty TemperatureUnitProperty =
            DependencyProperty.Register("TemperatureUnit",
                                        typeof(TemperatureUnits),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(TemperatureUnits.Celsius, new PropertyChangedCallback(OnTemperatureUnitChanged)));
        public TemperatureUnits TemperatureUnit
        {
            get
            {
                return (TemperatureUnits)GetValue(FanGroupPlotModel.TemperatureUnitProperty);
            }
            set
            {
                if ((TemperatureUnits)GetValue(FanGroupPlotModel.TemperatureUnitProperty) != value)
                {
                    SetValue(FanGroupPlotModel.TemperatureUnitProperty, value);
                }
            }
        }
        #endregion

        #region TemperatureValue
        /// <summary>
        /// Current temperature reading. Its callback copies it into the line and stair plots, and
        /// Setup reads those child copies to decide whether to nudge them.
        /// </summary>
        public static readonly DependencyProperty TemperatureValueProperty =
            DependencyProperty.Register("TemperatureValue",
                                        typeof(double),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(0.0, new PropertyChangedCallback(OnTemperatureValueChanged)));


        public double TemperatureValue
        {
            get
            {
                return (double)GetValue(FanGroupPlotModel.TemperatureValueProperty);
            }
            set
            {
                if ((double)GetValue(FanGroupPlotModel.TemperatureValueProperty) != value)
                {
                    SetValue(FanGroupPlotModel.TemperatureValueProperty, value);
                }
            }
        }
        #endregion

        #region SoundLevel
        /// <summary>
        /// Stored value with no callback; it is not passed on to any child plot here.
        /// </summary>
        public static readonly DependencyProperty SoundLevelProperty =
            DependencyProperty.Register("SoundLevel",
                                        typeof(double),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(0.0));


        public double SoundLevel
        {
            get
            {
                return (double)GetValue(FanGroupPlotModel.SoundLevelProperty);
            }
            set
            {
                if ((double)GetValue(FanGroupPlotModel.SoundLevelProperty) != value)
                {
                    SetValue(FanGroupPlotModel.SoundLevelProperty, value);
                }
            }
        }
        #endregion

        #region SoundLevelVisibility
        /// <summary>
        /// Starts as Collapsed. It is a plain stored value that nothing here changes.
        /// </summary>
        public static readonly DependencyProperty SoundLevelVisibilityProperty =
            DependencyProperty.Register("SoundLevelVisibility",
                                        typeof(System.Windows.Visibility),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata(Visibility.Collapsed));
        public Visibility SoundLevelVisibility
        {
            get
            {
                return (Visibility)GetValue(FanGroupPlotModel.SoundLevelVisibilityProperty);
            }
            set
            {
                SetValue(FanGroupPlotModel.SoundLevelVisibilityProperty, value);
            }
        }
        #endregion

        #region DeltaTemperatureInterval
        /// <summary>
        /// Not a dependency property, so it cannot be a binding target. The getter reads the line
        /// plot first, falls back to the stair plot, and returns 0.0 when neither exists. The
        /// setter writes to both plots so that they keep the same interval.
        /// </summary>
        public double DeltaTemperatureInterval
        {
            get
            {
                double result = 0.0;

                if (this.UcFanLinePlotModel != null)
                {
                    result = this.UcFanLinePlotModel.DeltaTemperatureInterval;
                }
                else if (this.UcFanStairStepPlotModel != null)
                {
                    result = this.UcFanStairStepPlotModel.DeltaTemperatureInterval;
                }

                return result;
            }
            set
            {
                if (this.UcFanLinePlotModel != null)
                {
                    this.UcFanLinePlotModel.DeltaTemperatureInterval = value;
                }
                if (this.UcFanStairStepPlotModel != null)
                {
                    this.UcFanStairStepPlotModel.DeltaTemperatureInterval = value;
                }
            }
        }
        #endregion
        #region SlopeModeContent
        /// <summary>
        /// Label text for the slope radio button. The English default can be replaced, for example
        /// with a localized string, through this property or a binding.
        /// </summary>
        public static readonly DependencyProperty SlopeModeContentProperty =
            DependencyProperty.Register("SlopeModeContent",
                                        typeof(String),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata("Slope Mode"));

        public String SlopeModeContent
        {
            set
            {
                SetValue(FanGroupPlotModel.SlopeModeContentProperty, value);
            }
            get
            {
                return (String)GetValue(FanGroupPlotModel.SlopeModeContentProperty);
            }
        }
        #endregion
        #region StairModeContent
        /// <summary>
        /// Label text for the stair-step radio button. It works the same way as the slope label.
        /// </summary>
        public static readonly DependencyProperty StairModeContentProperty =
            DependencyProperty.Register("StairModeContent",
                                        typeof(String),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata("Stair Mode"));

        public String StairModeContent
        {
            set
            {
                SetValue(FanGroupPlotModel.StairModeContentProperty, value);
            }
            get
            {
                return (String)GetValue(FanGroupPlotModel.StairModeContentProperty);
            }
        }
        #endregion
        #region FixedModeContent
        /// <summary>
        /// Label text for the fixed-speed radio button. It works the same way as the other two
        /// labels.
        /// </summary>
        public static readonly DependencyProperty FixedModeContentProperty =
            DependencyProperty.Register("FixedModeContent",
                                        typeof(String),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata("Fixed Mode"));

        public String FixedModeContent
        {
            set
            {
                SetValue(FanGroupPlotModel.FixedModeContentProperty, value);
            }
            get
            {
                return (String)GetValue(FanGroupPlotModel.FixedModeContentProperty);
            }
        }
        #endregion

        #region TemperatureAxisTitle
        /// <summary>
        /// Caption for the temperature axis, with an English default that can be replaced.
        /// </summary>
        public static readonly DependencyProperty TemperatureAxisTitleProperty =
            DependencyProperty.Register("TemperatureAxisTitle",
                                        typeof(String),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata("Temperature"));
        public String TemperatureAxisTitle
        {
            set
            {
                SetValue(FanGroupPlotModel.TemperatureAxisTitleProperty, value);
            }
            get
            {
                return (String)GetValue(FanGroupPlotModel.TemperatureAxisTitleProperty);
            }
        }
        #endregion
        #region WorkloadAxisTitle
        /// <summary>
        /// Caption for the workload axis, with an English default that can be replaced.
        /// </summary>
        public static readonly DependencyProperty WorkloadAxisTitleProperty =
            DependencyProperty.Register("WorkloadAxisTitle",
                                        typeof(String),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata("Workload"));
        public String WorkloadAxisTitle
        {
            set
            {
                SetValue(FanGroupPlotModel.WorkloadAxisTitleProperty, value);
            }
            get
            {
                return (String)GetValue(FanGroupPlotModel.WorkloadAxisTitleProperty);
            }
        }
        #endregion

        #region DeltaTemperatureIntervalTitle
        /// <summary>
        /// Caption for the Δ-temperature interval setting, with an English default that can be
        /// replaced.
        /// </summary>
        public static readonly DependencyProperty DeltaTemperatureIntervalTitleProperty =
            DependencyProperty.Register("DeltaTemperatureIntervalTitle",
                                        typeof(String),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata("Δ-Temperature Interval"));
        public String DeltaTemperatureIntervalTitle
        {
            set
            {
                SetValue(FanGroupPlotModel.DeltaTemperatureIntervalTitleProperty, value);
            }
            get
            {
                return (String)GetValue(FanGroupPlotModel.DeltaTemperatureIntervalTitleProperty);
            }
        }
        #endregion

        #region RectangleAnnotationText
        /// <summary>
        /// Text for the rectangle annotation, which defaults to "Full Speed".
        /// </summary>
        public static readonly DependencyProperty RectangleAnnotationTextProperty =
            DependencyProperty.Register("RectangleAnnotationText",
                                        typeof(String),
                                        typeof(FanGroupPlotModel),
                                        new UIPropertyMetadata("Full Speed"));
        public String RectangleAnnotationText
        {
            set
            {
                SetValue(FanGroupPlotModel.RectangleAnnotationTextProperty, value);
            }
            get
            {
                return (String)GetValue(FanGroupPlotModel.RectangleAnnotationTextProperty);
            }
        }
        #endregion

        /// <summary>
        /// Deep copy of the last non-empty curve given to SetupRpmFixedMode.
        /// ConvertFromBuffer4ConstancePwm takes its temperatures and its final point from it. It
        /// stays null until fixed mode is first set up, and while it is null Get returns an empty
        /// list for RpmFixedMode.
        /// </summary>
        private List<WorkloadTemperaturePair> m_constancePwmConfig = null;

        /// <summary>
        /// In the designer it returns right after InitializeComponent. Either way the fixed-mode
        /// buffer starts empty.
        /// </summary>
        public FanGroupPlotModel()
        {
            InitializeComponent();

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            this.m_constancePwmConfig = null;
        }

        /// <summary>
        /// Shorthand for the full overload that turns off the Y-axis minimum restriction (false,
        /// 0.0). It loads only the line and stair plots, with an interval of 3 unless one is given.
        /// </summary>
        public void Setup(List<WorkloadTemperaturePair> newCoordinates, double newDeltaTemperatureInterval = 3, bool bRefreshOriginalDataPoints = true)
        {
            this.Setup(newCoordinates, newDeltaTemperatureInterval, false, 0.0, bRefreshOriginalDataPoints);
        }
        /// <summary>
        /// Routes by mode. SmartFanMode and StairStepMode both load the two curve plots, so they
        /// share one curve, while RpmFixedMode loads the fixed-speed plot through the buffer.
        /// Unknown or any other value does nothing.
        /// </summary>
        public void Setup(FanConfigMode targetMode, List<WorkloadTemperaturePair> newCoordinates, double newDeltaTemperatureInterval = 3, bool bRefreshOriginalDataPoints = true)
        {
            switch (targetMode)
            {
                case FanConfigMode.SmartFanMode:
                case FanConfigMode.StairStepMode:
                    this.Setup(newCoordinates, newDeltaTemperatureInterval, bRefreshOriginalDataPoints);
                    break;
                case FanConfigMode.RpmFixedMode:
                    this.SetupRpmFixedMode(newCoordinates, newDeltaTemperatureInterval, bRefreshOriginalDataPoints);
                    break;
            }
        }
        /// <summary>
        /// Loads the same points into both curve plots whatever Mode is, so switching between slope
        /// and stair shows matching data. Each plot that exists is set up on its own.
        /// </summary>
        public void Setup(
            List<WorkloadTemperaturePair> newCoordinates,
            double newDeltaTemperatureInterval,
            bool bRestrictAxisYMinimumValueFlag,
            double newRestrictAxisYMinimumValue,
            bool bRefreshOriginalDataPoints = true)
        {
            if (this.UcFanLinePlotModel != null)
            {
                this.UcFanLinePlotModel.Setup(
                    newCoordinates,
                    newDeltaTemperatureInterval,
                    bRestrictAxisYMinimumValueFlag,
                    newRestrictAxisYMinimumValue,
                    bRefreshOriginalDataPoints);
                // The two assignments are two real value changes, so the child's change handling
                // runs twice and the value ends where it began. This is skipped when the reading
                // is 0 or less, for example the 0.0 default before any temperature arrives.
                if (this.UcFanLinePlotModel.TemperatureValue > 0.0)
                {
                    // 觸發格線的顯示
                    this.UcFanLinePlotModel.TemperatureValue = this.UcFanLinePlotModel.TemperatureValue + 1;
                    this.UcFanLinePlotModel.TemperatureValue = this.UcFanLinePlotModel.TemperatureValue - 1;
                }
            }
            if (this.UcFanStairStepPlotModel != null)
            {
                this.UcFanStairStepPlotModel.Setup(
                    newCoordinates,
                    newDeltaTemperatureInterval,
                    bRestrictAxisYMinimumValueFlag,
                    newRestrictAxisYMinimumValue,
                    bRefreshOriginalDataPoints);
                // Same nudge for the stair plot, with the same guard on a reading of 0 or less.
                if (this.UcFanStairStepPlotModel.TemperatureValue > 0.0)
                {
                    // 觸發格線的顯示
                    this.UcFanStairStepPlotModel.TemperatureValue = this.UcFanStairStepPlotModel.TemperatureValue + 1;
                    this.UcFanStairStepPlotModel.TemperatureValue = this.UcFanStairStepPlotModel.TemperatureValue - 1;
                }
            }
        }
        /// <summary>
        /// Passes the flag to each child plot. The fixed-speed plot is included only when the
        /// FixedSpeed option is set. Afterwards the current Mode becomes the baseline, so
        /// IsModeSelectionChanged returns false until the mode changes again.
        /// </summary>
        public void Setup(bool bSynchronizeWithOriginalDataPoints)
        {
            if (this.UcFanLinePlotModel != null)
            {
                this.UcFanLinePlotModel.Setup(bSynchronizeWithOriginalDataPoints);
            }
            if (this.UcFanStairStepPlotModel != null)
            {
                this.UcFanStairStepPlotModel.Setup(bSynchronizeWithOriginalDataPoints);
            }
            if (this.UcFanConstantSpeedPlotModel != null && this.Options.HasFlag(FanChartOptions.FixedSpeed))
            {
                this.UcFanConstantSpeedPlotModel.Setup(bSynchronizeWithOriginalDataPoints);
            }
            if (OriginalMode != Mode)
            {
                OriginalMode = Mode;
            }
        }
        /// <summary>
        /// Always writes the current mode to the out parameter, even when the list is null. The
        /// caller's list is cleared in place and filled from the plot for Mode, but only if that
        /// mode's option flag is set and the plot exists; otherwise it comes back empty. Fixed mode
        /// builds its curve from the buffer and the chosen speed instead of reading a plot.
        /// </summary>
        public void Get(out FanConfigMode pCurrentConfigMode, ref List<WorkloadTemperaturePair> pCurrentCoordinates)
        {
            pCurrentConfigMode = this.Mode;
            if (pCurrentCoordinates == null)
            {
                return;
            }
            if (pCurrentCoordinates.Count > 0)
            {
                pCurrentCoordinates.Clear();
            }

            switch (this.Mode)
            {
                case FanConfigMode.SmartFanMode:
                    if (this.UcFanLinePlotModel != null && Options.HasFlag(FanChartOptions.Slope))
                    {
                        this.UcFanLinePlotModel.Get(ref pCurrentCoordinates);
                    }
                    break;
                case FanConfigMode.StairStepMode:
                    if (this.UcFanStairStepPlotModel != null && Options.HasFlag(FanChartOptions.StairStep))
                    {
                        this.UcFanStairStepPlotModel.Get(ref pCurrentCoordinates);
                    }
                    break;
                case FanConfigMode.RpmFixedMode:
                    if (this.UcFanConstantSpeedPlotModel != null && Options.HasFlag(FanChartOptions.FixedSpeed))
                    {
                        ConvertFromBuffer4ConstancePwm(
                            this.UcFanConstantSpeedPlotModel.Value,
                            ref pCurrentCoordinates);
                    }
                    break;
            }
        }
        /// <summary>
        /// Reads the curve for the given mode, whether or not that mode is selected. Unknown, or a
        /// mode whose flag is off, leaves the list empty, and a null list is left as null.
        /// </summary>
        public void Get(FanConfigMode targetConfigMode, ref List<WorkloadTemperaturePair> pCurrentCoordinates)
        {
            if (pCurrentCoordinates == null)
            {
                return;
            }
            if (pCurrentCoordinates.Count > 0)
            {
                pCurrentCoordinates.Clear();
            }
            if (targetConfigMode == FanConfigMode.Unknown)
            {
                return;
            }

            switch (targetConfigMode)
            {
                case FanConfigMode.SmartFanMode:
                    if (this.UcFanLinePlotModel != null && Options.HasFlag(FanChartOptions.Slope))
                    {
                        this.UcFanLinePlotModel.Get(ref pCurrentCoordinates);
                    }
                    break;
                case FanConfigMode.StairStepMode:
                    if (this.UcFanStairStepPlotModel != null && Options.HasFlag(FanChartOptions.StairStep))
                    {
                        this.UcFanStairStepPlotModel.Get(ref pCurrentCoordinates);
                    }
                    break;
                case FanConfigMode.RpmFixedMode:
                    if (this.UcFanConstantSpeedPlotModel != null && Options.HasFlag(FanChartOptions.FixedSpeed))
                    {
                        ConvertFromBuffer4ConstancePwm(
                            this.UcFanConstantSpeedPlotModel.Value,
                            ref pCurrentCoordinates);
                    }
                    break;
            }
        }

        /// <summary>
        /// Passes updateData through to the line and stair plots only.
        /// </summary>
        public void InvalidateTemperatureProperty(bool updateData = true)
        {
            // 觸發實際資料上更新狀態
            if (this.UcFanLinePlotModel != null)
            {
                this.UcFanLinePlotModel.InvalidateTemperatureProperty(updateData);
            }
            if (this.UcFanStairStepPlotModel != null)
            {
                this.UcFanStairStepPlotModel.InvalidateTemperatureProperty(updateData);
            }
        }

        /// <summary>
        /// A mode change takes precedence over curve edits. For example, with OriginalMode
        /// SmartFanMode and Mode StairStepMode, this returns true without looking at any curve.
        /// Only when the modes match does it ask the current mode's plot.
        /// </summary>
        public bool IsChanged()
        {
            bool bChanged = false;

            bChanged = IsModeSelectionChanged();
            if (bChanged)
            {
                return bChanged;
            }

            bChanged = IsConfigChanged(this.Mode);

            return bChanged;
        }

        public bool IsModeSelectionChanged()
        {
            return this.Mode == this.OriginalMode ? false : true;
        }
        /// <summary>
        /// Unlike Get, this checks neither Options nor null plots before calling the child. Unknown
        /// or any other mode returns false.
        /// </summary>
        public bool IsConfigChanged(FanConfigMode modeSelection)
        {
            bool bChanged = false;

            switch (modeSelection)
            {
                case FanConfigMode.SmartFanMode:
                    bChanged = this.UcFanLinePlotModel.IsChanged();
                    break;
                case FanConfigMode.StairStepMode:
                    bChanged = this.UcFanStairStepPlotModel.IsChanged();
                    break;
                case FanConfigMode.RpmFixedMode:
                    bChanged = this.UcFanConstantSpeedPlotModel.IsChanged();
                    break;
            }

            return bChanged;
        }

        /// <summary>
        /// Raises the bubbling Changed event from this control with the edited mode and its changed
        /// state.
        /// </summary>
        internal void OnChanged(FanConfigMode currentValue, bool bChanged)
        {
            var args = new FanConfigChangedRoutedEventArgs(ChangedEvent, currentValue, bChanged);
            this.RaiseEvent(args);
        }
        /// <summary>
        /// Hidden and Collapsed both suppress the event, so no ModeChanged leaves this control
        /// while it is not shown.
        /// </summary>
        internal void OnModeChanged(FanConfigMode previousValue, FanConfigMode newValue)
        {
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }

            var args = new FanConfigModeChangedRoutedEventArgs(ModeChangedEvent, previousValue, newValue);
            this.RaiseEvent(args);
        }


        /// <summary>
        /// A null or empty curve is ignored, leaving both the buffer and the plot untouched.
        /// Otherwise the curve is buffered as a deep copy. The first point's Workload, truncated to
        /// an int (for example 45.7 becomes 45), becomes both the plot's baseline and its value, so
        /// the plot starts out unchanged.
        /// </summary>
        private void SetupRpmFixedMode(List<WorkloadTemperaturePair> newCoordinates, double newDeltaTemperatureInterval, bool bRefreshOriginalDataPoints)
        {
            int newRpmValue = 0;

            if (newCoordinates == null || newCoordinates.Count == 0)
            {
                return;
            }

            WriteBuffer4ConstancePwm(newCoordinates);

            newRpmValue = (int)newCoordinates[0].Workload;
            this.UcFanConstantSpeedPlotModel.OriginalValue = newRpmValue;
            this.UcFanConstantSpeedPlotModel.Value = newRpmValue;
        }
       

        /// <summary>
        /// For the three known modes this enables the control, checks exactly one radio button and
        /// shows the matching curve plot. Fixed mode collapses both curve plots, and this method
        /// does not touch the fixed-speed plot's visibility. Any other value, such as Unknown,
        /// disables the whole control. Checking an unchecked button raises its Checked event, so
        /// that handler runs too. It sets Mode to the same value, which causes no second callback,
        /// and may raise ModeChanged.
        /// </summary>
        private bool HandleOnModePropertyChanged(FanConfigMode newValue)
        {
            bool result = true;

            if (newValue == FanConfigMode.SmartFanMode ||
                newValue == FanConfigMode.RpmFixedMode ||
                newValue == FanConfigMode.StairStepMode)
            {
                if (this.IsEnabled == false)
                {
                    this.IsEnabled = true;
                }
                this.SlopeModeRadioButton.IsChecked = newValue == FanConfigMode.SmartFanMode;
                this.StairModeRadioButton.IsChecked = newValue == FanConfigMode.StairStepMode;
                this.FixedModeRadioButton.IsChecked = newValue == FanConfigMode.RpmFixedMode;
                // Branches on the radio states just written, which are the same as testing
                // newValue.
                if (this.StairModeRadioButton.IsChecked == true)
                {
                    UcFanStairStepPlotModel.Visibility = Visibility.Visible;
                    UcFanLinePlotModel.Visibility = Visibility.Collapsed;
                }
                else if (this.SlopeModeRadioButton.IsChecked == true)
                {
                    UcFanStairStepPlotModel.Visibility = Visibility.Collapsed;
                    UcFanLinePlotModel.Visibility = Visibility.Visible;
                }
                else if (this.FixedModeRadioButton.IsChecked == true)
                {
                    UcFanStairStepPlotModel.Visibility = Visibility.Collapsed;
                    UcFanLinePlotModel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.IsEnabled = false;
            }

            return result;
        }
        /// <summary>
        /// Counts how many modes are offered. The slope button uses Hidden, which keeps its layout
        /// space, while the others collapse. When exactly one mode is offered the slope button is
        /// hidden as well. With Options = Slope alone no button shows, while with FixedSpeed alone
        /// only the fixed button shows. The returned value is always true.
        /// </summary>
        private bool HandleOnOptionsPropertyChanged(FanChartOptions newValue)
        {
            bool result = true;
            int handleNo = 0;

            if (newValue.HasFlag(FanChartOptions.Slope))
            {
                this.SlopeModeRadioButton.Visibility = Visibility.Visible;
                handleNo++;
            }
            else
            {
                this.SlopeModeRadioButton.Visibility = Visibility.Hidden;
            }
            if (newValue.HasFlag(FanChartOptions.StairStep))
            {
                this.StairModeRadioButton.Visibility = Visibility.Visible;
                handleNo++;
            }
            else
            {
                this.StairModeRadioButton.Visibility = Visibility.Collapsed;
            }
            if (newValue.HasFlag(FanChartOptions.FixedSpeed))
            {
                this.FixedModeRadioButton.Visibility = Visibility.Visible;
                handleNo++;
            }
            else
            {
                this.FixedModeRadioButton.Visibility = Visibility.Collapsed;
            }
            if (handleNo == 1)
            {
                this.SlopeModeRadioButton.Visibility = Visibility.Hidden;
            }

            return result;
        }
        /// <summary>
        /// Copies the flag into both curve plots with no null check. An exception here is swallowed
        /// by the static callback.
        /// </summary>
        private bool HandleOnAutoFanStopStatusChanged(bool newValue)
        {
            bool result = true;

            this.UcFanLinePlotModel.AutoFanStopStatus = newValue;
            this.UcFanStairStepPlotModel.AutoFanStopStatus = newValue;

            return result;
        }
        /// <summary>
        /// Each plot gets the unit only if its option flag is set, so a plot for a mode that is not
        /// offered keeps its old unit.
        /// </summary>
        private bool HandleOnTemperatureUnitChanged(TemperatureUnits newValue)
        {
            bool result = true;

            if (this.Options.HasFlag(FanChartOptions.Slope))
            {
                this.UcFanLinePlotModel.TemperatureUnit = newValue;
            }
            if (this.Options.HasFlag(FanChartOptions.StairStep))
            {
                this.UcFanStairStepPlotModel.TemperatureUnit = newValue;
            }
            if (this.Options.HasFlag(FanChartOptions.FixedSpeed))
            {
                this.UcFanConstantSpeedPlotModel.TemperatureUnit = newValue;
            }

            return result;
        }
        /// <summary>
        /// Copies the reading into both curve plots; the fixed-speed plot is not updated.
        /// </summary>
        private bool HandleOnTemperatureValueChanged(double newValue)
        {
            bool result = true;

            this.UcFanLinePlotModel.TemperatureValue = newValue;
            this.UcFanStairStepPlotModel.TemperatureValue = newValue;

            return result;
        }

        /// <summary>
        /// The Mode callback does not run for the default SmartFanMode. Applying it here lines up
        /// the radio buttons and plot visibility with Mode when the control is first shown.
        /// </summary>
        private void FanGroupPlotModel_Loaded(object sender, RoutedEventArgs e)
        {
            HandleOnModePropertyChanged(this.Mode);
        }

        /// <summary>
        /// Empty handler with nothing to release on unload.
        /// </summary>
        private void FanGroupPlotModel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sets Mode, whose callback checks this same button again without re-raising Checked
        /// because it is already checked. Then it raises ModeChanged with OriginalMode as the
        /// previous value. A sender that is not a RadioButton is ignored.
        /// </summary>
        private void SlopeModeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var newValue = FanConfigMode.SmartFanMode;

            if (!(sender is RadioButton))
            {
                return;
            }
            this.Mode = newValue;

            OnModeChanged(this.OriginalMode, newValue);
        }
        /// <summary>
        /// Same steps as the slope handler, for StairStepMode.
        /// </summary>
        private void StairModeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var newValue = FanConfigMode.StairStepMode;

            if (!(sender is RadioButton))
            {
                return;
            }
            this.Mode = newValue;

            OnModeChanged(this.OriginalMode, newValue);
        }

        /// <summary>
        /// Same steps as the slope handler, for RpmFixedMode.
        /// </summary>
        private void FixedModeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var newValue = FanConfigMode.RpmFixedMode;

            if (!(sender is RadioButton))
            {
                return;
            }
            this.Mode = newValue;

            OnModeChanged(this.OriginalMode, newValue);
        }

        /// <summary>
        /// Copies the edited line curve into the stair plot so that switching modes keeps the
        /// user's edit, then reports it as a SmartFanMode change. An empty curve is not copied, but
        /// the event is still raised.
        /// </summary>
        private void FanLinePlotModel_Changed(object sender, EventArgs e)
        {
            FanLinePlotModel senderInstance = null;
            List<WorkloadTemperaturePair> workloadTemperatureInfoList = null;

            senderInstance = sender as FanLinePlotModel;
            if (senderInstance == null)
            {
                return;
            }

            // 顯示狀態下，才需要調整
            if (senderInstance.Visibility != Visibility.Visible)
            {
                return;
            }

            workloadTemperatureInfoList = new List<WorkloadTemperaturePair>();
            senderInstance.Get(ref workloadTemperatureInfoList);
            if (workloadTemperatureInfoList.Count > 0)
            {
                UcFanStairStepPlotModel.Setup(
                    workloadTemperatureInfoList,
                    senderInstance.DeltaTemperatureInterval,
                    true
                    );
            }

            OnChanged(FanConfigMode.SmartFanMode, senderInstance.IsChanged());
        }


        /// <summary>
        /// Mirror of the line handler. It copies the stair curve into the line plot and reports a
        /// StairStepMode change.
        /// </summary>
        private void FanStairStepPlotModel_Changed(object sender, EventArgs e)
        {
            FanStairStepPlotModel senderInstance = null;
            List<WorkloadTemperaturePair> workloadTemperatureInfoList = null;

            senderInstance = sender as FanStairStepPlotModel;
            if (senderInstance == null)
            {
                return;
            }

            // 顯示狀態下，才需要調整
            if (senderInstance.Visibility != Visibility.Visible)
            {
                return;
            }

            workloadTemperatureInfoList = new List<WorkloadTemperaturePair>();
            senderInstance.Get(ref workloadTemperatureInfoList);
            if (workloadTemperatureInfoList.Count > 0)
            {
                UcFanLinePlotModel.Setup(
                    workloadTemperatureInfoList,
                    senderInstance.DeltaTemperatureInterval,
                    true
                    );
            }

            OnChanged(FanConfigMode.StairStepMode, senderInstance.IsChanged());
        }

        /// <summary>
        /// The fixed-speed plot has no peer to copy into, so this only reports its changed state,
        /// and only while it is visible.
        /// </summary>
        private void UcFanConstantSpeedPlotModel_Changed(object sender, EventArgs e)
        {
            FanConstantSpeedPlotModel senderInstance = null;

            senderInstance = sender as FanConstantSpeedPlotModel;
            if (senderInstance == null)
            {
                return;
            }

            // 顯示狀態下，才需要調整
            if (senderInstance.Visibility != Visibility.Visible)
            {
                return;
            }

            OnChanged(FanConfigMode.RpmFixedMode, senderInstance.IsChanged());
        }

        /// <summary>
        /// Static dependency-property callback that recovers the instance and hands the new value
        /// to its handler. Any exception is swallowed, so a failing child update can leave the
        /// control partly updated with no error raised.
        /// </summary>
        private static void OnModePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanGroupPlotModel changedObj = null;
            FanConfigMode newValue = FanConfigMode.Unknown;

            changedObj = obj as FanGroupPlotModel;
            if (changedObj == null)
            {
                return;
            }

            try
            {
                newValue = (FanConfigMode)args.NewValue;
                changedObj.HandleOnModePropertyChanged(newValue);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same pattern as the Mode callback. It applies the new flags to the radio buttons, and
        /// exceptions are swallowed.
        /// </summary>
        private static void OnOptionsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanGroupPlotModel changedObj = null;
            FanChartOptions newValue = FanChartOptions.None;

            changedObj = obj as FanGroupPlotModel;
            if (changedObj == null)
            {
                return;
            }

            try
            {
                newValue = (FanChartOptions)args.NewValue;
                changedObj.HandleOnOptionsPropertyChanged(newValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern; it forwards the flag to the curve plots, and exceptions are swallowed.
        /// </summary>
        private static void OnAutoFanStopStatusChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanGroupPlotModel changedObj = null;
            bool newValue = false;

            changedObj = obj as FanGroupPlotModel;
            if (changedObj == null)
            {
                return;
            }

            try
            {
                newValue = (bool)args.NewValue;
                changedObj.HandleOnAutoFanStopStatusChanged(newValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern; it forwards the unit to the child plots whose option is set, and
        /// exceptions are swallowed.
        /// </summary>
        private static void OnTemperatureUnitChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanGroupPlotModel changedObj = null;
            TemperatureUnits newValue = TemperatureUnits.Undefined;

            changedObj = obj as FanGroupPlotModel;
            if (changedObj == null)
            {
                return;
            }

            try
            {
                newValue = (TemperatureUnits)args.NewValue;
                changedObj.HandleOnTemperatureUnitChanged(newValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern; it forwards the reading to both curve plots, and exceptions are swallowed.
        /// </summary>
        private static void OnTemperatureValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanGroupPlotModel changedObj = null;
            double newValue = 0.0;
            changedObj = obj as FanGroupPlotModel;
            if (changedObj == null)
            {
                return;
            }

            try
            {
                newValue = (double)args.NewValue;
                changedObj.HandleOnTemperatureValueChanged(newValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A null or empty input keeps the previous buffer. Otherwise the buffer's contents are
        /// replaced with clones of each point, so later changes to the caller's list or its points
        /// do not reach the buffer.
        /// </summary>
        private void WriteBuffer4ConstancePwm(List<WorkloadTemperaturePair> newValue)
        {
            if (newValue == null || newValue.Count == 0)
            {
                return;
            }
            if (this.m_constancePwmConfig == null)
            {
                this.m_constancePwmConfig = new List<WorkloadTemperaturePair>();
            }
            if (this.m_constancePwmConfig.Count > 0)
            {
                this.m_constancePwmConfig.Clear();
            }
            foreach (var itemObj in newValue)
            {
                this.m_constancePwmConfig.Add((WorkloadTemperaturePair)itemObj.Clone());
            }
        }
        /// <summary>
        /// The caller's list is always cleared first. It stays empty when the buffer is missing or
        /// holds fewer than 3 points. Otherwise every point except the last gets the chosen duty
        /// cycle as Workload with the buffered Temperature, and the last point is cloned unchanged.
        /// Example: buffer (T30,W20), (T50,W40), (T90,W100) with 55.9 gives (T30,W55), (T50,W55),
        /// (T90,W100).
        /// </summary>
        private void ConvertFromBuffer4ConstancePwm(double dutyCyclePercetage, ref List<WorkloadTemperaturePair> destinationValue)
        {
            int dutyCyclePercetageInt = 0;
            int lastIndexOfBufferObj = 0;

            if (destinationValue == null)
            {
                return;
            }
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }
            if (this.m_constancePwmConfig == null || this.m_constancePwmConfig.Count == 0)
            {
                return;
            }
            if (m_constancePwmConfig.Count < 3)
            {
                return;
            }

            lastIndexOfBufferObj = m_constancePwmConfig.Count - 1;

            // Truncates toward zero, so 55.9 becomes 55; the fraction is dropped, not rounded.
            dutyCyclePercetageInt = (int)dutyCyclePercetage;
            for (int index = 0; index < lastIndexOfBufferObj; index++)
            {
                var tmpWorkloadTemperaturePair = new WorkloadTemperaturePair();

                tmpWorkloadTemperaturePair.Workload = dutyCyclePercetageInt;
                tmpWorkloadTemperaturePair.Temperature = this.m_constancePwmConfig[index].Temperature;
                destinationValue.Add(tmpWorkloadTemperaturePair);
            }
            // The final buffered point is copied whole, so the curve keeps its original end point
            // whatever speed was chosen.
            destinationValue.Add((WorkloadTemperaturePair)this.m_constancePwmConfig[lastIndexOfBufferObj].Clone());
        }
    }
}
