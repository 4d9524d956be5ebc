using HardwareMonitor = Norrano.EnvironmentControl.HardwareMonitor;


namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Enumeration of HistoryRecordStates
    /// </summary>
    public enum HistoryRecordStates
    {
        /// <summary>
        /// Stop recorder history
        /// </summary>
        Stop = 0,

        /// <summary>
        /// Recording history
        /// </summary>
        Recording,

        /// <summary>
        /// Pause recorder history
        /// </summary>
        Pause,

        /// <summary>
        /// Resume recorder history
        /// </summary>
        Resume,
    }
}
