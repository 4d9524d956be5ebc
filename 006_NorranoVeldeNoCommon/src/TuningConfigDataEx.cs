/*
 * Adds SafeguardFlags, which starts at None, to TuningConfigData. Clone rebuilds every base field
 * and range and then copies the flags. Equals runs the base comparison before checking the flags.
 */
namespace Norrano.VeldeNo.Common
{
	using System;

	[Serializable]
	public class TuningConfigDataEx : TuningConfigData, System.IEquatable<TuningConfigDataEx>
	{	
		public TuningConfigDataEx()
		{
			SafeguardFlags = TuningSafeguardFeatures.None;
		}

		public TuningSafeguardFeatures SafeguardFlags { get; set; }

		/// <summary>
		/// Overrides Clone, so copying through a TuningConfigData reference still yields this type
		/// with its flags. This initializer repeats the base field list, so a field added to the
		/// base must be added here too.
		/// </summary>
		public override object Clone()
		{
			TuningConfigDataEx itemData = null;		
		
			itemData = new TuningConfigDataEx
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

			itemData.SafeguardFlags = SafeguardFlags;

			return itemData;
		}

		/// <summary>
		/// A separate overload rather than an override of the base Equals, so comparing through a
		/// TuningConfigData reference skips SafeguardFlags. A null other throws inside base.Equals.
		/// </summary>
		public bool Equals(TuningConfigDataEx other)
		{
			var bResult = false;

			if ( !base.Equals(other) )
				return bResult;

			if (SafeguardFlags != other.SafeguardFlags)
				return bResult;

			bResult = true;

			return bResult;
		}
	}
}
