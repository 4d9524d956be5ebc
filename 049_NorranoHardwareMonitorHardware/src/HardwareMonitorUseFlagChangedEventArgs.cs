/*
 * Carries the new use flag to UseFlagChanged handlers; it is None until the code raising the event
 * sets it.
 */
using System;

namespace Norrano.HardwareMonitor.Hardware
{
    public class HardwareMonitorUseFlagChangedEventArgs : EventArgs
    {
        public HardwareMonitorUseFlagChangedEventArgs()
        {
			UseFlags = HardwareMonitorUseFlags.None;
        }

        public HardwareMonitorUseFlags UseFlags
        {
			get;
			set;
        }
    }
}
