using System;

using Norrano.Log;
using Norrano.Utility;
using Norrano.EnvironmentControl.HardwareMonitor.Log;
using Norrano.EnvironmentControl.HardwareMonitor;

using Environment = System.Environment;
using HardwareMonitor = Norrano.EnvironmentControl.HardwareMonitor;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Delegate class of record state be changed
    /// </summary>
    /// <param name="sender">The object is callback</param>
    /// <param name="e">include record state</param>
    public delegate void RecordStateChangedEventHandler(object sender, HistoryRecordStateChangedEventArgs e);
}
