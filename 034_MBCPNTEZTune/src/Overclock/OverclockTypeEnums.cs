using System;
using System.Windows;
using System.Windows.Controls;

using Norrano;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Overclock
{
    /// <summary>
    /// The values are single bits, but the enum has no [Flags], so ToString prints combined values
    /// as plain numbers.
    /// </summary>
    public enum OverclockTuningPanelTypes
    {
        None = 0,
        Status = 1,
        Frequency = 1 << 1,
        PowerAndVoltage = 1 << 2,
        Memory = 1 << 3,
    }

    public enum OverclockWarningStages
    {
        Normal = 0, // show alert
        Closed, // don't show alert
        NeverShowAgain, // no way to show alert
    }
}
