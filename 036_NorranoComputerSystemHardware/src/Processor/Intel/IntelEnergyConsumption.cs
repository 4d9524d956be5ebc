using System;

namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// The power one RAPL domain drew between two readings of its energy counter (IntelCPU.
    /// GetEnergyConsumption); 045's hardware monitor shows it in watts.
    /// </summary>
    public class IntelEnergyConsumption
    {
        public IntelEnergySensorTypes Type { get; set; }

        /// <summary>When the later of the two readings was taken.</summary>
        public DateTime DetectTime { get; set; }

        /// <summary>Watts.</summary>
        public double EnergyConsumed { get; set; }
    }
}
