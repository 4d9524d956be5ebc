namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CometLake
{
    /// <summary>
    /// Defines the voltage types with Intel Comet Lake platform without IT8795_VIN1
    /// </summary>
    public enum IntelCometLakeNoIt8795VIN1VoltageTypes
    {
        /// <summary>
        /// C1 shunt 2 Actual Voltage CPU_VCore
        /// </summary>
        CPU_VCore = 0,

        /// <summary>
        /// Positive 3 3.3V no shunt
        /// </summary>
        Positive3 = 1,

        /// <summary>
        /// C3 shunt 1 12V Actual  Voltage
        /// </summary>
        Positive12 = 2,

        /// <summary>
        /// 5V SB 5V no shunt 
        /// </summary>
        Positive5 = 3,

        /// <summary>
        /// C0 shunt 1 Actual  Voltage CPU_VAXG
        /// </summary>
        CPU_VAXG = 4,

        /// <summary>
        /// C0 shunt 2 Actual  Voltage CPU_VCCSA
        /// </summary>
        CPU_VCCSA = 5,

        /// <summary>
        /// VDDQ_LSSC c4 -shunt Voltage
        /// </summary>
        DDR12V = 6,

        /// <summary>
        /// C3 shunt 2 Actual Voltage PCH
        /// </summary>
        PCHCore = 7,

        /// <summary>
        /// C0 shunt 4 Actual  Voltage CPU_VCCIO
        /// </summary>
        CPU_VCCIO = 8,

        /// <summary>
        /// C1 shunt 3 Actual Voltage DDR_VPP
        /// </summary>
        DDRVPP = 9,
    }
}
