namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.AlderLake
{
    /// <summary>
    /// Member order fixes each rail's DeviceUUID and the single-sensor Get casts UUIDs back to this
    /// enum, so reordering or inserting members remaps stored UUIDs.
    /// </summary>
    enum IntelAlderLakeNoIt8795VIN1VoltageTypes
    {
        Positive3,      //3.3V
        Positive5,      //5.0V
        Positive12,     //12V

        CPU_VCore,
        CPU_VAXG,

        CPU_VCCIN_AUX,
        PCH_0d82V,
        CPU_1d05V,
        PCH_1d8V,
    }
}
