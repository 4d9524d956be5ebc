using System;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Provides data for the LogRecordIntervalEventHandler.
    /// </summary>
    public class LogRecordIntervalEventArgs : System.EventArgs
    {
        #region Public methods of LogRecordIntervalEventArgs

        /// <summary>
        /// Old value of the property.
        /// </summary>
        public int OldValue { get; set; }

        /// <summary>
        /// New value of the property.
        /// </summary>
        public int NewValue { get; set; }
        #endregion
    }
}
