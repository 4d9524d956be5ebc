/*
 * Event data for a change of history recording state: it carries the new state and the begin and
 * end times, and the class sets none of them itself.
 */
using System;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class HistoryRecordStateChangedEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryRecordStateChangedEventArgs"/> class.
        /// </summary>
        public HistoryRecordStateChangedEventArgs()
        {
        }
        #endregion

        #region Properties
        public HistoryRecordStates NewState { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        #endregion
    }
}
