namespace Norrano.GraphicsCard.Common.Amd
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Describes AMD Radeon Graphics Hardware Monitor Types
    /// </summary>
    public enum AmdRadeonHardwareMonitorTypes : int
    {
        /// <summary>
        /// Numbering diverges from the NVIDIA monitor types from 6 on. Voltage is 8 here but 10
        /// there.
        /// </summary>
        Unknown = 0,

        FanSpeed4Rpm = 1,

        FanSpeed4Percent = 2,

        Temperature = 3,

        EngineClock = 4,

        MemoryClock = 5,

        Vddc = 6,

        ActivityPercent = 7,

        Voltage = 8,
    }

    /// <summary>
    /// Provides mechanism for tuning features are supported to AMD Radeon video adapter.
    /// </summary>
    public enum AmdRadeonTunningFeatures : int
    {
        /// <summary>
        /// PowerTarget is 4 here but 7 in NvidiaTunningFeatures. There are no voltage or thermal
        /// entries for AMD.
        /// </summary>
        Unknown = 0,

        EngineClock = 1,

        MemoryClock = 2,

        FanSpeed = 3,

        PowerTarget = 4
    }

    /// <summary>
    /// Provides methods and propeties for AMD Radeon video card.
    /// </summary>
    public interface IAmdRadeonGraphics : IGraphicsHardware
    {
        #region Properties


        /// <summary>
        /// Gets the Catalyst adapter ID
        /// </summary>
        Int32 AdapterID { get; }

        /// <summary>
        /// Determines whether CrossfireX function is supported on this adapter.
        /// </summary>
        Boolean CrossfireXSupported { get; }

        /// <summary>
        /// Determines whether CrossfireX function is enabled.
        /// </summary>
        Boolean CrossfireXEnabled { get; }

        /// <summary>
        /// Determines whether CrossfireX master adapter.
        /// </summary>
        Boolean CrossfireXMasterAdapter { get; }

        /// <summary>
        /// Determines whether Overdrive custom tuning function is supported in video card.
        /// <remarks>
        /// AMD overdrive allows user tuning.
        /// </remarks>
        /// </summary>
        Boolean OverdriveSupported { get; }

        /// <summary>
        /// Determines whether Overdrive custom tuning function is enabled.
        /// </summary>
        Boolean OverdriveEnabled { get; }

        /// <summary>
        /// Gets the Overdrive version
        /// </summary>
        Int32 OverdriveVersion { get; }

        #endregion

        #region Methods

        void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo);

        void SetClock(float engineClock, float memoryClock);

        Boolean IsPowerControlSupported();

        void GetPowerControlInfo(ref GraphicsPowerControlInfo pPowerControlInfo);

        void SetPowerControl(float newValue);

        void GetTemperature(ref float pCurrentTemperature);

        void GetCurrentActivity(ref GraphicsPowerManagementActivity pGraphicsPMActivity);

        void GetFanSpeedInfo(ref GraphicsFanSpeedInfo pFanSpeedInfo);

        /// <summary>
        /// bSpeedTypeRpm chooses RPM or percent for the returned speed. The next overload reports
        /// the unit through pFanSpeedType instead.
        /// </summary>
        void GetFanSpeed(ref float pFanSpeed, ref Boolean pbFanCtrlFlagUserDefinedSpeed, Boolean bSpeedTypeRpm);

        void GetFanSpeed(ref float pFanSpeed, ref FanSpeedType pFanSpeedType);

        void SetFanSpeed(float workloadPercetage);

        void SetFanSpeedToDefault();

        /// <summary>
        /// The list is passed by ref, so an implementation may replace it as well as fill it.
        /// </summary>
        void GetAdaptLink(ref List<Int32> pAdaptLinkTable);

        #region Help methods

        void GetTitle(AmdRadeonTunningFeatures tunningFeature, ref String pDisplayText);

        void GetTitle(AmdRadeonHardwareMonitorTypes hardwareMonitorType, ref String pDisplayText);

        #endregion  

        #endregion
    }

    /// <summary>
    /// Represents AMD Radeon wrapper.
    /// </summary>
    public interface IAmdRadeonGraphicsWrapper
        : IAmdRadeonGraphics, IGraphicsHardware
    {
        /// <summary>
        /// Occurs when a property has been changed.
        /// </summary>
        event AmdRadeonConfigChangedEventHandler Changed;
    }
}
