namespace Norrano.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Stop is 0, so a new field starts stopped. Resume is a separate state, not the same as
    /// Recording.
    /// </summary>
    public enum HistoryRecordStates
    {
        /// <summary>
        /// Indicates that the monitor information event of has to be stop
        /// </summary>
        Stop = 0,
        /// <summary>
        /// Indicates that record monitor event had to start
        /// </summary>
        Recording,
        /// <summary>
        /// Indicates that a monitor event had to pause
        /// </summary>
        Pause,
        /// <summary>
        /// Indicates that a monitor event had to resume
        /// </summary>
        Resume,
    }
}
