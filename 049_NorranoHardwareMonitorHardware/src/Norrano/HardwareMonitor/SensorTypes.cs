/*
 * Kinds of sensor reading; the motherboard monitor produces Temperature and Fan entries.
 */
namespace Norrano.HardwareMonitor
{
    public enum SensorTypes
    {
        None = 0,
        Voltage,
        Frequency,
        Temperature,
        Fan,
        Control,
        Power,
        Current,
        Flow,
    }
}
