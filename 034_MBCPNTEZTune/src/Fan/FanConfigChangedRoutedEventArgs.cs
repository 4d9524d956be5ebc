/*
 * Routed-event payload that holds the current fan configuration mode and a changed flag.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MB.CPNT.EZTune.Fan
{
     public class FanConfigChangedRoutedEventArgs : RoutedEventArgs
     {
        public FanConfigChangedRoutedEventArgs(RoutedEvent routedEvent, FanConfigMode currentFanConfigMode, bool bChanged)
             : base(routedEvent)
         {
             this.CurrentMode = currentFanConfigMode;
            IsChanged = bChanged;
        }
         public FanConfigMode CurrentMode
         {
             get;
             set;
         }
        /// <summary>
        /// Set from the constructor argument as given; unlike the mode-change args, it is not
        /// derived from any mode comparison.
        /// </summary>
        public bool IsChanged { get; set; }
     }
     
}
