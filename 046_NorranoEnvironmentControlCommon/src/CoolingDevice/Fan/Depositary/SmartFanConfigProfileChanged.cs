namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    /// <summary>
    /// Represents the C# event handler method contract
    /// for CoolingDevice SmartFanConfigProfileChanged event
    /// </summary>
    public delegate void SmartFanConfigProfileChangedEventHandler(
        object sender,
        SmartFanConfigProfileChangedEventArgs e);
}
