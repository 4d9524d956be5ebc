/*
 * Packages a WPF routed event with the kind of fan configuration change and the command button
 * tied to it, so handlers receive both values with the event.
 */
using Text = System.Text;
using Windows = System.Windows;


namespace MB.CPNT.EZTune.Fan
{
	public class FanConfigurationChangedRoutedEventArgs : Windows.RoutedEventArgs
	{
        #region Constructor
        /// <summary>
        /// The routed event goes to the base class, and both values can be set again afterwards.
        /// </summary>
        public FanConfigurationChangedRoutedEventArgs(Windows.RoutedEvent routedEvent, FanConfigChangedTypes newChangeType, CommandButtonTypes newCommandButtonType)
            :base(routedEvent)
        {
            ButtonType = newCommandButtonType;
            ChangeType = newChangeType;
        }
        #endregion


        #region Public Member
        public CommandButtonTypes ButtonType
        {
            get;
            set;
        }

        public FanConfigChangedTypes ChangeType
        {
            get;
            set;
        }
        #endregion
	}
}
