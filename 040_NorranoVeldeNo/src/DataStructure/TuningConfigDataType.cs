/*
 * Names which kind of tuning setting an entry holds, with None as the zero default.
 */
namespace Norrano.VeldeNo.DataStructure
{
    public enum TuningConfigDataType
    {
        None,
        PP_Frequency,
        PP_Phase,
        PP_Voltage,
        OC_Frequency,
        OC_Memory,
        OC_Graphic,
        OC_Cores,
        OC_Voltage,
        OC_Power
    }
}
