/*
 * Registers the panel's dependency properties and routed event, and sends each property change
 * through a static callback. Each callback casts the sender, reads the new value and hands it to
 * an instance method, logging any exception instead of letting it escape. FormFactor and
 * TemperatureInputCount changes also set IsEnabled according to whether the position layout
 * succeeds. A dispatcher timer polls hardware monitor data: it creates its control module on the
 * first tick and restarts itself only after a non-empty read has been shown without error. Helpers
 * cache temperature-input titles per index, map the motherboard LED number to a form factor,
 * convert indexes for graphics-card inputs and test for a graphics card.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using MB.CPNT.EZTune.Utilities;

using System.Windows.Threading;
using Norrano.Diagnostics;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.SIV.UnifiedManagement;
using Norrano.SIV.UnifiedManagement.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.HardwareMonitor.Hardware.GraphicsCard;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.SystemInformation.Mainboard;
using Norrano.Globalization.Temperature;

namespace MB.CPNT.EZTune.Fan
{
	/// <summary>
	/// Interaction logic for FanPositionTemperatureInPanel.xaml
	/// </summary>
	public partial class FanPositionTemperatureInPanel : UserControl
	{
		/// <summary>
		/// Bubbles up the element tree, and handlers must match the
		/// TemperatureInputSelectionChangedRoutedEventHandler signature.
		/// </summary>
		public static readonly RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent("LocationChanged",
                                                                                            RoutingStrategy.Bubble, typeof(TemperatureInputSelectionChangedRoutedEventHandler),
                                                                                            typeof(FanPositionTemperatureInPanel));
        /// <summary>
        /// Defaults to -1. WPF runs OnFanControlIndexChanged only when the value really changes, so
        /// nothing is forwarded until a different index is set.
        /// </summary>
        public static readonly DependencyProperty FanControlIndexProperty = DependencyProperty.Register("FanControlIndex",
                                                                                            typeof(Int32), typeof(FanPositionTemperatureInPanel),
                                                                                            new UIPropertyMetadata(-1, new PropertyChangedCallback(OnFanControlIndexChanged)));
        /// <summary>
        /// Has no change callback, so a new Title only reaches whatever binds to it.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
                                                                                            typeof(string), typeof(FanPositionTemperatureInPanel),
                                                                                            new UIPropertyMetadata("Temperature"));
        /// <summary>
        /// Unsigned 64-bit with a default of 0, and every change is passed to
        /// ChangeImage4HealthNumber.
        /// </summary>
        public static readonly DependencyProperty HealthNumberProperty = DependencyProperty.Register("HealthNumber",
                                                                                            typeof(UInt64), typeof(FanPositionTemperatureInPanel),
                                                                                            new UIPropertyMetadata((UInt64)0, new PropertyChangedCallback(OnHealthNumberChanged)));
        /// <summary>
        /// Defaults to ATX. Setting ATX on a fresh panel triggers nothing, because the value does
        /// not change and the callback is not called.
        /// </summary>
        public static readonly DependencyProperty FormFactorProperty = DependencyProperty.Register("FormFactor",
                                                                                            typeof(MotherboardFormFactors), typeof(FanPositionTemperatureInPanel),
                                                                                            new UIPropertyMetadata(MotherboardFormFactors.ATX, new PropertyChangedCallback(OnFormFactorChanged)));
        /// <summary>
        /// Defaults to -1, and changes go to HandleOnSelectedIndex.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex",
                                                                                            typeof(int), typeof(FanPositionTemperatureInPanel),
                                                                                            new UIPropertyMetadata(-1, new PropertyChangedCallback(OnSelectedIndexChanged)));
        /// <summary>
        /// Defaults to 9. A different count reruns the count-based layout and sets IsEnabled from
        /// its result.
        /// </summary>
        public static readonly DependencyProperty TemperatureInputCountProperty = DependencyProperty.Register("TemperatureInputCount",
                                                                                            typeof(int), typeof(FanPositionTemperatureInPanel),
                                                                                            new UIPropertyMetadata(9, new PropertyChangedCallback(OnTemperatureInputCountChanged)));
		/// <summary>
		/// Has no change callback.
		/// </summary>
		public static readonly DependencyProperty TemperatureUnitProperty = DependencyProperty.Register("TemperatureUnit", typeof(TemperatureUnits),
																							typeof(FanPositionTemperatureInPanel),
																							new UIPropertyMetadata(TemperatureUnits.Celsius));

        /// <summary>
        /// Starts collapsed and has no change callback.
        /// </summary>
        public static readonly DependencyProperty ComboBoxVisibilityProperty = DependencyProperty.Register("ComboBoxVisibility",
                                                                                            typeof(Visibility), typeof(FanPositionTemperatureInPanel),
                                                                                            new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Retrieve temperature input title
        /// </summary>
        /// <param name="temperatureInputIndex"></param>
        /// <param name="pTitle"></param>
        private void RetrieveTemperatureTitle(int temperatureInputIndex, out string pTitle)
        {
            // Falls back to "CPU" whenever no title is fetched, for example when the index maps to
            // neither a motherboard nor a graphics card.
            string _tmpStr = "CPU";
            ProductDeviceTypes _pductDeviceType = ProductDeviceTypes.None;
            ControlFanManagement _instance = null;

            pTitle = "CPU";

            // Without the management instance the caller gets "CPU" and the cache is left
            // untouched.
            _instance = ControlFanManagement.Instance;
            if (_instance == null)
                return;

            // The very first lookup creates the cache and stores whatever title the manager
            // returns for that index, without checking its device type. Later misses go through
            // the device-type switch below.
            if (m_temperatureTitleTable == null)
            {
                m_temperatureTitleTable = new Dictionary<int, string>();
                _instance.GetSensorTitle(SensorTypes.Temperature, temperatureInputIndex, out _tmpStr);
                m_temperatureTitleTable.Add(temperatureInputIndex, _tmpStr);

                pTitle = _tmpStr;
                return;
            }


            // A cache hit returns at once. On a miss, TryGetValue sets pTitle to null, which the
            // last line overwrites.
            if (m_temperatureTitleTable.TryGetValue(temperatureInputIndex, out pTitle) == true)
                return;


            // Only motherboard titles are fetched and cached. A graphics-card index gets "VGA" and
            // passes through this switch again on every call, and other device types get "CPU".
            _pductDeviceType = SmartFanMultiCurveConfigConverter.ToProductDeviceType(temperatureInputIndex);
            switch (_pductDeviceType)
            {
                case ProductDeviceTypes.Motherboard:
                    _instance.GetSensorTitle(SensorTypes.Temperature, temperatureInputIndex, out _tmpStr);
                    // Add cannot hit a duplicate key here, because TryGetValue has just missed
                    // this index.
                    m_temperatureTitleTable.Add(temperatureInputIndex, _tmpStr);
                    break;
                case ProductDeviceTypes.GraphicsCards:
                    _tmpStr = "VGA";
                    break;
                default:
                    // Do nothing
                    break;
            }


            pTitle = _tmpStr;
        }



        /// <summary>
        /// Check HardwareMonitor timer has been executed
        /// </summary>
        /// <returns>
        /// 		<c>true</c> has been executed;otherwise, <c>false</c> is not executed
        /// </returns>
        private bool CheckRunning4HardwareMonitorTimer()
        {
            // A timer that was never created counts as not running.
            if (m_hardwareMonitorDispatcherTimer == null)
            {
                return false;
            }

            return m_hardwareMonitorDispatcherTimer.IsEnabled;
        }

        /// <summary>
        /// Hardware monitor timer tick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HardwareMonitorDispatcherTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer _dispatcherTimer = null;
            HardwareMonitoredDataCollection _monitoredData = null;

            _dispatcherTimer = sender as DispatcherTimer;
            if (_dispatcherTimer == null)
            {
                return;
            }
            // Stopping first means the next interval is counted from the end of this tick's work,
            // since Start restarts the countdown.
            _dispatcherTimer.Stop();

            try
            {
                if (m_hardwareMonitorControlManager == null)
                {
                    // Created on the first tick and reused afterwards; Initialize runs only when
                    // the module's source is not already Norrano.
                    m_hardwareMonitorControlManager = new HardwareMonitorControlModule();
                    if (m_hardwareMonitorControlManager.SourceType != HardwareMonitorSourceTypes.HwRegister)
                    {
                        m_hardwareMonitorControlManager.Initialize(HardwareMonitorSourceTypes.HwRegister);
                    }
                }
                // A new collection is created on every tick before being passed by reference for
                // filling.
                _monitoredData = new HardwareMonitoredDataCollection();

                m_hardwareMonitorControlManager.GetCurrentMonitoredData(ref _monitoredData, false, false);

                // An empty read returns before Start, so the timer stays stopped and polling ends
                // until something starts it again.
                if (_monitoredData.Count == 0)
                {
                    return;
                }

                ShowHardwareMonitor(_monitoredData);

                // Because the restart comes only after a successful display, an exception while
                // reading or showing data also leaves the timer stopped, with the error logged.
                _dispatcherTimer.Start();
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex, EventLogEntryType.Error);
            }

        }

        private bool CheckGpuCardExist()
        {
            bool _bRet = false;

            // The result is true only when both the launcher check and the WMI video controller
            // check pass. The WMI check is skipped once the first one fails.
            _bRet = GpuSensordLauncher.Exists();

            if (_bRet == false)
            {
                return _bRet;
            }

            WmiVideoControllerCheck _wmiVideoControllerCheck = new WmiVideoControllerCheck();
            _bRet = _wmiVideoControllerCheck.IsAnyExist();


            return _bRet;
        }

        private int ToVgaTemperatureInputIndex(int targetTemperatureInputIndex)
        {
            int? _vgaIndex = null;


            //
            // Convert thermal location index
            _vgaIndex = SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection(ProductDeviceTypes.GraphicsCards, targetTemperatureInputIndex);

            // A null result from the converter comes back as 0, the same value that a real mapping
            // to index 0 would give.
            return _vgaIndex.GetValueOrDefault();
        }

        /// <summary>
        /// Retrieve form factor base on LED Number
        /// </summary>
        /// <param name="pCurrentFormFactor">The member to receive Motherboard form factor</param>
        /// <returns>
        /// 		<c>true</c> current type found, <c>flase</c> an unexpect form factor type found.
        ///</returns>
        private bool RetrieveFormFactorByLedID(out MotherboardFormFactors pCurrentFormFactor)
        {
            bool _bRet = false;
            UInt64 _ledNumber = 0;


            // The out value is ATX on every false return, so a caller that reads it after a
            // failure still gets ATX.
            pCurrentFormFactor = MotherboardFormFactors.ATX;
            MotherboardGroupNumber.Instance.GetLedNumber(out _ledNumber);
            // An LED number of 0 is treated as unavailable, and the method returns false.
            if (_ledNumber == 0)
            {
                return _bRet;
            }


            _bRet = true;
            MotherboardLedInfo _ledInfo = new MotherboardLedInfo(_ledNumber);
            // ATX and ATX_MicroATX both map to ATX. Any other LED form factor makes the method
            // return false while the out value stays ATX.
            switch (_ledInfo.FormFactor)
            {
                case MotherboardLedFormFactors.ATX:
                case MotherboardLedFormFactors.ATX_MicroATX:
                    pCurrentFormFactor = MotherboardFormFactors.ATX;
                    break;
                case MotherboardLedFormFactors.AmpmITX:
                    pCurrentFormFactor = MotherboardFormFactors.AmpmITX;
                    break;
                case MotherboardLedFormFactors.SFF:
                    pCurrentFormFactor = MotherboardFormFactors.SFF;
                    break;
                default:
                    _bRet = false;
                    break;
            }

            return _bRet;
        }

        /// <summary>
        /// Occurs when fan control index changed
        /// </summary>
        /// <param name="obj">Sender</param>
        /// <param name="args">Event argument</param>
        private static void OnFanControlIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel _sender = null;
            Int32 _fanControlIndex = 0;


            _sender = obj as FanPositionTemperatureInPanel;
            if (_sender == null)
            {
                return;
            }


            // The property already holds its new value when this runs. A failure in the handler is
            // only logged, so the value and the panel's state can disagree.
            try
            {
                _fanControlIndex = (int)args.NewValue;

                _sender.HandleOnFanControlIndexChanged(_fanControlIndex);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 当 <see cref="P:FanPositionTemperatureInPanel.HealthNumber"/> 發生變化時，會呼叫這個方法
        /// </summary>
        /// <param name="obj">Sender</param>
        /// <param name="args">Provides data for property-changed events.</param>
        private static void OnHealthNumberChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel _sender = null;
            UInt64 _healthNumber = 0;


            _sender = obj as FanPositionTemperatureInPanel;
            if (_sender == null)
            {
                return;
            }


            try
            {
                _healthNumber = (UInt64)args.NewValue;
                // The stored value is not touched here; only the image is refreshed for it.
                _sender.ChangeImage4HealthNumber(_healthNumber);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 當 <see cref="P:FanPositionTemperatureInPanel.FormFactor"/> 發生變化時，會呼叫這個方法
        /// </summary>
        /// <param name="obj">Sender</param>
        /// <param name="args">Provides data for property-changed events.</param>
        private static void OnFormFactorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel _sender = null;
            MotherboardFormFactors _formFactor = MotherboardFormFactors.ATX;


            _sender = obj as FanPositionTemperatureInPanel;
            if (_sender == null)
            {
                return;
            }


            try
            {
                _formFactor = (MotherboardFormFactors)args.NewValue;


                // The image changes first, even if the layout step below then fails.
                _sender.ChangeImage4FormFactor(_formFactor);
                // This decision uses GroupIdentificationDescription.TemperatureInputCount, not the
                // panel's own TemperatureInputCount property, and a count of 0 or less disables
                // the panel.
                if (_sender.GroupIdentificationDescription.TemperatureInputCount > 0)
                {
                    // Enabling before retrying the layout lets a panel that an earlier failure
                    // disabled recover when the new form factor lays out correctly.
                    if (_sender.IsEnabled == false)
                    {
                        _sender.IsEnabled = true;
                    }

                    // Calls the overload that takes the form factor and the description, and a
                    // false result disables the panel again.
                    if (!_sender.ChangePosition4TemperatureInputCount(_formFactor, _sender.GroupIdentificationDescription))
                    {
                        _sender.IsEnabled = false;
                    }
                }
                else
                {
                    _sender.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Occurs when selected index changed
        /// </summary>
        /// <param name="obj">Sender</param>
        /// <param name="args">Event argument</param>
        private static void OnSelectedIndexChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel _sender = null;
            Int32 _selectedIndex = 0;


            _sender = obj as FanPositionTemperatureInPanel;
            if (_sender == null)
            {
                return;
            }


            try
            {
                _selectedIndex = (int)args.NewValue;

                // The cast assumes an int, which matches the type SelectedIndexProperty was
                // registered with.
                _sender.HandleOnSelectedIndex(_selectedIndex);
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString());
            }
        }

        private static void OnTemperatureInputCountChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanPositionTemperatureInPanel _sender = null;
            Int32 _temperatureInputCount = 0;


            _sender = obj as FanPositionTemperatureInPanel;
            if (_sender == null)
            {
                return;
            }


            try
            {
                _temperatureInputCount = (int)args.NewValue;


                // IsEnabled follows the layout result for the new count. For example, a count for
                // which ChangePosition4TemperatureInputCount returns false leaves the panel
                // disabled until a later change succeeds.
                if (_sender.ChangePosition4TemperatureInputCount(_temperatureInputCount) == true)
                {
                    _sender.IsEnabled = true;
                }
                else
                {
                    _sender.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString());
            }
        }

    }
}
