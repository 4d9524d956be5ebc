/*
 * Shows a fan curve preview. A SmartFanDataPointSet assigned to Configuration is converted into
 * workload-temperature pairs and loaded into UcFanLinePlotModel, and TemperatureInValue drives the
 * temperature readout and the duty read back from that curve. Both property callbacks end in
 * HandleOnTemperatureInValueChanged, which writes the temperature text first and then moves the
 * plot's temperature and shows the resulting workload. The readout unit comes from the plot model,
 * not from this panel's TemperatureUnit property. Exceptions in the callbacks are swallowed
 * without logging, so a failed refresh leaves the previous text on screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.SolroDor.Fan;
using Norrano.Globalization.Temperature;


namespace MB.CPNT.EZTune.Fan
{
	/// <summary>
	/// Interaction logic for FanPreviewPanel.xaml
	/// </summary>
	public partial class FanPreviewPanel : UserControl
	{
		/// <summary>
		/// Has no change callback, and the CLR setter is private.
		/// </summary>
		public static readonly DependencyProperty FanControlIndexProperty = DependencyProperty.Register("FanControlIndex", typeof(int),
																							typeof(FanPreviewPanel), new PropertyMetadata(0));
		/// <summary>
		/// Defaults to 2, with no change callback and a private CLR setter.
		/// </summary>
		public static readonly DependencyProperty TemperatureInIndexProperty = DependencyProperty.Register("TemperatureInIndex", typeof(int),
																							typeof(FanPreviewPanel), new PropertyMetadata(2));
		/// <summary>
		/// The callback doesn't run for the 0 default, so the readouts stay empty until this value
		/// first changes; InvalidatePlot and HandleOnConfigurationChanged also call this callback directly.
		/// </summary>
		public static readonly DependencyProperty TemperatureInValueProperty = DependencyProperty.Register("TemperatureInValue", typeof(float),
																							typeof(FanPreviewPanel), new PropertyMetadata(0.0F, new PropertyChangedCallback(OnTemperatureInValueChanged)));

        /// <summary>
        /// Has no change callback. ShowTemperatureValue takes its unit from UcFanLinePlotModel
        /// instead of from this property.
        /// </summary>
        public static readonly DependencyProperty TemperatureUnitProperty = DependencyProperty.Register("TemperatureUnit", typeof(TemperatureUnits),
                                                                                            typeof(FanPreviewPanel), new PropertyMetadata(TemperatureUnits.Celsius));

		/// <summary>
		/// Has no change callback. The duty text that ShowFanPwmValue writes is read from
		/// UcFanLinePlotModel.
		/// </summary>
		public static readonly DependencyProperty FanSpeedValueProperty = DependencyProperty.Register("FanSpeedValue", typeof(float),
																							typeof(FanPreviewPanel), new PropertyMetadata(0.0F));
		/// <summary>
		/// The default instance in the metadata is shared by every panel that has no value of its
		/// own. Since the callback does not run for a default, the plot stays unset until
		/// Configuration is assigned.
		/// </summary>
		public static readonly DependencyProperty ConfigurationProperty = DependencyProperty.Register("Configuration", typeof(SmartFanDataPointSet),
																							typeof(FanPreviewPanel), new PropertyMetadata(new SmartFanDataPointSet(), new PropertyChangedCallback(OnConfigurationChanged)));


		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string),
																							typeof(FanPreviewPanel), new PropertyMetadata("STATUS"));
		public static readonly DependencyProperty TemperatureTitleProperty = DependencyProperty.Register("TemperatureTitle", typeof(string),
																							typeof(FanPreviewPanel), new PropertyMetadata("CPU Temperature"));
		public static readonly DependencyProperty FanDutyCycleTitleProperty = DependencyProperty.Register("FanDutyCycleTitle", typeof(string),
																							typeof(FanPreviewPanel), new PropertyMetadata("Fan Duty Cycle"));

        public static readonly DependencyProperty TemperatureAxisTitleProperty = DependencyProperty.Register("TemperatureAxisTitle", typeof(string),
																							typeof(FanPreviewPanel), new PropertyMetadata("Temperature"));
		public static readonly DependencyProperty WorkloadAxisTitleProperty = DependencyProperty.Register("WorkloadAxisTitle", typeof(string),
																							typeof(FanPreviewPanel), new PropertyMetadata("Workload"));
		public static readonly DependencyProperty NoiseLevelTitleProperty = DependencyProperty.Register("NoiseLevelTitle", typeof(string),
																							typeof(FanPreviewPanel), new PropertyMetadata("Noise Level"));
		public static readonly DependencyProperty NoiseLevelValueProperty = DependencyProperty.Register("NoiseLevelValue", typeof(float),
																							typeof(FanPreviewPanel), new PropertyMetadata(0.0F));

		/// <summary>
		/// The noise level row starts collapsed and has no change callback.
		/// </summary>
		public static readonly DependencyProperty NoiseLevelVisibilityProperty = DependencyProperty.Register("NoiseLevelVisibility", typeof(Visibility),
																							typeof(FanPreviewPanel), new PropertyMetadata(Visibility.Collapsed));

		public FanPreviewPanel()
		{
			InitializeComponent();
			Loaded += FanPreviewPanel_Loaded;
			Unloaded += FanPreviewPanel_Unloaded;
		}

		private void FanPreviewPanel_Loaded(object sender, RoutedEventArgs e)
		{
		}

		private void FanPreviewPanel_Unloaded(object sender, RoutedEventArgs e)
		{
		}

        #region Temperature

		public int FanControlIndex
		{
			get { return (int)GetValue(FanControlIndexProperty); }
			private set { SetValue(FanControlIndexProperty, value); }
		}

		public int TemperatureInIndex
		{
			get { return (int)GetValue(TemperatureInIndexProperty); }
			private set { SetValue(TemperatureInIndexProperty, value); }
		}

		/// <summary>
		/// Setting a different value refreshes both readouts through OnTemperatureInValueChanged,
		/// and the value is treated as Celsius.
		/// </summary>
		public float TemperatureInValue
		{
			get { return (float)GetValue(TemperatureInValueProperty); }
			set { SetValue(TemperatureInValueProperty, value); }
		}

        public TemperatureUnits TemperatureUnit
        {
            get
            {
                return (TemperatureUnits)GetValue(TemperatureUnitProperty);
            }
            set
            {
                SetValue(TemperatureUnitProperty, value);
            }
        }
        #endregion

        #region Fan Speed
        public float FanSpeedValue
		{
			get { return (float)GetValue(FanSpeedValueProperty); }
			set { SetValue(FanSpeedValueProperty, value); }
		}
        #endregion

        #region Configuration

        /// <summary>
        /// Assigning a different set rebuilds the curve, while assigning null leaves the previous
        /// curve and readouts in place.
        /// </summary>
        public SmartFanDataPointSet Configuration
		{
			get { return (SmartFanDataPointSet)GetValue(ConfigurationProperty); }
			set { SetValue(ConfigurationProperty, value); }
		}
        #endregion

        #region Display String
		public string Header
		{
			get { return (string)GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}

		public string TemperatureTitle
		{
			get { return (string)GetValue(TemperatureTitleProperty); }
			set { SetValue(TemperatureTitleProperty, value); }
		}

		public string FanDutyCycleTitle
		{
			get { return (string)GetValue(FanDutyCycleTitleProperty); }
			set { SetValue(FanDutyCycleTitleProperty, value); }
		}

		public string TemperatureAxisTitle
		{
			get { return (string)GetValue(TemperatureAxisTitleProperty); }
			set { SetValue(TemperatureAxisTitleProperty, value); }
		}
		public string WorkloadAxisTitle
		{
			get { return (string)GetValue(WorkloadAxisTitleProperty); }
			set { SetValue(WorkloadAxisTitleProperty, value); }
		}

		public string NoiseLevelTitle
		{
			get { return (string)GetValue(NoiseLevelTitleProperty); }
			set { SetValue(NoiseLevelTitleProperty, value); }
		}
		public float NoiseLevelValue
		{
			get { return (float)GetValue(NoiseLevelValueProperty); }
			set { SetValue(NoiseLevelValueProperty, value); }
		}
		public Visibility NoiseLevelVisibility
		{
			get { return (Visibility)GetValue(NoiseLevelVisibilityProperty); }
			set { SetValue(NoiseLevelVisibilityProperty, value); }
		}
        #endregion

		/// <summary>
		/// Re-Draw diagram view
		/// </summary>
		/// <param name="updateData">
		/// <c>true</c> update plot model data, <c>false</c> use original data
		/// </param>
		public void InvalidatePlot(bool updateData = true)
		{
            // OnTemperatureInValueChanged runs with the current value, so the temperature text and
            // duty are recomputed while the value stays as it is.
            OnTemperatureInValueChanged(this, new DependencyPropertyChangedEventArgs(TemperatureInValueProperty, TemperatureInValue, TemperatureInValue));
		}

        #region Temperature Hardware Monitoring
		/// <summary>
		/// Runs the same two steps in the same order as HandleOnTemperatureInValueChanged.
		/// </summary>
		private void ShowHardwareMonitor(double temperatureValue)
		{
			// Show temperature or fan speed via hardware monitoring
			ShowTemperatureValue(temperatureValue);
            ShowFanPwmValue(temperatureValue);
		}
		/// <summary>
		/// Show Fan ?'s PWM value
		/// </summary>
		/// <param name="temperatureValue"></param>
		private void ShowFanPwmValue(double temperatureValue)
		{
            // The temperature must be set before WorkloadValue is read, so that the duty shown
            // belongs to this temperature. F0 rounds, so a workload of 42.6 shows as 43.
            UcFanLinePlotModel.TemperatureValue = temperatureValue;
            DutyValueTextBox.Text = $"{UcFanLinePlotModel.WorkloadValue:F0}";
		}

		/// <summary>
		/// Show temperature with format
		/// </summary>
		/// <param name="temperatureValue">Temperture value</param>
		private void ShowTemperatureValue(double temperatureValue)
		{
			TemperatureUnits _temperatureUnit = TemperatureUnits.Celsius;
			CultureInfo _enUsCultureInfo = new CultureInfo("en-US");
			double _newValue = 0;
			string _unit = string.Empty;
			string _format = string.Empty;

			// Without a plot model the readout falls back to Celsius.
			if (UcFanLinePlotModel != null)
			{
				_temperatureUnit = UcFanLinePlotModel.TemperatureUnit;
			}

			// Only Fahrenheit is converted and shown with two decimals. Celsius, and any other
			// unit, shows the input unchanged with no decimals, so 45.6 becomes 46.
			if (_temperatureUnit != TemperatureUnits.Celsius && _temperatureUnit == TemperatureUnits.Fahrenheit)
			{
				_newValue = TemperatureUnitConverter.CelsiusToFahrenheit(temperatureValue);
				_unit = TemperatureUnitConverter.FahrenheitUnit;
				_format = "{0:F2}";
			}
			else
			{
				_newValue = temperatureValue;
				_unit = TemperatureUnitConverter.CelsiusUnit;
				_format = "{0:F0}";
			}
			// string.Format uses the current culture, so the Fahrenheit decimal separator follows
			// the user's locale, unlike the en-US comparison below.
			TemperatureValueTextBox.Text = string.Format(_format, _newValue);

			// Saving time from repeated assign property value.
			// No changed, no to do assigning.
			if (string.Compare(TemperatureUnitTextBlock.Text, _unit, true,
								_enUsCultureInfo) != 0)
			{
				TemperatureUnitTextBlock.Text = _unit;
			}
		}
        #endregion

        #region Bindable Property Changed Event Handlers
		/// <summary>
		/// Occur when <see cref="P:FanPreviewPanel.TemperatureInValue"/> changed
		/// </summary>
		/// <param name="newTemperatureInValue">Temperature value</param>
		private void HandleOnTemperatureInValueChanged(float newTemperatureInValue)
		{
			double _newValue = 0.0;

			_newValue = newTemperatureInValue;
			// Both readouts get the same Celsius value. ShowTemperatureValue converts only for
			// display, so the plot model still receives Celsius.
			ShowTemperatureValue(_newValue);
			ShowFanPwmValue(_newValue);
		}

		/// <summary>
		/// Handling configuration changed.
		/// </summary>
		/// <param name="newEventArgs">Event data</param>
		private void HandleOnConfigurationChanged(SmartFanDataPointSet newEventArgs)
		{
			List<WorkloadTemperaturePair> _pairList = null;
            FanConfigMode _mode = FanConfigMode.SmartFanMode;
            

			// No process
			if (newEventArgs == null)
			{
				// A null set returns here, so the curve and readouts from the previous
				// configuration stay as they were.
				return;
			}

			// The pair list is rebuilt from scratch for every configuration change, always in
			// SmartFanMode.
			_pairList = new List<WorkloadTemperaturePair>();
			WorkloadTemperaturePairConverter.To(_mode, newEventArgs, true, ref _pairList);
			UcFanLinePlotModel.Setup(_pairList, 1.0, true);
            
            // Line refresh can be executed
            UcFanLinePlotModel.TemperatureValue += 1;
            UcFanLinePlotModel.TemperatureValue -= 1;

            // Information need to be updated
            // Runs after Setup, so ShowFanPwmValue reads the duty from the new curve.
            OnTemperatureInValueChanged(this, new DependencyPropertyChangedEventArgs(TemperatureInValueProperty, TemperatureInValue, TemperatureInValue));

		}
        #endregion

        #region Dependency Property Changed Events

		private static void OnTemperatureInValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			FanPreviewPanel _sender = null;
			float _newValue = 0.0F;

			_sender = obj as FanPreviewPanel;
			if (_sender == null)
			{
				return;
			}


			try
			{
				// The value is unboxed as float, the type TemperatureInValueProperty was
				// registered with. The direct calls pass the current value as both the old and the
				// new value.
				_newValue = (float)args.NewValue;

				_sender.HandleOnTemperatureInValueChanged(_newValue);
			}
			catch (Exception)
			{
			}
		}

		private static void OnConfigurationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			FanPreviewPanel _sender = null;

			SmartFanDataPointSet _configuration = null;

			_sender = obj as FanPreviewPanel;
			if (_sender == null)
			{
				return;
			}

			try
			{
				// A null value passes the cast and is then ignored by
				// HandleOnConfigurationChanged.
				_configuration = (SmartFanDataPointSet)args.NewValue;
				_sender.HandleOnConfigurationChanged(_configuration);
			}
			catch (Exception)
			{
			}
		}
        #endregion
	}
}
