namespace Norrano.GraphicsCard.Common.Preferences
{
    using System;

    /// <summary>
    /// Provides data for the Temperature Unit changed event.
    /// </summary>
    public class TemperatureUnitChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets and sets the Temperature Unit
        /// </summary>
        public String TemperatureUnit { get; set; }
    }
}
