/*
 * Represents one timestamped sensor reading that can be cloned and compared field by field; the
 * queue and convertor in this library clone it rather than share instances.
 */
namespace Norrano.EnvironmentControl.Common.HardwareMonitor
{
	#region ... Using ...

	using System;
	using System.Globalization;

	#endregion ~Using ...

	[Serializable()]
	public class HardwareMonitoredData : IEquatable<HardwareMonitoredData>
	{
		/// <summary>
		/// Defaults are type None, empty strings, zero value and id, shown in displays, and stamped
		/// with the local current time at construction.
		/// </summary>
		public HardwareMonitoredData()
		{
			this.Type = SensorTypes.None;
			this.Title = string.Empty;
			this.DeviceUUID = 0;
			this.Value = 0;
			this.Unit = string.Empty;
			this.DetectionTime = DateTime.Now;
			this.DisplayItem = true;
		}

		public SensorTypes Type
		{
			get;
			set;
		}

		public string Title
		{
			get;
			set;
		}

		public UInt16 DeviceUUID
		{
			get;
			set;
		}

		public float Value
		{
			get;
			set;
		}

		public string Unit
		{
			get;
			set;
		}

		public DateTime DetectionTime
		{
			get;
			set;
		}

		public Boolean DisplayItem
		{
			get;
			set;
		}

		/// <summary>
		/// Member-wise copy into a new instance, returned as object so callers cast; string fields
		/// reference the same immutable strings.
		/// </summary>
		public object Clone()
		{
			return new HardwareMonitoredData
			{
				Type = this.Type,
				Title = this.Title,
				DeviceUUID = this.DeviceUUID,
				Value = this.Value,
				Unit = this.Unit,
				DetectionTime = this.DetectionTime,
				DisplayItem = this.DisplayItem,
			};
		}

		/// <summary>
		/// Equal only if all seven properties match: title and unit ignore case under the invariant
		/// culture, value uses exact float equality, and detection time must have the same tick
		/// count, so two 1.5 V readings a tick apart differ.
		/// </summary>
		public bool Equals(HardwareMonitoredData other)
		{
			var bRet = false;

			if (this.Type != other.Type)
			{
				return bRet;
			}

			if (string.Compare(this.Title, other.Title, ignoreCase: true, culture: CultureInfo.InvariantCulture) != 0)
			{
				return bRet;
			}

			if (this.DeviceUUID != other.DeviceUUID)
			{
				return bRet;
			}

			if (this.Value != other.Value)
			{
				return bRet;
			}

			if (string.Compare(this.Unit, other.Unit, ignoreCase: true, culture: CultureInfo.InvariantCulture) != 0)
			{
				return bRet;
			}

			if (!this.DetectionTime.Equals(other.DetectionTime))
			{
				return bRet;
			}

			if (this.DisplayItem != other.DisplayItem)
			{
				return bRet;
			}

			bRet = true;

			return bRet;
		}
	}
}
