/*
 * A serializable record of one setting's ApplicationId, Type, raw CurrentValue and IsEditable
 * flag, with a field-by-field Clone and Equals. FindData finds these in a list by ApplicationId.
 */
namespace Norrano.VeldeNo.Common
{
	using System;

	[Serializable]
	public class SaveTunningConfigData : System.IEquatable<SaveTunningConfigData>
	{
		public SaveTunningConfigData()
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
			return new SaveTunningConfigData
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
		public bool Equals(SaveTunningConfigData other)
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
