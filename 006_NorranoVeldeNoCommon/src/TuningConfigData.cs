/*
 * Describes one tunable setting as raw unsigned values: the value being edited, the applied value
 * and the default. Allowed values are held as a list of TuningValueRange steps, and flags such as
 * IsAutoOption and IsSignSymbol tell how values are shown. Clone gives the copy its own list
 * filled with clones of each range, rather than the source's list. TuningConfigDataEx builds on
 * both Clone and Equals.
 */
namespace Norrano.VeldeNo.Common
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	[Serializable]
	public class TuningConfigData : System.IEquatable<TuningConfigData>, System.ICloneable
	{
		/// <summary>
		/// ValueRanges starts as an empty list, which Clone fills. Title, Hint, Unit, SpecialString
		/// and ApplicationId4Relative keep their type defaults of null or 0.
		/// </summary>
		public TuningConfigData()
		{
			ApplicationId = 0;
			Type = TuningConfigDataType.None;
			ValueRanges = new List<TuningValueRange>();
			CurrentValue = 0;
			DefaultValue = 0;
			ActiveValue = 0;
			IsEditable = true;
			IsUsingFormula = false;
			IsSpecialIndexBase33MHZ = false;
			IsDVIDBaseValueExists = false;
			IsAutoOption = false;
			IsSignSymbol = false;

		}

		public string Title { get; set; }

		public string Hint { get; set; }

		public int ApplicationId { get; set; }

		public int ApplicationId4Relative { get; set; }

		public TuningConfigDataType Type { get; set; }

		public List<TuningValueRange> ValueRanges { get; set; }

		public uint CurrentValue { get; set; }

		public uint DefaultValue { get; set; }

		public uint ActiveValue { get; set; }

		public string Unit { get; set; }

		public string SpecialString { get; set; }

		public bool IsEditable { get; set; }
		
		public bool IsUsingFormula { get; set; }

		public bool IsSpecialIndexBase33MHZ { get; set; }

		public bool IsDVIDBaseValueExists { get; set; }

		public bool IsAutoOption { get; set; }

		public bool IsSignSymbol { get; set; }

		/// <summary>
		/// The initializer leaves out ValueRanges, so the copy keeps the empty list from its
		/// constructor and the loop adds clones of each range to it. A null ValueRanges on the
		/// source throws here.
		/// </summary>
		public virtual object Clone()
		{
			TuningConfigData itemData = null;
		
		
			itemData = new TuningConfigData
						{
							Title = Title,
							Hint = Hint,
							ApplicationId = ApplicationId,
							ApplicationId4Relative = ApplicationId4Relative,
							Type = Type,
							CurrentValue = CurrentValue,
							DefaultValue = DefaultValue,
							ActiveValue = ActiveValue,
							Unit = Unit,
							SpecialString = SpecialString,
							IsEditable = IsEditable,
							IsUsingFormula = IsUsingFormula,
							IsSpecialIndexBase33MHZ = IsSpecialIndexBase33MHZ,
							IsDVIDBaseValueExists = IsDVIDBaseValueExists,
							IsAutoOption = IsAutoOption,
							IsSignSymbol = IsSignSymbol
						};

			foreach (var valueRange in ValueRanges)
			{
				itemData.ValueRanges.Add((TuningValueRange)valueRange.Clone());
			}

			return itemData;
		}

		/// <summary>
		/// Text fields compare without case. ValueRanges compares range by range, so a clone is
		/// equal. other must not be null.
		/// </summary>
		public virtual bool Equals(TuningConfigData other)
		{
			var bResult = false;
			
			if (string.Compare(Title, other.Title, true, CultureInfo.InvariantCulture) != 0 )
				return bResult;
			
			if (string.Compare(Hint, other.Hint, true, CultureInfo.InvariantCulture) != 0 )
				return bResult;

			if (ApplicationId != other.ApplicationId )
				return bResult;
			
			if (ApplicationId4Relative != other.ApplicationId4Relative)
				return bResult;

			if ( Type != other.Type )
				return bResult;

			// Counts and order must match as well, so the same ranges in swapped order are not
			// equal. A null ValueRanges on either side throws.
			if (!ValueRanges.SequenceEqual(other.ValueRanges))
				return bResult;

			if ( CurrentValue != other.CurrentValue )
				return bResult;

			if ( DefaultValue != other.DefaultValue )
				return bResult;

			if ( ActiveValue != other.ActiveValue )
				return bResult;
			
			// Two nulls compare equal, but null against any string does not.
			if (string.Compare(Unit, other.Unit, true, CultureInfo.InvariantCulture) != 0 )
				return bResult;

			if (string.Compare(SpecialString, other.SpecialString, true, CultureInfo.InvariantCulture) != 0)
				return bResult;
			
			if ( IsEditable != other.IsEditable )
				return bResult;
			
			if ( IsUsingFormula != other.IsUsingFormula )
				return bResult;

			if ( IsSpecialIndexBase33MHZ != other.IsSpecialIndexBase33MHZ )
				return bResult;

			if ( IsDVIDBaseValueExists != other.IsDVIDBaseValueExists )
				return bResult;

			if ( IsAutoOption != other.IsAutoOption )
				return bResult;

			if ( IsSignSymbol != other.IsSignSymbol )
				return bResult;

			bResult = true;

			return bResult;
		}
	}
}
