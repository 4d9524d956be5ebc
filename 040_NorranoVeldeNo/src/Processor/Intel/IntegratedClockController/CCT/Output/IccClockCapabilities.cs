/*
 * Holds the fields parsed from the capabilities query; fields missing from the output keep null or
 * 0, and DebugFlags starts empty and collects entries in order. Clone is shallow, so a clone
 * shares the same DebugFlags list with the original.
 */
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor.Intel.IntegratedClockController.CCT.Output
{
    internal class IccClockCapabilities
    {
        public IccClockCapabilities()
        {
            this.DebugFlags = new List<uint>();
        }

        public string HWProductFamily { get; set; }
        public uint HWStepping { get; set; }
        public uint FWVersionMajor { get; set; }
        public uint FWVersionMinor { get; set; }
        public uint FWVersionHotfix { get; set; }
        public uint FWVersionBuild { get; set; }
        public uint TotalNumberClocks { get; set; }
        public uint ConfigurableClocks { get; set; }
        public uint icc_boot_status_report { get; set; }
        public string ICCHWSKU { get; set; }
        public string ICCBootStatusInvalidationReason { get; set; }
        public List<uint> DebugFlags { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
