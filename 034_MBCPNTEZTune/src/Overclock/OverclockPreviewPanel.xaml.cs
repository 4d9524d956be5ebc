/*
 * Shows processor, memory and live sensor readings by passing them on to the nested
 * UcOverclockStatusPanel control. A host calls InitSummary when it has processor and memory
 * details, then calls RefreshHardwareMonitor with each batch of monitored readings. Both methods
 * only write properties on the inner panel, and this control keeps no state of its own beyond its
 * caption properties. The Loaded and Unloaded handlers are attached only outside the designer.
 */
namespace MB.CPNT.EZTune.Overclock
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;

    using Norrano.EnvironmentControl.Common;
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using Norrano.EnvironmentControl.Common.Mainboard;

    /// <summary>
    /// Interaction logic for OverclockPreviewPanel.xaml
    /// </summary>
    public partial class OverclockPreviewPanel : UserControl
    {
        #region - Dependency Property -
        /// <summary>
        /// Dependency properties for the panel's caption texts. Each default string is the value
        /// read until a host or style sets another.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header",
            typeof(string),
            typeof(OverclockPreviewPanel),
            new PropertyMetadata("STATUS"));

        public static readonly DependencyProperty CPUTitleProperty = DependencyProperty.Register("CPUTitle",
            typeof(string),
            typeof(OverclockPreviewPanel),
            new PropertyMetadata("CPU"));

        public static readonly DependencyProperty CPUClockTitleProperty = DependencyProperty.Register("CPUClockTitle",
            typeof(string),
            typeof(OverclockPreviewPanel),
            new PropertyMetadata("CPU CORE CLOCK"));

        public static readonly DependencyProperty CPUVoltageTitleProperty = DependencyProperty.Register("CPUVoltageTitle",
            typeof(string),
            typeof(OverclockPreviewPanel),
            new PropertyMetadata("CPU CORE VOLTAGE"));

        public static readonly DependencyProperty MemoryTitleProperty = DependencyProperty.Register("MemoryTitle",
            typeof(string),
            typeof(OverclockPreviewPanel),
            new PropertyMetadata("MEMORY"));

        public static readonly DependencyProperty WarningTitleProperty = DependencyProperty.Register("WarningTitle",
            typeof(string),
            typeof(OverclockPreviewPanel),
            new PropertyMetadata("WARNING"));
        #endregion

        #region - Constructor -
        public OverclockPreviewPanel()
        {
            this.InitializeComponent();

            // In the designer the constructor stops right after InitializeComponent, so no Loaded
            // or Unloaded handlers are attached there.
            if (DesignerProperties.GetIsInDesignMode(this) == true)
            {
                return;
            }

            this.Loaded += OverclockPreviewPanel_Loaded;
            this.Unloaded += OverclockPreviewPanel_Unloaded;
        }
        #endregion

        #region - Public Property -
        /// <summary>
        /// CLR wrappers over the dependency properties. They go through GetValue and SetValue, so
        /// bindings, styles and code all see the same value.
        /// </summary>
        public string Header
        {
            get
            {
                return ((string)base.GetValue(OverclockPreviewPanel.HeaderProperty));
            }
            set
            {
                base.SetValue(OverclockPreviewPanel.HeaderProperty, value);
            }
        }

        public string CPUTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockPreviewPanel.CPUTitleProperty));
            }
            set
            {
                base.SetValue(OverclockPreviewPanel.CPUTitleProperty, value);
            }
        }

        public string CPUClockTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockPreviewPanel.CPUClockTitleProperty));
            }
            set
            {
                base.SetValue(OverclockPreviewPanel.CPUClockTitleProperty, value);
            }
        }

        public string CPUVoltageTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockPreviewPanel.CPUVoltageTitleProperty));
            }
            set
            {
                base.SetValue(OverclockPreviewPanel.CPUVoltageTitleProperty, value);
            }
        }

        public string MemoryTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockPreviewPanel.MemoryTitleProperty));
            }
            set
            {
                base.SetValue(OverclockPreviewPanel.MemoryTitleProperty, value);
            }
        }

        public string WarningTitle
        {
            get
            {
                return ((string)base.GetValue(OverclockPreviewPanel.WarningTitleProperty));
            }
            set
            {
                base.SetValue(OverclockPreviewPanel.WarningTitleProperty, value);
            }
        }
        #endregion

        #region - Public Function -
        /// <summary>
        /// Only the processor name is copied into a new ProcessorSummary, while the memory summary
        /// is passed on as the same object. A null argument leaves the inner panel's matching
        /// summary as it was, so calling with (info, null) updates only the CPU side.
        /// </summary>
        public void InitSummary(ProcessorInfo newProcessorInfo, MemorySummary newMemorySummary)
        {
            ProcessorSummary processorSummary = null;

            if (newProcessorInfo != null)
            {
                processorSummary = new ProcessorSummary
                {
                    Name = newProcessorInfo.Name,
                };

                this.UcOverclockStatusPanel.CPUSummary = processorSummary;
            }

            if (newMemorySummary != null)
            {
                this.UcOverclockStatusPanel.DDRSummary = newMemorySummary;
            }
        }
        /// <summary>
        /// Looks up three readings by sensor type and source: CPU Vcore voltage, CPU core frequency
        /// and DDR frequency. Each lookup stands alone, so a missing sensor skips only its own
        /// update. A null or empty list returns before any lookup is made.
        /// </summary>
        public void RefreshHardwareMonitor(System.Collections.Generic.List<HardwareMonitoredData> newHardwareMonitoredDatas)
        {
            int indexOfCPUClockData = 0;
            int indexOfDDRClockData = 0;
            int indexOfCPUVoltageData = 0;

            if (newHardwareMonitoredDatas == null || newHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            // Update CPU Voltage.
            indexOfCPUVoltageData = FindData.IndexOf(SensorTypes.Voltage,
                        (int)VoltageSource.CPUVcore,
                        newHardwareMonitoredDatas);
            // The index is checked against the list bounds before use, so a result such as -1, or
            // 3 in a three-item list, skips the update instead of throwing. A reading of zero or
            // below is also skipped and the previous CPUVoltage stays shown, while a reading of
            // 1.25 is written as it is.
            if (indexOfCPUVoltageData >= 0 && indexOfCPUVoltageData < newHardwareMonitoredDatas.Count &&
                newHardwareMonitoredDatas[indexOfCPUVoltageData].Value > 0)
            {
                this.UcOverclockStatusPanel.CPUVoltage = newHardwareMonitoredDatas[indexOfCPUVoltageData].Value;
            }

            // Update CPU Core Clock.
            indexOfCPUClockData = FindData.IndexOf(SensorTypes.Frequency,
                        (int)ClockSource.CPU_CORE,
                        newHardwareMonitoredDatas);
            // Same guard as for the voltage: only a positive reading found inside the list
            // replaces CPUFrequency.
            if (indexOfCPUClockData >= 0 && indexOfCPUClockData < newHardwareMonitoredDatas.Count &&
                newHardwareMonitoredDatas[indexOfCPUClockData].Value > 0)
            {
                this.UcOverclockStatusPanel.CPUFrequency = newHardwareMonitoredDatas[indexOfCPUClockData].Value;
            }

            // Update DDR Clock.
            indexOfDDRClockData = FindData.IndexOf(SensorTypes.Frequency,
                        (int)ClockSource.DDR,
                        newHardwareMonitoredDatas);
            // The DDR frequency follows the same rule and is written without any conversion, so
            // the inner panel gets the value exactly as the sensor data holds it.
            if (indexOfDDRClockData >= 0 && indexOfDDRClockData < newHardwareMonitoredDatas.Count &&
                newHardwareMonitoredDatas[indexOfDDRClockData].Value > 0)
            {
                this.UcOverclockStatusPanel.DDRFrequency = newHardwareMonitoredDatas[indexOfDDRClockData].Value;
            }
        }
        #endregion

        #region - Event -
        /// <summary>
        /// Lifecycle handlers, attached by the constructor only at run time.
        /// </summary>
        private void OverclockPreviewPanel_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void OverclockPreviewPanel_Unloaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
