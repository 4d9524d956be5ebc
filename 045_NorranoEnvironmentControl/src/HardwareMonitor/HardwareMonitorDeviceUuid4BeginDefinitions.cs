/*
 * Marks where each sensor category's code range begins; SubzeroTemperature, at 0x0210, falls
 * inside the Temperature block that starts at 0x0200.
 */
namespace Norrano.EnvironmentControl.HardwareMonitor
{
    internal enum HardwareMonitorDeviceUuid4BeginDefinitions : ushort
    {
        Voltage = 0x0000,

        Frequency = 0x0100,

        Temperature = 0x0200,

        SubzeroTemperature = 0x0210,

        Fan = 0x0300,

        Control = 0x0400,

        Power = 0x0500,

    }
}
