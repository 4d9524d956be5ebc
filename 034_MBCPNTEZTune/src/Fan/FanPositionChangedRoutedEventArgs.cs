/*
 * Packages a WPF routed event with the fan position selection before and after a change, so
 * handlers can compare the old and new selections.
 */
using Text = System.Text;
using Windows = System.Windows;


namespace MB.CPNT.EZTune.Fan
{
	public class FanPositionChangedRoutedEventArgs : Windows.RoutedEventArgs
	{
        #region Constructor
		/// <summary>
		/// The routed event goes to the base class, and both selections are stored as passed in and
		/// can be set again afterwards.
		/// </summary>
		public FanPositionChangedRoutedEventArgs(Windows.RoutedEvent routedEvent, FanPositions originalFanPositions, FanPositions newFanPositions)
            : base(routedEvent)
        {
            OriginalSelection = originalFanPositions;
            NewSelection = newFanPositions;
		}
        #endregion


        #region Public Member
        public FanPositions OriginalSelection
        {
            get;
            set;
        }

        public FanPositions NewSelection
        {
            get;
            set;
        }
        #endregion
	}
}
