/*
 * Bit flags for the sensor kinds an OLED screen shows, combined with bitwise OR.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Screen {

    [Flags]
    public enum ITH2RamOLedSensorTypes {
        /// <summary>
        /// For example, FanSpeed | Temperature is 0x0A.
        /// </summary>
        None = 0x0,
        FanPwm = 0x1,
        FanSpeed = 0x2,
        Voltage = 0x4,
        Temperature = 0x8,
        CPUFrequency = 0x10,
        DDRFrequency = 0x20,
        /// <summary>
        /// The clock and ratio kinds begin at bit 16.
        /// </summary>
        CPUBaseClock = 0x10000,
        CPURatio = 0x20000,
        DDRRatio = 0x40000,
        USBPowerDelivery = 0x80000
    }

}
