namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    using System;

    public class HardwareMonitorRecorderStatusEventArgs : EventArgs
    {
        /// <summary>
        /// The time the recorder begins.
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// The time the recorder should end.
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// The time the recorder has run.
        /// </summary>
        public TimeSpan RemainTime{ get; set; }
        /// <summary>
        /// Interval time for recording monitored dat.
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// Length of time for recorder to run.
        /// </summary>
        public int Duration { get; set; }
    }
}
