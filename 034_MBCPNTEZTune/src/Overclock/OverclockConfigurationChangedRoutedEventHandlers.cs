/*
 * Declares overclock enums and a delegate: data filter rules and configuration change kinds as
 * combinable bit flags, a CPU ratio setup mode choosing all cores or per core, and the handler
 * signature for configuration changed routed events.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Norrano.Processor;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Overclock
{
    [Flags]
    public enum OverclockDataFilterRules
    {
        None = 0,
        General = 1,
        IntelTurboBoost2dot0 = 1 << 1,
        IntelTurboBoost3dot0 = 1 << 2,
    }

    [Flags]
    public enum OverclockConfigChangedTypes
    {
        Original = 0,
        ProfileIndexChanged = 1,
        FrequencyChanged = 1 << 1,
        VoltageChanged = 1 << 2,
        PowerChanged = 1 << 3,
        MemoryChanged = 1 << 4,
        ProfileIndexNoItemSelected = 1 << 5,
    }

    public enum CPURatioSetupModes
    {
        Unknown = 0,
        AllCores,
        PerCore,
    }

    public delegate void OverclockConfigurationChangedRoutedEventHandler(object sender, OverclockConfigurationChangedRoutedEventArgs e);
}
