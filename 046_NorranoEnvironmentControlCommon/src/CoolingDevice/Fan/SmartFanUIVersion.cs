/*
 * Names the smart fan UI versions: Five and Six carry their own numbers as values, and None is 0.
 */
using HWMonitorSource = Norrano.EnvironmentControl.Common.HardwareMonitor.HardwareMonitorSourceTypes;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public enum SmartFanUIVersion
    {
        None = 0,
        Five = 5,
        Six = 6
    }
}
