namespace Norrano.VeldeNo.Common
{
    /// <summary>
    /// Kinds of tuning data; None is 0 and the rest number up from 1 in this order, so reordering
    /// changes stored numbers. The aliases at the end add names without values.
    /// </summary>
    public enum TuningConfigDataType
    {
        None = 0,
        USB_Voltage,
        PP_Frequency,
        PP_Phase,
        PP_Voltage,
        OC_Frequency,
        OC_Memory,
        OC_Graphic,
        OC_Cores,
        OC_PerCore,
        OC_Voltage,
        OC_PerCoreVoltage,
        OC_Power,
        OC_Uncore,
        // An integer setting of the BIOS setup table (020 fast boot options).
        ttINTEGER,
        // Names other parts use for the same kinds: the overclock groups (cores, frequency,
        // graphics, voltage, power limit, uncore) and the power protection (overboost) groups.
        Cpu = OC_Cores,
        CpuCoreRatio = OC_Cores,
        Frequency = OC_Frequency,
        Graphic = OC_Graphic,
        Gfx = OC_Graphic,
        Voltage = OC_Voltage,
        PowerLimit = OC_Power,
        Uncore = OC_Uncore,
        OverboostFrequency = PP_Frequency,
        OverboostPhase = PP_Phase,
        OverboostVoltage = PP_Voltage,
        // 040's Arrow Lake voltage class names the voltage and power limit groups so.
        CychAndHanging = OC_Voltage,
        CychAndHardware = OC_Power,
    }
}
