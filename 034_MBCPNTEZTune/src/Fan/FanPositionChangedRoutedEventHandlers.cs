/*
 * Declares the handler delegate for a routed event reporting a fan position change.
 */
using System.Windows;
using System.Windows.Controls;

using Norrano.Processor;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Fan
{
    public delegate void FanPositionChangedRoutedEventHandler(object sender, FanPositionChangedRoutedEventArgs e);
}
