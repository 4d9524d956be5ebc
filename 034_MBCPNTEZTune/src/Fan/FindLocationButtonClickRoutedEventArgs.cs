using System.Windows;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Routed event data of <see cref="FindLocationButtonClickRoutedEventHandler"/>.
    /// </summary>
    public class FindLocationButtonClickRoutedEventArgs : RoutedEventArgs
    {
        public FindLocationButtonClickRoutedEventArgs(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }
    }
}
