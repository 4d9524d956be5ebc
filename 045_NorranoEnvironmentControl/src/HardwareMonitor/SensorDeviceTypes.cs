/*
 * Each member is a single bit, so several sensor kinds combine in one value. Bits 0x001-0x100 name
 * measured quantities such as Voltage or Fan.
 */
using System;


namespace Norrano.EnvironmentControl.HardwareMonitor
{
    /// <summary>
    /// <para>Sensor Device Types.</para>
    /// </summary>
    [
        Flags()
    ]
    internal enum SensorDeviceTypes
    {
        None = 0,
        Voltage = 0x00000001,
        Frequency = 0x00000002,
        Temperature = 0x00000004,
        Fan = 0x00000008,
        Control = 0x00000010,
        Power = 0x00000020,
        Current = 0x00000040,
        Flow = 0x00000080,
        Sound = 0x00000100,
        // The device groups SensorDeviceConverter.ToSlectMainHealthSensor combines.
        System = 0x00000200,
        Processor = 0x00000400,
        Graphic = 0x00000800,
    }
}
