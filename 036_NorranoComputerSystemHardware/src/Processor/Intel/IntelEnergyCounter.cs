namespace Norrano.ComputerSystemHardware.Processor.Intel
{
    /// <summary>
    /// One Intel RAPL energy counter, named by the sensor it measures. Written from its caller,
    /// FindProcessorData, which finds a counter in a list by its type.
    /// </summary>
    public class IntelEnergyCounter
    {
        public IntelEnergySensorTypes Type { get; set; }
    }
}
