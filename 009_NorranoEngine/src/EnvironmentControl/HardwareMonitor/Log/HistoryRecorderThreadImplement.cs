using System;

using Norrano.Log;
using Norrano.Utility;
using Norrano.EnvironmentControl.HardwareMonitor.Log;
using Norrano.EnvironmentControl.HardwareMonitor;

using Environment = System.Environment;
using HardwareMonitor = Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.Engine.KernelMode;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Delegate class of tuning setting report interval changed
    /// </summary>
    /// <param name="sender">The object is callback</param>
    /// <param name="e">inculde Report Interval</param>
    public delegate void IntervalChangedEventHandler(object sender, LogRecordIntervalEventArgs e);
}
