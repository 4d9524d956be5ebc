using System;

namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// The processor's integrated graphics adapter as IntelCPU.GetGraphicsInfo reads it; the members
    /// of 046's IntegratedGraphicsInfo, which 045's SystemInfoControl fills from it (046 stands
    /// above this part, so the type is not shared).
    /// </summary>
    public class IntegratedGraphicsProcessorInfo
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
