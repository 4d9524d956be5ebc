/*
 * Defines fan change kinds as combinable bit flags, where Original (0) means no change and
 * ProfileIndexChanged | FanChartChanged gives 17, plus a mode enum for normal use versus finding a
 * fan's location in the case.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Norrano.Processor;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Fan
{
    [Flags]
    public enum FanConfigChangedTypes
    {
        Original = 0,
        ProfileIndexChanged = 1,
        FanAutoStopSwitchChanged = 1 << 1,
        TemperatureInIndexChanged = 1 << 2,
        FanPositionIndexChanged = 1 << 3,
        FanChartChanged = 1 << 4,
        ProfileImportChanged = 1 << 5,
    }

    public enum FanUserOperationModes
    {
        Normal = 0,
        FindLocationInCase,
    }
}
