/*
 * Names the overclocking control categories, numbered implicitly from CPU at zero.
 */
using System;

namespace Norrano.VeldeNo.Overclock
{
    public enum OVERCLOCK_CONTROL_TYPE
    {
        CPU,
        Memory,
        Frequency,
        Graphic,
        Cores,
        Voltage,
        Power
    }
}
