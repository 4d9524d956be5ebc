/*
 * Two code-behind classes for fan-settings controls. FanMenuBar shows one toggle button per fan
 * mode and keeps them acting like a radio group. A click parses the button's Tag into Level, and
 * Level's change callback re-checks the buttons and raises SelectionChanged. FanPositionPanel
 * keeps a combo box and six image borders in step with its Location property. A pick in the combo
 * box sets Location and raises LocationChanged, while a click on an image only moves the combo
 * selection, which then takes the same path. Both classes route property changes through static
 * callbacks that cast the owner and call a private Handle method.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Markup;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

using Norrano.IC;
using MB.CPNT;
using Norrano.IC.Profile;
using System.ComponentModel;

namespace MB.CPNT.EZTune.Fan
{
    #region | FanMenuBar.xaml.cs |

    /// <summary>
    /// Interaction logic for FanMenuBar.xaml
    /// </summary>
    public partial class FanMenuBar : UserControl
    {
        /// <summary>
        /// Bubbling event raised by OnLevelChanged; the args are a
        /// FanSelectionChangedRoutedEventArgs carrying the new mode, so handlers typed as
        /// RoutedEventHandler must cast to read it.
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FanMenuBar));

        public event RoutedEventHandler SelectionChanged
        {
            add { this.AddHandler(SelectionChangedEvent, value); }
            remove { this.RemoveHandler(SelectionChangedEvent, value); }
        }

        #region | DependencyProperty Registeration |

        /// <summary>
        /// Current mode. WPF only calls OnLevelPropertyChanged when the value actually changes, so
        /// the UserCustom default never reaches the toggle buttons. Their starting check state
        /// comes from the XAML until Level is first set to something else.
        /// </summary>
        public static readonly DependencyProperty LevelProperty = DependencyProperty.Register(
            "Level",
            typeof(FanOperateModes),
            typeof(FanMenuBar),
            new PropertyMetadata(FanOperateModes.UserCustom, OnLevelPropertyChanged));

        /// <summary>
        /// Setting this copies the value into Level. If the new value equals the current Level,
        /// Level does not change, so no button update and no SelectionChanged follow.
        /// </summary>
        public static readonly DependencyProperty OriginalLevelProperty = DependencyProperty.Register(
            "OriginalLevel",
            typeof(FanOperateModes),
            typeof(FanMenuBar),
            new PropertyMetadata(FanOperateModes.UserCustom, OnOriginalLevelPropertyChanged));

        /// <summary>
        /// Flag combination choosing which mode buttons are visible. As with Level, the all-four
        /// default is not pushed through the callback, so visibility only changes once a different
        /// value is assigned.
        /// </summary>
        public static readonly DependencyProperty LevelFlagsProperty = DependencyProperty.Register(
            "LevelFlags",
            typeof(FanOperateModes),
            typeof(FanMenuBar),
            new PropertyMetadata(
                FanOperateModes.UserCustom | FanOperateModes.Silent | FanOperateModes.Performance | FanOperateModes.FullSpeed,
                OnLevelFlagsPropertyChanged));

        /// <summary>
        /// Plain text properties without change callbacks; the code here never reads them, so they
        /// only matter to whatever binds to them.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model",
            typeof(String),
            typeof(FanMenuBar),
            new PropertyMetadata("N/A"));

        public static readonly DependencyProperty QuietToggleButtonContentProperty = DependencyProperty.Register(
            "QuietToggleButtonContent",
            typeof(String),
            typeof(FanMenuBar),
            new PropertyMetadata("Quiet"));

        public static readonly DependencyProperty PerformanceToggleButtonContentProperty = DependencyProperty.Register(
            "PerformanceToggleButtonContent",
            typeof(String),
            typeof(FanMenuBar),
            new PropertyMetadata("Performance"));

        public static readonly DependencyProperty FullSpeedToggleButtonContentProperty = DependencyProperty.Register(
            "FullSpeedToggleButtonContent",
            typeof(String),
            typeof(FanMenuBar),
            new PropertyMetadata("FullSpeed"));

        public static readonly DependencyProperty CustomizeToggleButtonContentProperty = DependencyProperty.Register(
            "CustomizeToggleButtonContent",
            typeof(String),
            typeof(FanMenuBar),
            new PropertyMetadata("Customize"));

        #endregion | DependencyProperty Registeration |

        #region | DependencyProperties |

        public FanOperateModes Level
        {
            get { return (FanOperateModes)GetValue(LevelProperty); }
            set { SetValue(LevelProperty, value); }
        }

        public FanOperateModes OriginalLevel
        {
            get { return (FanOperateModes)GetValue(OriginalLevelProperty); }
            set { SetValue(OriginalLevelProperty, value); }
        }

        public FanOperateModes LevelFlags
        {
            get { return (FanOperateModes)GetValue(LevelFlagsProperty); }
            set { SetValue(LevelFlagsProperty, value); }
        }

        public String Model
        {
            get { return (String)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public String QuietToggleButtonContent
        {
            get { return (String)GetValue(QuietToggleButtonContentProperty); }
            set { SetValue(QuietToggleButtonContentProperty, value); }
        }

        public String PerformanceToggleButtonContent
        {
            get { return (String)GetValue(PerformanceToggleButtonContentProperty); }
            set { SetValue(PerformanceToggleButtonContentProperty, value); }
        }

        public String FullSpeedToggleButtonContent
        {
            get { return (String)GetValue(FullSpeedToggleButtonContentProperty); }
            set { SetValue(FullSpeedToggleButtonContentProperty, value); }
        }

        public String CustomizeToggleButtonContent
        {
            get { return (String)GetValue(CustomizeToggleButtonContentProperty); }
            set { SetValue(CustomizeToggleButtonContentProperty, value); }
        }

        #endregion | DependencyProperties |

        #region | OnXXXChanged |

        /// <summary>
        /// Raises SelectionChanged for a mode that HandleOnLevelPropertyChanged has already
        /// accepted.
        /// </summary>
        internal void OnLevelChanged(FanOperateModes newValue)
        {
            FanSelectionChangedRoutedEventArgs args = new FanSelectionChangedRoutedEventArgs(SelectionChangedEvent, newValue);
            RaiseEvent(args);
        }

        #endregion | OnXXXChanged |

        #region | Constructors |

        public FanMenuBar()
        {
            // Builds the XAML tree first, because the handlers touch the named toggle buttons
            // created here.
            InitializeComponent();

            this.IsEnabled          = true;

            // For Design-Mode
            bool _isInDesignMode       = DesignerProperties.GetIsInDesignMode(this);
            // In the designer the Loaded and Unloaded handlers are left unattached.
            if (_isInDesignMode)
            {
                return;
            }

            this.Loaded                += FanMenuBar_Loaded;
            this.Unloaded              += FanMenuBar_Unloaded;
        }

        /// <summary>
        /// Applies a new Level. Each accepted single mode enables the control, checks only the
        /// matching button and raises SelectionChanged. Any other value, such as a combination like
        /// Silent | Performance, disables the whole control and raises nothing. The return value is
        /// always true.
        /// </summary>
        private bool HandleOnLevelPropertyChanged(FanOperateModes newArgs)
        {
            bool _result                = true;

            switch (newArgs)
            {
                case FanOperateModes.Silent:
                case FanOperateModes.Performance:
                case FanOperateModes.FullSpeed:
                case FanOperateModes.UserCustom:
                // Standard has no button of its own, so it leaves all four buttons unchecked but
                // still enables the control and raises the event.
                case FanOperateModes.Standard:
                    if (!this.IsEnabled)
                    {
                        this.IsEnabled  = true;
                    }
                    
                    // Setting every button explicitly, not just the new one, unchecks the button
                    // of the previous mode.
                    QuietModeToggleButton.IsChecked = (newArgs == FanOperateModes.Silent);
                    PerformanceModeToggleButton.IsChecked = (newArgs == FanOperateModes.Performance);
                    FullSpeedModeToggleButton.IsChecked = (newArgs == FanOperateModes.FullSpeed);
                    CustomModeToggleButton.IsChecked = (newArgs == FanOperateModes.UserCustom);
                    OnLevelChanged(newArgs);
                    break;
                default:
                    // A disabled control stays disabled until a valid Level or OriginalLevel
                    // arrives; a new LevelFlags value does not enable it again.
                    this.IsEnabled          = false;
                    break;
            }

            return _result;
        }

        private bool HandleOnOriginalLevelPropertyChanged(FanOperateModes newArgs)
        {
            bool _result                = true;

            // Goes through the Level property so its callback updates the buttons and raises
            // SelectionChanged.
            Level                       = newArgs;

            return _result;
        }

        /// <summary>
        /// Shows or collapses each mode button from the flags. Unknown disables the control and
        /// returns early, leaving visibilities as they were.
        /// </summary>
        private bool HandleOnLevelFlagsPropertyChanged(FanOperateModes newArgs)
        {
            bool _result                = true;

            if (newArgs == FanOperateModes.Unknown)
            {
                this.IsEnabled          = false;
                return _result;
            }
            
            // Each button is tested on its own, e.g. Silent | FullSpeed shows Quiet and FullSpeed
            // and collapses Performance and Customize.
            QuietModeToggleButton.Visibility = newArgs.HasFlag(FanOperateModes.Silent)? Visibility.Visible : Visibility.Collapsed;
            PerformanceModeToggleButton.Visibility = newArgs.HasFlag(FanOperateModes.Performance) ? Visibility.Visible : Visibility.Collapsed;
            FullSpeedModeToggleButton.Visibility = newArgs.HasFlag(FanOperateModes.FullSpeed) ? Visibility.Visible : Visibility.Collapsed;
            CustomModeToggleButton.Visibility = newArgs.HasFlag(FanOperateModes.UserCustom) ? Visibility.Visible : Visibility.Collapsed;

            return _result;
        }
        #endregion | Constructors |

        #region | Event Handlers |

        #region | Control |

        private void FanMenuBar_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void FanMenuBar_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Shared Click handler for the four mode buttons. Each button's Tag must hold a mode's
        /// integer value as a string.
        /// </summary>
        private void ModeSelectionToggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton _sender        = null;
            FanOperateModes _currRequest= FanOperateModes.Unknown;
            String _tmpString           = string.Empty;
            int _tmpValue               = 0;

            // Clicks are ignored unless the whole bar is Visible.
            if (this.Visibility != System.Windows.Visibility.Visible)
            {
                return;
            }

            _sender                     = sender as ToggleButton;
            if (_sender == null)
            {
                return;
            }

            // A click on the already-checked button unchecks it; checking it again keeps one mode
            // selected at all times, radio-style, without changing Level.
            if (_sender.IsChecked == false)
            {
                _sender.IsChecked       = true;
                return;
            }

            try
            {
                // A non-string Tag makes this cast throw, and the empty catch below turns that
                // into a no-op. An empty, blank or non-numeric Tag is skipped by the test.
                _tmpString      = (String) _sender.Tag;
                if (!string.IsNullOrEmpty(_tmpString) && !string.IsNullOrWhiteSpace(_tmpString) && Int32.TryParse(_tmpString, out _tmpValue))
                {
                    // Setting Level triggers OnLevelPropertyChanged, which re-syncs every button
                    // and raises SelectionChanged. A number outside the handled modes disables the
                    // bar instead.
                    _currRequest = (FanOperateModes) _tmpValue;
                    Level        = _currRequest;
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion | Control |

        #region | Static |

        /// <summary>
        /// Static callback for Level. It forwards to the instance handler and swallows any
        /// exception, so a failure there never propagates out of the SetValue call that changed the
        /// property.
        /// </summary>
        private static void OnLevelPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanMenuBar  _owner          = null;
            FanOperateModes _newValue   = FanOperateModes.Unknown;

            _owner                      = obj as FanMenuBar;
            if (_owner == null)
            {
                return;
            }

            try
            {
                _newValue               = (FanOperateModes) args.NewValue;
                _owner.HandleOnLevelPropertyChanged(_newValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same forwarding pattern for OriginalLevel; its handler sets Level, which runs
        /// OnLevelPropertyChanged in turn.
        /// </summary>
        private static void OnOriginalLevelPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanMenuBar  _owner          = null;
            FanOperateModes _newValue   = FanOperateModes.Unknown;

            _owner                      = obj as FanMenuBar;
            if (_owner == null)
            {
                return;
            }

            try
            {
                _newValue               = (FanOperateModes) args.NewValue;
                _owner.HandleOnOriginalLevelPropertyChanged(_newValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same forwarding pattern for LevelFlags.
        /// </summary>
        private static void OnLevelFlagsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanMenuBar  _owner          = null;
            FanOperateModes _newValue   = FanOperateModes.Unknown;

            _owner                      = obj as FanMenuBar;
            if (_owner == null)
            {
                return;
            }

            try
            {
                _newValue               = (FanOperateModes) args.NewValue;
                _owner.HandleOnLevelFlagsPropertyChanged(_newValue);
            }
            catch (Exception)
            {
            }
        }

        #endregion | Static |

        #endregion | Event Handlers |
    }

    #endregion | FanMenuBar.xaml.cs |

    #region | FanPositionPanel.xaml.cs |

    /// <summary>
    /// Interaction logic for FanPositionPanel.xaml
    /// </summary>
    public partial class FanPositionPanel : UserControl
    {
        #region | Constants |

        /// <summary>
        /// Resource-key suffixes. ShowFanPosition builds keys such as "FanPosition" + "Front" +
        /// "SelectedImageBrush".
        /// </summary>
        const string TXT_POSTFIX_SELECTED       = "SelectedImageBrush";
        const string TXT_POSTFIX_NOT_SELECTED   = "NormalImageBrush";

        #endregion | Constants |

        #region | Routed Events |

        /// <summary>
        /// Bubbling event carrying both the previous and the new position. It is raised only from
        /// LocationComboBox_SelectionChanged, after Location has been updated.
        /// </summary>
        public static readonly RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent("LocationChanged", RoutingStrategy.Bubble, typeof(FanPositionChangedRoutedEventHandler), typeof(FanPositionPanel));

        public event FanPositionChangedRoutedEventHandler LocationChanged
        {
            add { this.AddHandler(LocationChangedEvent, value); }
            remove { this.RemoveHandler(LocationChangedEvent, value); }
        }

        #endregion | Routed Events |

        #region | Depedency Properties |

        #region | Registeration |

        /// <summary>
        /// Visibility value for the combo box area, collapsed by default; it has no callback and
        /// only serves bindings.
        /// </summary>
        public static readonly DependencyProperty ComboBoxVisibilityProperty = DependencyProperty.Register(
            "ComboBoxVisibility",
            typeof(Visibility),
            typeof(FanPositionPanel),
            new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(String),
            typeof(FanPositionPanel),
            new PropertyMetadata(String.Empty));

        /// <summary>
        /// Selected fan position. Its change callback redraws the six images and moves the combo
        /// selection, but raises no event by itself.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register(
     "Location",
     typeof(FanPositions),
     typeof(FanPositionPanel),
     new PropertyMetadata(FanPositions.Unknown, OnLocationChanged));

        #endregion | Registeration |

        #region | Members |

        public Visibility ComboBoxVisibility
        {
            get { return (Visibility)GetValue(ComboBoxVisibilityProperty); }
            set { SetValue(ComboBoxVisibilityProperty, value); }
        }

        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public FanPositions Location
        {
            get { return (FanPositions)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        #endregion | Members |

        #endregion | Depedency Properties |

        #region | Extensions |

        /// <summary>
        /// Builds the LocationChanged args from the old and new values and raises the event from
        /// this panel.
        /// </summary>
        internal void OnLocationChanged(FanPositions originalValue, FanPositions newValue)
        {
            FanPositionChangedRoutedEventArgs args
                                        = new FanPositionChangedRoutedEventArgs(LocationChangedEvent, originalValue, newValue);
            RaiseEvent(args);
        }

        #endregion | Extensions |

        #region | Constructors |

        /// <summary>
        /// Constructor
        /// </summary>
        public FanPositionPanel()
        {
            // Named elements such as LocationComboBox and the fan borders only exist after this
            // call.
            InitializeComponent();

            this.Loaded                 += FanPositionPanel_Loaded;
            this.Unloaded               += FanPositionPanel_Unloaded;

            // Assigned as a local value after InitializeComponent, so it replaces the empty
            // default but is itself replaced by any later assignment.
            this.Text                   = "The selected fan will spin at the maximum speed while the others stop or spin at lowest RPM. Please select the location on the photos to setup.";
        }

        /// <summary>
        /// Maps a position to a combo index. Top and Bottom sit one below their enum value (a value
        /// of n selects index n - 1), RightSide shares index 0, and every other value uses its enum
        /// value directly. Setting SelectedIndex fires LocationComboBox_SelectionChanged, which
        /// changes nothing when the selected item's Tag already equals Location.
        /// </summary>
        private void RefreshLocationComboBox(FanPositions newFanPosition)
        {
            int _compoIndex     = 0;

            switch (newFanPosition)
            {
                case FanPositions.Top:
                case FanPositions.Bottom:
                    _compoIndex     = (int) newFanPosition - 1;
                    break;
                case FanPositions.RightSide:
                    _compoIndex     = 0;
                    break;
                default:
                    _compoIndex     = (int) newFanPosition;
                    break;
            }

            LocationComboBox.SelectedIndex  = _compoIndex;
        }

        /// <summary>
        /// Redraws all six fan images so that only the border matching the new position shows its
        /// selected brush.
        /// </summary>
        private void ShowFanPosition(FanPositions newFanPosition)
        {
            ShowFanPosition(CPUFanBorder, FanPositions.Processor, newFanPosition);
            ShowFanPosition(FrontFanBorder, FanPositions.Front, newFanPosition);
            ShowFanPosition(RearFanBorder, FanPositions.Rear, newFanPosition);
            ShowFanPosition(LeftSideFanBorder, FanPositions.LeftSide, newFanPosition);
            ShowFanPosition(TopFanBorder, FanPositions.Top, newFanPosition);
            ShowFanPosition(BottomFanBorder, FanPositions.Bottom, newFanPosition);
        }

        /// <summary>
        /// Picks a brush for one border by building a resource key from the position name and a
        /// selected or normal suffix. The calls above pass only the six positions listed in the
        /// first case group.
        /// </summary>
        private void ShowFanPosition(Border targetImageObject, FanPositions targetLocation, FanPositions selectedLocation)
        {
            string _resFullString       = string.Empty;
            String _resPostfixString    = string.Empty;

            switch (targetLocation)
            {
                case FanPositions.Processor:
                case FanPositions.Front:
                case FanPositions.Rear:
                case FanPositions.LeftSide:
                case FanPositions.Top:
                case FanPositions.Bottom:
                    _resFullString      = String.Format("FanPosition{0}", targetLocation.ToString());
                    break;
                case FanPositions.RightSide:
                default:
                    // RightSide and any unlisted position are drawn with the Processor images, and
                    // the selection test below then compares against Processor.
                    targetLocation      = FanPositions.Processor;
                    _resFullString      = String.Format("FanPosition{0}", targetLocation.ToString());
                    break;
            }

            if (targetLocation == selectedLocation)
            {
                _resPostfixString       = TXT_POSTFIX_SELECTED;
            }
            else
            {
                _resPostfixString       = TXT_POSTFIX_NOT_SELECTED;
            }

            // The key is built in two steps: first "FanPosition" plus the position name, then the
            // state suffix.
            _resFullString              = String.Format("{0}{1}", _resFullString, _resPostfixString);
            // TryFindResource searches this control and its ancestors and yields null when the key
            // is missing, which leaves the border without a background. A resource of another type
            // makes the cast throw.
            targetImageObject.Background= (ImageBrush) this.TryFindResource(_resFullString);
        }

        /// <summary>
        /// Runs on every Location change. The images are redrawn before the combo box moves, so an
        /// exception while drawing, caught in OnLocationChanged, leaves the combo selection
        /// unchanged. The return value is always true.
        /// </summary>
        private bool HandleOnLocationChanged(FanPositions newFanPosition)
        {
            bool _result                = true;

            ShowFanPosition(newFanPosition);
            RefreshLocationComboBox(newFanPosition);

            return _result;
        }

        #endregion | Constructors |

        #region | Event Handlers |

        private void FanPositionPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void FanPositionPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Turns a combo pick into a Location change. Each item's Tag must hold a position's
        /// integer value; a non-numeric Tag is ignored.
        /// </summary>
        private void LocationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int _tmpValue           = 0;
            FanPositions _currFanPosition
                                    = FanPositions.Unknown;
            FanPositions _origValue = FanPositions.Unknown;
            ComboBoxItem _currItem  = e.AddedItems[0] as ComboBoxItem;

            if (_currItem == null)
            {
                return;
            }

            if (int.TryParse(_currItem.Tag.ToString(), out _tmpValue))
            {
                _currFanPosition    = (FanPositions) _tmpValue;

                // Raises nothing when the picked position already equals Location. This stops an
                // echo when RefreshLocationComboBox moved the selection to match a Location that
                // was set from outside.
                if (_currFanPosition != Location)
                {
                    _origValue                  = Location;
                    // Location is set before the event is raised, so LocationChanged handlers
                    // already see the new value, the redrawn images and the updated combo.
                    Location                    = _currFanPosition;
                    OnLocationChanged(_origValue, _currFanPosition);
                }
            }
        }

        /// <summary>
        /// An image click only changes the combo selection; the combo handler then updates Location
        /// and raises LocationChanged. Each border's Tag must hold a position's integer value.
        /// </summary>
        private void FanImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border _currFanImage                = null;
            int _tmpValue                       = 0;
            FanPositions _currFanPosition       = FanPositions.Unknown;

            _currFanImage                       = sender as Border;
            if (_currFanImage == null)
            {
                return;
            }

            // If the Tag does not parse, the position stays Unknown and goes through the default
            // branch of RefreshLocationComboBox.
            if (int.TryParse(_currFanImage.Tag.ToString(), out _tmpValue))
            {
                _currFanPosition                = (FanPositions)_tmpValue;
            }

            RefreshLocationComboBox(_currFanPosition);
        }

        #endregion | Event Handlers |

        #region | Static |

        /// <summary>
        /// Static callback for Location. It forwards to HandleOnLocationChanged and swallows any
        /// exception, such as a failed brush cast, so it never reaches the code that set Location.
        /// </summary>
        private static void OnLocationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPositionPanel    _owner      = null;
            FanPositions _newValue          = FanPositions.Unknown;

            _owner                          = obj as FanPositionPanel;
            if (_owner == null)
            {
                return;
            }

            try
            {
                _newValue                   = (FanPositions) args.NewValue;
                _owner.HandleOnLocationChanged(_newValue);
            }
            catch (Exception)
            {
            }
        }

        #endregion | Static |
    }

    #endregion | FanPositionPanel.xaml.cs |
}
