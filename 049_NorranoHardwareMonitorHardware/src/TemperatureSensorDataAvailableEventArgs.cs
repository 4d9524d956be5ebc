/*
 * Event payload that carries a list of temperature readings; the list starts empty, so a freshly
 * built instance never holds null.
 */
using System;
using System.Collections.Generic;

namespace Norrano.HardwareMonitor.Hardware
{
	public class TemperatureSensorDataAvailableEventArgs : EventArgs
	{
		public TemperatureSensorDataAvailableEventArgs()
		{
			this.Data = new List<TemperatureSensorData>();
		}

		public List<TemperatureSensorData> Data
		{
			get;
			set;
		}
	}
}
