using System;
using System.Runtime.Serialization.Formatters;

using Norrano;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Represents the history record state events.
    /// </summary>
    public enum HistoryRecordStates
    {
        /// <summary>
        /// Represents the recording stop state.
        /// </summary>
        Stop = 0,

        /// <summary>
        /// Represents the recording state.
        /// </summary>
        Recording = 1,

        /// <summary>
        /// Represents the recording pause state.
        /// </summary>
        Pause = 2,

        /// <summary>
        /// Represents the recording resume state.
        /// </summary>
        Resume = 3,
    }

    /// <summary>  
    /// Represents the method that will handle an event that has a 
    /// <see cref="HistoryRecordStates"/> as its event data.
    /// </summary>  
    public delegate void RecordStateChangedEventHandler(object sender, HistoryRecordStateChangedEventArgs e);

    /// <summary>  
    /// Represents the method that will handle an event that has a 
    /// <see cref="LogRecordInterval"/> as its event data.
    /// </summary>  
    public delegate void IntervalChangedEventHandler(object sender, LogRecordIntervalEventArgs e);

    /// <summary>  
    /// Represents the method that will handle a event that has a 
    /// <see cref="Boolean"/> as its event data.   
    /// </summary>  
    public delegate void RunRecorderCompletedEventHandler(object sender, HardwareMonitorRecorderStatusEventArgs e);
}
