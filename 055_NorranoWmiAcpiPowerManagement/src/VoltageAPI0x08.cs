using Norrano.WmiAcpi;
using System;
using System.Management;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// Voltage modes.
    /// </summary>
    public enum VoltageOperationModes
    {
        /// <summary>
        /// Zero is the default for an unset value, so it maps to Unknown.
        /// </summary>
        Unknown = 0x00,
        Static = 0x01, //override mode, sets voltage to a value
        Auto = 0x02,
        /// <summary>
        /// Sets an offset to the voltage rather than a fixed value, unlike Static.
        /// </summary>
        DynamicOffset = 0x03,
    }

    /// <summary>
    /// Types of parameters passed to voltage control method.
    /// </summary>
    public enum VoltageParameterTypes
    {
        Unknown = 0x00,
        String = 0x01,
        Numerical = 0x02
    }
}
