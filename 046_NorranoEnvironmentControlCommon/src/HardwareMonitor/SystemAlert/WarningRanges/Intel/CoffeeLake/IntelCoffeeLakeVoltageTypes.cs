namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake
{
    /// <summary>
    /// Defines voltage types with Intel Desktop Coffee Lake series architecture motherboard
    /// </summary>
    internal enum IntelCoffeeLakeVoltageTypes
    {
        /// <summary>
        /// VIN0 C2C3 CPU_VCore
        /// </summary>
        CPU_VCore = 0,
        /// <summary>
        /// VIN1 C2C3 Positive 3.3v
        /// </summary>
        Positive3 = 1,
        /// <summary>
        /// VIN2 Positive 12v
        /// </summary>
        Positive12 = 2,
        /// <summary>
        /// VIN5 Positive 5v
        /// </summary>
        Positive5 = 3,
        /// <summary>
        /// VIN 1C1 shunt CPU_VCCGT
        /// </summary>
        CPU_VCCGT = 4,
        /// <summary>
        /// VIN2 C1 shunt CPU_VCCSA
        /// </summary>
        CPU_VCCSA = 5,
        /// <summary>
        /// VIN1 C0 shunt VCCIO_VCCD DDRVTT
        /// </summary>
        VDDQ = 6,
        /// <summary>
        /// VIN1 C0 shunt VCCIO_VCCD DDRVTT
        /// </summary>
        DDRVTT = 7,
        /// <summary>
        /// VIN3 C0 shunt  VCCST PCH
        /// </summary>
        PCHCore = 8,
        /// <summary>
        /// VIN8 C0 C1 sum shunt CPU_VCCIO
        /// </summary>
        CPU_VCCIO = 9,
        /// <summary>
        /// VIN6 C0 shunt VTT_DDR4
        /// </summary>
        DDRVPP = 10,

    }
}
