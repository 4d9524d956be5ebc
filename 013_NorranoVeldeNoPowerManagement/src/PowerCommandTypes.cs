namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// The PMBus commands IntersilPowerCommandManagement describes per chip model.
    /// </summary>
    public enum PowerCommandTypes
    {
        Unknown = 0,
        Page,
        VOUT
    }
}
