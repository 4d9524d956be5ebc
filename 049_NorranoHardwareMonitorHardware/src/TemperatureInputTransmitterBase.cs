/*
 * Abstract base for senders of smart-fan temperature inputs: subclasses set IsSupported and
 * TemperatureInputCount and implement Write, which returns a bool to report success.
 */
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.HardwareMonitor.Hardware
{
	public abstract class TemperatureInputTransmitterBase
	{
		public bool IsSupported 
		{
			get;
			protected set;
		}

		public int TemperatureInputCount
		{
			get;
			protected set;
		}

		public abstract bool Write(List<SmartFanTemperatureInputData> newTemperature);

		protected TemperatureInputTransmitterBase()
		{
		}
	}
}
