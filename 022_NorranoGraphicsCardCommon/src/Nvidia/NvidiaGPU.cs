/*
 * Declares the NVIDIA GeForce contract: enums naming hardware monitor readings and tuning
 * features, an adapter interface with Get and Set methods for clocks, core voltage limits, fan
 * speed, power target and thermal target, a separate cooler query interface, and a wrapper
 * interface adding a Changed event whose arguments name a tuning feature. Getters fill
 * caller-supplied ref or out arguments instead of returning values; only the two Is...Support
 * checks and the two cooler queries return results.
 */
namespace Norrano.GraphicsCard.Common.Nvidia
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Values 6 through 9 split activity into engine, frame buffer, video engine and bus interface
    /// readings, where the AMD monitor enum has a single ActivityPercent.
    /// </summary>
    public enum NvidiaHardwareMonitorTypes : int
    {
        Unknown = 0,

        FanSpeed4Rpm = 1,

        FanSpeed4Percent = 2,

        Temperature = 3,

        EngineClock = 4,

        MemoryClock = 5,

        EngineActivityPercent = 6,

        FrameBufferActivityPercent = 7,

        VideoEngineActivityPercent = 8,

        BusInterfaceActivityPercent = 9,

        Voltage = 10
    }

    /// <summary>
    /// Provides mechanism for tuning features are supported to NVIDIA video adapter.
    /// </summary>
    public enum NvidiaTunningFeatures : int
    {
        Unknown = 0,

        EngineClock = 1,

        MemoryClock = 2,

        FanSpeed = 3,

        CoreVoltage = 4,

        MinimumCoreVoltage = 5,

        MaximumCoreVoltage = 6,

        PowerTarget = 7,

        ThermalTarget = 8
    }

    public interface INvidiaGeForceGraphics : IGraphicsHardware
    {
        #region Properties

        /// <summary>
        /// Gets the slot number. Always 1 adapter.
        /// </summary>
        int SlotID { get; }

        /// <summary>
        /// Determines whether Sli feature is supported in this adapter.
        /// </summary>
        bool SliSupported { get; }

        /// <summary>
        /// Determines whether Sli feature is enabled. Only applies to master adapter.
        /// </summary>
        bool SliEnabled { get; }

        /// <summary>
        /// Determines whether is Sli master adapter.
        /// </summary>
        bool SliMasterAdapter { get; }

        #endregion

        #region Methods

        void GetClockInfo(ref GraphicsAdapterClockInfo pAdapterClockInfo);

        void SetClock(float engineClock, float memoryClock);

        /// <summary>
        /// Minimum and maximum core voltage each have their own info getter and setter, and both
        /// info getters fill a GraphicsPowerControlInfo.
        /// </summary>
        void GetMaximumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo);

        void SetMaximumCoreVoltage(float requestCoreVoltage);

        void GetMinimumCoreVoltageInfo(ref GraphicsPowerControlInfo pPowerControlInfo);

        /// <summary>
        /// Unlike the other getters this one uses out parameters, giving an integer offset together
        /// with the voltage step as a float.
        /// </summary>
        void GetMinimumCoreVoltageOffset(out int pMinimumCoreVoltageOffset, out float pVoltagePrecision);

        void SetMinimumCoreVoltage(float requestCoreVoltage);

        void GetVoltageStatus(ref float pCurrentVoltagemV);

        void GetTemperature(ref float pCurrentTemperature);

        void GetCurrentActivity(ref GraphicsPowerManagementActivityEx pGraphicsPMActivity);

        void GetFanSpeed(ref float pFanSpeed);

        void GetFanSpeedInfo(ref GraphicsCoolerSetting pCoolerSetting);

        void SetFanSpeed(float workloadPercetage);

        void SetFanSpeedToDefault();

        bool IsPowerTargetSupport();

        void GetPowerTarget(ref GraphicsPowerControlInfo pPowerControlInfo);

        void SetPowerTarget(float powerValue);

        bool IsThermalTargetSupport();

        void GetThermalTarget(ref GraphicsThermalControlInfo pThermalControlInfo);

        void SetThermalTarget(float temperatureValue);

        #region Help methods

        void GetTitle(NvidiaTunningFeatures tunningFeature, ref String pDisplayText);

        /// <summary>
        /// Kept apart from the GetTitle overloads because it takes a Boolean flag as well as the
        /// text output.
        /// </summary>
        void GetThermalTargetTitle(Boolean bCentigrade, ref String pDisplayText);

        void GetTitle(NvidiaHardwareMonitorTypes hardwareMonitorType, ref String pDisplayText);

        #endregion Help methods

        #endregion Methods
    }

    /// <summary>
    /// Stands apart from INvidiaGeForceGraphics; each query returns an Int32 and fills a
    /// caller-supplied list with cooler information or status.
    /// </summary>
    public interface INvidiaGeForceGraphicsClientFanCooler
    {
        Int32 GetInformation(
          ref List<GraphicsFanCoolerInformation> pCurrentInformation);

        Int32 GetStatus(
          ref List<GraphicsFanCoolerStatus> pCurrentStatus);
    }

    /// <summary>
    /// Combines the adapter contract with a Changed event; NvidiaGeForceGraphicsWrapperEventProxy
    /// has a handler method with the matching signature for relaying it.
    /// </summary>
    public interface INvidiaGeForceGraphicsWrapper
        : INvidiaGeForceGraphics, IGraphicsHardware
    {
        /// <summary>
        /// Occurs when a property has been changed.
        /// </summary>
        event NvidiaGeForceConfigChangedEventHandler Changed;
    }
}
