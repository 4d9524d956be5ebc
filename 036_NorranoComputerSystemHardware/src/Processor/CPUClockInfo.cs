/*
 * Holds processor clock figures as numbers: frequency, front-side bus, system bus and ratio.
 */
namespace Norrano.ComputerSystemHardware.Processor
{
    public class CPUClockInfo
    {
        public double Freq { get; set; }
        public double FSB { get; set; }
        public double SystemBus { get; set; }
        public double Ratio { get; set; }
    }
}
