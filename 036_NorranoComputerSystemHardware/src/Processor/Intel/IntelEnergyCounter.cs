using System;

namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// One Intel RAPL energy counter, named by the sensor it measures. FindProcessorData finds a
    /// counter in a list by its type; IntelCPU keeps the last
    /// reading of each counter (the 32-bit MSR value and when it was read) to turn the next one
    /// into power.
    /// </summary>
    public class IntelEnergyCounter
    {
        public IntelEnergySensorTypes Type { get; set; }

        public UInt32 Value { get; set; }

        public DateTime DetectTime { get; set; }
    }
}
