using System;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
  /// <summary>
  /// Provides data for the HistoryRecordStateChangedEventHandler.
  /// </summary>
  public class HistoryRecordStateChangedEventArgs : System.EventArgs
  {
    #region "Public methods of HistoryRecordStateChangedEventArgs"

    /// <summary>
    /// New value of the property.
    /// </summary>
    public HistoryRecordStates NewState { get; set; }

    /// <summary>
    /// Begin time of the State.
    /// </summary>
    public DateTime BeginTime { get; set; }

    /// <summary>
    /// End time of the State.
    /// </summary>
    public DateTime EndTime { get; set; }

    #endregion

  }
}
