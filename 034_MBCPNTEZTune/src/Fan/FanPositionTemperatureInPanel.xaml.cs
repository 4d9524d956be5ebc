/*
 * Shows a motherboard picture with temperature-sensor toggle buttons placed on a canvas, and lets
 * the user pick which sensor input a fan follows. HealthNumber is decoded by vendor into a form
 * factor and a group description, which sets TemperatureInputCount. That count drives the
 * vendor-specific layout methods, which fill each button's index, title, enablement, visibility
 * and canvas position. A click on a button updates Title and SelectedIndex and raises
 * LocationChanged. GroupIdentificationDescription is created in the constructor from the processor
 * vendor and must exist before decoding copies into it. Start runs a three-second DispatcherTimer
 * only once HealthNumber is above 65535.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Norrano;
using Norrano.Processor;
using Norrano.Engine;
using Norrano.Engine.EnvironmentControl;
using Norrano.VeldeNo.Common;
using Norrano.EnvironmentControl.Common;
using Norrano.Engine.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.Globalization.Temperature;
using MB.CPNT.EZTune.Utilities;
using MB.CPNT.EZTune.Utilities.Processor;
using MB.CPNT.EZTune.Utilities.Temperature;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// FanPositionTemperatureInPanel.xaml 的交互逻辑
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        private Norrano.Engine.EnvironmentControl.HardwareMonitor.HardwareMonitorControlModule m_hardwareMonitorControlManager = null;
        /// <summary>
        /// Created lazily by Start and kept after Stop, so one instance and one Tick subscription
        /// serve every start/stop cycle.
        /// </summary>
        private DispatcherTimer m_hardwareMonitorDispatcherTimer = null;

        private Dictionary<int, string> m_temperatureTitleTable = null;
        private List<int> m_temperatureVisibleTable = null;

        /// <summary>
        /// Hidden stops drawing the element but keeps its layout space; Collapsed, below, also
        /// gives up the space.
        /// </summary>
        private const Visibility VISIBILITY_UNUSED_CONTROL = Visibility.Hidden;
        private const Visibility VISIBILITY_USED_DISABLE_CONTROL = Visibility.Collapsed;



        #region Events

        // LocationChangedEvent is declared once, in FanPositionTemperatureInPanel.PropertiesAndMonitoring.cs.

        public event TemperatureInputSelectionChangedRoutedEventHandler LocationChanged
        {
            // Handlers go into the element's routed-event store under LocationChangedEvent, the
            // same identifier OnLocationChanged raises.
            add { AddHandler(LocationChangedEvent, value); }
            remove { RemoveHandler(LocationChangedEvent, value); }
        }

        #endregion



        /// <summary>
        /// Flips to true on the first Loaded event and never back, because Unloaded does nothing;
        /// re-adding the control to a tree does not repeat the deferred layout.
        /// </summary>
        public bool HasLoaded { get; protected set; }

        #region Fan Control Index


        public int FanControlIndex
        {
            get { return (int)GetValue(FanControlIndexProperty); }
            set { SetValue(FanControlIndexProperty, value); }
        }

        #endregion


        #region Title


        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        #endregion



        /// <summary>
        /// Holds a MotherboardGroupIdentificationDescription for Intel or an
        /// AmdMotherboardGroupIdentificationDescription for AMD, chosen once in the constructor;
        /// for any other vendor it stays null. ChangeImage4HealthNumber copies decoded data into
        /// this same object rather than replacing it.
        /// </summary>
        public MotherboardGroupIdentificationBasicDescription GroupIdentificationDescription { get; private set; }


        #region HealthNumber


        /// <summary>
        /// Start refuses to run while this is at or below ushort.MaxValue; ChangeImage4HealthNumber
        /// and the int overload of ChangePosition4TemperatureInputCount both decode it.
        /// </summary>
        public ulong HealthNumber
        {
            get { return (ulong)GetValue(HealthNumberProperty); }
            set { SetValue(HealthNumberProperty, value); }
        }
        #endregion


        #region FormFactor


        /// <summary>
        /// Only ChangeImage4HealthNumber writes it in this code; the int overload of
        /// ChangePosition4TemperatureInputCount passes it to the vendor layout methods.
        /// </summary>
        public MotherboardFormFactors FormFactor
        {
            get { return (MotherboardFormFactors)GetValue(FormFactorProperty); }
            private set { SetValue(FormFactorProperty, value); }
        }

        #endregion


        #region SelectedIndex


        /// <summary>
        /// Changed by ToggleButton_Click only when the clicked button was checked and its index
        /// could be found.
        /// </summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        #endregion


        #region TemperatureInputCount


        /// <summary>
        /// Written by ChangeImage4HealthNumber from the decoded group description, and read by the
        /// deferred layout queued on the first Loaded event.
        /// </summary>
        public int TemperatureInputCount
        {
            get { return (int)GetValue(TemperatureInputCountProperty); }
            set { SetValue(TemperatureInputCountProperty, value); }
        }

        #endregion


        #region TemperatureUnit


        public TemperatureUnits TemperatureUnit
        {
            get { return (TemperatureUnits)GetValue(TemperatureUnitProperty); }
            set { SetValue(TemperatureUnitProperty, value); }
        }

        #endregion


        #region ComboBoxVisibility


        public Visibility ComboBoxVisibility
        {
            get { return (Visibility)GetValue(ComboBoxVisibilityProperty); }
            set { SetValue(ComboBoxVisibilityProperty, value); }
        }

        #endregion





        public FanPositionTemperatureInPanel()
        {
            InitializeComponent();

            // Returning here means a designer instance never reads ProcessorBasicInfo, keeps
            // GroupIdentificationDescription null and never subscribes to IsEnabledChanged.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;


            #region 預先設定溫度監控標籤

            // Eight sensor buttons and the VGA button start hidden, and the layout methods reveal
            // the ones the board has; cpuToggleButton is not in this list and keeps its XAML
            // visibility.
            HideUnusedTemperatureToggleButton(system1ToggleButton);
            HideUnusedTemperatureToggleButton(pchToggleButton);
            HideUnusedTemperatureToggleButton(pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(vrmToggleButton);
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);
            HideUnusedTemperatureToggleButton(system2ToggleButton);
            HideButton4VGA();

            #endregion



            // The vendor decides which description subclass the parser Copy calls in
            // ChangeImage4HealthNumber will fill later.
            ProcessorVendors processorVedor = ProcessorBasicInfo.Instance.Vendor;
            
            switch (processorVedor)
            {
                case ProcessorVendors.Intel:
                    GroupIdentificationDescription = new MotherboardGroupIdentificationDescription();
                    break;
                case ProcessorVendors.Amd:
                    GroupIdentificationDescription = new AmdMotherboardGroupIdentificationDescription();
                    break;
                // Other vendors leave GroupIdentificationDescription null, and the vendor switches
                // elsewhere in this class take no action for them.
                default:
                    break;
            }


            #region 註冊事件

            IsEnabledChanged += new DependencyPropertyChangedEventHandler(FanPositionTemperatureInPanel_IsEnabledChanged);

            #endregion
        }

        /// <summary>
        /// Runs the initial layout only for the first Loaded event of this instance.
        /// </summary>
        private void FanPositionTemperatureInPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (!HasLoaded)
            {
                HasLoaded = true;

                // The call is queued at Normal priority, not made directly, so it runs after the
                // Loaded event finishes; the lambda reads TemperatureInputCount when it executes,
                // not when it is queued.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    ChangePosition4TemperatureInputCount(TemperatureInputCount);
                }));
            }
        }

        private void FanPositionTemperatureInPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Returns true when the timer is running after the call, whether it was just started or
        /// already running, and false when HealthNumber is too small.
        /// </summary>
        public bool Start()
        {
            bool isStarted = false;

            // For example, HealthNumber 0xFFFF (65535) returns false and leaves the timer alone,
            // while 0x10000 (65536) goes on to start it.
            if (HealthNumber <= ushort.MaxValue)
                return isStarted;

            // A second Start while running returns early, so no extra Tick handler is added.
            if ((m_hardwareMonitorDispatcherTimer != null) && m_hardwareMonitorDispatcherTimer.IsEnabled)
            {
                isStarted = true;
                return isStarted;
            }


            // The Tick handler is attached only here, at creation, so a later Start after Stop
            // reuses the same subscription.
            if (m_hardwareMonitorDispatcherTimer == null)
            {
                m_hardwareMonitorDispatcherTimer = new DispatcherTimer();
                m_hardwareMonitorDispatcherTimer.Interval = TimeSpan.FromSeconds(3);
                m_hardwareMonitorDispatcherTimer.Tick += new EventHandler(HardwareMonitorDispatcherTimer_Tick);
            }

            if (m_hardwareMonitorDispatcherTimer.IsEnabled == false)
            {
                m_hardwareMonitorDispatcherTimer.Start();
            }

            isStarted = true;
            
            return isStarted;
        }

        /// <summary>
        /// Calling this when Start was never called, or after an earlier Stop, does nothing; the
        /// timer object is kept for the next Start.
        /// </summary>
        public void Stop()
        {
            if (m_hardwareMonitorDispatcherTimer == null)
                return;

            if (m_hardwareMonitorDispatcherTimer.IsEnabled == false)
                return;

            m_hardwareMonitorDispatcherTimer.Stop();
        }

        public bool IsRunning()
        {
            return CheckRunning4HardwareMonitorTimer();
        }

        /// <summary>
        /// Passes the data straight to ShowHardwareMonitor without checking whether the timer is
        /// running.
        /// </summary>
        public void Refresh(HardwareMonitoredDataCollection newHardwareMonitoredDatas)
        {
            ShowHardwareMonitor(newHardwareMonitoredDatas);
        }

        /// <summary>
        /// Handles a click on any temperature toggle button; senders that are not
        /// TemperatureToggleButton are ignored.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            TemperatureToggleButton newTemperatureToggleButton = null;

            int tmpOriginalLocation = 0;
            int tmpNewLocation = 0;

            bool bTemperatureToggleButtonIsChecked = false;



            newTemperatureToggleButton = sender as TemperatureToggleButton;
            if (newTemperatureToggleButton == null)
                return;

            // The checked state and the current SelectedIndex are captured before
            // SelectTemperatureInputToggleButton runs, so the values reflect the click itself
            // rather than anything that call changes.
            bTemperatureToggleButtonIsChecked = newTemperatureToggleButton.IsChecked;
            tmpOriginalLocation = SelectedIndex;

            SelectTemperatureInputToggleButton(sender);
            RetrieveIndex4TemperatureInputToggleButton(sender, out tmpNewLocation);
            // An index of -1 means the button could not be mapped to an input; the method stops
            // before touching Title or SelectedIndex.
            if (tmpNewLocation == -1) //有錯誤發生
                return;

            // An unchecked button still went through SelectTemperatureInputToggleButton above, but
            // Title, SelectedIndex and the event are left unchanged.
            if (bTemperatureToggleButtonIsChecked == false)
                return;

            Title = newTemperatureToggleButton.TemperatureTitle;

            SelectedIndex = tmpNewLocation;

            // There is no equality check: with SelectedIndex 2, clicking the checked button whose
            // index is 2 still raises LocationChanged with 2 and 2.
            OnLocationChanged(tmpOriginalLocation, tmpNewLocation);
        }

        /// <summary>
        /// Internal so other code in the assembly can raise LocationChanged; the event is raised
        /// from this control with the old and new input indexes.
        /// </summary>
        internal void OnLocationChanged(int originalValue, int newValue)
        {
            TemperatureInputSelectionChangedRoutedEventArgs newEventArgs = new TemperatureInputSelectionChangedRoutedEventArgs(LocationChangedEvent, originalValue, newValue);
            RaiseEvent(newEventArgs);
        }


        /// <summary>
        /// Decodes a health number into a group description and form factor for the current
        /// processor vendor, then updates FormFactor, GroupIdentificationDescription and
        /// TemperatureInputCount in that order. Other vendors change nothing.
        /// </summary>
        private void ChangeImage4HealthNumber(ulong newHealthNumber)
        {
            MotherboardFormFactors tmpFormFactor = MotherboardFormFactors.ATX;
            MotherboardFormFactors tmpFormFactor4Intel = MotherboardFormFactors.ATX;
            MotherboardFormFactors tmpFormFactor4LED = MotherboardFormFactors.ATX;
            MotherboardGroupIdentificationDescription tmpGroupIdentificationDescription4Intel = null;
            AmdMotherboardGroupIdentificationDescription tmpGroupIdentificationDescription4Amd = null;

            MotherboardGroupIdentificationBasicDescription tmpDestinationGroupIdentificationDescription = null;



            switch (ProcessorBasicInfo.Instance.Vendor)
            {
                case ProcessorVendors.Intel:
                    #region Intel

                    MotherboardFormFactorConverter.To(newHealthNumber, out tmpGroupIdentificationDescription4Intel, out tmpFormFactor4Intel);
                    // If the checked conversion yields no description or group number 0,
                    // ToWithoutCheck is tried on the same number and its result is used as is.
                    if ((tmpGroupIdentificationDescription4Intel == null) || (tmpGroupIdentificationDescription4Intel.GroupNumber == 0))
                    {
                        MotherboardFormFactorConverter.ToWithoutCheck(newHealthNumber, out tmpGroupIdentificationDescription4Intel, out tmpFormFactor4Intel);
                    }

                    // A form factor found from the LED ID takes priority; the converter's form
                    // factor is used only when RetrieveFormFactorByLedID returns false.
                    tmpFormFactor = RetrieveFormFactorByLedID(out tmpFormFactor4LED) ? tmpFormFactor4LED : tmpFormFactor4Intel;


                    FormFactor = tmpFormFactor;

                    tmpDestinationGroupIdentificationDescription = GroupIdentificationDescription;
                    // The ref local starts as GroupIdentificationDescription, so Copy writes the
                    // decoded fields into the object created in the constructor.
                    MotherboardGroupParser.Copy(tmpGroupIdentificationDescription4Intel, ref tmpDestinationGroupIdentificationDescription);

                    // Setting 0 first makes the next assignment a real change: WPF reports a
                    // dependency property change only when the new value differs from the old. For
                    // example, count 9 set again over 9 goes 9, 0, 9.
                    if (TemperatureInputCount == tmpDestinationGroupIdentificationDescription.TemperatureInputCount)
                        TemperatureInputCount = 0;

                    TemperatureInputCount = tmpDestinationGroupIdentificationDescription.TemperatureInputCount;

                    #endregion
                    break;
                case ProcessorVendors.Amd:
                    #region Amd

                    // The AMD branch reuses tmpFormFactor4Intel to receive the converter's form
                    // factor; after that it follows the same steps as the Intel branch.
                    MotherboardFormFactorConverter.To(newHealthNumber, out tmpGroupIdentificationDescription4Amd, out tmpFormFactor4Intel);
                    if ((tmpGroupIdentificationDescription4Amd == null) || (tmpGroupIdentificationDescription4Amd.GroupNumber == 0))
                    {
                        MotherboardFormFactorConverter.ToWithoutCheck(newHealthNumber, out tmpGroupIdentificationDescription4Amd, out tmpFormFactor4Intel);
                    }

                    tmpFormFactor = RetrieveFormFactorByLedID(out tmpFormFactor4LED) ? tmpFormFactor4LED : tmpFormFactor4Intel;


                    FormFactor = tmpFormFactor;

                    tmpDestinationGroupIdentificationDescription = GroupIdentificationDescription;
                    AmdMotherboardGroupParser.Copy(tmpGroupIdentificationDescription4Amd, ref tmpDestinationGroupIdentificationDescription);

                    if (TemperatureInputCount == tmpDestinationGroupIdentificationDescription.TemperatureInputCount)
                        TemperatureInputCount = 0;

                    TemperatureInputCount = tmpDestinationGroupIdentificationDescription.TemperatureInputCount;

                    #endregion
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps a form factor to the key of an ImageBrush resource for the board picture; any other
        /// value leaves the key empty.
        /// </summary>
        private void ChangeImage4FormFactor(MotherboardFormFactors newFormFactor)
        {
            string tmpBrushResourceName = string.Empty;

            switch (newFormFactor)
            {
                case MotherboardFormFactors.ATX:
                    tmpBrushResourceName = "MotherboardFormFactorATXImageBrush";
                    break;
                case MotherboardFormFactors.MicroATX:
                    tmpBrushResourceName = "MotherboardFormFactorMicroATXImageBrush";
                    break;
                case MotherboardFormFactors.MiniITX:
                    tmpBrushResourceName = "MotherboardFormFactorMiniITXImageBrush";
                    break;
                default:
                    break;
            }


            // TryFindResource returns null when no resource matches, which clears the background;
            // a resource that is found must be an ImageBrush or the cast throws.
            CaseImage.Background = (ImageBrush)TryFindResource(tmpBrushResourceName);
        }

        /// <summary>
        /// Returns false, with no layout change, for a null description, group number 0 or zero
        /// temperature inputs, and for vendors other than Intel and AMD; otherwise returns what the
        /// vendor layout method reports.
        /// </summary>
        private bool ChangePosition4TemperatureInputCount(MotherboardFormFactors newFormFactor, MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bFlag = false;


            if (newDescription == null)
                return bFlag;

            if (newDescription.GroupNumber == 0)
                return bFlag;

            if (newDescription.TemperatureInputCount == 0)
                return bFlag;


            switch (ProcessorBasicInfo.Instance.Vendor)
            {
                case ProcessorVendors.Intel:
                    #region Intel

                    bFlag = ChangePosition4IntelTemperatureInputCount(newFormFactor, newDescription);

                    #endregion
                    break;
                case ProcessorVendors.Amd:
                    #region Amd

                    bFlag = ChangePosition4AmdTemperatureInputCount(newFormFactor, newDescription);

                    #endregion
                    break;
            }


            return bFlag;
        }

        /// <summary>
        /// Lays out the buttons for a given input count, using HealthNumber and FormFactor.
        /// </summary>
        private bool ChangePosition4TemperatureInputCount(int temperatureInputCount)
        {
            bool bFlag = false;

            MotherboardGroupIdentificationBasicDescription tmpDescription = null;

            MotherboardGroupIdentificationBasicDescription tmpNewDescription = null;



            MotherboardGroupBasicParser.ToDescription(HealthNumber, out tmpDescription);
            // Acts only when the count equals the one encoded in HealthNumber; for example, if
            // HealthNumber encodes 9, a call with 0 returns false and a call with 9 continues.
            if (tmpDescription.TemperatureInputCount != temperatureInputCount)
                return bFlag;


            // A matching count reuses the full description held in GroupIdentificationDescription;
            // otherwise a bare description is built from only the health number and the count.
            if (temperatureInputCount == GroupIdentificationDescription.TemperatureInputCount)
            {
                tmpNewDescription = GroupIdentificationDescription;
            }
            else
            {
                tmpNewDescription = new MotherboardGroupIdentificationBasicDescription();

                tmpNewDescription.GroupNumber = HealthNumber;
                tmpNewDescription.TemperatureInputCount = temperatureInputCount;
            }



            switch (ProcessorBasicInfo.Instance.Vendor)
            {
                case ProcessorVendors.Intel:
                    #region Intel

                    bFlag = ChangePosition4IntelTemperatureInputCount(FormFactor, tmpNewDescription);

                    #endregion
                    break;
                case ProcessorVendors.Amd:
                    #region Amd

                    bFlag = ChangePosition4AmdTemperatureInputCount(FormFactor, tmpNewDescription);

                    #endregion
                    break;
            }


            return bFlag;
        }

        /// <summary>
        /// Lays out the full set of inputs in a fixed order, giving each shown button the next
        /// index. bEnableIt8686 enables system1, PCH, CPU, PCIe x16, VRM and EC1, and disables the
        /// three EC-controlled buttons, which are enabled only when it is false. So exactly one of
        /// the two groups can be clicked.
        /// </summary>
        private void ChangePosition4TemperatureInputCount9(
                bool bEnableIt8686, 
                MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
                MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
                MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition,
                MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition
            )
        {
            int tmpTemperatureInputIndex = 0;
            string strTemperatureTitle = string.Empty;

            MotherboardFormFactors tmpFormFactor = MotherboardFormFactors.ATX;

            Point tmpPosition = new Point();



            // Each title is looked up by the index the button is about to receive, so titles stay
            // aligned with indexes.
            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            system1ToggleButton.TemperatureTitle = strTemperatureTitle;
            system1ToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = bEnableIt8686;
            system1ToggleButton.Visibility = Visibility.Visible;
            system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            pchToggleButton.TemperatureTitle = strTemperatureTitle;
            // PCH always uses index 1, even when it is hidden below because its position is None.
            pchToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = bEnableIt8686;
            pchToggleButton.ComponentPosition = pchMotherboardLayoutPosition;
            // A PCH position of None hides the button; the Visibility check avoids an assignment
            // when it is already visible.
            if (pchMotherboardLayoutPosition == MotherboardLayoutComponentPositions.None)
                HideUnusedTemperatureToggleButton(pchToggleButton);
            else if (pchToggleButton.Visibility != Visibility.Visible)
                pchToggleButton.Visibility = Visibility.Visible;


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            cpuToggleButton.TemperatureTitle = strTemperatureTitle;
            cpuToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = bEnableIt8686;
            cpuToggleButton.Visibility = Visibility.Visible;
            cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            pcieX16ToggleButton.TemperatureTitle = strTemperatureTitle;
            pcieX16ToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            pcieX16ToggleButton.ECControlStatus = false;
            pcieX16ToggleButton.IsEnabled = bEnableIt8686;
            pcieX16ToggleButton.Visibility = Visibility.Visible;
            pcieX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16;


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            vrmToggleButton.TemperatureTitle = strTemperatureTitle;
            vrmToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            vrmToggleButton.ECControlStatus = false;
            vrmToggleButton.IsEnabled = bEnableIt8686;
            vrmToggleButton.Visibility = Visibility.Visible;
            vrmToggleButton.ComponentPosition = vrmMotherboardLayoutPosition;


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            ec1ToggleButton.TemperatureTitle = strTemperatureTitle;
            ec1ToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            ec1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_1;
            ec1ToggleButton.ECControlStatus = false;
            ec1ToggleButton.IsEnabled = bEnableIt8686;
            ec1ToggleButton.Visibility = Visibility.Visible;
            ec1ToggleButton.ComponentPosition = ec1MotherboardLayoutPosition;


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            pcie2ndX16ToggleButton.TemperatureTitle = strTemperatureTitle;
            pcie2ndX16ToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            pcie2ndX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_2;
            pcie2ndX16ToggleButton.ECControlStatus = true;
            pcie2ndX16ToggleButton.IsEnabled = !bEnableIt8686;
            pcie2ndX16ToggleButton.Visibility = Visibility.Visible;
            pcie2ndX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16_2;

            
            // EC2 uses an index only when it has a position, so System2 receives 8 with EC2
            // present and 7 without it.
            if (ec2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
                ec2ToggleButton.TemperatureTitle = strTemperatureTitle;
                ec2ToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
                ec2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_2;
                ec2ToggleButton.ECControlStatus = true;
                ec2ToggleButton.IsEnabled = !bEnableIt8686;
                ec2ToggleButton.Visibility = Visibility.Visible;
                ec2ToggleButton.ComponentPosition = ec2MotherboardLayoutPosition;
            }
            else
            {
                HideUnusedTemperatureToggleButton(ec2ToggleButton);
            }


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            system2ToggleButton.TemperatureTitle = strTemperatureTitle;
            system2ToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
            system2ToggleButton.ECControlStatus = true;
            system2ToggleButton.IsEnabled = !bEnableIt8686;
            system2ToggleButton.Visibility = Visibility.Visible;
            system2ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2;


            // Coordinates are looked up for tmpFormFactor, which stays ATX in this method, not for
            // the FormFactor property; the VGA button is placed at the PCIe x16 slot position.
            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, MotherboardLayoutComponentPositions.PCIEX16Slot);
            ChangePosition4VGA(bEnableIt8686, tmpPosition.X, tmpPosition.Y);


            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(system1ToggleButton, tmpPosition.X);
            Canvas.SetTop(system1ToggleButton, tmpPosition.Y);


            // Skipped for None to match the hidden PCH button above.
            if (pchToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, pchToggleButton.ComponentPosition);
                Canvas.SetLeft(pchToggleButton, tmpPosition.X);
                Canvas.SetTop(pchToggleButton, tmpPosition.Y);
            }


            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(cpuToggleButton, tmpPosition.X);
            Canvas.SetTop(cpuToggleButton, tmpPosition.Y);


            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, pcieX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(pcieX16ToggleButton, tmpPosition.X);
            Canvas.SetTop(pcieX16ToggleButton, tmpPosition.Y);


            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(vrmToggleButton, tmpPosition.X);
            Canvas.SetTop(vrmToggleButton, tmpPosition.Y);


            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, ec1ToggleButton.ComponentPosition);
            Canvas.SetLeft(ec1ToggleButton, tmpPosition.X);
            Canvas.SetTop(ec1ToggleButton, tmpPosition.Y);


            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, pcie2ndX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(pcie2ndX16ToggleButton, tmpPosition.X);
            Canvas.SetTop(pcie2ndX16ToggleButton, tmpPosition.Y);


            // EC2 is placed even when it was hidden above, using whatever ComponentPosition it
            // already held.
            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, ec2ToggleButton.ComponentPosition);
            Canvas.SetLeft(ec2ToggleButton, tmpPosition.X);
            Canvas.SetTop(ec2ToggleButton, tmpPosition.Y);


            tmpPosition = TemperatureCoordinateAssistant.To(tmpFormFactor, system2ToggleButton.ComponentPosition);
            Canvas.SetLeft(system2ToggleButton, tmpPosition.X);
            Canvas.SetTop(system2ToggleButton, tmpPosition.Y);
        }

        /// <summary>
        /// Lays out three inputs, System1 at index 0, PCH at 1 and CPU at 2, with all three enabled
        /// and made visible.
        /// </summary>
        private void ChangePosition4TemperatureInputCount3MiniITX()
        {
            int tmpTemperatureInputIndex = 0;
            string strTemperatureTitle = string.Empty;



            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            system1ToggleButton.TemperatureTitle = strTemperatureTitle;
            system1ToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            pchToggleButton.TemperatureTitle = strTemperatureTitle;
            pchToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;


            RetrieveTemperatureTitle(tmpTemperatureInputIndex, out strTemperatureTitle);
            cpuToggleButton.TemperatureTitle = strTemperatureTitle;
            cpuToggleButton.TemperatureInputIndex = tmpTemperatureInputIndex++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;


            if (system1ToggleButton.Visibility != Visibility.Visible)
                system1ToggleButton.Visibility = Visibility.Visible;
            if (pchToggleButton.Visibility != Visibility.Visible)
                pchToggleButton.Visibility = Visibility.Visible;
            if (cpuToggleButton.Visibility != Visibility.Visible)
                cpuToggleButton.Visibility = Visibility.Visible;
            // VRM is disabled here but not hidden, so it keeps whatever visibility it had before;
            // the other five sensor buttons and the VGA button are both disabled and hidden.
            vrmToggleButton.IsEnabled = false;
            pcieX16ToggleButton.IsEnabled = false;
            ec1ToggleButton.IsEnabled = false;
            pcie2ndX16ToggleButton.IsEnabled = false;
            ec2ToggleButton.IsEnabled = false;
            system2ToggleButton.IsEnabled = false;
            vgaToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);
            HideUnusedTemperatureToggleButton(system2ToggleButton);
            HideButton4VGA();


            // Fixed canvas coordinates are used here instead of TemperatureCoordinateAssistant
            // lookups.
            Canvas.SetLeft(system1ToggleButton, 30);
            Canvas.SetTop(system1ToggleButton, 430);

            Canvas.SetLeft(pchToggleButton, 286);
            Canvas.SetTop(pchToggleButton, 380);

            Canvas.SetLeft(cpuToggleButton, 200);
            Canvas.SetTop(cpuToggleButton, 200);
        }

    }
}
