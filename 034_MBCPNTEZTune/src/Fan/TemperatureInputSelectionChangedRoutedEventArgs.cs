using System.Windows;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Temperature Input Selection Changed RoutedEvent Args
    /// </summary>
    public class TemperatureInputSelectionChangedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Both positions are stored as given. Their setters stay public, so later handlers on the
        /// route can change them.
        /// </summary>
        public TemperatureInputSelectionChangedRoutedEventArgs(RoutedEvent routedEvent, int OriginalTemperatureInPosition, int NewTemperatureInPosition)
            : base(routedEvent)
        {
            this.OriginalPosition = OriginalTemperatureInPosition;
            this.NewPosition = NewTemperatureInPosition;
        }

        /// <summary>
        /// Old Position
        /// </summary>
        public int OriginalPosition { get; set; }

        /// <summary>
        /// New Position
        /// </summary>
        public int NewPosition { get; set; }
    }
}
