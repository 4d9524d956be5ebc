namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.Intel.CoffeeLake
{
    /// <summary>
    /// Defines the voltage types with Intel Coffee Lake platform without IT8795_VIN1
    /// </summary>
    public enum IntelCoffeeLakeNoIt8795VIN1VoltageTypes
    {
        /// <summary>
        /// VIN0_C0_C1("CPU VCORE", "PCH SHUNT", "")
        /// </summary>
        CPU_VCore = 0,

        /// <summary>
        /// VIN4_3V_C1("N/A", "DDR SHUNT", "")
        /// </summary>
        Positive3 = 1,

        /// <summary>
        /// VIN2_C0_Spcial_Project("N/A", "VCCIO SHUNT", "12V")
        /// </summary>
        Positive12 = 2,

        /// <summary>
        /// VIN5_C0("5V @ PS2", "5V VOLTAGE", "5V")
        /// </summary>
        Positive5 = 3,

        /// <summary>
        /// VIN1_C1("VGT SHUNT", "", "")
        /// </summary>
        CPU_VCCGT = 4,

        /// <summary>
        /// VIN2_C1("PSYS SHUNT", "", "")
        /// </summary>
        CPU_VCCSA = 5,

        /// <summary>
        /// VIN1_C0("CPU MEM VDQ SHUNT", "", "")
        /// </summary>
        VDDQ = 6,

        /// <summary>
        /// VIN3_C0("GT SLICE SHUNT", "", "")
        /// </summary>
        PCHCore = 7,

        /// <summary>
        /// VIN8_C0_C1("CPU AUX SHUNT", "N/A", "")
        /// </summary>
        CPU_VCCIO = 8,

        /// <summary>
        /// VIN6_C0("VTT DDR4 SHUNT", "N/A", "")
        /// </summary>
        DDRVPP = 9,
    }
}
