/*
 * External temperature sources; MotherboardTemperatureTransmitter.ToIndex maps GraphicsCard to 0
 * and Memory to 1.
 */
namespace Norrano.HardwareMonitor.Hardware.Mainboard
{
    public enum ExternalTemperatureDeviceTypes
    {
        None = 0,

        GraphicsCard,
        Memory
    }
}
