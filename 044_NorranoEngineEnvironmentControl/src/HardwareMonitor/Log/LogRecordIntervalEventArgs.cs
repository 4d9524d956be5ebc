/*
 * Event data carrying an old and a new integer value, both set by whichever code raises the event.
 */
using System;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class LogRecordIntervalEventArgs : EventArgs
    {
        public int OldValue { get; set; }
        public int NewValue { get; set; }

        #region Constructor
        public LogRecordIntervalEventArgs()
            : base()
        {
        }
        #endregion
    }
}
