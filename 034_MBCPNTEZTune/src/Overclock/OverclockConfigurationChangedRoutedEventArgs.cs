using System.Windows;

namespace MB.CPNT.EZTune.Overclock
{
    /// <summary>
    /// Routed event data of <see cref="OverclockConfigurationChangedRoutedEventHandler"/>.
    /// </summary>
    public class OverclockConfigurationChangedRoutedEventArgs : RoutedEventArgs
    {
        public OverclockConfigurationChangedRoutedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }
    }
}
