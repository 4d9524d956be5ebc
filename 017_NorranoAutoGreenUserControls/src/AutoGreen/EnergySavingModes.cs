namespace Norrano.AutoGreen
{
    /// <summary>
    /// What Auto Green does to the computer when the paired Bluetooth device goes out of reach.
    /// Disable is 0, the mode of a fresh configuration.
    /// </summary>
    public enum EnergySavingModes
    {
        Disable,
        Standby,
        Suspend,
        Hibernate,
    }
}
