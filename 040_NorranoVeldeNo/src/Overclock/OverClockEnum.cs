using System;

namespace Norrano.VeldeNo.Overclock
{
    public enum PowerProtectionTypes
    {
        Frequency,
        Phase,
        Voltage
    }

    /// <summary>
    /// Memory is first here but comes after Frequency in TuningConfigDataType, so the two do not
    /// map by position.
    /// </summary>
    public enum OverClockControlTypes
    {
        Memory,
        Frequency,
        Graphic,
        Cores,
        Voltage,
        Power
    }

}
