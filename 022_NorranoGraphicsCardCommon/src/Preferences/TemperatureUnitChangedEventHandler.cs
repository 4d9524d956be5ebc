namespace Norrano.GraphicsCard.Common.Preferences
{
    /// <summary>
    /// Represents a pointer to a managed function that will called when Temperature Unit has been changed.
    /// </summary>
    public delegate void TemperatureUnitChangedEventHandler(object sender, TemperatureUnitChangedEventArgs e);
}
