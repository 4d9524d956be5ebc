/*
 * Routed-event payload for a fan configuration mode switch, holding the modes before and after it.
 * Both stay settable after construction, so IsChanged is recomputed from them on each read.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using System.Runtime.CompilerServices;
using System.Windows;

namespace MB.CPNT.EZTune.Fan
{
     public class FanConfigModeChangedRoutedEventArgs : RoutedEventArgs
     {
         public FanConfigModeChangedRoutedEventArgs(RoutedEvent routedEvent, FanConfigMode previousFanConfigMode, FanConfigMode newFanConfigMode)
             : base(routedEvent)
         {
             this.PreviousMode = previousFanConfigMode;
             this.NewMode = newFanConfigMode;
         }
         public FanConfigMode PreviousMode
         {
             get;
             set;
         }
         public FanConfigMode NewMode
         {
             get;
             set;
         }
         public bool IsChanged
         {
             get
             {
                 // Nothing is stored here: passing the same mode as both previous and new gives
                 // false.
                 return PreviousMode != NewMode;
             }
         }
     }

}
