namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert.WarningRanges.Intel.ArrowLake
{
    /// <summary>
    /// Enum order sets each rail's DeviceUUID, and the single-sensor Get casts the incoming UUID
    /// back to this enum, so inserting or reordering members changes which rail a stored UUID
    /// names.
    /// </summary>
    enum IntelXeonVoltageTypes
    {
        Positive3,      //3.3V
        Positive5,      //5.0V
        Positive12,     //12V
        CPU_VCCIN,      //CPU_VCCIN_AUX
        CPU_VCCVNN,     //CPU_VNN
        PCH_0d82V,
        PCH_1d8V,
        VCCDHV,         //DIMM
        VCCINFAON,      //CPU_OPI_VCCIO
        VCCFAEHV,       //SPR CPU_OPI_VCCIO_1008
        VCCFAFIVRA      //Stagg City
    }
}
