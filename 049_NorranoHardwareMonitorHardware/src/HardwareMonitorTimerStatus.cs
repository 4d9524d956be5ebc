/*
 * States a thermistor monitor reports through Status; the two values are not consecutive.
 */
namespace Norrano.HardwareMonitor.Hardware
{
    public enum HardwareMonitorTimerStatus
    {
        Stopped = 1,
        Running = 4,
    }
}
