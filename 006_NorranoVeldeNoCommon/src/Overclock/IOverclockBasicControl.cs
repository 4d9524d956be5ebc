/*
 * Declares the basic overclocking contract as get and set pairs for uncore ratio, processor ratio,
 * base clock, memory ratio and voltage settings. The contract also has a support flag, a read-only
 * flag and a change event. The delegates at the end each carry one new value of these settings.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Common.Overclock
{
    public interface IOverclockBasicControl
    {
        bool IsSupported
        {
            get;
        }
        bool IsIccReadOnly
        {
            get;
        }
        /// <summary>
        /// Ratio getters fill caller-supplied ref values, the ratio itself plus its allowed range.
        /// </summary>
        void GetProcessorUncoreRatio(ref UInt32 pRatioValue, ref TuningValueRange pRatioRange);
        void SetProcessorUncoreRatio(UInt32 ratioValue);

        void GetProcessorRatio(ref UInt32 pRatioValue, ref TuningValueRange pRatioRange);
        /// <summary>
        /// Unlike the uncore setter, the processor ratio, base clock and memory ratio setters
        /// return a bRebootSystem flag.
        /// </summary>
        void SetProcessorRatio(UInt32 ratioValue, out bool bRebootSystem);

        void GetProcessorBaseClock(out TuningConfigData pBclkConfigData);
        void SetProcessorBaseClock(SaveTunningConfigData bclkConfigData, out bool bRebootSystem);
        /// <summary>
        /// This overload takes a bare frequency instead of a saved config entry.
        /// </summary>
        void SetProcessorBaseClock(float newClockFrequency, out bool bRebootSystem);

        void GetMemoryRatio(out TuningConfigData pMemoryConfigData);
        void SetMemoryRatio(SaveTunningConfigData memoryConfigData, out bool bRebootSystem);

        /// <summary>
        /// Voltage settings move as whole lists of tuning entries rather than single values.
        /// </summary>
        void GetVoltageConfig(ref List<TuningConfigData> pTuningConfigDatas);
        void SetVoltageConfig(ref List<SaveTunningConfigData> pSaveTunningConfigDatas);
    }
    /// <summary>
    /// Changed is the one event the remoting proxy (LocallyHandleChanged) and the engine modules carry.
    /// </summary>
    public interface IOverclockBasicControlEventHandler
    {
        event EventHandler Changed;
    }

    public delegate void ProcessorUncoreRatioChangedEventHandler(UInt32 newCpuRatio); 
    public delegate void ProcessorRatioChangedEventHandler(UInt32 newCpuRatio);
    public delegate void ProcessorBaseClockChangedEventHandler(float newClockFrequency);
    public delegate void MemoryRatioChangedEventHandler(SaveTunningConfigData newMemoryConfigData); 
    public delegate void VoltageConfigChangedEventHandler(List<SaveTunningConfigData> newVoltageConfigs);
}
