/*
 * Holds an integer fan speed and temperature pair and notifies listeners through PropertyChanged
 * when a setter changes a value. Clone copies both values, and Equals requires both to match.
 */
using System;
using System.ComponentModel;

namespace Norrano.SolroDor.Fan
{
	public class FanSpeedTemperatureData : INotifyPropertyChanged, IEquatable<FanSpeedTemperatureData>
	{
		private int m_fanSpeed;
		private int m_temperature;

		public int FanSpeed
		{
			get { return m_fanSpeed; }

			set
			{
				// When the new value equals the stored one, the assignment and the event are
				// skipped, so repeated writes of the same value raise nothing.
				if (m_fanSpeed != value)
				{
					m_fanSpeed = value;
					onPropertyChanged(this, "FanSpeed");
				}
			}
		}

		public int Temperature
		{
			get { return m_temperature; }

			set
			{
				if (m_temperature != value)
				{
					m_temperature = value;
					onPropertyChanged(this, "Temperature");
				}
			}
		}

		public object Clone()
		{
			// Setting properties on the new instance raises no events, since no handler is
			// attached to it yet.
			return new FanSpeedTemperatureData()
			{
				FanSpeed = this.FanSpeed,
				Temperature = this.Temperature,
			};
		}

		#region IEquatable
		public bool Equals(FanSpeedTemperatureData other)
		{
			bool returnVal = false;

			if (this.FanSpeed != other.FanSpeed) { return returnVal; }
			if (this.Temperature != other.Temperature) { return returnVal; }
			returnVal = true;
			return returnVal;
		}
		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		private void onPropertyChanged(object sender, string propertyName)
		{
			PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
