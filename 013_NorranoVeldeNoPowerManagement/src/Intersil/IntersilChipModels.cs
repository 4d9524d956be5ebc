namespace Norrano.VeldeNo.PowerManagement.Intersil
{
    /// <summary>
    /// The Intersil controllers whose PMBus command placement IntersilPowerCommandManagement knows.
    /// </summary>
    public enum IntersilChipModels
    {
        Unknown = 0,
        ISL69133,
        ISL69138,
        ISL95866_VRA,
        ISL95866_VRB
    }
}
