using System;

namespace Norrano.HardwareMonitor.Hardware.GraphicsCard
{
    /// <summary>
    /// Define a class for the driver availability changed event.
    /// </summary>
    public class WmiVideoControllerDriverAvailabilityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        public WmiVideoControllerDriverAvailabilityChangedEventArgs()
        {
            // The flag starts false, so a handler sees "no driver" unless the raiser sets it
            // explicitly.
            DriverAvailabile = false;
        }

        /// <summary>
        /// Get or set the property for the driver availability.
        /// </summary>
        public bool DriverAvailabile { get; set; }
    }
}
