/*
 * Declares handler delegates for routed events raised when the fan configuration or its mode
 * changes, each taking the sender and matching args.
 */
using System.Windows;
using System.Windows.Controls;

using Norrano.Processor;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Fan
{
    public delegate void FanConfigurationChangedRoutedEventHandler(object sender, FanConfigurationChangedRoutedEventArgs e);
    public delegate void FanConfigModeChangedRoutedEventHandler(object sender, FanConfigModeChangedRoutedEventArgs e);
}
