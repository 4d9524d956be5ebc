/*
 * Defines two plain value holders for SMART data. `SmartAttributeOrg` keeps the name, ID, flag and
 * current/worst/raw values in one flat object. `SmartAttributeValue` keeps only the current, worst
 * and raw values and is nested inside `SmartAttribute`. Each type has a copying `Clone`, a
 * field-by-field `Equals` and a multi-line `ToString`.
 */
using System;
using System.Globalization;

namespace Norrano.ComputerSystemHardware.Storage
{
	/// <summary>
	/// Without a constructor, a new instance has a null `Name` and zero numbers.
	/// </summary>
	public class SmartAttributeOrg : IEquatable<SmartAttributeOrg>
	{
		#region Members
		public string Name { get; set; }
		public byte Identifier { get; set; }
		public short Flag { get; set; }
		public int CurrentValue { get; set; }
		public int WorstValue { get; set; }
		public ulong RawData { get; set; }
		#endregion

		/// <summary>
		/// All six properties are copied into a new object. The name string is shared, which is
		/// harmless because strings are immutable.
		/// </summary>
		public virtual object Clone()
		{
			SmartAttributeOrg result = new SmartAttributeOrg()
			{
				Name = this.Name,
				Identifier = this.Identifier,
				Flag = this.Flag,
				CurrentValue = this.CurrentValue,
				WorstValue = this.WorstValue,
				RawData = this.RawData,
			};

			return result;
		}

		/// <summary>
		/// Checks the numeric fields first and the name last. The name match is case-insensitive
		/// with the invariant culture, so names differing only in case count as equal.
		/// </summary>
		public bool Equals(SmartAttributeOrg other)
		{
			bool bResult = false;

			if (this.Identifier != other.Identifier)
			{
				return bResult;
			}
			if (this.Flag != other.Flag)
			{
				return bResult;
			}
			if (this.CurrentValue != other.CurrentValue)
			{
				return bResult;
			}
			if (this.WorstValue != other.WorstValue)
			{
				return bResult;
			}
			if (this.RawData != other.RawData)
			{
				return bResult;
			}
			if (String.Compare(this.Name, other.Name, true, CultureInfo.InvariantCulture) != 0)
			{
				return bResult;
			}

			bResult = true;
			return bResult;
		}

		/// <summary>
		/// Writes one "Property = value" line per field, each ending in `Environment.NewLine`, in
		/// the same order as `Equals` checks them.
		/// </summary>
		public override string ToString()
		{
			string strResult = string.Empty;
			strResult = string.Format("Name = {0}{1}", this.Name, Environment.NewLine) +
						string.Format("Identifier = {0}{1}", this.Identifier, Environment.NewLine) +
						string.Format("Flag = {0}{1}", this.Flag, Environment.NewLine) +
						string.Format("CurrentValue = {0}{1}", this.CurrentValue, Environment.NewLine) +
						string.Format("WorstValue = {0}{1}", this.WorstValue, Environment.NewLine) +
						string.Format("RawData = {0}{1}", this.RawData, Environment.NewLine);

			return strResult;
		}
	}

	/// <summary>
	/// Holds the three raw SMART numbers for one attribute. The constructor zeroes them explicitly.
	/// </summary>
	public class SmartAttributeValue : IEquatable<SmartAttributeValue>
	{
		public SmartAttributeValue()
		{
			CurrentValue = 0;
			WorstValue = 0;
			RawData = 0;
		}

		#region Properties
		public int CurrentValue { get; set; }
		public int WorstValue { get; set; }
		public ulong RawData { get; set; }
		#endregion

		/// <summary>
		/// The copy has the same current, worst and raw values but is a separate object, so
		/// changing it does not affect this one.
		/// </summary>
		public virtual object Clone()
		{
			SmartAttributeValue result = new SmartAttributeValue()
			{
				CurrentValue = this.CurrentValue,
				WorstValue = this.WorstValue,
				RawData = this.RawData,
			};

			return result;
		}

		/// <summary>
		/// Two values are equal only when the current, worst and raw values all match.
		/// </summary>
		public bool Equals(SmartAttributeValue other)
		{
			bool bResult = false;

			if (this.CurrentValue != other.CurrentValue)
			{
				return bResult;
			}
			if (this.WorstValue != other.WorstValue)
			{
				return bResult;
			}
			if (this.RawData != other.RawData)
			{
				return bResult;
			}

			bResult = true;
			return bResult;
		}

		/// <summary>
		/// Gives three lines, for example "CurrentValue = 100", "WorstValue = 95" and "RawData =
		/// 12", each ending in a newline.
		/// </summary>
		public override string ToString()
		{
			string strResult = string.Empty;
			strResult = string.Empty +
						string.Format("CurrentValue = {0}{1}", this.CurrentValue, Environment.NewLine) +
						string.Format("WorstValue = {0}{1}", this.WorstValue, Environment.NewLine) +
						string.Format("RawData = {0}{1}", this.RawData, Environment.NewLine);

			return strResult;
		}
	}
}
