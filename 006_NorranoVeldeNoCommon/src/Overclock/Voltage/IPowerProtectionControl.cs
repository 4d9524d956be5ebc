using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Common.Overclock.Voltage
{
    /// <summary>
    /// Contract for power protection settings, read and written per PowerProtectionTypes group.
    /// </summary>
    public interface IPowerProtectionControl
    {
        bool IsSupport();
        void GetData(PowerProtectionTypes protectionTypes,ref List<TuningConfigData> pTunningConfigDatas);
        void SetData(PowerProtectionTypes protectionTypes, ref List<SaveTunningConfigData> pSaveTunningConfigDatas);
    }
    public interface IPowerProtectionControlEventHandler
    {
        event EventHandler Changed;
    }
    public enum PowerProtectionTypes
    {
        Frequency = 0,
        Phase,
        Voltage,
        // The groups 040's overclock regulators ask PowerProtectionControl for.
        CPU,
        PCIe,
        // The CPU load line (application ID 27), a voltage protection setting.
        LoadLine = Voltage,
        LOADLINE = Voltage,
    }
}
