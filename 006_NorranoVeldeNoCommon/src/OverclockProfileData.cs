/*
 * A plain record of one setting's ApplicationId, Type, raw CurrentValue and IsEditable flag, with
 * a field-by-field Clone and Equals. FindData looks these up in a list by ApplicationId.
 */
namespace Norrano.VeldeNo.Common
{
	using System;

	public class OverclockProfileData : System.IEquatable<OverclockProfileData>
	{
		public OverclockProfileData()
		{
			ApplicationId = 0;
			Type = TuningConfigDataType.None;
			CurrentValue = 0;
			IsEditable = true;
		}

		public int ApplicationId { get; set; }


		public TuningConfigDataType Type { get; set; }

		public uint CurrentValue { get; set; }

		public bool IsEditable { get; set; }

		public object Clone()
		{
			return new OverclockProfileData
			{
				ApplicationId = ApplicationId,
				Type = Type,
				CurrentValue = CurrentValue,
				IsEditable = IsEditable				
			};
		}

		/// <summary>
		/// All four fields must match; a null other throws.
		/// </summary>
		public bool Equals(OverclockProfileData other)
		{
			var bResult = false;
			
			if (ApplicationId != other.ApplicationId )
				return bResult;
			
			if ( Type != other.Type )
				return bResult;

			if ( CurrentValue != other.CurrentValue )
				return bResult;

			if ( IsEditable != other.IsEditable )
				return bResult;

			bResult = true;

			return bResult;
		}
	}
}
