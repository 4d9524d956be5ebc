/*
 * The AMD monitor adds nothing, so every reading keeps the base class's zero defaults and
 * IsSupported stays false.
 */
using Norrano.NativeFunctions;

namespace Norrano.StressTest.Processor.Amd
{
    internal class AmdThermalMonitor : ProcessorThermalMonitor
    {
        public AmdThermalMonitor ()
        {
        }  
    }
}
