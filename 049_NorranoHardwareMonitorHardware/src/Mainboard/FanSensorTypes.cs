/*
 * Fan selections for MotherboardHardwareMonitor.Read; only CPUSame produces entries there.
 */
namespace Norrano.HardwareMonitor.Hardware.Mainboard
{
    public enum FanSensorTypes
    {
        Unknown,
        CPU,
        CPUSame,
    }
}
