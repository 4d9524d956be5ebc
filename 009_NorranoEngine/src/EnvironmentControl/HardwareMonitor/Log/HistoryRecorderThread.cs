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
    /// Delegate class of exit run recorder
    /// </summary>
    public delegate void RunRecorderCompletedEventHandler(object sender, HardwareMonitorRecorderStatusEventArgs e); 
}
