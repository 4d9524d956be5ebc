namespace Norrano.VeldeNo.Common
{
    /// <summary>
    /// The tuning-item application id of the ring (uncore / CLR mesh) ratio, 0x4000, under the
    /// names the ratio classes give it.
    /// </summary>
    public enum TuningConfigDataApplicationId
    {
        UncoreRatioLimit = 0x4000
    }

    public enum AppIDType
    {
        APPID_CPU_RATIO_UNCORE = 0x4000
    }

    public enum CPUTuningApplicationId
    {
        CLR_Ratio = 0x4000
    }
}
