using System;

namespace Norrano.VeldeNo.Overclock
{
    public enum VoltageControlTypes
    {
        Frequency,
        Phase,
        Voltage
    }
}
