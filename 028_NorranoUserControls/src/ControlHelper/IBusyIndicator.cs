using System;

namespace Norrano.UserControls.ControlHelper
{
    /// <summary>
    /// Contract for controls with a busy state: begin and stop events plus a settable BusyStatus
    /// flag.
    /// </summary>
    public interface IBusyIndicator
    {
        #region Events
        /// <summary>
        /// Busy begin event
        /// </summary>
        event EventHandler BusyBegin;

        /// <summary>
        /// Busy stop event
        /// </summary>
        event EventHandler BusyStop;   
        #endregion

        #region Properties
        /// <summary>
        /// Get or set busy status
        /// </summary>
        bool BusyStatus
        {
            get;
            set;
        } 
        #endregion
    }
}
