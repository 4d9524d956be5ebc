/*
 * Declares three routed-event handler delegates, each taking the sender and a matching args type
 * for fan configuration changes, temperature input selection changes or find-location button
 * clicks.
 */
using System.Windows;
using System.Windows.Controls;

using Norrano.Processor;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Fan
{
    public delegate void FanConfigChangedRoutedEventHandler(object sender, FanConfigChangedRoutedEventArgs e);

    public delegate void TemperatureInputSelectionChangedRoutedEventHandler(object sender, TemperatureInputSelectionChangedRoutedEventArgs e);

    public delegate void FindLocationButtonClickRoutedEventHandler(object sender, FindLocationButtonClickRoutedEventArgs e);
}
