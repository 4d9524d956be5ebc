namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
    /// <summary>
    /// Provides a delegate for handling changed event of configuration profile.
    /// </summary>
    public delegate void SmartFanConfigProfileChangedEventHandler(object sender, SmartFanConfigProfileChangedEventArgs e);
}
