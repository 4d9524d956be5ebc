namespace Norrano.VeldeNo.Common
{
    /// <summary>
    /// Kinds of tuning data; None is 0 and the rest number up from 1 in this order, so reordering
    /// changes stored numbers.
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
    }
}
