/*
 * Data holder types pass values between the graphics-card layer and its user interface: observable
 * collections for bound lists, range and button settings for controls, clock, power, thermal, fan
 * and activity readings, and the adapter's bus location. Types that own nested objects create them
 * in their constructors, so a freshly built instance never exposes a null child. A second
 * namespace carries the event argument for a temperature unit change.
 */
using System;
using System.Collections.ObjectModel;

namespace Norrano.GraphicsCard
{
    #region Properties of user interface


    /// <summary>
    /// ObservableCollection raises CollectionChanged on add, remove and replace, so a bound list of
    /// floats updates without extra code.
    /// </summary>
    public class SingleCollection : ObservableCollection<float>
    {
        public SingleCollection() { }
    }

    public class StringCollection : ObservableCollection<string>
    {
        public StringCollection() { }
    }

    #endregion Properties of user interface

    #region Properties of Control

    public class ControlConfigDataRange
    {
        //
        // 摘要:
        //     Gets or sets a value that represents the maximum value that a range control can
        //     accommodate.
        public float Maximum { get; set; }
        //
        // 摘要:
        //     Gets or sets a value that represents the minimum value that a range control can
        //     accommodate.
        public float Minimum { get; set; }
        //
        // 摘要:
        //     Gets or sets a value that represents the value the range control increments or
        //     decrements the position of the slider when the user presses the up or down arrows
        //     for a range control.
        public float Step { get; set; }

        /// <summary>
        /// Unlike the other members this is a double, so assigning it from a float Step widens
        /// implicitly but the reverse needs a cast.
        /// </summary>
        public double TickFrequency { get; set; }
    }

    public class ControlConfigDataFanButtons
    {
        /// <summary>
        /// All four buttons are created here so callers can set their fields directly after
        /// construction.
        /// </summary>
        public ControlConfigDataFanButtons()
        {
            this.AutomaticButton = new FanButtonInfo();
            this.ManualButton = new FanButtonInfo();
            this.UserDefineButton = new FanButtonInfo();
            this.ShowUserDefineWindowButton = new FanButtonInfo();
        }

        public FanButtonInfo AutomaticButton { get; set; }

        public FanButtonInfo ManualButton { get; set; }

        public FanButtonInfo UserDefineButton { get; set; }

        public FanButtonInfo ShowUserDefineWindowButton { get; set; }
    }

    #endregion Properties of Control

    #region Structure/Class for Graphics

    /// <summary>
    /// One adjustable value with its default, current and requested readings and the Minimum,
    /// Maximum and Step that bound it; it is reused for the memory clock, the engine clock and the
    /// cooler config.
    /// </summary>
    public class GraphicsParameterSetting
    {
        public float Default { get; set; }
        public float Current { get; set; }
        public float Maximum { get; set; }
        public float Minimum { get; set; }
        public float Requested { get; set; }
        public float Step { get; set; }
    }

    public class GraphicsAdapterClockInfo
    {
        public GraphicsAdapterClockInfo()
        {
            MemoryClock = new GraphicsParameterSetting();
            EngineClock = new GraphicsParameterSetting();
        }

        public GraphicsParameterSetting MemoryClock { get; set; }
        public GraphicsParameterSetting EngineClock { get; set; }
    }

    /// <summary>
    /// Same shape as GraphicsThermalControlInfo but a separate type, so power and thermal settings
    /// cannot be passed in place of each other; unlike GraphicsParameterSetting, neither has a
    /// Requested field.
    /// </summary>
    public class GraphicsPowerControlInfo
    {
        public float Default { get; set; }
        public float Current { get; set; }
        public float Maximum { get; set; }
        public float Minimum { get; set; }
        public float Step { get; set; }
    }

    public class GraphicsThermalControlInfo
    {
        public float Default { get; set; }
        public float Current { get; set; }
        public float Maximum { get; set; }
        public float Minimum { get; set; }
        public float Step { get; set; }
    }

    public class GraphicsPowerManagementActivity
    {
        public int EngineClock { get; set; }
        public int MemoryClock { get; set; }
        public int Vddc { get; set; }
        public int ActivityPercent { get; set; }
        public int CurrentPerformanceLevel { get; set; }

        //根據ActivityPercent增加的, 頻率 [MHz]
        public int CurrentBusSpeed { get; set; }

        //根據ActivityPercent增加的, BUS LANES
        public int CurrentBusLanes { get; set; }

        //受限於主機BIOS的設定, 實際runtime的lanes可為足先時的1/2或1/4
        public int MaximumBusLanes { get; set; }
    }

    /// <summary>
    /// Percentage is unsigned, so it cannot hold a negative reading.
    /// </summary>
    public class DomainUtilization
    {
        public bool bPresent { get; set; }

        public uint Percentage { get; set; }
    }

    public class GraphicsPowerManagementActivityEx
    {
        /// <summary>
        /// Each of the four domains is created up front, so Percentage can be read on any of them
        /// straight away.
        /// </summary>
        public GraphicsPowerManagementActivityEx()
        {
            EngineActivity = new DomainUtilization();
            FrameBufferActivity = new DomainUtilization();
            VideoEngineActivity = new DomainUtilization();
            BusInterfaceActivity = new DomainUtilization();
        }

        public int EngineClock { get; set; }
        public int MemoryClock { get; set; }

        public DomainUtilization EngineActivity { get; set; }
        public DomainUtilization FrameBufferActivity { get; set; }
        public DomainUtilization VideoEngineActivity { get; set; }
        public DomainUtilization BusInterfaceActivity { get; set; }
    }

    /// <summary>
    /// The percent limits and the RPM limits are separate pairs, so a range can be given in either
    /// unit.
    /// </summary>
    public class GraphicsFanSpeedInfo
    {
        public int Flags { get; set; }
        public int MinPercent { get; set; }
        public int MaxPercent { get; set; }
        public int MinRPM { get; set; }
        public int MaxRPM { get; set; }
    }

    public class GraphicsCoolerSetting
    {
        /// <summary>
        /// A new cooler setting starts unsupported and not manual, with a zeroed Config object
        /// rather than null.
        /// </summary>
        public GraphicsCoolerSetting()
        {
            Support = false;
            Manual = false;
            Config = new GraphicsParameterSetting();
        }

        public bool Support { get; set; }

        public bool Manual { get; set; }

        public GraphicsParameterSetting Config { get; set; }
    }

    /// <summary>
    /// Only Minimum is public; Maximum and Step are internal, so code outside this assembly can
    /// read and set only the minimum.
    /// </summary>
    public class GraphicsParameterRange
    {
        public float Minimum { get; set; }

        internal float Maximum { get; set; }
        internal float Step { get; set; }

    }
    #endregion Structure/Class for Graphics

    #region Structure/Class for GraphicsCard hardware

    public class GraphicsAdapterInfo
    {
        public string AdapterName { get; set; }
        public int AdapterIndex { get; set; }

        /// <summary>
        /// Bus, device and function numbers are kept as separate ints alongside the adapter name
        /// and index.
        /// </summary>
        public int BusNumber { get; set; }
        public int DeviceNumber { get; set; }
        public int FunctionNumber { get; set; }
    }

    #endregion Structure/Class for GraphicsCard hardware
}

namespace Norrano.GraphicsCard.Preference
{
    /// <summary>
    /// Carries the new unit as a string to handlers of a temperature unit change.
    /// </summary>
    public class TemperatureUnitChangedEventArg : EventArgs
    {
        public string TemperatureUnit { get; set; }
    }
}
