/*
 * Event arguments that carry the index of a changed smart fan profile.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using System;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
	public class SmartFanConfigProfileChangedEventArgs : EventArgs
	{
		public int Index { get; set; }
	}
}
