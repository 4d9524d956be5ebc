/*
 * Shows one temperature input as a toggle button, a title and a value, laid out in a grid. Its
 * settings are dependency properties. Changing DockPosition rebuilds the grid rows and columns so
 * the toggle sits above, below, left or right of the text. Changing TemperatureValue or
 * TemperatureUnit rewrites the value text. The value is read as Celsius and converted only for
 * display. A click on the inner toggle button is passed on through this control's own Click event.
 * WPF runs change callbacks only when a value really changes, so the default Dock.Left and the
 * default value 0 never run their handlers until another value is set.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using Norrano.Globalization.Temperature;
using Norrano.EnvironmentControl.Common.HardwareMonitor;

using MB.CPNT.EZTune.Utilities.Temperature;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Temperature Button
    /// 説明: 目標とする温度を表示するトグルボタンです
    /// </summary>
    public partial class TemperatureToggleButton : UserControl
    {
        /// <summary>
        /// Loads the markup that creates the grid, the toggle button and the text blocks that the
        /// handlers below rearrange and fill, so it must run before any of them.
        /// </summary>
        public TemperatureToggleButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Changing this rebuilds the layout through OnDockPositionChanged. Assigning Left to a new
        /// control changes nothing, because Left is already the default and the markup layout stays
        /// in place.
        /// </summary>
        public static readonly DependencyProperty DockPositionProperty =
            DependencyProperty.Register("DockPosition", typeof(Dock), typeof(TemperatureToggleButton),
            new PropertyMetadata(Dock.Left, new PropertyChangedCallback(OnDockPositionChanged)));

        /// <summary>
        /// Has no change callback, so setting it runs no code in this class.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(TemperatureToggleButton),
            new PropertyMetadata(false));

        /// <summary>
        /// An unset title reads as FanTextConverter.TXT_CPU, that is "CPU".
        /// </summary>
        public static readonly DependencyProperty TemperatureTitleProperty =
            DependencyProperty.Register("TemperatureTitle", typeof(string), typeof(TemperatureToggleButton),
            new PropertyMetadata(FanTextConverter.TXT_CPU));

        /// <summary>
        /// Changing this shows the current TemperatureValue again in the new unit. It does not
        /// change the stored value.
        /// </summary>
        public static readonly DependencyProperty TemperatureUnitProperty =
            DependencyProperty.Register("TemperatureUnit", typeof(TemperatureUnits), typeof(TemperatureToggleButton),
            new PropertyMetadata(TemperatureUnits.Celsius, new PropertyChangedCallback(OnTemperatureUnitChanged)));

        /// <summary>
        /// Read as Celsius. A change is checked against the range and formatted into the value
        /// text.
        /// </summary>
        public static readonly DependencyProperty TemperatureValueProperty =
            DependencyProperty.Register("TemperatureValue", typeof(double), typeof(TemperatureToggleButton),
            new PropertyMetadata(0d, new PropertyChangedCallback(OnTemperatureValueChanged)));

        /// <summary>
        /// Has no change callback and is only stored for whoever reads it.
        /// </summary>
        public static readonly DependencyProperty TemperatureInputIndexProperty =
            DependencyProperty.Register("TemperatureInputIndex", typeof(int), typeof(TemperatureToggleButton),
            new PropertyMetadata(0));

        /// <summary>
        /// Has no change callback and defaults to System_1.
        /// </summary>
        public static readonly DependencyProperty TemperatureInputPositionProperty =
            DependencyProperty.Register("TemperatureInputPosition", typeof(TemperatureInputPositions), typeof(TemperatureToggleButton),
            new PropertyMetadata(TemperatureInputPositions.System_1));

        /// <summary>
        /// Has no change callback, so the toggle's look is not tied to it here.
        /// </summary>
        public static readonly DependencyProperty ECControlStatusProperty =
            DependencyProperty.Register("ECControlStatus", typeof(bool), typeof(TemperatureToggleButton),
            new PropertyMetadata(false));

        /// <summary>
        /// Has no change callback and defaults to None.
        /// </summary>
        public static readonly DependencyProperty ComponentPositionProperty =
            DependencyProperty.Register("ComponentPosition", typeof(MotherboardLayoutComponentPositions), typeof(TemperatureToggleButton),
            new PropertyMetadata(MotherboardLayoutComponentPositions.None));


        /// <summary>
        /// Click Event
        /// </summary>
        public event RoutedEventHandler Click;

        /// <summary>
        /// Dock Position
        /// </summary>
        public Dock DockPosition
        {
            // These wrappers only call GetValue and SetValue. Bindings and styles set the
            // dependency property directly and skip the wrappers, so any reaction to a change
            // belongs in the static callbacks.
            get { return (Dock)this.GetValue(DockPositionProperty); }
            set { this.SetValue(DockPositionProperty, value); }
        }

        /// <summary>
        /// Is element checked?
        /// </summary>
        public bool IsChecked
        {
            get { return (bool)this.GetValue(IsCheckedProperty); }
            set { this.SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Temperature title
        /// </summary>
        public string TemperatureTitle
        {
            get { return (string)this.GetValue(TemperatureTitleProperty); }
            set { this.SetValue(TemperatureTitleProperty, value); }
        }

        /// <summary>
        /// Temperature Unit
        /// </summary>
        public TemperatureUnits TemperatureUnit
        {
            get { return (TemperatureUnits)this.GetValue(TemperatureUnitProperty); }
            set { this.SetValue(TemperatureUnitProperty, value); }
        }

        /// <summary>
        /// Temperature value
        /// </summary>
        public double TemperatureValue
        {
            get { return (double)this.GetValue(TemperatureValueProperty); }
            set { this.SetValue(TemperatureValueProperty, value); }
        }

        /// <summary>
        /// Temperature input index
        /// </summary>
        public int TemperatureInputIndex
        {
            get { return (int)this.GetValue(TemperatureInputIndexProperty); }
            set { this.SetValue(TemperatureInputIndexProperty, value); }
        }

        /// <summary>
        /// Temperature input position
        /// </summary>
        public TemperatureInputPositions TemperatureInputPosition
        {
            get { return (TemperatureInputPositions)this.GetValue(TemperatureInputPositionProperty); }
            set { this.SetValue(TemperatureInputPositionProperty, value); }
        }

        /// <summary>
        /// EC Control status
        /// </summary>
        public bool ECControlStatus
        {
            get { return (bool)this.GetValue(ECControlStatusProperty); }
            set { this.SetValue(ECControlStatusProperty, value); }
        }

        /// <summary>
        /// Component position
        /// </summary>
        public MotherboardLayoutComponentPositions ComponentPosition
        {
            get { return (MotherboardLayoutComponentPositions)this.GetValue(ComponentPositionProperty); }
            set { this.SetValue(ComponentPositionProperty, value); }
        }

        /// <summary>
        /// Click event
        /// </summary>
        /// <param name="e">Routed Event argument</param>
        protected void OnClick(RoutedEventArgs e)
        {
            // With no subscriber the click is dropped.
            if (null == Click) return;
            // Raised as a plain CLR event, so it does not bubble. The sender is this control, and
            // e is the inner button's unchanged event data.
            Click(this, e);
        }

        /// <summary>
        /// Toggle Button Click
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">events</param>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes the inner toggle button's click on, so callers subscribe to this control and
            // not to its parts.
            this.OnClick(e);
        }

        /// <summary>
        /// 顯示方式改變時觸發
        /// </summary>
        /// <param name="newDock">new dock position</param>
        private void HandleOnDockPosition(Dock newDock)
        {
            // Left, and any value that is not a defined Dock member, fall through to the Left
            // layout.
            switch (newDock)
            {
                case Dock.Top:
                    this.HandleOnDockPosition4Top();
                    break;
                case Dock.Bottom:
                    this.HandleOnDockPosition4Bottom();
                    break;
                case Dock.Right:
                    this.HandleOnDockPosition4Right();
                    break;
                case Dock.Left:
                default:
                    this.HandleOnDockPosition4Left();
                    break;
            }
        }
        /// <summary>
        /// Stacks three Auto rows in one column: toggle on top, then title, then value.
        /// </summary>
        private void HandleOnDockPosition4Top()
        {
            // remove original row/column definitions
            if (layoutRootGrid.RowDefinitions.Count > 0)
            {
                // Each layout adds its own definitions, so the old ones must go first. For
                // example, after Left (2 rows, 2 columns), skipping this would give Top five rows
                // plus the two old columns.
                layoutRootGrid.RowDefinitions.Clear();
            }
            if (layoutRootGrid.ColumnDefinitions.Count > 0)
            {
                layoutRootGrid.ColumnDefinitions.Clear();
            }
            // 1. row definitions
            RowDefinition newRowDef0 = new RowDefinition();
            newRowDef0.Height = new GridLength(1, GridUnitType.Auto);
            layoutRootGrid.RowDefinitions.Add(newRowDef0);
            RowDefinition newRowDef1 = new RowDefinition();
            newRowDef1.Height = new GridLength(1, GridUnitType.Auto);
            layoutRootGrid.RowDefinitions.Add(newRowDef1);
            RowDefinition newRowDef2 = new RowDefinition();
            newRowDef2.Height = new GridLength(1, GridUnitType.Auto);
            layoutRootGrid.RowDefinitions.Add(newRowDef2);
            // 2. Check box
            this.targetToggleButton.HorizontalAlignment = HorizontalAlignment.Left;
            this.targetToggleButton.VerticalAlignment = VerticalAlignment.Center;
            // Column 0 is the single column a grid uses when it has no column definitions, which
            // is the case after the clear above.
            Grid.SetRow(this.targetToggleButton, 0);
            Grid.SetColumn(this.targetToggleButton, 0);
            // 3. Title text
            this.titleTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
            this.titleTextBlock.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(this.titleTextBlock, 1);
            Grid.SetColumn(this.titleTextBlock, 0);
            // 4. Value text
            this.valueTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
            this.valueTextBlock.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(this.valueTextBlock, 2);
            Grid.SetColumn(this.valueTextBlock, 0);
        }
        /// <summary>
        /// Same three Auto rows as Top, in reverse order: title, then value, then the toggle at the
        /// bottom.
        /// </summary>
        private void HandleOnDockPosition4Bottom()
        {
            // remove original row/column definitions
            if (layoutRootGrid.RowDefinitions.Count > 0)
            {
                layoutRootGrid.RowDefinitions.Clear();
            }
            if (layoutRootGrid.ColumnDefinitions.Count > 0)
            {
                layoutRootGrid.ColumnDefinitions.Clear();
            }
            // 1. row definitions
            RowDefinition newRowDef0 = new RowDefinition();
            newRowDef0.Height = new GridLength(1, GridUnitType.Auto);
            layoutRootGrid.RowDefinitions.Add(newRowDef0);
            RowDefinition newRowDef1 = new RowDefinition();
            newRowDef1.Height = new GridLength(1, GridUnitType.Auto);
            layoutRootGrid.RowDefinitions.Add(newRowDef1);
            RowDefinition newRowDef2 = new RowDefinition();
            newRowDef2.Height = new GridLength(1, GridUnitType.Auto);
            layoutRootGrid.RowDefinitions.Add(newRowDef2);
            // 2. Check box
            this.targetToggleButton.HorizontalAlignment = HorizontalAlignment.Left;
            this.targetToggleButton.VerticalAlignment = VerticalAlignment.Center;
            // Row 2 puts the toggle under both text blocks.
            Grid.SetRow(this.targetToggleButton, 2);
            Grid.SetColumn(this.targetToggleButton, 0);
            // 3. Title text
            this.titleTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
            this.titleTextBlock.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(this.titleTextBlock, 0);
            Grid.SetColumn(this.titleTextBlock, 0);
            // 4. Value text
            this.valueTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
            this.valueTextBlock.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(this.valueTextBlock, 1);
            Grid.SetColumn(this.valueTextBlock, 0);
        }
        /// <summary>
        /// Two equal Star rows and two columns. The toggle sits in an Auto column that fits its
        /// width, and the text fills the Star column to its right.
        /// </summary>
        private void HandleOnDockPosition4Left()
        {
            // remove original row/column definitions
            if (layoutRootGrid.RowDefinitions.Count > 0)
            {
                layoutRootGrid.RowDefinitions.Clear();
            }
            if (layoutRootGrid.ColumnDefinitions.Count > 0)
            {
                layoutRootGrid.ColumnDefinitions.Clear();
            }
            // 1. row definitions
            RowDefinition newRowDef0 = new RowDefinition();
            // Star heights of 1 and 1 split the grid's height evenly between the title row and the
            // value row.
            newRowDef0.Height = new GridLength(1, GridUnitType.Star);
            layoutRootGrid.RowDefinitions.Add(newRowDef0);
            RowDefinition newRowDef1 = new RowDefinition();
            newRowDef1.Height = new GridLength(1, GridUnitType.Star);
            layoutRootGrid.RowDefinitions.Add(newRowDef1);
            // 2. Column definitions
            ColumnDefinition newColDef0 = new ColumnDefinition();
            newColDef0.Width = new GridLength(1, GridUnitType.Auto);
            layoutRootGrid.ColumnDefinitions.Add(newColDef0);
            ColumnDefinition newColDef1 = new ColumnDefinition();
            newColDef1.Width = new GridLength(1, GridUnitType.Star);
            layoutRootGrid.ColumnDefinitions.Add(newColDef1);
            // 3. Check box
            this.targetToggleButton.HorizontalAlignment = HorizontalAlignment.Left;
            this.targetToggleButton.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(this.targetToggleButton, 0);
            // The toggle takes only row 0, so it lines up with the title. The value row beneath it
            // in column 0 stays empty.
            Grid.SetColumn(this.targetToggleButton, 0);
            // 4. Title text
            this.titleTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
            this.titleTextBlock.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(this.titleTextBlock, 0);
            Grid.SetColumn(this.titleTextBlock, 1);
            // 5. Value text
            this.valueTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
            // Top alignment keeps the value close under the title instead of centred in its half
            // of the height.
            this.valueTextBlock.VerticalAlignment = VerticalAlignment.Top;
            Grid.SetRow(this.valueTextBlock, 1);
            Grid.SetColumn(this.valueTextBlock, 1);
        }
        /// <summary>
        /// Mirror of Left: the text fills Star column 0 and is aligned right toward the toggle in
        /// column 1.
        /// </summary>
        private void HandleOnDockPosition4Right()
        {
            // remove original row/column definitions
            if (layoutRootGrid.RowDefinitions.Count > 0)
            {
                layoutRootGrid.RowDefinitions.Clear();
            }
            if (layoutRootGrid.ColumnDefinitions.Count > 0)
            {
                layoutRootGrid.ColumnDefinitions.Clear();
            }
            // 1. row definitions
            RowDefinition newRowDef0 = new RowDefinition();
            newRowDef0.Height = new GridLength(1, GridUnitType.Star);
            layoutRootGrid.RowDefinitions.Add(newRowDef0);
            RowDefinition newRowDef1 = new RowDefinition();
            newRowDef1.Height = new GridLength(1, GridUnitType.Star);
            layoutRootGrid.RowDefinitions.Add(newRowDef1);
            // 2. Column definitions
            ColumnDefinition newColDef0 = new ColumnDefinition();
            newColDef0.Width = new GridLength(1, GridUnitType.Star);
            layoutRootGrid.ColumnDefinitions.Add(newColDef0);
            ColumnDefinition newColDef1 = new ColumnDefinition();
            // A fixed width of 22 device-independent units, not Auto as in Left, so the toggle
            // column does not size itself to the button.
            newColDef1.Width = new GridLength(22);
            layoutRootGrid.ColumnDefinitions.Add(newColDef1);
            // 3. Check box
            this.targetToggleButton.HorizontalAlignment = HorizontalAlignment.Right;
            this.targetToggleButton.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(this.targetToggleButton, 0);
            Grid.SetColumn(this.targetToggleButton, 1);
            // 4. Title text
            this.titleTextBlock.HorizontalAlignment = HorizontalAlignment.Right;
            this.titleTextBlock.VerticalAlignment = VerticalAlignment.Center;
            Grid.SetRow(this.titleTextBlock, 0);
            Grid.SetColumn(this.titleTextBlock, 0);
            // 5. Value text
            this.valueTextBlock.HorizontalAlignment = HorizontalAlignment.Right;
            this.valueTextBlock.VerticalAlignment = VerticalAlignment.Top;
            Grid.SetRow(this.valueTextBlock, 1);
            Grid.SetColumn(this.valueTextBlock, 0);
        }
        /// <summary>
        /// 顯示的溫度單位改變時觸發
        /// </summary>
        /// <param name="newTemperatureUnit">the type of new temperature unit</param>
        private void HandleOnTemperatureUnit(TemperatureUnits newTemperatureUnit)
        {
            // Uses the stored Celsius value again with the unit passed in, so switching units
            // never converts the stored value twice.
            this.HandleOnTemperatureValue(this.TemperatureValue, newTemperatureUnit);
        }
        /// <summary>
        /// 顯示的溫度數值改變時觸發
        /// </summary>
        /// <param name="newValue">new temperature value</param>
        private void HandleOnTemperatureValue(double newValue)
        {
            // Takes the unit from the property, so a value change is shown in whatever unit is
            // already selected.
            this.HandleOnTemperatureValue(newValue, this.TemperatureUnit);
        }
        /// <summary>
        /// 顯示的溫度數值改變時觸發
        /// </summary>
        /// <param name="newValue">new temperature value</param>
        /// <param name="currentUnit">current temperature unit</param>
        private void HandleOnTemperatureValue(double newValue, TemperatureUnits currentUnit)
        {
            string tempUnit = String.Empty;
            double tempNewValue = 0;

            // Checks the raw Celsius value before any conversion. Whatever IsOutOfRange rejects
            // shows "N/A" with no unit, and formatting is skipped.
            if (TemperatureRangeInspection.IsOutOfRange(newValue))
            {
                this.valueTextBlock.Text = "N/A";
                return;
            }

            if (currentUnit == TemperatureUnits.Fahrenheit)
            {
                tempUnit = TemperatureUnitConverter.FahrenheitUnit;
                // Only the displayed number is converted. TemperatureValue stays in Celsius, so
                // switching back to Celsius shows the original number.
                tempNewValue = TemperatureUnitConverter.CelsiusToFahrenheit(newValue);
            }
            else
            {
                // Any unit other than Fahrenheit, including Celsius, shows the raw value with the
                // Celsius suffix.
                tempUnit = TemperatureUnitConverter.CelsiusUnit;
                tempNewValue = newValue;
            }

            // Rounds to one decimal and adds the unit with no space. For example, 45.26 with the
            // Celsius suffix gives "45.3" followed by that suffix. String.Format uses the current
            // culture, so the decimal separator can be a comma.
            this.valueTextBlock.Text = String.Format("{0:0.0}{1}", tempNewValue, tempUnit);
        }

        /// <summary>
        /// Static, as dependency-property callbacks must be. It routes the new Dock to the instance
        /// whose property changed.
        /// </summary>
        private static void OnDockPositionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            TemperatureToggleButton ucObj = null;
            Dock newDock = Dock.Left;
            ucObj = obj as TemperatureToggleButton;
            // Returns quietly if the changed object is not a TemperatureToggleButton.
            if (null == ucObj) return;
            try
            {
                newDock = (Dock)args.NewValue;
                // Any exception from the cast or from rebuilding the layout is caught below and
                // discarded, so the caller sees no error.
                ucObj.HandleOnDockPosition(newDock);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Routes a unit change to the instance, which shows the current value again in the new
        /// unit.
        /// </summary>
        private static void OnTemperatureUnitChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            TemperatureToggleButton ucObj = null;
            TemperatureUnits newTemperatureUnit = default(TemperatureUnits);
            ucObj = obj as TemperatureToggleButton;
            if (null == ucObj) return;
            try
            {
                newTemperatureUnit = (TemperatureUnits)args.NewValue;
                // Exceptions from the cast or the formatting are caught below and discarded.
                ucObj.HandleOnTemperatureUnit(newTemperatureUnit);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Routes a value change to the instance. The unit comes from the instance's current
        /// TemperatureUnit.
        /// </summary>
        private static void OnTemperatureValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            TemperatureToggleButton ucObj = null;
            double newTemperatureValue = 0;
            ucObj = obj as TemperatureToggleButton;
            if (null == ucObj) return;
            try
            {
                newTemperatureValue = (double)args.NewValue;
                // Exceptions from the cast, the range check or the formatting are caught below and
                // discarded, leaving the last text shown.
                ucObj.HandleOnTemperatureValue(newTemperatureValue);
            }
            catch (Exception)
            {
            }
        }
    }
}
