/*
 * Declares an internal AMD class whose only member is an empty parameterless constructor.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd
{
    internal class AmdCPUMSR
    {
        public AmdCPUMSR()
        {
            
        }
    }
}
