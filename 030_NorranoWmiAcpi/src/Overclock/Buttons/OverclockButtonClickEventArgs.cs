using System;

namespace Norrano.WmiAcpi.Overclock.Buttons
{
    /// <summary>
    /// Describes a ratio or base-clock button press.
    /// </summary>
    public class OverclockButtonClickEventArgs : EventArgs
    {
        /// <summary>
        /// Determine the status of gear button
        /// </summary>
        public bool GearPressed { get; set; }

        /// <summary>
        /// Determine the status of up/down button
        /// </summary>
        public bool IncreaseValue { get; set; }
    }
}
