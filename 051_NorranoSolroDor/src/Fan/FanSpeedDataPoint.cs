/*
 * Holds one fan measurement that pairs a PWM percentage with an RPM value, and raises
 * PropertyChanged whenever a setter actually changes a value. Points sort by RPM alone, while
 * equality and cloning use both values.
 */
using System;
using System.ComponentModel;

namespace Norrano.SolroDor.Fan
{
	public class FanSpeedDataPoint : INotifyPropertyChanged, IComparable<FanSpeedDataPoint>, IEquatable<FanSpeedDataPoint>
	{
		// member variables
		private float m_pwmPercetage;
		private float m_rpm;

		// constructor
		public FanSpeedDataPoint()
		{
			// The fields already start at 0, so these assignments raise no PropertyChanged event.
			PwmPercetage = 0;
			RPM = 0;
		}

		// properties
		public float PwmPercetage
		{
			get { return m_pwmPercetage; }
			set
			{
				// The float comparison is exact, so assigning the same value again raises no
				// event, while any different value raises one, however small the difference.
				if (m_pwmPercetage != value)
				{
					m_pwmPercetage = value;
					onPropertyChanged(this, "PwmPercetage");
				}
			}
		}

		public float RPM
		{
			get { return m_rpm; }
			set
			{
				if (m_rpm != value)
				{
					m_rpm = value; 
					onPropertyChanged(this, "RPM");
				}
			}
		}

		// public methods
		/// <summary>
		/// Clones this <see cref="FanSpeedDataPoint"/> object to another <see cref="FanSpeedDataPoint"/> object.
		/// </summary>
		/// <returns>new <see cref="FanSpeedDataPoint"/> object with the same <see cref="PwmPercetage"/> and <see cref="RPM"/> value</returns>
		public object Clone()
		{
			return new FanSpeedDataPoint() { PwmPercetage = this.PwmPercetage, RPM = this.RPM };
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected void onPropertyChanged(object sender, string propertyName)
		{
			PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region IComparable

		int IComparable<FanSpeedDataPoint>.CompareTo(FanSpeedDataPoint other)
		{
			// Ordering looks only at RPM, so two points with equal RPM but different PWM compare
			// as 0 even though Equals returns false, e.g. (50%, 1200) versus (60%, 1200).
			if (other.RPM > this.RPM) { return -1; }
			else if (other.RPM == this.RPM) { return 0; }
			else { return 1; }
		}

		#endregion 

		#region IEquatable

		public bool Equals(FanSpeedDataPoint other)
		{
			bool returnVal = false;

			if (this.PwmPercetage != other.PwmPercetage) { return returnVal; }
			if (this.RPM != other.RPM) { return returnVal; }

			returnVal = true;
			return returnVal;
		}

		#endregion
	}
}
