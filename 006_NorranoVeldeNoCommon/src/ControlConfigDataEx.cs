/*
 * Adds SafeguardFlags, which starts at None, to ControlConfigData. It repeats the base Clone and
 * Equals with that field added, and its Clone still gives the copy the same Parameters collection
 * object.
 */
namespace Norrano.VeldeNo.Common
{
	using System.Globalization;

	public class ControlConfigDataEx : ControlConfigData, System.IEquatable<ControlConfigDataEx>
	{
		public ControlConfigDataEx()
		{
			SafeguardFlags = TuningSafeguardFeatures.None;
		}

		public TuningSafeguardFeatures SafeguardFlags {	get; set; }

		/// <summary>
		/// Overrides the base Clone, so cloning through a ControlConfigData reference still yields
		/// this type and keeps SafeguardFlags.
		/// </summary>
		public override object Clone()
		{
			return new ControlConfigDataEx
			{
				Title = Title,
				Hint = Hint,
				ApplicationId = ApplicationId,
				ApplicationId4Relative = ApplicationId4Relative,
				Type = Type,
				Parameters = Parameters,
				CurrentIndex = CurrentIndex,
				ActiveIndex = ActiveIndex,
				DefaultIndex = DefaultIndex,
				IsEditable = IsEditable,
				SafeguardFlags = SafeguardFlags,
			};
		}

		/// <summary>
		/// Repeats each base check instead of calling the base, so a field added to
		/// ControlConfigData must be added here too. other must not be null. This overload runs
		/// only when the argument's static type is ControlConfigDataEx; otherwise the base overload
		/// is picked and SafeguardFlags is ignored.
		/// </summary>
		public bool Equals(ControlConfigDataEx other)
		{
			var bResult = false;

			if (string.Compare(Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
				return bResult;

			if (string.Compare(Hint, other.Hint, true, CultureInfo.InvariantCulture) != 0)
				return bResult;

			if (ApplicationId != other.ApplicationId)
				return bResult;

			if (ApplicationId4Relative != other.ApplicationId4Relative)
				return bResult;

			if (Type != other.Type)
				return bResult;

			if (Parameters != other.Parameters)
				return bResult;

			if (CurrentIndex != other.CurrentIndex)
				return bResult;

			if (ActiveIndex != other.ActiveIndex)
				return bResult;

			if (DefaultIndex != other.DefaultIndex)
				return bResult;

			if (IsEditable != other.IsEditable)
				return bResult;

			if (SafeguardFlags != other.SafeguardFlags)
				return bResult;

			bResult = true;

			return bResult;
		}
	}
}
