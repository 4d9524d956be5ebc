using System;
using System.Collections.ObjectModel;

namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// Processor details that ISystemInfoControl.GetProcessorInfo fills in ("N/A" when unknown).
    /// </summary>
    [Serializable]
    public class ProcessorInfo
    {
        public string Name { get; set; }
        public string CodeName { get; set; }
        public string TDP { get; set; }
        public string Socket { get; set; }
        public string Technology { get; set; }
        public string CoreVoltage { get; set; }
        public string Specification { get; set; }
        public string Family { get; set; }
        public string Model { get; set; }
        public string Stepping { get; set; }
        public string ExtFamily { get; set; }
        public string ExtModel { get; set; }
        public string Revision { get; set; }
        public string Instrcutions { get; set; }
        public string L1DataCache { get; set; }
        public string L1Trace { get; set; }
        public string L2Cache { get; set; }
        public string L3Cache { get; set; }
        public int CoreCount { get; set; }
        public int ThreadCount { get; set; }
    }

    /// <summary>
    /// One memory module as ISystemInfoControl.GetMemoryInfos reports it.
    /// </summary>
    [Serializable]
    public class MemoryInfo : ICloneable
    {
        public string Title { get; set; }
        public string Capacity { get; set; }
        public string Date { get; set; }
        public string Manufacture { get; set; }
        public string MaxFrequency { get; set; }
        public string Type { get; set; }
        public string PartNumber { get; set; }
        public string SerialNumber { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MemoryInfoCollection : ObservableCollection<MemoryInfo>
    {
    }

    /// <summary>
    /// Mainboard model and BIOS version.
    /// </summary>
    [Serializable]
    public class MotherboardInfo
    {
        public string Model { get; set; }
        public string BiosVersion { get; set; }
    }

    /// <summary>
    /// The processor's integrated graphics adapter.
    /// </summary>
    [Serializable]
    public class IntegratedGraphicsInfo
    {
        public string Name { get; set; }
        public string AdapterCompatibility { get; set; }
        public uint AdapterRam { get; set; }
        public string AdapterDACType { get; set; }
        public DateTime DriverDate { get; set; }
        public string DriverVersion { get; set; }
        public bool IsEnable { get; set; }
    }
}
